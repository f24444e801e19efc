using System;
using System.Windows.Forms;

namespace SoftwareDownloadManager
{
    public partial class formProxyOptions : Form
    {
        // OBJECT REFERENCE
        // ~~~~~~~~~~~~~~~~

        private IXVEVO.Libraries.TextLog.LogClass m_logClass;



        // DEFAULT PROXY
        // ~~~~~~~~~~~~~
        private string m_strDefaultHttpProxyServer = "";
        private string m_strDefaultHttpProxyPort = "";
        /// <summary>
        /// Set only through the write-only Default* properties; FormClosing treats a user name or
        /// password equal to these as not filled in.
        /// </summary>
        private string m_strDefaultProxyUserName = "";
        private string m_strDefaultProxyPassword = "";



        /// <summary>
        /// Exposes the three radio buttons as an int taken from SettingsClass.EnumProxyOption, so
        /// callers can store the choice as a number.
        /// </summary>
        public int ProxyOption
        { 
            get
            {
                // If no radio button is checked, the getter still returns UseIEProxySetting.
                int nProxyOption = (int)SettingsClass.EnumProxyOption.UseIEProxySetting;

                if (radioButton_NoProxy.Checked)
                {
                    nProxyOption = (int)SettingsClass.EnumProxyOption.NoProxy;
                }
                else if (radioButton_DefaultProxy.Checked)
                {
                    nProxyOption = (int)SettingsClass.EnumProxyOption.UseIEProxySetting;
                }
                else if (radioButton_CustomProxy.Checked)
                {
                    nProxyOption = (int)SettingsClass.EnumProxyOption.UseCustomProxy;
                }

                return nProxyOption;
            }

            set
            {
                // Checking one radio button unchecks the others in the same group box, and each
                // change runs ToggleProxyOption through the CheckedChanged handlers.
                switch (value)
                {
                    case (int)SettingsClass.EnumProxyOption.NoProxy:
                        this.radioButton_NoProxy.Checked = true;
                        break;

                    case (int)SettingsClass.EnumProxyOption.UseIEProxySetting:
                        this.radioButton_DefaultProxy.Checked = true;
                        break;

                    case (int)SettingsClass.EnumProxyOption.UseCustomProxy:
                        this.radioButton_CustomProxy.Checked = true;
                        break;

                    // An unknown value leaves the current choice alone, which is Default Proxy
                    // unless something else was set.
                    default:
                        break;
                }
            }
        }



        public string HttpProxyServer
        { 
            get
            {
                return this.textBox_HttpServer.Text;
            }

            set
            {
                this.textBox_HttpServer.Text = value;
            }
        }



        public string HttpProxyPort
        {
            get
            {
                return this.maskedTextBox_HttpPort.Text;
            }

            set
            {
                this.maskedTextBox_HttpPort.Text = value;
            }
        }                 



        public string FtpProxyServer
        { 
            get
            {
                return this.textBox_FtpServer.Text;
            }

            set
            {
                this.textBox_FtpServer.Text = value;
            }
        }



        public string FtpProxyPort
        {
            get
            {
                return this.maskedTextBox_FtpPort.Text;
            }

            set
            {
                this.maskedTextBox_FtpPort.Text = value;
            }
        }



        public bool ProxyLoginRequired
        {
            get
            {
                // Compares CheckState rather than Checked, so an Indeterminate box reads as false.
                if (this.checkBox_ProxyLoginRequired.CheckState == CheckState.Checked)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            set
            {
                if (value)
                {
                    this.checkBox_ProxyLoginRequired.CheckState = CheckState.Checked;
                }
                else
                {
                    this.checkBox_ProxyLoginRequired.CheckState = CheckState.Unchecked;
                }
                
            }
        }



        public string ProxyUserName
        { 
            get
            {
                return this.textBox_ProxyUserName.Text;
            }

            set
            {
                this.textBox_ProxyUserName.Text = value;
            }
        }



        public string ProxyUserPassword
        { 
            get
            {
                return this.textBox_ProxyUserPassword.Text;
            }

            set
            {
                this.textBox_ProxyUserPassword.Text = value;
            }
        }


        // DEFAULT PROXY PROPERTY ACCESS
        // ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
        public string DefaultHttpProxyServer { set { this.m_strDefaultHttpProxyServer = value; } }

        public string DefaultHttpProxyPort { set { this.m_strDefaultHttpProxyPort = value; } }

        /// <summary>
        /// These setters are write-only; the values they store are used only by the comparisons in
        /// FormClosing.
        /// </summary>
        public string DefaultProxyUserName { set { this.m_strDefaultProxyUserName = value; } }

        public string DefaultProxyPassword { set { this.m_strDefaultProxyPassword = value; } }



        public formProxyOptions()
        {
            InitializeComponent();
        }



        /// <summary>
        /// Every catch block in this class logs through the logger stored here.
        /// </summary>
        public formProxyOptions(IXVEVO.Libraries.TextLog.LogClass logClass)
            : this()
        {
            // OBJECT REFERENCE
            this.m_logClass = logClass;
        }

        
        
        
        ////////////////////////////////////////////////////////////////////////////////
        //   EVENTS
        ////////////////////////////////////////////////////////////////////////////////             



        private void formProxyOptions_Load(object sender, EventArgs e)
        {
            string strFunctionName = "formProxyOptions_Load()";

            try
            {
                // Clears any earlier result at the start of each load, so the OK validation in
                // FormClosing applies only after OK is pressed in this showing.
                this.DialogResult = DialogResult.None;

                InitializeFormControls();
            }
            catch (Exception ex)
            {
                this.m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunctionName, ex.Message));
            }
        }



        private void formProxyOptions_FormClosing(object sender, FormClosingEventArgs e)
        {
            string strFunctionName = "formProxyOptions_FormClosing()";

            try
            {
                // Validation runs only when closing with OK; the Cancel button carries
                // DialogResult.Cancel from the designer, so cancelling skips all checks.
                if (this.DialogResult == DialogResult.OK)
                {
                    if (this.radioButton_CustomProxy.Checked)
                    {
                        // With Custom Proxy chosen, the HTTP server must be non-empty and differ
                        // from the stored default; for example, if the default is "proxy" and the
                        // box still holds "proxy", the close is refused.
                        if (this.textBox_HttpServer.Text == m_strDefaultHttpProxyServer || string.IsNullOrEmpty(this.textBox_HttpServer.Text))
                        {
                            // Setting e.Cancel keeps the form open, and resetting DialogResult
                            // stops the form from reporting OK while it stays visible.
                            this.DialogResult = DialogResult.None;
                            e.Cancel = true;
                            this.textBox_HttpServer.Focus();
                            return;
                        }
                    }

                    // The checks run in order and each one returns on failure, so only the first
                    // bad field gets focus; the login checks apply only when a login is required.
                    if (this.radioButton_CustomProxy.Checked && this.checkBox_ProxyLoginRequired.Checked)
                    {
                        if (this.textBox_ProxyUserName.Text == m_strDefaultProxyUserName || string.IsNullOrEmpty(this.textBox_ProxyUserName.Text))
                        {
                            this.DialogResult = DialogResult.None;
                            e.Cancel = true;
                            this.textBox_ProxyUserName.Focus();
                            return;
                        }
                    }

                    if (this.radioButton_CustomProxy.Checked && this.checkBox_ProxyLoginRequired.Checked)
                    {
                        if (this.textBox_ProxyUserPassword.Text == m_strDefaultProxyPassword || string.IsNullOrEmpty(this.textBox_ProxyUserPassword.Text))
                        {
                            this.DialogResult = DialogResult.None;
                            e.Cancel = true;
                            this.textBox_ProxyUserPassword.Focus();
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunctionName, ex.Message));
            }
        }



        private void radioButton_NoProxy_CheckedChanged(object sender, EventArgs e)
        {
            string strFunctionName = "radioButton_NoProxy_CheckedChanged()";

            try
            {
                // A change of choice raises CheckedChanged on both the button losing its check and
                // the one gaining it, so this runs twice; it reads current state each time, so
                // both runs give the same result.
                ToggleProxyOption();
            }
            catch (Exception ex)
            {
                this.m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunctionName, ex.Message));
            }
        }



        private void radioButton_DefaultProxy_CheckedChanged(object sender, EventArgs e)
        {
            string strFunctionName = "radioButton_DefaultProxy_CheckedChanged()";

            try
            {
                ToggleProxyOption();
            }
            catch (Exception ex)
            {
                this.m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunctionName, ex.Message));
            }
        }



        private void radioButton_CustomProxy_CheckedChanged(object sender, EventArgs e)
        {
            string strFunctionName = "radioButton_CustomProxy_CheckedChanged()";

            try
            {
                ToggleProxyOption();
            }
            catch (Exception ex)
            {
                this.m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunctionName, ex.Message));
            }
        }
        


        private void textBox_HttpServer_TextChanged(object sender, EventArgs e)
        {
            // When the Advanced box is checked, the FTP server copies the HTTP server. The copy is
            // disabled and hidden after Load, so the user never edits it there.
            if (this.checkBox_Advanced.Checked)
            {
                // Writing Text back raises this handler again, but the second pass finds nothing
                // to strip and sets the same text, so the handler does not keep calling itself.
                this.textBox_HttpServer.Text = FixProxyServer(this.textBox_HttpServer.Text);
                this.textBox_FtpServer.Text = this.textBox_HttpServer.Text;
            }

            this.button_OK.Enabled = true;
        }



        private void textBox_HttpServer_Leave(object sender, EventArgs e)
        {
            string strHttpProxyServer = this.textBox_HttpServer.Text;

            // Splits at the first colon; for example, "proxy:8080" becomes server "proxy" with
            // port "8080" in both port boxes.
            if ((strHttpProxyServer.ToLower().Contains(":")))
            {
                int intFoundAt = strHttpProxyServer.IndexOf(":");
                
                this.maskedTextBox_HttpPort.Text = strHttpProxyServer.Substring(intFoundAt + 1);
                this.maskedTextBox_FtpPort.Text = this.maskedTextBox_HttpPort.Text;

                // Remove keeps only the part before the colon. It is done after the port boxes are
                // set, because changing the text again raises TextChanged.
                this.textBox_HttpServer.Text = strHttpProxyServer.Remove(intFoundAt);
            }
        }



        private void maskedTextBox_HttpPort_TextChanged(object sender, EventArgs e)
        {
            if (this.checkBox_Advanced.Checked)
            {
                // Keeps the FTP port equal to the HTTP port while the Advanced box is checked;
                // that copy raises the FTP port handler below.
                this.maskedTextBox_FtpPort.Text = this.maskedTextBox_HttpPort.Text;
            }

            this.button_OK.Enabled = true;
        }
        
      
             
        private void maskedTextBox_FtpPort_TextChanged(object sender, EventArgs e)
        {
            // Any FTP port change, including a copy from the HTTP port, also strips scheme
            // prefixes from the FTP server text.
            this.textBox_FtpServer.Text = FixProxyServer(this.textBox_FtpServer.Text);
            this.button_OK.Enabled = true;
        }



        private void textBox_FtpServer_TextChanged(object sender, EventArgs e)
        {
            this.button_OK.Enabled = true;
        }



        private void textBox_FtpServer_Leave(object sender, EventArgs e)
        {
            string strFtpProxyServer = this.textBox_FtpServer.Text;

            if ((strFtpProxyServer.ToLower().Contains(":")))
            {
                int intFoundAt = strFtpProxyServer.IndexOf(":");

                // Same split as for HTTP, but it sets only the FTP port and does not change the
                // HTTP fields.
                this.maskedTextBox_FtpPort.Text = strFtpProxyServer.Substring(intFoundAt + 1);

                this.textBox_FtpServer.Text = strFtpProxyServer.Remove(intFoundAt);
            }
        }



        private void checkBox_Advanced_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBox_Advanced.Checked)
            {
                // Checking Advanced copies the HTTP values into the FTP fields and locks them;
                // unchecking only unlocks them and keeps the copied text.
                this.textBox_FtpServer.Text = this.textBox_HttpServer.Text;
                this.textBox_FtpServer.Enabled = false;

                this.maskedTextBox_FtpPort.Text = this.maskedTextBox_HttpPort.Text;
                this.maskedTextBox_FtpPort.Enabled = false;
            }
            else
            {
                this.textBox_FtpServer.Enabled = true;
                this.maskedTextBox_FtpPort.Enabled = true;
            }

            this.button_OK.Enabled = true;
        }



        private void checkBox_ProxyLoginRequired_CheckedChanged(object sender, EventArgs e)
        {
            // Clears the exact texts "Your Name" and "Your Password" when the login box is
            // toggled, so they are never taken as real credentials.
            if (this.textBox_ProxyUserName.Text == "Your Name")
            {
                this.textBox_ProxyUserName.Text = "";
            }

            if (this.textBox_ProxyUserPassword.Text == "Your Password")
            {
                this.textBox_ProxyUserPassword.Text = "";
            }
            
            // Enables the user name and password fields from this check box alone, without
            // checking which radio button is chosen.
            ToggleProxyLoginOption();
            
            button_OK.Enabled = true;
        }



        private void textBox_ProxyUserName_TextChanged(object sender, EventArgs e)
        {
            this.button_OK.Enabled = true;
        }



        private void textBox_ProxyUserPassword_TextChanged(object sender, EventArgs e)
        {
            this.button_OK.Enabled = true;
        }



        private void checkBox_DisplayPassword_CheckedChanged(object sender, EventArgs e)
        {
            // Checked shows the password as plain text; unchecked masks it again.
            this.textBox_ProxyUserPassword.UseSystemPasswordChar = !this.checkBox_DisplayPassword.Checked;
        }
        


        private void button_OK_Click(object sender, EventArgs e)
        {
            string strFunctionName = "button_OK_Click()";

            try
            {
                // On a form shown modally, setting DialogResult closes it, which raises
                // FormClosing, where the value may be reset to None.
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                this.m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunctionName, ex.Message));
            }
        }



        private void button_Cancel_Click(object sender, EventArgs e)
        {
            string strFunctionName = "button_Cancel_Click()";

            try
            {
                // Matches the button's designer DialogResult; it also closes the form without the
                // OK validation.
                this.DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                this.m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunctionName, ex.Message));
            }
        }
        

        
        
        ////////////////////////////////////////////////////////////////////////////////
        //   METHODS
        ////////////////////////////////////////////////////////////////////////////////        

        
        private void InitializeFormControls()
        {
            string strFunctionName = "InitializeFormControls()";
            
            try
            {
                // Property values set before the form loads decide this; two empty servers and two
                // empty ports count as equal, so a new form starts with the box checked. Setting
                // Checked raises checkBox_Advanced_CheckedChanged when the value changes.
                this.checkBox_Advanced.Checked = IsSameProxyServer();

                // Called after the Advanced state is set, because the FTP enabled states depend on
                // it.
                ToggleProxyOption();

                // The FTP fields and the Advanced box are hidden, but they still follow the HTTP
                // fields through the handlers above.
                this.label_Ftp.Visible = false;
                this.textBox_FtpServer.Visible = false;
                this.label2.Visible = false;
                this.maskedTextBox_FtpPort.Visible = false;
                this.checkBox_Advanced.Visible = false;

                this.textBox_ProxyUserPassword.UseSystemPasswordChar = true;

                // Done after ToggleProxyOption and after every handler raised by property setters,
                // since each of them enables OK; OK stays disabled until the user changes
                // something.
                this.button_OK.Enabled = false;
                this.AcceptButton = button_OK;
                this.CancelButton = button_Cancel;

                // Centers the form in the primary screen's working area, whatever StartPosition
                // the resources set.
                this.Left = (Screen.PrimaryScreen.WorkingArea.Width - this.Width) / 2;
                this.Top = (Screen.PrimaryScreen.WorkingArea.Height - this.Height) / 2;
            }
            catch (Exception ex)
            {
                this.m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunctionName, ex.Message));
            }
        }



        private void ToggleProxyOption()
        {
            string strFunctionName = "ToggleProxyOption()";
            
            try
            {
                // Every server field and label is usable only while Custom Proxy is chosen.
                this.label_Type.Enabled = this.radioButton_CustomProxy.Checked;
                this.label_ProxyAddress.Enabled = this.radioButton_CustomProxy.Checked;
                this.label_Port.Enabled = this.radioButton_CustomProxy.Checked;
                this.label_Http.Enabled = this.radioButton_CustomProxy.Checked;
                this.textBox_HttpServer.Enabled = this.radioButton_CustomProxy.Checked;
                this.maskedTextBox_HttpPort.Enabled = this.radioButton_CustomProxy.Checked;
                this.label_Ftp.Enabled = this.radioButton_CustomProxy.Checked;
                // FTP server and port also need the Advanced box unchecked, since a checked box
                // makes them copies of the HTTP fields.
                this.textBox_FtpServer.Enabled = this.radioButton_CustomProxy.Checked && !this.checkBox_Advanced.Checked;
                this.maskedTextBox_FtpPort.Enabled = this.radioButton_CustomProxy.Checked && !this.checkBox_Advanced.Checked;
                this.checkBox_Advanced.Enabled = this.radioButton_CustomProxy.Checked;
                this.checkBox_ProxyLoginRequired.Enabled = this.radioButton_CustomProxy.Checked;
                // Login fields need both Custom Proxy and a required login; with any other choice
                // they stay disabled even if the login box is checked.
                this.EnableProxyLoginOption(this.radioButton_CustomProxy.Checked && this.checkBox_ProxyLoginRequired.Checked);
                this.button_OK.Enabled = true;
            }
            catch (Exception ex)
            {
                this.m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunctionName, ex.Message));
            }
        }



        private void ToggleProxyLoginOption()
        {
            string strFunctionName = "ToggleProxyLoginOption()";

            try
            {
                // Same result as passing Checked straight to EnableProxyLoginOption.
                if (this.checkBox_ProxyLoginRequired.Checked)
                {
                    this.EnableProxyLoginOption(true);
                }
                else
                {
                    this.EnableProxyLoginOption(false);
                }
            }
            catch (Exception ex)
            {
                this.m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunctionName, ex.Message));
            }
        }



        private void EnableProxyLoginOption(bool bEnable)
        {
            string strFunctionName = "EnableProxyLoginOption()";

            try
            {
                this.label_ProxyUserName.Enabled = bEnable;
                this.textBox_ProxyUserName.Enabled = bEnable;

                this.label_ProxyUserPassword.Enabled = bEnable;
                this.textBox_ProxyUserPassword.Enabled = bEnable;
                this.checkBox_DisplayPassword.Enabled = bEnable;
            }
            catch (Exception ex)
            {
                this.m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunctionName, ex.Message));
            }
        }

    

        private bool IsSameProxyServer()
        {
            bool bIsEqual = false;

            // Plain string equality, so case or spaces count; "Proxy" and "proxy" are seen as
            // different servers.
            if (this.HttpProxyServer == this.FtpProxyServer && this.HttpProxyPort == this.FtpProxyPort)
            {
                bIsEqual = true;
            }

            return bIsEqual;
        }



        private string FixProxyServer(string strProxyServer)
        {
            string strFixedProxyServer = strProxyServer;

            if ((strFixedProxyServer.ToLower().Contains("http://")))
            {
                int intFoundAt = strFixedProxyServer.IndexOf("http://", StringComparison.OrdinalIgnoreCase);
                int intDelLength = 7;

                strFixedProxyServer = strFixedProxyServer.Remove(intFoundAt, intDelLength);
            }

            if ((strFixedProxyServer.ToLower().Contains("ftp://")))
            {
                int intFoundAt = strFixedProxyServer.IndexOf("ftp://", StringComparison.OrdinalIgnoreCase);
                int intDelLength = 6;

                strFixedProxyServer = strFixedProxyServer.Remove(intFoundAt, intDelLength);
            }

            return strFixedProxyServer;
        }
    }
}
