/*
 * Drives the program's Windows Forms dialogs from the test thread. Each form is opened and checked
 * for layout and texts; then forms are filled as the program fills them, their buttons are
 * pressed, and what they hand back to the configuration, settings and history classes is checked.
 * Private controls are reached by field name through reflection. PumpUntil and PostedToThisThread
 * stand in for a message loop, so events and callbacks posted back by background work run on the
 * test's own thread. Each test keeps its log and files in a TempFolder and disposes the forms it
 * opens.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IXVEVO.Libraries.TextLog;
using IXVEVO.Libraries.TriStateTreeViewComponent;
using Xunit;

namespace SoftwareDownloadManager.Tests
{
    // In the server's collection so that no two of these form tests run at once
    [Collection("Server")]
    public class FormTests
    {
        // A control or component of a form, by its field name
        internal static T Field<T>(object form, string strName)
        {
            // GetField returns null for an unknown name, so a renamed control makes this throw
            // NullReferenceException, and a control of another type throws InvalidCastException,
            // failing the test here.
            return (T)form.GetType().GetField(strName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);
        }

        // Lets the form handle its pending events until the condition holds (or 30 s pass)
        internal static bool PumpUntil(Func<bool> condition)
        {
            // 600 rounds with a 50 ms sleep give the 30 second limit; the loop ends at once if the
            // condition already holds, and the condition is checked once more after the last
            // round.
            for (int i = 0; (i < 600) && !condition(); i++)
            {
                Application.DoEvents();
                // Callbacks queued on a PostedToThisThread context run only if that context is
                // current on this thread; otherwise DoEvents alone does the work.
                PostedToThisThread context = SynchronizationContext.Current as PostedToThisThread;
                if (context != null)
                {
                    context.Run();
                }
                Thread.Sleep(50);
            }
            return condition();
        }

        // What a form's background workers post back runs on the test's thread, as under the
        // program's message loop (Mono's own WinForms context serves the first thread that used it)
        internal sealed class PostedToThisThread : SynchronizationContext
        {
            /// <summary>
            /// Post is called from worker threads while Run drains on the test thread, hence a
            /// concurrent queue.
            /// </summary>
            readonly ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>> m_queue = new ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>>();

            /// <summary>
            /// Only Post is overridden; Send keeps the base behavior of running the callback at
            /// once on the caller's thread.
            /// </summary>
            public override void Post(SendOrPostCallback callback, object state)
            {
                m_queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(callback, state));
            }

            public void Run()
            {
                KeyValuePair<SendOrPostCallback, object> posted;
                // Callbacks posted while draining run in the same pass, because the loop stops
                // only when the queue is empty.
                while (m_queue.TryDequeue(out posted))
                {
                    posted.Key(posted.Value);
                }
            }
        }

        static LogClass OpenLog(TempFolder tmp)
        {
            LogClass log = new LogClass();
            // The log lives in the temp folder and is removed with it.
            log.LogOpen(tmp.Combine("test.log"), false);
            return log;
        }

        // Every visible control has its text, lies inside its parent and overlaps no sibling
        static void AssertLaidOut(Control parent)
        {
            // Holds the visible siblings not docked to fill that were already checked, so each new
            // control is compared with every earlier one.
            List<Control> listShown = new List<Control>();
            foreach (Control control in parent.Controls)
            {
                // Hidden controls are not laid out for the user, and pictures carry no text, so
                // both are skipped along with their children.
                if (!control.Visible || control is PictureBox)
                {
                    continue;
                }
                if (control is Label || control is ButtonBase || control is GroupBox)
                {
                    Assert.False(string.IsNullOrEmpty(control.Text), control.Name + " has no text");
                }
                if (control is ToolStrip)
                {
                    foreach (ToolStripItem item in ((ToolStrip)control).Items)
                    {
                        // Separators are the only tool strip items allowed to have no text.
                        Assert.True(item is ToolStripSeparator || !string.IsNullOrEmpty(item.Text), item.Name + " has no text");
                    }
                }
                // Bounds are in the parent's client coordinates, so Contains fails for any control
                // cut off at an edge; a zero width or height also fails.
                Assert.True(control.Width > 0 && control.Height > 0 && parent.ClientRectangle.Contains(control.Bounds),
                            control.Name + " " + control.Bounds + " is not inside " + parent.Name + " " + parent.ClientRectangle);
                // A list docked to fill takes the room its docked siblings leave, in z-order
                if (control.Dock != DockStyle.Fill)
                {
                    foreach (Control other in listShown)
                    {
                        Assert.False(other.Bounds.IntersectsWith(control.Bounds), control.Name + " overlaps " + other.Name);
                    }
                    listShown.Add(control);
                }
                // Recursion applies the same rules inside group boxes, panels and other
                // containers.
                AssertLaidOut(control);
            }
        }

        static void AssertOpensLaidOut(Form form)
        {
            // Show creates the handle and runs Load; DoEvents lets the layout and queued events
            // finish before anything is checked.
            form.Show();
            Application.DoEvents();
            Assert.False(string.IsNullOrEmpty(form.Text));
            AssertLaidOut(form);
        }

        [Fact]
        public void FormsOpenLaidOutWithTheirTexts()
        {
            using (TempFolder tmp = new TempFolder())
            {
                LogClass log = OpenLog(tmp);
                // An exception in a form's event handlers goes to this handler (FormMode and FormProgress
                // remove their system menu through user32 on Load, which has none under Mono)
                Exception exThrown = null;
                // Captures the last exception from a form's handlers instead of ending the test
                // there; it is subscribed before any form is created.
                ThreadExceptionEventHandler handler = (o, e) => { exThrown = e.Exception; };
                Application.ThreadException += handler;
                try
                {
                    // The using blocks dispose in reverse order, so progress, which was given
                    // about, is disposed before about.
                    using (formAbout about = new formAbout(log) { AboutMode = true })
                    using (formProxyOptions proxy = new formProxyOptions(log))
                    using (formHistory history = new formHistory() { HistoryFilename = tmp.Combine("History.xml") })
                    using (FormInstall install = new FormInstall())
                    using (FormStatus status = new FormStatus(log))
                    using (FormMode mode = new FormMode())
                    using (FormProgress progress = new FormProgress(about, log))
                    {
                        foreach (Form form in new Form[] { about, proxy, history, install, status, mode, progress })
                        {
                            AssertOpensLaidOut(form);
                        }
                        // Four state images, the icons the status rows pick by index, as the
                        // status test does with 0, 1 and 3.
                        Assert.Equal(4, Field<ImageList>(status, "imageList1").Images.Count);
                        // Checked only after every form was shown, so an exception from any form's
                        // Load is caught here.
                        Assert.Null(exThrown);
                        progress.UpdateStatusState("Loading the catalog...");
                        // The label prefixes the given text with "Status: ".
                        Assert.Equal("Status: Loading the catalog...", Field<Label>(progress, "label_Status").Text);
                    }

                    // The options dialog shows each page of its tree in its panel, found by name
                    using (formConfiguration configuration = new formConfiguration(log))
                    {
                        TreeView tree = Field<TreeView>(configuration, "treeView_setting");
                        Panel panel = Field<Panel>(configuration, "panel_setting");
                        Assert.Equal(new[] { "Startup", "Filter", "Display", "Folder Options", "Download Options" },
                                     new[] { tree.Nodes[0].Text, tree.Nodes[1].Text, tree.Nodes[2].Text, tree.Nodes[3].Text, tree.Nodes[4].Text });
                        Assert.Equal(16, Field<CheckedListBox>(configuration, "checkedListBox_CategoryFilter").Items.Count);
                        Assert.Equal(3, Field<ComboBox>(configuration, "comboBox_defaultOperationMode").Items.Count);
                        AssertOpensLaidOut(configuration);
                        // Pages are selected by names that are not all top-level node texts, such
                        // as "OS" or "Proxy", so the lookup must find nodes below the top level
                        // too; each page must fill the panel and be laid out on its own.
                        foreach (string strPage in new[] { "Startup", "OS", "Language", "Category", "Column", "Download", "Unpack", "Thread", "Server", "Proxy" })
                        {
                            configuration.SelectedSettingNode = strPage;
                            Application.DoEvents();
                            Assert.Equal(strPage, configuration.SelectedSettingNode);
                            Assert.NotEmpty(panel.Controls);
                            AssertLaidOut(panel);
                        }
                    }
                }
                finally
                {
                    // Removed in finally so that later tests do not report into this handler.
                    Application.ThreadException -= handler;
                }
            }
        }

        [Fact]
        public void HistoryFormListsTheNewestFiftyRecordsUntilDisplayAll()
        {
            using (TempFolder tmp = new TempFolder())
            {
                HistoryClass hc = new HistoryClass(tmp.Path, OpenLog(tmp));
                int iId;
                // Records get ids 90001 to 90060 and are added oldest first, so record 60 is the
                // newest.
                for (int i = 1; i <= 60; i++)
                {
                    hc.AddDownloadTableRecord((90000 + i).ToString(), "QuaraTix " + i, "1.0", "Recommended", "Driver - Audio", 2048, "English",
                        "Windows 10 (64-bit)", "Model A100", new DateTime(2024, 1, 10), "ftp://localhost/pub/quaratix/sp" + (90000 + i) + ".exe",
                        tmp.Path, "Downloaded", out iId);
                }
                // The form reads the history from the file, so the records must be written before
                // it opens.
                hc.SaveHistoryFileIfNecessary();

                using (formHistory history = new formHistory() { HistoryFilename = hc.HistoryFilename })
                {
                    history.Show();
                    Application.DoEvents();
                    ListView list = Field<ListView>(history, "listView_History");
                    ToolStripButton displayAll = Field<ToolStripButton>(history, "toolStripButton_DisplayAll");

                    // Only the newest 50 of the 60 show, newest first; sub-item 2 holds the name
                    // and sub-item 11 the id.
                    Assert.Equal(50, list.Items.Count);
                    Assert.Equal("QuaraTix 60", list.Items[0].SubItems[2].Text);
                    Assert.Equal("90060", list.Items[0].SubItems[11].Text);
                    Assert.Equal("Download History (last 50 records)", history.Text);
                    Assert.True(displayAll.Enabled);

                    // PerformClick runs the handler at once, so the list is refilled before the
                    // checks: all 60, the oldest last, and the button is disabled because nothing
                    // more is left to show.
                    displayAll.PerformClick();
                    Assert.Equal(60, list.Items.Count);
                    Assert.Equal("QuaraTix 1", list.Items[59].SubItems[2].Text);
                    Assert.Equal("Download History", history.Text);
                    Assert.False(displayAll.Enabled);
                }
            }
        }

        [Fact]
        public void OptionsFormShowsTheConfigurationAndWritesTheChangesBack()
        {
            using (TempFolder tmp = new TempFolder())
            using (TriStateTreeView tree = new TriStateTreeView())
            using (ListView lvRemote = new ListView())
            using (ListView lvLocal = new ListView())
            {
                LogClass log = OpenLog(tmp);
                // The configuration class takes a tree and two list views, which the test creates
                // and disposes itself.
                ConfigurationClass cc = new ConfigurationClass(tree, lvRemote, lvLocal, log);
                cc.DownloadDirectory = tmp.Combine("Downloads");
                cc.m_MaxDownloadNum = 2;
                cc.m_listOSFilter.Add("Windows 10 (64-bit)");
                cc.m_listLanguageFilter.Add("English - International");
                cc.m_listCategoryFilter.Add("Driver - Audio");
                cc.m_listSelectedColumnNames.AddRange(new[] { cc.constName, cc.constVersion, cc.constSize });

                using (formConfiguration form = new formConfiguration(log))
                {
                    // As the program fills the dialog: the catalog's lists, then the configuration
                    foreach (string strOS in new[] { "Windows 10 (64-bit)", "Windows 11 (64-bit)" })
                    {
                        form.AddToAvailableOS(strOS);
                    }
                    form.AddToAvailableLanguage("English - International");
                    form.AddToAvailableCategory("Driver - Audio");
                    // "Download" names the page the dialog should show on opening.
                    cc.TransferToConfigurationForm(form, "Download");
                    form.SelectedSettingNode = "Download";
                    form.Show();
                    Application.DoEvents();

                    TextBox downloadDirectory = Field<TextBox>(form, "textBox_DownloadDirectory");
                    CheckedListBox osFilter = Field<CheckedListBox>(form, "checkedListBox_OSFilter");
                    CheckedListBox categoryFilter = Field<CheckedListBox>(form, "checkedListBox_CategoryFilter");
                    Assert.Equal(tmp.Combine("Downloads"), downloadDirectory.Text);
                    Assert.Contains(downloadDirectory, Field<Panel>(form, "panel_setting").Controls.Cast<Control>());
                    // The OS filter lists the chosen systems, so only the configured OS is
                    // checked.
                    Assert.Equal(new object[] { "Windows 10 (64-bit)" }, osFilter.CheckedItems.Cast<object>());
                    // The category filter works the other way: every category not in the
                    // configuration's list is checked, so of the 16 categories, 15 are checked and
                    // "Driver - Audio" alone is not.
                    Assert.Equal(15, categoryFilter.CheckedItems.Count);
                    Assert.False(categoryFilter.GetItemChecked(categoryFilter.Items.IndexOf("Driver - Audio")));
                    Assert.Equal(2m, Field<NumericUpDown>(form, "numericUpDown_downloadsimultanrious").Value);

                    // A proxy typed with its scheme in capitals loses it, and FTP mirrors HTTP
                    Field<CheckBox>(form, "checkBox_Advanced").Checked = true;
                    Field<TextBox>(form, "textBox_HttpServer").Text = "HTTP://proxy.test";
                    Assert.Equal("proxy.test", Field<TextBox>(form, "textBox_FtpServer").Text);

                    // The user's changes, then OK
                    downloadDirectory.Text = tmp.Combine("Elsewhere");
                    osFilter.SetItemChecked(osFilter.Items.IndexOf("Windows 11 (64-bit)"), true);
                    // Unchecking BIOS adds it to the configuration's category list, which comes
                    // back as BIOS and Driver - Audio.
                    categoryFilter.SetItemChecked(categoryFilter.Items.IndexOf("BIOS"), false);
                    Field<NumericUpDown>(form, "numericUpDown_downloadsimultanrious").Value = 4;
                    // OK sets DialogResult before Close, and the values are read back from the
                    // form's controls after it closed.
                    Field<Button>(form, "button_OK").PerformClick();
                    form.Close();
                    Assert.Equal(DialogResult.OK, form.DialogResult);

                    // The lists come back sorted, and the selected columns come back with the
                    // supersede column appended after the three that were set.
                    cc.TransferFromConfigurationForm(form);
                }
                Assert.Equal(tmp.Combine("Elsewhere"), cc.DownloadDirectory);
                Assert.Equal(new[] { "Windows 10 (64-bit)", "Windows 11 (64-bit)" }, cc.m_listOSFilter);
                Assert.Equal(new[] { "BIOS", "Driver - Audio" }, cc.m_listCategoryFilter);
                Assert.Equal(4m, cc.m_MaxDownloadNum);
                Assert.Equal(new[] { cc.constName, cc.constVersion, cc.constSize, cc.constSupersede }, cc.m_listSelectedColumnNames);
            }
        }

        [Fact]
        public void ProxyFormTakesACustomProxyOnlyWithItsServerAndSavesItToTheSettings()
        {
            using (TempFolder tmp = new TempFolder())
            {
                LogClass log = OpenLog(tmp);
                SettingsClass sc = new SettingsClass(tmp.Path, log);

                using (formProxyOptions form = new formProxyOptions(log))
                {
                    // Every proxy value goes from the settings into the dialog; the default values
                    // are the preset a custom proxy may not keep.
                    form.ProxyOption = sc.ProxyOption;
                    form.HttpProxyServer = sc.HttpProxyServer;
                    form.HttpProxyPort = sc.HttpProxyPort;
                    form.FtpProxyServer = sc.FtpProxyServer;
                    form.FtpProxyPort = sc.FtpProxyPort;
                    form.ProxyLoginRequired = sc.ProxyLoginRequired;
                    form.ProxyUserName = sc.ProxyUserName;
                    form.ProxyUserPassword = sc.ProxyUserPassword;
                    form.DefaultHttpProxyServer = sc.DefaultHttpProxyServer;
                    form.DefaultHttpProxyPort = sc.DefaultHttpProxyPort;
                    form.DefaultProxyUserName = sc.DefaultProxyUserName;
                    form.DefaultProxyPassword = sc.DefaultProxyPassword;
                    form.Show();
                    Application.DoEvents();
                    Button ok = Field<Button>(form, "button_OK");
                    TextBox httpServer = Field<TextBox>(form, "textBox_HttpServer");

                    // A custom proxy still at the preset server is refused
                    Field<RadioButton>(form, "radioButton_CustomProxy").Checked = true;
                    // The refused OK leaves DialogResult at None, and the form is still visible
                    // after Close, so the closing is cancelled as well.
                    ok.PerformClick();
                    form.Close();
                    Assert.True(form.Visible);
                    Assert.Equal(DialogResult.None, form.DialogResult);

                    // The scheme is dropped in any letter case while FTP mirrors HTTP
                    httpServer.Text = "HTTP://proxy.test";
                    Assert.Equal("proxy.test", Field<TextBox>(form, "textBox_FtpServer").Text);

                    // A typed "scheme://host:port" is split into server and port as the box is left
                    httpServer.Text = "http://proxy.test:3128";
                    form.GetType().GetMethod("textBox_HttpServer_Leave", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { httpServer, EventArgs.Empty });
                    Field<CheckBox>(form, "checkBox_ProxyLoginRequired").Checked = true;
                    // The credentials are set through the form's properties rather than its text
                    // boxes.
                    form.ProxyUserName = "jdoe";
                    form.ProxyUserPassword = "pa55";
                    ok.PerformClick();
                    form.Close();
                    Assert.Equal(DialogResult.OK, form.DialogResult);

                    // What the program keeps of an accepted dialog
                    sc.ProxyOption = form.ProxyOption;
                    sc.HttpProxyServer = form.HttpProxyServer;
                    sc.HttpProxyPort = form.HttpProxyPort;
                    sc.FtpProxyServer = form.FtpProxyServer;
                    sc.FtpProxyPort = form.FtpProxyPort;
                    sc.ProxyLoginRequired = form.ProxyLoginRequired;
                    sc.ProxyUserName = form.ProxyUserName;
                    sc.ProxyUserPassword = form.ProxyUserPassword;
                }
                // The settings database must exist before the values are saved into it and
                // flushed; a fresh SettingsClass then reads them from the file alone.
                sc.CreateSettingsDatabase();
                sc.SaveSettingsFromSettingsFile(false);
                sc.FlushToSettingsFile();

                SettingsClass scRead = new SettingsClass(tmp.Path, log);
                scRead.ReadSettingsFromSettingsFile();
                // The port split off the typed server comes back as text, and the FTP server and
                // port equal the HTTP ones.
                Assert.Equal((int)SettingsClass.EnumProxyOption.UseCustomProxy, scRead.ProxyOption);
                Assert.Equal("proxy.test", scRead.HttpProxyServer);
                Assert.Equal("3128", scRead.HttpProxyPort);
                Assert.Equal("proxy.test", scRead.FtpProxyServer);
                Assert.Equal("3128", scRead.FtpProxyPort);
                Assert.True(scRead.ProxyLoginRequired);
                Assert.Equal("jdoe", scRead.ProxyUserName);
                Assert.Equal("pa55", scRead.ProxyUserPassword);
            }
        }

        [Fact]
        public void StatusFormMarksEachRowWithItsInstallStatusAndInstallsTheSelectedOne()
        {
            using (TempFolder tmp = new TempFolder())
            using (FormStatus form = new FormStatus(OpenLog(tmp)))
            {
                // The installer of the second row records that it ran
                string strInstaller = tmp.File("sp90002.exe", "#!/bin/sh\ntouch \"$0.ran\"\n");
                // The script needs its execute bit, and chmod is waited for so the bit is set
                // before any install.
                Process.Start("chmod", "+x " + strInstaller).WaitForExit();

                form.DownloadDirectory = tmp.Path;
                form.QuaraTixPrefix = "sp";
                foreach (string strColumn in new[] { "Status", "Name", "Version", "Priority", "Category", "Size", "Date Released", "QuaraTix #" })
                {
                    form.AddColumnName(strColumn);
                }
                // The first argument is the state image index; "Installed" and "Not allowed" rows
                // are grayed by ColorListViewRows and the "Not installed" row stays white.
                form.AddRow(0, "Installed", "Audio Driver", "1.0", "Critical", "Driver - Audio", "1,024", "2024-01-10", "90001");
                form.AddRow(1, "Not installed", "BIOS", "F.20", "Recommended", "BIOS", "8,192", "2024-02-01", "90002");
                form.AddRow(3, "Not allowed", "Firmware", "2.1", "Routine", "Firmware", "512", "2024-03-01", "90003");
                // Colors are set from the rows already added, so this follows the AddRow calls.
                form.ColorListViewRows();
                form.Show();
                Application.DoEvents();

                ListView list = Field<ListView>(form, "listView_Status");
                Assert.Equal(3, form.Rows);
                Assert.Same(Field<ImageList>(form, "imageList1"), list.StateImageList);
                Assert.Equal(new[] { 0, 1, 3 }, new[] { list.Items[0].StateImageIndex, list.Items[1].StateImageIndex, list.Items[2].StateImageIndex });
                Assert.Equal(new[] { Color.LightGray, Color.White, Color.LightGray }, new[] { list.Items[0].BackColor, list.Items[1].BackColor, list.Items[2].BackColor });

                list.Items[1].Selected = true;
                // Installing the selected row marks it "Unknown" at once and leaves the others
                // alone; the installer is found in the download folder from prefix and number,
                // sp90002.exe.
                Field<ToolStripMenuItem>(form, "toolStripMenuItem_Install").PerformClick();
                Assert.Equal("Unknown", list.Items[1].Text);
                Assert.Equal("Installed", list.Items[0].Text);
                // The installer may finish only later, so the marker file is waited for while the
                // form's events are pumped.
                Assert.True(PumpUntil(() => File.Exists(strInstaller + ".ran")));
            }
        }

        [Fact]
        public void EveryMessageBoxStringIsTextThatFormatsWithTheCounts()
        {
            // Static non-public properties of MessageBoxStrings; only those of type string are
            // checked.
            foreach (PropertyInfo property in typeof(MessageBoxStrings).GetProperties(BindingFlags.Static | BindingFlags.NonPublic))
            {
                if (property.PropertyType == typeof(string))
                {
                    string strText = (string)property.GetValue(null);
                    // string.Format below throws FormatException for a placeholder past {1} or a
                    // stray brace, which fails the test.
                    Assert.False(string.IsNullOrEmpty(strText), property.Name);
                    // ShowAndLogMessage and UpdateStatusState format every message with the counts
                    string.Format(strText, 3, 5);
                }
            }
            // A worked case: 3 fills the downloaded count and 5 the total.
            Assert.Equal("Download complete: 3 of 5 QuaraTixs downloaded", string.Format(MessageBoxStrings.constState_QuaraTixDownloadComplete, 3, 5));
        }
    }
}
