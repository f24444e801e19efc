using System;
using System.Collections.Generic;
using System.Linq;

using IXVEVO.Libraries.TextLog;
using IXVEVO.Libraries.SDMCatalog;

namespace SoftwareDownloadManager
{
    /// <summary>
    /// Encapsulates a list of ServerStatusWorkers and the different functions used to access it.
    /// </summary>
    public class ListServerStatusWorkers
    {
        /// <summary>
        /// At most two server checks run at once; any more wait in the queue.
        /// </summary>
        private const int iConst_MaxNumberOfJobs = 2;

        /// <summary>
        /// The list of running workers.
        /// </summary>
        private List<ServerStatusWorker> m_ListServerStatusWorkers;

        /// <summary>
        /// The list of all published work to be processed.
        /// </summary>
        private List<BackgroundWorkerArgument> m_ListWorkQueue;

        // ServerStatus instance
        public ServerStatus m_ssServerStatus;

        // Catalog Class
        public CatalogClass m_ccCatalogClass;

        // Log Class
        public LogClass m_logClass;

        #region === Thread/BackgroundWorker Management Related ====================

        /// <summary>
        /// Amount of threads running in the background manager. The amount of
        /// BackgroundWorkers can exceed the thread count if MaxNumberOfJobs is -1.
        /// </summary>
        private int m_iMaxNumberOfJobs = iConst_MaxNumberOfJobs;

        /// <summary>
        /// The amount of BackgroundWorkers that are currently running.
        /// </summary>
        public int RunningWorkersCount { get { return m_ListServerStatusWorkers.Count; } }

        /// <summary>
        /// The amount of BackgroundWorkers held in the queue.
        /// </summary>
        public int QueuedWorkersCount { get { return m_ListWorkQueue.Count; } }

        public int m_iNumberOfJobs;

        #endregion  // ============ end Thread/BackgroundWorker Management Related

        public string m_strDownloadDirectory = "";

        /// <summary>
        /// Instantiates the list.
        /// </summary>
        public ListServerStatusWorkers(LogClass logClass,
            CatalogClass Catalog, ServerStatus ss, string strDownloadDirectory)
        {
            m_ListServerStatusWorkers = new List<ServerStatusWorker>();
            m_ListWorkQueue = new List<BackgroundWorkerArgument>();

            m_logClass = logClass;
            m_ccCatalogClass = Catalog;
            m_ssServerStatus = ss;
            m_strDownloadDirectory = strDownloadDirectory;
        }

        #region === Thread/BackgroundWorker Management Related ====================
        #region --- BackgroundWorker Management Functions ----------------
        /// <summary>
        /// Starts a worker for the given server and QuaraTix numbers, or queues
        /// the work if the maximum number of workers is already running.
        /// </summary>
        /// <param name="iServers_Id">Id of the server row.</param>
        /// <param name="strServerAddress">Address of the server to check.</param>
        /// <param name="strQuaraTixNumbers">QuaraTix numbers to check.</param>
        public bool AddWorker(int iServers_Id, string strServerAddress, string[] strQuaraTixNumbers)
        {
            string strFunctionName = "AddWorker()";

            bool bResult = false;
            try
            {
                // The work item is built before deciding whether to run it now or queue it, so
                // both paths store the same argument.
                BackgroundWorkerArgument bwa = new BackgroundWorkerArgument(m_ssServerStatus,
                    iServers_Id, strServerAddress, strQuaraTixNumbers);

                if (m_iMaxNumberOfJobs == -1 || RunningWorkersCount < m_iMaxNumberOfJobs)
                {
                    // If the number of running workers is less than the max amount
                    // meaning there is room for at least one more worker, create a
                    // new one.

                    // create the worker and init it
                    ServerStatusWorker bw = new ServerStatusWorker(this);

                    // Add the new background worker to the ListBackgroundWorkers
                    m_ListServerStatusWorkers.Add(bw);

                    // Start the worker
                    bw.StartWorker(bwa);

                    bResult = true;
                }
                else
                {
                    // Add the published work to the queued work list.
                    m_ListWorkQueue.Add(bwa);

                    // Queued work starts only when RemoveWorker frees a slot; nothing else drains
                    // the queue.
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
                    strFunctionName, ex.Message));
            }
            return bResult;
        }

        /// <summary>
        /// Starts a worker for the first queued work item if there is room
        /// for another running worker.
        /// </summary>
        public bool AddWorkerFromQueue()
        {
            string strFunctionName = "AddWorker()";

            bool bResult = false;
            try
            {
                if (m_iMaxNumberOfJobs == -1 || RunningWorkersCount < m_iMaxNumberOfJobs)
                {
 	                //If there is room to add another background worker and there are queued
                    //jobs to process, start the first of them.

                    if (QueuedWorkersCount > 0)
                    {
                        // take the first queued work item
                        BackgroundWorkerArgument bwa = m_ListWorkQueue[0];

                        // create the worker
                        ServerStatusWorker bw = new ServerStatusWorker(this);

                        // Add the new worker to the running list
                        m_ListServerStatusWorkers.Add(bw);
                        bw.StartWorker(bwa);

                        bResult = true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
                    strFunctionName, ex.Message));
            }
            return bResult;
        }


        /// <summary>
        /// Removes a worker from the pool. Should be called after everything
        /// is processed.
        /// </summary>
        /// <param name="bw">The worker to remove.</param>
        public void RemoveWorker(ServerStatusWorker bw)
        {
            string strFunctionName = "RemoveWorker()";

            try
            {
                //Remove the specified worker from the list
                m_ListServerStatusWorkers.Remove(bw);

                //If there are any jobs in the work queue, start a new worker
                if (QueuedWorkersCount > 0)
                {
                    // With m_iMaxNumberOfJobs at -1 this is never true, so queued work would not
                    // start here.
                    if (RunningWorkersCount < m_iMaxNumberOfJobs)
                    {
                        // Start the new Worker
                        if (AddWorkerFromQueue())
                        {
                            // and remove from the queued list
                            m_ListWorkQueue.RemoveAt(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", 
                    strFunctionName, ex.Message));
            }
        }

        /// <summary>
        /// Cancels all workers that are currently running.
        /// </summary>
        public void CancelRunningWorkers()
        {
            string strFunctionName = "CancelRunningWorkers()";
            
            try
            {
                foreach (ServerStatusWorker bw in m_ListServerStatusWorkers)
                {
                    // Only requests cancellation; DoWork checks for it between QuaraTixs, and the
                    // worker removes itself when it completes.
                    bw.BkWorker.CancelAsync();
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", 
                    strFunctionName, ex.Message));
            }
        }

        /// <summary>
        /// Cancels all workers that are waiting in the queue.
        /// </summary>
        public void ClearQueuedWorkers()
        {
            string strFunctionName = "ClearQueuedWorkers()";
            
            try
            {
                // Running workers are unaffected; only work that has not started is dropped.
                while (QueuedWorkersCount > 0)
                {
                    m_ListWorkQueue.RemoveAt(0);
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", 
                    strFunctionName, ex.Message));
            }
        }

        /// <summary>
        /// Cancels both running and queued workers.
        /// </summary>
        public void CancelAllWorkers()
        {
            string strFunctionName = "CancelAllWorkers()";
            
            try
            {
                // The queue is cleared first so that cancelled workers, as they complete, find
                // nothing left to start.
                ClearQueuedWorkers();
                CancelRunningWorkers();
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", 
                    strFunctionName, ex.Message));
            }
        }
        #endregion ----------------------- end BackgroundWorker Management Functions

        #endregion  // ======= end Thread/BackgroundWorker Management Related
    }
}
