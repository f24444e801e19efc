/*
 * Handles the main window's File, Tools and Help menu items, its toolbar buttons and a set of
 * hidden keyboard shortcuts. The menu handlers log entry and exit and catch exceptions into the
 * log, so no exception reaches the caller. ProcessCmdKey maps key-down messages with exact
 * modifier combinations to actions. Some flip debug, protocol and connection flags held on the
 * override, settings, catalog, update and download objects, copying a new value to a paired object
 * where needed; others open diagnostic views or run catalog, find-model and export routines. The
 * file handlers reuse openFileDialog1 and saveFileDialog1, setting the filter and clearing the
 * file name on each use. After opening or saving they set the window title and the
 * most-recently-used list from the configuration's file name.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Security.Cryptography;
using System.Windows.Forms;
using IXVEVO.Libraries.DriverPackBuilder;
using IXVEVO.Libraries.Download;
using IXVEVO.Libraries.SDMCatalog;
using IXVEVO.Libraries.TextLog;
using Microsoft.Win32;
using Microsoft.Deployment.Compression.Cab;
using Microsoft.Deployment.Compression.Zip;
using Microsoft.Deployment.Compression;


namespace SoftwareDownloadManager
{
    public partial class formMain : Form
    {
        /// <summary>
        /// Intercepts keystrokes before the focused control gets them. keyData holds the key code
        /// ORed with the modifier flags, so each case matches one exact combination: Ctrl+Shift+A
        /// and Ctrl+Shift+Alt+A are separate cases, and pressing Ctrl+Shift+Alt+A never runs the
        /// Ctrl+Shift+A toggle. Whatever case runs, exceptions are logged and the method still
        /// returns base.ProcessCmdKey, so a shortcut handled here is not reported as consumed and
        /// the key carries on to normal processing.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Used only as the prefix of exception log entries, both in the outer catch and in the
            // Find Model catch.
            string methodName = "ProcessCmdKey()";
            try
            {
                //If pressing down key (WM_KEYDOWN or WM_SYSKEYDOWN)
                if ((msg.Msg == 0x0100) ||
                    (msg.Msg == 0x0104))
                {
               
                    // There is no default case: any combination not listed falls through with no
                    // action and goes on to the base handler.
                    switch (keyData)
                    {
                        // F1 reuses the Help menu handler; null event args are passed because that
                        // handler does not read them.
                        case Keys.F1:

                            toolStripMenuItem_GeneralInformationGuide_Click(this, null);
                            break;
                        //SDM Override feature to toggle DebugSimulateDpbCompliance
                        //Bitmask for 'D' are 68
                        case Keys.D | Keys.Control | Keys.Alt:
                            // The "== false ? true : false" form inverts the flag. The catalog
                            // class then gets the override's new value, so both objects report the
                            // same setting.
                            m_ocOverrideClass.DebugSimulateDpbCompliance =
                                m_ocOverrideClass.DebugSimulateDpbCompliance == false ? true : false;
                            m_ccCatalogClass.DebugSimulateDpbCompliance =
                                m_ocOverrideClass.DebugSimulateDpbCompliance;
                            // Shown through DisplayDpbFeatureMessage so the schema-version note
                            // comes before the On/Off text.
                            DisplayDpbFeatureMessage
                                (string.Format("DebugSimulateDpbCompliance: [{0:s}]",
                                    (m_ccCatalogClass.DebugSimulateDpbCompliance == true ? "On" : "Off")));
                            break;
                        //SDM Override feature to ShowBuildDriverPack
                        //Bitmask for 'Q' are 81
                        case Keys.Q | Keys.Shift | Keys.Control:
                            // Whichever way the flag flips, if driver-pack building is active the
                            // window is first returned to product mode.
                            m_ocOverrideClass.ShowBuildDriverPackButton =
                                m_ocOverrideClass.ShowBuildDriverPackButton == false ? true : false;
                            if (m_ascAppStateClass.BuildDriverPack)
                            {
                                this.SwitchApplicationMode(AppStateClass.eAppMode.ProductMode);
                            }
                            // The driver-pack toolbar button's visibility follows the new flag
                            // value, so turning it off hides the button right after leaving
                            // driver-pack mode.
                            toolStripButton_DriverPackMode.Visible =
                                m_ocOverrideClass.ShowBuildDriverPackButton;
                            DisplayDpbFeatureMessage
                            (string.Format("ShowBuildDriverPackButton: [{0:s}]",
                                (m_ocOverrideClass.ShowBuildDriverPackButton == true ? "On" : "Off")));
                            break;
                        //Bitmask for 'U' are 85
                        case Keys.U | Keys.Control | Keys.Alt:
                            // Changes only the override object's flag and reports it in a plain
                            // message box, without the schema note that the DPB toggles get.
                            m_ocOverrideClass.DebugDriverPack_DoNotUnpack =
                                (m_ocOverrideClass.DebugDriverPack_DoNotUnpack == false ? true : false);
                            MessageBox.Show
                            (string.Format("DebugDriverPack_DoNotUnpack: [{0:s}]",
                                (m_ocOverrideClass.DebugDriverPack_DoNotUnpack == true ? "On" : "Off")));
                            break;
                        //Bitmask for 'S' are 83
                        case Keys.S | Keys.Control | Keys.Alt:
                            // Same pattern as Ctrl+Alt+U, for the stop-and-stage flag on the
                            // override object.
                            m_ocOverrideClass.DebugDriverPack_StopAndStage =
                                (m_ocOverrideClass.DebugDriverPack_StopAndStage == false ? true : false);
                            MessageBox.Show
                            (string.Format("DebugDriverPack_StopAndStage: [{0:s}]",
                                (m_ocOverrideClass.DebugDriverPack_StopAndStage == true ? "On" : "Off")));
                            break;
                        //Bitmask for 'A' are 65
                        case Keys.A | Keys.Shift | Keys.Control:
                            // Flips the per-session log file setting on the settings object and
                            // reports the new value.
                            m_scSettingsClass.SaveDifferentLogFilesPerSession =
                                (m_scSettingsClass.SaveDifferentLogFilesPerSession == false ? true : false);
                            MessageBox.Show
                            (string.Format("SaveDifferentLogFilesPerSession: [{0:s}]",
                                (m_scSettingsClass.SaveDifferentLogFilesPerSession == true ? "On" : "Off")));
                            break;
                        //Bitmask for 'C' are 67
                        case Keys.C | Keys.Shift | Keys.Control:
                            // If no override file exists yet, one is generated first. The new
                            // local-catalog value is reported only when the file exists after that
                            // call; otherwise the flag still changes, but nothing is shown.
                            if (m_ocOverrideClass.OverrideFileExists == false)
                            {
                                m_ocOverrideClass.GenerateOverrideFilenameIfNecessary();
                            }
                            m_ocOverrideClass.DebugForceUseLocalCatalog =
                                (m_ocOverrideClass.DebugForceUseLocalCatalog == false ? true : false);
                            if (m_ocOverrideClass.OverrideFileExists == true)
                            {
                                // The text is the inverse of the flag. Forcing the local catalog
                                // on reports catalog download as "Off", and turning it off reports
                                // "On".
                                MessageBox.Show
                                (string.Format("Catalog download is: [{0:s}]",
                                    (m_ocOverrideClass.DebugForceUseLocalCatalog == false ?
                                    "On" : "Off")));
                            }
                            break;
                        //Bitmask for 'D' are 68
                        case Keys.D | Keys.Shift | Keys.Control:
                            // The catalog is reset before the prompt. The answer only decides
                            // whether the window closes, so answering No leaves the application
                            // running with the reset catalog.
                            ResetCatalog();

                            if (MessageBox.Show("Catalog has been completely reset. Would you like to close SDM?", "Prompt", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                            {
                                Close();
                            }
                            break;
                        //Bitmask for 'E' are 69
                        case Keys.E | Keys.Shift | Keys.Control:
                            // Delegates entirely to ToggleEfficientUserInterface; nothing is
                            // reported here.
                            ToggleEfficientUserInterface();
                            break;
                        //Bitmask for 'F' are 70
                        case Keys.F | Keys.Shift | Keys.Control:
                            // Flips the proxy-limitation setting on the settings object and shows
                            // its new state.
                            m_scSettingsClass.FtpWebRequestHttpProxyLimitationDetected =
                                (m_scSettingsClass.FtpWebRequestHttpProxyLimitationDetected == false ?
                                true : false);
                            MessageBox.Show
                            (string.Format("FtpWebRequestHttpProxyLimitation: [{0:s}]",
                                (m_scSettingsClass.FtpWebRequestHttpProxyLimitationDetected == true ?
                                "On" : "Off")));
                            break;
                        //Bitmask for 'G' are 71
                        case Keys.G | Keys.Shift | Keys.Control:
                            // The update class gets the catalog class's new value, so the two keep
                            // the same ReplaceFtpWithHttp setting.
                            m_ccCatalogClass.ReplaceFtpWithHttp =
                                (m_ccCatalogClass.ReplaceFtpWithHttp == false ? true : false);
                            m_ucUpdateClass.ReplaceFtpWithHttp = m_ccCatalogClass.ReplaceFtpWithHttp;
                            MessageBox.Show
                            (string.Format("ReplaceFtpWithHttp: [{0:s}]",
                                (m_ccCatalogClass.ReplaceFtpWithHttp == true ? "On" : "Off")));
                            break;
                        //Bitmask for 'H' are 72
                        case Keys.H | Keys.Shift | Keys.Control:
                            // Same pairing as Ctrl+Shift+G, for ReplaceFtpWithHttps. This flag is
                            // toggled independently of the HTTP one, so both can be on at once.
                            m_ccCatalogClass.ReplaceFtpWithHttps =
                                (m_ccCatalogClass.ReplaceFtpWithHttps == false ? true : false);
                            m_ucUpdateClass.ReplaceFtpWithHttps = m_ccCatalogClass.ReplaceFtpWithHttps;
                            MessageBox.Show
                            (string.Format("ReplaceFtpWithHttps: [{0:s}]",
                                (m_ccCatalogClass.ReplaceFtpWithHttps == true ? "On" : "Off")));
                            break;
                        //Bitmask for 'I' are 73
                        case Keys.I | Keys.Shift | Keys.Control:
                            // Passes false to DisplaySystemInfo; the shortcut adds no other logic.
                            DisplaySystemInfo(false); 
                            break;
                        //Bitmask for 'J' are 74
                        case Keys.J | Keys.Shift | Keys.Control:
                            // Flips the BIOS auto-install permission on the override object and
                            // reports it.
                            m_ocOverrideClass.AllowBiosAutoInstall =
                                (m_ocOverrideClass.AllowBiosAutoInstall == false ? true : false);
                            MessageBox.Show
                            (string.Format("AllowBiosAutoInstall: [{0:s}]",
                                (m_ocOverrideClass.AllowBiosAutoInstall == true ? "On" : "Off")));
                            break;
                        //Bitmask for 'K' are 75
                        case Keys.K | Keys.Shift | Keys.Control:
                            // Same as Ctrl+Shift+J, for the firmware auto-install permission.
                            m_ocOverrideClass.AllowFWAutoInstall =
                                (m_ocOverrideClass.AllowFWAutoInstall == false ? true : false);
                            MessageBox.Show
                            (string.Format("AllowFWAutoInstall: [{0:s}]",
                                (m_ocOverrideClass.AllowFWAutoInstall == true ? "On" : "Off")));
                            break;
                        //Bitmask for 'L' are 76
                        case Keys.L | Keys.Shift | Keys.Control:
                            // The log is closed before the copy and reopened with the same file
                            // name afterwards, so the copy is made while the logger is not holding
                            // the file. The third argument to File.Copy overwrites any earlier
                            // attachment file.
                            m_logClass.LogClose();
                            File.Copy(m_logClass.LogFilename, m_strLogAttachmentFilename, true);
                            // The configured viewer is used when its file exists, with the
                            // attachment path wrapped in quotes so a path containing spaces stays
                            // one argument. Otherwise the file opens with the Notepad constant.
                            if (File.Exists(m_strLogViewerFilename))
                            {
                                ProcessStartInfo psi = new ProcessStartInfo()
                                {
                                    FileName = m_strLogViewerFilename,
                                    Arguments = "\"" + m_strLogAttachmentFilename + "\""
                                };
                                Process.Start(psi);
                            }
                            else
                            {
                                Process.Start(constNotepadFilename, m_strLogAttachmentFilename);
                            }
                            // Reopens the original log so later entries go on to it. This runs
                            // only when the copy and the process start did not throw.
                            m_logClass.LogOpen(m_logClass.LogFilename, true);
                            break;
                        //Bitmask for 'M' are 77
                        case Keys.M | Keys.Shift | Keys.Control:
                            // Find Model works only in product mode. In any other mode, or when
                            // the dialog is not closed with OK, the shortcut ends here.
                            if (m_ascAppStateClass.AppMode != AppStateClass.eAppMode.ProductMode)
                            {
                                break;
                            }
                            FormFindModel formFindModel = new FormFindModel(m_ccCatalogClass, m_logClass);
                            if (formFindModel.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                            {
                                break;
                            }
                            // The wait cursor covers the whole search. The inner catch makes sure
                            // it is switched off again even if a path lookup throws partway
                            // through.
                            this.UseWaitCursor = true;
                            try
                            {
                                foreach (var strPath in formFindModel.GetSelectedPaths())
                                {
                                    m_logClass.LogStatus
                                    (string.Format("Find path: [{0:s}]", strPath));
                                    // Pumping messages and repainting before each lookup keeps the
                                    // window responsive. It also shows the previous path's result
                                    // while several selected paths are processed one after
                                    // another.
                                    Application.DoEvents();
                                    this.Update();
                                    // Each selected path is logged first and then passed to
                                    // FindNodePath with a null second argument.
                                    FindNodePath(strPath, null);
                                }
                            }
                            catch (Exception exc)
                            {
                                m_logClass.LogException
                                (string.Format("[{0:s}] - {1:s}", methodName, exc.Message));
                            }
                            this.UseWaitCursor = false;
                            break;
                        //Bitmask for 'N' are 78
                        case Keys.N | Keys.Shift | Keys.Control:
                            // Delegates to DisplayActiveOverrides.
                            DisplayActiveOverrides();
                            break;
                        //Bitmask for 'O' are 79
                        case Keys.O | Keys.Shift | Keys.Control:
                            // The override file name is joined to the user's temp folder and the
                            // file is written there. Process.Start then opens it with whatever
                            // program is registered for its extension.
                            string strOverrideFilename =
                                Path.Combine(Path.GetTempPath(),
                                m_ocOverrideClass.GetOverrideFilename);
                            m_ocOverrideClass.GenerateOverrideFilename(strOverrideFilename);
                            Process.Start(strOverrideFilename);
                            break;
                        //Bitmask for 'P' are 80
                        case Keys.P | Keys.Shift | Keys.Control:
                            // The download class gets the override's new KeepConnectionAlive
                            // value, so both agree.
                            m_ocOverrideClass.KeepConnectionAlive =
                                (m_ocOverrideClass.KeepConnectionAlive == false ? true : false);
                            m_dcDownloadClass.KeepConnectionAlive =
                                m_ocOverrideClass.KeepConnectionAlive;
                            MessageBox.Show
                            (string.Format("KeepConnectionAlive: [{0:s}]",
                                (m_ocOverrideClass.KeepConnectionAlive == true ? "On" : "Off")));
                            break;
                        //Bitmask for 'R' are 82
                        case Keys.R | Keys.Shift | Keys.Control:
                            // A refresh is refused while a download is running or auto-download is
                            // set. Otherwise the window switches to product mode, sets
                            // DownloadCvaFiles before StartApplication so the restart sees it, and
                            // restarts.
                            if ((m_ascAppStateClass.DownloadInProgress == true) ||
                                (m_ascAppStateClass.AutoDownload == true))
                            {
                                break;
                            }
                            SwitchApplicationMode(AppStateClass.eAppMode.ProductMode);
                            m_ascAppStateClass.DownloadCvaFiles = true;
                            StartApplication();
                            break;
                        //Bitmask for 'U' are 85
                        case Keys.U | Keys.Shift | Keys.Control:
                            // In product mode the all-products interface is toggled before
                            // switching to QuaraTix update mode. In update mode the update view is
                            // hidden first. Any other mode falls through with no action.
                            switch (m_ascAppStateClass.AppMode)
                            {
                                case AppStateClass.eAppMode.ProductMode:
                                    // The all-products interface is toggled before the mode
                                    // switch, so product mode leaves through the same path as the
                                    // other modes.
                                    ToggleAllProductsInterface();
                                    SwitchToQuaraTixUpdateMode(true);
                                    break;
                                case AppStateClass.eAppMode.PersonalMode:
                                    SwitchToQuaraTixUpdateMode(true);
                                    break;
                                case AppStateClass.eAppMode.UpdateMode:
                                    // The update view is hidden before switching again, so the
                                    // switch does not start with the update view still showing.
                                    ShowUpdateMode(false);
                                    SwitchToQuaraTixUpdateMode(true);
                                    break;
                            }
                            break;
                        // Ctrl+Shift+X and Ctrl+Alt+X do the same thing. In update mode they
                        // export install status; in every other mode they export the QuaraTix list.
                        case Keys.X | Keys.Shift | Keys.Control:
                        case Keys.X | Keys.Control | Keys.Alt:
                            //Bitmask for 'X' are 88
                            if (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.UpdateMode)
                            {
                                // In update mode a null argument is passed to the install-status
                                // export.
                                ExportQuaraTixInstallStatus(null);
                            }
                            else
                            {
                                ExportQuaraTixList();
                            }
                            break;
                        //Bitmask for 'Y' are 89
                        case Keys.Y | Keys.Shift | Keys.Control:
                            // Delegates to DisplayCommandLineArguments.
                            DisplayCommandLineArguments();
                            break;
                        //Bitmask for 'Z' are 90
                        case Keys.Z | Keys.Shift | Keys.Control:
                            DisplayEasterEggs();
                            break;
                        // Adding Alt to Ctrl+Shift selects a second group of diagnostic actions,
                        // each handled by its own method with no logic here.
                        case Keys.A | Keys.Shift | Keys.Control | Keys.Alt:
                            VerifyHardwareId();
                            break;
                        case Keys.C | Keys.Shift | Keys.Control | Keys.Alt:
                            CopyAndDisplayCvaFile();
                            break;
                        case Keys.D | Keys.Shift | Keys.Control | Keys.Alt:
                            DisplayDebugTrace();
                            break;
                        case Keys.F | Keys.Shift | Keys.Control | Keys.Alt:
                            DisplayFolderVariables();
                            break;
                        case Keys.I | Keys.Shift | Keys.Control | Keys.Alt:
                            DisplayInstallTrace();
                            break;
                        case Keys.S | Keys.Shift | Keys.Control | Keys.Alt:
                            DisplaySysIds();
                            break;
                        case Keys.V | Keys.Shift | Keys.Control | Keys.Alt:
                            DisplayDevices();
                            break;
                        case Keys.V | Keys.Control | Keys.Alt:
                            // The verify window is non-modal, is given ServerStatus.log in the
                            // application data directory, and takes the current
                            // KeepConnectionAlive override. While ReplaceFtpWithHttp is on, an
                            // error message is shown and logged instead.
                            if (m_ccCatalogClass.ReplaceFtpWithHttp == false)
                            {
                                FormVerify formVerify = 
                                    new FormVerify
                                    (
                                    Path.Combine
                                    (m_ascAppStateClass.AppDataDirectory,
                                    "ServerStatus.log"),
                                    m_ccCatalogClass,
                                    m_ascAppStateClass.AppDataDirectory
                                    );
                                formVerify.KeepConnectionAlive =
                                    m_ocOverrideClass.KeepConnectionAlive;
                                formVerify.Show();
                            }
                            else
                            {
                                ShowAndLogMessage
                                ("Verify feature is not available with HTTP protocol.",
                                constHPCaption,
                                (int)FormMessageBox.enumMessageType.Error);
                            }
                            break;
                    }
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException
                (string.Format("[{0:s}] - {1:s}", methodName, exc.Message));
            }
            // Reached on every path, including after a caught exception.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Prefixes a driver-pack debug message with the catalog's schema version and a line on how
        /// much DPB-compliance data that schema carries.
        /// </summary>
        private void DisplayDpbFeatureMessage(string strMessage)
        {
            string strMsg = "";
            if (m_ccCatalogClass.IsNewerOrEqualVersion
            (m_ccCatalogClass.SchemaVersion, "1.0.0.9") == false)
            {
                if (m_ccCatalogClass.IsNewerOrEqualVersion
                (m_ccCatalogClass.SchemaVersion, "1.0.0.8") == true)
                {
                    strMsg = "Product DPB-Compliant flag missing.";
                }
                else if (m_ccCatalogClass.IsNewerOrEqualVersion
                (m_ccCatalogClass.SchemaVersion, "1.0.0.7") == true)
                {
                    strMsg = "Warning: No DPB-Compliant information at all.";
                }
            }
            MessageBox.Show
            (string.Format("Schema Version: {0:s}.\n{1:s}\n{2:s}",
                m_ccCatalogClass.SchemaVersion, strMsg, strMessage));
        }

        /// <summary>
        /// Lets the user pick one existing .sdm file, starting in the Documents folder.
        /// </summary>
        private void toolStripMenuItem_Open_Click(object sender, EventArgs e)
        {
            string methodName = "toolStripMenuItem_Open_Click()";
            m_logClass.LogRoutineIn(methodName);
            try
            {
                openFileDialog1.InitialDirectory =
                    Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                openFileDialog1.Filter = "SDM files (*.sdm)|*.sdm";
                openFileDialog1.FileName = "";
                openFileDialog1.CheckFileExists = true;
                openFileDialog1.Multiselect = false;
                if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    SaveProductConfigurationIfNecessary();
                    OpenProductConfiguration(openFileDialog1.FileName);
                    AddFilenameToMruList(openFileDialog1.FileName);
                    string strFilename =
                        Path.GetFileName(m_ccConfigurationClass.Filename);
                    this.Text =
                        string.Format("{0:s}- {1:s}",
                        constApplicationName, strFilename);
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException
                (string.Format("[{0:s}] - {1:s}", methodName, exc.Message));
            }
            m_logClass.LogRoutineOut(methodName);
        }

        /// <summary>
        /// Saves directly only when the configuration has a file name other than the default one.
        /// An empty name or the default name goes through Save As so the user picks a file.
        /// </summary>
        private void toolStripMenuItem_Save_Click(object sender, EventArgs e)
        {
            string methodName = "toolStripMenuItem_Save_Click()";
            m_logClass.LogRoutineIn(methodName);
            try
            {
                if (string.IsNullOrEmpty
                (m_ccConfigurationClass.Filename) == false)
                {
                    if (m_ccConfigurationClass.Filename !=
                        m_ccConfigurationClass.DefaultFilename)
                    {
                        m_ccConfigurationClass.SaveProductConfiguration
                        (m_ccConfigurationClass.Filename);
                        // The title is rebuilt from the saved file's name, in the same "name-
                        // file" form used by Open.
                        this.Text = string.Format("{0:s}- {1:s}", constApplicationName,
                            Path.GetFileName(m_ccConfigurationClass.Filename));
                    }
                    else
                    {
                        toolStripMenuItem_SaveAs_Click(sender, e);
                    }
                }
                else
                {
                    toolStripMenuItem_SaveAs_Click(sender, e);
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException
                (string.Format("[{0:s}] - {1:s}", methodName, exc.Message));
            }
            m_logClass.LogRoutineOut(methodName);
        }

        /// <summary>
        /// A Save As fixed to the .bdp filter. After a file is chosen, the configuration is saved
        /// and the title and MRU list are updated. Then five driver-pack fields are loaded from
        /// defaults and the file is saved a second time so it holds them.
        /// </summary>
        public void toolStripMenuItem_SaveAs_BDP(object sender, EventArgs e)
        {
            string methodName = "toolStripMenuItem_SaveAs_Click()";
            m_logClass.LogRoutineIn(methodName);
            try
            {
                if (string.IsNullOrEmpty(m_ccConfigurationClass.Filename) == false)
                {
                    string strDirectory =
                        Path.GetDirectoryName(m_ccConfigurationClass.Filename);
                }
                else
                {
                    saveFileDialog1.InitialDirectory =
                        Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }

                saveFileDialog1.Filter = "BDP files (*.bdp)|*.bdp";

                saveFileDialog1.FileName = "";

                if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    m_ccConfigurationClass.SaveProductConfiguration(saveFileDialog1.FileName);
                    string strFilename = Path.GetFileName(m_ccConfigurationClass.Filename);
                    this.Text = string.Format("{0:s}- {1:s}", constApplicationName, strFilename);
                    this.AddFilenameToMruList(saveFileDialog1.FileName);
                }
                else
                {
                    m_logClass.LogRoutineOut(methodName);
                    return;
                }

                // The defaults are read and the file is saved a second time only after a file name
                // was chosen. A cancelled dialog returns above without reading the defaults.
                DefaultsFile BDPDefault = new DefaultsFile((m_ascAppStateClass.AppDataDirectory + "\\DPBDefaults.ini"));

                m_ccConfigurationClass.DPBName = BDPDefault.Name;
                m_ccConfigurationClass.DPBAuthor = BDPDefault.Author;
                m_ccConfigurationClass.DPBFormat = BDPDefault.Format;
                m_ccConfigurationClass.DPBOsBitness = BDPDefault.OsBitness;
                m_ccConfigurationClass.DPBOutputDirectory = BDPDefault.OutputDirectory;

                m_ccConfigurationClass.SaveProductConfiguration(saveFileDialog1.FileName);    
            }
            catch (Exception exc)
            {
                m_logClass.LogException
                (string.Format("[{0:s}] - {1:s}", methodName, exc.Message));
            }
            m_logClass.LogRoutineOut(methodName);
        }

        /// <summary>
        /// Shared by its own menu item and by toolStripMenuItem_Save_Click, which forwards its
        /// sender and arguments here when there is no usable file name.
        /// </summary>
        public void toolStripMenuItem_SaveAs_Click(object sender, EventArgs e)
        {
            string methodName = "toolStripMenuItem_SaveAs_Click()";
            m_logClass.LogRoutineIn(methodName);
            try
            {
                if (string.IsNullOrEmpty(m_ccConfigurationClass.Filename) == false)
                {
                    string strDirectory =
                        Path.GetDirectoryName(m_ccConfigurationClass.Filename);
                }
                else
                {
                    saveFileDialog1.InitialDirectory =
                        Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }

                // The filter comes from the sender's ToString text. A sender whose text contains
                // "BDP" (case-sensitive) gets the .bdp filter; any other gets .sdm. When Save
                // forwards here, it is the original Save sender that decides.
                if (sender.ToString().Contains("BDP") == true){
                    saveFileDialog1.Filter = "BDP files (*.bdp)|*.bdp";
                }
                else{
                    saveFileDialog1.Filter = "SDM files (*.sdm)|*.sdm";
                }
                // The dialog object is reused, so clearing the name stops the previous choice from
                // being offered again.
                saveFileDialog1.FileName = "";
                if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    m_ccConfigurationClass.SaveProductConfiguration(saveFileDialog1.FileName);
                    string strFilename = Path.GetFileName(m_ccConfigurationClass.Filename);
                    this.Text = string.Format("{0:s}- {1:s}", constApplicationName, strFilename);
                    // The chosen path is added to the MRU list only after a successful save; a
                    // cancelled dialog changes nothing.
                    this.AddFilenameToMruList(saveFileDialog1.FileName);
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException
                (string.Format("[{0:s}] - {1:s}", methodName, exc.Message));
            }
            m_logClass.LogRoutineOut(methodName);
        }

        /// <summary>
        /// The MRU entry's ToString text is used as the file path, so each entry's text must be a
        /// full path; an empty text does nothing. The steps follow Open: save the current
        /// configuration if needed, open the file, move it into the MRU list, then set the title
        /// from the path's file name.
        /// </summary>
        private void toolStripMenuItem_MruList_Click(object sender, EventArgs e)
        {
            string methodName = "toolStripMenuItem_MruList_Click()";
            m_logClass.LogRoutineIn(methodName);
            try
            {
                //If path is defined for file
                if (string.IsNullOrEmpty(sender.ToString()) == false)
                {
                    SaveProductConfigurationIfNecessary();
                    OpenProductConfiguration(sender.ToString());
                    AddFilenameToMruList(sender.ToString());
                    string strFilename = Path.GetFileName(sender.ToString());
                    this.Text = string.Format("{0:s}- {1:s}", constApplicationName,
                        strFilename);
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException
                (string.Format("[{0:s}] - {1:s}", methodName, exc.Message));
            }
            m_logClass.LogRoutineOut(methodName);
        }

        /// <summary>
        /// Replaces the loaded catalog with a chosen XML file, but only in the CatalogLoaded or
        /// ReadyForDownload state; in other states the menu item does nothing.
        /// </summary>
        private void toolStripMenuItem_OpenCatalog_Click(object sender, EventArgs e)
        {
            string methodName = "toolStripMenuItem_OpenCatalog_Click()";
            m_logClass.LogRoutineIn(methodName);
            try
            {
                if ((m_eApplicationState == enumApplicationState.CatalogLoaded) ||
                    (m_eApplicationState == enumApplicationState.ReadyForDownload))
                {
                    openFileDialog1.InitialDirectory
                        = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    openFileDialog1.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
                    openFileDialog1.FileName = "";
                    openFileDialog1.CheckFileExists = true;
                    openFileDialog1.Multiselect = false;
                    if (openFileDialog1.ShowDialog()
                        == System.Windows.Forms.DialogResult.OK)
                    {
                        // The chosen path is handed to the catalog class before LoadProductCatalog
                        // runs. On success the state is set to CatalogLoaded and startup continues
                        // from there; on failure the state is left unchanged.
                        m_ccCatalogClass.OverrideCatalogFilename(openFileDialog1.FileName);
                        if (LoadProductCatalog() == true)
                        {
                            SetApplicationState(enumApplicationState.CatalogLoaded);
                            ContinueStartApplication();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException
                (string.Format("[{0:s}] - {1:s}", methodName, exc.Message));
            }
            m_logClass.LogRoutineOut(methodName);
        }

        /// <summary>
        /// Builds a four-line message: catalog version, schema version, tool version, and release
        /// date in the current culture's short date format. It is shown and logged as information.
        /// </summary>
        private void toolStripMenuItem_CatalogInformation_Click(object sender, EventArgs e)
        {
            string methodName = "toolStripMenuItem_CatalogInformation_Click()";
            m_logClass.LogRoutineIn(methodName);
            try
            {
                DateTime dtVersion = m_ccCatalogClass.DateReleased;
                string strMessage;
                strMessage = string.Format("Catalog Version: {0:s}\n",
                    m_ccCatalogClass.CatalogVersion);
                strMessage += string.Format("Catalog Schema Version: {0:s}\n",
                    m_ccCatalogClass.SchemaVersion);
                strMessage += string.Format("Tool Version: {0:s}\n",
                    m_strToolVersion);
                strMessage += string.Format("Catalog Released Date: {0:s}\n",
                    dtVersion.ToShortDateString());
                ShowAndLogMessage(strMessage, constHPCaption,
                    (int)FormMessageBox.enumMessageType.Information);
            }
            catch (Exception exc)
            {
                m_logClass.LogException
                (string.Format("[{0:s}] - {1:s}", methodName, exc.Message));
            }
            m_logClass.LogRoutineOut(methodName);
        }

        private void toolStripMenuItem_Exit_Click(object sender, EventArgs e)
        {
            string methodName = "toolStripMenuItem_Exit_Click()";
            m_logClass.LogRoutineIn(methodName);
            try
            {
                Close();
            }
            catch (Exception exc)
            {
                m_logClass.LogException
                (string.Format("[{0:s}] - {1:s}", methodName, exc.Message));
            }
            m_logClass.LogRoutineOut(methodName);
        }

        /// <summary>
        /// Pending history is saved first because the history form is given only the file name.
        /// After the modal dialog closes, if that file no longer exists, the history database is
        /// cleared to match.
        /// </summary>
        private void toolStripMenuItem_History_Click(object sender, EventArgs e)
        {
            string methodName = "toolStripMenuItem_History_Click()";
            m_logClass.LogRoutineIn(methodName);
            try
            {
                m_hcHistoryClass.SaveHistoryFileIfNecessary();
                formHistory formHistory = new formHistory();
                formHistory.HistoryFilename = m_hcHistoryClass.HistoryFilename;
                formHistory.ShowDialog();
                if (File.Exists(m_hcHistoryClass.HistoryFilename) == false)
                {
                    m_hcHistoryClass.ClearHistoryDatabase();
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException
                (string.Format("[{0:s}] - {1:s}", methodName, exc.Message));
            }
            m_logClass.LogRoutineOut(methodName);
        }

        private void toolStripMenuItem_ConfigurationOptions_Click(object sender, EventArgs e)
        {
            string methodName = "toolStripMenuItem_ConfigurationOptions_Click()";
            m_logClass.LogRoutineIn(methodName);
            try
            {
                // Passes "Startup" to ShowConfigurationDialog; the handler adds nothing else
                // besides logging.
                ShowConfigurationDialog("Startup");
            }
            catch (Exception exc)
            {
                m_logClass.LogException
                (string.Format("[{0:s}] - {1:s}", methodName, exc.Message));
            }
            m_logClass.LogRoutineOut(methodName);
        }

        private void toolStripMenuItem_ProxyOptions_Click(object sender, EventArgs e)
        {
            string methodName = "toolStripMenuItem_ProxyOptions_Click()";
            m_logClass.LogRoutineIn(methodName);
            try
            {
                ShowProxyOptionsDialog();
            }
            catch (Exception exc)
            {
                m_logClass.LogException
                (string.Format("[{0:s}] - {1:s}", methodName, exc.Message));
            }
            m_logClass.LogRoutineOut(methodName);
        }

        private void toolStripMenuItem_GeneralInformationGuide_Click(object sender, EventArgs e)
        {
            string methodName = "toolStripMenuItem_GeneralInformationGuide_Click()";
            m_logClass.LogRoutineIn(methodName);
            try
            {
                // Process.Start opens the guide with the program associated with its file type. A
                // missing file or missing association throws, and the catch below logs it.
                Process.Start(m_strGuideFilename);
            }
            catch (Exception exc)
            {
                m_logClass.LogException
                (string.Format("[{0:s}] - {1:s}", methodName, exc.Message));
            }
            m_logClass.LogRoutineOut(methodName);
        }

        private void toolStripMenuItem_ContactHP_Click(object sender, EventArgs e)
        {
            string methodName = "toolStripMenuItem_ContactHP_Click()";
            m_logClass.LogRoutineIn(methodName);
            try
            {
                // SendEmail takes the ContactHP email type cast to int.
                SendEmail((int)AppStateClass.EmailType.ContactHP);
            }
            catch (Exception exc)
            {
                m_logClass.LogException
                (string.Format("[{0:s}] - {1:s}", methodName, exc.Message));
            }
            m_logClass.LogRoutineOut(methodName);
        }

        private void toolStripMenuItem_SupportForum_Click(object sender, EventArgs e)
        {
            string methodName = "toolStripMenuItem_SupportForum_Click()";
            m_logClass.LogRoutineIn(methodName);
            try
            {
                // The address is read from the application settings and opened by the shell's
                // default handler.
                Process.Start(SoftwareDownloadManager
                    .Properties.Settings.Default.SupportForumUrl);
            }
            catch (Exception exc)
            {
                m_logClass.LogException
                (string.Format("[{0:s}] - {1:s}", methodName, exc.Message));
            }
            m_logClass.LogRoutineOut(methodName);
        }

        private void toolStripMenuItem_About_Click(object sender, EventArgs e)
        {
            string methodName = "toolStripMenuItem_About_Click()";
            m_logClass.LogRoutineIn(methodName);
            try
            {
                formAbout formAbout = new formAbout(m_logClass);
                // AboutMode is set before ShowDialog so the form opens in that mode.
                formAbout.AboutMode = true;
                formAbout.ShowDialog();
            }
            catch (Exception exc)
            {
                m_logClass.LogException
                (string.Format("[{0:s}] - {1:s}", methodName, exc.Message));
            }
            m_logClass.LogRoutineOut(methodName);
        }

        /// <summary>
        /// The toolbar Open button shares the menu item's logic. Its own catch records the button's
        /// method name if anything escapes the menu handler.
        /// </summary>
        private void toolStripButton_Open_Click(object sender, EventArgs e)
        {
            string methodName = "toolStripButton_Open_Click()";
            try
            {
                toolStripMenuItem_Open_Click(sender, e);
            }
            catch (Exception exc)
            {
                m_logClass.LogException
                (string.Format("[{0:s}] - {1:s}", methodName, exc.Message));
            }
        }

        private void toolStripButton_Save_Click(object sender, EventArgs e)
        {
            // The Save button has no catch of its own; toolStripMenuItem_Save_Click catches and
            // logs its exceptions itself.
            toolStripMenuItem_Save_Click(sender, e);
        }

        private void toolStripButton_History_Click(object sender, EventArgs e)
        {
            string methodName = "toolStripButton_History_Click()";
            try
            {
                toolStripMenuItem_History_Click(sender, e);
            }
            catch (Exception exc)
            {
                m_logClass.LogException
                (string.Format("[{0:s}] - {1:s}", methodName, exc.Message));
            }
        }

        private void toolStripButton_ConfigurationOptions_Click(object sender, EventArgs e)
        {
            string methodName = "toolStripButton_ConfigurationOptions_Click()";
            try
            {
                toolStripMenuItem_ConfigurationOptions_Click(sender, e);
            }
            catch (Exception exc)
            {
                m_logClass.LogException
                (string.Format("[{0:s}] - {1:s}", methodName, exc.Message));
            }
        }

        private void toolStripButton_Help_Click(object sender, EventArgs e)
        {
            string methodName = "toolStripButton_Help_Click()";
            try
            {
                toolStripMenuItem_GeneralInformationGuide_Click(sender, e);
            }
            catch (Exception exc)
            {
                m_logClass.LogException
                (string.Format("[{0:s}] - {1:s}", methodName, exc.Message));
            }
        }

        private void toolStripButton_DriverPackMode_Click(object sender, EventArgs e)
        {
            // Entering driver-pack mode clears the list's state images and turns on checkboxes for
            // choosing items. The wizard button is shown and enabled.
            listView_LocalQuaraTixs.StateImageList = null;
            SwitchApplicationMode(AppStateClass.eAppMode.DriverPackMode);
            toolStripButton_Wizard.Visible = true;
            toolStripButton_Wizard.Enabled = true;
            listView_LocalQuaraTixs.CheckBoxes = true;
            // Apply is enabled only when at least one node is checked; otherwise its enabled state
            // is left as it was.
            if (HasAtLeastOneNodeChecked(null) == true)
            {
                toolStripButton_Apply.Enabled = true;
            }

            // Clearing the builder's input directory means a new build does not reuse a directory
            // from an earlier one.
            m_dpb.InputDirectory = "";

            DisplayConfigurationInfo();
        }

        /// <summary>
        /// Switches to product mode, enables Find Model, clears the list's state images and hides
        /// the wizard before refreshing the configuration info.
        /// </summary>
        private void toolStripButton_EnterpriseMode_Click(object sender, EventArgs e)
        {
            SwitchApplicationMode(AppStateClass.eAppMode.ProductMode);
            toolStripButton_FindModel.Enabled = true;
            listView_LocalQuaraTixs.StateImageList = null;
            toolStripButton_Wizard.Visible = false;
            DisplayConfigurationInfo();
        }

        /// <summary>
        /// Switches to personal mode, clearing state images and hiding the wizard as product mode
        /// does.
        /// </summary>
        private void toolStripButton_PersonalMode_Click(object sender, EventArgs e)
        {
            SwitchApplicationMode(AppStateClass.eAppMode.PersonalMode);
            listView_LocalQuaraTixs.StateImageList = null;
            toolStripButton_Wizard.Visible = false;
            DisplayConfigurationInfo();
        }
        /// <summary>
        /// Update mode only hides the wizard. Unlike the other mode buttons, it leaves the list's
        /// state images and the configuration info as they are.
        /// </summary>
        private void toolStripButton_UpdateMode_Click(object sender, EventArgs e)
        {
            SwitchApplicationMode(AppStateClass.eAppMode.UpdateMode);
            toolStripButton_Wizard.Visible = false;
        }
    }
}
