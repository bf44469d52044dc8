using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer;
using Mivotor.DDK.V2.VPump.EditorPlugIn.Properties;
using Mivotor.Chromeleon.Help;

namespace Mivotor.DDK.V2.VPump.EditorPlugIn.MethodTransfer
{
    /// <summary>
    /// Transfer page for one target pump device. Initialize checks the source method, posts errors
    /// and warnings to the page, and translates gradient steps only for source pumps that passed
    /// the solvent and flow checks.
    /// </summary>
    public class TranslatePagePump : UserControl, IInitTransferDevicePage
    {
        #region Nested Structures
        /// <summary>
        /// Page-wide results. The multiple-usage error ends Initialize before any per-pump check
        /// runs.
        /// </summary>
        internal struct WarnErrorFlags
        {
            internal bool ErrorDeviceMultipleUsage { get; set; }
            internal bool WarnStepsToBeRemoved { get; set; }
            internal bool WarnServiceLevelAssignmentsToBeRemoved { get; set; }
            internal bool WarnServiceLevelCommandsToBeRemoved { get; set; }
        }

        /// <summary>
        /// Per-source-pump state. The first loop of Initialize fills it, and the second loop reads
        /// it to decide on translation.
        /// </summary>
        internal class PumpDevice
        {
            /// <summary>
            /// These errors block gradient translation for this pump only. The non-default mapping
            /// warning does not block it.
            /// </summary>
            internal struct WarnErrorFlagsPumpDevice
            {
                internal bool ErrorSolventGradientsImpossibleToTranslate { get; set; }
                internal bool ErrorFlowLimitExceeded { get; set; }
                internal bool WarnSolventGradientsNonDefaultMapping { get; set; }
            }

            /// <summary>
            /// Field rather than property because Initialize assigns members through
            /// device.WarnErrorFlagsPump. A struct returned by a property is a copy, and C# rejects
            /// assignments to its members.
            /// </summary>
            internal WarnErrorFlagsPumpDevice WarnErrorFlagsPump;
            internal int CountConfiguredSolvents { get; set; }
            internal ListTrackedProperties ListTrackedProperties { get; set; }
        }
        #endregion

        #region Member variables
        private ISymbol m_PumpModule;
        private readonly string m_SourceDriverId;
        private readonly MethodTranslationBase m_MethodTransferModule;
        /// <summary>
        /// Field rather than property so CheckMethodForWarnings can take it by ref and set its
        /// members in place.
        /// </summary>
        private WarnErrorFlags m_WarnErrorFlags;

        /// <summary>
        /// Suffixes appended to a child device's own name. InitializeTargetSettings accepts only a
        /// child that has all three as subfolders.
        /// </summary>
        private const string Wellness = "_Wellness";
        private const string Wellness_LeftBlock = "_Wellness_LeftBlock";
        private const string Wellness_RightBlock = "_Wellness_RightBlock";

        private IContainer components;
        private Label labelHint;
        #endregion

        internal TranslatePagePump(string sourceDriverId, MethodTranslationBase methodTransferModule)
        {
            m_MethodTransferModule = methodTransferModule;
            m_SourceDriverId = sourceDriverId;
            InitializeComponent();
        }

        #region IInitTransferDevicePage Members
        /// <summary>
        /// Method is invoked by the Transfer Editor when the UI needs to be initialized.
        /// </summary>
        /// <param name="page">This interface provides access to the Messages Collection, allowing the device adapter to generate translation notifications
        /// for the end user. It also provides access to explicit device name mappings.</param>
        /// <param name="plugInSymbol">tree structure of the source device (up to the device level).</param>
        /// <param name="editMethod">Provides abstract access to the complete source method.</param>
        /// <param name="aSourceSymbol">Provides abstract access to any subsymbol of plugInSymbol.</param>
        public void Initialize(IMethodTransferPage page, ISymbol plugInSymbol, IEditMethod editMethod, ISymbol aSourceSymbol)
        {
            Visible = false;
            if (page is IPageHelpSupport)
            {
                (page as IPageHelpSupport).TopicId = HelpTopicId.TransferMethodTargetPumpDevice;
            }

            // Runs before the checks so that m_PumpModule is set when TranslateGradientSteps uses
            // it as the target.
            InitializeTargetSettings(plugInSymbol);
            ISymbol sourceDeviceSymbol = MethodTranslationHelper.GetMainDevice(aSourceSymbol);
            //get all source pumps (should always be 1)
            List<ISymbol> listSourcePumps = m_MethodTransferModule.GetSourceSymbolPump(sourceDeviceSymbol);

            //first, we check multiple usage within the device group (between curves, pumps and oven)
            m_WarnErrorFlags.ErrorDeviceMultipleUsage = !CheckMultipleAssignedOwnDevices(page, sourceDeviceSymbol);
            // A duplicate target mapping stops Initialize here. No pump is checked or translated,
            // and symbol translation is disabled for the whole transfer.
            if (m_WarnErrorFlags.ErrorDeviceMultipleUsage)
            {
                page.Messages.AddMessage(AuditLevel.Error, Resources.Err_MultipleDevicesAssignment);
                m_MethodTransferModule.AllowTranslateSymbols = false;
                return;
            }

            List<PumpDevice> listPumpDevice = new List<PumpDevice>();
            // Pumps mapped to another target device are skipped entirely: no checks, no messages,
            // no translation.
            foreach (ISymbol aPumpDevice in listSourcePumps)
            {
                //we are only interested in those pumps mapped to our own pump device, we ignore those pump mapped to other pump devices
                if (IsMappedToOwnTargetDevice(page, plugInSymbol, aPumpDevice))
                {
                    PumpDevice device = new PumpDevice();
                    // Added before any check runs, so the second loop sees every mapped pump,
                    // including pumps that fail the checks.
                    listPumpDevice.Add(device);

                    device.CountConfiguredSolvents = m_MethodTransferModule.GetNumberOfSolventsABCDConfigured(aPumpDevice);

                    // Flow above the target maximum disables gradient translation on the module.
                    // It also marks this pump, so the second loop skips it.
                    device.WarnErrorFlagsPump.ErrorFlowLimitExceeded = m_MethodTransferModule.CheckFlowExceedingMax(page, editMethod, sourceDeviceSymbol, aPumpDevice);
                    if (device.WarnErrorFlagsPump.ErrorFlowLimitExceeded)
                    {
                        m_MethodTransferModule.AllowTranslateSolventGradients = false;
                        page.Messages.AddMessage(AuditLevel.Error, Resources.Err_FlowLimitExceeded);
                    }
                    //get all properties which have been changed by the method and check for custom linear mixer event occurrences
                    device.ListTrackedProperties = m_MethodTransferModule.CollectRampSteps(page, editMethod, sourceDeviceSymbol, aPumpDevice);

                    // A null or empty list means no ramp steps were tracked, and both solvent
                    // checks are skipped. The binary translation always returns an empty list.
                    if (device.ListTrackedProperties != null && device.ListTrackedProperties.Count > 0)
                    {
                        int countUsedSolvents = m_MethodTransferModule.GetSourceNumberOfABCDSolventsUsedMax(device.ListTrackedProperties);
                        //source solvents ABCD used in method > target solvents ABCD configured (only relevant for custom mixer events)
                        int countTargetSolventsConfigured = m_MethodTransferModule.GetTargetNumberOfSolventsConfigured();

                        // Example: if the method uses 4 solvents and the target has 2 configured,
                        // the error reads "4, 2" and gradients are not translated.
                        if (countTargetSolventsConfigured < countUsedSolvents)
                        {
                            page.Messages.AddMessage(AuditLevel.Error, String.Format(Resources.Err_TransferTooManySolvents, countUsedSolvents, countTargetSolventsConfigured));
                            device.WarnErrorFlagsPump.ErrorSolventGradientsImpossibleToTranslate = true;
                            m_MethodTransferModule.AllowTranslateSolventGradients = false;
                        }
                    }

                    //custom mixer events involve solvents -> check solvent combinations
                    if (device.ListTrackedProperties != null && device.ListTrackedProperties.Count > 0)
                    {
                        MethodTranslationBase.ErrorIdsCheckSolvents errorSolvents = m_MethodTransferModule.CheckNumberOfEluents(page, device.ListTrackedProperties);
                        // Mismatches are errors. A/C-only and B/D-only use are warnings that keep
                        // translation allowed. Any other result, such as None, adds no message.
                        switch (errorSolvents)
                        {
                            // @error defines
                            case MethodTranslationBase.ErrorIdsCheckSolvents.MismatchSolventsAC:
                                page.Messages.AddMessage(AuditLevel.Error, String.Format(Resources.Err_CombinationSolventsAC, aPumpDevice.Path));
                                break;
                            case MethodTranslationBase.ErrorIdsCheckSolvents.MismatchSolventsBD:
                                page.Messages.AddMessage(AuditLevel.Error, String.Format(Resources.Err_CombinationSolventsBD, aPumpDevice.Path));
                                break;
                            case MethodTranslationBase.ErrorIdsCheckSolvents.MismatchSolventsAC_BD:
                                page.Messages.AddMessage(AuditLevel.Error, String.Format(Resources.Err_CombinationSolventsAC_BD, aPumpDevice.Path));
                                break;
                            // @warning defines
                            case MethodTranslationBase.ErrorIdsCheckSolvents.UsesSolventsACOnly:
                                page.Messages.AddMessage(AuditLevel.Warning, Resources.Warn_NonStandardEluentMappingAC);
                                break;
                            case MethodTranslationBase.ErrorIdsCheckSolvents.UsesSolventsBDOnly:
                                page.Messages.AddMessage(AuditLevel.Warning, Resources.Warn_NonStandardEluentMappingBD);
                                break;
                        }
                         // Only mismatch results block gradient translation. The A/C-only and
                         // B/D-only results just mark the solvent mapping as non-default.
                         if (errorSolvents == MethodTranslationBase.ErrorIdsCheckSolvents.MismatchSolventsAC ||
                            errorSolvents == MethodTranslationBase.ErrorIdsCheckSolvents.MismatchSolventsBD ||
                            errorSolvents == MethodTranslationBase.ErrorIdsCheckSolvents.MismatchSolventsAC_BD )
                         {
                            device.WarnErrorFlagsPump.ErrorSolventGradientsImpossibleToTranslate = true;
                            m_MethodTransferModule.AllowTranslateSolventGradients = false;
                         }
                         else if (errorSolvents == MethodTranslationBase.ErrorIdsCheckSolvents.UsesSolventsACOnly ||
                                 errorSolvents == MethodTranslationBase.ErrorIdsCheckSolvents.UsesSolventsBDOnly)
                         {
                             m_MethodTransferModule.IsDefaultMappingSolventGradients = false;
                    }
                    }

                    // The pressure and flow-ramp checks run for every mapped pump, even one that
                    // already failed the flow or solvent checks.
                    m_MethodTransferModule.CheckPressureLimits(editMethod, aPumpDevice, m_MethodTransferModule.SymbolPumpDevice, page);
                    m_MethodTransferModule.CheckMaximumFlowRamps(editMethod, aPumpDevice, m_MethodTransferModule.SymbolPumpDevice, page);
                }
            }

            foreach (PumpDevice sourcePumpDevice in listPumpDevice)
            {
                // Translation depends on this pump's own flags and on the module accepting the
                // source driver id. The module-wide AllowTranslateSolventGradients flag is not
                // read here, so one failing pump does not stop another.
                if (!sourcePumpDevice.WarnErrorFlagsPump.ErrorSolventGradientsImpossibleToTranslate &&
                     !sourcePumpDevice.WarnErrorFlagsPump.ErrorFlowLimitExceeded &&
                     m_MethodTransferModule.IsResponsibleFor(m_SourceDriverId))
                {
                    // m_PumpModule is the child that InitializeTargetSettings picked. It is null
                    // when no child matched on any call so far. Steps are created with
                    // bShowUiDescription false.
                    m_MethodTransferModule.TranslateGradientSteps(page, m_PumpModule, sourcePumpDevice.ListTrackedProperties,
                        sourcePumpDevice.CountConfiguredSolvents,
                        false);
                }
            }

            //finally we collect warnings for step or command removal
            CheckMethodForWarnings(page, editMethod, sourceDeviceSymbol, ref m_WarnErrorFlags);
            if (m_WarnErrorFlags.WarnServiceLevelAssignmentsToBeRemoved)
                page.Messages.AddMessage(AuditLevel.Warning, Resources.Warn_ServiceLevelAssignments_WillBeRemoved);
            if (m_WarnErrorFlags.WarnServiceLevelCommandsToBeRemoved)
                page.Messages.AddMessage(AuditLevel.Warning, Resources.Warn_ServiceLevelCommands_WillBeRemoved);
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Extracts pump name from this UI device tree structure. This is not necessarily identical to the first child!
        /// Set pump target path preset
        /// </summary>
        /// <param name="target"></param>
        private void InitializeTargetSettings(ISymbol target)
        {
            //by convention, the subfolders within the device folder is the  _Wellness / _Wellness_LeftBlock / _Wellness_RightBlock structure.
            //We take the child folder which holds these subfolders
            List<ISymbol> pumpModule = new List<ISymbol>(from d in target.Children
                                                         where d is IDevice
                                                         && d.Child(d.Name + Wellness) != null
                                                         && d.Child(d.Name + Wellness_LeftBlock) != null
                                                         && d.Child(d.Name + Wellness_RightBlock) != null
                                                         select d);
            // With zero or several matching children, m_PumpModule keeps its previous value, which
            // is null on first use.
            if (pumpModule.Count == 1)
            {
                 //child exist (precondition)
                 m_PumpModule = pumpModule[0];
            }
            
        }
        /// <summary>
        /// Check is there is any device that has been assigned multiple targets, that also include the device itself.
        /// We are looking for S1 -> S1 while S2->S3 is accepted. Once a mixture exists, we also accept outside mapping like S3 -> T
        /// Normally, this check is not necessary as the transfer manager restricts this, but we should be safe as a developer
        /// might use the IMethodTransferDevice in a wrong way.
        /// </summary>
        /// <param name="page"></param>
        /// <param name="sourceDeviceSymbol"></param>
        /// <returns>true - no circular mapping of own devices found, false otherwise</returns>
        private bool CheckMultipleAssignedOwnDevices(IMethodTransferPage page, ISymbol sourceDeviceSymbol)
        {
            List<ISymbol> listAssignedTargetDevices = new List<ISymbol>();

            GetTargetDevices(page, sourceDeviceSymbol, ref listAssignedTargetDevices);

            foreach (ISymbol aTarget in listAssignedTargetDevices)
            {
                // Duplicates are found by equal Path, not by reference. The first target path that
                // appears twice fails the check.
                List<ISymbol> list = listAssignedTargetDevices.FindAll(d => d.Path == aTarget.Path);
                if (list.Count > 1)
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Collect all assigned target devices and setup a collection. Will be used to identifiy any duplicates.
        /// </summary>
        /// <param name="page"></param>
        /// <param name="sourceDeviceSymbol"></param>
        /// <param name="listAssignedTargetDevices">list emptied by function caller before!</param>
        private void GetTargetDevices(IMethodTransferPage page, ISymbol sourceDeviceSymbol, ref List<ISymbol> listAssignedTargetDevices)
        {
            //get all source pump modules and their assigned targets
            foreach (ISymbol aSourcePumpModule in sourceDeviceSymbol.ChildrenOfType(SymbolType.Device))
            {
                //the member device folder, like pumpdevice1, pumpdevice2
                foreach (ISymbol aSourcePumpDevice in aSourcePumpModule.ChildrenOfType(SymbolType.Device))
                {
                    // The recursive call treats each member device as a new root and adds the
                    // mappings of that device's own device children.
                    GetTargetDevices(page, aSourcePumpDevice, ref listAssignedTargetDevices);
                }
                // Null means the module has no mapped target. Such modules add nothing, so
                // unmapped devices never count as duplicates.
                ISymbol mappedDevice = page.DefaultTargetDevice(aSourcePumpModule.Path);
                if (mappedDevice != null)
                {
                    listAssignedTargetDevices.Add(mappedDevice);
                }
            }
        }

        ///<summary>
        ///Collects the path from the target device. Then iterates over each child of targetsymboltree. If one child name's match the target device it is mapped and true is returned. 
        ///</summary>
        /// <param name="page">Accesses DefaultTargetDevicePath from IMethodTransferPage</param>
        /// <param name="targetSymbolTree">for each children of targetsymboltreeis checked if path is equal to targetdevicename. If yes true is returned.</param>
        /// <param name="sourceSymbol">source device which is checked for a mapped target device</param>
        ///<returns> A boolean flag indicating true if its mapped otherwise false.</returns>
        private bool IsMappedToOwnTargetDevice(IMethodTransferPage page, ISymbol targetSymbolTree, ISymbol sourceSymbol)
        {
            // With no target mapping there is no target path to compare.
            if (!MethodTranslationHelper.HasTargetDevice(page, sourceSymbol as IDevice))
            {
                return false;
            }
            //get the configured target device path
            string targetDevicePath = page.DefaultTargetDevicePath(sourceSymbol.Path);
            //check if it is mapped to one of our own devices
            foreach (ISymbol device in targetSymbolTree.ChildrenOfType(SymbolType.Device))
            {
                // Exact string comparison of paths. Only direct device children of the target tree
                // count, not deeper ones.
                if (targetDevicePath.Equals(device.Path))
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Iterate over all steps and check for service level settings
        /// </summary>
        /// <param name="page"></param>
        /// <param name="editMethod"></param>
        /// <param name="sourceSymbolPumpModule"></param>
        /// <param name="warnErrorFlags"></param>
        private void CheckMethodForWarnings(IMethodTransferPage page, IEditMethod editMethod, ISymbol sourceSymbolPumpModule, ref WarnErrorFlags warnErrorFlags)
        {
            //iterate over method steps and check for possible loose - service level assignments and commands will be always lost
            foreach (IStage aStage in editMethod.Stages)
            {
                foreach (ITimeStep timeStep in aStage.TimeSteps)
                {
                    foreach (ISymbolStep symbolStep in timeStep.SymbolSteps)
                    {
                        // Null steps and steps without a symbol carry nothing to map, so both are
                        // skipped.
                        if (symbolStep == null)
                        {
                            continue;    //preset steps -> no symbol
                        }
                        if (symbolStep.Symbol == null)
                        {
                            continue;
                        }

                        //here is where the problem with functions and arguments might arise - be careful!
                        ISymbol currentDevice = (symbolStep.Symbol.Parent.Type == SymbolType.Command) ? currentDevice = symbolStep.Symbol.Parent.Parent : symbolStep.Symbol.Parent;

                        //get the path of the device/module
                        Regex re = new Regex("^" + currentDevice.Path + "\\.");
                        // Removes the device path and its dot once, leaving a device-relative
                        // path. Example: "Pump.Flow.Nominal" under device "Pump" becomes
                        // "Flow.Nominal", which is then looked up under the mapped target.
                        string symbolRelativePath = re.Replace(symbolStep.Symbol.Path, "", 1);
                        // Only steps that belong to the source pump module are checked.
                        if (MethodTranslationHelper.GetMainDevice(currentDevice) == sourceSymbolPumpModule)
                        {
                            //returns null, if SearchSourceFor= none, or if the mapping cannot be found
                            IDevice mappedTarget = page.DefaultTargetDevice(currentDevice.Path);
                            if (mappedTarget != null)     //check all symbols only for mapped devices
                            {
                                //checking all the time
                                ISymbol mappedTargetSymbol = mappedTarget.Child(symbolRelativePath);
                                // A warning needs the symbol to exist on the target at service
                                // level. A symbol missing from the target raises nothing here.
                                if (mappedTargetSymbol != null && mappedTargetSymbol.AuditLevel == AuditLevel.ServiceLevelData) //device is service level - setting or command
                                {
                                    // Properties flag assignment removal, and any other symbol
                                    // flags command removal. This method only ever sets flags to
                                    // true.
                                    if (mappedTargetSymbol is IProperty)
                                    {
                                        warnErrorFlags.WarnServiceLevelAssignmentsToBeRemoved = true;
                                    }
                                    else
                                    {
                                        warnErrorFlags.WarnServiceLevelCommandsToBeRemoved = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
       #endregion

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TranslatePagePump));
            labelHint = new Label();
            SuspendLayout();
            // 
            // labelHint
            // 
            resources.ApplyResources(labelHint, "labelHint");
            labelHint.Name = "labelHint";
            // 
            // TranslatePagePump
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(labelHint);
            Name = "TranslatePagePump";
            ResumeLayout(false);
        }
        #endregion
    }
} // namespace
