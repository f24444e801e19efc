using System;
using System.Collections.Generic;
using System.IO;

using IXVEVO.Libraries.TextLog;

namespace SoftwareDownloadManager
{
    /// <summary>
    /// The QuaraTix list of the /QuaraTixList command-line switch: a text file with one QuaraTix id
    /// per line (blank lines are skipped). m_iIndex is the position of the next id to download; the
    /// caller moves it on once it has taken the id.
    /// </summary>
    public class QuaraTixListClass
    {
        public int m_iIndex = 0;

        private List<string> m_listQuaraTixIds = new List<string>();
        private LogClass m_logClass;

        public QuaraTixListClass(string strQuaraTixListFilename, LogClass logClass)
        {
            string strRoutine = "QuaraTixListClass()";
            m_logClass = logClass;
            m_logClass.LogRoutineIn(strRoutine);
            try
            {
                foreach (string strLine in File.ReadAllLines(strQuaraTixListFilename))
                {
                    if (strLine.Trim().Length > 0)
                    {
                        m_listQuaraTixIds.Add(strLine.Trim());
                    }
                }
                m_logClass.LogStatus(string.Format("{0:d} QuaraTixs in list [{1:s}]", m_listQuaraTixIds.Count, strQuaraTixListFilename));
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, e.Message));
            }
            m_logClass.LogRoutineOut(strRoutine);
        }

        // The number of ids in the list: the QuaraTixs the run downloads
        public int Count
        {
            get { return m_listQuaraTixIds.Count; }
        }

        // Gives the id at m_iIndex; false when the list is done
        public bool GetNextQuaraTixFromList(out string strQuaraTixId)
        {
            strQuaraTixId = "";
            if (m_iIndex < m_listQuaraTixIds.Count)
            {
                strQuaraTixId = m_listQuaraTixIds[m_iIndex];
                return true;
            }
            return false;
        }
    }
}
