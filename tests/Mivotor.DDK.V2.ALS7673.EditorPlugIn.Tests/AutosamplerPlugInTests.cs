using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Xunit;

namespace Mivotor.DDK.V2.ALS7673.EditorPlugIn.Tests
{
    /// <summary>The 7673 plug-in joined to the host as the example host does, with the shipped device description:
    /// ALS with DualInject, a FrontInjector (selected), a BackInjector whose Pumps is a command, and a Tray
    /// without Inject.</summary>
    public class AutosamplerPlugInTests
    {
        private MethodEditorSession m_Session;

        /// <param name="edit">Changes the device description before it is read.</param>
        /// <param name="storedDualInject">DualInject values the method holds before it is opened, one per minute.</param>
        private MethodEditorSession Open(Action<XDocument> edit = null, params string[] storedDualInject)
        {
            var doc = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ALS7673.device.xml"));
            if (edit != null) edit(doc);
            m_Session = new MethodEditorSession(DeviceDescription.Parse(doc), EditMode.Wizard);
            var symbol = m_Session.SymbolTable.Child("ALS.DualInject");
            for (int i = 0; i < storedDualInject.Length; i++)
            {
                var step = (IPropertyStep)m_Session.Method.CreateStep(symbol, null);
                step.SymbolValue.BindingValue = storedDualInject[i];
                m_Session.Method.Stages.GetStage(SeparationMethodStage.TimeTable, true).TimeSteps
                    .GetOrCreateTimeStep(MethodTime.FromMinutes(i)).SymbolSteps.Add(step);
            }
            m_Session.LoadEditorPlugIns(typeof(PlugIn).Assembly);
            m_Session.InitializePages();
            return m_Session;
        }

        private Page P(string caption) { return m_Session.Pages.Single(p => p.Caption == caption); }
        private Page Sampler { get { return P("Sampler Settings"); } }
        private Page Front { get { return P("FrontInjector Settings"); } }
        private Page Back { get { return P("BackInjector Settings"); } }

        private static T Get<T>(Page page, string name) where T : Control { return (T)page.Control.Controls.Find(name, true).Single(); }

        /// <summary>Shows the page in a form (visibility of controls needs a shown parent) and enters it.</summary>
        private void Show(Page page)
        {
            var form = new Form();
            form.Controls.Add(page.Control);
            form.Show();
            m_Session.EnterPage(page, PageEventContext.Navigation);
        }

        /// <summary>Whether the user-parameter area (position, volume) is on the page, shown and enabled.</summary>
        private static bool AreaShown(Page page)
        {
            var area = page.Control.Controls.Find("m_UserDefinedInjectParams", true).SingleOrDefault();
            return area != null && area.Visible && area.Enabled;
        }

        private IPropertyStep StepOf(string path)
        {
            return m_Session.Method.AllSteps().OfType<IPropertyStep>().Single(s => s.Symbol.Path == path);
        }

        [Fact]
        public void InitializeAddsTheSamplerPageAndOnePagePerInjector()
        {
            Open();
            Assert.Equal(new[] { "Sampler Settings", "FrontInjector Settings", "BackInjector Settings" }, m_Session.WizardPages.Select(p => p.Caption));
            var view = m_Session.DeviceViews.Single().Value;
            Assert.Equal(EditorViewOrder.Acquisition, view.Order);
            Assert.Equal(m_Session.WizardPages, view.Pages.Cast<Page>());
            Assert.Equal(1000 + (int)(WizardPageOrder.AcquisitionSettings | WizardPageOrder.InstrumentMethod),
                Sampler.Model.WizardPagesImpl.OrderedEntries.First().Value);
        }

        [Fact]
        public void TheLastStoredDualInjectValueSetsTheMode()
        {
            Open(null, "On");
            Assert.True(Back.Enabled);
            Open(null, "On", "Off");
            Assert.False(Back.Enabled);
            Open(null, "Off", "On");
            Assert.True(Back.Enabled);
        }

        [Fact]
        public void TheModeFollowsTheCheckBoxOnChangeAndOnValidation()
        {
            Open();
            Show(Sampler);
            var box = Get<CheckBox>(Sampler, "m_DualInjectCheckBox");
            box.Checked = true;
            Assert.True(Back.Enabled);
            box.Checked = false;
            Assert.False(Back.Enabled);

            // An unchanged mode notifies nobody: the page state set here stays.
            Back.Enabled = true;
            m_Session.ValidatePage(Sampler, PageEventContext.Navigation);
            Assert.True(Back.Enabled);
        }

        [Fact]
        public void InjectorPageWiresItsFieldsAndRegistersTheParentsReady()
        {
            Open(null, "On");
            Show(Back);
            Assert.False(Get<Control>(Back, "m_PumpsInputField").Visible || Get<Control>(Back, "m_RangeLabelPumps").Visible);
            Assert.True(Get<Control>(Back, "m_PreWashInputField").Visible);
            Get<TextBox>(Back, "m_PostAInputField").Text = "7";
            Get<TextBox>(Back, "m_ViscosityInputField").Text = "3";
            Get<TextBox>(Back, "m_VolumeInputField").Text = "2.5";
            string method = m_Session.Method.Describe();
            Assert.Contains("ALS.BackInjector.Post_a = 7", method);
            Assert.Contains("ALS.BackInjector.Viscosity = 3 s", method);
            Assert.Contains("ALS.BackInjector.Volume = 2.5 µl", method);

            StepOf("ALS.BackInjector.Volume").SymbolValue.ConstraintError.SetError("Volume constraint");
            Assert.Empty(m_Session.ValidatePage(Back, PageEventContext.Navigation).Errors);
            StepOf("ALS.BackInjector.Position").SymbolValue.ConstraintError.SetError("Position constraint");
            Assert.Equal(new[] { "Position constraint" }, m_Session.ValidatePage(Back, PageEventContext.Navigation).Errors);

            var ready = m_Session.System.InjectorSubsystem.ReadyForInjectDevices.Where(r => r.Component != null && r.Component.Name == "Ready").ToList();
            Assert.Equal(2, ready.Count);
            Assert.All(ready, r => Assert.Equal("ALS", r.Symbol.Path));
        }

        [Fact]
        public void PageEnablingFollowsTheSelectionAndTheDualMode()
        {
            Open();
            Show(Front);
            Show(Back);
            var ready = m_Session.System.InjectorSubsystem.ReadyForInjectDevices.Single(r => r.Component != null && r.Component.Name == "Ready" && r.Component.Parent == Back.Component);
            Assert.True(Front.Enabled && Front.Component.Enabled && !AreaShown(Front));
            Assert.False(Back.Enabled || Back.Component.Enabled || AreaShown(Back) || ready.Component.Enabled);
            string method = m_Session.Method.Describe();
            Assert.Contains("ALS.FrontInjector.Post_a", method);
            Assert.DoesNotContain("ALS.FrontInjector.Position", method);
            Assert.DoesNotContain("ALS.BackInjector", method);

            Show(Sampler);
            Get<CheckBox>(Sampler, "m_DualInjectCheckBox").Checked = true;
            Assert.True(Back.Enabled && Back.Component.Enabled && AreaShown(Back));
            Assert.False(ready.Component.Enabled);
            Assert.Contains("ALS.BackInjector.Position", m_Session.Method.Describe());

            var injectors = (InjectorDeviceCollection)m_Session.System.InjectorSubsystem.InjectorDevices;
            injectors.SetSelectedInjector(injectors.Single(i => i.Symbol.Name == "BackInjector"));
            Assert.True(Back.Enabled && ready.Component.Enabled && AreaShown(Front));
            Assert.False(AreaShown(Back));
            method = m_Session.Method.Describe();
            Assert.DoesNotContain("ALS.BackInjector.Position", method);
            Assert.Contains("ALS.BackInjector.Post_a", method);
            Assert.Contains("ALS.FrontInjector.Position", method);
        }

        [Fact]
        public void WithoutADualInjectSymbolTheSamplerPageIsHiddenAndDisabled()
        {
            Open(doc => doc.Descendants("Property").Single(e => (string)e.Attribute("name") == "DualInject").Remove());
            Assert.False(Sampler.Visible || Sampler.Enabled);
            Assert.False(Back.Enabled);
        }
    }
}
