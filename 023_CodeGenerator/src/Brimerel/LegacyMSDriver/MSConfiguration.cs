/*
 * Reads the driver configuration from an XML string when it is constructed, filling each property
 * from the main device's Parameter elements. Defaults are set first, so a missing parameter keeps
 * its default, and a repeated one ends with its last value. Unknown parameter names are ignored.
 * IsTemporarilyUsedInXCalibur is not cached: every read consults the registry key of the
 * configured MS type.
 */
using System;
using System.Xml;
using Microsoft.Win32;
using Brimerel.LegacyMSDriver.Communication;

namespace Brimerel.LegacyMSDriver
{
    /// <summary>
    /// The driver's configuration: the Parameter elements of the main device in the configuration
    /// XML, for example &lt;Parameter name="MSType"&gt;TSQ&lt;/Parameter&gt;. Missing parameters keep
    /// their defaults.
    /// </summary>
    public class MSConfiguration
    {
        private const string MainDevicePath = "/Configuration/Driver/Device[@name='MainDevice']/Parameter";

        public MSConfiguration(string xml)
        {
            DeviceName = "MSDevice";
            MSType = string.Empty;
            DeviceFamily = string.Empty;
            SimulationFile = string.Empty;
            SimulationMode = SimulationMode.None;

            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the XML are not fetched.
            doc.XmlResolver = null;
            // Malformed XML throws from LoadXml, so the constructor fails and no configuration is
            // built.
            doc.LoadXml(xml);
            // Only Parameter children of the Device named MainDevice under /Configuration/Driver
            // are read. Parameters of other devices are skipped.
            foreach (XmlElement parameter in doc.SelectNodes(MainDevicePath))
            {
                string value = parameter.InnerText.Trim();
                // Names match case-sensitively, so "msType" falls through and is ignored.
                switch (parameter.GetAttribute("name"))
                {
                    case "DeviceName":
                        DeviceName = value;
                        break;
                    case "MSType":
                        MSType = value;
                        break;
                    case "DeviceFamily":
                        DeviceFamily = value;
                        break;
                    case "SimulationMode":
                        // Case is ignored, so "read" gives Read. A numeric string is accepted even
                        // when no member has that number, so "5" gives (SimulationMode)5. An empty
                        // or unknown name throws ArgumentException out of the constructor.
                        SimulationMode = (SimulationMode)Enum.Parse(typeof(SimulationMode), value, true);
                        break;
                    case "SimulationFile":
                        SimulationFile = value;
                        break;
                    case "HardwareSynchronized":
                        // The three flags stay false unless their parameter is present and parses
                        // as true.
                        IsHardwareSynchronized = ParseBool(value);
                        break;
                    case "FollowTheVIDisconnect":
                        FollowTheVIDisconnect = ParseBool(value);
                        break;
                    case "CommunicationLogged":
                        IsCommunicationLogged = ParseBool(value);
                        break;
                }
            }
        }

        public string DeviceName { get; private set; }

        public string MSType { get; private set; }

        public string DeviceFamily { get; private set; }

        public SimulationMode SimulationMode { get; private set; }

        /// <summary>The simulation raw file, relative to the driver's folder.</summary>
        public string SimulationFile { get; private set; }

        public bool IsHardwareSynchronized { get; private set; }

        public bool FollowTheVIDisconnect { get; private set; }

        public bool IsCommunicationLogged { get; private set; }

        /// <summary>
        /// True while the acquisition software has borrowed the MS type: it sets the value
        /// TemporarilyUsed of the type's device key to a non-zero number for that time.
        /// </summary>
        public bool IsTemporarilyUsedInXCalibur
        {
            get
            {
                if (string.IsNullOrEmpty(MSType))
                {
                    return false;
                }
                // The key path is the installed-devices constant with the MS type appended. When
                // that key is missing, the result is false.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(MSDriver.REG_KEY_INSTALLED_DEVICES + MSType))
                {
                    // When the value is missing, the 0 default gives false. A string value must be
                    // numeric, e.g. "1", or Convert.ToInt32 throws FormatException.
                    return key != null && Convert.ToInt32(key.GetValue("TemporarilyUsed", 0)) != 0;
                }
            }
        }

        private static bool ParseBool(string value)
        {
            // Only "1" or "true" in any case counts as true. "yes", "0" and an empty value all
            // give false.
            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
