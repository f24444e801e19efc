// Plain stand-in for the outside MAPI mail class Win32Mapi.Mapi (MAPISendMail, Windows only): only the members
// this program calls. Send writes the message, its recipients and the paths of its attachments to a text file
// in the folder "mapi_outbox" of the temp folder (%TEMP%, /tmp here) instead of mailing it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Win32Mapi
{
    public class Mapi
    {
        private readonly List<string> m_listAttachments = new List<string>();
        private readonly List<string> m_listRecipients = new List<string>();
        private string m_strError = "";

        public void Attach(string strFilename)
        {
            m_listAttachments.Add(strFilename);
        }

        public void AddRecip(string strName, string strAddress, bool bCc)
        {
            m_listRecipients.Add(string.Format("{0}: {1} <{2}>", bCc ? "Cc" : "To", strName, strAddress));
        }

        // Writes the message; the flags (logon and dialog options of MAPI) have no meaning here
        public bool Send(string strSubject, string strBody, int iFlags)
        {
            try
            {
                string strOutbox = Path.Combine(Path.GetTempPath(), "mapi_outbox");
                StringBuilder sb = new StringBuilder();
                foreach (string strRecipient in m_listRecipients)
                    sb.AppendLine(strRecipient);
                sb.AppendLine("Subject: " + strSubject);
                foreach (string strAttachment in m_listAttachments)
                    sb.AppendLine("Attachment: " + strAttachment);
                sb.AppendLine();
                sb.AppendLine(strBody);

                Directory.CreateDirectory(strOutbox);
                File.WriteAllText(Path.Combine(strOutbox, "message_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".txt"), sb.ToString());
                m_strError = "";
                return true;
            }
            catch (Exception ex)
            {
                m_strError = ex.Message;
                return false;
            }
        }

        public string Error()
        {
            return m_strError;
        }
    }
}
