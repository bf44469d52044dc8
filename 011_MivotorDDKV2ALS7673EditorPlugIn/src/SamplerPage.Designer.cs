namespace Mivotor.DDK.V2.ALS7673.EditorPlugIn
{
    partial class SamplerPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SamplerPage));
            this.m_DualInjectCheckBox = new Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox();
            this.SuspendLayout();
            // 
            // m_DualInjectCheckBox
            // 
            resources.ApplyResources(this.m_DualInjectCheckBox, "m_DualInjectCheckBox");
            this.m_DualInjectCheckBox.Name = "m_DualInjectCheckBox";
            this.m_DualInjectCheckBox.SymbolPath = "DualInject";
            this.m_DualInjectCheckBox.UseVisualStyleBackColor = true;
            // 
            // SamplerPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_DualInjectCheckBox);
            this.Name = "SamplerPage";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox m_DualInjectCheckBox;
    }
}
