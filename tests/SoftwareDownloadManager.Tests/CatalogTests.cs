/*
 * Checks the catalog reader against two layouts. One is a legacy single file, written inline here,
 * whose models nest their OS, language and QuaraTix rows. The other is the split sample catalog
 * copied from the stubs folder, where each model's details sit in a file of their own named by
 * model id. Each test builds a CatalogClass on a temporary folder, reads the catalog and then
 * queries it. In split catalogs a model's detail file must be loaded with LoadModelDetailDatabase
 * before its index can drive the OS, language and QuaraTix lookups, and Walk renders the whole
 * tree as strings so one assertion covers that chain.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using IXVEVO.Libraries.SDMCatalog;
using IXVEVO.Libraries.TextLog;
using Xunit;

namespace SoftwareDownloadManager.Tests
{
    /// <summary>
    /// Every test builds its own CatalogClass, so no catalog state carries over from one test to
    /// the next.
    /// </summary>
    public class CatalogTests
    {
        // A legacy single-file catalog (schema before 1.0.0.7): models nest their OS, Lang and SP rows
        const string constLegacyCatalog =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
            "<ProductCatalog CatalogVersion=\"1.2.3.4\" SchemaVersion=\"1.0.0.6\" ToolVersion=\"3.0.0.0\" DateReleased=\"2024-01-15\">\n" +
            "  <ProductLine Name=\"Legacy Notebooks\">\n" +
            "    <ProductFamily Name=\"Legacy Series\">\n" +
            "      <ProductModel Name=\"Legacy L100 Notebook PC\" ShortName=\"L100\" SystemID=\"0x91A1\">\n" +
            "        <OS Id=\"1\"><Lang Id=\"1\"><SP Id=\"91001\" S=\"0\" /><SP Id=\"91000\" S=\"1\" /></Lang></OS>\n" +
            "      </ProductModel>\n" +
            "    </ProductFamily>\n" +
            "  </ProductLine>\n" +
            "  <OperatingSystem Id=\"1\" Name=\"Windows 10 (64-bit)\" MSName=\"Microsoft Windows 10 Pro Edition, 64-bit\" SSMName=\"WT64\" OSBase=\"wt64\" />\n" +
            "  <Language Id=\"1\" Name=\"English - International\" LCID=\"0409\" />\n" +
            "  <Quaratix Id=\"91001\" Name=\"Legacy Driver\" Version=\"1.1\" Purpose=\"Critical\" Category=\"Driver - Audio\" Size=\"2048\" SupportedLanguages=\"English\" SupportedOS=\"WT64\" DateReleased=\"2024-01-10\" SSMCompliant=\"true\" COLID=\"COL91\" Url=\"ftp://localhost/pub/quaratix/sp91001.exe\" CvaFileUrl=\"none\" ReleaseNotesUrl=\"none\" />\n" +
            "  <Quaratix Id=\"91000\" Name=\"Legacy Driver\" Version=\"1.0\" Purpose=\"Routine\" Category=\"Driver - Audio\" Size=\"1024\" SupportedLanguages=\"English\" SupportedOS=\"WT64\" DateReleased=\"2023-01-10\" SSMCompliant=\"false\" COLID=\"COL91\" Url=\"ftp://localhost/pub/quaratix/sp91000.exe\" CvaFileUrl=\"none\" ReleaseNotesUrl=\"none\" />\n" +
            "</ProductCatalog>\n";

        // The sample split catalog that the stand-in server zips, copied into {app}\ProductCatalog
        internal static CatalogClass LoadSampleCatalog(TempFolder tmp)
        {
            // Climbs from the test output folder through its parents until one holds the sample
            // catalog, so the helper works however deep the build output sits.
            string strDir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(strDir, "stubs", "server", "catalog", "ProductCatalog")))
            {
                // TrimEnd drops a trailing separator first; with it in place GetDirectoryName
                // would return the same folder and the loop would not rise.
                strDir = Path.GetDirectoryName(strDir.TrimEnd(Path.DirectorySeparatorChar));
            }
            Directory.CreateDirectory(tmp.Combine("ProductCatalog"));
            // Copies every file of the sample folder flat into the new ProductCatalog subfolder;
            // File.Copy does not overwrite, which the fresh temp folder makes harmless.
            foreach (string strFile in Directory.GetFiles(Path.Combine(strDir, "stubs", "server", "catalog", "ProductCatalog")))
            {
                File.Copy(strFile, Path.Combine(tmp.Combine("ProductCatalog"), Path.GetFileName(strFile)));
            }

            // AdjustForSplitCatalog is called before ReadCatalogFromFile and
            // Reload_ProductCatalogXML after a successful read, the same order the reread in
            // SplitSampleCatalogIsReadAndWalked keeps.
            CatalogClass cc = new CatalogClass(tmp.Path, new LogClass());
            cc.AdjustForSplitCatalog("");
            Assert.True(cc.ReadCatalogFromFile());
            cc.Reload_ProductCatalogXML();
            return cc;
        }

        // Walks lines, families, models, OS and languages as the tree does, listing "model/OS/language: QuaraTixs"
        static List<string> Walk(CatalogClass cc, bool bShowLatestQuaraTixs)
        {
            List<string> list = new List<string>();
            foreach (DataRow drLine in cc.GetProductLineRows())
            {
                foreach (DataRow drFamily in cc.GetProductFamilyRowsUnderProductLine(drLine["ProductLine_Id"].ToString()))
                {
                    foreach (DataRow drModel in cc.GetProductModelRowsUnderProductFamily(drFamily["ProductFamily_Id"].ToString()))
                    {
                        // Split catalogs look up OS, language and QuaraTix rows by the index of
                        // the loaded model detail, and legacy catalogs by the row ids of their
                        // nested tables; iIndex stays -1 and unused for legacy.
                        int iIndex = -1;
                        if (!cc.IsLegacyCatalog)
                        {
                            // The detail file has to be loaded before GetIndexFromModelId can give
                            // an index; a model whose file is gone gives -1, as
                            // MissingOrBrokenCatalogFiles shows.
                            Assert.True(cc.LoadModelDetailDatabase(drModel["Id"].ToString()));
                            iIndex = cc.GetIndexFromModelId(drModel["Id"].ToString());
                        }
                        // Legacy models carry no Id attribute in the file, so their child rows are
                        // reached through ProductModel_Id, the column that ties nested rows to
                        // their model.
                        DataRow[] adrOS = cc.IsLegacyCatalog ? cc.GetOSRowsUnderProductModel(drModel["ProductModel_Id"].ToString()) : cc.GetOSRowsUnderProductModel(iIndex);
                        foreach (DataRow drOS in adrOS)
                        {
                            // OS_Id and Lang_Id link child rows to their parent rows, while the Id
                            // columns name the catalog's OS and language entries that
                            // GetOperatingSystemName and GetLanguageName resolve.
                            string strOS_Id = drOS["OS_Id"].ToString();
                            DataRow[] adrLang = cc.IsLegacyCatalog ? cc.GetLangRowsUnderOS(strOS_Id) : cc.GetLangRowsUnderOS(iIndex, strOS_Id);
                            foreach (DataRow drLang in adrLang)
                            {
                                string strLang_Id = drLang["Lang_Id"].ToString();
                                DataRow[] adrSP = cc.IsLegacyCatalog ? cc.GetSPRowsUnderLang(strLang_Id, bShowLatestQuaraTixs) : cc.GetSPRowsUnderLang(iIndex, strLang_Id, bShowLatestQuaraTixs);
                                List<string> listSP = new List<string>();
                                foreach (DataRow drSP in adrSP)
                                {
                                    listSP.Add(drSP["Id"].ToString());
                                }
                                // One line per model, OS and language, e.g. the legacy file gives
                                // a single line whose ids end in 91000,91001.
                                list.Add(string.Format("{0}/{1}/{2}: {3}", drModel["Name"], cc.GetOperatingSystemName(drOS["Id"].ToString()),
                                    cc.GetLanguageName(drLang["Id"].ToString()), string.Join(",", listSP)));
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// GetCatalogVersions reads the header attributes before any full read, and the schema
        /// version found there is what AdjustForSplitCatalog is given; with this value the
        /// single-file layout is kept.
        /// </summary>
        [Fact]
        public void LegacyCatalogIsReadAndWalked()
        {
            using (TempFolder tmp = new TempFolder())
            {
                tmp.File("ProductCatalog.xml", constLegacyCatalog);
                CatalogClass cc = new CatalogClass(tmp.Path, new LogClass());
                Assert.True(cc.GetCatalogVersions());
                Assert.Equal("1.2.3.4", cc.CatalogVersion);
                cc.AdjustForSplitCatalog("1.0.0.6");
                Assert.True(cc.ReadCatalogFromFile());

                Assert.True(cc.IsLegacyCatalog);
                // The legacy QuaraTix elements carry SSMCompliant while the models have no DPB
                // field, and the two flags report exactly that.
                Assert.True(cc.HasSsmCompliantField);
                Assert.False(cc.HasModelDpbCompliantField);
                // Without the latest filter both ids of the same-named driver appear, in ascending
                // id order although the file lists 91001 first; with it only 91001, whose Version
                // is 1.1 against 1.0, is left.
                Assert.Equal(new[] { "Legacy L100 Notebook PC/Windows 10 (64-bit)/English - International: 91000,91001" }, Walk(cc, false));
                Assert.Equal(new[] { "Legacy L100 Notebook PC/Windows 10 (64-bit)/English - International: 91001" }, Walk(cc, true));
                // The only model of the legacy file is found under id 0.
                Assert.Equal("L100", cc.GetShortNameFromModelId("0"));
                Assert.Equal("COL91", cc.GetQuaraTixColidFromId("91000"));
            }
        }

        /// <summary>
        /// After LoadSampleCatalog the file actually read is the model catalog, while
        /// OriginalCatalogFilename still names ProductCatalog.xml at the root of the temp folder.
        /// </summary>
        [Fact]
        public void SplitSampleCatalogIsReadAndWalked()
        {
            using (TempFolder tmp = new TempFolder())
            {
                CatalogClass cc = LoadSampleCatalog(tmp);
                Assert.Equal(cc.ModelCatalogFilename, cc.CatalogFilename);
                Assert.Equal(tmp.Path + @"\ProductCatalog.xml", cc.OriginalCatalogFilename);
                Assert.False(cc.IsLegacyCatalog);
                Assert.Equal("2.1.0.3", cc.CatalogVersion);
                Assert.Equal("1.0.0.11", cc.SchemaVersion);
                Assert.Equal(new DateTime(2024, 3, 1), cc.DateReleased);
                Assert.True(cc.HasModelDpbCompliantField);
                // The sample holds seven QuaraTix records, and the unfiltered walk also gives
                // seven model, OS and language lines.
                Assert.Equal(7, cc.GetQuaraTixIds().Length);

                List<string> listAll = Walk(cc, false);
                Assert.Equal(7, listAll.Count);
                Assert.Contains("Sample A100 Notebook PC/Windows 10 (64-bit)/English - International: 90000,90001,90002,90003,90004", listAll);
                Assert.Contains("Sample A100 Notebook PC/Windows 10 (64-bit)/German: 90001,90006", listAll);
                Assert.Contains("Sample D400 Desktop PC/Windows 7 (64-bit)/German: 90006", listAll);
                // The latest filter drops 90000 from the A100 English line while 90001 to 90004
                // stay.
                Assert.Contains("Sample A100 Notebook PC/Windows 10 (64-bit)/English - International: 90001,90002,90003,90004", Walk(cc, true));
                Assert.Equal("A100", cc.GetShortNameFromModelId("901"));

                // A catalog read again drops the model details read before, so changed files are seen
                File.WriteAllText(tmp.Combine(Path.Combine("ProductCatalog", "902.xml")),
                    "<ProductModel Id=\"902\" Name=\"Sample A200 Notebook PC\" ShortName=\"A200\"><OS Id=\"2\"><Lang Id=\"2\"><SP Id=\"90006\" S=\"0\" /></Lang></OS></ProductModel>");
                Assert.True(cc.ReadCatalogFromFile());
                cc.Reload_ProductCatalogXML();
                Assert.Contains("Sample A200 Notebook PC/Windows 7 (64-bit)/German: 90006", Walk(cc, false));
            }
        }

        /// <summary>
        /// Looks up 90002 field by field through out parameters; the lookups below then cover
        /// single fields, unknown ids and url rewriting.
        /// </summary>
        [Fact]
        public void QuaraTixRecordAndUrlsById()
        {
            using (TempFolder tmp = new TempFolder())
            {
                CatalogClass cc = LoadSampleCatalog(tmp);
                string strName, strVersion, strPurpose, strCategory, strOS, strLanguages, strUrl, strMd5;
                long lSize;
                DateTime dtReleased;
                bool bSSMCompliant, bDPBCompliant;

                Assert.True(cc.GetQuaraTixRecordFromId("90002", out strName, out strVersion, out strPurpose, out strCategory, out lSize, out strOS,
                    out strLanguages, out dtReleased, out bSSMCompliant, out bDPBCompliant, out strUrl, out strMd5));
                // The supported OS list comes back as one comma-separated string, and strMd5 is
                // empty for this record.
                Assert.Equal(new object[] { "Sample Network Driver", "3.2.1", "Critical", "Driver - Network", 2097152L, "WT64, W764", "English", new DateTime(2024, 2, 5), true, true, "ftp://localhost/pub/quaratix/sp90002.exe", "" },
                    new object[] { strName, strVersion, strPurpose, strCategory, lSize, strOS, strLanguages, dtReleased, bSSMCompliant, bDPBCompliant, strUrl, strMd5 });
                Assert.False(cc.GetSSMCompliantFromId("90004"));
                Assert.Equal("BIOS", cc.GetCategoryFromId("90003"));
                Assert.Equal("COL90000", cc.GetQuaraTixColidFromId("90001"));

                // An unknown id makes the record lookup return false with lSize set to -1, and the
                // id-based getters return empty strings.
                Assert.False(cc.GetQuaraTixRecordFromId("99999", out strName, out strVersion, out strPurpose, out strCategory, out lSize, out strOS,
                    out strLanguages, out dtReleased, out bSSMCompliant, out bDPBCompliant, out strUrl, out strMd5));
                Assert.Equal(-1, lSize);
                Assert.Equal("", cc.GetQuaraTixColidFromId("99999"));

                // "none" means no file; ftp:// is rewritten when asked
                Assert.Equal("", cc.GetQuaraTixReleaseNotesUrlFromId("90004"));
                // The rewrite flags are plain properties on the class, so the test clears the
                // HTTPS one before setting HTTP, leaving one rewrite active per lookup.
                cc.ReplaceFtpWithHttps = true;
                Assert.Equal("https://localhost/pub/quaratix/sp90004.cva", cc.GetQuaraTixCvaFileUrlFromId("90004"));
                cc.ReplaceFtpWithHttps = false;
                cc.ReplaceFtpWithHttp = true;
                Assert.Equal("http://localhost/pub/quaratix/sp90001.exe", cc.GetQuaraTixUrlFromId("90001"));

                // The failsafe mirror keeps the host and adds /caps-quaratix once
                string strFailSafe = cc.CalculateFailSafeFilename("ftp://localhost/pub/quaratix/sp90001.exe", true);
                Assert.Equal("ftp://localhost/pub/caps-quaratix/quaratix/sp90001.exe", strFailSafe);
                // Feeding the failsafe url back in returns it unchanged, so the call can be
                // repeated safely on its own output; with false the url passes through as given.
                Assert.Equal(strFailSafe, cc.CalculateFailSafeFilename(strFailSafe, true));
                Assert.Equal("ftp://localhost/pub/quaratix/sp90001.exe", cc.CalculateFailSafeFilename("ftp://localhost/pub/quaratix/sp90001.exe", false));
            }
        }

        [Fact]
        public void ModelOsLanguageAndHardwareLookups()
        {
            using (TempFolder tmp = new TempFolder())
            {
                CatalogClass cc = LoadSampleCatalog(tmp);
                const string constWin10 = "Microsoft Windows 10 Pro Edition, 64-bit";

                // A model by its system id (contained in the list) and the detected model name (containing the short name)
                Assert.Equal("901", cc.GetProductModelFromSystemID("90A2", "Sample A100 Notebook PC", true));
                // Matching ignores case here: 0x90d1 and SAMPLE D400 still find the D400, and with
                // false the model name comes back instead of the id 901 that true gave.
                Assert.Equal("Sample D400 Desktop PC", cc.GetProductModelFromSystemID("0x90d1", "SAMPLE D400", false));
                // System id and name must both agree: 90A2 paired with the A200 name gives no
                // model.
                Assert.Equal("", cc.GetProductModelFromSystemID("90A2", "Sample A200 Notebook PC", true));
                // The family and line lookups go one level up by name; false again asks for the
                // name rather than the id.
                Assert.Equal("Sample Series A", cc.GetProductFamilyFromProductModel("Sample A200 Notebook PC", false));
                Assert.Equal("Sample Desktops", cc.GetProductLineFromProductFamily("Sample Tower D", false));

                // An OS by its Windows name, in the catalog and under one model
                Assert.Equal("1", cc.GetOSNameFromOSMSName(constWin10, true));
                Assert.Equal("WT64", cc.GetSSMOSNameFromOSMSName(constWin10));
                Assert.Equal("w764", cc.GetOSBaseFromOSName("Windows 7 (64-bit)"));
                Assert.Equal("", cc.GetOSBaseFromOSName("Windows 95"));
                // The per-model OS lookups need the model's detail file loaded first; 904 offers
                // Windows 7 and 902 does not, so the second lookup is empty.
                Assert.True(cc.LoadModelDetailDatabase("904"));
                Assert.Equal("Windows 7 (64-bit)", cc.GetOSNameFromOSMSName("Microsoft Windows 7 Professional Edition, 64-bit", "904", false));
                Assert.True(cc.LoadModelDetailDatabase("902"));
                Assert.Equal("", cc.GetOSNameFromOSMSName("Microsoft Windows 7 Professional Edition, 64-bit", "902", false));
                // Under model 904 the Windows 10 row has id 0, its row id in the model file rather
                // than the catalog OS id 1, and that row id is what GetLangIdFromLCID takes.
                string strOS_Id = cc.GetOSIdFromOSMSName(constWin10, "904");
                Assert.Equal("0", strOS_Id);
                Assert.Equal("German", cc.GetLangNameFromLCID("0407", false));
                // 0407, which the catalog names German, has no row under that OS of 904, so the
                // result is empty, while 0409 has row 0.
                Assert.Equal("", cc.GetLangIdFromLCID("0407", strOS_Id, "904"));
                Assert.Equal("0", cc.GetLangIdFromLCID("0409", strOS_Id, "904"));

                // Hardware ids both ways
                DataRow[] adr = cc.GetQuaraTixsFromHardwareId("DEV_90A0");
                // Hardware rows name the QuaraTix in their SP column and the device in HWID; 90000
                // and 90001 both answer DEV_90A0.
                Assert.Equal(new[] { "90000", "90001" }, new[] { adr[0]["SP"].ToString(), adr[1]["SP"].ToString() });
                Assert.Equal(@"PCI\VEN_8086&DEV_90C2", cc.GetHardwareIdsForQuaraTix("90002")[0]["HWID"].ToString());
            }
        }

        [Fact]
        public void VersionComparison()
        {
            CatalogClass cc = new CatalogClass(Path.GetTempPath(), new LogClass());
            Assert.False(cc.IsNewerOrEqualVersion("0.9.0.0", "1.0.0.0"));
            Assert.False(cc.IsNewerOrEqualVersion("1.0.0.8", "1.0.0.9"));
            Assert.True(cc.IsNewerOrEqualVersion("1.0.0.11", "1.0.0.9"));
            Assert.True(cc.IsNewerOrEqualVersion("1.0.0.9", "1.0.0.9"));
            Assert.True(cc.IsNewerOrEqualVersion("2.0.0.0", "1.9.9.9"));

            bool bNewer;
            // CompareLocalToUpdateVersions returns whether both strings could be compared and sets
            // bNewer when the second, the update, is newer; a two-part version such as 2.1 makes
            // it return false.
            Assert.True(cc.CompareLocalToUpdateVersions("2.1.0.3", "2.1.0.10", out bNewer));
            Assert.True(bNewer);
            Assert.True(cc.CompareLocalToUpdateVersions("2.1.0.3", "1.9.0.9", out bNewer));
            Assert.False(bNewer);
            Assert.False(cc.CompareLocalToUpdateVersions("2.1", "2.1.0.3", out bNewer));
        }

        [Fact]
        public void MissingOrBrokenCatalogFiles()
        {
            using (TempFolder tmp = new TempFolder())
            {
                CatalogClass cc = new CatalogClass(tmp.Path, new LogClass());
                Assert.False(cc.GetCatalogVersions());
                Assert.Equal("0.0.0.0", cc.CatalogVersion);
                Assert.False(cc.ReadCatalogFromFile());

                // A truncated file still yields its header attributes, so the versions are read
                // while the full read fails.
                tmp.File("ProductCatalog.xml", "<ProductCatalog CatalogVersion=\"1.0.0.0\" SchemaVersion=\"1.0.0.6\" ToolVersion=\"1.0.0.0\">\n<ProductLine Name=\"x\">");
                Assert.True(cc.GetCatalogVersions());
                Assert.False(cc.ReadCatalogFromFile());
            }
            using (TempFolder tmp = new TempFolder())
            {
                // A split catalog whose model file is missing
                CatalogClass cc = LoadSampleCatalog(tmp);
                // Deleting 903.xml after the catalog load shows that model details are read on
                // demand: loading 903 now fails, its index is -1 and the OS lookup for that index
                // gives null.
                File.Delete(tmp.Combine(Path.Combine("ProductCatalog", "903.xml")));
                Assert.False(cc.LoadModelDetailDatabase("903"));
                Assert.Equal(-1, cc.GetIndexFromModelId("903"));
                Assert.Null(cc.GetOSRowsUnderProductModel(-1));
            }
        }
    }
}
