/*
 * Exercises the GC editor plug-in against the TQTrace device description in two ways: through a
 * GcSession that initializes the plug-in and exposes its pages and controls, and through the
 * example method editor host, whose text output lists device views, numbered pages and the default
 * method steps. The theory and the last fact build small descriptions from XML fragments to show
 * which device property values make the page factory add a gas, split or auxiliary page.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Xunit;

namespace Mivotor.DDK.V2.MelraRex.EditorPlugIn.Tests
{
    /// <summary>Initialize and the page factory, run through the example host as it joins the plug-in.</summary>
    public class PlugInTests
    {
        /// <summary>
        /// Loads the named description from the test output folder, runs the host in wizard mode
        /// with this plug-in's assembly and captures everything it writes; the host's return code
        /// comes back through result, and the tests expect zero.
        /// </summary>
        private static string RunHost(string description, out int result)
        {
            var writer = new StringWriter();
            var table = DeviceDescription.Load(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, description));
            result = MethodEditorHost.Program.Run(typeof(MelraRexPlugIn).Assembly, table, EditMode.Wizard, true, writer);
            return writer.ToString();
        }

        [Fact]
        public void InitializeSortsTheDevicesAndBuildsOvenGeneralAndFluidicPages()
        {
            var gc = new GcSession("TQTrace.device.xml");
            // The GC device is the only one the injector subsystem waits on before injecting.
            Assert.Equal("GC", gc.Session.System.InjectorSubsystem.ReadyForInjectDevices.Single().Symbol.Name);
            Assert.Equal(GcRampGrid.RampTypes.WizardStep, gc.Control<GcOvenPage>("GC Oven").RampGrid.RampType);
            // Only the first three wizard pages are checked by position here; the device pages
            // come after them.
            Assert.Equal(new[] { "GC Oven", "GC General", "Fluidic Setup" }, gc.Session.WizardPages.Take(3).Select(p => p.Caption));
            Assert.Equal(new[] { "FrontInlet", "BackInlet" }, gc.PlugIn.GetPages<MasterInletPage>().Select(p => p.DeviceName));
            // Valve and GSV pages are built but kept out of the plug-in's page list.
            Assert.Empty(gc.PlugIn.GetPages<TimedEventsPage>());
            Assert.Equal(new[] { "ValveOven" }, gc.PlugIn.GetPages<AuxiliaryPage>().Select(p => p.DeviceName));
        }

        [Fact]
        public void TheFactoryNamesAndOrdersThePagesOfEachKind()
        {
            int result;
            var output = RunHost("TQTrace.device.xml", out result);
            Assert.Equal(0, result);
            // Each split page comes straight after its own inlet, so the front pair precedes the
            // back pair.
            Assert.Contains("Device view 1024 of GC Inlets: FrontInlet, FrontInlet Split, BackInlet, BackInlet Split", output);
            Assert.Contains("Device view 1296 of GC Columns: FrontColumn, BackColumn", output);
            Assert.Contains("Device view 1616 of GC Detectors: FID_1, FID_1 Gases, TCD_2, TCD_2 Gases", output);
            Assert.Contains("Device view 512 of GC Valves: Valve_1 Timed Events", output);
            Assert.Contains("Device view 512 of GC Valves: Gas Sampling Valves", output);
            Assert.Contains("Device view 512 of GC Auxiliary: ValveOven Timed Events", output);
            // FrontInlet is the fourth of sixteen pages, right after the oven, general and fluidic
            // setup pages.
            Assert.Contains("Page 4/16: FrontInlet [", output);
            Assert.Contains("Page 14/16: Valve_1 Timed Events [", output);
            // The host output includes the default oven temperature step at time zero.
            Assert.Contains("EditTimetable         0.000  GC.Temperature.Nominal = 50.0", output);
        }

        [Theory]
        [InlineData("1", "FID", true)]
        [InlineData("7", "OUT", false)]
        [InlineData("10", "PDD", false)]
        [InlineData("99", "Unknown code, taken as OUT", false)]
        public void DetectorsGetAGasPageExceptOutUnknownAndPdd(string type, string meaning, bool gasPage)
        {
            // Only DetectorType changes between the cases; the meaning text serves as the failure
            // message of the assertion.
            var gc = GcSession.Of("<Channel name='D'><Property name='DetectorType' min='0' max='200' value='" + type + "'/><Command name='Autozero'/></Channel>");
            Assert.True(gasPage == gc.Session.Pages.Any(p => p.Caption == "D Gases"), meaning);
        }

        [Fact]
        public void OnlyInletsWithSplitGetASplitPageAndOnlyKnownAuxTypesAPage()
        {
            var gc = GcSession.Of("<Device name='A'><Property name='InletType' min='0' max='9' value='7'/></Device>"
                + "<Device name='B'><Property name='InletType' min='0' max='9' value='4'/></Device>"
                + "<Device name='X'><Property name='AuxType' min='0' max='9' value='9'/></Device>");
            // InletType 7 adds a split page after A while InletType 4 gives B none, and AuxType 9
            // gives X no auxiliary page at all.
            Assert.Equal(new[] { "A", "A Split", "B" }, gc.Session.Pages.Where(p => p.Control is MasterInletPage || p.Control is SplitInletPage).Select(p => p.Caption));
            Assert.DoesNotContain(gc.Session.Pages, p => p.Control is AuxiliaryPage);
        }
    }
}
