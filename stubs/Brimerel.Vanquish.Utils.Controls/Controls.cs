// Stand-in for the maker's shared Vanquish dialog controls (Brimerel.Vanquish.Utils.Controls): debug channels, USB connection and firmware download, as plain controls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Brimerel.Vanquish.Utils;
using Mivotor.Chromeleon.DDK;

namespace Brimerel.Vanquish.Utils.Controls
{
    public delegate bool DeviceNameValidationCallback(string deviceName, out string errorString);
    public delegate bool DuplicateDeviceNamesCallback(string deviceName, out string errorString, bool checkServiceChannels);
    public delegate void DialogStateUpdatedHandler(VanquishUtilities.DialogState newState);

    /// <summary>What a configuration dialog hands its debug page.</summary>
    public partial struct ParentConfigPageArguments
    {
        public TabControl ParentTabControl;
        public TabPage ParentPage;
        public bool IsDebugMode;
        public ErrorProvider ErrorProvider;
        public ConfigurationParser ConfigParser;
        public DeviceNameValidationCallback DeviceNameValidationCb;
        public DuplicateDeviceNamesCallback DuplicateDeviceNamesCb;
        public DuplicateDeviceNamesCallback DuplicateDeviceNamesCbOnInstrument;
    }

    /// <summary>What the firmware control asks of its dialog.</summary>
    public partial interface IFirmwareCtrlCallback
    {
        void SendReceive(string inStr, out string outStr);
        bool CanUpgradeFirmware { get; }
        void UpdateDialogState(VanquishUtilities.DialogState newState);
        void UpdateDialogResult(DialogResult newRes);
    }

    /// <summary>The debug page: the DEBUG channels to switch on and off, and the SERVICE channels as one switch.</summary>
    public partial class DebugControls : UserControl
    {
        private readonly CheckedListBox m_Channels = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private readonly CheckBox m_Service = new CheckBox { Dock = DockStyle.Bottom, Text = "Service channels" };
        private readonly CheckBox m_PumpView = new CheckBox { Dock = DockStyle.Bottom, Text = "Pump view" };
        private ParentConfigPageArguments m_Arguments;
        private List<XmlNode> m_DebugNodes = new List<XmlNode>();
        private List<XmlNode> m_ServiceNodes = new List<XmlNode>();

        public DebugControls()
        {
            Controls.Add(m_Channels);
            Controls.Add(m_Service);
            Controls.Add(m_PumpView);
        }

        public bool IsVisibleCheckBoxPumpView { get { return m_PumpView.Visible; } set { m_PumpView.Visible = value; } }
        public bool ServiceChannelsEnabled { get { return m_Service.Checked; } }

        /// <summary>The debug page stays in the dialog only in debug mode.</summary>
        public void AttachToParentControl(ParentConfigPageArguments arguments)
        {
            m_Arguments = arguments;
            if (!arguments.IsDebugMode && arguments.ParentTabControl != null) arguments.ParentTabControl.TabPages.Remove(arguments.ParentPage);
        }

        public void FillSettings()
        {
            ConfigurationParser parser = m_Arguments.ConfigParser;
            m_DebugNodes = parser.GetChannelNodeList("DEBUG").Cast<XmlNode>().ToList();
            m_ServiceNodes = parser.GetChannelNodeList("SERVICE").Cast<XmlNode>().ToList();
            m_Channels.Items.Clear();
            foreach (XmlNode node in m_DebugNodes)
                m_Channels.Items.Add(parser.NodeParameter(node, "Name", ""), parser.FlagNodeParameter(node, "Enabled", false));
            m_Service.Checked = m_ServiceNodes.Count > 0 && m_ServiceNodes.All(n => parser.FlagNodeParameter(n, "Enabled", false));
        }

        /// <summary>Writes the switches back into the channels' Enabled parameters.</summary>
        public void FetchSettings()
        {
            for (int i = 0; i < m_DebugNodes.Count; i++) SetEnabled(m_DebugNodes[i], m_Channels.GetItemChecked(i));
            foreach (XmlNode node in m_ServiceNodes) SetEnabled(node, m_Service.Checked);
        }

        public void SetChannelEnabled(int index, bool enabled) { m_Channels.SetItemChecked(index, enabled); }
        public void SetServiceChannelsEnabled(bool enabled) { m_Service.Checked = enabled; }

        private static void SetEnabled(XmlNode channel, bool enabled)
        {
            XmlNode flag = channel.SelectSingleNode("Parameter[@Name='Enabled']");
            if (flag != null) flag.InnerText = enabled ? "true" : "false";
        }

        /// <summary>False when an enabled debug channel (or, if asked, service channel) has the name.</summary>
        public bool CheckDebugChannelsForDuplicateNames(string deviceName, bool checkServiceChannels, out string errorString)
        {
            errorString = string.Empty;
            ConfigurationParser parser = m_Arguments.ConfigParser;
            for (int i = 0; i < m_DebugNodes.Count; i++)
                if (m_Channels.GetItemChecked(i) && parser.NodeParameter(m_DebugNodes[i], "Name", "") == deviceName)
                {
                    errorString = "A debug channel already has the name " + deviceName;
                    return false;
                }
            if (checkServiceChannels && m_ServiceNodes.Any(n => parser.NodeParameter(n, "Name", "") == deviceName))
            {
                errorString = "A service channel already has the name " + deviceName;
                return false;
            }
            return true;
        }
    }

    /// <summary>The module's USB address: typed in and applied with Connect.</summary>
    public partial class USBConfigControl : UserControl
    {
        private readonly TextBox m_Address = new TextBox { Dock = DockStyle.Fill };
        private readonly Button m_Connect = new Button { Dock = DockStyle.Right, Text = "Connect" };
        private XmlNode m_Node;

        public USBConfigControl()
        {
            Controls.Add(m_Address);
            Controls.Add(m_Connect);
            m_Connect.Click += (s, e) => Connect(m_Address.Text);
        }

        public event DialogStateUpdatedHandler OnDialogStateUpdated;

        public string ConnectInfo { get { return m_Address.Text.Trim(); } }

        public void Init(XmlNode usbNode, IConfigSendReceive sendReceive, HelpManager helpManager)
        {
            m_Node = usbNode;
            m_Address.Text = usbNode?.InnerText ?? string.Empty;
        }

        /// <summary>Takes the address as the connection and tells the dialog.</summary>
        public void Connect(string address)
        {
            m_Address.Text = address ?? string.Empty;
            OnDialogStateUpdated?.Invoke(ConnectInfo.Length > 0 ? VanquishUtilities.DialogState.ConfigurationModified : VanquishUtilities.DialogState.NoUSBWarning);
        }

        public void SaveSettings() { if (m_Node != null) m_Node.InnerText = ConnectInfo; }

        /// <summary>In virtual read mode there is no connection to edit.</summary>
        public void UpdateVirtualModeStatus(bool readMode) { m_Address.Enabled = m_Connect.Enabled = !readMode; }
    }

    /// <summary>The instrument's firmware files; Download sends the chosen one.</summary>
    public partial class DownloadFirmwareCtrl : UserControl
    {
        private readonly ComboBox m_Files = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly Button m_Download = new Button { Dock = DockStyle.Right, Text = "Download" };
        private IFirmwareCtrlCallback m_Callback;

        public DownloadFirmwareCtrl()
        {
            Controls.Add(m_Files);
            Controls.Add(m_Download);
            m_Download.Click += (s, e) => Download();
        }

        public IList<string> Files { get { return m_Files.Items.Cast<string>().ToList(); } }

        public void InitCallback(IFirmwareCtrlCallback callback) { m_Callback = callback; }

        public void UpdateFirmwareList()
        {
            string answer;
            m_Callback.SendReceive("<GetFirmwareFiles />", out answer);
            m_Files.Items.Clear();
            if (string.IsNullOrEmpty(answer)) return;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(answer);
            foreach (XmlNode name in doc.SelectNodes("SendReceiveResponse/FirmwareFiles/File/Name")) m_Files.Items.Add(name.InnerText);
            if (m_Files.Items.Count > 0) m_Files.SelectedIndex = 0;
        }

        /// <summary>Sends the chosen file to the instrument if the dialog allows it; a refusal marks the dialog.</summary>
        public bool Download()
        {
            if (m_Callback == null || !m_Callback.CanUpgradeFirmware || m_Files.SelectedItem == null) return false;
            XmlDocument request = new XmlDocument();
            request.AppendChild(request.CreateElement("DownloadFirmware")).AppendChild(request.CreateElement("File")).InnerText = (string)m_Files.SelectedItem;
            string answer;
            m_Callback.SendReceive(request.OuterXml, out answer);
            XmlDocument doc = new XmlDocument();
            bool ok = false;
            if (!string.IsNullOrEmpty(answer)) { doc.LoadXml(answer); ok = doc.SelectSingleNode("SendReceiveResponse/DownloadFirmware/Error") == null; }
            m_Callback.UpdateDialogState(ok ? VanquishUtilities.DialogState.ConfigurationModified : VanquishUtilities.DialogState.FirmwareDownloadError);
            return ok;
        }
    }
}
