/*
 * Stands in for a device by keeping a status, a run start time and a configuration buffer in
 * memory and answering each IDeviceControl call without hardware. Initialize, StartRun, StopRun,
 * PrepareForRun and ChangeOperatingMode move the status, and GetStatus ends a run by itself once a
 * minute has passed since StartRun. PrepareForRun copies the simulation file over the requested
 * raw file when that file exists, so a run yields a ready-made result. GetConfiguration returns
 * what SetConfiguration stored, and the remaining calls report success, zero, null or empty
 * results.
 */
using System.IO;
using System;

namespace Brimerel.LegacyMSDriver.Communication.Simlation
{
  /// <summary>
  /// Implementation of simulation mode
  /// </summary>
  class Simulation : IDeviceControl
  {
    #region Private Fields


    string m_simulationFilePath = string.Empty; // if a '||filename|| exists, the driver will simulate the device.

    /// <summary>
    /// Holds the enum's default value until Initialize or another state-changing call runs.
    /// </summary>
    DeviceStatus m_deviceStatus;
    DateTime? m_startRunTime;
    byte[] m_viConfiguration;

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="Simulation"/> class.
    /// </summary>
    /// <param name="simulationFilePath">The simulation file path or empty if not used.</param>
    internal Simulation(string simulationFilePath)
    {
      m_simulationFilePath = simulationFilePath;
    }
    #endregion

    #region Implementation of IDeviceControl


    public long GetStatus()
    {
      // Runs complete only when status is polled. For example, after StartRun at 10:00:00, a
      // GetStatus call at 10:01:01 switches to ReadyToDownload, while one at 10:00:30 still
      // reports Running.
      if (this.m_deviceStatus == DeviceStatus.Running && this.m_startRunTime.HasValue &&
          this.m_startRunTime.Value + new System.TimeSpan(0, 1, 0) < DateTime.Now)
      {
        this.m_deviceStatus = DeviceStatus.ReadyToDownload;
      }
      // The enum is cast to int and then widened to the long return type.
      return (int)this.m_deviceStatus;
    }

    // after this command, the device can be used.
    public bool Initialize()
    {
      m_deviceStatus = DeviceStatus.ReadyToDownload;
      return true;
    }

    // run has been started
    public bool StartRun()
    {
      m_deviceStatus = DeviceStatus.Running;
      this.m_startRunTime = DateTime.Now;
      return true;
    }

    // the current run should be stopped
    public bool StopRun()
    {
      m_deviceStatus = DeviceStatus.ReadyToDownload;
      return true;
    }

    public bool PrepareForRun(string rawFileName,
                              string methodFileName,
                              string sequenceFileName,
                              int sampleRow,
                              StartMode idStartMode,
                              string vial,
                              double injectionVolume,
                              RunOptions idFlags)
    {
      this.m_deviceStatus = DeviceStatus.ReadyForRun;
      // File.Exists is false for an empty or null path, so with no simulation file the raw file is
      // left untouched.
      if (File.Exists(this.m_simulationFilePath))
      {
        // Overwrite is true, so an existing raw file of that name is replaced by the simulation
        // file.
        File.Copy(this.m_simulationFilePath, rawFileName, true);
      }
      return true;
    }
    // accquire lock
    public bool Lock()
    {
      return true;
    }
    // release lock
    public bool Unlock()
    {
      return true;
    }

    public bool InstrumentHasStopped(long deviceType)
    {
      return true;
    }

    public string ValidateMethod(object storage)
    {
      return string.Empty;
    }

    public string ValidateMethod2(string MethodFileName, string SequenceFileName, int SequenceRow)
    {
      return string.Empty;
    }

    public bool ChangeOperatingMode(DeviceOperatingMode idOperatingMode)
    {
      // Modes not listed here leave the status unchanged but still return true.
      switch (idOperatingMode)
      {
        case DeviceOperatingMode.Off:
          this.m_deviceStatus = DeviceStatus.Off;
          break;
        case DeviceOperatingMode.On:
          this.m_deviceStatus = DeviceStatus.ReadyToDownload;
          break;
        case DeviceOperatingMode.Standby:
          this.m_deviceStatus = DeviceStatus.Standby;
          break;
      }
      return true;
    }

    public int ReadBarcode(string vial, ref string pstrBarcode)
    {
      return 0;
    }

    public void NotificationEvent(short eventId)
    {
      // do nothing
    }

    public int ReadBarcode2(string vial, ref string pstrBarcode)
    {
      return 0;
    }


    public bool GetConfiguration(out byte[] configuration)
    {
      // A missing configuration is reported as an empty array, so callers never receive null.
      if (this.m_viConfiguration == null)
      {
        configuration = new byte[0];
      }
      else
      {
        configuration = this.m_viConfiguration;
      }
      return true;
    }

    public bool SetConfiguration(byte[] configuration, out RequiresRestart restart)
    {
      // The caller's array reference is stored, and GetConfiguration later returns that same
      // array.
      this.m_viConfiguration = configuration;
      restart = RequiresRestart.RequiresRestart_None;
      return true;
    }

    public bool CompareConfiguration(byte[] configuration, out bool match)
    {
      // Any configuration compares as matching, including one that differs from the stored buffer.
      match = true;
      return true;
    }

    public object QueryInformation(InformationType type)
    {
      return null;
    }
    #endregion
  }
}
