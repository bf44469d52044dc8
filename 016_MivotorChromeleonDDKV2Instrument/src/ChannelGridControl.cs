namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
	using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;

  using System.ComponentModel;
	using System.Windows.Forms;

  using Syncfusion.Windows.Forms.Grid;

  using Symbols = Mivotor.Chromeleon.DDK.V2.Symbols;

  using InstrumentMethodEditor;
  using InstrumentMethodEditor.Components.Grid;


  /// <summary>
  /// Custom control which shows the specifed channels as rows and the channel properties as columns in a grid.
  /// </summary>
  public class ChannelGridControl : UserControl
  {
    #region private fields

    private ChannelGrid m_Grid;
    bool m_IsGridInitialized;
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Both flags default to true and can be set before Init.
    /// </summary>
    bool m_AcquisitionOnEnabled = true;
    bool m_AcquisitionTimesVisible = true;

    #endregion

    #region constructor

    /// <summary>
    /// Constructor
    /// </summary>
    public ChannelGridControl()
    {
      InitializeComponent();
    }

    #endregion

    #region protected overrides

    /// <summary>
    /// Raises the <see cref="UserControl.Load"/> event
    /// </summary>
    /// 
    /// <param name="e">
    /// An <see cref="EventArgs"/> that contains the event data
    /// </param>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // In the designer no Init ever runs, so no grid exists and a hint is shown in its place.
      if (this.DesignMode)
      {
        DesignModeHelper.ShowDesignModeHint(this, "Call Init() to specify the channels and properties to show");
      }
    }

    #endregion

    #region public methods

    /// <summary>
    /// Specifies the channels to show (one row per channel) and the properties to show (as columns).
    /// </summary>
    /// 
    /// <param name="parentComponent">
    /// The edtior component
    /// </param>
    /// 
    /// <param name="channels">
    /// List of channels to show as rows
    /// </param>
    /// 
    /// <param name="propertyNames">
    /// List of property names to show as columns.
    /// </param>
    public void Init(IEditorComponent parentComponent, IList<IChannelDescription> channels, IList<string> propertyNames)
    {
      // First call initializes underlying grid
      if (m_Grid == null)
      {
        // The grid is created on the first Init only. Later calls reuse it and skip AttachGrid, so
        // the forwarding handlers are never attached twice.
        InitGridControl();
        m_Grid.Init(parentComponent, channels, ChannelGridColumnInfo.GetWrappedInfos(propertyNames));
        // Fits column widths to the header row, headers included, so every column title is
        // readable after the columns are rebuilt.
        m_Grid.ColWidths.ResizeToFit(GridRangeInfo.Row(0), GridResizeToFitOptions.IncludeHeaders);
        // Handlers are attached after the grid's first Init, so anything the grid raises during
        // that first call is not forwarded to this control's events.
        AttachGrid();        
      }
      else
      {
        m_Grid.Init(parentComponent, channels, ChannelGridColumnInfo.GetWrappedInfos(propertyNames));
        m_Grid.ColWidths.ResizeToFit(GridRangeInfo.Row(0), GridResizeToFitOptions.IncludeHeaders);
      }
    }

    /// <summary>
    /// Specifies an explicit list of column infos.
    /// </summary>
    /// 
    /// <param name="parentComponent">
    /// The edtior component
    /// </param>
    /// 
    /// <param name="channels">
    /// List of channels to show as rows
    /// </param>
    /// 
    /// <param name="columnInfos">
    /// List of columns to show
    /// </param>
    public void Init(IEditorComponent parentComponent, IList<IChannelDescription> channels, IList<ChannelGridColumnInfo> columnInfos)
    {
      // First call initializes underlying grid
      if (m_Grid == null)
      {
        InitGridControl();
        m_Grid.Init(parentComponent, channels, ChannelGridColumnInfo.GetWrappedInfos(columnInfos));
        m_Grid.ColWidths.ResizeToFit(GridRangeInfo.Row(0), GridResizeToFitOptions.IncludeHeaders);
        AttachGrid();
      }
      else
      {
        m_Grid.Init(parentComponent, channels, ChannelGridColumnInfo.GetWrappedInfos(columnInfos));
        m_Grid.ColWidths.ResizeToFit(GridRangeInfo.Row(0), GridResizeToFitOptions.IncludeHeaders);
      }
    }

    /// <summary>
    /// Specifies an explicit list of row and column infos.
    /// </summary>
    /// 
    /// <param name="parentComponent">
    /// The edtior component
    /// </param>
    /// 
    /// <param name="rowInfos">
    /// Row information. The row order is preserved, thus it is possible to for instance sort by channel type, etc.
    /// </param>
    /// 
    /// <param name="columnInfos">
    /// Column information
    /// </param>
    /// 
    /// <exception cref="ArgumentNullException">
    /// <paramref name="rowInfos"/> is null and/or<paramref name="columnInfos"/> is null
    /// </exception>
    /// 
    /// <exception cref="ArgumentException">
    /// <paramref name="rowInfos"/> contains an invalid item
    /// </exception>
    public void Init(IEditorComponent parentComponent, IEnumerable<ChannelGridRowInfo> rowInfos, IEnumerable<ChannelGridColumnInfo> columnInfos)
    {
      // Only this overload checks its arguments itself; the other two pass them straight to the
      // grid.
      if (parentComponent == null)
        throw new ArgumentNullException("parentComponent");
      if (rowInfos == null)
        throw new ArgumentNullException("rowInfos");
      // Every row info is checked before the grid is touched, so an invalid item leaves an
      // initialized grid unchanged.
      if (rowInfos.Any(ri => !ri.IsValid))
        throw new ArgumentException("Contains an invalid row info", "rowInfos");
      if (columnInfos == null)
        throw new ArgumentNullException("columnInfos");

      // Select is lazy: the row infos are only wrapped when the grid enumerates them, which means
      // rowInfos is enumerated a second time.
      IEnumerable<ChannelGridRowInfoCore> wrappedRowInfos = rowInfos.Select(ri => ri.GetWrappedInfo());

      // First call initializes underlying grid
      if (m_Grid == null)
      {
        InitGridControl();
        m_Grid.Init(parentComponent, wrappedRowInfos, ChannelGridColumnInfo.GetWrappedInfos(columnInfos));
        m_Grid.ColWidths.ResizeToFit(GridRangeInfo.Row(0), GridResizeToFitOptions.IncludeHeaders);
        AttachGrid();
      }
      else
      {
        m_Grid.Init(parentComponent, wrappedRowInfos, ChannelGridColumnInfo.GetWrappedInfos(columnInfos));
        m_Grid.ColWidths.ResizeToFit(GridRangeInfo.Row(0), GridResizeToFitOptions.IncludeHeaders);
      }
    }

    /// <summary>
    /// Specifies whether a property column shall be visible or not
    /// </summary>
    /// 
    /// <param name="propertyName">
    /// The property name
    /// </param>
    /// <param name="isVisible">
    /// Whether the column shqll be visible
    /// </param>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Checked explicitly, but introduces another static analysis diagnostic")]
    public void SetPropertyColumnVisible(string propertyName, bool isVisible)
    {
      // Before Init this call does nothing, and the requested visibility is not stored, so it must
      // be repeated after Init.
      if (m_Grid != null)
      {
        UpdateColumnVisibility(propertyName, isVisible);
      }
    }


    /// <summary>
    /// Whether to show or hide the result row for the specified channel
    /// </summary>
    /// 
    /// <param name="channelDescription">
    /// description of the channel
    /// </param>
    /// <param name="isVisible">
    /// whether the row shall be visible or not
    /// </param>
    public void SetChannelRowVisible(IChannelDescription channelDescription, bool isVisible)
    {
      // Before Init this call does nothing, and the requested visibility is not stored.
      if (m_Grid != null)
      {
        UpdateChannelRowVisibility(channelDescription, isVisible);
      }
    }

    /// <summary>
    /// Gets or sets whether acquisitions times shall be visible. Initial value is true.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
    public bool AcquisitionTimesVisible
    {
      get { return m_AcquisitionTimesVisible; }
      set
      {
        // The value is stored even before Init; InitGridControl copies it into the grid when the
        // grid is created.
        m_AcquisitionTimesVisible = value;
        if (m_Grid != null)
        {
          UpdateAcquisitionTimesVisible();
        }
      }
    }

    private void UpdateColumnVisibility(string propertyName, bool isVisible)
    {
      m_Grid.SetPropertyColumnVisible(propertyName, isVisible);
      // Showing or hiding a column changes the header row, so the widths are refitted afterwards.
      m_Grid.ColWidths.ResizeToFit(GridRangeInfo.Row(0), GridResizeToFitOptions.IncludeHeaders);
    }

    private void UpdateChannelRowVisibility(IChannelDescription channelDescription, bool isVisible)
    {
      m_Grid.SetChannelRowVisibility(channelDescription, isVisible);
    }

    private void UpdateAcquisitionTimesVisible()
    {
      m_Grid.AcquisitionTimesVisible = m_AcquisitionTimesVisible;
      // Widths are refitted only when the acquisition time columns become visible, since they need
      // room; hiding them leaves the other widths as they are.
      if (m_Grid.AcquisitionTimesVisible)
        m_Grid.ColWidths.ResizeToFit(GridRangeInfo.Row(0), GridResizeToFitOptions.IncludeHeaders);
    }

    /// <summary>
    /// Gets or sets whether a cell which contains a On____ property shall be disabled. Initial value is true.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
    public bool AcquisitionOnEnabled
    {
      get { return m_AcquisitionOnEnabled; }
      set
      {
        // The value is stored even before Init; InitGridControl copies it into the grid when the
        // grid is created.
        m_AcquisitionOnEnabled = value;
        if (m_Grid != null)
        {
          UpdateAcquisitionOnEnabled();
        }
      }
    }

    private void UpdateAcquisitionOnEnabled()
    {
      m_Grid.AcquisitionOnEnabled = m_AcquisitionOnEnabled;
    }

    #endregion

    #region public properties

    /// <summary>
    /// Gets the channels which are being shown by this control
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public IList<IChannelDescription> Channels
    {
      get { return Grid.Channels; }
    }

    /// <summary>
    /// Gets the channel editors of the channels which are being shown by this control
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public IList<IChannelEditor> ChannelsEditors
    {
      get { return Grid.ChannelsEditors; }
    }

    #endregion

    #region public methods

    /// <summary>
    /// Gets the value of the specified property at the specified index
    /// </summary>
    /// 
    /// <param name="propertyName">
    /// The property name
    /// </param>
    /// 
    /// <param name="channelIndex">
    /// index of the channel
    /// </param>
    /// 
    /// <returns></returns>
    public double? GetValue(string propertyName, int channelIndex)
    {
      // No argument checks happen here; the grid alone decides how a bad name or index is handled.
      return this.Grid.GetValue(propertyName, channelIndex);
    }

    /// <summary>
    /// Gets the symbol value of the specified property at the specified index
    /// </summary>
    /// 
    /// <param name="propertyName">
    /// The property name
    /// </param>
    /// 
    /// <param name="channelIndex">
    /// index of the channel
    /// </param>
    /// 
    /// <returns></returns>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "No property name argument check required. Getter returns null on invalid names")]
    public Symbols.ISymbolValue GetSymbolValue(string propertyName, int channelIndex)
    {
      // The index must lie in the range from 0 to Channels.Count - 1. With no channels, every
      // index is rejected.
      if (channelIndex < 0 || channelIndex >= m_Grid.Channels.Count)
        throw new ArgumentOutOfRangeException("channelIndex");
      // Both null and "" are rejected here, before the grid is asked for the symbol value.
      if (String.IsNullOrEmpty(propertyName))
        throw new ArgumentException("Must not be null or empty", "propertyName");

      return this.Grid.GetSymbolValue(propertyName, channelIndex);
    }

    /// <summary>
    /// Resets all property values to the default value
    /// </summary>
    public void ApplyDefaultValues()
    {
      this.Grid.ApplyDefaultValues();
    }

    #endregion

    #region public events

    /// <summary>
    /// Raised when the value of a grid cell has changed
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public event EventHandler<GridCellValueChangedEventArgs> CellValueChanged;

    /// <summary>
    /// Raised when the value of a grid property column has changed
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public event EventHandler<ChannelGridPropertyChangedArgs> PropertyValueChanged;

    /// <summary>
    /// Raised when the result state changed for one or more channelsS
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public event EventHandler<EventArgs> HasErrorChanged;

    /// <summary>
    /// Raised when the default value for a property is required
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public event EventHandler<RequestPropertyDefaultValueArgs> RequestPropertyDefaultValue;

    /// <summary>
    /// Fills the grid with the results of the validation and searches for ambiguous symbols.
    /// </summary>
    public void FillGrid()
    {
      this.Grid.FillGrid();
    }

    private ChannelGrid Grid
    {
      get
      {
        // Channels, ChannelsEditors, GetValue, ApplyDefaultValues and FillGrid all go through this
        // property, so each of them throws until one of the Init methods has run.
        if (m_Grid == null)
          throw new InvalidOperationException("Grid is not initialized yet. Call one of Init methods before accessing any grid function");

        return m_Grid;
      }
    }

    #endregion

    #region private methods

    void InitGridControl()
    {
      m_Grid = new ChannelGrid();
      // BeginInit and SuspendLayout bracket the property settings so the grid is not laid out
      // again after each one. EndInit and ResumeLayout close them in reverse order.
      m_Grid.BeginInit();
      this.SuspendLayout();

      //
      // m_Grid
      //
      m_Grid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      m_Grid.Text = "ChannelGrid";
      m_Grid.ThemesEnabled = true;
      m_Grid.TabIndex = 0;
      m_Grid.AllowSelection = Syncfusion.Windows.Forms.Grid.GridSelectionFlags.None;
      m_Grid.NumberedColHeaders = false;
      // Dock Fill makes the grid take up the whole control; the fixed Size only applies until
      // docking lays it out.
      m_Grid.Dock = DockStyle.Fill;
      m_Grid.Size = new System.Drawing.Size(550, 430);
      // These carry over values set on this control before the grid existed.
      m_Grid.AcquisitionOnEnabled = m_AcquisitionOnEnabled;
      m_Grid.AcquisitionTimesVisible = m_AcquisitionTimesVisible;

      this.Controls.Add(m_Grid);

      m_IsGridInitialized = true;

      m_Grid.EndInit();      
      this.ResumeLayout();
    }

    void AttachGrid()
    {      
      Grid.CellValueChanged += Grid_CellValueChanged;
      Grid.HasErrorChanged += Grid_HasErrorChanged;
      Grid.PropertyValueChanged += Grid_PropertyValueChanged;
      Grid.RequestPropertyDefaultValue += OnRequestPropertyDefaultValue;
    }

    void DetachGrid()
    {
      if (m_Grid != null)
      {
        m_Grid.CellValueChanged -= Grid_CellValueChanged;
        m_Grid.HasErrorChanged -= Grid_HasErrorChanged;
        m_Grid.PropertyValueChanged -= Grid_PropertyValueChanged;
        m_Grid.RequestPropertyDefaultValue -= OnRequestPropertyDefaultValue;
      }
    }

    void Grid_CellValueChanged(object sender, GridCellValueChangedEventArgsCore e)
    {
      if (CellValueChanged != null)
      {
        // Each forwarder replaces the sender with this control and wraps the grid's args, so
        // subscribers never see the inner grid or its core types.
        CellValueChanged(this, new GridCellValueChangedEventArgs(e));
      }
    }

    void Grid_HasErrorChanged(object sender, EventArgs e)
    {
      if (HasErrorChanged != null)
      {
        // The grid's own args are not passed on; subscribers always get EventArgs.Empty.
        HasErrorChanged(this, EventArgs.Empty);
      }
    }

    void Grid_PropertyValueChanged(object sender, ChannelGridPropertyChangedArgsCore e)
    {
      if (PropertyValueChanged != null)
      {
        PropertyValueChanged(this, new ChannelGridPropertyChangedArgs(e));
      }
    }

    void OnRequestPropertyDefaultValue(object sender, RequestPropertyDefaultValueArgsCore e)
    {
      // A single args object is passed to each subscriber in turn, so later subscribers see what
      // earlier ones set. Walking the invocation list by hand lets the first subscriber that sets
      // Cancel stop the rest from being called.
      EventHandler<RequestPropertyDefaultValueArgs> handler = RequestPropertyDefaultValue;
      if (handler != null)
      {
        var args = new RequestPropertyDefaultValueArgs(e);

        Delegate[] subscribers = handler.GetInvocationList();
        foreach (EventHandler<RequestPropertyDefaultValueArgs> subscriber in subscribers)
        {
          subscriber(this, args);

          if (args.Cancel)
          {
            // Only a cancel is copied back to the grid's own args; if no subscriber cancels,
            // e.Cancel keeps whatever value it already had.
            e.Cancel = args.Cancel;
            break;
          }
        }
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">
    /// true if managed resources should be disposed; otherwise, false.
    /// </param>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }

        // The grid and its handlers exist only after the first Init, so a control that was never
        // initialized has nothing to detach.
        if (m_IsGridInitialized)
        {
          DetachGrid();
        }
      }

      base.Dispose(disposing);
    }

    #endregion

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChannelGridControl));
      this.SuspendLayout();
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "ChannelGridControl";
      this.ResumeLayout(false);
    }

    #endregion
  }

  /// <summary>
  /// Provides data for the RowsRemoved event of the grid control.
  /// </summary>
  public class ChannelGridRowsRemovedArgs : EventArgs
  {
    /// <summary>
    /// The internal constructor means only this assembly can create these args.
    /// </summary>
    internal ChannelGridRowsRemovedArgs()
    {
    }
  }

  /// <summary>
  /// Provides data for the change of a property value
  /// </summary>
  public class ChannelGridPropertyChangedArgs : EventArgs
  {
    ChannelGridPropertyChangedArgsCore m_WrappedArgs;

    internal ChannelGridPropertyChangedArgs(ChannelGridPropertyChangedArgsCore wrappedArgs)
    {
      // The wrapped args are held by reference, so each property reads its value from them at call
      // time.
      m_WrappedArgs = wrappedArgs;
    }

    /// <summary>
    /// Gets the name of the property whose value changed
    /// </summary>
    public string PropertyName
    {
      get { return m_WrappedArgs.PropertyName; }
    }

    /// <summary>
    /// Gets the index of the channel whose property value changed
    /// </summary>
    public int ChannelIndex
    {
      get { return m_WrappedArgs.ChannelIndex; }
    }
  }

  /// <summary>
  /// Describes the information required to show one row
  /// </summary>
  public struct ChannelGridRowInfo
  {
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid.ChannelGridRowInfoCore
      m_WrappedInfo;

    /// <summary>
    /// Constructor
    /// </summary>
    /// 
    /// <param name="channelDescription">
    /// The channel description
    /// </param>
    /// 
    /// <exception cref="ArgumentNullException">
    /// channelDescription is null
    /// </exception>
    public ChannelGridRowInfo(IChannelDescription channelDescription)
    {
      if (channelDescription == null)
        throw new ArgumentNullException("channelDescription");

      // A row built from a channel description passes no second argument to the core row info.
      m_WrappedInfo = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid.ChannelGridRowInfoCore(channelDescription, null);

    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// 
    /// <param name="channelEditor">
    /// The channel editor
    /// </param>
    /// 
    /// <exception cref="ArgumentNullException">
    /// channelEditor is null
    /// </exception>
    public ChannelGridRowInfo(IChannelEditor channelEditor)
    {
      if (channelEditor == null)
        throw new ArgumentNullException("channelEditor");

      m_WrappedInfo = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid.ChannelGridRowInfoCore(channelEditor);
    }

    /// <summary>
    /// Gets whether this row info is valid
    /// </summary>
    public bool IsValid
    {
      get { return m_WrappedInfo.IsValid; }
    }
    
    internal Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid.ChannelGridRowInfoCore GetWrappedInfo()
    {
      return m_WrappedInfo;
    }    
  }
}
