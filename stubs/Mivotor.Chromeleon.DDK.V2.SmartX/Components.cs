// Stand-in for the host system's SmartX components: the base classes of startup and shutdown/standby components,
// the framework's pump settings and pressure/ramp-down components, the value constraint checker, and the device
// and module classes that hang a device's settings into a smart action and let its component build them.
using System;
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.ShutdownComponents;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.StartupComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.DeviceHelper;
using Mivotor.Chromeleon.DDK.V2.Symbols.TypeHelper;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.StartupComponents
{
    public abstract partial class StartupComponentBase
    {
        protected StartupComponentBase(ISmartStartup startup)
        {
            if (startup == null) throw new ArgumentNullException("startup");
            SmartX = startup;
        }

        public ISmartStartup SmartX { get; private set; }
        public ISmartXSettings Settings { get { return SmartX.Settings; } }
        public SmartXTaskCollection Tasks { get { return SmartX.Tasks; } }
    }

    /// <summary>The startup component of one device; the device class calls CreateComponents once.</summary>
    public abstract partial class StartupDeviceBase : StartupComponentBase
    {
        protected StartupDeviceBase(ISmartStartup startup) : base(startup) { }
        public abstract void CreateComponents();
    }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.ShutdownComponents
{
    /// <summary>The shutdown and standby component of one device; the device class calls CreateComponents once.</summary>
    public abstract partial class ShutdownStandbyDeviceBase
    {
        protected ShutdownStandbyDeviceBase(ISmartXPlugIn plugIn, ISymbol deviceSymbol, ISmartXSettingsNode shutdownParentNode, ISmartXSettingsNode standbyParentNode)
        {
            if (plugIn == null) throw new ArgumentNullException("plugIn");
            if (deviceSymbol == null) throw new ArgumentNullException("deviceSymbol");
            PlugIn = plugIn;
            DeviceSymbol = deviceSymbol;
            ShutdownParentNode = shutdownParentNode;
            StandbyParentNode = standbyParentNode;
        }

        public ISmartXPlugIn PlugIn { get; private set; }
        public ISymbol DeviceSymbol { get; private set; }
        public ISmartXSettingsNode ShutdownParentNode { get; private set; }
        public ISmartXSettingsNode StandbyParentNode { get; private set; }
        public ISmartXSettings ShutdownSettings { get { return PlugIn.SmartShutdown.Settings; } }
        public ISmartXSettings StandbySettings { get { return PlugIn.SmartStandby.Settings; } }
        public SmartXTaskCollection ShutdownTasks { get { return PlugIn.SmartShutdown.Tasks; } }
        public SmartXTaskCollection StandbyTasks { get { return PlugIn.SmartStandby.Tasks; } }

        public abstract void CreateComponents();
    }

    /// <summary>Ramps the flow down to the final flow over a minute, unless a custom gradient with points replaces
    /// the ramp.</summary>
    public partial class PumpRampDownFlowComponent
    {
        public PumpRampDownFlowComponent(ISmartStartup smartX, ISymbol deviceSymbol, ISmartXSettingsNode parentNode, ISmartXCustomGradientNode customGradient)
        {
            var flow = GenericPump.GetFlowSymbol(deviceSymbol);
            FinalFlowSettings = smartX.Settings.CreatePropertyNode(flow, "Final flow", 0.0);
            parentNode.Children.Add(FinalFlowSettings);
            smartX.Tasks.Add(new RampDownTask(FinalFlowSettings, customGradient), DeviceCategory.Pump);
        }

        public ISmartXPropertyNode FinalFlowSettings { get; private set; }

        private sealed class RampDownTask : SmartXTask
        {
            private readonly ISmartXPropertyNode m_Final;
            private readonly ISmartXCustomGradientNode m_CustomGradient;

            public RampDownTask(ISmartXPropertyNode final, ISmartXCustomGradientNode customGradient) : base(SmartShutdownStage.RampDown.ToString())
            {
                m_Final = final;
                m_CustomGradient = customGradient;
            }

            public override IEnumerable<SmartXStep> CreateSteps()
            {
                if (!m_Final.CanCreateSteps || (m_CustomGradient != null && m_CustomGradient.CanCreateSteps && m_CustomGradient.Points.Count > 0)) return None;
                var flow = (INumericProperty)m_Final.Property;
                var steps = new List<SmartXStep>();
                if (flow.Value.HasValue) steps.Add(Step(MethodTime.Zero, Assign(flow, flow.Value)));
                steps.Add(Step(MethodTime.FromMinutes(1), Assign(flow, m_Final.Value)));
                return steps;
            }
        }
    }

    /// <summary>The pressure limits for shutdown or standby. When the flow ends at zero (no final flow setting, or a
    /// final flow of zero) the lower limit goes to the lowest value its range allows.</summary>
    public partial class PumpPressureComponent
    {
        public PumpPressureComponent(ISmartStartup smartX, ISymbol deviceSymbol, ISmartXSettingsNode parentNode, ISmartXPropertyNode finalFlowSettings)
        {
            var lower = deviceSymbol.Child("Pressure.LowerLimit") as INumericProperty;
            var upper = deviceSymbol.Child("Pressure.UpperLimit") as INumericProperty;
            var category = smartX.Settings.CreateCategoryNode(new SettingsID(deviceSymbol, "PressureLimits"), "Pressure limits");
            LowerLimitSettings = smartX.Settings.CreatePropertyNode(lower, "Lower limit");
            UpperLimitSettings = smartX.Settings.CreatePropertyNode(upper, "Upper limit");
            category.Children.Add(LowerLimitSettings);
            category.Children.Add(UpperLimitSettings);
            parentNode.Children.Add(category);
            string stage = SmartShutdownStage.RampDown.ToString();
            Func<bool> flowEndsAtZero = () => finalFlowSettings == null || !finalFlowSettings.CanCreateSteps || finalFlowSettings.Value <= 0;
            if (lower != null)
            {
                double lowest = TypeHelper.ClipValueToRange(lower.ValueType, 0.0);
                smartX.Tasks.Add(new LowerLimitTask(LowerLimitSettings, () => flowEndsAtZero() ? lowest : LowerLimitSettings.Value, stage), DeviceCategory.Pump);
            }
            smartX.Tasks.Add(new SimplePropertyTask(UpperLimitSettings, stage), DeviceCategory.Pump);
        }

        public ISmartXPropertyNode LowerLimitSettings { get; private set; }
        public ISmartXPropertyNode UpperLimitSettings { get; private set; }

        private sealed class LowerLimitTask : SmartXTask
        {
            private readonly ISmartXPropertyNode m_Node;
            private readonly Func<double?> m_Value;

            public LowerLimitTask(ISmartXPropertyNode node, Func<double?> value, string stage) : base(stage)
            {
                m_Node = node;
                m_Value = value;
            }

            public override IEnumerable<SmartXStep> CreateSteps()
            {
                if (!m_Node.CanCreateSteps) return None;
                return new[] { Step(MethodTime.Zero, Assign(m_Node.Property, m_Value())) };
            }
        }
    }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.Components
{
    /// <summary>The final flow that the startup ramps to.</summary>
    public partial class PumpFlowSettings
    {
        public PumpFlowSettings(ISymbol deviceSymbol, INumericProperty flow, ISmartStartup smartX, double finalFlow)
        {
            FinalFlowNode = smartX.Settings.CreatePropertyNode(flow, "Final flow", finalFlow);
            FinalFlowNode.IsAdvancedSetting = true;
        }

        public ISmartXPropertyNode FinalFlowNode { get; private set; }
    }

    /// <summary>The composition the application runs with: one node per solvent channel that can be set.</summary>
    public partial class ApplicationSolventSettings
    {
        public ApplicationSolventSettings(ISmartStartup smartX, ISymbol deviceSymbol)
        {
            Nodes = GenericPump.GetSolventSymbols(deviceSymbol, true)
                .Select(s => smartX.Settings.CreatePropertyNode(s.DefaultSetProperty, s.Name, null)).ToList();
        }

        public IList<ISmartXPropertyNode> Nodes { get; private set; }

        public void AddSettingsNodesToParent(ISmartXSettingsNode parentNode)
        {
            foreach (var node in Nodes) parentNode.Children.Add(node);
        }
    }

    /// <summary>The flow that flushes the solvent channels.</summary>
    public partial class FlushSystemSettings
    {
        public FlushSystemSettings(ISmartStartup smartX, ISymbol deviceSymbol)
        {
            FlushFlowNode = smartX.Settings.CreatePropertyNode(GenericPump.GetFlowSymbol(deviceSymbol), "Flush flow", null);
        }

        public ISmartXPropertyNode FlushFlowNode { get; private set; }

        public void AddSettingsNodesToParent(ISmartXSettingsNode parentNode) { parentNode.Children.Add(FlushFlowNode); }
    }

    /// <summary>Checks two property nodes against each other whenever either changes; a failed check puts the
    /// error text on the first node (which then creates no steps).</summary>
    public partial class ValueConstraintChecker
    {
        private readonly ISmartXPropertyNode m_Value1;
        private readonly ISmartXPropertyNode m_Value2;
        private Func<double, double, bool> m_Check;
        private string m_ErrorText;

        public ValueConstraintChecker(ISmartXPropertyNode value1, ISmartXPropertyNode value2)
        {
            if (value1 == null) throw new ArgumentNullException("value1");
            if (value2 == null) throw new ArgumentNullException("value2");
            m_Value1 = value1;
            m_Value2 = value2;
            value1.ValueChanged += (s, e) => Check();
            value2.ValueChanged += (s, e) => Check();
        }

        public void SetConstraint(Func<double, double, bool> check, string errorText)
        {
            m_Check = check;
            m_ErrorText = errorText;
            Check();
        }

        private void Check()
        {
            bool failed = m_Check != null && m_Value1.Value.HasValue && m_Value2.Value.HasValue && !m_Check(m_Value1.Value.Value, m_Value2.Value.Value);
            m_Value1.ErrorText = failed ? m_ErrorText : null;
        }

        /// <summary>Value 1 must be at least value 2 plus the difference.</summary>
        public static Func<double, double, bool> Val1GreaterEqualVal2(double difference)
        {
            return (value1, value2) => value1 >= value2 + difference;
        }
    }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX
{
    /// <summary>A flow device in smart startup: its settings node, selected by default, built by its component.</summary>
    public partial class SmartStartupFlowDevice
    {
        public SmartStartupFlowDevice(ISmartXPlugIn plugIn, IDevice device, Func<ISmartXSettingsNode, StartupDeviceBase> createComponent)
        {
            if (plugIn == null) throw new ArgumentNullException("plugIn");
            if (device == null) throw new ArgumentNullException("device");
            Device = device;
            DeviceNode = plugIn.SmartStartup.Settings.CreateCategoryNode(new SettingsID(device, "Device"), device.Name);
            DeviceNode.SetSelectable(true);
            Component = createComponent(DeviceNode);
            Component.CreateComponents();
        }

        public IDevice Device { get; private set; }
        public ISmartXCategoryNode DeviceNode { get; private set; }
        public StartupDeviceBase Component { get; private set; }
    }

    /// <summary>The pump module in smart startup: its node, with the nodes of its flow devices below it.</summary>
    public partial class SmartStartupModule
    {
        public SmartStartupModule(ISmartXPlugIn plugIn, ISymbol module, IList<SmartStartupFlowDevice> flowDevices)
        {
            ModuleNode = plugIn.SmartStartup.Settings.CreateCategoryNode(new SettingsID(module, "Module"), module.Name);
            foreach (var flowDevice in flowDevices) ModuleNode.Children.Add(flowDevice.DeviceNode);
            plugIn.SmartStartup.Settings.Root.Children.Add(ModuleNode);
        }

        public ISmartXCategoryNode ModuleNode { get; private set; }
    }

    /// <summary>A flow device in smart shutdown and standby: a node in each, built by its component.</summary>
    public partial class ShutdownFlowDevice
    {
        public ShutdownFlowDevice(ISmartXPlugIn plugIn, IDevice device, Func<ISmartXSettingsNode, ISmartXSettingsNode, ShutdownStandbyDeviceBase> createComponent)
        {
            if (plugIn == null) throw new ArgumentNullException("plugIn");
            if (device == null) throw new ArgumentNullException("device");
            Device = device;
            ShutdownNode = plugIn.SmartShutdown.Settings.CreateCategoryNode(new SettingsID(device, "Device"), device.Name);
            StandbyNode = plugIn.SmartStandby.Settings.CreateCategoryNode(new SettingsID(device, "Device"), device.Name);
            ShutdownNode.SetSelectable(true);
            StandbyNode.SetSelectable(true);
            plugIn.SmartShutdown.Settings.Root.Children.Add(ShutdownNode);
            plugIn.SmartStandby.Settings.Root.Children.Add(StandbyNode);
            Component = createComponent(ShutdownNode, StandbyNode);
            Component.CreateComponents();
        }

        public IDevice Device { get; private set; }
        public ISmartXCategoryNode ShutdownNode { get; private set; }
        public ISmartXCategoryNode StandbyNode { get; private set; }
        public ShutdownStandbyDeviceBase Component { get; private set; }
    }
}
