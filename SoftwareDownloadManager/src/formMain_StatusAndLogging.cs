/*
 * Reports progress and problems to the user and the log, and moves catalog and log files between
 * their plain, gzip and zip forms. Messages go through ShowAndLogMessage, which shows a box only
 * when the app is neither auto-downloading nor hidden, and always writes the text to the log one
 * line at a time through LogMessage. SetApplicationState records the state, runs on the window's
 * thread, and refreshes the status bar through UpdateStatusState. Several status texts are format
 * strings filled with the count of good downloads (downloaded minus bad minus failed) and the
 * total. Most methods catch their own exceptions and log or drop them, so callers see no failure.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;


using IXVEVO.Libraries.SDMCatalog;
using IXVEVO.Libraries.TextLog;


using Microsoft.Deployment.Compression;
using Microsoft.Deployment.Compression.Cab;
using Microsoft.Deployment.Compression.Zip;
using System.IO.Compression;

using System.Management;

using System.Security.Cryptography; //MD5CryptoServiceProvider

using System.Net.Sockets; //Ping

using System.Security.Permissions; //UIPermission

namespace SoftwareDownloadManager
{
	public partial class formMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// Runs only while m_arrayDetectedDevices is null, so detection and its log blocks happen
		/// once. Devices are listed twice: first from DetectHardwareDevices(Handle), which is
		/// logged but not kept, then from DetectHardwareDevicesWMI, whose result is stored in the
		/// field. An exception before the second detection leaves the field null, so a later call
		/// tries again.
		/// </summary>
		private void LogDetectedHardwareDevices()
		{
			string strRoutineName = "LogDetectedHardwareDevices()";
			string strDetectedDevices = "";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				if (m_arrayDetectedDevices == null)
				{
					IXVEVO.Libraries.HardwareDetect.HardwareDetectClass HardwareDetectClass = new IXVEVO.Libraries.HardwareDetect.HardwareDetectClass(m_logClass);
					string[] arrayWMIDevices = HardwareDetectClass.DetectHardwareDevices(Handle);

					foreach (string strDevice in arrayWMIDevices)
					{
						// Processes pending window messages and repaints on each pass, so the
						// window keeps responding while a long device list is built.
						Application.DoEvents();
						Update();
						// Each device becomes a line such as "  [X]". An empty list leaves the
						// string empty, and the check below uses that to report that no devices
						// were found.
						strDetectedDevices += string.Format(@"  [{0:s}]" + "\n", strDevice);
					}
					if (string.IsNullOrEmpty(strDetectedDevices) == false)
					{
						m_logClass.LogStatus(string.Format(@"** START ** Device IDs Detected" + "\n" + "{0:s}", strDetectedDevices));
						m_logClass.LogStatus(string.Format(@"**  END  ** Device IDs Detected"));
					}
					else
					{
						// An empty result also shows an error box, unless the app runs in
						// auto-download or hidden mode, because it goes through ShowAndLogMessage.
						ShowAndLogErrorMessage(string.Format(@"** No Device IDs Detected **"));
					}


					// Cleared so that the second log block does not repeat the devices from the
					// first list.
					strDetectedDevices = "";

					m_arrayDetectedDevices = HardwareDetectClass.DetectHardwareDevicesWMI();

					foreach (string strDevice in m_arrayDetectedDevices)
					{
						Application.DoEvents();
						Update();
						strDetectedDevices += string.Format(@"  [{0:s}]" + "\n", strDevice);
					}
					if (string.IsNullOrEmpty(strDetectedDevices) == false)
					{
						m_logClass.LogStatus(string.Format(@"** START ** Device IDs Detected" + "\n" + "{0:s}", strDetectedDevices));
						m_logClass.LogStatus(string.Format(@"**  END  ** Device IDs Detected"));
					}
					else
					{
						ShowAndLogErrorMessage(string.Format(@"** No Device IDs Detected **"));
					}

				}
			}
			catch (System.Exception ex)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);
		}

		/// <summary>
		/// The three wrappers differ only in the message type they pass, which selects the icon.
		/// All three use constHPCaption as the caption.
		/// </summary>
		public void ShowAndLogErrorMessage(string strMessage)
		{
			ShowAndLogMessage(strMessage, constHPCaption, (int)FormMessageBox.enumMessageType.Error);
		}

		public void ShowAndLogWarningMessage(string strMessage)
		{
			ShowAndLogMessage(strMessage, constHPCaption, (int)FormMessageBox.enumMessageType.Warning);
		}

		public void ShowAndLogStatusMessage(string strMessage)
		{
			ShowAndLogMessage(strMessage, constHPCaption, (int)FormMessageBox.enumMessageType.Information);
		}

		/// <summary>
		/// Returns true only when the user answers Yes. In auto-download or hidden mode no box is
		/// shown and the result is false, and it is also false if showing the box throws.
		/// </summary>
		bool PromptMessage(string strMessage, string strCaption)
		{
			string strRoutneName = "PromptMessage";

			bool bReturnValue = false;

			try
			{
				if ((m_ascAppStateClass.AutoDownload == false) && (m_ascAppStateClass.RunHidden == false))
				{
					if (MessageBox.Show(this, strMessage, strCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{
						bReturnValue = true;
					}
				}
			}
			catch (System.Exception ex)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutneName, ex.Message));
			}

			return bReturnValue;
		}

		/// <summary>
		/// The message is used as a format string, with {0} as the good-download count and {1} as
		/// the total. For example, 10 downloaded, 1 bad, 2 failed and 12 in total give {0}=7 and
		/// {1}=12. A literal brace in the text makes string.Format throw; the exception is logged,
		/// and then neither the box nor the log line appears. In auto-download or hidden mode the
		/// format is skipped, so the text is logged with its placeholders unfilled.
		/// </summary>
		private void ShowAndLogMessage(string strMessage, string strCaption, int iMessageType)
		{
			string strRoutneName = "ShowAndLogMessage";

			m_logClass.LogRoutineIn(strRoutneName);

			try
			{
				MessageBoxIcon mbiMessageBoxIcon;
				// An unknown message type falls back to the Information icon.
				switch (iMessageType)
				{
					case (int)FormMessageBox.enumMessageType.Information:
						mbiMessageBoxIcon = MessageBoxIcon.Asterisk;
						break;
					case (int)FormMessageBox.enumMessageType.Warning:
						mbiMessageBoxIcon = MessageBoxIcon.Exclamation;
						break;
					case (int)FormMessageBox.enumMessageType.Error:
						mbiMessageBoxIcon = MessageBoxIcon.Hand;
						break;
					default:
						mbiMessageBoxIcon = MessageBoxIcon.Asterisk;
						break;
				}

				if ((m_ascAppStateClass.AutoDownload == false) && (m_ascAppStateClass.RunHidden == false))
				{
					strMessage = string.Format(strMessage, (m_iNumberOfQuaraTixsDownloaded - m_listBadQuaraTixs.Count - m_listFailedQuaraTixs.Count), m_iTotalQuaraTixsToDownload);

					MessageBox.Show(this, strMessage, strCaption, MessageBoxButtons.OK, mbiMessageBoxIcon);

					// After the box is closed, m_BITSInstances is emptied by removing the first
					// item once for each item counted at the start. This happens only when a box
					// was shown.
					for (int iIndex = 0, iLimit = m_BITSInstances.Count; iIndex < iLimit; iIndex++)
					{
						m_BITSInstances.RemoveAt(0);
					}
				}

				// Runs in both modes, after any box has been closed.
				LogMessage(strMessage);

			}
			catch (System.Exception ex)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutneName, ex.Message));
			}

			m_logClass.LogRoutineOut(strRoutneName);
		}

		/// <summary>
		/// Maps an icon to a message type: Error and Warning map directly, and any other icon
		/// becomes Information. MessageBoxIcon.Hand has the same value as Error, and Exclamation
		/// the same as Warning, so those two map the same way.
		/// </summary>
		private void ShowAndLogMessage(string strMessage, string strCaption, MessageBoxIcon mbiMessageBoxIcon)
		{
			ShowAndLogMessage(strMessage, strCaption, (mbiMessageBoxIcon == MessageBoxIcon.Error) ? (int)FormMessageBox.enumMessageType.Error : ((mbiMessageBoxIcon == MessageBoxIcon.Warning) ? (int)FormMessageBox.enumMessageType.Warning : (int)FormMessageBox.enumMessageType.Information));
		}

		/// <summary>
		/// Writes each newline-separated piece as its own status entry. For example, "a\nb\n" gives
		/// "a" and "b", and the empty tail after the last newline is dropped. Empty lines inside
		/// the text, as in "a\n\nb", are still logged as empty entries. A null message throws at
		/// IndexOf, and the exception is caught and logged.
		/// </summary>
		private void LogMessage(string strMessage)
		{
			string strRoutneName = "LogMessage";

			m_logClass.LogRoutineIn(strRoutneName);

			try
			{
				string strLogMessage = strMessage;

				while (strLogMessage.IndexOf("\n") >= 0)
				{
					string strMessageSegment = strLogMessage.Substring(0, strLogMessage.IndexOf("\n"));

					strLogMessage = strLogMessage.Substring(strLogMessage.IndexOf("\n") + 1);

					m_logClass.LogStatus(string.Format("{0:s}", strMessageSegment));
				}

				if (string.IsNullOrEmpty(strLogMessage) == false)
				{
					m_logClass.LogStatus(string.Format("{0:s}", strLogMessage));
				}
			}
			catch (System.Exception ex)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutneName, ex.Message));
			}

			m_logClass.LogRoutineOut(strRoutneName);
		}

		/// <summary>
		/// Records the state, shows its text, and turns the download controls on or off. The
		/// download threads call this as well, so it runs itself on the window's thread.
		/// </summary>
		private void SetApplicationState(enumApplicationState eState)
		{
			string strRoutneName = "SetApplicationState";

			// Invoke blocks the calling thread until the window's thread has run this method with
			// the same state. The caller then returns without doing the work itself.
			if (InvokeRequired)
			{
				Invoke(new SetApplicationStateDelegate(SetApplicationState), eState);
				return;
			}

			m_logClass.LogRoutineIn(strRoutneName);

			try
			{
				m_eApplicationState = eState;
				m_logClass.LogStatus(string.Format("Application state: [{0:s}]", eState.ToString()));

				// The status text is set before any control changes.
				UpdateStatusState(eState);

				if (eState == enumApplicationState.CatalogLoaded)
				{
					// Also after a cancelled Apply: Apply and Clear All follow the checked products
					ResetApplyCancelButtons();
				}

				// States not listed here leave every control as it is. Only QuaraTixDownloading
				// turns Download off, and the four idle states turn the listed controls back on.
				switch (eState)
				{
					case enumApplicationState.QuaraTixDownloading:
						toolStripButton_CancelDownload.Enabled = true;
						toolStripButton_Download.Enabled = false;
						break;
					case enumApplicationState.CatalogLoaded:
					case enumApplicationState.ReadyForDownload:
					case enumApplicationState.QuaraTixDownloadComplete:
					case enumApplicationState.QuaraTixDownloadCanceled:
						// What the download click, InitializeQuaraTixsDownload and
						// GetNextQuaraTixAndDownload turned off
						toolStripButton_CancelDownload.Enabled = false;
						listView_LocalQuaraTixs.Enabled = true;
						// Download stays disabled until at least one remote item is checked.
						toolStripButton_Download.Enabled = (listView_RemoteQuaraTixs.CheckedItems.Count > 0);
						toolStripButton_Wizard.Enabled = true;
						toolStripMenuItem_OpenCatalogZip.Enabled = true;
						toolStripMenuItem_CheckForUpdate.Enabled = true;
						toolStripMenuItem_RecentConfigurationFiles.Enabled = true;
						toolStripDropDownButton_Select.Enabled = true;
						toolStripButton_FindModel.Enabled = true;
						listView_RemoteQuaraTixs.Enabled = true;
						treeView_QuaraTixsForMyPC.Enabled = true;
						triStateTreeView_QuaraTixs.Enabled = true;
						break;
				}
			}
			catch (System.Exception ex)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutneName, ex.Message));
			}

			m_logClass.LogRoutineOut(strRoutneName);
		}

		/// <summary>
		/// Looks up the text by the state's numeric value, so constApplicationStateMessage must
		/// have one entry per state, in enum order. An index out of range is caught and logged, and
		/// the label keeps its old text. The text is filled with the same counts as in
		/// ShowAndLogMessage and is also sent to the progress form when one exists.
		/// </summary>
		private void UpdateStatusState(enumApplicationState eState)
		{
			string strRoutneName = "UpdateStatusState";

			m_logClass.LogRoutineIn(strRoutneName);

			try
			{
				string strMessage = constApplicationStateMessage[(int)eState];

				strMessage = string.Format(strMessage, (m_iNumberOfQuaraTixsDownloaded - m_listBadQuaraTixs.Count - m_listFailedQuaraTixs.Count), m_iTotalQuaraTixsToDownload);

				if (frmProgress != null)
				{
					frmProgress.UpdateStatusState(strMessage);
				}

				toolStripStatusLabel1.Text = strMessage;

			}
			catch (System.Exception ex)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutneName, ex.Message));
			}

			m_logClass.LogRoutineOut(strRoutneName);
		}

		/// <summary>
		/// Sends the text only to the progress form and leaves the status bar label alone. Nothing
		/// happens when frmProgress is null.
		/// </summary>
		private void UpdateStatusState(string strMessage)
		{
			string strRoutneName = "UpdateStatusState";

			m_logClass.LogRoutineIn(strRoutneName);

			try
			{
				if (frmProgress != null)
				{
					frmProgress.UpdateStatusState(strMessage);
				}

			}
			catch (System.Exception ex)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutneName, ex.Message));
			}

			m_logClass.LogRoutineOut(strRoutneName);
		}

		/// <summary>
		/// Hides the second label and progress bar, shows the first bar as a marquee, and writes
		/// the good-download count out of iTotalQuaraTixs using the download-complete text. Unlike
		/// UpdateStatusState, the downloaded and total counts come from the arguments, but the bad
		/// and failed counts still come from the lists.
		/// </summary>
		private void UpdateStatusDownloading(int iNumberOfQuaraTixsDownloaded, int iTotalQuaraTixs)
		{
			string strRoutneName = "UpdateStatusDownloading()";

			m_logClass.LogRoutineIn(strRoutneName);

			try
			{
				toolStripStatusLabel2.Visible = false;
				toolStripProgressBar2.Visible = false;

				toolStripProgressBar1.Visible = true;
				toolStripProgressBar1.Style = ProgressBarStyle.Marquee;

				toolStripStatusLabel1.Text = string.Format(MessageBoxStrings.constState_QuaraTixDownloadComplete, (iNumberOfQuaraTixsDownloaded - m_listBadQuaraTixs.Count - m_listFailedQuaraTixs.Count), iTotalQuaraTixs);

				Application.DoEvents();
			}
			catch (System.Exception ex)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutneName, ex.Message));
			}

			m_logClass.LogRoutineOut(strRoutneName);
		}

		/// <summary>
		/// Works in pairs. A call with bStart true turns on the wait cursor and the marquee bar and
		/// returns the label text it replaced. A later call with bStart false turns them off and
		/// writes the given text, so the caller can pass back the text from the first call to
		/// restore the label. A call with bStart false returns an empty string.
		/// </summary>
		private string UpdateStatusMessage(bool bStart, string strMessage)
		{
			string strRoutneName = "UpdateStatusMessage()";

			string strPreviousMessage = "";

			m_logClass.LogRoutineIn(strRoutneName);

			try
			{
				if (bStart)
				{
					this.UseWaitCursor = true;

					strPreviousMessage = toolStripStatusLabel1.Text;
					toolStripStatusLabel1.Text = strMessage;
					toolStripProgressBar1.Visible = true;
					toolStripProgressBar1.Style = ProgressBarStyle.Marquee;
				}
				else
				{
					this.UseWaitCursor = false;

					toolStripStatusLabel1.Text = strMessage;
					toolStripProgressBar1.Visible = false;
				}

				// Message processing here lets the new cursor and text appear before the caller
				// starts its long step.
				Application.DoEvents();
				Update();
			}
			catch (System.Exception ex)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutneName, ex.Message));
			}

			m_logClass.LogRoutineOut(strRoutneName);

			return strPreviousMessage;
		}

		/// <summary>
		/// Shows how many items are selected, plus a size. The size from
		/// GetNextQuaraTixSizeFromListView is multiplied by 1024 before ConvertToByteString; for
		/// example, 2048 becomes 2097152 bytes. This method has no catch, so a failure here reaches
		/// the caller.
		/// </summary>
		private void UpdateStatusQuaraTixsSelected(int iSelected)
		{
			string strQuaraTixNumber = "";

			long lNextQuaraTixSizeFromListView = GetNextQuaraTixSizeFromListView(out strQuaraTixNumber);

			toolStripStatusLabel1.Text = string.Format(MessageBoxStrings.constStatus_QuaraTixsSelectedForDownload, iSelected, ConvertToByteString(lNextQuaraTixSizeFromListView * 1024));
		}

		private void UpdateStatusQuaraTixsUnpacked(int iUnpacksRunning)
		{
			toolStripStatusLabel1.Text = string.Format(MessageBoxStrings.constStatus_UnpacksStillRunning, iUnpacksRunning);
		}

		/// <summary>
		/// strStatus is a format string, with {0} filled by iValue and {1} by iMax.
		/// </summary>
		private void UpdateStatusDriverPackBuild(string strStatus, int iValue, int iMax)
		{
			toolStripStatusLabel1.Text = string.Format(strStatus, iValue, iMax);
		}

		/// <summary>
		/// Sets the tooltips of the Explore button and its two menu items. When a driver pack is
		/// being built, the unpack directory comes from the app state. When items unpack into
		/// download subdirectories, it is the download directory. Otherwise it is the configured
		/// unpack directory.
		/// </summary>
		private void DisplayConfigurationInfo()
		{
			string strRoutneName = "DisplayConfigurationInfo()";

			try
			{
				if (m_ascAppStateClass.BuildDriverPack)
				{
					toolStripSplitButton_Explore.ToolTipText = string.Format("Download Directory: [{0:s}]\nUnpack Directory: [{1:s}]", m_ccConfigurationClass.DownloadDirectory, m_ascAppStateClass.DpbUnpackDirectory);
					toolStripMenuItem_DownloadDirectory.ToolTipText = m_ccConfigurationClass.DownloadDirectory;
					toolStripMenuItem_UnpackDirectory.ToolTipText = m_ascAppStateClass.DpbUnpackDirectory;
				}
				else
				{
					if (m_ccConfigurationClass.UnpackStructureOption == (int)enumDestinationStructureOption.UnpackQuaraTixIntoDownloadSubdirectory)
					{
						toolStripSplitButton_Explore.ToolTipText = string.Format("Download Directory: [{0:s}]\nUnpack Directory: [{1:s}]", m_ccConfigurationClass.DownloadDirectory, m_ccConfigurationClass.DownloadDirectory);
						toolStripMenuItem_DownloadDirectory.ToolTipText = m_ccConfigurationClass.DownloadDirectory;
						toolStripMenuItem_UnpackDirectory.ToolTipText = m_ccConfigurationClass.DownloadDirectory;
					}
					else
					{
						toolStripSplitButton_Explore.ToolTipText = string.Format("Download Directory: [{0:s}]\nUnpack Directory: [{1:s}]", m_ccConfigurationClass.DownloadDirectory, m_ccConfigurationClass.UnpackDirectory);
						toolStripMenuItem_DownloadDirectory.ToolTipText = m_ccConfigurationClass.DownloadDirectory;
						toolStripMenuItem_UnpackDirectory.ToolTipText = m_ccConfigurationClass.UnpackDirectory;
					}
				}

				// A date in the year 2000 or earlier, such as an unset DateTime whose year is 1,
				// counts as never configured and clears the label.
				if (m_ccConfigurationClass.LastConfigurationDate.Year > 2000)
				{
					toolStripLabel_Date.Text = MessageBoxStrings.constStatus_LastConfigurationDate + " " + m_ccConfigurationClass.LastConfigurationDate.ToLongDateString();
				}
				else
				{
					toolStripLabel_Date.Text = "";
				}
			}
			catch (System.Exception ex)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutneName, ex.Message));
			}
		}


		/// <summary>
		/// Calls PingSite once and logs all six values. The returned text always has the status and
		/// address lines, and adds the roundtrip, time-to-live, don't-fragment and buffer-size
		/// lines only when bShowDetailedInformation is true. If PingSite throws, the result is
		/// empty.
		/// </summary>
		private string GetPingInformation(bool bShowDetailedInformation)
		{
			string strRoutneName = "GetPingInformation()";
			string strReturnValue = "";

			m_logClass.LogRoutineIn(strRoutneName);

			try
			{
				string strAddress;
				long lRoundtripTime;
				int iTimeToLive;
				bool bDontFragment;
				int iBufferSize;
				string strResult;

				string strMessage;

				PingSite(out strAddress, out lRoundtripTime, out iTimeToLive, out bDontFragment, out iBufferSize, out strResult);

				strMessage = string.Format("Ping status: {0:s}", strResult);
				m_logClass.LogStatus(strMessage);
				strReturnValue += strMessage + "\n";

				strMessage = string.Format("Address: {0:s}", string.IsNullOrEmpty(strAddress) == false ? strAddress : "N/A");
				m_logClass.LogStatus(strMessage);
				strReturnValue += strMessage + "\n";

				strMessage = string.Format("Roundtrip Time: {0:d}", (int)lRoundtripTime);
				m_logClass.LogStatus(strMessage);
				if (bShowDetailedInformation)
					strReturnValue += strMessage + "\n";

				strMessage = string.Format("Time To Live: {0:d}", iTimeToLive);
				m_logClass.LogStatus(strMessage);
				if (bShowDetailedInformation)
					strReturnValue += strMessage + "\n";

				strMessage = string.Format("Don't Fragment: {0:s}", bDontFragment ? "true" : "false");
				m_logClass.LogStatus(strMessage);
				if (bShowDetailedInformation)
					strReturnValue += strMessage + "\n";

				strMessage = string.Format("Buffer Size: {0:d}", iBufferSize);
				m_logClass.LogStatus(strMessage);
				if (bShowDetailedInformation)
					strReturnValue += strMessage + "\n";
			}
			catch (System.Exception ex)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutneName, ex.Message));
			}

			m_logClass.LogRoutineOut(strRoutneName);

			return strReturnValue;
		}

		/// <summary>
		/// Logs this machine's host name and each address DNS returns for it. A lookup failure is
		/// logged and ends the listing.
		/// </summary>
		private void LogMyIPAddresses()
		{
			String strRoutineName = "LogMyIPAddresses()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				String strLocalHostName;

				strLocalHostName = System.Net.Dns.GetHostName();

				System.Net.IPAddress[] arrayMyIPAddress = System.Net.Dns.GetHostAddresses(strLocalHostName);

				m_logClass.LogStatus(string.Format("My HostName: [{0:s}]", strLocalHostName));

				foreach (System.Net.IPAddress ip in arrayMyIPAddress)
				{
					m_logClass.LogStatus(string.Format("My IP Address : [{0:s}]", ip));
				}
			}
			catch (System.Exception ex)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);
		}


		/// <summary>
		/// Resolves FtpServerName, logs the first address as Primary and makes it current in
		/// m_ipList, and logs the rest as Secondary. The loop makes up to five attempts but stops
		/// once an address has been taken. A lookup that throws or returns no addresses counts as
		/// one attempt, and after five such attempts m_ipList is left unchanged.
		/// </summary>
		private void LogServerIPAddresses()
		{
			String strRoutineName = "LogServerIPAddresses()";

			m_logClass.LogRoutineIn(strRoutineName);

			bool bGetFirstAddress = true;
			try
			{

				int iRetry = 0;

				while (bGetFirstAddress && iRetry < 5)
				{
					try
					{
						m_logClass.LogStatus(string.Format("IP Addresses for: {0:s}", m_ucUpdateClass.FtpServerName));

						IPHostEntry ipHostEntry = Dns.GetHostEntry(m_ucUpdateClass.FtpServerName);

						foreach (IPAddress ipAddress in ipHostEntry.AddressList)
						{
							Application.DoEvents();

							if (bGetFirstAddress)
							{
								m_logClass.LogIpStatus(string.Format("  Primary - {0:s}", ipAddress.ToString()));
								m_ipList.SetCurrentIpAddress(ipAddress.ToString());
								bGetFirstAddress = false;
							}
							else
							{
								m_logClass.LogIpStatus(string.Format("  Secondary - {0:s}", ipAddress.ToString()));
							}
						}
						iRetry++;
					}
					catch (System.Exception ex)
					{
						m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
						iRetry++;
					}
				}
			}
			catch (System.Exception ex)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);
		}


		/// <summary>
		/// Archives the session logs when auto-downloading, or when the settings ask for separate
		/// log files per session. PerformLogFileCompression builds the zip and deletes the SSM
		/// phase files. The zip is then copied into AppDataDirectory\Logs as "SDM Log -
		/// yyyyMMdd-HHmmss.zip", and archives beyond the limit are removed. Every error here is
		/// dropped without being logged.
		/// </summary>
		private void SaveLogArchive()
		{
			try
			{
				bool bPerformLogArchive = m_ascAppStateClass.AutoDownload;

				if (bPerformLogArchive == false)
					bPerformLogArchive = m_scSettingsClass.SaveDifferentLogFilesPerSession;

				if (bPerformLogArchive)
				{
					string strLogArchiveFilename;

					PerformLogFileCompression(true, out strLogArchiveFilename);

					if (string.IsNullOrEmpty(strLogArchiveFilename) == false)
					{
						if (File.Exists(strLogArchiveFilename))
						{
							System.DateTime dtNow = System.DateTime.Now;

							string strLogZipDirectory = Path.Combine(m_ascAppStateClass.AppDataDirectory, "Logs");
							string strLogZipFilename = Path.Combine(strLogZipDirectory, string.Format("SDM Log - {0:s}.zip", dtNow.ToString("yyyyMMdd-HHmmss")));

							if (Directory.Exists(strLogZipDirectory) == false)
								Directory.CreateDirectory(strLogZipDirectory);

							File.Copy(strLogArchiveFilename, strLogZipFilename, true);

							DeleteOldLogArchives(strLogZipDirectory, "SDM Log*.zip");
						}
					}
				}
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// Keeps the newest NumberOfLogFilesToKeep archives. The names are sorted as text, and
		/// because they carry a yyyyMMdd-HHmmss stamp, text order matches time order and the first
		/// entries are the oldest. For example, with a limit of 3 and 5 files, the two earliest are
		/// deleted. Nothing is deleted while the count is within the limit, and any error stops the
		/// deletion without notice.
		/// </summary>
		private void DeleteOldLogArchives(string strLogsDirectory, string strFileMask)
		{
			List<string> listArchives = new List<string>();

			try
			{
				string[] strList = Directory.GetFiles(strLogsDirectory, strFileMask);

				if (strList.Length > m_scSettingsClass.NumberOfLogFilesToKeep)
				{
					foreach (string strArchive in strList)
					{
						Application.DoEvents();
						Update();

						listArchives.Add(strArchive);
					}

					listArchives.Sort();

					while (listArchives.Count > m_scSettingsClass.NumberOfLogFilesToKeep)
					{
						File.Delete(listArchives[0]);
						listArchives.RemoveAt(0);
					}
				}
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// Moves the temp catalog into place. For GZip, the temp file becomes the .gz copy and the
		/// original file is deleted. For Zip, it becomes the .zip copy and a ProductCatalog.zip in
		/// the download directory, the model catalog directory is cleared, and the original is
		/// deleted. Otherwise, the temp file overwrites the original. UncompressCatalog turns a
		/// compressed copy back into the original file. The temp file is deleted at the end unless
		/// an earlier step throws.
		/// </summary>
		private void SaveCatalog(UpdateClass.eCatalogCompression ecCatalogCompression)
		{
			string strRoutineName = "SaveCatalog()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				if (ecCatalogCompression == UpdateClass.eCatalogCompression.GZip)
				{
					string strGZipCatalogFile = m_ccCatalogClass.OriginalCatalogFilename + ".gz";

					File.Copy(m_ccCatalogClass.TempCatalogFilename, strGZipCatalogFile, true);

					File.Delete(m_ccCatalogClass.OriginalCatalogFilename);
				}
				else if (ecCatalogCompression == UpdateClass.eCatalogCompression.Zip)
				{
					string strZipCatalogFile = m_ccCatalogClass.OriginalCatalogFilename + ".zip";

					File.Copy(m_ccCatalogClass.TempCatalogFilename, strZipCatalogFile, true);
					

					try
					{
						Directory.CreateDirectory(m_ccConfigurationClass.DownloadDirectory);
						File.Copy(m_ccCatalogClass.TempCatalogFilename, m_ccConfigurationClass.DownloadDirectory + "\\ProductCatalog.zip", true);					
					}
					catch
					{
						// Reached when the download directory cannot be created or written to.
						// MessageBox.Show is called directly, so the box appears even in
						// auto-download or hidden mode. Both the download directory and the saved
						// directory switch to a fixed folder on C:, and the copy is retried. The
						// configuration is saved only if the retry works, and a second failure is
						// ignored.
						MessageBox.Show(string.Format(MessageBoxStrings.constWarnning_DownloadpathInvalid, m_ccConfigurationClass.DownloadDirectory),constApplicationName);							

						m_ccConfigurationClass.DownloadDirectory = @"C:\QuaraTixDownloadDirectory";
						m_ccConfigurationClass.SavedDownloadDirectory = @"C:\QuaraTixDownloadDirectory";
						try
						{							
							Directory.CreateDirectory(m_ccConfigurationClass.DownloadDirectory);
							File.Copy(m_ccCatalogClass.TempCatalogFilename, m_ccConfigurationClass.DownloadDirectory + "\\ProductCatalog.zip", true);	
							m_ccConfigurationClass.SaveDefaultConfiguration();
						}
						catch
						{
						}

					}

					ClearProductCatalogDirectory();

					File.Delete(m_ccCatalogClass.OriginalCatalogFilename);
				}
				else
				{
					File.Copy(m_ccCatalogClass.TempCatalogFilename, m_ccCatalogClass.OriginalCatalogFilename, true);
				}

				File.Delete(m_ccCatalogClass.TempCatalogFilename);
			}

			catch (System.Exception ex)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);
		}

		/// <summary>
		/// Writes strFilename gzip-compressed to strGZipFilename. A target whose name does not end
		/// in .gz is skipped without notice. Disposing the GZipStream writes the end of the gzip
		/// data before the output file is closed.
		/// </summary>
		private void CompressFile(string strGZipFilename, string strFilename)
		{
			string strRoutineName = "CompressFile()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				if (strGZipFilename.EndsWith(".gz"))
				{
					Stream streamInput = File.OpenRead(strFilename);
					Stream streamOutput = File.Create(strGZipFilename);
					using (GZipStream streamGZip = new GZipStream(streamOutput, CompressionMode.Compress))
					{
						Pump(streamInput, streamGZip);
					}
					streamOutput.Close();
				}
			}
			catch (System.Exception ex)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);
		}


		/// <summary>
		/// Rebuilds the original catalog file from the compressed copy. For GZip, the .gz is
		/// unpacked straight onto it. For Zip, the .zip is unpacked into AppDataDirectory and
		/// ModelCatalogFilename is copied over the original, so that file must be among the
		/// unpacked contents. Any other compression does nothing.
		/// </summary>
		private void UncompressCatalog(UpdateClass.eCatalogCompression ecCatalogCompression)
		{
			string strRoutineName = "UncompressCatalog()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				if (ecCatalogCompression == UpdateClass.eCatalogCompression.GZip)
				{
					string strGZipCatalogFile = m_ccCatalogClass.OriginalCatalogFilename + ".gz";

					UncompressGZFile(strGZipCatalogFile, m_ccCatalogClass.OriginalCatalogFilename);
				}
				else if (ecCatalogCompression == UpdateClass.eCatalogCompression.Zip)
				{
					string strZipCatalogFile = m_ccCatalogClass.OriginalCatalogFilename + ".zip";

					UncompressZipFile(strZipCatalogFile);

					File.Delete(m_ccCatalogClass.OriginalCatalogFilename);
					File.Copy(m_ccCatalogClass.ModelCatalogFilename, m_ccCatalogClass.OriginalCatalogFilename, true);
				}
			}

			catch (System.Exception ex)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);
		}

		/// <summary>
		/// Unpacks strZipFilename into strDirectory with ZipInfo. A name not ending in .zip is
		/// skipped without notice.
		/// </summary>
		private void UncompressZipFile(string strZipFilename, string strDirectory)
		{
			string strRoutineName = "UncompressZipFile()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				if (strZipFilename.EndsWith(".zip"))
				{
					ZipInfo zipInfo = new ZipInfo(strZipFilename);
					zipInfo.Unpack(strDirectory);
				}
			}
			catch (System.Exception ex)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);
		}

		/// <summary>
		/// Works like the two-argument overload, but always unpacks into AppDataDirectory.
		/// </summary>
		private void UncompressZipFile(string strZipFilename)
		{
			string strRoutineName = "UncompressZipFile()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				if (strZipFilename.EndsWith(".zip"))
				{
					ZipInfo zipInfo = new ZipInfo(strZipFilename);
					zipInfo.Unpack(m_ascAppStateClass.AppDataDirectory);
				}
			}
			catch (System.Exception ex)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);
		}

		/// <summary>
		/// Decompresses a .gz file into strFilename, replacing any file already there. Other names
		/// are skipped.
		/// </summary>
		private void UncompressGZFile(string strGZipFilename, string strFilename)
		{
			string strRoutineName = "UncompressGZFile()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				if (strGZipFilename.EndsWith(".gz"))
				{
					FileStream fileStreamZipInput = File.OpenRead(strGZipFilename);
					Stream streamOutput = File.Create(strFilename);

					using (GZipStream streamGZip = new GZipStream(fileStreamZipInput, CompressionMode.Decompress))
					{
						Pump(streamGZip, streamOutput);
					}
					streamOutput.Close();
				}
			}
			catch (System.Exception ex)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);
		}

		/// <summary>
		/// Copies the input to the output in 4096-byte blocks until Read returns 0, and closes
		/// neither stream. A read or write error is logged and ends the copy early, so the output
		/// can be left partial while the caller carries on.
		/// </summary>
		void Pump(Stream streamInput, Stream streamOutput)
		{
			string strRoutineName = "Pump()";

			m_logClass.LogRoutineIn(strRoutineName);

			byte[] bytes = new byte[4096];

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				int n;
				while ((n = streamInput.Read(bytes, 0, bytes.Length)) != 0)
				{
					streamOutput.Write(bytes, 0, n);
				}
			}
			catch (System.Exception ex)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}


			m_logClass.LogRoutineOut(strRoutineName);

		}

		/// <summary>
		/// Copies the current log file and every SSM_Phase*.* file from SSMDataDirectory into a
		/// time-stamped folder inside a randomly named temp folder. It zips that folder to
		/// m_strLogAttachmentFilename + ".zip" and then removes the temp folder. When
		/// bDeleteSSMLogFiles is true, each phase file is deleted once it has been copied.
		/// strZipFilename is set just before zipping, so after an earlier failure it stays empty
		/// and SaveLogArchive skips archiving.
		/// </summary>
		private void PerformLogFileCompression(bool bDeleteSSMLogFiles, out string strZipFilename)
		{
			string strRoutineName = "PerformLogFileCompression()";

			strZipFilename = "";

			try
			{
				string strDirectoryName;
				string strSubDirectoryName;
				System.DateTime dtNow;
				string strSubDirectory;
				string strFilename;
				string strMask;

				int irandom = new Random().Next();
				strDirectoryName = irandom.ToString();

				strSubDirectoryName = Path.Combine(Path.GetTempPath(), strDirectoryName);

				// Directory.Delete without recursion removes only an empty folder. A leftover
				// folder with files in it makes it throw, which ends the whole method.
				if (Directory.Exists(strSubDirectoryName))
					Directory.Delete(strSubDirectoryName);

				Directory.CreateDirectory(strSubDirectoryName);

				dtNow = System.DateTime.Now;
				strSubDirectory = Path.Combine(strSubDirectoryName, dtNow.ToString("yyyyMMdd-HHmmss"));

				if (Directory.Exists(strSubDirectory))
					Directory.Delete(strSubDirectory);

				Directory.CreateDirectory(strSubDirectory);

				strFilename = Path.Combine(strSubDirectory, Path.GetFileName(m_logClass.LogFilename));

				File.Copy(m_logClass.LogFilename, strFilename, true);

				strMask = "SSM_Phase*.*";

				if (Directory.Exists(m_scSettingsClass.SSMDataDirectory))
				{
					string[] strList = Directory.GetFiles(m_scSettingsClass.SSMDataDirectory, strMask);

					foreach (string strFile in strList)
					{
						strFilename = Path.Combine(strSubDirectory, Path.GetFileName(strFile));

						File.Copy(strFile, strFilename, true);

						if (bDeleteSSMLogFiles)
							File.Delete(strFile);
					}
				}

				strZipFilename = m_strLogAttachmentFilename + ".zip";

				CompressFolderToZipFile(strZipFilename, "", strSubDirectory);

				ClearDirectory(strSubDirectoryName);
				Directory.Delete(strSubDirectoryName);
				
			}
			catch (System.Exception ex)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}
		}

		/// <summary>
		/// Deletes any existing zip first, so that Pack writes a fresh archive of strFolderToZip.
		/// </summary>
		private void CompressFolderToZipFile(string strZipFilename, string strPassword, string strFolderToZip)
		{
			string strRoutineName = "CompressFolderToZipFile()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				if (File.Exists(strZipFilename))
				{
					File.Delete(strZipFilename);
				}

				ZipInfo zipInfo = new ZipInfo(strZipFilename);
				zipInfo.Pack(strFolderToZip);
			}

			catch (System.Exception ex)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}
		}

		/// <summary>
		/// Hashes the catalog file in the form that matches the compression (.gz, .zip or plain)
		/// and compares the hash with strCatalogMd5, ignoring case and surrounding spaces. The
		/// check counts as passed when no expected value is given, when the debug override is on,
		/// or when hashing throws. It fails when the file is missing, and strCalcMd5 then stays
		/// empty.
		/// </summary>
		private bool Md5ValuesMatch(UpdateClass.eCatalogCompression ecCatalogCompression, string strCatalogMd5, out string strCalcMd5)
		{
			string strRoutneName = "Md5ValuesMatch()";
			bool bReturnValue = false;

			m_logClass.LogRoutineIn(strRoutneName);

			strCalcMd5 = "";

			try
			{
				if (string.IsNullOrEmpty(strCatalogMd5) == false)
				{
					string strFilename = m_ccCatalogClass.OriginalCatalogFilename;

					switch (ecCatalogCompression)
					{
						case UpdateClass.eCatalogCompression.GZip:
							strFilename = m_ccCatalogClass.OriginalCatalogFilename + ".gz";
							break;
						case UpdateClass.eCatalogCompression.Zip:
							strFilename = m_ccCatalogClass.OriginalCatalogFilename + ".zip";
							break;
					}

					if (File.Exists(strFilename))
					{
						Stream fileStream = File.OpenRead(strFilename);

						byte[] b = MD5.Create().ComputeHash(fileStream);
						fileStream.Close();

						StringBuilder sb = new StringBuilder();
						// "x2" gives two lowercase hex digits per byte, so the 16-byte hash
						// becomes 32 characters; for example, a byte of 10 becomes "0a".
						for (int i = 0; i < b.Length; i++)
							sb.Append(b[i].ToString("x2"));

						strCalcMd5 = sb.ToString().ToLower();

						if (string.IsNullOrEmpty(strCalcMd5) == false)
						{
							if (m_ocOverrideClass.DebugDisregardMd5Mismatch == false)
							{
								bReturnValue = strCalcMd5.Trim().ToLower().CompareTo(strCatalogMd5.Trim().ToLower()) == 0;
							}
							else
							{
								m_logClass.LogStatus(string.Format("Md5 value mismatch is disregarded"));
								m_logClass.LogStatus(string.Format("Assume download was completed successfully"));

								bReturnValue = true;
							}
						}
					}
				}
				else
				{
					m_logClass.LogStatus(string.Format("Update file did not provide an Md5 value"));
					m_logClass.LogStatus(string.Format("Assume download was completed successfully"));

					bReturnValue = true;
				}
			}
			catch (System.Exception ex)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutneName, ex.Message));

				m_logClass.LogStatus(string.Format("Assume download was completed successfully"));

				bReturnValue = true;
			}

			m_logClass.LogRoutineOut(strRoutneName);

			return bReturnValue;
		}

		/// <summary>
		/// Deletes the files directly inside ModelCatalogDirectory and then the directory itself. A
		/// subdirectory makes the final delete throw; that is logged, and the directory stays.
		/// </summary>
		private void ClearProductCatalogDirectory()
		{
			string strRoutneName = "ClearProductCatalogDirectory()";

			m_logClass.LogRoutineIn(strRoutneName);

			try
			{
				if (Directory.Exists(m_ccCatalogClass.ModelCatalogDirectory))
				{
					string[] list = Directory.GetFiles(m_ccCatalogClass.ModelCatalogDirectory, "*.*");

					foreach (string strFilename in list)
					{
						Application.DoEvents();

						File.Delete(strFilename);
					}
					Directory.Delete(m_ccCatalogClass.ModelCatalogDirectory);
				}
			}
			catch (System.Exception ex)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutneName, ex.Message));
			}

			m_logClass.LogRoutineOut(strRoutneName);
		}

		/// <summary>
		/// Acts only in product mode. It enables Clear All when at least one node is checked and
		/// enables Apply otherwise, and it never disables either button.
		/// </summary>
		private void ResetApplyButton()
		{
			string strRoutneName = "ResetApplyButton()";

			try
			{
				if (m_ascAppStateClass.AppMode == AppStateClass.eAppMode.ProductMode)
				{
					if (HasAtLeastOneNodeChecked(null))
					{
						toolStripButton_ClearAll.Enabled = true;
					}
					else
					{
						toolStripButton_Apply.Enabled = true;
					}
				}

			}
			catch (System.Exception ex)
			{
				m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutneName, ex.Message));
			}
		}
	}
}
