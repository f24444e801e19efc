namespace SoftwareDownloadManager
{
    partial class FormStatus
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormStatus));
            this.listView_Status = new System.Windows.Forms.ListView();
            this.toolStrip_Status = new System.Windows.Forms.ToolStrip();
            this.toolStripButton_Close = new System.Windows.Forms.ToolStripButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.contextMenuStrip_Status = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem_Install = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip_Status.SuspendLayout();
            this.contextMenuStrip_Status.SuspendLayout();
            this.SuspendLayout();
            // 
            // listView_Status
            // 
            this.listView_Status.ContextMenuStrip = this.contextMenuStrip_Status;
            resources.ApplyResources(this.listView_Status, "listView_Status");
            this.listView_Status.Name = "listView_Status";
            this.listView_Status.UseCompatibleStateImageBehavior = false;
            // 
            // toolStrip_Status
            // 
            this.toolStrip_Status.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton_Close});
            resources.ApplyResources(this.toolStrip_Status, "toolStrip_Status");
            this.toolStrip_Status.Name = "toolStrip_Status";
            // 
            // toolStripButton_Close
            // 
            this.toolStripButton_Close.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButton_Close.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_exit_SW;
            resources.ApplyResources(this.toolStripButton_Close, "toolStripButton_Close");
            this.toolStripButton_Close.Name = "toolStripButton_Close";
            this.toolStripButton_Close.Click += new System.EventHandler(this.toolStripButton_Close_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "HP_Icon_normal_15_ST.png");
            this.imageList1.Images.SetKeyName(1, "HP_Icon_critical_15_ST.png");
            this.imageList1.Images.SetKeyName(2, "HP_Icon_minor_15_ST.png");
            this.imageList1.Images.SetKeyName(3, "HP_Icon_notallowed_15_ST.png");
            // 
            // statusStrip1
            // 
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            // 
            // contextMenuStrip_Status
            // 
            this.contextMenuStrip_Status.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_Install});
            this.contextMenuStrip_Status.Name = "contextMenuStrip_Status";
            resources.ApplyResources(this.contextMenuStrip_Status, "contextMenuStrip_Status");
            // 
            // toolStripMenuItem_Install
            // 
            this.toolStripMenuItem_Install.Name = "toolStripMenuItem_Install";
            resources.ApplyResources(this.toolStripMenuItem_Install, "toolStripMenuItem_Install");
            this.toolStripMenuItem_Install.Click += new System.EventHandler(this.toolStripMenuItem_Install_Click);
            // 
            // FormStatus
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.listView_Status);
            this.Controls.Add(this.toolStrip_Status);
            this.Name = "FormStatus";
            this.Load += new System.EventHandler(this.FormStatus_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormStatus_FormClosing);
            this.toolStrip_Status.ResumeLayout(false);
            this.toolStrip_Status.PerformLayout();
            this.contextMenuStrip_Status.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ListView listView_Status;
        private System.Windows.Forms.ToolStrip toolStrip_Status;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ToolStripButton toolStripButton_Close;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip_Status;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_Install;
    }
}
