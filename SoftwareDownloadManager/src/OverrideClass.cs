/*
 * Holds per-machine override and debug settings kept in an INI file named Override.ini in the
 * application data directory, and exposes them as properties to the rest of the program. The
 * constructor builds the file's path and, only when that file already exists, ReadOverrideFile
 * parses every [System], [Catalog] and [Debug] key into fields; otherwise the fields keep their
 * initial defaults. A template in which every key is commented out with a leading semicolon can be
 * written on demand, and WriteValue activates a key by stripping that semicolon before storing a
 * value. ReadValue treats a key as active only when no semicolon-prefixed copy remains, and
 * GetOverrideSettings builds a readable summary from it. Fields are filled only at construction
 * and through the setters, so later edits to the file need a new instance to take effect.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Management;
using System.Net;
using System.Windows.Forms;

using IXVEVO.Libraries.TextLog;
using IXVEVO.Libraries.Ini;
using System.Runtime.InteropServices;

namespace SoftwareDownloadManager
{
    /// <summary>
    /// One instance is built from an application data directory and a log. Every file operation
    /// targets the path fixed in the constructor, except GenerateOverrideFilename, which writes to
    /// a path the caller supplies.
    /// </summary>
    public class OverrideClass
    {
        #region Members and Properties

        #region Private Members

        //***************

        private const string constOverrideFilename = "Override.ini";

        //***************
        private const string constSection_System = "System";
        /// <summary>
        /// Key names under [System]. Each string is used for reading, for the template text and for
        /// the ';Key' search in WriteValue and ReadValue, so renaming one changes which line of an
        /// existing file it matches.
        /// </summary>
        private const string constKey_SystemId = "SystemId";
        private const string constKey_SystemModelName = "SystemModelName";
        private const string constKey_MSOSName = "MSOSName";
        private const string constKey_LCID = "LCID";
        private const string constKey_BIOSReleaseDate = "BIOSReleaseDate";
        private const string constKey_BIOSVersionShort = "BIOSVersionShort";

        //***************
        private const string constSection_Catalog = "Catalog";
        /// <summary>
        /// Key under [Catalog]; its value is exposed unchanged through UpdateOverrideFilename.
        /// </summary>
        private const string constKey_UpdateFilename = "UpdateFilename";

        //***************
        private const string constSection_Debug = "Debug";
        /// <summary>
        /// Keys under [Debug]. This section also holds names without the Debug prefix, such as
        /// AllowBiosAutoInstall and KeepConnectionAlive.
        /// </summary>
        private const string constKey_DebugSimulateFirstRun = "DebugSimulateFirstRun";
        private const string constKey_DebugForceUseLocalCatalog = "DebugForceUseLocalCatalog";
        private const string constKey_DebugForceCatalogDownload = "DebugForceCatalogDownload";
        private const string constKey_DebugForceToolDownload = "DebugForceToolDownload";
        private const string constKey_DebugDisregardMd5Mismatch = "DebugDisregardMd5Mismatch";
        private const string constKey_DebugForceUseHttp = "DebugForceUseHttp";
        private const string constKey_IgnoreToolUpdates = "IgnoreToolUpdates";
        private const string constKey_AllowBiosAutoInstall = "AllowBiosAutoInstall";
        private const string constKey_AllowFWAutoInstall = "AllowFWAutoInstall";
        private const string constKey_KeepConnectionAlive = "KeepConnectionAlive";
        private const string constKey_DebugSimulateDpbCompliance = "DebugSimulateDpbCompliance";
        private const string constKey_DebugDriverPack_DoNotUnpack = "DebugDriverPack_DoNotUnpack";
        private const string constKey_DebugDriverPack_StopAndStage = "DebugDriverPack_StopAndStage";
        private const string constKey_ShowBuildDriverPackButton = "ShowBuildDriverPackButton";

        //***************

        private IXVEVO.Libraries.TextLog.LogClass m_logClass;
        /// <summary>
        /// INI accessor bound to the override path. It is assigned only in ReadOverrideFile and
        /// WriteValue, and ReadValue relies on one of them having run first.
        /// </summary>
        private IXVEVO.Libraries.Ini.IniFile m_iniFile;

        /// <summary>
        /// Full path of Override.ini inside the application data directory. It stays empty when the
        /// constructor gets a null or empty directory; File.Exists returns false for an empty path,
        /// so every existence check in this class then reports no file.
        /// </summary>
        private string m_strOverrideFilename = "";

        /// <summary>
        /// These [System] strings start empty and keep that value when no override file is read.
        /// </summary>
        private string m_strSystemId = "";
        private string m_strSystemModelName = "";
        private string m_strMSOSName = "";
        /// <summary>
        /// -1 marks "no usable LCID". ConvertHexToInt also yields -1 for an empty or zero value, or
        /// when its conversion throws, so callers see the same value in each of these cases.
        /// </summary>
        private int m_iLCID = -1;
        private string m_strBIOSReleaseDate = "";
        private string m_strBIOSVersionShort = "";
        private string m_strUpdateOverrideFilename = "";

        /// <summary>
        /// The debug switches start off. ReadOverrideFile sets each one from its [Debug] key when
        /// the text parses as an integer, treating any nonzero value as on.
        /// </summary>
        private bool m_bDebugSimulateFirstRun = false;
        private bool m_bDebugForceCatalogDownload = false;
        private bool m_bDebugForceToolDownload = false;
        private bool m_bDebugForceUseLocalCatalog = false;
        private bool m_bDebugDisregardMd5Mismatch = false;
        private bool m_bDebugForceUseHttp = false;
        private bool m_bDebugForceUseHttps = false;
        private bool m_bIgnoreToolUpdates = false;
        /// <summary>
        /// These three start on, so the override file can only turn them off with an explicit 0. A
        /// value that fails to parse leaves them enabled.
        /// </summary>
        private bool m_bAllowBiosAutoInstall = true;
        private bool m_bAllowFWAutoInstall = true;
        private bool m_bKeepConnectionAlive = true;
        private bool m_bDebugSimulateDpbCompliance = false;
        private bool m_bDebugDriverPack_DoNotUnpack = false;
        private bool m_bDebugDriverPack_StopAndStage = false;
        private bool m_bShowBuildDriverPackButton = false;

        #endregion

        #region Public Members

        /// <summary>
        /// Gets the SystemId
        /// </summary>
        public string SystemId
        {
            // Override for the detected system id, read once from [System]. It is empty when no
            // override file was read at construction.
            get { return m_strSystemId; }
        }

        /// <summary>
        /// Gets the SystemModelName
        /// </summary>
        public string SystemModelName
        {
            get { return m_strSystemModelName; }
        }

        /// <summary>
        /// Gets the MSOSName
        /// </summary>
        public string MSOSName
        {
            get { return m_strMSOSName; }
        }

        /// <summary>
        /// Gets the LCID
        /// </summary>
        public int LCID
        {
            // Already converted from the hex text stored in the file. For example, a stored value
            // of 1A is returned as 26, and -1 means no usable value.
            get { return m_iLCID; }
        }

        /// <summary>
        /// Gets the BIOSReleaseDate
        /// </summary>
        public string BIOSReleaseDate
        {
            get { return m_strBIOSReleaseDate; }
        }

        /// <summary>
        /// Gets the BIOSVersionShort
        /// </summary>
        public string BIOSVersionShort
        {
            get { return m_strBIOSVersionShort; }
        }
        /// <summary>
        /// Gets the UpdateOverrideFilename
        /// </summary>
        public string UpdateOverrideFilename
        {
            // Catalog file name from [Catalog], returned as written. Nothing in this class checks
            // that such a file exists.
            get { return m_strUpdateOverrideFilename; }
        } 

        /// <summary>
        /// Gets the DebugSimulateFirstRun
        /// </summary>
        public bool DebugSimulateFirstRun
        {
            // Read-only. Only the override file can set it, and only while the constructor runs.
            get { return m_bDebugSimulateFirstRun; }
        }

        /// <summary>
        /// Gets the DebugForceCatalogDownload
        /// </summary>
        public bool DebugForceCatalogDownload
        {
            get { return m_bDebugForceCatalogDownload; }
        }

        /// <summary>
        /// Gets or Sets the DebugForceToolDownload
        /// </summary>
        public bool DebugForceToolDownload
        {
            get { return m_bDebugForceToolDownload; }
            // Changes only the in-memory flag. Unlike DebugForceUseLocalCatalog, the new value is
            // not written to the file, so the next instance that reads the file sees the old
            // value.
            set { m_bDebugForceToolDownload = value; }
        }

        /// <summary>
        /// Gets or Sets the DebugForceUseLocalCatalog
        /// </summary>
        public bool DebugForceUseLocalCatalog
        {
            get { return m_bDebugForceUseLocalCatalog; }
            // Persists the change only when the override file already exists. Otherwise only the
            // field changes, and the next instance starts from the default again.
            set 
            { 
                m_bDebugForceUseLocalCatalog = value;
                if (File.Exists(m_strOverrideFilename))
                {
                    // Stores 1 or 0, the encoding ReadOverrideFile parses back into this flag. If
                    // the key is still in its commented template form, WriteValue uncomments it
                    // before writing.
                    WriteValue(constSection_Debug, constKey_DebugForceUseLocalCatalog, ((value) ? "1" : "0"));
                }
            }
        }

        /// <summary>
        /// Gets the DebugDisregardMd5Mismatch
        /// </summary>
        public bool DebugDisregardMd5Mismatch
        {
            get { return m_bDebugDisregardMd5Mismatch; }
        }

        /// <summary>
        /// Gets the DebugForceUseHttp
        /// </summary>
        public bool DebugForceUseHttp
        {
            get { return m_bDebugForceUseHttp; }
        }

        /// <summary>
        /// Gets the DebugForceUseHttps
        /// </summary>
        public bool DebugForceUseHttps
        {
            get { return m_bDebugForceUseHttps; }
        }

        /// <summary>
        /// Gets or Sets the IgnoreToolUpdates
        /// </summary>
        public bool IgnoreToolUpdates
        {
            get { return m_bIgnoreToolUpdates; }
            // Unlike DebugForceUseLocalCatalog, this setter creates the template file first when
            // it is missing, so the choice normally reaches the next run.
            set
            {
                m_bIgnoreToolUpdates = value;
                // The template is written only when no file exists, so an existing file's content
                // is never replaced here.
                if (!OverrideFileExists)
                {
                    GenerateOverrideFilenameIfNecessary();
                }
                // Checked again because template creation can fail: its errors are logged, not
                // thrown. WriteValue also needs an existing file to read.
                if (File.Exists(m_strOverrideFilename))
                {
                    if (value)
                    {
                        WriteValue(constSection_Debug, constKey_IgnoreToolUpdates, "1");
                    }
                    else
                    {
                        WriteValue(constSection_Debug, constKey_IgnoreToolUpdates, "0");
                    }
                }
            }
        }


        /// <summary>
        /// Gets or Sets the AllowBiosAutoInstall
        /// </summary>
        public bool AllowBiosAutoInstall
        {
            get { return m_bAllowBiosAutoInstall; }
            // This setter, and the setters of the properties that follow, change only the field;
            // nothing is written to the override file.
            set { m_bAllowBiosAutoInstall = value; }
        }

        /// <summary>
        /// Gets or Sets the AllowFWAutoInstall
        /// </summary>
        public bool AllowFWAutoInstall
        {
            get { return m_bAllowFWAutoInstall; }
            set { m_bAllowFWAutoInstall = value; }
        }

        /// <summary>
        /// Gets or Sets the KeepConnectionAlive
        /// </summary>
        public bool KeepConnectionAlive
        {
            get { return m_bKeepConnectionAlive; }
            set { m_bKeepConnectionAlive = value; }
        }


        public bool DebugSimulateDpbCompliance
        {
            get { return m_bDebugSimulateDpbCompliance; }
            set { m_bDebugSimulateDpbCompliance = value; }
        }

        public bool DebugDriverPack_DoNotUnpack
        {
            get { return m_bDebugDriverPack_DoNotUnpack; }
            set { m_bDebugDriverPack_DoNotUnpack = value; }
        }

        public bool DebugDriverPack_StopAndStage
        {
            get { return m_bDebugDriverPack_StopAndStage; }
            set { m_bDebugDriverPack_StopAndStage = value; }
        }

        public bool ShowBuildDriverPackButton
        {
            get { return m_bShowBuildDriverPackButton; }
            set { m_bShowBuildDriverPackButton = value; }
        }

        /// <summary>
        /// Gets the OverrideFilename
        /// </summary>
        public string GetOverrideFilename
        {
            // Returns the bare file name constant, not the full path held in
            // m_strOverrideFilename.
            get { return constOverrideFilename; }
        }

        public bool OverrideFileExists
        {
            get
            {
                // Checks the disk on every call rather than caching. The result therefore reflects
                // files created or deleted after construction, including by
                // GenerateOverrideFilenameIfNecessary and DeleteOverrideFile.
                return File.Exists(m_strOverrideFilename);
            }
        }

        #endregion
        #endregion

        #region Constructors
        /// <summary>
        /// Default Constructor for OverrideClass
        /// </summary>
        /// <param name="strAppDataDirectory">application data directory as a string</param>
        /// <param name="logClass">reference to the LogClass</param>
        public OverrideClass(string strAppDataDirectory, IXVEVO.Libraries.TextLog.LogClass logClass)
        {
            // The log is stored before anything else, because ReadOverrideFile and every helper
            // log through it.
            m_logClass = logClass;
            // With no directory, no path is built, the file is never read and every property keeps
            // its field default.
            if (!string.IsNullOrEmpty(strAppDataDirectory))
            {
                m_strOverrideFilename = Path.Combine(strAppDataDirectory, constOverrideFilename);
                if (File.Exists(m_strOverrideFilename))
                {
                    m_logClass.LogStatus(string.Format("System override file found: [{0:s}]", m_strOverrideFilename));
                    // This is the only place the file is parsed, so the properties reflect the
                    // file as it was at construction.
                    ReadOverrideFile();
                }
            }
        }

        #endregion

        #region Public Methods

        #region Create/Read/Write/Delete Override File

        public void GenerateOverrideFilenameIfNecessary()
        {
            string strMethodName = "GenerateOverrideFilenameIfNecessary()";
            m_logClass.LogRoutineIn(strMethodName);
            try
            {
                // Calling this when the file already exists changes nothing, because
                // WriteOverrideFilename skips existing files.
                WriteOverrideFilename(m_strOverrideFilename);
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown. A caller that must know whether the file
                // was written has to check OverrideFileExists afterwards.
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, ex.Message));
            }
            m_logClass.LogRoutineOut(strMethodName);
        }


        /// <summary>
        /// Writes the template to any path the caller chooses without changing
        /// m_strOverrideFilename. Later reads and writes in this instance still use the application
        /// data path.
        /// </summary>
        public void GenerateOverrideFilename(string strFilename)
        {
            string strMethodName = "GenerateOverrideFilename()";
            m_logClass.LogRoutineIn(strMethodName);
            try
            {
                WriteOverrideFilename(strFilename);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, ex.Message));
            }
            m_logClass.LogRoutineOut(strMethodName);
        }


        /// <summary>
        /// The result comes back through the out parameter. It is empty when the file is missing or
        /// no key is active; otherwise it holds lines of the form "Key: [value]", each ending in a
        /// newline, in the order of the calls below.
        /// </summary>
        public void GetOverrideSettings(out string strOverrides)
        {
            string strMethodName = "GetOverrideSettings()";
            // Set first so that a missing file yields an empty string. If an exception stops the
            // sequence part way, the lines gathered so far are kept.
            strOverrides = "";
            m_logClass.LogRoutineIn(strMethodName);
            try
            {
                // Without the file nothing is read, and the out value stays empty.
                if (File.Exists(m_strOverrideFilename))
                {
                    // Each call rereads the whole file through ReadValue, so the summary shows the
                    // file's current content, not the values parsed at construction.
                    strOverrides = strOverrides + DisplayKeyIfActive(constSection_System, constKey_SystemId);
                    strOverrides = strOverrides + DisplayKeyIfActive(constSection_System, constKey_SystemId);
                    strOverrides = strOverrides + DisplayKeyIfActive(constSection_System, constKey_SystemModelName);
                    strOverrides = strOverrides + DisplayKeyIfActive(constSection_System, constKey_MSOSName);
                    strOverrides = strOverrides + DisplayKeyIfActive(constSection_System, constKey_LCID);
                    strOverrides = strOverrides + DisplayKeyIfActive(constSection_System, constKey_BIOSReleaseDate);
                    strOverrides = strOverrides + DisplayKeyIfActive(constSection_System, constKey_BIOSVersionShort);
                    //----------------------------------------
                    strOverrides = strOverrides + DisplayKeyIfActive(constSection_Catalog, constKey_UpdateFilename);
                    //----------------------------------------
                    strOverrides = strOverrides + DisplayKeyIfActive(constSection_Debug, constKey_DebugSimulateFirstRun);
                    strOverrides = strOverrides + DisplayKeyIfActive(constSection_Debug, constKey_DebugForceUseLocalCatalog);
                    strOverrides = strOverrides + DisplayKeyIfActive(constSection_Debug, constKey_DebugForceCatalogDownload);
                    strOverrides = strOverrides + DisplayKeyIfActive(constSection_Debug, constKey_DebugForceToolDownload);
                    strOverrides = strOverrides + DisplayKeyIfActive(constSection_Debug, constKey_DebugDisregardMd5Mismatch);
                    strOverrides = strOverrides + DisplayKeyIfActive(constSection_Debug, constKey_DebugForceUseHttp);
                    strOverrides = strOverrides + DisplayKeyIfActive(constSection_Debug, constKey_IgnoreToolUpdates);
                    strOverrides = strOverrides + DisplayKeyIfActive(constSection_Debug, constKey_AllowBiosAutoInstall);
                    strOverrides = strOverrides + DisplayKeyIfActive(constSection_Debug, constKey_AllowFWAutoInstall);
                    strOverrides = strOverrides + DisplayKeyIfActive(constSection_Debug, constKey_KeepConnectionAlive);
                    strOverrides = strOverrides + DisplayKeyIfActive(constSection_Debug, constKey_DebugSimulateDpbCompliance);
                    strOverrides = strOverrides + DisplayKeyIfActive(constSection_Debug, constKey_DebugDriverPack_DoNotUnpack);
                    strOverrides = strOverrides + DisplayKeyIfActive(constSection_Debug, constKey_DebugDriverPack_StopAndStage);
                    strOverrides = strOverrides + DisplayKeyIfActive(constSection_Debug, constKey_ShowBuildDriverPackButton);
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, ex.Message));
            }
            m_logClass.LogRoutineOut(strMethodName);
        }

        /// <summary>
        /// Removes the file only. Fields already read keep their values until a new instance is
        /// created.
        /// </summary>
        public void DeleteOverrideFile()
        {
            string strMethodName = "GetOverrideSettings()";
            m_logClass.LogRoutineIn(strMethodName);
            try
            {
                if (File.Exists(m_strOverrideFilename))
                {
                    File.Delete(m_strOverrideFilename);
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, ex.Message));
            }
            m_logClass.LogRoutineOut(strMethodName);
        }

        #endregion

        #endregion

        #region Routines (both private and protected)
        /// <summary>
        /// WriteOverrideFilename writes the initial template for the override file (if it doesn't already exist).
        /// </summary>
        /// <param name="strFilename">string containing the filename of the override file</param>
        private void WriteOverrideFilename(string strFilename)
        {
            string strMethodName = "WriteOverrideFilename()";
            StreamWriter sw = null;
            m_logClass.LogRoutineIn(strMethodName);
            try
            {
                // An existing file, edited or not, is left untouched; only a missing file receives
                // the template.
                if (!File.Exists(strFilename))
                {
                    // File.CreateText throws when the directory does not exist. The catch below
                    // logs that, and no file is created.
                    sw = File.CreateText(strFilename);

                    // These lines contain no placeholders, so string.Format returns them
                    // unchanged; only the key lines further down substitute a key name.
                    sw.WriteLine(string.Format(@"; NOTE: This is a sample SDM override file."));
                    sw.WriteLine(string.Format(@"; IMPORTANT: Uncomment the appropriate sections and keys to achieve the desired behavior."));
                    sw.WriteLine(string.Format(@"; IMPORTANT: Save to the appropriate directory."));
                    sw.WriteLine(string.Format(@"; IMPORTANT: Restart SDM for overrides to take effect."));
                    sw.WriteLine(string.Format(@""));

                    // Write followed by an empty WriteLine produces the same single header line
                    // that the other sections get from one WriteLine.
                    sw.Write(string.Format(@"[{0:s}]", constSection_System));
                    sw.WriteLine(string.Format(@""));
                    sw.WriteLine(string.Format(@"; Uncomment the next line to override the detected system Id."));
                    // Every key line is written as a semicolon directly followed by the key name.
                    // WriteValue and ReadValue search for exactly this ';Key' text, so adding a
                    // space or changing the prefix would stop them from recognizing and activating
                    // the key.
                    sw.WriteLine(string.Format(@";{0:s}=30C5", constKey_SystemId));
                    sw.WriteLine(string.Format(@""));
                    sw.WriteLine(string.Format(@"; Uncomment the next line to override the detected system model name."));
                    sw.WriteLine(string.Format(@";{0:s}=HP Compaq 8510w", constKey_SystemModelName));
                    sw.WriteLine(string.Format(@""));
                    sw.WriteLine(string.Format(@"; NOTE: the above two settings must match each other in the catalog or the system will not be detected."));
                    sw.WriteLine(string.Format(@""));
                    sw.WriteLine(string.Format(@"; Uncomment the next line to override the detected Microsoft Windows operating system."));
                    sw.WriteLine(string.Format(@";{0:s}=Microsoft Windows Vista Business Edition, 32-bit", constKey_MSOSName));
                    sw.WriteLine(string.Format(@""));
                    sw.WriteLine(string.Format(@"; Uncomment the next line to override the detected LCID (in hex)."));
                    // The sample LCID is written in hex because ReadOverrideFile converts it with
                    // ConvertHexToInt, not as a decimal number.
                    sw.WriteLine(string.Format(@";{0:s}=0409", constKey_LCID));
                    sw.WriteLine(string.Format(@""));
                    sw.WriteLine(string.Format(@"; Uncomment the next line to override the detected BIOS Release Date."));
                    sw.WriteLine(string.Format(@";{0:s}=12/09/2010", constKey_BIOSReleaseDate));
                    sw.WriteLine(string.Format(@""));
                    sw.WriteLine(string.Format(@"; Uncomment the next line to override the detected BIOS Version Short."));
                    sw.WriteLine(string.Format(@";{0:s}=F.0F", constKey_BIOSVersionShort));
                    sw.WriteLine(string.Format(@""));

                    sw.WriteLine(string.Format(@"[{0:s}]", constSection_Catalog));
                    sw.WriteLine(string.Format(@"; Uncomment the next line to override the update file used."));
                    sw.WriteLine(string.Format(@";{0:s}=ProductCatalogUpdate_Multi.xml", constKey_UpdateFilename));
                    sw.WriteLine(string.Format(@""));

                    sw.WriteLine(string.Format(@"[{0:s}]", constSection_Debug));
                    sw.WriteLine(string.Format(@"; Uncomment the next line to simulate how SDM would run for first time."));
                    // Switches are parsed as integers: 1 turns one on and 0 turns it off, and any
                    // other nonzero number also counts as on.
                    sw.WriteLine(string.Format(@";{0:s}=1", constKey_DebugSimulateFirstRun));
                    sw.WriteLine(string.Format(@""));
                    sw.WriteLine(string.Format(@"; ////////////////////////////////////////////"));
                    sw.WriteLine(string.Format(@"; NOTE: the two settings below cannot be both set to true (1).  However, both can be set to false (0)."));
                    sw.WriteLine(string.Format(@""));
                    sw.WriteLine(string.Format(@"; Uncomment the next line to use the local catalog. In other words, do NOT download the catalog."));
                    sw.WriteLine(string.Format(@";{0:s}=1", constKey_DebugForceUseLocalCatalog));
                    sw.WriteLine(string.Format(@""));
                    sw.WriteLine(string.Format(@"; Uncomment the next line to force the catalog to download."));
                    sw.WriteLine(string.Format(@";{0:s}=1", constKey_DebugForceCatalogDownload));
                    sw.WriteLine(string.Format(@""));
                    sw.WriteLine(string.Format(@"; NOTE: the above two settings cannot be both set to true (1).  However, both can be set to false (0)."));
                    sw.WriteLine(string.Format(@"; \\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\"));
                    sw.WriteLine(string.Format(@""));
                    sw.WriteLine(string.Format(@"; Uncomment the next line to force the tool to download."));
                    sw.WriteLine(string.Format(@";{0:s}=1", constKey_DebugForceToolDownload));
                    sw.WriteLine(string.Format(@""));
                    sw.WriteLine(string.Format(@"; Uncomment the next line to disregard an Md5 value mismatch."));
                    sw.WriteLine(string.Format(@";{0:s}=1", constKey_DebugDisregardMd5Mismatch));
                    sw.WriteLine(string.Format(@""));
                    sw.WriteLine(string.Format(@"; Uncomment the next line to force the application to use http protocol instead of ftp."));
                    sw.WriteLine(string.Format(@";{0:s}=1", constKey_DebugForceUseHttp));
                    sw.WriteLine(string.Format(@""));
                    sw.WriteLine(string.Format(@"; Uncomment the next line to force the application to ignore tool updates."));
                    sw.WriteLine(string.Format(@";{0:s}=1", constKey_IgnoreToolUpdates));
                    sw.WriteLine(string.Format(@""));
                    sw.WriteLine(string.Format(@"; Uncomment the next line to allow SSM to install BIOS QuaraTixs."));
                    sw.WriteLine(string.Format(@";{0:s}=1", constKey_AllowBiosAutoInstall));
                    sw.WriteLine(string.Format(@""));
                    sw.WriteLine(string.Format(@"; Uncomment the next line to allow firmware to install BIOS QuaraTixs."));
                    sw.WriteLine(string.Format(@";{0:s}=1", constKey_AllowFWAutoInstall));
                    sw.WriteLine(string.Format(@""));
                    sw.WriteLine(string.Format(@"; Uncomment the next line to force FtpWebRequest to not keep the connection alive."));
                    // KeepConnectionAlive starts on in its field, so its sample value is 0, the
                    // value that changes behavior.
                    sw.WriteLine(string.Format(@";{0:s}=0", constKey_KeepConnectionAlive));
                    sw.WriteLine(string.Format(@""));
                    sw.WriteLine(string.Format(@"; Uncomment the next line to simulate DPB compliance."));
                    sw.WriteLine(string.Format(@";{0:s}=1", constKey_DebugSimulateDpbCompliance));
                    sw.WriteLine(string.Format(@""));
                    sw.WriteLine(string.Format(@"; Uncomment the next line to stage unpack for Driver Pack Build."));
                    sw.WriteLine(string.Format(@"; This will prevent unpacking and expect that the Unpack directory is staged."));
                    sw.WriteLine(string.Format(@";{0:s}=1", constKey_DebugDriverPack_DoNotUnpack));
                    sw.WriteLine(string.Format(@""));
                    sw.WriteLine(string.Format(@"; Uncomment the next line to inject altered DPB files into the driver pack building process."));
                    sw.WriteLine(string.Format(@";{0:s}=1", constKey_DebugDriverPack_StopAndStage));
                    sw.WriteLine(string.Format(@""));
                    sw.WriteLine(string.Format(@"; ////////////////////////////////////////////"));
                    sw.WriteLine(string.Format(@";"));
                    sw.WriteLine(string.Format(@"; To use Driver Pack Build staging, do the following:"));
                    sw.WriteLine(string.Format(@";"));
                    sw.WriteLine(string.Format(@";   1) Enable DebugDriverPack_DoNotUnpack in override file."));
                    sw.WriteLine(string.Format(@";   2) Enable DebugDriverPack_StopAndStage in override file."));
                    sw.WriteLine(string.Format(@";   3) Create [C:\ProgramData\HP\HP QuaraTixDownload Manager\DPBStage] directory."));
                    sw.WriteLine(string.Format(@";   4) For every CVA file to be staged, create a directory under the above with the QuaraTix number."));
                    sw.WriteLine(string.Format(@";   5) Create the DPB file under the above QuaraTix Number directory with the desired settings that are to be tested."));
                    sw.WriteLine(string.Format(@";   6) When selecting QuaraTixs make sure the ones in the stage directory are selected."));
                    sw.WriteLine(string.Format(@";   7) Perform a driver pack build."));
                    sw.WriteLine(string.Format(@";"));
                    sw.WriteLine(string.Format(@"; \\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\"));
                    sw.WriteLine(string.Format(@""));
                    sw.WriteLine(string.Format(@"; Uncomment to default to showing the driver pack button."));
                    sw.WriteLine(string.Format(@";{0:s}=0", constKey_ShowBuildDriverPackButton));
                    sw.WriteLine(string.Format(@""));
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, ex.Message));
            }

            // Reached after the write and after an exception during it, so a partly written file
            // is still flushed and closed.
            if (sw != null)
            {
                sw.Flush();
                sw.Close();
            }
            m_logClass.LogRoutineOut(strMethodName);
        }

        /// <summary>
        /// WriteValue writes a value to the override file.
        /// </summary>
        /// <param name="strSection">string containing name of section where key will be written</param>
        /// <param name="strKey">string containg key name</param>
        /// <param name="strValue">string containing the value name</param>
        private void WriteValue(string strSection, string strKey, string strValue)
        {
            string strMethodName = "WriteValue()";
            m_logClass.LogRoutineIn(strMethodName);
            try
            {
                string strOverride;
                // The whole file is read into memory so that the commented key can be found and
                // rewritten in one pass.
                using (StreamReader sr = new StreamReader(m_strOverrideFilename))
                {
                    strOverride = sr.ReadToEnd();
                }
                // Only the ';Key' form is searched, matching the template's commented key lines.
                // Explanatory comments such as "; Uncomment..." have a space after the semicolon
                // and are not hit.
                string strSearch = string.Format(@";{0:s}", strKey);
                if (strOverride.Contains(strSearch))
                {
                    // Replace changes every occurrence in the text. With the template, for
                    // example, ';DebugForceUseHttp=1' becomes 'DebugForceUseHttp=1', an active
                    // line still carrying the sample value until the INI write below.
                    strOverride = strOverride.Replace(strSearch, strKey);
                    if (File.Exists(m_strOverrideFilename))
                    {
                        // The file is deleted and recreated with the edited text before the INI
                        // write, so the key line is already active when IniWriteValue runs.
                        File.Delete(m_strOverrideFilename);
                    }
                    StreamWriter sw = File.CreateText(m_strOverrideFilename);
                    sw.Write(strOverride);
                    sw.Flush();
                    sw.Close();
                }

                // A fresh accessor is bound after the rewrite. This also gives ReadValue an
                // accessor when the file was created after construction.
                m_iniFile = new IXVEVO.Libraries.Ini.IniFile(m_strOverrideFilename);
                m_iniFile.IniWriteValue(strSection, strKey, strValue);

                m_logClass.LogStatus(string.Format("  DebugForceUseLocalCatalog: [{0:s}]", (m_bDebugForceUseLocalCatalog) ? "On" : "Off"));
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, ex.Message));
            }
            m_logClass.LogRoutineOut(strMethodName);
        }

        /// <summary>
        /// ReadValue reads a value from the override file.
        /// </summary>
        /// <param name="strSection">string containing name of section where key will be read</param>
        /// <param name="strKey">string containg key name</param>
        private string ReadValue(string strSection, string strKey)
        {
            string strMethodName = "ReadValue()";
            m_logClass.LogRoutineIn(strMethodName);
            // Empty is the value returned for inactive keys and on any failure.
            string strValue = "";
            try
            {
                string strOverride;
                // The raw text is checked before the INI accessor is asked, so a key that exists
                // only as a commented template line can be told apart from an active one.
                using (StreamReader sr = new StreamReader(m_strOverrideFilename))
                {
                    strOverride = sr.ReadToEnd();
                }
                string strSearch = string.Format(@";{0:s}", strKey);
                // A key counts as active only when no ';Key' text exists anywhere in the file and
                // the bare name does. An untouched template returns empty for every key; after
                // WriteValue has uncommented a key, this returns what the accessor reads for it. A
                // key present both commented and uncommented returns empty.
                if ((!strOverride.Contains(strSearch)) && (strOverride.Contains(strKey)))
                {
                    // Uses m_iniFile, which only ReadOverrideFile or WriteValue set. An exception
                    // from it is logged, and empty is returned.
                    strValue = m_iniFile.IniReadValue(strSection, strKey);
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, ex.Message));
            }
            m_logClass.LogRoutineOut(strMethodName);
            return strValue;
        }

        /// <summary>
        /// DisplayKeyIfActive displays a key if the key is active not commented out.
        /// </summary>
        /// <param name="strSection">string containing name of section where key will be read</param>
        /// <param name="strKey">string containg key name</param>
        private string DisplayKeyIfActive(string strSection, string strKey)
        {
            string strLog = "";

            try
            {
                // Empty means inactive or unreadable, so such keys add nothing to the summary.
                string strValue = ReadValue(strSection, strKey);
                if (!string.IsNullOrEmpty(strValue))
                {
                    // Produces one line such as "DebugForceUseHttp: [1]" followed by a newline.
                    strLog += string.Format("{0:s}: [{1:s}]\n", strKey, strValue);
                }

            }
            catch (Exception)
            {
            }
            return strLog;
        }

        /// <summary>
        /// ReadOverrideFile reads all the key:value sets in the override file if the override file exists.
        /// </summary>
        private void ReadOverrideFile()
        {
            string strMethodName = "ReadOverrideFile()";

            m_logClass.LogRoutineIn(strMethodName);
            try
            {
                // Binding the accessor here also lets later ReadValue calls work without a
                // WriteValue first.
                m_iniFile = new IXVEVO.Libraries.Ini.IniFile(m_strOverrideFilename);
                m_logClass.LogStatus(string.Format("Ini file set: [{0:s}]", m_strOverrideFilename));

                //------------------------------
                m_strSystemId = m_iniFile.IniReadValue(constSection_System, constKey_SystemId);
                m_logClass.LogStatus(string.Format("  System Id found: [{0:s}]", m_strSystemId));
                m_strSystemModelName = m_iniFile.IniReadValue(constSection_System, constKey_SystemModelName);
                m_logClass.LogStatus(string.Format("  System Model Name found: [{0:s}]", m_strSystemModelName));
                m_strMSOSName = m_iniFile.IniReadValue(constSection_System, constKey_MSOSName);
                m_logClass.LogStatus(string.Format("  MS Operating System found: [{0:s}]", m_strMSOSName));
                m_strBIOSReleaseDate = m_iniFile.IniReadValue(constSection_System, constKey_BIOSReleaseDate);
                m_logClass.LogStatus(string.Format("  BIOS Release Date found: [{0:s}]", m_strBIOSReleaseDate));
                m_strBIOSVersionShort = m_iniFile.IniReadValue(constSection_System, constKey_BIOSVersionShort);
                m_logClass.LogStatus(string.Format("  BIOS Version Short found: [{0:s}]", m_strBIOSVersionShort));

                // The LCID is stored as hex text. For example, '1A' becomes 26, while an empty or
                // '0' value becomes -1.
                string strLCID = m_iniFile.IniReadValue(constSection_System, constKey_LCID);
                m_iLCID = ConvertHexToInt(strLCID);
                m_logClass.LogStatus(string.Format("  LCID found: [{0:d}]", m_iLCID));

                //------------------------------
                m_strUpdateOverrideFilename = m_iniFile.IniReadValue(constSection_Catalog, constKey_UpdateFilename);
                m_logClass.LogStatus(string.Format("  Update File: [{0:s}]", m_strUpdateOverrideFilename));

                //------------------------------
                string strDebugSimulateFirstRun = m_iniFile.IniReadValue(constSection_Debug, constKey_DebugSimulateFirstRun);
                // Every switch below follows this pattern. Convert.ToInt32 parses the text as
                // decimal, nonzero means on, and a parse failure is swallowed so the field keeps
                // its default. For example, '1' or '2' turns the switch on, '0' turns it off, and
                // 'on' leaves it unchanged.
                try
                {
                    m_bDebugSimulateFirstRun = (Convert.ToInt32(strDebugSimulateFirstRun) != 0) ? true : false;
                }
                catch (Exception)
                {
                }
                m_logClass.LogStatus(string.Format("  DebugSimulateFirstRun: [{0:s}]", (m_bDebugSimulateFirstRun) ? "On" : "Off"));

                string strDebugForceDownloadCatalog = m_iniFile.IniReadValue(constSection_Debug, constKey_DebugForceCatalogDownload);
                try
                {
                    m_bDebugForceCatalogDownload = (Convert.ToInt32(strDebugForceDownloadCatalog) != 0) ? true : false;
                }
                catch (Exception)
                {
                }
                m_logClass.LogStatus(string.Format("  DebugForceCatalogDownload: [{0:s}]", (m_bDebugForceCatalogDownload) ? "On" : "Off"));

                string strDebugForceUseLocalCatalog = m_iniFile.IniReadValue(constSection_Debug, constKey_DebugForceUseLocalCatalog);
                try
                {
                    m_bDebugForceUseLocalCatalog = (Convert.ToInt32(strDebugForceUseLocalCatalog) != 0) ? true : false;
                }
                catch (Exception)
                {
                }
                m_logClass.LogStatus(string.Format("  DebugForceUseLocalCatalog: [{0:s}]", (m_bDebugForceUseLocalCatalog) ? "On" : "Off"));

                string strDebugForceToolDownload = m_iniFile.IniReadValue(constSection_Debug, constKey_DebugForceToolDownload);
                try
                {
                    m_bDebugForceToolDownload = (Convert.ToInt32(strDebugForceToolDownload) != 0) ? true : false;
                }
                catch (Exception)
                {
                }
                m_logClass.LogStatus(string.Format("  DebugForceToolDownload: [{0:s}]", (m_bDebugForceToolDownload) ? "On" : "Off"));

                string strDebugDisregardMd5Mismatch = m_iniFile.IniReadValue(constSection_Debug, constKey_DebugDisregardMd5Mismatch);
                try
                {
                    m_bDebugDisregardMd5Mismatch = (Convert.ToInt32(strDebugDisregardMd5Mismatch) != 0) ? true : false;
                }
                catch (Exception)
                {
                }
                m_logClass.LogStatus(string.Format("  DebugDisregardMd5Mismatch: [{0:s}]", (m_bDebugDisregardMd5Mismatch) ? "On" : "Off"));

                string strDebugForceUseHttp = m_iniFile.IniReadValue(constSection_Debug, constKey_DebugForceUseHttp);
                try
                {
                    m_bDebugForceUseHttp = (Convert.ToInt32(strDebugForceUseHttp) != 0) ? true : false;
                }
                catch (Exception)
                {
                }
                m_logClass.LogStatus(string.Format("  DebugForceUseHttp: [{0:s}]", (m_bDebugForceUseHttp) ? "On" : "Off"));

                string strIgnoreToolUpdates = m_iniFile.IniReadValue(constSection_Debug, constKey_IgnoreToolUpdates);
                try
                {
                    m_bIgnoreToolUpdates = (Convert.ToInt32(strIgnoreToolUpdates) != 0) ? true : false;
                }
                catch (Exception)
                {
                }
                m_logClass.LogStatus(string.Format("  IgnoreToolUpdates: [{0:s}]", (m_bIgnoreToolUpdates) ? "On" : "Off"));

                string strAllowBiosAutoInstall = m_iniFile.IniReadValue(constSection_Debug, constKey_AllowBiosAutoInstall);
                try
                {
                    m_bAllowBiosAutoInstall = (Convert.ToInt32(strAllowBiosAutoInstall) != 0) ? true : false;
                }
                catch (Exception)
                {
                }
                m_logClass.LogStatus(string.Format("  AllowBiosAutoInstall: [{0:s}]", (m_bAllowBiosAutoInstall) ? "On" : "Off"));

                string strAllowFWAutoInstall = m_iniFile.IniReadValue(constSection_Debug, constKey_AllowFWAutoInstall);
                try
                {
                    m_bAllowFWAutoInstall = (Convert.ToInt32(strAllowFWAutoInstall) != 0) ? true : false;
                }
                catch (Exception)
                {
                }
                m_logClass.LogStatus(string.Format("  AllowFWAutoInstall: [{0:s}]", (m_bAllowFWAutoInstall) ? "On" : "Off"));

                string strKeepConnectionAlive = m_iniFile.IniReadValue(constSection_Debug, constKey_KeepConnectionAlive);
                try
                {
                    m_bKeepConnectionAlive = (Convert.ToInt32(strKeepConnectionAlive) != 0) ? true : false;
                }
                catch (Exception)
                {
                }
                m_logClass.LogStatus(string.Format("  KeepConnectionAlive: [{0:s}]", (m_bKeepConnectionAlive) ? "On" : "Off"));

                string strDebugSimulateDpbCompliance = m_iniFile.IniReadValue(constSection_Debug, constKey_DebugSimulateDpbCompliance);
                try
                {
                    m_bDebugSimulateDpbCompliance = (Convert.ToInt32(strDebugSimulateDpbCompliance) != 0) ? true : false;
                }
                catch (Exception)
                {
                }
                m_logClass.LogStatus(string.Format("  DebugSimulateDpbCompliance: [{0:s}]", (m_bDebugSimulateDpbCompliance) ? "On" : "Off"));

                string strDebugDriverPack_DoNotUnpack = m_iniFile.IniReadValue(constSection_Debug, constKey_DebugDriverPack_DoNotUnpack);
                try
                {
                    m_bDebugDriverPack_DoNotUnpack = (Convert.ToInt32(strDebugDriverPack_DoNotUnpack) != 0) ? true : false;
                }
                catch (Exception)
                {
                }
                m_logClass.LogStatus(string.Format("  DebugDriverPack_DoNotUnpack: [{0:s}]", (m_bDebugDriverPack_DoNotUnpack) ? "On" : "Off"));

                string strDebugDriverPack_StopAndStage = m_iniFile.IniReadValue(constSection_Debug, constKey_DebugDriverPack_StopAndStage);
                try
                {
                    m_bDebugDriverPack_StopAndStage = (Convert.ToInt32(strDebugDriverPack_StopAndStage) != 0) ? true : false;
                }
                catch (Exception)
                {
                }
                m_logClass.LogStatus(string.Format("  DebugDriverPack_StopAndStage: [{0:s}]", (m_bDebugDriverPack_StopAndStage) ? "On" : "Off"));

                string strShowBuildDriverPackButton = m_iniFile.IniReadValue(constSection_Debug, constKey_ShowBuildDriverPackButton);
                try
                {
                    m_bShowBuildDriverPackButton = (Convert.ToInt32(strShowBuildDriverPackButton) != 0) ? true : false;
                }
                catch (Exception)
                {
                }
                m_logClass.LogStatus(string.Format("  ShowBuildDriverPackButton: [{0:s}]", (m_bShowBuildDriverPackButton) ? "On" : "Off"));
            }
            catch (Exception ex)
            {
                // An exception here stops parsing part way. Fields already read keep their new
                // values, and the rest keep their defaults.
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, ex.Message));
            }

            m_logClass.LogRoutineOut(strMethodName);
        }

        /// <summary>
        /// ConvertHexToInt converts a hex string to an integer value.
        /// </summary>
        /// <param name="strHexNumber">string containing hex number.</param>
        /// <returns>Integer value or -1 if exception or 0.</returns>
        private int ConvertHexToInt(string strHexNumber)
        {
            string strMethodName = "ConvertHexToInt()";

            // 0 is both the accumulator's starting value and the result checked after the loop.
            int iValue = 0;
            // A character's index in this string is its digit value, 0 to 15.
            string digits = @"0123456789ABCDEF";

            try
            {
                // Characters are processed left to right, multiplying the total by 16 at each
                // step. For '1A': 0*16+1 = 1, then 1*16+10 = 26. A null string throws on Length,
                // and the catch maps that to -1.
                for (int i = 0; i < strHexNumber.Length; i++)
                {
                    // Upper-casing lets a lowercase letter such as 'a' find the same index as 'A'.
                    char x = char.ToUpperInvariant(strHexNumber[i]);
                    int d = digits.IndexOf(x);
                    iValue = iValue * 16 + d;
                }

            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, ex.Message));
                iValue = -1;
            }
            // An empty string, or a value such as '0000', ends at 0 and is reported as -1, so this
            // method never returns 0.
            if (iValue == 0)
            {
                iValue = -1;
            }
            return iValue;
        }
        #endregion
    }
}
