using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    /// <summary>
    /// Shows the value of a property step as the text of a control (a text box, or a combo box that
    /// takes free text) and writes the typed text back.
    /// </summary>
    public class PropertyStepTextController : PropertyStepController
    {
        public PropertyStepTextController(IEditorComponent parentComponent, Control control, string symbolPath)
            : base(parentComponent, control, symbolPath)
        {
        }

        public PropertyStepTextController(IEditorComponent parentComponent, Control control, IProperty property)
            : base(parentComponent, control, property)
        {
        }

        /// <summary>Gets the numeric value of the step; null when it has none or is not numeric.</summary>
        public double? ValueAsDouble
        {
            get
            {
                INumericSymbolValue value = SymbolValue as INumericSymbolValue;
                return value == null ? null : value.Value;
            }
        }

        protected override void UpdateControl()
        {
            Control.Text = SymbolValue.BindingValue ?? string.Empty;
        }

        /// <summary>A combo box reports a chosen item by its selection, which not every toolkit follows with a text change.</summary>
        protected override void AttachControl(bool attach)
        {
            ComboBox comboBox = Control as ComboBox;
            if (attach)
            {
                Control.TextChanged += Control_TextChanged;
                if (comboBox != null)
                    comboBox.SelectedIndexChanged += Control_TextChanged;
            }
            else
            {
                Control.TextChanged -= Control_TextChanged;
                if (comboBox != null)
                    comboBox.SelectedIndexChanged -= Control_TextChanged;
            }
        }

        private void Control_TextChanged(object sender, EventArgs e)
        {
            WriteValue(Control.Text);
        }
    }

    /// <summary>
    /// Offers the values a property can take in a combo box and writes the chosen one into the
    /// property step.
    /// </summary>
    public class PropertyStepComboBoxController : PropertyStepController
    {
        public PropertyStepComboBoxController(IEditorComponent parentComponent, ComboBox comboBox, string symbolPath)
            : base(parentComponent, comboBox, symbolPath)
        {
            FillItems();
        }

        public PropertyStepComboBoxController(IEditorComponent parentComponent, ComboBox comboBox, IProperty property)
            : base(parentComponent, comboBox, property)
        {
            FillItems();
        }

        private ComboBox ComboBox
        {
            get { return (ComboBox)Control; }
        }

        private void FillItems()
        {
            ComboBox.Items.Clear();
            if (Property != null)
                ComboBox.Items.AddRange(Property.GetChoiceList().Cast<object>().ToArray());
        }

        protected override void UpdateControl()
        {
            string text = SymbolValue.BindingValue ?? string.Empty;
            int index = ComboBox.FindStringExact(text);
            if (index >= 0)
                ComboBox.SelectedIndex = index;
            else
                ComboBox.Text = text;
        }

        protected override void AttachControl(bool attach)
        {
            if (attach)
            {
                ComboBox.SelectedIndexChanged += ComboBox_Changed;
                ComboBox.TextChanged += ComboBox_Changed;
            }
            else
            {
                ComboBox.SelectedIndexChanged -= ComboBox_Changed;
                ComboBox.TextChanged -= ComboBox_Changed;
            }
        }

        private void ComboBox_Changed(object sender, EventArgs e)
        {
            WriteValue(ComboBox.SelectedIndex >= 0 ? (string)ComboBox.SelectedItem : ComboBox.Text);
        }
    }

    /// <summary>
    /// Shows a numeric property step as a check box: checked is 1, cleared is 0 and the undefined
    /// state is a step without value, which fails the page validation.
    /// </summary>
    public class PropertyStepCheckBoxController : PropertyStepController
    {
        public PropertyStepCheckBoxController(IEditorComponent parentComponent, CheckBox checkBox, string symbolPath)
            : base(parentComponent, checkBox, symbolPath)
        {
        }

        public PropertyStepCheckBoxController(IEditorComponent parentComponent, CheckBox checkBox, IProperty property)
            : base(parentComponent, checkBox, property)
        {
        }

        private CheckBox CheckBox
        {
            get { return (CheckBox)Control; }
        }

        protected override void UpdateControl()
        {
            INumericSymbolValue value = SymbolValue as INumericSymbolValue;
            if (value == null || !value.Value.HasValue)
            {
                CheckBox.ThreeState = true;
                CheckBox.CheckState = CheckState.Indeterminate;
            }
            else
            {
                CheckBox.CheckState = value.Value.Value != 0 ? CheckState.Checked : CheckState.Unchecked;
                CheckBox.ThreeState = false;
            }
        }

        protected override void AttachControl(bool attach)
        {
            // Both events: not every toolkit raises CheckStateChanged when Checked is set.
            if (attach)
            {
                CheckBox.CheckStateChanged += CheckBox_CheckStateChanged;
                CheckBox.CheckedChanged += CheckBox_CheckStateChanged;
            }
            else
            {
                CheckBox.CheckStateChanged -= CheckBox_CheckStateChanged;
                CheckBox.CheckedChanged -= CheckBox_CheckStateChanged;
            }
        }

        private void CheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            if (CheckBox.CheckState != CheckState.Indeterminate)
            {
                CheckBox.ThreeState = false;
                WriteValue(CheckBox.Checked ? "1" : "0");
            }
        }

        protected override void WriteValueCore(string text)
        {
            INumericSymbolValue value = SymbolValue as INumericSymbolValue;
            if (value != null)
                value.Value = double.Parse(text, CultureInfo.InvariantCulture);
            else
                base.WriteValueCore(text);
        }

        protected override string GetValidationError()
        {
            if (CheckBox.CheckState == CheckState.Indeterminate)
                return Properties.Resources.CheckBoxUndefinedStateNotAllowed;
            return base.GetValidationError();
        }
    }

    /// <summary>
    /// Shows the value expression of a property step, which may be a number or a reference to
    /// another symbol, and parses what the user types.
    /// </summary>
    public class PropertyValueExpressionController : PropertyStepController
    {
        private string m_ParseError;

        public PropertyValueExpressionController(IEditorComponent parentComponent, Control control, string symbolPath)
            : base(parentComponent, control, symbolPath)
        {
        }

        public PropertyValueExpressionController(IEditorComponent parentComponent, Control control, IProperty property)
            : base(parentComponent, control, property)
        {
        }

        protected override void UpdateControl()
        {
            Control.Text = PropertyStep.ValueExpression.Format(true);
        }

        protected override void AttachControl(bool attach)
        {
            if (attach)
                Control.TextChanged += Control_TextChanged;
            else
                Control.TextChanged -= Control_TextChanged;
        }

        private void Control_TextChanged(object sender, EventArgs e)
        {
            WriteValue(Control.Text);
        }

        protected override void WriteValueCore(string text)
        {
            m_ParseError = null;
            try
            {
                PropertyStep.ValueExpression.Parse(text);
            }
            catch (FormatException ex)
            {
                m_ParseError = ex.Message;
                throw;
            }
        }

        protected override string GetValidationError()
        {
            return string.IsNullOrEmpty(m_ParseError) ? base.GetValidationError() : m_ParseError;
        }
    }

    /// <summary>
    /// Shows the range of values that a property allows, for example "[0.000 - 10.000 ml/min]", or
    /// its choices, as the text of a label.
    /// </summary>
    public class PropertyRangeTextController
    {
        private readonly Control m_Control;
        private readonly IProperty m_Property;

        public PropertyRangeTextController(IEditorComponent parentComponent, Control control, string symbolPath)
            : this(parentComponent, control, parentComponent == null ? null : parentComponent.Symbol.Child(symbolPath) as IProperty)
        {
        }

        public PropertyRangeTextController(IEditorComponent parentComponent, Control control, IProperty property)
        {
            if (parentComponent == null)
                throw new ArgumentNullException("parentComponent");
            if (control == null)
                throw new ArgumentNullException("control");
            m_Control = control;
            m_Property = property;
            m_Control.Text = GetRangeText(property);
        }

        /// <summary>Gets the control that shows the range.</summary>
        public Control Control
        {
            get { return m_Control; }
        }

        /// <summary>Gets the range text of a property: its numeric range, else its choices; "" for none.</summary>
        public static string GetRangeText(IProperty property)
        {
            INumericProperty numeric = property as INumericProperty;
            if (numeric != null && numeric.DataType != null && numeric.DataType.Range != null)
            {
                IRange<double> range = numeric.DataType.Range;
                var format = new NumericFormatInfo { UseUnits = false };
                string unit = string.IsNullOrEmpty(numeric.DataType.DefaultUnit) ? string.Empty : " " + numeric.DataType.DefaultUnit;
                return "[" + numeric.DataType.ToString(range.Minimum, format) + " - " + numeric.DataType.ToString(range.Maximum, format) + unit + "]";
            }
            if (property != null)
            {
                string[] choices = property.GetChoiceList();
                if (choices != null && choices.Length > 0)
                    return "[" + string.Join(", ", choices) + "]";
            }
            return string.Empty;
        }
    }
}
