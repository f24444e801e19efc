using System.IO;
using System.Threading;
using ClassXcopy;
using IXVEVO.Libraries.Download;
using IXVEVO.Libraries.TextLog;
using Xunit;

namespace SoftwareDownloadManager.Tests
{
    [Collection("Server")]
    public class DownloadTests
    {
        const string constUpdate = "ProductCatalogUpdate.xml";
        readonly ServerFixture m_server;

        public DownloadTests(ServerFixture server) { m_server = server; }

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
                Assert.False(download.FtpFileExists(ServerFixture.Ftp + "missing.xml", ref bAnswered));
                Assert.True(bAnswered);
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
                string strServed = File.ReadAllText(m_server.Served("pub/" + constUpdate));

                Assert.True(download.FtpDownloadFile(ServerFixture.Http + constUpdate, tmp.Combine("http.xml")));
                Assert.Equal(strServed, File.ReadAllText(tmp.Combine("http.xml")));
                Assert.True(download.FtpDownloadFileIfExists(ServerFixture.Ftp + constUpdate, tmp.Combine("ftp.xml")));
                Assert.Equal(strServed, File.ReadAllText(tmp.Combine("ftp.xml")));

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
                download.UseCredentials = true;
                download.Username = "quaratix";
                download.Password = "quaratix";
                bool bAnswered = false;

                Assert.True(download.FtpFileExists(ServerFixture.Ftp + constUpdate, ref bAnswered));
                Assert.True(download.FtpDownloadFile(ServerFixture.Ftp + constUpdate, tmp.Combine("user.xml")));

                download.Password = "wrong";
                Assert.False(download.FtpFileExists(ServerFixture.Ftp + constUpdate, ref bAnswered));
                Assert.False(bAnswered);
                Assert.False(download.FtpDownloadFile(ServerFixture.Ftp + constUpdate, tmp.Combine("wrong.xml")));

                ipList.IncIpAddressFailures();
                ipList.SetCurrentIpAddress("192.0.2.1");
                ipList.IncIpAddressFailures();
                ipList.LogIpTally();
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
                File.WriteAllBytes(tmp.Combine("sp1.exe"), new byte[32 * 1024 * 1024]);
                ManualResetEvent completed = new ManualResetEvent(false);

                XCopy xcopy = new XCopy();
                xcopy.Completed += (sender, e) => completed.Set();
                xcopy.CopyAsync(tmp.Combine("sp1.exe"), tmp.Combine("sp2.exe"), true);
                Assert.True(completed.WaitOne(30000));
                Assert.Equal(100, xcopy.FilePercentCompleted);
                Assert.Equal(tmp.Combine("sp2.exe"), xcopy.FileDestination);
                Assert.Equal(32 * 1024 * 1024, new FileInfo(tmp.Combine("sp2.exe")).Length);

                completed.Reset();
                xcopy.CopyAsync(tmp.Combine("sp1.exe"), tmp.Combine("sp3.exe"), true);
                xcopy.AbortCopyAsync();
                Assert.True(completed.WaitOne(30000));
                Assert.True(xcopy.FilePercentCompleted < 100);
                Assert.True(new FileInfo(tmp.Combine("sp3.exe")).Length < 32 * 1024 * 1024);

                // Without overwrite an existing target is kept and the copy counts as failed
                completed.Reset();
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
                UpdateClass update = new UpdateClass(tmp.Path, log);
                Assert.Equal("http://localhost/pub/ProductCatalogUpdate.xml", update.UpdateUrl);
                Assert.Equal("localhost", update.FtpServerName);
                Assert.False(update.ReadUpdateFromFile());

                DownloadClass download = new DownloadClass(log, new IpListClass(log));
                Assert.True(download.FtpDownloadFile(update.UpdateUrl, update.UpdateFilename));
                Assert.True(update.ReadUpdateFromFile());

                Assert.Equal("2.0.0.1", update.UpdateCatalogVersion);
                Assert.Equal("1.0.0.11", update.UpdateSchemaVersion);
                Assert.Equal("http://localhost/pub/ProductCatalog.zip", update.CatalogUrl);
                Assert.Equal(UpdateClass.eCatalogCompression.Zip, update.CatalogCompression);
                Assert.Equal("", update.CatalogMd5);
                Assert.Equal(60, update.Timeout);
                Assert.True(update.CheckCatalogUpdatesAtStartup);
                Assert.Equal("COL10001", update.m_delQuaraTixs["10001"]);

                // An update file can switch BITS off but not back on
                update.DownloadWithBITS = false;
                Assert.True(update.ReadUpdateFromFile());
                Assert.False(update.DownloadWithBITS);
            }
        }
    }
}
