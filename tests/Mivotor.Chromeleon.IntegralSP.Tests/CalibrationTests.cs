using System;
using System.Linq;
using Xunit;

namespace Mivotor.Chromeleon.IntegralSP.Tests
{
    /// <summary>Calibrations: started by their command, finished by the module, results rotated into the symbols.</summary>
    public class CalibrationTests
    {
        /// <summary>
        /// Polls at most ten times, then fails the test if the calibration still runs, so a
        /// calibration that never ends cannot hang the run.
        /// </summary>
        private static void RunUntilFinished(ModuleSession s)
        {
            for (int i = 0; i < 10 && s.Main.IsCalibrationRunning; i++)
                s.Poll();
            Assert.False(s.Main.IsCalibrationRunning);
        }

        /// <summary>
        /// Each case gives the start command, a symbol pattern with {0} for Cur, Prev or Fac, the
        /// expected result and the value held before. The results match the readings set below:
        /// flow slope 2.2/2.0 = 1.1, pressure slope 110/100 = 1.1, heater slope (63−22)/(60−20) =
        /// 1.025, analog slope 1.788e-6 × 2.2/2.0 = 1.9668e-6.
        /// </summary>
        [Theory]
        [InlineData("LoadingPumpCal.StartLoadingPumpCal VolumePerPumpStroke=0.24", "LoadingPumpCal.LoadPumpVolPerStroke{0}Val", 0.24, 0.22)]
        [InlineData("DilutionPumpCal.StartDilutionPumpCal VolumePerPumpStroke=0.2", "DilutionPumpCal.DilutePumpVolPerStroke{0}Val", 0.2, 0.22)]
        [InlineData("FlowSensor1Cal.StartFlowSensorSlopeCal SetMeasuredFlowRate=2.2", "FlowSensor1Cal.FlowSensorSlope{0}Val", 1.1, 1.0)]
        [InlineData("FlowSensor2Cal.StartFlowSensorOffsetCal", "FlowSensor2Cal.FlowSensorOffset{0}Val", 0.0, 0.0)]
        [InlineData("VesselHeaterCal.StartVesselHeaterCal SetPoint1=20 SetMeasuredTemperature1=22 SetPoint2=60 SetMeasuredTemperature2=63", "VesselHeaterCal.VesselHeaterSlope{0}Val", 1.025, 1.0)]
        [InlineData("VialCoolerCal.StartVialCoolerCal SetPoint1=5 SetMeasuredTemperature1=6 SetPoint2=15 SetMeasuredTemperature2=15", "VialCoolerCal.VialCoolerOffset{0}Val", 1.5, 0.0)]
        [InlineData("PressureTransducerCal.StartPresTransSlopeCal SetReadValue=110", "PressureTransducerCal.PresTransSlope{0}Value", 1.1, 1.0)]
        [InlineData("AnalogInput1Cal.StartAnalogInputSlopeCal SetVoltmeterReading=2.2", "AnalogInput1Cal.AnalogInputSlope{0}Val", 1.9668e-6, 1.788e-6)]
        [InlineData("AmbientTemperatureCal.StartAmbientSlopeCal SetTemperature=23.1", "AmbientTemperatureCal.AmbientSlope{0}Value", 1.05, 1.0)]
        [InlineData("EnclosureTemperatureCal.StartEnclosureOffsetCal", "EnclosureTemperatureCal.EnclosureOffset{0}Value", -25.0, 0.0)]
        public void Calibration_StoresTheResultAsCurrentAndTheOldCurrentAsPrevious(string command, string symbol, double current, double previous)
        {
            using (var s = new ModuleSession())
            {
                // These module readings are set before the first poll so that the poll reads them
                // as the values the calibrations start from.
                s.Module.SetWord(CID.GetPumpMode_1, 1);
                s.Module.SetFloat(CID.GetPumpActualFlowRate_1, 2.0f);
                s.Module.SetFloat(CID.GetPresTransducerMeasuredValue, 100f);
                s.Module.SetFloat(CID.GetAnalogInput1, 2.0f);
                s.Poll();
                Assert.True(s.Execute("command " + command));
                Assert.True(s.Main.IsCalibrationRunning);
                RunUntilFinished(s);
                // The tolerance is 1e-3, but nonzero results smaller than 1e-3 get 1e-9. For
                // example, 1.9668e-6 is checked to ±1e-9, while 0.0 and 1.1 are checked to ±1e-3.
                double scale = Math.Abs(current) < 1e-3 && current != 0 ? 1e-9 : 1e-3;
                Assert.InRange((double)s.Value(string.Format(symbol, "Cur")), current - scale, current + scale);
                Assert.InRange((double)s.Value(string.Format(symbol, "Prev")), previous - scale, previous + scale);
                // The Fac symbol is expected to hold the same value as Prev after the calibration.
                Assert.InRange((double)s.Value(string.Format(symbol, "Fac")), previous - scale, previous + scale);
                Assert.Contains("Calibration finished.", s.Audits);
            }
        }

        [Fact]
        public void Calibration_HeldInTheRunQueueFinishesOnlyWithTheModulesResult()
        {
            using (var s = new ModuleSession())
            {
                s.Poll();
                Assert.True(s.Execute("set IntegralSP.VesselHeater.SetPoint 30")); // sent first, the start waits behind it
                // The start command carries 0.25, and that value must become the result even
                // though the command waits in the queue.
                Assert.True(s.Execute("command DilutionPumpCal.StartDilutionPumpCal VolumePerPumpStroke=0.25"));
                RunUntilFinished(s);
                Assert.Equal(0.25, (double)s.Value("DilutionPumpCal.DilutePumpVolPerStrokeCurVal"), 3);
            }
        }

        [Fact]
        public void Calibration_ThatTheModuleReportsFailedKeepsTheOldValues()
        {
            using (var s = new ModuleSession())
            {
                s.Poll();
                Assert.True(s.Execute("command PressureTransducerCal.StartPresTransOffsetCal"));
                s.Module.RaiseError(0x23, (ushort)DeviceErrorCode.ES_ERROR); // pressure offset calibration error
                // A new pressure reading arrives after the error, and the offset must still stay
                // at its old 0.
                s.Module.SetFloat(CID.GetPresTransducerMeasuredValue, 3f);
                RunUntilFinished(s);
                Assert.Equal(0.0, (double)s.Value("PressureTransducerCal.PresTransOffsetCurValue"), 3);
                Assert.Contains("Pressure transducer error 0x23.", s.Audits);
            }
        }

        [Fact]
        public void Calibration_CommandWhileOneRunsIsIgnored()
        {
            using (var s = new ModuleSession())
            {
                s.Poll();
                Assert.True(s.Execute("command LoadingPumpCal.StartLoadingPumpCal VolumePerPumpStroke=0.24"));
                Assert.True(s.Execute("command DilutionPumpCal.StartDilutionPumpCal VolumePerPumpStroke=0.2"));
                RunUntilFinished(s);
                Assert.DoesNotContain(s.Module.Received, r => r.Key == 315);
                // The dilution value stays at its prior 0.22; the second start's 0.2 is never
                // applied while the first calibration runs.
                Assert.Equal(0.22, (double)s.Value("DilutionPumpCal.DilutePumpVolPerStrokeCurVal"), 3);
            }
        }
    }
}
