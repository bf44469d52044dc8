/*
 * Reads driver settings from an XML configuration string and answers typed questions about device
 * and channel names, debug and demo modes, file names and the COM port. Each question becomes an
 * XPath query under Configuration/Driver, and the text of the matched Parameter element is
 * returned only when exactly one element matches. Otherwise the caller's default is returned. The
 * constructor must run first, and LoadXml throws on malformed XML.
 */
using System;
using System.Xml;


namespace GalleVan.LC200Series.PELC200DADUtils
{
	public class PELC200DADConfigParser
	{
		private XmlDocument m_xmlDoc;

		public PELC200DADConfigParser(string configuration)
		{
			m_xmlDoc = new System.Xml.XmlDocument();
			m_xmlDoc.LoadXml(configuration);
		}


		public string GetDeviceName( string desiredDevice )
		{
			// With no entry, the requested name is returned with spaces made underscores, so "Pump
			// A" gives "Pump_A".
			return DeviceParameter( desiredDevice, "Device Name", desiredDevice.Replace(' ', '_' ) );
		}

		public string GetChannelName(int channelIndex)
		{
			// Only indices 0 and 1 pass, since NumberOfChannels is 2. Index 0 maps to
			// "SingleChannel1".
			if ((channelIndex >= 0) && (channelIndex < (int) PELC200DADConstants.NumberOfChannels))
			{
				string channelStr = string.Format("SingleChannel{0:d1}", channelIndex + 1);
				// bool.Parse throws if the Used text is neither true nor false.
				if (bool.Parse(ChannelParameter(channelStr, "Used", "false")))
				{
					string channel = ChannelParameter(channelStr, "Device Name", "");
					// An empty Device Name counts as unconfigured and yields null.
					return channel.Length > 0 ? channel : null;
				}
				return null;
			}
			return null;
		}


		public bool IsDebugMode()
		{
			return bool.Parse(DriverParameter("", "Debug Mode", "false"));
		}

		public string DebugFileName()
		{
			return DriverParameter("", "Debug File", "");
		}

		public bool IsDemoMode()
		{
            string demoMode = DriverParameter("", "Demo Mode", "");
			// Demo Mode must be one character, so "1" means demoRead. A non-digit such as "x"
			// makes Convert.ToInt32 throw.
			return ((demoMode.Length == 1) && (Convert.ToInt32(demoMode) == (int) PELC200DADDemoModes.demoRead));
		}

		public bool IsDemoWriteMode()
		{
			string demoMode = DriverParameter("", "Demo Mode", "");
			return ((demoMode.Length == 1) && (Convert.ToInt32(demoMode) == (int) PELC200DADDemoModes.demoWrite));
		}
        
		public string DemoFileName()
		{
			return DriverParameter("", "Demo Filename", "Demo");
		}


		public string DeviceParameter(string desiredDevice, string desiredParameter, string defaultValue)
		{
			string nodeStr = "Configuration/Driver/Device[@name=\"" + desiredDevice + "\"]/Parameter[@name=\"" + desiredParameter + "\"]";
			XmlNodeList elemList = m_xmlDoc.SelectNodes(nodeStr);
			// Zero matches and duplicate matches both fall back to the default.
			return elemList.Count == 1 ? elemList.Item(0).InnerText : defaultValue;
		}

		public string ChannelParameter(string desiredChannel, string desiredParameter, string defaultValue)
		{
			string nodeStr = "Configuration/Driver/Channels/Channel[@name=\"" + desiredChannel + "\"]/Parameter[@name=\"" + desiredParameter + "\"]";
			XmlNodeList elemList = m_xmlDoc.SelectNodes(nodeStr);
			return elemList.Count == 1 ? elemList.Item(0).InnerText : defaultValue;
		}

		public string ChannelParameter(int channelIdx, string desiredParameter, string defaultValue)
		{
			// No range check is made here, so any index maps to "SingleChannel" plus index+1.
			return ChannelParameter(string.Format("SingleChannel{0:d}", channelIdx + 1), desiredParameter, defaultValue);
		}

		public string DriverParameter(string desiredNode, string desiredParameter, string defaultValue)
		{
			string nodeStr;
			// An empty node name reads parameters placed directly under Driver.
			if (desiredNode != "")
				nodeStr = "Configuration/Driver/" + desiredNode + "/Parameter[@name=\"" + desiredParameter + "\"]";
			else
				nodeStr = "Configuration/Driver/Parameter[@name=\"" + desiredParameter + "\"]";

			XmlNodeList elemList = m_xmlDoc.SelectNodes(nodeStr);
			return elemList.Count == 1 ? elemList.Item(0).InnerText : defaultValue;
		}
    
    
        public string GetCOMPortName()
		{
			return DriverParameter("Communication", "Port", "COM1");
		}
	}
}
