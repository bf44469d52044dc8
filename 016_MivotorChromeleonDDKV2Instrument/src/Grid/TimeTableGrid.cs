using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Syncfusion.Windows.Forms.Grid;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
    /// <summary>
    /// A time table: each row is a time of the method's time table stage (with, in a channel grid, a
    /// channel), each value column one property or command, and each value cell the step that sets
    /// that symbol at that time. Column 1 holds the time in minutes.
    /// </summary>
    internal abstract class TimeTableGrid : GridControl
    {
        protected const int TimeColumn = 1;
        private static readonly MethodTime DefaultTimeIncrement = MethodTime.FromMinutes(1);

        /// <summary>One row: its time, its channel (null in a plain time grid) and one step per value column.</summary>
        protected class Row
        {
            public MethodTime Time;
            public IChannelDescription Channel;
            public ISymbolStep[] Steps;
        }

        private readonly List<Row> m_Rows = new List<Row>();
        private readonly HashSet<Tuple<Row, int>> m_Errors = new HashSet<Tuple<Row, int>>();
        private IEditorComponent m_Component;
        private bool m_HasError;

        public event EventHandler<EventArgs> HasErrorChanged;
        public event EventHandler<GridCellValueChangedEventArgsCore> CellValueChanged;

        protected IEditorComponent Component
        {
            get { return m_Component; }
        }

        protected IList<Row> Rows
        {
            get { return m_Rows; }
        }

        /// <summary>Gets the first column that holds values.</summary>
        protected abstract int FirstValueColumn { get; }

        /// <summary>Gets the number of value columns.</summary>
        protected abstract int ValueColumnCount { get; }

        /// <summary>The symbol of a value column in a row; null when the row's channel has no such symbol.</summary>
        protected abstract ISymbol GetSymbol(Row row, int valueColumn);

        /// <summary>Writes the headers of the columns after the time column.</summary>
        protected abstract void FillHeaders();

        /// <summary>The text of a non-value, non-time column (the channel column).</summary>
        protected virtual string GetExtraText(Row row, int col)
        {
            return string.Empty;
        }

        /// <summary>Takes text typed into a non-value, non-time column; returns an error message or null.</summary>
        protected virtual string SetExtraText(Row row, int col, string text)
        {
            return null;
        }

        /// <summary>The channels of the rows; a single null for a plain time grid.</summary>
        protected abstract IEnumerable<IChannelDescription> RowChannels { get; }

        protected void InitCore(IEditorComponent component)
        {
            if (component == null)
                throw new ArgumentNullException("component");
            m_Component = component;
            ColCount = FirstValueColumn + ValueColumnCount - 1;
            this[0, TimeColumn].Text = "Time [min]";
            FillHeaders();
            ReadRows();
        }

        private IStage Stage
        {
            get { return m_Component.EditMethod.Stages.GetStage(SeparationMethodStage.TimeTable, true); }
        }

        /// <summary>Reads the rows from the time steps of the method's time table.</summary>
        private void ReadRows()
        {
            m_Rows.Clear();
            m_Errors.Clear();
            IStage stage = m_Component.EditMethod.Stages.GetStage(SeparationMethodStage.TimeTable);
            if (stage != null)
            {
                foreach (ITimeStep timeStep in stage.TimeSteps.OrderBy(t => t.Time))
                {
                    foreach (IChannelDescription channel in RowChannels)
                    {
                        var row = new Row { Time = timeStep.Time, Channel = channel, Steps = new ISymbolStep[ValueColumnCount] };
                        for (int i = 0; i < ValueColumnCount; i++)
                        {
                            ISymbol symbol = GetSymbol(row, i);
                            row.Steps[i] = symbol == null ? null : timeStep.SymbolSteps.FirstOrDefault(s => s.Symbol == symbol);
                            WatchConstraintError(row.Steps[i]);
                        }
                        if (row.Steps.Any(s => s != null))
                            m_Rows.Add(row);
                    }
                }
            }
            FillGrid();
            UpdateHasError();
        }

        /// <summary>Shows the values of all rows again.</summary>
        public void FillGrid()
        {
            RowCount = m_Rows.Count;
            for (int r = 0; r < m_Rows.Count; r++)
                FillRow(r + 1);
        }

        private void FillRow(int rowIndex)
        {
            Row row = m_Rows[rowIndex - 1];
            this[rowIndex, TimeColumn].Text = row.Time.Minutes.ToString("0.000", CultureInfo.CurrentCulture);
            for (int col = TimeColumn + 1; col < FirstValueColumn; col++)
                this[rowIndex, col].Text = GetExtraText(row, col);
            for (int i = 0; i < ValueColumnCount; i++)
                this[rowIndex, FirstValueColumn + i].Text = row.Steps[i] == null ? string.Empty : GridSteps.GetText(row.Steps[i]);
        }

        public bool HasError
        {
            get { return m_HasError; }
        }

        public bool DataValid
        {
            get { return !m_HasError; }
        }

        private void UpdateHasError()
        {
            m_Errors.RemoveWhere(e => !m_Rows.Contains(e.Item1));
            bool hasError = m_Errors.Count > 0 || m_Rows.Any(r => r.Steps.Any(HasConstraintError));
            if (hasError != m_HasError)
            {
                m_HasError = hasError;
                if (HasErrorChanged != null)
                    HasErrorChanged(this, EventArgs.Empty);
            }
        }

        private void SetCellError(Row row, int col, string error)
        {
            var key = Tuple.Create(row, col);
            if (error == null)
                m_Errors.Remove(key);
            else
                m_Errors.Add(key);
            UpdateHasError();
        }

        /// <summary>Gets whether the cell holds a value that was rejected or whose constraint failed.</summary>
        public bool HasCellError(int rowIndex, int colIndex)
        {
            if (rowIndex < 1 || rowIndex > m_Rows.Count)
                return false;
            Row row = m_Rows[rowIndex - 1];
            int valueColumn = colIndex - FirstValueColumn;
            return m_Errors.Contains(Tuple.Create(row, colIndex))
                || (valueColumn >= 0 && valueColumn < ValueColumnCount && HasConstraintError(row.Steps[valueColumn]));
        }

        private static bool HasConstraintError(ISymbolStep step)
        {
            IPropertyStep propertyStep = step as IPropertyStep;
            return propertyStep != null && propertyStep.SymbolValue.ConstraintError != null && propertyStep.SymbolValue.ConstraintError.HasError;
        }

        /// <summary>A constraint that a page checks on the step's value (e.g. against another cell) counts at once.</summary>
        private void WatchConstraintError(ISymbolStep step)
        {
            IPropertyStep propertyStep = step as IPropertyStep;
            if (propertyStep != null && propertyStep.SymbolValue.ConstraintError != null)
                propertyStep.SymbolValue.ConstraintError.ErrorChanged += (sender, e) => UpdateHasError();
        }

        protected override void OnSaveCellText(int rowIndex, int colIndex, string text)
        {
            if (rowIndex < 1 || rowIndex > m_Rows.Count)
                return;
            Row row = m_Rows[rowIndex - 1];
            string error;
            if (colIndex == TimeColumn)
                error = SetTime(row, text);
            else if (colIndex < FirstValueColumn)
                error = SetExtraText(row, colIndex, text);
            else
                error = SetValue(row, colIndex - FirstValueColumn, text);
            SetCellError(row, colIndex, error);
            if (error == null)
                FillRow(rowIndex);
            else
                this[rowIndex, colIndex].Text = text;
            if (CellValueChanged != null)
                CellValueChanged(this, new GridCellValueChangedEventArgsCore(rowIndex, colIndex));
        }

        private string SetTime(Row row, string text)
        {
            double minutes;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out minutes) || minutes < 0)
                return "The time must be a number of minutes, 0 or more.";
            MoveRow(row, MethodTime.FromMinutes(minutes), row.Channel);
            return null;
        }

        private string SetValue(Row row, int valueColumn, string text)
        {
            ISymbolStep step = row.Steps[valueColumn];
            if (step is ICommandStep || (step == null && GetSymbol(row, valueColumn) is ICommand))
            {
                // A command cell: any text runs the command at that time, an empty cell removes it.
                if (string.IsNullOrEmpty(text))
                {
                    if (step != null)
                        step.Remove();
                    row.Steps[valueColumn] = null;
                }
                else if (step == null)
                {
                    row.Steps[valueColumn] = CreateStep(row, valueColumn, row.Time);
                }
                return null;
            }
            if (step == null)
            {
                step = CreateStep(row, valueColumn, row.Time);
                if (step == null)
                    return "The channel has no such property.";
                row.Steps[valueColumn] = step;
            }
            return GridSteps.SetText(((IPropertyStep)step).SymbolValue, text);
        }

        /// <summary>Creates the step of a value column for a row at a time and puts it into the time table.</summary>
        private ISymbolStep CreateStep(Row row, int valueColumn, MethodTime time)
        {
            ISymbol symbol = GetSymbol(row, valueColumn);
            if (symbol == null)
                return null;
            ISymbolStep step = m_Component.CreateStep(symbol);
            Stage.TimeSteps.GetOrCreateTimeStep(time).SymbolSteps.Add(step);
            WatchConstraintError(step);
            return step;
        }

        /// <summary>Moves the steps of a row to another time and channel, keeping their values.</summary>
        protected void MoveRow(Row row, MethodTime time, IChannelDescription channel)
        {
            var oldRow = new Row { Time = row.Time, Channel = row.Channel, Steps = row.Steps };
            row.Time = time;
            row.Channel = channel;
            row.Steps = new ISymbolStep[ValueColumnCount];
            for (int i = 0; i < ValueColumnCount; i++)
            {
                ISymbolStep oldStep = oldRow.Steps[i];
                if (oldStep == null)
                    continue;
                row.Steps[i] = CreateStep(row, i, time);
                CopyValue(oldStep, row.Steps[i]);
                RemoveStep(oldStep);
            }
        }

        private static void CopyValue(ISymbolStep from, ISymbolStep to)
        {
            IPropertyStep fromProperty = from as IPropertyStep;
            IPropertyStep toProperty = to as IPropertyStep;
            if (fromProperty != null && toProperty != null)
                toProperty.SymbolValue.BindingValue = fromProperty.SymbolValue.BindingValue;
            ICommandStep fromCommand = from as ICommandStep;
            ICommandStep toCommand = to as ICommandStep;
            if (fromCommand != null && toCommand != null)
                toCommand.ParameterListExpression.Parse(fromCommand.ParameterListExpression.Format(false), false);
        }

        private static void RemoveStep(ISymbolStep step)
        {
            ITimeStep timeStep = step.TimeStep;
            step.Remove();
            if (timeStep != null && timeStep.SymbolSteps.Count == 0)
                timeStep.Remove();
        }

        /// <summary>Adds a row one minute after the last one (at 0 for the first), with the values of the last row.</summary>
        public void AddRow()
        {
            Row last = m_Rows.LastOrDefault();
            MethodTime time = last == null ? MethodTime.Zero : last.Time + DefaultTimeIncrement;
            InsertRow(m_Rows.Count, time, last);
        }

        private int SelectedRowIndex
        {
            get { return SelectedRows.Count == 1 ? SelectedRows[0] : -1; }
        }

        /// <summary>A row fits above the one selected row when the data is valid and a time lies between it and the row before.</summary>
        public bool CanInsertRowAtSelection
        {
            get
            {
                int selected = SelectedRowIndex;
                if (!DataValid || selected < 1 || selected > m_Rows.Count)
                    return false;
                MethodTime before = selected > 1 ? m_Rows[selected - 2].Time : MethodTime.Zero;
                return before < m_Rows[selected - 1].Time;
            }
        }

        /// <summary>Inserts a row above the selected row, halfway between its time and the time of the row before.</summary>
        public void InsertRowAtSelection()
        {
            if (!CanInsertRowAtSelection)
                return;
            int selected = SelectedRowIndex;
            Row template = m_Rows[selected - 1];
            MethodTime before = selected > 1 ? m_Rows[selected - 2].Time : MethodTime.Zero;
            InsertRow(selected - 1, MethodTime.FromMinutes((before.Minutes + template.Time.Minutes) / 2), template);
        }

        private void InsertRow(int index, MethodTime time, Row template)
        {
            IChannelDescription channel = template != null ? template.Channel : RowChannels.FirstOrDefault();
            var row = new Row { Time = time, Channel = channel, Steps = new ISymbolStep[ValueColumnCount] };
            for (int i = 0; i < ValueColumnCount; i++)
            {
                if (GetSymbol(row, i) is ICommand)
                    continue;
                row.Steps[i] = CreateStep(row, i, time);
                if (row.Steps[i] == null)
                    continue;
                if (template != null && template.Steps[i] != null)
                    CopyValue(template.Steps[i], row.Steps[i]);
                else
                    SetDefaultValue(row.Steps[i]);
            }
            m_Rows.Insert(index, row);
            InsertRows(index + 1, 1);
            FillGrid();
            ClearSelection();
            SelectRows(index + 1, index + 1, true);
        }

        private static void SetDefaultValue(ISymbolStep step)
        {
            IPropertyStep propertyStep = step as IPropertyStep;
            INumericProperty property = step.Symbol as INumericProperty;
            INumericSymbolValue value = propertyStep == null ? null : propertyStep.SymbolValue as INumericSymbolValue;
            if (property != null && value != null && !value.Value.HasValue)
                value.Value = GridSteps.GetDefaultValue(property);
        }

        public bool CanRemoveSelectedRows
        {
            get { return SelectedRows.Count > 0; }
        }

        /// <summary>Removes the selected rows and their steps.</summary>
        public void RemoveSelectedRows()
        {
            foreach (int rowIndex in SelectedRows.OrderByDescending(r => r))
                RemoveRowAt(rowIndex);
        }

        /// <summary>Removes one row (1-based), its steps and its cell errors.</summary>
        protected void RemoveRowAt(int rowIndex)
        {
            Row row = m_Rows[rowIndex - 1];
            foreach (ISymbolStep step in row.Steps.Where(s => s != null))
                RemoveStep(step);
            m_Rows.RemoveAt(rowIndex - 1);
            RemoveRows(rowIndex, rowIndex);
            FillGrid();
            UpdateHasError();
        }

        /// <summary>Sorts the rows by time (then by channel order).</summary>
        public void Sort()
        {
            List<IChannelDescription> channels = RowChannels.ToList();
            List<Row> sorted = m_Rows.OrderBy(r => r.Time).ThenBy(r => channels.IndexOf(r.Channel)).ToList();
            m_Rows.Clear();
            m_Rows.AddRange(sorted);
            ClearSelection();
            FillGrid();
        }
    }
}
