/*
 * Tests the pH/conductivity page of a method-editor wizard, opened through AsapTestHost.Open on
 * the CappedPh setup in Wizard or Edit mode. Each test goes through the inject page to this page,
 * works its Windows Forms controls looked up by field name, and then checks one of three outcomes:
 * the errors from ValidatePage, the control states, or the steps written into the BeforeAll stage.
 * The Edit-mode test first builds method steps by hand, so the page can read them back when it is
 * entered.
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
    public class ConductivityPageTests
    {
        private const string Caption = "pH/Conductivity";

        /// <summary>Enters the pH/conductivity page after the inject page, as the wizard does.</summary>
        private static Page Enter(MethodEditorSession session)
        {
            // The page returned by Enter("Inject") is passed straight to LeavePage. This gives the
            // inject page a normal navigation exit before this page is entered.
            session.LeavePage(session.Enter("Inject"), PageEventContext.Navigation);
            return session.Enter(Caption);
        }

        /// <summary>
        /// The page writes its steps when the component raises the wizard-finish event. The tests
        /// then read those steps from session.Steps.
        /// </summary>
        private static void Finish(Page page) { page.Model.ComponentImpl.RaiseWizardFinish(); }

        [Fact]
        public void AVolumeOutsideTheCommandsRangeFailsTheValidation()
        {
            var session = Open(CappedPh, EditMode.Wizard);
            var page = Enter(session);
            page.Get<CheckBox>("m_CheckBoxMeasureSample").Checked = true;
            // With only "measure sample" checked, the default volume passes, so the empty error
            // list gives a baseline.
            Assert.Empty(session.ValidatePage(page, PageEventContext.Navigation).Errors);
            page.Get<TextBox>("m_TextBoxVolume").Text = "3000";
            // 3000 is above the 2,500 µl maximum, so this is the only error expected.
            Assert.Equal(new[] { "The volume is out of range [1.0...2,500.0 µl]" }, session.ValidatePage(page, PageEventContext.Navigation).Errors);
            page.Get<CheckBox>("m_CheckBoxUseConditionals").Checked = true;
            page.Get<CheckBox>("m_CheckBoxUseConductiviy").Checked = false;
            // Turning on the conditionals while the conductivity limit is off adds a further
            // error, because neither limit type is selected for the conditional steps.
            Assert.Contains("Please select the conductivity or the pH limits for the conditional steps.", session.ValidatePage(page, PageEventContext.Navigation).Errors);
        }

        [Fact]
        public void WithOnlyPhMeasuredTheVolumeIsCheckedAndATypedVolumeSurvivesLeavingThePage()
        {
            var session = Open(CappedPh, EditMode.Wizard);
            var page = Enter(session);
            var volume = page.Get<TextBox>("m_TextBoxVolume");
            page.Get<CheckBox>("m_CheckBoxMeasurePh").Checked = true;
            // Measuring pH alone is enough for the volume to be checked against the same range.
            volume.Text = "3000";
            Assert.Equal(new[] { "The volume is out of range [1.0...2,500.0 µl]" }, session.ValidatePage(page, PageEventContext.Navigation).Errors);

            volume.Text = "1500";
            Assert.Empty(session.ValidatePage(page, PageEventContext.Navigation).Errors);
            session.LeavePage(page, PageEventContext.Navigation);
            // Leaving and re-entering the page must keep the typed 1500 and not reset it to the
            // default.
            session.EnterPage(page, PageEventContext.Navigation);
            Assert.Equal("1500", volume.Text);
        }

        [Fact]
        public void WizardFinishWritesTheMeasurementWithItsConditionIntoBeforeAll()
        {
            var session = Open(CappedPh, EditMode.Wizard);
            var page = Enter(session);
            page.Get<CheckBox>("m_CheckBoxMeasureSample").Checked = true;
            page.Get<CheckBox>("m_CheckBoxUseConditionals").Checked = true;
            Finish(page);
            // No volume was typed, so the pipetting step carries the page's default of 600.0 µl.
            // The If step compares against both MinConductivity and MaxConductivity.
            Assert.Equal(new[]
            {
                "Sampler.PipetToInjectPort CurrentVial, 600.0 µl", "Sampler.ExecuteQueue", "Wait Sampler.Ready",
                "Sampler.PhCell.CheckCalibrationMode", "Log Sample_Conductivity", "Log Sample_ConductivityStability",
                "If Sample_Conductivity < MinConductivity OR Sample_Conductivity > MaxConductivity Then Sampler.Wash; Wait Sampler.Ready; Delay 1; End EndIf",
            }, session.Steps(SeparationMethodStage.BeforeAll));
        }

        [Fact]
        public void ACalibrationWritesItsSequenceAndAnExistingPipettingStepIsKept()
        {
            var session = Open(CappedPh, EditMode.Wizard);
            var page = Enter(session);
            var pipet = (ICommandStep)session.Method.CreateStep(session.SymbolTable.Child("Sampler.PipetToInjectPort"), null);
            pipet.ParameterListExpression.Parse("CurrentVial, 1500", false);
            // The pipetting step is added after the page was entered. On Finish, its 1500 volume
            // is kept as the first step instead of being replaced by the default.
            session.Method.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.BeforeAll, true).SymbolSteps.Add(pipet);
            // Operation index 1 writes the pH offset calibration sequence shown below in place of
            // a measurement.
            page.Get<ComboBox>("m_ComboBoxOperation").SelectedIndex = 1;
            Finish(page);
            Assert.Equal(new[]
            {
                "Sampler.PipetToInjectPort CurrentVial, 1500.0 µl", "Sampler.ExecuteQueue", "Wait Sampler.Ready",
                "Sampler.PhCell.CalibratepHOffset", "Delay 1", "Log pHOffset", "Log pH_Offset_Calibration", "Sampler.Wash", "Wait Sampler.Ready",
                "Delay 1", "End",
            }, session.Steps(SeparationMethodStage.BeforeAll));
        }

        [Fact]
        public void BackInMeasurementModeThePhLimitsNeedTheConditionalsToo()
        {
            var session = Open(CappedPh, EditMode.Wizard);
            var page = Enter(session);
            var operation = page.Get<ComboBox>("m_ComboBoxOperation");
            page.Get<CheckBox>("m_CheckBoxMeasurePh").Checked = true;
            // Index 2 counts as a calibration operation. Index 0 goes back to measurement, where
            // the pH limit box is enabled only while the conditionals are on.
            operation.SelectedIndex = 2;
            Assert.True(((ConductivityPage)page.Control).IsCalibrateOperation);
            operation.SelectedIndex = 0;
            Assert.False(page.Get<CheckBox>("m_CheckBoxUsePH").Enabled);
            page.Get<CheckBox>("m_CheckBoxUseConditionals").Checked = true;
            Assert.True(page.Get<CheckBox>("m_CheckBoxUsePH").Enabled);
        }

        [Fact]
        public void InEditModeThePageReadsTheMeasurementBack()
        {
            // The method steps must exist before Enter, because the page reads them back when it
            // is entered in Edit mode.
            var session = Open(CappedPh, EditMode.Edit);
            var device = session.SymbolTable.Child("Sampler");
            var before = session.Method.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.BeforeAll, true);
            var pipet = (ICommandStep)session.Method.CreateStep(device.Child("PipetToInjectPort"), null);
            pipet.ParameterListExpression.Parse("CurrentVial, 300", false);
            before.SymbolSteps.Add(pipet);
            var log = (ICommandStep)session.Method.CreateStep(session.SymbolTable.Child("Log"), null);
            log.ParameterListExpression.Parse("Sample_pH", false);
            before.SymbolSteps.Add(log);
            // Where the page's limit box writes it.
            var max = (IPropertyStep)session.Method.CreateStep(device.Child("MaxConductivity"), null);
            max.ValueExpression.Parse("50");
            session.Method.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.InitialConditions, true).SymbolSteps.Add(max);

            var page = Enter(session);
            // The stored volume of 300 is shown with one decimal as "300.0".
            Assert.Equal("300.0", page.Get<TextBox>("m_TextBoxVolume").Text);
            Assert.True(page.Get<CheckBox>("m_CheckBoxMeasureSample").Checked);
            Assert.True(page.Get<CheckBox>("m_CheckBoxMeasurePh").Checked);
            // Only a conductivity limit step is present, so the conductivity limit box comes back
            // checked and the pH one does not.
            Assert.True(page.Get<CheckBox>("m_CheckBoxUseConductiviy").Checked);
            Assert.False(page.Get<CheckBox>("m_CheckBoxUsePH").Checked);
            Assert.True(page.Get<CheckBox>("m_CheckBoxUseConditionals").Checked);
        }
    }
}
