/*
 * Builds and runs the main window of the download manager. The constructor opens the log and
 * creates the settings, catalog, update, configuration, history and download helpers. It then
 * reads this PC's identity, letting override values replace it, and parses the command line last,
 * so its switches sit on top of the stored settings. formMain_Load runs once: for a user at the
 * screen it checks admin rights and asks for the working mode, then starts the application. The
 * timer, check, sort, drag and combo box handlers share their state through m_ascAppStateClass,
 * m_eApplicationState and one column sorter. Many handlers catch and log their exceptions rather
 * than let them escape.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Drawing.Printing;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using ClassXcopy;
using IXVEVO.Libraries.Download;
using IXVEVO.Libraries.DriverPackBuilder;
using IXVEVO.Libraries.SDMCatalog;
using IXVEVO.Libraries.TextLog;
using IXVEVO.Libraries.WindowsDetect;
using SolutionsFrameworkService.HPDIA.Bits;

namespace SoftwareDownloadManager
{
    public partial class formMain : Form
    {
        #region Types

        // The states follow the constState_ texts of MessageBoxStrings one for one, so that a
        // state indexes its own text in constApplicationStateMessage.
        public enum enumApplicationState
        {
            CatalogDownloadCanceled,
            CatalogDownloadComplete,
            CatalogDownloadError,
            CatalogDownloading,
            CatalogLoaded,
            CatalogLoading,
            CatalogNotLoaded,
            CatalogRead,
            CheckingInstalledQuaraTixs,
            ConfigurationRead,
            CvaDownloadCanceled,
            CvaDownloadComplete,
            CvaDownloadError,
            CvaDownloading,
            DriverPackAnalyzeCanceled,
            DriverPackAnalyzeComplete,
            DriverPackAnalyzeError,
            DriverPackAnalyzing,
            DriverPackBuildCanceled,
            DriverPackBuildComplete,
            DriverPackBuildError,
            DriverPackBuilding,
            DriverPackCompressCanceled,
            DriverPackCompressComplete,
            DriverPackCompressError,
            DriverPackCompressing,
            DriverPackUnpackCanceled,
            DriverPackUnpackComplete,
            DriverPackUnpackError,
            DriverPackUnpacking,
            ReadyForDownload,
            QuaraTixDownloadCanceled,
            QuaraTixDownloadComplete,
            QuaraTixDownloadError,
            QuaraTixDownloading,
            QuaraTixLoading,
            StagingForInstallation,
            Start,
            ToolDownloadCanceled,
            ToolDownloadComplete,
            ToolDownloadError,
            ToolDownloading,
            /// <summary>
            /// Unknown is the value m_eApplicationState starts with. It stays the state until a
            /// step of the application sets another one.
            /// </summary>
            Unknown,
            UpdateDownloadCanceled,
            UpdateDownloadComplete,
            UpdateDownloadError,
            UpdateDownloading
        }

        // How the unpacked QuaraTixs are filed (the unpack options of formConfiguration)
        public enum enumDestinationStructureOption
        {
            /// <summary>
            /// The enum defines only this one option, with the explicit value 0. Any stored option
            /// other than 0 has no named member here.
            /// </summary>
            UnpackQuaraTixIntoDownloadSubdirectory = 0
        }

        /// <summary>
        /// Delegate types matching the shapes of the state, progress, message and sleep methods. An
        /// instance of one can be passed to Control.Invoke, which runs the method on the thread
        /// that owns the window.
        /// </summary>
        public delegate void SetApplicationStateDelegate(enumApplicationState eState);
        public delegate void ShowProgressUIDelegate(bool bVisible);
        public delegate void UpdateProgressUIDelegate(bool bIsDataLoaded);
        public delegate void ShowAndLogMessageDelegate(string strMessage, string strCaption, int iMessageType);
        public delegate void SleepForSecondsDelegate(int iSeconds);

        #endregion

        #region Members

        /// <summary>
        /// Indexed by (int)enumApplicationState. For example, CatalogLoaded has the value 4 and
        /// reads the fifth entry, constState_CatalogLoaded. Both lists hold 47 items. Inserting a
        /// state in only one of them shifts every later state onto its neighbour's text.
        /// </summary>
        private readonly string[] constApplicationStateMessage = new string[]
        {
            MessageBoxStrings.constState_CatalogDownloadCanceled,
            MessageBoxStrings.constState_CatalogDownloadComplete,
            MessageBoxStrings.constState_CatalogDownloadError,
            MessageBoxStrings.constState_CatalogDownloading,
            MessageBoxStrings.constState_CatalogLoaded,
            MessageBoxStrings.constState_CatalogLoading,
            MessageBoxStrings.constState_CatalogNotLoaded,
            MessageBoxStrings.constState_CatalogRead,
            MessageBoxStrings.constState_CheckingInstalledQuaraTixs,
            MessageBoxStrings.constState_ConfigurationRead,
            MessageBoxStrings.constState_CvaDownloadCanceled,
            MessageBoxStrings.constState_CvaDownloadComplete,
            MessageBoxStrings.constState_CvaDownloadError,
            MessageBoxStrings.constState_CvaDownloading,
            MessageBoxStrings.constState_DriverPackAnalyzeCanceled,
            MessageBoxStrings.constState_DriverPackAnalyzeComplete,
            MessageBoxStrings.constState_DriverPackAnalyzeError,
            MessageBoxStrings.constState_DriverPackAnalyzing,
            MessageBoxStrings.constState_DriverPackBuildCanceled,
            MessageBoxStrings.constState_DriverPackBuildComplete,
            MessageBoxStrings.constState_DriverPackBuildError,
            MessageBoxStrings.constState_DriverPackBuilding,
            MessageBoxStrings.constState_DriverPackCompressCanceled,
            MessageBoxStrings.constState_DriverPackCompressComplete,
            MessageBoxStrings.constState_DriverPackCompressError,
            MessageBoxStrings.constState_DriverPackCompressing,
            MessageBoxStrings.constState_DriverPackUnpackCanceled,
            MessageBoxStrings.constState_DriverPackUnpackComplete,
            MessageBoxStrings.constState_DriverPackUnpackError,
            MessageBoxStrings.constState_DriverPackUnpacking,
            MessageBoxStrings.constState_ReadyForDownload,
            MessageBoxStrings.constState_QuaraTixDownloadCanceled,
            MessageBoxStrings.constState_QuaraTixDownloadComplete,
            MessageBoxStrings.constState_QuaraTixDownloadError,
            MessageBoxStrings.constState_QuaraTixDownloading,
            MessageBoxStrings.constState_QuaraTixLoading,
            MessageBoxStrings.constState_StagingForInstallation,
            MessageBoxStrings.constState_Start,
            MessageBoxStrings.constState_ToolDownloadCanceled,
            MessageBoxStrings.constState_ToolDownloadComplete,
            MessageBoxStrings.constState_ToolDownloadError,
            MessageBoxStrings.constState_ToolDownloading,
            MessageBoxStrings.constState_Unknown,
            MessageBoxStrings.constState_UpdateDownloadCanceled,
            MessageBoxStrings.constState_UpdateDownloadComplete,
            MessageBoxStrings.constState_UpdateDownloadError,
            MessageBoxStrings.constState_UpdateDownloading
        };

        /// <summary>
        /// Caption given to the message and prompt boxes raised in this file, such as the
        /// admin-rights warning and the cancel-download prompt.
        /// </summary>
        private const string constHPCaption = "HP";
        /// <summary>
        /// Becomes the window title in the constructor.
        /// </summary>
        private const string constApplicationName = "HP QuaraTix Download Manager";
        private const string constExplorerFilename = "explorer.exe";
        private const string constNotepadFilename = "notepad.exe";
        private const string constFtpString = "ftp://";
        private const string constHttpString = "http://";
        private const string constHttpsString = "https://";
        /// <summary>
        /// Four-digit year, two-digit month and two-digit day joined by dashes. Dates in this
        /// format sort correctly as plain text.
        /// </summary>
        private const string constDateFormat = "yyyy-MM-dd";
        /// <summary>
        /// Row texts compared as they stand. An item in the available list whose first column
        /// equals "Manual install" is not left checked. Instead it sets off the install prompt in
        /// listView_AvailableQuaraTixs_ItemChecked.
        /// </summary>
        private const string constDownloadOnly = "Download only";
        private const string constManualInstall = "Manual install";
        /// <summary>
        /// Status texts shown in the first column of the installed list. The context menu offers
        /// Unhide only when a selected row reads exactly "Hidden".
        /// </summary>
        private const string constSDMStatus_Hidden = "Hidden";
        private const string constSDMStatus_Installed = "Installed";
        private const string constSDMStatus_NotInstalled = "Not installed";
        private const string constSDMStatus_RebootNeeded = "Reboot needed";
        private const string constSDMStatus_InstallError = "Install error";
        private const string constSDMStatus_NotApplicable = "Not applicable";
        /// <summary>
        /// Bare file names without folders. The constructor joins SDM.log to the application data
        /// folder before opening the log.
        /// </summary>
        private const string constQuaraTixListFilename = "QuaraTixList.csv";
        private const string constInstalledStatusFilename = "QuaraTixInstalledStatus.csv";
        private const string constQuaraTixDevicesFilename = "QuaraTixDevices.csv";
        private const string constLogFilename = "SDM.log";
        private const string constLogMessage_HttpFtpProxyBugDetected = "FTP command HTTP proxy limitation detected";
        private const string constLogMessage_QuaraTixFailsafeOff = "QuaraTix failsafe location is not checked";

        // Command-line switches, each given as /<switch>; File and QuaraTixList are followed by
        // their file name, e.g. /File:C:\Configurations\Fleet.sdm
        private const string constArg_Auto = "Auto";
        private const string constArg_AutoMyPC = "AutoMyPC";
        private const string constArg_AutoAll = "AutoAll";
        private const string constArg_AutoBuild = "AutoBuild";
        /// <summary>
        /// Matched as a prefix, not as a whole switch. The text after the colon is the file name,
        /// with any surrounding double quotes trimmed.
        /// </summary>
        private const string constArg_File = "File:";
        private const string constArg_DownOnly = "DownOnly";
        private const string constArg_DownUnpack = "DownUnpack";
        private const string constArg_DownInstall = "DownInstall";
        private const string constArg_SelectRecomm = "SelectRecomm";
        private const string constArg_SelectCritical = "SelectCritical";
        private const string constArg_SelectSSMComp = "SelectSSMComp";
        private const string constArg_SelectUpdate = "SelectUpdate";
        private const string constArg_SelectLatest = "SelectLatest";
        /// <summary>
        /// ForceHttp, ForceHttps and ForceFtp share one branch that sets both replace flags each
        /// time. The last of them on the command line wins, and ForceFtp clears both flags.
        /// </summary>
        private const string constArg_ForceHttp = "ForceHttp";
        private const string constArg_ForceHttps = "ForceHttps";
        private const string constArg_ForceFtp = "ForceFtp";
        private const string constArg_DisableBITS = "DisableBITS";
        private const string constArg_UseAlternateUpdateFile1 = "UseAlternateUpdateFile1";
        private const string constArg_AutoReport = "AutoReport";
        private const string constArg_RunMinimized = "RunMinimized";
        private const string constArg_RunHidden = "RunHidden";
        /// <summary>
        /// Also a prefix switch. Naming a list turns on both list download and automatic download.
        /// </summary>
        private const string constArg_QuaraTixList = "QuaraTixList:";

        /// <summary>
        /// The current step of the application. timer1_Tick uses it to choose which file to watch.
        /// The item-checked handler keeps the download controls off while it is
        /// QuaraTixDownloading.
        /// </summary>
        private enumApplicationState m_eApplicationState = enumApplicationState.Unknown;

        /// <summary>
        /// Helper objects built in the constructor, except where noted, and kept for the form's
        /// life. Each shown construction is given the shared log.
        /// </summary>
        private LogClass m_logClass;
        private OverrideClass m_ocOverrideClass;
        private SettingsClass m_scSettingsClass;
        private CatalogClass m_ccCatalogClass;
        private ConfigurationClass m_ccConfigurationClass;
        private HistoryClass m_hcHistoryClass;
        private HiddenQuaraTixClass m_hscHiddenQuaraTixClass;
        private UpdateClass m_ucUpdateClass;
        private IpListClass m_ipList;
        private DownloadClass m_dcDownloadClass;
        private DpbClass m_dpb;
        private QuaraTixListClass m_slcQuaraTixListClass;
        /// <summary>
        /// One sorter shared by all four list views. Every ColumnClick handler changes its column
        /// and order. A click in one list therefore starts from the column and direction last set
        /// in another.
        /// </summary>
        private ListViewColumnSorter lvwColumnSorter;
        private FormProgress frmProgress;
        private DataTable m_dtStructure;

        // Downloads: the web clients (one for the update, catalog and tool files, five for
        // QuaraTixs), the folder copy, and the BITS jobs
        private WebClient m_wcWebClient;
        private WebClient m_wcWebClient1;
        private WebClient m_wcWebClient2;
        private WebClient m_wcWebClient3;
        private WebClient m_wcWebClient4;
        private WebClient m_wcWebClient5;
        private Semaphore _pool_download;
        private XCopy m_xcopy1;
        /// <summary>
        /// Starts empty rather than null, so items can be added and counted without a null check.
        /// </summary>
        private List<BitsClass> m_BITSInstances = new List<BitsClass>();
        private IBackgroundCopyManager bcm;
        private IBackgroundCopyJob downloadJob;
        private IBackgroundCopyJob2 downloadJob2;
        /// <summary>
        /// Starts as Guid.Empty, which identifies no job.
        /// </summary>
        private Guid DownloadJobId = Guid.Empty;
        private int BCMErrCnt;
        private IsoCreator.IsoCreator m_creator;

        private bool check_for_update;
        private bool m_offlinemode;
        private bool m_bLoadingCheckedNodePaths;
        private bool m_bAllowDirtyFlagSet = true;
        /// <summary>
        /// Set by the first formMain_Load. Any later Load event then returns at once, so the start
        /// sequence runs only once.
        /// </summary>
        private bool m_bLoaded;

        private int m_iCatalogDownloadTries;
        private int m_iToolDownloadTries;
        private int m_iUpdateDownloadTries;
        private int m_iNextDownloadPercent;
        private int m_iNumberOfQuaraTixsDownloaded;
        private int m_iNumberOfQuaraTixsDownloading;
        private int m_iTotalQuaraTixsToDownload;
        private int m_iSSMLaunchIterationNumber;
        private int m_iSourceListViewItemPosition;
        /// <summary>
        /// Length in bytes of the watched download file at the last timer1 tick. A tick that finds
        /// the file no longer than this cancels the download.
        /// </summary>
        private long m_liDownloadedFileSize;

        /// <summary>
        /// These lists start empty rather than null, so they can be added to and counted without a
        /// null check.
        /// </summary>
        private List<string> m_listBadFiles = new List<string>();
        private List<string> m_listBadFilesModels = new List<string>();
        private List<string> m_listBadQuaraTixs = new List<string>();
        private List<string> m_listBadQuaraTixsModels = new List<string>();
        private List<string> m_listFailedQuaraTixs = new List<string>();
        private List<string> m_listLocalQuaraTixs = new List<string>();
        private List<string> m_listQuaraTixsForDownloadOnly = new List<string>();
        private List<Process> m_listUnpacksRunning = new List<Process>();
        private List<BackgroundWorker> m_listDpbUnpacksRunning = new List<BackgroundWorker>();
        private ListViewItem m_lviTargetItem;

        // This PC, as the installed-status checks see it
        private string[] m_arrayDetectedDevices;
        private string m_strSystemID = "";
        private string m_strSystemModelName = "";
        private string m_strMSOSName = "";
        private string m_strSSMOSName = "";
        /// <summary>
        /// Always four upper-case hexadecimal digits. For example, an LCID of 1033 becomes "0409".
        /// </summary>
        private string m_strLCID = "";
        private string m_strBIOSVersionShort = "";
        private string m_strBIOSReleaseDate = "";

        private string m_strCurrentQuaraTixId = "";
        private string m_strSourceFilename = "";
        private string m_strTargetFilename = "";
        private string m_strToolFilename = "";
        private string m_strTempToolFilename = "";
        /// <summary>
        /// The running assembly's version as major.minor.build.revision text, read once when the
        /// form is created.
        /// </summary>
        private string m_strToolVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        private string m_strExtractToolFilename = "";
        private string m_strGuideFilename = "";
        private string m_strLogAttachmentFilename = "";
        private string m_strLogViewerFilename = "";

        #endregion

        #region Constructor

        public formMain()
        {
            // The log and the application state come first: the designer code below already
            // raises the download action combo box events, which read the application state.
            m_logClass = new LogClass();
            // AppStateClass is created from the log before the log is opened. The log file's
            // folder, AppDataDirectory, comes from that object.
            m_ascAppStateClass = new AppStateClass(m_logClass);
            m_logClass.LogOpen(Path.Combine(m_ascAppStateClass.AppDataDirectory, constLogFilename), false);

            InitializeComponent();

            string strRoutineName = "formMain()";
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                Text = constApplicationName;
                // The extract tool is started by name: found beside the program or on the PATH
                m_strExtractToolFilename = "QuaraTixExtract.exe";
                // The guide and the log viewer are looked for beside the executable. The log
                // attachment goes to the user's temporary folder.
                m_strGuideFilename = Path.Combine(Application.StartupPath, "SDM User Guide.pdf");
                m_strLogViewerFilename = Path.Combine(Application.StartupPath, "LogViewer.exe");
                m_strLogAttachmentFilename = Path.Combine(Path.GetTempPath(), "SDM Log.txt");

                m_ocOverrideClass = new OverrideClass(m_ascAppStateClass.AppDataDirectory, m_logClass);
                m_scSettingsClass = new SettingsClass(m_ascAppStateClass.AppDataDirectory, m_logClass);
                // Stored settings are read early, so the command-line switches parsed at the end
                // of the constructor are applied on top of them.
                ReadApplicationSettings();
                m_ccCatalogClass = new CatalogClass(m_ascAppStateClass.AppDataDirectory, m_logClass);
                m_ucUpdateClass = new UpdateClass(m_ascAppStateClass.AppDataDirectory, m_logClass);

                // The default configuration gives the server and the download folder that the
                // update and catalog downloads use before the main screen opens.
                m_ccConfigurationClass = new ConfigurationClass(triStateTreeView_QuaraTixs, listView_RemoteQuaraTixs, listView_LocalQuaraTixs, m_logClass);
                // The default configuration file lives in the application data folder next to the
                // log.
                m_ccConfigurationClass.DefaultFilename = Path.Combine(m_ascAppStateClass.AppDataDirectory, "Default.sdm");
                m_ccConfigurationClass.OpenProductConfiguration(m_ccConfigurationClass.DefaultFilename);
                // Only when ServerOption is 1 is the update address built from the configuration.
                // A DownloadURL of X gives X/ProductCatalogUpdate.xml. With any other value the
                // update class keeps its own address.
                if (m_ccConfigurationClass.ServerOption == 1)
                {
                    m_ucUpdateClass.UpdateUrl = m_ccConfigurationClass.DownloadURL + "/ProductCatalogUpdate.xml";
                }

                m_hcHistoryClass = new HistoryClass(m_ascAppStateClass.AppDataDirectory, m_logClass);
                m_hscHiddenQuaraTixClass = new HiddenQuaraTixClass(m_ascAppStateClass.AppDataDirectory, m_logClass);
                m_ipList = new IpListClass(m_logClass);
                m_dcDownloadClass = new DownloadClass(m_logClass, m_ipList);
                // The keep-alive choice comes from the override file, not from the configuration.
                m_dcDownloadClass.KeepConnectionAlive = m_ocOverrideClass.KeepConnectionAlive;
                // Needs both the download class and the loaded configuration, so it must stay
                // after both are created.
                SetDownloadLogon();
                // Creating the background copy manager instantiates the BITS COM object. If that
                // throws, the catch below skips every later step: the driver pack class, the
                // sorters, this PC's fields and the command line.
                bcm = new BackgroundCopyManager();
                InitializeDriverPackClass();

                // The remote and local lists get the same sorter instance, so sorting one changes
                // the shared column and order for the other.
                lvwColumnSorter = new ListViewColumnSorter();
                listView_RemoteQuaraTixs.ListViewItemSorter = lvwColumnSorter;
                listView_LocalQuaraTixs.ListViewItemSorter = lvwColumnSorter;
                CreateStructureTable();
                SetAllowUnsafeHeaderParsing20();

                // This PC: the override file may stand in for what the platform reports
                CynotroCaslWrapper ccwCaslWrapper = new CynotroCaslWrapper(m_logClass);
                // Each value comes from the override file when the override is set. Otherwise it
                // comes from what the platform reports. For strings, set means not null and not
                // empty.
                m_strSystemID = string.IsNullOrEmpty(m_ocOverrideClass.SystemId) ? ccwCaslWrapper.CynotroSystemId : m_ocOverrideClass.SystemId;
                m_strSystemModelName = string.IsNullOrEmpty(m_ocOverrideClass.SystemModelName) ? ccwCaslWrapper.CynotroModelName : m_ocOverrideClass.SystemModelName;
                m_strMSOSName = string.IsNullOrEmpty(m_ocOverrideClass.MSOSName) ? new WindowsDetectClass(m_logClass).GetOSName() : m_ocOverrideClass.MSOSName;
                // An LCID override counts only when it is above 0. A value of 0 or less falls back
                // to the current culture's LCID.
                m_strLCID = ((m_ocOverrideClass.LCID > 0) ? m_ocOverrideClass.LCID : CultureInfo.CurrentCulture.LCID).ToString("X4");
                m_strBIOSVersionShort = string.IsNullOrEmpty(m_ocOverrideClass.BIOSVersionShort) ? ccwCaslWrapper.BIOSVersionShort : m_ocOverrideClass.BIOSVersionShort;
                m_strBIOSReleaseDate = string.IsNullOrEmpty(m_ocOverrideClass.BIOSReleaseDate) ? ccwCaslWrapper.BIOSReleaseDate : m_ocOverrideClass.BIOSReleaseDate;

                // Parsed last, so switches can change the settings and the update and catalog
                // flags set up above.
                ReadCommandLineArguments();
            }
            catch (Exception exc)
            {
                // A failure anywhere in the try block is only logged. The steps after it are
                // skipped, the fields they would have set keep their initial values, and the form
                // still opens.
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
            }
            m_logClass.LogRoutineOut(strRoutineName);
        }

        /// <summary>
        /// Hands the server logon of the configuration in use to the download class: at the start,
        /// after the options and when a configuration is opened.
        /// </summary>
        private void SetDownloadLogon()
        {
            // Credentials are turned on only when LogonType is 1. The user name and password are
            // handed over in either case.
            m_dcDownloadClass.UseCredentials = (m_ccConfigurationClass.LogonType == 1);
            m_dcDownloadClass.Username = m_ccConfigurationClass.DownloadUser;
            m_dcDownloadClass.Password = m_ccConfigurationClass.DownloadPass;
        }

        /// <summary>
        /// Reads the switches that DisplayCommandLineArguments lists. The automatic modes of /Auto
        /// and /AutoMyPC download and install the latest QuaraTixs unless a /Down or /Select
        /// switch says otherwise.
        /// </summary>
        private void ReadCommandLineArguments()
        {
            string strRoutineName = "ReadCommandLineArguments()";
            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                // GetCommandLineArgs puts the program's own path at index 0, so the loop starts at
                // 1.
                string[] arrayArguments = Environment.GetCommandLineArgs();
                for (int iIndex = 1; iIndex < arrayArguments.Length; iIndex++)
                {
                    // Leading slashes and dashes are stripped, so /Auto, -Auto and --Auto all
                    // match. The comparisons below ignore case.
                    string strArgument = arrayArguments[iIndex].TrimStart('/', '-');
                    // Every argument is logged exactly as typed. This includes arguments that
                    // match no switch, which are otherwise ignored.
                    m_logClass.LogStatus(string.Format("Command-line switch: [{0:s}]", arrayArguments[iIndex]));

                    // Auto and AutoMyPC do the same thing. They turn on automatic download and the
                    // SMB mode, and turn off the build mode.
                    if (IsArgument(strArgument, constArg_Auto) || IsArgument(strArgument, constArg_AutoMyPC))
                    {
                        m_ascAppStateClass.AutoDownload = true;
                        m_scSettingsClass.SwitchToSMBMode = true;
                        m_scSettingsClass.SwitchToBuildMode = false;
                        // Only a selection of All and an action of None are replaced. A /Select or
                        // /Down switch therefore keeps its effect whether it comes before or after
                        // /Auto. For example, /SelectCritical /Auto keeps Critical.
                        if (m_ascAppStateClass.AutoDownloadSelection == AppStateClass.eAutoDownloadSelection.All)
                            m_ascAppStateClass.AutoDownloadSelection = AppStateClass.eAutoDownloadSelection.Latest;
                        if (m_ascAppStateClass.AutoDownloadAction == AppStateClass.eAutoDownloadAction.None)
                            m_ascAppStateClass.AutoDownloadAction = AppStateClass.eAutoDownloadAction.DownInstall;
                    }
                    else if (IsArgument(strArgument, constArg_AutoAll))
                    {
                        m_ascAppStateClass.AutoDownload = true;
                        m_ascAppStateClass.AppMode = AppStateClass.eAppMode.ProductMode;
                        m_scSettingsClass.SwitchToSMBMode = false;
                        m_scSettingsClass.SwitchToBuildMode = false;
                    }
                    else if (IsArgument(strArgument, constArg_AutoBuild))
                    {
                        m_ascAppStateClass.AutoDownload = true;
                        m_scSettingsClass.SwitchToSMBMode = false;
                        m_scSettingsClass.SwitchToBuildMode = true;
                    }
                    else if (strArgument.StartsWith(constArg_File, StringComparison.OrdinalIgnoreCase))
                        m_ascAppStateClass.AutoProductConfigurationFilename = strArgument.Substring(constArg_File.Length).Trim('"');
                    else if (IsArgument(strArgument, constArg_DownOnly))
                        m_ascAppStateClass.AutoDownloadAction = AppStateClass.eAutoDownloadAction.DownOnly;
                    else if (IsArgument(strArgument, constArg_DownUnpack))
                        m_ascAppStateClass.AutoDownloadAction = AppStateClass.eAutoDownloadAction.DownUnpack;
                    else if (IsArgument(strArgument, constArg_DownInstall))
                        m_ascAppStateClass.AutoDownloadAction = AppStateClass.eAutoDownloadAction.DownInstall;
                    else if (IsArgument(strArgument, constArg_SelectRecomm))
                        m_ascAppStateClass.AutoDownloadSelection = AppStateClass.eAutoDownloadSelection.Recomm;
                    else if (IsArgument(strArgument, constArg_SelectCritical))
                        m_ascAppStateClass.AutoDownloadSelection = AppStateClass.eAutoDownloadSelection.Critical;
                    else if (IsArgument(strArgument, constArg_SelectSSMComp))
                        m_ascAppStateClass.AutoDownloadSelection = AppStateClass.eAutoDownloadSelection.SSMComp;
                    else if (IsArgument(strArgument, constArg_SelectUpdate))
                        m_ascAppStateClass.AutoDownloadSelection = AppStateClass.eAutoDownloadSelection.Update;
                    else if (IsArgument(strArgument, constArg_SelectLatest))
                        m_ascAppStateClass.AutoDownloadSelection = AppStateClass.eAutoDownloadSelection.Latest;
                    else if (IsArgument(strArgument, constArg_ForceHttp) || IsArgument(strArgument, constArg_ForceHttps) || IsArgument(strArgument, constArg_ForceFtp))
                    {
                        // The chained assignment gives the catalog and the update class the same
                        // value. /ForceHttp gives true here and false on the next line.
                        // /ForceHttps gives the reverse.
                        m_ccCatalogClass.ReplaceFtpWithHttp = m_ucUpdateClass.ReplaceFtpWithHttp = IsArgument(strArgument, constArg_ForceHttp);
                        m_ccCatalogClass.ReplaceFtpWithHttps = m_ucUpdateClass.ReplaceFtpWithHttps = IsArgument(strArgument, constArg_ForceHttps);
                    }
                    else if (IsArgument(strArgument, constArg_DisableBITS))
                        m_ucUpdateClass.DownloadWithBITS = false;
                    else if (IsArgument(strArgument, constArg_UseAlternateUpdateFile1))
                        m_ascAppStateClass.EepModeEnabled = true;
                    else if (IsArgument(strArgument, constArg_AutoReport))
                    {
                        m_ascAppStateClass.AutoReport = true;
                        m_scSettingsClass.SwitchToSMBMode = true;
                        m_scSettingsClass.SwitchToUpdateMode = true;
                    }
                    else if (IsArgument(strArgument, constArg_RunMinimized))
                        m_ascAppStateClass.RunMinimized = true;
                    else if (IsArgument(strArgument, constArg_RunHidden))
                        m_ascAppStateClass.RunHidden = true;
                    else if (strArgument.StartsWith(constArg_QuaraTixList, StringComparison.OrdinalIgnoreCase))
                    {
                        m_ascAppStateClass.QuaraTixListFilename = strArgument.Substring(constArg_QuaraTixList.Length).Trim('"');
                        m_ascAppStateClass.AutoListDownload = true;
                        m_ascAppStateClass.AutoDownload = true;
                    }
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
            }
            m_logClass.LogRoutineOut(strRoutineName);
        }

        /// <summary>
        /// A whole-string, ordinal, case-insensitive match, so "auto" matches Auto but "AutoX" does
        /// not. The prefix switches File: and QuaraTixList: use StartsWith instead.
        /// </summary>
        private static bool IsArgument(string strArgument, string strSwitch)
        {
            return string.Compare(strArgument, strSwitch, StringComparison.OrdinalIgnoreCase) == 0;
        }

        #endregion

        #region Window Event Handlers

        #region formMain Event Handlers

        private void formMain_Load(object sender, System.EventArgs e)
        {
            const string strMethodName = "formMain_Load()";

            // The start runs once: Mono raises Load again when the window's handle is made anew,
            // as when LaunchInstallMonitor hides the window from the taskbar
            if (m_bLoaded)
            {
                return;
            }
            m_bLoaded = true;

            m_logClass.LogRoutineIn(strMethodName);
            try
            {
                // The rights check and the mode question are for a user at the screen
                if (!m_ascAppStateClass.AutoDownload && !m_ascAppStateClass.AutoReport && !m_ascAppStateClass.RunHidden)
                {
                    // A missing admin right brings only a warning. The start goes on regardless.
                    if (!IsAnAdministrator())
                    {
                        ShowAndLogMessage(MessageBoxStrings.constMessage_AdminRightsRequired, constHPCaption, (int)FormMessageBox.enumMessageType.Warning);
                    }

                    // Which computers the QuaraTixs are for, asked until the user says not to ask
                    // again. Checking this PC for updates works in the personal mode.
                    if (!m_scSettingsClass.DoNotAskSMBModeAgain || m_ocOverrideClass.DebugSimulateFirstRun)
                    {
                        // The dialog's three answers are read after it closes. Update mode turns
                        // SMB mode on as well. For example, SMB off with update on stores SMB on.
                        bool bSwitchToSMBMode, bSwitchToUpdateMode, bDoNotAskSMBModeAgain;
                        using (FormMode frmMode = new FormMode())
                        {
                            frmMode.ShowDialog(this);
                            frmMode.GetFormValues(out bSwitchToSMBMode, out bSwitchToUpdateMode, out bDoNotAskSMBModeAgain);
                        }
                        m_scSettingsClass.SwitchToSMBMode = bSwitchToSMBMode || bSwitchToUpdateMode;
                        m_scSettingsClass.SwitchToUpdateMode = bSwitchToUpdateMode;
                        m_scSettingsClass.DoNotAskSMBModeAgain = bDoNotAskSMBModeAgain;
                    }
                }

                // The colour scheme is applied to the whole form before the application starts.
                // Controls added later by StartApplication may not receive it.
                new SchemeClass(m_logClass).ApplySchemeToControl(this);
                LogDetectedHardwareDevices();

                // StartApplication runs in every mode, automatic or interactive. It follows the
                // hardware device log.
                StartApplication();

                // StartApplication maximizes the window
                if (m_ascAppStateClass.RunMinimized)
                {
                    WindowState = FormWindowState.Minimized;
                }
                // A hidden run hides the window on its paint (formMain_Paint), which a window
                // that its docked panels cover wholly may not get by itself
                if (m_ascAppStateClass.RunHidden)
                {
                    Invalidate();
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
            m_logClass.LogRoutineOut(strMethodName);
        }

        private void formMain_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            const string strMethodName = "formMain_FormClosing()";

            m_logClass.LogRoutineIn(strMethodName);
            try
            {
                // A user who closes during a download is asked whether to cancel it
                if (m_ascAppStateClass.DownloadInProgress && !m_ascAppStateClass.AutoDownload && !m_ascAppStateClass.RunHidden)
                {
                    // Yes cancels the download through the toolbar button's handler, called with
                    // null sender and arguments, and the close goes on. No cancels the close
                    // instead.
                    if (PromptMessage(MessageBoxStrings.constPrompt_CancelDownload, constHPCaption))
                    {
                        toolStripButton_CancelDownload_Click(null, null);
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }

                // Nothing is saved when the close was cancelled. The window stays open, and the
                // log stays open with it.
                if (!e.Cancel)
                {
                    SaveProductConfigurationIfNecessary();
                    // The modes an automatic run switches to are not kept as the user's settings
                    if (!m_ascAppStateClass.AutoDownload && !m_ascAppStateClass.AutoReport)
                    {
                        SaveApplicationSettings();
                    }
                    // The history and the log archive are saved and the IP tally is logged on
                    // every completed close, automatic or not.
                    m_hcHistoryClass.SaveHistoryFileIfNecessary();
                    SaveLogArchive();
                    m_ipList.LogIpTally();
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
            m_logClass.LogRoutineOut(strMethodName);

            // The log is closed last, after the routine's exit is written, and only when the
            // window really closes.
            if (!e.Cancel)
            {
                m_logClass.LogClose();
            }
        }

        private void formMain_Resize(object sender, System.EventArgs e)
        {
            const string strMethodName = "formMain_Resize()";

            try
            {
                // The split container is placed by hand between the menu and tool strips above and
                // the status strip below. For example, a 600-pixel-high client area with a
                // 24-pixel menu, a 25-pixel tool strip and a 22-pixel status strip gives Top 49
                // and Height 529.
                splitContainer1.Left = 0;
                splitContainer1.Top = menuStrip_Main.Height + toolStrip_Main.Height;
                splitContainer1.Width = ClientSize.Width;
                splitContainer1.Height = ClientSize.Height - toolStrip_Main.Height -
                    (menuStrip_Main.Height + statusStrip1.Height);
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }

        private void formMain_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            const string strMethodName = "formMain_Paint()";

            try
            {
                // The window is hidden on every paint while RunHidden is set. Anything that shows
                // and repaints it hides it again.
                if (m_ascAppStateClass.RunHidden == true)
                {
                    Visible = false;
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        } 
    
        /// <summary>
        /// DragEnter and DragOver apply the same test. The cursor shows a copy effect only for file
        /// drops in Normal or DriverPack mode. DragDrop repeats the test rather than rely on the
        /// effect.
        /// </summary>
        private void formMain_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            //
            // By default, refuse any drop.
            //
            e.Effect = DragDropEffects.None;
            //
            // Only act on the drop if it the right kind of data and we are running approved modes.
            // 
            if (e.Data.GetDataPresent(DataFormats.FileDrop) == true)
            {
                if (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.Normal || m_ascAppStateClass.AppMode == AppStateClass.eAppMode.DriverPackMode)
                {
                    //
                    // Otherwise, however, allow it.
                    //
                    e.Effect = DragDropEffects.Copy;
                }
            }
        }

        private void formMain_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;

            if (e.Data.GetDataPresent(DataFormats.FileDrop) == true)
            {
                if (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.Normal || m_ascAppStateClass.AppMode == AppStateClass.eAppMode.DriverPackMode)
                {
                    e.Effect = DragDropEffects.Copy;
                }
            }
        }

        private void formMain_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop) == true)
            {
                if (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.Normal || m_ascAppStateClass.AppMode == AppStateClass.eAppMode.DriverPackMode)
                {
                    //
                    // Extract the data from the DataObject-Container into a string list
                    //
                    string [] FileList = (string[]) e.Data.GetData(DataFormats.FileDrop);

                    if (FileList.Length > 0)
                    {
                        //
                        // For now, we are only going to open the first file in the list.
                        //
                        string strConfigFilename = FileList[0];

                        // File.Exists is false for a folder or a missing path. Such a drop is
                        // ignored without a message.
                        if (System.IO.File.Exists(strConfigFilename) == true)
                        {
                            // The current configuration goes through
                            // SaveProductConfigurationIfNecessary before the dropped file replaces
                            // it. The file is then added to the recently used list.
                            SaveProductConfigurationIfNecessary();
                            OpenProductConfiguration(strConfigFilename);
                            AddFilenameToMruList(strConfigFilename);
                        }
                    }
                }
            }
        }

        #endregion

        #region Timer Event Handlers

        private void timer1_Tick(object sender, System.EventArgs e)
        {
            const string strMethodName = "timer1_Tick()";

            try
            {
                //
                // If the Async process gets bound up, we end it here.
                // We do this by checking the size of the current downloaded
                // file. If the size is incrementing, we let this timer expire.
                // Each time we let it expire we reload it. If the counter expires and
                // we notice the file transfer has stopped completely, we 
                // Cancel the download.
                //
                SetTimeout(0);
                // The timeout is now 0. Only a case that sees the file grow sets it again. A tick
                // that cancels, or that finds a state other than the four downloads, leaves it at
                // 0.
                System.IO.FileInfo fi;

                // A missing file makes FileInfo.Length throw FileNotFoundException. The catch
                // below logs it, and the timeout stays at 0.
                switch (m_eApplicationState)
                {
                    case enumApplicationState.UpdateDownloading:
                        // In all four cases the timeout is set again from the update class's
                        // Timeout value.
                        fi = new System.IO.FileInfo(m_ucUpdateClass.TempUpdateFilename);

                        // For example, the last size is 1,000 bytes and the file now has 4,096:
                        // the size is stored and the timeout set again. If the next tick still
                        // finds 4,096, CancelAsync is called.
                        if (fi.Length <= m_liDownloadedFileSize)
                        {
                            m_wcWebClient.CancelAsync();
                        }
                        else
                        {
                            m_liDownloadedFileSize = fi.Length;
                            SetTimeout(m_ucUpdateClass.Timeout);
                        }
                        break;
                    case enumApplicationState.CatalogDownloading:
                        fi = new System.IO.FileInfo(m_ccCatalogClass.TempCatalogFilename);

                        if (fi.Length <= m_liDownloadedFileSize)
                        {
                            m_wcWebClient.CancelAsync();
                        }
                        else
                        {
                            m_liDownloadedFileSize = fi.Length;
                            SetTimeout(m_ucUpdateClass.Timeout);
                        }
                        break;
                    case enumApplicationState.ToolDownloading:
                        fi = new System.IO.FileInfo(m_strTempToolFilename);

                        if (fi.Length <= m_liDownloadedFileSize)
                        {
                            m_wcWebClient.CancelAsync();
                        }
                        else
                        {
                            m_liDownloadedFileSize = fi.Length;
                            SetTimeout(m_ucUpdateClass.Timeout);
                        }
                        break;
                    case enumApplicationState.QuaraTixDownloading:
                        fi = new System.IO.FileInfo(m_strTargetFilename);

                        if (fi.Length <= m_liDownloadedFileSize)
                        {
                            m_wcWebClient.CancelAsync();
                        }
                        else
                        {
                            m_liDownloadedFileSize = fi.Length;
                            SetTimeout(m_ucUpdateClass.Timeout);
                        }
                        break;
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }

        private void timer2_Tick(object sender, System.EventArgs e)
        {
            const string strMethodName = "timer2_Tick()";

            try
            {
                // Disabled before the switch is made, so each enabling of timer2 leads to exactly
                // one call of SwitchToQuaraTixUpdateMode(false).
                timer2.Enabled = false;
                SwitchToQuaraTixUpdateMode(false);
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }

        #endregion

        #region triStateTreeView_QuaraTixs Event Handlers

        private void treeView_QuaraTixs_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            const string strMethodName = "treeView_Quaratixs_AfterCheck()";

            try
            {
                // TreeViewAction.Unknown marks checks set from code, such as a parent cascading to
                // its children. Only checks made by mouse or keyboard are passed on.
                if (e.Action != TreeViewAction.Unknown)
                {
                    HandleTreeViewAfterCheckEvent(e.Node);
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }

        private void triStateTreeView_QuaraTixs_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            const string strMethodName = "triStateTreeView_QuaraTixs_BeforeCheck()";

            try
            {
                //
                // Expand the node - this allows the check handler to automatically set the  state of all the
                // child nodes.
                //
                if (m_ascAppStateClass.HandleAfterCheck == true)
                {
                    e.Node.Expand();
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }

        private void triStateTreeView_QuaraTixs_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            const string strMethodName = "triStateTreeView_QuaraTixs_AfterCheck()";

            try
            {
                //
                // Only execute this code if the flag is set and we're the leaf node.
                //
                if (m_ascAppStateClass.HandleAfterCheck == true && e.Node.Nodes.Count == 0)
                {
                    // This handler does not filter by action. Leaf checks set from code while
                    // HandleAfterCheck is on are handled too, and parent nodes are skipped.
                    HandleTreeViewAfterCheckEvent(e.Node);
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }

        private void triStateTreeView_QuaraTixs_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            const string strMethodName = "triStateTreeView_QuaraTixs_BeforeExpand()";
            try
            {
                // Runs on every expand attempt, before the node opens. The expand goes ahead even
                // if loading throws, because e.Cancel is never set.
                LoadModelLinkIfNecessary(e.Node);
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
            
        }

        private void treeView_CommonPlatforms_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            // Both list views are refilled on every selection change in the platform tree.
            FillListViews();
        }

        private void listView_RemoteQuaraTixs_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            const string strMethodName = "listView_RemoteQuaraTixs_ItemChecked()";
            try
            {
                // While UseWaitCursor is true the handler does nothing, so the toolbar state and
                // the selected count stay as they were.
                if (UseWaitCursor == false)
                {
                    // The download button and the action box are switched off first. They come
                    // back on only when at least one item is checked across both lists and no
                    // QuaraTix download is running. For example, unchecking the last item leaves
                    // both off.
                    toolStripButton_Download.Enabled = false;
                    toolStripComboBox_DownloadAction.Enabled = false;

                    // The two branches differ only in that DriverPack mode also enables the
                    // find-hardware-ID button.
                    if (m_ascAppStateClass.AppMode != AppStateClass.eAppMode.DriverPackMode)
                    {


                        if (listView_RemoteQuaraTixs.CheckedItems.Count +
                            listView_LocalQuaraTixs.CheckedItems.Count > 0)
                        {
                            if (m_eApplicationState != enumApplicationState.QuaraTixDownloading)
                            {
                                toolStripComboBox_DownloadAction.Enabled = true;
                                toolStripDropDownButton_Select.Visible =
                                    toolStripButton_FindHardwareId.Visible =
                                    toolStripButton_Download.Visible =
                                    toolStripComboBox_DownloadAction.Visible = true;
                                toolStripButton_Download.Enabled = true;
                                toolStripComboBox_DownloadAction.Enabled = true;
                            }
                        }
                    }
                    else
                    {
                        if (listView_RemoteQuaraTixs.CheckedItems.Count +
                            listView_LocalQuaraTixs.CheckedItems.Count > 0)
                        {
                            if (m_eApplicationState != enumApplicationState.QuaraTixDownloading)
                            {
                                toolStripButton_FindHardwareId.Enabled = true;
                                toolStripDropDownButton_Select.Visible =
                                    toolStripButton_FindHardwareId.Visible =
                                    toolStripButton_Download.Visible =
                                    toolStripComboBox_DownloadAction.Visible = true;
                                toolStripButton_Download.Enabled = true;
                                toolStripComboBox_DownloadAction.Enabled = true;
                            }
                        }
                    }
                    // The selected count is refreshed in every case, including while a download
                    // runs.
                    DisplayNumberOfQuaraTixsSelected(m_eApplicationState);
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }


        #endregion

        #region listView_RemoteQuaraTixs Event Handlers

        private void listView_RemoteQuaratixs_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            const string strMethodName = "listView_RemoteQuaratixs_ColumnClick()";

            try
            {
                // Only this list's handler sets the sorter again before sorting.
                listView_RemoteQuaraTixs.ListViewItemSorter = lvwColumnSorter;
                // During a download the click is ignored entirely: the sort state and the row
                // order stay as they are.
                if (m_ascAppStateClass.DownloadInProgress == false)
                {
                    // Determine if clicked column is already the column that is being sorted.
                    if (e.Column == lvwColumnSorter.SortColumn)
                    {
                        // Reverse the current sort direction for this column.
                        if (lvwColumnSorter.Order == SortOrder.Ascending)
                        {
                            // For example, clicking column 2 twice sorts it ascending and then
                            // descending. Clicking column 0 afterwards starts that column
                            // ascending.
                            lvwColumnSorter.Order = SortOrder.Descending;
                        }
                        else
                        {
                            lvwColumnSorter.Order = SortOrder.Ascending;
                        }
                    }
                    else
                    {
                        // Set the column number that is to be sorted; default to ascending.
                        lvwColumnSorter.SortColumn = e.Column;
                        lvwColumnSorter.Order = SortOrder.Ascending;
                    }

                    // Perform the sort with these new sort options.
                    listView_RemoteQuaraTixs.Sort();
                    // Colouring runs after Sort, so it sees the items in their new order.
                    ColorListViewRows(listView_RemoteQuaraTixs);
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }

        #endregion

        #region listView_LocalQuaraTixs Event Handlers

        private void listView_LocalQuaraTixs_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            const string strMethodName = "listView_RemoteQuaratixs_ColumnClick()";

            try
            {
                // Same steps as the remote list's handler, except that the sorter is not set on
                // the list again.
                if (m_ascAppStateClass.DownloadInProgress == false)
                {
                    // Determine if clicked column is already the column that is being sorted.
                    if (e.Column == lvwColumnSorter.SortColumn)
                    {
                        // Reverse the current sort direction for this column.
                        if (lvwColumnSorter.Order == SortOrder.Ascending)
                        {
                            lvwColumnSorter.Order = SortOrder.Descending;
                        }
                        else
                        {
                            lvwColumnSorter.Order = SortOrder.Ascending;
                        }
                    }
                    else
                    {
                        // Set the column number that is to be sorted; default to ascending.
                        lvwColumnSorter.SortColumn = e.Column;
                        lvwColumnSorter.Order = SortOrder.Ascending;
                    }

                    // Perform the sort with these new sort options.
                    listView_LocalQuaraTixs.Sort();
                    ColorListViewRows(listView_LocalQuaraTixs);
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }

        private void listView_LocalQuaraTixs_MouseDown(object sender, MouseEventArgs e)
        {
        }


        #endregion

        #region listView_AvailableQuaraTixs Event Handlers

        private void listView_AvailableQuaraTixs_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            const string strMethodName = "listView_AvailableQuaraTixs_ColumnClick()";

            try
            {
                // Same steps as the remote list's handler, applied to the list of available
                // QuaraTixs.
                if (m_ascAppStateClass.DownloadInProgress == false)
                {
                    // Determine if clicked column is already the column that is being sorted.
                    if (e.Column == lvwColumnSorter.SortColumn)
                    {
                        // Reverse the current sort direction for this column.
                        if (lvwColumnSorter.Order == SortOrder.Ascending)
                        {
                            lvwColumnSorter.Order = SortOrder.Descending;
                        }
                        else
                        {
                            lvwColumnSorter.Order = SortOrder.Ascending;
                        }
                    }
                    else
                    {
                        // Set the column number that is to be sorted; default to ascending.
                        lvwColumnSorter.SortColumn = e.Column;
                        lvwColumnSorter.Order = SortOrder.Ascending;
                    }

                    // Perform the sort with these new sort options.
                    listView_AvailableQuaraTixs.Sort();
                    ColorListViewRows(listView_AvailableQuaraTixs);
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }

        private void listView_AvailableQuaraTixs_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            const string strMethodName = "listView_AvailableQuaraTixs_ItemChecked()";

            try
            {
                // The handler is guarded against being called without event arguments.
                if (e != null)
                {
                    // A checked row reading "Manual install" never stays checked. The check is
                    // undone at once, and the user is asked whether to install the QuaraTix now.
                    if (e.Item.Checked == true && e.Item.Text == constManualInstall)
                    {
                        // Unchecking raises ItemChecked again. That nested call takes the else
                        // branch and updates the Install button and the status count.
                        e.Item.Checked = false;

                        if (MessageBox.Show(MessageBoxStrings.constPrompt_InstallQuaraTix, constHPCaption, MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            // The file name is read from the last column, whatever the number of
                            // columns.
                            int iColumnIndex = listView_AvailableQuaraTixs.Columns.Count - 1;

                            string strFilename = e.Item.SubItems[iColumnIndex].Text;

                            InstallThisQuaraTixManually(strFilename);
                        }
                    }
                    else
                    {
                        // Install is enabled only while at least one row is checked. The status
                        // bar shows the count, which can be 0.
                        toolStripButton_Install.Enabled = listView_AvailableQuaraTixs.CheckedItems.Count > 0;

                        toolStripStatusLabel1.Text = string.Format(MessageBoxStrings.constStatus_QuaraTixsSelectedForInstall,
                                                       listView_AvailableQuaraTixs.CheckedItems.Count);
                    }
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }


        #endregion

        #region listView_InstalledQuaraTixs Event Handlers

        private void listView_InstalledQuaraTixs_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            const string strMethodName = "listView_InstalledQuaraTixs_ColumnClick()";

            try
            {
                // Same steps as the remote list's handler, applied to the list of installed
                // QuaraTixs.
                if (m_ascAppStateClass.DownloadInProgress == false)
                {
                    // Determine if clicked column is already the column that is being sorted.
                    if (e.Column == lvwColumnSorter.SortColumn)
                    {
                        // Reverse the current sort direction for this column.
                        if (lvwColumnSorter.Order == SortOrder.Ascending)
                        {
                            lvwColumnSorter.Order = SortOrder.Descending;
                        }
                        else
                        {
                            lvwColumnSorter.Order = SortOrder.Ascending;
                        }
                    }
                    else
                    {
                        // Set the column number that is to be sorted; default to ascending.
                        lvwColumnSorter.SortColumn = e.Column;
                        lvwColumnSorter.Order = SortOrder.Ascending;
                    }

                    // Perform the sort with these new sort options.
                    listView_InstalledQuaraTixs.Sort();
                    ColorListViewRows(listView_InstalledQuaraTixs);
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }


        #endregion

        #region contextMenuStrip_RemoteQuaratixs Event Handlers

        private void contextMenuStrip_RemoteQuaratixs_Opening(object sender, CancelEventArgs e)
        {
            // The menu opens only when at least one row is selected.
            e.Cancel = false;

            //
            // This is the case when the tool strip is not visible
            // and the context menu shouldn't be displayed.
            //
            if (listView_RemoteQuaraTixs.SelectedItems.Count == 0)
            {
                e.Cancel = true;
            }
        }

        #endregion

        #region contextMenuStrip_LocalQuaraTixs Event Handlers

        private void contextMenuStrip_LocalQuaraTixs_Opening(object sender, CancelEventArgs e)
        {
            e.Cancel = false;

            //
            // This is the case when the tool strip is not visible
            // and the context menu shouldn't be displayed.
            //
            if (listView_LocalQuaraTixs.SelectedItems.Count == 0)
            {
                e.Cancel = true;
            }
        }


        #endregion

        #region contextMenuStrip_AvailableQuaraTixs Event Handlers

        private void contextMenuStrip_AvailableQuaraTixs_Opening(object sender, CancelEventArgs e)
        {
            e.Cancel = false;

            //
            // This is the case when the tool strip is not visible
            // and the context menu shouldn't be displayed.
            //
            if (listView_AvailableQuaraTixs.SelectedItems.Count == 0)
            {
                e.Cancel = true;
            }
        }

        #endregion

        #region contextMenuStrip_InstalledQuaraTixs Event Handlers

        private void contextMenuStrip_InstalledQuaraTixs_Opening(object sender, CancelEventArgs e)
        {
            e.Cancel = false;

            //
            // This is the case when the tool strip is not visible
            // and the context menu shouldn't be displayed.
            //
            if (listView_InstalledQuaraTixs.SelectedItems.Count == 0)
            {
                e.Cancel = true;
            }
            // The Unhide item is hidden first and shown only if at least one selected row reads
            // Hidden. This is worked out even when the opening was cancelled above.
            toolStripMenuItem_UnhideInstalledQuaraTix.Visible = false;

            foreach (ListViewItem item in listView_InstalledQuaraTixs.SelectedItems)
            {
                if (item.Text == constSDMStatus_Hidden)
                {
                    toolStripMenuItem_UnhideInstalledQuaraTix.Visible = true;
                    break;
                }
            }
        }
        #endregion

        #region toolStripComboBox_DownloadAction Event Handlers

        private void toolStripComboBox_DownloadAction_TextChanged(object sender, System.EventArgs e)
        {
            const string strMethodName = "toolStripComboBox_DownloadAction_TextChanged()";

            try
            {
                // No selected index means typed or cleared text. Item 0 is selected, or item 2
                // while the latest QuaraTixs are shown. Setting SelectedIndex also raises
                // SelectedIndexChanged, which sets the launch flags again.
                if (toolStripComboBox_DownloadAction.SelectedIndex == -1)
                {
                    if (m_ascAppStateClass.ShowLatestQuaraTixs == false)
                    {
                        toolStripComboBox_DownloadAction.SelectedIndex = 0;
                    }
                    else
                    {
                        toolStripComboBox_DownloadAction.SelectedIndex = 2;
                    }
                }
                else if (toolStripComboBox_DownloadAction.Items[toolStripComboBox_DownloadAction.SelectedIndex].ToString() != toolStripComboBox_DownloadAction.Text)
                {
                    // Text that differs from the selected item is replaced by that item's text.
                    // The TextChanged event this raises then finds a match and stops.
                    toolStripComboBox_DownloadAction.Text = toolStripComboBox_DownloadAction.Items[toolStripComboBox_DownloadAction.SelectedIndex].ToString();
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }

        private void toolStripComboBox_DownloadAction2_TextChanged(object sender, System.EventArgs e)
        {
            const string strMethodName = "toolStripComboBox_DownloadAction2_TextChanged()";

            try
            {
                // Passes its sender and arguments on to the handler above, which works on
                // toolStripComboBox_DownloadAction.
                toolStripComboBox_DownloadAction_TextChanged(sender, e);
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, exc.Message));
            }
        }

        private void toolStripComboBox_DownloadAction_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            //
            // I want to preserve these flags only if you specifically execute
            // a build driver packs operation that also installs an extracts directory.
            // This overrides them as the user selects combo boxes.
            //
            if (m_ascAppStateClass.BuildDriverPack == false)
            {
                // Both flags are cleared first. Index 1 then sets LaunchExtract and index 2 sets
                // LaunchInstaller. Index 0, or any other index, leaves both false.
                m_ascAppStateClass.LaunchExtract = false;
                m_ascAppStateClass.LaunchInstaller = false;

                switch (toolStripComboBox_DownloadAction.SelectedIndex)
                {
                    case 1: m_ascAppStateClass.LaunchExtract = true; break;
                    case 2: m_ascAppStateClass.LaunchInstaller = true; break;
                }
            }
            else
            {
                // During a driver-pack build LaunchExtract keeps its value and only the installer
                // flag is cleared, whatever is selected.
                m_ascAppStateClass.LaunchInstaller = false;
            }
        }
        #endregion

        #endregion
    }
}
