/*
 * Saves a product configuration built on a real tree view and list views, then opens it in a
 * second ConfigurationClass on the same controls and compares every setting, the checked tree node
 * and the list columns. A second test opens a missing file and saves to a path that cannot be
 * written; Dirty tells whether the current settings differ from what a file holds.
 */
using System.IO;
using System.Windows.Forms;
using IXVEVO.Libraries.TextLog;
using IXVEVO.Libraries.TriStateTreeViewComponent;
using Xunit;

namespace SoftwareDownloadManager.Tests
{
    public class ConfigurationTests
    {
        [Fact]
        public void ProductConfigurationIsSavedAndReopened()
        {
            using (TempFolder tmp = new TempFolder())
            using (TriStateTreeView tree = new TriStateTreeView())
            using (ListView lvRemote = new ListView())
            using (ListView lvLocal = new ListView())
            {
                // Builds line, family, model, OS and language nodes; only the Windows 10 language
                // is checked, so it is the one selected product expected after reopening.
                TreeNode model = tree.Nodes.Add("Notebooks").Nodes.Add("Series A").Nodes.Add("Model A100 Notebook PC");
                TreeNode language = model.Nodes.Add("Windows 10 (64-bit)").Nodes.Add("English - International");
                model.Nodes.Add("Windows 11 (64-bit)").Nodes.Add("English - International");
                tree.SetChecked(language, TriStateTreeView.CheckState.Checked);

                ConfigurationClass cc = new ConfigurationClass(tree, lvRemote, lvLocal, new LogClass());
                cc.DownloadDirectory = tmp.Combine("Downloads");
                cc.ServerOption = 2;
                cc.DownloadURL = tmp.Path;
                cc.DownloadPass = "s3cret";
                cc.DPBFormat = "zip";
                cc.EEPName = "fleet";
                cc.EEPPass = "eep";
                cc.m_listOSFilter.Add("Windows 10 (64-bit)");
                cc.m_listCategoryFilter.Add("Driver - Audio");
                cc.m_listSelectedColumnNames.AddRange(new[] { cc.constName, cc.constVersion, cc.constSize });
                cc.SaveProductConfiguration(tmp.Combine("fleet.sdm"));
                // The download password must not appear as plain text in the saved file, yet
                // reopening gives it back.
                Assert.DoesNotContain("s3cret", File.ReadAllText(tmp.Combine("fleet.sdm")));

                ConfigurationClass ccOpen = new ConfigurationClass(tree, lvRemote, lvLocal, new LogClass());
                ccOpen.OpenProductConfiguration(tmp.Combine("fleet.sdm"));
                Assert.True(ccOpen.Loaded);
                Assert.False(ccOpen.Dirty);
                Assert.Equal(tmp.Combine("Downloads"), ccOpen.DownloadDirectory);
                Assert.Equal(2, ccOpen.ServerOption);
                Assert.Equal(tmp.Path, ccOpen.DownloadURL);
                Assert.Equal("s3cret", ccOpen.DownloadPass);
                Assert.Equal("zip", ccOpen.DPBFormat);
                Assert.Equal("fleet", ccOpen.EEPName);
                Assert.Equal("eep", ccOpen.EEPPass);
                Assert.Equal(new[] { "Windows 10 (64-bit)" }, ccOpen.m_listOSFilter);
                Assert.Equal(new[] { "Driver - Audio" }, ccOpen.m_listCategoryFilter);
                // Selected products come back as the checked node's FullPath, and an empty string
                // ends the iteration, so the unchecked Windows 11 language is never returned.
                Assert.Equal(language.FullPath, ccOpen.GetFirstSelectedProduct());
                Assert.Equal("", ccOpen.GetNextSelectedProduct());

                // The required columns are added to the saved ones
                ccOpen.CreateColumnsInListViews(lvRemote, ccOpen.m_listSelectedColumnNames);
                // The saved columns were name, version and size; size keeps index 2, the QuaraTix
                // number column is placed after those three, and the Supported OS column stays
                // out.
                Assert.Equal(2, ccOpen.GetColumnIndex(lvRemote, "size (kb)"));
                Assert.True(ccOpen.GetColumnIndex(lvRemote, ccOpen.constQuaraTixNumber) > 2);
                Assert.Equal(-1, ccOpen.GetColumnIndex(lvRemote, ccOpen.constSupportedOS));
            }
        }

        [Fact]
        public void MissingConfigurationFileLeavesTheDefaultsAndIsDirty()
        {
            using (TempFolder tmp = new TempFolder())
            using (TriStateTreeView tree = new TriStateTreeView())
            using (ListView lv = new ListView())
            {
                // One list view serves as both the remote and the local list here.
                ConfigurationClass cc = new ConfigurationClass(tree, lv, lv, new LogClass());
                cc.OpenProductConfiguration(tmp.Combine("missing.sdm"));
                // Opening a missing file keeps the defaults and marks them as unsaved.
                Assert.True(cc.Dirty);
                Assert.Equal(@"C:\QuaraTixDownloadDirectory", cc.DownloadDirectory);
                Assert.Equal(new[] { "English - International" }, cc.m_listLanguageFilter);

                // A save that cannot be written leaves the changes unsaved
                cc.SaveProductConfiguration(tmp.Combine("missing/fleet.sdm"));
                Assert.True(cc.Dirty);
            }
        }
    }
}
