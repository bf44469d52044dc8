/*
 * Builds the settings page for a split inlet device and keeps its controls in step with the
 * inlet's "Mode" property. The constructor creates a conditional control tree from property
 * definitions, so each mode value shows or hides its own child settings. Initialize must run next:
 * it stores the hosting page, resolves the inlet type text and subscribes to page entry. From then
 * on, page entry, mode changes and the septum purge checkbox all re-evaluate whether the
 * stop-septum-purge control may be edited. ShowPageInWizard and PageEnabled fill or clear the
 * device info labels and enable or disable the page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.Help;
using Mivotor.DDK.V2.MelraRex.EditorPlugIn.Properties;

namespace Mivotor.DDK.V2.MelraRex.EditorPlugIn
{
  public partial class SplitInletPage : UserControl, IInitPage, IGcPage
  {
    #region members

    // the inlet device
    private readonly IDevice  m_Inlet;
    /// <summary>
    /// Stays null unless Initialize finds an InletType value in range; ActivateDeactivatePage
    /// writes whatever it holds into the inlet type label.
    /// </summary>
    private string            m_InletTypeDescription;
    ///<summary>optional</summary>
    private readonly MelraRexInletType m_InletType;
    /// <summary>
    /// Used only to find the selected injector; the parameterless constructor leaves it unassigned.
    /// </summary>
    private readonly IEditorPlugIn     m_plugIn;
    /// <summary>
    /// Null until Initialize runs.
    /// </summary>
    private IPage                      m_Page;
    private const string               ModePropertyName = "Mode";

    /// <summary>
    /// The first LegalValuesPropertyControl inside the generated mode control, or null if that
    /// control could not be built.
    /// </summary>
    private LegalValuesPropertyControl m_SplitModeControl;

    private ControlledPropertyControl m_ConstSeptumPurgeController;
    private SimpleNumericPropertyControl m_StopPurgeForControl;

    /// <summary>
    /// Numeric values of the Split, CTSplit and PTVSplit legal values of Mode, or null if the inlet
    /// does not offer them. A null here never equals a mode value that has a value, so it excludes
    /// nothing in the != checks.
    /// </summary>
    private double? m_SplitModeValue;
    private double? m_CtSplitModeValue;
    private double? m_PtvSplitModeValue;

    //Inlet type names, indexed by the inlet type value
    internal static string[] c_inlTypes = { "None", "SSL", "PKD", "PTV", "OCI", "HTOCI", "LVOCI", "LVPTV", "Unknown", "PPKD" };
    #endregion

    #region Construction ...
    /// <summary>
    /// Builds only the designer layout, with no device and no generated settings controls.
    /// </summary>
    internal SplitInletPage()
    {
      InitializeComponent();
    }

    /// <summary>
    /// InitializeComponent must run first because it creates splitSettingsPanel, and the alignment
    /// pass runs last so it sees every control that CreateControls added.
    /// </summary>
    internal SplitInletPage (IDevice inlet,MelraRexInletType type, IEditorPlugIn editorPlugIn)
    {
      InitializeComponent ();
      m_plugIn = editorPlugIn;
      m_InletType = type;
      m_Inlet = inlet;
      CreateControls();
      var layoutManager = new AdvancedControlsLayoutManager();
      layoutManager.AlignControlsAccordingToLabels(splitSettingsPanel);
    }
    #endregion

    #region IInitPage Members

    public void Initialize (IPage page, IEditMethod editMethod)
    {
      (page as IPageHelpSupport).TopicId = HelpTopicId.SplitInletPage;
      m_Page = page;

      // The inlet type is read once here, and later changes to it do not refresh the description.
      if (m_Inlet.Child("InletType") is INumericProperty inletType)
      {
        if (inletType.Value.HasValue)
        {
          int iType = Convert.ToInt32 (inletType.Value.Value);
          // Values outside the table are ignored; for example 3 selects the key "PTV", which is
          // then looked up in InletLabels.
          if (iType >= 0 && iType < c_inlTypes.Length)
            m_InletTypeDescription = InletLabels.ResourceManager.GetString (c_inlTypes[iType]);
        }
      }

      m_Page.Component.PageEnterEvent += Component_PageEnterEvent;
    }

    /// <summary>
    /// On each entry the stop-purge state is recomputed and the mode change handler is attached.
    /// </summary>
    private void Component_PageEnterEvent(object sender, PageEnterArgs e)
    {
      UpdateStopPurgeForControlActivationState();
      if (m_SplitModeControl != null)
        m_SplitModeControl.AttachToSymbolValueChangedEvent(SplitModeChanged);
    }
    #endregion

    /// <summary>
    /// Rebuilds the generated settings inside splitSettingsPanel; layout is suspended so the added
    /// controls are laid out only once.
    /// </summary>
    private void CreateControls()
    {
      splitSettingsPanel.SuspendLayout();

      // first clear panels
      ClearPanel(splitSettingsPanel, false);

      // Resolves the numeric values of named Mode legal values; any mode the device lacks yields
      // null.
      m_SplitModeValue = AdvancedControlsHelper.TryGetNumericValueFormLegalValue("Split", m_Inlet, ModePropertyName);
      m_CtSplitModeValue = AdvancedControlsHelper.TryGetNumericValueFormLegalValue("CTSplit", m_Inlet, ModePropertyName);
      m_PtvSplitModeValue = AdvancedControlsHelper.TryGetNumericValueFormLegalValue("PTVSplit", m_Inlet, ModePropertyName);
      
      double? splitLessMode = AdvancedControlsHelper.TryGetNumericValueFormLegalValue("Splitless", m_Inlet, ModePropertyName);
      double? ctSplitLessMode = AdvancedControlsHelper.TryGetNumericValueFormLegalValue("CTSplitless", m_Inlet, ModePropertyName);
      double? ptvSplitLessMode = AdvancedControlsHelper.TryGetNumericValueFormLegalValue("PTVSplitless", m_Inlet, ModePropertyName);

      double? ptvSolventSplitMode = AdvancedControlsHelper.TryGetNumericValueFormLegalValue("PTVSolventSplit", m_Inlet, ModePropertyName);
      
      // Either factory call may return null, so each later use is guarded.
      m_ConstSeptumPurgeController = AdvancedControlFactory.CreateControlledPropertyControl(m_Inlet, "ConstSeptumPurge", GetResourceString("ConstSeptumPurge"));
      m_StopPurgeForControl = AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Inlet, "StopSeptumPurgeFor", GetResourceString("StopSeptumPurgeFor"));

      // The stop-purge control is placed under the septum purge controller and gets its enable
      // condition only if both could be created.
      if (m_StopPurgeForControl != null && m_ConstSeptumPurgeController != null)
      {
        // The stop-purge control sits inside the septum purge controller and may be edited only
        // while IsNotSplitMode holds.
        m_ConstSeptumPurgeController.AddControlsOnlyToPanel(new List<Control> { m_StopPurgeForControl });
        m_ConstSeptumPurgeController.AddEnableCondition(IsNotSplitMode, new List<Control> { m_StopPurgeForControl });
      }

      

      // Each Condition is tested against the current Mode value. In Split, CTSplit or PTVSplit
      // mode, only the split flow and gas saver groups show. Any other mode adds purge time and
      // septum purge. Pulse pressure and pulse time show only in modes that are neither split,
      // splitless nor PTV solvent split. Vent flow shows in PTV solvent split mode or always on an
      // LVPTV inlet. Inner checkbox conditions treat a value above 0.5 as on.
      var splitControlDefinition = new AdvancedPropertyConditionalControlDefinition(ModePropertyName,
        GetResourceString(ModePropertyName), ControlType.LegalValuesPropertyControl,
        new List<Condition>
        {
          new Condition(item => true, new List<AdvancedPropertyControlDefinition>
          {
            new AdvancedPropertyConditionalControlDefinition("SplitFlowCtrl", GetResourceString("SplitFlowCtrl"), ControlType.ControlledPropertyControl, new List<Condition>
            {
              new Condition(item => item > 0.5, new List<AdvancedPropertyControlDefinition>
              {
                new AdvancedPropertyControlDefinition("SplitFlow.Nominal", GetResourceString("SplitFlow"))
              })
            })
          }),
          new Condition(item => item != m_SplitModeValue && item != m_CtSplitModeValue && item != m_PtvSplitModeValue,
            new List<AdvancedPropertyControlDefinition>
            {
              new AdvancedPropertyControlDefinition("PurgeTime", GetResourceString("PurgeTime"))
            }),
          new Condition(item => item != m_SplitModeValue && item != m_CtSplitModeValue && item != m_PtvSplitModeValue,
            new List<Control> { m_ConstSeptumPurgeController }),
          new Condition(item => 
            item != m_SplitModeValue && item != m_CtSplitModeValue && item != m_PtvSplitModeValue &&
            item != splitLessMode && item != ctSplitLessMode && item != ptvSplitLessMode && item != ptvSolventSplitMode,
            new List<AdvancedPropertyControlDefinition>
            {
              new AdvancedPropertyControlDefinition("PulsePressure", GetResourceString("PulsePressure")),
              new AdvancedPropertyControlDefinition("PulseTime", GetResourceString("PulseTime"))
            }),
          new Condition(item => true,
            new List<AdvancedPropertyControlDefinition>
            {
              new AdvancedPropertyConditionalControlDefinition("GasSaver", GetResourceString("GasSaver"), ControlType.ControlledPropertyControl, new List<Condition>
              {
                new Condition(elem => elem > 0.5, new List<AdvancedPropertyControlDefinition>
                {
                  new AdvancedPropertyControlDefinition("GasSaverFlow", GetResourceString("GasSaverFlow")),
                  new AdvancedPropertyControlDefinition("GasSaverTime", GetResourceString("GasSaverTime"))
                })
              })
            }),
          new Condition(item => item == ptvSolventSplitMode || m_InletType == MelraRexInletType.LVPTV,
            new List<AdvancedPropertyControlDefinition>
            {
              new AdvancedPropertyControlDefinition("VentFlow", GetResourceString("VentFlow"))
            })
        });

      // If creation fails, nothing is added and m_SplitModeControl stays null, so the stop-purge
      // state is never updated.
      var splitControl = AdvancedControlFactory.TryCreate(splitControlDefinition, m_Inlet);
      if (splitControl != null)
      {
        splitSettingsPanel.Controls.Add(splitControl);
        
        m_SplitModeControl = splitControl.Controls.OfType<LegalValuesPropertyControl>().FirstOrDefault(); 
        // Mode can be changed only for SSL inlets and is shown read-only for every other type.
        if (m_SplitModeControl != null)
          m_SplitModeControl.Enabled = m_InletType == MelraRexInletType.SSL;
      }

      splitSettingsPanel.ResumeLayout();
    }

    /// <summary>
    /// Enable condition for the stop-purge control: a controller value below 0.5 (septum purge
    /// unchecked) allows it. As a side effect it also refreshes the stop-purge state.
    /// </summary>
    private bool IsNotSplitMode(double controllerValue)
    {
      UpdateStopPurgeForControlActivationState();
      return controllerValue < 0.5;
    }

    private void SplitModeChanged(object sender, PropertyChangedEventArgs args)
    {
      UpdateStopPurgeForControlActivationState();
    }

    /// <summary>
    /// Does nothing unless both the mode control and the stop-purge control exist and the mode has
    /// a numeric value.
    /// </summary>
    private void UpdateStopPurgeForControlActivationState()
    {
      if (m_SplitModeControl != null && m_StopPurgeForControl != null)
      {
        var value = m_SplitModeControl.GetSymbolValue();
        if (value != null)
        {
          var numericValue = value.Value;
          if (numericValue != null)
          {
            var numericSymbolValue = value.Value;
            // Editable only outside the three split modes, and then only if there is no septum
            // purge controller or it is enabled and unchecked.
            m_StopPurgeForControl.Enabled = numericSymbolValue != m_SplitModeValue && numericSymbolValue != m_CtSplitModeValue && numericSymbolValue != m_PtvSplitModeValue && 
                                            (m_ConstSeptumPurgeController == null || m_ConstSeptumPurgeController.Enabled && m_ConstSeptumPurgeController.CheckState == CheckState.Unchecked);

            // The inner editor follows the wrapper's state only once the method has been modified
            // or is in visual mode.
            if (m_Page.Component.EditMethod.Modified || 
                m_Page.Component.EditMethod.Mode == EditMode.Visual)
            {
              m_StopPurgeForControl.EditorComponent.Enabled = m_StopPurgeForControl.Enabled;
            }
          }
        }
      }
    }
    #region device infos
    /// <summary>
    /// When state is false, both info labels are cleared. When true, they show the selected
    /// injector's name (or stay empty if none is selected) and the inlet type description. The page
    /// and its component are then enabled or disabled to match.
    /// </summary>
    private void ActivateDeactivatePage(bool state)
    {
      if (!state)
      {
        laActiveInjector.Text = string.Empty;
        laActiveInletType.Text = string.Empty;
      }
      else
      {
        laActiveInjector.Text = string.Empty;
        IInjectorDeviceCollection injectors = m_plugIn.System.InjectorSubsystem.InjectorDevices;
        if (injectors != null && injectors.Count > 0 && injectors.SelectedInjector != null)
          laActiveInjector.Text = injectors.SelectedInjector.Symbol.Name;

        laActiveInletType.Text = m_InletTypeDescription;
      }

      if (m_Page != null)
      {
        m_Page.Enabled = state;

        if (m_Page.Component != null)
          m_Page.Component.Enabled = state;
      }
    }
    #endregion

    internal MelraRexInletType GetInletType()
    {
      return m_InletType;
    }
    #region Localization

    /// <summary>
    /// Returns null when SplitLabels has no entry for the name.
    /// </summary>
    private string GetResourceString(string itemName)
    {
      return SplitInletLabels.ResourceManager.GetString(itemName);
    }
    #endregion

    #region Control utilities
    /// <summary>
    /// Removes children from the end; with deleteHeadlineToo false the first child is kept, so 4
    /// children become 1.
    /// </summary>
    private void ClearPanel(Control c, bool deleteHeadlineToo)
    {
      int offset = deleteHeadlineToo ? 0 : 1;
      while (c.Controls.Count > offset)
      c.Controls.RemoveAt(c.Controls.Count - 1);

    }
    #endregion

    #region IGcPage Members

    public string DeviceName
    {
      // Empty when no inlet is set, as with the parameterless constructor.
      get { return m_Inlet == null ? String.Empty : m_Inlet.Name; }
    }
    public int? GcSide
    {
      get
      {
        return GcPageHelper.GetGcSideAttributeValue(m_Inlet);
      }
    }
    /// <summary>
    /// Unlike PageEnabled, this also shows or hides the page.
    /// </summary>
    public bool ShowPageInWizard
    {
      // enable/disable controls and set visible
      set 
      {
        ActivateDeactivatePage(value);
        if (m_Page != null)
        {
          m_Page.Enabled = value;
          m_Page.Visible = value;
        }
      }
    }

    public IDevice Device
    {
      get { return m_Inlet; }
    }


    /// <summary>
    /// Changes only labels and enablement, never visibility.
    /// </summary>
    public bool PageEnabled
    {
      set { ActivateDeactivatePage(value); }
    }
    #endregion
  }
}
