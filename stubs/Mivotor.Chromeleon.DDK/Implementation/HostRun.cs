// Stand-in for the host system's DDK V1 run model (the controller's side of run contexts, program steps, samples, sequences and batches).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.Symbols;

namespace Mivotor.Chromeleon.DDK.Implementation
{
    public partial class HostProgramSteps : IProgramSteps
    {
        private readonly List<IProgramStep> m_Steps;
        public HostProgramSteps(IEnumerable<IProgramStep> steps) { m_Steps = steps.ToList(); }
        public int Count { get { return m_Steps.Count; } }
        public IProgramStep this[int index] { get { return m_Steps[index]; } }
        public IEnumerator<IProgramStep> GetEnumerator() { return m_Steps.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return m_Steps.GetEnumerator(); }
    }

    public abstract partial class HostStep : IProgramStep
    {
        protected HostStep(RetentionTime retention) { Retention = retention; }
        public RetentionTime Retention { get; private set; }
    }

    public partial class HostCommandStep : HostStep, ICommandStep
    {
        public HostCommandStep(RetentionTime retention, HostCommand command, IDictionary<IParameter, IParameterValue> values)
            : base(retention) { HostCommand = command; Values = values; }
        public HostCommand HostCommand { get; private set; }
        public ICommand Command { get { return HostCommand; } }
        public IDictionary<IParameter, IParameterValue> Values { get; private set; }
        public IParameterValue ParameterValue(IParameter parameter)
        {
            IParameterValue value;
            return parameter != null && Values.TryGetValue(parameter, out value) ? value : null;
        }
        public override string ToString()
        {
            return HostCommand.Path + string.Concat(Values.Select(v => " " + v.Key.Name + "=" + ((HostParameter)v.Key).Type.Format(ValueOf(v.Value))));
        }
        internal static object ValueOf(IParameterValue v)
        {
            if (v is IIntParameterValue i) return i.Value;
            if (v is IDoubleParameterValue d) return d.Value;
            return (v as IStringParameterValue)?.Value;
        }
    }

    public partial class HostPropertyStep : HostStep, IPropertyAssignmentStep
    {
        public HostPropertyStep(RetentionTime retention, HostProperty property, object value) : base(retention) { HostProperty = property; NewValue = value; }
        public HostProperty HostProperty { get; private set; }
        public object NewValue { get; private set; }
        public IProperty Property { get { return HostProperty; } }
        public IPropertyValue Value { get { return HostProperty.CreateValue(NewValue); } }
        public override string ToString() { return HostProperty.Path + " = " + HostProperty.Type.Format(NewValue); }
    }

    public partial class HostBroadcastStep : HostStep, IBroadcastStep
    {
        public HostBroadcastStep(RetentionTime retention, Broadcast broadcast) : base(retention) { Broadcast = broadcast; }
        public Broadcast Broadcast { get; private set; }
        public override string ToString() { return "Broadcast " + Broadcast; }
    }

    /// <summary>A program: timed steps, method data (blobs) and its end time.</summary>
    public partial class HostProgram
    {
        public HostProgram(string name) { Name = name; }
        public string Name { get; private set; }
        public List<HostStep> Steps { get; } = new List<HostStep>();
        public List<BlobFE> Blobs { get; } = new List<BlobFE>();
        public RetentionTime End { get; set; }

        /// <summary>The end time, else the time of the last step.</summary>
        public RetentionTime ProgramTime { get { return End ?? Steps.Max(s => s.Retention) ?? new RetentionTime(0); } }

        /// <summary>Steps in time order; steps at the same time keep the order they were written in.</summary>
        public IEnumerable<HostStep> OrderedSteps { get { return Steps.OrderBy(s => s.Retention.HundredthSeconds); } }
    }

    public partial class HostRunContext : IRunContext
    {
        public HostRunContext(HostProgram program, HostSample sample, object runKey)
        {
            Program = program ?? new HostProgram("manual");
            Sample = sample;
            RunKey = runKey;
            IsSample = sample != null;
            ProgramSteps = new HostProgramSteps(Program.OrderedSteps);
        }

        public HostProgram Program { get; private set; }
        public HostSample Sample { get; private set; }
        /// <summary>The same for the checks and the execution of one run.</summary>
        public object RunKey { get; private set; }

        public bool IsManual { get; set; }
        public bool IsSample { get; set; }
        public bool IsEmergency { get; set; }
        public bool IsPowerFailure { get; set; }
        public bool IsSemanticCheck { get; set; }
        public bool IsReadyCheck { get; set; }
        public bool IsPreExecCheck { get; set; }
        public IProgramSteps ProgramSteps { get; private set; }
        public RetentionTime ProgramTime { get { return Program.ProgramTime; } }
        public ICollection<BlobFE> BlobData { get { return Program.Blobs; } }

        public ICollection<byte[]> GetBlobData(IBlobDataID id)
        {
            return Program.Blobs.Where(b => b.Key() == id.Key).Select(b => b.Data()).ToList();
        }
    }

    public partial class HostBatchEntry : IBatchEntryPreflight
    {
        public HostBatchEntry(HostProgram program) { Program = program; }
        public HostProgram Program { get; private set; }
        public IRunContext RunContext { get; set; }
    }

    /// <summary>A row of a sequence.</summary>
    public partial class HostSample : HostBatchEntry, ISamplePreflight
    {
        public HostSample(int number, string position, double injectVolume, SampleType sampleType, HostProgram program) : base(program)
        {
            Number = number; Position = position; InjectVolume = injectVolume; SampleType = sampleType;
        }
        public int Number { get; private set; }
        public string Position { get; private set; }
        public double InjectVolume { get; private set; }
        public SampleType SampleType { get; private set; }
        /// <summary>A program run on its own, not a row of a sequence.</summary>
        public bool IsStandAlone { get; set; }
    }

    public partial class HostSequence : ISequencePreflight
    {
        public HostSequence(IEnumerable<HostSample> samples) { Samples = samples.Cast<ISamplePreflight>().ToList(); }
        public IList<ISamplePreflight> Samples { get; private set; }
        public int RunningIndex { get; set; }
        public ISamplePreflight RunningSample { get { return RunningIndex >= 0 && RunningIndex < Samples.Count ? Samples[RunningIndex] : null; } }
        public int LastPreparingIndex { get; set; } = -1;
        public bool UpdatesWanted { get; set; }
    }

    public partial class HostBatch : IBatchPreflight
    {
        public HostBatch(IEnumerable<IBatchEntryPreflight> entries) { Entries = entries.ToList(); }
        public IEnumerable<IBatchEntryPreflight> Entries { get; private set; }
        public bool UpdatesWanted { get; set; }
    }

    /// <summary>What a sequence file holds: its rows, rows added while it runs, and the emergency and power-failure programs.</summary>
    public partial class HostSequenceFile
    {
        public List<HostSample> Samples { get; } = new List<HostSample>();
        public List<HostSample> Added { get; } = new List<HostSample>();
        public HostProgram Emergency { get; set; }
        public HostProgram PowerFailure { get; set; }
    }
}
