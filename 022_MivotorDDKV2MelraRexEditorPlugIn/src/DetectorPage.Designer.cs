namespace Mivotor.DDK.V2.MelraRex.EditorPlugIn
{
    partial class DetectorPage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DetectorPage));
            this.m_ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_SignalPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_sepLineSettings = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine();
            this.m_AcqParamPanel = new System.Windows.Forms.Panel();
            this.teboAcqOff = new System.Windows.Forms.TextBox();
            this.checkBoDetectorActive = new System.Windows.Forms.CheckBox();
            this.RangeLabelAcqOff = new System.Windows.Forms.Label();
            this.teboAcqOn = new System.Windows.Forms.TextBox();
            this.laAcqOff = new System.Windows.Forms.Label();
            this.laAcqOn = new System.Windows.Forms.Label();
            this.m_DetectorPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_sepLineDetectorSettings = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine();
            this.laActiveDetectorType = new System.Windows.Forms.Label();
            this.laDetectorType = new System.Windows.Forms.Label();
            this.m_FlowLayoutDeviceInfos = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).BeginInit();
            this.m_TableLayoutPanel.SuspendLayout();
            this.m_SignalPanel.SuspendLayout();
            this.m_AcqParamPanel.SuspendLayout();
            this.m_DetectorPanel.SuspendLayout();
            this.m_FlowLayoutDeviceInfos.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ErrorProvider
            // 
            this.m_ErrorProvider.ContainerControl = this;
            // 
            // m_TableLayoutPanel
            // 
            resources.ApplyResources(this.m_TableLayoutPanel, "m_TableLayoutPanel");
            this.m_TableLayoutPanel.Controls.Add(this.m_SignalPanel, 0, 0);
            this.m_TableLayoutPanel.Controls.Add(this.m_DetectorPanel, 0, 1);
            this.m_TableLayoutPanel.Name = "m_TableLayoutPanel";
            // 
            // m_SignalPanel
            // 
            resources.ApplyResources(this.m_SignalPanel, "m_SignalPanel");
            this.m_SignalPanel.Controls.Add(this.m_sepLineSettings);
            this.m_SignalPanel.Controls.Add(this.m_AcqParamPanel);
            this.m_SignalPanel.Name = "m_SignalPanel";
            // 
            // m_sepLineSettings
            // 
            this.m_sepLineSettings.BackColor = System.Drawing.Color.Transparent;
            this.m_sepLineSettings.ForeColor = System.Drawing.SystemColors.Desktop;
            this.m_sepLineSettings.LineColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.m_sepLineSettings, "m_sepLineSettings");
            this.m_sepLineSettings.Name = "m_sepLineSettings";
            this.m_sepLineSettings.TabStop = false;
            // 
            // m_AcqParamPanel
            // 
            resources.ApplyResources(this.m_AcqParamPanel, "m_AcqParamPanel");
            this.m_AcqParamPanel.Controls.Add(this.teboAcqOff);
            this.m_AcqParamPanel.Controls.Add(this.checkBoDetectorActive);
            this.m_AcqParamPanel.Controls.Add(this.RangeLabelAcqOff);
            this.m_AcqParamPanel.Controls.Add(this.teboAcqOn);
            this.m_AcqParamPanel.Controls.Add(this.laAcqOff);
            this.m_AcqParamPanel.Controls.Add(this.laAcqOn);
            this.m_AcqParamPanel.Name = "m_AcqParamPanel";
            // 
            // teboAcqOff
            // 
            resources.ApplyResources(this.teboAcqOff, "teboAcqOff");
            this.teboAcqOff.Name = "teboAcqOff";
            // 
            // checkBoDetectorActive
            // 
            resources.ApplyResources(this.checkBoDetectorActive, "checkBoDetectorActive");
            this.checkBoDetectorActive.Name = "checkBoDetectorActive";
            this.checkBoDetectorActive.UseVisualStyleBackColor = true;
            // 
            // RangeLabelAcqOff
            // 
            resources.ApplyResources(this.RangeLabelAcqOff, "RangeLabelAcqOff");
            this.RangeLabelAcqOff.Name = "RangeLabelAcqOff";
            // 
            // teboAcqOn
            // 
            resources.ApplyResources(this.teboAcqOn, "teboAcqOn");
            this.teboAcqOn.Name = "teboAcqOn";
            // 
            // laAcqOff
            // 
            resources.ApplyResources(this.laAcqOff, "laAcqOff");
            this.laAcqOff.Name = "laAcqOff";
            // 
            // laAcqOn
            // 
            resources.ApplyResources(this.laAcqOn, "laAcqOn");
            this.laAcqOn.Name = "laAcqOn";
            // 
            // m_DetectorPanel
            // 
            resources.ApplyResources(this.m_DetectorPanel, "m_DetectorPanel");
            this.m_DetectorPanel.Controls.Add(this.m_sepLineDetectorSettings);
            this.m_DetectorPanel.Name = "m_DetectorPanel";
            // 
            // m_sepLineDetectorSettings
            // 
            this.m_sepLineDetectorSettings.BackColor = System.Drawing.Color.Transparent;
            this.m_sepLineDetectorSettings.ForeColor = System.Drawing.SystemColors.Desktop;
            this.m_sepLineDetectorSettings.LineColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.m_sepLineDetectorSettings, "m_sepLineDetectorSettings");
            this.m_sepLineDetectorSettings.Name = "m_sepLineDetectorSettings";
            this.m_sepLineDetectorSettings.TabStop = false;
            // 
            // laActiveDetectorType
            // 
            resources.ApplyResources(this.laActiveDetectorType, "laActiveDetectorType");
            this.laActiveDetectorType.Name = "laActiveDetectorType";
            // 
            // laDetectorType
            // 
            resources.ApplyResources(this.laDetectorType, "laDetectorType");
            this.laDetectorType.Name = "laDetectorType";
            // 
            // m_FlowLayoutDeviceInfos
            // 
            this.m_FlowLayoutDeviceInfos.BackColor = System.Drawing.SystemColors.ControlLight;
            this.m_FlowLayoutDeviceInfos.Controls.Add(this.laDetectorType);
            this.m_FlowLayoutDeviceInfos.Controls.Add(this.laActiveDetectorType);
            resources.ApplyResources(this.m_FlowLayoutDeviceInfos, "m_FlowLayoutDeviceInfos");
            this.m_FlowLayoutDeviceInfos.Name = "m_FlowLayoutDeviceInfos";
            // 
            // DetectorPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_FlowLayoutDeviceInfos);
            this.Controls.Add(this.m_TableLayoutPanel);
            this.Name = "DetectorPage";
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).EndInit();
            this.m_TableLayoutPanel.ResumeLayout(false);
            this.m_TableLayoutPanel.PerformLayout();
            this.m_SignalPanel.ResumeLayout(false);
            this.m_AcqParamPanel.ResumeLayout(false);
            this.m_AcqParamPanel.PerformLayout();
            this.m_DetectorPanel.ResumeLayout(false);
            this.m_FlowLayoutDeviceInfos.ResumeLayout(false);
            this.m_FlowLayoutDeviceInfos.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ErrorProvider m_ErrorProvider;
        private System.Windows.Forms.TableLayoutPanel m_TableLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel m_DetectorPanel;
        private System.Windows.Forms.FlowLayoutPanel m_SignalPanel;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine m_sepLineDetectorSettings;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine m_sepLineSettings;
        private System.Windows.Forms.Panel m_AcqParamPanel;
        private System.Windows.Forms.TextBox teboAcqOff;
        private System.Windows.Forms.CheckBox checkBoDetectorActive;
        private System.Windows.Forms.Label RangeLabelAcqOff;
        private System.Windows.Forms.TextBox teboAcqOn;
        private System.Windows.Forms.Label laAcqOff;
        private System.Windows.Forms.Label laAcqOn;
        private System.Windows.Forms.FlowLayoutPanel m_FlowLayoutDeviceInfos;
        private System.Windows.Forms.Label laDetectorType;
        private System.Windows.Forms.Label laActiveDetectorType;
    }
}
