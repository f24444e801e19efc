/*
 * Shows a full-screen list of rows, each with a state image from imageList1, a status text, six
 * detail columns and a trailing QuaraTix id. A caller adds headers with AddColumnName, rows with
 * AddRow, then stripes them with ColorListViewRows, and sets DownloadDirectory and QuaraTixPrefix
 * before the Install menu item can do anything. Load sizes the window and its columns once, so
 * what has been added by then decides the column widths. The Install item builds an executable
 * path from the prefix and each selected row's id and runs it, but only for the "sp" prefix.
 * Closing shows a reboot message when SystemMustBeRebooted was set to true.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using IXVEVO.Libraries.TextLog;
using SoftwareDownloadManager.Properties;

namespace SoftwareDownloadManager
{
    public partial class FormStatus : Form
    {
        private const string constQuaraTixId = "QuaraTix Id";
        private const string constQuaraTixName = "QuaraTix Name";
        private const string constStatus = "Status";
        private LogClass m_logClass;
        private string[] strColumnHeaders = { constStatus, constQuaraTixName, constQuaraTixId };
        /// <summary>
        /// Written only through the write-only SystemMustBeRebooted property and read only when the
        /// form closes.
        /// </summary>
        private bool m_bSystemMustBeRebooted = false;

        /// <summary>
        /// Both this and the prefix start empty, and the Install handler does nothing until both
        /// are set.
        /// </summary>
        private string m_strDownloadDirectory = string.Empty;
        private string m_strQuaraTixPrefix = string.Empty;

        #region Propertyes

        public bool SystemMustBeRebooted
        {
            set
            {
                    m_bSystemMustBeRebooted = value;
            }
        }

        public int Rows
        {
            get
            {
                return listView_Status.Items.Count;
            }
        }

        public string DownloadDirectory
        {
            set 
            { 
                m_strDownloadDirectory = value; 
            }
        }

        public string QuaraTixPrefix
        {
            set 
            {
                m_strQuaraTixPrefix = value;
            }
        }

        #endregion

        public FormStatus()
        {
            InitializeComponent();
        }

        public FormStatus(LogClass logClass) : this()
        {
            string strMethodName = "FormStatus()";

            try
            {
                m_logClass = logClass;
            }
            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void FormStatus_Load(object sender, EventArgs e)
        {
            InitializeFormControls();
        }

        /// <summary>
        /// The message appears on every close while the flag is true; the close itself is never
        /// cancelled.
        /// </summary>
        private void FormStatus_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_bSystemMustBeRebooted == true)
            {
                MessageBox.Show(this, MessageBoxStrings.constMessage_SystemMustBeRebooted, "Contoso");
            }
        }

        private void toolStripMenuItem_Install_Click(object sender, EventArgs e)
        {
            if ((string.IsNullOrEmpty(m_strDownloadDirectory) == false) &&
                (string.IsNullOrEmpty(m_strQuaraTixPrefix) == false))
            {
                // Each selected row is handled on its own; a row with an empty id or with no
                // matching file in the download directory is skipped without any message.
                foreach (ListViewItem listViewItem in listView_Status.SelectedItems)
                {
                    string strQuaraTixId  = listViewItem.SubItems[(int)(eQuaratixDetails.QuaraTixID)].Text;
                    if (string.IsNullOrEmpty(strQuaraTixId) == false)
                    {
                        // For example, prefix "sp" and id "12345" give "sp12345.exe", which
                        // Path.Combine joins with a directory such as "C:\Downloads" into
                        // "C:\Downloads\sp12345.exe".
                        string strQuaraTixExeFile = string.Format("{0}{1}.exe", m_strQuaraTixPrefix, strQuaraTixId);
                        string combinedPath =      System.IO.Path.Combine(m_strDownloadDirectory, strQuaraTixExeFile);
                        if (File.Exists(combinedPath))
                        {
                            // Only the exact lowercase prefix "sp" is launched; any other prefix
                            // shows the not-supported message once for each selected row whose
                            // file exists.
                            if (m_strQuaraTixPrefix == "sp")
                            {
                                // UseShellExecute must be false for RedirectStandardInput to be
                                // allowed; the process is started without waiting for it, so no
                                // result is known.
                                ProcessStartInfo si = new ProcessStartInfo()
                                {
                                    FileName = combinedPath,
                                    CreateNoWindow = true,
                                    RedirectStandardInput = true,
                                    UseShellExecute = false,
                                };

                                try
                                {
                                    Process.Start(si);
                                    // Index 0 is the item's own Text, so this overwrites the
                                    // status column with "Unknown" once the process has started.
                                    listViewItem.SubItems[(int)(eQuaratixDetails.QuaraTixStatus)].Text = "Unknown";
                                }
                                catch (Exception Ex)
                                {
                                    MessageBox.Show(this, Ex.Message, "Contoso");
                                }
                            }
                            else
                            {
                                //  The logic to install a ZipPaq is very complicated and
                                //  is not supported by this window.
                               MessageBox.Show("Manual installation of ZipPaqs is not currently supported");

                            }
                        }
                    }
                }
            }
        }

        private void toolStripButton_Close_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Runs once from Load, so columns fit their content only if rows already exist; otherwise
        /// they fit the header text and keep those widths for rows added later.
        /// </summary>
        private void InitializeFormControls()
        {
            toolStrip_Status.GripStyle = ToolStripGripStyle.Hidden;
            listView_Status.Dock = DockStyle.Fill;
            listView_Status.View = View.Details;
            listView_Status.StateImageList = this.imageList1;
            
            // Places the form at the top-left of the primary screen and makes it as large as that
            // screen's working area.
            this.Left = ( 0 );
            this.Top =  ( 0 );
            this.Width = Screen.PrimaryScreen.WorkingArea.Width;
            this.Height = Screen.PrimaryScreen.WorkingArea.Height;
            if (listView_Status.Items.Count > 0)
            {
                listView_Status.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
            }
            else
            {
                listView_Status.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
            }
            listView_Status.FullRowSelect = true;
            listView_Status.GridLines = false;
        }

        /// <summary>
        /// Null or empty names are skipped, which would shift every later header one column left of
        /// the sub-item it is meant to label.
        /// </summary>
        public void AddColumnName(string strColumnName)
        {
            if (string.IsNullOrEmpty(strColumnName) == false)
            {
                ColumnHeader columnHeader = new ColumnHeader();
                columnHeader.Text = strColumnName;
                listView_Status.Columns.Add(columnHeader);
            }
        }

        /// <summary>
        /// iCode is an index into imageList1 (0 to 3) and is shown as the row's state image.
        /// strStatus becomes the first column and strQuaraTixId the last.
        /// </summary>
        public void AddRow(int iCode, string strStatus, string strName, string strVersion, string strPurpose, string strCategory, string strSize, string strDateReleased, string strQuaraTixId)
        {
            ListViewItem listViewItem = new ListViewItem();
            listViewItem.Text = strStatus;
            listViewItem.SubItems.Add(strName);
            listViewItem.SubItems.Add(strVersion);
            listViewItem.SubItems.Add(strPurpose);
            listViewItem.SubItems.Add(strCategory);
            listViewItem.SubItems.Add(strSize);
            listViewItem.SubItems.Add(strDateReleased);
            listViewItem.SubItems.Add(strQuaraTixId);
            
            // The sub-items added above fix the column order that eQuaratixDetails indexes, with
            // the id landing at index 7.
            listViewItem.StateImageIndex = iCode;
            listView_Status.Items.Add(listViewItem);
        }

        public void ColorListViewRows()
        {
            try
            {
                // Rows 0, 2, 4 and so on become light gray and the odd rows white; AddRow sets no
                // color, so this has to run after the last row is added.
                for (int iRow = 0; iRow < listView_Status.Items.Count; iRow++)
                {
                    if (0 == (iRow % 2 ))
                    {
                        listView_Status.Items[iRow].BackColor = Color.LightGray;
                    }
                    else
                    {
                        listView_Status.Items[iRow].BackColor = Color.White;                        
                    }
                }
            }
            catch (Exception)
            {                
                
            }
        }

    }

    /// <summary>
    /// Sub-item indexes of a FormStatus row, in the order AddRow adds them: the status is the
    /// item's own text and the QuaraTix id the last of its eight columns.
    /// </summary>
    public enum eQuaratixDetails
    {
        QuaraTixStatus = 0,
        QuaraTixID = 7
    }
}
