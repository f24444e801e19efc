using System;
using System.ComponentModel;
using System.Data;
using System.Drawing.Printing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SoftwareDownloadManager
{
    public partial class formMain : Form
    {
        #region Window Event Handlers

        #region formMain Event Handlers

        private void formMain_Resize(object sender, System.EventArgs e)
        {
            const string strMethodName = "formMain_Resize()";

            try
            {
                // The split container fills the area between the menu and tool strips at the top
                // and the status strip at the bottom.
                splitContainer1.Left = 0;
                splitContainer1.Top = menuStrip_Main.Height + toolStrip_Main.Height;
                splitContainer1.Width = ClientSize.Width;
                splitContainer1.Height = ClientSize.Height - toolStrip_Main.Height -
                    (menuStrip_Main.Height + statusStrip1.Height);
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }

        private void formMain_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            const string strMethodName = "formMain_Paint()";

            try
            {
                // Hiding happens on every paint, so the window cannot stay visible in hidden mode.
                if (m_ascAppStateClass.RunHidden == true)
                {
                    Visible = false;
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        } 
    
        private void formMain_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            //
            // By default, refuse any drop.
            //
            e.Effect = DragDropEffects.None;
            //
            // Only act on the drop if it the right kind of data and we are running approved modes.
            // 
            if (e.Data.GetDataPresent(DataFormats.FileDrop) == true)
            {
                // Drops are accepted only in normal and driver pack modes.
                if (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.Normal || m_ascAppStateClass.AppMode == AppStateClass.eAppMode.DriverPackMode)
                {
                    //
                    // Otherwise, however, allow it.
                    //
                    e.Effect = DragDropEffects.Copy;
                }
            }
        }

        private void formMain_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;

            if (e.Data.GetDataPresent(DataFormats.FileDrop) == true)
            {
                if (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.Normal || m_ascAppStateClass.AppMode == AppStateClass.eAppMode.DriverPackMode)
                {
                    e.Effect = DragDropEffects.Copy;
                }
            }
        }

        private void formMain_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop) == true)
            {
                if (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.Normal || m_ascAppStateClass.AppMode == AppStateClass.eAppMode.DriverPackMode)
                {
                    //
                    // Extract the data from the DataObject-Container into a string list
                    //
                    string [] FileList = (string[]) e.Data.GetData(DataFormats.FileDrop);

                    // Only the first dropped file is opened and any others are ignored. A path
                    // that does not exist is skipped without any message.
                    if (FileList.Length > 0)
                    {
                        //
                        // For now, we are only going to open the first file in the list.
                        //
                        string strConfigFilename = FileList[0];

                        if (System.IO.File.Exists(strConfigFilename) == true)
                        {
                            // The current configuration is saved if needed before the new one
                            // replaces it. The file is added to the recent list only after it has
                            // been opened.
                            SaveProductConfigurationIfNecessary();
                            OpenProductConfiguration(strConfigFilename);
                            AddFilenameToMruList(strConfigFilename);
                        }
                    }
                }
            }
        }

        #endregion

        #region Timer Event Handlers

        /// <summary>
        /// This tick is the stall watchdog for every download. SetTimeout(0) disarms the timer
        /// first, and only a download that is still growing arms it again. A file that is the same
        /// size as on the last tick, or smaller, is treated as stalled and cancelled. For example,
        /// if the last tick recorded 1,048,576 bytes and the file is still 1,048,576, the download
        /// is cancelled; if it is now 2,097,152, that size is stored and the timer is re-armed. If
        /// the file does not exist yet, FileInfo.Length throws, the catch below logs it, and the
        /// timer stays disarmed. States not listed in the switch also leave the timer off.
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            const string strMethodName = "timer1_Tick()";

            try
            {
                //
                // If the Async process gets bound up, we end it here.
                // We do this by checking the size of the current downloaded
                // file. If the size is incrementing, we let this timer expire.
                // Each time we let it expire we reload it. If the counter expires and
                // we notice the file transfer has stopped completely, we 
                // Cancel the download.
                //
                SetTimeout(0);
                System.IO.FileInfo fi;

                switch (m_eApplicationState)
                {
                    case enumApplicationState.UpdateDownloading:
                        fi = new System.IO.FileInfo(m_ucUpdateClass.TempUpdateFilename);

                        // Equal counts as stalled, so a download that adds no bytes within one
                        // timeout period is cancelled.
                        if (fi.Length <= m_liDownloadedFileSize)
                        {
                            m_wcWebClient.CancelAsync();
                        }
                        else
                        {
                            // Store the new size so the next tick measures growth from this point.
                            m_liDownloadedFileSize = fi.Length;
                            SetTimeout(m_ucUpdateClass.Timeout);
                        }
                        break;
                    case enumApplicationState.CatalogDownloading:
                        fi = new System.IO.FileInfo(m_ccCatalogClass.TempCatalogFilename);

                        if (fi.Length <= m_liDownloadedFileSize)
                        {
                            m_wcWebClient.CancelAsync();
                        }
                        else
                        {
                            m_liDownloadedFileSize = fi.Length;
                            SetTimeout(m_ucUpdateClass.Timeout);
                        }
                        break;
                    case enumApplicationState.ToolDownloading:
                        fi = new System.IO.FileInfo(m_strTempToolFilename);

                        if (fi.Length <= m_liDownloadedFileSize)
                        {
                            m_wcWebClient.CancelAsync();
                        }
                        else
                        {
                            m_liDownloadedFileSize = fi.Length;
                            SetTimeout(m_ucUpdateClass.Timeout);
                        }
                        break;
                    case enumApplicationState.QuaraTixDownloading:
                        fi = new System.IO.FileInfo(m_strTargetFilename);

                        if (fi.Length <= m_liDownloadedFileSize)
                        {
                            m_wcWebClient.CancelAsync();
                        }
                        else
                        {
                            m_liDownloadedFileSize = fi.Length;
                            SetTimeout(m_ucUpdateClass.Timeout);
                        }
                        break;
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }

        /// <summary>
        /// This is a one-shot timer. It disables itself before switching mode, so the switch runs
        /// once even if the switch throws.
        /// </summary>
        private void timer2_Tick(object sender, System.EventArgs e)
        {
            const string strMethodName = "timer2_Tick()";

            try
            {
                timer2.Enabled = false;
                SwitchToQuaraTixUpdateMode(false);
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }

        #endregion

        #region triStateTreeView_QuaraTixs Event Handlers

        private void treeView_QuaraTixs_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            const string strMethodName = "treeView_Quaratixs_AfterCheck()";

            try
            {
                // TreeViewAction.Unknown means the check state was changed by code, not by the
                // user. Skipping those avoids re-entering the handler while it sets related nodes.
                if (e.Action != TreeViewAction.Unknown)
                {
                    HandleTreeViewAfterCheckEvent(e.Node);
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }

        private void triStateTreeView_QuaraTixs_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            const string strMethodName = "triStateTreeView_QuaraTixs_BeforeCheck()";

            try
            {
                //
                // Expand the node - this allows the check handler to automatically set the  state of all the
                // child nodes.
                //
                if (m_ascAppStateClass.HandleAfterCheck == true)
                {
                    e.Node.Expand();
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }

        private void triStateTreeView_QuaraTixs_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            const string strMethodName = "triStateTreeView_QuaraTixs_AfterCheck()";

            try
            {
                //
                // Only execute this code if the flag is set and we're the leaf node.
                //
                if (m_ascAppStateClass.HandleAfterCheck == true && e.Node.Nodes.Count == 0)
                {
                    HandleTreeViewAfterCheckEvent(e.Node);
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }

        private void triStateTreeView_QuaraTixs_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            const string strMethodName = "triStateTreeView_QuaraTixs_BeforeExpand()";
            try
            {
                // Children are loaded on demand the first time a node opens. Any failure is logged
                // and the node expands with whatever it already holds.
                LoadModelLinkIfNecessary(e.Node);
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
            
        }

        private void treeView_CommonPlatforms_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            FillListViews();
        }

        private void listView_RemoteQuaraTixs_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            const string strMethodName = "listView_RemoteQuaraTixs_ItemChecked()";
            try
            {
                // While the wait cursor is showing, a long operation owns the toolbar, so check
                // changes do not touch it.
                if (UseWaitCursor == false)
                {
                    // Disable both controls first. They are enabled again only when at least one
                    // item is checked in either list and no download is running. With nothing
                    // checked they stay disabled.
                    toolStripButton_Download.Enabled = false;
                    toolStripComboBox_DownloadAction.Enabled = false;

                    // Both branches make the same controls visible. Driver pack mode also enables
                    // the hardware ID search.
                    if (m_ascAppStateClass.AppMode != AppStateClass.eAppMode.DriverPackMode)
                    {


                        if (listView_RemoteQuaraTixs.CheckedItems.Count +
                            listView_LocalQuaraTixs.CheckedItems.Count > 0)
                        {
                            if (m_eApplicationState != enumApplicationState.QuaraTixDownloading)
                            {
                                toolStripComboBox_DownloadAction.Enabled = true;
                                toolStripDropDownButton_Select.Visible =
                                    toolStripButton_FindHardwareId.Visible =
                                    toolStripButton_Download.Visible =
                                    toolStripComboBox_DownloadAction.Visible = true;
                                toolStripButton_Download.Enabled = true;
                                toolStripComboBox_DownloadAction.Enabled = true;
                            }
                        }
                    }
                    else
                    {
                        if (listView_RemoteQuaraTixs.CheckedItems.Count +
                            listView_LocalQuaraTixs.CheckedItems.Count > 0)
                        {
                            if (m_eApplicationState != enumApplicationState.QuaraTixDownloading)
                            {
                                toolStripButton_FindHardwareId.Enabled = true;
                                toolStripDropDownButton_Select.Visible =
                                    toolStripButton_FindHardwareId.Visible =
                                    toolStripButton_Download.Visible =
                                    toolStripComboBox_DownloadAction.Visible = true;
                                toolStripButton_Download.Enabled = true;
                                toolStripComboBox_DownloadAction.Enabled = true;
                            }
                        }
                    }
                    // The selection count is refreshed even when the buttons stay disabled.
                    DisplayNumberOfQuaraTixsSelected(m_eApplicationState);
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }


        #endregion

        #region listView_RemoteQuaraTixs Event Handlers

        private void listView_RemoteQuaratixs_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            const string strMethodName = "listView_RemoteQuaratixs_ColumnClick()";

            try
            {
                // The same sorter object is shared by all four lists, so the sort column and order
                // carry over between them. Clicking a column index that was last sorted in another
                // list reverses that order instead of starting ascending.
                listView_RemoteQuaraTixs.ListViewItemSorter = lvwColumnSorter;
                // Sorting is refused during a download, so rows do not move under the download
                // loop.
                if (m_ascAppStateClass.DownloadInProgress == false)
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
                    listView_RemoteQuaraTixs.Sort();
                    // Row colours are reapplied after sorting because the rows have changed
                    // position.
                    ColorListViewRows(listView_RemoteQuaraTixs);
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }

        #endregion

        #region listView_LocalQuaraTixs Event Handlers

        private void listView_LocalQuaraTixs_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            const string strMethodName = "listView_RemoteQuaratixs_ColumnClick()";

            try
            {
                if (m_ascAppStateClass.DownloadInProgress == false)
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
                    listView_LocalQuaraTixs.Sort();
                    ColorListViewRows(listView_LocalQuaraTixs);
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }

        private void listView_LocalQuaraTixs_MouseDown(object sender, MouseEventArgs e)
        {
        }


        #endregion

        #region listView_AvailableQuaraTixs Event Handlers

        private void listView_AvailableQuaraTixs_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            const string strMethodName = "listView_AvailableQuaraTixs_ColumnClick()";

            try
            {
                if (m_ascAppStateClass.DownloadInProgress == false)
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
                    listView_AvailableQuaraTixs.Sort();
                    ColorListViewRows(listView_AvailableQuaraTixs);
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }

        private void listView_AvailableQuaraTixs_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            const string strMethodName = "listView_AvailableQuaraTixs_ItemChecked()";

            try
            {
                if (e != null)
                {
                    // A manual install entry is unchecked straight away, so it never counts toward
                    // the checked items. Unchecking raises this event again, which then goes to
                    // the else branch and refreshes the count.
                    if (e.Item.Checked == true && e.Item.Text == constManualInstall)
                    {
                        e.Item.Checked = false;

                        if (MessageBox.Show(MessageBoxStrings.constPrompt_InstallQuaraTix, constHPCaption, MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            // The file name of the package is kept in the last column.
                            int iColumnIndex = listView_AvailableQuaraTixs.Columns.Count - 1;

                            string strFilename = e.Item.SubItems[iColumnIndex].Text;

                            InstallThisQuaraTixManually(strFilename);
                        }
                    }
                    else
                    {
                        // Install is only possible while at least one item is checked.
                        toolStripButton_Install.Enabled = listView_AvailableQuaraTixs.CheckedItems.Count > 0;

                        toolStripStatusLabel1.Text = string.Format(MessageBoxStrings.constStatus_QuaraTixsSelectedForInstall,
                                                       listView_AvailableQuaraTixs.CheckedItems.Count);
                    }
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }


        #endregion

        #region listView_InstalledQuaraTixs Event Handlers

        private void listView_InstalledQuaraTixs_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            const string strMethodName = "listView_InstalledQuaraTixs_ColumnClick()";

            try
            {
                if (m_ascAppStateClass.DownloadInProgress == false)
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
                    listView_InstalledQuaraTixs.Sort();
                    ColorListViewRows(listView_InstalledQuaraTixs);
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }


        #endregion

        #region contextMenuStrip_RemoteQuaratixs Event Handlers

        private void contextMenuStrip_RemoteQuaratixs_Opening(object sender, CancelEventArgs e)
        {
            // The menu opens only when at least one row is selected.
            e.Cancel = false;

            //
            // This is the case when the tool strip is not visible
            // and the context menu shouldn't be displayed.
            //
            if (listView_RemoteQuaraTixs.SelectedItems.Count == 0)
            {
                e.Cancel = true;
            }
        }

        #endregion

        #region contextMenuStrip_LocalQuaraTixs Event Handlers

        private void contextMenuStrip_LocalQuaraTixs_Opening(object sender, CancelEventArgs e)
        {
            e.Cancel = false;

            //
            // This is the case when the tool strip is not visible
            // and the context menu shouldn't be displayed.
            //
            if (listView_LocalQuaraTixs.SelectedItems.Count == 0)
            {
                e.Cancel = true;
            }
        }


        #endregion

        #region contextMenuStrip_AvailableQuaraTixs Event Handlers

        private void contextMenuStrip_AvailableQuaraTixs_Opening(object sender, CancelEventArgs e)
        {
            e.Cancel = false;

            //
            // This is the case when the tool strip is not visible
            // and the context menu shouldn't be displayed.
            //
            if (listView_AvailableQuaraTixs.SelectedItems.Count == 0)
            {
                e.Cancel = true;
            }
        }

        #endregion

        #region contextMenuStrip_InstalledQuaraTixs Event Handlers

        private void contextMenuStrip_InstalledQuaraTixs_Opening(object sender, CancelEventArgs e)
        {
            e.Cancel = false;

            //
            // This is the case when the tool strip is not visible
            // and the context menu shouldn't be displayed.
            //
            if (listView_InstalledQuaraTixs.SelectedItems.Count == 0)
            {
                e.Cancel = true;
            }
            // Hidden by default on every opening. It is shown only if at least one selected item
            // has the hidden status.
            toolStripMenuItem_UnhideInstalledQuaraTix.Visible = false;

            foreach (ListViewItem item in listView_InstalledQuaraTixs.SelectedItems)
            {
                if (item.Text == constSDMStatus_Hidden)
                {
                    toolStripMenuItem_UnhideInstalledQuaraTix.Visible = true;
                    break;
                }
            }
        }
        #endregion

        #region toolStripComboBox_DownloadAction Event Handlers

        private void toolStripComboBox_DownloadAction_TextChanged(object sender, System.EventArgs e)
        {
            const string strMethodName = "toolStripComboBox_DownloadAction_TextChanged()";

            try
            {
                // SelectedIndex is -1 when the text matches no item. The action then falls back to
                // index 0, or to index 2 when the latest packages are shown. Setting SelectedIndex
                // or Text may raise this event again, but that second pass finds matching text and
                // changes nothing.
                if (toolStripComboBox_DownloadAction.SelectedIndex == -1)
                {
                    if (m_ascAppStateClass.ShowLatestQuaraTixs == false)
                    {
                        toolStripComboBox_DownloadAction.SelectedIndex = 0;
                    }
                    else
                    {
                        toolStripComboBox_DownloadAction.SelectedIndex = 2;
                    }
                }
                else if (toolStripComboBox_DownloadAction.Items[toolStripComboBox_DownloadAction.SelectedIndex].ToString() != toolStripComboBox_DownloadAction.Text)
                {
                    toolStripComboBox_DownloadAction.Text = toolStripComboBox_DownloadAction.Items[toolStripComboBox_DownloadAction.SelectedIndex].ToString();
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }

        private void toolStripComboBox_DownloadAction2_TextChanged(object sender, System.EventArgs e)
        {
            const string strMethodName = "toolStripComboBox_DownloadAction2_TextChanged()";

            try
            {
                // Both combo boxes share one validation routine.
                toolStripComboBox_DownloadAction_TextChanged(sender, e);
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }

        private void toolStripComboBox_DownloadAction_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            //
            // I want to preserve these flags only if you specifically execute
            // a build driver packs operation that also installs an extracts directory.
            // This overrides them as the user selects combo boxes.
            //
            if (m_ascAppStateClass.BuildDriverPack == false)
            {
                m_ascAppStateClass.LaunchExtract = false;
                m_ascAppStateClass.LaunchInstaller = false;

                switch (toolStripComboBox_DownloadAction.SelectedIndex)
                {
                    case 1: m_ascAppStateClass.LaunchExtract = true; break;
                    case 2: m_ascAppStateClass.LaunchInstaller = true; break;
                }
            }
            else
            {
                // While a driver pack is being built, the extract flag is kept and only the
                // installer flag is cleared.
                m_ascAppStateClass.LaunchInstaller = false;
            }
        }
        #endregion

        #endregion
    }
}
