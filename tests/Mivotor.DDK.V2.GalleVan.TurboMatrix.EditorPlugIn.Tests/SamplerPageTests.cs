/*
 * Tests for a headspace sampler editor page. Each test opens a method editor session from the
 * plug-in assembly and its device description, takes the only page and enters it as navigation. It
 * then drives the page's controls by their designer names and checks either which controls are
 * enabled or the text that `Method.Describe()` renders. xUnit builds a fresh instance for every
 * test, so no session state carries over between tests. The private constructor lets the theory at
 * the end build a second instance in another edit mode.
 */
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Xunit;

namespace Mivotor.DDK.V2.GalleVan.TurboMatrix.EditorPlugIn.Tests
{
    /// <summary>The headspace sampler plug-in, joined to the host as the example host does, with the device
    /// description that ships beside it.</summary>
    public class SamplerPageTests
    {
        private readonly MethodEditorSession m_Session;
        private readonly Page m_Page;

        /// <summary>
        /// xUnit calls this parameterless constructor for every fact, so those tests always run in
        /// Wizard mode.
        /// </summary>
        public SamplerPageTests() : this(EditMode.Wizard) { }

        private SamplerPageTests(EditMode mode)
        {
            // The description file is loaded beside the plug-in assembly. `Single` on the next
            // line throws unless the plug-in created exactly one page.
            m_Session = EditorPlugInHost.Open(typeof(PETMPlugIn).Assembly, "TurboMatrix.device.xml", mode);
            m_Page = m_Session.Pages.Single();
            // The page is entered once here, as the host does on navigation, so every test starts
            // from a page that has already been through its enter event.
            m_Session.EnterPage(m_Page, PageEventContext.Navigation);
        }

        /// <summary>
        /// Looks a control up on the page by its designer name, such as "teboOvenTemperature", and
        /// casts it to T.
        /// </summary>
        private T Get<T>(string name) where T : Control { return m_Page.Get<T>(name); }

        private bool Enabled(string name) { return Get<Control>(name).Enabled; }

        [Fact]
        public void InitializeAddsTheSamplerModelWithOnePageInTheWizardAndTheEditorView()
        {
            // `Single` asserts that the plug-in registered exactly one device model.
            var model = m_Session.PlugIns.Single().DeviceModelsImpl.Models.Single();
            Assert.Equal("Sampler", model.IconName);
            Assert.Equal("Sampler", m_Page.Caption);
            Assert.Same(m_Page, m_Session.WizardPages.Single());
            // The wizard order stored for the model is 1000 plus the injector page's enum value;
            // the assert pins that offset.
            Assert.Equal(1000 + (int)WizardPageOrder.InjectorPage, model.WizardPagesImpl.OrderedEntries.Single().Value);
            var view = m_Session.DeviceViews.Single().Value;
            Assert.Equal(EditorViewOrder.EditorView, view.Order);
            Assert.Same(m_Page, view.Pages.Single());
        }

        [Fact]
        public void ControlsShowAndWriteTheirSymbols()
        {
            // These first values come from the device description, before anything is edited.
            Assert.Equal("Single", Get<ComboBox>("coboInjectMode").Text);
            Assert.Equal("80", Get<TextBox>("teboOvenTemperature").Text);
            Assert.True(Get<CheckBox>("checkBoNeedleTempCtrl").Checked);
            // Setting Text or Checked writes the symbol at once, so the described method already
            // shows each value with its unit.
            Get<TextBox>("teboOvenTemperature").Text = "120";
            Get<TextBox>("teboVentingTime").Text = "2.5";
            Get<CheckBox>("checkBoShaker").Checked = true;
            string method = m_Session.Method.Describe();
            Assert.Contains("HSSampler.OvenTemperature.Nominal = 120 °C", method);
            Assert.Contains("HSSampler.VentingTime = 2.5 min", method);
            Assert.Contains("HSSampler.Shaker = On", method);
        }

        [Fact]
        public void InitializationRegistersTheInjectorAndTheCheckBoxesEnableTheirFields()
        {
            var injectors = m_Session.System.InjectorSubsystem;
            Assert.Equal("HSSampler", injectors.InjectorDevices.Single().Symbol.Path);
            Assert.Equal("HSSampler", injectors.ReadyForInjectDevices.Single().Symbol.Path);

            // Inject pressure starts disabled. Checking high-pressure injection enables the text
            // box together with its name label and its range label.
            Assert.False(Enabled("teboInjectPressure"));
            Get<CheckBox>("checkBoHighPressInject").Checked = true;
            Assert.True(Enabled("teboInjectPressure") && Enabled("laInjectPressure") && Enabled("laRangeInjectPressure"));

            Assert.True(Enabled("teboOvenTemperature"));
            // Clearing oven temperature control disables the oven temperature box and both of its
            // labels.
            Get<CheckBox>("checkBoOvenTempCtrl").Checked = false;
            Assert.False(Enabled("teboOvenTemperature") || Enabled("laOvenTemperature") || Enabled("laRangeOvenTemperature"));
        }

        [Fact]
        public void PageFollowsTheInjectorSelectionAndTheComponentOnlyWhenASelectionIsApplied()
        {
            // The cast to the concrete collection gives access to `Add` and to the selection
            // setters used below.
            var injectors = (InjectorDeviceCollection)m_Session.System.InjectorSubsystem.InjectorDevices;
            // Adds a second injector device, built from the "Wait" symbol, so that there is
            // another injector to select.
            var other = injectors.Add(m_Session.SymbolTable.Child("Wait"));
            Assert.True(m_Page.Enabled && m_Page.Component.Enabled);

            // Selecting the other injector disables both the page and its component straight away.
            injectors.SetSelectedInjector(other);
            Assert.False(m_Page.Enabled);
            Assert.False(m_Page.Component.Enabled);

            // Index 0 re-selects the sampler. An Initialization apply then re-enables only the
            // page, and the component stays off until an ApplySelection apply.
            injectors.SelectedInjectorIndex = 0;
            m_Page.Component.Enabled = false;
            m_Session.System.ApplySelections(DeviceSelectionChangeContext.Initialization, true);
            Assert.True(m_Page.Enabled);
            Assert.False(m_Page.Component.Enabled);
            m_Session.System.ApplySelections(DeviceSelectionChangeContext.ApplySelection, true);
            Assert.True(m_Page.Component.Enabled);
        }

        [Fact]
        public void MheModeEnablesInjectionsPerVialAndDisablesVentingAndCycleTime()
        {
            // In Single mode both injections per vial and venting time start disabled.
            Assert.False(Enabled("teboInjectionsPerVial"));
            Assert.False(Enabled("teboVentingTime"));
            Get<ComboBox>("coboInjectMode").Text = "MHE";
            Assert.True(Enabled("teboInjectionsPerVial"));
            // In MHE mode the vial-venting check box is disabled, venting time is enabled
            // regardless of it, and GC cycle time is disabled.
            Assert.False(Enabled("checkBoVialVenting"));
            Assert.True(Enabled("teboVentingTime"));
            Assert.False(Enabled("teboGCCycleTime"));

            // In Progressive mode venting time follows the vial-venting check box again.
            Get<ComboBox>("coboInjectMode").Text = "Progressive";
            Assert.False(Enabled("teboInjectionsPerVial"));
            Assert.True(Enabled("teboGCCycleTime"));
            Get<CheckBox>("checkBoVialVenting").Checked = true;
            Assert.True(Enabled("teboVentingTime"));
        }

        [Fact]
        public void FollowOvenDisablesTheNeedleAndTransferControls()
        {
            Assert.True(Enabled("teboNeedleTemperature") && Enabled("teboTransferTemperature"));
            // Following the oven disables all six needle and transfer controls; the second
            // argument names the control if an assert fails.
            Get<CheckBox>("checkBoFollowOven").Checked = true;
            foreach (var name in new[] { "checkBoNeedleTempCtrl", "teboNeedleTemperature", "laRangeNeedleTemperature", "checkBoTransferTempCtrl", "teboTransferTemperature", "laTransferTemperature" })
                Assert.False(Enabled(name), name);
            Get<CheckBox>("checkBoFollowOven").Checked = false;
            // Once follow-oven is cleared, each temperature box follows its own control check box.
            // Only the needle one is cleared, so transfer stays enabled.
            Get<CheckBox>("checkBoNeedleTempCtrl").Checked = false;
            Assert.False(Enabled("teboNeedleTemperature"));
            Assert.True(Enabled("teboTransferTemperature"));
        }

        [Fact]
        public void TheUnselectedSamplersStepsStayOutOfTheMethodUntilItIsSelected()
        {
            // The callback edits the XML before the host loads it. It copies the first Device
            // element into a second one named "HS2", which gives two samplers.
            var session = EditorPlugInHost.Open(typeof(PETMPlugIn).Assembly, "TurboMatrix.device.xml", EditMode.Wizard, d =>
            {
                var second = new XElement(d.Root.Element("Device"));
                second.SetAttributeValue("name", "HS2");
                d.Root.Add(second);
            });
            // Every page is entered, so both samplers' pages have run their enter logic.
            foreach (var page in session.Pages) session.EnterPage(page, PageEventContext.Navigation);
            // While the first injector is selected, no "HS2." step is in the method.
            Assert.DoesNotContain("HS2.", session.Method.Describe());
            ((InjectorDeviceCollection)session.System.InjectorSubsystem.InjectorDevices).SelectedInjectorIndex = 1;
            // After index 1 is selected the first sampler's steps leave the method, and HS2's
            // InjectMode step appears exactly once.
            Assert.DoesNotContain("HSSampler.", session.Method.Describe());
            Assert.Single(session.Method.AllSteps(), s => s.Symbol.Path == "HS2.InjectMode");
        }

        [Theory]
        [InlineData(EditMode.Edit, false)]
        [InlineData(EditMode.Wizard, true)]
        public void ADisabledControlTakesItsStepOutOfTheMethodOnlyWhenEditing(EditMode mode, bool kept)
        {
            // Builds a second instance in the requested mode. The Wizard-mode instance xUnit made
            // for this theory is not used.
            var test = new SamplerPageTests(mode);
            // MHE disables GC cycle time. In Edit mode the disabled control removes its step; in
            // Wizard mode the step stays.
            test.Get<ComboBox>("coboInjectMode").Text = "MHE";
            Assert.Equal(kept, test.m_Session.Method.Describe().Contains("HSSampler.GCCycleTime"));
        }
    }
}
