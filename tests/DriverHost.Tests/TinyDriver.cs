// A small driver for the tests: a pump with a sampler, written against the DDK V1 as the project's drivers are.
using System.Collections.Generic;
using System.IO;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.Symbols;

namespace DriverHost.Tests
{
    [DriverID("Tests.TinyPump")]
    public class TinyDriver : IDriver, IDriverSendReceive
    {
        /// <summary>
        /// Set by each constructor call so tests can reach the instance the host created.
        /// </summary>
        public static TinyDriver Last;
        /// <summary>
        /// Records handler activity in event order as exact strings, which the tests compare.
        /// </summary>
        public readonly List<string> Calls = new List<string>();
        public IDevice Device;
        public IDoubleProperty Flow;
        public IIntProperty Ready;
        public IInjectHandler Injector;
        public ICommand Purge;
        public ISequencePreflight Sequence;
        /// <summary>
        /// Copied into Sequence.UpdatesWanted at sequence start, so tests must set it before a
        /// sequence runs.
        /// </summary>
        public bool WantUpdates = true;
        public string ConfigurationFile;

        public TinyDriver(string configurationFile) { ConfigurationFile = configurationFile; Last = this; }

        public void Init(IDDK ddk)
        {
            // The device name is the trimmed text of the configuration file, "Pump" in the tests.
            Device = ddk.CreateDevice(File.ReadAllText(ConfigurationFile).Trim(), "Tiny pump");
            ITypeDouble flowType = ddk.CreateDouble(0, 10, 3);
            flowType.Unit = "mL/min";
            Flow = Device.CreateProperty("Flow", "Flow", flowType);
            // Manual sets are tagged " manual"; program steps get the retention time, e.g. "set
            // Flow 1.5 at 0.000". Update then takes the new value.
            Flow.OnSetProperty += a => { Calls.Add("set Flow " + ((SetDoublePropertyEventArgs)a).NewValue + (a.RunContext.IsManual ? " manual" : " at " + a.RetentionTime)); Flow.Update(((SetDoublePropertyEventArgs)a).NewValue); };
            Flow.OnPreflightSetProperty += a =>
            {
                // Only program flows above 5 raise an audit error, so a program with 6 fails
                // preflight while a manual set to 6 succeeds.
                if (((SetDoublePropertyEventArgs)a).NewValue > 5 && !a.RunContext.IsManual) Device.AuditMessage(AuditLevel.Error, "Flow above 5 in a program");
            };
            ITypeInt readyType = ddk.CreateInt(0, 1);
            readyType.AddNamedValue("NotReady", 0);
            readyType.AddNamedValue("Ready", 1);
            Ready = Device.CreateStandardProperty(StandardPropertyID.Ready, readyType);
            // Starts as NotReady; the transfer handler later sets it to Ready.
            Ready.Update(0);

            Purge = Device.CreateCommand("Purge", "Purges");
            Purge.AddParameter("Duration", "min", ddk.CreateDouble(0, 60, 1)).Required = true;
            Purge.OnCommand += a => Calls.Add("Purge " + ((IDoubleParameterValue)a.ParameterValue(Purge.FindParameter("Duration"))).Value);

            Injector = Device.CreateInjectHandler(ddk.CreateDouble(0.1, 100, 1), ddk.CreateInt(1, 10));
            // The position and volume handlers take their new values so the Inject record can
            // print them.
            Injector.PositionProperty.OnSetProperty += a => Injector.PositionProperty.Update(((SetIntPropertyEventArgs)a).NewValue);
            Injector.VolumeProperty.OnSetProperty += a => Injector.VolumeProperty.Update(((SetDoublePropertyEventArgs)a).NewValue);
            Injector.InjectCommand.OnCommand += a =>
            {
                Calls.Add("Inject " + Injector.PositionProperty.Value + " " + Injector.VolumeProperty.Value);
                // After this response the program trace shows "broadcast Inject".
                Injector.NotifyInjectResponse();
            };

            Device.OnBroadcast += a => Calls.Add("broadcast " + a.Broadcast);
            Device.OnPreflightBegin += a => Calls.Add("preflight begin" + Flags(a.RunContext));
            // Prints the step count and whole program minutes, e.g. "preflight end 5 steps 3".
            Device.OnPreflightEnd += a => Calls.Add("preflight end " + a.RunContext.ProgramSteps.Count + " steps " + a.RunContext.ProgramTime.Minutes);
            Device.OnTransferPreflightToRun += a => { Calls.Add("transfer"); Ready.Update(1); };
            Device.OnBatchPreflightBegin += a => Calls.Add("batch begin");
            Device.OnBatchPreflightSample += a => Calls.Add("batch sample " + a.SamplePreflight.Number);
            Device.OnBatchPreflightStandAloneProgram += a => Calls.Add("batch standalone");
            Device.OnBatchPreflightEnd += a => Calls.Add("batch end");
            // Keeps the sequence preflight and passes WantUpdates to it before recording the
            // sample count.
            Device.OnSequenceStart += a => { Sequence = a.SequencePreflight; Sequence.UpdatesWanted = WantUpdates; Calls.Add("sequence start " + Sequence.Samples.Count); };
            // o is the old sequence, n the new one; the record shows both counts, e.g. "2->3".
            Device.OnSequenceChange += (o, n) => { Sequence = n.SequencePreflight; Calls.Add("sequence change " + o.SequencePreflight.Samples.Count + "->" + n.SequencePreflight.Samples.Count); };
            Device.OnSequenceEnd += a => Calls.Add("sequence end");
            // The host refuses programs and commands unless its controller has granted this
            // feature.
            Device.RegisterLicenseFeatureEx(LicenseFeature.UniversalDeviceWithLCMethod, 1);
        }

        private static string Flags(IRunContext c)
        {
            // Concatenates the flags that are set, e.g. " semantic preexec sample".
            return (c.IsSemanticCheck ? " semantic" : "") + (c.IsReadyCheck ? " ready" : "") + (c.IsPreExecCheck ? " preexec" : "") + (c.IsSample ? " sample" : "");
        }

        public void Connect() { Calls.Add("connect"); }
        public void Disconnect() { Calls.Add("disconnect"); }
        public void Exit() { Calls.Add("exit"); }

        /// <summary>
        /// Answers in upper case, so "send abc" prints "answer: ABC".
        /// </summary>
        public void OnSendReceive(IDDK ddk, string inputString, out string outputString) { outputString = inputString.ToUpperInvariant(); }
    }
}
