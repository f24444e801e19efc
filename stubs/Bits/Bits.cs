// Stand-in for the outside BITS interop SolutionsFrameworkService.HPDIA.Bits (the Windows Background Intelligent
// Transfer Service): only the members this program calls. A job really transfers its file over HTTP on a
// background thread and reports its state; Complete gives the file its local name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace SolutionsFrameworkService.HPDIA.Bits
{
    public enum BG_JOB_TYPE { BG_JOB_TYPE_DOWNLOAD }

    public enum BG_JOB_PRIORITY { BG_JOB_PRIORITY_FOREGROUND }

    public enum BG_JOB_PROXY_USAGE { BG_JOB_PROXY_USAGE_PRECONFIG, BG_JOB_PROXY_USAGE_NO_PROXY, BG_JOB_PROXY_USAGE_OVERRIDE }

    public enum BG_JOB_STATE
    {
        BG_JOB_STATE_QUEUED,
        BG_JOB_STATE_TRANSFERRING,
        BG_JOB_STATE_SUSPENDED,
        BG_JOB_STATE_ERROR,
        BG_JOB_STATE_TRANSIENT_ERROR,
        BG_JOB_STATE_TRANSFERRED,
        BG_JOB_STATE_ACKNOWLEDGED,
        BG_JOB_STATE_CANCELLED
    }

    public struct _BG_JOB_PROGRESS
    {
        public ulong BytesTotal;
        public ulong BytesTransferred;
    }

    public enum BGAuthTarget { Proxy }

    public enum BGAuthScheme { Basic }

    public struct BGBasicCredentials
    {
        public string Username;
        public string Password;
    }

    public struct BGAuthCredentialsUnion
    {
        public BGBasicCredentials Basic;
    }

    public struct BGAuthCredentials
    {
        public BGAuthTarget Target;
        public BGAuthScheme Scheme;
        public BGAuthCredentialsUnion Credentials;
    }

    public interface IBackgroundCopyJob
    {
        void AddFile(string strRemoteUrl, string strLocalName);
        void SetPriority(BG_JOB_PRIORITY priority);
        void SetProxySettings(BG_JOB_PROXY_USAGE usage, string strProxyList, string strProxyBypassList);
        void SetMinimumRetryDelay(uint uiSeconds);
        void SetNoProgressTimeout(uint uiSeconds);
        void Resume();
        void GetState(out BG_JOB_STATE state);
        void GetProgress(out _BG_JOB_PROGRESS progress);
        void Complete();
        void Cancel();
    }

    public interface IBackgroundCopyJob2 : IBackgroundCopyJob
    {
        void SetCredentials(ref BGAuthCredentials credentials);
    }

    public interface IBackgroundCopyManager
    {
        void CreateJob(string strDisplayName, BG_JOB_TYPE type, out Guid jobId, out IBackgroundCopyJob job);
        void GetJob(ref Guid jobId, out IBackgroundCopyJob job);
    }

    // The manager of the jobs of this program
    public class BackgroundCopyManager : IBackgroundCopyManager
    {
        private readonly Dictionary<Guid, IBackgroundCopyJob> m_dictJobs = new Dictionary<Guid, IBackgroundCopyJob>();

        public void CreateJob(string strDisplayName, BG_JOB_TYPE type, out Guid jobId, out IBackgroundCopyJob job)
        {
            jobId = Guid.NewGuid();
            job = new BackgroundCopyJob();
            lock (m_dictJobs)
                m_dictJobs[jobId] = job;
        }

        // Throws KeyNotFoundException for an unknown job
        public void GetJob(ref Guid jobId, out IBackgroundCopyJob job)
        {
            lock (m_dictJobs)
                job = m_dictJobs[jobId];
        }
    }

    // A download job of one or more files. The files are fetched one after another into "<local name>.bits" and
    // renamed by Complete. A failed transfer puts the job in the error state; BITS would retry it later.
    internal class BackgroundCopyJob : IBackgroundCopyJob2
    {
        private readonly List<KeyValuePair<string, string>> m_listFiles = new List<KeyValuePair<string, string>>();
        private IWebProxy m_proxy = WebRequest.DefaultWebProxy;
        private NetworkCredential m_proxyCredentials;
        private int m_iTimeoutMs = Timeout.Infinite;
        private volatile BG_JOB_STATE m_state = BG_JOB_STATE.BG_JOB_STATE_SUSPENDED;
        private _BG_JOB_PROGRESS m_progress;
        private Thread m_thread;
        private volatile HttpWebRequest m_request;
        private volatile bool m_bCancel;

        public void AddFile(string strRemoteUrl, string strLocalName)
        {
            m_listFiles.Add(new KeyValuePair<string, string>(strRemoteUrl, strLocalName));
        }

        /// <summary>
        /// This stub ignores the priority, unlike BITS, which sets the job's transfer priority.
        /// </summary>
        public void SetPriority(BG_JOB_PRIORITY priority)
        {
        }

        // The override proxy list reads "http=http://server:port"
        public void SetProxySettings(BG_JOB_PROXY_USAGE usage, string strProxyList, string strProxyBypassList)
        {
            // This stub ignores the bypass list, unlike BITS, which sends requests for those hosts
            // around the proxy.
            switch (usage)
            {
                case BG_JOB_PROXY_USAGE.BG_JOB_PROXY_USAGE_NO_PROXY:
                    m_proxy = null;
                    break;
                case BG_JOB_PROXY_USAGE.BG_JOB_PROXY_USAGE_PRECONFIG:
                    m_proxy = WebRequest.DefaultWebProxy;
                    break;
                case BG_JOB_PROXY_USAGE.BG_JOB_PROXY_USAGE_OVERRIDE:
                    m_proxy = new WebProxy(strProxyList.Substring(strProxyList.IndexOf('=') + 1));
                    break;
            }
        }

        public void SetCredentials(ref BGAuthCredentials credentials)
        {
            if (credentials.Target == BGAuthTarget.Proxy)
                m_proxyCredentials = new NetworkCredential(credentials.Credentials.Basic.Username, credentials.Credentials.Basic.Password);
        }

        /// <summary>
        /// This stub does nothing, unlike BITS, which waits at least this long before retrying a
        /// job after a transient error.
        /// </summary>
        public void SetMinimumRetryDelay(uint uiSeconds)
        {
        }

        // A transfer that makes no progress for this long fails
        public void SetNoProgressTimeout(uint uiSeconds)
        {
            // This stub uses the value as the request and read timeouts. In BITS, it is how long a
            // job may stay in the transient error state before it moves to the error state.
            m_iTimeoutMs = (int)Math.Min(uiSeconds * 1000L, int.MaxValue);
        }

        public void Resume()
        {
            if (m_state != BG_JOB_STATE.BG_JOB_STATE_SUSPENDED && m_state != BG_JOB_STATE.BG_JOB_STATE_ERROR)
                return;
            // This stub restarts every file from the beginning, unlike BITS, which continues a
            // transfer from the bytes it already has when the server allows.
            m_state = BG_JOB_STATE.BG_JOB_STATE_QUEUED;
            m_thread = new Thread(Transfer);
            m_thread.IsBackground = true;
            m_thread.Start();
        }

        public void GetState(out BG_JOB_STATE state)
        {
            state = m_state;
        }

        public void GetProgress(out _BG_JOB_PROGRESS progress)
        {
            progress = m_progress;
        }

        public void Complete()
        {
            if (m_state != BG_JOB_STATE.BG_JOB_STATE_TRANSFERRED)
                throw new InvalidOperationException("The job has not transferred its files");
            foreach (KeyValuePair<string, string> file in m_listFiles)
            {
                File.Delete(file.Value);
                File.Move(file.Value + ".bits", file.Value);
            }
            m_state = BG_JOB_STATE.BG_JOB_STATE_ACKNOWLEDGED;
        }

        public void Cancel()
        {
            m_bCancel = true;
            if (m_request != null)
                m_request.Abort();
            if (m_thread != null)
                m_thread.Join();
            foreach (KeyValuePair<string, string> file in m_listFiles)
                File.Delete(file.Value + ".bits");
            m_state = BG_JOB_STATE.BG_JOB_STATE_CANCELLED;
        }

        private void Transfer()
        {
            try
            {
                m_progress = new _BG_JOB_PROGRESS();
                foreach (KeyValuePair<string, string> file in m_listFiles)
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(file.Key);
                    m_request = request;
                    request.Proxy = m_proxy;
                    if (m_proxy != null && m_proxyCredentials != null)
                        m_proxy.Credentials = m_proxyCredentials;
                    request.Timeout = m_iTimeoutMs;
                    request.ReadWriteTimeout = m_iTimeoutMs;

                    using (WebResponse response = request.GetResponse())
                    using (Stream input = response.GetResponseStream())
                    using (FileStream output = File.Create(file.Value + ".bits"))
                    {
                        m_state = BG_JOB_STATE.BG_JOB_STATE_TRANSFERRING;
                        m_progress.BytesTotal += (ulong)Math.Max(response.ContentLength, 0);
                        byte[] buffer = new byte[65536];
                        int iRead;
                        while ((iRead = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            if (m_bCancel)
                                return;
                            output.Write(buffer, 0, iRead);
                            m_progress.BytesTransferred += (ulong)iRead;
                        }
                    }
                }
                m_state = BG_JOB_STATE.BG_JOB_STATE_TRANSFERRED;
            }
            catch (Exception)
            {
                if (!m_bCancel)
                    m_state = BG_JOB_STATE.BG_JOB_STATE_ERROR;
            }
        }
    }
}
