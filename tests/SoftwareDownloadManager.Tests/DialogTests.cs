using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IXVEVO.Libraries.TextLog;
using Xunit;

namespace SoftwareDownloadManager.Tests
{
    public class DialogTests
    {
        // Shows the dialog modally and clicks the named button once it is up
        static DialogResult ShowAndClick(Form form, string strButton)
        {
            form.Shown += (s, e) => ((Button)form.Controls[strButton]).PerformClick();
            return form.ShowDialog();
        }

        [Fact]
        public void UpdateAndLicenceDialogsReturnTheChoice()
        {
            using (FormUpdate formUpdate = new FormUpdate(false))
            {
                ((CheckBox)formUpdate.Controls["checkBox_DoNotAskAgain"]).Checked = true;
                Assert.Equal(DialogResult.Yes, ShowAndClick(formUpdate, "button_Yes"));
                bool bDoNotAskAgain;
                formUpdate.GetFormValues(out bDoNotAskAgain);
                Assert.True(bDoNotAskAgain);
            }
            using (FormUpdate formUpdate = new FormUpdate(true))
            {
                Assert.Equal(DialogResult.No, ShowAndClick(formUpdate, "button_No"));
            }
            using (FormEula formEula = new FormEula())
            {
                Assert.Contains("Accept", formEula.Controls["textBox_Eula"].Text);
                Assert.Equal(DialogResult.OK, ShowAndClick(formEula, "button_Accept"));
            }
            using (FormEula formEula = new FormEula())
            {
                Assert.Equal(DialogResult.Cancel, ShowAndClick(formEula, "button_Decline"));
            }
        }

        [Fact]
        public void FindModelListsModelPathsAndKeepsTheCheckedOnes()
        {
            using (TempFolder tmp = new TempFolder())
            using (FormFindModel form = new FormFindModel(CatalogTests.LoadSampleCatalog(tmp), new LogClass()))
            {
                form.m_DPBmode = true;
                form.Show();
                CheckedListBox clb = (CheckedListBox)form.Controls["checkedListBox_Found"];
                Assert.Equal(3, clb.Items.Count);    // A200 is no driver pack model

                form.Controls["textBox_Find"].Text = "a100";
                clb.SetItemChecked(0, true);
                form.Controls["textBox_Find"].Text = "B300";
                clb.SetItemChecked(1, true);
                Assert.Equal(new[] { @"Sample Notebooks\Sample Series A\Sample A100 Notebook PC", @"Sample Notebooks\Sample Series B\Sample B300 Notebook PC" },
                    form.GetSelectedPaths());
            }
        }

        [Fact]
        public void FindHardwareIdListsTheMatchingQuaraTixsOfTheList()
        {
            using (TempFolder tmp = new TempFolder())
            using (ListView lv = new ListView())
            {
                foreach (string strId in new[] { "90000", "90001", "90004" })
                {
                    lv.Items.Add(new ListViewItem(new[] { "Sample", strId }));
                }
                // 90002 matches the hardware id too but is not in the list
                using (FormFindModel form = new FormFindModel(CatalogTests.LoadSampleCatalog(tmp), new LogClass(), lv, 1, "VEN_8086"))
                {
                    form.Show();
                    ((CheckedListBox)form.Controls["checkedListBox_Found"]).SetItemChecked(1, false);
                    // the caller takes the text before the first space as the QuaraTix number
                    Assert.Equal(new[] { "90000" }, form.GetSelectedPaths().Select(s => s.Substring(0, s.IndexOf(" "))));
                    Assert.Equal(new[] { "90001" }, form.GetUnSelectedPaths().Select(s => s.Substring(0, s.IndexOf(" "))));
                }
            }
        }

        [Fact]
        public void MonitorRunsSsmAndCollectsItsResults()
        {
            string strStubsBin = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(strStubsBin, "stubs", "bin", "SSM.exe")))
            {
                strStubsBin = Path.GetDirectoryName(strStubsBin.TrimEnd(Path.DirectorySeparatorChar));
            }
            strStubsBin = Path.Combine(strStubsBin, "stubs", "bin");
            string strPath = Environment.GetEnvironmentVariable("PATH");
            string strPathWithoutStubs = string.Join(":", strPath.Split(':').Where(s => s.TrimEnd('/') != strStubsBin));

            using (TempFolder tmp = new TempFolder())
            {
                string strStore = tmp.Combine("SSMInstall");
                string strData = tmp.Combine("SSMData");
                Directory.CreateDirectory(strStore);
                Directory.CreateDirectory(strData);
                foreach (string strFile in new[] { "sp90000.cva", "sp90000.exe", "sp90001.cva", "sp90002.cva", "sp90002.exe" })
                {
                    File.WriteAllText(Path.Combine(strStore, strFile), "");
                }
                File.WriteAllText(Path.Combine(strData, "SSM_Installed.txt"), "90002\n");

                // Without SSM the monitor closes at once; nothing staged was installed
                Environment.SetEnvironmentVariable("PATH", strPathWithoutStubs);
                using (FormMonitor monitor = new FormMonitor(new LogClass()) { SSMFileStore = strStore, SSMDataDirectory = strData })
                {
                    monitor.ShowDialog();
                    Assert.Equal(0, monitor.InstallIteration);
                    Assert.Equal(new[] { "90000", "90001", "90002" }, monitor.m_listErrors.OrderBy(s => s));
                }

                Environment.SetEnvironmentVariable("PATH", strStubsBin + ":" + strPathWithoutStubs);
                using (FormMonitor monitor = new FormMonitor(new LogClass()) { SSMFileStore = strStore, SSMDataDirectory = strData })
                {
                    monitor.ShowDialog();
                    Assert.Equal(1, monitor.InstallIteration);
                    Assert.Equal(new[] { "90000", "90001", "90002" }, monitor.m_listQuaraTixs.OrderBy(s => s));
                    Assert.Equal(new[] { "90000" }, monitor.m_listUpdatesPerformed);
                    Assert.Equal(new[] { "90002" }, monitor.m_listAlreadyInstalled);
                    Assert.Equal(new[] { "90001" }, monitor.m_listErrors);
                }
                Assert.Contains("-filestore", File.ReadAllText(Path.Combine(strData, "SSM_Phase1_Select.log")));
            }
        }
    }
}
