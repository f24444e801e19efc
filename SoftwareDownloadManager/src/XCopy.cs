using System;
using System.IO;
using System.Threading;

namespace ClassXcopy
{
    /// <summary>
    /// Event data of XCopy.Completed; the copy's outcome is read from the XCopy itself.
    /// </summary>
    public class FileCopyEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Copies one file on a background thread (the server is a folder or a share, ServerOption 2).
    /// Completed is raised on that thread when the copy ends, is aborted or fails; only a copy
    /// that ran to its end leaves FilePercentCompleted at 100.
    /// </summary>
    public class XCopy
    {
        private const int constBufferSize = 64 * 1024;

        private string m_strFileDestination = "";
        private int m_iFilePercentCompleted = 0;
        private volatile bool m_bAbort = false;

        public event EventHandler<FileCopyEventArgs> Completed;

        public string FileDestination
        {
            get { return m_strFileDestination; }
        }

        public int FilePercentCompleted
        {
            get { return m_iFilePercentCompleted; }
        }

        // Set by the handler that has dealt with the completion
        public bool CompleteHandled { get; set; }

        public void CopyAsync(string strSource, string strDestination, bool bOverwrite)
        {
            m_strFileDestination = strDestination;
            m_iFilePercentCompleted = 0;
            m_bAbort = false;

            Thread thread = new Thread(() => CopyFile(strSource, strDestination, bOverwrite));
            thread.IsBackground = true;
            thread.Start();
        }

        public void AbortCopyAsync()
        {
            m_bAbort = true;
        }

        private void CopyFile(string strSource, string strDestination, bool bOverwrite)
        {
            try
            {
                using (FileStream fsSource = new FileStream(strSource, FileMode.Open, FileAccess.Read))
                using (FileStream fsDestination = new FileStream(strDestination, bOverwrite ? FileMode.Create : FileMode.CreateNew, FileAccess.Write))
                {
                    byte[] buffer = new byte[constBufferSize];
                    long lCopied = 0;
                    int iRead;
                    while (!m_bAbort && (iRead = fsSource.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        fsDestination.Write(buffer, 0, iRead);
                        lCopied += iRead;
                        m_iFilePercentCompleted = (int)(lCopied * 100 / fsSource.Length);
                    }
                    if (!m_bAbort)
                    {
                        m_iFilePercentCompleted = 100;
                    }
                }
            }
            catch (Exception)
            {
                // A failed copy stays below 100 percent, which the Completed handler reports.
            }

            EventHandler<FileCopyEventArgs> handler = Completed;
            if (handler != null)
            {
                handler(this, new FileCopyEventArgs());
            }
        }
    }
}
