// Stand-in for the outside WIM imaging wrapper Microsoft.WimgApi (wimgapi.dll, Windows only): only the members
// this program calls. CaptureImage hands the capture on to wimlib-imagex (Debian's package wimtools) and raises
// the progress event with the percentage done that it prints, as the engine does.
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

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
            // wimlib-imagex gets the paths with this system's separator
            ProcessStartInfo psi = new ProcessStartInfo("wimlib-imagex", string.Format("capture \"{0}\" \"{1}\"",
                Path.GetFullPath(strSourceDirectory).Replace('\\', Path.DirectorySeparatorChar), Path.GetFullPath(m_strFilename).Replace('\\', Path.DirectorySeparatorChar)));
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            using (Process process = Process.Start(psi))
            {
                // Its progress lines end in a carriage return, as ReadLine takes them
                string strLine;
                while ((strLine = process.StandardOutput.ReadLine()) != null)
                {
                    Match match = Regex.Match(strLine, @"\((\d+)%\) done");
                    if (match.Success)
                        RaiseProgress(int.Parse(match.Groups[1].Value));
                }
                string strError = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new IOException(string.Format("WIM image [{0}] not written: {1}", m_strFilename, strError));
            }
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
