/*
 * Builds the instrument method editor pages for a GC system symbol under either of two driver IDs.
 * Initialize reads the GC system from the host plug-in and sorts its child device and channel
 * symbols into lists according to which child symbols each one exposes. It then creates the oven,
 * general and fluidic setup pages and hands each non-empty list to a GcPageFactory for per-device
 * pages. Most pages it creates are kept in m_Pages so that GetPages<T> can filter them by type
 * afterwards. GetPages and IsFocus only return meaningful results after Initialize has run.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.SharedComponents;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
namespace Mivotor.DDK.V2.MelraRex.EditorPlugIn
{
    /// <summary>
    /// One class serves both driver IDs; Initialize tells them apart by comparing plugIn.DriverID
    /// with the Focus ID.
    /// </summary>
    [DriverID("Brimerel.Brimerel.TQTrace")]
    [DriverID("Brimerel.Brimerel.Focus")]
    public class MelraRexPlugIn : IInitEditorPlugIn
    {
        /// <summary>
        /// Specifies which side of the instrument has been used
        /// </summary>
        public enum UsedColumnSide
        {
            /// <summary>
            /// Left inlet used
            /// </summary>
            Inlet_1,
            /// <summary>
            /// Right inlet used
            /// </summary>
            Inlet_2,
            /// <summary>
            /// Both sides used
            /// </summary>
            Both
        }

        #region private fields

        /// <summary>
        /// GcSystem of the instrument
        /// </summary>
        private IDevice m_GcSystem;
        /// <summary>
        /// list of devices (valves, YRunners, YSplitters), sorted by type
        /// </summary>
        private readonly List<IDevice> m_Devices;
        /// <summary>
        /// list of all inlet symbols in the gc device
        /// </summary>
        private readonly IList<IDevice> m_InletDevices;
        /// <summary>
        /// list of all column symbols in the gc device
        /// </summary>
        private readonly IList<IDevice> m_ColumnDevices;
        /// <summary>
        /// List of Gasvalves
        /// </summary>
        private readonly List<IDevice> m_GsvDevices;
        /// <summary>
        /// List of all Detector channels 
        /// </summary>
        private readonly List<IChannel> m_Channels;
        /// <summary>
        /// Devices that expose a State child together with an On or Off child, filled by
        /// FillValveList.
        /// </summary>
        private readonly List<IDevice> m_ValveDevices;
        /// <summary>
        /// List of Auxilliary boards
        /// </summary>
        private readonly IList<IDevice> m_AuxDevices;
        /// <summary>
        /// Collection of pages already created at initialization
        /// </summary>
        private List<IGcPage> m_Pages;
        /// <summary>
        /// True only when the driver ID matches the Focus ID exactly (case-sensitive); it is false
        /// until Initialize runs.
        /// </summary>
        private bool m_bIsFocus;

        #endregion

        #region constructor

        /// <summary>
        /// Creates a new object.
        /// </summary>
        public MelraRexPlugIn()
        {
            // The lists are created once and are readonly; Initialize clears and refills them
            // instead of replacing them.
            m_Devices = new List<IDevice>();
            m_Channels = new List<IChannel>();
            m_InletDevices = new List<IDevice>();
            m_ColumnDevices = new List<IDevice>();
            m_GsvDevices = new List<IDevice>();
            m_ValveDevices = new List<IDevice>();
            m_AuxDevices = new List<IDevice>();
        }

        #endregion

        #region public methods

        /// <summary>
        ///   Initializes the instance of the <see cref = "MelraRexPlugIn" /> class.
        /// </summary>
        /// <param name = "plugIn">The plug in.</param>
        public void Initialize(IEditorPlugIn plugIn)
        {
            // plugIn.Symbol must be an IDevice: the Fill methods and the page constructors below
            // use m_GcSystem directly.
            m_GcSystem = plugIn.Symbol as IDevice;
            // A fresh list on every call, so pages from an earlier Initialize are dropped.
            m_Pages = new List<IGcPage>();

            m_bIsFocus = String.Compare(plugIn.DriverID, "Brimerel.Brimerel.Focus") == 0;

            // Clearing before refilling keeps a second Initialize from adding every device twice.
            m_ValveDevices.Clear();
            m_Channels.Clear();
            m_InletDevices.Clear();
            m_ColumnDevices.Clear();
            m_Devices.Clear();
            m_GsvDevices.Clear();
            m_AuxDevices.Clear();

            // Each Fill method tests every child on its own, so one device can land in several
            // lists, e.g. a device with both InletType and FlowMode children is both an inlet and
            // a column.
            FillInletList();
            FillColumnList();
            FillChannelList();
            FillValveList();
            FillAuxList();

            // gcsystem page
            IDeviceModel oGcSystemModel = plugIn.DeviceModels.Add(plugIn.Symbol, Mivotor.DDK.V2.MelraRex.EditorPlugIn.Properties.Resources.gc_oven);
            // Registers the GC system symbol with the injector subsystem's ready-for-inject
            // devices.
            plugIn.System.InjectorSubsystem.ReadyForInjectDevices.Add(plugIn.Symbol);
            IEditorDeviceView oGcSystemView = oGcSystemModel.EditorDeviceViews.Add(EditorViewOrder.Device);
            // Starts from the default temperature ramp for the GC system, with the wizard set to
            // step-type ramps.
            GcRampGrid.GcRampDescription rampDesc = GcRampGrid.GcRampDescription.CreateDefaultTemperatureRampDescription(m_GcSystem);
            rampDesc.DefaultWizardRampType = GcRampGrid.RampTypes.WizardStep;
            GcOvenPage gcOvenPage = new GcOvenPage(m_GcSystem, rampDesc);
            m_Pages.Add(gcOvenPage);
            IPage page = oGcSystemModel.CreatePage(gcOvenPage, String.Format(Mivotor.DDK.V2.MelraRex.EditorPlugIn.Properties.Resources.PageCaptionOven, m_GcSystem.Name), m_GcSystem);
            // The same page object is shown both as a wizard page and in the device view.
            oGcSystemModel.WizardPages.Add(page, WizardPageOrder.Device);
            oGcSystemView.Pages.Add(page);

            #region GC General page
            GCGeneralPage gcGenPage = new GCGeneralPage(m_GcSystem, m_bIsFocus);
            m_Pages.Add(gcGenPage);
            IPage genPage = oGcSystemModel.CreatePage(gcGenPage, String.Format(Mivotor.DDK.V2.MelraRex.EditorPlugIn.Properties.Resources.PageCaptionGCGeneral, m_GcSystem.Name), m_GcSystem);
            oGcSystemModel.WizardPages.Add(genPage, WizardPageOrder.Device);
            oGcSystemView.Pages.Add(genPage);
            #endregion

            GcPageFactory factory = new GcPageFactory(plugIn);

            // fluidic setup page, independent of existance of inlets or columns
            IDeviceModel oFluidicSetupModel = plugIn.DeviceModels.Add(plugIn.Symbol, Mivotor.DDK.V2.MelraRex.EditorPlugIn.Properties.Resources.fluidic_setup);
            // The fluidic setup page is only a wizard page; it is neither added to a device view
            // nor stored in m_Pages.
            oFluidicSetupModel.WizardPages.Add(oFluidicSetupModel.CreatePage(new FluidicSetupPage(this), Mivotor.DDK.V2.MelraRex.EditorPlugIn.Properties.Resources.CaptionFluidicSetup, plugIn.Symbol), WizardPageOrder.FluidicSetup);

            // Each factory call runs only when its list has at least one entry.
            if (m_InletDevices != null && m_InletDevices.Count > 0)
            {
                m_Pages.AddRange(factory.CreateInletPages(m_InletDevices, this));
            }
            if (m_ColumnDevices != null && m_ColumnDevices.Count > 0)
            {
                m_Pages.AddRange(factory.CreateColumnPages(m_ColumnDevices, this));
            }
            if (m_Channels != null && m_Channels.Count > 0)
            {
                m_Pages.AddRange(factory.CreateDetectorPages(m_Channels, this));
            }
            if (m_ValveDevices != null && m_ValveDevices.Count > 0)
            {
                // Valve and gas valve pages are not added to m_Pages, so GetPages<T> never returns
                // them.
                factory.CreateValvePages(m_ValveDevices);
            }
            if (m_GsvDevices != null && m_GsvDevices.Count > 0)
            {
                factory.CreateGsvPage(m_GsvDevices);
            }
            if (m_AuxDevices != null && m_AuxDevices.Count > 0)
            {
                m_Pages.AddRange(factory.CreateAuxPages(m_AuxDevices));
            }
        }
        #endregion
    

        #region internal properties

        /// <summary>
        /// Returns null, not an empty collection, when Initialize has not run or stored no pages,
        /// and also if filtering throws. Otherwise it returns a new list of the stored pages that
        /// are of type T. Example: after Initialize on a system with no child devices or channels,
        /// GetPages&lt;GcOvenPage&gt;() returns a list holding the one oven page.
        /// </summary>
        internal ICollection<IGcPage> GetPages<T>()
        {
            if (m_Pages == null || m_Pages.Count == 0)
            {
                return null;
            }
            try
            {
                return m_Pages.FindAll(elem => elem is T);
            }
            catch (Exception)
            {

            }
            return null;
        }

        /// <summary>
        /// Returns <see langword="true"/> if this is a Focus.
        /// </summary>
        internal bool IsFocus
        {
            get
            {
                return m_bIsFocus;
            }            
        }

        #endregion


        #region private methods

        #region Initializing device lists

        /// <summary>
        /// An inlet is any child device that has an InletType child symbol.
        /// </summary>
        private void FillInletList()
        {
            foreach (ISymbol child in m_GcSystem.ChildrenOfType(SymbolType.Device))
            {
                if (child.Child("InletType") != null)
                {
                    m_InletDevices.Add(child as IDevice);
                }

            }
        }

        /// <summary>
        /// A column is any child device with a FlowMode or a VacuumCorrection child; having either
        /// one is enough.
        /// </summary>
        private void FillColumnList()
        {
            foreach (ISymbol child in m_GcSystem.ChildrenOfType(SymbolType.Device))
            {
                ISymbol flowModeSymbol = child.Child("FlowMode");
                ISymbol vaccumSymbol = child.Child("VacuumCorrection");

                if (flowModeSymbol != null || vaccumSymbol != null)
                {
                    m_ColumnDevices.Add(child as IDevice);
                }
            }
        }

        /// <summary>
        /// An auxiliary board is any child device that has an AuxType child symbol.
        /// </summary>
        private void FillAuxList()
        {
            foreach (ISymbol child in m_GcSystem.ChildrenOfType(SymbolType.Device))
            {
                if (child.Child("AuxType") != null)
                {
                    m_AuxDevices.Add(child as IDevice);
                }

            }
        }

        /// <summary>
        /// Collects every channel child of the GC system, with no further filtering.
        /// </summary>
        private void FillChannelList()
        {
            foreach (ISymbol child in m_GcSystem.ChildrenOfType(SymbolType.Channel))
            {
                m_Channels.Add(child as IChannel);
            }
        }

        /// <summary>
        /// A device with State plus On or Off goes to the valve list. A device with On or Off but
        /// no State goes to the gas valve list only if its On child (or Off, when On is absent) has
        /// a Duration child. Example: On and Off present, no State, On has Duration, gives a gas
        /// valve; State alone without On or Off gives neither list.
        /// </summary>
        private void FillValveList()
        {
            //Add all valves, YSplitters and YRunners to the list
            foreach (ISymbol deviceElem in m_GcSystem.ChildrenOfType(SymbolType.Device))
            {
                ISymbol state = deviceElem.Child("State");
                ISymbol on = deviceElem.Child("On");
                ISymbol off = deviceElem.Child("Off");
                if (state != null)
                {
                    if (on != null || off != null)
                        m_ValveDevices.Add(deviceElem as IDevice);
                }

                if (on != null || off != null)
                {
                    // Because of the ?? operator, when On exists its Duration decides, even if Off
                    // has a Duration child.
                    if (state == null && (on ?? off).Child("Duration") != null)
                    {
                        m_GsvDevices.Add(deviceElem as IDevice);
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
