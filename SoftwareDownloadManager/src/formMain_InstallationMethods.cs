/*
 * Works out, for each item ID, whether it is installed on this machine, and reports the result.
 * The item's ".cva" file is found in a directory and loaded into a CvaFile, which returns an
 * install code for the detected devices, system ID, OS name and BIOS data.
 * DisplayQuaraTixInstallStatus collects the IDs through SimulateInstallIfNecessary and looks up
 * each one in the catalog. It then maps each code through DetermineQuaraTixInstalledStatus into a
 * row of a modal FormStatus dialog, and also into a logged summary. VerifyHardwareId writes a
 * temporary text file that puts each listed item's CVA device lines next to its catalog hardware
 * IDs, then opens it. Long loops call Application.DoEvents and this.Update between items so the
 * form keeps painting while the same m_logClass, m_ccCatalogClass and detection fields are read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using IXVEVO.Libraries.Cva;
using IXVEVO.Libraries.TextLog;
using IXVEVO.Libraries.Download;
using IXVEVO.Libraries.SDMCatalog;
using Microsoft.Win32;

namespace SoftwareDownloadManager
{
    public partial class formMain : Form
    {
        #region -- Private Methods --
        
        /// <summary>
        /// Simply displays the Install Status from the Waiting FormMonitor() action
        /// </summary>
        /// <param name="frmMonitor"></param>
        private void DisplayQuaraTixInstallStatus(FormMonitor frmMonitor, bool bSimulateInstall)
        {
            // The routine name is written by LogRoutineIn and LogRoutineOut and put into the
            // exception message, so each call is bracketed in the log by name; the other methods
            // here follow the same pattern.
            string              strRoutineName              = "DisplayQuaraTixInstallStatus()";
            // iImageIndex, strStatus and bSystemMustBeRebooted are refilled for every item by
            // DetermineQuaraTixInstalledStatus; only bSystemMustBeRebooted_OverAll carries a value
            // across items.
            int                 iImageIndex                 = -1;
            string              strStatus                   = "";
            // Starts empty and is filled in place by SimulateInstallIfNecessary, which only
            // appends to it.
            List<string>        listQuaraTixs                = new List<string>();

            // QuaraTix Info from Catalog
            string              strQuaraTixName              = "";
            string              strQuaraTixVersion           = "";
            string              strQuaraTixPriority          = "";
            string              strQuaraTixCategory          = "";
            long                lBytes                      = 0;
            string              strSupportedOS              = "";
            string              strSupportedLanguages       = "";
            string              strMd5                      = "";
            // These starting values are placeholders: GetQuaraTixRecordFromId assigns every one of
            // them through out parameters before any is read, as the language requires of out
            // arguments.
            DateTime            dtReleaseDate               = DateTime.Now;
            bool                bDPBCompliant               = false;
            bool                bSSMCompliant               = false;
            string              strUrl                      = "";

            // Install Status from CVA File
            bool                bSystemMustBeRebooted       = false;
            // Built as comma-separated text with one header line and then one line per item; it is
            // written to the log only when the dialog has at least one row.
            string              strInstallSummaryOverAll    = "";
            bool                bSystemMustBeRebooted_OverAll = false;

            m_logClass.LogRoutineIn(strRoutineName);
            try
            {
                // The download directory and prefix are set before any row is added, and columns
                // must be added before rows.
                FormStatus frmStatus = new FormStatus(m_logClass);
                frmStatus.DownloadDirectory = m_ccConfigurationClass.DownloadDirectory;
                frmStatus.QuaraTixPrefix = GetQuaraTixPrefix();

                // The column order here must match the value order passed to AddRow below: status,
                // name, version, priority, category, size, release date, then the item number.
                frmStatus.AddColumnName(m_ccConfigurationClass.constStatus);
                frmStatus.AddColumnName(m_ccConfigurationClass.constName);
                frmStatus.AddColumnName(m_ccConfigurationClass.constVersion);
                frmStatus.AddColumnName(m_ccConfigurationClass.constPriority);
                frmStatus.AddColumnName(m_ccConfigurationClass.constCategory);
                frmStatus.AddColumnName(m_ccConfigurationClass.constSize);
                frmStatus.AddColumnName(m_ccConfigurationClass.constDateReleased);
                frmStatus.AddColumnName(m_ccConfigurationClass.constQuaraTixNumber);

                // The header line has eight fields, but each row line below starts with the image
                // index, so rows have nine. For example, an installed item gives a line beginning
                // "0, " followed by the same eight values.
                strInstallSummaryOverAll += string.Format("{0:s}, {1:s}, {2:s}, {3:s}, {4:s}, {5:s}, {6:s}, {7:s}\n", 
                    m_ccConfigurationClass.constStatus, m_ccConfigurationClass.constName,
                    m_ccConfigurationClass.constVersion, m_ccConfigurationClass.constPriority,
                    m_ccConfigurationClass.constCategory, m_ccConfigurationClass.constSize,
                    m_ccConfigurationClass.constDateReleased, m_ccConfigurationClass.constQuaraTixNumber);

                // After this call the list holds the IDs to report, in the order chosen there; an
                // ID that appears twice yields two rows.
                SimulateInstallIfNecessary(frmMonitor, bSimulateInstall, ref listQuaraTixs);

                // Populate the dialog with data
                foreach (string strQuaraTixId in listQuaraTixs)
                {
                    // Pumps pending window messages and repaints the form between items, so the UI
                    // does not freeze while many CVA files are read.
                    Application.DoEvents();
                    this.Update();

                    // All record fields are fetched, but this dialog only shows name, version,
                    // priority, category, size and release date.
                    m_ccCatalogClass.GetQuaraTixRecordFromId(strQuaraTixId, 
                        out strQuaraTixName, out strQuaraTixVersion, out strQuaraTixPriority, out strQuaraTixCategory,
                        out lBytes, out strSupportedOS, 
                        out strSupportedLanguages, out dtReleaseDate,
                        out bSSMCompliant, out bDPBCompliant, out strUrl, out strMd5);

                    // Determine if this QuaraTix is installed or not.
                    CvaFile.EnumInstallCode eCode = CvaFile.EnumInstallCode.IC_Unknown;
                    // eCode is passed by ref so the raw install code is still available for the
                    // log line below, after the status text has been chosen.
                    DetermineQuaraTixInstalledStatus(strQuaraTixId, ref eCode, out iImageIndex, out strStatus, out bSystemMustBeRebooted);
                    // This flag is only ever set, never cleared. One QuaraTix that needs a reboot
                    // is enough to mark the whole summary.
                    if (bSystemMustBeRebooted == true)
                    {
                        bSystemMustBeRebooted_OverAll = true;
                    }

                    // The first argument picks the row's state image; the byte count is turned
                    // into a decimal string and left-padded to width 9. The same size and date
                    // formatting is repeated for the summary line, so a change here should be made
                    // there too.
                    frmStatus.AddRow(
                            iImageIndex,
                            strStatus, 
                            strQuaraTixName,
                            strQuaraTixVersion,
                            strQuaraTixPriority,
                            strQuaraTixCategory,
                            LeftPad(MyStringClass.ConvertIntToDecimalString(lBytes), 9),
                            dtReleaseDate.ToString(constDateFormat), 
                            strQuaraTixId);

                    // Logs the raw enum name next to the status shown to the user, so the mapping
                    // can be traced for each item.
                    m_logClass.LogStatus(string.Format("QuaraTix [{0:s}] installation code/status: [{1:s}/{2:s}]",
                                strQuaraTixId, eCode.ToString(), strStatus));
                    strInstallSummaryOverAll += string.Format("{0:d}, {1:s}, {2:s}, {3:s}, {4:s}, {5:s}, {6:s}, {7:s}, {8:s}\n", 
                        iImageIndex,
                        strStatus,
                        strQuaraTixName,
                        strQuaraTixVersion,
                        strQuaraTixPriority,
                        strQuaraTixCategory,
                        LeftPad(MyStringClass.ConvertIntToDecimalString(lBytes), 9),
                        dtReleaseDate.ToString(constDateFormat), 
                        strQuaraTixId);
                }

                // Called once after every row exists, so it colors the complete list.
                frmStatus.ColorListViewRows();

                // Setup Restart Info
                frmStatus.SystemMustBeRebooted = bSystemMustBeRebooted_OverAll;

                // Show the dialog
                if (frmStatus.Rows > 0)
                {
                    m_logClass.LogStatus(string.Format("** START ** QuaraTix Installed Summary Status\n{0:s}", strInstallSummaryOverAll));
                    m_logClass.LogStatus(string.Format("**  END  ** QuaraTix Installed Summary Status"));
                    // ShowDialog blocks until the user closes the status form, so the summary is
                    // logged before the user sees it.
                    frmStatus.ShowDialog();
                    // The state image list is assigned again after the modal dialog closes, so the
                    // local list view keeps using imageList_LocalQuaraTixs.
                    this.listView_LocalQuaraTixs.StateImageList = imageList_LocalQuaraTixs;
                }
                else
                {
                    ShowAndLogMessage(MessageBoxStrings.constMessage_NoUpdatedQuaraTixs, constHPCaption, (int)FormMessageBox.enumMessageType.Information);
                }
            }
            catch (Exception exc)
            {
                // An exception stops the remaining items, and if it happens before ShowDialog no
                // dialog is shown; the routine-out log line is still written.
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
            }

            m_logClass.LogRoutineOut(strRoutineName);
        }

        /// <summary>
        /// Appends IDs to the list it is given and never clears it, so the caller must pass an
        /// empty list to avoid mixing in older entries.
        /// </summary>
        private void SimulateInstallIfNecessary(FormMonitor frmMonitor, bool bSimulateInstall, ref List<string> listQuaraTixs)
        {
            string strRoutineName = "SimulateInstallIfNecessary()";

            m_logClass.LogRoutineIn(strRoutineName);

            try
            {
                // This chooses where the IDs come from. With a monitor and a simulated install,
                // the list holds the performed updates, then the already installed ones, then the
                // errors, in that order. With a monitor but no simulation, it holds the monitor's
                // QuaraTix list. Without a monitor, it holds the local QuaraTix list.
                if (frmMonitor != null)
                {
                    if (bSimulateInstall)
                    {
                        // Each monitor list is copied item by item with a message pump per item;
                        // the three lists are not merged or de-duplicated.
                        foreach (string str in frmMonitor.m_listUpdatesPerformed)
                        {
                            Application.DoEvents();
                            this.Update();
                            listQuaraTixs.Add(str);
                        }
                        foreach (string str in frmMonitor.m_listAlreadyInstalled)
                        {
                            Application.DoEvents();
                            this.Update();
                            listQuaraTixs.Add(str);
                        }
                        foreach (string str in frmMonitor.m_listErrors)
                        {
                            Application.DoEvents();
                            this.Update();
                            listQuaraTixs.Add(str);
                        }
                    }
                    else
                    {
                        foreach (string str in frmMonitor.m_listQuaraTixs)
                        {
                            Application.DoEvents();
                            this.Update();
                            listQuaraTixs.Add(str);
                        }
                    }
                }// if (frmMonitor != null)
                else
                {
                    // Without a monitor, m_listLocalQuaraTixs is used whatever the value of
                    // bSimulateInstall.
                    foreach (string str in m_listLocalQuaraTixs)
                    {
                        Application.DoEvents();
                        this.Update();
                        listQuaraTixs.Add(str);
                    }
                }//else - if (frmMonitor != null)
            }
            catch(Exception exc)
            {
                // An exception part way through leaves listQuaraTixs with the items copied so far,
                // and the caller goes on with that partial list.
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
            }
            m_logClass.LogRoutineOut(strRoutineName);
        }


        /// <summary>
        /// Chooses the image index, the status text and the reboot flag from the install code that
        /// the item's CVA file reports. It also returns that code through eCode.
        /// </summary>
        private void DetermineQuaraTixInstalledStatus(string strQuaraTixId, 
            ref CvaFile.EnumInstallCode eCode, 
            out int iImageIndex, 
            out string strStatus,
            out bool bSystemMustBeRebooted)
        {
            string                  strRoutineName              = "DetermineQuaraTixInstalledStatus()";

            m_logClass.LogRoutineIn(strRoutineName);

            // The out values are set before the try so that, if an exception is thrown before the
            // switch, the caller still gets index -1, an empty status and no reboot.
            iImageIndex = -1;
            strStatus = "";
            bSystemMustBeRebooted = false;


            try
            {
                CvaFile cfQuaraTix = null;
                // The file name is built from the ID with a "cva" extension and used as a search
                // pattern, so more than one file can match.
                string strSearchFilename = GenerateQuaraTixFilenameFromID(strQuaraTixId, "cva");

                string downloadFilePath = "";
                // The directory depends on the EEP mode flag: SSMDirectory when it is off,
                // SMBDownloadDirectory when it is on.
                if (m_ascAppStateClass.EepModeEnabled == false)
                {
                    downloadFilePath = m_scSettingsClass.SSMDirectory;
                }
                else
                {
                    downloadFilePath = m_scSettingsClass.SMBDownloadDirectory;
                }

                // A null result and an empty array are both handled as "not found" below.
                string[] arrayFilenames = GetListOfFilesInDirectory(downloadFilePath, strSearchFilename);

                m_logClass.LogStatus(string.Format("Looking for Cva file [{0:s}] in directory [{1:s}]",
                    strSearchFilename, downloadFilePath));

                if ((arrayFilenames != null) && (arrayFilenames.Length > 0))
                {
                    // When several files match, each one overwrites eCode and cfQuaraTix, so the
                    // last file in the array decides the status.
                    foreach (string str in arrayFilenames)
                    {
                        Application.DoEvents();
                        this.Update();

                        m_logClass.LogStatus(string.Format("Determine installation status for: [{0:s}]",
                            strQuaraTixId));

                        // Each matched file is loaded and then checked against the detected
                        // devices, system ID, OS name, short BIOS version and BIOS release date
                        // held on the form.
                        cfQuaraTix = new CvaFile(m_logClass, str);
                        eCode = cfQuaraTix.DetermineInstalledStatus(m_arrayDetectedDevices,
                            m_strSystemID, m_strSSMOSName, m_strBIOSVersionShort, m_strBIOSReleaseDate);
                    }
                }
                else
                {
                    m_logClass.LogWarning(string.Format("Could not find [{0:s}] in directory [{1:s}]",
                        strSearchFilename, downloadFilePath));
                    eCode = CvaFile.EnumInstallCode.IC_FileNotFound;
                }

                // Image indexes used below: 0 for installed or reboot needed, 1 for install error,
                // 2 for not installed, 3 for not applicable.
                iImageIndex = -1;

                switch (eCode)
                {
                    // Every case that reads cfQuaraTix is reached only after at least one CVA file
                    // was loaded. When no file matches, eCode is IC_FileNotFound and goes to the
                    // default branch, so cfQuaraTix is never read there.
                    case CvaFile.EnumInstallCode.IC_NotInstalled:
                        {
                            // A pending reboot takes priority over "not installed". For example,
                            // IC_NotInstalled with SystemMustBeRebooted true gives the
                            // reboot-needed status, image 0, and sets the reboot flag.
                            if (cfQuaraTix.SystemMustBeRebooted == true)
                            {
                                bSystemMustBeRebooted   = true;
                                strStatus               = constSDMStatus_RebootNeeded;
                                iImageIndex             = 0;
                            }
                            else
                            {
                                strStatus               = constSDMStatus_NotInstalled;
                                iImageIndex             = 2;
                            }
                            break;
                        }
                    case CvaFile.EnumInstallCode.IC_Installed:
                        {
                            strStatus               = constSDMStatus_Installed;
                            iImageIndex             = 0;
                            break;
                        }
                    // An item installed as part of a collection is shown the same way as a direct
                    // install, with the same text and image.
                    case CvaFile.EnumInstallCode.IC_InstalledAsPartOfACollection:
                        {
                            strStatus               = constSDMStatus_Installed;
                            iImageIndex             = 0;
                            break;
                        }
                    case CvaFile.EnumInstallCode.IC_InstallError:
                        {
                            // The same reboot check as for IC_NotInstalled: an install error
                            // reported while a reboot is pending is shown as reboot needed, not as
                            // an error.
                            if (cfQuaraTix.SystemMustBeRebooted == true)
                            {
                                bSystemMustBeRebooted = true;
                                strStatus = constSDMStatus_RebootNeeded;
                                iImageIndex = 0;
                            }
                            else
                            {
                                strStatus = constSDMStatus_InstallError;
                                iImageIndex = 1;
                            }
                            break;
                        }
                    case CvaFile.EnumInstallCode.IC_NotApplicable:
                        {
                            strStatus               = constSDMStatus_NotApplicable;
                            iImageIndex             = 3;
                            break;
                        }
                    // IC_FileNotFound, IC_Unknown and any other code not listed above are all
                    // shown to the user as an install error with image 1.
                    default:
                        {
                            strStatus               = constSDMStatus_InstallError;
                            iImageIndex             = 1;
                            break;
                        }
                }
                
                // These three lines record the raw code, the text shown to the user and the image
                // index, in that order, for each item.
                m_logClass.LogStatus(string.Format("Actual installation status: [{0:s}]", eCode.ToString()));
                m_logClass.LogStatus(string.Format("Customer installation status: [{0:s}]", strStatus));
                m_logClass.LogStatus(string.Format("iCode: [{0:d}]", iImageIndex));
            }
            catch (Exception exc)
            {
                // If the exception comes after the switch, the values already chosen stay in the
                // out parameters and are used by the caller.
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
            }

            m_logClass.LogRoutineOut(strRoutineName);
        }

        /// <summary>
        /// Returns a status string for one item before it is installed, taking the text from
        /// CvaFile.GetInstallCodeString rather than the fixed status constants used for the dialog.
        /// </summary>
        private string DetermineQuaraTixInstalledStatusBeforeInstall(string strQuaraTixId)
        {
            string                  strRoutineName              = "DetermineQuaraTixInstalledStatusBeforeInstall()";
            // Stays IC_Unknown only if an exception occurs before a file is searched for; that
            // path returns the empty status.
            CvaFile.EnumInstallCode eCode                       = CvaFile.EnumInstallCode.IC_Unknown;
            string strStatus = "";

            m_logClass.LogRoutineIn(strRoutineName);
   
            try
            {
                CvaFile cfQuaraTix = null;
                string strSearchFilename = GenerateQuaraTixFilenameFromID(strQuaraTixId, "cva");

                // Unlike DetermineQuaraTixInstalledStatus, this always searches
                // SMBDownloadDirectory, whatever the EEP mode.
                string[] arrayFilenames = GetListOfFilesInDirectory(m_scSettingsClass.SMBDownloadDirectory, strSearchFilename);

                m_logClass.LogStatus(string.Format("Looking for Cva file [{0:s}] in directory [{1:s}]",
                    strSearchFilename, m_scSettingsClass.SMBDownloadDirectory));

                if ((arrayFilenames != null) && (arrayFilenames.Length > 0))
                {
                    // When several files match, the last one loaded decides eCode and is the
                    // CvaFile used for the text below.
                    foreach (string str in arrayFilenames)
                    {
                        Application.DoEvents();
                        this.Update();

                        m_logClass.LogStatus(string.Format("Determine installation status for: [{0:s}]",
                            strQuaraTixId));

                        cfQuaraTix = new CvaFile(m_logClass, str);
                        eCode = cfQuaraTix.DetermineInstalledStatus(m_arrayDetectedDevices,
                            m_strSystemID, m_strSSMOSName, m_strBIOSVersionShort, m_strBIOSReleaseDate);
                    }
                }
                else
                {
                    m_logClass.LogWarning(string.Format("Could not find [{0:s}] in directory [{1:s}]",
                        strSearchFilename, m_scSettingsClass.SMBDownloadDirectory));
                    eCode = CvaFile.EnumInstallCode.IC_FileNotFound;
                }

                // The five known codes are only reached after a file was loaded, so cfQuaraTix is
                // set in those cases; not-found and any other code return the install-error
                // constant.
                switch (eCode)
                {
                    case CvaFile.EnumInstallCode.IC_NotInstalled:
                        {
                            strStatus = cfQuaraTix.GetInstallCodeString(eCode);
                            break;
                        }
                    case CvaFile.EnumInstallCode.IC_Installed:
                        {
                            strStatus = cfQuaraTix.GetInstallCodeString(eCode);
                            break;
                        }
                    case CvaFile.EnumInstallCode.IC_InstalledAsPartOfACollection:
                        {
                            strStatus = cfQuaraTix.GetInstallCodeString(eCode);
                            break;
                        }
                    case CvaFile.EnumInstallCode.IC_InstallError:
                        {
                            strStatus = cfQuaraTix.GetInstallCodeString(eCode);
                            break;
                        }
                    case CvaFile.EnumInstallCode.IC_NotApplicable:
                        {
                            strStatus = cfQuaraTix.GetInstallCodeString(eCode);
                            break;
                        }
                    default:
                        {
                            strStatus = constSDMStatus_InstallError;
                            break;
                        }
                }

                m_logClass.LogStatus(string.Format("Actual installation status: [{0:s}]", eCode.ToString()));
                m_logClass.LogStatus(string.Format("Customer installation status: [{0:s}]", strStatus));
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
            }

            m_logClass.LogRoutineOut(strRoutineName);
            // Returns "" when an exception is thrown before the switch assigns strStatus.
            return (strStatus);
        }

        /// <summary>
        /// Builds a text report of device IDs for the items in the remote and local list views,
        /// then opens the report. The download of all CVA files must finish before the export so
        /// each item's CVA file can be found.
        /// </summary>
        private void VerifyHardwareId()
        {
            string              strRoutineName              = "VerifyHardwareId()";
            StreamWriter        swFile                      = null;

            m_logClass.LogRoutineIn(strRoutineName);
            
            try
            {
                // The report always goes to the same file name in the user's temp folder, so each
                // run replaces the previous report.
                string strExportFilenameAbsolute = Path.Combine(Path.GetTempPath(), constQuaraTixDevicesFilename);
                if (System.IO.File.Exists(strExportFilenameAbsolute) == true)
                {
                    System.IO.File.Delete(strExportFilenameAbsolute);
                }

                // The writer is created before the download-in-progress check, so the file exists,
                // and is opened, even when only the warning is shown.
                swFile = System.IO.File.CreateText(strExportFilenameAbsolute);

                if (m_ascAppStateClass.DownloadInProgress == false)
                {
                    // Verify that all the CVA files are downloaded first.
                    DownloadAllCvaFiles();

                    // Download complete (or cancelled)
                    ExportDeviceComparison(this.listView_RemoteQuaraTixs, swFile);
                    ExportDeviceComparison(this.listView_LocalQuaraTixs, swFile);
                }
                else
                {
                    ShowAndLogMessage(MessageBoxStrings.constMessage_NoInstallWhileDownloading,
                        constHPCaption, (int)FormMessageBox.enumMessageType.Warning);
                }

                // The writer must be closed before Process.Start, which opens the file with the
                // program associated with its type.
                swFile.Flush();
                swFile.Close();
                // Setting the field to null stops the cleanup below from closing it a second time.
                swFile = null;
                Process.Start(strExportFilenameAbsolute);
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
            }
            // Reached after an exception thrown between CreateText and the Close above; this
            // flushes and closes the file so it is not left open.
            if (swFile != null)
            {
                swFile.Flush();
                swFile.Close();
            }
            m_logClass.LogRoutineOut(strRoutineName);
        }

        /// <summary>
        /// Writes one block per row of the list view: the item number, the device lines from its
        /// CVA file, and the hardware IDs the catalog lists for it. A blank line follows each
        /// block.
        /// </summary>
        private void ExportDeviceComparison(ListView lv, StreamWriter swFile)
        {
            string strRoutineName = "ExportDeviceComparison()";

            int iQuaraTixColumnIndex = 0;
            string strQuaraTixNumber = "";

            // QuaraTix Info from Catalog
            string strQuaraTixName = "";
            string strQuaraTixVersion = "";
            string strQuaraTixPriority = "";
            string strQuaraTixCategory = "";
            long lBytes = 0;
            string strSupportedOS = "";
            string strSupportedLanguages = "";
            string strMd5 = "";
            DateTime dtReleaseDate = DateTime.Now;
            bool bDPBCompliant = false;
            bool bSSMCompliant = false;
            string strUrl = "";

            m_logClass.LogRoutineIn(strRoutineName);

            try
            {
                // The column index is found by header name, so this works whatever the column
                // order of the given list view is.
                iQuaraTixColumnIndex = m_ccConfigurationClass.GetColumnIndex(lv, m_ccConfigurationClass.constQuaraTixNumber);
                // The QuaraTix number is read from its column, located by name. If the list view
                // has no such column, nothing is written for that list.
                if (iQuaraTixColumnIndex >= 0)
                {
                    foreach (ListViewItem lvi in lv.Items)
                    {
                        Application.DoEvents();
                        this.Update();

                        // Each row's item number is the text of that sub-item; a row with fewer
                        // sub-items than the index throws and ends the export of this list.
                        strQuaraTixNumber = lvi.SubItems[iQuaraTixColumnIndex].Text;

                        // Gather info about the QuaraTix for future processing
                        m_ccCatalogClass.GetQuaraTixRecordFromId(strQuaraTixNumber,
                            out strQuaraTixName, out strQuaraTixVersion, out strQuaraTixPriority, out strQuaraTixCategory,
                            out lBytes, out strSupportedOS,
                            out strSupportedLanguages, out dtReleaseDate,
                            out bSSMCompliant, out bDPBCompliant, out strUrl, out strMd5);

                        swFile.WriteLine(string.Format("QuaraTix: [{0:s}]", strQuaraTixNumber));

                        CvaFile.EnumInstallCode eInstallCodeFromVerifyHwId = CvaFile.EnumInstallCode.IC_Unknown;
                        CvaFile cfQuaraTix = null;

                        string strSearchFilename = GenerateQuaraTixFilenameFromID(strQuaraTixNumber, "cva");
                        // This search uses the configured download directory, not the
                        // EEP-dependent directory used by DetermineQuaraTixInstalledStatus.
                        string[] arrayFilenames = GetListOfFilesInDirectory(m_ccConfigurationClass.DownloadDirectory,
                            strSearchFilename);

                        if ((arrayFilenames != null) && (arrayFilenames.Length > 0))
                        {
                            foreach (string str in arrayFilenames)
                            {
                                Application.DoEvents();
                                this.Update();

                                m_logClass.LogStatus(string.Format("Determine installation status for: [{0:s}]",
                                    strQuaraTixNumber));

                                cfQuaraTix = new CvaFile(m_logClass, str);
                                eInstallCodeFromVerifyHwId = cfQuaraTix.DetermineInstalledStatus(m_arrayDetectedDevices,
                                    m_strSystemID, m_strSSMOSName, m_strBIOSVersionShort, m_strBIOSReleaseDate);
                            }
                        }
                        else
                        {
                            eInstallCodeFromVerifyHwId = CvaFile.EnumInstallCode.IC_FileNotFound;
                        }

                        // The greater-than test depends on the declared order of EnumInstallCode.
                        // When no file was found the code equals IC_FileNotFound, the test fails
                        // first, and the null cfQuaraTix is never read.
                        if ((eInstallCodeFromVerifyHwId > CvaFile.EnumInstallCode.IC_FileNotFound) &&
                            (cfQuaraTix.DevicesSection != null) && (cfQuaraTix.DevicesSection.Length > 0))
                        {
                            swFile.WriteLine("CVA Devices");
                            foreach (string str in cfQuaraTix.DevicesSection)
                            {
                                swFile.WriteLine(string.Format("  [{0:s}]", str));
                            }
                        }

                        // Get detection information from catalog
                        DataRow[] rows = m_ccCatalogClass.GetHardwareIdsForQuaraTix(strQuaraTixNumber);
                        // The CVA devices and the catalog hardware IDs are written one after the
                        // other, so the two lists for the same QuaraTix can be compared. Either
                        // heading is left out when its list is empty.
                        if ((rows != null) && (rows.Length > 0))
                        {
                            swFile.WriteLine("Catalog Devices");
                            foreach (DataRow row in rows)
                            {
                                // Each catalog row is expected to have a "HWID" column; its value
                                // is written in the same indented, bracketed form as the CVA
                                // devices.
                                swFile.WriteLine(string.Format("  [{0:s}]", row["HWID"].ToString()));
                            }
                        }
                        // A blank line separates one QuaraTix's block from the next.
                        swFile.WriteLine("");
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
        /// SetAllowUnsafeHeaderParsing20 - This sets the ability to
        /// allow unsafe header parsing (allow \r or \n in response)
        /// </summary>
        /// <returns>bool for success or failure</returns>
        public bool SetAllowUnsafeHeaderParsing20()
        {
            // Unlike the other methods here, this one does not call LogRoutineIn or LogRoutineOut;
            // only an exception is logged.
            string strRoutineName = "SetAllowUnsafeHeaderParsing20()";
            //Get the assembly that contains the internal class
            bool bResult = false;

            try
            {
                // The assembly is found from a public System.Net configuration type, so the
                // internal type can be looked up in that same assembly by name.
                Assembly aNetAssembly = Assembly.GetAssembly(typeof(System.Net.Configuration.SettingsSection));
                if (aNetAssembly != null)
                {
                    //Use the assembly in order to get the internal type for the internal class
                    Type
                        aSettingsType = aNetAssembly.GetType("System.Net.Configuration.SettingsSectionInternal");
                    if (aSettingsType != null)
                    {
                        //Use the internal static property to get an instance of the internal settings class.
                        //If the static instance isn't created allready the property will create it for us.
                        object anInstance = aSettingsType.InvokeMember("Section",
                          BindingFlags.Static | BindingFlags.GetProperty | BindingFlags.NonPublic, null, null, new object[] { });
                        if (anInstance != null)
                        {
                            //Locate the private bool field that tells the framework is unsafe header parsing should be allowed or not
                            FieldInfo aUseUnsafeHeaderParsing = aSettingsType.GetField("useUnsafeHeaderParsing", BindingFlags.NonPublic | BindingFlags.Instance);
                            if (aUseUnsafeHeaderParsing != null)
                            {
                                // The field belongs to the shared instance returned by the static
                                // Section property, so the change affects every later user of that
                                // instance in the process.
                                aUseUnsafeHeaderParsing.SetValue(anInstance, true);
                                bResult = true;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
            }

            // True only when every lookup succeeded and the value was set; a missing type,
            // instance or field, or any exception, returns false.
            return bResult;
        }

        /// <summary>
        /// Replaces the shared m_wcWebClient with a new one that has progress and completion
        /// handlers, no caching and, when configured, credentials. Calling it again leaves one set
        /// of handlers attached.
        /// </summary>
        private void InitializeWebClient()
        {
            string strRoutineName = "InitializeWebClient()";

            m_logClass.LogRoutineIn(strRoutineName);

            try
            {
                // Unregister for events on a WebClient before Disposing it
                if (m_wcWebClient != null)
                {
                    // Removing with a new delegate works because delegates compare equal when
                    // their target and method match; this stops the disposed client from calling
                    // the form's handlers.
                    m_wcWebClient.DownloadFileCompleted -= new AsyncCompletedEventHandler(FtpDownloadComplete);
                    m_wcWebClient.DownloadProgressChanged -= new DownloadProgressChangedEventHandler(FtpDownloadProgressChanged);
                    m_wcWebClient.Dispose();
                    m_wcWebClient = null;
                }

                m_wcWebClient = new WebClient();
                // Setup events to monitor when the FTP download is complete.
                m_wcWebClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(FtpDownloadProgressChanged);
                m_wcWebClient.DownloadFileCompleted += new AsyncCompletedEventHandler(FtpDownloadComplete);

                // Setup Policy
                RequestCachePolicy noCachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);
                m_wcWebClient.CachePolicy = noCachePolicy;

                // Send credentials if necessary
                if (m_dcDownloadClass.UseCredentials == true)
                {
                    m_wcWebClient.Credentials = new NetworkCredential(m_dcDownloadClass.Username, m_dcDownloadClass.Password);
                }

            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
            }

            m_logClass.LogRoutineOut(strRoutineName);
        }

        /// <summary>
        /// Every call creates a new BitsClass with the log, this form and the settings, appends it
        /// to m_BITSInstances, and returns the item just added, which is the last one in the list.
        /// </summary>
        private BitsClass SelectBits(string spid)
        {
            m_BITSInstances.Add(new BitsClass(m_logClass, this, m_scSettingsClass));
            return m_BITSInstances[m_BITSInstances.Count - 1];
        }


        #endregion // Private Methods

    }// End of Class

}// End of Namespace
