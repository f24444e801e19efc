using System;
using System.ComponentModel;
using System.Linq;

using IXVEVO.Libraries.TextLog;
using IXVEVO.Libraries.SDMCatalog;
using System.Data;

using System.Threading;
using System.Windows.Forms;


namespace SoftwareDownloadManager
{
    public class ServerStatusWorker
    {
        /// <summary>
        /// BackgroundWorker adds an extra layer of thread management/thread
        /// safety on top of the Thread class in .Net. This BackgroundWorker
        /// is used to check the QuaraTixs of one server.
        /// </summary>
        public BackgroundWorker BkWorker;

        /// <summary>
        /// The list manager that this BackgroundWorker belongs to.
        /// </summary>
        private ListServerStatusWorkers ParentList;

        /// <summary>
        /// Verifies the files of each QuaraTix; built on the parent list's catalog and server status.
        /// </summary>
        private FileVerificationClass m_fvcFileVerificationClass;

        //holds the generic server URL as broken down from the host name
        private string m_strGenericServerUrl = "";

        // serializes the lookup and insert of QuaraTixs rows across workers
        private static readonly object s_objQuaraTixsLock = new object();

        /// <summary>
        /// Instantiates and initializes the BackgroundWorker.
        /// </summary>
        public ServerStatusWorker(ListServerStatusWorkers lbw)
        {
            ParentList = lbw;
            m_fvcFileVerificationClass = new FileVerificationClass(lbw.m_logClass, lbw.m_ccCatalogClass,
                lbw.m_ssServerStatus, lbw.m_strDownloadDirectory, m_strGenericServerUrl);

            // Created on the UI thread, so ProgressChanged and RunWorkerCompleted are raised back
            // on that thread.
            BkWorker = new BackgroundWorker();
            BkWorker.WorkerReportsProgress = true;
            BkWorker.WorkerSupportsCancellation = true;

            // register the event handlers
            BkWorker.DoWork += new DoWorkEventHandler(BkWorker_DoWork);
            BkWorker.ProgressChanged += new ProgressChangedEventHandler(BkWorker_ProgressChanged);
            BkWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BkWorker_RunWorkerCompleted);
        }

        /// <summary>
        /// Starts the BackgroundWorker with the given work argument.
        /// </summary>
        /// <param name="bwa">The work to process.</param>
        public void StartWorker(BackgroundWorkerArgument bwa)
        {
            BkWorker.RunWorkerAsync(bwa);
        }

        /// <summary>
        /// reserved; currently performs no action
        /// </summary>
        public void PauseWorker()
        {
        }

        /// <summary>
        /// reserved; currently performs no action
        /// </summary>
        public void StopWorker()
        {
        }

        /// <summary>
        /// Processes the actual work in the background. Verifies the existence of
        /// each QuaraTix at the server address and reports the status as progress.
        /// </summary>
        /// <param name="sender">The object that threw the event.</param>
        /// <param name="we">A DoWorkEventArgs that contains the event data.</param>
        private void BkWorker_DoWork(object sender, DoWorkEventArgs we)
        {
            string strFunctionName = "BkWorker_DoWork()";

            ParentList.m_logClass.LogRoutineIn(strFunctionName);

            string strDirectoryList = "";
            string strDirectoryListFailSafe = "";
            try
            {
                BackgroundWorkerArgument bwa = (BackgroundWorkerArgument)(we.Argument);

                // No QuaraTixs or no address means the worker finishes immediately and is still
                // removed from the list when it completes.
                if (bwa.strQuaraTixNumbers != null && bwa.strQuaraTixNumbers.Length > 0
                    && (!String.IsNullOrEmpty(bwa.strServerAddress)))
                {
                    foreach (string strQuaraTixNumber in bwa.strQuaraTixNumbers)
                    {
                        // Checked only between QuaraTixs, so a verification already in progress
                        // runs to completion.
                        if ((sender as BackgroundWorker).CancellationPending == true)
                        {
                            we.Cancel = true;
                            break;
                        }

                        // get/create a QuaraTix row in the QuaraTixs table
                        int iQuaraTixs_Id = -1;
                        // Runs on the worker thread and reads or inserts into the shared QuaraTixs
                        // table; the lookup and insert are done under a lock shared by all workers.
                        bool bGotQuaraTixs_Id;
                        lock (s_objQuaraTixsLock)
                        {
                            bGotQuaraTixs_Id = ParentList.m_ssServerStatus.GetQuaraTixs_Id(strQuaraTixNumber, out iQuaraTixs_Id);

                            // QuaraTix row doesn't exist yet so insert a row for it in the QuaraTixs DataTable
                            if (bGotQuaraTixs_Id && iQuaraTixs_Id < 1)
                            {
                                // insert the new row in the QuaraTixs DataTable
                                if (ParentList.m_ssServerStatus.InsertQuaraTixsRecord(strQuaraTixNumber))
                                {
                                    // get the newly generated QuaraTix Id
                                    if (!ParentList.m_ssServerStatus.GetQuaraTixs_Id(strQuaraTixNumber, out iQuaraTixs_Id))
                                    {
                                        ParentList.m_logClass.LogError("GetQuaraTixs_Id()");
                                    }
                                }
                                else
                                {
                                    ParentList.m_logClass.LogError("InsertQuaraTixsRecord()");
                                }
                            }
                        }

                        if (bGotQuaraTixs_Id)
                        {
                            if (iQuaraTixs_Id > 0)
                            {
                                //------------------------------------------------------------------
                                // Verify file existence at server address specified
                                //------------------------------------------------------------------

                                int iStatus =
                                    m_fvcFileVerificationClass.VerifyQuaraTixFilesExistence(
                                    bwa.strServerAddress, strQuaraTixNumber, ref strDirectoryList, ref strDirectoryListFailSafe);

                                // Create work object with necessary data
                                BKWProgressState bwps =
                                    new BKWProgressState(bwa.iServers_Id, iQuaraTixs_Id, iStatus);

                                (sender as BackgroundWorker).ReportProgress(0, bwps);
                            }
                        }
                        else
                        {
                            ParentList.m_logClass.LogError("GetQuaraTixs_Id()");
                        }
                    }
                }   // end loop through all QuaraTix numbers
            }
            catch (Exception ex)
            {
                ParentList.m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
                    strFunctionName, ex.Message));
            }
            ParentList.m_logClass.LogRoutineOut(strFunctionName);
        }

        /// <summary>
        /// Records the reported QuaraTix status in the Link table on the UI thread
        /// </summary>
        /// <param name="sender">The object that threw the event.</param>
        /// <param name="e">A ProgressChangedEventArgs that contains the event data.</param>
        private void BkWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            string strFunctionName = "BkWorker_ProgressChanged()";

            try
            {
                // Create work object from UserState
                BKWProgressState bwps = (BKWProgressState)(e.UserState);

                // link record exist?
                bool bLinkExists;
                // Runs on the UI thread, so only the UI thread writes to the Link table.
                if (ParentList.m_ssServerStatus.ExistsLinkRecord(
                    bwps.iServers_Id, bwps.iQuaraTixs_Id, out bLinkExists))
                {
                    // Link record doesn't exist so insert a row for it in the Link DataTable
                    if (!bLinkExists)
                    {
                        // insert the new row in the Link DataTable
                        if (!ParentList.m_ssServerStatus.InsertLinkRecord(
                            bwps.iServers_Id, bwps.iQuaraTixs_Id, bwps.iStatus))
                        {
                            ParentList.m_logClass.LogError("InsertLinkRecord()");
                        }
                    }
                    // Otherwise update the existing row
                    else
                    {
                        if (!ParentList.m_ssServerStatus.UpdateLinkRecord(
                            bwps.iServers_Id, bwps.iQuaraTixs_Id, bwps.iStatus))
                        {
                            ParentList.m_logClass.LogError("UpdateLinkRecord()");
                        }
                    }
                }
                else
                {
                    ParentList.m_logClass.LogError("ExistsLinkRecord()");
                }
            }
            catch (Exception ex)
            {
                ParentList.m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
                    strFunctionName, ex.Message));
            }
        }

        /// <summary>
        /// Removes this worker from its parent list once the work is done.
        /// </summary>
        /// <param name="sender">The object that threw the event.</param>
        /// <param name="e">A RunWorkerCompletedEventArgs that contains the event data.</param>
        private void BkWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs even after an exception or cancellation, so the slot is always freed and queued
            // work can start.
            ParentList.RemoveWorker(this);
        }
    }
}
