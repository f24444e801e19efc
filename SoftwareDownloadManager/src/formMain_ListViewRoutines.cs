/*
 * Keeps the form's QuaraTix list views in step with the catalog, with the CVA files in the
 * download directory and with the hidden table. FillUpdateListViews reads the installable rows of
 * a source list, looks up each id in the catalog and its CVA file to work out an install code, and
 * passes each kept row to AddRowToUpdateListView, which places it in the available or the
 * installed list. Other routines move checked rows between the remote and local lists, total their
 * sizes, read the next id to download, open release notes or CVA files, hide or unhide rows, and
 * start installers. MoveNextQuaraTixIdFromListView and GetNextQuaraTixIdFromListView both record
 * the source row index and a copied target row in shared fields, and state image 1 on a row keeps
 * it from being installed by hand. Every method catches its own exceptions and logs only the
 * message, so callers get default or partial results instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using System.IO;
using System.Diagnostics;

using System.Net.NetworkInformation;
using System.Xml.Schema;

using System.Management;

using IXVEVO.Libraries.SDMCatalog;
using IXVEVO.Libraries.TextLog;
using IXVEVO.Libraries.Download;
using IXVEVO.Libraries.Cva;

namespace SoftwareDownloadManager
{
    public partial class formMain : Form
    {
        #region Routines

		/// <summary>
		/// Moves the next checked remote row to the top of the local list by building a fresh item
		/// from it, then removing the original. Both AppMode branches copy the same values. The
		/// local list's column count sets how many remote subitems are copied, and the subitem
		/// objects themselves are added, not their text.
		/// </summary>
		private void MoveNextQuaraTixIdFromListView()
		{
			const string THIS_METHOD = "MoveNextQuaraTixIdFromListView()";
			m_logClass.LogRoutineIn(THIS_METHOD);
			try
			{
				// A negative index means no remote row is checked, and the method then changes
				// nothing.
				int iCheckedItem = GetNextCheckedItemIndex();
				if (iCheckedItem >= 0)
				{
					ListViewItem lviTemp = listView_RemoteQuaraTixs.Items[iCheckedItem];
					ListViewItem lviStage = new ListViewItem();
					lviStage.Text = lviTemp.Text;

					if (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.PersonalMode)
					{
						lviStage.Text = lviTemp.Text;
					}
					else
					{
						lviStage.Text = lviTemp.Text;
					}
					for (int i = 1; i < listView_LocalQuaraTixs.Columns.Count; i++)
					{
						if (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.PersonalMode)
						{
							lviStage.SubItems.Add(lviTemp.SubItems[i]);
						}
						else
						{
							lviStage.SubItems.Add(lviTemp.SubItems[i]);
						}
					}
					lviStage.ForeColor = lviTemp.ForeColor;
					// Inserting at index 0 keeps the most recently moved row at the top of the
					// local list.
					listView_LocalQuaraTixs.Items.Insert(0, lviStage);
					// The original is removed only after the copy is in place. Rows below it in
					// the remote list shift up one, so the recorded source index now points at the
					// row that followed it.
					lviTemp.Remove();
					// State image 1 marks a row as moved into the local list;
					// InstallThisQuaraTixManually refuses any row whose state image is not 0.
					lviStage.StateImageIndex = 1;

					// A count of one means this copy is the first row in the local list, so the
					// columns are adjusted once, when the list stops being empty.
					if (listView_LocalQuaraTixs.Items.Count == 1)
					{
						AdjustListViewColumns(false);
					}
					int iQuaratixNumberIndex = m_ccConfigurationClass.GetColumnIndex(listView_LocalQuaraTixs, m_ccConfigurationClass.constQuaraTixNumber);

					// These fields hold the same bookkeeping that GetNextQuaraTixIdFromListView
					// writes, so other routines of the form can find the source position and the
					// row now in the local list.
					m_iSourceListViewItemPosition = iCheckedItem;
					m_lviTargetItem = lviStage;

					// Both lists are recolored because a row left one and joined the other, which
					// shifts the row order that the coloring walks over.
					ColorListViewRows(listView_RemoteQuaraTixs);
					ColorListViewRows(listView_LocalQuaraTixs);
				}
			}
			catch (Exception exc)
			{
				// Only the message is logged. Any half-done move, such as a copy inserted but not
				// yet marked, stays as it is.
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", THIS_METHOD, exc.Message));
			}
			m_logClass.LogRoutineOut(THIS_METHOD);
		}

		/// <summary>
		/// Sends every checked local row back to the remote list, rebuilding each row the same way
		/// MoveNextQuaraTixIdFromListView does in the other direction.
		/// </summary>
		private void MoveFromLocalToRemote()
		{
			const string THIS_METHOD = "MoveFromLocalToRemote()";
			m_logClass.LogRoutineIn(THIS_METHOD);
			try
			{
				foreach (ListViewItem lvItem in listView_LocalQuaraTixs.CheckedItems)
				{
					ListViewItem lviStage = new ListViewItem();
                    lviStage.Text = lvItem.Text;

                    if (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.PersonalMode)
					{
						lviStage.Text = lvItem.Text;
					}
					else
					{
                        lviStage.Text = lvItem.Text;
                    }
					// Here the column count comes from the same list the row is read from, so each
					// source row has enough subitems to copy.
					for (int i = 1; i < listView_LocalQuaraTixs.Columns.Count; i++)
					{
						if (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.PersonalMode)
						{
							lviStage.SubItems.Add(lvItem.SubItems[i]);
						}
						else
						{
							lviStage.SubItems.Add(lvItem.SubItems[i]);
						}
					}
					lviStage.ForeColor = lvItem.ForeColor;
					// Each row is inserted at index 0, so the order flips. If A and then B are
					// checked in the local list, B ends up above A in the remote list.
					listView_RemoteQuaraTixs.Items.Insert(0, lviStage);
					lvItem.Remove();
					// The row is checked again after insertion so it stays marked for download in
					// the remote list.
					lviStage.Checked = true;
				}
				ColorListViewRows(listView_RemoteQuaraTixs);
				ColorListViewRows(listView_LocalQuaraTixs);
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", THIS_METHOD, exc.Message));
			}
			m_logClass.LogRoutineOut(THIS_METHOD);
		}

		/// <summary>
		/// Adds up the size column of every checked row in the remote list and then in the local
		/// list, and returns the total. Through strSize it also returns the last size text it read:
		/// the last checked local row's size, else the last checked remote row's, else an empty
		/// string.
		/// </summary>
		private int GetNextQuaraTixSizeFromListView(out string strSize)
		{
			const string THIS_METHOD = "GetNextQuaraTixSizeFromListView()";
			int iCheckedItem = 0, iSizeIndex;
			int iSize = 0;
			strSize = "";

			m_logClass.LogRoutineIn(THIS_METHOD);
            try
            {
                //  Get the file sizes for all the files before we attempt to download any of them

                iCheckedItem = -1;

                // Each call gets the index found before it, starting from -1, and the loop stops
                // when a negative index comes back.
                while ((iCheckedItem = GetNextCheckedItemIndex(listView_RemoteQuaraTixs, iCheckedItem)) >= 0)
                {
                    ListViewItem lviTemp = listView_RemoteQuaraTixs.Items[iCheckedItem];
                    ListViewItem lviStage = new ListViewItem();
                    lviStage.Text = lviTemp.Text;

                    if (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.PersonalMode)
                    {
                        lviStage.Text = lviTemp.Text;
                    }
                    else
                    {
                        lviStage.Text = lviTemp.Text;
                    }
                    // Only subitem text goes into this throwaway row, which exists just to read
                    // its size cell. The local list's column layout is used for remote rows too.
                    for (int i = 1; i < listView_LocalQuaraTixs.Columns.Count; i++)
                    {
                        if (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.PersonalMode)
                        {
                            lviStage.SubItems.Add(lviTemp.SubItems[i].Text);
                        }
                        else
                        {
                            lviStage.SubItems.Add(lviTemp.SubItems[i].Text);
                        }
                    }

                    // The size column is looked up in the local list for both loops, so remote
                    // rows are read at the local list's size position.
                    iSizeIndex = m_ccConfigurationClass.GetColumnIndex(listView_LocalQuaraTixs, m_ccConfigurationClass.constSize);

                    strSize = lviStage.SubItems[iSizeIndex].Text;
                    // For example, two checked rows whose sizes convert to 1024 and 2048 give a
                    // total of 3072.
                    iSize += MyStringClass.ConvertDecimalStringToInt(strSize);
                }


                // Starting from -1 again makes the second pass begin at the first row of the local
                // list.
                iCheckedItem = -1;

                while ((iCheckedItem = GetNextCheckedItemIndex(listView_LocalQuaraTixs, iCheckedItem)) >= 0)
                {
                    ListViewItem lviTemp = listView_LocalQuaraTixs.Items[iCheckedItem];
                    ListViewItem lviStage = new ListViewItem();
                    lviStage.Text = lviTemp.Text;

                    if (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.PersonalMode)
                    {
                        lviStage.Text = lviTemp.Text;
                    }
                    else
                    {
                        lviStage.Text = lviTemp.Text;
                    }
                    for (int i = 1; i < listView_LocalQuaraTixs.Columns.Count; i++)
                    {
                        if (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.PersonalMode)
                        {
                            lviStage.SubItems.Add(lviTemp.SubItems[i].Text);
                        }
                        else
                        {
                            lviStage.SubItems.Add(lviTemp.SubItems[i].Text);
                        }
                    }

                    iSizeIndex = m_ccConfigurationClass.GetColumnIndex(listView_LocalQuaraTixs, m_ccConfigurationClass.constSize);

                    strSize = lviStage.SubItems[iSizeIndex].Text;
                    iSize += MyStringClass.ConvertDecimalStringToInt(strSize);
                }
            }
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", THIS_METHOD, exc.Message));
			}
			m_logClass.LogRoutineOut(THIS_METHOD);

			// After an exception the sum gathered before the failure is returned, not zero.
			return iSize;
		}

		/// <summary>
		/// Returns true and the QuaraTix id of the next checked remote row. It also records that row
		/// as the source and a copy of it as the target, but does not insert the copy into the
		/// local list.
		/// </summary>
		private bool GetNextQuaraTixIdFromListView(out string strQuaraTixId)
		{
			const string THIS_METHOD = "GetNextQuaraTixIdFromListView()";
			int iCheckedItem = 0, iQuaratixNumberIndex;
			ListViewItem lviStage, lviTemp;

			bool bRet = false;

			strQuaraTixId = "";

			m_logClass.LogRoutineIn(THIS_METHOD);
			try
			{

				// The row is chosen the same way as in MoveNextQuaraTixIdFromListView, so both
				// methods act on the same next checked remote row.
				iCheckedItem = GetNextCheckedItemIndex();
				if (iCheckedItem >= 0)
				{
					lviTemp = listView_RemoteQuaraTixs.Items[iCheckedItem];
					lviStage = new ListViewItem();
					lviStage.Text = lviTemp.Text;
					if (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.PersonalMode)
					{
						lviStage.Text = lviTemp.Text;
					}
					else
					{
						lviStage.Text = lviTemp.Text;
					}
					for (int i = 1; i < listView_LocalQuaraTixs.Columns.Count; i++)
					{
						if (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.PersonalMode)
						{
							lviStage.SubItems.Add(lviTemp.SubItems[i]);
						}
						else
						{
							lviStage.SubItems.Add(lviTemp.SubItems[i]);
						}
					}
					// The copy gets the source's color and state image 1, so it matches a row that
					// has really been moved.
					lviStage.ForeColor = lviTemp.ForeColor;
					lviStage.StateImageIndex = 1;

					// The copy is never inserted here, so this test sees only the rows the local
					// list already holds.
					if (listView_LocalQuaraTixs.Items.Count == 1)
					{
						AdjustListViewColumns(false);
					}
					iQuaratixNumberIndex = m_ccConfigurationClass.GetColumnIndex(listView_LocalQuaraTixs, m_ccConfigurationClass.constQuaraTixNumber);

					String strValue = lviStage.SubItems[iQuaratixNumberIndex].Text;
					int iValue;
					// AddRowToUpdateListView puts the name in the first column when the status is
					// empty, which shifts every later value one column left. If the QuaraTix Number
					// cell does not hold a whole number, the id is taken from the column before
					// it.
					if (!Int32.TryParse(strValue, out iValue))
					{
						iQuaratixNumberIndex--;
					}
					strQuaraTixId = lviStage.SubItems[iQuaratixNumberIndex].Text;

					// The same source and target bookkeeping as MoveNextQuaraTixIdFromListView, so
					// either path leaves the same state behind.
					m_iSourceListViewItemPosition = iCheckedItem;
					m_lviTargetItem = lviStage;

					// Recoloring happens even though neither list changed here, which keeps the
					// colors the same as after a real move.
					ColorListViewRows(listView_RemoteQuaraTixs);
					ColorListViewRows(listView_LocalQuaraTixs);
					bRet = true;
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", THIS_METHOD, exc.Message));
			}
			m_logClass.LogRoutineOut(THIS_METHOD);

			// False means no remote row was checked or an exception was logged; strQuaraTixId is
			// then empty.
			return bRet;
		}

        /// <summary>
        /// For each selected row that has an id, gets the release notes URL from the catalog,
        /// downloads it to a temporary file and opens that file with constExplorerFilename.
        /// </summary>
        private void ViewQuaraTixReleaseNotes(ListView lv)
        {
            const string THIS_METHOD = "ViewQuaraTixReleaseNotes()";
            m_logClass.LogRoutineIn(THIS_METHOD);
            try
            {
                int iQuaraTixNumberIndex;
                // A list without a QuaraTix Number column does nothing at all.
                if ((iQuaraTixNumberIndex = m_ccConfigurationClass.GetColumnIndex(lv, m_ccConfigurationClass.constQuaraTixNumber)) >= 0)
                {
                    string strQuaratixId;
                    foreach (ListViewItem lvi in lv.SelectedItems)
                    {
                        // DoEvents lets queued UI messages run and Update repaints the form
                        // between rows, so the form stays responsive while several rows are
                        // handled.
                        Application.DoEvents();
                        this.Update();
                        strQuaratixId = lvi.SubItems[iQuaraTixNumberIndex].Text;
                        if (!string.IsNullOrEmpty(strQuaratixId))
                        {

                            strQuaratixId = lvi.SubItems[iQuaraTixNumberIndex].Text;
                            string strReleaseNoteURLString = m_ccCatalogClass.GetQuaraTixReleaseNotesUrlFromId(strQuaratixId);

                            // An empty URL or the word none, in any case, counts as no release
                            // notes. The message is shown once per such row, so three selected
                            // rows without notes show it three times.
                            if (!string.IsNullOrEmpty(strReleaseNoteURLString) && (string.Compare(strReleaseNoteURLString, "none", StringComparison.OrdinalIgnoreCase) != 0))
                            {
                                string strTemporaryFile = DownloadTemporaryFile(strReleaseNoteURLString);
                                // If the download returns no file or the file is missing, nothing
                                // is shown and the loop goes on to the next row.
                                if (!string.IsNullOrEmpty(strTemporaryFile) && (System.IO.File.Exists(strTemporaryFile)))
                                {
                                    System.Diagnostics.Process.Start(constExplorerFilename, strTemporaryFile);
                                }
                            }
                            else
                            {
                                ShowAndLogMessage(MessageBoxStrings.constMessage_NoReleaseNotes, constHPCaption, MessageBoxIcon.Information);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", THIS_METHOD, exc.Message));
            }
            m_logClass.LogRoutineOut(THIS_METHOD);
        }

		/// <summary>
		/// The same flow as ViewQuaraTixReleaseNotes, but for the package's CVA file.
		/// </summary>
		private void ViewQuaraTixCVAFile(ListView lv)
		{
			const string THIS_METHOD = "ViewQuaraTixCVAFile()";
			m_logClass.LogRoutineIn(THIS_METHOD);
			try
			{
				int iQuaraTixNumberIndex;
				// A list without a QuaraTix Number column does nothing at all.
				if ((iQuaraTixNumberIndex = m_ccConfigurationClass.GetColumnIndex(lv, m_ccConfigurationClass.constQuaraTixNumber)) >= 0)
				{
					string strQuaratixId;
					foreach (ListViewItem lvi in lv.SelectedItems)
					{
						Application.DoEvents();
						this.Update();
						strQuaratixId = lvi.SubItems[iQuaraTixNumberIndex].Text;
						if (!string.IsNullOrEmpty(strQuaratixId))
						{
							string strCVAFileURL = m_ccCatalogClass.GetQuaraTixCvaFileUrlFromId(strQuaratixId);

							// As with release notes, an empty URL or none in any case leads to the
							// message instead of a download.
							if (!string.IsNullOrEmpty(strCVAFileURL) && (string.Compare(strCVAFileURL, "none", StringComparison.OrdinalIgnoreCase) != 0))
							{
								string strTemporaryFile = DownloadTemporaryFile(strCVAFileURL);
								if (!string.IsNullOrEmpty(strTemporaryFile) && (File.Exists(strTemporaryFile)))
								{
									// The downloaded CVA file is opened with the same program used
									// for release notes.
									System.Diagnostics.Process.Start(constExplorerFilename, strTemporaryFile);
								}
							}
                            else
                            {
                                ShowAndLogMessage(MessageBoxStrings.constMessage_NoCVAFile, constHPCaption, MessageBoxIcon.Information);
                            }
                        }
					}
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", THIS_METHOD, exc.Message));
			}
			m_logClass.LogRoutineOut(THIS_METHOD);
		}

		/// <summary>
		/// Adds each selected id to the hidden table. A remote row is also removed from its list,
		/// and an available row is moved to the installed list with a hidden status. In any other
		/// list only the table changes and the row stays where it is.
		/// </summary>
		private void HideSelectedQuaraTix(ListView lv)
		{
			const string THIS_METHOD = "HideSelectedQuaraTix()";
			m_logClass.LogRoutineIn(THIS_METHOD);

			try
			{
				int iQuaraTixNumberIndex;
				if ((iQuaraTixNumberIndex = m_ccConfigurationClass.GetColumnIndex(lv, m_ccConfigurationClass.constQuaraTixNumber)) >= 0)
				{
					string strQuaratixId;
					foreach (ListViewItem lvi in lv.SelectedItems)
					{
						Application.DoEvents();
						this.Update();
						strQuaratixId = lvi.SubItems[iQuaraTixNumberIndex].Text;
						if (!string.IsNullOrEmpty(strQuaratixId))
						{
							// Rows with an empty QuaraTix Number cell are skipped and do not reach
							// the table.
							m_hscHiddenQuaraTixClass.AddQuaraTixToHiddenQuaraTixTable(strQuaratixId);

							if (lv == this.listView_RemoteQuaraTixs)
							{
								lvi.Remove();
							}
							else if (lv == this.listView_AvailableQuaraTixs)
							{
								// The row must leave its old list before it is added to another,
								// because a ListViewItem can belong to only one ListView at a
								// time.
								lvi.Remove();
								// Text is the first column, which holds the status, so the
								// computed status is replaced by the hidden marker.
								lvi.Text = constSDMStatus_Hidden;
								this.listView_InstalledQuaraTixs.Items.Add(lvi);
							}
						}
					}
					// Only moves into the installed list need re-sorting. Rows removed from the
					// remote list leave the order of the remaining rows unchanged.
					if (lv == this.listView_AvailableQuaraTixs)
					{
						SortUpdateListViews();
					}
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", THIS_METHOD, exc.Message));
			}
			m_logClass.LogRoutineOut(THIS_METHOD);
		}

		/// <summary>
		/// Reverses HideSelectedQuaraTix for selected rows whose status shows them as hidden. It
		/// needs both the QuaraTix Number and Status columns, and it moves rows back to the
		/// available list only when the list given is the installed list.
		/// </summary>
		private void UnhideSelectedQuaraTix(ListView lv)
		{
			const string THIS_METHOD = "UnhideSelectedQuaraTix()";
			m_logClass.LogRoutineIn(THIS_METHOD);

			try
			{
				int iQuaraTixNumberIndex;
				if ((iQuaraTixNumberIndex = m_ccConfigurationClass.GetColumnIndex(lv, m_ccConfigurationClass.constQuaraTixNumber)) >= 0)
				{
					int iStatusIndex;
					if ((iStatusIndex = m_ccConfigurationClass.GetColumnIndex(lv, m_ccConfigurationClass.constStatus)) >= 0)
					{
						string strQuaratixId;
						foreach (ListViewItem lvi in lv.SelectedItems)
						{
							Application.DoEvents();
							this.Update();
							// ToLower followed by Contains matches hidden in any case and anywhere
							// in the status text, so Hidden and HIDDEN both count.
							if (lvi.SubItems[iStatusIndex].Text.ToLower().Contains("hidden"))
							{
								strQuaratixId = lvi.SubItems[iQuaraTixNumberIndex].Text;
								if (!string.IsNullOrEmpty(strQuaratixId))
								{
									// The id leaves the hidden table whichever list it came from.
									// Only the installed list also has its rows moved.
									m_hscHiddenQuaraTixClass.RemoveQuaraTixToHiddenQuaraTixTable(strQuaratixId);

									if (lv == this.listView_InstalledQuaraTixs)
									{
										lvi.Remove();
										// The status is worked out again for this id instead of
										// restored, because hiding replaced the old status text.
										lvi.Text = DetermineQuaraTixInstalledStatusBeforeInstall(strQuaratixId);
										this.listView_AvailableQuaraTixs.Items.Add(lvi);
									}
								}
							}
						}
						if (lv == this.listView_InstalledQuaraTixs)
						{
							SortUpdateListViews();
						}
					}
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", THIS_METHOD, exc.Message));
			}
			m_logClass.LogRoutineOut(THIS_METHOD);
		}

		/// <summary>
		/// Starts the downloaded package for the one selected row. Zero or several selected rows do
		/// nothing.
		/// </summary>
		private void InstallThisQuaraTixManually(ListView lv)
        {
            const string THIS_METHOD = "InstallThisQuaraTixManually()";
            m_logClass.LogRoutineIn(THIS_METHOD);
            try
            {
                if (lv.SelectedItems.Count == 1)
                {
                    int iQuaraTixNumberIndex;
                    // The test is greater than zero, so a QuaraTix Number column at index 0 is
                    // also treated as missing.
                    if ((iQuaraTixNumberIndex = m_ccConfigurationClass.GetColumnIndex(lv, m_ccConfigurationClass.constQuaraTixNumber)) > 0)
                    {
                        string strQuaratixId;
                        foreach (ListViewItem lvi in lv.SelectedItems)
                        {
                            Application.DoEvents();
                            this.Update();
                            strQuaratixId = lvi.SubItems[iQuaraTixNumberIndex].Text;
                            if (!string.IsNullOrEmpty(strQuaratixId))
                            {
                                // Rows marked with state image 1, which are in the local list for
                                // download, get the downloading message instead of an install.
                                if (lvi.StateImageIndex == 0)
                                {
                                    string strFilenameMask = GenerateQuaraTixFilenameFromID(strQuaratixId, "");
                                    // An empty extension is passed for the mask, and only the
                                    // first matching file in the download directory is used.
                                    string[] astrFiles = GetListOfFilesInDirectory(m_ccConfigurationClass.DownloadDirectory, strFilenameMask);
                                    // If no file matches the mask, nothing happens and no message
                                    // is shown.
                                    if (astrFiles.Length > 0)
                                    {
                                        string strExeFile = astrFiles[0];

                                        if (!string.IsNullOrEmpty(strExeFile))
                                        {
                                            if (!m_ascAppStateClass.EepModeEnabled)
                                                {
                                                System.Diagnostics.ProcessStartInfo pi = new System.Diagnostics.ProcessStartInfo();
                                                pi.FileName = strExeFile;
                                                pi.CreateNoWindow = true;
                                                pi.RedirectStandardInput = true;
                                                // UseShellExecute must be false for standard input
                                                // to be redirected, so the package is started as a
                                                // process without the shell and without a window.
                                                pi.UseShellExecute = false;
                                                System.Diagnostics.Process.Start(pi);
                                            }
                                            else
                                            {
                                                // When EEP mode is enabled, the package is treated
                                                // as a zip and its CVA install entry is run instead
                                                // of the package itself.
                                                UnzipAndInstallThisQuaraTix(strExeFile, strQuaratixId);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    ShowAndLogMessage(MessageBoxStrings.constMessage_NoInstallWhileDownloading, constHPCaption, MessageBoxIcon.Information);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", THIS_METHOD, exc.Message));
            }
            m_logClass.LogRoutineOut(THIS_METHOD);
        }


        /// <summary>
        /// Installs by id without a list. The path is built directly from the download directory
        /// and the generated filename, and the file is not checked for existence first.
        /// </summary>
        private void InstallThisQuaraTixManually(string strQuaraTixId)
        {
            const string THIS_METHOD = "InstallThisQuaraTixManually()";
            m_logClass.LogRoutineIn(THIS_METHOD);
            try
            {
                if (!string.IsNullOrEmpty(strQuaraTixId))
                {
					string strExeFile = Path.Combine(m_ccConfigurationClass.DownloadDirectory, GenerateQuaraTixFilenameFromID(strQuaraTixId, ""));
					//  Since all failures of the manual install are SDM "failures" and therefore are not logged with the DPB Logs;
					//  We log the QuaraTix being installed
					m_logClass.LogStatus(string.Format("Manual Install for QuaraTix: [{0:s}]", strExeFile));
					if (!string.IsNullOrEmpty(strExeFile))
					{
						if (!m_ascAppStateClass.EepModeEnabled)
						{
							System.Diagnostics.ProcessStartInfo pi = new System.Diagnostics.ProcessStartInfo();
							pi.FileName = strExeFile;
							pi.CreateNoWindow = true;
							pi.RedirectStandardInput = true;
							pi.UseShellExecute = false;
							// If the file is missing, Process.Start throws, and the catch block
							// below logs only the message.
							System.Diagnostics.Process.Start(pi);
						}
						else
						{
							UnzipAndInstallThisQuaraTix(strExeFile, strQuaraTixId);
						}
					}
				}
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", THIS_METHOD, exc.Message));
            }
            m_logClass.LogRoutineOut(THIS_METHOD);
        }

		/// <summary>
		/// Extracts the QuaraTix into a temp folder named after the file and runs the installer
		/// named by the install key in the matching CVA file.
		/// </summary>
		private void UnzipAndInstallThisQuaraTix(string strQuaraTixFilename, string strQuaraTixId)
		{
			const string THIS_METHOD = "UnzipAndInstallThisQuaraTix()";
			m_logClass.LogRoutineIn(THIS_METHOD);
			try
			{
				if (!string.IsNullOrEmpty(strQuaraTixFilename))
				{
					if (File.Exists(strQuaraTixFilename))
					{
						//   Create a temporary directory and use it to unzip the file
						string strTemporaryDirectory = System.IO.Path.GetTempPath();
						// The extraction folder is named after the package without its extension.
						// For example, a package at C:\dl\sp1234.exe is extracted into a folder
						// named sp1234 under the temp path.
						string strTemporaryQuaraTixDirName = System.IO.Path.GetFileNameWithoutExtension(strQuaraTixFilename);
						strTemporaryDirectory = System.IO.Path.Combine(strTemporaryDirectory, strTemporaryQuaraTixDirName);
						//  Create the directory
						System.IO.Directory.CreateDirectory(strTemporaryDirectory);
						if (Directory.Exists(strTemporaryDirectory))
						{
							UncompressZipFile(strQuaraTixFilename, strTemporaryDirectory);
							//   seek out the .cva to see the executable
							string strCvaFilename = Path.Combine(Path.GetDirectoryName(strQuaraTixFilename), strTemporaryQuaraTixDirName) + ".cva";
							if (File.Exists(strCvaFilename))
							{
                                //  Extract the install routine key from the CVA file
                                string strInstallKey = new CvaFile(m_logClass, strCvaFilename).Key_InstallExecution_Install;
                                m_logClass.LogStatus(string.Format("Install key found in accompanying CVA file: [{0:s}]", strInstallKey));

                                string strArguments = "";
                                if (!string.IsNullOrEmpty(strInstallKey))
                                {
                                    //  Detect if we have a compound install like this one:
                                    //  "SP98082.exe /e /f "C:\\SWSetup\\sp91439" /s"  and break it up into
                                    //  ExeFile = "SP98082.exe"
                                    //  Arguments = "/e /f "C:\\SWSetup\\sp91439" /s""
                                    if (strInstallKey.IndexOf("/") > 0)
                                    {
                                        strArguments = strInstallKey.Substring(strInstallKey.IndexOf("/")).Trim();
                                        strInstallKey = strInstallKey.Substring(0, strInstallKey.IndexOf("/")).Trim();

                                        m_logClass.LogStatus(string.Format("Splitting Install key into...", strInstallKey));
                                        m_logClass.LogStatus(string.Format("Filename: [{0:s}]", strInstallKey));
                                        m_logClass.LogStatus(string.Format("Arguments: [{0:s}]", strArguments));
                                    }


                                    // The executable is resolved inside the extraction folder, not
                                    // the download directory.
                                    string strExeFile = Path.Combine(strTemporaryDirectory, strInstallKey);
									if (File.Exists(strExeFile))
									{
                                        //The FQPN of the approprate .exe can be contstructed form the %ID%.cva/installexecution-install entry in the CVA file.
                                        System.Diagnostics.ProcessStartInfo pi = new System.Diagnostics.ProcessStartInfo();
										pi.FileName = strExeFile;
                                        if (!string.IsNullOrEmpty(strArguments))
                                        {
                                            // Arguments are set only when the key was split.
                                            // Otherwise the executable runs with none.
                                            pi.Arguments = strArguments;
                                        }
                                        pi.CreateNoWindow = true;
										pi.RedirectStandardInput = true;
										pi.UseShellExecute = false;

										System.Diagnostics.Process.Start(pi);
									}
									else
									{
										m_logClass.LogError(string.Format("Executable [{0:s}] not found", strExeFile));
									}
								}
								else
								{
									m_logClass.LogError(string.Format("Invalid retrieved install from Cva file [{0:s}] not found", strCvaFilename));
								}
							}
							else
							{
								m_logClass.LogError(string.Format("Cva file [{0:s}] not found", strCvaFilename));
							}
						}
						else
						{
							m_logClass.LogError(string.Format("Temp directory [{0:s}] not found", strTemporaryDirectory));
						}
					}
					else
					{
						m_logClass.LogError(string.Format("QuaraTix file [{0:s}] not found", strQuaraTixFilename));
					}
				}
				else
				{
					m_logClass.LogError(string.Format("Invalid QuaraTix filename"));
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", THIS_METHOD, exc.Message));
			}
			m_logClass.LogRoutineOut(THIS_METHOD);
		}

		/// <summary>
		/// Counts checked remote rows whose flag column reads "yes", ignoring case and surrounding
		/// spaces. Product mode reads the SSM Compliant column and other modes read the
		/// Installable column.
		/// </summary>
		private int GetNumberOfRemoteSSMQuaraTixsChecked()
        {
            const string THIS_METHOD = "GetNumberOfRemoteSSMQuaraTixsChecked()";
            // The count stays 0 if the flag column is missing or an exception is logged.
            int iRet = 0;
            try
            {
                int iSSMCompliantIndex;
                if ((iSSMCompliantIndex = m_ccConfigurationClass.GetColumnIndex(listView_RemoteQuaraTixs, (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.ProductMode) ? m_ccConfigurationClass.constSSMCompliant : m_ccConfigurationClass.constInstallable)) >= 0)
                {
                    foreach (ListViewItem lvi in this.listView_RemoteQuaraTixs.CheckedItems)
                    {
                        Application.DoEvents();
                        this.Update();
                        // The trimmed cell must equal yes exactly, so " Yes " counts but "yes,
                        // manual" does not. FillUpdateListViews instead accepts yes anywhere in
                        // its installable cell.
                        if (string.Compare(lvi.SubItems[iSSMCompliantIndex].Text.Trim(), "yes", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            iRet++;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", THIS_METHOD, exc.Message));
            }
            return iRet;
        }

        /// <summary>
        /// Collects every file in the download directory matching each selected local row's id,
        /// using a mask built with a * extension, so one id can add several files. Two selected
        /// rows with the same id add the same files twice.
        /// </summary>
        private string[] GetSelectedQuaraTixFiles()
        {
            const string THIS_METHOD = "GetSelectedQuaraTixFiles()";

            List<string> sp_filenames = new List<string>();
            try
            {
                int iQuaraTixNumberIndex;
                // The index is not checked. A missing column makes the indexer throw, and that
                // exception is logged before the files gathered so far are returned.
                iQuaraTixNumberIndex = m_ccConfigurationClass.GetColumnIndex(listView_LocalQuaraTixs, m_ccConfigurationClass.constQuaraTixNumber);
                {
                    foreach (var selecteditem in listView_LocalQuaraTixs.SelectedItems)
                    {
                        string id = ((ListViewItem)selecteditem).SubItems[iQuaraTixNumberIndex].Text;

                        string strFilenameMask = GenerateQuaraTixFilenameFromID(id, "*");
                        foreach (var file in GetListOfFilesInDirectory(m_ccConfigurationClass.DownloadDirectory, strFilenameMask))
                        {
                            sp_filenames.Add(file);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", THIS_METHOD, exc.Message));
            }
            return sp_filenames.ToArray();
        }

		/// <summary>
		/// Rebuilds the available and installed lists from the rows of lv. Rows in lv are only
		/// read; new rows go to the two target lists through AddRowToUpdateListView. Only
		/// installable rows are used, and catalog entries whose name contains constApplicationName
		/// are skipped.
		/// </summary>
		private void FillUpdateListViews(ListView lv, bool bSort, bool bDebugMode)
		{
			const string THIS_METHOD = "FillUpdateListViews()";

			int iInstallableIndex;
			int iQuaraTixNumberIndex;

			string strQuaratixId;
            string strName = "";
            string strVersion;
			string strPurpose;
			string strCategory;
			long lSize;
			string strFilename="";
			string strFileType;
			DateTime dtReleaseDate;
			bool   bCritical;
            bool   bRecommended;
            string strQuaratixType = "";
			string strFriendlyName = "";

			m_logClass.LogRoutineIn(THIS_METHOD);
			try
			{
				// Both target lists stop repainting until EndUpdate below, so adding many rows
				// does not redraw each time.
				this.listView_AvailableQuaraTixs.BeginUpdate();
				this.listView_InstalledQuaraTixs.BeginUpdate();

				if ((iInstallableIndex = m_ccConfigurationClass.GetColumnIndex(lv, m_ccConfigurationClass.constInstallable)) >= 0)
				{
					if ((iQuaraTixNumberIndex = m_ccConfigurationClass.GetColumnIndex(lv, m_ccConfigurationClass.constQuaraTixNumber)) >= 0)
					{
						foreach (ListViewItem lvi in lv.Items)
						{
							Application.DoEvents();
							this.Update();
							// Any installable cell containing yes, in any case, lets the row
							// through.
							if (lvi.SubItems[iInstallableIndex].Text.IndexOf("yes", StringComparison.OrdinalIgnoreCase) >= 0)
							{
								strQuaratixId = lvi.SubItems[iQuaraTixNumberIndex].Text;
								m_ccCatalogClass.GetQuaraTixRecordFromId(strQuaratixId, out strName, out strVersion, out strPurpose, out strCategory, out lSize, out strFilename, out strFileType, out dtReleaseDate, out bCritical, out bRecommended, out strQuaratixType, out strFriendlyName);

								if (strName.IndexOf(constApplicationName) < 0)
								{
									CvaFile.EnumInstallCode eInstallCode = CvaFile.EnumInstallCode.NO_INFO;
									CvaFile cfCvaFile = null;

									string strCvaFilemask = GenerateQuaraTixFilenameFromID(strQuaratixId, "cva");
									string[] astrCvaFiles = GetListOfFilesInDirectory(m_ccConfigurationClass.DownloadDirectory, strCvaFilemask);
                                    if (astrCvaFiles != null && astrCvaFiles.Length > 0)
                                    {
                                        // When several CVA files match, each is read in turn and
                                        // the last one decides both the install code and the
                                        // CvaFile kept for the row.
                                        foreach (string strCvaFilename in astrCvaFiles)
                                        {
                                            Application.DoEvents();
                                            this.Update();
                                            m_logClass.LogStatus(string.Format("Determine installation status for: [{0:s}] [{1:s}]", strQuaratixId, strName));
                                            cfCvaFile = new CvaFile(m_logClass, strCvaFilename);
                                            eInstallCode = cfCvaFile.DetermineInstalledStatus(m_arrayDetectedDevices, m_strSystemID, m_strSSMOSName, m_strBIOSVersionShort, m_strBIOSReleaseDate);
                                        }
                                    }
                                    else
									{
										// With no CVA file the code becomes NO_FILE_FOUND and
										// cfCvaFile stays null, so such rows carry no tag or
										// tooltip.
										eInstallCode = CvaFile.EnumInstallCode.NO_FILE_FOUND;
									}
                                    // Both flags are taken before the BIOS and firmware checks.
                                    // For example, a BIOS update found as UPDATE_NEEDED becomes
                                    // MANUAL_INSTALL_ONLY when auto install is off, but bChecked
                                    // stays true, so on the remote list it is added as Download
                                    // Only and checked.
                                    bool bUpToDate = ((eInstallCode == CvaFile.EnumInstallCode.UP_TO_DATE) || (eInstallCode == CvaFile.EnumInstallCode.NEWER_VERSION));
                                    bool bChecked = (eInstallCode == CvaFile.EnumInstallCode.UPDATE_NEEDED);

                                    // A category containing bios, in any case, is downgraded to
                                    // manual install only unless the override allows BIOS auto
                                    // install. Firmware follows the same rule with its own
                                    // override.
                                    if (strCategory.IndexOf("bios", StringComparison.OrdinalIgnoreCase) >= 0)
                                    {
                                        if ((eInstallCode == CvaFile.EnumInstallCode.NEW_QUARATIX) || (eInstallCode == CvaFile.EnumInstallCode.UPDATE_NEEDED))
                                        {
                                            if (!m_ocOverrideClass.AllowBiosAutoInstall)
                                            {
                                                eInstallCode = CvaFile.EnumInstallCode.MANUAL_INSTALL_ONLY;
                                            }
                                        }
                                    }
                                    if (strCategory.IndexOf("firmware", StringComparison.OrdinalIgnoreCase) >= 0)
                                    {
                                        if ((eInstallCode == CvaFile.EnumInstallCode.NEW_QUARATIX) || (eInstallCode == CvaFile.EnumInstallCode.UPDATE_NEEDED))
                                        {
                                            if (!m_ocOverrideClass.AllowFWAutoInstall)
                                            {
                                                eInstallCode = CvaFile.EnumInstallCode.MANUAL_INSTALL_ONLY;
                                            }
                                        }
                                    }
                                    if (!bDebugMode)
                                    {
                                        // These four codes can only come from
                                        // DetermineInstalledStatus, so cfCvaFile is set whenever
                                        // this branch reads the status string from it.
                                        if ((eInstallCode == CvaFile.EnumInstallCode.NEW_QUARATIX) || (eInstallCode == CvaFile.EnumInstallCode.UPDATE_NEEDED) || (eInstallCode == CvaFile.EnumInstallCode.NEWER_VERSION) || (eInstallCode == CvaFile.EnumInstallCode.UP_TO_DATE))
                                        { 
                                            string strCode = cfCvaFile.GetInstallCodeString(eInstallCode);
                                            AddRowToUpdateListView(bUpToDate, bChecked, strCode, strName, strVersion, strPurpose, strCategory, LeftPad(MyStringClass.ConvertIntToDecimalString(lSize), 9), dtReleaseDate.ToString(constDateFormat), strQuaratixId, cfCvaFile);
                                        }
                                        else if (eInstallCode != CvaFile.EnumInstallCode.NOT_APPLICABLE)
                                        {
                                            if (lv == this.listView_LocalQuaraTixs)
                                            {
                                                string strCode = constManualInstall;
                                                bChecked = false;
                                                AddRowToUpdateListView(bUpToDate, bChecked, strCode, strName, strVersion, strPurpose, strCategory, LeftPad(MyStringClass.ConvertIntToDecimalString(lSize), 9), dtReleaseDate.ToString(constDateFormat), strQuaratixId, cfCvaFile);
                                            }
                                            else if ((lv == this.listView_RemoteQuaraTixs) && ((eInstallCode == CvaFile.EnumInstallCode.NO_FILE_FOUND) || (eInstallCode == CvaFile.EnumInstallCode.ERROR) || (eInstallCode == CvaFile.EnumInstallCode.NO_INSTALL) || (eInstallCode == CvaFile.EnumInstallCode.MANUAL_INSTALL_ONLY)))
                                            {
                                                string strCode = constDownloadOnly;
                                                AddRowToUpdateListView(bUpToDate, bChecked, strCode, strName, strVersion, strPurpose, strCategory, LeftPad(MyStringClass.ConvertIntToDecimalString(lSize), 9), dtReleaseDate.ToString(constDateFormat), strQuaratixId, cfCvaFile);
                                            }
                                        }
                                    }
									else
									{
										// Debug mode adds every row, including NOT_APPLICABLE
										// ones, and shows the raw enum name as the status.
										AddRowToUpdateListView(bUpToDate, bChecked, eInstallCode.ToString(), strName, strVersion, strPurpose, strCategory, LeftPad(MyStringClass.ConvertIntToDecimalString(lSize), 9), dtReleaseDate.ToString(constDateFormat), strQuaratixId, cfCvaFile);
									}
								}
							}
						}
						// Without bSort the new rows stay in the order they were added and the
						// columns keep their width.
						if (bSort)
						{
							SortUpdateListViews();
							AdjustUpdateListViewColumns();
						}
					}
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", THIS_METHOD, exc.Message));
			}
			// EndUpdate runs after the catch block, so both lists repaint again even when an
			// exception was logged.
			this.listView_AvailableQuaraTixs.EndUpdate();
			this.listView_InstalledQuaraTixs.EndUpdate();
			m_logClass.LogRoutineOut(THIS_METHOD);
		}

		/// <summary>
		/// Builds one row in the order status, name, version, purpose, category, size, release date
		/// and id, then files it by up-to-date and hidden state. The CvaFile, when present, becomes
		/// the row's Tag, and its description lines become the tooltip.
		/// </summary>
		public void AddRowToUpdateListView(bool bUpToDate, bool bChecked, string strStatus, string strName, string strVersion, string strPurpose, string strCategory, string strSize, string strDateReleased, string strQuaraTixId, CvaFile cfCvaFile)
		{
			const string THIS_METHOD = "AddRow()";
			try
			{
				ListViewItem lviRow = new ListViewItem();
                // When the status is empty the name becomes the first column and the row has one
                // fewer column. Readers of the QuaraTix Number column step back one column to allow
                // for this.
                if (!string.IsNullOrEmpty(strStatus))
                {
                    lviRow.Text = strStatus;
                    lviRow.SubItems.Add(strName);
                }
                else
                {
                    lviRow.Text = strName;
                }
                lviRow.SubItems.Add(strVersion);
				lviRow.SubItems.Add(strPurpose);
				lviRow.SubItems.Add(strCategory);
				lviRow.SubItems.Add(strSize);
				lviRow.SubItems.Add(strDateReleased);
				lviRow.SubItems.Add(strQuaraTixId);
				if (cfCvaFile != null)
				{
					lviRow.Tag = cfCvaFile;

					if (cfCvaFile.DescriptionSection != null)
					{
						lviRow.ToolTipText = "";

						foreach (string strLine in cfCvaFile.DescriptionSection)
						{
							// Each description line ends with a newline, so the tooltip keeps a
							// trailing newline after the last line.
							lviRow.ToolTipText = lviRow.ToolTipText + strLine + "\n";
						}
					}
				}
				// Critical purpose, ignoring case and surrounding spaces, turns the row red,
				// except when a driver pack is being built.
				if (string.Compare(strPurpose.Trim(), "critical", StringComparison.OrdinalIgnoreCase) == 0)
				{
					if (!this.m_ascAppStateClass.BuildDriverPack)
						{
						lviRow.ForeColor = System.Drawing.Color.Red;
					}
				}

				// Checked is set before the row is placed, so it carries over to whichever list
				// the row joins.
				lviRow.Checked = bChecked;
				if (!bUpToDate)
				{
					// Hidden ids go to the installed list with a hidden status, which is the
					// marker UnhideSelectedQuaraTix looks for.
					if (!this.m_hscHiddenQuaraTixClass.IsHiddenQuaraTix(strQuaraTixId))
					{
                        listView_AvailableQuaraTixs.Items.Add(lviRow);

                    }
                    else
					{
						lviRow.Text = constSDMStatus_Hidden;
						this.listView_InstalledQuaraTixs.Items.Add(lviRow);
					}
				}
				else
				{
					this.listView_InstalledQuaraTixs.Items.Add(lviRow);
					// Up-to-date rows get state image 0, which InstallThisQuaraTixManually
					// requires before it will start an install.
					lviRow.StateImageIndex = 0;
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", THIS_METHOD, exc.Message));
			}
		}

        #endregion

    }
}
