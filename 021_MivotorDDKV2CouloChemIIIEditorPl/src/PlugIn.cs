/*
 * Builds the instrument method editor for the detector when the editor plug-in is initialized.
 * Initialize reads the DetectorConfiguration first, then creates the device model and a
 * BasicDetectorComponent. It registers the device's channels with that component and only then
 * creates the pages, which receive the component's detector and the shared configuration. Pulse
 * mode swaps in a different channel page and leaves the cell cleaning page out of both the wizard
 * and the editor view.
 */
using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.DDK.V2.CouloChemIII.EditorPlugIn
{
    [DriverID("Mivotor.CouloChemIII")]
    public class PlugIn : IInitEditorPlugIn
    {
        public void Initialize(IEditorPlugIn plugIn)
        {
            // Built first because its PulseMode flag decides which pages are created and shown
            // below.
            m_DetectorConfiguration = new DetectorConfiguration(plugIn.Symbol);

            IDeviceModel model = plugIn.DeviceModels.Add(plugIn.Symbol, Mivotor.DDK.V2.CouloChemIII.EditorPlugIn.Resource.coulochem);

            m_DetectorComponent = new BasicDetectorComponent(model, true);

            // Must run after the component exists, since it adds channels to
            // m_DetectorComponent.Detector, and before the pages are built on that detector.
            RegisterSystemComponents(plugIn);

            System.Windows.Forms.UserControl channelsUC;
            if (m_DetectorConfiguration.PulseMode)
            {
                channelsUC = new PulseModePage(m_DetectorComponent.Detector, m_DetectorConfiguration);
            }
            else
            {
                channelsUC = new ChannelsPage(m_DetectorComponent.Detector, m_DetectorConfiguration);
            }

            // Created in both modes, but shown only in the editor view, never among the wizard
            // pages.
            TimetablePage timetableUC = new TimetablePage(m_DetectorComponent.Detector, m_DetectorConfiguration);
            // Created in both modes, but attached to the wizard and the view only when PulseMode
            // is false.
            CellCleaningPage cleanUC = new CellCleaningPage(m_DetectorComponent.Detector, m_DetectorConfiguration);

            IPage channelsPage = model.CreatePage(channelsUC, Mivotor.DDK.V2.CouloChemIII.EditorPlugIn.Resource.PageCaptionChannels, plugIn.Symbol);
            IPage timetablePage = model.CreatePage(timetableUC, Mivotor.DDK.V2.CouloChemIII.EditorPlugIn.Resource.PageCaptionTimeTable, plugIn.Symbol);
            IPage cleanPage = model.CreatePage(cleanUC, Mivotor.DDK.V2.CouloChemIII.EditorPlugIn.Resource.PageCaptionCleaning, plugIn.Symbol);

            model.WizardPages.Add(channelsPage, WizardPageOrder.Position0);
            if (!m_DetectorConfiguration.PulseMode)
            {
                model.WizardPages.Add(cleanPage, WizardPageOrder.Position0);
            }
            IEditorDeviceView view = model.EditorDeviceViews.Add(EditorViewOrder.Position0);
            view.Pages.Add(channelsPage);
            view.Pages.Add(timetablePage);
            if (!m_DetectorConfiguration.PulseMode)
            {
                view.Pages.Add(cleanPage);
            }
        }
        /// <summary>
        /// Only readable channels are used. The first readable ECD channel is marked initially
        /// activated and later ones are not. A channel that is not ECD goes to the system's data
        /// acquisition channels and does not use up the first slot. Example: a non-ECD channel
        /// followed by two ECD channels activates the second channel in the list and leaves the
        /// third off.
        /// </summary>
        private void RegisterSystemComponents(IEditorPlugIn plugIn)
        {
            bool firstChannel = true;
            ISymbol[] symbols = plugIn.Symbol.ChildrenOfType(SymbolType.Channel);
            foreach (ISymbol symbol in symbols)
            {
                if (symbol.AuditLevel < AuditLevel.ReadOnly)
                    continue;
                if (DetectorConfiguration.IsECDChannel(symbol))
                {
                    IChannelDescription channelDesc = m_DetectorComponent.Detector.Channels.Add(symbol);
                    channelDesc.InitiallyActivated = firstChannel;
                    firstChannel = false;
                }
                else
                {
                    plugIn.System.DataAcquisition.Channels.Add(symbol);
                }
            }
        }

        private BasicDetectorComponent m_DetectorComponent;
        private DetectorConfiguration m_DetectorConfiguration;
    }
}
