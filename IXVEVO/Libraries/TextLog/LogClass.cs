using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;

namespace IXVEVO.Libraries.TextLog
    {
    /// <summary>
    /// Writes timestamped lines to one text log at a time. LogOpen must be called first, because
    /// until then the stream is null, so every message throws inside LogMessage, is caught and is
    /// dropped. Each instance tracks one file and one indentation depth.
    /// </summary>
    public class LogClass
        {
        // The name of the Log file
        public string                               LogFilename
            {
            // Get the log filename
            get { return m_strLogFilename; }
            }
        // The number of Log files to keep for daily logging
        public int                                  NumberOfLogsToKeep
            {
            // Set the Number of Log Files to Keep
            set { m_iNumberOfLogsToKeep = value; }
            // Get the Number of Log Files to Keep
            get { return m_iNumberOfLogsToKeep; }
            }
     
        // The name of the Log file
        private String                              m_strLogFilename = "";
        // The number of Log files to keep for daily logging
        private int                                 m_iNumberOfLogsToKeep = 30;
        // The Log file stream;
        private StreamWriter                        m_swLogStream;
        // The date and time the Log was opened
        private DateTime                            m_dtLogStartDateTime;
        // The number of spaces to indent for nested function calls
        private int                                 m_iIdentationSpaces;
        // Log Directory
        private String                              m_strLogDirectory = "";
        // Log Prefix
        private String                              m_strPrefix = "";
        // Daily Log File
        private bool                                m_bDailyLog;

        // Import the Sleep function from Kernel32.dll
        [DllImport("kernel32.dll")]

        // Sleep is used to ensure that files created on the same second from DateTime create unique filenames
        public static extern void Sleep (uint dwMilliseconds);


        // Constructor - blank constructor
        public LogClass ()
            {
            // Clear the Identation Sapces
            m_iIdentationSpaces = 0;
            }

        // Open the Log Method - Strings for the DirectoryName and the Prefix for the Logfilename as defined by DateTime
        public void LogOpen(string strLogDirectory, string strPrefix)
            {
            // Any failure while building the name or opening the file is swallowed, so callers
            // never see an exception from logging. A failed open leaves the previous stream and
            // state in place.
            try
                {
                // build a Logfilename incorporating the definedFilename and the DateTime
                string strLogFilename = Path.Combine(strLogDirectory, String.Format("{0:s}_{1:s}.log", strPrefix, DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss")));

                // load the LogDirectory and Prefix into member variables
                m_strLogDirectory = strLogDirectory;
                // The directory and prefix are kept so a day change in LogMessage can build a
                // fresh name the same way. For prefix "Run", the name takes the form
                // Run_yyyy-MM-dd-HH-mm-ss.log. Because the fields are fixed-width and year-first,
                // names with the same prefix sort in time order, and DeleteOldLogs depends on
                // that.
                m_strPrefix = strPrefix;

                // set the Daily Log flag
                m_bDailyLog = true;

                // Pass control to LogOpen (string, bool)
                LogOpen(strLogFilename, false);
                }

                catch (Exception ) 
                    {
                    // Do nothing to prevent logging errors from crashing the system
                    }
            }

        // Open Log Method - String for the Logfilename a Bool for Append
        public void LogOpen(String strLogFilename, bool bAppend)
            {
            // The start time set here is the value that LogMessage's day-change test compares
            // against, and the value LogDate prints.
            try
                {
                // record the Date and Time the log is opened
                m_dtLogStartDateTime = DateTime.Now;

                // record the Logfilename
                m_strLogFilename = strLogFilename;

                // if not appending to an existing file, open a new file
                if (bAppend == false)
                    {
                    // reset indent to zero
                    m_iIdentationSpaces = 0;

                    // if the files already exisits, delete it from the system
                    if (File.Exists(m_strLogFilename) == true)
                        {
                        // Deleting the old file first means the AppendText below always starts an
                        // empty file when not appending. When the file is absent, its folder is
                        // created instead, because AppendText does not create missing directories.
                        File.Delete(m_strLogFilename);
                        }

                    // otherwise we need to create and dfile and therefor build the directory structure
                    else
                        {
                        // create directory stucure
                        Directory.CreateDirectory(Path.GetDirectoryName(m_strLogFilename));
                        }
                    }

                    // open the file in append mode (a new file has been cleared above)
                    m_swLogStream = File.AppendText(m_strLogFilename);

                    // log the Data to the file
                    LogDate();

                    // Log that the file has been opened
                    LogStatus(String.Format("Log file [{0:s}] opened", m_strLogFilename));
                }

                catch (Exception ) 
                    {
                    // Do nothing to prevent logging errors from crashing the system
                    }
            }

//////////////////////////////////////////////////////////////////////////////////
// PUBLIC METHODS
//////////////////////////////////////////////////////////////////////////////////

        // Log Public Method - Status - String with the Log Message
        public void LogStatus(string strStatusMessage)
            {
            // Each public level method only adds a fixed label in front of the text and hands it
            // to LogMessage. A null message formats as an empty string.
            try
                {
                // Build the message
                string strMessage = String.Format("Status: {0:s}", strStatusMessage);

                // Call log message
                LogMessage(strMessage);
                }

                catch (Exception ) 
                    {
                    // Do nothing to prevent logging errors from crashing the system
                    }
            }

        // Log Public Method - LogIpStatus - String with the Log Message
        public void LogIpStatus(string strIPStatusMessage)
            {
            // The label "IpStatus:" sets these lines apart from plain status lines.
            try
                {
                // Build the message
                string strMessage = String.Format("IpStatus: {0:s}", strIPStatusMessage);

                // Call log message
                LogMessage(strMessage);
                }

                catch (Exception ) 
                    {
                    // Do nothing to prevent logging errors from crashing the system
                    }
            }

        // Log Public Method - LogIpSummary - String with the Log Message
        public void LogIpSummary(string strIPSummaryMessage)
            {
            // The label "IpSummary:" sets these lines apart from status lines.
            try
                {
                // Build the message
                string strMessage = String.Format("IpSummary: {0:s}", strIPSummaryMessage);

                // Call log message
                LogMessage(strMessage);
                }

                catch (Exception ) 
                    {
                    // Do nothing to prevent logging errors from crashing the system
                    }
            }

        // Log Public Method - Warning - String with the Log Message
        public void LogWarning(string strWarningMessage)
            {
            // Warnings go into the same file and stream as every other level.
            try
                {
                // Build the message
                string strMessage = String.Format("Warning: {0:s}", strWarningMessage);

                // Call log message
                LogMessage(strMessage);
                }

                catch (Exception ) 
                    {
                    // Do nothing to prevent logging errors from crashing the system
                    }
            }

        // Log Public Method - Error - String with the Log Message
        public void LogError(string strErrorMessage)
            {
            // Errors are not flushed or treated any differently from other levels.
            try
                {
                // Build the message
                string strMessage = String.Format("Error: {0:s}", strErrorMessage);

                // Call log message
                LogMessage(strMessage);
                }

                catch (Exception ) 
                    {
                    // Do nothing to prevent logging errors from crashing the system
                    }
            }

        // Log Public Method - Exception - String with the Log Message
        public void LogException(string strExceptionMessage)
            {
            // Only the caller's text is written, so any stack trace must already be in the string
            // passed in.
            try
                {
                // Build the message
                string strMessage = String.Format("Exception: {0:s}", strExceptionMessage);

                // Call log message
                LogMessage(strMessage);
                }

                catch (Exception ) 
                    {
                    // Do nothing to prevent logging errors from crashing the system
                    }
            }

        // Log Public Method - Log Close
        public void LogClose()
            {
            // "Log closed" is written straight to the stream rather than through LogMessage.
            // LogMessage's day-change check calls LogClose, so going through it could re-enter
            // this method. The closing date block printed after it shows the open date, not the
            // close date.
            try
                {
                // log the close to the log file
                m_swLogStream.WriteLine(String.Format("Log closed"));

                // delete any old logs
                DeleteOldLogs();

                // log the finish date
                LogDate();

                // flush to make sure its all written
                m_swLogStream.Flush();

                // clode the log stream
                m_swLogStream.Close();
                }

                catch (Exception ) 
                    {
                    // Do nothing to prevent logging errors from crashing the system
                    }
            }

        // Log Public Method - Routines In
        public void LogRoutineIn(string strRoutineName)
            {
            // create message
            String strMessage = String.Format(">>>>> ROUTINE: {0:s} ENTER >>>>>", strRoutineName);

            // Log Message
            LogMessage(strMessage);

            // indent subsequent messages until the close is called
            m_iIdentationSpaces = m_iIdentationSpaces + 1;
            // Each routine entry adds two indent units, so every nesting level shifts later lines
            // by two spaces. This must stay paired with the two decrements in LogRoutineOut, or
            // the depth drifts. The ENTER line is written before indenting, so it sits at the
            // caller's depth.
            m_iIdentationSpaces = m_iIdentationSpaces + 1;
            }

        // Log Public Method - Routines Out
        public void LogRoutineOut(string strRoutineName)
            {
            // create message
            String strmessage = String.Format("<<<<< ROUTINE: {0:s} EXIT  <<<<<", strRoutineName);

            // remove intdentation
            m_iIdentationSpaces = m_iIdentationSpaces - 1;
            // Unindenting before the EXIT line is written puts it at the same depth as its
            // matching ENTER line. An unmatched exit drives the count below zero, and
            // GetIndentationPadString then adds no padding until enough entries bring it back up.
            m_iIdentationSpaces = m_iIdentationSpaces - 1;

            // Log Message
            LogMessage(strmessage);
            }


/////////////////////////////////////////////////////////////////////////////////////
// PRIVATE METHODS
/////////////////////////////////////////////////////////////////////////////////////
        // Log - Date
        private void LogDate ()
            {
            // Print out and log the time when the file was opened
            try
                {
                // log the date to the file
                m_swLogStream.WriteLine(String.Format(""));
                // The date shown is the log start date held in m_dtLogStartDateTime, not the time
                // of writing.
                m_swLogStream.WriteLine(String.Format("Log Date: {0:s}", m_dtLogStartDateTime.ToString("yyyy-MM-dd")));
                // The directory line appears only for logs opened with a directory and prefix,
                // that is, for daily logs.
                if (!String.IsNullOrEmpty(m_strLogDirectory))
                    {
                    // The directory is enclosed in brackets so leading or trailing spaces stay
                    // visible.
                    m_swLogStream.WriteLine(String.Format("Log Directory: [{0:s}]", m_strLogDirectory));
                    }
                // The full path is written so each file names itself.
                m_swLogStream.WriteLine(String.Format("Log Filename: [{0:s}]", m_strLogFilename));
                // A bool formats as "True" or "False".
                m_swLogStream.WriteLine(String.Format("Log Daily: [{0:s}]", m_bDailyLog.ToString()));
                // A blank line separates this block from the time-zone block written next.
                m_swLogStream.WriteLine(String.Format(""));

                // flush the stream
                m_swLogStream.Flush();

                // The time-zone block follows the flushed date block, so both appear together at
                // every open, rollover and close.
                LogTimeZone();
                }

                catch (Exception ) 
                    {
                    // Do nothing to prevent logging errors from crashing the system
                    }
            }

        // Log - Time Zone
        private void LogTimeZone ()
            {
            // capture date and time
            DateTime dtNow = DateTime.Now;
            // The time is captured once, outside the try, so the local time, UTC, offset and
            // daylight-saving lines all describe the same instant.
            TimeZone tzCurrent = TimeZone.CurrentTimeZone;

            // Print out and log the current time and time zone details
            try
                {
                // log the time zone details to the file
                m_swLogStream.WriteLine(String.Format(""));
                // Local time uses a 24-hour clock, matching the HH:mm:ss stamp on message lines.
                m_swLogStream.WriteLine(String.Format("  Local Time: {0:yyyy-MM-dd HH:mm:ss}", dtNow));
                // UTC is printed next to local time so lines from machines in different zones can
                // be lined up.
                m_swLogStream.WriteLine(String.Format("  UTC: {0:yyyy-MM-dd HH:mm:ss}", dtNow.ToUniversalTime()));
                // The offset prints as a TimeSpan, for example "-05:00:00" or "01:00:00".
                m_swLogStream.WriteLine(String.Format("  Timezone: {0}", tzCurrent.GetUtcOffset(dtNow)));
                // Daylight saving is evaluated for the captured instant, not for the log start
                // time.
                m_swLogStream.WriteLine(String.Format("  DST: {0}", tzCurrent.IsDaylightSavingTime(dtNow)));
                // The trailing blank line separates the header from the first message.
                m_swLogStream.WriteLine(String.Format(""));

                // flush the stream
                m_swLogStream.Flush();
                }

                catch (Exception ) 
                    {
                    // Do nothing to prevent logging errors from crashing the system
                    }
            }

        // LogMessage - generic method to format and write messages to the log
        private void LogMessage (string strMessage)
            {
            // capture date and time
            DateTime dtNow = DateTime.Now;

            // create log message based on time and message 
            try
                {
                // Check Date if we have changed day and use the daily log then we need to close the old and open the new
                if ((  (dtNow.Year > m_dtLogStartDateTime.Year) ||
                       (dtNow.Month > m_dtLogStartDateTime.Month) ||
                       (dtNow.Day > m_dtLogStartDateTime.Day)) )
                    {
                    // only close and open the log if is set to daily logging
                    if (m_bDailyLog == true)
                        {
                        // first close the currently open log
                        LogClose();

                        // sit for 0.5 seconds to ensure that the file date stamp is different
                        Sleep(500);

                        // Open a new log file
                        LogOpen(m_strLogDirectory, m_strPrefix);

                        // Delete any aged log files
                        DeleteOldLogs();
                        }

                    // otherwise we simple need to log the new date
                    else
                        {
                        // record the Date and Time the log is opened
                        m_dtLogStartDateTime = dtNow;

                        // log the new date to the file
                        LogDate();
                        }
                    }

                // formate and log the message
                String strLogMessage = String.Format("{0:s} {1:s}{2:s}", dtNow.ToString("HH:mm:ss"), GetIndentationPadString(), strMessage);
                // After Close, a StreamWriter's BaseStream is null. This branch reopens the same
                // file in append mode, but the message that triggered the reopen is not written.
                if (m_swLogStream.BaseStream != null)
                    {
                    // Each line carries an HH:mm:ss stamp and the indent padding. The date appears
                    // only in the header blocks.
                    m_swLogStream.WriteLine(strLogMessage);
                    // Flushing after every line keeps the file complete up to the last message if
                    // the process ends without LogClose.
                    m_swLogStream.Flush();
                    }
                else
                    {
                    // reopen the log in appened mode
                    LogOpen(m_strLogFilename, true);
                    }
                }

                catch (Exception ) 
                    {
                    // Do nothing to prevent logging errors from crashing the system
                    }
            }

        // GetIndentationPadString - build the indentation prefix for log messages
        private string GetIndentationPadString ()
            {
            // Build up the string
            StringBuilder strbldrPadString = new StringBuilder();

            // Add a space for each indentaiton level
            for (int iPadIdx = 0; iPadIdx < m_iIdentationSpaces; iPadIdx++)
                {
                // add the space
                strbldrPadString.Append(" ");
                }

            // return the pad string
            return (strbldrPadString.ToString());
            }

        // Delete Old Logs
        private void DeleteOldLogs ()
            {
            // initialize a list for dir filenames
            List<string> lstFilenames = new List<string>();

            // Every *.log file in the directory counts toward the limit, including files with
            // other prefixes. When only LogOpen(filename, bool) has been used, the directory is
            // empty, GetFiles throws, and nothing is deleted.
            try
                {
                // Load all log filenames in the log directory
                string[] strFiles = Directory.GetFiles(m_strLogDirectory, "*.log");

                // If we have more files than the number to we keep then we need to load and sort them
                if (strFiles.Length > m_iNumberOfLogsToKeep)
                    {
                    // create a filename list of items
                    foreach (string strThisFile in strFiles)
                        {
                        // After sorting, the oldest names come first. With 32 files and 30 to
                        // keep, the first two are deleted. A limit of zero or less deletes every
                        // file found, including the one currently open if the delete succeeds.
                        lstFilenames.Add(strThisFile);
                        }

                    // Sort the files
                    lstFilenames.Sort();

                    // Keep deleting files until we have only the number we want to keep
                    while (lstFilenames.Count > m_iNumberOfLogsToKeep)
                        {
                        // Delete the file
                        File.Delete(lstFilenames[0]);

                        // Remove the item from the array
                        lstFilenames.RemoveAt(0);
                        }
                    }
                }

                catch (Exception ) 
                    {
                    // Do nothing to prevent logging errors from crashing the system
                    }
            }

        // End of Private Methods
        }
    }
