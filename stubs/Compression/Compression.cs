// Stand-in for the outside library Microsoft.Deployment.Compression (.Zip, .Cab): only the members this program
// calls. Zip does real work through System.IO.Compression; Cab is a plain stand-in, as no cabinet engine
// (cabinet.dll) is on this machine.
using System;
using System.Collections.Generic;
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
            string strSource = Path.GetFullPath(strSourceDirectory);
            string[] astrFiles = Directory.GetFiles(strSource, "*", bIncludeSubdirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
            ArchiveProgressEventArgs e = new ArchiveProgressEventArgs();
            byte[] buffer = new byte[81920];

            foreach (string strFile in astrFiles)
                e.CurrentArchiveTotalBytes += new FileInfo(strFile).Length;
            Raise(progressHandler, e, ArchiveProgressType.StartArchive);

            using (ZipArchive archive = ZipFile.Open(m_strFilename, ZipArchiveMode.Create))
            {
                foreach (string strFile in astrFiles)
                {
                    e.CurrentFileName = strFile.Substring(strSource.Length).TrimStart(Path.DirectorySeparatorChar, '/');
                    e.CurrentFileNumber++;
                    e.CurrentFileBytesProcessed = 0;
                    e.CurrentFileTotalBytes = new FileInfo(strFile).Length;
                    Raise(progressHandler, e, ArchiveProgressType.StartFile);

                    ZipArchiveEntry entry = archive.CreateEntry(e.CurrentFileName.Replace(Path.DirectorySeparatorChar, '/'), System.IO.Compression.CompressionLevel.Optimal);
                    entry.LastWriteTime = File.GetLastWriteTime(strFile);
                    using (Stream input = File.OpenRead(strFile))
                    using (Stream output = entry.Open())
                    {
                        int iRead;
                        while ((iRead = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            output.Write(buffer, 0, iRead);
                            e.CurrentFileBytesProcessed += iRead;
                            e.CurrentArchiveBytesProcessed += iRead;
                            Raise(progressHandler, e, ArchiveProgressType.PartialFile);
                        }
                    }
                    Raise(progressHandler, e, ArchiveProgressType.FinishFile);
                }
            }
            Raise(progressHandler, e, ArchiveProgressType.FinishArchive);
        }

        // Unpacks every file into the directory, replacing files already there
        public void Unpack(string strDestDirectory)
        {
            using (ZipArchive archive = ZipFile.OpenRead(m_strFilename))
            {
                ZipExtract.Extract(archive, strDestDirectory, "");
            }
        }

        private void Raise(EventHandler<ArchiveProgressEventArgs> handler, ArchiveProgressEventArgs e, ArchiveProgressType type)
        {
            e.ProgressType = type;
            if (handler != null)
                handler(this, e);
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

        public void Pack(string strSourceDirectory, bool bIncludeSubdirectories, CompressionLevel level, EventHandler<ArchiveProgressEventArgs> progressHandler)
        {
            throw new NotSupportedException(string.Format("Cabinet [{0}] not written: no cabinet engine (cabinet.dll) on this machine", m_strFilename));
        }
    }
}
