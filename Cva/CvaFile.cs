/*
 * Reads a CVA file, a text file of bracketed sections with key=value lines, and decides how the
 * package it describes relates to this machine. The constructor loads the detail-file, devices,
 * system and description sections once. DetermineInstalledStatus re-reads [General] and [Install
 * Execution], checks the silent command, the system id and the device lists, and then grades every
 * detail line, keeping the highest code. A detail line is handled in one of two ways: a file whose
 * version resource is compared with hexadecimal version parts, or a BIOS entry compared by release
 * numbers and a version string. Angle-bracket directory tokens are expanded through shell folder
 * lookups, and trace text built in m_strTraceMessage during the call is written to the log at the
 * end.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;
using Win32Api;
using LogClassLibrary;

namespace Cva
{
    public class CvaFile
    {
        /// <summary>
        /// The values rise from errors (negative) through "does not apply" (0 and 1) to definite
        /// install states. DetermineInstalledStatus keeps the largest value across detail lines, so
        /// a line giving NotInstalled (2) and another giving SameVersionInstalled (4) produce 4.
        /// GetInstallCodeString turns these integer values into array positions, so renumbering or
        /// inserting a member shifts every description string.
        /// </summary>
        public enum EnumInstallCode : int
        {
            ErrorGeneral            = -6,
            ErrorNoExtCvaFile       = -5,
            ErrorSilentInstall      = -4,
            ErrorSysIdNotSupported  = -3,
            ErrorNoDetailInfo       = -2,
            ErrorFileVersion        = -1,
            NotApplicable           = 0,
            NotOSMatch              = 1,
            NotInstalled            = 2,
            OlderVersionInstalled   = 3,
            SameVersionInstalled    = 4,
            NewerVersionInstalled   = 5,
            DownloadOnly            = 6
        }

        //-----------------------------------------------------------------------------
        //
        // Private Constant Members
        //
        //-----------------------------------------------------------------------------
        private const string constSection_DetailFileInformation = "[DetailFileInformation]";
        /// <summary>
        /// Each section name includes its brackets. CvaReadSection looks for it as a
        /// case-insensitive substring of a line, so a header line with extra text around the
        /// brackets still opens the section.
        /// </summary>
        private const string constSection_USSoftwareDescription = "[US.Software.Description]";
        private const string constSection_Devices = "[Devices]";
        private const string constSection_InstallExecution = "[Install Execution]";
        private const string constSection_SystemInformation = "[System Information]";
        private const string constSection_General = "[General]";
        /// <summary>
        /// Keys are compared upper-cased against the text before the first '='. SilentInstall is
        /// found as a substring of the key, while the reboot and version keys must equal it
        /// exactly.
        /// </summary>
        private const string constKey_SilentInstall = "SilentInstall";
        private const string constKey_SystemMustBeRebooted = "SystemMustBeRebooted";
        private const string constKey_Version = "Version";

        /// <summary>
        /// These tokens may begin the directory field of a detail line, and ExpandDirectoryVariable
        /// maps each one to a folder on this machine. They are written in upper case because input
        /// is upper-cased before it is compared with them.
        /// </summary>
        private const string CVA_WINDIR = "<WINDIR>";
        private const string CVA_WINSYSDIR = "<WINSYSDIR>";
        private const string CVA_WINDISK = "<WINDISK>";
        private const string CVA_WINSYSDISK = "<WINSYSDISK>";
        /// <summary>
        /// The backslash sits inside the brackets, so when GetFullDetailFilename splits at '&gt;'
        /// the whole "&lt;WINSYSDIR\DRIVERS&gt;" token is kept as one variable name.
        /// </summary>
        private const string CVA_WINSYSDRIVERS = "<WINSYSDIR\\DRIVERS>";
        private const string CVA_PROGFILES = "<PROGRAMFILES>";
        private const string CVA_PROGFILESDIR = "<PROGRAMFILESDIR>";
        private const string CVA_COMMONFILES = "<COMMONFILESDIR>";
        private const string CVA_FONTDIR = "<FONTDIR>";
        /// <summary>
        /// Unlike the others this token has no closing bracket, and ExpandDirectoryVariable
        /// compares whole strings, so only the exact text "&lt;REGISTRY:" reaches its branch, which
        /// produces no value.
        /// </summary>
        private const string CVA_REGKEY = "<REGISTRY:";
        private const string CVA_DRIVERS = "<DRIVERS>";
        /// <summary>
        /// The X86 tokens resolve through the 32-bit system, program files and common files folder
        /// constants instead of the native ones.
        /// </summary>
        private const string CVA_WINSYSDIRX86 = "<WINSYSDIRX86>";
        private const string CVA_WINSYSDISKX86 = "<WINSYSDISKX86>";
        private const string CVA_WINSYSDRIVERSX86 = "<WINSYSDIRX86\\DRIVERS>";
        private const string CVA_PROGFILESX86 = "<PROGRAMFILESX86>";
        private const string CVA_PROGFILESDIRX86 = "<PROGRAMFILESDIRX86>";
        private const string CVA_COMMONFILESX86 = "<COMMONFILESDIRX86>";
        private const string CVA_DRIVERSX86 = "<DRIVERSX86>";

        //-----------------------------------------------------------------------------
        //
        // Private Members
        //
        //-----------------------------------------------------------------------------
        private LogClass m_logClass;
        /// <summary>
        /// Set only when the file existed at construction. The empty default is what
        /// DetermineInstalledStatus treats as "no CVA file".
        /// </summary>
        private string m_strFilename = "";
        /// <summary>
        /// Cleared at the start of each DetermineInstalledStatus call, then appended to by every
        /// check and grading helper that call runs, so after the call it describes that one
        /// evaluation.
        /// </summary>
        private string m_strTraceMessage = "";
        /// <summary>
        /// Each section array is null when its section is missing or holds only blank lines. These
        /// four are read once in the constructor, so later edits to the file are not seen by the
        /// checks that use them.
        /// </summary>
        private string[] m_strDescriptionSection;
        private string[] m_strDetailFileInfoSection;
        private string[] m_strDevicesSection;
        private string[] m_strSystemIdSection;
        /// <summary>
        /// Only ever set to true, never back to false, so repeated status calls on one instance can
        /// only turn it on.
        /// </summary>
        private bool m_bSystemMustBeRebooted = false;
        /// <summary>
        /// Holds the upper-cased Version value from [General]. It is compared as a string with the
        /// BIOS short version in the BIOS branch.
        /// </summary>
        private string m_strQuaraTixVersion = "";
        /// <summary>
        /// Remains ErrorGeneral until DetermineInstalledStatus has completed at least once.
        /// </summary>
        private EnumInstallCode m_enumInstallCode = EnumInstallCode.ErrorGeneral;

        /// <summary>
        /// Read only by GetInstallCodeString. SameVersionInstalled and NewerVersionInstalled share
        /// the text "Up to date", so the text alone cannot tell them apart.
        /// </summary>
        private string[] strInstallCodeStrings = 
            {"General error", 
             "No external CVA file found", 
             "Silent install command missing", 
             "System Id section not found in CVA file", 
             "File information section not found in CVA file", 
             "Error getting file version", 
             "Not Applicable - device not found", 
             "Not Applicable - OS not supported",
             "Not installed", 
             "Newer version available", 
             "Up to date",
             "Up to date", 
             "Download only"};

        /// <summary>
        /// GetDirectoryVariables and GetDirectoryVariableValues both walk this array in order, so
        /// position i in one result belongs to position i in the other.
        /// </summary>
        private string[] m_strVariables =  {
            CVA_WINDIR,
            CVA_WINSYSDIR,
            CVA_WINDISK,
            CVA_WINSYSDISK,
            CVA_WINSYSDRIVERS,
            CVA_PROGFILES,
            CVA_PROGFILESDIR,
            CVA_COMMONFILES,
            CVA_FONTDIR,
            CVA_REGKEY,
            CVA_DRIVERS,
            CVA_WINSYSDIRX86,
            CVA_WINSYSDISKX86,
            CVA_WINSYSDRIVERSX86,
            CVA_PROGFILESX86,
            CVA_PROGFILESDIRX86,
            CVA_COMMONFILESX86,
            CVA_DRIVERSX86};
        
        //-----------------------------------------------------------------------------
        //
        // Public Properties
        //
        //-----------------------------------------------------------------------------
        public string Filename
        {
            // Empty when the constructor was given no name or a path that did not exist.
            get { return m_strFilename; }
        }

        public string TraceMessage
        {
            // Holds the trace of the most recent DetermineInstalledStatus call. When that call
            // threw, this is the partial trace up to the failure.
            get { return m_strTraceMessage; }
        }
        public string[] DescriptionSection
        {
            // Returns the internal array itself, not a copy, so changes a caller makes to its
            // elements are seen by this object. Null when the section is absent.
            get { return m_strDescriptionSection; }
        }

        public string[] DetailFileInfoSection
        {
            // The raw, trimmed detail lines that DetermineInstalledStatus grades one by one.
            get { return m_strDetailFileInfoSection; }
        }

        public string[] DevicesSection
        {
            // Null when the file has no [Devices] section, which SupportsTheseDevices treats as
            // supporting every device.
            get { return m_strDevicesSection; }
        }

        public string[] SystemIdSection
        {
            // Null when the file has no [System Information] section, which SupportsThisSystemId
            // treats as supporting every system.
            get { return m_strSystemIdSection; }
        }

        public bool SystemMustBeRebooted
        {
            // False until DetermineInstalledStatus has read [General] and found an accepted value.
            get { return m_bSystemMustBeRebooted; }
        }

        public string QuaraTixVersion
        {
            // Empty until DetermineInstalledStatus has read a non-empty Version value from
            // [General].
            get { return m_strQuaraTixVersion; }
        }

        public EnumInstallCode InstallCode
        {
            // The value returned by the last DetermineInstalledStatus call.
            get { return m_enumInstallCode; }
        }

        //=============================================================================
        //
        //
        //
        //    P U B L I C   M E T H O D S
        //
        //
        //
        //=============================================================================

        //-----------------------------------------------------------------------------
        //
        // Cva File constructor/destructor methods - public methods
        //
        //-----------------------------------------------------------------------------
        public CvaFile(LogClass logClass, string strFilename)
        {
            if(logClass != null)
            {
                m_logClass = logClass;
            }
            // A missing or nonexistent file leaves the filename empty and every section null.
            // DetermineInstalledStatus then reports ErrorNoExtCvaFile.
            if (!string.IsNullOrEmpty (strFilename))
            {
                if (File.Exists(strFilename))
                {
                    m_strFilename = strFilename;
                    // Each CvaReadSection call opens the file and scans it from the top, so the
                    // file is read four times here and twice more on each status call.
                    m_strDetailFileInfoSection = CvaReadSection(constSection_DetailFileInformation);
                    m_strDevicesSection = CvaReadSection(constSection_Devices);
                    m_strSystemIdSection = CvaReadSection(constSection_SystemInformation);
                    m_strDescriptionSection = CvaReadSection(constSection_USSoftwareDescription);
                }
            }
        }

        //-----------------------------------------------------------------------------
        //
        // Public Method
        //
        //-----------------------------------------------------------------------------
        public EnumInstallCode DetermineInstalledStatus(string[] strDetectedDevices, string strDetectedSystemId, 
            string strDetectedSSMOS, string strBIOSVersionShort, string strBIOSReleaseDate)
        {
            // The routine name is passed to the log's entry and exit calls and prefixed to any
            // exception message.
            string strRoutine = "DetermineInstalledStatus()";
            // Starts at ErrorGeneral (-6), the lowest code, so under the keep-the-largest rule any
            // code from a detail line replaces it.
            EnumInstallCode enumFinalInstallCode = EnumInstallCode.ErrorGeneral;
            EnumInstallCode enumDetailInstallCode = EnumInstallCode.ErrorGeneral;

            // m_logClass stays null if the constructor received null, and then this call throws
            // outside the try.
            m_logClass.LogRoutineIn(strRoutine);
            // Cleared here so that the text from the helpers below describes only this evaluation.
            m_strTraceMessage = "";

            try
            {
                if (!string.IsNullOrEmpty(m_strFilename))
                {
                    // These two fill fields that the BIOS branch of detail grading reads, so they
                    // must run before the detail loop below.
                    GetSystemMustBeRebootedValue();
                    GetQuaraTixVersionValue();
                    // All four checks run before any branch is chosen, so each adds its trace text
                    // even when an earlier check already decides the outcome.
                    bool bGoodSilentCommand = HasProperSilentInstallCommandLine();
                    bool bBiosQuaraTix = IsBiosQuaraTix();
                    bool bSupportsThisSystemId = SupportsThisSystemId(strDetectedSystemId);
                    bool bSupportsTheseDevices = SupportsTheseDevices(strDetectedDevices);

                    // A BIOS package needs no silent command. The two trailing branches are
                    // reached only when both flags are false, so the final else never runs.
                    if (bGoodSilentCommand || bBiosQuaraTix)
                    {
                        if (bSupportsThisSystemId)
                        {
                            if (bSupportsTheseDevices)
                            {
                                // Each detail line appends its own block of trace text. The blank
                                // line separates the blocks.
                                if (m_strDetailFileInfoSection != null)
                                {
                                    foreach (string strInfo in m_strDetailFileInfoSection)
                                    {
                                        // Example: three lines graded NotInstalled (2),
                                        // OlderVersionInstalled (3) and ErrorGeneral (-6) give a
                                        // final code of 3. A line that fails to parse gives -6 and
                                        // can never lower the result, so one good line masks a
                                        // malformed one.
                                        enumDetailInstallCode =
                                            CheckDetailFileInfoLine(strDetectedSSMOS,
                                                strBIOSVersionShort, strBIOSReleaseDate, strInfo);
                                        /* Most finally restrictive code gets printed */
                                        enumFinalInstallCode = 
                                            (enumFinalInstallCode >= enumDetailInstallCode) ? enumFinalInstallCode : enumDetailInstallCode;

                                        m_strTraceMessage += string.Format ("\n");
                                    }
                                }
                                else
                                {
                                    m_strTraceMessage += string.Format ("No detail info section\n");
                                    // The final code is still ErrorGeneral at this point, so each
                                    // of these ternaries always yields the named code. The max
                                    // form just matches the rule used in the loop.
                                    enumFinalInstallCode = enumFinalInstallCode > EnumInstallCode.ErrorNoDetailInfo ?
                                        enumFinalInstallCode : EnumInstallCode.ErrorNoDetailInfo;
                                }
                            }
                            else
                            {
                                m_strTraceMessage +=  string.Format("Does not support any detected hardware devices\n"); 
                                // A device mismatch is reported as NotApplicable (0), which ranks
                                // above every error code but below every install state.
                                enumFinalInstallCode = enumFinalInstallCode > EnumInstallCode.NotApplicable ?
                                       enumFinalInstallCode : EnumInstallCode.NotApplicable;
                            }
                        }
                        else
                        {
                            m_strTraceMessage += string.Format ("Does not support the detected system Id\n");
                            // The system id check comes before the device check, so a package for
                            // another system is never tested against the detected devices.
                            enumFinalInstallCode = enumFinalInstallCode > EnumInstallCode.ErrorSysIdNotSupported ?
                                    enumFinalInstallCode : EnumInstallCode.ErrorSysIdNotSupported;
                        }
                    }
                    else if (!bGoodSilentCommand)
                    {
                        m_strTraceMessage +=  string.Format("Does not have a silent install command\n");
                        enumFinalInstallCode = enumFinalInstallCode > EnumInstallCode.ErrorSilentInstall ?
                                    enumFinalInstallCode : EnumInstallCode.ErrorSilentInstall;
                    }
                    else
                    {
                        m_strTraceMessage +=  string.Format("Does not have a silent install command and is not a BIOS QuaraTix\n");
                        enumFinalInstallCode = enumFinalInstallCode > EnumInstallCode.ErrorSilentInstall ?
                                    enumFinalInstallCode : EnumInstallCode.ErrorSilentInstall;
                    }
                }
                else
                {
                    // Reached when the constructor stored no filename, that is, when the path was
                    // empty or did not exist.
                    m_strTraceMessage +=  string.Format("No external Cva file\n");
                    enumFinalInstallCode = enumFinalInstallCode > EnumInstallCode.ErrorNoExtCvaFile ? 
                            enumFinalInstallCode : EnumInstallCode.ErrorNoExtCvaFile;
                }

                // The final code is appended in enum-name form, for example "Install code:
                // [OlderVersionInstalled]".
                m_strTraceMessage += string.Format ("Install code: [{0:s}]\n", enumFinalInstallCode.ToString());
                // The whole trace goes to the log as one status entry between start and end
                // markers. This happens only when nothing threw earlier in the try.
                m_logClass.LogStatus(string.Format("Start of trace for file: [{0:s}]\n{1:s}", m_strFilename, m_strTraceMessage));
                m_logClass.LogStatus(string.Format("End of trace for file: [{0:s}]", m_strFilename));
            }
            catch (Exception ex)
            {
                // Exceptions from the log calls inside the try also end here. The code computed up
                // to that point is still stored and returned below.
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, ex.Message));
            }

            m_logClass.LogRoutineOut(strRoutine);
            // Stored even when an exception occurred, in which case it stays ErrorGeneral unless a
            // code was already set.
            m_enumInstallCode = enumFinalInstallCode;
            return enumFinalInstallCode;
        }

        //-----------------------------------------------------------------------------
        //
        // Get methods
        //
        //-----------------------------------------------------------------------------
        public string GetInstallCodeString(EnumInstallCode eCode)
        {
            // Only used to label an exception message in the log.
            string strRoutine = "GetInstallCodeString()";
            string strRetVal = "";

            try
            {
                // Converting the enum gives its underlying integer, for example
                // NewerVersionInstalled gives 5.
                int iCode = Convert.ToInt32(eCode);
                int iIndex = Convert.ToInt32(EnumInstallCode.ErrorGeneral);
                // The strings are indexed from ErrorGeneral (-6), so code c maps to index c + 6.
                // For example NotInstalled (2) gives index 8, "Not installed". The array must
                // follow the enum order exactly, one entry for each value from -6 to 6.
                // OlderVersionInstalled gives "Newer version available" because it is described
                // from the package's point of view.
                int iArrayIndex = iCode - iIndex;
                // A value outside -6..6, such as an integer cast to the enum, falls outside the
                // array and returns the empty string.
                if ((iArrayIndex >= 0) && (iArrayIndex < strInstallCodeStrings.Length))
                {
                    strRetVal = strInstallCodeStrings[iArrayIndex];
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, ex.Message));
            }

            return strRetVal;
        }

        /// <summary>
        /// Returns the token names themselves, in m_strVariables order, as callers may need them to
        /// match detail-line directories.
        /// </summary>
        public string[] GetDirectoryVariables()
        {
            string strRoutine = "GetDirectoryVariables()";
            List<string> strList = new List<string>();
            
            try
            {
                foreach (string strVariable in m_strVariables)
                {
                    // Empty entries are skipped in both this method and
                    // GetDirectoryVariableValues, so the two results keep the same length.
                    if (!string.IsNullOrEmpty(strVariable))
                    {
                        strList.Add(strVariable);
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, ex.Message));
            }
            
            return strList.ToArray();
        }

        public string[] GetDirectoryVariableValues()
        {
            // Each call expands every token again through the shell lookups. Nothing is cached.
            string strRoutine = "GetDirectoryVariableValues()";
            List<string> strList = new List<string>();
            
            try
            {
                foreach (string strVariable in m_strVariables)
                {
                    // A token that expands to nothing comes back with the "<UNHANDLED>" prefix, so
                    // the registry token yields "<UNHANDLED><REGISTRY:" in the values list.
                    string strVariableValue = ExpandDirectoryVariable(strVariable);
                    // Every variable is expanded, including registry ones, so the values list
                    // stays the same length and order as GetDirectoryVariables.
                    if (!string.IsNullOrEmpty(strVariable))
                    {
                        strList.Add(strVariableValue);
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, ex.Message));
            }

            return strList.ToArray ();
        }

        //=============================================================================
        //
        //
        //
        //    P R I V A T E   M E T H O D S
        //
        //
        //
        //=============================================================================

        //-----------------------------------------------------------------------------
        //
        // Cva File reading methods - private methods
        //
        //-----------------------------------------------------------------------------
        private string[] CvaReadSection(string strSection)
        {
            // Opens the file at m_strFilename, finds the first line containing the bracketed
            // section name, and collects the trimmed, non-blank lines that follow until a line
            // containing '['.
            string strRoutine = "CvaReadSection()";
            StreamReader streamReader = null;
            List<string> lstRetVal = new List<string>();
            string[] arrRetVal = null;

            try
            {
                // If the file has been removed since construction, the open throws, the catch logs
                // it, and the method returns null.
                streamReader = new StreamReader(m_strFilename);
                
                string strLine;
                bool bExitWhiles = false;
                // bExitWhiles is tested after ReadLine, so one more line is consumed before the
                // loop stops. That is harmless because the reader is discarded. Only the first
                // matching section header is collected.
                while (((strLine = streamReader.ReadLine()) != null) && !bExitWhiles)
                {
                    /* Get appropriate section */
                    if (strLine.ToUpper().IndexOf(strSection.ToUpper()) >= 0)
                    {
                        /* Read until next section is encountered */
                        while (((strLine = streamReader.ReadLine()) != null) && !bExitWhiles)
                        {
                            // Trimming keeps indented lines. Because any '[' marks the next
                            // header, a data line that contains '[' anywhere ends the section at
                            // that line.
                            strLine = strLine.Trim();
                            /* Stop at next section title */
                            if (strLine.IndexOf('[') < 0)
                            {
                                if (!string.IsNullOrEmpty(strLine))
                                {
                                    // Only blank lines are dropped. All other lines are kept as
                                    // written after trimming.
                                    lstRetVal.Add(strLine);
                                }
                            }
                            else
                            {
                                bExitWhiles = true;
                            }
                        }
                    }
                }

                // Returns null, not an empty array, when the section is missing or has no
                // non-blank lines. Callers that loop directly over the result throw, and their own
                // catch turns that into a default.
                if (lstRetVal.Count > 0)
                {
                    arrRetVal = lstRetVal.ToArray();
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, ex.Message));
            }

            // Close is outside the try but after a catch that absorbs every exception, so the
            // reader is released on both the normal path and the failure path.
            if (streamReader != null)
            {
                streamReader.Close();
            }

            return arrRetVal;
        }

        /// <summary>
        /// Scans [General] for the SystemMustBeRebooted key and sets the reboot flag when its value
        /// is accepted. Runs once per DetermineInstalledStatus call.
        /// </summary>
        private void GetSystemMustBeRebootedValue()
        {
            string strRoutine = "GetSystemMustBeRebooted()";
            string strValue = "";

            try
            {
                // If [General] is missing, strSection is null. The foreach throws and the catch
                // leaves the reboot flag false.
                string[] strSection = CvaReadSection(constSection_General);
                foreach (string strLine in strSection)
                {
                    // Example: "SystemMustBeRebooted=yes" splits into ["SystemMustBeRebooted",
                    // "yes"]. A line with no '=' gives one part and is skipped.
                    string[] strParts = strLine.Split('=');
                    if((strParts != null) && (strParts.Length > 1) )
                    {
                        string strKey = strParts[0].ToUpper ();
                        // The first value part must be non-empty, so "SystemMustBeRebooted==1"
                        // splits into ["SystemMustBeRebooted", "", "1"] and is ignored.
                        if ((strKey.CompareTo (constKey_SystemMustBeRebooted.ToUpper ()) == 0) && (!string.IsNullOrEmpty (strParts[1])))
                        {
                            // Rejoins the parts after the first '=' so that values which contain
                            // '=' survive the Split. If the key repeats, the values are appended
                            // together.
                            for (int j = 1; j < strParts.Length; j++)
                            {
                                strValue += strParts[j];
                                if (j < strParts.Length - 1)
                                {
                                    strValue += "=";
                                }
                            }
                        }
                    }
                }

                if (!string.IsNullOrEmpty(strValue))
                {
                    // After upper-casing, "yes", "Yes" and "YES" all become "YES". A value such as
                    // "2" or "on" leaves the flag as it was.
                    strValue = strValue.ToUpper ();
                    // Accepts 1, TRUE or YES, ignoring case. Every other value leaves the flag
                    // unchanged.
                    if ((strValue == "1") || (strValue == "TRUE") || (strValue.ToUpper () == "YES"))
                    {
                        m_bSystemMustBeRebooted = true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, ex.Message));
            }
        }

        /// <summary>
        /// Reads the Version value from [General] and stores it upper-cased for the BIOS
        /// comparison. It opens the file again, independently of the reboot lookup.
        /// </summary>
        private void GetQuaraTixVersionValue()
        {
            string strRoutine = "GetQuaraTixVersion()";
            string strValue = "";

            try
            {
                string[] strSection = CvaReadSection(constSection_General);
                foreach (string strLine in strSection)
                {
                    string[] strParts = strLine.Split('=');
                    if((strParts != null) && (strParts.Length > 1) )
                    {
                        string strKey = strParts[0].ToUpper ();
                        // The key must be exactly "Version" apart from case. For example
                        // "Version=a12" yields "A12", while "FileVersion=..." does not match.
                        if ((strKey.CompareTo (constKey_Version.ToUpper ()) == 0) && (!string.IsNullOrEmpty (strParts[1])))
                        {
                            for (int j = 1; j < strParts.Length; j++)
                            {
                                strValue += strParts[j];
                                if (j < strParts.Length - 1)
                                {
                                    strValue += "=";
                                }
                            }
                        }
                    }
                }

                // With no usable Version key the field keeps its previous value, which is empty on
                // the first call.
                if (!string.IsNullOrEmpty(strValue))
                {
                    // Upper-cased before it is compared with the detected BIOS version, so the
                    // caller should pass strBIOSVersionShort in upper case for an equal match.
                    m_strQuaraTixVersion = strValue.ToUpper ();
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, ex.Message));
            }
        }

        //-----------------------------------------------------------------------------
        //
        // Cva computers evaluating methods - private methods
        //
        //-----------------------------------------------------------------------------
        private bool HasProperSilentInstallCommandLine()
        {
            string strRoutine = "HasProperSilentInstallCommand()";
            bool bRetVal = false;

            try
            {
                // Any non-empty value counts as a proper silent command. Its contents are not
                // inspected, only recorded in the trace.
                string strSilentLine = GetSilentInstallCommandLine();
                if (!string.IsNullOrEmpty(strSilentLine))
                {
                    m_strTraceMessage +=  string.Format("Silent install command: [{0:s}]\n", strSilentLine);
                    bRetVal = true;
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, ex.Message));
            }

            return bRetVal;
        }

        private bool IsBiosQuaraTix()
        {
            string strRoutine = "IsBiosQuaraTix()";
            bool bRetVal = false;

            try
            {
                // Uses the detail lines loaded by the constructor. One matching line is enough to
                // exempt the whole package from needing a silent command.
                if (m_strDetailFileInfoSection != null)
                {
                    foreach (string strInfo in m_strDetailFileInfoSection)
                    {
                        string strInfoUp = strInfo.ToUpper ();
                        // The test is a substring search on the upper-cased line, so
                        // "x=rom,rom,..." and "x=ROM,ROM,..." both count.
                        if (strInfoUp.IndexOf("ROM,ROM") >= 0)
                        {
                            bRetVal = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, ex.Message));
            }

            return bRetVal;
        }

        private string GetSilentInstallCommandLine()
        {
            // Collects the value of every [Install Execution] key whose name contains
            // "SilentInstall", ignoring case.
            string strRoutine = "GetSilentInstallCommandLine()";
            string strRetVal = "";

            try
            {
                // A missing [Install Execution] section gives null here, so the loop throws and
                // the caught exception yields an empty command. The key match is a substring test,
                // so any key containing "SilentInstall" counts.
                string[] strLines = CvaReadSection(constSection_InstallExecution);
                foreach (string strLine in strLines)
                {
                    // Splitting on '=' would cut a command that contains '=', so the loop below
                    // joins the pieces again.
                    string[] strParts = strLine.Split('=');
                    if ((strParts != null) && (strParts.Length > 1))
                    {
                        string strKey = strParts[0];
                        if ((strKey.ToUpper().IndexOf(constKey_SilentInstall.ToUpper()) >= 0) && (!string.IsNullOrEmpty(strParts[1])))
                        {
                            // Example: "SilentInstall=setup.exe /s /opt=1" splits into
                            // ["SilentInstall", "setup.exe /s /opt", "1"] and is rejoined as
                            // "setup.exe /s /opt=1". Values from several matching keys are
                            // concatenated with nothing between them.
                            for (int nIndex = 1; nIndex < strParts.Length; nIndex++)
                            {
                                strRetVal += strParts[nIndex];
                                if (nIndex < strParts.Length - 1)
                                {
                                    strRetVal += "=";
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, ex.Message));
            }

            return strRetVal;
        }

        private bool SupportsThisSystemId(string strDetectedSystemId)
        {
            // Returns true when the detected id appears in the value of any [System Information]
            // line, or when that section is absent.
            string strRoutine = "SupportsThisSystemId()";
            bool bRetVal = false;

            try
            {
                // With no system section at all, every system is treated as supported.
                if((m_strSystemIdSection != null) && (m_strSystemIdSection.Length > 0))
                {
                    foreach (string strCvaSysId in m_strSystemIdSection)
                    {
                        // The key before '=' is ignored. Only the text after the first '=' is
                        // searched, and lines without '=' are skipped.
                        string[] strParts = strCvaSysId.Split('=');
                        if ((strParts != null) && (strParts.Length > 1))
                        {
                            // Example: "SysIdList=0A1B,0A1C" with a detected id of "0A1C" matches,
                            // because the whole value "0A1B,0A1C" contains "0A1C".
                            string strSysId = strParts[1];
                            // Substring test: the detected id only has to appear somewhere in the
                            // listed value. An empty detected id therefore matches any entry, and
                            // a null one throws and gives false.
                            if (strSysId.ToUpper().IndexOf(strDetectedSystemId.ToUpper()) >= 0)
                            {
                                bRetVal = true;
                                m_strTraceMessage += string.Format ("System Id supported for: [{0:s}]\n", strDetectedSystemId);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Reached also when the section is present but every line in it was blank,
                    // since CvaReadSection returns null in that case.
                    bRetVal = true;
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, ex.Message));
            }

            return bRetVal;
        }

        private bool SupportsTheseDevices(string[] strDetectedDevices)
        {
            // Returns true when any package device id is found inside any detected device id, or
            // when either list is missing or empty.
            string strRoutine = "SupportsTheseDevices()";
            bool bRetVal = false;
            string strAllDevices = "";
            
            try
            {
                // This header and the ids gathered below go into the trace only when no device
                // matches.
                strAllDevices += "Supported devices in CVA\n";

                // A missing devices section, or no detected devices, counts as supported, so
                // device filtering applies only when both sides have entries.
                if ((m_strDevicesSection != null) && (m_strDevicesSection.Length > 0))
                {
                    if ((strDetectedDevices != null) && (strDetectedDevices.Length > 0))
                    {
                        foreach (string strCvaDevice in m_strDevicesSection)
                        {
                            // Split always returns at least one element, so a line without '=' is
                            // used whole as the device id.
                            string[] strParts = strCvaDevice.Split('=');
                            if ((strParts != null) && (strParts.Length >= 1))
                            {
                                // The id is the text before '='. The value after it is ignored.
                                // Example: "ABC1=Card" gives "ABC1", which matches a detected id
                                // "XABC1Y".
                                string strDeviceId = strParts[0];
                                strAllDevices += string.Format ("  CVA device Id: [{0:s}]\n", strDeviceId);

                                foreach (string strDetectedDevice in strDetectedDevices)
                                {
                                    // Substring match of the package's device id inside the
                                    // detected id. An empty id in the package matches every
                                    // device.
                                    if(strDetectedDevice.ToUpper ().IndexOf (strDeviceId.ToUpper ()) >= 0)
                                    {
                                        // The first match decides the result, and the matching
                                        // pair is recorded in the trace.
                                        bRetVal = true;
                                        m_strTraceMessage += string.Format ("Hardware device Id supported\n");
                                        m_strTraceMessage += string.Format("  Detected device Id: [{0:s}]\n", strDetectedDevice);
                                        m_strTraceMessage +=  string.Format("  CVA device Id: [{0:s}]\n", strDeviceId);
                                        break;
                                    }
                                }
                                // Also leaves the outer loop, so no further package devices are
                                // listed or tested once one has matched.
                                if (bRetVal)
                                {
                                    break;
                                }
                            }
                        }

                        if (!bRetVal)
                        {
                            // The list of package devices is written to the trace only when
                            // nothing matched, to explain the rejection.
                            m_strTraceMessage += strAllDevices;
                        }
                    }
                    else
                    {
                        // With nothing detected the package is not filtered out, which keeps it
                        // applicable on machines where device detection returned nothing.
                        m_strTraceMessage += string.Format ("No detected devices found in unit\n");
                        bRetVal = true;
                    }
                }
                else
                {
                    m_strTraceMessage += string.Format ("No devices section found in CVA\n");
                    bRetVal = true;
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, ex.Message));
            }

            return bRetVal;
        }

        private EnumInstallCode CheckDetailFileInfoLine(string strDetectedSSMOS, 
            string strBIOSVersionShort, string strBIOSReleaseDate, string strLine)
        {
            // Grades one detail line: it logs the line, splits it into fields, and sends it to the
            // BIOS or the regular file check, returning that check's code.
            string strRoutine = "CheckDetailFileInfoLine()";
            EnumInstallCode enumRetVal = EnumInstallCode.ErrorGeneral;

            try
            {
                // The raw line is recorded before parsing, so the trace shows it even when parsing
                // fails.
                m_strTraceMessage +=  string.Format("Raw detail line: [{0:s}]\n", strLine);
                if (strLine.IndexOf (';') >= 0)
                {
                    m_strTraceMessage += string.Format ("*** POSSIBLE ERROR: Semicolon (;) used as a delimiter ***\n");
                }
                // A semicolon is still accepted as a delimiter so that slightly malformed lines
                // parse. The warning above only marks it in the trace.
                string[] strParts = strLine.Split(new char[] {'=', ',', ';'});
                
                // Needs the file, directory and four version parts, which is 6 fields. The BIOS
                // branch reads index 6, so a BIOS line with exactly 6 fields throws. That
                // exception is caught below and the line stays ErrorGeneral.
                if (strParts.Length >= 6)
                {
                    // Matched case-sensitively here, but IsBiosQuaraTix upper-cases before it
                    // matches "ROM,ROM". A line such as "x=rom,rom,..." counts as a BIOS package
                    // there but is checked here as a regular file line.
                    if ((strParts[1] == "ROM") && (strParts[2] == "rom"))
                    {
                        // Example: "name=ROM,rom,a,b,c,d" splits into name, "ROM", "rom", a, b, c,
                        // d. Fields 3 to 6 are then read as release numbers.
                        enumRetVal = CheckDetailFileInfoLineAgainstBIOSQuaraTix(strDetectedSSMOS, strBIOSVersionShort, strBIOSReleaseDate, strParts);
                    }
                    else
                    {
                        // Example: "app.exe=<PROGRAMFILES>\App,1,2,3,4" splits into filename,
                        // directory and four hexadecimal version parts, six fields with no OS
                        // field.
                        enumRetVal = CheckDetailFileInfoLineAgainstRegularQuaraTix(strDetectedSSMOS, strParts);
                    }
                }
                else
                {
                    // A line with fewer than six fields returns ErrorGeneral, the lowest code, so
                    // it never changes the final result.
                    m_strTraceMessage +=  string.Format ("Error: Incorrect detail file info line\n");
                    m_strTraceMessage +=  string.Format("Detail code: [{0:s}]\n", enumRetVal.ToString());
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, ex.Message));
            }

            return enumRetVal;
        }

        private EnumInstallCode CheckDetailFileInfoLineAgainstBIOSQuaraTix(string strDetectedSSMOS, 
            string strBIOSVersionShort, string strBIOSReleaseDate, string[] strDetailFileInfoParts)
        {
            // Grades a BIOS entry by requiring two independent comparisons to agree: the line's
            // release numbers against the BIOS release date, and the [General] Version against the
            // BIOS short version.
            string strRoutine = "CheckDetailFileInfoLineAgainstBIOSQuaraTix()";
            EnumInstallCode enumRetVal = EnumInstallCode.ErrorGeneral;

            try
            {
                // All four inputs are written to the trace before any parsing, so a failed
                // conversion below still leaves them visible.
                m_strTraceMessage +=  string.Format("  BIOS Version Short: [{0:s}]\n", strBIOSVersionShort);
                m_strTraceMessage +=  string.Format("   BIOS Release Date: [{0:s}]\n", strBIOSReleaseDate);
                m_strTraceMessage +=  string.Format("   Cva Version Short: [{0:s}]\n", m_strQuaraTixVersion);
                m_strTraceMessage +=  string.Format("    Cva Release Date: [{0:s}/{1:s}/{2:s}{3:s}]\n", 
                    strDetailFileInfoParts[3].Trim(),
                    strDetailFileInfoParts[4].Trim(),
                    strDetailFileInfoParts[5].Trim(),
                    strDetailFileInfoParts[6].Trim());

                // Each release field must be a decimal integer. A non-numeric field throws, the
                // catch logs it, and the line stays ErrorGeneral.
                int iCvaMajorRelease    = Convert.ToInt32(strDetailFileInfoParts[3].Trim());
                int iCvaMinorRelease    = Convert.ToInt32(strDetailFileInfoParts[4].Trim());
                int iCvaSubRelease      = Convert.ToInt32(strDetailFileInfoParts[5].Trim());
                int iCvaBuild           = Convert.ToInt32(strDetailFileInfoParts[6].Trim());

                // Merges sub-release and build into a single number so that four release parts fit
                // the three-plus-one comparison. For example sub 2 and build 5 give 205. A build
                // of 100 or more would overlap the next sub-release.
                int iCvaBuildNumber     = (iCvaSubRelease*100) + iCvaBuild;

                // The release date is expected as three '/'-separated numbers in month/day/year
                // order. Any other number of parts is rejected with a trace message.
                string[] strReleaseDateParts = strBIOSReleaseDate.Split('/');
                if (strReleaseDateParts.Length == 3)
                {
                    // A non-numeric part throws here and is handled by the catch, leaving
                    // ErrorGeneral.
                    int iMonth = Convert.ToInt32(strReleaseDateParts[0]);
                    int iDay = Convert.ToInt32(strReleaseDateParts[1]);
                    int iYear = Convert.ToInt32(strReleaseDateParts[2]);

                    // The package's release parts are compared with the BIOS date in the order
                    // year, month, day. In this BIOS branch major, minor and the merged build
                    // number take the places of year, month and day, so major and minor must hold
                    // the year and month for the result to mean anything.
                    EnumInstallCode enumReleaseDateCompare = CompareCvaAndFileVersions(iCvaBuildNumber, iCvaMajorRelease, iCvaMinorRelease, 0, iYear, iMonth, iDay, 0);
                    // Starts as ErrorGeneral but is always replaced by one of the three branches
                    // below.
                    EnumInstallCode enumVersionCompare = EnumInstallCode.ErrorGeneral;

                    // Both sides are compared as strings, not numbers. The package value is
                    // upper-cased, so an exact match needs the BIOS short version in upper case as
                    // well.
                    if (m_strQuaraTixVersion == strBIOSVersionShort)
                    {
                        enumVersionCompare = EnumInstallCode.SameVersionInstalled;
                    }
                    else if (m_strQuaraTixVersion.CompareTo(strBIOSVersionShort) > 0)
                    {
                        enumVersionCompare = EnumInstallCode.OlderVersionInstalled;
                    }
                    else
                    {
                        enumVersionCompare = EnumInstallCode.NewerVersionInstalled;
                    }

                    // A result is given only when the date comparison and the version string
                    // comparison agree. Otherwise the line stays ErrorGeneral, so a mismatch never
                    // passes as a valid status.
                    if (enumReleaseDateCompare == enumVersionCompare)
                    {
                        // Example: a date comparison giving OlderVersionInstalled and a version
                        // comparison also giving OlderVersionInstalled make the line
                        // OlderVersionInstalled (3).
                        enumRetVal = enumReleaseDateCompare;
                    }
                    else
                    {
                        m_strTraceMessage += string.Format("ERROR - BIOS Version and Release date discrepancy found\n");
                    }
                }
                else
                {
                    m_strTraceMessage += string.Format("ERROR - BIOS Release Date has incorrect format\n");
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, ex.Message));
            }

            return enumRetVal;
        }

        private EnumInstallCode CheckDetailFileInfoLineAgainstRegularQuaraTix(string strDetectedSSMOS, 
            string[] strDetailFileInfoParts)
        {
            // Grades an ordinary file line: it builds the file path, reads the file's version,
            // optionally checks the OS, and compares the four version parts with those in the
            // line.
            string strRoutine = "CheckDetailFileInfoLineAgainstRegularQuaraTix()";
            EnumInstallCode enumRetVal = EnumInstallCode.ErrorGeneral;
            
            try
            {
                // Field 0 is the filename and field 1 the directory, which may begin with a token
                // such as "<WINSYSDIR>".
                string strFilename      = strDetailFileInfoParts[0].Trim();
                string strDirectory     = strDetailFileInfoParts[1].Trim();
                // An empty result here means the path could not be built. It is handled below as
                // ErrorNoDetailInfo.
                string strDetailFile    = GetFullDetailFilename(strFilename, strDirectory);
                m_strTraceMessage += string.Format("Detail file: [{0:s}]\n", strDetailFile);

                // The package gives version parts in hexadecimal, with or without a 0x prefix,
                // while the file version is parsed as decimal below. For example "0x0A" is 10 and
                // matches a file part of 10.
                int iCvaMajorVersion    = ConvertHexStringToInt(strDetailFileInfoParts[2].Trim());
                int iCvaMinorVersion    = ConvertHexStringToInt(strDetailFileInfoParts[3].Trim());
                int iCvaBuild           = ConvertHexStringToInt(strDetailFileInfoParts[4].Trim());
                int iCvaRevision        = ConvertHexStringToInt(strDetailFileInfoParts[5].Trim());
                // Empty means "no OS restriction". It stays empty for lines with six fields and
                // also for lines with eight or more, because the field is read only when there are
                // exactly seven.
                string strCvaDetailOs    = "";
                // The OS field is optional and is read only when there are exactly 7 fields.
                // "NONE" means no OS restriction.
                if (strDetailFileInfoParts.Length == 7)
                {
                    strCvaDetailOs = strDetailFileInfoParts[6].Trim();
                    if (strCvaDetailOs.ToUpper() == "NONE")
                    {
                        strCvaDetailOs = "";
                    }
                }
                // The trace shows the parsed parts in decimal, so "0x0A" appears as 10. A part
                // that failed to parse appears as -1.
                m_strTraceMessage +=  string.Format("CVA version: [{0:d}.{1:d}.{2:d}.{3:d}]\n",
                    iCvaMajorVersion, iCvaMinorVersion, iCvaBuild, iCvaRevision);

                if (!string.IsNullOrEmpty(strDetailFile))
                {
                    // A missing file is NotInstalled rather than an error, so a line whose file is
                    // absent still ranks above NotApplicable.
                    if (ThisFileExists(strDetailFile))
                    {
                        // GetDetailFileVersion returns empty when the file vanished or its version
                        // could not be read, which is graded NotInstalled below.
                        string strFileVersion = GetDetailFileVersion(strDetailFile);
                        if (!string.IsNullOrEmpty(strFileVersion))
                        {
                            string[] strFileVersionParts = strFileVersion.Split('.');
                            if (strFileVersionParts.Length == 4)
                            {
                                // File version parts are decimal, unlike the hexadecimal package
                                // parts. A part that fails to parse becomes -1.
                                int iFileMajorVersion   = ConvertStringToInt(strFileVersionParts[0].Trim());
                                int iFileMinorVersion   = ConvertStringToInt(strFileVersionParts[1].Trim());
                                int iFileBuild          = ConvertStringToInt(strFileVersionParts[2].Trim());
                                int iFileRevision       = ConvertStringToInt(strFileVersionParts[3].Trim());
                                m_strTraceMessage += string.Format("File version: [{0:d}.{1:d}.{2:d}.{3:d}]\n",
                                      iFileMajorVersion, iFileMinorVersion, iFileBuild, iFileRevision);
                                // The OS is compared only when both the package and the caller
                                // give one, otherwise the versions are compared without any OS
                                // check.
                                if (!string.IsNullOrEmpty(strCvaDetailOs) && !string.IsNullOrEmpty (strDetectedSSMOS))
                                {
                                    m_strTraceMessage += string.Format("CVA OS: [{0:s}]\n", strCvaDetailOs);
                                    m_strTraceMessage += string.Format("File OS: [{0:s}]\n", strDetectedSSMOS);
                                    // The OS names must be equal apart from case. A substring or
                                    // partial match does not count.
                                    if (strCvaDetailOs.ToUpper() == strDetectedSSMOS.ToUpper())
                                    {
                                        enumRetVal = CompareCvaAndFileVersions(iCvaMajorVersion, iCvaMinorVersion, 
                                                iCvaBuild, iCvaRevision, iFileMajorVersion, iFileMinorVersion, 
                                                iFileBuild, iFileRevision); 
                                        m_strTraceMessage += string.Format("Detail code: [{0:s}]\n", enumRetVal.ToString()); 
                                    }
                                    else
                                    {
                                        // No CVA OS match for this detail file
                                        enumRetVal = EnumInstallCode.NotOSMatch;
                                        // NotOSMatch (1) ranks below NotInstalled, so another line
                                        // of the same package that matches the OS overrides it in
                                        // the final result.
                                        m_strTraceMessage +=  string.Format("Detail code: [{0:s}]\n", enumRetVal.ToString ());
                                    }
                                }
                                else
                                {
                                    // No OS value in CVA or OS value in unit - so no compare occurs
                                    enumRetVal = CompareCvaAndFileVersions(iCvaMajorVersion, iCvaMinorVersion, 
                                        iCvaBuild, iCvaRevision, iFileMajorVersion, iFileMinorVersion, 
                                        iFileBuild, iFileRevision);
                                    m_strTraceMessage += string.Format("Detail code: [{0:s}]\n", enumRetVal.ToString()); 
                                }
                            }
                            else
                            {
                                // File version is not n.n.n.n
                                enumRetVal = EnumInstallCode.NotInstalled;
                                m_strTraceMessage +=  string.Format("Error: File version is structured incorrectly: [{0:s}]\n", strFileVersion);
                                m_strTraceMessage +=  string.Format("Detail code: [{0:s}]\n", enumRetVal.ToString ());
                            }
                        }
                        else
                        {
                            enumRetVal = EnumInstallCode.NotInstalled;
                            m_strTraceMessage +=  string.Format("Error: Empty file version\n");
                            m_strTraceMessage += string.Format("Detail code: [{0:s}]\n", enumRetVal.ToString());
                        }
                    }
                    else
                    {
                        // This also covers paths built from an unknown token, since the
                        // "<UNHANDLED>" prefix never names a real file.
                        enumRetVal = EnumInstallCode.NotInstalled;
                        m_strTraceMessage += string.Format("File [{0:s}] does not exist\n", strDetailFile);
                        m_strTraceMessage += string.Format("Detail code: [{0:s}]\n", enumRetVal.ToString());
                    }
                }
                else
                {
                    // ErrorNoDetailInfo (-2) is an error code, so any other line with a real
                    // result outranks it.
                    enumRetVal = EnumInstallCode.ErrorNoDetailInfo;
                    m_strTraceMessage += string.Format("Error: Empty filename\n");
                    m_strTraceMessage += string.Format("Detail code: [{0:s}]\n", enumRetVal.ToString());
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, ex.Message));
            }

            return enumRetVal;
        }

        //-----------------------------------------------------------------------------
        //
        // Cva computers helper methods - private methods
        //
        //-----------------------------------------------------------------------------
        private string GetFullDetailFilename(string strFilename, string strDirectory)
        {
            // Builds a full path from the filename and directory fields of a detail line,
            // expanding a leading angle-bracket token when there is one.
            string strRoutine = "GetFullDetailFilename()";
            string strRetVal = "";

            try
            {
                // Both fields are required. If either is empty the result is empty, and the caller
                // reports ErrorNoDetailInfo.
                if (!string.IsNullOrEmpty(strFilename) && !string.IsNullOrEmpty(strDirectory))
                {
                    // Splits a directory such as "<WINSYSDIR>\sub" at '>'. Part 0 holds the
                    // variable and part 1 holds the rest of the path. A directory without '>' is
                    // used as a plain path.
                    string[] strDirectoryParts = strDirectory.Split('>');
                    if (strDirectoryParts.Length > 1)
                    {
                        // Example: part 0 "<WINSYSDIR" splits on '<' into ["", "WINSYSDIR"], and
                        // element 1 is wrapped in brackets again to rebuild "<WINSYSDIR>".
                        string[] strBackDirectoryParts = strDirectoryParts[0].Split('<');
                        if (strBackDirectoryParts.Length > 0)
                        {
                            string strVariable = '<' + strBackDirectoryParts[1] + '>';
                            // An unrecognised token returns "<UNHANDLED>" plus the token, and that
                            // text becomes the start of the path.
                            string strStartDirectory = ExpandDirectoryVariable(strVariable);

                            if (strDirectoryParts.Length > 1)
                            {
                                if (strDirectoryParts[1].Length >= 1)
                                {
                                    // Adds a backslash only when the path part does not already
                                    // end with one. For example "\sub" becomes "\sub\file". The
                                    // subpath is appended directly after the expanded variable, so
                                    // it needs a leading separator.
                                    string strSlash = (strDirectoryParts[1].Substring(strDirectoryParts[1].Length - 1) != @"\") ? @"\" : "";
                                    // Example: "<PROGRAMFILES>\App" with "app.exe" gives the
                                    // program files folder, then "\App", then "\", then "app.exe".
                                    strRetVal = string.Format("{0:s}{1:s}{2:s}{3:s}", strStartDirectory,
                                        strDirectoryParts[1], strSlash, strFilename);
                                }
                                else
                                {
                                    // Reached when the directory is only a token, such as
                                    // "<WINSYSDIR>". The separator is added after the expanded
                                    // folder unless it already ends with a backslash.
                                    string strSlash = (strStartDirectory.Substring(strStartDirectory.Length - 1) != @"\") ? @"\" : "";
                                    strRetVal = string.Format("{0:s}{1:s}{2:s}",
                                        strStartDirectory, strSlash, strFilename);
                                }
                            }
                            else
                            {
                                string strSlash = (strStartDirectory.Substring(strStartDirectory.Length - 1) != @"\") ? @"\" : "";
                                strRetVal = string.Format("{0:s}{1:s}{2:s}",
                                    strStartDirectory, strSlash, strFilename);
                            }
                        }
                    }
                    else
                    {
                        // Example: directory "C:\Tools" and filename "app.exe" give
                        // "C:\Tools\app.exe". "C:\Tools\" gives the same result, without a doubled
                        // backslash.
                        string strSlash = (strDirectory.Substring(strDirectory.Length - 1) != @"\") ? @"\" : "";
                        strRetVal = string.Format("{0:s}{1:s}{2:s}", strDirectory, strSlash, strFilename);
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, ex.Message));
            }

            return strRetVal;
        }

        private string ExpandDirectoryVariable(string strVariable)
        {
            string strRoutine = "ExpandDirectoryVariable()";
            // Each call makes its own builder, so the recursive expansions below do not share a
            // buffer. The builder is the output buffer for the shell folder call.
            StringBuilder strBuilder = new StringBuilder(1024);
            string strRetValue = "";

            try
            {
                if (!string.IsNullOrEmpty(strVariable))
                {
                    // The variable is compared after upper-casing against upper-case constants, so
                    // names in the file are matched without regard to case.
                    if (strVariable.ToUpper().CompareTo(CVA_WINDIR) == 0)
                    {
                        // Asks the shell for the current path of the Windows folder and copies it
                        // out of the buffer.
                        Shell32Dll.SHGetFolderPath(IntPtr.Zero, (int)Shell32Dll.CSIDL.CSIDL_WINDOWS, IntPtr.Zero, (UInt32)Shell32Dll.SHGFP.SHGFP_TYPE_CURRENT, strBuilder);
                        strRetValue = strBuilder.ToString();
                    }
                    else if (strVariable.ToUpper().CompareTo(CVA_WINSYSDIR) == 0)
                    {
                        Shell32Dll.SHGetFolderPath(IntPtr.Zero, (int)Shell32Dll.CSIDL.CSIDL_SYSTEM, IntPtr.Zero, (UInt32)Shell32Dll.SHGFP.SHGFP_TYPE_CURRENT, strBuilder);
                        strRetValue = strBuilder.ToString();
                    }
                    else if (strVariable.ToUpper().CompareTo(CVA_WINDISK) == 0)
                    {
                        Shell32Dll.SHGetFolderPath(IntPtr.Zero, (int)Shell32Dll.CSIDL.CSIDL_WINDOWS, IntPtr.Zero, (UInt32)Shell32Dll.SHGFP.SHGFP_TYPE_CURRENT, strBuilder);
                        // The first two characters are taken as the drive, for example "C:" from
                        // "C:\Windows".
                        strRetValue = strBuilder.ToString().Substring (0, 2);
                    }
                    else if (strVariable.ToUpper().CompareTo(CVA_WINSYSDISK) == 0)
                    {
                        Shell32Dll.SHGetFolderPath(IntPtr.Zero, (int)Shell32Dll.CSIDL.CSIDL_SYSTEM, IntPtr.Zero, (UInt32)Shell32Dll.SHGFP.SHGFP_TYPE_CURRENT, strBuilder);
                        strRetValue = strBuilder.ToString().Substring(0, 2);
                    }
                    else if (strVariable.ToUpper().CompareTo(CVA_WINSYSDRIVERS) == 0)
                    {
                        // Resolved through the <DRIVERS> branch, so the result is the system
                        // folder followed by "\Drivers".
                        strRetValue = ExpandDirectoryVariable(CVA_DRIVERS);
                    }
                    else if (strVariable.ToUpper().CompareTo(CVA_PROGFILES) == 0)
                    {
                        Shell32Dll.SHGetFolderPath(IntPtr.Zero, (int)Shell32Dll.CSIDL.CSIDL_PROGRAM_FILES, IntPtr.Zero, (UInt32)Shell32Dll.SHGFP.SHGFP_TYPE_CURRENT, strBuilder);
                        strRetValue = strBuilder.ToString();
                    }
                    else if (strVariable.ToUpper().CompareTo(CVA_PROGFILESDIR) == 0)
                    {
                        // <PROGRAMFILESDIR> is an alias that returns the same value as
                        // <PROGRAMFILES>.
                        strRetValue = ExpandDirectoryVariable(CVA_PROGFILES);
                    }
                    else if (strVariable.ToUpper().CompareTo(CVA_COMMONFILES) == 0)
                    {
                        Shell32Dll.SHGetFolderPath(IntPtr.Zero, (int)Shell32Dll.CSIDL.CSIDL_PROGRAM_FILES_COMMON, IntPtr.Zero, (UInt32)Shell32Dll.SHGFP.SHGFP_TYPE_CURRENT, strBuilder);
                        strRetValue = strBuilder.ToString();
                    }
                    else if (strVariable.ToUpper().CompareTo(CVA_FONTDIR) == 0)
                    {
                        Shell32Dll.SHGetFolderPath(IntPtr.Zero, (int)Shell32Dll.CSIDL.CSIDL_FONTS, IntPtr.Zero, (UInt32)Shell32Dll.SHGFP.SHGFP_TYPE_CURRENT, strBuilder);
                        strRetValue = strBuilder.ToString();
                    }
                    else if (strVariable.ToUpper().CompareTo(CVA_REGKEY) == 0)
                    {
                        // Registry values are not expanded
                    }
                    else if (strVariable.ToUpper().CompareTo(CVA_DRIVERS) == 0)
                    {
                        // Example: a system folder of "C:\Windows\System32" gives
                        // "C:\Windows\System32\Drivers".
                        strRetValue = ExpandDirectoryVariable(CVA_WINSYSDIR) + "\\Drivers";
                    }
                    else if (strVariable.ToUpper().CompareTo(CVA_WINSYSDIRX86) == 0)
                    {
                        // The 32-bit system folder constant is used, so on a 64-bit system this
                        // names a different folder from <WINSYSDIR>.
                        Shell32Dll.SHGetFolderPath(IntPtr.Zero, (int)Shell32Dll.CSIDL.CSIDL_SYSTEMX86, IntPtr.Zero, (UInt32)Shell32Dll.SHGFP.SHGFP_TYPE_CURRENT, strBuilder);
                        strRetValue = strBuilder.ToString();
                    }
                    else if (strVariable.ToUpper().CompareTo(CVA_WINSYSDISKX86) == 0)
                    {
                        Shell32Dll.SHGetFolderPath(IntPtr.Zero, (int)Shell32Dll.CSIDL.CSIDL_SYSTEMX86, IntPtr.Zero, (UInt32)Shell32Dll.SHGFP.SHGFP_TYPE_CURRENT, strBuilder);
                        strRetValue = strBuilder.ToString().Substring(0, 2);
                    }
                    else if (strVariable.ToUpper().CompareTo(CVA_WINSYSDRIVERSX86) == 0)
                    {
                        // Resolved through <DRIVERSX86>, which appends "\Drivers" to the 32-bit
                        // system folder.
                        strRetValue = ExpandDirectoryVariable(CVA_DRIVERSX86);
                    }
                    else if (strVariable.ToUpper().CompareTo(CVA_PROGFILESX86) == 0)
                    {
                        Shell32Dll.SHGetFolderPath(IntPtr.Zero, (int)Shell32Dll.CSIDL.CSIDL_PROGRAM_FILESX86, IntPtr.Zero, (UInt32)Shell32Dll.SHGFP.SHGFP_TYPE_CURRENT, strBuilder);
                        strRetValue = strBuilder.ToString();
                    }
                    else if (strVariable.ToUpper().CompareTo(CVA_PROGFILESDIRX86) == 0)
                    {
                        // Alias of <PROGRAMFILESX86>, in the same way that <PROGRAMFILESDIR> is an
                        // alias of <PROGRAMFILES>.
                        strRetValue = ExpandDirectoryVariable(CVA_PROGFILESX86);
                    }
                    else if (strVariable.ToUpper().CompareTo(CVA_COMMONFILESX86) == 0)
                    {
                        Shell32Dll.SHGetFolderPath(IntPtr.Zero, (int)Shell32Dll.CSIDL.CSIDL_PROGRAM_FILES_COMMONX86, IntPtr.Zero, (UInt32)Shell32Dll.SHGFP.SHGFP_TYPE_CURRENT, strBuilder);
                        strRetValue = strBuilder.ToString();
                    }
                    else if (strVariable.ToUpper().CompareTo(CVA_DRIVERSX86) == 0)
                    {
                        // Built from the 32-bit system folder, in the same way that <DRIVERS> is
                        // built from the native one.
                        strRetValue = ExpandDirectoryVariable(CVA_WINSYSDIRX86) + "\\Drivers";
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, ex.Message));
            }

            // An unknown or unexpanded variable comes back as "<UNHANDLED>" followed by the name,
            // so the built path never exists and the line reports NotInstalled.
            if (string.IsNullOrEmpty(strRetValue))
            {
                // Also reached when the shell call fails and leaves the buffer empty.
                return "<UNHANDLED>" + strVariable;
            }
            // A successful expansion is returned as the shell gave it, with no trailing backslash
            // added.
            return strRetValue;
        }

        private string GetDetailFileVersion(string strFilename)
        {
            // Returns the file's numeric version as "major.minor.build.private", or the empty
            // string when the name is empty, the file is missing, or reading fails.
            string strRoutine = "GetDetailFileVersion()";
            string strRetVal = "";

            try
            {
                if (!string.IsNullOrEmpty(strFilename))
                {
                    if (File.Exists(strFilename))
                    {
                        FileVersionInfo fileInfo = FileVersionInfo.GetVersionInfo(strFilename);
                        // The version is built from the numeric file version parts, not the
                        // display string, so it always has the n.n.n.n shape.
                        strRetVal = string.Format("{0:d}.{1:d}.{2:d}.{3:d}", fileInfo.FileMajorPart,
                             fileInfo.FileMinorPart, fileInfo.FileBuildPart, fileInfo.FilePrivatePart);
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, ex.Message));
            }

            return strRetVal;
        }

        private EnumInstallCode CompareCvaAndFileVersions(int iCvaMajorVersion,
                int iCvaMinorVersion, int iCvaBuild, int iCvaRevision, 
                int iFileMajorVersion, int iFileMinorVersion, 
                int iFileBuild, int iFileRevision)
        {
            // Orders the two four-part versions from major down to revision. The result names the
            // installed file's state relative to the package: a lower file version means
            // OlderVersionInstalled.
            string strRoutine = "CompareCvaAndFileVersions()";
            EnumInstallCode enumRetVal = EnumInstallCode.ErrorGeneral;

            try
            {
                // Check the versions
                if ((iFileMajorVersion == iCvaMajorVersion) && (iFileMinorVersion == iCvaMinorVersion) &&
                    (iFileBuild == iCvaBuild) && (iFileRevision == iCvaRevision))
                {
                    // All four parts must be equal. Any single difference falls through to the
                    // ordering tests below.
                    enumRetVal = EnumInstallCode.SameVersionInstalled;
                }
                else if ((iFileMajorVersion < iCvaMajorVersion) ||
                    ((iFileMajorVersion == iCvaMajorVersion) && (iFileMinorVersion < iCvaMinorVersion)) ||
                    ((iFileMajorVersion == iCvaMajorVersion) && (iFileMinorVersion == iCvaMinorVersion) && (iFileBuild < iCvaBuild)) ||
                         ((iFileMajorVersion == iCvaMajorVersion) && (iFileMinorVersion == iCvaMinorVersion) && (iFileBuild == iCvaBuild) && (iFileRevision < iCvaRevision)))
                {
                    enumRetVal = EnumInstallCode.OlderVersionInstalled;
                }
                else
                {
                    enumRetVal = EnumInstallCode.NewerVersionInstalled;
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, ex.Message));
            }

            return enumRetVal;
        }

        //-----------------------------------------------------------------------------    
        //
        // Checks whether a file with the same name as what is passed in 
        // exists
        //
        //-----------------------------------------------------------------------------    
        private bool ThisFileExists(string strFullFilename)
        {
            bool bRetVal = false;

            try
            {
                // A path built from an unknown token, starting with "<UNHANDLED>", simply gives
                // false here.
                bRetVal = File.Exists(strFullFilename);
            }
            catch (Exception ex)
            {
                // A failure here goes only into the trace, not the log, and the file counts as
                // missing.
                m_strTraceMessage += ex.Message;
            }

            return bRetVal;
        }

        private int ConvertHexStringToInt(string strNumber)
        {
            // Parses a package version part as hexadecimal, with or without a "0x" prefix, and
            // returns -1 when parsing fails.
            string strRoutine = "ConvertHexStringToInt()";
            int iRetVal = -1;

            try
            {
                string strFound = strNumber.ToUpper();
                // Only the text after the first 'X' is parsed. "0X1F" splits into ["0", "1F"] and
                // gives 31.
                string[] strNumbers = strFound.Split('X');
                if (strNumbers != null  &&  strNumbers.Length > 1)
                {
                    // Splitting on 'X' removes a "0x" prefix, so "0x1F" gives "1F", which is 31.
                    // An unparsable value returns -1, and -1 compares as lower than any real part.
                    iRetVal = Convert.ToInt32 (strNumbers[1], 16);
                }
                else
                {
                    // Without a prefix the text is still read as hexadecimal, so "10" gives 16,
                    // not 10. Package files that mean decimal values must keep them below 10 or
                    // convert them.
                    iRetVal = Convert.ToInt32(strNumber, 16);
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, ex.Message));
                // The failing input is logged on its own line so that the faulty detail field can
                // be found in the log.
                m_logClass.LogException(string.Format("Offending number: [{0:s}]", strNumber));
            }

            return iRetVal;

        }

        private int ConvertStringToInt(string strNumber)
        {
            // Parses a file version part as a decimal integer.
            string strRoutine = "ConvertStringToInt()";
            int iRetVal = -1;

            try
            {
                // Base 10 accepts only decimal digits. Any other text, such as "1a", throws and is
                // caught, leaving -1.
                iRetVal = Convert.ToInt32(strNumber, 10);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, ex.Message));
                m_logClass.LogException(string.Format("Offending number: [{0:s}]", strNumber));
            }

            // -1 marks a failed parse. It sorts below every valid version part.
            return iRetVal;

        }
    }
}
