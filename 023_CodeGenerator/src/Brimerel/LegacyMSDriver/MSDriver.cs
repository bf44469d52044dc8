using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Xml.Serialization;
using Microsoft.Win32;
using Mivotor.Chromeleon.Symbols;
using Mivotor.Chromeleon.DDK;
using Brimerel.LegacyMSDriver.VIDriverProperties;
using System.Reflection;
using Brimerel.LegacyMSDriver.Properties;


namespace Brimerel.LegacyMSDriver
{
/// <summary>
/// Driver class for MSDriver
/// </summary>
[DriverID("Brimerel.LegacyMSDriver")]
public class MSDriver: IDriver, IDriverSendReceive
{
    #region Fields
    private string m_propertyBuffer = string.Empty;

    /// <summary>
    /// C-CDS Interface supporting different mass spectrometers.
    /// </summary>
    private MSConfiguration m_msConfiguration;

    /// <summary>
    /// Custom Configuration for the driver
    /// </summary>
    private string m_Configuration =
    "<?xml version=\"1.0\" encoding=\"utf-8\" ?>" +
    "<Configuration>" +
    "<Driver>" +
    "<Device name=\"MainDevice\">" +
    "<Parameter name=\"DeviceName\">MSDevice</Parameter>" +
    "   <Parameter name=\"MSType\"></Parameter>" +
    " </Device>" +
    "</Driver>" +
    "</Configuration>";

    /// <summary>
    /// DDK interface
    /// </summary>
    private static IDDK s_ddk = null;

    #region Constants

    /// <summary>
    /// Key in HKLM for the (MSDevices) which can be installed.
    /// 
    /// In this folder there could be the different mass specs. 
    /// e.g. TSQ, TSQAV, TSQQuantum, LCQ, TSQVantage. TSQVantageEM, TSQVantageAM
    /// </summary>
    public static readonly string REG_KEY_INSTALLED_DEVICES = 
        @"Software\Finnigan\XCalibur\Devices\";

    /// <summary>
    /// Key in HKLM for XCalibur configuration
    /// </summary>
    public static readonly string REG_KEY_XCALIBUR_CONFIG = @"Software\Finnigan\XCalibur\CurrentConfig\";

    /// <summary>
    /// DLL name for the different mass specs
    /// Only used for messages when the device is already used in XCalibur
    /// </summary>
    public static readonly string REG_KEY_CFG_FILENAME = @"CFGFileName";

    /// <summary>
    /// ClassName of driver seen by XCalibur
    /// </summary>
    public static readonly string REG_KEY_CFG_CLASSNAME = "CFGClassName";

    /// <summary>
    /// Classname for a virtual device
    /// </summary>
    public static readonly string REG_KEY_VI_CLASSNAME = "VirDev";
    #endregion

    #endregion

    #region Properties

    /// <summary>
    /// the used mass spectrometer
    /// </summary>
    public MSDevice MSDevice { get; private set; }

    /// <summary>
    /// Driver configuration
    /// </summary>
    public string Configuration
    {
        get { return m_Configuration; }
        // Init parses this string once, so a value assigned after Init only takes effect at the
        // next Init.
        set { m_Configuration = value; }
    }

    #endregion

    #region Constructor
    /// <summary>
    /// Main constructor
    /// </summary>
    public MSDriver()
    {
        // The handler is static and reads s_ddk, so exceptions raised both before and after Init
        // are reported.
        AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        AppDomain.CurrentDomain.DomainUnload += CurrentDomain_DomainUnload;
    }

    private void CurrentDomain_DomainUnload(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// This runs for unhandled exceptions anywhere in the AppDomain, not only in this driver.
    /// Before Init, s_ddk is null and the message goes to the Windows event log instead of the
    /// audit trail.
    /// </summary>
    private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        // A thrown object that is not a System.Exception, such as one from non-CLS code, is not
        // reported.
        System.Exception ex = null;

        //only Exception is valid.
        if (e != null && e.ExceptionObject is System.Exception)
        {
            ex = e.ExceptionObject as System.Exception;
        }

        //if valid
        if (ex != null)
        {
            //exception message
            string msg = string.Format(Resources.errExceptionOccured, "MSDriver", ex.Message, ex.StackTrace);

            // If auditing itself throws, that second exception is written to the event log so the
            // failure is still recorded.
            try
            {
                //when the DDK is already available.
                if (s_ddk != null)
                {
                    //pop up audit messages
                    s_ddk.AuditMessage(AuditLevel.AuditLevelError, msg);
                }
                else //when initialization has not been done
                {
                    //Event Log will be used. Some operating system setting changes might be 
                    //necessary. 
                    WriteToEventLog("Exception before IDevice::Init " + msg);
                }
            }
            catch (System.Exception ex2)
            {
                WriteToEventLog(ex2.Message + " " + ex2.StackTrace);
            }
        }
    }

    /// <summary>
    /// Give message to Event log
    /// </summary>
    /// <param name="msg">Text to be shown in Event Log</param>
    public static void WriteToEventLog(string msg)
    {
        //check the source
        if (!EventLog.SourceExists("MSDriver"))
        {
            //when not available add a source to event log.
            EventLog.CreateEventSource("MSDriver", "Application");
        }

        //write entry into Event Log
        EventLog.WriteEntry("MSDriver", msg, EventLogEntryType.Error);

        EventLog.WriteEntry("MSDriver", msg);
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Connect MSDevice
    /// </summary>
    public void Connect()
    {
        //the mass spectrometer must not be configured in XCalibur
        if (IsUsedInXCalibur(MSDevice.MsType))
        {
            // Both refusals come before MSDevice.Connect, so no connection is attempted while
            // XCalibur has this type configured. Init must have run first, because MSDevice and
            // m_msConfiguration are only set there.
            throw new System.Exception(string.Format(Resources.errDeviceAlreadyUsedInXCalibur,
                                            MSDevice.MsType));
        }

        //driver can not be used
        if (m_msConfiguration.IsTemporarilyUsedInXCalibur)
        {
            // This refusal comes from the configuration object, separately from the registry check
            // above.
            throw new System.Exception(string.Format(Resources.errDeviceTemporarilyUsedInXCalibur,
                                            MSDevice.MsType));
        }

        MSDevice.Connect();
    }

    /// <summary>
    /// Disconnect MSDevice
    /// </summary>
    public void Disconnect()
    {
        MSDevice.Disconnect(true);
    }

    /// <summary>
    /// Exit method designed for disconnecting.
    /// </summary>
    public void Exit()
    {
        //for now call Disconnect
        Disconnect();
    }

    /// <summary>
    /// Initialize driver
    /// </summary>
    /// <param name="ddk"> a reference of DDK interface</param>
    public void Init(IDDK ddk)
    {
        //keep the ddk interface
        s_ddk = ddk;

        //user defined parameters are taken from configuration
        m_msConfiguration = new MSConfiguration(m_Configuration);

        //initialize mass spectrometer
        MSDevice = new MSDevice();

        // s_ddk is already set at this point, so an unhandled exception during device creation is
        // audited rather than sent to the event log.
        MSDevice.Create(ddk, m_msConfiguration, m_msConfiguration.MSType);
    }

    /// <summary>
    /// Functionality driver specific, As it is a generic method
    /// all functions can be serialized by a string.
    /// </summary>
    /// <param name="cmDDK">C-Cds DDK interface</param>
    /// <param name="inputString">string that explains which function should be called</param>
    /// <param name="outputString">string that contains the function result.</param>
    public void OnSendReceive(IDDK cmDDK, string inputString, out string outputString)
    {
        // The out value stays empty for any command not handled below.
        outputString = string.Empty;
        // '#' separates the tokens. The first token names the function and later tokens are its
        // arguments, e.g. "IsUsedInXCalibur#TSQ".
        string[] splitString = inputString.Split('#');
        switch (splitString[0])
        {
            case "GetVirtualModeFiles":
                {
                    // Simulation files are looked up in the driver assembly's own folder, top
                    // level only.
                    string driverPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    // A pattern with a three-letter extension also matches longer extensions that
                    // begin with ".raw".
                    string[] rawFiles = Directory.GetFiles(driverPath, "*.raw");
                    foreach (string file in rawFiles)
                    {
                        // Only file names are returned, joined by '#', e.g. "a.raw#b.raw". A
                        // folder without matches gives an empty string.
                        if (!string.IsNullOrEmpty(outputString))
                        {
                            outputString += "#";
                        }
                        outputString += Path.GetFileName(file);
                    }
                }
                break;
            case "GetMachineName":
                {
                    outputString = Environment.MachineName;
                    break;
                }
            case "IsUsedInXCalibur":
                {
                    // The reply is "True" or "False".
                    outputString = string.Empty + IsUsedInXCalibur(splitString[1]).ToString();
                    break;
                }

        }

    }

    /// <summary>
    /// when the given mass spectrometer is used in xcalibur 
    /// </summary>
    /// <param name="msDevice">mass spectrometer type</param>
    /// <returns>true, when the mass spectrometer is configured in XCalibur</returns>
    public static bool IsUsedInXCalibur(string msDevice)
    {
        bool ret = false;

        //check the registry, when there is a device defined
        try
        {
            // Only the subkey names under HKLM CurrentConfig are compared. Registry key names are
            // case-insensitive, so the comparison is too.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(REG_KEY_XCALIBUR_CONFIG))
            {
                // If the key is absent, key is null and the resulting exception is swallowed
                // below, so any registry failure reads as not configured.
                string[] keys = key.GetSubKeyNames();
                foreach (var name in keys)
                {
                    if (string.Equals(name, msDevice, StringComparison.OrdinalIgnoreCase))
                    {
                        ret = true;
                    }
                }
            }
        }
        catch
        {
        }

        return ret;
    }

    #endregion

}

}
