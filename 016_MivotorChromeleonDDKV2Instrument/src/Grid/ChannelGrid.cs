/*
 * A Syncfusion grid for editing per-channel settings of an instrument method. Init collects the
 * channels and their editors, creating an editor when a row brings none, and finds the initial
 * property step for every channel and property column. It then writes the headers into row 0, and
 * FillGrid writes the cell texts and their enabled and read-only states from the editors and
 * steps. OnSaveCellText stores each edited text in the activation flag, an acquisition time or a
 * property step. It records any refusal in an error map keyed by grid cell, redraws and raises the
 * change events. HasError follows that map, and page validation fails while it is not empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Syncfusion.Windows.Forms.Grid;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
    /// <summary>
    /// One row per channel, with its name, whether it acquires data, its acquisition on and off times
    /// and one column per channel property, whose values are the property steps of the initial
    /// conditions.
    /// </summary>
    internal class ChannelGrid : GridControl
    {
        /// <summary>
        /// These are grid column indices. Row 0 holds the headers, so channel r is grid row r+1 and
        /// property column c is grid column 5+c.
        /// </summary>
        private const int NameColumn = 1;
        private const int AcquisitionColumn = 2;
        private const int AcquisitionOnColumn = 3;
        private const int AcquisitionOffColumn = 4;
        private const int FirstPropertyColumn = 5;

        private readonly List<IChannelDescription> m_Channels = new List<IChannelDescription>();
        private readonly List<IChannelEditor> m_Editors = new List<IChannelEditor>();
        private IList<ChannelGridColumnInfoCore> m_Columns = new List<ChannelGridColumnInfoCore>();
        /// <summary>
        /// m_Steps[r, c] is the step of channel r for property column c. It is null where the
        /// channel's symbol has no child of that name that is an IProperty, and such cells stay
        /// blank and read-only.
        /// </summary>
        private IPropertyStep[,] m_Steps = new IPropertyStep[0, 0];
        /// <summary>
        /// Keys are (grid row, grid column) pairs, not channel and property indices; values are the
        /// refusal messages shown at validation.
        /// </summary>
        private readonly Dictionary<Tuple<int, int>, string> m_Errors = new Dictionary<Tuple<int, int>, string>();
        private IEditorComponent m_Component;
        private bool m_AcquisitionOnEnabled = true;
        private bool m_AcquisitionTimesVisible = true;
        private bool m_HasError;

        public event EventHandler<GridCellValueChangedEventArgsCore> CellValueChanged;
        public event EventHandler<EventArgs> HasErrorChanged;
        public event EventHandler<ChannelGridPropertyChangedArgsCore> PropertyValueChanged;
        public event EventHandler<RequestPropertyDefaultValueArgsCore> RequestPropertyDefaultValue;

        public IList<IChannelDescription> Channels
        {
            get { return m_Channels; }
        }

        public IList<IChannelEditor> ChannelsEditors
        {
            get { return m_Editors; }
        }

        public bool HasError
        {
            get { return m_HasError; }
        }

        /// <summary>Gets or sets whether the acquisition on/off cells can be edited.</summary>
        public bool AcquisitionOnEnabled
        {
            get { return m_AcquisitionOnEnabled; }
            set { m_AcquisitionOnEnabled = value; FillGrid(); }
        }

        /// <summary>Gets or sets whether the acquisition on and off time columns are shown.</summary>
        public bool AcquisitionTimesVisible
        {
            get { return m_AcquisitionTimesVisible; }
            set
            {
                m_AcquisitionTimesVisible = value;
                // Columns 3 and 4 are hidden or shown together.
                HideCols.SetRange(AcquisitionOnColumn, AcquisitionOffColumn, !value);
            }
        }

        public void Init(IEditorComponent parentComponent, IList<IChannelDescription> channels, IList<ChannelGridColumnInfoCore> columnInfos)
        {
            if (channels == null)
                throw new ArgumentNullException("channels");
            // Wraps each channel in a row with no editor, so the other overload creates one for
            // every channel.
            Init(parentComponent, channels.Select(c => new ChannelGridRowInfoCore(c, null)), columnInfos);
        }

        public void Init(IEditorComponent parentComponent, IEnumerable<ChannelGridRowInfoCore> rowInfos, IList<ChannelGridColumnInfoCore> columnInfos)
        {
            if (parentComponent == null)
                throw new ArgumentNullException("parentComponent");
            if (rowInfos == null)
                throw new ArgumentNullException("rowInfos");
            if (columnInfos == null)
                throw new ArgumentNullException("columnInfos");

            List<ChannelGridRowInfoCore> rows = rowInfos.ToList();
            // On a second Init the old component is released first, so the grid is not validated
            // for two pages or twice for one.
            if (m_Component != null)
                m_Component.PageValidationEvent -= Component_PageValidationEvent;
            m_Component = parentComponent;
            m_Component.PageValidationEvent += Component_PageValidationEvent;
            m_Columns = columnInfos;
            m_Channels.Clear();
            m_Editors.Clear();
            m_Errors.Clear();
            // The step table is rebuilt with the new sizes; for example, 3 channels and 2 property
            // columns give a 3×2 table of nulls to fill.
            m_Steps = new IPropertyStep[rows.Count, m_Columns.Count];
            for (int r = 0; r < rows.Count; r++)
            {
                IChannelDescription channel = rows[r].ChannelDescription;
                IChannelEditor editor = rows[r].ChannelEditor ?? channel.CreateChannelEditor(parentComponent);
                m_Channels.Add(channel);
                m_Editors.Add(editor);
                // Steps come from the editor's own component when it has one, so they belong to
                // the same component as that channel's editor.
                IEditorComponent component = editor.Component ?? parentComponent;
                for (int c = 0; c < m_Columns.Count; c++)
                {
                    IProperty property = channel.Symbol.Child(m_Columns[c].PropertyName) as IProperty;
                    if (property != null)
                        m_Steps[r, c] = GridSteps.GetInitialStep(component, property);
                }
            }

            RowCount = rows.Count;
            // ColCount is the last column index: with 2 property columns it is 5+2-1=6, so
            // properties sit in columns 5 and 6.
            ColCount = FirstPropertyColumn + m_Columns.Count - 1;
            this[0, NameColumn].Text = "Channel";
            this[0, AcquisitionColumn].Text = "Acquisition";
            this[0, AcquisitionOnColumn].Text = "Acq. On [min]";
            this[0, AcquisitionOffColumn].Text = "Acq. Off [min]";
            for (int c = 0; c < m_Columns.Count; c++)
            {
                this[0, FirstPropertyColumn + c].Text = m_Columns[c].GetHeader(m_Channels);
            }
            // Assigning the stored flag again applies it to the hidden-column range of the newly
            // sized grid.
            AcquisitionTimesVisible = m_AcquisitionTimesVisible;
            FillGrid();
            UpdateHasError();
        }

        /// <summary>Shows the values of all channels again.</summary>
        public void FillGrid()
        {
            for (int r = 0; r < m_Channels.Count; r++)
            {
                int row = r + 1;
                IChannelEditor editor = m_Editors[r];
                this[row, NameColumn].Text = m_Channels[r].Name;
                this[row, NameColumn].ReadOnly = true;
                this[row, AcquisitionColumn].Text = editor.Activated ? "On" : "Off";
                this[row, AcquisitionColumn].Enabled = m_AcquisitionOnEnabled;
                this[row, AcquisitionOnColumn].Text = FormatTime(editor.AcquisitionOnEditor);
                // Times can be edited only while acquisition editing is allowed and the channel is
                // switched on.
                this[row, AcquisitionOnColumn].Enabled = m_AcquisitionOnEnabled && editor.Activated;
                this[row, AcquisitionOffColumn].Text = FormatTime(editor.AcquisitionOffEditor);
                this[row, AcquisitionOffColumn].Enabled = m_AcquisitionOnEnabled && editor.Activated;
                for (int c = 0; c < m_Columns.Count; c++)
                {
                    IPropertyStep step = m_Steps[r, c];
                    // A cell with a recorded error keeps the text the user typed instead of the
                    // step's value, so the refused input stays visible for correction.
                    if (!m_Errors.ContainsKey(Tuple.Create(row, FirstPropertyColumn + c)))
                        this[row, FirstPropertyColumn + c].Text = step == null ? string.Empty : GridSteps.GetText(step);
                    // Cells without a step are read-only, so only existing properties can be typed
                    // into.
                    this[row, FirstPropertyColumn + c].ReadOnly = step == null;
                }
            }
        }

        private static string FormatTime(IAcquisitionStepEditor editor)
        {
            // Gives an empty cell when the channel has no such editor or the editor has no time
            // value.
            return editor == null || editor.AcquisitionTimeValue == null ? string.Empty : editor.AcquisitionTimeValue.BindingValue;
        }

        public void SetPropertyColumnVisible(string propertyName, bool isVisible)
        {
            for (int c = 0; c < m_Columns.Count; c++)
            {
                if (m_Columns[c].PropertyName == propertyName)
                    HideCols[FirstPropertyColumn + c] = !isVisible;
            }
        }

        public void SetChannelRowVisibility(IChannelDescription channelDescription, bool isVisible)
        {
            int index = m_Channels.IndexOf(channelDescription);
            // Rows are hidden by setting their height to zero, and a channel that is not in the
            // grid is ignored.
            if (index >= 0)
                RowHeights[index + 1] = isVisible ? DefaultRowHeight : 0;
        }

        private int ColumnOf(string propertyName)
        {
            for (int c = 0; c < m_Columns.Count; c++)
            {
                if (m_Columns[c].PropertyName == propertyName)
                    return c;
            }
            return -1;
        }

        /// <summary>Gets the value step of a property of a channel; null when the grid has no such column or the channel no such property.</summary>
        public ISymbolValue GetSymbolValue(string propertyName, int channelIndex)
        {
            // channelIndex is zero-based over the channels, not a grid row number.
            if (channelIndex < 0 || channelIndex >= m_Channels.Count)
                throw new ArgumentOutOfRangeException("channelIndex");
            int c = ColumnOf(propertyName);
            IPropertyStep step = c < 0 ? null : m_Steps[channelIndex, c];
            return step == null ? null : step.SymbolValue;
        }

        public double? GetValue(string propertyName, int channelIndex)
        {
            INumericSymbolValue value = GetSymbolValue(propertyName, channelIndex) as INumericSymbolValue;
            return value == null ? null : value.Value;
        }

        /// <summary>
        /// Sets every property to its default value (which a RequestPropertyDefaultValue handler may
        /// change, or cancel) and the acquisition times to theirs.
        /// </summary>
        public void ApplyDefaultValues()
        {
            for (int r = 0; r < m_Channels.Count; r++)
            {
                for (int c = 0; c < m_Columns.Count; c++)
                {
                    IPropertyStep step = m_Steps[r, c];
                    INumericProperty property = step == null ? null : step.Symbol as INumericProperty;
                    INumericSymbolValue value = step == null ? null : step.SymbolValue as INumericSymbolValue;
                    if (property == null || value == null)
                        continue;
                    // The args carry the computed default and the zero-based channel index. A
                    // handler may replace NumericDefaultValue or set Cancel to keep the current
                    // value.
                    var args = new RequestPropertyDefaultValueArgsCore(property, GridSteps.GetDefaultValue(property), r);
                    if (RequestPropertyDefaultValue != null)
                        RequestPropertyDefaultValue(this, args);
                    if (!args.Cancel)
                        value.Value = args.NumericDefaultValue;
                    // The cell's error is cleared even when the default was cancelled, so after
                    // FillGrid the cell shows the step's value again.
                    m_Errors.Remove(Tuple.Create(r + 1, FirstPropertyColumn + c));
                }
                // Channels whose editor has no acquisition time editors are skipped for the time
                // defaults.
                if (m_Editors[r].AcquisitionOnEditor != null)
                    m_Editors[r].AcquisitionOnEditor.SetDefault();
                if (m_Editors[r].AcquisitionOffEditor != null)
                    m_Editors[r].AcquisitionOffEditor.SetDefault();
            }
            FillGrid();
            UpdateHasError();
        }

        protected override void OnSaveCellText(int rowIndex, int colIndex, string text)
        {
            // The header row and any rows past the last channel are ignored.
            if (rowIndex < 1 || rowIndex > m_Channels.Count)
                return;
            int r = rowIndex - 1;
            IChannelEditor editor = m_Editors[r];
            string error = null;
            if (colIndex == AcquisitionColumn)
            {
                // Accepts On or Off in any letter case, or 1 and 0. For example, "ON" switches the
                // channel on, while "yes" records an error and leaves Activated unchanged.
                if (string.Equals(text, "On", StringComparison.OrdinalIgnoreCase) || text == "1")
                    editor.Activated = true;
                else if (string.Equals(text, "Off", StringComparison.OrdinalIgnoreCase) || text == "0")
                    editor.Activated = false;
                else
                    error = "Enter On or Off.";
            }
            else if (colIndex == AcquisitionOnColumn || colIndex == AcquisitionOffColumn)
            {
                IAcquisitionStepEditor stepEditor = colIndex == AcquisitionOnColumn ? editor.AcquisitionOnEditor : editor.AcquisitionOffEditor;
                // The string returned by SetText is treated as the error message, and null means
                // the text was accepted.
                error = GridSteps.SetText(stepEditor.AcquisitionTimeValue, text);
            }
            else if (colIndex >= FirstPropertyColumn && m_Steps[r, colIndex - FirstPropertyColumn] != null)
            {
                error = GridSteps.SetText(m_Steps[r, colIndex - FirstPropertyColumn].SymbolValue, text);
            }
            else
            {
                // The name column and cells without a step end here, with no change to the errors
                // and no events.
                return;
            }

            var key = Tuple.Create(rowIndex, colIndex);
            if (error == null)
                m_Errors.Remove(key);
            else
                m_Errors[key] = error;
            // The text is written back before FillGrid, which replaces it with the stored value
            // unless the cell now has an error.
            this[rowIndex, colIndex].Text = text;
            FillGrid();
            UpdateHasError();

            if (CellValueChanged != null)
                CellValueChanged(this, new GridCellValueChangedEventArgsCore(rowIndex, colIndex));
            // PropertyValueChanged is raised only for property columns, with the column's property
            // name and the zero-based channel index.
            if (colIndex >= FirstPropertyColumn && PropertyValueChanged != null)
                PropertyValueChanged(this, new ChannelGridPropertyChangedArgsCore(m_Columns[colIndex - FirstPropertyColumn].PropertyName, r));
        }

        /// <summary>A cell that kept a text its value refused fails the page.</summary>
        private void Component_PageValidationEvent(object sender, PageValidationArgs e)
        {
            // Only the first message in the map's enumeration order is reported, even when several
            // cells are in error.
            if (m_Errors.Count > 0)
                e.Fail(m_Errors.Values.First());
        }

        private void UpdateHasError()
        {
            bool hasError = m_Errors.Count > 0;
            // HasErrorChanged is raised only when the error map changes between empty and
            // non-empty, not on every edit.
            if (hasError != m_HasError)
            {
                m_HasError = hasError;
                if (HasErrorChanged != null)
                    HasErrorChanged(this, EventArgs.Empty);
            }
        }
    }
}
