namespace SoftwareDownloadManager
{
    partial class FormInstall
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormInstall));
            this.toolStrip_Install = new System.Windows.Forms.ToolStrip();
            this.toolStripButton_Close = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_Install = new System.Windows.Forms.ToolStripButton();
            this.listView_Install = new System.Windows.Forms.ListView();
            this.toolStrip_Install.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip_Install
            // 
            this.toolStrip_Install.AccessibleDescription = null;
            this.toolStrip_Install.AccessibleName = null;
            resources.ApplyResources(this.toolStrip_Install, "toolStrip_Install");
            this.toolStrip_Install.BackgroundImage = null;
            this.toolStrip_Install.Font = null;
            this.toolStrip_Install.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton_Close,
            this.toolStripButton_Install});
            this.toolStrip_Install.Name = "toolStrip_Install";
            // 
            // toolStripButton_Close
            // 
            this.toolStripButton_Close.AccessibleDescription = null;
            this.toolStripButton_Close.AccessibleName = null;
            this.toolStripButton_Close.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            resources.ApplyResources(this.toolStripButton_Close, "toolStripButton_Close");
            this.toolStripButton_Close.BackgroundImage = null;
            this.toolStripButton_Close.Name = "toolStripButton_Close";
            this.toolStripButton_Close.Click += new System.EventHandler(this.toolStripButton_Close_Click);
            // 
            // toolStripButton_Install
            // 
            this.toolStripButton_Install.AccessibleDescription = null;
            this.toolStripButton_Install.AccessibleName = null;
            resources.ApplyResources(this.toolStripButton_Install, "toolStripButton_Install");
            this.toolStripButton_Install.BackgroundImage = null;
            this.toolStripButton_Install.Name = "toolStripButton_Install";
            this.toolStripButton_Install.Click += new System.EventHandler(this.toolStripButton_Install_Click);
            // 
            // listView_Install
            // 
            this.listView_Install.AccessibleDescription = null;
            this.listView_Install.AccessibleName = null;
            resources.ApplyResources(this.listView_Install, "listView_Install");
            this.listView_Install.BackgroundImage = null;
            this.listView_Install.Font = null;
            this.listView_Install.Name = "listView_Install";
            this.listView_Install.UseCompatibleStateImageBehavior = false;
            this.listView_Install.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listView_Install_ItemChecked);
            this.listView_Install.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_Install_ColumnClick);
            // 
            // FormInstall
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.listView_Install);
            this.Controls.Add(this.toolStrip_Install);
            this.Font = null;
            this.Name = "FormInstall";
            this.Load += new System.EventHandler(this.FormInstall_Load);
            this.toolStrip_Install.ResumeLayout(false);
            this.toolStrip_Install.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip_Install;
        private System.Windows.Forms.ListView listView_Install;
        private System.Windows.Forms.ToolStripButton toolStripButton_Close;
        private System.Windows.Forms.ToolStripButton toolStripButton_Install;
    }
}
