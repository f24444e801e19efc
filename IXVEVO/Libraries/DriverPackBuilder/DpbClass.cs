/*
 * Builds a driver pack from unpacked QuaraTix folders in stages the caller drives. The analyze
 * worker reads each folder's CVA files and sorts them into candidate and rejected lists by their
 * DPB-compliant flag. The build worker receives candidate CVA paths as its argument and copies
 * each QuaraTix's driver directories for OsBitness into Level2, recording every directory in or
 * out of the pack. The log, readme, CSV, manifest XML, schema and log-copy methods then report
 * from the record lists, which are the state shared between stages. Level2 and OsBitness must be
 * set before building, since the target paths and the path lookup depend on them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

using IXVEVO.Libraries.Cva;
using IXVEVO.Libraries.TextLog;

namespace IXVEVO.Libraries.DriverPackBuilder
    {
    /// <summary>
    /// The driver pack builder. It keeps the id and download bookkeeping of every QuaraTix download, decides
    /// from a CVA (or a DPB file beside it) whether a QuaraTix belongs in a driver pack, and in the background
    /// analyzes the unpacked QuaraTixs under InputDirectory and copies their driver directories for the chosen
    /// OS and bitness into Level2 (BuildDirectory\name\os), where it also writes the readme, CSV, manifest and log.
    /// </summary>
    public class DpbClass
        {
        // The OS and bitness of a driver pack; the name is the OS folder (Level2) of the pack
        public enum eOsBitness { unknown, w732, w764, w832, w864, w8132, w8164, wt32, wt64 }

        // A QuaraTix found by the analyze, or one that could not be downloaded
        public class BuildRecord
            {
            public string Name
                {
                get { return m_strName; }
                set { m_strName = value; }
                }
            public string Type
                {
                get { return m_strType; }
                set { m_strType = value; }
                }
            /// <summary>
            /// The analyze sets this to the CVA file name without its extension, not to a value
            /// read from inside the CVA.
            /// </summary>
            public string QuaraTixID
                {
                get { return m_strQuaraTixID; }
                set { m_strQuaraTixID = value; }
                }
            public string CvaFilename
                {
                get { return m_strCvaFilename; }
                set { m_strCvaFilename = value; }
                }

            private string m_strName = "";
            private string m_strType = "";
            private string m_strQuaraTixID = "";
            private string m_strCvaFilename = "";
            }

        // One driver directory of a QuaraTix, taken into the pack or not
        public class DriverPackRecord
            {
            public string CvaFilename
                {
                get { return m_strCvaFilename; }
                set { m_strCvaFilename = value; }
                }
            /// <summary>
            /// The path as the CVA or DPB file names it, "." for the whole QuaraTix, or empty when
            /// the record covers a QuaraTix that had no paths or threw.
            /// </summary>
            public string DpbDirectory
                {
                get { return m_strDpbDirectory; }
                set { m_strDpbDirectory = value; }
                }
            public string Message
                {
                get { return m_strMessage; }
                set { m_strMessage = value; }
                }

            private string m_strCvaFilename = "";
            private string m_strDpbDirectory = "";
            private string m_strMessage = "";
            }

        // One line of the build summary
        public class SummaryRecord
            {
            public string Status
                {
                get { return m_strStatus; }
                set { m_strStatus = value; }
                }
            public string Name
                {
                get { return m_strName; }
                set { m_strName = value; }
                }
            public string Version
                {
                get { return m_strVersion; }
                set { m_strVersion = value; }
                }
            public string Category
                {
                get { return m_strCategory; }
                set { m_strCategory = value; }
                }
            public string Type
                {
                get { return m_strType; }
                set { m_strType = value; }
                }
            public string QuaraTixID
                {
                get { return m_strQuaraTixID; }
                set { m_strQuaraTixID = value; }
                }
            public string CvaFilename
                {
                get { return m_strCvaFilename; }
                set { m_strCvaFilename = value; }
                }
            public string DpbDirectory
                {
                get { return m_strDpbDirectory; }
                set { m_strDpbDirectory = value; }
                }
            public string Message
                {
                get { return m_strMessage; }
                set { m_strMessage = value; }
                }

            private string m_strStatus = "";
            private string m_strName = "";
            private string m_strVersion = "";
            private string m_strCategory = "";
            private string m_strType = "";
            private string m_strQuaraTixID = "";
            private string m_strCvaFilename = "";
            private string m_strDpbDirectory = "";
            private string m_strMessage = "";
            }

        // The files the build writes beside the drivers
        private const string constReadMeFilename = "readme.txt";
        private const string constCsvFilename = "summary.csv";
        private const string constManifestXmlFilename = "manifest.xml";
        private const string constManifestXsdFilename = "manifest.xsd";
        private const string constLogFilename = "build.log";

        // The analyze, build and compress run in these; the form sets their reporting and completion
        public BackgroundWorker backgroundWorker_Analyze = new BackgroundWorker();
        public BackgroundWorker backgroundWorker_Build = new BackgroundWorker();
        public BackgroundWorker backgroundWorker_Compress = new BackgroundWorker();

        // Pack description
        public string Name
            {
            get { return m_strName; }
            set { m_strName = value; }
            }
        public string Author
            {
            get { return m_strAuthor; }
            set { m_strAuthor = value; }
            }
        /// <summary>
        /// Matched case-insensitively in GetOsPaths against the eOsBitness names; any other value
        /// is passed to the CVA as "&lt;value&gt;_INFPath". Also used as given in the zip name.
        /// </summary>
        public string OsBitness
            {
            get { return m_strOsBitness; }
            set { m_strOsBitness = value; }
            }
        /// <summary>
        /// Display text only: the logs, readme and manifest show it, while path lookup and the zip
        /// name use OsBitness.
        /// </summary>
        public string OsBitnessText
            {
            get { return m_strOsBitnessText; }
            set { m_strOsBitnessText = value; }
            }

        // The unpacked QuaraTixs, the build root, the output of the compress, and BuildDirectory\name, BuildDirectory\name\os
        public string InputDirectory
            {
            get { return m_strInputDirectory; }
            set { m_strInputDirectory = value; }
            }
        public string BuildDirectory
            {
            get { return m_strBuildDirectory; }
            set { m_strBuildDirectory = value; }
            }
        public string OutputDirectory
            {
            get { return m_strOutputDirectory; }
            set { m_strOutputDirectory = value; }
            }
        public string Level1
            {
            get { return m_strLevel1; }
            set { m_strLevel1 = value; }
            }
        /// <summary>
        /// Every file the build and the Generate and Save methods write lands under this directory;
        /// nothing here derives it from BuildDirectory, so the caller sets it.
        /// </summary>
        public string Level2
            {
            get { return m_strLevel2; }
            set { m_strLevel2 = value; }
            }

        // The file masks taken from each driver directory
        public string[] Extensions
            {
            get { return m_astrExtensions; }
            set { m_astrExtensions = value; }
            }

        /// <summary>
        /// Set true by the analyze worker when it stops on a cancellation request, so after
        /// completion the caller can tell a cancelled run from a finished one.
        /// </summary>
        public bool AnalyzeCancel
            {
            get { return m_bAnalyzeCancel; }
            set { m_bAnalyzeCancel = value; }
            }
        public bool BuildCancel
            {
            get { return m_bBuildCancel; }
            set { m_bBuildCancel = value; }
            }
        public bool CompressCancel
            {
            get { return m_bCompressCancel; }
            set { m_bCompressCancel = value; }
            }

        // The QuaraTixs of the last build with at least one directory in the pack, and those with none
        public int QuaraTixsInDriverPack
            {
            get { return m_iQuaraTixsInDriverPack; }
            }
        public int QuaraTixsNotInDriverPack
            {
            get { return m_iQuaraTixsNotInDriverPack; }
            }

        // The ids of a download run and, at the same index, the hash of the transfer that fetches each one
        public List<string> ListHash
            {
            get { return m_listHash; }
            }
        public List<string> ListSelectedQuaraTixs
            {
            get { return m_listSelectedQuaraTixs; }
            }
        public List<string> ListDownloadedQuaraTixs
            {
            get { return m_listDownloadedQuaraTixs; }
            }

        public List<BuildRecord> ListDownloadedFailed
            {
            get { return m_listDownloadedFailed; }
            }
        /// <summary>
        /// Filled by the analyze; the build does not read this list but takes its CVA paths through
        /// the worker argument.
        /// </summary>
        public List<BuildRecord> ListCandidateQuaraTixs
            {
            get { return m_listCandidateQuaraTixs; }
            }
        public List<BuildRecord> ListRejectedQuaraTixs
            {
            get { return m_listRejectedQuaraTixs; }
            }

        /// <summary>
        /// Filled by AddDirectoryRecord during the build, one record per driver directory, or one
        /// per QuaraTix that had no directories or threw.
        /// </summary>
        public List<DriverPackRecord> ListDirectoriesInDriverPack
            {
            get { return m_listDirectoriesInDriverPack; }
            }
        public List<DriverPackRecord> ListDirectoriesNotInDriverPack
            {
            get { return m_listDirectoriesNotInDriverPack; }
            }

        /// <summary>
        /// The build summary, readme, CSV and manifest read these two lists, whereas the build
        /// writes its outcomes to the DriverPackRecord lists.
        /// </summary>
        public List<SummaryRecord> ListSuccessfulDirectories
            {
            get { return m_listSuccessfulDirectories; }
            }
        public List<SummaryRecord> ListFailedDirectories
            {
            get { return m_listFailedDirectories; }
            }

        private string m_strName = "";
        private string m_strAuthor = "";
        private string m_strOsBitness = "";
        private string m_strOsBitnessText = "";
        private string m_strInputDirectory = "";
        private string m_strBuildDirectory = "";
        private string m_strOutputDirectory = "";
        private string m_strLevel1 = "";
        private string m_strLevel2 = "";
        /// <summary>
        /// Defaults to "*", so every file is copied; overlapping masks are counted once by
        /// CopyDirectory.
        /// </summary>
        private string[] m_astrExtensions = { "*" };
        private bool m_bAnalyzeCancel;
        private bool m_bBuildCancel;
        private bool m_bCompressCancel;
        private List<string> m_listHash = new List<string>();
        private List<string> m_listSelectedQuaraTixs = new List<string>();
        private List<string> m_listDownloadedQuaraTixs = new List<string>();
        private List<BuildRecord> m_listDownloadedFailed = new List<BuildRecord>();
        private List<BuildRecord> m_listCandidateQuaraTixs = new List<BuildRecord>();
        private List<BuildRecord> m_listRejectedQuaraTixs = new List<BuildRecord>();
        private List<DriverPackRecord> m_listDirectoriesInDriverPack = new List<DriverPackRecord>();
        private List<DriverPackRecord> m_listDirectoriesNotInDriverPack = new List<DriverPackRecord>();
        private List<SummaryRecord> m_listSuccessfulDirectories = new List<SummaryRecord>();
        private List<SummaryRecord> m_listFailedDirectories = new List<SummaryRecord>();
        private LogClass m_logClass;
        private int m_iQuaraTixsInDriverPack;
        private int m_iQuaraTixsNotInDriverPack;

        // Constructor - the log to write to
        public DpbClass(LogClass logClass)
            {
            m_logClass = logClass;

            // With DoWork wired once here, RunWorkerAsync on either worker runs the matching
            // method below on a pool thread.
            backgroundWorker_Analyze.DoWork += new DoWorkEventHandler(backgroundWorker_Analyze_DoWork);
            backgroundWorker_Build.DoWork += new DoWorkEventHandler(backgroundWorker_Build_DoWork);
            }

        // Removes the characters a file name may not hold
        public static string ReplaceInvalidCharacters(string strName)
            {
            StringBuilder sbName = new StringBuilder();
            // The platform's list is joined with the usual reserved characters so they are removed
            // everywhere; duplicates do no harm since only membership is tested. E.g. "My Pack:
            // v1/2" gives "My Pack v12".
            string strInvalid = new string(Path.GetInvalidFileNameChars()) + "\\/:*?\"<>|";

            // A null name yields an empty string rather than throwing.
            foreach (char c in strName ?? "")
                {
                if (strInvalid.IndexOf(c) < 0)
                    {
                    sbName.Append(c);
                    }
                }
            return sbName.ToString();
            }

        // A QuaraTix is DPB-compliant when its CVA says so, or when a DPB file beside the CVA says so
        public bool IsQuaraTixDpbCompliantFromCvaOrDpbFile(CvaFile cva)
            {
            const string THIS_METHOD = "IsQuaraTixDpbCompliantFromCvaOrDpbFile()";
            bool bCompliant = false;

            try
                {
                // The CVA's own flag wins and the DPB file is read only when the CVA does not set
                // it, so a DPB file can turn compliance on but never off.
                bCompliant = cva.Key_Private_DPBCompliant;
                if (!bCompliant)
                    {
                    CvaFile dpb = GetDpbFile(cva);
                    bCompliant = (dpb != null) && dpb.Key_Private_DPBCompliant;
                    }
                }
            catch (Exception ex)
                {
                // Any exception while reading leaves the result false, so an unreadable file
                // counts as not compliant.
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", THIS_METHOD, ex.Message));
                }

            return bCompliant;
            }

        // The driver directories of the QuaraTix for OsBitness, from the DPB file beside the CVA if it has any, else
        // from the CVA. "." means the whole QuaraTix.
        public List<string> GetDpbPaths(CvaFile cva)
            {
            List<string> listPaths = new List<string>();
            CvaFile dpb = GetDpbFile(cva);
            string[] astrPaths = (dpb != null) ? GetOsPaths(dpb) : new string[0];

            // Paths from the DPB file replace those of the CVA entirely; the CVA is consulted only
            // when there is no DPB file or it names none for OsBitness.
            if (astrPaths.Length == 0)
                {
                astrPaths = GetOsPaths(cva);
                }
            foreach (string strPath in astrPaths)
                {
                // Entries are trimmed, blanks dropped and duplicates removed after trimming,
                // keeping first-seen order; e.g. {" drv\a ", "drv\a", ""} gives {"drv\a"}.
                if ((strPath.Trim().Length > 0) && !listPaths.Contains(strPath.Trim()))
                    {
                    listPaths.Add(strPath.Trim());
                    }
                }
            return listPaths;
            }

        // The name of the compressed pack: the pack name, its OS and the date
        public string GetNewZipFilename()
            {
            // Spaces become underscores after invalid characters are stripped; e.g. Name "My Pack:
            // X" with OsBitness w764 gives My_Pack_X_w764_ followed by today's yyyyMMdd and
            // ".zip".
            return String.Format("{0:s}_{1:s}_{2:s}.zip", ReplaceInvalidCharacters(Name).Replace(' ', '_'), OsBitness, DateTime.Now.ToString("yyyyMMdd"));
            }

        // Logs what the analyze found
        public void LogAnalyzeSummary()
            {
            const string THIS_METHOD = "LogAnalyzeSummary()";

            m_logClass.LogRoutineIn(THIS_METHOD);

            m_logClass.LogStatus(String.Format("Driver pack [{0:s}] for [{1:s}] analyzed in [{2:s}]", Name, OsBitnessText, InputDirectory));
            foreach (BuildRecord br in ListCandidateQuaraTixs)
                {
                m_logClass.LogStatus(String.Format("DPB-compliant: [{0:s}] {1:s} [{2:s}]", br.QuaraTixID, br.Name, br.CvaFilename));
                }
            foreach (BuildRecord br in ListRejectedQuaraTixs)
                {
                m_logClass.LogStatus(String.Format("Not DPB-compliant: [{0:s}] {1:s} [{2:s}]", br.QuaraTixID, br.Name, br.CvaFilename));
                }
            foreach (BuildRecord br in ListDownloadedFailed)
                {
                m_logClass.LogWarning(String.Format("{0:s}: [{1:s}] {2:s}", br.Type, br.QuaraTixID, br.Name));
                }

            m_logClass.LogRoutineOut(THIS_METHOD);
            }

        // Logs what the build took into the pack and what it left out
        public void LogBuildSummary()
            {
            const string THIS_METHOD = "LogBuildSummary()";

            m_logClass.LogRoutineIn(THIS_METHOD);

            m_logClass.LogStatus(String.Format("Driver pack [{0:s}] built in [{1:s}]", Name, Level2));
            foreach (SummaryRecord sr in ListSuccessfulDirectories)
                {
                m_logClass.LogStatus(String.Format("In driver pack: [{0:s}] {1:s} {2:s} [{3:s}] {4:s}", sr.QuaraTixID, sr.Name, sr.Version, sr.DpbDirectory, sr.Message));
                }
            foreach (SummaryRecord sr in ListFailedDirectories)
                {
                m_logClass.LogWarning(String.Format("Not in driver pack: [{0:s}] {1:s} {2:s} [{3:s}] {4:s}", sr.QuaraTixID, sr.Name, sr.Version, sr.DpbDirectory, sr.Message));
                }

            m_logClass.LogRoutineOut(THIS_METHOD);
            }

        // Writes Level2\readme.txt: the pack, its QuaraTixs and what was left out
        public void GenerateReadMeFile()
            {
            const string THIS_METHOD = "GenerateReadMeFile()";

            m_logClass.LogRoutineIn(THIS_METHOD);

            try
                {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(String.Format("Driver pack: {0:s}", Name));
                sb.AppendLine(String.Format("Author: {0:s}", Author));
                sb.AppendLine(String.Format("Operating system: {0:s}", OsBitnessText));
                // The clock is read when the readme is written, so this time can differ from the
                // Created value in the manifest, which reads it again.
                sb.AppendLine(String.Format("Created: {0:s}", DateTime.Now.ToString("yyyy-MM-dd HH:mm")));
                sb.AppendLine();
                sb.AppendLine("QuaraTixs in this driver pack:");
                foreach (SummaryRecord sr in ListSuccessfulDirectories)
                    {
                    sb.AppendLine(String.Format("  {0:s}  {1:s}  {2:s}  {3:s}  [{4:s}]", sr.QuaraTixID, sr.Name, sr.Version, sr.Category, sr.DpbDirectory));
                    }
                sb.AppendLine();
                sb.AppendLine("Directories not in this driver pack:");
                foreach (SummaryRecord sr in ListFailedDirectories)
                    {
                    sb.AppendLine(String.Format("  {0:s}  {1:s}  {2:s}  [{3:s}]  {4:s}", sr.QuaraTixID, sr.Name, sr.Version, sr.DpbDirectory, sr.Message));
                    }
                // Failed downloads are listed under the same heading as left-out directories, with
                // their Type in the last column.
                foreach (BuildRecord br in ListDownloadedFailed)
                    {
                    sb.AppendLine(String.Format("  {0:s}  {1:s}  {2:s}", br.QuaraTixID, br.Name, br.Type));
                    }

                // Any earlier readme is replaced; if Level2 does not exist the write throws, which
                // is logged and leaves no file.
                File.WriteAllText(Path.Combine(Level2, constReadMeFilename), sb.ToString());
                }
            catch (Exception ex)
                {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", THIS_METHOD, ex.Message));
                }

            m_logClass.LogRoutineOut(THIS_METHOD);
            }

        // Writes the summary lines to Level2\summary.csv
        public void GenerateCommaSeparatedValuesFile()
            {
            const string THIS_METHOD = "GenerateCommaSeparatedValuesFile()";

            m_logClass.LogRoutineIn(THIS_METHOD);

            try
                {
                // Taken from the same table as the manifest, so the header and column order always
                // match it: Status, Name, Version, Category, Type, QuaraTixID, DpbDirectory,
                // Message.
                DataTable dt = CreateManifest().Tables["QuaraTix"];
                StringBuilder sb = new StringBuilder();
                List<string> listFields = new List<string>();

                foreach (DataColumn dc in dt.Columns)
                    {
                    listFields.Add(dc.ColumnName);
                    }
                sb.AppendLine(CsvLine(listFields.ToArray()));
                foreach (DataRow dr in dt.Rows)
                    {
                    // Each row's values become strings for CsvLine, which quotes every field.
                    sb.AppendLine(CsvLine(Array.ConvertAll(dr.ItemArray, o => o.ToString())));
                    }

                File.WriteAllText(Path.Combine(Level2, constCsvFilename), sb.ToString());
                }
            catch (Exception ex)
                {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", THIS_METHOD, ex.Message));
                }

            m_logClass.LogRoutineOut(THIS_METHOD);
            }

        // Writes the pack and its QuaraTixs to Level2\manifest.xml
        public void GenerateManifestXmlFile()
            {
            const string THIS_METHOD = "GenerateManifestXmlFile()";

            m_logClass.LogRoutineIn(THIS_METHOD);

            try
                {
                // IgnoreSchema writes only the data; the schema goes to its own file through
                // GenerateManifestXsdFile.
                CreateManifest().WriteXml(Path.Combine(Level2, constManifestXmlFilename), XmlWriteMode.IgnoreSchema);
                }
            catch (Exception ex)
                {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", THIS_METHOD, ex.Message));
                }

            m_logClass.LogRoutineOut(THIS_METHOD);
            }

        // Writes the schema of the manifest to Level2\manifest.xsd
        public void GenerateManifestXsdFile()
            {
            const string THIS_METHOD = "GenerateManifestXsdFile()";

            m_logClass.LogRoutineIn(THIS_METHOD);

            try
                {
                // Each Generate method builds its own DataSet, so the Information row here carries
                // the time of this call.
                CreateManifest().WriteXmlSchema(Path.Combine(Level2, constManifestXsdFilename));
                }
            catch (Exception ex)
                {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", THIS_METHOD, ex.Message));
                }

            m_logClass.LogRoutineOut(THIS_METHOD);
            }

        // Copies the log so far to Level2\build.log
        public void SaveLogFile()
            {
            const string THIS_METHOD = "SaveLogFile()";

            m_logClass.LogRoutineIn(THIS_METHOD);

            try
                {
                // When the log file does not exist nothing is copied and no error is logged.
                if (File.Exists(m_logClass.LogFilename))
                    {
                    // The log is open for writing, so it is read with write sharing
                    using (FileStream fsLog = new FileStream(m_logClass.LogFilename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (FileStream fsCopy = File.Create(Path.Combine(Level2, constLogFilename)))
                        {
                        // Copies only what the file holds at this moment; lines logged afterwards,
                        // including this method's own exit, are not in the copy.
                        fsLog.CopyTo(fsCopy);
                        }
                    }
                }
            catch (Exception ex)
                {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", THIS_METHOD, ex.Message));
                }

            m_logClass.LogRoutineOut(THIS_METHOD);
            }

        // Analyze: every CVA at the top of each QuaraTix folder of InputDirectory is a candidate when the QuaraTix
        // is DPB-compliant, else it is rejected
        private void backgroundWorker_Analyze_DoWork(object sender, DoWorkEventArgs e)
            {
            const string THIS_METHOD = "backgroundWorker_Analyze_DoWork()";
            BackgroundWorker bw = (BackgroundWorker)sender;

            m_logClass.LogRoutineIn(THIS_METHOD);

            // In name order, whatever order the file system gives
            string[] astrDirectories = Directory.GetDirectories(InputDirectory);
            Array.Sort(astrDirectories, StringComparer.OrdinalIgnoreCase);
            // Cancellation is checked once per folder, before it is read, so a folder already
            // started always finishes.
            for (int i = 0; i < astrDirectories.Length; i++)
                {
                if (bw.CancellationPending)
                    {
                    AnalyzeCancel = true;
                    e.Cancel = true;
                    break;
                    }

                // A folder with several CVA files gives one record for each; a folder with none
                // adds nothing but still counts towards progress.
                foreach (string strCvaFilename in Directory.GetFiles(astrDirectories[i], "*.cva"))
                    {
                    try
                        {
                        CvaFile cva = new CvaFile(m_logClass, strCvaFilename);
                        BuildRecord br = new BuildRecord();
                        br.Name = cva.Key_SoftwareTitle_US;
                        br.Type = cva.Key_General_Type;
                        // The build derives the id from the file name the same way, so analyze and
                        // build records agree on it.
                        br.QuaraTixID = Path.GetFileNameWithoutExtension(strCvaFilename);
                        br.CvaFilename = strCvaFilename;

                        if (IsQuaraTixDpbCompliantFromCvaOrDpbFile(cva))
                            {
                            ListCandidateQuaraTixs.Add(br);
                            }
                        else
                            {
                            ListRejectedQuaraTixs.Add(br);
                            }
                        }
                    catch (Exception ex)
                        {
                        // A CVA that fails to load is logged and left out of both lists, and the
                        // loop goes on with the next file.
                        m_logClass.LogException(String.Format("[{0:s}] - {1:s}", THIS_METHOD, ex.Message));
                        }
                    }

                if (bw.WorkerReportsProgress)
                    {
                    // Percent of folders done by integer division: with 3 folders the reports are
                    // 33, 66 and 100, with the folder path as user state.
                    bw.ReportProgress((i + 1) * 100 / astrDirectories.Length, astrDirectories[i]);
                    }
                }

            m_logClass.LogRoutineOut(THIS_METHOD);
            }

        // Build: the argument holds the CVA files of the candidates. The driver directories of each QuaraTix for
        // OsBitness are copied to Level2\<QuaraTix id>\<directory>.
        private void backgroundWorker_Build_DoWork(object sender, DoWorkEventArgs e)
            {
            const string THIS_METHOD = "backgroundWorker_Build_DoWork()";
            BackgroundWorker bw = (BackgroundWorker)sender;
            // The argument must be a string array; anything else makes this cast throw, and the
            // worker ends with that error.
            string[] astrCvaFilenames = (string[])e.Argument;

            m_logClass.LogRoutineIn(THIS_METHOD);

            // The counters restart at zero for each build.
            m_iQuaraTixsInDriverPack = 0;
            m_iQuaraTixsNotInDriverPack = 0;
            for (int i = 0; i < astrCvaFilenames.Length; i++)
                {
                if (bw.CancellationPending)
                    {
                    BuildCancel = true;
                    e.Cancel = true;
                    break;
                    }

                // Each CVA counts towards exactly one counter, so after a full run they add up to
                // the array's length, and after a cancel to the number processed.
                if (BuildQuaraTix(astrCvaFilenames[i]))
                    {
                    m_iQuaraTixsInDriverPack++;
                    }
                else
                    {
                    m_iQuaraTixsNotInDriverPack++;
                    }

                if (bw.WorkerReportsProgress)
                    {
                    bw.ReportProgress((i + 1) * 100 / astrCvaFilenames.Length, astrCvaFilenames[i]);
                    }
                }

            m_logClass.LogRoutineOut(THIS_METHOD);
            }

        // Copies the driver directories of one QuaraTix into the pack; true when at least one was taken
        private bool BuildQuaraTix(string strCvaFilename)
            {
            const string THIS_METHOD = "BuildQuaraTix()";
            bool bInDriverPack = false;

            try
                {
                CvaFile cva = new CvaFile(m_logClass, strCvaFilename);
                string strQuaraTixDirectory = Path.GetDirectoryName(strCvaFilename);
                string strQuaraTixId = Path.GetFileNameWithoutExtension(strCvaFilename);
                List<string> listPaths = GetDpbPaths(cva);

                // An empty path list still leaves one not-in-pack record with an empty directory,
                // so the QuaraTix shows among the warnings.
                if (listPaths.Count == 0)
                    {
                    AddDirectoryRecord(false, strCvaFilename, "", String.Format("No driver directory for [{0:s}]", OsBitness));
                    }

                foreach (string strPath in listPaths)
                    {
                    // The unpack leaves a directory without its "src\" where the QuaraTix holds it so
                    string strSource = (strPath == ".") ? strQuaraTixDirectory : Path.Combine(strQuaraTixDirectory, strPath);
                    // "." maps to the QuaraTix folder itself; when the named path is missing, the
                    // fallback drops every "src\" in any case, e.g. "src\drivers\wlan" becomes
                    // "drivers\wlan".
                    if (!Directory.Exists(strSource))
                        {
                        strSource = Path.Combine(strQuaraTixDirectory, Regex.Replace(strPath, @"src\\", "", RegexOptions.IgnoreCase));
                        }
                    // The target keeps the path as named, "src\" included, even when the source
                    // was found through the fallback; "." copies straight into Level2\<id>.
                    string strTarget = (strPath == ".") ? Path.Combine(Level2, strQuaraTixId) : Path.Combine(Level2, strQuaraTixId, strPath);

                    // Checked again after the fallback; a missing directory is recorded and the
                    // next path is tried without ending this QuaraTix.
                    if (!Directory.Exists(strSource))
                        {
                        AddDirectoryRecord(false, strCvaFilename, strPath, String.Format("Directory [{0:s}] not found", strSource));
                        continue;
                        }

                    int iFiles = CopyDirectory(strSource, strTarget);
                    // A directory holding no file that matches Extensions is recorded as left out,
                    // and nothing is created in the target for it.
                    if (iFiles > 0)
                        {
                        // One copied directory is enough for the QuaraTix to count as in the pack,
                        // even when its other directories fail.
                        bInDriverPack = true;
                        AddDirectoryRecord(true, strCvaFilename, strPath, String.Format("{0:d} files copied to [{1:s}]", iFiles, strTarget));
                        }
                    else
                        {
                        AddDirectoryRecord(false, strCvaFilename, strPath, String.Format("No files in [{0:s}]", strSource));
                        }
                    }
                }
            catch (Exception ex)
                {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", THIS_METHOD, ex.Message));
                // An exception after some copies leaves bInDriverPack as it was, so the QuaraTix
                // can still count as in the pack while this extra not-in-pack record is added.
                AddDirectoryRecord(false, strCvaFilename, "", ex.Message);
                }

            return bInDriverPack;
            }

        // Copies the files of the directory and its subdirectories that match Extensions; returns how many
        private int CopyDirectory(string strSource, string strTarget)
            {
            // Holds the source paths already copied, so a file matched by several masks, say "*"
            // and "*.inf", is copied and counted once.
            HashSet<string> setCopied = new HashSet<string>();

            foreach (string strMask in Extensions)
                {
                foreach (string strFile in Directory.GetFiles(strSource, strMask, SearchOption.AllDirectories))
                    {
                    if (setCopied.Add(strFile))
                        {
                        // The part of the path below the source root is kept under the target;
                        // e.g. source C:\q\drv and file C:\q\drv\x64\a.inf give
                        // <target>\x64\a.inf.
                        string strCopy = Path.Combine(strTarget, strFile.Substring(strSource.Length).TrimStart('\\', '/'));
                        Directory.CreateDirectory(Path.GetDirectoryName(strCopy));
                        // Existing files are overwritten, so rebuilding into the same Level2
                        // replaces earlier copies instead of failing.
                        File.Copy(strFile, strCopy, true);
                        }
                    }
                }
            return setCopied.Count;
            }

        /// <summary>
        /// Sorts one outcome into the in-pack or not-in-pack list; only left-out directories are
        /// also logged as warnings, with the CVA path, the directory and the reason.
        /// </summary>
        private void AddDirectoryRecord(bool bInDriverPack, string strCvaFilename, string strDpbDirectory, string strMessage)
            {
            DriverPackRecord dpr = new DriverPackRecord();
            dpr.CvaFilename = strCvaFilename;
            dpr.DpbDirectory = strDpbDirectory;
            dpr.Message = strMessage;

            if (bInDriverPack)
                {
                ListDirectoriesInDriverPack.Add(dpr);
                }
            else
                {
                ListDirectoriesNotInDriverPack.Add(dpr);
                m_logClass.LogWarning(String.Format("[{0:s}] [{1:s}] not in driver pack: {2:s}", strCvaFilename, strDpbDirectory, strMessage));
                }
            }

        // The DPB file beside the CVA (same name, ".dpb"), read like a CVA, or null
        private CvaFile GetDpbFile(CvaFile cva)
            {
            // E.g. C:\q\123.cva is paired with C:\q\123.dpb; without a CVA file name there is
            // nothing to look beside.
            string strDpbFilename = String.IsNullOrEmpty(cva.Filename) ? "" : Path.ChangeExtension(cva.Filename, ".dpb");

            return File.Exists(strDpbFilename) ? new CvaFile(m_logClass, strDpbFilename) : null;
            }

        // The driver directories the CVA names for OsBitness
        private string[] GetOsPaths(CvaFile cva)
            {
            // Lower-cased first, so "W764" and "w764" pick the same key; other values, "unknown"
            // included, fall to a key built from the value as given, e.g. "xyz" asks for
            // "xyz_INFPath".
            switch (OsBitness.ToLowerInvariant())
                {
                case "w732": return cva.Key_W732_Paths;
                case "w764": return cva.Key_W764_Paths;
                case "w832": return cva.Key_W832_Paths;
                case "w864": return cva.Key_W864_Paths;
                case "w8132": return cva.Key_W8132_Paths;
                case "w8164": return cva.Key_W8164_Paths;
                case "wt32": return cva.Key_WT32_Paths;
                case "wt64": return cva.Key_WT64_Paths;
                default: return cva.GetDpbPaths(OsBitness + "_INFPath");
                }
            }

        // The pack and its summary lines, for the CSV and the manifest
        private DataSet CreateManifest()
            {
            // The CSV, manifest XML and schema methods each call this and get a new DataSet built
            // from the current lists.
            DataSet ds = new DataSet("DriverPack");
            DataTable dtPack = ds.Tables.Add("Information");
            DataTable dtQuaraTixs = ds.Tables.Add("QuaraTix");

            foreach (string strColumn in new[] { "Name", "Author", "OsBitness", "Created" })
                {
                dtPack.Columns.Add(strColumn);
                }
            // The Information table holds a single row; Created is stamped in the sortable "s"
            // format, date and time joined by "T" with no zone.
            dtPack.Rows.Add(Name, Author, OsBitnessText, DateTime.Now.ToString("s"));

            foreach (string strColumn in new[] { "Status", "Name", "Version", "Category", "Type", "QuaraTixID", "DpbDirectory", "Message" })
                {
                dtQuaraTixs.Columns.Add(strColumn);
                }
            // In-pack rows come before left-out rows, each in list order; CvaFilename is not
            // carried into the table.
            foreach (SummaryRecord sr in ListSuccessfulDirectories)
                {
                dtQuaraTixs.Rows.Add(sr.Status, sr.Name, sr.Version, sr.Category, sr.Type, sr.QuaraTixID, sr.DpbDirectory, sr.Message);
                }
            foreach (SummaryRecord sr in ListFailedDirectories)
                {
                dtQuaraTixs.Rows.Add(sr.Status, sr.Name, sr.Version, sr.Category, sr.Type, sr.QuaraTixID, sr.DpbDirectory, sr.Message);
                }
            return ds;
            }

        private static string CsvLine(string[] astrFields)
            {
            // Every field is quoted and inner quotes are doubled, so commas and quotes survive;
            // e.g. the fields x and say "hi" give "x","say ""hi""".
            return "\"" + String.Join("\",\"", Array.ConvertAll(astrFields, s => s.Replace("\"", "\"\""))) + "\"";
            }
        }
    }
