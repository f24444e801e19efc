/*
 * Checks, server by server, whether each catalog QuaraTix and its CVA file and release notes can
 * be found, keeps the results in a shared ServerStatus store, and shows them in a server tree and
 * a QuaraTix list. The constructor sets the log, catalog and data folder. Load builds the controls
 * and helper objects, and a one-shot timer then loads the stored servers and rows. Three
 * background workers find server addresses, verify one server or verify all servers; they store
 * packed status codes as link records, which their completion handlers read back into the list.
 * Selected-item actions and reports run on the UI thread and pump messages as they go.
 */
using IXVEVO.Libraries.SDMCatalog;
using IXVEVO.Libraries.TextLog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace SoftwareDownloadManager
{
    public partial class FormVerify : Form
    {
        /// <summary>
        /// Progress counters for one level of work. iSkipped counts QuaraTixs passed over because a
        /// result was already stored.
        /// </summary>
        public struct ProgressState
        {
            /// <summary>
            /// Counts every item reached so far, skipped ones included. The progress handlers
            /// subtract iSkipped when they need only the checks that really ran.
            /// </summary>
            public int iProcessed;
            public int iSkipped;
            /// <summary>
            /// Number of items in the whole pass. The progress handlers divide by this value to get
            /// a percentage.
            /// </summary>
            public int iTotal;
            /// <summary>
            /// Name of the current item, either a QuaraTix number or a server address, shown in the
            /// status bar text.
            /// </summary>
            public string strName;
            /// <summary>
            /// Start of the timing used for the elapsed and time-left display. Worker 2 reads the
            /// QuaraTix start time and worker 3 reads the server start time.
            /// </summary>
            public DateTime dtStartTime;

            /// <summary>
            /// Both counters start at 0. Only the total, the name and the start time come from the
            /// caller.
            /// </summary>
            public ProgressState(int iTotal, string strName, DateTime dtStartTime)
            {
                this.iSkipped = 0;
                this.iProcessed = 0;
                this.iTotal = iTotal;
                this.strName = strName;
                this.dtStartTime = dtStartTime;
            }
        }

        /// <summary>
        /// Progress for a run over many QuaraTixs on one or more servers. It is a struct, so each
        /// ReportProgress call hands the UI a separate copy.
        /// </summary>
        public struct DualProgressState
        {
            public ProgressState psQuaraTixs;
            public ProgressState psServers;

            /// <summary>
            /// Both levels share the same start time and begin with empty names, which the workers
            /// fill in as they go.
            /// </summary>
            public DualProgressState(int iQuaraTixsTotalNum, int iServersTotalNum, DateTime dtTime)
            {
                this.psQuaraTixs = new ProgressState(iQuaraTixsTotalNum, "", dtTime);
                this.psServers = new ProgressState(iServersTotalNum, "", dtTime);
            }
        }

        /// <summary>
        /// Carries a server's id and address into a background worker as a value, so the worker
        /// never reads the tree view to learn which server to check.
        /// </summary>
        public struct BackgroundArgument
        {
            public int iServers_Id;
            public string strServerAddress;

            public BackgroundArgument(int iId, string strAddress)
            {
                iServers_Id = iId;
                strServerAddress = strAddress;
            }
        }

        /// <summary>
        /// Combined with the app data folder in the AppDataDirectory setter. For example, a folder
        /// of C:\Data gives C:\Data\ServerStatus.xml as the status file passed to ServerStatus.
        /// </summary>
        private const string constServersFilename = "ServerStatus.xml";
        /// <summary>
        /// Name of the download folder under the app data folder. The derived path goes to both
        /// helper objects in InitializeVariables.
        /// </summary>
        private const string constDownloadDirectory = "SWVerify";

        /// <summary>
        /// These values index imageList_TreeView: none, some or all QuaraTixs verified.
        /// </summary>
        private const int constServerState_None = 0;
        private const int constServerState_Some = 1;
        private const int constServerState_Full = 2;

        const int constQuaraTixItem = 1;
        const int constCvaFileItem = 2;
        const int constReleaseNotesItem = 3;

        /// <summary>
        /// Per-file status codes 0 to 3: unknown, not found, fail-safe and exists. They double as
        /// indexes into the list's state image list, and the report filters compare against them.
        /// </summary>
        private const int constQuaraTixsStatus_Unknown = 0;
        private const int constQuaraTixsStatus_NotExists = 1;
        private const int constQuaraTixsStatus_FailSafe = 2;
        private const int constQuaraTixsStatus_Exists = 3;

        /// <summary>
        /// Passed as the percentage argument of every ReportProgress call. The progress handlers
        /// ignore it and compute their own percentage from the DualProgressState they receive.
        /// </summary>
        private const int constProgressStatus = 0;

        /// <summary>
        /// The single status store shared by the form, the worker bodies and both helper objects.
        /// It is created in InitializeVariables, so it stays null until the form has loaded.
        /// </summary>
        ServerStatus ssServerStatus;

        /// <summary>
        /// Catalog QuaraTix numbers in catalog order, set by the Catalog setter. Every worker loops
        /// over it, and its length is the count that SetServerState treats as fully verified.
        /// </summary>
        string[] m_strQuaraTixNumbers;

        /// <summary>
        /// Stop flag for the verify loops that run on the UI thread. The cancel buttons set it, and
        /// each UI-thread verify handler clears it before it starts.
        /// </summary>
        bool m_bCancel;

        /// <summary>
        /// Holds the per-server scan workers added by StartBackgroundScan. FormVerify_FormClosing
        /// cancels them all before the data is saved.
        /// </summary>
        ListServerStatusWorkers m_lsswListServerStatusWorkers;
        /// <summary>
        /// Does the lookups, downloads and directory listings against one server address at a time
        /// for the handlers and workers in this form.
        /// </summary>
        FileVerificationClass m_fvcFileVerificationClass;

        /// <summary>
        /// Headers for the three status columns that follow the QuaraTix ID column. Their order
        /// fixes the subitem index of each status, which SetListViewItemStatus and the download
        /// handlers rely on.
        /// </summary>
        private string[] listColumnNames = new string[] { "QuaraTix", "CVA", "Notes" };
        private string m_strServersFilename = "";
        private string m_strDownloadDirectory = "";
        private string m_strGenericServerUrl = "";
        private string m_strAppDataDirectory = "";
        /// <summary>
        /// Stays empty until the first non-empty log name is given. The LogFilename setter checks
        /// it so the log is opened only once.
        /// </summary>
        private string m_strLogFilename = "";

        /// <summary>
        /// AllButExists and QuaraTix take the implicit values 3 and 4.
        /// </summary>
        public enum ReportType
        {
            Full = 0,
            OnlyNotExists = 1,
            OnlyFailSafe = 2,
            AllButExists,
            QuaraTix,
        }

        /// <summary>
        /// Catalog that supplies the QuaraTix numbers and, for each number, the URLs of its file,
        /// CVA file and release notes.
        /// </summary>
        CatalogClass m_ccCatalogClass;
        /// <summary>
        /// The catalog must be set before the form loads. The QuaraTix numbers cached here are used
        /// to seed the status data and to build the list.
        /// </summary>
        public CatalogClass Catalog
        {
            set
            {
                m_ccCatalogClass = value;
                m_strQuaraTixNumbers = m_ccCatalogClass.GetQuaraTixIds();
            }
        }

        public string AppDataDirectory
        {
            // Setting the folder also derives the status file path and the download folder path.
            // It must therefore be set before Load, where InitializeVariables hands those paths
            // on.
            set
            {
                m_strAppDataDirectory = value;
                m_strServersFilename = Path.Combine(m_strAppDataDirectory, constServersFilename);
                m_strDownloadDirectory = Path.Combine(m_strAppDataDirectory, constDownloadDirectory);
            }
        }

        LogClass m_logClass;
        public string LogFilename
        {
            set
            {
                // Only the first non-empty name takes effect. A later value, or an empty one,
                // leaves the already open log as it is.
                if (!string.IsNullOrEmpty(value) && string.IsNullOrEmpty(m_strLogFilename))
                {
                    m_strLogFilename = value;
                    m_logClass = new LogClass();
                    m_logClass.LogOpen(m_strLogFilename, false);
                }
            }
        }

        public bool KeepConnectionAlive
        {
            // The helper object is created on Load. Before that, the getter returns false and the
            // setter drops the value.
            get
            {
                return  m_fvcFileVerificationClass != null ?
                        m_fvcFileVerificationClass.KeepConnectionAlive : false;
            }
            set
            {
                if (m_fvcFileVerificationClass != null)
                {
                    m_fvcFileVerificationClass.KeepConnectionAlive = value;
                }
            }
        }

        public FormVerify()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each argument is applied only when given, through the same setters a caller could use.
        /// The log is set first, so a failure in the later setters can be written to it.
        /// </summary>
        public FormVerify(   string            strLogFilename, 
                                CatalogClass    cc, 
                                string          strAppDataDirectory) : this()
        {
            string strFunction = "FormVerify()";

            try
            {
                if (!string.IsNullOrEmpty(strLogFilename))
                {
                    LogFilename = strLogFilename;
                }

                if (cc != null)
                {
                    Catalog = cc;
                }

                if (!string.IsNullOrEmpty(strAppDataDirectory))
                {
                    AppDataDirectory = strAppDataDirectory;
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }
        }

        /// <summary>
        /// The controls are configured first, then the status store and helpers are created. The
        /// slow load is left to timer1, which fires 2000 ms later so the form can appear first.
        /// </summary>
        private void FormVerify_Load(object sender, EventArgs e)
        {
            InitializeFormControls();
            InitializeVariables();

            timer1.Interval = 2000;
            timer1.Enabled = true;
        }

        private void FormVerify_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The scan workers are told to stop before the store is written, so the save comes
            // after the cancellation request.
            m_lsswListServerStatusWorkers.CancelAllWorkers();

            // The status is saved to its own file, and a copy is written into the app data folder.
            // The views are then cleared, and the close is allowed to go ahead.
            ssServerStatus.SaveServerStatus();
            ssServerStatus.SaveServerStatusCopy(m_strAppDataDirectory);

            listView_QuaraTixs.Items.Clear();
            treeView_Servers.Nodes.Clear();

            e.Cancel = false;
        }

        /// <summary>
        /// Fires once, 2 s after Load, so the form appears before the slow load of servers and
        /// QuaraTixs. The timer is switched off first so the load never runs twice. The form is
        /// disabled during the load and re-enabled in finally, even on failure.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            this.Enabled = false;

            try
            {
                timer1.Enabled = false;
                ssServerStatus.LoadServerStatus();
                Fill_TreeView_Servers();
                Initialize_ListView_QuaraTixs();
            }
            finally
            {
                this.Enabled = true;
            }
        }

        private void toolStripButton_FindServers_Click(object sender, EventArgs e)
        {
            // The find button is hidden and the menus are disabled while worker 1 runs, so the
            // find cannot be started a second time.
            TurnFindServersUIOn(true);
            TurnProgressUIOn(true);

            // The tree is emptied now and rebuilt from the store in
            // backgroundWorker1_RunWorkerCompleted, once the new addresses have been added.
            treeView_Servers.Nodes.Clear();
            backgroundWorker1.RunWorkerAsync();
        }

        private void toolStripButton_CancelFind_Click(object sender, EventArgs e)
        {
            // The UI goes back to idle at once. The worker stops at its next per-QuaraTix check,
            // and its completion handler then rebuilds the tree with whatever was found so far.
            TurnFindServersUIOn(false);
            TurnProgressUIOn(false);

            backgroundWorker1.CancelAsync();
        }

        /// <summary>
        /// CancelAsync only raises CancellationPending, which the worker checks before each
        /// QuaraTix. m_bCancel stops the loops that run on the UI thread.
        /// </summary>
        private void toolStripButton_CancelVerify_Click(object sender, EventArgs e)
        {
            TurnVerifyQuaraTixsUIOn(false);
            TurnProgressUIOn(false);

            backgroundWorker2.CancelAsync();
            m_bCancel = true;
        }

        private void toolStripButton_CancelVerifyAll_Click(object sender, EventArgs e)
        {
            // Cancels worker 3 and also sets the stop flag, because the same cancel-all button is
            // shown during the catalog check, which runs on the UI thread.
            TurnVerifyAllQuaraTixsUIOn(false);
            TurnProgressUIOn(false);

            backgroundWorker3.CancelAsync();
            m_bCancel = true;
        }

        private void toolStripButton_VerifyAllServers_Click(object sender, EventArgs e)
        {
            TurnVerifyAllQuaraTixsUIOn(true);
            TurnProgressUIOn(true);

            // Server ids are read from the node tags here, on the UI thread, and passed to the
            // worker as an int[]. Disabled servers are included, and the worker skips them.
            List<int> ListIds = new List<int>();
            foreach (TreeNode tn in treeView_Servers.Nodes)
            {
                ListIds.Add(Convert.ToInt32(tn.Tag));
            }

            backgroundWorker3.RunWorkerAsync(ListIds.ToArray());
        }

        private void toolStripButton_ClearAllServers_Click(object sender, EventArgs e)
        {
            // Only Yes goes ahead. Afterwards the tree is rebuilt from the store and every row is
            // reset to Unknown, so nothing on screen still shows results from before the clear.
            if (MessageBox.Show("Are you sure you want to clear all server data?",
                                "Confirm",
                                MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                ssServerStatus.DeleteLinkRecord();

                Fill_TreeView_Servers();
                Reset_ListView_QuaraTixs();
            }
        }

        private void toolStripMenuItem_VerifyQuaraTixs_Click(object sender, EventArgs e)
        {
            // Uses the selected tree node's tag as the server id. The address is read from the
            // store, because the node text can carry a disabled suffix.
            int iServers_Id = Convert.ToInt32(treeView_Servers.SelectedNode.Tag);
            string strServerAddress;

            if (ssServerStatus.GetServerAddress(iServers_Id, out strServerAddress))
            {
                // A run starts only when the address lookup succeeds. The id and address go to
                // worker 2 as a BackgroundArgument.
                TurnVerifyQuaraTixsUIOn(true);
                TurnProgressUIOn(true);

                BackgroundArgument baArg = new BackgroundArgument(iServers_Id, strServerAddress);
                backgroundWorker2.RunWorkerAsync(baArg);
            }
        }

        private void toolStripMenuItem_ClearQuaraTixs_Click(object sender, EventArgs e)
        {
            int iServers_Id = Convert.ToInt32(treeView_Servers.SelectedNode.Tag);
            string strServerAddress;

            // An empty address is treated like a failed lookup, so no prompt appears. Of the three
            // buttons, only Yes clears the data.
            if (ssServerStatus.GetServerAddress(iServers_Id, out strServerAddress) && !string.IsNullOrEmpty(strServerAddress))
            {
                if (MessageBox.Show(string.Format("Are you sure you want to clear all QuaraTix data for server: [{0:s}]?", strServerAddress),
                                    "Confirm",
                                    MessageBoxButtons.YesNoCancel) == DialogResult.Yes)
                {
                    // Clears this server's results so the next verification checks every QuaraTix
                    // again.
                    ssServerStatus.DeleteLinkRecord(iServers_Id);
                    Reset_ListView_QuaraTixs();

                    // The node icon goes back to None so it matches the server's now empty
                    // results.
                    treeView_Servers.SelectedNode.StateImageIndex = constServerState_None;
                }
            }
        }

        private void toolStripMenuItem_AddServer_Click(object sender, EventArgs e)
        {
            // The picker starts in the user's documents folder and accepts exactly one existing
            // .log file, which ParseLogFileForServers scans for server addresses.
            openFileDialog1.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            openFileDialog1.Filter = "LOG files (*.log)|*.log";
            openFileDialog1.FileName = "";
            openFileDialog1.CheckFileExists = true;
            openFileDialog1.Multiselect = false;

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                ParseLogFileForServers(openFileDialog1.FileName);
            }
        }

        private void toolStripMenuItem_EnableServer_Click(object sender, EventArgs e)
        {
            int iServers_Id = Convert.ToInt32(treeView_Servers.SelectedNode.Tag);
            string strServerAddress;

            if (ssServerStatus.GetServerAddress(iServers_Id, out strServerAddress))
            {
                // The store is updated first and then read back. The node text loses its suffix
                // only when the stored flag really reads as enabled.
                ssServerStatus.UpdateServersRecord(strServerAddress, false);
                bool bDisabled;
                if (ssServerStatus.GetServers_Disabled(iServers_Id, out bDisabled))
                {
                    if (!bDisabled)
                    {
                        treeView_Servers.SelectedNode.Text = strServerAddress;
                    }
                }
            }
        }

        private void toolStripMenuItem_DisableServer_Click(object sender, EventArgs e)
        {
            int iServers_Id = Convert.ToInt32(treeView_Servers.SelectedNode.Tag);
            string strServerAddress;

            if (ssServerStatus.GetServerAddress(iServers_Id, out strServerAddress))
            {
                // Follows the same pattern as enabling. The suffix is added only when the store
                // reads the server back as disabled.
                ssServerStatus.UpdateServersRecord(strServerAddress, true);
                bool bDisabled;
                if (ssServerStatus.GetServers_Disabled(iServers_Id, out bDisabled))
                {
                    if (bDisabled)
                    {
                        treeView_Servers.SelectedNode.Text = strServerAddress + " (disabled)";
                    }
                }
            }
        }

        private void toolStripMenuItem_RemoveServer_Click(object sender, EventArgs e)
        {
            int iServers_Id = Convert.ToInt32(treeView_Servers.SelectedNode.Tag);
            string strServerAddress;

            if (ssServerStatus.GetServerAddress(iServers_Id, out strServerAddress) && !string.IsNullOrEmpty(strServerAddress))
            {
                if (MessageBox.Show(string.Format("Are you sure you want to delete server: [{0:s}]?", strServerAddress),
                                    "Confirm",
                                    MessageBoxButtons.YesNoCancel) == DialogResult.Yes)
                {
                    // Link records are deleted before the server row. The tree is then rebuilt
                    // from the store and the list reset, since the removed server may have been
                    // the one on display.
                    ssServerStatus.DeleteLinkRecord(iServers_Id);
                    ssServerStatus.DeleteServersRecord(strServerAddress);

                    Fill_TreeView_Servers();
                    Reset_ListView_QuaraTixs();
                }
            }
        }

        private void treeView_Servers_AfterSelect(object sender, TreeViewEventArgs e)
        {
        }

        private void toolStripMenuItem_ShowQuaraTixStatus_Click(object sender, EventArgs e)
        {
            // The whole form is disabled while the list is filled and is re-enabled in finally,
            // even if the fill throws.
            this.Enabled = false;

            try
            {
                int iServers_Id = Convert.ToInt32(treeView_Servers.SelectedNode.Tag);
                string strServerAddress;

                if (ssServerStatus.GetServerAddress(iServers_Id, out strServerAddress))
                {
                    // Fill_ListView_QuaraTixs returns the number of rows with a stored result, and
                    // that count picks the node's None, Some or Full icon.
                    int iVerifiedQuaraTixs = Fill_ListView_QuaraTixs(strServerAddress, iServers_Id);
                    SetServerState(treeView_Servers.SelectedNode, iVerifiedQuaraTixs);

                    toolStripLabel_QuaraTixs.Text = string.Format("QuaraTixs for [{0:s}]", strServerAddress);
                }
            }
            finally
            {
                this.Enabled = true;
            }
        }

        private void toolStripButton_ScanInBackground_Click(object sender, EventArgs e)
        {
            // The button hides itself, so the background scan can be started only once per form.
            toolStripButton_ScanInBackground.Visible = false;
            StartBackgroundScan();
        }

        private void toolStripMenuItem_ViewStyle_Click(object sender, EventArgs e)
        {
            // All five view items share this handler. It unchecks them all, checks the one that
            // was clicked and maps it to the matching ListView view.
            toolStripMenuItem_ViewStyle_Details.Checked = false;
            toolStripMenuItem_ViewStyle_List.Checked = false;
            toolStripMenuItem_ViewStyle_SmallIcons.Checked = false;
            toolStripMenuItem_ViewStyle_LargeIcons.Checked = false;
            toolStripMenuItem_ViewStyle_Tiles.Checked = false;
            ((ToolStripMenuItem)sender).Checked = true;

            if (sender == toolStripMenuItem_ViewStyle_Details)
            {
                listView_QuaraTixs.View = View.Details;
            }
            else if (sender == toolStripMenuItem_ViewStyle_List)
            {
                listView_QuaraTixs.View = View.List;
            }
            else if (sender == toolStripMenuItem_ViewStyle_SmallIcons)
            {
                listView_QuaraTixs.View = View.SmallIcon;
            }
            else if (sender == toolStripMenuItem_ViewStyle_LargeIcons)
            {
                listView_QuaraTixs.View = View.LargeIcon;
            }
            else if (sender == toolStripMenuItem_ViewStyle_Tiles)
            {
                listView_QuaraTixs.View = View.Tile;
            }
        }

        private void toolStripMenuItem_VerifyQuaraTix_Click(object sender, EventArgs e)
        {
            string strFunction = "toolStripMenuItem_VerifyInAllServers_Click()";

            // Runs on the UI thread with the cancel button shown. m_bCancel is cleared first, so a
            // cancel left over from an earlier run does not stop this one at once.
            TurnVerifyQuaraTixsUIOn(true);
            TurnProgressUIOn(true);
            m_bCancel = false;

            try
            {
                int iProcessed = 0;
                int iServerId = Convert.ToInt32(treeView_Servers.SelectedNode.Tag);
                string strServerAddress;

                if (ssServerStatus.GetServerAddress(iServerId, out strServerAddress))
                {
                    // constQuaraTixItem has the value 1 and is used here as the server count, so
                    // the progress total is just the number of selected items.
                    ProcessSelectedQuaraTixsForThisServer(constQuaraTixItem, strServerAddress, iServerId, ref iProcessed);
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }

            // The UI returns to idle after the loop, whether the loop finished, was cancelled or
            // threw.
            TurnProgressUIOn(false);
            TurnVerifyQuaraTixsUIOn(false);
        }

        private void toolStripMenuItem_ViewCvaFile_Click(object sender, EventArgs e)
        {
            string strFunction = "toolStripMenuItem_ViewCvaFile_Click()";
            // Downloads the CVA file of each selected row from the selected server, one file at a
            // time on the UI thread, pumping messages between files.
            TurnProgressUIOn(true);

            try
            {
                int iProcessed = 0;
                int iServerId = Convert.ToInt32(treeView_Servers.SelectedNode.Tag);
                string strServerAddress;

                if (ssServerStatus.GetServerAddress(iServerId, out strServerAddress))
                {
                    foreach (ListViewItem lvi in listView_QuaraTixs.SelectedItems)
                    {
                        Application.DoEvents();
                        this.Update();

                        // Removes the two-character prefix added in Initialize_ListView_QuaraTixs
                        // to get back the catalog number. For example, sp12345 gives 12345.
                        string strQuaraTix = lvi.Text.Substring(2);
                        string strUrl = m_ccCatalogClass.GetQuaraTixCvaFileUrlFromId(strQuaraTix);

                        string strCvaStatus = lvi.SubItems[2].Text;
                        QuaraTixStatus spsQuaraTixStatus = new QuaraTixStatus();

                        // When the CVA column shows the fail-safe status, the fail-safe form of
                        // the URL is fetched instead of the normal one.
                        if (strCvaStatus == spsQuaraTixStatus.GetStatusString(QuaraTixStatus.Status.FailSafe))
                        {
                            strUrl = m_ccCatalogClass.CalculateFailSafeFilename(strUrl, true);
                        }

                        m_fvcFileVerificationClass.DownloadThisFile(strUrl, strServerAddress, false, true);
                        // Percentage of the selected rows done so far. For example, the 3rd of 4
                        // rows gives 75.
                        toolStripProgressBar1.Value = (int)((((double)++iProcessed) / ((double)listView_QuaraTixs.SelectedItems.Count)) * 100);
                        toolStripStatusLabel_QuaraTix.Text = string.Format("Downloading CVA: [{0:s}] [{1:d}/{2:d}]... Please Wait...", strQuaraTix, iProcessed, listView_QuaraTixs.SelectedItems.Count);
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }

            TurnProgressUIOn(false);
        }

        private void toolStripMenuItem_ViewReleaseNotes_Click(object sender, EventArgs e)
        {
            string strFunction = "toolStripMenuItem_ViewReleaseNotes_Click()";
            // Follows the CVA download flow but reads the notes column, subitem 3, to choose
            // between the normal and the fail-safe URL.
            TurnProgressUIOn(true);

            try
            {
                int iProcessed = 0;
                int iServerId = Convert.ToInt32(treeView_Servers.SelectedNode.Tag);
                string strServerAddress;

                if (ssServerStatus.GetServerAddress(iServerId, out strServerAddress))
                {
                    foreach (ListViewItem lvi in listView_QuaraTixs.SelectedItems)
                    {
                        Application.DoEvents();
                        this.Update();

                        string strQuaraTix = lvi.Text.Substring(2);
                        string strUrl = m_ccCatalogClass.GetQuaraTixReleaseNotesUrlFromId(strQuaraTix);

                        string strReleaseNotesStatus = lvi.SubItems[3].Text;
                        QuaraTixStatus spsQuaraTixStatus = new QuaraTixStatus();

                        if (strReleaseNotesStatus == spsQuaraTixStatus.GetStatusString(QuaraTixStatus.Status.FailSafe))
                        {
                            strUrl = m_ccCatalogClass.CalculateFailSafeFilename(strUrl, true);
                        }

                        m_fvcFileVerificationClass.DownloadThisFile(strUrl, strServerAddress, false, true);
                        toolStripProgressBar1.Value = (int)((((double)++iProcessed) / ((double) listView_QuaraTixs.SelectedItems.Count)) * 100);
                        toolStripStatusLabel_QuaraTix.Text = string.Format("Downloading Notes: [{0:s}] [{1:d}/{2:d}]... Please Wait...", strQuaraTix, iProcessed, listView_QuaraTixs.SelectedItems.Count);
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }

            TurnProgressUIOn(false);
        }

        private void toolStripMenuItem_DownloadQuaraTix_Click(object sender, EventArgs e)
        {
            string strFunction = "toolStripMenuItem_DownloadQuaraTix_Click()";
            // Follows the same download flow for the QuaraTix file itself, with subitem 1 deciding
            // which URL is used.
            TurnProgressUIOn(true);

            try
            {
                int iProcessed = 0;
                int iServerId = Convert.ToInt32(treeView_Servers.SelectedNode.Tag);
                string strServerAddress;

                if (ssServerStatus.GetServerAddress(iServerId, out strServerAddress))
                {
                    foreach (ListViewItem lvi in listView_QuaraTixs.SelectedItems)
                    {
                        Application.DoEvents();
                        this.Update();

                        string strQuaraTix = lvi.Text.Substring(2);
                        int iListViewIndex = Convert.ToInt32(lvi.Tag);
                        string strUrl = m_ccCatalogClass.GetQuaraTixUrlFromId(strQuaraTix);

                        string strQuaraTixStatus = lvi.SubItems[1].Text;
                        QuaraTixStatus spsQuaraTixStatus = new QuaraTixStatus();

                        // The status column for the file being fetched decides between the normal
                        // and the fail-safe name. This is subitem 1 for the QuaraTix, 2 for the CVA
                        // and 3 for the notes.
                        if (strQuaraTixStatus == spsQuaraTixStatus.GetStatusString(QuaraTixStatus.Status.FailSafe))
                        {
                            strUrl = m_ccCatalogClass.CalculateFailSafeFilename(strUrl, true);
                        }

                        m_fvcFileVerificationClass.DownloadThisFile(strUrl, strServerAddress, false, true);
                        toolStripProgressBar1.Value = (int)((((double)++iProcessed) / ((double)listView_QuaraTixs.SelectedItems.Count)) * 100);
                        toolStripStatusLabel_QuaraTix.Text = string.Format("Downloading QuaraTix: [{0:s}] [{1:d}/{2:d}]... Please Wait...", strQuaraTix, iProcessed, listView_QuaraTixs.SelectedItems.Count);
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }

            TurnProgressUIOn(false);
        }

        /// <summary>
        /// Gathers up to three URLs per selected item (QuaraTix, CVA file, release notes), one per
        /// line, and shows them through SaveAndDisplayFile. Empty URLs are left out, and nothing is
        /// shown when the result is empty.
        /// </summary>
        private void toolStripMenuItem_GetQuaraTixLocation_Click(object sender, EventArgs e)
        {
            string strFunction = "toolStripMenuItem__GetQuaraTixLocation_Click()";
            TurnProgressUIOn(true);

            try
            {
                int iServerId = Convert.ToInt32(treeView_Servers.SelectedNode.Tag);
                string strServerAddress;

                if (ssServerStatus.GetServerAddress(iServerId, out strServerAddress))
                {
                    // The URLs are collected into one string separated by \n. SaveAndDisplayFile
                    // later turns these into \r\n line ends.
                    string strUrls = "";

                    foreach (ListViewItem lvi in listView_QuaraTixs.SelectedItems)
                    {
                        Application.DoEvents();
                        this.Update();

                        string strQuaraTix = lvi.Text.Substring(2);
                        string strUrl;

                        // Each of the three URLs takes the fail-safe form only when its own status
                        // column shows the fail-safe status.
                        strUrl = m_ccCatalogClass.GetQuaraTixUrlFromId(strQuaraTix);

                        string strQuaraTixStatus = lvi.SubItems[1].Text;
                        QuaraTixStatus spsQuaraTixStatus = new QuaraTixStatus();

                        if (strQuaraTixStatus == spsQuaraTixStatus.GetStatusString(QuaraTixStatus.Status.FailSafe))
                        {
                            strUrl = m_ccCatalogClass.CalculateFailSafeFilename(strUrl, true);
                        }

                        if (!string.IsNullOrEmpty(strUrl))
                        {
                            strUrls += strUrl + "\n";
                        }

                        strUrl = m_ccCatalogClass.GetQuaraTixCvaFileUrlFromId(strQuaraTix);
                        string strCvaStatus = lvi.SubItems[2].Text;

                        if (strCvaStatus == spsQuaraTixStatus.GetStatusString(QuaraTixStatus.Status.FailSafe))
                        {
                            strUrl = m_ccCatalogClass.CalculateFailSafeFilename(strUrl, true);
                        }

                        if (!string.IsNullOrEmpty(strUrl))
                        {
                            strUrls += strUrl + "\n";
                        }

                        strUrl = m_ccCatalogClass.GetQuaraTixReleaseNotesUrlFromId(strQuaraTix);
                        string strReleaseNotesStatus = lvi.SubItems[3].Text;

                        if (strReleaseNotesStatus == spsQuaraTixStatus.GetStatusString(QuaraTixStatus.Status.FailSafe))
                        {
                            strUrl = m_ccCatalogClass.CalculateFailSafeFilename(strUrl, true);
                        }

                        if (!string.IsNullOrEmpty(strUrl))
                        {
                            strUrls += strUrl + "\n";
                        }
                    }

                    if (!string.IsNullOrEmpty(strUrls))
                    {
                        SaveAndDisplayFile("QuaraTixUrls.txt", strUrls);
                    }
                }
            }

            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }

            TurnProgressUIOn(false);
        }

        private void toolStripMenuItem_VerifyAtAllServers_Click(object sender, EventArgs e)
        {
            string strFunction = "toolStripMenuItem_VerifyInAllServers_Click()";

            // Shares the cancel button and the stop flag with the single-server verify of selected
            // rows.
            TurnVerifyQuaraTixsUIOn(true);
            TurnProgressUIOn(true);
            m_bCancel = false;

            try
            {
                int iProcessed = 0;

                // Runs on the UI thread. Cancellation is checked before each server and again
                // before each QuaraTix inside ProcessSelectedQuaraTixsForThisServer. Disabled
                // servers are skipped and logged.
                foreach (TreeNode tn in treeView_Servers.Nodes)
                {
                    if (m_bCancel)
                    {
                        break;
                    }

                    Application.DoEvents();
                    this.Update();

                    int iServerId = Convert.ToInt32(tn.Tag);
                    string strServerAddress;

                    if (ssServerStatus.GetServerAddress(iServerId, out strServerAddress))
                    {
                        bool bDisabled;

                        if (ssServerStatus.GetServers_Disabled(iServerId, out bDisabled))
                        {
                            if (!bDisabled)
                            {
                                // The total passed in is the number of tree nodes, disabled
                                // servers included, while iProcessed keeps running across all
                                // servers.
                                ProcessSelectedQuaraTixsForThisServer(treeView_Servers.Nodes.Count, strServerAddress, iServerId, ref iProcessed);
                            }
                            else
                            {
                                m_logClass.LogWarning(string.Format("Server [{0:d}] is disabled, skipping...", iServerId));
                            }
                        }
                        else
                        {
                            m_logClass.LogError("GetServerAddress()");
                        }
                    }
                    else
                    {
                        m_logClass.LogError("GetServers_Disabled()");
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }

            TurnProgressUIOn(false);
            TurnVerifyQuaraTixsUIOn(false);
        }

        private void toolStripMenuItem_SelectAllLikeThis_Click(object sender, EventArgs e)
        {
            string strFunction = "toolStripMenuItem_VerifyInAllServers_Click()";

            TurnProgressUIOn(true);

            try
            {
                // true selects the rows whose icon matches the first selected row and clears the
                // rest. false does the opposite.
                SelectListViewItems(true);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }

            TurnProgressUIOn(false);
        }

        private void toolStripMenuItem_SelectAllUnlikeThis_Click(object sender, EventArgs e)
        {
            string strFunction = "toolStripMenuItem_SelectAllUnlikeThis_Click()";

            TurnProgressUIOn(true);

            try
            {
                SelectListViewItems(false);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }

            TurnProgressUIOn(false);
        }
        private void toolStripMenuItem_FullReport_Click(object sender, EventArgs e)
        {
            string strFunction = "toolStripMenuItem_FullReport_Click()";
            try
            {
                // The toolbar and both views are disabled while the CSV is written and enabled
                // again afterwards.
                TurnMenuUIOn(false);
                WriteStatusToFile(ReportType.Full);
                TurnMenuUIOn(true);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }
        }

        private void toolStripMenuItem_OnlyFailSafe_Click(object sender, EventArgs e)
        {
            string strFunction = "toolStripMenuItem_OnlyFailSafe_Click()";
            try
            {
                TurnMenuUIOn(false);
                // Keeps the rows in which some enabled server reports the fail-safe code.
                WriteStatusToFile(ReportType.OnlyFailSafe);
                TurnMenuUIOn(true);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }
        }

        private void toolStripMenuItem_OnlyNotExist_Click(object sender, EventArgs e)
        {
            string strFunction = "toolStripMenuItem_OnlyNotExist_Click()";
            try
            {
                TurnMenuUIOn(false);
                // Keeps the rows in which some enabled server reports the not-found code.
                WriteStatusToFile(ReportType.OnlyNotExists);
                TurnMenuUIOn(true);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }
        }

        private void toolStripMenuItem_SummaryReport_Click(object sender, EventArgs e)
        {
            string strFunction = "toolStripMenuItem_SummaryReport_Click()";
            try
            {
                TurnMenuUIOn(false);
                // Keeps the rows in which some enabled server reports a code below Exists.
                WriteStatusToFile(ReportType.AllButExists);
                TurnMenuUIOn(true);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }
        }

        private void toolStripMenuItem_QuaraTixReport_Click(object sender, EventArgs e)
        {
            string strFunction = "toolStripMenuItem_QuaraTixReport_Click()";
            try
            {
                TurnMenuUIOn(false);
                // This type writes a header with one fixed server column. In the detail lines it
                // sets no flags, so a row is written only when it holds an empty cell.
                WriteStatusToFile(ReportType.QuaraTix);
                TurnMenuUIOn(true);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }
        }

        private void toolStripButton_VerifyCatalog_Click(object sender, EventArgs e)
        {
            // Uses the verify-all UI state, but no worker is started. The listings are fetched one
            // server after another on the UI thread.
            TurnVerifyAllQuaraTixsUIOn(true);
            TurnProgressUIOn(true);

            List<string> listDirectoryListings = new List<string>();

            // The fixed catalog root URL. ReplaceRootInUrl swaps its root for each server's
            // address before the listing is fetched.
            string Url       = "ftp://ftp.vendor.example/pub/caps-quaratix";
            foreach (TreeNode tn in treeView_Servers.Nodes)
            {
                m_fvcFileVerificationClass.CalculateGenericServerUrlIfNecessary("ftp://ftp.vendor.example/pub/caps-quaratix");

                int iServers_Id = Convert.ToInt32(tn.Tag);
                string strAddress;

                if (ssServerStatus.GetServerAddress(iServers_Id, out strAddress))
                {
                    string newUrl = m_fvcFileVerificationClass.ReplaceRootInUrl(Url, strAddress);
                    // Each server's listing is added in tree order. A server whose address lookup
                    // fails adds nothing.
                    string strList = m_fvcFileVerificationClass.GetDirectoryList(newUrl);
                    listDirectoryListings.Add(strList);
                }
            }

            StreamWriter swFile = null;
            // The output goes to a fixed name in the temp folder and is deleted first, so each run
            // starts a new file.
            string strFilename = Path.Combine(Path.GetTempPath(), "VerifyCatalog.txt");
        
            if (File.Exists(strFilename))
            {
                File.Delete(strFilename);
            }
            string[] strLists = listDirectoryListings.ToArray();
               
            swFile = File.CreateText(strFilename);
           
            foreach (string strList in strLists)
            {
                // Each listing is split at \n and written line by line, so the file gets the
                // platform's line ends.
                string[] strLines = strList.Split('\n');

                foreach (string strLine in strLines)
                {
                    swFile.WriteLine(strLine);
                }

            }

            swFile.Flush();
            swFile.Close();

            // Passing a file path to Process.Start opens the file in the program associated with
            // .txt files.
            Process.Start(strFilename);

            TurnProgressUIOn(false);
            TurnVerifyAllQuaraTixsUIOn(false);
        }
        #region Private Functions
        /// <summary>
        /// "QuaraTix ID" is added here as the first column, before the three status columns added
        /// later, which puts the statuses at subitems 1 to 3. The form is sized to the primary
        /// screen's working area.
        /// </summary>
        private void InitializeFormControls()
        {
            toolStrip_Main.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip_Servers.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip_QuaraTixs.GripStyle = ToolStripGripStyle.Hidden;

            toolStripLabel_Servers.Text = "Servers";
            toolStripLabel_QuaraTixs.Text = "QuaraTixs";

            toolStripButton_FindServers.Text = "Find More Servers";
            toolStripButton_CancelFind.Text = "Cancel Find";
            // Every cancel button starts hidden. The Turn...UIOn helpers swap each one with the
            // find button while its task runs.
            toolStripButton_CancelFind.Visible = false;

            toolStripButton_CancelVerify.Text = "Cancel Verify";
            toolStripButton_CancelVerify.Visible = false;

            toolStripButton_CancelVerifyAll.Text = "Cancel Verify";
            toolStripButton_CancelVerifyAll.Visible = false;

            toolStripButton_VerifyAllServers.Text = "Verify All Servers";
            toolStripButton_ClearAllServers.Text = "Clear All Servers";
            toolStripButton_ScanInBackground.Text = "Start Background Scan";

            toolStripSplitButton_ViewStyle.Text = "View Style";

            toolStripButton_ShowReport.Text = "Show Report";

            toolStripButton_VerifyCatalog.Text = "Verify Catalog At All Servers";

            toolStrip_Servers.BackColor = Color.FromKnownColor(KnownColor.Highlight);
            toolStrip_QuaraTixs.BackColor = Color.FromKnownColor(KnownColor.Highlight);

            toolStrip_Servers.ForeColor = Color.FromKnownColor(KnownColor.HighlightText);
            toolStrip_QuaraTixs.ForeColor = Color.FromKnownColor(KnownColor.HighlightText);

            treeView_Servers.Dock = DockStyle.Fill;
            // The tree's state images hold the None, Some and Full icons that the
            // constServerState_* values index.
            treeView_Servers.StateImageList = imageList_TreeView;

            listView_QuaraTixs.Dock = DockStyle.Fill;
            // Small icons is the default view, and its menu item is checked to match.
            listView_QuaraTixs.View = View.SmallIcon;
            toolStripMenuItem_ViewStyle_SmallIcons.Checked = true;

            // The list's state images are indexed by the constQuaraTixsStatus_* codes, 0 to 3.
            listView_QuaraTixs.StateImageList = imageList_ListView;
            listView_QuaraTixs.Columns.Add("QuaraTix ID");
            listView_QuaraTixs.ShowItemToolTips = true;

            toolStripStatusLabel_QuaraTix.Text = "";

            toolStripStatusLabel_TimeElapsed.Text = "";

            // Hides the progress bar and clears both labels until a task starts.
            TurnProgressUIOn(false);

            this.Text = "Verify QuaraTixs";

            this.Left = 0;
            this.Top = 0;
            this.Width = Screen.PrimaryScreen.WorkingArea.Width;
            this.Height = Screen.PrimaryScreen.WorkingArea.Height;
        }

        /// <summary>
        /// The order matters: the data set is created before the QuaraTixs table is seeded with the
        /// catalog numbers. Both helper objects then receive the same ServerStatus instance, so
        /// they read and write the same data.
        /// </summary>
        private void InitializeVariables()
        {
            ssServerStatus = new ServerStatus(this, m_strServersFilename, m_logClass);
            ssServerStatus.CreateServerStatusDataSet();
            ssServerStatus.InitializeQuaraTixsTable(m_strQuaraTixNumbers);

            // Both helpers get the same log, catalog, store and download folder.
            // FileVerificationClass also gets the generic server URL.
            m_lsswListServerStatusWorkers = new ListServerStatusWorkers(m_logClass, m_ccCatalogClass, ssServerStatus, m_strDownloadDirectory);
            m_fvcFileVerificationClass = new FileVerificationClass(m_logClass, m_ccCatalogClass, ssServerStatus, m_strDownloadDirectory, m_strGenericServerUrl);
        }

        /// <summary>
        /// Adds one tree node for a server row. The Tag keeps the id as a string, and every reader
        /// converts it back with Convert.ToInt32.
        /// </summary>
        private void AddServerTreeNode(string strAddress, bool bDisabled, string strId)
        {
            string strFunction = "AddServerTreeNode()";
            m_logClass.LogRoutineIn(strFunction);

            try
            {
                // A new node starts with the None icon until results are loaded for it, and its
                // text carries the disabled suffix when the flag is set.
                TreeNode tn = new TreeNode();
                tn.Text = string.Format("{0:s} {1:s}", strAddress, bDisabled ? " (disabled)" : "");
                tn.Tag = strId;
                tn.StateImageIndex = constServerState_None;
                treeView_Servers.Nodes.Add(tn);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }

            m_logClass.LogRoutineOut(strFunction);
        }

        /// <summary>
        /// Rebuilds the tree from the server rows in the store, in the order GetServers returns
        /// them, and reports the total server count when done.
        /// </summary>
        private void Fill_TreeView_Servers()
        {
            string strFunction = "Fill_TreeView_Servers()";
            m_logClass.LogRoutineIn(strFunction);

            TurnProgressUIOn(true);
            // BeginUpdate stops the tree from repainting for each node. EndUpdate, after the
            // catch, repaints once even if a node failed to add.
            treeView_Servers.BeginUpdate();

            try
            {
                treeView_Servers.Nodes.Clear();

                int i = 0;
                // Progress is i out of the number of rows. For example, the 5th of 20 servers
                // gives 25.
                DataRow[] drList = ssServerStatus.GetServers();
                foreach (DataRow dr in drList)
                {
                    Application.DoEvents();
                    this.Update();

                    AddServerTreeNode(dr["Address"].ToString(), Convert.ToBoolean(dr["Disabled"]), dr["Id"].ToString());

                    toolStripProgressBar1.Value = (int)((((double)++i) / ((double)drList.Length)) * 100);
                    toolStripStatusLabel_QuaraTix.Text = string.Format("Filling servers [{0:d}/{1:d}]... Please Wait...", i, drList.Length);
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }

            treeView_Servers.EndUpdate();
            // Closing the progress UI with a message leaves the server count in the status label
            // after the bar is hidden.
            TurnProgressUIOn(false, string.Format("Total servers found: [{0:d}]", ssServerStatus.GetServersCount()));

            m_logClass.LogRoutineOut(strFunction);
        }

        /// <summary>
        /// Builds the list rows from the catalog. Before each QuaraTix is shown, it makes sure the
        /// QuaraTix has a row in the status data, inserting it and reading the id back if the lookup
        /// gives an id below 1. QuaraTixs still without a positive id, or whose lookup fails, get no
        /// list row. Each row's text is "sp" plus the number, its Tag is the row id, and all three
        /// columns start as Unknown.
        /// </summary>
        private void Initialize_ListView_QuaraTixs()
        {
            string strFunction = "Initialize_ListView_QuaraTixs()";
            m_logClass.LogRoutineIn(strFunction);

            TurnProgressUIOn(true);

            listView_QuaraTixs.BeginUpdate();

            try
            {
                int i = 0;
                // These columns follow the "QuaraTix ID" column added in InitializeFormControls, so
                // the status columns are subitems 1 to 3.
                foreach (string strColumnName in listColumnNames)
                {
                    Application.DoEvents();

                    if (!string.IsNullOrEmpty(strColumnName.Trim()))
                    {
                        ColumnHeader ch = new ColumnHeader();
                        ch.Text = strColumnName;
                        listView_QuaraTixs.Columns.Add(ch);
                    }
                }
                

                // Column widths are fitted before any rows are added.
                listView_QuaraTixs.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);

                foreach (string strQuaraTix in m_strQuaraTixNumbers)
                {
                    Application.DoEvents();
                    this.Update();

                    int iQuaraTixs_Id = -1;

                    //
                    //  Perform consistency check
                    //
                    if (ssServerStatus.GetQuaraTixs_Id(strQuaraTix, out iQuaraTixs_Id))
                    {
                        if (iQuaraTixs_Id < 1)
                        {
                            if (ssServerStatus.InsertQuaraTixsRecord(strQuaraTix))
                            {
                                if (!ssServerStatus.GetQuaraTixs_Id(strQuaraTix, out iQuaraTixs_Id))
                                {
                                    m_logClass.LogError("GetQuaraTixs_Id()");
                                }
                            }
                            else
                            {
                                m_logClass.LogError("InsertQuaraTixsRecord()");
                            }
                        }

                        if (iQuaraTixs_Id > 0)
                        {
                            ListViewItem lvi = new ListViewItem(string.Format("sp{0:s}", strQuaraTix));
                            lvi.Tag = iQuaraTixs_Id;
                            lvi.StateImageIndex = constQuaraTixsStatus_Unknown;

                            QuaraTixStatus spsQuaraTixStatus = new QuaraTixStatus();

                            lvi.SubItems.Add(spsQuaraTixStatus.GetStatusString(QuaraTixStatus.Status.Unknown));
                            lvi.SubItems.Add(spsQuaraTixStatus.GetStatusString(QuaraTixStatus.Status.Unknown));
                            lvi.SubItems.Add(spsQuaraTixStatus.GetStatusString(QuaraTixStatus.Status.Unknown));
                            listView_QuaraTixs.Items.Add(lvi);
                        }
                    }

                    // Progress counts every catalog number, including those that got no row.
                    toolStripProgressBar1.Value = (int)((((double)++i) / ((double)m_strQuaraTixNumbers.Length)) * 100);
                    toolStripStatusLabel_QuaraTix.Text = string.Format("Initializing QuaraTixs [{0:d}/{1:d}]... Please Wait...", i, m_strQuaraTixNumbers.Length);
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }

            listView_QuaraTixs.EndUpdate();
            TurnProgressUIOn(false);

            m_logClass.LogRoutineOut(strFunction);
        }

        /// <summary>
        /// Shows one server's stored results on every row and returns how many rows have a result
        /// of 1 or more.
        /// </summary>
        private int Fill_ListView_QuaraTixs(string strServerAddress, int iServers_Id)
        {
            string strFunction = "Display_ListView_QuaraTixs()";
            m_logClass.LogRoutineIn(strFunction);

            TurnProgressUIOn(true);

            listView_QuaraTixs.BeginUpdate();
            DateTime dtStartTime = DateTime.Now;
            int iVerifiedQuaraTixs = 0;

            try
            {
                int i = 0;
                foreach (ListViewItem lvi in listView_QuaraTixs.Items)
                {
                    Application.DoEvents();
                    this.Update();

                    // Each row is reset to Unknown first, so a row with no stored result for this
                    // server does not keep another server's status.
                    SetListViewItemStatus(lvi, constQuaraTixsStatus_Unknown);

                    string strQuaraTix = lvi.Text.Substring(2);
                    int iQuaraTixs_Id = Convert.ToInt32(lvi.Tag);

                    bool bExists;
                    if (ssServerStatus.ExistsLinkRecord(iServers_Id, iQuaraTixs_Id, out bExists))
                    {
                        int iStatus;
                        // Only a stored status of 1 or more counts as verified. The returned count
                        // decides the server icon.
                        if (bExists && ssServerStatus.GetLinkStatus(iServers_Id, iQuaraTixs_Id, out iStatus) && iStatus >= 1)
                        {
                            SetListViewItemStatus(lvi, iStatus);
                            iVerifiedQuaraTixs++;
                        }
                    }
                    else
                    {
                        m_logClass.LogError("ExistsLinkRecord()");
                    }

                    // Percentage of rows done. For example, the 50th of 200 rows gives 25.
                    toolStripProgressBar1.Value = (int)((((double)++i) / ((double)listView_QuaraTixs.Items.Count)) * 100);
                    toolStripStatusLabel_QuaraTix.Text = string.Format("Filling QuaraTixs [{0:d}/{1:d}]... Please Wait...", i, listView_QuaraTixs.Items.Count);
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }

            listView_QuaraTixs.EndUpdate();

            TurnProgressUIOn(false);
            m_logClass.LogRoutineOut(strFunction);

            return iVerifiedQuaraTixs;
        }

        /// <summary>
        /// Projects the remaining time by assuming that the rest of the items take as long on
        /// average as those done so far.
        /// </summary>
        private TimeSpan EstimateTimeLeft(TimeSpan tsElapsedTime, int iCurrent, int iTotal)
        {
            string strFunction = "EstimateTimeLeft()";
            // MinValue is returned if the calculation throws.
            TimeSpan tsTimeLeft = TimeSpan.MinValue;

            try
            {
                // Elapsed time in whole seconds. Milliseconds are dropped.
                int iElapsedSeconds = tsElapsedTime.Days * 24 * 60 * 60 +
                                        tsElapsedTime.Hours * 60 * 60 +
                                        tsElapsedTime.Minutes * 60 +
                                        tsElapsedTime.Seconds;

                int iSecondsTotal;
                if (iCurrent > 0)
                {
                    // Projects the total run time by scaling the elapsed time by total over
                    // current. For example, 60 s for 20 of 100 items gives 300 s.
                    iSecondsTotal = (int)((iElapsedSeconds) * ((iTotal * 1.0) / iCurrent));
                }
                else
                {
                    // With nothing done yet, the projection is 0, so the result is the elapsed
                    // time negated.
                    iSecondsTotal = 0;
                }


                // The projected seconds are split into days, hours, minutes and seconds. For
                // example, 300 s gives 0, 0, 5 and 0.
                int iDays = (iSecondsTotal / 86400);
                iSecondsTotal = iSecondsTotal % 86400;
                int iHours = iSecondsTotal / 3600;
                iSecondsTotal = iSecondsTotal % 3600;
                int iMinutes = iSecondsTotal / 60;
                int iSeconds = iSecondsTotal % 60;

                // The time left is the projected total minus the elapsed time. In the example, 5
                // minutes minus 60 s and the dropped milliseconds gives just under 4 minutes.
                tsTimeLeft = new TimeSpan(iDays, iHours, iMinutes, iSeconds) - tsElapsedTime;
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }

            return tsTimeLeft;
        }

        /// <summary>
        /// Puts every row back to Unknown without reading the store. Fill_ListView_QuaraTixs is
        /// what reloads a server's results.
        /// </summary>
        private void Reset_ListView_QuaraTixs()
        {
            string strFunction = "Reset_ListView_QuaraTixs()";
            m_logClass.LogRoutineIn(strFunction);

            TurnProgressUIOn(true);

            listView_QuaraTixs.BeginUpdate();

            try
            {
                int i = 0;
                foreach (ListViewItem lvi in listView_QuaraTixs.Items)
                {
                    Application.DoEvents();
                    this.Update();

                    SetListViewItemStatus(lvi, constQuaraTixsStatus_Unknown);

                    toolStripProgressBar1.Value = (int)((((double)++i) / ((double)listView_QuaraTixs.Items.Count)) * 100);
                    toolStripStatusLabel_QuaraTix.Text = string.Format("Resetting QuaraTixs [{0:d}/{1:d}]... Please Wait...", i, listView_QuaraTixs.Items.Count);
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }

            listView_QuaraTixs.EndUpdate();

            TurnProgressUIOn(false);
            m_logClass.LogRoutineOut(strFunction);
        }

        private void SetServerState(string strAddress, int iQuaraTixsVerified)
        {
            string strFunction = "SetServerState()";
            try
            {
                // Finds the node whose stored address equals the given one and sets its icon. Only
                // the first match changes, and an address with no node changes nothing.
                foreach (TreeNode tn in treeView_Servers.Nodes)
                {
                    int iServers_Id = Convert.ToInt32(tn.Tag);
                    string strTestAddress;
                    if (ssServerStatus.GetServerAddress(iServers_Id, out strTestAddress) && strAddress == strTestAddress)
                    {
                        SetServerState(tn, iQuaraTixsVerified);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }
        }

        /// <summary>
        /// Sets a server node's icon from a verified count. A count equal to the number of catalog
        /// QuaraTixs gives Full, any other positive count gives Some, and 0 gives None. These
        /// constants index imageList_TreeView.
        /// </summary>
        private void SetServerState(TreeNode Node, int iQuaraTixsVerified)
        {
            string strFunction = "SetServerState()";

            try
            {
                if (Node != null)
                {
                    if (iQuaraTixsVerified == m_strQuaraTixNumbers.Length)
                    {
                        Node.StateImageIndex = constServerState_Full;
                    }
                    else if (iQuaraTixsVerified > 0)
                    {
                        Node.StateImageIndex = constServerState_Some;
                    }
                    else
                    {
                        Node.StateImageIndex = constServerState_None;
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }
        }

        /// <summary>
        /// Changes the selection by comparing icons. For example, with a row with icon 2 selected
        /// first, like-this selects every row with icon 2 and clears all others.
        /// </summary>
        private void SelectListViewItems(bool bLikeThis)
        {
            string strFunction = "SelectListViewItems()";
            listView_QuaraTixs.BeginUpdate();

            try
            {
                int i = 0;
                // The reference icon comes from the first selected row. The loop then sets the
                // selection of every row against it.
                int iSelectedOne = listView_QuaraTixs.SelectedItems[0].StateImageIndex;
                foreach (ListViewItem lvi in listView_QuaraTixs.Items)
                {
                    Application.DoEvents();
                    this.Update();

                    if (lvi.StateImageIndex == iSelectedOne)
                    {
                        lvi.Selected = bLikeThis ? true : false;
                    }
                    else
                    {
                        lvi.Selected = bLikeThis ? false : true;
                    }

                    toolStripProgressBar1.Value = (int)((((double)++i) / ((double)listView_QuaraTixs.Items.Count)) * 100);
                    toolStripStatusLabel_QuaraTix.Text = string.Format("[{0:d}/{1:d}]... Please Wait...", i, listView_QuaraTixs.Items.Count);
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }

            listView_QuaraTixs.EndUpdate();

        }

        /// <summary>
        /// Shows a status on one row. Fill and Reset call it for every row, and
        /// ProcessSelectedQuaraTixsForThisServer calls it for each row it verifies.
        /// </summary>
        private void SetListViewItemStatus(ListViewItem lvi, int iStatus)
        {
            string strFunction = "SetListViewItemStatus()";

            try
            {
                QuaraTixStatus spsQuaraTixStatus = new QuaraTixStatus();

                // Code 0 means no stored result, so the icon and all three columns go to Unknown
                // and the tooltip is left as it was. Any other value is a packed status.
                if (iStatus == constQuaraTixsStatus_Unknown)
                {
                    lvi.StateImageIndex = iStatus;
                    // Subitems 1, 2 and 3 are the QuaraTix, CVA and notes columns, in the order of
                    // listColumnNames. Subitem 0 is the item text. Every handler that reads
                    // lvi.SubItems[n] depends on this order.
                    lvi.SubItems[1].Text = spsQuaraTixStatus.GetStatusString(QuaraTixStatus.Status.Unknown);
                    lvi.SubItems[2].Text = spsQuaraTixStatus.GetStatusString(QuaraTixStatus.Status.Unknown);
                    lvi.SubItems[3].Text = spsQuaraTixStatus.GetStatusString(QuaraTixStatus.Status.Unknown);
                }
                else
                {
                    int iQuaraTixStatus, iCvaStatus, iReleaseStatus;
                    ExtractStatusCodes(iStatus, out iQuaraTixStatus, out iCvaStatus, out iReleaseStatus);
                    // The row icon is the lowest of the three codes, so the row shows its worst
                    // file. The code is used directly as the index into the list's state image
                    // list. For example, 0x0332 shows icon 2 even though the QuaraTix and CVA codes
                    // are 3.
                    int iImage = iQuaraTixStatus;

                    if (iCvaStatus < iImage)
                    {
                        iImage = iCvaStatus;
                    }

                    if (iReleaseStatus < iImage)
                    {
                        iImage = iReleaseStatus;
                    }

                    lvi.StateImageIndex = iImage;
                    lvi.SubItems[1].Text = spsQuaraTixStatus.GetStatusString(iQuaraTixStatus);
                    lvi.SubItems[2].Text = spsQuaraTixStatus.GetStatusString(iCvaStatus);
                    lvi.SubItems[3].Text = spsQuaraTixStatus.GetStatusString(iReleaseStatus);

                    // One letter per file kind, used only in the tooltip.
                    string strQuaraTixStatus = spsQuaraTixStatus.GetStatusLetter(iQuaraTixStatus);
                    string strCvaStatus = spsQuaraTixStatus.GetStatusLetter(iCvaStatus);
                    string strReleaseStatus = spsQuaraTixStatus.GetStatusLetter(iReleaseStatus);

                    // The tooltip shows the raw packed value in hex, followed by one status letter
                    // per file kind in QuaraTix, CVA, notes order.
                    lvi.ToolTipText = string.Format("{0:x} - {1:s}{2:s}{3:s}", iStatus, strQuaraTixStatus, strCvaStatus, strReleaseStatus);
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }
        }

        /// <summary>
        /// Unpacks a stored link status. The status holds one four-bit code per file kind: bits
        /// 8-11 for the QuaraTix, bits 4-7 for the CVA file and bits 0-3 for the release notes. Each
        /// code is one of the constQuaraTixsStatus_* values. For example, 0x0321 gives QuaraTix 3,
        /// CVA 2 and notes 1. Bits above 11 are ignored.
        /// </summary>
        private void ExtractStatusCodes(int iStatus, out int iQuaraTixStatus, out int iCvaStatus, out int iReleaseStatus)
        {
            string strFunction = "ExtractStatusCodes()";
            iQuaraTixStatus = -1;
            iCvaStatus = -1;
            iReleaseStatus = -1;
            try
            {
                iQuaraTixStatus  = (iStatus & 0x0F00) >> 8;
                iCvaStatus      = (iStatus & 0x00F0) >> 4;
                iReleaseStatus  = (iStatus & 0x000F);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }
        }

        private void StartBackgroundScan()
        {
            // Hands each tree node's server, looked up by id, to the worker list together with the
            // full list of catalog numbers.
            foreach (TreeNode tn in treeView_Servers.Nodes)
            {
                // The address is read from the stored server row, because the node text may carry
                // a suffix.
                int iServer_Id = Convert.ToInt32(tn.Tag);
                string strServerAddress;

                if (ssServerStatus.GetServerAddress(iServer_Id, out strServerAddress))
                {
                    m_lsswListServerStatusWorkers.AddWorker(iServer_Id, strServerAddress, m_strQuaraTixNumbers);
                }
            }
        }

        /// <summary>
        /// Verifies the selected list items against one server and shows each result on its row.
        /// The counter iProcessed is passed by ref so that a caller looping over several servers
        /// keeps one running count. The progress total is the number of selected items times
        /// iServerCount. For example, with 5 items and 4 servers there are 20 steps, and the 3rd
        /// item on the 2nd server shows 8/20, which is 40%.
        /// </summary>
        private void ProcessSelectedQuaraTixsForThisServer(int iServerCount, string strServerAddress, int iServers_Id, ref int iProcessed)
        {
            string strFunction = "ProcessSelectedQuaraTixsForThisServer()";

            try
            {
                // Loops over the selected rows only. The stop flag is checked before each row, so
                // a cancel click handled through DoEvents ends the run at the next row.
                foreach (ListViewItem lvi in listView_QuaraTixs.SelectedItems)
                {
                    if (m_bCancel)
                    {
                        break;
                    }

                    Application.DoEvents();
                    this.Update();

                    string strQuaraTix = lvi.Text.Substring(2);
                    int iQuaraTixs_Id = Convert.ToInt32(lvi.Tag);
                    int iStatus;

                    // VerifyThisQuaraTix gives back the packed status for this server and row id
                    // through iStatus.
                    m_fvcFileVerificationClass.VerifyThisQuaraTix(strServerAddress, iServers_Id, strQuaraTix, iQuaraTixs_Id, out iStatus);

                    // The row is redrawn only when the server being checked is the one selected in
                    // the tree, because the list shows that server's results.
                    if (iServers_Id == Convert.ToInt32(treeView_Servers.SelectedNode.Tag))
                    {
                        SetListViewItemStatus(lvi, iStatus);
                    }

                    toolStripProgressBar1.Value = (int)((((double)++iProcessed) / ((double)(listView_QuaraTixs.SelectedItems.Count * iServerCount))) * 100);
                    toolStripStatusLabel_QuaraTix.Text = string.Format("Verifying Server: [{0:s}] QuaraTix: [{1:s}] [{2:d}/{3:d}]... Please Wait...", strServerAddress, strQuaraTix, iProcessed, listView_QuaraTixs.SelectedItems.Count * iServerCount);
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }
        }

        /// <summary>
        /// Adds servers named in a log file chosen by the user, inserting each new address into the
        /// store and adding a node for it.
        /// </summary>
        private void ParseLogFileForServers(string strFilename)
        {
            string strFunction = "ParseLogFileForServers()";

            StreamReader srFile = null;
            try
            {
                // Reads the file line by line. A line is used only when it contains ipstatus: and
                // then primary - or secondary -, matched without regard to case.
                srFile = new StreamReader(strFilename);
                string strLine;
                while ((strLine = srFile.ReadLine()) != null)
                {
                    int iOffset = -1;

                    if (strLine.ToLower().IndexOf("ipstatus:") >= 0)
                    {
                        if (strLine.ToLower().IndexOf("primary -") >= 0)
                        {
                            // The address starts right after the marker. "primary -" is 9
                            // characters long and "secondary -" is 11, so the offset is the
                            // marker's index plus its length, and the rest of the line is trimmed.
                            iOffset = strLine.ToLower().IndexOf("primary -") + 9;
                        }
                        else if (strLine.ToLower().IndexOf("secondary -") >= 0)
                        {
                            iOffset = strLine.ToLower().IndexOf("secondary -") + 11;
                        }
                    }

                    if (iOffset >= 0)
                    {
                        string strAddress = strLine.Substring(iOffset);
                        strAddress = strAddress.Trim();

                        int iServers_Id;
                        // Only a non-empty address whose lookup succeeds with an id below 0 is
                        // inserted. The id is then read back and used as the new node's tag.
                        if (!string.IsNullOrEmpty(strAddress) && ssServerStatus.GetServers_Id(strAddress, out iServers_Id) && iServers_Id < 0)
                        {
                            if (ssServerStatus.InsertServersRecord(strAddress, false))
                            {
                                if (ssServerStatus.GetServers_Id(strAddress, out iServers_Id))
                                {
                                    AddServerTreeNode(strAddress, false, iServers_Id.ToString());
                                    m_logClass.LogStatus(string.Format("Adding Server Address [{0:s}] to Server database", strAddress));
                                }
                            }
                            else
                            {
                                m_logClass.LogError(string.Format("ServerStatus.InsertServersRecord() - Data: [{0:s}]", strAddress));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }

            // The reader is closed after the catch, so it is closed whether the loop finished or
            // threw.
            if (srFile != null) 
            {
                srFile.Close();
            }
        }

        /// <summary>
        /// Writes text to a temp file and opens that file in Notepad.
        /// </summary>
        private void SaveAndDisplayFile(string strFilename, string strContents)
        {
            string strFunction = "SaveAndDisplayFile()";
            StreamWriter swFile = null;
            string strReplaced = "";
            
            m_logClass.LogRoutineIn(strFunction);
            try
            {
                // The file always goes to the temp folder under the given name and replaces any
                // earlier file with that name.
                string strTempFilename = Path.Combine(Path.GetTempPath(), strFilename);
                if (File.Exists(strTempFilename))
                {
                    File.Delete(strTempFilename);
                }

                swFile = File.CreateText(strTempFilename);

                // Bare \n line ends become \r\n, but only when the text has no \r at all. For
                // example, a\nb\n becomes a\r\nb\r\n, while text that already contains \r is
                // written unchanged.
                if (strContents.IndexOf('\r') < 0 && strContents.IndexOf('\n') >= 0)
                {
                    strReplaced = strContents.Replace("\n", "\r\n");
                }
                else
                {
                    strReplaced = strContents;
                }

                // WriteLine adds one more line end after the contents.
                swFile.WriteLine(strReplaced);
                swFile.Flush();
                swFile.Close();

                // The file is closed before Notepad opens it, so Notepad sees the full contents.
                Process.Start("notepad.exe", strTempFilename);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));

                // On failure, the writer is flushed and closed here if it was opened.
                if (swFile != null)
                {
                    swFile.Flush();
                    swFile.Close();
                }
            }

            m_logClass.LogRoutineOut(strFunction);
        }

        /// <summary>
        /// Builds a CSV report of the stored results for every catalog row and every enabled
        /// server, then opens it.
        /// </summary>
        private void WriteStatusToFile(ReportType rtType)
        {
            string strFunction = "WriteStatusToFile()";
            StreamWriter swFile = null;

            // The wait cursor stays on for the whole write and is turned off after the catch, even
            // when the write fails.
            this.UseWaitCursor = true;

            try
            {
                // The report always goes to the same CSV name in the temp folder and replaces the
                // previous one.
                string strTempFilename = Path.Combine(Path.GetTempPath(), "QuaraTixStatus.csv");
                if (File.Exists(strTempFilename))
                {
                    File.Delete(strTempFilename);
                }

                swFile = File.CreateText(strTempFilename);

                // The header comes first, then the detail rows.
                WriteHeaderToFile(swFile, rtType);

                WriteDetailLinesToFile(swFile, rtType);

                swFile.Flush();
                swFile.Close();

                // Opens the CSV in the program associated with .csv files.
                Process.Start(strTempFilename);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }

            this.UseWaitCursor = false;
        }

        /// <summary>
        /// Writes the CSV header: "QuaraTix Num", then an empty column for the file kind, then one
        /// column per enabled server. The server columns come in the order GetServers() returns,
        /// and WriteDetailLinesToFile relies on that same order.
        /// </summary>
        private void WriteHeaderToFile(StreamWriter swFile, ReportType rtType)
        {
            string strFunction = "WriteHeaderToFile()";

            try
            {
                string strLine = "";

                // The QuaraTix report type has a header with a single fixed server column. It does
                // not walk the server list.
                if (rtType == ReportType.QuaraTix)
                {
                    strLine = "QuaraTix Num,, ftp.vendor.example,";
                }
                else
                {
                    // Two leading cells, for the number and the file-kind label, then one address
                    // cell per enabled server, each followed by a comma. For example, two enabled
                    // servers a and b give QuaraTix Num,,a,b,.
                    strLine = "QuaraTix Num,,";
                    foreach (DataRow dr in ssServerStatus.GetServers())
                    {
                        Application.DoEvents();
                        this.Update();

                        if (!Convert.ToBoolean(dr["Disabled"]))
                        {
                            string strAddress = dr["Address"].ToString();
                            strLine += string.Format("{0},", strAddress);
                        }
                    }
                }

                swFile.WriteLine(strLine);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }
        }

        /// <summary>
        /// Writes three CSV rows per catalog QuaraTix: one for the QuaraTix, one for the CVA and one
        /// for the release notes. Each enabled server adds one cell to every row. The cell is the
        /// status text when a link record exists and is left empty when the server has none. The
        /// cell order must match the server columns that WriteHeaderToFile wrote, which is why both
        /// walk GetServers() and skip disabled rows in the same way.
        /// </summary>
        private void WriteDetailLinesToFile(StreamWriter swFile, ReportType rtType)
        {
            string strFunction = "WriteDetailLinesToFile()";

            try
            {
                DataRow[] drQuaraTixs = ssServerStatus.GetQuaraTixs();
                int i = 0;
                foreach (DataRow drItem in drQuaraTixs)
                {
                    Application.DoEvents();
                    this.Update();

                    int iQuaraTixs_Id =  Convert.ToInt32(drItem["Id"]);
                    
                    string strQuaraTix = drItem["QuaraTixNumber"].ToString();

                    // Each detail row starts with the number and a label separated by a comma and
                    // a space, and ends with a comma ready for the first server cell. For example,
                    // number 123 gives 123, QuaraTix, for the first row.
                    string strQuaraTixLine   = string.Format("{0}, {1:s},", strQuaraTix, "QuaraTix");
                    string strCvaLine       = string.Format("{0}, {1:s},", strQuaraTix, "Cva");
                    string strReleaseLine   = string.Format("{0}, {1:s},", strQuaraTix, "Release ");

                    bool bQuaraTixHasLine    = false,
                            bCvaHasLine     = false,
                            bReleaseHasLine = false;

                    // Holds the last status read. It is overwritten for each server that has a
                    // record.
                    int iStatus = 0;

                    foreach (DataRow drServerItem in ssServerStatus.GetServers())
                    {
                        Application.DoEvents();
                        this.Update();

                        int iServers_Id = Convert.ToInt32(drServerItem["Id"]);

                        bool bExists;
                        // Disabled servers add no cell, matching the header, which has no column
                        // for them. An enabled server whose existence check fails also adds no
                        // cell.
                        if (!Convert.ToBoolean(drServerItem["Disabled"]) &&
                            ssServerStatus.ExistsLinkRecord(iServers_Id, iQuaraTixs_Id, out bExists) )
                        {
                            if (bExists)
                            {
                                if (!ssServerStatus.GetLinkStatus(iServers_Id, iQuaraTixs_Id, out iStatus))
                                {
                                    continue;
                                }

                                int iQuaraTixStatus, iCvaStatus, iReleaseStatus;
                                ExtractStatusCodes(iStatus, out iQuaraTixStatus, out iCvaStatus, out iReleaseStatus);

                                QuaraTixStatus spsQuaraTixStatus = new QuaraTixStatus();
                                string strQuaraTixStatus  = spsQuaraTixStatus.GetStatusString(iQuaraTixStatus);
                                string strCvaStatus      = spsQuaraTixStatus.GetStatusString(iCvaStatus);
                                string strReleaseStatus  = spsQuaraTixStatus.GetStatusString(iReleaseStatus);

                                strQuaraTixLine  += string.Format("{0},", strQuaraTixStatus);
                                strCvaLine      += string.Format("{0},", strCvaStatus);
                                strReleaseLine  += string.Format("{0},", strReleaseStatus);

                                // Each report type sets the row flags from the codes this server
                                // reported. Full, and any type without its own case such as
                                // QuaraTix, sets none.
                                switch (rtType)
                                {
                                    case ReportType.Full:
                                    default:
                                        break;

                                    case ReportType.AllButExists:
                                        {
                                            // Exists is the highest code, 3, so a code below it is
                                            // Unknown, not found or fail-safe.
                                            if (iQuaraTixStatus < constQuaraTixsStatus_Exists)
                                            {
                                                bQuaraTixHasLine = true;
                                            }

                                            if (iCvaStatus < constQuaraTixsStatus_Exists)
                                            {
                                                bCvaHasLine = true;
                                            }

                                            if (iReleaseStatus < constQuaraTixsStatus_Exists)
                                            {
                                                bReleaseHasLine = true;
                                            }
                                        }
                                        break;

                                    case ReportType.OnlyFailSafe:
                                        {
                                            if (iQuaraTixStatus == constQuaraTixsStatus_FailSafe)
                                            {
                                                bQuaraTixHasLine = true;
                                            }

                                            if (iCvaStatus == constQuaraTixsStatus_FailSafe)
                                            {
                                                bCvaHasLine = true;
                                            }

                                            if (iReleaseStatus == constQuaraTixsStatus_FailSafe)
                                            {
                                                bReleaseHasLine = true;
                                            }
                                        }
                                        break;

                                    case ReportType.OnlyNotExists:
                                        {
                                            if (iQuaraTixStatus == constQuaraTixsStatus_NotExists)
                                            {
                                                bQuaraTixHasLine = true;
                                            }

                                            if (iCvaStatus == constQuaraTixsStatus_NotExists)
                                            {
                                                bCvaHasLine = true;
                                            }

                                            if (iReleaseStatus == constQuaraTixsStatus_NotExists)
                                            {
                                                bReleaseHasLine = true;
                                            }
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                // An enabled server with no link record adds an empty cell, which
                                // puts two commas in a row in each of the three lines.
                                strQuaraTixLine  += string.Format(",");
                                strCvaLine      += string.Format(",");
                                strReleaseLine  += string.Format(",");
                            }
                        }
                    }

                    // Full writes all three rows. Every other type writes a row when some server
                    // flagged it, or when the row holds ",," because at least one enabled server
                    // has no result for it. For example, with two servers, "123, QuaraTix,Exists,,"
                    // is kept because the second server has no record.
                    if (rtType == ReportType.Full)
                    {
                        swFile.WriteLine(strQuaraTixLine);
                        swFile.WriteLine(strCvaLine);
                        swFile.WriteLine(strReleaseLine);
                    }
                    else
                    {
                        if (bQuaraTixHasLine)
                        {
                            swFile.WriteLine(strQuaraTixLine);
                        }
                        else if (strQuaraTixLine.Contains(",,"))
                        {
                            swFile.WriteLine(strQuaraTixLine);
                        }

                        if (bCvaHasLine)
                        {
                            swFile.WriteLine(strCvaLine);
                        }
                        else if (strCvaLine.Contains(",,"))
                        {
                            swFile.WriteLine(strCvaLine);
                        }

                        if (bReleaseHasLine)
                        {
                            swFile.WriteLine(strReleaseLine);
                        }
                        else if (strReleaseLine.Contains(",,"))
                        {
                            swFile.WriteLine(strReleaseLine);
                        }
                    }

                    // Shows the catalog position of the current number. The label is cleared once
                    // all rows are written.
                    toolStripStatusLabel_QuaraTix.Text = string.Format("Processing QuaraTix: [{0:s}] [{1:d}/{2:d}]... Please Wait...", strQuaraTix, ++i, drQuaraTixs.Length);
                }
             }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }

            toolStripStatusLabel_QuaraTix.Text = "";
        }
        /// <summary>
        /// The message is set after the plain reset, which would otherwise clear it, and only when
        /// the UI is being turned off.
        /// </summary>
        private void TurnProgressUIOn(bool bSet, string strMessage)
        {
            TurnProgressUIOn(bSet);
            if (!bSet && !string.IsNullOrEmpty(strMessage))
            {
                toolStripStatusLabel_QuaraTix.Text = strMessage;
                toolStripStatusLabel_TimeElapsed.Text = "";
            }
        }

        private void TurnProgressUIOn(bool bSet)
        {
            // Both branches reset the bar to 0 in block style and clear both labels. They differ
            // only in whether the bar is visible.
            if (bSet)
            {
                toolStripProgressBar1.Style = ProgressBarStyle.Blocks;
                toolStripProgressBar1.Visible = true;
                toolStripProgressBar1.Value = 0;

                toolStripStatusLabel_QuaraTix.Text = "";
                toolStripStatusLabel_TimeElapsed.Text = "";
            }
            else
            {
                toolStripProgressBar1.Style = ProgressBarStyle.Blocks;
                toolStripProgressBar1.Visible = false;
                toolStripProgressBar1.Value = 0;

                toolStripStatusLabel_QuaraTix.Text = "";
                toolStripStatusLabel_TimeElapsed.Text = "";
            }
        }
        /// <summary>
        /// Works like the progress overload, but DoEvents and Update paint the message at once.
        /// </summary>
        private void TurnMarqueeUIOn(bool bSet, string strMessage)
        {
            TurnMarqueeUIOn(bSet);
            if (!bSet && !string.IsNullOrEmpty(strMessage))
            {
                toolStripStatusLabel_QuaraTix.Text = strMessage;
                Application.DoEvents();
                this.Update();
            }
        }

        /// <summary>
        /// Marquee style shows movement without a known total. Turning it off returns the bar to
        /// hidden blocks at 0.
        /// </summary>
        private void TurnMarqueeUIOn(bool bSet)
        {
            if (bSet)
            {
                toolStripProgressBar1.Style = ProgressBarStyle.Marquee;
                toolStripProgressBar1.Visible = true;

                toolStripStatusLabel_QuaraTix.Text = "";
                toolStripStatusLabel_TimeElapsed.Text = "";
            }
            else
            {
                toolStripProgressBar1.Style = ProgressBarStyle.Blocks;
                toolStripProgressBar1.Visible = false;
                toolStripProgressBar1.Value = 0;

                toolStripStatusLabel_QuaraTix.Text = "";
                toolStripStatusLabel_TimeElapsed.Text = "";
            }
        }

        /// <summary>
        /// Swaps the find and cancel-find buttons and sets the menus to the opposite of bSet, so
        /// they are disabled while the find runs.
        /// </summary>
        private void TurnFindServersUIOn(bool bSet)
        {
            if (bSet)
            {
                toolStripButton_FindServers.Visible = false;
                toolStripButton_CancelFind.Visible = true;

                TurnMenuUIOn(!bSet);
            }
            else
            {
                toolStripButton_CancelFind.Visible = false;
                toolStripButton_FindServers.Visible = true;
                
                TurnMenuUIOn(!bSet);
            }
        }

        /// <summary>
        /// Hides the find button while a verify runs, so a find cannot start alongside it, and
        /// shows the matching cancel button.
        /// </summary>
        private void TurnVerifyQuaraTixsUIOn(bool bSet)
        {
            if (bSet)
            {
                toolStripButton_FindServers.Visible = false;
                toolStripButton_CancelVerify.Visible = true;
            }
            else
            {
                toolStripButton_CancelVerify.Visible = false;
                toolStripButton_FindServers.Visible = true;
            }

            TurnMenuUIOn(!bSet);
        }

        /// <summary>
        /// Works like TurnVerifyQuaraTixsUIOn but uses the cancel-all button, which stops worker 3
        /// and the catalog check.
        /// </summary>
        private void TurnVerifyAllQuaraTixsUIOn(bool bSet)
        {
            if (bSet)
            {
                toolStripButton_FindServers.Visible = false;
                toolStripButton_CancelVerifyAll.Visible = true;
            }
            else
            {
                toolStripButton_CancelVerifyAll.Visible = false;
                toolStripButton_FindServers.Visible = true;
            }

            TurnMenuUIOn(!bSet);
        }

        /// <summary>
        /// The find and cancel buttons are not in this list, so they stay usable while the rest is
        /// disabled. The tree and list are disabled as well, so the selected node cannot be changed
        /// during a run.
        /// </summary>
        private void TurnMenuUIOn(bool bSet)
        {
            toolStripButton_VerifyAllServers.Enabled = bSet;
            toolStripButton_ClearAllServers.Enabled = bSet;
            toolStripButton_ShowReport.Enabled = bSet;
            toolStripSplitButton_ViewStyle.Enabled = bSet;
            toolStripButton_VerifyCatalog.Enabled = bSet;
            treeView_Servers.Enabled = bSet;
            listView_QuaraTixs.Enabled = bSet;
        }

        #endregion

        #region Background Workers
        /// <summary>
        /// Worker body for "Find More Servers". For each catalog QuaraTix, it resolves the host name
        /// of the QuaraTix's URL through DNS and adds every returned address that has no server row
        /// yet. It also makes sure each QuaraTix has a row. Cancellation is checked once per
        /// QuaraTix.
        /// </summary>
        private void GatherIpAddresses(object sender, DoWorkEventArgs e)
        {
            string strFunction = "GatherIpAddresses()";
            m_logClass.LogRoutineIn(strFunction);

            try
            {
                if (m_strQuaraTixNumbers != null)
                {
                    // One progress level is enough here. The server total is 1, and only the
                    // QuaraTix counter moves.
                    DualProgressState dps = new DualProgressState(m_strQuaraTixNumbers.Length, 1, DateTime.Now);

                    foreach (string strQuaraTixNumber in m_strQuaraTixNumbers)
                    {
                        if (((BackgroundWorker)sender).CancellationPending)
                        {
                            e.Cancel = true;
                            break;
                        }

                        // The counter goes up and a copy is reported before the lookup, so the bar
                        // reaches 100 as the last number starts.
                        dps.psQuaraTixs.iProcessed++;
                        ((BackgroundWorker)sender).ReportProgress(constProgressStatus, dps);

                        int iQuaraTixs_Id;
                        if (ssServerStatus.GetQuaraTixs_Id(strQuaraTixNumber, out iQuaraTixs_Id))
                        {
                            // A missing QuaraTix row is inserted, but its id is not read back
                            // here, because this worker needs only the URL.
                            if (iQuaraTixs_Id < 1)
                            {
                                if (!ssServerStatus.InsertQuaraTixsRecord(strQuaraTixNumber))
                                {
                                    m_logClass.LogError("InsertQuaraTixsRecord()");
                                }
                            }

                            // The host name of this number's catalog URL is resolved through DNS,
                            // and each returned address is a candidate server.
                            string strUrl = m_ccCatalogClass.GetQuaraTixUrlFromId(strQuaraTixNumber);
                            string strHostName = new Uri(strUrl).Host;

                            IPHostEntry hostEntry = Dns.GetHostEntry(strHostName);
                            m_logClass.LogStatus(string.Format("IP Addresses for: {0:s}", strHostName));

                            foreach (IPAddress address in hostEntry.AddressList)
                            {
                                Application.DoEvents();
                                string strAddress = address.ToString();

                                int iServers_Id;
                                // The lookup must succeed, and an id below 1 means the address is
                                // not stored yet. This keeps repeated DNS answers across QuaraTixs
                                // from adding the same server twice.
                                if (ssServerStatus.GetServers_Id(strAddress, out iServers_Id))
                                {
                                    if (iServers_Id < 1)
                                    {
                                        m_logClass.LogIpStatus(string.Format("  New IP Address found - {0:s}", strAddress));
                                        if (!ssServerStatus.InsertServersRecord(strAddress, false))
                                        {
                                            m_logClass.LogError("InsertServersRecord()");
                                        }
                                    }
                                }
                                else
                                {
                                    m_logClass.LogError("GetServers_Id()");
                                }
                            }
                        }
                        else
                        {
                            m_logClass.LogError("GetQuaraTixs_Id()");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }

            m_logClass.LogRoutineOut(strFunction);
        }

        /// <summary>
        /// Worker body for verifying one server. The server comes in as a BackgroundArgument built
        /// on the UI thread. The server total is 1, so only the QuaraTix counters change.
        /// </summary>
        private void GatherQuaraTixStatus(object sender, DoWorkEventArgs e)
        {
            string strFunction = "GatherQuaraTixStatus()";
            m_logClass.LogRoutineIn(strFunction);

            // The two listing strings start empty and are passed by ref through every check.
            // Whatever the verifier stores in them carries over to the next QuaraTix in this run.
            string strDirectoryList         = "", 
                   strDirectoryListFailSafe = "";

            try
            {
                if (m_strQuaraTixNumbers != null)
                {
                    BackgroundArgument baArg = (BackgroundArgument)e.Argument;

                    DualProgressState dps = new DualProgressState(m_strQuaraTixNumbers.Length, 1, DateTime.Now);
                    // The server name is set once, because this run covers a single server.
                    dps.psServers.strName = baArg.strServerAddress;

                    ProcessAllQuaraTixsForThisServer(sender, e, dps, baArg, ref strDirectoryList, ref strDirectoryListFailSafe);
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }

            m_logClass.LogRoutineOut(strFunction);
        }
        /// <summary>
        /// Worker body for "Verify All Servers". It receives the server ids as an int[] collected
        /// on the UI thread, because the worker does not read the tree view. For each enabled
        /// server with a non-empty address, it resets the per-server QuaraTix counters and then
        /// checks the whole catalog.
        /// </summary>
        private void GatherServersQuaraTixStatus(object sender, DoWorkEventArgs e)
        {
            string strFunction = "GatherServersQuaraTixStatus()";
            m_logClass.LogRoutineIn(strFunction);

            // Passed by ref across all servers of the run, in the same way as in the single-server
            // worker.
            string strDirectoryList         = "", 
                   strDirectoryListFailSafe = "";

            try
            {
                if (m_strQuaraTixNumbers != null)
                {
                    int[] iServersIds = (int[])e.Argument;
                    DualProgressState dps = new DualProgressState(m_strQuaraTixNumbers.Length, iServersIds.Length, DateTime.Now);

                    foreach (int iServers_Id in iServersIds)
                    {
                        // Cancellation is checked here before each server, and again before each
                        // QuaraTix inside ProcessAllQuaraTixsForThisServer.
                        if (((BackgroundWorker)sender).CancellationPending)
                        {
                            e.Cancel = true;
                            break;
                        }

                        bool bDisabled;
                        if (ssServerStatus.GetServers_Disabled(iServers_Id, out bDisabled))
                        {
                            if (!bDisabled)
                            {
                                string strAddress;
                                if (ssServerStatus.GetServerAddress(iServers_Id, out strAddress))
                                {
                                    if (!string.IsNullOrEmpty(strAddress))
                                    {
                                        dps.psServers.strName = strAddress;
                                        dps.psQuaraTixs.iProcessed = 0;
                                        dps.psQuaraTixs.iSkipped = 0;
                                        dps.psQuaraTixs.dtStartTime = DateTime.Now;
                                        BackgroundArgument baArg = new BackgroundArgument(iServers_Id, strAddress);

                                        ProcessAllQuaraTixsForThisServer(sender, e, dps, baArg, ref strDirectoryList, ref strDirectoryListFailSafe);
                                    }
                                    else
                                    {
                                        m_logClass.LogError(string.Format("Invalid address for Server_Id: [{0}]", iServers_Id));
                                    }
                                }
                                else
                                {
                                    m_logClass.LogError("GetServerAddress()");
                                }
                            }
                            else
                            {
                                m_logClass.LogWarning(string.Format("Server [{0:d}] is disabled, skipping...", iServers_Id));
                            }

                            // Disabled servers still count as processed, so the server counter
                            // keeps pace with the id array.
                            dps.psServers.iProcessed++;
                        }
                        else
                        {
                            m_logClass.LogError("GetServerDisabled()");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }

            m_logClass.LogRoutineOut(strFunction);
        }

        /// <summary>
        /// Checks every catalog QuaraTix on one server and stores the result as a link record.
        /// QuaraTixs that already have a link record are not checked again, only counted as skipped.
        /// Clearing a server's link records is what forces a recheck.
        /// </summary>
        private void ProcessAllQuaraTixsForThisServer(   object                  sender,
                                                        DoWorkEventArgs         e,
                                                        DualProgressState       dps,
                                                        BackgroundArgument      ba,
                                                        ref string              strDirectoryList,
                                                        ref string              strDirectoryListFailSafe )
        {
            string strFunction = "ProcessAllQuaraTixsForThisServer()";
            m_logClass.LogRoutineIn(strFunction);

            try
            {
                foreach (string strQuaraTixNumber in m_strQuaraTixNumbers)
                {
                    if (((BackgroundWorker)sender).CancellationPending)
                    {
                        e.Cancel = true;
                        break;
                    }

                    // dps is a struct copy, so these counters change only inside this call. The
                    // caller's copy is not touched. This is why GatherServersQuaraTixStatus resets
                    // the QuaraTix counters itself before each server.
                    dps.psQuaraTixs.strName = strQuaraTixNumber;

                    // The counter goes up and progress is reported before the check runs. The bar
                    // therefore reaches its final value when the last QuaraTix starts. Because the
                    // state is a struct, ReportProgress boxes a copy, so the UI handler reads a
                    // snapshot the worker does not change afterwards.
                    dps.psQuaraTixs.iProcessed++;
                    ((BackgroundWorker)sender).ReportProgress(constProgressStatus, dps);

                    int iQuaraTixs_Id;
                    if (ssServerStatus.GetQuaraTixs_Id(strQuaraTixNumber, out iQuaraTixs_Id))
                    {
                        // An id below 1 means the QuaraTix has no row yet. The row is inserted and
                        // its id is read back before any link record can refer to it.
                        if (iQuaraTixs_Id < 1)
                        {
                            if (ssServerStatus.InsertQuaraTixsRecord(strQuaraTixNumber))
                            {
                                if (!ssServerStatus.GetQuaraTixs_Id(strQuaraTixNumber, out iQuaraTixs_Id))
                                {
                                    m_logClass.LogError("GetQuaraTixs_Id()");
                                }
                            }
                            else
                            {
                                m_logClass.LogError("InsertQuaraTixsRecord()");
                            }
                        }

                        // Rows that still have no positive id are passed over without a check.
                        if (iQuaraTixs_Id > 0)
                        {
                            bool bExists;
                            if (ssServerStatus.ExistsLinkRecord(ba.iServers_Id, iQuaraTixs_Id, out bExists))
                            {
                                if (!bExists)
                                {
                                    // The check runs only when no link record exists for this
                                    // server and row. Its result is a packed status that
                                    // ExtractStatusCodes decodes.
                                    int iStatus = m_fvcFileVerificationClass.VerifyQuaraTixFilesExistence(ba.strServerAddress, strQuaraTixNumber, ref strDirectoryList, ref strDirectoryListFailSafe);

                                    // Only a result of 1 or more is stored. A result of 0 leaves
                                    // no link record, so the QuaraTix counts as unverified and is
                                    // checked again on the next run.
                                    if (iStatus >= 1)
                                    {
                                        if (!ssServerStatus.InsertLinkRecord(ba.iServers_Id, iQuaraTixs_Id, iStatus))
                                        {
                                            m_logClass.LogError("InsertLinkRecord()");
                                        }
                                    }
                                }
                                else
                                {
                                    // A skip raises iSkipped after this item's progress report, so
                                    // worker 2's handler counts it from the next report on.
                                    dps.psQuaraTixs.iSkipped++;
                                    int iStatus;
                                    if (!ssServerStatus.GetLinkStatus(ba.iServers_Id, iQuaraTixs_Id, out iStatus))
                                    {
                                        m_logClass.LogError("GetLinkStatus()");
                                    }
                                }
                            }
                            else
                            {
                                m_logClass.LogError("ExistsLinkRecord()");
                            }
                        }
                    }
                    else
                    {
                        m_logClass.LogError("GetQuaraTixs_Id()");
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strFunction, ex.Message));
            }

            m_logClass.LogRoutineOut(strFunction);
        }

        //  
        //
        //  IP Address gathering
        //
        //
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // The body runs on a pool thread, away from the UI.
            GatherIpAddresses(sender, e);
        }
        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The state arrives boxed in UserState and is unboxed into a local copy.
            DualProgressState dps = (DualProgressState)e.UserState;

            // Percentage of catalog numbers handled. The label also shows how many servers the
            // store holds so far.
            toolStripProgressBar1.Value = (int)((((double)dps.psQuaraTixs.iProcessed) / ((double)dps.psQuaraTixs.iTotal)) * 100);
            toolStripStatusLabel_QuaraTix.Text = string.Format("Servers found: [{0:d}] [{1:d}/{2:d}]", ssServerStatus.GetServersCount(), dps.psQuaraTixs.iProcessed, dps.psQuaraTixs.iTotal);
        }
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The UI is reset first. The tree is then rebuilt from the store, which now holds any
            // new addresses, and every row is reset to Unknown.
            TurnFindServersUIOn(false);
            TurnProgressUIOn(false);

            Fill_TreeView_Servers();
            Reset_ListView_QuaraTixs();
        }

        //
        //
        //  File Verification at one Server
        //
        //
        private void backgroundWorker2_DoWork(object sender, DoWorkEventArgs e)
        {
            GatherQuaraTixStatus(sender, e);
        }
        /// <summary>
        /// Progress for the single-server run. QuaraTixs skipped because a result is already stored
        /// are removed from both counts, so the bar and the estimate cover only the real checks.
        /// For example, with 100 total, 30 skipped and 50 processed, the bar shows 20/70, which is
        /// 28%.
        /// </summary>
        private void backgroundWorker2_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            DualProgressState dps = (DualProgressState)e.UserState;

            // A skip is counted only after its item's report, so iSkipped is always below iTotal
            // here and the divisor is at least 1.
            int iQuaraTixsProcessed   = dps.psQuaraTixs.iProcessed - dps.psQuaraTixs.iSkipped;
            int iQuaraTixsTotal       = dps.psQuaraTixs.iTotal - dps.psQuaraTixs.iSkipped;

            toolStripProgressBar1.Value = (int)((((double)iQuaraTixsProcessed) / ((double)iQuaraTixsTotal)) * 100);
            toolStripStatusLabel_QuaraTix.Text = string.Format("Verifying Server: [{0:s}] QuaraTix: [{1:s}] [{2:d}/{3:d}]", dps.psServers.strName, dps.psQuaraTixs.strName, dps.psQuaraTixs.iProcessed, dps.psQuaraTixs.iTotal);

            // Timing is measured from the QuaraTix start time, which was set when the run began.
            TimeSpan tsElapsed = DateTime.Now - dps.psQuaraTixs.dtStartTime;
            TimeSpan tsLeft = EstimateTimeLeft(tsElapsed, iQuaraTixsProcessed, iQuaraTixsTotal);

            // Both times are shown as days.hh:mm:ss.
            toolStripStatusLabel_TimeElapsed.Text = string.Format("[Elapsed: {0}.{1}:{2}:{3}] [Left: {4}.{5}:{6}:{7}]",
                                                                    tsElapsed.Days, tsElapsed.Hours.ToString("D2"), tsElapsed.Minutes.ToString("D2"), tsElapsed.Seconds.ToString("D2"),
                                                                    tsLeft.Days, tsLeft.Hours.ToString("D2"), tsLeft.Minutes.ToString("D2"), tsLeft.Seconds.ToString("D2"));
        }
        private void backgroundWorker2_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            TurnVerifyQuaraTixsUIOn(false);
            TurnProgressUIOn(false);

            // The tree stayed disabled during the run, so the selected node is the server that was
            // just verified.
            int iServers_Id = Convert.ToInt32(treeView_Servers.SelectedNode.Tag);
            string strServerAddress;

            if (ssServerStatus.GetServerAddress(iServers_Id, out strServerAddress))
            {
                int iVerifiedQuaraTixs = Fill_ListView_QuaraTixs(strServerAddress, iServers_Id);
                SetServerState(treeView_Servers.SelectedNode, iVerifiedQuaraTixs);
            }
        }

        //
        //
        //  File Verification at all Servers
        //
        //
        private void backgroundWorker3_DoWork(object sender, DoWorkEventArgs e)
        {
            // The body runs on a pool thread and gets its server ids from the argument, not from
            // the tree.
            GatherServersQuaraTixStatus(sender, e);
        }

        /// <summary>
        /// Progress for the multi-server run. Each server counts as one full pass over the catalog.
        /// For example, with 3 servers and 100 QuaraTixs, 40 QuaraTixs into the second server gives
        /// (1*100+40)/(3*100), which is 46%.
        /// </summary>
        private void backgroundWorker3_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            DualProgressState dps = (DualProgressState)e.UserState;

            int iQuaraTixsProcessed  = dps.psServers.iProcessed * dps.psQuaraTixs.iTotal + dps.psQuaraTixs.iProcessed;
            int iQuaraTixsTotal      = dps.psServers.iTotal     * dps.psQuaraTixs.iTotal;
            int iProcessed          = iQuaraTixsProcessed - dps.psServers.iSkipped;
            int iTotal              = iQuaraTixsTotal     - dps.psServers.iSkipped;

            toolStripProgressBar1.Value = (int)((((double)iProcessed) / ((double)iTotal)) * 100);
            toolStripStatusLabel_QuaraTix.Text = string.Format("Verifying Server: [{0:s}] [{1:d}/{2:d}] QuaraTix: [{3:s}] [{4:d}/{5:d}]", dps.psServers.strName, dps.psServers.iProcessed, dps.psServers.iTotal, dps.psQuaraTixs.strName, dps.psQuaraTixs.iProcessed, dps.psQuaraTixs.iTotal);

            // Elapsed time is measured from the start of the whole run. psServers.dtStartTime is
            // set once, while the QuaraTix start time is reset for each server.
            TimeSpan tsElapsed = DateTime.Now - dps.psServers.dtStartTime;
            TimeSpan tsLeft = EstimateTimeLeft(tsElapsed, iProcessed, iTotal);

            toolStripStatusLabel_TimeElapsed.Text = string.Format("[{0}/{1}] [Elapsed: {2}.{3}:{4}:{5}] [Left: {6}.{7}:{8}:{9}]",
                                                                    iProcessed, iTotal,
                                                                    tsElapsed.Days, tsElapsed.Hours.ToString("D2"), tsElapsed.Minutes.ToString("D2"), tsElapsed.Seconds.ToString("D2"),
                                                                    tsLeft.Days, tsLeft.Hours.ToString("D2"), tsLeft.Minutes.ToString("D2"), tsLeft.Seconds.ToString("D2"));

            // Updates the tree icon of the server being worked on while the run is still going.
            // The count passed in is the number of QuaraTixs processed so far, not the number
            // verified.
            SetServerState(dps.psServers.strName, dps.psQuaraTixs.iProcessed);
        }

        private void backgroundWorker3_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            TurnVerifyAllQuaraTixsUIOn(false);
            TurnProgressUIOn(false);

            // With no node selected there is no list to refresh, so the handler stops after
            // resetting the UI.
            if (treeView_Servers.SelectedNode == null)
            {
                return;
            }

            int iServers_Id = Convert.ToInt32(treeView_Servers.SelectedNode.Tag);
            string strServerAddress;

            if (ssServerStatus.GetServerAddress(iServers_Id, out strServerAddress))
            {
                // Reloads the list for the selected server so that it shows the results just
                // stored.
                int iVerifiedQuaraTixs = Fill_ListView_QuaraTixs(strServerAddress, iServers_Id);
                SetServerState(treeView_Servers.SelectedNode, iVerifiedQuaraTixs);
            }
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {

        }

        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

        }

        #endregion
    }
}
