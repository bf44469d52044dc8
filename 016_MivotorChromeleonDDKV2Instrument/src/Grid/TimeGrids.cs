/*
 * Two concrete time tables build on TimeTableGrid by supplying its column layout, row channels and
 * symbol lookup. TimeGrid puts value columns right after the time column and yields a single null
 * channel, so each time step gives at most one row, whose cells are the steps of fixed properties
 * or commands. ChannelTimeGrid adds a channel column, yields one row per channel per time step,
 * and finds each cell's symbol as a named child of the row's channel symbol. Init must run first:
 * it stores the columns (and channels) and then calls InitCore, which sizes the grid, writes
 * headers and reads rows through these overrides. ChannelTimeGrid also hooks the parent
 * component's page-enter event once, to drop the rows of channels the method has not activated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
    /// <summary>A time table of properties and commands of one component: time, then one column per symbol.</summary>
    internal class TimeGrid : TimeTableGrid
    {
        private List<TimeGridColumnInfoCore> m_Columns = new List<TimeGridColumnInfoCore>();

        public void Init(IEditorComponent parentComponent, IEnumerable<TimeGridColumnInfoCore> columnInfos)
        {
            if (columnInfos == null)
                throw new ArgumentNullException("columnInfos");
            // The columns are stored before InitCore because ValueColumnCount and FillHeaders read
            // them while the grid is sized and labelled.
            m_Columns = columnInfos.ToList();
            InitCore(parentComponent);
        }

        public void Init(IEditorComponent parentComponent, IEnumerable<IProperty> properties)
        {
            if (properties == null)
                throw new ArgumentNullException("properties");
            // Property columns get a null display name, so their header falls back to the symbol's
            // name.
            Init(parentComponent, properties.Select(p => new TimeGridColumnInfoCore(p, null)));
        }

        protected override int FirstValueColumn
        {
            get { return TimeColumn + 1; }
        }

        protected override int ValueColumnCount
        {
            get { return m_Columns.Count; }
        }

        protected override IEnumerable<IChannelDescription> RowChannels
        {
            // A single null channel makes ReadRows build one row per time step, with Row.Channel
            // left null.
            get { yield return null; }
        }

        protected override ISymbol GetSymbol(Row row, int valueColumn)
        {
            // valueColumn counts from 0 among value columns; index 0 is grid column 2 here, since
            // the time is column 1.
            return m_Columns[valueColumn].Symbol;
        }

        protected override void FillHeaders()
        {
            for (int i = 0; i < m_Columns.Count; i++)
                this[0, FirstValueColumn + i].Text = m_Columns[i].Header;
        }
    }

    /// <summary>
    /// A time table of channel properties: time, channel, then one column per property; a row sets the
    /// properties of its channel at its time.
    /// </summary>
    internal class ChannelTimeGrid : TimeTableGrid
    {
        /// <summary>
        /// Column 2, so value columns start at column 3.
        /// </summary>
        private const int ChannelColumn = TimeColumn + 1;
        private List<IChannelDescription> m_Channels = new List<IChannelDescription>();
        private IList<ChannelGridColumnInfoCore> m_Columns = new List<ChannelGridColumnInfoCore>();
        /// <summary>
        /// Keeps a repeated Init from subscribing the page-enter handler a second time.
        /// </summary>
        private bool m_PageEnterAttached;

        public ChannelTimeGrid()
        {
            RemoveStepsOnChannelDeactivation = true;
            // Time, channel and at least one value column, so the channel column can be hidden before Init.
            ColCount = FirstValueColumn;
        }

        /// <summary>Gets or sets whether the rows of a channel that is not activated are removed when the page is entered.</summary>
        public bool RemoveStepsOnChannelDeactivation { get; set; }

        public void Init(IEditorComponent parentComponent, IList<IChannelDescription> channels, IList<string> propertyNames)
        {
            if (propertyNames == null)
                throw new ArgumentNullException("propertyNames");
            Init(parentComponent, channels, ChannelGridColumnInfo.GetWrappedInfos(propertyNames));
        }

        public void Init(IEditorComponent parentComponent, IList<IChannelDescription> channels, IList<ChannelGridColumnInfoCore> columnInfos)
        {
            if (channels == null)
                throw new ArgumentNullException("channels");
            if (columnInfos == null)
                throw new ArgumentNullException("columnInfos");
            // The channels are copied, so later changes to the caller's list do not alter the
            // rows' channel order.
            m_Channels = channels.ToList();
            m_Columns = columnInfos;
            InitCore(parentComponent);
            if (!m_PageEnterAttached)
            {
                parentComponent.PageEnterEvent += Component_PageEnterEvent;
                m_PageEnterAttached = true;
            }
        }

        protected override int FirstValueColumn
        {
            get { return ChannelColumn + 1; }
        }

        protected override int ValueColumnCount
        {
            get { return m_Columns.Count; }
        }

        protected override IEnumerable<IChannelDescription> RowChannels
        {
            get { return m_Channels; }
        }

        protected override ISymbol GetSymbol(Row row, int valueColumn)
        {
            // The cell's symbol is the child of the row channel's symbol named by the column; when
            // it is null the cell stays empty and typing into it reports that the channel has no
            // such property.
            return row.Channel == null ? null : row.Channel.Symbol.Child(m_Columns[valueColumn].PropertyName);
        }

        protected override void FillHeaders()
        {
            this[0, ChannelColumn].Text = "Channel";
            for (int i = 0; i < m_Columns.Count; i++)
            {
                // Each header takes its unit from the first channel that has the property.
                this[0, FirstValueColumn + i].Text = m_Columns[i].GetHeader(m_Channels);
            }
        }

        protected override string GetExtraText(Row row, int col)
        {
            return row.Channel == null ? string.Empty : row.Channel.Name;
        }

        protected override string SetExtraText(Row row, int col, string text)
        {
            // Names match without regard to case; MoveRow then recreates the row's steps under the
            // new channel's symbols at the same time and removes the old steps.
            IChannelDescription channel = m_Channels.FirstOrDefault(c => string.Equals(c.Name, text, StringComparison.OrdinalIgnoreCase));
            if (channel == null)
                return "Unknown channel: " + text;
            MoveRow(row, row.Time, channel);
            return null;
        }

        /// <summary>Gets the values of a row (0-based, as in GetRowValues); null when there is no such row.</summary>
        public ChannelTimeGridRowValuesCore? GetValues(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= Rows.Count)
                return null;
            Row row = Rows[rowIndex];
            // HasCellError takes 1-based grid rows, hence rowIndex + 1; columns 1 to ColCount
            // cover the time, channel and value cells.
            bool isValid = Enumerable.Range(1, ColCount).All(c => !HasCellError(rowIndex + 1, c));
            // Only property steps are collected, so command steps and empty cells are left out and
            // Values can hold fewer entries than there are columns.
            var values = row.Steps.OfType<IPropertyStep>().Select(s => s.SymbolValue).ToList();
            return new ChannelTimeGridRowValuesCore(isValid, row.Channel, values, row.Time);
        }

        public IEnumerable<ChannelTimeGridRowValuesCore> GetRowValues()
        {
            // Every index from 0 to Rows.Count - 1 is in range, so GetValues always has a value
            // here.
            return Enumerable.Range(0, Rows.Count).Select(r => GetValues(r).Value).ToList();
        }

        /// <summary>Removes the rows, and their steps, of the channel of that name; returns how many.</summary>
        public int RemoveScriptStepsForDeactivatedChannel(string channelName)
        {
            int removed = 0;
            // Runs from the last row upward because RemoveRowAt shifts the rows after it; r is
            // 1-based, as RemoveRowAt expects.
            for (int r = Rows.Count; r >= 1; r--)
            {
                IChannelDescription channel = Rows[r - 1].Channel;
                // Here names are compared exactly, unlike the case-insensitive match in
                // SetExtraText.
                if (channel != null && channel.Name == channelName)
                {
                    RemoveRowAt(r);
                    removed++;
                }
            }
            return removed;
        }

        private void Component_PageEnterEvent(object sender, PageEnterArgs e)
        {
            if (!RemoveStepsOnChannelDeactivation)
                return;
            // When Queries is null, no rows are removed.
            IMethodQueries queries = Component.EditMethod.Queries;
            foreach (IChannelDescription channel in m_Channels)
            {
                if (queries != null && !queries.IsChannelActivated(channel.Symbol))
                    RemoveScriptStepsForDeactivatedChannel(channel.Name);
            }
        }
    }
}
