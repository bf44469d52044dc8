/*
 * Builds the startup settings tree and startup tasks for a pump device. The constructor checks its
 * arguments, reads the flow property and solvent structs, and sets three flags: whether the pump
 * is isocratic, whether its model number starts with "VH", and whether it needs a manual purge.
 * CreateComponents then builds the pressure, flow, solvent-selection, purge and flush parts in
 * that order and attaches their nodes under the device node. The flags decide whether the
 * SmartStroke category, the flush category and the screw messages are created. Purge tasks are
 * gated by Enabler, so they act only while both the device node and the purge category are
 * selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.StartupComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using DeviceHelper = Mivotor.Chromeleon.DDK.V2.Symbols.DeviceHelper;
using Mivotor.Chromeleon.DDK.V2.Symbols.TypeHelper;
using Mivotor.DDK.V2.VPump.SmartXPlugIn.Properties;

namespace Mivotor.DDK.V2.VPump.SmartXPlugIn
{
    public class StartupPumpFlowDeviceComponent : StartupDeviceBase
    {
        /// <summary>
        /// Becomes the flow ramp's MinimumDuration, so the ramp from StartFlow lasts at least one
        /// minute.
        /// </summary>
        private const double DefaultFlowRampMinDurationMinutes = 1.0;
        private ISymbol DeviceSymbol { get; set; }
        private ISmartXSettingsNode DeviceNode { get; set; }
        private INumericProperty Flow { get; set; }

        public double DefaultFinalFlow { get; set; }
        public double DefaultPurgeFlow { get; set; }
        public double DefaultZeroFlow { get; set; }

        public ISymbol PressureChannel { get; private set; }

        private const DeviceCategory Category = DeviceCategory.Pump;

        /// <summary>
        /// These three flags are set once in the constructor and only read afterwards.
        /// </summary>
        readonly bool m_IsIsocratic;
        readonly bool m_IsHorizon;
        readonly bool m_NeedsManualPurge;

        ApplicationSolventSettings m_ApplicationSolventSettings;
        PumpFlowSettings m_FlowSettings;
        StartupPumpPressureComponent m_PumpPressureComponent;
        ISmartXCategoryNode m_SolventSelectionCategory;
        ISmartXCategoryNode m_PumpPurgeCategory;
        ISmartXCategoryNode m_PumpFlushSystemCategory;
        ISmartXCategoryNode m_smartStrokeCategory;
        /// <summary>
        /// The same solvent state object is passed to InitSolventStateTask, FlowRampTask and
        /// FlushSystemTask.
        /// </summary>
        readonly PumpSolventState m_SolventState;
        StageDelayTask m_stageDelayTask;

        /// <summary>
        /// Throws ArgumentNullException for a null symbol or node, and ArgumentException when the
        /// pump has no flow symbol.
        /// </summary>
        public StartupPumpFlowDeviceComponent(ISmartStartup startup, ISymbol deviceSymbol, ISmartXSettingsNode parentSettingsNode)
            : base(startup)
        {
            if (deviceSymbol == null)
            {
                throw new ArgumentNullException("deviceSymbol");
            }
            if (parentSettingsNode == null)
            {
                throw new ArgumentNullException("parentSettingsNode");
            }

            DeviceSymbol = deviceSymbol;
            DeviceNode = parentSettingsNode;

            ISymbol flowSymbol = DeviceHelper.GenericPump.GetFlowSymbol(DeviceSymbol);
            if (flowSymbol == null)
            {
                throw new ArgumentException(Resources.DeviceMustHaveAFlowProperty, "deviceSymbol");
            }
            // Flow holds the result of an 'as' cast, so it is null if the flow symbol is not an
            // INumericProperty.
            Flow = flowSymbol as INumericProperty;

            DefaultFinalFlow = 1.0;
            DefaultPurgeFlow = 5.0;
            DefaultZeroFlow = 0.0;
            var solventStructs = new List<IStruct>(DeviceHelper.GenericPump.GetSolventSymbols(DeviceSymbol, false));
            m_SolventState = new PumpSolventState(solventStructs);
            // The lambdas read DeviceNode.CanCreateSteps each time the tasks call them, not once
            // at construction.
            Tasks.Add(new InitSolventStateTask(m_SolventState, () => DeviceNode.CanCreateSteps), Category, StartupScope.Startup);
            Tasks.Add(new SolventNamesTask(SmartX, DeviceSymbol, () => DeviceNode.CanCreateSteps), Category, StartupScope.Startup);

            // The pump counts as isocratic when no solvent struct has a DefaultSetProperty. An
            // empty list also gives true, because All returns true on an empty sequence.
            m_IsIsocratic = solventStructs.All(symbol => symbol.DefaultSetProperty == null);

            string modelNo = DeviceHelper.GenericDevice.GetModelNo(DeviceSymbol);
            // A null or empty model number is treated as not starting with "VH".
            m_IsHorizon = !string.IsNullOrEmpty(modelNo) && modelNo.StartsWith("VH");

            if (m_IsHorizon)
            {
                m_NeedsManualPurge = false;
            }
            else
            {
                // The comparison with 1 uses a lifted nullable comparison. A null value, which
                // means the property is missing, makes it false, as does 0. In both cases a manual
                // purge is needed, and only an online value of exactly 1 clears the flag.
                double? purgeViaSampler = GetPurgeViaSamplerAvailable(DeviceSymbol);
                if (purgeViaSampler == 1)
                {
                    m_NeedsManualPurge = false;
                }
                else
                {
                    m_NeedsManualPurge = true;
                }
            }
        }

        /// <summary>
        /// Pressure must be created first, because CreateFlowComponents reads the pressure limit
        /// nodes. Flow must come before flush, because FlushSystemTask takes
        /// m_ApplicationSolventSettings. The Children.Add calls below fix the display order: final
        /// flow, pressure, solvent selection, purge, flush, SmartStroke. Any application solvent
        /// nodes come ahead of these, since CreateFlowComponents already added them.
        /// </summary>
        public override void CreateComponents()
        {
            CreatePressureComponents();
            CreateFlowComponents();
            CreateSolventSelectionComponents();
            CreatePurgeComponents();
            CreateFlushComponents();

            DeviceNode.Children.Add(m_FlowSettings.FinalFlowNode);
            if (m_PumpPressureComponent != null)
            {
                m_PumpPressureComponent.AddSettingsNodesToParent(DeviceNode);
            }
            DeviceNode.Children.Add(m_SolventSelectionCategory);
            DeviceNode.Children.Add(m_PumpPurgeCategory);
            if (m_PumpFlushSystemCategory != null)
            {
                DeviceNode.Children.Add(m_PumpFlushSystemCategory);
            }
            if (m_smartStrokeCategory != null)
            {
                DeviceNode.Children.Add(m_smartStrokeCategory);
            }
        }
        private void CreateFlowComponents()
        {
            if (!m_IsIsocratic)
            {
                m_ApplicationSolventSettings = new ApplicationSolventSettings(SmartX, DeviceSymbol);
            }
            // Converts DefaultFinalFlow, which is 1.0 ml/min unless changed, into the flow
            // property's unit. That converted value, not DefaultZeroFlow, is the fourth argument
            // to PumpFlowSettings.
            double zeroFlow = TypeHelper.ConvertUnitOfConstant(Flow.DataType, "ml/min", DefaultFinalFlow, true);
            m_FlowSettings = new PumpFlowSettings(DeviceSymbol, Flow, SmartX, zeroFlow);
            m_FlowSettings.FinalFlowNode.IsAdvancedSetting = false;

            // Stays null for isocratic pumps, so they get no application solvent nodes.
            if (m_ApplicationSolventSettings != null)
            {
                m_ApplicationSolventSettings.AddSettingsNodesToParent(DeviceNode);
            }

            // Both limits are null when no pressure component exists, and FlowRampTask receives
            // them as null.
            ISmartXPropertyNode lowerLimitSettings = m_PumpPressureComponent != null ? m_PumpPressureComponent.LowerLimitSettings : null;
            ISmartXPropertyNode upperLimitSettings = m_PumpPressureComponent != null ? m_PumpPressureComponent.UpperLimitSettings : null;
            
// With the defaults, the ramp starts at DefaultZeroFlow (0.0) and runs for at least
// DefaultFlowRampMinDurationMinutes.
FlowRampTask flowTask =
                new FlowRampTask(DeviceSymbol, Flow, m_FlowSettings, m_ApplicationSolventSettings, m_SolventState, lowerLimitSettings, upperLimitSettings)
                {
                    StartFlow = DefaultZeroFlow,
                    MinimumDuration = MethodTime.FromMinutes(DefaultFlowRampMinDurationMinutes)
                };

            Tasks.Add(flowTask, Category, StartupScope.Startup);

            // if the pump is a horizon, we need to add a SmartStroke Check Menu Item and connect it to the
            // SmartStroke property on the Device component.
            if (m_IsHorizon)
            {
                // get hold of the SmartStroke check box
                IProperty smartStrokeProperty = DeviceSymbol.Child("SmartStroke") as IProperty;
                // If the device has no SmartStroke child property, m_smartStrokeCategory stays
                // null and CreateComponents skips it.
                if (smartStrokeProperty != null)
                {
                    // create the SmartStroke check item
                    ISmartXPropertyNode smartXPropertyNode = SmartX.Settings.CreatePropertyNode(smartStrokeProperty, Resources.SmartStroke, 0.0);
                    smartXPropertyNode.HelpText = Resources.StartupSettingsSmartStrokeHelpText;

                    // start building up the SmartStroke checkbox component in the Flow Category of Pumps
                    m_smartStrokeCategory = Settings.CreateCategoryNode(new SettingsID(DeviceSymbol, "SmartStrokeCategory"),
                        Resources.StartupSettingsSmartStroke);
                    // The category is advanced, can be selected by the user, and is not selected
                    // by default.
                    m_smartStrokeCategory.IsAdvancedSetting = true;
                    m_smartStrokeCategory.SetSelectable(true);
                    m_smartStrokeCategory.UpdateDefaultSelected(false);
                    m_smartStrokeCategory.Children.Add(smartXPropertyNode);

                    // connect the SmartStroke checkbox to it's property in the InstrumentMethodDriver on the Device component
                    Tasks.Add(new SimplePropertyTask(smartXPropertyNode, SmartStartupStage.System.ToString()), Category, StartupScope.Startup);
                }
            }
        }
        private void CreatePressureComponents()
        {
            // Takes the first numeric channel whose audit level is OperationalStatus or higher.
            // PressureChannel is null when there is none.
            PressureChannel = GetChannels().FirstOrDefault();
            m_PumpPressureComponent = new StartupPumpPressureComponent(SmartX, DeviceSymbol, DeviceNode, PressureChannel);
        }
        private void CreateSolventSelectionComponents()
        {
            m_SolventSelectionCategory = Settings.CreateCategoryNode(new SettingsID(DeviceSymbol, "SolventSelection"), Resources.StartupSettingsSolventSelection);
            m_SolventSelectionCategory.HelpText = Resources.StartupSettingsSolventSelectionHelpText;
            m_SolventSelectionCategory.SetSelectable(true);
            m_SolventSelectionCategory.IsAdvancedSetting = false;

            // Both selectors are 'as' casts and are passed to CreatePropertyNode with a null
            // default value.
            var selectorA = DeviceSymbol.Child("%A_Selector") as INumericProperty;
            var selectorB = DeviceSymbol.Child("%B_Selector") as INumericProperty;
            var selectorANode = SmartX.Settings.CreatePropertyNode(selectorA, Resources.StartupSettingsPercentASelector, null);
            selectorANode.HelpText = Resources.StartupSettingsPercentASelectorHelpText;
            var selectorBNode = SmartX.Settings.CreatePropertyNode(selectorB, Resources.StartupSettingsPercentBSelector, null);
            selectorBNode.HelpText = Resources.StartupSettingsPercentBSelectorHelpText;

            m_SolventSelectionCategory.Children.Add(selectorANode);
            m_SolventSelectionCategory.Children.Add(selectorBNode);

            // These two tasks are added without a StartupScope argument, unlike the other startup
            // tasks here.
            Tasks.Add(new SimplePropertyTask(selectorANode, SmartStartupStage.System.ToString()), Category);
            Tasks.Add(new SimplePropertyTask(selectorBNode, SmartStartupStage.System.ToString()), Category);
        }
        private void CreatePurgeComponents()
        {
            m_PumpPurgeCategory = Settings.CreateCategoryNode(new SettingsID(DeviceSymbol, "PurgePump"), Resources.StartupSettingsPurgePump);
            m_PumpPurgeCategory.HelpText = Resources.StartupSettingsPurgePumpHelpText;
            m_PumpPurgeCategory.SetSelectable(true);
            m_PumpPurgeCategory.IsAdvancedSetting = false;

            var purgeFlow = DeviceSymbol.Child("PurgeFlow") as INumericProperty;
            var purgeTime = DeviceSymbol.Child("PurgeTime") as INumericProperty;
            var purgeProperty = DeviceSymbol.Child("Purge") as INumericProperty;

            // Explicit defaults of 3.0 purge flow and 60 purge time are supplied only for
            // manual-purge pumps. Other pumps pass null as the default.
            double? purgeFlowDefault = null;
            if (m_NeedsManualPurge)
            {
                purgeFlowDefault = 3.0;
            }

            var purgeFlowNode = SmartX.Settings.CreatePropertyNode(purgeFlow, Resources.StartupSettingsPurgeFlow, purgeFlowDefault);
            purgeFlowNode.HelpText = Resources.StartupSettingsPurgeFlowHelpText;

            double? purgeTimeDefault = null;
            if (m_NeedsManualPurge)
            {
                purgeTimeDefault = 60; // 1 minute
            }
            var purgeTimeNode = SmartX.Settings.CreatePropertyNode(purgeTime, Resources.StartupSettingsPurgeTime, purgeTimeDefault);
            purgeTimeNode.HelpText = Resources.StartupSettingsPurgeTimeHelpText;

            m_PumpPurgeCategory.Children.Add(purgeFlowNode);
            m_PumpPurgeCategory.Children.Add(purgeTimeNode);

            Tasks.Add(new SimplePropertyTask(purgeFlowNode, SmartStartupStage.Equilibrate.ToString()), Category, StartupScope.Startup);
            Tasks.Add(new SimplePropertyTask(purgeTimeNode, SmartStartupStage.Equilibrate.ToString()), Category, StartupScope.Startup);

            // Some pumps need the screw tightened manually after a purge.
            // Display informative commands to the user for this and make sure the pump has enough time to pump them into 
            // the clear.
            if (m_NeedsManualPurge)
            {
                // The open-screw message is added before the task that switches the purge on, and
                // it runs in the same Equilibrate stage.
                var messageSymbol = SmartX.PlugIn.BaseMethod.SymbolTable.Child("Message") as ICommand;
                var message = new SimpleCommandTask(Enabler, SmartStartupStage.Equilibrate.ToString(), messageSymbol, Resources.PurgeOpenScrewWarning);
                Tasks.Add(message, Category, StartupScope.Startup);
            }

            // Gated by Enabler, this assigns "On" to the Purge property during the Equilibrate
            // stage.
            Tasks.Add(new AssignPropertyTask(Enabler, purgeProperty, "On", SmartStartupStage.Equilibrate.ToString()), Category, StartupScope.Startup);

            double purgeWait = 5;
            // Inserts a 5-second delay between the Equilibrate and DaedalusReady stages, gated by
            // Enabler.
            m_stageDelayTask = new StageDelayTask(Enabler, SmartStartupStage.Equilibrate, SmartStartupStage.DaedalusReady, MethodTime.FromSeconds(purgeWait));
            Tasks.Add(m_stageDelayTask, Category);

            var waitSymbol = SmartX.PlugIn.BaseMethod.SymbolTable.Child("Wait") as ICommand;
            // Builds the text "<Purge path> = Off" as the argument of the Wait command. The
            // 5-second TimeOffset then keeps the purge on for about 5 seconds before it is
            // switched off.
            string command = string.Format("{0} = {1}", DeviceSymbol.Child("Purge").Path, "Off");
            var turnOffPurgeTask = new SimpleCommandTask(Enabler, SmartStartupStage.Equilibrate.ToString(), waitSymbol, command) { TimeOffset = MethodTime.FromSeconds(5) };
            Tasks.Add(turnOffPurgeTask, Category, StartupScope.Startup);

            // Some pumps need the screw tightened manually after a purge.
            // Display informative commands to the user for this and make sure the pump has enough time to pump them into 
            // the clear.
            if (m_NeedsManualPurge)
            {
                // The close-screw message uses the same 5-second offset as the Purge-off command.
                var messageSymbol = SmartX.PlugIn.BaseMethod.SymbolTable.Child("Message") as ICommand;
                var message = new SimpleCommandTask(Enabler, SmartStartupStage.Equilibrate.ToString(), messageSymbol, Resources.PurgeCloseScrewWarning)
                    { TimeOffset = MethodTime.FromSeconds(5) };
                Tasks.Add(message, Category, StartupScope.Startup);
            }
        }
        private void CreateFlushComponents()
        {
            // Flush settings exist only for manual-purge pumps. For an isocratic pump,
            // m_ApplicationSolventSettings is null and is passed to FlushSystemTask as null.
            if (m_NeedsManualPurge)
            {
                m_PumpFlushSystemCategory = Settings.CreateCategoryNode(DeviceSymbol, "FlushSystem", Resources.StartupSettingsFlushSystem, Resources.StartupSettingsFlushSystemHelpText);
                m_PumpFlushSystemCategory.SetSelectable(true);
                m_PumpFlushSystemCategory.IsAdvancedSetting = false;

                // This is a local variable, and its nodes go under the flush category rather than
                // directly under the device node.
                var m_FlushSystemSettings = new FlushSystemSettings(SmartX, DeviceSymbol);
                m_FlushSystemSettings.AddSettingsNodesToParent(m_PumpFlushSystemCategory);

                Tasks.Add(new FlushSystemTask(m_ApplicationSolventSettings, m_FlushSystemSettings, m_SolventState), Category, StartupScope.Startup);
            }
        }
        /// <summary>
        /// Tasks call this when they run, so later changes to either selection take effect. It
        /// reads m_PumpPurgeCategory, which CreatePurgeComponents sets.
        /// </summary>
        private bool Enabler()
        {
            return DeviceNode.Selected && m_PumpPurgeCategory.Selected;
        }
        /// <summary>
        /// The query is deferred, so the filter runs only when the result is enumerated, as
        /// FirstOrDefault does in CreatePressureComponents.
        /// </summary>
        private IEnumerable<ISymbol> GetChannels()
        {
            return from channel in DeviceSymbol.ChildrenOfType(SymbolType.NumericChannel)
                   where channel.AuditLevel >= AuditLevel.OperationalStatus
                   select channel;
        }
        /// <summary>
        /// Returns the OnlineValue of the PurgeViaSamplerAvailable property. It returns null when
        /// the child is missing or is not an INumericProperty, and throws when deviceSymbol is
        /// null.
        /// </summary>
        public static double? GetPurgeViaSamplerAvailable(ISymbol deviceSymbol)
        {
            if (deviceSymbol == null)
            {
                throw new ArgumentNullException("deviceSymbol");
            }
            var purgeViaSamplerAvailable = deviceSymbol.Child("PurgeViaSamplerAvailable") as INumericProperty;
            if (purgeViaSamplerAvailable != null)
            {
                return purgeViaSamplerAvailable.OnlineValue;
            }
            return null;
        }
    }
}
