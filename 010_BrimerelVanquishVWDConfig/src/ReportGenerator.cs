/*
 * Builds a plain-text, tab-indented configuration report from the detector configuration XML,
 * reading every value through the VWDConfigurationParser passed to the constructor.
 * BuildConfigurationReport appends five sections to one StringBuilder in a fixed order: general
 * device data, detector type and options, signals, relays and inputs. Each line is formatted from
 * a resource string, so each resource must hold the placeholders its String.Format call fills. The
 * signal, relay and input sections list only entries that are enabled and not hidden, and write
 * each skipped entry's name to the trace output.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Xml;
using Brimerel.Vanquish.VWD.Config.Properties;
using Mivotor.Chromeleon.DDK;

namespace Brimerel.Vanquish.VWD.Config
{
    internal class ReportGenerator
    {
        #region Members

        private VWDConfigurationParser m_ConfigurationParser;
        private System.Resources.ResourceManager
            m_resManager;
        private IInstrumentInfo m_instrumentList;

        #endregion Members

        #region Constructors and destructor

        /// <summary>
        /// Standard constructor of this class
        /// </summary>
        /// <param name="configParser">Logic to be used to parse configuration</param>
        public ReportGenerator(VWDConfigurationParser configParser, IInstrumentInfo instrumentList)
        {
            // Both references are kept as given, with no null check; a null configParser instead
            // fails on the next statements when its XML is read.
            m_ConfigurationParser = configParser;
            m_instrumentList = instrumentList;


            XmlDocument xml = new System.Xml.XmlDocument();
            // LoadXml throws an XmlException if the parser's XML is not well-formed, so a
            // malformed configuration stops construction before any report is built.
            xml.LoadXml(configParser.XML);

            // The ResourceManager looks up resources under this base name in the assembly that
            // defines this class.
            m_resManager = new System.Resources.ResourceManager
                                        ("Brimerel.Vanquish.Config.Properties.Resources", GetType().Assembly);
        }

        #endregion Constructors and destructor


        #region Report generation

        /// <summary>
        /// The order of the calls below is the order of the sections in the returned text; each
        /// section writes its heading even when it has no entries.
        /// </summary>
        public string BuildConfigurationReport()
        {
            Trace.WriteLine("Generating a configuration report string");
            StringBuilder configReport = new StringBuilder();

            // general information
            GenerateGeneralSection(configReport);

            // detector information
            GenerateDetectorSection(configReport);

            // signal information
            GenerateSignalsSection(configReport);

            // Relays
            GenerateRelaysSection(configReport);

            // Inputs
            GenerateInputsSection(configReport);

            return configReport.ToString();
        }

        /// <summary>
        /// Generates a general report part of the configuration report.
        /// </summary>
        /// <param name="configReport">StringBuilder where part is added to</param>
        private void GenerateGeneralSection(StringBuilder configReport)
        {
            // The resource format string is expected to contain a {0} placeholder that receives
            // the name of the "MainDevice" device.
            configReport.AppendLine(String.Format("\t\t" + Resources.ReportDeviceNameMain, m_ConfigurationParser.GetDeviceName("MainDevice")));

            // IsDemoMode is true when the driver's DemoModeState is "read" or the USB address is
            // null or empty, so the address line below is written only for a real connection.
            if (m_ConfigurationParser.IsDemoMode == true)
            {
                // VIRTUAL MODE -> found a empty USB address or virtual mode in the driver parameters
                configReport.AppendLine("\t\t" + Resources.ReportVirtualModeOn);
            }
            else
            {
                // NO VIRTUAL MODE -> exact USB address given
                configReport.AppendLine("\t\t" + Resources.ReportVirtualModeOff);
                // A missing "Address" communication parameter yields an empty string, which is
                // formatted into the line unchanged.
                configReport.AppendLine(String.Format("\t\t" + Resources.ReportUsbAddress, m_ConfigurationParser.CommunicationParameter("Address", "")));
            }
        }

        /// <summary>
        /// Generates a detector report part of the configuration report.
        /// </summary>
        /// <param name="configReport">StringBuilder where part is added to.</param>
        private void GenerateDetectorSection(StringBuilder configReport)
        {
            // detector type and properties
            configReport.AppendLine(String.Format("\t\t" + Resources.ReportUsedDetector));
            // When the configuration has no "Subtype" parameter, the localized Unknown text is
            // reported as the type.
            configReport.AppendLine(String.Format("\t\t\t" + Resources.ReportType, m_ConfigurationParser.DeviceParameter("MainDevice", "Subtype", Resources.Unknown)));

            // This starting value is always replaced by one of the two branches below before it is
            // used.
            string installed = Resources.ReportOptionNotInstalled;
            // Lower-casing lets "True" or "TRUE" count as installed; a missing parameter yields
            // the lower-cased Unknown text, which never equals "true", so the lamp is reported as
            // not installed.
            string optionIsInstalled = m_ConfigurationParser.DeviceParameter("MainDevice", "UVLamp", Resources.Unknown).ToLower();

            if (String.Equals("true", optionIsInstalled))
            {
                installed = Resources.ReportOptionInstalled;
            }
            else
            {
                installed = Resources.ReportOptionNotInstalled;
            }
            configReport.AppendLine(String.Format("\t\t\t" + Resources.ReportUVLamp, installed));

            // The same variable is reused for the VIS lamp and follows the same rule: only a value
            // equal to "true" in any letter case is reported as installed.
            optionIsInstalled = m_ConfigurationParser.DeviceParameter("MainDevice", "VISLamp", Resources.Unknown).ToLower();

            if (String.Equals("true", optionIsInstalled))
            {
                installed = Resources.ReportOptionInstalled;
            }
            else
            {
                installed = Resources.ReportOptionNotInstalled;
            }
            configReport.AppendLine(String.Format("\t\t\t" + Resources.ReportVisLamp, installed));

            // The DAC board flag follows the same case-insensitive "true" rule as the two lamp
            // flags above.
            string dacboardInstalled = m_ConfigurationParser.DeviceParameter("MainDevice", "DACBoard", Resources.Unknown).ToLower();

            if (String.Equals("true", dacboardInstalled))
            {
                installed = Resources.ReportOptionInstalled;
            }
            else
            {
                installed = Resources.ReportOptionNotInstalled;
            }
            configReport.AppendLine(String.Format("\t\t\t" + Resources.ReportDacBoard, installed));
        }

        /// <summary>
        /// Builds the key used to select signal channels, for example a ModelType value of "0"
        /// gives "ModelType_0"; it returns an empty string when the parameter node is missing.
        /// </summary>
        private string GetModelType()
        {
            XmlNode node = m_ConfigurationParser.GetDeviceParameterNode("MainDevice", "ModelType");
            if (node == null)
            {
                return string.Empty;
            }

            return "ModelType_" + node.InnerText;
        }

        /// <summary>
        /// Generates a signal section report part of the configuration report.
        /// </summary>
        /// <param name="configReport">StringBuilder where part is added to.</param>
        private void GenerateSignalsSection(StringBuilder configReport)
        {
            configReport.AppendLine("\t\t" + Resources.ReportUsedSignals);
            string detectortype = m_ConfigurationParser.DeviceParameter("MainDevice", "Subtype", Resources.Unknown);
            // A ModelType node with empty text gives "ModelType_", which is not empty and so keeps
            // that value instead of taking the default below.
            string modelType = GetModelType();
            if (String.IsNullOrEmpty(modelType))
            {
                // A configuration without a ModelType parameter falls back to the channel set for
                // model type 1.
                modelType = "ModelType_1";
            }

            // Only channels matching the model-type pattern are listed, so signals that belong to
            // other model types never appear in the report.
            foreach (XmlNode channel in m_ConfigurationParser.GetChannelNodeListPattern(modelType))
            {
                // The name is read before the checks so that skipped channels can also be named in
                // the trace output.
                string name = m_ConfigurationParser.NodeParameter(channel, "Name", "");
                // A channel without an Enabled parameter counts as disabled, because the default
                // here is false.
                if (m_ConfigurationParser.FlagNodeParameter(channel, "Enabled", false))
                {
                    if (m_ConfigurationParser.IsHidden(channel) == false)
                    {
                        configReport.AppendLine("\t\t\t" + name);
                        // The signal's Type and Unit fall back to an empty string when missing,
                        // which leaves an empty value in the formatted line.
                        configReport.AppendLine(String.Format("\t\t\t\t" + Resources.ReportType, m_ConfigurationParser.NodeParameter(channel, "Type", "")));
                        configReport.AppendLine(String.Format("\t\t\t\t" + Resources.ReportUnit, m_ConfigurationParser.NodeParameter(channel, "Unit", "")));
                        // A signal without a Factor parameter is reported with a factor of 1.
                        configReport.AppendLine(String.Format("\t\t\t\t" + Resources.ReportFactor, m_ConfigurationParser.DoubleNodeParameter(channel, "Factor", 1)));
                    }
                    else
                    {
                        Trace.WriteLine("Signal: " + name + " is marked hidden - so skipped");
                    }
                }
                else
                {
                    Trace.WriteLine("Signal: " + name + " is disabled - so skipped");
                }
            }
        }

        /// <summary>
        /// Generates a relay section report part of the configuration report.
        /// </summary>
        /// <param name="configReport">StringBuilder where part is added to.</param>
        private void GenerateRelaysSection(StringBuilder configReport)
        {
            configReport.AppendLine("\t\t" + Resources.ReportUsedRelays);
            // Relays are listed by name only; each one must be both enabled and not hidden to
            // appear in the report.
            foreach (XmlNode channel in m_ConfigurationParser.GetRelayNodeList())
            {
                string name = m_ConfigurationParser.NodeParameter(channel, "Name", "");
                // As with the signals, a relay without an Enabled parameter is treated as disabled
                // and skipped.
                if (m_ConfigurationParser.FlagNodeParameter(channel, "Enabled", false) == true)
                {
                    if (m_ConfigurationParser.IsHidden(channel) == false)
                    {
                        configReport.AppendLine("\t\t\t" + name);
                    }
                    else
                    {
                        Trace.WriteLine("Relay: " + name + " is marked hidden - so skipped");
                    }
                }
                else
                {
                    Trace.WriteLine("Relay: " + name + " is disabled - so skipped");
                }
            }
        }

        /// <summary>
        /// Generates an input section report part of the configuration report.
        /// </summary>
        /// <param name="configReport">StringBuilder where part is added to.</param>
        private void GenerateInputsSection(StringBuilder configReport)
        {
            configReport.AppendLine("\t\t" + Resources.ReportUsedInputs);
            // Inputs follow the same rules as the relays: only enabled, non-hidden entries are
            // listed, one name per line.
            foreach (XmlNode channel in m_ConfigurationParser.GetInputNodeList())
            {
                string name = m_ConfigurationParser.NodeParameter(channel, "Name", "");
                // A missing Enabled parameter defaults to false, so such an input is skipped and
                // written to the trace output.
                if (m_ConfigurationParser.FlagNodeParameter(channel, "Enabled", false) == true)
                {
                    if (m_ConfigurationParser.IsHidden(channel) == false)
                    {
                        configReport.AppendLine("\t\t\t" + name);
                    }
                    else
                    {
                        Trace.WriteLine("Input: " + name + " is marked hidden - so skipped");
                    }
                }
                else
                {
                    Trace.WriteLine("Input: " + name + " is disabled - so skipped");
                }
            }
        }



        #endregion
    }
}
