/*
 * A WinForms page for editing the settings of an embedded headspace sampler in an instrument
 * method, where each control is bound to a device symbol through its SymbolPath. The constructor
 * builds the controls and keeps the sampler symbol and device model. The editor must then call
 * IInitPage.Initialize, which stores the page, finds the matching injector device and subscribes
 * to injector selection changes. From then on, selection events enable or disable the whole page.
 * Changes to the combo box and check boxes re-run EnableDisableControls, which enables or disables
 * the dependent fields from the current injection mode and check states.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Mivotor.Chromeleon.DDK.V2.Diagnostics;
using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client.Interaction;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client.Descriptions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.Help;

#endregion Using directives

namespace Mivotor.DDK.V2.GalleVan.TurboMatrix.EditorPlugIn
{
	/// <summary>
	/// This UserControl allows to change the properties of a GalleVan 
	/// TurboMatrix Headspace embedded samplers
	/// </summary>
	public class SamplerPage : UserControl, IInitPage
	{
		#region Construction

		/// <summary>
		/// Create a new instance of SamplerPage.
		/// </summary>
		/// <param name="sampler">
		/// The sampler symbol that passes the selection state of the PlugIn.
		/// </param>
		/// <param name="devModel">
		/// The device model that knows the available devices and their
		/// symbols</param>
		public SamplerPage(ISymbol sampler, IDeviceModel devModel)
		{
			// Builds the controls and hooks the change handlers before the symbol and device model
			// are stored.
			this.InitializeComponent();

			// These two values are only kept here; Initialize uses them to build the
			// BasicInjectorComponent.
			m_Sampler = sampler;
			m_DevModel = devModel;
		}
		#endregion Construction

		#region IInitPage Members

		void IInitPage.Initialize(IPage page, IEditMethod editMethod)
		{
			// A page that does not implement IPageHelpSupport gets no help topic, and
			// initialization carries on.
			IPageHelpSupport helpSupport = page as IPageHelpSupport;
			if (helpSupport != null)
				helpSupport.TopicId = (HelpTopicId)28600100;

			// m_Page is assigned only here, yet UpdateEnablePlugIn and EnableDisableControl
			// dereference it, so those paths depend on Initialize having run first.
			m_Page = page;

			// The component is used only to resolve the injector device for this sampler. Its
			// auto-enable is switched off, and the page's enabled state is set in
			// OnApplyInjectorSelection instead.
			BasicInjectorComponent comp = new BasicInjectorComponent(m_DevModel, m_Sampler);
			comp.AutoEnableDeviceComponentOnSelectionChange = false;
			m_InjectorDev = comp.InjectorDevice;

			m_InjectorCollection = page.Component.SystemComponent.InjectorSubsystem.InjectorDevices;
			m_InjectorCollection.OnApplyInjectorSelection += 
					new EventHandler<InjectorSelectionChangeArgs>(this.OnApplyInjectorSelection);

			// initialize the Enable controller
			m_EnableControllerInjectPressure = new EnableController(page.Component,
					(PropertyStepController)this.checkBoHighPressInject.Controller);
			// The high-pressure-injection check box's step controller becomes the source for an
			// EnableController over the pressure label, text box and range label.
			m_EnableControllerInjectPressure.ControlledItems.AddRange(
					new Control[] { this.laInjectPressure, this.teboInjectPressure,
					this.laRangeInjectPressure});

			// The oven-temperature-control check box drives its label, text box and range label in
			// the same way.
			m_EnableControllerOvenTemp = new EnableController(page.Component,
					(PropertyStepController)this.checkBoOvenTempCtrl.Controller);
			m_EnableControllerOvenTemp.ControlledItems.AddRange(
					new Control[] { this.laOvenTemperature, this.teboOvenTemperature,
					this.laRangeOvenTemperature});
		}

		#endregion IInitPage Members

		#region - Enable/Disable the Page
		private void OnApplyInjectorSelection(Object sender, 
				InjectorSelectionChangeArgs e)
		{
			// Only the two apply contexts also push the selection state into the method component;
			// any other context changes only the page's Enabled flag.
			bool updateScript = 
					e.Context == DeviceSelectionChangeContext.ApplySelection ||
					e.Context == DeviceSelectionChangeContext.ApplySelectionManually;
			UpdateEnablePlugIn(updateScript);
		}

		private void UpdateEnablePlugIn(bool updateScript)
		{
			// The page follows the injector's Selected flag on every selection event, whatever the
			// context.
			m_Page.Enabled = m_InjectorDev.Selected;
			if(updateScript)
			{
				// Component.Enabled is changed only when updateScript is true, so a selection
				// change outside an apply context leaves the component untouched.
				m_Page.Component.Enabled = m_InjectorDev.Selected;
			}
		}
		#endregion Enable Control

		#region - Enable/Disable Controls
		/// <summary>
		/// A null control is ignored. For controls backed by an editor component, the second
		/// SetEnabled argument is true in Edit mode, or in Create mode once the method is modified.
		/// For example, a freshly created, unmodified method passes false.
		/// </summary>
		private void EnableDisableControl(Control ctrl, bool enabled)
		{
			if (ctrl != null)
			{
				ctrl.Enabled = enabled;
				ISupportEditorComponent isSupport = ctrl as ISupportEditorComponent;
				if (isSupport != null)
				{
					IEditMethod method = m_Page.Component.EditMethod;
					isSupport.EditorComponent.SetEnabled(enabled,
							(method.Modified && (method.Mode == EditMode.Create)) ||
							method.Mode == EditMode.Edit);
				}
			}
		}
		/// <summary>
		/// Call this method when a ValueChanged of a control is fired.
		/// </summary>
		private void EnableDisableControls()
		{
			// Injections per vial is enabled only in MHE mode; vial venting and GC cycle time are
			// enabled only outside MHE. Venting time is enabled when venting is checked or the
			// mode is MHE. For example, in Progressive mode with venting unchecked, both
			// injections per vial and venting time are disabled.
			EnableDisableControl(this.teboInjectionsPerVial,
					(m_InjectionMode == InjectionMode.MHE));

			EnableDisableControl(this.checkBoVialVenting,
					(m_InjectionMode != InjectionMode.MHE));

			EnableDisableControl(this.teboVentingTime,
					(checkBoVialVenting.Checked || (m_InjectionMode == InjectionMode.MHE)));

			EnableDisableControl(this.teboGCCycleTime,
					(m_InjectionMode != InjectionMode.MHE));

			// A checked follow-oven box disables both the needle and the transfer
			// temperature-control check boxes.
			EnableDisableControl(this.checkBoNeedleTempCtrl,
					(checkBoFollowOven.Checked == false));

			// The needle label, text box and range label need three things: their control box
			// checked, the follow-oven box enabled, and the follow-oven box unchecked.
			EnableDisableControl(this.laNeedleTemperature,
					(this.checkBoNeedleTempCtrl.Checked == true) && 
					this.checkBoFollowOven.Enabled && 
					(this.checkBoFollowOven.Checked == false));

			EnableDisableControl(this.teboNeedleTemperature,
					(this.checkBoNeedleTempCtrl.Checked == true) && 
					this.checkBoFollowOven.Enabled && 
					(this.checkBoFollowOven.Checked == false));

			EnableDisableControl(this.laRangeNeedleTemperature,
					(this.checkBoNeedleTempCtrl.Checked == true) && 
					this.checkBoFollowOven.Enabled && 
					(this.checkBoFollowOven.Checked == false));


			// The transfer-temperature controls follow the same three-part rule as the needle
			// ones.
			EnableDisableControl(this.checkBoTransferTempCtrl,
					(checkBoFollowOven.Checked == false));

			EnableDisableControl(this.laTransferTemperature,
					(this.checkBoTransferTempCtrl.Checked == true) && 
					this.checkBoFollowOven.Enabled && 
					(this.checkBoFollowOven.Checked == false));

			EnableDisableControl(this.teboTransferTemperature,
					(this.checkBoTransferTempCtrl.Checked == true) && 
					this.checkBoFollowOven.Enabled && 
					(this.checkBoFollowOven.Checked == false));

			EnableDisableControl(this.laRangeTransferTemperature,
					(this.checkBoTransferTempCtrl.Checked == true) && 
					this.checkBoFollowOven.Enabled && 
					(this.checkBoFollowOven.Checked == false));
		}
		#endregion Enable Control

		/// <summary>
		/// Resetting to Unknown first means that a missing controller, a non-numeric symbol value
		/// or an empty value all leave the mode Unknown. Because Unknown is not MHE, the MHE-only
		/// fields are then disabled and the non-MHE fields enabled.
		/// </summary>
		private void coboInjectMode_SelectedIndexChanged(object sender, EventArgs e)
		{
			m_InjectionMode = InjectionMode.Unknown;

			if(this.coboInjectMode.Controller != null)
			{
				INumericSymbolValue num = 
						((PropertyStepController) this.coboInjectMode.Controller).SymbolValue as
						INumericSymbolValue;
				if(num != null)
				{
					if(num.Value.HasValue)
					{
						// The numeric value is cast through int, so 2 maps to MHE and 1 to
						// Progressive, and any fraction is truncated.
						m_InjectionMode = (InjectionMode)(int) num.Value.Value;
					}
				}
			}
			EnableDisableControls();
		}

		/// <summary>
		/// Every check-box handler recomputes the full set of enabled states, not only the controls
		/// that depend on the sender.
		/// </summary>
		private void checkBoVialVenting_CheckedChanged(object sender, EventArgs e)
		{
			EnableDisableControls();
		}

		private void checkBoNeedleTempCtrl_CheckedChanged(object sender, EventArgs e)
		{
			EnableDisableControls();
		}

		private void checkBoTransferTempCtrl_CheckedChanged(object sender, EventArgs e)
		{
			EnableDisableControls();
		}

		private void checkBoFollowOven_CheckedChanged(object sender, EventArgs e)
		{
			EnableDisableControls();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container is disposed only on an explicit dispose, not from a
			// finalizer.
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region - Fields
		/// <summary>
		/// Single is 0, and Progressive and MHE follow as 1 and 2, which matches the integer cast
		/// in coboInjectMode_SelectedIndexChanged.
		/// </summary>
		private enum InjectionMode
		{
			Unknown = -1,
			Single = 0x00,
			Progressive,
			MHE
		}

		/// <summary>
		/// Starts as Single and stays so until the combo box raises SelectedIndexChanged.
		/// </summary>
		InjectionMode m_InjectionMode = InjectionMode.Single;
		readonly ISymbol m_Sampler;
		readonly IDeviceModel m_DevModel;
		/// <summary>
		/// Kept so the selection-change subscription made in Initialize has its source available.
		/// </summary>
		IInjectorDeviceCollection m_InjectorCollection;
		IPage m_Page;
		IInjectorDevice m_InjectorDev;

		/// <summary>
		/// Each controller manages the enabled state of one group of three controls, tied to the
		/// check box given in Initialize.
		/// </summary>
		EnableController m_EnableControllerInjectPressure;
		EnableController m_EnableControllerOvenTemp;

		private Label laInjectionsPerVial;
		private PropertyStepTextBox teboInjectionsPerVial;
		private PropertyRangeLabel laRangeInjectionsPerVial;
		private Label laFlowRate;
		private PropertyStepTextBox teboFlowRate;
		private PropertyRangeLabel laRangeFlowRate;
		private PropertyRangeLabel laRangeInjectMode;
		private Label laInjectMode;
		private PropertyStepComboBox coboInjectMode;
		private Label laVentingTime;
		private PropertyStepTextBox teboVentingTime;
		private PropertyRangeLabel laRangeVentingTime;
		private PropertyStepCheckBox checkBoVialVenting;
		private SeparatorLine separatorLine1;
		private Label laWithdrawTime;
		private PropertyStepTextBox teboWithdrawTime;
		private PropertyRangeLabel laRangeWithdrawTime;
		private PropertyStepCheckBox checkBoShaker;
		private PropertyStepCheckBox checkBoWaterTrap;
		private Label laIncubationTime;
		private PropertyStepTextBox teboIncubationTime;
		private PropertyRangeLabel laRangeIncubationTime;
		private Label laPressTime;
		private PropertyStepTextBox teboPressTime;
		private PropertyRangeLabel laRangePressTime;
		private Label laGCCycleTime;
		private PropertyStepTextBox teboGCCycleTime;
		private PropertyRangeLabel laRangeGCCycleTime;
		private Label laPostCryoTime;
		private PropertyStepTextBox teboPostCryoTime;
		private PropertyRangeLabel laRangePostCryoTime;
		private Label laPreCryoTime;
		private PropertyStepTextBox teboPreCryoTime;
		private PropertyRangeLabel laRangePreCryoTime;
		private PropertyStepCheckBox checkBoCryoFocus;
		private PropertyStepCheckBox checkBoFollowOven;
		private PropertyStepCheckBox checkBoHighPressInject;
		private Label laInjectPressure;
		private PropertyStepTextBox teboInjectPressure;
		private PropertyRangeLabel laRangeInjectPressure;
		private SeparatorLine separatorLine2;
		private Label laCryoTemperature;
		private PropertyStepTextBox teboCryoTemperature;
		private PropertyRangeLabel laRangeCryoTemperature;
		private Label laColumnPressure;
		private PropertyStepTextBox teboColumnPressure;
		private PropertyRangeLabel laRangeColumnPressure;
		private Label laNeedleTemperature;
		private PropertyStepTextBox teboNeedleTemperature;
		private PropertyRangeLabel laRangeNeedleTemperature;
		private PropertyStepCheckBox checkBoNeedleTempCtrl;
		private Label laTransferTemperature;
		private PropertyStepTextBox teboTransferTemperature;
		private PropertyRangeLabel laRangeTransferTemperature;
		private PropertyStepCheckBox checkBoTransferTempCtrl;
		private Label laOvenTemperature;
		private PropertyStepTextBox teboOvenTemperature;
		private PropertyRangeLabel laRangeOvenTemperature;
		private PropertyStepCheckBox checkBoOvenTempCtrl;

        /// <summary> Required designer variable.
        /// Container for all components in the page.
        /// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion Fields

		#region Designer Part

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SamplerPage));
            this.laInjectionsPerVial = new Label();
            this.teboInjectionsPerVial = new PropertyStepTextBox();
            this.laRangeInjectionsPerVial = new PropertyRangeLabel();
            this.laFlowRate = new Label();
            this.teboFlowRate = new PropertyStepTextBox();
            this.laRangeFlowRate = new PropertyRangeLabel();
            this.laRangeInjectMode = new PropertyRangeLabel();
            this.laInjectMode = new Label();
            this.coboInjectMode = new PropertyStepComboBox();
            this.laVentingTime = new Label();
            this.teboVentingTime = new PropertyStepTextBox();
            this.laRangeVentingTime = new PropertyRangeLabel();
            this.checkBoVialVenting = new PropertyStepCheckBox();
            this.separatorLine1 = new SeparatorLine();
            this.laWithdrawTime = new Label();
            this.teboWithdrawTime = new PropertyStepTextBox();
            this.laRangeWithdrawTime = new PropertyRangeLabel();
            this.checkBoShaker = new PropertyStepCheckBox();
            this.checkBoWaterTrap = new PropertyStepCheckBox();
            this.laIncubationTime = new Label();
            this.teboIncubationTime = new PropertyStepTextBox();
            this.laRangeIncubationTime = new PropertyRangeLabel();
            this.laPressTime = new Label();
            this.teboPressTime = new PropertyStepTextBox();
            this.laRangePressTime = new PropertyRangeLabel();
            this.laGCCycleTime = new Label();
            this.teboGCCycleTime = new PropertyStepTextBox();
            this.laRangeGCCycleTime = new PropertyRangeLabel();
            this.laPostCryoTime = new Label();
            this.teboPostCryoTime = new PropertyStepTextBox();
            this.laRangePostCryoTime = new PropertyRangeLabel();
            this.laPreCryoTime = new Label();
            this.teboPreCryoTime = new PropertyStepTextBox();
            this.laRangePreCryoTime = new PropertyRangeLabel();
            this.checkBoCryoFocus = new PropertyStepCheckBox();
            this.checkBoFollowOven = new PropertyStepCheckBox();
            this.checkBoHighPressInject = new PropertyStepCheckBox();
            this.laInjectPressure = new Label();
            this.teboInjectPressure = new PropertyStepTextBox();
            this.laRangeInjectPressure = new PropertyRangeLabel();
            this.separatorLine2 = new SeparatorLine();
            this.laCryoTemperature = new Label();
            this.teboCryoTemperature = new PropertyStepTextBox();
            this.laRangeCryoTemperature = new PropertyRangeLabel();
            this.laColumnPressure = new Label();
            this.teboColumnPressure = new PropertyStepTextBox();
            this.laRangeColumnPressure = new PropertyRangeLabel();
            this.laNeedleTemperature = new Label();
            this.teboNeedleTemperature = new PropertyStepTextBox();
            this.laRangeNeedleTemperature = new PropertyRangeLabel();
            this.checkBoNeedleTempCtrl = new PropertyStepCheckBox();
            this.laTransferTemperature = new Label();
            this.teboTransferTemperature = new PropertyStepTextBox();
            this.laRangeTransferTemperature = new PropertyRangeLabel();
            this.checkBoTransferTempCtrl = new PropertyStepCheckBox();
            this.laOvenTemperature = new Label();
            this.teboOvenTemperature = new PropertyStepTextBox();
            this.laRangeOvenTemperature = new PropertyRangeLabel();
            this.checkBoOvenTempCtrl = new PropertyStepCheckBox();
            this.SuspendLayout();
            // 
            // laInjectionsPerVial
            // 
            resources.ApplyResources(this.laInjectionsPerVial, "laInjectionsPerVial");
            this.laInjectionsPerVial.Name = "laInjectionsPerVial";
            // 
            // teboInjectionsPerVial
            // 
            resources.ApplyResources(this.teboInjectionsPerVial, "teboInjectionsPerVial");
            this.teboInjectionsPerVial.Name = "teboInjectionsPerVial";
            this.teboInjectionsPerVial.SymbolPath = "InjectionsPerVial";
            // 
            // laRangeInjectionsPerVial
            // 
            resources.ApplyResources(this.laRangeInjectionsPerVial, "laRangeInjectionsPerVial");
            this.laRangeInjectionsPerVial.Name = "laRangeInjectionsPerVial";
            this.laRangeInjectionsPerVial.SymbolPath = "InjectionsPerVial";
            // 
            // laFlowRate
            // 
            resources.ApplyResources(this.laFlowRate, "laFlowRate");
            this.laFlowRate.Name = "laFlowRate";
            // 
            // teboFlowRate
            // 
            resources.ApplyResources(this.teboFlowRate, "teboFlowRate");
            this.teboFlowRate.Name = "teboFlowRate";
            this.teboFlowRate.SymbolPath = "FlowRate";
            // 
            // laRangeFlowRate
            // 
            resources.ApplyResources(this.laRangeFlowRate, "laRangeFlowRate");
            this.laRangeFlowRate.Name = "laRangeFlowRate";
            this.laRangeFlowRate.SymbolPath = "FlowRate";
            // 
            // laRangeInjectMode
            // 
            resources.ApplyResources(this.laRangeInjectMode, "laRangeInjectMode");
            this.laRangeInjectMode.Name = "laRangeInjectMode";
            this.laRangeInjectMode.SymbolPath = "InjectMode";
            // 
            // laInjectMode
            // 
            resources.ApplyResources(this.laInjectMode, "laInjectMode");
            this.laInjectMode.Name = "laInjectMode";
            // 
            // coboInjectMode
            // 
            this.coboInjectMode.FormattingEnabled = true;
            resources.ApplyResources(this.coboInjectMode, "coboInjectMode");
            this.coboInjectMode.Name = "coboInjectMode";
            this.coboInjectMode.SymbolPath = "InjectMode";
            this.coboInjectMode.SelectedIndexChanged += new EventHandler(this.coboInjectMode_SelectedIndexChanged);
            // 
            // laVentingTime
            // 
            resources.ApplyResources(this.laVentingTime, "laVentingTime");
            this.laVentingTime.Name = "laVentingTime";
            // 
            // teboVentingTime
            // 
            resources.ApplyResources(this.teboVentingTime, "teboVentingTime");
            this.teboVentingTime.Name = "teboVentingTime";
            this.teboVentingTime.SymbolPath = "VentingTime";
            // 
            // laRangeVentingTime
            // 
            resources.ApplyResources(this.laRangeVentingTime, "laRangeVentingTime");
            this.laRangeVentingTime.Name = "laRangeVentingTime";
            this.laRangeVentingTime.SymbolPath = "VentingTime";
            // 
            // checkBoVialVenting
            // 
            resources.ApplyResources(this.checkBoVialVenting, "checkBoVialVenting");
            this.checkBoVialVenting.Name = "checkBoVialVenting";
            this.checkBoVialVenting.SymbolPath = "VialVenting";
            this.checkBoVialVenting.UseVisualStyleBackColor = true;
            this.checkBoVialVenting.CheckedChanged += new EventHandler(this.checkBoVialVenting_CheckedChanged);
            // 
            // separatorLine1
            // 
            this.separatorLine1.BackColor = System.Drawing.Color.Transparent;
            this.separatorLine1.ForeColor = System.Drawing.SystemColors.Desktop;
            this.separatorLine1.LineColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.separatorLine1, "separatorLine1");
            this.separatorLine1.Name = "separatorLine1";
            this.separatorLine1.TabStop = false;
            // 
            // laWithdrawTime
            // 
            resources.ApplyResources(this.laWithdrawTime, "laWithdrawTime");
            this.laWithdrawTime.Name = "laWithdrawTime";
            // 
            // teboWithdrawTime
            // 
            resources.ApplyResources(this.teboWithdrawTime, "teboWithdrawTime");
            this.teboWithdrawTime.Name = "teboWithdrawTime";
            this.teboWithdrawTime.SymbolPath = "WithdrawTime";
            // 
            // laRangeWithdrawTime
            // 
            resources.ApplyResources(this.laRangeWithdrawTime, "laRangeWithdrawTime");
            this.laRangeWithdrawTime.Name = "laRangeWithdrawTime";
            this.laRangeWithdrawTime.SymbolPath = "WithdrawTime";
            // 
            // checkBoShaker
            // 
            resources.ApplyResources(this.checkBoShaker, "checkBoShaker");
            this.checkBoShaker.Name = "checkBoShaker";
            this.checkBoShaker.SymbolPath = "Shaker";
            this.checkBoShaker.UseVisualStyleBackColor = true;
            // 
            // checkBoWaterTrap
            // 
            resources.ApplyResources(this.checkBoWaterTrap, "checkBoWaterTrap");
            this.checkBoWaterTrap.Name = "checkBoWaterTrap";
            this.checkBoWaterTrap.SymbolPath = "WaterTrap";
            this.checkBoWaterTrap.UseVisualStyleBackColor = true;
            // 
            // laIncubationTime
            // 
            resources.ApplyResources(this.laIncubationTime, "laIncubationTime");
            this.laIncubationTime.Name = "laIncubationTime";
            // 
            // teboIncubationTime
            // 
            resources.ApplyResources(this.teboIncubationTime, "teboIncubationTime");
            this.teboIncubationTime.Name = "teboIncubationTime";
            this.teboIncubationTime.SymbolPath = "IncubationTime";
            // 
            // laRangeIncubationTime
            // 
            resources.ApplyResources(this.laRangeIncubationTime, "laRangeIncubationTime");
            this.laRangeIncubationTime.Name = "laRangeIncubationTime";
            this.laRangeIncubationTime.SymbolPath = "IncubationTime";
            // 
            // laPressTime
            // 
            resources.ApplyResources(this.laPressTime, "laPressTime");
            this.laPressTime.Name = "laPressTime";
            // 
            // teboPressTime
            // 
            resources.ApplyResources(this.teboPressTime, "teboPressTime");
            this.teboPressTime.Name = "teboPressTime";
            this.teboPressTime.SymbolPath = "PressTime";
            // 
            // laRangePressTime
            // 
            resources.ApplyResources(this.laRangePressTime, "laRangePressTime");
            this.laRangePressTime.Name = "laRangePressTime";
            this.laRangePressTime.SymbolPath = "PressTime";
            // 
            // laGCCycleTime
            // 
            resources.ApplyResources(this.laGCCycleTime, "laGCCycleTime");
            this.laGCCycleTime.Name = "laGCCycleTime";
            // 
            // teboGCCycleTime
            // 
            resources.ApplyResources(this.teboGCCycleTime, "teboGCCycleTime");
            this.teboGCCycleTime.Name = "teboGCCycleTime";
            this.teboGCCycleTime.SymbolPath = "GCCycleTime";
            // 
            // laRangeGCCycleTime
            // 
            resources.ApplyResources(this.laRangeGCCycleTime, "laRangeGCCycleTime");
            this.laRangeGCCycleTime.Name = "laRangeGCCycleTime";
            this.laRangeGCCycleTime.SymbolPath = "GCCycleTime";
            // 
            // laPostCryoTime
            // 
            resources.ApplyResources(this.laPostCryoTime, "laPostCryoTime");
            this.laPostCryoTime.Name = "laPostCryoTime";
            // 
            // teboPostCryoTime
            // 
            resources.ApplyResources(this.teboPostCryoTime, "teboPostCryoTime");
            this.teboPostCryoTime.Name = "teboPostCryoTime";
            this.teboPostCryoTime.SymbolPath = "PostCryoTime";
            // 
            // laRangePostCryoTime
            // 
            resources.ApplyResources(this.laRangePostCryoTime, "laRangePostCryoTime");
            this.laRangePostCryoTime.Name = "laRangePostCryoTime";
            this.laRangePostCryoTime.SymbolPath = "PostCryoTime";
            // 
            // laPreCryoTime
            // 
            resources.ApplyResources(this.laPreCryoTime, "laPreCryoTime");
            this.laPreCryoTime.Name = "laPreCryoTime";
            // 
            // teboPreCryoTime
            // 
            resources.ApplyResources(this.teboPreCryoTime, "teboPreCryoTime");
            this.teboPreCryoTime.Name = "teboPreCryoTime";
            this.teboPreCryoTime.SymbolPath = "PreCryoTime";
            // 
            // laRangePreCryoTime
            // 
            resources.ApplyResources(this.laRangePreCryoTime, "laRangePreCryoTime");
            this.laRangePreCryoTime.Name = "laRangePreCryoTime";
            this.laRangePreCryoTime.SymbolPath = "PreCryoTime";
            // 
            // checkBoCryoFocus
            // 
            resources.ApplyResources(this.checkBoCryoFocus, "checkBoCryoFocus");
            this.checkBoCryoFocus.Name = "checkBoCryoFocus";
            this.checkBoCryoFocus.SymbolPath = "CryoFocus";
            this.checkBoCryoFocus.UseVisualStyleBackColor = true;
            // 
            // checkBoFollowOven
            // 
            resources.ApplyResources(this.checkBoFollowOven, "checkBoFollowOven");
            this.checkBoFollowOven.Name = "checkBoFollowOven";
            this.checkBoFollowOven.SymbolPath = "FollowOven";
            this.checkBoFollowOven.UseVisualStyleBackColor = true;
            this.checkBoFollowOven.CheckedChanged += new EventHandler(this.checkBoFollowOven_CheckedChanged);
            // 
            // checkBoHighPressInject
            // 
            resources.ApplyResources(this.checkBoHighPressInject, "checkBoHighPressInject");
            this.checkBoHighPressInject.Name = "checkBoHighPressInject";
            this.checkBoHighPressInject.SymbolPath = "HighPressInject";
            this.checkBoHighPressInject.UseVisualStyleBackColor = true;
            // 
            // laInjectPressure
            // 
            resources.ApplyResources(this.laInjectPressure, "laInjectPressure");
            this.laInjectPressure.Name = "laInjectPressure";
            // 
            // teboInjectPressure
            // 
            resources.ApplyResources(this.teboInjectPressure, "teboInjectPressure");
            this.teboInjectPressure.Name = "teboInjectPressure";
            this.teboInjectPressure.SymbolPath = "InjectPressure";
            // 
            // laRangeInjectPressure
            // 
            resources.ApplyResources(this.laRangeInjectPressure, "laRangeInjectPressure");
            this.laRangeInjectPressure.Name = "laRangeInjectPressure";
            this.laRangeInjectPressure.SymbolPath = "InjectPressure";
            // 
            // separatorLine2
            // 
            this.separatorLine2.BackColor = System.Drawing.Color.Transparent;
            this.separatorLine2.ForeColor = System.Drawing.SystemColors.Desktop;
            this.separatorLine2.LineColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.separatorLine2, "separatorLine2");
            this.separatorLine2.Name = "separatorLine2";
            this.separatorLine2.TabStop = false;
            // 
            // laCryoTemperature
            // 
            resources.ApplyResources(this.laCryoTemperature, "laCryoTemperature");
            this.laCryoTemperature.Name = "laCryoTemperature";
            // 
            // teboCryoTemperature
            // 
            resources.ApplyResources(this.teboCryoTemperature, "teboCryoTemperature");
            this.teboCryoTemperature.Name = "teboCryoTemperature";
            this.teboCryoTemperature.SymbolPath = "CryoTemperature.Nominal";
            // 
            // laRangeCryoTemperature
            // 
            resources.ApplyResources(this.laRangeCryoTemperature, "laRangeCryoTemperature");
            this.laRangeCryoTemperature.Name = "laRangeCryoTemperature";
            this.laRangeCryoTemperature.SymbolPath = "CryoTemperature.Nominal";
            // 
            // laColumnPressure
            // 
            resources.ApplyResources(this.laColumnPressure, "laColumnPressure");
            this.laColumnPressure.Name = "laColumnPressure";
            // 
            // teboColumnPressure
            // 
            resources.ApplyResources(this.teboColumnPressure, "teboColumnPressure");
            this.teboColumnPressure.Name = "teboColumnPressure";
            this.teboColumnPressure.SymbolPath = "ColumnPressure.Nominal";
            // 
            // laRangeColumnPressure
            // 
            resources.ApplyResources(this.laRangeColumnPressure, "laRangeColumnPressure");
            this.laRangeColumnPressure.Name = "laRangeColumnPressure";
            this.laRangeColumnPressure.SymbolPath = "ColumnPressure.Nominal";
            // 
            // laNeedleTemperature
            // 
            resources.ApplyResources(this.laNeedleTemperature, "laNeedleTemperature");
            this.laNeedleTemperature.Name = "laNeedleTemperature";
            // 
            // teboNeedleTemperature
            // 
            resources.ApplyResources(this.teboNeedleTemperature, "teboNeedleTemperature");
            this.teboNeedleTemperature.Name = "teboNeedleTemperature";
            this.teboNeedleTemperature.SymbolPath = "NeedleTemperature.Nominal";
            // 
            // laRangeNeedleTemperature
            // 
            resources.ApplyResources(this.laRangeNeedleTemperature, "laRangeNeedleTemperature");
            this.laRangeNeedleTemperature.Name = "laRangeNeedleTemperature";
            this.laRangeNeedleTemperature.SymbolPath = "NeedleTemperature.Nominal";
            // 
            // checkBoNeedleTempCtrl
            // 
            resources.ApplyResources(this.checkBoNeedleTempCtrl, "checkBoNeedleTempCtrl");
            this.checkBoNeedleTempCtrl.Name = "checkBoNeedleTempCtrl";
            this.checkBoNeedleTempCtrl.SymbolPath = "NeedleTempCtrl";
            this.checkBoNeedleTempCtrl.UseVisualStyleBackColor = true;
            this.checkBoNeedleTempCtrl.CheckedChanged += new EventHandler(this.checkBoNeedleTempCtrl_CheckedChanged);
            // 
            // laTransferTemperature
            // 
            resources.ApplyResources(this.laTransferTemperature, "laTransferTemperature");
            this.laTransferTemperature.Name = "laTransferTemperature";
            // 
            // teboTransferTemperature
            // 
            resources.ApplyResources(this.teboTransferTemperature, "teboTransferTemperature");
            this.teboTransferTemperature.Name = "teboTransferTemperature";
            this.teboTransferTemperature.SymbolPath = "TransferTemperature.Nominal";
            // 
            // laRangeTransferTemperature
            // 
            resources.ApplyResources(this.laRangeTransferTemperature, "laRangeTransferTemperature");
            this.laRangeTransferTemperature.Name = "laRangeTransferTemperature";
            this.laRangeTransferTemperature.SymbolPath = "TransferTemperature.Nominal";
            // 
            // checkBoTransferTempCtrl
            // 
            resources.ApplyResources(this.checkBoTransferTempCtrl, "checkBoTransferTempCtrl");
            this.checkBoTransferTempCtrl.Name = "checkBoTransferTempCtrl";
            this.checkBoTransferTempCtrl.SymbolPath = "TransferTempCtrl";
            this.checkBoTransferTempCtrl.UseVisualStyleBackColor = true;
            this.checkBoTransferTempCtrl.CheckedChanged += new EventHandler(this.checkBoTransferTempCtrl_CheckedChanged);
            // 
            // laOvenTemperature
            // 
            resources.ApplyResources(this.laOvenTemperature, "laOvenTemperature");
            this.laOvenTemperature.Name = "laOvenTemperature";
            // 
            // teboOvenTemperature
            // 
            resources.ApplyResources(this.teboOvenTemperature, "teboOvenTemperature");
            this.teboOvenTemperature.Name = "teboOvenTemperature";
            this.teboOvenTemperature.SymbolPath = "OvenTemperature.Nominal";
            // 
            // laRangeOvenTemperature
            // 
            resources.ApplyResources(this.laRangeOvenTemperature, "laRangeOvenTemperature");
            this.laRangeOvenTemperature.Name = "laRangeOvenTemperature";
            this.laRangeOvenTemperature.SymbolPath = "OvenTemperature.Nominal";
            // 
            // checkBoOvenTempCtrl
            // 
            resources.ApplyResources(this.checkBoOvenTempCtrl, "checkBoOvenTempCtrl");
            this.checkBoOvenTempCtrl.Name = "checkBoOvenTempCtrl";
            this.checkBoOvenTempCtrl.SymbolPath = "OvenTempCtrl";
            this.checkBoOvenTempCtrl.UseVisualStyleBackColor = true;
            // 
            // SamplerPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.laInjectMode);
            this.Controls.Add(this.coboInjectMode);
            this.Controls.Add(this.laRangeInjectMode);
            this.Controls.Add(this.laInjectionsPerVial);
            this.Controls.Add(this.teboInjectionsPerVial);
            this.Controls.Add(this.laRangeInjectionsPerVial);
            this.Controls.Add(this.laFlowRate);
            this.Controls.Add(this.teboFlowRate);
            this.Controls.Add(this.laRangeFlowRate);
            this.Controls.Add(this.checkBoHighPressInject);
            this.Controls.Add(this.laInjectPressure);
            this.Controls.Add(this.teboInjectPressure);
            this.Controls.Add(this.laRangeInjectPressure);
            this.Controls.Add(this.checkBoVialVenting);
            this.Controls.Add(this.laVentingTime);
            this.Controls.Add(this.teboVentingTime);
            this.Controls.Add(this.laRangeVentingTime);
            this.Controls.Add(this.laColumnPressure);
            this.Controls.Add(this.teboColumnPressure);
            this.Controls.Add(this.laRangeColumnPressure);
            this.Controls.Add(this.checkBoOvenTempCtrl);
            this.Controls.Add(this.laOvenTemperature);
            this.Controls.Add(this.teboOvenTemperature);
            this.Controls.Add(this.laRangeOvenTemperature);
            this.Controls.Add(this.checkBoNeedleTempCtrl);
            this.Controls.Add(this.laNeedleTemperature);
            this.Controls.Add(this.teboNeedleTemperature);
            this.Controls.Add(this.laRangeNeedleTemperature);
            this.Controls.Add(this.checkBoTransferTempCtrl);
            this.Controls.Add(this.laTransferTemperature);
            this.Controls.Add(this.teboTransferTemperature);
            this.Controls.Add(this.laRangeTransferTemperature);
            this.Controls.Add(this.laCryoTemperature);
            this.Controls.Add(this.teboCryoTemperature);
            this.Controls.Add(this.laRangeCryoTemperature);
            this.Controls.Add(this.separatorLine1);
            this.Controls.Add(this.laIncubationTime);
            this.Controls.Add(this.teboIncubationTime);
            this.Controls.Add(this.laRangeIncubationTime);
            this.Controls.Add(this.laPressTime);
            this.Controls.Add(this.teboPressTime);
            this.Controls.Add(this.laRangePressTime);
            this.Controls.Add(this.laWithdrawTime);
            this.Controls.Add(this.teboWithdrawTime);
            this.Controls.Add(this.laRangeWithdrawTime);
            this.Controls.Add(this.laGCCycleTime);
            this.Controls.Add(this.teboGCCycleTime);
            this.Controls.Add(this.laRangeGCCycleTime);
            this.Controls.Add(this.laPreCryoTime);
            this.Controls.Add(this.teboPreCryoTime);
            this.Controls.Add(this.laRangePreCryoTime);
            this.Controls.Add(this.laPostCryoTime);
            this.Controls.Add(this.teboPostCryoTime);
            this.Controls.Add(this.laRangePostCryoTime);
            this.Controls.Add(this.separatorLine2);
            this.Controls.Add(this.checkBoShaker);
            this.Controls.Add(this.checkBoWaterTrap);
            this.Controls.Add(this.checkBoCryoFocus);
            this.Controls.Add(this.checkBoFollowOven);
            this.Name = "SamplerPage";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion Designer Part
	}
}
