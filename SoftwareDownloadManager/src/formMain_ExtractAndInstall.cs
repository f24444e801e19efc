using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using IXVEVO.Libraries.Cva;
using IXVEVO.Libraries.DriverPackBuilder;
using IXVEVO.Libraries.SDMCatalog;
using IXVEVO.Libraries.TextLog;

namespace SoftwareDownloadManager
{
public partial class formMain : Form
{
    //
    // Name: EndCompressInBackground
    // Description: compress thread completion routine. Reports the result of the driver pack compression
    //              and opens the target directory and readme file on success.
    // Parameter(s): e - run worker completion event arguments
    // Note(s):
    //
    private void EndCompressInBackground(RunWorkerCompletedEventArgs e)
    {
        const string MethodName = "EndCompressInBackground()";
        m_logClass.LogRoutineIn(MethodName);

        try
        {
            UpdateStatus("", ProgressBarStyle.Blocks);
            UpdateProgress(0, 0, "");

            // The worker result must be a string array of at least three items, in this order: the
            // top-level output directory, the unpack directory and an error message. Any other
            // shape throws here, the catch below logs it, and the UI state is left unchanged.
            string[] args = (string[]) e.Result;
            string sDriverPackTopLevelDir = args[0];
            string sUnpackDirectory = args[1];
            string sCompressErrorMessage = args[2];

            // Success requires both that the compress was not cancelled and that it returned no
            // error message. A cancel takes priority even when an error message is also present.
            if ((!m_dpb.CompressCancel) && (string.IsNullOrEmpty(sCompressErrorMessage)))
            {
                SetApplicationState(enumApplicationState.DriverPackCompressComplete);
                m_logClass.LogStatus(string.Format("Driver Pack Directory [{0:s}] saved successfully to [{1:s}]", sUnpackDirectory, sDriverPackTopLevelDir));
                if (m_scSettingsClass.SwitchToBuildMode == false)
                {
                    // Explorer opens the output folder only outside build mode. The readme always
                    // opens on success.
                    Process.Start(formMain.constExplorerFilename, sDriverPackTopLevelDir);
                }

                string sReadmeFilename = Path.Combine(m_dpb.Level2, "readme.txt");
                Process.Start(formMain.constNotepadFilename, sReadmeFilename);
            }
            else if (m_dpb.CompressCancel)
            {
                ShowAndLogWarningMessage(sCompressErrorMessage);
                SetApplicationState(enumApplicationState.DriverPackCompressCanceled);
            }
            else if (!string.IsNullOrEmpty(sCompressErrorMessage))
            {
                ShowAndLogErrorMessage(string.Format("Driver Pack Build encountered this error: [{0:s}]", sCompressErrorMessage));
                SetApplicationState(enumApplicationState.DriverPackCompressError);
            }
            else
            {
                ShowAndLogErrorMessage("Driver Pack Compress encountered a critical unexpected error. Please review log file.");
                SetApplicationState(enumApplicationState.DriverPackCompressError);
            }

            // cleanoff driver pack related UI if build mode is not being used
            ResetDriverPackModeIfNecessary();
        }
        catch (Exception ex)
        {
            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", MethodName, ex.Message));
        }

        m_logClass.LogRoutineOut(MethodName);
    }

    //
    // Name: UpdateStatus
    // Description: updates status form.
    // Parameter(s):
    //      strText: status text
    //      pb: progress bar style (e.g., continuous, animated, etc.)
    // Returns:
    // Note(s):
    //
    private void UpdateStatus(string strText, ProgressBarStyle pbs)
    {
        // A non-empty text shows the bar with the given style. An empty text clears the label and
        // hides the bar. Visible is set more than once, and the result is the same either way.
        if (!string.IsNullOrEmpty(strText))
        {
            toolStripStatusLabel1.Text = strText;
            toolStripProgressBar1.Visible = true;
            toolStripProgressBar1.Style = pbs;
            toolStripProgressBar1.Visible = true;
            toolStripProgressBar1.Text = "";
            toolStripProgressBar1.Visible = true;

        }
        else
        {
            toolStripStatusLabel1.Text = "";
            toolStripProgressBar1.Visible = false;
            toolStripProgressBar1.Style = pbs;
            toolStripProgressBar1.Visible = false;
            toolStripProgressBar1.Text = "";
            toolStripProgressBar1.Visible = false;
        }
        this.Update();
    }

    //
    // Name: UpdateProgress
    // Description: updates progress state.
    // Parameter(s):
    //      iValue: current value
    //      iMax:   maximum value
    //      strText: status text
    // Returns:
    // Note(s):
    //
    private void UpdateProgress(int iValue, int iMax, string strText)
    {
        if (!string.IsNullOrEmpty(strText))
        {
            toolStripStatusLabel1.Text = strText;
        }
        else
        {
            toolStripStatusLabel1.Text = "";
        }

        // The value is applied only when the bar is not in marquee style and Minimum ≤ value ≤
        // max. Otherwise the bar is left as it was. For example, (0, 0) with Minimum 0 sets
        // Maximum to 0 and Value to 0.
        if ((toolStripProgressBar1.Style != ProgressBarStyle.Marquee) &&
            (toolStripProgressBar1.Minimum <= iValue && iValue <= iMax))
        {
            toolStripProgressBar1.Maximum = iMax;
            toolStripProgressBar1.Value = iValue;
        }
        this.Update();
    }

    //
    // Name: ResetDriverPackModeIfNecessary
    // Description: resets UI for driver pack build mode.
    // Note(s):
    //
    private void ResetDriverPackModeIfNecessary()
    {
        const string MethodName = "ResetDriverPackModeIfNecessary()";
        m_logClass.LogRoutineIn(MethodName);

        try
        {
            if (m_ascAppStateClass.BuildDriverPack)
            {
                // The two toolbar handlers are called directly with null arguments to toggle the
                // mode back. Their order matters: enterprise mode is entered before driver-pack
                // mode is switched.
                toolStripButton_EnterpriseMode_Click(null, null);
                toolStripButton_DriverPackMode_Click(null, null);
                listView_LocalQuaraTixs.StateImageList = null;            // clean up previous icon lists
            }
        }
        catch (Exception ex)
        {
            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", MethodName, ex.Message));
        }

        m_logClass.LogRoutineOut(MethodName);
    }

    //
    // Name: backgroundWorker_Extract_DoWork
    // Description: full driver pack extraction file routine (to support background UI enhancement)
    // Parameter(s):
    //      sender: not used
    //      e: event handling parameters
    //
    private void backgroundWorker_Extract_DoWork(object sender, DoWorkEventArgs e)
    {
        string[] args = (string[]) e.Argument;
        string strQuaraTixId = args[0];
        string strQuaraTixFilename = args[1];
        string strUnpackDirectory = args[2];

        // process the single extract item
        ExtractDPBDirectoriesFromQuaraTix(strQuaraTixId, strQuaraTixFilename, strUnpackDirectory);
    }

    /// <summary>
    /// Returns str with every occurrence of oldValue replaced by newValue, matching under the given
    /// comparison. Scanning resumes after each match, so overlapping matches are not replaced
    /// twice: replacing "aa" in "aaa" with "b" gives "ba". An empty oldValue matches at every index
    /// and never advances, so callers must pass a non-empty value.
    /// </summary>
    public static string ReplaceString(string str, string oldValue, string newValue, StringComparison comparison)
    {
        StringBuilder sb = new StringBuilder();

        int previousIndex = 0;
        int index = str.IndexOf(oldValue, comparison);
        while (index != -1)
        {
            sb.Append(str.Substring(previousIndex, index - previousIndex));
            sb.Append(newValue);
            // Skip past the matched text so the next search starts after it. This is what keeps
            // the loop from finding the same match again.
            index += oldValue.Length;

            previousIndex = index;
            index = str.IndexOf(oldValue, index, comparison);
        }
        // Append whatever follows the last match. When there is no match at all this is the whole
        // input, so the result equals str.
        sb.Append(str.Substring(previousIndex));

        return sb.ToString();
    }

    //
    // Name: ExtractDPBDirectoriesFromQuaraTix
    // Description: extracts missing DPB directories from a QuaraTix to an uncompressed directory.
    // Parameter(s):
    //      strQuaraTixId: id of the QuaraTix
    //      strQuaraTixFilename: fully qualified compressed filename of the QuaraTix
    //      strUnpackDirectory: directory to extract to
    // Returns:
    //      N/A
    // Note(s):
    //
    private void ExtractDPBDirectoriesFromQuaraTix(string strQuaraTixId, string strQuaraTixFilename, string strUnpackDirectory)
    {
        const string MethodName = "ExtractDPBDirectoriesFromQuaraTix()";
        m_logClass.LogRoutineIn(MethodName);

        try
        {
            // make sure we have a valid extract directory
            if (!string.IsNullOrEmpty(strUnpackDirectory))
            {
                // verify that extract directory exists
                if (Directory.Exists(strUnpackDirectory))
                {
                    // retrieve the CVA private section
                    string cvaFilename = Path.ChangeExtension(strQuaraTixFilename, "cva");
                    if (File.Exists(cvaFilename))
                    {
                        CvaFile cvaClass = new CvaFile(m_logClass, cvaFilename);

                        // make sure this is a DPB-Compliment QuaraTix
                        if (cvaClass.Key_Private_DPBCompliant)
                        {
                            // make sure the QuaraTix to open to ensure QuaraTix exixsts
                            if (File.Exists(strQuaraTixFilename))
                            {
                                // open the QuaraTix
                                HP.Client.CompressedFile.CompressedFileAccess cfaHPCFA = new HP.Client.CompressedFile.CompressedFileAccess(strQuaraTixFilename);
                                cfaHPCFA.Open(false);

                                // extract the DPB files to the appropriate directories under the extract DPB directory
                                try
                                {
                                    // determine the DPB path
                                    List<string> loPaths = m_dpb.GetDpbPaths(cvaClass);
                                    foreach (string strInternalDpbPath in loPaths)
                                    {
                                        m_logClass.LogStatus(string.Format("DPBPath found: [{0:s}]", strInternalDpbPath));

                                        // Each path has its own try block, so one path that throws
                                        // is logged and the remaining paths are still extracted.
                                        try
                                        {
                                            // a path of "." means the QuaraTix is flat, so extract all of it to the top dpb directory
                                            if (strInternalDpbPath == ".")
                                            {
                                                cfaHPCFA.ExtractAll(strUnpackDirectory);
                                                m_logClass.LogStatus(string.Format("All files were extracted successfully to directory [{0:s}] extracted from QuaraTix [{1:s}]", strUnpackDirectory, strQuaraTixFilename));
                                            }
                                            else
                                            {
                                                int iFilesExtracted = 0;
                                                if (cfaHPCFA.ExtractAllFromPath(strUnpackDirectory, strInternalDpbPath, out iFilesExtracted))
                                                {
                                                    m_logClass.LogStatus(string.Format("{0:d} files were extracted successfully to directory [{1:s}] extracted from QuaraTix [{2:s}]", iFilesExtracted, strUnpackDirectory, strQuaraTixFilename));
                                                }
                                                else
                                                {
                                                    // The first attempt found nothing at the path as the
                                                    // catalog gives it. Retry with every "src\" segment
                                                    // removed, ignoring case, so a path such as
                                                    // "src\Drivers\Net" is also tried as "Drivers\Net".
                                                    string strTrimmedInternalDpbPath = ReplaceString(strInternalDpbPath, "src\\", "", StringComparison.InvariantCultureIgnoreCase);
                                                    if (cfaHPCFA.ExtractAllFromPath(strUnpackDirectory, strTrimmedInternalDpbPath, out iFilesExtracted))
                                                    {
                                                        m_logClass.LogStatus(string.Format("{0:d} files were extracted successfully to directory [{1:s}] extracted from QuaraTix [{2:s}]", iFilesExtracted, strUnpackDirectory, strQuaraTixFilename));
                                                    }
                                                    else
                                                    {
                                                        m_logClass.LogError(string.Format("[{0:s}] - Could not extract DPB directory [{1:s}] from QuaraTix [{2:s}] ", MethodName, strUnpackDirectory, strQuaraTixFilename));
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", MethodName, ex.Message));
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    m_logClass.LogException(string.Format("[{0:s}] - {1:s}", MethodName, ex.Message));
                                }

                                // close the quaratix file
                                cfaHPCFA.Close();
                            }
                            else
                            {
                                m_logClass.LogError(string.Format("[{0:s}] - QuaraTix [{1:s}] does not exist", MethodName, strQuaraTixFilename));
                            }
                        }
                        else
                        {
                            m_logClass.LogWarning(string.Format("[{0:s}] - QuaraTix [{1:s}] is not DPB-Compliant", MethodName, strQuaraTixFilename));
                        }
                    }
                    else
                    {
                        m_logClass.LogError(string.Format("[{0:s}] - CVA [{1:s}] does not exist", MethodName, cvaFilename));
                    }

                }
                else
                {
                    m_logClass.LogError(string.Format("[{0:s}] - Unpack directory [{1:s}] does not exist", MethodName, strUnpackDirectory));
                }
            }
            else
            {
                m_logClass.LogError(string.Format("[{0:s}] - Invalid unpack directory", MethodName));
            }
        }
        catch (Exception ex)
        {
            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", MethodName, ex.Message));
        }

        m_logClass.LogRoutineOut(MethodName);
    }

    //
    // Name: DownloadQuaraTixsFromList
    // Description: download routine to use the current quaratix list as the source. This function
    //              differs from "DownloadQuaraTixsAlgorithmically" because we will download based on the quaratix list.
    // Note(s):
    //
    private void DownloadQuaraTixsFromList()
    {
        const string MethodName = "DownloadQuaraTixsFromList()";
        m_logClass.LogRoutineIn(MethodName);

        try
        {
            // load the quaratix list here
            m_slcQuaraTixListClass = new QuaraTixListClass(m_ascAppStateClass.QuaraTixListFilename, m_logClass);
            m_iTotalQuaraTixsToDownload = m_slcQuaraTixListClass.Count;

            // Main download algorithm

            // STEP 1: Initialize core algorithm.
            InitializeQuaraTixsDownload();

            // Intialize semaphore "pool" in order to maintain the UI after release() has been called
            if (_pool_download == null)
            {
                // This is a binary semaphore that starts with no slot free. It is released once
                // below, so exactly one download may proceed. An existing semaphore is closed and
                // replaced, so each run starts from the same state.
                _pool_download = new Semaphore(0, 1);
            }
            else
            {
                _pool_download.Close();
                _pool_download = new Semaphore(0, 1);
            }

            // release one thread
            _pool_download.Release(1);

            // STEP 2: Get next quaratix to download.
            // STEP 3: Download it.
            GetNextQuaraTixAndDownload();

            // STEP 4-5: Check for more quaratixs to download or exit algorithm.
            // handle in function "CompleteThisDownloadFromList()"
        }
        catch (Exception ex)
        {
            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", MethodName, ex.Message));
        }

        m_logClass.LogRoutineOut(MethodName);
    }

    //
    // Name: CompleteThisDownloadFromList
    // Description: download complete routine.
    // Parameter(s):
    //      strQuaraTixId: quaratix id
    // Returns:
    // Note(s):
    //
    private void CompleteThisDownloadFromList(string strQuaraTixId)
    {
        const string MethodName = "CompleteThisDownloadFromList()";
        m_logClass.LogRoutineIn(MethodName);

        try
        {
            // update the form...
            toolStripProgressBar1.Maximum = m_iTotalQuaraTixsToDownload;                       // start overall download status.
            toolStripProgressBar1.Value = m_iNumberOfQuaraTixsDownloaded;

            // update the status box ("Downloading X of Y")
            UpdateStatusDownloading(m_iNumberOfQuaraTixsDownloaded, m_iTotalQuaraTixsToDownload);

            //  toolStripProgressBar2 can be larger than toolStripStatusLabel2.Maximum due to async transfers however we do not want to see that
            if (toolStripProgressBar2.Value < toolStripProgressBar2.Maximum)
            {
                toolStripProgressBar2.Value = toolStripProgressBar2.Maximum;
            }

            toolStripStatusLabel2.Text = string.Format("QuaraTix: [{0:s}] ({1:s} / {2:s})", strQuaraTixId, ConvertToByteString(toolStripProgressBar2.Value), ConvertToByteString(toolStripProgressBar2.Maximum));

            Application.DoEvents();
            this.Update();
        }
        catch (Exception ex)
        {
            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", MethodName, ex.Message));
        }

        m_logClass.LogRoutineOut(MethodName);
    }

    //
    // Name: CancelThisDownloadFromList
    // Description: Cancels the quaratix pack download sequence.
    //
    private void CancelThisDownloadFromList()
    {
        const string MethodName = "CancelThisDownloadFromList()";
        m_logClass.LogRoutineIn(MethodName);

        m_logClass.LogRoutineOut(MethodName);
    }

    //
    // Name: PostponeThisDownloadFromList
    // Description: Postpones this quaratix as failed.
    // Parameter(s):
    //      quaratixid: id for the current quaratix being processed
    //      bIsBadUrl: flag indicating that the command was a postpone due to a bad/unknown state (versus failed)
    // Note(s):
    //
    private void PostponeThisDownloadFromList(string quaratixid, bool bIsBadUrl)
    {
        const string MethodName = "PostponeThisDownloadFromList()";
        m_logClass.LogRoutineIn(MethodName);

        try
        {
            // indicate that we're busy due to failed postpone short wait.
            this.UseWaitCursor = true;

            string strQuaraTixId = quaratixid;

            if (bIsBadUrl)
            {
                m_logClass.LogStatus(string.Format("QuaraTix [{0:s}] added to bad QuaraTix list", strQuaraTixId));
                // bad quaratix
                m_listBadQuaraTixs.Add(strQuaraTixId);
                // A placeholder model is added so the bad-models list stays in step with the
                // bad-ids list, one entry for each id.
                m_listBadQuaraTixsModels.Add("N/A");               // PLACEHOLDER(s)
            }
            else
            {
                m_logClass.LogStatus(string.Format("QuaraTix [{0:s}] added to failed QuaraTix list", strQuaraTixId));
                // failed quaratix
                m_listFailedQuaraTixs.Add(strQuaraTixId);
            }

            // update the UI as things have shifted...
            ColorListViewRows(listView_RemoteQuaraTixs);
            ColorListViewRows(listView_LocalQuaraTixs);

            // sleep for 10 seconds
            SleepForSeconds(10);
        }
        catch (Exception ex)
        {
            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", MethodName, ex.Message));
        }
        finally
        {
            this.UseWaitCursor = false;
        }

        m_logClass.LogRoutineOut(MethodName);
    }

    //
    // Convenience functions for UpdateMode (below)
    //

    //
    // Name: SetupUpdateDownloadsAndInstalls
    // Description: updates the display to be in "Update Mode."
    // Parameter(s):
    // Note(s):
    //
    private void SetupUpdateDownloadsAndInstalls()
    {
        const string MethodName = "SetupUpdateDownloadsAndInstalls()";
        m_logClass.LogRoutineIn(MethodName);

        try
        {
            // clean off all available/installed quaratix views
            ShowUpdateMode(false);

            // do we have some checked items?
            if(listView_AvailableQuaraTixs.CheckedItems.Count > 0) 
            {
                // remove all selections from the remote list as we're having issues with multiple selections
                foreach (ListViewItem lvi in listView_RemoteQuaraTixs.CheckedItems)
                {
                    lvi.Checked = false;
                }

                // select all required quaratixs-to-be-downloaded
                SelectQuaraTixsForDownloadAndInstall();

                // launch download and/or install

                // only allow a download or download/install when required
                if (listView_RemoteQuaraTixs.CheckedItems.Count > 0)
                {
                    // indicate that this is a intermediate "download and install" operation
                    m_ascAppStateClass.LaunchInstaller = true;

                    toolStripButton_Download_Click(null, null);
                }
                else if (m_ascAppStateClass.EepModeEnabled == false)
                {
                    SetApplicationState(enumApplicationState.QuaraTixDownloadComplete);
                    m_ascAppStateClass.LaunchInstaller = true;

                    m_ascAppStateClass.NumberOfQuaraTixsToInstall = 0;
                    // Both SSM directories are emptied before staging, so packages left from an
                    // earlier run are not installed again.
                    ClearDirectory(m_scSettingsClass.SSMDirectory);
                    ClearDirectory(m_scSettingsClass.SSMDataDirectory);
                    CopyQuaraTixsForUpdateModeIfNecessary();         // *** NOTE: that we have local quaratixs; setup for install monitor

                    // launch the installation monitor directly...
                    LaunchInstallMonitor();
                }
                else
                {
                    SetApplicationState(enumApplicationState.QuaraTixDownloadComplete);
                    m_ascAppStateClass.LaunchInstaller = true;

                    // normally SSM is launched to copy a single ZIPPAQ from a user running DSM. With EEP the utilities are abscent. 
                    // Therefore, the environment that is supported successfully is a QuaraTix download only mode. You cannot do much 
                    // with the files that are downloaded. This is similar to what we do today.
                    m_ascAppStateClass.NumberOfQuaraTixsToInstall = 0;
                    CopyZipPaqsForUpdateModeIfNecessary();         // *** NOTE: that we have local quaratixs; setup for install monitor
                }
            }
        }
        catch (Exception ex)
        {
            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", MethodName, ex.Message));
        }

        m_logClass.LogRoutineOut(MethodName);
    }

    //
    // Name: SelectQuaraTixsForDownloadAndInstall
    // Description: select all quaratixs for download and install following checks.
    // Note(s):
    //
    private void SelectQuaraTixsForDownloadAndInstall()
    {
        const string MethodName = "SelectQuaraTixsForDownloadAndInstall()";
        m_logClass.LogRoutineIn(MethodName);

        try
        {
            // The local list is rebuilt on every call. The download-only list is not cleared here,
            // so entries from earlier calls remain.
            m_listLocalQuaraTixs.Clear();

            // get installed software count
            int iInstalledQuaraTixColumnCount = listView_InstalledQuaraTixs.Columns.Count - 1;

            foreach (ListViewItem lvi in listView_AvailableQuaraTixs.CheckedItems)
            {
                Application.DoEvents();
                this.Update();

                // The id is read from the sub-item at the last column index of the installed list.
                // This assumes the available list uses the same column layout. The same index can
                // throw if the row has fewer sub-items, and the catch below logs it.
                string strQuaraTixId = lvi.SubItems[iInstalledQuaraTixColumnCount].Text;

                // we need the quaratixid for this to be useful?
                if (string.IsNullOrEmpty(strQuaraTixId) == false)
                {
                    // find the row in the remote quaratixs list?
                    int iRowIndexInRemoteQuaraTixsList = GetRowIndex(listView_RemoteQuaraTixs, strQuaraTixId);
                    if (iRowIndexInRemoteQuaraTixsList >= 0)
                    {
                        listView_RemoteQuaraTixs.Items[iRowIndexInRemoteQuaraTixsList].Checked = true;         // select!
                        // Rows marked download-only are checked for download but added only to the
                        // download-only list. That list later makes
                        // ShouldWeCopyThisQuaraTixToInstallDirectory skip them.
                        if (lvi.Text == constDownloadOnly)
                        {
                            m_listQuaraTixsForDownloadOnly.Add(strQuaraTixId);                                           
                            m_logClass.LogStatus(string.Format("QuaraTix [{0:s}] will be downloaded only (not installed)", strQuaraTixId));
                        }
                        else
                        {
                            m_listLocalQuaraTixs.Add(strQuaraTixId);                                               // track local quaratixs
                            m_logClass.LogStatus(string.Format("QuaraTix [{0:s}] will be downloaded and installed", strQuaraTixId));
                        }
                    }
                    else
                    {
                        // track local quaratixs only for explicit installing action (without any download)
                        m_listLocalQuaraTixs.Add(strQuaraTixId);
                        m_logClass.LogStatus(string.Format("QuaraTix [{0:s}] is already in the local repository", strQuaraTixId));
                    }
                }
            }
        }
        catch (Exception ex)
        {
            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", MethodName, ex.Message));
        }

        m_logClass.LogRoutineOut(MethodName);
    }

    //
    // Name: ClearDirectory
    // Description: Clears the specified directory of any and all contents, including hidden files.
    // Parameter(s):
    //      strDirectory: the directory to be cleaned.
    //
    private void ClearDirectory(string strDirectory)
    {
        const string MethodName = "ClearDirectory()";

        // Delete all the files
        try
        {
            if (Directory.Exists(strDirectory))
            {
                string[] files = Directory.GetFiles(strDirectory, "*.*");
                foreach (string file in files)
                {
                    Application.DoEvents();
                    this.Update();
                    // Attributes are reset before each delete so that read-only or hidden files
                    // can be removed. The first failure stops the whole clear, because the catch
                    // blocks are outside the loops.
                    File.SetAttributes(file, FileAttributes.Normal);  // ensure that DSM directory has no read-only files, etc.
                    File.Delete(file);
                }

                // Delete all the directories
                string[] dirs = Directory.GetDirectories(strDirectory);
                foreach (string dir in dirs)
                {
                    Application.DoEvents();
                    this.Update();
                    // Each subdirectory is emptied by recursion before it is deleted, because
                    // Directory.Delete without the recursive flag fails on a folder that is not
                    // empty.
                    ClearDirectory(dir);
                    File.SetAttributes(dir, FileAttributes.Directory);  // ensure that DSM directory has no read-only files, etc.
                    Directory.Delete(dir);
                }
            }
        }
        catch (FileNotFoundException exfnf)
        {
            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", MethodName, exfnf.Message));
        }
        catch (DirectoryNotFoundException exdnf)
        {
            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", MethodName, exdnf.Message));
        }
        catch (Exception ex)
        {
            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", MethodName, ex.Message));
        }
    }

    //
    // Name: CopyQuaraTixToSSMInstallDirectory
    // Description: Copies a QuaraTix to the SSM Install directory so we can support SSM installation.
    // Parameter(s):
    //      strQuaraTixFilename: filename of the QuaraTix
    //
    private void CopyQuaraTixToSSMInstallDirectory(string strQuaraTixFilename)
    {
        const string MethodName = "CopyQuaraTixToSSMInstallDirectory()";
        m_logClass.LogRoutineIn(MethodName);

        try
        {
            // make sure valid paths are specified
            if (File.Exists(strQuaraTixFilename))
            {
                string strQuaraTixId = Path.GetFileNameWithoutExtension(strQuaraTixFilename);

                // clean off the "SP" or "sp" inside the QuaraTix filename.
                strQuaraTixId = strQuaraTixId.Substring(2);

                // verify that we can install this quaratixid-- we could have a "QuaraTixId.xml" file present with an invalid/incorrect QuaraTix!
                // also restrict XP BIOS updates from being automatically installed.
                if (m_ccCatalogClass.GetSSMCompliantFromId(strQuaraTixId))
                {
                    // should we copy it over?
                    if (ShouldWeCopyThisQuaraTixToInstallDirectory(strQuaraTixId))
                    {
                        // STEP 1: Copy it and the CVA file...
                        string strTargetQuaraTixPathname = Path.Combine(m_scSettingsClass.SSMDirectory, Path.GetFileName(strQuaraTixFilename));

                        // make sure that the SSM directory exists...
                        if (!Directory.Exists(m_scSettingsClass.SSMDirectory))
                        {
                            Directory.CreateDirectory(m_scSettingsClass.SSMDirectory);
                        }

                        // copy the quaratix to SSM filestore directory
                        File.Copy(strQuaraTixFilename, strTargetQuaraTixPathname, true);
                        m_logClass.LogStatus(string.Format("QuaraTix [{0:s}] copied to SSM filestore successfully", strQuaraTixId));

                        // STEP 2: Verify that the CVA file was downloaded as well
                        string strTargetQuaraTixCVAPathname = strQuaraTixFilename.Substring(0, strQuaraTixFilename.LastIndexOf(".")) + ".cva";
                        if (File.Exists(strTargetQuaraTixCVAPathname))
                        {
                            string strTargetSourcePathname = Path.Combine(m_scSettingsClass.SSMDirectory, Path.GetFileName(strTargetQuaraTixCVAPathname));
                            File.Copy(strTargetQuaraTixCVAPathname, strTargetSourcePathname, true);
                            m_logClass.LogStatus(string.Format("CVA file for QuaraTix [{0:s}] copied to SSM filestore successfully", strQuaraTixId));
                        }

                        // STEP 3: Launch SSM will all applicable QuaraTixs copied to "SSM" directory...
                        m_ascAppStateClass.NumberOfQuaraTixsToInstall++;
                    }
                }
            }
        }
        catch (FileNotFoundException ex1)
        {
            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", MethodName, ex1.Message));
        }
        catch (Exception ex)
        {
            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", MethodName, ex.Message));
        }

        m_logClass.LogRoutineOut(MethodName);
    }

    //
    // Name: CopyZipPaqToSSMInstallDirectory
    // Description: Copies a ZipPaq to the SSM Install directory so we can support SSM installation.
    // Parameter(s):
    //      strZipPaqFilename: filename of the ZipPaq
    //
    private void CopyZipPaqToSSMInstallDirectory(string strZipPaqFilename)
    {
        const string MethodName = "CopyZipPaqToSSMInstallDirectory()";
        m_logClass.LogRoutineIn(MethodName);

        try
        {
            // make sure valid paths are specified
            if (File.Exists(strZipPaqFilename))
            {
                string strQuaraTixId = Path.GetFileNameWithoutExtension(strZipPaqFilename);

                // clean off the "SP" or "sp" inside the QuaraTix filename.
                strQuaraTixId = strQuaraTixId.Substring(2);

                // verify that we can install this quaratixid-- we could have a "QuaraTixId.xml" file present with an invalid/incorrect QuaraTix!
                // also restrict XP BIOS updates from being automatically installed.
                if (m_ccCatalogClass.GetSSMCompliantFromId(strQuaraTixId))
                {
                    // should we copy it over?
                    if (ShouldWeCopyThisQuaraTixToInstallDirectory(strQuaraTixId))
                    {
                        string strTargetQuaraTixPathname = Path.Combine(m_scSettingsClass.SSMDirectory, Path.GetFileName(strZipPaqFilename));

                        // make sure that the SSM directory exists...
                        if (!Directory.Exists(m_scSettingsClass.SSMDirectory))
                        {
                            Directory.CreateDirectory(m_scSettingsClass.SSMDirectory);
                        }

                        // uncompress the zippaq into the SSM Filestore directory
                        UncompressZipFile(strZipPaqFilename, m_scSettingsClass.SSMDirectory);

                        // STEP 3: Launch SSM will all applicable QuaraTixs copied to "SSM" directory...
                        m_ascAppStateClass.NumberOfQuaraTixsToInstall++;
                    }
                }
            }
        }
        catch (FileNotFoundException ex1)
        {
            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", MethodName, ex1.Message));
        }
        catch (Exception ex)
        {
            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", MethodName, ex.Message));
        }

        m_logClass.LogRoutineOut(MethodName);
    }

    //
    // Name: ShouldWeCopyThisQuaraTixToInstallDirectory
    // Description: Tests quaratixid and information about it to determine if is suitable for updating.
    // Parameter(s):
    //      strCurrentQuaraTixId: QuaraTix id
    // Returns:
    //      true if we should copy over the QuaraTix to the install directory
    // Note(s):
    //
    private bool ShouldWeCopyThisQuaraTixToInstallDirectory(string strCurrentQuaraTixId)
    {
        const string MethodName = "ShouldWeCopyThisQuaraTixToInstallDirectory()";

        bool bHMReturnCode = true;
        try
        {
            // If the CVA is not marked handled, every package is rejected and the category checks
            // are skipped.
            if (m_ascAppStateClass.QuaraTixCvaFileHandled == false)
            {
                m_logClass.LogWarning(string.Format("CVA file for QuaraTix: [{0:s}] was not downloaded.", strCurrentQuaraTixId));
                bHMReturnCode = false;
            }
            else
            {
                // no BIOS updates permitted
                string strCurrentCategory = m_ccCatalogClass.GetCategoryFromId(strCurrentQuaraTixId);
                // A package is blocked when its catalog category contains "bios" or "firmware",
                // ignoring case, unless the matching override allows it. An empty or missing
                // category passes both checks.
                if ((string.IsNullOrEmpty(strCurrentCategory) == false) &&
                    (strCurrentCategory.IndexOf("bios", StringComparison.OrdinalIgnoreCase) >= 0) &&
                    (m_ocOverrideClass.AllowBiosAutoInstall == false))
                {
                    m_logClass.LogWarning(string.Format("BIOS QuaraTix: [{0:s}] will not be installed.", strCurrentQuaraTixId));
                    bHMReturnCode = false;
                }

                if ((string.IsNullOrEmpty(strCurrentCategory) == false) &&
                    (strCurrentCategory.IndexOf("firmware", StringComparison.OrdinalIgnoreCase) >= 0) &&
                    (m_ocOverrideClass.AllowFWAutoInstall == false))
                {
                    m_logClass.LogWarning(string.Format("Firmware QuaraTix: [{0:s}] will not be installed.", strCurrentQuaraTixId));
                    bHMReturnCode = false;
                }

                // The application-name check runs only if the BIOS and firmware checks passed. It
                // tests the category text, which is fetched a second time here.
                if (bHMReturnCode)
                {
                    // no QuaraTix Download Manager QuaraTixs permitted to avoid recursion
                    string strCurrentDesc = m_ccCatalogClass.GetCategoryFromId(strCurrentQuaraTixId);
                    if ((string.IsNullOrEmpty(strCurrentDesc) == false) &&
                        (strCurrentDesc.IndexOf(constApplicationName, StringComparison.OrdinalIgnoreCase) >= 0))
                    {
                        m_logClass.LogWarning(string.Format("SDM QuaraTix: [{0:s}] [{1:s}] will not be installed.", strCurrentQuaraTixId, strCurrentDesc));
                        bHMReturnCode = false;
                    }
                }

                // skip any quaratixs marked as downloaded only...
                if (IsQuaraTixFoundInDownloadOnlyList(m_listQuaraTixsForDownloadOnly, strCurrentQuaraTixId))
                {
                    m_logClass.LogWarning(string.Format("QuaraTix: [{0:s}] is marked for download only and will not be installed.", strCurrentQuaraTixId));
                    bHMReturnCode = false;
                }
            }
        }
        catch (Exception ex)
        {
            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", MethodName, ex.Message));
        }

        return bHMReturnCode;
    }

    //
    // Name: CopyQuaraTixsForUpdateModeIfNecessary
    // Description: Copies a user-requested QuaraTixs to the SSM Install directory so we can support SSM installation.
    // Note(s):
    //      SSM Filestore is used regardless of where SSM is located on the local disk.
    //              ssm path requirements:
    //                     1) ssm.exe: ..\SSMTools\SSM\ssm.exe
    //                     2) ssm filestore: ..\SSMTools\SSM\FileStore\
    //
    //      SSM calling convention:
    //              ssm.exe switches:
    //                     -select quaratixid               # selects a quaratix for installation by it's "id"
    //                     -s                              # selects all applicaple QuaraTixs for installation
    //                     -all                            # newest versions
    //                     -latest                         # installation mode
    //                     -silent-install                 # forces silent-install mode
    //                     -filestore path\SSM\FileStore   # selects the filestore (defaults to CWD ".\")
    //                     -quiet                          # no visual display
    //
    private void CopyQuaraTixsForUpdateModeIfNecessary()
    {
        const string MethodName = "CopyQuaraTixsForUpdateModeIfNecessary()";
        string strUpdateStatusMessageStringPreviousValue = "";

        m_logClass.LogRoutineIn(MethodName);

        try
        {
            this.UseWaitCursor = true;            // indicate to the user that we're here for the show...
            strUpdateStatusMessageStringPreviousValue = UpdateStatusMessage(true, MessageBoxStrings.constState_StagingForInstallation);

            string strQuaraTixExtension = string.Format("*{0:s}", GetQuaraTixExtension(""));        // retrieve the files using special characters C# style
            string[] files = Directory.GetFiles(m_ccConfigurationClass.DownloadDirectory, strQuaraTixExtension);
            foreach (string strCurrentQuaraTixId in m_listLocalQuaraTixs)
            {
                Application.DoEvents();
                this.Update();

                // STEP 2: Perform copy of selected quaratixs (to include reinstall, etc.) to the ssm filestore directory
                // locate the quaratix file and CVA file in the QuaraTixDownload directory
                foreach (string file in files)
                {
                    Application.DoEvents();
                    this.Update();

                    // look for the sp.exe file we need to copy
                    string strQuaraTixTargetFilename = string.Format("{0:s}{1:s}", Path.DirectorySeparatorChar.ToString(), GenerateQuaraTixFilenameFromID(strCurrentQuaraTixId, ""));    // use "" for case sensitivity here
                    // This is a suffix match: the file path must end with the directory separator
                    // (as GetFiles returns it) plus the generated package filename. The leading
                    // separator stops "sp1234.exe" from matching a
                    // file named "sp11234.exe". IndexOf finds the first occurrence, so a path that
                    // contains the name earlier as well will not match.
                    if (file.IndexOf(strQuaraTixTargetFilename) == file.Length - strQuaraTixTargetFilename.Length)
                    {
                        // indicate that we already have the CVA file (bypass possible timing issue with download background thread
                        m_ascAppStateClass.QuaraTixCvaFileHandled = true;

                        CopyQuaraTixToSSMInstallDirectory(file);
                        // Only the first matching file is staged for each id. Then the search
                        // moves on to the next selected id.
                        break;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", MethodName, ex.Message));
        }
        finally
        {
            this.UseWaitCursor = false;
            if (strUpdateStatusMessageStringPreviousValue != "")
            {
                UpdateStatusMessage(false, strUpdateStatusMessageStringPreviousValue);
            }
        }

        m_logClass.LogRoutineOut(MethodName);
    }

    //
    // Name: CopyZipPaqsForUpdateModeIfNecessary
    // Description: Copies a user-requested QuaraTixs to the SSM Install directory so we can support SSM installation.
    // Note(s):
    //      SSM Filestore is used regardless of where SSM is located on the local disk.
    //              ssm path requirements:
    //                     1) ssm.exe: ..\SSMTools\SSM\ssm.exe
    //                     2) ssm filestore: ..\SSMTools\SSM\FileStore\
    //
    //      SSM calling convention:
    //              ssm.exe switches:
    //                     -select quaratixid               # selects a quaratix for installation by it's "id"
    //                     -s                              # selects all applicaple QuaraTixs for installation
    //                     -all                            # newest versions
    //                     -latest                         # installation mode
    //                     -silent-install                 # forces silent-install mode
    //                     -filestore path\SSM\FileStore   # selects the filestore (defaults to CWD ".\")
    //                     -quiet                          # no visual display
    //
    private void CopyZipPaqsForUpdateModeIfNecessary()
    {
        const string MethodName = "CopyZipPaqsForUpdateModeIfNecessary()";

        // get the underlying form state (so it can be restored when our update is complete)
        FormWindowState fwsSaved = this.WindowState;
        string strUpdateStatusMessageStringPreviousValue = "";

        m_logClass.LogRoutineIn(MethodName);

        try
        {
            this.UseWaitCursor = true;            // indicate to the user that we're here for the show...
            strUpdateStatusMessageStringPreviousValue = UpdateStatusMessage(true, MessageBoxStrings.constState_StagingForInstallation);

            string strQuaraTixExtension = string.Format("*{0:s}", GetQuaraTixExtension(""));        // retrieve the files using special characters C# style
            string[] files = Directory.GetFiles(m_scSettingsClass.SMBDownloadDirectory, strQuaraTixExtension);

            // hide the form so our SSM launch is not interfered with when performing singular quaratix operations (e.g., install a quaratix)
            try
            {
                this.ShowInTaskbar = false;                 // okay because we restore it on when the finally block (due to associate with catch clause).
                this.Hide();
                this.WindowState = FormWindowState.Minimized;

                foreach (string strCurrentQuaraTixId in m_listLocalQuaraTixs)
                {
                    // STEP 2: Perform copy of selected quaratixs (to include reinstall, etc.) to the ssm filestore directory
                    // locate the quaratix file and CVA file in the QuaraTixDownload directory
                    foreach (string file in files)
                    {
                        Application.DoEvents();
                        this.Update();

                        // look for the sp.exe file we need to copy
                        string strQuaraTixTargetFilename = string.Format("{0:s}{1:s}", Path.DirectorySeparatorChar.ToString(), GenerateQuaraTixFilenameFromID(strCurrentQuaraTixId, ""));    // use "" for case sensitivity here
                        // This uses the same suffix test as the copy for update mode: the path
                        // must end with the directory separator plus the generated filename.
                        if (file.IndexOf(strQuaraTixTargetFilename) == file.Length - strQuaraTixTargetFilename.Length)
                        {
                            // indicate that we already have the CVA file (bypass possible timing issue with download background thread
                            m_ascAppStateClass.QuaraTixCvaFileHandled = true;

                            // wipeout the previous contents of the SSMFileStore
                            m_ascAppStateClass.NumberOfQuaraTixsToInstall = 0;
                            ClearDirectory(m_scSettingsClass.SSMDirectory);

                            CopyZipPaqToSSMInstallDirectory(file);                 // uncompress the zippaq

                            // launch the installation monitor directly... go over the iteration number...
                            LaunchSingleInstallMonitor();

                            break;
                        }
                    }
                }
            }
            finally
            {
                // remove the single QuaraTix updated notification
                DisplayQuaraTixInstallStatus(null, false);

                // restore the form state
                this.WindowState = fwsSaved;
                this.Show();
                this.ShowInTaskbar = true;

                // update and expand the tree view (with the latest state of the utility)
                treeView_QuaraTixsForMyPC.Nodes[0].ExpandAll();
            }
        }
        catch (Exception ex)
        {
            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", MethodName, ex.Message));
        }
        finally
        {
            this.UseWaitCursor = false;
            if (strUpdateStatusMessageStringPreviousValue != "")
            {
                UpdateStatusMessage(false, strUpdateStatusMessageStringPreviousValue);
            }

            // This restarts timer2 with a half-second interval so it begins a fresh wait after
            // staging. Setting Enabled to false first resets a timer that is already running.
            if (m_scSettingsClass.SwitchToUpdateMode == true)
            {
                timer2.Enabled = false;
                timer2.Interval = 500;
                timer2.Enabled = true;
            }
        }

        m_logClass.LogRoutineOut(MethodName);
    }

    //
    // Name: IsQuaraTixFoundInDownloadOnlyList
    // Description: Returns true if QuaraTix is found in the download only list
    // Parameter(s):
    //      list - list to search
    //      strText - string to test
    //
    private bool IsQuaraTixFoundInDownloadOnlyList(List<string> list, string strText)
    {
        bool bHMReturnCode = false;
        if (list != null && list.Count > 0)
        {
            for (int ArrIdx = 0; ArrIdx < list.Count; ArrIdx++)
            {
                if (list[ArrIdx] == strText)
                {
                    bHMReturnCode = true;
                    break;
                }
            }
        }

        return bHMReturnCode;
    }

    //
    // Name: LaunchInstallMonitor
    // Description: Launches SSM with user preferences.
    //
    private void LaunchInstallMonitor()
    {
        const string MethodName = "LaunchInstallMonitor()";

        // get the underlying form state (so it can be restored when our update is complete)
        FormWindowState fwsSaved = this.WindowState;

        m_logClass.LogRoutineIn(MethodName);

        // STEP 3: Launch SSM (monitor...) with user preference(s)...
        try
        {
            // A count of zero means nothing was staged in the filestore. The user is told so
            // instead of being shown an empty monitor.
            if (m_ascAppStateClass.NumberOfQuaraTixsToInstall > 0)
            {
                // hide the form so our SSM launch is not interfered with.
                try
                {
                    this.ShowInTaskbar = false;                 // okay because we restore it on when the finally block (due to associate with catch clause).
                    this.Hide();
                    this.WindowState = FormWindowState.Minimized;

                    FormMonitor fmLaunchInstall = new FormMonitor(m_logClass);

                    // point to the SSM file store
                    fmLaunchInstall.SSMFileStore = m_scSettingsClass.SSMDirectory;
                    fmLaunchInstall.SSMDataDirectory = m_scSettingsClass.SSMDataDirectory;

                    // ShowDialog blocks until the monitor closes, and the main form stays hidden
                    // the whole time. The iteration number is read only after the monitor has
                    // closed.
                    fmLaunchInstall.ShowDialog();

                    m_iSSMLaunchIterationNumber = fmLaunchInstall.InstallIteration;

                    // The install summary is shown only for an interactive, non-EEP run. In
                    // auto-download or EEP mode the summary is skipped.
                    if ((m_ascAppStateClass.EepModeEnabled == false) && (m_ascAppStateClass.AutoDownload == false))
                    {
                        DisplayQuaraTixInstallStatus(fmLaunchInstall, false);
                    }
                }
                finally
                {
                    this.WindowState = fwsSaved;
                    this.Show();
                    this.ShowInTaskbar = true;
                }

                // update and expand the tree view (with the latest state of the utility)
                treeView_QuaraTixsForMyPC.Nodes[0].ExpandAll();
            }
            else
            {
                ShowAndLogMessage(MessageBoxStrings.constMessage_NoQuaraTixsToInstall, constHPCaption, (int)FormMessageBox.enumMessageType.Warning);
            }
        }
        catch (Exception ex)
        {
            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", MethodName, ex.Message));
        }

        // This sits outside the try block, so the timer restarts even when the launch failed and
        // the failure was logged.
        if (m_scSettingsClass.SwitchToUpdateMode == true)
        {
            timer2.Enabled = false;
            timer2.Interval = 500;
            timer2.Enabled = true;
        }

        m_logClass.LogRoutineOut(MethodName);
    }

    //
    // Name: LaunchSingleInstallMonitor
    // Description: Launches SSM with user preferences.
    //
    private void LaunchSingleInstallMonitor()
    {
        const string MethodName = "LaunchSingleInstallMonitor()";

        m_logClass.LogRoutineIn(MethodName);

        FormMonitor fmLaunchInstall = new FormMonitor(m_logClass);
        try
        {
            // STEP 3: Launch SSM (monitor...) with user preference(s)...
            if (m_ascAppStateClass.NumberOfQuaraTixsToInstall > 0)
            {
                // point to the SSM file store
                fmLaunchInstall.SSMFileStore = m_scSettingsClass.SSMDirectory;
                fmLaunchInstall.SSMDataDirectory = m_scSettingsClass.SSMDataDirectory;

                // In EEP mode the monitor is told to do a single install, which matches the one
                // package staged per pass by the caller.
                fmLaunchInstall.PerformSingleInstall = m_ascAppStateClass.EepModeEnabled;
                fmLaunchInstall.ShowDialog();
            }
        }
        catch (Exception ex)
        {
            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", MethodName, ex.Message));
        }
        finally
        {
            // The monitor is created before the try block so that Dispose always runs, even when
            // the count is zero and the dialog was never shown.
            fmLaunchInstall.Dispose();
        }

        m_logClass.LogRoutineOut(MethodName);
    }
}
}
