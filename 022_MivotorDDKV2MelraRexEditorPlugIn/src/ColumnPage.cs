/*
 * Builds the GC column page for a carrier device. The constructor adds controls that depend on the
 * plug-in's IsFocus flag. With focus set, the gradient panel is dropped and a flow mode selector
 * is added, together with flow and pressure switches whose enabled state follows the selected
 * mode. A vacuum correction control is always added. Initialize, called later, sets the help topic
 * and subscribes to page entry; without focus it also fills the gradient panel with a
 * GcRampComponent built from flow and pressure ramp descriptions. On page entry, the use-column
 * checkbox decides whether the page is active, and the event handlers keep each nominal value
 * control enabled only when its mode and checkbox allow it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid.GcRampGrid;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.DDK.V2.MelraRex.EditorPlugIn.Properties;
using Mivotor.Chromeleon.Help;

namespace Mivotor.DDK.V2.MelraRex.EditorPlugIn
{
	public class ColumnPage : UserControl, IInitPage, IGcPage
	{
    /// <summary>
    /// Null until Initialize; ActivateDeactivatePage checks for that before use.
    /// </summary>
    private IEditorComponent m_EditorComp;
    private readonly MelraRexPlugIn m_MelraRexPlugIn;

    //Controls
    private GcRampComponent m_GcGradientComponent;

    private ControlledPropertyControl m_FlowCtrl;
    private ControlledPropertyControl m_PressCtrl;
    private SimpleNumericPropertyControl m_NominalFlowCtrl;
    private SimpleNumericPropertyControl m_NominalPressureCtrl;

    //PropNames
    private const string m_FlowCtrlPropName = "FlowCtrl";
    /// <summary>
    /// Both constants serve twice: as property names on the carrier and as keys into ColumnLabels.
    /// </summary>
    private const string m_PressCtrlPropName = "PressureCtrl";

    private readonly IDevice m_Carrier;
		
    private IPage m_Page;

    private IContainer components;
    private CheckBox checkBoUseColumn;
    private Panel m_GradientPanel;
    private FlowLayoutPanel m_AdditionalColumParamsPanel;

		/// <summary>
		/// Runs only the designer layout; carrier and plug-in stay null and CreateControls is not
		/// called.
		/// </summary>
		public ColumnPage()
		{
			InitializeComponent();
		}

		public ColumnPage(IDevice carrier, MelraRexPlugIn plugIn)
		{
			InitializeComponent();
			m_MelraRexPlugIn = plugIn;
			m_Carrier = carrier;
			// Needs the plug-in and carrier assigned and the panels created by InitializeComponent
			// first.
			CreateControls();
		}

		public void Initialize(IPage page, IEditMethod editMethod)
		{
			IPageHelpSupport pageHelp = page as IPageHelpSupport;
			if (pageHelp != null)
			{
				pageHelp.TopicId = HelpTopicId.Mivotor_ChromeleonOffline_DDK_MelraRex_GC_Column;
			}
			m_Page = page;
			m_EditorComp = page.Component;

			// Page entry is what later decides, through the checkbox, whether the page starts
			// active.
			m_EditorComp.PageEnterEvent += PageEnterEvent;
			// Both descriptions are built in every mode but are used only when the ramp component
			// is created below.
			List<GcRampDescription> rampDescriptions = new List<GcRampDescription>();
			rampDescriptions.Add(GcRampDescription.CreateDefaultFlowRampDescription(m_Carrier, 1, null));
			rampDescriptions.Add(GcRampDescription.CreateDefaultPressureRampDescription(m_Carrier, 0, null));

			
			// In focus mode CreateControls has already set m_GradientPanel to null, so
			// m_GcGradientComponent stays null here.
			if (!m_MelraRexPlugIn.IsFocus)
			{
				m_GcGradientComponent = new GcRampComponent { Dock = DockStyle.Fill };
				m_GradientPanel.Controls.Add(m_GcGradientComponent);

				m_GcGradientComponent.Initialize(page.Component, rampDescriptions);
			}
		}

		private void CreateControls()
		{
      if (m_MelraRexPlugIn.IsFocus)
      {
				// Removed and nulled so ActivateDeactivatePage skips the panel in focus mode.
				Controls.Remove(m_GradientPanel);
				m_GradientPanel = null;

				//FlowMode
				LegalValuesPropertyControl flowModeControl = AdvancedControlFactory.CreateLegalValuesPropertyControl(
					m_Carrier, "FlowMode", ColumnLabels.FlowMode);
				// If the carrier yields no flow mode control, none of the flow or pressure
				// controls are made and their fields stay null.
				if (flowModeControl != null)
				{
					flowModeControl.AttachToSelectedValueChanged(OnFlowModeChanged);
					m_AdditionalColumParamsPanel.Controls.Add(flowModeControl);
    
					//flow
					m_FlowCtrl = AdvancedControlFactory.CreateControlledPropertyControl(m_Carrier, m_FlowCtrlPropName,
						GetResourceString(m_FlowCtrlPropName));
					m_NominalFlowCtrl = AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Carrier, "Flow.Nominal",
						GetResourceString("Flow"));
					if (m_FlowCtrl != null)
					{
						// The nominal value control is nested in the controlled control, so the
						// check box gates it.
						m_FlowCtrl.AddControl(m_NominalFlowCtrl);
						m_FlowCtrl.AttachToCheckChanged(OnFlowCtrlCheckChanged);
						m_AdditionalColumParamsPanel.Controls.Add(m_FlowCtrl);
					}
    
					//Pressure
					m_PressCtrl = AdvancedControlFactory.CreateControlledPropertyControl(m_Carrier, m_PressCtrlPropName,
						GetResourceString(m_PressCtrlPropName));
					m_NominalPressureCtrl = AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Carrier,
						"Pressure.Nominal",
						GetResourceString("Pressure"));
					if (m_PressCtrl != null)
					{
						m_PressCtrl.AddControl(m_NominalPressureCtrl);
						m_PressCtrl.AttachToCheckChanged(OnPressureCtrlCheckChanged);
						m_AdditionalColumParamsPanel.Controls.Add(m_PressCtrl);
					}

					// The flow switch is enabled only while the selected value equals FlowRamp,
					// and the pressure switch only while it equals PressureRamp; both sides are
					// compared as ints.
					flowModeControl.AddEnableCondition(d => ((int) d) == (int) FlowMode.FlowRamp,
																						 new List<Control> { m_FlowCtrl });
					flowModeControl.AddEnableCondition(d => ((int) d) == (int) FlowMode.PressureRamp,
																						 new List<Control> { m_PressCtrl });
				}
      }

			//Vacuum correction
			LegalValuesPropertyControl vacuumCorrCtrl =
				AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Carrier, "VacuumCorrection",
					ColumnLabels.VacuumCorrection);
			// Added in every mode and after the flow controls, so it comes last in the panel.
			m_AdditionalColumParamsPanel.Controls.Add(vacuumCorrCtrl);

			//Allign controls
			AdvancedControlsLayoutManager layoutManager = new AdvancedControlsLayoutManager();
			layoutManager.AlignControlsAccordingToLabels(m_AdditionalColumParamsPanel);
		}

		/// <summary>
		/// Sets the control's enabled state every time, but changes its editor component only once
		/// the method is modified or open in ModifyMethod mode.
		/// </summary>
		private void ChangeFlowMode(bool active, SimpleNumericPropertyControl control)
		{
			if (control != null)
			{
				control.Enabled = active;
				if (control.EditorComponent != null)
				{
					if (m_EditorComp.EditMethod.Modified || m_EditorComp.EditMethod.Mode == EditMode.ModifyMethod)
					{
						control.EditorComponent.Enabled = active;
					}
				}
			}
		}

    private string GetResourceString(string itemName)
    {
      return ColumnLabels.ResourceManager.GetString(itemName);
    }

    #region event handling
    private void PageEnterEvent(object sender, PageEnterArgs e)
    {
			// In ModifyMethod mode the page is always active and the user cannot switch it off.
			if (m_EditorComp.EditMethod.Mode == EditMode.ModifyMethod)
			{
				checkBoUseColumn.Visible = false;
				checkBoUseColumn.Checked = true;
			}
			else
			{
				checkBoUseColumn.Visible = true;
				// Otherwise the box starts checked only when the helper finds steps for the
				// carrier in the edit method.
				checkBoUseColumn.Checked =
					AdvancedControlsHelper.CheckMethodForSymbolStepsOfDevice(m_Carrier, m_EditorComp.EditMethod);
			}
		  // Called directly because CheckedChanged fires only when Checked actually changes; if it
		  // already held the value, the handler would not run.
		  ActivateDeactivatePage(checkBoUseColumn.Checked);
		}

    private void OnFlowCtrlCheckChanged(object sender, EventArgs args)
    {
			// Both conditions are needed: Enabled reflects the FlowRamp enable condition and
			// CheckState the user's choice, so an unchecked or mode-disabled switch turns the
			// nominal control off.
			bool active = (m_FlowCtrl.Enabled && m_FlowCtrl.CheckState == CheckState.Checked);

	    ChangeFlowMode(active, m_NominalFlowCtrl);
    }

    private void OnPressureCtrlCheckChanged(object sender, EventArgs args)
    {
      bool active = (m_PressCtrl.Enabled && m_PressCtrl.CheckState == CheckState.Checked);

			ChangeFlowMode(active, m_NominalPressureCtrl);
    }

		private void checkBoUseColumn_CheckedChanged(object sender, EventArgs e)
		{
			ActivateDeactivatePage(checkBoUseColumn.Checked);
		}

		private void OnFlowModeChanged(object sender, EventArgs e)
    {
			ComboBox modeCombobox = sender as ComboBox;
			// SelectedIndex is cast straight to FlowMode, so the list order must match the enum;
			// -1 (nothing selected) is ignored.
			if (modeCombobox != null && modeCombobox.SelectedIndex >= 0)
			{
				switch ((FlowMode)modeCombobox.SelectedIndex)
				{
					case FlowMode.FlowRamp:
						// Uses the check state only; the enable condition bound to the mode
						// handles the switch itself.
						ChangeFlowMode(m_FlowCtrl.CheckState == CheckState.Checked, m_NominalFlowCtrl);
						ChangeFlowMode(false, m_NominalPressureCtrl);
						break;
					case FlowMode.PressureRamp:
						ChangeFlowMode(false, m_NominalFlowCtrl);
						ChangeFlowMode(m_PressCtrl.CheckState == CheckState.Checked, m_NominalPressureCtrl);
						break;
					case FlowMode.ConstFlowAndPressure:
					// Constant mode and any unknown index both turn off the two nominal value
					// controls.
					default:
						ChangeFlowMode(false, m_NominalFlowCtrl);
						ChangeFlowMode(false, m_NominalPressureCtrl);
						break;
				}
			}
    }
    #endregion

    /// <summary>
    /// This Method activates or deactivates the page based on the use column checkbox
    /// if not in modify mode
    /// </summary>
    /// <param name="state">The enabled state to apply</param>
    private void ActivateDeactivatePage(bool state)
    {
      // Null before Initialize.
      if (m_EditorComp != null)
      {
        // The same state is applied to the params panel and, when they exist, to the gradient
        // panel and the ramp component.
        m_EditorComp.Enabled = state;
      }
      m_AdditionalColumParamsPanel.Enabled = state;

      if (m_GradientPanel != null)
      {
        m_GradientPanel.Enabled = state;
      }

      if (m_GcGradientComponent != null)
      {
        m_GcGradientComponent.Enabled = state;
      }
    }

    /// <summary>
    /// Name of the device, empty string by default.
    /// </summary>
    public string DeviceName
    {
      get { return (m_Carrier == null) ? string.Empty : m_Carrier.Name; }
    }

    /// <summary>
    /// Interface defined by IGcPage.
    /// </summary>
    public int? GcSide
    {
      get
      {
        // Read from an attribute of the carrier device through GcPageHelper.
        int? value = GcPageHelper.GetGcSideAttributeValue(m_Carrier);
        return value;
      }
    }

    /// <summary>
    /// Interface defined by IGcPage.
    /// </summary>
    public bool ShowPageInWizard
    {
			set
			{
				// Also hides the hosting page; before Initialize m_Page is null, so only the
				// controls change.
				ActivateDeactivatePage(value);

				if (m_Page != null)
				{
					m_Page.Enabled = value;
					m_Page.Visible = value;
				}
			}
    }

		/// <summary>
		/// Interface defined by IGcPage.
		/// </summary>
		public IDevice Device
		{
			get { return m_Carrier; }
		}

		/// <summary>
		/// Interface defined by IGcPage.
		/// </summary>
    public bool PageEnabled
    {
      // Unlike ShowPageInWizard, this leaves the hosting page's Enabled and Visible untouched.
      set { ActivateDeactivatePage(value); }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout; the checkbox's CheckedChanged handler is wired here, before any Initialize
    /// call.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(ColumnPage));
      checkBoUseColumn = new CheckBox();
      m_GradientPanel = new Panel();
      m_AdditionalColumParamsPanel = new FlowLayoutPanel();
      SuspendLayout();
      // 
      // checkBoUseColumn
      // 
      resources.ApplyResources(checkBoUseColumn, "checkBoUseColumn");
      checkBoUseColumn.Name = "checkBoUseColumn";
      checkBoUseColumn.UseVisualStyleBackColor = true;
      checkBoUseColumn.CheckedChanged += checkBoUseColumn_CheckedChanged;
      // 
      // m_GradientPanel
      // 
      resources.ApplyResources(m_GradientPanel, "m_GradientPanel");
      m_GradientPanel.Name = "m_GradientPanel";
      // 
      // m_AdditionalColumParamsPanel
      // 
      resources.ApplyResources(m_AdditionalColumParamsPanel, "m_AdditionalColumParamsPanel");
      m_AdditionalColumParamsPanel.Name = "m_AdditionalColumParamsPanel";
      // 
      // ColumnPage
      // 
      resources.ApplyResources(this, "$this");
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(m_AdditionalColumParamsPanel);
      Controls.Add(m_GradientPanel);
      Controls.Add(checkBoUseColumn);
      Name = "ColumnPage";
      ResumeLayout(false);
      PerformLayout();
    }
	}
}
