using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace Mivotor.DDK.V2.ALS7673.EditorPlugIn
{
    using Chromeleon.DDK.V2.Driver;
    using Chromeleon.DDK.V2.Symbols;
    using Chromeleon.DDK.V2.Symbols.Client;
    using Mivotor.DDK.V2.ALS7673.EditorPlugIn.Properties;
    using System;

    /// <summary>
    ///    This class is instantiated by the framework and called to initialize your custom GUI.
    ///    It creates the sampler page and one page per injector.
    /// </summary>
    [DriverID("Mivotor.Agilent.7673A")]
    public class PlugIn : IInitEditorPlugIn
    {

        #region member variables
        /// <summary>
        /// False until the sampler page reads a positive DualInject value from the method or from
        /// the check box.
        /// </summary>
        bool m_DualInjectActive;

        /// <summary>
        /// Flags whether the controller is in DualInject Mode.
        /// </summary>
        internal bool DualInjectActive
        {
            get { return m_DualInjectActive; }
            set
            {
                // The event fires only on a real change, so setting the same value again notifies
                // nobody.
                if (m_DualInjectActive != value)
                {
                    m_DualInjectActive = value;
                    if (this.OnDualInjectModeChanged != null)
                    {
                        // The sender is a new, empty object, so handlers must use the event args
                        // and not the sender.
                        this.OnDualInjectModeChanged((new object()), new DualInjectModeChangedEventArgs(value));
                    }
                }
            }
        }
        #endregion member variables

        #region "Built-In Methods"

        public void Initialize(IEditorPlugIn plugIn)
        {
            // Create an instance of an IDeviceModel and controller.
            IDeviceModel deviceModel = plugIn.DeviceModels.Add(plugIn.Symbol, DeviceIcon.Sampler);

            // The sampler page gets this plug-in so it can set DualInjectActive.
            SamplerPage view = new SamplerPage(this);

            // The same page object is added both to the wizard and to the editor view.
            IPage page = deviceModel.CreatePage(view, Resources.SamplerPageCaption,plugIn.Symbol);
            deviceModel.WizardPages.Add(page,
                                        WizardPageOrder.AcquisitionSettings | WizardPageOrder.InstrumentMethod);

            IEditorDeviceView editorDeviceView = deviceModel.EditorDeviceViews.Add(EditorViewOrder.Acquisition);
            editorDeviceView.Pages.Add(page);

            // The lazy query is run twice, once by Count() and once by foreach.
            IEnumerable<ISymbol> injectors = FindInjectors(plugIn);
            // don't add a page if there is no injector
            if (injectors != null && injectors.Count() > 0)
            {
                foreach (var injector in injectors)
                {
                    InjectorPage injPage = new InjectorPage(this, injector, deviceModel);
                    // The caption is filled with the injector name, so "FrontInjector" gives
                    // "FrontInjector Settings". The sampler page has already been added to both
                    // places, so page can be reused here.
                    page = deviceModel.CreatePage(injPage, string.Format(CultureInfo.CurrentCulture, Resources.InjectorPageCaption, injector.Name), plugIn.Symbol);
                    deviceModel.WizardPages.Add(page, WizardPageOrder.AcquisitionSettings | WizardPageOrder.InstrumentMethod);

                    editorDeviceView.Pages.Add(page);
                }
            }
        }
        #endregion


        #region HelperMethods
        private IEnumerable<ISymbol> FindInjectors(IEditorPlugIn plugIn)
        {
            // Only device children count, and only those that have an "Inject" child.
            return plugIn.Symbol.ChildrenOfType(SymbolType.Device).Where(delegate(ISymbol device)
            {
                return device.Child("Inject") != null;
            });
        }
        #endregion

        #region Internal Events

        internal delegate void DualInjectModeChangedHandler(object o, DualInjectModeChangedEventArgs e);
        /// <summary>
        /// Triggered, if the editor controller changes from Single Mode to DualInject Mode,
        /// or vice versa.
        /// </summary>
        internal event DualInjectModeChangedHandler OnDualInjectModeChanged;
        #endregion

    }

    /// <summary>
    /// Holds the new mode and cannot be changed after it is built.
    /// </summary>
    public class DualInjectModeChangedEventArgs : EventArgs
    {
        readonly bool m_IsDualModeActive;
        /// <summary>
        /// True, if the editor controller is in DualInject Mode.
        /// </summary>
        public bool IsDualModeActive { get { return this.m_IsDualModeActive; } }

        public DualInjectModeChangedEventArgs(bool dualModeActive)
        {
            this.m_IsDualModeActive = dualModeActive;
        }
    }
}
