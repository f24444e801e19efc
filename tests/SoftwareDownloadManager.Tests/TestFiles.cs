/*
 * Gives each test a throwaway directory: the constructor creates it, File and Combine build paths
 * inside it, and Dispose removes it with everything in it.
 */
using System;
using System.IO;

namespace SoftwareDownloadManager.Tests
{
    // A fresh folder under the temp directory for one test, removed afterwards
    public sealed class TempFolder : IDisposable
    {
        /// <summary>
        /// The N format gives 32 hex digits without hyphens, so folders do not collide between
        /// tests.
        /// </summary>
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "sdmtest_" + Guid.NewGuid().ToString("N"));

        public TempFolder() { Directory.CreateDirectory(Path); }

        public string File(string name, string content)
        {
            string strFile = System.IO.Path.Combine(Path, name);
            System.IO.File.WriteAllText(strFile, content);
            return strFile;
        }

        public string Combine(string name) { return System.IO.Path.Combine(Path, name); }

        /// <summary>
        /// Deletion is recursive, and an IOException is swallowed so it does not leave Dispose.
        /// </summary>
        public void Dispose() { try { Directory.Delete(Path, true); } catch (IOException) { } }
    }
}
