using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static SoftwareDownloadManager.Tests.ModesAndDriverPackTests;

namespace SoftwareDownloadManager.Tests
{
    // The server verification and the cancels of the driver pack build, as a user runs them in the
    // program's window against the stand-in download server
    [Collection("Server")]
    public class VerifyAndCancelTests
    {
        [Fact]
        public void ServerVerificationListsTheFilesFoundAndMissingOnTheFtpServer()
        {
            using (ProgramRun run = new ProgramRun())
            using (new DownloadJobTests.PostingToTheWindow(run))
            {
                PostKey(run, Keys.V | Keys.Control | Keys.Alt);
                Form verify = WaitForForm(run, frm => frm is FormVerify);
                TreeView servers = FormTests.Field<TreeView>(verify, "treeView_Servers");
                ListView quaraTixs = FormTests.Field<ListView>(verify, "listView_QuaraTixs");
                Ui.WaitUntil(() => OnForm(verify, () => verify.Enabled && quaraTixs.Items.Count == 7), "the catalog's QuaraTixs are not listed");

                // A worker is no longer busy as its end is handed to the window, whose handler then
                // fills the tree or list with Application.DoEvents between rows: done once the
                // progress bar it shows meanwhile is hidden again
                ToolStripProgressBar progress = FormTests.Field<ToolStripProgressBar>(verify, "toolStripProgressBar1");
                Func<string, bool> ended = strWorker => !FormTests.Field<System.ComponentModel.BackgroundWorker>(verify, strWorker).IsBusy && !progress.Visible;

                // The addresses of the catalog's download host, then all of them verified
                OnForm(verify, () => { FormTests.Field<ToolStripButton>(verify, "toolStripButton_FindServers").PerformClick(); return 0; });
                Ui.WaitUntil(() => OnForm(verify, () => ended("backgroundWorker1") && servers.Nodes.Count > 0), "no server found");
                OnForm(verify, () =>
                {
                    servers.SelectedNode = servers.Nodes.Cast<TreeNode>().First(tn => tn.Text.StartsWith("127.0.0.1"));
                    FormTests.Field<ToolStripButton>(verify, "toolStripButton_VerifyAllServers").PerformClick();
                    return 0;
                });
                Ui.WaitUntil(() => OnForm(verify, () => ended("backgroundWorker3")), "the verification does not end");
                // sp90000's package, CVA and release notes are on the server; sp90006 is missing
                Assert.Equal(new[] { "Exists", "Exists", "Exists", "3", "Not Exists", "1" }, OnForm(verify, () =>
                {
                    ListViewItem found = quaraTixs.FindItemWithText("sp90000");
                    ListViewItem missing = quaraTixs.FindItemWithText("sp90006");
                    return new[] { found.SubItems[1].Text, found.SubItems[2].Text, found.SubItems[3].Text, found.StateImageIndex.ToString(),
                        missing.SubItems[1].Text, missing.StateImageIndex.ToString() };
                }));

                // Closing saves the result in the data folder
                verify.BeginInvoke((Action)verify.Close);
                // (once the window is closed: the file is there before it is written)
                Ui.WaitUntil(() => Ui.On(run, () => verify.IsDisposed || !verify.Visible) && File.Exists(Path.Combine(run.DataDirectory, "ServerStatus.xml")), "the result is not saved");
                System.Data.DataSet status = new System.Data.DataSet();
                status.ReadXml(Path.Combine(run.DataDirectory, "ServerStatus.xml"));
                Func<string, string> statusOf = strQuaraTix => status.Tables["Link"].Select("QuaraTixs_Id = " +
                    status.Tables["QuaraTixs"].Select("QuaraTixNumber = '" + strQuaraTix + "'")[0]["Id"])[0]["Status"].ToString();
                Assert.Equal(statusOf("90000"), statusOf("90001"));
                Assert.NotEqual(statusOf("90000"), statusOf("90006"));

                // With FTP replaced by HTTP (Ctrl+Shift+G) there is nothing to verify
                PostKey(run, Keys.G | Keys.Shift | Keys.Control);
                Assert.Equal("ReplaceFtpWithHttp: [On]", CloseMessage(run));
                PostKey(run, Keys.V | Keys.Control | Keys.Alt);
                Assert.Equal("Verify feature is not available with HTTP protocol.", CloseMessage(run));
            }
        }

        [Fact]
        public void DriverPackCancelledAtTheDownloadBuildsNothingAndResetsTheMode()
        {
            using (TempFolder output = new TempFolder())
            using (ProgramRun run = new ProgramRun())
            using (new DownloadJobTests.PostingToTheWindow(run))
            {
                Click(run, "toolStripButton_DriverPackMode");
                // The user cancels as soon as the download has begun
                run.Call(() =>
                {
                    ToolStripButton cancel = FormTests.Field<ToolStripButton>(run.Form, "toolStripButton_CancelDownload");
                    cancel.EnabledChanged += (sender, e) => { if (cancel.Enabled) run.Form.BeginInvoke((Action)cancel.PerformClick); };
                    return 0;
                });
                BuildWithWizard(run, 0, "Cancelled", output.Path);
                Form eula = WaitForForm(run, frm => frm is FormEula);
                Answer(eula, FormTests.Field<Button>(eula, "button_Accept").PerformClick);

                Ui.WaitUntil(() => DownloadJobTests.ReadLog(run).Split(new[] { "cancelled by user" }, StringSplitOptions.None).Last().Contains("ResetDriverPackModeIfNecessary() EXIT"), "the download is not cancelled");
                Assert.True(run.Call(() => FormTests.Field<ToolStripButton>(run.Form, "toolStripButton_DriverPackMode").Checked && !FormTests.Field<ToolStripButton>(run.Form, "toolStripButton_CancelDownload").Enabled));
                Assert.False(run.Call(() => FormTests.Field<AppStateClass>(run.Form, "m_ascAppStateClass").CancelDownload));
                Assert.DoesNotContain("[DriverPackAnalyzing]", DownloadJobTests.ReadLog(run));
                Assert.Empty(Directory.GetFiles(output.Path));
            }
        }
    }
}
