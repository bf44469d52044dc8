namespace Mivotor.DDK.V2.MelraRex.EditorPlugIn
{
  partial class MasterInletPage
  {
    private System.ComponentModel.IContainer components;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MasterInletPage));
      this.laSelectedInjector = new System.Windows.Forms.Label();
      this.checkBoUseInlet = new System.Windows.Forms.CheckBox();
      this.masterInletSpecialValuesPanel = new System.Windows.Forms.FlowLayoutPanel();
      this.masterInletTemperaturePanel = new System.Windows.Forms.FlowLayoutPanel();
      this.m_inletBaseTempSettings = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine();
      this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
      this.laActiveInjector = new System.Windows.Forms.Label();
      this.m_FlowLayoutDeviceInfos = new System.Windows.Forms.FlowLayoutPanel();
      this.laInletType = new System.Windows.Forms.Label();
      this.laActiveInletType = new System.Windows.Forms.Label();
      this.masterInletTemperaturePanel.SuspendLayout();
      this.flowLayoutPanel.SuspendLayout();
      this.m_FlowLayoutDeviceInfos.SuspendLayout();
      this.SuspendLayout();
      // 
      // laSelectedInjector
      // 
      resources.ApplyResources(this.laSelectedInjector, "laSelectedInjector");
      this.laSelectedInjector.Name = "laSelectedInjector";
      // 
      // checkBoUseInlet
      // 
      resources.ApplyResources(this.checkBoUseInlet, "checkBoUseInlet");
      this.checkBoUseInlet.Name = "checkBoUseInlet";
      this.checkBoUseInlet.UseVisualStyleBackColor = true;
      this.checkBoUseInlet.CheckedChanged += new System.EventHandler(this.checkBoUseInlet_CheckedChanged);
      // 
      // masterInletSpecialValuesPanel
      // 
      resources.ApplyResources(this.masterInletSpecialValuesPanel, "masterInletSpecialValuesPanel");
      this.masterInletSpecialValuesPanel.MinimumSize = new System.Drawing.Size(50, 50);
      this.masterInletSpecialValuesPanel.Name = "masterInletSpecialValuesPanel";
      // 
      // masterInletTemperaturePanel
      // 
      resources.ApplyResources(this.masterInletTemperaturePanel, "masterInletTemperaturePanel");
      this.masterInletTemperaturePanel.Controls.Add(this.m_inletBaseTempSettings);
      this.masterInletTemperaturePanel.MinimumSize = new System.Drawing.Size(400, 50);
      this.masterInletTemperaturePanel.Name = "masterInletTemperaturePanel";
      // 
      // m_inletBaseTempSettings
      // 
      this.m_inletBaseTempSettings.BackColor = System.Drawing.Color.Transparent;
      this.m_inletBaseTempSettings.ForeColor = System.Drawing.SystemColors.Desktop;
      this.m_inletBaseTempSettings.LineColor = System.Drawing.Color.LightGray;
      resources.ApplyResources(this.m_inletBaseTempSettings, "m_inletBaseTempSettings");
      this.m_inletBaseTempSettings.Name = "m_inletBaseTempSettings";
      this.m_inletBaseTempSettings.TabStop = false;
      // 
      // flowLayoutPanel
      // 
      resources.ApplyResources(this.flowLayoutPanel, "flowLayoutPanel");
      this.flowLayoutPanel.Controls.Add(this.masterInletTemperaturePanel);
      this.flowLayoutPanel.Controls.Add(this.masterInletSpecialValuesPanel);
      this.flowLayoutPanel.Name = "flowLayoutPanel";
      // 
      // laActiveInjector
      // 
      resources.ApplyResources(this.laActiveInjector, "laActiveInjector");
      this.laActiveInjector.Name = "laActiveInjector";
      // 
      // m_FlowLayoutDeviceInfos
      // 
      this.m_FlowLayoutDeviceInfos.BackColor = System.Drawing.SystemColors.ControlLight;
      this.m_FlowLayoutDeviceInfos.Controls.Add(this.laSelectedInjector);
      this.m_FlowLayoutDeviceInfos.Controls.Add(this.laActiveInjector);
      this.m_FlowLayoutDeviceInfos.Controls.Add(this.laInletType);
      this.m_FlowLayoutDeviceInfos.Controls.Add(this.laActiveInletType);
      resources.ApplyResources(this.m_FlowLayoutDeviceInfos, "m_FlowLayoutDeviceInfos");
      this.m_FlowLayoutDeviceInfos.Name = "m_FlowLayoutDeviceInfos";
      // 
      // laInletType
      // 
      resources.ApplyResources(this.laInletType, "laInletType");
      this.laInletType.Name = "laInletType";
      // 
      // laActiveInletType
      // 
      resources.ApplyResources(this.laActiveInletType, "laActiveInletType");
      this.laActiveInletType.Name = "laActiveInletType";
      // 
      // MasterInletPage
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.m_FlowLayoutDeviceInfos);
      this.Controls.Add(this.flowLayoutPanel);
      this.Controls.Add(this.checkBoUseInlet);
      this.Name = "MasterInletPage";
      this.masterInletTemperaturePanel.ResumeLayout(false);
      this.flowLayoutPanel.ResumeLayout(false);
      this.flowLayoutPanel.PerformLayout();
      this.m_FlowLayoutDeviceInfos.ResumeLayout(false);
      this.m_FlowLayoutDeviceInfos.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.Label laSelectedInjector;
    private System.Windows.Forms.CheckBox checkBoUseInlet;
    protected System.Windows.Forms.FlowLayoutPanel masterInletSpecialValuesPanel;
    protected System.Windows.Forms.FlowLayoutPanel masterInletTemperaturePanel;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
    private System.Windows.Forms.Label laActiveInjector;
    private System.Windows.Forms.FlowLayoutPanel m_FlowLayoutDeviceInfos;
    private System.Windows.Forms.Label laInletType;
    private System.Windows.Forms.Label laActiveInletType;
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine m_inletBaseTempSettings;
  }
}
