namespace SoftwareDownloadManager
{
    partial class formProxyOptions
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formProxyOptions));
            this.button_OK = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.groupBox_ProxyOptions = new System.Windows.Forms.GroupBox();
            this.radioButton_CustomProxy = new System.Windows.Forms.RadioButton();
            this.radioButton_DefaultProxy = new System.Windows.Forms.RadioButton();
            this.radioButton_NoProxy = new System.Windows.Forms.RadioButton();
            this.groupBox_ProxyServer = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox_FtpServer = new System.Windows.Forms.TextBox();
            this.label_Ftp = new System.Windows.Forms.Label();
            this.maskedTextBox_FtpPort = new System.Windows.Forms.MaskedTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label_ProxyAddress = new System.Windows.Forms.Label();
            this.label_Type = new System.Windows.Forms.Label();
            this.checkBox_Advanced = new System.Windows.Forms.CheckBox();
            this.label_Port = new System.Windows.Forms.Label();
            this.textBox_HttpServer = new System.Windows.Forms.TextBox();
            this.label_Http = new System.Windows.Forms.Label();
            this.maskedTextBox_HttpPort = new System.Windows.Forms.MaskedTextBox();
            this.groupBox_ProxyAuthentication = new System.Windows.Forms.GroupBox();
            this.checkBox_ProxyLoginRequired = new System.Windows.Forms.CheckBox();
            this.label_ProxyUserName = new System.Windows.Forms.Label();
            this.textBox_ProxyUserName = new System.Windows.Forms.TextBox();
            this.checkBox_DisplayPassword = new System.Windows.Forms.CheckBox();
            this.label_ProxyUserPassword = new System.Windows.Forms.Label();
            this.textBox_ProxyUserPassword = new System.Windows.Forms.TextBox();
            this.groupBox_ProxyOptions.SuspendLayout();
            this.groupBox_ProxyServer.SuspendLayout();
            this.groupBox_ProxyAuthentication.SuspendLayout();
            this.SuspendLayout();
            // 
            // button_OK
            // 
            resources.ApplyResources(this.button_OK, "button_OK");
            this.button_OK.Name = "button_OK";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
            // 
            // button_Cancel
            // 
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.button_Cancel, "button_Cancel");
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // groupBox_ProxyOptions
            // 
            this.groupBox_ProxyOptions.Controls.Add(this.radioButton_CustomProxy);
            this.groupBox_ProxyOptions.Controls.Add(this.radioButton_DefaultProxy);
            this.groupBox_ProxyOptions.Controls.Add(this.radioButton_NoProxy);
            resources.ApplyResources(this.groupBox_ProxyOptions, "groupBox_ProxyOptions");
            this.groupBox_ProxyOptions.Name = "groupBox_ProxyOptions";
            this.groupBox_ProxyOptions.TabStop = false;
            // 
            // radioButton_CustomProxy
            // 
            resources.ApplyResources(this.radioButton_CustomProxy, "radioButton_CustomProxy");
            this.radioButton_CustomProxy.Name = "radioButton_CustomProxy";
            this.radioButton_CustomProxy.UseVisualStyleBackColor = true;
            this.radioButton_CustomProxy.CheckedChanged += new System.EventHandler(this.radioButton_CustomProxy_CheckedChanged);
            // 
            // radioButton_DefaultProxy
            // 
            resources.ApplyResources(this.radioButton_DefaultProxy, "radioButton_DefaultProxy");
            this.radioButton_DefaultProxy.Checked = true;
            this.radioButton_DefaultProxy.Name = "radioButton_DefaultProxy";
            this.radioButton_DefaultProxy.TabStop = true;
            this.radioButton_DefaultProxy.UseVisualStyleBackColor = true;
            this.radioButton_DefaultProxy.CheckedChanged += new System.EventHandler(this.radioButton_DefaultProxy_CheckedChanged);
            // 
            // radioButton_NoProxy
            // 
            resources.ApplyResources(this.radioButton_NoProxy, "radioButton_NoProxy");
            this.radioButton_NoProxy.Name = "radioButton_NoProxy";
            this.radioButton_NoProxy.UseVisualStyleBackColor = true;
            this.radioButton_NoProxy.CheckedChanged += new System.EventHandler(this.radioButton_NoProxy_CheckedChanged);
            // 
            // groupBox_ProxyServer
            // 
            this.groupBox_ProxyServer.Controls.Add(this.label2);
            this.groupBox_ProxyServer.Controls.Add(this.textBox_FtpServer);
            this.groupBox_ProxyServer.Controls.Add(this.label_Ftp);
            this.groupBox_ProxyServer.Controls.Add(this.maskedTextBox_FtpPort);
            this.groupBox_ProxyServer.Controls.Add(this.label1);
            this.groupBox_ProxyServer.Controls.Add(this.label_ProxyAddress);
            this.groupBox_ProxyServer.Controls.Add(this.label_Type);
            this.groupBox_ProxyServer.Controls.Add(this.checkBox_Advanced);
            this.groupBox_ProxyServer.Controls.Add(this.label_Port);
            this.groupBox_ProxyServer.Controls.Add(this.textBox_HttpServer);
            this.groupBox_ProxyServer.Controls.Add(this.label_Http);
            this.groupBox_ProxyServer.Controls.Add(this.maskedTextBox_HttpPort);
            resources.ApplyResources(this.groupBox_ProxyServer, "groupBox_ProxyServer");
            this.groupBox_ProxyServer.Name = "groupBox_ProxyServer";
            this.groupBox_ProxyServer.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // textBox_FtpServer
            // 
            resources.ApplyResources(this.textBox_FtpServer, "textBox_FtpServer");
            this.textBox_FtpServer.Name = "textBox_FtpServer";
            this.textBox_FtpServer.TextChanged += new System.EventHandler(this.textBox_FtpServer_TextChanged);
            this.textBox_FtpServer.Leave += new System.EventHandler(this.textBox_FtpServer_Leave);
            // 
            // label_Ftp
            // 
            resources.ApplyResources(this.label_Ftp, "label_Ftp");
            this.label_Ftp.Name = "label_Ftp";
            // 
            // maskedTextBox_FtpPort
            // 
            resources.ApplyResources(this.maskedTextBox_FtpPort, "maskedTextBox_FtpPort");
            this.maskedTextBox_FtpPort.Name = "maskedTextBox_FtpPort";
            this.maskedTextBox_FtpPort.TextChanged += new System.EventHandler(this.maskedTextBox_FtpPort_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label_ProxyAddress
            // 
            resources.ApplyResources(this.label_ProxyAddress, "label_ProxyAddress");
            this.label_ProxyAddress.Name = "label_ProxyAddress";
            // 
            // label_Type
            // 
            resources.ApplyResources(this.label_Type, "label_Type");
            this.label_Type.Name = "label_Type";
            // 
            // checkBox_Advanced
            // 
            resources.ApplyResources(this.checkBox_Advanced, "checkBox_Advanced");
            this.checkBox_Advanced.Name = "checkBox_Advanced";
            this.checkBox_Advanced.UseVisualStyleBackColor = true;
            this.checkBox_Advanced.CheckedChanged += new System.EventHandler(this.checkBox_Advanced_CheckedChanged);
            // 
            // label_Port
            // 
            resources.ApplyResources(this.label_Port, "label_Port");
            this.label_Port.Name = "label_Port";
            // 
            // textBox_HttpServer
            // 
            resources.ApplyResources(this.textBox_HttpServer, "textBox_HttpServer");
            this.textBox_HttpServer.Name = "textBox_HttpServer";
            this.textBox_HttpServer.TextChanged += new System.EventHandler(this.textBox_HttpServer_TextChanged);
            this.textBox_HttpServer.Leave += new System.EventHandler(this.textBox_HttpServer_Leave);
            // 
            // label_Http
            // 
            resources.ApplyResources(this.label_Http, "label_Http");
            this.label_Http.Name = "label_Http";
            // 
            // maskedTextBox_HttpPort
            // 
            resources.ApplyResources(this.maskedTextBox_HttpPort, "maskedTextBox_HttpPort");
            this.maskedTextBox_HttpPort.Name = "maskedTextBox_HttpPort";
            this.maskedTextBox_HttpPort.TextChanged += new System.EventHandler(this.maskedTextBox_HttpPort_TextChanged);
            // 
            // groupBox_ProxyAuthentication
            // 
            this.groupBox_ProxyAuthentication.Controls.Add(this.checkBox_ProxyLoginRequired);
            this.groupBox_ProxyAuthentication.Controls.Add(this.label_ProxyUserName);
            this.groupBox_ProxyAuthentication.Controls.Add(this.textBox_ProxyUserName);
            this.groupBox_ProxyAuthentication.Controls.Add(this.checkBox_DisplayPassword);
            this.groupBox_ProxyAuthentication.Controls.Add(this.label_ProxyUserPassword);
            this.groupBox_ProxyAuthentication.Controls.Add(this.textBox_ProxyUserPassword);
            resources.ApplyResources(this.groupBox_ProxyAuthentication, "groupBox_ProxyAuthentication");
            this.groupBox_ProxyAuthentication.Name = "groupBox_ProxyAuthentication";
            this.groupBox_ProxyAuthentication.TabStop = false;
            // 
            // checkBox_ProxyLoginRequired
            // 
            resources.ApplyResources(this.checkBox_ProxyLoginRequired, "checkBox_ProxyLoginRequired");
            this.checkBox_ProxyLoginRequired.Name = "checkBox_ProxyLoginRequired";
            this.checkBox_ProxyLoginRequired.UseVisualStyleBackColor = true;
            this.checkBox_ProxyLoginRequired.CheckedChanged += new System.EventHandler(this.checkBox_ProxyLoginRequired_CheckedChanged);
            // 
            // label_ProxyUserName
            // 
            resources.ApplyResources(this.label_ProxyUserName, "label_ProxyUserName");
            this.label_ProxyUserName.Name = "label_ProxyUserName";
            // 
            // textBox_ProxyUserName
            // 
            resources.ApplyResources(this.textBox_ProxyUserName, "textBox_ProxyUserName");
            this.textBox_ProxyUserName.Name = "textBox_ProxyUserName";
            this.textBox_ProxyUserName.TextChanged += new System.EventHandler(this.textBox_ProxyUserPassword_TextChanged);
            // 
            // checkBox_DisplayPassword
            // 
            resources.ApplyResources(this.checkBox_DisplayPassword, "checkBox_DisplayPassword");
            this.checkBox_DisplayPassword.Name = "checkBox_DisplayPassword";
            this.checkBox_DisplayPassword.UseVisualStyleBackColor = true;
            this.checkBox_DisplayPassword.CheckedChanged += new System.EventHandler(this.checkBox_DisplayPassword_CheckedChanged);
            // 
            // label_ProxyUserPassword
            // 
            resources.ApplyResources(this.label_ProxyUserPassword, "label_ProxyUserPassword");
            this.label_ProxyUserPassword.Name = "label_ProxyUserPassword";
            // 
            // textBox_ProxyUserPassword
            // 
            resources.ApplyResources(this.textBox_ProxyUserPassword, "textBox_ProxyUserPassword");
            this.textBox_ProxyUserPassword.Name = "textBox_ProxyUserPassword";
            this.textBox_ProxyUserPassword.TextChanged += new System.EventHandler(this.textBox_ProxyUserPassword_TextChanged);
            // 
            // formProxyOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox_ProxyAuthentication);
            this.Controls.Add(this.groupBox_ProxyServer);
            this.Controls.Add(this.groupBox_ProxyOptions);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.button_Cancel);
            this.Name = "formProxyOptions";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.formProxyOptions_FormClosing);
            this.Load += new System.EventHandler(this.formProxyOptions_Load);
            this.groupBox_ProxyOptions.ResumeLayout(false);
            this.groupBox_ProxyOptions.PerformLayout();
            this.groupBox_ProxyServer.ResumeLayout(false);
            this.groupBox_ProxyServer.PerformLayout();
            this.groupBox_ProxyAuthentication.ResumeLayout(false);
            this.groupBox_ProxyAuthentication.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button button_OK;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.GroupBox groupBox_ProxyOptions;
        private System.Windows.Forms.RadioButton radioButton_CustomProxy;
        private System.Windows.Forms.RadioButton radioButton_DefaultProxy;
        private System.Windows.Forms.RadioButton radioButton_NoProxy;
        private System.Windows.Forms.GroupBox groupBox_ProxyServer;
        private System.Windows.Forms.Label label_Port;
        private System.Windows.Forms.CheckBox checkBox_Advanced;
        private System.Windows.Forms.TextBox textBox_HttpServer;
        private System.Windows.Forms.Label label_Http;
        private System.Windows.Forms.MaskedTextBox maskedTextBox_HttpPort;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label_ProxyAddress;
        private System.Windows.Forms.Label label_Type;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBox_FtpServer;
        private System.Windows.Forms.Label label_Ftp;
        private System.Windows.Forms.MaskedTextBox maskedTextBox_FtpPort;
        private System.Windows.Forms.GroupBox groupBox_ProxyAuthentication;
        private System.Windows.Forms.Label label_ProxyUserName;
        private System.Windows.Forms.TextBox textBox_ProxyUserName;
        private System.Windows.Forms.CheckBox checkBox_DisplayPassword;
        private System.Windows.Forms.Label label_ProxyUserPassword;
        private System.Windows.Forms.TextBox textBox_ProxyUserPassword;
        private System.Windows.Forms.CheckBox checkBox_ProxyLoginRequired;
    }
}
