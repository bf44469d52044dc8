/*
 * Tests for the GC editor plug-in's pages, built through GcSession from full description files or
 * from inline device XML. Each test enters a page by caption and finds property controls by path
 * suffix or other controls by designer name. It then changes them and checks enabled or visible
 * state, label text, validation results or the described method text. ErrorOf reads a page's
 * private ErrorProvider by reflection to get the message shown for a control.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;
using Xunit;

namespace Mivotor.DDK.V2.MelraRex.EditorPlugIn.Tests
{
    /// <summary>The GC pages as the host shows them: general, inlet, split, column, detector and gases pages.</summary>
    public class PageTests
    {
        private static string ErrorOf(Control page, string provider, Control control)
        {
            // Looks up a private instance field by name. A wrong name makes GetField return null,
            // and the next line then throws NullReferenceException.
            var field = page.GetType().GetField(provider, BindingFlags.NonPublic | BindingFlags.Instance);
            return ((ErrorProvider)field.GetValue(page)).GetError(control);
        }

        [Fact]
        public void GeneralPageShowsPostRunAndBlockTemperatureOnlyWhenNotFocus()
        {
            var trace = new GcSession("TQTrace.device.xml");
            var focus = new GcSession("Focus.device.xml");
            // Both descriptions must offer equilibration time and prep-run timeout on the general
            // page.
            foreach (var gc in new[] { trace, focus })
            {
                Assert.NotNull(gc.Property("GC General", "EquilibrationTime"));
                Assert.NotNull(gc.Property("GC General", "PrepRunTimeout"));
            }
            Assert.NotNull(trace.Property("GC General", "PostRunTempCtrl"));
            Assert.NotNull(trace.Property("GC General", "BlockTempCtrl"));
            // Property returns null when no control's path ends with the name, so these asserts
            // prove the Focus page lacks both controls.
            Assert.Null(focus.Property("GC General", "PostRunTempCtrl"));
            Assert.Null(focus.Property("GC General", "BlockTempCtrl"));
        }

        [Fact]
        public void MasterInletPageEnablesPtvPhasesOnlyInPtvModesAndNamesTheInletType()
        {
            var gc = new GcSession("TQTrace.device.xml");
            gc.Enter("BackInlet");
            // Including the inlet in the name makes the suffix match pick the back inlet's Mode
            // and not another inlet's.
            var mode = (LegalValuesPropertyControl)gc.Property("BackInlet", "BackInlet.Mode");
            var evapPhase = gc.Property("BackInlet", "BackInlet.EvapPhase");
            var cleanFlow = gc.Property("BackInlet", "BackInlet.CleanFlow");
            Assert.Equal("PTV", gc.Find<Label>("BackInlet", "laActiveInletType").Text);
            Assert.True(evapPhase.Enabled);
            Assert.False(cleanFlow.Enabled); // the clean phase is off
            // CTSplit turns the PTV evaporation phase off, and PTVSolventSplit turns it back on
            // and is written to the method.
            mode.ComboBox.SelectedItem = "CTSplit";
            Assert.False(evapPhase.Enabled);
            mode.ComboBox.SelectedItem = "PTVSolventSplit";
            Assert.True(evapPhase.Enabled);
            Assert.Contains("GC.BackInlet.Mode = PTVSolventSplit", gc.Method);

            // Clearing use-inlet blanks the inlet type label and takes every GC.BackInlet step out
            // of the method.
            gc.Find<CheckBox>("BackInlet", "checkBoUseInlet").Checked = false;
            Assert.Equal(string.Empty, gc.Find<Label>("BackInlet", "laActiveInletType").Text);
            Assert.DoesNotContain("GC.BackInlet.", gc.Method);
        }

        [Fact]
        public void HighTemperatureOnColumnInletShowsItsLabel()
        {
            // The inline device gives InletType the value 5 within 0 to 9. The assert pins the
            // label text the page shows for it once the inlet is used.
            var gc = GcSession.Of("<Device name='H'><Property name='InletType' min='0' max='9' value='5'/></Device>");
            gc.Enter("H");
            gc.Find<CheckBox>("H", "checkBoUseInlet").Checked = true;
            Assert.Equal("High temperature on-column", gc.Find<Label>("H", "laActiveInletType").Text);
        }

        [Fact]
        public void SplitInletPageShowsTheControlsOfTheChosenMode()
        {
            var gc = new GcSession("TQTrace.device.xml");
            gc.Enter("FrontInlet Split");
            var mode = (LegalValuesPropertyControl)gc.Property("FrontInlet Split", "FrontInlet.Mode");
            var purgeTime = gc.Property("FrontInlet Split", "FrontInlet.PurgeTime");
            var pulse = gc.Property("FrontInlet Split", "FrontInlet.PulsePressure");
            var splitFlow = gc.Property("FrontInlet Split", "SplitFlow.Nominal");
            Assert.True(mode.Enabled);
            // Visible is only meaningful because Enter placed the page on a shown form; a control
            // without a shown parent reports false.
            Assert.False(purgeTime.Visible);
            Assert.True(splitFlow.Visible);
            // Splitless shows purge time but not pulse pressure, and SurgedSplitless adds pulse
            // pressure.
            mode.ComboBox.SelectedItem = "Splitless";
            Assert.True(purgeTime.Visible);
            Assert.False(pulse.Visible);
            mode.ComboBox.SelectedItem = "SurgedSplitless";
            Assert.True(pulse.Visible);
            ((ControlledPropertyControl)gc.Property("FrontInlet Split", "FrontInlet.SplitFlowCtrl")).CheckBox.Checked = false;
            // Clearing the split flow control check box hides the split flow setting.
            Assert.False(splitFlow.Visible);
        }

        [Fact]
        public void FocusColumnSwitchesFlowAndPressureByFlowMode()
        {
            var gc = new GcSession("Focus.device.xml");
            gc.Enter("Column");
            var flowMode = (LegalValuesPropertyControl)gc.Property("Column", "Column.FlowMode");
            var flow = gc.Property("Column", "Column.FlowCtrl");
            var pressure = gc.Property("Column", "Column.PressureCtrl");
            // The Focus column page has no gradient panel, so Find returns null.
            Assert.Null(gc.Find<Panel>("Column", "m_GradientPanel"));
            Assert.True(flow.Enabled);
            Assert.False(pressure.Enabled);
            // Pressure ramp mode swaps which control is enabled. The method then gets the pressure
            // nominal of 120 and loses the flow nominal.
            flowMode.ComboBox.SelectedItem = "PressureRamp";
            Assert.False(flow.Enabled);
            Assert.True(pressure.Enabled);
            Assert.Contains("GC.Column.Pressure.Nominal = 120", gc.Method);
            Assert.DoesNotContain("GC.Column.Flow.Nominal", gc.Method);
        }

        [Fact]
        public void ColumnRampGridWritesTheRampIntoTheTimeTable()
        {
            var gc = new GcSession("TQTrace.device.xml");
            gc.Enter("FrontColumn");
            // The match accepts anything, so this is the first GcRampComponent found depth-first.
            var ramps = GcSession.Find<GcRampComponent>(gc.Page("FrontColumn").Control, c => true);
            // The component has two grids, and the value property of each is named Nominal.
            Assert.Equal(new[] { "Nominal", "Nominal" }, ramps.Grids.Select(g => g.Description.ValueProperty.Name));
            var flow = ramps.Grids.Single(g => g.Description.ValueProperty.Parent.Name == "Flow").Grid;
            // Row 0 holds for 2 min, and the added row has rate 0.5, value 2 and hold 0, then hold
            // 1. Both of the new row's entries land at 2.000 min, the first row's hold time.
            flow.Rows[0].Cells["Hold"].Value = "2";
            flow.Rows.Add("0.5", "2", "0");
            flow.Rows[1].Cells["Hold"].Value = "1";
            Assert.Contains("EditTimetable         2.000  GC.FrontColumn.Flow.Rate = 0.50", gc.Method);
            Assert.Contains("EditTimetable         2.000  GC.FrontColumn.Flow.Nominal = 2.00", gc.Method);
            // A value of 500 is out of range for the grid: the cell gets error text and page
            // validation fails.
            flow.Rows[1].Cells["Value"].Value = "500";
            Assert.NotEqual(string.Empty, flow.Rows[1].Cells["Value"].ErrorText);
            Assert.True(gc.Validate("FrontColumn").Failed);
        }

        [Fact]
        public void DetectorPageGroupsTheFilamentControlsAndKeepsOneAutozeroStep()
        {
            var gc = new GcSession("TQTrace.device.xml");
            gc.Enter("TCD_2");
            // The page is entered, validated and entered again; exactly one Autozero step must
            // survive the re-entry.
            gc.Validate("TCD_2");
            gc.Enter("TCD_2");
            Assert.Single(gc.Session.Method.AllSteps(), s => s.Symbol.Path == "GC.TCD_2.Autozero");
            Assert.NotNull(gc.Property("TCD_2", "TCD_2.Polarity"));
            var mode = (LegalValuesPropertyControl)gc.Property("TCD_2", "TCD_2.ConstFilamentTemp");
            var nominal = gc.Property("TCD_2", "FilamentTemperature.Nominal");
            var voltage = gc.Property("TCD_2", "TCD_2.FilamentVoltage");
            Assert.True(nominal.Enabled);
            Assert.False(voltage.Enabled);
            // Dynamic filament mode disables the nominal temperature and enables the voltage.
            // Switching the filament off then disables both the mode and the voltage.
            mode.ComboBox.SelectedItem = "Dynamic";
            Assert.False(nominal.Enabled);
            Assert.True(voltage.Enabled);
            ((ControlledPropertyControl)gc.Property("TCD_2", "TCD_2.Filament")).CheckBox.Checked = false;
            Assert.False(mode.Enabled);
            Assert.False(voltage.Enabled);
        }

        [Fact]
        public void DetectorPageAcceptsAnAcquisitionOffTimeUpTo999_99Minutes()
        {
            var gc = new GcSession("TQTrace.device.xml", EditMode.DeviceConfiguration);
            gc.Enter("FID_1");
            var page = gc.Page("FID_1").Control;
            var acqOff = gc.Find<TextBox>("FID_1", "teboAcqOff");
            // The detector is made active so that the acquisition-off box is checked against its
            // range.
            gc.Find<CheckBox>("FID_1", "checkBoDetectorActive").Checked = true;
            acqOff.Text = "999.99";
            // 999.99 gives an empty error, while 1000 gives an error quoting the upper limit,
            // which the range label shows with three decimals.
            Assert.Equal(string.Empty, ErrorOf(page, "m_ErrorProvider", acqOff));
            acqOff.Text = "1000";
            Assert.Contains("999.990", ErrorOf(page, "m_ErrorProvider", acqOff));
            Assert.Equal("[0.000 - 999.990 min]", gc.Find<Label>("FID_1", "RangeLabelAcqOff").Text);
        }

        [Fact]
        public void AnAcquisitionOffTimeAbove999_99MinutesDoesNotEnterTheMethod()
        {
            var gc = new GcSession("TQTrace.device.xml", EditMode.DeviceConfiguration);
            gc.Enter("FID_1");
            var acqOff = gc.Find<TextBox>("FID_1", "teboAcqOff");
            var active = gc.Find<CheckBox>("FID_1", "checkBoDetectorActive");
            active.Checked = true;
            // The box takes focus first, so the later move to the check box is a real leave of the
            // text box.
            acqOff.Focus();
            acqOff.Text = "1000";
            // Leaving the box validates it, and its binding writes the value.
            active.Focus();
            Assert.Contains("   10.000  GC.FID_1.AcqOff", gc.Method);
        }

        [Fact]
        public void DetectorGasesPageHasTheGasFlowsTheDetectorOffers()
        {
            var gc = new GcSession("TQTrace.device.xml");
            // The panel lists the detector's gas controls in order: air, makeup, H2.
            var gases = GcSession.Find<FlowLayoutPanel>(gc.Page("FID_1 Gases").Control, p => p.Name == "m_DetectorGasesPanel")
                .Controls.OfType<ControlledPropertyControl>().Select(c => c.Property.Name);
            Assert.Equal(new[] { "AirFlowCtrl", "MakeupFlowCtrl", "H2FlowCtrl" }, gases);
            // Entering the page writes the H2 flow nominal of 35 into the method.
            gc.Enter("FID_1 Gases");
            Assert.Contains("GC.FID_1.H2Flow.Nominal = 35", gc.Method);
            ((IGcPage)gc.Page("FID_1 Gases").Control).PageEnabled = false;
            // With the page disabled through IGcPage the detector type label stays, but the H2
            // flow steps leave the method.
            Assert.Equal("FID", gc.Find<Label>("FID_1 Gases", "laActiveDetectorType").Text);
            Assert.DoesNotContain("GC.FID_1.H2Flow", gc.Method);
        }

        [Fact]
        public void AuxiliaryPageShowsTheZoneTypeAndItsTemperature()
        {
            var gc = new GcSession("TQTrace.device.xml");
            gc.Enter("ValveOven Timed Events");
            // The label shows the auxiliary zone's type, and entering the page writes the zone's
            // temperature of 120.
            Assert.Equal("Valve oven", gc.Find<Label>("ValveOven Timed Events", "laAuxZoneType").Text);
            Assert.Contains("GC.ValveOven.Temperature.Nominal = 120", gc.Method);
        }
    }
}
