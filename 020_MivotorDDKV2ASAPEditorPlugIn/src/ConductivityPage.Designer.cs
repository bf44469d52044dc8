namespace Mivotor.DDK.V2.ASAP.EditorPlugIn
{
    partial class ConductivityPage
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConductivityPage));
            this.m_CheckBoxUseConditionals = new System.Windows.Forms.CheckBox();
            this.m_CheckBoxMeasureSample = new System.Windows.Forms.CheckBox();
            this.m_LabelVolume = new System.Windows.Forms.Label();
            this.m_LabelIf = new System.Windows.Forms.Label();
            this.m_CheckBoxUseConductiviy = new System.Windows.Forms.CheckBox();
            this.m_CheckBoxUsePH = new System.Windows.Forms.CheckBox();
            this.m_PropertyStepMin = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_PropertyStepMax = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_PropertyStepPhMin = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_PropertyStepPhMax = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_SeparatorLine = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine();
            this.m_SeparatorLinePh = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine();
            this.m_PropertyRangeMin = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_PropertyRangeMax = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_PropertyRangePhMax = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_PropertyRangePhMin = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_RadioButtonPerform = new System.Windows.Forms.RadioButton();
            this.m_RadioButtonSkip = new System.Windows.Forms.RadioButton();
            this.m_LabelMin = new System.Windows.Forms.Label();
            this.m_LabelPhMin = new System.Windows.Forms.Label();
            this.m_LabelMax = new System.Windows.Forms.Label();
            this.m_LabelPhMax = new System.Windows.Forms.Label();
            this.m_LabelPh = new System.Windows.Forms.Label();
            this.m_LabelConductivity = new System.Windows.Forms.Label();
            this.m_TextBoxVolume = new System.Windows.Forms.TextBox();
            this.m_LabelInputVolume = new System.Windows.Forms.Label();
            this.m_ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_CheckBoxMeasurePh = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_ComboBoxOperation = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // m_CheckBoxUseConditionals
            // 
            resources.ApplyResources(this.m_CheckBoxUseConditionals, "m_CheckBoxUseConditionals");
            this.m_CheckBoxUseConditionals.Name = "m_CheckBoxUseConditionals";
            this.m_CheckBoxUseConditionals.UseVisualStyleBackColor = true;
            this.m_CheckBoxUseConditionals.CheckedChanged += new System.EventHandler(this.OnCheckBoxUseConditionalsCheckedChanged);
            // 
            // m_CheckBoxMeasureSample
            // 
            resources.ApplyResources(this.m_CheckBoxMeasureSample, "m_CheckBoxMeasureSample");
            this.m_CheckBoxMeasureSample.Name = "m_CheckBoxMeasureSample";
            this.m_CheckBoxMeasureSample.UseVisualStyleBackColor = true;
            this.m_CheckBoxMeasureSample.CheckedChanged += new System.EventHandler(this.OnCheckBoxMeasureSampleCheckedChanged);
            // 
            // m_LabelVolume
            // 
            resources.ApplyResources(this.m_LabelVolume, "m_LabelVolume");
            this.m_LabelVolume.Name = "m_LabelVolume";
            // 
            // m_LabelIf
            // 
            resources.ApplyResources(this.m_LabelIf, "m_LabelIf");
            this.m_LabelIf.Name = "m_LabelIf";
            // 
            // m_CheckBoxUseConductiviy
            // 
            resources.ApplyResources(this.m_CheckBoxUseConductiviy, "m_CheckBoxUseConductiviy");
            this.m_CheckBoxUseConductiviy.Checked = true;
            this.m_CheckBoxUseConductiviy.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_CheckBoxUseConductiviy.Name = "m_CheckBoxUseConductiviy";
            this.m_CheckBoxUseConductiviy.UseVisualStyleBackColor = true;
            this.m_CheckBoxUseConductiviy.CheckedChanged += new System.EventHandler(this.OnCheckBoxUseConductiviyCheckedChanged);
            // 
            // m_CheckBoxUsePH
            // 
            resources.ApplyResources(this.m_CheckBoxUsePH, "m_CheckBoxUsePH");
            this.m_CheckBoxUsePH.Name = "m_CheckBoxUsePH";
            this.m_CheckBoxUsePH.UseVisualStyleBackColor = true;
            this.m_CheckBoxUsePH.CheckedChanged += new System.EventHandler(this.OnCheckBoxUsePhChanged);
            // 
            // m_PropertyStepMin
            // 
            resources.ApplyResources(this.m_PropertyStepMin, "m_PropertyStepMin");
            this.m_PropertyStepMin.Name = "m_PropertyStepMin";
            this.m_PropertyStepMin.SymbolPath = "MinConductivity";
            // 
            // m_PropertyStepMax
            // 
            resources.ApplyResources(this.m_PropertyStepMax, "m_PropertyStepMax");
            this.m_PropertyStepMax.Name = "m_PropertyStepMax";
            this.m_PropertyStepMax.SymbolPath = "MaxConductivity";
            // 
            // m_PropertyStepPhMin
            // 
            resources.ApplyResources(this.m_PropertyStepPhMin, "m_PropertyStepPhMin");
            this.m_PropertyStepPhMin.Name = "m_PropertyStepPhMin";
            this.m_PropertyStepPhMin.SymbolPath = "MinPH";
            // 
            // m_PropertyStepPhMax
            // 
            resources.ApplyResources(this.m_PropertyStepPhMax, "m_PropertyStepPhMax");
            this.m_PropertyStepPhMax.Name = "m_PropertyStepPhMax";
            this.m_PropertyStepPhMax.SymbolPath = "MaxPH";
            // 
            // m_SeparatorLine
            // 
            this.m_SeparatorLine.BackColor = System.Drawing.Color.Transparent;
            this.m_SeparatorLine.LineColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.m_SeparatorLine, "m_SeparatorLine");
            this.m_SeparatorLine.Name = "m_SeparatorLine";
            this.m_SeparatorLine.TabStop = false;
            // 
            // m_SeparatorLinePh
            // 
            this.m_SeparatorLinePh.BackColor = System.Drawing.Color.Transparent;
            this.m_SeparatorLinePh.LineColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.m_SeparatorLinePh, "m_SeparatorLinePh");
            this.m_SeparatorLinePh.Name = "m_SeparatorLinePh";
            this.m_SeparatorLinePh.TabStop = false;
            // 
            // m_PropertyRangeMin
            // 
            resources.ApplyResources(this.m_PropertyRangeMin, "m_PropertyRangeMin");
            this.m_PropertyRangeMin.Name = "m_PropertyRangeMin";
            this.m_PropertyRangeMin.SymbolPath = "MinConductivity";
            // 
            // m_PropertyRangeMax
            // 
            resources.ApplyResources(this.m_PropertyRangeMax, "m_PropertyRangeMax");
            this.m_PropertyRangeMax.Name = "m_PropertyRangeMax";
            this.m_PropertyRangeMax.SymbolPath = "MaxConductivity";
            // 
            // m_PropertyRangePhMax
            // 
            resources.ApplyResources(this.m_PropertyRangePhMax, "m_PropertyRangePhMax");
            this.m_PropertyRangePhMax.Name = "m_PropertyRangePhMax";
            this.m_PropertyRangePhMax.SymbolPath = "MaxPH";
            // 
            // m_PropertyRangePhMin
            // 
            resources.ApplyResources(this.m_PropertyRangePhMin, "m_PropertyRangePhMin");
            this.m_PropertyRangePhMin.Name = "m_PropertyRangePhMin";
            this.m_PropertyRangePhMin.SymbolPath = "MinPH";
            // 
            // m_RadioButtonPerform
            // 
            resources.ApplyResources(this.m_RadioButtonPerform, "m_RadioButtonPerform");
            this.m_RadioButtonPerform.Name = "m_RadioButtonPerform";
            this.m_RadioButtonPerform.TabStop = true;
            this.m_RadioButtonPerform.UseVisualStyleBackColor = true;
            // 
            // m_RadioButtonSkip
            // 
            resources.ApplyResources(this.m_RadioButtonSkip, "m_RadioButtonSkip");
            this.m_RadioButtonSkip.Checked = true;
            this.m_RadioButtonSkip.Name = "m_RadioButtonSkip";
            this.m_RadioButtonSkip.TabStop = true;
            this.m_RadioButtonSkip.UseVisualStyleBackColor = true;
            // 
            // m_LabelMin
            // 
            resources.ApplyResources(this.m_LabelMin, "m_LabelMin");
            this.m_LabelMin.Name = "m_LabelMin";
            // 
            // m_LabelPhMin
            // 
            resources.ApplyResources(this.m_LabelPhMin, "m_LabelPhMin");
            this.m_LabelPhMin.Name = "m_LabelPhMin";
            // 
            // m_LabelMax
            // 
            resources.ApplyResources(this.m_LabelMax, "m_LabelMax");
            this.m_LabelMax.Name = "m_LabelMax";
            // 
            // m_LabelPhMax
            // 
            resources.ApplyResources(this.m_LabelPhMax, "m_LabelPhMax");
            this.m_LabelPhMax.Name = "m_LabelPhMax";
            // 
            // m_LabelPh
            // 
            resources.ApplyResources(this.m_LabelPh, "m_LabelPh");
            this.m_LabelPh.Name = "m_LabelPh";
            // 
            // m_LabelConductivity
            // 
            resources.ApplyResources(this.m_LabelConductivity, "m_LabelConductivity");
            this.m_LabelConductivity.Name = "m_LabelConductivity";
            // 
            // m_TextBoxVolume
            // 
            resources.ApplyResources(this.m_TextBoxVolume, "m_TextBoxVolume");
            this.m_TextBoxVolume.Name = "m_TextBoxVolume";
            this.m_TextBoxVolume.TextChanged += new System.EventHandler(this.OnTextBoxVolumeTextChanged);
            // 
            // m_LabelInputVolume
            // 
            resources.ApplyResources(this.m_LabelInputVolume, "m_LabelInputVolume");
            this.m_LabelInputVolume.Name = "m_LabelInputVolume";
            // 
            // m_ErrorProvider
            // 
            this.m_ErrorProvider.ContainerControl = this;
            // 
            // m_CheckBoxMeasurePh
            // 
            resources.ApplyResources(this.m_CheckBoxMeasurePh, "m_CheckBoxMeasurePh");
            this.m_CheckBoxMeasurePh.Name = "m_CheckBoxMeasurePh";
            this.m_CheckBoxMeasurePh.UseVisualStyleBackColor = true;
            this.m_CheckBoxMeasurePh.CheckedChanged += new System.EventHandler(this.OnCheckBoxMeasurePhCheckedChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_ComboBoxOperation
            // 
            this.m_ComboBoxOperation.FormattingEnabled = true;
            this.m_ComboBoxOperation.Items.AddRange(new object[] {
            resources.GetString("m_ComboBoxOperation.Items"),
            resources.GetString("m_ComboBoxOperation.Items1"),
            resources.GetString("m_ComboBoxOperation.Items2"),
            resources.GetString("m_ComboBoxOperation.Items3"),
            resources.GetString("m_ComboBoxOperation.Items4"),
            resources.GetString("m_ComboBoxOperation.Items5")});
            resources.ApplyResources(this.m_ComboBoxOperation, "m_ComboBoxOperation");
            this.m_ComboBoxOperation.Name = "m_ComboBoxOperation";
            this.m_ComboBoxOperation.SelectedIndexChanged += new System.EventHandler(this.OnComboBoxOperationSelectedIndexChanged);
            // 
            // ConductivityPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_ComboBoxOperation);
            this.Controls.Add(this.m_CheckBoxMeasurePh);
            this.Controls.Add(this.m_LabelInputVolume);
            this.Controls.Add(this.m_TextBoxVolume);
            this.Controls.Add(this.m_LabelConductivity);
            this.Controls.Add(this.m_LabelPh);
            this.Controls.Add(this.m_LabelPhMax);
            this.Controls.Add(this.m_LabelMax);
            this.Controls.Add(this.m_LabelPhMin);
            this.Controls.Add(this.m_LabelMin);
            this.Controls.Add(this.m_RadioButtonPerform);
            this.Controls.Add(this.m_RadioButtonSkip);
            this.Controls.Add(this.m_PropertyRangePhMin);
            this.Controls.Add(this.m_PropertyRangePhMax);
            this.Controls.Add(this.m_PropertyRangeMax);
            this.Controls.Add(this.m_PropertyRangeMin);
            this.Controls.Add(this.m_SeparatorLinePh);
            this.Controls.Add(this.m_SeparatorLine);
            this.Controls.Add(this.m_PropertyStepPhMax);
            this.Controls.Add(this.m_PropertyStepPhMin);
            this.Controls.Add(this.m_PropertyStepMax);
            this.Controls.Add(this.m_PropertyStepMin);
            this.Controls.Add(this.m_CheckBoxUsePH);
            this.Controls.Add(this.m_CheckBoxUseConductiviy);
            this.Controls.Add(this.m_LabelIf);
            this.Controls.Add(this.m_LabelVolume);
            this.Controls.Add(this.m_CheckBoxMeasureSample);
            this.Controls.Add(this.m_CheckBoxUseConditionals);
            this.Name = "ConductivityPage";
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Fields

        private System.Windows.Forms.CheckBox m_CheckBoxUseConditionals;
        private System.Windows.Forms.CheckBox m_CheckBoxMeasureSample;
        private System.Windows.Forms.Label m_LabelVolume;
        private System.Windows.Forms.Label m_LabelIf;
        private System.Windows.Forms.CheckBox m_CheckBoxUseConductiviy;
        private System.Windows.Forms.CheckBox m_CheckBoxUsePH;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_PropertyStepMin;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_PropertyStepMax;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_PropertyStepPhMin;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_PropertyStepPhMax;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine m_SeparatorLine;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine m_SeparatorLinePh;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_PropertyRangeMin;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_PropertyRangeMax;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_PropertyRangePhMax;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_PropertyRangePhMin;
        private System.Windows.Forms.RadioButton m_RadioButtonPerform;
        private System.Windows.Forms.RadioButton m_RadioButtonSkip;
        private System.Windows.Forms.Label m_LabelMin;
        private System.Windows.Forms.Label m_LabelPhMin;
        private System.Windows.Forms.Label m_LabelMax;
        private System.Windows.Forms.Label m_LabelPhMax;
        private System.Windows.Forms.Label m_LabelPh;
        private System.Windows.Forms.Label m_LabelConductivity;
        private System.Windows.Forms.TextBox m_TextBoxVolume;
        private System.Windows.Forms.Label m_LabelInputVolume;
        private System.Windows.Forms.ErrorProvider m_ErrorProvider;
        private System.Windows.Forms.CheckBox m_CheckBoxMeasurePh;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox m_ComboBoxOperation;
        #endregion
    }
}
