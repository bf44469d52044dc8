/*
 * Runs method transfers into the binary pump through the plug-in's transfer dialog, starting from
 * an HPG description, a quaternary source built from XML or a two-pump dual source. Each run
 * builds the source method from step lines, maps devices, creates the page and then reads the page
 * messages, the stored actions or, after Finish, the translated method text. The tests pin down
 * the capability per source driver, device mapping, symbol renaming, the checks that stop
 * gradients from being translated, and pressure limits converted from psi to bar and held to the
 * target range.
 */
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer;
using Xunit;

namespace Mivotor.DDK.V2.VPump.EditorPlugIn.Tests
{
    public class TransferTests
    {
        private const string Lpg = "Brimerel.Vanquish.QuaternaryPump";

        /// <summary>
        /// Builds a quaternary source with one pump named LP, loads the given step lines into it
        /// and starts the transfer to the target description.
        /// </summary>
        private static Transfer FromLpg(string targetXml, params string[] steps)
        {
            var source = Host.Source(Lpg, Host.Pump("LP"));
            return Host.Start(targetXml, source, Host.Method(source, steps));
        }

        [Fact]
        public void HpgMethodIsTranslatedOntoTheBinaryPump()
        {
            var source = Host.Table(Host.HpgXml);
            var method = Host.Method(source, "TimeTable 0 Pump.HP.Flow.Nominal 1", "TimeTable 0 Pump.HP.%B.Value 10", "TimeTable 0 Pump.HP.Curve 5",
                "TimeTable 0 Pump.HP.Pressure.UpperLimit 15000", "TimeTable 0 Pump.HP.MaximumFlowRampUp 20", "TimeTable 0 Pump.HP.PistonsStrokes 100", "TimeTable 10 Pump.HP.%B.Value 90", "TimeTable 12 Pump.HP.Purge");
            var run = Host.Start(Host.TargetXml, source, method);

            Assert.Equal(TranslationCapability.Compatible, run.Dialog.QueryCapability(run.Source.DriverID));
            // PistonsStrokes and Purge are service level, so each kind yields one warning and
            // neither appears in the translated method.
            Assert.Equal(new[] { "Information: Gradient step translated in stage EditTimetable at 0 min", "Information: Gradient step translated in stage EditTimetable at 10 min",
                "Warning: Assignments of service level settings are removed from the method.", "Warning: Service level commands are removed from the method." }, run.Messages);
            // 15000 psi is about 1034 bar, above the target's upper limit, so the action sets
            // 1000.0 bar.
            Assert.Contains("TranslationActionStepChangeValue: 0.000: Pump.HP.Pressure.UpperLimit 15000 psi changed to BinaryPumpModule.Pump.Pressure.UpperLimit 1000.0 bar", run.Actions);
            // 20 ml/min² is beyond the target's ramp-up, so the action replaces it with 10.00.
            Assert.Contains("TranslationActionStepChangeValue: 0.000: Pump.HP.MaximumFlowRampUp 20.00 ml/min² changed to BinaryPumpModule.Pump.MaximumFlowRampUp 10.00 ml/min²", run.Actions);
            Assert.Contains("PropertyStep EditTimetable 10.000 BinaryPumpModule.Pump.%B.Value = 90", run.Actions);

            // Lines are trimmed and blank ones dropped, so only the step text is compared.
            var lines = run.Finish().Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
            // The selectors are added at 0 min, and at 10 min the flow and curve are repeated
            // beside the %B step.
            Assert.Equal(new[]
            {
                "EditTimetable         0.000  BinaryPumpModule.Pump.%A_Selector = %A1",
                "EditTimetable         0.000  BinaryPumpModule.Pump.%B_Selector = %B1",
                "EditTimetable         0.000  BinaryPumpModule.Pump.Pressure.UpperLimit = 1000.0 bar",
                "EditTimetable         0.000  BinaryPumpModule.Pump.MaximumFlowRampUp = 10.00 ml/min²",
                "EditTimetable         0.000  BinaryPumpModule.Pump.%B.Value = 10.0 %",
                "EditTimetable         0.000  BinaryPumpModule.Pump.Flow.Nominal = 1.000 ml/min",
                "EditTimetable         0.000  BinaryPumpModule.Pump.Curve = 5",
                "EditTimetable        10.000  BinaryPumpModule.Pump.%B.Value = 90.0 %",
                "EditTimetable        10.000  BinaryPumpModule.Pump.Flow.Nominal = 1.000 ml/min",
                "EditTimetable        10.000  BinaryPumpModule.Pump.Curve = 5",
            }, lines);
        }

        [Fact]
        public void CapabilityDependsOnTheSourceDriverAndOwnDriverId()
        {
            var run = FromLpg(Host.TargetXml);
            Assert.Equal(TranslationCapability.Compatible, run.Dialog.QueryCapability("Brimerel.Vanquish.BinaryPump"));
            Assert.Equal(TranslationCapability.Compatible, run.Dialog.QueryCapability(Lpg));
            Assert.Equal(TranslationCapability.Partly, run.Dialog.QueryCapability("Brimerel.Vanquish.DualPump"));
            Assert.Equal(TranslationCapability.Incompatible, run.Dialog.QueryCapability("Example.Pump"));

            // Only the target's DriverID property changes, which is enough to make the quaternary
            // source incompatible.
            var other = FromLpg(Host.TargetXml.Replace("type=\"string\" value=\"Brimerel.Vanquish.BinaryPump\"", "type=\"string\" value=\"Other\""));
            Assert.Equal(TranslationCapability.Incompatible, other.Dialog.QueryCapability(Lpg));
        }

        /// <summary>
        /// Formats one mapping as default target, match level, candidate targets in brackets and
        /// the warning, which is empty when there is none.
        /// </summary>
        private static string Map(Transfer run, string sourcePath)
        {
            var map = run.Dialog.Mappings.Single(m => m.SourceDevice.Path == sourcePath);
            return map.DefaultTargetDevicePath + " " + map.MatchLevel + " [" + string.Join(",", map.MatchingTargetDevicePaths) + "] " + map.IncompatibilityWarning;
        }

        [Fact]
        public void DevicesMapByKindRelaysAndInputsByPosition()
        {
            var source = Host.Table(Host.HpgXml);
            var run = Host.Start(Host.TargetXml, source, Host.Method(source));
            Assert.Equal("BinaryPumpModule BestMatch [] ", Map(run, "Pump"));
            Assert.Equal("BinaryPumpModule.Pump BestMatch [] ", Map(run, "Pump.HP"));
            Assert.Equal("BinaryPumpModule.Pump.Pump_Pressure BestMatch [] ", Map(run, "Pump.HP.HP_Pressure"));
            Assert.Equal("BinaryPumpModule.Pump.Pump_Wellness BestMatch [] ", Map(run, "Pump.HP.HP_Wellness"));
            Assert.Equal("BinaryPumpModule.Relay_1 BestMatch [BinaryPumpModule.Relay_1] ", Map(run, "Pump.Relay_1"));
            // Relay_2 gets no default target, though Relay_1 is still listed as a candidate.
            Assert.Equal(" BestMatch [BinaryPumpModule.Relay_1] ", Map(run, "Pump.Relay_2"));
            Assert.Equal("BinaryPumpModule.Input_1 BestMatch [BinaryPumpModule.Input_1] ", Map(run, "Pump.Input_1"));

            // The quaternary pump maps onto the same target pump, but only as a partial match.
            Assert.Equal("BinaryPumpModule.Pump PartialMatch [] ", Map(FromLpg(Host.TargetXml), "Pump.LP"));
        }

        [Fact]
        public void SeveralDualPumpsAllGoToTheOnePumpWithAWarningAndAnError()
        {
            var source = Host.Source("Brimerel.Vanquish.DualPump", Host.Pump("Left") + Host.Pump("Right"));
            var run = Host.Start(Host.TargetXml, source, Host.Method(source, "TimeTable 0 Pump.Left.%B.Value 10"));

            var warning = "The source has several pumps; all of them are mapped onto the one target pump.";
            Assert.Equal("BinaryPumpModule.Pump ReasonableMatch [] " + warning, Map(run, "Pump.Left"));
            Assert.Equal("BinaryPumpModule.Pump ReasonableMatch [] " + warning, Map(run, "Pump.Right"));
            // Both source pumps point at the one target pump, so the page reports an error and
            // stores no actions.
            Assert.Equal(new[] { "Error: A target device is assigned to more than one source device. The pump settings are not translated." }, run.Messages);
            Assert.Empty(run.Actions);
        }

        [Fact]
        public void SymbolsAreRenamedOrDropped()
        {
            var source = Host.Source(Lpg, Host.Pump("LP"));
            var run = Host.Start(Host.TargetXml, source, Host.Method(source, "TimeTable 0 Pump.LP.%A_Level 5", "TimeTable 0 Pump.LP.%C_Level 5",
                "TimeTable 0 Pump.LP.Curve 5", "TimeTable 0 Pump.LP.SealWashMode 1", "TimeTable 0 Pump.LP.Standby", "TimeTable 0 Pump.LP.AlarmOff"));
            var component = run.Session.PlugIns.Single().DeviceModelsImpl.Models.First().ComponentImpl;

            // Each step shows its target path or, when dropped, the reason: %A_Level and %C_Level
            // become %A1_Level and %A2_Level, AlarmOff becomes MuteAlarm, and Curve, SealWashMode
            // and Standby are removed.
            var steps = run.Dialog.TranslateSteps(Lpg, run.SourceMethod, run.Source, run.Session.Method, component).Select(s => s.TargetPath ?? s.Reason);
            Assert.Equal(new[] { "BinaryPumpModule.Pump.%A1_Level", "BinaryPumpModule.Pump.%A2_Level", "removed by the plug-in",
                "removed by the plug-in", "removed by the plug-in", "BinaryPumpModule.Pump.MuteAlarm" }, steps);
        }

        [Fact]
        public void PageMessagesFollowTheChecks()
        {
            // Renaming the %A2 and %B2 equate properties leaves two configured solvents, fewer
            // than the four that the %D step implies.
            var tooMany = FromLpg(Host.TargetXml.Replace("<Property name=\"%A2_Equate\"", "<Property name=\"A2\"").Replace("<Property name=\"%B2_Equate\"", "<Property name=\"B2\""),
                "TimeTable 0 Pump.LP.%D.Value 10");
            Assert.Equal(new[] { "Error: The method uses 4 solvents, but the target pump has only 2 solvents configured. Gradients are not translated." }, tooMany.Messages);
            Assert.Empty(tooMany.Actions);

            var bd = FromLpg(Host.TargetXml, "TimeTable 0 Pump.LP.%B.Value 20", "TimeTable 0 Pump.LP.%D.Value 30");
            Assert.Equal(new[] { "Error: The gradient of Pump.LP mixes solvents B and D in one step; the target pump takes only one of them at a time. Gradients are not translated." }, bd.Messages);
            Assert.Empty(bd.Actions);

            // A gradient step in the Pretreatment stage is translated, and its message names the
            // stage without a time.
            var pretreatment = FromLpg(Host.TargetXml, "Pretreatment 0 Pump.LP.%B.Value 20");
            Assert.Equal(new[] { "Information: Gradient step translated in stage Pretreatment" }, pretreatment.Messages);

            // A flow of 8 ml/min exceeds the target's maximum, which stops gradient translation
            // and leaves no actions.
            var flow = FromLpg(Host.TargetXml, "TimeTable 0 Pump.LP.Flow.Nominal 8", "TimeTable 0 Pump.LP.%B.Value 20");
            Assert.Equal(new[] { "Error: The method's flow exceeds the maximum flow of the target pump. Gradients are not translated." }, flow.Messages);
            Assert.Empty(flow.Actions);
        }

        [Fact]
        public void SolventsAAndCOnlyUseTheSwappedMapping()
        {
            var run = FromLpg(Host.TargetXml, "TimeTable 0 Pump.LP.%C.Value 30", "TimeTable 0 Pump.LP.%C_Level 5");
            Assert.Equal("Warning: The method uses only solvents A and C; they are mapped to A1 and B1 of the target pump.", run.Messages[0]);
            // With only A and C in use, the %C value goes to %B of the target.
            Assert.Contains("PropertyStep EditTimetable 0.000 BinaryPumpModule.Pump.%B.Value = 30", run.Actions);

            var method = run.Finish();
            Assert.Contains("BinaryPumpModule.Pump.%B_Selector = %B1", method);
            Assert.Contains("BinaryPumpModule.Pump.%A_Selector = %A1", method);
            // Translated again with a null component, the last step sends %C_Level to %B1_Level,
            // unlike the %A2_Level target in SymbolsAreRenamedOrDropped, whose method has no %C
            // value step.
            Assert.Equal("BinaryPumpModule.Pump.%B1_Level", run.Dialog.TranslateSteps(Lpg, run.SourceMethod, run.Source, run.Session.Method, null).Last().TargetPath);
        }

        [Fact]
        public void PressureLimitsAreComparedInTheTargetUnit()
        {
            // 10000 psi is 689 bar: below the target's 1000 bar less the 1 bar margin, though the number is above it.
            var run = FromLpg(Host.TargetXml, "TimeTable 0 Pump.LP.Pressure.LowerLimit 10000", "TimeTable 0 Pump.LP.Pressure.UpperLimit 14600");
            // The lower limit of 10000 psi needs no action; 14600 psi is about 1006.6 bar, so the
            // upper limit is cut to 1000.0 bar.
            Assert.Equal(new[] { "TranslationActionStepChangeValue: 0.000: Pump.LP.Pressure.UpperLimit 14600 psi changed to BinaryPumpModule.Pump.Pressure.UpperLimit 1000.0 bar" }, run.Actions);

            run = FromLpg(Host.TargetXml, "TimeTable 0 Pump.LP.Pressure.LowerLimit 14600");
            // The same 14600 psi as a lower limit is cut to 999.0 bar, one bar under the upper
            // maximum.
            Assert.Equal(new[] { "TranslationActionStepChangeValue: 0.000: Pump.LP.Pressure.LowerLimit 14600 psi changed to BinaryPumpModule.Pump.Pressure.LowerLimit 999.0 bar" }, run.Actions);
        }

        [Fact]
        public void ChangeValueActionChangesTheNthOccurrence()
        {
            // Both upper-limit steps share time 0: only the second, out-of-range one is changed,
            // so the action has to hit the right occurrence.
            var run = FromLpg(Host.TargetXml, "TimeTable 0 Pump.LP.Pressure.UpperLimit 500", "TimeTable 0 Pump.LP.Pressure.UpperLimit 15000");
            var lines = run.Finish();
            // 500 psi, in range, goes over converted into the target's bar.
            Assert.Contains("BinaryPumpModule.Pump.Pressure.UpperLimit = 34.5 bar" + System.Environment.NewLine, lines);
            Assert.Contains("BinaryPumpModule.Pump.Pressure.UpperLimit = 1000.0 bar", lines);
            // 15000 psi appears nowhere after the change; it became 1000.0 bar.
            Assert.DoesNotContain("15000", lines);
        }
    }
}
