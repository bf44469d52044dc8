/*
 * Drives the valve and fluidic pages of the GC editor through a GcSession built from the TQTrace
 * description or from XML fragments, then reads the method text and the validation result. Each
 * test enters a page by caption, finds controls by type or name, changes them as a user would and
 * checks the steps written into the method. The gas sampling valve tests show a step written on
 * validation that moves with the run time, and the fluidic setup tests tie the side check boxes to
 * page visibility and to the inlet and column check.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Xunit;

namespace Mivotor.DDK.V2.MelraRex.EditorPlugIn.Tests
{
    /// <summary>The timed-events, gas sampling valve and fluidic setup pages.</summary>
    public class ValveAndFluidicTests
    {
        [Fact]
        public void TimedEventsPageSwitchesTheValveStateAtTheGivenTimes()
        {
            var gc = new GcSession("TQTrace.device.xml");
            gc.Enter("Valve_1 Timed Events");
            var grid = GcSession.Find<GcTimedEventsPage>(gc.Page("Valve_1 Timed Events").Control, p => true).Grid;
            // The row starts as Off at 1.5 min; setting the value cell to On is what the asserted
            // method step reflects.
            grid.Rows.Add("1.5", "State", "Off");
            grid.Rows[0].Cells["Value"].Value = "On";
            Assert.Contains("EditTimetable         1.500  GC.Valve_1.State = On", gc.Method);
            // A value that is not one of the valve's states makes validation fail instead of
            // writing a step.
            grid.Rows[0].Cells["Value"].Value = "Half";
            Assert.True(gc.Validate("Valve_1 Timed Events").Failed);
        }

        [Fact]
        public void GsvPageCreatesAndMovesTheOnStepWithItsDuration()
        {
            var gc = new GcSession("TQTrace.device.xml");
            const string caption = "Gas Sampling Valves";
            gc.Enter(caption);
            var valve = GcSession.Find<ValvesWithDurationParameterControl>(gc.Page(caption).Control, c => true);
            var runTime = gc.Find<TextBox>(caption, "teboRunTime");
            // The run time box stays disabled until the valve is ticked for use.
            Assert.False(runTime.Enabled);
            gc.Find<CheckBox>(caption, "checkBoUseValve").Checked = true;
            runTime.Text = "2";
            gc.Find<TextBox>(caption, "teboParamValue").Text = "30";
            gc.Validate(caption);
            Assert.Contains("General               2.000  GC.GSV_1.On 30", gc.Method);

            // Changing the run time and validating again moves the existing step from 2.000 to
            // 3.500 rather than adding a second one.
            runTime.Text = "3.5";
            gc.Validate(caption);
            Assert.Contains("General               3.500  GC.GSV_1.On 30", gc.Method);
            Assert.DoesNotContain("2.000", gc.Method);

            runTime.Text = "soon";
            // The error provider is a private field read by reflection, so renaming
            // m_ErrorProvider breaks this test.
            var errors = (ErrorProvider)typeof(ValvesWithDurationParameterControl).GetField("m_ErrorProvider", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(valve);
            Assert.Equal("Enter the run time as a number.", errors.GetError(runTime));

            gc.Find<CheckBox>(caption, "checkBoUseValve").Checked = false;
            Assert.DoesNotContain("GSV_1", gc.Method);
        }

        [Fact]
        public void GsvPageWritesTheOnStepAgainWhenTheValveIsTickedOffAndOnAtTheSameRunTime()
        {
            var gc = new GcSession("TQTrace.device.xml");
            const string caption = "Gas Sampling Valves";
            gc.Enter(caption);
            var use = gc.Find<CheckBox>(caption, "checkBoUseValve");
            use.Checked = true;
            gc.Find<TextBox>(caption, "teboRunTime").Text = "2";
            gc.Find<TextBox>(caption, "teboParamValue").Text = "30";
            gc.Validate(caption);
            Assert.Contains("General               2.000  GC.GSV_1.On 30", gc.Method);

            // Unticking removes the step at once; after ticking again at the same run time, a
            // validation writes it back.
            use.Checked = false;
            Assert.DoesNotContain("GSV_1", gc.Method);
            use.Checked = true;
            gc.Validate(caption);
            Assert.Contains("General               2.000  GC.GSV_1.On 30", gc.Method);
        }

        [Fact]
        public void FluidicSetupHidesThePagesOfAnUnusedSide()
        {
            var gc = new GcSession("TQTrace.device.xml");
            gc.Enter("Fluidic Setup");
            var sides = gc.Page("Fluidic Setup").Control.Controls.OfType<CheckBox>().ToList();
            // The check boxes follow side order, and each caption lists the inlet, column and
            // detector on that side.
            Assert.Equal("Inlet_2 (BackInlet, BackColumn, TCD_2)", sides[1].Text);
            Assert.True(sides.All(s => s.Checked));
            // Unticking side two hides the pages of its devices, while front-side and auxiliary
            // pages stay visible and validation still passes with one side left.
            sides[1].Checked = false;
            Assert.False(gc.Page("BackInlet").Visible);
            Assert.False(gc.Page("BackInlet Split").Visible);
            Assert.False(gc.Page("TCD_2 Gases").Visible);
            Assert.True(gc.Page("FrontInlet").Visible);
            Assert.True(gc.Page("ValveOven Timed Events").Visible);
            Assert.False(gc.Validate("Fluidic Setup").Failed);
            sides[1].Checked = true;
            Assert.True(gc.Page("BackInlet").Visible);
        }

        [Fact]
        public void FluidicSetupLeavesTheStepsOfTheSidesInUse()
        {
            var gc = new GcSession("TQTrace.device.xml");
            foreach (var caption in new[] { "FrontInlet", "FID_1", "BackInlet", "BackColumn", "TCD_2" })
                gc.Enter(caption);
            string method = gc.Method;
            gc.Enter("Fluidic Setup");
            // Entering the fluidic setup page with every side ticked leaves the steps already
            // written untouched.
            Assert.Equal(method, gc.Method);
        }

        [Fact]
        public void FluidicSetupFailsWithoutAnInletOrAColumnOnTheChosenSides()
        {
            var gc = GcSession.Of("<Device name='I1' GcSide='1'><Property name='InletType' min='0' max='9' value='4'/></Device>"
                + "<Device name='C2' GcSide='2'><Property name='VacuumCorrection' values='Off=0;On=1' value='0'/></Device>");
            gc.Enter("Fluidic Setup");
            var sides = gc.Page("Fluidic Setup").Control.Controls.OfType<CheckBox>().ToList();
            // I1 sits on side 1 and C2 on side 2, so leaving only side 1 chosen gives no column;
            // with no side chosen only the inlet error is reported.
            sides[1].Checked = false;
            Assert.Equal("The chosen side has no column: choose a side with a column.", gc.Validate("Fluidic Setup").Errors.Single());
            sides[0].Checked = false;
            Assert.Equal("The chosen side has no inlet: choose a side with an inlet.", gc.Validate("Fluidic Setup").Errors.Single());
        }

        [Fact]
        public void FluidicSetupWithoutSidesPassesWithItsInletAndColumn()
        {
            // Devices without a GcSide attribute still count as the inlet and column for the
            // check.
            var gc = GcSession.Of("<Device name='I1'><Property name='InletType' min='0' max='9' value='4'/></Device>"
                + "<Device name='C1'><Property name='VacuumCorrection' values='Off=0;On=1' value='0'/></Device>");
            gc.Enter("Fluidic Setup");
            Assert.False(gc.Validate("Fluidic Setup").Failed);
        }
    }
}
