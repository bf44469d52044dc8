/*
 * Runs programs and sequences through the driver host and checks the audit trail and the commands
 * the module received. A preflight check of the sample preparation block writes warnings to the
 * audit trail. Over a sequence of several samples, the next sample's preparation starts when the
 * previous one ends, DelaySP holds back the commands after it, and device error code zero is
 * reported as unknown. Polls are driven by the test, including through a host output writer that
 * polls after each finished run.
 */
using System;
using System.Linq;
using Xunit;

namespace Mivotor.Chromeleon.IntegralSP.Tests
{
    /// <summary>The rules the jobs rest on: program checks, sample overlap, device error codes.</summary>
    public class RuleTests
    {
        /// <summary>
        /// Both markers stand at program time 0, which the same-time rule requires.
        /// </summary>
        private const string Begin = "0 IntegralSP.BeginSPSamplePrep";
        private const string End = "0 IntegralSP.EndSPSamplePrep";

        /// <summary>
        /// Each case pairs the warning expected in the audit trail with the program steps, listed
        /// as params.
        /// </summary>
        [Theory]
        [InlineData("The program has no BeginSPSamplePrep command.", End)]
        [InlineData("The program has no EndSPSamplePrep command.", Begin)]
        [InlineData("The program has more than one sample preparation block.", Begin, End, Begin, End)]
        [InlineData("BeginSPSamplePrep and EndSPSamplePrep must be at the same program time.", Begin, "0.01 IntegralSP.EndSPSamplePrep")]
        [InlineData("A sample preparation command comes before BeginSPSamplePrep.", "0 Solenoid_1.SetPosition = 1", Begin, End)]
        [InlineData("A calibration command and sample preparation commands are in the same program.", Begin, "0 IntegralSP.DelaySP Duration=0.01", End, "0 LoadingPumpCal.StartLoadingPumpCal VolumePerPumpStroke=0.22")]
        public void Preflight_WarnsOfABadSamplePrepBlock(string warning, params string[] steps)
        {
            using (var s = new ModuleSession())
            {
                s.Poll();
                // Every program gets an End step at 0.05 appended, so only the given steps vary.
                string program = s.Write(".pgm", string.Join("\n", steps) + "\n0.05 End\n");
                // The program runs as a one-line sequence. Execute's result is not checked, only
                // the warning in the audit trail.
                s.Execute("sequence " + s.Write(".seq", "1 1 10 Unknown " + program + "\n"));
                Assert.Contains(warning, s.Audits);
            }
        }

        [Fact]
        public void Preflight_OfAGoodBlockWarnsOfNothing()
        {
            using (var s = new ModuleSession())
            {
                s.Poll();
                // Begin and End both sit at time 0, with only sample preparation commands between
                // them and no calibration command.
                Assert.True(s.RunProgram(Begin, "0 Solenoid_1.SetPosition = 1", "0 IntegralSP.DelaySP Duration=0.01",
                    "0 IntegralSP.StartLoadingPumpDeliverVolume Wait=0", End, "0.05 End"));
                Assert.DoesNotContain(s.DDK.AuditTrail, e => e.Level == Mivotor.Chromeleon.Symbols.AuditLevel.Warning);
            }
        }

        /// <summary>Lets the driver poll while the host's runs of a sequence go on: after each run.</summary>
        private sealed class PollAfterEachRun : System.IO.TextWriter
        {
            /// <summary>
            /// The poll action supplied by the test; it runs once per finished run.
            /// </summary>
            private readonly Action m_Poll;
            public PollAfterEachRun(Action poll) { m_Poll = poll; }
            public override System.Text.Encoding Encoding => System.Text.Encoding.UTF8;
            /// <summary>
            /// Only WriteLine(string) is overridden; other output from the host is dropped. A poll
            /// happens only for a line that starts with "run " and contains " finished at ".
            /// </summary>
            public override void WriteLine(string line)
            {
                if (line.StartsWith("run ") && line.Contains(" finished at "))
                    m_Poll();
            }
        }

        [Fact]
        public void SampleOverlap_QueuesTheNextSamplesPrepWhenThePreviousOneEnds()
        {
            using (var s = new ModuleSession())
            {
                s.Poll();
                string program = s.Write(".pgm", "0 IntegralSP.BeginSPSamplePrep\n0 IntegralSP.VialCooler.Mode = 1\n0 IntegralSP.EndSPSamplePrep\n0.02 End\n");
                string sequence = s.Write(".seq", "1 1 10 Unknown " + program + "\n2 2 10 Unknown " + program + "\n3 3 10 Unknown " + program + "\n");
                // Six polls after each run let the queued preparation of the next sample go ahead
                // while the sequence is still running.
                s.DDK.Output = new PollAfterEachRun(() => s.Poll(6));
                Assert.True(s.Execute("sequence " + sequence));
                // The writer is removed once the sequence returns, and six more polls let the last
                // sample's preparation finish.
                s.DDK.Output = null;
                s.Poll(6);
                Assert.Contains("Start of the sample preparation commands of sample 2.", s.Audits);
                Assert.Contains("Start of the sample preparation commands of sample 3.", s.Audits);
                // One vial cooler mode command per sample, three in all, shows that each sample's
                // block ran exactly once.
                Assert.Equal(3, s.Module.Received.Count(r => r.Key == (ushort)OSPCommands.OSP_CMD_SETVIALCOOLERMODE));
                Assert.Equal(1, s.Value("IntegralSP.SPSamplePrepComplete"));
            }
        }

        [Fact]
        public void DelaySP_HoldsTheFollowingCommandsForItsDuration()
        {
            using (var s = new ModuleSession())
            {
                s.Poll();
                string program = s.Write(".pgm", string.Join("\n", Begin, "0 IntegralSP.DelaySP Duration=0.01", "0 IntegralSP.VialCooler.Mode = 1", End, "0.05 End") + "\n");
                Assert.True(s.Execute("sequence " + s.Write(".seq", "1 1 10 Unknown " + program + "\n")));
                // Four polls inside the delay must not yet send the held command.
                s.Poll(4);
                Assert.DoesNotContain(s.Module.Received, r => r.Key == (ushort)OSPCommands.OSP_CMD_SETVIALCOOLERMODE);
                // 0.01 min is 600 ms, so 900 ms leaves a 300 ms margin before the next polls.
                System.Threading.Thread.Sleep(900); // 0.01 min
                s.Poll(2);
                Assert.Contains(s.Module.Received, r => r.Key == (ushort)OSPCommands.OSP_CMD_SETVIALCOOLERMODE);
            }
        }

        [Fact]
        public void DeviceErrorCodeZero_IsReportedAsUnknown()
        {
            using (var s = new ModuleSession())
            {
                s.Poll();
                // An error with code 0 must still produce an audit entry, reported as unknown.
                s.Module.RaiseError(0, (ushort)DeviceErrorCode.ES_ERROR);
                s.Poll();
                Assert.Contains("Unknown error code 0.", s.Audits);
            }
        }
    }
}
