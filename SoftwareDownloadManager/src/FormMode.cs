/*
 * Shows a modal choice between three modes plus a "do not show again" check box, and refuses to
 * close until one mode is picked. After the form is shown, a one-second timer counts down from 10
 * in the OK caption and closes the dialog with an OK result when it reaches zero. Picking any mode
 * stops the countdown and restores the caption. The caller reads the choice through GetFormValues
 * once the dialog has closed.
 */
namespace SoftwareDownloadManager
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using IXVEVO.Libraries.Win32Api;

    public class FormMode : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RadioButton radioButton_ThisComputer;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton radioButton_AllComputers;
        private System.Windows.Forms.Button button_OK;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox checkBox_DoNotShowThisAgain;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.RadioButton radioButton_CheckThisComputer;
        /// <summary>
        /// Seconds left in the countdown; EnableTimer sets it back to 10 each time the timer is
        /// turned on or off.
        /// </summary>
        private int m_iTimerCounter;
        /// <summary>
        /// OK caption as it was before the countdown suffix was added, kept so it can be restored.
        /// </summary>
        private string m_strSavedOK;
        /// <summary>
        /// Set only inside the deferred Shown work, just before the countdown starts, so selection
        /// changes before then never stop a timer whose caption was not yet saved.
        /// </summary>
        private bool m_bFormShown;

        public FormMode()
        {
            InitializeComponent();
        }

        private void FormMode_Load(object sender, System.EventArgs e)
        {
            RemoveSystemMenu();
            // With no mode checked, OK stays disabled until a mode is selected.
            this.radioButton_AllComputers.Checked = false;
            this.radioButton_ThisComputer.Checked = false;
            this.radioButton_CheckThisComputer.Checked = false;
            this.button_OK.Enabled = false;
            // Centers the form on the primary screen's working area; for example, a width of 1920
            // and a form width of 400 give Left = 760.
            this.Left = (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - this.Width) / 2;
            this.Top = (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - this.Height) / 2;
            // Pressing Enter clicks OK.
            this.AcceptButton = this.button_OK;
        }

        private void FormMode_Shown(object sender, System.EventArgs e)
        {
            // The countdown starts once the first control has the focus, which checks the first
            // mode; under Mono that focus comes after Shown and would stop the countdown at once.
            this.BeginInvoke((MethodInvoker)delegate
            {
                m_bFormShown = true;
                this.EnableTimer(true);
            });
        }

        private void FormMode_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Any close, whether from OK, from the timer or from elsewhere, is cancelled while no
            // mode is checked.
            if ((this.radioButton_CheckThisComputer.Checked == false) &&
                (this.radioButton_ThisComputer.Checked == false) &&
                (this.radioButton_AllComputers.Checked == false))
            {
                e.Cancel = true;
            }
        }

        private void radioButton_CheckThisComputer_CheckedChanged(object sender, System.EventArgs e)
        {
            // On a switch, both the unchecked and the newly checked button raise CheckedChanged,
            // so this runs twice. Stopping twice does no harm because each call restores the same
            // saved caption.
            if (m_bFormShown == true)
            {
                this.EnableTimer(false);
            }
            this.button_OK.Enabled = true;
        }

        private void radioButton_ThisComputer_CheckedChanged(object sender, System.EventArgs e)
        {
            if (m_bFormShown == true)
            {
                this.EnableTimer(false);
            }
            this.button_OK.Enabled = true;
        }

        private void radioButton_AllComputers_CheckedChanged(object sender, System.EventArgs e)
        {
            if (m_bFormShown == true)
            {
                EnableTimer(false);
            }
            this.button_OK.Enabled = true;
        }

        private void button_OK_Click(object sender, System.EventArgs e)
        {
            // button_OK also carries DialogResult.OK, so closing this way leaves an OK result.
            Close();
        }

        /// <summary>
        /// Exit when expires.
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // Starting from 10, the tenth tick closes the dialog. Earlier ticks show the remaining
            // count; after the first tick, a caption of OK reads "OK [9]".
            m_iTimerCounter--;
            if (m_iTimerCounter <= 0)
            {
                this.DialogResult = DialogResult.OK;
                Close();
                return;
            }
            else
            {
                this.button_OK.Text = String.Format("{0:s} [{1:d}]", m_strSavedOK, m_iTimerCounter);
            }
        }

        #region utility functions

        /// <summary>
        /// ***** disable close button on top right corner *****
        /// </summary>
        private void RemoveSystemMenu()
        {
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            IntPtr hSystemMenu = IXVEVO.Libraries.Win32Api.User32Dll.GetSystemMenu(this.Handle, false);

            // The item count is read again before each removal because removing an item shifts the
            // ones after it. This removes item 0 if any exist, then removes the item at index 1 up
            // to three times while more than one item remains.
            if (IXVEVO.Libraries.Win32Api.User32Dll.GetMenuItemCount(hSystemMenu) > 0)
            {
                IXVEVO.Libraries.Win32Api.User32Dll.RemoveMenu(hSystemMenu, 0x0000, 0x0400);
            }

            if (IXVEVO.Libraries.Win32Api.User32Dll.GetMenuItemCount(hSystemMenu) > 1)
            {
                IXVEVO.Libraries.Win32Api.User32Dll.RemoveMenu(hSystemMenu, 0x0001, 0x0400);
            }

            if (IXVEVO.Libraries.Win32Api.User32Dll.GetMenuItemCount(hSystemMenu) > 1)
            {
                IXVEVO.Libraries.Win32Api.User32Dll.RemoveMenu(hSystemMenu, 0x0001, 0x0400);
            }

            if (IXVEVO.Libraries.Win32Api.User32Dll.GetMenuItemCount(hSystemMenu) > 1)
            {
                IXVEVO.Libraries.Win32Api.User32Dll.RemoveMenu(hSystemMenu, 0x0001, 0x0400);
            }
        }

        public void GetFormValues(out bool bSwitchToSMBMode, out bool bQuaraTixUpdateMode, out bool bDoNotAskSMBModeAgain)
        {
            // No flag is returned for radioButton_AllComputers; that choice is the case where the
            // first two flags are both false.
            bSwitchToSMBMode = this.radioButton_ThisComputer.Checked;
            bQuaraTixUpdateMode = this.radioButton_CheckThisComputer.Checked;
            bDoNotAskSMBModeAgain = this.checkBox_DoNotShowThisAgain.Checked;
        }

        /// <summary>
        /// if turned on, the window will close on timer expiration.
        /// if turned off, the window will NOT close on timer expiration.
        /// </summary>
        /// <param name="bEnabled"></param>
        private void EnableTimer(bool bEnabled)
        {
            // The counter is reset in both branches, so a later restart counts from 10 again.
            m_iTimerCounter = 10;
            if (bEnabled == true)
            {
                this.timer1.Interval = 1000;
                this.timer1.Enabled = true;
                // The caption is saved before the suffix is added, so the disabled branch restores
                // the plain text.
                m_strSavedOK = this.button_OK.Text;
                this.button_OK.Text = String.Format("{0:s} [{1:d}]", m_strSavedOK, m_iTimerCounter);
            }
            else
            {
                this.timer1.Interval = 1000;
                this.timer1.Enabled = false;
                this.button_OK.Text = m_strSavedOK;
            }
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns timer1, so disposing it also releases the timer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMode));
            this.radioButton_ThisComputer = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.radioButton_AllComputers = new System.Windows.Forms.RadioButton();
            this.button_OK = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.checkBox_DoNotShowThisAgain = new System.Windows.Forms.CheckBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.radioButton_CheckThisComputer = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // radioButton_ThisComputer
            // 
            resources.ApplyResources(this.radioButton_ThisComputer, "radioButton_ThisComputer");
            this.radioButton_ThisComputer.Name = "radioButton_ThisComputer";
            this.radioButton_ThisComputer.TabStop = true;
            this.radioButton_ThisComputer.UseVisualStyleBackColor = true;
            this.radioButton_ThisComputer.CheckedChanged += new System.EventHandler(this.radioButton_ThisComputer_CheckedChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.AutoEllipsis = true;
            this.label1.Name = "label1";
            // 
            // radioButton_AllComputers
            // 
            resources.ApplyResources(this.radioButton_AllComputers, "radioButton_AllComputers");
            this.radioButton_AllComputers.Name = "radioButton_AllComputers";
            this.radioButton_AllComputers.TabStop = true;
            this.radioButton_AllComputers.UseVisualStyleBackColor = true;
            this.radioButton_AllComputers.CheckedChanged += new System.EventHandler(this.radioButton_AllComputers_CheckedChanged);
            // 
            // button_OK
            // 
            resources.ApplyResources(this.button_OK, "button_OK");
            this.button_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_OK.Name = "button_OK";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // checkBox_DoNotShowThisAgain
            // 
            resources.ApplyResources(this.checkBox_DoNotShowThisAgain, "checkBox_DoNotShowThisAgain");
            this.checkBox_DoNotShowThisAgain.Name = "checkBox_DoNotShowThisAgain";
            this.checkBox_DoNotShowThisAgain.UseVisualStyleBackColor = true;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // radioButton_CheckThisComputer
            // 
            resources.ApplyResources(this.radioButton_CheckThisComputer, "radioButton_CheckThisComputer");
            this.radioButton_CheckThisComputer.Name = "radioButton_CheckThisComputer";
            this.radioButton_CheckThisComputer.TabStop = true;
            this.radioButton_CheckThisComputer.UseVisualStyleBackColor = true;
            this.radioButton_CheckThisComputer.CheckedChanged += new System.EventHandler(this.radioButton_CheckThisComputer_CheckedChanged);
            // 
            // FormMode
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.radioButton_CheckThisComputer);
            this.Controls.Add(this.checkBox_DoNotShowThisAgain);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.radioButton_AllComputers);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.radioButton_ThisComputer);
            this.Name = "FormMode";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMode_FormClosing);
            this.Load += new System.EventHandler(this.FormMode_Load);
            this.Shown += new System.EventHandler(this.FormMode_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
