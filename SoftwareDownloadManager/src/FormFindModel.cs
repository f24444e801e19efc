/*
 * Lets the user pick catalog models, or the QuaraTix rows linked to a hardware id, from one
 * checked list that is rebuilt on every edit of the find box. Whether the third constructor
 * supplied a list view decides the mode, and every method branches on that null test. In model
 * mode, Load walks the catalog once into a path list and then runs the filter. Each later
 * keystroke keeps the checked paths at the top and appends the new matches. In hardware id mode,
 * each search starts from nothing, asks the catalog for rows, keeps those present in the given
 * list view and shows them checked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using IXVEVO.Libraries.SDMCatalog;
using IXVEVO.Libraries.TextLog;

namespace SoftwareDownloadManager
{
    /// <summary>
    /// Two finders in one dialog. Model mode lists the catalog's models whose path contains the
    /// text; the checked ones are returned as "ProductLine\ProductFamily\Model" paths for
    /// FindNodePath. Hardware id mode lists the QuaraTixs of the given list view that the catalog
    /// names for a hardware id; each entry is "&lt;QuaraTix #&gt; &lt;hardware id&gt;", checked when found.
    /// </summary>
    public partial class FormFindModel : Form
    {
        /// <summary>
        /// Used for the routine and exception logging in every method; the one-argument constructor
        /// leaves it null.
        /// </summary>
        private LogClass m_logClass = null;
        private CatalogClass m_ccCatalogClass = null;
        /// <summary>
        /// Null means model mode and non-null means hardware id mode; Load and
        /// textBox_Find_TextChanged both branch on it.
        /// </summary>
        private ListView m_lvQuaraTixs = null;
        /// <summary>
        /// Index of the sub-item in m_lvQuaraTixs whose text is searched for a QuaraTix id.
        /// </summary>
        private int m_iQuaraTixColumn = 0;
        /// <summary>
        /// Filled once by GetAllModelsFromCatalog and then only filtered, so later catalog changes
        /// are not seen while the dialog is open.
        /// </summary>
        private List<string> m_listModelPaths = new List<string>();

        /// <summary>
        /// Set before the dialog is shown: only models that can go into a driver pack are listed.
        /// </summary>
        public bool m_DPBmode = false;

        public FormFindModel()
        {
            InitializeComponent();
        }

        public FormFindModel(CatalogClass ccCatalogClass, LogClass logClass) : this()
        {
            m_ccCatalogClass = ccCatalogClass;
            m_logClass = logClass;
        }

        /// <summary>
        /// Chains to the catalog constructor, so both the catalog and the log are set before the
        /// list view arguments switch the dialog into hardware id mode.
        /// </summary>
        public FormFindModel(CatalogClass ccCatalogClass, LogClass logClass, ListView lvQuaraTixs, int iQuaraTixColumn, string strHardwareId)
            : this(ccCatalogClass, logClass)
        {
            m_lvQuaraTixs = lvQuaraTixs;
            m_iQuaraTixColumn = iQuaraTixColumn;

            // The title and the label come from resource keys kept only for this mode, replacing
            // the model mode texts that InitializeComponent applied.
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormFindModel));
            this.Text = resources.GetString("HardwareIdMode.Text");
            this.label_Find.Text = resources.GetString("HardwareIdMode.label_Find.Text");
            this.textBox_Find.Text = strHardwareId;
        }

        private void FormFindModel_Load(object sender, EventArgs e)
        {
            // In hardware id mode, Load does no work.
            if (m_lvQuaraTixs == null)
            {
                GetAllModelsFromCatalog();
                // Runs the filter once so the list is filled before the first keystroke; an empty
                // find text matches every path, because IndexOf of an empty string returns 0.
                textBox_Find_TextChanged(null, null);
            }
        }

        private void GetAllModelsFromCatalog()
        {
            const string constMethodName = "GetAllModelsFromCatalog()";
            // LogRoutineIn and LogRoutineOut wrap the walk, and an exception skips neither of
            // them.
            m_logClass.LogRoutineIn(constMethodName);

            try
            {
                // Cleared first so a second call does not add each path twice.
                m_listModelPaths.Clear();
                foreach (DataRow drProductLine in m_ccCatalogClass.GetProductLineRows())
                {
                    foreach (DataRow drProductFamily in m_ccCatalogClass.GetProductFamilyRowsUnderProductLine(drProductLine["ProductLine_Id"].ToString().Trim()))
                    {
                        foreach (DataRow drProductModel in m_ccCatalogClass.GetProductModelRowsUnderProductFamily(drProductFamily["ProductFamily_Id"].ToString().Trim()))
                        {
                            // Outside DPB mode every model passes; in DPB mode the DPBCompliant
                            // text must contain lower-case "true", so "True" is left out.
                            if (!m_DPBmode || drProductModel["DPBCompliant"].ToString().Contains("true"))
                            {
                                m_listModelPaths.Add(string.Format("{0:s}\\{1:s}\\{2:s}", drProductLine["Name"].ToString().Trim(),
                                    drProductFamily["Name"].ToString().Trim(), drProductModel["Name"].ToString().Trim()));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The paths gathered before the exception stay in the list.
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", constMethodName, ex.Message));
            }

            m_logClass.LogRoutineOut(constMethodName);
        }

        /// <summary>
        /// The QuaraTixs of the list view that the catalog names for the hardware id, once each.
        /// </summary>
        private List<string> FindQuaraTixsFromHardwareId(string strHardwareId)
        {
            List<string> listFound = new List<string>();
            // An empty id skips the catalog call entirely and gives an empty list.
            DataRow[] adrHW = (strHardwareId.Length > 0) ? m_ccCatalogClass.GetQuaraTixsFromHardwareId(strHardwareId) : null;
            if (adrHW != null)
            {
                foreach (DataRow drHW in adrHW)
                {
                    string strQuaraTixId = drHW["SP"].ToString().Trim();
                    // Each entry begins with the id and a space, so this prefix test keeps one
                    // entry per id, and "12" does not match an entry for "123".
                    if (listFound.Exists(s => s.StartsWith(strQuaraTixId + " ")))
                    {
                        continue;
                    }
                    foreach (ListViewItem lvi in m_lvQuaraTixs.Items)
                    {
                        // A substring test, so id "12" also matches a cell whose text is "A12B".
                        if (lvi.SubItems[m_iQuaraTixColumn].Text.Contains(strQuaraTixId))
                        {
                            // Only the first matching row counts; the entry pairs the id with the
                            // HWID of this catalog row.
                            listFound.Add(string.Format("{0:s} {1:s}", strQuaraTixId, drHW["HWID"].ToString().Trim()));
                            break;
                        }
                    }
                }
            }
            return listFound;
        }

        private void textBox_Find_TextChanged(object sender, EventArgs e)
        {
            const string constMethodName = "textBox_Find_TextChanged()";

            try
            {
                string strFind = textBox_Find.Text.Trim();
                List<string> listFound = new List<string>();
                // Models stay checked while the user searches for more; a new hardware id search starts afresh.
                List<string> listChecked = new List<string>();
                if (m_lvQuaraTixs == null)
                {
                    listChecked.AddRange(GetSelectedPaths());
                    // Case-insensitive substring match on the whole path, so "fam" finds
                    // "Line\Family\Model".
                    listFound = m_listModelPaths.FindAll(s => s.IndexOf(strFind, StringComparison.OrdinalIgnoreCase) >= 0);
                }
                else
                {
                    listFound = FindQuaraTixsFromHardwareId(strFind);
                }

                // BeginUpdate and EndUpdate keep the list from redrawing once per item added.
                checkedListBox_Found.BeginUpdate();
                checkedListBox_Found.Items.Clear();
                // Checked paths go back first and stay in the list even when they no longer match
                // the text.
                foreach (string strPath in listChecked)
                {
                    checkedListBox_Found.Items.Add(strPath, true);
                }
                foreach (string strPath in listFound)
                {
                    // Skips a match that is already re-added as checked, so no path appears twice.
                    if (!listChecked.Contains(strPath))
                    {
                        // The check state is the mode test: new matches are unchecked in model
                        // mode and checked in hardware id mode.
                        checkedListBox_Found.Items.Add(strPath, m_lvQuaraTixs != null);
                    }
                }
                checkedListBox_Found.EndUpdate();
            }
            catch (Exception ex)
            {
                // Since it is inside the try, an exception after Items.Clear can leave the list
                // partly filled and skip EndUpdate.
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", constMethodName, ex.Message));
            }
        }

        /// <summary>
        /// Returns the text of the checked entries in list order; textBox_Find_TextChanged also
        /// uses it to carry checks over a rebuild.
        /// </summary>
        public string[] GetSelectedPaths()
        {
            List<string> listPaths = new List<string>();
            foreach (object oItem in checkedListBox_Found.CheckedItems)
            {
                listPaths.Add(oItem.ToString());
            }
            return listPaths.ToArray();
        }

        /// <summary>
        /// Returns the entries left unchecked, found by walking the items by index and reading each
        /// check state.
        /// </summary>
        public string[] GetUnSelectedPaths()
        {
            List<string> listPaths = new List<string>();
            for (int i = 0; i < checkedListBox_Found.Items.Count; i++)
            {
                if (!checkedListBox_Found.GetItemChecked(i))
                {
                    listPaths.Add(checkedListBox_Found.Items[i].ToString());
                }
            }
            return listPaths.ToArray();
        }
    }
}
