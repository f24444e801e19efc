using System;
using System.IO;
using System.Text;

namespace LogClassLibrary
{
    /// <summary>
    /// Basic Log Class
    /// </summary>
    public class LogClass
    {
        /// <summary>
        /// Log File Name
        /// </summary>
        public string LogFilename { get { return m_strLogFilename; } }

        // Private Variables
        private DateTime m_dtLogStartDateTime;
        /// <summary>
        /// This stays null until LogOpen succeeds. Every write goes through a try block, so logging
        /// before opening or after closing produces no output and no exception.
        /// </summary>
        private StreamWriter m_swLogStream;
        private string m_strLogFilename = "";
        /// <summary>
        /// This holds the number of spaces placed before each entry. It grows by two per
        /// LogRoutineIn and shrinks by two per LogRoutineOut, so the calls must be paired to return
        /// to zero.
        /// </summary>
        private int m_iIdentationSpaces;

        /// <summary>
        /// LogClass Constructor
        /// </summary>
        public LogClass()
        {
            // Default Class Member Values
            m_iIdentationSpaces = 0;
        }

        /// <summary>
        /// Open Log File
        /// </summary>
        /// <param name="strLogFilename"></param>
        /// <param name="bAppend"></param>
        public void LogOpen(string strLogFilename, bool bAppend)
        {
            // Any failure here is swallowed, so a log that cannot be opened never stops the
            // caller. Later calls then write nothing, because their own catch blocks absorb the
            // failure on the stream.
            try
            {
                // Save Start Time
                m_dtLogStartDateTime = DateTime.Now;

                // Save Log File Name
                m_strLogFilename = strLogFilename;

                // Delete existing log file if we want to overwrite
                if (!bAppend)
                {
                    // Reset Indentation
                    m_iIdentationSpaces = 0;

                    // Delete Log File
                    if (File.Exists(m_strLogFilename))
                    {
                        // In append mode the file is kept and the indentation carries over from
                        // any earlier session on this instance. In overwrite mode the indentation
                        // restarts at zero.
                        File.Delete(m_strLogFilename);
                    }
                }

                // Open AppendText Log File
                m_swLogStream = File.AppendText(m_strLogFilename);

                // Output Log Date
                LogDate();

                // Output Log Open
                LogStatus(string.Format("Log file [{0:s}] opened", m_strLogFilename));
            }
            catch (Exception)
            {
                // Do not Process Exception
            }
        }

        /// <summary>
        /// Log Status
        /// </summary>
        /// <param name="strStatusMessage"></param>
        public void LogStatus(string strStatusMessage)
        {
            try
            {
                // The level prefix tells entry types apart in the file. The time and indentation
                // are added in LogMessage.
                string strMessage = string.Format("Status: {0:s}", strStatusMessage);
                LogMessage(strMessage);
            }
            catch (Exception)
            {
                // Do not Process Exception
            }
        }

        /// <summary>
        /// Log IP Status
        /// </summary>
        /// <param name="strIPStatusMessage"></param>
        public void LogIpStatus(string strIPStatusMessage)
        {
            try
            {
                string strMessage = string.Format("IpStatus: {0:s}", strIPStatusMessage);
                LogMessage(strMessage);
            }
            catch (Exception)
            {
                // Do not Process Exception
            }
        }

        /// <summary>
        /// Log IP Summary
        /// </summary>
        /// <param name="strIPSummaryMessage"></param>
        public void LogIpSummary(string strIPSummaryMessage)
        {
            try
            {
                string strMessage = string.Format("IpSummary: {0:s}", strIPSummaryMessage);
                LogMessage(strMessage);
            }
            catch (Exception)
            {
                // Do not Process Exception
            }
        }

        /// <summary>
        /// Log Warning
        /// </summary>
        /// <param name="strWarningMessage"></param>
        public void LogWarning(string strWarningMessage)
        {
            try
            {
                string strMessage = string.Format("Warning: {0:s}", strWarningMessage);
                LogMessage(strMessage);
            }
            catch (Exception)
            {
                // Do not Process Exception
            }
        }

        /// <summary>
        /// Log Error
        /// </summary>
        /// <param name="strErrorMessage"></param>
        public void LogError(string strErrorMessage)
        {
            try
            {
                string strMessage = string.Format("Error: {0:s}", strErrorMessage);
                LogMessage(strMessage);
            }
            catch (Exception)
            {
                // Do not Process Exception
            }
        }

        /// <summary>
        /// Log Exception
        /// </summary>
        /// <param name="strExceptionMessage"></param>
        public void LogException(string strExceptionMessage)
        {
            try
            {
                string strMessage = string.Format("Exception: {0:s}", strExceptionMessage);
                LogMessage(strMessage);
            }
            catch (Exception)
            {
                // Do not Process Exception
            }
        }

        /// <summary>
        /// Log Close
        /// </summary>
        public void LogClose()
        {
            // The closing status and date are written before the stream is closed, so they still
            // reach the file.
            try
            {
                // Output Close
                LogStatus("Log closed");

                // Output Close Date
                LogDate();

                // Flush Log Stream
                m_swLogStream.Flush();

                // Close Log Stream
                m_swLogStream.Close();
            }
            catch (Exception)
            {
                // Do not Process Exception
            }
        }

        /// <summary>
        /// Log Routine In (Indent)
        /// </summary>
        /// <param name="strRoutineName"></param>
        public void LogRoutineIn(string strRoutineName)
        {
            // Output Routine In Message
            string strMessage = string.Format(">>>>> ROUTINE: {0:s} ENTER >>>>>", strRoutineName);
            // The enter marker is written before indenting, so it sits at the caller's level and
            // only the entries that follow are shifted by two spaces.
            LogMessage(strMessage);

            // Indent Log
            m_iIdentationSpaces += 2;
        }

        /// <summary>
        /// Log Routine Out (Undent)
        /// </summary>
        /// <param name="strRoutineName"></param>
        public void LogRoutineOut(string strRoutineName)
        {
            // Output Routine Out Message
            string strMessage = string.Format("<<<<< ROUTINE: {0:s} EXIT  <<<<<", strRoutineName);

            // Undent Log
            m_iIdentationSpaces -= 2;
            // The indentation is reduced before writing so that the exit marker lines up with its
            // enter marker. For example, at depth 0 the enter line has 0 spaces, the entries
            // inside have 2, and the exit line is back to 0.
            LogMessage(strMessage);
        }

        #region Supporting Routines

        /// <summary>
        /// Log Date
        /// </summary>
        private void LogDate()
        {
            try
            {
                // Output
                m_swLogStream.WriteLine("");
                // The date shown comes from the stored start time. This is the open time, or the
                // time of the first message of a new day.
                m_swLogStream.WriteLine(string.Format("Log Date: {0:s}", m_dtLogStartDateTime.ToString("yyyy-MM-dd")));
                m_swLogStream.WriteLine("");
                // The date lines are flushed before the time-zone block is written, so they land
                // on disk even if that block fails.
                m_swLogStream.Flush();

                // Output Time Zone
                LogTimeZone();
            }
            catch (Exception)
            {
                // Do not Process Exception
            }
        }


        /// <summary>
        /// Log Time Zone
        /// </summary>
        private void LogTimeZone()
        {
            // Get local time
            DateTime localNow = DateTime.Now;

            // Get Time Zone
            TimeZone tz = TimeZone.CurrentTimeZone;

            // Header output failures are absorbed here so that a date banner cannot abort the
            // message that triggered it.
            try
            {
                // Output
                m_swLogStream.WriteLine("");
                // The time is read again here rather than reusing the stored start time, so these
                // lines show the moment the header is written.
                m_swLogStream.WriteLine(string.Format("  Local Time: {0:yyyy-MM-dd HH:mm:ss}", localNow));
                m_swLogStream.WriteLine(string.Format("  UTC: {0:yyyy-MM-dd HH:mm:ss}", localNow.ToUniversalTime()));
                // The offset is a TimeSpan, so a zone five hours behind UTC prints as -05:00:00.
                m_swLogStream.WriteLine(string.Format("  Timezone: {0}", tz.GetUtcOffset(localNow)));
                m_swLogStream.WriteLine(string.Format("  DST: {0}", tz.IsDaylightSavingTime(localNow)));
                m_swLogStream.WriteLine("");
                m_swLogStream.Flush();
            }
            catch (Exception)
            {
                // Do not Process Exception
            }
        }


        /// <summary>
        /// Log Message (Indented)
        /// </summary>
        /// <param name="strMessage"></param>
        private void LogMessage(string strMessage)
        {
            // Get Now Date and Time
            DateTime dtLogMessageTime = DateTime.Now;

            // The date header is written before the entry so that the first message of a new day
            // follows that day's header. The start time is updated first because LogDate prints
            // m_dtLogStartDateTime, not the current time.
            try
            {
                // Check if New Day
                if (dtLogMessageTime.Year > m_dtLogStartDateTime.Year ||
                    dtLogMessageTime.Month > m_dtLogStartDateTime.Month ||
                    dtLogMessageTime.Day > m_dtLogStartDateTime.Day)
                {
                    // Save New Day
                    m_dtLogStartDateTime = dtLogMessageTime;

                    // Output Log Date
                    LogDate();
                }

                // Build Log Output
                string strLogOutputMessage = string.Format("{0:s} {1:s}{2:s}", dtLogMessageTime.ToString("HH:mm:ss"), GetIndentationPadString(), strMessage);

                // Output
                m_swLogStream.WriteLine(strLogOutputMessage);
                // Flushing after every entry puts each line on disk at once, so entries survive
                // even if LogClose is never called.
                m_swLogStream.Flush();
            }
            catch (Exception)
            {
                // Do not Process Exception
            }
        }

        /// <summary>
        /// Get Indentation Pad String
        /// </summary>
        /// <returns></returns>
        private string GetIndentationPadString()
        {
            // This builds one space per unit of m_iIdentationSpaces. A value of 4 gives four
            // spaces, and zero or a negative value gives an empty string.
            StringBuilder sb = new StringBuilder();
            for (int index = 0; index < m_iIdentationSpaces; index++)
            {
                sb.Append(" ");
            }
            return sb.ToString();
        }

        #endregion
    }
}
