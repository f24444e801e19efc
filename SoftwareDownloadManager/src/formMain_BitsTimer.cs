/*
 * Polls a BITS download job on each timer tick and, once the job has transferred, failed or been
 * cancelled, passes the outcome to the completion handler that fits the current application state.
 * The finished job is matched to its QuaraTix by hash code in m_dpb, then downloadJob2 and
 * DownloadJobId are cleared so that later ticks do nothing until a new job is set. A catalog
 * update that downloads without error is also copied into place, and a failed update is restarted
 * rather than reported. The rest of the file holds list-view actions: selecting non-superseded
 * QuaraTixs, copying rows to the clipboard and writing a CSV report. It ends with the form's
 * Dispose override.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;

using IXVEVO.Libraries.Download;
using IXVEVO.Libraries.TextLog;
using IXVEVO.Libraries.DriverPackBuilder;
using SolutionsFrameworkService.HPDIA.Bits;
using System.Runtime.InteropServices;

namespace SoftwareDownloadManager
{
    public partial class formMain : Form
    {
        /// <summary>
        /// Each tick reads the state of downloadJob2 and returns at once while that field is null,
        /// so clearing it after a job ends stops the handling from running twice. For an ended job,
        /// the QuaraTix it carried is looked up in m_dpb, the timeout and m_iNextDownloadPercent
        /// are reset, and the result goes to the handler chosen by m_eApplicationState.
        /// </summary>
        private void BCM_Timer_Tick(object sender, EventArgs e)
        {
            
            string MethodName = "BCM_Timer_Tick()";
            string CompletedQuaraTix = "";

            if (downloadJob2 == null)
                return;

            // read state of job

            BG_JOB_STATE js = new BG_JOB_STATE();
            _BG_JOB_PROGRESS pj = new _BG_JOB_PROGRESS();
            // A failed GetState call adds to BCMErrCnt, the same counter the error states use.
            // Only after more than 10 failures is the job treated as being in the error state;
            // until then js keeps its initial value.
            try
            {
                this.downloadJob2.GetState(out js);
            }
            catch (Exception)
            {
                this.BCMErrCnt++;
                if (this.BCMErrCnt > 10)
                    js = BG_JOB_STATE.BG_JOB_STATE_ERROR;
            }

            // States not listed here, such as queued or connecting, reach the default case, and
            // the job is polled again on the next tick.
            switch (js)
            {

                case BG_JOB_STATE.BG_JOB_STATE_TRANSFERRED:
                case BG_JOB_STATE.BG_JOB_STATE_ACKNOWLEDGED:
                    try
                    {
                            toolStripStatusLabel1.Text = pj.BytesTotal.ToString();
                            // Complete runs before any handler. If it throws, the outer catch
                            // skips all the completion work below, including clearing
                            // downloadJob2, so the next tick tries again.
                            this.downloadJob2.Complete();
                            try
                            {

                                // Success is reported with no error and cancelled set to false.
                                // The error and cancelled paths build their own arguments.
                                AsyncCompletedEventArgs acea = new AsyncCompletedEventArgs(null, false, null);
                                SetTimeout(0);
                                m_iNextDownloadPercent = 0;
                                // ListHash and ListSelectedQuaraTixs are parallel lists matched by
                                // index. The job is identified by its hash code as a string. If
                                // nothing matches, CompletedQuaraTix stays empty.
                                for (int i = 0; i < m_dpb.ListHash.Count; i++)
                                {
                                    if (downloadJob2.GetHashCode().ToString() == m_dpb.ListHash[i])
                                    {
                                        CompletedQuaraTix = m_dpb.ListSelectedQuaraTixs[i];
                                        // Overwriting the hash with 9999 keeps this entry from
                                        // matching a later job.
                                        m_dpb.ListHash[i] = "9999";
                                        break;
                                    }
                                }
                                // Clearing the job and its id makes the next tick return at the
                                // null check.
                                if ( downloadJob2 != null)
                                {
                                    downloadJob2 = null;
                                    DownloadJobId = Guid.Empty;
                                }
                                dumpmdpb();                                
                                switch (m_eApplicationState)
                                {
                                    case enumApplicationState.UpdateDownloading:
                                        m_logClass.LogStatus(String.Format("[{0:s}] - Catalog update was downloaded successfully from server", MethodName));
                                        m_ipList.IncIpAddressSuccesses();
                                        // Invoke runs SetApplicationState on the form's thread and
                                        // waits for it to finish before the update file is copied.
                                        this.Invoke(new SetApplicationStateDelegate(SetApplicationState), enumApplicationState.UpdateDownloadComplete);
                                        // The temp file overwrites the live update file. If this
                                        // copy throws, the outer catch logs it and skips the save,
                                        // the delete and ContinueToolDownload.
                                        File.Copy(m_ucUpdateClass.TempUpdateFilename, m_ucUpdateClass.UpdateFilename, true);
                                        // Save it for next time.
                                        try
                                        {
                                            Directory.CreateDirectory(m_ccConfigurationClass.DownloadDirectory);
                                            File.Copy(m_ucUpdateClass.TempUpdateFilename, m_ccConfigurationClass.DownloadDirectory + "\\ProductCatalogUpdate.xml", true);
                                        }
                                        catch
                                        {
                                            // If the configured directory can't be created or
                                            // written to, the user is warned and both directory
                                            // settings switch to a fixed default before the copy
                                            // is tried again. The configuration is saved only when
                                            // that retry succeeds, but the in-memory settings
                                            // change either way.
                                            MessageBox.Show(String.Format(MessageBoxStrings.constWarnning_DownloadpathInvalid, m_ccConfigurationClass.DownloadDirectory), constApplicationName);
                                            m_ccConfigurationClass.DownloadDirectory = @"C:\QuaraTixDownloadDirectory";
                                            m_ccConfigurationClass.SavedDownloadDirectory = @"C:\QuaraTixDownloadDirectory";
                                            try
                                            {
                                                Directory.CreateDirectory(m_ccConfigurationClass.DownloadDirectory);
                                                File.Copy(m_ucUpdateClass.TempUpdateFilename, m_ccConfigurationClass.DownloadDirectory + "\\ProductCatalogUpdate.xml", true);
                                                // Save it for next time.
                                                m_ccConfigurationClass.SaveDefaultConfiguration();

                                            }
                                            catch (Exception ex)
                                            {
                                                // Log any exceptions if we can't save it
                                                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", MethodName, ex.Message));
                                            }
                                        }
                                        // The temp file is deleted only after both copies. A
                                        // failed delete is logged and does not stop
                                        // ContinueToolDownload.
                                        try
                                        {
                                            File.Delete(m_ucUpdateClass.TempUpdateFilename);
                                        }
                                        catch (Exception ex)
                                        {
                                            // Log any exceptions if we can't delete it
                                            m_logClass.LogException(String.Format("[{0:s}] - {1:s}", MethodName, ex.Message));
                                        }
                                        m_logClass.LogStatus(String.Format("File: [{0:s}] download complete", m_ucUpdateClass.UpdateFilename));
                                        ContinueToolDownload();
                                        break;
                                    case enumApplicationState.CatalogDownloading:
                                        FtpCatalogDownloadComplete(acea);
                                        break;
                                    case enumApplicationState.ToolDownloading:
                                        FtpToolDownloadComplete(acea);
                                        break;
                                    case enumApplicationState.QuaraTixDownloading:
                                        FtpQuaraTixDownloadComplete(acea, CompletedQuaraTix);
                                        break;
                                    default:
                                        break;
                                }
                            }
                            catch (Exception ex)
                            {
                                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", MethodName, ex.Message));
                            }
                            // This line runs whether or not the completion steps above threw, so
                            // the id is empty even if the loop failed before the job was cleared.
                            this.DownloadJobId = Guid.Empty;
                    }
                    catch (Exception)
                    {
                        //Just swallow any exceptions
                    }
                    break;
                case BG_JOB_STATE.BG_JOB_STATE_SUSPENDED:
                case BG_JOB_STATE.BG_JOB_STATE_ERROR:
                case BG_JOB_STATE.BG_JOB_STATE_TRANSIENT_ERROR:
                    // Suspended, error and transient-error ticks share one count with GetState
                    // failures. Counting from zero, a job that stays suspended for 11 ticks stops
                    // the timer and is ended as a timeout.
                    this.BCMErrCnt++;
                    if (this.BCMErrCnt > 10)
                    {
                        // Stopping the timer ends polling for this job.
                        this.BCM_Timer.Enabled = false;
                        AsyncCompletedEventArgs acea;
                        // This repeats the completed-job match, so a failed QuaraTix is still
                        // reported by name and its entry is marked used.
                        for (int i = 0; i < m_dpb.ListHash.Count; i++)
                        {
                            if (downloadJob2.GetHashCode().ToString() == m_dpb.ListHash[i])
                            {
                                CompletedQuaraTix = m_dpb.ListSelectedQuaraTixs[i];
                                m_dpb.ListHash[i] = "9999";
                                break;
                            }
                        }
                        dumpmdpb();
                        if (downloadJob2 != null)
                        {
                            downloadJob2 = null;
                            DownloadJobId = Guid.Empty;
                        }
                        // The failure carries an exception with the text Download Timeout and
                        // cancelled set to false. This is the same whether the cause was repeated
                        // GetState errors or error states.
                        acea = new AsyncCompletedEventArgs(new Exception("Download Timeout"), false, null);
                        SetTimeout(0);
                        m_iNextDownloadPercent = 0;

                        switch (m_eApplicationState)
                        {
                            case enumApplicationState.UpdateDownloading:
                                // An update download is restarted from the same URL instead of
                                // being reported as failed. Catalog, tool and QuaraTix downloads
                                // get the timeout error.
                                DownloadThisFileAsync(m_ucUpdateClass.UpdateUrl, m_ucUpdateClass.TempUpdateFilename);
                                break;
                            case enumApplicationState.CatalogDownloading:
                                FtpCatalogDownloadComplete(acea);
                                break;
                            case enumApplicationState.ToolDownloading:
                                FtpToolDownloadComplete(acea);
                                break;
                            case enumApplicationState.QuaraTixDownloading:
                                FtpQuaraTixDownloadComplete(acea,CompletedQuaraTix);
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case BG_JOB_STATE.BG_JOB_STATE_TRANSFERRING:
                    // Progress is read on every transferring tick, but only catalog downloads
                    // write it to the log and the progress form. The byte counts are cast to int
                    // before they are formatted.
                    this.downloadJob2.GetProgress(out pj);
                    if (m_eApplicationState == enumApplicationState.CatalogDownloading)
                    {
                        string strStatus = String.Format("Catalog downloaded: {0:s} / {1:s}", ConvertToByteString((int)pj.BytesTransferred), ConvertToByteString((int)pj.BytesTotal));
                        m_logClass.LogStatus(strStatus);
                        frmProgress.UpdateStatusState(strStatus);
                    }
                    break;

                // A cancelled job goes through the same match, reset and dispatch as a failure,
                // but with no error and cancelled set to true. An update download goes to
                // FtpUpdateDownloadComplete here instead of being restarted, and the timer stays
                // enabled.
                case BG_JOB_STATE.BG_JOB_STATE_CANCELLED:
                    AsyncCompletedEventArgs acea1;
                    for (int i = 0; i < m_dpb.ListHash.Count; i++)
                    {
                        if (downloadJob2.GetHashCode().ToString() == m_dpb.ListHash[i])
                        {
                            CompletedQuaraTix = m_dpb.ListSelectedQuaraTixs[i];
                            m_dpb.ListHash[i] = "9999";
                            break;
                        }
                    }
                    dumpmdpb();
                    if (downloadJob2 != null)
                    {
                        downloadJob2 = null;
                        DownloadJobId = Guid.Empty;
                    }
                    acea1 = new AsyncCompletedEventArgs(null, true, null);
                    SetTimeout(0);
                    m_iNextDownloadPercent = 0;

                    switch (m_eApplicationState)
                    {
                        case enumApplicationState.UpdateDownloading:
                            FtpUpdateDownloadComplete(acea1);
                            break;
                        case enumApplicationState.CatalogDownloading:
                            FtpCatalogDownloadComplete(acea1);
                            break;
                        case enumApplicationState.ToolDownloading:
                            FtpToolDownloadComplete(acea1);
                            break;
                        case enumApplicationState.QuaraTixDownloading:
                            FtpQuaraTixDownloadComplete(acea1, CompletedQuaraTix);
                            break;
                        default:
                            break;
                    }
                    this.m_logClass.LogRoutineIn(MethodName);

                    break;
                default:
                    break;
            }
        }
        //----------------------------------------------------------------------------
        // SPDM Report Options
        //----------------------------------------------------------------------------
        #region
        private void toolStripMenuItem_SelectLatest_Click(object sender, EventArgs e)
        {
            // Checks every row whose Supersede column trims to 0 and unchecks the rest, in both
            // lists: " 0 " is checked, "1" is not. The column index comes from the remote list and
            // is used for the local list too, so both lists need the same column order.
            string MethodName = "toolStripMenuItem_SelectLatest_Click()";

            try
            {
                int iIndexSupersede = m_ccConfigurationClass.GetColumnIndex(listView_RemoteQuaraTixs, m_ccConfigurationClass.constSupersede);
                for (int i = 0; i < listView_RemoteQuaraTixs.Items.Count; i++)
                {
                    listView_RemoteQuaraTixs.Items[i].Checked = listView_RemoteQuaraTixs.Items[i].SubItems[iIndexSupersede].Text.Trim().Equals("0");
                }
                for (int i = 0; i < listView_LocalQuaraTixs.Items.Count; i++)
                {
                    listView_LocalQuaraTixs.Items[i].Checked = listView_LocalQuaraTixs.Items[i].SubItems[iIndexSupersede].Text.Trim().Equals("0");
                }
                // Rows are recolored after their check states change.
                ColorListViewRows(listView_RemoteQuaraTixs);
                ColorListViewRows(listView_LocalQuaraTixs);

                listView_RemoteQuaraTixs.EndUpdate();
                listView_LocalQuaraTixs.EndUpdate();
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", MethodName, ex.Message));
            }
        }


        /// <summary>
        /// Copies the selected rows to the clipboard as quoted values on Ctrl+C
        /// </summary>
        private void listView_RemoteQuaraTixs_KeyDown(object sender, KeyEventArgs e)
        {
            // Each selected row becomes one line, with every subitem wrapped in double quotes and
            // followed by a comma. Subitems A and B give "A","B", including the trailing comma.
            if (e.Control && e.KeyCode == Keys.C)
            {
                // The handler uses sender rather than a fixed list, so it copies from whichever
                // ListView raised the key event.
                ListView lv = sender as ListView;
                StringBuilder data = new StringBuilder();

                foreach (ListViewItem lvi in lv.SelectedItems)
                {
                    string ItemData = "";
                    for (int j = 0; j < lvi.SubItems.Count; j++)
                    {
                        ItemData += "\"";
                        ItemData += lvi.SubItems[j].Text;
                        ItemData += "\",";
                    }
                    data.AppendLine(ItemData);
                }

                Clipboard.SetDataObject(data.ToString());
            }
        }


        /// <summary>
        /// Writes the local list as CSV: a header line from the column titles, then one line per
        /// item, with each value quoted and followed by a comma, the same format as the clipboard
        /// copy.
        /// </summary>
        private void toolStripMenuItem_GenerateReport_Click(object sender, EventArgs e)
        {
            StringBuilder fileContent = new StringBuilder();
            string rowContent = "";
            for (int i = 0; i < listView_LocalQuaraTixs.Columns.Count; i++)
            {
                rowContent += "\"";
                rowContent += listView_LocalQuaraTixs.Columns[i].Text;
                rowContent += "\",";
            }
            fileContent.AppendLine(rowContent);

            foreach (ListViewItem item in listView_LocalQuaraTixs.Items)
            {
                rowContent = "";
                for (int i = 0; i < item.SubItems.Count; i++)
                {
                    rowContent += "\"";
                    rowContent += item.SubItems[i].Text;
                    rowContent += "\",";
                }
                fileContent.AppendLine(rowContent);
            }

            // The report always goes to QuaratixReport.csv in the download directory and replaces
            // any earlier report.
            System.IO.StreamWriter sw = new System.IO.StreamWriter(System.IO.Path.Combine(m_ccConfigurationClass.DownloadDirectory, @"QuaratixReport.csv"));
            // WriteLine adds one more line break after the last row, which AppendLine has already
            // ended.
            sw.WriteLine(fileContent.ToString());
            sw.Flush();
            sw.Close();

        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose, not from the
            // finalizer path. The base Form is disposed either way.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
