/*
 * Tests the VPump editor plug-in loaded into a method editor session over the VPump description,
 * sometimes edited by text replacement to switch the model variant, the model number or the %B
 * selector. They check the pump model the plug-in registers, the pages it builds and the
 * constraint it puts on the solvent selector. Page visibility is read only after the page is shown
 * in a form, which each such test disposes.
 */
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Xunit;

namespace Mivotor.DDK.V2.VPump.EditorPlugIn.Tests
{
    public class EditorTests
    {
        [Fact]
        public void BinaryPumpGetsItsEditorModel()
        {
            var session = Host.Editor(Host.TargetXml);
            session.InitializePages();

            var pump = session.System.PumpSubsystemImpl.Pumps.Single();
            Assert.Equal("BinaryPumpModule.Pump", pump.DeviceSymbol.Path);
            Assert.True(pump.IsSynchronizable);
            // Each solvent pairs its display name with a pump head: %A on head 0, %B on head 1.
            Assert.Equal(new[] { "%A:0", "%B:1" }, pump.SolventProperties.Select(s => s.DisplayName + ":" + s.PumpHeadId));
            Assert.Equal(pump.DeviceSymbol, session.System.InjectorSubsystemImpl.ReadyForInjectDevices.Single().Symbol);
            Assert.Contains(session.System.DataAcquisitionImpl.Channels, c => c.Symbol.Path == "BinaryPumpModule.Pump.Pump_Pressure");
            var view = session.DeviceViews.Single().Value;
            Assert.Equal(new[] { "General Settings", "Flow Gradient" }, view.Pages.Select(p => p.Caption));
            Assert.IsType<GeneralPageBinary>(view.Pages[0].Control);
            // Flow Gradient, the second page, is the default one.
            Assert.Same(view.Pages[1], view.DefaultPage);
            Assert.Equal(2, session.WizardPages.Count);
            // the gradient page writes its default gradient: the flow and %B at 0 min
            Assert.Contains("BinaryPumpModule.Pump.Flow = 0.500 ml/min", session.Method.Describe());
        }

        [Fact]
        public void OtherModelVariantsGetTheCommonGeneralPageAndNoHeads()
        {
            // Changing the DualPump value from 3 to 2 selects another model variant, whose
            // solvents carry head -1 and whose first page is the common general page.
            var session = Host.Editor(Host.TargetXml.Replace("DualPump=5\" value=\"3\"", "DualPump=5\" value=\"2\""));

            var pump = session.System.PumpSubsystemImpl.Pumps.Single();
            Assert.All(pump.SolventProperties, s => Assert.Equal(-1, s.PumpHeadId));
            Assert.IsType<PumpGeneralPage>(session.DeviceViews.Single().Value.Pages[0].Control);
        }

        /// <summary>
        /// Initializes the pages and shows the first page of the single device view; the caller
        /// owns the returned form and disposes it.
        /// </summary>
        private static Control Shown(MethodEditorSession session, out Form form)
        {
            session.InitializePages();
            var page = (Page)session.DeviceViews.Single().Value.Pages[0];
            form = session.Show(page);
            return page.Control;
        }

        /// <summary>
        /// Control.Visible reports false until the control and its parents are shown, hence the
        /// shown form; Single throws if the name matches no control or several.
        /// </summary>
        private static bool Visible(Control page, string name) { return page.Controls.Find(name, true).Single().Visible; }

        [Fact]
        public void GeneralPageShowsTheSelectorsAndChecksTheSolvent()
        {
            var session = Host.Editor(Host.TargetXml);
            Form form;
            var page = Shown(session, out form);
            using (form)
            {
                Assert.True(Visible(page, "m_ComboBoxSelectorB"));
                Assert.True(Visible(page, "m_CheckBoxSmartStroke"));
                // The selector has exactly one step, and its numeric value is where the constraint
                // error appears.
                var selector = session.Method.AllSteps().OfType<IPropertyStep>().Single(s => s.Symbol.Name == "%B_Selector");
                var value = (INumericSymbolValue)selector.SymbolValue;

                value.Value = 3; // %B3 has no %B3_Equate
                Assert.True(value.ConstraintError.HasError);
                Assert.Equal("The selected solvent is not configured.", value.ConstraintError.Message);
                // %B2 is configured, so the error clears.
                value.Value = 2;
                Assert.False(value.ConstraintError.HasError);
            }
        }

        [Fact]
        public void GeneralPageOffersSmartStrokeOnlyForThatModel()
        {
            // Only the model number changes, yet the SmartStroke box is hidden while the B
            // selector stays visible.
            var session = Host.Editor(Host.TargetXml.Replace("VH-P10-A", "VF-P10-A"));
            Form form;
            var page = Shown(session, out form);
            using (form)
            {
                Assert.False(Visible(page, "m_CheckBoxSmartStroke"));
                Assert.True(Visible(page, "m_ComboBoxSelectorB"));
            }
        }

        [Fact]
        public void GeneralPageHidesTheBSelectorOfAPumpWithoutOne()
        {
            // Removing the %B_Selector property hides its combo box and leaves no selector step in
            // the method.
            var session = Host.Editor(System.Text.RegularExpressions.Regex.Replace(Host.TargetXml, "<Property name=\"%B_Selector\"[^>]*/>", ""));
            Form form;
            var page = Shown(session, out form);
            using (form)
            {
                Assert.False(Visible(page, "m_ComboBoxSelectorB"));
                Assert.DoesNotContain(session.Method.AllSteps().OfType<IPropertyStep>(), s => s.Symbol.Name == "%B_Selector");
            }
        }
    }
}
