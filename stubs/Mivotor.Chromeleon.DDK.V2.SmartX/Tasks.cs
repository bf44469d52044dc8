// Stand-in for the host system's SmartX tasks: each task turns its settings into the method steps that a smart
// action runs (per stage, at a time offset), and the collection that holds a smart action's tasks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.Components;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.DeviceHelper;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX
{
    /// <summary>A step that a task creates: its stage, its time from the stage's start, and the step as text.</summary>
    public partial class SmartXStep
    {
        public SmartXStep(string stage, MethodTime time, string text) { Stage = stage; Time = time; Text = text; }
        public string Stage { get; private set; }
        public MethodTime Time { get; private set; }
        public string Text { get; private set; }
        public override string ToString() { return Stage + " +" + Time + " " + Text; }
    }

    public abstract partial class SmartXTask
    {
        protected SmartXTask(string stage) { Stage = stage; TimeOffset = MethodTime.Zero; }

        public string Stage { get; private set; }
        /// <summary>Added to the time of every step of the task.</summary>
        public MethodTime TimeOffset { get; set; }

        /// <summary>The steps the task creates from the settings as they are now.</summary>
        public abstract IEnumerable<SmartXStep> CreateSteps();

        protected SmartXStep Step(MethodTime time, string text) { return Step(Stage, time, text); }
        protected SmartXStep Step(string stage, MethodTime time, string text) { return new SmartXStep(stage, TimeOffset + time, text); }

        /// <summary>"path = value" with the value as the property's type shows it.</summary>
        protected static string Assign(ISymbol property, double? value)
        {
            var numeric = property as INumericProperty;
            string text = numeric != null ? numeric.DataType.ToString(value, new NumericFormatInfo { UseUnits = true })
                : Convert.ToString(value, CultureInfo.InvariantCulture);
            return property.Path + " = " + text;
        }

        protected static IEnumerable<SmartXStep> None { get { return Enumerable.Empty<SmartXStep>(); } }
    }

    /// <summary>The tasks of one smart action, each with its device category and startup scope.</summary>
    public partial class SmartXTaskCollection
    {
        private readonly List<Tuple<SmartXTask, DeviceCategory, StartupScope>> m_Entries = new List<Tuple<SmartXTask, DeviceCategory, StartupScope>>();

        public void Add(SmartXTask task, DeviceCategory category, StartupScope scope = StartupScope.All)
        {
            if (task == null) throw new ArgumentNullException("task");
            m_Entries.Add(Tuple.Create(task, category, scope));
        }

        public int Count { get { return m_Entries.Count; } }

        public IEnumerable<SmartXTask> GetTasks(StartupScope scope)
        {
            return m_Entries.Where(e => (e.Item3 & scope) != 0).Select(e => e.Item1);
        }

        /// <summary>The steps of the tasks in the scope, ordered by stage, then time (else in the order added).</summary>
        public IList<SmartXStep> CreateSteps(StartupScope scope)
        {
            return GetTasks(scope).SelectMany(t => t.CreateSteps()).OrderBy(s => StageRank(s.Stage)).ThenBy(s => s.Time).ToList();
        }

        private static int StageRank(string stage)
        {
            SmartStartupStage startup;
            if (Enum.TryParse(stage, out startup)) return (int)startup;
            SmartShutdownStage shutdown;
            if (Enum.TryParse(stage, out shutdown)) return (int)shutdown;
            return int.MaxValue;
        }

        /// <summary>The steps of the scope as text, grouped by stage.</summary>
        public string Describe(StartupScope scope)
        {
            var text = new StringBuilder();
            foreach (var stage in CreateSteps(scope).GroupBy(s => s.Stage))
            {
                text.AppendLine("  " + stage.Key);
                foreach (var step in stage) text.AppendLine("    +" + step.Time + " min  " + step.Text);
            }
            return text.ToString();
        }
    }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.Components
{
    /// <summary>Writes a property node's value to its property.</summary>
    public partial class SimplePropertyTask : SmartXTask
    {
        private readonly ISmartXPropertyNode m_Node;
        public SimplePropertyTask(ISmartXPropertyNode node, string stage) : base(stage)
        {
            if (node == null) throw new ArgumentNullException("node");
            m_Node = node;
        }

        public override IEnumerable<SmartXStep> CreateSteps()
        {
            if (!m_Node.CanCreateSteps) return None;
            return new[] { Step(MethodTime.Zero, Assign(m_Node.Property, m_Node.Value)) };
        }
    }

    /// <summary>Writes a fixed number to a property when the condition holds.</summary>
    public partial class ConstantValueTask : SmartXTask
    {
        private readonly Func<bool> m_Condition;
        private readonly INumericProperty m_Property;
        private readonly double m_Value;

        public ConstantValueTask(Func<bool> condition, INumericProperty property, double value, string stage) : base(stage)
        {
            m_Condition = condition;
            m_Property = property;
            m_Value = value;
        }

        public override IEnumerable<SmartXStep> CreateSteps()
        {
            if (m_Property == null || !m_Condition()) return None;
            return new[] { Step(MethodTime.Zero, Assign(m_Property, m_Value)) };
        }
    }

    /// <summary>Writes a value given as text (e.g. a discrete value's name) to a property when enabled.</summary>
    public partial class AssignPropertyTask : SmartXTask
    {
        private readonly Func<bool> m_Enabler;
        private readonly INumericProperty m_Property;
        private readonly string m_Value;

        public AssignPropertyTask(Func<bool> enabler, INumericProperty property, string value, string stage) : base(stage)
        {
            m_Enabler = enabler;
            m_Property = property;
            m_Value = value;
        }

        public override IEnumerable<SmartXStep> CreateSteps()
        {
            if (m_Property == null || !m_Enabler()) return None;
            double number;
            var result = m_Property.DataType.TryParse(m_Value, out number, FormatInfo.DefaultFormat, false);
            if (result.Failed) throw new FormatException(m_Property.Path + ": " + result.ErrorMessage);
            return new[] { Step(MethodTime.Zero, Assign(m_Property, number)) };
        }
    }

    /// <summary>Runs a command with its parameter text when enabled.</summary>
    public partial class SimpleCommandTask : SmartXTask
    {
        private readonly Func<bool> m_Enabler;
        private readonly ICommand m_Command;
        private readonly string m_Parameter;

        public SimpleCommandTask(Func<bool> enabler, string stage, ICommand command, string parameter) : base(stage)
        {
            if (command == null) throw new ArgumentNullException("command");
            m_Enabler = enabler;
            m_Command = command;
            m_Parameter = parameter;
        }

        public override IEnumerable<SmartXStep> CreateSteps()
        {
            if (!m_Enabler()) return None;
            return new[] { Step(MethodTime.Zero, m_Command.Path + " " + m_Parameter) };
        }
    }

    /// <summary>Holds the start of a stage until the given time after the start of the stage before it.</summary>
    public partial class StageDelayTask : SmartXTask
    {
        private readonly Func<bool> m_Enabler;
        private readonly SmartStartupStage m_NextStage;
        private readonly MethodTime m_Delay;

        public StageDelayTask(Func<bool> enabler, SmartStartupStage stage, SmartStartupStage nextStage, MethodTime delay) : base(stage.ToString())
        {
            m_Enabler = enabler;
            m_NextStage = nextStage;
            m_Delay = delay;
        }

        public override IEnumerable<SmartXStep> CreateSteps()
        {
            if (!m_Enabler()) return None;
            return new[] { Step(m_Delay, "(" + m_NextStage + " starts no earlier than this)") };
        }
    }

    /// <summary>The solvent channels of a pump (its solvent structs) and the composition the startup begins with.</summary>
    public partial class PumpSolventState
    {
        public PumpSolventState(IList<IStruct> solvents)
        {
            if (solvents == null) throw new ArgumentNullException("solvents");
            Solvents = solvents.ToList();
        }

        public IList<IStruct> Solvents { get; private set; }

        /// <summary>The solvents whose share of the composition can be set.</summary>
        public IEnumerable<INumericProperty> GradientChannels
        {
            get { return Solvents.Select(s => s.DefaultSetProperty).OfType<INumericProperty>(); }
        }
    }

    /// <summary>Starts the method from the composition the pump delivers now.</summary>
    public partial class InitSolventStateTask : SmartXTask
    {
        private readonly PumpSolventState m_State;
        private readonly Func<bool> m_CanCreateSteps;

        public InitSolventStateTask(PumpSolventState state, Func<bool> canCreateSteps) : base(SmartStartupStage.System.ToString())
        {
            m_State = state;
            m_CanCreateSteps = canCreateSteps;
        }

        public override IEnumerable<SmartXStep> CreateSteps()
        {
            if (!m_CanCreateSteps()) return None;
            return m_State.GradientChannels.Where(c => c.Value.HasValue).Select(c => Step(MethodTime.Zero, Assign(c, c.Value))).ToList();
        }
    }

    /// <summary>Writes the names of the solvents (their "Name" properties) into the method.</summary>
    public partial class SolventNamesTask : SmartXTask
    {
        private readonly ISymbol m_Device;
        private readonly Func<bool> m_CanCreateSteps;

        public SolventNamesTask(ISmartStartup smartX, ISymbol device, Func<bool> canCreateSteps) : base(SmartStartupStage.System.ToString())
        {
            m_Device = device;
            m_CanCreateSteps = canCreateSteps;
        }

        public override IEnumerable<SmartXStep> CreateSteps()
        {
            if (!m_CanCreateSteps()) return None;
            return GenericPump.GetSolventSymbols(m_Device, false).Select(s => s.Child("Name") as IStringProperty)
                .Where(n => n != null && !string.IsNullOrEmpty(n.Value)).Select(n => Step(MethodTime.Zero, n.Path + " = \"" + n.Value + "\"")).ToList();
        }
    }

    /// <summary>Sets the pressure limits and the application's composition, then ramps the flow from StartFlow
    /// to the final flow over MinimumDuration.</summary>
    public partial class FlowRampTask : SmartXTask
    {
        private readonly INumericProperty m_Flow;
        private readonly PumpFlowSettings m_FlowSettings;
        private readonly ApplicationSolventSettings m_SolventSettings;
        private readonly ISmartXPropertyNode m_LowerLimit;
        private readonly ISmartXPropertyNode m_UpperLimit;

        public FlowRampTask(ISymbol device, INumericProperty flow, PumpFlowSettings flowSettings, ApplicationSolventSettings solventSettings,
            PumpSolventState solventState, ISmartXPropertyNode lowerLimit, ISmartXPropertyNode upperLimit) : base(SmartStartupStage.System.ToString())
        {
            if (flow == null) throw new ArgumentNullException("flow");
            if (flowSettings == null) throw new ArgumentNullException("flowSettings");
            m_Flow = flow;
            m_FlowSettings = flowSettings;
            m_SolventSettings = solventSettings;
            m_LowerLimit = lowerLimit;
            m_UpperLimit = upperLimit;
            MinimumDuration = MethodTime.Zero;
        }

        public double StartFlow { get; set; }
        public MethodTime MinimumDuration { get; set; }

        public override IEnumerable<SmartXStep> CreateSteps()
        {
            var final = m_FlowSettings.FinalFlowNode;
            if (!final.CanCreateSteps) return None;
            var nodes = new[] { m_LowerLimit, m_UpperLimit }.Concat(m_SolventSettings != null ? m_SolventSettings.Nodes : new ISmartXPropertyNode[0]);
            var steps = nodes.Where(n => n != null && n.CanCreateSteps).Select(n => Step(MethodTime.Zero, Assign(n.Property, n.Value))).ToList();
            steps.Add(Step(MethodTime.Zero, Assign(m_Flow, StartFlow)));
            steps.Add(Step(MinimumDuration, Assign(m_Flow, final.Value)));
            return steps;
        }
    }

    /// <summary>Flushes each solvent channel for a minute at the flush flow, then sets the application's
    /// composition again.</summary>
    public partial class FlushSystemTask : SmartXTask
    {
        private readonly ApplicationSolventSettings m_SolventSettings;
        private readonly FlushSystemSettings m_FlushSettings;
        private readonly PumpSolventState m_State;

        public FlushSystemTask(ApplicationSolventSettings solventSettings, FlushSystemSettings flushSettings, PumpSolventState state)
            : base(SmartStartupStage.Equilibrate.ToString())
        {
            m_SolventSettings = solventSettings;
            m_FlushSettings = flushSettings;
            m_State = state;
        }

        public override IEnumerable<SmartXStep> CreateSteps()
        {
            var flow = m_FlushSettings.FlushFlowNode;
            if (!flow.CanCreateSteps) return None;
            var steps = new List<SmartXStep> { Step(MethodTime.Zero, Assign(flow.Property, flow.Value)) };
            var channels = m_State.GradientChannels.ToList();
            for (int i = 0; i < channels.Count; i++)
            {
                steps.Add(Step(MethodTime.FromMinutes(i), Assign(channels[i], 100)));
                steps.AddRange(channels.Where(c => c != channels[i]).Select(c => Step(MethodTime.FromMinutes(i), Assign(c, 0))));
            }
            if (m_SolventSettings != null)
                steps.AddRange(m_SolventSettings.Nodes.Where(n => n.CanCreateSteps).Select(n => Step(MethodTime.FromMinutes(channels.Count), Assign(n.Property, n.Value))));
            return steps;
        }
    }

    /// <summary>Records the channel from the start of equilibration until the system is ready.</summary>
    public partial class AcquisitionTask : SmartXTask
    {
        private readonly ISmartXSettingsNode m_Node;
        private readonly ISymbol m_Channel;

        public AcquisitionTask(ISmartXSettingsNode node, ISymbol channel) : base(SmartStartupStage.Equilibrate.ToString())
        {
            m_Node = node;
            m_Channel = channel;
        }

        public override IEnumerable<SmartXStep> CreateSteps()
        {
            if (!m_Node.CanCreateSteps) return None;
            return new[] { Step(MethodTime.Zero, m_Channel.Path + ".AcqOn"), Step(SmartStartupStage.DaedalusReady.ToString(), MethodTime.Zero, m_Channel.Path + ".AcqOff") };
        }
    }

    /// <summary>Waits in equilibration until the channel's ripple is below its upper limit.</summary>
    public partial class EquilibrationTask : SmartXTask
    {
        private readonly ISmartXSettingsNode m_Node;
        private readonly ISymbol m_Channel;

        public EquilibrationTask(ISmartStartup smartX, ISmartXSettingsNode node, ISymbol channel) : base(SmartStartupStage.Equilibrate.ToString())
        {
            if (!CanUseTask(channel)) throw new ArgumentException("The channel has no ripple limit.", "channel");
            m_Node = node;
            m_Channel = channel;
        }

        /// <summary>True for a channel with a ripple upper limit.</summary>
        public static bool CanUseTask(ISymbol channel)
        {
            return channel != null && channel.Child("Ripple.UpperLimit") is INumericProperty;
        }

        public override IEnumerable<SmartXStep> CreateSteps()
        {
            if (!m_Node.CanCreateSteps) return None;
            return new[] { Step(MethodTime.Zero, "Wait " + m_Channel.Path + ".Ripple <= " + m_Channel.Path + ".Ripple.UpperLimit") };
        }
    }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.ShutdownComponents
{
    /// <summary>Runs the flow gradient that the user defined in the node.</summary>
    public partial class CustomGradientTask : SmartXTask
    {
        private readonly ISmartXCustomGradientNode m_Node;

        public CustomGradientTask(ISmartXCustomGradientNode node) : base(SmartShutdownStage.RampDown.ToString())
        {
            if (node == null) throw new ArgumentNullException("node");
            m_Node = node;
        }

        public override IEnumerable<SmartXStep> CreateSteps()
        {
            var flow = GenericPump.GetFlowSymbol(m_Node.Device);
            if (!m_Node.CanCreateSteps || flow == null) return None;
            return m_Node.Points.Select(p => Step(p.Key, Assign(flow, p.Value))).ToList();
        }
    }
}
