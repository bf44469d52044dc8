// Stand-in for the host system's GC ramp grid (InstrumentMethodEditor.InternalComponents.GcRampGrid with its ramp
// description and ramp types, and the flow / pressure descriptions in namespace InternalComponents.Grid.GcRampGrid):
// a table of ramp rows for one numeric property (oven temperature, carrier flow or pressure) that it writes as
// property steps into the method's time table and reads back from there.
//   Linear rows: Rate [unit/min] | Value | Hold [min]  (the first row is the initial value: no rate)
//     -> at 0 min "X.Nominal = v0"; at the start of each following segment "X.Rate = r" and "X.Nominal = v";
//        a segment lasts |v - previous v| / r minutes plus its hold.
//   Step rows (WizardStep): Time [min] | Value  -> "X.Nominal = v" at that time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents
{
    public partial class GcRampGrid : UserControl
    {
        /// <summary>How the rows describe the ramp.</summary>
        public enum RampTypes
        {
            /// <summary>Rate, value and hold time per row.</summary>
            Linear,
            /// <summary>Time and value per row; the value is set at that time.</summary>
            WizardStep,
        }

        /// <summary>The property a ramp sets (its Nominal value), the optional rate property and how the wizard shows it.</summary>
        public partial class GcRampDescription
        {
            protected GcRampDescription(IDevice device, string propertyName, int order, string caption)
            {
                Device = device;
                ValueProperty = (device == null ? null : device.Child(propertyName + ".Nominal") ?? device.Child(propertyName)) as INumericProperty;
                RateProperty = device == null ? null : device.Child(propertyName + ".Rate") as INumericProperty;
                Order = order;
                Caption = caption ?? (device == null ? propertyName : device.Name + " " + propertyName);
                DefaultWizardRampType = RampTypes.Linear;
            }

            public IDevice Device { get; private set; }
            public INumericProperty ValueProperty { get; private set; }
            public INumericProperty RateProperty { get; private set; }
            public int Order { get; private set; }
            public string Caption { get; private set; }

            /// <summary>The ramp type the grid starts with in the wizard (elsewhere Linear).</summary>
            public RampTypes DefaultWizardRampType { get; set; }

            public static GcRampDescription CreateDefaultTemperatureRampDescription(IDevice device)
            {
                return new GcRampDescription(device, "Temperature", 0, null);
            }
        }

        private const SeparationMethodStage RampStage = SeparationMethodStage.TimeTable;
        private readonly GcRampDescription m_Description;
        private readonly Label m_Caption;
        private readonly ComboBox m_TypeBox;
        private readonly DataGridView m_Grid;
        private IEditorComponent m_Component;
        private RampTypes m_RampType;
        private bool m_Loading;

        public GcRampGrid(GcRampDescription description)
        {
            if (description == null) throw new ArgumentNullException("description");
            m_Description = description;
            m_Caption = new Label { Dock = DockStyle.Top, Height = 22, Text = description.Caption };
            m_TypeBox = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
            m_TypeBox.Items.AddRange(Enum.GetNames(typeof(RampTypes)));
            m_Grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = true, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            m_Grid.CellValueChanged += (s, e) => RowsChanged();
            m_Grid.UserDeletedRow += (s, e) => RowsChanged();
            m_TypeBox.SelectedIndexChanged += (s, e) => { if (m_TypeBox.SelectedIndex >= 0) RampType = (RampTypes)m_TypeBox.SelectedIndex; };
            Controls.Add(m_Grid);
            Controls.Add(m_TypeBox);
            Controls.Add(m_Caption);
            Height = 200;
            SetColumns();
        }

        public GcRampDescription Description { get { return m_Description; } }
        public DataGridView Grid { get { return m_Grid; } }
        public IEditorComponent EditorComponent { get { return m_Component; } }

        public RampTypes RampType
        {
            get { return m_RampType; }
            set
            {
                if (value == m_RampType) return;
                m_RampType = value;
                m_TypeBox.SelectedIndex = (int)value;
                SetColumns();
                ShowRows(Read());
            }
        }

        /// <summary>Creates the grid's component below the parent; the rows are read from the method on each page enter.</summary>
        public void Initialize(IEditorComponent parent)
        {
            if (m_Component != null || m_Description.ValueProperty == null) return;
            m_Component = parent.Children.Add(m_Description.ValueProperty, m_Description.Caption);
            m_RampType = parent.EditMethod.Mode == EditMode.Wizard ? m_Description.DefaultWizardRampType : RampTypes.Linear;
            m_TypeBox.SelectedIndex = (int)m_RampType;
            SetColumns();
            m_Component.PageEnterEvent += (s, e) => Load();
            m_Component.PageValidationEvent += (s, e) =>
            {
                if (!m_Component.Enabled) return;
                var error = Parse(false).Key;
                if (error != null) e.Fail(m_Description.Caption + ": " + error);
            };
            parent.IsActiveChanged += (s, e) => { if (e.IsActive == true && Steps().Count == 0) RowsChanged(); };
        }

        private void SetColumns()
        {
            m_Loading = true;
            m_Grid.Rows.Clear();
            m_Grid.Columns.Clear();
            string unit = m_Description.ValueProperty == null ? string.Empty : m_Description.ValueProperty.DataType.DefaultUnit;
            if (m_RampType == RampTypes.Linear)
            {
                m_Grid.Columns.Add("Rate", "Rate [" + unit + "/min]");
                m_Grid.Columns.Add("Value", "Value [" + unit + "]");
                m_Grid.Columns.Add("Hold", "Hold [min]");
            }
            else
            {
                m_Grid.Columns.Add("Time", "Time [min]");
                m_Grid.Columns.Add("Value", "Value [" + unit + "]");
            }
            m_Loading = false;
        }

        /// <summary>Shows the ramp the method holds; without one, the device's present value as the initial row.</summary>
        private void Load()
        {
            var rows = Read();
            if (rows.Count == 0 && m_Description.ValueProperty.Value.HasValue)
            {
                rows.Add(m_RampType == RampTypes.Linear ? new[] { string.Empty, Format(m_Description.ValueProperty.Value.Value), "0" }
                                                        : new[] { "0", Format(m_Description.ValueProperty.Value.Value) });
                ShowRows(rows);
                if (m_Component.Enabled) RowsChanged();
                return;
            }
            ShowRows(rows);
        }

        private static string Format(double value) { return value.ToString("0.###", CultureInfo.InvariantCulture); }

        private void ShowRows(IList<string[]> rows)
        {
            m_Loading = true;
            m_Grid.Rows.Clear();
            foreach (var row in rows) m_Grid.Rows.Add(row.Cast<object>().ToArray());
            m_Loading = false;
        }

        private List<IPropertyStep> Steps()
        {
            if (m_Component == null) return new List<IPropertyStep>();
            var stage = m_Component.EditMethod.Stages.GetStage(RampStage, false);
            if (stage == null) return new List<IPropertyStep>();
            return stage.TimeSteps.SelectMany(t => t.SymbolSteps).OfType<IPropertyStep>()
                .Where(s => s.Symbol == m_Description.ValueProperty || (m_Description.RateProperty != null && s.Symbol == m_Description.RateProperty)).ToList();
        }

        private static double? ValueOf(IPropertyStep step)
        {
            var value = step == null ? null : step.SymbolValue as INumericSymbolValue;
            return value == null ? null : value.Value;
        }

        /// <summary>The rows of the ramp the method holds.</summary>
        private List<string[]> Read()
        {
            var rows = new List<string[]>();
            var byTime = Steps().GroupBy(s => s.TimeStep.Time.Minutes).OrderBy(g => g.Key).ToList();
            double previousValue = 0, segmentEnd = 0;
            foreach (var group in byTime)
            {
                var value = ValueOf(group.FirstOrDefault(s => s.Symbol == m_Description.ValueProperty));
                if (!value.HasValue) continue;
                if (m_RampType == RampTypes.WizardStep)
                {
                    rows.Add(new[] { Format(group.Key), Format(value.Value) });
                    continue;
                }
                var rate = ValueOf(group.FirstOrDefault(s => s.Symbol == m_Description.RateProperty));
                if (rows.Count > 0) rows[rows.Count - 1][2] = Format(Math.Max(0, group.Key - segmentEnd));
                double duration = rows.Count > 0 && rate.HasValue && rate.Value > 0 ? Math.Abs(value.Value - previousValue) / rate.Value : 0;
                rows.Add(new[] { rows.Count == 0 || !rate.HasValue ? string.Empty : Format(rate.Value), Format(value.Value), "0" });
                previousValue = value.Value;
                segmentEnd = group.Key + duration;
            }
            return rows;
        }

        /// <summary>The rows as steps (time, property, value); the key is the first error, null when all rows are valid.
        /// With mark, each invalid cell shows its error.</summary>
        private KeyValuePair<string, List<Tuple<double, INumericProperty, double>>> Parse(bool mark)
        {
            var steps = new List<Tuple<double, INumericProperty, double>>();
            string firstError = null;
            double time = 0, previous = 0;
            int index = 0;
            foreach (DataGridViewRow row in m_Grid.Rows)
            {
                if (row.IsNewRow) continue;
                string valueError, timeError = null, rateError = null;
                double value = ParseNumber(GcPageHelper.CellText(row, "Value"), m_Description.ValueProperty, out valueError);
                if (m_RampType == RampTypes.WizardStep)
                {
                    double at = ParseNumber(GcPageHelper.CellText(row, "Time"), null, out timeError);
                    if (timeError == null && at < time) timeError = "The times must rise from row to row.";
                    if (timeError == null) time = at;
                    if (valueError == null && timeError == null) steps.Add(Tuple.Create(at, m_Description.ValueProperty, value));
                    if (mark) { row.Cells["Time"].ErrorText = timeError ?? string.Empty; }
                }
                else
                {
                    double rate = 0;
                    if (index > 0 && m_Description.RateProperty != null)
                        rate = ParseNumber(GcPageHelper.CellText(row, "Rate"), m_Description.RateProperty, out rateError);
                    double hold = ParseNumber(GcPageHelper.CellText(row, "Hold").Length == 0 ? "0" : GcPageHelper.CellText(row, "Hold"), null, out timeError);
                    if (valueError == null && rateError == null && timeError == null)
                    {
                        if (index > 0 && m_Description.RateProperty != null) steps.Add(Tuple.Create(time, m_Description.RateProperty, rate));
                        steps.Add(Tuple.Create(time, m_Description.ValueProperty, value));
                        time += (index > 0 && rate > 0 ? Math.Abs(value - previous) / rate : 0) + hold;
                        previous = value;
                    }
                    if (mark)
                    {
                        row.Cells["Rate"].ErrorText = rateError ?? string.Empty;
                        row.Cells["Hold"].ErrorText = timeError ?? string.Empty;
                    }
                }
                if (mark) row.Cells["Value"].ErrorText = valueError ?? string.Empty;
                firstError = firstError ?? valueError ?? timeError ?? rateError;
                index++;
            }
            return new KeyValuePair<string, List<Tuple<double, INumericProperty, double>>>(firstError, steps);
        }

        private static double ParseNumber(string text, INumericProperty property, out string error)
        {
            double value;
            error = null;
            if (property != null)
            {
                var result = property.DataType.TryParse(text, out value, null, false);
                if (result.Failed) error = result.ErrorMessage;
                return value;
            }
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) || value < 0)
                error = "'" + text + "' is no time (minutes, 0 or more).";
            return value;
        }

        /// <summary>Writes the rows into the method when all are valid (the ramp's old steps go first).</summary>
        private void RowsChanged()
        {
            if (m_Loading || m_Component == null) return;
            var parsed = Parse(true);
            if (parsed.Key != null) return;
            GcPageHelper.ReplaceSteps(m_Component, Steps(), RampStage, parsed.Value);
        }
    }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid.GcRampGrid
{
    /// <summary>A ramp description for the column pages (carrier flow and pressure).</summary>
    public partial class GcRampDescription : global::Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcRampGrid.GcRampDescription
    {
        private GcRampDescription(IDevice device, string propertyName, int order, string caption) : base(device, propertyName, order, caption) { }

        public static GcRampDescription CreateDefaultFlowRampDescription(IDevice device, int order, string caption)
        {
            return new GcRampDescription(device, "Flow", order, caption);
        }

        public static GcRampDescription CreateDefaultPressureRampDescription(IDevice device, int order, string caption)
        {
            return new GcRampDescription(device, "Pressure", order, caption);
        }
    }
}
