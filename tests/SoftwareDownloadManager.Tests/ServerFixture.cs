/*
 * Finds the stub server folder by climbing up from the test binaries, probes localhost:80 with a
 * TCP connect, and runs serve.sh through bash only when nothing answers. It records whether it did
 * so, and Dispose stops only a server it started itself. ServerCollection shares one instance
 * across the "Server" test collection, so the server starts at most once for those tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using Xunit;

namespace SoftwareDownloadManager.Tests
{
    // The stand-in download server (stubs/server) for the tests that talk to it: started with
    // serve.sh when nothing listens on localhost:80, and stopped again only if the fixture started it.
    public sealed class ServerFixture : IDisposable
    {
        public const string Http = "http://localhost/pub/";
        public const string Ftp = "ftp://localhost/pub/";

        public readonly string ServerDirectory;
        readonly bool m_bStarted;

        public ServerFixture()
        {
            string strDirectory = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(strDirectory, "stubs", "server", "serve.sh")))
            {
                // BaseDirectory ends with a separator, and without the trim GetDirectoryName would
                // return the same folder: "/a/b/" becomes "/a/b", then "/a".
                strDirectory = Path.GetDirectoryName(strDirectory.TrimEnd(Path.DirectorySeparatorChar));
            }
            ServerDirectory = Path.Combine(strDirectory, "stubs", "server");

            if (!Listening(80))
            {
                Serve("start");
                m_bStarted = true;
            }
        }

        // A local path of a file the server serves, from its path under files/
        public string Served(string strPath)
        {
            return Path.Combine(ServerDirectory, "files", strPath.Replace('/', Path.DirectorySeparatorChar));
        }

        public void Dispose()
        {
            if (m_bStarted)
            {
                Serve("stop");
            }
        }

        static bool Listening(int iPort)
        {
            try
            {
                // A refused connection raises SocketException, so true means something accepted on
                // the port.
                using (TcpClient client = new TcpClient("localhost", iPort)) { return true; }
            }
            catch (SocketException) { return false; }
        }

        void Serve(string strCommand)
        {
            // The script path is quoted so that spaces in it survive; a nonzero exit fails the
            // fixture's setup.
            using (Process process = Process.Start(new ProcessStartInfo("bash", "\"" + Path.Combine(ServerDirectory, "serve.sh") + "\" " + strCommand) { UseShellExecute = false }))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException("stubs/server/serve.sh " + strCommand + " failed");
                }
            }
        }
    }

    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
