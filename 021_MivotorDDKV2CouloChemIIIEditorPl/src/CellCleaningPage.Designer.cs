namespace Mivotor.DDK.V2.CouloChemIII.EditorPlugIn
{
    partial class CellCleaningPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CellCleaningPage));
            this.propertyRangeLabelPotential1 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.labelPotential1 = new System.Windows.Forms.Label();
            this.propertyStepCheckBoxCell1 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox();
            this.separatorLineCellCleaning = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine();
            this.propertyRangeLabelDuration1 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.labelDuration1 = new System.Windows.Forms.Label();
            this.propertyRangeLabelDuration2 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.labelDuration2 = new System.Windows.Forms.Label();
            this.propertyRangeLabelPotential2 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.labelPotential2 = new System.Windows.Forms.Label();
            this.propertyStepCheckBoxCell2 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox();
            this.propertyRangeLabelDurationGuard = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.labelDurationGuard = new System.Windows.Forms.Label();
            this.propertyRangeLabelPotentialGuard = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.labelPotentialGuard = new System.Windows.Forms.Label();
            this.propertyStepCheckBoxGuard = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox();
            this.propertyRangeLabelPostCCDuration = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.labelPostCCDuration = new System.Windows.Forms.Label();
            this.propertyStepTextBoxDuration2 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.propertyStepTextBoxDurationGuard = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.propertyStepTextBoxDuration1 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.propertyStepTextBoxPostCCDuration = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.propertyStepTextBoxPotential1 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.propertyStepTextBoxPotential2 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.propertyStepTextBoxPotentialGuard = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.SuspendLayout();
            // 
            // propertyRangeLabelPotential1
            // 
            resources.ApplyResources(this.propertyRangeLabelPotential1, "propertyRangeLabelPotential1");
            this.propertyRangeLabelPotential1.Name = "propertyRangeLabelPotential1";
            this.propertyRangeLabelPotential1.SymbolPath = "ECD_1.CellCleanPotential";
            // 
            // labelPotential1
            // 
            resources.ApplyResources(this.labelPotential1, "labelPotential1");
            this.labelPotential1.Name = "labelPotential1";
            // 
            // propertyStepCheckBoxCell1
            // 
            resources.ApplyResources(this.propertyStepCheckBoxCell1, "propertyStepCheckBoxCell1");
            this.propertyStepCheckBoxCell1.Name = "propertyStepCheckBoxCell1";
            this.propertyStepCheckBoxCell1.SymbolPath = "ECD_1.CellClean";
            this.propertyStepCheckBoxCell1.UseVisualStyleBackColor = true;
            // 
            // separatorLineCellCleaning
            // 
            this.separatorLineCellCleaning.BackColor = System.Drawing.Color.Transparent;
            this.separatorLineCellCleaning.ForeColor = System.Drawing.SystemColors.Desktop;
            this.separatorLineCellCleaning.LineColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.separatorLineCellCleaning, "separatorLineCellCleaning");
            this.separatorLineCellCleaning.Name = "separatorLineCellCleaning";
            this.separatorLineCellCleaning.TabStop = false;
            // 
            // propertyRangeLabelDuration1
            // 
            resources.ApplyResources(this.propertyRangeLabelDuration1, "propertyRangeLabelDuration1");
            this.propertyRangeLabelDuration1.Name = "propertyRangeLabelDuration1";
            this.propertyRangeLabelDuration1.SymbolPath = "ECD_1.CellCleanDuration";
            // 
            // labelDuration1
            // 
            resources.ApplyResources(this.labelDuration1, "labelDuration1");
            this.labelDuration1.Name = "labelDuration1";
            // 
            // propertyRangeLabelDuration2
            // 
            resources.ApplyResources(this.propertyRangeLabelDuration2, "propertyRangeLabelDuration2");
            this.propertyRangeLabelDuration2.Name = "propertyRangeLabelDuration2";
            this.propertyRangeLabelDuration2.SymbolPath = "ECD_2.CellCleanDuration";
            // 
            // labelDuration2
            // 
            resources.ApplyResources(this.labelDuration2, "labelDuration2");
            this.labelDuration2.Name = "labelDuration2";
            // 
            // propertyRangeLabelPotential2
            // 
            resources.ApplyResources(this.propertyRangeLabelPotential2, "propertyRangeLabelPotential2");
            this.propertyRangeLabelPotential2.Name = "propertyRangeLabelPotential2";
            this.propertyRangeLabelPotential2.SymbolPath = "ECD_2.CellCleanPotential";
            // 
            // labelPotential2
            // 
            resources.ApplyResources(this.labelPotential2, "labelPotential2");
            this.labelPotential2.Name = "labelPotential2";
            // 
            // propertyStepCheckBoxCell2
            // 
            resources.ApplyResources(this.propertyStepCheckBoxCell2, "propertyStepCheckBoxCell2");
            this.propertyStepCheckBoxCell2.Name = "propertyStepCheckBoxCell2";
            this.propertyStepCheckBoxCell2.SymbolPath = "ECD_2.CellClean";
            this.propertyStepCheckBoxCell2.UseVisualStyleBackColor = true;
            // 
            // propertyRangeLabelDurationGuard
            // 
            resources.ApplyResources(this.propertyRangeLabelDurationGuard, "propertyRangeLabelDurationGuard");
            this.propertyRangeLabelDurationGuard.Name = "propertyRangeLabelDurationGuard";
            this.propertyRangeLabelDurationGuard.SymbolPath = "GuardCellCleanDuration";
            // 
            // labelDurationGuard
            // 
            resources.ApplyResources(this.labelDurationGuard, "labelDurationGuard");
            this.labelDurationGuard.Name = "labelDurationGuard";
            // 
            // propertyRangeLabelPotentialGuard
            // 
            resources.ApplyResources(this.propertyRangeLabelPotentialGuard, "propertyRangeLabelPotentialGuard");
            this.propertyRangeLabelPotentialGuard.Name = "propertyRangeLabelPotentialGuard";
            this.propertyRangeLabelPotentialGuard.SymbolPath = "GuardCellCleanPotential";
            // 
            // labelPotentialGuard
            // 
            resources.ApplyResources(this.labelPotentialGuard, "labelPotentialGuard");
            this.labelPotentialGuard.Name = "labelPotentialGuard";
            // 
            // propertyStepCheckBoxGuard
            // 
            resources.ApplyResources(this.propertyStepCheckBoxGuard, "propertyStepCheckBoxGuard");
            this.propertyStepCheckBoxGuard.Name = "propertyStepCheckBoxGuard";
            this.propertyStepCheckBoxGuard.SymbolPath = "GuardCellClean";
            this.propertyStepCheckBoxGuard.UseVisualStyleBackColor = true;
            // 
            // propertyRangeLabelPostCCDuration
            // 
            resources.ApplyResources(this.propertyRangeLabelPostCCDuration, "propertyRangeLabelPostCCDuration");
            this.propertyRangeLabelPostCCDuration.Name = "propertyRangeLabelPostCCDuration";
            this.propertyRangeLabelPostCCDuration.SymbolPath = "PostCellCleanDuration";
            // 
            // labelPostCCDuration
            // 
            resources.ApplyResources(this.labelPostCCDuration, "labelPostCCDuration");
            this.labelPostCCDuration.Name = "labelPostCCDuration";
            // 
            // propertyStepTextBoxDuration2
            // 
            this.propertyStepTextBoxDuration2.HasInfoProvider = true;
            resources.ApplyResources(this.propertyStepTextBoxDuration2, "propertyStepTextBoxDuration2");
            this.propertyStepTextBoxDuration2.Name = "propertyStepTextBoxDuration2";
            this.propertyStepTextBoxDuration2.SymbolInfoToolTip = null;
            this.propertyStepTextBoxDuration2.SymbolPath = "ECD_2.CellCleanDuration";
            // 
            // propertyStepTextBoxDurationGuard
            // 
            this.propertyStepTextBoxDurationGuard.HasInfoProvider = true;
            resources.ApplyResources(this.propertyStepTextBoxDurationGuard, "propertyStepTextBoxDurationGuard");
            this.propertyStepTextBoxDurationGuard.Name = "propertyStepTextBoxDurationGuard";
            this.propertyStepTextBoxDurationGuard.SymbolInfoToolTip = null;
            this.propertyStepTextBoxDurationGuard.SymbolPath = "GuardCellCleanDuration";
            // 
            // propertyStepTextBoxDuration1
            // 
            this.propertyStepTextBoxDuration1.HasInfoProvider = true;
            resources.ApplyResources(this.propertyStepTextBoxDuration1, "propertyStepTextBoxDuration1");
            this.propertyStepTextBoxDuration1.Name = "propertyStepTextBoxDuration1";
            this.propertyStepTextBoxDuration1.SymbolInfoToolTip = null;
            this.propertyStepTextBoxDuration1.SymbolPath = "ECD_1.CellCleanDuration";
            // 
            // propertyStepTextBoxPostCCDuration
            // 
            this.propertyStepTextBoxPostCCDuration.HasInfoProvider = true;
            resources.ApplyResources(this.propertyStepTextBoxPostCCDuration, "propertyStepTextBoxPostCCDuration");
            this.propertyStepTextBoxPostCCDuration.Name = "propertyStepTextBoxPostCCDuration";
            this.propertyStepTextBoxPostCCDuration.SymbolInfoToolTip = null;
            this.propertyStepTextBoxPostCCDuration.SymbolPath = "PostCellCleanDuration";
            // 
            // propertyStepTextBoxPotential1
            // 
            this.propertyStepTextBoxPotential1.HasInfoProvider = true;
            resources.ApplyResources(this.propertyStepTextBoxPotential1, "propertyStepTextBoxPotential1");
            this.propertyStepTextBoxPotential1.Name = "propertyStepTextBoxPotential1";
            this.propertyStepTextBoxPotential1.SymbolInfoToolTip = null;
            this.propertyStepTextBoxPotential1.SymbolPath = "ECD_1.CellCleanPotential";
            // 
            // propertyStepTextBoxPotential2
            // 
            this.propertyStepTextBoxPotential2.HasInfoProvider = true;
            resources.ApplyResources(this.propertyStepTextBoxPotential2, "propertyStepTextBoxPotential2");
            this.propertyStepTextBoxPotential2.Name = "propertyStepTextBoxPotential2";
            this.propertyStepTextBoxPotential2.SymbolInfoToolTip = null;
            this.propertyStepTextBoxPotential2.SymbolPath = "ECD_2.CellCleanPotential";
            // 
            // propertyStepTextBoxPotentialGuard
            // 
            this.propertyStepTextBoxPotentialGuard.HasInfoProvider = true;
            resources.ApplyResources(this.propertyStepTextBoxPotentialGuard, "propertyStepTextBoxPotentialGuard");
            this.propertyStepTextBoxPotentialGuard.Name = "propertyStepTextBoxPotentialGuard";
            this.propertyStepTextBoxPotentialGuard.SymbolInfoToolTip = null;
            this.propertyStepTextBoxPotentialGuard.SymbolPath = "GuardCellCleanPotential";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.propertyStepTextBoxPotentialGuard);
            this.Controls.Add(this.propertyStepTextBoxPotential2);
            this.Controls.Add(this.propertyStepTextBoxPotential1);
            this.Controls.Add(this.propertyStepTextBoxPostCCDuration);
            this.Controls.Add(this.propertyStepTextBoxDuration1);
            this.Controls.Add(this.propertyStepTextBoxDurationGuard);
            this.Controls.Add(this.propertyStepTextBoxDuration2);
            this.Controls.Add(this.propertyRangeLabelPostCCDuration);
            this.Controls.Add(this.labelPostCCDuration);
            this.Controls.Add(this.propertyRangeLabelDurationGuard);
            this.Controls.Add(this.labelDurationGuard);
            this.Controls.Add(this.propertyRangeLabelPotentialGuard);
            this.Controls.Add(this.labelPotentialGuard);
            this.Controls.Add(this.propertyStepCheckBoxGuard);
            this.Controls.Add(this.propertyRangeLabelDuration2);
            this.Controls.Add(this.labelDuration2);
            this.Controls.Add(this.propertyRangeLabelPotential2);
            this.Controls.Add(this.labelPotential2);
            this.Controls.Add(this.propertyStepCheckBoxCell2);
            this.Controls.Add(this.propertyRangeLabelDuration1);
            this.Controls.Add(this.labelDuration1);
            this.Controls.Add(this.propertyRangeLabelPotential1);
            this.Controls.Add(this.labelPotential1);
            this.Controls.Add(this.propertyStepCheckBoxCell1);
            this.Controls.Add(this.separatorLineCellCleaning);
            this.MinimumSize = new System.Drawing.Size(600, 450);
            this.Name = "CellCleaningPage";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel propertyRangeLabelPotential1;
        private System.Windows.Forms.Label labelPotential1;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox propertyStepCheckBoxCell1;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine separatorLineCellCleaning;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel propertyRangeLabelDuration1;
        private System.Windows.Forms.Label labelDuration1;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel propertyRangeLabelDuration2;
        private System.Windows.Forms.Label labelDuration2;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel propertyRangeLabelPotential2;
        private System.Windows.Forms.Label labelPotential2;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox propertyStepCheckBoxCell2;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel propertyRangeLabelDurationGuard;
        private System.Windows.Forms.Label labelDurationGuard;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel propertyRangeLabelPotentialGuard;
        private System.Windows.Forms.Label labelPotentialGuard;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox propertyStepCheckBoxGuard;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel propertyRangeLabelPostCCDuration;
        private System.Windows.Forms.Label labelPostCCDuration;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox propertyStepTextBoxDuration2;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox propertyStepTextBoxDurationGuard;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox propertyStepTextBoxDuration1;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox propertyStepTextBoxPostCCDuration;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox propertyStepTextBoxPotential1;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox propertyStepTextBoxPotential2;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox propertyStepTextBoxPotentialGuard;
    }
}
