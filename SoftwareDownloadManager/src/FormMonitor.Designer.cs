namespace SoftwareDownloadManager
{
    partial class FormMonitor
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMonitor));
            this.label_Status = new System.Windows.Forms.Label();
            this.progressBar_Install = new System.Windows.Forms.ProgressBar();
            this.timer_SSM = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // label_Status
            // 
            resources.ApplyResources(this.label_Status, "label_Status");
            this.label_Status.Name = "label_Status";
            // 
            // progressBar_Install
            // 
            resources.ApplyResources(this.progressBar_Install, "progressBar_Install");
            this.progressBar_Install.Name = "progressBar_Install";
            this.progressBar_Install.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // timer_SSM
            // 
            this.timer_SSM.Interval = 500;
            this.timer_SSM.Tick += new System.EventHandler(this.timer_SSM_Tick);
            // 
            // FormMonitor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.progressBar_Install);
            this.Controls.Add(this.label_Status);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FormMonitor";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Shown += new System.EventHandler(this.FormMonitor_Shown);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Label label_Status;
        private System.Windows.Forms.ProgressBar progressBar_Install;
        private System.Windows.Forms.Timer timer_SSM;
    }
}
