using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    /// <summary>
    /// Represents a time grid, a table for viewing and editing numeric system property values as time courses.
    /// </summary>
    public class TimeGridControl : UserControl
    {
        #region Fields
        /// <summary>
        /// Stays null until Init. Every public member goes through Grid and throws before then.
        /// </summary>
        private TimeGrid m_Grid;
        /// <summary>
        /// Tells Dispose whether grid handlers may have been attached.
        /// </summary>
        private bool m_IsGridInitialized;
        private IContainer components;
        #endregion Fields

        #region Constructors
        public TimeGridControl()
            : base()
        {
            InitializeComponent();
        }
        #endregion Constructors

        #region Control Overrides
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (DesignMode)
            {
                // The grid is created only by Init at run time, so the designer shows a hint
                // instead.
                DesignModeHelper.ShowDesignModeHint(this, "Call Init() to specify the properties to edit.");
            }
        }
        #endregion Control Overrides
        #region Methods
        /// <summary>
        /// Initializes the <see cref="TimeGridControl" />.
        /// </summary>
        /// <param name="parentComponent">The holder of the symbols which the edited data values are part of.</param>
        /// <param name="columnInfo">The information about columns to define by importing specified <see cref="IProperty" /> objects.</param>
        public void Init(IEditorComponent parentComponent, IEnumerable<TimeGridColumnInfo> columnInfo)
        {
            // Only the first call creates the grid and subscribes to its events. Later calls
            // reinitialise the existing grid, so each handler is attached once.
            if (m_Grid == null)
            {
                InitGridControl();
                // Grid.Init runs before AttachGrid, following AttachGrid's rule that the grid must
                // be fully initialised first.
                Grid.Init(parentComponent, TimeGridColumnInfo.GetWrappedInfos(columnInfo));
                AttachGrid();
            }
            else
            {
                Grid.Init(parentComponent, TimeGridColumnInfo.GetWrappedInfos(columnInfo));
            }
        }

        /// <summary>
        /// Initializes the grid control.
        /// </summary>
        /// <param name="parentComponent">The holder of the symbols which the edited data values are part of.</param>
        /// <param name="properties">The <see cref="IProperty" /> objects containing the data values that should be displayed.</param>
        public void Init(IEditorComponent parentComponent, IEnumerable<IProperty> properties)
        {
            // Like the other overload, only the first call creates the grid and attaches handlers.
            bool isFirstInit = m_Grid == null;
            if (isFirstInit)
                InitGridControl();
            Grid.Init(parentComponent, properties);
            if (isFirstInit)
                AttachGrid();
        }

        /// <summary>
        /// Adds a row at the end of the grid and creates a step at the respective time.
        /// </summary>
        public void AddRow()
        {
            Grid.AddRow();
        }

        /// <summary>
        /// Gets a value indicating whether a row can be inserted above the selected row.
        /// </summary>
        /// <value>
        /// <c>true</c> if a row can be inserted; otherwise, <c>false</c>.
        /// </value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool CanInsertRowAtSelection
        {
            get { return Grid.CanInsertRowAtSelection; }
        }

        /// <summary>
        /// Gets a value indicating whether any row can be deleted by selecting the cell and hitting the "Delete" key.
        /// </summary>
        /// <value>
        /// <c>true</c> if any row can be deleted; otherwise, <c>false</c>.
        /// </value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool CanRemoveSelectedRows
        {
            get { return Grid.CanRemoveSelectedRows; }
        }

        /// <summary>
        /// Inserts a row above the selected row.
        /// </summary>
        public void InsertRowAtSelection()
        {
            Grid.InsertRowAtSelection();
        }

        /// <summary>
        /// Removes all selected rows.
        /// </summary>
        public void RemoveSelectedRows()
        {
            Grid.RemoveSelectedRows();
        }

        /// <summary>
        /// Sorts the data rows based on the time values.
        /// </summary>
        public void Sort()
        {
            Grid.Sort();
        }

        /// <summary>
        /// Gets a value indicating whether all data cells are valid.
        /// </summary>
        /// <value>
        /// <c>true</c> if all data values are valid; otherwise, <c>false</c>.
        /// </value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool DataValid
        {
            get { return Grid.DataValid; }
        }

        /// <summary>
        /// Initiates redraw for all existing grid cells.
        /// </summary>
        public void FillGrid()
        {
            Grid.FillGrid();
        }

        /// <summary>
        /// Gets a value indicating whether at least one data cell has a value outside its definition constraints.
        /// </summary>
        /// <value>
        /// <c>true</c> if at least one data value is outside the definition constraints; otherwise, <c>false</c>.
        /// </value>
        public bool HasError
        {
            get { return Grid.HasError; }
        }
        #endregion Methods

        #region Events
        /// <summary>
        /// Occurs when selected cells are changed.
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Occurs when <see cref="HasError"/> changes.
        /// </summary>
        public event EventHandler HasErrorChanged;
        #endregion Events

        #region Properties
        private TimeGrid Grid
        {
            get
            {
                // m_Grid is checked directly here and in DetachGrid, since going through Grid
                // would throw.
                if (m_Grid == null)
                    throw new InvalidOperationException("Grid control is not initialized yet. " +
                        "Call Init method before accessing any grid function");
                return m_Grid;
            }
        }
        #endregion Properties
        #region Private Methods
        private void InitGridControl()
        {
            m_Grid = new TimeGrid();
            ((System.ComponentModel.ISupportInitialize)(m_Grid)).BeginInit();
            // The grid's BeginInit/EndInit and this layout suspension defer layout until all
            // settings are applied.
            SuspendLayout();

            m_Grid.BorderStyle = BorderStyle.FixedSingle; 
            m_Grid.Text = "TimeGrid";
            m_Grid.ThemesEnabled = true;
            m_Grid.TabIndex = 0;
            m_Grid.AllowSelection = Syncfusion.Windows.Forms.Grid.GridSelectionFlags.Row | Syncfusion.Windows.Forms.Grid.GridSelectionFlags.AlphaBlend;
            m_Grid.NumberedColHeaders = false;
            m_Grid.DefaultColWidth = 90;
            // Row 0 holds the column headers in the Syncfusion grid.
            m_Grid.RowHeightEntries[0].Height = 21;
            m_Grid.Dock = DockStyle.Fill;
            m_Grid.Location = new System.Drawing.Point(0, 0);
            // With DockStyle.Fill, this size only applies until the first layout.
            m_Grid.Size = new System.Drawing.Size(392, 337);
            Controls.Add(this.m_Grid);

            ((System.ComponentModel.ISupportInitialize)(m_Grid)).EndInit();
            ResumeLayout();

            // Set only after the grid is added to Controls, so Dispose detaches only from a grid
            // that exists.
            m_IsGridInitialized = true;
        }

        /// <remarks>
        /// Call this method after <see cref="m_Grid"/> is completely initialized.
        /// </remarks>
        private void AttachGrid()
        {
            Grid.SelectionChanged += WrappedGrid_SelectionChanged;
            Grid.HasErrorChanged += WrappedGrid_HasErrorChanged;
        }

        /// <remarks>
        /// Call this method before disposing <see cref="m_Grid"/>.
        /// </remarks>
        private void DetachGrid()
        {
            if (m_Grid != null)
            {
                Grid.SelectionChanged -= WrappedGrid_SelectionChanged;
                Grid.HasErrorChanged -= WrappedGrid_HasErrorChanged;
            }
        }

        private void WrappedGrid_SelectionChanged(object sender, Syncfusion.Windows.Forms.Grid.GridSelectionChangedEventArgs e)
        {
            if (SelectionChanged != null)
            {
                // Re-raised with this control as sender and empty arguments. Subscribers never see
                // the inner grid or its selection details.
                SelectionChanged(this, EventArgs.Empty);
            }
        }

        private void WrappedGrid_HasErrorChanged(object sender, EventArgs e)
        {
            if (HasErrorChanged != null)
            {
                HasErrorChanged(this, EventArgs.Empty);
            }
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TimeGridControl));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "TimeGridControl";
            this.ResumeLayout(false);
        }
        #endregion Private Methods

        #region Protected Methods
        /// <summary>
        /// Handlers are detached before base.Dispose disposes the child controls, grid included.
        /// This follows DetachGrid's rule.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (m_IsGridInitialized)
                {
                    DetachGrid();
                }
            }
            base.Dispose(disposing);
        }
        #endregion Protected Methods
    }
}
