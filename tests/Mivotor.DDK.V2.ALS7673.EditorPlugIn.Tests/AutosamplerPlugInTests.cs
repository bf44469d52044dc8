/*
 * Joins the 7673 plug-in to the example editor host in wizard mode with the shipped device
 * description, optionally edited, and with DualInject values stored in the method beforehand. Each
 * test calls Open, which replaces the shared session, and the page helpers then read pages by
 * caption from that latest session. The tests check the pages added, how the stored and checked
 * DualInject mode enables the back injector, and how fields write steps and report validation
 * errors. They also check how the injector selection moves the user-parameter area and the
 * Position steps between the two injectors.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Xunit;

namespace Mivotor.DDK.V2.ALS7673.EditorPlugIn.Tests
{
    /// <summary>The 7673 plug-in joined to the host as the example host does, with the shipped device description:
    /// ALS with DualInject, a FrontInjector (selected), a BackInjector whose Pumps is a command, and a Tray
    /// without Inject.</summary>
    public class AutosamplerPlugInTests
    {
        /// <summary>
        /// Set by every Open call; the page and step helpers always use the latest session.
        /// </summary>
        private MethodEditorSession m_Session;

        /// <param name="edit">Changes the device description before it is read.</param>
        /// <param name="storedDualInject">DualInject values the method holds before it is opened, one per minute.</param>
        private MethodEditorSession Open(Action<XDocument> edit = null, params string[] storedDualInject)
        {
            // Before the method is opened, the i-th stored DualInject value goes to minute i.
            return m_Session = EditorPlugInHost.Open(typeof(PlugIn).Assembly, "ALS7673.device.xml", EditMode.Wizard, edit, session =>
            {
                for (int i = 0; i < storedDualInject.Length; i++) session.Store(i, "ALS.DualInject", storedDualInject[i]);
            });
        }

        private Page Sampler { get { return m_Session.Page("Sampler Settings"); } }
        private Page Front { get { return m_Session.Page("FrontInjector Settings"); } }
        private Page Back { get { return m_Session.Page("BackInjector Settings"); } }

        /// <summary>Whether the user-parameter area (position, volume) is on the page, shown and enabled.</summary>
        private static bool AreaShown(Page page)
        {
            // SingleOrDefault gives null when the area is absent, which counts as not shown, and
            // throws if several controls carry that name.
            var area = page.Control.Controls.Find("m_UserDefinedInjectParams", true).SingleOrDefault();
            return area != null && area.Visible && area.Enabled;
        }

        private IPropertyStep StepOf(string path)
        {
            // Throws unless the method holds exactly one property step with this path.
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
            // The first ordered wizard page is expected at 1000 plus the combined
            // AcquisitionSettings and InstrumentMethod flags.
            Assert.Equal(1000 + (int)(WizardPageOrder.AcquisitionSettings | WizardPageOrder.InstrumentMethod),
                Sampler.Model.WizardPagesImpl.OrderedEntries.First().Value);
        }

        [Fact]
        public void TheLastStoredDualInjectValueSetsTheMode()
        {
            // The last stored value wins: "On" then "Off" disables Back, while "Off" then "On"
            // enables it.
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
            m_Session.Show(Sampler);
            var box = Sampler.Get<CheckBox>("m_DualInjectCheckBox");
            box.Checked = true;
            Assert.True(Back.Enabled);
            box.Checked = false;
            Assert.False(Back.Enabled);

            // An unchanged mode notifies nobody: the page state set here stays.
            Back.Enabled = true;
            // With the checkbox unchanged, validation must not reset the Enabled value set by hand
            // just above.
            m_Session.ValidatePage(Sampler, PageEventContext.Navigation);
            Assert.True(Back.Enabled);
        }

        [Fact]
        public void InjectorPageWiresItsFieldsAndRegistersTheParentsReady()
        {
            Open(null, "On");
            m_Session.Show(Back);
            // Pumps is a command on BackInjector, so its field and range label stay hidden, while
            // PreWash, a property, is shown.
            Assert.False(Back.Get<Control>("m_PumpsInputField").Visible || Back.Get<Control>("m_RangeLabelPumps").Visible);
            Assert.True(Back.Get<Control>("m_PreWashInputField").Visible);
            // Typed text goes straight into method steps. Describe shows each value with its unit,
            // such as "2.5 µl", and without one for Post_a.
            Back.Get<TextBox>("m_PostAInputField").Text = "7";
            Back.Get<TextBox>("m_ViscosityInputField").Text = "3";
            Back.Get<TextBox>("m_VolumeInputField").Text = "2.5";
            string method = m_Session.Method.Describe();
            Assert.Contains("ALS.BackInjector.Post_a = 7", method);
            Assert.Contains("ALS.BackInjector.Viscosity = 3 s", method);
            Assert.Contains("ALS.BackInjector.Volume = 2.5 µl", method);

            // A constraint error on Volume leaves validation empty, while one on Position becomes
            // the only error reported.
            StepOf("ALS.BackInjector.Volume").SymbolValue.ConstraintError.SetError("Volume constraint");
            Assert.Empty(m_Session.ValidatePage(Back, PageEventContext.Navigation).Errors);
            StepOf("ALS.BackInjector.Position").SymbolValue.ConstraintError.SetError("Position constraint");
            Assert.Equal(new[] { "Position constraint" }, m_Session.ValidatePage(Back, PageEventContext.Navigation).Errors);

            // Exactly two Ready components are registered, each with the path of the ALS symbol
            // rather than that of an injector.
            var ready = m_Session.System.InjectorSubsystem.ReadyForInjectDevices.Where(r => r.Component != null && r.Component.Name == "Ready").ToList();
            Assert.Equal(2, ready.Count);
            Assert.All(ready, r => Assert.Equal("ALS", r.Symbol.Path));
        }

        [Fact]
        public void ATypedPositionOutsideItsRangeFailsTheValidationUntilItIsInRange()
        {
            Open(null, "On");
            m_Session.Show(Back);
            // 150 lies outside the position range of 1 to 100, so validation reports it until the
            // text is back in range.
            Back.Get<TextBox>("m_PositionInputField").Text = "150";
            Assert.Equal(new[] { "The value must be between 1 and 100." }, m_Session.ValidatePage(Back, PageEventContext.Navigation).Errors);
            Back.Get<TextBox>("m_PositionInputField").Text = "50";
            Assert.Empty(m_Session.ValidatePage(Back, PageEventContext.Navigation).Errors);
        }

        [Fact]
        public void PageEnablingFollowsTheSelectionAndTheDualMode()
        {
            Open();
            m_Session.Show(Front);
            m_Session.Show(Back);
            // The Ready component registered under the back injector's component.
            var ready = m_Session.System.InjectorSubsystem.ReadyForInjectDevices.Single(r => r.Component != null && r.Component.Name == "Ready" && r.Component.Parent == Back.Component);
            // With Front selected and dual mode off, Front is enabled but its area is hidden. Back
            // and its Ready are disabled, and the method holds no BackInjector step and no Front
            // Position.
            Assert.True(Front.Enabled && Front.Component.Enabled && !AreaShown(Front));
            Assert.False(Back.Enabled || Back.Component.Enabled || AreaShown(Back) || ready.Component.Enabled);
            string method = m_Session.Method.Describe();
            Assert.Contains("ALS.FrontInjector.Post_a", method);
            Assert.DoesNotContain("ALS.FrontInjector.Position", method);
            Assert.DoesNotContain("ALS.BackInjector", method);

            m_Session.Show(Sampler);
            // Turning dual mode on enables Back and shows its area, while Back's Ready stays
            // disabled.
            Sampler.Get<CheckBox>("m_DualInjectCheckBox").Checked = true;
            Assert.True(Back.Enabled && Back.Component.Enabled && AreaShown(Back));
            Assert.False(ready.Component.Enabled);
            Assert.Contains("ALS.BackInjector.Position", m_Session.Method.Describe());

            var injectors = (InjectorDeviceCollection)m_Session.System.InjectorSubsystem.InjectorDevices;
            // Selecting Back enables its Ready and moves the area and the Position step from Back
            // to Front.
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
            // Removing the DualInject property from the description leaves the sampler page hidden
            // and disabled, and Back disabled.
            Open(doc => doc.Descendants("Property").Single(e => (string)e.Attribute("name") == "DualInject").Remove());
            Assert.False(Sampler.Visible || Sampler.Enabled);
            Assert.False(Back.Enabled);
        }
    }
}
