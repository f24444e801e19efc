// ConfigurationClass.cs

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using System.Security.Cryptography;

using IXVEVO.Libraries.TextLog;
using IXVEVO.Libraries.TriStateTreeViewComponent;


namespace SoftwareDownloadManager
{
    /// <summary>
    /// Holds one program-wide set of settings and mirrors it in a DataSet with a "Settings" table
    /// and a "SelectedProducts" table, which is read from and written to XML files. Typed fields
    /// are the working copy. ReadConfiguration copies from the DataSet into the fields, and
    /// WriteThisConfiguration copies the fields back before each save. The tree view supplies the
    /// checked product paths to save, and the two list views get their column headers from the
    /// selected column names.
    /// </summary>
    public class ConfigurationClass
    {
        /// <summary>
        /// Set only by OpenProductConfiguration and SaveProductConfiguration, and only when they
        /// get a non-empty name, so it stays empty until one of them runs. UpdateConfiguration
        /// writes the product file only when this is non-empty.
        /// </summary>
        private string m_strProductConfigurationFilename = "";
        /// <summary>
        /// Target file of SaveDefaultConfiguration and of the first write in UpdateConfiguration.
        /// Nothing in this class sets it except the DefaultFilename setter, so callers must assign
        /// it before either of those runs.
        /// </summary>
        private string m_strDefaultConfigurationFilename = "";

        private string m_strDownloadDirectory;
        private string m_strDownloadURL;
        private string m_strDownloadUser;
        /// <summary>
        /// Held here as clear text; it is encrypted only when written into the DataSet and
        /// decrypted when read back.
        /// </summary>
        private string m_strDownloadPass;
        private int m_iLogonType;
        /// <summary>
        /// Copies of the download and unpack directories as last read from a file (or the
        /// constructor default). Later edits to DownloadDirectory and UnpackDirectory through the
        /// form do not change them.
        /// </summary>
        private string m_strSavedDownloadDirectory;
        private string m_strSavedUnpackDirectory;
        private int m_iStructureOption;
        private int m_iServerOption;
        /// <summary>
        /// Kept as decimal, but stored in the DataSet as a string column and converted with
        /// Convert.ToString and Convert.ToDecimal on the way out and in.
        /// </summary>
        private decimal m_decMaxDownloadNum;

       private string m_strDPBName;
       private string m_strEEPName;
       private string m_strEEPPass;
       private string m_strDPBAuthor;
       private string m_strDPBFormat;
       private string m_strDPBOsBitness;
       private string m_strDPBOutputDirectory;

        private string m_strUnpackDirectory;
        private int m_iUnpackStructureOption;

        /// <summary>
        /// The three filter lists are stored as one delimited string each: OS and language joined
        /// with ',', categories joined with '#'. Their entries are split again on load, with empty
        /// pieces dropped.
        /// </summary>
        public List<string> m_listOSFilter = new List<string>();
        public List<string> m_listLanguageFilter = new List<string>();
        public List<string> m_listCategoryFilter = new List<string>();

        /// <summary>
        /// Header texts of the columns shown in the remote and local list views. Its order becomes
        /// the column order in CreateColumnsInListViews.
        /// </summary>
        public List<string> m_listSelectedColumnNames = new List<string>();

        /// <summary>
        /// Built once in the constructor from BuildSMBColumnList and BuildUpdateColumnList. They
        /// are not saved to or loaded from the configuration file.
        /// </summary>
        public List<string> m_listSMBRemoteColumnNames = new List<string>();
        public List<string> m_listSMBLocalColumnNames = new List<string>();
        public List<string> m_listUpdateColumnNames = new List<string>();

        /// <summary>
        /// Every column header text the program knows, 15 entries. Status is not among them, and
        /// DPB-Compliant has no public accessor but is listed here. TransferToConfigurationForm
        /// offers these as the available columns.
        /// </summary>
        public string[] constColumnNames = new string[] 
        {
            cconstName,
            cconstVersion,
            cconstPriority,
            cconstCategory,
            cconstSize,
            cconstSupportedLanguages,
            cconstSupportedOS,
            cconstSupportedModels,
            cconstDateReleased,
            cconstSSMCompliant,
            cconstInstallable,
            cconstDPBCompliant,
            cconstQuaraTixNumber,
            cconstSilentInstall,
            cconstSupersede
        };

        /// <summary>
        /// Read from the file by ReadConfiguration, forced to 1 Jan 2000 when the file gives
        /// DateTime.MinValue, and set to DateTime.Now only by UpdateConfiguration.
        /// </summary>
        private DateTime m_dtLastConfigurationDate;

        /// <summary>
        /// True after opening when the file was missing, false after a successful read or a product
        /// save. The setter also lets callers mark unsaved edits.
        /// </summary>
        private bool m_bDirtyConfiguration;
        /// <summary>
        /// Set to true after any open attempt that gets past the read, whether or not the file
        /// existed.
        /// </summary>
        private bool m_bConfigurationLoaded;

        /// <summary>
        /// Created lazily by CreateConfiguration on the first open or save. Methods that take no
        /// file name check it for null before use.
        /// </summary>
        private DataSet m_dsConfiguration;

        private LogClass m_logClass;

        /// <summary>
        /// Cursor into the SelectedProducts rows shared by GetFirstSelectedProduct and
        /// GetNextSelectedProduct; it is not reset when the table is cleared or refilled.
        /// </summary>
        private int m_iSelectedProductRowIndex;

        /// <summary>
        /// Controls handed in by the constructor: the tree is read when saving checked products,
        /// and the list views get their column headers in TransferFromConfigurationForm.
        /// </summary>
        private TriStateTreeView treeView_QuaraTixs;
        private ListView listView_RemoteQuaraTixs;
        private ListView listView_LocalQuaraTixs;


        // Accessors
        public string Filename
        {
            // Read-only; it changes only through OpenProductConfiguration or
            // SaveProductConfiguration.
            get { return m_strProductConfigurationFilename; }
        }
        public string DefaultFilename
        {
            get { return m_strDefaultConfigurationFilename; }
            set { m_strDefaultConfigurationFilename = value; }
        }
        public string DownloadDirectory
        {
            get { return m_strDownloadDirectory; }
            set { m_strDownloadDirectory = value; }
        }
        public string DownloadURL
        {
            get { return m_strDownloadURL; }
            set { m_strDownloadURL = value; }
        }
        public string DownloadUser
        {
            get { return m_strDownloadUser; }
            set { m_strDownloadUser = value; }
        }
        public string DownloadPass
        {
            get { return m_strDownloadPass; }
            set { m_strDownloadPass = value; }
        }
        public int LogonType
        {
            get { return m_iLogonType; }
            set { m_iLogonType = value; }
        }
        public string SavedDownloadDirectory
        {
            get { return m_strSavedDownloadDirectory; }
            set { m_strSavedDownloadDirectory = value; }
        }
        public string SavedUnpackDirectory
        {
            get { return m_strSavedUnpackDirectory; }
            set { m_strSavedUnpackDirectory = value; }
        }
        public int StructureOption
        {
            get { return m_iStructureOption; }
            set { m_iStructureOption = value; }
        }
        public int ServerOption
        {
            get { return m_iServerOption; }
            set { m_iServerOption = value; }
        }
        public decimal m_MaxDownloadNum
        {
            get { return m_decMaxDownloadNum; }
            set { m_decMaxDownloadNum = value; }
        }
        public string DPBName
        {
            get { return m_strDPBName; }
            set { m_strDPBName = value; }
        }
        public string EEPName
        {
            get { return m_strEEPName; }
            set { m_strEEPName = value; }
        }
        public string EEPPass
        {
            get { return m_strEEPPass; }
            set { m_strEEPPass = value; }
        }
        public string DPBAuthor
        {
            get { return m_strDPBAuthor; }
            set { m_strDPBAuthor = value; }
        }
        public string DPBFormat
        {
            get { return m_strDPBFormat; }
            set { m_strDPBFormat = value; }
        }
        public string DPBOsBitness
        {
            get { return m_strDPBOsBitness; }
            set { m_strDPBOsBitness = value; }
        }
        public string DPBOutputDirectory
        {
            get { return m_strDPBOutputDirectory; }
            set { m_strDPBOutputDirectory = value; }
        }
        public string UnpackDirectory
        {
            get { return m_strUnpackDirectory; }
            set { m_strUnpackDirectory = value; }
        }
        public int UnpackStructureOption
        {
            get { return m_iUnpackStructureOption; }
            set { m_iUnpackStructureOption = value; }
        }
        /// <summary>
        /// Read-only; ReadConfiguration and UpdateConfiguration are the only places that change the
        /// backing field.
        /// </summary>
        public DateTime LastConfigurationDate
        {
            get { return m_dtLastConfigurationDate; }
        }
        /// <summary>
        /// OpenThisConfiguration sets this to true when the file is missing, so a later save is
        /// needed to create it.
        /// </summary>
        public bool Dirty
        {
            get { return m_bDirtyConfiguration; }
            set { m_bDirtyConfiguration = value; }
        }
        public bool Loaded
        {
            get { return m_bConfigurationLoaded; }
            set { m_bConfigurationLoaded = value; }
        }
        /// <summary>
        /// The private constants below are the literal header texts. They are also the entries
        /// written into SelectedColumns, so a column is matched by its text: changing a constant
        /// means a stored list with the old text no longer matches it.
        /// </summary>
        public string constName
        {
            get { return cconstName; }
        }
        private const string cconstName = "Name";
        public string constVersion
        {
            get { return cconstVersion; }
        }
        private const string cconstVersion = "Version";
        public string constPriority
        {
            get { return cconstPriority; }
        }
        private const string cconstPriority = "Priority";
        public string constCategory
        {
            get { return cconstCategory; }
        }
        private const string cconstCategory = "Category";
        public string constSize
        {
            get { return cconstSize; }
        }
        /// <summary>
        /// The unit is part of the header text, and GetColumnIndex finds this exact text to
        /// right-align the column.
        /// </summary>
        private const string cconstSize = "Size (KB)";
        public string constSupportedLanguages
        {
            get { return cconstSupportedLanguages; }
        }
        private const string cconstSupportedLanguages = "Supported Languages";
        public string constSupportedOS
        {
            get { return cconstSupportedOS; }
        }
        private const string cconstSupportedOS = "Supported OS";
        public string constSupportedModels
        {
            get { return cconstSupportedModels; }
        }
        /// <summary>
        /// The header text differs from the accessor's name; saved column lists hold this text.
        /// </summary>
        private const string cconstSupportedModels = "Selected Supported Models";
        public string constDateReleased
        {
            get { return cconstDateReleased; }
        }
        private const string cconstDateReleased = "Date Released";
        public string constInstallable
        {
            get { return cconstInstallable; }
        }
        private const string cconstInstallable = "Auto Installable";
        public string constSSMCompliant
        {
            get { return cconstSSMCompliant; }
        }
        private const string cconstSSMCompliant = "SSM-Compliant";
        private const string cconstDPBCompliant = "DPB-Compliant";
        public string constStatus
        {
            get { return cconstStatus; }
        }
        private const string cconstStatus = "Status";
        public string constQuaraTixNumber
        {
            get { return cconstQuaraTixNumber; }
        }
        private const string cconstQuaraTixNumber = "QuaraTix #";
        public string constSilentInstall
        {
            get { return cconstSilentInstall; }
        }
        private const string cconstSilentInstall = "SilentInstall";
        public string constSupersede
        {
            get { return cconstSupersede; }
        }
        private const string cconstSupersede = "Supersede";

        /// <summary>
        /// Fills every setting with a default first, so that a missing file or empty fields still
        /// leave usable values. It then keeps the UI controls and the log, and builds the fixed
        /// column lists. Nothing is read from disk here; OpenProductConfiguration must be called
        /// for that.
        /// </summary>
        public ConfigurationClass(TriStateTreeView treeView_QuaraTixs, ListView listView_RemoteQuaraTixs, ListView listView_LocalQuaraTixs, LogClass logClass)
        {
            m_strDownloadDirectory = @"C:\QuaraTixDownloadDirectory";
            m_strDownloadURL = "";
            m_strDownloadUser = "";
            m_strDownloadPass = "";
            m_iLogonType = 0;
            // Both saved directories start out equal to the download directory, as does the unpack
            // directory below.
            m_strSavedDownloadDirectory = m_strDownloadDirectory;
            m_strSavedUnpackDirectory = m_strDownloadDirectory;
            m_iStructureOption = 0;
            m_iServerOption = 0;
            m_strUnpackDirectory =   m_strDownloadDirectory;
            m_strDPBName = "";
            m_strDPBAuthor = "";
            m_strDPBFormat = "cab";
            m_strDPBOsBitness = "wt32";
            m_strDPBOutputDirectory = "C:\\Temp";
            // The unpack option default comes from an enum in formMain. ReadConfiguration applies
            // the same value again when the file holds none.
            m_iUnpackStructureOption = (int)formMain.enumDestinationStructureOption.UnpackQuaraTixIntoDownloadSubdirectory;

            m_decMaxDownloadNum = 1;

            // The language filter starts with one default entry. ReadConfiguration clears it and
            // adds the same entry back when the stored value is empty.
            m_listLanguageFilter.Add("English - International");

            this.treeView_QuaraTixs = treeView_QuaraTixs;
            this.listView_RemoteQuaraTixs = listView_RemoteQuaraTixs;
            this.listView_LocalQuaraTixs = listView_LocalQuaraTixs;

            m_logClass = logClass;

            // Both calls return separate new lists, so editing one does not change the other.
            m_listSMBRemoteColumnNames = BuildSMBColumnList(true);
            m_listSMBLocalColumnNames = BuildSMBColumnList(false);
            m_listUpdateColumnNames = BuildUpdateColumnList();
        }

        /// <summary>
        /// Does nothing for a null or empty name, so the file name and the DataSet contents both
        /// stay as they were. Otherwise it records the name, loads the file into the DataSet and
        /// fields, then writes every setting to the log. Exceptions are logged and not rethrown, so
        /// a caller cannot tell a failed open from a successful one.
        /// </summary>
        public void OpenProductConfiguration(string strProductConfigurationFilename)
        {
            string strRoutine = "OpenProductConfiguration()";

            m_logClass.LogRoutineIn(strRoutine);

            try
            {
                if (!String.IsNullOrEmpty(strProductConfigurationFilename))
                {
                    m_strProductConfigurationFilename = strProductConfigurationFilename;

                    // Must run before LogConfiguration, which reads the Settings and
                    // SelectedProducts tables this call fills.
                    OpenThisConfiguration(m_strProductConfigurationFilename);

                    LogConfiguration(m_strProductConfigurationFilename);
                }
            }
            catch(Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, e.Message));
            }
            
            m_logClass.LogRoutineOut(strRoutine);
        }

        /// <summary>
        /// Makes sure the schema exists, empties all rows, then loads the file if it exists. A
        /// missing file leaves the fields at their previous values with Dirty set to true. If
        /// ReadXml or a step before it throws, Loaded and Dirty are left unchanged and only the log
        /// records it.
        /// </summary>
        private void OpenThisConfiguration(string strConfigurationFilename)
        {
            string strRoutine = "OpenThisConfiguration()";

            m_logClass.LogRoutineIn(strRoutine);

            try
            {
                // On the first open the DataSet and its two tables are built before anything is
                // read into them.
                if (m_dsConfiguration == null)
                {
                    CreateConfiguration(strConfigurationFilename);
                }

                // Clearing first stops rows from an earlier file from mixing with the new one;
                // ReadXml appends rows rather than replacing them.
                m_dsConfiguration.Clear();

                if (File.Exists(strConfigurationFilename))
                {
                    // Files are written with XmlWriteMode.WriteSchema, so they carry an inline
                    // schema that ReadXml can use along with the schema built in
                    // CreateConfiguration.
                    m_dsConfiguration.ReadXml(strConfigurationFilename);

                    // The typed fields are filled from the rows only after the XML load, because
                    // ReadConfiguration reads Settings row 0.
                    ReadConfiguration(strConfigurationFilename);

                    Dirty = false;
                }
                else
                {
                    // A missing file counts as unsaved, so the caller is prompted to write one.
                    Dirty = true;
                }

                // If we found the configuration file, or if we couldn't, the configuration file is never
                // considered to be loaded more than once for each activation of the program
                Loaded = true;
            }
            catch (Exception e)
			{
				m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, e.Message));
			}

			m_logClass.LogRoutineOut(strRoutine);
        }

        /// <summary>
        /// Builds the DataSet schema: a one-row "Settings" table with one column per setting, and a
        /// "SelectedProducts" table with one "Path" column per checked product. Column names here
        /// must match the names used in ReadConfiguration, WriteThisConfiguration and
        /// LogConfiguration, because all of them index columns by string. Calling it a second time
        /// adds tables named "Settings" again to the same DataSet, which throws; the callers avoid
        /// this by calling it only while the DataSet is null.
        /// </summary>
        private void CreateConfiguration(string strConfigurationFilename)
        {
            string strRoutine = "CreateConfiguration()";

            m_logClass.LogRoutineIn(strRoutine);

            try
            {
                if (m_dsConfiguration == null)
                {
                    m_dsConfiguration = new DataSet();
                }

                // Clears rows only. Existing tables and columns are kept.
                m_dsConfiguration.Clear();

                DataTable dtSettings = new DataTable("Settings");

                DataColumn dcDownloadDirectory = new DataColumn("DownloadDirectory", System.Type.GetType("System.String"));
                dtSettings.Columns.Add(dcDownloadDirectory);
                
                DataColumn dcDownloadURL = new DataColumn("DownloadURL", System.Type.GetType("System.String"));
                dtSettings.Columns.Add(dcDownloadURL);

                DataColumn dcDownloadUser = new DataColumn("DownloadUser", System.Type.GetType("System.String"));
                dtSettings.Columns.Add(dcDownloadUser);

                DataColumn dcDownloadPass = new DataColumn("DownloadPass", System.Type.GetType("System.String"));
                dtSettings.Columns.Add(dcDownloadPass);

               DataColumn dcEEPPass = new DataColumn("EEPPass", System.Type.GetType("System.String"));
               dtSettings.Columns.Add(dcEEPPass);

               DataColumn dcEEPName = new DataColumn("EEPName", System.Type.GetType("System.String"));
               dtSettings.Columns.Add(dcEEPName);

                DataColumn dcLogonType = new DataColumn("LogonType", System.Type.GetType("System.Int32"));
                dtSettings.Columns.Add(dcLogonType);

                DataColumn dcStructureOption = new DataColumn("StructureOption", System.Type.GetType("System.Int32"));
                dtSettings.Columns.Add(dcStructureOption);

                DataColumn dcServerOption = new DataColumn("ServerOption", System.Type.GetType("System.Int32"));
                dtSettings.Columns.Add(dcServerOption);
                
                DataColumn dcUnpackDirectory = new DataColumn("UnpackDirectory", System.Type.GetType("System.String"));
                dtSettings.Columns.Add(dcUnpackDirectory);

                DataColumn dcUnpackStructureOption = new DataColumn("UnpackStructureOption", System.Type.GetType("System.Int32"));
                dtSettings.Columns.Add(dcUnpackStructureOption);


                // Typed as DateTime, so WriteThisConfiguration and LogConfiguration can pass the
                // stored value straight to Convert.ToDateTime.
                DataColumn dcLastConfigurationDate = new DataColumn("LastConfigurationDate", System.Type.GetType("System.DateTime"));
                dtSettings.Columns.Add(dcLastConfigurationDate);

                DataColumn dcOSFilter = new DataColumn("OSFilter", System.Type.GetType("System.String"));
                dtSettings.Columns.Add(dcOSFilter);

                DataColumn dcLanguageFilter = new DataColumn("LanguageFilter", System.Type.GetType("System.String"));
                dtSettings.Columns.Add(dcLanguageFilter);

                DataColumn dcCategoryFilter = new DataColumn("CategoryFilter", System.Type.GetType("System.String"));
                dtSettings.Columns.Add(dcCategoryFilter);

                DataColumn dcSelectedColumns = new DataColumn("SelectedColumns", System.Type.GetType("System.String"));
                dtSettings.Columns.Add(dcSelectedColumns);

                // Stored as a string even though the field is decimal; ReadConfiguration converts
                // it back with Convert.ToDecimal.
                DataColumn dcMaxDownloadNum = new DataColumn("MaxDownloadNum", System.Type.GetType("System.String"));
                dtSettings.Columns.Add(dcMaxDownloadNum);

                DataColumn dcDPBName = new DataColumn("DPBName", System.Type.GetType("System.String"));
                dtSettings.Columns.Add(dcDPBName);

                DataColumn dcDPBAuthor = new DataColumn("DPBAuthor", System.Type.GetType("System.String"));
                dtSettings.Columns.Add(dcDPBAuthor);

                DataColumn dcDPBFormat = new DataColumn("DPBFormat", System.Type.GetType("System.String"));
                dtSettings.Columns.Add(dcDPBFormat);

                DataColumn dcDPBOsBitness = new DataColumn("DPBOsBitness", System.Type.GetType("System.String"));
                dtSettings.Columns.Add(dcDPBOsBitness);

                DataColumn dcDPBOutputDirectory = new DataColumn("DPBOutputDirectory", System.Type.GetType("System.String"));
                dtSettings.Columns.Add(dcDPBOutputDirectory);

                m_dsConfiguration.Tables.Add(dtSettings);

                // One row per checked leaf node, holding the node's full tree path. The rows are
                // filled by SaveAllSelectedProducts and AddSelectedProduct, and read by
                // GetSelectedProduct and LogConfiguration.
                DataTable dtSelectedProducts = new DataTable("SelectedProducts");

                DataColumn dcPath = new DataColumn("Path", System.Type.GetType("System.String"));
                dtSelectedProducts.Columns.Add(dcPath);

                m_dsConfiguration.Tables.Add(dtSelectedProducts);
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, e.Message));
            }

            m_logClass.LogRoutineOut(strRoutine);
        }

        /// <summary>
        /// Turns a password into a Base64 string for the XML file. The text is encoded as UTF-16
        /// (Encoding.Unicode), encrypted with AES, and the cipher bytes are Base64-encoded. The key
        /// and IV come from a PBKDF2 derivation of a fixed passphrase and salt, so every call
        /// derives the same key and IV and Decrypt can reverse it. With the default CBC mode and
        /// PKCS7 padding, a 5-character password gives 10 bytes, padded to 16, which is 24 Base64
        /// characters. An 8-character password gives 16 bytes, padded to 32, which is 44
        /// characters.
        /// </summary>
        private string Encrypt(string clearText)
        {
            string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";

            // A null argument throws here; WriteThisConfiguration passes the EEP password through
            // "?? ''" to avoid that.
            byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);

            using (Aes encryptor = Aes.Create())
            {
                // Rfc2898DeriveBytes is PBKDF2. With this constructor it uses HMAC-SHA1 and its
                // default iteration count.
                Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(EncryptionKey, 
                    new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });

                // The first 32 derived bytes become the key, which selects AES-256.
                encryptor.Key = pdb.GetBytes(32);

                // The next 16 bytes of the same derivation stream become the IV. Decrypt must take
                // the key and then the IV in the same order to get the same pair.
                encryptor.IV = pdb.GetBytes(16);

                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(clearBytes, 0, clearBytes.Length);

                        // Closing the CryptoStream flushes the final padded block into the
                        // MemoryStream. Without it, ms.ToArray would miss the last block.
                        cs.Close();
                    }

                    // MemoryStream.ToArray still works after the stream is closed, so the cipher
                    // bytes can be read here.
                    clearText = Convert.ToBase64String(ms.ToArray());
                }
            }

            return clearText;
        }

        /// <summary>
        /// Exact reverse of Encrypt: Base64-decode, derive the same key and IV, decrypt, and read
        /// the bytes back as UTF-16. Text that is not valid Base64 makes FromBase64String throw.
        /// Wrong cipher data makes the padding check in Close throw. Callers have to handle both.
        /// </summary>
        private string Decrypt(string cipherText)
        {
            string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";

            byte[] cipherBytes = Convert.FromBase64String(cipherText);

            using (Aes encryptor = Aes.Create())
            {
                Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(EncryptionKey, 
                    new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });

                encryptor.Key = pdb.GetBytes(32);

                encryptor.IV = pdb.GetBytes(16);

                using (MemoryStream ms = new MemoryStream())
                {
                    // A decryptor in write mode: cipher bytes go in and the plain bytes collect in
                    // ms.
                    using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(cipherBytes, 0, cipherBytes.Length);

                        cs.Close();
                    }

                    // Must use the same UTF-16 encoding as Encrypt. Any other encoding would turn
                    // the bytes into different text.
                    cipherText = Encoding.Unicode.GetString(ms.ToArray());
                }
            }

            return cipherText;
        }

        /// <summary>
        /// Copies the Settings row into the typed fields and rebuilds the filter and column lists.
        /// It assumes exactly one row has been loaded. If row 0 is missing, the first lookup throws
        /// and the outer catch logs it, so the four lists stay empty and the fields keep their
        /// previous values. Each setting follows the same pattern. A DataRow returns DBNull rather
        /// than null for a missing value, and DBNull.ToString() is empty, so the empty-string test
        /// is the check that catches a missing value. Some fields then fall back to a default;
        /// others keep what they had.
        /// </summary>
        private void ReadConfiguration(string strConfigurationFilename)
        {
            string strRoutine = "ReadConfiguration()";

            m_logClass.LogRoutineIn(strRoutine);

            try
            {
                // The lists are emptied before parsing, so entries append to nothing and are not
                // duplicated across repeated opens.
                m_listOSFilter.Clear();
                m_listLanguageFilter.Clear();
                m_listCategoryFilter.Clear();
                m_listSelectedColumnNames.Clear();

                // An empty value keeps the current directory, which is the constructor default on
                // first open. A non-empty value also updates the saved copy.
                object object_DownloadDirectory = m_dsConfiguration.Tables["Settings"].Rows[0]["DownloadDirectory"];
                if (object_DownloadDirectory != null)
                {
                    if (object_DownloadDirectory.ToString() != "")
                    {
                        m_strDownloadDirectory = object_DownloadDirectory.ToString();
                        m_strSavedDownloadDirectory = object_DownloadDirectory.ToString();
                    }
                }

                object object_DownloadURL = m_dsConfiguration.Tables["Settings"].Rows[0]["DownloadURL"];
                if (object_DownloadURL != null)
                {
                    if (object_DownloadURL.ToString() != "")
                    {
                        m_strDownloadURL = object_DownloadURL.ToString();
                    }
                }

                object object_DownloadUser = m_dsConfiguration.Tables["Settings"].Rows[0]["DownloadUser"];
                if (object_DownloadUser != null)
                {
                    if (object_DownloadUser.ToString() != "")
                    {
                        m_strDownloadUser = object_DownloadUser.ToString();
                    }
                }

                // The password is stored encrypted. If decryption fails in any way it becomes
                // empty rather than stopping the rest of the read.
                object object_DownloadPass = m_dsConfiguration.Tables["Settings"].Rows[0]["DownloadPass"];
                if (object_DownloadPass != null)
                {
                    if (object_DownloadPass.ToString() != "")
                    {
                        try
                        {
                            m_strDownloadPass = Decrypt(object_DownloadPass.ToString());
                        }
                        catch
                        {
                            m_strDownloadPass = "";
                        }
                    }
                }

                // Non-numeric text makes Convert.ToInt32 throw. The outer catch then skips every
                // remaining setting, and only the log records it.
                object object_LogonType = m_dsConfiguration.Tables["Settings"].Rows[0]["LogonType"];
                if (object_LogonType != null)
                {
                    if (object_LogonType.ToString() != "")
                    {
                        m_iLogonType = Convert.ToInt32(object_LogonType.ToString());
                    }
                    else
                    {
                        m_iLogonType = 0;
                    }
                }

 
                object object_StructureOption = m_dsConfiguration.Tables["Settings"].Rows[0]["StructureOption"];
                if (object_StructureOption != null)
                {
                    if (object_StructureOption.ToString() != "")
                    {
                        m_iStructureOption = Convert.ToInt32(object_StructureOption.ToString());
                    }
                    else
                    {
                        m_iStructureOption = 0;
                    }
                }

                object object_ServerOption = m_dsConfiguration.Tables["Settings"].Rows[0]["ServerOption"];
                if (object_ServerOption != null)
                {
                    if (object_ServerOption.ToString() != "")
                    {
                        m_iServerOption = Convert.ToInt32(object_ServerOption.ToString());
                    }
                    else
                    {
                        m_iServerOption = 0;
                    }
                }

                // The unpack settings are reset before reading so that a file without them does
                // not keep the previous file's values. The unpack directory then follows the
                // download directory just read: with DownloadDirectory "D:\Dl" and no
                // UnpackDirectory in the file, the result is "D:\Dl".
                m_strUnpackDirectory = m_strDownloadDirectory;
                m_iUnpackStructureOption = (int)formMain.enumDestinationStructureOption.UnpackQuaraTixIntoDownloadSubdirectory;

                object object_UnpackDirectory = m_dsConfiguration.Tables["Settings"].Rows[0]["UnpackDirectory"];
                if (object_UnpackDirectory != null)
                {
                    if (object_UnpackDirectory.ToString() != "")
                    {
                        m_strUnpackDirectory = object_UnpackDirectory.ToString();
                        m_strSavedUnpackDirectory = object_UnpackDirectory.ToString();
                    }
                }

                object object_UnpackStructureOption = m_dsConfiguration.Tables["Settings"].Rows[0]["UnpackStructureOption"];
                if (object_UnpackStructureOption != null)
                {
                    if (object_UnpackStructureOption.ToString() != "")
                    {
                        m_iUnpackStructureOption = Convert.ToInt32(object_UnpackStructureOption.ToString());
                    }
                    else
                    {
                        m_iUnpackStructureOption = (int)formMain.enumDestinationStructureOption.UnpackQuaraTixIntoDownloadSubdirectory;
                    }
                }

                // An empty stored date leaves the field unchanged, so on first open it is still
                // DateTime.MinValue, which the next check replaces.
                object object_LastConfigurationDate = m_dsConfiguration.Tables["Settings"].Rows[0]["LastConfigurationDate"];
                if (object_LastConfigurationDate != null)
                {
                    if (object_LastConfigurationDate.ToString() != "")
                    {
                        m_dtLastConfigurationDate = Convert.ToDateTime(object_LastConfigurationDate);
                    }
                }
                // Uses 1 Jan 2000 as a floor date, the same value WriteThisConfiguration and
                // LogConfiguration use when there is no Settings row.
                if (m_dtLastConfigurationDate == DateTime.MinValue)
                {
                    m_dtLastConfigurationDate = new DateTime(2000, 1, 1);
                }

                // Stored as "a,b," with a trailing comma; splitting on ',' gives a final empty
                // piece, and the trim-and-skip step drops it.
                object object_OSFilter = m_dsConfiguration.Tables["Settings"].Rows[0]["OSFilter"];
                if (object_OSFilter != null)
                {
                    if (object_OSFilter.ToString() != "")
                    {
                        string strOSFilter = object_OSFilter.ToString();

                        string[] astrOSFilter = strOSFilter.Split(',');

                        foreach (string osFilter in astrOSFilter)
                        {
                            string strOS = osFilter.Trim();
                            if (!String.IsNullOrEmpty(strOS))
                            {
                                m_listOSFilter.Add(strOS);
                            }
                        }
                    }
                }

                // An empty stored language filter brings back the single default language, so the
                // list is never left empty by this step. A non-empty value replaces it fully.
                object object_LanguageFilter = m_dsConfiguration.Tables["Settings"].Rows[0]["LanguageFilter"];
                if (object_LanguageFilter != null)
                {
                    if (object_LanguageFilter.ToString() != "")
                    {
                        string strLanguageFilter = object_LanguageFilter.ToString();

                        string[] astrLanguageFilter = strLanguageFilter.Split(',');

                        foreach (string languageFilter in astrLanguageFilter)
                        {
                            string strLanguage = languageFilter.Trim();
                            if (strLanguage != "")
                            {
                                m_listLanguageFilter.Add(strLanguage);
                            }
                        }
                    }
                    else
                    {
                        m_listLanguageFilter.Add("English - International");
                    }
                }

                // Categories are split on '#', not ',', so a category name may contain a comma but
                // not a '#'. An empty value leaves the list empty.
                object object_CategoryFilter = m_dsConfiguration.Tables["Settings"].Rows[0]["CategoryFilter"];
                if (object_CategoryFilter != null)
                {
                    if (object_CategoryFilter.ToString() != "")
                    {
                        string strCategoryFilter = object_CategoryFilter.ToString();

                        string[] astrCategoryFilter = strCategoryFilter.Split('#');

                        foreach (string categoryFilter in astrCategoryFilter)
                        {
                            string strCategory = categoryFilter.Trim();
                            if (strCategory != "")
                            {
                                m_listCategoryFilter.Add(strCategory);
                            }
                        }
                    }
                }

                // Starts from the stored list, or from the default eleven columns when it is
                // empty. Six columns are then forced in by appending any that are missing, so the
                // loaded list always contains QuaraTix #, Name, Priority, Selected Supported
                // Models, SSM-Compliant and Supersede.
                object object_SelectedColumns = m_dsConfiguration.Tables["Settings"].Rows[0]["SelectedColumns"];
                string strSelectedColumns;
                if (object_SelectedColumns != null)
                {
                    if (object_SelectedColumns.ToString() != "")
                    {
                        strSelectedColumns = object_SelectedColumns.ToString();
                    }
                    else
                    {
                        // The same eleven names, in the same order, as BuildDefaultColumnList.
                        strSelectedColumns = String.Format("{0:s},{1:s},{2:s},{3:s},{4:s},{5:s},{6:s},{7:s},{8:s},{9:s},{10:s}", constName, constVersion, constPriority, constCategory, constSize, constDateReleased, constSupportedModels, constSSMCompliant, constQuaraTixNumber, constSilentInstall, constSupersede);
                    }

			        // IndexOf is a substring test on the joined string, not a whole-entry match.
			        // For a stored "Name,Version," the first test appends ",QuaraTix #", and Name
			        // is already found. The later tests append Priority, Selected Supported
			        // Models, SSM-Compliant and Supersede, which gives eight entries after
			        // splitting.
			        if (strSelectedColumns.IndexOf(constQuaraTixNumber) < 0)
			        {
				        strSelectedColumns += String.Format(",{0:s}", constQuaraTixNumber);
			        }

			        if (strSelectedColumns.IndexOf(constName) < 0)
			        {
				        strSelectedColumns += String.Format(",{0:s}", constName);
			        }

			        if (strSelectedColumns.IndexOf(constPriority) < 0)
			        {
				        strSelectedColumns += String.Format(",{0:s}", constPriority);
			        }

			        if (strSelectedColumns.IndexOf(constSupportedModels) < 0)
			        {
				        strSelectedColumns += String.Format(",{0:s}", constSupportedModels);
			        }

			        if (strSelectedColumns.IndexOf(constSSMCompliant) < 0)
			        {
				        strSelectedColumns += String.Format(",{0:s}", constSSMCompliant);
			        }

			        if (strSelectedColumns.IndexOf(constSupersede) < 0)
			        {
				        strSelectedColumns += String.Format(",{0:s}", constSupersede);
			        }

                    // Splitting the built string yields empty pieces from the trailing and doubled
                    // commas, for example "Version,,QuaraTix #"; the trim-and-skip step below
                    // drops them.
                    string[] astrSelectedColumns = strSelectedColumns.Split(',');

                    foreach (string selectedColumn in astrSelectedColumns)
                    {
                        string strColumn = selectedColumn.Trim();
                        if (!String.IsNullOrEmpty(strColumn))
                        {
                            m_listSelectedColumnNames.Add(strColumn);
                        }
                    }
                }


                // Convert.ToDecimal parses with the current culture, the same culture
                // Convert.ToString used when the value was written.
                object object_MaxDownloadNum = m_dsConfiguration.Tables["Settings"].Rows[0]["MaxDownloadNum"];
                if (object_MaxDownloadNum != null)
                {
                    if (object_MaxDownloadNum.ToString() != "")
                    {
                        m_decMaxDownloadNum = Convert.ToDecimal(object_MaxDownloadNum.ToString());
                    }
                    else
                    {
                        m_decMaxDownloadNum = 1;
                    }
                }

                // From here on, an empty stored value puts each DPB and EEP field back to the same
                // default the constructor uses.
                object object_DPBName = m_dsConfiguration.Tables["Settings"].Rows[0]["DPBName"];
                if (object_DPBName != null)
                {
                    if (object_DPBName.ToString() != "")
                    {
                        m_strDPBName = object_DPBName.ToString();
                    }
                    else
                    {
                        m_strDPBName = "";
                    }
                }

                object object_DPBAuthor = m_dsConfiguration.Tables["Settings"].Rows[0]["DPBAuthor"];
                if (object_DPBAuthor != null)
                {
                    if (object_DPBAuthor.ToString() != "")
                    {
                        m_strDPBAuthor = object_DPBAuthor.ToString();
                    }
                    else
                    {
                        m_strDPBAuthor = "";
                    }
                }

                object object_DPBFormat = m_dsConfiguration.Tables["Settings"].Rows[0]["DPBFormat"];
                if (object_DPBFormat != null)
                {
                    if (object_DPBFormat.ToString() != "")
                    {
                        m_strDPBFormat = object_DPBFormat.ToString();
                    }
                    else
                    {
                        m_strDPBFormat = "cab";
                    }
                }

                object object_DPBOsBitness = m_dsConfiguration.Tables["Settings"].Rows[0]["DPBOsBitness"];
                if (object_DPBOsBitness != null)
                {
                    if (object_DPBOsBitness.ToString() != "")
                    {
                        m_strDPBOsBitness = object_DPBOsBitness.ToString();
                    }
                    else
                    {
                        m_strDPBOsBitness = "wt32";
                    }
                }

                object object_DPBOutputDirectory = m_dsConfiguration.Tables["Settings"].Rows[0]["DPBOutputDirectory"];
                if (object_DPBOutputDirectory != null)
                {
                    if (object_DPBOutputDirectory.ToString() != "")
                    {
                        m_strDPBOutputDirectory = object_DPBOutputDirectory.ToString();
                    }
                    else
                    {
                        m_strDPBOutputDirectory = "C:\\Temp";
                    }
                }

                object object_EEPName = m_dsConfiguration.Tables["Settings"].Rows[0]["EEPName"];
                if (object_EEPName != null)
                {
                    if (object_EEPName.ToString() != "")
                    {
                        m_strEEPName = object_EEPName.ToString();
                    }
                    else
                    {
                        m_strEEPName = "";
                    }
                }

                // Unlike the download password, this decryption has no local catch. A failure goes
                // to the outer catch, and because this is the last setting read, only the EEP
                // password is left unchanged.
                object object_EEPPass = m_dsConfiguration.Tables["Settings"].Rows[0]["EEPPass"];
                if (object_EEPPass != null)
                {
                    if (object_EEPPass.ToString() != "")
                    {
                        m_strEEPPass = Decrypt(object_EEPPass.ToString());
                    }
                    else
                    {
                        m_strEEPPass = "";
                    }
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, e.Message));
            }

            m_logClass.LogRoutineOut(strRoutine);
        }

        /// <summary>
        /// Does nothing for a null or empty name. Otherwise it records the name as the current
        /// product file, then writes the whole configuration there. SaveThisConfiguration rethrows
        /// on failure, so Dirty is cleared only after the write finishes, and the failure is logged
        /// here as well.
        /// </summary>
        public void SaveProductConfiguration(string strProductConfigurationFilename)
        {
            string strRoutine = "SaveProductConfiguration()";

            m_logClass.LogRoutineIn(strRoutine);

            try
            {
                if (!String.IsNullOrEmpty(strProductConfigurationFilename))
                {
                    m_strProductConfigurationFilename = strProductConfigurationFilename;

                    SaveThisConfiguration(m_strProductConfigurationFilename);

                    Dirty = false;
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, e.Message));
            }

            m_logClass.LogRoutineOut(strRoutine);
        }

        /// <summary>
        /// Writes to whatever DefaultFilename holds. Unlike the product save, it leaves Dirty
        /// unchanged, and a failure is only logged.
        /// </summary>
        public void SaveDefaultConfiguration()
        {
            string strRoutine = "SaveDefaultConfiguration()";

            m_logClass.LogRoutineIn(strRoutine);

            try
            {
                SaveThisConfiguration(m_strDefaultConfigurationFilename);
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, e.Message));
            }
            
            m_logClass.LogRoutineOut(strRoutine);
        }

        /// <summary>
        /// The common save path. It builds the schema if nothing was opened yet, copies the fields
        /// and checked tree nodes into the DataSet, and writes the XML with an inline schema. It is
        /// the only routine here that rethrows after logging, so callers' own catch blocks see
        /// write failures.
        /// </summary>
        private void SaveThisConfiguration(string strConfigurationFilename)
        {
            string strRoutine = "SaveThisConfiguration()";

            m_logClass.LogRoutineIn(strRoutine);

            try
            {
                if (m_dsConfiguration == null)
                {
                    CreateConfiguration(strConfigurationFilename);
                }

                // WriteThisConfiguration catches its own exceptions. If it fails partway, the XML
                // below is still written from whatever the DataSet holds by then.
                WriteThisConfiguration(strConfigurationFilename);

                // WriteSchema embeds the table schema in the file, which OpenThisConfiguration's
                // ReadXml relies on.
                m_dsConfiguration.WriteXml(strConfigurationFilename, XmlWriteMode.WriteSchema);
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, e.Message));
                m_logClass.LogRoutineOut(strRoutine);
                // The routine-out log entry is written before rethrowing, so the routine-in and
                // routine-out entries stay paired in the log.
                throw;
            }

            m_logClass.LogRoutineOut(strRoutine);
        }

        /// <summary>
        /// Rebuilds the DataSet from the typed fields: it clears every table, adds one new Settings
        /// row, and then refills SelectedProducts from the tree. LastConfigurationDate is carried
        /// over from the old row and not advanced, so saving never changes it; only
        /// UpdateConfiguration does. Passwords are encrypted on the way in, and the lists are
        /// joined with a separator after every entry.
        /// </summary>
        private void WriteThisConfiguration(string strConfigurationFilename)
        {
            string strRoutine = "WriteThisConfiguration()";

            m_logClass.LogRoutineIn(strRoutine);

            try
            {
                // The old date must be read before the Clear below removes the row. A DataSet with
                // no Settings row falls back to 1 Jan 2000.
                DateTime dtLastDate;

                // Get previously saved value for LastConfigurationDate
                if (m_dsConfiguration.Tables["Settings"].Rows.Count == 1)
                {
                    dtLastDate = Convert.ToDateTime(m_dsConfiguration.Tables["Settings"].Rows[0]["LastConfigurationDate"]);
                }
                else
                {
                    dtLastDate = new DateTime(2000, 1, 1);
                }

                // Clears every table, SelectedProducts included, so the saved selection comes only
                // from the tree's current checks.
                m_dsConfiguration.Clear();

                DataRow drSettings = m_dsConfiguration.Tables["Settings"].NewRow();

                drSettings["DownloadDirectory"] = m_strDownloadDirectory;
                drSettings["DownloadURL"] = m_strDownloadURL;
                drSettings["DownloadUser"] = m_strDownloadUser;
                // A null download password makes Encrypt throw, which stops this method before the
                // row is added.
                drSettings["DownloadPass"] = Encrypt(m_strDownloadPass);
                drSettings["EEPName"] = m_strEEPName;
                drSettings["EEPPass"] = Encrypt(m_strEEPPass ?? "");
                drSettings["LogonType"] = m_iLogonType;
                drSettings["StructureOption"] = m_iStructureOption;
                drSettings["ServerOption"] = m_iServerOption;
                drSettings["UnpackDirectory"] = m_strUnpackDirectory;

                // The DPB fields are set inside their own try, so an error here does not stop the
                // remaining settings from being written.
                try
                {
                    drSettings["DPBName"] = m_strDPBName;
                    drSettings["DPBAuthor"] = m_strDPBAuthor;
                    drSettings["DPBFormat"] = m_strDPBFormat;
                    drSettings["DPBOsBitness"] = m_strDPBOsBitness;
                    drSettings["DPBOutputDirectory"] = m_strDPBOutputDirectory;
                }

                catch (Exception)
                {
                    DataColumn dcDPBName = new DataColumn("DPBName", System.Type.GetType("System.String"));
                    m_dsConfiguration.Tables["Settings"].Rows.Add(dcDPBName);

                    DataColumn dcDPBAuthor = new DataColumn("DPBAuthor", System.Type.GetType("System.String"));
                    m_dsConfiguration.Tables["Settings"].Rows.Add(dcDPBAuthor);

                    DataColumn dcDPBFormat = new DataColumn("DPBFormat", System.Type.GetType("System.String"));
                    m_dsConfiguration.Tables["Settings"].Rows.Add(dcDPBFormat);

                    DataColumn dcDPBOsBitness = new DataColumn("DPBOsBitness", System.Type.GetType("System.String"));
                    m_dsConfiguration.Tables["Settings"].Rows.Add(dcDPBOsBitness);

                    DataColumn dcDPBOutputDirectory = new DataColumn("DPBOutputDirectory", System.Type.GetType("System.String"));
                    m_dsConfiguration.Tables["Settings"].Rows.Add(dcDPBOutputDirectory);
                }

                drSettings["UnpackStructureOption"] = m_iUnpackStructureOption;
                drSettings["LastConfigurationDate"] = dtLastDate;

                // Each entry gets a trailing separator, so ["A", "B"] is stored as "A,B,". The
                // readers drop the empty last piece.
                string strOSFilter = "";
                foreach (string osFilter in m_listOSFilter)
                {
                    strOSFilter += osFilter + ",";
                }
                drSettings["OSFilter"] = strOSFilter;

                string strLanguageFilter = "";
                foreach (string languageFilter in m_listLanguageFilter)
                {
                    strLanguageFilter += languageFilter + ",";
                }
                drSettings["LanguageFilter"] = strLanguageFilter;

                // '#' is the category separator here and in ReadConfiguration and
                // TransferFromConfigurationForm; all three must agree.
                string strCategoryFilter = "";
                foreach (string categoryFilter in m_listCategoryFilter)
                {
                    strCategoryFilter += categoryFilter + "#";
                }
                drSettings["CategoryFilter"] = strCategoryFilter;

                string strSelectedColumns = "";
                foreach (string selectedName in m_listSelectedColumnNames)
                {
                    strSelectedColumns += selectedName + ",";
                }
                drSettings["SelectedColumns"] = strSelectedColumns;

                // The row is added before MaxDownloadNum is set; that still works because
                // drSettings refers to the row now in the table.
                m_dsConfiguration.Tables["Settings"].Rows.Add(drSettings);

                drSettings["MaxDownloadNum"] = Convert.ToString(m_decMaxDownloadNum);

                // Refills SelectedProducts from the tree right after the Clear above removed the
                // old rows.
                SaveAllSelectedProducts();
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, e.Message));
            }

            m_logClass.LogRoutineOut(strRoutine);
        }

        /// <summary>
        /// Replaces the SelectedProducts rows with the paths of every checked leaf in the tree,
        /// walking each top-level node in turn. It does nothing until the DataSet exists. It is
        /// public, so a caller can refresh the selection without saving to disk.
        /// </summary>
        public void SaveAllSelectedProducts()
        {
            string strRoutine = "SaveAllSelectedProducts()";

            m_logClass.LogRoutineIn(strRoutine);

            try
            {
                if (m_dsConfiguration != null)
                {
                    m_dsConfiguration.Tables["SelectedProducts"].Clear();

                    // Save the first level branches into the configuration
                    foreach (TreeNode Node in treeView_QuaraTixs.Nodes)
                    {
                        // DoEvents lets the UI handle pending messages during a long walk of the
                        // tree.
                        Application.DoEvents();

                        SaveCheckedNodePaths(Node);
                    }
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, e.Message));
            }

            m_logClass.LogRoutineOut(strRoutine);
        }

        /// <summary>
        /// Depth-first walk that adds a row for a node only when it is fully checked and has no
        /// children. Partly checked or checked parent nodes are skipped, because their checked
        /// leaves get their own rows. An exception is logged and stops the walk of only this
        /// subtree.
        /// </summary>
        private void SaveCheckedNodePaths(TreeNode Node)
        {
            string strRoutine = "SaveCheckedNodePaths()";

            try
            {
                // If the node is checked and it's a leaf--add it's path
                if ((((TriStateTreeView)Node.TreeView).GetChecked(Node) == TriStateTreeView.CheckState.Checked) && (Node.Nodes.Count == 0))
                {
                    // Casts the node's owner to TriStateTreeView, so the node must belong to that
                    // control type; any other tree throws and is logged.
                    DataRow drSelectedProduct = m_dsConfiguration.Tables["SelectedProducts"].NewRow();

                    // FullPath joins the labels from the root down with the tree's PathSeparator,
                    // so it stays stable only while node labels and nesting stay the same.
                    drSelectedProduct["Path"] = Node.FullPath;

                    m_dsConfiguration.Tables["SelectedProducts"].Rows.Add(drSelectedProduct);
                }

                // Recurse through any other nodes
                foreach (TreeNode NodeRecurse in Node.Nodes)
                {
                    Application.DoEvents();

                    SaveCheckedNodePaths(NodeRecurse);
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, e.Message));
            }
        }

        /// <summary>
        /// Stamps LastConfigurationDate with the current time and writes the DataSet as it stands
        /// to the default file, and also to the product file when one is set. It does not copy the
        /// typed fields first, so only values already in the DataSet reach disk. If nothing was
        /// ever opened, it goes through the full save paths instead.
        /// </summary>
        public void UpdateConfiguration()
        {
            string strRoutine = "UpdateConfiguration()";

            m_logClass.LogRoutineIn(strRoutine);

            try
            {
                if (m_dsConfiguration != null)
                {
                    // Assumes the Settings row exists; with no row this throws and the outer catch
                    // logs it, and nothing is written.
                    DataRow drSettings = m_dsConfiguration.Tables["Settings"].Rows[0];

                    m_dtLastConfigurationDate = DateTime.Now;

                    drSettings["LastConfigurationDate"] = m_dtLastConfigurationDate;

                    m_dsConfiguration.WriteXml(m_strDefaultConfigurationFilename, XmlWriteMode.WriteSchema);

                    // Without a product file name only the default file is updated.
                    if (!String.IsNullOrEmpty(m_strProductConfigurationFilename))
                    {
                        m_dsConfiguration.WriteXml(m_strProductConfigurationFilename, XmlWriteMode.WriteSchema);
                    }
                }
                else
                {
                    // With no DataSet yet, both save paths build one from the fields. An empty
                    // product name makes the second call do nothing.
                    SaveDefaultConfiguration();

                    SaveProductConfiguration(m_strProductConfigurationFilename);
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, e.Message));
            }

            m_logClass.LogRoutineOut(strRoutine);
        }
        
        /// <summary>
        /// Copies the working settings into the configuration form, offers the column choices, and
        /// passes each list as a delimited string with trailing separators, in the same format the
        /// file uses. The five required columns match five of the six that ReadConfiguration forces
        /// into the column list.
        /// </summary>
        public void TransferToConfigurationForm(formConfiguration formConfiguration, string strSelectedNode)
        {
            string strRoutine = "TransferToConfigurationForm()";

            try
            {
                formConfiguration.DownloadDirectory = m_strDownloadDirectory;
                formConfiguration.DownloadURL = m_strDownloadURL;
                formConfiguration.DownloadUser = m_strDownloadUser;
                formConfiguration.DownloadPass = m_strDownloadPass;
                formConfiguration.LogonType = m_iLogonType;
                formConfiguration.MaxDownloadNum = m_decMaxDownloadNum;
                formConfiguration.StructureOption = m_iStructureOption;
                formConfiguration.ServerOption = m_iServerOption;
                formConfiguration.UnpackDirectory = m_strUnpackDirectory;
                formConfiguration.UnpackStructureOption = m_iUnpackStructureOption;

                // Status is not in constColumnNames, so only Auto Installable is actually filtered
                // out: 14 of the 15 names are offered.
                for (int i = 0; i < constColumnNames.Length; i++)
                {
                    Application.DoEvents();

                    if (constColumnNames[i] != constStatus && constColumnNames[i] != constInstallable)
                    {
                        formConfiguration.AddToAvailableColumnName(constColumnNames[i]);
                    }
                }

                formConfiguration.AddToRequiredColumnName(constQuaraTixNumber);
                formConfiguration.AddToRequiredColumnName(constName);
                formConfiguration.AddToRequiredColumnName(constPriority);
                formConfiguration.AddToRequiredColumnName(constSupportedModels);
                formConfiguration.AddToRequiredColumnName(constSSMCompliant);

                string strOpSystem = "";
                foreach (string osFilter in m_listOSFilter)
                {
                    Application.DoEvents();

                    strOpSystem = strOpSystem + osFilter + ",";
                }

                formConfiguration.OSFilter = strOpSystem;

                string strLanguage = "";
                foreach (string languageFilter in m_listLanguageFilter)
                {
                    Application.DoEvents();

                    strLanguage = strLanguage + languageFilter + ",";
                }

                formConfiguration.LanguageFilter = strLanguage;

                string strCategory = "";
                foreach (string categoryFilter in m_listCategoryFilter)
                {
                    Application.DoEvents();

                    strCategory = strCategory + categoryFilter + "#";
                }

                formConfiguration.CategoryFilter = strCategory;

                string strSelectedColumns = "";
                foreach (string selectedColumnName in m_listSelectedColumnNames)
                {
                    Application.DoEvents();

                    strSelectedColumns = strSelectedColumns + selectedColumnName + ",";
                }

                formConfiguration.SelectedColumns = strSelectedColumns;
            }
            catch(Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, e.Message));
            }
        }

        /// <summary>
        /// The reverse of TransferToConfigurationForm: takes the form's values back into the fields
        /// and re-splits the delimited strings. Unlike ReadConfiguration, entries are not trimmed,
        /// so " A" stays " A". The column headers of both list views are then rebuilt at once. DPB
        /// and EEP settings are not read from the form. Nothing is saved and Dirty is left
        /// unchanged.
        /// </summary>
        public void TransferFromConfigurationForm(formConfiguration formConfiguration)
        {
            string strRoutine = "TransferFromConfigurationForm()";

            try
            {
                m_strDownloadDirectory = formConfiguration.DownloadDirectory;
                m_strDownloadURL = formConfiguration.DownloadURL;
                m_strDownloadUser = formConfiguration.DownloadUser;
                m_strDownloadPass = formConfiguration.DownloadPass;
                m_iLogonType = formConfiguration.LogonType;
                m_decMaxDownloadNum = formConfiguration.MaxDownloadNum;
                m_iStructureOption = formConfiguration.StructureOption;
                m_iServerOption = formConfiguration.ServerOption;
                m_strUnpackDirectory = formConfiguration.UnpackDirectory;
                m_iUnpackStructureOption = formConfiguration.UnpackStructureOption;

                // A null OSFilter string from the form throws here. The lists that follow would
                // then stay as they were and the list views would not be rebuilt.
                m_listOSFilter.Clear();
                string[] strOSFilter = formConfiguration.OSFilter.Split(',');

                foreach (string osFilter in strOSFilter)
                {
                    Application.DoEvents();

                    // Drops the empty pieces from trailing or doubled separators, so "A,B," gives
                    // two entries.
                    if (!String.IsNullOrEmpty(osFilter))
                    {
                        m_listOSFilter.Add(osFilter);
                    }
                }
                
                m_listLanguageFilter.Clear();
                string[] strLanguageFilter = formConfiguration.LanguageFilter.Split(',');

                foreach (string languageFilter in strLanguageFilter)
                {
                    Application.DoEvents();

                    if (!String.IsNullOrEmpty(languageFilter))
                    {
                        m_listLanguageFilter.Add(languageFilter);
                    }
                }

                
                m_listCategoryFilter.Clear();
                string[] strCategoryFilter = formConfiguration.CategoryFilter.Split('#');

                foreach (string categoryFilter in strCategoryFilter)
                {
                    Application.DoEvents();

                    if (!String.IsNullOrEmpty(categoryFilter))
                    {
                        m_listCategoryFilter.Add(categoryFilter);
                    }
                }

                m_listSelectedColumnNames.Clear();
                string[] strSelectedColumnNames = formConfiguration.SelectedColumns.Split(',');

                foreach (string selectedColumnName in strSelectedColumnNames)
                {
                    Application.DoEvents();

                    if (!String.IsNullOrEmpty(selectedColumnName))
                    {
                        m_listSelectedColumnNames.Add(selectedColumnName);
                    }
                }

                // Both views get the same selected columns, in the same order as the list.
                CreateColumnsInListViews(listView_RemoteQuaraTixs, m_listSelectedColumnNames);
                CreateColumnsInListViews(listView_LocalQuaraTixs, m_listSelectedColumnNames);
            }
            catch(Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, e.Message));
            }
        }

       /// <summary>
       /// Writes the main settings and every SelectedProducts path to the log between BEGIN and END
       /// markers. The date comes from the stored row, not from the field. Passwords, DPB and EEP
       /// settings are not logged. It needs the DataSet to exist; otherwise the null access is
       /// caught and logged.
       /// </summary>
       public void LogConfiguration(string strConfigurationFilename)
        {
			string strRoutine = "LogConfiguration()";

			m_logClass.LogRoutineIn(strRoutine);
			
			try
			{
				m_logClass.LogStatus(String.Format("*** CONFIGURATION BEGIN ***"));

                DateTime dtLastDate;

               // Get previously saved value for LastConfigurationDate
                if (m_dsConfiguration.Tables["Settings"].Rows.Count == 1)
                {
                    dtLastDate = Convert.ToDateTime(m_dsConfiguration.Tables["Settings"].Rows[0]["LastConfigurationDate"]);
                }
                else
                {
                    dtLastDate = new DateTime(2000, 1, 1);
                }

				m_logClass.LogStatus(String.Format("Configuration filename: [{0:s}]", strConfigurationFilename));
		        m_logClass.LogStatus(String.Format("DownloadDirectory: [{0:s}]", m_strDownloadDirectory));
		        m_logClass.LogStatus(String.Format("StructureOption: [{0:d}]", m_iStructureOption));
		        m_logClass.LogStatus(String.Format("UnpackDirectory: [{0:s}]", m_strUnpackDirectory));
		        m_logClass.LogStatus(String.Format("UnpackStructureOption: [{0:d}]", m_iUnpackStructureOption));
		        m_logClass.LogStatus(String.Format("LastConfigurationDate: [{0:s}]", dtLastDate.ToString("yyyy/MM/dd hh:mm:ss")));

				string strOSFilter = "";
				foreach (string osFilter in m_listOSFilter)
				{
					strOSFilter += osFilter + ",";
				}
				m_logClass.LogStatus(String.Format("OSFilter: [{0:s}]", strOSFilter));

				string strLanguageFilter = "";
				foreach(string languageFilter in m_listLanguageFilter)
				{
					strLanguageFilter += languageFilter + ",";
				}
				m_logClass.LogStatus(String.Format("LanguageFilter: [{0:s}]", strLanguageFilter));

				string strCategoryFilter = "";
				foreach(string categoryFilter in m_listCategoryFilter)
				{
					strCategoryFilter += categoryFilter + "#";
				}
				m_logClass.LogStatus(String.Format("CategoryFilter: [{0:s}]", strCategoryFilter));

				string strSelectedColumns = "";
				foreach (string selectedColumnName in m_listSelectedColumnNames)
				{
					strSelectedColumns += selectedColumnName + ",";
				}
				m_logClass.LogStatus(String.Format("SelectedColumnsList: [{0:s}]", strSelectedColumns));

				// Lists the rows as they are now, so the output after an open shows the paths
				// loaded from the file.
				foreach (DataRow drSelectedProduct in m_dsConfiguration.Tables["SelectedProducts"].Rows)
				{
					Application.DoEvents();

					string strNodePath = drSelectedProduct["Path"].ToString();

					m_logClass.LogStatus(String.Format("SelectedProduct: [{0:s}]", strNodePath));
				}

		        m_logClass.LogStatus(String.Format("*** CONFIGURATION END ***"));
	        }
	        catch (Exception e)
	        {
				m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, e.Message));
	        }

			m_logClass.LogRoutineOut(strRoutine);
        }

        /// <summary>
        /// Starts the iteration over saved products and returns the first path, or an empty string
        /// when there are none.
        /// </summary>
        public String GetFirstSelectedProduct()
        { 
           string strRoutine = "GetFirstSelectedProduct()";
            string strSelectedProduct = "";

            m_logClass.LogRoutineIn(strRoutine);

           strSelectedProduct = "";

            try
            {
                strSelectedProduct = GetSelectedProduct(true);
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, e.Message));
            }

            m_logClass.LogRoutineOut(strRoutine);

            return strSelectedProduct;
         }

        /// <summary>
        /// Moves the shared cursor one row forward. Call GetFirstSelectedProduct first, or the
        /// cursor continues from wherever it was left.
        /// </summary>
        public String GetNextSelectedProduct()
        {
            string strRoutine = "GetNextSelectedProduct()";
            string strSelectedProduct = "";

            m_logClass.LogRoutineIn(strRoutine);

           strSelectedProduct = "";

            try
            {
                strSelectedProduct = GetSelectedProduct(false);
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, e.Message));
            }

            m_logClass.LogRoutineOut(strRoutine);

            return strSelectedProduct;
        }

        /// <summary>
        /// Works as a simple iterator over SelectedProducts through m_iSelectedProductRowIndex. An
        /// empty string means there are no more rows. With three rows, first returns row 0, and the
        /// following next calls return rows 1 and 2. The next call after that moves the cursor to 3
        /// and fails the count test (3 &gt;= 4 is false), so it returns "". A row whose Path is
        /// empty also returns "", which looks the same as the end.
        /// </summary>
        private String GetSelectedProduct(bool bFirst)
        {
            string strRoutine = "GetSelectedProduct()";
            string strSelectedProduct = "";

            m_logClass.LogRoutineIn(strRoutine);

           strSelectedProduct = "";

            try
            {
                if (m_dsConfiguration != null)
                {
                    if (bFirst)
                    {
                        m_iSelectedProductRowIndex = 0;
                    }
                    else
                    {
                        // The cursor keeps growing on each call even past the end. Reading always
                        // goes through the bounds check below, so it never indexes out of range.
                        m_iSelectedProductRowIndex++;
                    }

                    // Count >= index + 1 means the index is in range: index 2 needs at least 3
                    // rows.
                    if (m_dsConfiguration.Tables["SelectedProducts"].Rows.Count >= (m_iSelectedProductRowIndex + 1))
                    {
                        object obj = m_dsConfiguration.Tables["SelectedProducts"].Rows[m_iSelectedProductRowIndex]["Path"];

                        if (obj != null)
                        {
                            if (obj.ToString() != "")
                            {
                                strSelectedProduct = obj.ToString();
                            }
                        }
                    }
                }
            }

            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, e.Message));
            }

            m_logClass.LogRoutineOut(strRoutine);

            return strSelectedProduct;
         }
 
        /// <summary>
        /// Empties only the SelectedProducts table; settings and the iteration cursor are left
        /// alone.
        /// </summary>
        public void ClearSelectedProducts()
        {
            string strRoutine = "ClearSelectedProducts()";

            m_logClass.LogRoutineIn(strRoutine);


            try
            {
                if (m_dsConfiguration != null)
                {
                    m_dsConfiguration.Tables["SelectedProducts"].Clear();
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, e.Message));
            }

           m_logClass.LogRoutineOut(strRoutine);
        }

        /// <summary>
        /// Appends one path without checking for duplicates, so adding the same path twice gives
        /// two rows. Null or empty input is ignored. It needs the DataSet to exist; otherwise the
        /// null access is logged.
        /// </summary>
        public void AddSelectedProduct(string strProduct)
        {
            string strRoutine = "AddSelectedProduct()";

            m_logClass.LogRoutineIn(strRoutine);

            try
            {
                if (!String.IsNullOrEmpty(strProduct))
                {
                    DataRow drSelectedProduct = m_dsConfiguration.Tables["SelectedProducts"].NewRow();

                    drSelectedProduct["Path"] = strProduct;

                    m_dsConfiguration.Tables["SelectedProducts"].Rows.Add(drSelectedProduct);
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, e.Message));
            }

            m_logClass.LogRoutineOut(strRoutine);
        }
        
        /// <summary>
        /// Replaces all columns of the list view with one header per non-blank name, in list order.
        /// Each column is sized to its header text, and the "Size (KB)" column, if present, is
        /// right-aligned. Any items already in the view keep their subitems but lose the old
        /// headers.
        /// </summary>
        public void CreateColumnsInListViews(ListView lv, List<string> listColumnNames)
        {
            string strRoutine = "CreateColumnsInListViews()";

            try
            {
                lv.View = View.Details;
                // Removing the old columns first stops headers from doubling up when this runs
                // again after each form edit.
                lv.Columns.Clear();

                foreach (string colName in listColumnNames)
                {
                    Application.DoEvents();

                    // Whitespace-only names are skipped, but other names are added as given,
                    // untrimmed.
                    if (!String.IsNullOrEmpty(colName.Trim()))
                    {
                        ColumnHeader newColumn = new ColumnHeader();
                        newColumn.Text = colName;
                        lv.Columns.Add(newColumn);
                    }
                }

                // HeaderSize fits each column to its header text, not to item contents.
                lv.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);

                // right-justify the size column
                int iSize = GetColumnIndex(lv, constSize);
                // GetColumnIndex returns -1 when there is no Size column, in which case the
                // alignment is skipped.
                if (iSize >= 0)
                {
                    lv.Columns[iSize].TextAlign = HorizontalAlignment.Right;
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, e.Message));
            }
        }
        
        /// <summary>
        /// Resets the selected columns to the eleven default names; unlike ReadConfiguration, no
        /// required columns are appended, since the default already holds all six of them.
        /// </summary>
        public void BuildDefaultColumnList()
        {
            string strRoutine = "BuildDefaultColumnList()";

            try
            {
                m_listSelectedColumnNames.Clear();

                string str = String.Format("{0:s},{1:s},{2:s},{3:s},{4:s},{5:s},{6:s},{7:s},{8:s},{9:s},{10:s}", constName, constVersion, constPriority, constCategory, constSize, constDateReleased, constSupportedModels, constSSMCompliant, constQuaraTixNumber, constSilentInstall, constSupersede);
                foreach (string colName in str.Split(','))
                {
                    Application.DoEvents();

                    if (!String.IsNullOrEmpty(colName))
                    {
                        m_listSelectedColumnNames.Add(colName);
                    }
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, e.Message));
            }
        }

        /// <summary>
        /// Returns a new list of ten column names that includes Auto Installable but not the
        /// support, SSM and DPB columns. Both branches build the same ten names in the same order,
        /// so the flag does not change the content.
        /// </summary>
        public List<string> BuildSMBColumnList(bool bRemoteList)
        {
            string strRoutine = "BuildSMBColumnList()";
            List<String> listSMBColumnNames = new List<string>();

            try
            {
                listSMBColumnNames.Clear();

                string str;
                if (bRemoteList)
                {
                    str = String.Format("{0:s},{1:s},{2:s},{3:s},{4:s},{5:s},{6:s},{7:s},{8:s},{9:s}", constName, constVersion, constPriority, constCategory, constSize, constDateReleased, constInstallable, constQuaraTixNumber, constSilentInstall, constSupersede);
                }
                else
                {
                    str = String.Format("{0:s},{1:s},{2:s},{3:s},{4:s},{5:s},{6:s},{7:s},{8:s},{9:s}", constName, constVersion, constPriority, constCategory, constSize, constDateReleased, constInstallable, constQuaraTixNumber, constSilentInstall, constSupersede);
                }
                foreach (string colName in str.Split(','))
                {
                    Application.DoEvents();

                    if (!String.IsNullOrEmpty(colName))
                    {
                        listSMBColumnNames.Add(colName);
                    }
                }

            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, e.Message));
            }

            return listSMBColumnNames;
        }

        /// <summary>
        /// Returns a new list of eight names with Status first, the only list here that includes
        /// Status.
        /// </summary>
        public List<string> BuildUpdateColumnList()
        {
            string strRoutine = "BuildUpdateColumnList()";
            List<String> listUpdateColumnNames = new List<string>();

            try
            {
                listUpdateColumnNames.Clear();

                string str;
                str = String.Format("{0:s},{1:s},{2:s},{3:s},{4:s},{5:s},{6:s},{7:s}", constStatus, constName, constVersion, constPriority, constCategory, constSize, constDateReleased, constQuaraTixNumber);

                foreach (string colName in str.Split(','))
                {
                    Application.DoEvents();

                    if (!String.IsNullOrEmpty(colName))
                    {
                        listUpdateColumnNames.Add(colName);
                    }
                }

            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, e.Message));
            }

            return listUpdateColumnNames;
        }

        /// <summary>
        /// Finds the first column whose header text equals strHeader, ignoring case ordinally, so
        /// "size (kb)" matches "Size (KB)". It returns -1 when nothing matches, or when an
        /// exception is caught and logged.
        /// </summary>
        public int GetColumnIndex(ListView lv, string strHeader)
        {
            string strRoutine = "GetColumnIndex()";
            int iColumnIndex = -1;

            try
            {
                // find the column index from the list view
                for (int i = 0; i < lv.Columns.Count; i++)
                {
                    if (String.Compare(lv.Columns[i].Text, strHeader, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        iColumnIndex = i;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, e.Message));
            }
            return iColumnIndex;
        }
    }
}
