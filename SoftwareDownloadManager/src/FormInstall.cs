/*
 * Shows a checkable list of items and, when Install is clicked, copies each checked item's
 * sp<id>.exe and sp<id>.cva files from a download directory into a file store directory. Callers
 * fill it before showing it: SetDownloadDirectory and SetSSMFileStore store the two paths,
 * AddColumnName adds headers and AddRow adds rows whose last cell holds the id. On Load the form
 * sets its layout, attaches the column sorter and sets the Install button state. The dialog closes
 * with OK only after a copy pass without exceptions; the Close button closes it with Cancel.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace SoftwareDownloadManager
{
    public partial class FormInstall : Form
    {
        /// <summary>
        /// Both paths end in a backslash once set, and stay null if their setter was never called
        /// or was given an empty string.
        /// </summary>
        private string m_strDownloadDirectory;
        private string m_strSSMFileStore;
        /// <summary>
        /// Created only in InitializeFormControls during Load, so column clicks depend on Load
        /// having run.
        /// </summary>
        private ListViewColumnSorter lvwColumnSorter;

        public FormInstall()
        {
            InitializeComponent();
        }

        private void FormInstall_Load(object sender, EventArgs e)
        {
            InitializeFormControls();
        }

        private void toolStripButton_Install_Click(object sender, EventArgs e)
        {
            // On failure the form stays open; the exception message has already been shown by the
            // copy method.
            if (CopySelectedQuaraTixsToFileStore())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void toolStripButton_Close_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Also called from InitializeFormControls with a null argument, which works because only
        /// CheckedItems is read.
        /// </summary>
        private void listView_Install_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (listView_Install.CheckedItems.Count > 0)
            {
                toolStripButton_Install.Enabled = true;
            }
            else
            {
                toolStripButton_Install.Enabled = false;
            }
        }

        /// <summary>
        /// Clicking the column already sorted flips its order; clicking another column sorts it
        /// ascending. Any exception from sorting is caught and ignored.
        /// </summary>
        private void listView_Install_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            try
            {
                // Determine if clicked column is already the column that is being sorted.
                if (e.Column == lvwColumnSorter.SortColumn)
                {
                    // Reverse the current sort direction for this column.
                    if (lvwColumnSorter.Order == SortOrder.Ascending)
                    {
                        lvwColumnSorter.Order = SortOrder.Descending;
                    }
                    else
                    {
                        lvwColumnSorter.Order = SortOrder.Ascending;
                    }
                }
                else
                {
                    // Set the column number that is to be sorted; default to ascending.
                    lvwColumnSorter.SortColumn = e.Column;
                    lvwColumnSorter.Order = SortOrder.Ascending;
                }

                // Perform the sort with these new sort options.
                listView_Install.Sort();
            }
            catch (Exception)
            {
            }
        }

        public void SetDownloadDirectory(string strDownloadDirectory)
        {
            if (!string.IsNullOrEmpty(strDownloadDirectory))
            {
                m_strDownloadDirectory = (string)strDownloadDirectory.Clone();
                // Adds a trailing backslash when the last character is not one, so "C:\Downloads"
                // becomes "C:\Downloads\" and later joins with "sp<id>.exe" land inside the
                // folder.
                if (strDownloadDirectory.Substring(strDownloadDirectory.Length - 1, 1) != @"\")
                {
                    m_strDownloadDirectory += @"\";
                }
            }
        }

        public void SetSSMFileStore(string strSSMFileStore)
        {
            if (!string.IsNullOrEmpty(strSSMFileStore))
            {
                m_strSSMFileStore = (string)strSSMFileStore.Clone();
                // Same trailing-backslash rule as SetDownloadDirectory.
                if (strSSMFileStore.Substring(strSSMFileStore.Length - 1, 1) != @"\")
                {
                    m_strSSMFileStore += @"\";
                }
            }
        }

        private void InitializeFormControls()
        {
            toolStrip_Install.GripStyle = ToolStripGripStyle.Hidden;
            listView_Install.Dock = DockStyle.Fill;
            listView_Install.View = View.Details;

            // Sort on column
            lvwColumnSorter = new ListViewColumnSorter();
            listView_Install.ListViewItemSorter = lvwColumnSorter;

            listView_Install.CheckBoxes = true;

            // Centred on the primary screen's working area: for 1920x1040 this gives Left
            // (1920-800)/2 = 560 and Top (1040-600)/2 = 220.
            this.Width = 800;
            this.Height = 600;
            this.Left = (Screen.PrimaryScreen.WorkingArea.Width - this.Width) / 2;
            this.Top = (Screen.PrimaryScreen.WorkingArea.Height - this.Height) / 2;

            // Rows added before Load size the columns to their content; an empty list sizes them
            // to the header text.
            if (listView_Install.Items.Count > 0)
            {
                listView_Install.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
            }
            else
            {
                listView_Install.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
            }
            // Sets the Install button's starting state: disabled until at least one item is
            // checked.
            listView_Install_ItemChecked(this, null);
        }

        public void AddColumnName(string strColumnName)
        {
            // Setup ListView header
            if (!string.IsNullOrEmpty(strColumnName))
            {
                // Empty names are skipped, so the column count can be lower than the number of
                // calls.
                ColumnHeader header = new ColumnHeader();
                header.Text = strColumnName;
                listView_Install.Columns.Add(header);
            }
        }

        public void AddRow(string strName, string strVersion, string strPurpose, string strCategory, string strSize, 
            string strDateReleased, string strQuaraTixId)
        {
            // Each row has seven cells: the name as the item text plus six sub-items, with the id
            // at sub-item index 6.
            ListViewItem row1 = new ListViewItem();
            row1.Text = strName;
            row1.SubItems.Add(strVersion);
            row1.SubItems.Add(strPurpose);
            row1.SubItems.Add(strCategory);
            row1.SubItems.Add(strSize);
            row1.SubItems.Add(strDateReleased);
            row1.SubItems.Add(strQuaraTixId); // Hidden in last column (don't show it)
            listView_Install.Items.Add(row1);
        }

        private bool CopySelectedQuaraTixsToFileStore()
        {
            bool bResult = true;

            this.UseWaitCursor = true;
            try
            {
                // If the store path was never set, CreateDirectory throws on the null path and the
                // catch below reports it.
                if (!Directory.Exists(m_strSSMFileStore))
                {
                    Directory.CreateDirectory(m_strSSMFileStore);
                }

                // The QuaraTix id is read from the last column, so AddColumnName must be called
                // once per sub-item AddRow adds (seven), with the id column last; otherwise a
                // different field is read as the id.
                int iItemColumn = listView_Install.Columns.Count - 1;
                foreach (ListViewItem item in listView_Install.CheckedItems)
                {
                    // Pumps pending messages between items so the window repaints and shows the
                    // wait cursor during long copies.
                    Application.DoEvents();
                    this.Update();

                    string strQuaraTixId = item.SubItems[iItemColumn].Text;

                    if (!string.IsNullOrEmpty(strQuaraTixId))
                    {
                        // spQuaratixnumber.EXE
                        string strSource = string.Format(@"{0:s}sp{1:s}.exe", m_strDownloadDirectory, strQuaraTixId);
                        // With store "D:\Store\" and id "12345" this gives "D:\Store\sp12345.exe";
                        // the :s specifier has no effect on strings.
                        string strDestination = string.Format(@"{0:s}sp{1:s}.exe", m_strSSMFileStore, strQuaraTixId); 
                        // A missing source file is skipped without notice, and an existing
                        // destination file is overwritten.
                        if (File.Exists(strSource))
                        {
                            File.Copy(strSource, strDestination, true);
                        }

                        // spQuaratixnumber.CVA
                        strSource = string.Format(@"{0:s}sp{1:s}.cva", m_strDownloadDirectory, strQuaraTixId);
                        strDestination = string.Format(@"{0:s}sp{1:s}.cva", m_strSSMFileStore, strQuaraTixId); 
                        if (File.Exists(strSource))
                        {
                            File.Copy(strSource, strDestination, true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The first exception ends the loop; files already copied stay in the store.
                MessageBox.Show(ex.Message, "Exception");
                bResult = false;
            }

            // Reached on both success and failure, so the wait cursor is always cleared before
            // returning.
            this.UseWaitCursor = false;

            return bResult;
        }
   }
}
