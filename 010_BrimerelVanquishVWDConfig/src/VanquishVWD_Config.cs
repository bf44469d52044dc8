/*
 * Implements a modal configuration dialog that edits a detector driver's XML configuration in
 * place. The host sets Configuration, which builds m_ConfigurationParser, then calls
 * ShowConfigurationDialog: the Fill methods load the tab pages from parser nodes and keep each
 * node in a control's Tag, and the OK path writes control values back into those same nodes. A
 * BackgroundWorker fetches the virtual mode file list through the host's send/receive channel
 * while the dialog is open. m_DialogState is updated by the radio buttons, the worker, the USB
 * control and the firmware control, and it decides whether OK may commit. A new USB connection
 * sends a GetConfig request to the instrument, and the reply overwrites the subtype, lamp,
 * expansion board and model type nodes. Device names are checked against the main name, enabled
 * signal, relay and input rows, debug channels and reserved subdevice names.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using Mivotor.Chromeleon.DDK;
using Brimerel.Vanquish.Utils;
using Brimerel.Vanquish.Utils.Controls;
using System.Diagnostics;
using System.Xml;
using System.IO.Ports;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace Brimerel.Vanquish.VWD.Config
{
    [DriverID("Brimerel.Vanquish.VWD")]
    [CustomIcon("VVWD.bmp")]
    public partial class VanquishVWD_Config : Form, IConfigurationPlugin, IConfigurationDescriptors, IFirmwareCtrlCallback
    {
        #region Data members

        /// <summary>
        /// ShowConfigurationDialog subscribes OnNewUSBConnection to this delegate.
        /// usbConfigControl_OnDialogStateUpdated invokes it synchronously with the selected
        /// connection text.
        /// </summary>
        public HasUpdatedBrowseConnection OnHasUpdatedBrowseConnection;

        /// <summary>
        /// The ModelType node stores these values as integer text, "0" or "1". ReFillSignalsTabPage
        /// and OnNewUSBConnection compare against that text, not against the member names.
        /// </summary>
        internal enum ModelSelectorModelType
        {
            /// <summary>
            /// Value 0, written as "0". It selects the "ModelType_0" channel node pattern.
            /// </summary>
            DualChannelDetector,
            /// <summary>
            /// Value 1, written as "1". It selects the "ModelType_1" channel node pattern, which is
            /// also the fallback for any text other than "0".
            /// </summary>
            MultiChannelDetector
        };

        // keep in sync with constructor!
        internal struct SubdeviceNameSuffix
        {
            /// <summary>
            /// Each suffix is appended to the main device name to form a reserved name. For main
            /// name "Det", this gives "Det_Wellness", which IsAlreadyUsedAsSubdeviceName rejects
            /// for other devices.
            /// </summary>
            internal const string _Wellness = @"_Wellness";
            internal const string _Service = @"_Service";
            internal const string _Diagnostics = @"_Diagnostics";
        }

        #region private data members

        /// <summary>
        /// Copied from the host exchange object when the dialog is shown. It is handed to the debug
        /// controls and to every FillBindingList call.
        /// </summary>
        private bool m_DebugMode = false;
        /// <summary>
        /// Parsed from the DownloadFirmware driver parameter. The firmware list is refreshed, and
        /// the download control is enabled, only when this is true and virtual mode is not Read.
        /// </summary>
        private bool m_DownloadFirmware = false;
        /// <summary>
        /// Parsed from the BrowseForHardware parameter. Selecting Off or Write restores
        /// grBo_Connection.Enabled from this value, while Read always disables the group.
        /// </summary>
        private bool m_BrowseForHardware = false;
        /// <summary>
        /// Filled by splitting the subtype node's "coBo_Names" attribute on ';'. It stays null when
        /// that attribute is absent.
        /// </summary>
        private string[] m_DeviceTypeNames = null;
        /// <summary>
        /// Created by the Configuration setter. Every read and write of configuration nodes goes
        /// through it, so Configuration must be set before the dialog is shown and before
        /// ConnectInfo, InstrumentInfo or ConfigurationReport is read.
        /// </summary>
        private VWDConfigurationParser m_ConfigurationParser = null;
        /// <summary>
        /// These three lists are both the grid data sources and the sets of names that
        /// CheckDuplicateDeviceNames checks. OK pushes their edits back through
        /// ApplyBindingListConfiguration.
        /// </summary>
        private readonly BindingList<PropertyRepository> m_SignalList;
        private readonly BindingList<PropertyRepository> m_RelayList;
        private readonly BindingList<PropertyRepository> m_InputList;
        /// <summary>
        /// Reserved suffixes filled by the constructor. Order does not matter, because
        /// IsAlreadyUsedAsSubdeviceName tests every entry.
        /// </summary>
        private readonly List<string> m_ListSubDeviceNamesSuffix;
        /// <summary>
        /// Null when the host exchange object does not implement IConfigSendReceive, because it is
        /// assigned with an "as" cast. SendReceive then answers with an empty string, and
        /// OnNewUSBConnection does nothing.
        /// </summary>
        private IConfigSendReceive m_SendReceive = null;
        private readonly HelpManager m_HelpManager = null;
        /// <summary>
        /// Gate for OK. The configuration is committed only when this equals ConfigurationModified,
        /// and every other value maps to a warning message in bu_OK_Click.
        /// </summary>
        private VanquishUtilities.DialogState m_DialogState;
        /// <summary>
        /// Created in InitializeWorkers and started once per FillGeneralTabPage. Its IsBusy flag is
        /// read by the radio handlers, CheckVirtualFileSelection and bu_OK_Click.
        /// </summary>
        private BackgroundWorker m_VirtualModeWorker = null;
        /// <summary>
        /// Replaced by the worker's result. It may end with one extra entry, the configured file
        /// that the fetched list did not contain.
        /// </summary>
        private BindingList<VirtualFile> m_VirtualFileList = new BindingList<VirtualFile>();
        /// <summary>
        /// The address text read when the General page is filled. It is not updated when the USB
        /// selection changes, so CanUpgradeFirmware can compare the loaded address with the current
        /// one.
        /// </summary>
        private string m_ModuleAddress = String.Empty;
        /// <summary>
        /// The last accepted main device name. It is the baseline for duplicate checks and for the
        /// reserved subdevice names, and it changes only in FillDetectorTabPage and
        /// teBo_MainDeviceName_Validated.
        /// </summary>
        private string m_MainDeviceName = String.Empty;
        /// <summary>
        /// Read from the parser in ShowConfigurationDialog. Only version 2 opens the dialog.
        /// </summary>
        private int m_ConfigVersion = 1;
        /// <summary>
        /// Lowercased DemoModeState text, replaced by the radio button handlers.
        /// FetchGeneralTabPage writes it back to the node on OK.
        /// </summary>
        private string m_VirtualMode = String.Empty;
        /// <summary>
        /// Index of the configured virtual file that was appended because the fetched list lacked
        /// it, or -1 when no file was appended. Selecting it is flagged as an error in Read mode,
        /// and it is excluded from the overwrite warning in Write mode.
        /// </summary>
        private int m_VirtualFileNotAvailable = -1;
        /// <summary>
        /// Model type as text, "0" or "1", or empty before a node has been read. Setting it
        /// directly does not refresh the signal grid.
        /// </summary>
        private string m_ModelTypeName = "";
        // instrument configuration
        private IInstrumentInfo m_instrumentInfo = null;

        #endregion private data members

        #endregion Data members

        #region Constructor

        /// <summary>
        /// InitializeComponent must run first, because InitializeWorkers calls
        /// downloadFirmwareCtrl.InitCallback, and that field is null until the designer code
        /// creates it.
        /// </summary>
        public VanquishVWD_Config()
        {
            InitializeComponent();
            InitializeWorkers();

            // data sources
            m_SignalList = new BindingList<PropertyRepository>();
            m_RelayList = new BindingList<PropertyRepository>();
            m_InputList = new BindingList<PropertyRepository>();

            // helper objects
            m_HelpManager = new HelpManager();

            // collections
            m_ListSubDeviceNamesSuffix = new List<string>();
            // keep in sync with definition of struct SubdeviceNameSuffix!
            m_ListSubDeviceNamesSuffix.Add(SubdeviceNameSuffix._Diagnostics);
            // Mirrors the constants in SubdeviceNameSuffix. A suffix added there but not here
            // would not be reserved.
            m_ListSubDeviceNamesSuffix.Add(SubdeviceNameSuffix._Service);
            m_ListSubDeviceNamesSuffix.Add(SubdeviceNameSuffix._Wellness);
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Plain storage with no side effects. RefreshModelTypeParams is the path that also reloads
        /// the signal grid when the value changes.
        /// </summary>
        public string ModelType
        {
            get { return m_ModelTypeName; }
            set { m_ModelTypeName = value; }
        }

        #endregion Properties

        #region IConfigurationPlugin Members

        /// <summary>
        /// Reads the USB address through the parser. It throws NullReferenceException if
        /// Configuration was never set.
        /// </summary>
        public string ConnectInfo
        {
            get { return m_ConfigurationParser.USBAddress; }
        }

        /// <summary>
        /// instID is not used. The result is the inner text of the main device's subtype node, or
        /// an empty string when that node is missing.
        /// </summary>
        public string InstrumentInfo(InstrumentID instID)
        {
            XmlNode modelNode = m_ConfigurationParser.GetDeviceParameterNode(VWDConfigurationParser._MainDeviceName,
                VWDConfigurationParser._SubtypeMainNodeName);
            string modelString = string.Empty;
            if (modelNode != null)
            {
                modelString = modelNode.InnerText;
            }

            return modelString;
        }

        /// <summary>
        /// Write-only. The stored value is used only when ConfigurationReport is read.
        /// </summary>
        public IInstrumentInfo InstrumentConfiguration
        {
            set { m_instrumentInfo = value; }
        }

        /// <summary>
        /// The getter returns the parser's XML. The Fetch methods, OnNewUSBConnection and the
        /// device type handler all change nodes obtained from this same parser.
        /// </summary>
        public string Configuration
        {
            get
            {
                Trace.WriteLine("Getting the VWD configuration from the configuration dialog");
                return m_ConfigurationParser.XML;
            }
            set
            {
                Trace.WriteLine("Setting the VWD configuration for the configuration dialog");
                // Loading into a throwaway XmlDocument makes malformed text throw an XmlException
                // before m_ConfigurationParser is replaced, so the previous parser stays in place.
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(value);
                m_ConfigurationParser = new VWDConfigurationParser(value);
            }
        }

        /// <summary>
        /// A new ReportGenerator is built on every read, so the report reflects the parser's nodes
        /// at that moment.
        /// </summary>
        public string ConfigurationReport
        {
            get
            {
                // Generate the configuration report
                ReportGenerator reportGenerator = new ReportGenerator(m_ConfigurationParser, m_instrumentInfo);
                string configurationReport = reportGenerator.BuildConfigurationReport();

                // Return the configuration report
                return configurationReport;
            }
        }

        /// <summary>
        /// Returns true only when the dialog closes with OK. Before showing the form, it wires up
        /// the debug sub-page, checks the configuration version, fills every tab from parser nodes
        /// and registers the handlers that must not fire during filling.
        /// </summary>
        public bool ShowConfigurationDialog(IConfigDriverExchange configDriverExchange)
        {
            // Register the driver for asynchronous USB Connection notification
            OnHasUpdatedBrowseConnection += OnNewUSBConnection;

            Trace.WriteLine("Starting the VWD configuration dialog");

            // The "as" cast leaves m_SendReceive null when the host object lacks
            // IConfigSendReceive. The worker call then fails, and the list fetch ends in its error
            // branch.
            m_SendReceive = configDriverExchange as IConfigSendReceive;
            m_DebugMode = configDriverExchange.DebugMode;

            // Fill the configSubDialog data structure with the VWD specific stuff
            ParentConfigPageArguments configSubDialog;
            // ParentConfigPageArguments carries the tab control, the page, the error provider, the
            // parser and the name-check callbacks into debugControls. No instrument-wide duplicate
            // callback is given.
            configSubDialog.ParentTabControl = taCo_ConfigOptions;
            configSubDialog.ParentPage = taPa_DebugSignals;
            configSubDialog.IsDebugMode = m_DebugMode;
            configSubDialog.ErrorProvider = m_ErrorProvider;
            configSubDialog.ConfigParser = m_ConfigurationParser;
            configSubDialog.DeviceNameValidationCb = ValidateSubDeviceName;
            configSubDialog.DuplicateDeviceNamesCb = CheckDuplicateDeviceNames;
            configSubDialog.DuplicateDeviceNamesCbOnInstrument = null;

            // Reset the visible and enabled flags; otherwise, we have issues when calling ShowDialog()
            // could happen when dlg is visible from the previous dialog execution
            taPa_DebugSignals.Visible = true; // show Debug dialog by default!!
            // The page is forced visible and enabled before AttachToParentControl, so state left
            // from an earlier ShowDialog of this form does not carry over.
            taPa_DebugSignals.Enabled = true;

            // Attach the sub dialog to the parent tab control and fill its settings
            debugControls.AttachToParentControl(configSubDialog);
            debugControls.FillSettings();

            // Get the configuration version number
            m_ConfigVersion = m_ConfigurationParser.DriverConfigurationVersion();

            // Show this dialog only if we have a config version number that is compatible to this dialog
            if (m_ConfigVersion >= 2 && m_ConfigVersion <= 2)
            {
                // Fill in the tab cards with configuration data
                FillGeneralTabPage();
                FillDetectorTabPage();
                FillDebugTabPage();

                // Data source specific
                FillSignalsTabPage();
                FillRelaysTabPage();
                FillInputsTabPage();

                // Initialize the event handlers
                InitializeEvents();

                // Display the VWD configuration dialog
                if (ShowDialog(configDriverExchange.ParentWindow) == DialogResult.OK)
                {
                    Trace.WriteLine("VWD config dialog was finished with OK");
                    return true;
                }
                else
                {
                    Trace.WriteLine("VWD config dialog was finished with " + this.DialogResult.ToString());
                    Trace.WriteLine("VWD config dialog was aborted");
                    return false;
                }
            }
            else if (m_ConfigVersion >= 1 && m_ConfigVersion <= 1)
            {
                // The message is formatted with the version number and shown modally. The dialog
                // itself never opens for version 1.
                String message = String.Format(Properties.Resources.ErrorDefaultConfigurationVersionTooLow, m_ConfigVersion);
                MessageBox.Show(message, Properties.Resources.ConfigurationProblemCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            else
            {
                return false;
            }
        }

        #endregion IConfigurationPlugin Members
        #region Event Handler

        /// <summary>
        /// Loads the connection, firmware and virtual mode settings, derives the first
        /// m_DialogState and starts the file list worker. bool.Parse throws FormatException on node
        /// text other than "true" or "false" (case-insensitive). A missing node throws
        /// NullReferenceException.
        /// </summary>
        private void FillGeneralTabPage()
        {
            // Fill the tab card with values read from the configuration:
            XmlNode browseForHardware = m_ConfigurationParser.GetDriverParameterNode(VWDConfigurationParser._BrowseForHardware);
            m_BrowseForHardware = bool.Parse(browseForHardware.InnerText);
            // The group box Tag keeps the BrowseForHardware node. The radio handlers later set
            // Enabled from m_BrowseForHardware, not from this node.
            grBo_Connection.Tag = browseForHardware;
            grBo_Connection.Enabled = m_BrowseForHardware;

            XmlNode downloadFirmware = m_ConfigurationParser.GetDriverParameterNode(VWDConfigurationParser._DownloadFirmware);
            m_DownloadFirmware = bool.Parse(downloadFirmware.InnerText);

            // The "Address" communication node is handed to the USB control, which edits it and
            // saves it in FetchGeneralTabPage.
            XmlNode usb = m_ConfigurationParser.GetCommunicationParameterNode("Address");

            m_ModuleAddress = usb.InnerText;

            // initialize the USB interface
            usbConfigControl.Init(usb, m_SendReceive, m_HelpManager);

            //add an event handler so this dialog can interrogate the dialog state of the USB control
            usbConfigControl.OnDialogStateUpdated += usbConfigControl_OnDialogStateUpdated;

            XmlNode demo = m_ConfigurationParser.GetDriverParameterNode("DemoModeState");
            // Lowercased before comparison, so "OFF" and "off" both match the Off constant.
            // FetchGeneralTabPage later writes m_VirtualMode back into this node, which
            // raBu_VirtualModeOff.Tag keeps.
            m_VirtualMode = demo.InnerText.ToLower();
            raBu_VirtualModeOff.Tag = demo;
            // Off starts as ConfigurationModified when a connection is already selected, otherwise
            // as NoUSBWarning. Read and Write start as Busy until the worker completes. Any other
            // text throws, so the dialog cannot open with an unknown mode.
            if (m_VirtualMode == VWDConfigurationParser._VirtualModeOff)
            {
                raBu_VirtualModeOff.Checked = true;
                if (usbConfigControl.ConnectInfo.Length > 0)
                {
                    m_DialogState = VanquishUtilities.DialogState.ConfigurationModified;
                }
                else
                {
                    m_DialogState = VanquishUtilities.DialogState.NoUSBWarning;
                }
            }
            else if (m_VirtualMode == VWDConfigurationParser._VirtualModeRead)
            {
                raBu_VirtualModeRead.Checked = true;

                grBo_Connection.Enabled = false;
                m_DialogState = VanquishUtilities.DialogState.Busy;
            }
            else if (m_VirtualMode == VWDConfigurationParser._VirtualModeWrite)
            {
                raBu_VirtualModeWrite.Checked = true;
                m_DialogState = VanquishUtilities.DialogState.Busy;
            }
            else
            {
                throw new Exception("Not yet implemented");
            }

            // The firmware list is fetched only when firmware download is enabled and the detector
            // is not virtual.
            if (m_DownloadFirmware && raBu_VirtualModeOff.Checked)
            {
                downloadFirmwareCtrl.UpdateFirmwareList();
            }

            // RunWorkerCompleted is raised back on the UI thread, so it runs only after this
            // method returns. The wait placeholder set below is therefore in place before the
            // completion handler replaces it.
            m_VirtualModeWorker.RunWorkerAsync();
            coBo_VirtualModeFile.Enabled = false;
            // DataSource is cleared first because Items cannot be changed while the combo box is
            // data-bound.
            coBo_VirtualModeFile.DataSource = null;
            coBo_VirtualModeFile.Items.Clear();
            coBo_VirtualModeFile.Items.Add(Properties.Resources.FetchFileListWait);
            coBo_VirtualModeFile.SelectedIndex = 0;

            // adjust accessibility attribute of controls
            changeControlsVirtualModeAccess();

            changeDownloadFirmwareCtrl();
        }
        /// <summary>
        /// Checks a channel or subdevice name in order: empty, characters, length (at most 24),
        /// then duplicates. The first failing check sets errorString and returns false. For
        /// example, "2Sig" fails the character rule, and a valid 25-character name fails the length
        /// rule.
        /// </summary>
        private bool ValidateSubDeviceName(string deviceName, out string errorString)
        {
            errorString = String.Empty;

            if (deviceName.Length == 0)
            {
                errorString = Properties.Resources.DeviceNameEmpty;
                return false;
            }

            // ^\d matches a leading digit, and [^a-zA-Z0-9_%] matches any character outside
            // letters, digits, '_' and '%' anywhere in the name. A match means the name is
            // rejected, so "UV_1%" passes while "UV-1" and "1UV" fail.
            Regex r = new Regex(@"^\d|[^a-zA-Z0-9_%]"); //start with number or invalid char
            if (r.Match(deviceName).Success)
            {
                errorString = Properties.Resources.DeviceNameInvalid;
                return false;
            }

            if (deviceName.Length > 24)
            {
                errorString = String.Format(Properties.Resources.DeviceNameTooLong, 24);
                return false;
            }

            // check for duplicate device names
            if (CheckDuplicateDeviceNames(deviceName, out errorString, debugControls.ServiceChannelsEnabled) == false)
                return false;

            return true;
        }

        /// <summary>
        /// Builds each reserved name from m_MainDeviceName, not from the text box, and compares it
        /// exactly and case-sensitively. With main name "Det", "Det_Service" returns true but
        /// "det_service" does not.
        /// </summary>
        private bool IsAlreadyUsedAsSubdeviceName(string deviceName)
        {
            foreach (string subDevSuffix in m_ListSubDeviceNamesSuffix)
            {
                string potentialName = m_MainDeviceName + subDevSuffix;
                if (deviceName.Equals(potentialName))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same rules as ValidateSubDeviceName, but with an 11-character limit. Eleven characters
        /// plus the longest suffix, "_Diagnostics" with 12, gives at most 23, within the 24 allowed
        /// for subdevice names.
        /// </summary>
        private bool ValidateMainDeviceName(string deviceName, out string errorString)
        {
            errorString = String.Empty;

            if (deviceName.Length == 0)
            {
                errorString = Properties.Resources.DeviceNameEmpty;
                return false;
            }

            Regex r = new Regex(@"^\d|[^a-zA-Z0-9_%]"); //start with number or invalid char
            if (r.Match(deviceName).Success)
            {
                errorString = Properties.Resources.DeviceNameInvalid;
                return false;
            }

            if (deviceName.Length > 11)
            {
                errorString = String.Format(Properties.Resources.DeviceNameTooLong, 11);
                return false;
            }

            // check for duplicate device names
            if (CheckDuplicateDeviceNames(deviceName, out errorString, debugControls.ServiceChannelsEnabled) == false)
                return false;

            return true;
        }

        /// <summary>
        /// Returns false at the first clash, in this order: the main name, enabled signal rows,
        /// debug channels, enabled relay rows, enabled input rows, then reserved subdevice names.
        /// Each clash has its own message. Disabled rows never block a name, and all comparisons
        /// are exact and case-sensitive.
        /// </summary>
        private bool CheckDuplicateDeviceNames(string deviceName, out string errorString, bool checkServiceChannels)
        {
            errorString = String.Empty;

            // check duplicate device name with main device
            if (m_MainDeviceName.Equals(deviceName))
            {
                errorString = Properties.Resources.MainDeviceNameExists;
                return false;
            }

            // check duplicate device names with physical channels
            foreach (PropertyRepository repo in m_SignalList)
            {
                PropertyData pdName = repo.FindProperty(VWDConfigurationParser._DevicessNameName);
                // The Enabled property value goes through Convert.ToBoolean, so a signal row that
                // is switched off does not reserve its name.
                if (Convert.ToBoolean(repo.FindProperty(VWDConfigurationParser._DevicessEnabledName).Value))
                {
                    if (deviceName.Equals(pdName.Value.ToString()))
                    {
                        errorString = Properties.Resources.SignalDeviceNameExists;
                        return false;
                    }
                }
            }

            // check for duplicate device names with debug channels (diagnostic, IV curve and no PV channels)
            if (debugControls.CheckDebugChannelsForDuplicateNames(deviceName, checkServiceChannels, out errorString) == false)
                return false; // return false if there were duplicates

            // check for duplicate device names with relay channels
            foreach (PropertyRepository repo in m_RelayList)
            {
                PropertyData pdName = repo.FindProperty(VWDConfigurationParser._DevicessNameName);
                bool enabled = Convert.ToBoolean(repo.FindProperty(VWDConfigurationParser._DevicessEnabledName).Value);
                if (enabled)
                {
                    if (deviceName.Equals(pdName.Value.ToString()))
                    {
                        errorString = Properties.Resources.RelayDeviceNameExists;
                        return false;
                    }
                }
            }

            // check for duplicate device names with input channels
            foreach (PropertyRepository repo in m_InputList)
            {
                PropertyData pdName = repo.FindProperty(VWDConfigurationParser._DevicessNameName);
                bool enabled = Convert.ToBoolean(repo.FindProperty(VWDConfigurationParser._DevicessEnabledName).Value);
                if (enabled)
                {
                    if (deviceName.Equals(pdName.Value.ToString()))
                    {
                        errorString = Properties.Resources.InputDeviceNameExists;
                        return false;
                    }
                }
            }

            // check for duplicate device names with already used subdevice names
            if (IsAlreadyUsedAsSubdeviceName(deviceName))
            {
                errorString = Properties.Resources.SubDeviceNameExists;
                return false;
            }

            return true;
        }

        /// <summary>
        /// The device type box may be chosen by the user only in virtual Read mode. In other modes
        /// the connected instrument supplies the subtype through OnNewUSBConnection.
        /// </summary>
        private bool CanEnableComboBoxDeviceType()
        {
            if (raBu_VirtualModeRead.Checked)
                return true;
            else
                return false;
        }

        /// <summary>
        /// F1 handler. It creates its own HelpManager rather than using m_HelpManager. Setting
        /// Handled stops the help request from reaching parent windows.
        /// </summary>
        private void VanquishVWD_Config_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            HelpManager helpManager = new HelpManager();
            helpManager.CallHelpSystem(this.Handle, GetCurrentHelpTopic());
            hlpevent.Handled = true;
        }

        /// <summary>
        /// Acts only when the worker is idle and Read mode is selected, so no error shows while the
        /// list is still loading. Example: with fetched list [a, b] and configured file c, c is
        /// appended at index 2. Selecting it shows the error and sets VirtualFileNotAvailable,
        /// while selecting a clears the error and sets ConfigurationModified.
        /// </summary>
        private void CheckVirtualFileSelection()
        {
            // Don't produce false error messages while virtual file list is fetched
            // and don't modify something if at least one button is already set to read
            if ((m_VirtualModeWorker.IsBusy == false) && raBu_VirtualModeRead.Checked)
            { // That is not critical because if no packages are running the radio button selection stays gray.
                //We could not get a list and the current selected file is not available.
                if ((m_VirtualFileNotAvailable >= 0) && (coBo_VirtualModeFile.SelectedIndex == m_VirtualFileNotAvailable))
                {
                    // Tell the user that this file may not be in the configuration
                    m_ErrorProvider.SetIconAlignment(coBo_VirtualModeFile, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
                    m_ErrorProvider.SetError(coBo_VirtualModeFile, Properties.Resources.VirtualFileNoLongerAvailable);
                    m_DialogState = VanquishUtilities.DialogState.VirtualFileNotAvailable;
                }
                else
                {
                    m_ErrorProvider.SetError(coBo_VirtualModeFile, "");
                    m_DialogState = VanquishUtilities.DialogState.ConfigurationModified;
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread after GetVirtualModeFiles. It handles three outcomes: an exception
        /// in the worker, a list (possibly empty), or cancellation, which only writes a trace line.
        /// </summary>
        private void GetVirtualModeFilesCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Trace.WriteLine("Error while getting the virtual file list: " + e.Error.Message);
                // If the request fails show this error message but don't leave the dialog
                coBo_VirtualModeFile.DataSource = null;
                coBo_VirtualModeFile.Items.Clear();
                coBo_VirtualModeFile.Items.Add(Properties.Resources.FetchVirtualFilesError);
                coBo_VirtualModeFile.SelectedIndex = 0;
                // If the device is not switched off we need its capabilities to shown controls correct
                if (raBu_VirtualModeOff.Checked == false)
                {
                    m_DialogState = VanquishUtilities.DialogState.ListCaptureThreadFailed;
                }
            }
            else if (!e.Cancelled)
            { //We got a list or an empty list, but no error.
                try
                {
                    // DataSource is set before the selection logic below, which sets SelectedIndex
                    // into this bound list.
                    m_VirtualFileList = e.Result as BindingList<VirtualFile>;
                    coBo_VirtualModeFile.DataSource = m_VirtualFileList;
                    coBo_VirtualModeFile.DisplayMember = "Name";
                    XmlNode demoFile = m_ConfigurationParser.GetDriverParameterNode("DemoFile");

                    // If the configuration contains a file name select this file, if not, use demo as default.
                    if (demoFile.InnerText.Length > 0)
                    {
                        // Contains and IndexOf depend on VirtualFile equality, so a configured
                        // name must compare equal to a fetched entry to be selected in place.
                        VirtualFile currentVirtFile = new VirtualFile(demoFile.InnerText);
                        if ((m_VirtualFileList.Count > 0) && (m_VirtualFileList.Contains(currentVirtFile)))
                        {
                            int index = m_VirtualFileList.IndexOf(currentVirtFile);
                            coBo_VirtualModeFile.SelectedIndex = index;
                        }
                        else // configuration file has not been captured at the calling client anymore
                        {
                            // The configured file is kept selectable even when it is missing from
                            // the fetched list. Its index is remembered so that
                            // CheckVirtualFileSelection can flag it.
                            m_VirtualFileList.Add(currentVirtFile);
                            m_VirtualFileNotAvailable = m_VirtualFileList.IndexOf(currentVirtFile);
                            coBo_VirtualModeFile.SelectedIndex = m_VirtualFileNotAvailable;
                        }
                    }
                    else
                    {
                        // search for existence of "demo.vvwd"
                        VirtualFile virtFile = new VirtualFile("demo.vvwd");
                        int indexOfDefaultFile = m_VirtualFileList.IndexOf(virtFile);
                        coBo_VirtualModeFile.SelectedIndex = indexOfDefaultFile;
                    }

                    // Dialog state after loading depends on the mode. Read mode needs a non-empty
                    // list and a valid selection, while Write and Off need only a selected
                    // connection.
                    if (raBu_VirtualModeRead.Checked)
                    {
                        coBo_VirtualModeFile.Enabled = true;
                        // Read mode allows only listed names. Write mode uses DropDown instead, so
                        // a new file name can be typed.
                        coBo_VirtualModeFile.DropDownStyle = ComboBoxStyle.DropDownList;

                        if (m_VirtualFileList.Count > 0)
                            CheckVirtualFileSelection();
                        else
                            m_DialogState = VanquishUtilities.DialogState.VirtualFileListEmpty;
                    }
                    else if (raBu_VirtualModeWrite.Checked)
                    {
                        coBo_VirtualModeFile.Enabled = true;
                        if (usbConfigControl.ConnectInfo.Length > 0)
                        {
                            m_DialogState = VanquishUtilities.DialogState.ConfigurationModified;
                        }
                        else
                        {
                            m_DialogState = VanquishUtilities.DialogState.NoUSBWarning;
                        }
                    }
                    else
                    {
                        if (usbConfigControl.ConnectInfo.Length > 0)
                        {
                            m_DialogState = VanquishUtilities.DialogState.ConfigurationModified;
                        }
                        else
                        {
                            m_DialogState = VanquishUtilities.DialogState.NoUSBWarning;
                        }
                    }
                    // Subscribed only after a successful load, so the SelectedIndex changes made
                    // above do not run CheckVirtualFileSelection before the state is settled.
                    coBo_VirtualModeFile.SelectedIndexChanged += coBo_VirtualModeFile_SelectedIndexChanged;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Error while getting the virtual file list: " + ex.Message);
                    // Any failure while binding or selecting falls back to an empty list and an
                    // error placeholder. m_DialogState is set to ListCaptureThreadFailed only when
                    // the detector is virtual.
                    m_VirtualFileList = new BindingList<VirtualFile>();
                    coBo_VirtualModeFile.DataSource = null;
                    coBo_VirtualModeFile.Items.Clear();
                    coBo_VirtualModeFile.Items.Add(Properties.Resources.VirtualFileListHandlingError);
                    coBo_VirtualModeFile.SelectedIndex = 0;
                    if (raBu_VirtualModeOff.Checked == false)
                    {
                        coBo_VirtualModeFile.Enabled = false;
                        m_DialogState = VanquishUtilities.DialogState.ListCaptureThreadFailed;
                    }
                }

            }
            else
            {
                Trace.WriteLine("Thread for getting the virtual file list was canceled, but command was dispatched");
            }
        }

        /// <summary>
        /// Rechecks the chosen file against the missing-file index, then refreshes control enabling
        /// for the current mode.
        /// </summary>
        private void coBo_VirtualModeFile_SelectedIndexChanged(object sender, EventArgs e)
        {
            CheckVirtualFileSelection();
            changeControlsVirtualModeAccess();
        }

        private void changeDownloadFirmwareCtrl()
        {
            // Enabled only outside Read mode, with a loaded module address and with firmware
            // download allowed by configuration.
            downloadFirmwareCtrl.Enabled = !raBu_VirtualModeRead.Checked && !String.IsNullOrEmpty(m_ModuleAddress) && m_DownloadFirmware;
        }

        /// <summary>
        /// Sets control enabling from the mode and connection. The device type box is enabled in
        /// Read mode or when no connection is selected. The expansion radio buttons are enabled
        /// only in Read mode. Both lamp boxes are always enabled.
        /// </summary>
        private void changeControlsVirtualModeAccess()
        {
            usbConfigControl.UpdateVirtualModeStatus(raBu_VirtualModeRead.Checked);
            downloadFirmwareCtrl.Enabled = !raBu_VirtualModeRead.Checked && !String.IsNullOrEmpty(usbConfigControl.ConnectInfo);
            coBo_DeviceType.Enabled = (raBu_VirtualModeRead.Checked) || (String.IsNullOrEmpty(usbConfigControl.ConnectInfo));
            chBo_UVLamp.Enabled = true;
            chBo_VISLamp.Enabled = true;
            radioButtonDACBoard.Enabled = raBu_VirtualModeRead.Checked;
            radioButtonNone.Enabled = raBu_VirtualModeRead.Checked;
        }

        /// <summary>
        /// Runs on the worker thread, so it touches no controls. It sends a GetVirtualModeFiles
        /// request and turns each SendReceiveResponse/VirtualModeFiles/File/Name element of the
        /// reply into a VirtualFile. Any exception, including a null m_SendReceive or unparsable
        /// reply XML, surfaces as e.Error in GetVirtualModeFilesCompleted.
        /// </summary>
        private void GetVirtualModeFiles(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            string inSendReceive;
            string firmFileCnt;
            BindingList<VirtualFile> bindingList = new BindingList<VirtualFile>();
            XmlDocument xmlSendReceive = new XmlDocument();
            XmlNode xmlRootSendReceive = xmlSendReceive.CreateNode(XmlNodeType.Element, "GetVirtualModeFiles", "");
            // An element with an empty namespace and no content serializes as
            // "<GetVirtualModeFiles />", which is the whole request text.
            inSendReceive = xmlRootSendReceive.OuterXml;
            m_SendReceive.SendReceive(inSendReceive, out firmFileCnt);
            // Cancellation is checked only after the blocking call returns. When e.Cancel is set,
            // the completion handler takes its cancelled branch and ignores the result.
            if (worker.CancellationPending)
            {
                e.Cancel = true;
            }
            xmlSendReceive.LoadXml(firmFileCnt);
            foreach (XmlNode node in xmlSendReceive.SelectNodes("SendReceiveResponse/VirtualModeFiles/File"))
            {
                // A File element without a Name child makes InnerText throw
                // NullReferenceException, so the whole fetch is reported as an error.
                XmlNode fileNameNode = node.SelectSingleNode("Name");
                bindingList.Add(new VirtualFile(fileNameNode.InnerText));
            }
            e.Result = bindingList;
        }

        /// <summary>
        /// Only the signal grid gets a DataError handler. All three grids share the validating,
        /// end-edit and formatting handlers, which find their own binding list through the sender.
        /// </summary>
        private void InitializeEvents()
        {
            // General tab page
            this.raBu_VirtualModeRead.CheckedChanged += new EventHandler(raBu_VirtualModeRead_CheckedChanged);
            this.raBu_VirtualModeOff.CheckedChanged += new EventHandler(raBu_VirtualModeOff_CheckedChanged);
            this.raBu_VirtualModeWrite.CheckedChanged += new EventHandler(raBu_VirtualModeWrite_CheckedChanged);

            // Vanquish signals
            daGrVi_Signals.CellValidating += DataGridView_NameValidating;
            daGrVi_Signals.CellEndEdit += DataGridView_CellEndEdit;
            daGrVi_Signals.CellFormatting += DataGridView_CellFormatting;
            daGrVi_Signals.DataError += daGrVi_Signals_DataError;

            // Vanquish relays
            daGrVi_Relays.CellValidating += DataGridView_NameValidating;
            daGrVi_Relays.CellEndEdit += DataGridView_CellEndEdit;
            daGrVi_Relays.CellFormatting += DataGridView_CellFormatting;

            // Vanquish inputs
            daGrVi_Inputs.CellValidating += DataGridView_NameValidating;
            daGrVi_Inputs.CellEndEdit += DataGridView_CellEndEdit;
            daGrVi_Inputs.CellFormatting += DataGridView_CellFormatting;
        }

        /// <summary>
        /// Registers this form as the firmware control's callback and sets up the file list worker.
        /// The worker's DoWork and RunWorkerCompleted handlers are fixed here, before any
        /// RunWorkerAsync call.
        /// </summary>
        private void InitializeWorkers()
        {
            downloadFirmwareCtrl.InitCallback(this);

            //Create and initialize backgroundworker to obtain list of virtual demo files
            this.m_VirtualModeWorker = new BackgroundWorker();
            this.m_VirtualModeWorker.WorkerSupportsCancellation = true;
            this.m_VirtualModeWorker.DoWork += new DoWorkEventHandler(GetVirtualModeFiles);
            this.m_VirtualModeWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(GetVirtualModeFilesCompleted);
        }

        /// <summary>
        /// Writes the General page back to the parser. The demo file name is written only while the
        /// combo box is enabled and non-empty, so in Off mode the stored file name stays unchanged.
        /// </summary>
        private void FetchGeneralTabPage()
        {
            XmlNode virtualModeFile = m_ConfigurationParser.GetDriverParameterNode("DemoFile");

            if (virtualModeFile != null && coBo_VirtualModeFile.Enabled && coBo_VirtualModeFile.Text != string.Empty)
            {
                virtualModeFile.InnerText = coBo_VirtualModeFile.Text;
            }

            // raBu_VirtualModeOff.Tag holds the DemoModeState node, set in FillGeneralTabPage. The
            // mode stored on OK is therefore m_VirtualMode as changed by the radio handlers.
            XmlNode demoCfgNode = raBu_VirtualModeOff.Tag as XmlNode;
            demoCfgNode.InnerText = m_VirtualMode;

            // Save communication settings:
            usbConfigControl.SaveSettings();
        }

        /// <summary>
        /// Writes the Detector page into the nodes kept in the control Tags. The device type is
        /// written only when an item is selected. A lamp box counts as true only when fully
        /// Checked.
        /// </summary>
        private void FetchDetectorTabPage()
        {
            //device type
            XmlNode deviceTypeNode = coBo_DeviceType.Tag as XmlNode;
            if ((deviceTypeNode != null) && !String.IsNullOrEmpty(coBo_DeviceType.SelectedItem as string))
            {
                deviceTypeNode.InnerText = coBo_DeviceType.SelectedItem as string;
            }

            //main device name
            XmlNode deviceNameNode = teBo_MainDeviceName.Tag as XmlNode;
            deviceNameNode.InnerText = teBo_MainDeviceName.Text;

            //UV lamp
            XmlNode uvLampNode = chBo_UVLamp.Tag as XmlNode;
            uvLampNode.InnerText = (chBo_UVLamp.CheckState == CheckState.Checked) ? VWDConfigurationParser._TrueValue : VWDConfigurationParser._FalseValue;

            //VIS lamp
            XmlNode visLampNode = chBo_VISLamp.Tag as XmlNode;
            visLampNode.InnerText = (chBo_VISLamp.CheckState == CheckState.Checked) ? VWDConfigurationParser._TrueValue : VWDConfigurationParser._FalseValue;

            XmlNode dacBoardNode = radioButtonDACBoard.Tag as XmlNode;
            dacBoardNode.InnerText = (radioButtonDACBoard.Checked == true) ? VWDConfigurationParser._TrueValue : VWDConfigurationParser._FalseValue;
        }

        /// <summary>
        /// Applies the edits in the three binding lists and the debug page, and writes the flow
        /// digit count when it parses as 0 to 6. For example, "3" is written, while "7" and "abc"
        /// leave the node unchanged. Nothing is written when teBo_FlowDigits.Tag holds no XmlNode.
        /// </summary>
        private void FetchOtherTabPages()
        {
            // Set the old list enabled flag
            PropertyRepositoryHelpers.ApplyBindingListConfiguration(m_SignalList);

            // Save the debug tab's settings
            debugControls.FetchSettings();

            // get flow rate display
            {
                XmlNode node = teBo_FlowDigits.Tag as XmlNode;
                int value = -1;
                if ((node != null) && int.TryParse(teBo_FlowDigits.Text, out value))
                {
                    if ((value >= 0) && (value <= 6))
                    {
                        node.InnerText = teBo_FlowDigits.Text;
                    }
                }
            }
            PropertyRepositoryHelpers.ApplyBindingListConfiguration(m_InputList);
            PropertyRepositoryHelpers.ApplyBindingListConfiguration(m_RelayList);
        }

        /// <summary>
        /// Reads the model type again from the configuration before rebuilding the grid. If the
        /// node is missing, the method returns and leaves the grid and ModelType unchanged.
        /// </summary>
        private void FillSignalsTabPage()
        {
            // get the modelType of the detector
            XmlNode modelTypeNode = m_ConfigurationParser.GetDeviceParameterNode(VWDConfigurationParser._MainDeviceName, VWDConfigurationParser._ModelTypeName);
            if (modelTypeNode == null)
            {
                Trace.WriteLine("Could not detect ModelType.");
                return;
            }
            this.ModelType = modelTypeNode.InnerText;

            ReFillSignalsTabPage();
        }

        /// <summary>
        /// Rebuilds the signal grid for the current ModelType. Clearing DataSource first forces the
        /// grid to rebind even though the same list instance is assigned again. The column setup
        /// runs only for a non-empty list, because the named columns exist only after binding rows.
        /// </summary>
        private void ReFillSignalsTabPage()
        {
            XmlNodeList channelNodes;

            if (!string.IsNullOrEmpty(this.ModelType))
            {
                // ModelType holds the enum value as text. "0" selects the "ModelType_0" channel
                // nodes, and any other non-empty text selects "ModelType_1". An empty ModelType
                // falls back to "ModelType_1", as in the report.
                if (this.ModelType.Equals(((int)ModelSelectorModelType.DualChannelDetector).ToString()))
                {
                    // two channel
                    channelNodes = m_ConfigurationParser.GetChannelNodeListPattern("ModelType_0");
                }
                else
                {
                    // multi channel
                    channelNodes = m_ConfigurationParser.GetChannelNodeListPattern("ModelType_1");
                }
            }
            else
            {
                Trace.WriteLine("Could not detect ModelType");
                channelNodes = m_ConfigurationParser.GetChannelNodeListPattern("ModelType_1");
            }

            // FillBindingList receives the channel nodes matching the chosen pattern and fills
            // m_SignalList from them, passing the debug flag along.
            PropertyRepositoryHelpers.FillBindingList(channelNodes, m_SignalList, m_DebugMode);

            daGrVi_Signals.DataSource = null;
            if (m_SignalList.Count != 0)
            {
                daGrVi_Signals.DataSource = m_SignalList;
                daGrVi_Signals.Columns[VWDConfigurationParser._DevicessNameName].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                daGrVi_Signals.Columns[VWDConfigurationParser._DevicessNameName].HeaderText = Properties.Resources.SignalColumnName;
                daGrVi_Signals.Columns[VWDConfigurationParser._DevicessEnabledName].HeaderText = Properties.Resources.SignalColumnEnabled;
                daGrVi_Signals.Columns[VWDConfigurationParser._DevicessTypeName].HeaderText = Properties.Resources.SignalColumnType;
                daGrVi_Signals.Columns[VWDConfigurationParser._DevicessFactorName].HeaderText = Properties.Resources.SignalColumnFactor;
            }

        }

        /// <summary>
        /// The flow digit controls are hidden and disabled. FetchOtherTabPages still reads their
        /// text but writes only when the box's Tag holds a node.
        /// </summary>
        private void FillDebugTabPage()
        {
            teBo_FlowDigits.Visible = false;
            teBo_FlowDigits.Enabled = false;
            laFlowDigits.Visible = false;
            laFlowDigits.Enabled = false;

            debugControls.IsVisibleCheckBoxPumpView = false;
        }

        private void FillRelaysTabPage()
        {
            // Relay and input grids are bound even when their lists are empty, unlike the signal
            // grid. The last generated column fills the remaining width.
            XmlNodeList channelNodes = m_ConfigurationParser.GetRelayNodeList();

            PropertyRepositoryHelpers.FillBindingList(channelNodes, m_RelayList, m_DebugMode);

            // fill data source and setup cell header texts
            daGrVi_Relays.DataSource = null;
            daGrVi_Relays.DataSource = m_RelayList;
            daGrVi_Relays.Columns[daGrVi_Relays.Columns.Count - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            daGrVi_Relays.Columns[VWDConfigurationParser._DevicessNameName].HeaderText = Properties.Resources.RelayColumnName;
            daGrVi_Relays.Columns[VWDConfigurationParser._DevicessEnabledName].HeaderText = Properties.Resources.RelayColumnEnabled;

        }

        private void FillInputsTabPage()
        {
            // Same steps as FillRelaysTabPage, using the input channel nodes and the input column
            // headers.
            XmlNodeList channelNodes = m_ConfigurationParser.GetInputNodeList();

            PropertyRepositoryHelpers.FillBindingList(channelNodes, m_InputList, m_DebugMode);

            // fill data source and setup cell header texts
            daGrVi_Inputs.DataSource = null;
            daGrVi_Inputs.DataSource = m_InputList;
            daGrVi_Inputs.Columns[daGrVi_Inputs.Columns.Count - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            daGrVi_Inputs.Columns[VWDConfigurationParser._DevicessNameName].HeaderText = Properties.Resources.InputColumnName;
            daGrVi_Inputs.Columns[VWDConfigurationParser._DevicessEnabledName].HeaderText = Properties.Resources.InputColumnEnabled;

        }

        /// <summary>
        /// fills the detector tab card
        /// </summary>
        private void FillDetectorTabPage()
        {
            // Passes the Read mode state, which FillGeneralTabPage has already set.
            // RefreshDeviceTypeCoBo itself decides enabling through CanEnableComboBoxDeviceType.
            RefreshDeviceTypeCoBo(raBu_VirtualModeRead.Checked);

            // fill main Device name text box
            XmlNode deviceName = m_ConfigurationParser.GetDeviceParameterNode(VWDConfigurationParser._MainDeviceName, "Device Name");
            // The node goes into the Tag for FetchDetectorTabPage. Its text becomes the
            // m_MainDeviceName baseline, used both for validation and for reserved subdevice
            // names.
            teBo_MainDeviceName.Tag = deviceName;
            teBo_MainDeviceName.Text = deviceName.InnerText;
            // store device name for validating it 
            m_MainDeviceName = deviceName.InnerText;

            // get the modelType of the detector
            XmlNode modelType = m_ConfigurationParser.GetDeviceParameterNode(VWDConfigurationParser._MainDeviceName, VWDConfigurationParser._ModelTypeName);

            this.ModelType = modelType.InnerText;

            // fill UV lamp check box
            XmlNode uvLamp = m_ConfigurationParser.GetDeviceParameterNode(VWDConfigurationParser._MainDeviceName, VWDConfigurationParser._UVLampMainNodeName);
            chBo_UVLamp.Tag = uvLamp;
            // Lamp boxes are only ever checked here, never cleared. Checking cannot produce the
            // both-lamps-off prompt in chBo_Lamp_CheckedChanged.
            if (String.Equals(VWDConfigurationParser._TrueValue, uvLamp.InnerText.ToLower()))
            { chBo_UVLamp.CheckState = CheckState.Checked; }

            // fill VIS lamp check box
            XmlNode visLamp = m_ConfigurationParser.GetDeviceParameterNode(VWDConfigurationParser._MainDeviceName, VWDConfigurationParser._VISLampMainNodeName);
            chBo_VISLamp.Tag = visLamp;
            if (String.Equals(VWDConfigurationParser._TrueValue, visLamp.InnerText.ToLower()))
            { chBo_VISLamp.CheckState = CheckState.Checked; }

            //fill radioButtons for expansion
            XmlNode dacBoard = m_ConfigurationParser.GetDeviceParameterNode(VWDConfigurationParser._MainDeviceName, VWDConfigurationParser._DACBoardMainNodeName);
                radioButtonDACBoard.Tag = dacBoard;
            // Exactly one of the two expansion radio buttons ends up checked. DAC is chosen only
            // when the node text, lowercased, equals the true constant.
            if (String.Equals(VWDConfigurationParser._TrueValue, dacBoard.InnerText.ToLower()))
            { 
                radioButtonDACBoard.Checked = true;
                radioButtonNone.Checked = false;
            }
            else
            {
                radioButtonDACBoard.Checked = false;
                radioButtonNone.Checked = true;
            }
        }

        /// <summary>
        /// Rebuilds the device type items from the subtype node's "coBo_Names" attribute and
        /// selects the node's text. For example, an attribute "A;B" with text "B" gives two items
        /// with "B" selected. A text that is not among the items leaves no selection. Changing
        /// items and selection fires the designer-wired coBo_DeviceType_SelectedIndexChanged.
        /// </summary>
        private void RefreshDeviceTypeCoBo(bool enableComboBox)
        {
            coBo_DeviceType.Items.Clear();

            // get the device type of the detector
            XmlNode deviceType = m_ConfigurationParser.GetDeviceParameterNode(VWDConfigurationParser._MainDeviceName, VWDConfigurationParser._SubtypeMainNodeName);
            if (deviceType != null)
            {
                XmlAttribute comboBoNames = (XmlAttribute)deviceType.Attributes.GetNamedItem("coBo_Names");
                if (comboBoNames != null)
                {
                    m_DeviceTypeNames = comboBoNames.Value.Split(new char[] { ';' });

                    coBo_DeviceType.Items.AddRange(m_DeviceTypeNames);

                }
                string deviceTypemodel = deviceType.InnerText;
                coBo_DeviceType.SelectedItem = deviceTypemodel;
            }
            // The Tag is assigned even when the node is missing, so FetchDetectorTabPage and the
            // selection handler see null and skip writing.
            coBo_DeviceType.Tag = deviceType;
            coBo_DeviceType.Enabled = CanEnableComboBoxDeviceType();
        }

        /// <summary>
        /// Takes the model type from the configuration node and rebuilds the signal grid only when
        /// the text changed, for example from "0" to "1". A missing node leaves ModelType as it is.
        /// </summary>
        private void RefreshModelTypeParamsByConfig()
        {
            // get the model type of the detector
            XmlNode modelType = m_ConfigurationParser.GetDeviceParameterNode(VWDConfigurationParser._MainDeviceName, VWDConfigurationParser._ModelTypeName);
            if (modelType != null)
            {
                string sModelType_Old = this.ModelType;
                this.ModelType = modelType.InnerText;
                if (!sModelType_Old.Equals(this.ModelType))
                {
                    // reload signal list if necessary
                    ReFillSignalsTabPage();
                }
            }
        }

        /// <summary>
        /// Same change detection as RefreshModelTypeParamsByConfig, but for a given value. The node
        /// is not written here; bu_OK_Click copies ModelType into it when committing.
        /// </summary>
        private void RefreshModelTypeParams(string value)
        {
            string sModelType_Old = this.ModelType;
            this.ModelType = value;
            if (!sModelType_Old.Equals(this.ModelType))
            {
                // reload signal list if necessary
                ReFillSignalsTabPage();
            }
        }

        /// <summary>
        /// Checks the UV box and sets the node to true together. The box is not changed when the
        /// node is missing, but the Tag still receives null.
        /// </summary>
        private void RefreshUVLampCheckBoxForceOn()
        {
            // fill UV lamp check box
            XmlNode uvLamp = m_ConfigurationParser.GetDeviceParameterNode(VWDConfigurationParser._MainDeviceName, VWDConfigurationParser._UVLampMainNodeName);
            if (uvLamp != null)
            {
                chBo_UVLamp.CheckState = CheckState.Checked;
                uvLamp.InnerText = VWDConfigurationParser._TrueValue;
            }
            chBo_UVLamp.Tag = uvLamp;
        }

        /// <summary>
        /// Mirrors the UV node into the check box. The text is compared lowercased with the true
        /// constant, and any other text unchecks the box.
        /// </summary>
        private void RefreshUVLampCheckBoxByConfig()
        {
            // fill UV lamp check box
            XmlNode uvLamp = m_ConfigurationParser.GetDeviceParameterNode(VWDConfigurationParser._MainDeviceName, VWDConfigurationParser._UVLampMainNodeName);
            if (uvLamp != null)
            {
                if (String.Equals(VWDConfigurationParser._TrueValue, uvLamp.InnerText.ToLower()))
                    chBo_UVLamp.CheckState = CheckState.Checked;
                else
                    chBo_UVLamp.CheckState = CheckState.Unchecked;
            }
            chBo_UVLamp.Tag = uvLamp;
        }

        private void RefreshVISLampCheckBoxByConfig()
        {
            // fill VIS lamp check box
            XmlNode visLamp = m_ConfigurationParser.GetDeviceParameterNode(VWDConfigurationParser._MainDeviceName, VWDConfigurationParser._VISLampMainNodeName);
            if (visLamp != null)
            {
                if (String.Equals(VWDConfigurationParser._TrueValue, visLamp.InnerText.ToLower()))
                    chBo_VISLamp.CheckState = CheckState.Checked;
                else
                    chBo_VISLamp.CheckState = CheckState.Unchecked;
            }
            chBo_VISLamp.Tag = visLamp;
        }

        /// <summary>
        /// Mirrors the expansion node into the two radio buttons, and keeps the node, or null, in
        /// radioButtonDACBoard.Tag for FetchDetectorTabPage.
        /// </summary>
        private void RefreshDACBoardRadioButtonByConfig(bool enableUIObj)
        {
            XmlNode dacBoard = m_ConfigurationParser.GetDeviceParameterNode(VWDConfigurationParser._MainDeviceName, VWDConfigurationParser._DACBoardMainNodeName);
            if (dacBoard != null)
            {
                if (String.Equals(VWDConfigurationParser._TrueValue, dacBoard.InnerText.ToLower()))
                {
                    radioButtonDACBoard.Checked = true;
                    radioButtonNone.Checked = false;
                }
                else
                {
                    radioButtonDACBoard.Checked = false;
                    radioButtonNone.Checked = true;
                }
            }
            radioButtonDACBoard.Tag = dacBoard;
        }

        #endregion Event Handler
        #region Help Support

        /// <summary>
        /// Maps the selected tab's Name to a help topic. The debug signals tab shares the signals
        /// topic, and any unknown tab falls back to the General topic.
        /// </summary>
        private HelpTopics.TopicId GetCurrentHelpTopic()
        {
            switch (taCo_ConfigOptions.SelectedTab.Name)
            {
                case "taPa_General":
                    return HelpTopics.TopicId._vanquishVWD_Config_General;
                case "taPa_Detector":
                    return HelpTopics.TopicId._vanquishVWD_Config_Detector;
                case "taPa_Signals":
                    return HelpTopics.TopicId._vanquishVWD_Config_Signals;
                case "taPa_Relays":
                    return HelpTopics.TopicId._vanquishVWD_Config_Relays;
                case "taPa_Inputs":
                    return HelpTopics.TopicId._vanquishVWD_Config_Inputs;
                case "taPa_DebugSignals":
                    return HelpTopics.TopicId._vanquishVWD_Config_Signals;
                default:
                    return HelpTopics.TopicId._vanquishVWD_Config_General;
            }
        }

        #endregion Help Support
        #region Delegates for UI thread updates

        /// <summary>
        /// Called by the USB control with its new state. The state is adopted first, then a
        /// non-empty connection outside Read mode is forwarded through
        /// OnHasUpdatedBrowseConnection, which runs OnNewUSBConnection immediately.
        /// </summary>
        private void usbConfigControl_OnDialogStateUpdated(VanquishUtilities.DialogState newState)
        {
            m_DialogState = newState;

            // the user has selected or changed the "Connection" parameter, so we now need to send this connection
            // to the instrument and update the config
            if ((String.IsNullOrEmpty(usbConfigControl.ConnectInfo) == false) && (raBu_VirtualModeRead.Checked == false)
                && (OnHasUpdatedBrowseConnection != null))
            {
                OnHasUpdatedBrowseConnection(usbConfigControl.ConnectInfo);
            }

            // With no connection, the user must pick the device type. Selecting the second item
            // fires coBo_DeviceType_SelectedIndexChanged, which writes the subtype when
            // m_ModuleAddress is empty.
            if (m_DialogState == VanquishUtilities.DialogState.NoUSBWarning)// update DeviceType combo box
            {
                coBo_DeviceType.Enabled = true;
                coBo_DeviceType.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// Asks the host for the configuration of the newly selected instrument and copies the
        /// reply into the parser, refreshing the matching controls. The request is
        /// &lt;GetConfig&gt;&lt;USBAdress&gt;address&lt;/USBAdress&gt;&lt;/GetConfig&gt;, sent
        /// through SendReceiveEx. An empty reply changes nothing.
        /// </summary>
        internal void OnNewUSBConnection(string newUSB)
        {
            if (String.IsNullOrEmpty(newUSB) == false && m_SendReceive != null)
            {
                // update xml in a temporarily memory
                XmlDocument docARQ = new XmlDocument();
                XmlNode nodeARQRoot = docARQ.CreateNode(XmlNodeType.Element, "GetConfig", "");
                XmlNode nodeARQRoot2 = docARQ.CreateNode(XmlNodeType.Element, "USBAdress", "");
                nodeARQRoot2.InnerText = newUSB;
                nodeARQRoot.AppendChild(nodeARQRoot2);
                docARQ.AppendChild(nodeARQRoot);
                String strOUT = string.Empty;
                m_SendReceive.SendReceiveEx(docARQ.InnerXml, out strOUT);
                if (String.IsNullOrEmpty(strOUT) == false)
                {
                    XmlDocument docANQ = new XmlDocument();
                    docANQ.LoadXml(strOUT);

                    // extraction of the error
                    XmlNode nodeErrorANQ = docANQ.SelectSingleNode("SendReceiveResponse/GetConfig/Error");
                    // The copy goes ahead when the Error element is missing, empty or "false".
                    // bool.Parse throws on any text other than true or false.
                    if ((nodeErrorANQ == null) || (string.IsNullOrEmpty(nodeErrorANQ.InnerText)) || (bool.Parse(nodeErrorANQ.InnerText)) == false)
                    {
                        // get config can be possible

                        // extraction of Model
                        XmlNode nodeModel = docANQ.SelectSingleNode("SendReceiveResponse/GetConfig/Model");
                        if (nodeModel != null && !string.IsNullOrEmpty(nodeModel.InnerText))
                        {
                            // The reported model string replaces the subtype node's text, and
                            // RefreshDeviceTypeCoBo then reselects it in the combo box.
                            XmlNode nodeSubtype = m_ConfigurationParser.GetDeviceParameterNode(VWDConfigurationParser._MainDeviceName, VWDConfigurationParser._SubtypeMainNodeName);
                            if (nodeSubtype != null)
                            {
                                // set extracted value
                                nodeSubtype.InnerText = nodeModel.InnerText;
                                RefreshDeviceTypeCoBo(false);
                            }
                        }

                        // extraction of VISLamp
                        bool switchedOnUV = false;
                        bool switchedOnVIS = false;

                        XmlNode nodeVISLamp = docANQ.SelectSingleNode("SendReceiveResponse/GetConfig/VISLamp");
                        if (nodeVISLamp != null && !string.IsNullOrEmpty(nodeVISLamp.InnerText))
                        {
                            XmlNode visLamp = m_ConfigurationParser.GetDeviceParameterNode(VWDConfigurationParser._MainDeviceName, VWDConfigurationParser._VISLampMainNodeName);
                            if (visLamp != null)
                            {
                                if (string.Equals(nodeVISLamp.InnerText.ToLower(), VWDConfigurationParser._TrueValue))
                                {
                                    visLamp.InnerText = VWDConfigurationParser._TrueValue;
                                    switchedOnVIS = true;
                                }
                                else
                                    visLamp.InnerText = VWDConfigurationParser._FalseValue;
                            }
                        }

                        // extraction of UV lamp
                        XmlNode nodeUVLamp = docANQ.SelectSingleNode("SendReceiveResponse/GetConfig/UVLamp");
                        if (nodeUVLamp != null && !string.IsNullOrEmpty(nodeUVLamp.InnerText))
                        {
                            XmlNode uvLamp = m_ConfigurationParser.GetDeviceParameterNode(VWDConfigurationParser._MainDeviceName, VWDConfigurationParser._UVLampMainNodeName);
                            if (uvLamp != null)
                            {
                                // set extracted value
                                if (string.Equals(nodeUVLamp.InnerText.ToLower(), VWDConfigurationParser._TrueValue))
                                {
                                    uvLamp.InnerText = VWDConfigurationParser._TrueValue;
                                    switchedOnUV = true;
                                }
                                else
                                    uvLamp.InnerText = VWDConfigurationParser._FalseValue;
                            }

                            // Within the UV branch, a reply that reports both lamps off is
                            // overridden so that the UV node is true.
                            if (switchedOnVIS == false && switchedOnUV == false)
                            {
                                uvLamp.InnerText = VWDConfigurationParser._TrueValue;
                                switchedOnUV = true;
                            }
                        }

                        // The lamp that ends up on is refreshed first, so both boxes are never
                        // unchecked at the same moment. This avoids the both-lamps-off prompt in
                        // chBo_Lamp_CheckedChanged. If neither flag is set, UV is forced on before
                        // VIS is refreshed.
                        if (switchedOnUV == true)
                        {
                            RefreshUVLampCheckBoxByConfig();
                            RefreshVISLampCheckBoxByConfig();
                        }
                        else if (switchedOnVIS == true)
                        {
                            // update lamp check box controls
                            RefreshVISLampCheckBoxByConfig();
                            RefreshUVLampCheckBoxByConfig();
                        }
                        else
                        {
                            // default
                            RefreshUVLampCheckBoxForceOn();
                            RefreshVISLampCheckBoxByConfig();
                        }

                        // extraction of dacBoard
                        XmlNode nodeDACBoard = docANQ.SelectSingleNode("SendReceiveResponse/GetConfig/DACBoard");
                        if (nodeDACBoard != null && !string.IsNullOrEmpty(nodeDACBoard.InnerText))
                        {
                            XmlNode dacBoard = m_ConfigurationParser.GetDeviceParameterNode(VWDConfigurationParser._MainDeviceName, VWDConfigurationParser._DACBoardMainNodeName);
                            if (dacBoard != null)
                            {
                                // set extracted value
                                dacBoard.InnerText = (string.Equals(nodeDACBoard.InnerText.ToLower(), VWDConfigurationParser._TrueValue) ? VWDConfigurationParser._TrueValue : VWDConfigurationParser._FalseValue);
                                RefreshDACBoardRadioButtonByConfig(false);
                            }
                        }

                        // extraction of modelType
                        XmlNode nodeModelType = docANQ.SelectSingleNode("SendReceiveResponse/GetConfig/ModelType");
                        if (nodeModelType != null && !string.IsNullOrEmpty(nodeModelType.InnerText))
                        {
                            XmlNode modelType = m_ConfigurationParser.GetDeviceParameterNode(VWDConfigurationParser._MainDeviceName, VWDConfigurationParser._ModelTypeName);
                            if (modelType != null)
                            {
                                // set extracted value
                                modelType.InnerText = (string.Equals(nodeModelType.InnerText.ToLower(), ((int)ModelSelectorModelType.DualChannelDetector).ToString()) ?
                                    ((int)ModelSelectorModelType.DualChannelDetector).ToString() : ((int)ModelSelectorModelType.MultiChannelDetector).ToString());
                                RefreshModelTypeParamsByConfig();

                                FillSignalsTabPage();
                            }
                        }
                         
                    }
                }
            }
        }

        #endregion Delegates
        #region EventHandlers of controls

        private void bu_Help_Click(object sender, EventArgs e)
        {
            // Uses the shared m_HelpManager and picks the topic from the selected tab, the same
            // way F1 does.
            m_HelpManager.CallHelpSystem(Handle, GetCurrentHelpTopic());
        }

        /// <summary>
        /// Writes the chosen subtype into the configuration only when the instrument cannot supply
        /// it: in Read mode, or in Write or Off mode with no loaded module address. Of the two
        /// literal subtype strings, one switches ModelType to "1" and the other to "0". Any other
        /// name leaves ModelType unchanged.
        /// </summary>
        private void coBo_DeviceType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // update config when needed
            if (m_VirtualMode.Equals(VWDConfigurationParser._VirtualModeRead) ||
                (m_VirtualMode.Equals(VWDConfigurationParser._VirtualModeWrite) && String.IsNullOrEmpty(m_ModuleAddress)) ||
                (m_VirtualMode.ToLower().Equals(VWDConfigurationParser._VirtualModeOff) && String.IsNullOrEmpty(m_ModuleAddress)))
            {
                XmlNode deviceTypeNode = coBo_DeviceType.Tag as XmlNode;
                if ((deviceTypeNode != null) && !String.IsNullOrEmpty(coBo_DeviceType.SelectedItem as string))
                {
                    deviceTypeNode.InnerText = (coBo_DeviceType.SelectedItem as string);
                    if (deviceTypeNode.InnerText.Equals("VF-D40-A"))
                    {
                        RefreshModelTypeParams(((int)ModelSelectorModelType.MultiChannelDetector).ToString());
                    }
                    else if (deviceTypeNode.InnerText.Equals("VC-D40-A"))
                    {
                        RefreshModelTypeParams(((int)ModelSelectorModelType.DualChannelDetector).ToString());
                    }
                }
            }
        }

        private void chBo_Lamp_CheckedChanged(object sender, EventArgs e)
        {
            // Handles both lamp boxes. Only the transition to both unchecked prompts. Answering No
            // rechecks the box just cleared, which fires this handler again with one box checked,
            // so no second prompt appears.
            CheckBox chBox = sender as CheckBox;
            // check if user wants to switch both lamps off
            if ((chBo_VISLamp.Checked == false) && (chBo_UVLamp.Checked == false))
            {
                // show message
                string checkBoxName = chBox.Text.Replace("&", string.Empty);
                if (MessageBox.Show(String.Format(Properties.Resources.LampCheck, checkBoxName),
                    Properties.Resources.LampCheckCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)
                    == DialogResult.No)
                {
                    // user canceled
                    chBox.Checked = true;
                }
            }
        }

        /// <summary>
        /// Index 1 is the Detector page, the second tab added in the designer. Its device type box
        /// is re-enabled only in Read mode whenever that page is opened.
        /// </summary>
        private void taCo_ConfigOptions_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (taCo_ConfigOptions.SelectedIndex == 1)
            {
                coBo_DeviceType.Enabled = CanEnableComboBoxDeviceType();
            }
        }

        /// <summary>
        /// CheckedChanged fires for both the button being cleared and the one being set, so only
        /// the newly checked button acts. Off mode disables file selection, clears any file error
        /// and sets the state from whether a connection is selected.
        /// </summary>
        private void raBu_VirtualModeOff_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as RadioButton).Checked == true)
            {
                m_VirtualMode = VWDConfigurationParser._VirtualModeOff;
                coBo_VirtualModeFile.Enabled = false;
                m_ErrorProvider.SetError(coBo_VirtualModeFile, "");
                if (usbConfigControl.ConnectInfo.Length > 0)
                {
                    m_DialogState = VanquishUtilities.DialogState.ConfigurationModified;
                }
                else
                {
                    m_DialogState = VanquishUtilities.DialogState.NoUSBWarning;
                }
                grBo_Connection.Enabled = m_BrowseForHardware;

                // select empty entry if no file selected
                if (coBo_VirtualModeFile.SelectedIndex == -1 && coBo_VirtualModeFile.Items.Count > 0)
                {
                    coBo_VirtualModeFile.SelectedIndex = 0;
                }

                changeControlsVirtualModeAccess();
            }
        }

        /// <summary>
        /// Read mode needs a loaded, non-empty file list. The resulting state depends on whether
        /// the worker is still busy, the list failed to load (DataSource is null), or the list is
        /// empty. Selecting the second device type entry fires the device type handler, which
        /// writes the subtype because the mode is now Read.
        /// </summary>
        private void raBu_VirtualModeRead_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as RadioButton).Checked == true)
            {
                m_VirtualMode = VWDConfigurationParser._VirtualModeRead;
                //ditch the edit capability of combobox
                grBo_Connection.Enabled = false;
                coBo_VirtualModeFile.DropDownStyle = ComboBoxStyle.DropDownList;

                coBo_DeviceType.SelectedIndex = 1;

                // check if virtual file thread is already working
                if (m_VirtualModeWorker.IsBusy == true)
                {
                    m_DialogState = VanquishUtilities.DialogState.Busy;
                }
                else
                {
                    if (coBo_VirtualModeFile.DataSource == null)
                    {
                        coBo_VirtualModeFile.Enabled = false;
                        m_DialogState = VanquishUtilities.DialogState.ListCaptureThreadFailed;
                    }
                    else if (m_VirtualFileList.Count == 0)
                    {
                        coBo_VirtualModeFile.Enabled = true;
                        m_DialogState = VanquishUtilities.DialogState.VirtualFileListEmpty;
                    }
                    else
                    {
                        coBo_VirtualModeFile.Enabled = true;
                        CheckVirtualFileSelection();
                    }
                }

                // select empty entry if no file selected
                if (coBo_VirtualModeFile.SelectedIndex == -1 && coBo_VirtualModeFile.Items.Count > 0)
                {
                    coBo_VirtualModeFile.SelectedIndex = 0;
                }

                changeControlsVirtualModeAccess();
            }
        }

        /// <summary>
        /// Write mode allows typing a new file name (DropDown) and needs only a loaded list and a
        /// connection. The list has failed when DataSource is null, and without a connection the
        /// state is NoUSBWarning.
        /// </summary>
        private void raBu_VirtualModeWrite_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as RadioButton).Checked == true)
            {
                m_VirtualMode = VWDConfigurationParser._VirtualModeWrite;
                coBo_VirtualModeFile.DropDownStyle = ComboBoxStyle.DropDown;
                grBo_Connection.Enabled = m_BrowseForHardware;

                //clear any previous error
                m_ErrorProvider.SetError(coBo_VirtualModeFile, "");

                // check if virtual file thread is already working
                if (m_VirtualModeWorker.IsBusy == true)
                {
                    m_DialogState = VanquishUtilities.DialogState.Busy;
                }
                else
                {
                    if (coBo_VirtualModeFile.DataSource == null)
                    {
                        coBo_VirtualModeFile.Enabled = false;
                        m_DialogState = VanquishUtilities.DialogState.ListCaptureThreadFailed;
                    }
                    else
                    {
                        if (usbConfigControl.ConnectInfo.Length == 0)
                        {
                            m_DialogState = VanquishUtilities.DialogState.NoUSBWarning;
                        }
                        else
                        {
                            m_DialogState = VanquishUtilities.DialogState.ConfigurationModified;
                        }
                        coBo_VirtualModeFile.Enabled = true;
                    }
                }
                changeControlsVirtualModeAccess();
            }
        }

        /// <summary>
        /// Gives a fixed message for conversion failures in the factor column and the exception
        /// text for any other column. The message is shown on the current row.
        /// </summary>
        private void daGrVi_Signals_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            string errorString;
            DataGridView dataGridView = sender as DataGridView;
            if (dataGridView != null)
            {
                if (dataGridView.Columns[e.ColumnIndex].DataPropertyName == VWDConfigurationParser._DevicessFactorName)
                {
                    errorString = Properties.Resources.FactorValueInvalid;
                }
                else
                {
                    errorString = e.Exception.Message;
                }
                dataGridView.CurrentRow.ErrorText = errorString;
            }
        }

        #endregion EventHandlers of controls
        #region EventHandler for the DataGridView events

        /// <summary>
        /// Handles the CellFormatting event of dataGridView and should be used for all data grid views
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.DataGridViewCellFormattingEventArgs"/> instance containing the event data.</param>
        private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            DataGridEventHelpers.DataGridView_CellFormatting(sender, e);
        }

        /// <summary>
        /// Handles the CellEndEdit event of dataGridView and should be used for all data grid views
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.DataGridViewCellEventArgs"/> instance containing the event data.</param>
        private void DataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridEventHelpers.DataGridView_CellEndEdit(sender, e);
        }

        /// <summary>
        /// Handles the CellValidating event of dataGridView and should be used for all data grid views
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.DataGridViewCellValidatingEventArgs"/> instance containing the event data.</param>
        private void DataGridView_NameValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // check if the sender comes from a data grid view if not return
            string errMessage;
            // Validates only cells being edited or changed, so moving through cells does not run
            // the checks. For the name column of an enabled row, a name equal to the stored value
            // passes, because the duplicate check would otherwise find the row's own name.
            // Enabling a row checks its existing name. Setting e.Cancel keeps the cell in edit.
            DataGridView dataGridView = sender as DataGridView;
            if ((dataGridView != null) && (dataGridView.IsCurrentCellDirty || dataGridView.IsCurrentCellInEditMode))
            {
                // Get bindingList from sender
                BindingList<PropertyRepository> bindingList = dataGridView.DataSource as BindingList<PropertyRepository>;

                // Get requested values from property repository
                PropertyData pdValue = bindingList[e.RowIndex].FindProperty(dataGridView.Columns[e.ColumnIndex].DataPropertyName);
                PropertyData pdName = bindingList[e.RowIndex].FindProperty(VWDConfigurationParser._DevicessNameName);
                PropertyData pdEnabled = bindingList[e.RowIndex].FindProperty(VWDConfigurationParser._DevicessEnabledName);

                if ((dataGridView.Columns[e.ColumnIndex].DataPropertyName == VWDConfigurationParser._DevicessNameName) &&
                    (pdEnabled != null) && (System.Convert.ToBoolean(pdEnabled.Value) == true))
                {
                    //Check if new name is the same as the old name because then no check is necessary
                    if ((ValidateSubDeviceName(e.FormattedValue.ToString(), out errMessage) == false) && (pdValue.Value.ToString() != e.FormattedValue.ToString()))
                    {
                        dataGridView.CurrentRow.ErrorText = errMessage;
                        e.Cancel = true;
                    }
                }
                else if (dataGridView.Columns[e.ColumnIndex].DataPropertyName == VWDConfigurationParser._DevicessEnabledName &&
                         pdName != null && Convert.ToBoolean(e.FormattedValue) == true &&
                         ValidateSubDeviceName(pdName.Value.ToString(), out errMessage) == false)
                {
                    dataGridView.CurrentRow.ErrorText = errMessage;
                    e.Cancel = true;
                }
            }
        }

        #endregion EventHandler for the DataGridView events
        #region EventHandlers to validate device names in config dialog

        /// <summary>
        /// An unchanged name is not checked, because CheckDuplicateDeviceNames would match it
        /// against m_MainDeviceName itself. A failing name shows the error and cancels, keeping
        /// focus in the text box.
        /// </summary>
        private void teBo_MainDeviceName_Validating(object sender, CancelEventArgs e)
        {
            string errMessage;
            TextBox textBox = sender as TextBox;
            if ((m_MainDeviceName.Equals(textBox.Text) == false) && (ValidateMainDeviceName(textBox.Text, out errMessage) == false))
            {
                m_ErrorProvider.SetError(textBox, errMessage);
                e.Cancel = true;
            }
        }

        private void teBo_MainDeviceName_Validated(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // The baseline changes only after validation succeeds. From then on the reserved
            // subdevice names derive from the new main name.
            m_MainDeviceName = textBox.Text;
            m_ErrorProvider.SetError(teBo_MainDeviceName, "");
        }

        #endregion EventHandlers to validate device names in config dialog

        #region Commit Button Press

        /// <summary>
        /// Commits the dialog only after three gates: resolving a missing connection, checking the
        /// Write mode file name, and requiring ConfigurationModified. Every early return leaves the
        /// form open, because the OK button has no DialogResult of its own.
        /// </summary>
        private void bu_OK_Click(object sender, EventArgs e)
        {
            // check states of this dialog
            if (m_DialogState == VanquishUtilities.DialogState.NoUSBWarning)
            {
                // Without a connection in Off or Write mode, the user may switch to Read mode.
                // Choosing OK checks the Read button, whose handler runs, and the state is then
                // set again below from the file list. Choosing Cancel returns with the dialog
                // still open.
                if (raBu_VirtualModeOff.Checked || raBu_VirtualModeWrite.Checked)
                {
                    // show warning to the user and ask him how to go on
                    if (MessageBox.Show(Properties.Resources.ConfigurationEmptyModuleAddress, Properties.Resources.ConfigurationProblemCaption,
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation)
                        == DialogResult.OK)
                    {
                        raBu_VirtualModeOff.Checked = false;
                        raBu_VirtualModeRead.Checked = true;
                        if (m_VirtualFileList.Count == 0)
                        {
                            if (m_VirtualModeWorker.IsBusy == true)
                            {
                                m_DialogState = VanquishUtilities.DialogState.Busy;
                            }
                            else if (coBo_VirtualModeFile.DataSource == null)
                            {
                                m_DialogState = VanquishUtilities.DialogState.ListCaptureThreadFailed;
                            }
                            else
                            {
                                m_DialogState = VanquishUtilities.DialogState.VirtualFileListEmpty;
                            }
                        }
                        else
                        {
                            coBo_VirtualModeFile.Enabled = true;
                            CheckVirtualFileSelection();
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }

            // show warning if file name contains some invalid values.
            if (raBu_VirtualModeWrite.Checked)
            {
                if (coBo_VirtualModeFile.Text.Length == 0)
                {
                    MessageBox.Show(Properties.Resources.VirtualModeFileEmpty, Properties.Resources.ConfigurationProblemCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    coBo_VirtualModeFile.Focus();
                    return;
                }

                // carefully check the file name
                try
                {
                    // Path separators are rejected before FileInfo, so only a bare file name is
                    // accepted. FileInfo's constructor then throws ArgumentException,
                    // NotSupportedException or PathTooLongException for names it cannot accept,
                    // and those are reported as invalid.
                    if (coBo_VirtualModeFile.Text.Contains(@"\") || coBo_VirtualModeFile.Text.Contains(@"/"))
                    {
                        MessageBox.Show(Properties.Resources.VirtualModeFileContainsSeparator, Properties.Resources.ConfigurationProblemCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        coBo_VirtualModeFile.Focus();
                        return;
                    }

                    // check file name validity
                    FileInfo fi = new FileInfo(coBo_VirtualModeFile.Text);
                }
                catch (Exception fileHandlingExc)
                {
                    if ((fileHandlingExc is System.ArgumentException) || (fileHandlingExc is System.NotSupportedException) || (fileHandlingExc is System.IO.PathTooLongException))
                    {
                        MessageBox.Show(Properties.Resources.VirtualModeFileInvalid, Properties.Resources.ConfigurationProblemCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        coBo_VirtualModeFile.Focus();
                        return;
                    }
                }

                // show warning if file to be written to already exists
                if (m_VirtualFileList.Contains(new VirtualFile(coBo_VirtualModeFile.Text)) && m_VirtualFileList.IndexOf(new VirtualFile(coBo_VirtualModeFile.Text)) != m_VirtualFileNotAvailable)
                {
                    if (MessageBox.Show(this, Properties.Resources.VirtualModeFileExists, Properties.Resources.ConfigurationProblemCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                    {
                        coBo_VirtualModeFile.Focus();
                        return;
                    }
                }
            }

            // show warning if something unsaved
            if (m_DialogState != VanquishUtilities.DialogState.ConfigurationModified) // if something unsaved, don't exit from config
            {
                String messageBoxText;
                switch (m_DialogState)
                {
                    case VanquishUtilities.DialogState.VirtualFileListEmpty:
                        messageBoxText = Properties.Resources.VirtualFileListEmpty;
                        break;
                    case VanquishUtilities.DialogState.ListCaptureThreadFailed:
                        messageBoxText = Properties.Resources.VirtualFileListError;
                        break;
                    case VanquishUtilities.DialogState.VirtualFileNotAvailable:
                        messageBoxText = Properties.Resources.VirtualFileNoLongerAvailable;
                        break;
                    case VanquishUtilities.DialogState.Busy:
                        messageBoxText = Properties.Resources.ThreadsRunning;
                        break;
                    case VanquishUtilities.DialogState.NoUSBWarning:
                        messageBoxText = Properties.Resources.ModuleAddressEmpty;
                        break;
                    case VanquishUtilities.DialogState.FirmwareDownloadError:
                        messageBoxText = Properties.Resources.FirmwareDownload;
                        break;
                    default:
                        messageBoxText = Properties.Resources.UndefinedConfigurationState;
                        break;
                }
                MessageBox.Show(messageBoxText, Properties.Resources.ConfigurationProblemCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // dialog is done without any unsaved change, commit it
            DialogResult = DialogResult.OK;


            // get the old config version of config file and update it.
            XmlNode oldConfigVersion = m_ConfigurationParser.GetDriverParameterNode("Default Config");
            // "Default Config" is set to false on every committed save when that node exists.
            if (oldConfigVersion != null)
            {
                oldConfigVersion.InnerText = VWDConfigurationParser._FalseValue;
            }

            // set model type in a 2nd location
            XmlNode modelTypeNode = m_ConfigurationParser.GetDeviceParameterNode(VWDConfigurationParser._MainDeviceName, VWDConfigurationParser._ModelTypeName);
            if (modelTypeNode != null)
            {
                // RefreshModelTypeParams changes only the property. This write is what stores a
                // model type chosen through the device type box.
                modelTypeNode.InnerText = this.ModelType;
            }

            // Fetch settings from tab pages of config dialog
            FetchGeneralTabPage();
            FetchDetectorTabPage();
            FetchOtherTabPages();

            Close();
        }

        #endregion Commit Button Press
        #region Cancel Button Press

        private void bu_Cancel_Click(object sender, EventArgs e)
        {
            // Cancel writes nothing more. Nodes already changed by OnNewUSBConnection, the device
            // type handler or RefreshUVLampCheckBoxForceOn stay changed in the parser.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        #endregion Cancel Button Press
        #region IFirmwareCtrlCallback Members

        /// <summary>
        /// Callback for the firmware control, which relays requests through the host channel.
        /// Without a channel, the control receives an empty reply.
        /// </summary>
        public void SendReceive(string inStr, out string outStr)
        {
            if (m_SendReceive != null)
            {
                m_SendReceive.SendReceive(inStr, out outStr);
            }
            else
            { // no callback to host object to request information
                outStr = string.Empty;
            }
        }

        public bool CanUpgradeFirmware
        {
            get
            {
                // True only while the selected connection equals the address loaded from the
                // configuration. For example, loaded "A" with selected "A" gives true, while
                // choosing "B" or having an empty loaded address gives false.
                return !String.IsNullOrEmpty(m_ModuleAddress) && m_ModuleAddress.Equals(usbConfigControl.ConnectInfo);
            }
        }

        public void UpdateDialogState(VanquishUtilities.DialogState newState)
        {
            // Lets the firmware control set the state, for example to FirmwareDownloadError, which
            // bu_OK_Click then reports instead of committing.
            m_DialogState = newState;
        }

        public void UpdateDialogResult(DialogResult newRes)
        {
            // Setting DialogResult on the modal form ends ShowDialog with that result, so the
            // firmware control can close the dialog.
            DialogResult = newRes;
        }

        #endregion
    }
}
