// Stand-in for the host system's DDK V1 symbol enums (Mivotor.Chromeleon.Symbols): AuditLevel, Broadcast, StandardPropertyID, SampleType, LicenseFeature, DDKDef.
using System;

namespace Mivotor.Chromeleon.Symbols
{
    /// <summary>Audit levels. The low four bits give the severity of a message; the others say what is audited.</summary>
    [Flags]
    public enum AuditLevel
    {
        None = 0, NoAudit = 0, Off = 0, Undefined = 0, Ignore = 0,
        Normal = 0x1, Info = 0x1, Information = 0x1, AuditLevelInformation = 0x1, Message = 0x1, Min = 0x1,
        Warning = 0x2, WarningTrail = 0x2,
        Error = 0x4, AuditLevelError = 0x4, Serious = 0x4,
        Abort = 0x8, Fatal = 0x8, Highest = 0x8,
        Debug = 0x10, Detail = 0x10, Details = 0x10, FullVerbose = 0x10, MethodDetailed = 0x10,
        Diagnostic = 0x20, Service = 0x20,
        Audit = 0x40,
        AuditBeforeAndAfter = 0x80,
        ConfigurationChange = 0x100,
        CalibrationOperation = 0x200,
        CalibrationResult = 0x400,
        CheckSumErrorResult = 0x800,
        CommandOperation = 0x1000,
        CommandResult = 0x2000,
        ExplicitUserEvent = 0x4000,
        UserOperation = 0x8000,
        Status = 0x10000,
        System = 0x20000,
        Device = 0x40000,
        InBatch = 0x80000,
        InBatchEmbd = 0x100000,
        InSeq = 0x200000,
        InSuite = 0x400000,
    }

    /// <summary>Audit level constants of the DDK.</summary>
    public static partial class DDKDef
    {
        public const AuditLevel DDK_WRITE_AUDIT = AuditLevel.Audit;
        public const AuditLevel DDK_REFRESH_WRITE_AUDIT = AuditLevel.Audit | AuditLevel.AuditBeforeAndAfter;
    }

    public enum Broadcast
    {
        Default, Connect, BeginRun, Inject, InjectResponse, InjectQuery, InjectCancelled, InjectBlankRun,
        InjValveChanged, InjValveInject, InjValveLoad, Hold, Continue, Wait, WaitCondition, Resume, Play,
        Stop, StopNow, StopFlow, Abort, AbortRequested, EarlyTermination, NormalTermination, EndSequence,
        BatchStopRequestAfterCurrentSample, BatchStopRequestAfterCurrentSequence, BatchStopRequestImmediately,
        BatchStoppedAfterCurrentSample, BatchStoppedAfterCurrentSequence, BatchStoppedImmediately,
        CalibrateOnRequest, CalibrateOnSignal, DeleteProgram, DiagnosticsStarted, DiagnosticsFinished, DiagnosticsAborted,
        FlowRateChanged, LeakDetected, MS_Start, NextSampleInfoChanged, PeakParkStart, PeakParkEnd,
        AcquireExclusiveAccess, ReleaseExclusiveAccess, Wash,
    }

    public enum StandardPropertyID
    {
        Model, ModelNumber, SerialNumber, Ready, Prepared, TrayDescription,
    }

    public enum SampleType
    {
        Unknown, Blank,
    }

    public enum LicenseFeature
    {
        UniversalDeviceWithLCMethod,
    }
}
