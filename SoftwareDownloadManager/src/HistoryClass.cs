/*
 * Keeps a download history in an in-memory DataSet whose single "Download" table is stored as
 * History.xml inside the given app data directory. The constructor builds the file path and loads
 * the file, or builds an empty table schema when no file exists. Callers then add rows, change a
 * row's Status by Id or clear all rows, and nothing reaches disk until SaveHistoryFileIfNecessary
 * writes the XML or deletes the file. All routines share m_dsHistory and m_strHistoryFilename, and
 * each one catches any exception and logs its message instead of throwing.
 */
using System;
using System.Data;
using System.IO;

namespace SoftwareDownloadManager
{
    public class HistoryClass
    {
        #region CONSTANTS
            /// <summary>
            /// Only the file name is fixed; the constructor joins it to the caller's directory, so
            /// each directory gets its own history file.
            /// </summary>
            private const string constHistoryFilename           = "History.xml";
        #endregion

        #region "CLASS VARIABLES"
            /// <summary>
            /// Stays null until LoadHistoryFile or CreateHistoryDatabase creates it, and is then
            /// reused for the object's whole life.
            /// </summary>
            private DataSet m_dsHistory;
            /// <summary>
            /// Each routine logs its entry and exit here and sends caught exception messages to it,
            /// so it must be set before any routine runs.
            /// </summary>
            private IXVEVO.Libraries.TextLog.LogClass m_logClass;
            /// <summary>
            /// Full path of the history file, which the save routine writes or deletes; callers can
            /// read it but not change it.
            /// </summary>
            public string HistoryFilename
            {
                    get {return m_strHistoryFilename;}
            }
            
            /// <summary>
            /// Stays empty until the constructor combines the directory and file name.
            /// </summary>
            private string m_strHistoryFilename = "";
        #endregion

        #region CONSTRUCTOR
            /// <summary>Class constructor.</summary>
            /// <param name="strAppDataDirectory">App data directory.</param>
            /// <param name="logClass">Log class object.</param>
            /// <returns>None.</returns>
            public HistoryClass(string strAppDataDirectory, IXVEVO.Libraries.TextLog.LogClass logClass)
            {
                    // The logger must be stored before loading, because LoadHistoryFile calls
                    // LogRoutineIn outside its try block, and a null logger there would throw out
                    // of the constructor.
                    m_logClass = logClass;

                    // For example, directory "AppDir" gives "AppDir\History.xml" on Windows; the
                    // path is kept for later saves even if loading fails.
                    m_strHistoryFilename = Path.Combine(strAppDataDirectory, constHistoryFilename);

                    // Load history file.
                    LoadHistoryFile(m_strHistoryFilename);
            }
        #endregion
        
        #region "LoadHistoryFile"
            /// <summary>
            /// Fills m_dsHistory from the XML file when it exists, or builds an empty schema when
            /// it does not, so that later calls always index Tables["Download"].
            /// </summary>
            private void LoadHistoryFile(string strHistoryFilename)
            {
                    string strRoutine = "LoadHistoryFile()";
                    // This runs outside the try, so only the work below is covered by the catch.
                    m_logClass.LogRoutineIn(strRoutine);

                    try
                    {
                            // Check history file.
                            if (File.Exists(strHistoryFilename))
                            {
                                    // Create history database if it doesn't exist.
                                    if (m_dsHistory == null)
                                    {
                                            // Created lazily and kept, so a second load reuses the
                                            // same DataSet after clearing its rows.
                                            m_dsHistory = new DataSet();
                                    }

                                    // Clear database
                                    m_dsHistory.Clear();

                                    // Read history.
                                    m_dsHistory.ReadXml(strHistoryFilename);
                                
                                    // Check if Status column does not exist.                    
                                    DataColumn dcStatus = m_dsHistory.Tables["Download"].Columns["Status"];
                                    // A file whose Download table has no Status column gets one
                                    // added, and every row in it is marked "Downloaded", so later
                                    // reads and ReplaceStatusInDownloadTableRecord can rely on the
                                    // column. If the file has no Download table at all, indexing
                                    // it throws, the catch logs the error, and the filename
                                    // assignment below is skipped.
                                    if (dcStatus == null)
                                    {
                                            // Add Status column.
                                            dcStatus = new DataColumn("Status", System.Type.GetType("System.String"));
                                            // The column must exist before the loop, because
                                            // assigning aDR["Status"] to a missing column would
                                            // throw.
                                            m_dsHistory.Tables["Download"].Columns.Add(dcStatus);

                                            // Loop thru all the rows and add their DownloadStatus.
                                            foreach (DataRow aDR in m_dsHistory.Tables["Download"].Rows)
                                            {       
                                                    // Add QuaraTix's status.
                                                    aDR["Status"] = "Downloaded";	
                                            }
                                    }
                            }
                            else
                            {
                                    // A missing file is not an error; an empty table with the full
                                    // schema is built, and the file is only created on the first
                                    // save that has rows.
                                    CreateHistoryDatabase();                                
                            }

                            // Set new filename.
                            m_strHistoryFilename = strHistoryFilename;
                    }
                    catch (Exception Exc)
                    {
                            // The message is logged as "[LoadHistoryFile()] - <message>" and is
                            // not rethrown, so the constructor finishes even when the file is
                            // unreadable.
                            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, Exc.Message));
                    }

                    m_logClass.LogRoutineOut(strRoutine);
            }



            // Create history database.
            private void CreateHistoryDatabase()
            {
                    // Init routine
                    string strRoutine = "CreateHistoryDatebase()";
                    // Logged outside the try, like the other routines.
                    m_logClass.LogRoutineIn(strRoutine);

                    try
                    {
                            // Create history database object.
                            if (m_dsHistory == null)
                            {
                                    // Normally null here, since this routine runs only when no
                                    // history file was found.
                                    m_dsHistory = new DataSet();
                            }

                            // Clear database.
                            m_dsHistory.Clear();

                            // Create Download table.
                            DataTable dtDownload = new DataTable("Download");

                            // Download table/Id column.
                            DataColumn dcId = new DataColumn("Id", System.Type.GetType("System.String"));
                            // Every column is a string except DateReleased and DateDownloaded
                            // (DateTime) and Download_Id (Int32); AddDownloadTableRecord must
                            // supply values that match these types.
                            dtDownload.Columns.Add(dcId);

                            // Download table/Name column.
                            DataColumn dcName = new DataColumn("Name", System.Type.GetType("System.String"));
                            dtDownload.Columns.Add(dcName);

                            // Version column.
                            DataColumn dcVersion = new DataColumn("Version", System.Type.GetType("System.String"));
                            dtDownload.Columns.Add(dcVersion);

                            // Download table/Purpose column.
                            DataColumn dcPurpose = new DataColumn("Purpose", System.Type.GetType("System.String"));
                            dtDownload.Columns.Add(dcPurpose);

                            // Download table/Category column.
                            DataColumn dcCategory = new DataColumn("Category", System.Type.GetType("System.String"));
                            dtDownload.Columns.Add(dcCategory);

                            // Download table/Size column.
                            DataColumn dcSize = new DataColumn("Size", System.Type.GetType("System.String"));
                            // Size is stored as text, so AddDownloadTableRecord converts its
                            // numeric argument before storing it.
                            dtDownload.Columns.Add(dcSize);

                            // Download table/Language column.
                            DataColumn dcLanguages = new DataColumn("SupportedLanguages", System.Type.GetType("System.String"));
                            dtDownload.Columns.Add(dcLanguages);

                            // Download table/Operating System column.
                            DataColumn dcOperatingSystem = new DataColumn("SupportedOS", System.Type.GetType("System.String"));
                            dtDownload.Columns.Add(dcOperatingSystem);

                            // Download table/Supported models column.
                            DataColumn dcSupportedModels = new DataColumn("SupportedModels", System.Type.GetType("System.String"));
                            dtDownload.Columns.Add(dcSupportedModels);

                            // Download table/Release Date column.
                            DataColumn dcDateReleased = new DataColumn("DateReleased", System.Type.GetType("System.DateTime"));
                            dtDownload.Columns.Add(dcDateReleased);

                            // Download table/Url column.
                            DataColumn dcUrl = new DataColumn("Url", System.Type.GetType("System.String"));
                            dtDownload.Columns.Add(dcUrl);

                            // Download table/Date column.
                            DataColumn dcDateDownloaded = new DataColumn("DateDownloaded", System.Type.GetType("System.DateTime"));
                            dtDownload.Columns.Add(dcDateDownloaded);

                            // Download table/Location.
                            DataColumn dcLocation = new DataColumn("Location", System.Type.GetType("System.String"));
                            dtDownload.Columns.Add(dcLocation);

                            // Status column.
                            DataColumn dcStatus = new DataColumn("Status", System.Type.GetType("System.String"));
                            dtDownload.Columns.Add(dcStatus);

                            // Download table/Download_Id column.
                            DataColumn dcDownload_Id = new DataColumn("Download_Id", System.Type.GetType("System.Int32"));
                            // Each new row is numbered by the table itself, starting at 1 and
                            // rising by 1, so the first three rows get 1, 2 and 3.
                            dcDownload_Id.AutoIncrement = true;
                            dcDownload_Id.AutoIncrementSeed = 1;
                            dcDownload_Id.AutoIncrementStep = 1;
                            // Because the column is read-only, callers cannot set Download_Id
                            // themselves and can only read it back after the row is added.
                            dcDownload_Id.ReadOnly = true;
                            // Download_Id is the last column added, so it is the last column in
                            // the table.
                            dtDownload.Columns.Add(dcDownload_Id);

                            // Add tables.
                            m_dsHistory.Tables.Add(dtDownload);
                    }
                    catch (Exception Exc)
                    {
                            // A failure here leaves m_dsHistory without a Download table, which
                            // the public routines would then fail on and log.
                            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, Exc.Message));
                    }

                    // End routine
                    m_logClass.LogRoutineOut(strRoutine);
            }
        #endregion

        #region "ClearHistoryDatabase"
            /// <summary>
            /// Removes every row but keeps the table and its columns, so new rows can still be
            /// added. The file on disk is untouched until SaveHistoryFileIfNecessary runs, and
            /// because the table is then empty, that call deletes the file.
            /// </summary>
            public void ClearHistoryDatabase()
            {
                    // Init routine
                    string strRoutine = "ClearHistoryDatabase()";
                    // Entry is logged outside the try, like the other routines.
                    m_logClass.LogRoutineIn(strRoutine);

                    try
                    {
                            // Remove records from Download table.
                            m_dsHistory.Tables["Download"].Rows.Clear();
                    }
                    catch (Exception Exc)
                    {
                            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, Exc.Message));
                    }

                    // End routine.
                    m_logClass.LogRoutineOut(strRoutine);
            }
        #endregion

        #region "SaveHistory"
            /// <summary>
            /// Makes the file match the table: a table with rows is written in full, and an empty
            /// table deletes the file. File.Delete does not throw when the file is already missing.
            /// </summary>
            public void SaveHistoryFileIfNecessary()
            {
                    // Init routine.
                    string strRoutine = "SaveHistoryFileIfNecessary()";
                    m_logClass.LogRoutineIn(strRoutine);

                    try
                    {
                            // Check if any rows are here.
                            if (m_dsHistory.Tables["Download"].Rows.Count > 0)
                            {
                                    // WriteSchema stores the column types with the data, so
                                    // DateTime and Int32 columns keep their types when
                                    // LoadHistoryFile reads the file again.
                                    m_dsHistory.WriteXml(m_strHistoryFilename, XmlWriteMode.WriteSchema);
                            }
                            else
                            {
                                    // Remove file.
                                    File.Delete(m_strHistoryFilename);
                            }
                    }
                    catch (Exception Exc)
                    {
                            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, Exc.Message));
                    }

                    // End routine
                    m_logClass.LogRoutineOut(strRoutine);
            }
        #endregion
    
        #region "Add records to history database"

            // Add a record to Download table.
            public bool AddDownloadTableRecord(string strId, string strName, string strVersion, string strPurpose, string strCategory, long iSize, string strSupportedLanguages, string strSupportedOS, string strSupportedModels, DateTime dtDateReleased, string strUrl, string strLocation, string strStatus, out int iDownload_Id)
            {
                    // Init routine 
                    string strRoutine = "AddDownloadTableRecord()";
                    // Stays false unless every step below succeeds, so a false return means no row
                    // was added.
                    bool bFlag = false;
                    m_logClass.LogRoutineIn(strRoutine);
                    // The out value must be set on every path; -1 tells the caller that no row was
                    // added.
                    iDownload_Id = -1;
                    
                    try
                    {
                            // The new row is not part of the table until Rows.Add below, so a
                            // failed assignment leaves the table unchanged.
                            DataRow drow = m_dsHistory.Tables["Download"].NewRow();
                            
                            drow["Id"] = strId;
                            drow["Name"] = strName;
                            drow["Version"] = strVersion;
                            drow["Purpose"] = strPurpose;
                            drow["Category"] = strCategory;
                            // The long size is turned into text by the helper because the Size
                            // column is a string column.
                            drow["Size"] = MyStringClass.ConvertIntToDecimalString(iSize);
                            drow["SupportedLanguages"] = strSupportedLanguages;
                            drow["SupportedOS"] = strSupportedOS;
                            drow["SupportedModels"] = strSupportedModels;
                            drow["DateReleased"] = dtDateReleased;
                            drow["Url"] = strUrl;
                            // The download date is always the local time of the call, not a value
                            // from the caller.
                            drow["DateDownloaded"] = DateTime.Now;
                            drow["Location"] = strLocation;
                            drow["Status"] = strStatus;

                            // Add record.
                            m_dsHistory.Tables["Download"].Rows.Add(drow);

                            // Retrieve download_id.
                            iDownload_Id = Convert.ToInt32(drow["Download_Id"]);
                            // Set only after Download_Id has been read back from the added row.
                            bFlag = true;
                    }
                    catch(Exception Exc)
                    {
                            // Any failure is logged and reported to the caller through the false
                            // return and the -1 out value.
                            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, Exc.Message));
                    }

                    // End routine.
                    m_logClass.LogRoutineOut(strRoutine);
                    // True means the row is in memory only; it is written to disk on the next
                    // save.
                    return bFlag;
            }

        #endregion

        #region "Replace records in history database"

            // Replace quaratix status in Downloads table.
            public bool ReplaceStatusInDownloadTableRecord(string strId, string strStatus)
            {
                    // Init routine.
                    string strRoutine = "ReplaceStatusInDownloadTableRecord()";
                    // Remains false when no row has the given Id or when the lookup throws.
                    bool bFlag = false;
                    // Entry is logged outside the try.
                    m_logClass.LogRoutineIn(strRoutine);

                    try
                    {              
                            // Find record in download table.
                            DataView dview = new DataView(m_dsHistory.Tables["Download"], "", "Id", System.Data.DataViewRowState.CurrentRows);
                            // The view has no filter, is sorted by Id and shows current rows, so
                            // Find searches the Id sort key and returns -1 when no row matches. If
                            // several rows share an Id, only one of them is updated.
                            int iIndex = dview.Find(strId);
                            if (iIndex >= 0)
                            {
                                    // Writing through the view changes the underlying table row;
                                    // the change stays in memory until the next save.
                                    dview[iIndex]["Status"] = strStatus;
                                    bFlag = true;
                            }
                    }
                    catch (Exception Exc)
                    {
                            // A missing Download table or Status column ends up here, and the
                            // method returns false.
                            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, Exc.Message));
                    }

                    // End routine.
                    m_logClass.LogRoutineOut(strRoutine);
                    // The result comes from bFlag, which is true only when the status was replaced.
                    return bFlag;
            }
        #endregion
    }
}
