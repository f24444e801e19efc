using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using IXVEVO.Libraries.TextLog;
using System.Data;

namespace SoftwareDownloadManager
{
    public class ServerStatus
    {
        //dataset of ServerStatus
        private DataSet m_dsServerStatus;

        //log class to store log
        private LogClass m_logClass;

        //form from which this class is instantiated
        private Form m_Form;

        // filename to store servers
        private string m_strServersFilename = "";

        // guards writes to the DataSet made from different threads
        private readonly object m_objDataLock = new object();

        //===========================================================================
        /// METHOD: ServerStatus
        ///
        /// <summary>
        /// class constructor
        /// </summary>
        ///
        /// <param name="frm"></param>
        /// <param name="strServersFilename"></param>
        /// <param name="logClass"></param>
        //===========================================================================
        public ServerStatus(Form frm, string strServersFilename, LogClass logClass)
        {
            m_Form = frm;
            m_strServersFilename = strServersFilename;

            m_logClass = logClass;
        }

        //===========================================================================
        /// METHOD: CreateServerStatusDataSet
        ///
        /// <summary>
        /// creates the ServerStatus DataSet containing the two DataTables Servers and
        /// QuaraTixs and the Link DataTable to link Servers rows to QuaraTixs rows
        /// </summary>
        //===========================================================================
        public void CreateServerStatusDataSet()
        {
            string strFunctionName = "CreateServerStatusDataSet()";

            m_logClass.LogRoutineIn(strFunctionName);
            try
            {
                // Only builds the tables once; a second call keeps the existing data. Every other
                // member assumes this has already run.
                if (m_dsServerStatus == null)
                {
                    m_dsServerStatus = new DataSet("ServerStatus");

                    // If one table fails to be created, the exception is logged and the remaining
                    // tables are not added.
                    CreateServerTable();                    
                    CreateQuaraTixsTable();

                    CreateLinkTable();
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strFunctionName, ex.Message));
            }

            m_logClass.LogRoutineOut(strFunctionName);
        }


        //===========================================================================
        /// METHOD: LoadServerStatus
        ///
        /// <summary>
        /// loads the serverstatus data file into the server status DataSet object
        /// </summary>
        //===========================================================================
        public void LoadServerStatus()
        {
            string strFunctionName = "LoadServerStatus()";

            m_logClass.LogRoutineIn(strFunctionName);
            try
            {
                if (System.IO.File.Exists(m_strServersFilename))
                {
                    //create a temp DataSet into which to read the server status from XML
                    DataSet dsServerStatus = new DataSet();
                    // Ids in the file are the ones generated when it was saved. They are only used
                    // to read links from this temporary set and are never copied into
                    // m_dsServerStatus.
                    dsServerStatus.ReadXml(m_strServersFilename);

                    // Older files may lack Disabled, and the Convert.ToBoolean below needs the
                    // column.
                    AddColumnsIfNecessary(dsServerStatus);

                    // loop through all servers in the loaded dataset
                    foreach (DataRow drServersRow in dsServerStatus.Tables["Servers"].Rows)
                    {
                        // Keeps the form responsive during a long load, since this runs on the UI
                        // thread.
                        Application.DoEvents();
                        m_Form.Update();

                        // Read in the server address so the equivalent record can possibly be found in the 
                        // ServerStatus DataSet
                        string strServerAddress = drServersRow["Address"].ToString();
                        // Rows read from a file that had no Disabled column hold DBNull, and
                        // Convert.ToBoolean turns that into false.
                        bool bDisabled = System.Convert.ToBoolean(drServersRow["Disabled"]);

                        // Read in the Id field from the database so the link entries can be found
                        int iOldServers_Id = System.Convert.ToInt32(drServersRow["Id"]);

                        // get the Id of the DataSet's server to generate the link entries for it
                        int iNewServers_Id = -1;
                        if (GetServers_Id(strServerAddress, out iNewServers_Id))
                        {
                            // GetServers_Id reports -1 when the address is not found, and
                            // generated Ids start at 1.
                            if (iNewServers_Id < 1)
                            {
                                // server record not in the target DataSet so add it
                                if (InsertServersRecord(strServerAddress, bDisabled))
                                {
                                    // now get the auto-generated Id
                                    if (!GetServers_Id(strServerAddress, out iNewServers_Id))
                                    {
                                        m_logClass.LogError("GetServers_Id()");
                                    }
                                }
                                else
                                {
                                    m_logClass.LogError("InsertServersRecord()");
                                }
                            }

                            // found the server Id in the target DataSet
                            if (iNewServers_Id > 0)
                            {
                                // loop through all QuaraTix items in the dataset
                                foreach (DataRow drQuaraTixsRow in dsServerStatus.Tables["QuaraTixs"].Rows)
                                {
                                    Application.DoEvents();
                                    m_Form.Update();

                                    // read in the QuaraTixNumberField
                                    string strQuaraTixNumber = drQuaraTixsRow["QuaraTixNumber"].ToString();

                                    // Read in the Id field from the database so the link entries can be found
                                    int iOldQuaraTixs_Id = System.Convert.ToInt32(drQuaraTixsRow["Id"]);

                                    // The target QuaraTixs table is not filled from the file;
                                    // QuaraTixs missing from it are skipped silently, so
                                    // InitializeQuaraTixsTable must run first to keep their status.
                                    int iNewQuaraTixs_Id = -1;
                                    if (GetQuaraTixs_Id(strQuaraTixNumber, out iNewQuaraTixs_Id))
                                    {
                                        // found the QuaraTix Id in the target DataSet
                                        if (iNewQuaraTixs_Id > 0)
                                        {
                                            // Get the QuaraTix Status based on the "Old" Ids coming from the input 
                                            // Dataset
                                            int iLinkStatus = -1;
                                            // The link is looked up with the file's Ids and then
                                            // written with this DataSet's Ids, so status carries
                                            // over even when the Ids differ.
                                            if (GetLinkStatus(dsServerStatus.Tables["Link"],
                                                iOldServers_Id, iOldQuaraTixs_Id, out iLinkStatus))
                                            {
                                                // create a link entry using the "New" Ids generated by the target DataSet
                                                 // and the "Old" Link Status from the input DataSet
                                                 if (iLinkStatus >= 1 &&
                                                    !InsertLinkRecord(iNewServers_Id, iNewQuaraTixs_Id, iLinkStatus))
                                                {
                                                    m_logClass.LogError("InsertLinkRecord()");
                                                }
                                            }
                                            else
                                            {
                                                m_logClass.LogError("GetLinkStatus()");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        m_logClass.LogError("GetQuaraTixs_Id()");
                                    }
                                }   // end loop through all QuaraTix items in the dataset
                            }
                            else
                            {
                                m_logClass.LogError("Invalid Server ID from loading database");
                            }
                        }
                        else
                        {
                            m_logClass.LogError("GetServers_Id()");
                        }
                    }
                }
                else
                {
                    m_logClass.LogWarning(String.Format("Server status file [{0:s}] does not exist",
                        m_strServersFilename));
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strFunctionName, ex.Message));
            }
            
            m_logClass.LogRoutineOut(strFunctionName);
        }
        
        //===========================================================================
        /// METHOD: SaveServerStatus
        ///
        /// <summary>
        /// saves the server status file with the contents of the servers status DataSet
        /// </summary>
        //===========================================================================
        public void SaveServerStatus()
        {
            string strFunctionName = "SaveServerStatus()";

            m_logClass.LogRoutineIn(strFunctionName);
            try
            {
                // Writing the schema keeps the column types when the file is read back in
                // LoadServerStatus.
                m_dsServerStatus.WriteXml(m_strServersFilename, XmlWriteMode.WriteSchema);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strFunctionName, ex.Message));
            }
            
            m_logClass.LogRoutineOut(strFunctionName);
        }

        //===========================================================================
        /// METHOD: SaveServerStatusCopy
        ///
        /// <summary>
        /// copies the server status file to a file using the given base name plus
        /// current date/time.
        /// </summary>
        /// <param name="strDirectoryName">
        /// name of directory into which to save the file
        /// </param>
        //===========================================================================
        public void SaveServerStatusCopy(string strDirectoryName)
        {
            string strFunctionName = "SaveServerStatusCopy()";

            m_logClass.LogRoutineIn(strFunctionName);
            try
            {
                // Lowercase hh gives a 12-hour clock, so 09:00 and 21:00 produce the same name,
                // and File.Copy then fails because it does not overwrite.
                DateTime dtNow = DateTime.Now;
                
                String strExt = Path.GetExtension(m_strServersFilename);
                // For example, 2:05:09 PM on 3 Jan 2021 with ".xml" gives
                // "QuaraTixStatus_2021-01-03-02-05-09.xml".
                string strFilename = String.Format("QuaraTixStatus_{0:s}{1:s}",
                    dtNow.ToString("yyyy-MM-dd-hh-mm-ss"), strExt);

                string strFullPathName = Path.Combine(strDirectoryName, strFilename);

                File.Copy(m_strServersFilename, strFullPathName);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strFunctionName, ex.Message));
            }
            
            m_logClass.LogRoutineOut(strFunctionName);
        }

        //===========================================================================
        /// METHOD: EscapeFilterValue
        ///
        /// <summary>
        /// escapes a value for use inside a quoted DataTable filter expression
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        //===========================================================================
        private static string EscapeFilterValue(string strValue)
        {
            // A doubled quote is how a quote is written inside a quoted literal in a DataTable
            // expression; for example, O'Neil becomes O''Neil. A null value becomes an empty
            // string.
            return (strValue ?? "").Replace("'", "''");
        }

        #region === SERVERS DATATABLE ===

        //===========================================================================
        /// METHOD: CreateServerTable
        ///
        /// <summary>
        /// creates the Servers DataTable
        /// </summary>
        //===========================================================================
        private void CreateServerTable()
        {
            string strFunctionName = "CreateServerTable()";

            m_logClass.LogRoutineIn(strFunctionName);
            try
            {
                DataTable dtServers = new DataTable("Servers");

                //Server Address
                DataColumn dc = new DataColumn("Address", Type.GetType("System.String"));
                // must be unique
                dc.Unique = true;
                dtServers.Columns.Add(dc);

                // disabled flag
                dc = new DataColumn("Disabled", Type.GetType("System.Boolean"));
                // A row added without a Disabled value is taken as enabled.
                dc.DefaultValue = false;
                dtServers.Columns.Add(dc);

                //Id to identify unique rows
                dc = new DataColumn("Id", Type.GetType("System.Int32"));
                // Ids begin at 1, so callers use values below 1 to mean not found.
                dc.AutoIncrement = true;
                dc.AutoIncrementSeed = 1;
                dc.AutoIncrementStep = 1;
                //to prevent any accidental modification
                dc.ReadOnly = true;
                // must be unique
                dc.Unique = true;
                dtServers.Columns.Add(dc);

                // Add the Servers DataTable to the DataSet
                m_dsServerStatus.Tables.Add(dtServers);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strFunctionName, ex.Message));
            }
            
            m_logClass.LogRoutineOut(strFunctionName);
        }

        //===========================================================================
        /// METHOD: AddColumnsIfNecessary
        ///
        /// <summary>
        /// adds the Disabled field if necessary
        /// </summary>
        /// <param name="ds">
        /// Target DataSet     
        /// </param>
        //===========================================================================
        private void AddColumnsIfNecessary(DataSet ds)
        {
            try
            {
                // add Disabled column if necessary
                // disabled flag
                if (!ds.Tables["Servers"].Columns.Contains("Disabled"))
                {
                    DataColumn dc = new DataColumn("Disabled", Type.GetType("System.Boolean"));
                    dc.DefaultValue = false;
                    ds.Tables["Servers"].Columns.Add(dc);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns true and an Id of -1 when the address is not present; returns false only when
        /// the lookup throws.
        /// </summary>
        public bool GetServers_Id(string strAddress, out int iServers_Id)
        {
            string strFunctionName = "GetServers_Id()";
            
            iServers_Id = -1;

            bool bResult = false;
            try
            {
                // The unique constraint on Address means at most one row can match.
                DataRow[] drs = m_dsServerStatus.Tables["Servers"].Select(
                    String.Format("Address = '{0:s}'", EscapeFilterValue(strAddress)), "Address ASC");
                if (drs.Length != 0)
                {
                    iServers_Id = System.Convert.ToInt32(drs[0]["Id"]);
                }

                bResult = true;
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
                    strFunctionName, ex.Message));
            }
            return bResult;
        }

        public bool GetServerAddress(int iServers_Id, out string strAddress)
        {
            string strFunctionName = "GetServerAddress()";

            strAddress = "";

            bool bResult = false;
            try
            {
                DataRow[] drs = m_dsServerStatus.Tables["Servers"].Select(
                    String.Format("Id = '{0:d}'", iServers_Id));
                // A missing Id still returns true, with an empty address.
                if (drs.Length == 1)
                {
                    strAddress = drs[0]["Address"].ToString();
                }

                bResult = true;
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
                    strFunctionName, ex.Message));
            }
            return bResult;
        }

        public bool GetServers_Disabled(int iServers_Id, out bool bDisabled)
        {
            string strFunctionName = "GetServers_Disabled()";

            bDisabled = false;

            bool bResult = false;
            try
            {
                DataRow[] drs = m_dsServerStatus.Tables["Servers"].Select(
                    String.Format("Id = '{0:d}'", iServers_Id));
                // A missing Id returns true with bDisabled false, so a caller cannot tell it apart
                // from an enabled server.
                if (drs.Length == 1)
                {
                    bDisabled = System.Convert.ToBoolean(drs[0]["Disabled"]);
                }

                bResult = true;
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
                    strFunctionName, ex.Message));
            }
            return bResult;
        }

        /// <summary>
        /// Returns false, and logs the error, when the address already exists.
        /// </summary>
        public bool InsertServersRecord(string strAddress, bool bDisabled)
        {
            string strFunctionName = "InsertServersRecord()";

            bool bResult = false;
            try
            {
                DataRow dr = m_dsServerStatus.Tables["Servers"].NewRow();

                dr["Address"] = strAddress;
                dr["Disabled"] = bDisabled;

                m_dsServerStatus.Tables["Servers"].Rows.Add(dr);

                bResult = true;
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
                    strFunctionName, ex.Message));
            }
            return bResult;
        }

        /// <summary>
        /// Returns false when no row has this address; the flag is changed only on an exact match.
        /// </summary>
        public bool UpdateServersRecord(string strAddress, bool bDisabled)
        {
            string strFunctionName = "UpdateServersRecord()";

            bool bResult = false;
            try
            {
                DataRow[] drs = m_dsServerStatus.Tables["Servers"].Select(
                    String.Format("Address = '{0:s}'", EscapeFilterValue(strAddress)));
                if (drs.Length == 1)
                {
                    drs[0]["Disabled"] = bDisabled;

                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
                    strFunctionName, ex.Message));
            }
            return bResult;
        }

        public bool DeleteServersRecord(string strAddress)
        {
            string strFunctionName = "DeleteServersRecord()";

            bool bResult = false;
            try
            {
                DataRow[] drs = m_dsServerStatus.Tables["Servers"].Select(
                    String.Format("Address = '{0:s}'", EscapeFilterValue(strAddress)), "Address ASC");
                // Deletes only the server row. Link rows for its Id stay in place unless
                // DeleteLinkRecord is called separately.
                foreach (DataRow dr in drs)
                {
                    dr.Delete();
                }

                bResult = true;
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
                    strFunctionName, ex.Message));
            }
            return bResult;
        }

        /// <summary>
        /// Clears every server row, Link rows included only if they are cleared too.
        /// </summary>
        private bool DeleteServersRecord()
        {
            string strFunctionName = "DeleteServersRecord()";

            bool bResult = false;
            try
            {
                m_dsServerStatus.Tables["Servers"].Rows.Clear();

                bResult = true;
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
                    strFunctionName, ex.Message));
            }

            return bResult;
        }

        public DataRow[] GetServers()
        {
            // An empty filter selects every current row, sorted by address.
            return m_dsServerStatus.Tables["Servers"].Select("", "Address ASC");
        }

        public int GetServersCount()
        {
            DataRow[] drs = m_dsServerStatus.Tables["Servers"].Select("", "Address ASC");

            return drs.Length;
        }
        #endregion  // ==================== end Servers table

        #region === QUARATIXS TABLE ===
        //===========================================================================
        /// METHOD: CreateQuaraTixsTable
        ///
        /// <summary>
        /// creates the QuaraTixs table
        /// </summary>
        //===========================================================================
        private void CreateQuaraTixsTable()
        {
            string strFunctionName = "CreateQuaraTixsTable()";

            m_logClass.LogRoutineIn(strFunctionName);
            try
            {
                DataTable dtQuaraTixs = new DataTable("QuaraTixs");

                //QuaraTix number
                DataColumn dc = new DataColumn("QuaraTixNumber", Type.GetType("System.String"));
                // must be unique
                dc.Unique = true;
                dtQuaraTixs.Columns.Add(dc);

                //Id to identify unique rows
                dc = new DataColumn("Id", Type.GetType("System.Int32"));
                dc.AutoIncrement = true;
                dc.AutoIncrementSeed = 1;
                dc.AutoIncrementStep = 1;
                //to prevent any accidental modification
                dc.ReadOnly = true;
                // must be unique
                dc.Unique = true;
                dtQuaraTixs.Columns.Add(dc);

                // Add the QuaraTixs DataTable to the DataSet
                m_dsServerStatus.Tables.Add(dtQuaraTixs);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strFunctionName, ex.Message));
            }
            
            m_logClass.LogRoutineOut(strFunctionName);
        }

        //===========================================================================
        /// METHOD: InitializeQuaraTixsTable
        ///
        /// <summary>
        /// populates the QuaraTixs table with the QuaraTix numbers of the given list
        /// </summary>
        /// <param name="strQuaraTixNumbers"></param>
        //===========================================================================
        public void InitializeQuaraTixsTable(string[] strQuaraTixNumbers)
        {
            string strFunctionName = "InitializeQuaraTixsTable()";

            m_logClass.LogRoutineIn(strFunctionName);
            try
            {
                // loop through each QuaraTix number in the list
                foreach(string strQuaraTixNumber in strQuaraTixNumbers)
                {
                    Application.DoEvents();
                    m_Form.Update();

                    int iQuaraTixs_Id = -1;
                    // A lookup failure leaves the Id at -1, so that number is skipped with nothing
                    // logged.
                    if (GetQuaraTixs_Id(strQuaraTixNumber, out iQuaraTixs_Id))
                    {
                        // QuaraTix row doesn't exist yet so insert a row for it in the QuaraTixs DataTable
                        if (iQuaraTixs_Id < 1)
                        {
                            // add a QuaraTix row to the QuaraTixs DataTable
                            if (InsertQuaraTixsRecord(strQuaraTixNumber))
                            {
                                // get the newly generated QuaraTix Id
                                if (!GetQuaraTixs_Id(strQuaraTixNumber, out iQuaraTixs_Id))
                                {
                                    m_logClass.LogError("GetQuaraTixs_Id()");
                                }
                            }
                            else
                            {
                                m_logClass.LogError("InsertQuaraTixsRecord()");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strFunctionName, ex.Message));
            }
            
            m_logClass.LogRoutineOut(strFunctionName);
        }

        //===========================================================================
        /// METHOD: GetQuaraTixs_Id
        ///
        /// <summary>
        /// gets the Id corresponding to the QuaraTix number
        /// </summary>
        /// <param name="strQuaraTixNumber">to search for in the QuaraTixs table</param>
        /// <param name="iQuaraTixs_Id">to receive the useful Id if it's found</param>
        /// <returns></returns>
        //===========================================================================
        public bool GetQuaraTixs_Id(string strQuaraTixNumber, out int iQuaraTixs_Id)
        {
            string strFunctionName = "GetQuaraTixs_Id()";
            
            iQuaraTixs_Id = -1;

            bool bResult = false;
            try
            {
                DataRow[] drs = m_dsServerStatus.Tables["QuaraTixs"].Select(
                    String.Format("QuaraTixNumber = '{0:s}'", EscapeFilterValue(strQuaraTixNumber)), "QuaraTixNumber ASC");

                if(drs.Length == 1)
                {
                    iQuaraTixs_Id = System.Convert.ToInt32(drs[0]["Id"]);
                }

                bResult = true;
            }
            catch(Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strFunctionName, ex.Message));
            }

            return bResult;
        }

        //===========================================================================
        /// METHOD: GetQuaraTixNumber
        ///
        /// <summary>
        /// gets the QuaraTix number corresponding to the Id
        /// </summary>
        /// <param name="iQuaraTixs_Id">to search for in the QuaraTixs table</param>
        /// <param name="strQuaraTixNumber">to receive the QuaraTix number if it's found</param>
        /// <returns></returns>
        //===========================================================================
        private bool GetQuaraTixNumber(int iQuaraTixs_Id, out string strQuaraTixNumber)
        {
            string strFunctionName = "GetQuaraTixNumber()";
            
            strQuaraTixNumber = "";

            bool bResult = false;
            try
            {
                DataRow[] drs = m_dsServerStatus.Tables["QuaraTixs"].Select(
                    String.Format("Id = '{0:d}'", iQuaraTixs_Id), "Id ASC");

                if(drs.Length == 1)
                {
                    strQuaraTixNumber = drs[0]["QuaraTixNumber"].ToString();
                }

                bResult = true;
            }
            catch(Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", 
                    strFunctionName, ex.Message));
            }

            return bResult;
        }

        //===========================================================================
        /// METHOD: InsertQuaraTixsRecord
        ///
        /// <summary>
        /// inserts a row into the QuaraTixs table
        /// </summary>
        /// <param name="strQuaraTixNumber"></param>
        /// <returns></returns>
        //===========================================================================
        public bool InsertQuaraTixsRecord(string strQuaraTixNumber)
        {
            // Background workers call this from their own threads while the UI thread writes the
            // Link table of the same DataSet.
            string strFunctionName = "InsertQuaraTixsRecord()";

            bool bResult = false;
            try
            {
                lock (m_objDataLock)
                {
                    // create a new QuaraTixs DataTable row
                    DataRow dr = m_dsServerStatus.Tables["QuaraTixs"].NewRow();
                    dr["QuaraTixNumber"] = strQuaraTixNumber;

                    // add the new row to the QuaraTixs DataTable
                    m_dsServerStatus.Tables["QuaraTixs"].Rows.Add(dr);
                }

                bResult = true;
            }
            catch(Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", 
                    strFunctionName, ex.Message));
            }

            return bResult;
        }

        //===========================================================================
        /// METHOD: DeleteQuaraTixsRecord
        ///
        /// <summary>
        /// deletes all rows from the QuaraTixs table
        /// </summary>
        /// <returns></returns>
        //===========================================================================
        private bool DeleteQuaraTixsRecord()
        {
            string strFunctionName = "DeleteQuaraTixsRecord()";

            bool bResult = false;
            try
            {
                // Returns false even on success, because bResult is never set.
                m_dsServerStatus.Tables["QuaraTixs"].Rows.Clear();
            }
            catch(Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
                    strFunctionName, ex.Message));
            }

            return bResult;
        }

        //===========================================================================
        /// METHOD: GetQuaraTixs
        ///
        /// <summary>
        /// gets all of the rows in the QuaraTixs table
        /// </summary>
        /// <returns></returns>
        //===========================================================================
        public DataRow[] GetQuaraTixs()
        {
            return m_dsServerStatus.Tables["QuaraTixs"].Select("", "QuaraTixNumber ASC");
        }
        #endregion  // ==================== end QuaraTixs table

        #region === LINK TABLE ===
        //===========================================================================
        /// METHOD: CreateLinkTable
        ///
        /// <summary>
        /// Creates the Link table
        /// </summary>
        //===========================================================================
        private void CreateLinkTable()
        {
            string strFunctionName = "CreateLinkTable()";

            m_logClass.LogRoutineIn(strFunctionName);
            try
            {
                DataTable dtLink = new DataTable("Link");

                // Servers Id
                DataColumn dcServers_Id = new DataColumn("Servers_Id", Type.GetType("System.Int32"));
                dtLink.Columns.Add(dcServers_Id);

                // QuaraTixs Id
                DataColumn dcQuaraTixs_Id = new DataColumn("QuaraTixs_Id", Type.GetType("System.Int32"));
                dtLink.Columns.Add(dcQuaraTixs_Id);

                // QuaraTix status
                DataColumn dcStatus = new DataColumn("Status", Type.GetType("System.Int32"));
                // No constraint limits the range of Status; any integer is stored as given.
                dtLink.Columns.Add(dcStatus);

                // add unique constraint of 2 columns (Servers_id, QuaraTixs_Id) to provide the composite key
                // so if attempt is made to enter Server-QuaraTix link records with duplicate Servers_id and
                // QuaraTixs_Id, the second attempt fails
                UniqueConstraint c =
                    new UniqueConstraint(new DataColumn[] { dtLink.Columns["Servers_Id"], dtLink.Columns["QuaraTixs_Id"] });
                dtLink.Constraints.Add(c);

                // Finally add the Link table to the DataSet
                m_dsServerStatus.Tables.Add(dtLink);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strFunctionName, ex.Message));
            }
            
            m_logClass.LogRoutineOut(strFunctionName);
        }

        //===========================================================================
        /// METHOD: ExistsLinkRecord
        ///
        /// <summary>
        /// checks for the existence of a link between the Server and QuaraTix using
        /// the given Ids
        /// </summary>
        /// <param name="iServers_Id"></param>
        /// <param name="iQuaraTixs_Id"></param>
        /// <param name="bExists"></param>
        /// <returns></returns>
        //===========================================================================
        public bool ExistsLinkRecord(int iServers_Id, int iQuaraTixs_Id, out bool bExists)
        {
            string strFunctionName = "ExistsLinkRecord()";

            bExists = false;

            bool bResult = false;
            try
            {

                // The Ids are integers, so they are formatted straight into the filter without
                // escaping.
                DataRow[] drs = m_dsServerStatus.Tables["Link"].Select(
                    String.Format("Servers_Id = {0:d} And QuaraTixs_Id = {1:d}",
                    iServers_Id, iQuaraTixs_Id));
                if (drs.Length != 0)
                {
                    bExists = true;
                }

                bResult = true;
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", 
                    strFunctionName, ex.Message));
            }
            return bResult;
        }

        //===========================================================================
        /// METHOD: InsertLinkRecord
        ///
        /// <summary>
        /// adds a link between a Server DataRow and the QuaraTix DataRow corresponding
        /// to the given Server Id and QuaraTix Id
        /// </summary>
        /// <param name="iServers_Id"></param>
        /// <param name="iQuaraTixs_Id"></param>
        /// <param name="iStatus"></param>
        /// <returns></returns>
        //===========================================================================
        public bool InsertLinkRecord(int iServers_Id, int iQuaraTixs_Id, int iStatus)
        {
            string strFunctionName = "InsertLinkRecord()";

            bool bResult = false;

            try
            {
                lock (m_objDataLock)
                {
                    // add a link between the Server and QuaraTix
                    DataRow drLink = m_dsServerStatus.Tables["Link"].NewRow();
                    drLink["Servers_Id"] = iServers_Id;
                    drLink["QuaraTixs_Id"] = iQuaraTixs_Id;
                    drLink["Status"] = iStatus;

                    m_dsServerStatus.Tables["Link"].Rows.Add(drLink);
                }

                bResult = true;
            }
            catch(Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", 
                    strFunctionName, ex.Message));
            }

            return bResult;
        }

        //===========================================================================
        /// METHOD: UpdateLinkRecord
        ///
        /// <summary>
        /// updates the link between a Server DataRow and the QuaraTix DataRow corresponding
        /// to the given Server Id and QuaraTix Id
        /// </summary>
        /// <param name="iServers_Id"></param>
        /// <param name="iQuaraTixs_Id"></param>
        /// <param name="iStatus"></param>
        /// <returns></returns>
        //===========================================================================
        public bool UpdateLinkRecord(int iServers_Id, int iQuaraTixs_Id, int iStatus)
        {
            string strFunctionName = "UpdateLinkRecord()";

            bool bResult = false;

            try
            {
                lock (m_objDataLock)
                {
                    // update the link between the Server and QuaraTix
                    DataRow[] drs = m_dsServerStatus.Tables["Link"].Select(
                        String.Format("Servers_Id = {0:d} And QuaraTixs_Id = {1:d}",
                        iServers_Id, iQuaraTixs_Id));

                    // Thanks to the composite constraint there is at most one match; none means false.
                    if (drs.Length == 1)
                    {
                        drs[0]["Status"] = iStatus;

                        bResult = true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", 
                    strFunctionName, ex.Message));
            }

            return bResult;
        }

        //===========================================================================
        /// METHOD: GetLinkStatus
        ///
        /// <summary>
        /// gets the status of the QuaraTix corresponding to the Server and QuaraTix Ids
        /// given.
        /// </summary>
        /// <param name="iServers_Id">containing Id of row in Servers DataTable</param>
        /// <param name="iQuaraTixs_Id">containing Id of row in the QuaraTixs DataTable</param>
        /// <param name="iStatus">to receive the Status value</param>
        /// <returns></returns>
        //===========================================================================
        public bool GetLinkStatus(int iServers_Id, int iQuaraTixs_Id, out int iStatus)
        {
            // Returns true with status -1 when no link exists; status -1 is also the Error value,
            // so the two cases cannot be told apart.
            string strFunctionName = "ExistsLinkRecord()";

            bool bResult = false;

            iStatus = -1;

            try
            {
                // get the link between the Server and QuaraTix
                DataRow[] drs = m_dsServerStatus.Tables["Link"].Select(
                    String.Format("Servers_Id = {0:d} And QuaraTixs_Id = {1:d}",
                    iServers_Id, iQuaraTixs_Id));

                if (drs.Length == 1)
                {
                    iStatus = System.Convert.ToInt32(drs[0]["Status"]);
                }

                bResult = true;
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", 
                    strFunctionName, ex.Message));
            }

            return bResult;
        }
        
        //===========================================================================
        /// METHOD: GetLinkStatus
        ///
        /// <summary>
        /// gets the status of the QuaraTix corresponding to the Server and QuaraTix Ids
        /// given.
        /// </summary>
        /// <param name="dtLink">DataTable containing Server & QuaraTix link records</param>
        /// <param name="iServers_Id">containing Ids of row in Servers DataTable</param>
        /// <param name="iQuaraTixs_Id">containing Ids of row in the QuaraTixs DataTable</param>
        /// <param name="iStatus">to receive the Status value</param>
        /// <returns></returns>
        //===========================================================================
        private bool GetLinkStatus(DataTable dtLink, 
            int iServers_Id, int iQuaraTixs_Id, out int iStatus)
        {
            string strFunctionName = "ExistsLinkRecord()";

            bool bResult = false;

            iStatus = -1;

            try
            {
                // get the link between the Server and QuaraTix
                DataRow[] drs = dtLink.Select(
                    String.Format("Servers_Id = {0:d} And QuaraTixs_Id = {1:d}",
                    iServers_Id, iQuaraTixs_Id));

                if (drs.Length == 1)
                {
                    iStatus = System.Convert.ToInt32(drs[0]["Status"]);
                }

                bResult = true;
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", 
                    strFunctionName, ex.Message));
            }

            return bResult;
        }

        //===========================================================================
        /// METHOD: DeleteLinkRecord
        ///
        /// <summary>
        /// Deletes the rows corresponding to the Server address from the Link table
        /// </summary>
        /// <param name="strAddress">Server address to search for</param>
        /// <returns></returns>
        //===========================================================================
        private bool DeleteLinkRecord(string strAddress)
        {
            string strFunctionName = "DeleteLinkRecord()";

            bool bResult = false;
            try
            {
                // Remove link to the QuaraTixs
                int iServers_Id;
                if (GetServers_Id(strAddress, out iServers_Id))
                {
                    // An unknown address resolves to -1, and the method returns false without
                    // deleting anything.
                    if (iServers_Id > 0)
                    {
                        if (DeleteLinkRecord(iServers_Id))
                        {
                            bResult = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", 
                    strFunctionName, ex.Message));
            }
            return bResult;
        }

        //===========================================================================
        /// METHOD: DeleteLinkRecord
        ///
        /// <summary>
        /// Deletes all link table rows for the given Server Id
        /// </summary>
        /// <param name="iServers_Id">Server Id to search for</param>
        /// <returns></returns>
        //===========================================================================
        public bool DeleteLinkRecord(int iServers_Id)
        {
            string strFunctionName = "DeleteLinkRecord()";

            bool bResult = false;
            try
            {
                lock (m_objDataLock)
                {
                    DataRow[] drs = m_dsServerStatus.Tables["Link"].Select(
                        String.Format("Servers_Id = {0:d}", iServers_Id), "Servers_Id ASC");
                    foreach (DataRow dr in drs)
                    {
                        // Delete only marks an added row as removed, while an unchanged row stays in
                        // the table as Deleted until AcceptChanges runs.
                        dr.Delete();
                    }
                }

                bResult = true;
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", 
                    strFunctionName, ex.Message));
            }
            return bResult;
        }

        //===========================================================================
        /// METHOD: DeleteLinkRecord
        ///
        /// <summary>
        /// Deletes all link table rows 
        /// </summary>
        /// <returns></returns>
        //===========================================================================
        public bool DeleteLinkRecord()
        {
            string strFunctionName = "DeleteLinkRecord()";

            bool bResult = false;
            try
            {
                // Returns false even on success, because bResult is never set.
                lock (m_objDataLock)
                {
                    m_dsServerStatus.Tables["Link"].Rows.Clear();
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
                    strFunctionName, ex.Message));
            }
            return bResult;
        }
        #endregion  // ============================ end Link table
    }
}
