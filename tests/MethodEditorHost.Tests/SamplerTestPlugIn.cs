/*
 * Provides a minimal editor plug-in for the Example.Sampler driver used by the host tests.
 * Initialize registers a device model whose Sampler page goes into both the wizard and the
 * AutoSampler device view, followed by an empty Options wizard page. SamplerPage puts the
 * temperature step into the initial conditions. It fails page validation while the static Volume
 * is empty and, on wizard finish, adds an Inject step with that volume to the inject stage.
 */
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace MethodEditorHost.Tests
{
    /// <summary>A tiny editor plug-in for the example's sampler: a wizard page with an injection volume, then an
    /// empty options page.</summary>
    [DriverID("Example.Sampler")]
    public class SamplerTestPlugIn : IInitEditorPlugIn
    {
        /// <summary>
        /// Read by the validation and finish handlers only when they fire, so a test's value set
        /// beforehand takes effect.
        /// </summary>
        public static string Volume = "5";

        public void Initialize(IEditorPlugIn plugIn)
        {
            var model = plugIn.DeviceModels.Add(plugIn.Symbol, DeviceIcon.Sampler);
            var page = model.CreatePage(new SamplerPage(), "Sampler", plugIn.Symbol);
            // The same page object serves both the wizard and the device view.
            model.WizardPages.Add(page, WizardPageOrder.InjectorPage);
            model.EditorDeviceViews.Add(EditorViewOrder.AutoSampler).Pages.Add(page);
            model.WizardPages.Add(model.CreatePage(new UserControl(), "Options", plugIn.Symbol), WizardPageOrder.InjectorPage);
        }
    }

    public class SamplerPage : UserControl, IInitPage
    {
        private readonly TemperatureBox m_Temperature = new TemperatureBox { Name = "Temperature" };
        private IPage m_Page;

        public SamplerPage() { Controls.Add(m_Temperature); }

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            m_Page = page;
            // The child control is initialized before the page.
            editMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.InitialConditions, true).SymbolSteps.Add(m_Temperature.Step);
            page.Component.PageValidationEvent += (s, e) => { if (SamplerTestPlugIn.Volume.Length == 0) e.Fail("Enter a volume."); };
            page.Component.WizardFinishEvent += (s, e) =>
            {
                // Uses the page captured in Initialize. The first parameter of Inject receives
                // Volume parsed as a number, so "5" becomes the 5.0 µl injection the host prints.
                var inject = (ICommandStep)m_Page.Component.CreateStep(m_Page.Component.Symbol.Child("Inject"));
                inject.Parameters[0].ValueExpression.Parse(SamplerTestPlugIn.Volume, ExpressionParseOptions.ParseAsNumber);
                editMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Inject, true).SymbolSteps.Add(inject);
            };
        }
    }

    public class TemperatureBox : TextBox, IInitPage
    {
        public IPropertyStep Step { get; private set; }

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            Step = (IPropertyStep)page.Component.CreateStep(page.Component.Symbol.Child("Temperature"));
            // The value is set as text; the host test expects it printed as 25.0 °C.
            Step.SymbolValue.BindingValue = "25";
        }
    }
}
