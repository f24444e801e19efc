/*
 * Downloads a file from an FTP or HTTP(S) URI after checking that it exists, using proxy,
 * credential and retry settings that are held in fields and set through the properties.
 * FtpDownloadFileIfExists calls FtpFileExistsWithRetries, which repeats FtpFileExists up to three
 * times, and calls FtpDownloadFile only after a positive result. FtpFileExists sends an FTP SIZE
 * request, reports each outcome to the IpListClass counters, and may set a shared proxy-limitation
 * flag that changes how later probes are sent and judged. Each public method clears
 * ExceptionMessage on entry and stores the message of any exception it catches, so the property
 * reflects the last method that ran. Waits and DNS lookups call Application.DoEvents so a Windows
 * Forms UI keeps processing messages.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows.Forms;
using IXVEVO.Libraries.TextLog;
using IXVEVO.Libraries.Win32Api;


namespace IXVEVO.Libraries.Download
{
    /// <summary>
    /// An instance keeps its settings across calls. Once a probe sets the proxy-limitation flag,
    /// the flag stays set for later calls on the same instance until it is cleared through its
    /// property.
    /// </summary>
    public class DownloadClass
    {

        #region EnumerationAndFlags

        /// <summary>
        /// Fixed attempt count for FtpFileExistsWithRetries; the NumberOfRetries property does not
        /// change it.
        /// </summary>
        private const int constNumberOfRetries = 3;

        /// <summary>
        /// Direct sends requests with a null proxy, SystemDefault uses WebRequest.DefaultWebProxy,
        /// and ManualProxy uses the proxy that GetWebProxy builds from ProxyServer, ProxyPort and
        /// the proxy credentials.
        /// </summary>
        public enum eProxyOption { Direct, SystemDefault, ManualProxy }


        #endregion ** EnumerationAndFlags                       						

        #region Members


        /// <summary>
        /// Required; the constructor throws if it is null, and every method writes routine entry,
        /// exit, status and exception lines to it.
        /// </summary>
        private LogClass m_logClass;

        /// <summary>
        /// Also required; it receives the resolved primary address and the success and caution
        /// counts from FtpFileExists.
        /// </summary>
        private IpListClass m_ipListClass;

        /// <summary>
        /// Starts at the constant but limits only the DNS lookup attempts in LogServerIPAddresses.
        /// </summary>
        private int m_iNumberOfRetries = constNumberOfRetries;

        /// <summary>
        /// FtpFileExists sets this when a probe fails with a message that names both FTP and HTTP.
        /// While it is true, later probes go out with no proxy and FtpFileExistsWithRetries treats
        /// a not-found result as found.
        /// </summary>
        private bool m_bFtpWebRequestHttpProxyLimitationDetected = false;

        private eProxyOption m_eProxyOption = eProxyOption.SystemDefault;

        private string m_strProxyServer = "";

        /// <summary>
        /// Kept as text. GetWebProxy converts it with Convert.ToInt32, so an empty or non-numeric
        /// value makes GetWebProxy return null.
        /// </summary>
        private string m_strProxyPort = "";

        private string m_strProxyUserName = "";

        private string m_strProxyUserPassword = "";

        /// <summary>
        /// Cleared at the start of each public method and set to the message of any exception that
        /// method catches.
        /// </summary>
        private string m_strExceptionMessage = "";

        private bool m_bUseCredentials = false;

        private string m_strUsername = "";

        private string m_strPassword = "";

        /// <summary>
        /// Applied only to the FtpWebRequest in FtpFileExists; the WebClient in FtpDownloadFile
        /// does not read it.
        /// </summary>
        private bool m_bKeepConnectionAlive = true;

        #endregion ** Members

        #region Properties

        /// <summary>
        /// A value of zero or less skips the DNS lookup in LogServerIPAddresses entirely.
        /// </summary>
        public int NumberOfRetries
        {
            get
            {
                return m_iNumberOfRetries;
            }
            set
            {
                m_iNumberOfRetries = value;
            }

        } //** NumberOfRetries


        /// <summary>
        /// Writable, so a caller can clear the flag that FtpFileExists sets; nothing in this class
        /// clears it.
        /// </summary>
        public bool FtpWebRequestHttpProxyLimitationDetected
        {
            get
            {
                return m_bFtpWebRequestHttpProxyLimitationDetected;
            }
            set
            {
                m_bFtpWebRequestHttpProxyLimitationDetected = value;
            }

        } //** FtpWebRequestHttpProxyLimitationDetected



        public DownloadClass.eProxyOption ProxyOption
        {
            get
            {
                return m_eProxyOption;
            }
            set
            {
                m_eProxyOption = value;
            }
        }


        public string ProxyServer
        {
            get
            {
                return m_strProxyServer;
            }
            set
            {
                m_strProxyServer = value;
            }
        }


        public string ProxyPort
        {
            get
            {
                return m_strProxyPort;
            }
            set
            {
                m_strProxyPort = value;
            }
        }


        public string ProxyUserName
        {
            get
            {
                return m_strProxyUserName;
            }
            set
            {
                m_strProxyUserName = value;
            }
        }


        public string ProxyUserPassword
        {
            get
            {
                return m_strProxyUserPassword;
            }
            set
            {
                m_strProxyUserPassword = value;
            }
        }


        public string ExceptionMessage
        {
            get
            {
                return m_strExceptionMessage;
            }
            set
            {
                m_strExceptionMessage = value;
            }
        }


        // The server logon (ConfigurationClass LogonType 1); applied to each request when set.
        public bool UseCredentials
        {
            get
            {
                return m_bUseCredentials;
            }
            set
            {
                m_bUseCredentials = value;
            }
        }


        public string Username
        {
            get
            {
                return m_strUsername;
            }
            set
            {
                m_strUsername = value;
            }
        }


        public string Password
        {
            get
            {
                return m_strPassword;
            }
            set
            {
                m_strPassword = value;
            }
        }


        public bool KeepConnectionAlive
        {
            get
            {
                return m_bKeepConnectionAlive;
            }
            set
            {
                m_bKeepConnectionAlive = value;
            }
        }

        #endregion ** Properties


        #region Callable
		
      
        //--------------------------------------------------------------------------------
        // 
        // constructor
        // 
        //--------------------------------------------------------------------------------
        public DownloadClass(LogClass logClass, IpListClass ipListClass )
        {
            // The log is checked first, then the IP list. If either is null the constructor throws
            // NullReferenceException and no object is created.
            if ( logClass != null )
            {
                m_logClass = logClass;
                if (ipListClass != null)
                {
                    m_ipListClass = ipListClass;
                }
                else
                {
                    throw new NullReferenceException();
                }
            }
            else
            {
                throw new NullReferenceException();
            }
        } //*** END constructor



        //--------------------------------------------------------------------------------
        // 
        // FtpDownloadFileIfExists
        // 
        //--------------------------------------------------------------------------------
        public bool FtpDownloadFileIfExists(string strSourceFilename, string strTargetFilename)
        {
            // Returns true only when the existence check passes and the download completes. A
            // negative existence result skips the download without logging an error.
            string strProc = "FtpDownloadFileIfExists()";
            m_strExceptionMessage = "";

            bool bReturn = false;
            m_logClass.LogRoutineIn(strProc);
            try
            {
                // The check can return true without any probe: for HTTP(S) sources, or once the
                // proxy-limitation flag is set. In those cases the download is attempted anyway.
                if( FtpFileExistsWithRetries(strSourceFilename) )
                {
                    bReturn = FtpDownloadFile(strSourceFilename,strTargetFilename);
                }
            }
            catch (Exception exceptionObj)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strProc, exceptionObj.Message));
                m_strExceptionMessage = exceptionObj.Message;
            }
            m_logClass.LogRoutineOut(strProc);

            return bReturn;
        }



        //--------------------------------------------------------------------------------
        // 
        // FtpFileExistsWithRetries
        // 
        //--------------------------------------------------------------------------------
        public bool FtpFileExistsWithRetries(string strFilename)
        {
            // Returns true when the file is found, or when the proxy-limitation flag makes a probe
            // impossible. A null or empty name returns false without any attempt.
            string strProc = "FtpFileExistsWithRetries()";
            m_strExceptionMessage = "";

            bool bReturn = false;
            m_logClass.LogRoutineIn(strProc);
            try
            {
                bool bReqSuccess = false;
                if (!String.IsNullOrEmpty(strFilename))
                {
                    // The loop uses the constant, not NumberOfRetries, and stops after a found
                    // result or after any attempt the server answered. For example, an FTP 550
                    // reply sets bReqSuccess and returns false; the warning is logged, 30 seconds
                    // pass, and the loop exits with false. Only unanswered requests, such as
                    // timeouts, lead to another attempt, for at most three attempts and about 90
                    // seconds of waiting.
                    for (int i = 0; ((i < constNumberOfRetries) && (!bReqSuccess) && !bReturn); i++ )
                    {

                        if (FtpFileExists(strFilename, ref bReqSuccess))
                        {
                            m_logClass.LogStatus(string.Format("QuaraTix [{0:s}] exists", strFilename));
                            bReturn = true;
                        }
                        else
                        {
                            // FtpFileExists may have just set this flag. The file could not be
                            // checked through the proxy, so it is assumed present and the loop
                            // ends without waiting.
                            if (m_bFtpWebRequestHttpProxyLimitationDetected)
                            {
                                bReturn = true;
                            }
                            else
                            {
                                m_logClass.LogWarning(string.Format("QuaraTix [{0:s}] does not exist", strFilename));
                                // Holds the calling thread for 30 seconds while SleepForSeconds
                                // keeps pumping UI messages.
                                SleepForSeconds(30);
                            }
                        }
                    }
                }
                else
                {
                    m_logClass.LogError(string.Format("Invalid filename URL [{0:s}]", strFilename));
                }
            }
            catch (Exception exceptionObj)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strProc, exceptionObj.Message));
                m_strExceptionMessage = exceptionObj.Message;
            }
            m_logClass.LogRoutineOut(strProc);

            return bReturn;
        }



        //--------------------------------------------------------------------------------
        // 
        // FtpFileExists
        // 
        //--------------------------------------------------------------------------------
        public bool FtpFileExists(string strFilename, ref bool bWebRequestSuccess )
        {
            
            // The ref flag tells the caller whether the server gave a usable answer. It is
            // separate from the return value, which is true only for an HTTP(S) source or an FTP
            // file whose reported size is above zero.
            string strProc = "FtpFileExists()";
            m_strExceptionMessage = "";
            
            FtpWebRequest request = null;
            FtpWebResponse response = null;

            bool bReturn = false;
            bWebRequestSuccess = false;
            m_logClass.LogRoutineIn(strProc);
            try
            {
                if (!string.IsNullOrEmpty(strFilename))
                {

                    // Log server IP addresses for convenience.
                    LogServerIPAddresses(strFilename);


                    // HTTP and HTTPS sources are not probed; they always count as existing and as
                    // a successful request, so the retry loop ends at once.
                    if ((strFilename.ToUpper().IndexOf("HTTP://") >= 0) || (strFilename.ToUpper().IndexOf("HTTPS://") >= 0))
                    {
                        // We're assuming that HTTP source files exists
                        bWebRequestSuccess = true;
                        bReturn = true;
                    }
                    else
                    {
                        // FTP
                        Uri targetUri = new Uri(strFilename);
                        request = (FtpWebRequest)WebRequest.Create(targetUri);
                        // GetFileSize sends the FTP SIZE command, so one reply both proves the
                        // file exists and gives its length.
                        request.Method = WebRequestMethods.Ftp.GetFileSize;
                        request.KeepAlive = m_bKeepConnectionAlive;
                        if (m_bUseCredentials)
                        {
                            request.Credentials = new NetworkCredential(m_strUsername, m_strPassword);
                        }

                        // Once the limitation flag is set, the chosen proxy option is ignored and
                        // the probe always connects directly.
                        if (!m_bFtpWebRequestHttpProxyLimitationDetected)
                        {
                            switch (m_eProxyOption)
                            {
                                case eProxyOption.Direct:
                                    m_logClass.LogStatus(string.Format("Proxy is set to null"));
                                    request.Proxy = null;
                                    break;

                                case eProxyOption.SystemDefault:
                                    m_logClass.LogStatus(string.Format("Proxy is set to DefaultWebProxy"));
                                    request.Proxy = WebRequest.DefaultWebProxy;
                                    break;

                                case eProxyOption.ManualProxy:
                                    // GetWebProxy returns null if the proxy settings cannot be
                                    // parsed, which leaves the request with no proxy.
                                    request.Proxy = GetWebProxy();
                                    break;
                            }
                        }
                        else
                        {
                            request.Proxy = null;
                        }
                        

                        // NoCacheNoStore makes every probe reach the server instead of reusing a
                        // cached reply.
                        System.Net.Cache.RequestCachePolicy noCache = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
                        request.CachePolicy = noCache;

                        // In passive mode the client opens the data connection to a port that the
                        // server announces.
                        request.UsePassive = true;

                        try
                        {
                            // A failure reply surfaces as an exception, so all error handling for
                            // the probe is in the catch below.
                            response = (FtpWebResponse)request.GetResponse();
                            bWebRequestSuccess = true;
                        }
                        catch (System.Exception exceptionObj)
                        {
                            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strProc, exceptionObj.Message));
                            // 550 is the FTP reply for an unavailable file. The server answered,
                            // so the request counts as successful but the file counts as missing;
                            // the test is a plain substring match on the message text.
                            if (exceptionObj.Message.IndexOf("550") >= 0)
                            {
                                bWebRequestSuccess = true;
                            }
                            else
                            {
                                // A message naming both FTP and HTTP, neither at position zero, is
                                // taken as the HTTP proxy refusing the FTP method. The flag set
                                // here makes later probes connect directly and makes the retry
                                // loop accept the file.
                                if ((exceptionObj.Message.IndexOf("FTP") > 0) && (exceptionObj.Message.IndexOf("HTTP") > 0))
                                {
                                    m_bFtpWebRequestHttpProxyLimitationDetected = true;
                                    bWebRequestSuccess = true;
                                }
                                else
                                {
                                    // Any other failure counts against the current address in the
                                    // IP list and leaves bWebRequestSuccess false, so the caller
                                    // tries again.
                                    m_ipListClass.IncIpAddressCautions();
                                }
                            }
                        }

                        if (response != null)
                        {
                            if (!string.IsNullOrEmpty(response.StatusDescription))
                            {
                                string strStatus = response.StatusDescription;
                                // Splits the status line at its first space; for example, "213
                                // 48210" gives code "213" and size "48210". A description with no
                                // space makes Substring throw, and the outer catch handles it.
                                string strCode = strStatus.Substring(0, strStatus.IndexOf(" ")).Trim();
                                string strFileSize = strStatus.Substring(strStatus.IndexOf(" ")).Trim();

                                m_logClass.LogStatus(string.Format("Status Description returned by server: {0:s}", strStatus));

                                // 213 is the FTP file-status reply that carries the size. Any
                                // other code is logged and leaves the result false.
                                if (strCode == "213")
                                {
                                    if (!string.IsNullOrEmpty(strFileSize))
                                    {
                                        try
                                        {
                                            // A size above Int32.MaxValue (about 2 GB) overflows
                                            // here. The inner catch logs it, the success counter
                                            // is not incremented, and the result stays false.
                                            int fileSize = Convert.ToInt32(strFileSize);

                                            // Counted as a success for the current address even
                                            // when the reported size is zero.
                                            m_ipListClass.IncIpAddressSuccesses();

                                            // A zero-length file returns false. Because the
                                            // request succeeded, FtpFileExistsWithRetries stops
                                            // after its 30-second wait and no download happens.
                                            if (fileSize > 0)
                                            {
                                                m_logClass.LogStatus(string.Format("QuaraTix [{0:s}] exists and has a size of {1:d}", targetUri.ToString(), fileSize));
                                                bReturn = true;
                                            }
                                            else
                                            {
                                                m_logClass.LogWarning(string.Format("QuaraTix [{0:s}] exists but has a size of {1:d}", targetUri.ToString(), fileSize));
                                            }
                                        }
                                        catch (System.Exception exceptionObj)
                                        {
                                            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strProc, exceptionObj.Message));
                                        }
                                    }
                                }
                                else
                                {
                                    m_logClass.LogWarning(string.Format("FTP code returned for QuaraTix [{0:s}]: {1:s}",targetUri.ToString(),strCode));
                                }

                            }

                            try
                            {
                                // Errors from Close are logged and counted as a caution but do not
                                // change the result already computed.
                                response.Close();
                            }
                            catch (System.Exception exceptionObj)
                            {
                                m_ipListClass.IncIpAddressCautions();
                                m_logClass.LogException(string.Format("[{0:s}] - System.Net.WebResponse.Close() exception - {1:s}", strProc, exceptionObj.Message));
                            }
                        }
                    }
                }
                else
                {
                    m_logClass.LogError("Invalid filename");
                }
            }
            catch (System.Exception exceptionObj)
            {
                // Reached for bad URIs, an invalid cast, status parsing errors and other
                // unexpected failures; the result stays false.
                m_ipListClass.IncIpAddressCautions();
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strProc, exceptionObj.Message));
                m_strExceptionMessage = exceptionObj.Message;
            }
            m_logClass.LogRoutineOut(strProc);

            return bReturn;
        }



        //--------------------------------------------------------------------------------
        // 
        // FtpDownloadFile
        // 
        //--------------------------------------------------------------------------------
        public bool FtpDownloadFile(string strSourceFilename, string strTargetFilename)
        {
            
            // Returns true once WebClient.DownloadFile finishes without throwing. It ignores the
            // existence check, the proxy-limitation flag and KeepConnectionAlive, so it can be
            // called on its own.
            string strProc = "FtpDownloadFile()";
            bool bReturn = false;
            m_strExceptionMessage = "";

            m_logClass.LogRoutineIn(strProc);
            try
            {
                if (!string.IsNullOrEmpty(strSourceFilename))
                {
                    m_logClass.LogStatus(string.Format("Source: [{0:s}]", strSourceFilename));
                    if (!string.IsNullOrEmpty(strTargetFilename))
                    {
                        m_logClass.LogStatus(string.Format("Target: [{0:s}]", strTargetFilename));

                        Uri sourceUri = new Uri(strSourceFilename);
                        WebClient ftpClient = new WebClient();
                        if (m_bUseCredentials)
                        {
                            ftpClient.Credentials = new NetworkCredential(m_strUsername, m_strPassword);
                        }

                        // Uses the same proxy choice as the probe, but applies it even after the
                        // limitation flag is set.
                        switch (m_eProxyOption)
                        {
                            case eProxyOption.Direct:
                                m_logClass.LogStatus(string.Format("Proxy is set to null"));
                                ftpClient.Proxy = null;
                                break;

                            case eProxyOption.SystemDefault:
                                m_logClass.LogStatus(string.Format("Proxy is set to DefaultWebProxy"));
                                ftpClient.Proxy = WebRequest.DefaultWebProxy;
                                break;

                            case eProxyOption.ManualProxy:
                                m_logClass.LogStatus(string.Format("Proxy is set to Custom"));
                                ftpClient.Proxy = GetWebProxy();
                                break;
                        }

                        System.Net.Cache.RequestCachePolicy noCache = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
                        ftpClient.CachePolicy = noCache;

                        // delete it if it already exists
                        if (File.Exists(strTargetFilename))
                        {
                            // Deleting first means a download that then fails leaves no earlier
                            // copy at the target path. If the delete throws, the download is never
                            // started and the method returns false.
                            File.Delete(strTargetFilename);
                        }

                        // Blocks until the whole file is written. Any failure lands in the catch
                        // below, and the method returns false.
                        ftpClient.DownloadFile(sourceUri, strTargetFilename);
                        bReturn = true;
                    }
                    else
                    {
                        m_logClass.LogError(string.Format("Invalid target for source: [{0:s}]", strSourceFilename));
                    }
                }
                else
                {
                    m_logClass.LogError("Invalid source");
                }
            }
            catch (System.Exception exceptionObj)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strProc, exceptionObj.Message));
                m_strExceptionMessage = exceptionObj.Message;
            }
            m_logClass.LogRoutineOut(strProc);

            return bReturn;
        }

        #endregion ** Callable
               


        //--------------------------------------------------------------------------------
        // 
        // LogServerIPAddresses
        // 
        //--------------------------------------------------------------------------------
        private void LogServerIPAddresses(string strFilename)
        {
            // Resolves the URI's host by DNS, logs every address, and records the first one as the
            // current address in the IP list. Failures are only logged; the method never throws.
            string strProc = "LogServerIPAddresses()";

            bool bInitial = true;
            

            try
            {
                // An invalid URI throws here and goes to the outer catch without any lookup.
                string strFullComputerName = new Uri(strFilename).Host;

                int i = 0;
                // Lookups repeat until one returns at least one address or NumberOfRetries
                // failures have occurred. A lookup that succeeds with an empty address list
                // counts as a failure.
                while (bInitial && (i < m_iNumberOfRetries))
                {
                    // A failed lookup moves straight to the next attempt, with no delay between
                    // lookups.
                    try
                    {
                        System.Net.IPHostEntry trustedIPAddresses = System.Net.Dns.GetHostEntry(strFullComputerName);
                        m_logClass.LogStatus(string.Format("IP Addresses for: {0:s}",strFullComputerName));
                        foreach (System.Net.IPAddress trustedIp in trustedIPAddresses.AddressList)
                        {
                            // Keeps the UI message pump running while addresses are logged.
                            Application.DoEvents();
                            if (bInitial)
                            {
                                m_logClass.LogIpStatus(string.Format("  Primary - {0:s}", trustedIp.ToString()));
                                // Only the first address returned is stored, and later success and
                                // caution counts from FtpFileExists apply to it.
                                m_ipListClass.SetCurrentIpAddress(trustedIp.ToString());
                                bInitial = false;
                            }
                            else
                            {
                                m_logClass.LogIpStatus(string.Format("  Secondary - {0:s}", trustedIp.ToString()));
                            }
                        }
                        // A lookup that returns an empty address list leaves bInitial true and
                        // uses up one attempt.
                        if (bInitial)
                        {
                            i++;
                        }
                    }
                    catch (System.Exception exceptionObj)
                    {
                        m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strProc, exceptionObj.Message));
                        i++;
                    }
                }
            }
            catch (System.Exception exceptionObj)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strProc, exceptionObj.Message));
            }
        } //** LogServerIPAddresses()

        //--------------------------------------------------------------------------------
        // 
        // GetWebProxy
        // 
        //--------------------------------------------------------------------------------
        private System.Net.WebProxy GetWebProxy()
        {

            string strProc = "GetWebProxy()";

            System.Net.WebProxy webProxy = null;

            m_logClass.LogRoutineIn(strProc);
            try
            {
                string strProxy = "";

                // Convert.ToInt32 throws on an empty or non-numeric port, and the catch then
                // returns null.
                strProxy = string.Format("http://{0:s}:{1:d}", m_strProxyServer, Convert.ToInt32(m_strProxyPort));
                Uri proxy = new Uri(strProxy);

                m_logClass.LogStatus(string.Format("Proxy server: [{0:s}]", strProxy));
                m_logClass.LogStatus(string.Format("Proxy server URI: [{0:s}]", proxy.ToString()));

                webProxy = new WebProxy(proxy);
                if (!string.IsNullOrEmpty(m_strProxyUserName))
                {
                    string userName = m_strProxyUserName;
                    string domainName = "";

                    int iSlashIndex = -1;
                    if ((iSlashIndex = m_strProxyUserName.IndexOf(@"\")) >= 0)
                    {
                        domainName = m_strProxyUserName.Substring(0, iSlashIndex);
                        userName = m_strProxyUserName.Substring(iSlashIndex + 1, (m_strProxyUserName.Length) - (iSlashIndex + 1));
                    }

                    m_logClass.LogStatus(string.Format("Proxy Username: [{0:s}]", userName));
                    // The password itself is never logged, only whether it is set.
                    m_logClass.LogStatus(string.Format("Proxy Password: [{0:s}]", !string.IsNullOrEmpty(m_strProxyUserPassword) ? "** Set **" : "** Not Set **"));

                    System.Net.NetworkCredential proxyCredential = null;
                    if (!string.IsNullOrEmpty(domainName))
                    {
                        m_logClass.LogStatus(string.Format("Domain: [{0:s}]", domainName));
                        proxyCredential = new NetworkCredential(userName, m_strProxyUserPassword, domainName);
                    }
                    else
                    {
                        proxyCredential = new NetworkCredential(m_strProxyUserName, m_strProxyUserPassword);
                    }

                    // The same credential is registered for the Basic, Digest, NTLM and Kerberos
                    // schemes on the proxy URI, so a lookup for whichever scheme the proxy
                    // requests finds it.
                    CredentialCache credentialCache = new CredentialCache();
                    credentialCache.Add(proxy, "Basic", proxyCredential);
                    credentialCache.Add(proxy, "Digest", proxyCredential);
                    credentialCache.Add(proxy, "NTLM", proxyCredential);
                    credentialCache.Add(proxy, "Kerberos", proxyCredential);

                    webProxy.Credentials = credentialCache;
                }
            }
            catch (System.Exception exceptionObj)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strProc, exceptionObj.Message));
            }
            m_logClass.LogRoutineOut(strProc);
            return webProxy;

        }// ** GetWebProxy()

        //*********************************************************************************
        //
        // SleepForSeconds()
        //
        //*******************************
        private void SleepForSeconds(int iSeconds)
        {
            // Waits at least iSeconds by polling the local clock, calling Application.DoEvents
            // before each check so the UI stays responsive.
            string strProc = "SleepForSeconds()";

            DateTime dtStart = DateTime.Now;
            TimeSpan tsWait = new TimeSpan(0, 0, iSeconds);
            m_logClass.LogRoutineIn(strProc);
            try
            {
                bool bContinue = false;
                DateTime dt;
                while (!bContinue)
                {
                    Application.DoEvents();
                    dt = DateTime.Now;

                    // The deadline is the start time plus iSeconds. Because the clock is checked
                    // only after each Kernel32Dll.Sleep(1000) call, the wait can overrun by up to
                    // one such call, and a change to the local clock moves the deadline. Zero or
                    // negative seconds end after one pass.
                    if (dt < dtStart.Add(tsWait))
                    {
                        Kernel32Dll.Sleep(1000);
                    }
                    else
                    {
                        bContinue = true;
                    }
                }

            }
            catch (System.Exception exceptionObj)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strProc, exceptionObj.Message));
            }
            m_logClass.LogRoutineOut(strProc);
        } //*** END SleepForSeconds


    } // ** End of class
} // ** End of namespace
