/*
 * Runs the install monitor dialog twice over a staged store and data folder, first with SSM
 * unreachable and then with the SSM executable from the stubs folder on PATH. It checks how the
 * monitor sorts the staged QuaraTixs into updated, already installed and failed.
 */
using System;
using System.IO;
using System.Linq;
using IXVEVO.Libraries.TextLog;
using Xunit;

namespace SoftwareDownloadManager.Tests
{
    public class DialogTests
    {
        [Fact]
        public void MonitorRunsSsmAndCollectsItsResults()
        {
            // Climbs parent folders until stubs/bin/SSM.exe is found; that folder is then taken
            // off or put on PATH to decide which run can start SSM.
            string strStubsBin = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(strStubsBin, "stubs", "bin", "SSM.exe")))
            {
                strStubsBin = Path.GetDirectoryName(strStubsBin.TrimEnd(Path.DirectorySeparatorChar));
            }
            strStubsBin = Path.Combine(strStubsBin, "stubs", "bin");
            string strPath = Environment.GetEnvironmentVariable("PATH");
            // PATH is split on ':', the separator on the Unix hosts Mono runs on, and a trailing
            // '/' is ignored so the stubs folder is dropped however it was listed.
            string strPathWithoutStubs = string.Join(":", strPath.Split(':').Where(s => s.TrimEnd('/') != strStubsBin));

            using (TempFolder tmp = new TempFolder())
            {
                string strStore = tmp.Combine("SSMInstall");
                string strData = tmp.Combine("SSMData");
                Directory.CreateDirectory(strStore);
                Directory.CreateDirectory(strData);
                // 90000 and 90002 are staged with cva and exe, 90001 with its cva only;
                // SSM_Installed.txt marks 90002 as present.
                foreach (string strFile in new[] { "sp90000.cva", "sp90000.exe", "sp90001.cva", "sp90002.cva", "sp90002.exe" })
                {
                    File.WriteAllText(Path.Combine(strStore, strFile), "");
                }
                File.WriteAllText(Path.Combine(strData, "SSM_Installed.txt"), "90002\n");

                // Without SSM the monitor closes at once; nothing staged was installed
                Environment.SetEnvironmentVariable("PATH", strPathWithoutStubs);
                using (FormMonitor monitor = new FormMonitor(new LogClass()) { SSMFileStore = strStore, SSMDataDirectory = strData })
                {
                    // ShowDialog returns once the monitor closes itself, so its lists are read
                    // afterwards.
                    monitor.ShowDialog();
                    Assert.Equal(0, monitor.InstallIteration);
                    Assert.Equal(new[] { "90000", "90001", "90002" }, monitor.m_listErrors.OrderBy(s => s));
                }

                Environment.SetEnvironmentVariable("PATH", strStubsBin + ":" + strPathWithoutStubs);
                using (FormMonitor monitor = new FormMonitor(new LogClass()) { SSMFileStore = strStore, SSMDataDirectory = strData })
                {
                    monitor.ShowDialog();
                    Assert.Equal(1, monitor.InstallIteration);
                    Assert.Equal(new[] { "90000", "90001", "90002" }, monitor.m_listQuaraTixs.OrderBy(s => s));
                    Assert.Equal(new[] { "90000" }, monitor.m_listUpdatesPerformed);
                    Assert.Equal(new[] { "90002" }, monitor.m_listAlreadyInstalled);
                    // 90001, staged without an exe, ends among the errors.
                    Assert.Equal(new[] { "90001" }, monitor.m_listErrors);
                }
                // The first phase log shows the monitor handed -filestore to SSM.
                Assert.Contains("-filestore", File.ReadAllText(Path.Combine(strData, "SSM_Phase1_Select.log")));
            }
        }
    }
}
