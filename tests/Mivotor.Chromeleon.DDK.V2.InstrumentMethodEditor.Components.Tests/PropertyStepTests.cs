/*
 * Tests the property step controls, each bound to a symbol by its SymbolPath relative to the
 * page's device and writing its value as an initial step. The UpDown subclass calls OnValidating
 * directly so that a text can be validated without a focus change. The tests also check that an
 * indeterminate check box fails validation and that EnableController enables its controlled items
 * along with its check box.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Xunit;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Tests
{
    public class PropertyStepTests
    {
        private class UpDown : PropertyStepNumericUpDown
        {
            /// <summary>
            /// Returns false when validation cancels the edit.
            /// </summary>
            public bool Validate(string text)
            {
                Text = text;
                var e = new CancelEventArgs();
                OnValidating(e);
                return !e.Cancel;
            }
        }

        [Fact]
        public void PropertyStepControls_BindTheirSymbolPathToInitialSteps()
        {
            var host = new TestHost("Pump");
            var panel = new UserControl();
            var text = new PropertyStepTextBox { SymbolPath = "Flow" };
            var upDown = new UpDown { SymbolPath = "Volume" };
            var check = new PropertyStepCheckBox { SymbolPath = "TempCtrl" };
            var combo = new PropertyStepComboBox { SymbolPath = "MaximumFlowRamp" };
            var range = new PropertyRangeLabel { SymbolPath = "Flow" };
            panel.Controls.AddRange(new Control[] { text, upDown, check, combo, range });
            var page = host.Show(panel);

            // Flow supplies the text default and the range; Volume gives the up-down its decimals,
            // increment and maximum.
            Assert.Equal("1.000", text.Text);
            Assert.Equal("[0.000 - 10.000 ml/min]", range.Text);
            Assert.Equal(new object[] { "Slow", "Normal", "Fast" }, combo.Items.Cast<object>());
            Assert.Equal(CheckState.Unchecked, check.CheckState);
            Assert.Equal(2, upDown.DecimalPlaces);
            Assert.Equal(0.1m, upDown.Increment);
            Assert.Equal(10m, upDown.Maximum);

            text.Text = "2.5";
            check.Checked = true;
            combo.SelectedItem = "Fast";
            Assert.Contains("Pump.Flow = 2.500", host.InitialSteps());
            Assert.Contains("Pump.TempCtrl = On", host.InitialSteps());
            Assert.Contains("Pump.MaximumFlowRamp = Fast", host.InitialSteps());
            Assert.Equal(2.5, text.Controller.ValueAsDouble);

            // The word Off passes validation here, and Minimum still reads 0 afterwards.
            Assert.True(upDown.Validate("Off"));
            Assert.Equal(0m, upDown.Minimum);

            // 50 is out of Flow's range: the initial step keeps 2.500, an error text is set and
            // page validation fails.
            text.Text = "50";
            Assert.Contains("Pump.Flow = 2.500", host.InitialSteps());
            Assert.NotEmpty(text.Controller.ErrorText);
            Assert.True(host.Validate(page).Failed);
        }

        [Fact]
        public void UndefinedCheckBoxState_FailsPageValidation()
        {
            var host = new TestHost("Sampler");
            var check = new PropertyStepCheckBox { SymbolPath = "Ready" };
            var page = host.Show(check);

            // Sampler.Ready starts indeterminate, which the page refuses until a definite state is
            // chosen.
            Assert.Equal(CheckState.Indeterminate, check.CheckState);
            Assert.Equal(new[] { Properties.Resources.CheckBoxUndefinedStateNotAllowed }, host.Validate(page).Errors);
            check.Checked = true;
            Assert.False(host.Validate(page).Failed);
        }

        [Fact]
        public void EnableController_FollowsTheCheckBoxValue()
        {
            var host = new TestHost("Pump");
            var panel = new UserControl();
            var check = new PropertyStepCheckBox { SymbolPath = "TempCtrl" };
            var temperature = new PropertyStepTextBox { SymbolPath = "Oven.Temperature" };
            panel.Controls.AddRange(new Control[] { check, temperature });
            var page = (Page)host.Model.CreatePage(panel, "Oven", host.Device);
            // Initialize is called directly so that check.Controller exists before the
            // EnableController is built from it.
            check.Initialize(page, host.Method);
            temperature.Initialize(page, host.Method);
            var enable = new EnableController(page.Component, check.Controller);
            enable.ControlledItems.Add(temperature);
            host.Enter(page);

            // With TempCtrl off, the temperature box starts disabled.
            Assert.False(temperature.Enabled);
            check.Checked = true;
            Assert.Equal("TempCtrl = On", check.Controller.SymbolValue.ToString());
            Assert.True(enable.Enabled);
            Assert.True(temperature.Enabled);
            Assert.True(enable.Enabled);
        }
    }
}
