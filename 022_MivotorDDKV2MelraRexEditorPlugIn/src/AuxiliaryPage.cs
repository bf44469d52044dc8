/*
 * Builds the editor page for one auxiliary zone device. The constructor first lays out the
 * designer controls. It then puts a controlled temperature property control into the upper panel,
 * or collapses that panel when the factory returns no control, and sets the header from the aux
 * type. Initialize, called later with the hosting page, sets the help topic and captures the
 * editor component. Until then, enabling or disabling the page reaches only the panel. The IGcPage
 * members expose the device, its name and its GC side, and they switch the page's enabled and
 * visible state.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.DDK.V2.MelraRex.EditorPlugIn.Properties;
using Mivotor.Chromeleon.Help;

namespace Mivotor.DDK.V2.MelraRex.EditorPlugIn
{
	public class AuxiliaryPage : UserControl, IInitPage, IGcPage
  {
    /// <summary>
    /// Indexed by (int)MelraRexAuxType, so the order must match the enum values. Each entry is a
    /// key looked up in GeneralLabels for the header text.
    /// </summary>
    internal static readonly string[] AuxTypeStrings = 
    {
      "None", "Aux1", "ValveOven", "MSTransfer", "Aux2", "JetSeparator", "OpenSplit"
    };

    /// <summary>
    /// Property names on the aux zone device, handed to the factory in this order: the switching
    /// property first, then the nominal value it controls.
    /// </summary>
    public const string TempCtrl = "TempCtrl";
    public const string Temperature = "Temperature.Nominal";

    private readonly IDevice m_AuxZone;

    private readonly MelraRexAuxType m_AuxType;

    private IEditorComponent m_EditorComponent;

    private IPage m_Page;

    private IContainer components;
    protected FlowLayoutPanel auxTemperaturePanel;
    private FlowLayoutPanel flowLayoutPanel;
    private FlowLayoutPanel m_FlowLayoutDeviceInfos;
    private Label laAuxType;
    private Label laAuxZoneType;
    private SeparatorLine m_auxTempSettings;

    /// <summary>
    /// Runs only the designer layout; m_AuxZone stays null, so no temperature control is built and
    /// DeviceName returns an empty string.
    /// </summary>
    internal AuxiliaryPage()
    {
      InitializeComponent();
    }

		internal AuxiliaryPage(IDevice auxZone, MelraRexAuxType type)
		{
			m_AuxZone = auxZone;
      m_AuxType = type;
			
      // Must run before CreateControls, which uses auxTemperaturePanel and laAuxZoneType created
      // here.
      InitializeComponent();

      CreateControls();
		}

		public void Initialize(IPage page, IEditMethod editMethod)
		{
      IPageHelpSupport pageHelp = page as IPageHelpSupport;
      pageHelp.TopicId = HelpTopicId.Mivotor_ChromeleonOffline_DDK_MelraRex_GC_Auxiliary;

			m_Page = page;
			m_EditorComponent = page.Component;
		}

		private void CreateControls()
		{
			UpperPanel().SuspendLayout();
			// Also suspends layout so the control is added and the header set in a single layout
			// pass.
			Control temperatureControl = AdvancedControlFactory.CreateControlledPropertyControl(m_AuxZone,
      	TempCtrl, Temperature,
				EditorPlugIn.Properties.InletLabels.TempCtrl,
				EditorPlugIn.Properties.InletLabels.TemperatureNominal);

			if (temperatureControl != null)
			{
				UpperPanel().Controls.Add(temperatureControl);
			}
			else
			{
				// With no control, every child goes, the separator line included, and the height
				// is forced to zero, overriding the 400x50 minimum from the designer so the panel
				// takes no space.
				ClearPanel(UpperPanel(), true);
				UpperPanel().MinimumSize = new Size(0, 0);
				UpperPanel().Height = 0;
			}
			
		//header
      laAuxZoneType.Text = GetResourceString(AuxTypeStrings[(int) m_AuxType]);

			UpperPanel().ResumeLayout();

			AdvancedControlsLayoutManager layoutManager = new AdvancedControlsLayoutManager();
      // Runs after ResumeLayout so the controls are measured before their labels are aligned.
      layoutManager.AlignControlsAccordingToLabels(UpperPanel());
		}

    /// <summary>
    /// The editor component is only updated after Initialize, because it is only assigned there.
    /// </summary>
    private void ActivateDeactivatePage(bool state)
    {
      UpperPanel().Enabled = state;
      
      if (m_EditorComponent != null)
      {
        m_EditorComponent.Enabled = state;
      }
    }

	  private Control UpperPanel()
	  {
	    return auxTemperaturePanel;
	  }

		private string GetResourceString(string itemName)
		{
			return GeneralLabels.ResourceManager.GetString(itemName);
		}

		#region static helper

    /// <summary>
    /// Removes the last controls in the client 
    /// </summary>
    /// <param name="c">The client to clear </param>
    private void ClearPanel(Control c, bool deleteHeadlineToo)
    {
      // Removes from the end. With false, the first child (the headline) is kept: three children
      // lose indices 2 and 1, leaving one.
      int headlineCount = deleteHeadlineToo ? 0 : 1;

      while (c.Controls.Count > headlineCount)
      {
        c.Controls.RemoveAt(c.Controls.Count - 1);
      }
    }
    #endregion

    /// <summary>
    /// Name of the device, empty string by default.
    /// </summary>
    public string DeviceName
    {
      get { return (m_AuxZone == null) ? string.Empty : m_AuxZone.Name; }
    }

    /// <summary>
    /// Interface defined by IGcPage.
    /// </summary>
    public int? GcSide
    {
      get
      {
        // Read from an attribute of the aux zone device through GcPageHelper.
        int? value = GcPageHelper.GetGcSideAttributeValue(m_AuxZone);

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
        // Also hides the hosting page; before Initialize m_Page is null, so only the panel and the
        // editor component change.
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
			get { return m_AuxZone; }
		}

		/// <summary>
		/// Interface defined by IGcPage.
		/// </summary>
    public bool PageEnabled
    {
      // Unlike ShowPageInWizard, this leaves the hosting page's own Enabled and Visible untouched.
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
    /// Designer layout: the separator line sits in auxTemperaturePanel inside flowLayoutPanel; the
    /// two labels sit in the device info strip.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(AuxiliaryPage));
      auxTemperaturePanel = new FlowLayoutPanel();
      m_auxTempSettings = new SeparatorLine();
      flowLayoutPanel = new FlowLayoutPanel();
      m_FlowLayoutDeviceInfos = new FlowLayoutPanel();
      laAuxType = new Label();
      laAuxZoneType = new Label();
      auxTemperaturePanel.SuspendLayout();
      flowLayoutPanel.SuspendLayout();
      m_FlowLayoutDeviceInfos.SuspendLayout();
      SuspendLayout();
      // 
      // auxTemperaturePanel
      // 
      resources.ApplyResources(auxTemperaturePanel, "auxTemperaturePanel");
      auxTemperaturePanel.Controls.Add(m_auxTempSettings);
      auxTemperaturePanel.MinimumSize = new Size(400, 50);
      auxTemperaturePanel.Name = "auxTemperaturePanel";
      // 
      // m_auxTempSettings
      // 
      m_auxTempSettings.BackColor = Color.Transparent;
      m_auxTempSettings.ForeColor = SystemColors.Desktop;
      m_auxTempSettings.LineColor = Color.LightGray;
      resources.ApplyResources(m_auxTempSettings, "m_auxTempSettings");
      m_auxTempSettings.Name = "m_auxTempSettings";
      m_auxTempSettings.TabStop = false;
      // 
      // flowLayoutPanel
      // 
      resources.ApplyResources(flowLayoutPanel, "flowLayoutPanel");
      flowLayoutPanel.Controls.Add(auxTemperaturePanel);
      flowLayoutPanel.Name = "flowLayoutPanel";
      // 
      // m_FlowLayoutDeviceInfos
      // 
      m_FlowLayoutDeviceInfos.BackColor = SystemColors.ControlLight;
      m_FlowLayoutDeviceInfos.Controls.Add(laAuxType);
      m_FlowLayoutDeviceInfos.Controls.Add(laAuxZoneType);
      resources.ApplyResources(m_FlowLayoutDeviceInfos, "m_FlowLayoutDeviceInfos");
      m_FlowLayoutDeviceInfos.Name = "m_FlowLayoutDeviceInfos";
      // 
      // laAuxType
      // 
      resources.ApplyResources(laAuxType, "laAuxType");
      laAuxType.Name = "laAuxType";
      // 
      // laAuxZoneType
      // 
      resources.ApplyResources(laAuxZoneType, "laAuxZoneType");
      laAuxZoneType.Name = "laAuxZoneType";
      // 
      // AuxiliaryPage
      // 
      resources.ApplyResources(this, "$this");
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(m_FlowLayoutDeviceInfos);
      Controls.Add(flowLayoutPanel);
      Name = "AuxiliaryPage";
      auxTemperaturePanel.ResumeLayout(false);
      flowLayoutPanel.ResumeLayout(false);
      flowLayoutPanel.PerformLayout();
      m_FlowLayoutDeviceInfos.ResumeLayout(false);
      m_FlowLayoutDeviceInfos.PerformLayout();
      ResumeLayout(false);
      PerformLayout();
    }
	}
}
