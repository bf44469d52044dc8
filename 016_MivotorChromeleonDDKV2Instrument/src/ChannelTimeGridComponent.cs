using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    /// <summary>
    /// <p>This control extends <see cref="ChannelTimeGridControl">ChannelTimeGridControl</see>
    /// by a grid toolbar. The grid toolbar offers the following functionality:<br />
    /// <ul>
    /// <li>adding a new value set to the table</li>
    /// <li>inserting a value set at the beginning of the grid or after the grid table's selection</li>
    /// <li>sorting the grid ascending according to the event time</li>
    /// <li>removing the selected value sets</li>
    /// </ul></p>
    /// 
    /// <p>In contrast to the <see cref="ChannelTimeGridControl">ChannelTimeGridControl</see> the
    /// <see cref="ChannelTimeGridComponent">ChannelTimeGridComponent</see> is not a custom control, but a user control,
    /// which can be instantiated and modified directly in the designer.</p>
    /// </summary>
    /// <seealso cref="IEditorComponent" />
    /// <seealso cref="ChannelTimeGridControl" />
    public partial class ChannelTimeGridComponent : UserControl
    {
        /// <summary>
        /// Creates a ChannelTimeGridComponent. Initialize it with <see cref="Init"/>
        /// and add it to your window.
        /// </summary>
        public ChannelTimeGridComponent()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes the ChannelTimeGridComponent.
        /// </summary>
        /// <param name="parentComponent">This component delivers the enumeration values of the editor.</param>
        /// <param name="channels">This list defines the channels, the edited commands are addressed to.
        /// The channels are interpreted as a sequence of channels. Ramps, which transgress adjacent channels,
        /// may be the result.</param>
        /// <param name="propertyColumns">Only the value set fields defined in this list are displayed.
        /// At least one value column needs to be defined.</param>
        public void Init(IEditorComponent parentComponent, IList<IChannelDescription> channels,
                         IList<ChannelGridColumnInfo> propertyColumns)
        {
            if (parentComponent == null) throw new ArgumentNullException(nameof(parentComponent));
            if (channels == null) throw new ArgumentNullException(nameof(channels));
            if (propertyColumns == null) throw new ArgumentNullException(nameof(propertyColumns));

            // The grid is set up before the handlers are attached, so its own start-up changes do
            // not reach this component's handlers or re-raised events.
            m_ChannelTimeGrid.Init(parentComponent, channels, propertyColumns);
            // Button states are not set here, so they stay as the designer left them until the
            // page is entered or the grid's selection or validity changes.
            parentComponent.PageEnterEvent += Component_PageEnterEvent;
            m_ChannelTimeGrid.SelectionChanged += ChannelTimeGrid_SelectionChanged;
            m_ChannelTimeGrid.HasErrorChanged += ChannelTimeGrid_HasCellValidationErrorChanged;
            m_ChannelTimeGrid.CellValueChanged += ChannelTimeGrid_CellValueChanged;
            m_ChannelTimeGrid.RowsRemoved += ChannelTimeGrid_RowsRemoved;
        }

        #region Public Members

        /// <summary>
        /// Determines whether the grid displays the channel column or not.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowChannelColumn
        {
            get { return m_ChannelTimeGrid.ShowChannelColumn; }
            set { m_ChannelTimeGrid.ShowChannelColumn = value; }
        }

        /// <summary>
        /// Occurs when row(s) are removed from the grid.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event EventHandler<ChannelGridRowsRemovedArgs> GridRowsRemoved;

        /// <summary>
        /// Occurs when an individual grid cell's value changes.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event EventHandler<GridCellValueChangedEventArgs> GridCellValueChanged;
        
        /// <summary>
        /// Get the number of rows in the grid
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int GridRowCount
        {
            get { return m_ChannelTimeGrid.RowCount; }
        }

        /// <summary>
        /// Extracts the channel and value set in the specified grid row value set.
        /// </summary>
        /// <param name="rowIndex">The row index of the grid row value set that's channel and value should be extracted.</param>
        /// <returns>Returns the channel and value set in the specified grid row value set;
        /// returns null, if rowIndex is not an allowed index to the grid row value set list.</returns>
        public Nullable<ChannelTimeGridRowValues> GetValues(int rowIndex)
        {
            return m_ChannelTimeGrid.GetValues(rowIndex);
        }

        /// <summary>
        /// Extracts the channels and the values of all rows and returns them as a list.
        /// </summary>
        /// <returns>Returns the channels and the values as a list.</returns>
        public IList<ChannelTimeGridRowValues> GetGridRowValues()
        {
            return m_ChannelTimeGrid.GetRowValues();
        }


        /// <summary>
        /// Determines whether the component removes steps in the grid when their corresponding
        /// channel has been deactivated.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool RemoveStepsOnChannelDeactivation
        {
            get { return m_ChannelTimeGrid.RemoveStepsOnChannelDeactivation; }
            set { m_ChannelTimeGrid.RemoveStepsOnChannelDeactivation = value; }
        }

        #endregion

        #region Events

        private void Component_PageEnterEvent(object sender, PageEnterArgs e)
        {
            this.UpdateButtons();
        }

        private void ButtonAdd_Click(object sender, EventArgs e)
        {
            // The buttons are not refreshed here; only the grid's selection and error events, a
            // page enter or a removal refresh them.
            m_ChannelTimeGrid.AddRow();
        }

        private void ButtonInsert_Click(object sender, EventArgs e)
        {
            m_ChannelTimeGrid.InsertRowAtSelection();
        }

        private void ButtonRemove_Click(object sender, EventArgs e)
        {
            // UpdateButtons must run after the removal so it reads the new row count and
            // selection; with one row left, Sort becomes disabled.
            m_ChannelTimeGrid.RemoveSelectedRows();
            this.UpdateButtons();
        }

        private void ButtonSort_Click(object sender, EventArgs e)
        {
            m_ChannelTimeGrid.Sort();
        }

        private void ChannelTimeGrid_SelectionChanged(object sender, EventArgs e)
        {
            this.UpdateButtons();
        }

        private void ChannelTimeGrid_HasCellValidationErrorChanged(object sender, EventArgs e)
        {
            this.UpdateButtons();
        }

        private void ChannelTimeGrid_CellValueChanged(object sender, GridCellValueChangedEventArgs e)
        {
            // The event is raised again with this component as sender, so subscribers never see
            // the inner grid.
            if (GridCellValueChanged!=null) {
                GridCellValueChanged(this, e);
            }
        }

        private void ChannelTimeGrid_RowsRemoved(object sender, ChannelGridRowsRemovedArgs e)
        {
            if (GridRowsRemoved!=null) {
                GridRowsRemoved(this, e);
            }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            // The base layout runs first, so the positions set below override any anchoring it
            // applied.
            base.OnLayout(e);
            // Each button is right-aligned, leaving a gap of m_GapDummy's width to the right edge.
            // With Width 400, a button width of 75 and a gap of 8, Left is 317.
            m_ButtonAdd.Left = Width - (m_ButtonAdd.Width + m_GapDummy.Width);
            m_ButtonInsert.Left = Width - (m_ButtonInsert.Width + m_GapDummy.Width);
            m_ButtonRemove.Left = Width - (m_ButtonRemove.Width + m_GapDummy.Width);
            m_ButtonSort.Left = Width - (m_ButtonSort.Width + m_GapDummy.Width);
            // The grid's right edge follows only the Add button, so the buttons are assumed to
            // share its width. Continuing the example with the grid at Left 0, the width is 317 -
            // 8 = 309.
            Size newGridSize = new Size(m_ButtonAdd.Left - (m_ChannelTimeGrid.Left + m_GapDummy.Width),
                                        Height - (m_ChannelTimeGrid.Top + m_GapDummy.Height));
            m_ChannelTimeGrid.Size = newGridSize;
        }

        #endregion

        #region Private Members

        private void UpdateButtons()
        {
            // Remove and Insert follow the grid's own rules for the current selection.
            m_ButtonRemove.Enabled = m_ChannelTimeGrid.CanRemoveSelectedRows;
            m_ButtonInsert.Enabled = m_ChannelTimeGrid.CanInsertRowAtSelection;
            // Add is disabled while any cell holds a validation error.
            m_ButtonAdd.Enabled = m_ChannelTimeGrid.IsDataValid;
            // Sorting needs valid data and at least two rows.
            m_ButtonSort.Enabled = m_ChannelTimeGrid.IsDataValid && m_ChannelTimeGrid.RowCount > 1;
        }
        
        #endregion
    }
}
