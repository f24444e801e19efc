/*
 * Checks whether the files a catalog lists for a QuaraTix entry (the main file, its Cva file and
 * its release notes) are present on a given FTP server, records the result against that server,
 * and can download one file. Each catalog URL goes through the catalog's
 * CalculateFailSafeFilename, then ReplaceRootInUrl swaps its host part for the target server
 * address, and FileIsInDirectoryList looks the file name up in a listing from GetDirectoryList.
 * Listings are cached in caller-owned ref strings that begin with their directory URL, so checks
 * in the same directory share one FTP request. The host to swap out lives in
 * m_strGenericServerUrl; when the constructor gets an empty one it is taken from the first catalog
 * URL, so that step must come before any rewrite.
 */
using System;
using System.Net;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

using IXVEVO.Libraries.TextLog;
using IXVEVO.Libraries.Download;
using IXVEVO.Libraries.SDMCatalog;

namespace SoftwareDownloadManager
{
    public class FileVerificationClass
    {
        #region Constants

        /// <summary>
        /// Fallback host, used when the first catalog URL has an empty host part between "//" and
        /// the next "/".
        /// </summary>
        private const string constGenericServerUrl = "ftp.example";

        #endregion

        #region Class Instance Variables

        /// <summary>
        /// Collaborators passed in by the constructor: link-record storage, catalog URL lookups and
        /// the log that every method reports caught exceptions to.
        /// </summary>
        private ServerStatus m_ssServerStatus;
        private CatalogClass m_ccCatalogClass;
        private LogClass m_logClass;

        #endregion

        #region Properties

        /// <summary>
        /// Copied onto each FtpWebRequest made by GetDirectoryList; downloads go through
        /// DownloadClass and do not read it.
        /// </summary>
        private bool m_bKeepConnectionAlive = false;
        public  bool KeepConnectionAlive 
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

        #endregion

        #region Member Instance Variables

        private string m_strDownloadDirectory = "";
        /// <summary>
        /// Host segment of catalog URLs that ReplaceRootInUrl replaces with the target server
        /// address; while empty, the first URL passed to CalculateGenericServerUrlIfNecessary or
        /// SetGenericServerUrlIfNecessary supplies it.
        /// </summary>
        private string m_strGenericServerUrl = "";

        #endregion

        #region Constructors

        /// <summary>
        /// Arguments are stored without checks; an empty strGenericServerUrl defers the host to the
        /// first catalog URL seen.
        /// </summary>
        public FileVerificationClass(LogClass logClass, CatalogClass ccCatalogClass, 
                                     ServerStatus ssServerStatus, string strDownloadDirectory,
                                     string strGenericServerUrl)

        {
            m_logClass = logClass;
            m_ccCatalogClass = ccCatalogClass;
            m_ssServerStatus = ssServerStatus;
            m_strDownloadDirectory = strDownloadDirectory;
            m_strGenericServerUrl = strGenericServerUrl;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Checks one already-known URL against the server, returning Exists or NotExists, NotHave
        /// for a null or empty URL, and 0 if an exception escapes to this method's catch.
        /// </summary>
        public int VerifyFileExistence(string strServerAddress, string strFileUrl, 
                                       ref string strDirectoryList)
        {
            string strRoutine = "VerifyFileExistence()";
            int iStatus = 0;

            try
            {
                if (!String.IsNullOrEmpty(strFileUrl))
                {                  
                    // No host-derivation call precedes this rewrite, so it relies on
                    // m_strGenericServerUrl having been set by the constructor or an earlier
                    // catalog lookup.
                    string strUrlFile = this.ReplaceRootInUrl(strFileUrl, strServerAddress);

                    bool bFound = FileIsInDirectoryList(strUrlFile, ref strDirectoryList);

                    iStatus = (bFound) ? (int)QuaraTixStatus.Status.Exists : (int)QuaraTixStatus.Status.NotExists;
                }
                else
                {
                    iStatus = (int)QuaraTixStatus.Status.NotHave;
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, exc.Message));
            }

            return(iStatus);
        }

        /// <summary>
        /// Verifies all three files of one entry and stores the packed status in the link record
        /// for this server and entry, inserting it the first time and updating it afterwards;
        /// iStatus starts at -1 so an exception before the check still reports a value.
        /// </summary>
        public void VerifyThisQuaraTix(string strServerAddress, int iServers_Id, string strQuaraTixNumber,
                                      int iQuaraTixs_Id, out int iStatus)
        {
            string strRoutine = "VerifyThisQuaraTix()";
            iStatus = -1;
            try
            {
                string strDirectoryList = "";
                string strDirectoryListFailSafe = "";

                // A packed status of at least 1 only happens when all three files were found; 0
                // leaves the database untouched.
                if((iStatus = VerifyQuaraTixFilesExistence(strServerAddress, strQuaraTixNumber,
                                                           ref strDirectoryList, ref strDirectoryListFailSafe)) >= 1)
                {
                    bool bExistsLink;
                    // The return value reports whether the lookup itself worked, separately from
                    // bExistsLink, which says whether the record is there.
                    if(m_ssServerStatus.ExistsLinkRecord(iServers_Id, iQuaraTixs_Id, out bExistsLink))
                    {
                        if(!bExistsLink)
                        {
                            if(!m_ssServerStatus.InsertLinkRecord(iServers_Id, iQuaraTixs_Id, iStatus))
                            {
                                m_logClass.LogError("InsertLinkRecord()");
                            }
                        }
                        else      // Update database Link record
                        {
                            if(!m_ssServerStatus.UpdateLinkRecord(iServers_Id, iQuaraTixs_Id, iStatus))
                            {
                                m_logClass.LogError("UpdateLinkRecord()");
                            }
                        }
                    }
                    else
                    {
                        m_logClass.LogError("ExistsLinkRecord()");
                    }
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, exc.Message));
            }
            m_logClass.LogRoutineOut(strRoutine);
        }

        /// <summary>
        /// Checks the main file, the Cva file and the release notes, each first under its normal
        /// name against strDirectoryList and then, if that fails, under its fail-safe name against
        /// strDirectoryListFailSafe. Keeping two caches lets each hold its own directory, so
        /// switching between normal and fail-safe lookups need not refetch a listing. Returns the
        /// three statuses packed into one integer, or 0 when any of them is not positive.
        /// </summary>
        public int VerifyQuaraTixFilesExistence(string strServerAddress, string strQuaraTixNumber,
                                               ref string strDirectoryList, ref string strDirectoryListFailSafe)
        {
            string strRoutine = "VerifyQuaraTixFilesExistence()";
            int iStatus = 0;

            try
            {
                int iQuaraTixStatus = -1;
                int iCvaStatus = -1;
                int iReleaseNotesStatus = -1;

                // Any status at or below NotExists, including the 0 a helper returns after a
                // caught exception, triggers the fail-safe retry.
                if ((iQuaraTixStatus = VerifyQuaraTixExistence(strServerAddress, strQuaraTixNumber, false, ref strDirectoryList)) <= (int)QuaraTixStatus.Status.NotExists)
                {
                    iQuaraTixStatus = VerifyQuaraTixExistence(strServerAddress, strQuaraTixNumber, true, ref strDirectoryListFailSafe);
                }
                if ((iCvaStatus = VerifyCvaExistence(strServerAddress, strQuaraTixNumber, false, ref strDirectoryList)) <= (int)QuaraTixStatus.Status.NotExists)
                {
                    iCvaStatus = VerifyCvaExistence(strServerAddress, strQuaraTixNumber, true, ref strDirectoryListFailSafe);
                }
                if ((iReleaseNotesStatus = VerifyReleaseNotesExistence(strServerAddress, strQuaraTixNumber, false, ref strDirectoryList)) <= (int)QuaraTixStatus.Status.NotExists)
                {
                    iReleaseNotesStatus = VerifyReleaseNotesExistence(strServerAddress, strQuaraTixNumber, true, ref strDirectoryListFailSafe);
                }

                if ((iQuaraTixStatus > 0 )    &&
                    (iCvaStatus > 0 )        &&
                    (iReleaseNotesStatus > 0 )  )
                {
                    // Each status takes a 4-bit field: main file in bits 8 to 11, Cva in bits 4 to
                    // 7, release notes in bits 0 to 3. For example statuses 2, 1 and 2 pack to
                    // 0x212, which is 530; a status above 15 would spill into the neighbouring
                    // field.
                    iStatus = ((iQuaraTixStatus) << (4*2)) |
                              ((iCvaStatus)     << (4*1)) |
                              ((iReleaseNotesStatus));
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, exc.Message));
            }

            return (iStatus);
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Looks up the entry's main-file URL in the catalog and checks it on the server; the flag
        /// selects the fail-safe name and makes a hit report FailSafe instead of Exists.
        /// </summary>
        private int VerifyQuaraTixExistence(string strServerAddress, string strQuaraTixNumber,
                                           bool bFailSafe, ref string strDirectoryList)
        {
            string strRoutine = "VerifyQuaraTixExistence()";
            int iStatus = 0;

            try
            {
                string strQuaraTixUrl = m_ccCatalogClass.GetQuaraTixUrlFromId(strQuaraTixNumber);
                if (!String.IsNullOrEmpty(strQuaraTixUrl))
                {
                    // The name is adjusted before the host is derived and the URL rewritten, so
                    // the listing is fetched for the directory of the adjusted name.
                    strQuaraTixUrl = m_ccCatalogClass.CalculateFailSafeFilename(strQuaraTixUrl, bFailSafe);
                    // Calculate m_strGenericServerUrl if this is the first Url retrieved
                    CalculateGenericServerUrlIfNecessary(strQuaraTixUrl);

                    string strUrlFile = this.ReplaceRootInUrl(strQuaraTixUrl, strServerAddress);
                    bool bFound = FileIsInDirectoryList(strUrlFile, ref strDirectoryList);
                    if( bFailSafe)
                    {
                        // failsafe url ok
                        iStatus = (bFound) ? (int)QuaraTixStatus.Status.FailSafe : (int)QuaraTixStatus.Status.NotExists;
                    }
                    else
                    {
                        // normal url ok
                        iStatus = (bFound) ? (int)QuaraTixStatus.Status.Exists : (int)QuaraTixStatus.Status.NotExists;
                    }
                }
                else
                {
                    // The catalog has no URL for this entry, which is reported apart from a file
                    // that is listed but missing on the server.
                    iStatus = (int)QuaraTixStatus.Status.NotHave;
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, exc.Message));
            }

            return(iStatus);
        }
 
        /// <summary>
        /// Same steps as VerifyQuaraTixExistence, applied to the catalog's Cva file URL for the
        /// entry.
        /// </summary>
        private int VerifyCvaExistence(string strServerAddress, string strQuaraTixNumber,
                                       bool bFailSafe, ref string strDirectoryList)
        {
            string strRoutine = "VerifyCvaExistence()";
            int iStatus = 0;

            try
            {
                string strQuaraTixCvaFileUrl = m_ccCatalogClass.GetQuaraTixCvaFileUrlFromId(strQuaraTixNumber);
                if (!String.IsNullOrEmpty(strQuaraTixCvaFileUrl))
                {
                    strQuaraTixCvaFileUrl = m_ccCatalogClass.CalculateFailSafeFilename(strQuaraTixCvaFileUrl, bFailSafe);
                    // Calculate m_strGenericServerUrl if this is the first Url retrieved
                    CalculateGenericServerUrlIfNecessary(strQuaraTixCvaFileUrl);

                    string strUrlFile = this.ReplaceRootInUrl(strQuaraTixCvaFileUrl, strServerAddress);
                    bool bFound = FileIsInDirectoryList(strUrlFile, ref strDirectoryList);
                    if( bFailSafe)
                    {
                        // failsafe url ok
                        iStatus = (bFound) ? (int)QuaraTixStatus.Status.FailSafe : (int)QuaraTixStatus.Status.NotExists;
                    }
                    else
                    {
                        // normal url ok
                        iStatus = (bFound) ? (int)QuaraTixStatus.Status.Exists : (int)QuaraTixStatus.Status.NotExists;
                    }
                }
                else
                {
                    iStatus = (int)QuaraTixStatus.Status.NotHave;
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, exc.Message));
            }

            return(iStatus);
        }

        /// <summary>
        /// Same steps as VerifyQuaraTixExistence, applied to the catalog's release-notes URL for
        /// the entry.
        /// </summary>
        private int VerifyReleaseNotesExistence(string strServerAddress, string strQuaraTixNumber,
                                                bool bFailSafe, ref string strDirectoryList)
        {
            string strRoutine = "VerifyReleaseNotesExistence()";
            int iStatus = 0;

            try
            {
                string strReleaseNotesUrl = m_ccCatalogClass.GetQuaraTixReleaseNotesUrlFromId(strQuaraTixNumber);
                if (!String.IsNullOrEmpty(strReleaseNotesUrl))
                {
                    strReleaseNotesUrl = m_ccCatalogClass.CalculateFailSafeFilename(strReleaseNotesUrl, bFailSafe);
                    // Calculate m_strGenericServerUrl if this is the first Url retrieved
                    CalculateGenericServerUrlIfNecessary(strReleaseNotesUrl);

                    string strUrlFile = this.ReplaceRootInUrl(strReleaseNotesUrl, strServerAddress);
                    bool bFound = FileIsInDirectoryList(strUrlFile, ref strDirectoryList);
                    if( bFailSafe)
                    {
                        // failsafe url ok
                        iStatus = (bFound) ? (int)QuaraTixStatus.Status.FailSafe : (int)QuaraTixStatus.Status.NotExists;
                    }
                    else
                    {
                        // normal url ok
                        iStatus = (bFound) ? (int)QuaraTixStatus.Status.Exists : (int)QuaraTixStatus.Status.NotExists;
                    }
                }
                else
                {
                    iStatus = (int)QuaraTixStatus.Status.NotHave;
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, exc.Message));
            }

            return(iStatus);
        }

        /// <summary>
        /// Sets the host to replace from a URL only while none is set, so the first URL decides it
        /// for the rest of the object's life.
        /// </summary>
        public void CalculateGenericServerUrlIfNecessary(string strQuaraTixUrl)
        {
          string strRoutine = "CalculateGenericServerUrlIfNecessary()";
          try
          {
            // Calculate m_strGenericServerUrl if not set
            if (String.IsNullOrEmpty(m_strGenericServerUrl))
            {
                string strTemp = strQuaraTixUrl.Substring(strQuaraTixUrl.IndexOf("//") + 2);

                if (!String.IsNullOrEmpty(strTemp))
                {
                    strTemp = strTemp.Substring(0, strTemp.IndexOf("/"));
                    if (!String.IsNullOrEmpty(strTemp))
                    {
                        m_strGenericServerUrl = strTemp;
                    }
                    else
                    {
                        m_strGenericServerUrl = constGenericServerUrl;
                    }
                }
                else
                {
                    m_strGenericServerUrl = constGenericServerUrl;
                }
            }
          }
          catch(Exception exc)
          {
            m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, exc.Message));
          }
        }

        /// <summary>
        /// Downloads one catalog file from the given server into the download directory, optionally
        /// opening it afterwards. Nothing is opened when FtpDownloadFile returns false, and any
        /// exception is logged rather than thrown.
        /// </summary>
        public void DownloadThisFile(string strUrl, string strServerAddress, bool bFailSafe, bool bOpen)
        {
            string strRoutine = "DownloadThisFile()";
            try
            {
                IpListClass ipClass = new IpListClass(m_logClass);
                DownloadClass downloadClass = new DownloadClass(m_logClass, ipClass);

                // Normal or fail-safe name is picked first, so the saved file keeps whichever name
                // was requested.
                strUrl = m_ccCatalogClass.CalculateFailSafeFilename(strUrl, bFailSafe);
                // Set m_strGenericServerUrl if this is the first Url retrieved
                SetGenericServerUrlIfNecessary(strUrl);

                string strUrlFile = this.ReplaceRootInUrl(strUrl, strServerAddress);
                if (!Directory.Exists(m_strDownloadDirectory))
                {
                    // Creates the download directory if it is missing, so FtpDownloadFile has
                    // somewhere to write.
                    Directory.CreateDirectory(m_strDownloadDirectory);
                }
                // The local name is the last path segment of the rewritten URL, so an existing
                // file with that name in the directory is the download's target.
                string strFullDownloadFile = Path.Combine(m_strDownloadDirectory, Path.GetFileName(strUrlFile));
                if (true == downloadClass.FtpDownloadFile(strUrlFile, strFullDownloadFile))
                {
                    if(bOpen)
                    {
                        if (File.Exists(strFullDownloadFile))
                        {
                            // For an .exe, compared case-insensitively, the folder is opened in
                            // the shell instead of running the program; other files are opened
                            // through their associated application.
                            if (0 == String.Compare(strFullDownloadFile.Substring(strFullDownloadFile.LastIndexOf(".")), ".exe", StringComparison.OrdinalIgnoreCase))
                            {
                                Process.Start(m_strDownloadDirectory);
                            }
                            else
                            {
                                Process.Start(strFullDownloadFile);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, exc.Message));
            }
        }

        /// <summary>
        /// Same host derivation as CalculateGenericServerUrlIfNecessary, used on the download path.
        /// </summary>
        private void SetGenericServerUrlIfNecessary(string strQuaraTixUrl)
        {
          string strRoutine = "SetGenericServerUrlIfNecessary()";
          try
          {
            // Calculate m_strGenericServerUrl if not set
            if (String.IsNullOrEmpty(m_strGenericServerUrl))
            {
                string strTemp = strQuaraTixUrl.Substring(strQuaraTixUrl.IndexOf("//") + 2);

                if (!String.IsNullOrEmpty(strTemp))
                {
                    strTemp = strTemp.Substring(0, strTemp.IndexOf("/"));
                    if (!String.IsNullOrEmpty(strTemp))
                    {
                        m_strGenericServerUrl = strTemp;
                    }
                    else
                    {
                        m_strGenericServerUrl = constGenericServerUrl;
                    }
                }
                else
                {
                    m_strGenericServerUrl = constGenericServerUrl;
                }
            }
          }
          catch(Exception exc)
          {
            m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, exc.Message));
          }
        }

        public string ReplaceRootInUrl(string strUrl, string strServerAddress)
        {
            string strRoutine = "ReplaceRootInUrl()";
            string strReplacedUrl = "";

            try
            {
              int nIndex = strUrl.IndexOf(m_strGenericServerUrl);
              if (nIndex >= 0)
              {
                string strStart  = strUrl.Substring(0, nIndex);
                string strMiddle = strServerAddress;
                string strEnd    = strUrl.Substring(nIndex + m_strGenericServerUrl.Length);
                strReplacedUrl = strStart + strMiddle + strEnd;
              }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, exc.Message));
            }

            return strReplacedUrl;
        }

        /// <summary>
        /// Reports whether the file named at the end of strUrlFile appears in the listing of its
        /// directory, reusing the cached strDirectoryList when it already belongs to that directory
        /// and replacing it otherwise. Returns false when no listing can be fetched or an exception
        /// is caught.
        /// </summary>
        bool FileIsInDirectoryList(string strUrlFile, ref string strDirectoryList)
        {
            string strRoutine = "FileIsInDirectoryList()";
            bool bFound = false;
            try
            {
                string strDirectory = strUrlFile;
                if (strDirectory.Substring(strDirectory.Length) != "/")
                {
                    strDirectory = strDirectory.Substring(0, strDirectory.LastIndexOf("/") + 1);
                }
                if (String.IsNullOrEmpty(strDirectoryList))
                {
                    // An empty cache is filled here, so the first call against a fresh ref string
                    // always makes an FTP request.
                    strDirectoryList = GetDirectoryList(strDirectory);
                }
                if (!String.IsNullOrEmpty(strDirectoryList))
                {
                    // Takes the cached text up to its last "/", which is the directory header
                    // GetDirectoryList writes when the listing lines contain no "/"; a mismatch
                    // triggers a refetch.
                    string strLastDirectory = strDirectoryList.Substring(0, strDirectoryList.LastIndexOf("/") + 1);
                    if (strDirectory != strLastDirectory)
                    {
                        strDirectoryList = GetDirectoryList(strDirectory);
                    }
                    if (!String.IsNullOrEmpty(strDirectoryList))
                    {
                        string strFile = strUrlFile.Substring(strUrlFile.LastIndexOf("/") + 1);
                        // A plain substring search over the whole cached text, header included;
                        // entries are not parsed into names.
                        if (strDirectoryList.IndexOf(strFile) > 0)
                        {
                            bFound = true;
                        }
                    }
                    else
                    {
                        m_logClass.LogError("Directory list is invalid");
                    }
                }
                else
                {
                    m_logClass.LogError("Could not get a directory list");
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, exc.Message));
            }
            return (bFound);
        }
		
        /// <summary>
        /// Fetches a detailed FTP listing for strUrl and returns it with the directory URL, up to
        /// its last "/", and a newline put in front; returns "" if any step throws.
        /// </summary>
        public string GetDirectoryList(string strUrl)
        {
            string strRoutine = "GetDirectoryList()";
            string strDirectoryListing = "";

            try
            {
                FtpWebRequest ftpWebRequest;
                ftpWebRequest = (FtpWebRequest)WebRequest.Create(new Uri(strUrl));
                ftpWebRequest.KeepAlive = m_bKeepConnectionAlive;
                ftpWebRequest.Method = WebRequestMethods.Ftp.ListDirectoryDetails;

                FtpWebResponse ftpWebResponse = (FtpWebResponse)ftpWebRequest.GetResponse();
                StreamReader streamReader = new StreamReader(ftpWebResponse.GetResponseStream());

                // The header lets FileIsInDirectoryList tell which directory a cached listing
                // belongs to without another request.
                strDirectoryListing = strUrl.Substring(0, strUrl.LastIndexOf("/") + 1) + "\n" + streamReader.ReadToEnd();

                streamReader.Close();
                ftpWebResponse.Close();
            }
            catch (Exception exc)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, exc.Message));
            }

            return (strDirectoryListing);
        }

        #endregion
  }
}
