using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IXVEVO.Libraries.TextLog;
using Xunit;

namespace SoftwareDownloadManager.Tests
{
    // The update mode, the modes, the driver pack build, the server verification and the hidden
    // shortcuts, as a user runs them in the program's window against the stand-in download server
    [Collection("Server")]
    public class ModesAndDriverPackTests
    {
        // This PC as the program's own override file describes it: the sample model 901 under
        // Windows 10, English, with the BIOS it runs
        internal static Action<string> ThisPC(string strBiosVersion, string strBiosDate)
        {
            return strDataDirectory => File.WriteAllText(Path.Combine(strDataDirectory, "Override.ini"),
                "[System]\nSystemId=90A1\nSystemModelName=Sample A100 Notebook PC\nMSOSName=Microsoft Windows 10 Pro Edition, 64-bit\n" +
                "LCID=0409\nBIOSVersionShort=" + strBiosVersion + "\nBIOSReleaseDate=" + strBiosDate + "\n");
        }

        static T Field<T>(ProgramRun run, string strName)
        {
            return FormTests.Field<T>(run.Form, strName);
        }

        internal static void Click(ProgramRun run, string strItem)
        {
            run.Call(() => { Field<ToolStripItem>(run, strItem).PerformClick(); return 0; });
        }

        static IAsyncResult s_arPosted;
        static ProgramRun s_runPosted;

        static bool Returned(ProgramRun run)
        {
            return s_runPosted != run || s_arPosted.IsCompleted;
        }

        // What opens a modal dialog runs later on the window's thread, so the test can answer it;
        // as a user's, each starts once the one before has returned, not inside its dialog's loop
        static void Post(ProgramRun run, Action action)
        {
            Ui.WaitUntil(() => Returned(run), "the window is still busy");
            s_runPosted = run;
            s_arPosted = run.Form.BeginInvoke(action);
        }

        static void PostClick(ProgramRun run, string strItem)
        {
            Post(run, () => Field<ToolStripItem>(run, strItem).PerformClick());
        }

        // A hidden shortcut, as the window receives its key-down message
        internal static void PostKey(ProgramRun run, Keys keys)
        {
            Post(run, () => typeof(formMain).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(run.Form, new object[] { Message.Create(run.Form.Handle, 0x0100, IntPtr.Zero, IntPtr.Zero), keys }));
        }

        // The first shown window besides the main one that matches, or null; once it needs an
        // Invoke, as ProgramRun.Ready tells
        static Form FindForm(ProgramRun run, Func<Form, bool> match)
        {
            while (true)
            {
                try { return Application.OpenForms.Cast<Form>().ToArray().FirstOrDefault(frm => frm != run.Form && frm.IsHandleCreated && frm.Visible && ProgramRun.Ready(frm) && match(frm)); }
                catch (InvalidOperationException) { }
            }
        }

        internal static Form WaitForForm(ProgramRun run, Func<Form, bool> match)
        {
            Form form = null;
            Ui.WaitUntil(() => (form = FindForm(run, match)) != null, "no such window opened");
            return form;
        }

        internal static T OnForm<T>(Form form, Func<T> function)
        {
            return (T)form.Invoke(function);
        }

        // Answers a dialog and waits until it is gone
        internal static void Answer(Form form, Action answer)
        {
            form.BeginInvoke(answer);
            Ui.WaitUntil(() =>
            {
                try { return form.IsDisposed || !form.IsHandleCreated || !OnForm(form, () => form.Visible); }
                catch (InvalidOperationException) { return true; }
            }, form.GetType().Name + " stays open");
        }

        // Closes the next message box and gives its text
        internal static string CloseMessage(ProgramRun run)
        {
            Form message = WaitForForm(run, frm => frm.GetType().Name == "MessageBoxForm");
            string strText = OnForm(message, () => FormTests.Field<string>(message, "msgbox_text"));
            Answer(message, message.Close);
            // Until what showed it has returned or shows its next message
            Ui.WaitUntil(() => Returned(run) || FindForm(run, frm => frm.GetType().Name == "MessageBoxForm") != null, "the shortcut does not return");
            return strText;
        }

        // QuaraTix id (last column) and status of each row of an update list
        static string[] Rows(ProgramRun run, string strList)
        {
            return run.Call(() => Field<ListView>(run, strList).Items.Cast<ListViewItem>()
                .Select(lvi => lvi.SubItems[lvi.SubItems.Count - 1].Text + " " + lvi.Text + (lvi.Checked ? " [x]" : "")).OrderBy(s => s).ToArray());
        }

        static void SelectRow(ProgramRun run, string strList, string strQuaraTixId)
        {
            run.Call(() =>
            {
                foreach (ListViewItem lvi in Field<ListView>(run, strList).Items)
                {
                    lvi.Selected = (lvi.SubItems[lvi.SubItems.Count - 1].Text == strQuaraTixId);
                }
                return 0;
            });
        }

        // SSM.exe, the stand-in of the install monitor, is found on PATH as the start command puts it
        static void PutStubsBinOnPath()
        {
            string strDirectory = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(strDirectory, "stubs", "bin", "SSM.exe")))
            {
                strDirectory = Path.GetDirectoryName(strDirectory.TrimEnd(Path.DirectorySeparatorChar));
            }
            string strBin = Path.Combine(strDirectory, "stubs", "bin");
            string strPath = Environment.GetEnvironmentVariable("PATH");
            if (!strPath.Split(':').Contains(strBin))
            {
                Environment.SetEnvironmentVariable("PATH", strBin + ":" + strPath);
            }
        }

        [Fact]
        public void UpdateModeListsThisPCsUpdatesAndInstallsTheChosenOnesThroughTheMonitor()
        {
            PutStubsBinOnPath();
            using (ProgramRun run = new ProgramRun(ThisPC("F.20", "12/01/2023")))
            using (new DownloadJobTests.PostingToTheWindow(run))
            {
                Click(run, "toolStripButton_UpdateMode");

                // This PC's branch of the catalog, and its QuaraTixs by their CVA files: the
                // drivers' files are not on this machine, the BIOS is older than the catalog's
                Assert.Equal("Sample Notebooks/Sample Series A/Sample A100 Notebook PC/Windows 10 (64-bit)/English - International",
                    run.Call(() => { TreeNode tn = Field<TreeView>(run, "treeView_QuaraTixsForMyPC").Nodes[0]; while (tn.Nodes.Count > 0) tn = tn.Nodes[0]; return tn.FullPath.Replace('\\', '/'); }));
                Assert.True(run.Call(() => Field<SplitContainer>(run, "splitContainer3").Visible));
                Assert.Equal(new[] { "90000 Not installed", "90001 Not installed", "90002 Not installed", "90003 Newer version available [x]" }, Rows(run, "listView_AvailableQuaraTixs"));
                Assert.Empty(Rows(run, "listView_InstalledQuaraTixs"));

                Click(run, "toolStripMenuItem_SelectAll");
                Assert.Equal(4, Rows(run, "listView_AvailableQuaraTixs").Count(s => s.EndsWith("[x]")));
                Click(run, "toolStripMenuItem_SelectNone");
                Assert.False(run.Call(() => Field<ToolStripButton>(run, "toolStripButton_Install").Enabled));
                Click(run, "toolStripMenuItem_SelectNotInstalled");
                Assert.Equal(new[] { "90000 Not installed [x]", "90001 Not installed [x]", "90002 Not installed [x]", "90003 Newer version available" }, Rows(run, "listView_AvailableQuaraTixs"));
                Click(run, "toolStripMenuItem_SelectNone");
                Click(run, "toolStripMenuItem_SelectNewerVersions");

                // The context menus: a hidden QuaraTix moves to the installed list and back
                SelectRow(run, "listView_AvailableQuaraTixs", "90000");
                Click(run, "toolStripMenuItem_HideAvailableQuaraTix");
                Assert.Equal(new[] { "90000 Hidden" }, Rows(run, "listView_InstalledQuaraTixs"));
                SelectRow(run, "listView_InstalledQuaraTixs", "90000");
                Click(run, "toolStripMenuItem_UnhideInstalledQuaraTix");
                Assert.Empty(Rows(run, "listView_InstalledQuaraTixs"));
                Assert.Contains("90000 Not installed", Rows(run, "listView_AvailableQuaraTixs"));
                string strCva = Path.Combine(Path.GetTempPath(), "sp90002.cva");
                File.Delete(strCva);
                SelectRow(run, "listView_AvailableQuaraTixs", "90002");
                Click(run, "toolStripMenuItem_ViewAvailableQuaraTixCVAFile");
                Assert.Contains("Sample Network Driver", File.ReadAllText(strCva));

                // Install: the BIOS is downloaded, staged for the install monitor and installed
                // by it, and the status form shows the result
                PostClick(run, "toolStripButton_Install");
                Form eula = WaitForForm(run, frm => frm is FormEula);
                Answer(eula, FormTests.Field<Button>(eula, "button_Accept").PerformClick);
                Form status = WaitForForm(run, frm => frm is FormStatus);
                Assert.Equal(new[] { "Reboot needed 90003" }, OnForm(status, () =>
                    FormTests.Field<ListView>(status, "listView_Status").Items.Cast<ListViewItem>().Select(lvi => lvi.Text + " " + lvi.SubItems[lvi.SubItems.Count - 1].Text).ToArray()));
                // Closing it tells that the BIOS needs a restart
                status.BeginInvoke((Action)status.Close);
                Assert.Equal("The computer must be restarted to complete the installation.", CloseMessage(run));

                Assert.Equal(new[] { "sp90003.cva", "sp90003.exe" }, Directory.GetFiles(Path.Combine(run.DataDirectory, "SSMInstall")).Select(Path.GetFileName).OrderBy(s => s));
                Assert.Contains("90003 Updated", File.ReadAllText(Path.Combine(run.DataDirectory, "SSMData", "SSM_Phase2_Install.log")));

                // The window, hidden while the monitor ran, shows the download lists again
                Ui.WaitUntil(() => run.Call(() => run.Form.Visible && Field<SplitContainer>(run, "splitContainer1").Visible), "the window is not shown again");
            }
        }

        [Fact]
        public void TheFirstStartAsksForTheModeAndTheModeButtonsSwitchTheWindow()
        {
            // Asked at the start: the countdown runs until the user picks a mode
            string strCountdown = null, strAfterChoice = null;
            Thread user = new Thread(() =>
            {
                try
                {
                    Form mode = null;
                    for (int i = 0; i < 600 && mode == null; i++, Thread.Sleep(100))
                    {
                        try { mode = Application.OpenForms.Cast<Form>().FirstOrDefault(frm => frm is FormMode && frm.Visible && ProgramRun.Ready(frm)); }
                        catch (InvalidOperationException) { }
                    }
                    Button ok = FormTests.Field<Button>(mode, "button_OK");
                    for (int i = 0; i < 50 && !OnForm(mode, () => ok.Text).Contains("["); i++, Thread.Sleep(100)) { }
                    strCountdown = OnForm(mode, () => ok.Text);
                    strAfterChoice = OnForm(mode, () => { FormTests.Field<RadioButton>(mode, "radioButton_ThisComputer").PerformClick(); return ok.Text; });
                    mode.BeginInvoke((Action)ok.PerformClick);
                }
                catch (Exception) { }
            });
            user.Start();
            using (ProgramRun run = new ProgramRun(strDataDirectory =>
            {
                ThisPC("F.20", "12/01/2023")(strDataDirectory);
                SettingsClass settings = new SettingsClass(strDataDirectory, new LogClass());
                settings.CreateSettingsDatabase();
                settings.SaveSettingsFromSettingsFile(false);
                settings.DoNotAskSMBModeAgain = false;
                settings.FlushToSettingsFile();
            }))
            using (new DownloadJobTests.PostingToTheWindow(run))
            {
                user.Join();
                Assert.StartsWith("OK [", strCountdown);
                Assert.Equal("OK", strAfterChoice);

                // My PC: this PC's tree and the QuaraTixs of this PC
                Assert.Equal(new[] { true, true, false, false }, run.Call(() => new[] { Field<ToolStripButton>(run, "toolStripButton_PersonalMode").Checked,
                    Field<TreeView>(run, "treeView_QuaraTixsForMyPC").Visible, run.Tree.Visible, Field<ToolStrip>(run, "toolStrip_Catalog").Visible }));
                Assert.Equal(5, run.Call(() => run.Form.listView_RemoteQuaraTixs.Items.Count + run.Form.listView_LocalQuaraTixs.Items.Count));

                // Driver pack: the product tree, the wizard and the four build actions
                Click(run, "toolStripButton_DriverPackMode");
                Assert.True(run.Call(() => run.Tree.Visible && Field<ToolStripButton>(run, "toolStripButton_Wizard").Available && !Field<TreeView>(run, "treeView_QuaraTixsForMyPC").Visible));
                Assert.Equal(4, run.Call(() => Field<ToolStripComboBox>(run, "toolStripComboBox_DownloadAction").Items.Count));

                // All products: the download actions again, no wizard
                Click(run, "toolStripButton_EnterpriseMode");
                Assert.True(run.Call(() => run.Tree.Visible && !Field<ToolStripButton>(run, "toolStripButton_Wizard").Available));
                Assert.Equal(3, run.Call(() => Field<ToolStripComboBox>(run, "toolStripComboBox_DownloadAction").Items.Count));

                // Check this PC: the available and installed lists in place of the tree and the lists
                Click(run, "toolStripButton_UpdateMode");
                Assert.True(run.Call(() => Field<SplitContainer>(run, "splitContainer3").Visible && !Field<SplitContainer>(run, "splitContainer1").Visible));
                Click(run, "toolStripButton_PersonalMode");
                Assert.True(run.Call(() => !Field<SplitContainer>(run, "splitContainer3").Visible && Field<SplitContainer>(run, "splitContainer1").Visible));

                // Ctrl+Shift+Q hides the driver pack button, leaving driver pack mode first
                Click(run, "toolStripButton_DriverPackMode");
                PostKey(run, Keys.Q | Keys.Shift | Keys.Control);
                Assert.Contains("ShowBuildDriverPackButton: [Off]", CloseMessage(run));
                Assert.True(run.Call(() => Field<ToolStripButton>(run, "toolStripButton_EnterpriseMode").Checked && !Field<ToolStripButton>(run, "toolStripButton_DriverPackMode").Visible));
            }
        }

        // Runs the wizard to its last step for the sample model under Windows 10 and the format
        internal static void BuildWithWizard(ProgramRun run, int iFormat, string strName, string strOutputDirectory)
        {
            PostClick(run, "toolStripButton_Wizard");
            FillWizard(run, iFormat, strName, strOutputDirectory);
        }

        static void FillWizard(ProgramRun run, int iFormat, string strName, string strOutputDirectory)
        {
            Form wizard = WaitForForm(run, frm => frm is FormWizard);
            OnForm(wizard, () =>
            {
                FormTests.Field<ListBox>(wizard, "listBox1").SelectedItem = "Sample A100 Notebook PC";
                FormTests.Field<Button>(wizard, "button4").PerformClick();
                FormTests.Field<Button>(wizard, "button_Next").PerformClick();
                CheckedListBox os = FormTests.Field<CheckedListBox>(wizard, "checkedListBox_OS");
                os.SelectedIndex = 0;
                os.SetItemChecked(0, true);
                FormTests.Field<Button>(wizard, "button_Next").PerformClick();
                FormTests.Field<Button>(wizard, "button_Next").PerformClick();
                FormTests.Field<ComboBox>(wizard, "comboBox_FormatAvailable").SelectedIndex = iFormat;
                FormTests.Field<TextBox>(wizard, "textBox_Author").Text = "Tester";
                FormTests.Field<TextBox>(wizard, "textBox_OutputDirectory").Text = strOutputDirectory;
                FormTests.Field<TextBox>(wizard, "textBox_Name").Text = strName;
                return 0;
            });
            Answer(wizard, FormTests.Field<Button>(wizard, "button_build").PerformClick);
        }

        [Fact]
        public void DriverPackWizardDownloadsUnpacksAndBuildsThePackInEachFormat()
        {
            using (TempFolder output = new TempFolder())
            using (ProgramRun run = new ProgramRun())
            using (new DownloadJobTests.PostingToTheWindow(run))
            {
                Click(run, "toolStripButton_DriverPackMode");

                // Cancelled in the wizard, or at the licence: nothing is downloaded or built
                PostClick(run, "toolStripButton_Wizard");
                Form wizard = WaitForForm(run, frm => frm is FormWizard);
                Answer(wizard, FormTests.Field<Button>(wizard, "button_Cancel").PerformClick);
                // The window's own choice, which the wizard below replaces
                run.Call(() =>
                {
                    Ui.Model(run, "Sample B300 Notebook PC").Checked = true;
                    Field<ToolStripItem>(run, "toolStripButton_Apply").PerformClick();
                    Field<ToolStripItem>(run, "toolStripMenuItem_SelectAllQuaraTixs").PerformClick();
                    return Field<ToolStripComboBox>(run, "toolStripComboBox_DownloadAction").SelectedIndex = 1;
                });
                PostClick(run, "toolStripButton_Download");
                Form eula = WaitForForm(run, frm => frm is FormEula);
                Answer(eula, FormTests.Field<Button>(eula, "button_Decline").PerformClick);
                Assert.Empty(Directory.GetFiles(output.Path));
                Assert.False(run.Call(() => Field<AppStateClass>(run, "m_ascAppStateClass").DownloadInProgress));

                string[] astrFormats = { "zip", "cab", "iso", "wim" };
                for (int iFormat = 0; iFormat < astrFormats.Length; iFormat++)
                {
                    if (iFormat == 0)
                    {
                        // Download asks for the licence, then for the pack in the wizard: what is
                        // chosen there is downloaded and built, not what the window had
                        PostClick(run, "toolStripButton_Download");
                        eula = WaitForForm(run, frm => frm is FormEula);
                        Answer(eula, FormTests.Field<Button>(eula, "button_Accept").PerformClick);
                        FillWizard(run, iFormat, "Pack " + astrFormats[iFormat], output.Path);
                    }
                    else
                    {
                        BuildWithWizard(run, iFormat, "Pack " + astrFormats[iFormat], output.Path);
                    }
                    string strFormat = astrFormats[iFormat];
                    // The end of the build runs off the window's thread: until it has returned
                    Ui.WaitUntil(() => Directory.GetFiles(output.Path, "Pack_" + strFormat + "_wt64_*." + strFormat).Length == 1 &&
                        DownloadJobTests.ReadLog(run).Split(new[] { "saved successfully" }, StringSplitOptions.None).Last().Contains("EndBuildInBackground() EXIT"), strFormat + " pack not built");
                    // and the window is out of its downloading state
                    Assert.False(run.Call(() => Field<AppStateClass>(run, "m_ascAppStateClass").DownloadInProgress || Field<ToolStripItem>(run, "toolStripButton_CancelDownload").Enabled));
                }
                // The bitness is the chosen OS's (the catalog's first, Windows 10 64-bit): the build
                // folder and the wizard's defaults, which a saved .bdp takes over, name it
                Assert.EndsWith("wt64", run.Call(() => Field<IXVEVO.Libraries.DriverPackBuilder.DpbClass>(run, "m_dpb").Level2));
                Assert.Equal("wt64", new DefaultsFile(Path.Combine(run.DataDirectory, "DPBDefaults.ini")).OsBitness);

                // The zip holds the drivers of the DPB-compliant QuaraTixs of the model with the
                // readme, the CSV and the manifest; the cab, iso and wim are images of their formats
                string strUnpacked = Path.Combine(output.Path, "unpacked");
                new Microsoft.Deployment.Compression.Zip.ZipInfo(Directory.GetFiles(output.Path, "*.zip").Single()).Unpack(strUnpacked);
                string[] astrEntries = Directory.GetFiles(strUnpacked, "*", SearchOption.AllDirectories).Select(strFile => strFile.Substring(strUnpacked.Length + 1)).ToArray();
                Assert.Contains("sp90000/src/WT64/driver.inf", astrEntries);
                Assert.Contains("sp90004/src/WT64/driver.inf", astrEntries);
                Assert.DoesNotContain(astrEntries, strEntry => strEntry.StartsWith("sp90003"));
                Assert.Contains("readme.txt", astrEntries);
                Assert.Contains("summary.csv", astrEntries);
                string strCab = File.ReadAllText(Directory.GetFiles(output.Path, "*.cab").Single());
                Assert.StartsWith("MSCF", strCab);
                Assert.Contains("sp90000\\src\\WT64\\driver.inf", strCab);
                Assert.StartsWith("MSWIM", File.ReadAllText(Directory.GetFiles(output.Path, "*.wim").Single()));
                Assert.True(new FileInfo(Directory.GetFiles(output.Path, "*.iso").Single()).Length > 32768);
            }
        }

        [Fact]
        public void HiddenShortcutsShowTheTracesOfThisPCsQuaraTixsAndToggleTheOverrides()
        {
            string[] astrFiles = { "Debug_DirectoryVariables_sp90003.cva", "Install_Trace_sp90003.cva", "Sys_Id_Trace_sp90003.cva", "Debug_Trace.txt", "QuaraTixInstalledStatus.csv", "SDM Log.txt" };
            foreach (string strFile in astrFiles)
            {
                File.Delete(Path.Combine(Path.GetTempPath(), strFile));
            }

            // The BIOS of this PC is the catalog's: it is installed
            using (ProgramRun run = new ProgramRun(ThisPC("F.21", "01/22/2024")))
            using (new DownloadJobTests.PostingToTheWindow(run))
            {
                Click(run, "toolStripButton_UpdateMode");
                Assert.Equal(new[] { "90003 Up to date" }, Rows(run, "listView_InstalledQuaraTixs"));
                SelectRow(run, "listView_InstalledQuaraTixs", "90003");

                foreach (Keys keys in new[] { Keys.F, Keys.I, Keys.S, Keys.D })
                {
                    PostKey(run, keys | Keys.Shift | Keys.Control | Keys.Alt);
                }
                PostKey(run, Keys.X | Keys.Shift | Keys.Control);
                PostKey(run, Keys.L | Keys.Shift | Keys.Control);
                Ui.WaitUntil(() => astrFiles.All(strFile => File.Exists(Path.Combine(Path.GetTempPath(), strFile))), "a trace is not written");
                string strTemp = Path.GetTempPath();
                Assert.Contains("Install code: [SameVersionInstalled]", File.ReadAllText(Path.Combine(strTemp, "Install_Trace_sp90003.cva")));
                Assert.Contains("SysId1=0x90A1", File.ReadAllText(Path.Combine(strTemp, "Sys_Id_Trace_sp90003.cva")));
                Assert.Contains("Up to date", File.ReadAllText(Path.Combine(strTemp, "QuaraTixInstalledStatus.csv")));
                Assert.Contains("SwitchToQuaraTixUpdateMode", File.ReadAllText(Path.Combine(strTemp, "SDM Log.txt")));

                // The BIOS QuaraTix lists no devices
                PostKey(run, Keys.V | Keys.Shift | Keys.Control | Keys.Alt);
                Assert.Equal("No devices are specified in CVA file", CloseMessage(run));

                // System information, and the overrides that this PC's file sets
                PostKey(run, Keys.I | Keys.Shift | Keys.Control);
                string strInfo = CloseMessage(run);
                Assert.Contains("System Id: 90A1", strInfo);
                Assert.Contains("Catalog model: Sample A100 Notebook PC", strInfo);
                PostKey(run, Keys.N | Keys.Shift | Keys.Control);
                Assert.Contains("BIOSVersionShort: [F.21]", CloseMessage(run));
                CloseMessage(run);
                Assert.True(File.Exists(Path.Combine(run.DataDirectory, "Override.ini")));
                PostKey(run, Keys.J | Keys.Shift | Keys.Control);
                Assert.Equal("AllowBiosAutoInstall: [Off]", CloseMessage(run));
            }
        }
    }
}
