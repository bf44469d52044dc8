// Stand-in for the host system's DDK V2 internal editor components that the component library calls
// (namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents): the command parameter grid,
// the inject command handler, and the pump gradient grid and plot.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents
{
    public partial class ParameterValidatedEventArgs : EventArgs
    {
        public ParameterValidatedEventArgs(ICommandStepParameter parameter, bool isValid, string errorMessage)
        {
            Parameter = parameter;
            IsValid = isValid;
            ErrorMessage = errorMessage ?? string.Empty;
        }

        public ICommandStepParameter Parameter { get; private set; }
        public bool IsValid { get; private set; }
        public string ErrorMessage { get; private set; }
    }

    /// <summary>Edits the parameters of a command step: one row per parameter, the value typed as text.</summary>
    public partial class CommandStepPropertyGrid : UserControl
    {
        private readonly DataGridView m_Grid = new DataGridView();
        private IList<ICommandStepParameter> m_Parameters;
        private readonly Dictionary<int, string> m_Errors = new Dictionary<int, string>();

        public CommandStepPropertyGrid()
        {
            m_Grid.Dock = DockStyle.Fill;
            m_Grid.AllowUserToAddRows = false;
            m_Grid.AllowUserToDeleteRows = false;
            m_Grid.RowHeadersVisible = false;
            m_Grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            m_Grid.Columns.Add("Parameter", "Parameter");
            m_Grid.Columns.Add("Value", "Value");
            m_Grid.Columns[0].ReadOnly = true;
            m_Grid.CellValidating += Grid_CellValidating;
            Controls.Add(m_Grid);
        }

        public event EventHandler<ParameterValidatedEventArgs> ParameterValidated;

        /// <summary>The parameters shown; null shows none.</summary>
        public IList<ICommandStepParameter> Parameters
        {
            get { return m_Parameters; }
            set
            {
                m_Parameters = value;
                m_Errors.Clear();
                m_Grid.Rows.Clear();
                if (value == null) return;
                foreach (var parameter in value)
                {
                    m_Grid.Rows.Add(parameter.Symbol != null ? parameter.Symbol.Name : string.Empty, parameter.ValueExpression.Text);
                }
            }
        }

        /// <summary>True when every value typed so far could be parsed and lies in its range.</summary>
        public bool IsValid() { return m_Errors.Count == 0; }

        /// <summary>Parses text into the parameter at index, as the user's edit does.</summary>
        public bool SetValue(int index, string text)
        {
            var parameter = m_Parameters[index];
            string error = string.Empty;
            try
            {
                parameter.ValueExpression.Parse(text);
                if (parameter.SymbolValue.ConstraintError.HasError) error = m_Errors[index] = parameter.SymbolValue.ConstraintError.Message;
                else m_Errors.Remove(index);
            }
            catch (FormatException ex)
            {
                error = ex.Message;
                m_Errors[index] = error;
            }
            if (index < m_Grid.Rows.Count) m_Grid.Rows[index].Cells[1].ErrorText = error;
            var handler = ParameterValidated;
            if (handler != null) handler(this, new ParameterValidatedEventArgs(parameter, error.Length == 0, error));
            return error.Length == 0;
        }

        private void Grid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (m_Parameters == null || e.ColumnIndex != 1 || e.RowIndex >= m_Parameters.Count) return;
            SetValue(e.RowIndex, Convert.ToString(e.FormattedValue, CultureInfo.CurrentCulture));
        }
    }

    /// <summary>Keeps the Inject command step of an injector in the method's Inject stage while the injector is selected.</summary>
    public partial class InjectCommandHandler
    {
        private readonly IInjectorDevice m_InjectorDevice;
        private readonly IEditorComponent m_Component;
        private readonly ICommand m_InjectCommand;

        public InjectCommandHandler(IInjectorDevice injectorDevice, IEditorComponent injectorComponent, string injectParameter)
        {
            if (injectorDevice == null) throw new ArgumentNullException("injectorDevice");
            if (injectorComponent == null) throw new ArgumentNullException("injectorComponent");
            m_InjectorDevice = injectorDevice;
            m_Component = injectorComponent;
            m_InjectCommand = injectorDevice.Symbol.Child("Inject") as ICommand;
            if (m_InjectCommand == null)
                throw new ArgumentException("The injector " + injectorDevice.Symbol.Path + " has no Inject command.", "injectorDevice");
            if (!string.IsNullOrEmpty(injectParameter) && m_InjectCommand.FindParameter(injectParameter) == null)
                throw new ArgumentException("The Inject command has no parameter " + injectParameter + ".", "injectParameter");
            InjectParameter = injectParameter;
            m_InjectorDevice.OnApplyDeviceSelection += InjectorDevice_OnApplyDeviceSelection;
        }

        public ICommand InjectCommand { get { return m_InjectCommand; } }

        /// <summary>The parameter of the Inject command that the injection volume goes to (null for none).</summary>
        public string InjectParameter { get; private set; }

        /// <summary>The Inject step of this injector in the method, or null.</summary>
        public ICommandStep FindInjectStep()
        {
            var stage = m_Component.EditMethod.Stages.GetStage(SeparationMethodStage.Inject, false);
            if (stage == null) return null;
            return stage.TimeSteps.SelectMany(t => t.SymbolSteps).OfType<ICommandStep>()
                .FirstOrDefault(s => ReferenceEquals(s.Symbol, m_InjectCommand));
        }

        private void InjectorDevice_OnApplyDeviceSelection(object sender, DeviceSelectionChangeArgs e)
        {
            var step = FindInjectStep();
            if (m_InjectorDevice.Selected)
            {
                if (step == null)
                {
                    var timeStep = m_Component.EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Inject, true);
                    timeStep.SymbolSteps.Add(m_Component.CreateStep(m_InjectCommand));
                }
            }
            else if (step != null && e.UpdateScript)
            {
                step.Remove();
            }
        }
    }

    /// <summary>Draws a gradient plot (flow and composition over time) of a pump.</summary>
    public partial class PlotControl : Control
    {
        private IGradientPlot m_Plot;

        public PlotControl()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            BackColor = Color.White;
        }

        public IGradientPlot Plot { get { return m_Plot; } }

        public void CreatePlot(IGradientPlot plot)
        {
            m_Plot = plot;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (m_Plot == null) return;
            var curves = m_Plot.GetCurves();
            double maxTime = 1, maxValue = 1;
            foreach (var curve in curves)
                foreach (var point in curve.Value)
                {
                    maxTime = Math.Max(maxTime, point.X);
                    maxValue = Math.Max(maxValue, point.Y);
                }
            var pens = new[] { Pens.Blue, Pens.Red, Pens.Green, Pens.Orange, Pens.Purple };
            int i = 0;
            foreach (var curve in curves)
            {
                var points = curve.Value.Select(p => new PointF(
                    (float)(p.X / maxTime * (Width - 1)), (float)(Height - 1 - p.Y / maxValue * (Height - 1)))).ToArray();
                if (points.Length > 1) e.Graphics.DrawLines(pens[i % pens.Length], points);
                i++;
            }
        }
    }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents
{
    /// <summary>Edits a pump's gradient: one row per time step of the time table, one column per gradient property.</summary>
    public partial class PumpGradientGridControl : UserControl
    {
        private readonly DataGridView m_Grid = new DataGridView();
        private IEditorComponent m_Component;
        private IPumpDescription m_Pump;
        private bool m_Updating;

        public PumpGradientGridControl()
        {
            m_Grid.Dock = DockStyle.Fill;
            m_Grid.AllowUserToAddRows = false;
            m_Grid.AllowUserToDeleteRows = false;
            m_Grid.RowHeadersVisible = false;
            m_Grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            m_Grid.SelectionChanged += (s, e) => OnCanChanged();
            m_Grid.CellValueChanged += Grid_CellValueChanged;
            Controls.Add(m_Grid);
            CreateDefaultGradient = true;
        }

        public bool AllowEmptyGradientCells { get; set; }
        public bool CreateDefaultGradient { get; set; }
        public bool DefaultGradientHasEquilibrationStep { get; set; }
        public bool CanDeleteRows { get { return m_Grid.SelectedRows.Count > 0 && m_Grid.SelectedRows.Count < m_Grid.Rows.Count; } }
        public bool CanInsertRow { get { return m_Pump != null; } }
        public int RowCount { get { return m_Grid.Rows.Count; } }
        public event EventHandler CanDeleteRowsChanged;
        public event EventHandler CanInsertRowChanged;

        public void Init(IEditorComponent component, IPumpDescription pump)
        {
            if (component == null) throw new ArgumentNullException("component");
            if (pump == null) throw new ArgumentNullException("pump");
            m_Component = component;
            m_Pump = pump;
            m_Grid.Columns.Clear();
            m_Grid.Columns.Add("Time", "Time [min]");
            foreach (var property in pump.GradientProperties)
                m_Grid.Columns.Add(property.Name, property.Name);
            if (CreateDefaultGradient && ReadRows().Count == 0)
            {
                var first = component.EditMethod.Stages.GetStage(SeparationMethodStage.TimeTable, true).TimeSteps.GetOrCreateTimeStep(MethodTime.Zero);
                WriteRow(first, pump.GradientProperties.Select(p => p.Value).ToList());
                if (DefaultGradientHasEquilibrationStep)
                {
                    var equilibration = component.EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Equilibration, true);
                    WriteRow(equilibration, pump.GradientProperties.Select(p => p.Value).ToList());
                }
            }
            UpdateGrid();
        }

        /// <summary>Reads the rows again from the method.</summary>
        public void UpdateGrid()
        {
            if (m_Pump == null) return;
            m_Updating = true;
            m_Grid.Rows.Clear();
            foreach (var row in ReadRows())
            {
                var cells = new List<object> { row.Key.Time.Minutes.ToString("0.000", CultureInfo.CurrentCulture) };
                cells.AddRange(row.Value.Select(v => (object)(v.HasValue ? v.Value.ToString(CultureInfo.CurrentCulture) : string.Empty)));
                m_Grid.Rows.Add(cells.ToArray());
            }
            m_Updating = false;
            OnCanChanged();
        }

        /// <summary>Adds a row one minute after the last, with the last row's values.</summary>
        public void InsertRow()
        {
            var rows = ReadRows();
            var time = rows.Count == 0 ? MethodTime.Zero : MethodTime.FromMinutes(rows[rows.Count - 1].Key.Time.Minutes + 1);
            var values = rows.Count == 0 ? m_Pump.GradientProperties.Select(p => p.Value).ToList() : rows[rows.Count - 1].Value;
            WriteRow(m_Component.EditMethod.Stages.GetStage(SeparationMethodStage.TimeTable, true).TimeSteps.GetOrCreateTimeStep(time), values);
            UpdateGrid();
        }

        /// <summary>Removes the gradient steps of the selected rows.</summary>
        public void DeleteRows()
        {
            if (!CanDeleteRows) return;
            var rows = ReadRows();
            foreach (DataGridViewRow row in m_Grid.SelectedRows)
            {
                foreach (var step in GradientSteps(rows[row.Index].Key).ToList()) step.Remove();
            }
            UpdateGrid();
        }

        private IEnumerable<IPropertyStep> GradientSteps(ITimeStep timeStep)
        {
            return timeStep.SymbolSteps.OfType<IPropertyStep>().Where(s => m_Pump.GradientProperties.Contains(s.Symbol as INumericProperty));
        }

        private List<KeyValuePair<ITimeStep, List<double?>>> ReadRows()
        {
            var result = new List<KeyValuePair<ITimeStep, List<double?>>>();
            var stage = m_Component.EditMethod.Stages.GetStage(SeparationMethodStage.TimeTable, false);
            if (stage == null) return result;
            foreach (var timeStep in stage.TimeSteps)
            {
                var steps = GradientSteps(timeStep).ToList();
                if (steps.Count == 0) continue;
                var values = m_Pump.GradientProperties.Select(p =>
                {
                    var step = steps.FirstOrDefault(s => s.Symbol == p);
                    return step != null ? step.ValueExpression.ValueAsConstantDouble : null;
                }).ToList();
                result.Add(new KeyValuePair<ITimeStep, List<double?>>(timeStep, values));
            }
            return result;
        }

        private void WriteRow(ITimeStep timeStep, IList<double?> values)
        {
            for (int i = 0; i < m_Pump.GradientProperties.Count; i++)
            {
                var property = m_Pump.GradientProperties[i];
                var step = GradientSteps(timeStep).FirstOrDefault(s => s.Symbol == property);
                if (step == null)
                {
                    if (!values[i].HasValue && AllowEmptyGradientCells) continue;
                    step = (IPropertyStep)m_Component.CreateStep(property);
                    timeStep.SymbolSteps.Add(step);
                }
                step.ValueExpression.Parse(values[i].HasValue ? values[i].Value.ToString(CultureInfo.InvariantCulture) : string.Empty, ExpressionParseOptions.ParseAsNumber);
            }
        }

        private void Grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (m_Updating || e.RowIndex < 0 || e.ColumnIndex < 1) return;
            var rows = ReadRows();
            var values = new List<double?>(rows[e.RowIndex].Value);
            double value;
            var text = Convert.ToString(m_Grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value, CultureInfo.CurrentCulture);
            values[e.ColumnIndex - 1] = double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value) ? value : (double?)null;
            WriteRow(rows[e.RowIndex].Key, values);
        }

        private void OnCanChanged()
        {
            if (CanDeleteRowsChanged != null) CanDeleteRowsChanged(this, EventArgs.Empty);
            if (CanInsertRowChanged != null) CanInsertRowChanged(this, EventArgs.Empty);
        }
    }
}
