/*
 * Holds the form's settings, recent-files menu and product tree logic, plus help dialogs for
 * command-line switches and key commands. Opening a product configuration loads the configuration,
 * builds the product tree from catalog rows, then walks each stored selection path through the
 * tree and checks the node it ends on. While selections are re-applied, the fields
 * HandleAfterCheck, m_bAllowDirtyFlagSet and m_bLoadingCheckedNodePaths are switched off or on
 * around the bulk checks. For non-legacy catalogs each model node first gets a single placeholder
 * child, and LoadModelLinkIfNecessary swaps it for real OS and language nodes when the path walk
 * reaches that model. Recent file names live in the menu's drop-down items and are copied to and
 * from the settings store.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Management;

using Microsoft.Win32;

using IXVEVO.Libraries.TriStateTreeViewComponent;

using System.Linq;


//
// QuaratixDownloadManager
//
namespace SoftwareDownloadManager
{
	public partial class formMain : Form
	{
        /// <summary>
        /// Builds one help string with one line per switch. Each switch name comes from a constant
        /// and is shown with a leading "/". The {0:s} specifier has no effect on a string argument,
        /// because string does not implement IFormattable, so the constant's text is inserted
        /// unchanged.
        /// </summary>
        private void DisplayCommandLineArguments()
        {
            // The leading and trailing empty strings add nothing to the text. The argument after
            // the concatenation is the dialog caption.
            MessageBox.Show( "" +

            String.Format("/{0:s} - launch SDM in Personal mode to download and install latest QuaraTixs in automode\n", constArg_Auto) +
            String.Format("/{0:s} - launch SDM in Personal mode to download and install latest QuaraTixs in automode\n", constArg_AutoMyPC) +
            String.Format("/{0:s} - launch SDM in Product mode to download relevant QuaraTixs from the default configuration in automode\n", constArg_AutoAll) +
            String.Format("/{0:s} - launch SDM in BuildDriverPack mode to build relevant QuaraTixs from the BDP configuration in automode\n", constArg_AutoBuild) +
            
            String.Format("/{0:s}[file] - loads the specified Product Configuration File\n", constArg_File) +

            String.Format("/{0:s} - overrides automode action to download only\n", constArg_DownOnly) +
            String.Format("/{0:s} - overrides automode action to download and unpack\n", constArg_DownUnpack) +
            String.Format("/{0:s} - overrides automode action to download and install\n", constArg_DownInstall) +

            String.Format("/{0:s} - overrides automode selection to category is recommend\n", constArg_SelectRecomm) +            
            String.Format("/{0:s} - overrides automode selection to category is critical\n", constArg_SelectCritical) +
            String.Format("/{0:s} - overrides automode selection to SSM compliant is true\n", constArg_SelectSSMComp) +
            String.Format("/{0:s} - overrides automode selection to remote release date newer than local\n", constArg_SelectUpdate) +
            String.Format("/{0:s} - overrides automode selection to the newest sp on remote and local\n", constArg_SelectLatest) +

            String.Format("/{0:s} - forces SDM to use http protocol\n", constArg_ForceHttp) +
            String.Format("/{0:s} - forces SDM to use https protocol\n", constArg_ForceHttps) +
            String.Format("/{0:s} - forces SDM to use ftp protocol\n", constArg_ForceFtp) +
            String.Format("/{0:s} - forces SDM to disable Background Intelligent Transfer Service\n", constArg_DisableBITS) +
            
            String.Format("/{0:s} - switch to using EEP catalog\n", constArg_UseAlternateUpdateFile1) +
            String.Format("/{0:s} - launch SDM in Update mode to dump QuaraTix installed status report\n", constArg_AutoReport) +
            String.Format("/{0:s} - launch SDM minimized\n", constArg_RunMinimized) +
            String.Format("/{0:s} - launch SDM hidden\n", constArg_RunHidden) +
            String.Format("/{0:s}[splist] - launch SDM and download QuaraTixs in text file\n", constArg_QuaraTixList) +
            "",
                "IXVEVO Command-line Switches");
        }
        /// <summary>
        /// Shows a fixed text list of key combinations and what they do. Nothing here binds the
        /// keys, so this text has to be kept in step with the key handling by hand.
        /// </summary>
        private void DisplayEasterEggs()
        {
            MessageBox.Show(
                
                "" +
                "F1                 Display SDM User Guide.\n" +

                "Ctrl-Alt-D         Simulate deliverable DPB Compliance\n" +
                "Ctrl-Alt-S         Stop Driver Pack Build to give time to stage Unpack directory\n" +
                "Ctrl-Alt-U         DO NOT UNPACK but stage unpacks for Driver Pack Build\n" +                
                "Ctrl-Alt-X         Export QuaraTix List to csv file (alternate to Ctrl-Shift-X)\n" +
                
                "Ctrl-Shift-A       Save different log files per SDM session\n" +
                "Ctrl-Shift-C       Toggle catalog download\n" +
                "Ctrl-Shift-D       Reset Catalog\n" +
                "Ctrl-Shift-E       Toggle interface\n" +
                "Ctrl-Shift-F       Toggle using FTP HTTP proxy workaround\n" +
                "Ctrl-Shift-G       Toggle replacing FTP URLs with HTTP\n" +
                "Ctrl-Shift-H       Toggle replacing FTP URLs with HTTPS\n" +
                
                "Ctrl-Shift-I       Display system information\n" +
                "Ctrl-Shift-J       Toggle allowing BIOS QuaraTix auto installs\n" +
                "Ctrl-Shift-K       Toggle allowing Firmware QuaraTix auto installs\n" +

                "Ctrl-Shift-L       Display log file in notepad\n" +
                "Ctrl-Shift-M       Find models\n" +
                "Ctrl-Shift-N       Display active override settings\n" +
                "Ctrl-Shift-O       Generate sample override file\n" +
                "Ctrl-Shift-P       Keep connection alive\n" +
                "Ctrl-Shift-R       Restart application\n" +
                "Ctrl-Shift-U       QuaraTixs Update (debug mode)\n" +
                "Ctrl-Shift-X       Export QuaraTix List to csv file\n" +
                "Ctrl-Shift-Y       List command-line switches\n" +
                "Ctrl-Shift-Z       Display list of key commands\n" +

                "Ctrl-Shift-Alt-A   (Update mode) Compare CVA and catalog hardware Ids.\n" +
                "Ctrl-Shift-Alt-C   (Update mode) Display CVA File of selected items\n" +
                "Ctrl-Shift-Alt-D   (Update mode) Run and display install status again\n" +
                "Ctrl-Shift-Alt-F   (Update mode) Display CVA directory variable values\n" +
                "Ctrl-Shift-Alt-I   (Update mode) Display trace of install status\n" +
                "Ctrl-Shift-Alt-S   (Update mode) Display list of system ids supported\n" +
                "Ctrl-Shift-Alt-V   (Update mode) Display list of devices supported\n" +
                
                "",
                constHPCaption);
        }
        /// <summary>
        /// Asks the override object for a printable summary of its settings. A null or empty
        /// summary is taken to mean no overrides are active.
        /// </summary>
        private void DisplayActiveOverrides()
        {
            string strOverrideSettings;
            m_ocOverrideClass.GetOverrideSettings(out strOverrideSettings);
            if (!String.IsNullOrEmpty(strOverrideSettings))
            {
                MessageBox.Show(strOverrideSettings, constHPCaption);
                // Deleting is offered only after the active settings have been shown.
                DialogResult r = MessageBox.Show("Would you like to delete the SDM override file?", "Prompt", MessageBoxButtons.YesNo);
                if (DialogResult.Yes == r)
                {
                    m_ocOverrideClass.DeleteOverrideFile();
                    // After the delete call, the code checks the file again instead of assuming it
                    // worked. If the file still exists, the method ends without any further
                    // message.
                    if (!m_ocOverrideClass.OverrideFileExists)
                    {
                        r = MessageBox.Show("Override file has been deleted. Would you like to close SDM?", "Prompt", MessageBoxButtons.YesNo);
                        if (DialogResult.Yes == r)
                        {
                            // Close() raises the form's closing events, so any closing logic the
                            // form has still runs.
                            Close();
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show("No overrides are currently active.", constHPCaption);
            }
        }
        /// <summary>
        /// Order matters: the settings file is copied into place if needed, then read, and only
        /// then is the recent-files menu filled from what was read. Any exception is logged and
        /// swallowed, so a failure in an early step skips the later ones. For example, if the copy
        /// throws, neither the settings nor the menu are loaded.
        /// </summary>
        private void ReadApplicationSettings()
        {
            string strTag = "ReadApplicationSettings()";
            m_logClass.LogRoutineIn(strTag);
            try
            {
                m_scSettingsClass.CopySettingsFileIfNecessary();
                m_scSettingsClass.ReadSettingsFromSettingsFile();
                // ReadMRUListSettings only appends to the menu and never clears it. Calling this
                // method twice therefore lists each recent file twice.
                ReadMRUListSettings();
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strTag, e.Message));
            }
            m_logClass.LogRoutineOut(strTag);
        }
        /// <summary>
        /// Rebuilds the settings store, writes the current settings, adds every recent-file menu
        /// entry from top to bottom, and flushes last. Exceptions are logged and swallowed, so a
        /// failure partway through skips the flush.
        /// </summary>
        private void SaveApplicationSettings()
        {
            string strTag = "SaveApplicationSettings()";
            m_logClass.LogRoutineIn(strTag);
            try
            {
                m_scSettingsClass.CreateSettingsDatabase();
                // The flag is true only when the application is in PersonalMode.
                m_scSettingsClass.SaveSettingsFromSettingsFile(m_ascAppStateClass.AppMode == AppStateClass.eAppMode.PersonalMode);
                // Entries are added in menu order, so the newest file (index 0) is added to the
                // store first.
                foreach (ToolStripItem o in toolStripMenuItem_RecentConfigurationFiles.DropDownItems)
                {
                    // DoEvents pumps pending window messages on each pass. This keeps the UI
                    // responsive, but it also lets other event handlers run in the middle of the
                    // save.
                    Application.DoEvents();
                    this.Update();
                    // ToString() on a ToolStripItem returns its Text, which holds the file name.
                    m_scSettingsClass.AddFilenameToMRUList(o.ToString());
                }
                m_scSettingsClass.FlushToSettingsFile();
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strTag, e.Message));
            }
            m_logClass.LogRoutineOut(strTag);
        }
        
        /// <summary>
        /// Puts strFilename at the top of the recent-files menu. It then removes any older entries
        /// with the same name and caps the list at 10 items.
        /// </summary>
        private void AddFilenameToMruList(String strFilename)
        {
            string strTag = "AddFilenameToMruList()";
            m_logClass.LogRoutineIn(strTag);
            try
            {
                // Add appends the new item at the end and returns it, so the click handler can be
                // attached before the item is moved.
                ToolStripItem p = toolStripMenuItem_RecentConfigurationFiles.DropDownItems.Add(strFilename);
                p.Click += toolStripMenuItem_MruList_Click;
                // The just-added item is the last one, so this removal detaches it from the end.
                // The Insert below can then place it at index 0, and it is not left in two places.
                toolStripMenuItem_RecentConfigurationFiles.DropDownItems.RemoveAt(toolStripMenuItem_RecentConfigurationFiles.DropDownItems.Count - 1);
                toolStripMenuItem_RecentConfigurationFiles.DropDownItems.Insert(0, p);
                // With only the new entry present, there is nothing to deduplicate or trim.
                if (toolStripMenuItem_RecentConfigurationFiles.DropDownItems.Count > 1)
                {
                    // Every later entry whose text equals the new top entry is removed, so
                    // reopening a file moves it to the top. Example: the menu [b, a, c] plus a
                    // becomes [a, b, a, c] and then [a, b, c]. The comparison is exact string
                    // equality, so paths that differ only in letter case both stay.
                    for (int i = 1; i < toolStripMenuItem_RecentConfigurationFiles.DropDownItems.Count; i++)
                    {
                        if (toolStripMenuItem_RecentConfigurationFiles.DropDownItems[0].ToString() == toolStripMenuItem_RecentConfigurationFiles.DropDownItems[i].ToString())
                        {
                            toolStripMenuItem_RecentConfigurationFiles.DropDownItems.RemoveAt(i);
                            // RemoveAt shifts the following items down one slot. Stepping i back
                            // makes the next pass look at the item that moved into slot i.
                            i--;
                        }
                    }
                    // Removes items from index 10 onward, which are the oldest. Example: 12
                    // entries lose index 10 twice and end with 10.
                    while (toolStripMenuItem_RecentConfigurationFiles.DropDownItems.Count > 10)
                    {
                        toolStripMenuItem_RecentConfigurationFiles.DropDownItems.RemoveAt(10);
                    }
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strTag, e.Message));
            }
            m_logClass.LogRoutineOut(strTag);
        }
        /// <summary>
        /// Walks the settings store's recent-file names with a first/next pair and appends each
        /// name to the menu with the shared click handler. The first null or empty name ends the
        /// walk, so any names after it are not loaded.
        /// </summary>
        private void ReadMRUListSettings()
        {
            string strTag = "ReadMRUListSettings()";
            m_logClass.LogRoutineIn(strTag);
            try
            {
                String strFilename = m_scSettingsClass.GetFirstFilenameInMRUList();
                while (!String.IsNullOrEmpty(strFilename))
                {
                    Application.DoEvents();
                    this.Update();
                    // Names are appended, so the first name returned by the store becomes the top
                    // menu entry.
                    ToolStripItem p = toolStripMenuItem_RecentConfigurationFiles.DropDownItems.Add(strFilename);
                    p.Click += toolStripMenuItem_MruList_Click;
                    strFilename = m_scSettingsClass.GetNextFilenameInMRUList();
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strTag, e.Message));
            }
            m_logClass.LogRoutineOut(strTag);
        }
        /// <summary>
        /// The steps must run in this order. The configuration is loaded first, because the column
        /// list and the OS and language filters used below come from it. The trees are built before
        /// LoadCheckedNodePaths, because the stored paths are matched against tree nodes. Any
        /// exception is logged, and the remaining steps are skipped.
        /// </summary>
        private void OpenProductConfiguration(String strConfigurationFilename)
        {
            String strTag = "OpenProductConfiguration()";
            m_logClass.LogRoutineIn(strTag);
            try
            {
                m_ccConfigurationClass.OpenProductConfiguration(strConfigurationFilename);
                SetDownloadLogon();
                // Both list views get the same selected columns from the configuration.
                m_ccConfigurationClass.CreateColumnsInListViews(listView_RemoteQuaraTixs, m_ccConfigurationClass.m_listSelectedColumnNames);
                m_ccConfigurationClass.CreateColumnsInListViews(listView_LocalQuaraTixs, m_ccConfigurationClass.m_listSelectedColumnNames);

                // Building the tree reads m_listOSFilter and m_listLanguageFilter, so it sees the
                // filters of the configuration opened just above.
                FillQuaraTixsTreeView();
                FillQuaraTixsForMyPCTreeView();

                ClearListViews();

                // don't allow dirty flag to be set
                // while loading checked nodes
                m_bAllowDirtyFlagSet = false;
                // The finally block turns dirty marking back on even if the load throws. Without
                // it, later edits would never mark the configuration as changed.
                try
                {
                    LoadCheckedNodePaths();
                }
                finally
                {
                    m_bAllowDirtyFlagSet = true;
                }

                // The application state moves to CatalogLoaded only after the trees have been
                // built and the selections re-applied.
                SetApplicationState(enumApplicationState.CatalogLoaded);

                DisplayConfigurationInfo();

                ResetApplyButton();
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strTag, e.Message));
            }
            m_logClass.LogRoutineOut(strTag);
        }        
        /// <summary>
        /// Saves only when the configuration is dirty and has a file name; with no file name,
        /// nothing is saved even if it is dirty. The default configuration file is saved without
        /// asking. Any other file is saved only if the user agrees, and declining leaves it unsaved
        /// here.
        /// </summary>
        private void SaveProductConfigurationIfNecessary()
        {
            String strTag = "SaveProductConfigurationIfNecessary()";
            m_logClass.LogRoutineIn(strTag);
            try
            {
                if (m_ccConfigurationClass.Dirty && !String.IsNullOrEmpty(m_ccConfigurationClass.Filename))
                {
                    // don't bug the user with this if the product configuration file is the default
                    if (m_ccConfigurationClass.Filename != m_ccConfigurationClass.DefaultFilename)
                    {
                        if (PromptMessage(MessageBoxStrings.constPrompt_SaveConfiguration, constHPCaption))
                        {
                            m_ccConfigurationClass.SaveProductConfiguration(m_ccConfigurationClass.Filename);
                        }
                    }
                    else
                    {
                        // Saving under the default name happens silently, with no prompt.
                        m_ccConfigurationClass.SaveProductConfiguration(m_ccConfigurationClass.DefaultFilename);
                    }
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strTag, e.Message));
            }
            m_logClass.LogRoutineOut(strTag);
        }
        /// <summary>
        /// Re-applies the configuration's selected products as checks in the tree. Check handling
        /// is turned off, existing checks are cleared, and painting of the tree and both list views
        /// is suspended. The stored paths are then collected and resolved one by one from the tree
        /// root. The EndUpdate calls and the reset of HandleAfterCheck sit after the catch, so they
        /// still run after a logged exception.
        /// </summary>
        private void LoadCheckedNodePaths()
        {
            String strTag = "LoadCheckedNodePaths()";
            m_logClass.LogRoutineIn(strTag);            
            try
            {
                // HandleAfterCheck is false while checks are cleared and re-applied, and set back
                // to true at the end.
                m_ascAppStateClass.HandleAfterCheck = false;

                ClearAllCheckedNodes();

                triStateTreeView_QuaraTixs.BeginUpdate();
                listView_AvailableQuaraTixs.BeginUpdate();
                listView_LocalQuaraTixs.BeginUpdate();

                // It's important to copy off the list,
                // as it will be changed during load.
                List<string> paths = new List<string>();
                // The first/next pair walks the configuration's selected products. The first null
                // or empty string ends the walk.
                String strSelectedProduct = m_ccConfigurationClass.GetFirstSelectedProduct();
                while (!String.IsNullOrEmpty(strSelectedProduct))
                {
                    Application.DoEvents();
                    this.Update();
                    paths.Add(strSelectedProduct);
                    strSelectedProduct = m_ccConfigurationClass.GetNextSelectedProduct();
                }
                String[] items = paths.ToArray();

                String strOriginalMessage = toolStripStatusLabel1.Text;
                for (int i = 0; i < items.Length; i++)
                {
                    // Shows progress such as "Products selected 3 of 12", counting from 1.
                    toolStripStatusLabel1.Text = String.Format("Products selected {0:d} of {1:d}", (i + 1), items.Length);
                    Application.DoEvents();
                    this.Update();

                    // Passing null starts each path from the tree's top-level nodes.
                    FindNodePath(items[i], null);
                }
                toolStripStatusLabel1.Text = strOriginalMessage;
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strTag, e.Message));
            }
            listView_LocalQuaraTixs.EndUpdate();
            listView_AvailableQuaraTixs.EndUpdate();
            triStateTreeView_QuaraTixs.EndUpdate();
            m_ascAppStateClass.HandleAfterCheck = true;
            m_logClass.LogRoutineOut(strTag);
        }
        /// <summary>
        /// Walks strPathProperty through the tree the same way as the private overload. When the
        /// path runs out at a node, it checks every child of that node whose text equals Os, not
        /// the node itself. Os is passed along unchanged on each recursive call.
        /// </summary>
        public void FindNodePath(String Os, String strPathProperty, TreeNode Node)
        {
            string strTag = "FindNodePath()";
            try
            {
                TreeNodeCollection strNodes;
                // A null Node means the search starts at the tree's top-level nodes. Otherwise it
                // searches that node's children.
                if (Node == null)
                {
                    strNodes = triStateTreeView_QuaraTixs.Nodes;
                }
                else
                {
                    strNodes = Node.Nodes;
                }
                // The path is split at the first backslash. Example: "Line\Family\Model" gives
                // Part "Line" and remainder "Family\Model". A backslash at position 0 does not
                // count as a separator, so "\X" is matched as the whole text "\X".
                if (!String.IsNullOrEmpty(strPathProperty))
                {
                    int slashPosition;
                    String Part;
                    String remainder;
                    
                    slashPosition = strPathProperty.IndexOf('\\');
                    if (slashPosition > 0)
                    {
                        Part = strPathProperty.Substring(0, slashPosition);
                        remainder = strPathProperty.Substring(slashPosition + 1);
                    }
                    else
                    {
                        Part = strPathProperty;
                        remainder = "";
                    }
                    // Only the first child whose text equals Part is used, and break ignores later
                    // duplicates. If no child matches, nothing is checked and no error is raised.
                    foreach (TreeNode Child in strNodes)
                    {
                        Application.DoEvents();
                        this.Update();
                        if (Part == Child.Text)
                        {
                            // A matching node that has children is descended into. A matching leaf
                            // is checked at once, even if part of the path is left; for example,
                            // "A\B\C" where B has no children checks B and ignores "C".
                            if (Child.Nodes.Count > 0)
                            {
                                // The model link is loaded before expanding and recursing. This
                                // swaps a placeholder child for real OS nodes, so the next path
                                // part can match them.
                                LoadModelLinkIfNecessary(Child);
                                Child.Expand();
                                FindNodePath(Os, remainder, Child);
                                break;
                            }
                            else
                            {
                                // m_bLoadingCheckedNodePaths is true only for the length of this
                                // SetChecked call.
                                m_bLoadingCheckedNodePaths = true;
                                ((TriStateTreeView)Child.TreeView).SetChecked(Child, TriStateTreeView.CheckState.Checked);
                                m_bLoadingCheckedNodePaths = false;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // The path has run out. If Node is null, the path was empty from the start and
                    // nothing is checked.
                    if(Node != null)
                    { 
                        m_bLoadingCheckedNodePaths = true;
                        foreach (TreeNode nd in Node.Nodes)
                        {
                            // Every child whose text equals Os is checked, not just the first.
                            if (nd.Text == Os)
                            {
                                ((TriStateTreeView)Node.TreeView).SetChecked(nd, TriStateTreeView.CheckState.Checked);
                            }
                        }
                        m_bLoadingCheckedNodePaths = false;
                    }
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strTag, e.Message));
            }
        }
        /// <summary>
        /// This overload is used by LoadCheckedNodePaths and checks the node the path ends on.
        /// Example: "Line\Family", where Family has children, recurses into Family with an empty
        /// remainder and then checks Family itself.
        /// </summary>
        private void FindNodePath(String strPathProperty, TreeNode Node)
        {
            string strTag = "FindNodePath()";
            try
            {
                TreeNodeCollection strNodes;
                if (Node == null)
                {
                    strNodes = triStateTreeView_QuaraTixs.Nodes;
                }
                else
                {
                    strNodes = Node.Nodes;
                }                
                if (!String.IsNullOrEmpty(strPathProperty))
                {
                    int slashPosition;
                    String Part;
                    String remainder;

                    // Same split as the other overload: the text before the first backslash is
                    // matched, and the rest is passed down. A backslash at position 0 is not
                    // treated as a separator.
                    slashPosition = strPathProperty.IndexOf('\\');
                    if (slashPosition > 0)
                    {
                        Part = strPathProperty.Substring(0, slashPosition);
                        remainder = strPathProperty.Substring(slashPosition + 1);
                    }
                    else
                    {
                        Part = strPathProperty;
                        remainder = "";
                    }
                    // The first child with matching text wins. A matching leaf is checked even if
                    // part of the path is left over.
                    foreach (TreeNode Child in strNodes)
                    {
                        Application.DoEvents();
                        this.Update();
                        if (Part == Child.Text)
                        {
                            if (Child.Nodes.Count > 0)
                            {
                                LoadModelLinkIfNecessary(Child);
                                Child.Expand();
                                FindNodePath(remainder, Child);
                                break;
                            }
                            else
                            {
                                m_bLoadingCheckedNodePaths = true;
                                ((TriStateTreeView)Child.TreeView).SetChecked(Child, TriStateTreeView.CheckState.Checked);
                                m_bLoadingCheckedNodePaths = false;
                                break;
                            }
                        }
                    }                                        
                }
                else
                {
                    // An empty remainder below the root means the path ended on this node, so the
                    // node itself is checked. An empty path at the root checks nothing.
                    if (Node != null)
                    {
                        m_bLoadingCheckedNodePaths = true;
                        ((TriStateTreeView)Node.TreeView).SetChecked(Node, TriStateTreeView.CheckState.Checked);
                        m_bLoadingCheckedNodePaths = false;
                    }
                }                
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strTag, e.Message));
            }
        }        
        /// <summary>
        /// Rebuilds the window title and records the dirty state. For a named, non-default file the
        /// title is the application name, "- ", the file name without folder, and "*" when dirty.
        /// Example: a dirty C:\cfg\x.xml gives "&lt;name&gt;- x.xml*". While m_bAllowDirtyFlagSet
        /// is false, the title shows no "*" and Dirty is left as it was.
        /// </summary>
        private void SetDirtyConfiguration(bool bDirtyConfiguration)
        {
            String strTag = "SetDirtyConfiguration()";
            try
            {
                if (!String.IsNullOrEmpty(m_ccConfigurationClass.Filename))
                {
                    if (m_ccConfigurationClass.Filename != m_ccConfigurationClass.DefaultFilename)
                    {
                        string strFileName = Path.GetFileName(m_ccConfigurationClass.Filename);
                        Text = String.Format("{0:s}- {1:s}{2:s}",
                            constApplicationName,
                            strFileName,
                            (bDirtyConfiguration && m_bAllowDirtyFlagSet) ? "*" : "");
                    }
                    else
                    {
                        Text = String.Format("{0:s}", constApplicationName);
                    }
                }
                else
                {
                    Text = String.Format("{0:s}", constApplicationName);
                }
                if (m_bAllowDirtyFlagSet)
                {
                    m_ccConfigurationClass.Dirty = bDirtyConfiguration;
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strTag, e.Message));
            }
        }
        /// <summary>
        /// Rebuilds the product tree from catalog rows in the order product line, family, model,
        /// then OS and language. nodeCurrent is the parent that new rows are added under, and
        /// nodeRoot is the last node added. After each level's loop, both are stepped back up one
        /// level. Each node's Name records its level kind and its Tag holds the row id. In a driver
        /// pack build with a new enough schema, models are filtered and empty branches are pruned
        /// afterward.
        /// </summary>
        private void FillQuaraTixsTreeView()
        {
            String strTag = "FillQuaraTixsTreeView()";
            TreeNode nodeRoot      = null;
            TreeNode nodeCurrent   = null;
            m_logClass.LogRoutineIn(strTag);
            try
            {
                this.UseWaitCursor = true;
                triStateTreeView_QuaraTixs.BeginUpdate();

                // With no catalog object, the tree is not cleared and keeps its old nodes.
                if (m_ccCatalogClass != null)
                {
                    triStateTreeView_QuaraTixs.Nodes.Clear();

                    DataRowCollection drcProductLineRows = m_ccCatalogClass.GetProductLineRows();
                    if (drcProductLineRows != null)
                    {
                        foreach (DataRow rowProductLine in drcProductLineRows)
                        {
                            Application.DoEvents();
                            this.Update();

                            // The trimmed Name column becomes the node text, and the trimmed id
                            // goes into Tag as a string.
                            String strProductLineName = rowProductLine["Name"].ToString().Trim();
                            String strProductLineId = rowProductLine["ProductLine_Id"].ToString().Trim();
                            nodeRoot = triStateTreeView_QuaraTixs.Nodes.Add(strProductLineName);
                            nodeRoot.Tag = strProductLineId;
                            nodeRoot.Name = "ProductLine";
                            nodeCurrent = nodeRoot;
                            // nodeCurrent is now this product line, so each family row is added
                            // under it.
                            foreach (DataRow rowProduct in m_ccCatalogClass.GetProductFamilyRowsUnderProductLine(strProductLineId))
                            {
                                Application.DoEvents();
                                this.Update();

                                String strProductFamilyName = rowProduct["Name"].ToString().Trim();
                                String strProductFamilyId = rowProduct["ProductFamily_Id"].ToString().Trim();
                                nodeRoot = nodeCurrent.Nodes.Add(strProductFamilyName);
                                nodeRoot.Tag = strProductFamilyId;
                                nodeRoot.Name = "ProductFamily";
                                nodeCurrent = nodeRoot;
                                foreach (DataRow rowModel in m_ccCatalogClass.GetProductModelRowsUnderProductFamily(strProductFamilyId))
                                {
                                    Application.DoEvents();
                                    this.Update();

                                    String strModelName = rowModel["Name"].ToString().Trim();
                                    // Legacy catalogs store the real ProductModel_Id in the
                                    // model's Tag. Other catalogs store "-1" here and put the
                                    // row's Id in the placeholder child's Tag, which
                                    // LoadModelLinkIfNecessary later turns into a model index.
                                    String strModelId = m_ccCatalogClass.IsLegacyCatalog ? rowModel["ProductModel_Id"].ToString().Trim() : "-1";
                                    
                                    // check if this is a driver pack build, then filter only dpb compliant devices...
                                    if (m_ascAppStateClass.BuildDriverPack &&
                                        m_ccCatalogClass.IsNewerOrEqualVersion(m_ccCatalogClass.SchemaVersion, "1.0.0.9"))
                                    {
                                        if (m_ccCatalogClass.HasModelDpbCompliantField)
                                        {
                                            try
                                            {
                                                string strDpbCompliant = rowModel["DPBCompliant"].ToString().Trim();
                                                // Accepted values, ignoring case, are Y, True, T,
                                                // Yes and 1. For example, "yes" is accepted, while
                                                // "N" or an empty value skips the model.
                                                if ((String.Compare(strDpbCompliant, "Y", true) == 0 ||
                                                     String.Compare(strDpbCompliant, "True", true) == 0 ||
                                                        String.Compare(strDpbCompliant, "T", true) == 0 ||
                                                            String.Compare(strDpbCompliant, "Yes", true) == 0 ||
                                                                String.Compare(strDpbCompliant, "1", true) == 0))
                                                {

                                                    m_logClass.LogStatus(String.Format("DPB Compliant Model [{0:s}] found.", strModelName));

                                                    // found dpb compliant model
                                                }
                                                else
                                                {
                                                    // The continue runs before any node is added, so
                                                    // nodeCurrent stays on the family for the next model
                                                    // row.
                                                    continue;
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            continue;
                                        }
                                    }

                                    nodeRoot = nodeCurrent.Nodes.Add(strModelName);
                                    nodeRoot.Tag = strModelId;
                                    nodeRoot.Name = "ProductModel";
                                    nodeCurrent = nodeRoot;
                                    // Legacy catalogs build the OS and language nodes right away.
                                    // Other catalogs defer them behind a placeholder.
                                    if (m_ccCatalogClass.IsLegacyCatalog)
                                    {
                                        foreach (DataRow rowOS in m_ccCatalogClass.GetOSRowsUnderProductModel(strModelId))
                                        {
                                            Application.DoEvents();
                                            this.Update();

                                            String strOsName = m_ccCatalogClass.GetOperatingSystemName(rowOS["Id"].ToString());
                                            String strOsId = rowOS["OS_Id"].ToString();

                                            // An empty OS filter allows every OS. Otherwise the OS
                                            // name must appear in the filter list.
                                            if (m_ccConfigurationClass.m_listOSFilter.Count == 0 ||
                                                m_ccConfigurationClass.m_listOSFilter.Contains(strOsName))
                                            {
                                                nodeRoot = nodeCurrent.Nodes.Add(strOsName);
                                                nodeRoot.Tag = strOsId;
                                                nodeRoot.Name = "OperatingSystem";
                                                nodeCurrent = nodeRoot;
                                                foreach (DataRow rowLang in m_ccCatalogClass.GetLangRowsUnderOS(strOsId))
                                                {
                                                    Application.DoEvents();
                                                    this.Update();

                                                    String strLangName = m_ccCatalogClass.GetLanguageName(rowLang["Id"].ToString());
                                                    String strLangId = rowLang["Lang_Id"].ToString();

                                                    if (m_ccConfigurationClass.m_listLanguageFilter.Count == 0 ||
                                                        m_ccConfigurationClass.m_listLanguageFilter.Contains(strLangName))
                                                    {
                                                        nodeRoot = nodeCurrent.Nodes.Add(strLangName);
                                                        nodeRoot.Tag = strLangId;
                                                        nodeRoot.Name = "Language";
                                                    }
                                                }
                                                // Step-up: nodeRoot is either the last language
                                                // added or, if none were added, the OS node itself.
                                                // One Parent step takes it from a language back to
                                                // the OS node, and the next line moves nodeCurrent
                                                // to the model. Trace: under model M, OS W gets
                                                // languages en and fr, so nodeRoot goes fr→W and
                                                // nodeCurrent becomes M.
                                                if (nodeCurrent.Nodes.Count > 0)
                                                {
                                                    nodeRoot = nodeRoot.Parent;
                                                }
                                                nodeCurrent = nodeRoot.Parent;
                                            }
                                        }
                                        // The same step-up one level higher. If an OS was added,
                                        // nodeRoot moves from it to the model. If none were added,
                                        // nodeRoot is the model already. Either way, nodeCurrent
                                        // ends on the family.
                                        if (nodeCurrent.Nodes.Count > 0)
                                        {
                                            nodeRoot = nodeRoot.Parent;
                                        }
                                        nodeCurrent = nodeRoot.Parent;
                                    }
                                    else
                                    {
                                        // Gives the model one child named PLACEHOLDER, tagged with
                                        // the model row's Id, so the OS rows do not have to be
                                        // loaded now.
                                        nodeRoot = nodeCurrent.Nodes.Add("PLACEHOLDER");
                                        nodeRoot.Tag = rowModel["Id"].ToString();
                                        nodeRoot.Name = "OperatingSystem";
                                        // The placeholder was just added, so Count is at least 1.
                                        // nodeRoot therefore returns to the model and nodeCurrent
                                        // to the family.
                                        if (nodeCurrent.Nodes.Count > 0)
                                        {
                                            nodeRoot = nodeRoot.Parent;
                                        }
                                        nodeCurrent = nodeRoot.Parent;
                                    }
                                }
                                // Steps back from the last model added (or from the family, if
                                // none was added) so that nodeCurrent ends on the product line.
                                if (nodeCurrent.Nodes.Count > 0)
                                {
                                    nodeRoot = nodeRoot.Parent;
                                }
                                nodeCurrent = nodeRoot.Parent;
                            }
                            // Steps back from the last family so that nodeCurrent becomes the
                            // top-level parent, which is null, before the next product line row.
                            if (nodeCurrent.Nodes.Count > 0)
                            {
                                nodeRoot = nodeRoot.Parent;
                            }
                            nodeCurrent = nodeRoot.Parent;
                        }                        
                    }
                } // if catalog loaded

                // Pruning runs only in driver pack builds with the same schema check, because only
                // then can models have been filtered out. Top-level nodes are visited from last to
                // first, so removing one does not shift the indexes still to be visited.
                if (m_ascAppStateClass.BuildDriverPack &&
                    m_ccCatalogClass.IsNewerOrEqualVersion(m_ccCatalogClass.SchemaVersion, "1.0.0.9"))
                {
                    for (int i = triStateTreeView_QuaraTixs.Nodes.Count-1; i >= 0; i--)
                    {
                        // TrimEmptyNodes removes the line's families that have no models, and then
                        // the line itself is removed if nothing is left. Example: a line with an
                        // empty F1 and a non-empty F2 keeps only F2; if both are empty, the line
                        // goes too.
                        TrimEmptyNodes(triStateTreeView_QuaraTixs.Nodes[i]);
                        nodeRoot = triStateTreeView_QuaraTixs.Nodes[i];
                        if (nodeRoot.Nodes.Count == 0)
                        {
                            m_logClass.LogStatus(String.Format("Removing Node [{0:s}][{1:d}]", nodeRoot.Text, nodeRoot.Level));
                            nodeRoot.Remove();
                        }
                    }
                    // An empty tree after pruning means no model passed the DPBCompliant check.
                    if (triStateTreeView_QuaraTixs.Nodes.Count == 0)
                    {
                        ShowAndLogWarningMessage(String.Format("No products are DPB-Compliant."));
                    }
                } 
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strTag, e.Message));
            }
            finally
            {
                // The finally block restores the cursor and resumes painting even after a logged
                // exception.
                this.UseWaitCursor = false;
                triStateTreeView_QuaraTixs.EndUpdate();
            }
            m_logClass.LogRoutineOut(strTag);
        }
        /// <summary>
        /// Acts only on levels 0 and 1. A product line (level 0) passes each of its children to
        /// this method, and a family (level 1) with no children is removed. Deeper nodes are left
        /// untouched. Children are visited from last to first, so removals do not skip any sibling.
        /// </summary>
        private void TrimEmptyNodes(TreeNode Node)
        {
            String strTag = "TrimEmptyNodes()";
            m_logClass.LogRoutineIn(strTag);
            try
            {
                m_logClass.LogStatus(String.Format("Examining Node [{0:s}][{1:d}]", Node.Text, Node.Level));
                if (Node.Level == 0)
                {
                    for (int i = Node.Nodes.Count - 1; i >= 0; i--)
                    {
                        TrimEmptyNodes(Node.Nodes[i]);
                    }
                }
                else if(Node.Level == 1)
                {
                    if (Node.Nodes.Count == 0)
                    {
                        m_logClass.LogStatus(String.Format("Removing Node [{0:s}][{1:d}]", Node.Text, Node.Level));
                        Node.Remove();
                    }
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strTag, e.Message));
            }
            m_logClass.LogRoutineOut(strTag);
        }
        /// <summary>
        /// Only acts on non-legacy catalogs and nodes named ProductModel. In the product tree, a
        /// model whose only child is the placeholder has its detail data loaded using the id in the
        /// placeholder's Tag. Its Tag is then set to the model index and its children are rebuilt.
        /// Once the placeholder is gone, later calls do nothing. If the load fails or the index is
        /// negative, the placeholder stays, and a later call tries again.
        /// </summary>
        private void LoadModelLinkIfNecessary(TreeNode Node)
        {
            String strTag = "LoadModelLinkIfNecessary()";
            m_ascAppStateClass.HandleAfterCheck = false;
            try
            {
                if (Node != null &&
                    !m_ccCatalogClass.IsLegacyCatalog &&
                    Node.Name == "ProductModel")
                {
                    // only expand product model node if in the QuaraTix Tree
                    if (Node.TreeView == triStateTreeView_QuaraTixs)
                    {
                        // The placeholder test requires exactly one child with that text. A model
                        // already expanded, or left with no children, does not match.
                        if (Node.Nodes.Count == 1 && Node.Nodes[0].Text == "PLACEHOLDER")
                        {
                            String strModelId = Node.Nodes[0].Tag.ToString();
                            if (m_ccCatalogClass.LoadModelDetailDatabase(strModelId))
                            {
                                // update index based on model id
                                int modelIndex = m_ccCatalogClass.GetIndexFromModelId(strModelId);
                                // A negative index leaves the placeholder and the Tag unchanged.
                                // On success, the Tag becomes the numeric string that
                                // ExpandProductModelNodeInQuaraTixsTreeView converts back to an
                                // int. Clear removes the placeholder before the real children are
                                // added.
                                if (modelIndex >= 0)
                                {
                                    Node.Tag = modelIndex.ToString();
                                    Node.Nodes.Clear();
                                    ExpandProductModelNodeInQuaraTixsTreeView(Node);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Outside the QuaraTix tree the node's own Tag holds the model id. Only the
                        // detail data is loaded there, and no child nodes are built.
                        String strModelId = Node.Tag.ToString();
                        m_ccCatalogClass.LoadModelDetailDatabase(strModelId);
                    }
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strTag, e.Message));
            }
            m_ascAppStateClass.HandleAfterCheck = true;
        }
        /// <summary>
        /// Builds the OS and language children under a model node whose Tag holds a model index. It
        /// uses the same filters and the same step-up pattern as FillQuaraTixsTreeView.
        /// </summary>
        private void ExpandProductModelNodeInQuaraTixsTreeView(TreeNode ProductModelNode)
        {
            String strTag = "ExpandProductModelNodeInQuaraTixsTreeView()";
            TreeNode nodeRoot       = ProductModelNode;
            TreeNode nodeCurrent    = nodeRoot;
            // The Tag must hold a number. This conversion runs before the try block, so a
            // FormatException goes to the caller instead of being logged here.
            int      iModelIndex    = Convert.ToInt32(ProductModelNode.Tag);
            m_logClass.LogRoutineIn(strTag);
            try
            {
                this.UseWaitCursor = true;
                triStateTreeView_QuaraTixs.BeginUpdate();

                if (m_ccCatalogClass != null)
                {
                    // OS rows are looked up by the model index, and language rows by the model
                    // index together with the OS id. This differs from the id-based lookups used
                    // for legacy catalogs.
                    foreach (DataRow rowOS in m_ccCatalogClass.GetOSRowsUnderProductModel(iModelIndex))
                    {
                        Application.DoEvents();
                        this.Update();

                        String strOsName = m_ccCatalogClass.GetOperatingSystemName(rowOS["Id"].ToString());
                        String strOsId = rowOS["OS_Id"].ToString();

                        // An empty filter allows everything. Otherwise the name must appear in the
                        // configuration's filter list, just as when the tree is first built.
                        if (m_ccConfigurationClass.m_listOSFilter.Count == 0 ||
                            m_ccConfigurationClass.m_listOSFilter.Contains(strOsName))
                        {
                            nodeRoot = nodeCurrent.Nodes.Add(strOsName);
                            nodeRoot.Tag = strOsId;
                            nodeRoot.Name = "OperatingSystem";
                            nodeCurrent = nodeRoot;
                            foreach (DataRow rowLang in m_ccCatalogClass.GetLangRowsUnderOS(iModelIndex, strOsId))
                            {
                                Application.DoEvents();
                                this.Update();

                                String strLangName = m_ccCatalogClass.GetLanguageName(rowLang["Id"].ToString());
                                String strLangId = rowLang["Lang_Id"].ToString();

                                if (m_ccConfigurationClass.m_listLanguageFilter.Count == 0 ||
                                    m_ccConfigurationClass.m_listLanguageFilter.Contains(strLangName))
                                {
                                    nodeRoot = nodeCurrent.Nodes.Add(strLangName);
                                    nodeRoot.Tag = strLangId;
                                    nodeRoot.Name = "Language";
                                }
                            }
                            // Step-up: nodeRoot moves from the last language back to the OS node
                            // (or stays on it if no language was added), and nodeCurrent returns
                            // to the model for the next OS row.
                            if (nodeCurrent.Nodes.Count > 0)
                            {
                                nodeRoot = nodeRoot.Parent;
                            }
                            nodeCurrent = nodeRoot.Parent;
                        }
                    }
                    if (nodeCurrent.Nodes.Count > 0)
                    {
                        nodeRoot = nodeRoot.Parent;
                    }
                    nodeCurrent = nodeRoot.Parent;
                }
                else
                {
                    // With no catalog object, a new placeholder is added whose Tag is the integer
                    // -1 rather than a string. Read through ToString, it gives "-1".
                    nodeRoot = nodeCurrent.Nodes.Add("PLACEHOLDER");
                    nodeRoot.Tag = -1;
                    nodeRoot.Name = "OperatingSystem";
                    if (nodeCurrent.Nodes.Count > 0)
                    {
                        nodeRoot = nodeRoot.Parent;
                    }
                    nodeCurrent = nodeRoot.Parent;
                }
                
            }
            catch (Exception e)
            {
                m_logClass.LogException(String.Format("[{0:s}] - {1:s}", strTag, e.Message));
            }
            finally
            {
                // The cursor and painting are restored even if building the children throws.
                this.UseWaitCursor = false;
                triStateTreeView_QuaraTixs.EndUpdate();
            }
            m_logClass.LogRoutineOut(strTag);
        }        
    }
}
