using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace SoftwareDownloadManager.Tests
{
    // The download jobs of the main window (download only, unpack, install, cancel) and the
    // command-line runs, against the stand-in download server
    [Collection("Server")]
    public class DownloadJobTests
    {
        readonly ServerFixture m_server;

        /// <summary>
        /// xUnit builds a new instance for every test, so this constructor runs before each one;
        /// the stubs' bin folder is the sibling "bin" of the server directory's parent.
        /// </summary>
        public DownloadJobTests(ServerFixture server)
        {
            m_server = server;
            // The extract tool and the install monitor are started by name, as the start command
            // finds them
            string strStubsBin = Path.Combine(Path.GetDirectoryName(m_server.ServerDirectory), "bin");
            string strPath = Environment.GetEnvironmentVariable("PATH");
            // The check keeps PATH from growing by one entry per test, because the process
            // environment outlives each instance; entries are split on ':' as on Unix.
            if (!strPath.Split(':').Contains(strStubsBin))
            {
                Environment.SetEnvironmentVariable("PATH", strStubsBin + ":" + strPath);
            }
        }

        [Fact]
        public void DownloadOnlyFetchesThePackagesWithTheirCvaAndNotesAndRecordsThem()
        {
            // PostingToTheWindow is disposed before the ProgramRun, so the context's control is
            // put back while the run's window still exists.
            using (ProgramRun run = new ProgramRun())
            using (new PostingToTheWindow(run))
            {
                string strDownloads = DownloadDirectory(run);
                // Apply, Check and the click all run in one Invoke on the window thread; the
                // lambda returns 0 only because Call needs a result type.
                run.Call(() => { Apply(run); Check(run, "90000", "90001"); Item(run, "toolStripButton_Download").PerformClick(); return 0; });
                // The click returns before the downloads finish, so the report CSV is awaited as
                // the sign that the run has ended.
                WaitFor(() => File.Exists(Path.Combine(strDownloads, "QuaratixReport.csv")), "the run's report");

                // Each package comes with its .exe, its .cva and its .html notes, so the two
                // packages give six files.
                foreach (string strFile in new[] { "sp90000.exe", "sp90000.cva", "sp90000.html", "sp90001.exe", "sp90001.cva", "sp90001.html" })
                {
                    Assert.True(File.Exists(Path.Combine(strDownloads, strFile)), strFile);
                }
                string strReport = File.ReadAllText(Path.Combine(strDownloads, "QuaratixReport.csv"));
                Assert.Contains("90000", strReport);
                Assert.Contains("90001", strReport);
                // The ids are sorted because the row order is not part of the check; the array
                // must hold exactly these two.
                Assert.Equal(new[] { "90000", "90001" }, run.Call(() => Ids(run, run.Form.listView_LocalQuaraTixs).OrderBy(s => s).ToArray()));
                Assert.True(run.Call(() => run.Form.listView_LocalQuaraTixs.Enabled));

                // The history file is written when the program ends
                run.Call(() => { run.Form.Close(); return 0; });
                // Reading straight after the Close call relies on Invoke waiting until the close
                // handling, where the history is written, has returned.
                string strHistory = File.ReadAllText(Path.Combine(run.DataDirectory, "History.xml"));
                Assert.Contains("sp90000.exe", strHistory);
                Assert.Contains("sp90001.exe", strHistory);
            }
        }

        [Fact]
        public void CopyToFolderAndInstallManuallyTakeTheSelectedDownloadedQuaraTix()
        {
            using (ProgramRun run = new ProgramRun())
            using (new PostingToTheWindow(run))
            using (TempFolder tmp = new TempFolder())
            {
                // TempFolder is disposed first, then the posting context, then the run.
                string strDownloads = DownloadDirectory(run);
                run.Call(() => { Apply(run); Check(run, "90000", "90001"); Item(run, "toolStripButton_Download").PerformClick(); return 0; });
                WaitFor(() => File.Exists(Path.Combine(strDownloads, "QuaratixReport.csv")), "the run's report");

                // The user selects 90001 in the downloaded list, copies it and picks the folder
                run.Form.BeginInvoke((Action)(() =>
                {
                    foreach (ListViewItem lvi in run.Form.listView_LocalQuaraTixs.Items)
                    {
                        // Every row is set, so exactly 90001 stays selected, whatever was selected
                        // before.
                        lvi.Selected = Id(run, run.Form.listView_LocalQuaraTixs, lvi) == "90001";
                    }
                    ((FolderBrowserDialog)typeof(formMain).GetField("folderBrowserDialog_CopyQuaraTix", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(run.Form)).SelectedPath = tmp.Path;
                    // The dialog field is private, so its SelectedPath is set by reflection before
                    // the click opens it; the click comes last because the modal dialog then holds
                    // the window thread.
                    run.Form.listView_LocalQuaraTixs.ContextMenuStrip.Items["toolStripMenuItem_CopyQuaraTixToDirectory"].PerformClick();
                }));
                // The test treats the folder dialog as a visible form other than the main window.
                WaitFor(() => OtherForm(run) != null, "the folder dialog");
                Form frmFolder = OtherForm(run);
                // The OK button is found by its text anywhere in the dialog's control tree and is
                // clicked on the dialog's own thread.
                frmFolder.BeginInvoke((Action)(() => AllControls(frmFolder).OfType<Button>().First(b => b.Text == "OK").PerformClick()));

                // Three files in the folder mean the copy is done; the next line checks that they
                // are 90001's and none of 90000's.
                WaitFor(() => Directory.GetFiles(tmp.Path).Length == 3, "the copies");
                Assert.Equal(new[] { "sp90001.cva", "sp90001.exe", "sp90001.html" }, Directory.GetFiles(tmp.Path).Select(Path.GetFileName).OrderBy(s => s).ToArray());

                // Install manually starts the selected downloaded package (the stand-in installer)
                string strInstallLog = Path.Combine(Path.GetTempPath(), "QuaraTixInstall.log");
                // The old log is deleted so that only a record from this click can end the wait;
                // File.Delete does not throw when the file is absent.
                File.Delete(strInstallLog);
                // The installer writes "<path> <args>: <outcome>"; the text awaited below is that
                // format with an empty argument list, giving "sp90001.exe : unpacked to".
                run.Call(() => { run.Form.listView_LocalQuaraTixs.ContextMenuStrip.Items["toolStripMenuItem_InstallManually"].PerformClick(); return 0; });
                // The installer creates its record before it writes it
                WaitFor(() => File.Exists(strInstallLog) && File.ReadAllText(strInstallLog).Contains("sp90001.exe : unpacked to"), "the installer's record");
            }
        }

        /// <summary>
        /// Yields every descendant depth first, each child before its own children.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Control> AllControls(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandchild in AllControls(child))
                {
                    yield return grandchild;
                }
            }
        }

        [Fact]
        public void CancelStopsTheDownloadAndPutsTheQuaraTixsBack()
        {
            using (ProgramRun run = new ProgramRun())
            using (new PostingToTheWindow(run))
            {
                string strDownloads = DownloadDirectory(run);
                // Download and Cancel are clicked within the same Invoke, so the cancel comes
                // before the window thread returns to its message loop.
                run.Call(() =>
                {
                    Apply(run);
                    Check(run, "90000", "90001");
                    Item(run, "toolStripButton_Download").PerformClick();
                    Item(run, "toolStripButton_CancelDownload").PerformClick();
                    return 0;
                });
                // The Download button turns enabled again when the cancelled run ends; its state
                // is read on the window thread.
                WaitFor(() => run.Call(() => Item(run, "toolStripButton_Download").Enabled), "the Download button");

                // After the cancel the downloaded list is empty, while both QuaraTix stay checked
                // in the remote list, ready to be sent again.
                Assert.Empty(run.Call(() => Ids(run, run.Form.listView_LocalQuaraTixs)));
                Assert.Equal(new[] { "90000", "90001" }, run.Call(() => run.Form.listView_RemoteQuaraTixs.CheckedItems.Cast<ListViewItem>()
                    .Select(lvi => Id(run, run.Form.listView_RemoteQuaraTixs, lvi)).OrderBy(s => s).ToArray()));
                // Neither the finished file nor the sp90000.tmp in the temp folder may remain
                // after the cancel.
                Assert.False(File.Exists(Path.Combine(strDownloads, "sp90000.exe")));
                Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), "sp90000.tmp")));
                Assert.False(run.Call(() => Item(run, "toolStripButton_CancelDownload").Enabled));

                // Over HTTP (Ctrl+Shift+G) BITS takes the download; BITS itself cancels the job: the
                // QuaraTix fails, and the run ends and offers to retry it
                ModesAndDriverPackTests.PostKey(run, Keys.G | Keys.Shift | Keys.Control);
                // The message confirms that the mode is on, and it is closed before the next
                // download starts.
                Assert.Equal("ReplaceFtpWithHttp: [On]", ModesAndDriverPackTests.CloseMessage(run));
                // Only 90001 is checked this time.
                run.Call(() => { Check(run, "90001"); Item(run, "toolStripButton_Download").PerformClick(); return 0; });
                // Each poll looks on the window thread for a BitsClass whose m_downloadJob2 is
                // set, and cancels that job; the wait ends on the first poll that finds one.
                WaitFor(() => run.Call(() =>
                {
                    BitsClass bits = FormTests.Field<System.Collections.Generic.List<BitsClass>>(run.Form, "m_BITSInstances")
                        .FirstOrDefault(bc => FormTests.Field<object>(bc, "m_downloadJob2") != null);
                    bits?.CancelJob();
                    return bits != null;
                }), "the BITS job");
                // The test answers the retry question with No, after which the run writes its
                // report without the package.
                Assert.Contains("try again", Ui.CloseMessage(run, "No"));
                WaitFor(() => File.Exists(Path.Combine(strDownloads, "QuaratixReport.csv")), "the run's report");
                Assert.False(File.Exists(Path.Combine(strDownloads, "sp90001.exe")));
            }
        }

        [Fact]
        public void DownloadAndUnpackRunsTheExtractToolOnEachPackage()
        {
            using (ProgramRun run = new ProgramRun())
            using (new PostingToTheWindow(run))
            {
                string strDownloads = DownloadDirectory(run);
                // SelectedIndex 1 selects the unpack action; the click is left to AcceptEula
                // because it brings up the modal licence form.
                run.Call(() => { Apply(run); Check(run, "90000", "90002"); ((ToolStripComboBox)Item(run, "toolStripComboBox_DownloadAction")).SelectedIndex = 1; return 0; });
                AcceptEula(run);

                foreach (string strId in new[] { "90000", "90002" })
                {
                    // The extract tool is expected to unpack each package into an sp<id> folder in
                    // the download folder, holding src/WT64/driver.inf.
                    string strInf = Path.Combine(strDownloads, "sp" + strId, "src", "WT64", "driver.inf");
                    WaitFor(() => File.Exists(strInf), "the unpacked " + strId);
                }
            }
        }

        [Fact]
        public void DownloadAndInstallHandsTheStagedQuaraTixsToTheInstallMonitor()
        {
            // This PC is the A100 of the sample catalog, with the OS and language the catalog knows
            using (ProgramRun run = new ProgramRun(strData => File.WriteAllText(Path.Combine(strData, "Override.ini"),
                "[System]\nSystemId=90A1\nSystemModelName=Sample A100 Notebook PC\nMSOSName=Microsoft Windows 10 Pro Edition, 64-bit\nLCID=0409\n")))
            using (new PostingToTheWindow(run))
            {
                // The monitor's install log is read from SSMData under the data folder.
                string strSSMData = Path.Combine(run.DataDirectory, "SSMData");
                run.Call(() =>
                {
                    Item(run, "toolStripButton_PersonalMode").PerformClick();
                    Check(run, "90000", "90001");
                    ((ToolStripComboBox)Item(run, "toolStripComboBox_DownloadAction")).SelectedIndex = 2;
                    return 0;
                });
                // Both packages must be listed and must be the only checked rows before the
                // download starts.
                Assert.Equal(new[] { "90000", "90001" }, run.Call(() => Ids(run, run.Form.listView_RemoteQuaraTixs).Where(s => s == "90000" || s == "90001").OrderBy(s => s).ToArray()));
                Assert.Equal(2, run.Call(() => run.Form.listView_RemoteQuaraTixs.CheckedItems.Count));
                AcceptEula(run);

                // The monitor's results are then shown in the install status form
                WaitFor(() => OtherForm(run) is FormStatus, "the install status");
                // One line per package, each marked Updated; the lines are sorted because their
                // order is not checked.
                Assert.Equal(new[] { "90000 Updated", "90001 Updated" },
                    File.ReadAllLines(Path.Combine(strSSMData, "SSM_Phase2_Install.log")).OrderBy(s => s).ToArray());
                // The staging folder holds each package's .exe and .cva, but not the .html notes.
                Assert.Equal(new[] { "sp90000.cva", "sp90000.exe", "sp90001.cva", "sp90001.exe" },
                    Directory.GetFiles(Path.Combine(run.DataDirectory, "SSMInstall")).Select(Path.GetFileName).OrderBy(s => s).ToArray());
                // The status form and any other windows are closed before the next download in the
                // same window.
                CloseOtherForms(run);

                // In product mode they come to the configured download folder and are staged from there
                run.Form.BeginInvoke((Action)(() =>
                {
                    // The mode switch, Apply, Check and click run in a BeginInvoke, because the
                    // click leads to forms that would block an Invoke.
                    Item(run, "toolStripButton_EnterpriseMode").PerformClick();
                    Apply(run);
                    Check(run, "90002");
                    ((ToolStripComboBox)Item(run, "toolStripComboBox_DownloadAction")).SelectedIndex = 2;
                    Item(run, "toolStripButton_Download").PerformClick();
                }));
                WaitFor(() => OtherForm(run) is FormStatus, "the install status in product mode");
                // In product mode the package also lands in the configured download folder, not
                // only in the staging folder.
                Assert.True(File.Exists(Path.Combine(DownloadDirectory(run), "sp90002.exe")));
                // Contains is enough here, whatever lines the log still holds from the first
                // install.
                Assert.Contains("90002 Updated", File.ReadAllLines(Path.Combine(strSSMData, "SSM_Phase2_Install.log")));
                CloseOtherForms(run);
            }
        }

        [Fact]
        public void ListFileRunGoesThroughBitsReportsTheMissingQuaraTixAndEndsByItself()
        {
            using (ProgramRun run = new ProgramRun())
            using (TempFolder tmp = new TempFolder())
            {
                string strDownloads = DownloadDirectory(run);
                // The window is closed first, so the separate process works alone on the same data
                // folder; the settings it left are kept for comparison.
                string strSettings = EndAndReadSettings(run);

                // 90006 is missing on the server; http goes through BITS
                string strList = tmp.File("list.txt", "90000\n90006\n");
                // The exit code must be 0 even though one QuaraTix is missing; /RunHidden lets the
                // run end with no window.
                Assert.Equal(0, RunProgram(run, "/QuaraTixList:" + strList, "/ForceHttp", "/RunHidden"));

                Assert.True(File.Exists(Path.Combine(strDownloads, "sp90000.exe")));
                Assert.True(File.Exists(Path.Combine(strDownloads, "sp90000.cva")));
                Assert.False(File.Exists(Path.Combine(strDownloads, "sp90006.exe")));
                string strLog = ReadLog(run);
                Assert.Contains("[BitsClass.DownloadWithBITS()] - http://localhost/pub/quaratix/sp90000.exe", strLog);
                // The log must show a download timeout, and then 90006 put on the bad list.
                Assert.Contains("Download Timeout", strLog);
                Assert.Contains("QuaraTix [90006] added to bad QuaraTix list", strLog);
                // The command-line run must leave Settings.xml exactly as the closed window left
                // it.
                Assert.Equal(strSettings, File.ReadAllText(Path.Combine(run.DataDirectory, "Settings.xml")));
            }
        }

        [Fact]
        public void ForceHttpsRunWithBitsOffDownloadsThroughTheWebClientsOverTls()
        {
            using (ProgramRun run = new ProgramRun())
            using (TempFolder tmp = new TempFolder())
            {
                string strDownloads = DownloadDirectory(run);
                // The returned settings are not needed; the close only frees the data folder for
                // the process.
                EndAndReadSettings(run);

                Assert.Equal(0, RunProgram(run, "/QuaraTixList:" + tmp.File("list.txt", "90001\n"), "/ForceHttps", "/DisableBITS", "/RunHidden"));

                Assert.True(File.Exists(Path.Combine(strDownloads, "sp90001.exe")));
                string strLog = ReadLog(run);
                // The https URL in the log shows TLS was used, and the missing BITS entry shows
                // the web client path was taken.
                Assert.Contains("https://localhost/pub/quaratix/sp90001.exe", strLog);
                Assert.DoesNotContain("BitsClass.DownloadWithBITS()", strLog);
            }
        }

        [Fact]
        public void FolderServerRunsCopyTheSelectionRecordItAndEndByThemselves()
        {
            using (TempFolder tmpData = new TempFolder())
            using (OwnServer own = new OwnServer(m_server))
            {
                // tmpData and own stay in use across both runs below.
                using (ProgramRun run = new ProgramRun())
                using (new PostingToTheWindow(run))
                {
                    // The user chooses the folder server in the options: the stand-in server's package
                    // folder, which holds the update file and the catalog too
                    IAsyncResult arOptions = Ui.Click(run, Ui.ToolbarButton(run, "toolStrip_Main", "toolStripButton_ConfigurationOptions"));
                    formConfiguration frm = (formConfiguration)Ui.WaitFor(run, f => f is formConfiguration);
                    Ui.On(run, () => Ui.OnPage<RadioButton>(frm, "Server", "radioButton_FileShare").Checked = true);
                    Ui.On(run, () => Ui.Find<TextBox>(frm, "textBox_URL").Text = m_server.Served("pub/quaratix"));
                    Ui.Press(run, frm, "Check Server");
                    Assert.Equal("Successful", Ui.CloseMessage(run, "OK"));
                    Ui.Press(run, frm, "OK");
                    // The IAsyncResult of the toolbar click completes once the options dialog has
                    // closed.
                    WaitFor(() => arOptions.IsCompleted, "the options to be taken over");

                    // In the window: the copies end the run, which Exit then does not ask to cancel
                    string strDownloads = DownloadDirectory(run);
                    run.Call(() => { Apply(run); Check(run, "90001", "90002"); Item(run, "toolStripButton_Download").PerformClick(); return 0; });
                    WaitFor(() => File.Exists(Path.Combine(strDownloads, "QuaratixReport.csv")), "the run's report");
                    // A report on disk does not show that the run's state is cleared, so
                    // DownloadInProgress is polled too before Exit.
                    WaitFor(() => !run.Call(() => FormTests.Field<AppStateClass>(run.Form, "m_ascAppStateClass").DownloadInProgress), "the end of the run");
                    // Exit goes through BeginInvoke, and the test waits for IsDisposed instead of
                    // returning through an Invoke on a window that is closing.
                    run.Form.BeginInvoke((Action)(() => Item(run, "toolStripMenuItem_Exit").PerformClick()));
                    WaitFor(() => run.Form.IsDisposed, "the exit");
                    string strHistory = File.ReadAllText(Path.Combine(run.DataDirectory, "History.xml"));
                    Assert.Contains("sp90001.exe", strHistory);
                    Assert.Contains("sp90002.exe", strHistory);
                    // Captured after the exit, to check below that the automatic run leaves the
                    // settings unchanged.
                    string strSettings = File.ReadAllText(Path.Combine(run.DataDirectory, "Settings.xml"));

                    // The automatic run of the same configuration: the critical QuaraTix of the checked models only
                    foreach (string strFile in Directory.GetFiles(strDownloads))
                    {
                        // The folder is emptied so that only the automatic run's downloads are
                        // counted.
                        File.Delete(strFile);
                    }
                    Assert.Equal(0, RunProgram(run, "/AutoAll", "/SelectCritical", "/DownOnly"));
                    // Only 90002 is downloaded: with /SelectCritical, 90001 of the same models is
                    // left out.
                    Assert.Equal(new[] { "sp90002.exe" }, Directory.GetFiles(strDownloads, "sp*.exe").Select(Path.GetFileName).ToArray());
                    Assert.Equal(strSettings, File.ReadAllText(Path.Combine(run.DataDirectory, "Settings.xml")));
                    // The data folder is copied out before Dispose puts the user's own folder
                    // back, so the next run can start from it.
                    CheckForUpdateJobsTests.CopyFolder(run.DataDirectory, tmpData.Path);
                }

                // A later start from a folder server that holds a newer catalog copies, checks and shows it
                byte[] abNewer = own.NewerCatalogZip();
                // Publish gets the zip bytes, the type "Zip" and their MD5.
                own.Publish(abNewer, "Zip", Ui.Md5(abNewer));
                // The new run starts from the copied data folder, with a default configuration set
                // to ServerOption 2 on own.Folder.
                using (ProgramRun run = new ProgramRun(strData => CheckForUpdateJobsTests.CopyFolder(tmpData.Path, strData),
                    configuration => { configuration.ServerOption = 2; configuration.DownloadURL = own.Folder; }))
                {
                    // These product lines differ from the first catalog's, which shows the newer
                    // catalog was copied and loaded.
                    Assert.Equal(new[] { "Sample Notebooks", "Sample Workstations" }, Ui.ProductLines(run));
                }
            }
        }

        // The program has one message loop, and Mono's own WinForms context posts what the web
        // clients and workers report to the thread that first used it; here each window has a
        // thread of its own, so the context posts to the window of the test while it runs
        internal sealed class PostingToTheWindow : IDisposable
        {
            /// <summary>
            /// Mono keeps the control it posts through in this private static field of its context
            /// class, so it is reached by reflection.
            /// </summary>
            static readonly FieldInfo s_fiInvokeControl = typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static);
            /// <summary>
            /// The value held at construction is put back on Dispose.
            /// </summary>
            readonly object m_oPrevious = s_fiInvokeControl.GetValue(null);

            /// <summary>
            /// The run's window becomes the posting control, so posted callbacks run on the
            /// window's thread.
            /// </summary>
            public PostingToTheWindow(ProgramRun run) { s_fiInvokeControl.SetValue(null, run.Form); }

            public void Dispose() { s_fiInvokeControl.SetValue(null, m_oPrevious); }
        }

        // The download folder, as the Explore menu shows it
        static string DownloadDirectory(ProgramRun run)
        {
            // The menu item's tooltip holds the folder path; it is read on the window thread.
            return run.Call(() => Item(run, "toolStripMenuItem_DownloadDirectory").ToolTipText);
        }

        static ToolStripItem Item(ProgramRun run, string strName)
        {
            // First throws when no item has the name, so a wrong name fails the test at once.
            return AllItems(run.Form).First(tsi => tsi.Name == strName);
        }

        /// <summary>
        /// Visits every ToolStrip under the control and yields its items plus their direct
        /// drop-down items; submenus below that level are not walked.
        /// </summary>
        static System.Collections.Generic.IEnumerable<ToolStripItem> AllItems(Control control)
        {
            foreach (Control child in control.Controls)
            {
                ToolStrip toolStrip = child as ToolStrip;
                if (toolStrip != null)
                {
                    foreach (ToolStripItem tsi in toolStrip.Items)
                    {
                        yield return tsi;
                        ToolStripDropDownItem tsddi = tsi as ToolStripDropDownItem;
                        if (tsddi != null)
                        {
                            foreach (ToolStripItem tsiChild in tsddi.DropDownItems)
                            {
                                yield return tsiChild;
                            }
                        }
                    }
                }
                // The recursion also descends into the ToolStrips themselves and into panels,
                // reaching strips nested at any depth.
                foreach (ToolStripItem tsi in AllItems(child))
                {
                    yield return tsi;
                }
            }
        }

        // The user checks the A100 in the product tree and applies
        internal static void Apply(ProgramRun run)
        {
            // The path assumes the tree's shape: the first product line, its first child, then the
            // model named Sample A100 Notebook PC.
            run.Tree.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().First(tn => tn.Text == "Sample A100 Notebook PC").Checked = true;
            Item(run, "toolStripButton_Apply").PerformClick();
        }

        static string Id(ProgramRun run, ListView lv, ListViewItem lvi)
        {
            // The column is found by its header text on each call, so the lookup holds whatever
            // the column order is.
            int iColumn = lv.Columns.Cast<ColumnHeader>().First(ch => ch.Text == "QuaraTix #").Index;
            return lvi.SubItems[iColumn].Text;
        }

        static string[] Ids(ProgramRun run, ListView lv)
        {
            return lv.Items.Cast<ListViewItem>().Select(lvi => Id(run, lv, lvi)).ToArray();
        }

        internal static void Check(ProgramRun run, params string[] astrIds)
        {
            foreach (ListViewItem lvi in run.Form.listView_RemoteQuaraTixs.Items)
            {
                // Every row is set, so rows not named are unchecked; ids that match no row are
                // simply ignored.
                lvi.Checked = astrIds.Contains(Id(run, run.Form.listView_RemoteQuaraTixs, lvi));
            }
        }

        // Download asks for the licence terms before an unpack or install: the user accepts them
        static void AcceptEula(ProgramRun run)
        {
            // The click goes through BeginInvoke because the licence form is modal and would block
            // an Invoke until it is accepted.
            run.Form.BeginInvoke((Action)(() => Item(run, "toolStripButton_Download").PerformClick()));
            WaitFor(() => OtherForm(run) is FormEula, "the licence terms");
            Form frmEula = OtherForm(run);
            // The Accept click runs on the licence form's thread; Find with true also searches
            // nested controls.
            frmEula.Invoke((Action)(() => ((Button)frmEula.Controls.Find("button_Accept", true)[0]).PerformClick()));
        }

        static Form OtherForm(ProgramRun run)
        {
            // The topmost visible open form other than the main window, read on the window thread;
            // null when there is none.
            return run.Call(() => Application.OpenForms.Cast<Form>().LastOrDefault(frm => frm != run.Form && frm.Visible));
        }

        static void CloseOtherForms(ProgramRun run)
        {
            Form frm;
            // Closes the topmost other form, waits half a second and looks again; after 20 tries
            // the test fails and names the form.
            for (int i = 0; (frm = OtherForm(run)) != null; i++)
            {
                Assert.True(i < 20, "a window that does not close: " + frm.Text);
                frm.BeginInvoke((Action)frm.Close);
                Thread.Sleep(500);
            }
        }

        // The program ends, as the user closes it; its settings as it leaves them
        static string EndAndReadSettings(ProgramRun run)
        {
            // Close goes through Invoke, and then the settings file is read from the data folder.
            run.Call(() => { run.Form.Close(); return 0; });
            return File.ReadAllText(Path.Combine(run.DataDirectory, "Settings.xml"));
        }

        // The program started with the README's start command and the given switches, on the data
        // folder of run; the exit code, once the run has ended by itself
        int RunProgram(ProgramRun run, params string[] astrSwitches)
        {
            // The exe path goes two levels above the server directory and then into the Debug
            // net48 build output.
            string strExe = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(m_server.ServerDirectory)), "SoftwareDownloadManager", "bin", "Debug", "net48", "SoftwareDownloadManager.exe");
            // Each switch is quoted, so a list path containing spaces stays one argument.
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + strExe + "\" " + string.Join(" ", astrSwitches.Select(s => "\"" + s + "\"")));
            psi.UseShellExecute = false;
            // MONO_IOMAP=all has Mono map paths case-insensitively and accept backslashes.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(psi))
            {
                // Waits at most 90 s; a process still running is killed before the test fails, so
                // it does not keep the data folder.
                if (!process.WaitForExit(90000))
                {
                    process.Kill();
                    Assert.Fail("the run did not end by itself");
                }
                return process.ExitCode;
            }
        }

        internal static string ReadLog(ProgramRun run)
        {
            // FileShare.ReadWrite lets the log be read even while the program still holds it open
            // for writing.
            using (FileStream fs = new FileStream(Path.Combine(run.DataDirectory, "SDM.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader sr = new StreamReader(fs))
            {
                return sr.ReadToEnd();
            }
        }

        static void WaitFor(Func<bool> condition, string strWhat)
        {
            // The deadline is 60 s from the call; once it passes, the assert fails and names what
            // was awaited.
            DateTime dtTimeout = DateTime.Now.AddSeconds(60);
            while (!condition())
            {
                Assert.True(DateTime.Now < dtTimeout, "waited in vain for " + strWhat);
                Thread.Sleep(200);
            }
        }
    }
}
