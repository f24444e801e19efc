using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DiscUtils.Iso9660;
using Microsoft.Deployment.Compression;
using Microsoft.Deployment.Compression.Zip;
using SolutionsFrameworkService.HPDIA.Bits;
using Xunit;

namespace SoftwareDownloadManager.Tests
{
    // The outside libraries as the program calls them: zip, ISO and BITS
    public class StandInTests
    {
        static string MakeFolder(TempFolder tmp)
        {
            string strFolder = tmp.Combine("wt64");
            Directory.CreateDirectory(Path.Combine(strFolder, "sp1", "x64"));
            File.WriteAllText(Path.Combine(strFolder, "readme.txt"), "Driver pack");
            File.WriteAllBytes(Path.Combine(strFolder, "sp1", "x64", "a.sys"), new byte[200000]);
            return strFolder;
        }

        [Fact]
        public void ZipPacksWithProgressAndUnpacksOverExistingFiles()
        {
            using (TempFolder tmp = new TempFolder())
            {
                string strFolder = MakeFolder(tmp);
                List<ArchiveProgressType> listEvents = new List<ArchiveProgressType>();
                long lArchiveBytes = 0;

                new ZipInfo(tmp.Combine("pack.zip")).Pack(strFolder, true, CompressionLevel.Max, (s, e) =>
                {
                    listEvents.Add(e.ProgressType);
                    lArchiveBytes = e.CurrentArchiveBytesProcessed;
                    if (e.ProgressType == ArchiveProgressType.FinishFile)
                        Assert.Equal(e.CurrentFileTotalBytes, e.CurrentFileBytesProcessed);
                });
                Assert.Equal(ArchiveProgressType.StartArchive, listEvents[0]);
                Assert.Equal(ArchiveProgressType.FinishArchive, listEvents[listEvents.Count - 1]);
                Assert.Equal(2, listEvents.FindAll(t => t == ArchiveProgressType.FinishFile).Count);
                Assert.Equal(200011, lArchiveBytes);

                string strTarget = tmp.Combine("out");
                Directory.CreateDirectory(strTarget);
                File.WriteAllText(Path.Combine(strTarget, "readme.txt"), "old");
                new ZipInfo(tmp.Combine("pack.zip")).Unpack(strTarget);
                Assert.Equal("Driver pack", File.ReadAllText(Path.Combine(strTarget, "readme.txt")));
                Assert.Equal(200000, new FileInfo(Path.Combine(strTarget, "sp1", "x64", "a.sys")).Length);
            }
        }

        [Fact]
        public void IsoCreatorWritesAFolderThatReadsBack()
        {
            using (TempFolder tmp = new TempFolder())
            {
                string strFolder = MakeFolder(tmp);
                int iLast = 0;
                bool bFinished = false;
                IsoCreator.IsoCreator creator = new IsoCreator.IsoCreator();
                creator.Progress += (s, e) => { Assert.True(e.Current >= iLast && e.Current <= e.Maximum); iLast = e.Current; };
                creator.Finish += (s, e) => bFinished = true;

                creator.Folder2Iso(strFolder, tmp.Combine("pack.iso"), strFolder);
                Assert.Equal(100, iLast);
                Assert.True(bFinished);
                using (FileStream fs = File.OpenRead(tmp.Combine("pack.iso")))
                {
                    CDReader cd = new CDReader(fs, true);
                    Assert.Equal("WT64", cd.VolumeLabel);
                    Assert.Equal(200000, cd.GetFileLength("sp1\\x64\\a.sys"));
                    using (StreamReader sr = new StreamReader(cd.OpenFile("readme.txt", FileMode.Open)))
                        Assert.Equal("Driver pack", sr.ReadToEnd());
                }
            }
        }

        [Fact]
        public void BitsJobTransfersOverHttpAndReportsAMissingFileAsError()
        {
            TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            string strUrl = "http://localhost:" + ((IPEndPoint)tcp.LocalEndpoint).Port + "/";
            tcp.Stop();

            using (TempFolder tmp = new TempFolder())
            using (HttpListener http = new HttpListener())
            {
                http.Prefixes.Add(strUrl);
                http.Start();
                Thread server = new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            HttpListenerContext context = http.GetContext();
                            byte[] content = Encoding.ASCII.GetBytes("QuaraTix 12345");
                            context.Response.StatusCode = context.Request.Url.AbsolutePath == "/pub/sp12345.exe" ? 200 : 404;
                            if (context.Response.StatusCode == 200)
                                context.Response.OutputStream.Write(content, 0, content.Length);
                            context.Response.Close();
                        }
                    }
                    catch (Exception) { }
                });
                server.IsBackground = true;
                server.Start();

                IBackgroundCopyManager bcm = new BackgroundCopyManager();
                Assert.Equal(BG_JOB_STATE.BG_JOB_STATE_ACKNOWLEDGED, Download(bcm, strUrl + "pub/sp12345.exe", tmp.Combine("sp12345.tmp")));
                Assert.Equal("QuaraTix 12345", File.ReadAllText(tmp.Combine("sp12345.tmp")));

                Assert.Equal(BG_JOB_STATE.BG_JOB_STATE_ERROR, Download(bcm, strUrl + "pub/sp99.exe", tmp.Combine("sp99.tmp")));
                Assert.False(File.Exists(tmp.Combine("sp99.tmp")));
            }
        }

        // The job as the program sets it up and polls it; Complete once it has transferred
        static BG_JOB_STATE Download(IBackgroundCopyManager bcm, string strUrl, string strFile)
        {
            Guid jobId;
            IBackgroundCopyJob job;
            bcm.CreateJob("QuaraTix Download", BG_JOB_TYPE.BG_JOB_TYPE_DOWNLOAD, out jobId, out job);
            IBackgroundCopyJob2 job2 = job as IBackgroundCopyJob2;
            job2.AddFile(strUrl + "?jobId=" + jobId, strFile);
            job.SetProxySettings(BG_JOB_PROXY_USAGE.BG_JOB_PROXY_USAGE_NO_PROXY, null, null);
            job2.Resume();

            BG_JOB_STATE state = BG_JOB_STATE.BG_JOB_STATE_QUEUED;
            for (int i = 0; i < 200 && (state == BG_JOB_STATE.BG_JOB_STATE_QUEUED || state == BG_JOB_STATE.BG_JOB_STATE_TRANSFERRING); i++)
            {
                Thread.Sleep(50);
                bcm.GetJob(ref jobId, out job);
                job.GetState(out state);
            }
            if (state == BG_JOB_STATE.BG_JOB_STATE_TRANSFERRED)
            {
                _BG_JOB_PROGRESS progress;
                job2.GetProgress(out progress);
                Assert.Equal(14UL, progress.BytesTransferred);
                job2.Complete();
                job2.GetState(out state);
            }
            return state;
        }
    }
}
