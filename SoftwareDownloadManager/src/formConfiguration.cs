/*
 * Shows a modal settings dialog whose pages are chosen from a tree, with
 * treeView_setting_AfterSelect moving the chosen page's shared controls into one panel. The pages
 * cover startup options, OS, language and category filters, display columns, download and unpack
 * folders, download threads, the catalog server and the proxy. The caller fills the OS, language,
 * category and column lists through the AddTo methods, sets the public properties, calls
 * ShowDialog, and after an OK result reads the same properties back. The filter and column setters
 * only match items already in the lists, so the lists must be filled first. Most edit handlers
 * enable OK and lower RefreshCode, and Load turns OK off again, so OK starts disabled on each
 * showing. On closing, formConfiguration_FormClosing checks the required fields and, when one is
 * missing, cancels the close and opens the page that holds it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IXVEVO.Libraries.TextLog;

namespace SoftwareDownloadManager
{
    /// <summary>
    /// This is a modal settings dialog. Callers fill the lists and properties, show it, and read
    /// the properties back after OK. RefreshCode is 3 after Load and 2 once anything has been
    /// edited.
    /// </summary>
    public class formConfiguration : Form
    {
        #region Data Members

        private IContainer components;

        /// <summary>
        /// The designer also sets this button's DialogResult to Cancel, so a click closes the
        /// dialog through that setting as well as through button_Cancel_Click.
        /// </summary>
        private Button button_Cancel;

        /// <summary>
        /// The designer sets no DialogResult on this button, so OK closes the dialog only through
        /// button_OK_Click; it stays disabled after Load until a change handler enables it.
        /// </summary>
        private Button button_OK;

        private OpenFileDialog openFileDialogOpenCatalog;

        /// <summary>
        /// Shared by the download and unpack browse buttons, which each set Description and
        /// RootFolder before every ShowDialog call so one use does not carry its title into the
        /// other.
        /// </summary>
        private FolderBrowserDialog folderBrowserDialogDownloads;

        /// <summary>
        /// Its top-level nodes come from five resource entries; InitializeComponent copies each
        /// node's Text into its Name for the top two levels, so SelectedSettingNode can look nodes
        /// up by key.
        /// </summary>
        private TreeView treeView_setting;

        /// <summary>
        /// Holds only the page of the selected node; treeView_setting_AfterSelect clears it and
        /// re-adds that page's controls on every selection.
        /// </summary>
        private Panel panel_setting;

        private GroupBox groupBox_ProxyAuthentication;

        private CheckBox checkBox_ProxyLoginRequired;

        private Label label_ProxyUserName;

        private TextBox textBox_ProxyUserName;

        private CheckBox checkBox_DisplayPassword;

        private Label label_ProxyUserPassword;

        private TextBox textBox_ProxyUserPassword;

        private GroupBox groupBox_ProxyServer;

        /// <summary>
        /// Hidden at Load together with the FTP proxy server box, the FTP port box, label_Ftp and
        /// checkBox_Advanced.
        /// </summary>
        private Label label3;

        private TextBox textBox_FtpServer;

        private Label label_Ftp;

        private MaskedTextBox maskedTextBox_FtpPort;

        private Label label4;

        private Label label_ProxyAddress;

        private Label label_Type;

        /// <summary>
        /// Load checks this when the HTTP and FTP proxy server and port already match, then hides
        /// it; while it is checked the FTP fields copy the HTTP ones and are locked.
        /// </summary>
        private CheckBox checkBox_Advanced;

        private Label label_Port;

        /// <summary>
        /// Read back as HttpProxyServer; leaving the box moves anything from its first colon on
        /// into the port boxes.
        /// </summary>
        private TextBox textBox_HttpServer;

        private Label label_Http;

        private MaskedTextBox maskedTextBox_HttpPort;

        private GroupBox groupBox_ProxyOptions;

        /// <summary>
        /// The three proxy buttons share groupBox_ProxyOptions, and the designer starts with
        /// radioButton_DefaultProxy checked.
        /// </summary>
        private RadioButton radioButton_CustomProxy;

        private RadioButton radioButton_DefaultProxy;

        private RadioButton radioButton_NoProxy;

        private Button button_SelectNoCategory;

        private Button button_SelectAllCategory;

        /// <summary>
        /// Starts with sixteen categories from the resources and gains more through
        /// AddToAvailableCategory; the designer already turns on CheckOnClick for it.
        /// </summary>
        private CheckedListBox checkedListBox_CategoryFilter;

        private Label label_SelectedColumns;

        private Label label_AvailableColumns;

        private Button button_MoveDown;

        private Button button_MoveUp;

        /// <summary>
        /// Its item order is the column order returned by SelectedColumns; the move buttons keep
        /// index 0 in place.
        /// </summary>
        private ListBox listBox_SelectedColumns;

        private Button button_RemoveField;

        private Button button_AddField;

        /// <summary>
        /// Holds the columns not shown; filled by AddToAvailableColumnName and emptied as the
        /// SelectedColumns setter and the add button move names across.
        /// </summary>
        private ListBox listBox_AllColumns;

        private Button button_SelectNoLanguages;

        private Button button_SelectAllLanguages;

        /// <summary>
        /// Filled by AddToAvailableLanguage and kept sorted; CheckOnClick is turned on at Load.
        /// </summary>
        private CheckedListBox checkedListBox_LanguageFilter;

        private Button button_SelectNoOS;

        private Button button_SelectAllOS;

        /// <summary>
        /// Filled by AddToAvailableOS and kept sorted; CheckOnClick is turned on at Load.
        /// </summary>
        private CheckedListBox checkedListBox_OSFilter;

        private GroupBox groupBox_UnpackStructure;

        private Label label_UnpackFolderNote;

        private RadioButton radioButton_UnpackQuaraTixName;

        private RadioButton radioButton_UnpackQuaraTixID;

        /// <summary>
        /// The three unpack buttons sit in groupBox_UnpackStructure, so checking one unchecks the
        /// others and the handlers of both buttons run.
        /// </summary>
        private RadioButton radioButton_UnpackLegacy;

        private Label label_PreviewUnpackDirectory;

        private Label label_PreviewUnpack;

        private TextBox textBox_UnpackDirectory;

        private Button button_SelectUnpackDirectory;

        private Label label_UnpackDirectory;

        private GroupBox groupBox_downloadperformance;

        private Label label_notenumberofdownloads;

        /// <summary>
        /// Limited by the designer to 1 through 5 and starting at 1; exposed as MaxDownloadNum.
        /// </summary>
        private NumericUpDown numericUpDown_downloadsimultanrious;

        private Label label_Numberofdownloads;

        private GroupBox groupBox_DownloadStructure;

        private Label label_PreviewDirectory;

        private Label label_Preview;

        private Label label_DownloadFolderNote;

        private RadioButton radioButton_DescriptionStructure;

        private RadioButton radioButton_PlatformStructure;

        private RadioButton radioButton_FlatStructure;

        /// <summary>
        /// Its TextChanged handler rebuilds the download preview and, under the legacy unpack
        /// layout, copies this text into the visible unpack box.
        /// </summary>
        private TextBox textBox_DownloadDirectory;

        private Button button_SelectDownloadDirectory;

        private Label label_DownloadDirectory;

        /// <summary>
        /// ServerOption 0. Selecting it hides groupBox_UserServer and enables OK without any server
        /// check.
        /// </summary>
        private RadioButton radioButton_HPFTP;

        /// <summary>
        /// ServerOption 1. Selecting it shows groupBox_UserServer and disables OK until a server
        /// check succeeds or another setting changes.
        /// </summary>
        private RadioButton radioButton_UserFTP;

        /// <summary>
        /// Holds the URL, logon type, user name and password controls; radioButton_FileShare lifts
        /// the URL box and the check button out of it.
        /// </summary>
        private GroupBox groupBox_UserServer;

        private GroupBox groupBox_ServerOption;

        private Label label1;

        /// <summary>
        /// Exposed as DownloadURL; button_CheckServer_Click reads it as an FTP URL for user FTP and
        /// as a folder path for file share.
        /// </summary>
        private TextBox textBox_URL;

        private Button button_CheckServer;

        private Label label2;

        /// <summary>
        /// Filled with two entries from the resources; index 0 fills in an anonymous logon and
        /// index 1 unlocks the user and password boxes.
        /// </summary>
        private ComboBox comboBox_LogonType;

        private Label label_user;

        private TextBox textBox_User;

        private Label label_pass;

        private TextBox textBox_Password;

        /// <summary>
        /// ServerOption 2. The URL is checked as a folder on the file system rather than over FTP.
        /// </summary>
        private RadioButton radioButton_FileShare;

        /// <summary>
        /// Each factoryDefault button is added to the panel together with its own page and resets
        /// only that page's settings.
        /// </summary>
        private Button button_factoryDefaultDownload;

        private Button button_factoryDefaultUnpack;

        private Button button_factoryDefaultColumn;

        private Button button_factoryDefaultThread;

        private Button button_factoryDefaultServer;

        private Button button_factoryDefaultProxy;

        private Button button_factoryDefaultOS;

        private Button button_factoryDefaultLanguage;

        private Button button_factoryDefaultCategory;

        private GroupBox groupBox_startup;

        /// <summary>
        /// Filled with three entries from the resources; exposed as OperationModeOnStartup.
        /// </summary>
        private ComboBox comboBox_defaultOperationMode;

        private Label label_defaultOperationMode;

        private CheckBox checkBox_updateQuaratixCatelog;

        private CheckBox checkBox_updateSDM;

        private Button button_factoryDefaultStartup;

        /// <summary>
        /// Holds the unpack path the user chose. While the legacy layout is selected, the visible
        /// unpack box shows the download directory instead. This box keeps the chosen path so it
        /// can be restored when another layout is picked, and UnpackDirectory returns it.
        /// </summary>
        private TextBox textBox_invisible;

        /// <summary>
        /// Added to the panel by both the Download and Unpack pages; a control has one parent, so
        /// it moves to whichever of those pages was opened last.
        /// </summary>
        private Label label_directorySettingNotice;
        /// <summary>
        /// These are column names that cannot be removed from the selected list. It is filled
        /// through AddToRequiredColumnName and cleared on Load.
        /// </summary>
        private List<string> m_listRequiredColumnNames = new List<string>();
        /// <summary>
        /// These are preset proxy values from the caller. FormClosing treats a field still equal to
        /// its preset as not filled in.
        /// </summary>
        private string m_strDefaultHttpProxyServer = "";
        private string m_strDefaultHttpProxyPort = "";
        private string m_strDefaultProxyUserName = "";
        private string m_strDefaultProxyPassword = "";

        /// <summary>
        /// Logging data.
        /// </summary>
        private LogClass m_logClass;

        #endregion

        #region Properties

        /// <summary>
        /// Get/set user preference for download directory.
        /// </summary>
        public string DownloadDirectory
        {
            get { return (textBox_DownloadDirectory.Text); }
            // Raises TextChanged, so setting this after Load lowers RefreshCode and enables OK,
            // and under the legacy unpack layout also copies the path into the visible unpack box.
            set { textBox_DownloadDirectory.Text = value; }
        }

        /// <summary>
        /// Get/set user preference for download server.
        /// </summary>
        public string DownloadURL
        {
            // The file share check appends a backslash and the catalog file name to this text, and
            // the user FTP check appends a slash and the same name.
            get { return (textBox_URL.Text); }
            set { textBox_URL.Text = value; }
        }

        public string DownloadUser
        {
            // Returns whatever the box holds, so with logon type 0 it reads "anonymous", written
            // by the combo box handler.
            get { return textBox_User.Text; }
            set { textBox_User.Text = value; }
        }

        public string DownloadPass
        {
            get { return textBox_Password.Text; }
            set { textBox_Password.Text = value; }
        }

        public int LogonType
        {
            // -1 means nothing is selected. Setting this raises SelectedIndexChanged, and index 0
            // overwrites the user name and password boxes, so set it before DownloadUser and
            // DownloadPass.
            get { return comboBox_LogonType.SelectedIndex; }
            set { comboBox_LogonType.SelectedIndex = value; }
        }

        /// <summary>
        /// The control allows 1 to 5. NumericUpDown throws ArgumentOutOfRangeException for a value
        /// outside that range.
        /// </summary>
        public decimal MaxDownloadNum
        {
            get { return numericUpDown_downloadsimultanrious.Value; }
            // Changing the value raises ValueChanged, which lowers RefreshCode and enables OK.
            set { numericUpDown_downloadsimultanrious.Value = value; }
        }

        /// <summary>
        /// Get/set user preference for directory structure option.
        /// </summary>
        public int StructureOption
        {
            get
            {
                // 0 is flat, 1 platform and 2 description; -1 means none is checked. The setter
                // ignores any other value and leaves the current choice.
                int iOption = -1;
                                
                if (radioButton_FlatStructure.Checked == true)
                {
                    iOption = 0;
                }
                else if (radioButton_PlatformStructure.Checked == true)
                {
                    iOption = 1;
                }
                else if (radioButton_DescriptionStructure.Checked == true)
                {
                    iOption = 2;
                }

                return (iOption);
            }

            set
            {
                // Setting Checked raises CheckedChanged for the button turning off and the one
                // turning on, so the preview is rebuilt and the change flagged.
                switch (value)
                {
                    case 0:
                        {
                            radioButton_FlatStructure.Checked = true;
                            break;
                        }

                    case 1:
                        {
                            radioButton_PlatformStructure.Checked = true;
                            break;
                        }

                    case 2:
                        {
                            radioButton_DescriptionStructure.Checked = true;
                            break;
                        }

                    default:
                        {
                            // Do nothing.
                            break;
                        }
                }
            }
        }

        public string UnpackDirectory
        {
            // Returns the stored path rather than the visible box, so under the legacy layout it
            // still yields the last path chosen, not the download directory.
            get { return textBox_invisible.Text; }
            set
            {
                // Stored first, so the ID and name layout handlers can copy it back into the
                // visible box later.
                textBox_invisible.Text = value;
                
                // Under the legacy layout the visible box mirrors the download directory, while
                // the value itself stays in the hidden box.
                if (radioButton_UnpackLegacy.Checked == true)
                {
                    textBox_UnpackDirectory.Text = textBox_DownloadDirectory.Text;
                }
                else
                {
                    textBox_UnpackDirectory.Text = value;
                }
            }
        }

        public int UnpackStructureOption
        {
            get
            {
                // 0 is legacy, 1 by ID and 2 by name; -1 means none is checked. The setter ignores
                // any other value.
                int iOption = -1;

                if (radioButton_UnpackLegacy.Checked == true)
                {
                    // The legacy value comes from formMain's enum, while the ID and name layouts
                    // use the literals 1 and 2.
                    iOption = (int)formMain.enumDestinationStructureOption.UnpackQuaraTixIntoDownloadSubdirectory;
                }
                else if (radioButton_UnpackQuaraTixID.Checked == true)
                {
                    iOption = 1;
                }
                else if (radioButton_UnpackQuaraTixName.Checked == true)
                {
                    iOption = 2;
                }

                return (iOption);
            }

            set
            {
                // Checking the legacy button runs its handler, which copies the download path into
                // the visible box and locks it; checking either other button copies the stored
                // path back.
                switch (value)
                {
                    case (int)formMain.enumDestinationStructureOption.UnpackQuaraTixIntoDownloadSubdirectory:
                        {
                            radioButton_UnpackLegacy.Checked = true;
                            break;
                        }

                    case 1:
                        {
                            radioButton_UnpackQuaraTixID.Checked = true;
                            break;
                        }

                    case 2:
                        {
                            radioButton_UnpackQuaraTixName.Checked = true;
                            break;
                        }

                    default:
                        {
                            // Do nothing.
                            break;
                        }
                }
            }
        }

        public string OSFilter
        {
            get
            {
                // An empty result means no OS is checked.
                string strFilter = "";

                // Each checked item is followed by a comma, e.g. "Win10,Win11,"; the setter skips
                // the empty piece after the last comma.
                foreach (string strOS in checkedListBox_OSFilter.CheckedItems)
                {
                    strFilter += strOS + ",";
                }

                return (strFilter);
            }

            set
            {
                int iIndex;

                // This only checks items, and items already checked stay checked. To get an exact
                // set, the list has to be cleared first. Names with no match are ignored.
                string[] strOSList = value.Split(',');

                foreach (string strOS in strOSList)
                {
                    if (strOS != "")
                    {
                        // FindString returns the first item that begins with the text, ignoring
                        // case, not only an exact match.
                        if ((iIndex = checkedListBox_OSFilter.FindString(strOS)) >= 0)
                        {
                            checkedListBox_OSFilter.SetItemChecked(iIndex, true);
                        }
                    }
                }
            }
        }

        public string LanguageFilter
        {
            // Uses the same comma-terminated format as OSFilter. Example: with languages A and B
            // checked the result is "A,B,".
            get
            {
                string strFilter = "";

                foreach (string strLanguage in checkedListBox_LanguageFilter.CheckedItems)
                {
                    strFilter += strLanguage + ",";
                }

                return (strFilter);
            }

            set
            {
                int iIndex;

                // Like the OS setter, this only adds checks, matches by prefix and ignores names
                // that are not in the list.
                string[] strLanguageList = value.Split(',');

                foreach (string strLanguage in strLanguageList)
                {
                    if (strLanguage != "")
                    {
                        if ((iIndex = checkedListBox_LanguageFilter.FindString(strLanguage)) >= 0)
                        {
                            checkedListBox_LanguageFilter.SetItemChecked(iIndex, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The string lists the categories that are not checked, each followed by '#'. Example:
        /// with items A, B and C and only B unchecked, the result is "B#". When every category is
        /// checked the result is "".
        /// </summary>
        public string CategoryFilter
        {
            get
            {
                List<string> listUncheckedCategories = new List<string>();
                // Walks every item rather than CheckedItems, since the result lists the unchecked
                // ones.
                for (int i = 0; i < this.checkedListBox_CategoryFilter.Items.Count; i++)
                {
                    if (!this.checkedListBox_CategoryFilter.CheckedItems.Contains(this.checkedListBox_CategoryFilter.Items[i]))
                    {
                        listUncheckedCategories.Add(this.checkedListBox_CategoryFilter.Items[i].ToString());
                    }
                }

                string strFilter = "";

                foreach (string strCategory in listUncheckedCategories)
                {
                    strFilter += strCategory + "#";
                }

                return (strFilter);
            }

            set
            {
                // Everything is checked first so that only the names in value end up unchecked. An
                // empty value therefore leaves all categories checked.
                button_SelectAllCategory_Click(null, null);

                int iIndex;

                // Each '#'-separated piece unchecks the first item beginning with it, ignoring
                // case; an empty piece, such as the one after the final '#', is skipped.
                string[] strCategoryList = value.Split('#');

                foreach (string strCategory in strCategoryList)
                {
                    if (strCategory != "")
                    {
                        if ((iIndex = checkedListBox_CategoryFilter.FindString(strCategory)) >= 0)
                        {
                            checkedListBox_CategoryFilter.SetItemChecked(iIndex, false);
                        }
                    }
                }
            }
        }

        public string SelectedColumns
        {
            get
            {
                string strSelectedColumns = "";

                foreach (string strColumnName in listBox_SelectedColumns.Items)
                {
                    strSelectedColumns += strColumnName + ",";
                }

                // "Supersede" is always present in the result. When it is appended here the
                // separator doubles: with Name and Version selected the result is
                // "Name,Version,,Supersede", and the setter skips the empty piece. IndexOf matches
                // a substring, so any column name containing "Supersede" also counts.
                if (strSelectedColumns.IndexOf("Supersede") == -1)
                {
                    strSelectedColumns += ",Supersede";
                }

                return (strSelectedColumns);
            }

            set
            {
                string strColumnList = value;

                // null, "" and "," all mean no saved layout. In that case every available column
                // is selected except "Supported Languages" and "Supported OS".
                if ((strColumnList != null) && (strColumnList != "") && (strColumnList != ","))
                {
                    string[] strColumnArray = strColumnList.Split(',');

                    foreach (string strColumnName in strColumnArray)
                    {
                        if (strColumnName != "")
                        {
                            int j;
                            // FindString returns the first item that begins with the text,
                            // ignoring case. The given name is added and the matched item removed,
                            // so a name not in the available list is dropped and a name already
                            // moved cannot be added twice.
                            if ((j = listBox_AllColumns.FindString(strColumnName)) >= 0)
                            {
                                listBox_SelectedColumns.Items.Add(strColumnName);
                                listBox_AllColumns.Items.RemoveAt(j);
                            }
                        }
                    }
                }
                else
                {
                    // Use all the columns.

                    for (int i = 0; i < listBox_AllColumns.Items.Count; i++)
                    {
                        if ((listBox_AllColumns.Items[i].ToString() != "Supported Languages") &&
                            (listBox_AllColumns.Items[i].ToString() != "Supported OS"))
                        {
                            // The selected list takes the available list's order here.
                            listBox_SelectedColumns.Items.Add(listBox_AllColumns.Items[i].ToString());
                        }
                    }

                    // After selecting all, the available list is rebuilt to hold only the two
                    // columns left out.
                    listBox_AllColumns.Items.Clear();
                    listBox_AllColumns.Items.Add("Supported Languages");
                    listBox_AllColumns.Items.Add("Supported OS");
                }
            }
        }

        /// <summary>
        /// Get the selected tree node.
        /// </summary>
        public string SelectedSettingNode
        {
            get
            {
                // SelectedNode is null until a node has been selected, and reading Text then
                // throws.
                return (treeView_setting.SelectedNode.Text);
            }

            set
            {
                // Nodes.Find searches node keys (Name) at every level, and indexing [0] throws
                // when no node has that key, so value must be an existing key. The getter returns
                // the node's Text, not its key.
                TreeNode treeNode = treeView_setting.Nodes.Find(value, true)[0];
                // Assigning SelectedNode raises AfterSelect, which rebuilds panel_setting for that
                // page.
                treeView_setting.SelectedNode = treeNode;

                treeView_setting.SelectedNode.EnsureVisible();
                // This takes focus to the tree; the proxy checks in FormClosing call this setter
                // first and focus the offending field afterwards, so that order must be kept.
                treeView_setting.Focus();
            }
        }

        /// <summary>
        /// Gets/sets the refresh requirement.
        /// </summary>
        private int m_iRefreshCode;
        /// <summary>
        /// The setter only ever lowers the value, and a larger value is ignored. Load writes the
        /// field directly to 3, bypassing this rule, and every change handler then assigns 2, so
        /// after Load the value is 3 until any edit drops it to 2. Before Load the field is 0, so
        /// handlers fired by the caller's property setters leave it at 0 until Load resets it.
        /// </summary>
        public int RefreshCode
        {
            get { return (m_iRefreshCode); }
            set
            {
                if (value < m_iRefreshCode)
                {
                    m_iRefreshCode = value;
                }
            }
        }

        /// <summary>
        /// Get/set user preference for server option.
        /// </summary>
        public int ServerOption
        {
            get
            {
                // The three buttons share groupBox_ServerOption, so at most one is checked and the
                // order of the tests does not matter. -1 means none is checked.
                int iOption = -1;

                if (radioButton_HPFTP.Checked == true)
                {
                    iOption = 0;
                }
                if (radioButton_UserFTP.Checked == true)
                {
                    iOption = 1;
                }
                if (radioButton_FileShare.Checked == true)
                {
                    iOption = 2;
                }

                return (iOption);
            }

            set
            {
                // Setting Checked runs the chosen button's handler: 0 hides the user server group
                // and enables OK, 1 shows it and disables OK, and 2 moves the URL box out and
                // disables OK.
                switch (value)
                {
                    case 0:
                        {
                            radioButton_HPFTP.Checked = true;
                            break;
                        }

                    case 1:
                        {
                            radioButton_UserFTP.Checked = true;
                            break;
                        }

                    case 2:
                        {
                            radioButton_FileShare.Checked = true;
                            break;
                        }

                    default:
                        {
                            // Do nothing.
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Get/set user preference for proxy option.
        /// </summary>
        public int ProxyOption
        {
            get
            {
                // Starting at 1 means that with nothing checked this reports the default proxy,
                // never -1.
                int iOption = (int)SettingsClass.EnumProxyOption.UseIEProxySetting;

                if (radioButton_NoProxy.Checked == true)
                {
                    iOption = (int)SettingsClass.EnumProxyOption.NoProxy;
                }
                else if (radioButton_DefaultProxy.Checked == true)
                {
                    iOption = (int)SettingsClass.EnumProxyOption.UseIEProxySetting;
                }
                else if (radioButton_CustomProxy.Checked == true)
                {
                    iOption = (int)SettingsClass.EnumProxyOption.UseCustomProxy;
                }

                return (iOption);
            }

            set
            {
                // The CheckedChanged handlers of the buttons that change state call
                // ToggleProxyOption, which enables or disables the custom proxy fields to match.
                switch (value)
                {
                    case (int)SettingsClass.EnumProxyOption.NoProxy:
                        {
                            radioButton_NoProxy.Checked = true;
                            break;
                        }

                    case (int)SettingsClass.EnumProxyOption.UseIEProxySetting:
                        {
                            radioButton_DefaultProxy.Checked = true;
                            break;
                        }

                    case (int)SettingsClass.EnumProxyOption.UseCustomProxy:
                        {
                            radioButton_CustomProxy.Checked = true;
                            break;
                        }

                    default:
                        {
                            // Do nothing.
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Get/set user preference for proxy server.
        /// </summary>
        public string HttpProxyServer
        {
            get { return (textBox_HttpServer.Text); }
            set { textBox_HttpServer.Text = value; }
        }

        /// <summary>
        /// Get/set user preference for proxy port.
        /// </summary>
        public string HttpProxyPort
        {
            get { return (maskedTextBox_HttpPort.Text); }
            // While Advanced is on, the FTP port box takes the same text through this box's
            // TextChanged handler.
            set { maskedTextBox_HttpPort.Text = value; }
        }

        /// <summary>
        /// Get/set user preference for proxy server.
        /// </summary>
        public string FtpProxyServer
        {
            get { return (textBox_FtpServer.Text); }
            // Its TextChanged handler only enables OK; the box itself is hidden at Load.
            set { textBox_FtpServer.Text = value; }
        }

        /// <summary>
        /// Get/set user preference for proxy port.
        /// </summary>
        public string FtpProxyPort
        {
            get { return (maskedTextBox_FtpPort.Text); }
            set { maskedTextBox_FtpPort.Text = value; }
        }

        /// <summary>
        /// Get/set user preference for proxy user login required.
        /// </summary>
        public bool ProxyLoginRequired
        {
            // An indeterminate state reads as false.
            get { return (checkBox_ProxyLoginRequired.CheckState == CheckState.Checked); }
            // Changing the state raises CheckedChanged, which clears the placeholder texts and
            // enables or disables the login fields.
            set { checkBox_ProxyLoginRequired.CheckState = (value == true) ? CheckState.Checked : CheckState.Unchecked; }
        }

        /// <summary>
        /// Get/set user preference for proxy user name.
        /// </summary>
        public string ProxyUserName
        {
            get { return (textBox_ProxyUserName.Text); }
            set { textBox_ProxyUserName.Text = value; }
        }

        /// <summary>
        /// Get/set user preference for proxy user password.
        /// </summary>
        public string ProxyUserPassword
        {
            get { return (textBox_ProxyUserPassword.Text); }
            // Masked at Load; checkBox_DisplayPassword shows it in plain text.
            set { textBox_ProxyUserPassword.Text = value; }
        }

        public string DefaultHttpProxyServer
        {
            // Write-only. FormClosing compares textBox_HttpServer against this value while a
            // custom proxy is chosen.
            set { m_strDefaultHttpProxyServer = value; }
        }

        public string DefaultHttpProxyPort
        {
            set { m_strDefaultHttpProxyPort = value; }
        }

        public string DefaultProxyUserName
        {
            // Compared with the user name box only when a custom proxy and login are both
            // selected.
            set { m_strDefaultProxyUserName = value; }
        }

        public string DefaultProxyPassword
        {
            // Compared with the password box under the same conditions as the user name preset.
            set { m_strDefaultProxyPassword = value; }
        }

        public bool UpdateQuaratixCatelogOnStartup
        {
            get { return (checkBox_updateQuaratixCatelog.CheckState == CheckState.Checked); }
            // Indeterminate reads as false; setting it raises CheckedChanged, which lowers
            // RefreshCode and enables OK.
            set { checkBox_updateQuaratixCatelog.CheckState = (value == true) ? CheckState.Checked : CheckState.Unchecked; }
        }

        public bool UpdateSDMOnStartup
        {
            get { return (checkBox_updateSDM.CheckState == CheckState.Checked); }
            // Works like UpdateQuaratixCatelogOnStartup for the other startup check box.
            set { checkBox_updateSDM.CheckState = (value == true) ? CheckState.Checked : CheckState.Unchecked; }
        }

        public int OperationModeOnStartup
        {
            get { return comboBox_defaultOperationMode.SelectedIndex; }
            // A value of -1 clears the selection; a value at or beyond the number of entries makes
            // ComboBox.SelectedIndex throw ArgumentOutOfRangeException. With three entries the
            // accepted range is -1 to 2.
            set { comboBox_defaultOperationMode.SelectedIndex = value; }
        }
        #endregion

        #region Class methods

        /// <summary>
        /// Default constructor.
        /// </summary>
        public formConfiguration()
        {
            // Every property and AddTo method reads or writes controls created and wired here.
            InitializeComponent();
        }

        /// <summary>
        /// Constructor for when logging is required.
        /// </summary>
        /// <param name="logClass">Object for logging.</param>
        public formConfiguration(LogClass logClass)
            : this()
        {
            // Every catch block and ShowAndLogMessage log through this object.
            m_logClass = logClass;
        }

        #endregion

        #region Event handlers

        private void formConfiguration_Load(object sender, EventArgs e)
        {
            string strMethodName = "formConfiguration_Load()";

            try
            {
                // Starts with no result, so only a later OK or Cancel click sets the value the
                // caller reads.
                DialogResult = DialogResult.None;

                // InitializeFormControls runs first; InitializeProxyFormControls then sets up the
                // proxy page and disables OK as its last step.
                InitializeFormControls();
                InitializeProxyFormControls();

                // Set the refresh code to its initial state.
                m_iRefreshCode = 3;
            }

            catch (Exception Ex)
            {
                // A failure here is only logged, and the dialog is shown with whatever setup
                // completed.
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void formConfiguration_FormClosing(object sender, FormClosingEventArgs e)
        {
            string strMethodName = "formConfiguration_FormClosing()";

            try
            {
                // These checks run however the form is closing, the Cancel button included. The
                // first chain stops at its first failure. The proxy checks below form a separate
                // chain and run even if a check above has already cancelled the close.
                if (textBox_DownloadDirectory.Text.Length == 0)
                {
                    // The message box is modal, so the page switch and cancel below happen after
                    // the user dismisses it.
                    ShowAndLogMessage(MessageBoxStrings.constMessage_NoDownloadDirectory, "Fabrikam", MessageBoxIcon.Exclamation);

                    // Selecting the node switches the panel to the page that holds the empty
                    // field.
                    SelectedSettingNode = "Download";

                    // Resetting DialogResult together with e.Cancel keeps the dialog open and
                    // stops the aborted close from being read as OK.
                    DialogResult = DialogResult.None;
                    e.Cancel = true;
                }

                else if (checkedListBox_OSFilter.CheckedItems.Count == 0)
                {
                    // Check for at least one OS.
                    if (checkedListBox_OSFilter.Items.Count > 0)
                    {
                        ShowAndLogMessage(MessageBoxStrings.constMessage_NoOSSelected, "Fabrikam", MessageBoxIcon.Exclamation);

                        SelectedSettingNode = "OS";

                        DialogResult = DialogResult.None;
                        e.Cancel = true;
                    }
                }

                else if (checkedListBox_LanguageFilter.CheckedItems.Count == 0)
                {
                    // Check for at least one language.
                    if (checkedListBox_LanguageFilter.Items.Count > 0)
                    {
                        ShowAndLogMessage(MessageBoxStrings.constMessage_NoLanguageSelected, "Fabrikam", MessageBoxIcon.Exclamation);

                        SelectedSettingNode = "Language";

                        DialogResult = DialogResult.None;
                        e.Cancel = true;
                    }
                }
                else if (checkedListBox_CategoryFilter.CheckedItems.Count == 0 && checkedListBox_CategoryFilter.Items.Count > 0)
                {
                    // Check for at least one category.

                    ShowAndLogMessage(MessageBoxStrings.constMessage_NoCategorySelected, "Fabrikam", MessageBoxIcon.Exclamation);

                    SelectedSettingNode = "Category";

                    DialogResult = DialogResult.None;
                    e.Cancel = true;
                }
                // A proxy server still equal to the caller's preset counts as not entered, the
                // same as empty. No message is shown for the proxy cases; the Proxy page is
                // selected and the offending field focused.
                if ((radioButton_CustomProxy.Checked == true) && (textBox_HttpServer.Text == m_strDefaultHttpProxyServer || textBox_HttpServer.Text == ""))
                {
                    DialogResult = DialogResult.None;
                    e.Cancel = true;

                    SelectedSettingNode = "Proxy";

                    textBox_HttpServer.Focus();
                }
                else if ((radioButton_CustomProxy.Checked == true && checkBox_ProxyLoginRequired.Checked == true) &&
                         (textBox_ProxyUserName.Text == m_strDefaultProxyUserName || textBox_ProxyUserName.Text == ""))
                {
                    DialogResult = DialogResult.None;
                    e.Cancel = true;

                    SelectedSettingNode = "Proxy";

                    textBox_ProxyUserName.Focus();
                }
                else if ((radioButton_CustomProxy.Checked == true && checkBox_ProxyLoginRequired.Checked == true) &&
                         (textBox_ProxyUserPassword.Text == m_strDefaultProxyPassword || textBox_ProxyUserPassword.Text == ""))
                {
                    DialogResult = DialogResult.None;
                    e.Cancel = true;

                    SelectedSettingNode = "Proxy";

                    textBox_ProxyUserPassword.Focus();
                }
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));

                // An exception while validating keeps the dialog open instead of closing with
                // unchecked values.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs on every change of the download path, whether typed, set through DownloadDirectory,
        /// chosen in the folder browser or set by the factory default button.
        /// </summary>
        private void textBox_DownloadDirectory_TextChanged(object sender, EventArgs e)
        {
            RefreshCode = 2;

            UpdateDownloadDirectoryPreview();
            // Under the legacy layout the unpack path follows every change of the download path.
            UpdateUnpackDirectoryIfNecessary();
            button_OK.Enabled = true;
        }

        private void button_SelectDownloadDirectory_Click(object sender, EventArgs e)
        {
            string strMethodName = "button_SelectDownloadDirectory_Click()";

            try
            {
                folderBrowserDialogDownloads.Description = @"Select Download Directory:";
                // MyComputer as the root lets the user pick any drive.
                folderBrowserDialogDownloads.RootFolder = Environment.SpecialFolder.MyComputer;

                // A cancelled browser leaves the path and the flags unchanged.
                if (folderBrowserDialogDownloads.ShowDialog() == DialogResult.OK)
                {
                    // The assignment raises TextChanged, whose handler performs the same refresh
                    // steps as below.
                    textBox_DownloadDirectory.Text = folderBrowserDialogDownloads.SelectedPath;

                    RefreshCode = 2;

                    UpdateDownloadDirectoryPreview();
                    UpdateUnpackDirectoryIfNecessary();
                    button_OK.Enabled = true;
                }
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        /// <summary>
        /// Radio CheckedChanged fires on both the button turning off and the one turning on, so a
        /// layout switch runs two of these handlers; each rebuilds the preview and flags the
        /// change.
        /// </summary>
        private void radioButton_FlatStructure_CheckedChanged(object sender, EventArgs e)
        {
            string strMethodName = "radioButton_FlatStructure_CheckedChanged()";

            try
            {
                UpdateDownloadDirectoryPreview();

                RefreshCode = 2;
                button_OK.Enabled = true;
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        /// <summary>
        /// Same as the flat handler; this button is hidden at Load but can still be checked through
        /// StructureOption.
        /// </summary>
        private void radioButton_PlatformStructure_CheckedChanged(object sender, EventArgs e)
        {
            string strMethodName = "radioButton_PlatformStructure_CheckedChanged()";

            try
            {
                UpdateDownloadDirectoryPreview();

                RefreshCode = 2;
                button_OK.Enabled = true;
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        /// <summary>
        /// Same as the flat handler, for the description layout.
        /// </summary>
        private void radioButton_DescriptionStructure_CheckedChanged(object sender, EventArgs e)
        {
            string strMethodName = "radioButton_DescriptionStructure_CheckedChanged()";

            try
            {
                UpdateDownloadDirectoryPreview();

                RefreshCode = 2;
                button_OK.Enabled = true;
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        /// <summary>
        /// Typing here changes only the visible box; UnpackDirectory reads textBox_invisible, which
        /// is written by the UnpackDirectory setter, the browse button and the factory default
        /// button.
        /// </summary>
        private void textBox_UnpackDirectory_TextChanged(object sender, EventArgs e)
        {
            RefreshCode = 2;

            // Rebuilds the unpack preview from the visible box's text.
            UpdateUnpackDirectoryPreview();
            button_OK.Enabled = true;
        }

        private void button_SelectUnpackDirectory_Click(object sender, EventArgs e)
        {
            string strMethodName = "button_SelectUnpackDirectory_Click()";

            try
            {
                folderBrowserDialogDownloads.Description = @"Select Unpack Directory:";
                // Same shared dialog as for downloads, so the title and root are set again each
                // time.
                folderBrowserDialogDownloads.RootFolder = Environment.SpecialFolder.MyComputer;

                if (folderBrowserDialogDownloads.ShowDialog() == DialogResult.OK)
                {
                    // The visible box is set here, and the setter below also stores the path in
                    // textBox_invisible.
                    textBox_UnpackDirectory.Text = folderBrowserDialogDownloads.SelectedPath;
                    // The browse button is disabled under the legacy layout, so the setter takes
                    // its non-legacy branch and stores the path in both boxes.
                    UnpackDirectory = folderBrowserDialogDownloads.SelectedPath;

                    RefreshCode = 2;

                    UpdateUnpackDirectoryPreview();
                    button_OK.Enabled = true;
                }
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        /// <summary>
        /// This runs on both checking and unchecking, since CheckedChanged fires for each.
        /// </summary>
        private void radioButton_UnpackLegacy_CheckedChanged(object sender, EventArgs e)
        {
            string strMethodName = "radioButton_UnpackLegacy_CheckedChanged()";

            try
            {
                // The preview uses the box's current text. The assignment below raises
                // TextChanged, which refreshes the preview again when the text actually changes.
                UpdateUnpackDirectoryPreview();

                textBox_UnpackDirectory.Text = textBox_DownloadDirectory.Text;
                // Under the legacy layout the unpack path follows the download path, so it can be
                // neither typed nor browsed.
                textBox_UnpackDirectory.Enabled = false;
                button_SelectUnpackDirectory.Enabled = false;

                RefreshCode = 2;
                button_OK.Enabled = true;
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void radioButton_UnpackQuaraTixID_CheckedChanged(object sender, EventArgs e)
        {
            string strMethodName = "radioButton_UnpackQuaraTixID_CheckedChanged()";

            try
            {
                // The preview still uses the visible box's text from before the copy below; the
                // copy's TextChanged handler rebuilds it from the new text.
                UpdateUnpackDirectoryPreview();

                // Restores the path kept in the hidden box after the legacy layout showed the
                // download directory.
                textBox_UnpackDirectory.Text = textBox_invisible.Text;
                button_SelectUnpackDirectory.Enabled = true;

                RefreshCode = 2;
                button_OK.Enabled = true;
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void radioButton_UnpackQuaraTixName_CheckedChanged(object sender, EventArgs e)
        {
            string strMethodName = "radioButton_UnpackQuaraTixName_CheckedChanged()";

            try
            {
                UpdateUnpackDirectoryPreview();

                // Same restore as the ID handler, for the name layout.
                textBox_UnpackDirectory.Text = textBox_invisible.Text;
                button_SelectUnpackDirectory.Enabled = true;

                RefreshCode = 2;
                button_OK.Enabled = true;
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void checkedListBox_OSFilter_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            string strMethodName = "checkedListBox_OSFilter_ItemCheck()";

            try
            {
                // ItemCheck is raised before the new state is applied, so CheckedItems here still
                // shows the old state; this handler only flags the change.
                RefreshCode = 2;
                button_OK.Enabled = true;
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void button_SelectAllOS_Click(object sender, EventArgs e)
        {
            string strMethodName = "button_SelectAllOS_Click()";

            try
            {
                // SetItemChecked raises ItemCheck for each item, which lowers RefreshCode and
                // enables OK.
                for (int i = 0; i < checkedListBox_OSFilter.Items.Count; i++)
                {
                    checkedListBox_OSFilter.SetItemChecked(i, true);
                }
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        /// <summary>
        /// Each SetItemChecked raises ItemCheck; with none checked, FormClosing refuses to close
        /// while the list has items.
        /// </summary>
        private void button_SelectNoOS_Click(object sender, EventArgs e)
        {
            string strMethodName = "button_SelectNoOS_Click()";

            try
            {
                for (int i = 0; i < checkedListBox_OSFilter.Items.Count; i++)
                {
                    checkedListBox_OSFilter.SetItemChecked(i, false);
                }
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        /// <summary>
        /// Same as the OS handler, for the language list.
        /// </summary>
        private void checkedListBox_LanguageFilter_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            string strMethodName = "checkedListBox_LanguageFilter_ItemCheck()";

            try
            {
                RefreshCode = 2;
                button_OK.Enabled = true;
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void button_SelectAllLanguages_Click(object sender, EventArgs e)
        {
            string strMethodName = "button_SelectAllLanguages_Click()";

            try
            {
                // Each item raises ItemCheck, which lowers RefreshCode and enables OK.
                for (int i = 0; i < checkedListBox_LanguageFilter.Items.Count; i++)
                {
                    checkedListBox_LanguageFilter.SetItemChecked(i, true);
                }
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void button_SelectNoLanguages_Click(object sender, EventArgs e)
        {
            string strMethodName = "button_SelectNoLanguages_Click()";

            try
            {
                for (int i = 0; i < checkedListBox_LanguageFilter.Items.Count; i++)
                {
                    // With none checked, FormClosing refuses to close while the list has items.
                    checkedListBox_LanguageFilter.SetItemChecked(i, false);
                }
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void button_AddField_Click(object sender, EventArgs e)
        {
            string strMethodName = "button_AddField_Click()";

            try
            {
                int iColumnIndex;

                // SelectedIndex is -1 when nothing is selected, and the button then does nothing.
                if ((iColumnIndex = listBox_AllColumns.SelectedIndex) >= 0)
                {
                    // The item object itself is moved, so its text stays exactly as listed.
                    listBox_SelectedColumns.Items.Add(listBox_AllColumns.Items[iColumnIndex]);
                    listBox_AllColumns.Items.RemoveAt(iColumnIndex);

                    // Same selection rule as removal. Example: with four available items, adding
                    // index 3 leaves three, so index 2 is selected.
                    if (listBox_AllColumns.Items.Count > 0)
                    {
                        if (iColumnIndex <= listBox_AllColumns.Items.Count - 1)
                        {
                            listBox_AllColumns.SelectedIndex = iColumnIndex;
                        }
                        else
                        {
                            listBox_AllColumns.SelectedIndex = iColumnIndex - 1;
                        }
                    }

                    RefreshCode = 2;
                    button_OK.Enabled = true;
                }
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void button_RemoveField_Click(object sender, EventArgs e)
        {
            string strMethodName = "button_RemoveField_Click()";

            try
            {
                int iColumnIndex;

                if ((iColumnIndex = listBox_SelectedColumns.SelectedIndex) >= 0)
                {
                    // These four columns are never removed and no message is shown. Columns in
                    // m_listRequiredColumnNames are refused with a message instead.
                    if (listBox_SelectedColumns.Items[iColumnIndex].ToString().CompareTo("Name") == 0
                        || listBox_SelectedColumns.Items[iColumnIndex].ToString().CompareTo("QuaraTix #") == 0
                        || listBox_SelectedColumns.Items[iColumnIndex].ToString().CompareTo("Supersede") == 0
                        || listBox_SelectedColumns.Items[iColumnIndex].ToString().CompareTo("Date Released") == 0)
                    {
                        return;
                    }
                    
                    if (IsColumnRequired(listBox_SelectedColumns.Items[iColumnIndex].ToString()) == false)
                    {
                        listBox_AllColumns.Items.Add(listBox_SelectedColumns.Items[iColumnIndex]);
                        listBox_SelectedColumns.Items.RemoveAt(iColumnIndex);

                        // This keeps the selection at the same position, or on the new last item
                        // when the removed one was last. Example: with three items, removing index
                        // 2 leaves two, so index 1 is selected.
                        if (listBox_SelectedColumns.Items.Count > 0)
                        {
                            if (iColumnIndex <= listBox_SelectedColumns.Items.Count - 1)
                            {
                                listBox_SelectedColumns.SelectedIndex = iColumnIndex;
                            }
                            else
                            {
                                listBox_SelectedColumns.SelectedIndex = iColumnIndex - 1;
                            }
                        }

                        RefreshCode = 2;
                        button_OK.Enabled = true;
                    }
                    else
                    {
                        ShowAndLogMessage(MessageBoxStrings.constMessage_DefaultColumn, "Fabrikam", MessageBoxIcon.Exclamation);
                    }
                }
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void button_MoveUp_Click(object sender, EventArgs e)
        {
            string strMethodName = "button_MoveUp_Click()";

            try
            {
                // Index 1 may not move up and index 0 may not move down, so the first column
                // always stays first. The last item is also excluded here. Example: with five
                // columns only indices 2 and 3 can move up.
                if (listBox_SelectedColumns.SelectedIndex >= 2 && listBox_SelectedColumns.SelectedIndex < listBox_SelectedColumns.Items.Count - 1)
                {
                    // Swaps the selected item with the one above it through the Items indexer.
                    object temp = listBox_SelectedColumns.Items[listBox_SelectedColumns.SelectedIndex];
                    listBox_SelectedColumns.Items[listBox_SelectedColumns.SelectedIndex] =
                        listBox_SelectedColumns.Items[listBox_SelectedColumns.SelectedIndex - 1];
                    listBox_SelectedColumns.Items[listBox_SelectedColumns.SelectedIndex - 1] = temp;

                    // Selection follows the moved item, e.g. from 3 to 2, so repeated clicks keep
                    // moving it.
                    listBox_SelectedColumns.SelectedIndex = listBox_SelectedColumns.SelectedIndex - 1;

                    RefreshCode = 2;
                    button_OK.Enabled = true;
                }
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void button_MoveDown_Click(object sender, EventArgs e)
        {
            string strMethodName = "button_MoveDown_Click()";

            try
            {
                // Index 0 is excluded so the first column is never displaced.
                if (listBox_SelectedColumns.SelectedIndex > 0)
                {
                    // Swaps the selected item with the one below it; the selection then follows it
                    // down.
                    object temp = listBox_SelectedColumns.Items[listBox_SelectedColumns.SelectedIndex];
                    listBox_SelectedColumns.Items[listBox_SelectedColumns.SelectedIndex] =
                        listBox_SelectedColumns.Items[listBox_SelectedColumns.SelectedIndex + 1];
                    listBox_SelectedColumns.Items[listBox_SelectedColumns.SelectedIndex + 1] = temp;

                    listBox_SelectedColumns.SelectedIndex = listBox_SelectedColumns.SelectedIndex + 1;

                    RefreshCode = 2;
                    button_OK.Enabled = true;
                }
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        /// <summary>
        /// Click event handler for OK button.
        /// </summary>
        /// <param name="sender">Object sending the event.</param>
        /// <param name="e">Event data.</param>
        private void button_OK_Click(object sender, EventArgs e)
        {
            string strMethodName = "button_OK_Click()";

            try
            {
                // Setting DialogResult on a modal form closes it, so FormClosing runs its checks
                // and may keep the dialog open.
                DialogResult = DialogResult.OK;
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            string strMethodName = "button_Cancel_Click()";

            try
            {
                DialogResult = DialogResult.Cancel;
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initialize the form controls.
        /// </summary>
        private void InitializeFormControls()
        {
            string strMethodName = "InitializeFormControls()";

            try
            {
                // Left and Top are set explicitly later, in InitializeProxyFormControls.
                StartPosition = FormStartPosition.CenterScreen;

                // Expand all of the tree nodes.
                treeView_setting.ExpandAll();

                // Make sure that the OS and language lists are one-click lists.
                checkedListBox_OSFilter.CheckOnClick = true;
                checkedListBox_LanguageFilter.CheckOnClick = true;

                // Load clears this list, so names passed to AddToRequiredColumnName before the
                // form loads are dropped; required columns have to be added after Load.
                m_listRequiredColumnNames.Clear();

                // The platform option is hidden, but StructureOption = 1 can still select it.
                radioButton_PlatformStructure.Visible = false;

                // OK starts disabled; InitializeProxyFormControls disables it once more after its
                // own toggling.
                button_OK.Enabled = false;

                // Enter clicks OK and Escape clicks Cancel; InitializeProxyFormControls assigns
                // the same buttons again.
                AcceptButton = button_OK;
                CancelButton = button_Cancel;
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        /// <summary>
        /// Initialize the proxy form controls.
        /// </summary>
        private void InitializeProxyFormControls()
        {
            string strMethodName = "InitializeFormControls()";
            try
            {
                // This is set before ToggleProxyOption because that method reads it to decide
                // whether the FTP server and port boxes are enabled.
                checkBox_Advanced.Checked = IsSameProxyServer();
                ToggleProxyOption();

                // The FTP proxy fields are hidden, but they still hold values and still follow the
                // HTTP fields while Advanced is on.
                label_Ftp.Visible = false;
                textBox_FtpServer.Visible = false;
                label3.Visible = false;
                maskedTextBox_FtpPort.Visible = false;
                checkBox_Advanced.Visible = false;
                // The password is masked until checkBox_DisplayPassword is checked.
                textBox_ProxyUserPassword.UseSystemPasswordChar = true;
                // ToggleProxyOption above enables OK, so it is disabled again here. Load also runs
                // after callers have filled the properties, whose change handlers enable OK too.
                // Disabling it last means OK starts off and turns on only when the user changes
                // something.
                button_OK.Enabled = false;

                AcceptButton = button_OK;
                CancelButton = button_Cancel;

                // Centers the form on the primary screen's working area. Example: a 600-pixel-wide
                // form on a 1280-pixel area gets Left 340.
                Left = (Screen.PrimaryScreen.WorkingArea.Width - Width) / 2;
                Top = (Screen.PrimaryScreen.WorkingArea.Height - Height) / 2;
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        /// <summary>
        /// Add a item to available OS list.
        /// </summary>
        /// <param name="strOS">OS to add to list.</param>
        public void AddToAvailableOS(string strOS)
        {
            string strMethodName = "AddToAvailableOS()";

            try
            {
                if (strOS != "")
                {
                    // Sorted is switched off for the add and back on, which re-sorts the whole
                    // list including the new item. No duplicate check is made.
                    checkedListBox_OSFilter.Sorted = false;

                    checkedListBox_OSFilter.Items.Add(strOS);

                    checkedListBox_OSFilter.Sorted = true;
                }
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        /// <summary>
        /// Add a item to available language list.
        /// </summary>
        /// <param name="strLanguage">Language to add to list.</param>
        public void AddToAvailableLanguage(string strLanguage)
        {
            string strMethodName = "AddToAvailableLanguage()";

            try
            {
                if (strLanguage != "")
                {
                    // Sorted is toggled as for the OS list; empty names are skipped and duplicates
                    // are not checked.
                    checkedListBox_LanguageFilter.Sorted = false;

                    checkedListBox_LanguageFilter.Items.Add(strLanguage);

                    checkedListBox_LanguageFilter.Sorted = true;
                }
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }
 
        public void AddToAvailableCategory(string strCategory)
        {
            // Unlike the OS and language lists, a category already in the list is not added again.
            string strMethodName = "AddToAvailableCategory()";

            try
            {
                bool cateContained = false;

                foreach (var item in checkedListBox_CategoryFilter.Items)
                {
                    // Contains plus equal length amounts to an exact, case-sensitive match, so a
                    // category is added only once. Example: "Driver" is still added when only
                    // "Driver - Audio" exists.
                    if (item.ToString().Contains(strCategory) && item.ToString().Length == strCategory.Length)
                    {
                        cateContained = true;
                    }
                }
                if (!cateContained)
                {
                    // Sorted is toggled as for the OS list, so the new category takes its sorted
                    // place.
                    checkedListBox_CategoryFilter.Sorted = false;

                    checkedListBox_CategoryFilter.Items.Add(strCategory);

                    checkedListBox_CategoryFilter.Sorted = true;
                }
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        /// <summary>
        /// Add a item to available column name list.
        /// </summary>
        /// <param name="strColumnName">Column name to add to list.</param>
        public void AddToAvailableColumnName(string strColumnName)
        {
            string strMethodName = "AddToAvailableColumnName()";

            try
            {
                // null and empty are skipped and duplicates are not checked; the order of calls
                // sets the order of the list.
                if (strColumnName != null && strColumnName != "")
                {
                    // This list is not sorted, so columns appear in the order they were added.
                    listBox_AllColumns.Items.Add(strColumnName);
                }
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        /// <summary>
        /// Add a item to required column name list.
        /// </summary>
        /// <param name="strColumnName">Column name to add to list.</param>
        public void AddToRequiredColumnName(string strColumnName)
        {
            string strMethodName = "AddToRequiredColumnName()";

            try
            {
                if (strColumnName != null && strColumnName != "")
                {
                    // Duplicates are kept; IsColumnRequired stops at the first match, so they
                    // change nothing.
                    m_listRequiredColumnNames.Add(strColumnName);
                }
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        /// <summary>
        /// Update the Download directory preview.
        /// </summary>
        private void UpdateDownloadDirectoryPreview()
        {
            string strMethodName = "UpdateDownloadDirectoryPreview()";

            try
            {
                // Leading and trailing spaces are dropped for the preview only; the box keeps its
                // text.
                string strDirectory = textBox_DownloadDirectory.Text.Trim();

                // An empty path makes this index -1, which throws. The catch logs it, and the
                // preview keeps its previous text.
                if (strDirectory[strDirectory.Length - 1] != '\\')
                {
                    strDirectory += @"\";
                }

                // The platform layout is hidden at Load but is still previewed if selected through
                // StructureOption.
                if (radioButton_PlatformStructure.Checked == true)
                {
                    strDirectory += @"<platform structure>\<quaratix name>\";
                }
                else if (radioButton_DescriptionStructure.Checked == true)
                {
                    strDirectory += @"<quaratix name>\";
                }

                // Example: "C:\Dl" with the description layout gives "C:\Dl\<quaratix
                // name>\spXXXXXX.exe", and with the flat layout "C:\Dl\spXXXXXX.exe".
                strDirectory += @"spXXXXXX.exe";

                label_PreviewDirectory.Text = strDirectory;
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        /// <summary>
        /// Update the Unpack drive/directory text.
        /// </summary>
        private void UpdateUnpackDirectoryPreview()
        {
            string strMethodName = "UpdateUnpackDirectoryPreview()";

            try
            {
                string strDirectory = textBox_UnpackDirectory.Text.Trim();

                // An empty path throws here; the catch logs it and the preview keeps its previous
                // text.
                if (strDirectory[strDirectory.Length - 1] != '\\')
                {
                    strDirectory += @"\";
                }

                if (radioButton_UnpackLegacy.Checked == true)
                {
                    strDirectory += @"spXXXXXX";
                }
                else if (radioButton_UnpackQuaraTixID.Checked == true)
                {
                    strDirectory += @"<category>\spXXXXXX";
                }
                else if (radioButton_UnpackQuaraTixName.Checked == true)
                {
                    strDirectory += @"<category>\<quaratix name>\spXXXXXX";
                }
                else
                {
                    // With no layout checked, the preview falls back to the legacy form.
                    strDirectory += @"spXXXXXX";
                }

                // Example: "D:\Unp" with the name layout gives "D:\Unp\<category>\<quaratix
                // name>\spXXXXXX".
                label_PreviewUnpackDirectory.Text = strDirectory;
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        /// <summary>
        /// Update the Unpack directory if necessary.
        /// </summary>
        private void UpdateUnpackDirectoryIfNecessary()
        {
            string strMethodName = "UpdateUnpackDirectoryIfNecessary()";

            try
            {
                if (radioButton_UnpackLegacy.Checked == true)
                {
                    // Setting the visible box raises its TextChanged, which lowers RefreshCode and
                    // enables OK as well as rebuilding the preview.
                    textBox_UnpackDirectory.Text = textBox_DownloadDirectory.Text;
                    UpdateUnpackDirectoryPreview();
                }
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        /// <summary>
        /// Determine if a column is required.
        /// </summary>
        /// <param name="strColumnName">The column name to match.</param>
        /// <returns>True - column is required.<br/>
        /// False - column is not required.</returns>
        private bool IsColumnRequired(string strColumnName)
        {
            string strMethodName = "IsColumnRequired()";

            // Stays false if the lookup throws, so an error counts as not required.
            bool bRequired = false;

            try
            {
                if (strColumnName != null && strColumnName != "")
                {
                    // The match is exact and case-sensitive and stops at the first hit; null or
                    // empty always gives false.
                    for (int i = 0; i < m_listRequiredColumnNames.Count && bRequired == false; i++)
                    {
                        if (m_listRequiredColumnNames[i] == strColumnName)
                        {
                            bRequired = true;
                        }
                    }
                }
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }

            return (bRequired);
        }

        /// <summary>
        /// Display a message and also log it.
        /// </summary>
        /// <param name="strMessage">Message string.</param>
        /// <param name="strCaption">Caption string.</param>
        /// <param name="mbi">MessageBoxIcon value.</param>
        private void ShowAndLogMessage(string strMessage, string strCaption, MessageBoxIcon mbi)
        {
            string strMethodName = "ShowAndLogMessage";

            // LogRoutineIn and LogRoutineOut bracket the call even when showing the box fails.
            m_logClass.LogRoutineIn(strMethodName);

            try
            {
                // Owned by this dialog, so it stays on top of it; execution waits here until the
                // user clicks OK.
                MessageBox.Show(this, strMessage, strCaption, MessageBoxButtons.OK, mbi);

                // The message is logged only after the box is dismissed, and only if showing it
                // did not throw.
                m_logClass.LogStatus(strMessage);
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }

            m_logClass.LogRoutineOut(strMethodName);
        }

        /// <summary>
        /// Toggle all proxy options to correct state.
        /// </summary>
        private void ToggleProxyOption()
        {
            string strMethodName = "ToggleProxyOption()";
            try
            {
                // Every proxy detail control is enabled only while a custom proxy is chosen.
                label_Type.Enabled = radioButton_CustomProxy.Checked;
                label_ProxyAddress.Enabled = radioButton_CustomProxy.Checked;
                label_Port.Enabled = radioButton_CustomProxy.Checked;
                label_Http.Enabled = radioButton_CustomProxy.Checked;
                textBox_HttpServer.Enabled = radioButton_CustomProxy.Checked;
                maskedTextBox_HttpPort.Enabled = radioButton_CustomProxy.Checked;
                label_Ftp.Enabled = radioButton_CustomProxy.Checked;
                // The FTP boxes are editable only with a custom proxy and Advanced off; with
                // Advanced on they mirror the HTTP values.
                textBox_FtpServer.Enabled = radioButton_CustomProxy.Checked && !checkBox_Advanced.Checked;
                maskedTextBox_FtpPort.Enabled = radioButton_CustomProxy.Checked && !checkBox_Advanced.Checked;
                checkBox_Advanced.Enabled = radioButton_CustomProxy.Checked;
                checkBox_ProxyLoginRequired.Enabled = radioButton_CustomProxy.Checked;
                // The login fields need both custom proxy and login required.
                // ToggleProxyLoginOption looks at the checkbox alone, and that checkbox is
                // disabled unless custom proxy is chosen.
                EnableProxyLoginOption(radioButton_CustomProxy.Checked && checkBox_ProxyLoginRequired.Checked);
                button_OK.Enabled = true;
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        /// <summary>
        /// Toggle proxy login option based on required checkbox.
        /// </summary>
        private void ToggleProxyLoginOption()
        {
            string strMethodName = "ToggleProxyLoginOption()";

            try
            {
                // Reached from the login checkbox change; that checkbox is enabled only under a
                // custom proxy.
                EnableProxyLoginOption(checkBox_ProxyLoginRequired.Checked);
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        /// <summary>
        /// Toggle proxy login labels and text boxes.
        /// </summary>
        /// <param name="bEnable">Enable flag.</param>
        private void EnableProxyLoginOption(bool bEnable)
        {
            string strMethodName = "EnableProxyLoginOption()";

            try
            {
                // The labels, both text boxes and the show-password box change together.
                label_ProxyUserName.Enabled = bEnable;
                textBox_ProxyUserName.Enabled = bEnable;
                label_ProxyUserPassword.Enabled = bEnable;
                textBox_ProxyUserPassword.Enabled = bEnable;
                checkBox_DisplayPassword.Enabled = bEnable;
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        /// <summary>
        /// Is proxy server setting same for http and ftp.
        /// </summary>
        /// <returns>True - same http proxy server and port for ftp.<br/>
        /// False - not same http proxy server and port for ftp.</returns>
        private bool IsSameProxyServer()
        {
            bool bSameProxyServer = false;

            // Compares the texts of the four boxes through their properties. Example: HTTP "proxy"
            // and "8080" with FTP "proxy" and "8080" gives true, and four empty boxes also give
            // true.
            if (HttpProxyServer == FtpProxyServer && HttpProxyPort == FtpProxyPort)
            {
                bSameProxyServer = true;
            }

            return (bSameProxyServer);
        }

        /// <summary>
        /// Fixes proxy server string by removing the <b>http://</b> and <b>ftp://</b> prefix.
        /// </summary>
        /// <param name="strProxyServer">The proxy server string.</param>
        /// <returns>Proxy server string with prefix removed.</returns>
        private string FixProxyServer(string strProxyServer)
        {
            string strTempProxyServer = strProxyServer;

            if (strTempProxyServer.ToLower().Contains("http://"))
            {
                int iIndex;
                int iLength = 7;

                iIndex = strTempProxyServer.IndexOf("http://", StringComparison.OrdinalIgnoreCase);

                strTempProxyServer = strTempProxyServer.Remove(iIndex, iLength);
            }

            if (strTempProxyServer.ToLower().Contains("ftp://"))
            {
                int iIndex;
                int iLength = 6;

                iIndex = strTempProxyServer.IndexOf("ftp://", StringComparison.OrdinalIgnoreCase);

                strTempProxyServer = strTempProxyServer.Remove(iIndex, iLength);
            }

            return (strTempProxyServer);
        }

        #endregion

        private void numericUpDown_downloadsimultanrious_ValueChanged(object sender, EventArgs e)
        {
            string strMethodName = "numericUpDown_downloadsimultanrious_ValueChanged()";

            try
            {
                // Raised by the spin buttons, by typing and by the MaxDownloadNum setter.
                RefreshCode = 2;
                button_OK.Enabled = true;
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void comboBox_LogonType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Visibility is reset first so that leaving index 2 shows the fields again.
            textBox_User.Visible = true;
            textBox_Password.Visible = true;
            label_user.Visible = true;
            label_pass.Visible = true;

            // The sender is comboBox_LogonType, the only control wired to this handler.
            switch (((ComboBox)sender).SelectedIndex)
            {
                case 0:
                    // Anonymous logon fills fixed values and locks both boxes.
                    textBox_User.Text = "anonymous";
                    textBox_Password.Text = "";
                    textBox_Password.Enabled = false;
                    // Both boxes stay disabled until index 1 is chosen.
                    textBox_User.Enabled = false;
                    break;

                case 1:
                    textBox_Password.Enabled = true;
                    textBox_User.Enabled = true;
                    // DownloadUser and DownloadPass read these same boxes, so these lines keep
                    // whatever they already hold.
                    textBox_User.Text = DownloadUser;
                    textBox_Password.Text = DownloadPass;
                    break;

                case 2:
                    textBox_User.Visible = false;
                    textBox_Password.Visible = false;
                    label_user.Visible = false;
                    label_pass.Visible = false;
                    break;
            }
        }

        private void button_CheckServer_Click(object sender, EventArgs e)
        {
            // With the first server option checked, neither branch runs and the button does
            // nothing.
            if (radioButton_FileShare.Checked)
            {
                // The share counts as reachable when ProductCatalogUpdate.xml exists directly in
                // the given folder. Example: "X:\Catalog" is checked as
                // "X:\Catalog\ProductCatalogUpdate.xml".
                if (System.IO.File.Exists(textBox_URL.Text + "\\ProductCatalogUpdate.xml"))
                {
                    MessageBox.Show("Successful");
                    RefreshCode = 2;
                    // Choosing user FTP or file share disables OK; a successful check enables it
                    // again and lowers RefreshCode.
                    button_OK.Enabled = true;
                    return;
                }
                // A failed check leaves OK and RefreshCode as they were.
                MessageBox.Show("Fail");
                return;
            }
            if (radioButton_UserFTP.Checked)
            {
                // A new IpListClass and DownloadClass are created for each check, both logging
                // through m_logClass.
                var ip = new IXVEVO.Libraries.Download.IpListClass(m_logClass);

                IXVEVO.Libraries.Download.DownloadClass downloadobj = new IXVEVO.Libraries.Download.DownloadClass(m_logClass, ip);

                // Credentials go to the download object only for logon type 1. For type 0 the
                // boxes show "anonymous", but nothing is handed over here.
                if (comboBox_LogonType.SelectedIndex == 1)
                {
                    downloadobj.UseCredentials = true;
                    downloadobj.Username = textBox_User.Text;
                    downloadobj.Password = textBox_Password.Text;
                }

                if (downloadobj.FtpFileExistsWithRetries(textBox_URL.Text + "/" + "ProductCatalogUpdate.xml"))
                {
                    MessageBox.Show("Successful");
                    RefreshCode = 2;
                    button_OK.Enabled = true;
                }
                else
                {
                    MessageBox.Show("Fail");
                }
            }
        }

        private void radioButton_HPFTP_CheckedChanged(object sender, EventArgs e)
        {
            string strMethodName = "radioButton_HPFTP_CheckedChanged()";

            try
            {
                var radioButton = (RadioButton)sender;
                // CheckedChanged also fires when this button is unchecked, and nothing is done
                // then.
                if (radioButton.Checked)
                {
                    // File share moves the URL box and check button into the outer group. They are
                    // moved back here before the user group is hidden, so they are hidden along
                    // with it.
                    this.textBox_URL.Parent = this.groupBox_UserServer;
                    this.button_CheckServer.Parent = this.groupBox_UserServer;
                    this.groupBox_UserServer.Visible = false;

                    // No server check is needed for this option, so the change is flagged at once.
                    RefreshCode = 2;
                    button_OK.Enabled = true;
                }
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void radioButton_UserFTP_CheckedChanged(object sender, EventArgs e)
        {
            string strMethodName = "radioButton_UserFTP_CheckedChanged()";

            try
            {
                var radioButton = (RadioButton)sender;
                // Acts only when this button becomes checked.
                if (radioButton.Checked)
                {
                    this.textBox_URL.Parent = this.groupBox_UserServer;
                    this.button_CheckServer.Parent = this.groupBox_UserServer;

                    // This restores their position inside the user group; file share had placed
                    // them at the group's own Top in the outer group.
                    this.textBox_URL.Top = 21;
                    this.button_CheckServer.Top = 21;

                    // The user group is shown again, with the URL box and the check button back
                    // inside it.
                    this.groupBox_UserServer.Visible = true;

                    button_OK.Enabled = false;
                }
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        /// <summary>
        /// Also called with null arguments by the CategoryFilter setter, to check everything before
        /// the unchecked list is applied.
        /// </summary>
        private void button_SelectAllCategory_Click(object sender, EventArgs e)
        {
            string strMethodName = "button_SelectAllLanguages_Click()";

            try
            {
                for (int i = 0; i < checkedListBox_CategoryFilter.Items.Count; i++)
                {
                    // SetItemChecked raises ItemCheck for each item, which flags the change.
                    checkedListBox_CategoryFilter.SetItemChecked(i, true);
                }
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void checkedListBox_CategoryFilter_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            string strMethodName = "checkedListBox_CategoryFilter_ItemCheck()";

            try
            {
                // Raised for each item changed by the select-all and select-none buttons, the
                // factory default button and the CategoryFilter setter.
                RefreshCode = 2;
                button_OK.Enabled = true;
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void button_SelectNoCategory_Click(object sender, EventArgs e)
        {
            string strMethodName = "button_SelectNoLanguages_Click()";

            try
            {
                for (int i = 0; i < checkedListBox_CategoryFilter.Items.Count; i++)
                {
                    // With none checked, FormClosing refuses to close while the list has items.
                    checkedListBox_CategoryFilter.SetItemChecked(i, false);
                }
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        /// <summary>
        /// Editing the URL alone neither enables OK nor lowers RefreshCode.
        /// </summary>
        private void textBox_URL_TextChanged(object sender, EventArgs e)
        {

        }

        private void radioButton_FileShare_CheckedChanged(object sender, EventArgs e)
        {
            string strMethodName = "radioButton_FileShare_CheckedChanged()";

            try
            {
                // Acts only when this button becomes checked.
                var radioButton = (RadioButton)sender;
                if (radioButton.Checked)
                {
                    // The URL box and button are lifted out of the user group so they stay visible
                    // while that group is hidden. They take its Top so they appear where it was.
                    this.textBox_URL.Parent = this.groupBox_ServerOption;
                    this.button_CheckServer.Parent = this.groupBox_ServerOption;

                    this.textBox_URL.Top = this.groupBox_UserServer.Top;
                    this.button_CheckServer.Top = this.groupBox_UserServer.Top;

                    this.textBox_URL.Visible = true;
                    this.button_CheckServer.Visible = true;

                    this.groupBox_UserServer.Visible = false;

                    // OK stays off until button_CheckServer_Click finds the catalog file or some
                    // other setting changes.
                    button_OK.Enabled = false;
                }
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void treeView_setting_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The page controls are shared and moved in and out of this panel. Clear detaches them
            // without disposing them, and Add re-parents them here. A node whose text matches no
            // case leaves the panel empty. This switch goes by node Text, while
            // SelectedSettingNode finds nodes by key, so a name passed from FormClosing shows the
            // right page only if that node's key and text agree.
            panel_setting.Controls.Clear();
            panel_setting.Visible = true;
            string strSelectedTreeNodeText = treeView_setting.SelectedNode.Text;
            switch (strSelectedTreeNodeText)
            {
                case "Startup":
                    {
                        // The Startup page holds the group with the startup check boxes and the
                        // mode combo box, plus its reset button.
                        panel_setting.Controls.Add(this.groupBox_startup);
                        panel_setting.Controls.Add(this.button_factoryDefaultStartup);
                        break;
                    }
                // "Filter" and "OS" show the same page, as do the other paired labels below.
                case "OS":
                case "Filter":
                    {
                        panel_setting.Controls.Add(this.button_SelectNoOS);
                        panel_setting.Controls.Add(this.button_SelectAllOS);
                        panel_setting.Controls.Add(this.checkedListBox_OSFilter);
                        panel_setting.Controls.Add(this.button_factoryDefaultOS);
                        break;
                    }
                case "Language":
                    {
                        panel_setting.Controls.Add(this.button_SelectNoLanguages);
                        panel_setting.Controls.Add(this.button_SelectAllLanguages);
                        panel_setting.Controls.Add(this.checkedListBox_LanguageFilter);
                        panel_setting.Controls.Add(this.button_factoryDefaultLanguage);
                        break;

                    }
                case "Category":
                    {
                        panel_setting.Controls.Add(this.button_SelectNoCategory);
                        panel_setting.Controls.Add(this.button_SelectAllCategory);
                        panel_setting.Controls.Add(this.checkedListBox_CategoryFilter);
                        panel_setting.Controls.Add(this.button_factoryDefaultCategory);
                        break;
                    }
                case "Display":
                case "Column":
                    {
                        panel_setting.Controls.Add(this.label_SelectedColumns);
                        panel_setting.Controls.Add(this.label_AvailableColumns);
                        panel_setting.Controls.Add(this.button_MoveDown);
                        panel_setting.Controls.Add(this.button_MoveUp);
                        panel_setting.Controls.Add(this.listBox_SelectedColumns);
                        panel_setting.Controls.Add(this.button_RemoveField);
                        panel_setting.Controls.Add(this.button_AddField);
                        panel_setting.Controls.Add(this.listBox_AllColumns);
                        panel_setting.Controls.Add(this.button_factoryDefaultColumn);
                        break;
                    }

                case "Folder Options":
                case "Download":
                    {
                        // The notice label is shared by the Download and Unpack pages; adding it
                        // here takes it off whichever page held it before.
                        this.panel_setting.Controls.Add(this.label_directorySettingNotice);
                        panel_setting.Controls.Add(this.groupBox_DownloadStructure);
                        panel_setting.Controls.Add(this.textBox_DownloadDirectory);
                        panel_setting.Controls.Add(this.button_SelectDownloadDirectory);
                        panel_setting.Controls.Add(this.label_DownloadDirectory);
                        panel_setting.Controls.Add(this.label_DownloadFolderNote);
                        panel_setting.Controls.Add(this.button_factoryDefaultDownload);
                        break;
                    }

                case "Unpack":
                    {

                        this.panel_setting.Controls.Add(this.label_directorySettingNotice);
                        panel_setting.Controls.Add(this.groupBox_UnpackStructure);
                        panel_setting.Controls.Add(this.textBox_UnpackDirectory);
                        panel_setting.Controls.Add(this.button_SelectUnpackDirectory);
                        panel_setting.Controls.Add(this.label_UnpackDirectory);
                        panel_setting.Controls.Add(this.label_UnpackFolderNote);
                        panel_setting.Controls.Add(this.button_factoryDefaultUnpack);
                        break;
                    }

                case "Download Options":
                case "Thread":
                    {

                        panel_setting.Controls.Add(this.groupBox_downloadperformance);
                        panel_setting.Controls.Add(this.button_factoryDefaultThread);
                        break;
                    }

                case "Server":
                    {
                        panel_setting.Controls.Clear();
                        panel_setting.Visible = true;
                        panel_setting.Controls.Add(this.groupBox_ServerOption);
                        panel_setting.Controls.Add(this.button_factoryDefaultServer);
                        break;
                    }

                case "Proxy":
                    {

                        // The three proxy groups and the reset button make up the Proxy page.
                        panel_setting.Controls.Add(this.groupBox_ProxyAuthentication);
                        panel_setting.Controls.Add(this.groupBox_ProxyServer);
                        panel_setting.Controls.Add(this.groupBox_ProxyOptions);
                        panel_setting.Controls.Add(this.button_factoryDefaultProxy);
                        break;
                    }
            }
        }

        private void radioButton_NoProxy_CheckedChanged(object sender, EventArgs e)
        {
            string strMethodName = "radioButton_NoProxy_CheckedChanged()";

            try
            {
                // Each proxy radio handler makes this same call, so the fields are refreshed on
                // both the old and the new button's change.
                ToggleProxyOption();
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void radioButton_DefaultProxy_CheckedChanged(object sender, EventArgs e)
        {
            string strMethodName = "radioButton_DefaultProxy_CheckedChanged()";

            try
            {
                ToggleProxyOption();
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void radioButton_CustomProxy_CheckedChanged(object sender, EventArgs e)
        {
            string strMethodName = "radioButton_CustomProxy_CheckedChanged()";

            try
            {
                ToggleProxyOption();
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void textBox_HttpServer_TextChanged(object sender, EventArgs e)
        {
            if (checkBox_Advanced.Checked)
            {
                // Assigning Text raises TextChanged again. Once the prefix is gone the text no
                // longer changes, so this settles after one extra pass. Prefixes are stripped and
                // the FTP server mirrored only while Advanced is on.
                textBox_HttpServer.Text = FixProxyServer(textBox_HttpServer.Text);

                // The FTP box gets the stripped text; its own TextChanged then enables OK.
                textBox_FtpServer.Text = textBox_HttpServer.Text;
            }

            // OK is enabled for any edit, with or without Advanced, but the proxy handlers never
            // change RefreshCode.
            button_OK.Enabled = true;
        }

        private void textBox_HttpServer_Leave(object sender, EventArgs e)
        {
            string strServer = textBox_HttpServer.Text;
            // Splits at the first colon. For "proxy:8080" the server box keeps "proxy", and
            // ":8080", colon included, goes to the port box, whose mask decides what it keeps. The
            // FTP port is updated as well whether or not Advanced is on.
            if (strServer.ToLower().Contains(":"))
            {
                int i = strServer.IndexOf(":");
                maskedTextBox_HttpPort.Text = strServer.Substring(i);
                maskedTextBox_FtpPort.Text = maskedTextBox_HttpPort.Text;
                // The server box keeps the text before the colon; this assignment raises
                // TextChanged again.
                textBox_HttpServer.Text = strServer.Remove(i);

            }

        }

        private void maskedTextBox_HttpPort_TextChanged(object sender, EventArgs e)
        {
            if (checkBox_Advanced.Checked)
            {
                // With Advanced on, the FTP port follows the HTTP port.
                maskedTextBox_FtpPort.Text = maskedTextBox_HttpPort.Text;
            }

            button_OK.Enabled = true;
        }

        private void maskedTextBox_FtpPort_TextChanged(object sender, EventArgs e)
        {
            textBox_FtpServer.Text = FixProxyServer(textBox_FtpServer.Text);

            button_OK.Enabled = true;
        }

        private void textBox_FtpServer_TextChanged(object sender, EventArgs e)
        {
            // Only flags the edit; direct edits to this box strip no prefix.
            button_OK.Enabled = true;
        }

        private void textBox_FtpServer_Leave(object sender, EventArgs e)
        {
            string strServer = textBox_FtpServer.Text;
            if (strServer.ToLower().Contains(":"))
            {
                int i = strServer.IndexOf(":");
                // Same split as for HTTP: "proxy:21" leaves "proxy" here and passes ":21" to the
                // FTP port box.
                maskedTextBox_FtpPort.Text = strServer.Substring(i);
                // The FTP server box keeps only the text before the colon.
                textBox_FtpServer.Text = strServer.Remove(i);
            }
        }

        private void checkBox_Advanced_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_Advanced.Checked == true)
            {
                // With Advanced on, the FTP server and port copy the HTTP values and are locked.
                textBox_FtpServer.Text = textBox_HttpServer.Text;
                // The copies raise the FTP boxes' TextChanged handlers, which enable OK.
                textBox_FtpServer.Enabled = false;
                maskedTextBox_FtpPort.Text = maskedTextBox_HttpPort.Text;
                maskedTextBox_FtpPort.Enabled = false;
            }
            else
            {
                // Unlocking keeps the copied values; the user edits them from there.
                textBox_FtpServer.Enabled = true;
                maskedTextBox_FtpPort.Enabled = true;
            }

            button_OK.Enabled = true;
        }

        private void checkBox_ProxyLoginRequired_CheckedChanged(object sender, EventArgs e)
        {
            // The placeholder texts are cleared so an untouched field reads as empty in the
            // FormClosing checks.
            if (textBox_ProxyUserName.Text == "Your Name")
            {
                textBox_ProxyUserName.Text = "";
            }
            if (textBox_ProxyUserPassword.Text == "Your Password")
            {
                textBox_ProxyUserPassword.Text = "";
            }

            // The login fields follow the checkbox state; the checkbox itself is only enabled
            // under a custom proxy.
            ToggleProxyLoginOption();

            button_OK.Enabled = true;
        }

        private void textBox_ProxyUserName_TextChanged(object sender, EventArgs e)
        {
            button_OK.Enabled = true;
        }

        private void textBox_ProxyUserPassword_TextChanged(object sender, EventArgs e)
        {
            button_OK.Enabled = true;
        }

        private void checkBox_DisplayPassword_CheckedChanged(object sender, EventArgs e)
        {
            // The password is shown in plain text while the box is checked.
            textBox_ProxyUserPassword.UseSystemPasswordChar = !(checkBox_DisplayPassword.Checked);
        }

        private void button_factoryDefaultDownload_Click(object sender, EventArgs e)
        {
            // Setting Text raises TextChanged, which enables OK and refreshes the previews.
            // StructureOption 0 is the flat layout.
            textBox_DownloadDirectory.Text = @"C:\QuaraTixDownloadDirectory";
            // Setting StructureOption raises the flat button's CheckedChanged, which rebuilds the
            // preview.
            StructureOption = 0;
        }

        private void button_factoryDefaultUnpack_Click(object sender, EventArgs e)
        {
            // The path is stored before switching to the legacy layout. The visible box then shows
            // the download directory while the hidden one keeps this path.
            UnpackDirectory = @"C:\QuaraTixDownloadDirectory";
            UnpackStructureOption = (int)formMain.enumDestinationStructureOption.UnpackQuaraTixIntoDownloadSubdirectory;
        }

        private void button_factoryDefaultColumn_Click(object sender, EventArgs e)
        {
            // The current columns are copied so the new list can be compared with them below.
            List<string> listPreviousColumns = new List<string>();
            foreach (string item in listBox_SelectedColumns.Items)
            {
                listPreviousColumns.Add(item);
            }
            // The available list is rebuilt from three fixed names, so other columns added through
            // AddToAvailableColumnName are dropped.
            this.listBox_AllColumns.Items.Clear();
            listBox_AllColumns.Items.Add("Supported Languages");
            listBox_AllColumns.Items.Add("Supported OS");
            listBox_AllColumns.Items.Add("DPB-Compliant");

            this.listBox_SelectedColumns.Items.Clear();
            // Nine columns in a fixed order; "Name" is first, matching the move buttons' rule that
            // index 0 stays in place.
            listBox_SelectedColumns.Items.Add("Name");
            listBox_SelectedColumns.Items.Add("Version");
            listBox_SelectedColumns.Items.Add("Priority");
            listBox_SelectedColumns.Items.Add("Category");
            listBox_SelectedColumns.Items.Add("Size (KB)");
            listBox_SelectedColumns.Items.Add("Date Released");
            listBox_SelectedColumns.Items.Add("Selected Supported Models");
            listBox_SelectedColumns.Items.Add("SSM-Compliant");
            listBox_SelectedColumns.Items.Add("QuaraTix #");

            // OK is enabled only when the new list differs from the old one in count, or in any
            // name at the same position.
            if (listPreviousColumns.Count != listBox_SelectedColumns.Items.Count)
            {
                button_OK.Enabled = true;
            }
            else
            {

                for (int i = 0; i < listPreviousColumns.Count; i++)
                {
                    // Comparison is by position, so the same nine names in another order also
                    // enable OK. RefreshCode is not changed by this button.
                    if (listPreviousColumns[i].CompareTo(listBox_SelectedColumns.Items[i].ToString()) != 0)
                    {
                        button_OK.Enabled = true;
                    }
                }


            }


        }

        private void button_factoryDefaultThread_Click(object sender, EventArgs e)
        {
            // 1 is the control's minimum; the allowed range is 1 to 5.
            MaxDownloadNum = 1;
        }

        private void button_factoryDefaultServer_Click(object sender, EventArgs e)
        {
            // 0 checks the first server button, whose handler hides the user server group and
            // enables OK.
            ServerOption = 0;
        }

        private void button_factoryDefaultProxy_Click(object sender, EventArgs e)
        {
            // 1 selects the default proxy. The server and port go into fields that stay disabled
            // unless custom proxy is chosen.
            ProxyOption = (int)SettingsClass.EnumProxyOption.UseIEProxySetting;

            // These raise TextChanged on the HTTP boxes; with Advanced on, the FTP boxes receive
            // the same values.
            HttpProxyServer = "proxy.fabrikam.example";
            HttpProxyPort = "8080";
        }

        private void button_factoryDefaultOS_Click(object sender, EventArgs e)
        {
            // Leaves every OS unchecked. FormClosing then refuses to close until one is checked,
            // as long as the list has items.
            for (int i = 0; i < checkedListBox_OSFilter.Items.Count; i++)
                checkedListBox_OSFilter.SetItemChecked(i, false);
        }

        private void button_factoryDefaultLanguage_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < checkedListBox_LanguageFilter.Items.Count; i++)
                checkedListBox_LanguageFilter.SetItemChecked(i, false);
            // The list is cleared first because the LanguageFilter setter only adds checks. The
            // setter then checks the first item that begins with this name.
            LanguageFilter = @"English - International";

        }

        private void button_factoryDefaultCategory_Click(object sender, EventArgs e)
        {
            // Checks every category, as the select-all button does; each change raises ItemCheck.
            for (int i = 0; i < checkedListBox_CategoryFilter.Items.Count; i++)
            {
                checkedListBox_CategoryFilter.SetItemChecked(i, true);
            }
        }

        private void checkBox_updateQuaratixCatelog_CheckedChanged(object sender, EventArgs e)
        {
            string strMethodName = "checkBox_updateQuaratixCatelog_CheckedChanged()";

            try
            {
                // Raised by clicks, by the UpdateQuaratixCatelogOnStartup setter and by the
                // startup factory default button.
                RefreshCode = 2;
                button_OK.Enabled = true;
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }


        }

        private void checkBox_updateSDM_CheckedChanged(object sender, EventArgs e)
        {
            string strMethodName = "checkBox_updateSDM_CheckedChanged()";

            try
            {
                // Raised by clicks, by the UpdateSDMOnStartup setter and by the startup factory
                // default button.
                RefreshCode = 2;
                button_OK.Enabled = true;
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void comboBox_defaultOperationMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            string strMethodName = "comboBox_defaultOperationMode_SelectedIndexChanged()";

            try
            {
                // Also raised by the OperationModeOnStartup setter and the startup factory default
                // button.
                RefreshCode = 2;
                button_OK.Enabled = true;
            }

            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }


        private void button_factoryDefaultStartup_Click(object sender, EventArgs e)
        {

            // Each assignment raises CheckedChanged when the state changes, which flags the edit.
            UpdateQuaratixCatelogOnStartup = true;
            UpdateSDMOnStartup = true;
            // Index 2 is the third of the three entries loaded into the combo box.
            OperationModeOnStartup = 2;

        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only during an explicit Dispose, and only if it was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only the tree, the OK and Cancel buttons and the panel are placed on the form here. Each
        /// settings page's controls are put into panel_setting by treeView_setting_AfterSelect when
        /// its node is selected.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(formConfiguration));
            this.button_Cancel = new Button();
            this.button_OK = new Button();
            this.openFileDialogOpenCatalog = new OpenFileDialog();
            this.folderBrowserDialogDownloads = new FolderBrowserDialog();
            this.treeView_setting = new TreeView();
            this.panel_setting = new Panel();
            this.textBox_invisible = new TextBox();
            this.label_directorySettingNotice = new Label();
            this.groupBox_DownloadStructure = new GroupBox();
            this.label_PreviewDirectory = new Label();
            this.label_Preview = new Label();
            this.radioButton_DescriptionStructure = new RadioButton();
            this.radioButton_PlatformStructure = new RadioButton();
            this.radioButton_FlatStructure = new RadioButton();
            this.textBox_DownloadDirectory = new TextBox();
            this.button_SelectDownloadDirectory = new Button();
            this.label_DownloadDirectory = new Label();
            this.label_DownloadFolderNote = new Label();
            this.groupBox_UnpackStructure = new GroupBox();
            this.radioButton_UnpackQuaraTixName = new RadioButton();
            this.radioButton_UnpackQuaraTixID = new RadioButton();
            this.radioButton_UnpackLegacy = new RadioButton();
            this.label_PreviewUnpackDirectory = new Label();
            this.label_PreviewUnpack = new Label();
            this.textBox_UnpackDirectory = new TextBox();
            this.button_SelectUnpackDirectory = new Button();
            this.label_UnpackDirectory = new Label();
            this.label_UnpackFolderNote = new Label();
            this.button_factoryDefaultUnpack = new Button();
            this.button_factoryDefaultDownload = new Button();
            this.groupBox_startup = new GroupBox();
            this.comboBox_defaultOperationMode = new ComboBox();
            this.label_defaultOperationMode = new Label();
            this.checkBox_updateQuaratixCatelog = new CheckBox();
            this.checkBox_updateSDM = new CheckBox();
            this.button_factoryDefaultColumn = new Button();
            this.groupBox_ProxyAuthentication = new GroupBox();
            this.checkBox_ProxyLoginRequired = new CheckBox();
            this.label_ProxyUserName = new Label();
            this.textBox_ProxyUserName = new TextBox();
            this.checkBox_DisplayPassword = new CheckBox();
            this.label_ProxyUserPassword = new Label();
            this.textBox_ProxyUserPassword = new TextBox();
            this.groupBox_ProxyServer = new GroupBox();
            this.label4 = new Label();
            this.textBox_FtpServer = new TextBox();
            this.label_Ftp = new Label();
            this.maskedTextBox_FtpPort = new MaskedTextBox();
            this.label3 = new Label();
            this.label_ProxyAddress = new Label();
            this.label_Type = new Label();
            this.checkBox_Advanced = new CheckBox();
            this.label_Port = new Label();
            this.textBox_HttpServer = new TextBox();
            this.label_Http = new Label();
            this.maskedTextBox_HttpPort = new MaskedTextBox();
            this.groupBox_ProxyOptions = new GroupBox();
            this.radioButton_CustomProxy = new RadioButton();
            this.radioButton_DefaultProxy = new RadioButton();
            this.radioButton_NoProxy = new RadioButton();
            this.checkedListBox_CategoryFilter = new CheckedListBox();
            this.button_SelectAllCategory = new Button();
            this.button_SelectNoCategory = new Button();
            this.listBox_AllColumns = new ListBox();
            this.button_AddField = new Button();
            this.button_RemoveField = new Button();
            this.listBox_SelectedColumns = new ListBox();
            this.button_MoveUp = new Button();
            this.button_MoveDown = new Button();
            this.label_AvailableColumns = new Label();
            this.label_SelectedColumns = new Label();
            this.checkedListBox_LanguageFilter = new CheckedListBox();
            this.button_SelectAllLanguages = new Button();
            this.button_SelectNoLanguages = new Button();
            this.checkedListBox_OSFilter = new CheckedListBox();
            this.button_SelectAllOS = new Button();
            this.button_SelectNoOS = new Button();
            this.groupBox_downloadperformance = new GroupBox();
            this.label_notenumberofdownloads = new Label();
            this.numericUpDown_downloadsimultanrious = new NumericUpDown();
            this.label_Numberofdownloads = new Label();
            this.radioButton_HPFTP = new RadioButton();
            this.radioButton_UserFTP = new RadioButton();
            this.groupBox_UserServer = new GroupBox();
            this.textBox_Password = new TextBox();
            this.label_pass = new Label();
            this.textBox_User = new TextBox();
            this.label_user = new Label();
            this.comboBox_LogonType = new ComboBox();
            this.label2 = new Label();
            this.button_CheckServer = new Button();
            this.textBox_URL = new TextBox();
            this.label1 = new Label();
            this.radioButton_FileShare = new RadioButton();
            this.groupBox_ServerOption = new GroupBox();
            this.button_factoryDefaultThread = new Button();
            this.button_factoryDefaultServer = new Button();
            this.button_factoryDefaultProxy = new Button();
            this.button_factoryDefaultOS = new Button();
            this.button_factoryDefaultLanguage = new Button();
            this.button_factoryDefaultCategory = new Button();
            this.button_factoryDefaultStartup = new Button();
            this.groupBox_DownloadStructure.SuspendLayout();
            this.groupBox_UnpackStructure.SuspendLayout();
            this.groupBox_startup.SuspendLayout();
            this.groupBox_ProxyAuthentication.SuspendLayout();
            this.groupBox_ProxyServer.SuspendLayout();
            this.groupBox_ProxyOptions.SuspendLayout();
            this.groupBox_downloadperformance.SuspendLayout();
            ((ISupportInitialize)(this.numericUpDown_downloadsimultanrious)).BeginInit();
            this.groupBox_UserServer.SuspendLayout();
            this.groupBox_ServerOption.SuspendLayout();
            this.SuspendLayout();
            // 
            // button_Cancel
            // 
            this.button_Cancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this.button_Cancel, "button_Cancel");
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new EventHandler(this.button_Cancel_Click);
            // 
            // button_OK
            // 
            resources.ApplyResources(this.button_OK, "button_OK");
            this.button_OK.Name = "button_OK";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new EventHandler(this.button_OK_Click);
            // 
            // openFileDialogOpenCatalog
            // 
            this.openFileDialogOpenCatalog.DefaultExt = "xml";
            resources.ApplyResources(this.openFileDialogOpenCatalog, "openFileDialogOpenCatalog");
            this.openFileDialogOpenCatalog.ShowReadOnly = true;
            this.openFileDialogOpenCatalog.SupportMultiDottedExtensions = true;
            // 
            // treeView_setting
            // 
            resources.ApplyResources(this.treeView_setting, "treeView_setting");
            this.treeView_setting.Name = "treeView_setting";
            this.treeView_setting.Nodes.AddRange(new TreeNode[] {
                ((TreeNode)(resources.GetObject("treeView_setting.Nodes"))),
                ((TreeNode)(resources.GetObject("treeView_setting.Nodes1"))),
                ((TreeNode)(resources.GetObject("treeView_setting.Nodes2"))),
                ((TreeNode)(resources.GetObject("treeView_setting.Nodes3"))),
                ((TreeNode)(resources.GetObject("treeView_setting.Nodes4")))});
            // Mono's TreeNode deserialization keeps no Name; SelectedSettingNode finds the nodes by
            // that key, which equals their Text in the resources.
            foreach (TreeNode treeNode in this.treeView_setting.Nodes)
            {
                treeNode.Name = treeNode.Text;
                foreach (TreeNode treeNodeChild in treeNode.Nodes)
                {
                    treeNodeChild.Name = treeNodeChild.Text;
                }
            }
            this.treeView_setting.AfterSelect += new TreeViewEventHandler(this.treeView_setting_AfterSelect);
            // 
            // panel_setting
            // 
            resources.ApplyResources(this.panel_setting, "panel_setting");
            this.panel_setting.Name = "panel_setting";
            // 
            // textBox_invisible
            // 
            resources.ApplyResources(this.textBox_invisible, "textBox_invisible");
            this.textBox_invisible.Name = "textBox_invisible";
            // 
            // label_directorySettingNotice
            // 
            resources.ApplyResources(this.label_directorySettingNotice, "label_directorySettingNotice");
            this.label_directorySettingNotice.Name = "label_directorySettingNotice";
            // 
            // groupBox_DownloadStructure
            // 
            this.groupBox_DownloadStructure.Controls.Add(this.label_PreviewDirectory);
            this.groupBox_DownloadStructure.Controls.Add(this.label_Preview);
            this.groupBox_DownloadStructure.Controls.Add(this.radioButton_DescriptionStructure);
            this.groupBox_DownloadStructure.Controls.Add(this.radioButton_PlatformStructure);
            this.groupBox_DownloadStructure.Controls.Add(this.radioButton_FlatStructure);
            resources.ApplyResources(this.groupBox_DownloadStructure, "groupBox_DownloadStructure");
            this.groupBox_DownloadStructure.Name = "groupBox_DownloadStructure";
            this.groupBox_DownloadStructure.TabStop = false;
            // 
            // label_PreviewDirectory
            // 
            resources.ApplyResources(this.label_PreviewDirectory, "label_PreviewDirectory");
            this.label_PreviewDirectory.Name = "label_PreviewDirectory";
            // 
            // label_Preview
            // 
            resources.ApplyResources(this.label_Preview, "label_Preview");
            this.label_Preview.Name = "label_Preview";
            // 
            // radioButton_DescriptionStructure
            // 
            resources.ApplyResources(this.radioButton_DescriptionStructure, "radioButton_DescriptionStructure");
            this.radioButton_DescriptionStructure.Name = "radioButton_DescriptionStructure";
            this.radioButton_DescriptionStructure.TabStop = true;
            this.radioButton_DescriptionStructure.UseVisualStyleBackColor = true;
            this.radioButton_DescriptionStructure.CheckedChanged += new EventHandler(this.radioButton_DescriptionStructure_CheckedChanged);
            // 
            // radioButton_PlatformStructure
            // 
            resources.ApplyResources(this.radioButton_PlatformStructure, "radioButton_PlatformStructure");
            this.radioButton_PlatformStructure.Name = "radioButton_PlatformStructure";
            this.radioButton_PlatformStructure.TabStop = true;
            this.radioButton_PlatformStructure.UseVisualStyleBackColor = true;
            this.radioButton_PlatformStructure.CheckedChanged += new EventHandler(this.radioButton_PlatformStructure_CheckedChanged);
            // 
            // radioButton_FlatStructure
            // 
            resources.ApplyResources(this.radioButton_FlatStructure, "radioButton_FlatStructure");
            this.radioButton_FlatStructure.Name = "radioButton_FlatStructure";
            this.radioButton_FlatStructure.TabStop = true;
            this.radioButton_FlatStructure.UseVisualStyleBackColor = true;
            this.radioButton_FlatStructure.CheckedChanged += new EventHandler(this.radioButton_FlatStructure_CheckedChanged);
            // 
            // textBox_DownloadDirectory
            // 
            this.textBox_DownloadDirectory.BackColor = SystemColors.ControlLightLight;
            resources.ApplyResources(this.textBox_DownloadDirectory, "textBox_DownloadDirectory");
            this.textBox_DownloadDirectory.Name = "textBox_DownloadDirectory";
            this.textBox_DownloadDirectory.TextChanged += new EventHandler(this.textBox_DownloadDirectory_TextChanged);
            // 
            // button_SelectDownloadDirectory
            // 
            resources.ApplyResources(this.button_SelectDownloadDirectory, "button_SelectDownloadDirectory");
            this.button_SelectDownloadDirectory.Name = "button_SelectDownloadDirectory";
            this.button_SelectDownloadDirectory.UseVisualStyleBackColor = true;
            this.button_SelectDownloadDirectory.Click += new EventHandler(this.button_SelectDownloadDirectory_Click);
            // 
            // label_DownloadDirectory
            // 
            resources.ApplyResources(this.label_DownloadDirectory, "label_DownloadDirectory");
            this.label_DownloadDirectory.Name = "label_DownloadDirectory";
            // 
            // label_DownloadFolderNote
            // 
            resources.ApplyResources(this.label_DownloadFolderNote, "label_DownloadFolderNote");
            this.label_DownloadFolderNote.Name = "label_DownloadFolderNote";
            // 
            // groupBox_UnpackStructure
            // 
            this.groupBox_UnpackStructure.Controls.Add(this.radioButton_UnpackQuaraTixName);
            this.groupBox_UnpackStructure.Controls.Add(this.radioButton_UnpackQuaraTixID);
            this.groupBox_UnpackStructure.Controls.Add(this.radioButton_UnpackLegacy);
            this.groupBox_UnpackStructure.Controls.Add(this.label_PreviewUnpackDirectory);
            this.groupBox_UnpackStructure.Controls.Add(this.label_PreviewUnpack);
            resources.ApplyResources(this.groupBox_UnpackStructure, "groupBox_UnpackStructure");
            this.groupBox_UnpackStructure.Name = "groupBox_UnpackStructure";
            this.groupBox_UnpackStructure.TabStop = false;
            // 
            // radioButton_UnpackQuaraTixName
            // 
            resources.ApplyResources(this.radioButton_UnpackQuaraTixName, "radioButton_UnpackQuaraTixName");
            this.radioButton_UnpackQuaraTixName.Name = "radioButton_UnpackQuaraTixName";
            this.radioButton_UnpackQuaraTixName.TabStop = true;
            this.radioButton_UnpackQuaraTixName.UseVisualStyleBackColor = true;
            this.radioButton_UnpackQuaraTixName.CheckedChanged += new EventHandler(this.radioButton_UnpackQuaraTixName_CheckedChanged);
            // 
            // radioButton_UnpackQuaraTixID
            // 
            resources.ApplyResources(this.radioButton_UnpackQuaraTixID, "radioButton_UnpackQuaraTixID");
            this.radioButton_UnpackQuaraTixID.Name = "radioButton_UnpackQuaraTixID";
            this.radioButton_UnpackQuaraTixID.TabStop = true;
            this.radioButton_UnpackQuaraTixID.UseVisualStyleBackColor = true;
            this.radioButton_UnpackQuaraTixID.CheckedChanged += new EventHandler(this.radioButton_UnpackQuaraTixID_CheckedChanged);
            // 
            // radioButton_UnpackLegacy
            // 
            resources.ApplyResources(this.radioButton_UnpackLegacy, "radioButton_UnpackLegacy");
            this.radioButton_UnpackLegacy.Name = "radioButton_UnpackLegacy";
            this.radioButton_UnpackLegacy.TabStop = true;
            this.radioButton_UnpackLegacy.UseVisualStyleBackColor = true;
            this.radioButton_UnpackLegacy.CheckedChanged += new EventHandler(this.radioButton_UnpackLegacy_CheckedChanged);
            // 
            // label_PreviewUnpackDirectory
            // 
            resources.ApplyResources(this.label_PreviewUnpackDirectory, "label_PreviewUnpackDirectory");
            this.label_PreviewUnpackDirectory.Name = "label_PreviewUnpackDirectory";
            // 
            // label_PreviewUnpack
            // 
            resources.ApplyResources(this.label_PreviewUnpack, "label_PreviewUnpack");
            this.label_PreviewUnpack.Name = "label_PreviewUnpack";
            // 
            // textBox_UnpackDirectory
            // 
            this.textBox_UnpackDirectory.BackColor = SystemColors.ControlLightLight;
            resources.ApplyResources(this.textBox_UnpackDirectory, "textBox_UnpackDirectory");
            this.textBox_UnpackDirectory.Name = "textBox_UnpackDirectory";
            this.textBox_UnpackDirectory.TextChanged += new EventHandler(this.textBox_UnpackDirectory_TextChanged);
            // 
            // button_SelectUnpackDirectory
            // 
            resources.ApplyResources(this.button_SelectUnpackDirectory, "button_SelectUnpackDirectory");
            this.button_SelectUnpackDirectory.Name = "button_SelectUnpackDirectory";
            this.button_SelectUnpackDirectory.UseVisualStyleBackColor = true;
            this.button_SelectUnpackDirectory.Click += new EventHandler(this.button_SelectUnpackDirectory_Click);
            // 
            // label_UnpackDirectory
            // 
            resources.ApplyResources(this.label_UnpackDirectory, "label_UnpackDirectory");
            this.label_UnpackDirectory.Name = "label_UnpackDirectory";
            // 
            // label_UnpackFolderNote
            // 
            resources.ApplyResources(this.label_UnpackFolderNote, "label_UnpackFolderNote");
            this.label_UnpackFolderNote.Name = "label_UnpackFolderNote";
            // 
            // button_factoryDefaultUnpack
            // 
            resources.ApplyResources(this.button_factoryDefaultUnpack, "button_factoryDefaultUnpack");
            this.button_factoryDefaultUnpack.Name = "button_factoryDefaultUnpack";
            this.button_factoryDefaultUnpack.UseVisualStyleBackColor = true;
            this.button_factoryDefaultUnpack.Click += new EventHandler(this.button_factoryDefaultUnpack_Click);
            // 
            // button_factoryDefaultDownload
            // 
            resources.ApplyResources(this.button_factoryDefaultDownload, "button_factoryDefaultDownload");
            this.button_factoryDefaultDownload.Name = "button_factoryDefaultDownload";
            this.button_factoryDefaultDownload.UseVisualStyleBackColor = true;
            this.button_factoryDefaultDownload.Click += new EventHandler(this.button_factoryDefaultDownload_Click);
            // 
            // groupBox_startup
            // 
            this.groupBox_startup.Controls.Add(this.comboBox_defaultOperationMode);
            this.groupBox_startup.Controls.Add(this.label_defaultOperationMode);
            this.groupBox_startup.Controls.Add(this.checkBox_updateQuaratixCatelog);
            this.groupBox_startup.Controls.Add(this.checkBox_updateSDM);
            resources.ApplyResources(this.groupBox_startup, "groupBox_startup");
            this.groupBox_startup.Name = "groupBox_startup";
            this.groupBox_startup.TabStop = false;
            // 
            // comboBox_defaultOperationMode
            // 
            this.comboBox_defaultOperationMode.FormattingEnabled = true;
            this.comboBox_defaultOperationMode.Items.AddRange(new object[] {
                resources.GetString("comboBox_defaultOperationMode.Items"),
                resources.GetString("comboBox_defaultOperationMode.Items1"),
                resources.GetString("comboBox_defaultOperationMode.Items2")});
            resources.ApplyResources(this.comboBox_defaultOperationMode, "comboBox_defaultOperationMode");
            this.comboBox_defaultOperationMode.Name = "comboBox_defaultOperationMode";
            this.comboBox_defaultOperationMode.SelectedIndexChanged += new EventHandler(this.comboBox_defaultOperationMode_SelectedIndexChanged);
            // 
            // label_defaultOperationMode
            // 
            resources.ApplyResources(this.label_defaultOperationMode, "label_defaultOperationMode");
            this.label_defaultOperationMode.Name = "label_defaultOperationMode";
            // 
            // checkBox_updateQuaratixCatelog
            // 
            resources.ApplyResources(this.checkBox_updateQuaratixCatelog, "checkBox_updateQuaratixCatelog");
            this.checkBox_updateQuaratixCatelog.Name = "checkBox_updateQuaratixCatelog";
            this.checkBox_updateQuaratixCatelog.UseVisualStyleBackColor = true;
            this.checkBox_updateQuaratixCatelog.CheckedChanged += new EventHandler(this.checkBox_updateQuaratixCatelog_CheckedChanged);
            // 
            // checkBox_updateSDM
            // 
            resources.ApplyResources(this.checkBox_updateSDM, "checkBox_updateSDM");
            this.checkBox_updateSDM.Name = "checkBox_updateSDM";
            this.checkBox_updateSDM.UseVisualStyleBackColor = true;
            this.checkBox_updateSDM.CheckedChanged += new EventHandler(this.checkBox_updateSDM_CheckedChanged);
            // 
            // button_factoryDefaultColumn
            // 
            resources.ApplyResources(this.button_factoryDefaultColumn, "button_factoryDefaultColumn");
            this.button_factoryDefaultColumn.Name = "button_factoryDefaultColumn";
            this.button_factoryDefaultColumn.UseVisualStyleBackColor = true;
            this.button_factoryDefaultColumn.Click += new EventHandler(this.button_factoryDefaultColumn_Click);
            // 
            // groupBox_ProxyAuthentication
            // 
            this.groupBox_ProxyAuthentication.Controls.Add(this.checkBox_ProxyLoginRequired);
            this.groupBox_ProxyAuthentication.Controls.Add(this.label_ProxyUserName);
            this.groupBox_ProxyAuthentication.Controls.Add(this.textBox_ProxyUserName);
            this.groupBox_ProxyAuthentication.Controls.Add(this.checkBox_DisplayPassword);
            this.groupBox_ProxyAuthentication.Controls.Add(this.label_ProxyUserPassword);
            this.groupBox_ProxyAuthentication.Controls.Add(this.textBox_ProxyUserPassword);
            resources.ApplyResources(this.groupBox_ProxyAuthentication, "groupBox_ProxyAuthentication");
            this.groupBox_ProxyAuthentication.Name = "groupBox_ProxyAuthentication";
            this.groupBox_ProxyAuthentication.TabStop = false;
            // 
            // checkBox_ProxyLoginRequired
            // 
            resources.ApplyResources(this.checkBox_ProxyLoginRequired, "checkBox_ProxyLoginRequired");
            this.checkBox_ProxyLoginRequired.Name = "checkBox_ProxyLoginRequired";
            this.checkBox_ProxyLoginRequired.UseVisualStyleBackColor = true;
            this.checkBox_ProxyLoginRequired.CheckedChanged += new EventHandler(this.checkBox_ProxyLoginRequired_CheckedChanged);
            // 
            // label_ProxyUserName
            // 
            resources.ApplyResources(this.label_ProxyUserName, "label_ProxyUserName");
            this.label_ProxyUserName.Name = "label_ProxyUserName";
            // 
            // textBox_ProxyUserName
            // 
            resources.ApplyResources(this.textBox_ProxyUserName, "textBox_ProxyUserName");
            this.textBox_ProxyUserName.Name = "textBox_ProxyUserName";
            this.textBox_ProxyUserName.TextChanged += new EventHandler(this.textBox_ProxyUserName_TextChanged);
            // 
            // checkBox_DisplayPassword
            // 
            resources.ApplyResources(this.checkBox_DisplayPassword, "checkBox_DisplayPassword");
            this.checkBox_DisplayPassword.Name = "checkBox_DisplayPassword";
            this.checkBox_DisplayPassword.UseVisualStyleBackColor = true;
            this.checkBox_DisplayPassword.CheckedChanged += new EventHandler(this.checkBox_DisplayPassword_CheckedChanged);
            // 
            // label_ProxyUserPassword
            // 
            resources.ApplyResources(this.label_ProxyUserPassword, "label_ProxyUserPassword");
            this.label_ProxyUserPassword.Name = "label_ProxyUserPassword";
            // 
            // textBox_ProxyUserPassword
            // 
            resources.ApplyResources(this.textBox_ProxyUserPassword, "textBox_ProxyUserPassword");
            this.textBox_ProxyUserPassword.Name = "textBox_ProxyUserPassword";
            this.textBox_ProxyUserPassword.TextChanged += new EventHandler(this.textBox_ProxyUserPassword_TextChanged);
            // 
            // groupBox_ProxyServer
            // 
            this.groupBox_ProxyServer.Controls.Add(this.label4);
            this.groupBox_ProxyServer.Controls.Add(this.textBox_FtpServer);
            this.groupBox_ProxyServer.Controls.Add(this.label_Ftp);
            this.groupBox_ProxyServer.Controls.Add(this.maskedTextBox_FtpPort);
            this.groupBox_ProxyServer.Controls.Add(this.label3);
            this.groupBox_ProxyServer.Controls.Add(this.label_ProxyAddress);
            this.groupBox_ProxyServer.Controls.Add(this.label_Type);
            this.groupBox_ProxyServer.Controls.Add(this.checkBox_Advanced);
            this.groupBox_ProxyServer.Controls.Add(this.label_Port);
            this.groupBox_ProxyServer.Controls.Add(this.textBox_HttpServer);
            this.groupBox_ProxyServer.Controls.Add(this.label_Http);
            this.groupBox_ProxyServer.Controls.Add(this.maskedTextBox_HttpPort);
            resources.ApplyResources(this.groupBox_ProxyServer, "groupBox_ProxyServer");
            this.groupBox_ProxyServer.Name = "groupBox_ProxyServer";
            this.groupBox_ProxyServer.TabStop = false;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // textBox_FtpServer
            // 
            resources.ApplyResources(this.textBox_FtpServer, "textBox_FtpServer");
            this.textBox_FtpServer.Name = "textBox_FtpServer";
            this.textBox_FtpServer.TextChanged += new EventHandler(this.textBox_FtpServer_TextChanged);
            this.textBox_FtpServer.Leave += new EventHandler(this.textBox_FtpServer_Leave);
            // 
            // label_Ftp
            // 
            resources.ApplyResources(this.label_Ftp, "label_Ftp");
            this.label_Ftp.Name = "label_Ftp";
            // 
            // maskedTextBox_FtpPort
            // 
            resources.ApplyResources(this.maskedTextBox_FtpPort, "maskedTextBox_FtpPort");
            this.maskedTextBox_FtpPort.Name = "maskedTextBox_FtpPort";
            this.maskedTextBox_FtpPort.TextChanged += new EventHandler(this.maskedTextBox_FtpPort_TextChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label_ProxyAddress
            // 
            resources.ApplyResources(this.label_ProxyAddress, "label_ProxyAddress");
            this.label_ProxyAddress.Name = "label_ProxyAddress";
            // 
            // label_Type
            // 
            resources.ApplyResources(this.label_Type, "label_Type");
            this.label_Type.Name = "label_Type";
            // 
            // checkBox_Advanced
            // 
            resources.ApplyResources(this.checkBox_Advanced, "checkBox_Advanced");
            this.checkBox_Advanced.Name = "checkBox_Advanced";
            this.checkBox_Advanced.UseVisualStyleBackColor = true;
            this.checkBox_Advanced.CheckedChanged += new EventHandler(this.checkBox_Advanced_CheckedChanged);
            // 
            // label_Port
            // 
            resources.ApplyResources(this.label_Port, "label_Port");
            this.label_Port.Name = "label_Port";
            // 
            // textBox_HttpServer
            // 
            resources.ApplyResources(this.textBox_HttpServer, "textBox_HttpServer");
            this.textBox_HttpServer.Name = "textBox_HttpServer";
            this.textBox_HttpServer.TextChanged += new EventHandler(this.textBox_HttpServer_TextChanged);
            this.textBox_HttpServer.Leave += new EventHandler(this.textBox_HttpServer_Leave);
            // 
            // label_Http
            // 
            resources.ApplyResources(this.label_Http, "label_Http");
            this.label_Http.Name = "label_Http";
            // 
            // maskedTextBox_HttpPort
            // 
            resources.ApplyResources(this.maskedTextBox_HttpPort, "maskedTextBox_HttpPort");
            this.maskedTextBox_HttpPort.Name = "maskedTextBox_HttpPort";
            this.maskedTextBox_HttpPort.TextChanged += new EventHandler(this.maskedTextBox_HttpPort_TextChanged);
            // 
            // groupBox_ProxyOptions
            // 
            this.groupBox_ProxyOptions.Controls.Add(this.radioButton_CustomProxy);
            this.groupBox_ProxyOptions.Controls.Add(this.radioButton_DefaultProxy);
            this.groupBox_ProxyOptions.Controls.Add(this.radioButton_NoProxy);
            resources.ApplyResources(this.groupBox_ProxyOptions, "groupBox_ProxyOptions");
            this.groupBox_ProxyOptions.Name = "groupBox_ProxyOptions";
            this.groupBox_ProxyOptions.TabStop = false;
            // 
            // radioButton_CustomProxy
            // 
            resources.ApplyResources(this.radioButton_CustomProxy, "radioButton_CustomProxy");
            this.radioButton_CustomProxy.Name = "radioButton_CustomProxy";
            this.radioButton_CustomProxy.UseVisualStyleBackColor = true;
            this.radioButton_CustomProxy.CheckedChanged += new EventHandler(this.radioButton_CustomProxy_CheckedChanged);
            // 
            // radioButton_DefaultProxy
            // 
            resources.ApplyResources(this.radioButton_DefaultProxy, "radioButton_DefaultProxy");
            this.radioButton_DefaultProxy.Checked = true;
            this.radioButton_DefaultProxy.Name = "radioButton_DefaultProxy";
            this.radioButton_DefaultProxy.TabStop = true;
            this.radioButton_DefaultProxy.UseVisualStyleBackColor = true;
            this.radioButton_DefaultProxy.CheckedChanged += new EventHandler(this.radioButton_DefaultProxy_CheckedChanged);
            // 
            // radioButton_NoProxy
            // 
            resources.ApplyResources(this.radioButton_NoProxy, "radioButton_NoProxy");
            this.radioButton_NoProxy.Name = "radioButton_NoProxy";
            this.radioButton_NoProxy.UseVisualStyleBackColor = true;
            this.radioButton_NoProxy.CheckedChanged += new EventHandler(this.radioButton_NoProxy_CheckedChanged);
            // 
            // checkedListBox_CategoryFilter
            // 
            this.checkedListBox_CategoryFilter.CheckOnClick = true;
            this.checkedListBox_CategoryFilter.FormattingEnabled = true;
            this.checkedListBox_CategoryFilter.Items.AddRange(new object[] {
                resources.GetString("checkedListBox_CategoryFilter.Items"),
                resources.GetString("checkedListBox_CategoryFilter.Items1"),
                resources.GetString("checkedListBox_CategoryFilter.Items2"),
                resources.GetString("checkedListBox_CategoryFilter.Items3"),
                resources.GetString("checkedListBox_CategoryFilter.Items4"),
                resources.GetString("checkedListBox_CategoryFilter.Items5"),
                resources.GetString("checkedListBox_CategoryFilter.Items6"),
                resources.GetString("checkedListBox_CategoryFilter.Items7"),
                resources.GetString("checkedListBox_CategoryFilter.Items8"),
                resources.GetString("checkedListBox_CategoryFilter.Items9"),
                resources.GetString("checkedListBox_CategoryFilter.Items10"),
                resources.GetString("checkedListBox_CategoryFilter.Items11"),
                resources.GetString("checkedListBox_CategoryFilter.Items12"),
                resources.GetString("checkedListBox_CategoryFilter.Items13"),
                resources.GetString("checkedListBox_CategoryFilter.Items14"),
                resources.GetString("checkedListBox_CategoryFilter.Items15")});
            resources.ApplyResources(this.checkedListBox_CategoryFilter, "checkedListBox_CategoryFilter");
            this.checkedListBox_CategoryFilter.Name = "checkedListBox_CategoryFilter";
            this.checkedListBox_CategoryFilter.ItemCheck += new ItemCheckEventHandler(this.checkedListBox_CategoryFilter_ItemCheck);
            // 
            // button_SelectAllCategory
            // 
            resources.ApplyResources(this.button_SelectAllCategory, "button_SelectAllCategory");
            this.button_SelectAllCategory.Name = "button_SelectAllCategory";
            this.button_SelectAllCategory.UseVisualStyleBackColor = true;
            this.button_SelectAllCategory.Click += new EventHandler(this.button_SelectAllCategory_Click);
            // 
            // button_SelectNoCategory
            // 
            resources.ApplyResources(this.button_SelectNoCategory, "button_SelectNoCategory");
            this.button_SelectNoCategory.Name = "button_SelectNoCategory";
            this.button_SelectNoCategory.UseVisualStyleBackColor = true;
            this.button_SelectNoCategory.Click += new EventHandler(this.button_SelectNoCategory_Click);
            // 
            // listBox_AllColumns
            // 
            this.listBox_AllColumns.FormattingEnabled = true;
            resources.ApplyResources(this.listBox_AllColumns, "listBox_AllColumns");
            this.listBox_AllColumns.Name = "listBox_AllColumns";
            // 
            // button_AddField
            // 
            this.button_AddField.Image = Properties.Resources.Arrow_Right;
            resources.ApplyResources(this.button_AddField, "button_AddField");
            this.button_AddField.Name = "button_AddField";
            this.button_AddField.UseVisualStyleBackColor = true;
            this.button_AddField.Click += new EventHandler(this.button_AddField_Click);
            // 
            // button_RemoveField
            // 
            this.button_RemoveField.Image = Properties.Resources.Arrow_Left;
            resources.ApplyResources(this.button_RemoveField, "button_RemoveField");
            this.button_RemoveField.Name = "button_RemoveField";
            this.button_RemoveField.UseVisualStyleBackColor = true;
            this.button_RemoveField.Click += new EventHandler(this.button_RemoveField_Click);
            // 
            // listBox_SelectedColumns
            // 
            this.listBox_SelectedColumns.FormattingEnabled = true;
            resources.ApplyResources(this.listBox_SelectedColumns, "listBox_SelectedColumns");
            this.listBox_SelectedColumns.Name = "listBox_SelectedColumns";
            // 
            // button_MoveUp
            // 
            this.button_MoveUp.Image = Properties.Resources.Arrow_Up;
            resources.ApplyResources(this.button_MoveUp, "button_MoveUp");
            this.button_MoveUp.Name = "button_MoveUp";
            this.button_MoveUp.UseVisualStyleBackColor = true;
            this.button_MoveUp.Click += new EventHandler(this.button_MoveUp_Click);
            // 
            // button_MoveDown
            // 
            this.button_MoveDown.BackColor = Color.White;
            this.button_MoveDown.Image = Properties.Resources.Arrow_Down;
            resources.ApplyResources(this.button_MoveDown, "button_MoveDown");
            this.button_MoveDown.Name = "button_MoveDown";
            this.button_MoveDown.UseVisualStyleBackColor = false;
            this.button_MoveDown.Click += new EventHandler(this.button_MoveDown_Click);
            // 
            // label_AvailableColumns
            // 
            resources.ApplyResources(this.label_AvailableColumns, "label_AvailableColumns");
            this.label_AvailableColumns.Name = "label_AvailableColumns";
            // 
            // label_SelectedColumns
            // 
            resources.ApplyResources(this.label_SelectedColumns, "label_SelectedColumns");
            this.label_SelectedColumns.Name = "label_SelectedColumns";
            // 
            // checkedListBox_LanguageFilter
            // 
            this.checkedListBox_LanguageFilter.FormattingEnabled = true;
            resources.ApplyResources(this.checkedListBox_LanguageFilter, "checkedListBox_LanguageFilter");
            this.checkedListBox_LanguageFilter.Name = "checkedListBox_LanguageFilter";
            this.checkedListBox_LanguageFilter.ItemCheck += new ItemCheckEventHandler(this.checkedListBox_LanguageFilter_ItemCheck);
            // 
            // button_SelectAllLanguages
            // 
            resources.ApplyResources(this.button_SelectAllLanguages, "button_SelectAllLanguages");
            this.button_SelectAllLanguages.Name = "button_SelectAllLanguages";
            this.button_SelectAllLanguages.UseVisualStyleBackColor = true;
            this.button_SelectAllLanguages.Click += new EventHandler(this.button_SelectAllLanguages_Click);
            // 
            // button_SelectNoLanguages
            // 
            resources.ApplyResources(this.button_SelectNoLanguages, "button_SelectNoLanguages");
            this.button_SelectNoLanguages.Name = "button_SelectNoLanguages";
            this.button_SelectNoLanguages.UseVisualStyleBackColor = true;
            this.button_SelectNoLanguages.Click += new EventHandler(this.button_SelectNoLanguages_Click);
            // 
            // checkedListBox_OSFilter
            // 
            this.checkedListBox_OSFilter.FormattingEnabled = true;
            resources.ApplyResources(this.checkedListBox_OSFilter, "checkedListBox_OSFilter");
            this.checkedListBox_OSFilter.Name = "checkedListBox_OSFilter";
            this.checkedListBox_OSFilter.ItemCheck += new ItemCheckEventHandler(this.checkedListBox_OSFilter_ItemCheck);
            // 
            // button_SelectAllOS
            // 
            resources.ApplyResources(this.button_SelectAllOS, "button_SelectAllOS");
            this.button_SelectAllOS.Name = "button_SelectAllOS";
            this.button_SelectAllOS.UseVisualStyleBackColor = true;
            this.button_SelectAllOS.Click += new EventHandler(this.button_SelectAllOS_Click);
            // 
            // button_SelectNoOS
            // 
            resources.ApplyResources(this.button_SelectNoOS, "button_SelectNoOS");
            this.button_SelectNoOS.Name = "button_SelectNoOS";
            this.button_SelectNoOS.UseVisualStyleBackColor = true;
            this.button_SelectNoOS.Click += new EventHandler(this.button_SelectNoOS_Click);
            // 
            // groupBox_downloadperformance
            // 
            this.groupBox_downloadperformance.Controls.Add(this.label_notenumberofdownloads);
            this.groupBox_downloadperformance.Controls.Add(this.numericUpDown_downloadsimultanrious);
            this.groupBox_downloadperformance.Controls.Add(this.label_Numberofdownloads);
            resources.ApplyResources(this.groupBox_downloadperformance, "groupBox_downloadperformance");
            this.groupBox_downloadperformance.Name = "groupBox_downloadperformance";
            this.groupBox_downloadperformance.TabStop = false;
            // 
            // label_notenumberofdownloads
            // 
            resources.ApplyResources(this.label_notenumberofdownloads, "label_notenumberofdownloads");
            this.label_notenumberofdownloads.Name = "label_notenumberofdownloads";
            // 
            // numericUpDown_downloadsimultanrious
            // 
            resources.ApplyResources(this.numericUpDown_downloadsimultanrious, "numericUpDown_downloadsimultanrious");
            this.numericUpDown_downloadsimultanrious.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            this.numericUpDown_downloadsimultanrious.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDown_downloadsimultanrious.Name = "numericUpDown_downloadsimultanrious";
            this.numericUpDown_downloadsimultanrious.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDown_downloadsimultanrious.ValueChanged += new EventHandler(this.numericUpDown_downloadsimultanrious_ValueChanged);
            // 
            // label_Numberofdownloads
            // 
            resources.ApplyResources(this.label_Numberofdownloads, "label_Numberofdownloads");
            this.label_Numberofdownloads.Name = "label_Numberofdownloads";
            // 
            // radioButton_HPFTP
            // 
            resources.ApplyResources(this.radioButton_HPFTP, "radioButton_HPFTP");
            this.radioButton_HPFTP.Name = "radioButton_HPFTP";
            this.radioButton_HPFTP.TabStop = true;
            this.radioButton_HPFTP.UseVisualStyleBackColor = true;
            this.radioButton_HPFTP.CheckedChanged += new EventHandler(this.radioButton_HPFTP_CheckedChanged);
            // 
            // radioButton_UserFTP
            // 
            resources.ApplyResources(this.radioButton_UserFTP, "radioButton_UserFTP");
            this.radioButton_UserFTP.Name = "radioButton_UserFTP";
            this.radioButton_UserFTP.TabStop = true;
            this.radioButton_UserFTP.UseVisualStyleBackColor = true;
            this.radioButton_UserFTP.CheckedChanged += new EventHandler(this.radioButton_UserFTP_CheckedChanged);
            // 
            // groupBox_UserServer
            // 
            this.groupBox_UserServer.Controls.Add(this.textBox_Password);
            this.groupBox_UserServer.Controls.Add(this.label_pass);
            this.groupBox_UserServer.Controls.Add(this.textBox_User);
            this.groupBox_UserServer.Controls.Add(this.label_user);
            this.groupBox_UserServer.Controls.Add(this.comboBox_LogonType);
            this.groupBox_UserServer.Controls.Add(this.label2);
            this.groupBox_UserServer.Controls.Add(this.button_CheckServer);
            this.groupBox_UserServer.Controls.Add(this.textBox_URL);
            this.groupBox_UserServer.Controls.Add(this.label1);
            resources.ApplyResources(this.groupBox_UserServer, "groupBox_UserServer");
            this.groupBox_UserServer.Name = "groupBox_UserServer";
            this.groupBox_UserServer.TabStop = false;
            // 
            // textBox_Password
            // 
            resources.ApplyResources(this.textBox_Password, "textBox_Password");
            this.textBox_Password.Name = "textBox_Password";
            // 
            // label_pass
            // 
            resources.ApplyResources(this.label_pass, "label_pass");
            this.label_pass.Name = "label_pass";
            // 
            // textBox_User
            // 
            resources.ApplyResources(this.textBox_User, "textBox_User");
            this.textBox_User.Name = "textBox_User";
            // 
            // label_user
            // 
            resources.ApplyResources(this.label_user, "label_user");
            this.label_user.Name = "label_user";
            // 
            // comboBox_LogonType
            // 
            this.comboBox_LogonType.FormattingEnabled = true;
            this.comboBox_LogonType.Items.AddRange(new object[] {
                resources.GetString("comboBox_LogonType.Items"),
                resources.GetString("comboBox_LogonType.Items1")});
            resources.ApplyResources(this.comboBox_LogonType, "comboBox_LogonType");
            this.comboBox_LogonType.Name = "comboBox_LogonType";
            this.comboBox_LogonType.SelectedIndexChanged += new EventHandler(this.comboBox_LogonType_SelectedIndexChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // button_CheckServer
            // 
            resources.ApplyResources(this.button_CheckServer, "button_CheckServer");
            this.button_CheckServer.Name = "button_CheckServer";
            this.button_CheckServer.UseVisualStyleBackColor = true;
            this.button_CheckServer.Click += new EventHandler(this.button_CheckServer_Click);
            // 
            // textBox_URL
            // 
            resources.ApplyResources(this.textBox_URL, "textBox_URL");
            this.textBox_URL.Name = "textBox_URL";
            this.textBox_URL.TextChanged += new EventHandler(this.textBox_URL_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // radioButton_FileShare
            // 
            resources.ApplyResources(this.radioButton_FileShare, "radioButton_FileShare");
            this.radioButton_FileShare.Name = "radioButton_FileShare";
            this.radioButton_FileShare.TabStop = true;
            this.radioButton_FileShare.UseVisualStyleBackColor = true;
            this.radioButton_FileShare.CheckedChanged += new EventHandler(this.radioButton_FileShare_CheckedChanged);
            // 
            // groupBox_ServerOption
            // 
            this.groupBox_ServerOption.Controls.Add(this.radioButton_FileShare);
            this.groupBox_ServerOption.Controls.Add(this.groupBox_UserServer);
            this.groupBox_ServerOption.Controls.Add(this.radioButton_UserFTP);
            this.groupBox_ServerOption.Controls.Add(this.radioButton_HPFTP);
            resources.ApplyResources(this.groupBox_ServerOption, "groupBox_ServerOption");
            this.groupBox_ServerOption.Name = "groupBox_ServerOption";
            this.groupBox_ServerOption.TabStop = false;
            // 
            // button_factoryDefaultThread
            // 
            resources.ApplyResources(this.button_factoryDefaultThread, "button_factoryDefaultThread");
            this.button_factoryDefaultThread.Name = "button_factoryDefaultThread";
            this.button_factoryDefaultThread.UseVisualStyleBackColor = true;
            this.button_factoryDefaultThread.Click += new EventHandler(this.button_factoryDefaultThread_Click);
            // 
            // button_factoryDefaultServer
            // 
            resources.ApplyResources(this.button_factoryDefaultServer, "button_factoryDefaultServer");
            this.button_factoryDefaultServer.Name = "button_factoryDefaultServer";
            this.button_factoryDefaultServer.UseVisualStyleBackColor = true;
            this.button_factoryDefaultServer.Click += new EventHandler(this.button_factoryDefaultServer_Click);
            // 
            // button_factoryDefaultProxy
            // 
            resources.ApplyResources(this.button_factoryDefaultProxy, "button_factoryDefaultProxy");
            this.button_factoryDefaultProxy.Name = "button_factoryDefaultProxy";
            this.button_factoryDefaultProxy.UseVisualStyleBackColor = true;
            this.button_factoryDefaultProxy.Click += new EventHandler(this.button_factoryDefaultProxy_Click);
            // 
            // button_factoryDefaultOS
            // 
            resources.ApplyResources(this.button_factoryDefaultOS, "button_factoryDefaultOS");
            this.button_factoryDefaultOS.Name = "button_factoryDefaultOS";
            this.button_factoryDefaultOS.UseVisualStyleBackColor = true;
            this.button_factoryDefaultOS.Click += new EventHandler(this.button_factoryDefaultOS_Click);
            // 
            // button_factoryDefaultLanguage
            // 
            resources.ApplyResources(this.button_factoryDefaultLanguage, "button_factoryDefaultLanguage");
            this.button_factoryDefaultLanguage.Name = "button_factoryDefaultLanguage";
            this.button_factoryDefaultLanguage.UseVisualStyleBackColor = true;
            this.button_factoryDefaultLanguage.Click += new EventHandler(this.button_factoryDefaultLanguage_Click);
            // 
            // button_factoryDefaultCategory
            // 
            resources.ApplyResources(this.button_factoryDefaultCategory, "button_factoryDefaultCategory");
            this.button_factoryDefaultCategory.Name = "button_factoryDefaultCategory";
            this.button_factoryDefaultCategory.UseVisualStyleBackColor = true;
            this.button_factoryDefaultCategory.Click += new EventHandler(this.button_factoryDefaultCategory_Click);
            // 
            // button_factoryDefaultStartup
            // 
            resources.ApplyResources(this.button_factoryDefaultStartup, "button_factoryDefaultStartup");
            this.button_factoryDefaultStartup.Name = "button_factoryDefaultStartup";
            this.button_factoryDefaultStartup.UseVisualStyleBackColor = true;
            this.button_factoryDefaultStartup.Click += new EventHandler(this.button_factoryDefaultStartup_Click);
            // 
            // formConfiguration
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.treeView_setting);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.panel_setting);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "formConfiguration";
            this.FormClosing += new FormClosingEventHandler(this.formConfiguration_FormClosing);
            this.Load += new EventHandler(this.formConfiguration_Load);
            this.groupBox_DownloadStructure.ResumeLayout(false);
            this.groupBox_DownloadStructure.PerformLayout();
            this.groupBox_UnpackStructure.ResumeLayout(false);
            this.groupBox_UnpackStructure.PerformLayout();
            this.groupBox_startup.ResumeLayout(false);
            this.groupBox_startup.PerformLayout();
            this.groupBox_ProxyAuthentication.ResumeLayout(false);
            this.groupBox_ProxyAuthentication.PerformLayout();
            this.groupBox_ProxyServer.ResumeLayout(false);
            this.groupBox_ProxyServer.PerformLayout();
            this.groupBox_ProxyOptions.ResumeLayout(false);
            this.groupBox_ProxyOptions.PerformLayout();
            this.groupBox_downloadperformance.ResumeLayout(false);
            this.groupBox_downloadperformance.PerformLayout();
            ((ISupportInitialize)(this.numericUpDown_downloadsimultanrious)).EndInit();
            this.groupBox_UserServer.ResumeLayout(false);
            this.groupBox_UserServer.PerformLayout();
            this.groupBox_ServerOption.ResumeLayout(false);
            this.groupBox_ServerOption.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
