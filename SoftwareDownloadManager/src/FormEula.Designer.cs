namespace SoftwareDownloadManager
{
    partial class FormEula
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEula));
            this.textBox_Eula = new System.Windows.Forms.TextBox();
            this.button_Accept = new System.Windows.Forms.Button();
            this.button_Decline = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textBox_Eula
            // 
            this.textBox_Eula.Multiline = true;
            this.textBox_Eula.ReadOnly = true;
            this.textBox_Eula.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            resources.ApplyResources(this.textBox_Eula, "textBox_Eula");
            this.textBox_Eula.Name = "textBox_Eula";
            // 
            // button_Accept
            // 
            resources.ApplyResources(this.button_Accept, "button_Accept");
            this.button_Accept.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_Accept.Name = "button_Accept";
            this.button_Accept.UseVisualStyleBackColor = true;
            // 
            // button_Decline
            // 
            resources.ApplyResources(this.button_Decline, "button_Decline");
            this.button_Decline.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Decline.Name = "button_Decline";
            this.button_Decline.UseVisualStyleBackColor = true;
            // 
            // FormEula
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_Decline;
            this.Controls.Add(this.button_Decline);
            this.Controls.Add(this.button_Accept);
            this.Controls.Add(this.textBox_Eula);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormEula";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TextBox textBox_Eula;
        private System.Windows.Forms.Button button_Accept;
        private System.Windows.Forms.Button button_Decline;
    }
}
