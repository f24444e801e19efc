/*
 * Shows a download history, read from an XML file into a DataSet, as rows in a details ListView,
 * and lets the user sort, export, clear or expand it. The constructor builds the controls and
 * attaches the column sorter. The Load handler then creates the DataSet and columns and calls
 * LoadHistoryFile, which reads the XML and hands off to FillHistoryListView. HistoryFilename must
 * be set before the form loads, because Load, Clear and LoadHistoryFile all read it. The DataSet,
 * the header array and the ListView stay in step: each list row is built from one row of the
 * "Download" table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.IO;


namespace SoftwareDownloadManager
{
    public partial class formHistory : Form
    {
        #region Constants
        /// <summary>
        /// Header texts for the list columns; Status, Name, Version, Category and Location are also
        /// used as DataRow column names in FillHistoryListView, so renaming them changes which XML
        /// fields are read.
        /// </summary>
        private const String constDateDownloaded = "Date";
        private const String constStatus = "Status";
        private const String constName = "Name";
        private const String constVersion = "Version";
        private const String constPriority = "Priority";
        private const String constCategory = "Category";
        private const String constSize = "Size (KB)";
        private const String constSupportedLanguages = "Supported Languages";
        private const String constSupportedOS = "Supported OS";
        private const String constSupportedModels = "Selected Supported Models";
        private const String constDateReleased = "Date Released";
        private const String constQuaraTixNumber = "QuaraTix #";
        private const String constLocation = "Location";
        #endregion

        #region Member Variables

        private ListViewColumnSorter lvwColumnSorter;
        private DataSet m_dsHistory;
        /// <summary>
        /// The order here is the column order, and FillHistoryListView fills subitems by position
        /// in this same order, so the two must be changed together.
        /// </summary>
        private String[] m_strHistoryColumnHeaders = new String[] { constDateDownloaded, constStatus, constName, constVersion, constPriority,
                                                                    constCategory, constSize, constSupportedLanguages, constSupportedOS, constSupportedModels,
                                                                    constDateReleased, constQuaraTixNumber, constLocation };
        /// <summary>
        /// Path of the history XML file; read on load, deleted by Clear.
        /// </summary>
        private String m_strHistoryFilename;

        #endregion


        /// <summary>
        /// Write-only; the caller sets it before showing the form.
        /// </summary>
        public String HistoryFilename
        {
            set { m_strHistoryFilename = value; }
        }

        #region Constructor

        /// <summary>
        /// InitializeComponent must run first, since AssignAdditionalEventHandlers uses
        /// listView_History, which it creates.
        /// </summary>
        public formHistory()
        {

            InitializeComponent();
            AssignAdditionalEventHandlers();
        }


        #endregion

        #region Event Handlers

        /// <summary>
        /// InitializeFormControls creates m_dsHistory, which LoadHistoryFile needs; 50 limits the
        /// first display to 50 rows until Display All is pressed.
        /// </summary>
        private void formHistory_Load(object sender, EventArgs e)
        {
            const String THIS_FUNC = "formHistory_Load()";
            try
            {
                InitializeFormControls();
                LoadHistoryFile(50);
            }
            catch (Exception Ex)
            {
                MessageBox.Show(this, THIS_FUNC + ": " + Ex.Message, "System.Exception");
            }
        }


        /// <summary>
        /// Clicking the sorted column flips its order; clicking another column sorts it ascending.
        /// For example, clicking column 2 twice gives ascending, then descending.
        /// </summary>
        private void listView_History_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            const String THIS_FUNC = "listView_History_ColumnClick()";
            try
            {
                if (e.Column == lvwColumnSorter.SortColumn)
                {
                    // Reverse the current sort direction for this column.
                    if (lvwColumnSorter.Order == SortOrder.Ascending)
                    {
                        lvwColumnSorter.Order = SortOrder.Descending;
                    }
                    else
                    {
                        lvwColumnSorter.Order = SortOrder.Ascending;
                    }
                }
                else
                {
                    // Set the column number that is to be sorted; default to ascending.
                    lvwColumnSorter.SortColumn = e.Column;
                    lvwColumnSorter.Order = SortOrder.Ascending;
                }

                // Perform the sort with these new sort options.
                listView_History.Sort();
            }
            catch (Exception Ex)
            {
                MessageBox.Show(this, THIS_FUNC + ": " + Ex.Message, "System.Exception");
            }
        }

        /// <summary>
        /// Writes the list as tab-delimited text: one header line, then one line per item in the
        /// list's current order.
        /// </summary>
        private void toolStripButton_SaveAs_Click(object sender, EventArgs e)
        {
            const String THIS_FUNC = "toolStripButton_SaveAs_Click()";
            try
            {
                saveFileDialog1.Filter = "Tab delimited files (*.txt)|*.txt";
                saveFileDialog1.FileName = "";
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    using (StreamWriter sOut = new StreamWriter(saveFileDialog1.FileName))
                    {
                        //Write out headers
                        String strLine = "";
                        for (int i = 0; i < listView_History.Columns.Count; i++)
                        {
                            // Tabs inside a cell become spaces so they cannot split a field; each
                            // field is followed by a tab, and the last tab is removed below.
                            strLine = strLine + listView_History.Columns[i].Text.Replace('\t', ' ') + '\t';
                        }
                        strLine = strLine.Remove(strLine.Length - 1);
                        sOut.WriteLine(strLine);

                        // Now write out each row
                        foreach (ListViewItem item in listView_History.Items)
                        {
                            strLine = "";
                            for (int i = 0; i < item.SubItems.Count; i++)
                            {
                                strLine = strLine + item.SubItems[i].Text.Replace('\t', ' ') + '\t';
                            }
                            strLine = strLine.Remove(strLine.Length - 1);
                            sOut.WriteLine(strLine);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show(this, THIS_FUNC + ": " + Ex.Message, "System.Exception");
            }
        }



        /// <summary>
        /// After confirmation, empties the list and DataSet and deletes the file. With nothing left
        /// to expand, Display All is disabled. A null filename makes File.Delete throw, and the
        /// catch reports it.
        /// </summary>
        private void toolStripButton_Clear_Click(object sender, EventArgs e)
        {
            const String THIS_FUNC = "toolStripButton_Clear_Click()";
            try
            {
                if (MessageBox.Show(this, "Are you sure you want to clear the download history?", "Contoso", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    listView_History.Items.Clear();
                    if (m_dsHistory != null)
                        m_dsHistory.Clear();
                    toolStripButton_DisplayAll.Enabled = false;
                    File.Delete(m_strHistoryFilename);
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show(this, THIS_FUNC + ": " + Ex.Message, "System.Exception");
            }
        }

        /// <summary>
        /// This button is hidden by InitializeFormControls; if shown, it only displays a message.
        /// </summary>
        private void toolStripButton_Print_Click(object sender, EventArgs e)
        {
            const String THIS_FUNC = "toolStripButton_Print_Click()";
            try
            {
                NotImplemented();
            }
            catch (Exception Ex)
            {
                MessageBox.Show(this, THIS_FUNC + ": " + Ex.Message, "System.Exception");
            }
        }

        /// <summary>
        /// An argument of -1 shows every row. The button is enabled only when LoadHistoryFile found
        /// more rows than its limit, so the "Download" table exists here.
        /// </summary>
        private void toolStripButton_DisplayAll_Click(object sender, EventArgs e)
        {
            if (m_dsHistory.Tables["Download"].Rows.Count > 0)
            {
                FillHistoryListView(-1);
                toolStripButton_DisplayAll.Enabled = false;
            }
        }


        private void toolStripButton_Close_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Once set as ListViewItemSorter, the sorter is used by every listView_History.Sort()
        /// call, including the one in the column-click handler.
        /// </summary>
        private void AssignAdditionalEventHandlers()
        {
            const String THIS_FUNC = "AssignAdditionalEventHandlers()";
            try
            {
                //Create an instance of a ListView column sorter and assign it to the ListView control History.
                lvwColumnSorter = new ListViewColumnSorter();
                listView_History.ListViewItemSorter = lvwColumnSorter;

            }
            catch (Exception Ex)
            {
                MessageBox.Show(this, THIS_FUNC + ": " + Ex.Message, "System.Exception");
            }
        }

        /// <summary>
        /// Replaces m_dsHistory with an empty DataSet and adds one column per entry of
        /// m_strHistoryColumnHeaders, sized to the header text until data arrives.
        /// </summary>
        private void InitializeFormControls()
        {
            const String THIS_FUNC = "InitializeFormControls()";
            try
            {
                this.StartPosition = FormStartPosition.CenterParent;
                m_dsHistory = new DataSet();
                this.toolStrip_History.GripStyle = ToolStripGripStyle.Hidden;
                this.listView_History.Dock = DockStyle.Fill;
                this.listView_History.View = View.Details;
                foreach (string strHeader in m_strHistoryColumnHeaders)
                {
                    ColumnHeader ch = new ColumnHeader();
                    ch.Text = strHeader;
                    this.listView_History.Columns.Add(ch);
                }
                this.listView_History.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
                this.Width = 640;
                this.Height = 480;
                this.toolStripButton_Print.Visible = false;
            }
            catch (Exception Ex)
            {
                MessageBox.Show(this, THIS_FUNC + ": " + Ex.Message, "System.Exception");
            }

        }

        // Returns true if History File exists & will load; otherwise returns false
        private Boolean LoadHistoryFile(int iNumberOfRows)
        {
            const String THIS_FUNC = "LoadHistoryFile()";
            Boolean boolRet = false;
            try
            {
                // If the file is missing, the list stays empty and false is returned; an exception
                // also leaves false.
                if (File.Exists(m_strHistoryFilename))
                {
                    // The DataSet is cleared before ReadXml so repeated loads do not add to rows
                    // already held.
                    m_dsHistory.Clear();
                    m_dsHistory.ReadXml(m_strHistoryFilename);
                    FillHistoryListView(iNumberOfRows);
                    // For example, 120 rows with a limit of 50 enables Display All; 30 rows leaves
                    // it disabled.
                    toolStripButton_DisplayAll.Enabled = (m_dsHistory.Tables["Download"].Rows.Count > iNumberOfRows);
                    boolRet = true;
                }
                else
                {
                    toolStripButton_DisplayAll.Enabled = false;
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show(this, THIS_FUNC + ": " + Ex.Message, "System.Exception");
            }
            return boolRet;
        }



        /// <summary>
        /// A negative iNumberOfRows shows all rows; otherwise it walks the "Download" table from
        /// its last row back and stops after that many items.
        /// </summary>
        private void FillHistoryListView(int iNumberOfRows)
        {
            const String THIS_FUNC = "FillHistoryListView()";
            IList<String> lstLangList = new List<string>();
            IList<string> lstOSList = new List<string>();
            try
            {
                // BeginUpdate stops repainting while items are added; EndUpdate is called after
                // the catch, so it runs even when a row fails.
                this.UseWaitCursor = true;
                this.listView_History.BeginUpdate();
                int iItemIdx;
                int iCount = 0;
                this.listView_History.Items.Clear();

                DataView dvTable = new DataView(m_dsHistory.Tables["Download"], "", "DateDownloaded", DataViewRowState.CurrentRows);
                for (int i = dvTable.Table.Rows.Count - 1; i >= 0; i--)
                {
                    // Lets the UI process messages between rows so the window stays responsive
                    // during a long fill.
                    Application.DoEvents();
                    this.Update();
                    DataRow row = dvTable.Table.Rows[i];

                    // The item's own text is SubItems[0], so after adding one subitem per header,
                    // indexes 0 to 12 line up with the 13 headers.
                    ListViewItem lvi = this.listView_History.Items.Add(" ");
                    for (int j = 0; j < m_strHistoryColumnHeaders.Length; j++)
                        lvi.SubItems.Add(" ");

                    iItemIdx = 0;

                    // Dates are written as yyyy-MM-dd HH:mm:ss, so sorting them as text also
                    // orders them by time. A value Convert.ToDateTime cannot read throws, and the
                    // catch reports it, keeping the rows already added.
                    DateTime dateTime = Convert.ToDateTime(row["DateDownloaded"]);
                    lvi.SubItems[iItemIdx++].Text = dateTime.ToString("yyyy-MM-dd HH:mm:ss");
                    lvi.SubItems[iItemIdx++].Text = Convert.ToString(row[constStatus]);
                    lvi.SubItems[iItemIdx++].Text = Convert.ToString(row[constName]);
                    lvi.SubItems[iItemIdx++].Text = Convert.ToString(row[constVersion]);
                    // The Priority column is filled from the Purpose field, and below Size (KB)
                    // from Size and QuaraTix # from Id; the data field names differ from the
                    // headers.
                    lvi.SubItems[iItemIdx++].Text = Convert.ToString(row["Purpose"]);
                    lvi.SubItems[iItemIdx++].Text = Convert.ToString(row[constCategory]);
                    lvi.SubItems[iItemIdx++].Text = Convert.ToString(row["Size"]);
                    lvi.SubItems[iItemIdx++].Text = Convert.ToString(row["SupportedLanguages"]);
                    lvi.SubItems[iItemIdx++].Text = Convert.ToString(row["SupportedOS"]);
                    lvi.SubItems[iItemIdx++].Text = Convert.ToString(row["SupportedModels"]);
                    DateTime dateReleased = Convert.ToDateTime(row["DateReleased"]);
                    lvi.SubItems[iItemIdx++].Text = dateReleased.ToString("yyyy-MM-dd");
                    lvi.SubItems[iItemIdx++].Text = Convert.ToString(row["Id"]);
                    lvi.SubItems[iItemIdx++].Text = Convert.ToString(row[constLocation]);

                    // With a limit of 50, the 50th item makes iCount 50 and ends the loop. With a
                    // limit of 0, one row is still added before the check.
                    if (iNumberOfRows >= 0)
                    {
                        if (++iCount >= iNumberOfRows)
                            break;
                    }
                }
                // Sizes the columns to their content when there are rows; otherwise, to the
                // headers so they stay readable.
                if (this.listView_History.Items.Count > 0)
                {
                    this.listView_History.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
                }
                else
                {
                    this.listView_History.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
                }

                // The title names the limit only when some table rows were left out, such as 50 of
                // 120.
                if (this.listView_History.Items.Count < m_dsHistory.Tables["Download"].Rows.Count)
                {
                    this.Text = String.Format("Download History (last {0:d} records)", iNumberOfRows);
                }
                else
                {
                    this.Text = String.Format("Download History");
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show(this, THIS_FUNC + ": " + Ex.Message, "System.Exception");
            }
            this.listView_History.EndUpdate();
            this.UseWaitCursor = false;
        }




        /// <summary>
        /// Returns the index of the first column whose header text matches exactly, or -1 if none
        /// matches.
        /// </summary>
        private int GetColumnIndex(ListView lv, string strHeader)
        {
            string THIS_FUNC = "(ListView )";
            int iRetVal = -1;
            try
            {
                for (int i = 0; i < lv.Columns.Count; i++)
                {
                    if (lv.Columns[i].Text == strHeader)
                    {
                        iRetVal = i;
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {

                MessageBox.Show(this, THIS_FUNC + ": " + Ex.Message, "System.Exception");
            }
            return iRetVal;
        }


        /// <summary>
        /// Shows a message box telling the user the feature is not implemented yet.
        /// </summary>
        private void NotImplemented()
        {
            const String THIS_FUNC = "NotImplemented()";
            try
            {
                MessageBox.Show(this, "Not Implemented Yet", "Contoso");
            }
            catch (Exception Ex)
            {
                MessageBox.Show(this, THIS_FUNC + ": " + Ex.Message, "System.Exception");
            }
        }


        #endregion



    }
}
