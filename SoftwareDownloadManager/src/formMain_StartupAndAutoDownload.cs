/*
 * Runs the form's startup once the update manifest and product catalog have been fetched. It
 * compares catalog, schema and tool versions, loads the catalog, restores the configuration and
 * probes the proxy, then runs an unattended download when the app state asks for one. Several
 * methods run off the UI thread, so UI work goes through Invoke, while flags are written straight
 * to the shared m_ascAppStateClass and m_scSettingsClass objects. LoadProductCatalogUpdate has to
 * run before the version checks, because they read versions from m_ucUpdateClass. Each method
 * catches and logs its own exceptions instead of passing them to the caller.
 */
using System;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;
using IXVEVO.Libraries.SDMCatalog;
using IXVEVO.Libraries.Download;
using IXVEVO.Libraries.TextLog;
using IXVEVO.Libraries;
using IXVEVO.Libraries.DriverPackBuilder;

namespace SoftwareDownloadManager
{
    public partial class formMain : Form
    {
        #region Methods
        #region ContinueToolInstall()
        /// <summary>
        /// Finishes a tool self-update once the new installer file is on disk. In hidden mode the
        /// update is only recorded and logged. Otherwise the code either extracts the file and runs
        /// its setup.msi (EEP mode) or starts the downloaded file directly.
        /// </summary>
        private void ContinueToolInstall()
        {
            string rstrFunctionName = "ContinueToolInstall()";

            m_logClass.LogRoutineIn(rstrFunctionName);

            try
            {
                // This is set before any branch is taken, so the app state records a pending tool
                // update even in hidden mode and even if a later step throws.
                m_ascAppStateClass.ToolUpdateRequired = true;

                if (!m_ascAppStateClass.RunHidden)
                {
                    // Invoke runs each delegate synchronously on the UI thread. The progress UI is
                    // hidden first so it does not cover the message box, and it is refreshed again
                    // at the end of the try block.
                    Invoke(new ShowProgressUIDelegate(ShowProgressUI), new object[] { false });
                    Invoke(new ShowAndLogMessageDelegate(ShowAndLogMessage), new object[] { MessageBoxStrings.constMessage_ToolUpgradeComplete, constHPCaption, (int)FormMessageBox.enumMessageType.Information });
                    if (m_ascAppStateClass.EepModeEnabled)
                    {
                        ProcessStartInfo psiProcessStartInfo = new ProcessStartInfo();
                        psiProcessStartInfo.FileName = m_strExtractToolFilename;

                        string strShortFilename = Path.GetFileNameWithoutExtension(m_strToolFilename);
                        // The folder name joins the installer's name (without extension) and a
                        // 14-digit yyyyMMddHHmmss stamp. Runs started in different seconds
                        // therefore extract to separate folders under the user's temp path.
                        string strTemporaryDirectory = Path.Combine(Path.GetTempPath(), String.Format("{0:s}_{1:s}",
                                                                    strShortFilename, DateTime.Now.ToString("yyyyMMddHHmmss")));
                        // The folder is emptied first in case one with the same name already
                        // exists from the same second, so the extractor always starts from an
                        // empty directory.
                        ClearDirectory(strTemporaryDirectory);
                        Directory.CreateDirectory(strTemporaryDirectory);
                                               
                        // The extractor gets the target folder and then the source file. Both are
                        // quoted so paths that contain spaces stay single arguments.
                        psiProcessStartInfo.Arguments = String.Format("/E /L \"{0:s}\" \"{1:s}\"", strTemporaryDirectory, m_strToolFilename);
                        psiProcessStartInfo.CreateNoWindow = true;
                        psiProcessStartInfo.RedirectStandardInput = true;
                        // UseShellExecute must be false for RedirectStandardInput and
                        // CreateNoWindow to apply; with the shell in use, Process.Start rejects
                        // redirection.
                        psiProcessStartInfo.UseShellExecute = false;
                        // Process.Start returns without waiting for the extractor to exit. That is
                        // why the success line logged next can come before extraction is actually
                        // done, and why the code then polls for the file.
                        Process.Start(psiProcessStartInfo);

                        m_logClass.LogStatus(String.Format("Tool extracted successfully to [{0:s}]", strTemporaryDirectory));

                        string strExtractedMSIFilename = (Path.Combine(strTemporaryDirectory, "setup.msi"));
                        // Polls for setup.msi once per second until a 30-second deadline, so there
                        // are about 30 checks at most. The loop stops as soon as the file appears,
                        // even if it may still be being written.
                        DateTime dtTimeout = DateTime.Now.AddSeconds(30);
                        while (!File.Exists(strExtractedMSIFilename))
                        {
                            if (DateTime.Now >= dtTimeout)
                            {
                                break;
                            }
                            // The one-second sleep is marshalled to the UI thread, so the form is
                            // blocked for each second of the wait.
                            Invoke(new SleepForSecondsDelegate(SleepForSeconds), new object[] { 1 });
                        }

                        // The existence check is repeated because the loop also ends on timeout,
                        // with no file present.
                        if (File.Exists(strExtractedMSIFilename))
                        {
                            // The extracted installer is started with INSTALLLEVEL passed through
                            // unchanged. The code does not wait for it, and the success message is
                            // logged right after the start.
                            ProcessStartInfo processStartInfo = new ProcessStartInfo
                            {
                                FileName = strExtractedMSIFilename,
                                Arguments = "INSTALLLEVEL=125"
                            };

                            Process process = new Process { StartInfo = processStartInfo };
                            process.Start();
                            m_logClass.LogStatus("Tool update downloaded and installed successfully.");
                        }
                        else
                        {
                            // When no setup.msi appears within the deadline, the user is told to
                            // install manually. Then constExplorerFilename is started with the
                            // extractor's path as its argument.
                            Invoke(new ShowAndLogMessageDelegate(ShowAndLogMessage), new object[] { "An unexpected error has occurred. SDM will now close.\nPlease download the new version of SDM from http://www.downloads.example/go/sdm and run the SDM installation manually.", constHPCaption, (int)FormMessageBox.enumMessageType.Error });
                            Process.Start(constExplorerFilename, m_strExtractToolFilename);
                        }
                    }
                    else
                    {
                        m_logClass.LogStatus(String.Format("File [{0:s}] will be run", m_strToolFilename));
                        // Outside EEP mode, the downloaded file is launched as it is, with no
                        // arguments and without waiting for it to finish.
                        Process.Start(m_strToolFilename);
                    }
                }
                else
                {
                    m_logClass.LogStatus("Tool update downloaded successfully and available to install separately because hidden mode is on.");
                }
                // This runs on every path that does not throw, including hidden mode, so the
                // progress UI is always refreshed after the install step.
                Invoke(new UpdateProgressUIDelegate(UpdateProgressUI), new object[] { true });

            }
            catch (Exception ex)
            {
                // The exception is logged with the routine name and then swallowed, so callers
                // never see it and the routine-out log entry below is still written.
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", rstrFunctionName, ex.Message));
            }

            m_logClass.LogRoutineOut(rstrFunctionName);

        }
        #endregion

        #region ContinueCatalogRead()
        /// <summary>
        /// Continues startup after a catalog download attempt. bDownloadAllowed only decides
        /// whether InitializationCode is set to Success. VerifyConfiguration later checks that code
        /// before it prompts for missing settings.
        /// </summary>
        private void ContinueCatalogRead(bool bDownloadAllowed)
        {
            string rstrFunctionName = "ContinueCatalogRead()";

            m_logClass.LogRoutineIn(rstrFunctionName);

            try
            {

                // LoadProductCatalog also returns true when the catalog file is missing, so this
                // branch covers both a loaded catalog and an absent one.
                if (LoadProductCatalog())
                {
                    if (bDownloadAllowed)
                    {
                        m_ascAppStateClass.InitializationCode = AppStateClass.eInitializationCode.Success;
                    }

                    CheckForUpdatesComplete();
                }
                else
                {
                    // When the catalog file exists but cannot be read, only the progress UI is
                    // refreshed. InitializationCode keeps whatever value it had before.
                    Invoke(new UpdateProgressUIDelegate(UpdateProgressUI), new object[] { true });
                }

            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", rstrFunctionName, ex.Message));
            }

            m_logClass.LogRoutineOut(rstrFunctionName);

        }
        #endregion

        #region CheckForUpdatesComplete()
        /// <summary>
        /// Refreshes the progress UI on the UI thread once an update check is finished, and shows
        /// the wait cursor while the refresh runs.
        /// </summary>
        private void CheckForUpdatesComplete()
        {
            string rstrFunctionName = "CheckForUpdatesComplete()";

            m_logClass.LogRoutineIn(rstrFunctionName);

            try
            {
                UseWaitCursor = true;
                Invoke(new UpdateProgressUIDelegate(UpdateProgressUI), new object[] { true });
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", rstrFunctionName, ex.Message));
            }
            finally
            {
                // The finally block restores the normal cursor even when the Invoke call throws.
                UseWaitCursor = false;
            }

            m_logClass.LogRoutineOut(rstrFunctionName);

        }
        #endregion

        #region ContinueStartApplication()
        /// <summary>
        /// The main startup sequence, run once catalog and update data are in memory. Its steps run
        /// in a fixed order: version check, clearing the views, loading the configuration, mode
        /// switches, proxy probe, and last the automatic download. Each later step depends on the
        /// state left by the earlier ones.
        /// </summary>
        private void ContinueStartApplication()
        {
            string rstrFunctionName = "ContinueStartApplication()";

            m_logClass.LogRoutineIn(rstrFunctionName);

            try
            {
                UseWaitCursor = true;
                // The version check only logs results and may show a prompt. It does not stop the
                // rest of startup.
                VerifyVersions();

                // Both views are cleared before a configuration is opened, so entries from an
                // earlier state never mix with the configuration being loaded.
                ClearQuaraTixsTreeView();
                ClearListViews();
                //Use this only to key off when to show DPB buttons.  Keep the call below as is.
                if (m_ccCatalogClass.IsNewerOrEqualVersion(m_ccCatalogClass.SchemaVersion, "1.0.0.11"))
                {
                    // The button is only ever made visible here, never hidden. A schema below the
                    // threshold leaves the button's visibility as it was set elsewhere.
                    m_ocOverrideClass.ShowBuildDriverPackButton = true;
                    toolStripButton_DriverPackMode.Visible = m_ocOverrideClass.ShowBuildDriverPackButton;
                }

                // The default configuration is opened before the mode switches, so both the
                // switches and VerifyConfiguration see its settings.
                OpenProductConfiguration(m_ccConfigurationClass.DefaultFilename);
                // The SMB switch takes the place of configuration checking: VerifyConfiguration
                // only runs when the switch is off.
                if (m_scSettingsClass.SwitchToSMBMode)
                {
                    ToggleAllProductsInterface();
                }
                else
                {
                    VerifyConfiguration();
                }

                if (m_scSettingsClass.SwitchToBuildMode)
                {
                    // The click handler is called directly with a null sender and null args, so
                    // that handler must not depend on either value.
                    toolStripButton_DriverPackMode_Click(null, null);
                }

                // The proxy probe runs before StartAutoDownload so that an unattended download
                // already uses the adjusted proxy settings.
                DetectFtpHttpProxyBug();
                StartAutoDownload();
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", rstrFunctionName, ex.Message));
            }
            finally
            {
                UseWaitCursor = false;
            }

            m_logClass.LogRoutineOut(rstrFunctionName);

        }
        #endregion

        #region DetectFtpHttpProxyBug()
        /// <summary>
        /// Checks whether FTP requests made through the configured HTTP proxy hit the known
        /// limitation, and stores the result in settings for later downloads.
        /// </summary>
        private void DetectFtpHttpProxyBug()
        {
            string rstrFunctionName = "DetectFtpHttpProxyBug()";

            m_logClass.LogRoutineIn(rstrFunctionName);

            try
            {
                // The flag is cleared first, so a result from an earlier probe never carries over.
                // If anything below throws, the flag stays false.
                m_scSettingsClass.FtpWebRequestHttpProxyLimitationDetected = false;
                // Proxy options are applied before the probe, so the probe goes through the
                // current proxy configuration.
                SetProxyOptions();

                // The probe is skipped only when the catalog turns on both the HTTP and the HTTPS
                // replacement for FTP. If either one is off, FTP may still be used, so it is
                // tested.
                if (!m_ccCatalogClass.ReplaceFtpWithHttp || !m_ccCatalogClass.ReplaceFtpWithHttps)
                {
                    // The return value is not used. What matters is the limitation flag that this
                    // call leaves on m_dcDownloadClass, which is copied on the next line.
                    m_dcDownloadClass.FtpFileExistsWithRetries(m_ucUpdateClass.CatalogUrl);

                    m_scSettingsClass.FtpWebRequestHttpProxyLimitationDetected = m_dcDownloadClass.FtpWebRequestHttpProxyLimitationDetected;

                    if (m_scSettingsClass.FtpWebRequestHttpProxyLimitationDetected)
                    {
                        m_logClass.LogStatus(String.Format("FTP command HTTP proxy limitation detected..."));
                        m_logClass.LogStatus(String.Format("Proxy will be adjusted accordingly..."));
                    }
                }

            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", rstrFunctionName, ex.Message));
            }

            m_logClass.LogRoutineOut(rstrFunctionName);
        }
        #endregion

        #region LoadProductCatalog()
        /// <summary>
        /// Loads the catalog file into m_ccCatalogClass. It returns true when the read succeeds or
        /// when the file does not exist, and false when the read fails or an exception is thrown.
        /// </summary>
        private bool LoadProductCatalog()
        {
            string rstrFunctionName = "LoadProductCatalog()";
            bool bSuccess = false;
            m_logClass.LogRoutineIn(rstrFunctionName);

            try
            {
                UseWaitCursor = true;
                // The catalog class is adjusted for the schema version from the update manifest
                // before CatalogFilename is checked. It therefore relies on the manifest having
                // already been read by LoadProductCatalogUpdate.
                m_ccCatalogClass.AdjustForSplitCatalog(m_ucUpdateClass.UpdateSchemaVersion);

                if (File.Exists(m_ccCatalogClass.CatalogFilename))
                {
                    // The app is switched to the CatalogLoading state only when there is a file to
                    // read.
                    Invoke(new SetApplicationStateDelegate(SetApplicationState), new object[] { enumApplicationState.CatalogLoading });
                    if (m_ccCatalogClass.ReadCatalogFromFile())
                    {
                        // The in-memory XML is reloaded only after a successful read, so a failed
                        // read leaves the previous product data in place.
                        m_ccCatalogClass.Reload_ProductCatalogXML();
                        bSuccess = true;
                    }
                    else
                    {
                        Invoke(new ShowProgressUIDelegate(ShowProgressUI), new object[] { false });
                        // The message names OriginalCatalogFilename, which can differ from the
                        // CatalogFilename that was checked above after the split-catalog
                        // adjustment. Progress is hidden before the message box and shown again
                        // after it.
                        Invoke(new ShowAndLogMessageDelegate(ShowAndLogMessage), new object[] { String.Format("Error reading Catalog file: [{0:s}].  Review log file for specific error.", m_ccCatalogClass.OriginalCatalogFilename), constHPCaption, (int)FormMessageBox.enumMessageType.Error });
                        Invoke(new ShowProgressUIDelegate(ShowProgressUI), new object[] { true });
                    }
                }
                else
                {
                    Invoke(new ShowProgressUIDelegate(ShowProgressUI), new object[] { false });
                    Invoke(new ShowAndLogMessageDelegate(ShowAndLogMessage), new object[] { String.Format("Catalog file: [{0:s}] does not exist", m_ccCatalogClass.OriginalCatalogFilename), constHPCaption, (int)FormMessageBox.enumMessageType.Error });
                    Invoke(new ShowProgressUIDelegate(ShowProgressUI), new object[] { true });
                    // A missing file is reported to the user but counted as success, so
                    // ContinueCatalogRead still goes on to CheckForUpdatesComplete.
                    bSuccess = true;
                }

            }

            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", rstrFunctionName, ex.Message));
            }
            finally
            {
                UseWaitCursor = false;
            }

            m_logClass.LogRoutineOut(rstrFunctionName);
            return bSuccess;
        }
        #endregion

        #region LoadProductCatalogUpdate()
        /// <summary>
        /// Reads the update manifest from disk into m_ucUpdateClass. It returns true only when the
        /// file exists and ReadUpdateFromFile succeeds. A missing file is reported to the user, and
        /// the method returns false.
        /// </summary>
        private bool LoadProductCatalogUpdate()
        {
            string rstrFunctionName = "LoadProductCatalogUpdate()";
            bool bSuccess = false;

            m_logClass.LogRoutineIn(rstrFunctionName);

            try
            {
                UseWaitCursor = true;

                if (File.Exists(m_ucUpdateClass.UpdateFilename))
                {
                    if (m_ucUpdateClass.ReadUpdateFromFile())
                    {
                        // When ServerOption is 1 and LogonType is anything other than 2, the
                        // manifest's catalog URL is replaced by DownloadURL plus
                        // "/ProductCatalog.zip". For example, a base of "X" becomes
                        // "X/ProductCatalog.zip". No slash is trimmed, so a base that already ends
                        // in "/" gives a double slash.
                        if ((m_ccConfigurationClass.ServerOption == 1) &&
                            (m_ccConfigurationClass.LogonType != 2))
                        {
                            m_ucUpdateClass.CatalogUrl = m_ccConfigurationClass.DownloadURL +
                                                         "/ProductCatalog.zip";
                        }
                        bSuccess = true;
                    }
                }
                else
                {
                    ShowAndLogMessage(String.Format("Update file: [{0:s}] does not exist",
                                            m_ucUpdateClass.UpdateFilename), constHPCaption, (int)FormMessageBox.enumMessageType.Error);
                }

            }

            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", rstrFunctionName, ex.Message));
            }
            finally
            {
                UseWaitCursor = false;
            }

            m_logClass.LogRoutineOut(rstrFunctionName);
            return bSuccess;
        }
        #endregion

        #region CheckForNewerDownloads()
        /// <summary>
        /// Decides whether the catalog, the schema and the tool are newer on the web, and stores
        /// the three flags in the app state. It returns false only when an exception is thrown or
        /// the tool comparison itself fails.
        /// </summary>
        private bool CheckForNewerDownloads()
        {
            string rstrFunctionName = "CheckForNewerDownloads()";
            bool bSuccess = false;
            bool bNewerCatalogFound = false;
            bool bNewerSchemaFound = false;
            bool bNewerToolFound = false;

            // All three flags are reset before any work is done, so a run that exits early leaves
            // them false unless a fallback below sets NewerCatalogFound.
            m_ascAppStateClass.NewerCatalogFound = false;
            m_ascAppStateClass.NewerSchemaFound = false;
            m_ascAppStateClass.NewerToolFound = false;

            m_logClass.LogRoutineIn(rstrFunctionName);

            try
            {
                m_strToolVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

                // An empty local catalog version means there is no usable local catalog, so a
                // newer catalog is assumed and the other comparisons are skipped.
                if (!String.IsNullOrEmpty(m_ccCatalogClass.CatalogVersion))
                {
                    // CompareLocalToUpdateVersions returns whether the comparison could be made,
                    // and its out value says whether the update is newer. The checks are chained:
                    // the schema is compared only after the catalog comparison succeeds, and the
                    // tool only after the schema comparison succeeds. If the tool comparison
                    // fails, bSuccess stays false even though the catalog and schema flags are
                    // already set.
                    if (m_ccCatalogClass.CompareLocalToUpdateVersions(m_ccCatalogClass.CatalogVersion, m_ucUpdateClass.UpdateCatalogVersion, out bNewerCatalogFound))
                    {
                        m_ascAppStateClass.NewerCatalogFound = bNewerCatalogFound;
                        LogCatalogVersions(m_ascAppStateClass.NewerCatalogFound);

                        if (m_ccCatalogClass.CompareLocalToUpdateVersions(m_ccCatalogClass.SchemaVersion, m_ucUpdateClass.UpdateSchemaVersion, out bNewerSchemaFound))
                        {
                            m_ascAppStateClass.NewerSchemaFound = bNewerSchemaFound;
                            LogSchemaVersions(m_ascAppStateClass.NewerSchemaFound);

                            if (m_ccCatalogClass.CompareLocalToUpdateVersions(m_strToolVersion, m_ucUpdateClass.UpdateToolVersion, out bNewerToolFound))
                            {
                                m_ascAppStateClass.NewerToolFound = bNewerToolFound;
                                LogToolVersions(m_ascAppStateClass.NewerToolFound);
                                bSuccess = true;
                            }
                        }
                        else
                        {
                            // When the schema comparison fails, the code falls back to forcing a
                            // catalog download and still reports success. NewerSchemaFound and
                            // NewerToolFound stay false in this case.
                            m_logClass.LogWarning(String.Format("[{0:s}] - {1:s}", rstrFunctionName, "CompareLocalToUpdateVersions()"));

                            m_ascAppStateClass.NewerCatalogFound = true;
                            bSuccess = true;
                        }
                    }
                    else
                    {
                        // When the catalog comparison fails, the same fallback is used: a newer
                        // catalog is forced, success is returned, and the schema and tool are
                        // never compared.
                        m_logClass.LogWarning(String.Format("[{0:s}] - {1:s}", rstrFunctionName, "CompareLocalToUpdateVersions()"));

                        m_ascAppStateClass.NewerCatalogFound = true;
                        bSuccess = true;
                    }
                }
                else
                {
                    m_ascAppStateClass.NewerCatalogFound = true;
                    bSuccess = true;
                }

            }

            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", rstrFunctionName, ex.Message));
            }

            m_logClass.LogRoutineOut(rstrFunctionName);
            return bSuccess;
        }
        #endregion

        #region VerifyVersions()
        /// <summary>
        /// Logs the version comparisons and calls PromptAndSendVersionEmail when something is
        /// newer. It reads m_strToolVersion, which CheckForNewerDownloads fills in.
        /// </summary>
        private void VerifyVersions()
        {
            string rstrFunctionName = "VerifyVersions()";
            bool bNewerCatalogFound;
            bool bNewerSchemaFound;
            bool bNewerToolFound = false;

            m_logClass.LogRoutineIn(rstrFunctionName);

            try
            {
                // A plain string comparison acts as a quick filter. When all three version pairs
                // are identical, nothing is compared or logged.
                if ((m_ccCatalogClass.CatalogVersion != m_ucUpdateClass.UpdateCatalogVersion) ||
                    (m_ccCatalogClass.SchemaVersion != m_ucUpdateClass.UpdateSchemaVersion) ||
                    (m_strToolVersion != m_ucUpdateClass.UpdateToolVersion))
                {
                    // Each stage needs a non-null web version and a successful comparison in the
                    // stage before it. A null value or a failed comparison at any point skips all
                    // later logging and the prompt.
                    if (m_ucUpdateClass.UpdateCatalogVersion != null)
                    {
                        if (m_ccCatalogClass.CompareLocalToUpdateVersions(m_ccCatalogClass.CatalogVersion, m_ucUpdateClass.UpdateCatalogVersion, out bNewerCatalogFound))
                        {
                            LogCatalogVersions(bNewerCatalogFound);

                            if (m_ucUpdateClass.UpdateSchemaVersion != null)
                            {
                                if (m_ccCatalogClass.CompareLocalToUpdateVersions(m_ccCatalogClass.SchemaVersion, m_ucUpdateClass.UpdateSchemaVersion, out bNewerSchemaFound))
                                {
                                    LogSchemaVersions(bNewerSchemaFound);

                                    if (m_ucUpdateClass.UpdateToolVersion != null)
                                    {
                                        LogToolVersions(bNewerToolFound);

                                        // DebugForceUseLocalCatalog only suppresses the prompt
                                        // caused by a newer catalog. A newer schema or tool still
                                        // triggers the prompt.
                                        if ((!m_ocOverrideClass.DebugForceUseLocalCatalog && bNewerCatalogFound) ||
                                            bNewerSchemaFound || bNewerToolFound)
                                        {
                                            PromptAndSendVersionEmail();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", rstrFunctionName, ex.Message));
            }

            m_logClass.LogRoutineOut(rstrFunctionName);
        }

        /// <summary>
        /// Writes the web and local catalog versions and the verdict to the log. Like the other two
        /// log helpers, it writes no routine in/out entries and swallows its own exceptions.
        /// </summary>
        private void LogCatalogVersions(bool bNewerCatalogFound)
        {
            string rstrFunctionName = "LogCatalogVersions()";
            try
            {
                m_logClass.LogStatus(String.Format("Web catalog version: [{0:s}]", m_ucUpdateClass.UpdateCatalogVersion));
                m_logClass.LogStatus(String.Format("Local catalog version: [{0:s}]", m_ccCatalogClass.CatalogVersion));
                m_logClass.LogStatus(bNewerCatalogFound ? "Newer catalog available on the web" : "Local catalog is current");
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", rstrFunctionName, ex.Message));
            }
        }

        /// <summary>
        /// Same as the catalog log helper, for the schema versions.
        /// </summary>
        private void LogSchemaVersions(bool bNewerSchemaFound)
        {
            string rstrFunctionName = "LogSchemaVersions()";
            try
            {
                m_logClass.LogStatus(String.Format("Web schema version: [{0:s}]", m_ucUpdateClass.UpdateSchemaVersion));
                m_logClass.LogStatus(String.Format("Local schema version: [{0:s}]", m_ccCatalogClass.SchemaVersion));
                m_logClass.LogStatus(bNewerSchemaFound ? "Newer schema available on the web" : "Local schema is current");
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", rstrFunctionName, ex.Message));
            }
        }

        /// <summary>
        /// Same pattern for the tool versions. The local value is m_strToolVersion, so it is empty
        /// or stale until CheckForNewerDownloads has run.
        /// </summary>
        private void LogToolVersions(bool bNewerToolFound)
        {
            string rstrFunctionName = "LogToolVersions()";
            try
            {
                m_logClass.LogStatus(String.Format("Web tool version: [{0:s}]", m_ucUpdateClass.UpdateToolVersion));
                m_logClass.LogStatus(String.Format("Local tool version: [{0:s}]", m_strToolVersion));
                m_logClass.LogStatus(bNewerToolFound ? "Newer tool available on the web" : "Local tool is current");
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", rstrFunctionName, ex.Message));
            }
        }


        #endregion

        #region VerifyConfiguration()
        /// <summary>
        /// In product or driver-pack mode, after a successful initialization, opens the
        /// configuration dialog on the first essential setting that is missing.
        /// </summary>
        private void VerifyConfiguration()
        {
            string rstrFunctionName = "VerifyConfiguration()";

            m_logClass.LogRoutineIn(rstrFunctionName);

            try
            {
                if (((m_ascAppStateClass.AppMode == AppStateClass.eAppMode.ProductMode) ||
                    (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.DriverPackMode)))
                {

                    // ContinueCatalogRead sets Success only when downloading is allowed, so these
                    // checks are skipped on every other path.
                    if (m_ascAppStateClass.InitializationCode ==
                                    AppStateClass.eInitializationCode.Success)
                    {
                        //if only downloading, we must have a valid download directory.
                        if (String.IsNullOrEmpty(m_ccConfigurationClass.DownloadDirectory))
                        {
                            // The checks run in order: download directory, then OS filter, then
                            // language filter. Only the first missing item opens its dialog on
                            // each call. For example, with neither an OS nor a language selected,
                            // only the OS page is shown.
                            ShowAndLogMessage(MessageBoxStrings.constMessage_NoDownloadDirectory, constHPCaption, (int)FormMessageBox.enumMessageType.Warning);
                            ShowConfigurationDialog("Download");
                            // Loaded is set to true after the dialog closes, whatever the user
                            // entered or cancelled.
                            m_ccConfigurationClass.Loaded = true;
                        }
                        else if (m_ccConfigurationClass.m_listOSFilter.Count == 0)
                        {
                            ShowAndLogMessage(MessageBoxStrings.constMessage_NoOSSelected, constHPCaption, (int)FormMessageBox.enumMessageType.Warning);
                            ShowConfigurationDialog("OS");
                            m_ccConfigurationClass.Loaded = true;
                        }
                        else if (m_ccConfigurationClass.m_listLanguageFilter.Count == 0)
                        {
                            ShowAndLogMessage(MessageBoxStrings.constMessage_NoLanguageSelected, constHPCaption, (int)FormMessageBox.enumMessageType.Warning);
                            ShowConfigurationDialog("Language");
                            m_ccConfigurationClass.Loaded = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", rstrFunctionName, ex.Message));
            }

            m_logClass.LogRoutineOut(rstrFunctionName);
        }
        #endregion

        #region StartAutoDownload()
        /// <summary>
        /// Runs the unattended flow. It optionally loads an automatic configuration file, then
        /// either downloads from a list or runs a product, build or My PC download. When nothing is
        /// eligible, it ends the session.
        /// </summary>
        private void StartAutoDownload()
        {
            string rstrFunctionName = "StartAutoDownload()";

            m_logClass.LogRoutineIn(rstrFunctionName);

            try
            {
                // The automatic configuration is opened after the default configuration that
                // ContinueStartApplication loaded, so its settings take effect. It is also added
                // to the MRU list.
                if (!String.IsNullOrEmpty(m_ascAppStateClass.AutoProductConfigurationFilename))
                {
                    if ((m_ascAppStateClass.AppMode == AppStateClass.eAppMode.ProductMode) ||
                        (m_scSettingsClass.SwitchToBuildMode))
                    {
                        OpenProductConfiguration(m_ascAppStateClass.AutoProductConfigurationFilename);
                        AddFilenameToMruList(m_ascAppStateClass.AutoProductConfigurationFilename);
                        m_logClass.LogStatus(String.Format("Product Configuration File: [{0:s}] loaded", m_ascAppStateClass.AutoProductConfigurationFilename));
                    }
                }

                if (m_ascAppStateClass.AutoDownload)
                {
                    // List download comes before every mode check, so it runs whatever the app
                    // mode is.
                    if (m_ascAppStateClass.AutoListDownload)
                    {
                        DownloadQuaraTixsFromList();
                    }
                    else if (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.ProductMode)
                    {
                        m_logClass.LogStatus(String.Format("Auto mode started in 'All Product' mode"));
                        // HasAtLeastOneNodeChecked is called with null. Without at least one
                        // product checked, nothing is refreshed and the session ends.
                        if (HasAtLeastOneNodeChecked(null))
                        {
                            // Apply and then Show Latest fill listView_RemoteQuaraTixs, which is
                            // why the item count is read only after both calls.
                            toolStripButton_Apply_Click(null, null);
                            toolStripButton_ShowLatestQuaraTixs_Click(null, null); 
                            if (listView_RemoteQuaraTixs.Items.Count > 0)
                            {
                                // The selection is made first and the action set next, so the
                                // download click that follows sees both.
                                SetAutoDownloadSelection();
                                SetAutoDownloadAction();
                                toolStripButton_Download_Click(null, null);
                            }
                            else
                            {
                                m_logClass.LogStatus("No QuaraTixs available for download.  Closing SDM");
                                // EndAutoDownload closes the form only in auto mode outside build
                                // mode, so this path always closes.
                                EndAutoDownload();
                            }
                        }
                        else
                        {
                            m_logClass.LogStatus("No products selected for download.  Closing SDM");
                            EndAutoDownload();
                        }
                    }
                    else if (m_scSettingsClass.SwitchToBuildMode)
                    {
                        m_logClass.LogStatus(String.Format("Auto mode started in 'Build Driver Pack' mode"));
                        m_ascAppStateClass.EulaShownOnce = true;  //We need to turn this off in auto mode
                        if (HasAtLeastOneNodeChecked(null))
                        {
                            toolStripButton_Apply_Click(null, null);
                            toolStripButton_ShowLatestQuaraTixs_Click(null, null);
                            // In build mode, local items count as well, so a build can go ahead
                            // using only packages that are already downloaded.
                            if ((listView_RemoteQuaraTixs.Items.Count + listView_LocalQuaraTixs.Items.Count) > 0)
                            {
                                SetAutoDownloadSelection();
                                // SetAutoDownloadAction sets index 0, 1 or 2 from the action. The
                                // format switch below then overwrites that index with the pack
                                // format, so in build mode the format decides the combo box. An
                                // unrecognised format keeps the index the action set.
                                SetAutoDownloadAction();

                                String strOS;
                                if (!String.IsNullOrEmpty(m_ascAppStateClass.AutoProductConfigurationFilename))
                                {
                                    // With an automatic configuration file, the pack's name,
                                    // author, bitness, format and output folder come from that
                                    // configuration. Otherwise they come from the DefaultsFile at
                                    // the default path.
                                    m_dpb.Name = m_ccConfigurationClass.DPBName;
                                    m_dpb.Author = m_ccConfigurationClass.DPBAuthor;
                                    m_dpb.OsBitnessText = m_ccConfigurationClass.DPBOsBitness;
                                    // The same bitness string is used for both the text and the
                                    // value. Through strOS it also becomes the second folder level
                                    // of the build.
                                    m_dpb.OsBitness = m_ccConfigurationClass.DPBOsBitness;

                                    switch (m_ccConfigurationClass.DPBFormat)
                                    {
                                        case "zip":
                                            toolStripComboBox_DownloadAction.SelectedIndex = 0;
                                            break;
                                        case "cab":
                                            toolStripComboBox_DownloadAction.SelectedIndex = 1;
                                            break;
                                        case "iso":
                                            toolStripComboBox_DownloadAction.SelectedIndex = 2;
                                            break;
                                        case "wim":
                                            toolStripComboBox_DownloadAction.SelectedIndex = 3;
                                            break;
                                    }

                                    strOS = m_ccConfigurationClass.DPBOsBitness;

                                    m_dpb.OutputDirectory = m_ccConfigurationClass.DPBOutputDirectory;
                                }
                                else
                                {
                                    // A DefaultsFile is read from the configuration's default path
                                    // each time this branch runs. It is not cached between runs.
                                    DefaultsFile df = new DefaultsFile(m_ccConfigurationClass.DefaultFilename);
                                    //Fill in the defaults. These are necessary to calculate the cleaned directory below.
                                    m_dpb.Name = df.Name;
                                    m_dpb.Author = df.Author;
                                    m_dpb.OsBitnessText = df.OsBitness;
                                    m_dpb.OsBitness = df.OsBitness;


                                    switch (df.Format)
                                    {
                                        case "zip":
                                            toolStripComboBox_DownloadAction.SelectedIndex = 0;
                                            break;
                                        case "cab":
                                            toolStripComboBox_DownloadAction.SelectedIndex = 1;
                                            break;
                                        case "iso":
                                            toolStripComboBox_DownloadAction.SelectedIndex = 2;
                                            break;
                                        case "wim":
                                            toolStripComboBox_DownloadAction.SelectedIndex = 3;
                                            break;
                                    }

                                    strOS = df.OsBitness;

                                    m_dpb.OutputDirectory = df.OutputDirectory;
                                }
                                // The input and build folders always come from the app state,
                                // whichever source supplied the pack settings.
                                m_dpb.InputDirectory = m_ascAppStateClass.DpbUnpackDirectory; 
                                m_dpb.BuildDirectory = m_ascAppStateClass.DpbBuildDirectory;
                                // The folder name has invalid characters replaced and spaces
                                // turned into underscores. Anything longer than 8 characters is
                                // cut to its first 7 characters plus "~", which gives exactly 8.
                                // For example, "Fleet_Pack_A" (12 characters) becomes "Fleet_P~",
                                // while an 8-character name is kept whole.
                                string strDpb = IXVEVO.Libraries.DriverPackBuilder.DpbClass.ReplaceInvalidCharacters(m_dpb.Name).Replace(' ', '_');
                                if (strDpb.Length > 8)
                                {
                                    strDpb = strDpb.Substring(0, 7) + "~";
                                }
                                // The build layout is BuildDirectory\name\OS, for example
                                // ...\Fleet_P~\x64. Directory.CreateDirectory also creates the
                                // missing Level1 folder when it creates Level2.
                                m_dpb.Level1 = System.IO.Path.Combine(m_dpb.BuildDirectory, strDpb);
                                m_dpb.Level2 = System.IO.Path.Combine(m_dpb.Level1, strOS);
                                if (!Directory.Exists(m_dpb.Level2))
                                {
                                    Directory.CreateDirectory(m_dpb.Level2);
                                }

                                // A single "*" pattern means no file extension is filtered out of
                                // the pack.
                                string[] strExtensions = new string[] { "*" };
                                m_dpb.Extensions = strExtensions;
                                UseWaitCursor = true;
                                UseWaitCursor = false;

                                //enable wizard button
                                toolStripButton_Wizard.Visible = true;
                                // The wizard button is made visible and enabled before the
                                // download starts, so it is available during the build.
                                toolStripButton_Wizard.Enabled = true;

                                // The download starts only after all DPB fields and folders are
                                // set, because the build reads them.
                                toolStripButton_Download_Click(null, null);
                            }
                            else
                            {
                                m_logClass.LogStatus("No QuaraTixs available for download.  Closing SDM");
                                EndAutoDownload();
                            }
                        }
                        else
                        {
                            m_logClass.LogStatus("No products selected for download.  Closing SDM");
                            EndAutoDownload();
                        }
                    }
                    else
                    {
                        // My PC mode needs no checked product. It uses whatever
                        // listView_RemoteQuaraTixs already holds when this method runs.
                        m_logClass.LogStatus(String.Format("Auto mode started in 'My PC' mode"));
                        if (listView_RemoteQuaraTixs.Items.Count > 0)
                        {
                            SetAutoDownloadSelection();
                            SetAutoDownloadAction();
                            toolStripButton_Download_Click(null, null);
                        }
                        else
                        {
                            m_logClass.LogStatus("No QuaraTixs available for download.  Closing SDM");
                            EndAutoDownload();
                        }
                    }

                }
                else if ((m_ascAppStateClass.AppMode == AppStateClass.eAppMode.PersonalMode) &&
                         (m_scSettingsClass.SwitchToUpdateMode))
                {
                    m_logClass.LogStatus(String.Format("QuaraTix update mode started in 'My PC' mode"));
                    SwitchToQuaraTixUpdateMode(false);
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", rstrFunctionName, ex.Message));
            }

            m_logClass.LogRoutineOut(rstrFunctionName);
        }
        #endregion

        #region SetAutoDownloadSelection()
        /// <summary>
        /// Maps AutoDownloadSelection to the matching menu handler, called with null arguments. Any
        /// value not listed leaves the current selection unchanged.
        /// </summary>
        private void SetAutoDownloadSelection()
        {
            string rstrFunctionName = "SetAutoDownloadSelection()";

            try
            {
                if (m_ascAppStateClass.AutoDownloadSelection == AppStateClass.eAutoDownloadSelection.All)
                {
                    toolStripMenuItem_SelectAllQuaraTixs_Click(null, null);
                }
                else if (m_ascAppStateClass.AutoDownloadSelection == AppStateClass.eAutoDownloadSelection.Critical)
                {
                    toolStripMenuItem_SelectCritical_Click(null, null);
                }
                else if (m_ascAppStateClass.AutoDownloadSelection == AppStateClass.eAutoDownloadSelection.Recomm)
                {
                    toolStripMenuItem_SelectRecommended_Click(null, null);
                }
                else if (m_ascAppStateClass.AutoDownloadSelection == AppStateClass.eAutoDownloadSelection.SSMComp)
                {
                    toolStripMenuItem_SSMCompliant_Click(null, null);
                }
                else if (m_ascAppStateClass.AutoDownloadSelection == AppStateClass.eAutoDownloadSelection.Update)
                {
                    toolStripMenuItem_Supersede_Click(null, null);
                }
                else if (m_ascAppStateClass.AutoDownloadSelection == AppStateClass.eAutoDownloadSelection.Latest)
                {
                    toolStripMenuItem_SelectLatest_Click(null, null);
                }
            }

            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", rstrFunctionName, ex.Message));
            }
        }
        #endregion

        #region SetAutoDownloadAction()
        private void SetAutoDownloadAction()
        {
            string rstrFunctionName = "SetAutoDownloadAction()";

            try
            {
                // "/Down" is the default action, set it explicitly in case toolStripComboBox_DownloadAction is changed prior to this method
                toolStripComboBox_DownloadAction.SelectedIndex = 0;

                // Download maps to 0, DownUnpack to 1 and DownInstall to 2. Any other value keeps
                // the 0 set just above.
                if (m_ascAppStateClass.AutoDownloadAction == AppStateClass.eAutoDownloadAction.Download)
                {
                    toolStripComboBox_DownloadAction.SelectedIndex = 0;
                }
                else if (m_ascAppStateClass.AutoDownloadAction == AppStateClass.eAutoDownloadAction.DownUnpack)
                {
                    toolStripComboBox_DownloadAction.SelectedIndex = 1;
                }
                else if (m_ascAppStateClass.AutoDownloadAction == AppStateClass.eAutoDownloadAction.DownInstall)
                {
                    toolStripComboBox_DownloadAction.SelectedIndex = 2;
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", rstrFunctionName, ex.Message));
            }
        }
        #endregion

        #region EndAutoDownload()
        /// <summary>
        /// Closes the form only when auto download is on and build mode is off. In build mode, the
        /// form stays open even after the "Closing SDM" log lines.
        /// </summary>
        private void EndAutoDownload()
        {
            string rstrFunctionName = "EndAutoDownload()";

            m_logClass.LogRoutineIn(rstrFunctionName);

            try
            {

                if (m_ascAppStateClass.AutoDownload && (!m_scSettingsClass.SwitchToBuildMode))
                {
                    // Close raises the form's closing events, so any shutdown logic there runs
                    // from within this call.
                    Close();
                }

            }

            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", rstrFunctionName, ex.Message));
            }

            m_logClass.LogRoutineOut(rstrFunctionName);
        }
        #endregion


        /// <summary>
        /// Always returns true and performs no network request.
        /// </summary>
        private bool TestIfProxyRequiresAuthentication()
        {
            return true;
        }

        /// <summary>
        /// Deletes the cached update manifest and the catalog files: the main file, its .zip and
        /// .gz siblings, and the folder named after it. Each result is logged. An exception from
        /// any deletion skips every step after it.
        /// </summary>
        private void ResetCatalog()
        {
            string rstrFunctionName = "ResetCatalog()";

            m_logClass.LogRoutineIn(rstrFunctionName);

            try
            {
                String strFilename = m_ucUpdateClass.UpdateFilename;

                // Each deletion is checked by looking for the file again. A file that cannot be
                // deleted normally makes File.Delete throw, which ends up in the catch block.
                if (File.Exists(strFilename))
                {
                    m_logClass.LogStatus(String.Format("Attempting to delete update file [{0:s}]", strFilename));

                    File.Delete(strFilename);

                    if (!File.Exists(strFilename))
                    {
                        m_logClass.LogStatus(String.Format("Update file [{0:s}] deleted successfully", strFilename));
                    }
                    else
                    {
                        m_logClass.LogStatus(String.Format("Update file [{0:s}] deletion failed", strFilename));
                    }
                }

                strFilename = m_ccCatalogClass.OriginalCatalogFilename;

                if (File.Exists(strFilename))
                {
                    m_logClass.LogStatus(String.Format("Attempting to delete main catalog file [{0:s}]", strFilename));

                    File.Delete(strFilename);

                    if (!File.Exists(strFilename))
                    {
                        m_logClass.LogStatus(String.Format("Main catalog file [{0:s}] deleted successfully", strFilename));
                    }
                    else
                    {
                        m_logClass.LogStatus(String.Format("Main catalog file [{0:s}] deletion failed", strFilename));
                    }
                }

                // The siblings are named by appending to the full file name rather than replacing
                // its extension. For example, "ProductCatalog.xml" becomes
                // "ProductCatalog.xml.zip" here and "ProductCatalog.xml.gz" below.
                strFilename = m_ccCatalogClass.OriginalCatalogFilename + ".zip";

                if (File.Exists(strFilename))
                {
                    m_logClass.LogStatus(String.Format("Attempting to delete zip catalog file [{0:s}]", strFilename));

                    File.Delete(strFilename);

                    if (!File.Exists(strFilename))
                    {
                        m_logClass.LogStatus(String.Format("Zip catalog file [{0:s}] deleted successfully", strFilename));
                    }
                    else
                    {
                        m_logClass.LogStatus(String.Format("Zip catalog file [{0:s}] deletion failed", strFilename));
                    }
                }

                strFilename = m_ccCatalogClass.OriginalCatalogFilename + (".gz");
                if (File.Exists(strFilename))
                {
                    m_logClass.LogStatus(String.Format("Attempting to delete gzip catalog file [{0:s}]", strFilename));

                    File.Delete(strFilename);

                    if (!File.Exists(strFilename))
                    {
                        m_logClass.LogStatus(String.Format("GZip catalog file [{0:s}] deleted successfully", strFilename));
                    }
                    else
                    {
                        m_logClass.LogStatus(String.Format("GZip catalog file [{0:s}] deletion failed", strFilename));
                    }

                }

                // The folder sits next to the catalog and is named after the file without its
                // extension, so "C:\data\ProductCatalog.xml" gives "C:\data\ProductCatalog".
                String strDirectory = Path.GetDirectoryName(m_ccCatalogClass.OriginalCatalogFilename);
                strFilename = Path.GetFileNameWithoutExtension(m_ccCatalogClass.OriginalCatalogFilename);
                strDirectory = Path.Combine(strDirectory, strFilename);

                if (Directory.Exists(strDirectory))
                {
                    m_logClass.LogStatus(String.Format("Attempting to delete product catalog directory [{0:s}]", strDirectory));

                    // The folder is emptied first because Directory.Delete without the recursive
                    // flag throws on a directory that is not empty.
                    ClearDirectory(strDirectory);

                    Directory.Delete(strDirectory);

                    if (!Directory.Exists(strDirectory))
                    {
                        m_logClass.LogStatus(String.Format("Product catalog directory [{0:s}] deleted successfully", strDirectory));
                    }
                    else
                    {
                        m_logClass.LogStatus(String.Format("Product catalog directory [{0:s}] deletion failed", strDirectory));
                    }
                }


            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", rstrFunctionName, ex.Message));
            }

            m_logClass.LogRoutineOut(rstrFunctionName);
        }
        #endregion
    }
}
