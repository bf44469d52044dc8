/*
 * Tests the IntegralSP driver through a ModuleSession that pairs the driver with a simulated
 * module. Each test prepares module registers or the configuration XML, polls the driver, and then
 * checks symbol values, audit texts or the commands the module received. Actions go in either as
 * text commands through Execute, which returns whether the command was accepted, or as timed
 * program lines through RunProgram. Commands and status only travel between driver and module
 * during Poll, so every action is followed by polls before anything is asserted. Many tests store
 * Module.Received.Count first and read Received(mark) afterwards, so commands sent by the first
 * poll cannot satisfy the check.
 */
using System;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Mivotor.Chromeleon.DDK.Implementation;
using Xunit;

namespace Mivotor.Chromeleon.IntegralSP.Tests
{
    /// <summary>One test per job of the driver, through the driver example host.</summary>
    public class DriverJobTests
    {
        [Fact]
        public void Init_CreatesTheSymbolsOfOptionsBothConfiguredAndFitted()
        {
            // The first lambda edits the configuration XML before the driver reads it, turning off
            // pump 2 and the relay sub-device keyed dx800_relay_3. The second lambda clears bit
            // 0x10 of the module's OptionWord2. Together they let one session show the rule the
            // assertions expect: a symbol exists only when its option is both enabled in
            // configuration and fitted on the module.
            using (var s = new ModuleSession(
                root =>
                {
                    root.Elements("Pump").Single(e => (string)e.Attribute("Number") == "2").SetAttributeValue("Enabled", "false");
                    root.Elements("SubDevice").Single(e => (string)e.Attribute("Key") == "dx800_relay_3").SetAttributeValue("Enabled", "false");
                },
                module => module.OptionWord2 &= ~0x10u)) // no vessel heater fitted
            {
                Assert.NotNull(s.Symbol("IntegralSP.LoadingPump.FlowRate"));
                // Disabling pump 2 is expected to remove both DilutionPump and, further down, the
                // DilutionPumpCal calibration device.
                Assert.Null(s.Symbol("IntegralSP.DilutionPump"));
                Assert.Null(s.Symbol("IntegralSP.VesselHeater"));
                Assert.NotNull(s.Symbol("IntegralSP.VialCooler"));
                Assert.NotNull(s.Symbol("Relay_2.State"));
                // Relay_3 disappears while Relay_2 stays, so sub-devices are dropped one by one
                // and not as a group.
                Assert.Null(s.Symbol("Relay_3"));
                Assert.NotNull(s.Symbol("LoadingPumpCal.StartLoadingPumpCal"));
                Assert.Null(s.Symbol("DilutionPumpCal"));
            }
        }

        [Fact]
        public void Connection_DisconnectsReconnectsAfterALinkFaultAndExits()
        {
            using (var s = new ModuleSession())
            {
                // The first poll establishes the connection and the initial traffic before the
                // disconnect is tested.
                s.Poll();
                Assert.True(s.Execute("disconnect"));
                Assert.False(s.Main.IsConnected);
                // While disconnected, two polls must add nothing to Received, which shows polling
                // stops completely.
                int mark = s.Module.Received.Count;
                s.Poll(2);
                Assert.Equal(mark, s.Module.Received.Count);

                Assert.True(s.Execute("connect"));
                Assert.True(s.Main.IsConnected);
                // This drops only the communication link and leaves the main connection requested.
                // The next polls are expected to restore the link on their own.
                s.Driver.Comm.Disconnect(); // what the device does after a communication fault
                // The voltage changes after the drop, so 4.5 can only reach the symbol if the
                // driver reconnected and polled again.
                s.Module.SetFloat(CID.GetAnalogInput2, 4.5f);
                s.Poll(2);
                Assert.True(s.Driver.Comm.IsConnected);
                Assert.Equal(4.5, (double)s.Value("AnalogInput_2.MeasuredVoltage"), 3);

                s.Driver.Exit();
                Assert.False(s.Main.IsConnected);
            }
        }

        [Fact]
        public void Polling_UpdatesStatusFromTheModule()
        {
            using (var s = new ModuleSession())
            {
                // Four different kinds of status are set before polling: a float analog input, two
                // sensor words, and a float RTD temperature. The test polls three times before
                // checking any of them.
                s.Module.SetFloat(CID.GetAnalogInput1, 3.25f);
                s.Module.SetWord(64, 1); // leak sensor 1 wet
                s.Module.SetWord(CID.GetLiquidLevelSensor_2, 1);
                s.Module.SetFloat(CID.RTD2Get, 31.5f);
                s.Poll(3);
                Assert.Equal(3.25, (double)s.Value("AnalogInput_1.MeasuredVoltage"), 3);
                // The raw word 1 written to register 64 above appears unchanged as the fault
                // symbol's value.
                Assert.Equal(1, s.Value("IntegralSP.LeakSensorFault_1"));
                Assert.Equal(1, s.Value("IntegralSP.LiquidLevelSensor_2"));
                Assert.Equal(31.5, (double)s.Value("IntegralSP.EnclosureRTD.Temperature"), 3);
            }
        }

        [Fact]
        public void DeviceErrors_AreAuditedOnceWhileRepeatedAndClearedAfterSixCleanPolls()
        {
            using (var s = new ModuleSession())
            {
                const string message = "Vessel heater error 0x13.";
                // A clean poll first, so the error shows up as a change between polls.
                s.Poll();
                s.Module.RaiseError(0x13, (ushort)DeviceErrorCode.ES_ERROR);
                s.Poll(3);
                // Three polls see the same raised error, yet exactly one error entry with this
                // text is expected.
                Assert.Single(s.DDK.AuditTrail, e => e.Text == message && e.IsError);

                s.Module.ClearError(0x13);
                // Five clean polls after the clear are not enough for the "Cleared:" entry. The
                // sixth, at 92, is what writes it, so the count of clean polls is six.
                s.Poll(5);
                Assert.DoesNotContain("Cleared: " + message, s.Audits);
                s.Poll();
                Assert.Contains("Cleared: " + message, s.Audits);

                s.Module.RaiseError(0x13, (ushort)DeviceErrorCode.ES_ERROR);
                s.Poll();
                // After the clear, the same error is new again and is audited a second time, for a
                // total of two entries.
                Assert.Equal(2, s.Audits.Count(t => t == message));
            }
        }

        [Theory]
        [InlineData("IntegralSP.LoadingPump.FlowRate", "1.5", 304, 1.5f)]
        [InlineData("IntegralSP.DilutionPump.DeliverVolume", "20", 451, 20f)]
        [InlineData("IntegralSP.DCVoltageControl.Voltage", "10", 380, 10f)]
        [InlineData("IntegralSP.VesselHeater.SetPoint", "35", 323, 35f)]
        [InlineData("IntegralSP.FlowSensor_1.High_Limit", "4", 346, 4f)]
        public void PropertySets_SendTheirFloatCommandAndShowTheValue(string path, string value, int code, float expected)
        {
            using (var s = new ModuleSession())
            {
                s.Poll();
                int mark = s.Module.Received.Count;
                Assert.True(s.Execute("set " + path + " " + value));
                s.Poll(2);
                // Received(mark) only holds commands sent after the set, so a matching command
                // from the first poll cannot pass this check.
                Assert.Contains(s.Received(mark), r => r.Key == code && r.Value.Length == 4 && BitConverter.ToSingle(r.Value, 0) == expected);
                Assert.Equal(expected, (double)s.Value(path), 3);
            }
        }

        [Theory]
        [InlineData("IntegralSP.DilutionPump.Mode", "1", 311, 1)]
        [InlineData("IntegralSP.LoadingPump.PercentageStroke", "50", 309, 50)]
        [InlineData("IntegralSP.MixerMotor.Speed", "60", 376, 60)]
        [InlineData("IntegralSP.VialCooler.Mode", "1", 333, 1)]
        [InlineData("IntegralSP.RotaryValve_2.SetPosition", "1", 366, 1)]
        [InlineData("IntegralSP.RotaryValve_1.Mode", "2", 464, 3)] // idle protocol goes out as stop
        [InlineData("IntegralSP.PanelLight_3.Mode", "2", 392, 2)]
        [InlineData("Solenoid_4.SetPosition", "1", 432, 1)]
        [InlineData("Relay_5.State", "1", 297, 1)]
        public void PropertySets_SendTheirWordCommand(string path, string value, int code, int expected)
        {
            using (var s = new ModuleSession())
            {
                s.Poll();
                int mark = s.Module.Received.Count;
                Assert.True(s.Execute("set " + path + " " + value));
                s.Poll(2);
                Assert.Contains(s.Received(mark), r => r.Key == code && r.Value.Length == 2 && BitConverter.ToUInt16(r.Value, 0) == expected);
            }
        }

        [Fact]
        public void RatioGramsToStrokes_IsThePumpCalibrationValueWhenTheCommandHasNone()
        {
            // The calibration command is sent with no arguments. The 0.2 set on
            // RatioGramstoStrokes is expected to arrive as the float payload of command 306.
            using (var s = new ModuleSession())
            {
                s.Poll();
                Assert.True(s.Execute("set IntegralSP.GramsMeasured 5.5"));
                Assert.True(s.Execute("set IntegralSP.Stream 7"));
                Assert.True(s.Execute("set IntegralSP.RatioGramstoStrokes 0.2"));
                Assert.True(s.Execute("command LoadingPumpCal.StartLoadingPumpCal"));
                s.Poll(2);
                // The grams and stream values set before the calibration must still read back
                // unchanged afterwards.
                Assert.Equal(5.5, (double)s.Value("IntegralSP.GramsMeasured"), 3);
                Assert.Equal(7, s.Value("IntegralSP.Stream"));
                Assert.Contains(s.Module.Received, r => r.Key == 306 && BitConverter.ToSingle(r.Value, 0) == 0.2f);
            }
        }

        [Fact]
        public void SamplePrepProgram_HoldsEndSPUntilThePumpHasDeliveredItsVolume()
        {
            using (var s = new ModuleSession())
            {
                s.Poll();
                Assert.True(s.RunProgram(
                    "0 IntegralSP.BeginSPSamplePrep",
                    "0 IntegralSP.DilutionPump.FlowRate = 15",
                    "0 IntegralSP.DilutionPump.DeliverVolume = 0.2",
                    "0.01 IntegralSP.StartDilutionPumpDeliverVolume Wait=1",
                    "0.02 IntegralSP.EndSPSamplePrep",
                    "0.03 End"));
                s.Poll(10);
                // After ten polls the dilution pump must have been told to pump. Yet
                // SPSamplePrepComplete stays 0, which shows EndSPSamplePrep is holding while the
                // delivery runs.
                Assert.Contains(s.Module.Received, r => r.Key == 311 && BitConverter.ToUInt16(r.Value, 0) == (ushort)PUMP_STATUS.PUMP_PUMPING);
                Assert.Equal(0, s.Value("IntegralSP.SPSamplePrepComplete"));
                // Worked numbers: 0.2 / 15 ≈ 0.0133 min ≈ 0.8 s, so one second of sleep covers the
                // delivery.
                Thread.Sleep(1000); // 0.2 mL at 15 mL/min
                s.Poll(6);
                // Six more polls after the delivery are expected to complete the prep and audit
                // the end of delivery.
                Assert.Equal(1, s.Value("IntegralSP.SPSamplePrepComplete"));
                Assert.Contains("End of delivering dilution pump volume", s.Audits);
            }
        }

        [Fact]
        public void AbortBroadcast_StopsPumpsAndMixer()
        {
            using (var s = new ModuleSession())
            {
                s.Poll();
                int mark = s.Module.Received.Count;
                s.RunProgram("0 IntegralSP.BeginSPSamplePrep", "0 Broadcast Abort", "0.01 End");
                s.Poll(4);
                // Stop commands are picked out as the entries with an empty payload. This
                // separates them from the property writes in the same window, and the order in
                // which they were sent is kept.
                var stops = s.Received(mark).Where(r => r.Value.Length == 0).Select(r => (int)r.Key).ToList();
                // Exactly these three stops are expected, in this order, and nothing else with an
                // empty payload.
                Assert.Equal(new[] { 302, 311, 375 }, stops);
                Assert.Equal(0, s.Module.GetWord(46));
            }
        }

        [Fact]
        public void Preflight_WarnsOfEndSPBeforeBeginSPAndStepsOutsideTheBlock()
        {
            using (var s = new ModuleSession())
            {
                s.Poll();
                s.RunProgram(
                    "0 IntegralSP.EndSPSamplePrep",
                    "0.01 IntegralSP.DelaySP Duration=0.01",
                    "0.02 IntegralSP.BeginSPSamplePrep",
                    "0.03 IntegralSP.StartLoadingPumpDeliverVolume Wait=1",
                    "0.05 End");
                // No poll runs before these checks. The three warnings are expected to be audited
                // by RunProgram itself, before the program executes.
                Assert.Contains("EndSPSamplePrep comes before BeginSPSamplePrep in the program.", s.Audits);
                Assert.Contains("DelaySP is outside the BeginSPSamplePrep/EndSPSamplePrep block.", s.Audits);
                Assert.Contains("A pump deliver volume command is outside the sample preparation block.", s.Audits);
            }
        }

        [Fact]
        public void SetSerialNumber_WritesTheModuleAndHeaderPropertiesComeFromIt()
        {
            using (var s = new ModuleSession())
            {
                // The first poll reads the version strings from the module. No set or command is
                // needed for them.
                s.Poll();
                Assert.Equal("2.1.0", s.Value("IntegralSP.FirmwareVersion"));
                Assert.Equal("1.0.3", s.Value("IntegralSP.BootBlockVersion"));
                Assert.True(s.Execute("command IntegralSP.SetSerialNumber SetSerialNumber=SN-42"));
                s.Poll(2);
                // Single fails if the serial-number command was sent zero times or more than once.
                var serial = s.Module.Received.Single(r => r.Key == (ushort)OSPCommands.OSP_CMD_SETSERIALNO).Value;
                // The payload has a fixed 32-byte length. That is why both the payload and the
                // SerialNumber property are only checked with StartsWith.
                Assert.Equal(32, serial.Length);
                Assert.StartsWith("SN-42", System.Text.Encoding.ASCII.GetString(serial));
                Assert.StartsWith("SN-42", (string)s.Value("IntegralSP.SerialNumber"));
            }
        }

        [Fact]
        public void RelayClosedWithDuration_SwitchesBackAfterIt_AndOpenOpensIt()
        {
            using (var s = new ModuleSession())
            {
                s.Poll();
                Assert.True(s.Execute("command Relay_1.Closed Duration=0.3"));
                s.Poll(2);
                Assert.Equal(1, s.Value("Relay_1.State"));
                // The relay group status is read as a 32-bit word, and bit 0 is checked as relay
                // 1.
                Assert.Equal(1u, BitConverter.ToUInt32(s.ModuleRegister(CID.GetRelayGroupStatus), 0) & 1);
                // The sleep lets the 0.3 duration run out. The two polls that follow are what show
                // the relay switched back.
                Thread.Sleep(600);
                s.Poll(2);
                Assert.Equal(0, s.Value("Relay_1.State"));
                // "Open" is the State value 0 that its name says.
                Assert.True(s.Execute("set Relay_1.State 1"));
                s.Poll(2);
                Assert.True(s.Execute("command Relay_1.Open"));
                s.Poll(2);
                Assert.Equal(0, s.Value("Relay_1.State"));
            }
        }

        [Fact]
        public void TtlInputsSolenoidsAndAnalogInputs_FollowTheModule()
        {
            // The configuration sets Mode 3 on the input keyed dx800_input_2, and the driver is
            // expected to report it as TTL_2.Mode.
            using (var s = new ModuleSession(root => root.Elements("SubDevice").Single(e => (string)e.Attribute("Key") == "dx800_input_2").SetAttributeValue("Mode", "3")))
            {
                s.Poll();
                Assert.Equal(3, s.Value("TTL_2.Mode"));
                // The test expects module input index 2 to appear as TTL_3, one above the index
                // passed here.
                s.Module.SetTtlInput(2, true);
                Assert.True(s.Execute("set Solenoid_4.SetPosition 1"));
                s.Poll(3);
                Assert.Equal(1, s.Value("TTL_3.State"));
                Assert.Equal(1, s.Value("Solenoid_4.ActualPosition"));
            }
        }
    }
}
