/*
 * Builds the editor page for one inlet device: the constructor creates the property controls from
 * the inlet's named child symbols, with a temperature controller in the upper panel and, for PTV
 * inlets or inlets without split, a list of property controls in the lower panel built from the
 * static PropDef tables. Checkbox controls (EvapPhase, CleanPhase, PressRamp) and the Mode control
 * are then tied to groups of dependent controls through enable conditions. The Mode conditions
 * first call UpdateActiveMode, and the helper conditions also read m_ActiveInletMode and the
 * checkbox states. The use-inlet checkbox, PageEnabled and ShowPageInWizard all go through
 * ActivateDeactivatePage, which also forwards the state to registered sub pages.
 * ActivateDeactivatePage dereferences m_EditorComponent, which only Initialize sets, so Initialize
 * has to run before the page is entered, enabled or disabled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.Help;

using IDevice = Mivotor.Chromeleon.DDK.V2.Symbols.Client.IDevice;
using IInjectorDeviceCollection = Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.IInjectorDeviceCollection;
using ITypeNumeric = Mivotor.Chromeleon.DDK.V2.Symbols.Client.ITypeNumeric;

namespace Mivotor.DDK.V2.MelraRex.EditorPlugIn
{
  public partial class MasterInletPage : UserControl, IInitPage, IGcPage, ISupportGcSubPages
  {
    #region Local members

    /// <summary>
    /// Set in Initialize; ActivateDeactivatePage enables or disables it together with both panels.
    /// </summary>
    private IEditorComponent m_EditorComponent;
    /// <summary>
    /// Set in Initialize; PageEnterEvent reads its Mode and uses it to check whether the method
    /// contains steps for the inlet.
    /// </summary>
    private IEditMethod m_EditMethod;

    /// <summary>
    /// Every property control is created by looking up a child symbol of this device by name.
    /// </summary>
    private readonly IDevice m_Inlet;
    /// <summary>
    /// Filled in CreateControls from the InletType property; stays null when that property or its
    /// value is missing or the index is out of range.
    /// </summary>
    private string m_InletTypeDescription;
    /// <summary>
    /// Fixed by the caller; decides which property list is built and gates every PTV enable
    /// condition.
    /// </summary>
    private readonly MelraRexInletType m_InletType;
    private readonly IEditorPlugIn m_PlugIn;
    private readonly MelraRexPlugIn m_MelraRexPlugIn;
    /// <summary>
    /// Sub pages from AddSubPages, without duplicates; they receive PageEnabled and
    /// ShowPageInWizard.
    /// </summary>
    private readonly List<IGcPage> m_SubPages;
    /// <summary>
    /// Each of these is found by property name while the lower panel is built, and stays null when
    /// the list has no such entry or the factory returns null.
    /// </summary>
    private ControlledPropertyControl m_ConstSepPurgeCtrl;
    private ControlledPropertyControl m_PressRampCtrl;
    private ControlledPropertyControl m_EvapPhaseCtrl;
    private Control m_EvapPressureControl;
    private ControlledPropertyControl m_CleanPhaseCtrl;
    private LegalValuesPropertyControl m_InletModeCtrl;
    /// <summary>
    /// Controls whose property name starts with "Pulse", enabled only while the active mode name
    /// contains "Pulse".
    /// </summary>
    private List<Control> m_PulseCtrls;
    /// <summary>
    /// SimpleEdit controls grouped by name prefix or suffix (see the PropDef flags), so one
    /// checkbox or mode condition can enable a whole group.
    /// </summary>
    private readonly List<Control> m_TransferPhaseCtrls;
    private readonly List<Control> m_EvapCtrls;
    private readonly List<Control> m_CleanCtrls;
    private readonly List<Control> m_PressCtrls;
    private IPage m_Page;
    /// <summary>
    /// Data type of the Mode property, used to turn the numeric mode value into a discrete value
    /// name.
    /// </summary>
    private ITypeNumeric m_InletModeType;
    /// <summary>
    /// Name of the discrete value last matched by UpdateActiveMode; null until a Mode enable
    /// condition runs, and several conditions treat null as permitting.
    /// </summary>
    private string m_ActiveInletMode;

    #endregion

    #region Constructor

    /// <summary>
    /// Only builds the designer controls; the readonly lists stay null, which is why AddSubPages
    /// and ActivateDeactivatePage test m_SubPages for null.
    /// </summary>
    internal MasterInletPage()
    {
      InitializeComponent();
    }

    internal MasterInletPage(IDevice inlet, MelraRexInletType type, MelraRexPlugIn plugIn, IEditorPlugIn editorPlugIn)
    {
      InitializeComponent();

      m_MelraRexPlugIn = plugIn;
      m_PlugIn = editorPlugIn;
      m_InletType = type;
      m_Inlet = inlet;
      m_TransferPhaseCtrls = new List<Control>();
      m_EvapCtrls = new List<Control>();
      m_CleanCtrls = new List<Control>();
      m_PressCtrls = new List<Control>();
      m_SubPages = new List<IGcPage>();

      // Runs last because it needs the inlet, its type and the control lists assigned above.
      CreateControls();
    }

    #endregion

    #region Properties

    /// <summary>
    /// True for the two PTV types and SSL; for SSL the lower panel is emptied instead of filled.
    /// </summary>
    public bool HasSplit => m_InletType == MelraRexInletType.LVPTV || m_InletType == MelraRexInletType.PTV ||
                            m_InletType == MelraRexInletType.SSL;

    public bool IsPTV => m_InletType == MelraRexInletType.LVPTV || m_InletType == MelraRexInletType.PTV;

    public bool IsLargeVolumeInlet => m_InletType == MelraRexInletType.LVOCI || m_InletType == MelraRexInletType.LVPTV;

    /// <summary>
    /// Headlines in the property lists are only created when this is true.
    /// </summary>
    public bool HasSpecificProperties => m_InletType != MelraRexInletType.PKD && m_InletType != MelraRexInletType.Unknown &&
                                         m_InletType != MelraRexInletType.None;

    #endregion

    #region Event handling

    private void checkBoUseInlet_CheckedChanged(object sender, EventArgs e)
    {
      ActivateDeactivatePage(checkBoUseInlet.CheckState == CheckState.Checked);
    }

    /// <summary>
    /// In validation mode the checkbox is hidden and the enabled state is left as it is. Otherwise
    /// the checkbox is set from whether the method has steps for this inlet; setting Checked only
    /// raises CheckedChanged when the value changes, so the explicit call afterwards covers the
    /// unchanged case.
    /// </summary>
    private void PageEnterEvent(object sender, PageEnterArgs e)
    {
      if (m_EditMethod.Mode == EditMode.Validation)
      {
        checkBoUseInlet.Visible = false;
        return;
      }

      checkBoUseInlet.Visible = true;
      checkBoUseInlet.Checked = AdvancedControlsHelper.CheckMethodForSymbolStepsOfDevice(m_Inlet, m_EditMethod);
      ActivateDeactivatePage(checkBoUseInlet.CheckState == CheckState.Checked);
    }

    #endregion

    #region Interface IInitPage

    /// <summary>
    /// The page has to implement IPageHelpSupport, because the result of the as-cast is used
    /// directly. Subscribing to PageEnterEvent lets each visit resync the checkbox with the method.
    /// </summary>
    public void Initialize(IPage page, IEditMethod editMethod)
    {
      (page as IPageHelpSupport).TopicId = IsPTV ? HelpTopicId.MelraRex_PTV_PassiveInlet : HelpTopicId.MelraRex_InletMaster;

      m_Page = page;
      m_EditorComponent = page.Component;
      m_EditMethod = editMethod;
      m_EditorComponent.PageEnterEvent += PageEnterEvent;
    }

    #endregion

    #region GUI creation


    /// <summary>
    /// Both panels are suspended during creation and resumed before the label alignment, so the
    /// layout is computed once after all controls are added.
    /// </summary>
    private void CreateControls()
    {
      UpperPanel().SuspendLayout();
      LowerPanel().SuspendLayout();

      Control ctrl = AdvancedControlFactory.CreateControlledPropertyControl(m_Inlet, InletProperties.TempCtrl,
                                                                         InletProperties.Temperature,
                                                                         Properties.InletLabels.TempCtrl,
                                                                         Properties.InletLabels.TemperatureNominal);
      // Without a temperature controller the upper panel is emptied, including its designer
      // separator line, and collapsed to zero height.
      if (ctrl == null)
      {
        ClearPanel(UpperPanel(), true);
        UpperPanel().MinimumSize = new Size(0, 0);
        UpperPanel().Height = 0;
      }
      else
      {
        UpperPanel().Controls.Add(ctrl);
      }

      var numProp = m_Inlet.Child("InletType") as INumericProperty;
      if (numProp != null)
      {
        if (numProp.Value != null)
        {
          // Example: a value of 3 selects c_inlTypes[3], "PTV", whose text is then read from the
          // label resources.
          var iType = Convert.ToInt32(numProp.Value.Value);
          if (iType >= 0 && iType < c_inlTypes.Length)
          {
            m_InletTypeDescription = GetResourceString(c_inlTypes[iType]);
          }
        }
      }

      m_PulseCtrls = new List<Control>(2);
      var triggeringControls = new List<Control>();
      // SSL has split and is not PTV, so its lower panel is emptied; PTV and LVPTV get the PTV
      // list; every other type gets the other list.
      if (!HasSplit || IsPTV)
      {
        // Keeps the first child, if any, and removes the rest before the new controls are added.
        ClearPanel(LowerPanel(), false);
        var list = IsPTV ? InletProperties.InletPTVPropertyList : InletProperties.InletOtherPropertyList;
        foreach (var prop in list)
        {
          // Reset so that a case which creates nothing leaves null and the property is skipped.
          ctrl = null;
          switch (prop.PropClass)
          {
            case PropertyControlClass.MajorHeadline:
            case PropertyControlClass.Headline:
              // MajorHeadline separators are 400 wide, Headline separators 350.
              if (HasSpecificProperties)
              {
                ctrl = new SeparatorLine
                {
                  Anchor = (AnchorStyles.Top | AnchorStyles.Left),
                  Text = GetResourceString(prop.PropName),
                  Size = new Size(prop.PropClass == PropertyControlClass.MajorHeadline ? 400 : 350, 40)
                };
              }
              break;

            case PropertyControlClass.Controller:
              ctrl = AdvancedControlFactory.CreateControlledPropertyControl(m_Inlet, prop.PropName, prop.NominalName,
                                                                            GetResourceString(prop.PropName),
                                                                            GetResourceString(prop.NominalName));
              // NominalName2 adds a second numeric edit inside the same controller, for example
              // SVETime under SVETempCtrl.
              if (ctrl != null && !string.IsNullOrEmpty(prop.NominalName2))
              {
                var ctrlNominal = AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Inlet, prop.NominalName2,
                                                                                            GetResourceString(
                                                                                              prop.NominalName2));
                if (ctrlNominal != null)
                {
                  ((ControlledPropertyControl)ctrl).AddControl(ctrlNominal);
                }
              }

              break;

            case PropertyControlClass.SimpleEdit:
              ctrl = AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Inlet, prop.PropName,
                                                                               GetResourceString(prop.PropName));
              break;

            case PropertyControlClass.LegalValues:
              ctrl = AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Inlet, prop.PropName,
                                                                             GetResourceString(prop.PropName));
              break;

            case PropertyControlClass.CheckBox:
              ctrl = AdvancedControlFactory.CreateControlledPropertyControl(m_Inlet, prop.PropName,
                                                                            GetResourceString(prop.PropName));
              break;
          }

          if (ctrl != null)
          {
            // prop is a copy of the array element, so the static list itself never receives the
            // control.
            prop.AddControl(ctrl);

            // InjectTime is not in any group, so it is collected here to be enabled by the PTV
            // mode condition.
            if (string.Compare(prop.PropName, "InjectTime", StringComparison.InvariantCulture) == 0)
            {
              triggeringControls.Add(ctrl);
            }
            else if (string.Compare(prop.PropName, "ConstSeptumPurge", StringComparison.InvariantCulture) == 0)
            {
              m_ConstSepPurgeCtrl = ctrl as ControlledPropertyControl;
              // The controlled edits are enabled only while the value is below 0.5, for example 0
              // enables them and 1 disables them.
              m_ConstSepPurgeCtrl.SetEnableCondition(d => (d < 0.5));
              //Do not allow checkBox state 'indeterminate' (3-State)
              m_ConstSepPurgeCtrl.ThreeState = false;
            }
            // PTV // 
            else if (string.Compare(prop.PropName, "PressRamp", StringComparison.InvariantCulture) == 0)
            {
              m_PressRampCtrl = ctrl as ControlledPropertyControl;
              //Do not allow checkBox state 'indeterminate' (3-State)
              m_PressRampCtrl.ThreeState = false;
            }
            else if (string.Compare(prop.PropName, "EvapPhase", StringComparison.InvariantCulture) == 0)
            {
              m_EvapPhaseCtrl = ctrl as ControlledPropertyControl;
              //Do not allow checkBox state 'indeterminate' (3-State)
              m_EvapPhaseCtrl.ThreeState = false;
            }
            else if (string.Compare(prop.PropName, "CleanPhase", StringComparison.InvariantCulture) == 0)
            {
              m_CleanPhaseCtrl = ctrl as ControlledPropertyControl;
              //Do not allow checkBox state 'indeterminate' (3-State)
              m_CleanPhaseCtrl.ThreeState = false;
            }
            else if (prop.PropName.StartsWith("Pulse"))
            {
              m_PulseCtrls.Add(ctrl);
            }
            else if (string.Compare(prop.PropName, "Mode", StringComparison.InvariantCulture) == 0)
            {
              // The mode type is kept so later enable conditions can map the numeric value to a
              // mode name.
              m_InletModeCtrl = ctrl as LegalValuesPropertyControl;
              var modeProp = m_Inlet.Child("Mode") as INumericProperty;
              if (modeProp != null)
              {
                m_InletModeType = modeProp.DataType;
              }
            }

            // refresh arrays ... from created controls.
            if (prop.IsPressureCtrlProp && string.Compare(prop.PropName, "EvapPressure", StringComparison.InvariantCulture) != 0)
              m_PressCtrls.Add(prop.MyControl);
            else if (prop.IsPressureCtrlProp && string.Compare(prop.PropName, "EvapPressure", StringComparison.InvariantCulture) == 0)
              m_EvapPressureControl = prop.MyControl;
            else if (prop.IsCleanRampProp)
              m_CleanCtrls.Add(prop.MyControl);
            else if (prop.IsEvapRampProp)
              m_EvapCtrls.Add(prop.MyControl);
            else if (prop.IsTransferPhaseProp)
              m_TransferPhaseCtrls.Add(prop.MyControl);

            // Controls reach the panel in list order. Before that, pressure is tested first, so
            // InjectPressure and TransferPressure join m_PressCtrls, EvapPressure is held alone,
            // and only the remaining Evap, Clean and Transfer SimpleEdits join their own lists.
            LowerPanel().Controls.Add(ctrl);
          }
        }
      }
      else
      {
        // An inlet with split that is not PTV shows no special values at all.
        ClearPanel(LowerPanel(), true);
      }

      // PTV - ctrl relation  
      if (m_EvapPhaseCtrl != null && (m_EvapCtrls != null && m_EvapCtrls.Count > 0))
      {
        // With the PTV list this group is EvapRamp, EvapTemperature and EvapTime; EvapPressure
        // gets its own condition, which also needs PressRamp checked.
        m_EvapPhaseCtrl.AddControlRange(m_EvapCtrls, false);
        // the same disable condition as it is for the related value edit fields
        m_EvapPhaseCtrl.AddEnableCondition(MyEnableCondition, m_EvapCtrls);
        if (m_EvapPressureControl != null)
        {
          m_EvapPhaseCtrl.AddEnableCondition(EvapPressureEnableCondition,
                                             new List<Control>() { m_EvapPressureControl });
        }
      }

      if (m_CleanPhaseCtrl != null && (m_CleanCtrls != null && m_CleanCtrls.Count > 0))
      {
        // With the PTV list this group is CleanFlow, CleanRamp, CleanTemperature and CleanTime.
        m_CleanPhaseCtrl.AddControlRange(m_CleanCtrls, false);
        // the same disable condition as it is for the related value edit fields
        m_CleanPhaseCtrl.SetEnableCondition(MyEnableCondition);
      }

      if (m_PressRampCtrl != null && (m_PressCtrls != null && m_PressCtrls.Count > 0))
      {
        // With the PTV list this group is InjectPressure and TransferPressure. The extra condition
        // on EvapPressure also needs EvapPhase checked, so EvapPressure is editable in a PTV mode
        // only when both checkboxes are checked.
        m_PressRampCtrl.AddControlRange(m_PressCtrls, false);

        // the same disable condition as it is for the related value edit fields
        m_PressRampCtrl.AddEnableCondition(MyEnableCondition, m_PressCtrls);
        if (m_EvapPressureControl != null)
        {
          m_PressRampCtrl.AddEnableCondition(EvapPressureEnableConditionByRamp,
                                             new List<Control>() { m_EvapPressureControl });

        }
      }

      // All further conditions hang on the Mode control, so nothing below applies to an inlet
      // without a Mode property.
      if (m_InletModeCtrl != null)
      {
        // Remove wrong parameter from lists.. what could happen on differend inlet type controls, some controls will not be created.
        m_PressCtrls.RemoveAll(elem => elem == null);
        m_PulseCtrls.RemoveAll(elem => elem == null);


        if (m_PulseCtrls != null && m_PulseCtrls.Count > 0)
        {
          // UpdateActiveMode runs first so the name test sees the mode value being evaluated.
          m_InletModeCtrl.AddEnableCondition(delegate(double d)
            {
              UpdateActiveMode(d);
              return (m_PulseCtrls != null && m_PulseCtrls.Count > 0 &&
                      !string.IsNullOrEmpty(m_ActiveInletMode) && m_ActiveInletMode.Contains("Pulse"));
            }
            , m_PulseCtrls);
        }

        // Fields not created stay null here, and the RemoveAll below drops them before the
        // condition is attached.
        triggeringControls.Add(m_EvapPhaseCtrl);
        triggeringControls.Add(m_CleanPhaseCtrl);
        triggeringControls.Add(m_PressRampCtrl);
        triggeringControls.Add(m_EvapPressureControl);
        triggeringControls.AddRange(m_EvapCtrls);
        triggeringControls.AddRange(m_CleanCtrls);
        triggeringControls.AddRange(m_PressCtrls);
        triggeringControls.AddRange(m_TransferPhaseCtrls);
        triggeringControls.RemoveAll(elem => elem == null);
        if (triggeringControls.Count > 0)
        {
          // Enabled only for the PTV type with a mode name starting with "PTV"; an unknown mode
          // value keeps the previous name.
          m_InletModeCtrl.AddEnableCondition(delegate(double d)
            {
              UpdateActiveMode(d);
              return (m_InletType == MelraRexInletType.PTV && !string.IsNullOrEmpty(m_ActiveInletMode) &&
                      m_ActiveInletMode.StartsWith("PTV"));
            }
            , triggeringControls);
        }

        if (m_PressCtrls != null && m_PressCtrls.Count > 0)
        {
          // Pressure edits additionally need the PressRamp checkbox checked.
          m_InletModeCtrl.AddEnableCondition(delegate(double d)
            {
              UpdateActiveMode(d);
              return (m_InletType == MelraRexInletType.PTV && !string.IsNullOrEmpty(m_ActiveInletMode) &&
                      m_ActiveInletMode.StartsWith("PTV") && m_PressRampCtrl != null &&
                      m_PressRampCtrl.CheckState == CheckState.Checked);
            }
            , m_PressCtrls);
        }
      }

      UpperPanel().ResumeLayout();
      LowerPanel().ResumeLayout();
      // Labels are aligned after layout resumes so sizes include every added control.
      var al = new AdvancedControlsLayoutManager();
      al.AlignControlsAccordingToLabels(UpperPanel());
      al.AlignControlsAccordingToLabels(LowerPanel());
    }

    /// <summary>
    /// When the type is missing or the value matches no discrete value, the previous mode name is
    /// kept.
    /// </summary>
    private void UpdateActiveMode(double d)
    {
      var dv = m_InletModeType != null ? m_InletModeType.DiscreteValues.Find(d) : null;
      if (dv != null)
      {
        m_ActiveInletMode = dv.Name;
      }
    }

    /// <summary>
    /// One row of a property list: control class, symbol names for the property and its nominal
    /// values, and the control created for it.
    /// </summary>
    internal struct PropDef
    {
      private readonly PropertyControlClass m_PropClass;
      private readonly string m_PropName;
      private readonly string m_NominalName;
      private readonly string m_NominalName2;
      private readonly bool m_IsRampCtrl;
      private Control m_Control;

      /// <summary>
      /// Builds a Controller row; nominalName2, when given, becomes an extra numeric edit.
      /// </summary>
      internal PropDef(string propName, string nominalName, string nominalName2 = null)
      {
        m_PropClass = PropertyControlClass.Controller;
        m_PropName = propName;
        m_NominalName = nominalName;
        m_NominalName2 = nominalName2;
        m_IsRampCtrl = false;
        m_Control = null;
      }

      internal PropDef(PropertyControlClass propClass, string propName)
      {
        m_PropClass = propClass;
        m_PropName = propName;
        m_NominalName = m_NominalName2 = string.Empty;
        m_IsRampCtrl = false;
        m_Control = null;
      }

      /// <summary>
      /// The rampCtrl flag is only stored and exposed through IsRampControl.
      /// </summary>
      internal PropDef(PropertyControlClass propClass, string propName, bool rampCtrl)
      {
        m_PropClass = propClass;
        m_PropName = propName;
        m_NominalName = m_NominalName2 = string.Empty;
        m_IsRampCtrl = rampCtrl;
        m_Control = null;
      }

      internal void AddControl(Control ctrl)
      {
        m_Control = ctrl;
      }

      internal PropertyControlClass PropClass => m_PropClass;

      internal Control MyControl => m_Control;

      internal string PropName => m_PropName;

      internal string NominalName => m_NominalName;

      internal string NominalName2 => m_NominalName2;

      internal bool IsRampControl => m_IsRampCtrl;

      /// <summary>
      /// These group flags are true only for SimpleEdit rows, so the EvapPhase checkbox row never
      /// counts as an Evap ramp property.
      /// </summary>
      internal bool IsEvapRampProp => m_PropName.StartsWith("Evap") && m_PropClass == PropertyControlClass.SimpleEdit;

      internal bool IsCleanRampProp => m_PropName.StartsWith("Clean") && m_PropClass == PropertyControlClass.SimpleEdit;

      /// <summary>
      /// Matches by suffix, so InjectPressure, EvapPressure and TransferPressure all count as
      /// pressure properties.
      /// </summary>
      internal bool IsPressureCtrlProp => m_PropName.EndsWith("Pressure") && m_PropClass == PropertyControlClass.SimpleEdit;

      internal bool IsTransferPhaseProp => m_PropName.StartsWith("Transfer") && m_PropClass == PropertyControlClass.SimpleEdit;
    }

    internal enum PropertyControlClass
    {
      SimpleEdit,
      CheckBox,
      LegalValues,
      Controller,
      MajorHeadline,
      Headline
    }

    /// <summary>
    /// Property names used as child symbol names and as resource keys for their labels.
    /// </summary>
    internal static class InletProperties
    {
      public const string TempCtrl = "TempCtrl";
      public const string Temperature = "Temperature.Nominal";
      public const string Pressure = "Pressure";
      public const string PurgeFlow = "PurgeFlow";

      /// <summary>
      /// Used for inlets without split other than PTV.
      /// </summary>
      public static PropDef[] InletOtherPropertyList =
      {
        new PropDef(PropertyControlClass.MajorHeadline, "InletProgramCaption"),
        new PropDef(PropertyControlClass.LegalValues, "Mode"),
        new PropDef("ConstSeptumPurge", "StopSeptumPurgeFor", null), 
        new PropDef(PropertyControlClass.SimpleEdit, "PulsePressure"),
        new PropDef(PropertyControlClass.SimpleEdit, "PulseTime"),
        new PropDef(PropertyControlClass.SimpleEdit, "SecCoolTime"),
        new PropDef("SVETempCtrl", "SVETemperature", "SVETime"),
        new PropDef(PropertyControlClass.SimpleEdit, "EvapPressure"),
        new PropDef(PropertyControlClass.SimpleEdit, "EvapTime"),
      };


      /// <summary>
      /// Used for PTV and LVPTV; the order here is the order of controls in the lower panel.
      /// </summary>
      public static PropDef[] InletPTVPropertyList =
      {
        new PropDef(PropertyControlClass.MajorHeadline, "PTVProgramCaption", true),
        new PropDef(PropertyControlClass.LegalValues, "Mode"),
        new PropDef(PropertyControlClass.CheckBox, "PressRamp"),
        new PropDef(PropertyControlClass.Headline, "InjectPhaseCaption", true),
        new PropDef(PropertyControlClass.SimpleEdit, "InjectTime", true),
        new PropDef(PropertyControlClass.SimpleEdit, "InjectPressure", true),
        new PropDef(PropertyControlClass.Headline, "EvapPhaseCaption", true),
        new PropDef(PropertyControlClass.CheckBox, "EvapPhase", true),
        new PropDef(PropertyControlClass.SimpleEdit, "EvapPressure", true),
        new PropDef(PropertyControlClass.SimpleEdit, "EvapRamp", true),
        new PropDef(PropertyControlClass.SimpleEdit, "EvapTemperature", true),
        new PropDef(PropertyControlClass.SimpleEdit, "EvapTime", true),
        new PropDef(PropertyControlClass.Headline, "TransferPhaseCaption", true),
        new PropDef(PropertyControlClass.SimpleEdit, "TransferPressure", true),
        new PropDef(PropertyControlClass.SimpleEdit, "TransferRamp", true),
        new PropDef(PropertyControlClass.SimpleEdit, "TransferTemperature", true),
        new PropDef(PropertyControlClass.SimpleEdit, "TransferTime", true),
        new PropDef(PropertyControlClass.Headline, "CleanPhaseCaption", true),
        new PropDef(PropertyControlClass.CheckBox, "CleanPhase", true),
        new PropDef(PropertyControlClass.SimpleEdit, "CleanFlow", true),
        new PropDef(PropertyControlClass.SimpleEdit, "CleanRamp", true),
        new PropDef(PropertyControlClass.SimpleEdit, "CleanTemperature", true),
        new PropDef(PropertyControlClass.SimpleEdit, "CleanTime", true),
      };
    }

    #endregion

    #region Helper

    /// <summary>
    /// Clears the status labels when off; when on, fills them with the selected injector's symbol
    /// name and the inlet type description.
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
        // Cleared first so the label stays empty when no injector is available or selected.
        laActiveInjector.Text = string.Empty;
        IInjectorDeviceCollection col = m_PlugIn.System.InjectorSubsystem.InjectorDevices;
        if (col != null && col.Count > 0)
        {
          if (col.SelectedInjector != null)
          {
            laActiveInjector.Text = col.SelectedInjector.Symbol.Name;
          }
        }

        laActiveInletType.Text = m_InletTypeDescription;
      }

      if (m_SubPages != null)
      {
        // Sub pages follow the master state.
        m_SubPages.ForEach(elem => { elem.PageEnabled = state; });
      }

      // activate/deactivate only controls and panels ... useCheckbox should be always active, because it has the check functionality
      UpperPanel().Enabled = state;
      LowerPanel().Enabled = state;
      // Throws if Initialize has not run yet.
      m_EditorComponent.Enabled = state;
    }

    private Control UpperPanel()
    {
      return masterInletTemperaturePanel;
    }

    private Control LowerPanel()
    {
      return masterInletSpecialValuesPanel;
    }

    internal MelraRexInletType GetInletType()
    {
      return m_InletType;
    }

    /// <summary>
    /// Indexed by the numeric InletType value; the bounds check in CreateControls protects the
    /// lookup.
    /// </summary>
    internal static string[] c_inlTypes = new[] { "None", "SSL", "PKD", "PTV", "OCI", "HTOCI", "LVOCI", "LVPTV", "Unknown", "PPKD" };

    /// <summary>
    /// ResourceManager.GetString returns null for an unknown key.
    /// </summary>
    private string GetResourceString(string itemName)
    {
      return Properties.InletLabels.ResourceManager.GetString(itemName);
    }

    /// <summary>
    /// Removes children from the end; with deleteHeadlineToo false the first child survives, and an
    /// empty panel is left as it is.
    /// </summary>
    private void ClearPanel(Control c, bool deleteHeadlineToo)
    {
      int num = deleteHeadlineToo ? 0 : 1;
      while (c.Controls.Count > num)
      {
        c.Controls.RemoveAt(c.Controls.Count - 1);
      }
    }

    /// <summary>
    /// True only for the PTV type with a value above 0.5 and a mode that is unknown or starts with
    /// "PTV"; LVPTV also uses the PTV list, but for it this returns false.
    /// </summary>
    private bool MyEnableCondition(double d)
    {
      return (m_InletType == MelraRexInletType.PTV && d > 0.5 &&
              (string.IsNullOrEmpty(m_ActiveInletMode) || m_ActiveInletMode.StartsWith("PTV")));
    }

    /// <summary>
    /// Attached to PressRamp; with a known PTV mode it also needs EvapPhase checked.
    /// </summary>
    private bool EvapPressureEnableConditionByRamp(double d)
    {
      return (m_InletType == MelraRexInletType.PTV && d > 0.5 &&
              (string.IsNullOrEmpty(m_ActiveInletMode) ||
               (m_ActiveInletMode.StartsWith("PTV") && m_EvapPhaseCtrl != null &&
                m_EvapPhaseCtrl.CheckState == CheckState.Checked)));
    }

    /// <summary>
    /// Attached to EvapPhase; with a known PTV mode it also needs PressRamp checked.
    /// </summary>
    private bool EvapPressureEnableCondition(double d)
    {
      return (m_InletType == MelraRexInletType.PTV && d > 0.5 &&
              (string.IsNullOrEmpty(m_ActiveInletMode) ||
               (m_ActiveInletMode.StartsWith("PTV") && m_PressRampCtrl != null &&
                m_PressRampCtrl.CheckState == CheckState.Checked)));
    }

    #endregion

    public string DeviceName => m_Inlet == null ? string.Empty : m_Inlet.Name;

    /// <summary>
    /// Read from an attribute on the inlet device through GcPageHelper.
    /// </summary>
    public int? GcSide => GcPageHelper.GetGcSideAttributeValue(m_Inlet);

    #region Interface IGCInletPage

    /// <summary>
    /// Besides the enabled state, hides or shows the hosting page and passes the value on to the
    /// sub pages.
    /// </summary>
    public bool ShowPageInWizard
    {
      set
      {
        ActivateDeactivatePage(value);
        if (m_Page != null)
        {
          // Visible and Enabled always get the same value.
          m_Page.Visible = m_Page.Enabled = value;
        }

        if (m_SubPages != null)
        {
          m_SubPages.ForEach(elem => { elem.ShowPageInWizard = value; });
        }
      }
    }

    public IDevice Device => m_Inlet;

    #endregion

    public bool PageEnabled
    {
      set => ActivateDeactivatePage(value);
    }

    #region Interface ISupportGcSubPages

    /// <summary>
    /// Ignores duplicates, and does nothing on a page built with the parameterless constructor.
    /// </summary>
    public void AddSubPages(IGcPage subPage)
    {
      if (m_SubPages != null)
      {
        if (!m_SubPages.Contains(subPage))
        {
          m_SubPages.Add(subPage);
        }
      }
    }

    /// <summary>
    /// Returns the live list, so callers see later additions.
    /// </summary>
    public IList<IGcPage> SubPages => m_SubPages;

    #endregion
  }
}
