/*
 * Builds an editor page whose check boxes, text boxes and combo boxes are each bound through
 * SymbolPath to a symbol of the device component, with range labels bound to the same paths.
 * Initialize stores the host page, sets its help topic, hooks the wizard-finish event and links
 * each temperature check box to its text box and label. When the wizard finishes, the handler adds
 * an Inject command step to the first time step of the separation method's block stage.
 */
#region Using
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.Help;
#endregion

namespace Mivotor.DDK.V2.Brimerel.AS3500.EditorPlugIn
{
  public class OptionsPage : 
    UserControl, IInitPage
  {
    /// <summary>
    /// Cast to HelpTopicId in Initialize and assigned to the host page's help support.
    /// </summary>
    private const int OptionsPageHelpTopicId = 16800100;

    /// <summary>
    /// Set by Initialize; the wizard-finish handler reads its Component, and that handler is only
    /// attached in Initialize.
    /// </summary>
    private IPage m_Page;

    public OptionsPage()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The explicit cast below throws InvalidCastException if page does not implement
    /// IPageHelpSupport.
    /// </summary>
    public void Initialize(IPage page, IEditMethod editMethod)
    {
      m_Page = page;

      ((IPageHelpSupport)page).TopicId = (HelpTopicId)OptionsPageHelpTopicId;

      m_Page.Component.WizardFinishEvent += Component_WizardFinishEvent;

      // Each of the three controllers takes the page's component and one check box's Controller,
      // and the matching text box and label go into its ControlledItems; the range labels are not
      // added.
      var enableControllerTemperatureCooler =
        new EnableController(m_Page.Component, m_CheckBoxTempCtrlCooler.Controller);

      enableControllerTemperatureCooler.ControlledItems.Add(m_TextBoxTemperatureCooler);
      enableControllerTemperatureCooler.ControlledItems.Add(m_LabelTemperatureCooler);

      var enableControllerTemperatureHeater =
        new EnableController(m_Page.Component, m_CheckBoxTempCtrlHeater.Controller);

      enableControllerTemperatureHeater.ControlledItems.Add(m_TextBoxTemperatureHeater);
      enableControllerTemperatureHeater.ControlledItems.Add(m_LabelTemperatureHeater);

      var enableControllerTemperatureOven =
        new EnableController(m_Page.Component, m_CheckBoxTempCtrlOven.Controller);

      enableControllerTemperatureOven.ControlledItems.Add(m_TextBoxTemperatureOven);
      enableControllerTemperatureOven.ControlledItems.Add(m_LabelTemperatureOven);
    }

    void Component_WizardFinishEvent(object sender, EventArgs e)
    {
      // IsActive is nullable, so only an explicit false skips the step; null and true both fall
      // through and the Inject step is added.
      if (m_Page.Component.IsActive != null && !m_Page.Component.IsActive.Value)
        return;

      // The as cast yields null if the "Inject" child is not an ICommand, and that null is passed
      // to CreateStep unchanged.
      var command = m_Page.Component.Symbol.Child("Inject") as ICommand;
      var injectStep = m_Page.Component.EditMethod.CreateStep(command, m_Page.Component);
      // Indexes TimeSteps[0], so the stage is assumed to hold at least one time step; the new step
      // is appended after any symbol steps already there.
      m_Page.Component.EditMethod.Stages.GetStage(SeparationMethodStage.Blocks, true).TimeSteps[0].SymbolSteps.Add(injectStep);
    }

    protected override void Dispose(bool disposing)
    {
      // InitializeComponent never assigns components, so this null check keeps Dispose from
      // dereferencing it.
      if ( disposing && components != null) { components.Dispose(); }
      base.Dispose(disposing);
    }

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.GroupBox groupBoxCooler;
    private System.Windows.Forms.Label m_LabelTemperatureCooler;
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox m_CheckBoxTempCtrlCooler;
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxTemperatureCooler;
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelTemperatureCooler;
    private System.Windows.Forms.GroupBox groupBoxHeater;
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox m_CheckBoxTempCtrlHeater;
    private System.Windows.Forms.Label m_LabelTemperatureHeater;
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxTemperatureHeater;
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelTemperatureHeater;
    private System.Windows.Forms.GroupBox groupBoxOven;
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox m_CheckBoxTempCtrlOven;
    private System.Windows.Forms.Label m_LabelTemperatureOven;
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxTemperatureOven;
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelTemperatureOven;
    private System.Windows.Forms.Label m_LabelSampleHeight;
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxSampleHeight;
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelSampleHeight;
    private System.Windows.Forms.Label m_LabelCycleTime;
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxCycleTime;
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelCycleTime;
    private System.Windows.Forms.Label m_LabelReagentA;
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox m_ComboBoxReagentA;
    private System.Windows.Forms.Label m_LabelReagentB;
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox m_ComboBoxReagentB;
    /// <summary>
    /// ReagentA has no range-label field; its range label is a local in InitializeComponent and is
    /// added to Controls directly.
    /// </summary>
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelReagentB;
    private System.Windows.Forms.Label m_LabelReagentC;
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox m_ComboBoxReagentC;
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelReagentC;
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox m_CheckBoxWaitForTemperature;
    private System.Windows.Forms.Label m_LabelInjectionType;
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox m_ComboBoxInjectionType;
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelInjectionType;

    /// <summary>
    /// Layout of the page and its three group boxes is suspended while the controls are created and
    /// bound, and text and placement are read from the resources, then resumed and performed once
    /// at the end.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsPage));
      this.groupBoxCooler = new System.Windows.Forms.GroupBox();
      this.m_CheckBoxTempCtrlCooler = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox();
      this.m_LabelTemperatureCooler = new System.Windows.Forms.Label();
      this.m_TextBoxTemperatureCooler = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
      this.m_RangeLabelTemperatureCooler = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
      this.groupBoxHeater = new System.Windows.Forms.GroupBox();
      this.m_CheckBoxTempCtrlHeater = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox();
      this.m_LabelTemperatureHeater = new System.Windows.Forms.Label();
      this.m_TextBoxTemperatureHeater = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
      this.m_RangeLabelTemperatureHeater = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
      this.groupBoxOven = new System.Windows.Forms.GroupBox();
      this.m_CheckBoxTempCtrlOven = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox();
      this.m_LabelTemperatureOven = new System.Windows.Forms.Label();
      this.m_TextBoxTemperatureOven = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
      this.m_RangeLabelTemperatureOven = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
      this.m_LabelSampleHeight = new System.Windows.Forms.Label();
      this.m_TextBoxSampleHeight = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
      this.m_RangeLabelSampleHeight = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
      this.m_LabelCycleTime = new System.Windows.Forms.Label();
      this.m_TextBoxCycleTime = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
      this.m_RangeLabelCycleTime = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
      this.m_LabelReagentA = new System.Windows.Forms.Label();
      this.m_ComboBoxReagentA = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox();
      Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel rangeLabelReagentA = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
      this.m_LabelReagentB = new System.Windows.Forms.Label();
      this.m_ComboBoxReagentB = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox();
      this.m_RangeLabelReagentB = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
      this.m_LabelReagentC = new System.Windows.Forms.Label();
      this.m_ComboBoxReagentC = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox();
      this.m_RangeLabelReagentC = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
      this.m_CheckBoxWaitForTemperature = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox();
      this.m_LabelInjectionType = new System.Windows.Forms.Label();
      this.m_ComboBoxInjectionType = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox();
      this.m_RangeLabelInjectionType = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
      this.groupBoxCooler.SuspendLayout();
      this.groupBoxHeater.SuspendLayout();
      this.groupBoxOven.SuspendLayout();
      this.SuspendLayout();
      // 
      // groupBoxCooler
      // 
      this.groupBoxCooler.Controls.Add(this.m_CheckBoxTempCtrlCooler);
      this.groupBoxCooler.Controls.Add(this.m_LabelTemperatureCooler);
      this.groupBoxCooler.Controls.Add(this.m_TextBoxTemperatureCooler);
      this.groupBoxCooler.Controls.Add(this.m_RangeLabelTemperatureCooler);
      resources.ApplyResources(this.groupBoxCooler, "groupBoxCooler");
      this.groupBoxCooler.Name = "groupBoxCooler";
      this.groupBoxCooler.TabStop = false;
      // 
      // m_CheckBoxTempCtrlCooler
      // 
      resources.ApplyResources(this.m_CheckBoxTempCtrlCooler, "m_CheckBoxTempCtrlCooler");
      this.m_CheckBoxTempCtrlCooler.Name = "m_CheckBoxTempCtrlCooler";
      this.m_CheckBoxTempCtrlCooler.SymbolPath = "Cooler";
      this.m_CheckBoxTempCtrlCooler.UseVisualStyleBackColor = true;
      // 
      // m_LabelTemperatureCooler
      // 
      resources.ApplyResources(this.m_LabelTemperatureCooler, "m_LabelTemperatureCooler");
      this.m_LabelTemperatureCooler.Name = "m_LabelTemperatureCooler";
      // 
      // m_TextBoxTemperatureCooler
      // 
      this.m_TextBoxTemperatureCooler.HasInfoProvider = true;
      resources.ApplyResources(this.m_TextBoxTemperatureCooler, "m_TextBoxTemperatureCooler");
      this.m_TextBoxTemperatureCooler.Name = "m_TextBoxTemperatureCooler";
      this.m_TextBoxTemperatureCooler.SymbolInfoToolTip = null;
      this.m_TextBoxTemperatureCooler.SymbolPath = "CoolerTemperature.Nominal";
      // 
      // m_RangeLabelTemperatureCooler
      // 
      resources.ApplyResources(this.m_RangeLabelTemperatureCooler, "m_RangeLabelTemperatureCooler");
      this.m_RangeLabelTemperatureCooler.Name = "m_RangeLabelTemperatureCooler";
      this.m_RangeLabelTemperatureCooler.SymbolPath = "CoolerTemperature.Nominal";
      // 
      // groupBoxHeater
      // 
      this.groupBoxHeater.Controls.Add(this.m_CheckBoxTempCtrlHeater);
      this.groupBoxHeater.Controls.Add(this.m_LabelTemperatureHeater);
      this.groupBoxHeater.Controls.Add(this.m_TextBoxTemperatureHeater);
      this.groupBoxHeater.Controls.Add(this.m_RangeLabelTemperatureHeater);
      resources.ApplyResources(this.groupBoxHeater, "groupBoxHeater");
      this.groupBoxHeater.Name = "groupBoxHeater";
      this.groupBoxHeater.TabStop = false;
      // 
      // m_CheckBoxTempCtrlHeater
      // 
      resources.ApplyResources(this.m_CheckBoxTempCtrlHeater, "m_CheckBoxTempCtrlHeater");
      this.m_CheckBoxTempCtrlHeater.Name = "m_CheckBoxTempCtrlHeater";
      this.m_CheckBoxTempCtrlHeater.SymbolPath = "Heater";
      this.m_CheckBoxTempCtrlHeater.UseVisualStyleBackColor = true;
      // 
      // m_LabelTemperatureHeater
      // 
      resources.ApplyResources(this.m_LabelTemperatureHeater, "m_LabelTemperatureHeater");
      this.m_LabelTemperatureHeater.Name = "m_LabelTemperatureHeater";
      // 
      // m_TextBoxTemperatureHeater
      // 
      this.m_TextBoxTemperatureHeater.HasInfoProvider = true;
      resources.ApplyResources(this.m_TextBoxTemperatureHeater, "m_TextBoxTemperatureHeater");
      this.m_TextBoxTemperatureHeater.Name = "m_TextBoxTemperatureHeater";
      this.m_TextBoxTemperatureHeater.SymbolInfoToolTip = null;
      this.m_TextBoxTemperatureHeater.SymbolPath = "HeaterTemperature.Nominal";
      // 
      // m_RangeLabelTemperatureHeater
      // 
      resources.ApplyResources(this.m_RangeLabelTemperatureHeater, "m_RangeLabelTemperatureHeater");
      this.m_RangeLabelTemperatureHeater.Name = "m_RangeLabelTemperatureHeater";
      this.m_RangeLabelTemperatureHeater.SymbolPath = "HeaterTemperature.Nominal";
      // 
      // groupBoxOven
      // 
      this.groupBoxOven.Controls.Add(this.m_CheckBoxTempCtrlOven);
      this.groupBoxOven.Controls.Add(this.m_LabelTemperatureOven);
      this.groupBoxOven.Controls.Add(this.m_TextBoxTemperatureOven);
      this.groupBoxOven.Controls.Add(this.m_RangeLabelTemperatureOven);
      resources.ApplyResources(this.groupBoxOven, "groupBoxOven");
      this.groupBoxOven.Name = "groupBoxOven";
      this.groupBoxOven.TabStop = false;
      // 
      // m_CheckBoxTempCtrlOven
      // 
      resources.ApplyResources(this.m_CheckBoxTempCtrlOven, "m_CheckBoxTempCtrlOven");
      this.m_CheckBoxTempCtrlOven.Name = "m_CheckBoxTempCtrlOven";
      this.m_CheckBoxTempCtrlOven.SymbolPath = "Oven";
      this.m_CheckBoxTempCtrlOven.UseVisualStyleBackColor = true;
      // 
      // m_LabelTemperatureOven
      // 
      resources.ApplyResources(this.m_LabelTemperatureOven, "m_LabelTemperatureOven");
      this.m_LabelTemperatureOven.Name = "m_LabelTemperatureOven";
      // 
      // m_TextBoxTemperatureOven
      // 
      this.m_TextBoxTemperatureOven.HasInfoProvider = true;
      resources.ApplyResources(this.m_TextBoxTemperatureOven, "m_TextBoxTemperatureOven");
      this.m_TextBoxTemperatureOven.Name = "m_TextBoxTemperatureOven";
      this.m_TextBoxTemperatureOven.SymbolInfoToolTip = null;
      this.m_TextBoxTemperatureOven.SymbolPath = "OvenTemperature.Nominal";
      // 
      // m_RangeLabelTemperatureOven
      // 
      resources.ApplyResources(this.m_RangeLabelTemperatureOven, "m_RangeLabelTemperatureOven");
      this.m_RangeLabelTemperatureOven.Name = "m_RangeLabelTemperatureOven";
      this.m_RangeLabelTemperatureOven.SymbolPath = "OvenTemperature.Nominal";
      // 
      // m_LabelSampleHeight
      // 
      resources.ApplyResources(this.m_LabelSampleHeight, "m_LabelSampleHeight");
      this.m_LabelSampleHeight.Name = "m_LabelSampleHeight";
      // 
      // m_TextBoxSampleHeight
      // 
      this.m_TextBoxSampleHeight.HasInfoProvider = true;
      resources.ApplyResources(this.m_TextBoxSampleHeight, "m_TextBoxSampleHeight");
      this.m_TextBoxSampleHeight.Name = "m_TextBoxSampleHeight";
      this.m_TextBoxSampleHeight.SymbolInfoToolTip = null;
      this.m_TextBoxSampleHeight.SymbolPath = "SampleHeight";
      // 
      // m_RangeLabelSampleHeight
      // 
      resources.ApplyResources(this.m_RangeLabelSampleHeight, "m_RangeLabelSampleHeight");
      this.m_RangeLabelSampleHeight.Name = "m_RangeLabelSampleHeight";
      this.m_RangeLabelSampleHeight.SymbolPath = "SampleHeight";
      // 
      // m_LabelCycleTime
      // 
      resources.ApplyResources(this.m_LabelCycleTime, "m_LabelCycleTime");
      this.m_LabelCycleTime.Name = "m_LabelCycleTime";
      // 
      // m_TextBoxCycleTime
      // 
      this.m_TextBoxCycleTime.HasInfoProvider = true;
      resources.ApplyResources(this.m_TextBoxCycleTime, "m_TextBoxCycleTime");
      this.m_TextBoxCycleTime.Name = "m_TextBoxCycleTime";
      this.m_TextBoxCycleTime.SymbolInfoToolTip = null;
      this.m_TextBoxCycleTime.SymbolPath = "CycleTime";
      // 
      // m_RangeLabelCycleTime
      // 
      resources.ApplyResources(this.m_RangeLabelCycleTime, "m_RangeLabelCycleTime");
      this.m_RangeLabelCycleTime.Name = "m_RangeLabelCycleTime";
      this.m_RangeLabelCycleTime.SymbolPath = "CycleTime";
      // 
      // m_LabelReagentA
      // 
      resources.ApplyResources(this.m_LabelReagentA, "m_LabelReagentA");
      this.m_LabelReagentA.Name = "m_LabelReagentA";
      // 
      // m_ComboBoxReagentA
      // 
      this.m_ComboBoxReagentA.FormattingEnabled = true;
      resources.ApplyResources(this.m_ComboBoxReagentA, "m_ComboBoxReagentA");
      this.m_ComboBoxReagentA.Name = "m_ComboBoxReagentA";
      this.m_ComboBoxReagentA.SymbolPath = "ReagentA";
      // 
      // m_RangeLabelReagentA
      // 
      resources.ApplyResources(rangeLabelReagentA, "m_RangeLabelReagentA");
      rangeLabelReagentA.Name = "m_RangeLabelReagentA";
      rangeLabelReagentA.SymbolPath = "ReagentA";
      // 
      // m_LabelReagentB
      // 
      resources.ApplyResources(this.m_LabelReagentB, "m_LabelReagentB");
      this.m_LabelReagentB.Name = "m_LabelReagentB";
      // 
      // m_ComboBoxReagentB
      // 
      this.m_ComboBoxReagentB.FormattingEnabled = true;
      resources.ApplyResources(this.m_ComboBoxReagentB, "m_ComboBoxReagentB");
      this.m_ComboBoxReagentB.Name = "m_ComboBoxReagentB";
      this.m_ComboBoxReagentB.SymbolPath = "ReagentB";
      // 
      // m_RangeLabelReagentB
      // 
      resources.ApplyResources(this.m_RangeLabelReagentB, "m_RangeLabelReagentB");
      this.m_RangeLabelReagentB.Name = "m_RangeLabelReagentB";
      this.m_RangeLabelReagentB.SymbolPath = "ReagentB";
      // 
      // m_LabelReagentC
      // 
      resources.ApplyResources(this.m_LabelReagentC, "m_LabelReagentC");
      this.m_LabelReagentC.Name = "m_LabelReagentC";
      // 
      // m_ComboBoxReagentC
      // 
      this.m_ComboBoxReagentC.FormattingEnabled = true;
      resources.ApplyResources(this.m_ComboBoxReagentC, "m_ComboBoxReagentC");
      this.m_ComboBoxReagentC.Name = "m_ComboBoxReagentC";
      this.m_ComboBoxReagentC.SymbolPath = "ReagentC";
      // 
      // m_RangeLabelReagentC
      // 
      resources.ApplyResources(this.m_RangeLabelReagentC, "m_RangeLabelReagentC");
      this.m_RangeLabelReagentC.Name = "m_RangeLabelReagentC";
      this.m_RangeLabelReagentC.SymbolPath = "ReagentC";
      // 
      // m_CheckBoxWaitForTemperature
      // 
      resources.ApplyResources(this.m_CheckBoxWaitForTemperature, "m_CheckBoxWaitForTemperature");
      this.m_CheckBoxWaitForTemperature.Name = "m_CheckBoxWaitForTemperature";
      this.m_CheckBoxWaitForTemperature.SymbolPath = "WaitForTemperature";
      this.m_CheckBoxWaitForTemperature.UseVisualStyleBackColor = true;
      // 
      // m_LabelInjectionType
      // 
      this.m_LabelInjectionType.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
      resources.ApplyResources(this.m_LabelInjectionType, "m_LabelInjectionType");
      this.m_LabelInjectionType.Name = "m_LabelInjectionType";
      // 
      // m_ComboBoxInjectionType
      // 
      this.m_ComboBoxInjectionType.FormattingEnabled = true;
      resources.ApplyResources(this.m_ComboBoxInjectionType, "m_ComboBoxInjectionType");
      this.m_ComboBoxInjectionType.Name = "m_ComboBoxInjectionType";
      this.m_ComboBoxInjectionType.SymbolPath = "InjectionType";
      // 
      // m_RangeLabelInjectionType
      // 
      resources.ApplyResources(this.m_RangeLabelInjectionType, "m_RangeLabelInjectionType");
      this.m_RangeLabelInjectionType.Name = "m_RangeLabelInjectionType";
      this.m_RangeLabelInjectionType.SymbolPath = "InjectionType";
      // 
      // OptionsPage
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.m_LabelInjectionType);
      this.Controls.Add(this.m_ComboBoxInjectionType);
      this.Controls.Add(this.m_RangeLabelInjectionType);
      this.Controls.Add(this.groupBoxCooler);
      this.Controls.Add(this.groupBoxHeater);
      this.Controls.Add(this.groupBoxOven);
      this.Controls.Add(this.m_LabelSampleHeight);
      this.Controls.Add(this.m_TextBoxSampleHeight);
      this.Controls.Add(this.m_RangeLabelSampleHeight);
      this.Controls.Add(this.m_LabelCycleTime);
      this.Controls.Add(this.m_TextBoxCycleTime);
      this.Controls.Add(this.m_RangeLabelCycleTime);
      this.Controls.Add(this.m_LabelReagentA);
      this.Controls.Add(this.m_ComboBoxReagentA);
      this.Controls.Add(rangeLabelReagentA);
      this.Controls.Add(this.m_LabelReagentB);
      this.Controls.Add(this.m_ComboBoxReagentB);
      this.Controls.Add(this.m_RangeLabelReagentB);
      this.Controls.Add(this.m_LabelReagentC);
      this.Controls.Add(this.m_ComboBoxReagentC);
      this.Controls.Add(this.m_RangeLabelReagentC);
      this.Controls.Add(this.m_CheckBoxWaitForTemperature);
      this.Name = "OptionsPage";
      this.groupBoxCooler.ResumeLayout(false);
      this.groupBoxCooler.PerformLayout();
      this.groupBoxHeater.ResumeLayout(false);
      this.groupBoxHeater.PerformLayout();
      this.groupBoxOven.ResumeLayout(false);
      this.groupBoxOven.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
  }
}
