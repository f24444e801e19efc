/*
 * Keeps the download manager's proxy, mode, directory and log settings in memory and saves them to
 * an XML settings file in the application data directory, using a DataSet with the tables
 * ProxySettings, MruList, SMBMode and Log. Callers build it with the data directory and a log, may
 * move an older proxy-settings file into place, and then call ReadSettingsFromSettingsFile. That
 * call applies the directory defaults and then overlays any usable value found in the first row of
 * each table. When no file exists, CreateSettingsDatabase must build the empty tables before
 * saving or adding MRU entries. Saving fills one new row per table from the fields and writes the
 * file with its schema, with the proxy password AES-encrypted as Base64. Every method logs its
 * entry and exit, and the public ones catch exceptions and write them to the log instead of
 * throwing.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Data;


namespace SoftwareDownloadManager
{
    public class SettingsClass
    {
        // Enumerations:
        //
        public enum EnumProxyOption { NoProxy, UseIEProxySetting, UseCustomProxy };


        // Private constant declarations:
        //
        private const string constProxySettingsFilename = "ProxySettings.xml";
        private const string constSettingsFilename = "Settings.xml";
        /// <summary>
        /// These four subdirectory names are joined to the application data directory by
        /// InitializeDefaultSettings to give the default working directories.
        /// </summary>
        private const string constSMBDownloadDirectory = "SWDownload";
        private const string constSSMDirectory = "SSMInstall";
		private const string constSSMDataDirectory = "SSMData";
		private const string constDPBUnpackDirectory = "DPBUnpack";
        private const string constDefaultHttpProxyServer = "proxy.company.com";
        private const string constDefaultHttpProxyPort = "8080";
        private const string constDefaultProxyUserName = "Your Proxy Username";
        public const string constDefaultProxyPassword = "Your Proxy Password";


        #region Private data members...

        // Private member variables:
        //
        private string m_strProxySettingsFilename = "";
        private string m_strSettingsFilename = "";

        // Application settings:
        private bool m_bUpdateSDMOnStartup = true;
        // SMB mode settings:
        private bool m_bSwitchToSMBMode;
        private bool m_bSwitchToBuildMode;
        private bool m_bSwitchToUpdateMode;
        private bool m_bDoNotAskSMBModeAgain;
        private bool m_bDoNotAskUpdateAgain;
        private string m_strSMBDownloadDirectory = "";
		private string m_strDPBUnpackDirectory = "";
		private string m_strSSMDirectory = "";
		private string m_strSSMDataDirectory = "";
        /// <summary>
        /// Holds the integer value of an EnumProxyOption, where 0 is NoProxy, 1 is
        /// UseIEProxySetting and 2 is UseCustomProxy. Only a value read from the file is
        /// range-checked; the setter accepts any integer.
        /// </summary>
        private int m_iProxyOption = (int)EnumProxyOption.UseIEProxySetting;
        private string m_strHttpProxyServer = constDefaultHttpProxyServer;
        private string m_strHttpProxyPort = constDefaultHttpProxyPort;
        private string m_strFtpProxyServer = constDefaultHttpProxyServer;
        private string m_strFtpProxyPort = constDefaultHttpProxyPort;
        private bool m_bProxyLoginRequired = false;
        private string m_strProxyUserName = constDefaultProxyUserName;
        private string m_strProxyUserPassword = constDefaultProxyPassword;
        /// <summary>
        /// Neither the load nor the save code touches this flag, so it lasts only for the lifetime
        /// of the object.
        /// </summary>
        private bool m_bFtpWebRequestHttpProxyLimitationDetected = false;

        // Log settings:
        private bool m_bSaveDifferentLogFilesPerSession = true;
        /// <summary>
        /// Stays at 10 when no file exists or the stored value cannot be converted, because
        /// ReadLogSettingsFromDatabase only overwrites it on a successful read.
        /// </summary>
        private int m_iNumberOfLogFilesToKeep = 10;

        // Private classes:
		//
		private System.Data.DataSet m_dsSettings;
		/// <summary>
		/// Every method brackets its work with LogRoutineIn and LogRoutineOut and reports caught
		/// exceptions through LogException, so this must be set before any method runs.
		/// </summary>
		private IXVEVO.Libraries.TextLog.LogClass m_logClass;
        #endregion


        // Constructor:
        public SettingsClass(string strAppDataDirectory, IXVEVO.Libraries.TextLog.LogClass logClass)
        {
            // Kept because InitializeDefaultSettings rebuilds the default directories from it on
            // every read; the two file paths are fixed here and never change afterwards.
            m_strAppDataDirectory = strAppDataDirectory;
			m_strProxySettingsFilename = Path.Combine(strAppDataDirectory, constProxySettingsFilename);
			m_strSettingsFilename = Path.Combine(strAppDataDirectory, constSettingsFilename);
            m_logClass = logClass;
        }

        public string ProxyFilename
        {
            get
            {
                return m_strProxySettingsFilename;
            }
        }

        public string Filename
        {
            get
            {
                return m_strSettingsFilename;
            }
        }

        public bool UpdateSDMOnStartup
        {
            get
            {
                return m_bUpdateSDMOnStartup;
            }
            set
            {
                m_bUpdateSDMOnStartup = value;
            }
        }

        // SMB Backup and Maintenance Mode member functions:
        //
        public bool SwitchToSMBMode
        {
            get
            {
                return m_bSwitchToSMBMode;
            }
            set
            {
                m_bSwitchToSMBMode = value;
            }
        }

        public bool SwitchToBuildMode
        {
            get
            {
                return m_bSwitchToBuildMode;
            }
            set
            {
                m_bSwitchToBuildMode = value;
            }
        }

        public bool SwitchToUpdateMode
        {
            get
            {
                return m_bSwitchToUpdateMode;
            }
            set
            {
                m_bSwitchToUpdateMode = value;
            }
        }

        public bool DoNotAskSMBModeAgain
        {
            get
            {
                return m_bDoNotAskSMBModeAgain;
            }
            set
            {
                m_bDoNotAskSMBModeAgain = value;
            }
        }

        public bool DoNotAskUpdateAgain
        {
            get
            {
                return m_bDoNotAskUpdateAgain;
            }
            set
            {
                m_bDoNotAskUpdateAgain = value;
            }
        }

        public string SMBDownloadDirectory
        {
            get
            {
                return m_strSMBDownloadDirectory;
            }
            set
            {
                m_strSMBDownloadDirectory = value;
            }
        }

        public string DPBUnpackDirectory
        {
            get
            {
                return m_strDPBUnpackDirectory;
            }
            set
            {
                m_strDPBUnpackDirectory = value;
            }
        }

        public string SSMDirectory
        {
            get
            {
                return m_strSSMDirectory;
            }
            set
            {
                m_strSSMDirectory = value;
            }
        }

		public string SSMDataDirectory
		{
			get
			{
				return m_strSSMDataDirectory;
			}
			set
			{
				m_strSSMDataDirectory = value;
			}
		}

		/// <summary>
		/// Returned as a plain int; compare it against the EnumProxyOption values cast to int.
		/// </summary>
		public int ProxyOption
        {
            get
            {
                return m_iProxyOption;
            }
            set
            {
                m_iProxyOption = value;
            }
        }

        public string HttpProxyServer
        {
            get
            {
                return m_strHttpProxyServer;
            }
            set
            {
                m_strHttpProxyServer = value;
            }
        }

        public string HttpProxyPort
        {
            get
            {
                return m_strHttpProxyPort;
            }
            set
            {
                m_strHttpProxyPort = value;
            }
        }

        public string FtpProxyServer
        {
            get
            {
                return m_strFtpProxyServer;
            }
            set
            {
                m_strFtpProxyServer = value;
            }
        }

        public string FtpProxyPort
        {
            get
            {
                return m_strFtpProxyPort;
            }
            set
            {
                m_strFtpProxyPort = value;
            }
        }

        public bool ProxyLoginRequired
        {
            get
            {
                return m_bProxyLoginRequired;
            }
            set
            {
                m_bProxyLoginRequired = value;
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

        /// <summary>
        /// These four properties return the built-in constants, not the current values, so callers
        /// can tell whether a field still holds its default.
        /// </summary>
        public string DefaultHttpProxyServer
        {
            get
            {
                return constDefaultHttpProxyServer;
            }
        }

        public string DefaultHttpProxyPort
        {
            get
            {
                return constDefaultHttpProxyPort;
            }
        }

        public string DefaultProxyUserName
        {
            get
            {
                return constDefaultProxyUserName;
            }
        }

        public string DefaultProxyPassword
        {
            get
            {
                return constDefaultProxyPassword;
            }
        }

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
        }

        public bool SaveDifferentLogFilesPerSession
        {
            get
            {
                return m_bSaveDifferentLogFilesPerSession;
            }
            set
            {
                m_bSaveDifferentLogFilesPerSession = value;
            }
        }

        public int NumberOfLogFilesToKeep
        {
            get
            {
                return m_iNumberOfLogFilesToKeep;
            }
            set
            {
                m_iNumberOfLogFilesToKeep = value;
            }
        }


        private string m_strAppDataDirectory = "";
        /// <summary>
        /// Moves the older proxy-settings file to the settings file name. Call it before
        /// ReadSettingsFromSettingsFile so that the moved data is the data that gets read.
        /// </summary>
        public void CopySettingsFileIfNecessary()
        {
           string strRoutineName = "CopySettingsFileIfNecessary()";
           m_logClass.LogRoutineIn(strRoutineName);
           try
           {
				// The move happens only when the old file exists and the new one does not, so an
				// existing settings file is never overwritten. Because it is a move and not a
				// copy, the old file is gone afterwards and the check cannot fire again.
				if ((File.Exists(m_strProxySettingsFilename)) && (!File.Exists(m_strSettingsFilename)))
				{
					File.Move(m_strProxySettingsFilename, m_strSettingsFilename);
				}
           }
           catch (Exception ex)
           {
			    m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
		   }
		   m_logClass.LogRoutineOut(strRoutineName);
		   return;
		}
		
        
        // Public functions:
        public void ReadSettingsFromSettingsFile()
        {
            string strRoutineName = "ReadSettingsFromSettingsFile()";
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                // The directory defaults are applied first, so they stay in effect when the file
                // is missing or lacks a directory column. Proxy and log fields keep their current
                // values as the fallback.
                InitializeDefaultSettings();

                if (File.Exists(m_strSettingsFilename))
                {
                    // When no file exists, m_dsSettings is left untouched and may still be null.
                    // In that case the MRU getters return "", and adding or saving fails into the
                    // log until CreateSettingsDatabase has run.
                    if (m_dsSettings == null)
                    {
						m_dsSettings = new System.Data.DataSet();
                    } 
                    else
                    {
						// Reset drops both the tables and the schema, so ReadXml rebuilds them
						// from the file instead of merging into the tables of an earlier read.
						m_dsSettings.Reset();
                    }
					// The file is written with XmlWriteMode.WriteSchema, so reading it restores
					// the Boolean and Int32 column types rather than inferring every column as a
					// string.
					m_dsSettings.ReadXml(m_strSettingsFilename);

                    // This runs only after a successful ReadXml. An exception in ReadXml skips it,
                    // leaving the defaults and the previous field values in place.
                    LoadSettingsFromDatabase();
                }
            }
            catch (Exception ex)
            {
			    m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
		    }

		    m_logClass.LogRoutineOut(strRoutineName);
		    return;
        }


        /// <summary>
        /// Builds the four empty tables with the columns that the save and MRU methods index by
        /// name. It must run before SaveSettingsFromSettingsFile or AddFilenameToMRUList when no
        /// file was read.
        /// </summary>
        public void CreateSettingsDatabase()
        {
            string strRoutineName = "CreateSettingsDatabase()";
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                if (m_dsSettings == null)
                {
					m_dsSettings = new System.Data.DataSet();
                }
                else
                {
					// Reset clears any existing tables first; adding a second table with the same
					// name to Tables would throw a duplicate-name exception.
					m_dsSettings.Reset();
                }


                // Fill out the ProxySettings table:
                DataTable proxyTable = new DataTable("ProxySettings");

                // Most values are held as strings. ProxyLoginRequired and
                // SaveDifferentLogFilesPerSession are Boolean columns and NumberOfLogFilesToKeep
                // is Int32, and the loaders convert all of them back with Convert.
                DataColumn column = new DataColumn("ProxyOption", System.Type.GetType("System.String"));
                proxyTable.Columns.Add(column);

                column = new DataColumn("HttpProxyServer", System.Type.GetType("System.String"));
                proxyTable.Columns.Add(column);

                column = new DataColumn("HttpProxyPort", System.Type.GetType("System.String"));
                proxyTable.Columns.Add(column);

                column = new DataColumn("FtpProxyServer", System.Type.GetType("System.String"));
                proxyTable.Columns.Add(column);

                column = new DataColumn("FtpProxyPort", System.Type.GetType("System.String"));
                proxyTable.Columns.Add(column);

                column = new DataColumn("ProxyLoginRequired", System.Type.GetType("System.Boolean"));
                proxyTable.Columns.Add(column);

                column = new DataColumn("ProxyUserName", System.Type.GetType("System.String"));
                proxyTable.Columns.Add(column);

                column = new DataColumn("ProxyUserPassword", System.Type.GetType("System.String"));
                proxyTable.Columns.Add(column);

                m_dsSettings.Tables.Add(proxyTable);



                // Fill out the MRU list table:
                DataTable mruListTable = new DataTable("MruList");

                // Each MRU entry is one row with a single Filename column. Row order is the order
                // in which the entries were added, and the GetFilenameInMRUList cursor walks the
                // rows in that order.
                column = new DataColumn("Filename", System.Type.GetType("System.String"));
                mruListTable.Columns.Add(column);

                m_dsSettings.Tables.Add(mruListTable);



                // Fill out the SMB settings table:
                DataTable smbSettingsTable = new DataTable("SMBMode");

                column = new DataColumn("UpdateSDMOnStartup", System.Type.GetType("System.String"));
                smbSettingsTable.Columns.Add(column);

                column = new DataColumn("SwitchToSMBMode", System.Type.GetType("System.String"));
                smbSettingsTable.Columns.Add(column);

                column = new DataColumn("SwitchToUpdateMode", System.Type.GetType("System.String"));
                smbSettingsTable.Columns.Add(column);

                column = new DataColumn("DoNotAskSMBModeAgain", System.Type.GetType("System.String"));
                smbSettingsTable.Columns.Add(column);

                column = new DataColumn("DoNotAskUpdateAgain", System.Type.GetType("System.String"));
                smbSettingsTable.Columns.Add(column);

                column = new DataColumn("SMBDownloadDirectory", System.Type.GetType("System.String"));
                smbSettingsTable.Columns.Add(column);

                column = new DataColumn("DPBUnpackDirectory", System.Type.GetType("System.String"));
                smbSettingsTable.Columns.Add(column);

                column = new DataColumn("SSMDirectory", System.Type.GetType("System.String"));
                smbSettingsTable.Columns.Add(column);

				column = new DataColumn("SSMDataDirectory", System.Type.GetType("System.String"));
				smbSettingsTable.Columns.Add(column);

				m_dsSettings.Tables.Add(smbSettingsTable);


                // Fill out the Log settings table:
                DataTable logSettingsTable = new DataTable("Log");

                // The save code assigns "True" or "False" strings to this Boolean column, so the
                // DataColumn converts the text to a bool when the row is filled.
                column = new DataColumn("SaveDifferentLogFilesPerSession", System.Type.GetType("System.Boolean"));
                logSettingsTable.Columns.Add(column);

                column = new DataColumn("NumberOfLogFilesToKeep", System.Type.GetType("System.Int32"));
                logSettingsTable.Columns.Add(column);

                m_dsSettings.Tables.Add(logSettingsTable);
            }
            catch (Exception ex)
            {
			    m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
		    }
            m_logClass.LogRoutineOut(strRoutineName);
            return;
        }

        /// <summary>
        /// Returns a base64 string
        /// </summary>
        private string Encrypt(string clearText)
        {
            // Encrypt and Decrypt must derive the same key and IV from the same inputs, or a saved
            // password will not decrypt on the next read.
            string encryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";
            // The text is encoded as UTF-16 (Encoding.Unicode), and Decrypt uses the same encoding
            // to turn the plaintext bytes back into a string.
            byte[] clearBytes = System.Text.Encoding.Unicode.GetBytes(clearText);
            using (System.Security.Cryptography.Aes encryptor = System.Security.Cryptography.Aes.Create())
            {
                System.Security.Cryptography.Rfc2898DeriveBytes pdb = new System.Security.Cryptography.Rfc2898DeriveBytes(encryptionKey, new byte[] {
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00});
                // The 32-byte key and then the 16-byte IV are taken in order from one derive-bytes
                // stream. Swapping the two calls or changing the lengths would change both values.
                encryptor.Key = pdb.GetBytes(32);
                encryptor.IV = pdb.GetBytes(16);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, encryptor.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write))
                    {
                        cs.Write(clearBytes, 0, clearBytes.Length);
                        // Closing the CryptoStream writes the final padded block. It must happen
                        // before ms.ToArray, or the last block would be missing from the output.
                        cs.Close();
                    }
                    // The cipher bytes are returned as Base64 so they can sit in a string column
                    // of the XML file.
                    clearText = Convert.ToBase64String(ms.ToArray());
                }
            }
            return clearText;
        }

        /// <summary>
        /// cipherText - a base64 string
        /// </summary>
        private string Decrypt(string cipherText)
        {
            string encryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";
            // Non-Base64 input throws a FormatException here, before any decryption. The caller's
            // outer catch then logs it and keeps the current password.
            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            using (System.Security.Cryptography.Aes encryptor = System.Security.Cryptography.Aes.Create())
            {
                System.Security.Cryptography.Rfc2898DeriveBytes pdb = new System.Security.Cryptography.Rfc2898DeriveBytes(encryptionKey, new byte[] {
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00});
                encryptor.Key = pdb.GetBytes(32);
                encryptor.IV = pdb.GetBytes(16);
                using (MemoryStream ms = new MemoryStream())
                {
                    // Decryption also runs through a write-mode CryptoStream: cipher bytes go in
                    // and plaintext collects in the MemoryStream.
                    using (System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, encryptor.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Write))
                    {
                        cs.Write(cipherBytes, 0, cipherBytes.Length);
                        // Closing processes the last block and removes its padding. Input produced
                        // with different key material can throw a CryptographicException at this
                        // point.
                        cs.Close();
                    }
                    // This mirrors the UTF-16 encoding in Encrypt; for example, a 3-character
                    // password becomes 6 plaintext bytes before padding.
                    cipherText = System.Text.Encoding.Unicode.GetString(ms.ToArray());
                }
            }
            return cipherText;
        }

        /// <summary>
        /// Fills one new row in each of ProxySettings, SMBMode and Log from the current fields,
        /// then writes the whole DataSet, including the MRU rows, to the settings file. The tables
        /// must already exist, either from CreateSettingsDatabase or from a file that was read.
        /// </summary>
        public void SaveSettingsFromSettingsFile(bool bSMBMode)
        {
            string strRoutineName = "SaveSettingsFromSettingsFile()";
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                // Note: 'DataRow' is defined in the 'System.Data' namespace.

                // ProxySettings row:
                DataRow row = m_dsSettings.Tables["ProxySettings"].NewRow();

                // The enum is stored as its integer text, for example "2" for UseCustomProxy, and
                // ReadProxySettingsFromDatabase parses it back with Convert.ToInt32.
                row["ProxyOption"] = m_iProxyOption.ToString();
                row["HttpProxyServer"] = m_strHttpProxyServer;
                row["HttpProxyPort"] = m_strHttpProxyPort;
                row["FtpProxyServer"] = m_strFtpProxyServer;
                row["FtpProxyPort"] = m_strFtpProxyPort;
                row["ProxyLoginRequired"] = m_bProxyLoginRequired.ToString();
                row["ProxyUserName"] = m_strProxyUserName;

                // Using AES to encrypt password before save in the file
                row["ProxyUserPassword"] = Encrypt(m_strProxyUserPassword);

                // Add the row:
                m_dsSettings.Tables["ProxySettings"].Rows.Add(row);

                
                // SMBMode settings:
                row = m_dsSettings.Tables["SMBMode"].NewRow();

                row["UpdateSDMOnStartup"] = m_bUpdateSDMOnStartup.ToString();
                row["SwitchToSMBMode"] = m_bSwitchToSMBMode.ToString();
                row["SwitchToUpdateMode"] = m_bSwitchToUpdateMode.ToString();
                row["DoNotAskSMBModeAgain"] = m_bDoNotAskSMBModeAgain.ToString();
                row["DoNotAskUpdateAgain"] = m_bDoNotAskUpdateAgain.ToString();
                row["SMBDownloadDirectory"] = m_strSMBDownloadDirectory;
                row["DPBUnpackDirectory"] = m_strDPBUnpackDirectory;
                row["SSMDirectory"] = m_strSSMDirectory;
                row["SSMDataDirectory"] = m_strSSMDataDirectory;

                // Add the row:
                m_dsSettings.Tables["SMBMode"].Rows.Add(row);
                
                
                // Log settings:
                row = m_dsSettings.Tables["Log"].NewRow();

                row["SaveDifferentLogFilesPerSession"] = m_bSaveDifferentLogFilesPerSession.ToString();
                // The int is assigned directly to the Int32 column; the other flags go in as their
                // "True" or "False" text.
                row["NumberOfLogFilesToKeep"] = m_iNumberOfLogFilesToKeep;

                // Add the row:
                m_dsSettings.Tables["Log"].Rows.Add(row);

				// WriteSchema stores the column definitions next to the data, which is what lets
				// ReadXml restore the typed columns later.
				m_dsSettings.WriteXml(m_strSettingsFilename, XmlWriteMode.WriteSchema);
            }	// try.
            catch (Exception ex)
            {
			    m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
		    }

		    m_logClass.LogRoutineOut(strRoutineName);
		    return;
        }


        /// <summary>
        /// Writes the DataSet exactly as it stands, for example after MRU changes, without adding
        /// any rows from the fields.
        /// </summary>
        public void FlushToSettingsFile()
        {
            string strRoutineName = "FlushToSettingsFile()";
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
				m_dsSettings.WriteXml(m_strSettingsFilename, XmlWriteMode.WriteSchema);
            }
            catch (Exception ex)
            {
			    m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
		    }

		    m_logClass.LogRoutineOut(strRoutineName);
		    return;
        }


        /// <summary>
        /// Sets each working directory to a subfolder of the application data directory. With a
        /// data directory of C:\Data, for instance, SMBDownloadDirectory becomes
        /// C:\Data\SWDownload.
        /// </summary>
        private void InitializeDefaultSettings()
        {
            string strRoutineName = "InitializeDefaultSettings()";
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
				m_strSMBDownloadDirectory  = Path.Combine(m_strAppDataDirectory, constSMBDownloadDirectory);
				m_strSSMDirectory  = Path.Combine(m_strAppDataDirectory, constSSMDirectory);
				m_strSSMDataDirectory = Path.Combine(m_strAppDataDirectory, constSSMDataDirectory);
				m_strDPBUnpackDirectory = Path.Combine(m_strAppDataDirectory, constDPBUnpackDirectory);
            }
            catch (Exception ex)
            {
			    m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
		    }

		    m_logClass.LogRoutineOut(strRoutineName);
		    return;
        }


        /// <summary>
        /// Loads the proxy, SMB and log groups in turn. Each loader has its own try block, so a
        /// failure in one group does not stop the next group from loading.
        /// </summary>
        private void LoadSettingsFromDatabase()
        {
            string strRoutineName = "LoadSettingsFromDatabase()";
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                ReadProxySettingsFromDatabase();
                ReadSMBSettingsFromDatabase();
                ReadLogSettingsFromDatabase();
            }
            catch (Exception ex)
            {
			    m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
		    }

		    m_logClass.LogRoutineOut(strRoutineName);
		    return;
        }


        // Note:
        //   The 'ColumnName' string is defined in the 'System.Data' namespace.
        //   The 'Rows.Item' property required the 'ColumnName' string and
        //   the 'Rows.Item' property is defined in the 'System.Data' namespace,
        //   therefore the 'System.Data' name space must be included to use
        //   the 'Rows.Item' property.
        //
        private void ReadProxySettingsFromDatabase()
        {
            // Each column is read in its own try block. A missing table, an empty table or a
            // missing column leaves that one value unchanged, and the next column is still read.
            string strRoutineName = "ReadProxySettingsFromDatabase()";

            // Set the default values:
            int iProxyOption = m_iProxyOption;
            // The locals start as the current field values, so a failed read falls back to
            // whatever the field already held before it is validated and applied.
            string strHttpProxyServer = m_strHttpProxyServer;
            string strHttpProxyPort = m_strHttpProxyPort;
            string strFtpProxyServer = m_strFtpProxyServer;
            string strFtpProxyPort = m_strFtpProxyPort;
            bool bProxyLoginRequired = m_bProxyLoginRequired;
            string strProxyUserName = m_strProxyUserName;
            string strProxyUserPassword = m_strProxyUserPassword;

            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                try
                {
                    // A stored value of "5" parses, but it lies outside NoProxy..UseCustomProxy
                    // (0..2), so the check below rejects it and the current option stays.
                    iProxyOption = Convert.ToInt32(m_dsSettings.Tables["ProxySettings"].Rows[0]["ProxyOption"]);
                }
                catch (Exception) { }
                if (((int)EnumProxyOption.NoProxy <= iProxyOption) && (iProxyOption <= (int)EnumProxyOption.UseCustomProxy))
                {
                    m_iProxyOption = iProxyOption;
                }

                try
                {
                    // A null cell is DBNull, and its ToString gives "". The empty check below
                    // therefore keeps the current server instead of clearing it.
                    strHttpProxyServer = m_dsSettings.Tables["ProxySettings"].Rows[0]["HttpProxyServer"].ToString();
                }
                catch (Exception) { }
                if (!String.IsNullOrEmpty(strHttpProxyServer))
                {
                    m_strHttpProxyServer = strHttpProxyServer;
                }

                try
                {
                    strHttpProxyPort = m_dsSettings.Tables["ProxySettings"].Rows[0]["HttpProxyPort"].ToString();
                }
                catch (Exception) { }
                if (!String.IsNullOrEmpty(strHttpProxyPort))
                {
                    m_strHttpProxyPort = strHttpProxyPort;
                }

                try
                {
                    strFtpProxyServer = m_dsSettings.Tables["ProxySettings"].Rows[0]["FtpProxyServer"].ToString();
                }
                catch (Exception) { }
                if (!String.IsNullOrEmpty(strFtpProxyServer))
                {
                    m_strFtpProxyServer = strFtpProxyServer;
                }

                try
                {
                    strFtpProxyPort = m_dsSettings.Tables["ProxySettings"].Rows[0]["FtpProxyPort"].ToString();
                }
                catch (Exception) { }
                if (!String.IsNullOrEmpty(strFtpProxyPort))
                {
                    m_strFtpProxyPort = strFtpProxyPort;
                }

                try
                {
                    // Convert.ToBoolean throws on DBNull or on text other than "True" or "False".
                    // The catch then leaves the local at the current field value, which is what
                    // gets reassigned.
                    bProxyLoginRequired = Convert.ToBoolean(m_dsSettings.Tables["ProxySettings"].Rows[0]["ProxyLoginRequired"]);
                }
                catch (Exception) { }
                m_bProxyLoginRequired = bProxyLoginRequired;

                try
                {
                    strProxyUserName = m_dsSettings.Tables["ProxySettings"].Rows[0]["ProxyUserName"].ToString();
                }
                catch (Exception) { }
                if (!String.IsNullOrEmpty(strProxyUserName))
                {
                    m_strProxyUserName = strProxyUserName;
                }
                
                try
                {
                    // Only a non-empty stored value is passed to Decrypt. The result replaces the
                    // in-memory password, so callers always see the plaintext.
                    strProxyUserPassword = m_dsSettings.Tables["ProxySettings"].Rows[0]["ProxyUserPassword"].ToString();
                }
                catch (Exception) { }
                if (!String.IsNullOrEmpty(strProxyUserPassword))
                {
                    // Using AES to decrypt password read from the file
                    m_strProxyUserPassword = Decrypt(strProxyUserPassword);
                }
            }
            catch (Exception ex)
            {
			    m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
		    }

		    m_logClass.LogRoutineOut(strRoutineName);
		    return;
        }

        /// <summary>
        /// Reads the mode flags straight into their fields and the four directories through locals.
        /// An empty or unreadable directory keeps the default that InitializeDefaultSettings just
        /// set.
        /// </summary>
        private void ReadSMBSettingsFromDatabase()
        {
            string strRoutineName = "ReadSMBSettingsFromDatabase()";


            // Set the default values:
            string strSMBDownloadDirectory = m_strSMBDownloadDirectory;
			string strSSMDirectory = m_strSSMDirectory;
			string strDPBUnpackDirectory = m_strDPBUnpackDirectory;
			string strSSMDataDirectory = m_strSSMDataDirectory;

			m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                try
                {
                    // A flag whose column is missing or null throws inside this try block and
                    // keeps its current value, which for a fresh object is the field initializer.
                    m_bUpdateSDMOnStartup = Convert.ToBoolean(m_dsSettings.Tables["SMBMode"].Rows[0]["UpdateSDMOnStartup"]);
                }
                catch (Exception) { }

                try
                {
                    m_bSwitchToSMBMode = Convert.ToBoolean(m_dsSettings.Tables["SMBMode"].Rows[0]["SwitchToSMBMode"]);
                }
                catch (Exception) { }

                try
                {
                    m_bSwitchToUpdateMode = Convert.ToBoolean(m_dsSettings.Tables["SMBMode"].Rows[0]["SwitchToUpdateMode"]);
                }
                catch (Exception) { }

                try
                {
                    m_bDoNotAskSMBModeAgain = Convert.ToBoolean(m_dsSettings.Tables["SMBMode"].Rows[0]["DoNotAskSMBModeAgain"]);
                }
                catch (Exception) { }

                try
                {
                    m_bDoNotAskUpdateAgain = Convert.ToBoolean(m_dsSettings.Tables["SMBMode"].Rows[0]["DoNotAskUpdateAgain"]);
                }
                catch (Exception) { }

                try
                {
                    // Convert.ToString turns DBNull into "", so a null cell fails the empty check
                    // below and the default directory stays.
                    strSMBDownloadDirectory = Convert.ToString(m_dsSettings.Tables["SMBMode"].Rows[0]["SMBDownloadDirectory"]);
                }
                catch (Exception) { }
                if (!String.IsNullOrEmpty(strSMBDownloadDirectory))
                {
                    m_strSMBDownloadDirectory = strSMBDownloadDirectory;
                }

                try
                {
                    strDPBUnpackDirectory = Convert.ToString(m_dsSettings.Tables["SMBMode"].Rows[0]["DPBUnpackDirectory"]);
                }
                catch (Exception) { }
                if (!String.IsNullOrEmpty(strDPBUnpackDirectory))
                {
                    m_strDPBUnpackDirectory = strDPBUnpackDirectory;
                }

                try
                {
                    strSSMDirectory = Convert.ToString(m_dsSettings.Tables["SMBMode"].Rows[0]["SSMDirectory"]);
                }
                catch (Exception) { }
                if (!String.IsNullOrEmpty(strSSMDirectory))
                {
                    m_strSSMDirectory = strSSMDirectory;
                }

                try
                {
					strSSMDataDirectory = Convert.ToString(m_dsSettings.Tables["SMBMode"].Rows[0]["SSMDataDirectory"]);
                }
                catch (Exception) { }
				if (!String.IsNullOrEmpty(strSSMDataDirectory))
				{
					m_strSSMDataDirectory = strSSMDataDirectory;
				}


                // This is for backward compatibility for user who have data in settings.xml,
                // but didn't have the value set for the key SwitchToSMBMode. If they are
                // updating using SDM 4.4 or later, then even if the switch is on, it won't 
                // update, because switch to SMB mode requires not on, but data is from earlier
                // version
                if (m_bSwitchToUpdateMode && !m_bSwitchToSMBMode)
                {
                    m_bSwitchToSMBMode = true;
                }

            }
            catch (Exception ex)
            {
			    m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
		    }

		    m_logClass.LogRoutineOut(strRoutineName);
		    return;
        }


        /// <summary>
        /// Unlike the proxy loader, this one applies no range check, so any integer stored for
        /// NumberOfLogFilesToKeep is accepted as it is, including 0 or a negative number.
        /// </summary>
        private void ReadLogSettingsFromDatabase()
        {
            string strRoutineName = "ReadLogSettingsFromDatabase()";

            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                try
                {
                    m_bSaveDifferentLogFilesPerSession = Convert.ToBoolean(m_dsSettings.Tables["Log"].Rows[0]["SaveDifferentLogFilesPerSession"]);
                }
                catch (Exception) { }

                try
                {
                    m_iNumberOfLogFilesToKeep = Convert.ToInt32(m_dsSettings.Tables["Log"].Rows[0]["NumberOfLogFilesToKeep"]);
                }
                catch (Exception) { }
            }
            catch (Exception ex)
            {
			    m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
		    }

		    m_logClass.LogRoutineOut(strRoutineName);
		    return;
        }

        /// <summary>
        /// Resets the shared MRU cursor to row 0 and returns that row's filename, or "" when there
        /// is no entry.
        /// </summary>
        public string GetFirstFilenameInMRUList()
        {
            string strRoutineName = "GetFirstFilenameInMRUList()";
            string strMRUFilename = "";

            m_logClass.LogRoutineIn(strRoutineName);
            strMRUFilename = "";
            try
            {
                strMRUFilename = GetFilenameInMRUList(true);
            }
            catch (Exception ex)
            {
			    m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
		    }

			m_logClass.LogRoutineOut(strRoutineName);
			return strMRUFilename;
		}


		/// <summary>
		/// Moves the shared cursor forward one row. Call GetFirstFilenameInMRUList first: the
		/// cursor starts at 0, so calling this first would skip row 0 and return row 1.
		/// </summary>
		public string GetNextFilenameInMRUList()
		{
			string strRoutineName = "GetNextFilenameInMRUList()";
			string strMRUFilename = "";

			m_logClass.LogRoutineIn(strRoutineName);
			strMRUFilename = "";
			try
			{
				strMRUFilename = GetFilenameInMRUList(false);
			}
			catch (Exception ex)
			{
				m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);
			return strMRUFilename;
		}


		/// <summary>
		/// Removes every MRU row but keeps the table and its column, so AddFilenameToMRUList can
		/// refill it. The change reaches the file only on the next write.
		/// </summary>
		public void ClearFilenamesFromMRUList()
        {
            string strRoutineName = "ClearFilenamesFromMRUList()";
            
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
				// With no DataSet the call does nothing. A DataSet without an MruList table makes
				// Tables["MruList"] null, and the exception that follows is logged.
				if (m_dsSettings != null)
				{
					m_dsSettings.Tables["MruList"].Clear();
				}
            }
            catch (Exception ex)
            {
			    m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
		    }

		    m_logClass.LogRoutineOut(strRoutineName);
		    return;
        }


        /// <summary>
        /// Appends the name as the last row and does not check for duplicates, so adding the same
        /// file twice gives two entries.
        /// </summary>
        public void AddFilenameToMRUList(string strMRUFilename)
        {
            string strRoutineName = "AddFilenameToMRUList()";
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                // Null or empty names are ignored, which keeps "" free to mean "no entry" for the
                // getters.
                if (!String.IsNullOrEmpty(strMRUFilename))
                {
                    DataRow row = m_dsSettings.Tables["MruList"].NewRow();
                    row["Filename"] = strMRUFilename;
                    m_dsSettings.Tables["MruList"].Rows.Add(row);
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
            }

            m_logClass.LogRoutineOut(strRoutineName);
            return;
        }

		/// <summary>
		/// Cursor shared by the first and next getters. It is not reset when rows are added or
		/// cleared, so GetFirstFilenameInMRUList should start each walk.
		/// </summary>
		int m_iMRUFilenameRowIndex;

		/// <summary>
		/// Returns "" when the cursor is past the last row or the entry is empty, so callers stop
		/// at the first "". Example with two rows: first gives row 0, next gives row 1, and the
		/// next call sets the index to 2, where 2 &gt;= 3 fails and "" is returned.
		/// </summary>
		private string GetFilenameInMRUList(bool bFirst)
		{
			string strRoutineName = "GetFilenameInMRUList()";
			string strMRUFilename = "";

			m_logClass.LogRoutineIn(strRoutineName);
			strMRUFilename = "";
			try
			{
				if (m_dsSettings != null)
				{
					if (bFirst)
					{
						m_iMRUFilenameRowIndex = 0;
					}
					else
					{
						m_iMRUFilenameRowIndex++;
					}
					// The row count must be at least index + 1 for the index to be valid. Repeated
					// calls past the end keep raising the index but always return "".
					if (m_dsSettings.Tables["MruList"].Rows.Count >= (m_iMRUFilenameRowIndex + 1))
					{
						DataRow row = m_dsSettings.Tables["MruList"].Rows[m_iMRUFilenameRowIndex];
						if (row != null)
						{
							object attribute = row["Filename"];
							if (attribute != null)
							{
								// An empty Filename ends the walk early, so callers do not see any
								// entries after it.
								if (attribute.ToString() != "")
								{
									strMRUFilename = attribute.ToString();
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);
			return strMRUFilename;
		}
	}
}
