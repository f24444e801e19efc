/*
 * Holds the program's shared run-time state: mode, auto-download choices, progress and cancel
 * flags, update findings, credentials and working folders. Each setting is a plain field behind a
 * get/set property, with no validation or locking, so every holder of the same instance sees a
 * change at once. The constructor keeps the log object, then builds and creates on disk the
 * application-data folder and two working folders under that folder's drive root. Construction
 * must succeed before any of the directory properties are meaningful, and any disk error during it
 * reaches the caller.
 */
using System;
using System.IO;
using IXVEVO.Libraries.TextLog;

namespace SoftwareDownloadManager
{
    public class AppStateClass
    {
        #region ******************** enumerations ********************

        /// <summary>
        /// Result of start-up initialization; the backing field starts at GeneralError, so the
        /// state reports failure until some caller assigns Success.
        /// </summary>
        public enum eInitializationCode
        {
            Success = 0,
            GeneralError = 1,
            Md5Mismatch = 2,
            ProxyAuthenticationRequired = 3
        }

        /// <summary>
        /// Normal and SSMCMode both equal ProductMode (0), so comparing any of the three names
        /// gives the same result.
        /// </summary>
        public enum eAppMode
        {
            ProductMode = 0,
            PersonalMode = 1,
            UpdateMode = 2,
            DriverPackMode = 3,
            // Other names of the product mode: its default columns hold the SSM-Compliant column
            Normal = ProductMode,
            SSMCMode = ProductMode
        }

        /// <summary>
        /// None (-1) means no automatic action. Download shares value 0 with DownOnly, so a switch
        /// cannot list both as case labels; the compiler rejects duplicate case values.
        /// </summary>
        public enum eAutoDownloadAction
        {
            None = -1,
            DownOnly = 0,
            Download = DownOnly,
            DownUnpack = 1,
            DownInstall = 2
        }

        /// <summary>
        /// None (-1) means no automatic selection. Critical is the same value as Ctritcal (0), so
        /// either name works in comparisons, but only one may appear as a switch case label.
        /// </summary>
        public enum eAutoDownloadSelection
        {
            None = -1,
            Ctritcal = 0,
            Critical = Ctritcal,
            Recomm = 1,
            All = 2,
            SSMComp = 3,
            Update = 4,
            Latest = 5
        }

        // The e-mail kinds that SendEmail takes: 0 version, 1 feedback, 2 missing QuaraTixs, 3 error
        public enum EmailType
        {
            ContactHP = 1
        }

        #endregion

        #region ********************constants********************

        /// <summary>
        /// First folder level created under the common application-data folder.
        /// </summary>
        private const string constHPCaption = "HP";
        private const string constApplicationName = "HP QuaraTix Download Manager";
        /// <summary>
        /// Kept relative, with no leading backslash, because Path.Combine discards the drive root
        /// if its second argument is rooted; the constructor joins it to the root of the
        /// application-data path.
        /// </summary>
        private const string constDpbUnpackDirectory = "HPSDM\\upk";
        private const string constDpbBuildDirectory = "HPSDM\\bld";

        #endregion

        #region ******************** private data ********************

        LogClass            m_logClass;
        bool                m_bGraphicsUpdateInProgress;
        bool                m_bDownloadInProgress;
        bool                m_bCancelDownload;

        /// <summary>
        /// Starts as GeneralError rather than Success, so a read before initialization finishes
        /// does not look like success.
        /// </summary>
        eInitializationCode m_eInitializationCode = eInitializationCode.GeneralError;

        /// <summary>
        /// Defaults to true, unlike most flags here, which start false.
        /// </summary>
        bool                m_bHandleAfterCheck = true;
        bool                m_bAutoDownload;
        eAutoDownloadSelection m_eAutoDownloadSelection = eAutoDownloadSelection.All;
        bool m_bRunMinimized;
        bool m_bRunHidden;
        bool m_bAutoReport;
        string              m_strQuaraTixListFilename = "";
        bool                m_bAutoListDownload;
        bool                m_bToolUpdateRequired;
        bool                m_bQuaraTixCvaFileHandled;
        bool                m_bUseEfficientUI;
        eAppMode            m_eAppMode;
        /// <summary>
        /// Defaults to true.
        /// </summary>
        bool                m_bDownloadCvaFiles = true;
        bool                m_bShowLatestQuaraTixs;
        bool                m_bLaunchInstaller;
        bool                m_bBuildDriverPack;
        bool                m_bBuildDriverPacking;
        bool                m_bLaunchExtract;
        /// <summary>
        /// -1 is the start value, so it can be told apart from a count of 0.
        /// </summary>
        int                 m_iNumberOfQuaraTixsToInstall = -1;

        /// <summary>
        /// Replaced in the constructor by the full created path; the empty start value is never
        /// observed after construction.
        /// </summary>
        string              m_strAppDataDirectory = "";
        string              m_strAutoProductConfigurationFilename = "";
        /// <summary>
        /// Starts as None, meaning no automatic action until one is assigned.
        /// </summary>
        eAutoDownloadAction m_eAutoDownloadAction = eAutoDownloadAction.None;
        int                 m_iScheme;

        bool                m_bNewerCatalogFound;
        bool                m_bNewerSchemaFound;
        bool                m_bNewerToolFound;

        bool                m_bEepModeEnabled;
        string              m_strUsername = "";
        string              m_strPassword = "";

        /// <summary>
        /// Set only in the constructor; stays empty if the application-data path has no root.
        /// </summary>
        string              m_strDpbUnpackDirectory = "";
        string              m_strDpbBuildDirectory = "";

        bool                m_bEulaShownOnce;

        /// <summary>
        /// Separate from m_eAppMode; nothing in this class copies one into the other, so callers
        /// must save and restore it themselves.
        /// </summary>
        eAppMode            m_eSavedAppMode;

        #endregion

        #region ******************** properties ********************

        public bool GraphicsUpdateInProgress
        {
            get { return m_bGraphicsUpdateInProgress; }
            set { m_bGraphicsUpdateInProgress = value; }
        }

        public bool DownloadInProgress
        {
            get { return m_bDownloadInProgress; }
            set { m_bDownloadInProgress = value; }
        }

        public bool CancelDownload
        {
            get { return m_bCancelDownload; }
            set { m_bCancelDownload = value; }
        }

        public eInitializationCode InitializationCode
        {
            get { return m_eInitializationCode; }
            set { m_eInitializationCode = value; }
        }

        public bool HandleAfterCheck
        {
            get { return m_bHandleAfterCheck; }
            set { m_bHandleAfterCheck = value; }
        }

        public bool AutoDownload
        {
            get { return m_bAutoDownload; }
            set { m_bAutoDownload = value; }
        }

        public eAutoDownloadSelection AutoDownloadSelection
        {
            get { return m_eAutoDownloadSelection; }
            set { m_eAutoDownloadSelection = value; }
        }

        public bool RunMinimized
        {
            get { return m_bRunMinimized; }
            set { m_bRunMinimized = value; }
        }

        public bool RunHidden
        {
            get { return m_bRunHidden; }
            set { m_bRunHidden = value; }
        }

        public bool AutoReport
        {
            get { return m_bAutoReport; }
            set { m_bAutoReport = value; }
        }

        public string QuaraTixListFilename
        {
            get { return m_strQuaraTixListFilename; }
            set { m_strQuaraTixListFilename = value; }
        }

        public bool AutoListDownload
        {
            get { return m_bAutoListDownload; }
            set { m_bAutoListDownload = value; }
        }

        public bool ToolUpdateRequired
        {
            get { return m_bToolUpdateRequired; }
            set { m_bToolUpdateRequired = value; }
        }

        public bool QuaraTixCvaFileHandled
        {
            get { return m_bQuaraTixCvaFileHandled; }
            set { m_bQuaraTixCvaFileHandled = value; }
        }

        public bool UseEfficientUI
        {
            get { return m_bUseEfficientUI; }
            set { m_bUseEfficientUI = value; }
        }

        public eAppMode AppMode
        {
            get { return m_eAppMode; }
            set { m_eAppMode = value; }
        }

        public bool DownloadCvaFiles
        {
            get { return m_bDownloadCvaFiles; }
            set { m_bDownloadCvaFiles = value; }
        }

        public bool ShowLatestQuaraTixs
        {
            get { return m_bShowLatestQuaraTixs; }
            set { m_bShowLatestQuaraTixs = value; }
        }

        public bool LaunchInstaller
        {
            get { return m_bLaunchInstaller; }
            set { m_bLaunchInstaller = value; }
        }

        public bool BuildDriverPack
        {
            get { return m_bBuildDriverPack; }
            set { m_bBuildDriverPack = value; }
        }

        public bool BuildDriverPacking
        {
            get { return m_bBuildDriverPacking; }
            set { m_bBuildDriverPacking = value; }
        }

        public bool LaunchExtract
        {
            get { return m_bLaunchExtract; }
            set { m_bLaunchExtract = value; }
        }

        public int NumberOfQuaraTixsToInstall
        {
            get { return m_iNumberOfQuaraTixsToInstall; }
            set { m_iNumberOfQuaraTixsToInstall = value; }
        }

        public string AppDataDirectory
        {
            get { return m_strAppDataDirectory; }
            set { m_strAppDataDirectory = value; }
        }

        public string AutoProductConfigurationFilename
        {
            get { return m_strAutoProductConfigurationFilename; }
            set { m_strAutoProductConfigurationFilename = value; }
        }

        public eAutoDownloadAction AutoDownloadAction
        {
            get { return m_eAutoDownloadAction; }
            set { m_eAutoDownloadAction = value; }
        }

        public int Scheme
        {
            get { return m_iScheme; }
            set { m_iScheme = value; }
        }

        public bool NewerCatalogFound
        {
            get { return m_bNewerCatalogFound; }
            set { m_bNewerCatalogFound = value; }
        }

        public bool NewerSchemaFound
        {
            get { return m_bNewerSchemaFound; }
            set { m_bNewerSchemaFound = value; }
        }

        public bool NewerToolFound
        {
            get { return m_bNewerToolFound; }
            set { m_bNewerToolFound = value; }
        }

        public bool EepModeEnabled
        {
            get { return m_bEepModeEnabled; }
            set { m_bEepModeEnabled = value; }
        }

        public string Username
        {
            get { return m_strUsername; }
            set { m_strUsername = value; }
        }

        public string Password
        {
            get { return m_strPassword; }
            set { m_strPassword = value; }
        }

        /// <summary>
        /// Read-only: the value comes from the constructor and is the drive root plus
        /// constDpbUnpackDirectory, or empty if no root was found.
        /// </summary>
        public string DpbUnpackDirectory
        {
            get { return m_strDpbUnpackDirectory; }
        }

        /// <summary>
        /// Read-only, derived the same way as DpbUnpackDirectory but from constDpbBuildDirectory.
        /// </summary>
        public string DpbBuildDirectory
        {
            get { return m_strDpbBuildDirectory; }
        }

        public bool EulaShownOnce
        {
            get { return m_bEulaShownOnce; }
            set { m_bEulaShownOnce = value; }
        }

        public eAppMode SavedApplicationMode
        {
            get { return m_eSavedAppMode; }
            set { m_eSavedAppMode = value; }
        }


        #endregion

        public AppStateClass(LogClass logClass)
        {
            m_logClass = logClass;

            // Each level is checked and created in turn, so the parent exists before the next
            // level is added.
            m_strAppDataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), constHPCaption);
            if (!Directory.Exists(m_strAppDataDirectory))
            {
                Directory.CreateDirectory(m_strAppDataDirectory);
            }
            // The :s specifier has no effect on strings, so this is plain concatenation with a
            // backslash between the two parts.
            m_strAppDataDirectory = string.Format("{0:s}\\{1:s}", m_strAppDataDirectory, constApplicationName);
            if (!Directory.Exists(m_strAppDataDirectory))
            {
                Directory.CreateDirectory(m_strAppDataDirectory);
            }

            // For C:\ProgramData\… this yields C:\; the working folders go beside, not inside, the
            // application-data tree.
            string strPath = Path.GetPathRoot(m_strAppDataDirectory);
            if (!string.IsNullOrEmpty(strPath))
            {
                // Directory.CreateDirectory also creates the intermediate HPSDM folder, so no
                // separate step is needed for it.
                m_strDpbUnpackDirectory = Path.Combine(strPath, constDpbUnpackDirectory);
                if (!Directory.Exists(m_strDpbUnpackDirectory))
                {
                    Directory.CreateDirectory(m_strDpbUnpackDirectory);
                }

                m_strDpbBuildDirectory = Path.Combine(strPath, constDpbBuildDirectory);
                if (!Directory.Exists(m_strDpbBuildDirectory))
                {
                    Directory.CreateDirectory(m_strDpbBuildDirectory);
                }
            }
        }
    }
}
