using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using IXVEVO.Libraries.Cva;
using IXVEVO.Libraries.TriStateTreeViewComponent;

namespace SoftwareDownloadManager
{
	public partial class formMain : System.Windows.Forms.Form
	{
		#region List view helpers

		/// <summary>
		/// Shades alternate rows, starting with row 0 in light gray, as FormStatus does for its
		/// list. It is called again after every sort or move, because rows change position.
		/// </summary>
		private void ColorListViewRows(ListView lv)
		{
			string strRoutineName = "ColorListViewRows()";

			try
			{
				for (int iRow = 0; iRow < lv.Items.Count; iRow++)
				{
					if (0 == (iRow % 2))
					{
						lv.Items[iRow].BackColor = Color.LightGray;
					}
					else
					{
						lv.Items[iRow].BackColor = Color.White;
					}
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}
		}

		/// <summary>
		/// Returns every file under strDirectory, subfolders included, whose name matches
		/// strFilenameMask. Downloads can sit in structure subfolders of the download directory. A
		/// directory that does not exist gives an empty array.
		/// </summary>
		private string[] GetListOfFilesInDirectory(string strDirectory, string strFilenameMask)
		{
			string strRoutineName = "GetListOfFilesInDirectory()";
			string[] astrFiles = new string[0];

			try
			{
				if (!string.IsNullOrEmpty(strDirectory) && Directory.Exists(strDirectory))
				{
					astrFiles = Directory.GetFiles(strDirectory, strFilenameMask, SearchOption.AllDirectories);
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}

			return astrFiles;
		}

		/// <summary>
		/// The index of the first checked row of the remote list, or -1 when none is checked.
		/// </summary>
		private int GetNextCheckedItemIndex()
		{
			return GetNextCheckedItemIndex(listView_RemoteQuaraTixs, -1);
		}

		/// <summary>
		/// The index of the first checked row after iAfterIndex, or -1 when none is left. Starting
		/// at -1 finds the first checked row of the list.
		/// </summary>
		private int GetNextCheckedItemIndex(ListView lv, int iAfterIndex)
		{
			string strRoutineName = "GetNextCheckedItemIndex()";
			int iIndex = -1;

			try
			{
				for (int i = iAfterIndex + 1; i < lv.Items.Count; i++)
				{
					if (lv.Items[i].Checked)
					{
						iIndex = i;
						break;
					}
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}

			return iIndex;
		}

		/// <summary>
		/// The index of the row whose QuaraTix number column holds strQuaraTixId, or -1.
		/// </summary>
		private int GetRowIndex(ListView lv, string strQuaraTixId)
		{
			string strRoutineName = "GetRowIndex()";
			int iRowIndex = -1;

			try
			{
				int iQuaraTixNumberIndex = m_ccConfigurationClass.GetColumnIndex(lv, m_ccConfigurationClass.constQuaraTixNumber);
				if (iQuaraTixNumberIndex >= 0)
				{
					foreach (ListViewItem lvi in lv.Items)
					{
						if (lvi.SubItems.Count > iQuaraTixNumberIndex && lvi.SubItems[iQuaraTixNumberIndex].Text == strQuaraTixId)
						{
							iRowIndex = lvi.Index;
							break;
						}
					}
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}

			return iRowIndex;
		}

		/// <summary>
		/// Sizes the columns of the remote and local lists, as AdjustUpdateListViewColumns does for
		/// the update lists: to the headers when bHeaderSize is set or a list is empty, otherwise
		/// to the contents.
		/// </summary>
		private void AdjustListViewColumns(bool bHeaderSize)
		{
			string strRoutineName = "AdjustListViewColumns()";

			try
			{
				foreach (ListView lv in new ListView[] { listView_RemoteQuaraTixs, listView_LocalQuaraTixs })
				{
					if ((bHeaderSize == false) && (lv.Items.Count > 0))
					{
						lv.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
					}
					else
					{
						lv.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
					}
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}
		}

		/// <summary>
		/// Empties the remote and local lists and the structure table built with them, and turns
		/// off the download controls until rows are checked again.
		/// </summary>
		private void ClearListViews()
		{
			string strRoutineName = "ClearListViews()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				listView_RemoteQuaraTixs.Items.Clear();
				listView_LocalQuaraTixs.Items.Clear();

				if (m_dtStructure != null)
				{
					m_dtStructure.Clear();
				}

				toolStripButton_Download.Enabled = false;
				toolStripComboBox_DownloadAction.Enabled = false;
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);
		}

		/// <summary>
		/// Shows the number and total size of the checked rows, except while QuaraTixs are
		/// downloading, when the status line shows the download progress instead.
		/// </summary>
		private void DisplayNumberOfQuaraTixsSelected(enumApplicationState eState)
		{
			string strRoutineName = "DisplayNumberOfQuaraTixsSelected()";

			try
			{
				if (eState != enumApplicationState.QuaraTixDownloading)
				{
					UpdateStatusQuaraTixsSelected(listView_RemoteQuaraTixs.CheckedItems.Count + listView_LocalQuaraTixs.CheckedItems.Count);
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}
		}

		/// <summary>
		/// Sorts checked rows before unchecked ones, and rows of the same check state by their
		/// first column, so the rows that a hardware id search checked come to the top.
		/// </summary>
		private class ListViewItemCheckboxComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				ListViewItem lviX = (ListViewItem)x;
				ListViewItem lviY = (ListViewItem)y;

				if (lviX.Checked != lviY.Checked)
				{
					return lviX.Checked ? -1 : 1;
				}

				return string.Compare(lviX.Text, lviY.Text, StringComparison.OrdinalIgnoreCase);
			}
		}

		#endregion

		#region Product tree

		/// <summary>
		/// True when a node under Node (the whole tri-state tree when Node is null) is checked or
		/// partly checked.
		/// </summary>
		public bool HasAtLeastOneNodeChecked(TreeNode Node)
		{
			string strRoutineName = "HasAtLeastOneNodeChecked()";
			bool bChecked = false;

			try
			{
				TreeNodeCollection tncNodes = (Node == null) ? triStateTreeView_QuaraTixs.Nodes : Node.Nodes;

				foreach (TreeNode tnChild in tncNodes)
				{
					if ((triStateTreeView_QuaraTixs.GetChecked(tnChild) != TriStateTreeView.CheckState.Unchecked) ||
						HasAtLeastOneNodeChecked(tnChild))
					{
						bChecked = true;
						break;
					}
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}

			return bChecked;
		}

		/// <summary>
		/// True when exactly one language node of the tri-state tree is checked. The latest
		/// QuaraTixs can only be worked out for one language.
		/// </summary>
		private bool HasOnlyOneLanguageNodeChecked()
		{
			string strRoutineName = "HasOnlyOneLanguageNodeChecked()";

			int iLanguageNodesChecked = 0;

			try
			{
				iLanguageNodesChecked = GetLanguageNodes(triStateTreeView_QuaraTixs, true).Count;
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}

			return (iLanguageNodesChecked == 1);
		}

		/// <summary>
		/// The language (leaf) nodes of the tree, in tree order; with bCheckedOnly only those that
		/// are checked.
		/// </summary>
		private List<TreeNode> GetLanguageNodes(TreeView tv, bool bCheckedOnly)
		{
			List<TreeNode> listLanguageNodes = new List<TreeNode>();
			Stack<TreeNode> stackNodes = new Stack<TreeNode>();

			for (int i = tv.Nodes.Count - 1; i >= 0; i--)
			{
				stackNodes.Push(tv.Nodes[i]);
			}

			while (stackNodes.Count > 0)
			{
				TreeNode tnNode = stackNodes.Pop();

				if (tnNode.Name == "Language")
				{
					if ((bCheckedOnly == false) || tnNode.Checked)
					{
						listLanguageNodes.Add(tnNode);
					}
				}
				else
				{
					for (int i = tnNode.Nodes.Count - 1; i >= 0; i--)
					{
						stackNodes.Push(tnNode.Nodes[i]);
					}
				}
			}

			return listLanguageNodes;
		}

		/// <summary>
		/// A product selection changed. Unless saved paths are being restored, the configuration
		/// is marked changed and Apply and Clear All follow the tree.
		/// </summary>
		private void HandleTreeViewAfterCheckEvent(TreeNode Node)
		{
			string strRoutineName = "HandleTreeViewAfterCheckEvent()";

			try
			{
				if (m_bLoadingCheckedNodePaths == false)
				{
					SetDirtyConfiguration(true);

					bool bChecked = HasAtLeastOneNodeChecked(null);
					toolStripButton_Apply.Enabled = bChecked;
					toolStripButton_ClearAll.Enabled = bChecked;
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}
		}

		/// <summary>
		/// Unchecks every node of the tri-state tree. Setting a top node unchecks its children.
		/// </summary>
		private void ClearAllCheckedNodes()
		{
			string strRoutineName = "ClearAllCheckedNodes()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				foreach (TreeNode tnNode in triStateTreeView_QuaraTixs.Nodes)
				{
					triStateTreeView_QuaraTixs.SetChecked(tnNode, TriStateTreeView.CheckState.Unchecked);
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);
		}

		/// <summary>
		/// Empties both product trees before a catalog is shown again.
		/// </summary>
		private void ClearQuaraTixsTreeView()
		{
			string strRoutineName = "ClearQuaraTixsTreeView()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				triStateTreeView_QuaraTixs.Nodes.Clear();
				treeView_QuaraTixsForMyPC.Nodes.Clear();
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);
		}

		/// <summary>
		/// Builds the one branch of this PC: product line, family, model (from the system id and
		/// model name), the running OS and the language of its LCID. The nodes carry the same
		/// names and tags as in the product tree, so FillListViews reads both trees alike.
		/// </summary>
		private void FillQuaraTixsForMyPCTreeView()
		{
			string strRoutineName = "FillQuaraTixsForMyPCTreeView()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				treeView_QuaraTixsForMyPC.BeginUpdate();
				treeView_QuaraTixsForMyPC.Nodes.Clear();
				// The OS name the install checks compare with the CVA files comes from the catalog
				m_strSSMOSName = m_ccCatalogClass.GetSSMOSNameFromOSMSName(m_strMSOSName);

				string strModelName = m_ccCatalogClass.GetProductModelFromSystemID(m_strSystemID, m_strSystemModelName, false);
				string strModelId = m_ccCatalogClass.GetProductModelFromSystemID(m_strSystemID, m_strSystemModelName, true);

				if (!string.IsNullOrEmpty(strModelName) && m_ccCatalogClass.LoadModelDetailDatabase(strModelId))
				{
					string strFamilyName = m_ccCatalogClass.GetProductFamilyFromProductModel(strModelName, false);
					string strLineName = m_ccCatalogClass.GetProductLineFromProductFamily(strFamilyName, false);

					TreeNode tnLine = treeView_QuaraTixsForMyPC.Nodes.Add(strLineName);
					tnLine.Name = "ProductLine";
					TreeNode tnFamily = tnLine.Nodes.Add(strFamilyName);
					tnFamily.Name = "ProductFamily";
					TreeNode tnModel = tnFamily.Nodes.Add(strModelName);
					tnModel.Name = "ProductModel";
					// As in the product tree: the model id in a legacy catalog, the index of the
					// loaded model detail in a split one.
					tnModel.Tag = m_ccCatalogClass.IsLegacyCatalog ? strModelId : m_ccCatalogClass.GetIndexFromModelId(strModelId).ToString();

					string strOSId = m_ccCatalogClass.GetOSIdFromOSMSName(m_strMSOSName, strModelId);
					if (!string.IsNullOrEmpty(strOSId))
					{
						TreeNode tnOS = tnModel.Nodes.Add(m_ccCatalogClass.GetOSNameFromOSMSName(m_strMSOSName, strModelId, false));
						tnOS.Name = "OperatingSystem";
						tnOS.Tag = strOSId;

						string strLangId = m_ccCatalogClass.GetLangIdFromLCID(m_strLCID, strOSId, strModelId);
						if (!string.IsNullOrEmpty(strLangId))
						{
							TreeNode tnLanguage = tnOS.Nodes.Add(m_ccCatalogClass.GetLangNameFromLCID(m_strLCID, false));
							tnLanguage.Name = "Language";
							tnLanguage.Tag = strLangId;
						}
						else
						{
							m_logClass.LogWarning(string.Format("Language [{0:s}] of this PC is not in the catalog for [{1:s}]", m_strLCID, strModelName));
						}
					}
					else
					{
						m_logClass.LogWarning(string.Format("OS [{0:s}] of this PC is not in the catalog for [{1:s}]", m_strMSOSName, strModelName));
					}

					treeView_QuaraTixsForMyPC.ExpandAll();
				}
				else
				{
					m_logClass.LogWarning(string.Format("This PC [{0:s}] [{1:s}] is not in the catalog", m_strSystemID, m_strSystemModelName));
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}
			finally
			{
				treeView_QuaraTixsForMyPC.EndUpdate();
			}

			m_logClass.LogRoutineOut(strRoutineName);
		}

		#endregion

		#region Filling the lists

		/// <summary>
		/// Lists the QuaraTixs of the checked products (of this PC in personal and update mode):
		/// the ones already in the download directory in the local list, the others in the remote
		/// list.
		/// </summary>
		private void FillListViews()
		{
			FillListViewsFromProducts(false);
		}

		/// <summary>
		/// The same lists for a driver pack, with only the DPB-compliant QuaraTixs. sender is the
		/// Apply button when the user asked for them.
		/// </summary>
		private void FillListViewsDriverPack(object sender)
		{
			m_logClass.LogStatus(string.Format("Driver pack QuaraTixs listed for [{0:s}]", (sender != null) ? sender.ToString() : "Wizard"));
			FillListViewsFromProducts(true);
		}

		private void FillListViewsFromProducts(bool bDriverPackOnly)
		{
			string strRoutineName = "FillListViewsFromProducts()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				UseWaitCursor = true;
				toolStripButton_CancelApply.Enabled = true;

				ClearListViews();

				listView_RemoteQuaraTixs.BeginUpdate();
				listView_LocalQuaraTixs.BeginUpdate();

				bool bMyPC = (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.PersonalMode) ||
							 (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.UpdateMode);

				// Each QuaraTix gets one row, in the order first met, with the models that list it
				List<string> listQuaraTixIds = new List<string>();
				Dictionary<string, string> dictSupersede = new Dictionary<string, string>();
				Dictionary<string, List<string>> dictModels = new Dictionary<string, List<string>>();

				foreach (TreeNode tnLanguage in GetLanguageNodes(bMyPC ? treeView_QuaraTixsForMyPC : (TreeView)triStateTreeView_QuaraTixs, !bMyPC))
				{
					Application.DoEvents();
					if (m_ascAppStateClass.CancelDownload)
					{
						break;
					}

					TreeNode tnOS = tnLanguage.Parent;
					TreeNode tnModel = tnOS.Parent;
					TreeNode tnFamily = tnModel.Parent;

					DataRow[] drQuaraTixs = m_ccCatalogClass.IsLegacyCatalog ?
						m_ccCatalogClass.GetSPRowsUnderLang(tnLanguage.Tag.ToString(), m_ascAppStateClass.ShowLatestQuaraTixs) :
						m_ccCatalogClass.GetSPRowsUnderLang(Convert.ToInt32(tnModel.Tag), tnLanguage.Tag.ToString(), m_ascAppStateClass.ShowLatestQuaraTixs);

					if (drQuaraTixs == null)
					{
						continue;
					}

					foreach (DataRow drQuaraTix in drQuaraTixs)
					{
						string strQuaraTixId = drQuaraTix["Id"].ToString().Trim();

						if (!dictModels.ContainsKey(strQuaraTixId))
						{
							listQuaraTixIds.Add(strQuaraTixId);
							dictModels.Add(strQuaraTixId, new List<string>());
							dictSupersede.Add(strQuaraTixId, drQuaraTix.Table.Columns.Contains("S") ? drQuaraTix["S"].ToString().Trim() : "");
						}
						if (!dictModels[strQuaraTixId].Contains(tnModel.Text))
						{
							dictModels[strQuaraTixId].Add(tnModel.Text);
						}

						// The platform structure of the download directory (StructureOption 1)
						if (m_dtStructure != null)
						{
							AddStructureTableRecord(strQuaraTixId, tnFamily.Parent.Text, tnFamily.Text, tnModel.Text, tnOS.Text, tnLanguage.Text,
								m_ccCatalogClass.GetQuaraTixNameFromId(strQuaraTixId));
						}
					}
				}

				// The QuaraTixs already downloaded, by file name
				List<string> listDownloadedFiles = new List<string>();
				foreach (string strFile in GetListOfFilesInDirectory(m_ccConfigurationClass.DownloadDirectory, GenerateQuaraTixFilenameFromID("*", "")))
				{
					listDownloadedFiles.Add(Path.GetFileName(strFile).ToLower());
				}

				foreach (string strQuaraTixId in listQuaraTixIds)
				{
					Application.DoEvents();
					if (m_ascAppStateClass.CancelDownload)
					{
						break;
					}

					string strName, strVersion, strPurpose, strCategory, strSupportedOS, strSupportedLanguages, strUrl, strMd5;
					long lSize;
					DateTime dtDateReleased;
					bool bSSMCompliant, bDPBCompliant;

					if (!m_ccCatalogClass.GetQuaraTixRecordFromId(strQuaraTixId, out strName, out strVersion, out strPurpose, out strCategory,
						out lSize, out strSupportedOS, out strSupportedLanguages, out dtDateReleased, out bSSMCompliant, out bDPBCompliant, out strUrl, out strMd5))
					{
						m_logClass.LogWarning(string.Format("QuaraTix [{0:s}] is not in the catalog", strQuaraTixId));
						continue;
					}

					if (bDriverPackOnly && !bDPBCompliant && !m_ccCatalogClass.DebugSimulateDpbCompliance)
					{
						continue;
					}

					// The category filter lists the categories that are left out
					if (m_ccConfigurationClass.m_listCategoryFilter.Contains(strCategory))
					{
						continue;
					}

					bool bDownloaded = listDownloadedFiles.Contains(GenerateQuaraTixFilenameFromID(strQuaraTixId, "").ToLower());

					// Hidden QuaraTixs are not offered for download; update mode shows them as
					// hidden in its installed list
					if (!bDownloaded && (m_ascAppStateClass.AppMode != AppStateClass.eAppMode.UpdateMode) &&
						m_hscHiddenQuaraTixClass.IsHiddenQuaraTix(strQuaraTixId))
					{
						continue;
					}

					ListView lv = bDownloaded ? listView_LocalQuaraTixs : listView_RemoteQuaraTixs;
					ListViewItem lviRow = new ListViewItem();

					for (int iColumn = 0; iColumn < lv.Columns.Count; iColumn++)
					{
						string strHeader = lv.Columns[iColumn].Text;
						string strValue = "";

						if (strHeader == m_ccConfigurationClass.constName)
							strValue = strName;
						else if (strHeader == m_ccConfigurationClass.constVersion)
							strValue = strVersion;
						else if (strHeader == m_ccConfigurationClass.constPriority)
							strValue = strPurpose;
						else if (strHeader == m_ccConfigurationClass.constCategory)
							strValue = strCategory;
						else if (strHeader == m_ccConfigurationClass.constSize)
							strValue = LeftPad(MyStringClass.ConvertIntToDecimalString(lSize), 9);
						else if (strHeader == m_ccConfigurationClass.constSupportedLanguages)
							strValue = strSupportedLanguages;
						else if (strHeader == m_ccConfigurationClass.constSupportedOS)
							strValue = strSupportedOS;
						else if (strHeader == m_ccConfigurationClass.constSupportedModels)
							strValue = string.Join(", ", dictModels[strQuaraTixId].ToArray());
						else if (strHeader == m_ccConfigurationClass.constDateReleased)
							strValue = dtDateReleased.ToString(constDateFormat);
						else if ((strHeader == m_ccConfigurationClass.constSSMCompliant) ||
								 (strHeader == m_ccConfigurationClass.constInstallable) ||
								 (strHeader == m_ccConfigurationClass.constSilentInstall))
							strValue = bSSMCompliant ? "Yes" : "No";
						else if (strHeader == "DPB-Compliant")
							strValue = bDPBCompliant ? "Yes" : "No";
						else if (strHeader == m_ccConfigurationClass.constQuaraTixNumber)
							strValue = strQuaraTixId;
						else if (strHeader == m_ccConfigurationClass.constSupersede)
							strValue = dictSupersede[strQuaraTixId];

						if (iColumn == 0)
						{
							lviRow.Text = strValue;
						}
						else
						{
							lviRow.SubItems.Add(strValue);
						}
					}

					// Critical packages are shown in red, except while a driver pack is built
					if ((string.Compare(strPurpose.Trim(), "critical", StringComparison.OrdinalIgnoreCase) == 0) &&
						!m_ascAppStateClass.BuildDriverPack)
					{
						lviRow.ForeColor = Color.Red;
					}

					lv.Items.Add(lviRow);

					// State image 0 marks a downloaded QuaraTix, which may be installed manually
					if (bDownloaded)
					{
						lviRow.StateImageIndex = 0;
					}
				}

				ColorListViewRows(listView_RemoteQuaraTixs);
				ColorListViewRows(listView_LocalQuaraTixs);
				AdjustListViewColumns(false);

				m_logClass.LogStatus(string.Format("QuaraTixs listed: [{0:d}] to download, [{1:d}] downloaded",
					listView_RemoteQuaraTixs.Items.Count, listView_LocalQuaraTixs.Items.Count));

				if (m_ascAppStateClass.CancelDownload == false)
				{
					SetApplicationState(enumApplicationState.ReadyForDownload);
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}
			finally
			{
				listView_RemoteQuaraTixs.EndUpdate();
				listView_LocalQuaraTixs.EndUpdate();
				toolStripButton_CancelApply.Enabled = false;
				toolStripButton_ClearAll.Enabled = HasAtLeastOneNodeChecked(null);
				UseWaitCursor = false;
			}

			// Refreshes the download buttons and the selection count
			listView_RemoteQuaraTixs_ItemChecked(null, null);

			m_logClass.LogRoutineOut(strRoutineName);
		}

		#endregion

		#region Modes and interface toggles

		/// <summary>
		/// Puts the window into one of the four modes: the product tree or this PC's tree, their
		/// columns, the personal download directory, the download actions of a driver pack, and
		/// the lists of the mode.
		/// </summary>
		private void SwitchApplicationMode(AppStateClass.eAppMode eAppMode)
		{
			string strRoutineName = "SwitchApplicationMode()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				m_logClass.LogStatus(string.Format("Switching from [{0:s}] to [{1:s}]", m_ascAppStateClass.AppMode.ToString(), eAppMode.ToString()));

				bool bWasMyPC = (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.PersonalMode) ||
								(m_ascAppStateClass.AppMode == AppStateClass.eAppMode.UpdateMode);
				bool bMyPC = (eAppMode == AppStateClass.eAppMode.PersonalMode) ||
							 (eAppMode == AppStateClass.eAppMode.UpdateMode);
				bool bWasDriverPack = m_ascAppStateClass.BuildDriverPack;

				if (eAppMode != AppStateClass.eAppMode.UpdateMode)
				{
					ShowUpdateMode(false);
				}

				// This PC downloads into the personal download directory; the configured ones are
				// kept and come back with the product modes
				if (bMyPC && !bWasMyPC)
				{
					m_ccConfigurationClass.SavedDownloadDirectory = m_ccConfigurationClass.DownloadDirectory;
					m_ccConfigurationClass.SavedUnpackDirectory = m_ccConfigurationClass.UnpackDirectory;
					m_ccConfigurationClass.DownloadDirectory = m_scSettingsClass.SMBDownloadDirectory;
					m_ccConfigurationClass.UnpackDirectory = m_scSettingsClass.SMBDownloadDirectory;
				}
				else if (!bMyPC && bWasMyPC && !string.IsNullOrEmpty(m_ccConfigurationClass.SavedDownloadDirectory))
				{
					m_ccConfigurationClass.DownloadDirectory = m_ccConfigurationClass.SavedDownloadDirectory;
					m_ccConfigurationClass.UnpackDirectory = m_ccConfigurationClass.SavedUnpackDirectory;
				}

				m_ascAppStateClass.AppMode = eAppMode;
				m_ascAppStateClass.BuildDriverPack = (eAppMode == AppStateClass.eAppMode.DriverPackMode);

				toolStripButton_EnterpriseMode.Checked = (eAppMode == AppStateClass.eAppMode.ProductMode);
				toolStripButton_PersonalMode.Checked = (eAppMode == AppStateClass.eAppMode.PersonalMode);
				toolStripButton_UpdateMode.Checked = (eAppMode == AppStateClass.eAppMode.UpdateMode);
				toolStripButton_DriverPackMode.Checked = (eAppMode == AppStateClass.eAppMode.DriverPackMode);

				// The tree and its tool strip
				triStateTreeView_QuaraTixs.Visible = !bMyPC;
				toolStrip_Catalog.Visible = !bMyPC;
				treeView_QuaraTixsForMyPC.Visible = bMyPC;
				toolStripLabel_ProductCatalog2.Text = bMyPC ? MessageBoxStrings.constButton_MyPC : MessageBoxStrings.constButton_ProductCatalog;

				// The columns of the mode
				m_ccConfigurationClass.CreateColumnsInListViews(listView_RemoteQuaraTixs, bMyPC ? m_ccConfigurationClass.m_listSMBRemoteColumnNames : m_ccConfigurationClass.m_listSelectedColumnNames);
				m_ccConfigurationClass.CreateColumnsInListViews(listView_LocalQuaraTixs, bMyPC ? m_ccConfigurationClass.m_listSMBLocalColumnNames : m_ccConfigurationClass.m_listSelectedColumnNames);

				if (bWasDriverPack != m_ascAppStateClass.BuildDriverPack)
				{
					// A driver pack is built into a zip, cab, iso or wim file
					toolStripComboBox_DownloadAction.Items.Clear();
					if (m_ascAppStateClass.BuildDriverPack)
					{
						toolStripComboBox_DownloadAction.Items.AddRange(new object[] {
							MessageBoxStrings.constButton_DownloadAndBuildZipFile,
							MessageBoxStrings.constButton_DownloadAndBuildCabFile,
							MessageBoxStrings.constButton_DownloadAndBuildIsoFile,
							MessageBoxStrings.constButton_DownloadAndBuildWimFile});
					}
					else
					{
						toolStripComboBox_DownloadAction.Items.AddRange(new object[] {
							MessageBoxStrings.constButton_DownloadOnly,
							MessageBoxStrings.constButton_DownloadAndUnpack,
							MessageBoxStrings.constButton_DownloadAndInstall});
					}
					toolStripComboBox_DownloadAction.SelectedIndex = 0;

					// The product tree shows only DPB-compliant models for a driver pack
					FillQuaraTixsTreeView();
					LoadCheckedNodePaths();
				}

				ClearListViews();

				switch (eAppMode)
				{
					case AppStateClass.eAppMode.PersonalMode:
						FillListViews();
						break;
					case AppStateClass.eAppMode.UpdateMode:
						SwitchToQuaraTixUpdateMode(false);
						break;
					default:
						ResetApplyCancelButtons();
						break;
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);
		}

		/// <summary>
		/// Checks this PC: lists its QuaraTixs, fetches their CVA files once, sorts them by their
		/// install status into the available and installed lists and shows those lists. With
		/// bDebugMode every status shows under its own code. An automatic report run writes the
		/// status report and ends.
		/// </summary>
		private void SwitchToQuaraTixUpdateMode(bool bDebugMode)
		{
			string strRoutineName = "SwitchToQuaraTixUpdateMode()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				if (m_ascAppStateClass.AppMode != AppStateClass.eAppMode.UpdateMode)
				{
					// The mode switch comes back here in update mode
					SwitchApplicationMode(AppStateClass.eAppMode.UpdateMode);
					if (bDebugMode == false)
					{
						m_logClass.LogRoutineOut(strRoutineName);
						return;
					}
				}

				UseWaitCursor = true;
				SetApplicationState(enumApplicationState.CheckingInstalledQuaraTixs);

				FillListViews();
				UseWaitCursor = true;

				if (m_ascAppStateClass.DownloadCvaFiles)
				{
					DownloadAllCvaFiles();
				}

				listView_AvailableQuaraTixs.Items.Clear();
				listView_InstalledQuaraTixs.Items.Clear();
				m_ccConfigurationClass.CreateColumnsInListViews(listView_AvailableQuaraTixs, m_ccConfigurationClass.m_listUpdateColumnNames);
				m_ccConfigurationClass.CreateColumnsInListViews(listView_InstalledQuaraTixs, m_ccConfigurationClass.m_listUpdateColumnNames);

				FillUpdateListViews(listView_RemoteQuaraTixs, false, bDebugMode);
				FillUpdateListViews(listView_LocalQuaraTixs, true, bDebugMode);

				ShowUpdateMode(true);

				toolStripButton_Install.Enabled = (listView_AvailableQuaraTixs.CheckedItems.Count > 0);
				SetApplicationState(enumApplicationState.ReadyForDownload);

				if (m_ascAppStateClass.AutoReport)
				{
					GenerateQuaraTixInstallReport();
					Close();
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}
			finally
			{
				UseWaitCursor = false;
			}

			m_logClass.LogRoutineOut(strRoutineName);
		}

		/// <summary>
		/// Shows the available and installed lists in place of the tree and the download lists,
		/// or (bShow false) the tree and the download lists again, which show a download and
		/// install as it runs.
		/// </summary>
		private void ShowUpdateMode(bool bShow)
		{
			string strRoutineName = "ShowUpdateMode()";

			try
			{
				if (bShow)
				{
					splitContainer3.Bounds = splitContainer1.Bounds;
					splitContainer3.Visible = true;
					splitContainer3.BringToFront();
					splitContainer1.Visible = false;
				}
				else
				{
					splitContainer3.Visible = false;
					splitContainer1.Visible = true;
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}
		}

		/// <summary>
		/// Switches between all products and this PC, through the mode buttons.
		/// </summary>
		private void ToggleAllProductsInterface()
		{
			string strRoutineName = "ToggleAllProductsInterface()";

			try
			{
				if ((m_ascAppStateClass.AppMode == AppStateClass.eAppMode.PersonalMode) ||
					(m_ascAppStateClass.AppMode == AppStateClass.eAppMode.UpdateMode))
				{
					toolStripButton_EnterpriseMode_Click(null, null);
				}
				else
				{
					toolStripButton_PersonalMode_Click(null, null);
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}
		}

		/// <summary>
		/// Shows only the latest QuaraTixs (not superseded) or all of them, and lists them again
		/// when lists are already shown: ready for download, or after a download ended.
		/// </summary>
		private void ToggleShowLatestQuaraTixsInterface()
		{
			string strRoutineName = "ToggleShowLatestQuaraTixsInterface()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				m_ascAppStateClass.ShowLatestQuaraTixs = !m_ascAppStateClass.ShowLatestQuaraTixs;

				toolStripButton_ShowLatestQuaraTixs.Checked = m_ascAppStateClass.ShowLatestQuaraTixs;
				toolStripButton_ShowLatestQuaraTixs.Text = m_ascAppStateClass.ShowLatestQuaraTixs ?
					MessageBoxStrings.constButton_ShowAllQuaraTixs : MessageBoxStrings.constButton_ShowLatestQuaraTixs;

				if ((m_eApplicationState == enumApplicationState.ReadyForDownload) ||
					(m_eApplicationState == enumApplicationState.QuaraTixDownloadComplete) ||
					(m_eApplicationState == enumApplicationState.QuaraTixDownloadCanceled))
				{
					if (m_ascAppStateClass.BuildDriverPack)
					{
						FillListViewsDriverPack(null);
					}
					else
					{
						FillListViews();
					}
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);
		}

		/// <summary>
		/// Hides or shows the title strips above the tree and the lists, for more room.
		/// </summary>
		private void ToggleEfficientUserInterface()
		{
			string strRoutineName = "ToggleEfficientUserInterface()";

			try
			{
				m_ascAppStateClass.UseEfficientUI = !m_ascAppStateClass.UseEfficientUI;

				toolStrip_CatalogTitle.Visible = !m_ascAppStateClass.UseEfficientUI;
				toolStrip_RemoteQuaraTixsTitle.Visible = !m_ascAppStateClass.UseEfficientUI;
				toolStrip_LocalQuaraTixsTitle.Visible = !m_ascAppStateClass.UseEfficientUI;
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}
		}

		/// <summary>
		/// Apply and Clear All follow the checked products; Cancel is only for a running Apply.
		/// </summary>
		private void ResetApplyCancelButtons()
		{
			string strRoutineName = "ResetApplyCancelButtons()";

			try
			{
				bool bChecked = HasAtLeastOneNodeChecked(null);
				toolStripButton_Apply.Enabled = bChecked;
				toolStripButton_ClearAll.Enabled = bChecked;
				toolStripButton_CancelApply.Enabled = false;
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}
		}

		#endregion

		#region Download list bookkeeping

		/// <summary>
		/// The QuaraTix is downloaded: its row in the local list is marked done and the progress
		/// shown.
		/// </summary>
		private void CompleteThisDownloadFromListView(string strQuaraTixId)
		{
			string strRoutineName = "CompleteThisDownloadFromListView()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				int iRowIndex = GetRowIndex(listView_LocalQuaraTixs, strQuaraTixId);
				if (iRowIndex >= 0)
				{
					listView_LocalQuaraTixs.Items[iRowIndex].StateImageIndex = 0;
				}

				toolStripProgressBar1.Maximum = m_iTotalQuaraTixsToDownload;
				toolStripProgressBar1.Value = Math.Min(m_iNumberOfQuaraTixsDownloaded, m_iTotalQuaraTixsToDownload);
				UpdateStatusDownloading(m_iNumberOfQuaraTixsDownloaded, m_iTotalQuaraTixsToDownload);

				ColorListViewRows(listView_LocalQuaraTixs);

				Application.DoEvents();
				this.Update();
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);
		}

		/// <summary>
		/// The download failed: the QuaraTix goes on the bad-URL or the failed list, and its row
		/// back to the remote list unchecked, where a retry checks it again.
		/// </summary>
		private void PostponeThisDownloadFromListView(string strQuaraTixId, bool bIsBadUrl)
		{
			string strRoutineName = "PostponeThisDownloadFromListView()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				if (bIsBadUrl)
				{
					string strModels = "N/A";
					int iRowIndex = GetRowIndex(listView_LocalQuaraTixs, strQuaraTixId);
					int iModelsIndex = m_ccConfigurationClass.GetColumnIndex(listView_LocalQuaraTixs, m_ccConfigurationClass.constSupportedModels);
					if ((iRowIndex >= 0) && (iModelsIndex >= 0))
					{
						strModels = listView_LocalQuaraTixs.Items[iRowIndex].SubItems[iModelsIndex].Text;
					}

					m_logClass.LogStatus(string.Format("QuaraTix [{0:s}] added to bad QuaraTix list", strQuaraTixId));
					m_listBadQuaraTixs.Add(strQuaraTixId);
					m_listBadQuaraTixsModels.Add(strModels);
				}
				else
				{
					m_logClass.LogStatus(string.Format("QuaraTix [{0:s}] added to failed QuaraTix list", strQuaraTixId));
					m_listFailedQuaraTixs.Add(strQuaraTixId);
				}

				MoveQuaraTixBackToRemoteListView(strQuaraTixId, false);
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);
		}

		/// <summary>
		/// The download was cancelled: the row goes back to the remote list, checked like the
		/// QuaraTixs that did not start, so Download picks them all up again.
		/// </summary>
		private void CancelThisDownloadFromListView(string strQuaraTixId)
		{
			string strRoutineName = "CancelThisDownloadFromListView()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				MoveQuaraTixBackToRemoteListView(strQuaraTixId, true);
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);
		}

		/// <summary>
		/// Moves the local row of the QuaraTix to the top of the remote list, as
		/// MoveFromLocalToRemote does for checked rows.
		/// </summary>
		private void MoveQuaraTixBackToRemoteListView(string strQuaraTixId, bool bChecked)
		{
			int iRowIndex = GetRowIndex(listView_LocalQuaraTixs, strQuaraTixId);
			if (iRowIndex >= 0)
			{
				ListViewItem lviLocal = listView_LocalQuaraTixs.Items[iRowIndex];
				ListViewItem lviRemote = new ListViewItem();
				lviRemote.Text = lviLocal.Text;
				for (int i = 1; i < lviLocal.SubItems.Count; i++)
				{
					lviRemote.SubItems.Add(lviLocal.SubItems[i].Text);
				}
				lviRemote.ForeColor = lviLocal.ForeColor;
				lviLocal.Remove();
				listView_RemoteQuaraTixs.Items.Insert(0, lviRemote);
				lviRemote.Checked = bChecked;

				ColorListViewRows(listView_RemoteQuaraTixs);
				ColorListViewRows(listView_LocalQuaraTixs);
			}
		}

		/// <summary>
		/// What follows a finished download: the QuaraTix is unpacked when the download action
		/// unpacks, and for a driver pack, whose build takes the unpacked drivers. An install
		/// is staged for all QuaraTixs at the end of the run.
		/// </summary>
		private void PerformNextActionForThisQuaraTix(string strQuaraTixId)
		{
			string strRoutineName = "PerformNextActionForThisQuaraTix()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				if (m_ascAppStateClass.CancelDownload == false)
				{
					if (m_ascAppStateClass.LaunchExtract || m_ascAppStateClass.BuildDriverPack)
					{
						UnpackThisQuaraTix(strQuaraTixId);
					}
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);
		}

		#endregion

		#region Dialogs

		/// <summary>
		/// The options dialog, opened on the page named strSelectedNode. OK takes over the
		/// configuration, the proxy and the start-up settings and, when anything changed, shows
		/// the tree and the lists again with the new filters.
		/// </summary>
		private void ShowConfigurationDialog(string strSelectedNode)
		{
			string strRoutineName = "ShowConfigurationDialog()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				formConfiguration frmConfiguration = new formConfiguration(m_logClass);

				DataRowCollection drcRows;
				if ((drcRows = m_ccCatalogClass.GetOSRows()) != null)
				{
					foreach (DataRow drOS in drcRows)
					{
						frmConfiguration.AddToAvailableOS(drOS["Name"].ToString().Trim());
					}
				}
				if ((drcRows = m_ccCatalogClass.GetLanguageRows()) != null)
				{
					foreach (DataRow drLanguage in drcRows)
					{
						frmConfiguration.AddToAvailableLanguage(drLanguage["Name"].ToString().Trim());
					}
				}
				foreach (ListView lv in new ListView[] { listView_RemoteQuaraTixs, listView_LocalQuaraTixs })
				{
					int iCategoryIndex = m_ccConfigurationClass.GetColumnIndex(lv, m_ccConfigurationClass.constCategory);
					if (iCategoryIndex >= 0)
					{
						foreach (ListViewItem lvi in lv.Items)
						{
							frmConfiguration.AddToAvailableCategory(lvi.SubItems[iCategoryIndex].Text);
						}
					}
				}

				m_ccConfigurationClass.TransferToConfigurationForm(frmConfiguration, strSelectedNode);

				frmConfiguration.ProxyOption = m_scSettingsClass.ProxyOption;
				frmConfiguration.HttpProxyServer = m_scSettingsClass.HttpProxyServer;
				frmConfiguration.HttpProxyPort = m_scSettingsClass.HttpProxyPort;
				frmConfiguration.FtpProxyServer = m_scSettingsClass.FtpProxyServer;
				frmConfiguration.FtpProxyPort = m_scSettingsClass.FtpProxyPort;
				frmConfiguration.ProxyLoginRequired = m_scSettingsClass.ProxyLoginRequired;
				frmConfiguration.ProxyUserName = m_scSettingsClass.ProxyUserName;
				frmConfiguration.ProxyUserPassword = m_scSettingsClass.ProxyUserPassword;
				frmConfiguration.DefaultHttpProxyServer = m_scSettingsClass.DefaultHttpProxyServer;
				frmConfiguration.DefaultHttpProxyPort = m_scSettingsClass.DefaultHttpProxyPort;
				frmConfiguration.DefaultProxyUserName = m_scSettingsClass.DefaultProxyUserName;
				frmConfiguration.DefaultProxyPassword = m_scSettingsClass.DefaultProxyPassword;
				frmConfiguration.UpdateSDMOnStartup = m_scSettingsClass.UpdateSDMOnStartup;
				// The catalog check at start is the override file's switch; the start mode is the
				// one the mode question sets (0 all products, 1 this PC, 2 update mode)
				frmConfiguration.UpdateQuaratixCatelogOnStartup = !m_ocOverrideClass.DebugForceUseLocalCatalog;
				frmConfiguration.OperationModeOnStartup = m_scSettingsClass.SwitchToUpdateMode ? 2 : (m_scSettingsClass.SwitchToSMBMode ? 1 : 0);

				frmConfiguration.SelectedSettingNode = strSelectedNode;

				if (frmConfiguration.ShowDialog(this) == DialogResult.OK)
				{
					m_ccConfigurationClass.TransferFromConfigurationForm(frmConfiguration);
					SetDownloadLogon();

					m_scSettingsClass.ProxyOption = frmConfiguration.ProxyOption;
					m_scSettingsClass.HttpProxyServer = frmConfiguration.HttpProxyServer;
					m_scSettingsClass.HttpProxyPort = frmConfiguration.HttpProxyPort;
					m_scSettingsClass.FtpProxyServer = frmConfiguration.FtpProxyServer;
					m_scSettingsClass.FtpProxyPort = frmConfiguration.FtpProxyPort;
					m_scSettingsClass.ProxyLoginRequired = frmConfiguration.ProxyLoginRequired;
					m_scSettingsClass.ProxyUserName = frmConfiguration.ProxyUserName;
					m_scSettingsClass.ProxyUserPassword = frmConfiguration.ProxyUserPassword;
					m_scSettingsClass.UpdateSDMOnStartup = frmConfiguration.UpdateSDMOnStartup;
					m_scSettingsClass.SwitchToSMBMode = frmConfiguration.OperationModeOnStartup > 0;
					m_scSettingsClass.SwitchToUpdateMode = frmConfiguration.OperationModeOnStartup == 2;
					if (frmConfiguration.UpdateQuaratixCatelogOnStartup == m_ocOverrideClass.DebugForceUseLocalCatalog)
					{
						m_ocOverrideClass.GenerateOverrideFilenameIfNecessary();
						m_ocOverrideClass.DebugForceUseLocalCatalog = !frmConfiguration.UpdateQuaratixCatelogOnStartup;
					}

					SetProxyOptions();
					SaveApplicationSettings();
					SetDirtyConfiguration(true);

					// RefreshCode stays 3 when nothing was edited
					if (frmConfiguration.RefreshCode < 3)
					{
						m_ccConfigurationClass.SaveAllSelectedProducts();
						FillQuaraTixsTreeView();
						FillQuaraTixsForMyPCTreeView();
						LoadCheckedNodePaths();

						if ((listView_RemoteQuaraTixs.Items.Count > 0) || (listView_LocalQuaraTixs.Items.Count > 0))
						{
							FillListViews();
						}
						ResetApplyButton();
					}

					DisplayConfigurationInfo();
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);
		}

		/// <summary>
		/// The proxy dialog; OK takes over the proxy settings and saves them.
		/// </summary>
		private void ShowProxyOptionsDialog()
		{
			string strRoutineName = "ShowProxyOptionsDialog()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				formProxyOptions frmProxyOptions = new formProxyOptions(m_logClass);

				frmProxyOptions.ProxyOption = m_scSettingsClass.ProxyOption;
				frmProxyOptions.HttpProxyServer = m_scSettingsClass.HttpProxyServer;
				frmProxyOptions.HttpProxyPort = m_scSettingsClass.HttpProxyPort;
				frmProxyOptions.FtpProxyServer = m_scSettingsClass.FtpProxyServer;
				frmProxyOptions.FtpProxyPort = m_scSettingsClass.FtpProxyPort;
				frmProxyOptions.ProxyLoginRequired = m_scSettingsClass.ProxyLoginRequired;
				frmProxyOptions.ProxyUserName = m_scSettingsClass.ProxyUserName;
				frmProxyOptions.ProxyUserPassword = m_scSettingsClass.ProxyUserPassword;
				frmProxyOptions.DefaultHttpProxyServer = m_scSettingsClass.DefaultHttpProxyServer;
				frmProxyOptions.DefaultHttpProxyPort = m_scSettingsClass.DefaultHttpProxyPort;
				frmProxyOptions.DefaultProxyUserName = m_scSettingsClass.DefaultProxyUserName;
				frmProxyOptions.DefaultProxyPassword = m_scSettingsClass.DefaultProxyPassword;

				if (frmProxyOptions.ShowDialog(this) == DialogResult.OK)
				{
					m_scSettingsClass.ProxyOption = frmProxyOptions.ProxyOption;
					m_scSettingsClass.HttpProxyServer = frmProxyOptions.HttpProxyServer;
					m_scSettingsClass.HttpProxyPort = frmProxyOptions.HttpProxyPort;
					m_scSettingsClass.FtpProxyServer = frmProxyOptions.FtpProxyServer;
					m_scSettingsClass.FtpProxyPort = frmProxyOptions.FtpProxyPort;
					m_scSettingsClass.ProxyLoginRequired = frmProxyOptions.ProxyLoginRequired;
					m_scSettingsClass.ProxyUserName = frmProxyOptions.ProxyUserName;
					m_scSettingsClass.ProxyUserPassword = frmProxyOptions.ProxyUserPassword;

					SetProxyOptions();
					SaveApplicationSettings();
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);
		}

		#endregion

		#region Diagnostics (hidden keys)

		/// <summary>
		/// Shows what the program knows of this PC and how the server answers a ping.
		/// </summary>
		private void DisplaySystemInfo(bool bShowDetailedInformation)
		{
			string strRoutineName = "DisplaySystemInfo()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				string strMessage = "";
				strMessage += string.Format("System Id: {0:s}\n", m_strSystemID);
				strMessage += string.Format("Model: {0:s}\n", m_strSystemModelName);
				strMessage += string.Format("Catalog model: {0:s}\n", m_ccCatalogClass.GetProductModelFromSystemID(m_strSystemID, m_strSystemModelName, false));
				strMessage += string.Format("OS: {0:s}\n", m_strMSOSName);
				strMessage += string.Format("SSM OS: {0:s}\n", m_strSSMOSName);
				strMessage += string.Format("LCID: {0:s}\n", m_strLCID);
				strMessage += string.Format("BIOS: {0:s} ({1:s})\n", m_strBIOSVersionShort, m_strBIOSReleaseDate);
				strMessage += string.Format("Devices detected: {0:d}\n", (m_arrayDetectedDevices != null) ? m_arrayDetectedDevices.Length : 0);
				strMessage += string.Format("Tool Version: {0:s}\n", m_strToolVersion);
				strMessage += string.Format("Catalog Version: {0:s}\n", m_ccCatalogClass.CatalogVersion);
				strMessage += GetPingInformation(bShowDetailedInformation);

				LogMessage(strMessage);
				MessageBox.Show(strMessage, constHPCaption);
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);
		}

		/// <summary>
		/// Works out the install status of every QuaraTix of the update lists again and shows
		/// each status with the trace of its CVA file.
		/// </summary>
		private void DisplayDebugTrace()
		{
			string strRoutineName = "DisplayDebugTrace()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				string strTrace = "";

				foreach (ListView lv in new ListView[] { listView_AvailableQuaraTixs, listView_InstalledQuaraTixs })
				{
					foreach (ListViewItem lvi in lv.Items)
					{
						Application.DoEvents();

						if (lvi.Tag != null)
						{
							CvaFile cfCvaFile = (CvaFile)lvi.Tag;
							CvaFile.EnumInstallCode eInstallCode = cfCvaFile.DetermineInstalledStatus(m_arrayDetectedDevices, m_strSystemID, m_strSSMOSName, m_strBIOSVersionShort, m_strBIOSReleaseDate);

							strTrace += string.Format("[{0:s}] [{1:s}] [{2:s}]\n{3:s}\n\n", Path.GetFileName(cfCvaFile.Filename), lvi.Text, eInstallCode.ToString(), cfCvaFile.TraceMessage);
						}
						else
						{
							strTrace += string.Format("[{0:s}] [{1:s}] No CVA file\n\n", lvi.SubItems[lvi.SubItems.Count - 1].Text, lvi.Text);
						}
					}
				}

				SaveAndDisplayFile("Debug_Trace.txt", strTrace);
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);
		}

		/// <summary>
		/// Shows the CVA file of each selected row of the focused update list (the installed list
		/// when the available one has no focus).
		/// </summary>
		private void CopyAndDisplayCvaFile()
		{
			string strRoutineName = "CopyAndDisplayCvaFile()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				ListView lvSource = listView_AvailableQuaraTixs.Focused ? listView_AvailableQuaraTixs : listView_InstalledQuaraTixs;

				foreach (ListViewItem lviTarget in lvSource.SelectedItems)
				{
					if (lviTarget.Tag != null)
					{
						CopyAndDisplayFile(((CvaFile)lviTarget.Tag).Filename);
					}
					else
					{
						MessageBox.Show(MessageBoxStrings.constMessage_NoCVAFile, lviTarget.SubItems[1].Text);
					}
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);
		}

		#endregion

		#region Driver pack background workers

		private void backgroundWorker_Analyze_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			UpdateProgress(e.ProgressPercentage, 100, string.Format("Analyzing [{0:s}]", Convert.ToString(e.UserState)));
		}

		private void backgroundWorker_Analyze_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Cancelled)
			{
				m_dpb.AnalyzeCancel = true;
			}
			EndAnalyzeInBackground((e.Error != null) ? e.Error.Message : "");
		}

		private void backgroundWorker_Build_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			UpdateProgress(e.ProgressPercentage, 100, "");
			UpdateStatusDriverPackBuild(MessageBoxStrings.constState_DriverPackBuilding, e.ProgressPercentage, 100);
		}

		private void backgroundWorker_Build_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Cancelled)
			{
				m_dpb.BuildCancel = true;
			}
			EndBuildInBackground((e.Error != null) ? e.Error.Message : "");
		}

		private void backgroundWorker_Compress_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			UpdateProgress(e.ProgressPercentage, 100, Convert.ToString(e.UserState));
		}

		private void backgroundWorker_Compress_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Cancelled)
			{
				m_dpb.CompressCancel = true;
			}
			EndCompressInBackground(e);
		}

		#endregion

		#region Available and installed lists (update mode)

		private void toolStripButton_Install_Click(object sender, EventArgs e)
		{
			string strRoutineName = "toolStripButton_Install_Click()";
			try
			{
				SetupUpdateDownloadsAndInstalls();
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}
		}

		private void toolStripMenuItem_SelectAll_Click(object sender, EventArgs e)
		{
			CheckAvailableQuaraTixs(null, true);
		}

		private void toolStripMenuItem_SelectNewerVersions_Click(object sender, EventArgs e)
		{
			CheckAvailableQuaraTixs(CvaFile.EnumInstallCode.UPDATE_NEEDED, true);
		}

		private void toolStripMenuItem_SelectNotInstalled_Click(object sender, EventArgs e)
		{
			CheckAvailableQuaraTixs(CvaFile.EnumInstallCode.NEW_QUARATIX, true);
		}

		private void toolStripMenuItem_SelectNone_Click(object sender, EventArgs e)
		{
			CheckAvailableQuaraTixs(null, false);
		}

		/// <summary>
		/// Checks (or unchecks) the available rows; with an install code only the rows whose
		/// status is that code's text. Manual-install rows are never checked, since checking
		/// one asks to install it.
		/// </summary>
		private void CheckAvailableQuaraTixs(CvaFile.EnumInstallCode? eInstallCode, bool bChecked)
		{
			string strRoutineName = "CheckAvailableQuaraTixs()";

			try
			{
				UseWaitCursor = true;
				listView_AvailableQuaraTixs.BeginUpdate();

				foreach (ListViewItem lvi in listView_AvailableQuaraTixs.Items)
				{
					Application.DoEvents();

					if (bChecked && (lvi.Text == constManualInstall))
					{
						continue;
					}
					if (eInstallCode.HasValue &&
						((lvi.Tag == null) || (lvi.Text != ((CvaFile)lvi.Tag).GetInstallCodeString(eInstallCode.Value))))
					{
						continue;
					}
					lvi.Checked = bChecked;
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}
			finally
			{
				listView_AvailableQuaraTixs.EndUpdate();
				UseWaitCursor = false;
				toolStripButton_Install.Enabled = (listView_AvailableQuaraTixs.CheckedItems.Count > 0);
			}
		}

		private void toolStripMenuItem_ViewAvailableQuaraTixReleaseNotes_Click(object sender, EventArgs e)
		{
			string strRoutineName = "toolStripMenuItem_ViewAvailableQuaraTixReleaseNotes_Click()";
			try
			{
				ViewQuaraTixReleaseNotes(listView_AvailableQuaraTixs);
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}
		}

		private void toolStripMenuItem_ViewAvailableQuaraTixCVAFile_Click(object sender, EventArgs e)
		{
			string strRoutineName = "toolStripMenuItem_ViewAvailableQuaraTixCVAFile_Click()";
			try
			{
				ViewQuaraTixCVAFile(listView_AvailableQuaraTixs);
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}
		}

		private void toolStripMenuItem_HideAvailableQuaraTix_Click(object sender, EventArgs e)
		{
			string strRoutineName = "toolStripMenuItem_HideAvailableQuaraTix_Click()";
			try
			{
				HideSelectedQuaraTix(listView_AvailableQuaraTixs);
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}
		}

		private void toolStripMenuItem_ViewInstalledQuaraTixReleaseNotes_Click(object sender, EventArgs e)
		{
			string strRoutineName = "toolStripMenuItem_ViewInstalledQuaraTixReleaseNotes_Click()";
			try
			{
				ViewQuaraTixReleaseNotes(listView_InstalledQuaraTixs);
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}
		}

		private void toolStripMenuItem_ViewInstalledQuaraTixCVA_Click(object sender, EventArgs e)
		{
			string strRoutineName = "toolStripMenuItem_ViewInstalledQuaraTixCVA_Click()";
			try
			{
				ViewQuaraTixCVAFile(listView_InstalledQuaraTixs);
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}
		}

		private void toolStripMenuItem_UnhideInstalledQuaraTix_Click(object sender, EventArgs e)
		{
			string strRoutineName = "toolStripMenuItem_UnhideInstalledQuaraTix_Click()";
			try
			{
				UnhideSelectedQuaraTix(listView_InstalledQuaraTixs);
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}
		}

		#endregion

		#region Local list

		/// <summary>
		/// Copies every file of the selected downloaded QuaraTixs (package, CVA, release notes)
		/// into a folder the user picks.
		/// </summary>
		private void toolStripMenuItem_CopyQuaraTixToDirectory_Click(object sender, EventArgs e)
		{
			string strRoutineName = "toolStripMenuItem_CopyQuaraTixToDirectory_Click()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				string[] astrFiles = GetSelectedQuaraTixFiles();
				if (astrFiles.Length > 0)
				{
					if (folderBrowserDialog_CopyQuaraTix.ShowDialog(this) == DialogResult.OK)
					{
						string strDirectory = folderBrowserDialog_CopyQuaraTix.SelectedPath;

						foreach (string strFile in astrFiles)
						{
							Application.DoEvents();

							string strTarget = Path.Combine(strDirectory, Path.GetFileName(strFile));
							File.Copy(strFile, strTarget, true);
							m_logClass.LogStatus(string.Format("File [{0:s}] copied to [{1:s}]", strFile, strTarget));
						}
					}
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, exc.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);
		}

		#endregion
	}
}
