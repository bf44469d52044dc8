namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    partial class ChannelTimeGridComponent
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button m_ButtonSort;
        private System.Windows.Forms.Button m_ButtonInsert;
        private System.Windows.Forms.Button m_ButtonRemove;
        private System.Windows.Forms.Button m_ButtonAdd;
        private System.Windows.Forms.Label m_GapDummy;
        private ChannelTimeGridControl m_ChannelTimeGrid;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChannelTimeGridComponent));
            this.m_ButtonSort = new System.Windows.Forms.Button();
            this.m_ButtonInsert = new System.Windows.Forms.Button();
            this.m_ButtonRemove = new System.Windows.Forms.Button();
            this.m_ButtonAdd = new System.Windows.Forms.Button();
            this.m_GapDummy = new System.Windows.Forms.Label();
            this.m_ChannelTimeGrid = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.ChannelTimeGridControl();
            this.SuspendLayout();
            // 
            // m_ButtonSort
            // 
            resources.ApplyResources(this.m_ButtonSort, "m_ButtonSort");
            this.m_ButtonSort.Name = "m_ButtonSort";
            this.m_ButtonSort.UseVisualStyleBackColor = true;
            this.m_ButtonSort.Click += new System.EventHandler(this.ButtonSort_Click);
            // 
            // m_ButtonInsert
            // 
            resources.ApplyResources(this.m_ButtonInsert, "m_ButtonInsert");
            this.m_ButtonInsert.Name = "m_ButtonInsert";
            this.m_ButtonInsert.UseVisualStyleBackColor = true;
            this.m_ButtonInsert.Click += new System.EventHandler(this.ButtonInsert_Click);
            // 
            // m_ButtonRemove
            // 
            resources.ApplyResources(this.m_ButtonRemove, "m_ButtonRemove");
            this.m_ButtonRemove.Name = "m_ButtonRemove";
            this.m_ButtonRemove.UseVisualStyleBackColor = true;
            this.m_ButtonRemove.Click += new System.EventHandler(this.ButtonRemove_Click);
            // 
            // m_ButtonAdd
            // 
            resources.ApplyResources(this.m_ButtonAdd, "m_ButtonAdd");
            this.m_ButtonAdd.Name = "m_ButtonAdd";
            this.m_ButtonAdd.UseVisualStyleBackColor = true;
            this.m_ButtonAdd.Click += new System.EventHandler(this.ButtonAdd_Click);
            // 
            // m_GapDummy
            // 
            this.m_GapDummy.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.m_GapDummy, "m_GapDummy");
            this.m_GapDummy.Name = "m_GapDummy";
            // 
            // m_ChannelTimeGrid
            // 
            resources.ApplyResources(this.m_ChannelTimeGrid, "m_ChannelTimeGrid");
            this.m_ChannelTimeGrid.Name = "m_ChannelTimeGrid";
            this.m_ChannelTimeGrid.ShowChannelColumn = true;
            // 
            // ChannelTimeGridComponent
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_ChannelTimeGrid);
            this.Controls.Add(this.m_GapDummy);
            this.Controls.Add(this.m_ButtonSort);
            this.Controls.Add(this.m_ButtonInsert);
            this.Controls.Add(this.m_ButtonRemove);
            this.Controls.Add(this.m_ButtonAdd);
            this.Name = "ChannelTimeGridComponent";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
