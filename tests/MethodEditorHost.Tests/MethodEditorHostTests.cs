/*
 * Runs the method editor host program in wizard auto-run mode against the Instrument.xml device
 * table in the test output folder and captures the text it writes. Each test checks both that text
 * and the exit code. The code is 0 when every plug-in page passes, 3 when a page fails validation
 * and 2 when the given assembly serves none of the table's devices.
 */
using System.IO;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Xunit;

namespace MethodEditorHost.Tests
{
    public class MethodEditorHostTests
    {
        /// <summary>
        /// The plug-in assembly defaults to the one holding SamplerTestPlugIn. The text written
        /// during the run is handed back through output.
        /// </summary>
        private static int Run(out string output, System.Reflection.Assembly plugIns = null)
        {
            var writer = new StringWriter();
            var table = DeviceDescription.Load(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Instrument.xml"));
            int result = Program.Run(plugIns ?? typeof(SamplerTestPlugIn).Assembly, table, EditMode.Wizard, true, writer);
            output = writer.ToString();
            return result;
        }

        [Fact]
        public void LoadsThePlugInShowsItsPageAndPrintsTheMethodOnFinish()
        {
            // Volume is a static field that the plug-in reads when its events fire, so each test
            // sets it before running the host.
            SamplerTestPlugIn.Volume = "5";
            string output;
            Assert.Equal(0, Run(out output));
            Assert.Contains("Loaded MethodEditorHost.Tests.SamplerTestPlugIn for Sampler (Example.Sampler)", output);
            Assert.Contains("Device view AutoSampler of Sampler: Sampler", output);
            Assert.Contains("Page 1/2: Sampler [TemperatureBox Temperature]", output);
            Assert.Contains("Sampler.Temperature = 25.0 °C", output);
            Assert.Contains("Sampler.Inject 5.0 µl", output);
        }

        [Fact]
        public void AFailedPageStopsTheAutoRunThere()
        {
            SamplerTestPlugIn.Volume = "";
            string output;
            Assert.Equal(3, Run(out output));
            // Exactly one validation failure line is expected, because the run stops at the first
            // failing page.
            Assert.Single(output.Split('\n'), line => line.StartsWith("Validation failed"));
            Assert.Contains("Validation failed on Sampler: Enter a volume.", output);
            Assert.DoesNotContain("Page 2/2", output);
        }

        [Fact]
        public void AnAssemblyWithoutAPlugInForTheDevicesIsRefused()
        {
            string output;
            Assert.Equal(2, Run(out output, typeof(Program).Assembly));
            Assert.Contains("No editor plug-in in MethodEditorHost serves a device of LC1 (drivers: Example.Pump, Example.Sampler, Example.UV).", output);
        }
    }
}
