using System;
using System.ComponentModel;
using System.Windows.Forms;

using IXVEVO.Libraries.TextLog;
using SolutionsFrameworkService.HPDIA.Bits;

namespace SoftwareDownloadManager
{
    /// <summary>
    /// One BITS download of one QuaraTix, several of which run at once. It does what the form's own BITS download
    /// (DownloadWithBITS and BCM_Timer_Tick) does for the update file and the catalog: its timer polls the job and
    /// hands the outcome, with the QuaraTix id, to formMain.FtpQuaraTixDownloadComplete.
    /// </summary>
    public class BitsClass
    {
        private LogClass m_logClass = null;
        private formMain m_frmMain = null;
        private SettingsClass m_scSettingsClass = null;

        private IBackgroundCopyManager m_bcm = new BackgroundCopyManager();
        private IBackgroundCopyJob m_downloadJob = null;
        private IBackgroundCopyJob2 m_downloadJob2 = null;
        private Guid m_DownloadJobId = Guid.Empty;
        private string m_strQuaraTixId = "";
        private int m_iErrCnt = 0;
        private Timer m_timer = new Timer();

        public BitsClass(LogClass logClass, formMain frmMain, SettingsClass scSettingsClass)
        {
            m_logClass = logClass;
            m_frmMain = frmMain;
            m_scSettingsClass = scSettingsClass;

            // The job is polled once a second, as the form polls its own
            m_timer.Interval = 1000;
            m_timer.Tick += new EventHandler(BitsTimer_Tick);
        }

        /// <summary>
        /// Starts the transfer of url to filename for the QuaraTix spid; false when no job could be set up.
        /// </summary>
        public bool DownloadWithBITS(string url, string filename, string spid)
        {
            string sMethodName = "BitsClass.DownloadWithBITS()";
            BGAuthCredentials credentials = new BGAuthCredentials();

            m_strQuaraTixId = spid;
            try
            {
                m_bcm.CreateJob("QuaraTix Download", BG_JOB_TYPE.BG_JOB_TYPE_DOWNLOAD, out m_DownloadJobId, out m_downloadJob);
                m_downloadJob2 = m_downloadJob as IBackgroundCopyJob2;

                // The job id goes with the URL as a query string, as for the form's own jobs
                string baseurl_with_jobid = url + "?jobId=" + m_DownloadJobId.ToString();
                m_logClass.LogStatus(string.Format("[{0}] - {1}", sMethodName, baseurl_with_jobid));
                m_downloadJob2.AddFile(baseurl_with_jobid, filename);

                // 0 means no proxy, 1 the system proxy settings and 2 the proxy server of the settings
                switch (m_scSettingsClass.ProxyOption)
                {
                    case (int)SettingsClass.EnumProxyOption.NoProxy:
                        m_downloadJob.SetProxySettings(BG_JOB_PROXY_USAGE.BG_JOB_PROXY_USAGE_NO_PROXY, null, null);
                        break;
                    case (int)SettingsClass.EnumProxyOption.UseIEProxySetting:
                        m_downloadJob.SetProxySettings(BG_JOB_PROXY_USAGE.BG_JOB_PROXY_USAGE_PRECONFIG, null, null);
                        break;
                    case (int)SettingsClass.EnumProxyOption.UseCustomProxy:
                        string proxySetting = "http=http://" + m_scSettingsClass.HttpProxyServer + ":" + m_scSettingsClass.HttpProxyPort;
                        m_downloadJob.SetProxySettings(BG_JOB_PROXY_USAGE.BG_JOB_PROXY_USAGE_OVERRIDE, proxySetting, null);
                        if (m_scSettingsClass.ProxyLoginRequired == true)
                        {
                            credentials.Credentials.Basic.Username = m_scSettingsClass.ProxyUserName;
                            credentials.Credentials.Basic.Password = m_scSettingsClass.ProxyUserPassword;
                            credentials.Scheme = BGAuthScheme.Basic;
                            credentials.Target = BGAuthTarget.Proxy;
                            m_downloadJob2.SetCredentials(ref credentials);
                        }
                        break;
                }

                m_downloadJob2.SetPriority(BG_JOB_PRIORITY.BG_JOB_PRIORITY_FOREGROUND);
                m_downloadJob2.SetMinimumRetryDelay(100);
                m_downloadJob2.SetNoProgressTimeout(10000);
                m_downloadJob2.Resume();

                m_iErrCnt = 0;
                m_timer.Enabled = true;
                return true;
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
            }

            m_downloadJob2 = null;
            return false;
        }

        /// <summary>
        /// True while the job has neither transferred nor ended in a cancel or an error.
        /// </summary>
        public bool IsBusy()
        {
            BG_JOB_STATE js = BG_JOB_STATE.BG_JOB_STATE_ERROR;

            if (m_downloadJob2 != null)
            {
                m_downloadJob2.GetState(out js);
            }
            return (js != BG_JOB_STATE.BG_JOB_STATE_TRANSFERRED) && (js != BG_JOB_STATE.BG_JOB_STATE_ACKNOWLEDGED) &&
                   (js != BG_JOB_STATE.BG_JOB_STATE_CANCELLED) && (js != BG_JOB_STATE.BG_JOB_STATE_ERROR);
        }

        /// <summary>
        /// Cancels the job; the next tick reports the cancel.
        /// </summary>
        public void CancelJob()
        {
            m_downloadJob2.Cancel();
        }

        private void BitsTimer_Tick(object sender, EventArgs e)
        {
            string sMethodName = "BitsClass.BitsTimer_Tick()";
            BG_JOB_STATE js = BG_JOB_STATE.BG_JOB_STATE_QUEUED;
            AsyncCompletedEventArgs acea = null;

            if (m_downloadJob2 == null)
                return;

            try
            {
                m_downloadJob2.GetState(out js);
            }
            catch (Exception)
            {
                // A state that can't be read counts as an error
                m_iErrCnt++;
                if (m_iErrCnt > 10)
                    js = BG_JOB_STATE.BG_JOB_STATE_ERROR;
            }

            try
            {
                switch (js)
                {
                    case BG_JOB_STATE.BG_JOB_STATE_TRANSFERRED:
                    case BG_JOB_STATE.BG_JOB_STATE_ACKNOWLEDGED:
                        // Complete gives the transferred file its local name
                        m_downloadJob2.Complete();
                        acea = new AsyncCompletedEventArgs(null, false, null);
                        break;
                    case BG_JOB_STATE.BG_JOB_STATE_SUSPENDED:
                    case BG_JOB_STATE.BG_JOB_STATE_ERROR:
                    case BG_JOB_STATE.BG_JOB_STATE_TRANSIENT_ERROR:
                        // Only more than 10 error ticks fail the download
                        m_iErrCnt++;
                        if (m_iErrCnt > 10)
                            acea = new AsyncCompletedEventArgs(new Exception("Download Timeout"), false, null);
                        break;
                    case BG_JOB_STATE.BG_JOB_STATE_CANCELLED:
                        acea = new AsyncCompletedEventArgs(null, true, null);
                        break;
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0}] - {1}", sMethodName, ex.Message));
                acea = new AsyncCompletedEventArgs(ex, false, null);
            }

            if (acea != null)
            {
                // The job has ended: stop polling and hand its outcome to the form
                m_timer.Enabled = false;
                m_downloadJob2 = null;
                m_DownloadJobId = Guid.Empty;
                m_frmMain.FtpQuaraTixDownloadComplete(acea, m_strQuaraTixId);
            }
        }
    }
}
