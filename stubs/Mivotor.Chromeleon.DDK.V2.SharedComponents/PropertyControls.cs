// Stand-in for the host system's advanced property controls (namespace Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls):
// a label with an edit field, a check box that switches further controls, a combo box of a property's legal values.
// Each control owns a child component of its page and binds to the property's step in the initial conditions (found
// or created on the first page enter, and kept from then on, so a disabled page takes it out and puts it back).
// Enable and visibility conditions on a control's numeric value switch other controls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls
{
    /// <summary>Base of the property controls: the property, its step, the owning component and the conditions.</summary>
    public abstract partial class PropertyControlBase : UserControl, IInitPage, ISupportEditorComponent
    {
        private readonly List<KeyValuePair<Func<double, bool>, IList<Control>>> m_EnableConditions = new List<KeyValuePair<Func<double, bool>, IList<Control>>>();
        private readonly List<KeyValuePair<Func<double, bool>, IList<Control>>> m_VisibleConditions = new List<KeyValuePair<Func<double, bool>, IList<Control>>>();
        private readonly ErrorProvider m_ErrorProvider = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink };
        private IEditorComponent m_Component;
        private IPropertyStep m_Step;
        private bool m_Updating;

        protected PropertyControlBase(IProperty property)
        {
            Property = property;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Margin = new Padding(3, 2, 3, 2);
        }

        public IProperty Property { get; private set; }

        /// <summary>The component that owns the property step; null before the page initialized the control.</summary>
        public IEditorComponent EditorComponent { get { return m_Component; } }

        /// <summary>The value of the property step; null before the first page enter.</summary>
        public ISymbolValue SymbolValue { get { return m_Step == null ? null : m_Step.SymbolValue; } }

        /// <summary>The control that shows the value.</summary>
        protected abstract Control ValueControl { get; }

        /// <summary>Shows the step's value in the control.</summary>
        protected abstract void ShowValue();

        /// <summary>The numeric value the conditions test; null when undefined.</summary>
        protected virtual double? ConditionValue
        {
            get { var value = SymbolValue as INumericSymbolValue; return value == null ? null : value.Value; }
        }

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            if (m_Component != null) return;
            m_Component = page.Component.Children.Add(Property, Property.Name);
            m_Component.PageEnterEvent += (s, e) => Connect();
            m_Component.PageValidationEvent += Component_PageValidationEvent;
        }

        private void Connect()
        {
            if (m_Step != null) return;
            var method = m_Component.EditMethod;
            var timeStep = method.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.InitialConditions, true);
            m_Step = method.Stages.GetAllTimeSteps().SelectMany(t => t.SymbolSteps).OfType<IPropertyStep>().FirstOrDefault(s => s.Symbol == Property);
            if (m_Step == null)
            {
                m_Step = (IPropertyStep)m_Component.CreateStep(Property);
                var numeric = Property as INumericProperty;
                var text = Property as IStringProperty;
                if (numeric != null && numeric.Value.HasValue && m_Step.SymbolValue is INumericSymbolValue)
                    ((INumericSymbolValue)m_Step.SymbolValue).Value = numeric.Value;
                else if (text != null && text.Value != null)
                    m_Step.SymbolValue.BindingValue = text.Value;
                timeStep.SymbolSteps.Add(m_Step);
                // A step created while a page above is disabled goes out with that page's steps.
                var disabled = DisabledAncestor(m_Component);
                if (disabled != null) disabled.Enabled = false;
            }
            m_Step.SymbolValue.PropertyChanged += SymbolValue_PropertyChanged;
            Refresh(true);
            OnConnected();
        }

        private static IEditorComponent DisabledAncestor(IEditorComponent component)
        {
            IEditorComponent found = null;
            for (var c = component.Parent; c != null; c = c.Parent)
                if (!c.Enabled && (c.Parent == null || c.Parent.Enabled)) found = c;
            return found;
        }

        protected virtual void OnConnected() { }

        private void SymbolValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Refresh(!m_Updating);
        }

        private void Refresh(bool showValue)
        {
            if (showValue)
            {
                m_Updating = true;
                try { ShowValue(); }
                finally { m_Updating = false; }
            }
            var state = SymbolValue == null ? null : SymbolValue.ValidationState;
            m_ErrorProvider.SetError(ValueControl, state != null && state.Failed ? state.ErrorMessage : string.Empty);
            EvaluateConditions();
        }

        /// <summary>Writes the text the user entered into the step.</summary>
        protected void WriteValue(string text)
        {
            if (m_Updating || SymbolValue == null) return;
            m_Updating = true;
            try { SymbolValue.BindingValue = text; }
            finally { m_Updating = false; }
            Refresh(false);
        }

        protected void WriteNumber(double? value)
        {
            var numeric = SymbolValue as INumericSymbolValue;
            if (m_Updating || numeric == null) return;
            m_Updating = true;
            try { numeric.Value = value; }
            finally { m_Updating = false; }
            Refresh(false);
        }

        /// <summary>The error shown beside the value ("" when none).</summary>
        public string ErrorText { get { return m_ErrorProvider.GetError(ValueControl); } }

        private void Component_PageValidationEvent(object sender, PageValidationArgs e)
        {
            if (SymbolValue == null || !m_Component.Enabled || !Enabled) return;
            var state = SymbolValue.ValidationState;
            if (state != null && state.Failed) e.Fail(Property.Name + ": " + state.ErrorMessage);
        }

        /// <summary>The controls are enabled while the condition holds for this control's value (all conditions that name a control must hold).</summary>
        public void AddEnableCondition(Func<double, bool> condition, IList<Control> controls)
        {
            m_EnableConditions.Add(new KeyValuePair<Func<double, bool>, IList<Control>>(condition, controls.Where(c => c != null).ToList()));
            EvaluateConditions();
        }

        /// <summary>The controls are shown while the condition holds for this control's value.</summary>
        public void AddVisibleCondition(Func<double, bool> condition, IList<Control> controls)
        {
            m_VisibleConditions.Add(new KeyValuePair<Func<double, bool>, IList<Control>>(condition, controls.Where(c => c != null).ToList()));
            EvaluateConditions();
        }

        /// <summary>Every enable condition of the control.</summary>
        protected virtual IEnumerable<KeyValuePair<Func<double, bool>, IList<Control>>> AllEnableConditions { get { return m_EnableConditions; } }

        /// <summary>Applies the conditions to the value shown now; nothing while the value is undefined.</summary>
        public void EvaluateConditions()
        {
            var value = ConditionValue;
            if (!value.HasValue) return;
            Apply(AllEnableConditions, value.Value, (c, on) => c.Enabled = on);
            Apply(m_VisibleConditions, value.Value, (c, on) => c.Visible = on);
        }

        protected static void Apply(IEnumerable<KeyValuePair<Func<double, bool>, IList<Control>>> conditions, double value, Action<Control, bool> set)
        {
            var result = new Dictionary<Control, bool>();
            foreach (var condition in conditions.ToList())
            {
                bool on = condition.Key(value);
                foreach (var control in condition.Value)
                    result[control] = (!result.ContainsKey(control) || result[control]) && on;
            }
            foreach (var entry in result) set(entry.Key, entry.Value);
        }

        /// <summary>Width of the label column (0 for a control without label).</summary>
        public virtual int LabelWidth { get { return 0; } set { } }

        /// <summary>The width the label's text needs.</summary>
        public virtual int PreferredLabelWidth { get { return 0; } }

        protected static Label CreateLabel(string text)
        {
            return new Label { Text = text, AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, Size = new Size(150, 23), Location = new Point(0, 0) };
        }
    }

    /// <summary>A label, an edit field for a numeric property and the property's range.</summary>
    public partial class SimpleNumericPropertyControl : PropertyControlBase
    {
        private readonly Label m_Label;
        private readonly TextBox m_TextBox;
        private readonly Label m_RangeLabel;

        public SimpleNumericPropertyControl(IProperty property, string label) : base(property)
        {
            m_Label = CreateLabel(label ?? property.Name);
            m_TextBox = new TextBox { Location = new Point(153, 1), Width = 90, Name = property.Name };
            m_RangeLabel = new Label { AutoSize = true, Location = new Point(249, 5), Text = PropertyRangeTextController.GetRangeText(property) };
            m_TextBox.TextChanged += (s, e) => WriteValue(m_TextBox.Text);
            Controls.AddRange(new Control[] { m_Label, m_TextBox, m_RangeLabel });
        }

        public TextBox TextBox { get { return m_TextBox; } }
        protected override Control ValueControl { get { return m_TextBox; } }
        protected override void ShowValue() { m_TextBox.Text = SymbolValue.BindingValue; }

        public override int PreferredLabelWidth { get { return m_Label.PreferredWidth; } }
        public override int LabelWidth
        {
            get { return m_Label.Width; }
            set
            {
                m_Label.Width = value;
                m_TextBox.Left = value + 3;
                m_RangeLabel.Left = m_TextBox.Right + 6;
            }
        }
    }

    /// <summary>A label and a combo box of the legal values (discrete values) of a numeric property.</summary>
    public partial class LegalValuesPropertyControl : PropertyControlBase
    {
        private readonly Label m_Label;
        private readonly ComboBox m_ComboBox;
        private readonly List<PropertyChangedEventHandler> m_ValueChangedHandlers = new List<PropertyChangedEventHandler>();

        public LegalValuesPropertyControl(IProperty property, string label) : base(property)
        {
            m_Label = CreateLabel(label ?? property.Name);
            m_ComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(153, 1), Width = 140, Name = property.Name };
            m_ComboBox.Items.AddRange(property.GetChoiceList().Cast<object>().ToArray());
            m_ComboBox.SelectedIndexChanged += (s, e) => { if (m_ComboBox.SelectedIndex >= 0) WriteValue((string)m_ComboBox.SelectedItem); };
            Controls.AddRange(new Control[] { m_Label, m_ComboBox });
        }

        public ComboBox ComboBox { get { return m_ComboBox; } }
        protected Label Label { get { return m_Label; } }
        protected override Control ValueControl { get { return m_ComboBox; } }

        protected override void ShowValue()
        {
            int index = m_ComboBox.FindStringExact(SymbolValue.BindingValue ?? string.Empty);
            if (index != m_ComboBox.SelectedIndex) m_ComboBox.SelectedIndex = index;
        }

        /// <summary>The value of the property step (null before the first page enter).</summary>
        public INumericSymbolValue GetSymbolValue() { return SymbolValue as INumericSymbolValue; }

        public void AttachToSelectedValueChanged(EventHandler handler) { m_ComboBox.SelectedIndexChanged += handler; }

        /// <summary>The handler runs whenever the step's value changes; attaching the same handler again has no effect.</summary>
        public void AttachToSymbolValueChangedEvent(PropertyChangedEventHandler handler)
        {
            if (m_ValueChangedHandlers.Contains(handler)) return;
            m_ValueChangedHandlers.Add(handler);
            if (SymbolValue != null) SymbolValue.PropertyChanged += handler;
        }

        protected override void OnConnected()
        {
            foreach (var handler in m_ValueChangedHandlers) SymbolValue.PropertyChanged += handler;
        }

        public override int PreferredLabelWidth { get { return m_Label.PreferredWidth; } }
        public override int LabelWidth
        {
            get { return m_Label.Width; }
            set { m_Label.Width = value; m_ComboBox.Left = value + 3; OnLabelWidthChanged(); }
        }

        protected virtual void OnLabelWidthChanged() { }
    }

    /// <summary>A legal-values combo box with the property's choices shown beside it.</summary>
    public partial class LegalValuesPropertyWithRangeLabelControl : LegalValuesPropertyControl
    {
        private readonly Label m_RangeLabel;

        public LegalValuesPropertyWithRangeLabelControl(IProperty property, string label) : base(property, label)
        {
            m_RangeLabel = new Label { AutoSize = true, Location = new Point(ComboBox.Right + 6, 5), Text = PropertyRangeTextController.GetRangeText(property) };
            Controls.Add(m_RangeLabel);
        }

        protected override void OnLabelWidthChanged() { m_RangeLabel.Left = ComboBox.Right + 6; }
    }

    /// <summary>A check box for an on/off property; the controls below it are enabled while it is checked.</summary>
    public partial class ControlledPropertyControl : PropertyControlBase
    {
        private readonly CheckBox m_CheckBox;
        private readonly FlowLayoutPanel m_Panel;
        private readonly List<Control> m_Dependents = new List<Control>();
        private Func<double, bool> m_Condition = d => d > 0.5;

        public ControlledPropertyControl(IProperty property, string label) : base(property)
        {
            m_CheckBox = new CheckBox { Text = label ?? property.Name, AutoSize = true, Location = new Point(0, 2), Name = property.Name };
            m_Panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Location = new Point(16, 26), Margin = Padding.Empty };
            // Both events: not every toolkit raises CheckStateChanged when Checked is set.
            EventHandler changed = (s, e) =>
            {
                if (m_CheckBox.CheckState != CheckState.Indeterminate) WriteNumber(m_CheckBox.Checked ? 1 : 0);
                EvaluateConditions();
            };
            m_CheckBox.CheckStateChanged += changed;
            m_CheckBox.CheckedChanged += changed;
            Controls.AddRange(new Control[] { m_CheckBox, m_Panel });
        }

        public CheckBox CheckBox { get { return m_CheckBox; } }
        protected override Control ValueControl { get { return m_CheckBox; } }

        public CheckState CheckState { get { return m_CheckBox.CheckState; } }

        public bool ThreeState
        {
            get { return m_CheckBox.ThreeState; }
            set { m_CheckBox.ThreeState = value; }
        }

        protected override double? ConditionValue
        {
            get
            {
                if (SymbolValue == null || m_CheckBox.CheckState == CheckState.Indeterminate) return null;
                return m_CheckBox.Checked ? 1 : 0;
            }
        }

        protected override void ShowValue()
        {
            var value = SymbolValue as INumericSymbolValue;
            if (value == null || !value.Value.HasValue)
            {
                m_CheckBox.ThreeState = true;
                m_CheckBox.CheckState = CheckState.Indeterminate;
            }
            else
            {
                m_CheckBox.CheckState = value.Value.Value > 0.5 ? CheckState.Checked : CheckState.Unchecked;
            }
        }

        /// <summary>Puts the control below the check box; it is enabled while the box is checked.</summary>
        public void AddControl(Control control)
        {
            if (control == null) return;
            m_Panel.Controls.Add(control);
            m_Dependents.Add(control);
            EvaluateConditions();
        }

        /// <summary>The controls are enabled while the box is checked; addToPanel also puts them below it.</summary>
        public void AddControlRange(IList<Control> controls, bool addToPanel)
        {
            foreach (var control in controls.Where(c => c != null))
            {
                if (addToPanel) m_Panel.Controls.Add(control);
                m_Dependents.Add(control);
            }
            EvaluateConditions();
        }

        /// <summary>Puts the controls below the check box without tying their enabled state to it.</summary>
        public void AddControlsOnlyToPanel(IList<Control> controls)
        {
            foreach (var control in controls.Where(c => c != null)) m_Panel.Controls.Add(control);
        }

        /// <summary>Replaces the condition (default: checked) under which the dependent controls are enabled.</summary>
        public void SetEnableCondition(Func<double, bool> condition)
        {
            m_Condition = condition;
            EvaluateConditions();
        }

        public void AttachToCheckChanged(EventHandler handler) { m_CheckBox.CheckedChanged += handler; }

        protected override IEnumerable<KeyValuePair<Func<double, bool>, IList<Control>>> AllEnableConditions
        {
            get { return new[] { new KeyValuePair<Func<double, bool>, IList<Control>>(m_Condition, m_Dependents) }.Concat(base.AllEnableConditions); }
        }
    }
}
