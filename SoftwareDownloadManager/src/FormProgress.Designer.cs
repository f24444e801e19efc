using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using IXVEVO.Libraries.Win32Api;
using IXVEVO.Libraries.TextLog;

namespace SoftwareDownloadManager
{
    public class FormProgress : Form
    {
        private Form frmParent = null;
        private LogClass m_logClass;
        private bool m_bIsClosed = false;
        private bool m_bIsRunning = true;
        private bool m_bHidden = false;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label_Status;

        public bool Hidden
        {
            get
            {
                return m_bHidden;
            }
            set
            {
                m_bHidden = value;
            }
        }

        public bool ShowAsTopMost
        {
            get
            {
                return this.TopMost;
            }
            set
            {
                this.TopMost = value;
            }
        }
        
        public FormProgress()
        {
            InitializeComponent();
        }

        public FormProgress(Form formParent, LogClass logClass) : this()
        {
            try
            {
                m_logClass = logClass;
                //  Set the parent form of this dialog. This will make the dialog
                //  stay on top of its parent window.
                frmParent = formParent;
                frmParent.Deactivate += new EventHandler(frmParent_Deactivate);
                frmParent.Activated += new EventHandler(frmParent_Activated);
                frmParent.Move += new EventHandler(frmParent_Move);

                this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
                this.ShowInTaskbar = false;
                //  This window must be visible at all times
                this.TopMost = true;

                this.StartPosition = FormStartPosition.Manual;
                this.progressBar1.Style = ProgressBarStyle.Marquee;

                AdjustLocation();

                m_bIsClosed = false;
                m_bIsRunning = true;
                this.Visible = false;
            }
            catch (Exception Ex)
            {
                System.Diagnostics.Debug.WriteLine("Constructor: " + Ex.Message);
            }
        }

        private void FormProgress_Load(object sender, EventArgs e)
        {
            IntPtr hMenu = User32Dll.GetSystemMenu(this.Handle, false);
            int MenuItemCount = User32Dll.GetMenuItemCount(hMenu);
            User32Dll.RemoveMenu(hMenu, (uint)MenuItemCount - 1, 0x0400u);
        }

        private void FormProgress_Paint(object sender, PaintEventArgs e)
        {
            string strMethodName = "FormProgress_Paint()";

            try
            {
                if (m_bHidden == true)
                {
                    this.Visible = false;
                }
            }
            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void FormProgress_FormClosed(object sender, FormClosedEventArgs e)
        {
            string strMethodName = "FormProgress_FormClosed()";
            
            try
            {
                m_bIsClosed = true;
            }
            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void FormProgress_FormClosing(object sender, FormClosingEventArgs e)
        {
            string strMethodName = "FormProgress_FormClosing()";
            
            try
            {
                if (m_bIsRunning == true)
                {
                    //  The window must be displayed until everything is complete.
                    e.Cancel = true;
                }
            }
            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void frmParent_Deactivate(object sender, EventArgs e)
        {
            string strMethodName = "frmParent_Deactivate()";
            
            try
            {
                if (m_bIsClosed == false)
                {
                    this.Visible = true;
                }
            }
            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void frmParent_Activated(object sender, EventArgs e)
        {
            string strMethodName = "frmParent_Activated()";
            
            try
            {
                if (m_bIsClosed == false)
                {
                    this.Visible = true;
                }
            }
            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void frmParent_Move(object sender, EventArgs e)
        {
            string strMethodName = "frmParent_Move()";

            try
            {
                AdjustLocation();
            }
            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void AdjustLocation()
        {
            int xDiff = (frmParent.Width - this.Width) / 2;
            int yDiff = (frmParent.Height - this.Height) / 3;
            Point newLoc = new Point(frmParent.Location.X, frmParent.Location.Y);
            newLoc.Offset(xDiff, yDiff);
            this.Location = newLoc;
        }

        public void UpdateStatusState(string strMessage)
        {
            label_Status.Text = string.Format("Status: {0:s}", strMessage);
            //  This window must come to the front...every time.
            TopMost = true;
        }

        public void UpdateCompleted()
        {
            m_bIsRunning = false;
            Close();
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormProgress));
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label2 = new System.Windows.Forms.Label();
            this.label_Status = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.AutoEllipsis = true;
            this.label2.Name = "label2";
            // 
            // label_Status
            // 
            resources.ApplyResources(this.label_Status, "label_Status");
            this.label_Status.AutoEllipsis = true;
            this.label_Status.Name = "label_Status";
            // 
            // FormProgress
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label_Status);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.progressBar1);
            this.Name = "FormProgress";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormProgress_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormProgress_FormClosed);
            this.Load += new System.EventHandler(this.FormProgress_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormProgress_Paint);
            this.ResumeLayout(false);
        }

    }


}
