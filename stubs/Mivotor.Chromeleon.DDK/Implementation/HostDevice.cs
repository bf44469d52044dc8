// Stand-in for the host system's DDK V1 device (the controller's side of IDevice, its inject handler, blob ids and raw-data handler).
using System;
using System.Collections.Generic;
using Mivotor.Chromeleon.Symbols;

namespace Mivotor.Chromeleon.DDK.Implementation
{
    public partial class HostDevice : HostStruct, IDevice
    {
        public HostDevice(HostDDK ddk, string name, string helpText) : base(ddk, null, name, helpText) { }

        public AuditLevel AuditLevel { get; set; }
        public bool ImmediateNotReady { get; set; }
        public int ImmediateNotReadyHysteresis { get; set; }
        public bool DelayTermination { get; set; }
        public int TerminationTimeout { get; set; }
        public HostInjectHandler InjectHandler { get; private set; }
        public Dictionary<LicenseFeature, int> MissingLicenses { get; } = new Dictionary<LicenseFeature, int>();

        /// <summary>The controller keeps no owner link between devices.</summary>
        public void SetOwner(IDevice owner) { }

        public void AuditMessage(AuditLevel level, string text) { DDK.WriteAudit(this, level, text); }

        public IStruct CreateStruct(string name, string helpText) { return Add(new HostStruct(DDK, this, name, helpText)); }

        public IIntProperty CreateStandardProperty(StandardPropertyID id, ITypeInt type) { return Standard(id, CreateProperty(id.ToString(), id.ToString(), type)); }
        public IDoubleProperty CreateStandardProperty(StandardPropertyID id, ITypeDouble type) { return Standard(id, CreateProperty(id.ToString(), id.ToString(), type)); }
        public IStringProperty CreateStandardProperty(StandardPropertyID id, ITypeString type) { return Standard(id, CreateProperty(id.ToString(), id.ToString(), type)); }

        private static T Standard<T>(StandardPropertyID id, T property) where T : IProperty
        {
            ((HostProperty)(object)property).StandardID = id;
            return property;
        }

        public IInjectHandler CreateInjectHandler(ITypeDouble volumeType, ITypeInt positionType)
        {
            InjectHandler = new HostInjectHandler(this, volumeType, positionType);
            return InjectHandler;
        }

        public IBlobDataID CreateBlobId(string key) { return new HostBlobId(key); }

        public IMsRawDataSupportHandler CreateMsRawDataSupportHandler() { return new HostRawDataHandler(this); }

        /// <summary>Checks the controller's licences: nothing is granted unless HostDDK.GrantLicenseFeature was called.</summary>
        public bool RegisterLicenseFeatureEx(LicenseFeature feature, int count)
        {
            if (DDK.LicenseCount(feature) >= count)
            {
                MissingLicenses.Remove(feature);
                return true;
            }
            MissingLicenses[feature] = count;
            DDK.Print(string.Format("licence: {0} needs {1} x {2}, which this controller does not hold", Name, count, feature));
            return false;
        }

        public event BroadcastEventHandler OnBroadcast;
        public event BroadcastEventHandler OnPreflightBroadcast;
        public event RuntimeEventHandler OnLatch;
        public event RuntimeEventHandler OnSync;
        public event PreflightEventHandler OnPreflightLatch;
        public event PreflightEventHandler OnPreflightSync;
        public event PreflightEventHandler OnPreflightBegin;
        public event PreflightEventHandler OnPreflightEnd;
        public event PreflightEventHandler OnTransferPreflightToRun;
        public event SequencePreflightEventHandler OnSequenceStart;
        public event SequenceChangeEventHandler OnSequenceChange;
        public event SequencePreflightEventHandler OnSequenceEnd;
        public event BatchPreflightEventHandler OnBatchPreflightBegin;
        public event SamplePreflightEventHandler OnBatchPreflightSample;
        public event BatchEntryPreflightEventHandler OnBatchPreflightStandAloneProgram;
        public event BatchEntryPreflightEventHandler OnBatchPreflightEmergencyProgram;
        public event BatchEntryPreflightEventHandler OnBatchPreflightPowerFailureProgram;
        public event BatchPreflightEventHandler OnBatchPreflightEnd;

        internal void RaiseBroadcast(Broadcast b) { OnBroadcast?.Invoke(new BroadcastEventArgs(b)); }
        internal void RaisePreflightBroadcast(Broadcast b) { OnPreflightBroadcast?.Invoke(new BroadcastEventArgs(b)); }
        internal void RaiseLatch(RuntimeEventArgs a) { OnLatch?.Invoke(a); }
        internal void RaiseSync(RuntimeEventArgs a) { OnSync?.Invoke(a); }
        internal void RaisePreflightLatch(PreflightEventArgs a) { OnPreflightLatch?.Invoke(a); }
        internal void RaisePreflightSync(PreflightEventArgs a) { OnPreflightSync?.Invoke(a); }
        internal void RaisePreflightBegin(PreflightEventArgs a) { OnPreflightBegin?.Invoke(a); }
        internal void RaisePreflightEnd(PreflightEventArgs a) { OnPreflightEnd?.Invoke(a); }
        internal void RaiseTransferPreflightToRun(PreflightEventArgs a) { OnTransferPreflightToRun?.Invoke(a); }
        internal void RaiseSequenceStart(SequencePreflightEventArgs a) { OnSequenceStart?.Invoke(a); }
        internal void RaiseSequenceChange(SequencePreflightEventArgs o, SequencePreflightEventArgs n) { OnSequenceChange?.Invoke(o, n); }
        internal void RaiseSequenceEnd(SequencePreflightEventArgs a) { OnSequenceEnd?.Invoke(a); }
        internal void RaiseBatchPreflightBegin(BatchPreflightEventArgs a) { OnBatchPreflightBegin?.Invoke(a); }
        internal void RaiseBatchPreflightSample(SamplePreflightEventArgs a) { OnBatchPreflightSample?.Invoke(a); }
        internal void RaiseBatchPreflightStandAlone(BatchEntryPreflightEventArgs a) { OnBatchPreflightStandAloneProgram?.Invoke(a); }
        internal void RaiseBatchPreflightEmergency(BatchEntryPreflightEventArgs a) { OnBatchPreflightEmergencyProgram?.Invoke(a); }
        internal void RaiseBatchPreflightPowerFailure(BatchEntryPreflightEventArgs a) { OnBatchPreflightPowerFailureProgram?.Invoke(a); }
        internal void RaiseBatchPreflightEnd(BatchPreflightEventArgs a) { OnBatchPreflightEnd?.Invoke(a); }
    }

    /// <summary>The sampler symbols of a device: Volume, Position and Inject (with Position and Volume parameters).</summary>
    public partial class HostInjectHandler : IInjectHandler
    {
        private readonly HostDevice m_Device;
        private int m_Responses;

        public HostInjectHandler(HostDevice device, ITypeDouble volumeType, ITypeInt positionType)
        {
            m_Device = device;
            VolumeProperty = device.CreateProperty("Volume", "Injection volume", volumeType);
            PositionProperty = device.CreateProperty("Position", "Sample position", positionType);
            HostCommand inject = (HostCommand)device.CreateCommand("Inject", "Injects the sample");
            inject.AddParameter("Position", "Sample position", positionType);
            inject.AddParameter("Volume", "Injection volume", volumeType);
            InjectCommand = inject;
        }

        public IDoubleProperty VolumeProperty { get; private set; }
        public IIntProperty PositionProperty { get; private set; }
        public ICommand InjectCommand { get; private set; }

        /// <summary>How many inject responses came so far.</summary>
        public int Responses { get { return m_Responses; } }

        public void NotifyInjectResponse()
        {
            System.Threading.Interlocked.Increment(ref m_Responses);
            m_Device.DDK.Print(m_Device.Name + ": inject response");
        }
    }

    public partial class HostBlobId : IBlobDataID
    {
        public HostBlobId(string key) { Key = key; }
        public string Key { get; private set; }
    }

    /// <summary>Hands out raw-data file paths per run, in the controller's data folder.</summary>
    public partial class HostRawDataHandler : IMsRawDataSupportHandler
    {
        private readonly HostDevice m_Device;
        private readonly Dictionary<object, string> m_Paths = new Dictionary<object, string>();

        public HostRawDataHandler(HostDevice device) { m_Device = device; }

        public void RequestRawFilePath(IRunContext runContext)
        {
            HostRunContext rc = runContext as HostRunContext;
            string name = (rc != null && rc.Sample != null ? "sample" + rc.Sample.Number : "run" + m_Paths.Count) + ".raw";
            m_Paths[KeyOf(runContext)] = System.IO.Path.Combine(m_Device.DDK.DataDirectory, m_Device.Name, name);
        }

        public string RetrieveRawFilePath(IRunContext runContext)
        {
            string path;
            return m_Paths.TryGetValue(KeyOf(runContext), out path) ? path : null;
        }

        /// <summary>One run's checks and execution share its RunKey; a context without one stands for itself.</summary>
        private static object KeyOf(IRunContext runContext)
        {
            HostRunContext rc = runContext as HostRunContext;
            return rc != null && rc.RunKey != null ? rc.RunKey : runContext;
        }

        public void RawFileAcqHasStarted(string rawFilePath) { m_Device.DDK.Print(m_Device.Name + ": raw data acquisition started: " + rawFilePath); }
        public void RawFileAcqHasStopped(string rawFilePath) { m_Device.DDK.Print(m_Device.Name + ": raw data acquisition stopped: " + rawFilePath); }
    }
}
