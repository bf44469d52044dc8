/*
 * Tests the legacy MSDriver and its MSDevice through the MSDriverFixture host. Each fixture writes
 * a device configuration and starts the driver in it. The tests then drive it with session
 * commands such as sequence, program, set, command and disconnect, and read symbol values, the
 * audit trail and the host's log lines. Devices run either in simulation mode, reading a prepared
 * raw file, or against a VI created from a configured ProgID; TestVI adds a status-call counter
 * and a switch that makes creation fail. The last tests exercise compound method files, in-memory
 * storages and FileIOProxy directly, without a driver.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml;
using AcquisitionServiceEmulation;
using AcquisitionServiceEmulation.FileIOAccess;
using Brimerel.Janus.IO;
using Brimerel.Janus.VI;
using Brimerel.LegacyMSDriver.Properties;
using Microsoft.Win32;
using Mivotor.Chromeleon.DDK.Implementation;
using Xunit;

namespace Brimerel.LegacyMSDriver.Tests
{
    /// <summary>
    /// Some tests change static or machine-wide state (the VIDriver's InstrumentConnected, TestVI's
    /// flags, a registry key, a file next to the driver assembly) and put it back in finally
    /// blocks, so later tests see the defaults.
    /// </summary>
    public class MSDriverTests
    {
        /// <summary>
        /// With SimulationMode Read, a run's sample1.raw ends up holding the content of the
        /// configured SimulationFile, as the run test checks.
        /// </summary>
        private const string Simulation = "<Parameter name=\"SimulationMode\">Read</Parameter>";

        /// <summary>
        /// Writes sim.raw, then inserts a SimulationFile parameter pointing at it before the
        /// closing Device tag of the config.xml the fixture wrote; any extra parameters in more
        /// follow the simulation mode in the same configuration.
        /// </summary>
        private static MSDriverFixture Simulated(string more = "")
        {
            MSDriverFixture f = new MSDriverFixture(Simulation + more);
            File.WriteAllText(Path.Combine(f.Folder, "sim.raw"), "simulated raw data");
            File.WriteAllText(Path.Combine(f.Folder, "config.xml"), File.ReadAllText(Path.Combine(f.Folder, "config.xml"))
                .Replace("</Device>", "<Parameter name=\"SimulationFile\">" + Path.Combine(f.Folder, "sim.raw") + "</Parameter></Device>"));
            // The run tests expect raw files such as MSDevice/sample1.raw in this folder.
            Directory.CreateDirectory(Path.Combine(f.Folder, "MSDevice"));
            return f;
        }

        /// <summary>
        /// Each VI fixture gets its own MS type, "TestMS" plus eight hex digits, so no two fixtures
        /// share one, since a driver of a type already connected is refused. VirDev (the ProgID)
        /// and Vacuum (5) come back as RegistrySettings symbols in the first test.
        /// </summary>
        private static MSDriverFixture WithVI(string more = "", string progId = "VIDriverDomain.VIDriver")
        {
            MSDriverFixture f = new MSDriverFixture(more, "TestMS" + Guid.NewGuid().ToString("N").Substring(0, 8), "VirDev", progId, "Vacuum", 5);
            Directory.CreateDirectory(Path.Combine(f.Folder, "MSDevice"));
            return f;
        }

        /// <summary>
        /// MSDevice.Ready reads with a suffix, e.g. "NotReady (0)", so only the prefix is compared;
        /// "NotReady" does not start with "Ready", so it does not match.
        /// </summary>
        private static bool Ready(MSDriverFixture f)
        {
            return f.WaitFor(() => f.Value("MSDevice.Ready").StartsWith("Ready"));
        }

        [Fact]
        public void InitCreatesTheDeviceItsRegistrySettingsAndAsksForTheLicence()
        {
            using (MSDriverFixture f = WithVI())
            {
                // With licensed: false, Init still creates the symbols and registry settings, and
                // only the command below is refused.
                f.Start(licensed: false);
                Assert.NotNull(f.DDK.FindSymbol("MSDevice.StopAcquisition"));
                // Text values come back quoted, hence the escaped quotes around the expected
                // model.
                Assert.Equal("\"" + f.MsType + "\"", f.Value("MSDevice.Model"));
                Assert.Equal("\"VIDriverDomain.VIDriver\"", f.Value("RegistrySettings.VirDev"));
                Assert.Equal("5", f.Value("RegistrySettings.Vacuum"));
                XmlDocument info = new XmlDocument();
                // AdditionalInformation is XML holding the VirDev setting under an element named
                // after the path "\VirDev"; a backslash is not allowed in an XML name, so the
                // element is looked up by its XmlConvert.EncodeName form.
                info.LoadXml(((HostSymbol)f.Device).AdditionalInformation);
                Assert.Equal("VIDriverDomain.VIDriver", info.DocumentElement.SelectSingleNode(XmlConvert.EncodeName("\\VirDev")).InnerText);
                // Without the licence feature the controller refuses the device.
                Assert.False(f.Session.Execute("command MSDevice.StopAcquisition"));
            }
        }

        [Fact]
        public void ConnectStartsTheQueueAndStateMachineOnceAndDisconnectReleasesIt()
        {
            using (MSDriverFixture f = Simulated())
            {
                f.Start();
                Assert.True(Ready(f));
                Assert.Equal("\"ReadyToDownload\"", f.Value("MSDevice.Status"));
                // One connection per MS type: another driver of the same type is refused while this one holds it.
                MSDriver second = new MSDriver { Configuration = File.ReadAllText(Path.Combine(f.Folder, "config.xml")) };
                second.Init(new HostDDK(null));
                Exception refused = Assert.Throws<Exception>(() => second.Connect());
                // The refusal message is errDeviceAlreadyUsed formatted with an empty argument.
                Assert.Equal(string.Format(Resources.errDeviceAlreadyUsed, ""), refused.Message);
                Assert.True(f.Session.Execute("disconnect"));
                // Disconnect is expected to stop the VI run (an audited call to VI.Driver.StopRun)
                // and drop the device back to NotInstantiated.
                Assert.True(f.Audited("Call VI.Driver.StopRun"));
                Assert.Equal("\"NotInstantiated\"", f.Value("MSDevice.Status"));
                // Connect is called on the driver directly, not through the session, and the
                // device must reach Ready again, so a disconnected driver can be reconnected.
                f.Driver.Connect();
                Assert.True(Ready(f));
            }
        }

        [Fact]
        public void SendReceiveAnswersFilesMachineAndUseQueries()
        {
            using (MSDriverFixture f = Simulated())
            {
                f.Start();
                // GetVirtualModeFiles lists files from the folder of the driver assembly, so the
                // test puts a uniquely named .raw there and deletes it in finally.
                string driverFolder = Path.GetDirectoryName(typeof(MSDriver).Assembly.Location);
                string raw = Path.Combine(driverFolder, "virtual-" + Guid.NewGuid().ToString("N") + ".raw");
                File.WriteAllText(raw, "x");
                try
                {
                    string answer;
                    f.Driver.OnSendReceive(f.DDK, "GetVirtualModeFiles", out answer);
                    // The answer is a '#'-separated list of file names without folders.
                    Assert.Contains(Path.GetFileName(raw), answer.Split('#'));
                    f.Driver.OnSendReceive(f.DDK, "GetMachineName", out answer);
                    Assert.Equal(Environment.MachineName, answer);
                    // The query takes its argument after '#'; T has no registry entry, so the
                    // answer is "False".
                    f.Driver.OnSendReceive(f.DDK, "IsUsedInXCalibur#T", out answer);
                    Assert.Equal("False", answer);
                }
                finally
                {
                    File.Delete(raw);
                }
            }
        }

        [Fact]
        public void IsUsedInXCaliburIgnoresTheCaseOfTheConfiguredType()
        {
            string type = "TestMS" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Creates an empty key under HKLM named after a unique type; writing HKLM needs an
            // elevated process.
            Registry.LocalMachine.CreateSubKey(MSDriver.REG_KEY_XCALIBUR_CONFIG + type).Close();
            try
            {
                using (MSDriverFixture f = Simulated())
                {
                    f.Start();
                    string answer;
                    // Asks in upper case for a key created in mixed case; the answer must still be
                    // "True".
                    f.Driver.OnSendReceive(f.DDK, "IsUsedInXCalibur#" + type.ToUpperInvariant(), out answer);
                    Assert.Equal("True", answer);
                }
            }
            finally
            {
                // throwOnMissingSubKey is false, so cleanup does not fail when the key was never
                // created.
                Registry.LocalMachine.DeleteSubKeyTree(MSDriver.REG_KEY_XCALIBUR_CONFIG + type, false);
            }
        }

        [Fact]
        public void PreflightRefusesHoldAfterInjectAndADisconnectedDevice()
        {
            using (MSDriverFixture f = Simulated())
            {
                f.Start();
                Assert.True(Ready(f));
                // A Hold at 0.2 after an Inject at 0 is refused in preflight: the sequence command
                // returns false and errHold is audited.
                Assert.False(f.Session.Execute("sequence " + f.WriteSequence("0 Broadcast Inject\n0.2 Broadcast Hold\n0.5 End\n")));
                Assert.True(f.Audited(Resources.errHold));

                Assert.True(f.Session.Execute("disconnect"));
                // After disconnect, even a plain Inject sequence is refused, with
                // errDeviceNotConnected.
                Assert.False(f.Session.Execute("sequence " + f.WriteSequence("0 Broadcast Inject\n0.5 End\n")));
                Assert.True(f.Audited(Resources.errDeviceNotConnected));
            }
        }

        [Fact]
        public void HardwareSynchronizedSampleWithoutInjectIsWarnedInBatchPreflight()
        {
            using (MSDriverFixture f = Simulated("<Parameter name=\"HardwareSynchronized\">true</Parameter>"))
            {
                f.Start();
                Assert.True(Ready(f));
                // A program with only an End line has no Inject, which with HardwareSynchronized
                // set must audit warnHardwareSyncNoInject; the command's own result is left
                // unchecked.
                f.Session.Execute("sequence " + f.WriteSequence("0.5 End\n"));
                Assert.True(f.Audited(Resources.warnHardwareSyncNoInject));
            }
        }

        /// <summary>
        /// The start mode audited through infoStartMode follows HardwareSynchronized: false gives
        /// Software, true gives ContactClosure.
        /// </summary>
        [Theory]
        [InlineData("false", "Software")]
        [InlineData("true", "ContactClosure")]
        public void ARunGoesThroughTheStateMachineAndStopsOnTheStopBroadcast(string hardware, string startMode)
        {
            using (MSDriverFixture f = Simulated("<Parameter name=\"HardwareSynchronized\">" + hardware + "</Parameter>"))
            {
                f.Start();
                Assert.True(Ready(f));
                Assert.True(f.Session.Execute("sequence " + f.WriteSequence("0 Broadcast Inject\n0.5 End\n")));
                Assert.True(f.WaitFor(() => f.Value("MSDevice.Status") == "\"Running\""));
                Assert.True(f.Audited(string.Format(Resources.infoStartMode, startMode)));
                string raw = Path.Combine(f.Folder, "MSDevice", "sample1.raw");
                // In simulation, the run's sample1.raw holds exactly the content of sim.raw.
                Assert.Equal("simulated raw data", File.ReadAllText(raw));
                // The host's log line names the full raw path, so the path has to match exactly.
                Assert.True(f.WaitFor(() => f.DDK.Lines.ToList().Contains("MSDevice: raw data acquisition started: " + raw)));
                // The abort timer would stop the acquisition after the program time plus the grace period.
                System.Timers.Timer abort = (System.Timers.Timer)typeof(MSDevice).GetField("m_AbortAcquisitionTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f.Driver.MSDevice);
                Assert.Equal(30000 + 600000, abort.Interval);

                // A separate program holding only a Stop broadcast, run with the program command
                // while the sequence is running.
                File.WriteAllText(Path.Combine(f.Folder, "stop.pgm"), "0 Broadcast Stop\n");
                Assert.True(f.Session.Execute("program " + Path.Combine(f.Folder, "stop.pgm")));
                Assert.True(f.WaitFor(() => f.DDK.Lines.ToList().Contains("MSDevice: raw data acquisition stopped: " + raw)));
                Assert.True(Ready(f));
                // After the stop, the device no longer asks the host to delay termination.
                Assert.False(f.Device.DelayTermination);
            }
        }

        [Fact]
        public void StopAcquisitionCommandStopsARunningAcquisition()
        {
            using (MSDriverFixture f = Simulated())
            {
                f.Start();
                Assert.True(Ready(f));
                f.Session.Execute("sequence " + f.WriteSequence("0 Broadcast Inject\n0.5 End\n"));
                Assert.True(f.WaitFor(() => f.Value("MSDevice.Status") == "\"Running\""));
                // On a licensed, running device the command is accepted and goes through the
                // StopAcquisitionRequested transaction from Running to Stopping before the device
                // is Ready again.
                Assert.True(f.Session.Execute("command MSDevice.StopAcquisition"));
                Assert.True(f.WaitFor(() => f.Audited("Executing transaction StopAcquisitionRequested: Running to Stopping")));
                Assert.True(Ready(f));
            }
        }

        [Fact]
        public void OperatingModeGoesToTheInstrumentThroughTheStateMachine()
        {
            using (MSDriverFixture f = Simulated())
            {
                f.Start();
                Assert.True(Ready(f));
                // OperatingMode 2 is expected to put the device into Standby, where Ready reads
                // "NotReady (0)"; the change goes through the state machine, so the status is
                // polled with WaitFor.
                Assert.True(f.Session.Execute("set MSDevice.OperatingMode 2"));
                Assert.True(f.WaitFor(() => f.Value("MSDevice.Status") == "\"Standby\""));
                Assert.StartsWith("Standby", f.Value("MSDevice.OperatingMode"));
                Assert.Equal("NotReady (0)", f.Value("MSDevice.Ready"));
            }
        }

        [Fact]
        public void TheVIsPropertiesAreMirroredAndPolled()
        {
            using (MSDriverFixture f = WithVI())
            {
                f.Start();
                Assert.True(Ready(f));
                // Instrument.StatusCode mirrors the VI's status and reads "1" once the device is
                // ready.
                Assert.Equal("1", f.Value("Instrument.StatusCode"));
                f.Session.Execute("sequence " + f.WriteSequence("0 Broadcast Inject\n0.5 End\n"));
                // Acquiring and RunTime change during the run, so the polling has to keep them
                // current; RunTime is expected to leave "0.0 s".
                Assert.True(f.WaitFor(() => f.Value("MSDevice.Acquiring") == "True (1)"));
                Assert.True(f.WaitFor(() => f.Value("MSDevice.RunTime") != "0.0 s"));
                // The VI's messages reach the audit trail.
                Assert.True(f.Audited("Acquisition running"));
                // The raw file is written here too, without any SimulationFile configured.
                Assert.True(File.Exists(Path.Combine(f.Folder, "MSDevice", "sample1.raw")));
            }
        }

        [Fact]
        public void ALostInstrumentIsAuditedAndDisconnectsTheDriver()
        {
            // With FollowTheVIDisconnect set, the lost connection is expected to make the driver
            // ask the host for a disconnect.
            using (MSDriverFixture f = WithVI("<Parameter name=\"FollowTheVIDisconnect\">true</Parameter>"))
            {
                f.Start();
                Assert.True(Ready(f));
                // InstrumentConnected is static on the VIDriver type, so it affects every VI in
                // the process and is reset in finally.
                VIDRIVERDOMAINLib.VIDriver.InstrumentConnected = false;
                try
                {
                    Assert.True(f.WaitFor(() => f.DDK.DisconnectRequested));
                    Assert.True(f.Audited("Instrument connection lost"));
                    Assert.True(f.Audited(Resources.errVINotConnected));
                }
                finally
                {
                    VIDRIVERDOMAINLib.VIDriver.InstrumentConnected = true;
                }
            }
        }

        [Fact]
        public void TheQueueReadsTheStatusOncePerSecond()
        {
            // TestVI's full type name serves as the ProgID, so the driver creates the counting
            // class.
            using (MSDriverFixture f = WithVI(progId: typeof(TestVI).FullName))
            {
                f.Start();
                Assert.True(Ready(f));
                // The count is reset only once the device is Ready, so reads made while connecting
                // are excluded; over 3 s, polling once a second gives about 3, and the range 1 to
                // 5 allows for timing.
                TestVI.StatusCalls = 0;
                Thread.Sleep(3000);
                Assert.InRange(TestVI.StatusCalls, 1, 5);
            }
        }

        [Fact]
        public void AVIThatCannotBeCreatedOnConnectIsAuditedAsAControllerFailure()
        {
            // Created outside a using block, so it is disposed only once Connect is known to have
            // returned.
            MSDriverFixture f = WithVI(progId: typeof(TestVI).FullName);
            // The first connect, made by Start, happens before Fail is set and succeeds; the
            // session disconnect then leaves the driver ready for a fresh Connect.
            f.Start();
            Assert.True(f.Session.Execute("disconnect"));
            TestVI.Fail = true;
            // The queue's worker thread cannot create the VI. If the worker dies of it, Connect
            // waits forever holding the driver, and f is left undisposed.
            Thread connect = new Thread(() => Record.Exception(() => f.Driver.Connect())) { IsBackground = true };
            connect.Start();
            bool returned = connect.Join(10000);
            // Fail is cleared before asserting, so a failed assertion does not leave later TestVI
            // creations failing.
            TestVI.Fail = false;
            Assert.True(returned);
            using (f)
            {
                // The failed creation is audited as errCommandCannotbeExecutedControllerFailure
                // naming ViInitializeCommand.
                Assert.True(f.Audited(string.Format(Resources.errCommandCannotbeExecutedControllerFailure, "ViInitializeCommand")));
            }
        }

        [Fact]
        public void AMethodFileIsACompoundFileWhoseHeaderChecksumIsCheckedOnLoad()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".meth");
            try
            {
                // The method's content: a storage named TSQ with one three-byte stream, Data.
                MemoryStorage method = new MemoryStorage("TSQ");
                using (Stream data = method.CreateStream("Data"))
                {
                    data.Write(new byte[] { 1, 2, 3 }, 0, 3);
                }
                // Writes a compound file whose header holds the user and the description; the test
                // expects later changes to the storage data to invalidate that header.
                MethodFile.WriteInstMethod(path, "user", "test method", new[] { method });

                MemoryStorage read = CompoundFile.ReadAll(path);
                Assert.Equal(new byte[] { 1, 2, 3 }, ((MemoryStorage)read.OpenStorage("TSQ", FileAccess.Read)).GetStreamData("Data"));
                FileHeader header = new FileHeader(read);
                Assert.Equal(FileType.Inst, header.FileType);
                // The description comes back padded with NUL characters, hence TrimEnd.
                Assert.Equal("test method", header.Description.TrimEnd('\0'));

                // Replaces Data with the single byte 9 in the copy read back; the header was not
                // rewritten, so parsing it again must throw ApplicationException.
                Storage changed = read.OpenStorage("TSQ", FileAccess.ReadWrite);
                changed.Delete("Data");
                using (Stream data = changed.CreateStream("Data"))
                {
                    data.WriteByte(9);
                }
                Assert.Throws<ApplicationException>(() => new FileHeader(read));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void AStorageSerializesAndCopiesWithItsSubstorages()
        {
            MemoryStorage storage = new MemoryStorage("root");
            // Two substorages, each with a values stream: child holds 7, 8 and other holds 5; each
            // using block disposes the stream and the storage before the next step.
            using (Storage child = storage.CreateStorage("child"))
            using (Stream stream = child.CreateStream("values"))
            {
                stream.Write(new byte[] { 7, 8 }, 0, 2);
            }
            using (Storage other = storage.CreateStorage("other"))
            using (Stream stream = other.CreateStream("values"))
            {
                stream.Write(new byte[] { 5 }, 0, 1);
            }
            // A name that is taken is refused and both children are kept.
            Assert.Throws<ArgumentException>(() => storage.Rename("other", "child"));
            Assert.Equal(new byte[] { 5 }, ((MemoryStorage)storage.OpenStorage("other", FileAccess.Read)).GetStreamData("values"));
            storage.Rename("other", "renamed");
            MemoryStream buffer = new MemoryStream();
            storage.Serialize(buffer);
            // Serialize leaves the MemoryStream at its end, so it is rewound before Deserialize
            // reads from the start.
            buffer.Position = 0;
            MemoryStorage back = new MemoryStorage("copy");
            back.Deserialize(buffer);
            MemoryStorage copy = new MemoryStorage("copy2");
            // CopyTo brings substorages and their streams along, as the child check on copy shows,
            // and the renamed storage survives serialization under its new name.
            back.CopyTo(copy);
            Assert.Equal(new byte[] { 7, 8 }, ((MemoryStorage)copy.OpenStorage("child", FileAccess.Read)).GetStreamData("values"));
            Assert.Equal(new byte[] { 5 }, ((MemoryStorage)back.OpenStorage("renamed", FileAccess.Read)).GetStreamData("values"));
        }

        [Fact]
        public void TheFileIOProxyPreparesRawAndSequenceFilesAndRefusesAnExistingRawFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // These are only paths; none of the three files exists yet.
                string method = Path.Combine(folder, "m.meth"), raw = Path.Combine(folder, "r.raw"), sequence = Path.Combine(folder, "s.sld");
                FileIOProxy proxy = new FileIOProxy();
                // Without the method file, Initialize returns MissingMethodFile; once the file is
                // written, it returns OK.
                Assert.Equal(PrepareRunErrorCode.MissingMethodFile, proxy.Initialize(sequence, raw, method, "sim.raw"));
                File.WriteAllText(method, "method");
                Assert.Equal(PrepareRunErrorCode.OK, proxy.Initialize(sequence, raw, method, "sim.raw"));
                // The sequence file written by Initialize names the simulation file passed in.
                Assert.Contains("sim.raw", File.ReadAllText(proxy.SequencePath));
                Assert.True(proxy.Refresh());
                // SaveAndClose leaves a raw file that names the method file.
                Assert.True(proxy.SaveAndClose());
                Assert.Contains("m.meth", File.ReadAllText(raw));
                // A fresh proxy refuses to prepare a run whose raw file now exists.
                Assert.Equal(PrepareRunErrorCode.RawFileAlreadyExists, new FileIOProxy().Initialize(sequence, raw, method, "sim.raw"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }

    /// <summary>The VI stand-in counting its status reads; while Fail is set it cannot be created.</summary>
    public class TestVI : VIDRIVERDOMAINLib.VIDriver
    {
        /// <summary>
        /// Static, so the flag reaches the instances the driver creates from the ProgID; the test
        /// sets and clears it around the Connect it wants to fail.
        /// </summary>
        public static bool Fail;
        /// <summary>
        /// A static counter incremented on the driver's thread and read and reset by the test.
        /// </summary>
        public static int StatusCalls;

        /// <summary>
        /// Throws while Fail is set, which is how the driver's attempt to create the VI is made to
        /// fail.
        /// </summary>
        public TestVI()
        {
            if (Fail)
            {
                throw new InvalidOperationException("The VI cannot start");
            }
        }

        /// <summary>
        /// Counts the call with Interlocked, since the driver's thread and the test touch the
        /// counter concurrently, then returns the base status.
        /// </summary>
        public new long GetStatus()
        {
            Interlocked.Increment(ref StatusCalls);
            return base.GetStatus();
        }
    }
}
