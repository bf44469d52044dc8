using System.ComponentModel;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    partial class PumpGradientComponent
    {
        private IContainer components = null;
        private PumpGradientGridControl m_Grid;
        private PlotControl m_GradientPlotControl;
        private Button m_ButtonInsertRow;
        private Button m_ButtonDeleteRows;
        private Button m_ButtonAddRemoveEqStage;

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

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PumpGradientComponent));
            this.m_ButtonAddRemoveEqStage = new Button();
            this.m_ButtonInsertRow = new Button();
            this.m_ButtonDeleteRows = new Button();
            this.m_GradientPlotControl = new PlotControl();
            this.m_Grid = new PumpGradientGridControl();
            this.SuspendLayout();
            // 
            // m_ButtonAddRemoveEqStage
            // 
            resources.ApplyResources(this.m_ButtonAddRemoveEqStage, "m_ButtonAddRemoveEqStage");
            this.m_ButtonAddRemoveEqStage.Name = "m_ButtonAddRemoveEqStage";
            this.m_ButtonAddRemoveEqStage.UseVisualStyleBackColor = true;
            this.m_ButtonAddRemoveEqStage.Click += new System.EventHandler(this.ButtonAddRemoveEqStage_Click);
            // 
            // m_ButtonInsertRow
            // 
            resources.ApplyResources(this.m_ButtonInsertRow, "m_ButtonInsertRow");
            this.m_ButtonInsertRow.Name = "m_ButtonInsertRow";
            this.m_ButtonInsertRow.UseVisualStyleBackColor = true;
            this.m_ButtonInsertRow.Click += new System.EventHandler(this.ButtonInsertRow_Click);
            // 
            // m_ButtonDeleteRows
            // 
            resources.ApplyResources(this.m_ButtonDeleteRows, "m_ButtonDeleteRows");
            this.m_ButtonDeleteRows.Name = "m_ButtonDeleteRows";
            this.m_ButtonDeleteRows.UseVisualStyleBackColor = true;
            this.m_ButtonDeleteRows.Click += new System.EventHandler(this.ButtonDeleteRows_Click);
            // 
            // m_GradientPlotControl
            // 
            resources.ApplyResources(this.m_GradientPlotControl, "m_GradientPlotControl");
            this.m_GradientPlotControl.Name = "m_GradientPlotControl";
            this.m_GradientPlotControl.TabStop = false;
            // 
            // m_Grid
            // 
            resources.ApplyResources(this.m_Grid, "m_Grid");
            this.m_Grid.Name = "m_Grid";
            // 
            // PumpGradientComponent
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.m_ButtonDeleteRows);
            this.Controls.Add(this.m_ButtonInsertRow);
            this.Controls.Add(this.m_GradientPlotControl);
            this.Controls.Add(this.m_ButtonAddRemoveEqStage);
            this.Controls.Add(this.m_Grid);
            this.Name = "PumpGradientComponent";
            this.Load += new System.EventHandler(this.PumpGradientComponent_Load);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
