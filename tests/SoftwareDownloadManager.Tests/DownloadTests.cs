/*
 * Runs the download layer against the local HTTP and FTP servers of the shared "Server" fixture.
 * The tests cover existence checks, downloads, credentials with per-address tallies in the log, an
 * asynchronous copy with abort, reading the update file, and verifying catalog files on the
 * server. Each test works in its own TempFolder and opens its log there, so the log assertions
 * read only that test's output. Where a reader is under test, the file is first fetched with
 * DownloadClass, and the local copy is then handed to the reader.
 */
using System.IO;
using System.IO.Compression;
using System.Threading;
using ClassXcopy;
using IXVEVO.Libraries.Download;
using IXVEVO.Libraries.SDMCatalog;
using IXVEVO.Libraries.TextLog;
using Xunit;

namespace SoftwareDownloadManager.Tests
{
    /// <summary>
    /// The collection attribute lets xUnit share one ServerFixture across every class in "Server"
    /// and run those classes one after another, so the servers start once and tests never compete
    /// for them.
    /// </summary>
    [Collection("Server")]
    public class DownloadTests
    {
        /// <summary>
        /// File served under pub/ on both servers; it is appended to the ServerFixture.Ftp and
        /// ServerFixture.Http prefixes.
        /// </summary>
        const string constUpdate = "ProductCatalogUpdate.xml";
        readonly ServerFixture m_server;

        /// <summary>
        /// xUnit injects the collection's fixture; it is kept so served paths can be mapped back to
        /// files on disk.
        /// </summary>
        public DownloadTests(ServerFixture server) { m_server = server; }

        /// <summary>
        /// Opens a new LogClass on test.log inside the temp folder, so the log is removed together
        /// with the folder.
        /// </summary>
        static LogClass OpenLog(TempFolder tmp)
        {
            LogClass log = new LogClass();
            log.LogOpen(tmp.Combine("test.log"), false);
            return log;
        }

        [Fact]
        public void FileExistsAsksTheFtpServerAndTakesHttpAsFound()
        {
            using (TempFolder tmp = new TempFolder())
            {
                DownloadClass download = new DownloadClass(OpenLog(tmp), new IpListClass(OpenLog(tmp)));
                bool bAnswered = false;

                Assert.True(download.FtpFileExists(ServerFixture.Ftp + constUpdate, ref bAnswered));
                Assert.True(bAnswered);
                // A missing file still sets bAnswered, because the server did reply; only the
                // result turns false.
                Assert.False(download.FtpFileExists(ServerFixture.Ftp + "missing.xml", ref bAnswered));
                Assert.True(bAnswered);
                // HTTP and https addresses count as found without a lookup, so even a missing
                // file, or a host nothing serves, gives true here.
                Assert.True(download.FtpFileExists(ServerFixture.Http + "missing.xml", ref bAnswered));
                Assert.True(download.FtpFileExists("https://localhost/pub/missing.xml", ref bAnswered));
            }
        }

        [Fact]
        public void DownloadFetchesOverHttpAndFtpAndFailsOnAMissingFile()
        {
            using (TempFolder tmp = new TempFolder())
            {
                DownloadClass download = new DownloadClass(OpenLog(tmp), new IpListClass(OpenLog(tmp)));
                // Served maps a server-relative path to the file on disk, which gives the expected
                // text for both downloads.
                string strServed = File.ReadAllText(m_server.Served("pub/" + constUpdate));

                Assert.True(download.FtpDownloadFile(ServerFixture.Http + constUpdate, tmp.Combine("http.xml")));
                Assert.Equal(strServed, File.ReadAllText(tmp.Combine("http.xml")));
                Assert.True(download.FtpDownloadFileIfExists(ServerFixture.Ftp + constUpdate, tmp.Combine("ftp.xml")));
                Assert.Equal(strServed, File.ReadAllText(tmp.Combine("ftp.xml")));

                // A failed download returns false and leaves the server's reason in
                // ExceptionMessage, here the 404 status.
                Assert.False(download.FtpDownloadFile(ServerFixture.Http + "missing.xml", tmp.Combine("missing.xml")));
                Assert.Contains("404", download.ExceptionMessage);
            }
        }

        [Fact]
        public void CredentialsAreSentAndTalliedPerAddress()
        {
            using (TempFolder tmp = new TempFolder())
            {
                LogClass log = OpenLog(tmp);
                IpListClass ipList = new IpListClass(log);
                DownloadClass download = new DownloadClass(log, ipList);
                // Username and Password are sent only while UseCredentials is true.
                download.UseCredentials = true;
                download.Username = "quaratix";
                download.Password = "quaratix";
                bool bAnswered = false;

                Assert.True(download.FtpFileExists(ServerFixture.Ftp + constUpdate, ref bAnswered));
                Assert.True(download.FtpDownloadFile(ServerFixture.Ftp + constUpdate, tmp.Combine("user.xml")));

                download.Password = "wrong";
                // With a rejected password the check returns false and bAnswered stays false,
                // unlike the missing-file case where the server answered; the download fails as
                // well.
                Assert.False(download.FtpFileExists(ServerFixture.Ftp + constUpdate, ref bAnswered));
                Assert.False(bAnswered);
                Assert.False(download.FtpDownloadFile(ServerFixture.Ftp + constUpdate, tmp.Combine("wrong.xml")));

                // This adds one failure to the current address, so the expected counts below
                // include it alongside what the earlier calls recorded.
                ipList.IncIpAddressFailures();
                // Switching the current address starts a separate tally, which here holds only the
                // single failure added next.
                ipList.SetCurrentIpAddress("192.0.2.1");
                ipList.IncIpAddressFailures();
                ipList.LogIpTally();
                // The log is closed before test.log is read, so the file is complete when it is
                // searched.
                log.LogClose();

                string strLog = File.ReadAllText(tmp.Combine("test.log"));
                Assert.Contains("IpStatus:   Primary - 127.0.0.1", strLog);
                Assert.Contains("IpSummary: 127.0.0.1 - Successes: 1, Cautions: 1, Failures: 1", strLog);
                Assert.Contains("IpSummary: 192.0.2.1 - Successes: 0, Cautions: 0, Failures: 1", strLog);
            }
        }

        [Fact]
        public void XCopyCopiesToTheEndAndAbortStopsIt()
        {
            using (TempFolder tmp = new TempFolder())
            {
                // 32 MiB of zeros, large enough that an abort issued straight after starting lands
                // before the copy ends.
                File.WriteAllBytes(tmp.Combine("sp1.exe"), new byte[32 * 1024 * 1024]);
                ManualResetEvent completed = new ManualResetEvent(false);

                XCopy xcopy = new XCopy();
                // The same Completed event signals finished, aborted and refused copies, so the
                // event is reset before each copy and waited on after it.
                xcopy.Completed += (sender, e) => completed.Set();
                xcopy.CopyAsync(tmp.Combine("sp1.exe"), tmp.Combine("sp2.exe"), true);
                Assert.True(completed.WaitOne(30000));
                Assert.Equal(100, xcopy.FilePercentCompleted);
                Assert.Equal(tmp.Combine("sp2.exe"), xcopy.FileDestination);
                Assert.Equal(32 * 1024 * 1024, new FileInfo(tmp.Combine("sp2.exe")).Length);

                completed.Reset();
                xcopy.CopyAsync(tmp.Combine("sp1.exe"), tmp.Combine("sp3.exe"), true);
                // Aborting right after the start leaves the percentage below 100 and a partial
                // sp3.exe.
                xcopy.AbortCopyAsync();
                Assert.True(completed.WaitOne(30000));
                Assert.True(xcopy.FilePercentCompleted < 100);
                Assert.True(new FileInfo(tmp.Combine("sp3.exe")).Length < 32 * 1024 * 1024);

                // Without overwrite an existing target is kept and the copy counts as failed
                completed.Reset();
                // The partial sp3.exe from the aborted run still exists, which is why this copy is
                // refused.
                xcopy.CopyAsync(tmp.Combine("sp1.exe"), tmp.Combine("sp3.exe"), false);
                Assert.True(completed.WaitOne(30000));
                Assert.Equal(0, xcopy.FilePercentCompleted);
            }
        }

        [Fact]
        public void UpdateFileFromTheServerIsRead()
        {
            using (TempFolder tmp = new TempFolder())
            {
                LogClass log = OpenLog(tmp);
                // UpdateUrl and FtpServerName come from the configuration; no update file has been
                // fetched into the folder yet, so the first read returns false.
                UpdateClass update = new UpdateClass(tmp.Path, log);
                Assert.Equal("http://localhost/pub/ProductCatalogUpdate.xml", update.UpdateUrl);
                Assert.Equal("localhost", update.FtpServerName);
                Assert.False(update.ReadUpdateFromFile());

                DownloadClass download = new DownloadClass(log, new IpListClass(log));
                // The download goes to UpdateFilename, the path that ReadUpdateFromFile reads
                // from.
                Assert.True(download.FtpDownloadFile(update.UpdateUrl, update.UpdateFilename));
                Assert.True(update.ReadUpdateFromFile());

                Assert.Equal("2.1.0.3", update.UpdateCatalogVersion);
                Assert.Equal("1.0.0.11", update.UpdateSchemaVersion);
                Assert.Equal("http://localhost/pub/ProductCatalog.zip", update.CatalogUrl);
                Assert.Equal(UpdateClass.eCatalogCompression.Zip, update.CatalogCompression);
                Assert.Equal("", update.CatalogMd5);
                Assert.Equal(60, update.Timeout);
                Assert.True(update.CheckCatalogUpdatesAtStartup);
                // Entries read into m_delQuaraTixs are keyed by QuaraTix number.
                Assert.Equal("COL90000", update.m_delQuaraTixs["89999"]);

                // An update file can switch BITS off but not back on
                update.DownloadWithBITS = false;
                // Reading the file again with DownloadWithBITS already off leaves it off.
                Assert.True(update.ReadUpdateFromFile());
                Assert.False(update.DownloadWithBITS);
            }
        }

        [Fact]
        public void ServerVerificationListsTheFtpFoldersAndRecordsFoundAndMissingFiles()
        {
            using (TempFolder tmp = new TempFolder())
            {
                // The catalog as the program fetches it, unpacked into its application folder
                LogClass log = OpenLog(tmp);
                DownloadClass download = new DownloadClass(log, new IpListClass(log));
                Assert.True(download.FtpDownloadFile(ServerFixture.Http + "ProductCatalog.zip", tmp.Combine("ProductCatalog.zip")));
                // The temp folder serves as the application folder, so the catalog reader finds
                // the unpacked files there.
                ZipFile.ExtractToDirectory(tmp.Combine("ProductCatalog.zip"), tmp.Path);
                CatalogClass cc = new CatalogClass(tmp.Path, log);
                // The split-catalog adjustment uses the schema version from the update file and
                // must run before the catalog is read.
                cc.AdjustForSplitCatalog("1.0.0.11");
                Assert.True(cc.ReadCatalogFromFile());

                // CreateServerStatusDataSet builds the tables before the first insert; the
                // server's id is then looked up, because Link records are keyed by it.
                ServerStatus ss = new ServerStatus(null, tmp.Combine("ServerStatus.xml"), log);
                ss.CreateServerStatusDataSet();
                int iServers_Id;
                Assert.True(ss.InsertServersRecord("localhost", false));
                Assert.True(ss.GetServers_Id("localhost", out iServers_Id));

                // One QuaraTix as Verify checks it: exe, cva and notes each 3 found, 2 failsafe only, 1 missing, 4 no URL
                FileVerificationClass fvc = new FileVerificationClass(log, cc, ss, tmp.Combine("SWVerify"), "");
                string strList = "", strListFailSafe = "";
                Assert.Equal(0x333, fvc.VerifyQuaraTixFilesExistence("localhost", "90000", ref strList, ref strListFailSafe));

                // The background scan records each QuaraTix in the Link table; its workers report to this
                // thread, as to the program's UI thread
                SynchronizationContext context = SynchronizationContext.Current;
                // This context queues the workers' callbacks onto the test thread, and PumpUntil
                // runs them until no worker remains; the finally block restores the old context so
                // later tests on this thread don't inherit it.
                SynchronizationContext.SetSynchronizationContext(new FormTests.PostedToThisThread());
                try
                {
                    ListServerStatusWorkers workers = new ListServerStatusWorkers(log, cc, ss, tmp.Combine("SWVerify"));
                    // One worker scans all three QuaraTix numbers on the same server.
                    Assert.True(workers.AddWorker(iServers_Id, "localhost", new string[] { "90000", "90004", "90006" }));
                    Assert.True(FormTests.PumpUntil(() => workers.RunningWorkersCount == 0));
                }
                finally
                {
                    SynchronizationContext.SetSynchronizationContext(context);
                }
                // For 90000 the stored status equals the value returned by direct verification
                // above, so the background scan and Verify agree.
                Assert.Equal(0x333, LinkStatus(ss, iServers_Id, "90000"));
                Assert.Equal(0x334, LinkStatus(ss, iServers_Id, "90004"));
                Assert.Equal(0x111, LinkStatus(ss, iServers_Id, "90006"));
            }
        }

        /// <summary>
        /// Returns the stored Link status for one server and QuaraTix pair, failing the test if
        /// either id lookup misses.
        /// </summary>
        static int LinkStatus(ServerStatus ss, int iServers_Id, string strQuaraTix)
        {
            int iQuaraTixs_Id, iStatus;
            Assert.True(ss.GetQuaraTixs_Id(strQuaraTix, out iQuaraTixs_Id));
            Assert.True(ss.GetLinkStatus(iServers_Id, iQuaraTixs_Id, out iStatus));
            return iStatus;
        }
    }
}
