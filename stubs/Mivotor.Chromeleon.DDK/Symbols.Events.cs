// Stand-in for the host system's DDK V1 event arguments and handlers (Mivotor.Chromeleon.Symbols).
using System;

namespace Mivotor.Chromeleon.Symbols
{
    public delegate void SetPropertyEventHandler(SetPropertyEventArgs args);
    public delegate void CommandEventHandler(CommandEventArgs args);
    public delegate void PreflightEventHandler(PreflightEventArgs args);
    public delegate void RuntimeEventHandler(RuntimeEventArgs args);
    public delegate void BroadcastEventHandler(BroadcastEventArgs args);
    public delegate void SequencePreflightEventHandler(SequencePreflightEventArgs args);
    public delegate void SequenceChangeEventHandler(SequencePreflightEventArgs oldSequence, SequencePreflightEventArgs newSequence);
    public delegate void BatchPreflightEventHandler(BatchPreflightEventArgs args);
    public delegate void SamplePreflightEventHandler(SamplePreflightEventArgs args);
    public delegate void BatchEntryPreflightEventHandler(BatchEntryPreflightEventArgs args);

    public partial class SetPropertyEventArgs : EventArgs
    {
        public SetPropertyEventArgs(IProperty property, IRunContext runContext, RetentionTime retentionTime)
        {
            Property = property; RunContext = runContext; RetentionTime = retentionTime;
        }
        public IProperty Property { get; private set; }
        public IRunContext RunContext { get; private set; }
        public RetentionTime RetentionTime { get; private set; }
    }

    public partial class SetIntPropertyEventArgs : SetPropertyEventArgs
    {
        public SetIntPropertyEventArgs(IIntProperty property, int? newValue, IRunContext runContext, RetentionTime retentionTime)
            : base(property, runContext, retentionTime) { NewValue = newValue; }
        public new IIntProperty Property { get { return (IIntProperty)base.Property; } }
        public int? NewValue { get; private set; }
    }

    public partial class SetDoublePropertyEventArgs : SetPropertyEventArgs
    {
        public SetDoublePropertyEventArgs(IDoubleProperty property, double? newValue, IRunContext runContext, RetentionTime retentionTime)
            : base(property, runContext, retentionTime) { NewValue = newValue; }
        public new IDoubleProperty Property { get { return (IDoubleProperty)base.Property; } }
        public double? NewValue { get; private set; }
    }

    public partial class SetStringPropertyEventArgs : SetPropertyEventArgs
    {
        public SetStringPropertyEventArgs(IStringProperty property, string newValue, IRunContext runContext, RetentionTime retentionTime)
            : base(property, runContext, retentionTime) { NewValue = newValue; }
        public new IStringProperty Property { get { return (IStringProperty)base.Property; } }
        public string NewValue { get; private set; }
    }

    public partial class CommandEventArgs : EventArgs
    {
        private readonly Func<IParameter, IParameterValue> m_Values;
        public CommandEventArgs(ICommand command, Func<IParameter, IParameterValue> values, IRunContext runContext, RetentionTime retentionTime)
        {
            Command = command; m_Values = values; RunContext = runContext; RetentionTime = retentionTime;
        }
        public ICommand Command { get; private set; }
        public IRunContext RunContext { get; private set; }
        public RetentionTime RetentionTime { get; private set; }
        /// <summary>The value given for the parameter; null when the call gave none.</summary>
        public IParameterValue ParameterValue(IParameter parameter) { return parameter == null ? null : m_Values(parameter); }
    }

    public partial class PreflightEventArgs : EventArgs
    {
        public PreflightEventArgs(IRunContext runContext) { RunContext = runContext; }
        public IRunContext RunContext { get; private set; }
    }

    public partial class RuntimeEventArgs : EventArgs
    {
        public RuntimeEventArgs(IRunContext runContext, RetentionTime retentionTime) { RunContext = runContext; RetentionTime = retentionTime; }
        public IRunContext RunContext { get; private set; }
        public RetentionTime RetentionTime { get; private set; }
    }

    public partial class BroadcastEventArgs : EventArgs
    {
        public BroadcastEventArgs(Broadcast broadcast) { Broadcast = broadcast; }
        public Broadcast Broadcast { get; private set; }
    }

    public partial class SequencePreflightEventArgs : EventArgs
    {
        public SequencePreflightEventArgs(ISequencePreflight sequencePreflight) { SequencePreflight = sequencePreflight; }
        public ISequencePreflight SequencePreflight { get; private set; }
    }

    public partial class BatchPreflightEventArgs : EventArgs
    {
        public BatchPreflightEventArgs(IBatchPreflight batchPreflight) { BatchPreflight = batchPreflight; }
        public IBatchPreflight BatchPreflight { get; private set; }
    }

    public partial class SamplePreflightEventArgs : EventArgs
    {
        public SamplePreflightEventArgs(ISamplePreflight samplePreflight) { SamplePreflight = samplePreflight; }
        public ISamplePreflight SamplePreflight { get; private set; }
    }

    public partial class BatchEntryPreflightEventArgs : EventArgs
    {
        public BatchEntryPreflightEventArgs(IBatchEntryPreflight batchEntryPreflight) { BatchEntryPreflight = batchEntryPreflight; }
        public IBatchEntryPreflight BatchEntryPreflight { get; private set; }
    }

    /// <summary>Method data laid out for the audit trail: objects with named properties.</summary>
    public partial class ObjectDataValue
    {
        public System.Collections.Generic.List<ObjectValue> ObjectList { get; } = new System.Collections.Generic.List<ObjectValue>();
    }

    public partial class ObjectValue
    {
        public StringValue DisplayName { get; set; }
        public System.Collections.Generic.List<PropertyValue> PropertyList { get; } = new System.Collections.Generic.List<PropertyValue>();
    }

    public partial class PropertyValue
    {
        public StringValue DisplayName { get; set; }
        public StringValue Value { get; set; }
    }

    public partial class StringValue
    {
        public StringValue(string value) { Value = value; }
        public string Value { get; set; }
        public override string ToString() { return Value; }
    }
}
