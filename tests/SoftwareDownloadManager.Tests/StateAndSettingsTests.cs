/*
 * Tests write settings, history, override, defaults, list and scheme files, then read them back,
 * each inside its own TempFolder so every test starts from an empty directory. Most tests write
 * with one instance and read with a fresh one, so values must reach the disk and not just live in
 * memory. Some tests first seed a file with TempFolder.File to check how older or malformed
 * content is read. The scheme test builds a small control tree on a Form to check how nested,
 * tagged strips are coloured.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using IXVEVO.Libraries.TextLog;
using Xunit;

namespace SoftwareDownloadManager.Tests
{
    public class StateAndSettingsTests
    {
        [Fact]
        public void SettingsAreSavedAndReadBackWithTheProxyPasswordEncrypted()
        {
            using (TempFolder tmp = new TempFolder())
            {
                // As formMain's SaveApplicationSettings does
                SettingsClass scSave = new SettingsClass(tmp.Path, new LogClass());
                scSave.ProxyOption = (int)SettingsClass.EnumProxyOption.UseCustomProxy;
                scSave.HttpProxyServer = "proxy.localhost";
                scSave.ProxyLoginRequired = true;
                scSave.ProxyUserPassword = "s3cret";
                scSave.SwitchToUpdateMode = true;
                // CreateSettingsDatabase runs after the properties are set and before the save;
                // FlushToSettingsFile is what writes the file that the next instance reads.
                scSave.CreateSettingsDatabase();
                scSave.SaveSettingsFromSettingsFile(false);
                scSave.AddFilenameToMRUList("b.sdm");
                scSave.AddFilenameToMRUList("a.sdm");
                scSave.FlushToSettingsFile();
                // This only checks that the plain password text is absent from the file; the read
                // below proves the stored form decrypts back to the same text.
                Assert.DoesNotContain("s3cret", File.ReadAllText(scSave.Filename));

                // As ReadApplicationSettings does
                SettingsClass scRead = new SettingsClass(tmp.Path, new LogClass());
                // A fresh instance is used so that nothing set on scSave can leak into the values
                // read.
                scRead.CopySettingsFileIfNecessary();
                scRead.ReadSettingsFromSettingsFile();
                Assert.Equal((int)SettingsClass.EnumProxyOption.UseCustomProxy, scRead.ProxyOption);
                Assert.Equal("proxy.localhost", scRead.HttpProxyServer);
                // HttpProxyPort was never set, so 8080 is the default the read falls back to.
                Assert.Equal("8080", scRead.HttpProxyPort);
                Assert.True(scRead.ProxyLoginRequired);
                Assert.Equal("s3cret", scRead.ProxyUserPassword);
                // Update mode without the personal-mode switch (older files) turns that switch on
                Assert.True(scRead.SwitchToSMBMode);
                // No data directory was stored, so SSMDataDirectory defaults to an SSMData folder
                // under the settings path.
                Assert.Equal(Path.Combine(tmp.Path, "SSMData"), scRead.SSMDataDirectory);
                // Entries come back in the order they were added, b then a, and an empty string
                // marks the end of the list.
                Assert.Equal("b.sdm", scRead.GetFirstFilenameInMRUList());
                Assert.Equal("a.sdm", scRead.GetNextFilenameInMRUList());
                Assert.Equal("", scRead.GetNextFilenameInMRUList());
            }
        }

        [Fact]
        public void LegacyProxySettingsFileIsTakenOverAndBadValuesKeepTheirDefaults()
        {
            using (TempFolder tmp = new TempFolder())
            {
                // The legacy file holds ProxyOption 7, which lies outside the enum, and a
                // non-numeric log count; only the port 3128 is a usable value.
                tmp.File("ProxySettings.xml", "<NewDataSet><ProxySettings><ProxyOption>7</ProxyOption><HttpProxyPort>3128</HttpProxyPort>" +
                    "</ProxySettings><Log><NumberOfLogFilesToKeep>many</NumberOfLogFilesToKeep></Log></NewDataSet>");
                SettingsClass sc = new SettingsClass(tmp.Path, new LogClass());
                sc.CopySettingsFileIfNecessary();
                sc.ReadSettingsFromSettingsFile();

                // After CopySettingsFileIfNecessary the legacy file is gone and the settings file
                // exists in its place.
                Assert.True(File.Exists(sc.Filename));
                Assert.False(File.Exists(sc.ProxyFilename));
                Assert.Equal("3128", sc.HttpProxyPort);
                // Option 7 is rejected and the default UseIEProxySetting stays; likewise "many"
                // leaves the log count at 10.
                Assert.Equal((int)SettingsClass.EnumProxyOption.UseIEProxySetting, sc.ProxyOption);
                Assert.Equal(10, sc.NumberOfLogFilesToKeep);
            }
        }

        [Fact]
        public void HistoryRecordsAreAddedSavedAndReloaded()
        {
            using (TempFolder tmp = new TempFolder())
            {
                // Constructing the class loads History.xml from the folder if it exists; here none
                // does yet.
                HistoryClass hc = new HistoryClass(tmp.Path, new LogClass());
                int iId;
                Assert.True(hc.AddDownloadTableRecord("12345", "Audio Driver", "1.2.3", "Critical", "Driver - Audio", 5242880, "English",
                    "Windows 10 (64-bit)", "Model A100", new DateTime(2024, 1, 10), "ftp://localhost/pub/quaratix/sp12345.exe",
                    @"C:\QuaraTixDownloadDirectory", "Downloaded", out iId));
                // Ids start at 1 in an empty history.
                Assert.Equal(1, iId);
                hc.AddDownloadTableRecord("12346", "BIOS", "F.20", "Recommended", "BIOS", 1000, "", "", "", DateTime.Today, "", "", "Downloaded", out iId);
                hc.SaveHistoryFileIfNecessary();

                // The next run goes on numbering after the saved records
                HistoryClass hcReload = new HistoryClass(tmp.Path, new LogClass());
                hcReload.AddDownloadTableRecord("12347", "Video", "2.0", "Routine", "Driver - Graphics", 0, "", "", "", DateTime.Today, "", "", "Failed", out iId);
                // Two records were saved, so the reloaded history goes on at 3.
                Assert.Equal(3, iId);
                hcReload.SaveHistoryFileIfNecessary();

                DataSet ds = new DataSet();
                ds.ReadXml(hcReload.HistoryFilename);
                DataRow dr = ds.Tables["Download"].Rows[0];
                Assert.Equal(3, ds.Tables["Download"].Rows.Count);
                Assert.Equal("Audio Driver", dr["Name"]);
                // Size is stored in kilobytes with a group separator: 5242880 / 1024 = 5120,
                // written as 5,120.
                Assert.Equal("5,120", dr["Size"]);
                // DateReleased reads back as a DateTime, so the column type survives the XML file.
                Assert.Equal(new DateTime(2024, 1, 10), dr["DateReleased"]);
                Assert.Equal("Failed", ds.Tables["Download"].Rows[2]["Status"]);

                // An emptied history removes its file
                hcReload.ClearHistoryDatabase();
                hcReload.SaveHistoryFileIfNecessary();
                // Saving an empty history deletes the file and does not write an empty one.
                Assert.False(File.Exists(hcReload.HistoryFilename));
            }
        }

        [Fact]
        public void HistoryFileWithoutStatusGetsDownloaded()
        {
            using (TempFolder tmp = new TempFolder())
            {
                // The seeded record has no Status element; loading fills it in as Downloaded and
                // counts as a change, since the save below writes it out.
                tmp.File("History.xml", "<NewDataSet><Download><Id>12345</Id><Name>Audio</Name></Download></NewDataSet>");
                HistoryClass hc = new HistoryClass(tmp.Path, new LogClass());
                hc.SaveHistoryFileIfNecessary();

                DataSet ds = new DataSet();
                ds.ReadXml(hc.HistoryFilename);
                Assert.Equal("Downloaded", ds.Tables["Download"].Rows[0]["Status"]);
            }
        }

        [Fact]
        public void OverrideFileValuesOverrideTheDefaultsAndABadNumberKeepsTheDefault()
        {
            using (TempFolder tmp = new TempFolder())
            {
                // The leading semicolon comments SystemModelName out, LCID is given as hexadecimal
                // text, and AllowBiosAutoInstall gets the non-numeric value yes.
                tmp.File("Override.ini", "[System]\nSystemId=30C5\n;SystemModelName=Commented Out\nLCID=0409\n" +
                    "[Catalog]\nUpdateFilename=ProductCatalogUpdate_Multi.xml\n" +
                    "[Debug]\nDebugForceUseHttp=1\nKeepConnectionAlive=0\nAllowBiosAutoInstall=yes\n");
                // The constructor reads Override.ini from the given folder.
                OverrideClass oc = new OverrideClass(tmp.Path, new LogClass());

                Assert.Equal("30C5", oc.SystemId);
                Assert.Equal("", oc.SystemModelName);
                // 0409 is read as hex, giving 0x409 (1033), not decimal 409.
                Assert.Equal(0x409, oc.LCID);
                Assert.Equal("ProductCatalogUpdate_Multi.xml", oc.UpdateOverrideFilename);
                Assert.True(oc.DebugForceUseHttp);
                Assert.False(oc.KeepConnectionAlive);
                // As the test name says, the bad value yes keeps the default, which this asserts
                // is true.
                Assert.True(oc.AllowBiosAutoInstall);
                Assert.False(oc.DebugForceCatalogDownload);
                string strOverrides;
                oc.GetOverrideSettings(out strOverrides);
                // The summary lists each key with its raw text in brackets and leaves out keys
                // that are commented out.
                Assert.Contains("DebugForceUseHttp: [1]", strOverrides);
                Assert.DoesNotContain("SystemModelName", strOverrides);
            }
        }

        [Fact]
        public void OverrideSampleFileChangesNothingUntilAKeyIsSwitchedOn()
        {
            using (TempFolder tmp = new TempFolder())
            {
                OverrideClass oc = new OverrideClass(tmp.Path, new LogClass());
                // No Override.ini exists yet, so this writes the sample file.
                oc.GenerateOverrideFilenameIfNecessary();
                Assert.True(oc.OverrideFileExists);

                OverrideClass ocSample = new OverrideClass(tmp.Path, new LogClass());
                // Reading the generated sample gives the same values as having no file at all,
                // because every key in it is inactive.
                Assert.Equal("", ocSample.SystemId);
                Assert.False(ocSample.DebugForceUseLocalCatalog);
                Assert.True(ocSample.KeepConnectionAlive);

                // The setter uncomments the sample line and writes the value
                ocSample.DebugForceUseLocalCatalog = true;
                // A fresh instance sees the change, so the setter writes to disk at once.
                Assert.True(new OverrideClass(tmp.Path, new LogClass()).DebugForceUseLocalCatalog);
            }
        }

        [Fact]
        public void DefaultsFileReadsTheDriverPackDefaults()
        {
            using (TempFolder tmp = new TempFolder())
            {
                DefaultsFile df = new DefaultsFile(tmp.File("DPBDefaults.ini",
                    "[Setup]\nFormat=zip\nName=Fleet Pack\nAuthor=IT\nOsBitness=wt64\nInputDirectory=C:\\In\n"));
                Assert.Equal("zip", df.Format);
                Assert.Equal("Fleet Pack", df.Name);
                Assert.Equal("IT", df.Author);
                // The text wt64 maps to the enum member of the same name.
                Assert.Equal(DefaultsFile.OsBitnessValue.wt64, df.OsBitness);
                Assert.Equal("C:\\In", df.InputDirectory);
                // No output directory: the user's documents folder
                Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.Personal), df.OutputDirectory);

                df.OutputDirectory = tmp.Path;
                Assert.Equal(tmp.Path, new DefaultsFile(df.Filename).OutputDirectory);
                // With no filename nothing is read, and Format stays empty.
                Assert.Equal("", new DefaultsFile().Format);
            }
        }

        [Fact]
        public void QuaraTixListYieldsItsIdsInOrder()
        {
            using (TempFolder tmp = new TempFolder())
            {
                // The list has a blank line, padding spaces and mixed CRLF and LF endings; the
                // reads below skip the blank line and trim the spaces.
                QuaraTixListClass qlc = new QuaraTixListClass(tmp.File("list.txt", "12345\r\n\r\n 12346 \n12347\n"), new LogClass());
                string strId;
                foreach (string strExpected in new[] { "12345", "12346", "12347" })
                {
                    // As the list download does: take the id, then move on
                    Assert.True(qlc.GetNextQuaraTixFromList(out strId));
                    Assert.Equal(strExpected, strId);
                    // The index is advanced by the caller between reads.
                    qlc.m_iIndex++;
                }
                // Past the last id the read returns false.
                Assert.False(qlc.GetNextQuaraTixFromList(out strId));

                // A missing list file also yields false and does not throw.
                Assert.False(new QuaraTixListClass(tmp.Combine("missing.txt"), new LogClass()).GetNextQuaraTixFromList(out strId));
            }
        }

        [Fact]
        public void SchemeColoursTheTaggedStripsAndSurvivesSaveAndLoad()
        {
            using (TempFolder tmp = new TempFolder())
            using (Form form = new Form())
            {
                // The scheme sets Control.BackColor, which Mono's ToolStrip hides behind its own
                Control tsTitle = new ToolStrip();
                tsTitle.Tag = "TitleStrip";
                Control tsPlain = new ToolStrip();
                // Green gives the untagged strip a colour that the scheme must reset to the
                // default.
                tsPlain.BackColor = Color.Green;
                Panel panel = new Panel();
                // Nesting the tagged strip in a panel checks that the scheme reaches child
                // controls and not only the form's direct ones.
                panel.Controls.Add(tsTitle);
                form.Controls.Add(panel);
                form.Controls.Add(tsPlain);

                SchemeClass sc = new SchemeClass(new LogClass());
                // The default scheme is saved, then applied through a second instance loaded from
                // that file, so the file format is covered too.
                sc.SaveSchemeToFile(tmp.Combine("scheme.xml"));
                new SchemeClass(new LogClass(), tmp.Combine("scheme.xml")).ApplySchemeToControl(form);

                // The colours are compared with ToArgb because Color equality also compares names,
                // while ToArgb compares only the colour value.
                Assert.Equal(SystemColors.Highlight.ToArgb(), tsTitle.BackColor.ToArgb());
                Assert.Equal(SystemColors.HighlightText.ToArgb(), tsTitle.ForeColor.ToArgb());
                Assert.Equal(Control.DefaultBackColor.ToArgb(), tsPlain.BackColor.ToArgb());
            }
        }
    }
}
