/*
 * Drives the ASAP plug-in's Inject page through sessions opened with AsapTestHost.Open and checks
 * what the page shows and what it writes into the method. Each test builds its own session, enters
 * the page by caption and finds its controls by name through Page.Get. It then reads either the
 * control state or the printed steps of a stage through the Steps extension. Steps written on
 * leaving or on wizard finish are only checked after LeavePage or RaiseWizardFinish has run, so
 * that order must be kept when a test is changed.
 */
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Xunit;
using static Mivotor.DDK.V2.ASAP.EditorPlugIn.Tests.AsapTestHost;

namespace Mivotor.DDK.V2.ASAP.EditorPlugIn.Tests
{
    /// <summary>
    /// The tests share no state: every Fact opens a fresh session, so a mode chosen in one test
    /// never reaches another.
    /// </summary>
    public class InjectPageTests
    {
        /// <summary>
        /// The tests rely on this assignment alone to switch enabled fields and refresh the
        /// recommendations; no further call follows it.
        /// </summary>
        private static void SetMode(Page page, string mode)
        {
            page.Get<ComboBox>("m_ComboBoxInjectMode").SelectedItem = mode;
        }

        [Fact]
        public void TheInjectModeEnablesItsFieldsAndAcceptCopiesTheRecommendedValues()
        {
            var session = Open(Plain, EditMode.Wizard);
            var page = session.Enter("Inject");
            // In PullFull the flush volume and loop overfill fields are enabled and the cut volume
            // field is not, and the cut recommendation shows N/A instead of a number.
            SetMode(page, "PullFull");
            Assert.True(page.Get<Control>("m_PropertyStepTextBoxFlushVolume").Enabled);
            Assert.True(page.Get<Control>("m_PropertyStepTextBoxLoopOverfill").Enabled);
            Assert.False(page.Get<Control>("m_PropertyStepTextBoxCutVolume").Enabled);
            Assert.Equal("164.0", page.Get<TextBox>("m_TextBoxRecFlushVolume").Text);
            Assert.Equal("N/A", page.Get<TextBox>("m_TextBoxRecCutVolume").Text);

            // The typed 100 differs from the recommendation, so the assertion after Accept can
            // only pass if Accept overwrote it with the recommended 164.0.
            page.Get<TextBox>("m_PropertyStepTextBoxFlushVolume").Text = "100";
            page.Get<Button>("m_ButtonAccept").PerformClick();
            Assert.Equal("164.0", page.Get<TextBox>("m_PropertyStepTextBoxFlushVolume").Text);
            // The overfill is checked as 5.000, with three decimals against one for the flush
            // volume, so a change to either field's format breaks this assertion.
            Assert.Equal("5.000", page.Get<TextBox>("m_PropertyStepTextBoxLoopOverfill").Text);

            // Changing the mode on the same page flips the enabled pair and gives the cut volume a
            // recommendation of 10.0, so the recommendations follow each mode change.
            SetMode(page, "PushPartial");
            Assert.False(page.Get<Control>("m_PropertyStepTextBoxFlushVolume").Enabled);
            Assert.True(page.Get<Control>("m_PropertyStepTextBoxCutVolume").Enabled);
            Assert.Equal("10.0", page.Get<TextBox>("m_TextBoxRecCutVolume").Text);
        }

        [Fact]
        public void ALargeSyringeWithASmallLoopGetsNoPartialRecommendation()
        {
            // The callback gets the Device element before it is read, and the single Property
            // named LoopVolume is set to 5; Single throws if that property is missing or appears
            // twice.
            var session = Open(Plain, EditMode.Wizard, d => d.Elements("Property").Single(e => (string)e.Attribute("name") == "LoopVolume").SetAttributeValue("value", "5"));
            var page = session.Enter("Inject");
            SetMode(page, "PushPartial");
            // With this loop the partial mode shows N/A where the plain description gives 10.0.
            Assert.Equal("N/A", page.Get<TextBox>("m_TextBoxRecCutVolume").Text);
            SetMode(page, "UserProg");
            // For UserProg the Accept button is disabled and the cut recommendation is an empty
            // string rather than N/A.
            Assert.False(page.Get<Button>("m_ButtonAccept").Enabled);
            Assert.Equal("", page.Get<TextBox>("m_TextBoxRecCutVolume").Text);
        }

        [Fact]
        public void ACutVolumeDisabledWhileThePageIsEnteredAgainKeepsOneStep()
        {
            var session = Open(Plain, EditMode.Wizard);
            var page = session.Enter("Inject");
            SetMode(page, "PushPartial");
            SetMode(page, "UserProg");
            // Leaving while the cut volume is disabled and then entering again is the path under
            // test; enabling it once more must not add a second step.
            session.LeavePage(page, PageEventContext.Navigation);
            session.EnterPage(page, PageEventContext.Navigation);
            SetMode(page, "PushPartial");
            // Assert.Single with a predicate fails on zero matches as well as on two, so it checks
            // both that the step exists and that it is not duplicated.
            Assert.Single(session.Steps(SeparationMethodStage.InitialConditions), s => s.StartsWith("Sampler.PartialCutVolume"));
        }

        [Fact]
        public void TheStartWritesNoBareWaitAndAMixCycleCountOutOfRangeKeepsInsertDisabled()
        {
            var session = Open(Plain, EditMode.Wizard);
            // Right after opening, before any page is entered, SyncStage prints nothing; Steps
            // returns an empty array when the stage has no time step.
            Assert.Empty(session.Steps(SyncStage));
            var page = session.Enter("Sample Preparation");
            var commands = page.Get<ComboBox>("m_ComboBoxCommands");
            // The command is picked by Name from the ICommand items; Single throws if Mix is
            // missing or listed twice.
            commands.SelectedItem = commands.Items.Cast<ICommand>().Single(c => c.Name == "Mix");
            // SetValue returns false when the grid refuses 500 for the property at position 2, and
            // a refused value must leave Insert disabled.
            Assert.False(page.Get<CommandStepPropertyGrid>("m_PropertyGrid").SetValue(2, "500"));
            Assert.False(page.Get<Button>("m_ButtonInsert").Enabled);
        }

        [Fact]
        public void AnEmptyEnabledFieldFailsTheValidationAndEmptyFieldsAreFilledFromTheOnlineValues()
        {
            var session = Open(Plain, EditMode.Wizard);
            var page = session.Enter("Inject");
            SetMode(page, "PushPartial");
            // Only the enabled cut volume is cleared, and ValidatePage returns exactly this one
            // message.
            page.Get<TextBox>("m_PropertyStepTextBoxCutVolume").Text = "";
            Assert.Equal(new[] { "Please enter a value in the selected field." }, session.ValidatePage(page, PageEventContext.Navigation).Errors);

            // The flush field is emptied while it is disabled in PushPartial; switching to
            // PushFull enables it and fills it in.
            page.Get<TextBox>("m_PropertyStepTextBoxFlushVolume").Text = "";
            SetMode(page, "PushFull");
            // The filled text is 164 with no decimal, unlike the 164.0 that Accept copies, so the
            // empty field takes the online value and not the recommendation.
            Assert.Equal("164", page.Get<TextBox>("m_PropertyStepTextBoxFlushVolume").Text);
            Assert.Empty(session.ValidatePage(page, PageEventContext.Navigation).Errors);
            // An index of -1 clears the mode; the fields are valid at this point, so the mode
            // message is the only error.
            page.Get<ComboBox>("m_ComboBoxInjectMode").SelectedIndex = -1;
            Assert.Equal(new[] { "Please select an inject mode." }, session.ValidatePage(page, PageEventContext.Navigation).Errors);
        }

        [Fact]
        public void WizardFinishWritesTheInjectionAndTheSynchronizationSteps()
        {
            var session = Open(Plain, EditMode.Wizard);
            var page = session.Enter("Inject");
            // The overlap choice adds PrepareNextInjection after the Inject step, behind the wait
            // on CycleTimeState.
            page.Get<CheckBox>("m_CheckBoxOverlap").Checked = true;
            session.LeavePage(page, PageEventContext.Navigation);
            // The finish runs after the page has been left, and the steps checked below come from
            // it.
            page.Model.ComponentImpl.RaiseWizardFinish();
            Assert.Equal(new[] { "Wait Sampler.CycleTimeState, Hold, Infinite", "Sampler.Inject", "Sampler.PrepareNextInjection" },
                session.Steps(SeparationMethodStage.Inject));
            // Only the second step, one step anywhere and the last step of SyncStage are pinned,
            // so the other positions may change without breaking the test.
            var sync = session.Steps(SyncStage);
            Assert.Equal("Wait Sampler.Ready, Hold, Infinite", sync[1]);
            Assert.Contains("Sampler.DiverterValve = Position_1", sync);
            Assert.Equal("Sampler.PunctureOffset = 2.0 mm", sync.Last());
        }

        [Fact]
        public void InDataAcquisitionModeThePageReadsTheMethodBack()
        {
            var session = Open(Plain, EditMode.DataAcquisition);
            var device = session.SymbolTable.Child("Sampler");
            // Passing true creates the Inject time step when the method has none, so the
            // hand-built step has a place to go.
            var inject = session.Method.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Inject, true);
            inject.SymbolSteps.Add(session.Method.CreateStep(device.Child("PrepareNextInjection"), null));
            var valve = (IPropertyStep)session.Method.CreateStep(device.Child("DiverterValve"), null);
            // The value is given as expression text and parsed, the same form in which the host
            // prints it.
            valve.ValueExpression.Parse("Position_2");
            session.Method.Stages.GetFirstTimeStepOfStage(SyncStage, true).SymbolSteps.Add(valve);

            var page = session.Enter("Inject");
            // The page reads the method instead of writing defaults: overlap follows the
            // PrepareNextInjection step and the radio button follows Position_2.
            Assert.True(page.Get<CheckBox>("m_CheckBoxOverlap").Checked);
            Assert.True(page.Get<RadioButton>("m_RadioButtonPositionTwo").Checked);

            page.Get<CheckBox>("m_CheckBoxOverlap").Checked = false;
            session.LeavePage(page, PageEventContext.Navigation);
            // Unchecking overlap and leaving removes PrepareNextInjection, and the Inject stage
            // then prints no steps at all in this mode.
            Assert.Empty(session.Steps(SeparationMethodStage.Inject));
        }
    }
}
