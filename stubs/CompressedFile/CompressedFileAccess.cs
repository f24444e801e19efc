// Stand-in for the outside QuaraTix container reader HP.Client.CompressedFile.CompressedFileAccess: only the
// members this program calls. It opens the QuaraTix as a zip archive (the sample QuaraTixs here are zips).
using System.IO.Compression;
using Microsoft.Deployment.Compression;

namespace HP.Client.CompressedFile
{
    public class CompressedFileAccess
    {
        private readonly string m_strFilename;
        private ZipArchive m_archive;

        public CompressedFileAccess(string strFilename)
        {
            m_strFilename = strFilename;
        }

        // Opens the QuaraTix for reading (bWrite false) or for update
        public void Open(bool bWrite)
        {
            m_archive = ZipFile.Open(m_strFilename, bWrite ? ZipArchiveMode.Update : ZipArchiveMode.Read);
        }

        // Extracts every file below the directory, with its path in the QuaraTix
        public void ExtractAll(string strDestDirectory)
        {
            ZipExtract.Extract(m_archive, strDestDirectory, "");
        }

        // Extracts the files below the path in the QuaraTix, keeping that path below the directory; false when
        // the QuaraTix holds none there
        public bool ExtractAllFromPath(string strDestDirectory, string strInternalPath, out int iFilesExtracted)
        {
            iFilesExtracted = ZipExtract.Extract(m_archive, strDestDirectory, strInternalPath);
            return iFilesExtracted > 0;
        }

        public void Close()
        {
            if (m_archive != null)
                m_archive.Dispose();
            m_archive = null;
        }
    }
}
