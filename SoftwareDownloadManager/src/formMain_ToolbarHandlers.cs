using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;

using Microsoft.Deployment.Compression;
using Microsoft.Deployment.Compression.Cab;
using Microsoft.Deployment.Compression.Zip;

using ClassXcopy;


namespace SoftwareDownloadManager
{
    public partial class formMain : System.Windows.Forms.Form
    {
        // --------------------------------------------------------------
        // Buttons, Menus and treeview checkbox events
        // --------------------------------------------------------------


        // ----------------------------------------------------
        // Main APPLY button on the tool strip.  This button:
        // - runs when you click it, and
        // - runs automatically when a select a product from the combo box
        // This button:
        // - Determines if you have selected at least one node
        // - Resets the show all QuaraTixs checkbox
        // - Determines whether to display mode-specific columns
        //   in the list views.
        // - Saves the node settings for the selected product.  This way
        //   you can quickly switch between two products.  We already
        //   have code that saves the configuration when you switch
        //   products.  However, that code does not help in the following
        //   situation.
        //   Suppose you have product master-list combination A, you switch
        //   to product B, and then you want to switch back to A,
        //   but you do not want to use the settings you saved for product A.
        //   Instead you want to run a new query, change modes, or,
        //   or select a different UWP app than before.
        // ----------------------------------------------------
        public void toolStripButton_Apply_Click(object sender, System.EventArgs e)
        {
            string sMethodName = "toolStripButton_Apply_Click()";
            m_logClass.LogRoutineIn(sMethodName);
            try
            {
                // Null asks whether any node in the whole tree is checked.
                if (HasAtLeastOneNodeChecked(null))
                {
                    // The flag is cleared first so a cancel during the refill below can be
                    // detected afterwards.
                    m_ascAppStateClass.CancelDownload = false;

                    // Disable the Apply/Cancel buttons so the program
                    // does not see another Apply command
                    this.toolStripButton_Apply.Enabled = false;
                    this.toolStripButton_ClearAll.Enabled = false;

                    // Make Apply/Cancel button behave like a toggle button
                    // This has to be done before the InvokeRequired code
                    // since we need to disable the button and prevent
                    // the user from clicking the button more than once.

                    try
                    {
                        // The latest-QuaraTixs view is turned off unless exactly one language node
                        // is checked.
                        if ((m_ascAppStateClass.ShowLatestQuaraTixs) && (! HasOnlyOneLanguageNodeChecked()))
                        {
                            this.ToggleShowLatestQuaraTixsInterface();
                        }

                        if (m_ascAppStateClass.BuildDriverPack)
                        {
                            FillListViewsDriverPack(sender);
                            // Called with nulls to refresh the download buttons after the driver
                            // pack lists are filled.
                            listView_RemoteQuaraTixs_ItemChecked(null, null);
                        }
                        else
                        {
                            FillListViews();
                        }
                    }
                    finally
                    {
                        // Enable the Find Model button when you are done selecting a model
                        this.toolStripButton_FindModel.Enabled = true;
                    }
                    // Only if the sender is the actual clicking of the apply
                    // button, there is not need for the configuration to
                    // be updated if the comboBox_Products_SelectedIndexChanged
                    // function called this function.
                    if (sender != null)
                    {
                        m_ccConfigurationClass.UpdateConfiguration();
                    }

                    // Display the product configuration information
                    DisplayConfigurationInfo();


                    // Set the application state appropriately.
                    // If the download is cancelled, reloading the datagrid
                    // will override any user messages that indicate
                    // the download process was cancelled, so this part
                    // of the routine ensures the button you are canceling
                    // is:
                    // +  Restored to it's original state, <-- Apply
                    // + Not left disabled,               <-- Enabled
                    // + Shows the download is cancelled. <-- Download Cancelled
                    if (m_ascAppStateClass.CancelDownload)
                    {
                        // A cancel during the refill returns the interface to the catalog-loaded
                        // state.
                        SetApplicationState(enumApplicationState.CatalogLoaded);
                    }

                }
                else
                {
                  ShowAndLogMessage(MessageBoxStrings.constMessage_SelectProduct,
                      constHPCaption, (int)FormMessageBox.enumMessageType.Warning);
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
            }

            m_logClass.LogRoutineOut(sMethodName);
        }


        // -----------------------------------------------------
        // Cancel Apply button on the tool strip.  This button:
        // - sets the cancel flag
        // -----------------------------------------------------
        private void toolStripButton_CancelApply_Click(object sender, System.EventArgs e)
        {

            String sMethodName = "toolStripButton_CancelApply_Click()";
           
            try
            {
  
                this.m_ascAppStateClass.CancelDownload = true;

            }
            catch (Exception Ex)
            {

                    m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, Ex.Message));
            }
        }



        // -----------------------------------------------------
        // Clear All button on the tool strip.  This button:
        // - clears all check nodes
        // - disables the Clear All button
        //   (the Apply button must be reenabled by:
        //    1. checking at least 1 node
        //    2. adding at least one QuaraTix in the download directory
        //       to the unattended list)
        //
        // The user can:
        // - check nodes to update the list views with new QuaraTix entries
        // - check QuaraTixs in the "Unattended" list
        // each of these events enables (possibly re-enables) the Apply button
        // -----------------------------------------------------
        public void toolStripButton_ClearAll_Click(object sender, System.EventArgs e)
        {
            string sMethodName = "toolStripButton_ClearAll_Click()";

            // Since all nodes are going to be cleared... ensure none is
            // automatically checked.
            m_ascAppStateClass.HandleAfterCheck = false;

            try
            {
                // Disable these buttons: The program enables them
                // when it is appropriate.
                this.toolStripButton_Apply.Enabled = false;
                this.toolStripButton_ClearAll.Enabled = false;

                ClearAllCheckedNodes();
                ClearListViews();

                // Save the managed node settings for
                // the selected product and update the configuration
                // in memory
                if (sender != null)
                {
                    m_ccConfigurationClass.Dirty = true;
                    SaveProductConfigurationIfNecessary();
                }

                // Set the application state
                SetApplicationState(enumApplicationState.CatalogLoaded);
                ResetApplyCancelButtons();
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
            }
            m_ascAppStateClass.HandleAfterCheck = true;
        }



        // -----------------------------------------------------
        // Mode (ALL Products/Response) Menu and tool strip button
        // click event.  This button:
        // - toggles the All Products checkbox and calls its event
        //   handler
        // -----------------------------------------------------
        private void toolStripButton_Mode_Click(object sender, EventArgs e)
        {
            string sMethodName = "toolStripButton_Mode_Click()";
            try
            {
                this.ToggleAllProductsInterface();
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
            }
        }

        private void toolStripButton_Mode2_Click(object sender, EventArgs e)
        {
            string sMethodName = "toolStripButton_Mode2_Click()";
            try
            {
                toolStripButton_Mode_Click(sender, e);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
            }
        }



        // -----------------------------------------------------
        // Columns menu and tool strip button "Unfiltered Soft..." click event.
        // This button:
        // - toggles the Unfiltered QuaraTixs checkbox and calls its event
        //   handler
        // -----------------------------------------------------
        private void toolStripButton_ShowLatestQuaraTixs_Click(object sender, EventArgs e)
        {
            string sMethodName = "toolStripButton_ShowLatestQuaraTixs_Click()";
            try
            {
                ToggleShowLatestQuaraTixsInterface();
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
            }
        }

        private void toolStripButton_ShowLatestQuaraTixs2_Click(object sender, EventArgs e)
        {
            string sMethodName = "toolStripButton_ShowLatestQuaraTixs2_Click()";
            try
            {
                toolStripButton_ShowLatestQuaraTixs_Click(sender, e);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
            }
        }

        // -----------------------------------------------------
        // Tools menu and tool strip button (Select 
        // "Critical QuaraTixs Only" click event.  This button:
        // - checks QuaraTixs in the list views whose priority
        //   is set to critical
        // -----------------------------------------------------
        private void toolStripMenuItem_SelectCritical_Click(object sender, System.EventArgs e)
        {
            string sMethodName = "toolStripMenuItem_SelectCritical_Click()";
            int iPriorityColumn;

            try
            {
                this.UseWaitCursor = true;

                // Check all QuaraTixs that are critical
                if ((iPriorityColumn =
                    m_ccConfigurationClass.GetColumnIndex(listView_RemoteQuaraTixs,
                    m_ccConfigurationClass.constPriority)) >= 0)
                {
                    listView_RemoteQuaraTixs.BeginUpdate();
                    foreach (ListViewItem lvi in listView_RemoteQuaraTixs.Items)
                    {

                        // DoEvents keeps the window responsive during long lists. It also lets
                        // other clicks run while this loop is active.
                        Application.DoEvents();

                        this.Update();
                       
                        // The priority column index found in the remote list is also used for the
                        // local list, so both lists must have the priority column at the same
                        // position.
                        if (string.Equals(lvi.SubItems[iPriorityColumn].Text.Trim(),
                            "critical", StringComparison.OrdinalIgnoreCase))
                        {
                            lvi.Checked = true;
                        }                    
                       
                    }

                    foreach (ListViewItem lvi in listView_LocalQuaraTixs.Items)
                    {

                        Application.DoEvents();

                        this.Update();
                        
                        if (string.Equals(lvi.SubItems[iPriorityColumn].Text.Trim(),
                            "critical", StringComparison.OrdinalIgnoreCase))
                        {
                            lvi.Checked = true;
                        }                        
                    }

                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
            }
            finally
            {
                this.UseWaitCursor = false;
                listView_RemoteQuaraTixs.EndUpdate();
                // Called with nulls to recompute button states and totals after the bulk check.
                listView_RemoteQuaraTixs_ItemChecked(null, null);
            }
        }

        // -----------------------------------------------------
        // Tools menu and tool strip button (Select 
        // "Critical and Recommended Only" click event. 

        // This button:
        // - checks QuaraTixs in the list views whose priority
        //   is set to critical or recommended
        // -----------------------------------------------------
        private void toolStripMenuItem_SelectRecommended_Click(object sender, EventArgs e)
        {
            string sMethodName = "toolStripMenuItem_SelectRecommended_Click()";
            int iPriorityColumn;

            try
            {
                this.UseWaitCursor = true;

                // Check all QuaraTixs that are critical or recommended
                if ((iPriorityColumn =
                    m_ccConfigurationClass.GetColumnIndex(listView_RemoteQuaraTixs,
                    m_ccConfigurationClass.constPriority)) >= 0)
                {
                    listView_RemoteQuaraTixs.BeginUpdate();
                    foreach (ListViewItem lvi in listView_RemoteQuaraTixs.Items)
                    {

                        Application.DoEvents();

                        this.Update();

                        if ((string.Equals(lvi.SubItems[iPriorityColumn].Text.Trim(),
                            "critical", StringComparison.OrdinalIgnoreCase)) ||
                            (string.Equals(lvi.SubItems[iPriorityColumn].Text.Trim(),
                            "recommended", StringComparison.OrdinalIgnoreCase)))
                        {
                            lvi.Checked = true;
                        }
                       
                    }

                    foreach (ListViewItem lvi in listView_LocalQuaraTixs.Items)
                    {

                        Application.DoEvents();

                        this.Update();

                        if ((string.Equals(lvi.SubItems[iPriorityColumn].Text.Trim(),
                            "critical", StringComparison.OrdinalIgnoreCase)) ||
                            (string.Equals(lvi.SubItems[iPriorityColumn].Text.Trim(),
                            "recommended", StringComparison.OrdinalIgnoreCase)))
                        {
                            lvi.Checked = true;
                        }                      
                    }

                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
            }
            finally
            {
                this.UseWaitCursor = false;
                listView_RemoteQuaraTixs.EndUpdate();
                listView_RemoteQuaraTixs_ItemChecked(null, null);
            }
        }

            // -----------------------------------------------------
            // Tools menu and tool strip button (Select 
            // "All QuaraTixs" click event.  This button:
            // - checks all QuaraTixs in the list views
            // -----------------------------------------------------
            public void toolStripMenuItem_SelectAllQuaraTixs_Click(object sender, System.EventArgs e)
        {
            string sMethodName = "toolStripMenuItem_SelectAllQuaraTixs_Click()";
            try
            {
                this.UseWaitCursor = true;

                // Check all QuaraTixs
                listView_RemoteQuaraTixs.BeginUpdate();
                foreach (ListViewItem lvi in listView_RemoteQuaraTixs.Items)
                {
                    Application.DoEvents();
                    
                    this.Update();
                    
                    lvi.Checked = true;
                }

                foreach (ListViewItem lvi in listView_LocalQuaraTixs.Items)
                {
                    Application.DoEvents();

                    this.Update();

                    lvi.Checked = true;

                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
            }
            finally
            {
                this.UseWaitCursor = false;
                listView_RemoteQuaraTixs.EndUpdate();
                listView_RemoteQuaraTixs_ItemChecked(null, null);
            }
        }

        // -----------------------------------------------------
        // Tools menu and tool strip button (Select 
        // "No QuaraTixs" click event.  This button:
        // - unchecks all QuaraTixs in the list views
        // -----------------------------------------------------
        private void toolStripMenuItem_SelectNoQuaraTixs_Click(object sender, System.EventArgs e)
        {
            string sMethodName = "toolStripMenuItem_SelectNoSofPaqs_Click()";
            try
            {
                this.UseWaitCursor = true;

                // Uncheck all QuaraTixs
                listView_RemoteQuaraTixs.BeginUpdate();
                foreach (ListViewItem lvi in listView_RemoteQuaraTixs.Items)
                {
                    Application.DoEvents();
                    
                    this.Update();
                    
                    lvi.Checked = false;
                }

                foreach (ListViewItem lvi in listView_LocalQuaraTixs.Items)
                {
                    Application.DoEvents();
                    
                    this.Update();
                    
                    lvi.Checked = false;
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
            }
            finally
            {
                this.UseWaitCursor = false;
                listView_RemoteQuaraTixs.EndUpdate();
                listView_RemoteQuaraTixs_ItemChecked(null, null);
            }
        }

        // -----------------------------------------------------
        // Toolstip Searchin textbox.  When text has no characters
        // the textbox display help text.  When you click a textbox
        // with help text, the help text is not useful so
        // the following routine clears the textbox to make
        // enter text easier
        // -----------------------------------------------------
        private void toolStripTextBox_HardwareId_Click(object sender, EventArgs e)
        {
            // The box shows the help text while empty. Clicking clears only that help text and
            // never text the user typed.
            if (toolStripTextBox_HardwareId.Text == MessageBoxStrings.constButton_SearchForHWID)
            {
                toolStripTextBox_HardwareId.Text = "";
            }
        }

        // -----------------------------------------------------
        // Tools menu and tool strip button (Find Hardware ID) click event.
        // This button:
        // - displays the "Find Hardware ID" dialog box to let you
        //   search for QuaraTixs that are designed to work with a
        //   particular hardware ID
        // -----------------------------------------------------
        private void toolStripButton_FindHardwareId_Click(object sender, System.EventArgs e)
        {
            String sMethodName = "toolStripButton_FindHardwareId_Click()";
            String findThis = toolStripTextBox_HardwareId.Text;
  
            int iQuaraTixNumberIndex;
            try
            {
                this.UseWaitCursor = true;

                listView_RemoteQuaraTixs.BeginUpdate();

                

                // The column index comes from the remote list and is used for the local list and
                // the combined list as well. All three are assumed to share the same column
                // layout.
                iQuaraTixNumberIndex = m_ccConfigurationClass.GetColumnIndex(listView_RemoteQuaraTixs, m_ccConfigurationClass.constQuaraTixNumber);
                
                FormFindModel frmFindModel = null;
                                

                if (m_ascAppStateClass.AppMode != AppStateClass.eAppMode.DriverPackMode)
                {
                    
                    frmFindModel = new FormFindModel(m_ccCatalogClass, m_logClass, listView_RemoteQuaraTixs, iQuaraTixNumberIndex, findThis);
                }
            
                else
                {
                
                    // Create a temp listViewCombined to concat listview1 and listview2 to perform searches
                    // over the concattenated list.
                    ListView listViewCombined = new ListView();

                    // Capture the SSMC-installable updates
                    foreach (ListViewItem lvi in listView_RemoteQuaraTixs.Items)
                    {
                        listViewCombined.Items.Add((ListViewItem)lvi.Clone());
                    }

                    // Capture the Driver Pack updates
                    foreach (ListViewItem lvi in listView_LocalQuaraTixs.Items)
                    {
                        listViewCombined.Items.Add((ListViewItem)lvi.Clone());
                    }
                    

                    frmFindModel = new FormFindModel(m_ccCatalogClass, m_logClass, listViewCombined, iQuaraTixNumberIndex, findThis);
                }
                if(frmFindModel.ShowDialog() == DialogResult.OK)
                {
                    this.UseWaitCursor = true;
                    try
                    {
                        // The selected paths MUST be checked boxes
                        string[] selectedPaths = frmFindModel.GetSelectedPaths();

                        // The UNselected paths will ALWAYS be unchecked boxes (if present).
                        string[] unselectedPaths = frmFindModel.GetUnSelectedPaths();

                        foreach (ListViewItem lvi in listView_RemoteQuaraTixs.Items)
                        {
                            // Process the listItems that are SELECTED by user
                            foreach (string path in selectedPaths)
                            {
                                // Each path from the dialog must contain a space. The text before
                                // the first space is matched by containment against the QuaraTix
                                // number column.
                                if (lvi.SubItems[iQuaraTixNumberIndex].Text.Contains(path.Substring(0, path.IndexOf(" "))))
                                {
                                    lvi.Checked = true;
                                }
                            }

                            // Process the UNselected items to ensure <unchecked>
                            foreach (string path in unselectedPaths)
                            {
                                if (lvi.SubItems[iQuaraTixNumberIndex].Text.Contains(path.Substring(0, path.IndexOf(" "))))
                                {
                                    lvi.Checked = false;
                                }
                            }
                        }    // end foreach (ListViewItem lvi in listView_RemoteQuaraTixs.Items) 

                        // The local list is updated only in driver pack mode, because only then
                        // did the dialog search the combined list.
                        if (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.DriverPackMode)
                        {

                            foreach (ListViewItem lvi in listView_LocalQuaraTixs.Items)
                            {
                                // Process the listItems that are SELECTED by user
                                foreach (string path in selectedPaths)
                                {
                                    if (lvi.SubItems[iQuaraTixNumberIndex].Text.Contains(path.Substring(0, path.IndexOf(" "))))
                                    {
                                        lvi.Checked = true;
                                    }
                                }

                                // Process the UNselected items to ensure <unchecked>
                                foreach (string path in unselectedPaths)
                                {
                                    if (lvi.SubItems[iQuaraTixNumberIndex].Text.Contains(path.Substring(0, path.IndexOf(" "))))
                                    {
                                        lvi.Checked = false;
                                    }
                                }
                            }    // end foreach (ListViewItem lvi in listView_LocalQuaraTixs.Items) 
                        }    // end if (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.DriverPackMode)
                    }
                    catch (Exception ex)
                    {
                        m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
                    }

                }    // end if(frmFindModel.ShowDialog() == DialogResult.OK) {...}

            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
            }
            finally
            {
                this.UseWaitCursor = false;

                // Resort intelligently by using the custom comparer:
                listView_RemoteQuaraTixs.ListViewItemSorter = new ListViewItemCheckboxComparer();

                // Cause the sort to happen automatically
                listView_RemoteQuaraTixs.Sort();

                // Display the rows in different colors
                ColorListViewRows(listView_RemoteQuaraTixs);

                listView_RemoteQuaraTixs.EndUpdate();
                listView_RemoteQuaraTixs_ItemChecked(null, null);
                                                
            }
        }

        // -----------------------------------------------------
        // Tools menu and tool strip button (Select 
        // "SSM Compliant QuaraTixs" click event.  This button:
        // - checks QuaraTixs in the list views that are
        //   SSM compliant
        // -----------------------------------------------------

        private void toolStripMenuItem_SSMCompliant_Click
            (object sender, System.EventArgs e)
        {
            string sMethodName = "toolStripMenuItem_SelectCritical_Click()";

            try
            {
                this.UseWaitCursor = true;

                int iInstallableColumn;

                // Check all QuaraTixs that are SSM compliant in
                // SSMC and Driver Pack modes.  Check all QuaraTixs
                // that are installable in the other modes.
                if ((iInstallableColumn =
                    m_ccConfigurationClass.GetColumnIndex(listView_RemoteQuaraTixs,
                    ((m_ascAppStateClass.AppMode == AppStateClass.eAppMode.DriverPackMode)
                    || (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.SSMCMode)) ?
                    m_ccConfigurationClass.constSSMCompliant : m_ccConfigurationClass.constInstallable)) >= 0)
                {
                    listView_RemoteQuaraTixs.BeginUpdate();
                    foreach (ListViewItem lvi in listView_RemoteQuaraTixs.Items)
                    {
                        Application.DoEvents();

                        this.Update();

                        if (string.Equals(lvi.SubItems[iInstallableColumn].Text.Trim(),
                            "yes", StringComparison.OrdinalIgnoreCase))
                        {
                            lvi.Checked = true;
                        }
                        
                        
                    }

                    foreach (ListViewItem lvi in listView_LocalQuaraTixs.Items)
                    {
                        Application.DoEvents();

                        this.Update();

                        if (string.Equals(lvi.SubItems[iInstallableColumn].Text.Trim(),
                            "yes", StringComparison.OrdinalIgnoreCase))
                        {
                            lvi.Checked = true;
                        }
                        
                    }
                }

            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
            }
            finally
            {
                this.UseWaitCursor = false;
                listView_RemoteQuaraTixs.EndUpdate();
                listView_RemoteQuaraTixs_ItemChecked(null, null);
            }
        }

        // -----------------------------------------------------
        // Main DOWNLOAD button on the tool strip. This button:
        // - Moves the selected QuaraTixs into the list of downloads
        // - Sets m_iTotalQuaraTixsToDownload to the number of
        //   checked QuaraTixs
        // - Shows the EULA and the driver pack interview when needed
        // - Starts downloading the QuaraTixs one after the other
        // -----------------------------------------------------
        private void toolStripButton_Download_Click(object sender, System.EventArgs e)
        {
            string sMethodName = "toolStripButton_Download_Click()";

            try
            {

                // Add the selected quaratixs into the list of active downloads
                MoveFromLocalToRemote();

                listView_LocalQuaraTixs.Enabled = false;
                listView_LocalQuaraTixs.StateImageList = this.imageList_LocalQuaraTixs;
                m_iNumberOfQuaraTixsDownloading = 0;

                m_ascAppStateClass.BuildDriverPacking = false;

                // Download/Check the QuaraTixs as usual
                if (_pool_download == null)
                {
                    // A semaphore with no free slot and a maximum of one is created here, and the
                    // Release(1) below opens that single slot. Downloads are therefore admitted
                    // one at a time. An existing semaphore from an earlier run is closed and
                    // replaced, so a new run always starts with exactly one slot.
                    _pool_download = new Semaphore(0, 1);
                }
                else
                {
                    _pool_download.Close();
                    _pool_download = new Semaphore(0, 1);
                }// end if..else

                // This hands out the only slot. A second Release before it is taken would exceed
                // the maximum count of one and throw SemaphoreFullException.
                _pool_download.Release(1);

                // Save the image column widths and the column widths
                SaveProductConfigurationIfNecessary();

                // This count is taken after MoveFromLocalToRemote, so it includes the QuaraTixs
                // just moved into the remote list.
                m_iTotalQuaraTixsToDownload = listView_RemoteQuaraTixs.CheckedItems.Count;

                // Downloads are allowed only when initialization finished with code 0. Any other
                // value only shows a message.
                if (m_ascAppStateClass.InitializationCode == AppStateClass.eInitializationCode.Success)
                {
                    // Clear the cancel download flag.

                    m_ascAppStateClass.CancelDownload = false;

                    // Display the warning for downloading all
                    // QuaraTixs can consume a huge amount of bandwidth
                    DisplayDownloadWarningIfNecessary();


                    if (m_ascAppStateClass.BuildDriverPack)
                    {
                        if (this.toolStripComboBox_DownloadAction.SelectedIndex == 1)
                        {
                            string strMsg = "";
                            long lSizeInKB = GetNextQuaraTixSizeFromListView(out strMsg);

                            // 4194304 KB = 4096 MB = 4 GB
                            if (lSizeInKB > 4194304)
                            {
                                strMsg = string.Format(MessageBoxStrings.constMessage_CABOver4GB,
                                    ConvertToByteString(lSizeInKB * 1024));
                                MessageBox.Show(strMsg, constApplicationName,
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);

                                // Returning here leaves the list views disabled and the counters
                                // set above unchanged. Nothing is queued for download.
                                return;
                            }
                        }

                        // The EULA is shown only on the first download of the session. If the user
                        // declines, DisplayEula returns false and nothing is downloaded.
                        if (!this.m_ascAppStateClass.EulaShownOnce)
                        {
                            if (DisplayEula())
                            {
                                // The driver pack interview runs only when no input directory is
                                // set yet. It starts the download itself on OK, so the click ends
                                // after it.
                                if ((m_dpb.InputDirectory.Length == 0) && (! DisplayDriverPackInterview()))
                                {
                                    return;
                                }
                                
                                // Ensure we have a fresh copy of each
                                // QuaraTix present, so calculate the 
                                // HASH comparison files will work each time.
                                //
                                DownloadAllFreshCvaFiles();
                                
                                // let download complete to update m_strDownloadedQuaratix, then process the return
                                InitializeQuaraTixsDownload();

                                // This runs after InitializeQuaraTixsDownload so the unpack
                                // directory receives the CVA files that DownloadAllFreshCvaFiles
                                // just fetched.
                                CopyFreshCvaFilesToUnpackDirectory();

                                // Reset the hash list, regenerate it later
                                m_dpb.ListHash.Clear();

                                //Clear the previous run
                                m_dpb.ListRejectedQuaraTixs.Clear();
                                m_dpb.ListDownloadedFailed.Clear();

                                //Close and copy existing log
                                m_logClass.LogClose();
                                // The log is closed before it is archived and reopened afterwards
                                // under the same file name, so the archive holds the previous run.
                                // The new run logs to the reopened file.
                                SaveLogArchive();
                                m_logClass.LogOpen(m_logClass.LogFilename, false);

                                // This starts the chain. Each later QuaraTix is expected to be
                                // fetched from the completion path, not from this loop.
                                GetNextQuaraTixAndDownload();
                            }
                        }
                        else
                        {
                            if ((m_dpb.InputDirectory.Length == 0) && (! DisplayDriverPackInterview()))
                            {
                                return;
                            }
                            
                            // Ensure we have a fresh copy of each
                            // QuaraTix present, so calculate the 
                            // HASH comparison files will work each time.
                            DownloadAllFreshCvaFiles();

                            // let download complete to update m_strDownloadedQuaratix, then process the return
                            InitializeQuaraTixsDownload();

                            CopyFreshCvaFilesToUnpackDirectory();

                            // Reset the hash list, regenerate it later
                            m_dpb.ListHash.Clear();

                            //Clear the previous run
                            m_dpb.ListRejectedQuaraTixs.Clear();
                            m_dpb.ListDownloadedFailed.Clear();

                            //Close and copy existing log
                            m_logClass.LogClose();
                            SaveLogArchive();
                            m_logClass.LogOpen(m_logClass.LogFilename, false);

                            GetNextQuaraTixAndDownload();
                        }
                    }
                    else if ((m_ascAppStateClass.LaunchInstaller == true) ||
                        (m_ascAppStateClass.LaunchExtract == true))
                    {
                        if (!m_ascAppStateClass.EulaShownOnce)
                        {
                            if (DisplayEula())
                            {
                                InitializeQuaraTixsDownload();
                                // Reset the hash list, regenerate it later
                                m_dpb.ListHash.Clear();
                                GetNextQuaraTixAndDownload();
                            }
                        }
                        else
                        {
                            InitializeQuaraTixsDownload();
                            // Reset the hash list, regenerate it later
                            m_dpb.ListHash.Clear();
                            GetNextQuaraTixAndDownload();
                        }
                    }
                    else
                    {
                        InitializeQuaraTixsDownload();
                        // Reset the hash list, regenerate it later
                        m_dpb.ListHash.Clear();
                        GetNextQuaraTixAndDownload();
                    }
                }
                else
                {
                    ShowAndLogMessage(MessageBoxStrings.constMessage_DownloadNotAllowed,
                        constHPCaption, (int)FormMessageBox.enumMessageType.Warning);
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
            }
        }

        // -----------------------------------------------------
        // Cancel button on the tool strip.  This button:
        // - Re-enables the local QuaraTixs list view
        // - Sets the global m_ascAppStateClass.CancelDownload flag
        //   to true
        // - Cancels any asynchronous downloads in progress
        // - If the program is in Autodownload mode, this
        //   routine calls EndAutoDownload()
        //   to restore the user interface to is pre-downloading mode
        // -----------------------------------------------------
        private void toolStripButton_CancelDownload_Click(object sender, System.EventArgs e)
        {
            string sMethodName = "toolStripButton_CancelDownload_Click()";

            try
            {
                listView_LocalQuaraTixs.StateImageList = null;
                listView_LocalQuaraTixs.Enabled = true;

                // Ensure we are still in the downloading mode
                if (m_eApplicationState == enumApplicationState.QuaraTixDownloading)
                {
                    this.m_ascAppStateClass.CancelDownload = true;
                    CancelDownload(m_xcopy1);
                    CancelDownload(m_wcWebClient);
                    CancelDownload(m_wcWebClient1);
                    CancelDownload(m_wcWebClient2);
                    CancelDownload(m_wcWebClient3);
                    CancelDownload(m_wcWebClient4);
                    CancelDownload(m_wcWebClient5);

                    // The count is read once before the loop because each pass removes element 0
                    // and the list shrinks. Indexing by i would skip entries.
                    int number_of_instances = m_BITSInstances.Count;
                    for (int i = 0; i < number_of_instances; i++)
                    {
                        CancelDownload(m_BITSInstances[0]);
                        m_BITSInstances.RemoveAt(0);
                    }
                    if (downloadJob2 != null)
                    {
                        downloadJob2.Cancel();
                    }

                        if (m_ascAppStateClass.AutoDownload == true)
                    {
                        EndAutoDownload();
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
            }
        }

        private void CancelDownload(XCopy bc)
        {
            if (bc != null)
            {
                // Only an unfinished copy is aborted. The pause gives the asynchronous abort time
                // before the partial destination file is deleted. A copy at 100% keeps its file.
                if (bc.FilePercentCompleted < 100)
                {
                    bc.AbortCopyAsync();
                    Thread.Sleep(800);
                    File.Delete(bc.FileDestination);
                }
            }
        }

        private void CancelDownload(WebClient bc)
        {
            if (bc != null)
            {
                // Only a WebClient that still has an operation running is cancelled.
                if (bc.IsBusy)
                {
                    bc.CancelAsync();
                }
            }
        }
        private void CancelDownload(BitsClass bc)
        {
            // Only a busy BITS job is cancelled. Idle instances are left as they are.
            if (bc.IsBusy())
            {
                bc.CancelJob();
            }
        }
        // -----------------------------------------------------
        // Download CVA files Menu and tool strip button click event.
        // This button:
        // - downloads only the .CVA file for all QuaraTixs in the
        //   master QuaraTix list
        // This button gets enabled by:
        // - Setting the show all QuaraTixs checkbox
        //   (both on the Columns menu and on the tool strip)
        // -----------------------------------------------------
        private void toolStripButton_UpdateCVAFiles_Click(object sender, System.EventArgs e)
        {
            String sMethodName = "toolStripButton_UpdateCVAFiles_Click()";
            
            try
            {
                this.toolStripButton_UpdateCVAFiles.Enabled = false;

                // Temporarily turn on CVA file downloading;
                // save the setting so you can restore the value later.
                //
                bool DownloadCvaFilesSaved = m_ascAppStateClass.DownloadCvaFiles;
                // CVA downloading is forced on for both passes. The user's setting is restored
                // afterwards.
                m_ascAppStateClass.DownloadCvaFiles = true;


                // downloadchecktype 0 = download Cvas (hash)
                DownloadSpecialFiles(listView_LocalQuaraTixs, 0);
                // downloadchecktype 1 = download BCast files
                DownloadSpecialFiles(listView_LocalQuaraTixs, 1);

                m_ascAppStateClass.DownloadCvaFiles = DownloadCvaFilesSaved;
                this.toolStripButton_UpdateCVAFiles.Enabled = true;

                ShowAndLogMessage(MessageBoxStrings.constMessage_CVAFileUpdateCompleted,
                      constHPCaption, (int)FormMessageBox.enumMessageType.Information);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
            }
        }
 

        // -----------------------------------------------------
        // Menu "DownloadDirectory" click event handler.
        // This routine opens the download directory in Explorer.
        // -----------------------------------------------------
        private void toolStripMenuItem_DownloadDirectory_Click(object sender, System.EventArgs e)
        {
            String sMethodName = "toolStripMenuItem_DownloadDirectory_Click()";
            try
            {
                Process.Start(constExplorerFilename,
                        m_ccConfigurationClass.DownloadDirectory);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
            }
        }

        // -----------------------------------------------------
        // Menu "Unpack Directory" click event handler.
        // This routine opens the directory the QuaraTixs are
        // unpacked into in Explorer.
        // -----------------------------------------------------
        private void toolStripMenuItem_UnpackDirectory_Click(object sender, System.EventArgs e)
        {
            String sMethodName = "toolStripMenuItem_UnpackDirectory_Click()";
            try
            {
                // Driver pack mode opens its own unpack directory. Otherwise option 0 means files
                // unpack in the download directory.
                if (m_ascAppStateClass.BuildDriverPack)
                {
                    Process.Start(constExplorerFilename, m_ascAppStateClass.DpbUnpackDirectory);
                }
                else if (m_ccConfigurationClass.UnpackStructureOption == (int)enumDestinationStructureOption.UnpackQuaraTixIntoDownloadSubdirectory)
                {
                    Process.Start(constExplorerFilename,
                        m_ccConfigurationClass.DownloadDirectory);
                }   // end if (m_ccConfigurationClass.UnpackStructureOption == 0)
                else
                {
                    Process.Start(constExplorerFilename,
                            m_ccConfigurationClass.UnpackDirectory);
                }   // end if (m_ccConfigurationClass.UnpackStructureOption != 0)
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
            }
        }

        // -----------------------------------------------------
        // Button "download directory click event.  This button:
        // - calls explorer to view the download directory
        // -----------------------------------------------------
        private void toolStripButton_OpenDownloadDirectory_Click(object sender, System.EventArgs e)
        {
            String sMethodName = "toolStripButton_OpenDownloadDirectory_Click()";
            try
            {
                Process.Start(constExplorerFilename,
                       m_ccConfigurationClass.DownloadDirectory);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
            }
        }


        // -----------------------------------------------------
        // Menu click events
        // ListView       Radio button handler
        // -----------------------------------------------------
        private void toolStripMenuItem_ViewRemoteQuaraTixReleaseNotes_Click(object sender, System.EventArgs e)
        {
            String sMethodName = "toolStripMenuItem_ViewRemoteQuaraTixReleaseNotes_Click()";
            try
            {
                ViewQuaraTixReleaseNotes(listView_RemoteQuaraTixs);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
            }

        }
        private void toolStripMenuItem_ViewRemoteQuaratixCVA_Click(object sender, System.EventArgs e)
        {
            String sMethodName = "toolStripMenuItem_ViewRemoteQuaratixCVA_Click()";
            try
            {
                ViewQuaraTixCVAFile(listView_RemoteQuaraTixs);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
            }
        }
        private void toolStripMenuItem_HideRemoteQuaraTix_Click(object sender, System.EventArgs e)
        {
            String sMethodName = "toolStripMenuItem_HideRemoteQuaraTix_Click()";
            try
            {
                HideSelectedQuaraTix(listView_RemoteQuaraTixs);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
            }
        }

        private void toolStripMenuItem_ViewLocalQuaraTixReleaseNotes_Click(object sender, System.EventArgs e)
        {
            String sMethodName = "toolStripMenuItem_ViewLocalQuaraTixReleaseNotes_Click()";
            try
            {
                ViewQuaraTixReleaseNotes(listView_LocalQuaraTixs);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
            }
        }
        private void toolStripMenuItem_ViewLocalQuaraTixCVA_Click(object sender, System.EventArgs e)
        {
            String sMethodName = "toolStripMenuItem_ViewLocalQuaraTixCVA_Click()";
            try
            {
                ViewQuaraTixCVAFile(listView_LocalQuaraTixs);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
            }
        }

        private void toolStripMenuItem_InstallManually_Click(object sender, EventArgs e)
        {
            String sMethodName = "toolStripMenuItem_InstallManually_Click()";
            try
            {
                InstallThisQuaraTixManually(listView_LocalQuaraTixs);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
            }
        }

        private bool DownloadWithBITS(string url, string filename, string spid)
        {
            SolutionsFrameworkService.HPDIA.Bits.BGAuthCredentials credentials = new SolutionsFrameworkService.HPDIA.Bits.BGAuthCredentials();
            string sMethodName = "DownloadWithBITS()";

            // An empty job id means no BITS job exists yet. Otherwise the job with the stored id
            // is fetched and reused.
            if (this.DownloadJobId == Guid.Empty)//job is not created, then create new
            {
                try
                {
                    bcm.CreateJob("Application Update", SolutionsFrameworkService.HPDIA.Bits.BG_JOB_TYPE.BG_JOB_TYPE_DOWNLOAD, out this.DownloadJobId, out this.downloadJob);
                }
                catch (Exception jobEx)
                {
                    m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, jobEx.Message));
                }

                if (downloadJob != null)
                {
                    try
                    {
                        this.downloadJob2 = this.downloadJob as SolutionsFrameworkService.HPDIA.Bits.IBackgroundCopyJob2;
                        string download_id = DownloadJobId.ToString();
                        // The job id is appended to the URL as a query string. For example,
                        // "…/sp12345.exe" becomes "…/sp12345.exe?jobId=<guid>".
                        string baseurl_with_jobid = url + "?jobId=" + download_id;
                        m_logClass.LogStatus(string.Format("[{0}] - {1}", sMethodName, baseurl_with_jobid));
                        // Files are added only when a new job is created. A reused job keeps the
                        // files it already had.
                        downloadJob2.AddFile(baseurl_with_jobid, filename);
                    }
                    catch (Exception DLEx)
                    {
                        m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, DLEx.Message));
                    }
                }
            }
            else
            {
                try
                {
                    bcm.GetJob(ref this.DownloadJobId, out downloadJob);
                }
                catch (Exception jobEx)
                {
                    m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, jobEx.Message));
                }
            }
            // downloadJob2 is set only in the branch that creates a job. On the reuse branch it
            // still holds the interface from the previous call.
            if (downloadJob2 != null)
            {
                try
                {
                    SolutionsFrameworkService.HPDIA.Bits.BG_JOB_PRIORITY priority = SolutionsFrameworkService.HPDIA.Bits.BG_JOB_PRIORITY.BG_JOB_PRIORITY_FOREGROUND;

                    SolutionsFrameworkService.HPDIA.Bits.BG_JOB_PROXY_USAGE pUsage;
                    int proxyOption = m_scSettingsClass.ProxyOption;
                    // 0 means no proxy, 1 means the system proxy settings, and 2 means an explicit
                    // server. Any other value leaves the job's proxy settings untouched.
                    switch (proxyOption)
                    {
                        case (int)SettingsClass.EnumProxyOption.NoProxy:
                            pUsage = SolutionsFrameworkService.HPDIA.Bits.BG_JOB_PROXY_USAGE.BG_JOB_PROXY_USAGE_NO_PROXY;
                            downloadJob.SetProxySettings(pUsage, null, null);
                            break;
                        case (int)SettingsClass.EnumProxyOption.UseIEProxySetting:
                            pUsage = SolutionsFrameworkService.HPDIA.Bits.BG_JOB_PROXY_USAGE.BG_JOB_PROXY_USAGE_PRECONFIG;
                            downloadJob.SetProxySettings(pUsage, null, null);
                            break;
                        case (int)SettingsClass.EnumProxyOption.UseCustomProxy:
                            pUsage = SolutionsFrameworkService.HPDIA.Bits.BG_JOB_PROXY_USAGE.BG_JOB_PROXY_USAGE_OVERRIDE;
                            string proxySetting = "http=" + "http://";
                            proxySetting += m_scSettingsClass.HttpProxyServer;
                            proxySetting += ":";
                            proxySetting += m_scSettingsClass.HttpProxyPort;
                            downloadJob.SetProxySettings(pUsage, proxySetting, null);
                            // Basic credentials are attached only for the explicit proxy and only
                            // when a login is required.
                            if (m_scSettingsClass.ProxyLoginRequired == true)
                            {
                                credentials.Credentials.Basic.Username = m_scSettingsClass.ProxyUserName;
                                credentials.Credentials.Basic.Password = m_scSettingsClass.ProxyUserPassword;
                                credentials.Scheme = SolutionsFrameworkService.HPDIA.Bits.BGAuthScheme.Basic;
                                credentials.Target = SolutionsFrameworkService.HPDIA.Bits.BGAuthTarget.Proxy;
                                this.downloadJob2.SetCredentials(ref credentials);
                            }
                            break;
                    }
                    try
                    {
                        priority = SolutionsFrameworkService.HPDIA.Bits.BG_JOB_PRIORITY.BG_JOB_PRIORITY_FOREGROUND;
                    }
                    catch (Exception ex)
                    {
                        m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
                    }
                    downloadJob2.SetPriority(priority);
                    // BITS takes these values in seconds: it waits at least 100 s between retries
                    // and gives up after 10000 s without progress.
                    downloadJob2.SetMinimumRetryDelay(100);
                    downloadJob2.SetNoProgressTimeout(10000);
                    // Resume actually starts the transfer. A BITS job stays suspended until it is
                    // resumed.
                    downloadJob2.Resume();

                    // A QuaraTix id containing "NA" marks a cached file. Its hash slot is left
                    // unchanged.
                    if (!spid.Contains("NA"))//downlaoding quaratix, no cached file
                    {
                        // ListHash and ListSelectedQuaraTixs are treated as parallel lists: the
                        // hash slot at index i belongs to the QuaraTix at the same index.
                        for (int i = 0; i < m_dpb.ListHash.Count; i++)
                        {
                            if (m_dpb.ListSelectedQuaraTixs[i] == spid)
                            {
                                m_dpb.ListHash[i] = downloadJob2.GetHashCode().ToString();
                                break;
                            }//end if
                        }//end for
                    }//end if
                    BCMErrCnt = 0;
                    // The timer then polls the job. BCMErrCnt is reset so errors from an earlier
                    // job are not counted against this one.
                    BCM_Timer.Enabled = true;
                    return true;
                }
                catch (Exception ex)
                {
                    m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
                }
            }
            // This is reached when no job interface was obtained or setup threw. The caller gets
            // false and the next call starts without a job interface.
            downloadJob2 = null;
            return false;
        }


    }
}
