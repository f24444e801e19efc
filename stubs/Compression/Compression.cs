// Stand-in for the outside library Microsoft.Deployment.Compression (.Zip, .Cab): only the members this program
// calls. Zip does real work through System.IO.Compression; Cab hands the packing on to gcab (Debian's package
// gcab), as no cabinet engine (cabinet.dll) is on this machine.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;

namespace Microsoft.Deployment.Compression
{
    public enum CompressionLevel { Max }

    public enum ArchiveProgressType { StartFile, PartialFile, FinishFile, StartArchive, FinishArchive }

    public class ArchiveProgressEventArgs : EventArgs
    {
        public ArchiveProgressType ProgressType { get; internal set; }
        public string CurrentFileName { get; internal set; }
        public int CurrentFileNumber { get; internal set; }
        public long CurrentFileBytesProcessed { get; internal set; }
        public long CurrentFileTotalBytes { get; internal set; }
        public long CurrentArchiveBytesProcessed { get; internal set; }
        public long CurrentArchiveTotalBytes { get; internal set; }
    }

    // Unpacking shared by the zip and the QuaraTix container reader
    internal static class ZipExtract
    {
        // Extracts the entries whose path starts with strPrefix ("" for all) below strDirectory, keeping their
        // paths and replacing files already there; returns how many files were written
        public static int Extract(ZipArchive archive, string strDirectory, string strPrefix)
        {
            int iFiles = 0;
            string strStart = strPrefix.Replace('\\', '/').Trim('/');

            foreach (ZipArchiveEntry entry in archive.Entries)
            {
                string strName = entry.FullName.Replace('\\', '/');
                if (strStart.Length > 0 && !strName.StartsWith(strStart + "/", StringComparison.OrdinalIgnoreCase))
                    continue;
                string strTarget = Path.Combine(strDirectory, strName.Replace('/', Path.DirectorySeparatorChar));
                if (strName.EndsWith("/"))
                {
                    Directory.CreateDirectory(strTarget);
                    continue;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(strTarget));
                entry.ExtractToFile(strTarget, true);
                iFiles++;
            }
            return iFiles;
        }
    }

    // Packing shared by the zip and the cabinet stand-in: walks the files of the directory (and its
    // subdirectories) and copies each to the stream that openEntry gives for its path below the directory,
    // raising the archive and file progress events on the way
    internal static class ArchivePack
    {
        public static void Pack(object sender, string strSourceDirectory, bool bIncludeSubdirectories, EventHandler<ArchiveProgressEventArgs> progressHandler, Func<string, string, Stream> openEntry)
        {
            string strSource = Path.GetFullPath(strSourceDirectory);
            string[] astrFiles = Directory.GetFiles(strSource, "*", bIncludeSubdirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
            ArchiveProgressEventArgs e = new ArchiveProgressEventArgs();
            byte[] buffer = new byte[81920];

            foreach (string strFile in astrFiles)
                e.CurrentArchiveTotalBytes += new FileInfo(strFile).Length;
            Raise(sender, progressHandler, e, ArchiveProgressType.StartArchive);

            foreach (string strFile in astrFiles)
            {
                e.CurrentFileName = strFile.Substring(strSource.Length).TrimStart(Path.DirectorySeparatorChar, '/');
                e.CurrentFileNumber++;
                e.CurrentFileBytesProcessed = 0;
                e.CurrentFileTotalBytes = new FileInfo(strFile).Length;
                Raise(sender, progressHandler, e, ArchiveProgressType.StartFile);

                using (Stream input = File.OpenRead(strFile))
                using (Stream output = openEntry(e.CurrentFileName, strFile))
                {
                    int iRead;
                    while ((iRead = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, iRead);
                        e.CurrentFileBytesProcessed += iRead;
                        e.CurrentArchiveBytesProcessed += iRead;
                        Raise(sender, progressHandler, e, ArchiveProgressType.PartialFile);
                    }
                }
                Raise(sender, progressHandler, e, ArchiveProgressType.FinishFile);
            }
            Raise(sender, progressHandler, e, ArchiveProgressType.FinishArchive);
        }

        private static void Raise(object sender, EventHandler<ArchiveProgressEventArgs> handler, ArchiveProgressEventArgs e, ArchiveProgressType type)
        {
            e.ProgressType = type;
            if (handler != null)
                handler(sender, e);
        }
    }
}

namespace Microsoft.Deployment.Compression.Zip
{
    public class ZipInfo
    {
        private readonly string m_strFilename;

        public ZipInfo(string strFilename)
        {
            m_strFilename = strFilename;
        }

        public void Pack(string strSourceDirectory)
        {
            Pack(strSourceDirectory, true, CompressionLevel.Max, null);
        }

        // Packs the files of the directory (and its subdirectories) with their paths below it, raising the
        // archive and file progress events on the way
        public void Pack(string strSourceDirectory, bool bIncludeSubdirectories, CompressionLevel level, EventHandler<ArchiveProgressEventArgs> progressHandler)
        {
            using (ZipArchive archive = ZipFile.Open(m_strFilename, ZipArchiveMode.Create))
            {
                ArchivePack.Pack(this, strSourceDirectory, bIncludeSubdirectories, progressHandler, (strName, strFile) =>
                {
                    ZipArchiveEntry entry = archive.CreateEntry(strName.Replace(Path.DirectorySeparatorChar, '/'), System.IO.Compression.CompressionLevel.Optimal);
                    entry.LastWriteTime = File.GetLastWriteTime(strFile);
                    return entry.Open();
                });
            }
        }

        // Unpacks every file into the directory, replacing files already there
        public void Unpack(string strDestDirectory)
        {
            using (ZipArchive archive = ZipFile.OpenRead(m_strFilename))
            {
                ZipExtract.Extract(archive, strDestDirectory, "");
            }
        }
    }
}

namespace Microsoft.Deployment.Compression.Cab
{
    public class CabInfo
    {
        private readonly string m_strFilename;

        public CabInfo(string strFilename)
        {
            m_strFilename = strFilename;
        }

        // Packs the files of the directory (and its subdirectories) into a cabinet through gcab, MSZIP-compressed,
        // raising the archive and file progress events as each file is read
        public void Pack(string strSourceDirectory, bool bIncludeSubdirectories, CompressionLevel level, EventHandler<ArchiveProgressEventArgs> progressHandler)
        {
            // gcab gets the paths with this system's separator
            string strArguments = string.Format("-c -z \"{0}\"", Path.GetFullPath(m_strFilename).Replace('\\', Path.DirectorySeparatorChar));
            ArchivePack.Pack(this, strSourceDirectory, bIncludeSubdirectories, progressHandler, (strName, strFile) =>
            {
                strArguments += string.Format(" \"{0}\"", strName.Replace('\\', Path.DirectorySeparatorChar));
                return Stream.Null;
            });

            ProcessStartInfo psi = new ProcessStartInfo("gcab", strArguments);
            psi.WorkingDirectory = Path.GetFullPath(strSourceDirectory).Replace('\\', Path.DirectorySeparatorChar);
            psi.UseShellExecute = false;
            psi.RedirectStandardError = true;
            using (Process process = Process.Start(psi))
            {
                string strError = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new IOException(string.Format("Cabinet [{0}] not written: {1}", m_strFilename, strError));
            }
        }
    }
}
