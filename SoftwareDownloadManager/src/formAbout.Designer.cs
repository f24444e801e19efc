namespace SoftwareDownloadManager
{
    partial class formAbout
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formAbout));
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.pictureBox_Display = new System.Windows.Forms.PictureBox();
            this.panel_Bottom = new System.Windows.Forms.Panel();
            this.button_Ok = new System.Windows.Forms.Button();
            this.pictureBox_Digits = new System.Windows.Forms.PictureBox();
            this.pictureBox_SDM_Picture = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Display)).BeginInit();
            this.panel_Bottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Digits)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_SDM_Picture)).BeginInit();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // pictureBox_Display
            // 
            resources.ApplyResources(this.pictureBox_Display, "pictureBox_Display");
            this.pictureBox_Display.Name = "pictureBox_Display";
            this.pictureBox_Display.TabStop = false;
            this.pictureBox_Display.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox_Display_Paint);
            // 
            // panel_Bottom
            // 
            this.panel_Bottom.Controls.Add(this.button_Ok);
            resources.ApplyResources(this.panel_Bottom, "panel_Bottom");
            this.panel_Bottom.Name = "panel_Bottom";
            // 
            // button_Ok
            // 
            resources.ApplyResources(this.button_Ok, "button_Ok");
            this.button_Ok.Name = "button_Ok";
            this.button_Ok.UseVisualStyleBackColor = true;
            this.button_Ok.Click += new System.EventHandler(this.button_Ok_Click);
            // 
            // pictureBox_Digits
            // 
            this.pictureBox_Digits.Image = global::SoftwareDownloadManager.Properties.Resources.FuturaLt14pt_Digits;
            resources.ApplyResources(this.pictureBox_Digits, "pictureBox_Digits");
            this.pictureBox_Digits.Name = "pictureBox_Digits";
            this.pictureBox_Digits.TabStop = false;
            // 
            // pictureBox_SDM_Picture
            // 
            this.pictureBox_SDM_Picture.Image = global::SoftwareDownloadManager.Properties.Resources.Splash;
            resources.ApplyResources(this.pictureBox_SDM_Picture, "pictureBox_SDM_Picture");
            this.pictureBox_SDM_Picture.Name = "pictureBox_SDM_Picture";
            this.pictureBox_SDM_Picture.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Name = "label2";
            // 
            // formAbout
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox_SDM_Picture);
            this.Controls.Add(this.pictureBox_Digits);
            this.Controls.Add(this.panel_Bottom);
            this.Controls.Add(this.pictureBox_Display);
            this.Name = "formAbout";
            this.Load += new System.EventHandler(this.formAbout_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Display)).EndInit();
            this.panel_Bottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Digits)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_SDM_Picture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.PictureBox pictureBox_Display;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Panel panel_Bottom;
        private System.Windows.Forms.Button button_Ok;
        private System.Windows.Forms.PictureBox pictureBox_Digits;
        private System.Windows.Forms.PictureBox pictureBox_SDM_Picture;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
    }
}
