/*
 * Tests the General, Sample Preparation, User-Defined Program and fraction pages of the ASAP
 * plug-in through host sessions. The General and User-Defined Program pages depend on the inject
 * mode, so their tests first choose a mode on the Inject page and leave it: EnterWithMode does
 * this before entering General. Preparation tests insert commands picked by name and then read the
 * printed EndConditions steps. The fraction test opens the capped pH description, the one that
 * carries the fraction pages.
 */
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Xunit;
using static Mivotor.DDK.V2.ASAP.EditorPlugIn.Tests.AsapTestHost;

namespace Mivotor.DDK.V2.ASAP.EditorPlugIn.Tests
{
    public class GeneralPageTests
    {
        /// <summary>
        /// The Inject page is left before General is entered, because General reads the chosen mode
        /// for its recommendations and enabled fields.
        /// </summary>
        private static Page EnterWithMode(MethodEditorSession session, string mode)
        {
            var inject = session.Enter("Inject");
            inject.Get<ComboBox>("m_ComboBoxInjectMode").SelectedItem = mode;
            session.LeavePage(inject, PageEventContext.Navigation);
            return session.Enter("General");
        }

        [Fact]
        public void TheRecommendationsFollowSyringeLoopAndModeAndAcceptCopiesThem()
        {
            var session = Open(Plain, EditMode.Wizard);
            // With the plain description and PushPartial the recommendations are a wash volume of
            // 500.0, a wash speed of 25.0, and draw and dispense speeds of 5.0.
            var page = EnterWithMode(session, "PushPartial");
            Assert.Equal("500.0", page.Get<TextBox>("m_TextBoxRecWashVolume").Text);
            Assert.Equal("25.0", page.Get<TextBox>("m_TextBoxRecWashSpeed").Text);
            Assert.Equal("5.0", page.Get<TextBox>("m_TextBoxRecDrawSpeed").Text);
            Assert.Equal("5.0", page.Get<TextBox>("m_TextBoxRecDispenseSpeed").Text);
            // Accept updates the edit field and the method together: the wash speed shows 25.0 and
            // InitialConditions holds WashSpeed = 25.0 µl/s without the page being left.
            page.Get<Button>("m_ButtonAccept").PerformClick();
            Assert.Equal("25.0", page.Get<TextBox>("m_TextBoxWashSpeed").Text);
            Assert.Contains("Sampler.WashSpeed = 25.0 µl/s", session.Steps(SeparationMethodStage.InitialConditions));
        }

        [Fact]
        public void PullModesDisableTheDispenseSpeedAndConcentrateModesPointToTheManual()
        {
            var session = Open(Plain, EditMode.Wizard);
            var page = EnterWithMode(session, "PullFull");
            // A pull mode disables the dispense speed field, and its recommendation reads N/A.
            Assert.False(page.Get<Control>("m_TextBoxDispenseSpeed").Enabled);
            Assert.Equal("N/A", page.Get<TextBox>("m_TextBoxRecDispenseSpeed").Text);
            // General is left before the next EnterWithMode, which passes through Inject again to
            // change the mode.
            session.LeavePage(page, PageEventContext.Navigation);
            page = EnterWithMode(session, "PushConcentrate");
            // For a concentrate mode the recommendation is the text See manual, and Accept must
            // not copy that text into the numeric field.
            Assert.Equal("See manual", page.Get<TextBox>("m_TextBoxRecDispenseSpeed").Text);
            page.Get<Button>("m_ButtonAccept").PerformClick();
            Assert.NotEqual("See manual", page.Get<TextBox>("m_TextBoxDispenseSpeed").Text);
        }

        [Fact]
        public void TheInjectWashChoiceEnablesOneComboBoxAndACappedSamplerAlwaysWashesAfterTheInjection()
        {
            var session = Open(Plain, EditMode.Wizard);
            var page = EnterWithMode(session, "PushPartial");
            // On entry only the InjectWash combo box is enabled; the wash-between radio swaps the
            // two, and the auto setting leaves WBJ disabled as well.
            Assert.True(page.Get<Control>("m_PropertyStepComboBoxInjectWash").Enabled);
            Assert.False(page.Get<Control>("m_PropertyStepComboBoxWBJ").Enabled);
            page.Get<RadioButton>("m_RadioButtonWashBetween").Checked = true;
            Assert.False(page.Get<Control>("m_PropertyStepComboBoxInjectWash").Enabled);
            Assert.True(page.Get<Control>("m_PropertyStepComboBoxWBJ").Enabled);
            page.Get<RadioButton>("m_RadioButtonAutoSetting").Checked = true;
            Assert.False(page.Get<Control>("m_PropertyStepComboBoxWBJ").Enabled);

            // The capped description gets its own session: the inject-wash radio is checked and
            // the wash-between radio is hidden, so the other choice cannot be picked on this page.
            var capped = Open(CappedPh, EditMode.Wizard);
            page = EnterWithMode(capped, "PushPartial");
            Assert.True(page.Get<RadioButton>("m_RadioButtonInjectWash").Checked);
            Assert.False(page.Get<Control>("m_RadioButtonWashBetween").Visible);
        }

        [Fact]
        public void AnEmptyFieldFailsTheValidation()
        {
            var session = Open(Plain, EditMode.Wizard);
            var page = EnterWithMode(session, "PushPartial");
            // The page validates clean first, so the single error after clearing the draw delay
            // comes from that field alone.
            Assert.Empty(session.ValidatePage(page, PageEventContext.Navigation).Errors);
            page.Get<TextBox>("m_TextBoxDrawDelay").Text = "";
            Assert.Equal(new[] { "Please enter a value in the selected field." }, session.ValidatePage(page, PageEventContext.Navigation).Errors);
        }
    }

    public class PreparationPageTests
    {
        /// <summary>
        /// A command must be selected before the click, because Insert acts on the combo box's
        /// current item; Single throws on an unknown name.
        /// </summary>
        private static void Insert(Page page, string command)
        {
            var commands = page.Get<ComboBox>("m_ComboBoxCommands");
            commands.SelectedItem = commands.Items.Cast<ICommand>().Single(c => c.Name == command);
            page.Get<Button>("m_ButtonInsert").PerformClick();
        }

        [Fact]
        public void TheCommandListOffersThePreparationCommandsAndLeavingAppendsExecuteQueueAndWait()
        {
            var session = Open(Plain, EditMode.Wizard);
            var page = session.Enter("Sample Preparation");
            // The whole list is compared in order, so adding or reordering a command breaks this
            // test.
            Assert.Equal(new[] { "Pipet", "Mix", "Dilute", "DiluteWithWash", "ReagentFlush", "Mix_DrawDispense", "Load" },
                page.Get<ComboBox>("m_ComboBoxCommands").Items.Cast<ICommand>().Select(c => c.Name));
            Insert(page, "Pipet");
            session.LeavePage(page, PageEventContext.Navigation);
            // Leaving writes the inserted Pipet step, then Sampler.ExecuteQueue, then a wait on
            // Ready: three steps in all in EndConditions.
            var steps = session.Steps(SeparationMethodStage.EndConditions);
            Assert.Equal(3, steps.Length);
            // Pipet carries CurrentVial as its first and last argument; the arguments in between
            // are not pinned.
            Assert.StartsWith("Sampler.Pipet CurrentVial, ", steps[0]);
            Assert.EndsWith(", CurrentVial", steps[0]);
            Assert.Equal("Sampler.ExecuteQueue", steps[1]);
            Assert.Equal("Wait Sampler.Ready, Hold, Infinite", steps[2]);
        }

        [Fact]
        public void TheWizardFinishesWithoutThePageBeingEntered()
        {
            // Only Inject and General are entered and left; Sample Preparation never is.
            var session = Open(Plain, EditMode.Wizard);
            foreach (var caption in new[] { "Inject", "General" })
                session.LeavePage(session.Enter(caption), PageEventContext.Navigation);
            // Finish returns its errors, and an empty result means the wizard completed without
            // writing anything to EndConditions.
            Assert.Empty(session.Finish());
            Assert.Empty(session.Steps(SeparationMethodStage.EndConditions));
        }

        [Fact]
        public void LeavingAgainRebuildsTheQueueStepBehindTheLastPreparationStep()
        {
            var session = Open(Plain, EditMode.Wizard);
            var page = session.Enter("Sample Preparation");
            Insert(page, "Pipet");
            session.LeavePage(page, PageEventContext.Navigation);
            session.EnterPage(page, PageEventContext.Navigation);
            Insert(page, "ReagentFlush");
            session.LeavePage(page, PageEventContext.Navigation);
            // After the second insert the stage holds one ExecuteQueue and one wait, placed behind
            // ReagentFlush; so the first leave's queue step and wait were moved rather than left
            // after Pipet. The step at position 0 is not pinned.
            var steps = session.Steps(SeparationMethodStage.EndConditions);
            Assert.Single(steps, s => s == "Sampler.ExecuteQueue");
            Assert.Single(steps, s => s.StartsWith("Wait"));
            Assert.StartsWith("Sampler.ReagentFlush CurrentVial", steps[1]);
            Assert.Equal("Sampler.ExecuteQueue", steps[2]);
            Assert.Equal("Wait Sampler.Ready, Hold, Infinite", steps[3]);
        }
    }

    public class UserDefinedProgramPageTests
    {
        [Fact]
        public void ThePageIsEnabledOnlyForTheUserDefinedInjectModeAndOffersTheProgramCommands()
        {
            var session = Open(Plain, EditMode.Wizard);
            // Page looks the page up by caption without entering it, so its state can be read
            // while it is disabled.
            var udp = session.Page("User-Defined Program");
            Assert.False(udp.Enabled);
            var inject = session.Enter("Inject");
            inject.Get<ComboBox>("m_ComboBoxInjectMode").SelectedItem = "UserProg";
            session.LeavePage(inject, PageEventContext.Navigation);
            // Both the page and its component must be enabled, and the command list holds the four
            // Udp commands only.
            Assert.True(udp.Enabled && udp.Component.Enabled);
            Assert.Equal(new[] { "UdpDraw", "UdpDispense", "UdpInjectValve", "UdpWash" },
                udp.Get<ComboBox>("m_ComboBoxCommands").Items.Cast<ICommand>().Select(c => c.Name));
            session.EnterPage(inject, PageEventContext.Navigation);
            inject.Get<ComboBox>("m_ComboBoxInjectMode").SelectedItem = "PushPartial";
            session.LeavePage(inject, PageEventContext.Navigation);
            // Switching back to PushPartial disables both again; the OR fails if either one stays
            // enabled.
            Assert.False(udp.Enabled || udp.Component.Enabled);
        }
    }

    public class FractionationPageTests
    {
        [Fact]
        public void TheFractionCollectionPageWritesTheCollectorSettingsWhileCollectingIsOn()
        {
            // The fraction pages come from the capped pH description.
            var session = Open(CappedPh, EditMode.Wizard);
            var collection = session.Enter("Fraction Collection");
            collection.Get<TextBox>("TubeVolume").Text = "2.5";
            session.LeavePage(collection, PageEventContext.Navigation);
            // Leaving the collection page writes the tube volume, in ml, into InitialConditions.
            Assert.Contains("Sampler.FractionCollector.TubeVolume = 2.5 ml", session.Steps(SeparationMethodStage.InitialConditions));

            var basic = session.Enter("Fractionation");
            // Switching collecting off on the Fractionation page disables the collection page and
            // removes its tube volume step at once, without either page being left.
            basic.Get<CheckBox>("m_CheckBoxCollect").Checked = false;
            Assert.False(collection.Enabled);
            Assert.DoesNotContain("Sampler.FractionCollector.TubeVolume = 2.5 ml", session.Steps(SeparationMethodStage.InitialConditions));
        }
    }
}
