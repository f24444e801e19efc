/*
 * Keeps a color scheme for Windows Forms controls in a one-table DataSet and moves it between live
 * controls and an XML file. Each row is keyed by a control's full type name plus its Tag text. It
 * carries back and fore colors as ARGB integers, a ToolStrip render mode and a SplitContainer
 * splitter width, with -1 meaning not set. Every constructor builds the empty table first, then
 * fills it from built-in defaults, from a form's controls or from a file. ApplySchemeToControl
 * later walks a control tree and copies matching rows onto it. Methods log entry and exit and log
 * exceptions instead of throwing them.
 */
using System;
using System.IO;
using System.Windows.Forms;

using System.Data;
using System.Drawing;

using IXVEVO.Libraries.TextLog;


namespace SoftwareDownloadManager
{
    public class SchemeClass
    {
        #region Constants
        /// <summary>
        /// These are compared with control.GetType().ToString(), which gives the exact full type
        /// name. A subclass of ToolStrip other than MenuStrip therefore gets neither the ToolStrip
        /// nor the MenuStrip handling.
        /// </summary>
        const string constToolStrip = "System.Windows.Forms.ToolStrip";
        const string constMenuStrip = "System.Windows.Forms.MenuStrip";
        const string constSplitContainer = "System.Windows.Forms.SplitContainer";
        #endregion

        #region Data
        private string m_strSchemeFilename = "";
        /// <summary>
        /// Holds the single control table built by CreateSchemeDatabase; LoadSchemeFromFile
        /// replaces its schema and rows with the file's.
        /// </summary>
        private DataSet m_dsSchemeDataSet;
        private LogClass m_logClass;
        #endregion

        #region Constructors
        /// <summary>
        /// Builds the table and seeds it with the two default ToolStrip rows.
        /// </summary>
        public SchemeClass(LogClass logClass)
        {
            if(logClass != null)
            {
                m_logClass = logClass;
            }
            CreateSchemeDatabase();
            InitializeSchemeDatabase();
        }

        /// <summary>
        /// Builds the table and records the current colors of every control under form; no default
        /// rows are added.
        /// </summary>
        public SchemeClass(LogClass logClass, Form form)
        {
            if(logClass != null)
            {
                m_logClass = logClass;
            }
            CreateSchemeDatabase();
            GetSchemeFromControl(form);
        }

        /// <summary>
        /// Builds the table, then replaces it with the file's contents; if the name is empty or the
        /// file is missing, the table stays empty.
        /// </summary>
        public SchemeClass(LogClass logClass, string strSchemeFilename)
        {
            if(logClass != null)
            {
                m_logClass = logClass;
            }
            CreateSchemeDatabase();
            LoadSchemeFromFile(strSchemeFilename);
        }
        #endregion

        #region Public Methods(Update)
        /// <summary>
        /// Adds two ToolStrip rows: one for strips with no Tag, using the default control colors,
        /// and one for the strip tagged TitleStrip, using the highlight colors. RenderMode is left
        /// as DBNull, so GetInteger returns -1 and ApplySchemeToControl leaves those strips' render
        /// mode alone. A second call adds another pair of rows rather than replacing the first.
        /// </summary>
        public void InitializeSchemeDatabase()
        {
            string strRoutine = "InitializeSchemeDatabase()";
            m_logClass.LogRoutineIn(strRoutine);

            try
            {
                DataRow dr = m_dsSchemeDataSet.Tables[SdmConstants.constControlTable].NewRow();
                dr[SdmConstants.constControlType] = constToolStrip;
                dr[SdmConstants.constControlTag] = "";
                dr[SdmConstants.constBackColor] = Control.DefaultBackColor.ToArgb();
                dr[SdmConstants.constForeColor] = Control.DefaultForeColor.ToArgb();
                dr[SdmConstants.constSplitterWidth] = -1;
                m_dsSchemeDataSet.Tables[SdmConstants.constControlTable].Rows.Add(dr);

                dr = m_dsSchemeDataSet.Tables[SdmConstants.constControlTable].NewRow();
                dr[SdmConstants.constControlType] = constToolStrip;
                dr[SdmConstants.constControlTag] = "TitleStrip";
                dr[SdmConstants.constBackColor] = SystemColors.Highlight.ToArgb();
                dr[SdmConstants.constForeColor] = SystemColors.HighlightText.ToArgb();
                dr[SdmConstants.constSplitterWidth] = -1;
                m_dsSchemeDataSet.Tables[SdmConstants.constControlTable].Rows.Add(dr);
            }
            catch (Exception exc)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, exc.Message));
            }

            m_logClass.LogRoutineOut(strRoutine);
        }
        #endregion

        #region Public Methods(Save-Load-Apply-Get)
        /// <summary>
        /// Writes the whole DataSet with its inline schema, so LoadSchemeFromFile can rebuild the
        /// Int32 column types from the file alone; an empty name writes nothing and an existing
        /// file is replaced.
        /// </summary>
        public void SaveSchemeToFile(string strSchemeFilename)
        {
            string strRoutine = "SaveSchemeToFile()";
            m_logClass.LogRoutineIn(strRoutine);
            try
            {
                if(!String.IsNullOrEmpty(strSchemeFilename)
                   && (m_dsSchemeDataSet != null))
                {
                    m_dsSchemeDataSet.WriteXml(strSchemeFilename, XmlWriteMode.WriteSchema);
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, exc.Message));
            }
            m_logClass.LogRoutineOut(strRoutine);
        }

        /// <summary>
        /// Acts only when the file exists; otherwise the current scheme stays as it is.
        /// </summary>
        public void LoadSchemeFromFile(string strSchemeFilename)
        {
            string strRoutine = "LoadSchemeFromFile()";
            m_logClass.LogRoutineIn(strRoutine);
            try
            {
                if(!String.IsNullOrEmpty(strSchemeFilename) 
                   && File.Exists(strSchemeFilename))
                {
                    // Erase previousely loaded Scheme
                    ResetDataSet();
                    foreach(DataTable dt in m_dsSchemeDataSet.Tables)
                    {
                        dt.BeginLoadData();
                    }

                    // ReadXml reads the schema stored by SaveSchemeToFile and recreates the
                    // control table with its column types before reading the rows.
                    m_dsSchemeDataSet.ReadXml(strSchemeFilename);
                    // The name is stored only after ReadXml returns; a read failure goes to the
                    // catch with the earlier name kept, though the DataSet has already been reset.
                    m_strSchemeFilename = strSchemeFilename;
                    foreach(DataTable dt in m_dsSchemeDataSet.Tables)
                    {
                        dt.EndLoadData();
                    }
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, exc.Message));
            }
            m_logClass.LogRoutineOut(strRoutine);
        }

        /// <summary>
        /// Walks controlParent's children depth first and applies the first row matching each
        /// child's full type name and Tag text; an untagged control matches only rows with an empty
        /// tag. Example: a ToolStrip tagged TitleStrip gets the highlight row from
        /// InitializeSchemeDatabase, while an untagged ToolStrip gets the default-color row.
        /// </summary>
        public void ApplySchemeToControl(Control controlParent)
        {
            string strRoutine = "ApplySchemeToControl()";
            m_logClass.LogRoutineIn(strRoutine);
            try
            {
                if(controlParent != null)
                {
                    foreach(Control control in controlParent.Controls)
                    {
                        string strControlType = control.GetType().ToString();
                        if(!String.IsNullOrEmpty(strControlType))
                        {
                            string strControlTag = "";
                            if(control.Tag != null)
                            {
                                strControlTag = control.Tag.ToString();
                            }

                            // Single quotes in the tag are doubled so the tag stays one string
                            // literal in the DataTable filter syntax: a tag a'b is written as
                            // 'a''b'.
                            string strExpression = 
                                String.Format("{0:s} = '{1:s}' ", SdmConstants.constControlType, strControlType);
                            if(!String.IsNullOrEmpty(strControlTag))
                            {
                                strExpression += String.Format("AND {0:s} = '{1:s}'", 
                                                                SdmConstants.constControlTag, strControlTag.Replace("'", "''"));
                            }
                            else
                            {
                                strExpression += String.Format("AND {0:s} = ''", SdmConstants.constControlTag);
                            }

                            DataRow[] dra = m_dsSchemeDataSet.Tables[SdmConstants.constControlTable].Select(strExpression);
                            // With no matching row the control's colors stay unchanged; its
                            // children are still visited below.
                            if(dra.GetLength(0) > 0)
                            {
                                // A missing or unreadable color comes back as Color.Black from
                                // GetColor.
                                control.BackColor = GetColor(dra[0], SdmConstants.constBackColor);
                                control.ForeColor = GetColor(dra[0], SdmConstants.constForeColor);

                                if(strControlType == constSplitContainer)
                                {
                                    // Only a positive stored width is applied; the -1 meaning not
                                    // set keeps the control's own width.
                                    int iSplitterWidth = GetInteger(dra[0], SdmConstants.constSplitterWidth);
                                    if(iSplitterWidth > 0)
                                    {
                                        ((SplitContainer)control).SplitterWidth = iSplitterWidth;
                                    }
                                }
                                else
                                {
                                    // -1, DBNull and unreadable values all give a negative number
                                    // here, which skips the render mode.
                                    int iRenderMode = GetInteger(dra[0], SdmConstants.constRenderMode);
                                    if(iRenderMode >= 0)
                                    {
                                        if(strControlType == constToolStrip)
                                        {
                                            ((ToolStrip)control).RenderMode = (ToolStripRenderMode)iRenderMode;
                                        }
                                        else if(strControlType == constMenuStrip)
                                        {
                                            ((MenuStrip)control).RenderMode = (ToolStripRenderMode)iRenderMode;
                                        }
                                    }
                                }
                            }
                        }

                        // Each recursive call catches and logs its own exceptions. A failure deep
                        // in the tree therefore ends only the loop of the call in which it
                        // happened, and the parent goes on with its next child.
                        if(control.Controls.Count > 0)
                        {
                            ApplySchemeToControl(control);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, exc.Message));
            }
            m_logClass.LogRoutineOut(strRoutine);
        }

        /// <summary>
        /// Walks the same tree as ApplySchemeToControl and adds a row for each type and Tag pair
        /// not yet in the table, holding the control's current colors. The first control found for
        /// a pair wins. Later controls with the same type and tag, and rows already present, are
        /// never overwritten.
        /// </summary>
        public void GetSchemeFromControl(Control controlParent)
        {
            string strRoutine = "GetSchemeFromControl()";
            m_logClass.LogRoutineIn(strRoutine);
            try
            {
                if(controlParent != null)
                { 
                    foreach(Control control in controlParent.Controls)
                    {
                        string strControlType = control.GetType().ToString();
                        if(!String.IsNullOrEmpty(strControlType))
                        {
                            string strControlTag = "";
                            if(control.Tag != null)
                            {
                                strControlTag = control.Tag.ToString();
                            }

                            string strExpression = 
                                String.Format("{0:s} = '{1:s}' ", SdmConstants.constControlType, strControlType);
                            if(!String.IsNullOrEmpty(strControlTag))
                            {
                                strExpression += String.Format("AND {0:s} = '{1:s}'", 
                                                                SdmConstants.constControlTag, strControlTag.Replace("'", "''"));
                            }
                            else
                            {
                                strExpression += String.Format("AND {0:s} = ''", SdmConstants.constControlTag);
                            }

                            DataRow[] dra = m_dsSchemeDataSet.Tables[SdmConstants.constControlTable].Select(strExpression);
                            if(dra.GetLength(0) == 0)
                            {
                                DataRow dr = m_dsSchemeDataSet.Tables[SdmConstants.constControlTable].NewRow();
                                dr[SdmConstants.constControlType] = strControlType;
                                dr[SdmConstants.constControlTag] = strControlTag;
                                dr[SdmConstants.constBackColor] = control.BackColor.ToArgb();
                                dr[SdmConstants.constForeColor] = control.ForeColor.ToArgb();

                                // -1 marks a value that does not apply; ApplySchemeToControl
                                // ignores negative render modes and non-positive splitter widths.
                                dr[SdmConstants.constRenderMode] = -1;
                                if(strControlType == constToolStrip)
                                {
                                    // The ToolStripRenderMode value is stored as its integer and
                                    // cast back in ApplySchemeToControl.
                                    dr[SdmConstants.constRenderMode] = Convert.ToInt32(((ToolStrip)control).RenderMode);
                                }
                                else if(strControlType == constMenuStrip)
                                {
                                    dr[SdmConstants.constRenderMode] = Convert.ToInt32(((MenuStrip)control).RenderMode);
                                }

                                dr[SdmConstants.constSplitterWidth] = -1;
                                if(strControlType == constSplitContainer)
                                {
                                    dr[SdmConstants.constSplitterWidth] = ((SplitContainer)control).SplitterWidth;
                                }

                                m_dsSchemeDataSet.Tables[SdmConstants.constControlTable].Rows.Add(dr);
                            }
                        }
                        if(control.Controls.Count > 0)
                        {
                            GetSchemeFromControl(control);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, exc.Message));
            }
            m_logClass.LogRoutineOut(strRoutine);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// DataSet.Reset drops all tables, so callers must build or read a schema afterward.
        /// </summary>
        private void ResetDataSet()
        {
            if(m_dsSchemeDataSet == null)
            {
                m_dsSchemeDataSet = new DataSet();
            }
            else
            {
                m_dsSchemeDataSet.Reset();
            }
        }
        /// <summary>
        /// Key columns are strings and value columns Int32; all allow DBNull, which GetColor and
        /// GetInteger turn into their fallbacks.
        /// </summary>
        private void CreateSchemeDatabase()
        {
            string strRoutine = "CreateSchemeDatabase()";
            m_logClass.LogRoutineIn(strRoutine);
            try
            { 
                ResetDataSet();

                 DataTable dt = new DataTable(SdmConstants.constControlTable);

                DataColumn dcControlType = new DataColumn(SdmConstants.constControlType, Type.GetType("System.String"));
                dt.Columns.Add(dcControlType);

                DataColumn dcControlTag = new DataColumn(SdmConstants.constControlTag, Type.GetType("System.String"));
                dt.Columns.Add(dcControlTag);

                DataColumn dcBackColor = new DataColumn(SdmConstants.constBackColor, Type.GetType("System.Int32"));
                dt.Columns.Add(dcBackColor);

                DataColumn dcForeColor = new DataColumn(SdmConstants.constForeColor, Type.GetType("System.Int32"));
                dt.Columns.Add(dcForeColor);

                DataColumn dcRenderMode = new DataColumn(SdmConstants.constRenderMode, Type.GetType("System.Int32"));
                dt.Columns.Add(dcRenderMode);

                DataColumn dcSplitterWidth = new DataColumn(SdmConstants.constSplitterWidth, Type.GetType("System.Int32"));
                dt.Columns.Add(dcSplitterWidth);

                DataColumn dcActiveCaptionColor = new DataColumn(SdmConstants.constActiveCaptionColor, Type.GetType("System.Int32"));
                dt.Columns.Add(dcActiveCaptionColor);

                DataColumn dcActive2ndCaptionColor = new DataColumn(SdmConstants.constActive2ndCaptionColor, Type.GetType("System.Int32"));
                dt.Columns.Add(dcActive2ndCaptionColor);

                m_dsSchemeDataSet.Tables.Add(dt);
            }
            catch (Exception exc)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strRoutine, exc.Message));
            }
            m_logClass.LogRoutineOut(strRoutine);
        }
        
        /// <summary>
        /// Returns Color.Black for DBNull or an unconvertible value. Stored values come from
        /// Color.ToArgb, so FromArgb gives back a color with the same ARGB, though no longer a
        /// named color.
        /// </summary>
        private Color GetColor(DataRow dr, string strFieldName)
        {
            Color color = Color.Black;
            try
            {
                color = Color.FromArgb(Convert.ToInt32(dr[strFieldName]));
            }
            catch (Exception)
            {
            }
            return color;
        }

        /// <summary>
        /// Returns -1 for DBNull or unconvertible values, the same marker stored for unset fields,
        /// so callers need one check only.
        /// </summary>
        private int GetInteger(DataRow dr, string strFieldName)
        {
            int iValue = -1;
            try
            {
                iValue = Convert.ToInt32(dr[strFieldName]);
            }
            catch (Exception)
            {
            }
            return iValue;
        }
        #endregion

    }
}
