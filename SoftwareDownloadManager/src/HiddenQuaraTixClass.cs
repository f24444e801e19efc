/*
 * Keeps a saved set of hidden QuaraTix ids in a one-column DataSet table and mirrors it to an XML
 * file. The constructor builds the keyed table first and then loads the saved file into it. Add
 * and remove change the table and rewrite the whole file at once through SaveHiddenQuaraTixFile,
 * while IsHiddenQuaraTix only reads memory. Errors from loading, adding and removing are logged
 * and not rethrown.
 */
using System;
using System.Data;
using System.IO;

namespace SoftwareDownloadManager
{
    /// <summary>
    /// The QuaraTixs the user has hidden from the lists, kept in HiddenQuaraTixs.xml in the
    /// application data directory (beside the history file). Every change is saved at once.
    /// </summary>
    public class HiddenQuaraTixClass
    {
        #region CONSTANTS
            private const string constHiddenQuaraTixFilename    = "HiddenQuaraTixs.xml";
            private const string constHiddenQuaraTixTable       = "HiddenQuaraTix";
            private const string constId                        = "Id";
        #endregion

        #region "CLASS VARIABLES"
            private DataSet m_dsHiddenQuaraTix = new DataSet();
            private IXVEVO.Libraries.TextLog.LogClass m_logClass;
            private string m_strHiddenQuaraTixFilename = "";
        #endregion

        #region CONSTRUCTOR
            /// <summary>Class constructor: reads the hidden QuaraTixs saved before, if any.</summary>
            /// <param name="strAppDataDirectory">App data directory.</param>
            /// <param name="logClass">Log class object.</param>
            public HiddenQuaraTixClass(string strAppDataDirectory, IXVEVO.Libraries.TextLog.LogClass logClass)
            {
                    string strRoutine = "HiddenQuaraTixClass()";
                    m_logClass = logClass;
                    m_strHiddenQuaraTixFilename = Path.Combine(strAppDataDirectory, constHiddenQuaraTixFilename);

                    DataTable dtHidden = new DataTable(constHiddenQuaraTixTable);
                    dtHidden.Columns.Add(new DataColumn(constId, System.Type.GetType("System.String")));
                    // The primary key lets Rows.Find and Rows.Contains look ids up directly, and
                    // it rejects a second row with the same id.
                    dtHidden.PrimaryKey = new DataColumn[] { dtHidden.Columns[constId] };
                    m_dsHiddenQuaraTix.Tables.Add(dtHidden);

                    try
                    {
                            // A missing file leaves the table empty. The table is added before the
                            // read, so saved rows load into the keyed table.
                            if (File.Exists(m_strHiddenQuaraTixFilename))
                            {
                                    m_dsHiddenQuaraTix.ReadXml(m_strHiddenQuaraTixFilename);
                            }
                    }
                    catch (Exception Exc)
                    {
                            // After a failed read the object is still built and usable, with
                            // whatever rows had been read.
                            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, Exc.Message));
                    }
            }
        #endregion

        #region "Hidden QuaraTix table"
            public void AddQuaraTixToHiddenQuaraTixTable(string strQuaraTixId)
            {
                    string strRoutine = "AddQuaraTixToHiddenQuaraTixTable()";
                    m_logClass.LogRoutineIn(strRoutine);
                    try
                    {
                            // Checking first makes adding an id that is already hidden a no-op
                            // rather than a key violation, and skips the file rewrite.
                            if (!IsHiddenQuaraTix(strQuaraTixId))
                            {
                                    DataRow drow = m_dsHiddenQuaraTix.Tables[constHiddenQuaraTixTable].NewRow();
                                    drow[constId] = strQuaraTixId;
                                    m_dsHiddenQuaraTix.Tables[constHiddenQuaraTixTable].Rows.Add(drow);
                                    // If the write fails, the new row stays in memory and the
                                    // error is logged below.
                                    SaveHiddenQuaraTixFile();
                            }
                    }
                    catch (Exception Exc)
                    {
                            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, Exc.Message));
                    }
                    m_logClass.LogRoutineOut(strRoutine);
            }

            public void RemoveQuaraTixToHiddenQuaraTixTable(string strQuaraTixId)
            {
                    string strRoutine = "RemoveQuaraTixToHiddenQuaraTixTable()";
                    m_logClass.LogRoutineIn(strRoutine);
                    try
                    {
                            // Find searches by the primary key and returns null for an unknown id,
                            // so removing an id that is not hidden does nothing.
                            DataRow drow = m_dsHiddenQuaraTix.Tables[constHiddenQuaraTixTable].Rows.Find(strQuaraTixId);
                            if (drow != null)
                            {
                                    // Delete only marks the row; the AcceptChanges call in
                                    // SaveHiddenQuaraTixFile takes it out of the table.
                                    drow.Delete();
                                    SaveHiddenQuaraTixFile();
                            }
                    }
                    catch (Exception Exc)
                    {
                            m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, Exc.Message));
                    }
                    m_logClass.LogRoutineOut(strRoutine);
            }

            public bool IsHiddenQuaraTix(string strQuaraTixId)
            {
                    // By the DataTable default, key comparison ignores letter case, so "ABC"
                    // matches a stored "abc".
                    return m_dsHiddenQuaraTix.Tables[constHiddenQuaraTixTable].Rows.Contains(strQuaraTixId);
            }

            private void SaveHiddenQuaraTixFile()
            {
                    // Committing first keeps added rows and drops deleted ones, so the table and
                    // the file hold the same rows.
                    m_dsHiddenQuaraTix.AcceptChanges();
                    // The schema is written with the data, so the file describes its Id column
                    // when read back.
                    m_dsHiddenQuaraTix.WriteXml(m_strHiddenQuaraTixFilename, XmlWriteMode.WriteSchema);
            }
        #endregion
    }
}
