// Stand-in for the host system's GC editor components (namespace InstrumentMethodEditor.InternalComponents.GcComponents):
// the GC page contract (IGcPage, sub pages), the GC side of a device (attribute GcSide="1" or "2" of its element in
// the device description), the oven page with its temperature ramp, the ramp component of the column pages and the
// timed-events page (a time table of property steps such as a valve's State).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents
{
    /// <summary>A page of one GC device that the fluidic setup can show or hide by the device's side.</summary>
    public partial interface IGcPage
    {
        string DeviceName { get; }
        int? GcSide { get; }
        bool ShowPageInWizard { set; }
        IDevice Device { get; }
        bool PageEnabled { set; }
    }

    /// <summary>A GC page with pages below it that follow its state.</summary>
    public partial interface ISupportGcSubPages
    {
        void AddSubPages(IGcPage subPage);
        IList<IGcPage> SubPages { get; }
    }

    /// <summary>The carrier gas control mode of a column (the numbers of the FlowMode property's values).</summary>
    public enum FlowMode
    {
        ConstFlowAndPressure = 0,
        FlowRamp = 1,
        PressureRamp = 2,
    }

    public static partial class GcPageHelper
    {
        /// <summary>The side (1 or 2) the device sits on, from its GcSide attribute; null when it has none.</summary>
        public static int? GetGcSideAttributeValue(ISymbol symbol)
        {
            var host = symbol as Host.Symbol;
            string text;
            int side;
            if (host == null || !host.Attributes.TryGetValue("GcSide", out text)) return null;
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out side) ? side : (int?)null;
        }

        /// <summary>The trimmed text of a grid cell; empty when the cell has no value.</summary>
        internal static string CellText(DataGridViewRow row, string column)
        {
            var value = row.Cells[column].Value;
            return value == null ? string.Empty : value.ToString().Trim();
        }

        /// <summary>Removes the old steps (and the time steps they leave empty, but the one at 0) and writes the
        /// entries (time in minutes, property, value) into the stage.</summary>
        internal static void ReplaceSteps(IEditorComponent component, IEnumerable<IPropertyStep> oldSteps, SeparationMethodStage stageName,
            IEnumerable<Tuple<double, INumericProperty, double>> entries)
        {
            foreach (var step in oldSteps)
            {
                var timeStep = step.TimeStep;
                step.Remove();
                if (timeStep.SymbolSteps.Count == 0 && timeStep.Time != MethodTime.Zero) timeStep.Remove();
            }
            var stage = component.EditMethod.Stages.GetStage(stageName, true);
            foreach (var entry in entries)
            {
                var step = (IPropertyStep)component.CreateStep(entry.Item2);
                ((INumericSymbolValue)step.SymbolValue).Value = entry.Item3;
                stage.TimeSteps.GetOrCreateTimeStep(MethodTime.FromMinutes(Math.Round(entry.Item1, 3))).SymbolSteps.Add(step);
            }
        }
    }

    /// <summary>The oven page: the temperature ramp of the GC.</summary>
    public partial class GcOvenPage : UserControl, IInitPage, IGcPage
    {
        private readonly IDevice m_Device;
        private readonly GcRampGrid m_Grid;
        private IPage m_Page;

        public GcOvenPage(IDevice device, GcRampGrid.GcRampDescription rampDescription)
        {
            m_Device = device;
            m_Grid = new GcRampGrid(rampDescription) { Dock = DockStyle.Fill };
            Controls.Add(m_Grid);
        }

        public GcRampGrid RampGrid { get { return m_Grid; } }

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            m_Page = page;
            m_Grid.Initialize(page.Component);
        }

        public string DeviceName { get { return m_Device == null ? string.Empty : m_Device.Name; } }
        public int? GcSide { get { return GcPageHelper.GetGcSideAttributeValue(m_Device); } }
        public IDevice Device { get { return m_Device; } }

        public bool ShowPageInWizard
        {
            set
            {
                PageEnabled = value;
                if (m_Page != null) m_Page.Visible = value;
            }
        }

        public bool PageEnabled
        {
            set
            {
                Enabled = value;
                if (m_Page == null) return;
                m_Page.Enabled = value;
                m_Page.Component.Enabled = value;
            }
        }
    }

    /// <summary>The ramps of a column (flow, pressure), one grid each, in the descriptions' order.</summary>
    public partial class GcRampComponent : UserControl
    {
        private readonly FlowLayoutPanel m_Panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
        private readonly List<GcRampGrid> m_Grids = new List<GcRampGrid>();

        public GcRampComponent()
        {
            Controls.Add(m_Panel);
        }

        public IList<GcRampGrid> Grids { get { return m_Grids; } }

        public void Initialize(IEditorComponent parentComponent, IEnumerable<GcRampGrid.GcRampDescription> descriptions)
        {
            foreach (var description in descriptions.Where(d => d != null && d.ValueProperty != null).OrderBy(d => d.Order))
            {
                var grid = new GcRampGrid(description) { Width = 420 };
                m_Panel.Controls.Add(grid);
                m_Grids.Add(grid);
                grid.Initialize(parentComponent);
            }
        }
    }

    /// <summary>A time table of the listed properties of a device (e.g. a valve's State): Time [min] | Property | Value,
    /// written as property steps into the method's time table.</summary>
    public partial class GcTimedEventsPage : UserControl, IInitPage
    {
        private const SeparationMethodStage EventStage = SeparationMethodStage.TimeTable;
        private readonly List<INumericProperty> m_Properties;
        private readonly DataGridView m_Grid;
        private IEditorComponent m_Component;
        private bool m_Loading;

        public GcTimedEventsPage(ISymbol device, IList<string> viewItems)
        {
            m_Properties = (viewItems ?? new List<string>()).Select(n => device.Child(n) as INumericProperty).Where(p => p != null).ToList();
            m_Grid = new DataGridView { Dock = DockStyle.Fill, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            m_Grid.Columns.Add("Time", "Time [min]");
            m_Grid.Columns.Add("Property", "Property");
            m_Grid.Columns.Add("Value", "Value" + (m_Properties.Count > 0 ? " [" + string.Join(", ", m_Properties[0].GetChoiceList()) + "]" : string.Empty));
            m_Grid.CellValueChanged += (s, e) => RowsChanged();
            m_Grid.UserDeletedRow += (s, e) => RowsChanged();
            m_Grid.DefaultValuesNeeded += (s, e) => { if (m_Properties.Count > 0) e.Row.Cells["Property"].Value = m_Properties[0].Name; };
            Controls.Add(m_Grid);
        }

        public DataGridView Grid { get { return m_Grid; } }

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            if (m_Component != null || m_Properties.Count == 0) return;
            m_Component = page.Component.Children.Add(m_Properties[0].Parent, m_Properties[0].Parent.Name);
            m_Component.PageEnterEvent += (s, e) => Load();
            m_Component.PageValidationEvent += (s, e) =>
            {
                var error = Parse(false).Key;
                if (error != null && m_Component.Enabled) e.Fail(error);
            };
        }

        private List<IPropertyStep> Steps()
        {
            var stage = m_Component.EditMethod.Stages.GetStage(EventStage, false);
            if (stage == null) return new List<IPropertyStep>();
            return stage.TimeSteps.SelectMany(t => t.SymbolSteps).OfType<IPropertyStep>().Where(s => m_Properties.Contains(s.Symbol as INumericProperty)).ToList();
        }

        private void Load()
        {
            m_Loading = true;
            m_Grid.Rows.Clear();
            foreach (var step in Steps())
                m_Grid.Rows.Add(step.TimeStep.Time.Minutes.ToString("0.###", CultureInfo.InvariantCulture), step.Symbol.Name, step.SymbolValue.BindingValue);
            m_Loading = false;
        }

        private KeyValuePair<string, List<Tuple<double, INumericProperty, double>>> Parse(bool mark)
        {
            var steps = new List<Tuple<double, INumericProperty, double>>();
            string firstError = null;
            foreach (DataGridViewRow row in m_Grid.Rows)
            {
                if (row.IsNewRow) continue;
                string timeError = null, propertyError = null, valueError = null;
                double time, value = 0;
                if (!double.TryParse(GcPageHelper.CellText(row, "Time"), NumberStyles.Float, CultureInfo.InvariantCulture, out time) || time < 0)
                    timeError = "'" + GcPageHelper.CellText(row, "Time") + "' is no time (minutes, 0 or more).";
                var property = m_Properties.FirstOrDefault(p => string.Equals(p.Name, GcPageHelper.CellText(row, "Property"), StringComparison.OrdinalIgnoreCase));
                if (property == null)
                    propertyError = "Enter one of: " + string.Join(", ", m_Properties.Select(p => p.Name)) + ".";
                else
                {
                    var result = property.DataType.TryParse(GcPageHelper.CellText(row, "Value"), out value, null, false);
                    if (result.Failed) valueError = result.ErrorMessage;
                }
                if (timeError == null && propertyError == null && valueError == null) steps.Add(Tuple.Create(time, property, value));
                if (mark)
                {
                    row.Cells["Time"].ErrorText = timeError ?? string.Empty;
                    row.Cells["Property"].ErrorText = propertyError ?? string.Empty;
                    row.Cells["Value"].ErrorText = valueError ?? string.Empty;
                }
                firstError = firstError ?? timeError ?? propertyError ?? valueError;
            }
            return new KeyValuePair<string, List<Tuple<double, INumericProperty, double>>>(firstError, steps);
        }

        private void RowsChanged()
        {
            if (m_Loading || m_Component == null) return;
            var parsed = Parse(true);
            if (parsed.Key != null) return;
            GcPageHelper.ReplaceSteps(m_Component, Steps(), EventStage, parsed.Value.OrderBy(e => e.Item1));
        }
    }
}
