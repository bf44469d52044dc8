/*
 * Exposes the autosampler to Chromeleon as a DDK device. Create builds the device and its
 * properties and hands the device to a Sampler. Initialize wires a one-second status timer and
 * publishes the configuration, server name and instrument ID. OnConnect and OnDisconnect start and
 * stop the link to the virtual instrument service. While connected, each timer tick copies the
 * manager's status snapshot into the properties and the Sampler, and if the snapshot shows the
 * instrument is no longer alive it disconnects both the service proxy and Chromeleon. A volatile
 * disconnect flag is shared between the connection calls and the timer thread.
 */
using System;

using TriPlusII.CmDDK.Common;

using Brimerel.TriPlusII.DataObjects;
using Brimerel.TriPlusII.Managers;
using Brimerel.TriPlusII.Utilities;

using Brimerel.GCMS.Xcalibur;

using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.Symbols;
using Mivotor.Chromeleon.Symbols.Extensions;

using System.Configuration;
using Brimerel.TriPlusII.Services;

namespace Brimerel.TriPlusII.CmDDK
{
    /// <summary>
    /// Summary description for TriPlusIIDevice.
    /// </summary>
    internal class TriPlusIIDevice
    {
        #region Internal Methods
        /// <summary>
        /// Create device and its associated properties for Chromeleon
        /// </summary>
        internal IDevice Create(IDDK cmDDK, string name)
        {
            try
            {
                LogUtility.LogMessage("InstID:" + AppEnvironment.InstID.ToString() + " TriPlusIIDevice::Create");

                m_DDK = cmDDK;
                // Cleared so that the timer handler is allowed to rearm itself once polling
                // starts.
                m_DisconnectOngoing = false;

                m_Device = cmDDK.CreateDevice(name, "TriPlus 100 LS Autosampler");
                m_Device.ImmediateNotReady = true;

                // The string type is sized to the 18 characters of "Configuration Data", the only
                // value written to it; the configuration text itself is attached as an attribute
                // in Initialize.
                m_ConfigDataInfoProperty = m_Device.CreateProperty("ConfigurationData", "",
                    cmDDK.CreateString("Configuration Data".Length));
                m_ConfigDataInfoProperty.AuditLevel = AuditLevel.Undefined;
                m_ConfigDataInfoProperty.Update("Configuration Data");

                m_ServerNameProperty = m_Device.CreateProperty("ServerAddress", "", cmDDK.CreateString(1024));
                m_ServerNameProperty.AuditLevel = AuditLevel.Undefined;

                // The type limits the instrument ID to the range 300 through 400; the value is
                // written in Initialize.
                m_InstIDProperty = m_Device.CreateProperty("InstID", "", cmDDK.CreateInt(300, 400));
                m_InstIDProperty.AuditLevel = AuditLevel.Undefined;

                // This and the next three properties are read-only for the user and are refreshed
                // from each status snapshot by UpdateStatus.
                m_StatusMessageProperty = m_Device.CreateProperty("StatusMessage", "Status message", cmDDK.CreateString(1024));
                m_StatusMessageProperty.Writeable = false;

                m_LastErrorProperty = m_Device.CreateProperty("LastError", "Last error", cmDDK.CreateString(1024));
                m_LastErrorProperty.Writeable = false;

                m_HardwareVersionProperty = m_Device.CreateProperty("HardwareVersion", "Hardware version", cmDDK.CreateString(1024));
                m_HardwareVersionProperty.Writeable = false;

                m_FirmwareVersionProperty = m_Device.CreateProperty("FirmwareVersion", "Firmware version", cmDDK.CreateString(1024));
                m_FirmwareVersionProperty.Writeable = false;

                // A 0..1 integer with named values so the flag shows as No or Yes; it is set from
                // the configuration at creation and not updated again in this class.
                ITypeInt type = m_DDK.CreateInt(0, 1);
                type.AddNamedValue("No", 0);
                type.AddNamedValue("Yes", 1);
                m_IsDisableHandheldProperty = m_Device.CreateProperty("IsDisableHandheld", "Disable hand-held control", type);
                m_IsDisableHandheldProperty.Writeable = false;
                m_IsDisableHandheldProperty.Update(m_TriPlusIIConfigurationData.IsDisableHandheldControl ? 1 : 0);

                // The Sampler receives the same manager, settings and configuration objects, so
                // these must be assigned through the setters before Create; otherwise it gets the
                // defaults created with the fields, or a null manager.
                m_Sampler = new Sampler();
                m_Sampler.VirtualInstrumentManager = m_VirtualInstrumentManager;
                m_Sampler.ConfigurationSettingsValue = m_ConfigurationSettingsValue;
                m_Sampler.TriPlusIIConfigurationData = m_TriPlusIIConfigurationData;
                m_Sampler.Create(cmDDK, m_Device);
            }
            catch (Exception ex)
            {
                // Logged and rethrown so the caller sees that device creation failed.
                LogUtility.LogError(ex);
                throw ex;
            }

            return m_Device;
        }

        /// <summary>
        /// Initializing after all the devices are created in CM
        /// </summary>
        internal void Initialize()
        {
            try
            {
                LogUtility.LogMessage("InstID:" + AppEnvironment.InstID.ToString() + " TriPlusIIDevice::Initialize");

                // The timer stays off until OnConnect finds the instrument alive. AutoReset is
                // set, but the handler switches the timer off on entry and rearms it through
                // SetupTimer.
                m_timer.Enabled = false;
                m_timer.AutoReset = true;
                m_timer.Elapsed += new System.Timers.ElapsedEventHandler(m_timer_Elapsed);
                
                IAttributeDefinition tempAttributeDef = m_ConfigDataInfoProperty as IAttributeDefinition;
                // The configuration text goes onto the property as a string attribute with key
                // 293, not as the property value.
                tempAttributeDef.AddString(293, m_TriPlusIIConfigurationData.ToString());
                m_ServerNameProperty.Update(Environment.MachineName);
                m_InstIDProperty.Update(AppEnvironment.InstID);
            }
            catch (Exception Err)
            {
                LogUtility.LogError(Err);
                System.Diagnostics.Trace.WriteLine(Err.Message);
            }
        }

        /// <summary>
        /// Cleanup after all the devices are disposed and the driver DLL is about to get unloaded
        /// </summary>
        internal void Shutdown()
        {
            try
            {
                LogUtility.LogMessage("InstID:" + AppEnvironment.InstID.ToString() + " TriPlusIIDevice::Shutdown");
                // Reuses the disconnect path, whose own handler logs and swallows errors, so
                // shutdown continues even if the service cannot be reached.
                OnDisconnect();
            }
            catch (Exception err)
            {
                LogUtility.LogError(err);
                System.Diagnostics.Trace.WriteLine(err.Message);
            }
        }

        /// <summary>
        /// Called when Chromeleon successfully connects to an instrument
        /// </summary>
        internal void OnConnect()
        {
            LogUtility.LogMessage("InstID:" + AppEnvironment.InstID.ToString() + " TriPlusIIDevice::OnConnect");

            m_DisconnectOngoing = false;
            m_VirtualInstrumentManager.TriPlusIIVirtualInstrumentServiceProxy.SetConfiguration(m_TriPlusIIConfigurationData);
            // If service initialization fails, the connect is aborted with an exception carrying a
            // localized message, and the timer is never started.
            if (false == m_VirtualInstrumentManager.TriPlusIIVirtualInstrumentServiceProxy.Initialize())
            {
                string errMsg = ResourceUtility.GetString("Configuration_CheckAvailabilityFail");
                LogUtility.LogMessage("InstID:" + AppEnvironment.InstID.ToString() + " TriPlusIIDevice::OnConnect - " +
                    errMsg);
                throw new ApplicationException(errMsg);
            }
            // Polling starts only if the current snapshot already reports a live, non-error
            // instrument.
            SetupTimer(m_VirtualInstrumentManager.TriPlusIIStatusData);
        }

        internal void OnDisconnect()
        {
            try
            {
                LogUtility.LogMessage("InstID:" + AppEnvironment.InstID.ToString() + " TriPlusIIDevice::OnDisconnect");

                // Set before the timer is stopped so that a tick already running does not rearm it
                // afterwards.
                m_DisconnectOngoing = true;

                m_timer.Enabled = false;

                if (m_VirtualInstrumentManager.TriPlusIIVirtualInstrumentServiceProxy.IsConnected())
                {
                    m_VirtualInstrumentManager.TriPlusIIVirtualInstrumentServiceProxy.Disconnect();
                }

                // A final refresh with the disconnect flag set, so the properties and the Sampler
                // reflect the disconnected state.
                UpdateStatus(m_VirtualInstrumentManager.TriPlusIIStatusData, true);
            }
            catch (Exception err)
            {
                LogUtility.LogError(err);
                System.Diagnostics.Trace.WriteLine(err.Message);
            }
        }
        #endregion

        #region Internal Properties
        internal IDevice Device
        {
            get { return m_Device; }
        }

        internal VirtualInstrumentManager VirtualInstrumentManager
        {
            set { m_VirtualInstrumentManager = value; }
        }

        internal ConfigurationSettingsValue ConfigurationSettingsValue
        {
            set { m_ConfigurationSettingsValue = value; }
        }

        public TriPlusIIConfigurationData TriPlusIIConfigurationData
        {
            get { return m_TriPlusIIConfigurationData; }
            set { m_TriPlusIIConfigurationData = value; }
        }

        public AppEnvironment AppEnvironment
        {
            get {return m_AppEnvironment;}
            set {m_AppEnvironment = value;}
        }
        #endregion

        //Private members
        private IDDK m_DDK;
        private VirtualInstrumentManager m_VirtualInstrumentManager;
        private IDevice m_Device;
        private IStringProperty m_ConfigDataInfoProperty;
        private IStringProperty m_ServerNameProperty;
        private IIntProperty m_InstIDProperty;
        private IStringProperty m_StatusMessageProperty;
        private IStringProperty m_LastErrorProperty;
        private IStringProperty m_HardwareVersionProperty;
        private IStringProperty m_FirmwareVersionProperty;
        private IIntProperty m_IsDisableHandheldProperty;
        private TriPlusIIConfigurationData m_TriPlusIIConfigurationData = new TriPlusIIConfigurationData();
        private ConfigurationSettingsValue m_ConfigurationSettingsValue = new ConfigurationSettingsValue();
        private AppEnvironment m_AppEnvironment = new AppEnvironment();
        /// <summary>
        /// Volatile because it is written by the connection calls and read on the timer's thread.
        /// </summary>
        private volatile bool m_DisconnectOngoing;
        private Sampler m_Sampler;
        /// <summary>
        /// Interval of 1000 ms between status polls.
        /// </summary>
        private System.Timers.Timer m_timer = new System.Timers.Timer(1000);

        private void m_timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // Locking on the timer object serializes ticks of this handler.
                lock (m_timer)
                {
                    // Disabled first, so a tick that takes longer than the 1000 ms interval does
                    // not start a second tick while it runs.
                    m_timer.Enabled = false;
                    TriPlusIIStatusData status = m_VirtualInstrumentManager.TriPlusIIStatusData;
                    UpdateStatus(status, m_DisconnectOngoing);

                    //If is is detected from status that the instrument is not alive, call disconnect to notify Chromeleon
                    if (IsInstrumentAlive(status) == false)
                    {
                        LogUtility.LogMessage("InstID:" + AppEnvironment.InstID.ToString() + 
                            " TriPlusIIDevice::m_timer_Elapsed - Notify Chromeleon of lost connection");
                        // The service link is closed first, then Chromeleon is told the connection
                        // is lost.
                        m_VirtualInstrumentManager.TriPlusIIVirtualInstrumentServiceProxy.Disconnect();
                        m_DDK.Disconnect();
                    }

                    // Rearmed only when no disconnect is under way; SetupTimer also leaves the
                    // timer off for a dead instrument.
                    if (m_DisconnectOngoing == false)
                    {
                        SetupTimer(status);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged. Because the timer was disabled on entry, an exception
                // before SetupTimer leaves polling stopped.
                LogUtility.LogError(ex);
            }
        }

        /// <summary>
        /// Copies the four status strings to the device properties, then passes the snapshot to the
        /// Sampler. The flag tells the Sampler whether a disconnect is in progress.
        /// </summary>
        private void UpdateStatus(TriPlusIIStatusData status, bool calledDuringDisconnect)
        {
            m_StatusMessageProperty.Update(status.StatusMessage);
            m_LastErrorProperty.Update(status.LastError);
            m_HardwareVersionProperty.Update(status.HardwareVersion);
            m_FirmwareVersionProperty.Update(status.FirmwareVersion);

            m_Sampler.UpdateStatus(status, calledDuringDisconnect);
        }
        /// <summary>
        /// Turns polling on or off from a single snapshot, so every rearm rechecks liveness.
        /// </summary>
        private void SetupTimer(TriPlusIIStatusData status)
        {
            if (IsInstrumentAlive(status) == false)
            {
                m_timer.Enabled = false;
                return;
            }

            //Setting up the timer
            m_timer.Enabled = true;
        }

        /// <summary>
        /// Returns true only when the service status is not ERROR and the IsAlive flag is set; for
        /// example, ERROR with IsAlive true gives false. Any exception, such as the one a null
        /// status raises on member access, is logged and yields false.
        /// </summary>
        public bool IsInstrumentAlive(TriPlusIIStatusData status)
        {
            bool IsAlive = false;
            try
            {
                if (!(status.VirInstStatus == VirInstStatus.ERROR ||
                      status.IsAlive == false))
                {
                    IsAlive = true;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogError(ex);
            }

            return IsAlive;
        }
    }
}
