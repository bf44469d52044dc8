/*
 * Tests the AS3500 plug-in against a description with two samplers. It covers registration with
 * the injector subsystem, the Options page model and view, and which page is shown for the
 * selected injector. It also covers control binding on the Options page and the inject step
 * appended on wizard finish. Pages are picked by the symbol name of their component through
 * PageOf, and each test opens a fresh session from the same description.
 */
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Xunit;

namespace Mivotor.DDK.V2.Brimerel.AS3500.EditorPlugIn.Tests
{
    /// <summary>The AS3500 plug-in joined to the host as the example host does, with the shipped device description
    /// (two AS3500 samplers, Sampler and Sampler2; the first one injects).</summary>
    public class OptionsPageTests
    {
        private static MethodEditorSession Open(EditMode mode)
        {
            return EditorPlugInHost.Open(typeof(PlugIn).Assembly, "AS3500.device.xml", mode);
        }

        private static Page PageOf(MethodEditorSession session, string device)
        {
            // Single throws unless exactly one page belongs to the named device.
            return session.Pages.Single(p => p.Component.Symbol.Name == device);
        }

        [Fact]
        public void InitializeRegistersInjectorAndReadyDeviceAndAddsTheOptionsPage()
        {
            var session = Open(EditMode.Wizard);
            var injector = session.System.InjectorSubsystem;
            // Both samplers are registered as injector devices and as devices that signal
            // readiness for injection, in description order.
            Assert.Equal(new[] { "Sampler", "Sampler2" }, injector.InjectorDevices.Select(d => d.Symbol.Name));
            Assert.Equal(new[] { "Sampler", "Sampler2" }, injector.ReadyForInjectDevices.Select(d => d.Symbol.Name));
            var model = session.PlugIns[0].DeviceModelsImpl.Models.Single();
            Assert.Equal("Sampler", model.IconName);
            // The order value must equal 1000 plus ProviderOptions; a change to either the offset
            // or the enum value breaks this assertion.
            Assert.Equal(1000 + (int)WizardPageOrder.ProviderOptions, model.WizardPagesImpl.OrderedEntries.Single().Value);
            var view = model.EditorDeviceViewsImpl.Single();
            Assert.Equal(EditorViewOrder.Providers, view.Order);
            Assert.Equal("Options", view.Pages.Single().Caption);
            // Assert.Same checks that the view and the wizard share one page object, not two equal
            // ones.
            Assert.Same(view.Pages.Single(), session.WizardPages[0]);
        }

        [Fact]
        public void OutsideTheWizardOnlyTheSelectedInjectorIsEnabledAndShown()
        {
            var session = Open(EditMode.Edit);
            Page first = PageOf(session, "Sampler"), second = PageOf(session, "Sampler2");
            // In Edit mode with the starting selection, only the first sampler's page is visible
            // with an enabled component, while the second is hidden and disabled.
            Assert.True(first.Visible && first.Model.Component.Enabled);
            Assert.False(second.Visible || second.Model.Component.Enabled);

            ((InjectorDeviceCollection)session.System.InjectorSubsystem.InjectorDevices).SelectedInjectorIndex = 1;
            // After the selection moves to index 1, visibility and enabled state both move to
            // Sampler2 without the session being reopened.
            Assert.False(first.Visible || first.Model.Component.Enabled);
            Assert.True(second.Visible && second.Model.Component.Enabled);
        }

        [Fact]
        public void InTheWizardTheSelectionChangesNothing()
        {
            var session = Open(EditMode.Wizard);
            ((InjectorDeviceCollection)session.System.InjectorSubsystem.InjectorDevices).SelectedInjectorIndex = 1;
            // In the wizard both pages stay visible after the same selection change.
            Assert.True(PageOf(session, "Sampler").Visible && PageOf(session, "Sampler2").Visible);
        }

        [Fact]
        public void OptionsPageBindsItsControlsAndTheTemperatureBoxesEnableTheirFields()
        {
            var session = Open(EditMode.Wizard);
            var page = PageOf(session, "Sampler");
            // The page is entered explicitly so its controls are bound before they are read.
            session.EnterPage(page, PageEventContext.Navigation);
            Assert.True(page.Get<Control>("m_TextBoxTemperatureCooler").Enabled);
            // The heater label is enabled and disabled together with its text box, so both are
            // checked.
            Assert.False(page.Get<Control>("m_TextBoxTemperatureHeater").Enabled || page.Get<Control>("m_LabelTemperatureHeater").Enabled);
            Assert.False(page.Get<Control>("m_TextBoxTemperatureOven").Enabled);
            Assert.Equal("PartialLoop", page.Get<ComboBox>("m_ComboBoxInjectionType").Text);

            // Checking a temperature control box enables its field and unchecking disables it,
            // without the page being left.
            page.Get<CheckBox>("m_CheckBoxTempCtrlHeater").Checked = true;
            page.Get<CheckBox>("m_CheckBoxTempCtrlCooler").Checked = false;
            Assert.True(page.Get<Control>("m_TextBoxTemperatureHeater").Enabled && page.Get<Control>("m_LabelTemperatureHeater").Enabled);
            Assert.False(page.Get<Control>("m_TextBoxTemperatureCooler").Enabled);

            page.Get<TextBox>("m_TextBoxSampleHeight").Text = "3.5";
            page.Get<ComboBox>("m_ComboBoxReagentB").Text = "Vial";
            page.Get<CheckBox>("m_CheckBoxWaitForTemperature").Checked = false;
            // Describe prints the whole method; the control changes reach it without leaving the
            // page, and the heater check shows up as Heater = On.
            string method = session.Method.Describe();
            Assert.Contains("Sampler.SampleHeight = 3.5 mm", method);
            Assert.Contains("Sampler.ReagentB = Vial", method);
            Assert.Contains("Sampler.WaitForTemperature = Off", method);
            Assert.Contains("Sampler.Heater = On", method);
        }

        [Fact]
        public void WizardFinishAppendsAnInjectStepUnlessTheComponentIsInactive()
        {
            var session = Open(EditMode.Wizard);
            // The second sampler's component is switched off before finish.
            PageOf(session, "Sampler2").Component.SetEnabled(false, false);
            Assert.Empty(session.Finish());
            var blocks = session.Method.Stages.GetStage(SeparationMethodStage.Blocks, false);
            // Only one step, Sampler.Inject, lands in the first time step of Blocks; the inactive
            // Sampler2 adds none.
            Assert.Equal(new[] { "Sampler.Inject" }, blocks.TimeSteps[0].SymbolSteps.Select(s => s.Symbol.Path));
        }
    }
}
