namespace SoftwareDownloadManager
{
    partial class FormFindModel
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormFindModel));
            this.label_Find = new System.Windows.Forms.Label();
            this.textBox_Find = new System.Windows.Forms.TextBox();
            this.checkedListBox_Found = new System.Windows.Forms.CheckedListBox();
            this.button_OK = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_Find
            // 
            resources.ApplyResources(this.label_Find, "label_Find");
            this.label_Find.Name = "label_Find";
            // 
            // textBox_Find
            // 
            resources.ApplyResources(this.textBox_Find, "textBox_Find");
            this.textBox_Find.Name = "textBox_Find";
            this.textBox_Find.TextChanged += new System.EventHandler(this.textBox_Find_TextChanged);
            // 
            // checkedListBox_Found
            // 
            this.checkedListBox_Found.CheckOnClick = true;
            resources.ApplyResources(this.checkedListBox_Found, "checkedListBox_Found");
            this.checkedListBox_Found.Name = "checkedListBox_Found";
            // 
            // button_OK
            // 
            resources.ApplyResources(this.button_OK, "button_OK");
            this.button_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_OK.Name = "button_OK";
            this.button_OK.UseVisualStyleBackColor = true;
            // 
            // button_Cancel
            // 
            resources.ApplyResources(this.button_Cancel, "button_Cancel");
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            // 
            // FormFindModel
            // 
            this.AcceptButton = this.button_OK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_Cancel;
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.checkedListBox_Found);
            this.Controls.Add(this.textBox_Find);
            this.Controls.Add(this.label_Find);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormFindModel";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.FormFindModel_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label_Find;
        private System.Windows.Forms.TextBox textBox_Find;
        private System.Windows.Forms.CheckedListBox checkedListBox_Found;
        private System.Windows.Forms.Button button_OK;
        private System.Windows.Forms.Button button_Cancel;
    }
}
