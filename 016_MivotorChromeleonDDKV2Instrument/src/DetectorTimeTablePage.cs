/*
 * Hosts a channel time grid with add, insert, remove and sort buttons and a title label, for
 * editing per-channel detector properties on an editor page. Setup has two stages: Init or a
 * constructor stores the detector and the edited columns, then IInitPage.Initialize, called each
 * time the page is shown, attaches the page and edit method, rebuilds the grid and recomputes the
 * page's enabled state. The page is enabled only when any enable controller allows it and the
 * detector is selected, and a change raises OnVisibilityChanged. Button states follow grid
 * selection, validation errors and page entry. Grid cell edits are passed on through
 * GridCellValueChanged wrapped in public event args.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Mivotor.Chromeleon.Help;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
   /// <summary>
   /// Container to edit different properties of detectors' channels.
   /// </summary>
   [Obsolete("This class is obsolete. Use Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.ChannelTimeGridComponent instead")]
   [Browsable(false)]
   public class DetectorTimeTablePage : UserControl, IInitPage
   {
      #region Constructors

      /// <summary>
      /// Designer constructor; Init must be called before Initialize, or Initialize throws
      /// InvalidOperationException.
      /// </summary>
      public DetectorTimeTablePage()
      {
         InitializeComponent();
      }

      public DetectorTimeTablePage(IDetector detector, IList<ChannelGridColumnInfo> propertyColumns)
      {
         InitializeComponent();
         // Passing false keeps every detector channel in the grid.
         Init(detector, propertyColumns, false);
      }

      public DetectorTimeTablePage(IDetector detector, IList<ChannelGridColumnInfo> propertyColumns, bool showRegularChannelsOnly)
      {
         InitializeComponent();
         Init(detector, propertyColumns, showRegularChannelsOnly);
      }

      #endregion


      #region Methods

      public void Init(IDetector detector, IList<ChannelGridColumnInfo> propertyColumns)
      {
         Init(detector, propertyColumns, false);
      }

      /// <summary>
      /// Only stores state; the grid is filled later by Initialize.
      /// </summary>
      public void Init(IDetector detector, IList<ChannelGridColumnInfo> propertiesToEdit, bool showRegularChannelsOnly)
      {
         if (detector == null)
         {
            throw new ArgumentNullException("detector");
         }
         if (propertiesToEdit == null)
         {
            throw new ArgumentNullException("propertiesToEdit");
         }

         Detector = detector;
         m_PropertiesToEdit = propertiesToEdit;
         ShowRegularChannelsOnly = showRegularChannelsOnly;
         // Resets the title to the default resource, which overwrites any TableTitle set before
         // Init.
         m_LabelTableTitle.Text = Properties.Resources.DetectorTimetableDefaultGridTitle;
      }

      /// <summary>
      /// Gets the number of rows in the grid.
      /// </summary>
      public int GridRowCount
      {
         get
         {
            return m_ChannelTimeGrid.RowCount;
         }
      }

      /// <summary>
      /// Retrieves value for a channel (row)
      /// </summary>
      public ChannelTimeGridRowValues? GetValues(int rowIndex)
      {
         // Returns the grid's nullable result unchanged.
         return m_ChannelTimeGrid.GetValues(rowIndex);
      }

      /// <summary>
      /// Retrieves values for all channels (rows)
      /// </summary>
      public IList<ChannelTimeGridRowValues> GetGridRowValues()
      {
         return m_ChannelTimeGrid.GetRowValues();
      }

      #endregion


      #region Properties, Events

      /// <summary>
      /// The detector, whose editors and properties are displayed in this container.
      /// </summary>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
      public IDetector Detector { get; private set; }

      /// <summary>
      /// The current edit page.
      /// </summary>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
      public IPage Page { get; private set; }

      /// <summary>
      /// Access to the edit method.
      /// </summary>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
      public IEditMethod EditMethod { get; private set; }

      /// <summary>
      /// Access to components which are per default enabled.
      /// </summary>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
      public IPageEnableController EnableController
      {
         get
         {
            return m_EnableController;
         }
         // The old controller's handler is removed before the new one is attached, so only the
         // current controller drives visibility.
         set
         {
            if (m_EnableController != null)
            {
               m_EnableController.EnabledChanged -= m_EnableController_EnabledChanged;
            }
            m_EnableController = value;
            if (m_EnableController != null)
            {
               m_EnableController.EnabledChanged += m_EnableController_EnabledChanged;
            }
            // UpdateVisibility reads and writes Page.Enabled, so it only runs once Initialize has
            // set Page.
            if (Page != null)
            {
               UpdateVisibility();
            }
         }
      }

      /// <summary>
      /// Gets or sets the grid's header text.
      /// </summary>
      [Browsable(true), Description("The title displayed above the time table grid")]
      public string TableTitle
      {
         get
         {
            return m_LabelTableTitle.Text;
         }
         set
         {
            m_LabelTableTitle.Text = value;
         }
      }

      /// <summary>
      /// Indicates whether only regular channels should be displayed. This needs an <see cref="ChannelProperty"/>,
      /// and is not useful for simple timetables.
      /// </summary>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
      public bool ShowRegularChannelsOnly { get; private set; }

      /// <summary>
      /// Indicates whether the grid shows a channel column.
      /// May be set to false if the detector has only one channel.
      /// </summary>
      [Browsable(true), Description("Indicates whether the grid shows a channel column. May be set to false if the detector has only one channel.")]
      public bool ShowChannelColumn
      {
         get
         {
            return m_ChannelTimeGrid.ShowChannelColumn;
         }
         set
         {
            m_ChannelTimeGrid.ShowChannelColumn = value;
         }
      }

      /// <summary>
      /// Triggered when the enabled state of the page changes.
      /// </summary>
      public event EventHandler<VisibilityChangedEventArgs> OnVisibilityChanged;

      /// <summary>
      /// To get notification for any updates done in detector grid.
      /// </summary>
      public event EventHandler<GridCellValueChangedEventArgs> GridCellValueChanged;

      #endregion


      #region IInitPage Members

      /// <summary>
      /// Initializes the page members. Call each time the page is shown.
      /// </summary>
      public void Initialize(IPage page, IEditMethod editMethod)
      {
         if (Detector == null)
         {
            throw new InvalidOperationException("page has no detector specified. Please use the constructor that takes a detector object");
         }

         // The page is expected to implement IPageHelpSupport, because the topic is assigned
         // without a null check.
         IPageHelpSupport helpPage = page as IPageHelpSupport;
         helpPage.TopicId = HelpTopicId.DetectorTimetableGridPage;

         // Detaches from the previous page so repeated Initialize calls do not stack PageEnter
         // handlers.
         if (Page != null)
         {
            Page.Component.PageEnterEvent -= Component_PageEnterEvent;
         }
         Page = page;
         EditMethod = editMethod;

         // Always removes the handler and re-adds it only in wizard mode, which leaves at most one
         // subscription; other modes do not follow selection changes.
         Detector.SelectedChanged -= m_Detector_SelectedChanged;
         if (EditMethod.Mode == EditMode.Wizard)
         {
            Detector.SelectedChanged += m_Detector_SelectedChanged;
         }

         Page.Component.PageEnterEvent += Component_PageEnterEvent;

         // Grid setup comes before the OnInitializePage hook, so overrides see a filled grid, and
         // visibility is computed last, once Page is set.
         InitTimeGrid();
         OnInitializePage();
         UpdateVisibility();
      }

      private void InitTimeGrid()
      {
         // Copies the detector's channels, so removing rows from this list does not change the
         // detector.
         m_Channels = new List<IChannelDescription>(Detector.Channels);

         // if requested remove not regular channels, to do so need specific property in the grid columns.
         bool restart = ShowRegularChannelsOnly;
         // Each removal breaks out of both loops and restarts the scan, because removing from the
         // list during foreach would invalidate the enumerator. Example: channels A, B, C and
         // columns X, Y where B has no Y child; B is removed, the scan restarts and A and C are
         // checked again. With no columns nothing is removed.
         while (restart)
         {
            restart = false;
            foreach (IChannelDescription channel in m_Channels)
            {
               foreach (ChannelGridColumnInfo columnInfo in m_PropertiesToEdit)
               {
                  if (channel.Symbol.Child(columnInfo.PropertyName) == null)
                  {
                     m_Channels.Remove(channel);
                     restart = true;
                     break;
                  }
               }
               if (restart == true)
               {
                  break;
               }
            }
         }
         m_ChannelTimeGrid.Init(Page.Component, m_Channels, m_PropertiesToEdit);

         // Removing before adding keeps exactly one handler per event when Initialize runs more
         // than once.
         m_ChannelTimeGrid.SelectionChanged -= ChannelTimeGrid_SelectionChanged;
         m_ChannelTimeGrid.HasErrorChanged -= ChannelTimeGrid_HasCellValidationErrorChanged;
         m_ChannelTimeGrid.CellValueChanged -= ChannelTimeGrid_CellValueChanged;
         m_ChannelTimeGrid.SelectionChanged += ChannelTimeGrid_SelectionChanged;
         m_ChannelTimeGrid.HasErrorChanged += ChannelTimeGrid_HasCellValidationErrorChanged;
         m_ChannelTimeGrid.CellValueChanged += ChannelTimeGrid_CellValueChanged;
      }

      /// <summary>
      /// Extension point called on every Initialize, after the grid is filled and before visibility
      /// is updated.
      /// </summary>
      protected virtual void OnInitializePage()
      {
      }

      private void Component_PageEnterEvent(object sender, PageEnterArgs e)
      {
         UpdateButtons();
      }

      private void m_EnableController_EnabledChanged(object sender, EventArgs e)
      {
         UpdateVisibility();
      }

      private void m_Detector_SelectedChanged(object sender, EventArgs e)
      {
         UpdateVisibility();
      }

      private void m_ButtonAdd_Click(object sender, EventArgs e)
      {
         m_ChannelTimeGrid.AddRow();
      }

      private void m_ButtonInsert_Click(object sender, EventArgs e)
      {
         m_ChannelTimeGrid.InsertRowAtSelection();
      }

      private void m_ButtonRemove_Click(object sender, EventArgs e)
      {
         // Removing rows changes the selection and row count, so the button states are refreshed
         // straight away.
         m_ChannelTimeGrid.RemoveSelectedRows();
         UpdateButtons();
      }

      private void m_ButtonSort_Click(object sender, EventArgs e)
      {
         m_ChannelTimeGrid.Sort();
      }

      private void ChannelTimeGrid_SelectionChanged(object sender, EventArgs e)
      {
         UpdateButtons();
      }

      private void ChannelTimeGrid_HasCellValidationErrorChanged(object sender, EventArgs e)
      {
         UpdateButtons();
      }

      private void ChannelTimeGrid_CellValueChanged(object sender, GridCellValueChangedEventArgs e)
      {
         // Forwards the grid's event with this page as sender.
         if (GridCellValueChanged != null)
         {
            GridCellValueChanged(this, e);
         }
      }

      protected override void OnLayout(LayoutEventArgs e)
      {
         base.OnLayout(e);

         // Right-aligns each button with a gap as wide as the hidden spacer label. Example: width
         // 500, button 80, spacer 10 gives Left 410.
         m_ButtonAdd.Left = this.Width - (m_ButtonAdd.Width + m_labGapDummy.Width);
         m_ButtonInsert.Left = this.Width - (m_ButtonInsert.Width + m_labGapDummy.Width);
         m_ButtonRemove.Left = this.Width - (m_ButtonRemove.Width + m_labGapDummy.Width);
         m_ButtonSort.Left = this.Width - (m_ButtonSort.Width + m_labGapDummy.Width);

         // The grid fills the space left of the Add button and down to the bottom, keeping a
         // spacer-sized gap on the right and at the bottom; with Add at 410, grid Left 10 and
         // spacer 10, the grid is 390 wide.
         System.Drawing.Size newSize = new System.Drawing.Size(m_ButtonAdd.Left - (m_ChannelTimeGrid.Left + m_labGapDummy.Width), this.Height - (m_ChannelTimeGrid.Top + m_labGapDummy.Height));
         m_ChannelTimeGrid.Size = newSize;
      }

      private void UpdateVisibility()
      {
         // The value before the update is kept so the event fires only on an actual change.
         bool originalValue = Page.Enabled;

         // A disabling controller overrides the detector's selection; without a controller only
         // Selected counts.
         if (m_EnableController != null && m_EnableController.Enabled == false)
         {
            Page.Enabled = false;
         }
         else
         {
            Page.Enabled = Detector.Selected;
         }

         if (originalValue != Page.Enabled && OnVisibilityChanged != null)
         {
            originalValue = Page.Enabled;
            OnVisibilityChanged(this, new VisibilityChangedEventArgs(originalValue));
         }
      }

      private void UpdateButtons()
      {
         m_ButtonRemove.Enabled = m_ChannelTimeGrid.CanRemoveSelectedRows;
         m_ButtonInsert.Enabled = m_ChannelTimeGrid.CanInsertRowAtSelection;
         m_ButtonAdd.Enabled = m_ChannelTimeGrid.IsDataValid;
         // Sorting is offered only with valid data and at least two rows.
         m_ButtonSort.Enabled = m_ChannelTimeGrid.IsDataValid && m_ChannelTimeGrid.RowCount > 1;
      }

      #endregion


      #region Component Designer generated code

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            // Detaches from the detector and the page, whose lifetimes are not bound to this
            // control.
            if (Detector != null)
            {
               Detector.SelectedChanged -= m_Detector_SelectedChanged;
            }
            if (Page != null)
            {
               Page.Component.PageEnterEvent -= Component_PageEnterEvent;
            }
         }
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DetectorTimeTablePage));
         m_ButtonSort = new System.Windows.Forms.Button();
         m_ButtonInsert = new System.Windows.Forms.Button();
         m_ButtonRemove = new System.Windows.Forms.Button();
         m_ButtonAdd = new System.Windows.Forms.Button();
         m_LabelTableTitle = new System.Windows.Forms.Label();
         m_labGapDummy = new System.Windows.Forms.Label();
         m_ChannelTimeGrid = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.ChannelTimeGridControl();
         this.SuspendLayout();
         // 
         // m_ButtonSort
         // 
         resources.ApplyResources(this.m_ButtonSort, "m_ButtonSort");
         this.m_ButtonSort.Name = "m_ButtonSort";
         this.m_ButtonSort.UseVisualStyleBackColor = true;
         this.m_ButtonSort.Click += new System.EventHandler(this.m_ButtonSort_Click);
         // 
         // m_ButtonInsert
         // 
         resources.ApplyResources(this.m_ButtonInsert, "m_ButtonInsert");
         this.m_ButtonInsert.Name = "m_ButtonInsert";
         this.m_ButtonInsert.UseVisualStyleBackColor = true;
         this.m_ButtonInsert.Click += new System.EventHandler(this.m_ButtonInsert_Click);
         // 
         // m_ButtonRemove
         // 
         resources.ApplyResources(this.m_ButtonRemove, "m_ButtonRemove");
         this.m_ButtonRemove.Name = "m_ButtonRemove";
         this.m_ButtonRemove.UseVisualStyleBackColor = true;
         this.m_ButtonRemove.Click += new System.EventHandler(this.m_ButtonRemove_Click);
         // 
         // m_ButtonAdd
         // 
         resources.ApplyResources(this.m_ButtonAdd, "m_ButtonAdd");
         this.m_ButtonAdd.Name = "m_ButtonAdd";
         this.m_ButtonAdd.UseVisualStyleBackColor = true;
         this.m_ButtonAdd.Click += new System.EventHandler(this.m_ButtonAdd_Click);
         // 
         // m_LabelTableTitle
         // 
         resources.ApplyResources(this.m_LabelTableTitle, "m_LabelTableTitle");
         this.m_LabelTableTitle.Name = "m_LabelTableTitle";
         // 
         // m_labGapDummy
         // 
         resources.ApplyResources(this.m_labGapDummy, "m_labGapDummy");
         this.m_labGapDummy.Name = "m_labGapDummy";
         // 
         // m_ChannelTimeGrid
         // 
         resources.ApplyResources(this.m_ChannelTimeGrid, "m_ChannelTimeGrid");
         this.m_ChannelTimeGrid.Name = "m_ChannelTimeGrid";
         // 
         // DetectorTimeTablePage
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.m_ChannelTimeGrid);
         this.Controls.Add(this.m_labGapDummy);
         this.Controls.Add(this.m_LabelTableTitle);
         this.Controls.Add(this.m_ButtonSort);
         this.Controls.Add(this.m_ButtonInsert);
         this.Controls.Add(this.m_ButtonRemove);
         this.Controls.Add(this.m_ButtonAdd);
         this.Name = "DetectorTimeTablePage";
         this.ResumeLayout(false);
         this.PerformLayout();

      }

      #endregion


      #region Members

      /// <summary>
      /// Column definitions from Init; in regular-only mode they also decide which channels are
      /// kept.
      /// </summary>
      private IList<ChannelGridColumnInfo> m_PropertiesToEdit;
      private IPageEnableController m_EnableController;
      private System.ComponentModel.IContainer components;
      private const int ChannelColumn = 2;
      /// <summary>
      /// Filtered copy of the detector's channels that was last passed to the grid.
      /// </summary>
      private IList<IChannelDescription> m_Channels;
      private System.Windows.Forms.Button m_ButtonSort;
      private System.Windows.Forms.Button m_ButtonInsert;
      private System.Windows.Forms.Button m_ButtonRemove;
      private System.Windows.Forms.Button m_ButtonAdd;
      private System.Windows.Forms.Label m_LabelTableTitle;
      /// <summary>
      /// Not shown as content; its width and height set the layout gaps in OnLayout.
      /// </summary>
      private System.Windows.Forms.Label m_labGapDummy;
      private ChannelTimeGridControl m_ChannelTimeGrid;

      #endregion
   }

   #region VisibilityChangedEventArgs class

   /// <summary>
   /// Represents the arguments to the OnVisibilityChanged event.
   /// </summary>
   public class VisibilityChangedEventArgs : EventArgs
   {
      #region Constructor

      /// <summary>
      /// Initializes a new instance of the VisibilityChangedEventArgs class.
      /// It takes the visibility value to be changed.
      /// </summary>
      public VisibilityChangedEventArgs(bool bVisible)
      {
         // Carries the page's new enabled state, not the control's Visible property.
         Visible = bVisible;
      }

      #endregion


      #region Properties

      /// <summary>
      /// Gets or sets the VisibilityChanged value.
      /// </summary>
      public bool Visible { get; set; }

      #endregion
   }

   #endregion


   /// <summary>
   /// Class defines the event args sent to any custom event consumers.
   /// </summary>
   public class GridCellValueChangedEventArgs : EventArgs
   {
      /// <summary>
      /// Wraps the grid's internal event args; the index properties read through to them.
      /// </summary>
      internal GridCellValueChangedEventArgs(Grid.GridCellValueChangedEventArgsCore wrappedArgs)
      {
         m_WrappedArgs = wrappedArgs;
      }

      public int ColumnIndex
      {
         get { return m_WrappedArgs.ColumnIndex; }
      }

      public int RowIndex
      {
         get { return m_WrappedArgs.RowIndex; }
      }

      private Grid.GridCellValueChangedEventArgsCore m_WrappedArgs;
   }
}
