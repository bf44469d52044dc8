using System.Windows.Forms;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    partial class PumpGeneralPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PumpGeneralPage));
            this.m_TextBoxEluentNameA = new System.Windows.Forms.TextBox();
            this.m_TextBoxEluentNameB = new System.Windows.Forms.TextBox();
            this.m_TextBoxEluentNameC = new System.Windows.Forms.TextBox();
            this.m_TextBoxEluentNameD = new System.Windows.Forms.TextBox();
            this.m_LabelEluentA = new System.Windows.Forms.Label();
            this.m_LabelEluentB = new System.Windows.Forms.Label();
            this.m_LabelEluentC = new System.Windows.Forms.Label();
            this.m_LabelEluentD = new System.Windows.Forms.Label();
            this.m_ComboBoxEluentTypeA = new System.Windows.Forms.ComboBox();
            this.m_ComboBoxEluentTypeB = new System.Windows.Forms.ComboBox();
            this.m_ComboBoxEluentTypeC = new System.Windows.Forms.ComboBox();
            this.m_ComboBoxEluentTypeD = new System.Windows.Forms.ComboBox();
            this.m_labelEluentName = new System.Windows.Forms.Label();
            this.m_labelEluentType = new System.Windows.Forms.Label();
            this.m_PanelMasterPressure = new System.Windows.Forms.Panel();
            this.m_SeparatorMasterPressureLimits = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine();
            this.m_TextBoxMasterPressureLowerLimit = new System.Windows.Forms.TextBox();
            this.m_RangeLabelMasterPressureLowerLimit = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_TextBoxMasterPressureUpperLimit = new System.Windows.Forms.TextBox();
            this.m_LabelMasterPressureUpperLimit = new System.Windows.Forms.Label();
            this.m_LabelMasterPressureLowerLimit = new System.Windows.Forms.Label();
            this.m_RangeLabelMasterPressureUpperLimit = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_PanelPressure = new System.Windows.Forms.Panel();
            this.separatorLine1 = new SeparatorLine();
            this.propertyRangeLabel2 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_LabelPressureLowerLimit = new System.Windows.Forms.Label();
            this.m_LabelPressureUpperLimit = new System.Windows.Forms.Label();
            this.m_TextBoxPressureUpperLimit = new System.Windows.Forms.TextBox();
            this.m_TextBoxPressureLowerLimit = new System.Windows.Forms.TextBox();
            this.propertyRangeLabel1 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_SeparatorColumnPressureLimits = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine();
            this.m_PanelAcceleration = new System.Windows.Forms.Panel();
            this.m_RangeLabelFlowRampDown = new System.Windows.Forms.Label();
            this.m_RangeLabelFlowRampUp = new System.Windows.Forms.Label();
            this.m_ComboBoxFlowRampDown1 = new System.Windows.Forms.ComboBox();
            this.m_ComboBoxFlowRampUp1 = new System.Windows.Forms.ComboBox();
            this.m_LabelFlowRampDown = new System.Windows.Forms.Label();
            this.m_LabelFlowRampUp = new System.Windows.Forms.Label();
            this.m_SeparatorLineAcceleration = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine();
            this.m_ComboBoxEluentTypeE = new System.Windows.Forms.ComboBox();
            this.m_LabelEluentE = new System.Windows.Forms.Label();
            this.m_TextBoxEluentNameE = new System.Windows.Forms.TextBox();
            this.m_ComboBoxEluentTypeF = new System.Windows.Forms.ComboBox();
            this.m_LabelEluentF = new System.Windows.Forms.Label();
            this.m_TextBoxEluentNameF = new System.Windows.Forms.TextBox();
            this.m_PanelMasterPressure.SuspendLayout();
            this.m_PanelPressure.SuspendLayout();
            this.m_PanelAcceleration.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_TextBoxEluentNameA
            // 
            resources.ApplyResources(this.m_TextBoxEluentNameA, "m_TextBoxEluentNameA");
            this.m_TextBoxEluentNameA.Name = "m_TextBoxEluentNameA";
            // 
            // m_TextBoxEluentNameB
            // 
            resources.ApplyResources(this.m_TextBoxEluentNameB, "m_TextBoxEluentNameB");
            this.m_TextBoxEluentNameB.Name = "m_TextBoxEluentNameB";
            // 
            // m_TextBoxEluentNameC
            // 
            resources.ApplyResources(this.m_TextBoxEluentNameC, "m_TextBoxEluentNameC");
            this.m_TextBoxEluentNameC.Name = "m_TextBoxEluentNameC";
            // 
            // m_TextBoxEluentNameD
            // 
            resources.ApplyResources(this.m_TextBoxEluentNameD, "m_TextBoxEluentNameD");
            this.m_TextBoxEluentNameD.Name = "m_TextBoxEluentNameD";
            // 
            // m_LabelEluentA
            // 
            resources.ApplyResources(this.m_LabelEluentA, "m_LabelEluentA");
            this.m_LabelEluentA.Name = "m_LabelEluentA";
            // 
            // m_LabelEluentB
            // 
            resources.ApplyResources(this.m_LabelEluentB, "m_LabelEluentB");
            this.m_LabelEluentB.Name = "m_LabelEluentB";
            // 
            // m_LabelEluentC
            // 
            resources.ApplyResources(this.m_LabelEluentC, "m_LabelEluentC");
            this.m_LabelEluentC.Name = "m_LabelEluentC";
            // 
            // m_LabelEluentD
            // 
            resources.ApplyResources(this.m_LabelEluentD, "m_LabelEluentD");
            this.m_LabelEluentD.Name = "m_LabelEluentD";
            // 
            // m_ComboBoxEluentTypeA
            // 
            this.m_ComboBoxEluentTypeA.FormattingEnabled = true;
            resources.ApplyResources(this.m_ComboBoxEluentTypeA, "m_ComboBoxEluentTypeA");
            this.m_ComboBoxEluentTypeA.Name = "m_ComboBoxEluentTypeA";
            // 
            // m_ComboBoxEluentTypeB
            // 
            this.m_ComboBoxEluentTypeB.FormattingEnabled = true;
            resources.ApplyResources(this.m_ComboBoxEluentTypeB, "m_ComboBoxEluentTypeB");
            this.m_ComboBoxEluentTypeB.Name = "m_ComboBoxEluentTypeB";
            // 
            // m_ComboBoxEluentTypeC
            // 
            this.m_ComboBoxEluentTypeC.FormattingEnabled = true;
            resources.ApplyResources(this.m_ComboBoxEluentTypeC, "m_ComboBoxEluentTypeC");
            this.m_ComboBoxEluentTypeC.Name = "m_ComboBoxEluentTypeC";
            // 
            // m_ComboBoxEluentTypeD
            // 
            this.m_ComboBoxEluentTypeD.FormattingEnabled = true;
            resources.ApplyResources(this.m_ComboBoxEluentTypeD, "m_ComboBoxEluentTypeD");
            this.m_ComboBoxEluentTypeD.Name = "m_ComboBoxEluentTypeD";
            // 
            // m_labelEluentName
            // 
            resources.ApplyResources(this.m_labelEluentName, "m_labelEluentName");
            this.m_labelEluentName.Name = "m_labelEluentName";
            // 
            // m_labelEluentType
            // 
            resources.ApplyResources(this.m_labelEluentType, "m_labelEluentType");
            this.m_labelEluentType.Name = "m_labelEluentType";
            // 
            // m_PanelMasterPressure
            // 
            this.m_PanelMasterPressure.Controls.Add(this.m_SeparatorMasterPressureLimits);
            this.m_PanelMasterPressure.Controls.Add(this.m_TextBoxMasterPressureLowerLimit);
            this.m_PanelMasterPressure.Controls.Add(this.m_TextBoxMasterPressureUpperLimit);
            this.m_PanelMasterPressure.Controls.Add(this.m_LabelMasterPressureUpperLimit);
            this.m_PanelMasterPressure.Controls.Add(this.m_LabelMasterPressureLowerLimit);
            this.m_PanelMasterPressure.Controls.Add(this.m_RangeLabelMasterPressureUpperLimit);
            this.m_PanelMasterPressure.Controls.Add(this.m_RangeLabelMasterPressureLowerLimit);
            resources.ApplyResources(this.m_PanelMasterPressure, "m_PanelMasterPressure");
            this.m_PanelMasterPressure.Name = "m_PanelMasterPressure";
            // 
            // m_SeparatorMasterPressureLimits
            // 
            this.m_SeparatorMasterPressureLimits.BackColor = System.Drawing.Color.Transparent;
            this.m_SeparatorMasterPressureLimits.ForeColor = System.Drawing.SystemColors.Desktop;
            this.m_SeparatorMasterPressureLimits.LineColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.m_SeparatorMasterPressureLimits, "m_SeparatorMasterPressureLimits");
            this.m_SeparatorMasterPressureLimits.Name = "m_SeparatorMasterPressureLimits";
            this.m_SeparatorMasterPressureLimits.TabStop = false;
            // 
            // m_TextBoxMasterPressureLowerLimit
            // 
            resources.ApplyResources(this.m_TextBoxMasterPressureLowerLimit, "m_TextBoxMasterPressureLowerLimit");
            this.m_TextBoxMasterPressureLowerLimit.Name = "m_TextBoxMasterPressureLowerLimit";
            // 
            // m_RangeLabelMasterPressureLowerLimit
            // 
            resources.ApplyResources(this.m_RangeLabelMasterPressureLowerLimit, "m_RangeLabelMasterPressureLowerLimit");
            this.m_RangeLabelMasterPressureLowerLimit.Name = "m_RangeLabelMasterPressureLowerLimit";
            this.m_RangeLabelMasterPressureLowerLimit.SymbolPath = "MasterPressure.LowerLimit";
            // 
            // m_TextBoxMasterPressureUpperLimit
            // 
            resources.ApplyResources(this.m_TextBoxMasterPressureUpperLimit, "m_TextBoxMasterPressureUpperLimit");
            this.m_TextBoxMasterPressureUpperLimit.Name = "m_TextBoxMasterPressureUpperLimit";
            // 
            // m_LabelMasterPressureUpperLimit
            // 
            resources.ApplyResources(this.m_LabelMasterPressureUpperLimit, "m_LabelMasterPressureUpperLimit");
            this.m_LabelMasterPressureUpperLimit.Name = "m_LabelMasterPressureUpperLimit";
            // 
            // m_LabelMasterPressureLowerLimit
            // 
            resources.ApplyResources(this.m_LabelMasterPressureLowerLimit, "m_LabelMasterPressureLowerLimit");
            this.m_LabelMasterPressureLowerLimit.Name = "m_LabelMasterPressureLowerLimit";
            // 
            // m_RangeLabelMasterPressureUpperLimit
            // 
            resources.ApplyResources(this.m_RangeLabelMasterPressureUpperLimit, "m_RangeLabelMasterPressureUpperLimit");
            this.m_RangeLabelMasterPressureUpperLimit.Name = "m_RangeLabelMasterPressureUpperLimit";
            this.m_RangeLabelMasterPressureUpperLimit.SymbolPath = "MasterPressure.UpperLimit";
            // 
            // m_PanelPressure
            // 
            this.m_PanelPressure.BackColor = System.Drawing.SystemColors.Control;
            this.m_PanelPressure.Controls.Add(this.propertyRangeLabel2);
            this.m_PanelPressure.Controls.Add(this.propertyRangeLabel1);
            this.m_PanelPressure.Controls.Add(this.m_LabelPressureLowerLimit);
            this.m_PanelPressure.Controls.Add(this.m_LabelPressureUpperLimit);
            this.m_PanelPressure.Controls.Add(this.m_TextBoxPressureUpperLimit);
            this.m_PanelPressure.Controls.Add(this.m_TextBoxPressureLowerLimit);
            this.m_PanelPressure.Controls.Add(this.m_SeparatorColumnPressureLimits);
            this.m_PanelPressure.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.m_PanelPressure, "m_PanelPressure");
            this.m_PanelPressure.Name = "m_PanelPressure";
            // 
            // separatorLine1
            // 
            this.separatorLine1.BackColor = System.Drawing.Color.Transparent;
            this.separatorLine1.ForeColor = System.Drawing.SystemColors.Desktop;
            this.separatorLine1.LineColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.separatorLine1, "separatorLine1");
            this.separatorLine1.Name = "separatorLine1";
            this.separatorLine1.TabStop = false;
            // 
            // propertyRangeLabel2
            // 
            resources.ApplyResources(this.propertyRangeLabel2, "propertyRangeLabel2");
            this.propertyRangeLabel2.Name = "propertyRangeLabel2";
            this.propertyRangeLabel2.SymbolPath = "Pressure.LowerLimit";
            // 
            // m_LabelPressureLowerLimit
            // 
            resources.ApplyResources(this.m_LabelPressureLowerLimit, "m_LabelPressureLowerLimit");
            this.m_LabelPressureLowerLimit.Name = "m_LabelPressureLowerLimit";
            // 
            // m_LabelPressureUpperLimit
            // 
            resources.ApplyResources(this.m_LabelPressureUpperLimit, "m_LabelPressureUpperLimit");
            this.m_LabelPressureUpperLimit.Name = "m_LabelPressureUpperLimit";
            // 
            // m_TextBoxPressureUpperLimit
            // 
            resources.ApplyResources(this.m_TextBoxPressureUpperLimit, "m_TextBoxPressureUpperLimit");
            this.m_TextBoxPressureUpperLimit.Name = "m_TextBoxPressureUpperLimit";
            // 
            // m_TextBoxPressureLowerLimit
            // 
            resources.ApplyResources(this.m_TextBoxPressureLowerLimit, "m_TextBoxPressureLowerLimit");
            this.m_TextBoxPressureLowerLimit.Name = "m_TextBoxPressureLowerLimit";
            // 
            // propertyRangeLabel1
            // 
            resources.ApplyResources(this.propertyRangeLabel1, "propertyRangeLabel1");
            this.propertyRangeLabel1.Name = "propertyRangeLabel1";
            this.propertyRangeLabel1.SymbolPath = "Pressure.UpperLimit";
            // 
            // m_SeparatorColumnPressureLimits
            // 
            this.m_SeparatorColumnPressureLimits.BackColor = System.Drawing.Color.Transparent;
            this.m_SeparatorColumnPressureLimits.ForeColor = System.Drawing.SystemColors.Desktop;
            this.m_SeparatorColumnPressureLimits.LineColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.m_SeparatorColumnPressureLimits, "m_SeparatorColumnPressureLimits");
            this.m_SeparatorColumnPressureLimits.Name = "m_SeparatorColumnPressureLimits";
            this.m_SeparatorColumnPressureLimits.TabStop = false;
            // 
            // m_PanelAcceleration
            // 
            this.m_PanelAcceleration.Controls.Add(this.m_RangeLabelFlowRampDown);
            this.m_PanelAcceleration.Controls.Add(this.m_RangeLabelFlowRampUp);
            this.m_PanelAcceleration.Controls.Add(this.m_ComboBoxFlowRampDown1);
            this.m_PanelAcceleration.Controls.Add(this.m_ComboBoxFlowRampUp1);
            this.m_PanelAcceleration.Controls.Add(this.m_LabelFlowRampDown);
            this.m_PanelAcceleration.Controls.Add(this.m_LabelFlowRampUp);
            this.m_PanelAcceleration.Controls.Add(this.m_SeparatorLineAcceleration);
            resources.ApplyResources(this.m_PanelAcceleration, "m_PanelAcceleration");
            this.m_PanelAcceleration.Name = "m_PanelAcceleration";
            // 
            // m_RangeLabelFlowRampDown
            // 
            resources.ApplyResources(this.m_RangeLabelFlowRampDown, "m_RangeLabelFlowRampDown");
            this.m_RangeLabelFlowRampDown.Name = "m_RangeLabelFlowRampDown";
            // 
            // m_RangeLabelFlowRampUp
            // 
            resources.ApplyResources(this.m_RangeLabelFlowRampUp, "m_RangeLabelFlowRampUp");
            this.m_RangeLabelFlowRampUp.Name = "m_RangeLabelFlowRampUp";
            // 
            // m_ComboBoxFlowRampDown1
            // 
            this.m_ComboBoxFlowRampDown1.FormattingEnabled = true;
            resources.ApplyResources(this.m_ComboBoxFlowRampDown1, "m_ComboBoxFlowRampDown1");
            this.m_ComboBoxFlowRampDown1.Name = "m_ComboBoxFlowRampDown1";
            // 
            // m_ComboBoxFlowRampUp1
            // 
            this.m_ComboBoxFlowRampUp1.FormattingEnabled = true;
            resources.ApplyResources(this.m_ComboBoxFlowRampUp1, "m_ComboBoxFlowRampUp1");
            this.m_ComboBoxFlowRampUp1.Name = "m_ComboBoxFlowRampUp1";
            // 
            // m_LabelFlowRampDown
            // 
            resources.ApplyResources(this.m_LabelFlowRampDown, "m_LabelFlowRampDown");
            this.m_LabelFlowRampDown.Name = "m_LabelFlowRampDown";
            // 
            // m_LabelFlowRampUp
            // 
            resources.ApplyResources(this.m_LabelFlowRampUp, "m_LabelFlowRampUp");
            this.m_LabelFlowRampUp.Name = "m_LabelFlowRampUp";
            // 
            // m_SeparatorLineAcceleration
            // 
            this.m_SeparatorLineAcceleration.BackColor = System.Drawing.Color.Transparent;
            this.m_SeparatorLineAcceleration.ForeColor = System.Drawing.SystemColors.Desktop;
            this.m_SeparatorLineAcceleration.LineColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.m_SeparatorLineAcceleration, "m_SeparatorLineAcceleration");
            this.m_SeparatorLineAcceleration.Name = "m_SeparatorLineAcceleration";
            this.m_SeparatorLineAcceleration.TabStop = false;
            // 
            // m_ComboBoxEluentTypeE
            // 
            this.m_ComboBoxEluentTypeE.FormattingEnabled = true;
            resources.ApplyResources(this.m_ComboBoxEluentTypeE, "m_ComboBoxEluentTypeE");
            this.m_ComboBoxEluentTypeE.Name = "m_ComboBoxEluentTypeE";
            // 
            // m_LabelEluentE
            // 
            resources.ApplyResources(this.m_LabelEluentE, "m_LabelEluentE");
            this.m_LabelEluentE.Name = "m_LabelEluentE";
            // 
            // m_TextBoxEluentNameE
            // 
            resources.ApplyResources(this.m_TextBoxEluentNameE, "m_TextBoxEluentNameE");
            this.m_TextBoxEluentNameE.Name = "m_TextBoxEluentNameE";
            // 
            // m_ComboBoxEluentTypeF
            // 
            this.m_ComboBoxEluentTypeF.FormattingEnabled = true;
            resources.ApplyResources(this.m_ComboBoxEluentTypeF, "m_ComboBoxEluentTypeF");
            this.m_ComboBoxEluentTypeF.Name = "m_ComboBoxEluentTypeF";
            // 
            // m_LabelEluentF
            // 
            resources.ApplyResources(this.m_LabelEluentF, "m_LabelEluentF");
            this.m_LabelEluentF.Name = "m_LabelEluentF";
            // 
            // m_TextBoxEluentNameF
            // 
            resources.ApplyResources(this.m_TextBoxEluentNameF, "m_TextBoxEluentNameF");
            this.m_TextBoxEluentNameF.Name = "m_TextBoxEluentNameF";
            // 
            // PumpGeneralPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.m_ComboBoxEluentTypeF);
            this.Controls.Add(this.m_LabelEluentF);
            this.Controls.Add(this.m_TextBoxEluentNameF);
            this.Controls.Add(this.m_ComboBoxEluentTypeE);
            this.Controls.Add(this.m_LabelEluentE);
            this.Controls.Add(this.m_TextBoxEluentNameE);
            this.Controls.Add(this.m_PanelAcceleration);
            this.Controls.Add(this.m_PanelPressure);
            this.Controls.Add(this.m_PanelMasterPressure);
            this.Controls.Add(this.separatorLine1);
            this.Controls.Add(this.m_labelEluentType);
            this.Controls.Add(this.m_labelEluentName);
            this.Controls.Add(this.m_ComboBoxEluentTypeD);
            this.Controls.Add(this.m_ComboBoxEluentTypeC);
            this.Controls.Add(this.m_ComboBoxEluentTypeB);
            this.Controls.Add(this.m_ComboBoxEluentTypeA);
            this.Controls.Add(this.m_LabelEluentD);
            this.Controls.Add(this.m_LabelEluentC);
            this.Controls.Add(this.m_LabelEluentB);
            this.Controls.Add(this.m_LabelEluentA);
            this.Controls.Add(this.m_TextBoxEluentNameD);
            this.Controls.Add(this.m_TextBoxEluentNameC);
            this.Controls.Add(this.m_TextBoxEluentNameB);
            this.Controls.Add(this.m_TextBoxEluentNameA);
            this.Name = "PumpGeneralPage";
            this.m_PanelMasterPressure.ResumeLayout(false);
            this.m_PanelMasterPressure.PerformLayout();
            this.m_PanelPressure.ResumeLayout(false);
            this.m_PanelPressure.PerformLayout();
            this.m_PanelAcceleration.ResumeLayout(false);
            this.m_PanelAcceleration.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private TextBox m_TextBoxEluentNameA;
        private TextBox m_TextBoxEluentNameB;
        private TextBox m_TextBoxEluentNameC;
        private TextBox m_TextBoxEluentNameD;
        private Label m_LabelEluentA;
        private Label m_LabelEluentB;
        private Label m_LabelEluentC;
        private Label m_LabelEluentD;
        private ComboBox m_ComboBoxEluentTypeA;
        private ComboBox m_ComboBoxEluentTypeB;
        private ComboBox m_ComboBoxEluentTypeC;
        private ComboBox m_ComboBoxEluentTypeD;
        private Label m_labelEluentName;
        private Label m_labelEluentType;
        private Panel m_PanelMasterPressure;
        private SeparatorLine m_SeparatorMasterPressureLimits;
        private Panel m_PanelPressure;
        private SeparatorLine m_SeparatorColumnPressureLimits;
        private Panel m_PanelAcceleration;
        private Label m_RangeLabelFlowRampDown;
        private Label m_RangeLabelFlowRampUp;
        private ComboBox m_ComboBoxFlowRampDown1;
        private ComboBox m_ComboBoxFlowRampUp1;
        private Label m_LabelFlowRampDown;
        private Label m_LabelFlowRampUp;
        private SeparatorLine m_SeparatorLineAcceleration;
        private ComboBox m_ComboBoxEluentTypeE;
        private Label m_LabelEluentE;
        private TextBox m_TextBoxEluentNameE;
        private ComboBox m_ComboBoxEluentTypeF;
        private Label m_LabelEluentF;
        private TextBox m_TextBoxEluentNameF;
        private TextBox m_TextBoxMasterPressureLowerLimit;
        private TextBox m_TextBoxMasterPressureUpperLimit;
        private PropertyRangeLabel m_RangeLabelMasterPressureUpperLimit;
        private PropertyRangeLabel m_RangeLabelMasterPressureLowerLimit;
        private Label m_LabelMasterPressureUpperLimit;
        private Label m_LabelMasterPressureLowerLimit;
        private Label m_LabelPressureLowerLimit;
        private Label m_LabelPressureUpperLimit;
        private TextBox m_TextBoxPressureUpperLimit;
        private TextBox m_TextBoxPressureLowerLimit;
        private PropertyRangeLabel propertyRangeLabel1;
        private PropertyRangeLabel propertyRangeLabel2;
        private SeparatorLine separatorLine1;
    }
}
