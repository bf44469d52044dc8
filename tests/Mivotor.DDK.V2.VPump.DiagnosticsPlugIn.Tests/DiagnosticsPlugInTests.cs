/*
 * Checks the tightness-test availability that the pump diagnostics plug-in reports for each flow
 * unit of a VPump module. Each query parses a device description, finds the plug-in type for the
 * module's driver ID, initializes it, ends initialization on the context and then asks for
 * availability against a values file edited per test. The results are pairs of availability flag
 * and reason, prefixed by the flow unit's test path, and they depend on the valve position, the
 * detector downstream and whether the other modules are supported.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.InstrumentController.Diagnostics;
using Mivotor.DDK.V2.VPump.DiagnosticsPlugIn;
using Xunit;

namespace Mivotor.DDK.V2.VPump.DiagnosticsPlugIn.Tests
{
    public class DiagnosticsPlugInTests
    {
        /// <summary>
        /// The two result names; each flow unit reports them under its own path prefix.
        /// </summary>
        const string Available = "Basic_Tightness_Test_AvailabilityInstrumentController";
        const string Reason = "Basic_Tightness_Test_NotAvailableReasonsInstrumentController";
        const string PumpPrefix = "PumpModule.Pump.Diagnostics.TightnessTest.";
        const string LoadingPrefix = "PumpModule.LoadingPump.TightnessTest.";
        const string Downstream = "A VH-D10 diode array detector is connected downstream of the pump.";

        /// <summary>
        /// This helper hides System.IO.File inside the class, which is why the file reads below
        /// spell out the namespace.
        /// </summary>
        static string File(string name) { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name); }

        /// <summary>Loads the plug-in for the pump module as the host does (the class with the module's driver ID
        /// that implements IInitDiagnosticsPlugIn), raises the end of initialization, and queries availability with
        /// the values file, changed by the given path=value pairs (an empty value removes the entry).</summary>
        static IDictionary<string, string> QueryXml(string xml, params string[] changes)
        {
            var table = DeviceDescription.Parse(XDocument.Parse(xml));
            // Single throws unless exactly one device has a driver ID containing Pump.
            var module = table.Descendants().OfType<DeviceSymbol>().Single(d => d.DriverID != null && d.DriverID.Contains("Pump"));
            var context = new DiagnosticsPlugInContext(table, module);
            var type = MethodEditorSession.FindPlugInTypes(typeof(PlugIn).Assembly, module.DriverID, typeof(IInitDiagnosticsPlugIn)).Single();
            ((IInitDiagnosticsPlugIn)Activator.CreateInstance(type)).Initialize(context);
            // EndInitialize must follow Initialize, because the flow units are found at the end of
            // initialization.
            context.EndInitialize();
            var values = DiagnosticsPlugInContext.ReadPropertyValues(File("VPump.values.txt")).ToDictionary(p => p.Key, p => p.Value);
            foreach (var change in changes)
            {
                // Splitting at the first equals sign keeps any later ones in the value; each
                // change must contain one, or parts[1] is out of range.
                var parts = change.Split(new[] { '=' }, 2);
                if (parts[1].Length == 0) values.Remove(parts[0]);
                else values[parts[0]] = parts[1];
            }
            return context.QueryTestAvailability(values);
        }

        static IDictionary<string, string> Query(params string[] changes)
        {
            return QueryXml(System.IO.File.ReadAllText(File("VPump.device.xml")), changes);
        }

        [Fact]
        public void QueryTestAvailability_PerFlowUnitFoundAtEndInitialize()
        {
            var result = Query();

            // Keys are compared in order: the pump's pair comes before the loading pump's.
            Assert.Equal(new[] { PumpPrefix + Available, PumpPrefix + Reason, LoadingPrefix + Available, LoadingPrefix + Reason }, result.Keys);
            Assert.Equal("0", result[PumpPrefix + Available]);
            Assert.Equal(Downstream, result[PumpPrefix + Reason]);
            Assert.Equal("1", result[LoadingPrefix + Available]);
            Assert.Equal("", result[LoadingPrefix + Reason]);
        }

        [Fact]
        public void QueryTestAvailability_ValvePositionDecidesWhichFlowUnitReachesTheDetector()
        {
            // With the valve at position 1 the pump, not the loading pump, reaches the detector,
            // so the blocking reason moves to the loading pump.
            var result = Query("ColumnCompartment.Valve.Position=1");

            Assert.Equal("1", result[PumpPrefix + Available]);
            Assert.Equal("0", result[LoadingPrefix + Available]);
            Assert.Equal(Downstream, result[LoadingPrefix + Reason]);
        }

        [Theory]
        [InlineData("DAD.ModelNo=VH-D10-B")]
        [InlineData("DAD.DriverID=Brimerel.Vanquish.VWD")]
        [InlineData("ColumnCompartment.Valve.Position=")]
        public void QueryTestAvailability_OtherDetectorOrNoPathLeavesTheTestAvailable(string change)
        {
            var result = Query(change);

            Assert.Equal("1", result[PumpPrefix + Available]);
            Assert.Equal("1", result[LoadingPrefix + Available]);
        }

        [Theory]
        [InlineData("PumpModule.LoadingPump.Fluidics=")]
        [InlineData("PumpModule.Pump.Fluidics=")]
        public void QueryTestAvailability_WithFewerThanTwoDescribedFlowUnitsTheDetectorCountsAsConnected(string change)
        {
            // The first case removes only the loading pump's fluidics and the second removes both,
            // since the fixed change always removes the loading pump's.
            var result = Query(change, "PumpModule.LoadingPump.Fluidics=");

            Assert.Equal("0", result[PumpPrefix + Available]);
            Assert.Equal("0", result[LoadingPrefix + Available]);
        }

        [Fact]
        public void QueryTestAvailability_UnsupportedModuleDisablesTheTestUnlessTheDetectorAlreadyDid()
        {
            var result = Query("ColumnCompartment.DriverID=Acme.ColumnOven");

            // The pump keeps the detector reason, while the loading pump, which the detector did
            // not block, gets the unsupported-module reason.
            Assert.Equal(Downstream, result[PumpPrefix + Reason]);
            Assert.Equal("0", result[LoadingPrefix + Available]);
            Assert.Equal("The module ColumnCompartment is not supported by the tightness test.", result[LoadingPrefix + Reason]);
        }

        /// <summary>
        /// The rows show the oven driver ID accepted in any case but the valve driver ID only in
        /// its exact case; with a driver ID the valve model does not matter, without one the model
        /// number decides, and an Analyzer model also needs a supported valve model.
        /// </summary>
        [Theory]
        [InlineData("1", "ColumnCompartment.DriverID=brimerel.vanquish.Oven")]
        [InlineData("1", "ColumnCompartment.DriverID=SystemWellness")]
        [InlineData("1", "ColumnCompartment.DriverID=Valco.ViciValve")]
        [InlineData("0", "ColumnCompartment.DriverID=valco.vicivalve")]
        [InlineData("1", "ColumnCompartment.Valve.ModelNo=Acme-V")]
        [InlineData("0", "ColumnCompartment.DriverID=", "ColumnCompartment.ModelNo=Analyzer", "ColumnCompartment.Valve.ModelNo=Acme-V")]
        [InlineData("1", "ColumnCompartment.DriverID=", "ColumnCompartment.ModelNo=Analyzer")]
        [InlineData("0", "ColumnCompartment.DriverID=", "ColumnCompartment.ModelNo=Acme-1")]
        [InlineData("1", "ColumnCompartment.DriverID=", "ColumnCompartment.ModelNo=")]
        public void QueryTestAvailability_SupportedModules(string available, params string[] changes)
        {
            // The detector model change goes last so no case can override it, keeping the detector
            // from blocking and leaving the module check alone to decide.
            var result = Query(changes.Concat(new[] { "DAD.ModelNo=VH-D10-B" }).ToArray());

            Assert.Equal(available, result[LoadingPrefix + Available]);
        }

        [Fact]
        public void EndInitialize_FlowUnitWithoutAvailabilityPropertyGetsBareNames()
        {
            string xml = System.IO.File.ReadAllText(File("VPump.device.xml"));
            // The search starts at the first LoadingPump and relies on the exact indentation; if
            // either text is missing, IndexOf gives -1 and the next call throws.
            int start = xml.IndexOf("      <Struct name=\"TightnessTest\">", xml.IndexOf("LoadingPump"));
            int end = xml.IndexOf("</Struct>", start) + "</Struct>".Length;

            var result = QueryXml(xml.Remove(start, end - start), "DAD.ModelNo=VH-D10-B");

            // Without its own TightnessTest struct the loading pump's pair comes back under the
            // bare names.
            Assert.Equal("1", result[Available]);
            Assert.Equal("", result[Reason]);
        }
    }
}
