/*
 * Runs TinyDriver through a DriverSession, the host that loads a driver assembly with a
 * configuration file and a HostDDK. Each test checks the calls the driver records for commands,
 * manual settings, programs, sequences and send/receive. A temporary folder holds config.xml with
 * the text "Pump", which becomes the device name; program and sequence files are written into the
 * same folder. Start must come before Execute: it optionally grants the licence feature, loads the
 * session and clears what the driver recorded while loading.
 */
using System;
using System.IO;
using System.Linq;
using Mivotor.Chromeleon.DDK.Implementation;
using Mivotor.Chromeleon.Symbols;
using Xunit;

namespace DriverHost.Tests
{
    public class DriverSessionTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "DriverHostTests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Collects the audit trail and the output lines the tests inspect.
        /// </summary>
        private readonly HostDDK m_DDK = new HostDDK(null);
        private DriverSession m_Session;

        public DriverSessionTests()
        {
            Directory.CreateDirectory(m_Folder);
            File.WriteAllText(Path.Combine(m_Folder, "config.xml"), "Pump");
        }

        public void Dispose() { Directory.Delete(m_Folder, true); }

        private TinyDriver Start(bool licensed = true)
        {
            // The grant has to come before Load; without it programs and commands are refused, as
            // a test below shows.
            if (licensed) m_DDK.GrantLicenseFeature(LicenseFeature.UniversalDeviceWithLCMethod, 1);
            m_Session = DriverSession.Load(typeof(TinyDriver).Assembly.Location, Path.Combine(m_Folder, "config.xml"), m_DDK);
            // The driver's constructor stores itself in TinyDriver.Last, which is how the
            // host-created instance is reached.
            TinyDriver.Last.Calls.Clear();
            return TinyDriver.Last;
        }

        private string Write(string name, string text)
        {
            File.WriteAllText(Path.Combine(m_Folder, name), text);
            return Path.Combine(m_Folder, name);
        }

        /// <summary>
        /// Each line has a time in minutes, then a statement. The expected trace has five steps
        /// before End and a program time of 3 minutes, hence "5 steps 3". "Inject 3 " ends in a
        /// space because the program never sets a volume.
        /// </summary>
        private const string Program = "0 Pump.Flow = 1.5\n0 Pump.Position = 3\n0 Pump.Inject\n1 Pump.Purge Duration=1\n2 Broadcast Hold\n3 End\n";

        [Fact]
        public void CommandAndProgramRunThroughTheHost()
        {
            TinyDriver driver = Start();
            Assert.Equal("Pump", driver.Device.Name);

            Assert.True(m_Session.Execute("command Pump.Purge Duration=2.5"));
            Assert.Equal(new[] { "Purge 2.5" }, driver.Calls);

            driver.Calls.Clear();
            Assert.True(m_Session.Execute("program " + Write("p.pgm", Program)));
            Assert.Equal(new[]
            {
                "batch begin", "preflight begin semantic preexec sample", "preflight end 5 steps 3", "batch standalone", "batch sample 1", "batch end",
                "preflight begin ready preexec", "preflight end 5 steps 3", "transfer",
                "set Flow 1.5 at 0.000", "Inject 3 ", "broadcast Inject", "Purge 1", "broadcast Hold",
            }, driver.Calls);
            Assert.Equal(1.5, driver.Flow.Value);
            // Ready is 1 only because the transfer handler updated it.
            Assert.Equal(1, driver.Ready.Value);
        }

        [Fact]
        public void PreflightErrorsStopTheRunButNotManualSettings()
        {
            TinyDriver driver = Start();
            // A flow of 6 in a program raises the driver's preflight audit error, so no step runs.
            // The manual set below skips that check through IsManual.
            Assert.False(m_Session.Execute("program " + Write("p.pgm", "0 Pump.Flow = 6\n1 Pump.Purge Duration=1\n")));
            Assert.DoesNotContain(driver.Calls, c => c.StartsWith("set") || c.StartsWith("Purge") || c == "transfer");

            Assert.True(m_Session.Execute("set Pump.Flow 6"));
            Assert.Equal(6.0, driver.Flow.Value);
        }

        [Fact]
        public void NoLicenceFeatureIsGrantedByTheController()
        {
            TinyDriver driver = Start(licensed: false);
            Assert.False(m_Session.Execute("program " + Write("p.pgm", Program)));
            Assert.False(m_Session.Execute("command Pump.Purge Duration=1"));
            Assert.DoesNotContain(driver.Calls, c => c.StartsWith("Purge") || c == "transfer");
            Assert.Contains(m_DDK.AuditTrail, e => e.IsError && e.Text.Contains("UniversalDeviceWithLCMethod"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ASequenceRunsItsSamplesAndHandsOnAddedRows(bool wantUpdates)
        {
            TinyDriver driver = Start();
            driver.WantUpdates = wantUpdates;
            Write("p.pgm", "0 Pump.Inject\n2 End\n");
            // Sample 3, marked with "+", is added during the run. It is preflighted after the
            // start with two samples, and a change to 3 is reported only when updates are wanted.
            Assert.True(m_Session.Execute("sequence " + Write("s.seq", "1 2 1.5 Unknown p.pgm\n2 4 2.5 Blank p.pgm\n+3 6 3 Unknown p.pgm\n")));

            var calls = driver.Calls.Where(c => c.StartsWith("sequence") || c.StartsWith("Inject") || c.StartsWith("batch sample")).ToList();
            var expected = new[] { "batch sample 1", "batch sample 2", "sequence start 2", "Inject 2 1.5", "batch sample 3" }
                .Concat(wantUpdates ? new[] { "sequence change 2->3" } : new string[0])
                .Concat(new[] { "Inject 6 3", "sequence end" });
            Assert.Equal(expected, calls);
            Assert.Equal(wantUpdates ? 3 : 2, driver.Sequence.Samples.Count);
        }

        [Fact]
        public void SendReceiveReachesTheDriver()
        {
            Start();
            Assert.True(m_Session.Execute("send abc"));
            Assert.Contains("answer: ABC", m_DDK.Lines);
            // Serve reads commands from the reader until quit, which ends in the driver's Exit.
            Assert.True(m_Session.Serve(new StringReader("list\nquit\n")));
            Assert.Contains("  Pump.Ready = NotReady (0)  [read-only]", m_DDK.Lines);
            // The asterisk marks Duration, which TinyDriver declares as required.
            Assert.Contains("  Pump.Purge(Duration*)", m_DDK.Lines);
            Assert.Contains("exit", TinyDriver.Last.Calls);
        }
    }
}
