// Stand-in for the host system's instrument controller: manual settings and commands, program runs (preflight, transfer, execution) and sequences, on one driver's devices.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Mivotor.Chromeleon.Symbols;

namespace Mivotor.Chromeleon.DDK.Implementation
{
    public partial class InstrumentController
    {
        public InstrumentController(HostDDK ddk) { DDK = ddk; }

        public HostDDK DDK { get; private set; }
        /// <summary>How long a run waits for the sampler's inject response.</summary>
        public int InjectTimeoutMs { get; set; } = 5000;
        /// <summary>How long a run waits, after the transfer, for every device with a Ready property to be ready.</summary>
        public int ReadyTimeoutMs { get; set; } = 5000;
        /// <summary>The longest wait for a device that delays the end of a run (its own TerminationTimeout may be shorter).</summary>
        public int MaxTerminationWaitMs { get; set; } = 5000;

        private IEnumerable<HostDevice> Devices { get { return DDK.Devices.ToList(); } }

        /// <summary>Runs one piece of the driver's work; false when it audited an error or threw.</summary>
        private bool Check(string what, Action action)
        {
            int start = DDK.AuditCount;
            try
            {
                action();
            }
            catch (Exception ex)
            {
                DDK.WriteAudit(null, AuditLevel.Error, what + " failed: " + ex.GetType().Name + ": " + ex.Message);
            }
            return !DDK.AuditSince(start).Any(e => e.IsError);
        }

        private bool LicenceCheck(IEnumerable<HostDevice> devices)
        {
            bool ok = true;
            foreach (HostDevice d in devices)
                foreach (KeyValuePair<LicenseFeature, int> f in d.MissingLicenses)
                {
                    DDK.WriteAudit(d, AuditLevel.Error, string.Format("licence feature {0} ({1}) is missing: {2} cannot be used", f.Key, f.Value, d.Name));
                    ok = false;
                }
            return ok;
        }

        // ---- manual operation -------------------------------------------------------------

        public bool SetProperty(string path, string valueText)
        {
            HostProperty property = DDK.FindProperty(path);
            if (property == null) return Refuse("no property " + path);
            if (!property.Writeable) return Refuse(property.Path + " is read-only");
            object value; string error;
            if (!property.Type.TryParse(valueText, out value, out error)) return Refuse(property.Path + ": " + error);
            return RunManual(property, "preflight refused " + property.Path + " = " + valueText,
                "set " + property.Path + " = " + property.Type.Format(value), "set " + property.Path,
                check => property.RaisePreflightSet(value, check, new RetentionTime(0)),
                run => property.RaiseSet(value, run, new RetentionTime(0)));
        }

        public bool RunCommand(string path, IEnumerable<KeyValuePair<string, string>> arguments)
        {
            HostCommand command = DDK.FindSymbol(path) as HostCommand;
            if (command == null) return Refuse("no command " + path);
            Dictionary<IParameter, IParameterValue> values;
            string error;
            if (!TryReadArguments(command, arguments, out values, out error)) return Refuse(error);
            HostCommandStep step = new HostCommandStep(new RetentionTime(0), command, values);
            return RunManual(command, "preflight refused " + step, "command " + step, command.Path,
                check => PreflightCommand(step, check),
                run => ExecuteCommand(step, run));
        }

        /// <summary>
        /// A manual setting or command: the device's licences, the preflight in a check context, then the execution
        /// in a manual run context that shares the check's RunKey.
        /// </summary>
        private bool RunManual(HostSymbol symbol, string refused, string announce, string what, Action<IRunContext> preflight, Action<IRunContext> execute)
        {
            if (!LicenceCheck(new[] { symbol.Device })) return false;

            HostRunContext check = new HostRunContext(null, null, new object()) { IsManual = true, IsSemanticCheck = true, IsReadyCheck = true };
            if (!Check("preflight of " + symbol.Path, () => preflight(check)))
                return Refuse(refused);
            HostRunContext run = new HostRunContext(null, null, check.RunKey) { IsManual = true };
            DDK.Print(announce);
            return Check(what, () => execute(run));
        }

        /// <summary>Reads Name=value arguments against the command's parameters and their types.</summary>
        public static bool TryReadArguments(HostCommand command, IEnumerable<KeyValuePair<string, string>> arguments,
            out Dictionary<IParameter, IParameterValue> values, out string error)
        {
            values = new Dictionary<IParameter, IParameterValue>();
            error = null;
            foreach (KeyValuePair<string, string> a in arguments ?? Enumerable.Empty<KeyValuePair<string, string>>())
            {
                HostParameter p = command.FindParameter(a.Key) as HostParameter;
                if (p == null) { error = command.Path + " has no parameter " + a.Key; return false; }
                object value;
                if (!p.Type.TryParse(a.Value, out value, out error)) { error = command.Path + "." + p.Name + ": " + error; return false; }
                values[p] = p.CreateValue(value);
            }
            return true;
        }

        private bool Refuse(string why)
        {
            DDK.Print("refused: " + why);
            return false;
        }

        // ---- preflight ------------------------------------------------------------------

        private void PreflightCommand(HostCommandStep step, IRunContext context)
        {
            foreach (HostParameter p in step.HostCommand.Parameters.Where(p => p.Required && !step.Values.ContainsKey(p)))
                DDK.WriteAudit(step.HostCommand.Device, AuditLevel.Error, string.Format("{0}: the parameter {1} is required", step.HostCommand.Path, p.Name));
            step.HostCommand.RaisePreflight(new CommandEventArgs(step.HostCommand, step.ParameterValue, context, step.Retention));
        }

        /// <summary>The devices check a program: OnPreflightBegin, each step, OnPreflightEnd.</summary>
        private bool Preflight(HostRunContext context, string what)
        {
            PreflightEventArgs args = new PreflightEventArgs(context);
            return Check(what, () =>
            {
                foreach (HostDevice d in Devices) d.RaisePreflightBegin(args);
                foreach (HostStep step in context.ProgramSteps)
                {
                    if (step is HostPropertyStep ps) ps.HostProperty.RaisePreflightSet(ps.NewValue, context, ps.Retention);
                    else if (step is HostCommandStep cs) PreflightCommand(cs, context);
                    else if (step is HostBroadcastStep bs) foreach (HostDevice d in Devices) d.RaisePreflightBroadcast(bs.Broadcast);
                }
                foreach (HostDevice d in Devices) d.RaisePreflightEnd(args);
            });
        }

        /// <summary>Batch preflight of the entries (samples, stand-alone, emergency and power-failure programs).</summary>
        private bool BatchPreflight(IList<HostBatchEntry> entries)
        {
            HostBatch batch = new HostBatch(entries);
            bool ok = true;
            foreach (HostBatchEntry e in entries)
            {
                HostRunContext rc = new HostRunContext(e.Program, e as HostSample, new object())
                {
                    IsSemanticCheck = true, IsPreExecCheck = true,
                    IsEmergency = e.RunContext is HostRunContext r1 && r1.IsEmergency,
                    IsPowerFailure = e.RunContext is HostRunContext r2 && r2.IsPowerFailure,
                };
                e.RunContext = rc;
            }
            ok &= Check("batch preflight", () => { foreach (HostDevice d in Devices) d.RaiseBatchPreflightBegin(new BatchPreflightEventArgs(batch)); });
            foreach (HostBatchEntry e in entries)
            {
                HostRunContext rc = (HostRunContext)e.RunContext;
                ok &= Preflight(rc, "preflight of " + e.Program.Name);
                ok &= Check("batch preflight of " + e.Program.Name, () =>
                {
                    foreach (HostDevice d in Devices)
                    {
                        if (e is HostSample s)
                        {
                            // A program run on its own is held as a sample: its stand-alone preflight comes first.
                            if (s.IsStandAlone) d.RaiseBatchPreflightStandAlone(new BatchEntryPreflightEventArgs(e));
                            d.RaiseBatchPreflightSample(new SamplePreflightEventArgs(s));
                        }
                        else if (rc.IsEmergency) d.RaiseBatchPreflightEmergency(new BatchEntryPreflightEventArgs(e));
                        else d.RaiseBatchPreflightPowerFailure(new BatchEntryPreflightEventArgs(e));
                    }
                });
            }
            ok &= Check("batch preflight", () => { foreach (HostDevice d in Devices) d.RaiseBatchPreflightEnd(new BatchPreflightEventArgs(batch)); });
            ok &= LicenceCheck(Devices);
            if (!ok) DDK.Print("batch preflight failed: nothing is run");
            return ok;
        }

        // ---- runs -----------------------------------------------------------------------

        /// <summary>Runs a program on its own: batch preflight (as a one-sample entry), ready check, transfer to run, execution.</summary>
        public bool RunProgram(HostProgram program)
        {
            // The batch holds it as a sample of type Unknown with no position or volume: the program's steps set them.
            HostBatchEntry entry = new HostSample(1, null, 0, SampleType.Unknown, program) { IsStandAlone = true };
            if (!BatchPreflight(new List<HostBatchEntry> { entry })) return false;
            return Run(program, null);
        }

        /// <summary>Ready check, transfer to run and execution of a program whose batch preflight (licences included) has passed.</summary>
        private bool Run(HostProgram program, HostSample sample)
        {
            object key = new object();
            HostRunContext ready = new HostRunContext(program, sample, key) { IsReadyCheck = true, IsPreExecCheck = true };
            if (!Preflight(ready, "ready check of " + program.Name))
            {
                DDK.Print("ready check failed: " + program.Name + " is not run");
                return false;
            }
            if (!Check("transfer to run", () => { foreach (HostDevice d in Devices) d.RaiseTransferPreflightToRun(new PreflightEventArgs(ready)); }))
            {
                DDK.Print("transfer to run failed: " + program.Name + " is not run");
                return false;
            }
            if (!WaitForReady())
            {
                DDK.Print("not ready: " + program.Name + " is not run");
                return false;
            }
            return Execute(new HostRunContext(program, sample, key), sample);
        }

        /// <summary>A run starts once every device's Ready property reads 1.</summary>
        private bool WaitForReady()
        {
            List<HostIntProperty> ready = Devices.SelectMany(d => d.Children.OfType<HostIntProperty>().Where(p => p.StandardID == StandardPropertyID.Ready)).ToList();
            Stopwatch watch = Stopwatch.StartNew();
            while (ready.Any(p => p.Value != 1) && watch.ElapsedMilliseconds < ReadyTimeoutMs) Thread.Sleep(20);
            foreach (HostIntProperty p in ready.Where(p => p.Value != 1))
                DDK.WriteAudit(p.Device, AuditLevel.Error, p.Device.Name + " is not ready");
            return ready.All(p => p.Value == 1);
        }

        /// <summary>Executes the steps in time order; an Abort audit stops the run and is broadcast.</summary>
        private bool Execute(HostRunContext context, HostSample sample)
        {
            int start = DDK.AuditCount;
            DDK.Print("run " + context.Program.Name + (sample != null ? " (sample " + sample.Number + ")" : "") + " started");
            if (sample != null) ApplySample(sample, context);
            foreach (HostStep step in context.ProgramSteps)
            {
                DDK.Print(string.Format("[{0}] {1}", step.Retention, step));
                Check(step.ToString(), () =>
                {
                    if (step is HostPropertyStep ps) ps.HostProperty.RaiseSet(ps.NewValue, context, ps.Retention);
                    else if (step is HostCommandStep cs) ExecuteCommand(cs, context);
                    else if (step is HostBroadcastStep bs) foreach (HostDevice d in Devices) d.RaiseBroadcast(bs.Broadcast);
                });
                if (DDK.AuditSince(start).Any(e => e.IsAbort))
                {
                    DDK.Print("run aborted");
                    Check("abort", () => { foreach (HostDevice d in Devices) d.RaiseBroadcast(Broadcast.Abort); });
                    return false;
                }
            }
            WaitForTermination();
            DDK.Print(string.Format("run {0} finished at {1} min", context.Program.Name, context.ProgramTime));
            return true;
        }

        /// <summary>The sequence row's position and volume go to the sampler before its run.</summary>
        private void ApplySample(HostSample sample, HostRunContext context)
        {
            foreach (HostDevice d in Devices.Where(x => x.InjectHandler != null))
            {
                HostProperty position = (HostProperty)d.InjectHandler.PositionProperty;
                HostProperty volume = (HostProperty)d.InjectHandler.VolumeProperty;
                object value; string error;
                if (position.Type.TryParse(sample.Position, out value, out error))
                    Check("position", () => position.RaiseSet(value, context, new RetentionTime(0)));
                if (volume.Type.TryParse(sample.InjectVolume.ToString(System.Globalization.CultureInfo.InvariantCulture), out value, out error))
                    Check("volume", () => volume.RaiseSet(value, context, new RetentionTime(0)));
            }
        }

        private void ExecuteCommand(HostCommandStep step, IRunContext context)
        {
            HostDevice device = step.HostCommand.Device;
            HostInjectHandler inject = device.InjectHandler != null && device.InjectHandler.InjectCommand == step.HostCommand ? device.InjectHandler : null;
            int responses = inject != null ? inject.Responses : 0;
            if (inject != null && (context as HostRunContext)?.Sample?.SampleType == SampleType.Blank)
            {
                // A Blank row is a blank run: the sampler is not told to inject, the devices hear InjectBlankRun instead.
                DDK.Print("blank run: " + step.HostCommand.Path + " is not run");
                foreach (HostDevice d in Devices) d.RaiseBroadcast(Broadcast.InjectBlankRun);
                return;
            }
            if (!step.HostCommand.HasHandler) DDK.Print(step.HostCommand.Path + ": the driver does not handle this command");
            step.HostCommand.Raise(new CommandEventArgs(step.HostCommand, step.ParameterValue, context, step.Retention));
            if (inject == null || context.IsManual) return;

            // A run waits for the sampler's inject response, then tells every device about the injection.
            Stopwatch watch = Stopwatch.StartNew();
            while (inject.Responses == responses && watch.ElapsedMilliseconds < InjectTimeoutMs) Thread.Sleep(20);
            if (inject.Responses == responses)
            {
                DDK.WriteAudit(device, AuditLevel.Abort, "no inject response within " + InjectTimeoutMs + " ms");
                return;
            }
            foreach (HostDevice d in Devices) d.RaiseBroadcast(Broadcast.Inject);
        }

        private void WaitForTermination()
        {
            Stopwatch watch = Stopwatch.StartNew();
            foreach (HostDevice d in Devices.Where(x => x.DelayTermination))
            {
                DDK.Print(d.Name + " delays the end of the run");
                int limit = d.TerminationTimeout > 0 ? Math.Min(d.TerminationTimeout, MaxTerminationWaitMs) : MaxTerminationWaitMs;
                while (d.DelayTermination && watch.ElapsedMilliseconds < limit) Thread.Sleep(20);
                if (d.DelayTermination) DDK.Print(d.Name + ": end of the run no longer delayed after " + limit + " ms");
            }
        }

        // ---- sequences --------------------------------------------------------------------

        /// <summary>Runs a sequence: batch preflight, OnSequenceStart, each sample's run, OnSequenceChange when rows are added, OnSequenceEnd.</summary>
        public bool RunSequence(HostSequenceFile file)
        {
            List<HostBatchEntry> entries = file.Samples.Cast<HostBatchEntry>().ToList();
            if (file.Emergency != null) entries.Add(new HostBatchEntry(file.Emergency) { RunContext = new HostRunContext(file.Emergency, null, null) { IsEmergency = true } });
            if (file.PowerFailure != null) entries.Add(new HostBatchEntry(file.PowerFailure) { RunContext = new HostRunContext(file.PowerFailure, null, null) { IsPowerFailure = true } });
            if (!BatchPreflight(entries)) return false;

            HostSequence sequence = new HostSequence(file.Samples);
            SequencePreflightEventArgs args = new SequencePreflightEventArgs(sequence);
            DDK.Print("sequence started with " + sequence.Samples.Count + " samples");
            bool ok = Check("sequence start", () => { foreach (HostDevice d in Devices) d.RaiseSequenceStart(args); });
            List<HostSample> added = file.Added.ToList();
            for (int i = 0; ok && i < sequence.Samples.Count; i++)
            {
                sequence.RunningIndex = i;
                HostSample sample = (HostSample)sequence.Samples[i];
                ok = Run(sample.Program, sample);
                if (sequence.LastPreparingIndex >= 0) DDK.Print("last preparing index: " + sequence.LastPreparingIndex);
                if (ok && added.Count > 0)
                {
                    ok = ChangeSequence(ref sequence, ref args, added);
                    added.Clear();
                }
            }
            DDK.Print(ok ? "sequence finished" : "sequence stopped");
            Check("sequence end", () => { foreach (HostDevice d in Devices) d.RaiseSequenceEnd(args); });
            return ok;
        }

        /// <summary>Rows added while the sequence runs: checked in batch preflight, then handed on as the new sequence.</summary>
        private bool ChangeSequence(ref HostSequence sequence, ref SequencePreflightEventArgs args, List<HostSample> added)
        {
            if (!BatchPreflight(added.Cast<HostBatchEntry>().ToList())) return false;
            HostSequence changed = new HostSequence(sequence.Samples.Cast<HostSample>().Concat(added))
            {
                RunningIndex = sequence.RunningIndex, LastPreparingIndex = sequence.LastPreparingIndex, UpdatesWanted = sequence.UpdatesWanted,
            };
            SequencePreflightEventArgs newArgs = new SequencePreflightEventArgs(changed);
            DDK.Print("sequence changed: " + changed.Samples.Count + " samples");
            SequencePreflightEventArgs oldArgs = args;
            bool ok = !sequence.UpdatesWanted || Check("sequence change", () => { foreach (HostDevice d in Devices) d.RaiseSequenceChange(oldArgs, newArgs); });
            sequence = changed;
            args = newArgs;
            return ok;
        }
    }
}
