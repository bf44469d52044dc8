using System;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Reflection;
using Brimerel.Vanquish.Utils;

namespace Brimerel.Vanquish.VWD.Config
{
    #region Public Enums

    /// <summary>
    /// Identify types of VWD
    /// </summary>
    public enum VVWDTypeEnums { Unknown, VFD40A = 1, VCD40A };

    /// <summary>
    /// ChannelType parses the channel's Type text by member name, so these names must match the
    /// configuration text exactly, including case.
    /// </summary>
    public enum VWD_ChannelTypes { UV, Reference, Measurement, Temperature };


    #endregion PublicEnums

    /// <summary>
    /// Interprets the configuration XML
    /// </summary>
    internal class VWDConfigurationParser : ConfigurationParser
    {
        #region Members

        /// <summary>
        /// Null means the value has not been read yet. Once read, it is kept for the life of this
        /// parser, so later changes to the configuration XML are not seen.
        /// </summary>
        private bool? m_isVISLampConfigured;
        private bool? m_isUVLampConfigured;
        private bool? m_isDACBoardConfigured;

        #endregion Members

        #region Names

        // Device, parameter and value names of the configuration XML that the dialog reads and writes.
        internal const string _MainDeviceName = "MainDevice";
        internal const string _SubtypeMainNodeName = "Subtype";
        internal const string _ModelTypeName = "ModelType";
        internal const string _UVLampMainNodeName = "UVLamp";
        internal const string _VISLampMainNodeName = "VISLamp";
        internal const string _DACBoardMainNodeName = "DACBoard";
        internal const string _BrowseForHardware = "BrowseForHardware";
        internal const string _DownloadFirmware = "DownloadFirmware";
        internal const string _DevicessNameName = "Name";
        internal const string _DevicessEnabledName = "Enabled";
        internal const string _DevicessTypeName = "Type";
        internal const string _DevicessFactorName = "Factor";
        internal const string _TrueValue = "true";
        internal const string _FalseValue = "false";
        internal const string _VirtualModeOff = "off";
        internal const string _VirtualModeRead = "read";
        internal const string _VirtualModeWrite = "write";

        #endregion Names

        #region Constructors

        /// <summary>
        /// Creates a new instance of VWDConfigurationParser
        /// </summary>
        public VWDConfigurationParser(string configuration)
            : base(configuration)
        {
        }

        #endregion

        /// <summary>
        /// Checks if the VIS Lamp is physically available/configured on this VWD-3400 module.
        /// </summary>
        /// <returns>TRUE: if VIS Lamp is physically available/configured on this VWD-3000 module.</returns>
        internal bool IsVISLampConfigured()
        {
            if (m_isVISLampConfigured != null)
            {
                return (bool)m_isVISLampConfigured;
            }
            else
            {
                XmlNode lampconfigNode = GetDeviceParameterNode("MainDevice", "VISLamp");

                // The comparison ignores case, so "True" and "TRUE" count as configured. Any other
                // text, including empty or "1", gives false.
                m_isVISLampConfigured = (lampconfigNode.InnerText.ToLower() == "true") ? true : false;

                return (bool)m_isVISLampConfigured;
            }
        }

        /// <summary>
        /// Checks if the UV Lamp is physically available/configured on this VWD-3400 module.
        /// </summary>
        /// <returns>TRUE: if UV Lamp is physically available/configured on this VWD-3000 module.</returns>
        internal bool IsUVLampConfigured()
        {
            if (m_isUVLampConfigured != null)
            {
                return (bool)m_isUVLampConfigured;
            }
            else
            {
                XmlNode lampconfigNode = GetDeviceParameterNode("MainDevice", "UVLamp");

                m_isUVLampConfigured = (lampconfigNode.InnerText.ToLower() == "true") ? true : false;

                return (bool)m_isUVLampConfigured;
            }
        }

        /// <summary>
        /// Checks if the DAC Board is physically available/configured on this VWD-3400 module.
        /// </summary>
        /// <returns>TRUE: if DAC Board is physically available/configured on this VWD-3400 module.</returns>
        internal bool IsDACBoardConfigured()
        {
            if (m_isDACBoardConfigured != null)
            {
                return (bool)m_isDACBoardConfigured;
            }
            else
            {
                XmlNode lampconfigNode = GetDeviceParameterNode("MainDevice", "DACBoard");

                m_isDACBoardConfigured = (lampconfigNode.InnerText.ToLower() == "true") ? true : false;

                return (bool)m_isDACBoardConfigured;

            }
        }


        /// <summary>
        /// Indicate if it is a VFD type detector
        /// </summary>
        internal bool IsFType
        {
            get
            {
                // replace '-' with '' !!!
                string subtype = DeviceParameter("MainDevice", "Subtype", "Unknown");
                // Enum member names cannot hold '-', so a subtype such as "VFD-40A" becomes
                // "VFD40A" before parsing.
                subtype = subtype.Replace("-", "");

                try
                {
                    // Enum.Parse is case-sensitive and also accepts numbers, so "1" parses to
                    // VFD40A. Text that matches no member throws and is reported as false, as is
                    // the default "Unknown".
                    VVWDTypeEnums type = (VVWDTypeEnums)(Enum.Parse(typeof(VVWDTypeEnums), subtype));
                    return (VVWDTypeEnums.VFD40A == type);
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Indicate if it is a VCD type detector
        /// </summary>
        internal bool IsCType
        {
            get
            {
                // replace '-' with '' !!!
                string subtype = DeviceParameter("MainDevice", "Subtype", "Unknown");
                subtype = subtype.Replace("-", "");

                try
                {
                    // Same parsing rules as IsFType, only compared against VCD40A.
                    VVWDTypeEnums type = (VVWDTypeEnums)(Enum.Parse(typeof(VVWDTypeEnums), subtype));
                    return (VVWDTypeEnums.VCD40A == type);
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Indicate if it is in the demo-mode
        /// </summary>
        public bool IsDemoMode
        {
            get
            {
                // demo mode state "read" or an empty USB address -> we are in a simulated mode
                bool demo = DemoModeState.Equals("read");
                // Starts as true so that in "read" mode USBAddress is never queried. The "read"
                // match is case-sensitive, so "Read" does not count.
                bool emptyAdrs = true;
                if (!demo)
                {
                    emptyAdrs = String.IsNullOrEmpty(USBAddress);
                }
                return demo || emptyAdrs;
            }
        }

        /// <summary>
        /// Returns the demo mode operation state
        /// </summary>
        public string DemoModeState
        {
            get
            {
                // The default "off" applies when the driver parameter is absent.
                return DriverParameter("DemoModeState", "off");
            }
        }

        /// <summary>
        /// Returns the demo file name
        /// </summary>
        public string DemoFile
        {
            get
            {
                return DriverParameter("DemoFile", "");
            }
        }

        /// <summary>
        /// Returns "" whenever the DemoFile setting is empty, even if demoFileName is given.
        /// Otherwise the name is resolved against the directory of this assembly. A rooted name is
        /// returned unchanged by Path.Combine.
        /// </summary>
        internal string DemoFilePath(string demoFileName)
        {
            string file = "";
            if (!String.IsNullOrEmpty(DemoFile))
            {
                string pathToApplication = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                if (String.IsNullOrEmpty(demoFileName))
                {
                    file = Path.Combine(pathToApplication, DemoFile);       // demoFile is empty -> use DemoFile
                }
                else
                {
                    file = Path.Combine(pathToApplication, demoFileName);   // use demofile
                }
            }
            return file;
        }

        /// <summary>
        /// Returns -1 when the ModelType node is missing or its text is not an integer, because any
        /// exception is swallowed. For example "2" gives 2.
        /// </summary>
        public int ModelSelector
        {
            get
            {
                try
                {
                    return Convert.ToInt32(GetDeviceParameterNode("MainDevice", "ModelType").InnerText.ToLower());
                }
                catch { }
                return -1;
            }
        }

        /// <summary>
        /// Indicate if it is a dual channel detector
        /// </summary>
        public bool IsDualChannelDetector
        {
            get
            {
                try
                {
                    // Only the exact text "0" counts as dual channel. "00" or " 0" do not, and a
                    // missing node gives false.
                    return (GetDeviceParameterNode("MainDevice", "ModelType").InnerText.ToLower() == "0");
                }
                catch { }
                return false;
            }
        }

        /// <summary>
        /// Provides the VWD-3000-Type from the device parameters
        /// </summary>
        public VVWDTypeEnums VVWDType
        {
            get
            {
                string subtype = DeviceParameter("MainDevice", "Subtype", "Unknown");
                subtype = subtype.Replace("-", "");

                try
                {
                    // For example "VCD-40A" gives VCD40A. Text that cannot be parsed yields
                    // Unknown instead of throwing.
                    return (VVWDTypeEnums)(Enum.Parse(typeof(VVWDTypeEnums), subtype));
                }
                catch
                {
                    return VVWDTypeEnums.Unknown;
                }
            }
        }

        /// <summary>
        /// Provides the channel-type for the specific channel
        /// </summary>
        /// <param name="channelName">name of the channel to check</param>
        /// <returns>the channel type or UV by default</returns>
        public VWD_ChannelTypes ChannelType(string channelName)
        {
            // "UV" is used when the channel has no Type parameter.
            string channelType = ChannelParameter(channelName, "Type", "UV");
            // This parse is not guarded, so a Type text that names no member throws
            // ArgumentException to the caller.
            return (VWD_ChannelTypes)Enum.Parse(typeof(VWD_ChannelTypes), channelType);
        }

        /// <summary>
        /// Number of service channels which will be logged
        /// </summary>
        public int NumberOfServiceChannels
        {
            get
            {
                // A null list counts as zero channels. The debug and temperature counts below
                // follow the same rule.
                XmlNodeList entries = GetChannelNodeList("SERVICE");
                int channelCount = 0;

                if (entries != null)
                {
                    channelCount += entries.Count;
                }
                return channelCount;
            }
        }

        /// <summary>
        /// Number of debug channels
        /// </summary>
        public override int NumberOfDebugChannels
        {
            get
            {
                XmlNodeList entries = GetChannelNodeList("DEBUG");
                int channelCount = 0;

                if (entries != null)
                {
                    channelCount += entries.Count;
                }
                return channelCount;
            }
        }

        public int NumberOfTemperatureChannels
        {
            get
            {
                XmlNodeList entries = GetChannelNodeList("Temperature");
                int channelCount = 0;

                if (entries != null)
                {
                    channelCount += entries.Count;
                }
                return channelCount;
            }
        }
    }
}
