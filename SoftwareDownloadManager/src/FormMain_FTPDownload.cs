/*
 * Reacts to the end of asynchronous downloads of the catalog, the tool and individual QuaraTix
 * files, choosing between retrying, switching to HTTP, asking the user and moving the workflow on.
 * It also holds a ping check, a structure table and history helper, and the support email path.
 * Each completion handler updates the success or failure tally on m_ipList, deletes or moves the
 * temporary file, and then hands control to a next step such as ContinueCatalogRead,
 * ContinueToolInstall or GetNextQuaraTixAndDownload. The catalog and tool handlers marshal UI work
 * through Invoke and keep retry counts in m_iCatalogDownloadTries and m_iToolDownloadTries, which
 * persist between calls. QuaraTix downloads share the downloaded and downloading counters and
 * _pool_download, which branches that finish or give up on a file release by one before starting
 * the next file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using IXVEVO.Libraries.Download;
using IXVEVO.Libraries.SDMCatalog;
using IXVEVO.Libraries.TextLog;

namespace SoftwareDownloadManager {
   public partial class formMain : System.Windows.Forms.Form {

      // ============================================================
      // FTP DOWNLOAD METHODS
      // ============================================================
      public void FtpCatalogDownloadComplete( AsyncCompletedEventArgs c ) {
         // Handles the end of the catalog transfer in three outcomes: cancelled by the server,
         // failed with an error, or completed. Both failure outcomes count a failure on m_ipList
         // and delete the temporary catalog file, so a retry never starts from a partial file.
         string strRoutine = "FtpCatalogDownloadComplete()";
         m_logClass.LogRoutineIn( strRoutine );

         try {
            // On a server cancel the user decides: yes retries through
            // DownloadCatalogFromInternet, no warns and carries on with the local catalog by
            // passing false to ContinueCatalogRead.
            if ( c.Cancelled ) {
               m_logClass.LogError( string.Format( "[{0:s}] - Catalog download was cancelled by server", strRoutine ) );
               m_ipList.IncIpAddressFailures();
               System.IO.File.Delete( m_ccCatalogClass.TempCatalogFilename );
               // Invoke runs SetApplicationState on the thread that owns the form, because this
               // handler can be reached from the download's completion callback rather than the UI
               // thread.
               Invoke( new SetApplicationStateDelegate( SetApplicationState ), formMain.enumApplicationState.CatalogDownloadCanceled );

               if ( PromptMessage( MessageBoxStrings.constPrompt_CatalogDownloadProblem, constHPCaption ) ) {
                  DownloadCatalogFromInternet();
               }
               else {
                  // The progress UI is hidden while the warning box is up and shown again
                  // afterwards. NewerCatalogFound is cleared before reading continues, so later
                  // steps treat the local catalog as current.
                  Invoke( new ShowProgressUIDelegate( ShowProgressUI ), false );
                  Invoke( new ShowAndLogMessageDelegate( ShowAndLogMessage ), MessageBoxStrings.constMessage_CatalogDownloadProblemContinueWarning, constHPCaption, ( int )FormMessageBox.enumMessageType.Error );
                  Invoke( new ShowProgressUIDelegate( ShowProgressUI ), true );
                  m_ascAppStateClass.NewerCatalogFound = false;
                  ContinueCatalogRead( false );
               }
            }
            // Check for cancelled or error download
            else if ( c.Error != null ) {
               m_logClass.LogError( string.Format( "[{0:s}] - {1:s}", strRoutine, c.Error ) );
               m_ipList.IncIpAddressFailures();
               System.IO.File.Delete( m_ccCatalogClass.TempCatalogFilename );

               // Retry policy, traced: the first error (tries 0) sets tries to 1, switches to HTTP
               // and retries at once. Later errors retry only when EepModeEnabled is set and tries
               // is below 5, so tries runs 1 to 5 and the catalog gets at most six attempts in
               // all. Outside that mode the second error gives up.
               if ( m_iCatalogDownloadTries == 0 ) {
                  m_iCatalogDownloadTries++;

                  // The retry that follows runs with ReplaceFtpWithHttp set on the update object;
                  // the flag is only set here and never cleared.
                  if ( !m_ucUpdateClass.ReplaceFtpWithHttp ) {
                     m_ucUpdateClass.ReplaceFtpWithHttp = true;
                  }
                  DownloadCatalogFromInternet();
                  return;
               }
               else {
                  if ( m_ascAppStateClass.EepModeEnabled ) {
                     if ( m_iCatalogDownloadTries < 5 ) {
                        m_iCatalogDownloadTries++;
                        // The attempt number logged is the counter after the increment plus one.
                        // For example, tries going from 1 to 2 logs attempt #3.
                        m_logClass.LogStatus( string.Format( "Commencing attempt #{0:d} (of {1:d}) to download catalog file", m_iCatalogDownloadTries + 1, 5 ) );
                        DownloadCatalogFromInternet();
                     }
                     else {
                        // Once the retries are used up, the handler takes the same path as a
                        // declined prompt: error state, warning, NewerCatalogFound cleared, and
                        // reading of the local catalog.
                        Invoke( new SetApplicationStateDelegate( SetApplicationState ), formMain.enumApplicationState.CatalogDownloadError );
                        Invoke( new ShowProgressUIDelegate( ShowProgressUI ), false );
                        Invoke( new ShowAndLogMessageDelegate( ShowAndLogMessage ), MessageBoxStrings.constMessage_CatalogDownloadProblemContinueWarning, constHPCaption, ( int )FormMessageBox.enumMessageType.Error );
                        Invoke( new ShowProgressUIDelegate( ShowProgressUI ), true );
                        m_ascAppStateClass.NewerCatalogFound = false;
                        ContinueCatalogRead( false );
                     }
                  }
                  else {
                     // Without EepModeEnabled there is no further retry after the HTTP attempt;
                     // the user is warned and the local catalog is read.
                     Invoke( new SetApplicationStateDelegate( SetApplicationState ), formMain.enumApplicationState.CatalogDownloadError );
                     Invoke( new ShowProgressUIDelegate( ShowProgressUI ), false );
                     Invoke( new ShowAndLogMessageDelegate( ShowAndLogMessage ), MessageBoxStrings.constMessage_CatalogDownloadProblemContinueWarning, constHPCaption, ( int )FormMessageBox.enumMessageType.Error );
                     Invoke( new ShowProgressUIDelegate( ShowProgressUI ), true );
                     m_ascAppStateClass.NewerCatalogFound = false;
                     ContinueCatalogRead( false );
                  }
               }
            }
            else {
               // Catalog downloaded
               m_logClass.LogStatus( string.Format( "[{0:s}] - Catalog was downloaded successfully from server", strRoutine ) );
               // On success the order is save, check MD5, uncompress, then read. Uncompression and
               // ContinueCatalogRead(true) run only when Md5ValuesMatch returns true, and both
               // receive the same CatalogCompression setting as SaveCatalog.
               m_ipList.IncIpAddressSuccesses();
               Invoke( new SetApplicationStateDelegate( SetApplicationState ), formMain.enumApplicationState.CatalogDownloadComplete );

               // Save file
               SaveCatalog( m_ucUpdateClass.CatalogCompression );

               string strCalculatedMd5;
               // strCalculatedMd5 comes back from the comparison and is only written to the log in
               // the mismatch branch below.
               if ( Md5ValuesMatch( m_ucUpdateClass.CatalogCompression, m_ucUpdateClass.CatalogMd5, out strCalculatedMd5 ) ) {
                  m_logClass.LogStatus( string.Format( "File: [{0:s}] download complete", m_ccCatalogClass.OriginalCatalogFilename ) );
                  // The checksum lines are logged only when the update data supplied a non-empty
                  // MD5 value.
                  if ( !string.IsNullOrEmpty( m_ucUpdateClass.CatalogMd5 ) ) {
                     m_logClass.LogStatus( string.Format( "Md5: [{0:s}]", m_ucUpdateClass.CatalogMd5 ) );
                     m_logClass.LogStatus( string.Format( "Calculated Md5: [{0:s}]", m_ucUpdateClass.CatalogMd5 ) );
                  }

                  UncompressCatalog( m_ucUpdateClass.CatalogCompression );  // Uncompress if necessary
                  ContinueCatalogRead( true );

                  // The confirmation with catalog version and release date is shown only in
                  // interactive runs, where neither AutoDownload nor AutoReport is set.
                  if ( !m_ascAppStateClass.AutoDownload && !m_ascAppStateClass.AutoReport ) {
                     // Show System Message
                     string strMessage;

                     strMessage = MessageBoxStrings.constMessage_CatalogIsLastest4;
                     strMessage += "\n\n-----------------------------------------------------\n";
                     strMessage += MessageBoxStrings.constMessage_CatalogIsLastest2 + m_ccCatalogClass.CatalogVersion + "\n";
                     strMessage += MessageBoxStrings.constMessage_CatalogIsLastest3 + m_ccCatalogClass.DateReleased.ToShortDateString();

                     // Starting a separate thread lets this handler return to LogRoutineOut
                     // without waiting for the user to close the message; the lambda captures the
                     // finished strMessage.
                     System.Threading.Thread thr = new System.Threading.Thread( () => MessageThread( strMessage ) );
                     thr.Start();
                  }
               }
               else {
                  m_logClass.LogError( string.Format( "File: [{0:s}] download failed", m_ccCatalogClass.OriginalCatalogFilename ) );
                  m_logClass.LogError( string.Format( "Md5: [{0:s}]", m_ucUpdateClass.CatalogMd5 ) );
                  m_logClass.LogError( string.Format( "Calculated Md5: [{0:s}]", strCalculatedMd5 ) );
                  // On a mismatch, InitializationCode records Md5Mismatch and UpdateProgressUI is
                  // invoked with true; the saved catalog is neither uncompressed nor read in this
                  // branch.
                  m_ascAppStateClass.InitializationCode = AppStateClass.eInitializationCode.Md5Mismatch;
                  Invoke( new UpdateProgressUIDelegate( UpdateProgressUI ), true );
               }
            }
         }
         catch ( Exception exc ) {
            // Exceptions are only logged, and no continuation call follows the catch, so the
            // catalog workflow moves no further from this handler when one is thrown.
            m_logClass.LogException( string.Format( "[{0:s}] - {1:s}", strRoutine, exc.Message ) );
         }

         m_logClass.LogRoutineOut( strRoutine );
      }


      public void FtpToolDownloadComplete( AsyncCompletedEventArgs c ) {
         // Handles the end of the tool transfer. Unlike the catalog handler, the first error does
         // not switch to HTTP; each error either retries under EepModeEnabled or asks the user.
         // Failures delete the temporary tool file.
         string strRoutine = "FtpToolDownloadComplete()";
         m_logClass.LogRoutineIn( strRoutine );

         try {
            // Check for cancelled or error download
            if ( c.Cancelled ) {
               m_logClass.LogError( string.Format( "[{0:s}] - Tool download was cancelled by server", strRoutine ) );
               m_ipList.IncIpAddressFailures();
               System.IO.File.Delete( m_strTempToolFilename );
               Invoke( new SetApplicationStateDelegate( SetApplicationState ), formMain.enumApplicationState.ToolDownloadCanceled );

               if ( PromptMessage( MessageBoxStrings.constPrompt_ToolDownloadProblem, constHPCaption ) ) {
                  DownloadToolFromInternet();
               }
               else {
                  Invoke( new ShowProgressUIDelegate( ShowProgressUI ), false );
                  Invoke( new ShowAndLogMessageDelegate( ShowAndLogMessage ), MessageBoxStrings.constMessage_ToolDownloadProblemContinueWarning, constHPCaption, ( int )FormMessageBox.enumMessageType.Error );
                  Invoke( new ShowProgressUIDelegate( ShowProgressUI ), true );
                  m_ascAppStateClass.NewerCatalogFound = false;
                  // Declining after a tool failure moves the flow on through
                  // ContinueCatalogDownload(false) rather than installing anything.
                  ContinueCatalogDownload( false );
               }
            }
            else if ( c.Error != null ) {
               m_logClass.LogError( string.Format( "[{0:s}] - {1:s}", strRoutine, c.Error ) );
               m_ipList.IncIpAddressFailures();
               System.IO.File.Delete( m_strTempToolFilename );

               if ( m_ascAppStateClass.EepModeEnabled ) {
                  // With EepModeEnabled the counter allows five retries after the first attempt
                  // (tries 0 to 4 become 1 to 5). After that, a yes at the prompt retries without
                  // resetting the counter, so each later error goes straight back to the prompt.
                  if ( m_iToolDownloadTries < 5 ) {
                     m_iToolDownloadTries++;
                     m_logClass.LogStatus( string.Format( "Commencing attempt #{0:d} (of {1:d}) to download tool file", m_iToolDownloadTries + 1, 5 ) );
                     DownloadToolFromInternet();
                  }
                  else {
                     Invoke( new SetApplicationStateDelegate( SetApplicationState ), formMain.enumApplicationState.ToolDownloadError );
                     if ( PromptMessage( MessageBoxStrings.constPrompt_ToolDownloadProblem, constHPCaption ) ) {
                        DownloadToolFromInternet();
                     }
                     else {
                        Invoke( new ShowProgressUIDelegate( ShowProgressUI ), false );
                        Invoke( new ShowAndLogMessageDelegate( ShowAndLogMessage ), MessageBoxStrings.constMessage_ToolDownloadProblemContinueWarning, constHPCaption, ( int )FormMessageBox.enumMessageType.Error );
                        Invoke( new ShowProgressUIDelegate( ShowProgressUI ), true );
                        m_ascAppStateClass.NewerCatalogFound = false;
                        ContinueCatalogDownload( false );
                     }
                  }
               }
               else {
                  // Outside EepModeEnabled every error asks the user at once, and each yes starts
                  // another DownloadToolFromInternet with no limit.
                  Invoke( new SetApplicationStateDelegate( SetApplicationState ), formMain.enumApplicationState.ToolDownloadError );
                  if ( PromptMessage( MessageBoxStrings.constPrompt_ToolDownloadProblem, constHPCaption ) ) {
                     DownloadToolFromInternet();
                  }
                  else {
                     Invoke( new ShowProgressUIDelegate( ShowProgressUI ), false );
                     Invoke( new ShowAndLogMessageDelegate( ShowAndLogMessage ), MessageBoxStrings.constMessage_ToolDownloadProblemContinueWarning, constHPCaption, ( int )FormMessageBox.enumMessageType.Error );
                     Invoke( new ShowProgressUIDelegate( ShowProgressUI ), true );
                     m_ascAppStateClass.NewerCatalogFound = false;
                     ContinueCatalogDownload( false );
                  }
               }
            }
            else {
               // Tool downloaded
               m_logClass.LogStatus( string.Format( "[{0:s}] - Tool was downloaded successfully from server", strRoutine ) );
               m_ipList.IncIpAddressSuccesses();
               Invoke( new SetApplicationStateDelegate( SetApplicationState ), formMain.enumApplicationState.ToolDownloadComplete );

               // Copy with overwrite replaces any existing tool file, then the temp copy is
               // removed. If the copy throws, the outer catch logs it and ContinueToolInstall is
               // not reached.
               System.IO.File.Copy( m_strTempToolFilename, m_strToolFilename, true );
               System.IO.File.Delete( m_strTempToolFilename );
               m_logClass.LogStatus( string.Format( "File: [{0:s}] download complete", m_strToolFilename ) );
               ContinueToolInstall();
            }
         }
         catch ( Exception exc ) {
            m_logClass.LogException( string.Format( "[{0:s}] - {1:s}", strRoutine, exc.Message ) );
         }

         m_logClass.LogRoutineOut( strRoutine );
      }


      public void FtpQuaraTixDownloadComplete( AsyncCompletedEventArgs c, string quaratixid ) {
         // Handles the end of one QuaraTix file identified by quaratixid. A user cancel stops
         // here. A server cancel or error postpones the file and moves to the next one, unless the
         // fail-safe restart takes over. Success moves the temp file into place and runs the
         // follow-up steps for that id.
         string strRoutine = "FtpQuaraTixDownloadComplete()";
         m_logClass.LogRoutineIn( strRoutine );

         try {
            // DownloadInProgress is cleared before any branch runs, so every outcome, including a
            // later exception, leaves it false.
            m_ascAppStateClass.DownloadInProgress = false;

            // Check for cancelled or error download (a user cancel that came as the transfer ended cancels too)
            if ( c.Cancelled || m_ascAppStateClass.CancelDownload ) {
               // Was user cancel?
               if ( m_ascAppStateClass.CancelDownload ) {
                  // A user cancel removes the partial target file, cancels this id, resets the
                  // failed list and clears CancelDownload, so the next transfer is not treated as
                  // cancelled. This branch neither releases the pool nor calls
                  // GetNextQuaraTixAndDownload, and SetApplicationState is called directly rather
                  // than through Invoke.
                  System.IO.File.Delete( m_strTargetFilename );
                  m_logClass.LogWarning( string.Format( "[{0:s}] - QuaraTix download was cancelled by user", strRoutine ) );

                  CancelThisDownload( quaratixid );
                  ResetFailedQuaraTixs();
                  SetApplicationState( formMain.enumApplicationState.QuaraTixDownloadCanceled );
                  ResetDriverPackModeIfNecessary();
                  m_ascAppStateClass.CancelDownload = false;
               }
               else {
                  // A server cancel still counts the file as handled: it is postponed with false,
                  // the downloaded count rises and the downloading count falls, then one pool slot
                  // is freed and the next file is requested.
                  m_ipList.IncIpAddressFailures();
                  System.IO.File.Delete( m_strTargetFilename );
                  m_logClass.LogError( string.Format( "[{0:s}] - QuaraTix download was cancelled by server", strRoutine ) );

                  PostponeThisDownload( quaratixid, false );
                  m_iNumberOfQuaraTixsDownloaded++;
                  m_iNumberOfQuaraTixsDownloading--;
                  // Release sits in its own try so an exception from it is logged and does not
                  // stop GetNextQuaraTixAndDownload from running.
                  try {
                     _pool_download.Release( 1 );  // release the next
                  }
                  catch ( Exception exc ) {
                     m_logClass.LogException( string.Format( "[{0:s}] - {1:s}", strRoutine, exc.Message ) );
                  }
                  GetNextQuaraTixAndDownload();
               }
            }
            else if ( c.Error != null ) {
               // The first error switches both the catalog and update objects to HTTP for later
               // transfers; the flags are only ever set here, never cleared.
               if ( !m_ccCatalogClass.ReplaceFtpWithHttp ) {
                  m_ccCatalogClass.ReplaceFtpWithHttp = true;
                  m_ucUpdateClass.ReplaceFtpWithHttp = true;
               }

               #region FTP-HTTP Limitation Fail Safe
               // Fail safe: when the proxy limitation flag is set and the source path does not
               // contain the case-sensitive text caps-quaratix, the same id is restarted with
               // FtpDownloadStart(quaratixid, true). The counters, pool and IP failure tally stay
               // untouched while that restart holds the slot; a source already on that path is
               // postponed instead.
               if ( m_scSettingsClass.FtpWebRequestHttpProxyLimitationDetected ) {
                  if ( m_strSourceFilename.IndexOf( "caps-quaratix" ) < 0 ) {
                     m_logClass.LogError( string.Format( "Error detected in [{0:s}] - {1:s}", strRoutine, c.Error ) );
                     m_logClass.LogStatus( string.Format( "***********************************" ) );
                     m_logClass.LogStatus( string.Format( "HOWEVER - Due to FTP-HTTP limitation, we will now try the fail safe location" ) );
                     m_logClass.LogStatus( string.Format( "***********************************" ) );

                     // A false return from the restart is handled like any other error: postponed
                     // with true, counters moved, slot released and the next file started.
                     if ( !FtpDownloadStart( quaratixid, true ) ) {
                        PostponeThisDownload( quaratixid, true );
                        m_iNumberOfQuaraTixsDownloaded++;
                        m_iNumberOfQuaraTixsDownloading--;
                        try {
                           _pool_download.Release( 1 );  // release the next
                        }
                        catch ( Exception exc ) {
                           m_logClass.LogException( string.Format( "[{0:s}] - {1:s}", strRoutine, exc.Message ) );
                        }
                        GetNextQuaraTixAndDownload();
                     }
                  }
                  else {
                     m_ipList.IncIpAddressFailures();
                     m_logClass.LogError( string.Format( "Error detected in [{0:s}] - {1:s}", strRoutine, c.Error ) );
                     // Errors postpone with true where a server cancel postpones with false, so
                     // PostponeThisDownload can tell the two apart.
                     PostponeThisDownload( quaratixid, true );
                     m_iNumberOfQuaraTixsDownloaded++;
                     m_iNumberOfQuaraTixsDownloading--;
                     try {
                        _pool_download.Release( 1 );  // release the next
                     }
                     catch ( Exception exc ) {
                        m_logClass.LogException( string.Format( "[{0:s}] - {1:s}", strRoutine, exc.Message ) );
                     }
                     GetNextQuaraTixAndDownload();
                  }
               }
               else {
                  m_ipList.IncIpAddressFailures();
                  m_logClass.LogError( string.Format( "Error detected in [{0:s}] - {1:s}", strRoutine, c.Error ) );
                  PostponeThisDownload( quaratixid, true );
                  m_iNumberOfQuaraTixsDownloaded++;
                  m_iNumberOfQuaraTixsDownloading--;
                  try {
                     _pool_download.Release( 1 );  // release the next
                  }
                  catch ( Exception exc ) {
                     m_logClass.LogException( string.Format( "[{0:s}] - {1:s}", strRoutine, exc.Message ) );
                  }
                  GetNextQuaraTixAndDownload();
               }
               #endregion

            }
            else {
               // On success the file downloaded to the system temp folder under the id-based name
               // with extension tmp is moved to the id's download directory. It takes the source's
               // extension, for example .zip when m_strSourceFilename ends in .zip.
               m_ipList.IncIpAddressSuccesses();

               // Download complete, move it from temp file name to actual name.
               string strFullTargetQuaratixFilename = System.IO.Path.Combine( BuildDownloadDirectory( quaratixid ), GenerateQuaraTixFilenameFromID( quaratixid, System.IO.Path.GetExtension( m_strSourceFilename ) ) );
               string strTempFolderName = System.IO.Path.GetTempPath();
               string strTempFilename = System.IO.Path.Combine( strTempFolderName, GenerateQuaraTixFilenameFromID( quaratixid, "tmp" ) );

               // File.Move throws when the target already exists or the temp file is missing. That
               // is logged here, yet the file still counts as complete and the steps below run.
               try {
                  System.IO.File.Move( strTempFilename, strFullTargetQuaratixFilename );

                  // Check if caps-quaratix page and copy if necessary 
                  CopyQuaraTixIfNecessary( quaratixid, strFullTargetQuaratixFilename, true );

                  m_logClass.LogStatus( string.Format( "File: [{0:s}] download complete", strFullTargetQuaratixFilename ) );
               }
               catch ( Exception exc ) {
                  m_logClass.LogException( string.Format( "[{0:s}] - {1:s}", strRoutine, exc.Message ) );
               }

               // Counters move before CompleteThisDownload so UpdateStatusDownloading reports the
               // new totals, e.g. 3 of 10 after the third file.
               m_iNumberOfQuaraTixsDownloaded++;
               m_iNumberOfQuaraTixsDownloading--;

               CompleteThisDownload( quaratixid );

               // Additional files and the next action for this id are started before the pool slot
               // is released and the next queued file is requested.
               DownloadAdditionalQuaraTixFiles( quaratixid );
               PerformNextActionForThisQuaraTix( quaratixid );

               UpdateStatusDownloading( m_iNumberOfQuaraTixsDownloaded, m_iTotalQuaraTixsToDownload );

               try {
                  _pool_download.Release( 1 );  // release the next
               }
               catch ( Exception exc ) {
                  m_logClass.LogException( string.Format( "[{0:s}] - {1:s}", strRoutine, exc.Message ) );
               }

               GetNextQuaraTixAndDownload();
            }
         }
         catch ( Exception exc ) {
            // An exception thrown outside the inner try blocks is only logged, so the steps after
            // it in that branch, including the pool release, are skipped.
            m_logClass.LogException( string.Format( "[{0:s}] - {1:s}", strRoutine, exc.Message ) );
         }

         m_logClass.LogRoutineOut( strRoutine );
      }


      // ============================================================
      // CONNECTION METHODS
      // ============================================================
      private bool PingSite( out string strAddress, out long lRoundtripTime, out int iTimeToLive, out bool bDontFragment, out int iBufferSize, out string strPingStatus ) {
         // Pings FtpServerName with a 120 ms timeout, a 32-byte ASCII payload and DontFragment
         // set, retrying up to five times 10 seconds apart. It returns true only when a Success
         // reply is seen, and then fills in the reply details.
         string strRoutine = "PingSite()";
         System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping();
         System.Net.NetworkInformation.PingOptions options = new System.Net.NetworkInformation.PingOptions();

         m_logClass.LogRoutineIn( strRoutine );

         // The out values are set to empty defaults first so they are assigned even when Send
         // throws; strPingStatus then stays empty.
         strAddress = "";
         lRoundtripTime = 0;
         iTimeToLive = 0;
         bDontFragment = false;
         iBufferSize = 0;
         strPingStatus = "";

         bool bFinished = false;

         try {
            options.DontFragment = true;
            string strData = "12345678901234567890123456789012";
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes( strData );

            int iRetryAttempts = 0;

            // The first Send happens before the loop, and each failed check sleeps, increments and
            // sends again. After five failed checks the loop stops, with at most six sends and
            // about 50 seconds of sleep, and strPingStatus reports the status of the last reply.
            System.Net.NetworkInformation.PingReply reply = ping.Send( m_ucUpdateClass.FtpServerName, 120, bytes, options );

            while ( !bFinished && ( iRetryAttempts < 5 ) ) {
               // Pending window messages are processed and the form repainted on each pass so the
               // UI keeps responding during the retries.
               Application.DoEvents();
               this.Update();

               if ( reply.Status == System.Net.NetworkInformation.IPStatus.Success ) {
                  strAddress = reply.Address.ToString();
                  lRoundtripTime = reply.RoundtripTime;
                  iTimeToLive = reply.Options.Ttl;
                  bDontFragment = reply.Options.DontFragment;
                  iBufferSize = reply.Buffer.Length;
                  bFinished = true;
               }
               else {
                  iRetryAttempts++;
                  SleepForSeconds( 10 );
                  reply = ping.Send( m_ucUpdateClass.FtpServerName, 120, bytes, options );
               }
            }

            strPingStatus = reply.Status.ToString();
         }
         catch ( Exception exc ) {
            m_logClass.LogException( string.Format( "[{0:s}] - {1:s}", strRoutine, exc.Message ) );
         }

         m_logClass.LogRoutineOut( strRoutine );
         return bFinished;
      }


      #region History Methods
      private void CreateStructureTable() {
         // Builds a new m_dtStructure, replacing any earlier table, with seven string columns and
         // a read-only Int32 key. AddStructureTableRecord depends on this running first, since it
         // writes into m_dtStructure by these exact column names.
         string strRoutine = "CreateStructureTable()";

         try {
            // Create new DataTable.
            m_dtStructure = new System.Data.DataTable( "Structure" );

            // Declare DataColumn variable.
            DataColumn dc;

            // Create new DataColumn, set DataType, ColumnName and add to DataTable.
            dc = new DataColumn( "QuaratixId", System.Type.GetType( "System.String" ) );
            m_dtStructure.Columns.Add( dc );

            dc = new DataColumn( "ProductLine", System.Type.GetType( "System.String" ) );
            m_dtStructure.Columns.Add( dc );

            dc = new DataColumn( "ProductFamily", System.Type.GetType( "System.String" ) );
            m_dtStructure.Columns.Add( dc );

            dc = new DataColumn( "ProductModel", System.Type.GetType( "System.String" ) );
            m_dtStructure.Columns.Add( dc );

            dc = new DataColumn( "OS", System.Type.GetType( "System.String" ) );
            m_dtStructure.Columns.Add( dc );

            dc = new DataColumn( "Language", System.Type.GetType( "System.String" ) );
            m_dtStructure.Columns.Add( dc );

            dc = new DataColumn( "QuaratixName", System.Type.GetType( "System.String" ) );
            m_dtStructure.Columns.Add( dc );

            // Create auto-increment column.
            dc = new DataColumn( "Structure_Id", System.Type.GetType( "System.Int32" ) );
            // Seed 1 and step 1 number rows 1, 2, 3 in the order they are added; ReadOnly blocks
            // later edits, and AddStructureTableRecord never sets this column.
            dc.AutoIncrement = true;
            dc.AutoIncrementSeed = 1;
            dc.AutoIncrementStep = 1;
            dc.ReadOnly = true;
            m_dtStructure.Columns.Add( dc );
         }
         catch ( Exception exc ) {
            m_logClass.LogException( string.Format( "[{0:s}] - {1:s}", strRoutine, exc.Message ) );
         }
      }


      private bool AddStructureTableRecord( string strQuaraTixId, string strProductLine, string strProductFamily, string strProductModel, string strOS, string strLanguage, string strQuaraTixName ) {
         // Adds one row to m_dtStructure and returns true once it is in the table. There is no
         // duplicate check, so the same id added twice gives two rows with different Structure_Id
         // values. If the table was never created or a column name is missing, the exception is
         // logged and false is returned.
         string strRoutine = "AddStructureTableRecord()";
         bool bSuccessful = false;

         try {
            // Create new DataRow objects and add to DataTable. 
            DataRow myRow;
            myRow = m_dtStructure.NewRow();
            myRow["QuaratixId"] = strQuaraTixId;
            myRow["ProductLine"] = strProductLine;
            myRow["ProductFamily"] = strProductFamily;
            myRow["ProductModel"] = strProductModel;
            myRow["OS"] = strOS;
            myRow["Language"] = strLanguage;
            myRow["QuaratixName"] = strQuaraTixName;
            m_dtStructure.Rows.Add( myRow );

            bSuccessful = true;
         }
         catch ( Exception exc ) {
            m_logClass.LogException( string.Format( "[{0:s}] - {1:s}", strRoutine, exc.Message ) );
         }

         return bSuccessful;
      }


      private bool AddHistoryRecord( string strQuaraTixId, string strStatus ) {
         // Writes a history record for one id. It returns false without writing when the catalog
         // has no record for that id or when AddDownloadTableRecord fails. The file path stored is
         // whatever m_strTargetFilename holds at the time of the call.
         string strRoutine = "AddHistoryRecord()";

         int iHistoryId;
         string strName;
         string strVersion;
         string strPurpose;
         string strCategory;
         string strSupportedLanguages;
         string strUrl;
         string strSupportedOS;
         long lSize;
         DateTime dtReleaseDate;
         bool bSSMCompliant;
         bool bDPBCompliant;
         string strMd5 = "";
         string strSupportedModels = "";

         // If the supported Models was shown on a ListView, get the information from there

         int iSupportedModelsColumnIndex;
         System.Windows.Forms.ListViewItem lvItem;

         bool bSuccessful = false;
         m_logClass.LogRoutineIn( strRoutine );

         try {
            if ( m_ccCatalogClass.GetQuaraTixRecordFromId( strQuaraTixId, out strName, out strVersion, out strPurpose, out strCategory, out lSize, out strSupportedOS, out strSupportedLanguages, out dtReleaseDate, out bSSMCompliant, out bDPBCompliant, out strUrl, out strMd5 ) ) {
               #region Method 1: Get the Supported Models from ListView Item
               // GetColumnIndex returns a negative value when the supported models column is not
               // configured, and strSupportedModels then stays empty.
               if ( ( iSupportedModelsColumnIndex = m_ccConfigurationClass.GetColumnIndex( listView_LocalQuaraTixs, m_ccConfigurationClass.constSupportedModels ) ) >= 0 ) {
                  // FindItemWithText throws on an empty list, as it is in a list-file run
                  if ( ( listView_LocalQuaraTixs.Items.Count > 0 ) && ( ( lvItem = listView_LocalQuaraTixs.FindItemWithText( strQuaraTixId, true, 0 ) ) != null ) ) {
                     // FindItemWithText with true and 0 searches items and subitems from the first
                     // row and takes the first whose text begins with the id. The models text is
                     // read from the subitem at the column index found above.
                     strSupportedModels = lvItem.SubItems[iSupportedModelsColumnIndex].Text;
                  }
               }
               #endregion

               if ( m_hcHistoryClass.AddDownloadTableRecord( strQuaraTixId, strName, strVersion, strPurpose, strCategory, lSize, strSupportedLanguages, strSupportedOS, strSupportedModels, dtReleaseDate, strUrl, m_strTargetFilename, strStatus, out iHistoryId ) ) {
                  bSuccessful = true;
               }
            }
         }
         catch ( Exception exc ) {
            m_logClass.LogException( string.Format( "[{0:s}] - {1:s}", strRoutine, exc.Message ) );
         }

         m_logClass.LogRoutineOut( strRoutine );

         return bSuccessful;
      }
      #endregion


      #region Email Methods
      private void PromptAndSendVersionEmail() {
         // Asks whether to report the version problem and, on yes, goes on to SendEmail with type
         // 0, which builds the version email.
         string strRoutine = "PromptAndSendVersionEmail()";
         m_logClass.LogRoutineIn( strRoutine );

         try {
            if ( PromptMessage( MessageBoxStrings.constPrompt_VersionProblem, constHPCaption ) ) {
               SendEmail( 0 );
            }
         }
         catch ( Exception exc ) {
            m_logClass.LogException( string.Format( "[{0:s}] - {1:s}", strRoutine, exc.Message ) );
         }

         m_logClass.LogRoutineOut( strRoutine );
      }


      private void SendEmail( int iEmailType ) {
         // A second prompt asks about the log attachment. The thank-you message appears after
         // SendEmailToSupport returns, whatever its result.
         string strRoutine = "SendEmail()";
         m_logClass.LogRoutineIn( strRoutine );

         try {
            if ( PromptMessage( MessageBoxStrings.constPrompt_Attachment, constHPCaption ) ) {
               // Compose email, add log attachment, and send email
               SendEmailToSupport( iEmailType );

               // Display thank you dialog
               ShowAndLogMessage( MessageBoxStrings.constMessage_ThankYouForFeedback, constHPCaption, ( int )FormMessageBox.enumMessageType.Information );
            }
         }
         catch ( Exception exc ) {
            m_logClass.LogException( string.Format( "[{0:s}] - {1:s}", strRoutine, exc.Message ) );
         }

         m_logClass.LogRoutineOut( strRoutine );
      }


      private void SendToForumEmailPost() {
         // Opens the forum address from application settings through the shell; any exception from
         // Process.Start is logged.
         string strRoutine = "SendToForumEmailPost()";
         m_logClass.LogRoutineIn( strRoutine );

         try {
            System.Diagnostics.Process.Start( SoftwareDownloadManager.Properties.Settings.Default.EmailForumUrl );
         }
         catch ( Exception exc ) {
            m_logClass.LogException( string.Format( "[{0:s}] - {1:s}", strRoutine, exc.Message ) );
         }

         m_logClass.LogRoutineOut( strRoutine );
      }


      private bool SendEmailToSupport( int iEmailType ) {
         // Maps iEmailType to a subject and body builder: 0 version, ContactHP feedback, 2 missing
         // QuaraTix files, 3 error. Any other value leaves the subject empty, so only an error is
         // logged and nothing is sent. The result is true only when Mapi reports that the send
         // succeeded.
         string strRoutine = "SendEmailToSupport()";
         string strSubject;
         string strMessage;
         string strZipFilename;

         bool bSuccessful = false;
         m_logClass.LogRoutineIn( strRoutine );

         try {
            switch ( iEmailType ) {
               case 0:
                  PrepareVersionEmail( out strSubject, out strMessage );
                  break;
               case ( int )AppStateClass.EmailType.ContactHP:
                  PrepareFeedbackEmail( out strSubject, out strMessage );
                  break;
               case 2:
                  PrepareMissingQuaraTixsEmail( out strSubject, out strMessage );
                  break;
               case 3:
                  PrepareErrorEmail( out strSubject, out strMessage );
                  break;
               default:
                  strSubject = "";
                  strMessage = "";
                  break;
            }

            if ( !string.IsNullOrEmpty( strSubject ) ) {
               // Update the ip list before closing log
               m_ipList.LogIpTally();
               m_logClass.LogClose();

               // Delete plain text previous log file, if it exists
               if ( System.IO.File.Exists( m_strLogAttachmentFilename ) ) {
                  // Any previous plain-text attachment is removed, then
                  // PerformLogFileCompression(false, ...) returns the zip path; mail is composed
                  // only when that zip exists.
                  System.IO.File.Delete( m_strLogAttachmentFilename );
               }
               PerformLogFileCompression( false, out strZipFilename );

               if ( System.IO.File.Exists( strZipFilename ) ) {
                  Win32Mapi.Mapi mapi = new Win32Mapi.Mapi();
                  m_logClass.LogStatus( "Win32 Mapi Object instantiated." );
                  m_logClass.LogStatus( "Mapi logon successful." );

                  if ( System.IO.File.Exists( strZipFilename ) ) {
                     mapi.Attach( strZipFilename );
                     m_logClass.LogStatus( "Zipped log file attached successfully." );
                  }
                  else {
                     mapi.Attach( m_strLogAttachmentFilename );
                     m_logClass.LogStatus( "Log file attached successfully." );
                  }

                  // The support address from the update object is passed as the display name and,
                  // with an smtp: prefix, as the address.
                  mapi.AddRecip( m_ucUpdateClass.EmailAddress, string.Format( "smtp:{0:s}", m_ucUpdateClass.EmailAddress ), false );
                  m_logClass.LogStatus( "SDM Support email address added successfully." );

                  if ( mapi.Send( strSubject, strMessage, 11 ) ) {
                     bSuccessful = true;
                     m_logClass.LogStatus( "Email sent successfully." );
                  }
                  else {
                     // A failed send is shown to the user with the Mapi error text and logged as
                     // well.
                     MessageBox.Show( string.Format( MessageBoxStrings.constWarnning_MAPIFailure, mapi.Error() ), constApplicationName );
                     m_logClass.LogError( string.Format( "Win32Mapi.Send() failed with error: [{0:s}]", mapi.Error() ) );
                  }
               }
               else {
                  m_logClass.LogError( string.Format( "No zip file exists: [{0:s}]", strZipFilename ) );
               }
            }
            else {
               m_logClass.LogError( string.Format( "No subject for the email was provided" ) );
            }
         }
         catch ( Exception exc ) {
            m_logClass.LogException( string.Format( "[{0:s}] - {1:s}", strRoutine, exc.Message ) );
            // On any exception the forum page opens so the user still has a way to reach support.
            System.Diagnostics.Process.Start( SoftwareDownloadManager.Properties.Settings.Default.EmailForumUrl );
         }

         m_logClass.LogRoutineOut( strRoutine );

         return bSuccessful;
      }


      private void PrepareVersionEmail( out string strSubject, out string strMessage ) {
         // The out values are set empty before the try so they are always assigned. The body is a
         // placeholder line for the user, a blank line, the standard information block and the
         // expected update versions.
         string strRoutine = "PrepareVersionEmail()";
         strSubject = "";
         strMessage = "";
         m_logClass.LogRoutineIn( strRoutine );

         try {
            strSubject = string.Format( "{0:s}:  Unable to update the Product Catalog", constApplicationName );
            strMessage = string.Format( "<Type in any suggestions/comments here>\n" );
            strMessage = strMessage + string.Format( "\n" );
            strMessage = strMessage + PrepareMessageStart();
            strMessage = strMessage + PrepareExpectedVersionMessage();
         }
         catch ( Exception exc ) {
            m_logClass.LogException( string.Format( "[{0:s}] - {1:s}", strRoutine, exc.Message ) );
         }

         m_logClass.LogRoutineOut( strRoutine );
      }


      private void PrepareFeedbackEmail( out string strSubject, out string strMessage ) {
         // Same layout as the version email but without the expected-version block.
         string strRoutine = "PrepareFeedbackEmail()";
         strSubject = "";
         strMessage = "";
         m_logClass.LogRoutineIn( strRoutine );

         try {
            strSubject = string.Format( "{0:s}: Feedback/Question", constApplicationName );
            strMessage = string.Format( "<Type in any suggestions/comments here>\n" );
            strMessage = strMessage + string.Format( "\n" );
            strMessage = strMessage + PrepareMessageStart();
         }
         catch ( Exception exc ) {
            m_logClass.LogException( string.Format( "[{0:s}] - {1:s}", strRoutine, exc.Message ) );
         }

         m_logClass.LogRoutineOut( strRoutine );
      }


      private void PrepareMissingQuaraTixsEmail( out string strSubject, out string strMessage ) {
         // The body is the information block followed by two lists. Bad QuaraTix ids are shown
         // with their URL when the catalog has one, paired by position with
         // m_listBadQuaraTixsModels; bad files are paired with m_listBadFilesModels. If a models
         // list is shorter than its partner, the index error is logged and the body keeps only
         // what was built, while the subject is already set.
         string strRoutine = "PrepareMissingQuaraTixsEmail()";
         strSubject = "";
         strMessage = "";
         m_logClass.LogRoutineIn( strRoutine );

         try {
            strSubject = string.Format( "{0:s}: Invalid/Missing QuaraTix File URLS", constApplicationName );
            strMessage = PrepareMessageStart();
            strMessage = strMessage + string.Format( "List of Invalid/Missing QuaraTix File URLS\n" );

            int i = 0;
            foreach ( String strBadQuaraTixId in m_listBadQuaraTixs ) {
               // Processing messages on each item keeps the form responsive while long lists are
               // formatted.
               Application.DoEvents();
               this.Update();

               string strFileUrl = m_ccCatalogClass.GetQuaraTixUrlFromId( strBadQuaraTixId );
               if ( !string.IsNullOrEmpty( strFileUrl ) ) {
                  // Each resolved entry takes two tab-indented lines, the URL and then the model
                  // in parentheses on a deeper indent.
                  strMessage = strMessage + string.Format( "\t{0:s}\n\t\t({1:s})\n", strFileUrl, m_listBadQuaraTixsModels[i] );
               }
               else {
                  // Ids without a URL are listed alone without a model, but i still advances so
                  // later ids stay paired with the right model.
                  strMessage = strMessage + string.Format( "\t{0:s}\n", strBadQuaraTixId );
               }

               i++;
            }

            // i restarts at 0 for the second list, and the post-increment inside the index keeps
            // the file and model pairs in step.
            i = 0;
            strMessage = strMessage + string.Format( "\n" );
            foreach ( String strBadFile in m_listBadFiles ) {
               Application.DoEvents();
               this.Update();

               strMessage = strMessage + string.Format( "\t{0:s}\n\t\t({1:s})\n", strBadFile, m_listBadFilesModels[i++] );
            }

            strMessage = strMessage + string.Format( "\n" );
         }
         catch ( Exception exc ) {
            m_logClass.LogException( string.Format( "[{0:s}] - {1:s}", strRoutine, exc.Message ) );
         }

         m_logClass.LogRoutineOut( strRoutine );
      }


      private void PrepareErrorEmail( out string strSubject, out string strMessage ) {
         // The error email opens with an instruction line asking what steps caused the problem,
         // then the standard information block.
         string strRoutine = "PrepareErrorEmail()";
         strSubject = "";
         strMessage = "";
         m_logClass.LogRoutineIn( strRoutine );

         try {
            strSubject = string.Format( "{0:s}: Initialization Problem Detected", constApplicationName );
            strMessage = string.Format( "<CUSTOMER: Please tell us what specific steps that generated this error>\n" );
            strMessage = strMessage + string.Format( "\n" );
            strMessage = strMessage + PrepareMessageStart();
         }
         catch ( Exception exc ) {
            m_logClass.LogException( string.Format( "[{0:s}] - {1:s}", strRoutine, exc.Message ) );
         }

         m_logClass.LogRoutineOut( strRoutine );
      }


      private string PrepareMessageStart() {
         // Builds the information block shared by all email bodies: program, catalog and schema
         // versions between dashed separators. If the outer try fails, the text built so far is
         // returned.
         string strRoutine = "PrepareMessageStart()";
         string strMessage = "";
         m_logClass.LogRoutineIn( strRoutine );

         try {
            strMessage = string.Format( "The following is data needed by IXVEVO to help with any comments or issues.  Please do not delete it.\n" );
            strMessage += string.Format( "--------------------------------------------------\n" );
            strMessage += string.Format( "IXVEVO QuaraTix Download Manager Information\n" );
            strMessage += string.Format( "Program Version: {0:s}\n", m_strToolVersion );
            strMessage += string.Format( "Catalog Version: {0:s}\n", m_ccCatalogClass.CatalogVersion );
            strMessage += string.Format( "Schema Version: {0:s}\n", m_ccCatalogClass.SchemaVersion );

            // Reading and formatting DateReleased sit in their own try, so a failure there drops
            // only the release date line and the closing separator is still added.
            try {
               DateTime dtTemp = m_ccCatalogClass.DateReleased;
               strMessage += string.Format( "Data Released: {0:s}\n", dtTemp.ToShortDateString() );
            }
            catch ( Exception ) {
            }

            strMessage += string.Format( "--------------------------------------------------\n" );
         }
         catch ( Exception exc ) {
            m_logClass.LogException( string.Format( "[{0:s}] - {1:s}", strRoutine, exc.Message ) );
         }

         m_logClass.LogRoutineOut( strRoutine );
         return strMessage;
      }


      private string PrepareExpectedVersionMessage() {
         // Lists the tool, catalog and schema versions offered by the update data; only the
         // version email appends this after the information block.
         string strRoutine = "PrepareExpectedVersionMessage()";
         string strMessage = "";
         m_logClass.LogRoutineIn( strRoutine );

         try {
            strMessage += string.Format( "Updated Program Version: {0:s}\n", m_ucUpdateClass.UpdateToolVersion );
            strMessage += string.Format( "Updated Catalog Version: {0:s}\n", m_ucUpdateClass.UpdateCatalogVersion );
            strMessage += string.Format( "Updated Schema Version: {0:s}\n", m_ucUpdateClass.UpdateSchemaVersion );
            strMessage += string.Format( "--------------------------------------------------\n" );
         }
         catch ( Exception exc ) {
            m_logClass.LogException( string.Format( "[{0:s}] - {1:s}", strRoutine, exc.Message ) );
         }

         m_logClass.LogRoutineOut( strRoutine );
         return strMessage;
      }
      #endregion

   }
}
