using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SoftwareDownloadManager.Tests
{
    // Install one downloaded QuaraTix manually from the available updates of this PC, against the
    // stand-in download server
    [Collection("Server")]
    public class ManualInstallTests
    {
        readonly ServerFixture m_server;

        public ManualInstallTests(ServerFixture server)
        {
            m_server = server;
        }

        [Fact]
        public void CheckingAManualInstallUpdateAsksAndRunsItsDownloadedQuaraTixOnYesOnly()
        {
            // This PC is the A100 with an older BIOS than the catalog's, which its override file
            // leaves to the user to install; the BIOS QuaraTix is in this PC's download folder already
            using (ProgramRun run = new ProgramRun(strData =>
            {
                ModesAndDriverPackTests.ThisPC("F.20", "12/01/2023")(strData);
                File.AppendAllText(Path.Combine(strData, "Override.ini"), "[Debug]\nAllowBiosAutoInstall=0\n");
                Directory.CreateDirectory(Path.Combine(strData, "SWDownload"));
                foreach (string strFile in new[] { "sp90003.exe", "sp90003.cva" })
                {
                    File.Copy(m_server.Served("pub/quaratix/" + strFile), Path.Combine(strData, "SWDownload", strFile));
                }
            }))
            using (new DownloadJobTests.PostingToTheWindow(run))
            {
                string strInstallLog = Path.Combine(Path.GetTempPath(), "QuaraTixInstall.log");
                File.Delete(strInstallLog);
                ListView lvAvailable = FormTests.Field<ListView>(run.Form, "listView_AvailableQuaraTixs");
                ListViewItem lviBios = Ui.On(run, () =>
                {
                    FormTests.Field<ToolStripItem>(run.Form, "toolStripButton_UpdateMode").PerformClick();
                    return lvAvailable.Items.Cast<ListViewItem>().Single(lvi => lvi.SubItems[lvi.SubItems.Count - 1].Text == "90003");
                });
                Assert.Equal("Manual install", Ui.On(run, () => lviBios.Text));

                // The user checks it and answers No, then checks it again and answers Yes
                foreach (string strAnswer in new[] { "No", "Yes" })
                {
                    run.Form.BeginInvoke((Action)(() => lviBios.Checked = true));
                    Assert.Equal(MessageBoxStrings.constPrompt_InstallQuaraTix, Ui.CloseMessage(run, strAnswer));
                    Assert.False(Ui.On(run, () => lviBios.Checked || lvAvailable.CheckedItems.Count > 0));
                    if (strAnswer == "No")
                    {
                        Assert.False(File.Exists(strInstallLog));
                    }
                }
                // The installer creates its record before it writes it
                Ui.WaitUntil(() => File.Exists(strInstallLog) && File.ReadAllText(strInstallLog).Contains("sp90003.exe : unpacked to"), "the downloaded QuaraTix did not run");
            }
        }
    }
}
