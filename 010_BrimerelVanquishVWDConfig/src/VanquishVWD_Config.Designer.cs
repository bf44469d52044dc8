namespace Brimerel.Vanquish.VWD.Config
{
    partial class VanquishVWD_Config
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VanquishVWD_Config));
            this.bu_Help = new System.Windows.Forms.Button();
            this.bu_Cancel = new System.Windows.Forms.Button();
            this.bu_OK = new System.Windows.Forms.Button();
            this.taPa_DebugSignals = new System.Windows.Forms.TabPage();
            this.laFlowDigits = new System.Windows.Forms.Label();
            this.teBo_FlowDigits = new System.Windows.Forms.TextBox();
            this.debugControls = new Brimerel.Vanquish.Utils.Controls.DebugControls();
            this.taPa_Inputs = new System.Windows.Forms.TabPage();
            this.daGrVi_Inputs = new System.Windows.Forms.DataGridView();
            this.taPa_Relays = new System.Windows.Forms.TabPage();
            this.daGrVi_Relays = new System.Windows.Forms.DataGridView();
            this.taPa_Signals = new System.Windows.Forms.TabPage();
            this.daGrVi_Signals = new System.Windows.Forms.DataGridView();
            this.taPa_Detector = new System.Windows.Forms.TabPage();
            this.groupBoxExpansion = new System.Windows.Forms.GroupBox();
            this.radioButtonDACBoard = new System.Windows.Forms.RadioButton();
            this.radioButtonNone = new System.Windows.Forms.RadioButton();
            this.groupBox_MainDevice = new System.Windows.Forms.GroupBox();
            this.label_MainDeviceName = new System.Windows.Forms.Label();
            this.chBo_VISLamp = new System.Windows.Forms.CheckBox();
            this.teBo_MainDeviceName = new System.Windows.Forms.TextBox();
            this.chBo_UVLamp = new System.Windows.Forms.CheckBox();
            this.grBo_DeviceType = new System.Windows.Forms.GroupBox();
            this.coBo_DeviceType = new System.Windows.Forms.ComboBox();
            this.taPa_General = new System.Windows.Forms.TabPage();
            this.grBo_VirtualMode = new System.Windows.Forms.GroupBox();
            this.coBo_VirtualModeFile = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.raBu_VirtualModeOff = new System.Windows.Forms.RadioButton();
            this.raBu_VirtualModeWrite = new System.Windows.Forms.RadioButton();
            this.raBu_VirtualModeRead = new System.Windows.Forms.RadioButton();
            this.downloadFirmwareCtrl = new Brimerel.Vanquish.Utils.Controls.DownloadFirmwareCtrl();
            this.grBo_Connection = new System.Windows.Forms.GroupBox();
            this.usbConfigControl = new Brimerel.Vanquish.Utils.Controls.USBConfigControl();
            this.taCo_ConfigOptions = new System.Windows.Forms.TabControl();
            this.m_ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.taPa_DebugSignals.SuspendLayout();
            this.taPa_Inputs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.daGrVi_Inputs)).BeginInit();
            this.taPa_Relays.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.daGrVi_Relays)).BeginInit();
            this.taPa_Signals.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.daGrVi_Signals)).BeginInit();
            this.taPa_Detector.SuspendLayout();
            this.groupBoxExpansion.SuspendLayout();
            this.groupBox_MainDevice.SuspendLayout();
            this.grBo_DeviceType.SuspendLayout();
            this.taPa_General.SuspendLayout();
            this.grBo_VirtualMode.SuspendLayout();
            this.grBo_Connection.SuspendLayout();
            this.taCo_ConfigOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // bu_Help
            // 
            this.bu_Help.CausesValidation = false;
            resources.ApplyResources(this.bu_Help, "bu_Help");
            this.bu_Help.Name = "bu_Help";
            this.bu_Help.Click += new System.EventHandler(this.bu_Help_Click);
            // 
            // bu_Cancel
            // 
            this.bu_Cancel.CausesValidation = false;
            this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.bu_Cancel, "bu_Cancel");
            this.bu_Cancel.Name = "bu_Cancel";
            this.bu_Cancel.Click += new System.EventHandler(this.bu_Cancel_Click);
            // 
            // bu_OK
            // 
            resources.ApplyResources(this.bu_OK, "bu_OK");
            this.bu_OK.Name = "bu_OK";
            this.bu_OK.Click += new System.EventHandler(this.bu_OK_Click);
            // 
            // taPa_DebugSignals
            // 
            this.taPa_DebugSignals.Controls.Add(this.laFlowDigits);
            this.taPa_DebugSignals.Controls.Add(this.teBo_FlowDigits);
            this.taPa_DebugSignals.Controls.Add(this.debugControls);
            resources.ApplyResources(this.taPa_DebugSignals, "taPa_DebugSignals");
            this.taPa_DebugSignals.Name = "taPa_DebugSignals";
            this.taPa_DebugSignals.UseVisualStyleBackColor = true;
            // 
            // laFlowDigits
            // 
            resources.ApplyResources(this.laFlowDigits, "laFlowDigits");
            this.laFlowDigits.Name = "laFlowDigits";
            // 
            // teBo_FlowDigits
            // 
            this.teBo_FlowDigits.AcceptsReturn = true;
            resources.ApplyResources(this.teBo_FlowDigits, "teBo_FlowDigits");
            this.teBo_FlowDigits.Name = "teBo_FlowDigits";
            // 
            // debugControls
            // 
            this.debugControls.IsVisibleCheckBoxPumpView = false;
            resources.ApplyResources(this.debugControls, "debugControls");
            this.debugControls.Name = "debugControls";
            // 
            // taPa_Inputs
            // 
            this.taPa_Inputs.Controls.Add(this.daGrVi_Inputs);
            resources.ApplyResources(this.taPa_Inputs, "taPa_Inputs");
            this.taPa_Inputs.Name = "taPa_Inputs";
            this.taPa_Inputs.UseVisualStyleBackColor = true;
            // 
            // daGrVi_Inputs
            // 
            this.daGrVi_Inputs.AllowUserToAddRows = false;
            this.daGrVi_Inputs.AllowUserToDeleteRows = false;
            this.daGrVi_Inputs.AllowUserToOrderColumns = true;
            this.daGrVi_Inputs.AllowUserToResizeRows = false;
            this.daGrVi_Inputs.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.daGrVi_Inputs.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.daGrVi_Inputs, "daGrVi_Inputs");
            this.daGrVi_Inputs.Name = "daGrVi_Inputs";
            this.daGrVi_Inputs.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.daGrVi_Inputs.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.daGrVi_Inputs.StandardTab = true;
            // 
            // taPa_Relays
            // 
            this.taPa_Relays.Controls.Add(this.daGrVi_Relays);
            resources.ApplyResources(this.taPa_Relays, "taPa_Relays");
            this.taPa_Relays.Name = "taPa_Relays";
            this.taPa_Relays.UseVisualStyleBackColor = true;
            // 
            // daGrVi_Relays
            // 
            this.daGrVi_Relays.AllowUserToAddRows = false;
            this.daGrVi_Relays.AllowUserToDeleteRows = false;
            this.daGrVi_Relays.AllowUserToOrderColumns = true;
            this.daGrVi_Relays.AllowUserToResizeRows = false;
            this.daGrVi_Relays.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.daGrVi_Relays.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.daGrVi_Relays, "daGrVi_Relays");
            this.daGrVi_Relays.Name = "daGrVi_Relays";
            this.daGrVi_Relays.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.daGrVi_Relays.StandardTab = true;
            // 
            // taPa_Signals
            // 
            this.taPa_Signals.Controls.Add(this.daGrVi_Signals);
            resources.ApplyResources(this.taPa_Signals, "taPa_Signals");
            this.taPa_Signals.Name = "taPa_Signals";
            this.taPa_Signals.UseVisualStyleBackColor = true;
            // 
            // daGrVi_Signals
            // 
            this.daGrVi_Signals.AllowUserToAddRows = false;
            this.daGrVi_Signals.AllowUserToDeleteRows = false;
            this.daGrVi_Signals.AllowUserToOrderColumns = true;
            this.daGrVi_Signals.AllowUserToResizeRows = false;
            this.daGrVi_Signals.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.daGrVi_Signals.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.daGrVi_Signals, "daGrVi_Signals");
            this.daGrVi_Signals.Name = "daGrVi_Signals";
            this.daGrVi_Signals.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.daGrVi_Signals.StandardTab = true;
            // 
            // taPa_Detector
            // 
            this.taPa_Detector.Controls.Add(this.groupBoxExpansion);
            this.taPa_Detector.Controls.Add(this.groupBox_MainDevice);
            this.taPa_Detector.Controls.Add(this.grBo_DeviceType);
            resources.ApplyResources(this.taPa_Detector, "taPa_Detector");
            this.taPa_Detector.Name = "taPa_Detector";
            this.taPa_Detector.UseVisualStyleBackColor = true;
            // 
            // groupBoxExpansion
            // 
            this.groupBoxExpansion.Controls.Add(this.radioButtonDACBoard);
            this.groupBoxExpansion.Controls.Add(this.radioButtonNone);
            resources.ApplyResources(this.groupBoxExpansion, "groupBoxExpansion");
            this.groupBoxExpansion.Name = "groupBoxExpansion";
            this.groupBoxExpansion.TabStop = false;
            // 
            // radioButtonDACBoard
            // 
            resources.ApplyResources(this.radioButtonDACBoard, "radioButtonDACBoard");
            this.radioButtonDACBoard.Name = "radioButtonDACBoard";
            this.radioButtonDACBoard.UseVisualStyleBackColor = true;
            // 
            // radioButtonNone
            // 
            resources.ApplyResources(this.radioButtonNone, "radioButtonNone");
            this.radioButtonNone.Checked = true;
            this.radioButtonNone.Name = "radioButtonNone";
            this.radioButtonNone.TabStop = true;
            this.radioButtonNone.UseVisualStyleBackColor = true;
            // 
            // groupBox_MainDevice
            // 
            this.groupBox_MainDevice.Controls.Add(this.label_MainDeviceName);
            this.groupBox_MainDevice.Controls.Add(this.chBo_VISLamp);
            this.groupBox_MainDevice.Controls.Add(this.teBo_MainDeviceName);
            this.groupBox_MainDevice.Controls.Add(this.chBo_UVLamp);
            resources.ApplyResources(this.groupBox_MainDevice, "groupBox_MainDevice");
            this.groupBox_MainDevice.Name = "groupBox_MainDevice";
            this.groupBox_MainDevice.TabStop = false;
            // 
            // label_MainDeviceName
            // 
            resources.ApplyResources(this.label_MainDeviceName, "label_MainDeviceName");
            this.label_MainDeviceName.Name = "label_MainDeviceName";
            // 
            // chBo_VISLamp
            // 
            resources.ApplyResources(this.chBo_VISLamp, "chBo_VISLamp");
            this.chBo_VISLamp.Name = "chBo_VISLamp";
            this.chBo_VISLamp.UseVisualStyleBackColor = true;
            this.chBo_VISLamp.CheckedChanged += new System.EventHandler(this.chBo_Lamp_CheckedChanged);
            // 
            // teBo_MainDeviceName
            // 
            resources.ApplyResources(this.teBo_MainDeviceName, "teBo_MainDeviceName");
            this.teBo_MainDeviceName.Name = "teBo_MainDeviceName";
            this.teBo_MainDeviceName.Validating += new System.ComponentModel.CancelEventHandler(this.teBo_MainDeviceName_Validating);
            this.teBo_MainDeviceName.Validated += new System.EventHandler(this.teBo_MainDeviceName_Validated);
            // 
            // chBo_UVLamp
            // 
            resources.ApplyResources(this.chBo_UVLamp, "chBo_UVLamp");
            this.chBo_UVLamp.Name = "chBo_UVLamp";
            this.chBo_UVLamp.UseVisualStyleBackColor = true;
            this.chBo_UVLamp.CheckedChanged += new System.EventHandler(this.chBo_Lamp_CheckedChanged);
            // 
            // grBo_DeviceType
            // 
            this.grBo_DeviceType.Controls.Add(this.coBo_DeviceType);
            resources.ApplyResources(this.grBo_DeviceType, "grBo_DeviceType");
            this.grBo_DeviceType.Name = "grBo_DeviceType";
            this.grBo_DeviceType.TabStop = false;
            // 
            // coBo_DeviceType
            // 
            this.coBo_DeviceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.coBo_DeviceType.FormattingEnabled = true;
            this.coBo_DeviceType.Items.AddRange(new object[] {
            resources.GetString("coBo_DeviceType.Items"),
            resources.GetString("coBo_DeviceType.Items1")});
            resources.ApplyResources(this.coBo_DeviceType, "coBo_DeviceType");
            this.coBo_DeviceType.Name = "coBo_DeviceType";
            this.coBo_DeviceType.SelectedIndexChanged += new System.EventHandler(this.coBo_DeviceType_SelectedIndexChanged);
            // 
            // taPa_General
            // 
            this.taPa_General.Controls.Add(this.grBo_VirtualMode);
            this.taPa_General.Controls.Add(this.downloadFirmwareCtrl);
            this.taPa_General.Controls.Add(this.grBo_Connection);
            resources.ApplyResources(this.taPa_General, "taPa_General");
            this.taPa_General.Name = "taPa_General";
            this.taPa_General.UseVisualStyleBackColor = true;
            // 
            // grBo_VirtualMode
            // 
            this.grBo_VirtualMode.Controls.Add(this.coBo_VirtualModeFile);
            this.grBo_VirtualMode.Controls.Add(this.label2);
            this.grBo_VirtualMode.Controls.Add(this.raBu_VirtualModeOff);
            this.grBo_VirtualMode.Controls.Add(this.raBu_VirtualModeWrite);
            this.grBo_VirtualMode.Controls.Add(this.raBu_VirtualModeRead);
            resources.ApplyResources(this.grBo_VirtualMode, "grBo_VirtualMode");
            this.grBo_VirtualMode.Name = "grBo_VirtualMode";
            this.grBo_VirtualMode.TabStop = false;
            // 
            // coBo_VirtualModeFile
            // 
            this.coBo_VirtualModeFile.FormattingEnabled = true;
            resources.ApplyResources(this.coBo_VirtualModeFile, "coBo_VirtualModeFile");
            this.coBo_VirtualModeFile.Name = "coBo_VirtualModeFile";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // raBu_VirtualModeOff
            // 
            resources.ApplyResources(this.raBu_VirtualModeOff, "raBu_VirtualModeOff");
            this.raBu_VirtualModeOff.Name = "raBu_VirtualModeOff";
            this.raBu_VirtualModeOff.TabStop = true;
            this.raBu_VirtualModeOff.UseVisualStyleBackColor = true;
            // 
            // raBu_VirtualModeWrite
            // 
            resources.ApplyResources(this.raBu_VirtualModeWrite, "raBu_VirtualModeWrite");
            this.raBu_VirtualModeWrite.Name = "raBu_VirtualModeWrite";
            this.raBu_VirtualModeWrite.TabStop = true;
            this.raBu_VirtualModeWrite.UseVisualStyleBackColor = true;
            // 
            // raBu_VirtualModeRead
            // 
            resources.ApplyResources(this.raBu_VirtualModeRead, "raBu_VirtualModeRead");
            this.raBu_VirtualModeRead.Name = "raBu_VirtualModeRead";
            this.raBu_VirtualModeRead.TabStop = true;
            this.raBu_VirtualModeRead.UseVisualStyleBackColor = true;
            // 
            // downloadFirmwareCtrl
            // 
            resources.ApplyResources(this.downloadFirmwareCtrl, "downloadFirmwareCtrl");
            this.downloadFirmwareCtrl.Name = "downloadFirmwareCtrl";
            // 
            // grBo_Connection
            // 
            this.grBo_Connection.Controls.Add(this.usbConfigControl);
            resources.ApplyResources(this.grBo_Connection, "grBo_Connection");
            this.grBo_Connection.Name = "grBo_Connection";
            this.grBo_Connection.TabStop = false;
            // 
            // usbConfigControl
            // 
            resources.ApplyResources(this.usbConfigControl, "usbConfigControl");
            this.usbConfigControl.Name = "usbConfigControl";
            // 
            // taCo_ConfigOptions
            // 
            this.taCo_ConfigOptions.Controls.Add(this.taPa_General);
            this.taCo_ConfigOptions.Controls.Add(this.taPa_Detector);
            this.taCo_ConfigOptions.Controls.Add(this.taPa_Signals);
            this.taCo_ConfigOptions.Controls.Add(this.taPa_Relays);
            this.taCo_ConfigOptions.Controls.Add(this.taPa_Inputs);
            this.taCo_ConfigOptions.Controls.Add(this.taPa_DebugSignals);
            resources.ApplyResources(this.taCo_ConfigOptions, "taCo_ConfigOptions");
            this.taCo_ConfigOptions.Multiline = true;
            this.taCo_ConfigOptions.Name = "taCo_ConfigOptions";
            this.taCo_ConfigOptions.SelectedIndex = 0;
            this.taCo_ConfigOptions.SelectedIndexChanged += new System.EventHandler(this.taCo_ConfigOptions_SelectedIndexChanged);
            // 
            // m_ErrorProvider
            // 
            this.m_ErrorProvider.ContainerControl = this;
            // 
            // VanquishVWD_Config
            // 
            this.AcceptButton = this.bu_OK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bu_Cancel;
            this.Controls.Add(this.bu_Help);
            this.Controls.Add(this.bu_Cancel);
            this.Controls.Add(this.bu_OK);
            this.Controls.Add(this.taCo_ConfigOptions);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "VanquishVWD_Config";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.VanquishVWD_Config_HelpRequested);
            this.taPa_DebugSignals.ResumeLayout(false);
            this.taPa_DebugSignals.PerformLayout();
            this.taPa_Inputs.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.daGrVi_Inputs)).EndInit();
            this.taPa_Relays.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.daGrVi_Relays)).EndInit();
            this.taPa_Signals.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.daGrVi_Signals)).EndInit();
            this.taPa_Detector.ResumeLayout(false);
            this.groupBoxExpansion.ResumeLayout(false);
            this.groupBoxExpansion.PerformLayout();
            this.groupBox_MainDevice.ResumeLayout(false);
            this.groupBox_MainDevice.PerformLayout();
            this.grBo_DeviceType.ResumeLayout(false);
            this.taPa_General.ResumeLayout(false);
            this.grBo_VirtualMode.ResumeLayout(false);
            this.grBo_VirtualMode.PerformLayout();
            this.grBo_Connection.ResumeLayout(false);
            this.taCo_ConfigOptions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button bu_Help;
        private System.Windows.Forms.Button bu_Cancel;
        private System.Windows.Forms.Button bu_OK;
        private System.Windows.Forms.TabPage taPa_DebugSignals;
        private Brimerel.Vanquish.Utils.Controls.DebugControls debugControls;
        private System.Windows.Forms.TabPage taPa_Inputs;
        private System.Windows.Forms.DataGridView daGrVi_Inputs;
        private System.Windows.Forms.TabPage taPa_Relays;
        private System.Windows.Forms.DataGridView daGrVi_Relays;
        private System.Windows.Forms.TabPage taPa_Signals;
        private System.Windows.Forms.DataGridView daGrVi_Signals;
        private System.Windows.Forms.TabPage taPa_Detector;
        private System.Windows.Forms.TabPage taPa_General;
        private Brimerel.Vanquish.Utils.Controls.DownloadFirmwareCtrl downloadFirmwareCtrl;
        private System.Windows.Forms.GroupBox grBo_Connection;
        private Brimerel.Vanquish.Utils.Controls.USBConfigControl usbConfigControl;
        private System.Windows.Forms.TabControl taCo_ConfigOptions;
        private System.Windows.Forms.ErrorProvider m_ErrorProvider;
        private System.Windows.Forms.ToolTip m_ToolTip;
        private System.Windows.Forms.GroupBox groupBox_MainDevice;
        private System.Windows.Forms.Label label_MainDeviceName;
        private System.Windows.Forms.TextBox teBo_MainDeviceName;
        private System.Windows.Forms.GroupBox grBo_DeviceType;
        private System.Windows.Forms.ComboBox coBo_DeviceType;
        private System.Windows.Forms.CheckBox chBo_VISLamp;
        private System.Windows.Forms.CheckBox chBo_UVLamp;
        private System.Windows.Forms.Label laFlowDigits;
        private System.Windows.Forms.TextBox teBo_FlowDigits;
        private System.Windows.Forms.GroupBox grBo_VirtualMode;
        private System.Windows.Forms.ComboBox coBo_VirtualModeFile;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.RadioButton raBu_VirtualModeOff;
        private System.Windows.Forms.RadioButton raBu_VirtualModeWrite;
        private System.Windows.Forms.RadioButton raBu_VirtualModeRead;
        private System.Windows.Forms.GroupBox groupBoxExpansion;
        private System.Windows.Forms.RadioButton radioButtonDACBoard;
        private System.Windows.Forms.RadioButton radioButtonNone;
    }
}
