/*
 * Editor plug-in for the pump driver whose ID is in the attribute: initialization creates flow
 * units, and receiving the plug-in info subscribes it to the method-transfer events. Each event
 * handler tests the source driver ID against four translation classes in a fixed order and hands
 * the work to the first one that claims it. The chosen translation module is created lazily with
 * the plug-in symbol. The capability query also requires this plug-in's own DriverID child to
 * match the attribute ID. InitializePlugInInfo must run first, since the handlers and modules
 * depend on the symbol it stores.
 */
using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.DDK.Common.PlugInTools;
using Mivotor.DDK.V2.VPump.EditorPlugIn.MethodTransfer;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.PumpComponents;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.DDK.V2.VPump.EditorPlugIn
{
    [DriverIDAttribute("Brimerel.Vanquish.BinaryPump")]
    public class VPumpPlugIn : IInitEditorPlugIn, ISupportPlugInInfo
    {
        /// <summary>
        /// Name of the child string property that holds this plug-in's driver ID.
        /// </summary>
        const string StrDriverId = "DriverID";
        /// <summary>
        /// Set in InitializePlugInInfo before the event handlers are subscribed; each translation
        /// module receives it when created.
        /// </summary>
        ISymbol m_PlugInSymbol;
        private MethodTranslationUltiMateDgp m_UltimateDgpTranslation;
        private MethodTranslationUltiMateHpg m_UltimateHpgTranslation;
        private MethodTranslationUltiMateLpg m_VanquishQuaternaryTranslation;
        private VanquishBinaryTranslation m_VanquishBinaryTranslation;

        public void Initialize(IEditorPlugIn plugIn)
        {
            var pumpSystemSolutionSupport = new PumpSystemSolutionSupport(plugIn);
            // ToList enumerates the returned sequence at once; the list itself is discarded.
            PlugInCommon.CreateFlowUnits(plugIn, pumpSystemSolutionSupport).ToList();
        }

        /// <summary>
        /// Each module property creates its module on first use and afterwards returns that same
        /// instance, so all later events share it.
        /// </summary>
        internal MethodTranslationUltiMateDgp UltimateDgpTranslationModule
        {
            get
            {
                if (m_UltimateDgpTranslation == null)
                {
                    m_UltimateDgpTranslation = new MethodTranslationUltiMateDgp(m_PlugInSymbol);
                }

                return m_UltimateDgpTranslation;
            }
        }

        internal MethodTranslationUltiMateHpg UltimateHpgTranslationModule
        {
            get
            {
                if (m_UltimateHpgTranslation == null)
                {
                    m_UltimateHpgTranslation = new MethodTranslationUltiMateHpg(m_PlugInSymbol);
                }

                return m_UltimateHpgTranslation;
            }
        }

        internal MethodTranslationUltiMateLpg VanquishQuaternaryTranslationModule
        {
            get
            {
                if (m_VanquishQuaternaryTranslation == null)
                {
                    m_VanquishQuaternaryTranslation = new MethodTranslationUltiMateLpg(m_PlugInSymbol);
                }

                return m_VanquishQuaternaryTranslation;
            }
        }

        internal VanquishBinaryTranslation VanquishBinaryTranslationModule
        {
            get
            {
                if (m_VanquishBinaryTranslation == null)
                {
                    m_VanquishBinaryTranslation = new VanquishBinaryTranslation(m_PlugInSymbol);
                }

                return m_VanquishBinaryTranslation;
            }
        }

        public void InitializePlugInInfo(IEditorPlugInInfo editorPlugInInfo)
        {
            m_PlugInSymbol = editorPlugInInfo.Symbol;

            // Only transfer-capable info carries MethodTransferInfo; for other info only the
            // symbol is stored and no transfer events are handled.
            if (editorPlugInInfo is ITransferPlugInInfo)
            {
                var transferPlugInInfo = editorPlugInInfo as ITransferPlugInInfo;
                transferPlugInInfo.MethodTransferInfo.OnQueryTranslationCapabilities += InfoOnQueryTranslationCapabilities;
                transferPlugInInfo.MethodTransferInfo.OnQueryTargetDevice += InfoOnQueryTargetDevice;
                transferPlugInInfo.MethodTransferInfo.OnTranslateSymbol += InfoOnTranslateSymbol;
                transferPlugInInfo.MethodTransferInfo.OnCreateDevicePage += InfoOnOnCreateDevicePage;
                transferPlugInInfo.MethodTransferInfo.OnExecuteTransferAction += InfoOnOnExecuteTransferAction;
            }
        }


        #region private class Methods
        

        /// <summary>
        /// Result stays untouched when the DriverID property is missing, differs from the attribute
        /// ID, or no class claims the source; a source claimed by MethodTranslationUltiMateDgp gets
        /// Partly, the other three get Compatible.
        /// </summary>
        private void InfoOnQueryTranslationCapabilities(object sender, QueryTranslationCapabilitiesEventArgs queryArgs)
        {
            var driverId = m_PlugInSymbol.Child(StrDriverId) as IStringProperty;
            if (driverId != null)
            {
                // Ordinal, case-sensitive comparison with the same ID as in the class attribute.
                if (driverId.Value.Equals("Brimerel.Vanquish.BinaryPump"))
                {
                    if (VanquishBinaryTranslation.ResponsibleFor(queryArgs.SourceDriverID))
                    {
                        queryArgs.Result = TranslationCapability.Compatible;
                    }
                    else if (MethodTranslationUltiMateLpg.ResponsibleFor(queryArgs.SourceDriverID))
                    {
                        queryArgs.Result = TranslationCapability.Compatible;
                    }
                    else if (MethodTranslationUltiMateHpg.ResponsibleFor(queryArgs.SourceDriverID))
                    {
                        queryArgs.Result = TranslationCapability.Compatible;
                    }
                    else if (MethodTranslationUltiMateDgp.ResponsibleFor(queryArgs.SourceDriverID))
                    {
                        queryArgs.Result = TranslationCapability.Partly;
                    }
                }
            }
        }

        /// <summary>
        /// Only the first class whose ResponsibleFor accepts the ID handles the event, checked in
        /// the same order as in the other handlers; with no match the arguments stay unchanged.
        /// </summary>
        private void InfoOnQueryTargetDevice(object sender, QueryTargetDeviceEventArgs queryArgs)
        {
            if (VanquishBinaryTranslation.ResponsibleFor(queryArgs.SourceDriverID))
            {
                VanquishBinaryTranslationModule.GetTranslateTarget(queryArgs);
            }
            else if (MethodTranslationUltiMateLpg.ResponsibleFor(queryArgs.SourceDriverID))
            {
                VanquishQuaternaryTranslationModule.GetTranslateTarget(queryArgs);
            }
            else if (MethodTranslationUltiMateHpg.ResponsibleFor(queryArgs.SourceDriverID))
            {
                UltimateHpgTranslationModule.GetTranslateTarget(queryArgs);
            }
            else if (MethodTranslationUltiMateDgp.ResponsibleFor(queryArgs.SourceDriverID))
            {
                UltimateDgpTranslationModule.GetTranslateTarget(queryArgs);
            }
        }

        /// <summary>
        /// Same dispatch order as the target query, so a source is translated by the same module
        /// that chose its target.
        /// </summary>
        private void InfoOnTranslateSymbol(object sender, TranslateSymbolEventArgs args)
        {
            if (VanquishBinaryTranslation.ResponsibleFor(args.SourceDriverID))
            {
                VanquishBinaryTranslationModule.TranslateSymbol(args);
            }
            else if (MethodTranslationUltiMateLpg.ResponsibleFor(args.SourceDriverID))
            {
                VanquishQuaternaryTranslationModule.TranslateSymbol(args);
            }
            else if (MethodTranslationUltiMateHpg.ResponsibleFor(args.SourceDriverID))
            {
                UltimateHpgTranslationModule.TranslateSymbol(args);
            }
            else if (MethodTranslationUltiMateDgp.ResponsibleFor(args.SourceDriverID))
            {
                UltimateDgpTranslationModule.TranslateSymbol(args);
            }
        }

        /// <summary>
        /// The page gets the source driver ID and the module chosen by the same order; with no
        /// match PageControl stays as it was.
        /// </summary>
        private void InfoOnOnCreateDevicePage(object sender, CreateDevicePageEventArgs args)
        {
            if (VanquishBinaryTranslation.ResponsibleFor(args.SourceDriverID))
            {
                args.PageControl = new TranslatePagePump(args.SourceDriverID,VanquishBinaryTranslationModule);
            }
            else if (MethodTranslationUltiMateLpg.ResponsibleFor(args.SourceDriverID))
            {
                args.PageControl = new TranslatePagePump(args.SourceDriverID, VanquishQuaternaryTranslationModule);
            }
            else if (MethodTranslationUltiMateHpg.ResponsibleFor(args.SourceDriverID))
            {
                args.PageControl = new TranslatePagePump(args.SourceDriverID, UltimateHpgTranslationModule);
            }
            else if (MethodTranslationUltiMateDgp.ResponsibleFor(args.SourceDriverID))
            {
                args.PageControl = new TranslatePagePump(args.SourceDriverID, UltimateDgpTranslationModule);
            }
        }

        /// <summary>
        /// Both casts are tried independently, so an action of neither type is ignored; an insert
        /// action gets the whole component, while a value-change action gets only its edited
        /// method.
        /// </summary>
        private void InfoOnOnExecuteTransferAction(object sender, ExecuteActionEventArgs translateActionEventArgs)
        {
            var insertStageAction = translateActionEventArgs.Action as InsertStepTransaction;
            if (insertStageAction != null)
            {
                insertStageAction.Execute(translateActionEventArgs.Component);
            }
            var noteStageAction = translateActionEventArgs.Action as TranslationActionStepChangeValue;
            if (noteStageAction != null)
            {
                noteStageAction.Execute(translateActionEventArgs.Component.EditMethod);
            }
        }
        #endregion
    }
}
