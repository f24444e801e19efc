// Plain stand-in for the outside WIM imaging wrapper Microsoft.WimgApi (wimgapi.dll, Windows only): only the
// members this program calls. There is no WIM engine on this machine, so CaptureImage writes, in place of an
// image, a text file that lists the captured files and says at its top that it is no real WIM file; it raises
// the progress event with the percentage done, as the engine does.
using System;
using System.IO;

namespace Microsoft.WimgApi
{
    public class DefaultImageEventArgs : EventArgs
    {
        public IntPtr WideParameter { get; set; }
    }

    public class ProcessFileEventArgs : EventArgs
    {
        public string FilePath { get; set; }
    }

    public class WindowsImageContainer : IDisposable
    {
        public enum CreateFileMode { CreateAlways }
        public enum CreateFileAccess { Write }

        private readonly string m_strFilename;

        // The percentage of the capture done, in WideParameter
        public event EventHandler<DefaultImageEventArgs> ProgressEvent;

        public WindowsImageContainer(string strFilename, CreateFileMode mode, CreateFileAccess access)
        {
            m_strFilename = strFilename;
        }

        public void CaptureImage(string strSourceDirectory)
        {
            string strSource = Path.GetFullPath(strSourceDirectory);
            string[] astrFiles = Directory.GetFiles(strSource, "*", SearchOption.AllDirectories);

            using (StreamWriter writer = new StreamWriter(m_strFilename))
            {
                writer.WriteLine("Stand-in: no real WIM file (no WIM engine on this machine). Files captured from [{0}]:", strSourceDirectory);
                for (int i = 0; i < astrFiles.Length; i++)
                {
                    writer.WriteLine("{0}\t{1}", astrFiles[i].Substring(strSource.Length).TrimStart(Path.DirectorySeparatorChar), new FileInfo(astrFiles[i]).Length);
                    RaiseProgress((i + 1) * 100 / astrFiles.Length);
                }
            }
            RaiseProgress(100);
        }

        private void RaiseProgress(int iPercent)
        {
            if (ProgressEvent != null)
                ProgressEvent(this, new DefaultImageEventArgs { WideParameter = new IntPtr(iPercent) });
        }

        public void Dispose()
        {
        }
    }
}
