// Stand-in for the host system's DDK V1 run model (Mivotor.Chromeleon.Symbols): retention times, run contexts, program steps, sequence and batch preflight.
using System;
using System.Collections.Generic;

namespace Mivotor.Chromeleon.Symbols
{
    /// <summary>A time in a program, held in hundredths of a second.</summary>
    public sealed partial class RetentionTime : IComparable<RetentionTime>
    {
        public RetentionTime(int hundredthSeconds) { HundredthSeconds = hundredthSeconds; }

        public static RetentionTime FromMinutes(double minutes) { return new RetentionTime((int)Math.Round(minutes * 6000.0)); }

        public int HundredthSeconds { get; private set; }
        public double Minutes { get { return HundredthSeconds / 6000.0; } }

        public int CompareTo(RetentionTime other) { return other == null ? 1 : HundredthSeconds.CompareTo(other.HundredthSeconds); }
        public override bool Equals(object obj) { return obj is RetentionTime r && r.HundredthSeconds == HundredthSeconds; }
        public override int GetHashCode() { return HundredthSeconds; }
        public override string ToString() { return Minutes.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture); }
        public static bool operator ==(RetentionTime a, RetentionTime b) { return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b); }
        public static bool operator !=(RetentionTime a, RetentionTime b) { return !(a == b); }
    }

    /// <summary>Method data stored with a program under a key.</summary>
    public partial class BlobFE
    {
        private readonly string m_Key;
        private readonly byte[] m_Data;
        public BlobFE(string key, byte[] data) { m_Key = key; m_Data = data; }
        public string Key() { return m_Key; }
        public byte[] Data() { return m_Data; }
    }

    public partial interface IProgramStep
    {
        RetentionTime Retention { get; }
    }

    public partial interface IProgramSteps : IEnumerable<IProgramStep>
    {
        int Count { get; }
        IProgramStep this[int index] { get; }
    }

    public partial interface ICommandStep : IProgramStep
    {
        ICommand Command { get; }
        IParameterValue ParameterValue(IParameter parameter);
    }

    public partial interface IPropertyValue
    {
        IProperty Property { get; }
    }

    public partial interface IIntPropertyValue : IPropertyValue { new IIntProperty Property { get; } int? Value { get; } }
    public partial interface IDoublePropertyValue : IPropertyValue { new IDoubleProperty Property { get; } double? Value { get; } }
    public partial interface IStringPropertyValue : IPropertyValue { new IStringProperty Property { get; } string Value { get; } }

    public partial interface IPropertyAssignmentStep : IProgramStep
    {
        IProperty Property { get; }
        IPropertyValue Value { get; }
    }

    public partial interface IBroadcastStep : IProgramStep
    {
        Broadcast Broadcast { get; }
    }

    /// <summary>What a program is checked or run for, and its steps.</summary>
    public partial interface IRunContext
    {
        bool IsManual { get; }
        bool IsSample { get; }
        bool IsEmergency { get; }
        bool IsPowerFailure { get; }
        bool IsSemanticCheck { get; }
        bool IsReadyCheck { get; }
        bool IsPreExecCheck { get; }
        IProgramSteps ProgramSteps { get; }
        RetentionTime ProgramTime { get; }
        ICollection<BlobFE> BlobData { get; }
        ICollection<byte[]> GetBlobData(IBlobDataID id);
    }

    public partial interface IBatchEntryPreflight
    {
        IRunContext RunContext { get; }
    }

    public partial interface ISamplePreflight : IBatchEntryPreflight
    {
        int Number { get; }
        string Position { get; }
        double InjectVolume { get; }
        SampleType SampleType { get; }
    }

    public partial interface IBatchPreflight
    {
        IEnumerable<IBatchEntryPreflight> Entries { get; }
        bool UpdatesWanted { get; set; }
    }

    public partial interface ISequencePreflight
    {
        IList<ISamplePreflight> Samples { get; }
        int RunningIndex { get; }
        ISamplePreflight RunningSample { get; }
        int LastPreparingIndex { get; set; }
        bool UpdatesWanted { get; set; }
    }
}
