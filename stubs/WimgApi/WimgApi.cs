// Plain stand-in for the outside WIM imaging wrapper Microsoft.WimgApi (wimgapi.dll, Windows only): only the
// members this program calls. There is no WIM engine on this machine, so CaptureImage throws.
using System;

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

        // Never raised: nothing is captured here
#pragma warning disable 0067
        public event EventHandler<DefaultImageEventArgs> ProgressEvent;
#pragma warning restore 0067

        public WindowsImageContainer(string strFilename, CreateFileMode mode, CreateFileAccess access)
        {
            m_strFilename = strFilename;
        }

        public void CaptureImage(string strSourceDirectory)
        {
            throw new NotSupportedException(string.Format("WIM image [{0}] not written: no WIM engine (wimgapi.dll) on this machine", m_strFilename));
        }

        public void Dispose()
        {
        }
    }
}
