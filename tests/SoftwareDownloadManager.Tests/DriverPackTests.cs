/*
 * Exercises the driver pack builder end to end in a temporary folder. It builds zipped packages
 * with CVA files beside them, unpacks the driver directories of each compliant package for one OS
 * into an input folder, then runs the analyze and build background workers and checks the lists,
 * counts and copied files they leave. The build must come after the analyze, because it is given
 * the CVA filenames of the analyze's candidates. A second test checks how compliance and per-OS
 * driver paths are read from a CVA, or from a DPB file staged beside it.
 */
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Threading;
using HP.Client.CompressedFile;
using IXVEVO.Libraries.Cva;
using IXVEVO.Libraries.DriverPackBuilder;
using IXVEVO.Libraries.TextLog;
using Microsoft.Deployment.Compression.Zip;
using Xunit;

namespace SoftwareDownloadManager.Tests
{
    public class DriverPackTests
    {
        /// <summary>
        /// Builds CVA text from a title, the DPB_Compliant value and the raw lines of the
        /// Devices_INFPath section. Nothing is appended after strPaths, so each of its entries must
        /// end with its own newline, as the callers' strings do.
        /// </summary>
        static string Cva(string strTitle, string strCompliant, string strPaths)
        {
            return "[Software Title]\nUS=" + strTitle + "\n[General]\nVersion=1.0\nType=Driver\nCategory=Driver - Audio\n" +
                   "[Private]\nDPB_Compliant=" + strCompliant + "\n[Devices_INFPath]\n" + strPaths;
        }

        // A QuaraTix as the server holds it: a zip with its drivers per OS, and its CVA beside it
        static string MakeQuaraTix(TempFolder tmp, string strId, string strCva, params string[] astrEntries)
        {
            // The package keeps the id as its base name, so its .exe and .cva differ only in
            // extension, which the unpack relies on through Path.ChangeExtension.
            string strExe = tmp.Combine(strId + ".exe");
            string strContent = tmp.Combine(strId + "_content");
            foreach (string strEntry in astrEntries)
            {
                // An entry such as "src/WT64/x64/a.sys" needs its parent folders before the write;
                // each file's text is its own relative path, so the copied files can be told
                // apart.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(strContent, strEntry)));
                File.WriteAllText(Path.Combine(strContent, strEntry), strEntry);
            }
            // Packs the whole content folder into a zip under the .exe name, which
            // CompressedFileAccess opens during the unpack.
            new ZipInfo(strExe).Pack(strContent);
            tmp.File(strId + ".cva", strCva);
            return strExe;
        }

        /// <summary>
        /// Starts a worker and blocks until it completes, failing if the worker ended with an
        /// exception or took longer than 20 seconds. The handler sets the event, so it must be
        /// attached before RunWorkerAsync; each call adds one more handler, so each worker is run
        /// only once.
        /// </summary>
        static void Run(BackgroundWorker bw, object argument)
        {
            ManualResetEvent done = new ManualResetEvent(false);
            bw.RunWorkerCompleted += (s, e) => { Assert.Null(e.Error); done.Set(); };
            bw.RunWorkerAsync(argument);
            Assert.True(done.WaitOne(20000));
        }

        [Fact]
        public void AnalyzeAndBuildCollectTheDriversOfOneOsIntoThePackWithReadmeCsvAndManifest()
        {
            using (TempFolder tmp = new TempFolder())
            {
                LogClass log = new LogClass();
                log.LogOpen(tmp.Combine("sdm.log"), false);
                DpbClass dpb = new DpbClass(log);
                dpb.Name = "Test: Pack";
                dpb.OsBitness = dpb.OsBitnessText = "wt64";
                dpb.InputDirectory = tmp.Combine("upk");
                // Level1 is the build folder named after the pack, with invalid characters
                // replaced and spaces turned into underscores: "Test: Pack" ends as "Test_Pack",
                // as the later check on Level2 shows.
                dpb.Level1 = Path.Combine(tmp.Combine("build"), DpbClass.ReplaceInvalidCharacters(dpb.Name).Replace(' ', '_'));
                dpb.Level2 = Path.Combine(dpb.Level1, DpbClass.eOsBitness.wt64.ToString());
                Directory.CreateDirectory(dpb.Level2);
                // A BackgroundWorker throws from ReportProgress unless this is set, so it is
                // turned on before the analyze runs.
                dpb.backgroundWorker_Analyze.WorkerReportsProgress = true;

                // sp1 holds its drivers below src\, sp3 without it; sp2 is not for driver packs; sp4 names a missing directory
                string[] astrExes =
                {
                    MakeQuaraTix(tmp, "sp1", Cva("Audio", "1", "WT64_INFPath=src\\WT64\nW732_INFPath=src\\W732\n"), "src/WT64/a.inf", "src/WT64/x64/a.sys", "src/W732/b.inf", "setup.exe"),
                    MakeQuaraTix(tmp, "sp2", Cva("Tool", "0", "WT64_INFPath=.\n"), "tool.exe"),
                    MakeQuaraTix(tmp, "sp3", Cva("Video", "1", "WT64_INFPath=src\\Video\n"), "Video/v.inf"),
                    MakeQuaraTix(tmp, "sp4", Cva("Lan", "1", "WT64_INFPath=src\\Lan\n"), "Wlan/l.inf"),
                };

                // The unpack: the driver directories of each compliant QuaraTix, retried without "src\"
                foreach (string strExe in astrExes)
                {
                    // Each package gets a folder named after its id under the input directory,
                    // with its CVA copied in, even when nothing else is extracted.
                    string strDir = Path.Combine(dpb.InputDirectory, Path.GetFileNameWithoutExtension(strExe));
                    Directory.CreateDirectory(strDir);
                    CvaFile cva = new CvaFile(log, Path.ChangeExtension(strExe, "cva"));
                    File.Copy(cva.Filename, Path.Combine(strDir, Path.GetFileName(cva.Filename)));
                    CompressedFileAccess cfa = new CompressedFileAccess(strExe);
                    cfa.Open(false);
                    int iFiles;
                    // GetDpbPaths gives only the paths for the set OS (wt64 here), so the W732
                    // path of sp1 is never extracted.
                    foreach (string strPath in dpb.GetDpbPaths(cva))
                    {
                        // Non-compliant packages such as sp2 are skipped by the short-circuit.
                        // When extracting a path fails, the same path without "src\" is tried:
                        // sp3's "src\Video" is found as "Video", while sp4's "src\Lan" fails both
                        // ways and leaves only its CVA.
                        if (cva.Key_Private_DPBCompliant && !cfa.ExtractAllFromPath(strDir, strPath, out iFiles))
                            cfa.ExtractAllFromPath(strDir, strPath.Replace("src\\", ""), out iFiles);
                    }
                    cfa.Close();
                }
                // setup.exe lies outside every driver path, so only the driver directories may
                // have been unpacked.
                Assert.False(File.Exists(Path.Combine(dpb.InputDirectory, "sp1", "setup.exe")));

                // Analyze sorts the unpacked folders: the three compliant ones become candidates
                // in id order, even sp4 with no drivers, sp2 is rejected, and a candidate's Name
                // comes from the CVA title.
                Run(dpb.backgroundWorker_Analyze, null);
                Assert.Equal(new[] { "sp1", "sp3", "sp4" }, dpb.ListCandidateQuaraTixs.ConvertAll(br => br.QuaraTixID).ToArray());
                Assert.Equal("sp2", Assert.Single(dpb.ListRejectedQuaraTixs).QuaraTixID);
                Assert.Equal("Audio", dpb.ListCandidateQuaraTixs[0].Name);

                // The build takes the candidates' CVA filenames; sp1 and sp3 are copied, while sp4
                // is counted as not in the pack and its missing directory is recorded.
                Run(dpb.backgroundWorker_Build, dpb.ListCandidateQuaraTixs.ConvertAll(br => br.CvaFilename).ToArray());
                Assert.Equal(2, dpb.QuaraTixsInDriverPack);
                Assert.Equal(1, dpb.QuaraTixsNotInDriverPack);
                Assert.Equal(tmp.Combine("build/Test_Pack/wt64"), dpb.Level2);
                Assert.True(File.Exists(Path.Combine(dpb.Level2, "sp1", "src", "WT64", "x64", "a.sys")));
                Assert.True(File.Exists(Path.Combine(dpb.Level2, "sp3", "src", "Video", "v.inf")));
                // Only the directory for the set OS is copied, so the W732 tree of sp1 does not
                // reach the pack.
                Assert.False(Directory.Exists(Path.Combine(dpb.Level2, "sp1", "src", "W732")));
                Assert.Equal("src\\Lan", Assert.Single(dpb.ListDirectoriesNotInDriverPack).DpbDirectory);

                // The form turns the directory records into summary lines, then has the files written
                foreach (DpbClass.DriverPackRecord dpr in dpb.ListDirectoriesInDriverPack)
                    dpb.ListSuccessfulDirectories.Add(new DpbClass.SummaryRecord { Status = "Success", Name = "Audio \"HD\"", QuaraTixID = Path.GetFileNameWithoutExtension(dpr.CvaFilename), DpbDirectory = dpr.DpbDirectory });
                dpb.ListFailedDirectories.Add(new DpbClass.SummaryRecord { Status = "Failed", QuaraTixID = "sp4", Message = "not found" });
                // Each generator writes into Level2, where the reads below look for readme.txt,
                // summary.csv, manifest.xml, manifest.xsd and build.log.
                dpb.GenerateReadMeFile();
                dpb.GenerateCommaSeparatedValuesFile();
                dpb.GenerateManifestXmlFile();
                dpb.GenerateManifestXsdFile();
                dpb.SaveLogFile();

                string strReadme = File.ReadAllText(Path.Combine(dpb.Level2, "readme.txt"));
                Assert.Contains("Driver pack: Test: Pack", strReadme);
                Assert.Contains("sp1  Audio \"HD\"", strReadme);
                // IndexOf gives -1 when the heading is missing, and Substring then throws, so a
                // missing heading fails the test as well as a misplaced sp4.
                Assert.Contains("sp4", strReadme.Substring(strReadme.IndexOf("not in this driver pack")));
                string[] astrCsv = File.ReadAllLines(Path.Combine(dpb.Level2, "summary.csv"));
                Assert.Equal("\"Status\",\"Name\",\"Version\",\"Category\",\"Type\",\"QuaraTixID\",\"DpbDirectory\",\"Message\"", astrCsv[0]);
                // Every field is quoted and inner quotes are doubled, so Audio "HD" becomes "Audio
                // ""HD"""; Version, Category and Type were never set on the record and come out as
                // empty quoted fields.
                Assert.Equal("\"Success\",\"Audio \"\"HD\"\"\",\"\",\"\",\"\",\"sp1\",\"src\\WT64\",\"\"", astrCsv[1]);
                // Header, the two success lines for sp1 and sp3, and the one failed line for sp4
                // make four.
                Assert.Equal(4, astrCsv.Length);
                DataSet ds = new DataSet();
                // The schema is read before the data so that the DataSet takes its tables and
                // columns from manifest.xsd rather than inferring them.
                ds.ReadXmlSchema(Path.Combine(dpb.Level2, "manifest.xsd"));
                ds.ReadXml(Path.Combine(dpb.Level2, "manifest.xml"));
                Assert.Equal("Test: Pack", ds.Tables["Information"].Rows[0]["Name"]);
                Assert.Equal(3, ds.Tables["QuaraTix"].Rows.Count);
                Assert.Contains("ROUTINE: GenerateReadMeFile() ENTER", File.ReadAllText(Path.Combine(dpb.Level2, "build.log")));
                // Only the prefix of pack name and OS is fixed; the rest of the zip name is not
                // checked.
                Assert.StartsWith("Test_Pack_wt64_", dpb.GetNewZipFilename());
                log.LogClose();
            }
        }

        [Fact]
        public void ComplianceAndDriverPathsComeFromTheCvaOrTheDpbFileBesideIt()
        {
            using (TempFolder tmp = new TempFolder())
            {
                LogClass log = new LogClass();
                DpbClass dpb = new DpbClass(log);
                dpb.OsBitness = "w732";

                // W732 appears twice and once with a leading space: the paths come back in file
                // order, the duplicate dropped and the value trimmed, and the WT64 line stays out.
                CvaFile compliant = new CvaFile(log, tmp.File("sp1.cva", Cva("A", "1", "W732_INFPath=src\\W732\nWT64_INFPath=src\\WT64\nW732_INFPath=src\\W732\nW732_INFPath= src\\Net\n")));
                Assert.True(dpb.IsQuaraTixDpbCompliantFromCvaOrDpbFile(compliant));
                Assert.Equal(new[] { "src\\W732", "src\\Net" }, dpb.GetDpbPaths(compliant));
                dpb.OsBitness = "wt64";
                // Changing OsBitness alone changes which key is read from the same CvaFile.
                Assert.Equal(new[] { "src\\WT64" }, dpb.GetDpbPaths(compliant));

                // Not compliant, and a value that is no number counts as not compliant
                Assert.False(dpb.IsQuaraTixDpbCompliantFromCvaOrDpbFile(new CvaFile(log, tmp.File("sp2.cva", Cva("B", "0", "")))));
                // A value of "yes" is not taken as compliant, the same as "0".
                Assert.False(dpb.IsQuaraTixDpbCompliantFromCvaOrDpbFile(new CvaFile(log, tmp.File("sp5.cva", Cva("E", "yes", "")))));

                // A staged DPB file beside the CVA makes it compliant and gives the paths
                CvaFile staged = new CvaFile(log, tmp.File("sp3.cva", Cva("C", "0", "WT64_INFPath=src\\Old\n")));
                tmp.File("sp3.dpb", "[Private]\nDPB_Compliant=1\n[Devices_INFPath]\nWT64_INFPath=.\n");
                Assert.True(dpb.IsQuaraTixDpbCompliantFromCvaOrDpbFile(staged));
                Assert.Equal(new[] { "." }, dpb.GetDpbPaths(staged));
            }
        }
    }
}
