/*
 * UI tests that drive the program's main window much as a user would. Each test starts a
 * ProgramRun and does its work on the window's own thread through run.Call: it checks tree nodes,
 * clicks buttons and menu items found by name, then reads the list views, the tree, the log or the
 * files written. A click that opens a modal window is posted with BeginInvoke, so this thread can
 * wait for the window, work it through Invoke and then wait for the click's handler to return.
 * StandInViewer changes PATH and TMPDIR for the whole process while it lives, so the explorer.exe
 * the program launches writes a log that the tests read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IXVEVO.Libraries.TriStateTreeViewComponent;
using Xunit;

namespace SoftwareDownloadManager.Tests
{
    // The selection and viewing jobs of the main window: choosing models and applying, the finders,
    // selecting, sorting and copying in the lists, viewing release notes and CVA files, hiding,
    // the folders and the report, and refreshing the CVA files; each through the window's own
    // buttons and menus, against the stand-in download server
    [Collection("Server")]
    public class SelectionAndViewingTests
    {
        /// <summary>
        /// Model names as they appear in the tree; Model matches them against node text exactly.
        /// </summary>
        const string A100 = "Sample A100 Notebook PC";
        const string A200 = "Sample A200 Notebook PC";

        // This PC for the update mode: the A100 with Windows 10 in English
        const string constOverride = "[System]\nSystemId=0x90A1\nSystemModelName=Sample A100 Notebook PC\n" +
            "MSOSName=Microsoft Windows 10 Pro Edition, 64-bit\nLCID=0409\n";

        /// <summary>
        /// The collection's shared fixture, which gives the paths the server serves and its
        /// directory.
        /// </summary>
        readonly ServerFixture m_server;

        /// <summary>
        /// xUnit passes in the fixture that the "Server" collection shares.
        /// </summary>
        public SelectionAndViewingTests(ServerFixture server)
        {
            m_server = server;
        }

        [Fact]
        public void ApplyListsTheQuaraTixsOfEveryCheckedModelForItsLoadedOsAndLanguages()
        {
            using (ProgramRun run = new ProgramRun())
            {
                // Nothing checked: Apply says so and lists nothing
                Assert.Contains("Select at least one product", CloseMessage(run, () => Click(run, "toolStripButton_Apply")));
                // The dismissed message leaves the remote list as it was: empty.
                Assert.Empty(Ids(run, run.Form.listView_RemoteQuaraTixs));

                // Both models are checked in one call on the window's thread, and then Apply runs
                // there as well.
                run.Call(() =>
                {
                    // The models are not expanded yet: checking one loads its OS and language nodes
                    Model(run, A100).Checked = true;
                    Model(run, A200).Checked = true;
                    return Click(run, "toolStripButton_Apply");
                });

                // One checked leaf under the A100: its one OS node, with its one language.
                Assert.Equal(new[] { "Windows 10 (64-bit)/English - International" }, run.Call(() => Languages(Model(run, A100))));
                // Both models together give six QuaraTixs; they are sorted because the order of
                // the list is not what is tested.
                Assert.Equal(new[] { "90000", "90001", "90002", "90003", "90004", "90005" }, Ids(run, run.Form.listView_RemoteQuaraTixs).OrderBy(s => s));
                // 90002 serves both models, so its cell joins their names with ", ".
                Assert.Equal(A100 + ", " + A200, Cell(run, run.Form.listView_RemoteQuaraTixs, "90002", "Selected Supported Models"));
            }
        }

        [Fact]
        public void CancelApplyStopsTheListingAndLeavesApplyUsable()
        {
            using (ProgramRun run = new ProgramRun())
            {
                // Apply's enabled state is read as soon as the cancelled Apply returns, still on
                // the window's thread.
                bool bApplyEnabled = run.Call(() =>
                {
                    Model(run, A100).Checked = true;
                    // The cancel click waits in the queue until the listing lets the window's
                    // messages through
                    run.Form.BeginInvoke((Action)(() => Click(run, "toolStripButton_CancelApply")));
                    // Apply runs in this same call, and the queued cancel only runs when the
                    // listing pumps messages.
                    Click(run, "toolStripButton_Apply");
                    return Item(run, "toolStripButton_Apply").Enabled;
                });

                // The cancelled listing leaves no rows behind.
                Assert.Empty(Ids(run, run.Form.listView_RemoteQuaraTixs));
                Assert.True(bApplyEnabled);
                // A second Apply with only the A100 checked lists five rows, one fewer than the
                // six with the A200, so the listing works again.
                run.Call(() => Click(run, "toolStripButton_Apply"));
                Assert.Equal(5, Ids(run, run.Form.listView_RemoteQuaraTixs).Length);
            }
        }

        [Fact]
        public void ClearAllUnchecksTheTreeAndEmptiesTheLists()
        {
            using (ProgramRun run = new ProgramRun())
            {
                run.Call(() =>
                {
                    Model(run, A100).Checked = true;
                    Click(run, "toolStripButton_Apply");
                    return Click(run, "toolStripButton_ClearAll");
                });

                // Every node at every depth is walked, and a half-checked node fails the test just
                // as a checked one does.
                Assert.Empty(run.Call(() => Nodes(run.Tree.Nodes).Where(tn => run.Tree.GetChecked(tn) != TriStateTreeView.CheckState.Unchecked).ToArray()));
                Assert.Empty(Ids(run, run.Form.listView_RemoteQuaraTixs));
                // With nothing checked, Apply and Clear all are both disabled.
                Assert.False(run.Call(() => Item(run, "toolStripButton_Apply").Enabled || Item(run, "toolStripButton_ClearAll").Enabled));
            }
        }

        [Fact]
        public void FindModelChecksTheFoundModelsInTheTree()
        {
            using (ProgramRun run = new ProgramRun())
            using (new DownloadJobTests.PostingToTheWindow(run))
            {
                // Find model is there again once a download is done
                run.Call(() =>
                {
                    Model(run, A100).Checked = true;
                    Click(run, "toolStripButton_Apply");
                    Row(run.Form.listView_RemoteQuaraTixs, "90002").Checked = true;
                    return Click(run, "toolStripButton_Download");
                });
                // The report file appears when the download ends.
                WaitUntil(run, () => File.Exists(Path.Combine(DownloadDirectory(run), "QuaratixReport.csv")));
                // Find model comes back on after the download, and the test waits for it.
                WaitUntil(run, () => Item(run, "toolStripButton_FindModel").Enabled);
                // The tree is cleared, so the models the dialog checks are the only ones checked.
                run.Call(() => Click(run, "toolStripButton_ClearAll"));

                IAsyncResult arClick;
                // The click is posted, so the dialog's modal loop runs on the window's thread
                // while this thread takes the dialog.
                FormFindModel frmFind = Opened<FormFindModel>(run, () => Click(run, "toolStripButton_FindModel"), out arClick);
                CheckedListBox clbFound = (CheckedListBox)frmFind.Controls.Find("checkedListBox_Found", true)[0];
                // Waits until all four models are listed before any filter is typed.
                WaitUntil(run, () => clbFound.Items.Count == 4);
                // The dialog's controls are changed on its own thread.
                frmFind.Invoke((Action)(() =>
                {
                    TextBox tbFind = (TextBox)frmFind.Controls.Find("textBox_Find", true)[0];
                    // A checked model stays listed while the next one is searched
                    tbFind.Text = "B300";
                    // With "B300" typed, the B300 is item 0. After "d400" is typed it is still
                    // item 0, because it is checked, and the D400 is item 1, so the filter does
                    // not care about case.
                    clbFound.SetItemChecked(0, true);
                    tbFind.Text = "d400";
                    clbFound.SetItemChecked(1, true);
                    ((Button)frmFind.Controls.Find("button_OK", true)[0]).PerformClick();
                }));
                // OK has been handled and the tree is updated only once the posted click
                // completes.
                Finished(run, arClick);

                // CheckedModels returns the names sorted.
                Assert.Equal(new[] { "Sample B300 Notebook PC", "Sample D400 Desktop PC" }, CheckedModels(run));
                // A model checked through the dialog loads its OS and language nodes, just as one
                // checked by hand.
                Assert.Equal(new[] { "Windows 10 (64-bit)/English - International" }, run.Call(() => Languages(Model(run, "Sample B300 Notebook PC"))));

                // In driver pack mode it lists the driver pack models only: not the A200
                run.Call(() => Click(run, "toolStripButton_DriverPackMode"));
                // In driver pack mode the entries are full paths of group, series and model, and
                // there are three of them.
                frmFind = Opened<FormFindModel>(run, () => Click(run, "toolStripButton_FindModel"), out arClick);
                clbFound = (CheckedListBox)frmFind.Controls.Find("checkedListBox_Found", true)[0];
                Assert.Equal(new[] { @"Sample Notebooks\Sample Series A\" + A100, @"Sample Notebooks\Sample Series B\Sample B300 Notebook PC", @"Sample Desktops\Sample Tower D\Sample D400 Desktop PC" },
                    (string[])frmFind.Invoke((Func<string[]>)(() => clbFound.Items.Cast<object>().Select(o => o.ToString()).ToArray())));
                // Cancel closes the dialog so that the posted click can finish.
                frmFind.Invoke((Action)(() => ((Button)frmFind.Controls.Find("button_Cancel", true)[0]).PerformClick()));
                Finished(run, arClick);
            }
        }

        [Fact]
        public void TheWizardsModelStepChecksTheChosenModelsInTheTree()
        {
            using (ProgramRun run = new ProgramRun())
            {
                run.Call(() => Click(run, "toolStripButton_DriverPackMode"));
                IAsyncResult arClick;
                FormWizard frmWizard = Opened<FormWizard>(run, () => Click(run, "toolStripButton_Wizard"), out arClick);
                ListBox lbAvailable = (ListBox)frmWizard.Controls.Find("listBox1", true)[0];
                WaitUntil(run, () => lbAvailable.Items.Count == 3);
                frmWizard.Invoke((Action)(() =>
                {
                    // Selects the entries whose text matches the model names.
                    lbAvailable.SetSelected(lbAvailable.Items.IndexOf(A100), true);
                    lbAvailable.SetSelected(lbAvailable.Items.IndexOf("Sample D400 Desktop PC"), true);
                    // ">" moves the selected models to the chosen ones
                    ((Button)frmWizard.Controls.Find("button4", true)[0]).PerformClick();
                    // The first Next goes from the model step to the OS step.
                    Button btnNext = (Button)frmWizard.Controls.Find("button_Next", true)[0];
                    btnNext.PerformClick();

                    // The first OS is both selected and checked before the next step.
                    CheckedListBox clbOS = (CheckedListBox)frmWizard.Controls.Find("checkedListBox_OS", true)[0];
                    clbOS.SelectedIndex = 0;
                    clbOS.SetItemChecked(0, true);
                    // The second Next checks the models in the tree and fills the lists, while the
                    // wizard stays open.
                    btnNext.PerformClick();
                }));

                Assert.Equal(new[] { A100, "Sample D400 Desktop PC" }, CheckedModels(run));
                Assert.Contains("90000", Ids(run, run.Form.listView_RemoteQuaraTixs));
                // The wizard is still open after the asserts, and Cancel closes it so that the
                // posted click can end.
                frmWizard.Invoke((Action)(() => ((Button)frmWizard.Controls.Find("button_Cancel", true)[0]).PerformClick()));
                Finished(run, arClick);
            }
        }

        [Fact]
        public void FindHardwareIdChecksTheQuaraTixsThatServeIt()
        {
            using (ProgramRun run = new ProgramRun())
            {
                run.Call(() =>
                {
                    Model(run, A100).Checked = true;
                    Click(run, "toolStripButton_Apply");
                    // Nothing is checked at first, so only what the dialog picks ends up checked.
                    return Click(run, "toolStripMenuItem_SelectNoQuaraTixs");
                });
                IAsyncResult arClick;
                FormFindModel frmFind = Opened<FormFindModel>(run, () => Click(run, "toolStripButton_FindHardwareId"), out arClick);
                // Returns the entries that were checked when the hardware ID was typed, read
                // before the user changes them.
                string[] astrFound = (string[])frmFind.Invoke((Func<string[]>)(() =>
                {
                    ((TextBox)frmFind.Controls.Find("textBox_Find", true)[0]).Text = "dev_90a0";
                    CheckedListBox clbFound = (CheckedListBox)frmFind.Controls.Find("checkedListBox_Found", true)[0];
                    // Every match comes already checked. The items are copied here, before item 0
                    // is unchecked.
                    string[] astrItems = clbFound.CheckedItems.Cast<object>().Select(o => o.ToString()).ToArray();
                    // The user leaves out the older one
                    clbFound.SetItemChecked(0, false);
                    ((Button)frmFind.Controls.Find("button_OK", true)[0]).PerformClick();
                    return astrItems;
                }));
                Finished(run, arClick);

                // Each entry is the QuaraTix number, a space, then the matching hardware ID.
                Assert.Equal(new[] { @"90000 PCI\VEN_8086&DEV_90A0", @"90001 PCI\VEN_8086&DEV_90A0" }, astrFound);
                // Only 90001 is still checked after OK, so unchecking an entry leaves its row
                // unchecked.
                Assert.Equal(new[] { "90001" }, CheckedIds(run, run.Form.listView_RemoteQuaraTixs));
                // The checked ones come first
                Assert.Equal("90001", Ids(run, run.Form.listView_RemoteQuaraTixs)[0]);
            }
        }

        [Fact]
        public void TheSelectMenuChecksTheRowsOfEachRuleAndShowsTheirCountAndSize()
        {
            using (ProgramRun run = new ProgramRun())
            {
                // 90000 is downloaded already; 90001 is its newer version
                File.WriteAllText(Path.Combine(DownloadDirectory(run), "sp90000.exe"), "");
                run.Call(() =>
                {
                    Model(run, A100).Checked = true;
                    return Click(run, "toolStripButton_Apply");
                });

                // Each rule starts from nothing checked and takes the checked rows of both lists,
                // sorted. Which list holds a row does not matter.
                Func<string, string[]> select = strItem =>
                {
                    run.Call(() => Click(run, "toolStripMenuItem_SelectNoQuaraTixs"));
                    run.Call(() => Click(run, strItem));
                    return CheckedIds(run, run.Form.listView_RemoteQuaraTixs).Concat(CheckedIds(run, run.Form.listView_LocalQuaraTixs)).OrderBy(s => s).ToArray();
                };
                // Latest leaves out 90000 because 90001 supersedes it.
                Assert.Equal(new[] { "90001", "90002", "90003", "90004" }, select("toolStripMenuItem_SelectLatest"));
                Assert.Equal(new[] { "90002" }, select("toolStripMenuItem_SelectCritical"));
                Assert.Equal(new[] { "90001", "90002", "90003" }, select("toolStripMenuItem_SelectRecommended"));
                Assert.Equal(new[] { "90000", "90001", "90002", "90003" }, select("toolStripMenuItem_SSMCompliant"));
                Assert.Equal(new[] { "90001" }, select("toolStripMenuItem_Supersede"));
                // All selects all five rows of both lists.
                Assert.Equal(new[] { "90000", "90001", "90002", "90003", "90004" }, select("toolStripMenuItem_SelectAllQuaraTixs"));
                // The status bar counts the five checked rows and adds their sizes together: 11.10
                // MB.
                Assert.Equal("5 QuaraTixs selected for download (11.10 MB)", run.Call(() => Item(run, "toolStripStatusLabel1").Text));
                // Counting them leaves every cell of a checked row in its row
                Assert.True(run.Call(() => run.Form.listView_RemoteQuaraTixs.Items.Cast<ListViewItem>()
                    .All(lvi => lvi.SubItems.Cast<ListViewItem.ListViewSubItem>().All(lvsi => lvsi.Bounds.Top == lvi.Bounds.Top))));
                // Select none clears the checks in both lists.
                Assert.Empty(select("toolStripMenuItem_SelectNoQuaraTixs"));
            }
        }

        [Fact]
        public void ShowLatestTogglesTheSupersededQuaraTixs()
        {
            using (ProgramRun run = new ProgramRun())
            using (new DownloadJobTests.PostingToTheWindow(run))
            {
                // Also once a download has ended
                run.Call(() =>
                {
                    Model(run, A100).Checked = true;
                    Click(run, "toolStripButton_Apply");
                    Row(run.Form.listView_RemoteQuaraTixs, "90002").Checked = true;
                    return Click(run, "toolStripButton_Download");
                });
                // The report file marks the end of the download.
                WaitUntil(run, () => File.Exists(Path.Combine(DownloadDirectory(run), "QuaratixReport.csv")));
                // Before the toggle, the superseded 90000 is still listed.
                Assert.Contains("90000", Ids(run, run.Form.listView_RemoteQuaraTixs));

                // Show latest drops 90000. The downloaded 90002 now sits in the local list only.
                run.Call(() => Click(run, "toolStripButton_ShowLatestQuaraTixs"));
                Assert.Equal(new[] { "90001", "90003", "90004" }, Ids(run, run.Form.listView_RemoteQuaraTixs).OrderBy(s => s));
                Assert.Equal(new[] { "90002" }, Ids(run, run.Form.listView_LocalQuaraTixs));

                // The latest are worked out for one language only: with two, Apply shows them all
                run.Call(() =>
                {
                    // Adding the A200 gives a second language, so Apply lists everything and turns
                    // Show latest off.
                    Model(run, A200).Checked = true;
                    return Click(run, "toolStripButton_Apply");
                });
                Assert.Contains("90000", Ids(run, run.Form.listView_RemoteQuaraTixs));
                Assert.False(run.Call(() => ((ToolStripButton)Item(run, "toolStripButton_ShowLatestQuaraTixs")).Checked));
            }
        }

        [Fact]
        public void AColumnClickSortsByThatColumnAndTheNextOneTheOtherWay()
        {
            using (ProgramRun run = new ProgramRun())
            {
                ListView lv = run.Form.listView_RemoteQuaraTixs;
                // OnColumnClick is protected, so it is called by reflection to raise the event
                // that a header click raises.
                MethodInfo miColumnClick = typeof(ListView).GetMethod("OnColumnClick", BindingFlags.NonPublic | BindingFlags.Instance);
                run.Call(() =>
                {
                    Model(run, A100).Checked = true;
                    Model(run, A200).Checked = true;
                    return Click(run, "toolStripButton_Apply");
                });

                int iColumns = run.Call(() => lv.Columns.Count);
                // Each column is clicked twice in a row. The first click sorts it ascending even
                // after another column was sorted.
                for (int iColumn = 0; iColumn < iColumns; iColumn++)
                {
                    string[] astrAscending = run.Call(() =>
                    {
                        miColumnClick.Invoke(lv, new object[] { new ColumnClickEventArgs(iColumn) });
                        return lv.Items.Cast<ListViewItem>().Select(lvi => lvi.SubItems[iColumn].Text).ToArray();
                    });
                    string[] astrDescending = run.Call(() =>
                    {
                        miColumnClick.Invoke(lv, new object[] { new ColumnClickEventArgs(iColumn) });
                        return lv.Items.Cast<ListViewItem>().Select(lvi => lvi.SubItems[iColumn].Text).ToArray();
                    });

                    // The first click sorts the column by its text, in ordinal order that ignores
                    // case.
                    Assert.Equal(astrAscending.OrderBy(s => s, StringComparer.OrdinalIgnoreCase), astrAscending);
                    // The second click on the same column gives exactly the reverse order.
                    Assert.Equal(astrAscending.Reverse(), astrDescending);
                }
                // The sizes sort as numbers
                string[] astrSizes = run.Call(() =>
                {
                    // Sizes are compared as decimals, so "900" comes before "1200", although text
                    // order would put it after.
                    miColumnClick.Invoke(lv, new object[] { new ColumnClickEventArgs(ColumnIndex(lv, "Size (KB)")) });
                    return lv.Items.Cast<ListViewItem>().Select(lvi => lvi.SubItems[ColumnIndex(lv, "Size (KB)")].Text).ToArray();
                });
                Assert.Equal(astrSizes.OrderBy(s => decimal.Parse(s, System.Globalization.CultureInfo.InvariantCulture)), astrSizes);
            }
        }

        [Fact]
        public void CtrlCCopiesTheSelectedRows()
        {
            using (ProgramRun run = new ProgramRun())
            {
                ListView lv = run.Form.listView_RemoteQuaraTixs;
                string strCopied = run.Call(() =>
                {
                    Model(run, A100).Checked = true;
                    Click(run, "toolStripButton_Apply");
                    // Two rows are selected; the copy follows the list's order, not the order of
                    // selection.
                    Row(lv, "90002").Selected = true;
                    Row(lv, "90004").Selected = true;
                    // OnKeyDown is protected on Control and is called with Ctrl+C, as the key
                    // press would.
                    typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(lv, new object[] { new KeyEventArgs(Keys.Control | Keys.C) });
                    // The clipboard is read in the same call on the window's thread, right after
                    // the copy.
                    return Clipboard.GetText();
                });

                // One line for each selected row; empty lines are dropped.
                string[] astrLines = strCopied.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                Assert.Equal(2, astrLines.Length);
                // Each row is a line of quoted fields separated by commas, starting with the name;
                // 90002 comes first.
                Assert.StartsWith("\"Sample Network Driver\",\"3.2.1\",\"Critical\",", astrLines[0]);
                Assert.Contains("\"90004\",", astrLines[1]);
            }
        }

        [Fact]
        public void ReleaseNotesAndCvaFilesOpenFromEachOfTheFourLists()
        {
            // The viewer is created first, so the program starts with its PATH and TMPDIR.
            using (StandInViewer viewer = new StandInViewer(m_server))
            using (ProgramRun run = new ProgramRun(strData => File.WriteAllText(Path.Combine(strData, "Override.ini"), constOverride)))
            {
                // An empty sp90001.exe makes 90001 a row of the local list.
                File.WriteAllText(Path.Combine(DownloadDirectory(run), "sp90001.exe"), "");
                run.Call(() =>
                {
                    Model(run, A100).Checked = true;
                    return Click(run, "toolStripButton_Apply");
                });

                // 90004 has no release notes: the program says so and opens nothing
                run.Call(() => Select(run.Form.listView_RemoteQuaraTixs, "90004"));
                Assert.Contains("No release notes", CloseMessage(run, () => Click(run, "toolStripMenuItem_ViewRemoteQuaraTixReleaseNotes")));
                // Nothing was launched, so the viewer's log is still empty.
                Assert.Empty(viewer.Opened);

                viewer.AssertViews(run, run.Form.listView_RemoteQuaraTixs, "90002", "toolStripMenuItem_ViewRemoteQuaraTixReleaseNotes", "toolStripMenuItem_ViewRemoteQuaratixCVA");
                viewer.AssertViews(run, run.Form.listView_LocalQuaraTixs, "90001", "toolStripMenuItem_ViewLocalQuaraTixReleaseNotes", "toolStripMenuItem_ViewLocalQuaraTixCVA");

                // This PC's lists, with 90000 hidden among the installed ones
                run.Call(() =>
                {
                    // 90000 is hidden before the switch to update mode, so it is listed among the
                    // installed QuaraTixs.
                    Select(run.Form.listView_RemoteQuaraTixs, "90000");
                    Click(run, "toolStripMenuItem_HideRemoteQuaraTix");
                    return Click(run, "toolStripButton_UpdateMode");
                });
                viewer.AssertViews(run, List(run, "listView_AvailableQuaraTixs"), "90002", "toolStripMenuItem_ViewAvailableQuaraTixReleaseNotes", "toolStripMenuItem_ViewAvailableQuaraTixCVAFile");
                viewer.AssertViews(run, List(run, "listView_InstalledQuaraTixs"), "90000", "toolStripMenuItem_ViewInstalledQuaraTixReleaseNotes", "toolStripMenuItem_ViewInstalledQuaraTixCVA");
            }
        }

        [Fact]
        public void AHiddenQuaraTixStaysHiddenAfterARestartUntilItIsUnhidden()
        {
            string strHidden;
            using (ProgramRun run = new ProgramRun())
            {
                run.Call(() =>
                {
                    Model(run, A100).Checked = true;
                    Click(run, "toolStripButton_Apply");
                    Select(run.Form.listView_RemoteQuaraTixs, "90003");
                    Click(run, "toolStripMenuItem_HideRemoteQuaraTix");
                    Select(run.Form.listView_RemoteQuaraTixs, "90004");
                    return Click(run, "toolStripMenuItem_HideRemoteQuaraTix");
                });
                Assert.DoesNotContain("90003", Ids(run, run.Form.listView_RemoteQuaraTixs));
                // The hidden list is read while the first run still exists, before its data folder
                // is disposed.
                strHidden = File.ReadAllText(Path.Combine(run.DataDirectory, "HiddenQuaraTixs.xml"));
            }

            // The second run starts with that file and this PC in its data folder.
            using (ProgramRun run = new ProgramRun(strData =>
            {
                File.WriteAllText(Path.Combine(strData, "HiddenQuaraTixs.xml"), strHidden);
                File.WriteAllText(Path.Combine(strData, "Override.ini"), constOverride);
            }))
            {
                run.Call(() =>
                {
                    Model(run, A100).Checked = true;
                    return Click(run, "toolStripButton_Apply");
                });
                // The hidden 90003 stays out of the list after the restart.
                Assert.DoesNotContain("90003", Ids(run, run.Form.listView_RemoteQuaraTixs));

                // This PC's installed list shows it as hidden, and Unhide gives it back
                run.Call(() => Click(run, "toolStripButton_UpdateMode"));
                // In update mode the hidden QuaraTix shows "Hidden" in its Status column.
                Assert.Equal("Hidden", Cell(run, List(run, "listView_InstalledQuaraTixs"), "90003", "Status"));
                run.Call(() =>
                {
                    Select(List(run, "listView_InstalledQuaraTixs"), "90003");
                    return Click(run, "toolStripMenuItem_UnhideInstalledQuaraTix");
                });
                // Once unhidden, 90003 is listed among the available QuaraTixs again.
                Assert.Contains("90003", Ids(run, List(run, "listView_AvailableQuaraTixs")));
                // The other hidden one stays hidden
                string strHiddenAfter = File.ReadAllText(Path.Combine(run.DataDirectory, "HiddenQuaraTixs.xml"));
                Assert.DoesNotContain("90003", strHiddenAfter);
                Assert.Contains("90004", strHiddenAfter);
            }
        }

        [Fact]
        public void ExploreOpensTheDownloadAndUnpackFoldersAndWritesTheReport()
        {
            using (StandInViewer viewer = new StandInViewer(m_server))
            using (ProgramRun run = new ProgramRun())
            {
                string strDownloads = DownloadDirectory(run);
                // One downloaded package, so the report has exactly one data row.
                File.WriteAllText(Path.Combine(strDownloads, "sp90002.exe"), "");
                run.Call(() =>
                {
                    Model(run, A100).Checked = true;
                    return Click(run, "toolStripButton_Apply");
                });

                // The folder that explorer is asked to open is the one in the menu item's tooltip.
                Assert.Equal(strDownloads, viewer.View(run, "toolStripMenuItem_DownloadDirectory"));
                // The default structure unpacks beside the downloads
                Assert.Equal(strDownloads, viewer.View(run, "toolStripMenuItem_UnpackDirectory"));

                // The report lists the downloaded QuaraTixs
                run.Call(() => Click(run, "toolStripMenuItem_GenerateReport"));
                // Empty lines are dropped, which leaves the header and the one row.
                string[] astrReport = File.ReadAllLines(Path.Combine(strDownloads, "QuaratixReport.csv")).Where(s => s.Length > 0).ToArray();
                Assert.Equal(2, astrReport.Length);
                Assert.StartsWith("\"Name\",\"Version\",", astrReport[0]);
                Assert.StartsWith("\"Sample Network Driver\",", astrReport[1]);
            }
        }

        [Fact]
        public void UpdateCvaFilesRefreshesTheCvaAndReleaseNotesOfTheDownloadedQuaraTixs()
        {
            using (ProgramRun run = new ProgramRun())
            {
                string strDownloads = DownloadDirectory(run);
                File.WriteAllText(Path.Combine(strDownloads, "sp90002.exe"), "");
                // The CVA file starts stale, so the compare below shows it was overwritten.
                File.WriteAllText(Path.Combine(strDownloads, "sp90002.cva"), "stale");
                run.Call(() =>
                {
                    Model(run, A100).Checked = true;
                    return Click(run, "toolStripButton_Apply");
                });

                Assert.Contains("The CVA files have been updated", CloseMessage(run, () => Click(run, "toolStripButton_UpdateCVAFiles")));
                // The local CVA and release notes files must match what the server serves, byte
                // for byte as text.
                Assert.Equal(File.ReadAllText(m_server.Served("pub/quaratix/sp90002.cva")), File.ReadAllText(Path.Combine(strDownloads, "sp90002.cva")));
                Assert.Equal(File.ReadAllText(m_server.Served("pub/quaratix/sp90002.html")), File.ReadAllText(Path.Combine(strDownloads, "sp90002.html")));
            }
        }

        // The download folder the program shows for its configuration
        static string DownloadDirectory(ProgramRun run)
        {
            // The download folder is taken from the tooltip of the menu item.
            return run.Call(() => Item(run, "toolStripMenuItem_DownloadDirectory").ToolTipText);
        }

        // Clicks a button or menu item of the window by its name, as the user does
        static int Click(ProgramRun run, string strName)
        {
            // PerformClick runs the handler at once, on the calling thread. Returning 0 lets a
            // click be the result of run.Call.
            Item(run, strName).PerformClick();
            return 0;
        }

        static ToolStripItem Item(ProgramRun run, string strName)
        {
            ToolStripItem tsi = Item(run.Form, strName);
            // Fails with the item's name as its message when no item has that name.
            Assert.True(tsi != null, strName);
            return tsi;
        }

        // The item in a tool strip or context menu of the control or of its children
        static ToolStripItem Item(Control control, string strName)
        {
            // Looks in the control's own tool strip or context menu first, then depth-first
            // through its children; the ?? keeps the first item found.
            ToolStrip ts = (control as ToolStrip) ?? control.ContextMenuStrip;
            ToolStripItem tsi = (ts != null) ? Item(ts.Items, strName) : null;
            foreach (Control child in control.Controls)
            {
                tsi = tsi ?? Item(child, strName);
            }
            return tsi;
        }

        static ToolStripItem Item(ToolStripItemCollection tsic, string strName)
        {
            ToolStripItem tsiFound = null;
            foreach (ToolStripItem tsi in tsic)
            {
                // Searches the drop-down items of each menu, depth-first, and keeps the first item
                // whose name matches.
                tsiFound = tsiFound ?? ((tsi.Name == strName) ? tsi : ((tsi is ToolStripDropDownItem) ? Item(((ToolStripDropDownItem)tsi).DropDownItems, strName) : null));
            }
            return tsiFound;
        }

        // Starts a click that opens a modal window and returns the window once it shows
        static T Opened<T>(ProgramRun run, Action click, out IAsyncResult arClick) where T : Form
        {
            // BeginInvoke posts the click, so its modal loop blocks the window's thread and not
            // this one.
            arClick = run.Form.BeginInvoke(click);
            T frm = null;
            // Takes the first visible form of type T that is not the main window; the lambda
            // assigns it to frm.
            WaitUntil(run, () => (frm = Application.OpenForms.OfType<T>().FirstOrDefault(f => f != run.Form && f.Visible)) != null);
            // Polls ProgramRun.Ready for the form from this thread, with the same timeout message.
            Ui.WaitUntil(() => ProgramRun.Ready(frm), "timed out");
            return frm;
        }

        // Until the click's handler has returned
        static void Finished(ProgramRun run, IAsyncResult arClick)
        {
            WaitUntil(run, () => arClick.IsCompleted);
            // EndInvoke rethrows an exception thrown by the click's handler, so a failure there
            // fails the test.
            run.Form.EndInvoke(arClick);
        }

        // Clicks, closes the message box the click shows and returns what the program logged meanwhile
        string CloseMessage(ProgramRun run, Action click)
        {
            string strLog = Path.Combine(run.DataDirectory, "SDM.log");
            // The log's length before the click; only the text written after it is returned.
            long lStart = new FileInfo(strLog).Length;
            IAsyncResult arClick;
            // Any window other than the main one counts here, which is the message box the click
            // shows.
            Form frmMessage = Opened<Form>(run, click, out arClick);
            // Closing the box lets the click's handler go on and return.
            frmMessage.Invoke((Action)frmMessage.Close);
            Finished(run, arClick);
            // Read and write sharing lets the file open while the program still holds the log
            // open.
            using (FileStream fs = new FileStream(strLog, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                fs.Seek(lStart, SeekOrigin.Begin);
                return new StreamReader(fs).ReadToEnd();
            }
        }

        static void WaitUntil(ProgramRun run, Func<bool> condition)
        {
            // The condition is tested on the window's thread each time Ui.WaitUntil polls.
            Ui.WaitUntil(() => run.Call(condition), "timed out");
        }

        static TreeNode Model(ProgramRun run, string strModel)
        {
            // First node with that text at any depth; First throws when there is none.
            return Nodes(run.Tree.Nodes).First(tn => tn.Text == strModel);
        }

        /// <summary>
        /// Lazy pre-order walk: each node is yielded before its children.
        /// </summary>
        static IEnumerable<TreeNode> Nodes(TreeNodeCollection tnc)
        {
            foreach (TreeNode tn in tnc)
            {
                yield return tn;
                foreach (TreeNode tnChild in Nodes(tn.Nodes))
                {
                    yield return tnChild;
                }
            }
        }

        // "OS/language" of the checked language nodes under a model
        static string[] Languages(TreeNode tnModel)
        {
            TriStateTreeView tv = (TriStateTreeView)tnModel.TreeView;
            // Leaves that are fully checked, each with its parent OS node, as in "Windows 10
            // (64-bit)/English - International".
            return Nodes(tnModel.Nodes).Where(tn => tn.Nodes.Count == 0 && tv.GetChecked(tn) == TriStateTreeView.CheckState.Checked)
                .Select(tn => tn.Parent.Text + "/" + tn.Text).ToArray();
        }

        static string[] CheckedModels(ProgramRun run)
        {
            // Model nodes are named "ProductModel"; only fully checked ones count, sorted by text.
            return run.Call(() => Nodes(run.Tree.Nodes).Where(tn => tn.Name == "ProductModel" && run.Tree.GetChecked(tn) == TriStateTreeView.CheckState.Checked)
                .Select(tn => tn.Text).OrderBy(s => s).ToArray());
        }

        static ListView List(ProgramRun run, string strName)
        {
            // Searches every nested control; [0] throws when there is no control of that name.
            return run.Call(() => (ListView)run.Form.Controls.Find(strName, true)[0]);
        }

        static int ColumnIndex(ListView lv, string strHeader)
        {
            return lv.Columns.Cast<ColumnHeader>().First(ch => ch.Text == strHeader).Index;
        }

        static string[] Ids(ProgramRun run, ListView lv)
        {
            // The ID column is found by its header, so where the column sits does not matter.
            return run.Call(() => lv.Items.Cast<ListViewItem>().Select(lvi => lvi.SubItems[ColumnIndex(lv, "QuaraTix #")].Text).ToArray());
        }

        static string[] CheckedIds(ProgramRun run, ListView lv)
        {
            return run.Call(() => lv.CheckedItems.Cast<ListViewItem>().Select(lvi => lvi.SubItems[ColumnIndex(lv, "QuaraTix #")].Text).ToArray());
        }

        static ListViewItem Row(ListView lv, string strId)
        {
            // First row with that ID; First throws when there is none.
            return lv.Items.Cast<ListViewItem>().First(lvi => lvi.SubItems[ColumnIndex(lv, "QuaraTix #")].Text == strId);
        }

        // Selects that row only
        static int Select(ListView lv, string strId)
        {
            foreach (ListViewItem lvi in lv.Items)
            {
                // Every other row is deselected. It returns 0 so that it can be the result of
                // run.Call.
                lvi.Selected = (lvi == Row(lv, strId));
            }
            return 0;
        }

        static string Cell(ProgramRun run, ListView lv, string strId, string strHeader)
        {
            // Reads one cell by the row's ID and the column's header.
            return run.Call(() => Row(lv, strId).SubItems[ColumnIndex(lv, strHeader)].Text);
        }

        // stubs/bin on the PATH, as the start command puts it, with the stand-in viewer's log in a
        // temp folder of its own
        sealed class StandInViewer : IDisposable
        {
            readonly ServerFixture m_server;
            /// <summary>
            /// Folder for the explorer log, removed on Dispose.
            /// </summary>
            readonly TempFolder m_tfLog = new TempFolder();
            /// <summary>
            /// PATH and TMPDIR as they were, to be restored on Dispose.
            /// </summary>
            readonly string m_strPath = Environment.GetEnvironmentVariable("PATH");
            readonly string m_strTmpDir = Environment.GetEnvironmentVariable("TMPDIR");

            public StandInViewer(ServerFixture server)
            {
                m_server = server;
                // Puts the bin folder beside the server directory first on PATH, so the program
                // finds that explorer.exe before any other.
                Environment.SetEnvironmentVariable("PATH", Path.GetFullPath(Path.Combine(server.ServerDirectory, "..", "bin")) + Path.PathSeparator + m_strPath);
                // TMPDIR points at the log folder, and Opened reads explorer.log from there.
                Environment.SetEnvironmentVariable("TMPDIR", m_tfLog.Path);
            }

            // What explorer.exe was asked to open
            public string[] Opened
            {
                get
                {
                    string strLog = m_tfLog.Combine("explorer.log");
                    // No log yet means nothing was opened: an empty array.
                    return File.Exists(strLog) ? File.ReadAllLines(strLog) : new string[0];
                }
            }

            // The release notes and the CVA file of the row open in the viewer, as the server has them
            public void AssertViews(ProgramRun run, ListView lv, string strId, string strReleaseNotesItem, string strCvaItem)
            {
                run.Call(() =>
                {
                    return Select(lv, strId);
                });
                // The file opened for the release notes must hold what the server serves for that
                // row's ID.
                Assert.Equal(File.ReadAllText(m_server.Served("pub/quaratix/sp" + strId + ".html")), File.ReadAllText(View(run, strReleaseNotesItem)));
                Assert.Equal(File.ReadAllText(m_server.Served("pub/quaratix/sp" + strId + ".cva")), File.ReadAllText(View(run, strCvaItem)));
            }

            // Clicks the menu item and returns what the viewer was then asked to open
            public string View(ProgramRun run, string strItem)
            {
                // Counts the log lines before the click, waits for a new one, then returns the
                // last line.
                int iOpened = Opened.Length;
                run.Call(() => Click(run, strItem));
                WaitUntil(run, () => Opened.Length > iOpened);
                return Opened.Last();
            }

            public void Dispose()
            {
                // Puts back the environment of the whole process before deleting the log folder.
                Environment.SetEnvironmentVariable("PATH", m_strPath);
                Environment.SetEnvironmentVariable("TMPDIR", m_strTmpDir);
                m_tfLog.Dispose();
            }
        }
    }
}
