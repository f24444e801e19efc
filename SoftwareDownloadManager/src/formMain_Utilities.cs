/*
 * Helpers and event handlers for the main form. The Display* methods take the selected items from
 * whichever QuaraTix list has focus and turn their CvaFile data into text. SaveAndDisplayFile then
 * writes that text to the temp directory and opens it with the program in constNotepadFilename.
 * Small helpers build QuaraTix file names whose prefix and default extension both follow
 * m_ascAppStateClass.EepModeEnabled; others format byte sizes, pad strings and wait while pumping
 * UI messages. The toolbar and menu handlers read and replace shared form state such as
 * m_ccConfigurationClass, m_eApplicationState, m_dpb and the remote and local list views, and
 * several act only in the CatalogLoaded or ReadyForDownload states. Most methods catch exceptions
 * and only log them, so a failure ends that method quietly with an empty or unchanged result.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using IXVEVO.Libraries.TextLog;
using IXVEVO.Libraries.SDMCatalog;
using IXVEVO.Libraries.Win32Api;
using IXVEVO.Libraries.DriverPackBuilder;
using IXVEVO.Libraries.Cva;
using IXVEVO.Libraries.TriStateTreeViewComponent;

namespace SoftwareDownloadManager
{
    public partial class formMain : Form
    {
        // ******** Private methods ********

        /// <summary>
        /// Displays the folder variables of the CVA file for the selected item in either
        /// listView_AvailableQuaraTixs or listView_InstalledQuaraTixs
        /// </summary>
        private void DisplayFolderVariables()
        {
            string strRoutineName = "DisplayFolderVariables()";

            m_logClass.LogRoutineIn(strRoutineName);

            ListView lvSource = null;

            try
            {
                // The available list is used only while it has focus; in every other case,
                // including when neither list has focus, the installed list is used.
                if (listView_AvailableQuaraTixs.Focused)
                    lvSource = listView_AvailableQuaraTixs;
                else
                    lvSource = listView_InstalledQuaraTixs;

                // Each selected item produces its own temp file and its own editor window.
                foreach (ListViewItem lviTarget in lvSource.SelectedItems)
                {
                    // A null Tag throws here; the catch logs it, and any remaining selected items
                    // are skipped.
                    string strCvaFilename = ((CvaFile)lviTarget.Tag).Filename;

                    // A new CvaFile is built from the tagged item's file name instead of reusing
                    // the tagged object, and the directory data is read from that new instance.
                    CvaFile cfCvaFile = new CvaFile(m_logClass, strCvaFilename);

                    string[] strVariables = cfCvaFile.GetDirectoryVariables();
                    string[] strVariableValues = cfCvaFile.GetDirectoryVariableValues();

                    string strText = "";
                    // Values are matched to names by index, so both arrays are expected to have
                    // the same order and at least as many values as names.
                    for (int iCnt = 0; iCnt < strVariables.Length; iCnt++)
                        strText += string.Format("Var: [{0:s}] - Dir: [{1:s}]\n", strVariables[iCnt], strVariableValues[iCnt]);

                    // The temp file name carries the CVA file's own name, for example
                    // "Debug_DirectoryVariables_x.cva", so each CVA file gets a separate file and
                    // a rerun overwrites it.
                    string strFilebase = string.Format("Debug_DirectoryVariables_{0:s}", Path.GetFileName(strCvaFilename));
                    SaveAndDisplayFile(strFilebase, strText);
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
            }

            m_logClass.LogRoutineOut(strRoutineName);
        }

        /// <summary>
        /// Displays the install trace of the CVA file for the selected item in either
        /// listView_AvailableQuaraTixs or listView_InstalledQuaraTixs
        /// </summary>
        private void DisplayInstallTrace()
        {
            string strRoutineName = "DisplayInstallTrace()";

            m_logClass.LogRoutineIn(strRoutineName);

            ListView lvSource = null;

            try
            {
                if (listView_AvailableQuaraTixs.Focused)
                    lvSource = listView_AvailableQuaraTixs;
                else
                    lvSource = listView_InstalledQuaraTixs;

                foreach (ListViewItem lviTarget in lvSource.SelectedItems)
                {
                    // Items without a CvaFile in Tag get a message box titled with the text of
                    // sub-item 1 instead of a file.
                    if (lviTarget.Tag != null)
                    {
                        CvaFile cfCvaFile = (CvaFile)lviTarget.Tag;
                        string strCvaFilename = cfCvaFile.Filename;
                        string strFilebase = string.Format("Install_Trace_{0:s}", Path.GetFileName(strCvaFilename));

                        // TraceMessage is written as it is; SaveAndDisplayFile turns bare "\n"
                        // breaks into "\r\n".
                        SaveAndDisplayFile(strFilebase, cfCvaFile.TraceMessage);
                    }
                    else
                        MessageBox.Show("No CVA file", lviTarget.SubItems[1].Text);
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
            }

            m_logClass.LogRoutineOut(strRoutineName);
        }

        /// <summary>
        /// Displays the CvaFile SysIds section of a CVA file for the selected item
        /// in either listView_AvailableQuaraTixs or listView_InstalledQuaraTixs
        /// </summary>
        private void DisplaySysIds()
        {
            string strRoutineName = "DisplaySysIds()";

            m_logClass.LogRoutineIn(strRoutineName);

            ListView lvSource = null;

            try
            {
                if (listView_AvailableQuaraTixs.Focused)
                    lvSource = listView_AvailableQuaraTixs;
                else
                    lvSource = listView_InstalledQuaraTixs;

                foreach (ListViewItem lviTarget in lvSource.SelectedItems)
                {
                    if (lviTarget.Tag != null)
                    {
                        string[] strSysIds = ((CvaFile)lviTarget.Tag).SystemIdSection;

                        string strText = "";
                        // A null SystemIdSection is treated like an empty one, so it ends in the
                        // "no system Ids" message instead of an exception.
                        foreach (string strLine in strSysIds ?? new string[0])
                            strText += strLine + "\n";

                        // Text is empty only when the section has no lines; a single empty line
                        // still yields "\n" and is shown.
                        if (!string.IsNullOrEmpty(strText))
                        {
                            string strCvaFilename = ((CvaFile)lviTarget.Tag).Filename;
                            string strFilebase = string.Format("Sys_Id_Trace_{0:s}", Path.GetFileName(strCvaFilename));

                            SaveAndDisplayFile(strFilebase, strText);
                        }
                        else
                            MessageBox.Show("No system Ids are specified in CVA file", lviTarget.SubItems[1].Text + " - System Ids");
                    }
                    else
                        MessageBox.Show("No CVA file", lviTarget.SubItems[1].Text);
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
            }

            m_logClass.LogRoutineOut(strRoutineName);
        }

        /// <summary>
        /// Displays the CvaFile DevicesSection of a CVA file for the selected item
        /// in either listView_AvailableQuaraTixs or listView_InstalledQuaraTixs
        /// </summary>
        private void DisplayDevices()
        {
            string strRoutineName = "DisplayDevices()";

            m_logClass.LogRoutineIn(strRoutineName);

            ListView lvSource = null;

            try
            {
                if (listView_AvailableQuaraTixs.Focused)
                    lvSource = listView_AvailableQuaraTixs;
                else
                    lvSource = listView_InstalledQuaraTixs;

                foreach (ListViewItem lviTarget in lvSource.SelectedItems)
                {
                    if (lviTarget.Tag != null)
                    {
                        string[] strDevices = ((CvaFile)lviTarget.Tag).DevicesSection;

                        string strText = "";
                        // A null DevicesSection is treated like an empty section and leads to the
                        // "no devices" message.
                        foreach (string strLine in strDevices ?? new string[0])
                            strText += strLine + "\n";

                        if (!string.IsNullOrEmpty(strText))
                        {
                            string strCvaFilename = ((CvaFile)lviTarget.Tag).Filename;
                            string strFilebase = string.Format("Device_Trace_{0:s}", Path.GetFileName(strCvaFilename));

                            SaveAndDisplayFile(strFilebase, strText);
                        }
                        else
                            MessageBox.Show("No devices are specified in CVA file", lviTarget.SubItems[1].Text + " - Devices");
                    }
                    else
                        MessageBox.Show("No CVA file", lviTarget.SubItems[1].Text);
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
            }

            m_logClass.LogRoutineOut(strRoutineName);
        }
        
        /// <summary>
        /// Copies the specified file to the temp directory and displays it in Notepad.
        /// </summary>
        /// <param name="strFilename">Full path to the file to display</param>
        private void CopyAndDisplayFile(string strFilename)
        {
            string strRoutineName = "CopyAndDisplayFile()";

            m_logClass.LogRoutineIn(strRoutineName);

            try
            {
                // The copy keeps the source's file name but goes into the user's temp directory,
                // so the source file is never opened or changed by the editor.
                string strTempFilename = Path.Combine(Path.GetTempPath(), Path.GetFileName(strFilename));

                // File.Copy without the overwrite flag throws when the target exists, so an older
                // copy of the same name is deleted first.
                if (File.Exists(strTempFilename))
                    File.Delete(strTempFilename);
                File.Copy(strFilename, strTempFilename);

                // If any step above throws, the editor is not started and the exception is only
                // logged.
                System.Diagnostics.Process.Start(constNotepadFilename, strTempFilename);
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
            }

            m_logClass.LogRoutineOut(strRoutineName);
        }

        /// <summary>
        /// Saves strContents to the specified file and then displays the file in Notepad.
        /// </summary>
        /// <param name="strFilename">File to create in the temp directory</param>
        /// <param name="strContents">Contents to save</param>
        private void SaveAndDisplayFile(string strFilename, string strContents)
        {
            string strRoutineName = "SaveAndDisplayFile()";

            StreamWriter swStreamWriter = null;
            string strFileContents = "";

            m_logClass.LogRoutineIn(strRoutineName);

            try
            {
                // strFilename is a bare name, joined with the temp path; callers pass names built
                // from the CVA file name.
                string strTempFilename = Path.Combine(Path.GetTempPath(), strFilename);

                if (File.Exists(strTempFilename))
                    File.Delete(strTempFilename);

                swStreamWriter = File.CreateText(strTempFilename);

                // Text is converted only when it has "\n" but no "\r"; for example "a\nb" becomes
                // "a\r\nb", while "a\r\nb" or text without breaks is left as it is.
                if (strContents.IndexOf('\r') < 0 && strContents.IndexOf('\n') >= 0)
                    strFileContents = strContents.Replace("\n", "\r\n");
                else
                    strFileContents = strContents;

                // WriteLine adds one more line break after the contents.
                swStreamWriter.WriteLine(strFileContents);
                swStreamWriter.Flush();
                // The writer is closed before the editor starts, so the file is complete on disk
                // when it opens.
                swStreamWriter.Close();

                System.Diagnostics.Process.Start(constNotepadFilename, strTempFilename);
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));

                // On failure the writer is closed here if it was created, so the temp file is not
                // left held open.
                if (swStreamWriter != null)
                {
                    swStreamWriter.Flush();
                    swStreamWriter.Close();
                }
            }

            m_logClass.LogRoutineOut(strRoutineName);
        }

        /// <summary>
        /// Sets the process timeout to the specified value.  0 means no timeout.
        /// </summary>
        /// <param name="iInterval">New timeout value</param>
        private void SetTimeout(int iInterval)
        {
            string strRoutineName = "SetTimeout()";

            try
            {
                // Zero or a negative value turns the timer off; a positive value restarts it with
                // the new interval.
                if (iInterval > 0)
                {
                    timer1.Enabled = false;
                    // Values under 1000 are taken as seconds and values from 1000 up as
                    // milliseconds: 30 gives 30000 ms, while 5000 stays 5000 ms.
                    timer1.Interval = iInterval * (iInterval < 1000 ? 1000 : 1);
                    timer1.Enabled = true;
                }
                else
                    timer1.Enabled = false;
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
            }
        }

        /// <summary>
        /// Removes invalid Windows file characters such as slash and colon from the input filename and
        /// returns it.  Returns the input string if any expection is encountered.
        /// </summary>
        /// <param name="strFilename">Input filename string</param>
        /// <returns>String where the invalid characters have been replaced</returns>
        private string ReplaceInvalidCharacters(string strFilename)
        {
            string strRoutineName = "ReplaceInvalidCharacters()";

            // On any exception the partly replaced string is returned; for a null input the first
            // Replace throws, so null is returned.
            string strReturn = strFilename;

            try
            {
                // Each of / \ " * < > ? : | becomes "_"; for example "a/b:c" becomes "a_b_c".
                strReturn = strReturn.Replace("/", "_");
                strReturn = strReturn.Replace("\\", "_");
                strReturn = strReturn.Replace("\"", "_");
                strReturn = strReturn.Replace("*", "_");
                strReturn = strReturn.Replace("<", "_");
                strReturn = strReturn.Replace(">", "_");
                strReturn = strReturn.Replace("?", "_");
                strReturn = strReturn.Replace(":", "_");
                strReturn = strReturn.Replace("|", "_");
                // Line feeds become spaces and carriage returns are dropped, so "x\r\ny" becomes
                // "x y".
                strReturn = strReturn.Replace("\n", " ");
                strReturn = strReturn.Replace("\r", "");
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
            }

            return strReturn;
        }

        /// <summary>
        /// Retrieves the URL from the catalog for the specified listview and the specified
        /// extension and opens it in the browser.
        /// </summary>
        /// <param name="lv">Listview of QuaraTixs</param>
        /// <param name="strExtension">Extension of the file such as html for HTML files</param>
        private void DisplayFileInBrowser(ListView lv, string strExtension)
        {
            string strRoutineName = "DisplayFileInBrowser()";

            try
            {
                // The column index is looked up by name because the column layout of the list can
                // change.
                int iIndexQuaraTix = m_ccConfigurationClass.GetColumnIndex(lv, m_ccConfigurationClass.constQuaraTixNumber);
                // A negative index means the QuaraTix number column is not shown, and then nothing
                // opens.
                if (iIndexQuaraTix >= 0)
                {
                    foreach (ListViewItem lviTarget in lv.SelectedItems)
                    {
                        // Messages are pumped before each item so the form stays responsive while
                        // browser windows start.
                        Application.DoEvents();
                        this.Update();

                        string strQuaraTixNumber = lviTarget.SubItems[iIndexQuaraTix].Text;

                        if (!string.IsNullOrEmpty(strQuaraTixNumber))
                        {
                            // The catalog URL's last extension is cut off at the final dot, dot
                            // included, and strExtension is appended as given. With ".html",
                            // "…/sp123.exe" becomes "…/sp123.html", so callers must include the
                            // dot. A URL without a dot makes Substring throw; the catch logs it
                            // and ends the loop.
                            string strUrl = m_ccCatalogClass.GetQuaraTixUrlFromId(strQuaraTixNumber);
                            strUrl = strUrl.Substring(0, strUrl.LastIndexOf(".")) + strExtension;
                            // The URL is passed as the argument to the program in
                            // constExplorerFilename, one start per selected item.
                            System.Diagnostics.Process.Start(constExplorerFilename, strUrl);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
            }
        }

        /// <summary>
        /// Converts the size in bytes to a string that is more user friendly, measured in
        /// kilobytes, megabytes, etc.  The return string has a decimal and the size after it.
        /// </summary>
        /// <param name="iValue">Size in bytes</param>
        /// <returns>Size string more user friendly, measured in
        /// kilobytes, megabytes, etc.  Returns an emptry string if no convertible value
        /// is found.</returns>
        public string ConvertToByteString(Int64 iValue)
        {
            string strRoutineName = "ConvertToByteString()";

            // The double copy is used for the division so the result keeps its fraction; the Int64
            // copy is used only for range checks.
            double dValue = iValue;
            Int64 iSize = iValue;

            string strReturn = "";

            try
            {
                // Sizes below 1 MiB are all shown in KB, so 512 gives "0.50 KB" and 1536 gives
                // "1.50 KB". From 1048576 the unit is MB (1048576 gives "1.00 MB"), from
                // 1073741824 it is GB, and negative values or values of 1 TiB and up return the
                // empty string.
                if (0 <= iSize && iSize < 1048576)
                    strReturn = string.Format("{0:f} KB", (dValue / 1024.0));
                else if (1048576 <= iSize && iSize < 1073741824)
                    strReturn = string.Format("{0:f} MB", (dValue / 1048576.0));
                else if (1073741824 <= iSize && iSize < 1099511627776)
                    strReturn = string.Format("{0:f} GB", (dValue / 1073741824.0));
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
            }

            return strReturn;
        }

        /// <summary>
        /// Converts the size in bytes to a string that is more user friendly, measured in
        /// kilobytes, megabytes, etc.  The return string has a decimal and the size after it.
        /// </summary>
        /// <param name="iValue">Size in bytes</param>
        /// <returns>Size string more user friendly, measured in
        /// kilobytes, megabytes, etc.</returns>
        private string ConvertToByteString(int iValue)
        {
            string strRoutineName = "ConvertToByteString()";

            // Same ranges and formats as the Int64 overload; an int can never reach 2 GiB, so the
            // GB branch covers only values from 1073741824 to int.MaxValue.
            double dValue = iValue;
            Int64 iSize = iValue;

            string strReturn = "";

            try
            {
                if (0 <= iSize && iSize < 1048576)
                    strReturn = string.Format("{0:f} KB", (dValue / 1024.0));
                else if (1048576 <= iSize && iSize < 1073741824)
                    strReturn = string.Format("{0:f} MB", (dValue / 1048576.0));
                else if (1073741824 <= iSize && iSize < 1099511627776)
                    strReturn = string.Format("{0:f} GB", (dValue / 1073741824.0));
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
            }

            return strReturn;
        }

        /// <summary>
        /// Pads the LEFT side of the string until it fills up to iTotalSize.  Blanks are added so the
        /// total returned string has a length of iTotalSize.
        /// </summary>
        /// <param name="strString">Input string</param>
        /// <param name="iTotalSize">Size of the return string</param>
        /// <returns>String padded to include left blanks until it's size is iTotalSize</returns>
        private string LeftPad(string strString, int iTotalSize)
        {
            string strRoutineName = "LeftPad()";

            string strReturn = strString;

            try
            {
                // Blanks are added one at a time on the left: "42" with 5 becomes "   42". A
                // string that is already long enough is returned unchanged, and a null input
                // throws, is logged, and returns null.
                while (strReturn.Length < iTotalSize)
                    strReturn = " " + strReturn;
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
            }

            return strReturn;
        }

        /// <summary>
        /// Sleeps for iSeconds and performs DoEvents and this.Update at one second intervals
        /// <param name="iSeconds">Seconds to sleep for</param>
        /// </summary>
        private void SleepForSeconds(int iSeconds)
        {
            string strRoutineName = "SleepForSeconds()";

            // The end time is fixed before the loop, so the total wait is at least iSeconds and
            // can run over by up to one sleep period.
            DateTime dtEndTime = DateTime.Now.AddSeconds(iSeconds);

            m_logClass.LogRoutineIn(strRoutineName);

            try
            {
                bool bFlag = false;

                // The end time is checked only after messages are pumped, so a zero or negative
                // iSeconds still pumps once and then returns.
                while (!bFlag)
                {
                    Application.DoEvents();
                    this.Update();

                    // The form is updated once per pass and sleeps between passes; it does not
                    // respond to input in between.
                    if (DateTime.Now < dtEndTime)
                        Kernel32Dll.Sleep(1000);
                    else
                        bFlag = true;
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
            }

            m_logClass.LogRoutineOut(strRoutineName);
        }

        /// <summary>
        /// Determines if the user is an administrator
        /// </summary>
        private bool IsAnAdministrator()
        {
            // The check is made for the Windows identity of the running process, so it reports the
            // role membership of that process's token, not of the logged-on user in general.
            System.Security.Principal.WindowsIdentity identity = System.Security.Principal.WindowsIdentity.GetCurrent();
            System.Security.Principal.WindowsPrincipal principal = new System.Security.Principal.WindowsPrincipal(identity);
            bool bReturn = principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);

            return bReturn;
        }

        /// <summary>
        /// Displays a message that the feature is not yet available
        /// </summary>
        private void NotImplemented()
        {
            string strRoutineName = "NotImplemented()";

            try
            {
                // The message is shown and logged through ShowAndLogMessage as an error-type
                // message under constHPCaption.
                ShowAndLogMessage(MessageBoxStrings.constMessage_NotImplemented, constHPCaption, (int)FormMessageBox.enumMessageType.Error);
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
            }
        }
        
        /// <summary>
        /// Generates the filename given the QuaraTix ID and extension
        /// </summary>
        /// <param name="strQuaraTixId">QuaraTix ID</param>
        /// <param name="strExtension">New extension</param>
        /// <returns>QuaraTix filename</returns>
        private string GenerateQuaraTixFilenameFromID(string strQuaraTixId, string strExtension)
        {
            string strRoutineName = "GenerateQuaraTixFilenameFromID()";

            string strReturn = "";

            try
            {
                // Prefix and extension come from helpers that both follow the EEP mode, so they
                // always match each other. For example "12345" with "exe" gives "sp12345.exe", and
                // with an empty extension in EEP mode it gives "zp12345.zip".
                string strPrefix = GetQuaraTixPrefix();
                strExtension = GetQuaraTixExtension(strExtension);

                strReturn = strPrefix + strQuaraTixId + strExtension;
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
            }

            return strReturn;
        }

        /// <summary>
        /// Generates the filename given the QuaraTix ID
        /// </summary>
        /// <param name="strQuaraTixId">QuaraTix ID</param>
        /// <returns>QuaraTix filename</returns>
        private string GenerateQuaraTixFilenameFromID(string strQuaraTixId)
        {
            string strRoutineName = "GenerateQuaraTixFilenameFromID()";

            string strReturn = "";

            try
            {
                // No extension is added, so "12345" gives "sp12345" or "zp12345".
                string strPrefix = GetQuaraTixPrefix();

                strReturn = strPrefix + strQuaraTixId;
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
            }

            return strReturn;
        }

        /// <summary>
        /// Detemrmines the QuaraTix filename prefix ("sp" or "zp") and returns it
        /// </summary>
        private string GetQuaraTixPrefix()
        {
            // EEP mode switches both the prefix and the default extension, so GetQuaraTixPrefix and
            // GetQuaraTixExtension must agree on it.
            if (m_ascAppStateClass.EepModeEnabled)
                return "zp";

            // "sp" is used whenever EEP mode is off.
            return "sp";
        }

        /// <summary>
        /// Determines the QuaraTix filename extension (".exe" or ".zip" and returns it
        /// </summary>
        /// <param name="strExtension">Extension to set in the QuaraTix filename or
        /// emptry string to leave along</param>
        private string GetQuaraTixExtension(string strExtension)
        {
            string strRoutineName = "GetQuaraTixExtension()";

            try
            {
                // A given extension gets a leading dot only if it has no dot anywhere, so "exe"
                // becomes ".exe" and ".zip" stays as it is. An empty or null value is replaced by
                // the mode's default.
                if (!string.IsNullOrEmpty(strExtension))
                {
                    if (strExtension.IndexOf('.') < 0)
                        strExtension = "." + strExtension;
                }
                else
                    strExtension = (!m_ascAppStateClass.EepModeEnabled ? ".exe" : ".zip");
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
            }

            return strExtension;
        }

        private void toolStripLabel_DownloadedQuaraTixs_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Makes sure the override file exists, then flips DebugForceUseLocalCatalog. The prompt
        /// shows "Off" when the local catalog is now forced and "On" when catalog updates at launch
        /// are back on.
        /// </summary>
        private void toolStripMenuItem_UpdateCatalogAtLaunch_Click(object sender, EventArgs e)
        {
            // Generate overrides file, if necessary
            if (!m_ocOverrideClass.OverrideFileExists)
                m_ocOverrideClass.GenerateOverrideFilenameIfNecessary();

            // Toggle debug flag
            m_ocOverrideClass.DebugForceUseLocalCatalog = !m_ocOverrideClass.DebugForceUseLocalCatalog;

            // If the override file still does not exist after the attempt to generate it, the flag
            // is toggled in memory but no prompt is shown.
            if (m_ocOverrideClass.OverrideFileExists)
                MessageBox.Show(string.Format(MessageBoxStrings.constPrompt_UpdateUponLaunch,
                    (m_ocOverrideClass.DebugForceUseLocalCatalog ? "Off" : "On")), constApplicationName);
        }

        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // Settings are reloaded before any URL is set, so a server-option URL set below is
            // what UpdateUrl holds afterwards.
            m_ucUpdateClass.LoadApplicationSettings();

            // Only server option 1 sets the update URL, to DownloadURL plus
            // "/ProductCatalogUpdate.xml"; for every other option UpdateUrl stays as the loaded
            // settings left it.
            switch (m_ccConfigurationClass.ServerOption)
            {
                case 1:
                    m_ucUpdateClass.UpdateUrl = m_ccConfigurationClass.DownloadURL + "/ProductCatalogUpdate.xml";
                    break;
            }

            // The update starts only once the catalog is loaded or the app is ready to download;
            // in any other state the user is told to wait.
            if (m_eApplicationState == enumApplicationState.ReadyForDownload
                || m_eApplicationState == enumApplicationState.CatalogLoaded)
            {
                // Auto start when the "Update" button is clicked
                check_for_update = true;
                // check_for_update is set before this call and is a form field, so it stays set
                // after the handler returns.
                StartApplication();
            }
            else
                MessageBox.Show(string.Format(MessageBoxStrings.constMessage_WaitForReady), constApplicationName);
        }

        private void checkNewVersionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_ucUpdateClass.LoadApplicationSettings();

            // Same server-option handling as the update menu item above.
            switch (m_ccConfigurationClass.ServerOption)
            {
                case 1:
                    m_ucUpdateClass.UpdateUrl = m_ccConfigurationClass.DownloadURL + "/ProductCatalogUpdate.xml";
                    break;
            }

            if (m_eApplicationState == enumApplicationState.ReadyForDownload
                || m_eApplicationState == enumApplicationState.CatalogLoaded)
            {
                // Auto start when the "Update" button is clicked
                checkNewVersionToolStripMenuItem.Tag = "1";
                StartApplication();
            }
            else
                MessageBox.Show(string.Format(MessageBoxStrings.constMessage_WaitForReady), constApplicationName);
        }

        /// <summary>
        /// Deletes the saved default configuration and replaces m_ccConfigurationClass with a new
        /// instance bound to the same tree view and lists. It then runs the configuration options
        /// handler on that new object and saves it as the new default.
        /// </summary>
        private void restorDefaultConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Start saving default configuration stuff
            if (File.Exists(m_ccConfigurationClass.DefaultFilename))
                File.Delete(m_ccConfigurationClass.DefaultFilename);
            m_ccConfigurationClass = null;
            m_ccConfigurationClass = new ConfigurationClass(triStateTreeView_QuaraTixs, listView_RemoteQuaraTixs, listView_LocalQuaraTixs, m_logClass);
            // DefaultFilename must be set before SaveDefaultConfiguration runs, since the new
            // object does not get the old path.
            m_ccConfigurationClass.DefaultFilename = Path.Combine(m_ascAppStateClass.AppDataDirectory, "Default.sdm");
            // The options handler is called directly with null sender and arguments.
            toolStripMenuItem_ConfigurationOptions_Click(null, null);
            m_ccConfigurationClass.SaveDefaultConfiguration();
            // End saving default configuration stuff
        }

        /// <summary>
        /// Checks remote list items that match a QuaraTix executable already on disk, by COLID or
        /// by name. Only items whose supersede column reads "0" are checked.
        /// </summary>
        private void toolStripMenuItem_Supersede_Click(object sender, EventArgs e)
        {
            int iIndexName = m_ccConfigurationClass.GetColumnIndex(listView_RemoteQuaraTixs, m_ccConfigurationClass.constName);
            int iIndexIsSupersede= m_ccConfigurationClass.GetColumnIndex(listView_RemoteQuaraTixs, m_ccConfigurationClass.constSupersede);
            int iIndexQuaraTixNumber = m_ccConfigurationClass.GetColumnIndex(listView_RemoteQuaraTixs, m_ccConfigurationClass.constQuaraTixNumber);
            // Without the supersede or number column nothing can be compared, so the handler
            // stops; a missing name column is not checked.
            if (iIndexIsSupersede < 0 || iIndexQuaraTixNumber < 0)
                return;

            //Get the QuaraTix files on the local disk
            foreach (string filepath in Directory.GetFiles(m_ccConfigurationClass.DownloadDirectory, "*.exe",SearchOption.AllDirectories))
            {
                // Every "sp" in any letter case is removed from the whole name, not only from its
                // start, so "sp12345" and "SP12345" both give "12345".
                string id = Path.GetFileNameWithoutExtension(filepath);
                // Every "sp" in any letter case is removed from the whole name, not just from the
                // front. The result is the bare QuaraTix number used for catalog lookups.
                id = id.Replace("sp", "");
                id = id.Replace("Sp", "");
                id = id.Replace("sP", "");
                id = id.Replace("SP", "");
                string colid = m_ccCatalogClass.GetQuaraTixColidFromId(id);          //Get COLID from the catalog using QuaraTix ID
                string name = m_ccCatalogClass.GetQuaraTixNameFromId(id);            //Get name from the catalog using QuaraTix ID
                    
                // When the catalog has no COLID for the ID, the handler falls back to the update
                // data in m_ucUpdateClass.m_delQuaraTixs. Any error there is ignored and leaves
                // colid empty.
                if (colid.Length == 0)
                {
                    try
                    {
                        if (m_ucUpdateClass.m_delQuaraTixs.ContainsKey(id))          //Get COLID from XML update using QuaraTix ID
                        {
                            // The loop takes the value whose key equals the ID; ContainsKey has
                            // already confirmed such a key exists.
                            foreach(DictionaryEntry de in m_ucUpdateClass.m_delQuaraTixs)
                            {
                                if ((string)de.Key == id)
                                    colid = (string)de.Value;
                            }
                        }
                    }
                    catch (Exception) { }
                } 

                // A file with neither a name nor a COLID is skipped.
                if ((name.Length != 0) || (colid.Length != 0))
                {
                    for (int i = 0; i < listView_RemoteQuaraTixs.Items.Count; i++)
                    {
                        ListViewItem lviItem = listView_RemoteQuaraTixs.Items[i];
                        string quaratixId = lviItem.SubItems[iIndexQuaraTixNumber].Text;
                        string colidRemote = m_ccCatalogClass.GetQuaraTixColidFromId(quaratixId);
                        string nameRemote = m_ccCatalogClass.GetQuaraTixNameFromId(quaratixId);
                        
                        //Perform comparison using COLIDs or names
                        foreach (string colidNew in colid.Split(','))
                        {
                            // && binds tighter than ||, so a case-insensitive name match checks
                            // the item on its own. An empty piece can never match by COLID because
                            // of the length check.
                            if ((colidRemote.Contains(colidNew.Trim())) && (colidNew.Length != 0)
                                || (nameRemote.Equals(name, StringComparison.OrdinalIgnoreCase)))
                            {
                                if (lviItem.SubItems[iIndexIsSupersede].Text.Trim().Equals("0"))
                                {
                                    lviItem.Checked = true;
                                    // Once the item is checked, the remaining COLID pieces for it
                                    // are skipped.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void toolStripButton_FindModel_Click(object sender, EventArgs e)
        {
            string strRoutineName = "toolStripButton_FindModel_Click()";

            FormFindModel ffm = new FormFindModel(m_ccCatalogClass, m_logClass);
            // The dialog is told whether driver pack build mode is on before it is shown.
            ffm.m_DPBmode = m_ascAppStateClass.BuildDriverPack;
            DialogResult dr = ffm.ShowDialog();
            if (dr == DialogResult.OK)
            {
                this.UseWaitCursor = true;

                try
                {
                    string[] strSelectedPaths = ffm.GetSelectedPaths();
                    // Each chosen path is passed to FindNodePath in turn, and messages are pumped
                    // between paths so the form keeps redrawing.
                    foreach (string strSelectedPath in strSelectedPaths)
                    {
                        m_logClass.LogStatus(string.Format("Find path: [{0:s}]", strSelectedPath));
                        Application.DoEvents();
                        this.Update();

                        FindNodePath(strSelectedPath, null);
                    }

                    // Apply and Clear All are enabled and the configuration is saved only when at
                    // least one path was chosen.
                    if (strSelectedPaths.Length > 0)
                    {
                        // Enable the Apply button again
                        toolStripButton_Apply.Enabled = true;
                        toolStripButton_ClearAll.Enabled = true;

                        m_ccConfigurationClass.Dirty = true;
                        SaveProductConfigurationIfNecessary();
                    }
                }
                catch (Exception exc)
                {
                    m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
                }
                finally
                {
                    // Runs even after an exception: the wait cursor is cleared, the remote list's
                    // update is ended, and the check handler is called with null arguments so that
                    // state depending on checked items is recomputed.
                    this.UseWaitCursor = false;
                    listView_RemoteQuaraTixs.EndUpdate();
                    listView_RemoteQuaraTixs_ItemChecked(null, null);
                }

            }
        }

        private void toolStripButton_FindModel_EnabledChanged(object sender, EventArgs e)
        {
            // Whenever the button is disabled, it is enabled again unless a download, driver pack
            // compression or driver pack unpacking is running.
            if (!toolStripButton_FindModel.Enabled && m_eApplicationState != enumApplicationState.QuaraTixDownloading
                && m_eApplicationState != enumApplicationState.DriverPackCompressing && m_eApplicationState != enumApplicationState.DriverPackUnpacking)
                toolStripButton_FindModel.Enabled = true;
        }

        private void toolStripButton_Wizard_Click(object sender, EventArgs e)
        {
            // Applies the wizard's choices to m_dpb and the form. OK also starts the download, Yes
            // only applies the choices, and any other result clears m_dpb.InputDirectory.
            FormWizard wiz = new FormWizard(m_ccConfigurationClass, m_logClass, m_ccCatalogClass, this);
            DialogResult dr = wiz.ShowDialog();

            if (dr == DialogResult.OK || dr == DialogResult.Yes)
            {
                m_dpb.Name = wiz.DriverPackName;
                m_dpb.Author = wiz.DriverPackAuthor;
                m_dpb.OsBitness = wiz.DriverPackOsBitnessText;
                m_dpb.OsBitnessText = wiz.DriverPackOsBitnessText;

                //keep Service part compatibility
                m_dpb.InputDirectory = m_ascAppStateClass.DpbUnpackDirectory;                                                                            
                m_dpb.BuildDirectory = m_ascAppStateClass.DpbBuildDirectory;
                // The first-level folder name has invalid characters and spaces replaced. Names
                // over 8 characters are cut to 7 plus "~", so "My Driver Pack" becomes "My_Driv~".
                string levelOneName = DpbClass.ReplaceInvalidCharacters(m_dpb.Name).Replace(' ', '_');
                if (levelOneName.Length > 8)
                    levelOneName = levelOneName.Substring(0, 7) + "~";

                m_dpb.Level1 = Path.Combine(m_dpb.BuildDirectory, levelOneName);
                // Level2 is a subfolder of Level1 named after the wizard's bitness value;
                // CreateDirectory also creates Level1 when it is missing.
                m_dpb.Level2 = Path.Combine(m_dpb.Level1, wiz.DriverPackOsBitness.ToString());
                
                if (Directory.Exists(m_dpb.Level2) == false)
                    Directory.CreateDirectory(m_dpb.Level2);

                m_dpb.OutputDirectory = wiz.OutputDirectory;
                // A single "*" pattern is used, so files of every extension are included.
                string[] ext = new string[1];
                ext[0] = "*";
                m_dpb.Extensions = ext;

                this.UseWaitCursor = true;
                this.UseWaitCursor = false;

                m_ccConfigurationClass.Dirty = true;
                SaveProductConfigurationIfNecessary();
                // The download action combo box is set from the wizard's format index after the
                // configuration has been saved.
                toolStripComboBox_DownloadAction.SelectedIndex = wiz.FormatIndex;

                toolStripButton_Wizard.Visible = true;
                toolStripButton_Wizard.Enabled = true;

                //Check QuaraTixs after FindPath operation not there at due time since DPB started download immediatley 
                int columnQuaraTixNumber = this.m_ccConfigurationClass.GetColumnIndex(this.listView_RemoteQuaraTixs, this.m_ccConfigurationClass.constQuaraTixNumber);
                // A list item takes the check state of every wizard item whose number it contains
                // as a substring, so when several wizard items match, the last one wins. The same
                // copy is then made for the local list.
                foreach (ListViewItem remoteItem in this.listView_RemoteQuaraTixs.Items)
                    foreach (ListViewItem localItem in wiz.listView_quaratixs.Items)
                        if (remoteItem.SubItems[columnQuaraTixNumber].Text.Contains(localItem.SubItems[columnQuaraTixNumber].Text))
                            remoteItem.Checked = localItem.Checked;
                foreach (ListViewItem remoteItem in this.listView_LocalQuaraTixs.Items)
                    foreach (ListViewItem localItem in wiz.listView_quaratixs.Items)
                        if (remoteItem.SubItems[columnQuaraTixNumber].Text.Contains(localItem.SubItems[columnQuaraTixNumber].Text))
                            remoteItem.Checked = localItem.Checked;
                
                
                // DialogResult.Yes falls through here, so the choices are kept but no download
                // starts.
                if (dr == DialogResult.OK)
                    this.toolStripButton_Download_Click(null, null);
            }
            else
            {
                m_dpb.InputDirectory = "";
            }
        }
        private void toolStripButton_Wizard_EnabledChanged(object sender, EventArgs e)
        {
            // The button is enabled again only while the state is CatalogLoaded; in any other
            // state it may stay disabled.
            if (!toolStripButton_Wizard.Enabled && (m_eApplicationState == enumApplicationState.CatalogLoaded))
                toolStripButton_Wizard.Enabled = true;
        }

        

        private void toolStripSplitButton_Select_EnabledChanged(object sender, EventArgs e)
        {
        }

        private void toolStripDropDownButton_Select_EnabledChanged(object sender, EventArgs e)
        {
            // Whenever the drop-down is disabled, it is enabled again unless a QuaraTix download
            // is running.
            if (!toolStripDropDownButton_Select.Enabled && m_eApplicationState != enumApplicationState.QuaraTixDownloading)
                toolStripDropDownButton_Select.Enabled = true;
        }

        /// <summary>
        /// Loads a catalog from a zip file chosen by the user and rebuilds the catalog views. The
        /// handler works only when a catalog is already loaded or the app is ready to download.
        /// </summary>
        private void toolStripMenuItem_OpenCatalogZip_Click(object sender, EventArgs e)
        {
            string strRoutineName = "toolStripMenuItem_OpenCatalogZip_Click()";

            m_logClass.LogRoutineIn(strRoutineName);

            try
            {
                if (m_eApplicationState == enumApplicationState.CatalogLoaded
                        || m_eApplicationState == enumApplicationState.ReadyForDownload)
                {
                    // The dialog starts in the user's Documents folder, accepts only existing .zip
                    // files, and allows one file to be chosen.
                    openFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    openFileDialog1.Filter = "Catalog files (*.zip)|*.zip";
                    openFileDialog1.FileName = "";
                    openFileDialog1.CheckFileExists = true;
                    openFileDialog1.Multiselect = false;

                    if (openFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        // Unzip the file and place the file where the old catalog resides
                        UncompressZipFile(openFileDialog1.FileName);

                        // Move the catalog
                        if (File.Exists(m_ccCatalogClass.CatalogFilename))
                            File.Copy(m_ccCatalogClass.CatalogFilename, m_ascAppStateClass.AppDataDirectory + "\\ProductCatalog.xml", true);

                        // The views and state below are rebuilt only when the new catalog loads;
                        // the message further down is shown either way.
                        if (LoadProductCatalog())
                        {
                            // In personal mode the current download and unpack directories are
                            // saved, and both are then set to the SMB download directory.
                            if (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.PersonalMode)
                            {
                                m_ccConfigurationClass.SavedDownloadDirectory = m_ccConfigurationClass.DownloadDirectory;
                                m_ccConfigurationClass.SavedUnpackDirectory = m_ccConfigurationClass.UnpackDirectory;
                                m_ccConfigurationClass.DownloadDirectory = m_scSettingsClass.SMBDownloadDirectory;
                                m_ccConfigurationClass.UnpackDirectory = m_scSettingsClass.SMBDownloadDirectory;
                            }

                            DisplayConfigurationInfo();
                            m_ccConfigurationClass.SaveAllSelectedProducts();
                            FillQuaraTixsTreeView();
                            FillQuaraTixsForMyPCTreeView();
                            // The state is set to CatalogLoaded before the checked node paths are
                            // restored and the lists filled.
                            SetApplicationState(enumApplicationState.CatalogLoaded);
                            LoadCheckedNodePaths();

                            // The list views are refilled only when either list already had items.
                            if (listView_RemoteQuaraTixs.Items.Count > 0 || listView_LocalQuaraTixs.Items.Count > 0)
                                FillListViews();

                            ResetApplyButton();
                        }

                        // The version message is skipped when AutoDownload is on.
                        if (!m_ascAppStateClass.AutoDownload)
                        {
                            string strMessage = MessageBoxStrings.constMessage_CatalogIsLastest4 + "\n\n-----------------------------------------------------\n"
                                + MessageBoxStrings.constMessage_CatalogIsLastest2 + m_ccCatalogClass.CatalogVersion + "\n" 
                                + MessageBoxStrings.constMessage_CatalogIsLastest3 + m_ccCatalogClass.DateReleased.ToShortDateString();

                            // The message is shown by MessageThread on a separate thread, so this
                            // handler returns without waiting for the user; strMessage is built
                            // first and used by the delegate.
                            Thread thdShowMessage = new Thread(new ThreadStart(delegate
                            {
                                MessageThread(strMessage);
                            }));
                            thdShowMessage.Start();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
            }

            m_logClass.LogRoutineOut(strRoutineName);
        }
    }
}
