/*
 * Fetches QuaraTix packages and their CVA and release-notes side files, files them into the
 * configured download layout and unpacks them. A package download starts in
 * PerformQuaraTixDownload. It either copies from a network share on its own thread or downloads to
 * a temp file with a WebClient or BITS. CopyQuaraTixIfNecessary then files the result into
 * structure folders, and UnpackQuaraTix extracts it through an external tool, a BackgroundWorker
 * or a zip routine. The ServerOption setting steers each download path: 1 rebuilds URLs from
 * DownloadURL with '/', 2 treats DownloadURL as a share joined with '\', and other values keep the
 * catalog URLs. The methods share form fields such as m_strTargetFilename, m_strCurrentQuaraTixId,
 * m_wcWebClient, the download counters and the running-unpack lists, and each one logs its own
 * exceptions rather than throwing.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using IXVEVO.Libraries.Download;
using IXVEVO.Libraries.DriverPackBuilder;
using IXVEVO.Libraries.SDMCatalog;
using IXVEVO.Libraries.TextLog;

namespace SoftwareDownloadManager
{
    public partial class formMain : Form
    {
        #region DownloadManager routines

        /// <summary>
        /// BuildStructureDownloadDirectory()
        /// </summary>
        /// <param name="strRootDownloadDirectory"></param>
        /// <param name="strProductLine">Only used in the QuaraTix and Platform structure option</param>
        /// <param name="strProductFamily">Only used in the QuaraTix and Platform structure option</param>
        /// <param name="strProductModel">Only used in the QuaraTix and Platform structure option</param>
        /// <param name="strOS">Only used in the QuaraTix and Platform structure option</param>
        /// <param name="strLanguage">Only used in the QuaraTix and Platform structure option</param>
        /// <param name="strQuaraTixName">Only used in the QuaraTix structure option</param>
        /// <returns></returns>
        private string BuildStructureDownloadDirectory(string strRootDownloadDirectory, string strQuaraTixId, string strProductLine, string strProductFamily, string strProductModel, string strOS, string strLanguage, string strQuaraTixName)
        {
            string constFunctionName = "BuildStructureDownloadDirectory()";
            string strDownloadDirectory = "";

            m_logClass.LogRoutineIn(constFunctionName);

            try
            {
                // Only StructureOption 1 produces a path; options 0 and 2 and any other value
                // leave the result empty, so no directory is created and the caller gets an empty
                // string.
                int iStructureOption = m_ccConfigurationClass.StructureOption;
                switch (iStructureOption)
                {
                    case 0:
                        break;

                    case 1:
                        // Each metadata value is cleaned with ReplaceInvalidCharacters before it
                        // becomes a path segment, so a name holding characters not allowed in
                        // paths still forms one directory level.
                        string strPlatformLineDirectory = ReplaceInvalidCharacters(strProductLine);
                        string strFamilyDirectory = ReplaceInvalidCharacters(strProductFamily);
                        string strPlatformDirectory = ReplaceInvalidCharacters(strProductModel);
                        string strOSDirectory = ReplaceInvalidCharacters(strOS);
                        string strLanguageDirectory = ReplaceInvalidCharacters(strLanguage);
                        string strQuaraTixDirectory = ReplaceInvalidCharacters(strQuaraTixName);
                        // The tree is rooted at the configured DownloadDirectory; for D:\Dl with
                        // line Notebook, family Family A, model Model 1, OS Win10, language en and
                        // name Audio Driver the result is D:\Dl\Platform\Notebook\Family A\Model
                        // 1\Win10\en\Audio Driver. Path.Combine adds no level for an empty
                        // segment.
                        strDownloadDirectory = Path.Combine(m_ccConfigurationClass.DownloadDirectory, "Platform");
                        strDownloadDirectory = Path.Combine(strDownloadDirectory, strPlatformLineDirectory);
                        strDownloadDirectory = Path.Combine(strDownloadDirectory, strFamilyDirectory);
                        strDownloadDirectory = Path.Combine(strDownloadDirectory, strPlatformDirectory);
                        strDownloadDirectory = Path.Combine(strDownloadDirectory, strOSDirectory);
                        strDownloadDirectory = Path.Combine(strDownloadDirectory, strLanguageDirectory);
                        strDownloadDirectory = Path.Combine(strDownloadDirectory, strQuaraTixDirectory);
                        break;

                    case 2:
                        break;

                    default:
                        break;
                }

                // CreateDirectory creates every missing level and leaves existing ones alone, so
                // calling this once per structure row for the same id is harmless.
                if (!string.IsNullOrEmpty(strDownloadDirectory))
                {
                    //
                    // Enforce directory length restrictions 
                    //
                    if (strDownloadDirectory.Length > 240)
                    {
                        // Keeps only the first 240 characters, which can end in the middle of a
                        // segment; a 255-character path loses its last 15 characters, and that
                        // shorter directory is what gets created and returned.
                        strDownloadDirectory = strDownloadDirectory.Substring(0, 240);
                    }

                    //
                    // First create the directory
                    //
                    Directory.CreateDirectory(strDownloadDirectory);
                }
            }
            catch (Exception exc)
            {
                // If truncation or directory creation throws, the exception is logged and the path
                // built so far is still returned, so the caller can receive a directory that was
                // not created.
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", constFunctionName, exc.Message));
            }

            m_logClass.LogRoutineOut(constFunctionName);

            return strDownloadDirectory;
        }

        /// <summary>
        /// PerformQuaraTixDownload()
        /// </summary>
        /// <param name="strQuaraTixId"></param>
        private void PerformQuaraTixDownload(string strQuaraTixId, string strSourceFilename)
        {
            string constFunctionName = "PerformQuaraTixDownload()";

            m_logClass.LogRoutineIn(constFunctionName);

            try
            {
                // Pumps pending window messages and repaints so the form stays responsive before
                // the download work begins.
                Application.DoEvents();
                Update();

                // The guard tests the m_strSourceFilename field, whose extension also names the
                // filed copy below; the strSourceFilename argument serves as the download source.
                if (!string.IsNullOrEmpty(m_strSourceFilename))
                {
                    string strTempPath = Path.GetTempPath();
                    // m_strTargetFilename becomes a temp-folder name built from the id with a tmp
                    // extension, and any leftover file with that name is deleted first so it
                    // cannot be mistaken for the new download.
                    m_strTargetFilename = Path.Combine(strTempPath, GenerateQuaraTixFilenameFromID(strQuaraTixId, "tmp"));

                    //
                    // We first remove the target file if it exists
                    //
                    if (File.Exists(m_strTargetFilename))
                    {
                        File.Delete(m_strTargetFilename);
                    }

                    //
                    // Now that we have a filename for the new QuaraTixId, check if it already exist
                    //
                    string strNewTargetFilename = Path.Combine(BuildDownloadDirectory(strQuaraTixId), GenerateQuaraTixFilenameFromID(strQuaraTixId, Path.GetExtension(m_strSourceFilename)));

                    // The check uses the final filed name, not the temp name. An already filed
                    // QuaraTix is therefore treated as downloaded and never fetched again.
                    if (!File.Exists(strNewTargetFilename))
                    {
                        //
                        // Set the download, so we can't quit while we are downloading this QuaraTix
                        //
                        m_ascAppStateClass.DownloadInProgress = true;

                        //
                        // Set the timeout value to the one from the update class
                        //
                        SetTimeout(m_ucUpdateClass.Timeout);

                        //
                        // Reset the downloaded filesize
                        //
                        m_liDownloadedFileSize = 0;

                        //
                        // Enable progress bar and other monitorings
                        //
                        StartQuaraTixMonitoring();

                        // ServerOption 1 replaces the source with DownloadURL + "/sp" + id +
                        // ".exe", so a DownloadURL X and id 1234 give X/sp1234.exe; option 2
                        // builds the same name with a backslash as a share path; any other value
                        // keeps the strSourceFilename passed in.
                        if (m_ccConfigurationClass.ServerOption == 1)
                        {
                            strSourceFilename = m_ccConfigurationClass.DownloadURL + "/sp" + strQuaraTixId + ".exe";
                        }

                        if (m_ccConfigurationClass.ServerOption == 2)
                        {
                            strSourceFilename = m_ccConfigurationClass.DownloadURL + "\\sp" + strQuaraTixId + ".exe";
                        }

                        // A share source is copied straight to the final filed name on a separate
                        // thread. The lambda captures the variables themselves rather than their
                        // current values.
                        if (m_ccConfigurationClass.ServerOption == 2)
                        {
                            //
                            // Start the copy using a worker thread
                            //
                            Thread threadNetworkCopy = new Thread(() =>
                            {
                                FileCopyThread(strSourceFilename, strNewTargetFilename, strQuaraTixId);
                            });
                            // Start returns at once, so this method finishes while the share copy
                            // is still running.
                            threadNetworkCopy.Start();
                        }
                        else
                        {
                            // For web and FTP sources the transfer goes to the temp-folder name,
                            // the same one held in m_strTargetFilename, not to the filed name
                            // checked above.
                            strNewTargetFilename = Path.Combine(strTempPath, GenerateQuaraTixFilenameFromID(strQuaraTixId, "tmp"));
                            // WebClient is used for sources starting with ftp, when the update
                            // settings turn BITS off, or when a custom proxy is configured; every
                            // other case goes through the BITS helper that SelectBits returns for
                            // this id.
                            if (strSourceFilename.StartsWith("ftp") ||
                              m_ucUpdateClass.DownloadWithBITS == false ||
                              m_scSettingsClass.ProxyOption == (int)SettingsClass.EnumProxyOption.UseCustomProxy)
                            {
                                DownloadThisQuaratixAsync(strSourceFilename, strNewTargetFilename, SelectWebClient(strQuaraTixId));
                            }
                            else 
                                SelectBits(strQuaraTixId).DownloadWithBITS(strSourceFilename, strNewTargetFilename, strQuaraTixId);

                            
                        }
                        
                    }
                    else
                    {
                        //
                        // Do not download, already exists
                        //
                        m_logClass.LogWarning(string.Format("QuaraTix [{0:s}] already exists and will not download", strNewTargetFilename));

                        //
                        // Simulate QuaraTix Download as Complete
                        //
                        CompleteThisDownload(strQuaraTixId);

                        //
                        // Perform the next action
                        //
                        PerformNextActionForThisQuaraTix(strQuaraTixId);

                        //
                        // Update the total amount of quaratixs to download
                        // 
                        m_iNumberOfQuaraTixsDownloaded++;
                        // The already-filed package counts as done: one is taken off the in-flight
                        // count and one added to the downloaded count, so the status moves from,
                        // say, 3 / 10 to 4 / 10 without any transfer.
                        m_iNumberOfQuaraTixsDownloading--;

                        //
                        // Update the status message with the current numbers
                        //
                        UpdateStatusDownloading(m_iNumberOfQuaraTixsDownloaded, m_iTotalQuaraTixsToDownload);
                    }
                }
                else
                {
                    //
                    // Target filename was empty, log a warning using the QuaraTixId and get the
                    // next QuaraTixId and download its associated QuaraTix
                    //
                    m_logClass.LogError(string.Format("No URL found for QuaraTix [{0:s}]", strQuaraTixId));

                    // With no source name, the id is logged as an error and the queue moves on to
                    // the next id, so one missing entry does not stop a batch.
                    GetNextQuaraTixAndDownload();
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", constFunctionName, exc.Message));
            }

            m_logClass.LogRoutineOut(constFunctionName);
        }

        /// <summary>
        /// DownloadAdditionalQuaraTixFiles()
        /// </summary>
        /// <param name="strQuaraTixId"></param>
        private void DownloadAdditionalQuaraTixFiles(string strQuaraTixId)
        {
            const string constFunctionName = "DownloadAdditionalQuaraTixFiles()";

            m_logClass.LogRoutineIn(constFunctionName);

            try
            {
                //
                // Get the CVA file URL
                //
                string strCvaURL = m_ccCatalogClass.GetQuaraTixCvaFileUrlFromId(strQuaraTixId);

                // The catalog URL only decides whether this id has a CVA at all; with ServerOption
                // 1 or 2 the URL is then replaced by DownloadURL + sp + id + .cva, joined with '/'
                // or '\' respectively.
                if (!string.IsNullOrEmpty(strCvaURL))
                {
                    if (m_ccConfigurationClass.ServerOption == 1)
                    {
                        strCvaURL = m_ccConfigurationClass.DownloadURL + "/sp" + strQuaraTixId + ".cva";
                    }

                    if (m_ccConfigurationClass.ServerOption == 2)
                    {
                        strCvaURL = m_ccConfigurationClass.DownloadURL + "\\sp" + strQuaraTixId + ".cva";
                    }

                    if (m_ccConfigurationClass.ServerOption == 2)
                    {
                        string strTargetFilename = Path.Combine(BuildDownloadDirectory(strQuaraTixId), GenerateQuaraTixFilenameFromID(strQuaraTixId, Path.GetExtension(strCvaURL)));
                        // On a share the CVA is copied only if it exists and overwrites any
                        // earlier copy; a missing file is skipped without a log entry and without
                        // changing QuaraTixCvaFileHandled.
                        if (File.Exists(strCvaURL))
                        {
                            File.Copy(strCvaURL, strTargetFilename, true);
                        }
                    }
                    else 
                    {
                        // Only the CVA outcome is kept in QuaraTixCvaFileHandled. The release notes
                        // result is not recorded.
                        m_ascAppStateClass.QuaraTixCvaFileHandled = DownloadRemoteFile(strCvaURL, strQuaraTixId);
                    }
                }
                else
                {
                    m_logClass.LogStatus(string.Format("QuaraTix: [{0:s}] has no CVA file to download", strQuaraTixId));
                }

                //
                // Get the release notes file URL
                //
                string strReleaseNotesURL = m_ccCatalogClass.GetQuaraTixReleaseNotesUrlFromId(strQuaraTixId);

                // Release notes go through the same steps as the CVA, with an .html name under
                // ServerOption 1 or 2.
                if (!string.IsNullOrEmpty(strReleaseNotesURL))
                {
                    if (m_ccConfigurationClass.ServerOption == 1)
                    {
                        strReleaseNotesURL = m_ccConfigurationClass.DownloadURL + "/sp" + strQuaraTixId + ".html";
                    }
                    if (m_ccConfigurationClass.ServerOption == 2)
                    {
                        strReleaseNotesURL = m_ccConfigurationClass.DownloadURL + "\\sp" + strQuaraTixId + ".html";
                    }
                    
                    if (m_ccConfigurationClass.ServerOption == 2)
                    {
                        string strTargetFilename = Path.Combine(BuildDownloadDirectory(strQuaraTixId), GenerateQuaraTixFilenameFromID(strQuaraTixId, Path.GetExtension(strReleaseNotesURL)));
                        if (File.Exists(strReleaseNotesURL))
                        {
                            File.Copy(strReleaseNotesURL, strTargetFilename, true);
                        }
                    } else {
                        DownloadRemoteFile(strReleaseNotesURL, strQuaraTixId);
                    }
                }
                else
                {
                    m_logClass.LogStatus(string.Format("QuaraTix: [{0:s}] has no release notes file to download", strQuaraTixId));
                }
            }
            catch (Exception exc)
            {
                // Both side files share one try block, so an exception in the CVA step also skips
                // the release-notes step.
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", constFunctionName, exc.Message));
            }

            m_logClass.LogRoutineOut(constFunctionName);
        }

        /// <summary>
        /// Fetches one side file over FTP into a temp name, then moves it into this id's download
        /// directory, and returns true only once that move has finished.
        /// </summary>
        private bool DownloadRemoteFile(string strSourceFilename, string strQuaraTixId)
        {
            const string constFunctionName = "DownloadRemoteFile()";

            bool bFileDownloaded = false;

            m_logClass.LogRoutineIn(constFunctionName);

            try
            {
                // When the FTP-over-HTTP-proxy limitation is flagged, the two warnings record in
                // the log that only a single attempt will be made, with no failsafe retry.
                if (m_scSettingsClass.FtpWebRequestHttpProxyLimitationDetected)
                {
                    m_logClass.LogWarning(constLogMessage_HttpFtpProxyBugDetected);
                    m_logClass.LogWarning(constLogMessage_QuaraTixFailsafeOff);
                }

                //
                // Build the target (local) filename before downloading
                //
                string strTargetFilename = Path.Combine(Path.GetTempPath(), GenerateQuaraTixFilenameFromID(strQuaraTixId, "tmp"));

                // The limited path calls CalculateFailSafeFilename with false once and uses
                // FtpDownloadFile; any failure there is final and only logged as a status.
                if (m_scSettingsClass.FtpWebRequestHttpProxyLimitationDetected)
                {
                    //
                    // Calculate the correct FAILSAFE filename if applicable
                    //
                    strSourceFilename = m_ccCatalogClass.CalculateFailSafeFilename(strSourceFilename, false);

                    if (m_dcDownloadClass.FtpDownloadFile(strSourceFilename, strTargetFilename))
                    {
                        // The filed name takes its extension from the source name, so a .cva
                        // source becomes a .cva file in the directory BuildDownloadDirectory
                        // returns for this id.
                        string strLocalFilename = Path.Combine(BuildDownloadDirectory(strQuaraTixId), GenerateQuaraTixFilenameFromID(strQuaraTixId, Path.GetExtension(strSourceFilename)));

                        if (File.Exists(strLocalFilename))
                        {
                            // An older copy is deleted first because File.Move throws when the
                            // destination already exists.
                            File.Delete(strLocalFilename);
                        }

                        File.Move(strTargetFilename, strLocalFilename);

                        m_logClass.LogStatus(string.Format("File: [{0:s}] download complete", strLocalFilename));

                        bFileDownloaded = true;
                    }
                    else
                    {
                        m_logClass.LogStatus(string.Format("QuaraTix: [{0:s}] could not be downloaded", strQuaraTixId));
                    }
                }
                else
                {
                    //
                    // Attempt to download the file aggressively (retrying 2 times). 
                    // If it fails, try the next lower QuaraTix failsafe version each time.
                    //
                    int iRetry = 0;

                    // At most two attempts: attempt 0 calls CalculateFailSafeFilename with false
                    // and attempt 1 with true, each time on the name left by the previous call. If
                    // the first FTP fetch fails, iRetry becomes 1 and the failsafe variant is
                    // tried; after two failures the loop ends and false is returned.
                    while ((iRetry < 2) && (!bFileDownloaded))
                    {
                        //
                        // Calculate the correct FAILSAFE filename if applicable
                        //
                        strSourceFilename = m_ccCatalogClass.CalculateFailSafeFilename(strSourceFilename, (iRetry == 1));

                        // FtpDownloadFileIfExists returning false counts as a failed attempt and
                        // is not logged on its own.
                        if (m_dcDownloadClass.FtpDownloadFileIfExists(strSourceFilename, strTargetFilename))
                        {
                            string strLocalFilename = Path.Combine(BuildDownloadDirectory(strQuaraTixId), GenerateQuaraTixFilenameFromID(strQuaraTixId, Path.GetExtension(strSourceFilename)));

                            if (File.Exists(strLocalFilename))
                            {
                                File.Delete(strLocalFilename);
                            }

                            File.Move(strTargetFilename, strLocalFilename);

                            m_logClass.LogStatus(string.Format("File: [{0:s}] download complete", strLocalFilename));

                            bFileDownloaded = true;
                        }
                        else
                        {
                            //
                            // Increase the atempt count
                            // 
                            iRetry++;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // A failure after the transfer, such as in the move, is logged here and still
                // makes the method return false.
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", constFunctionName, exc.Message));
            }

            m_logClass.LogRoutineOut(constFunctionName);

            return bFileDownloaded;
        }

        /// <summary>
        /// DownloadTemporaryFile()
        /// </summary>
        /// <param name="strSourceFilename"></param>
        /// <returns></returns>
        private string DownloadTemporaryFile(string strSourceFilename)
        {
            // Downloads a file into the temp folder under its own file name and returns that full
            // path, or an empty string when success was reported but no file is on disk.
            const string constFunctionName = "DownloadTemporaryFile()";
            string strTargetFilename = "";

            m_logClass.LogRoutineIn(constFunctionName);

            try
            {
                if (m_scSettingsClass.FtpWebRequestHttpProxyLimitationDetected)
                {
                    m_logClass.LogWarning(constLogMessage_HttpFtpProxyBugDetected);
                    m_logClass.LogWarning(constLogMessage_QuaraTixFailsafeOff);
                }

                //
                // Build the target (local) filename before downloading
                //
                string strTempPath = Path.GetTempPath();
                // The local name is the last segment of the source; a source ending in
                // /dir/catalog.xml lands as catalog.xml in the temp folder, because '/' also
                // counts as a separator.
                string strFilename = Path.GetFileName(strSourceFilename);
                strTargetFilename = Path.Combine(strTempPath, strFilename);

                //
                // First delete the file if it already exists
                //
                if (File.Exists(strTargetFilename))
                {
                    // Deleting first means the existence check after the download can only see a
                    // file written by this call.
                    File.Delete(strTargetFilename);
                }

                //
                // Now download temporary source file
                //
                if (m_dcDownloadClass.FtpDownloadFileIfExists(strSourceFilename, strTargetFilename))
                {
                    // This check covers a success result with nothing written; the caller then
                    // gets an empty string and an error entry in the log.
                    if (File.Exists(strTargetFilename))
                    {
                        m_logClass.LogStatus(string.Format("File: [{0:s}] download complete", strTargetFilename));
                    }
                    else
                    {
                        m_logClass.LogError(string.Format("File: [{0:s}] download error", strSourceFilename));
                        strTargetFilename = "";
                    }
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", constFunctionName, exc.Message));
            }

            m_logClass.LogRoutineOut(constFunctionName);

            return strTargetFilename;
        }

        /// <summary>
        /// SetProxyOptions()
        /// </summary>
        private void SetProxyOptions()
        {
            const string constFunctionName = "SetProxyOptions()";

            m_logClass.LogRoutineIn(constFunctionName);

            try
            {
                // Maps the settings proxy choice onto DownloadClass: no proxy becomes Direct, the
                // IE setting becomes SystemDefault, and custom becomes ManualProxy with server and
                // port; any other value leaves DownloadClass unchanged.
                switch (m_scSettingsClass.ProxyOption)
                {
                    case (int)SettingsClass.EnumProxyOption.NoProxy:
                        m_dcDownloadClass.ProxyOption = DownloadClass.eProxyOption.Direct;
                        break;
                    case (int)SettingsClass.EnumProxyOption.UseIEProxySetting:
                        m_dcDownloadClass.ProxyOption = DownloadClass.eProxyOption.SystemDefault;
                        break;
                    case (int)SettingsClass.EnumProxyOption.UseCustomProxy:
                        m_dcDownloadClass.ProxyOption = DownloadClass.eProxyOption.ManualProxy;
                        m_dcDownloadClass.ProxyServer = m_scSettingsClass.HttpProxyServer;
                        m_dcDownloadClass.ProxyPort = m_scSettingsClass.HttpProxyPort;

                        // User name and password are copied only when login is required; otherwise
                        // any credentials already on DownloadClass stay as they were.
                        if (m_scSettingsClass.ProxyLoginRequired)
                        {
                            m_dcDownloadClass.ProxyUserName = m_scSettingsClass.ProxyUserName;
                            m_dcDownloadClass.ProxyUserPassword = m_scSettingsClass.ProxyUserPassword;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", constFunctionName, exc.Message));
            }

            m_logClass.LogRoutineOut(constFunctionName);
        }

        /// <summary>
        /// CopyQuaraTixIfNecessary()
        /// </summary>
        /// <param name="strQuaraTixId"></param>
        /// <param name="strSourceFilename"></param>
        /// <param name="bDeleteQuaraTixAfterCopy"></param>
        private void CopyQuaraTixIfNecessary(string strQuaraTixId, string strSourceFilename, bool bDeleteQuaraTixAfterCopy)
        {
            const string constFunctionName = "CopyQuaraTixIfNecessary()";

            m_logClass.LogRoutineIn(constFunctionName);

            try
            {
                // Options 0 and 2 keep the file where it was downloaded and only record it; option
                // 1 copies it into one folder per matching structure row; any other value does
                // nothing, leaving m_strTargetFilename and the history untouched.
                switch (m_ccConfigurationClass.StructureOption)
                {
                    case 0:
                        //
                        // This is a flat structure, the DownloadDirectory is where we got the files already, 
                        // no need to copy anymore, just use the full source filename as filename
                        //
                        m_strTargetFilename = strSourceFilename;

                        //
                        // Append the download history file
                        //
                        AddHistoryRecord(strQuaraTixId, "Downloaded");
                        break;
                    // The id is trimmed and single quotes are doubled for the DataTable filter, so
                    // an id O'1 becomes the filter QuaratixId = 'O''1'. Rows come back sorted by
                    // id, and one id can match several rows, one per product, OS or language
                    // combination.
                    case 1:
                        //
                        // Get the platform/id structure directory from the datatable
                        // from the datarow matching the current QuaraTix ID
                        //
                        DataRow[] drRows = m_dtStructure.Select(string.Format("QuaratixId = '{0:s}'", strQuaraTixId.Trim().Replace("'", "''")), "QuaratixId ASC");
                        // Becomes true if any row's target path equals the source path, ignoring
                        // case; the file then already sits in one of its structure folders and is
                        // kept at the end.
                        bool bSourceIsTarget = false;

                        //
                        // Build the list with target directories for this QuaraTix
                        // First iterate the datarows available for this QuaraTix ID (can be more than one!)
                        //
                        for (int iDataRowIndex = 0; iDataRowIndex < drRows.Length; iDataRowIndex++)
                        {
                            //
                            // Check the events so we can handle a cancel
                            //
                            Application.DoEvents();
                            // Messages are pumped for each row because the copies below run on the
                            // UI thread and one id can map to many folders.
                            Update();

                            DataRow drThisRow = drRows[iDataRowIndex];

                            //
                            // Get the product metadata for this QuaraTix
                            //
                            string strProductLine = drThisRow["ProductLine"].ToString();
                            string strProductFamily = drThisRow["ProductFamily"].ToString();
                            string strProductModel = drThisRow["ProductModel"].ToString();
                            string strOS = drThisRow["OS"].ToString();
                            string strLanguage = drThisRow["Language"].ToString();
                            string strQuaraTixName = drThisRow["QuaratixName"].ToString();

                            // Each row yields Platform\line\family\model\OS\language\name under
                            // the download directory, and the call creates that directory if it is
                            // missing.
                            string strDownloadDirectory = BuildStructureDownloadDirectory(m_ccConfigurationClass.DownloadDirectory,strQuaraTixId,
                                                                                          strProductLine, 
                                                                                          strProductFamily, 
                                                                                          strProductModel, 
                                                                                          strOS, 
                                                                                          strLanguage, 
                                                                                          strQuaraTixName);
                            // The filed name keeps the source extension, so an .exe source stays
                            // .exe in every structure folder.
                            string strTargetFilename = Path.Combine(strDownloadDirectory, GenerateQuaraTixFilenameFromID(strQuaraTixId, Path.GetExtension(strSourceFilename)));
                            // m_strTargetFilename ends up as the target of the last row whose path
                            // differs from the source. A target that already exists is not
                            // overwritten but still becomes the current name and still gets a
                            // history record.
                            bSourceIsTarget |= (string.Compare(strSourceFilename, strTargetFilename, StringComparison.OrdinalIgnoreCase) == 0);

                            //
                            // Check if the Target name is not equal to the already downloaded local filename (avoid re-downloading the same file)
                            //
                            if (string.Compare(strSourceFilename, strTargetFilename, StringComparison.OrdinalIgnoreCase) != 0)
                            {
                                //
                                // There should not be an existing target file
                                // 
                                if (!File.Exists(strTargetFilename))
                                {
                                    //
                                    // Copy the file from the downloaded file to this directory
                                    //
                                    File.Copy(strSourceFilename, strTargetFilename);
                                }

                                //
                                // Set this as the new filename (even if it was already there)
                                //
                                m_strTargetFilename = strTargetFilename;

                                //
                                // Append the download history file
                                //
                                AddHistoryRecord(strQuaraTixId, "Downloaded");
                            }
                        }

                        //
                        // Delete the original file, as we already copied it to a "quaratix/<productname>" structure
                        // every time we only need the files in that folder
                        //
                        if (bDeleteQuaraTixAfterCopy && !bSourceIsTarget)
                        {
                            // The source is removed only when the caller asks for it and none of
                            // the structure folders is the folder the source already sits in.
                            File.Delete(strSourceFilename);
                        }
                        break;
                    case 2:
                        //
                        // The DownloadDirectory is where we got the files already, 
                        // no need to copy anymore, just use the full source filename as filename
                        //
                        m_strTargetFilename = strSourceFilename;

                        //
                        // Append the download history file
                        //
                        AddHistoryRecord(strQuaraTixId, "Downloaded");
                        break;
                    default:
                        break;
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", constFunctionName, exc.Message));
            }

            m_logClass.LogRoutineOut(constFunctionName);
        }

        /// <summary>
        /// StartQuaraTixMonitoring()
        /// </summary>
        private void StartQuaraTixMonitoring()
        {
            // Resets the second status-bar progress bar to an empty block bar and shows the
            // current id with 0 / maximum. Maximum is not changed here, so the label shows
            // whatever maximum is set at the time; unlike the other routines this one writes no
            // routine in/out log entries.
            string constFunctionName = "StartQuaraTixMonitoring()";

            try
            {
                //
                // Initialize the progressbar
                //
                toolStripProgressBar2.Style = ProgressBarStyle.Blocks;
                toolStripProgressBar2.Value = 0;
                toolStripProgressBar2.Minimum = 0;

                //
                // Update the QuaraTix staustext
                //
                toolStripStatusLabel2.Text = string.Format("QuaraTix: [{0:s}] ({1:s} / {2:s})",
                    m_strCurrentQuaraTixId,
                    ConvertToByteString(toolStripProgressBar2.Value),
                    ConvertToByteString(toolStripProgressBar2.Maximum));
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", constFunctionName, exc.Message));
            }
        }

        /// <summary>
        /// UnpackQuaraTix()
        /// </summary>
        /// <param name="strQuaraTixFilename"></param>
        private void UnpackQuaraTix(string strQuaraTixFilename, string strQuaraTixId)
        {
            const string constFunctionName = "UnpackQuaraTix()";

            m_logClass.LogRoutineIn(constFunctionName);

            try
            {
                //
                // Unpack the file
                //
                string strUnPackDirectory = "";


                //
                // Add check if file is not cab archive type (if theextension is not .exe, .zip)
                //
                string strPackageExtension = Path.GetExtension(strQuaraTixFilename);
                if ((string.Compare(strPackageExtension, ".exe", StringComparison.OrdinalIgnoreCase) != 0) ||
                    (string.Compare(strPackageExtension, ".zip", StringComparison.OrdinalIgnoreCase) != 0))
                {
                    // UnpackQuaraTixIntoDownloadSubdirectory unpacks beside the package into a
                    // folder named after it without extension, so C:\Dl\pkg.exe goes to C:\Dl\pkg.
                    // Option 1 uses UnpackDirectory\category\generated name, option 2 puts the
                    // cleaned QuaraTix name between category and generated name, and other values
                    // cut the path at its last dot.
                    switch (m_ccConfigurationClass.UnpackStructureOption)
                    {
                        case (int)enumDestinationStructureOption.UnpackQuaraTixIntoDownloadSubdirectory:
                            string strThisUnpackDirectory = Path.GetFileNameWithoutExtension(strQuaraTixFilename);
                            strUnPackDirectory = Path.Combine(Path.GetDirectoryName(strQuaraTixFilename), strThisUnpackDirectory);
                            break;
                        case 1:
                            // In option 1 the category is used as the catalog returns it, while
                            // option 2 passes both category and name through
                            // ReplaceInvalidCharacters.
                            string strCategory = m_ccCatalogClass.GetCategoryFromId(strQuaraTixId);
                            strUnPackDirectory = Path.Combine(m_ccConfigurationClass.UnpackDirectory, strCategory);
                            strUnPackDirectory = Path.Combine(strUnPackDirectory, GenerateQuaraTixFilenameFromID(strQuaraTixId));
                            break;
                        case 2:
                            strCategory = m_ccCatalogClass.GetCategoryFromId(strQuaraTixId);
                            strCategory = ReplaceInvalidCharacters(strCategory);
                            string strQuaraTixName = m_ccCatalogClass.GetQuaraTixNameFromId(strQuaraTixId);
                            strQuaraTixName = ReplaceInvalidCharacters(strQuaraTixName);

                            strUnPackDirectory = Path.Combine(m_ccConfigurationClass.UnpackDirectory, strCategory);
                            strUnPackDirectory = Path.Combine(strUnPackDirectory, strQuaraTixName);
                            strUnPackDirectory = Path.Combine(strUnPackDirectory, GenerateQuaraTixFilenameFromID(strQuaraTixId));
                            break;
                        default:
                            // If the file name has no dot, LastIndexOf returns -1, Substring
                            // throws, and the exception is logged with nothing unpacked.
                            strUnPackDirectory = strQuaraTixFilename.Substring(0, strQuaraTixFilename.LastIndexOf('.'));
                            break;
                    }

                    // DriverPack mode replaces whichever folder was chosen above with
                    // DpbUnpackDirectory plus the package name without extension, and empties an
                    // existing folder first so files from an earlier extract do not mix with this
                    // one.
                    if (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.DriverPackMode)
                    {
                        string strThisUnpackDirectory = Path.GetFileNameWithoutExtension(strQuaraTixFilename);
                        strUnPackDirectory = m_ascAppStateClass.DpbUnpackDirectory;
                        strUnPackDirectory = Path.Combine(strUnPackDirectory, strThisUnpackDirectory);
                        if (Directory.Exists(strUnPackDirectory))
                        {
                            ClearDirectory(strUnPackDirectory);
                        }
                    }

                    // The folder is created, all levels at once, before any extractor runs.
                    if (!string.IsNullOrEmpty(strUnPackDirectory))
                    {
                        Directory.CreateDirectory(strUnPackDirectory);
                    }

                    // With EEP mode off, DriverPack mode extracts on a BackgroundWorker and the
                    // other modes start the external extract tool; with EEP mode on the file is
                    // unpacked as a zip on this thread.
                    if (m_ascAppStateClass.EepModeEnabled == false)
                    {
                        if (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.DriverPackMode)
                        {
                            // In DriverPack mode a missing package file is skipped without a log
                            // entry, and its id is then not added to ListDownloadedQuaraTixs.
                            if (File.Exists(strQuaraTixFilename))
                            {
                                m_dpb.ListDownloadedQuaraTixs.Add(strQuaraTixId);
                                BackgroundWorker bwTask = new BackgroundWorker();

                                // Launch the unpack in the background, using a background thread
                                bwTask.WorkerReportsProgress = false;
                                bwTask.WorkerSupportsCancellation = false;
                                bwTask.DoWork += new DoWorkEventHandler(backgroundWorker_Extract_DoWork);
                                // The worker receives one string array in the order id, package
                                // path, unpack folder, and backgroundWorker_Extract_DoWork must
                                // read it in that order.
                                string[] StringList = new string[] { strQuaraTixId, strQuaraTixFilename, strUnPackDirectory };
                                bwTask.RunWorkerAsync(StringList);
                                // Each worker is kept in m_listDpbUnpacksRunning so that later
                                // code can wait for every extract to finish.
                                m_listDpbUnpacksRunning.Add(bwTask);
                            }
                        }
                        else
                        {    
                            // The tool is called with /E /L followed by the quoted unpack folder
                            // and package path, and no window. Standard input is redirected, which
                            // requires UseShellExecute to be false.
                            Process pProcess = Process.Start(new ProcessStartInfo()
                            {
                                FileName = m_strExtractToolFilename,
                                Arguments = string.Format("/E /L \"{0:s}\" \"{1:s}\"", strUnPackDirectory, strQuaraTixFilename),
                                CreateNoWindow = true,
                                RedirectStandardInput = true,
                                UseShellExecute = false
                            });

                            //
                            // Process information
                            //
                            if (pProcess != null)
                            {
                                // Process.Start can return null, so only a process that actually
                                // started is tracked in m_listUnpacksRunning.
                                m_listUnpacksRunning.Add(pProcess);
                            }
                        }
                    }
                    else
                    {
                        UncompressZipFile(strQuaraTixFilename, strUnPackDirectory);
                    }
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", constFunctionName, exc.Message));
            }

            m_logClass.LogRoutineOut(constFunctionName);
        }

        /// <summary>
        /// DownloadAllCvaFiles()
        /// </summary>
        private void DownloadAllCvaFiles()
        {
            string constFunctionName = "DownloadAllCvaFiles()";

            m_logClass.LogRoutineIn(constFunctionName);

            try
            {
                // The wait cursor covers the whole pass and is reset in finally, even when an
                // exception is logged.
                this.UseWaitCursor = true;

                //
                // DownloadSpecialFiles from remote QuaraTixs
                //
                DownloadSpecialFiles(listView_RemoteQuaraTixs, 0);

                //
                // DownloadSpecialFiles from local QuaraTixs too if we have the old listview with local QuaraTixs available
                //
                if (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.PersonalMode)
                {
                    // The local list is processed only in PersonalMode; both passes use file type
                    // 0, the CVA file.
                    DownloadSpecialFiles(listView_LocalQuaraTixs, 0);
                }

                //
                // Clear the download cva files flag
                //
                m_ascAppStateClass.DownloadCvaFiles = false;
            }
            catch (Exception exc)
            {
                // The DownloadCvaFiles flag is cleared only after both passes complete; if one
                // throws, the flag stays set.
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", constFunctionName, exc.Message));
            }
            finally
            {
                this.UseWaitCursor = false;
            }

            m_logClass.LogRoutineOut(constFunctionName);
        }

        /// <summary>
        /// Walks a list view and fetches one side file per row: iFileType 0 is the CVA file and 1
        /// the release notes, while any other value yields no source and only logs. A file is
        /// fetched only when it is missing locally or the DownloadCvaFiles flag forces a refresh.
        /// </summary>
        private void DownloadSpecialFiles(ListView lv, int iFileType)
        {
            string constFunctionName = "DownloadSpecialFiles(()";

            m_logClass.LogRoutineIn(constFunctionName);

            try
            {
                int iRow = 0;

                //
                // DownloadSpecialFiles all Cva files for the listview
                //
                foreach (ListViewItem lvi in lv.Items)
                {
                    iRow++;

                    //
                    // Allow events so we can use cancel
                    //
                    Application.DoEvents();
                    // Messages are pumped on every row so the form stays responsive over a long
                    // list. Outside DriverPack mode every row is processed; in DriverPack mode
                    // only checked rows are.
                    Update();

                    //
                    // Check if we are allowed to download this one
                    //
                    if ((m_ascAppStateClass.AppMode != AppStateClass.eAppMode.DriverPackMode) || (lvi.Checked))
                    {
                        // The column index is always looked up on listView_LocalQuaraTixs,
                        // whichever list is passed in. If that cell does not parse as a number,
                        // the column one to the left is used.
                        int iColumRef = m_ccConfigurationClass.GetColumnIndex(listView_LocalQuaraTixs, m_ccConfigurationClass.constQuaraTixNumber);
                        int iQuaraTixNumber;
                        if (!int.TryParse(lvi.SubItems[iColumRef].Text, out iQuaraTixNumber))
                        {
                            // If the id column holds text instead of digits, the id is read one
                            // column to the left; if that makes the index negative, the row is
                            // skipped.
                            iColumRef--;
                        }
             
                        if (iColumRef >= 0)
                        {
                            string strQuaraTixId = lvi.SubItems[iColumRef].Text;
                            // m_strCurrentQuaraTixId is updated for each row and is read again
                            // below to build the target name.
                            m_strCurrentQuaraTixId = strQuaraTixId;

                            if (!string.IsNullOrEmpty(strQuaraTixId))
                            {
                                string strSourceFilename = "";
                                string strTargetFilename = "";

                                switch (iFileType)
                                {
                                    case 0:
                                        // Same URL rules as for packages: ServerOption 1 gives
                                        // DownloadURL/sp<id>.cva, 2 gives DownloadURL\sp<id>.cva,
                                        // and other values keep the catalog URL, which may be
                                        // empty.
                                        strSourceFilename = m_ccCatalogClass.GetQuaraTixCvaFileUrlFromId(strQuaraTixId);

                                        if (m_ccConfigurationClass.ServerOption == 1)
                                        {
                                            strSourceFilename = m_ccConfigurationClass.DownloadURL + "/sp" + strQuaraTixId + ".cva";
                                        }

                                        if (m_ccConfigurationClass.ServerOption == 2)
                                        {
                                            strSourceFilename = m_ccConfigurationClass.DownloadURL + "\\sp" + strQuaraTixId + ".cva";
                                        }
                                        break;
                                    case 1:
                                        strSourceFilename = m_ccCatalogClass.GetQuaraTixReleaseNotesUrlFromId(strQuaraTixId);

                                        if (m_ccConfigurationClass.ServerOption == 1)
                                        {
                                            strSourceFilename = m_ccConfigurationClass.DownloadURL + "/sp" + strQuaraTixId + ".html";
                                        }

                                        if (m_ccConfigurationClass.ServerOption == 2)
                                        {
                                            strSourceFilename = m_ccConfigurationClass.DownloadURL + "\\sp" + strQuaraTixId + ".html";
                                        }
                                        break;
                                    default:
                                        break;

                                }
                                if (!string.IsNullOrEmpty(strSourceFilename))
                                {
                                    //
                                    // Check if the local filename exists
                                    //
                                     string strLocalFilename = Path.Combine(BuildDownloadDirectory(strQuaraTixId), GenerateQuaraTixFilenameFromID(strQuaraTixId, Path.GetExtension(strSourceFilename)));
                                    // Existence is checked before any download: on a share with
                                    // File.Exists, otherwise over FTP with retries. Rows whose
                                    // file is missing are skipped with a status entry.
                                    if (m_ccConfigurationClass.ServerOption == 2)
                                    {
                                        if (!File.Exists(strSourceFilename))
                                        {
                                            m_logClass.LogStatus(string.Format("QuaraTix: [{0:s}] has no CVA file to download", strQuaraTixId));
                                            // Skip
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        if (!m_dcDownloadClass.FtpFileExistsWithRetries(strSourceFilename))
                                        {
                                            // Only ServerOption 0 tries a second, failsafe name,
                                            // using CalculateFailSafeFilename with true; any other
                                            // option skips the row after the first miss.
                                            if(m_ccConfigurationClass.ServerOption != 0)
                                            {
                                                m_logClass.LogStatus(string.Format("QuaraTix: [{0:s}] has no CVA file to download", strQuaraTixId));
                                                //
                                                // Skip file
                                                //
                                                continue;
                                            }
                                            else
                                            {
                                                //
                                                // Failsafe lookup
                                                //
                                                strSourceFilename = m_ccCatalogClass.CalculateFailSafeFilename(strSourceFilename,true);
                                                
                                                if (!m_dcDownloadClass.FtpFileExistsWithRetries(strSourceFilename))
                                                {
                                                    m_logClass.LogStatus(string.Format("QuaraTix: [{0:s}] has no CVA file to download", strQuaraTixId));
                                                    //
                                                    // Skip file
                                                    //
                                                    continue;
                                                }
                                            }
                                        }
                                    }

                                    //
                                    // Only re-download the file if it doesn't exist, or if flagged to do so
                                    //
                                    if ((m_ascAppStateClass.DownloadCvaFiles) || (!File.Exists(strLocalFilename)))
                                    {
                                        // The target directory and extension come from the source
                                        // name finally chosen, so a failsafe name is saved with
                                        // that name's extension.
                                        strTargetFilename = Path.Combine(BuildDownloadDirectory(m_strCurrentQuaraTixId), GenerateQuaraTixFilenameFromID(m_strCurrentQuaraTixId, Path.GetExtension(strSourceFilename)));

                                        //
                                        // Download (async)
                                        // Do not use the download class here, it's far too complex and it's not
                                        // doing the async call correctly (18-apr-2011), besides the webclient download
                                        // works fine here
                                        //
                                        Uri uriSource = new Uri(strSourceFilename);

                                        // A new WebClient is created for each file and stored in
                                        // the shared m_wcWebClient field.
                                        m_wcWebClient = new WebClient();

                                        //
                                        // Set proxy options
                                        //
                                        switch (m_scSettingsClass.ProxyOption)
                                        {
                                            // NoProxy sets Proxy to null so the client connects
                                            // directly; the IE option uses the system default
                                            // proxy; a custom proxy comes from GetWebProxy(false).
                                            case (int)SettingsClass.EnumProxyOption.NoProxy:
                                                m_wcWebClient.Proxy = null;
                                                m_logClass.LogStatus(string.Format("Proxy is set to null"));
                                                break;
                                            case (int)SettingsClass.EnumProxyOption.UseIEProxySetting:
                                                m_wcWebClient.Proxy = System.Net.WebRequest.DefaultWebProxy;
                                                m_logClass.LogStatus(string.Format("Proxy is set to DefaultWebProxy"));
                                                break;
                                            case (int)SettingsClass.EnumProxyOption.UseCustomProxy:
                                                m_wcWebClient.Proxy = GetWebProxy(false);
                                                break;
                                        }

                                        //
                                        // Authenticated FTP requests?
                                        //
                                        if ((m_dcDownloadClass.UseCredentials) && (strSourceFilename.StartsWith("ftp", StringComparison.OrdinalIgnoreCase)))
                                        {
                                            // Credentials are attached only when DownloadClass has
                                            // UseCredentials set and the URL starts with ftp,
                                            // ignoring case.
                                            m_wcWebClient.Credentials = new NetworkCredential(m_dcDownloadClass.Username, m_dcDownloadClass.Password);
                                        }


                                        //
                                        // Use webclient and callback
                                        //
                                        if (m_ccConfigurationClass.ServerOption == 2)
                                        {
                                            // On a share the file is copied on this thread and
                                            // overwrites any existing copy, so a forced refresh
                                            // replaces it.
                                            File.Copy(strSourceFilename, strTargetFilename, true);
                                        }
                                        else
                                        {
                                            // DownloadFileAsync returns at once, and the loop
                                            // moves to the next row while the transfer runs.
                                            m_wcWebClient.DownloadFileAsync(uriSource, strTargetFilename);
                                        }
                                    }
                                }
                                else
                                {
                                    m_logClass.LogStatus(string.Format("QuaraTix: [{0:s}] has no CVA file to download", strQuaraTixId));
                                }
                            }
                        }
                    }
                }

                //
                // We keep on waiting while the download class is still busy
                //
                while (m_wcWebClient.IsBusy)
                {
                    // After the loop the calling thread blocks, polling once per second until
                    // m_wcWebClient reports it is no longer busy.
                    Thread.Sleep(1000);
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", constFunctionName, exc.Message));
            }

            m_logClass.LogRoutineOut(constFunctionName);
        }

        /// <summary>
        /// UnpackThisQuaraTix()
        /// </summary>
        /// <param name="strQuaraTixId"></param>
        private void UnpackThisQuaraTix(string strQuaraTixId)
        {
            const string constFunctionName = "UnpackThisQuaraTix()";

            m_logClass.LogRoutineIn(constFunctionName);

            try
            {
                if (!string.IsNullOrEmpty(strQuaraTixId))
                {
                    //
                    // Resolve full filename using the QuaraTixid
                    //
                    string strQuaraTixFilename = GenerateQuaraTixFilenameFromID(strQuaraTixId, "");
                    // The whole download tree is searched recursively for the name generated from
                    // the id. The first entry GetFiles returns is used, so with copies in several
                    // structure folders only one is unpacked.
                    string[] strFileNames = Directory.GetFiles(m_ccConfigurationClass.DownloadDirectory, strQuaraTixFilename, SearchOption.AllDirectories);
                    string strLocalQuaraTixFilename = "";

                    // With no match the method ends without a log entry.
                    if (strFileNames.Length >= 1)
                    {
                        strLocalQuaraTixFilename = strFileNames[0];
                    }

                    if (!string.IsNullOrEmpty(strLocalQuaraTixFilename))
                    {
                        if (File.Exists(strLocalQuaraTixFilename))
                        {
                            //
                            // Unpack the QuaraTix
                            //
                            if (!m_ocOverrideClass.DebugDriverPack_DoNotUnpack)
                            {
                                // When the DebugDriverPack_DoNotUnpack override is set, the id is
                                // still added to ListDownloadedQuaraTixs, so the build lists the
                                // package without extracting it.
                                UnpackQuaraTix(strLocalQuaraTixFilename, strQuaraTixId);
                            }
                            else
                            {
                                //
                                // Just add it to the list
                                //
                                m_dpb.ListDownloadedQuaraTixs.Add(strQuaraTixId);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", constFunctionName, exc.Message));
            }

            m_logClass.LogRoutineOut(constFunctionName);
        }

        /// <summary>
        /// DownloadFreshCvaFile().
        /// </summary>
        /// <param name="strQuaraTixId"></param>
        private bool DownloadFreshCvaFile(string strQuaraTixId)
        {
            string constFunctionName = "DownloadFreshCvaFile()";

            m_logClass.LogRoutineIn(constFunctionName);

            bool bFileDownloaded = false;

            try
            {
                if (!string.IsNullOrEmpty(strQuaraTixId))
                {
                    //
                    // Resolve and build Cva remote source and local target filenames
                    //
                    string strCvaURL = m_ccCatalogClass.GetQuaraTixCvaFileUrlFromId(strQuaraTixId);

                    // Without a catalog CVA URL nothing is deleted and false is returned.
                    if (!string.IsNullOrEmpty(strCvaURL))
                    {
                        //
                        // Resolve full source filename using the QuaraTixid
                        //
                        string strLocalFilename = GenerateQuaraTixFilenameFromID(strQuaraTixId, ".cva");
                        // An existing CVA anywhere below the download directory is found by name.
                        // If there is none, the path is built from BuildDownloadDirectory and the
                        // URL's extension.
                        string[] strFileNames = Directory.GetFiles(m_ccConfigurationClass.DownloadDirectory, strLocalFilename, SearchOption.AllDirectories);
                        string strCvaLocalPath = "";

                        if (strFileNames.Length >= 1)
                        {
                            strCvaLocalPath = strFileNames[0];
                        }
                        else
                        {
                            //
                            // If it's not found / existing, we need to build the target name
                            //
                            strCvaLocalPath = Path.Combine(BuildDownloadDirectory(strQuaraTixId), GenerateQuaraTixFilenameFromID(strQuaraTixId, Path.GetExtension(strCvaURL)));
                        }

                        //
                        // Local Cva file(s) are found, delete old cva, download the new remote Cva file
                        //
                        if (File.Exists(strCvaLocalPath))
                        {
                            // The old file is deleted before downloading, so if the download then
                            // fails no local CVA remains for this id.
                            File.Delete(strCvaLocalPath);
                        }

                        //
                        // Now download again
                        //
                        if (DownloadRemoteFile(strCvaURL, strQuaraTixId))
                        {
                            // The result mirrors DownloadRemoteFile: true only after the new file
                            // has been moved into place.
                            bFileDownloaded = true;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", constFunctionName, exc.Message));
            }

            m_logClass.LogRoutineOut(constFunctionName);

            return bFileDownloaded;
        }

        /// <summary>
        /// DownloadAllFreshCvaFiles()
        /// </summary>
        private void DownloadAllFreshCvaFiles()
        {
            string constFunctionName = "DownloadAllFreshCvaFiles()";

            m_logClass.LogRoutineIn(constFunctionName);

            //
            // Retrieve and back-up the current status text and then switch to the right state
            //
            string strPreviousStatusMessage = "";
            // The caller's DownloadCvaFiles value is saved and forced to true, so
            // DownloadSpecialFiles fetches every CVA again even when a local copy exists.
            bool bSaveFreshCvaOption = m_ascAppStateClass.DownloadCvaFiles;

            //
            // Set the download flag, so it always will download the file
            //
            m_ascAppStateClass.DownloadCvaFiles = true;

            try
            {
                //
                // Only update the states if not already downloading a QuaraTix
                //
                if (!m_ascAppStateClass.DownloadInProgress)
                {
                    // Skipped entirely while a package download is in progress.
                    // UpdateStatusMessage returns the message it replaced, which is kept so it can
                    // be restored.
                    strPreviousStatusMessage = UpdateStatusMessage(true, MessageBoxStrings.constState_CvaDownloading);

                    //
                    // Show the Dialog
                    //
                    ShowProgressDialog(MessageBoxStrings.constState_CvaDownloading);

                    //
                    // DownloadSpecialFiles all CVA files
                    //
                    DownloadAllCvaFiles();

                    //
                    // Restore the status
                    //
                    if (strPreviousStatusMessage != "")
                    {
                        UpdateStatusMessage(false, strPreviousStatusMessage);
                    }

                    //
                    // Close the dialog
                    //
                    StopProgressDialog();
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", constFunctionName, exc.Message));
            }

            //
            // State should be set back anyway, so no check on the end status
            //
            if (strPreviousStatusMessage != "")
            {
                // Restores the status again outside the try, so it is also restored when the
                // refresh throws.
                UpdateStatusMessage(false, strPreviousStatusMessage);
            }

            // Put back after DownloadAllCvaFiles has cleared the flag, so the caller's setting
            // survives the forced refresh.
            m_ascAppStateClass.DownloadCvaFiles = bSaveFreshCvaOption;

            m_logClass.LogRoutineOut(constFunctionName);
        }
        #endregion

        /// <summary>
        /// StartDriverPackBuild()
        /// </summary>
        private void StartDriverPackBuild()
        {
            const string constFunctionName = "StartDriverPackBuild()";

            m_logClass.LogRoutineIn(constFunctionName);

            // The steps run in a fixed order: wait for all extracts, then handle CVAs already in
            // the unpack directory, then copy fresh CVAs. Running them in another order would let
            // the CVA handling see a partly extracted tree.
            try
            {
                //
                // At this point, we should wait until all downloaded QuaraTixs are actually extracted
                //
                WaitUntilAllQuaraTixUnpacksComplete();

                //
                // Check if we an Cva in the unpack directory already, so it does not extract this file
                // (we need to wait until all unpacks are complete)
                //
                HandleCvaFilesAlreadyInUnpackDirectory();

                //
                // Copy all CVA files, as we will need them for building the driverpack
                //
                CopyFreshCvaFilesToUnpackDirectory();

                // A cancel raised while waiting or copying stops before analysis and sets the
                // canceled state instead.
                if (!m_ascAppStateClass.CancelDownload)
                {
                    //
                    // Now run the DriverPack hardware analysis
                    //
                    SetApplicationState(enumApplicationState.DriverPackUnpackComplete);

                    //
                    // Debugging enabled?, Then start by copying the QuaraTixs
                    // and CVA's upfront
                    //
                    if (m_ocOverrideClass.DebugDriverPack_StopAndStage)
                    {
                        // With the StopAndStage override, staging runs first and
                        // DriverPack_Analyze still follows.
                        DebugStageDpbFiles();
                    }

                    DriverPack_Analyze();
                }
                else
                {
                    SetApplicationState(enumApplicationState.DriverPackUnpackCanceled);
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", constFunctionName, exc.Message));
            }

            m_logClass.LogRoutineOut(constFunctionName);
        }
    }
}
