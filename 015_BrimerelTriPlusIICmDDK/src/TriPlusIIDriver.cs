// The TriPlus II driver: the class the instrument controller loads. Init reads the configuration, creates the
// TriPlusIIDevice with its symbols and initialises it; Connect connects it, Disconnect and Exit close it.
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;
using Brimerel.GCMS.Xcalibur;
using Brimerel.TriPlusII.DataObjects;
using Brimerel.TriPlusII.Managers;
using Mivotor.Chromeleon.DDK;
using TriPlusII.CmDDK.Common;

namespace Brimerel.TriPlusII.CmDDK
{
    [DriverID("Brimerel.TriPlusII")]
    public class TriPlusIIDriver : IDriver
    {
        private TriPlusIIDevice m_Device;

        /// <summary>
        /// The configuration XML: &lt;TriPlusII DeviceName="..." InstID="300..400"&gt; holding a TriPlusIIConfigurationData
        /// and a ConfigurationSettingsValue element.
        /// </summary>
        public string Configuration { get; set; }

        public void Init(IDDK ddk)
        {
            XElement root = XElement.Parse(Configuration);
            AppEnvironment appEnvironment = new AppEnvironment { InstID = (int)root.Attribute("InstID") };
            m_Device = new TriPlusIIDevice
            {
                AppEnvironment = appEnvironment,
                TriPlusIIConfigurationData = TriPlusIIConfigurationData.FromXml(root.Element("TriPlusIIConfigurationData").ToString()),
                VirtualInstrumentManager = new VirtualInstrumentManager(appEnvironment),
            };
            XElement settings = root.Element("ConfigurationSettingsValue");
            if (settings != null)
            {
                using (StringReader reader = new StringReader(settings.ToString()))
                    m_Device.ConfigurationSettingsValue = (ConfigurationSettingsValue)new XmlSerializer(typeof(ConfigurationSettingsValue)).Deserialize(reader);
            }
            m_Device.Create(ddk, (string)root.Attribute("DeviceName") ?? "TriPlus");
            m_Device.Initialize();
        }

        public void Connect()
        {
            m_Device.OnConnect();
        }

        public void Disconnect()
        {
            m_Device.OnDisconnect();
        }

        public void Exit()
        {
            m_Device.Shutdown();
        }
    }
}
