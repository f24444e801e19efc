using System;
using System.Collections;
using System.Xml;

using IXVEVO.Libraries.TextLog;

namespace SoftwareDownloadManager
{
    /// <summary>
    /// The update file ProductCatalogUpdate.xml: where the catalog and the program are fetched from
    /// and which versions the server holds. The file is one element whose attributes carry the
    /// values, with one DeletedQuaraTix child per QuaraTix withdrawn from the catalog:
    /// &lt;ProductCatalogUpdate CatalogVersion="2.0.0.1" SchemaVersion="1.0.0.11" ToolVersion="3.0.0.0"
    ///   CatalogUrl="http://localhost/pub/ProductCatalog.zip" CatalogCompression="Zip" CatalogMd5=""
    ///   ToolUrl="..." FtpServerName="localhost" Timeout="60" DownloadWithBITS="true"
    ///   EmailAddress="..." CheckCatalogUpdatesAtStartup="true"&gt;
    ///   &lt;DeletedQuaraTix Id="11111" COLID="COL1" /&gt;
    /// &lt;/ProductCatalogUpdate&gt;
    /// A version that is not in the file stays null.
    /// </summary>
    public class UpdateClass
    {
        #region Constants

        private const string constUpdateFilename = "ProductCatalogUpdate.xml";
        private const string constTempUpdateFilename = "ProductCatalogUpdate.tmp";
        private const int constTimeout = 60;

        public enum eCatalogCompression { None, GZip, Zip }

        #endregion

        #region Members

        private LogClass m_logClass;

        private string m_strUpdateUrl = "";
        private string m_strUpdateFilename = "";
        private string m_strTempUpdateFilename = "";
        private string m_strCatalogUrl = "";
        private string m_strCatalogMd5 = "";
        private eCatalogCompression m_eCatalogCompression = eCatalogCompression.None;
        private string m_strToolUrl = "";
        private string m_strUpdateCatalogVersion = null;
        private string m_strUpdateSchemaVersion = null;
        private string m_strUpdateToolVersion = null;
        private string m_strFtpServerName = "";
        private string m_strEmailAddress = "";
        private int m_iTimeout = constTimeout;
        private bool m_bDownloadWithBITS = true;
        private bool m_bCheckCatalogUpdatesAtStartup = true;
        private bool m_bReplaceFtpWithHttp = false;
        private bool m_bReplaceFtpWithHttps = false;

        // QuaraTix id -> COLID of the QuaraTixs withdrawn from the catalog
        public Hashtable m_delQuaraTixs = new Hashtable();

        #endregion

        #region Properties

        public string UpdateUrl
        {
            get { return m_strUpdateUrl; }
            set { m_strUpdateUrl = value; }
        }

        public string UpdateFilename
        {
            get { return m_strUpdateFilename; }
        }

        public string TempUpdateFilename
        {
            get { return m_strTempUpdateFilename; }
        }

        // The switches to HTTP or HTTPS apply to the catalog as CatalogClass applies them to the
        // QuaraTixs
        public string CatalogUrl
        {
            get
            {
                if (m_bReplaceFtpWithHttp)
                {
                    return m_strCatalogUrl.Replace("ftp://", "http://");
                }
                if (m_bReplaceFtpWithHttps)
                {
                    return m_strCatalogUrl.Replace("ftp://", "https://");
                }
                return m_strCatalogUrl;
            }
            set { m_strCatalogUrl = value; }
        }

        public string CatalogMd5
        {
            get { return m_strCatalogMd5; }
        }

        public eCatalogCompression CatalogCompression
        {
            get { return m_eCatalogCompression; }
        }

        public string ToolUrl
        {
            get { return m_strToolUrl; }
        }

        public string UpdateCatalogVersion
        {
            get { return m_strUpdateCatalogVersion; }
        }

        public string UpdateSchemaVersion
        {
            get { return m_strUpdateSchemaVersion; }
        }

        public string UpdateToolVersion
        {
            get { return m_strUpdateToolVersion; }
        }

        public string FtpServerName
        {
            get { return m_strFtpServerName; }
        }

        public string EmailAddress
        {
            get { return m_strEmailAddress; }
        }

        /// <summary>
        /// Watchdog interval of a download: seconds, or milliseconds from 1000 on.
        /// </summary>
        public int Timeout
        {
            get { return m_iTimeout; }
        }

        public bool DownloadWithBITS
        {
            get { return m_bDownloadWithBITS; }
            set { m_bDownloadWithBITS = value; }
        }

        public bool CheckCatalogUpdatesAtStartup
        {
            get { return m_bCheckCatalogUpdatesAtStartup; }
        }

        public bool ReplaceFtpWithHttp
        {
            get { return m_bReplaceFtpWithHttp; }
            set { m_bReplaceFtpWithHttp = value; }
        }

        public bool ReplaceFtpWithHttps
        {
            get { return m_bReplaceFtpWithHttps; }
            set { m_bReplaceFtpWithHttps = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The update file and its download target live in the application data directory.
        /// </summary>
        public UpdateClass(string strAppDataDirectory, LogClass logClass)
        {
            m_logClass = logClass;
            m_strUpdateFilename = string.Format(@"{0:s}\{1:s}", strAppDataDirectory, constUpdateFilename);
            m_strTempUpdateFilename = string.Format(@"{0:s}\{1:s}", strAppDataDirectory, constTempUpdateFilename);

            LoadApplicationSettings();

            // A start goes by the saved update file (whether to check at startup among its values)
            // until the server's is read
            if (System.IO.File.Exists(m_strUpdateFilename))
            {
                ReadUpdateFromFile();
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the update URL from the program settings, and the server name, watchdog interval
        /// and switches back to their defaults until the next update file is read.
        /// </summary>
        public void LoadApplicationSettings()
        {
            string strRoutine = "LoadApplicationSettings()";
            m_logClass.LogRoutineIn(strRoutine);
            try
            {
                m_strUpdateUrl = Properties.Settings.Default.UpdateUrlAWS;
                m_strFtpServerName = new Uri(m_strUpdateUrl).Host;
                m_iTimeout = constTimeout;
                m_bDownloadWithBITS = true;
                m_bCheckCatalogUpdatesAtStartup = true;
                m_logClass.LogStatus(string.Format("Update URL: [{0:s}]", m_strUpdateUrl));
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, exc.Message));
            }
            m_logClass.LogRoutineOut(strRoutine);
        }

        /// <summary>
        /// Reads UpdateFilename. An update file whose BITS switch is off turns BITS off; it never
        /// turns it back on.
        /// </summary>
        public bool ReadUpdateFromFile()
        {
            string strRoutine = "ReadUpdateFromFile()";
            bool bReturn = false;
            m_logClass.LogRoutineIn(strRoutine);
            try
            {
                XmlDocument xdUpdate = new XmlDocument();
                xdUpdate.Load(m_strUpdateFilename);
                XmlElement xeUpdate = xdUpdate.DocumentElement;

                m_strUpdateCatalogVersion = ReadAttribute(xeUpdate, "CatalogVersion", null);
                m_strUpdateSchemaVersion = ReadAttribute(xeUpdate, "SchemaVersion", null);
                m_strUpdateToolVersion = ReadAttribute(xeUpdate, "ToolVersion", null);
                m_strCatalogUrl = ReadAttribute(xeUpdate, "CatalogUrl", "");
                m_strCatalogMd5 = ReadAttribute(xeUpdate, "CatalogMd5", "");
                m_strToolUrl = ReadAttribute(xeUpdate, "ToolUrl", "");
                m_strFtpServerName = ReadAttribute(xeUpdate, "FtpServerName", m_strFtpServerName);
                m_strEmailAddress = ReadAttribute(xeUpdate, "EmailAddress", "");
                m_iTimeout = Convert.ToInt32(ReadAttribute(xeUpdate, "Timeout", constTimeout.ToString()));
                m_bCheckCatalogUpdatesAtStartup = Convert.ToBoolean(ReadAttribute(xeUpdate, "CheckCatalogUpdatesAtStartup", "true"));
                m_bDownloadWithBITS = m_bDownloadWithBITS && Convert.ToBoolean(ReadAttribute(xeUpdate, "DownloadWithBITS", "true"));

                string strCompression = ReadAttribute(xeUpdate, "CatalogCompression", "");
                m_eCatalogCompression = (string.Compare(strCompression, "Zip", true) == 0) ? eCatalogCompression.Zip :
                                        (string.Compare(strCompression, "GZip", true) == 0) ? eCatalogCompression.GZip :
                                        eCatalogCompression.None;

                m_delQuaraTixs.Clear();
                foreach (XmlElement xeDeleted in xeUpdate.GetElementsByTagName("DeletedQuaraTix"))
                {
                    m_delQuaraTixs[xeDeleted.GetAttribute("Id")] = xeDeleted.GetAttribute("COLID");
                }

                m_logClass.LogStatus(string.Format("Update file: [{0:s}] catalog [{1:s}] from [{2:s}]",
                    m_strUpdateFilename, m_strUpdateCatalogVersion, m_strCatalogUrl));
                bReturn = true;
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, exc.Message));
            }
            m_logClass.LogRoutineOut(strRoutine);
            return bReturn;
        }

        #endregion

        #region Helper Methods

        private static string ReadAttribute(XmlElement xeElement, string strName, string strDefault)
        {
            return xeElement.HasAttribute(strName) ? xeElement.GetAttribute(strName).Trim() : strDefault;
        }

        #endregion
    }
}
