/*
 * A WinForms user control that creates a ChannelTimeGrid on the first Init call and then passes
 * row queries and edits through to it, re-raising the grid's events with itself as sender. Every
 * member that goes through the private Grid property throws InvalidOperationException until one of
 * the Init overloads has run. The first Init builds and docks the grid, applies the stored
 * channel-column and step-removal settings, fits the header row and subscribes to the grid's
 * events. Later Init calls reuse the same grid and only refit column widths. ShowChannelColumn and
 * RemoveStepsOnChannelDeactivation may be set before Init; their field values are pushed to the
 * grid once it exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;

using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;
using Mivotor.Chromeleon.DDK.V2.Symbols;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    /// <summary>
    /// Public read-only view over an internal row record; each property reads through to the
    /// wrapped value.
    /// </summary>
    public struct ChannelTimeGridRowValues
    {
        private ChannelTimeGridRowValuesCore m_WrappedValues;

        /// <summary>
        /// Chaining to the parameterless struct constructor assigns all fields first, which the C#
        /// definite assignment rules for struct constructors require.
        /// </summary>
        internal ChannelTimeGridRowValues(ChannelTimeGridRowValuesCore wrappedValues)
            : this()
        {
            m_WrappedValues = wrappedValues;
        }

        public bool IsValid
        {
            get { return m_WrappedValues.IsValid; }
        }

        public IChannelDescription Channel
        {
            get { return m_WrappedValues.Channel; }
        }

        public ICollection<ISymbolValue> Values
        {
            get { return m_WrappedValues.Values; }
        }

        public MethodTime Time
        {
            get { return m_WrappedValues.Time; }
        }

        /// <summary>
        /// Wraps each core value in input order; an empty input gives an empty list.
        /// </summary>
        internal static IList<ChannelTimeGridRowValues> UnwrapRowValues(IEnumerable<ChannelTimeGridRowValuesCore> coreValues)
        {
            return new List<ChannelTimeGridRowValues>(
                System.Linq.Enumerable.Select(coreValues, (ChannelTimeGridRowValuesCore coreValue) => { return new ChannelTimeGridRowValues(coreValue); })
                );
        }
    }

    public class ChannelTimeGridControl : UserControl
    {
        /// <summary>
        /// Index of the grid column that ShowChannelColumn hides or shows.
        /// </summary>
        private const int ChannelColumn = 2;

        private ChannelTimeGrid m_Grid;
        /// <summary>
        /// Set to true in InitGridControl when the grid is created and never reset. The property
        /// setters and Dispose check it before touching the grid.
        /// </summary>
        private bool m_IsGridInitialized;

        #region Init functions

        public ChannelTimeGridControl()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // In the designer no Init call happens, so no grid exists and a hint is drawn instead.
            if (this.DesignMode)
            {
                DesignModeHelper.ShowDesignModeHint(this, "Call Init() to specify the channels and properties to show");
            }
        }

        /// <summary>
        /// First call: create the grid, initialise it, then fit widths and heights to the header
        /// row with NoShrinkSize, so cells only grow to fit the headers. Events are attached only
        /// here. A later call reuses the grid, refits widths only and does not attach the handlers
        /// again, so each grid event reaches the control once.
        /// </summary>
        public void Init(IEditorComponent parentComponent, IList<IChannelDescription> channels, IList<string> propertyNames)
        {
            if (m_Grid == null)
            {
                InitGridControl();

                this.m_Grid.Init(parentComponent, channels, propertyNames);

                m_Grid.ColWidths.ResizeToFit(GridRangeInfo.Row(0), GridResizeToFitOptions.NoShrinkSize);
                m_Grid.RowHeights.ResizeToFit(GridRangeInfo.Row(0), GridResizeToFitOptions.NoShrinkSize);

                AttachGrid();
            }
            else
            {
                this.m_Grid.Init(parentComponent, channels, propertyNames);
                m_Grid.ColWidths.ResizeToFit(GridRangeInfo.Row(0), GridResizeToFitOptions.NoShrinkSize);
            }
        }

        /// <summary>
        /// Same flow as the property-name overload. The cast makes the call pick the
        /// GetWrappedInfos overload that takes wrappers, which unwraps the descriptors before they
        /// reach the grid.
        /// </summary>
        public void Init(IEditorComponent parentComponent, IList<IChannelDescription> channels, IList<ChannelGridColumnInfo> columnInfos)
        {
            if (m_Grid == null)
            {
                InitGridControl();

                this.m_Grid.Init(parentComponent, channels, ChannelGridColumnInfo.GetWrappedInfos((IEnumerable<ChannelGridColumnInfo>)columnInfos));

                m_Grid.ColWidths.ResizeToFit(GridRangeInfo.Row(0), GridResizeToFitOptions.NoShrinkSize);
                m_Grid.RowHeights.ResizeToFit(GridRangeInfo.Row(0), GridResizeToFitOptions.NoShrinkSize);

                AttachGrid();
            }
            else
            {
                this.m_Grid.Init(parentComponent, channels, ChannelGridColumnInfo.GetWrappedInfos((IEnumerable<ChannelGridColumnInfo>)columnInfos));
                m_Grid.ColWidths.ResizeToFit(GridRangeInfo.Row(0), GridResizeToFitOptions.NoShrinkSize);
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Unlike the properties below, this one never throws before Init; it can be checked first.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsGridInitialized
        {
            get { return m_IsGridInitialized; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasError
        {
            get { return this.Grid.HasError; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDataValid
        {
            get { return this.Grid.DataValid; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int RowCount
        {
            get { return this.Grid.RowCount; }
        }

        /// <summary>
        /// Defaults to true. The setter does nothing when the value is unchanged. Before the grid
        /// exists, only the field is stored and InitGridControl applies it later.
        /// </summary>
        [Browsable(true), Description("Indicates whether the grid has a channel column. May be set to false if the detector has only one channel.")]
        public bool ShowChannelColumn
        {
            get { return m_ShowChannelColumn; }
            set
            {
                if (m_ShowChannelColumn != value)
                {
                    m_ShowChannelColumn = value;
                    if (m_IsGridInitialized)
                    {
                        UpdateShowChannelColumn();
                    }
                }
            }
        }
        private bool m_ShowChannelColumn = true;

        #endregion

        #region Public functions

        /// <summary>
        /// Returns null when the grid yields no values for the row; otherwise the core values are
        /// wrapped.
        /// </summary>
        public ChannelTimeGridRowValues? GetValues(int rowIndex)
        {
            ChannelTimeGridRowValuesCore? coreValues = this.Grid.GetValues(rowIndex);

            if (coreValues.HasValue)
                return new ChannelTimeGridRowValues(coreValues.Value);

            return null;
        }

        public IList<ChannelTimeGridRowValues> GetRowValues()
        {
            return ChannelTimeGridRowValues.UnwrapRowValues(this.Grid.GetRowValues());
        }

        public void AddRow()
        {
            this.Grid.AddRow();
        }

        public void InsertRowAtSelection()
        {
            this.Grid.InsertRowAtSelection();
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]

        public bool CanInsertRowAtSelection
        {
            get { return this.Grid.CanInsertRowAtSelection; }
        }


        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CanRemoveSelectedRows
        {
            get { return this.Grid.CanRemoveSelectedRows; }
        }

        public void RemoveSelectedRows()
        {
            this.Grid.RemoveSelectedRows();
        }

        public void Sort()
        {
            this.Grid.Sort();
        }

        /// <summary>
        /// Pass-through; the returned count comes from the grid unchanged.
        /// </summary>
        public int RemoveScriptStepsForDeactivatedChannel(string channelName)
        {
            return this.Grid.RemoveScriptStepsForDeactivatedChannel(channelName);
        }

        #endregion

        #region RemoveStepsOnChannelDeactivation

        /// <summary>
        /// Indicates whether script steps are automatically removed if a channel gets deactivated (default: true)
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool RemoveStepsOnChannelDeactivation
        {
            get { return m_RemoveStepsOnChannelDeactivation; }
            // Unlike ShowChannelColumn, every assignment is pushed to an existing grid, even when
            // the value is unchanged.
            set
            {
                this.m_RemoveStepsOnChannelDeactivation = value;

                if (this.m_IsGridInitialized)
                {
                    UpdateRemoveStepsOnChannelDeactivation();
                }
            }
        }

        private bool m_RemoveStepsOnChannelDeactivation = true;

        #endregion

        #region Events

        /// <summary>
        /// All four events are raised only after AttachGrid has subscribed the handlers below,
        /// which happens on the first Init.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event EventHandler<ChannelGridRowsRemovedArgs> RowsRemoved;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event EventHandler<GridCellValueChangedEventArgs> CellValueChanged;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event EventHandler<EventArgs> HasErrorChanged;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event EventHandler<EventArgs> SelectionChanged;

        /// <summary>
        /// A fresh ChannelGridRowsRemovedArgs is raised, so the removed range from the grid's
        /// arguments is not passed on.
        /// </summary>
        private void Grid_RowsRemoved(object sender, GridRangeRemovedEventArgs e)
        {
            if (RowsRemoved != null)
                RowsRemoved(this, new ChannelGridRowsRemovedArgs());
        }

        /// <summary>
        /// The internal arguments are wrapped in the public event argument type before raising.
        /// </summary>
        private void Grid_CellValueChanged(object sender, GridCellValueChangedEventArgsCore e)
        {
            if (CellValueChanged != null)
                CellValueChanged(this, new GridCellValueChangedEventArgs(e));
        }

        private void Grid_SelectionChanged(object sender, EventArgs e)
        {
            if (SelectionChanged != null)
                SelectionChanged(this, EventArgs.Empty);
        }

        private void Grid_HasErrorChanged(object sender, EventArgs e)
        {
            if (HasErrorChanged != null)
                HasErrorChanged(this, EventArgs.Empty);
        }

        #endregion

        #region Private helper functions

        /// <summary>
        /// Single guard for all grid access: throws until m_Grid has been created by an Init
        /// overload.
        /// </summary>
        private ChannelTimeGrid Grid
        {
            get
            {
                if (m_Grid == null)
                    throw new InvalidOperationException("Grid is not initialized yet. Call one of Init methods before accessing any grid function");

                return m_Grid;
            }
        }

        /// <summary>
        /// Layout is suspended while the grid is configured and added, then resumed once. The flag
        /// is set before the two Update calls so that they see a created grid. Those calls run
        /// before the caller's Init fills the grid.
        /// </summary>
        private void InitGridControl()
        {
            SuspendLayout();

            m_Grid = new ChannelTimeGrid();
            m_Grid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            m_Grid.Text = "ChannelTimeGrid";
            m_Grid.ThemesEnabled = true;
            m_Grid.TabIndex = 0;
            // Only whole rows can be selected, drawn with an alpha-blended highlight.
            m_Grid.AllowSelection = GridSelectionFlags.Row | GridSelectionFlags.AlphaBlend;
            m_Grid.NumberedColHeaders = false;
            // With DockStyle.Fill the grid follows the control's client area, so the size below is
            // only an initial value.
            m_Grid.Dock = System.Windows.Forms.DockStyle.Fill;
            m_Grid.Location = new System.Drawing.Point(0, 0);
            m_Grid.Size = new System.Drawing.Size(428, 333);

            m_IsGridInitialized = true;

            Controls.Add(m_Grid);
            ResumeLayout();

            UpdateShowChannelColumn();
            UpdateRemoveStepsOnChannelDeactivation();
        }

        /// <summary>
        /// The column is only touched when ColCount exceeds ChannelColumn; otherwise nothing is
        /// hidden.
        /// </summary>
        private void UpdateShowChannelColumn()
        {
            if (this.Grid.ColCount > ChannelColumn)
            {
                // SetRange takes a hide flag, so the show setting is negated.
                this.Grid.HideCols.SetRange(ChannelColumn, ChannelColumn, !m_ShowChannelColumn);
            }
        }

        private void UpdateRemoveStepsOnChannelDeactivation()
        {
            this.Grid.RemoveStepsOnChannelDeactivation = this.m_RemoveStepsOnChannelDeactivation;
        }

        private void AttachGrid()
        {
            m_Grid.RowsRemoved += new GridRangeRemovedEventHandler(Grid_RowsRemoved);
            m_Grid.CellValueChanged +=new EventHandler<GridCellValueChangedEventArgsCore>(Grid_CellValueChanged);
            m_Grid.SelectionChanged += new GridSelectionChangedEventHandler(Grid_SelectionChanged);
            m_Grid.HasErrorChanged += new EventHandler<EventArgs>(Grid_HasErrorChanged);
        }

        /// <summary>
        /// Removal with new delegate instances works because delegates compare equal when target
        /// and method match.
        /// </summary>
        private void DetachGrid()
        {
            if (m_Grid != null)
            {
                m_Grid.RowsRemoved -= new GridRangeRemovedEventHandler(Grid_RowsRemoved);
                m_Grid.CellValueChanged -= new EventHandler<GridCellValueChangedEventArgsCore>(Grid_CellValueChanged);
                m_Grid.SelectionChanged -= new GridSelectionChangedEventHandler(Grid_SelectionChanged);
                m_Grid.HasErrorChanged -= new EventHandler<EventArgs>(Grid_HasErrorChanged);
            }
        }

        #endregion

        #region Dispose

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup only runs when disposing is true. The grid sits in Controls, so
            // base.Dispose disposes it with the other child controls after its handlers are
            // detached.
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

        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChannelTimeGridControl));
            this.SuspendLayout();
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            // 
            // ChannelTimeGridControl
            // 
            this.Name = "ChannelTimeGridControl";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
