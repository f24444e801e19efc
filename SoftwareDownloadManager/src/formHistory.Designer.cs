namespace SoftwareDownloadManager
{
    partial class formHistory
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formHistory));
            this.toolStrip_History = new System.Windows.Forms.ToolStrip();
            this.toolStripButton_Clear = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_SaveAs = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_Print = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton_DisplayAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_Close = new System.Windows.Forms.ToolStripButton();
            this.listView_History = new System.Windows.Forms.ListView();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.toolStrip_History.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip_History
            // 
            resources.ApplyResources(this.toolStrip_History, "toolStrip_History");
            this.toolStrip_History.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton_Clear,
            this.toolStripButton_SaveAs,
            this.toolStripButton_Print,
            this.toolStripSeparator1,
            this.toolStripButton_DisplayAll,
            this.toolStripButton_Close});
            this.toolStrip_History.Name = "toolStrip_History";
            // 
            // toolStripButton_Clear
            // 
            resources.ApplyResources(this.toolStripButton_Clear, "toolStripButton_Clear");
            this.toolStripButton_Clear.Name = "toolStripButton_Clear";
            this.toolStripButton_Clear.Click += new System.EventHandler(this.toolStripButton_Clear_Click);
            // 
            // toolStripButton_SaveAs
            // 
            resources.ApplyResources(this.toolStripButton_SaveAs, "toolStripButton_SaveAs");
            this.toolStripButton_SaveAs.Name = "toolStripButton_SaveAs";
            this.toolStripButton_SaveAs.Click += new System.EventHandler(this.toolStripButton_SaveAs_Click);
            // 
            // toolStripButton_Print
            // 
            resources.ApplyResources(this.toolStripButton_Print, "toolStripButton_Print");
            this.toolStripButton_Print.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton_Print.Name = "toolStripButton_Print";
            this.toolStripButton_Print.Click += new System.EventHandler(this.toolStripButton_Print_Click);
            // 
            // toolStripSeparator1
            // 
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // toolStripButton_DisplayAll
            // 
            resources.ApplyResources(this.toolStripButton_DisplayAll, "toolStripButton_DisplayAll");
            this.toolStripButton_DisplayAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton_DisplayAll.Name = "toolStripButton_DisplayAll";
            this.toolStripButton_DisplayAll.Click += new System.EventHandler(this.toolStripButton_DisplayAll_Click);
            // 
            // toolStripButton_Close
            // 
            resources.ApplyResources(this.toolStripButton_Close, "toolStripButton_Close");
            this.toolStripButton_Close.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButton_Close.Name = "toolStripButton_Close";
            this.toolStripButton_Close.Click += new System.EventHandler(this.toolStripButton_Close_Click);
            // 
            // listView_History
            // 
            resources.ApplyResources(this.listView_History, "listView_History");
            this.listView_History.Name = "listView_History";
            this.listView_History.UseCompatibleStateImageBehavior = false;
            this.listView_History.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_History_ColumnClick);
            // 
            // saveFileDialog1
            // 
            resources.ApplyResources(this.saveFileDialog1, "saveFileDialog1");
            // 
            // formHistory
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listView_History);
            this.Controls.Add(this.toolStrip_History);
            this.Name = "formHistory";
            this.Load += new System.EventHandler(this.formHistory_Load);
            this.toolStrip_History.ResumeLayout(false);
            this.toolStrip_History.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip_History;
        private System.Windows.Forms.ListView listView_History;
        private System.Windows.Forms.ToolStripButton toolStripButton_SaveAs;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripButton_Print;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.ToolStripButton toolStripButton_Clear;
        private System.Windows.Forms.ToolStripButton toolStripButton_DisplayAll;
        private System.Windows.Forms.ToolStripButton toolStripButton_Close;
    }
}
