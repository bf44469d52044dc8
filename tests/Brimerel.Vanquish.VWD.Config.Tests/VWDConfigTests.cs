/*
 * Checks the VWD configuration plug-in in three ways: its XML configuration round trip, the
 * descriptors and report it derives from the shared sample Configuration, and its dialog when
 * driven through Run with a ConfigExchange. Every test builds its own plug-in from that text,
 * sometimes after string replacements, so no plug-in state carries over between tests. Dialog
 * tests pass Run a callback that works controls and private members by name through Get and Call.
 * Afterwards Xml and Param read back what the dialog wrote. xUnit makes a new class instance per
 * test, so m_Folder and m_Messages also belong to one test only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Brimerel.Vanquish.Utils;
using Brimerel.Vanquish.Utils.Controls;
using DriverHost;
using Mivotor.Chromeleon.DDK;
using Xunit;
using static Brimerel.Vanquish.VWD.Config.Tests.DialogDriver;

namespace Brimerel.Vanquish.VWD.Config.Tests
{
    public class VWDConfigTests : IDisposable
    {
        /// <summary>
        /// Holds the instrument folder for this test; Dispose deletes it recursively.
        /// </summary>
        private readonly string m_Folder = InstrumentFolder();
        /// <summary>
        /// Collects the messages the dialog runs report; assertions join them into their failure
        /// text, so a refused OK shows its reason.
        /// </summary>
        private readonly List<string> m_Messages = new List<string>();

        public void Dispose() { Directory.Delete(m_Folder, true); }

        private static VanquishVWD_Config Plugin(string configuration = Configuration)
        {
            VanquishVWD_Config plugin = new VanquishVWD_Config();
            plugin.Configuration = configuration;
            return plugin;
        }

        /// <summary>
        /// The debug flag decides whether the dialog shows its debug page: six tabs with it, five
        /// without. The instrument built over this test's folder answers the dialog's queries, such
        /// as the virtual-file list, the firmware files and the settings taken on a new connection.
        /// </summary>
        private IConfigDriverExchange Exchange(bool debug = false) { return new ConfigExchange(debug, new StandInInstrument(m_Folder, null)); }

        /// <summary>
        /// Reparses the plug-in's current text so assertions can use XPath. Its OuterXml is the
        /// serialized form, and the round-trip test expects the plug-in to return exactly that
        /// form.
        /// </summary>
        private static XmlDocument Xml(IConfigurationPlugin plugin)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(plugin.Configuration);
            return doc;
        }

        /// <summary>
        /// SelectSingleNode gives null when no Parameter matches, so a missing parameter fails with
        /// NullReferenceException rather than an assertion message.
        /// </summary>
        private static string Param(XmlDocument doc, string path, string name)
        {
            return doc.SelectSingleNode(path + "/Parameter[@Name='" + name + "']").InnerText;
        }

        private const string Main = "/Configuration/Devices/Device[@Type='MainDevice']";

        [Fact]
        public void TheHostFindsThePluginByDriverIdAndTheConfigurationRoundTrips()
        {
            IConfigurationPlugin plugin = ConfigurationHost.Load(typeof(VanquishVWD_Config).Assembly.Location, "Brimerel.Vanquish.VWD");
            plugin.Configuration = Configuration;
            Assert.Equal(Xml(Plugin()).OuterXml, plugin.Configuration);

            // Malformed text must throw XmlException and leave the previous configuration in
            // place, which the next line checks.
            Assert.Throws<XmlException>(() => plugin.Configuration = "<Configuration>");
            Assert.Equal(Xml(Plugin()).OuterXml, plugin.Configuration);
        }

        [Fact]
        public void DescriptorsGiveTheUsbAddressAndSubtype()
        {
            VanquishVWD_Config plugin = Plugin();
            Assert.Equal("USB-1", plugin.ConnectInfo);
            Assert.Equal("VF-D40-A", plugin.InstrumentInfo(new InstrumentID(1)));
            // With the Subtype parameter renamed, InstrumentInfo returns an empty string rather
            // than throwing.
            Assert.Equal(string.Empty, Plugin(Configuration.Replace("Name='Subtype'", "Name='Other'")).InstrumentInfo(new InstrumentID(1)));
        }

        [Fact]
        public void TheReportListsGeneralDetectorAndEnabledVisibleChannels()
        {
            string report = Plugin().ConfigurationReport;
            // Splitting with RemoveEmptyEntries and trimming each line makes the comparison ignore
            // blank lines and indentation; only the order and text of the lines count.
            string[] lines = report.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()).ToArray();
            // Only one signal, one relay and one input are expected, although the dialog lists
            // hold second entries (enabled in the OK test). Disabled entries are therefore left
            // out of the report.
            Assert.Equal(new[]
            {
                "MainDevice Name: VWD", "Virtual mode: off", "USB Address: USB-1",
                "Used Detector:", "Type:VF-D40-A", "UV-Lamp: Installed", "VIS-Lamp: Not Installed", "DAC-Board: Not Installed",
                "Used Signals:", "UV_1", "Type:UV", "Unit:", "Factor1: 1",
                "Used Relays:", "Relay_1", "Used Inputs:", "Input_1",
            }, lines);
        }

        [Theory]
        [InlineData("<Parameter Name='DemoModeState'>read</Parameter>", "<Parameter Name='Address'>USB-1</Parameter>")]
        [InlineData("<Parameter Name='DemoModeState'>off</Parameter>", "<Parameter Name='Address'></Parameter>")]
        public void TheReportShowsVirtualModeWithoutAnAddress(string mode, string address)
        {
            string report = Plugin(Configuration.Replace("<Parameter Name='DemoModeState'>off</Parameter>", mode)
                .Replace("<Parameter Name='Address'>USB-1</Parameter>", address)).ConfigurationReport;
            // Two routes are tested: read mode with an address still set, and off with an empty
            // address. Contains is case-sensitive, and this text differs in case from the "Virtual
            // mode: off" line.
            Assert.Contains("Virtual Mode: On", report);
            Assert.DoesNotContain("USB Address", report);
        }

        [Fact]
        public void AMissingModelTypeMeansTheMultiChannelSignalsInReportAndDialog()
        {
            string configuration = Configuration.Replace("<Parameter Name='ModelType'>1</Parameter>", "");
            Assert.Contains("UV_1", Plugin(configuration).ConfigurationReport);

            VanquishVWD_Config dialog = Plugin(configuration);
            // ModelType is cleared on the dialog before the private ReFillSignalsTabPage is called
            // by name. The signal names are then read from the private m_SignalList.
            dialog.ModelType = string.Empty;
            Call(dialog, "ReFillSignalsTabPage");
            Assert.Equal(new[] { "UV_1", "UV_2" }, Get<System.ComponentModel.BindingList<PropertyRepository>>(dialog, "m_SignalList").Select(r => r.FindProperty("Name").Value));
        }

        [Fact]
        public void OkWritesTheDialogsSettingsIntoTheConfiguration()
        {
            VanquishVWD_Config dialog = Plugin();
            bool ok = Run(dialog, Exchange(debug: true), m_Messages, d =>
            {
                Assert.Equal(6, Get<TabControl>(d, "taCo_ConfigOptions").TabCount);
                Get<RadioButton>(d, "raBu_VirtualModeWrite").Checked = true;
                Get<ComboBox>(d, "coBo_VirtualModeFile").Text = "new.vvwd";
                Get<TextBox>(d, "teBo_MainDeviceName").Text = "Det";
                Get<CheckBox>(d, "chBo_VISLamp").Checked = true;
                Get<RadioButton>(d, "radioButtonDACBoard").Checked = true;
                var signals = Get<System.ComponentModel.BindingList<PropertyRepository>>(d, "m_SignalList");
                // The lists are zero-based and XPath is one-based: signals[1] is checked as
                // Channel[2] and relay [1] as Relay[2].
                signals[1].FindProperty("Enabled").Value = true;
                signals[0].FindProperty("Factor").Value = 3.5;
                Get<System.ComponentModel.BindingList<PropertyRepository>>(d, "m_RelayList")[1].FindProperty("Enabled").Value = true;
                Get<System.ComponentModel.BindingList<PropertyRepository>>(d, "m_InputList")[0].FindProperty("Name").Value = "In_A";
                // The assertion on Channel[4] expects debug channel 0 to be stored as the fourth
                // Channel element.
                Get<DebugControls>(d, "debugControls").SetChannelEnabled(0, true);
            });
            Assert.True(ok, string.Join("|", m_Messages));
            XmlDocument doc = Xml(dialog);
            Assert.Equal("write", Param(doc, "/Configuration/Driver", "DemoModeState"));
            Assert.Equal("new.vvwd", Param(doc, "/Configuration/Driver", "DemoFile"));
            Assert.Equal("false", Param(doc, "/Configuration/Driver", "Default Config"));
            Assert.Equal("Det", Param(doc, Main, "Device Name"));
            Assert.Equal("true", Param(doc, Main, "VISLamp"));
            Assert.Equal("true", Param(doc, Main, "DACBoard"));
            Assert.Equal("true", Param(doc, "/Configuration/Channels/Channel[2]", "Enabled"));
            Assert.Equal("3.5", Param(doc, "/Configuration/Channels/Channel[1]", "Factor"));
            Assert.Equal("true", Param(doc, "/Configuration/Relays/Relay[2]", "Enabled"));
            Assert.Equal("In_A", Param(doc, "/Configuration/Inputs/Input", "Name"));
            Assert.Equal("true", Param(doc, "/Configuration/Channels/Channel[4]", "Enabled"));
        }

        [Fact]
        public void WithoutDebugModeTheDebugPageIsLeftOutAndCancelKeepsTheConfiguration()
        {
            VanquishVWD_Config dialog = Plugin();
            string before = dialog.Configuration;
            int tabs = 0;
            bool ok = Run(dialog, Exchange(), m_Messages, d =>
            {
                tabs = Get<TabControl>(d, "taCo_ConfigOptions").TabCount;
                // Cancel ends the dialog, so Run returns false and Configuration must equal the
                // string captured before it ran.
                Get<Button>(d, "bu_Cancel").PerformClick();
            });
            Assert.False(ok);
            Assert.Equal(5, tabs);
            Assert.Equal(before, dialog.Configuration);
        }

        [Theory]
        [InlineData("", false)]
        [InlineData("2UV", false)]
        [InlineData("TwelveChars1", false)]
        [InlineData("Relay_1", false)]
        [InlineData("VWD_Service", false)]
        [InlineData("Relay_2", true)]
        [InlineData("Detector_1", true)]
        public void DeviceNamesAreCheckedForFormLengthAndDuplicates(string name, bool valid)
        {
            VanquishVWD_Config dialog = Plugin();
            bool? main = null;
            // ValidateMainDeviceName is private and is called by name with a null second argument.
            // If Run never invokes the callback, main stays null and the assertion fails.
            Run(dialog, Exchange(), m_Messages, d => main = (bool)Call(d, "ValidateMainDeviceName", name, null));
            // Valid names must also have at most 11 characters: "TwelveChars1" has 12,
            // "Detector_1" has 10.
            Assert.Equal(valid && name.Length <= 11, main);
        }

        [Fact]
        public void AnEmptyTakenOrSubDeviceNameTypedIntoAGridIsRefusedWithAReadableMessage()
        {
            List<string> errors = new List<string>();
            Run(Plugin(), Exchange(), m_Messages, d =>
            {
                // Each pair names a grid and the text typed into it: an empty name for signals,
                // the signal name UV_1 for relays, and the sub device name VWD_Service for inputs.
                foreach (string[] edit in new[] { new[] { "daGrVi_Signals", "" }, new[] { "daGrVi_Relays", "UV_1" }, new[] { "daGrVi_Inputs", "VWD_Service" } })
                {
                    DataGridView grid = Get<DataGridView>(d, edit[0]);
                    // The cast throws InvalidCastException unless each grid sits directly on a
                    // TabPage.
                    Get<TabControl>(d, "taCo_ConfigOptions").SelectedTab = (TabPage)grid.Parent;
                    grid.CurrentCell = grid[0, 0];
                    grid.BeginEdit(true);
                    grid.EditingControl.Text = edit[1];
                    // Moving the current cell to column 1 ends the edit of column 0 and runs its
                    // validation, which leaves the refusal in the row's ErrorText.
                    grid.CurrentCell = grid[1, 0];
                    errors.Add(grid.Rows[0].ErrorText);
                    // Dropping the refused text keeps the lists unchanged for the next grid.
                    grid.CancelEdit();
                }
            });
            Assert.Equal(new[] { "Device Name is empty", "Device name: the Plot/Signal name is used by another device",
                "Device name: the Sub device name is used by another device" }, errors);
        }

        [Fact]
        public void OnlyVersionTwoConfigurationsOpenTheDialog()
        {
            // The replacement changes every parameter whose text is exactly 2. Versions 1 and 3
            // are both refused, but only the message for version 1 is checked.
            Assert.False(Run(Plugin(Configuration.Replace(">2</Parameter>", ">1</Parameter>")), Exchange(), m_Messages));
            Assert.Contains(m_Messages, m => m.Contains("Version is 1"));
            Assert.False(Run(Plugin(Configuration.Replace(">2</Parameter>", ">3</Parameter>")), Exchange(), m_Messages));
        }

        [Fact]
        public void ANewConnectionTakesTheInstrumentsConfiguration()
        {
            VanquishVWD_Config dialog = Plugin();
            // Connecting to USB-2 makes the dialog take that instrument's subtype, model type and
            // lamp and board flags in place of the sample's VF-D40-A with only the UV lamp.
            bool ok = Run(dialog, Exchange(), m_Messages, d => Get<USBConfigControl>(d, "usbConfigControl").Connect("USB-2"));
            Assert.True(ok, string.Join("|", m_Messages));
            XmlDocument doc = Xml(dialog);
            Assert.Equal("USB-2", Param(doc, "/Configuration/Communication", "Address"));
            Assert.Equal("VC-D40-A", Param(doc, Main, "Subtype"));
            Assert.Equal("0", Param(doc, Main, "ModelType"));
            Assert.Equal("false", Param(doc, Main, "UVLamp"));
            Assert.Equal("true", Param(doc, Main, "VISLamp"));
            Assert.Equal("true", Param(doc, Main, "DACBoard"));
        }

        [Fact]
        public void TheVirtualModeFileListComesFromTheInstrument()
        {
            // ">off<" is replaced wherever it occurs. The file list shows the instrument's files
            // and then the configured gone.vvwd, and OK is refused because that file is no longer
            // available.
            VanquishVWD_Config dialog = Plugin(Configuration.Replace(">demo.vvwd<", ">gone.vvwd<").Replace(">off<", ">read<"));
            List<string> files = null;
            bool ok = Run(dialog, Exchange(), m_Messages, d => files = Get<ComboBox>(d, "coBo_VirtualModeFile").Items.Cast<VirtualFile>().Select(f => f.Name).ToList());
            Assert.Equal(new[] { "demo.vvwd", "other.vvwd", "gone.vvwd" }, files);
            Assert.False(ok);
            Assert.Contains(m_Messages, m => m.Contains("is no longer available"));
        }

        [Fact]
        public void OkAfterAFailedFileListWarnsInsteadOfThrowing()
        {
            VanquishVWD_Config dialog = Plugin(Configuration.Replace(">off<", ">write<"));
            // The file list can't be fetched through BrokenExchange, so OK in write mode must end
            // with a warning message and a false result, with no exception escaping Run.
            bool ok = Run(dialog, new BrokenExchange(), m_Messages, d => Get<ComboBox>(d, "coBo_VirtualModeFile").Text = "run.vvwd");
            Assert.False(ok);
            Assert.Contains(m_Messages, m => m.Contains("Driver could not return a virtual file list"));
        }

        [Fact]
        public void FirmwareGoesToTheInstrumentOnlyOverTheConfiguredConnection()
        {
            VanquishVWD_Config dialog = Plugin();
            bool? first = null, second = null;
            VanquishUtilities.DialogState state = VanquishUtilities.DialogState.Undefined;
            Run(dialog, Exchange(), m_Messages, d =>
            {
                DownloadFirmwareCtrl firmware = Get<DownloadFirmwareCtrl>(d, "downloadFirmwareCtrl");
                Assert.Equal(new[] { "vwd.fw" }, firmware.Files);
                first = firmware.Download();
                // The state is read right after the first download, which is expected to mark the
                // configuration as modified.
                state = Get<VanquishUtilities.DialogState>(d, "m_DialogState");
                Get<USBConfigControl>(d, "usbConfigControl").Connect("USB-2");
                // USB-2 is not the configured USB-1 connection, so this download is expected to
                // return false.
                second = firmware.Download();
            });
            Assert.True(first);
            Assert.Equal(VanquishUtilities.DialogState.ConfigurationModified, state);
            Assert.False(second);
        }

        [Fact]
        public void HelpOpensTheTopicOfTheCurrentPage()
        {
            Run(Plugin(), Exchange(), m_Messages, d =>
            {
                // Index 2 is the signals page; HelpManager.LastTopic records the topic the Help
                // button opened.
                Get<TabControl>(d, "taCo_ConfigOptions").SelectedIndex = 2;
                Get<Button>(d, "bu_Help").PerformClick();
            });
            Assert.Equal(HelpTopics.TopicId._vanquishVWD_Config_Signals, HelpManager.LastTopic);
        }
    }
}
