namespace Mivotor.DDK.V2.MelraRex.EditorPlugIn
{
  partial class SplitInletPage
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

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
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplitInletPage));
      this.laSelectedInjector = new System.Windows.Forms.Label();
      this.m_sepLineSplitProgram = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine();
      this.laActiveInjector = new System.Windows.Forms.Label();
      this.m_FlowLayoutDeviceInfos = new System.Windows.Forms.FlowLayoutPanel();
      this.laInletType = new System.Windows.Forms.Label();
      this.laActiveInletType = new System.Windows.Forms.Label();
      this.splitSettingsPanel = new System.Windows.Forms.Panel();
      this.m_FlowLayoutDeviceInfos.SuspendLayout();
      this.SuspendLayout();
      // 
      // laSelectedInjector
      // 
      resources.ApplyResources(this.laSelectedInjector, "laSelectedInjector");
      this.laSelectedInjector.Name = "laSelectedInjector";
      // 
      // m_sepLineSplitProgram
      // 
      this.m_sepLineSplitProgram.BackColor = System.Drawing.Color.Transparent;
      this.m_sepLineSplitProgram.ForeColor = System.Drawing.SystemColors.Desktop;
      this.m_sepLineSplitProgram.LineColor = System.Drawing.Color.LightGray;
      resources.ApplyResources(this.m_sepLineSplitProgram, "m_sepLineSplitProgram");
      this.m_sepLineSplitProgram.Name = "m_sepLineSplitProgram";
      this.m_sepLineSplitProgram.TabStop = false;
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
      // splitSettingsPanel
      // 
      resources.ApplyResources(this.splitSettingsPanel, "splitSettingsPanel");
      this.splitSettingsPanel.Name = "splitSettingsPanel";
      // 
      // SplitInletPage
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.splitSettingsPanel);
      this.Controls.Add(this.m_sepLineSplitProgram);
      this.Controls.Add(this.m_FlowLayoutDeviceInfos);
      this.Name = "SplitInletPage";
      this.m_FlowLayoutDeviceInfos.ResumeLayout(false);
      this.m_FlowLayoutDeviceInfos.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.Label laSelectedInjector;
    private System.Windows.Forms.Label laActiveInjector;
    private System.Windows.Forms.FlowLayoutPanel m_FlowLayoutDeviceInfos;
    private System.Windows.Forms.Label laInletType;
    private System.Windows.Forms.Label laActiveInletType;
    private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine m_sepLineSplitProgram;
    private System.Windows.Forms.Panel splitSettingsPanel;

  }
}
