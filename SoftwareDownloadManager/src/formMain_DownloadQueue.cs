using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Net;
using IXVEVO.Libraries;
using IXVEVO.Libraries.Cva;
using IXVEVO.Libraries.DriverPackBuilder;
using System.Runtime.InteropServices.ComTypes;




namespace SoftwareDownloadManager
{
    public partial class formMain : Form
    {
        public AppStateClass m_ascAppStateClass;
        private void StartApplication()
        {
            string strRoutineName = "StartApplication()";
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                m_eApplicationState = enumApplicationState.CatalogRead;
                SetApplicationState(enumApplicationState.CatalogRead);

                // make sure we do not try to load data before app is run
                UpdateProgressUI(false);

                // launch read catalog thread
                frmProgress = new FormProgress(this, m_logClass);
                frmProgress.Hidden = m_ascAppStateClass.RunHidden;
                Thread thread = new Thread(CheckForUpdatesStart);
                thread.IsBackground = true;
                thread.Start();

                // Maximize Window
                this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, e.Message));
            }
            m_logClass.LogRoutineOut(strRoutineName);
        }

        private void UpdateProgressUI(bool bIsDataLoaded)
        {
            string strRoutineName = "UpdateProgressUI()";
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                // are we ready to show the UI?
                if (bIsDataLoaded == true && frmProgress != null)
                {
                    frmProgress.UpdateCompleted();

                    // switch to main program UI only if there are no "fatal" errors 
                    if (m_ascAppStateClass.ToolUpdateRequired == false)
                    {
                        // An MD5 mismatch deletes the downloaded catalog before closing, so the
                        // next start does not reuse a corrupt file.
                        if (m_ascAppStateClass.InitializationCode != AppStateClass.eInitializationCode.Md5Mismatch)
                        {
                            if (m_ascAppStateClass.InitializationCode == AppStateClass.eInitializationCode.Success)
                            {
                                ContinueStartApplication();
                            }
                            else if (m_ascAppStateClass.AutoDownload == false && !m_ascAppStateClass.RunHidden)
                            {
                                if (PromptMessage(MessageBoxStrings.constPrompt_InitializationError, constHPCaption) == true)
                                {
                                    SendEmail(3);
                                }
                                ShowAndLogMessage(MessageBoxStrings.constMessage_CheckConnection, constHPCaption, (int)FormMessageBox.enumMessageType.Error);

                                ContinueStartApplication();
                            }
                            else
                            {
                                m_logClass.LogError("Initialization problem encountered during AutoReport or AutoDownload -- exiting application");
                                this.Close();
                            }
                        }
                        else
                        {
                            ShowAndLogMessage(MessageBoxStrings.constMessage_Md5Mismatch, constHPCaption, (int)FormMessageBox.enumMessageType.Warning);
                            File.Delete(m_ccCatalogClass.OriginalCatalogFilename);
                            this.Close();
                        }
                    }
                    else
                    {
                        // The UpdateTool file has been found, close the application
                        this.Close();
                    }
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, e.Message));
            }
            m_logClass.LogRoutineOut(strRoutineName);
        }

        // top-most modal dialog box to report catalog reading progress
        private void ShowProgressUI(bool bVisible)
        {
            string strRoutineName = "ShowProgressUI()";
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                if(frmProgress != null)
                {
                    if (m_ascAppStateClass.AutoDownload == false && m_ascAppStateClass.RunHidden == false)
                    {
                        if (bVisible == true)
                        {
                            frmProgress.Left = (Screen.PrimaryScreen.WorkingArea.Width - frmProgress.Width) / 2;
                            frmProgress.Top = (Screen.PrimaryScreen.WorkingArea.Height - frmProgress.Height) / 2;
                        }
                        else
                        {
                            frmProgress.Left = 0;
                            frmProgress.Top = 0;
                        }
                    }
                    else
                    {
                        // In automatic or hidden runs the progress form is minimized instead of
                        // centered.
                        frmProgress.WindowState = FormWindowState.Minimized;
                    }
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, e.Message));
            }
            m_logClass.LogRoutineOut(strRoutineName);
        }

        // show an informational progress dialog
        private void ShowProgressDialog(string strMessage)
        {
            string strRoutineName = "ShowProgressDialog()";
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                frmProgress = new FormProgress(this, m_logClass);
                frmProgress.Hidden = m_ascAppStateClass.RunHidden;
                if (!m_ascAppStateClass.RunHidden)
                {
                    frmProgress.Show();
                }
                frmProgress.UpdateStatusState(strMessage);
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, e.Message));
            }
            m_logClass.LogRoutineOut(strRoutineName);
        }

        // update progress dialog information status message
        private void UpdateProgressMessage(string strMessage)
        {
            string strRoutineName = "UpdateProgressMessage()";
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                frmProgress.UpdateStatusState(strMessage);
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, e.Message));
            }
            m_logClass.LogRoutineOut(strRoutineName);
        }

        // close progress informational dialog
        private void StopProgressDialog()
        {
            string strRoutineName = "StopProgressDialog()";
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                frmProgress.UpdateCompleted();
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, e.Message));
            }
            m_logClass.LogRoutineOut(strRoutineName);
        }

        // warn the user if he has not checked all the items in SSM mode
        private void DisplayDownloadWarningIfNecessary()
        {
            string strRoutineName = "DisplayDownloadWarningIfNecessary()";
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                if (m_ascAppStateClass.LaunchInstaller)
                {
                    int iNumberOfSSMQuaraTixsChecked = GetNumberOfRemoteSSMQuaraTixsChecked();
                    int iNumberOfCheckedRemoteQuaraTixs = listView_RemoteQuaraTixs.CheckedItems.Count;
                    // A warning appears when fewer checked QuaraTixs are installable through SSM
                    // than the total checked for download.
                    if (iNumberOfSSMQuaraTixsChecked < iNumberOfCheckedRemoteQuaraTixs)
                    {
                        ShowAndLogMessage(MessageBoxStrings.constMessage_NotAllSelectedQuaraTixsWillInstall, constHPCaption, (int)FormMessageBox.enumMessageType.Information);
                    }
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, e.Message));
            }
            m_logClass.LogRoutineOut(strRoutineName);
        }
        private bool DisplayDriverPackInterview()
        {
            string strRoutineName = "DisplayDriverPackInterview()";
            m_logClass.LogRoutineIn(strRoutineName);
            bool bAgreeToTerms = false;

            try
            {
                // The wizard collects the driver pack name, author, OS bitness, format and
                // QuaraTixs; the Wizard button's handler takes them over and, on OK, starts the
                // download itself, so the click that asked for the interview goes no further
                toolStripButton_Wizard_Click(null, null);
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, e.Message));
            }

            m_logClass.LogRoutineOut(strRoutineName);

            return bAgreeToTerms;
        }

        // display Eula terms
        private bool DisplayEula()
        {
            string strRoutineName = "DisplayEula()";
            m_logClass.LogRoutineIn(strRoutineName);
            bool bAgreeToTerms = false;

            try
            {
                FormEula frmEula = new FormEula();
                if (frmEula.ShowDialog() == DialogResult.OK)
                {
                    m_ascAppStateClass.EulaShownOnce = true;
                    bAgreeToTerms = true;
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, e.Message));
            }

            m_logClass.LogRoutineOut(strRoutineName);

            return bAgreeToTerms;
        }

        // download variables initialization
        private void InitializeQuaraTixsDownload()
        {
            string strRoutineName = "InitializeQuaraTixsDownload()";
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                m_logClass.LogStatus("Starting download of selected QuaraTixs");

                SetApplicationState(enumApplicationState.QuaraTixDownloading);

                toolStripButton_FindModel.Enabled = false;
                toolStripButton_Wizard.Enabled = false;
                toolStripMenuItem_OpenCatalogZip.Enabled = false;
                toolStripMenuItem_CheckForUpdate.Enabled = false;
                toolStripMenuItem_RecentConfigurationFiles.Enabled = false;
                toolStripDropDownButton_Select.Enabled = false;

                m_iNumberOfQuaraTixsDownloaded = 0;
                m_listFailedQuaraTixs.Clear();
                m_listBadQuaraTixs.Clear();
                m_listBadQuaraTixsModels.Clear();
                m_listBadFiles.Clear();
                m_listBadFilesModels.Clear();

                m_dpb.ListSelectedQuaraTixs.Clear();
                m_dpb.ListDownloadedQuaraTixs.Clear();

                // The unpack directory is cleared on every run unless the debug override asks to
                // keep the unpacked files.
                if (!System.IO.Directory.Exists(m_ascAppStateClass.DpbUnpackDirectory))
                {
                    System.IO.Directory.CreateDirectory(m_ascAppStateClass.DpbUnpackDirectory);
                }
                else if (!m_ocOverrideClass.DebugDriverPack_DoNotUnpack)
                {
                    ClearDirectory(m_ascAppStateClass.DpbUnpackDirectory);
                }

                m_listUnpacksRunning.Clear();
                m_listDpbUnpacksRunning.Clear();

                if (m_ascAppStateClass.LaunchInstaller)
                {
                    // prep for install
                    ClearDirectory(m_scSettingsClass.SSMDirectory);
                    ClearDirectory(m_scSettingsClass.SSMDataDirectory);
                    m_ascAppStateClass.NumberOfQuaraTixsToInstall = 0;
                }

                // The status is reset to zero of the total before any download starts.
                UpdateStatusDownloading(0, m_iTotalQuaraTixsToDownload);
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, e.Message));
            }
            m_logClass.LogRoutineOut(strRoutineName);
        }
        private void GetNextQuaraTixAndDownload()
        {
            string strRoutineName = "GetNextQuaraTixAndDownload()";
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                // Waits up to one second for a slot in the download pool. On timeout the whole
                // body is skipped, including the completion check further down, so nothing is
                // started and the run is not finished on this pass.
                if (_pool_download.WaitOne(1000))
                {
                    string strQuaraTixId = "";
                    if (GetNextQuaraTixId(out strQuaraTixId))
                    {
                        // Caps concurrent downloads. With ServerOption 0 up to m_MaxDownloadNum
                        // run at once, and with any other option only one runs. For example, with
                        // m_MaxDownloadNum = 4 and 4 already downloading, the id is left where it
                        // is and the code falls through to the completion check.
                        if (m_iNumberOfQuaraTixsDownloading < (m_ccConfigurationClass.ServerOption == 0 ? m_ccConfigurationClass.m_MaxDownloadNum : 1))
                        {
                            listView_RemoteQuaraTixs.Enabled = false;
                            treeView_QuaraTixsForMyPC.Enabled = false;
                            triStateTreeView_QuaraTixs.Enabled = false;
                          
                            // The id must be taken off the list view before the counters move.
                            // Otherwise the recursive call below would pick the same id again.
                            MoveNextQuaraTixIdFromListView();
                            if (m_slcQuaraTixListClass != null)
                                m_slcQuaraTixListClass.m_iIndex++;
                            m_iNumberOfQuaraTixsDownloading++;
                            try
                            {
                                // Gives back the slot taken by WaitOne above, so the recursive
                                // call can take it again. Failures are only logged and the loop
                                // goes on regardless.
                                _pool_download.Release(1);  //get next quaratix to download
                            }
                            catch (Exception e)
                            {
                                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, e.Message));
                            }
                            if (m_ascAppStateClass.BuildDriverPack)
                            {
                                // BEGIN - Driver Pack build version of download code

                                string strCvaFilename = Path.Combine(BuildDownloadDirectory(strQuaraTixId),
                                    GenerateQuaraTixFilenameFromID(strQuaraTixId, "cva"));
                                m_dpb.ListSelectedQuaraTixs.Add(strQuaraTixId);

                                // NOTE: This may post back a value after the first download completes, not
                                // all hashes appearing at the start of a download.  We'll have to merge the ListHash
                                // with the ListDownloadedQuaraTixs later on to make sure we get them all.
                                m_dpb.ListHash.Add("9999");

                                // The driver-pack path needs the .cva file already in the download
                                // directory. Without it the QuaraTix is counted as done and
                                // recorded as failed, so the totals still reach
                                // m_iTotalQuaraTixsToDownload.
                                if (File.Exists(strCvaFilename))
                                {
                                    CvaFile cva = new CvaFile(m_logClass, strCvaFilename);
                                    if (m_dpb.IsQuaraTixDpbCompliantFromCvaOrDpbFile(cva))
                                    {

                                        // A false return means neither the primary nor the
                                        // failsafe source had the file. The QuaraTix is then
                                        // counted as downloaded and its downloading slot is freed,
                                        // so the completion check can still succeed.
                                        if (FtpDownloadStart(strQuaraTixId, false) == false)
                                        {
                                            m_iNumberOfQuaraTixsDownloaded++;
                                            UpdateStatusDownloading(m_iNumberOfQuaraTixsDownloaded, m_iTotalQuaraTixsToDownload);
                                            DpbClass.BuildRecord build = new DpbClass.BuildRecord();
                                            build.Name = cva.Key_SoftwareTitle_US;
                                            build.Type = "QuaraTix Missing on FTP";
                                            build.QuaraTixID = strQuaraTixId;
                                            m_dpb.ListDownloadedFailed.Add(build);
                                            PostponeThisDownload(strQuaraTixId, true);
                                            m_iNumberOfQuaraTixsDownloading--;
                                        }
                                        // Recursion continues until no id is left or the
                                        // concurrency cap is reached. The depth grows by one frame
                                        // per QuaraTix handled without an asynchronous download.
                                        GetNextQuaraTixAndDownload(); //recursive call to move on to next quaratix
                                        return;
                                    }
                                    else
                                    {
                                        // A QuaraTix that is not compliant for the driver pack is
                                        // skipped without being downloaded. It still counts toward
                                        // the total so the run can complete.
                                        m_iNumberOfQuaraTixsDownloaded++;
                                        m_iNumberOfQuaraTixsDownloading--;
                                        UpdateStatusDownloading(m_iNumberOfQuaraTixsDownloaded, m_iTotalQuaraTixsToDownload);
                                        GetNextQuaraTixAndDownload(); //recursive call to move on to next quaratix
                                        return;
                                    }
                                }
                                else
                                {
                                    m_iNumberOfQuaraTixsDownloaded++;
                                    m_iNumberOfQuaraTixsDownloading--;
                                    DpbClass.BuildRecord build = new DpbClass.BuildRecord();
                                    build.Name = m_ccCatalogClass.GetQuaraTixNameFromId(strQuaraTixId);
                                    build.Type = "CVA Missing on FTP";
                                    build.QuaraTixID = strQuaraTixId;
                                    m_dpb.ListDownloadedFailed.Add(build);
                                    UpdateStatusDownloading(m_iNumberOfQuaraTixsDownloaded, m_iTotalQuaraTixsToDownload);
                                    GetNextQuaraTixAndDownload(); //recursive call to move on to next quaratix
                                    return;
                                }
                                //END - Driver Pack build version of download code
                            }
                            else
                            {
                                // BEGIN Download Manager version of download code

                                // NOTE: Even if a QuaraTix does not install via an SSM script or via HpSumSilent.exe,
                                //       we need to put it in the list via this ListView in order for the current version
                                //       of QuaraTixDownloadErrorLevel() to work properly if all other QuaraTixs install successfully.
                                //       Otherwise, it would generate 100% success instead of success/reboot required.
                                m_dpb.ListSelectedQuaraTixs.Add(strQuaraTixId);
                                
                                m_listLocalQuaraTixs.Add(strQuaraTixId);

                                // NOTE: This will post back a value after the first download completes, not
                                // all hashes appearing at the start of a download.  We'll have to merge the ListHash
                                // with the ListDownloadedQuaraTixs later on to make sure we get them all.
                                m_dpb.ListHash.Add("9999");

                                if (FtpDownloadStart(strQuaraTixId, false) == false)
                                {
                                    // A failed start is counted as downloaded, so that
                                    // m_iTotalQuaraTixsToDownload can still be reached and the
                                    // end-of-run block below can run.
                                    m_iNumberOfQuaraTixsDownloaded++;

                                    PostponeThisDownload(strQuaraTixId, true);
                                    m_iNumberOfQuaraTixsDownloading--;
                                }
                                GetNextQuaraTixAndDownload(); //recursive call to move on to next quaratix
                                return;

                                // END - Download Manager version of download code
                            }
                        }
                    }


                    // This block runs only once every QuaraTix has been counted as downloaded and
                    // the download was not cancelled. It is reached on each call, including the
                    // final recursive call that finds no next id.
                    if (m_iTotalQuaraTixsToDownload == m_iNumberOfQuaraTixsDownloaded)
                    {
                        if (m_ascAppStateClass.CancelDownload == false)
                        {
                            if (m_ascAppStateClass.LaunchInstaller || m_ascAppStateClass.AutoDownloadAction == AppStateClass.eAutoDownloadAction.DownInstall)
                            {
                                // In EEP mode only the packaged files are copied and the install
                                // monitor is not launched.
                                if (!m_ascAppStateClass.EepModeEnabled)
                                {
                                    SetApplicationState(enumApplicationState.QuaraTixDownloadComplete);
                                    CopyQuaraTixsForUpdateModeIfNecessary();
                                    listView_LocalQuaraTixs.CheckBoxes = false;
                                    LaunchInstallMonitor();
                                }
                                else
                                {
                                    SetApplicationState(enumApplicationState.QuaraTixDownloadComplete);
                                    CopyZipPaqsForUpdateModeIfNecessary();
                                }
                            }
                            else if (m_ascAppStateClass.BuildDriverPack && !m_ascAppStateClass.BuildDriverPacking)
                            {
                                m_ascAppStateClass.BuildDriverPacking = true;
                                StartDriverPackBuild();
                            }

                            if (!m_ascAppStateClass.AutoDownload)
                            {
                                // open failed QuaraTixs download ONLY if --noinstall option is not given
                                RetryFailedDownloads();
                            }
                            else
                            {
                                // END AutoDownload mode
                                EndAutoDownload();
                            }

                            // IMPORTANT: Report generation is only for user selected downloads and SOLELY DONE ON LOCAL PC 
                            // The report generated is moot in all other cases such as Automation etc. as LOCAL PC 
                            // is not the reference for these situations...

                            toolStripMenuItem_GenerateReport_Click(null, null);
                        }
                    }

                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, e.Message));
            }
            m_logClass.LogRoutineOut(strRoutineName);
        }

        // return the next quaratix id threadsafe
        private bool GetNextQuaraTixId(out string strQuaraTixId)
        {
            string strRoutineName = "GetNextQuaraTixId()";
            bool bStatus = false;
            strQuaraTixId = "";
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                // The source of ids depends on the mode. The list view is used for interactive
                // selection, and m_slcQuaraTixListClass is used for automatic list downloads, which
                // requires that object to be non-null in that mode.
                if (m_ascAppStateClass.AutoListDownload == false)
                {
                    bStatus = GetNextQuaraTixIdFromListView(out strQuaraTixId);
                }
                else
                {
                    bStatus = m_slcQuaraTixListClass.GetNextQuaraTixFromList(out strQuaraTixId);
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, e.Message));
            }
            m_logClass.LogRoutineOut(strRoutineName);
            return bStatus;
        }

        //complete this downloaded quaratix
        private void CompleteThisDownload(string strQuaraTixId)
        {
            string strRoutineName = "CompleteThisDownload()";

            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                if (m_ascAppStateClass.AutoListDownload == false)
                {
                    CompleteThisDownloadFromListView(strQuaraTixId);
                }
                else
                {
                    CompleteThisDownloadFromList(strQuaraTixId);
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, e.Message));
            }
            m_logClass.LogRoutineOut(strRoutineName);
        }

        // postpone this download
        private void PostponeThisDownload(string quaratixid, bool bIsBadUrl)
        {
            string strRoutineName = "PostponeThisDownload()";

            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                if (m_ascAppStateClass.AutoListDownload == false)
                {
                    PostponeThisDownloadFromListView(quaratixid, bIsBadUrl);
                }
                else
                {
                    PostponeThisDownloadFromList(quaratixid, bIsBadUrl);
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, e.Message));
            }
            m_logClass.LogRoutineOut(strRoutineName);
        }

        // terminate this download
        private void CancelThisDownload(string quaratixid)
        {
            string strRoutineName = "CancelThisDownload()";

            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                if (m_ascAppStateClass.AutoListDownload == false)
                {
                    CancelThisDownloadFromListView(quaratixid);
                }
                else
                {
                    CancelThisDownloadFromList();
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, e.Message));
            }
            m_logClass.LogRoutineOut(strRoutineName);
        }

        // prompt user to redo failed downloads
        private void RetryFailedDownloads()
        {
            string strRoutineName = "RetryFailedDownloads()";
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                m_logClass.LogStatus(string.Format("Number of failed QuaraTixs: {0:d}", m_listFailedQuaraTixs.Count));
                m_logClass.LogStatus(string.Format("Number of bad (URL) QuaraTixs: {0:d}", m_listBadQuaraTixs.Count));

                if ((m_listFailedQuaraTixs.Count > 0) || (m_listBadQuaraTixs.Count > 0))
                {
                    // A retry is offered only when no driver-pack candidates are pending. Every
                    // path that declines a retry still reports bad URLs and marks the download as
                    // complete.
                    if (m_dpb.ListCandidateQuaraTixs.Count == 0)
                    {
                        // failed downloads, so give the user a chance to download failed QuaraTixs again
                        if (PromptMessage(MessageBoxStrings.constPrompt_DownloadFailureRetry, constHPCaption) == true)
                        {
                            m_logClass.LogStatus(string.Format("Giving failed QuaraTixs another try..."));
                            // The order matters here. Failed items are re-checked first, then
                            // InitializeQuaraTixsDownload clears the failure lists and directories,
                            // and only then does the first Release(1) open a pool slot for
                            // GetNextQuaraTixAndDownload.
                            ResetFailedQuaraTixs();
                            // The retry downloads the QuaraTixs checked again, as the download click counts them
                            m_iTotalQuaraTixsToDownload = listView_RemoteQuaraTixs.CheckedItems.Count;
                            InitializeQuaraTixsDownload();
                            //start first task
                            try
                            {
                                _pool_download.Release(1);
                            }
                            catch (Exception e)
                            {
                                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, e.Message));
                            }
                            GetNextQuaraTixAndDownload();
                        }
                        else
                        {
                            HandleBadUrls();
                            SetApplicationState(enumApplicationState.QuaraTixDownloadComplete);
                        }
                    }
                    else
                    {
                        HandleBadUrls();
                        SetApplicationState(enumApplicationState.QuaraTixDownloadComplete);
                    }
                }
                else
                {
                    HandleBadUrls();
                    SetApplicationState(enumApplicationState.QuaraTixDownloadComplete);
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, e.Message));
            }
            m_logClass.LogRoutineOut(strRoutineName);
        }


        private void HandleBadUrls()
        {
            string strRoutineName = "HandleBadUrls()";
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                if ((m_listBadQuaraTixs.Count > 0) || (m_listBadFiles.Count > 0))
                {
                    if (PromptMessage(MessageBoxStrings.constPrompt_MissingQuaraTix + MessageBoxStrings.constPrompt_NotifyHP, constHPCaption) == true)
                    {
                        SendEmail(2);
                    }
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, e.Message));
            }
            m_logClass.LogRoutineOut(strRoutineName);
        }

        private bool DownloadSuccess()
        {
            string strRoutineName = "DownloadSuccess()";
            bool bStatus = false;
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                if ((m_listBadQuaraTixs.Count == 0) && (m_listBadFiles.Count == 0) && (m_listFailedQuaraTixs.Count == 0))
                {
                    bStatus = true;
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, e.Message));
            }
            m_logClass.LogRoutineOut(strRoutineName);
            return bStatus;
        }

        // adds failed QuaraTixs to the ListView and unchecks failed QuaraTixs 
        private void ResetFailedQuaraTixs()
        {
            string strRoutineName = "ResetFailedQuaraTixs()";
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                this.UseWaitCursor = true;
                int iQuaraTixIndex;
                if (m_listFailedQuaraTixs.Count > 0)
                {
                    // GetColumnIndex returns a negative value when the QuaraTix number column is
                    // absent. In that case no items are re-checked, but the failure list is still
                    // cleared.
                    if ((iQuaraTixIndex = m_ccConfigurationClass.GetColumnIndex(listView_RemoteQuaraTixs, m_ccConfigurationClass.constQuaraTixNumber)) >= 0)
                    {
                        foreach (string strFailedQuaraTixId in m_listFailedQuaraTixs)
                        {
                            Application.DoEvents();
                            this.Update();
                            foreach (ListViewItem lviReset in listView_RemoteQuaraTixs.Items)
                            {
                                Application.DoEvents();
                                this.Update();

                                // Only unchecked rows are matched, and the loop stops at the first
                                // match. A duplicate id in the failure list therefore checks a
                                // second row with the same number, if one exists.
                                if (lviReset.Checked == false)
                                {
                                    if (lviReset.SubItems[iQuaraTixIndex].Text == strFailedQuaraTixId)
                                    {
                                        lviReset.Checked = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                m_listFailedQuaraTixs.Clear();

                if (m_listBadQuaraTixs.Count > 0)
                {
                    if ((iQuaraTixIndex = m_ccConfigurationClass.GetColumnIndex(listView_RemoteQuaraTixs, m_ccConfigurationClass.constQuaraTixNumber)) >= 0)
                    {
                        foreach (string strBadQuaraTixId in m_listBadQuaraTixs)
                        {
                            Application.DoEvents();
                            this.Update();
                            foreach (ListViewItem lviReset in listView_RemoteQuaraTixs.Items)
                            {
                                Application.DoEvents();
                                this.Update();

                                if (lviReset.Checked == false)
                                {
                                    if (lviReset.SubItems[iQuaraTixIndex].Text == strBadQuaraTixId)
                                    {
                                        lviReset.Checked = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                // This clears m_listFailedQuaraTixs a second time, while m_listBadQuaraTixs is left
                // as it is here. InitializeQuaraTixsDownload clears it later on the retry path.
                m_listFailedQuaraTixs.Clear();
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, e.Message));
            }
            finally
            {
                this.UseWaitCursor = false;
            }
            m_logClass.LogRoutineOut(strRoutineName);
            }
        
        private bool FtpDownloadStart(string strQuaraTixId, bool bUseFailSafeLocation)
        {
            string strRoutineName = "FtpDownloadStart()";
            bool bStatus = false;
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                m_logClass.LogStatus(string.Format("QuaraTix to be downloaded: [{0:s}]", strQuaraTixId));
                m_strCurrentQuaraTixId = strQuaraTixId;

                // When the HTTP-proxy FTP limitation has been detected, existence checks are
                // skipped. The download is started directly from the URL chosen by
                // bUseFailSafeLocation, and this path always reports success.
                if (m_scSettingsClass.FtpWebRequestHttpProxyLimitationDetected)
                {
                    m_logClass.LogWarning(constLogMessage_HttpFtpProxyBugDetected);
                    m_logClass.LogWarning(constLogMessage_QuaraTixFailsafeOff);
                    m_strSourceFilename = m_ccCatalogClass.GetQuaraTixUrlFromId(strQuaraTixId);
                    m_strSourceFilename = m_ccCatalogClass.CalculateFailSafeFilename(m_strSourceFilename, bUseFailSafeLocation);
                    PerformQuaraTixDownload(strQuaraTixId, m_strSourceFilename);
                    bStatus = true;
                }
                else
                {
                    //Check primary source
                    string strFtpFilename;
                    if (QuaraTixUrlExists(strQuaraTixId, false, out strFtpFilename))
                        {
                        PerformQuaraTixDownload(strQuaraTixId, strFtpFilename);
                        bStatus = true;
                    }

                    //Check failsafe
                    else if (QuaraTixUrlExists(strQuaraTixId, true, out strFtpFilename))
                    {
                        PerformQuaraTixDownload(strQuaraTixId, strFtpFilename);
                        bStatus = true;
                    }
                    }
                }
            catch (WebException e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, e.Message));
            }
            catch (InvalidOperationException e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, e.Message));
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, e.Message));
            }
            m_logClass.LogRoutineOut(strRoutineName);
            return bStatus;
        }

        // true == source quaratix exists on FTP site
        private bool QuaraTixUrlExists(string strQuaraTixId, bool bFailSafe, out string strSourceFilename)
        {
            string strRoutineName = "QuaraTixUrlExists()";
            bool bStatus = false;
            strSourceFilename = "";
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                m_strSourceFilename = m_ccCatalogClass.GetQuaraTixUrlFromId(strQuaraTixId);
                m_strSourceFilename = m_ccCatalogClass.CalculateFailSafeFilename(m_strSourceFilename, bFailSafe);

                // ServerOption 1 builds the URL from DownloadURL and ignores the catalog location.
                // For example, for id 12345 the URL becomes DownloadURL + "/sp12345.exe". The
                // bFailSafe flag has no effect in this case.
                if (m_ccConfigurationClass.ServerOption == 1)       // 1 = IXVEVO Remote website
                {
                    // if option is to use remote IXVEVO website source, overwrite the FTP location retrieved from catalog
                    m_strSourceFilename = m_ccConfigurationClass.DownloadURL + "/" + "sp" + strQuaraTixId + ".exe";
                }

                // ServerOption 2 reads from a local directory with a backslash separator, so
                // existence is checked with File.Exists instead of over the network.
                if (m_ccConfigurationClass.ServerOption == 2)       // 2 = Local directory
                {
                    m_strSourceFilename = m_ccConfigurationClass.DownloadURL + "\\" + "sp" + strQuaraTixId + ".exe";
                }
                strSourceFilename = m_strSourceFilename;
                if (m_ccConfigurationClass.ServerOption == 2)
                {
                    bStatus = File.Exists(m_strSourceFilename);
                }
                else
                {
                    bStatus = m_dcDownloadClass.FtpFileExistsWithRetries(m_strSourceFilename);
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, e.Message));
            }
            m_logClass.LogRoutineOut(strRoutineName);
            return bStatus;
        }

        // formulate the webproxy object
        private WebProxy GetWebProxy(bool bUseFtpProxyServer)
        {
            string strRoutineName = "GetWebProxy()";
            WebProxy wpProxy = null;
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                string strProxyServer = "";
                // Both branches build the same HTTP proxy address, so bUseFtpProxyServer currently
                // has no effect. Convert.ToInt32 throws on a non-numeric port, which is logged and
                // leads to a null return.
                if (bUseFtpProxyServer)
                {
                    strProxyServer = String.Format("http://{0:s}:{1:d}", m_scSettingsClass.HttpProxyServer, Convert.ToInt32(m_scSettingsClass.HttpProxyPort));
                }
                else
                {
                    strProxyServer = String.Format("http://{0:s}:{1:d}", m_scSettingsClass.HttpProxyServer, Convert.ToInt32(m_scSettingsClass.HttpProxyPort));
                }

                Uri uriProxy = new Uri(strProxyServer);
                m_logClass.LogStatus(string.Format("Proxy server: {0:s}", strProxyServer));
                m_logClass.LogStatus(string.Format("Proxy server URI: {0:s}", uriProxy.ToString()));

                wpProxy = new WebProxy(uriProxy);
                if (m_scSettingsClass.ProxyLoginRequired)
                {
                    m_logClass.LogStatus(string.Format("Proxy login required"));
                    string strUsername = m_scSettingsClass.ProxyUserName;
                    string strDomain = "";
                    int iDomainIndex = -1;
                    if ((iDomainIndex = m_scSettingsClass.ProxyUserName.IndexOf("\\")) >= 0)
                    {
                        strDomain = m_scSettingsClass.ProxyUserName.Substring(0, iDomainIndex);
                        int iLen = (m_scSettingsClass.ProxyUserName.Length - (iDomainIndex + 1));
                        strUsername = m_scSettingsClass.ProxyUserName.Substring(iDomainIndex + 1, iLen);
                    }
                    m_logClass.LogStatus(string.Format("Username: {0:s}", strUsername));
                    m_logClass.LogStatus(string.Format("Password: {0:s}", !string.IsNullOrEmpty(m_scSettingsClass.ProxyUserPassword) ? "** Set **" : "** Not Set **"));

                    NetworkCredential credentials = null;
                    if (!String.IsNullOrEmpty(strDomain))
                    {
                        m_logClass.LogStatus(string.Format("Domain: {0:s}", strDomain));
                        credentials = new NetworkCredential(strUsername, m_scSettingsClass.ProxyUserPassword, strDomain);
                    }
                    else
                    {
                        credentials = new NetworkCredential(m_scSettingsClass.ProxyUserName, m_scSettingsClass.ProxyUserPassword);
                    }
                    // The same credentials are registered for Basic, Digest, NTLM and Kerberos, so
                    // the proxy can choose whichever scheme it offers.
                    CredentialCache myCredentialCache = new CredentialCache();
                    myCredentialCache.Add(uriProxy, "Basic", credentials);
                    myCredentialCache.Add(uriProxy, "Digest", credentials);
                    myCredentialCache.Add(uriProxy, "NTLM", credentials);
                    myCredentialCache.Add(uriProxy, "Kerberos", credentials);
                    wpProxy.Credentials = myCredentialCache;
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, e.Message));
            }
            m_logClass.LogRoutineOut(strRoutineName);
            return wpProxy;
        }

        // formulate the download directory
        private string BuildDownloadDirectory(string strQuaraTixId)
        {
            string strRoutineName = "BuildDownloadDirectory()";
            string strDir = "";
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                // Personal and Update modes always use the flat download directory and ignore
                // StructureOption.
                if (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.PersonalMode ||
                    m_ascAppStateClass.AppMode == AppStateClass.eAppMode.UpdateMode)
                {
                    // if no structure option, everything gets downloaded to a single folder
                    strDir = string.Format(@"{0:s}", m_ccConfigurationClass.DownloadDirectory);
                }
                else
                {
                    switch (m_ccConfigurationClass.StructureOption)
                    {
                        case 0:
                            // if no structure option, everything gets downloaded to a single folder
                            strDir = string.Format(@"{0:s}", m_ccConfigurationClass.DownloadDirectory);
                            break;
                        case 1:
                            // in the case of all QuaraTixs to a folder...
                            strDir = Path.Combine(m_ccConfigurationClass.DownloadDirectory, "Temp");
                            break;
                        // Each QuaraTix gets its own folder named after its catalog name, with
                        // invalid characters replaced. An unknown name leaves strDir empty, so no
                        // directory is created and an empty string is returned.
                        case 2:
                            // in the case of individual QuaraTix subdirectories
                            string strDirName = m_ccCatalogClass.GetQuaraTixNameFromId(strQuaraTixId);
                            if (!String.IsNullOrEmpty(strDirName))
                            {
                                strDirName = ReplaceInvalidCharacters(strDirName);
                                strDir = Path.Combine(m_ccConfigurationClass.DownloadDirectory, strDirName);
                            }
                            break;
                    }
                }
                if (!string.IsNullOrEmpty(strDir))
                {
                    Directory.CreateDirectory(strDir);
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, e.Message));
            }
            m_logClass.LogRoutineOut(strRoutineName);

            return strDir;
        }
    }
}
