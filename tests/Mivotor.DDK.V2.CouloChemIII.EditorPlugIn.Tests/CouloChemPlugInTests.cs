/*
 * Tests the electrochemical detector plug-in in its constant and pulse modes. Open builds a
 * session from a description that can be edited as an XDocument. It marks the method as a
 * device-view session outside the wizard and stores the given time table steps. The session is
 * kept in m_Session, which Method and StepOf read, so they refer to the session assigned last.
 * DetectorConfiguration is tested on its own from a loaded description. The other tests drive the
 * Channels, Timing and Cleaning pages and check the printed method, the constraint errors on
 * steps, and page validation, which differs between navigation and acceptance.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Xunit;

namespace Mivotor.DDK.V2.CouloChemIII.EditorPlugIn.Tests
{
    /// <summary>The electrochemical detector plug-in joined to the host as the example host does, with the shipped
    /// device descriptions: constant mode (ECD_1, ECD_2, guard cell, temperature control, two relays, Analog_In) and
    /// pulse mode (ECD_1 pulsed, ECD_2 disabled).</summary>
    public class CouloChemPlugInTests
    {
        private const string Constant = "CouloChem.constant.device.xml";
        private const string Pulse = "CouloChem.pulse.device.xml";
        /// <summary>
        /// Assigned by Open and by one test that builds its session by hand.
        /// </summary>
        private MethodEditorSession m_Session;

        /// <param name="edit">Changes the device description before it is read.</param>
        /// <param name="timeTable">Steps the method holds before it is opened: (minutes, symbol path, value).</param>
        private MethodEditorSession Open(string file, EditMode mode = EditMode.Wizard, Action<XDocument> edit = null, params Tuple<double, string, string>[] timeTable)
        {
            // The assignment inside the return keeps the field and the returned session the same
            // object.
            return m_Session = EditorPlugInHost.Open(typeof(PlugIn).Assembly, file, mode, edit, session =>
            {
                // As the example host: a device view (Edit mode) is a device-view session.
                session.Method.IsDeviceViewSessionOpen = mode != EditMode.Wizard;
                // Each tuple is stored at its minute with its value text under the full symbol
                // path, for example (1, ECD.ECD_2.Potential, 0.3).
                foreach (var entry in timeTable) session.Store(entry.Item1, entry.Item2, entry.Item3);
            });
        }

        private static Tuple<double, string, string> At(double minutes, string path, string value) { return Tuple.Create(minutes, path, value); }

        private static void Edit(XDocument doc, string name, string attribute, string value)
        {
            // Any element with a matching name attribute is found, not only properties; Single
            // throws if the name occurs zero or several times, and a missing attribute is added.
            doc.Descendants().Single(e => (string)e.Attribute("name") == name).SetAttributeValue(attribute, value);
        }

        private static void Remove(XDocument doc, string name)
        {
            doc.Descendants().Single(e => (string)e.Attribute("name") == name).Remove();
        }

        /// <summary>
        /// Describe runs anew on each read, so each use sees the method as it is at that moment.
        /// </summary>
        private string Method { get { return m_Session.Method.Describe(); } }

        private IPropertyStep StepOf(string path, SeparationMethodStage? stage = null)
        {
            // With no stage all steps of the method are searched; with a stage, only that stage's
            // time steps.
            var steps = stage.HasValue ? m_Session.Method.Stages.GetStage(stage.Value).TimeSteps.SelectMany(t => t.SymbolSteps) : m_Session.Method.AllSteps();
            // Single throws if the path has no property step or has several, for example the same
            // symbol stored at two times.
            return steps.OfType<IPropertyStep>().Single(s => s.Symbol.Path == path);
        }

        private static DetectorConfiguration Configuration(string file, Action<XDocument> edit = null)
        {
            // The configuration is built from the ECD child of the loaded description, with no
            // session.
            return new DetectorConfiguration(EditorPlugInHost.Description(file, edit).Child("ECD"));
        }

        [Fact]
        public void InitializeRegistersTheChannelsAndAddsThePagesOfTheMode()
        {
            // In constant mode the Timing page is part of the device view only, not the wizard.
            Open(Constant);
            Assert.Equal(new[] { "Channels", "Cleaning" }, m_Session.WizardPages.Select(p => p.Caption));
            Assert.Equal(new[] { "Channels", "Timing", "Cleaning" }, m_Session.DeviceViews.Single().Value.Pages.Select(p => p.Caption));
            var detector = m_Session.System.DataAcquisition.Detectors.Single();
            Assert.Equal(new[] { "ECD_1", "ECD_2" }, detector.Channels.Select(c => c.Name));
            // ECD_1 starts activated and ECD_2 does not, while Analog_In is registered as a
            // separate acquisition channel.
            Assert.Equal(new[] { true, false }, detector.Channels.Select(c => c.InitiallyActivated));
            Assert.Equal(new[] { "Analog_In" }, m_Session.System.DataAcquisition.Channels.Select(c => c.Name));

            // Pulse mode: ECD_2 is disabled (below ReadOnly) and is skipped; no cleaning page.
            Open(Pulse);
            Assert.Equal(new[] { "Channels" }, m_Session.WizardPages.Select(p => p.Caption));
            Assert.Equal(new[] { "Channels", "Timing" }, m_Session.DeviceViews.Single().Value.Pages.Select(p => p.Caption));
            Assert.Equal(new[] { "ECD_1" }, m_Session.System.DataAcquisition.Detectors.Single().Channels.Select(c => c.Name));
            Assert.Empty(m_Session.System.DataAcquisition.Channels);
        }

        [Fact]
        public void DetectorConfigurationReadsTheFeaturesOfTheDevice()
        {
            var constant = Configuration(Constant);
            Assert.False(constant.PulseMode);
            Assert.True(constant.DualCellAvailable && constant.GuardCellAvailable && constant.TempControlAvailable && constant.HasRelayDevices);
            // The constant grid lists these three properties in this order, and DisplayName
            // returns null for E1_Potential, which it does not list.
            Assert.Equal(new[] { "Potential", "FilterConstant", "GainRange" }, constant.PropertiesInGrid.Select(c => c.PropertyName));
            Assert.Equal("Filter constant (s)", constant.DisplayName("FilterConstant"));
            Assert.Null(constant.DisplayName("E1_Potential"));
            // These rates are what the Channels page offers after its blank entry.
            Assert.Equal(new double[] { 2, 5, 10, 20, 30, 60 }, constant.DataCollectionRateValues);

            var pulse = Configuration(Pulse);
            Assert.True(pulse.PulseMode);
            Assert.Equal(11, pulse.PropertiesInGrid.Count);
            Assert.Equal("E1 Pulse width (s)", pulse.DisplayName("E1_PulseWidth"));
            // One readable ECD channel, no SecondCell, guard cell not installed, no relays.
            Assert.False(pulse.DualCellAvailable || pulse.GuardCellAvailable || pulse.HasRelayDevices);
            Assert.True(pulse.TempControlAvailable);
        }

        [Fact]
        public void FeaturesNeedTheirSymbolsAndEnoughReadableChannelsAndRelays()
        {
            // Dual cell needs two readable ECD channels, relays one readable relay device.
            var config = Configuration(Constant, doc => { Edit(doc, "ECD_2", "auditLevel", "Disabled"); Remove(doc, "Relay_2"); });
            // With ECD_2 disabled only one readable ECD channel is left, too few for a dual cell,
            // while Relay_1 alone still counts as a relay device.
            Assert.False(config.DualCellAvailable);
            Assert.True(config.HasRelayDevices);
            // Each feature goes off with its own symbol: SecondCell and TempCtrl are removed, and
            // the guard cell is set to NotInstalled.
            config = Configuration(Constant, doc => { Remove(doc, "SecondCell"); Remove(doc, "TempCtrl"); Edit(doc, "GuardCell", "value", "NotInstalled"); });
            Assert.False(config.DualCellAvailable || config.TempControlAvailable || config.GuardCellAvailable);
            // A relay device needs both Duration and State.
            config = Configuration(Constant, doc => { Remove(doc, "Relay_1"); doc.Descendants().Single(e => (string)e.Attribute("name") == "Relay_2").Elements().First().Remove(); });
            Assert.False(config.HasRelayDevices);
        }

        [Fact]
        public void ChannelsPageFillsTheRatesAndSwitchesSecondCellWithChannel2()
        {
            Open(Constant);
            var page = m_Session.Enter("Channels");
            var rate = page.Get<ComboBox>("comboBoxDataCollectionRate");
            // The list starts with an empty entry ahead of the six rates, and 10 is shown on
            // entry.
            Assert.Equal(new[] { "", "2", "5", "10", "20", "30", "60" }, rate.Items.Cast<string>());
            Assert.Equal("10", rate.Text);
            Assert.True(page.Get<Control>("propertyStepTextBoxGuardPot").Visible && page.Get<Control>("propertyStepCheckBoxTempControl").Visible);
            var grid = page.Get<ChannelGridControl>("m_ChannelGrid");
            Assert.Contains("ECD.SecondCell = Off", Method);
            // Activating the second channel in the grid switches SecondCell On and adds
            // ECD_2.AcqOn at once; deactivating it switches SecondCell back Off.
            grid.ChannelsEditors[1].Activated = true;
            Assert.Contains("ECD.SecondCell = On", Method);
            Assert.Contains("ECD.ECD_2.AcqOn", Method);
            grid.ChannelsEditors[1].Activated = false;
            Assert.Contains("ECD.SecondCell = Off", Method);
        }

        [Fact]
        public void ChannelsPageAcceptsNoEmptyCellOfAnActiveChannel()
        {
            Open(Constant);
            var page = m_Session.Enter("Channels");
            var grid = page.Get<ChannelGridControl>("m_ChannelGrid");
            // Blank cells of the active first channel pass navigation but fail acceptance, and
            // with two blank cells only one message comes back, naming the filter constant.
            grid.GetSymbolValue("FilterConstant", 0).BindingValue = "";
            grid.GetSymbolValue("GainRange", 0).BindingValue = "";
            Assert.Empty(m_Session.ValidatePage(page, PageEventContext.Navigation).Errors);
            Assert.Equal(new[] { "The recommended value is Filter constant (s)." }, m_Session.ValidatePage(page, PageEventContext.Acceptance).Errors);

            // Channel 2 is off: its empty cells do not count.
            grid.GetSymbolValue("FilterConstant", 0).BindingValue = "1";
            grid.GetSymbolValue("GainRange", 0).BindingValue = "10nA";
            grid.GetSymbolValue("Potential", 1).BindingValue = "";
            Assert.Empty(m_Session.ValidatePage(page, PageEventContext.Acceptance).Errors);
        }

        [Fact]
        public void ChannelsPageFailsWhileACellKeepsARefusedText()
        {
            Open(Constant);
            var page = m_Session.Enter("Channels");
            // The inner Syncfusion grid is used to type text into a cell, so the refusal happens
            // at the cell.
            var grid = page.Get<ChannelGridControl>("m_ChannelGrid").Controls.OfType<Syncfusion.Windows.Forms.Grid.GridControl>().Single();
            grid.SetCellText(1, 5, "abc");
            // A refused text stays in the cell and fails even navigation validation, and typing a
            // number clears the error.
            Assert.Equal(new[] { "'abc' is not a number." }, m_Session.ValidatePage(page, PageEventContext.Navigation).Errors);
            grid.SetCellText(1, 5, "0.5");
            Assert.Empty(m_Session.ValidatePage(page, PageEventContext.Navigation).Errors);
        }

        [Fact]
        public void LeavingChannelsPageRemovesStepsOfSwitchedOffChannelsAndKeepsAutozeroWithTheActiveOnes()
        {
            // Edit mode opens a device-view session; ECD_2 gets a stored potential although it
            // does not start activated.
            Open(Constant, EditMode.Edit, null, At(1, "ECD.ECD_2.Potential", "0.3"), At(2, "ECD.ECD_1.Potential", "0.2"));
            var page = m_Session.Page("Channels");
            var grid = page.Get<ChannelGridControl>("m_ChannelGrid");
            // ECD_2 is activated before the page is entered, so its stored potential is still in
            // the method after entry.
            grid.ChannelsEditors[1].Activated = true;
            m_Session.Enter("Channels");
            Assert.Contains("ECD.ECD_2.Potential = 0.300", Method);
            grid.ChannelsEditors[1].Activated = false;
            // Leaving with ECD_2 switched off removes its stored step, while ECD_1's stays and one
            // Autozero step sits in the Autozero stage.
            m_Session.LeavePage(page, PageEventContext.Navigation);
            Assert.DoesNotContain("ECD.ECD_2.Potential = 0.300", Method);
            Assert.Contains("ECD.ECD_1.Potential = 0.200", Method);
            Assert.Single(m_Session.Method.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Autozero, false).SymbolSteps, s => s.Symbol.Path == "ECD.Autozero");

            // Leaving again without a change of activation keeps the single Autozero step; with no channel left active it goes.
            m_Session.EnterPage(page, PageEventContext.Navigation);
            m_Session.LeavePage(page, PageEventContext.Acceptance);
            // AllSteps is searched, so a second Autozero anywhere in the method would also fail
            // this.
            Assert.Single(m_Session.Method.AllSteps(), s => s.Symbol.Path == "ECD.Autozero");
            m_Session.EnterPage(page, PageEventContext.Navigation);
            // With no channel active, leaving removes Autozero and also ECD_1's stored potential.
            grid.ChannelsEditors[0].Activated = false;
            m_Session.LeavePage(page, PageEventContext.Navigation);
            Assert.DoesNotContain("ECD.Autozero", Method);
            Assert.DoesNotContain("ECD.ECD_1.Potential = 0.200", Method);
        }

        [Fact]
        public void PulseModePageBindsToTheOnlyChannel()
        {
            // Renaming the only channel to Cell_A shows that the page binds to that channel by its
            // name.
            Open(Pulse, EditMode.Wizard, doc => Edit(doc, "ECD_1", "name", "Cell_A"));
            var page = m_Session.Enter("Channels");
            Assert.Equal("Cell_A.E1_Potential", page.Get<PropertyStepTextBox>("m_propTBoxE1_Potential").SymbolPath);
            Assert.Equal("Cell_A.FilterConstantPulse", page.Get<PropertyStepComboBox>("m_propCBoxFilter").SymbolPath);
            page.Get<TextBox>("m_propTBoxE3_Potential").Text = "0.5";
            // The typed value is written at once, with three decimals and the unit V.
            Assert.Contains("ECD.Cell_A.E3_Potential = 0.500 V", Method);
            // With one channel the temperature panel is shown and the acquisition box can be
            // switched.
            Assert.True(page.Get<Control>("m_panelTemperature").Visible && page.Get<CheckBox>("m_chkboxDetectorActive").Enabled);

            // With two channels nothing is rebound and acquisition cannot be switched on here.
            Open(Pulse, EditMode.Wizard, doc => Edit(doc, "ECD_2", "auditLevel", "Information"));
            page = m_Session.Enter("Channels");
            Assert.Equal("ECD_1.E1_Potential", page.Get<PropertyStepTextBox>("m_propTBoxE1_Potential").SymbolPath);
            // Both Checked and Enabled must be false; the OR fails if either one is true.
            Assert.False(page.Get<CheckBox>("m_chkboxDetectorActive").Checked || page.Get<CheckBox>("m_chkboxDetectorActive").Enabled);
        }

        [Fact]
        public void PulseModeAcquisitionSwitchesAutozeroAndTheChannelsTimeTableSteps()
        {
            Open(Pulse, EditMode.Edit, null, At(1, "ECD.ECD_1.E2_Potential", "0.6"));
            var page = m_Session.Enter("Channels");
            var active = page.Get<CheckBox>("m_chkboxDetectorActive");
            Assert.True(active.Checked);
            // The stored E2 potential at 1 minute stays while acquisition is on.
            Assert.Contains("ECD.ECD_1.E2_Potential = 0.600", Method);
            m_Session.LeavePage(page, PageEventContext.Navigation);
            // The printed line holding ECD.Autozero also names Preset.
            Assert.Contains("Preset", Method.Split('\n').Single(l => l.Contains("ECD.Autozero")));

            m_Session.EnterPage(page, PageEventContext.Navigation);
            // Unchecking removes AcqOn at once, while Autozero and the stored potential go only
            // when the page is left with Ok.
            active.Checked = false;
            Assert.DoesNotContain("ECD.ECD_1.AcqOn", Method);
            m_Session.LeavePage(page, PageEventContext.Ok);
            Assert.DoesNotContain("ECD.Autozero", Method);
            Assert.DoesNotContain("ECD.ECD_1.E2_Potential = 0.600", Method);

            m_Session.EnterPage(page, PageEventContext.Navigation);
            // Checking again and leaving with Ok brings back Autozero and AcqOn; the E2 potential
            // removed before is not asserted again.
            active.Checked = true;
            m_Session.LeavePage(page, PageEventContext.Ok);
            Assert.Contains("ECD.Autozero", Method);
            Assert.Contains("ECD.ECD_1.AcqOn", Method);
        }

        [Fact]
        public void PulseModePageWithSeveralChannelsKeepsTheStepsOfTheActiveFirstChannelOnOk()
        {
            // Two pulsed channels; the method switches ECD_1 on and holds its autozero and a time table step.
            m_Session = EditorPlugInHost.Open(typeof(PlugIn).Assembly, Pulse, EditMode.Edit, doc => Edit(doc, "ECD_2", "auditLevel", "Information"), session =>
            {
                // The session is built by hand because Autozero and AcqOn must already sit in the
                // Preset and time table stages when the page is entered.
                session.Method.IsDeviceViewSessionOpen = true;
                session.Method.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Preset, true).SymbolSteps
                    .Add(session.Method.CreateStep(session.SymbolTable.Child("ECD.Autozero"), null));
                session.Method.Stages.GetStage(SeparationMethodStage.TimeTable, true).TimeSteps.GetOrCreateTimeStep(MethodTime.Zero).SymbolSteps
                    .Add(session.Method.CreateStep(session.SymbolTable.Child("ECD.ECD_1.AcqOn"), null));
                session.Store(1, "ECD.ECD_1.E2_Potential", "0.6");
            });
            var page = m_Session.Enter("Channels");
            // Entering and leaving with Ok without touching anything keeps those steps.
            m_Session.LeavePage(page, PageEventContext.Ok);
            Assert.Contains("ECD.Autozero", Method);
            Assert.Contains("ECD.ECD_1.E2_Potential = 0.600", Method);
        }

        [Fact]
        public void PulseModePageChecksPulseWidthAgainstDelayAndWantsBothOrNone()
        {
            Open(Pulse);
            var page = m_Session.Enter("Channels");
            var width = page.Get<TextBox>("m_propTBoxE1_PulseWidth");
            var delay = page.Get<TextBox>("m_propTBoxAcqDelay");
            width.Text = "9.9";
            // The message sits on the AcquisitionDelay step while the width step also carries an
            // error, so both sides of the pair are marked.
            Assert.Equal("Please choose an E1 pulse width at least 5 s larger than the acquisition delay.", StepOf("ECD.ECD_1.AcquisitionDelay").SymbolValue.ConstraintError.Message);
            Assert.True(StepOf("ECD.ECD_1.E1_PulseWidth").SymbolValue.ConstraintError.HasError);
            width.Text = "10";
            Assert.False(StepOf("ECD.ECD_1.E1_PulseWidth").SymbolValue.ConstraintError.HasError || StepOf("ECD.ECD_1.AcquisitionDelay").SymbolValue.ConstraintError.HasError);

            // A blank width passes navigation but fails Ok, and once both are blank Ok passes, so
            // width and delay must be filled together or left empty together.
            width.Text = "";
            Assert.Empty(m_Session.ValidatePage(page, PageEventContext.Navigation).Errors);
            Assert.Equal(new[] { "The recommended value is E1 Pulse width (s)." }, m_Session.ValidatePage(page, PageEventContext.Ok).Errors);
            delay.Text = "";
            Assert.Empty(m_Session.ValidatePage(page, PageEventContext.Ok).Errors);
            width.Text = "10";
            Assert.Equal(new[] { "The recommended value is Acquisition delay (s)." }, m_Session.ValidatePage(page, PageEventContext.Ok).Errors);
            // Switching the detector off drops the requirement for both fields.
            page.Get<CheckBox>("m_chkboxDetectorActive").Checked = false;
            Assert.Empty(m_Session.ValidatePage(page, PageEventContext.Ok).Errors);
        }

        [Fact]
        public void PulseModeConstraintWantsTheFirstPulseAtLeast5Longer()
        {
            // Against 5, a value of 10 is exactly 5 larger and passes while 9.9 fails, so the
            // limit itself is allowed.
            Assert.True(PulseModeConstraintChecker.AcquisitionDelayConstraint(10, 5));
            Assert.False(PulseModeConstraintChecker.AcquisitionDelayConstraint(9.9, 5));
        }

        [Fact]
        public void TimetableChecksEachPulseRowWithTheLatestEarlierPartner()
        {
            Open(Pulse, EditMode.Edit, null, At(0.5, "ECD.ECD_1.AcquisitionDelay", "5"), At(1, "ECD.ECD_1.E1_PulseWidth", "9.9"));
            var page = m_Session.Enter("Timing");
            // Pulse mode has one channel, so the Timing page hides the channel column, and
            // constant mode shows it.
            Assert.False(((TimetablePage)page.Control).ShowChannelColumn);
            var delay = StepOf("ECD.ECD_1.AcquisitionDelay", SeparationMethodStage.TimeTable).SymbolValue;
            var width = StepOf("ECD.ECD_1.E1_PulseWidth", SeparationMethodStage.TimeTable).SymbolValue;
            // The width stored at 1 minute is checked against the delay at 0.5 minutes, the latest
            // earlier row, and both rows are marked.
            Assert.True(delay.ConstraintError.HasError && width.ConstraintError.HasError);
            width.BindingValue = "10";
            // The constraints are checked again on re-entry, after the width becomes 10.
            m_Session.EnterPage(page, PageEventContext.Navigation);
            Assert.False(delay.ConstraintError.HasError || width.ConstraintError.HasError);

            Open(Constant, EditMode.Edit);
            Assert.True(((TimetablePage)m_Session.Enter("Timing").Control).ShowChannelColumn);
        }

        [Fact]
        public void APulseWidthTypedTooCloseToTheAcquisitionDelayMarksItsRow()
        {
            // Both steps are stored at 1.5 minutes, so the width is checked against a delay of 5
            // in the same row.
            Open(Pulse, EditMode.Edit, null, At(1.5, "ECD.ECD_1.E1_PulseWidth", "20"), At(1.5, "ECD.ECD_1.AcquisitionDelay", "5"));
            var grid = m_Session.Enter("Timing").Get<ChannelTimeGridControl>("m_ChannelTimeGrid");
            // Time, channel, E1 potential, E1 pulse width.
            grid.Controls.OfType<Syncfusion.Windows.Forms.Grid.GridControl>().Single().SetCellText(1, 4, "8");
            // Typing 8 puts the width only 3 above the delay of 5, less than the required 5, so
            // the grid reports an error and the first row's values are invalid.
            Assert.True(grid.HasError);
            Assert.False(grid.GetValues(0).Value.IsValid);
        }

        [Fact]
        public void CellCleaningPageBindsTheChannelsAndShowsCell2AndGuardOnlyForADualCell()
        {
            // Both channels are renamed to show that the page binds its controls by channel name.
            Open(Constant, EditMode.Wizard, doc => { Edit(doc, "ECD_1", "name", "Cell_A"); Edit(doc, "ECD_2", "name", "Cell_B"); });
            var page = m_Session.Enter("Cleaning");
            Assert.Equal("Cell_B.CellCleanPotential", page.Get<PropertyStepTextBox>("propertyStepTextBoxPotential2").SymbolPath);
            // Entry writes a cell clean duration of 30 s for the first channel.
            Assert.Contains("ECD.Cell_A.CellCleanDuration = 30 s", Method);
            Assert.True(page.Get<Control>("propertyStepCheckBoxCell2").Visible && page.Get<Control>("propertyStepTextBoxDurationGuard").Visible);
            var potential = page.Get<Control>("propertyStepTextBoxPotential1");
            // Potential 1 stays disabled until its cell clean box is checked, and checking it
            // writes CellClean = On.
            Assert.False(potential.Enabled);
            page.Get<CheckBox>("propertyStepCheckBoxCell1").Checked = true;
            Assert.True(potential.Enabled);
            Assert.Contains("ECD.Cell_A.CellClean = On", Method);

            // With ECD_2 disabled there is no dual cell: Cell 2 and the guard controls are hidden,
            // while the post-cleaning duration is still shown.
            Open(Constant, EditMode.Wizard, doc => Edit(doc, "ECD_2", "auditLevel", "Disabled"));
            page = m_Session.Enter("Cleaning");
            Assert.False(page.Get<Control>("propertyStepCheckBoxCell2").Visible || page.Get<Control>("propertyStepCheckBoxGuard").Visible);
            Assert.True(page.Get<Control>("propertyStepTextBoxPostCCDuration").Visible);
        }
    }
}
