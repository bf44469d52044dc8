/*
 * Builds the method editor's autosampler interface for one device symbol. Initialize registers a
 * device model, creates its inject, general, preparation and user-defined program pages, and adds
 * each one both to the wizard and to an autosampler editor view. When the symbol has a numeric
 * "Capped" child, a second device model is added with a fraction view and a fractionation page.
 * When the symbol has both "MaxPH" and "BufferTubingVolume" numeric children, a conductivity page
 * may join the wizard. The page handles are kept in fields but are not read again in this class.
 */
namespace Mivotor.DDK.V2.ASAP.EditorPlugIn
{
    using System;
    using System.Globalization;
    using System.Windows.Forms;
    using Mivotor.Chromeleon.DDK.V2.Driver;

    using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;



    using Symbols = Mivotor.Chromeleon.DDK.V2.Symbols.Client;
    using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;


    using Mivotor.DDK.V2.ASAP.EditorPlugIn.Properties;
    using Mivotor.DDK.V2.FractionCollection.Components;


    [DriverID("AS-AP")]
    public class PlugIn : IInitEditorPlugIn
    {
        public void Initialize ( IEditorPlugIn plugIn )
        {
            m_DeviceModel = plugIn.DeviceModels.Add ( plugIn.Symbol, Resources.autosampler );
            // The display type is built from the name the model was created with, giving
            // "<DeviceDisplayType>: <original name>", so it has to be read before DeviceName is
            // overwritten on the next line.
            string deviceType = String.Format ( CultureInfo.CurrentCulture, "{0}: {1}", Resources.DeviceDisplayType, m_DeviceModel.DeviceName );
            m_DeviceModel.DeviceName = Resources.DeviceHeader;
            m_DeviceModel.DeviceType = deviceType;
            InjectPage injectPage = new InjectPage ( );
            m_InjectPage = m_DeviceModel.CreatePage ( injectPage, Resources.InjectPage, plugIn.Symbol );
            m_GeneralPage = m_DeviceModel.CreatePage ( new GeneralPage ( ), Resources.GeneralPage, plugIn.Symbol );
            // With a null provider the preparation page never disables itself for calibrate
            // operations and stays enabled.
            m_PrepPage = m_DeviceModel.CreatePage(new PreparationPage(null), Resources.PreparationPage, plugIn.Symbol);
            // The user-defined program page is handed the same InjectPage instance created above,
            // not a new one.
            m_UserDefinedProgramPage = m_DeviceModel.CreatePage(new UserDefinedProgramPage(injectPage), Resources.UserDefinedPage, plugIn.Symbol);

            m_InjectPage.Description = Resources.InjectPage;
            m_GeneralPage.Description = Resources.GeneralPage;
            m_UserDefinedProgramPage.Description = Resources.UserDefinedPage;

	          m_PrepPage.Description = Resources.PreparationPage;

            // All four pages use the DeviceSpecificPages order and are added in this sequence; a
            // conductivity page, if created, is added after them.
            m_DeviceModel.WizardPages.Add ( m_InjectPage, WizardPageOrder.DeviceSpecificPages );
            m_DeviceModel.WizardPages.Add ( m_GeneralPage, WizardPageOrder.DeviceSpecificPages );
            m_DeviceModel.WizardPages.Add(m_PrepPage, WizardPageOrder.DeviceSpecificPages);
            m_DeviceModel.WizardPages.Add ( m_UserDefinedProgramPage, WizardPageOrder.DeviceSpecificPages );

            // This lookup runs whether or not "Capped" exists, but its result is only used inside
            // that branch. A null result gives the fractionation page a null context and adds no
            // extra fraction collection pages.
            Symbols.ISymbol fractionCollector = PlugInHelpers.FractionCollectionSubDevice(plugIn.Symbol);
            if (plugIn.Symbol.Child("Capped") is Symbols.INumericProperty)
            {
                // The fraction collector is a second device model on the same symbol, with its own
                // fraction view and wizard page.
                m_DeviceModelFractionCollector = plugIn.DeviceModels.Add( plugIn.Symbol,DeviceIcon.FractionCollector);
                IEditorDeviceView fractionCollectorView = m_DeviceModelFractionCollector.EditorDeviceViews.Add(EditorViewOrder.Fraction);

                FractionCollectionContext fractionCollectionContext = null;
                if(fractionCollector != null)
                {
                    fractionCollectionContext = PlugInHelpers.AddFractionCollectionPages(
                        fractionCollector,
                        m_DeviceModelFractionCollector,
                        fractionCollectorView,
                        WizardPageOrder.Fraction);
                }

                m_FractionationPage = m_DeviceModelFractionCollector.CreatePage(
                    new BasicFractionationPage(fractionCollectionContext),
                    Resources.FractionationPage,
                    plugIn.Symbol);

                m_FractionationPage.Description = Resources.FractionationPage;
                fractionCollectorView.Pages.Add(m_FractionationPage);

                m_DeviceModelFractionCollector.WizardPages.Add(m_FractionationPage, WizardPageOrder.Fraction);
            }

            //------Add for pH/conductivity related parameters------
            Symbols.INumericProperty maxPH = plugIn.Symbol.Child("MaxPH") as Symbols.INumericProperty;
            Symbols.INumericProperty prepVolume = plugIn.Symbol.Child("BufferTubingVolume") as Symbols.INumericProperty;

            if (prepVolume != null && maxPH != null)
            {
                // Only add the page if the buffer tubing volume > 500.
                if (prepVolume.Value > 500.0) 
                {
                    // The conductivity page joins the wizard only and is not added to the
                    // autosampler view below; m_PhConductivityPage stays null when either child is
                    // missing or the volume test fails.
                    ConductivityPage pHpage = new ConductivityPage ();
                    m_PhConductivityPage = m_DeviceModel.CreatePage ( pHpage, Resources.ConductivityPage, plugIn.Symbol );
                    m_PhConductivityPage.Description = Resources.ConductivityPage;
                    m_DeviceModel.WizardPages.Add ( m_PhConductivityPage, WizardPageOrder.DeviceSpecificPages );
                }
            }

            //---------end
            IEditorDeviceView view = m_DeviceModel.EditorDeviceViews.Add ( EditorViewOrder.AutoSampler );
            // The view receives the four main pages in the same order as the wizard.
            view.Pages.Add ( m_InjectPage );
            view.Pages.Add ( m_GeneralPage );

            view.Pages.Add(m_PrepPage);

            view.Pages.Add ( m_UserDefinedProgramPage );

            
        }

        private IDeviceModel m_DeviceModel;
        private IDeviceModel m_DeviceModelFractionCollector;
        IPage m_GeneralPage;
        IPage m_InjectPage;
        IPage m_PhConductivityPage;
        IPage m_PrepPage;
        IPage m_FractionationPage;
        IPage m_UserDefinedProgramPage;
    }
}
