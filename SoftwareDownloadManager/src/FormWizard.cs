/*
 * Walks the user through four steps that choose the QuaraTixs for a driver pack: models, then
 * operating systems, then the QuaraTixs themselves, then the pack's name, author, format and
 * output folder. Which step is active is held only by which of the four panels is visible, and
 * Back and Next switch panels and label colours to match. The model list is read from the catalog
 * when the form loads. The QuaraTix list is built by driving the main form's tree and list views
 * through its public members. After OK, the caller reads the choices through the public
 * properties, and the last step's entries are saved as defaults for the next run.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using IXVEVO.Libraries.DriverPackBuilder;
using IXVEVO.Libraries.TextLog;
using IXVEVO.Libraries.SDMCatalog;
using IXVEVO.Libraries.TriStateTreeViewComponent;

namespace SoftwareDownloadManager
{
    public partial class FormWizard : Form
    {
        /// <summary>
        /// Used as the caption of the wizard's message boxes and as the vendor folder under the
        /// common application data folder where the defaults file lives.
        /// </summary>
        private const string constHPCaption = "HP";
        private const string constApplicationName = "HP QuaraTix Download Manager";
        private const string constDefaultsFilename = "DPBDefaults.ini";

        /// <summary>
        /// Set from the main form's constructor arguments; the OS filter list and column helpers
        /// come from here.
        /// </summary>
        private ConfigurationClass m_ccConfigurationClass = null;
        private LogClass m_Log = null;
        private CatalogClass m_ccCatalogClass = null;
        /// <summary>
        /// The main form whose tree and QuaraTix list views the wizard fills and reads; it is
        /// needed from the model step onward.
        /// </summary>
        private formMain m_frmmain = null;

        /// <summary>
        /// Empty until Next is pressed on the QuaraTix step, where the full path is computed; Build
        /// and Modify save to whatever path is held here.
        /// </summary>
        private string m_strDefaultsFilename = "";

        public String DriverPackName
        {
            get { return textBox_Name.Text.Trim(); }
        }

        public String DriverPackAuthor
        {
            get { return textBox_Author.Text.Trim(); }
        }

        /// <summary>
        /// Maps the OS base of the text in comboBox_OS to the driver pack bitness enum, so a text
        /// whose base is "w764" yields eOsBitness.w764. An empty base, or any base not in the list,
        /// yields unknown.
        /// </summary>
        public DpbClass.eOsBitness DriverPackOsBitness
        {
            get
            {
                DpbClass.eOsBitness eResult = DpbClass.eOsBitness.unknown;
                switch (m_ccCatalogClass.GetOSBaseFromOSName(comboBox_OS.Text))
                {
                    case "":
                        eResult = DpbClass.eOsBitness.unknown;
                        break;
                    case "w732":
                        eResult = DpbClass.eOsBitness.w732;
                        break;
                    case "w764":
                        eResult = DpbClass.eOsBitness.w764;
                        break;
                    case "w832":
                        eResult = DpbClass.eOsBitness.w832;
                        break;
                    case "w864":
                        eResult = DpbClass.eOsBitness.w864;
                        break;
                    case "w8132":
                        eResult = DpbClass.eOsBitness.w8132;
                        break;
                    case "w8164":
                        eResult = DpbClass.eOsBitness.w8164;
                        break;
                    case "wt32":
                        eResult = DpbClass.eOsBitness.wt32;
                        break;
                    case "wt64":
                        eResult = DpbClass.eOsBitness.wt64;
                        break;
                    default:
                        eResult = DpbClass.eOsBitness.unknown;
                        break;
                }
                return eResult;
            }
        }

        /// <summary>
        /// Indexes Items with SelectedIndex, so an OS must be selected in comboBox_OS before this
        /// is read; the result is the raw base string rather than the enum.
        /// </summary>
        public String DriverPackOsBitnessText
        {
            get { return m_ccCatalogClass.GetOSBaseFromOSName(comboBox_OS.Items[comboBox_OS.SelectedIndex].ToString()); }
        }

        public String OsSelectName
        {
            get { return checkedListBox_OS.CheckedItems.ToString(); }
        }

        public int FormatIndex
        {
            get { return comboBox_FormatAvailable.SelectedIndex; }
        }

        public String OutputDirectory
        {
            get { return textBox_OutputDirectory.Text.Trim(); }
        }

        /// <summary>
        /// C'tor from formMain
        /// </summary>
        /// <param name="ccConfigurationClass"></param>
        /// <param name="log"></param>
        /// <param name="ccCatalogClass"></param>
        /// <param name="fm"></param>
        public FormWizard(ConfigurationClass ccConfigurationClass, LogClass log, CatalogClass ccCatalogClass, formMain fm)
            : this()
        {

            // Each argument is stored only when it is not null; a null one leaves the field null.
            if (fm != null)
            {
                m_frmmain = fm;
            }

            if (ccConfigurationClass != null)
            {
                m_ccConfigurationClass = ccConfigurationClass;
            }

            if (log != null)
            {
                m_Log = log;
            }

            if (ccCatalogClass != null)
            {
                m_ccCatalogClass = ccCatalogClass;
            }

            // Offers only the filtered OS names that have a real base in the catalog. A name whose
            // base is blank or starts with "None" in any letter case is left out.
            foreach (string os in m_ccConfigurationClass.m_listOSFilter)
            {
                string strbase = m_ccCatalogClass.GetOSBaseFromOSName(os);
                if (strbase.Trim().Length > 0 && !strbase.StartsWith("None", StringComparison.OrdinalIgnoreCase))
                {
                    checkedListBox_OS.Items.Add(os);
                }
            }

            // A freshly filled checked list has no selected item, so Next starts disabled and is
            // enabled by the check and selection handlers.
            if (checkedListBox_OS.SelectedIndex == -1)
            {
                button_Next.Enabled = false;
            }

            
        }

        /// <summary>
        /// One DPB compliant model from the catalog. Path is "line\family\model" as used to find
        /// the model's node in the main form's tree, and ModelId is "-1" except for legacy
        /// catalogs.
        /// </summary>
        private class ModelClass
        {
            public string ModelId = "";
            public string Model = "";
            public string Path = "";
            public ModelClass()
            {
            }

            public ModelClass(string strModelId, string strModel, string strFilename)
                : this()
            {
                ModelId = strModelId;
                Model = strModel;
                Path = strFilename;
            }
        }

        /// <summary>
        /// Filled by GetAllModelsFromCatalog on load; searched by name in both the filter box
        /// handler and GetSelectedPaths.
        /// </summary>
        private List<ModelClass> m_listModels = new List<ModelClass>();

        /// <summary>
        /// Must stay for Form Editor
        /// </summary>
        public FormWizard()
        {
            // The wizard always opens on the model step with only its label in black, and the
            // other panels hidden.
            InitializeComponent();

            panel_selectModel.Visible = true;
            panel_selectOS.Visible = false;
            panel_selectFormat.Visible = false;
            label_select_model.ForeColor = Color.Black;
            label_select_os.ForeColor = Color.LightGray;
            label_select_format.ForeColor = Color.LightGray;
            label_select_quaratixs.ForeColor = Color.LightGray;
        }

        private void button_Back_Click(object sender, EventArgs e)
        {
            // Each branch steps back one panel, so the order is format, QuaraTixs, OS, model. On
            // reaching the model step Back is disabled, since there is nothing before it.
            if (panel_selectOS.Visible)
            {
                panel_selectOS.Visible = false;
                panel_selectModel.Visible = true;
                button_back.Enabled = false;
                label_select_model.ForeColor = Color.Black;
                label_select_os.ForeColor = Color.LightGray;
                label_select_format.ForeColor = Color.LightGray;
                label_select_quaratixs.ForeColor = Color.LightGray;
            } else if (panel_selectFormat.Visible)
            {
                panel_selectFormat.Visible = false;
                panel_selectquaratixs.Visible = true;

                label_select_model.ForeColor = Color.LightGray;
                label_select_os.ForeColor = Color.LightGray;
                label_select_format.ForeColor = Color.LightGray;
                label_select_quaratixs.ForeColor = Color.Black;
                // Build and Modify belong only to the format step, so they are hidden when leaving
                // it.
                button_modify.Visible = false;
                button_build.Visible = false;
            }
            else if (panel_selectquaratixs.Visible)
            {
                panel_selectquaratixs.Visible = false;
                panel_selectOS.Visible = true;
                label_select_model.ForeColor = Color.LightGray;
                label_select_os.ForeColor = Color.Black;
                label_select_format.ForeColor = Color.LightGray;
                label_select_quaratixs.ForeColor = Color.LightGray;
            }
        }

        private void button_Next_Click(object sender, EventArgs e)
        {
            // On leaving the OS step the work is done in this order: clear the main tree, check
            // each model path under each checked OS, apply, then move and copy the resulting rows.
            // Changing the order would copy rows before the filter has produced them.
            if (panel_selectModel.Visible)
            {
                panel_selectModel.Visible = false;
                panel_selectOS.Visible = true;
                label_select_model.ForeColor = Color.LightGray;
                label_select_os.ForeColor = Color.Black;
                label_select_format.ForeColor = Color.LightGray;
                label_select_quaratixs.ForeColor = Color.LightGray;
                button_back.Enabled = true;
            }
            else if (panel_selectOS.Visible)
            {
                panel_selectOS.Visible = false;

                // Preselect model.
                m_frmmain.toolStripButton_ClearAll_Click(null, null);
                foreach (string path in GetSelectedPaths())
                {
                    m_Log.LogStatus(String.Format("Find path: [{0:s}]", path));
                    // Keeps the window painting and responsive while the main tree is searched
                    // once per model and OS pair.
                    Application.DoEvents(); this.Update();
                    foreach (object os in checkedListBox_OS.CheckedItems)
                    {
                        m_frmmain.FindNodePath( os.ToString(), path, null);
                    }

                }
                // Apply is only run when the search checked at least one node; with none, the list
                // views keep whatever they held.
                if (m_frmmain.HasAtLeastOneNodeChecked(null))
                {
                    m_frmmain.toolStripButton_Apply_Click(null, null);
                }
                // Gives the wizard's list the same column set as the main form's lists, so copied
                // sub items line up with their headers.
                m_ccConfigurationClass.CreateColumnsInListViews(listView_quaratixs, m_ccConfigurationClass.m_listSelectedColumnNames);

                // A copy of the rows is walked, as each row is removed on the way
                foreach (ListViewItem lvi in new System.Collections.ArrayList(m_frmmain.listView_LocalQuaraTixs.Items))
                {
                    // Rebuilds the row with its text and sub items so it can be placed in the
                    // remote list while the local one is removed from its own list.
                    ListViewItem lviSelect = new ListViewItem();
                    lviSelect.Text = lvi.Text;
                    for (int i = 1; i < m_frmmain.listView_LocalQuaraTixs.Columns.Count; i++)
                        lviSelect.SubItems.Add(lvi.SubItems[i]);
                    // Inserting at index 0 puts each moved row at the top of the remote list ahead
                    // of rows already there.
                    m_frmmain.listView_RemoteQuaraTixs.Items.Insert(0, lviSelect);
                    lvi.Remove();
                }

                // A ListViewItem can belong to only one ListView, so each remote row is cloned
                // rather than added directly.
                listView_quaratixs.Items.Clear();
                listView_quaratixs.BeginUpdate();
                foreach (ListViewItem lviSelect in m_frmmain.listView_RemoteQuaraTixs.Items)
                    listView_quaratixs.Items.Add((ListViewItem)lviSelect.Clone());
                // Sorts the copies ascending with the column sorter; BeginUpdate and EndUpdate
                // hold off redrawing while rows are added and sorted.
                ListViewColumnSorter lvwColumnSorter = new ListViewColumnSorter();
                this.listView_quaratixs.ListViewItemSorter = lvwColumnSorter;
                this.listView_quaratixs.Sorting = System.Windows.Forms.SortOrder.Ascending;
                this.listView_quaratixs.Sort();
                listView_quaratixs.EndUpdate();
                listView_quaratixs.BringToFront();
                listView_quaratixs.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
                listView_quaratixs.CheckBoxes = true;

                label_select_model.ForeColor = Color.LightGray;
                label_select_os.ForeColor = Color.LightGray;
                label_select_format.ForeColor = Color.LightGray;
                label_select_quaratixs.ForeColor = Color.Black;

                // Every listed QuaraTix starts checked, which also enables Next through the
                // ItemChecked handler.
                button_select_all_Click(null, null);
                // Shown last so that its VisibleChanged handler sees the finished row counts; with
                // no rows it warns and goes back to the OS step.
                panel_selectquaratixs.Visible = true;
                
            } else if (panel_selectquaratixs.Visible)
            {
                panel_selectquaratixs.Visible = false;
                panel_selectFormat.Visible = true;
                label_select_model.ForeColor = Color.LightGray;
                label_select_os.ForeColor = Color.LightGray;
                label_select_format.ForeColor = Color.Black;
                label_select_quaratixs.ForeColor = Color.LightGray;

                // The defaults file sits at the common application data folder, then the vendor
                // caption folder, then the application name folder, then DPBDefaults.ini.
                string strConfigPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), constHPCaption);
                strConfigPath = System.IO.Path.Combine(strConfigPath, constApplicationName);
                m_strDefaultsFilename = System.IO.Path.Combine(strConfigPath, constDefaultsFilename);
                // The format panel is already visible at this point, so its VisibleChanged handler
                // set the Build state from the text boxes before the defaults fill them.
                ReadDefaults(m_strDefaultsFilename);

                button_build.Visible = true;
                button_modify.Visible = true;
            }
        }

        /// <summary>
        /// Read the user selections that will be the default choices for the wizard
        /// </summary>
        /// <param name="strDefaultsFilename"></param>
        private void ReadDefaults(string strDefaultsFilename)
        {
            const string constMethodName = "ReadDefaults()";
            m_Log.LogRoutineIn(constMethodName);

            try
            {
                // A missing file or empty path leaves the text boxes as they are.
                if (!String.IsNullOrEmpty(strDefaultsFilename) && File.Exists(strDefaultsFilename))
                {
                    DefaultsFile defaults = new DefaultsFile(strDefaultsFilename);

                    textBox_Name.Text = defaults.Name;
                    textBox_Author.Text = defaults.Author;
                    textBox_OutputDirectory.Text = defaults.OutputDirectory;
                }
                // An empty output directory, whether there was no defaults file or it held none,
                // falls back to C:\Temp so the Build button can be enabled.
                if (textBox_OutputDirectory.Text.Length == 0) textBox_OutputDirectory.Text = "C:\\Temp";
            }
            catch (Exception e)
            {
                m_Log.LogException(String.Format("[{0:s}] - {1:s}", constMethodName, e.Message));
            }

            m_Log.LogRoutineOut(constMethodName);
        }


        /// <summary>
        /// Save the user selections as the new defaults for the wizard
        /// </summary>
        /// <param name="strDefaultsFilename"></param>
        private void SaveDefaults(string strDefaultsFilename)
        {
            const string constMethodName = "SaveDefaults()";
            m_Log.LogRoutineIn(constMethodName);

            try
            {
                // The entries go to a DefaultsFile opened on the same path that ReadDefaults uses,
                // and Format and OsBitness are stored too, although ReadDefaults only reads back
                // name, author and output folder.
                if (!String.IsNullOrEmpty(strDefaultsFilename))
                {
                    DefaultsFile defaults = new DefaultsFile(strDefaultsFilename);

                    defaults.Name = textBox_Name.Text.Trim();

                    defaults.Author = textBox_Author.Text.Trim();

                    // Throws if no format is selected; the exception is logged and the remaining
                    // values, including the output directory, are not set.
                    defaults.Format = comboBox_FormatAvailable.SelectedItem.ToString();

                    // Turns the enum back into its base string; unknown matches no case, so
                    // OsBitness is left unset.
                    switch (DriverPackOsBitness)
                    {
                        case DpbClass.eOsBitness.w732:
                            defaults.OsBitness = "w732";
                            break;
                        case DpbClass.eOsBitness.w764:
                            defaults.OsBitness = "w764";
                            break;
                        case DpbClass.eOsBitness.w832:
                            defaults.OsBitness = "w832";
                            break;
                        case DpbClass.eOsBitness.w864:
                            defaults.OsBitness = "w864";
                            break;
                        case DpbClass.eOsBitness.w8132:
                            defaults.OsBitness = "w8132";
                            break;
                        case DpbClass.eOsBitness.w8164:
                            defaults.OsBitness = "w8164";
                            break;
                        case DpbClass.eOsBitness.wt32:
                            defaults.OsBitness = "wt32";
                            break;
                        case DpbClass.eOsBitness.wt64:
                            defaults.OsBitness = "wt64";
                            break;
                    }

                    defaults.OutputDirectory = textBox_OutputDirectory.Text.Trim();
                }
            }
            catch (Exception e)
            {
                m_Log.LogException(String.Format("[{0:s}] - {1:s}", constMethodName, e.Message));
            }

            m_Log.LogRoutineOut(constMethodName);
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            // Cancel closes the wizard with no defaults saved.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        private void comboBox_OSAvailable_SelectedValueChanged(object sender, EventArgs e)
        {
            // Any change in the chosen OS enables Next, whichever step is shown.
            button_Next.Enabled = true;
        }

        /// <summary>
        /// Fills comboBox_OS with one display name per distinct OS base, taking the first catalog
        /// row seen for each base and skipping blank bases and those starting with "None".
        /// </summary>
        private void FormOsSelection_Load(object sender, EventArgs e)
        {
            List<string> listOsStrings = new List<string>();

            foreach (DataRow drOS in m_ccCatalogClass.GetOSRows())
            {
                Application.DoEvents(); this.Update();
                if (!listOsStrings.Contains(drOS["OSBase"].ToString()) && drOS["OSBase"].ToString().Trim().Length > 0 && !drOS["OSBase"].ToString().StartsWith("None", StringComparison.OrdinalIgnoreCase))
                {
                    listOsStrings.Add(drOS["OSBase"].ToString());
                    comboBox_OS.Items.Add(drOS["Name"].ToString());
                }
            }
            // The format list defaults to its second entry.
            comboBox_FormatAvailable.SelectedIndex = 1;

            // Pupulate models
            GetAllModelsFromCatalog();

            // Pre-fills the chosen models with those whose QuaraTix leaves are already checked in
            // the main form's tree, then refreshes the available list so those models are not
            // offered twice.
            foreach (TreeNode node in m_frmmain.triStateTreeView_QuaraTixs.Nodes)
            {
                GetCheckedNodePaths(node);
            }
            textBox_FindModel_TextChanged(null, null);

        }

        /// <summary>
        /// Recursively visits the main tree and, for each checked leaf, adds the third segment of
        /// its full path to the chosen models if not already there. For "A\B\C\D" the first cut
        /// leaves "B\C\D", the second leaves "C\D", and the last keeps "C". A checked leaf with
        /// fewer than four segments makes the last Substring throw; that is logged and the node's
        /// children are not visited.
        /// </summary>
        private void GetCheckedNodePaths(TreeNode Node)
        {
            const string constMethodName = "SaveCheckedNodePaths()";
            try
            {
                if ((Node.TreeView as TriStateTreeView).GetChecked(Node) == TriStateTreeView.CheckState.Checked && Node.Nodes.Count == 0)
                {
                    string s = Node.FullPath;
                    int i = s.IndexOf("\\");
                    s = s.Substring(i + 1, s.Length - i - 1);
                    i = s.IndexOf("\\");
                    s = s.Substring(i + 1, s.Length - i - 1);
                    i = s.IndexOf("\\");
                    s = s.Substring(0, i);
                    if (!listBox_Models.Items.Contains(s))
                    {
                        listBox_Models.Items.Add(s);
                    }
                }

                foreach (TreeNode subNode in Node.Nodes)
                {
                    Application.DoEvents();
                    this.GetCheckedNodePaths(subNode);
                }
            }
            catch (Exception e)
            {
                m_Log.LogException(String.Format("[{0:s}] - {1:s}", constMethodName, e.Message));
            }
        }

        /// <summary>
        /// Walks the catalog three levels deep, line then family then model, and keeps each model
        /// whose DPBCompliant text contains lower case "true" and whose name is not empty. The list
        /// is cleared first, so a second call replaces rather than appends, and a catalog error
        /// leaves the models read so far.
        /// </summary>
        private void GetAllModelsFromCatalog()
        {
            const string constMethodName = "GetAllModelsFromCatalog()";
            m_Log.LogRoutineIn(constMethodName);

            try
            {
                // The wait cursor is reset in finally, so it is cleared even when a catalog call
                // throws.
                this.UseWaitCursor = true;

                if (m_ccCatalogClass != null)
                {
                    m_listModels.Clear();
                    DataRowCollection drcProductLine = m_ccCatalogClass.GetProductLineRows();
                    if (drcProductLine != null)
                    {
                        foreach (DataRow drProductLine in drcProductLine)
                        {
                            Application.DoEvents(); this.Update();
                            string strProductLine = drProductLine["Name"].ToString().Trim();
                            string strProductLineId = drProductLine["ProductLine_Id"].ToString().Trim();

                            foreach (DataRow drProductFamily in m_ccCatalogClass.GetProductFamilyRowsUnderProductLine(strProductLineId))
                            {
                                Application.DoEvents(); this.Update();
                                string strProductFamily = drProductFamily["Name"].ToString().Trim();
                                string strProductFamilyId = drProductFamily["ProductFamily_Id"].ToString().Trim();

                                foreach (DataRow drProductModel in m_ccCatalogClass.GetProductModelRowsUnderProductFamily(strProductFamilyId))
                                {
                                    Application.DoEvents(); this.Update();
                                    // Only legacy catalogs carry a usable ProductModel_Id column;
                                    // all others get "-1".
                                    string strProductModelId = m_ccCatalogClass.IsLegacyCatalog ? drProductModel["ProductModel_Id"].ToString().Trim() : "-1";// For legacy catalogs keep the ProductModelId;
                                    string strProductModelName = drProductModel["Name"].ToString().Trim();
 
                                    // Built from the trimmed names, for example line "L", family
                                    // "F" and model "M" give "L\F\M", the form that FindNodePath
                                    // is given.
                                    string strPath = String.Format("{0:s}\\{1:s}\\{2:s}", strProductLine, strProductFamily, strProductModelName);
 
                                    if (drProductModel["DPBCompliant"].ToString().Contains("true") && strProductModelName.Length > 0)
                                    {
                                        ModelClass mc = new ModelClass(strProductModelId, strProductModelName, strPath);
                                        m_listModels.Add(mc);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_Log.LogException(String.Format("[{0:s}] - {1:s}", constMethodName, e.Message));
            }
            finally
            {
                this.UseWaitCursor = false;
            }
            m_Log.LogRoutineOut(constMethodName);
        }

        /// <summary>
        /// Rebuilds the available models list from scratch. A model is shown when its name contains
        /// the filter text, ignoring case, and when it is not already in the chosen list. An empty
        /// filter shows every model not already chosen.
        /// </summary>
        private void textBox_FindModel_TextChanged(object sender, EventArgs e)
        {
            const string constMethodName = "textBox_FindModel_TextChanged()";

            try
            {
                listBox1.Items.Clear();
                string s = textBox_FindModel.Text.Trim();

                if (!string.IsNullOrEmpty(s))
                {
                    if (m_listModels.Count > 0)
                    {
                        foreach (ModelClass mc in m_listModels)
                        {
                            if (mc.Model.ToLower().Contains(s.ToLower()))
                            {
                                bool bAlreadySelected = false;
                                foreach (object i in listBox_Models.Items)
                                {
                                    // The chosen test is a case-insensitive substring match, not
                                    // equality. A chosen entry "Model 10" therefore also hides a
                                    // model named "Model 1", since "model 10" contains "model 1".
                                    if (((string)i).ToLower().Contains(mc.Model.ToLower()))
                                    {
                                        bAlreadySelected = true;
                                    }
                                }
                                if (!bAlreadySelected) listBox1.Items.Add(mc.Model);
                            }
                        }
                    }
                }
                else
                {
                    foreach (ModelClass mc in m_listModels)
                    {
                        bool bAlreadySelected = false;
                        foreach (object i in listBox_Models.Items)
                        {
                            if (((string)i).ToLower().Contains(mc.Model.ToLower()))
                            {
                                bAlreadySelected = true;
                            }
                        }
                        if (!bAlreadySelected) listBox1.Items.Add(mc.Model);
                    }
                }
            }
            catch (Exception ex)
            {
                m_Log.LogException(String.Format("[{0:s}] - {1:s}", constMethodName, ex.Message));
            }
        }

        private void checkedListBox_Models_ItemCheck(object sender, ItemCheckEventArgs e)
        {
        }

        /// <summary>
        /// Maps the selected OS name to one of eight groups, Windows 7, 8, 8.1 and 10 each split
        /// into 32 and 64 bit and numbered 0 to 7. It returns true when any checked OS falls in a
        /// different group. Names not listed fall into group 2 in both switches. For example, a
        /// selected "Microsoft Windows 7 Professional 64 Edition" gives 1, and a checked "Microsoft
        /// Windows 10 64-Bit" gives 7, so it reports a conflict.
        /// </summary>
        private bool CheckConflict()
        {
            bool bConflict = false;
            int iOS = -1;
            string s = checkedListBox_OS.SelectedItem.ToString();
            switch (s)
            {
                case "Microsoft Windows 7 Home Basic 32 Edition":
                case "Microsoft Windows 7 Home Premium 32 Edition":
                case "Microsoft Windows 7 Professional 32 Edition":
                case "Microsoft Windows 7 Enterprise 32 Edition":
                case "Microsoft Windows 7 Ultimate 32 Edition":
                case "Microsoft Windows 7 Starter 32 Edition":
                case "Microsoft Windows Embedded POSReady 7 32-Bit":
                    iOS = 0;
                    break;
                case "Microsoft Windows 7 Home Basic 64 Edition":
                case "Microsoft Windows 7 Home Premium 64 Edition":
                case "Microsoft Windows 7 Professional 64 Edition":
                case "Microsoft Windows 7 Enterprise 64 Edition":
                case "Microsoft Windows 7 Ultimate 64 Edition":
                case "Microsoft Windows 7 64-bit":
                case "Microsoft Windows Embedded POSReady 7 64-Bit":
                    iOS = 1;
                    break;
                case "Microsoft Windows 8 32 Edition":
                case "Microsoft Windows 8 Chinese Market 32 Edition":
                case "Microsoft Windows 8 Emerging Markets 32 Edition":
                case "Microsoft Windows 8 Enterprise 32 Edition":
                case "Microsoft Windows 8 Multi-Language 32 Edition":
                case "Microsoft Windows 8 Professional 32 Edition":
                    iOS = 2;
                    break;
                case "Microsoft Windows 8 64 Edition":
                case "Microsoft Windows 8 Chinese Market 64 Edition":
                case "Microsoft Windows 8 Emerging Markets 64 Edition":
                case "Microsoft Windows 8 Enterprise 64 Edition":
                case "Microsoft Windows 8 Multi-Language 64 Edition":
                case "Microsoft Windows 8 Professional 64 Edition":
                    iOS = 3;
                    break;
                case "Microsoft Windows 8.1 32 Bit":
                case "Microsoft Windows 8.1 32-bit Chinese Market":
                case "Microsoft Windows 8.1 32-bit Emerging Markets":
                case "Microsoft Windows 8.1 32-bit Enterprise":
                case "Microsoft Windows 8.1 32-bit Multi-Language":
                case "Microsoft Windows 8.1 32-bit Professional":
                case "Microsoft Windows 8.1 32-bit Small Screen Touch Edition":
                case "Win 8.1 Embedded Industry 32":
                    iOS = 4;
                    break;
                case "Microsoft Windows 8.1 64 Bit":
                case "Microsoft Windows 8.1 64-bit Chinese Market":
                case "Microsoft Windows 8.1 64-bit Emerging Markets":
                case "Microsoft Windows 8.1 64-bit Enterprise":
                case "Microsoft Windows 8.1 64-bit Multi-Language":
                case "Microsoft Windows 8.1 64-bit Professional":
                case "Microsoft Windows 8.1 64-bit Small Screen Touch Edition":
                case "Microsoft Windows 8.1 Small Screen Touch Chinese Edition":
                case "Win 8.1 Embedded Industry 64":
                    iOS = 5;
                    break;
                case "Microsoft Windows 10 32-Bit":
                case "Microsoft Windows 10 32-bit Country Specific":
                case "Microsoft Windows 10 32-bit Single Language":
                case "Microsoft Windows 10 32-bit Enterprise":
                case "Microsoft Windows 10 32-bit Multi-Language":
                case "Microsoft Windows 10 32-bit Professional":
                    iOS = 6;
                    break;
                case "Microsoft Windows 10 64-Bit":
                case "Microsoft Windows 10 64-bit Country Specific":
                case "Microsoft Windows 10 64-bit Single Language":
                case "Microsoft Windows 10 64-bit Enterprise":
                case "Microsoft Windows 10 64-bit Multi-Language":
                case "Microsoft Windows 10 64-bit Professional":
                case "Microsoft Windows 10 IOT Industry 64-Bit (x86)":
                    iOS = 7;
                    break;
                default:
                    iOS = 2;
                    break;
            }

            foreach (string t in checkedListBox_OS.CheckedItems)
            {
                switch (t)
                {
                    case "Microsoft Windows 7 Home Basic 32 Edition":
                    case "Microsoft Windows 7 Home Premium 32 Edition":
                    case "Microsoft Windows 7 Professional 32 Edition":
                    case "Microsoft Windows 7 Enterprise 32 Edition":
                    case "Microsoft Windows 7 Ultimate 32 Edition":
                    case "Microsoft Windows 7 Starter 32 Edition":
                    case "Microsoft Windows Embedded POSReady 7 32-Bit":
                        if (iOS != 0) bConflict = true;
                        break;
                    case "Microsoft Windows 7 Home Basic 64 Edition":
                    case "Microsoft Windows 7 Home Premium 64 Edition":
                    case "Microsoft Windows 7 Professional 64 Edition":
                    case "Microsoft Windows 7 Enterprise 64 Edition":
                    case "Microsoft Windows 7 Ultimate 64 Edition":
                    case "Microsoft Windows 7 64-bit":
                    case "Microsoft Windows Embedded POSReady 7 64-Bit":
                        if (iOS != 1) bConflict = true;
                        break;
                    case "Microsoft Windows 8 32 Edition":
                    case "Microsoft Windows 8 Chinese Market 32 Edition":
                    case "Microsoft Windows 8 Emerging Markets 32 Edition":
                    case "Microsoft Windows 8 Enterprise 32 Edition":
                    case "Microsoft Windows 8 Multi-Language 32 Edition":
                    case "Microsoft Windows 8 Professional 32 Edition":
                        if (iOS != 2) bConflict = true;
                        break;
                    case "Microsoft Windows 8 64 Edition":
                    case "Microsoft Windows 8 Chinese Market 64 Edition":
                    case "Microsoft Windows 8 Emerging Markets 64 Edition":
                    case "Microsoft Windows 8 Enterprise 64 Edition":
                    case "Microsoft Windows 8 Multi-Language 64 Edition":
                    case "Microsoft Windows 8 Professional 64 Edition":
                        if (iOS != 3) bConflict = true;
                        break;
                    case "Microsoft Windows 8.1 32 Bit":
                    case "Microsoft Windows 8.1 32-bit Chinese Market":
                    case "Microsoft Windows 8.1 32-bit Emerging Markets":
                    case "Microsoft Windows 8.1 32-bit Enterprise":
                    case "Microsoft Windows 8.1 32-bit Multi-Language":
                    case "Microsoft Windows 8.1 32-bit Professional":
                    case "Microsoft Windows 8.1 32-bit Small Screen Touch Edition":
                    case "Win 8.1 Embedded Industry 32":
                        if (iOS != 4) bConflict = true;
                        break;
                    case "Microsoft Windows 8.1 64 Bit":
                    case "Microsoft Windows 8.1 64-bit Chinese Market":
                    case "Microsoft Windows 8.1 64-bit Emerging Markets":
                    case "Microsoft Windows 8.1 64-bit Enterprise":
                    case "Microsoft Windows 8.1 64-bit Multi-Language":
                    case "Microsoft Windows 8.1 64-bit Professional":
                    case "Microsoft Windows 8.1 64-bit Small Screen Touch Edition":
                    case "Microsoft Windows 8.1 Small Screen Touch Chinese Edition":
                    case "Win 8.1 Embedded Industry 64":
                        if (iOS != 5) bConflict = true;
                        break;
                    case "Microsoft Windows 10 32-Bit":
                    case "Microsoft Windows 10 32-bit Country Specific":
                    case "Microsoft Windows 10 32-bit Single Language":
                    case "Microsoft Windows 10 32-bit Enterprise":
                    case "Microsoft Windows 10 32-bit Multi-Language":
                    case "Microsoft Windows 10 32-bit Professional":
                        if (iOS != 6) bConflict = true;
                        break;
                    case "Microsoft Windows 10 64-Bit":
                    case "Microsoft Windows 10 64-bit Country Specific":
                    case "Microsoft Windows 10 64-bit Single Language":
                    case "Microsoft Windows 10 64-bit Enterprise":
                    case "Microsoft Windows 10 64-bit Multi-Language":
                    case "Microsoft Windows 10 64-bit Professional":
                    case "Microsoft Windows 10 IOT Industry 64-Bit (x86)":
                        if (iOS != 7) bConflict = true;
                        break;
                    default:
                        if (iOS != 2) bConflict = true;
                        break;
                }
            }

            return bConflict;
        }

        /// <summary>
        /// ItemCheck fires before the change is applied, so setting e.NewValue to Unchecked is how
        /// a check is refused. For the same reason CheckedItems still holds the old set while this
        /// runs.
        /// </summary>
        private void checkedListBox_OS_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            const string constMethodName = "checkedListBox_OS_ItemCheck()";

            // To begin, make sure the OS combobox matches
            try
            {
                if (e != null && e.NewValue == CheckState.Checked)
                {
                    string strOSBaseSelected = "";
                    string strOSBaseToCheck = "";
                    // The OS base is taken from the list's selected item, the one clicked, and an
                    // item with no base cannot be checked.
                    strOSBaseToCheck = m_ccCatalogClass.GetOSBaseFromOSName(checkedListBox_OS.SelectedItem.ToString());

                    if (strOSBaseToCheck.Trim().Length == 0)
                    {
                        e.NewValue = CheckState.Unchecked;
                        return;
                    }

                    // When an OS is already chosen in comboBox_OS, only items of that same base
                    // may be checked; any other base gets the conflict message and stays
                    // unchecked.
                    if (comboBox_OS.SelectedIndex != -1)
                    {
                        strOSBaseSelected = m_ccCatalogClass.GetOSBaseFromOSName(comboBox_OS.SelectedItem.ToString());
                        if (strOSBaseToCheck.CompareTo(strOSBaseSelected) != 0)
                        {

                            MessageBox.Show(MessageBoxStrings.constWarnning_WizardOSConflic, constHPCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            e.NewValue = CheckState.Unchecked;
                            return;
                        }
                    }
                    else
                    {
                        // With no OS chosen yet, the first check picks the combo entry with the
                        // same base. If several entries share it, the last one wins.
                        int iNb = comboBox_OS.Items.Count;
                        for (int i = 0; i < iNb; i++)
                        {
                            strOSBaseSelected = m_ccCatalogClass.GetOSBaseFromOSName(comboBox_OS.Items[i].ToString());
                            if (strOSBaseToCheck.CompareTo(strOSBaseSelected) == 0)
                            {
                                comboBox_OS.SelectedIndex = i;
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_Log.LogException(String.Format("[{0:s}] - {1:s}", constMethodName, ex.Message));
            }

            if (e.NewValue == CheckState.Checked)
            {
                button_Next.Enabled = true;
            }

            // Because CheckedItems does not yet include this change, a count of 1 means the item
            // being unchecked is the last checked one. Next is then disabled and the combo cleared
            // so the next check may pick any base.
            if (e.NewValue == CheckState.Unchecked)
            {
                button_Next.Enabled = ((checkedListBox_OS.CheckedItems.Count == 1) ? false : true);
                comboBox_OS.SelectedIndex = (checkedListBox_OS.CheckedItems.Count == 1) ? -1 : comboBox_OS.SelectedIndex;
            }
        }

        private void listBox_Models_KeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Returns one catalog path per chosen model, using the first model in the catalog list
        /// whose name matches exactly and with case. A chosen name with no match adds nothing, and
        /// on an exception the paths gathered so far are returned.
        /// </summary>
        public string[] GetSelectedPaths()
        {
            const string constMethodName = "GetSelectedPaths()";
            List<string> listPaths = new List<string>();
            try
            {
                
                foreach (string strModel in listBox_Models.Items)
                {
                    m_Log.LogStatus(String.Format("Model [{0:s}] selected to be found", strModel));
                    // Yields to the message loop during the nested search over all models for each
                    // chosen model.
                    Application.DoEvents();
                    foreach (ModelClass mc in m_listModels)
                    {
                        Application.DoEvents();
                        if (mc.Model.Equals(strModel))
                        {
                            m_Log.LogStatus(String.Format("Path [{0:s}] for Model [{1:s}] found", mc.Path, strModel));
                            listPaths.Add(mc.Path);
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_Log.LogException(String.Format("[{0:s}] - {1:s}", constMethodName, e.Message));
            }
            return listPaths.ToArray();
        }

        private void panel_selectOS_VisibleChanged(object sender, EventArgs e)
        {
            if (panel_selectOS.Visible)
            {
                // On entering the OS step, Next is only available when some OS is already checked.
                button_Next.Enabled = ((checkedListBox_OS.CheckedItems.Count > 0) ? true : false);
            }
        }

        private void panel_selectModel_VisibleChanged(object sender, EventArgs e)
        {
            if (panel_selectModel.Visible)
            {
                // On entering the model step, Next is only available when at least one model is
                // chosen.
                button_Next.Enabled = ((listBox_Models.Items.Count > 0) ? true : false);
            }
        }

        private void button_build_Click(object sender, EventArgs e)
        {
            // Saves the entries as defaults before closing with OK, after which the caller reads
            // the public properties.
            SaveDefaults(m_strDefaultsFilename);
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        private void button_modify_Click(object sender, EventArgs e)
        {
            SaveDefaults(m_strDefaultsFilename);
            // Saves the defaults and hands over to the main form's save as action while the wizard
            // stays open. Cancel is renamed Close, and closing through it still returns Cancel.
            m_frmmain.toolStripMenuItem_SaveAs_BDP(sender, null);
            button_Cancel.Text = "Close";
        }

        private void listView_quaratixs_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Next from the QuaraTix step needs at least one checked row.
            button_Next.Enabled = ((listView_quaratixs.CheckedItems.Count == 0) ? false : true);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            if (OutputfolderBrowser.ShowDialog() == DialogResult.OK)
                textBox_OutputDirectory.Text = OutputfolderBrowser.SelectedPath ;
        }

        private void listView_quaratixs_VisibleChanged(object sender, EventArgs e)
        {
        }

        private void panel_selectquaratixs_VisibleChanged(object sender, EventArgs e)
        {
            // Counts the rows in both main form lists. If none came out of the filter it warns and
            // steps back to the OS step, since the panel is shown only after the lists are filled.
            if (panel_selectquaratixs.Visible && m_frmmain.listView_LocalQuaraTixs.Items.Count + m_frmmain.listView_RemoteQuaraTixs.Items.Count == 0)
            {
                //No quaratix filtered
                MessageBox.Show(MessageBoxStrings.constWarnning_WizardNoQuaratix, constHPCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                button_Back_Click(null, null);
            }
        }

        private void textBox_Name_TextChanged(object sender, EventArgs e)
        {
            // Build needs a name, an author and an output directory, judged by their raw text
            // lengths, so whitespace alone counts as filled.
            if (textBox_Name.TextLength > 0 && textBox_Author.TextLength > 0 && textBox_OutputDirectory.TextLength > 0)
                button_build.Enabled = true;
            else
                button_build.Enabled = false;
        }

        private void panel_selectFormat_VisibleChanged(object sender, EventArgs e)
        {
            if (panel_selectFormat.Visible)
            {
                // Re-evaluates the Build button each time the format step is shown.
                textBox_Name_TextChanged(null, null);
            }
        }

        private void button_select_all_Click(object sender, EventArgs e)
        {
            // Checking each row fires ItemChecked, which enables Next.
            foreach (ListViewItem lvi in listView_quaratixs.Items) lvi.Checked = true;
        }

        private void button_select_none_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem lvi in listView_quaratixs.Items) lvi.Checked = false;
            // Set directly as well, so Next is disabled even when the list has no rows and no
            // ItemChecked event fires.
            button_Next.Enabled = false;
        }

        private void listBox_Models_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A double click returns the selected chosen model to the available list, appended at
            // its end.
            if (listBox_Models.SelectedIndex != -1)
            {
                string s = listBox_Models.SelectedItem.ToString();
                int i = listBox_Models.SelectedIndex;
                listBox_Models.Items.RemoveAt(i);
                listBox1.Items.Add(s);
            }
            button_Next.Enabled = ((listBox_Models.Items.Count > 0) ? true : false);
        }

        private void buttonSelectAllModel_Click(object sender, EventArgs e)
        {
            if (listBox1.Items.Count > 0)
            {
                // Walks from the last index down so RemoveAt does not shift the items still to be
                // visited. Moved models are therefore appended in reverse, so "A, B, C" arrives as
                // "C, B, A".
                for (int i = listBox1.Items.Count - 1; i >= 0; i--)
                {
                    string s = listBox1.Items[i].ToString();
                    listBox1.Items.RemoveAt(i);
                    listBox_Models.Items.Add(s);
                }
            }
            button_Next.Enabled = ((listBox_Models.Items.Count > 0) ? true : false);
        }

        private void buttonSelectNoneModel_Click(object sender, EventArgs e)
        {


        }

        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {

        }

        private void listView_quaratixs_MouseClick(object sender, MouseEventArgs e)
        {

        }

        private void button_select_latest_Click(object sender, EventArgs e)
        {
            if (listView_quaratixs.Items.Count == 0) return;
            // Finds the column holding the supersede value in the wizard's list.
            int c = m_ccConfigurationClass.GetColumnIndex(listView_quaratixs, m_ccConfigurationClass.constSupersede);

            for (int i = 0; i < listView_quaratixs.Items.Count; i++)
            {
                // Keeps checked only rows whose supersede value is "0" after trimming; every other
                // row, including blanks, is unchecked.
                listView_quaratixs.Items[i].Checked = listView_quaratixs.Items[i].SubItems[c].Text.Trim().Equals("0");
            }
        }

        private void buttonSelectNoneModelinList_Click(object sender, EventArgs e)
        {
            if (listBox_Models.Items.Count > 0)
            {
                // Same backward walk as for select all, moving each chosen model back to the
                // available list in reverse order.
                for (int i = listBox_Models.Items.Count - 1; i >= 0; i--)
                {
                    string s = listBox_Models.Items[i].ToString();
                    listBox_Models.Items.RemoveAt(i);
                    listBox1.Items.Add(s);
                }
            }
            button_Next.Enabled = ((listBox_Models.Items.Count > 0) ? true : false);
        }

        private void listBox1_MouseClick(object sender, MouseEventArgs e)
        {
            // A single click moves the clicked available model straight into the chosen list.
            if (listBox1.SelectedIndex != -1)
            {
                string s = listBox1.SelectedItem.ToString();
                int i = listBox1.SelectedIndex;
                listBox1.Items.RemoveAt(i);
                listBox_Models.Items.Add(s);
            }
            button_Next.Enabled = ((listBox_Models.Items.Count > 0) ? true : false);
        }

        private void groupBox1_Enter(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The four arrow buttons map to MoveListBoxItem: this one moves all available models to
        /// the chosen list, button5 moves all back, button4 moves the selected available models,
        /// and button3 moves the selected chosen ones back.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            MoveListBoxItem(listBox1, listBox_Models, true);
        }

        private void button5_Click(object sender, EventArgs e)
        {
            MoveListBoxItem(listBox_Models, listBox1, true);
        }

        private void button4_Click(object sender, EventArgs e)
        {
            MoveListBoxItem(listBox1, listBox_Models, false);
        }

        private void button3_Click(object sender, EventArgs e)
        {
            MoveListBoxItem(listBox_Models, listBox1, false);
        }

        /// <summary>
        /// Moves the selected items, or every item when bmoveall is set, from source to target. It
        /// walks backward so removals do not shift unvisited indices, which means moved items land
        /// in reverse order. Next is then set from the chosen list, whichever way the move went.
        /// </summary>
        private void MoveListBoxItem(ListBox lbsource, ListBox lbtarget, bool bmoveall)
        {
            // The non-short-circuit | evaluates both sides. With nothing selected and bmoveall
            // false, no item moves.
            if (lbsource.SelectedItems.Count > 0 | bmoveall)
            {
                for (int i = lbsource.Items.Count - 1; i >= 0; i--)
                {
                    if (lbsource.GetSelected(i) | bmoveall)
                    {
                        string s = lbsource.Items[i].ToString();
                        lbsource.Items.RemoveAt(i);
                        lbtarget.Items.Add(s);
                    }
                }
            }
            button_Next.Enabled = ((listBox_Models.Items.Count > 0) ? true : false);
        }
    }
}
