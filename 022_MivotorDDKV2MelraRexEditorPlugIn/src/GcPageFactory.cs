/*
 * Builds the GC method editor pages for inlets, columns, detectors, valves, aux devices and GSV
 * valves, and registers them with the editor plug-in. Each Create method returns null for a null
 * or empty input list. Otherwise it adds a device model to the plug-in with an icon resource and a
 * name suffix, and adds an editor view with a fixed order. For each device, or once for the whole
 * GSV list, it creates a page control, wraps it through CreatePage, and adds the wrapper both to
 * the model's wizard pages and to the view. Inlet and detector pages can get a linked second page
 * through AddSubPages. The returned collections hold the page controls, not the wrappers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.DDK.V2.MelraRex.EditorPlugIn.Properties;


namespace Mivotor.DDK.V2.MelraRex.EditorPlugIn
{
    /// <summary>
    /// Factory class creating the pages for Editor
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Existing design"),
    SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Existing design")]
    class GcPageFactory
    {
        /// <summary>
        /// Editor view order values, cast from plain integers. Valves and aux both use 512, inlets
        /// 1024, columns 1296 and detectors 1616.
        /// </summary>
        private const EditorViewOrder InletViewOrder = (EditorViewOrder)1024;
        private const EditorViewOrder ColumnViewOrder = (EditorViewOrder)1296;
        private const EditorViewOrder DetectorViewOrder = (EditorViewOrder)1616;
        private const EditorViewOrder ValveViewOrder = (EditorViewOrder)512;

        /// <summary>
        /// Wizard page order values. Detectors, valves, aux and GSV pages all share
        /// DefaultPageOrder.
        /// </summary>
        private const WizardPageOrder InletPageOrder = (WizardPageOrder)1024;
        private const WizardPageOrder ColumnPageOrder = (WizardPageOrder)1296;
        private const WizardPageOrder DefaultPageOrder = (WizardPageOrder)1616;

        /// <summary>
        /// Never null once constructed, because the constructor rejects a null plug-in.
        /// </summary>
        private readonly IEditorPlugIn m_PlugIn;

        /// <summary>Constructor</summary>
        /// <param name="plugIn">the plugIn</param>
        public GcPageFactory(IEditorPlugIn plugIn)
        {
            if (plugIn == null)
                throw new ArgumentNullException("plugIn");

            m_PlugIn = plugIn;
        }

        /// <summary>
        /// Creates the Inlet Pages for the GC Editor
        /// </summary>
        /// <param name="inletDevices">a list of device referring to inlets</param>
        /// <param name="melraRexPlugIn">the MelraRex plugIn</param>
        /// <returns>a collection containing the pages. Maybe null.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Existing design")]
        public IList<IGcPage> CreateInletPages(IList<IDevice> inletDevices, MelraRexPlugIn melraRexPlugIn)
        {
            // Returns null rather than an empty list for no inlets, so callers must handle null;
            // no device model is added in that case.
            if (inletDevices == null || inletDevices.Count == 0)
                return null;

            List<IGcPage> gcSettingsPages = new List<IGcPage>(inletDevices.Count);

            // A new inlet device model is added on every call, keyed by the plug-in symbol and the
            // gc_inlet resource.
            IDeviceModel inletDeviceModel = m_PlugIn.DeviceModels.Add(m_PlugIn.Symbol, Resources.gc_inlet);
            // The suffix is appended to the name the model already has, separated by a space.
            inletDeviceModel.DeviceName = inletDeviceModel.DeviceName + " " + Resources.InletsPostFix;
         
            // All inlet wizard pages are also listed in this single view.
            IEditorDeviceView inlets = inletDeviceModel.EditorDeviceViews.Add(InletViewOrder);

            foreach (IDevice inletDevice in inletDevices)
            {
                //Get the Inlet type
                INumericProperty inletTypeProp = inletDevice.Child("InletType") as INumericProperty;      
                // A type code not in MelraRexInletType falls back to None instead of being cast to
                // an undefined enum value.
                MelraRexInletType inletType = System.Enum.IsDefined(typeof(MelraRexInletType), Convert.ToInt32(inletTypeProp.Value.Value)) ? ((MelraRexInletType) (int) inletTypeProp.Value.Value) : MelraRexInletType.None;

                // Create a Page for the device
                MasterInletPage masterPage = new MasterInletPage(inletDevice, inletType, melraRexPlugIn, m_PlugIn);
                // The master page is added to the returned list before its split page, so each
                // inlet contributes its pages in master-then-split order.
                gcSettingsPages.Add(masterPage);

                // The caption is the PageCaption format filled with the device name.
                IPage wizardPage = inletDeviceModel.CreatePage(masterPage, string.Format(Resources.PageCaption, inletDevice.Name), m_PlugIn.Symbol);
                inletDeviceModel.WizardPages.Add(wizardPage, InletPageOrder);
                inlets.Pages.Add(wizardPage);

                // Now create the sub pages if supported for this inlet
                if (masterPage.HasSplit)
                {
                    //Exactly the SAME INLET TYPE!
                    SplitInletPage splitPage = new SplitInletPage(inletDevice, inletType, m_PlugIn);
                    // If CreatePage returns null below, the split page still stays in the returned
                    // list but is neither registered nor linked as a sub page.
                    gcSettingsPages.Add(splitPage);

                    IPage splitDetailWizard = inletDeviceModel.CreatePage(splitPage, string.Format(Resources.SplitPageCaption, inletDevice.Name), m_PlugIn.Symbol);
                    if (splitDetailWizard != null)
                    {
                        inletDeviceModel.WizardPages.Add(splitDetailWizard, InletPageOrder);
                        inlets.Pages.Add(splitDetailWizard);

                        // Links the split page under its master, but only after its wrapper has
                        // been registered.
                        masterPage.AddSubPages(splitPage);
                    }
                }
            }

            return gcSettingsPages;
        }

        /// <summary>
        /// Reates all Column Pages
        /// </summary>
        /// <param name="columns">the columns</param>
        /// <param name="melraRexPlugIn"> the MelraRex plugin</param>
        /// <returns>the set of all settings pages</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Existing design")]
        public IList<IGcPage> CreateColumnPages(IList<IDevice> columns, MelraRexPlugIn melraRexPlugIn)
        {
            // Same rule as for inlets: null for no columns, and no model is added.
            if (columns == null || columns.Count == 0)
                return null;

            List<IGcPage> gcSettingsPages = new List<IGcPage>(columns.Count);

            // Each call adds its own column device model with the gc_column resource.
            IDeviceModel columnDeviceModel = m_PlugIn.DeviceModels.Add(m_PlugIn.Symbol, Resources.gc_column);
            columnDeviceModel.DeviceName = columnDeviceModel.DeviceName + " " + Resources.ColumnPostFix;
            IEditorDeviceView columnView = columnDeviceModel.EditorDeviceViews.Add(ColumnViewOrder); // Between inlets and detectors

            for (int i = 0; i < columns.Count; i++)
            {
                // Every column gets exactly one page and never a sub page.
                ColumnPage columnPage = new ColumnPage(columns[i], melraRexPlugIn);
                gcSettingsPages.Add(columnPage);

                IPage wizardPage = columnDeviceModel.CreatePage(columnPage, string.Format(Resources.PageCaption, columns[i].Name), m_PlugIn.Symbol);
                columnDeviceModel.WizardPages.Add(wizardPage, ColumnPageOrder);
                columnView.Pages.Add(wizardPage);
            }

            // The returned list holds one page per column, in input order.
            return gcSettingsPages;
        }

        /// <summary>
        /// Creates the pages for all detectors
        /// </summary>
        /// <param name="detectorChannels">the detector channels </param>
        /// <param name="melraRexPlugIn">the melrarex plugin</param>
        /// <returns>the collection of all pages. May be null</returns>
        public IList<IGcPage> CreateDetectorPages(IList<IChannel> detectorChannels, MelraRexPlugIn melraRexPlugIn)
        {
            // Returns null for no channels, and no detector model is added.
            if (detectorChannels == null || detectorChannels.Count == 0)
                return null;

            List<IGcPage> pages = new List<IGcPage>(detectorChannels.Count);

            // One detector model is shared by every channel in this call.
            IDeviceModel detectorDeviceModel = m_PlugIn.DeviceModels.Add(m_PlugIn.Symbol, Resources.gc_generic_detector);
            detectorDeviceModel.DeviceName = detectorDeviceModel.DeviceName + " " + Resources.DetectorsPostFix;
            IEditorDeviceView detectorView = detectorDeviceModel.EditorDeviceViews.Add(DetectorViewOrder);

            foreach (IChannel detectorDevice in detectorChannels)
            {
                //Get the Detector type
                INumericProperty detectorTypeProp =
                    detectorDevice.Child("DetectorType") as INumericProperty;
                // Codes not in MelraRexDetectorType fall back to OUT, which also means no gas page
                // is created for them.
                MelraRexDetectorType detectorType =
                    Enum.IsDefined(typeof (MelraRexDetectorType), Convert.ToInt32(detectorTypeProp.Value.Value))
                        ? ((MelraRexDetectorType) (int) detectorTypeProp.Value.Value)
                        : MelraRexDetectorType.OUT;

                // The settings page receives the resolved detector type, and that same type
                // decides below whether a gas page is added.
                DetectorPage detectorSettingsPage = new DetectorPage(detectorDevice, detectorType, m_PlugIn);
                pages.Add(detectorSettingsPage);

                IPage wizardPage = detectorDeviceModel.CreatePage(detectorSettingsPage, string.Format(Resources.PageCaption, detectorDevice.Name), m_PlugIn.Symbol);
                detectorDeviceModel.WizardPages.Add(wizardPage, DefaultPageOrder);
                detectorView.Pages.Add(wizardPage);
             
                // Add gas sub page if the detecotr support gases
                switch (detectorType)
                {
                    // OUT, Unknown and PDD get no gas page; every other defined detector type gets
                    // one.
                    case MelraRexDetectorType.OUT:
                    case MelraRexDetectorType.Unknown:
                    case MelraRexDetectorType.PDD:
                        break;
                    default:
                        {
                            // The gas page is built for the same channel and type, then registered
                            // under the detector model with the GasPageCaption format.
                            DetectorGasesPage gasPage = new DetectorGasesPage(detectorDevice, detectorType);
                            pages.Add(gasPage);

                            IPage gasWizardPage = detectorDeviceModel.CreatePage(gasPage, string.Format(Resources.GasPageCaption, detectorDevice.Name), m_PlugIn.Symbol);
                            detectorDeviceModel.WizardPages.Add(gasWizardPage, DefaultPageOrder);
                            detectorView.Pages.Add(gasWizardPage);

                            // Links the gas page under the detector settings page, so each
                            // detector yields one or two pages.
                            detectorSettingsPage.AddSubPages(gasPage);
                            break;
                        }
                }
            }

            return pages;
        }

        /// <summary>
        /// Creates all Pages for Valves
        /// </summary>
        /// <param name="valveDevices">the Valve devices</param>
        /// <returns>a collection of page. Maybe null</returns>
        public IList<Control> CreateValvePages(IList<IDevice> valveDevices)
        {
            // Returns null for no valves, and no model is added.
            if (valveDevices == null || valveDevices.Count == 0)
                return null;

            List<Control> pages = new List<Control>(1);

            // Valve pages use the stopwatch resource and the ValvesPostFix suffix, the same pair
            // used by CreateGsvPage.
            IDeviceModel valvesModel = m_PlugIn.DeviceModels.Add(m_PlugIn.Symbol, Resources.stopwatch);
            valvesModel.DeviceName = valvesModel.DeviceName + " " + Resources.ValvesPostFix;
            IEditorDeviceView valveView = valvesModel.EditorDeviceViews.Add(ValveViewOrder);

            foreach (IDevice valveDevice in valveDevices)
            {
              // Each valve gets one timed-events page, captioned with the PageEventCaption format.
              TimedEventsPage page = new TimedEventsPage(valveDevice);
              pages.Add(page);

              IPage wizardPage = valvesModel.CreatePage(page, string.Format(Resources.PageEventCaption, valveDevice.Name), m_PlugIn.Symbol);
              valvesModel.WizardPages.Add(wizardPage, DefaultPageOrder);
              valveView.Pages.Add(wizardPage);
            }

            // The list holds plain controls rather than IGcPage pages.
            return pages;
        }
     
        /// <summary>
        /// Creates the Pages for Aux
        /// </summary>
        /// <param name="auxDevices">which auxDevices</param>
        /// <returns>the created pages</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Existing design")]
        public IList<IGcPage> CreateAuxPages(IList<IDevice> auxDevices)
        {
            // Returns null for no aux devices; a non-empty list whose devices all resolve to None
            // returns an empty list instead.
            if (auxDevices == null || auxDevices.Count == 0)
                return null;

            List<IGcPage> gcSettingsPages = new List<IGcPage>(auxDevices.Count);

            IEditorDeviceView auxView = null;
            IDeviceModel auxDeviceModel = null;

            foreach (IDevice auxDevice in auxDevices)
            {
                // The type stays None when the AuxType child is missing, has no value, or holds a
                // code that the enum does not define; such devices get no page.
                MelraRexAuxType auxType = MelraRexAuxType.None;
            
                INumericProperty auxTypeProp = auxDevice.Child("AuxType") as INumericProperty;
                if (auxTypeProp != null)
                {
                    if (auxTypeProp.Value.HasValue)
                    {
                        if (Enum.IsDefined(typeof(MelraRexAuxType), Convert.ToInt32(auxTypeProp.Value.Value)))
                        {
                            auxType = (MelraRexAuxType)(int)auxTypeProp.Value.Value;
                        }
                    }
                }

                //Only for AUX
                if (auxType != MelraRexAuxType.None)
                {
                    // The model and view are created lazily on the first device with a known type.
                    // If three devices all resolve to None, no aux model is ever added to the
                    // plug-in.
                    if (auxView == null)
                    {
                        auxDeviceModel = m_PlugIn.DeviceModels.Add(m_PlugIn.Symbol, Resources.gc_oven);
                        auxDeviceModel.DeviceName = auxDeviceModel.DeviceName + " " + Resources.AuxPostFix;
                        // Aux pages share the valve view order value.
                        auxView = auxDeviceModel.EditorDeviceViews.Add(ValveViewOrder);
                    }

                    // Each qualifying device gets exactly one auxiliary page, built with its
                    // resolved aux type.
                    AuxiliaryPage auxPage = new AuxiliaryPage(auxDevice, auxType);
                    gcSettingsPages.Add(auxPage);

                    IPage wizardPage = auxDeviceModel.CreatePage(auxPage, string.Format(Resources.PageEventCaption, auxDevice.Name), m_PlugIn.Symbol);
                    auxDeviceModel.WizardPages.Add(wizardPage, DefaultPageOrder);
                    auxView.Pages.Add(wizardPage);
                }
            }

            // Holds only the pages of devices whose aux type was not None, in input order.
            return gcSettingsPages;
        }
        

        /// <summary>
        /// Creates GSV Settings screens
        /// </summary>
        /// <param name="gsvValves">the GsvValves</param>
        /// <returns>the created screen</returns>
        public Control CreateGsvPage(IList<IDevice> gsvValves)
        {
            // Returns null for no GSV valves, and no model is added.
            if (gsvValves == null || gsvValves.Count == 0)
                return null;

            // A separate model from the one CreateValvePages adds, but with the same resource and
            // suffix, so calling both adds two models with the same name.
            IDeviceModel gsvValvesModel = m_PlugIn.DeviceModels.Add(m_PlugIn.Symbol, Resources.stopwatch);
            gsvValvesModel.DeviceName = gsvValvesModel.DeviceName + " " + Resources.ValvesPostFix;
            IEditorDeviceView gsvValvesView = gsvValvesModel.EditorDeviceViews.Add(ValveViewOrder);

            // A single page covers the whole list of GSV valves, rather than one page per valve.
            GsvValvePage page = new GsvValvePage(gsvValves);
          
            IPage gsvWizardPage = gsvValvesModel.CreatePage(page, string.Format(Resources.GsvValvesSettings), m_PlugIn.Symbol);
            gsvValvesModel.WizardPages.Add(gsvWizardPage, DefaultPageOrder);
            gsvValvesView.Pages.Add(gsvWizardPage);

            // Returns the page control itself, not the wizard wrapper registered above.
            return page;
        }
    }
}
