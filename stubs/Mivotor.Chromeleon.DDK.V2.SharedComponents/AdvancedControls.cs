// Stand-in for the host system's advanced control factory and helpers (namespace Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls):
// creates the property controls for the properties a device has, builds a control with conditional children from a
// definition, lines up the controls' labels, and looks up steps of a device in the method.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.SharedComponents
{
    internal static partial class NamespacePlaceholder { }
}

namespace Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls
{
    /// <summary>The kind of control a definition creates.</summary>
    public enum ControlType
    {
        ControlledPropertyControl,
        LegalValuesPropertyControl,
    }

    /// <summary>A numeric property shown with a label (an edit field, unless a conditional definition names another type).</summary>
    public partial class AdvancedPropertyControlDefinition
    {
        public AdvancedPropertyControlDefinition(string propertyName, string label)
        {
            PropertyName = propertyName;
            Label = label;
        }

        public string PropertyName { get; private set; }
        public string Label { get; private set; }
    }

    /// <summary>A property control whose value decides, by conditions, which further controls are shown.</summary>
    public partial class AdvancedPropertyConditionalControlDefinition : AdvancedPropertyControlDefinition
    {
        public AdvancedPropertyConditionalControlDefinition(string propertyName, string label, ControlType controlType, IList<Condition> conditions)
            : base(propertyName, label)
        {
            ControlType = controlType;
            Conditions = conditions ?? new List<Condition>();
        }

        public ControlType ControlType { get; private set; }
        public IList<Condition> Conditions { get; private set; }
    }

    /// <summary>Controls (to be created from definitions, or existing ones) shown while the value meets the predicate.</summary>
    public partial class Condition
    {
        public Condition(Func<double, bool> predicate, IList<AdvancedPropertyControlDefinition> definitions)
        {
            Predicate = predicate;
            Definitions = definitions ?? new List<AdvancedPropertyControlDefinition>();
            Controls = new List<Control>();
        }

        public Condition(Func<double, bool> predicate, IList<Control> controls)
        {
            Predicate = predicate;
            Definitions = new List<AdvancedPropertyControlDefinition>();
            Controls = controls ?? new List<Control>();
        }

        public Func<double, bool> Predicate { get; private set; }
        public IList<AdvancedPropertyControlDefinition> Definitions { get; private set; }
        public IList<Control> Controls { get; private set; }
    }

    /// <summary>Creates the property controls; each returns null when the device lacks the property.</summary>
    public static partial class AdvancedControlFactory
    {
        private static IProperty PropertyOf(ISymbol device, string name)
        {
            return device == null || string.IsNullOrEmpty(name) ? null : device.Child(name) as IProperty;
        }

        public static SimpleNumericPropertyControl CreateSimpleNumericPropertyControl(ISymbol device, string propertyName, string label)
        {
            var property = PropertyOf(device, propertyName);
            return property == null ? null : new SimpleNumericPropertyControl(property, label);
        }

        public static LegalValuesPropertyControl CreateLegalValuesPropertyControl(ISymbol device, string propertyName, string label)
        {
            var property = PropertyOf(device, propertyName);
            return property == null ? null : new LegalValuesPropertyControl(property, label);
        }

        public static LegalValuesPropertyWithRangeLabelControl CreateLegalValuesPropertyWithRangeLabelControl(ISymbol device, string propertyName, string label)
        {
            var property = PropertyOf(device, propertyName);
            return property == null ? null : new LegalValuesPropertyWithRangeLabelControl(property, label);
        }

        public static ControlledPropertyControl CreateControlledPropertyControl(ISymbol device, string controlPropertyName, string label)
        {
            var property = PropertyOf(device, controlPropertyName);
            return property == null ? null : new ControlledPropertyControl(property, label);
        }

        /// <summary>The check box with the value's edit field below it (the field only when the device has that property).</summary>
        public static ControlledPropertyControl CreateControlledPropertyControl(ISymbol device, string controlPropertyName, string valuePropertyName, string controlLabel, string valueLabel)
        {
            var control = CreateControlledPropertyControl(device, controlPropertyName, controlLabel);
            if (control != null) control.AddControl(CreateSimpleNumericPropertyControl(device, valuePropertyName, valueLabel));
            return control;
        }

        /// <summary>A panel with the definition's control and, below it, the controls of its conditions; null when the
        /// device lacks the definition's property.</summary>
        public static Control TryCreate(AdvancedPropertyControlDefinition definition, ISymbol device)
        {
            var panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
            return AddTo(panel, definition, device) == null ? null : panel;
        }

        private static Control AddTo(Control panel, AdvancedPropertyControlDefinition definition, ISymbol device)
        {
            var conditional = definition as AdvancedPropertyConditionalControlDefinition;
            PropertyControlBase control;
            if (conditional == null)
                control = CreateSimpleNumericPropertyControl(device, definition.PropertyName, definition.Label);
            else if (conditional.ControlType == ControlType.ControlledPropertyControl)
                control = CreateControlledPropertyControl(device, definition.PropertyName, definition.Label);
            else
                control = CreateLegalValuesPropertyControl(device, definition.PropertyName, definition.Label);
            if (control == null) return null;
            panel.Controls.Add(control);
            if (conditional != null)
            {
                foreach (var condition in conditional.Conditions)
                {
                    var controls = condition.Controls.Where(c => c != null).ToList();
                    foreach (var control1 in controls) panel.Controls.Add(control1);
                    foreach (var child in condition.Definitions)
                    {
                        var created = AddTo(panel, child, device);
                        if (created != null) controls.Add(created);
                    }
                    control.AddVisibleCondition(condition.Predicate, controls);
                }
            }
            return control;
        }
    }

    /// <summary>Lines up the labels of the property controls in a container.</summary>
    public partial class AdvancedControlsLayoutManager
    {
        public void AlignControlsAccordingToLabels(Control container)
        {
            if (container == null) return;
            var controls = Descendants(container).OfType<PropertyControlBase>().Where(c => c.PreferredLabelWidth > 0).ToList();
            if (controls.Count == 0) return;
            int width = controls.Max(c => c.PreferredLabelWidth) + 6;
            foreach (var control in controls) control.LabelWidth = width;
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (var grandChild in Descendants(child)) yield return grandChild;
            }
        }
    }

    /// <summary>Looks up and creates steps of a device in the method.</summary>
    public static partial class AdvancedControlsHelper
    {
        /// <summary>The stage that holds the detectors' autozero.</summary>
        public const SeparationMethodStage AutoZeroStage = SeparationMethodStage.Autozero;

        private static IEnumerable<ISymbolStep> Steps(IEditMethod method)
        {
            return method.Stages.GetAllTimeSteps().SelectMany(t => t.SymbolSteps).Where(s => s.Symbol != null);
        }

        /// <summary>True when the method holds a step of the device or of a symbol below it.</summary>
        public static bool CheckMethodForSymbolStepsOfDevice(ISymbol device, IEditMethod method)
        {
            if (device == null || method == null) return false;
            return Steps(method).Any(s => s.Symbol == device || s.Symbol.Path.StartsWith(device.Path + ".", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The first step of the symbol in the method.</summary>
        public static bool TryToGetSymbolStep(ISymbol symbol, IEditMethod method, out ISymbolStep step)
        {
            step = symbol == null || method == null ? null : Steps(method).FirstOrDefault(s => s.Symbol == symbol);
            return step != null;
        }

        /// <summary>Creates a step of the symbol, owned by the component, at the start of the stage; null without a symbol.</summary>
        public static ISymbolStep CreateStep(ISymbol symbol, IEditorComponent component, SeparationMethodStage stage)
        {
            if (symbol == null || component == null) return null;
            var step = component.CreateStep(symbol);
            component.EditMethod.Stages.GetFirstTimeStepOfStage(stage, true).SymbolSteps.Add(step);
            return step;
        }

        public static string ConvertToString(string format, double value)
        {
            return value.ToString(format, CultureInfo.CurrentCulture);
        }

        /// <summary>The number of the legal value (discrete value) of that name of the device's property; null when none.</summary>
        public static double? TryGetNumericValueFormLegalValue(string legalValueName, ISymbol device, string propertyName)
        {
            var property = device == null ? null : device.Child(propertyName) as INumericProperty;
            var value = property == null || property.DataType == null ? null : property.DataType.DiscreteValues.Find(legalValueName);
            return value == null ? (double?)null : value.Value;
        }
    }
}
