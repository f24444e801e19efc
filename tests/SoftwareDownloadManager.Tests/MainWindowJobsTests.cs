/*
 * Exercises the main window's catalog, configuration, options, history and help jobs end to end,
 * the way a user drives them, and checks the window state and files each job leaves. Each test
 * opens a ProgramRun, clicks menu items or toolbar buttons through Ui, then answers the message
 * boxes, file dialogs and forms that follow. Ui posts every read and click to the window's thread
 * with BeginInvoke and polls for results under a 60-second limit, so a hang fails the test.
 * OwnServer gives a test its own folder on the served site, points the default configuration at it
 * through server option 1, and rewrites the update file there to choose the catalog version,
 * compression and MD5 that the program sees. All classes join the "Server" xUnit collection, so
 * they share one ServerFixture and never run in parallel with each other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace SoftwareDownloadManager.Tests
{
    // The catalog jobs of the main window, as a user starts them from the menus, against the
    // stand-in download server
    [Collection("Server")]
    public class CheckForUpdateJobsTests
    {
        /// <summary>
        /// The collection's fixture, which xUnit passes to the constructor; OwnServer needs it to
        /// reach the served folder.
        /// </summary>
        readonly ServerFixture m_server;

        public CheckForUpdateJobsTests(ServerFixture server) { m_server = server; }

        [Fact]
        public void CheckForUpdateSaysTheCatalogIsTheLatest()
        {
            using (ProgramRun run = new ProgramRun())
            {
                // Click posts the click and returns at once, because the handler shows a message
                // box and waits for its answer.
                Ui.Click(run, Ui.MenuItem(run, "toolStripMenuItem_File", "toolStripMenuItem_CheckForUpdate"));

                // StartsWith allows text that the program appends after the constant's text.
                Assert.StartsWith(MessageBoxStrings.constMessage_CatalogIsLastest1, Ui.CloseMessage(run, "OK"));

                // The message shows while the window reads the catalog again: the run ends after it
                FieldInfo fiCheckForUpdate = typeof(formMain).GetField("check_for_update", BindingFlags.Instance | BindingFlags.NonPublic);
                // The FieldInfo is looked up once, outside the poll. Each poll then reads the
                // private flag on the window's thread through Ui.On, and the run is not disposed
                // until the flag is false.
                Ui.WaitUntil(() => !Ui.On(run, () => (bool)fiCheckForUpdate.GetValue(run.Form)), "the catalog was not read again");
            }
        }

        [Fact]
        public void CheckForUpdateLoadsANewerZipCatalog()
        {
            // Two runs share one installation: the first run's data folder is copied into tmp, and
            // that copy is put into the second run's data folder before it starts.
            using (TempFolder tmp = new TempFolder())
            using (OwnServer own = new OwnServer(m_server))
            {
                // The update file says not to check at the start: a later start shows the saved
                // catalog without asking the server, whose catalog is newer by then
                own.SetUpdate("CheckCatalogUpdatesAtStartup", "false");
                // This run only produces an installed data folder that is configured for the own
                // server; nothing is clicked in it.
                using (ProgramRun run = new ProgramRun(configure: own.Use))
                {
                    // The copy is made inside the using because it reads run.DataDirectory while
                    // the run still exists.
                    CopyFolder(run.DataDirectory, tmp.Path);
                }
                // The update file now announces the newer zip with an empty CatalogMd5.
                own.Publish(own.NewerCatalogZip(), "Zip", "");
                // The first callback receives the new run's data folder and restores the saved
                // installation into it.
                using (ProgramRun run = new ProgramRun(strData => CopyFolder(tmp.Path, strData), own.Use, false))
                {
                    // The lines are still the installed ones, "Sample Desktops" included, so the
                    // server's newer catalog was not read at the start.
                    Assert.Equal(new[] { "Sample Notebooks", "Sample Desktops" }, Ui.ProductLines(run));
                    // Catalog Information tells the program's version all the same
                    Ui.Click(run, Ui.MenuItem(run, "toolStripMenuItem_File", "toolStripMenuItem_CatalogInformation"));
                    Assert.Contains("Tool Version: 4.0.0.0", Ui.CloseMessage(run, "OK"));

                    Ui.Click(run, Ui.MenuItem(run, "toolStripMenuItem_File", "toolStripMenuItem_CheckForUpdate"));

                    // After the check, Newer's rename shows: "Sample Workstations" replaces
                    // "Sample Desktops".
                    Assert.StartsWith(MessageBoxStrings.constMessage_CatalogIsLastest4, Ui.CloseMessage(run, "OK"));
                    Assert.Equal(new[] { "Sample Notebooks", "Sample Workstations" }, Ui.ProductLines(run));
                }
            }
        }

        /// <summary>
        /// Copies every file under strFrom into strTo and keeps its relative path. Substring drops
        /// strFrom and one separator, so strFrom must not end with a separator. Example: strFrom
        /// "C:\a" and file "C:\a\x\y.xml" give the relative path "x\y.xml", which is copied to
        /// strTo\x\y.xml.
        /// </summary>
        internal static void CopyFolder(string strFrom, string strTo)
        {
            foreach (string strFile in Directory.GetFiles(strFrom, "*", SearchOption.AllDirectories))
            {
                string strCopy = Path.Combine(strTo, strFile.Substring(strFrom.Length + 1));
                // File.Copy does not create folders, so each target folder is made first;
                // CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(Path.GetDirectoryName(strCopy));
                // Overwriting lets the copy go into a data folder that already holds files of the
                // same names.
                File.Copy(strFile, strCopy, true);
            }
        }

        // A catalog whose MD5 is not the one of the update file is refused: the program says so,
        // deletes it and closes
        [Fact]
        public void ANewerCatalogWithAWrongMd5IsRefused()
        {
            // Stacked usings dispose the run first and delete the server folder second, so the
            // program never loses its folder while it is still running.
            using (OwnServer own = new OwnServer(m_server))
            using (ProgramRun run = new ProgramRun(configure: own.Use))
            {
                // Thirty-two hex digits in the form of an MD5, which differ from the hash of the
                // published zip.
                own.Publish(own.NewerCatalogZip(), "Zip", "0123456789abcdef0123456789abcdef");

                Ui.Click(run, Ui.MenuItem(run, "toolStripMenuItem_File", "toolStripMenuItem_CheckForUpdate"));

                Assert.Equal(MessageBoxStrings.constMessage_Md5Mismatch, Ui.CloseMessage(run, "OK"));
                // The program closes by itself after the message, so the test polls for disposal
                // and does not call Exit.
                Ui.WaitUntil(() => run.Form.IsDisposed, "the program did not close");
                // The refused catalog must not stay in the data folder.
                Assert.False(File.Exists(Path.Combine(run.DataDirectory, "ProductCatalog.xml")));
            }
        }

        // An installation of a single-file catalog (schema before the split catalog) gets its
        // newer catalog gzipped, with its MD5
        // (the update file is the one that the program's Override.ini names)
        [Fact]
        public void CheckForUpdateLoadsANewerGzipCatalogWithItsMd5()
        {
            // OwnServer copies the served update file under this name, which the Override.ini
            // below names to the program.
            using (OwnServer own = new OwnServer(m_server, "ProductCatalogUpdate_Multi.xml"))
            {
                // The single-file, older-schema catalog is published uncompressed before the run
                // starts, so the run installs it at its first read.
                own.Publish(own.CatalogXml(false), "None", "");
                // Override.ini is written into the data folder before the program starts, so the
                // program reads it at startup.
                using (ProgramRun run = new ProgramRun(strData => File.WriteAllText(Path.Combine(strData, "Override.ini"),
                    "[Catalog]\nUpdateFilename=ProductCatalogUpdate_Multi.xml\n"), own.Use))
                {
                    byte[] abGzip = Ui.Gzip(own.CatalogXml(true));
                    // The MD5 is computed over the gzip bytes as served, not over the XML inside
                    // them.
                    own.Publish(abGzip, "GZip", Ui.Md5(abGzip));

                    Ui.Click(run, Ui.MenuItem(run, "toolStripMenuItem_File", "toolStripMenuItem_CheckForUpdate"));

                    Assert.StartsWith(MessageBoxStrings.constMessage_CatalogIsLastest4, Ui.CloseMessage(run, "OK"));
                    Assert.Equal(new[] { "Sample Notebooks", "Sample Workstations" }, Ui.ProductLines(run));
                    // The program keeps the downloaded catalog in its gzip form in the data
                    // folder.
                    Assert.True(File.Exists(Path.Combine(run.DataDirectory, "ProductCatalog.xml.gz")));
                }
            }
        }

        // A newer program version: the program asks, downloads the tool from the server, starts it
        // (the stand-in setup records its start) and closes
        [Fact]
        public void CheckForANewVersionDownloadsAndStartsTheNewerTool()
        {
            // The record file sits in the shared temp folder and outlives every run. Its length is
            // therefore taken first, and only text appended after that length is searched.
            string strRecord = Path.Combine(Path.GetTempPath(), "QuaraTixInstall.log");
            int iBefore = File.Exists(strRecord) ? File.ReadAllText(strRecord).Length : 0;
            using (OwnServer own = new OwnServer(m_server))
            using (ProgramRun run = new ProgramRun(configure: own.Use))
            {
                own.SetUpdate("ToolVersion", "4.0.0.1");

                Ui.Click(run, Ui.MenuItem(run, "toolStripMenuItem_Help", "checkNewVersionToolStripMenuItem"));
                // The question comes as a FormUpdate window and not as a message box, so it is
                // answered with Press and not CloseMessage.
                Ui.Press(run, Ui.WaitFor(run, frm => frm is FormUpdate), "Yes");

                Assert.Equal(MessageBoxStrings.constMessage_ToolUpgradeComplete, Ui.CloseMessage(run, "OK"));
                // Substring(iBefore) limits the search to what this run appended; polling
                // continues until the setup's name shows up in that text.
                Ui.WaitUntil(() => File.Exists(strRecord) && File.ReadAllText(strRecord).Substring(iBefore).Contains("QuaraTixDownloadManagerSetup.exe"),
                    "the downloaded tool was not started");
                Ui.WaitUntil(() => run.Form.IsDisposed, "the program did not close");
            }
        }
    }

    // Product configurations: saved, reopened from the menu, the recent files and a drop
    [Collection("Server")]
    public class ProductConfigurationJobsTests
    {
        /// <summary>
        /// This class takes no fixture: it joins the collection only to stay out of parallel runs
        /// with the other server tests.
        /// </summary>
        [Fact]
        public void ConfigurationsAreSavedAndReopenedWithTheirModelsAndSettings()
        {
            using (TempFolder tmp = new TempFolder())
            using (ProgramRun run = new ProgramRun())
            {
                // A file name with a space in it travels through the dialog, the recent list and
                // the save.
                string strSdm = tmp.Combine("two models.sdm");
                // The starting download folder is kept so the test can check that reopening the
                // first file brings it back.
                string strDownloads = Ui.On(run, () => Ui.DownloadDirectory(run));
                // The chained assignment yields a bool, which gives Ui.On a result type; both
                // nodes are checked on the window's thread.
                Ui.On(run, () => Ui.Model(run, "Sample A100 Notebook PC").Checked = Ui.Model(run, "Sample D400 Desktop PC").Checked = true);

                Ui.Click(run, Ui.MenuItem(run, "toolStripMenuItem_File", "toolStripMenuItem_SaveAs"));
                Ui.ChooseFile(run, strSdm);
                // Saving finishes after the dialog closes, so the test polls for the file.
                Ui.WaitUntil(() => File.Exists(strSdm), "the configuration was not saved");

                // Clearing the models changes the configuration: the user does not save it
                Ui.Click(run, Ui.ToolbarButton(run, "toolStrip_Catalog", "toolStripButton_ClearAll"));
                // Answering No leaves the saved file with its two models.
                Assert.Equal(MessageBoxStrings.constPrompt_SaveConfiguration, Ui.CloseMessage(run, "No"));
                Assert.Empty(Ui.CheckedModels(run));

                Ui.Click(run, Ui.ToolbarButton(run, "toolStrip_Main", "toolStripButton_Open"));
                Ui.ChooseFile(run, strSdm);
                // Open asks again because the cleared tree still counts as changed.
                Assert.Equal(MessageBoxStrings.constPrompt_SaveConfiguration, Ui.CloseMessage(run, "No"));
                // The models return after the question is answered, so the test polls the tree for
                // them.
                Ui.WaitUntil(() => Ui.CheckedModels(run).Length == 2, "the models were not checked again");

                // A configuration of another download folder, dropped on the window
                ConfigurationClass ccOther = new ConfigurationClass(null, null, null, new IXVEVO.Libraries.TextLog.LogClass());
                ccOther.DownloadDirectory = tmp.Combine("other downloads");
                ccOther.m_listOSFilter.Add("Windows 10 (64-bit)");
                ccOther.LogonType = 1;
                ccOther.DownloadUser = "quaratix";
                ccOther.SaveProductConfiguration(tmp.Combine("other.sdm"));
                Assert.True(run.Form.AllowDrop);
                // The enter event must offer Copy for the .sdm before the drop is raised.
                Assert.Equal(DragDropEffects.Copy, Ui.On(run, () => Ui.Drop(run, "OnDragEnter", tmp.Combine("other.sdm"))));
                Ui.On(run, () => Ui.Drop(run, "OnDragDrop", tmp.Combine("other.sdm")));
                // other.sdm holds no models, so the drop clears every check in the tree.
                Assert.Empty(Ui.CheckedModels(run));
                Assert.Equal(tmp.Combine("other downloads"), Ui.On(run, () => Ui.DownloadDirectory(run)));
                // and its server logon, which the downloads use from now on
                IXVEVO.Libraries.Download.DownloadClass download = FormTests.Field<IXVEVO.Libraries.Download.DownloadClass>(run.Form, "m_dcDownloadClass");
                Assert.True(download.UseCredentials && download.Username == "quaratix");

                // The recent files, newest first
                ToolStripMenuItem tsmiRecent = (ToolStripMenuItem)Ui.MenuItem(run, "toolStripMenuItem_File", "toolStripMenuItem_RecentConfigurationFiles");
                // The dropped file came last, so it leads the list; the list is read on the
                // window's thread.
                Assert.Equal(new[] { tmp.Combine("other.sdm"), strSdm }, Ui.On(run, () => tsmiRecent.DropDownItems.Cast<ToolStripItem>().Select(tsi => tsi.Text).ToArray()));
                // Item 1 is the first saved file, "two models.sdm".
                Ui.Click(run, Ui.On(run, () => tsmiRecent.DropDownItems[1]));
                Ui.WaitUntil(() => Ui.CheckedModels(run).Length == 2, "the recent configuration was not opened");
                // Reopening the first file also restores the download folder that it saved.
                Assert.Equal(strDownloads, Ui.On(run, () => Ui.DownloadDirectory(run)));

                // Saying yes to the question saves the cleared configuration in its file
                IAsyncResult arClear = Ui.Click(run, Ui.ToolbarButton(run, "toolStrip_Catalog", "toolStripButton_ClearAll"));
                Ui.CloseMessage(run, "Yes");
                Ui.WaitUntil(() => arClear.IsCompleted, "Clear All does not return");
                // The saved file no longer names the model that was cleared.
                Assert.DoesNotContain("Sample A100", File.ReadAllText(strSdm));
            }
        }

        // The driver pack wizard saves its configuration as a .bdp with the driver pack defaults
        [Fact]
        public void TheDriverPackConfigurationIsSavedWithTheDriverPackDefaults()
        {
            using (TempFolder tmp = new TempFolder())
            using (ProgramRun run = new ProgramRun())
            {
                // The defaults file must exist before the handler runs, so the .bdp can take its
                // Name and Format.
                File.WriteAllText(Path.Combine(run.DataDirectory, "DPBDefaults.ini"), "[Setup]\r\nName=Sample Pack\r\nAuthor=Tester\r\nFormat=zip\r\n");
                // The handler is called directly and posted with BeginInvoke, because it opens a
                // file dialog that waits for the user.
                run.Form.BeginInvoke((Action)(() => run.Form.toolStripMenuItem_SaveAs_BDP(null, null)));
                Ui.ChooseFile(run, tmp.Combine("pack.bdp"));

                // The test polls for the file and its DPBName together, because the file can
                // appear before its content is written.
                Ui.WaitUntil(() => File.Exists(tmp.Combine("pack.bdp")) && File.ReadAllText(tmp.Combine("pack.bdp")).Contains("<DPBName>Sample Pack</DPBName>"),
                    "the driver pack configuration was not saved");
                Assert.Contains("<DPBFormat>zip</DPBFormat>", File.ReadAllText(tmp.Combine("pack.bdp")));
            }
        }
    }

    // Opening a catalog file from disk: an .xml on an installation of a single-file catalog
    [Collection("Server")]
    public class OpenCatalogJobsTests
    {
        readonly ServerFixture m_server;

        public OpenCatalogJobsTests(ServerFixture server) { m_server = server; }

        [Fact]
        public void OpenCatalogLoadsTheChosenXmlOrZipFile()
        {
            using (TempFolder tmp = new TempFolder())
            using (OwnServer own = new OwnServer(m_server))
            {
                // An older, single-file catalog is installed at the run's start, so any newer file
                // opened from disk replaces it.
                own.Publish(own.CatalogXml(false), "None", "");
                using (ProgramRun run = new ProgramRun(configure: own.Use))
                {
                    // The newer single-file catalog with one line renamed, so the loaded file can
                    // be told apart from the installed one.
                    File.WriteAllText(tmp.Combine("towers.xml"), Encoding.UTF8.GetString(own.CatalogXml(true)).Replace("Sample Workstations", "Sample Towers"));
                    Ui.Click(run, Ui.MenuItem(run, "toolStripMenuItem_File", "toolStripMenuItem_OpenCatalog"));
                    Ui.ChooseFile(run, tmp.Combine("towers.xml"));
                    Ui.WaitUntil(() => Ui.ProductLines(run).Contains("Sample Towers"), "the catalog file was not loaded");

                    // A damaged file is refused; the catalog shown stays
                    File.WriteAllText(tmp.Combine("damaged.xml"), "<ProductCatalog CatalogVersion=");
                    Ui.Click(run, Ui.MenuItem(run, "toolStripMenuItem_File", "toolStripMenuItem_OpenCatalog"));
                    Ui.ChooseFile(run, tmp.Combine("damaged.xml"));
                    Assert.StartsWith("Error reading Catalog file", Ui.CloseMessage(run, "OK"));
                    // The refused file leaves "Sample Towers" in the tree.
                    Assert.Contains("Sample Towers", Ui.ProductLines(run));
                }
                // A zip, on an installation of the split catalog
                using (ProgramRun run = new ProgramRun())
                {
                    // The zip is built from the own server's copy but is opened from disk, not
                    // downloaded.
                    File.WriteAllBytes(tmp.Combine("newer.zip"), own.NewerCatalogZip());
                    Ui.Click(run, Ui.MenuItem(run, "toolStripMenuItem_File", "toolStripMenuItem_OpenCatalogZip"));
                    Ui.ChooseFile(run, tmp.Combine("newer.zip"));
                    Assert.StartsWith(MessageBoxStrings.constMessage_CatalogIsLastest4, Ui.CloseMessage(run, "OK"));
                    Assert.Equal(new[] { "Sample Notebooks", "Sample Workstations" }, Ui.ProductLines(run));
                    // The zip's ProductCatalog folder is unpacked into the data folder.
                    Assert.True(File.Exists(Path.Combine(run.DataDirectory, "ProductCatalog", "ModelCatalog.xml")));
                }
            }
        }
    }

    // Options, the check at start, restoring the default configuration
    [Collection("Server")]
    public class OptionsJobsTests
    {
        readonly ServerFixture m_server;

        public OptionsJobsTests(ServerFixture server) { m_server = server; }

        [Fact]
        public void OptionsOpenOnTheirPageAndTheirChangesTakeEffectAndPersist()
        {
            using (TempFolder tmp = new TempFolder())
            using (ProgramRun run = new ProgramRun())
            {
                Ui.Click(run, Ui.ToolbarButton(run, "toolStrip_Main", "toolStripButton_ConfigurationOptions"));
                formConfiguration frm = (formConfiguration)Ui.WaitFor(run, f => f is formConfiguration);
                // The options open on the Startup page when no page is asked for.
                Assert.Equal("Startup", Ui.On(run, () => Ui.Find<TreeView>(frm, "treeView_setting").SelectedNode.Text));

                // An empty download folder is refused
                Ui.On(run, () => Ui.OnPage<TextBox>(frm, "Download", "textBox_DownloadDirectory").Text = "");
                Ui.Press(run, frm, "OK");
                Assert.Equal(MessageBoxStrings.constMessage_NoDownloadDirectory, Ui.CloseMessage(run, "OK"));

                // All changes run in one Ui.On call on the window's thread; the lambda returns the
                // password text only because On needs a result.
                Ui.On(run, () =>
                {
                    Ui.OnPage<TextBox>(frm, "Download", "textBox_DownloadDirectory").Text = tmp.Path;
                    CheckedListBox clbOS = Ui.OnPage<CheckedListBox>(frm, "OS", "checkedListBox_OSFilter");
                    // IndexOf finds the item by its text, so the check does not depend on the
                    // list's order.
                    clbOS.SetItemChecked(clbOS.Items.IndexOf("Windows 7 (64-bit)"), true);
                    ListBox lbColumns = Ui.OnPage<ListBox>(frm, "Column", "listBox_SelectedColumns");
                    // Priority is selected and then removed, which takes its column off the list
                    // view after OK.
                    lbColumns.SelectedIndex = lbColumns.Items.IndexOf("Priority");
                    Ui.Find<Button>(frm, "button_RemoveField").PerformClick();
                    Ui.OnPage<RadioButton>(frm, "Proxy", "radioButton_CustomProxy").Checked = true;
                    Ui.Find<TextBox>(frm, "textBox_HttpServer").Text = "proxy.localhost";
                    Ui.Find<MaskedTextBox>(frm, "maskedTextBox_HttpPort").Text = "8080";
                    Ui.OnPage<ComboBox>(frm, "Startup", "comboBox_defaultOperationMode").SelectedIndex = 1;
                    // The user's own FTP server with a logon: the stand-in server's package folder
                    Ui.OnPage<RadioButton>(frm, "Server", "radioButton_UserFTP").Checked = true;
                    // The URL points to the served package folder, which the server's FTP side
                    // serves under this logon.
                    Ui.Find<TextBox>(frm, "textBox_URL").Text = "ftp://localhost/pub/quaratix";
                    Ui.Find<ComboBox>(frm, "comboBox_LogonType").SelectedIndex = 1;
                    Ui.Find<TextBox>(frm, "textBox_User").Text = "quaratix";
                    return Ui.Find<TextBox>(frm, "textBox_Password").Text = "quaratix";
                });
                Ui.Press(run, frm, "Check Server");
                // The server check succeeds only when the URL and logon entered above work.
                Assert.Equal("Successful", Ui.CloseMessage(run, "OK"));
                Ui.Press(run, frm, "OK");
                // The options are taken over after OK returns, so the test polls the Explore
                // menu's folder.
                Ui.WaitUntil(() => Ui.On(run, () => Ui.DownloadDirectory(run)) == tmp.Path, "the download folder was not taken over");
                Assert.DoesNotContain("Priority", Ui.On(run, () => run.Form.listView_RemoteQuaraTixs.Columns.Cast<ColumnHeader>().Select(ch => ch.Text).ToArray()));

                // The next download logs on with it
                string strFtpLog = Path.Combine(m_server.ServerDirectory, "ftp.log");
                int iFtpLogLines = File.ReadAllLines(strFtpLog).Length;
                using (new DownloadJobTests.PostingToTheWindow(run))
                {
                    Ui.On(run, () =>
                    {
                        // Apply, check and download run in one call on the window's thread, in
                        // that order.
                        DownloadJobTests.Apply(run);
                        DownloadJobTests.Check(run, "90002");
                        Ui.ToolbarButton(run, "toolStrip_LocalQuaraTixs", "toolStripButton_Download").PerformClick();
                        return 0;
                    });
                    // The report file appears in the new download folder once the download ends.
                    Ui.WaitUntil(() => File.Exists(Path.Combine(tmp.Path, "QuaratixReport.csv")), "the QuaraTix was not downloaded");
                }
                // Only retrievals logged after the count are kept.
                string[] astrRetrieved = File.ReadAllLines(strFtpLog).Skip(iFtpLogLines).Where(s => s.Contains(" RETR ")).ToArray();
                Assert.Contains(astrRetrieved, s => s.Contains("[quaratix] RETR") && s.Contains("sp90002.exe"));
                // Every retrieval after the change used the logon; none was anonymous.
                Assert.DoesNotContain(astrRetrieved, s => s.Contains("[anonymous]"));

                // Exit writes the configuration and the settings, which are read below after the
                // window is gone.
                Ui.Click(run, Ui.MenuItem(run, "toolStripMenuItem_File", "toolStripMenuItem_Exit"));
                Ui.WaitUntil(() => run.Form.IsDisposed, "the program did not close");
                string strDefault = File.ReadAllText(Path.Combine(run.DataDirectory, "Default.sdm"));
                Assert.Contains("<DownloadDirectory>" + tmp.Path + "</DownloadDirectory>", strDefault);
                // The OS filter keeps the earlier "Windows 10 (64-bit)" and adds the new item,
                // each followed by a comma.
                Assert.Contains("<OSFilter>Windows 10 (64-bit),Windows 7 (64-bit),</OSFilter>", strDefault);
                Assert.DoesNotContain("Priority", strDefault);
                string strSettings = File.ReadAllText(Path.Combine(run.DataDirectory, "Settings.xml"));
                Assert.Contains("<HttpProxyServer>proxy.localhost</HttpProxyServer>", strSettings);
                // The settings show "True" for SwitchToSMBMode after the changes above.
                Assert.Contains("<SwitchToSMBMode>True</SwitchToSMBMode>", strSettings);
            }
        }

        [Fact]
        public void TheStartOpensTheOptionsWhenNoOperatingSystemIsChosen()
        {
            // The configure callback empties the OS filter before the start, so the start opens
            // the options on the OS page.
            using (ProgramRun run = new ProgramRun(configure: configuration => configuration.m_listOSFilter.Clear()))
            {
                formConfiguration frm = (formConfiguration)Ui.WaitFor(run, f => f is formConfiguration);
                Assert.Equal("OS", Ui.On(run, () => Ui.Find<TreeView>(frm, "treeView_setting").SelectedNode.Text));
                Ui.On(run, () =>
                {
                    // Checking the first item is enough to leave the OS filter non-empty.
                    Ui.Find<CheckedListBox>(frm, "checkedListBox_OSFilter").SetItemChecked(0, true);
                    return 0;
                });
                Ui.Press(run, frm, "OK");
                // The text of the message that follows OK is not checked.
                Ui.CloseMessage(run, "OK");

                Ui.On(run, () => Ui.Model(run, "Sample A100 Notebook PC").Checked = true);
                Ui.On(run, () => { Ui.ToolbarButton(run, "toolStrip_Catalog", "toolStripButton_Apply").PerformClick(); return 0; });
                // Apply fills the list of downloads only because an OS is now chosen.
                Assert.NotEmpty(Ui.On(run, () => run.Form.listView_RemoteQuaraTixs.Items.Cast<ListViewItem>().ToArray()));
            }
        }

        [Fact]
        public void RestoreDefaultConfigurationStartsOverFromTheDefaults()
        {
            using (TempFolder tmp = new TempFolder())
            using (ProgramRun run = new ProgramRun())
            {
                // The result is kept: the handler is still running while the options form is open.
                IAsyncResult arRestore = Ui.Click(run, Ui.MenuItem(run, "toolStripMenuItem_Tools", "toolStripMenuItem_RestoreDefaultConfiguration"));
                formConfiguration frm = (formConfiguration)Ui.WaitFor(run, f => f is formConfiguration);
                // The restored defaults start with no OS chosen.
                Assert.Empty(Ui.On(run, () => Ui.OnPage<CheckedListBox>(frm, "OS", "checkedListBox_OSFilter").CheckedItems.Cast<object>().ToArray()));
                Ui.On(run, () =>
                {
                    Ui.OnPage<TextBox>(frm, "Download", "textBox_DownloadDirectory").Text = tmp.Path;
                    CheckedListBox clbOS = Ui.OnPage<CheckedListBox>(frm, "OS", "checkedListBox_OSFilter");
                    clbOS.SetItemChecked(clbOS.Items.IndexOf("Windows 7 (64-bit)"), true);
                    return 0;
                });
                Ui.Press(run, frm, "OK");

                // The handler saves the defaults last, after the window has taken the options over
                Ui.WaitUntil(() => arRestore.IsCompleted, "the default configuration was not saved");
                string strDefault = File.ReadAllText(Path.Combine(run.DataDirectory, "Default.sdm"));
                // Only the OS chosen in the restored options remains; the run's earlier filter is
                // gone.
                Assert.Contains("<OSFilter>Windows 7 (64-bit),</OSFilter>", strDefault);
                Assert.Contains("<DownloadDirectory>" + tmp.Path + "</DownloadDirectory>", strDefault);
            }
        }
    }

    // History, help, catalog information and exit
    [Collection("Server")]
    public class HistoryAndHelpJobsTests
    {
        [Fact]
        public void HistoryListsTheDownloadsAndShowsAllAndExportsThem()
        {
            using (TempFolder tmp = new TempFolder())
            using (ProgramRun run = new ProgramRun(strData =>
            {
                // 51 downloads made before, one more than the window lists at first
                HistoryClass history = new HistoryClass(strData, new IXVEVO.Libraries.TextLog.LogClass());
                // Receives each record's id; the test does not use it.
                int iId;
                for (int i = 0; i < 51; i++)
                {
                    // Ids run from 90000 to 90050, one for each of the 51 records.
                    history.AddDownloadTableRecord((90000 + i).ToString(), "Sample Driver " + i, "1.0." + i, "Routine", "Driver - Audio", 1024, "English",
                        "WT64", "Sample A100 Notebook PC", new DateTime(2024, 1, 1), "ftp://localhost/pub/quaratix/sp90000.exe", "/tmp", "Downloaded", out iId);
                }
                // The history file is written into the data folder before the program starts.
                history.SaveHistoryFileIfNecessary();
            }))
            {
                Ui.Click(run, Ui.ToolbarButton(run, "toolStrip_Main", "toolStripButton_History"));
                formHistory frm = (formHistory)Ui.WaitFor(run, f => f is formHistory);
                ListView lvHistory = Ui.On(run, () => Ui.Find<ListView>(frm, "listView_History"));
                // The window fills the list after it opens, so the test polls for the count of 50.
                Ui.WaitUntil(() => Ui.On(run, () => lvHistory.Items.Count) == 50, "the window does not list the last 50 downloads");

                Ui.On(run, () => { Ui.Find<ToolStrip>(frm, "toolStrip_History").Items["toolStripButton_DisplayAll"].PerformClick(); return 0; });
                // Display All lists the 51st record too.
                Assert.Equal(51, Ui.On(run, () => lvHistory.Items.Count));

                // Save As is posted on the history form's thread, because it opens a file dialog
                // that waits.
                frm.BeginInvoke((Action)(() => Ui.Find<ToolStrip>(frm, "toolStrip_History").Items["toolStripButton_SaveAs"].PerformClick()));
                Ui.ChooseFile(run, tmp.Combine("history.txt"));
                // 52 lines: one header line and 51 records.
                Ui.WaitUntil(() => File.Exists(tmp.Combine("history.txt")) && File.ReadAllLines(tmp.Combine("history.txt")).Length == 52, "the history was not exported");
                Assert.StartsWith("Date\tStatus\tName", File.ReadAllLines(tmp.Combine("history.txt"))[0]);
            }
        }

        [Fact]
        public void ContactSendsTheMessageWithTheZippedLog()
        {
            // New message files appear in the outbox folder; the files there before this run are
            // left out.
            string strOutbox = Path.Combine(Path.GetTempPath(), "mapi_outbox");
            string[] astrBefore = Directory.Exists(strOutbox) ? Directory.GetFiles(strOutbox) : new string[0];
            using (ProgramRun run = new ProgramRun())
            {
                Ui.Click(run, Ui.MenuItem(run, "toolStripMenuItem_Help", "toolStripMenuItem_ContactHP"));
                // Answering Yes adds the zipped log as an attachment.
                Assert.Equal(MessageBoxStrings.constPrompt_Attachment, Ui.CloseMessage(run, "Yes"));
                Assert.Equal(MessageBoxStrings.constMessage_ThankYouForFeedback, Ui.CloseMessage(run, "OK"));

                // Single asserts that this run added exactly one message.
                string strMessage = File.ReadAllText(Directory.GetFiles(strOutbox).Except(astrBefore).Single());
                Assert.Contains("To: support@localhost", strMessage);
                // Substring(12) skips "Attachment: ", and Trim removes the '\r' left by splitting
                // on '\n'.
                string strAttachment = strMessage.Split('\n').Single(strLine => strLine.StartsWith("Attachment: ")).Substring(12).Trim();
                using (TempFolder tmp = new TempFolder())
                {
                    // The attachment must be a zip that holds the log.
                    ZipFile.ExtractToDirectory(strAttachment, tmp.Path);
                    Assert.Contains("SDM.log", Directory.GetFiles(tmp.Path, "*", SearchOption.AllDirectories).Select(Path.GetFileName));
                }
            }
        }

        // The About box draws the program's version under its picture
        [Fact]
        public void AboutShowsTheProgramVersion()
        {
            using (ProgramRun run = new ProgramRun())
            {
                Ui.Click(run, Ui.MenuItem(run, "toolStripMenuItem_Help", "toolStripMenuItem_About"));
                formAbout frm = (formAbout)Ui.WaitFor(run, f => f is formAbout);

                // The bitmap is read before OK, while the form still exists; the box checked is 60
                // by 16 pixels, 960 in all.
                int iDark = Ui.On(run, () =>
                {
                    // The private bitmap that the About box draws on.
                    System.Drawing.Bitmap bitmap = (System.Drawing.Bitmap)typeof(formAbout).GetField("m_Bitmap", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(frm);
                    int iCount = 0;
                    for (int x = 200; x < 260; x++)
                        for (int y = 357; y < 373; y++)
                            iCount += bitmap.GetPixel(x, y).GetBrightness() < 0.5 ? 1 : 0;
                    return iCount;
                });
                Ui.Press(run, frm, "OK");
                // The assert comes after the close, so a failed count does not leave the box open.
                Ui.WaitUntil(() => frm.IsDisposed || !frm.Visible, "the About box did not close");
                Assert.True(iDark > 50, "no version drawn");

                // The user guide that Help opens lies beside the program
                Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(new Uri(typeof(formMain).Assembly.CodeBase).LocalPath),
                    Path.GetFileName(FormTests.Field<string>(run.Form, "m_strGuideFilename")))));
            }
        }

        [Fact]
        public void CatalogInformationTellsTheVersions()
        {
            using (ProgramRun run = new ProgramRun())
            {
                Ui.Click(run, Ui.MenuItem(run, "toolStripMenuItem_File", "toolStripMenuItem_CatalogInformation"));

                string strText = Ui.CloseMessage(run, "OK");
                // The expected values are the versions of the served catalog.
                Assert.Contains("Catalog Version: 2.1.0.3", strText);
                Assert.Contains("Catalog Schema Version: 1.0.0.11", strText);
                Assert.Contains("Tool Version: 4.0.0.0", strText);
            }
        }

        // Exit keeps the changed configuration, the settings and an archive of the log
        [Fact]
        public void ExitSavesTheConfigurationTheSettingsAndTheLog()
        {
            using (ProgramRun run = new ProgramRun())
            {
                // Checking a model changes the configuration, which Exit then saves.
                Ui.On(run, () => Ui.Model(run, "Sample A100 Notebook PC").Checked = true);

                Ui.Click(run, Ui.MenuItem(run, "toolStripMenuItem_File", "toolStripMenuItem_Exit"));

                Ui.WaitUntil(() => run.Form.IsDisposed, "the program did not close");
                // A model is saved by its tree path, line then family then model.
                Assert.Contains(@"<Path>Sample Notebooks\Sample Series A\Sample A100 Notebook PC", File.ReadAllText(Path.Combine(run.DataDirectory, "Default.sdm")));
                Assert.True(File.Exists(Path.Combine(run.DataDirectory, "Settings.xml")));
                // The log archive is written into the Logs folder of the data folder.
                Assert.NotEmpty(Directory.GetFiles(Path.Combine(run.DataDirectory, "Logs"), "SDM Log*.zip"));
            }
        }
    }

    // A folder of the stand-in download server that plays the user's own server (server option
    // 1): it starts with copies of the served update file (under the name given) and catalog,
    // which a test replaces
    sealed class OwnServer : IDisposable
    {
        /// <summary>
        /// The folder's path on disk; its name matches the last part of m_strUrl.
        /// </summary>
        public readonly string Folder;
        readonly string m_strUrl;
        readonly string m_strUpdateName;
        readonly ServerFixture m_server;

        public OwnServer(ServerFixture server, string strUpdateName = "ProductCatalogUpdate.xml")
        {
            m_server = server;
            m_strUpdateName = strUpdateName;
            // A fresh name for each instance keeps tests from ever sharing or deleting each
            // other's folders.
            string strName = "test_" + Guid.NewGuid().ToString("N");
            Folder = server.Served(strName);
            m_strUrl = "http://localhost/" + strName;
            Directory.CreateDirectory(Folder);
            // The update file is copied under the name given, so the program finds it under the
            // name that it asks for.
            File.Copy(server.Served("pub/ProductCatalogUpdate.xml"), UpdateFile);
            // Starting with a copy of the served catalog means the folder serves a full
            // installation before a test calls Publish.
            File.Copy(server.Served("pub/ProductCatalog.zip"), CatalogFile);
        }

        string UpdateFile { get { return Path.Combine(Folder, m_strUpdateName); } }

        // Server option 1 takes the catalog by this name, whatever its compression
        string CatalogFile { get { return Path.Combine(Folder, "ProductCatalog.zip"); } }

        // The default configuration's server
        public void Use(ConfigurationClass configuration)
        {
            // Used as the ProgramRun configure callback: option 1 and the folder's URL make the
            // program read its update file and catalog from this folder.
            configuration.ServerOption = 1;
            configuration.DownloadURL = m_strUrl;
        }

        /// <summary>
        /// Sets attributes on the update file's root element from name and value pairs: the count
        /// must be even, and SetAttribute adds or replaces each one. Each call loads and saves the
        /// file, so successive calls add up.
        /// </summary>
        public void SetUpdate(params string[] astrNamesAndValues)
        {
            XmlDocument xd = new XmlDocument();
            xd.Load(UpdateFile);
            for (int i = 0; i < astrNamesAndValues.Length; i += 2)
            {
                xd.DocumentElement.SetAttribute(astrNamesAndValues[i], astrNamesAndValues[i + 1]);
            }
            xd.Save(UpdateFile);
        }

        // A catalog and the update file that announces it; a single-file catalog has the schema
        // before the split catalog
        public void Publish(byte[] abCatalog, string strCompression, string strMd5)
        {
            // The versions are read back from what was published, so the update file always
            // announces the catalog's own version and schema.
            File.WriteAllBytes(CatalogFile, abCatalog);
            // For Zip the versions come from ModelCatalog.xml inside the zip, for GZip from the
            // unpacked text, and otherwise from the bytes themselves.
            string strCatalog = Encoding.UTF8.GetString(strCompression == "Zip" ? ModelCatalog(File.ReadAllBytes(CatalogFile)) :
                strCompression == "GZip" ? Ui.Gunzip(abCatalog) : abCatalog);
            // The MD5 is written as given, an empty string included.
            SetUpdate("CatalogVersion", Attribute(strCatalog, "CatalogVersion"), "SchemaVersion", Attribute(strCatalog, "SchemaVersion"),
                "CatalogCompression", strCompression, "CatalogMd5", strMd5);
        }

        // The served catalog as one file, as catalogs were before the split catalog: the models
        // hold their details and the schema is older; the newer one has another version and its
        // desktop line renamed
        public byte[] CatalogXml(bool bNewer)
        {
            // The per-model files of the served zip are merged into the main file to build one
            // document.
            using (TempFolder tmp = new TempFolder())
            {
                ZipFile.ExtractToDirectory(m_server.Served("pub/ProductCatalog.zip"), tmp.Path);
                XmlDocument xd = new XmlDocument();
                xd.Load(Path.Combine(tmp.Path, "ProductCatalog", "ModelCatalog.xml"));
                xd.DocumentElement.SetAttribute("SchemaVersion", "1.0.0.6");
                // Each model's details come from the file named by its Id attribute.
                foreach (XmlElement xeModel in xd.GetElementsByTagName("ProductModel"))
                {
                    XmlDocument xdModel = new XmlDocument();
                    xdModel.Load(Path.Combine(tmp.Path, "ProductCatalog", xeModel.GetAttribute("Id") + ".xml"));
                    foreach (XmlNode xn in xdModel.DocumentElement.ChildNodes)
                    {
                        // ImportNode is needed because the nodes belong to another document; true
                        // copies them with all their children.
                        xeModel.AppendChild(xd.ImportNode(xn, true));
                    }
                }
                return Encoding.UTF8.GetBytes(bNewer ? Newer(xd.OuterXml) : xd.OuterXml);
            }
        }

        // The served catalog zip with the newer main file
        public byte[] NewerCatalogZip()
        {
            // The zip is unpacked into a subfolder, so that the new zip, written beside that
            // subfolder, does not pack itself.
            using (TempFolder tmp = new TempFolder())
            {
                string strFolder = Path.Combine(tmp.Path, "catalog");
                ZipFile.ExtractToDirectory(m_server.Served("pub/ProductCatalog.zip"), strFolder);
                string strMain = Path.Combine(strFolder, "ProductCatalog", "ModelCatalog.xml");
                // Only the main file changes; the model files stay as served.
                File.WriteAllText(strMain, Newer(File.ReadAllText(strMain)));
                ZipFile.CreateFromDirectory(strFolder, tmp.Combine("ProductCatalog.zip"));
                return File.ReadAllBytes(tmp.Combine("ProductCatalog.zip"));
            }
        }

        static string Newer(string strXml)
        {
            return strXml.Replace("CatalogVersion=\"2.1.0.3\"", "CatalogVersion=\"2.1.0.4\"").Replace("Sample Desktops", "Sample Workstations");
        }

        static byte[] ModelCatalog(byte[] abZip)
        {
            // The catalog is written to a file first, since ZipFile extracts from a path.
            using (TempFolder tmp = new TempFolder())
            {
                File.WriteAllBytes(tmp.Combine("catalog.zip"), abZip);
                ZipFile.ExtractToDirectory(tmp.Combine("catalog.zip"), tmp.Path);
                return File.ReadAllBytes(Path.Combine(tmp.Path, "ProductCatalog", "ModelCatalog.xml"));
            }
        }

        static string Attribute(string strXml, string strName)
        {
            XmlDocument xd = new XmlDocument();
            // A byte order mark decoded by GetString stays as a U+FEFF character at the start of
            // the text, so it is removed before LoadXml parses the string.
            xd.LoadXml(strXml.TrimStart('\uFEFF'));
            return xd.DocumentElement.GetAttribute(strName);
        }

        public void Dispose()
        {
            // Removes the folder and everything the test published into it.
            Directory.Delete(Folder, true);
        }
    }

    // What a user does on the program's windows: menus and buttons, message boxes and file
    // dialogs, on the window's own thread
    static class Ui
    {
        /// <summary>
        /// Used by On for one invoke and by WaitUntil for one whole poll.
        /// </summary>
        const int constTimeoutSeconds = 60;

        // Runs on the window's thread; a hang fails the test instead of blocking it
        public static T On<T>(ProgramRun run, Func<T> function)
        {
            // Ui.On runs the function on the window's thread and returns its result cast to T.
            IAsyncResult ar = run.Form.BeginInvoke(function);
            Assert.True(ar.AsyncWaitHandle.WaitOne(constTimeoutSeconds * 1000), "the program does not answer");
            return (T)run.Form.EndInvoke(ar);
        }

        public static void WaitUntil(Func<bool> condition, string strFailure)
        {
            // Polls every 100 ms until the condition holds. A condition already true returns
            // without sleeping, and the failure message names what did not happen in time.
            DateTime dtTimeout = DateTime.Now.AddSeconds(constTimeoutSeconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < dtTimeout, strFailure);
                Thread.Sleep(100);
            }
        }

        public static ToolStripItem MenuItem(ProgramRun run, string strMenu, string strItem)
        {
            // Reaches only items one level below a top menu of the main menu strip.
            return ((ToolStripMenuItem)run.Form.MainMenuStrip.Items[strMenu]).DropDownItems[strItem];
        }

        public static ToolStripItem ToolbarButton(ProgramRun run, string strToolbar, string strButton)
        {
            // Searches every level of the window for the first control of that name and takes the
            // button from its items; a missing name throws.
            return ((ToolStrip)run.Form.Controls.Find(strToolbar, true)[0]).Items[strButton];
        }

        // Clicks without waiting, as the click may open a window that waits for the user; the
        // result tells when the click's handler has returned
        public static IAsyncResult Click(ProgramRun run, ToolStripItem item)
        {
            // Click posts the click and returns without waiting; the result completes when the
            // handler returns.
            return run.Form.BeginInvoke((Action)item.PerformClick);
        }

        // The first window other than the main one that matches, once it is shown
        public static Form WaitFor(ProgramRun run, Func<Form, bool> match)
        {
            Form frmFound = null;
            // The disposed check comes first, so no invoke is posted to a closed window, and the
            // window found is kept through the lambda's assignment.
            WaitUntil(() => run.Form.IsDisposed || (frmFound = On(run, () =>
                Application.OpenForms.Cast<Form>().FirstOrDefault(frm => frm != run.Form && frm.Visible && match(frm)))) != null,
                "the window did not open");
            // A window that closed the program ends the wait with a null result, which fails here.
            Assert.NotNull(frmFound);
            WaitUntil(() => ProgramRun.Ready(frmFound), "the window's Load does not return");
            return frmFound;
        }

        // The text of the next message box, which is closed with the button given
        public static string CloseMessage(ProgramRun run, string strButton)
        {
            // The message box is found by its type name, and its text is read from its private
            // field before it closes.
            Form frm = WaitFor(run, f => f.GetType().Name == "MessageBoxForm");
            string strText = On(run, () => (string)frm.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(frm));
            Press(run, frm, strButton);
            // Waiting for the box to close keeps the next CloseMessage from finding the same box
            // again.
            WaitUntil(() => frm.IsDisposed || !frm.Visible, "the message did not close");
            return strText;
        }

        public static void Press(ProgramRun run, Form frm, string strButton)
        {
            // The click goes to the thread that shows the form: the program shows some messages
            // on threads of their own
            Button button = On(run, () => Controls(frm).OfType<Button>().First(b => b.Text.Replace("&", "") == strButton));
            frm.BeginInvoke((Action)button.PerformClick);
        }

        // Types the path into the file dialog that opens and accepts it
        public static void ChooseFile(ProgramRun run, string strPath)
        {
            // The file dialog is found by its type name, and the path goes into its editable combo
            // box of the plain ComboBox type.
            Form frm = WaitFor(run, f => f.GetType().Name == "DialogForm");
            Button button = On(run, () =>
            {
                Controls(frm).OfType<ComboBox>().First(cb => cb.GetType() == typeof(ComboBox) && cb.DropDownStyle == ComboBoxStyle.DropDown).Text = strPath;
                // Open or Save, whichever the dialog shows.
                return Controls(frm).OfType<Button>().First(b => b.Text.Replace("&", "") == "Open" || b.Text.Replace("&", "") == "Save");
            });
            // The click is posted without waiting, because accepting the file lets the handler
            // that opened the dialog carry on.
            run.Form.BeginInvoke((Action)button.PerformClick);
        }

        public static IEnumerable<Control> Controls(Control control)
        {
            // Walks every control below the one given, depth first, yielding each parent before
            // its children, lazily.
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandchild in Controls(child))
                {
                    yield return grandchild;
                }
            }
        }

        public static T Find<T>(Control control, string strName) where T : Control
        {
            // The first control of that name at any depth; a missing name throws.
            return (T)control.Controls.Find(strName, true)[0];
        }

        // A control of the options, on the page the user chooses in their tree
        public static T OnPage<T>(formConfiguration frm, string strPage, string strName) where T : Control
        {
            // Selecting the node shows the page first; callers run this on the window's thread.
            frm.SelectedSettingNode = strPage;
            return Find<T>(frm, strName);
        }

        // The model node of the catalog tree
        public static TreeNode Model(ProgramRun run, string strModel)
        {
            // The tree has three levels, line then family then model, and only the model level is
            // searched; an unknown model throws.
            return run.Tree.Nodes.Cast<TreeNode>().SelectMany(tnLine => tnLine.Nodes.Cast<TreeNode>())
                .SelectMany(tnFamily => tnFamily.Nodes.Cast<TreeNode>()).First(tn => tn.Text == strModel);
        }

        public static string[] CheckedModels(ProgramRun run)
        {
            // Counts partly checked nodes as well as checked ones, since only Unchecked is left
            // out.
            return On(run, () => run.Tree.Nodes.Cast<TreeNode>().SelectMany(tnLine => tnLine.Nodes.Cast<TreeNode>())
                .SelectMany(tnFamily => tnFamily.Nodes.Cast<TreeNode>())
                .Where(tn => run.Tree.GetChecked(tn) != IXVEVO.Libraries.TriStateTreeViewComponent.TriStateTreeView.CheckState.Unchecked)
                .Select(tn => tn.Text).ToArray());
        }

        // The download folder of the configuration in use, as the Explore menu shows it
        public static string DownloadDirectory(ProgramRun run)
        {
            // The folder is read from the tooltip of the Explore menu's download folder item.
            return ((ToolStripDropDownItem)ToolbarButton(run, "toolStrip_LocalQuaraTixs", "toolStripSplitButton_Explore")).DropDownItems["toolStripMenuItem_DownloadDirectory"].ToolTipText;
        }

        // A file dragged from the file manager onto the window; the drop's effect
        public static DragDropEffects Drop(ProgramRun run, string strEvent, string strFile)
        {
            // The data carries the path in the file-drop format with Copy and Move allowed, and
            // its Effect starts as None until the handler sets it.
            DragEventArgs dea = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { strFile }), 0, 0, 0, DragDropEffects.Copy | DragDropEffects.Move, DragDropEffects.None);
            // Calls the form's protected OnDragEnter or OnDragDrop, which raise the window's drag
            // events.
            typeof(Form).GetMethod(strEvent, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(run.Form, new object[] { dea });
            return dea.Effect;
        }

        public static string[] ProductLines(ProgramRun run)
        {
            // The text of every top-level node, that is, of every line.
            return On(run, () => run.Tree.Nodes.Cast<TreeNode>().Select(tn => tn.Text).ToArray());
        }

        public static byte[] Gzip(byte[] abData)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // The gzip stream is closed before ToArray so its last block and its footer reach
                // the memory stream.
                using (GZipStream gz = new GZipStream(ms, CompressionMode.Compress))
                {
                    gz.Write(abData, 0, abData.Length);
                }
                return ms.ToArray();
            }
        }

        public static byte[] Gunzip(byte[] abData)
        {
            using (GZipStream gz = new GZipStream(new MemoryStream(abData), CompressionMode.Decompress))
            using (MemoryStream ms = new MemoryStream())
            {
                gz.CopyTo(ms);
                return ms.ToArray();
            }
        }

        public static string Md5(byte[] abData)
        {
            using (MD5 md5 = MD5.Create())
            {
                // Lowercase hex, two digits a byte, 32 in all, which is the form Publish expects
                // for CatalogMd5.
                return string.Concat(md5.ComputeHash(abData).Select(b => b.ToString("x2")));
            }
        }
    }
}
