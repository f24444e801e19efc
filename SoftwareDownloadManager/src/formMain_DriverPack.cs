/*
 * Drives the driver pack stage of the form. It waits for package unpacks and prepares CVA files in
 * the DPB unpack directory, then chains three stages: analyze, build and compress. Analyze and
 * build run on background workers owned by the m_dpb object, and their End methods choose the next
 * step: an analyze that finds candidates starts the build, and a build with successful directories
 * starts the compress. Compression runs on the UI thread and writes a zip, cab, iso or wim, chosen
 * by the download action combo box, while progress callbacks update the status strip. Long waits
 * poll and pump messages so the form stays responsive, and most methods log entry, exit and caught
 * exceptions instead of rethrowing.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Security.Principal;
using System.Linq;
using System.Management;
using System.Security.Permissions;
using System.Collections.Generic;

//
using IXVEVO.Libraries.SDMCatalog;
using IXVEVO.Libraries.Download;
using IXVEVO.Libraries.TextLog;
using IXVEVO.Libraries.DriverPackBuilder;
using IXVEVO.Libraries.Cva;

namespace SoftwareDownloadManager
{
    public partial class formMain : Form
    {
        //*****
        // Waits until all QuaraTixs are unpacked and then finishes the DPB
        //*****
        private void WaitUntilAllQuaraTixUnpacksComplete()
        {
            // The method name is kept in a constant so the entry, exit and exception log lines of
            // this method all carry the same tag; the same pattern repeats in the other methods
            // below.
            const string THIS_METHOD = "WaitUntilAllQuaraTixUnpacksComplete()";

            // LogRoutineIn is paired with LogRoutineOut after the try/catch, so the exit line is
            // written whether or not an exception was caught.
            m_logClass.LogRoutineIn(THIS_METHOD);

            try
            {
                // Update the application state
                SetApplicationState(enumApplicationState.QuaraTixDownloadComplete);

                // Get the number of active unpacks
                int iQuaraTixsUnpacking = NumberOfUnpacksRunning();
                // Both counting calls also prune their lists, removing finished entries, so each
                // call leaves its list holding only work that is still running.
                int iDpbsUnpacking = NumberOfDpbUnpacksRunning();

                // Update the application state
                SetApplicationState(enumApplicationState.DriverPackUnpacking);

                // The loop ends once both counts reach zero or CancelDownload becomes true. On
                // cancel it returns without waiting for the remaining unpacks, which keep running.
                while (((iQuaraTixsUnpacking > 0) || (iDpbsUnpacking > 0)) && (m_ascAppStateClass.CancelDownload == false))
                {
                    // Update repaints the form and DoEvents processes queued window messages. This
                    // loop runs on the UI thread, so without these calls the form would freeze and
                    // no user input could be handled until every unpack finished.
                    Update();
                    Application.DoEvents();
                    iQuaraTixsUnpacking = NumberOfUnpacksRunning();
                    // The counts are refreshed on every pass, so an unpack added to either list
                    // while messages are pumped is picked up here and extends the wait.
                    iDpbsUnpacking = NumberOfDpbUnpacksRunning();

                    // Update the status with the current number of unpacks
                    UpdateStatusQuaraTixsUnpacked(iQuaraTixsUnpacking + iDpbsUnpacking);

                    // SleepForSeconds(1) spaces the polls apart, so the status text and the lists
                    // are checked once per pass rather than in a tight loop.
                    SleepForSeconds(1);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed; the caller continues as if the wait had
                // finished, with no signal that it was cut short.
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", THIS_METHOD, ex.Message));
            }

            m_logClass.LogRoutineOut(THIS_METHOD);
        }

        /// <summary>
        /// Removes each plain CVA file under the DPB unpack directory that has a sibling with the
        /// same base name and the ".cva.internal" extension. The ".internal" copy is kept and the
        /// plain one is deleted, so later steps that search for "*.cva" see only the CVA files that
        /// have no internal variant.
        /// </summary>
        private void HandleCvaFilesAlreadyInUnpackDirectory()
        {
            const string THIS_METHOD = "HandleCvaFilesAlreadyInUnpackDirectory()";

            m_logClass.LogRoutineIn(THIS_METHOD);

            try
            {
                // The search is recursive, so CVA files in every QuaraTix subdirectory are
                // included. If the unpack directory is missing, GetFiles throws and the outer
                // catch logs it.
                string[] strCvaArray = Directory.GetFiles(m_ascAppStateClass.DpbUnpackDirectory, "*.cva", System.IO.SearchOption.AllDirectories);

                // Messages are pumped on every file so a large unpack tree does not freeze the
                // form while the search results are processed.
                foreach (string strCva in strCvaArray)
                {
                    Update();
                    Application.DoEvents();
                    
                    if (!String.IsNullOrEmpty(strCva))
                    {
                        // Make sure this CVA file is real
                        if (System.IO.File.Exists(strCva))
                        {
                            // Look for a ".cva.internal" match
                            string strCvaInternal = System.IO.Path.ChangeExtension(strCva, ".cva.internal");

                            // ChangeExtension replaces only the last extension, so "pkg\Q1\Q1.cva"
                            // becomes "pkg\Q1\Q1.cva.internal". Only the ".cva" file is deleted
                            // when both exist; a ".cva" file with no partner is left untouched.
                            if (System.IO.File.Exists(strCvaInternal))
                            {
                                // Delete the CVA file
                                System.IO.File.Delete(strCva);
                            }
                        }
                        else
                        {
                            // A path returned by GetFiles can vanish before this check, for
                            // example if another process removes it, and that case is logged and
                            // skipped rather than treated as an exception.
                            m_logClass.LogError(String.Format("CVA file [{0:s}] does not exist.", strCva));
                        }
                    }
                    else
                    {
                        m_logClass.LogError(String.Format("Invalid CVA filename found"));
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure to delete one file lands here and ends the loop, so any CVA files
                // after it in the array are not processed.
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", THIS_METHOD, ex.Message));
            }

            m_logClass.LogRoutineOut(THIS_METHOD);
        }

        /// <summary>
        /// Copies the catalog CVA file of every selected QuaraTix from its download directory into
        /// its own subdirectory of the DPB unpack directory. Existing copies are overwritten.
        /// </summary>
        private void CopyFreshCvaFilesToUnpackDirectory()
        {
            const string THIS_METHOD = "CopyFreshCvaFilesToUnpackDirectory()";

            m_logClass.LogRoutineIn(THIS_METHOD);

            try
            {
                // Get the QuaraTix IDs of all the potential downloads
                List<string> listQuaraTixIDs = m_dpb.ListSelectedQuaraTixs;

                // Run through list of selected QuaraTixs
                foreach (string strQuaraTixID in listQuaraTixIDs)
                {
                    Update();
                    Application.DoEvents();
                    
                    if (!String.IsNullOrEmpty(strQuaraTixID))
                    {
                        // Get the name of the CVA file for this QuaraTix from the catalog
                        string strSource = m_ccCatalogClass.GetQuaraTixCvaFileUrlFromId(strQuaraTixID);
                        // The catalog returns a URL or path, and only its last segment is kept.
                        // For example, ".../Q123.cva" gives strSource "Q123.cva" and
                        // strSubDirectory "Q123".
                        strSource = Path.GetFileName(strSource);
                        string strSubDirectory = Path.GetFileNameWithoutExtension(strSource);

                        // Build the download filename
                        string strDownloadFile = Path.Combine(BuildDownloadDirectory(strQuaraTixID), strSource);

                        // Build the unpack filename
                        string strDestinationDirectory = Path.Combine(m_ascAppStateClass.DpbUnpackDirectory, strSubDirectory);
                        // CreateDirectory does nothing if the directory exists. Continuing the
                        // example, the destination becomes DpbUnpackDirectory\Q123\Q123.cva.
                        Directory.CreateDirectory(strDestinationDirectory);
                        string strDestination = Path.Combine(strDestinationDirectory, strSource);

                        // Copy the CVA file to its unpack directory
                        try
                        {
                            // The inner try keeps a single failed copy, such as a download that
                            // never arrived, from stopping the loop. The failure is logged and the
                            // next QuaraTix is processed.
                            System.IO.File.Copy(strDownloadFile, strDestination, true);

                            // The copy passes overwrite as true, so a CVA already at the
                            // destination is replaced by the one from the download directory.
                            m_logClass.LogStatus(String.Format("CVA file copied from [{0:s}] to [{1:s}] successfully.", strDownloadFile, strDestination));

                        }
                        catch (Exception ex)
                        {
                            m_logClass.LogException(String.Format("[{0:s}] - {1:s}", THIS_METHOD, ex.Message));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This outer catch covers failures before the per-file try, such as a catalog
                // lookup or directory creation that throws; those end the whole loop, unlike a
                // failed copy.
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", THIS_METHOD, ex.Message));
            }

            m_logClass.LogRoutineOut(THIS_METHOD);
        }

        /// <summary>
        /// Copies each .dpb file found under AppDataDirectory\DPBStage into every directory under
        /// the DPB unpack directory that holds a CVA with the same base name. If the staging
        /// directory is absent or empty, this only logs a status line and returns.
        /// </summary>
        private void DebugStageDpbFiles()
        {
            const string THIS_METHOD = "DebugStageDpbFiles()";

            m_logClass.LogRoutineIn(THIS_METHOD);

            try
            {
                // Get the array of DPB files
                string strStagingDirectory = Path.Combine(m_ascAppStateClass.AppDataDirectory, "DPBStage");

                if (Directory.Exists(strStagingDirectory))
                {
                    string[] strDpbFileArray = Directory.GetFiles(strStagingDirectory, "*.dpb", System.IO.SearchOption.AllDirectories);

                    if (strDpbFileArray.Length > 0)
                    {
                        // Loop through the list of DPB files
                        foreach (string strDpbFile in strDpbFileArray)
                        {
                            // Determine which CVA file matches the DPB file
                            string strCvaFileName = Path.ChangeExtension(Path.GetFileNameWithoutExtension(strDpbFile), ".cva");
                            // For a staged "sub\Q77.dpb" the name searched for is "Q77.cva". The
                            // search is recursive, so every unpack subdirectory holding such a
                            // file gets its own copy of the DPB.
                            string[] strCvaFileArray = Directory.GetFiles(m_ascAppStateClass.DpbUnpackDirectory, strCvaFileName, System.IO.SearchOption.AllDirectories);

                            // Make sure the match was found
                            if (strCvaFileArray.Length > 0)
                            {
                                // Copy the DPB file into the same dir as the CVA file
                                foreach (string strCvaFile in strCvaFileArray)
                                {
                                    // ChangeExtension on the CVA path places the new DPB beside it
                                    // with the same base name, e.g. "...\Q77\Q77.cva" becomes
                                    // "...\Q77\Q77.dpb".
                                    string strNewDpbFile = Path.ChangeExtension(strCvaFile, ".dpb");

                                    // The overwrite flag is true, so an existing DPB is replaced.
                                    // There is no inner try here, so the first failed copy ends
                                    // the whole staging run through the outer catch.
                                    System.IO.File.Copy(strDpbFile, strNewDpbFile, true);

                                    m_logClass.LogStatus(String.Format("DPB file [{0:s}] copied successfully to [{1:s}]", strDpbFile, strNewDpbFile));
                                }
                            }
                            else
                            {
                                m_logClass.LogStatus(String.Format("No CVA file found in unpack directory [{0:s}] to match DPB file [{1:s}]", m_ascAppStateClass.DpbUnpackDirectory, strDpbFile));
                            }
                        }
                    }
                    else
                    {
                        m_logClass.LogStatus(String.Format("No DPB files found in staging directory [{0:s}]", strStagingDirectory));
                    }
                }
                else
                {
                    m_logClass.LogStatus(String.Format("Skipping DPB staging because DPB staging directory [{0:s}] does not exist", strStagingDirectory));
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", THIS_METHOD, ex.Message));
            }

            m_logClass.LogRoutineOut(THIS_METHOD);
        }

        /// <summary>
        /// Counts the unpacks still running and, along the way, removes the entries that have
        /// exited from m_listUnpacksRunning. iWorking is both the scan index and the count of
        /// entries kept so far. Example: for [exited, running, exited], the first entry is removed,
        /// giving [running, exited] with iWorking 0; the running entry advances iWorking to 1; the
        /// last entry is removed, giving [running]; the count 1 now equals iWorking, so the loop
        /// stops and 1 is returned.
        /// </summary>
        private int NumberOfUnpacksRunning()
        {
            const string THIS_METHOD = "NumberOfUnpacksRunning()";

            m_logClass.LogRoutineIn(THIS_METHOD);

            try
            {
                int iWorking = 0;

                // See if there are any processes running
                if (m_listUnpacksRunning.Count > 0)
                {
                    // The Count check above ensures the loop only starts when there is at least
                    // one entry, so index 0 is valid on the first pass.
                    bool bDone = false;

                    // Look at each unpack process
                    while (bDone == false)
                    {
                        Update();
                        Application.DoEvents();
                        
                        // See if this has exited
                        if (m_listUnpacksRunning[iWorking].HasExited)
                        {
                            // Remove this entry from the list
                            m_listUnpacksRunning.RemoveAt(iWorking);
                        }
                        else
                        {
                            // The index only advances past an entry that is kept. After RemoveAt,
                            // the next entry slides into the same index and is checked on the next
                            // pass.
                            iWorking++;
                        }

                        // See if we've reached the end of the list
                        if ((m_listUnpacksRunning.Count == 0) ||
                            (m_listUnpacksRunning.Count == iWorking))
                        {
                            // The loop stops when the list is empty or the index has reached the
                            // end, which happens after every remaining entry has been checked
                            // exactly once.
                            bDone = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", THIS_METHOD, ex.Message));
            }

            m_logClass.LogRoutineOut(THIS_METHOD);

            // The count is read after the try/catch, so if checking an entry throws, the number
            // returned still includes any entries not yet pruned.
            return m_listUnpacksRunning.Count;
        }
        
        /// <summary>
        /// Works the same way as NumberOfUnpacksRunning but for m_listDpbUnpacksRunning, where an
        /// entry counts as finished when IsBusy is false rather than when HasExited is true. The
        /// same prune-while-scanning logic applies, so finished entries are removed in place and
        /// the remaining count is returned.
        /// </summary>
        private int NumberOfDpbUnpacksRunning()
        {
            const string THIS_METHOD = "NumberOfDpbUnpacksRunning()";

            m_logClass.LogRoutineIn(THIS_METHOD);

            try
            {
                int iWorking = 0;

                // See if there are any processes running
                if (m_listDpbUnpacksRunning.Count > 0)
                {
                    bool bDone = false;

                    // Look at each unpack process
                    while (bDone == false)
                    {
                        Update();
                        Application.DoEvents();
                        
                        // See if this has exited
                        if (m_listDpbUnpacksRunning[iWorking].IsBusy == false)
                        {
                            // Remove this entry from the list
                            m_listDpbUnpacksRunning.RemoveAt(iWorking);
                        }
                        else
                        {
                            iWorking++;
                        }

                        // See if we've reached the end of the list
                        if ((m_listDpbUnpacksRunning.Count == 0) ||
                            (m_listDpbUnpacksRunning.Count == iWorking))
                        {
                            bDone = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", THIS_METHOD, ex.Message));
            }

            m_logClass.LogRoutineOut(THIS_METHOD);

            return m_listDpbUnpacksRunning.Count;
        }

        /// <summary>
        /// Creates the m_dpb builder with the shared log and subscribes the form's progress and
        /// completion handlers to its three workers: analyze, build and compress. It must run
        /// before any DriverPack_ method, since they all use m_dpb and its workers. Each worker is
        /// set to report progress and to accept cancellation.
        /// </summary>
        private void InitializeDriverPackClass()
        {
            const string THIS_METHOD = "InitializeDriverPackClass()";

            m_logClass.LogRoutineIn(THIS_METHOD);

            try
            {
                // Create the class
                m_dpb = new DpbClass(m_logClass);

                // Setup the Analyze thread
                m_dpb.backgroundWorker_Analyze.WorkerReportsProgress = true;
                // Enabling cancellation lets the form call CancelAsync on the worker; without it,
                // BackgroundWorker throws an InvalidOperationException when CancelAsync is called.
                m_dpb.backgroundWorker_Analyze.WorkerSupportsCancellation = true;
                // Handlers are added with +=, so calling this method more than once on the same
                // m_dpb would subscribe them twice; each call does create a new m_dpb, though.
                m_dpb.backgroundWorker_Analyze.ProgressChanged += new ProgressChangedEventHandler(backgroundWorker_Analyze_ProgressChanged);
                m_dpb.backgroundWorker_Analyze.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_Analyze_RunWorkerCompleted);
                
                // Setup the Build thread
                m_dpb.backgroundWorker_Build.WorkerReportsProgress = true;
                m_dpb.backgroundWorker_Build.WorkerSupportsCancellation = true;
                m_dpb.backgroundWorker_Build.ProgressChanged += new ProgressChangedEventHandler(backgroundWorker_Build_ProgressChanged);
                m_dpb.backgroundWorker_Build.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_Build_RunWorkerCompleted);

                // Setup the Compress thread
                m_dpb.backgroundWorker_Compress.WorkerReportsProgress = true;
                m_dpb.backgroundWorker_Compress.WorkerSupportsCancellation = true;
                m_dpb.backgroundWorker_Compress.ProgressChanged += new ProgressChangedEventHandler(backgroundWorker_Compress_ProgressChanged);
                m_dpb.backgroundWorker_Compress.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_Compress_RunWorkerCompleted);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", THIS_METHOD, ex.Message));
            }

            m_logClass.LogRoutineOut(THIS_METHOD);
        }

        /// <summary>
        /// Starts the analyze stage: it first waits until the form's backgroundWorker_Analyze
        /// reports not busy, pumping messages meanwhile, and then starts the analyze on m_dpb's
        /// worker. It returns as soon as the worker has started, not when the analyze ends.
        /// </summary>
        private bool DriverPack_Analyze()
        {
            const string THIS_METHOD = "DriverPack_Analyze()";

            m_logClass.LogRoutineIn(THIS_METHOD);

            bool bResult = false;

            try
            {
                WaitForThreadToComplete(backgroundWorker_Analyze);

                // Start the analyze in the background
                PerformAnalyzeInBackground();
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", THIS_METHOD, ex.Message));
            }

            m_logClass.LogRoutineOut(THIS_METHOD);

            return bResult;
        }

        /// <summary>
        /// Starts the build stage in the same way as DriverPack_Analyze: it waits for the form's
        /// backgroundWorker_Build to be idle and then starts the build on m_dpb's worker.
        /// </summary>
        private bool DriverPack_Build()
        {
            const string THIS_METHOD = "DriverPack_Build()";

            m_logClass.LogRoutineIn(THIS_METHOD);

            bool bResult = false;

            try
            {
                WaitForThreadToComplete(backgroundWorker_Build);

                // Start the build in the background
                PerformBuildInBackground();
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", THIS_METHOD, ex.Message));
            }

            m_logClass.LogRoutineOut(THIS_METHOD);

            return bResult;
        }

        /// <summary>
        /// Starts the compress stage after waiting for backgroundWorker_Compress to be idle.
        /// PerformCompressInBackground packs synchronously on the UI thread, so this call returns
        /// only after the archive is written and EndCompressInBackground has run.
        /// </summary>
        private bool DriverPack_Compress()
        {
            const string THIS_METHOD = "DriverPack_Compress()";

            m_logClass.LogRoutineIn(THIS_METHOD);

            bool bResult = false;

            try
            {
                WaitForThreadToComplete(backgroundWorker_Compress);

                // Start the compress in the background
                PerformCompressInBackground();
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", THIS_METHOD, ex.Message));
            }

            m_logClass.LogRoutineOut(THIS_METHOD);

            return bResult;
        }

        /// <summary>
        /// Polls a BackgroundWorker until IsBusy is false, pumping messages and repainting on each
        /// pass. The sleep comes before the check, so even an idle worker costs one
        /// SleepForSeconds(1) pause. There is no timeout and no cancel check, so it waits as long
        /// as the worker stays busy.
        /// </summary>
        private void WaitForThreadToComplete(BackgroundWorker bw)
        {
            const string THIS_METHOD = "WaitForThreadToComplete()";

            m_logClass.LogRoutineIn(THIS_METHOD);

            try
            {
                bool bDone = false;

                while (bDone == false)
                {
                    // Update the display with the analyze's progress
                    Application.DoEvents();
                    // Update after DoEvents forces any invalidated parts of the form to repaint
                    // now rather than waiting for a paint message.
                    this.Update();

                    // Delay for a second and check again
                    SleepForSeconds(1);

                    // See if the worker is done
                    if (bw.IsBusy == false)
                    {
                        bDone = true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", THIS_METHOD, ex.Message));
            }

            m_logClass.LogRoutineOut(THIS_METHOD);
        }

        /// <summary>
        /// Same polling as WaitForThreadToComplete, with a cancel flag. bCancel is passed by value
        /// and is only read in the loop condition, so a true argument returns at once without
        /// waiting, and a false one waits until the worker is idle.
        /// </summary>
        private void WaitForThreadToCompleteOrCancel(BackgroundWorker bw, bool bCancel)
        {
            const string THIS_METHOD = "WaitForThreadToCompleteOrCancel()";

            m_logClass.LogRoutineIn(THIS_METHOD);

            try
            {
                bool bDone = false;

                while ((bDone == false) && (bCancel == false))
                {
                    // Update the display with the analyze's progress
                    Application.DoEvents();
                    this.Update();

                    // Delay for a second and check again
                    SleepForSeconds(1);

                    // See if the worker is done
                    if (bw.IsBusy == false)
                    {
                        bDone = true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", THIS_METHOD, ex.Message));
            }

            m_logClass.LogRoutineOut(THIS_METHOD);
        }

        private void PerformAnalyzeInBackground()
        {
            const string THIS_METHOD = "PerformAnalyzeInBackground()";

            m_logClass.LogRoutineIn(THIS_METHOD);

            try
            {
                // The state is set before the worker starts so that status reflects the analyze
                // for its whole run.
                SetApplicationState(enumApplicationState.DriverPackAnalyzing);

                // Reset the cancel flag
                m_dpb.AnalyzeCancel = false;

                // Update the statusbar and progressbar
                UpdateStatus("Analyzing input directory...", ProgressBarStyle.Marquee);

                // Make sure the candidate list is cleared
                m_dpb.ListCandidateQuaraTixs.Clear();

                // Start analyzing in the background
                m_dpb.backgroundWorker_Analyze.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", THIS_METHOD, ex.Message));
            }

            m_logClass.LogRoutineOut(THIS_METHOD);
        }

        /// <summary>
        /// Decides what follows an analyze. With no cancel and no error it logs the counts, writes
        /// the analyze summary and starts the build if there is at least one candidate. An error
        /// message is logged first and then handled by the other branches, and a cancel resets
        /// driver pack mode with a warning.
        /// </summary>
        private void EndAnalyzeInBackground(string strErrorMessage)
        {
            const string THIS_METHOD = "EndAnalyzeInBackground()";

            m_logClass.LogRoutineIn(THIS_METHOD);

            try
            {
                UpdateStatus("", ProgressBarStyle.Blocks);
                // The progress display is reset before branching, so every outcome leaves the
                // status strip cleared even if a later step throws.
                UpdateProgress(0, 0, "");

                // The success branch needs both a clear cancel flag and an empty message; null and
                // "" are treated alike by IsNullOrEmpty.
                if ((m_dpb.AnalyzeCancel == false) &&
                    (String.IsNullOrEmpty(strErrorMessage)))
                {
                    SetApplicationState(enumApplicationState.DriverPackAnalyzeComplete);

                    m_logClass.LogStatus("QuaraTix directory Analyze completed\n" +
                                         String.Format("DPB-compliant QuaraTixs found: [{0:d}]\n", m_dpb.ListCandidateQuaraTixs.Count) +
                                         String.Format("Non-DPB compliant found: [{0:d}]\n", m_dpb.ListRejectedQuaraTixs.Count));

                    // Generate CSV file as a record of action and show to user 
                    m_dpb.LogAnalyzeSummary();

                    // With zero candidates the build is not started, and the state becomes
                    // DriverPackAnalyzeError even though the analyze itself completed.
                    if (m_dpb.ListCandidateQuaraTixs.Count > 0)
                    {
                        // Start the build process
                        DriverPack_Build();
                    }
                    else
                    {
                        ShowAndLogWarningMessage(String.Format("No valid Quaratix found for driver pack."));
                        SetApplicationState(enumApplicationState.DriverPackAnalyzeError);
                        ResetDriverPackModeIfNecessary();
                    }

                }
                else if (String.IsNullOrEmpty(strErrorMessage) == false)
                {
                    m_logClass.LogError(String.Format("Driver Pack Build encountered this error: [{0:s}]", strErrorMessage));
                    // The error is logged and the method calls itself with an empty message, so
                    // the second call is decided by AnalyzeCancel alone. For example, with error
                    // "X" and no cancel, the second call takes the success branch and builds from
                    // whatever candidates were found; with a cancel, it takes the cancel branch.
                    EndAnalyzeInBackground("");
                }
                else if (m_dpb.AnalyzeCancel == true)
                {
                    ShowAndLogWarningMessage(String.Format("Driver Pack Build cancelled by user"));
                    SetApplicationState(enumApplicationState.DriverPackAnalyzeCanceled);
                    ResetDriverPackModeIfNecessary();
                }
                else
                {
                    ShowAndLogErrorMessage("Driver Pack Build encountered a critical unexpected error.");
                    SetApplicationState(enumApplicationState.DriverPackAnalyzeError);
                    ResetDriverPackModeIfNecessary();
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", THIS_METHOD, ex.Message));
                // After an exception, AnalyzeCancel is set to true so that other code reading the
                // flag treats this analyze as stopped.
                m_dpb.AnalyzeCancel = true;
            }

            m_logClass.LogRoutineOut(THIS_METHOD);
        }

        /// <summary>
        /// Starts the build worker with the CVA paths of the analyze candidates. The cancel flag
        /// and both directory result lists are reset first, so this build's counts don't include a
        /// previous run's.
        /// </summary>
        private void PerformBuildInBackground()
        {
            const string THIS_METHOD = "PerformBuildInBackground()";

            m_logClass.LogRoutineIn(THIS_METHOD);

            try
            {
                // Reset the cancel flag
                m_dpb.BuildCancel = false;

                // Update the statusbar and progressbar
                UpdateStatus("Building Driver Pack...", ProgressBarStyle.Blocks);

                // Make sure the in and not-in driver pack lists are empty
                m_dpb.ListDirectoriesInDriverPack.Clear();
                m_dpb.ListDirectoriesNotInDriverPack.Clear();

                // Get the array of CVA files for background processing
                List<string> listFiles = new List<string>();

                // The worker argument is a string array holding one CVA filename per candidate, in
                // candidate order. An empty candidate list gives an empty array, but
                // EndAnalyzeInBackground only calls the build when there is at least one
                // candidate.
                foreach (DpbClass.BuildRecord brBuildRecord in m_dpb.ListCandidateQuaraTixs)
                {
                    string strPath = brBuildRecord.CvaFilename;

                    listFiles.Add(strPath);
                }

                m_dpb.backgroundWorker_Build.RunWorkerAsync(listFiles.ToArray());
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", THIS_METHOD, ex.Message));
            }

            m_logClass.LogRoutineOut(THIS_METHOD);
        }

        /// <summary>
        /// Decides what follows a build. The clean outcome and the error-message outcome both build
        /// the summary, write the README, CSV, manifest XML and XSD and the log, and then compress
        /// if any directory succeeded. A cancel only resets driver pack mode. Whatever the outcome,
        /// the form closes afterwards if SwitchToBuildMode is set.
        /// </summary>
        private void EndBuildInBackground(string strErrorMessage)
        {
            const string THIS_METHOD = "EndBuildInBackground()";

            m_logClass.LogRoutineIn(THIS_METHOD);

            try
            {
                UpdateStatus("", ProgressBarStyle.Blocks);
                UpdateProgress(0, 0, ""); // Reset the progress bar

                // The success branch needs both a clear BuildCancel and an empty message. An error
                // message takes the next branch even if a cancel was also requested.
                if ((m_dpb.BuildCancel == false) &&
                    (String.IsNullOrEmpty(strErrorMessage)))
                {
                    SetApplicationState(enumApplicationState.DriverPackBuildComplete);

                    // Log how many QuaraTixs were added and failed
                    int iQuaraTixsInDP = this.m_dpb.QuaraTixsInDriverPack;
                    // These QuaraTix counts come from properties of m_dpb, while the directory
                    // counts come from the lengths of its lists, so the log reports both levels.
                    int iQuaraTixsNotInDP = this.m_dpb.QuaraTixsNotInDriverPack;
                    m_logClass.LogStatus("Driver Pack Build completed\n" +
                                         String.Format("QuaraTixs processed successfully: [{0:d}]\n", iQuaraTixsInDP) +
                                         String.Format("Directories processed successfully: [{0:d}]\n", m_dpb.ListDirectoriesInDriverPack.Count) +
                                         String.Format("QuaraTixs failed: [{0:d}]\n", iQuaraTixsNotInDP) +
                                         String.Format("Directories failed: [{0:d}]\n", m_dpb.ListDirectoriesNotInDriverPack.Count));

                    // Build the summary lists
                    this.BuildSummary();

                    // Log all extracted QuaraTix and not-extracted QuaraTix
                    m_dpb.LogBuildSummary();

                    // Generate README file
                    m_dpb.GenerateReadMeFile();

                    // Generate CSV file
                    m_dpb.GenerateCommaSeparatedValuesFile();

                    // Generate manifest XML file
                    m_dpb.GenerateManifestXmlFile();

                    // Generate manifest XSD file
                    m_dpb.GenerateManifestXsdFile();

                    // Save the log file
                    m_dpb.SaveLogFile();

                    // Compress the driver pack automatically after build process completes 
                    if (m_dpb.ListSuccessfulDirectories.Count > 0)
                    {
                        // Start the compress process
                        DriverPack_Compress();
                    }
                    else
                    {
                        // BuildSummary rebuilt ListSuccessfulDirectories from
                        // ListDirectoriesInDriverPack just above, so this check sees this build's
                        // results; calling the check before BuildSummary would test stale data.
                        ShowAndLogErrorMessage(String.Format("No directories in any of the QuaraTix were found to be DPB-compliant"));
                        SetApplicationState(enumApplicationState.DriverPackBuildError);
                        ResetDriverPackModeIfNecessary();
                    }

                }
                else if (String.IsNullOrEmpty(strErrorMessage) == false)
                {
                    // A build that reports an error still has partial results, so reports are
                    // generated and compression still runs if any directory was added. The state
                    // set here is replaced if compression goes on to set a later state.
                    SetApplicationState(enumApplicationState.DriverPackBuildError);
                    m_logClass.LogError(String.Format("Driver Pack Build encountered this error: [{0:s}]", strErrorMessage));

                    // Build the summary lists
                    this.BuildSummary();

                    // Log all extracted QuaraTix and not-extracted QuaraTix
                    m_dpb.LogBuildSummary();

                    // Generate README file
                    m_dpb.GenerateReadMeFile();

                    // Generate CSV file
                    m_dpb.GenerateCommaSeparatedValuesFile();

                    // Generate manifest XML file
                    m_dpb.GenerateManifestXmlFile();

                    // Generate manifest XSD file
                    m_dpb.GenerateManifestXsdFile();

                    // Save the log file
                    m_dpb.SaveLogFile();

                    // Compress the driver pack automatically after build process completes 
                    if (m_dpb.ListSuccessfulDirectories.Count > 0)
                    {
                        // Start the compress process
                        DriverPack_Compress();
                    }
                    else
                    {
                        ShowAndLogErrorMessage(String.Format("No directories in any of the QuaraTix were found to be DPB-compliant"));
                        SetApplicationState(enumApplicationState.DriverPackBuildError);
                        ResetDriverPackModeIfNecessary();
                    }

                }
                else if (m_dpb.BuildCancel == true)
                {
                    // A cancelled build produces no summary, reports or archive.
                    ShowAndLogWarningMessage("Driver Pack Build cancelled by user");
                    SetApplicationState(enumApplicationState.DriverPackBuildCanceled);
                    ResetDriverPackModeIfNecessary();
                }
                else
                {
                    ShowAndLogErrorMessage("Driver Pack Build encountered a critical unexpected error. Please review log file.");
                    SetApplicationState(enumApplicationState.DriverPackBuildError);
                    ResetDriverPackModeIfNecessary();
                }

                // This check sits after every branch, so in build mode the form closes after
                // success, error or cancel. Because compression runs synchronously inside
                // DriverPack_Compress, the archive is already written when Close is reached.
                if (m_scSettingsClass.SwitchToBuildMode)
                {
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", THIS_METHOD, ex.Message));
            }

            m_logClass.LogRoutineOut(THIS_METHOD);
        }

        /// <summary>
        /// Rebuilds ListSuccessfulDirectories and ListFailedDirectories from the build's in and
        /// not-in directory records. Each record's CVA file is opened to fill the name, version,
        /// category and type columns, and both lists are cleared first, so repeated calls don't add
        /// duplicates.
        /// </summary>
        private void BuildSummary()
        {
            const string THIS_METHOD = "BuildSummary()";

            m_logClass.LogRoutineIn(THIS_METHOD);

            try
            {
                // Add all QuaraTixs that were successfully built to the DPB summary list
                m_dpb.ListSuccessfulDirectories.Clear();

                // Add each successful directory to the summary
                foreach (DpbClass.DriverPackRecord dprGood in m_dpb.ListDirectoriesInDriverPack)
                {
                    // A CvaFile is constructed per record, so each entry costs one read of its CVA
                    // file; the summary fields come from its keys.
                    CvaFile cva = new CvaFile(m_logClass, dprGood.CvaFilename);
                    DpbClass.SummaryRecord srGood = new DpbClass.SummaryRecord();

                    // Gather up the information for this entry
                    srGood.Status = "Success";
                    srGood.Name = cva.Key_SoftwareTitle_US;
                    srGood.Version = cva.Key_General_Version;
                    srGood.Category = cva.Key_General_Category;
                    srGood.Type = cva.Key_General_Type;
                    // The ID is the CVA file's base name, e.g. "unpack\Q123\Q123.cva" gives
                    // "Q123", so IDs depend on CVA files being named after their QuaraTix.
                    srGood.QuaraTixID = Path.GetFileNameWithoutExtension(dprGood.CvaFilename);
                    srGood.CvaFilename = dprGood.CvaFilename;
                    srGood.DpbDirectory = dprGood.DpbDirectory;
                    srGood.Message = dprGood.Message;

                    // Create the display entry
                    ListViewItem itemBuild = new ListViewItem(new[] { srGood.Status,
                                                                      srGood.Name,
                                                                      srGood.Version,
                                                                      srGood.Category,
                                                                      srGood.Type,
                                                                      srGood.QuaraTixID,
                                                                      srGood.CvaFilename,
                                                                      srGood.DpbDirectory,
                                                                      srGood.Message });

                    // Set the tag on this item to the QuaraTix ID
                    itemBuild.Tag = srGood.QuaraTixID;

                    // Set the image for the listview item
                    itemBuild.StateImageIndex = 0;

                    // Add the record to the list                   
                    m_dpb.ListSuccessfulDirectories.Add(srGood);
                }

                // Add all QuaraTixs that failed to build to the DPB summary list
                m_dpb.ListFailedDirectories.Clear();
                // Failed records are built like the successful ones but with Status "Failed", and
                // they get no list view item.
                foreach (DpbClass.DriverPackRecord dprBad in m_dpb.ListDirectoriesNotInDriverPack)
                {
                    CvaFile cva = new CvaFile(m_logClass, dprBad.CvaFilename);
                    DpbClass.SummaryRecord srBad = new DpbClass.SummaryRecord();

                    // Gather up the information for this entry
                    srBad.Status = "Failed";
                    srBad.Name = cva.Key_SoftwareTitle_US;
                    srBad.Version = cva.Key_General_Version;
                    srBad.Category = cva.Key_General_Category;
                    srBad.Type = cva.Key_General_Type;
                    srBad.QuaraTixID = Path.GetFileNameWithoutExtension(dprBad.CvaFilename);
                    srBad.CvaFilename = dprBad.CvaFilename;
                    srBad.DpbDirectory = dprBad.DpbDirectory;
                    srBad.Message = dprBad.Message;

                    // Add the record to the list                   
                    m_dpb.ListFailedDirectories.Add(srBad);
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", THIS_METHOD, ex.Message));
            }

            m_logClass.LogRoutineOut(THIS_METHOD);
        }

        /// <summary>
        /// Handles progress from the ISO creator. The bar is made visible, and its Maximum is only
        /// ever raised, so a smaller Maximum in a later event keeps the larger range.
        /// </summary>
        private void creator_Progress(object sender, VELSAVEX.CDCat.Export.ProgressEventArgs e)
        {
            toolStripProgressBar1.Visible = true;
            if (e.Maximum > toolStripProgressBar1.Maximum)
                toolStripProgressBar1.Maximum = e.Maximum;
            // DoEvents after setting the value lets the bar repaint while Folder2Iso, which runs
            // on the UI thread, keeps working.
            toolStripProgressBar1.Value = e.Current;
            Application.DoEvents();
        }

        private void creator_Finished(object sender, VELSAVEX.CDCat.Export.FinishEventArgs e)
        {
        }

        /// <summary>
        /// Shows the path of the file being processed in the status label and pumps messages so the
        /// label repaints during the capture.
        /// </summary>
        private void wim_ProgressEvent(object sender, Microsoft.WimgApi.ProcessFileEventArgs e)
        {
            toolStripStatusLabel1.Text = "Compressing " + e.FilePath;
            Application.DoEvents();
        }

        /// <summary>
        /// Handles WIM capture progress. WideParameter is read as the bar value, and the caller
        /// sets Maximum to 100 before the capture so the value is treated as a percentage.
        /// </summary>
        private void wim_CompressEvent(object sender, Microsoft.WimgApi.DefaultImageEventArgs e)
        {
            toolStripProgressBar1.Value = e.WideParameter.ToInt32();
            Application.DoEvents();
        }

        /// <summary>
        /// Writes the driver pack as a single archive of m_dpb.Level2 into m_dpb.OutputDirectory.
        /// The format follows the download action combo box: index 0 zip, 1 cab, 2 iso, 3 wim. Each
        /// format runs synchronously and then calls EndCompressInBackground with a hand-built
        /// RunWorkerCompletedEventArgs. Any other index matches no case, so no archive is written
        /// and EndCompressInBackground is not called.
        /// </summary>
        private void PerformCompressInBackground()
        {
            const string THIS_METHOD = "PerformCompressInBackground()";

            m_logClass.LogRoutineIn(THIS_METHOD);

            try
            {
                // Update the statusbar and progressbar
                UpdateStatus("Compressing driver pack directory...", ProgressBarStyle.Blocks);

                // Create the output directory
                if (Directory.Exists(m_dpb.OutputDirectory) == false)
                {
                    // Directory.CreateDirectory creates any missing parent directories as well;
                    // the check below sets the error state if the directory is still absent.
                    Directory.CreateDirectory(m_dpb.OutputDirectory);
                }

                // Verify the output directory was created
                if (Directory.Exists(m_dpb.OutputDirectory) == false)
                {
                    // This early return sets DriverPackBuildError and resets driver pack mode
                    // without reaching the LogRoutineOut call at the end of the method.
                    ShowAndLogErrorMessage(String.Format("DPB output directory [{0:s}] does not exist", m_dpb.OutputDirectory));
                    SetApplicationState(enumApplicationState.DriverPackBuildError);
                    ResetDriverPackModeIfNecessary();
                    return;
                }

                // Build the zip/cab file path and name
                string strZipFile = Path.Combine(m_dpb.OutputDirectory, m_dpb.GetNewZipFilename());

                // The file name from GetNewZipFilename is used as is for a zip. For other formats
                // only its extension is replaced, so a name such as "pack.zip" becomes "pack.cab",
                // "pack.iso" or "pack.wim", and ChangeExtension adds the leading dot.
                if (toolStripComboBox_DownloadAction.SelectedIndex == 1)
                {
                    strZipFile = Path.ChangeExtension(strZipFile, "cab"); // Build as Cab if that's what we are doing
                }

                if (toolStripComboBox_DownloadAction.SelectedIndex == 2)
                {
                    strZipFile = Path.ChangeExtension(strZipFile, "iso"); // Build as Iso if that's what we are doing
                }
                if (toolStripComboBox_DownloadAction.SelectedIndex == 3)
                {
                    strZipFile = Path.ChangeExtension(strZipFile, "wim"); // Build as Wim if that's what we are doing
                }

                // Delete any old zip/cab files
                if (File.Exists(strZipFile))
                {
                    // An old archive of the same name is deleted first so the new pack does not
                    // add to or merge with it.
                    File.Delete(strZipFile);
                }

                // Verify the zip/cab file doesn't exist
                if (File.Exists(strZipFile) == false)
                {
                    // Build the source path and name
                    string strSourcePath = m_dpb.Level2;

                    // If Level2 does not exist, only an error is logged; the application state is
                    // left as it was and EndCompressInBackground is not called.
                    if (Directory.Exists(strSourcePath))
                    {
                        // Start the zip/cab process
                        switch (toolStripComboBox_DownloadAction.SelectedIndex)
                        {
                            case 0: // Zip Driver Pack
                                {
                                    // Pack is called with true for the include-subdirectories
                                    // argument, so the whole tree under Level2 is added at maximum
                                    // compression. CabProgressEventHandler receives its per-file
                                    // and per-archive progress.
                                    Microsoft.Deployment.Compression.Zip.ZipInfo zip = new Microsoft.Deployment.Compression.Zip.ZipInfo(strZipFile);
                                    zip.Pack(strSourcePath, true, Microsoft.Deployment.Compression.CompressionLevel.Max, CabProgressEventHandler);

                                    // The result object copies what a worker completion would
                                    // carry: a string array of archive path, source path and an
                                    // empty message, with no error and not cancelled. This lets
                                    // EndCompressInBackground handle the output of every format
                                    // the same way.
                                    RunWorkerCompletedEventArgs result = new RunWorkerCompletedEventArgs(new string[] { strZipFile, strSourcePath, "" }, null, false);
                                    EndCompressInBackground(result);
                                    break;
                                }
                            case 1: // Cab Driver Pack
                                {
                                    Microsoft.Deployment.Compression.Cab.CabInfo cab = new Microsoft.Deployment.Compression.Cab.CabInfo(strZipFile);
                                    cab.Pack(strSourcePath, true, Microsoft.Deployment.Compression.CompressionLevel.Max, CabProgressEventHandler);

                                    RunWorkerCompletedEventArgs result = new RunWorkerCompletedEventArgs(new string[] { strZipFile, strSourcePath, "" }, null, false);
                                    EndCompressInBackground(result);
                                    break;
                                }
                            case 2: // Iso Driver Pack
                                {
                                    // The creator is kept in m_creator and its Progress and Finish
                                    // events are subscribed before Folder2Iso, so progress reaches
                                    // creator_Progress while the image is written.
                                    m_creator = new IsoCreator.IsoCreator();
                                    m_creator.Progress += new VELSAVEX.CDCat.Export.ProgressDelegate(creator_Progress);
                                    m_creator.Finish += new VELSAVEX.CDCat.Export.FinishDelegate(creator_Finished);
                                    m_creator.Folder2Iso(strSourcePath, strZipFile, strSourcePath);

                                    RunWorkerCompletedEventArgs result = new RunWorkerCompletedEventArgs(new string[] { strZipFile, strSourcePath, "" }, null, false);
                                    EndCompressInBackground(result);
                                    break;
                                }
                            case 3: // Wim Driver Pack
                                {
                                    Microsoft.WimgApi.WindowsImageContainer wim =
                                        new Microsoft.WimgApi.WindowsImageContainer(strZipFile,
                                            Microsoft.WimgApi.WindowsImageContainer.CreateFileMode.CreateAlways,
                                            Microsoft.WimgApi.WindowsImageContainer.CreateFileAccess.Write);
                                    // The bar's Maximum is set to 100 because wim_CompressEvent
                                    // writes WideParameter straight into Value.
                                    toolStripProgressBar1.Maximum = 100;
                                    wim.ProgressEvent += wim_CompressEvent;
                                    wim.CaptureImage(strSourcePath);
                                    // Dispose is called after CaptureImage returns; if the capture
                                    // throws, the outer catch logs it and the container is not
                                    // disposed.
                                    wim.Dispose();

                                    RunWorkerCompletedEventArgs result = new RunWorkerCompletedEventArgs(new string[] { strZipFile, strSourcePath, "" }, null, false);
                                    EndCompressInBackground(result);
                                    break;
                                }
                        }
                    }
                    else
                    {
                        m_logClass.LogError(String.Format("Driver pack directory [{0:s}] does not exist", strSourcePath));
                    }
                }
                else
                {
                    m_logClass.LogError(String.Format("Zip/Cab file [{0:s}] exists", strZipFile));
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", THIS_METHOD, ex.Message));
            }

            m_logClass.LogRoutineOut(THIS_METHOD);
        }

        /// <summary>
        /// Maps compression progress to the status strip. StartFile and PartialFile show "Adding
        /// file", FinishFile shows "Added file", and the archive start and finish show file counts.
        /// The 64-bit byte counts are cast to int for UpdateCabProgress.
        /// </summary>
        public void CabProgressEventHandler(object sender, Microsoft.Deployment.Compression.ArchiveProgressEventArgs e)
        {
            string strFilename = "";

            switch (e.ProgressType)
            {
                // StartFile has no code of its own, so it shares the PartialFile handling; C#
                // allows this because the label's section is empty.
                case Microsoft.Deployment.Compression.ArchiveProgressType.StartFile:
                    // file is starting to be compressed by the current operation
                    // Fall through...
                case Microsoft.Deployment.Compression.ArchiveProgressType.PartialFile:
                    // current file progress has been made
                    strFilename = GetModifiedFilename(e.CurrentFileName);
                    // The file name is shortened by GetModifiedFilename so long paths fit the
                    // status label.
                    UpdateCabProgress((int)e.CurrentFileBytesProcessed, (int)e.CurrentFileTotalBytes, String.Format("Adding file [{0:s}]", strFilename));
                    break;
                case Microsoft.Deployment.Compression.ArchiveProgressType.FinishFile:
                    // file has finished compressing
                    strFilename = GetModifiedFilename(e.CurrentFileName);
                    UpdateCabProgress((int)e.CurrentFileBytesProcessed, (int)e.CurrentFileTotalBytes, String.Format("Added file [{0:s}]", strFilename));
                    break;
                // The value passed is 0, so UpdateCabProgress changes the text but leaves the bar
                // alone, because it only moves the bar for values above zero.
                case Microsoft.Deployment.Compression.ArchiveProgressType.StartArchive:
                    // archive is starting
                    UpdateCabProgress(0, (int)e.CurrentArchiveTotalBytes, String.Format("{0:d} of {1:d} files compressed", 0, e.CurrentArchiveTotalBytes));
                    break;
                case Microsoft.Deployment.Compression.ArchiveProgressType.FinishArchive:
                    // archive is done
                    UpdateCabProgress(e.CurrentFileNumber, (int)e.CurrentArchiveBytesProcessed, String.Format("{0:d} of {1:d} files compressed", e.CurrentArchiveBytesProcessed, e.CurrentArchiveTotalBytes));
                    break;
            }
        }

        /// <summary>
        /// Shortens a path for display by keeping its first directory and the file name around
        /// "...". Example: "dir1\dir2\dir3\file.txt" has the directory "dir1\dir2\dir3", which
        /// splits into three parts, so it becomes "dir1\...\file.txt". A path such as
        /// "dir1\dir2\file.txt" has only two directory parts and is returned unchanged.
        /// </summary>
        private string GetModifiedFilename(string strOriginalFilename)
        {
            // Split the original into individual directories
            string[] strSplitArray = Path.GetDirectoryName(strOriginalFilename).Split('\\');
            string strModified = "";

            // Make sure there are enough strings to split
            if (strSplitArray.Length >= 3)
            {
                // Get the first string
                string strFirstString = strSplitArray[0];

                // Get the file without the path
                string strFile = Path.GetFileName(strOriginalFilename);

                // Rebuild the path
                strModified = Path.Combine(strFirstString, "...");
                // Path.Combine inserts a backslash between parts only when the left part doesn't
                // already end in a separator, so each piece is joined by exactly one backslash in
                // the relative example.
                strModified = Path.Combine(strModified, strFile);
            }
            else
            {
                strModified = strOriginalFilename;
            }

            return strModified;
        }

        /// <summary>
        /// Shows the given text, or clears the label when it is null or empty, and moves the
        /// progress bar only when 0 &lt; iValue &lt;= iMax and the value is not below the bar's
        /// Minimum. Example: (50, 200) sets Maximum 200 and Value 50, while (0, 200) or (300, 200)
        /// leaves the bar as it was.
        /// </summary>
        private void UpdateCabProgress(int iValue, int iMax, string strText)
        {
            // Update the statusbar
            if (String.IsNullOrEmpty(strText) == false)
            {
                toolStripStatusLabel1.Text = strText;
            }
            else
            {
                toolStripStatusLabel1.Text = "";
            }

            // Update the progressbar
            if (toolStripProgressBar1.Style != ProgressBarStyle.Marquee &&
                toolStripProgressBar1.Minimum <= iValue &&
                iValue <= iMax &&
                iValue > 0 &&
                iMax > 0)
            {
                // Maximum is set before Value, so a value larger than the old Maximum is within
                // range by the time it is assigned.
                toolStripProgressBar1.Maximum = iMax;
                toolStripProgressBar1.Value = iValue;
            }

            // Pumping messages and repainting here is what makes progress visible, since the
            // archive is packed on the UI thread.
            Application.DoEvents();
            this.Update();
        }
    }
}
