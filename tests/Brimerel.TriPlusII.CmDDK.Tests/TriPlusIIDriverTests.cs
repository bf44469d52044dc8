/*
 * Runs the TriPlus II autosampler driver in the driver host against a simulated instrument chosen
 * by instrument id, then works it with host commands (set, command, program, sequence, connect,
 * disconnect). Results are read from property values, the audit trail, host lines and the
 * simulated instrument's counters. Each test instance gets its own id and temp folder. Start
 * writes config.xml and starts the session, and Program writes a method XML together with a .pgm
 * file that names it as a blob. The driver works on its own threads, so status-dependent checks
 * poll through WaitFor.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Brimerel.TriPlusII.CmDDK;
using Brimerel.TriPlusII.Services;
using DriverHost;
using Mivotor.Chromeleon.DDK.Implementation;
using Xunit;

namespace Brimerel.TriPlusII.CmDDK.Tests
{
    /// <summary>The driver as the driver host joins it; each test has its own simulated autosampler (instrument id).</summary>
    public class TriPlusIIDriverTests : IDisposable
    {
        /// <summary>
        /// The counter is shared by all instances, and Interlocked.Increment hands each instance a
        /// distinct id (the first gets 331) even when tests run in parallel, so no two tests share
        /// a simulated instrument.
        /// </summary>
        private static int s_NextInstID = 330;
        private readonly int m_InstID = Interlocked.Increment(ref s_NextInstID);
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "TriPlusIITests-" + Guid.NewGuid().ToString("N"));
        private readonly HostDDK m_DDK = new HostDDK(null);
        private DriverSession m_Session;

        /// <summary>
        /// The three method blobs differ in WorkingMode: Liquid and Itex set SyringeVolume 10,
        /// Headspace sets HSSyringeVolume 2.5, and only Headspace and Itex carry IncubationTime 1.
        /// </summary>
        private const string Liquid = "<TriPlusIIMethodData WorkingMode=\"EI_LC_NONFT\"><FirstInjectorData SyringeVolume=\"10\" /></TriPlusIIMethodData>";
        private const string Headspace = "<TriPlusIIMethodData WorkingMode=\"HS\" IncubationTime=\"1\"><FirstInjectorData HSSyringeVolume=\"2.5\" /></TriPlusIIMethodData>";
        private const string Itex = "<TriPlusIIMethodData WorkingMode=\"ITEX\" IncubationTime=\"1\"><FirstInjectorData SyringeVolume=\"10\" /></TriPlusIIMethodData>";

        public TriPlusIIDriverTests() { Directory.CreateDirectory(m_Folder); }

        public void Dispose()
        {
            // The session is null when Start threw or when a test already quit it and cleared the
            // field.
            m_Session?.Quit();
            Directory.Delete(m_Folder, true);
        }

        /// <summary>
        /// The instrument is looked up by id on each use, so a test can set IsPresent or LockOwner
        /// before Start or while running.
        /// </summary>
        private TriPlusIIVirtualInstrumentService Instrument { get { return VirtualInstrumentServer.GetInstrument(m_InstID); } }

        private void Start(string agitator = "HS 20ml", bool volumeFromMethod = false)
        {
            // There are two trays in TC1: slot 1 is VT54 with 2ml vials and slot 2 is VT15 with HS
            // 20ml vials. Vial 1 has barcode S-0001 and vial 5 is marked empty. The configured
            // vial names are Standard, Blank and QC, and the agitator and volumeFromMethod
            // arguments fill AgitatorVialType and IsExtractInjectionVolumeFromMethod.
            string config = "<TriPlusII DeviceName=\"TriPlus\" InstID=\"" + m_InstID + "\">"
                + "<TriPlusIIConfigurationData IsReadBarcode=\"true\" IsExtractInjectionVolumeFromMethod=\"" + (volumeFromMethod ? "true" : "false") + "\" MountedSyringe=\"10\" ToolRack=\"10 2500\" AgitatorVialType=\"" + agitator + "\">"
                + "<TrayContainer Name=\"TC1\"><Tray SlotIndex=\"1\" TrayType=\"VT54\" VialType=\"2ml\" /><Tray SlotIndex=\"2\" TrayType=\"VT15\" VialType=\"HS 20ml\" /></TrayContainer>"
                + "<Vial Position=\"1\" Barcode=\"S-0001\" /><Vial Position=\"5\" Empty=\"true\" /></TriPlusIIConfigurationData>"
                + "<ConfigurationSettingsValue MinVial=\"1\" MaxVial=\"100\"><Vial>Standard</Vial><Vial>Blank</Vial><Vial>QC</Vial></ConfigurationSettingsValue></TriPlusII>";
            // If the instrument is not present, this throws ApplicationException, and m_Session
            // stays null.
            m_Session = DriverSession.Start(typeof(TriPlusIIDriver), Write("config.xml", config), m_DDK);
        }

        private string Write(string name, string text)
        {
            File.WriteAllText(Path.Combine(m_Folder, name), text);
            // The full path is returned so it can be passed straight to a host command.
            return Path.Combine(m_Folder, name);
        }

        /// <summary>A program file with the method blob and the steps (lines).</summary>
        private string Program(string name, string method, params string[] steps)
        {
            Write(name + ".xml", method);
            // For example, Program("liquid", Liquid, "0 TriPlus.Inject") writes liquid.xml and a
            // liquid.pgm whose lines are the Blob line naming liquid.xml and then "0
            // TriPlus.Inject".
            return Write(name + ".pgm", "Blob Brimerel.TriPlus100LS.MethodData " + name + ".xml\n" + string.Join("\n", steps) + "\n");
        }

        /// <summary>
        /// The audit trail is re-read on every access, so each WaitFor poll sees entries the driver
        /// added in the meantime.
        /// </summary>
        private string[] Audits { get { return m_DDK.AuditSince(0).Select(a => a.Text).ToArray(); } }

        /// <summary>
        /// The name is prefixed with the device name "TriPlus"; string values come back quoted, as
        /// in "\"Idle\"".
        /// </summary>
        private string Value(string property) { return ((HostProperty)m_DDK.FindSymbol("TriPlus." + property)).ValueText; }

        /// <summary>
        /// The condition is checked one more time after the deadline, so a condition that becomes
        /// true just at the end still counts.
        /// </summary>
        private static bool WaitFor(Func<bool> condition, int ms = 5000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (!condition() && DateTime.Now < end) Thread.Sleep(50);
            return condition();
        }

        [Fact]
        public void CreateGivesTheSamplerWithEveryConfiguredVialName()
        {
            Start();
            Assert.IsType<HostCommand>(m_DDK.FindSymbol("TriPlus.Inject"));
            Assert.True(m_Session.Execute("set TriPlus.Position QC"));
            // QC is the third configured vial name, so setting the position by name shows as "QC
            // (3)".
            Assert.Equal("QC (3)", Value("Position"));
        }

        [Fact]
        public void ConnectPollsTheStatus()
        {
            Start();
            Assert.True(WaitFor(() => Value("StatusMessage") == "\"Idle\""));
            Assert.Contains("simulated", Value("HardwareVersion"));
            m_Session.Quit();
            m_Session = null;
            // After Quit the status reads "Not connected"; m_Session was cleared above so Dispose
            // does not quit a second time.
            Assert.Equal("\"Not connected\"", Value("StatusMessage"));
            Assert.False(Instrument.IsConnected());
        }

        [Fact]
        public void ConnectFailsWhenTheAutosamplerDoesNotAnswer()
        {
            Instrument.IsPresent = false;
            // The instrument is made absent before Start, so the connect step fails and Start
            // throws.
            ApplicationException ex = Assert.Throws<ApplicationException>(() => Start());
            Assert.Contains("does not answer", ex.Message);
        }

        [Fact]
        public void LostInstrumentAsksToBeDisconnected()
        {
            Start();
            Assert.True(WaitFor(() => Value("StatusMessage") == "\"Idle\""));
            Instrument.IsPresent = false;
            // When the instrument is lost after connecting, the driver asks the host to disconnect
            // instead of failing a command.
            Assert.True(WaitFor(() => m_DDK.DisconnectRequested));
            Assert.False(Instrument.IsConnected());
            Assert.True(m_Session.Execute("disconnect"));
            // The instrument is made present again before connect, so the reconnect reaches Idle.
            Instrument.IsPresent = true;
            Assert.True(m_Session.Execute("connect"));
            Assert.True(WaitFor(() => Value("StatusMessage") == "\"Idle\""));
        }

        [Fact]
        public void InjectAnswersTheHostThenReadsTheBarcode()
        {
            Start();
            Assert.True(m_Session.Execute("set TriPlus.Position 1"));
            Assert.True(m_Session.Execute("command TriPlus.Inject"));
            Assert.True(WaitFor(() => Audits.Contains("Injection done.")));
            // The host's inject request is answered exactly once, and the barcode of vial 1 is
            // read after that.
            Assert.Equal(1, m_DDK.Devices[0].InjectHandler.Responses);
            Assert.True(WaitFor(() => Value("BarCode") == "\"S-0001\""));
            Assert.Contains("Sample done.", Audits);
        }

        [Fact]
        public void InjectIsRefusedWhileTheAutosamplerIsLocked()
        {
            Start();
            Instrument.LockOwner = "Handheld";
            Assert.True(m_Session.Execute("set TriPlus.Position 1"));
            Assert.False(m_Session.Execute("command TriPlus.Inject"));
            Assert.Contains("The injection failed. The autosampler is locked by another operation.", Audits);
        }

        [Fact]
        public void PositionPreflightAsksTheInstrument()
        {
            Start();
            Assert.False(m_Session.Execute("set TriPlus.Position 5"));
            // Vial 5 is configured as empty, so it is refused with its tray and slot; 99 is
            // refused as out of range.
            Assert.Contains("Sampler: There is no vial at position 5 (TC1 slot 1).", Audits);
            Assert.False(m_Session.Execute("set TriPlus.Position 99"));
            Assert.Contains("The position must be between 1 and 69.", Audits);
        }

        [Fact]
        public void VolumeRangeFollowsTheWorkingMode()
        {
            Start();
            // A liquid method accepts 5 µL, but a headspace method refuses 50 µL because its range
            // starts at 100 µL.
            Assert.True(m_Session.Execute("program " + Program("liquid", Liquid, "0 TriPlus.Volume = 5")));
            Assert.False(m_Session.Execute("program " + Program("hs", Headspace, "0 TriPlus.Volume = 50")));
            Assert.Contains("The injection volume must be between 100 µL and 2500 µL in the method's working mode.", Audits);
        }

        [Fact]
        public void VialTypeMustSuitTheAgitator()
        {
            Start();
            // Position 60 is accepted and position 3 is refused because they hold different vial
            // types; the message states the 2ml vials at 3 against the agitator's HS 20ml.
            Assert.True(m_Session.Execute("program " + Program("hs1", Headspace, "0 TriPlus.Position = 60")));
            Assert.False(m_Session.Execute("program " + Program("hs2", Headspace, "0 TriPlus.Position = 3")));
            Assert.Contains("Position 3 holds 2ml vials, but the agitator takes HS 20ml vials.", Audits);
        }

        [Fact]
        public void ProgramPreflightRefusesMisplacedSteps()
        {
            Start();
            // The incubation time is lowered to 0.2 min to trip the 0.5 min limit. All five
            // problems in this program are audited, not just the first.
            string low = Headspace.Replace("IncubationTime=\"1\"", "IncubationTime=\"0.2\"");
            Assert.False(m_Session.Execute("program " + Program("bad", low,
                "0.5 TriPlus.Inject", "0.6 TriPlus.Volume = 500", "0.6 Broadcast Abort", "0.7 TriPlus.Inject")));
            string[] audits = Audits;
            Assert.Contains("The inject command must be at minute 0 of the program.", audits);
            Assert.Contains("The volume must be set before the inject command.", audits);
            Assert.Contains("The broadcast Abort is not allowed after the inject command.", audits);
            Assert.Contains("TriPlus.Inject is used more than once in the program; only one inject command is allowed.", audits);
            Assert.Contains("The incubation time is below 0.5 min.", audits);
        }

        [Fact]
        public void ReadyCheckHasTheInstrumentValidateTheMethod()
        {
            // An empty agitator vial type leaves no agitator installed, so the headspace method
            // fails the ready check and nothing is injected.
            Start(agitator: "");
            Program("hs", Headspace, "0 TriPlus.Inject", "0.05 End");
            // The sequence row fields are row, position, volume, sample type and program; the
            // volume column is the one the 1.234 µL and 2.4 µL messages below report.
            Assert.False(m_Session.Execute("sequence " + Write("s.seq", "1 60 1000 Unknown hs.pgm\n")));
            Assert.Contains("The HS method needs the agitator, which is not installed.", Audits);
            Assert.Contains("See the troubleshooting section of the manual for more information.", Audits);
            Assert.Equal(0, Instrument.Injections);
        }

        [Fact]
        public void SequencePreparesEachRowAtTheInstrument()
        {
            Start();
            Program("liquid", Liquid, "0 TriPlus.Inject", "0.05 End");
            Program("hs", Headspace, "0 TriPlus.Inject", "0.05 End");
            Assert.True(m_Session.Execute("sequence " + Write("s.seq", "1 3 1.5 Unknown liquid.pgm\n2 60 1000 Unknown hs.pgm\n+3 4 1 Unknown liquid.pgm\n")));
            // There are three rows, so three injections. The headspace row needs the 2500 µL
            // syringe from the tool rack instead of the mounted 10 µL one, hence the exchange
            // audit.
            Assert.Equal(3, Instrument.Injections);
            Assert.Contains("last preparing index: 2", m_DDK.Lines.ToArray());
            Assert.Contains("The syringe was exchanged: 2500 µL syringe.", Audits);
            Assert.Contains("Method parameters:", Audits);
            Assert.Equal("NotReady (0)", Value("Prepared"));
        }

        [Fact]
        public void VolumeFromTheMethodReplacesTheSequenceVolume()
        {
            Start(volumeFromMethod: true);
            Program("liquid", Liquid.Replace("SyringeVolume=\"10\"", "SyringeVolume=\"10\" InjectionVolume=\"2\""), "0 TriPlus.Inject", "0.05 End");
            Assert.True(m_Session.Execute("sequence " + Write("s.seq", "1 3 1.5 Unknown liquid.pgm\n")));
            // With IsExtractInjectionVolumeFromMethod on, the method's InjectionVolume 2 replaces
            // the row's 1.5, and the host gets the update "2.00 µL".
            Assert.Contains("update TriPlus.Volume = 2.00 µL", m_DDK.Lines.ToArray());
            Assert.DoesNotContain("The injection volume of the sequence is used; the method's volume is ignored.", Audits);
        }

        [Fact]
        public void BlankRowIsABlankRunAndTheSequenceGoesOn()
        {
            Start();
            Program("liquid", Liquid, "0 TriPlus.Inject", "0.05 End");
            Assert.True(m_Session.Execute("sequence " + Write("s.seq", "1 3 1.5 Unknown liquid.pgm\n2 4 1.5 Blank liquid.pgm\n3 6 1.5 Unknown liquid.pgm\n")));
            // The Blank row runs without an injection, so three rows give two injections and the
            // sequence still succeeds.
            Assert.Equal(2, Instrument.Injections);
        }

        [Fact]
        public void StandAloneProgramInjects()
        {
            Start();
            Assert.True(m_Session.Execute("program " + Program("liquid", Liquid, "0 TriPlus.Position = 8", "0 TriPlus.Volume = 1.25", "0 TriPlus.Inject", "0.1 End")));
            Assert.Equal(1, Instrument.Injections);
        }

        [Fact]
        public void BatchPreflightChecksVolumeStepsAndTheLock()
        {
            Start();
            Instrument.LockOwner = "Handheld";
            Program("liquid", Liquid, "0 TriPlus.Inject", "0.05 End");
            Program("itex", Itex, "0 TriPlus.Inject", "0.05 End");
            // Both rows and the lock are checked before anything runs. 1.234 µL is cut to the 0.01
            // µL step, giving 1.23, and the ITEX 2.4 µL is cut to 2. The sequence is refused, so
            // nothing is injected.
            Assert.False(m_Session.Execute("sequence " + Write("s.seq", "1 3 1.234 Unknown liquid.pgm\n2 60 2.4 Unknown itex.pgm\n")));
            string[] audits = Audits;
            Assert.Contains("The injection volume 1.234 µL is not a multiple of the syringe's step 0.01 µL; 1.23 µL is injected.", audits);
            Assert.Contains("The ITEX injection volume 2.4 µL is not a whole number; 2 µL is injected.", audits);
            Assert.Contains("The autosampler is locked by another operation.", audits);
            Assert.Equal(0, Instrument.Injections);
        }

        [Fact]
        public void TrayDescriptionNumbersVialsAcrossTrays()
        {
            Start();
            // The tray description is filled in after connecting, so the test waits until the
            // second tray (VT15) appears.
            Assert.True(WaitFor(() => Value("TrayDescription").Contains("VT15")));
            string text = Value("TrayDescription");
            Assert.Contains("tray{\"VT54 TC1 Tray 1\";", text);
            Assert.Contains("enum{SawH;1}", text);
            // Numbering runs across trays: the first tray starts at 1 and the second at 55, after
            // the 54 positions of the first.
            Assert.Contains("rect{5;3;1;9.5;2.5;2.5;enum{SawH;55}}", text);
        }

        [Fact]
        public void SyringeExchangedAtTheInstrumentIsAudited()
        {
            Start();
            // An exchange made at the instrument reaches the audit trail with the name of the user
            // who did it.
            Instrument.ExchangeSyringe("anna", 100);
            Assert.Contains("anna exchanged the syringe: 100 µL syringe.", Audits);
        }
    }
}
