namespace Mivotor.DDK.V2.MelraRex.EditorPlugIn
{
	using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
	using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
	using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
	using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
	using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;
	using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
	using Mivotor.Chromeleon.Help;

	using System;
	using System.Windows.Forms;

	/// <summary>
	/// This is the container page for the detector gas flow setup.
	/// </summary>
	public partial class DetectorGasesPage : UserControl, IInitPage, IGcPage
	{
		#region private const strings
		private const string ConstStringCtrl = "Ctrl";
		#endregion

		private readonly MelraRexDetectorType m_DetectorType;
		private readonly string[] m_GasFlowProperties;

		// The editor component.
		private IEditorComponent m_EditorComponent;
		// the device
		private readonly IDevice m_Device;
		// A reference to the page object.
		private IPage m_Page;

		/// <summary>
		/// Public Constructor. 
		/// </summary>
		/// <param name="device">detector to setup gas settings</param>
		/// <param name="detType">detector type - we are here</param>
		public DetectorGasesPage(IDevice device, MelraRexDetectorType detType)
		{
			InitializeComponent();
			// the array of properties that are expected to be gas flow control devices
			this.m_GasFlowProperties = new string[] { "AirFlowCtrl", "AirFlow_Nominal", "MakeupFlowCtrl", "MakeupFlow_Nominal", "RefFlowCtrl",
																				"RefFlow_Nominal", "H2FlowCtrl", "H2Flow_Nominal", "SheathGasFlowCtrl", "SheathGasFlow_Nominal" };
			this.m_Device = device;
			this.m_DetectorType = detType;
			//remove everything but the headline
			ClearPanel(this.m_DetectorGasesPanel, false);
			// Fill gas flow control panel
			FillGasFlowControlPanel();
		}

		#region IInitpage Members

		/// <summary>
		/// Init from Editor: initialize component.
		/// </summary>
		/// <param name="page">the page this test panel will be added to</param>
		/// <param name="editMethod">the edit method for the page</param>
		public void Initialize(IPage page, IEditMethod editMethod)
		{
			this.m_Page = page;
			if (page is IPageHelpSupport pageHelpSupport)
				pageHelpSupport.TopicId = HelpTopicId.MelraRex_DetectorSetup;

			m_EditorComponent = page.Component;
		}

		#endregion

		/// <summary>
		/// Returns localized resource in the gas flow controls.
		/// </summary>
		/// <param name="itemName">Item to search localised</param>
		/// <returns>Localized string</returns>
		private string GetResourceString(string itemName)
		{
			return Properties.DetectorLabels.ResourceManager.GetString(itemName);
		}

		/// <summary>
		/// Creates the table for gas flow control with translated strings.
		/// </summary>
		private void FillGasFlowControlPanel()
		{
			try
			{
				ClearPanel(this.m_DetectorGasesPanel, false);
				Control c;
				bool sepLineLeftValid = false;
				for (int i = 0; i < this.m_GasFlowProperties.Length - 1; i++)
				{
					// is a gas control property?
					if (this.m_GasFlowProperties[i].Contains(ConstStringCtrl))
					{
						//check if the child exists
						if (this.m_Device.Child(this.m_GasFlowProperties[i]) is INumericProperty)
						{
							// then the next line is the nominal child if existing
							string nominalChild = this.m_GasFlowProperties[i + 1];
							// still valid?
							if (!string.IsNullOrEmpty(nominalChild))
							{
								// Replace _ with dot
								nominalChild = nominalChild.Replace('_', '.');
								// has this device a nominal child?
								if (this.m_Device.Child(nominalChild) is INumericProperty)
								{
									// return a controlled property with nominal
									c = AdvancedControlFactory.CreateControlledPropertyControl(
										this.m_Device,
										this.m_GasFlowProperties[i],
										nominalChild,
										GetResourceString(this.m_GasFlowProperties[i]),
										GetResourceString(this.m_GasFlowProperties[i + 1]));
									sepLineLeftValid = true;
								}
								else
								{
									// return a controlled property
									c = AdvancedControlFactory.CreateControlledPropertyControl(
										this.m_Device,
										this.m_GasFlowProperties[i],
										GetResourceString(this.m_GasFlowProperties[i]));
								}
								if (c != null)
								{
									this.m_DetectorGasesPanel.Controls.Add(c);
								}
							}
						}
					}
				}
				//if no control has a nominal child, the separator line and the panel are halved in width
				if (!sepLineLeftValid)
				{
					this.m_sepLineGasSettings.Width /= 2;
					this.m_DetectorGasesPanel.Width /= 2;
				}
				// if only one item in m_GasFlowControlPanel (this means only headline is there, after the left separator)
				// we don't have to show redundant headline - remove headline too
				if (this.m_DetectorGasesPanel.Controls.Count < 2)
				{
					this.ClearPanel(this.m_DetectorGasesPanel, true);
				}

				// Align all children in the flow panel according to their labels
				AdvancedControlsLayoutManager layoutManager = new AdvancedControlsLayoutManager();
				layoutManager.AlignControlsAccordingToLabels(this.m_DetectorGasesPanel);
			}
			catch (Exception)
			{
				//ignore exception leave page empty
			}
		}

		/// <summary>
		/// Clears the panel.
		/// </summary>
		/// <param name="c">Panel to Clear</param>
		/// <param name="deleteHeadlineToo">if true the headline will be deleted too</param>
		private void ClearPanel(Control c, bool deleteHeadlineToo)
		{
			// first pos is the headline pos
			int remCount = deleteHeadlineToo ? 0 : 1;
			while (c.Controls.Count > remCount)
			{
				c.Controls.RemoveAt(c.Controls.Count - 1);
			}
		}
		/// <summary>
		/// Enables or disables the page.
		/// </summary>
		/// <param name="state">is it active or not?</param>
		private void ActivateDeactivatePage(bool state)
		{
			if (this.m_EditorComponent != null)
			{
				this.m_EditorComponent.Enabled = state;
			}
			this.m_DetectorGasesPanel.Enabled = state;

			if (m_Page != null)
			{
				this.m_Page.Enabled = state;
			}
			// panel with device infos on its own
			this.laActiveDetectorType.Text = GetResourceString(m_DetectorType.ToString());
		}

		/// <summary>
		/// Gets the gc side attribute of the device.
		/// For none gc specific pages this should return null.
		/// </summary>
		public int? GcSide { get { return GcPageHelper.GetGcSideAttributeValue(m_Device); } }

		/// <summary>
		/// Is used on wizard pages. Will control the visibility and the state of all controls of the page.
		/// </summary>
		public bool ShowPageInWizard
		{
			set
			{
				ActivateDeactivatePage(value);
				if (this.m_Page != null)
				{
					this.m_Page.Enabled = value;
					this.m_Page.Visible = value;
				}
			}
		}
		/// <summary>
		/// returns the device set and must not be null.
		/// </summary>
		public IDevice Device
		{
			get { return m_Device; }
		}

		/// <summary>
		/// returns the device name, otherwise an empty string.
		/// </summary>
		public string DeviceName
		{
			get
			{
				if (this.m_Device == null)
					return string.Empty;
				return this.Device.Name;
			}
		}

		/// <summary>
		/// Set the page enabled or disabled.
		/// </summary>
		public bool PageEnabled
		{
			set
			{ ActivateDeactivatePage(value); }
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ErrorProvider m_ErrorProvider;
		private System.Windows.Forms.FlowLayoutPanel m_DetectorGasesPanel;
		private SeparatorLine m_sepLineGasSettings;
		private System.Windows.Forms.FlowLayoutPanel m_FlowLayoutDeviceInfos;
		private System.Windows.Forms.Label laDetectorType;
		private System.Windows.Forms.Label laActiveDetectorType;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DetectorGasesPage));
			this.m_ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.m_DetectorGasesPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.m_sepLineGasSettings = new SeparatorLine();
			this.laDetectorType = new System.Windows.Forms.Label();
			this.laActiveDetectorType = new System.Windows.Forms.Label();
			this.m_FlowLayoutDeviceInfos = new System.Windows.Forms.FlowLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).BeginInit();
			this.m_DetectorGasesPanel.SuspendLayout();
			this.m_FlowLayoutDeviceInfos.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_ErrorProvider
			// 
			this.m_ErrorProvider.ContainerControl = this;
			// 
			// m_DetectorGasesPanel
			// 
			this.m_DetectorGasesPanel.Controls.Add(this.m_sepLineGasSettings);
			resources.ApplyResources(this.m_DetectorGasesPanel, "m_DetectorGasesPanel");
			this.m_DetectorGasesPanel.Name = "m_DetectorGasesPanel";
			// 
			// m_sepLineGasSettings
			// 
			this.m_sepLineGasSettings.BackColor = System.Drawing.Color.Transparent;
			this.m_sepLineGasSettings.ForeColor = System.Drawing.SystemColors.Desktop;
			this.m_sepLineGasSettings.LineColor = System.Drawing.Color.LightGray;
			resources.ApplyResources(this.m_sepLineGasSettings, "m_sepLineGasSettings");
			this.m_sepLineGasSettings.Name = "m_sepLineGasSettings";
			this.m_sepLineGasSettings.TabStop = false;
			// 
			// laDetectorType
			// 
			resources.ApplyResources(this.laDetectorType, "laDetectorType");
			this.laDetectorType.Name = "laDetectorType";
			// 
			// laActiveDetectorType
			// 
			resources.ApplyResources(this.laActiveDetectorType, "laActiveDetectorType");
			this.laActiveDetectorType.Name = "laActiveDetectorType";
			// 
			// m_FlowLayoutDeviceInfos
			// 
			this.m_FlowLayoutDeviceInfos.BackColor = System.Drawing.SystemColors.ControlLight;
			this.m_FlowLayoutDeviceInfos.Controls.Add(this.laDetectorType);
			this.m_FlowLayoutDeviceInfos.Controls.Add(this.laActiveDetectorType);
			resources.ApplyResources(this.m_FlowLayoutDeviceInfos, "m_FlowLayoutDeviceInfos");
			this.m_FlowLayoutDeviceInfos.Name = "m_FlowLayoutDeviceInfos";
			// 
			// DetectorGasesPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_FlowLayoutDeviceInfos);
			this.Controls.Add(this.m_DetectorGasesPanel);
			this.Name = "DetectorGasesPage";
			((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).EndInit();
			this.m_DetectorGasesPanel.ResumeLayout(false);
			this.m_FlowLayoutDeviceInfos.ResumeLayout(false);
			this.m_FlowLayoutDeviceInfos.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

	}
}
