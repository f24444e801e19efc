namespace SoftwareDownloadManager
{
    partial class FormUpdate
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormUpdate));
            this.label_Message = new System.Windows.Forms.Label();
            this.checkBox_DoNotAskAgain = new System.Windows.Forms.CheckBox();
            this.button_Yes = new System.Windows.Forms.Button();
            this.button_No = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_Message
            // 
            resources.ApplyResources(this.label_Message, "label_Message");
            this.label_Message.Name = "label_Message";
            // 
            // checkBox_DoNotAskAgain
            // 
            resources.ApplyResources(this.checkBox_DoNotAskAgain, "checkBox_DoNotAskAgain");
            this.checkBox_DoNotAskAgain.Name = "checkBox_DoNotAskAgain";
            this.checkBox_DoNotAskAgain.UseVisualStyleBackColor = true;
            // 
            // button_Yes
            // 
            resources.ApplyResources(this.button_Yes, "button_Yes");
            this.button_Yes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.button_Yes.Name = "button_Yes";
            this.button_Yes.UseVisualStyleBackColor = true;
            // 
            // button_No
            // 
            resources.ApplyResources(this.button_No, "button_No");
            this.button_No.DialogResult = System.Windows.Forms.DialogResult.No;
            this.button_No.Name = "button_No";
            this.button_No.UseVisualStyleBackColor = true;
            // 
            // button_Cancel
            // 
            resources.ApplyResources(this.button_Cancel, "button_Cancel");
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            // 
            // FormUpdate
            // 
            this.AcceptButton = this.button_Yes;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_Cancel;
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_No);
            this.Controls.Add(this.button_Yes);
            this.Controls.Add(this.checkBox_DoNotAskAgain);
            this.Controls.Add(this.label_Message);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormUpdate";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label_Message;
        private System.Windows.Forms.CheckBox checkBox_DoNotAskAgain;
        private System.Windows.Forms.Button button_Yes;
        private System.Windows.Forms.Button button_No;
        private System.Windows.Forms.Button button_Cancel;
    }
}
