/*
 * Tests page-level controllers that tie several fields together, plus two ready-made pages, each
 * on a test host page entered before any text is typed. The controllers set constraint errors on
 * their fields' symbol values, and the host's Validate collects the page's failure messages.
 * Errors are expected to clear once the values fit. The detector time table page is checked for
 * its channel rows and its reaction to detector selection. The pump general page is checked for
 * eluent names, pressure limits and flow ramp steps.
 */
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Xunit;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Tests
{
    public class PageTests
    {
        [Fact]
        public void MinMaxController_LowerAboveUpper_FailsPageWithLimitsOutOfRangeOnBothFields()
        {
            var host = new TestHost("Pump");
            var panel = new UserControl();
            var lower = new TextBox();
            var upper = new TextBox();
            panel.Controls.AddRange(new Control[] { lower, upper });
            var page = (Page)host.Model.CreatePage(panel, "Limits", host.Device);
            var controller = new MinMaxController(page.Component, (IStruct)host.Device.Child("Pressure"), lower, upper);
            host.Enter(page);

            // A lower limit of 5 above an upper of 4 marks both fields with the same message, yet
            // validation reports it once.
            lower.Text = "5";
            upper.Text = "4";
            Assert.Equal(Properties.Resources.LimitsOutOfRange, controller.LowerLimitController.SymbolValue.ConstraintError.Message);
            Assert.Equal(Properties.Resources.LimitsOutOfRange, controller.UpperLimitController.SymbolValue.ConstraintError.Message);
            Assert.Equal(new[] { Properties.Resources.LimitsOutOfRange }, host.Validate(page).Errors);

            // Raising the upper limit clears the error on the lower field as well, not only on the
            // field edited.
            upper.Text = "6";
            Assert.False(host.Validate(page).Failed);
            Assert.False(controller.LowerLimitController.SymbolValue.ConstraintError.HasError);
        }

        [Fact]
        public void MinMaxDeviationController_ClearsItsErrorsOnceTheValuesFit()
        {
            var host = new TestHost("Pump");
            var panel = new UserControl();
            var boxes = Enumerable.Range(0, 4).Select(i => new TextBox()).ToArray();
            panel.Controls.AddRange(boxes);
            var page = (Page)host.Model.CreatePage(panel, "Oven", host.Device);
            var oven = host.Device.Child("Oven");
            var component = page.Component;
            var controllers = new[] { "Oven.LowerLimit", "Oven.UpperLimit", "Oven.Nominal", "Oven.MaxDeviation" }
                .Select((path, i) => new PropertyStepTextController(component, boxes[i], path)).ToArray();
            new MinMaxDeviationController(component, oven, controllers[0], controllers[1], controllers[2], controllers[3]);
            host.Enter(page);

            // These values fail validation and raising the upper limit from 12 to 20 makes them
            // fit. Distinct is used because several fields may report the same message.
            boxes[0].Text = "10";
            boxes[1].Text = "12";
            boxes[2].Text = "11";
            boxes[3].Text = "3";
            Assert.Equal(Properties.Resources.MaximumDeviationOutOfLimits, host.Validate(page).Errors.Distinct().Single());

            boxes[1].Text = "20";
            Assert.False(host.Validate(page).Failed);
            Assert.All(controllers, c => Assert.False(c.SymbolValue.ConstraintError.HasError));
        }

        [Fact]
        public void BinaryConstraintController_FailsPageWithTheFirstFailingRule_UnlessAFieldIsInactive()
        {
            var host = new TestHost("Pump");
            var panel = new UserControl();
            var first = new TextBox();
            var second = new TextBox();
            panel.Controls.AddRange(new Control[] { first, second });
            var page = (Page)host.Model.CreatePage(panel, "Oven", host.Device);
            var controller = new BinaryConstraintController(page.Component, host.Device.Child("Oven"), first, second, "LowerLimit", "UpperLimit");
            controller.Constraints.Add(new BinaryConstraint(BinaryConstraintController.LowerOrEqualConstraint, "first rule"));
            controller.Constraints.Add(new BinaryConstraint(BinaryConstraintController.LowerThanConstraint, "second rule"));
            host.Enter(page);

            // Equal values pass lower-or-equal but fail lower-than, so only the second rule is
            // reported. With 6 against 5 the first rule fails, and it alone is reported, on the
            // second field too.
            first.Text = "5";
            second.Text = "5";
            Assert.Equal(new[] { "second rule" }, host.Validate(page).Errors);
            first.Text = "6";
            Assert.Equal(new[] { "first rule" }, host.Validate(page).Errors);
            Assert.Equal("first rule", controller.SecondValueController.SymbolValue.ConstraintError.Message);

            // Disabling the first field's editor component stops the pair from being checked.
            controller.FirstValueController.EditorComponent.SetEnabled(false, false);
            Assert.False(host.Validate(page).Failed);
        }

        [Fact]
        public void DetectorTimeTablePage_ShowsRegularChannelsAndFollowsTheDetectorSelection()
        {
            var host = new TestHost("UV", EditMode.Wizard);
            var detector = host.System.DataAcquisition.Detectors.Add(host.Device, false);
            foreach (string channel in new[] { "UV_VIS_1", "Temp" })
                detector.Channels.Add(host.Device.Child(channel));
#pragma warning disable 618
            // The constructor is marked obsolete, so warning 618 is turned off around it alone.
            var page = new DetectorTimeTablePage(detector, new[] { new ChannelGridColumnInfo("Wavelength", "Wavelength") }, true);
#pragma warning restore 618
            var hostPage = (Page)host.Model.CreatePage(page, "Timetable", host.Device);
            var visible = new System.Collections.Generic.List<bool>();
            page.OnVisibilityChanged += (s, e) => visible.Add(e.Visible);
            page.Initialize(hostPage, host.Method);
            host.Enter(hostPage);

            Assert.Equal(Properties.Resources.DetectorTimetableDefaultGridTitle, page.TableTitle);
            Assert.Equal(Help.HelpTopicId.DetectorTimetableGridPage, hostPage.TopicId);
            // The added row takes UV_VIS_1; Temp does not count as a regular channel here.
            TestHost.Find<Button>(page, "m_ButtonAdd").PerformClick();
            Assert.Equal("UV_VIS_1", page.GetGridRowValues().Single().Channel.Name);

            // Deselecting the detector disables the host page and raises one visibility change, to
            // hidden.
            detector.Selected = false;
            Assert.False(hostPage.Enabled);
            Assert.Equal(new[] { false }, visible);
        }

        [Fact]
        public void PumpGeneralPage_ConnectsEluentRowsPressureLimitsAndFlowRamp()
        {
            var host = new TestHost("Pump");
            var page = new PumpGeneralPage();
            var hostPage = host.Show(page);

            var nameA = TestHost.Find<TextBox>(page, "m_TextBoxEluentNameA");
            Assert.Equal("Water", nameA.Text);
            Assert.Equal("ACN", TestHost.Find<TextBox>(page, "m_TextBoxEluentNameB").Text);
            // Three eluent name controllers are expected, and the box for D stays hidden.
            Assert.Equal(3, page.GetEluentNameControllers().Count());
            Assert.False(TestHost.Find<TextBox>(page, "m_TextBoxEluentNameD").Visible);
            // Typing a name writes an Equate step for %A into the initial steps.
            nameA.Text = "Methanol";
            Assert.Contains("Pump.%A.Equate = Methanol", host.InitialSteps());

            Assert.True(TestHost.Find<Panel>(page, "m_PanelPressure").Visible);
            // This pump shows the plain pressure panel, not the master one.
            Assert.False(TestHost.Find<Panel>(page, "m_PanelMasterPressure").Visible);
            Assert.Equal("[0.0 - 400.0 bar]", TestHost.Find<PropertyRangeLabel>(page, "propertyRangeLabel1").Text);
            TestHost.Find<TextBox>(page, "m_TextBoxPressureLowerLimit").Text = "300";
            // A lower limit of 300 above an upper of 200 brings the limits error from the pressure
            // pair.
            TestHost.Find<TextBox>(page, "m_TextBoxPressureUpperLimit").Text = "200";
            Assert.Equal(new[] { Properties.Resources.LimitsOutOfRange }, host.Validate(hostPage).Errors);

            var rampUp = TestHost.Find<ComboBox>(page, "m_ComboBoxFlowRampUp1");
            Assert.Equal(new object[] { "Slow", "Normal", "Fast" }, rampUp.Items.Cast<object>());
            Assert.False(TestHost.Find<ComboBox>(page, "m_ComboBoxFlowRampDown1").Visible);
            // Only the first ramp-up combo is shown. Choosing an item writes a MaximumFlowRamp
            // step.
            rampUp.SelectedItem = "Normal";
            Assert.Contains("Pump.MaximumFlowRamp = Normal", host.InitialSteps());
        }
    }
}
