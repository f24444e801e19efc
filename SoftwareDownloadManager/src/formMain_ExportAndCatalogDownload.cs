/*
 * Exports list views to CSV files in the temp folder and drives the startup chain that fetches the
 * update description, the tool and the product catalog. Each download step starts an asynchronous
 * transfer and returns; its completion handler picks the next step, running updatecallback, then
 * ContinueToolDownload, ContinueCatalogDownload and DownloadCatalogFromInternet, and ending in
 * catalogcallback and ContinueCatalogRead. The file-copy completion handlers update shared
 * counters and release a slot of _pool_download before asking for the next QuaraTix to fetch.
 * Exceptions are caught and logged in every method here, so a failed step ends the chain without
 * reaching the caller.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;

using ClassXcopy;
using IXVEVO.Libraries.Download;
using IXVEVO.Libraries.SDMCatalog;
using IXVEVO.Libraries.TextLog;

namespace SoftwareDownloadManager
{
	public partial class formMain : Form
	{
		#region ListView Methods
		/// <summary>
		/// Writes the remote and local QuaraTix lists to a single CSV file in the temp folder and
		/// then opens it. The header comes from the local list's columns and is used for both sets
		/// of rows. The header keeps its final comma, while each data row has it removed.
		/// </summary>
		private void ExportQuaraTixList()
		{
			string strMethodName = "ExportQuaraTixList()";
			StreamWriter objStreamWriter_QuaraTixList = null;
			Char chComma = ',';
			Char chSpace = ' ';

			m_logClass.LogRoutineIn(strMethodName);
			try
			{
				// Any previous export is deleted first, so the file holds only this run's rows.
				string strQuaraTixListFilename = Path.Combine(Path.GetTempPath(),
					constQuaraTixListFilename);

				//
				//delete existing csv file if one exists
				//
				if (File.Exists(strQuaraTixListFilename))
				{
					File.Delete(strQuaraTixListFilename);
				}

				//
				//create StreamWriter to new csv file and write out device list header
				//
				objStreamWriter_QuaraTixList = File.CreateText(strQuaraTixListFilename);
				string strDeviceListHeader = "";

				foreach (ColumnHeader chDevice in listView_LocalQuaraTixs.Columns)
				{
					// DoEvents runs for every column, item and sub-item so the window keeps
					// painting during a long export; queued user input can also run between rows.
					Application.DoEvents();
					this.Update();

					// Commas inside a cell become spaces so that a cell never splits into two CSV
					// fields; for example "A, B" is written as "A  B".
					string strColumn = chDevice.Text.Trim().Replace(chComma, chSpace);
					strDeviceListHeader += strColumn + chComma.ToString();
				}
				objStreamWriter_QuaraTixList.WriteLine(strDeviceListHeader);

				//
				//write out remote QuaraTix list lines
				//
				foreach (ListViewItem lviDevice in listView_RemoteQuaraTixs.Items)
				{
					Application.DoEvents();
					this.Update();

					string strDeviceLine = "";
					foreach (ListViewItem.ListViewSubItem lvsiDevice in lviDevice.SubItems)
					{
						Application.DoEvents();
						this.Update();

						string strSubItem = lvsiDevice.Text.Trim().Replace(chComma, chSpace);

						strDeviceLine += strSubItem + chComma.ToString();
					}
					// The final comma is cut off. SubItems always includes the item's own text at
					// index 0, so the line is never empty here; for example cells "X" and "Y"
					// build "X,Y," and are written as "X,Y".
					strDeviceLine = strDeviceLine.Substring(0, strDeviceLine.Length - 1);
					objStreamWriter_QuaraTixList.WriteLine(strDeviceLine);
				}

				//
				//write out local QuaraTix list lines
				//
				foreach (ListViewItem lviDevice in listView_LocalQuaraTixs.Items)
				{
					Application.DoEvents();
					this.Update();

					string strDeviceLine = "";
					foreach (ListViewItem.ListViewSubItem lvsiDevice in lviDevice.SubItems)
					{
						Application.DoEvents();
						this.Update();

						string strSubItem = lvsiDevice.Text.Trim().Replace(chComma, chSpace);

						strDeviceLine += strSubItem + chComma.ToString();
					}
					strDeviceLine = strDeviceLine.Substring(0, strDeviceLine.Length - 1);
					objStreamWriter_QuaraTixList.WriteLine(strDeviceLine);
				}

				objStreamWriter_QuaraTixList.Flush();
				objStreamWriter_QuaraTixList.Close();
				// Clearing the reference keeps the block after the catch from closing the writer a
				// second time.
				objStreamWriter_QuaraTixList = null;

				// Process.Start opens the finished file with the program associated with its type.
				Process.Start(strQuaraTixListFilename);
			}
			catch (Exception exc)
			{
				m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
						strMethodName,
						exc.Message));
			}

			// This is reached with an open writer only when an exception was thrown after
			// CreateText, so the partial file is still flushed and closed.
			if (objStreamWriter_QuaraTixList != null)
			{
				objStreamWriter_QuaraTixList.Flush();
				objStreamWriter_QuaraTixList.Close();
			}

			m_logClass.LogRoutineOut(strMethodName);
		}

		/// <summary>
		/// Writes the available and installed QuaraTix lists to a CSV in the temp folder and also
		/// logs the same text. When strFilename is empty the file is opened; otherwise it is copied
		/// to strFilename, overwriting any existing file there.
		/// </summary>
		private void ExportQuaraTixInstallStatus(string strFilename)
		{
			string strMethodName = "ExportQuaraTixInstallStatus()";
			StreamWriter objStreamWriter_QuaraTixList = null;
			Char chComma = ',';
			Char chSpace = ' ';

			m_logClass.LogRoutineIn(strMethodName);
			try
			{
				string strInstalledStatusFilename = Path.Combine(Path.GetTempPath(),
					constInstalledStatusFilename);

				//
				//delete existing csv file if one exists
				//
				if (File.Exists(strInstalledStatusFilename))
				{
					File.Delete(strInstalledStatusFilename);
				}

				//
				//create StreamWriter to new csv file and write out device list header
				//
				objStreamWriter_QuaraTixList = File.CreateText(strInstalledStatusFilename);
				// This collects the same lines as the file, separated by "\n", so they can be
				// logged in one status entry.
				string strNewContents = "";
				string strDeviceListHeader = "";

				foreach (ColumnHeader chDevice in listView_AvailableQuaraTixs.Columns)
				{
					Application.DoEvents();
					this.Update();

					string strColumn = chDevice.Text.Trim().Replace(chComma, chSpace);
					strDeviceListHeader += strColumn + chComma.ToString();
				}
				// Unlike ExportQuaraTixList, this header has its final comma removed.
				strDeviceListHeader = strDeviceListHeader.Substring(0, strDeviceListHeader.Length - 1);
				objStreamWriter_QuaraTixList.WriteLine(strDeviceListHeader);
				strNewContents = strNewContents + strDeviceListHeader + "\n";

				//
				//write out available QuaraTix list lines
				//
				foreach (ListViewItem lviDevice in listView_AvailableQuaraTixs.Items)
				{
					Application.DoEvents();
					this.Update();

					// strDeviceListHeader is reused as the row buffer for each item.
					strDeviceListHeader = "";
					foreach (ListViewItem.ListViewSubItem lvsiDevice in lviDevice.SubItems)
					{
						Application.DoEvents();
						this.Update();

						string strSubItem = lvsiDevice.Text.Trim().Replace(chComma, chSpace);

						// Empty cells are left out rather than written as empty fields. If every
						// cell of a row is empty, the buffer stays "", Substring(0, -1) throws,
						// and the catch ends the export without the copy or the open.
						if (!String.IsNullOrEmpty(strSubItem))
						{
							strDeviceListHeader += strSubItem + chComma.ToString();
						}
					}
					strDeviceListHeader = strDeviceListHeader.Substring(0, strDeviceListHeader.Length - 1);
					objStreamWriter_QuaraTixList.WriteLine(strDeviceListHeader);
					strNewContents = strNewContents + strDeviceListHeader + "\n";
				}

				//
				//write out installed QuaraTix list lines
				//
				foreach (ListViewItem lviDevice in listView_InstalledQuaraTixs.Items)
				{
					Application.DoEvents();
					this.Update();

					strDeviceListHeader = "";
					foreach (ListViewItem.ListViewSubItem lvsiDevice in lviDevice.SubItems)
					{
						Application.DoEvents();
						this.Update();

						string strSubItem = lvsiDevice.Text.Trim().Replace(chComma, chSpace);
						if (!String.IsNullOrEmpty(strSubItem))
						{
							strDeviceListHeader += strSubItem + chComma.ToString();
						}
					}
					strDeviceListHeader = strDeviceListHeader.Substring(0, strDeviceListHeader.Length - 1);
					objStreamWriter_QuaraTixList.WriteLine(strDeviceListHeader);
					strNewContents = strNewContents + strDeviceListHeader + "\n";
				}

				// The writer is closed before the copy or the open, so the file is complete on
				// disk when it is used.
				objStreamWriter_QuaraTixList.Flush();
				objStreamWriter_QuaraTixList.Close();

				m_logClass.LogStatus(String.Format("** START ** QuaraTix Installed Status\n{0:s}", strNewContents));
				m_logClass.LogStatus(String.Format("**  END  ** QuaraTix Installed Status"));
				// A non-empty target name copies the file instead of opening it, as
				// GenerateQuaraTixInstallReport does.
				if (!String.IsNullOrEmpty(strFilename))
				{
					File.Copy(strInstalledStatusFilename, strFilename, true);
				}
				else
				{
					Process.Start(strInstalledStatusFilename);
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
						strMethodName,
						exc.Message));
			}

			m_logClass.LogRoutineOut(strMethodName);
		}

		/// <summary>
		/// Writes the install status report beside the download directory without opening it.
		/// </summary>
		private void GenerateQuaraTixInstallReport()
		{
			string strMethodName = "GenerateQuaraTixInstallReport()";

			m_logClass.LogRoutineIn(strMethodName);

			try
			{
				// The ".." places the report in the parent of DownloadDirectory; for example a
				// download directory of D:\SDM\Downloads gives D:\SDM\QuaraTixReport.csv.
				string strOutputFilename = Path.Combine(m_ccConfigurationClass.DownloadDirectory, @"..\QuaraTixReport.csv");

				ExportQuaraTixInstallStatus(strOutputFilename);
			}
			catch (Exception exc)
			{
				m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
						strMethodName,
						exc.Message));
			}

			m_logClass.LogRoutineOut(strMethodName);
		}

		/// <summary>
		/// Sorts both update list views, first by column 1 and then by column 0. The column 0 sort
		/// runs last, so it decides the final order.
		/// </summary>
		private void SortUpdateListViews()
		{
			string strMethodName = "SortUpdateListViews()";

			try
			{
				SortUpdateListView(listView_AvailableQuaraTixs, 1);
				SortUpdateListView(listView_AvailableQuaraTixs, 0);
				SortUpdateListView(listView_InstalledQuaraTixs, 1);
				SortUpdateListView(listView_InstalledQuaraTixs, 0);
			}
			catch (Exception exc)
			{
				m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
						strMethodName,
						exc.Message));
			}
		}

		/// <summary>
		/// Sets the shared lvwColumnSorter to the given column in ascending order, sorts the list,
		/// and then recolors its rows for their new positions. Because the sorter is shared, it
		/// keeps this column and order after the call.
		/// </summary>
		private void SortUpdateListView(ListView lv, int iColumnIndex)
		{
			string strMethodName = "SortUpdateListView()";

			try
			{
				lvwColumnSorter.SortColumn = iColumnIndex;
				lvwColumnSorter.Order = SortOrder.Ascending;
				lv.Sort();
				ColorListViewRows(lv);
			}
			catch (Exception exc)
			{
				m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
						strMethodName,
						exc.Message));
			}
		}

		/// <summary>
		/// Fits the column widths of the two update list views: to their content when a list has
		/// items, and to the header text when it is empty.
		/// </summary>
		public void AdjustUpdateListViewColumns()
		{
			string strMethodName = "AdjustUpdateListViewColumns()";

			try
			{
				//Available
				if (listView_AvailableQuaraTixs.Items.Count > 0)
				{
					listView_AvailableQuaraTixs.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
				}
				else
				{
					listView_AvailableQuaraTixs.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
				}

				//Installed
				if (listView_InstalledQuaraTixs.Items.Count > 0)
				{
					// Check boxes are turned on only for the resize and turned off again, so the
					// widths are measured with check boxes shown while the list stays without
					// them.
					listView_InstalledQuaraTixs.CheckBoxes = true;
					listView_InstalledQuaraTixs.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
					listView_InstalledQuaraTixs.CheckBoxes = false;
				}
				else
				{
					listView_InstalledQuaraTixs.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
						strMethodName,
						exc.Message));
			}
		}
		#endregion
		#region Catalog File Downloading (Web-related operations)
		///-------------------------------------------------------------------
		/// SECTION: Catalog File Downloading (Web-related operations)
		///-------------------------------------------------------------------
		private void CheckForUpdatesStart()
		{
			// Starts the startup update chain. When the proxy test fails it switches to offline
			// mode and reads the catalog already on disk. Otherwise it downloads the update
			// description, unless the catalog versions load, updates are not checked at startup
			// and the original catalog file exists, in which case it reads the catalog directly.
			string strMethodName = "CheckForUpdatesStart()";

			m_logClass.LogRoutineIn(strMethodName);

			try
			{
				LogMyIPAddresses();

				// The debug overrides switch both the catalog and the update object to HTTP or
				// HTTPS before any URL is used.
				if (m_ocOverrideClass.DebugForceUseHttp)
				{
					m_ccCatalogClass.ReplaceFtpWithHttp = true;
					m_ucUpdateClass.ReplaceFtpWithHttp = true;
				}

                if (m_ocOverrideClass.DebugForceUseHttps)
                {
                    m_ccCatalogClass.ReplaceFtpWithHttps = true;
                    m_ucUpdateClass.ReplaceFtpWithHttps = true;
                }

				if (!TestIfProxyRequiresAuthentication())
				{
					// Offline mode counts as an IP address failure and marks the update download
					// as canceled before the catalog is read.
					m_offlinemode = true;
					m_logClass.LogStatus(String.Format("[{0:s}] - Switch to offline mode", strMethodName));
					m_ipList.IncIpAddressFailures();
					Invoke(new SetApplicationStateDelegate(SetApplicationState),
						enumApplicationState.UpdateDownloadCanceled);

					// The progress UI is hidden and then shown again, giving it a fresh start for
					// the offline catalog read.
					Invoke(new ShowProgressUIDelegate(ShowProgressUI), false);

					Invoke(new ShowProgressUIDelegate(ShowProgressUI), true);
					m_ascAppStateClass.NewerCatalogFound = false;

					ContinueCatalogRead(false);

					// This early return skips the LogRoutineOut call at the end of the method.
					return;
				}

				if (m_ocOverrideClass.DebugForceCatalogDownload)
				{
					// Deleting the original catalog makes the File.Exists test below fail, so when
					// the versions load the update is downloaded even if startup checks are off.
					File.Delete(m_ccCatalogClass.OriginalCatalogFilename);
				}
				if (m_ccCatalogClass.GetCatalogVersions())
				{
					if (m_ucUpdateClass.CheckCatalogUpdatesAtStartup ||
						!File.Exists(m_ccCatalogClass.OriginalCatalogFilename))
					{
						DownloadUpdateFromInternet();
					}
					else
					{
						ContinueCatalogRead(true);
					}
				}
				else
				{
					DownloadUpdateFromInternet();
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
						strMethodName,
						exc.Message));
			}

			m_logClass.LogRoutineOut(strMethodName);
		}

		/// <summary>
		/// Starts fetching the update description into TempUpdateFilename and returns true once a
		/// transfer has started, not when it has finished. A copy finishes in updatecallback; the
		/// web completion handler is outside this file.
		/// </summary>
		private bool DownloadUpdateFromInternet()
		{
			string strMethodName = "DownloadUpdateFromInternet()";
			bool bResult = false;

			m_logClass.LogRoutineIn(strMethodName);
			try
			{
				//
				//make sure temp file is not present under normal circumstances
				//
                if (File.Exists(m_ucUpdateClass.TempUpdateFilename))
				{
					File.Delete(m_ucUpdateClass.TempUpdateFilename);
				}

				Invoke(new SetApplicationStateDelegate(SetApplicationState),
					enumApplicationState.UpdateDownloading);

				// Override.ini may name another update file, fetched from the same server folder
				string strUpdateFilename = "ProductCatalogUpdate.xml";
				if (!String.IsNullOrEmpty(m_ocOverrideClass.UpdateOverrideFilename))
				{
					strUpdateFilename = m_ocOverrideClass.UpdateOverrideFilename;
					// The override keeps the server folder of UpdateUrl and swaps only the last
					// segment; for example "a/b/old.xml" with the override "new.xml" becomes
					// "a/b/new.xml". UpdateUrl keeps this new value for later calls.
					m_ucUpdateClass.UpdateUrl = m_ucUpdateClass.UpdateUrl.Substring(0, m_ucUpdateClass.UpdateUrl.LastIndexOf('/') + 1) + strUpdateFilename;
				}

				// With ServerOption 2, DownloadURL is joined with a backslash as a file path and
				// copied with XCopy instead of downloaded over the web.
				if (m_ccConfigurationClass.ServerOption == 2)
				{
					XCopy localxcopy = new XCopy();
					string strSource = m_ccConfigurationClass.DownloadURL + @"\" + strUpdateFilename;
					string strDest = m_ucUpdateClass.TempUpdateFilename;
					// This handler is attached directly, so updatecallback runs wherever XCopy
					// raises Completed; that is why it changes the application state through
					// Invoke.
					localxcopy.Completed += new EventHandler<FileCopyEventArgs>(updatecallback);
					localxcopy.CopyAsync(strSource, strDest, true);
					bResult = true;
				}
				else
				{
					//
					//initialize download variables
					//
					InitializeWebClient();
					SetTimeout(m_ucUpdateClass.Timeout);
					m_liDownloadedFileSize = 0;

					// FTP URLs, BITS being turned off, and a custom proxy all use the asynchronous
					// web download; only the remaining case tries BITS.
					if (m_ucUpdateClass.UpdateUrl.StartsWith("ftp") ||
						!m_ucUpdateClass.DownloadWithBITS ||
						m_scSettingsClass.ProxyOption == (int)SettingsClass.EnumProxyOption.UseCustomProxy)
					{
						//
						//initiate download with fire-and-forget-and-handle-the-response-event pattern
						//
						DownloadThisFileAsync(m_ucUpdateClass.UpdateUrl,
							m_ucUpdateClass.TempUpdateFilename);
					}
					else
					{
						//
						//try to initiate download with BITS
						//
						if (!DownloadWithBITS(m_ucUpdateClass.UpdateUrl,
										m_ucUpdateClass.TempUpdateFilename, "NA"))
						{
							//
							//if BITS fails, then fallback to fire-and-forget-and-handle-the-response-event pattern
							//which is really waiting for the response
							//
							m_ucUpdateClass.DownloadWithBITS = false;
							// A BITS failure sets DownloadWithBITS to false on the shared update
							// object, so the catalog download and any later calls go straight to
							// the asynchronous download.
							DownloadThisFileAsync(m_ucUpdateClass.UpdateUrl,
								m_ucUpdateClass.TempUpdateFilename);
						}
					}
					bResult = true;
				}
			}
			catch (WebException webexc)
			{
				m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
						strMethodName,
						webexc.Message));
			}
			catch (InvalidOperationException ioexc)
			{
				m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
						strMethodName,
						ioexc.Message));
			}
			catch (Exception exc)
			{
				m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
						strMethodName,
						exc.Message));
			}
			m_logClass.LogRoutineOut(strMethodName);

			return bResult;
		}

        /// <summary>
        /// Completion of the file-server copy of the update description. It counts an IP success,
        /// moves the copy from the temp name to UpdateFilename, and then continues with the tool
        /// check. A failed move is only logged, and the chain still goes on.
        /// </summary>
        private void updatecallback(object sender, FileCopyEventArgs e)
        {
            m_ipList.IncIpAddressSuccesses();

            Invoke(new SetApplicationStateDelegate(SetApplicationState),
                enumApplicationState.UpdateDownloadComplete);
            try
            {
                // The copy goes into place as a web download's does
                File.Copy(m_ucUpdateClass.TempUpdateFilename, m_ucUpdateClass.UpdateFilename, true);
                File.Delete(m_ucUpdateClass.TempUpdateFilename);
            }
            catch (Exception exc)
            {
                m_logClass.LogException(String.Format("[updatecallback()] - {0:s}", exc.Message));
            }
            m_logClass.LogStatus(String.Format("File: [{0:s}] download complete", m_ucUpdateClass.UpdateFilename));
            // ContinueToolDownload reads the update file placed above, so the move has to happen
            // before it.
            ContinueToolDownload();
        }

		/// <summary>
		/// Completion of the catalog copy, marshalled to the window's thread. It saves the catalog
		/// and checks its MD5. On a match it uncompresses and reads the catalog; on a mismatch it
		/// records Md5Mismatch and refreshes the progress UI instead.
		/// </summary>
		private void catalogcallback(object sender, FileCopyEventArgs e)
		{

            m_ipList.IncIpAddressSuccesses();
			Invoke(new SetApplicationStateDelegate(SetApplicationState),
				enumApplicationState.CatalogDownloadComplete);
			string md5_val;
			// SaveCatalog runs before the MD5 check, and md5_val receives the calculated hash so
			// the mismatch branch can log it.
			SaveCatalog(m_ucUpdateClass.CatalogCompression);
			if (Md5ValuesMatch(m_ucUpdateClass.CatalogCompression, m_ucUpdateClass.CatalogMd5, out md5_val))
			{
				m_logClass.LogStatus(String.Format("File: [{0:s}] download complete", m_ccCatalogClass.OriginalCatalogFilename));
				if (!String.IsNullOrEmpty(m_ucUpdateClass.CatalogMd5))
				{
					m_logClass.LogStatus(String.Format("Md5: [{0:s}]", m_ucUpdateClass.CatalogMd5));
					m_logClass.LogStatus(String.Format("Calculated Md5: [{0:s}]", m_ucUpdateClass.CatalogMd5));
				}
				// The catalog is uncompressed before ContinueCatalogRead so the read uses the new
				// content.
				UncompressCatalog(m_ucUpdateClass.CatalogCompression);
				ContinueCatalogRead(true);
				// The "latest catalog" message appears only in interactive runs, not in
				// auto-download, auto-report or hidden runs.
				if (!m_ascAppStateClass.AutoDownload &&
					!m_ascAppStateClass.AutoReport &&
					!m_ascAppStateClass.RunHidden)
				{
					string strMessage = MessageBoxStrings.constMessage_CatalogIsLastest4 +
						"\n\n-----------------------------------------------------\n" +
						MessageBoxStrings.constMessage_CatalogIsLastest2 +
						m_ccCatalogClass.CatalogVersion + "\n" +
						MessageBoxStrings.constMessage_CatalogIsLastest3 +
						m_ccCatalogClass.DateReleased.ToShortDateString();
					// The message box is requested from a short-lived thread, so this handler
					// returns without waiting for it.
					Thread t = new Thread(() => MessageThread(strMessage));
					t.Start();
				}
			}
			else
			{
				// On mismatch the downloaded catalog is not uncompressed or read.
				m_logClass.LogError(String.Format("File: [{0:s}] download failed", m_ccCatalogClass.OriginalCatalogFilename));
				m_logClass.LogError(String.Format("Md5: [{0:s}]", m_ucUpdateClass.CatalogMd5));
				m_logClass.LogError(String.Format("Calculated Md5: [{0:s}]", md5_val));
				m_ascAppStateClass.InitializationCode = AppStateClass.eInitializationCode.Md5Mismatch;
				Invoke(new UpdateProgressUIDelegate(UpdateProgressUI), true);
			}
		}

		/// <summary>
		/// The worker thread only posts the message box to the window's thread and ends, so the box
		/// appears after the UI work already queued has run.
		/// </summary>
		private void MessageThread(string message)
		{
			//top-most message box (MB_TOPMOST)
			const MessageBoxOptions mboTopMost = (MessageBoxOptions)0x40000;

			// Shown by the window's thread, without waiting for it: under Mono a window on a
			// second thread corrupts the painting of the main window's thread
			BeginInvoke(new Action(() => MessageBox.Show(message, constApplicationName,
					MessageBoxButtons.OK,
					MessageBoxIcon.Information,
					MessageBoxDefaultButton.Button1,
					mboTopMost)));
		}

		/// <summary>
		/// Completion of a QuaraTix file copy, run on the window's thread through FileCopyThread. A
		/// FilePercentCompleted below 100 counts as a failure. A user cancel stops that download,
		/// while a server failure postpones it and moves on. A full copy finishes the QuaraTix and
		/// frees its slot for the next download.
		/// </summary>
		private void quaratixcallback(object sender, FileCopyEventArgs e)
		{
            string strMethodName = "quaratixcallback()";
            XCopy tmpxcopy = (XCopy)sender;
			if (tmpxcopy.FilePercentCompleted < 100)
			{
				#region xcopy was unsuccessful
				if (m_ascAppStateClass.CancelDownload)
				{
					m_logClass.LogWarning(String.Format("[{0:s}] - QuaraTix download was cancelled by user",
							strMethodName));

					string strDest = tmpxcopy.FileDestination;
					int iSpIndex = strDest.LastIndexOf("sp");
					// The ID is the text after the last "sp" with the last four characters
					// dropped; for example a destination ending in "sp12345.exe" gives "12345". A
					// path without "sp" makes LastIndexOf return -1, so the ID is taken from the
					// path's start.
					string strQuaraTixId = strDest.Substring(iSpIndex + 2, strDest.Length - iSpIndex - 6);
					CancelThisDownload(strQuaraTixId);
					ResetFailedQuaraTixs();
					SetApplicationState(enumApplicationState.QuaraTixDownloadCanceled);
					ResetDriverPackModeIfNecessary();
					// This branch leaves the counters and _pool_download alone and does not start
					// the next download; it only clears the cancel request.
					m_ascAppStateClass.CancelDownload = false;
				}
				else
				{
					m_ipList.IncIpAddressFailures();

					m_logClass.LogError(String.Format("[{0:s}] - QuaraTix download was cancelled by server",
							strMethodName));

					string strDest = tmpxcopy.FileDestination;
					int iSpIndex = strDest.LastIndexOf("sp");
					string strQuaraTixId = strDest.Substring(iSpIndex + 2, strDest.Length - iSpIndex - 6);
					PostponeThisDownload(strQuaraTixId, false);
					// A postponed download still counts as downloaded, so the progress total can
					// still be reached.
					m_iNumberOfQuaraTixsDownloaded++;
					m_iNumberOfQuaraTixsDownloading--;
					try
					{
						// Releasing the slot before GetNextQuaraTixAndDownload lets that call take
						// it. An error from Release is logged, and the next download is still
						// requested.
						_pool_download.Release(1);
					}
					catch (Exception exc)
					{
						m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
						strMethodName,
						exc.Message));
					}
					GetNextQuaraTixAndDownload();
				}
				#endregion xcopy was unsuccessful
			}
			else
			{
				#region download is complete
				// Only the first completion while DownloadInProgress is set does any work;
				// clearing the flag makes a repeated event for the same transfer do nothing.
				if (m_ascAppStateClass.DownloadInProgress)
				{
					// As a web transfer's completion does; the next download sets it again
					m_ascAppStateClass.DownloadInProgress = false;
                    m_logClass.LogStatus(String.Format("File: [{0:s}] download complete", tmpxcopy.FileDestination));
					m_iNumberOfQuaraTixsDownloaded++;
					m_iNumberOfQuaraTixsDownloading--;

					string strDest = tmpxcopy.FileDestination;
					int iSpIndex = strDest.LastIndexOf("sp");
					string strQuaraTixId = strDest.Substring(iSpIndex + 2, strDest.Length - iSpIndex - 6);
					// The copy step runs before CompleteThisDownload so the file is in place when
					// the QuaraTix is marked complete and its next action runs.
					CopyQuaraTixIfNecessary(strQuaraTixId, strDest, true);
					CompleteThisDownload(strQuaraTixId);
					DownloadAdditionalQuaraTixFiles(strQuaraTixId);
					PerformNextActionForThisQuaraTix(strQuaraTixId);
					UpdateStatusDownloading(m_iNumberOfQuaraTixsDownloaded, m_iTotalQuaraTixsToDownload);

					try
					{
						_pool_download.Release(1);
					}
					catch (Exception exc)
					{
						m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
						strMethodName,
						exc.Message));
					}
					GetNextQuaraTixAndDownload();
				}
				#endregion download is complete
			}
		}

		/// <summary>
		/// Starts an asynchronous copy of one QuaraTix file. m_xcopy1 is replaced on every call, so
		/// it refers only to the latest copy. Completion is posted to the window's thread, where
		/// quaratixcallback runs.
		/// </summary>
		private void FileCopyThread(string source, string dest, string quaratixid)
		{
			m_xcopy1 = new XCopy();
			// The copy ends on its own thread; its completion runs on the window's, as a web transfer's does
			m_xcopy1.Completed += (s, e) => BeginInvoke(new EventHandler<FileCopyEventArgs>(quaratixcallback), s, e);
			m_xcopy1.CopyAsync(source, dest, true);
		}

		/// <summary>
		/// Finishes a QuaraTix when a copy reports 100 percent progress, with the same steps as
		/// quaratixcallback's success branch except CopyQuaraTixIfNecessary.
		/// </summary>
		private void xcopy_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
		{
			if (e.ProgressPercentage == 100)
			{
				string strMethodName = "quaratixcallback()";
				#region download is complete
				ClassXcopy.XCopy tmpcpy = (ClassXcopy.XCopy)sender;

				// CompleteHandled on each XCopy makes repeated 100 percent reports count only
				// once, so the counters and the pool are not changed twice.
				if (tmpcpy.CompleteHandled)
				{
					return;
				}
				tmpcpy.CompleteHandled = true;

				m_logClass.LogStatus(String.Format("File: [{0:s}] download complete", tmpcpy.FileDestination));
				m_iNumberOfQuaraTixsDownloaded++;
				m_iNumberOfQuaraTixsDownloading--;

				string strDest = tmpcpy.FileDestination;
				int iSpIndex = strDest.LastIndexOf("sp");
				string strQuaraTixId = strDest.Substring(iSpIndex + 2, strDest.Length - iSpIndex - 6);
				CompleteThisDownload(strQuaraTixId);
				DownloadAdditionalQuaraTixFiles(strQuaraTixId);
				PerformNextActionForThisQuaraTix(strQuaraTixId);
				UpdateStatusDownloading(m_iNumberOfQuaraTixsDownloaded, m_iTotalQuaraTixsToDownload);
				try
				{
					_pool_download.Release(1);
				}
				catch (Exception exc)
				{
					m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
					strMethodName,
					exc.Message));
				}
				// This sleep blocks the thread that raised the event for one second before the
				// next download is requested.
				Thread.Sleep(1000);
				GetNextQuaraTixAndDownload();
				#endregion download is complete
			}
		}

		/// <summary>
		/// Decides whether to download the catalog or read the one on disk. A newer catalog or
		/// schema, or a missing model catalog file, leads to DownloadCatalogFromInternet; otherwise
		/// the local file is read, and a manual check shows the "latest catalog" message.
		/// </summary>
		private void ContinueCatalogDownload(bool bDownloadAllowed)
		{
			string strMethodName = "ContinueCatalogDownload()";
			m_logClass.LogRoutineIn(strMethodName);
			try
			{
				bool debug = m_ocOverrideClass.DebugForceUseLocalCatalog;
				// For a manual check, DebugForceUseLocalCatalog is cleared just for the test below
				// and restored inside the branch, so a manual check always takes the online path.
				if (check_for_update)
				{
					m_ocOverrideClass.DebugForceUseLocalCatalog = false;
				}
				if (!m_ocOverrideClass.DebugForceUseLocalCatalog)
				{
					if (check_for_update)
					{
						m_ocOverrideClass.DebugForceUseLocalCatalog = debug;
					}
					if (m_ascAppStateClass.NewerCatalogFound ||
						m_ascAppStateClass.NewerSchemaFound)
					{
						DownloadCatalogFromInternet();
					}
					else
					{
						if (File.Exists(m_ccCatalogClass.ModelCatalogFilename))
						{
							if (check_for_update)
							{
								string strMessage = MessageBoxStrings.constMessage_CatalogIsLastest1 +
									"\n\n-----------------------------------------------------\n" +
									MessageBoxStrings.constMessage_CatalogIsLastest2 +
									m_ccCatalogClass.CatalogVersion + "\n" +
									MessageBoxStrings.constMessage_CatalogIsLastest3 +
									m_ccCatalogClass.DateReleased.ToShortDateString();
								Thread t = new Thread(() => MessageThread(strMessage));
								t.Start();
							}

							// The mode is remembered before ContinueCatalogRead, and the mode
							// buttons are clicked again in order (enterprise, personal, then
							// update) to return to it.
							AppStateClass.eAppMode appmode = m_ascAppStateClass.AppMode;
							ContinueCatalogRead(true);
							if (appmode == AppStateClass.eAppMode.PersonalMode)
							{
								toolStripButton_EnterpriseMode_Click(null, null);
								toolStripButton_PersonalMode_Click(null, null);
							}
							if (appmode == AppStateClass.eAppMode.UpdateMode)
							{
								toolStripButton_EnterpriseMode_Click(null, null);
								toolStripButton_PersonalMode_Click(null, null);
								toolStripButton_UpdateMode_Click(null, null);
							}
							// check_for_update is cleared before the early return, as it is at the
							// end of this branch, so the next call is not a manual check.
							check_for_update = false;
							return;
						}
						else
						{
							DownloadCatalogFromInternet();
						}
					}
					check_for_update = false;
				}
				else
				{
					// This branch runs only when check_for_update is false, because a manual check
					// has just cleared the override that leads here.
					if (File.Exists(m_ccCatalogClass.ModelCatalogFilename))
					{
						ContinueCatalogRead(true);
					}
					else
					{
						DownloadCatalogFromInternet();
					}
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
						strMethodName,
						exc.Message));
			}

			m_logClass.LogRoutineOut(strMethodName);
		}

		/// <summary>
		/// Starts fetching the catalog into TempCatalogFilename. With ServerOption 2 it copies
		/// ProductCatalog.zip from the DownloadURL folder, and completion runs catalogcallback on
		/// the window's thread. Otherwise it downloads CatalogUrl over BITS or the web. The result
		/// is true once a transfer has started.
		/// </summary>
		private bool DownloadCatalogFromInternet()
		{
			string strMethodName = "DownloadCatalogFromInternet()";
			bool bResult = false;

			m_logClass.LogRoutineIn(strMethodName);
			try
			{
				//
				//make sure temp file is not present under normal circumstances
				//
				if (File.Exists(m_ccCatalogClass.TempCatalogFilename))
				{
					File.Delete(m_ccCatalogClass.TempCatalogFilename);
				}

				Invoke(new SetApplicationStateDelegate(SetApplicationState),
					enumApplicationState.CatalogDownloading);

				if (m_ccConfigurationClass.ServerOption == 2)
				{
					// When the zip is missing, nothing is copied; GeneralError is recorded and the
					// progress UI is refreshed so the failure shows.
					if (File.Exists(m_ccConfigurationClass.DownloadURL + @"\ProductCatalog.zip"))
					{
						XCopy localxcopy = new XCopy();
						string strSource = m_ccConfigurationClass.DownloadURL + @"\ProductCatalog.zip";
						string strDest = m_ccCatalogClass.TempCatalogFilename;
						// The copy ends on its own thread; its completion runs on the window's, as a web download's does
						localxcopy.Completed += (s, e) => BeginInvoke(new EventHandler<FileCopyEventArgs>(catalogcallback), s, e);
						localxcopy.CopyAsync(strSource, strDest, false);
						bResult = true;
					}
					else
					{
						bResult = false;
						m_logClass.LogError(String.Format("File: [{0:s}] download failed not exist", m_ccCatalogClass.OriginalCatalogFilename));
						m_ascAppStateClass.InitializationCode = AppStateClass.eInitializationCode.GeneralError;
						Invoke(new UpdateProgressUIDelegate(UpdateProgressUI), true);
					}
				}
				else if (!String.IsNullOrEmpty(m_ucUpdateClass.CatalogUrl))
				{
					//
					//initialize download variables
					//
					InitializeWebClient();
					SetTimeout(m_ucUpdateClass.Timeout);
					m_liDownloadedFileSize = 0;


					// The transport is chosen from UpdateUrl's scheme and the shared BITS and
					// proxy settings, exactly as for the update description.
					if (m_ucUpdateClass.UpdateUrl.StartsWith("ftp") ||
						!m_ucUpdateClass.DownloadWithBITS ||
						m_scSettingsClass.ProxyOption == (int)SettingsClass.EnumProxyOption.UseCustomProxy)
					{
						//
						//initiate download with fire-and-forget-and-handle-the-response-event pattern
						//
						DownloadThisFileAsync(m_ucUpdateClass.CatalogUrl, m_ccCatalogClass.TempCatalogFilename);

					}
					else
					{
						//
						//try to initiate download with BITS
						//
						if (!DownloadWithBITS(m_ucUpdateClass.CatalogUrl, m_ccCatalogClass.TempCatalogFilename, "NA"))
						{
							//
							//if BITS fails, then fallback to fire-and-forget-and-handle-the-response-event pattern
							//
							m_ucUpdateClass.DownloadWithBITS = false;
							DownloadThisFileAsync(m_ucUpdateClass.CatalogUrl, m_ccCatalogClass.TempCatalogFilename);
						}
					}
					bResult = true;
				}
				else
				{
					// With an empty CatalogUrl nothing starts and false is returned, while the
					// application state stays at CatalogDownloading.
					m_logClass.LogError("Invalid catalog URL");
				}
			}
			catch (WebException webexc)
			{
				m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
						strMethodName,
						webexc.Message));
			} 
			catch (InvalidOperationException ioexc)
			{
				m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
						strMethodName,
						ioexc.Message));
			}
			catch (Exception exc)
			{
				m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
						strMethodName,
						exc.Message));
			}

			m_logClass.LogRoutineOut(strMethodName);

			return bResult;
		}
		#endregion
		

		#region Tool File Downloading
		/// <summary>
		/// Runs after the update description arrives. When both LoadProductCatalogUpdate and
		/// CheckForNewerDownloads succeed, it either reports that the tool is current, starts the
		/// tool download, or asks the user; otherwise it continues with the catalog. If either call
		/// fails, nothing further happens.
		/// </summary>
		private void ContinueToolDownload()
		{
			string strMethodName = "ContinueToolDownload()";

			m_logClass.LogRoutineIn(strMethodName);

			try
			{
				if (LoadProductCatalogUpdate() && CheckForNewerDownloads())
				{
					// A Tag of "1" on checkNewVersionToolStripMenuItem with no newer tool shows
					// the "latest version" message, clears the tag, rereads the catalog, and
					// restores the mode, without going on to ContinueCatalogDownload.
					if (!m_ascAppStateClass.NewerToolFound &&
						checkNewVersionToolStripMenuItem.Tag == "1")
					{
						string strMessage = MessageBoxStrings.constMessage_SDMIsLatest1 + "\n\n------------\n" + MessageBoxStrings.constMessage_SDMIsLatest2 + m_strToolVersion;

						Thread t = new Thread(() => MessageThread(strMessage));
						t.Start();

						checkNewVersionToolStripMenuItem.Tag = "";

						AppStateClass.eAppMode appmode = m_ascAppStateClass.AppMode;
						ContinueCatalogRead(true);
						if (appmode == AppStateClass.eAppMode.PersonalMode)
						{
							toolStripButton_EnterpriseMode_Click(null, null);
							toolStripButton_PersonalMode_Click(null, null);
						}
						if (appmode == AppStateClass.eAppMode.UpdateMode)
						{
							toolStripButton_EnterpriseMode_Click(null, null);
							toolStripButton_PersonalMode_Click(null, null);
							toolStripButton_UpdateMode_Click(null, null);
						}
						return;
					}
					else
					{
						if (m_ascAppStateClass.NewerToolFound || m_ocOverrideClass.DebugForceToolDownload)
						{
							// Without UpdateSDMOnStartup and without the "1" tag, a newer tool is
							// ignored and the catalog step runs.
							if (m_scSettingsClass.UpdateSDMOnStartup || checkNewVersionToolStripMenuItem.Tag == "1")
							{
								// Auto-report downloads the tool without asking; auto-download
								// without auto-report skips the tool and goes on to the catalog.
								if (m_ascAppStateClass.AutoReport)
								{
									DownloadToolFromInternet();
									return;
								}
								else if (!m_ascAppStateClass.AutoDownload &&
									!m_ascAppStateClass.AutoReport)
								{
									checkNewVersionToolStripMenuItem.Tag = "";
									FormUpdate formUpdate = new FormUpdate(m_scSettingsClass.DoNotAskUpdateAgain);
									formUpdate.ShowDialog();

									bool bDoNotAskAgain;

									// DoNotAskUpdateAgain is saved for any answer except Cancel.
									if (formUpdate.DialogResult != DialogResult.Cancel)
									{
										formUpdate.GetFormValues(out bDoNotAskAgain);

										m_scSettingsClass.DoNotAskUpdateAgain = bDoNotAskAgain;
										SaveApplicationSettings();
									}

									// Yes sets IgnoreToolUpdates and downloads the tool, which
									// ends this chain here; any other answer clears it and goes on
									// to the catalog.
									if (formUpdate.DialogResult == DialogResult.Yes)
									{
										m_ocOverrideClass.IgnoreToolUpdates = true;
										DownloadToolFromInternet();
									}
									else
									{
										m_ocOverrideClass.IgnoreToolUpdates = false;
										ContinueCatalogDownload(true);
									}
								}
								else
								{
									ContinueCatalogDownload(true);
								}
							}
							else
							{
								ContinueCatalogDownload(true);
							}
						}
						else
						{
							ContinueCatalogDownload(true);
						}
					}
				}
			}
			catch (Exception exc)
			{
				m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
						strMethodName,
						exc.Message));
			}

			m_logClass.LogRoutineOut(strMethodName);
		}

		/// <summary>
		/// Starts the web download of the tool from ToolUrl into a temp file beside the original
		/// catalog. Unlike the other downloads, it never uses BITS or a file-server copy. The
		/// result is true once the download has started.
		/// </summary>
		private bool DownloadToolFromInternet()
		{
			string strMethodName = "DownloadToolFromInternet()";
			bool bResult = false;

			m_logClass.LogRoutineIn(strMethodName);
			try
			{
				//
				//create filename of temp download file
				//
				m_strToolFilename = Path.Combine(Path.GetDirectoryName(m_ccCatalogClass.OriginalCatalogFilename),
					Path.GetFileName(m_ucUpdateClass.ToolUrl));
				// The temp name swaps the extension after the last dot for ".tmp"; for example
				// Setup.exe becomes Setup.tmp. A name without a dot makes Substring throw, and the
				// download is not started.
				m_strTempToolFilename = m_strToolFilename.Substring(0,m_strToolFilename.LastIndexOf(".")) + ".tmp";

				//
				//make sure temp file is not present under normal circumstances
				//
				if (File.Exists(m_strTempToolFilename))
				{
					File.Delete(m_strTempToolFilename);
				}

				Invoke(new SetApplicationStateDelegate(SetApplicationState),
					enumApplicationState.ToolDownloading);

				//
				//initialize download variables
				//
				InitializeWebClient();
				SetTimeout(m_ucUpdateClass.Timeout);
				m_liDownloadedFileSize = 0;

				//
				//initiate download
				//
				DownloadThisFileAsync(m_ucUpdateClass.ToolUrl, m_strTempToolFilename);

				bResult = true;
			}
			catch (WebException webexc)
			{
				m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
						strMethodName,
						webexc.Message));
			}
			catch (InvalidOperationException ioexc)
			{
				m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
						strMethodName,
						ioexc.Message));
			}
			catch (Exception exc)
			{
				m_logClass.LogException(String.Format("[{0:s}] - {1:s}",
						strMethodName,
						exc.Message));
			}

			m_logClass.LogRoutineOut(strMethodName);
			
			return bResult;
		}
		#endregion
	}
}
