// Stand-in for the maker's shared library Brimerel.Vanquish.Utils: ConfigurationParser, which reads a Vanquish driver configuration XML.
using System;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace Brimerel.Vanquish.Utils
{
    /// <summary>
    /// Reads a driver configuration:
    /// <code>
    /// &lt;Configuration&gt;
    ///   &lt;Driver&gt;&lt;Parameter Name="ConfigVersion"&gt;2&lt;/Parameter&gt; ...&lt;/Driver&gt;
    ///   &lt;Communication&gt;&lt;Parameter Name="Address"&gt;...&lt;/Parameter&gt;&lt;/Communication&gt;
    ///   &lt;Devices&gt;&lt;Device Type="MainDevice"&gt;&lt;Parameter Name="Device Name"&gt;VWD&lt;/Parameter&gt; ...&lt;/Device&gt;&lt;/Devices&gt;
    ///   &lt;Channels&gt;&lt;Channel Pattern="ModelType_0 ModelType_1" Hidden="false"&gt;&lt;Parameter Name="Name"&gt;UV_VIS_1&lt;/Parameter&gt;
    ///     &lt;Parameter Name="Type"&gt;UV&lt;/Parameter&gt; ...&lt;/Channel&gt;&lt;/Channels&gt;
    ///   &lt;Relays&gt;&lt;Relay&gt;...&lt;/Relay&gt;&lt;/Relays&gt;  &lt;Inputs&gt;&lt;Input&gt;...&lt;/Input&gt;&lt;/Inputs&gt;
    /// &lt;/Configuration&gt;
    /// </code>
    /// Node look-ups hand out the live nodes, so a caller that changes their text changes the XML.
    /// </summary>
    public partial class ConfigurationParser
    {
        private readonly XmlDocument m_Document = new XmlDocument();

        public ConfigurationParser(string configuration)
        {
            m_Document.LoadXml(configuration);
        }

        /// <summary>The configuration as it stands now.</summary>
        public string XML { get { return m_Document.OuterXml; } }

        public string USBAddress { get { return CommunicationParameter("Address", string.Empty); } }

        public virtual int NumberOfDebugChannels { get { return 0; } }

        /// <summary>The Parameter child with the name, or null.</summary>
        private static XmlNode Parameter(XmlNode parent, string name)
        {
            if (parent == null) return null;
            return parent.SelectNodes("Parameter").Cast<XmlNode>()
                .FirstOrDefault(p => p.Attributes?["Name"] != null && p.Attributes["Name"].Value == name);
        }

        private XmlNode Device(string deviceType)
        {
            return m_Document.SelectNodes("/Configuration/Devices/Device").Cast<XmlNode>()
                .FirstOrDefault(d => d.Attributes?["Type"] != null && d.Attributes["Type"].Value == deviceType);
        }

        public XmlNode GetDriverParameterNode(string name) { return Parameter(m_Document.SelectSingleNode("/Configuration/Driver"), name); }
        public XmlNode GetCommunicationParameterNode(string name) { return Parameter(m_Document.SelectSingleNode("/Configuration/Communication"), name); }
        public XmlNode GetDeviceParameterNode(string deviceType, string name) { return Parameter(Device(deviceType), name); }

        public string DriverParameter(string name, string defaultValue) { return GetDriverParameterNode(name)?.InnerText ?? defaultValue; }
        public string CommunicationParameter(string name, string defaultValue) { return GetCommunicationParameterNode(name)?.InnerText ?? defaultValue; }
        public string DeviceParameter(string deviceType, string name, string defaultValue) { return GetDeviceParameterNode(deviceType, name)?.InnerText ?? defaultValue; }

        /// <summary>The name the device has in the host: its "Device Name" parameter.</summary>
        public string GetDeviceName(string deviceType) { return DeviceParameter(deviceType, "Device Name", string.Empty); }

        /// <summary>The ConfigVersion driver parameter; a configuration without one is of the first version.</summary>
        public int DriverConfigurationVersion()
        {
            int version;
            return int.TryParse(DriverParameter("ConfigVersion", "1"), NumberStyles.Integer, CultureInfo.InvariantCulture, out version) ? version : 0;
        }

        /// <summary>Channels whose Type parameter is the type.</summary>
        public XmlNodeList GetChannelNodeList(string channelType)
        {
            return m_Document.SelectNodes("/Configuration/Channels/Channel[Parameter[@Name='Type']=" + Literal(channelType) + "]");
        }

        /// <summary>Channels whose Pattern attribute names the pattern (words separated by blanks).</summary>
        public XmlNodeList GetChannelNodeListPattern(string pattern)
        {
            return m_Document.SelectNodes("/Configuration/Channels/Channel[contains(concat(' ', normalize-space(@Pattern), ' '), " + Literal(" " + pattern + " ") + ")]");
        }

        public XmlNodeList GetRelayNodeList() { return m_Document.SelectNodes("/Configuration/Relays/Relay"); }
        public XmlNodeList GetInputNodeList() { return m_Document.SelectNodes("/Configuration/Inputs/Input"); }

        /// <summary>A parameter of the channel with the name (its Name parameter).</summary>
        public string ChannelParameter(string channelName, string name, string defaultValue)
        {
            XmlNode channel = m_Document.SelectNodes("/Configuration/Channels/Channel").Cast<XmlNode>()
                .FirstOrDefault(c => NodeParameter(c, "Name", null) == channelName);
            return NodeParameter(channel, name, defaultValue);
        }

        public string NodeParameter(XmlNode node, string name, string defaultValue) { return Parameter(node, name)?.InnerText ?? defaultValue; }

        public bool FlagNodeParameter(XmlNode node, string name, bool defaultValue)
        {
            bool value;
            return bool.TryParse(NodeParameter(node, name, null), out value) ? value : defaultValue;
        }

        public double DoubleNodeParameter(XmlNode node, string name, double defaultValue)
        {
            double value;
            return double.TryParse(NodeParameter(node, name, null), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        /// <summary>A node marked Hidden="true" is shown only in debug mode.</summary>
        public bool IsHidden(XmlNode node)
        {
            return string.Equals(node?.Attributes?["Hidden"]?.Value, "true", StringComparison.OrdinalIgnoreCase);
        }

        private static string Literal(string text)
        {
            return text.Contains("'") ? "\"" + text + "\"" : "'" + text + "'";
        }
    }
}
