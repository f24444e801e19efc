/*
 * Runs the form's HTTP/FTP file transfers with WebClient and handles their progress and completion
 * events. For each QuaraTix, SelectWebClient is called first: it takes the first of five client
 * slots that is empty or idle, gives it a new WebClient, and records that client's hash in
 * m_dpb.ListHash beside the QuaraTix id. DownloadThisQuaratixAsync then starts the transfer on
 * that client. Catalog, update and tool files go through DownloadThisFileAsync on the one shared
 * client instead. Progress and completion events are routed by m_eApplicationState, and a QuaraTix
 * completion is mapped back to its id through the sender's hash.
 */
using System;
using System.Net;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;


namespace SoftwareDownloadManager {
    public partial class formMain : Form {
        /// <summary>
        /// Returns a configured client for the QuaraTix spid by checking slots 1 to 5 in order and
        /// using the first one that is null or not busy. A null slot gets a new client. An idle
        /// slot has its handlers removed and is disposed, then replaced. A busy slot is passed
        /// over. For example, if slot 1 is busy and slot 2 is null, a new client is made in slot 2
        /// and returned, and slot 1 is left alone. Each chosen slot goes through the same steps:
        /// tag ListHash, attach handlers, set the no-cache policy and optional credentials, then
        /// log.
        /// </summary>
        private WebClient SelectWebClient(string spid)
        {
            string strRoutine = "SelectWebClient()";
            m_logClass.LogRoutineIn(strRoutine);
            // ret stays null unless a slot is set up. The return statement falls back to slot 1 in
            // that case.
            WebClient ret = null;
            try
            {
                if (m_wcWebClient1 != null)
                {
                    // A busy client still has a transfer in flight, so it is never replaced.
                    // Disposing it would lose that transfer's completion event.
                    if (!m_wcWebClient1.IsBusy)
                    {
                        // Removing with a newly built delegate works because delegate equality
                        // compares target and method. This detaches the form's handlers from the
                        // old instance before it is disposed and dropped.
                        m_wcWebClient1.DownloadFileCompleted -= new AsyncCompletedEventHandler(FtpDownloadComplete);
                        m_wcWebClient1.DownloadProgressChanged -= new DownloadProgressChangedEventHandler(FtpDownloadProgressChanged);
                        // Only reached when IsBusy is false, so no transfer on this instance is
                        // cut off.
                        m_wcWebClient1.Dispose();
                        // A fresh instance per download gives each transfer its own hash code.
                        // FtpDownloadComplete uses that hash to tell which QuaraTix finished.
                        m_wcWebClient1 = new WebClient();
                        // ListHash and ListSelectedQuaraTixs are parallel lists, read by the same
                        // index. ListSelectedQuaraTixs must be at least as long as ListHash, or the
                        // lookup throws and the exception is only logged. Only the first entry
                        // equal to spid is tagged. If spid is not found, no entry points at this
                        // client, and its completion maps to an empty id.
                        for (int i = 0; i < m_dpb.ListHash.Count; i++)
                        {
                            if( m_dpb.ListSelectedQuaraTixs[i] == spid)
                            {
                                m_dpb.ListHash[i] = m_wcWebClient1.GetHashCode().ToString();
                                break;
                            }
                        }
                        // Handlers are attached to the new instance before it is returned. The
                        // caller starts the download afterwards, so the first progress or
                        // completion event cannot come before this setup is done.
                        m_wcWebClient1.DownloadProgressChanged += new DownloadProgressChangedEventHandler(FtpDownloadProgressChanged);
                        m_wcWebClient1.DownloadFileCompleted += new AsyncCompletedEventHandler(FtpDownloadComplete);
                        // NoCacheNoStore makes each request bypass the cache and keeps the
                        // response from being stored, so a repeated download fetches the current
                        // server file.
                        System.Net.Cache.RequestCachePolicy noCachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
                        m_wcWebClient1.CachePolicy = noCachePolicy;
                        // Credentials come from m_dcDownloadClass only when UseCredentials is set.
                        // Otherwise the new client keeps its default credentials.
                        if (m_dcDownloadClass.UseCredentials)
                        {
                            m_wcWebClient1.Credentials = new NetworkCredential(m_dcDownloadClass.Username, m_dcDownloadClass.Password);
                        }
                        m_logClass.LogStatus("m_wcWebClient1 applied");
                        // The slot field and ret point at the same instance, so a later call sees
                        // this client as busy once its download has started.
                        ret = m_wcWebClient1;
                    }
                    else
                    {
                        // Slot 1 is busy, so slot 2 is tried with the same rules: replace it if
                        // idle, pass it over if busy, create it if null.
                        if (m_wcWebClient2 != null)
                        {
                            if (!m_wcWebClient2.IsBusy)
                            {
                                // The same detach, dispose and recreate sequence as slot 1,
                                // applied to slot 2.
                                m_wcWebClient2.DownloadFileCompleted -= new AsyncCompletedEventHandler(FtpDownloadComplete);
                                m_wcWebClient2.DownloadProgressChanged -= new DownloadProgressChangedEventHandler(FtpDownloadProgressChanged);
                                m_wcWebClient2.Dispose();
                                m_wcWebClient2 = new WebClient();
                                // Tags the first ListHash entry whose parallel QuaraTix id equals
                                // spid with this client's hash, as in slot 1.
                                for (int i = 0; i < m_dpb.ListHash.Count; i++)
                                {
                                    if (m_dpb.ListSelectedQuaraTixs[i] == spid)
                                    {
                                        m_dpb.ListHash[i] = m_wcWebClient2.GetHashCode().ToString();
                                        break;
                                    }
                                }
                                m_wcWebClient2.DownloadProgressChanged += new DownloadProgressChangedEventHandler(FtpDownloadProgressChanged);
                                m_wcWebClient2.DownloadFileCompleted += new AsyncCompletedEventHandler(FtpDownloadComplete);
                                System.Net.Cache.RequestCachePolicy noCachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
                                m_wcWebClient2.CachePolicy = noCachePolicy;
                                if (m_dcDownloadClass.UseCredentials)
                                {
                                    m_wcWebClient2.Credentials = new NetworkCredential(m_dcDownloadClass.Username, m_dcDownloadClass.Password);
                                }
                                m_logClass.LogStatus("m_wcWebClient2 applied");
                                ret = m_wcWebClient2;
                            }
                            else
                            {
                                // Slots 1 and 2 are both busy, so slot 3 is checked next.
                                if (m_wcWebClient3 != null)
                                {
                                    if (!m_wcWebClient3.IsBusy)
                                    {
                                        m_wcWebClient3.DownloadFileCompleted -= new AsyncCompletedEventHandler(FtpDownloadComplete);
                                        m_wcWebClient3.DownloadProgressChanged -= new DownloadProgressChangedEventHandler(FtpDownloadProgressChanged);
                                        m_wcWebClient3.Dispose();
                                        m_wcWebClient3 = new WebClient();
                                        for (int i = 0; i < m_dpb.ListHash.Count; i++)
                                        {
                                            if (m_dpb.ListSelectedQuaraTixs[i] == spid)
                                            {
                                                m_dpb.ListHash[i] = m_wcWebClient3.GetHashCode().ToString();
                                                break;
                                            }
                                        }
                                        m_wcWebClient3.DownloadProgressChanged += new DownloadProgressChangedEventHandler(FtpDownloadProgressChanged);
                                        m_wcWebClient3.DownloadFileCompleted += new AsyncCompletedEventHandler(FtpDownloadComplete);
                                        System.Net.Cache.RequestCachePolicy noCachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
                                        m_wcWebClient3.CachePolicy = noCachePolicy;
                                        if (m_dcDownloadClass.UseCredentials)
                                        {
                                            m_wcWebClient3.Credentials = new NetworkCredential(m_dcDownloadClass.Username, m_dcDownloadClass.Password);
                                        }
                                        m_logClass.LogStatus("m_wcWebClient3 applied");
                                        ret = m_wcWebClient3;
                                    }
                                    else
                                    {
                                        // Slots 1 to 3 are busy, so slot 4 is checked next.
                                        if (m_wcWebClient4 != null)
                                        {
                                            if (!m_wcWebClient4.IsBusy)
                                            {
                                                m_wcWebClient4.DownloadFileCompleted -= new AsyncCompletedEventHandler(FtpDownloadComplete);
                                                m_wcWebClient4.DownloadProgressChanged -= new DownloadProgressChangedEventHandler(FtpDownloadProgressChanged);
                                                m_wcWebClient4.Dispose();
                                                m_wcWebClient4 = new WebClient();
                                                for (int i = 0; i < m_dpb.ListHash.Count; i++)
                                                {
                                                    if (m_dpb.ListSelectedQuaraTixs[i] == spid)
                                                    {
                                                        m_dpb.ListHash[i] = m_wcWebClient4.GetHashCode().ToString();
                                                        break;
                                                    }
                                                }
                                                m_wcWebClient4.DownloadProgressChanged += new DownloadProgressChangedEventHandler(FtpDownloadProgressChanged);
                                                m_wcWebClient4.DownloadFileCompleted += new AsyncCompletedEventHandler(FtpDownloadComplete);
                                                System.Net.Cache.RequestCachePolicy noCachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
                                                m_wcWebClient4.CachePolicy = noCachePolicy;
                                                if (m_dcDownloadClass.UseCredentials)
                                                {
                                                    m_wcWebClient4.Credentials = new NetworkCredential(m_dcDownloadClass.Username, m_dcDownloadClass.Password);
                                                }
                                                m_logClass.LogStatus("m_wcWebClient4 applied");
                                                ret = m_wcWebClient4;
                                            }
                                            else
                                            {
                                                // Slot 5 is the last slot in the chain.
                                                if (m_wcWebClient5 != null)
                                                {
                                                    // If slot 5 exists and is busy, no branch assigns
                                                    // ret. The method then returns slot 1, which is
                                                    // busy.
                                                    if (!m_wcWebClient5.IsBusy)
                                                    {
                                                        m_wcWebClient5.DownloadFileCompleted -= new AsyncCompletedEventHandler(FtpDownloadComplete);
                                                        m_wcWebClient5.DownloadProgressChanged -= new DownloadProgressChangedEventHandler(FtpDownloadProgressChanged);
                                                        m_wcWebClient5.Dispose();
                                                        m_wcWebClient5 = new WebClient();
                                                        for (int i = 0; i < m_dpb.ListHash.Count; i++)
                                                        {
                                                            if (m_dpb.ListSelectedQuaraTixs[i] == spid)
                                                            {
                                                                m_dpb.ListHash[i] = m_wcWebClient5.GetHashCode().ToString();
                                                                break;
                                                            }
                                                        }
                                                        m_wcWebClient5.DownloadProgressChanged += new DownloadProgressChangedEventHandler(FtpDownloadProgressChanged);
                                                        m_wcWebClient5.DownloadFileCompleted += new AsyncCompletedEventHandler(FtpDownloadComplete);
                                                        System.Net.Cache.RequestCachePolicy noCachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
                                                        m_wcWebClient5.CachePolicy = noCachePolicy;
                                                        if (m_dcDownloadClass.UseCredentials)
                                                        {
                                                            m_wcWebClient5.Credentials = new NetworkCredential(m_dcDownloadClass.Username, m_dcDownloadClass.Password);
                                                        }
                                                        m_logClass.LogStatus("m_wcWebClient5 applied");
                                                        ret = m_wcWebClient5;
                                                    }
                                                }
                                                else
                                                {
                                                    // Slot 5 has never been created, so there is nothing
                                                    // to detach or dispose before building it.
                                                    m_wcWebClient5 = new WebClient();
                                                    for (int i = 0; i < m_dpb.ListHash.Count; i++)
                                                    {
                                                        if (m_dpb.ListSelectedQuaraTixs[i] == spid)
                                                        {
                                                            m_dpb.ListHash[i] = m_wcWebClient5.GetHashCode().ToString();
                                                            break;
                                                        }
                                                    }
                                                    m_wcWebClient5.DownloadProgressChanged += new DownloadProgressChangedEventHandler(FtpDownloadProgressChanged);
                                                    m_wcWebClient5.DownloadFileCompleted += new AsyncCompletedEventHandler(FtpDownloadComplete);
                                                    System.Net.Cache.RequestCachePolicy noCachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
                                                    m_wcWebClient5.CachePolicy = noCachePolicy;
                                                    if (m_dcDownloadClass.UseCredentials)
                                                    {
                                                        m_wcWebClient5.Credentials = new NetworkCredential(m_dcDownloadClass.Username, m_dcDownloadClass.Password);
                                                    }
                                                    m_logClass.LogStatus("m_wcWebClient5 applied");
                                                    ret = m_wcWebClient5;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A null slot 4 is created fresh, with the same hash
                                            // tagging and setup as the other slots.
                                            m_wcWebClient4 = new WebClient();
                                            for (int i = 0; i < m_dpb.ListHash.Count; i++)
                                            {
                                                if (m_dpb.ListSelectedQuaraTixs[i] == spid)
                                                {
                                                    m_dpb.ListHash[i] = m_wcWebClient4.GetHashCode().ToString();
                                                    break;
                                                }
                                            }
                                            m_wcWebClient4.DownloadProgressChanged += new DownloadProgressChangedEventHandler(FtpDownloadProgressChanged);
                                            m_wcWebClient4.DownloadFileCompleted += new AsyncCompletedEventHandler(FtpDownloadComplete);
                                            System.Net.Cache.RequestCachePolicy noCachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
                                            m_wcWebClient4.CachePolicy = noCachePolicy;
                                            if (m_dcDownloadClass.UseCredentials)
                                            {
                                                m_wcWebClient4.Credentials = new NetworkCredential(m_dcDownloadClass.Username, m_dcDownloadClass.Password);
                                            }
                                            m_logClass.LogStatus("m_wcWebClient4 applied");
                                            ret = m_wcWebClient4;
                                        }
                                    }
                                }
                                else
                                {
                                    // A null slot 3 is created fresh, with no old instance to
                                    // dispose.
                                    m_wcWebClient3 = new WebClient();
                                    for (int i = 0; i < m_dpb.ListHash.Count; i++)
                                    {
                                        if (m_dpb.ListSelectedQuaraTixs[i] == spid)
                                        {
                                            m_dpb.ListHash[i] = m_wcWebClient3.GetHashCode().ToString();
                                            break;
                                        }
                                    }
                                    m_wcWebClient3.DownloadProgressChanged += new DownloadProgressChangedEventHandler(FtpDownloadProgressChanged);
                                    m_wcWebClient3.DownloadFileCompleted += new AsyncCompletedEventHandler(FtpDownloadComplete);
                                    System.Net.Cache.RequestCachePolicy noCachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
                                    m_wcWebClient3.CachePolicy = noCachePolicy;
                                    if (m_dcDownloadClass.UseCredentials)
                                    {
                                        m_wcWebClient3.Credentials = new NetworkCredential(m_dcDownloadClass.Username, m_dcDownloadClass.Password);
                                    }
                                    m_logClass.LogStatus("m_wcWebClient3 applied");
                                    ret = m_wcWebClient3;
                                }
                            }
                        }
                        else
                        {
                            // A null slot 2 is created fresh, with no old instance to dispose.
                            m_wcWebClient2 = new WebClient();
                            for (int i = 0; i < m_dpb.ListHash.Count; i++)
                            {
                                if (m_dpb.ListSelectedQuaraTixs[i] == spid)
                                {
                                    m_dpb.ListHash[i] = m_wcWebClient2.GetHashCode().ToString();
                                    break;
                                }
                            }
                            m_wcWebClient2.DownloadProgressChanged += new DownloadProgressChangedEventHandler(FtpDownloadProgressChanged);
                            m_wcWebClient2.DownloadFileCompleted += new AsyncCompletedEventHandler(FtpDownloadComplete);
                            System.Net.Cache.RequestCachePolicy noCachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
                            m_wcWebClient2.CachePolicy = noCachePolicy;
                            if (m_dcDownloadClass.UseCredentials)
                            {
                                m_wcWebClient2.Credentials = new NetworkCredential(m_dcDownloadClass.Username, m_dcDownloadClass.Password);
                            }
                            m_logClass.LogStatus("m_wcWebClient2 applied");
                            ret = m_wcWebClient2;
                        }
                    }
                }
                else
                {
                    // The first call finds slot 1 null, so slot 1 is created here. Later calls
                    // reuse or replace it.
                    m_wcWebClient1 = new WebClient();
                    for (int i = 0; i < m_dpb.ListHash.Count; i++)
                    {
                        if (m_dpb.ListSelectedQuaraTixs[i] == spid)
                        {
                            m_dpb.ListHash[i] = m_wcWebClient1.GetHashCode().ToString();
                            break;
                        }
                    }
                    m_wcWebClient1.DownloadProgressChanged += new DownloadProgressChangedEventHandler(FtpDownloadProgressChanged);
                    m_wcWebClient1.DownloadFileCompleted += new AsyncCompletedEventHandler(FtpDownloadComplete);
                    System.Net.Cache.RequestCachePolicy noCachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
                    m_wcWebClient1.CachePolicy = noCachePolicy;
                    if (m_dcDownloadClass.UseCredentials)
                    {
                        m_wcWebClient1.Credentials = new NetworkCredential(m_dcDownloadClass.Username, m_dcDownloadClass.Password);
                    }
                    m_logClass.LogStatus("m_wcWebClient1 applied");
                    ret = m_wcWebClient1;
                }
            }
            catch (Exception Ex) {
                // Any exception during setup is only logged. ret keeps whatever it held, which may
                // be null, and no rethrow happens.
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, Ex.Message));
            }
            // When no slot was chosen, for example because all five were busy or setup threw, the
            // current slot 1 field is returned as is. That may be busy or null.
            return ret ?? m_wcWebClient1;
        }

        /// <summary>
        /// Starts an asynchronous download on the given client. Completion and progress arrive
        /// later through the handlers attached in SelectWebClient. If an exception is thrown before
        /// DownloadFileAsync, it is only logged, so no completion event is raised for that file.
        /// </summary>
        private void DownloadThisQuaratixAsync(string strSourceFilename, string strTargetFilename, WebClient webclient)
        {
            string strRoutine = "DownloadThisQuaratixAsync()";
            m_logClass.LogRoutineIn(strRoutine);
            try
            {
                // The ftp prefix constant is swapped for http or https, so one catalog URL can be
                // served over another protocol.
                if (m_ccCatalogClass.ReplaceFtpWithHttp)
                {
                    strSourceFilename = strSourceFilename.Replace(constFtpString, constHttpString);
                }
                // This replacement only sees ftp occurrences that are still left after the http
                // replacement above.
                if (m_ccCatalogClass.ReplaceFtpWithHttps)
                {
                    strSourceFilename = strSourceFilename.Replace(constFtpString, constHttpsString);
                }
                m_logClass.LogStatus(string.Format("Source: [{0:s}]", strSourceFilename));
                // An invalid or relative address makes the Uri constructor throw. That is caught
                // below, so no download starts and no completion event is raised.
                Uri downloadUrl = new Uri(strSourceFilename);

                LogServerIPAddresses();
                // The proxy is set on the given client on each call. A ProxyOption value outside
                // these three cases leaves webclient.Proxy as it was.
                switch (m_scSettingsClass.ProxyOption)
                {
                    case (int)SettingsClass.EnumProxyOption.NoProxy:
                        // A null proxy makes the request go out directly, without a proxy.
                        webclient.Proxy = null;
                        m_logClass.LogStatus(string.Format("Proxy is set to null"));
                        break;
                    case (int)SettingsClass.EnumProxyOption.UseIEProxySetting:
                        webclient.Proxy = HttpWebRequest.DefaultWebProxy;
                        m_logClass.LogStatus(string.Format("Proxy is set to DefaultWebProxy"));
                        break;
                    case (int)SettingsClass.EnumProxyOption.UseCustomProxy:
                        // The custom proxy comes from GetWebProxy(false). Unlike the other cases,
                        // this one writes no log line here.
                        webclient.Proxy = GetWebProxy(false);
                        break;
                }
                m_logClass.LogStatus(string.Format("Asynchronous download being saved to [{0:s}]", strTargetFilename));
                // DownloadFileAsync returns at once. If the client is already busy, WebClient
                // throws NotSupportedException, which is logged by the catch below.
                webclient.DownloadFileAsync(downloadUrl, strTargetFilename);
            }
            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, Ex.Message));
            }
            // Runs whether or not the download was started, so the routine-in and routine-out log
            // entries stay paired.
            m_logClass.LogRoutineOut(strRoutine);
        }

        /// <summary>
        /// Same steps as DownloadThisQuaratixAsync, but on the single shared m_wcWebClient. It is
        /// used for catalog, update and tool files rather than QuaraTixs.
        /// </summary>
        private void DownloadThisFileAsync(string strSourceFilename, string strTargetFilename)
        {
            string strRoutine = "DownloadThisFileAsync()";
            m_logClass.LogRoutineIn(strRoutine);
            try {
                // The same ftp-to-http and ftp-to-https swap as the QuaraTix path. The https swap
                // only sees what the http swap left.
                if( m_ccCatalogClass.ReplaceFtpWithHttp ) {
                    strSourceFilename = strSourceFilename.Replace(constFtpString, constHttpString);
                }
                if( m_ccCatalogClass.ReplaceFtpWithHttps ) {
                    strSourceFilename = strSourceFilename.Replace(constFtpString, constHttpsString);
                }
                m_logClass.LogStatus(string.Format("Source: [{0:s}]", strSourceFilename));
                // An unparseable URL throws here, and the exception is only logged, so no
                // completion handler runs for this file.
                Uri downloadUrl = new Uri(strSourceFilename);

                LogServerIPAddresses();
                // The proxy rules match DownloadThisQuaratixAsync but are applied to the shared
                // m_wcWebClient.
                switch( m_scSettingsClass.ProxyOption ) {
                    case (int)SettingsClass.EnumProxyOption.NoProxy:
                        m_wcWebClient.Proxy = null;
                        m_logClass.LogStatus(string.Format("Proxy is set to null"));
                        break;
                    case (int)SettingsClass.EnumProxyOption.UseIEProxySetting:
                        m_wcWebClient.Proxy = HttpWebRequest.DefaultWebProxy;
                        m_logClass.LogStatus(string.Format("Proxy is set to DefaultWebProxy"));
                        break;
                    case (int)SettingsClass.EnumProxyOption.UseCustomProxy:
                        m_wcWebClient.Proxy = GetWebProxy(false);
                        break;
                }
                m_logClass.LogStatus(string.Format("Asynchronous download being saved to [{0:s}]", strTargetFilename));
                // m_wcWebClient runs one transfer at a time. Starting a second one while it is
                // busy throws NotSupportedException, which is only logged.
                m_wcWebClient.DownloadFileAsync(downloadUrl, strTargetFilename);
            } catch( Exception Ex ) {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, Ex.Message));
            }
            m_logClass.LogRoutineOut(strRoutine);
        }

        /// <summary>
        /// Shared progress handler for every client. It reads m_eApplicationState, so the state
        /// must be set before a download starts, or the event is ignored.
        /// </summary>
        private void FtpDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            string strRoutine = "FtpDownloadProgressChanged()";
            try {
                // SetTimeout(0) is called on every progress event, before the state dispatch, just
                // as the completion handler calls it.
                SetTimeout(0);

                // Update, catalog and tool downloads all report through the catalog progress
                // routine. States not listed here fall through with no action.
                switch( m_eApplicationState ) {
                    case enumApplicationState.UpdateDownloading:
                        FtpCatalogDownloadProgressChanged(e);
                        break;
                    case enumApplicationState.CatalogDownloading:
                        FtpCatalogDownloadProgressChanged(e);
                        break;
                    case enumApplicationState.ToolDownloading:
                        FtpCatalogDownloadProgressChanged(e);
                        break;
                    case enumApplicationState.QuaraTixDownloading:
                        FtpQuaraTixDownloadProgressChanged(sender, e);
                        break;
                }
            } catch( Exception Ex ) {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, Ex.Message));
            }
        }

        private void FtpCatalogDownloadProgressChanged(DownloadProgressChangedEventArgs e)
        {
            string strRoutine = "FtpCatalogDownloadProgressChanged()";
            try {
                // When the server sends no length, TotalBytesToReceive is negative, so no progress
                // text is produced for that event.
                if( e.TotalBytesToReceive >= 0 ) {
                    // Both byte counts are cast to int before they are passed to
                    // ConvertToByteString.
                    string strMessage = string.Format("Catalog downloaded: {0:s} / {1:s}", ConvertToByteString((int)e.BytesReceived), ConvertToByteString((int)e.TotalBytesToReceive));
                    // m_iNextDownloadPercent is 0 only at the start of a download, because
                    // FtpDownloadComplete resets it. The first sized event sets up the status bar
                    // and moves the counter to 1.
                    if( m_iNextDownloadPercent == 0 ) {
                        toolStripStatusLabel1.Visible = true;
                        toolStripProgressBar1.Visible = false;
                        toolStripStatusLabel2.Visible = false;
                        toolStripProgressBar2.Visible = false;
                        m_iNextDownloadPercent++;
                    }
                    // The counter rises by one per logged event, not to the current percent. For
                    // example, a first event at 0% moves it to 1 with no log. A 40% event then
                    // logs and sets it to 2, and a 45% event logs again and sets it to 3. So
                    // nearly every later event logs until the counter catches up.
                    if( e.ProgressPercentage > m_iNextDownloadPercent ) {
                        m_iNextDownloadPercent++;
                        m_logClass.LogStatus(strMessage);
                        frmProgress.UpdateStatusState(strMessage);
                    }
                }  
            } catch( Exception Ex ) {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, Ex.Message));
            }
        }

        private void FtpQuaraTixDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {

        }

        private void FtpCvaDownloadProgressChanged(DownloadProgressChangedEventArgs e)
        {
            string strRoutine = "FtpCvaDownloadProgressChanged()";
            try {
                // Repaints the form and processes queued window messages, so other handlers can
                // run before this returns. The event args are not read.
                this.Update();
                Application.DoEvents();
            }
            catch (Exception Ex) {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, Ex.Message));
            }
        }

        /// <summary>
        /// Writes each selected QuaraTix with its stored client hash to the log. ListHash is read by
        /// the same index as ListSelectedQuaraTixs, so a shorter ListHash throws and the exception
        /// is only logged.
        /// </summary>
        public void dumpmdpb()
        {
            string strRoutine = "dumpmdpb()";
            m_logClass.LogRoutineIn(strRoutine);
            // Both counts are logged outside the try, so they appear even when the index loop
            // below throws on a length mismatch.
            m_logClass.LogStatus("Selected Softpag :" + m_dpb.ListSelectedQuaraTixs.Count.ToString());
            m_logClass.LogStatus("Hash Count: " + m_dpb.ListHash.Count.ToString());
            try
            {
                for (int i = 0; i < m_dpb.ListSelectedQuaraTixs.Count; i++)
                {
                    m_logClass.LogStatus(i.ToString() + " " + m_dpb.ListSelectedQuaraTixs[i] + " " + m_dpb.ListHash[i]);
                }
            }
            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, Ex.Message));
            }
            m_logClass.LogRoutineOut(strRoutine);
        }

        private void FtpDownloadComplete(object sender, AsyncCompletedEventArgs e)
        {
            string strRoutine = "FtpDownloadComplete()";
            m_logClass.LogRoutineIn(strRoutine);
            try {
                // Runs for every completion, whatever the state, before dispatch.
                SetTimeout(0);
                // Resetting to 0 makes the next catalog-style download re-run the status bar setup
                // and restart its percent counter.
                m_iNextDownloadPercent = 0;
                // The completion is routed by the current application state, so the state must
                // still match the download that just finished.
                switch( m_eApplicationState ) {
                    case enumApplicationState.UpdateDownloading:
                        FtpUpdateDownloadComplete(e);
                        break;
                    case enumApplicationState.CatalogDownloading:
                        FtpCatalogDownloadComplete(e);
                        break;
                    case enumApplicationState.ToolDownloading:
                        FtpToolDownloadComplete(e);
                        break;
                    case enumApplicationState.QuaraTixDownloading:
                        // Stays empty when the sender's hash matches no ListHash entry, and is
                        // passed on that way.
                        string strSpid = "";
                        // The sender's hash identifies which QuaraTix this client was downloading.
                        // The matched entry is overwritten with "9999" so the slot cannot be
                        // matched again by a later completion. When nothing matches, strSpid stays
                        // empty and is passed on that way.
                        for (int i=0; i<m_dpb.ListHash.Count; i++) {
                            if (sender.GetHashCode().ToString() == m_dpb.ListHash[i]) {
                                strSpid = m_dpb.ListSelectedQuaraTixs[i];
                                m_dpb.ListHash[i] = "9999";
                                break;
                            }
                        }
                        // Dumps the lists after the matched slot was marked, so the log shows the
                        // entry with its hash already replaced.
                        dumpmdpb();
                        // Receives the completion args and the resolved id. An empty id means the
                        // sender could not be matched.
                        FtpQuaraTixDownloadComplete(e, strSpid);
                        break;
                }
            }
            catch (Exception Ex) {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, Ex.Message));
            }
            m_logClass.LogRoutineOut(strRoutine);
        }

        public void FtpUpdateDownloadComplete(AsyncCompletedEventArgs e)
        {
            string strRoutine = "FtpUpdateDownloadComplete()";
            m_logClass.LogRoutineIn(strRoutine);
            try {

                // check for cancel
                if( e.Cancelled ) {
                    // Log this
                    m_logClass.LogError(string.Format("[{0:s}] - Catalog update was cancelled by server", strRoutine));

                    // A cancelled update download counts as a failure against the current server
                    // in m_ipList.
                    m_ipList.IncIpAddressFailures();

                    // delete update temp file
                    File.Delete(m_ucUpdateClass.TempUpdateFilename);

                    // kick out
                    this.Invoke(new SetApplicationStateDelegate(SetApplicationState), new object[] { enumApplicationState.UpdateDownloadCanceled });
                    // Invoke runs each delegate on the form's thread and waits for it. The state
                    // change, hiding the progress UI, the error message and showing the progress
                    // UI again therefore happen strictly in this order.
                    this.Invoke(new ShowProgressUIDelegate(ShowProgressUI), new object[] { false });
                    this.Invoke(new ShowAndLogMessageDelegate(ShowAndLogMessage), new object[] { MessageBoxStrings.constMessage_UpdateDownloadProblem, constHPCaption, (int)FormMessageBox.enumMessageType.Error });
                    this.Invoke(new ShowProgressUIDelegate(ShowProgressUI), new object[] { true });
                    // Clearing NewerCatalogFound before ContinueCatalogRead(false) makes the flow
                    // carry on without the update.
                    m_ascAppStateClass.NewerCatalogFound = false;
                    ContinueCatalogRead(false);
                }
                else if( e.Error != null ) {
                    // On an error from the first update URL, the download is retried once from the
                    // second URL setting. After the switch, UpdateUrl no longer equals the first
                    // setting, so a later error takes the else path.
                    if (m_ucUpdateClass.UpdateUrl.Equals(Properties.Settings.Default.UpdateUrlAWS))
                    {
                        m_ucUpdateClass.UpdateUrl = Properties.Settings.Default.UpdateUrlHP;
                        DownloadUpdateFromInternet();
                        // Returns before the failure count, temp file delete and routine-out log,
                        // because the new download will raise its own completion.
                        return;
                    }
                    else
                    {
                        // Log this
                        m_logClass.LogError(string.Format("[{0:s}] - {1:s}", strRoutine, e.Error));

                        // Only errors on the second URL are counted as server failures.
                        m_ipList.IncIpAddressFailures();

                        // delete update temp file
                        File.Delete(m_ucUpdateClass.TempUpdateFilename);

                        // Retries happen only in EEP mode and stop at 5. m_iUpdateDownloadTries is
                        // not reset here, so retries from earlier attempts count toward the limit.
                        if (m_ascAppStateClass.EepModeEnabled && m_iUpdateDownloadTries < 5)
                        {
                            // Increments before logging. For example, with 0 tries so far, the
                            // count becomes 1 and the log reads attempt #1 (of 5). When the count
                            // is already 5, the else branch runs instead.
                            m_iUpdateDownloadTries++;
                            m_logClass.LogStatus(string.Format("Commencing attempt #{0:d} (of {1:d}) to download update file", m_iUpdateDownloadTries, 5));
                            DownloadUpdateFromInternet();
                        }
                        else
                        {
                            // kick out
                            this.Invoke(new SetApplicationStateDelegate(SetApplicationState), new object[] { enumApplicationState.UpdateDownloadError });
                            // Once retries are used up or EEP mode is off, the same UI sequence as
                            // the cancel path runs, with the error state instead of the cancelled
                            // state.
                            this.Invoke(new ShowProgressUIDelegate(ShowProgressUI), new object[] { false });
                            this.Invoke(new ShowAndLogMessageDelegate(ShowAndLogMessage), new object[] { MessageBoxStrings.constMessage_UpdateDownloadProblem, constHPCaption, (int)FormMessageBox.enumMessageType.Error });
                            this.Invoke(new ShowProgressUIDelegate(ShowProgressUI), new object[] { true });
                            m_ascAppStateClass.NewerCatalogFound = false;
                            ContinueCatalogRead(false);
                        }
                    }
                }
                else {
                    // A completed download clears DownloadWithBITS before the file is moved into
                    // place.
                    m_ucUpdateClass.DownloadWithBITS = false;
                    // Log this
                    m_logClass.LogStatus(string.Format("[{0:s}] - Catalog update was downloaded successfully from server", strRoutine));

                    // A successful update counts as a success for the current server in m_ipList.
                    m_ipList.IncIpAddressSuccesses();

                    // move update file to directory
                    this.Invoke(new SetApplicationStateDelegate(SetApplicationState), new object[] { enumApplicationState.UpdateDownloadComplete });
                    // Overwrites any earlier update file. If this copy throws, the outer catch
                    // logs it and ContinueToolDownload is not reached.
                    File.Copy(m_ucUpdateClass.TempUpdateFilename, m_ucUpdateClass.UpdateFilename, true);
                    try {
                        // CreateDirectory does nothing when the folder already exists. The copy
                        // then puts a second copy of the update in the user's download directory.
                        Directory.CreateDirectory(m_ccConfigurationClass.DownloadDirectory);
                        File.Copy(m_ucUpdateClass.TempUpdateFilename, m_ccConfigurationClass.DownloadDirectory + "\\ProductCatalogUpdate.xml", true);
                    }
                    catch {
                        // let's just do this quickly - this is a last ditch effort before giving up on server
                        MessageBox.Show(string.Format(MessageBoxStrings.constWarnning_DownloadpathInvalid, m_ccConfigurationClass.DownloadDirectory), constApplicationName);
                        // If the configured download directory cannot be used, both the current
                        // and saved directory settings are moved to a fixed folder and the copy is
                        // tried once more there.
                        m_ccConfigurationClass.DownloadDirectory = @"C:\QuaraTixDownloadDirectory";
                        m_ccConfigurationClass.SavedDownloadDirectory = @"C:\QuaraTixDownloadDirectory";
                        try {
                            Directory.CreateDirectory(m_ccConfigurationClass.DownloadDirectory);
                            File.Copy(m_ucUpdateClass.TempUpdateFilename, m_ccConfigurationClass.DownloadDirectory + "\\ProductCatalogUpdate.xml", true);
                            // The configuration is saved only if the retry copy succeeded. If the
                            // fallback fails too, it is only logged and the flow still continues.
                            m_ccConfigurationClass.SaveDefaultConfiguration();
                        }
                        catch( Exception Ex ) {
                            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, Ex.Message));
                        }
                    }

                    // delete the temp file
                    try {
                        // The temp file is deleted in its own try, so a failed delete is logged
                        // without stopping the tool download that follows.
                        File.Delete(m_ucUpdateClass.TempUpdateFilename);
                    } catch( Exception Ex ) {
                        m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, Ex.Message));
                    }
                    // After this log line, ContinueToolDownload moves the flow on to the tool
                    // download step.
                    m_logClass.LogStatus(string.Format("File: [{0:s}] download complete", m_ucUpdateClass.UpdateFilename));

                    // continue with download
                    ContinueToolDownload();
                }
            } catch( Exception Ex ) {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, Ex.Message));
            }
            m_logClass.LogRoutineOut(strRoutine);
        }
    }
}
