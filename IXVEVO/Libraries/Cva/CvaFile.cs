using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using IXVEVO.Libraries.Ini;
using IXVEVO.Libraries.TextLog;
using IXVEVO.Libraries.Win32Api;

namespace IXVEVO.Libraries.Cva
{
    /// <summary>
    /// Class to read and use CVA files. Contains methods to tie together information in CVA files and
    /// detected installed file versions on any machine to determine installed status.
    /// </summary>
    public class CvaFile
    {
        /// <summary>
        /// Enumerated status codes to convey the result of DetermineInstalledStatus().
        /// </summary>
        public enum EnumInstallCode
        {
            ErrorGeneral = -6,
            ErrorNoExtCvaFile = -5,
            ErrorSilentInstall = -4,
            ErrorSysIdNotSupported = -3,
            ErrorNoDetailInfo = -2,
            ErrorFileVersion = -1,
            NotApplicable = 0,
            NotOSMatch = 1,
            NotInstalled = 2,
            OlderVersionInstalled = 3,
            SameVersionInstalled = 4,
            NewerVersionInstalled = 5,
            DownloadOnly = 6,

            // The names that formMain's update lists and install status use for the codes above
            ERROR = ErrorGeneral,
            NO_FILE_FOUND = ErrorNoExtCvaFile,
            NO_INSTALL = ErrorSilentInstall,
            NO_INFO = ErrorNoDetailInfo,
            NOT_APPLICABLE = NotApplicable,
            NEW_QUARATIX = NotInstalled,
            UPDATE_NEEDED = OlderVersionInstalled,
            UP_TO_DATE = SameVersionInstalled,
            NEWER_VERSION = NewerVersionInstalled,
            MANUAL_INSTALL_ONLY = DownloadOnly,
            IC_Unknown = ErrorGeneral,
            IC_FileNotFound = ErrorNoExtCvaFile,
            IC_NotApplicable = NotApplicable,
            IC_NotInstalled = NotInstalled,
            IC_InstallError = OlderVersionInstalled,
            IC_Installed = SameVersionInstalled,
            IC_InstalledAsPartOfACollection = NewerVersionInstalled
        }

        /// <summary>
        /// Install code strings to convey the result of DetermineInstalledStatus() to humans.
        /// </summary>
        private string[] strInstallCodeStrings = {
         "General error",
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
         "Download only",
    };

        // Directory variables known to this class
        private string[] m_strVariables = {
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
         CVA_DRIVERSX86
    };

        // Constant section strings
        private const string constSection_SoftwareTitle = "Software Title";
        private const string constSection_CvaFileInformation = "CVA File Information";
        private const string constSection_General = "General";
        private const string constSection_Private = "Private";
        private const string constSection_Devices_INFPath = "Devices_INFPath";
        private const string constSection_InstallExecution = "Install Execution";

        // Constant key strings
        private const string constKey_US = "US";
        private const string constKey_CvaVersion = "CVA Version";
        private const string constKey_PartNumber = "PN";
        private const string constKey_Revision = "Revision";
        private const string constKey_Pass = "Pass";
        private const string constKey_Type = "Type";
        private const string constKey_Category = "Category";
        private const string constKey_SystemMustBeRebooted = "SystemMustBeRebooted";
        private const string constKey_Version = "Version";
        private const string constKey_VendorVersion = "VendorVersion";
        private const string constKey_General_VendorName = "VendorName";
        private const string constKey_Private_DPBCompliant = "DPB_Compliant";
        private const string constKey_W732Path = "W732_INFPath";
        private const string constKey_W764Path = "W764_INFPath";
        private const string constKey_W832Path = "W832_INFPath";
        private const string constKey_W864Path = "W864_INFPath";
        private const string constKey_W8132Path = "W8.132_INFPath";
        private const string constKey_W8164Path = "W8.164_INFPath";
        private const string constKey_WT32Path = "WT32_INFPath";
        private const string constKey_WT64Path = "WT64_INFPath";
        private const string constKey_WT321507Path = "WT32_1507_INFPath";
        private const string constKey_WT641507Path = "WT64_1507_INFPath";
        private const string constKey_WT321511Path = "WT32_1511_INFPath";
        private const string constKey_WT641511Path = "WT64_1511_INFPath";
        private const string constKey_WT321607Path = "WT32_1607_INFPath";
        private const string constKey_WT641607Path = "WT64_1607_INFPath";
        private const string constKey_WT321703Path = "WT32_1703_INFPath";
        private const string constKey_WT641703Path = "WT64_1703_INFPath";
        private const string constKey_SilentInstall = "SilentInstall";
        private const string constKey_Install = "Install";

        // CVA Sections
        private const string constCvaSection_General = "[General]";
        private const string constCvaSection_DetailFileInformation = "[DetailFileInformation]";
        private const string constCvaSection_USSoftwareDescription = "[US.Software Description]";
        private const string constCvaSection_Devices = "[Devices]";
        private const string constCvaSection_OS = "[Operating Systems]";
        private const string constCvaSection_SystemInformation = "[System Information]";
        private const string constCvaSection_InstallExecution = "[Install Execution]";

        // CVA Variables
        private const string CVA_WINDIR = "<windir>";
        private const string CVA_WINSYSDIR = "<winsysdir>";
        private const string CVA_WINDISK = "<windisk>";
        private const string CVA_WINSYSDISK = "<winsysdisk>";
        private const string CVA_WINSYSDRIVERS = "<winsysdir\\drivers>";
        private const string CVA_PROGFILES = "<programfiles>";
        private const string CVA_PROGFILESDIR = "<programfilesdir>";
        private const string CVA_COMMONFILES = "<commonfilesdir>";
        private const string CVA_FONTDIR = "<fontdir>";
        private const string CVA_REGKEY = "<registry:";
        private const string CVA_DRIVERS = "<drivers>";
        private const string CVA_WINSYSDIRX86 = "<winsysdirx86>";
        private const string CVA_WINSYSDISKX86 = "<winsysdiskx86>";
        private const string CVA_WINSYSDRIVERSX86 = "<winsysdirx86\\drivers>";
        private const string CVA_PROGFILESX86 = "<programfilesx86>";
        private const string CVA_PROGFILESDIRX86 = "<programfilesdirx86>";
        private const string CVA_COMMONFILESX86 = "<commonfilesdirx86>";
        private const string CVA_DRIVERSX86 = "<driversx86>";

        // Private
        private LogClass m_logClass;
        private string m_strFilename = "";
        private string m_strTraceMessage = "";
        private string m_strQuaraTixVersion = "";
        private EnumInstallCode m_enumInstallCode = EnumInstallCode.ErrorGeneral;
        private IniFile m_ifIniFile;
        private string[] m_arrayDescriptionSection;
        private string[] m_arrayDetailFileInfoSection;
        private string[] m_arrayDevicesSection;
        private string[] m_arrayOSSection;
        private string[] m_arraySystemIdSection;
        private bool m_bSystemMustBeRebooted;

        // Public
        public string Filename
        {
            get { return m_strFilename; }
        }
        public string TraceMessage
        {
            get { return m_strTraceMessage; }
        }
        public string[] DescriptionSection
        {
            get { return m_arrayDescriptionSection; }
        }
        public string[] DetailFileInfoSection
        {
            get { return m_arrayDetailFileInfoSection; }
        }
        public string[] DevicesSection
        {
            get { return m_arrayDevicesSection; }
        }
        public string[] OSSection
        {
            get { return m_arrayOSSection; }
        }
        public string[] SystemIdSection
        {
            get { return m_arraySystemIdSection; }
        }
        public bool SystemMustBeRebooted
        {
            get { return m_bSystemMustBeRebooted; }
        }
        public string QuaraTixVersion
        {
            get { return m_strQuaraTixVersion; }
        }
        public EnumInstallCode InstallCode
        {
            get { return m_enumInstallCode; }
        }
       public string Key_SoftwareTitle_US
        {
            get { return m_ifIniFile.IniReadValue(constSection_SoftwareTitle, constKey_US); }
        }
        public string Key_General_PartNumber
        {
            get { return m_ifIniFile.IniReadValue(constSection_General, constKey_PartNumber); }
        }
        public string Key_General_Version
        {
            get { return m_ifIniFile.IniReadValue(constSection_General, constKey_Version); }
        }
        public string Key_General_Revision
        {
            get { return m_ifIniFile.IniReadValue(constSection_General, constKey_Revision); }
        }
        public string Key_General_Pass
        {
            get { return m_ifIniFile.IniReadValue(constSection_General, constKey_Pass); }
        }
        public string Key_General_Type
        {
            get { return m_ifIniFile.IniReadValue(constSection_General, constKey_Type); }
        }
        public string Key_General_Category
        {
            get { return m_ifIniFile.IniReadValue(constSection_General, constKey_Category); }
        }
        public string Key_General_SystemMustBeRebooted
        {
            get { return m_ifIniFile.IniReadValue(constSection_General, constKey_SystemMustBeRebooted); }
        }
        public string Key_General_VendorVersion
        {
            get { return m_ifIniFile.IniReadValue(constSection_General, constKey_VendorVersion); }
        }
        public string Key_InstallExecution_SilentInstall
        {
            get { return m_ifIniFile.IniReadValue(constSection_InstallExecution, constKey_SilentInstall); }
        }
        public string Key_InstallExecution_Install
        {
            get { return m_ifIniFile.IniReadValue(constSection_InstallExecution, constKey_Install); }
        }
        public Boolean Key_Private_DPBCompliant
        {
            get {
                    Boolean bData = false;
                    string cvaval = m_ifIniFile.IniReadValue(constSection_Private, constKey_Private_DPBCompliant);
                    if (String.IsNullOrEmpty(cvaval) == false)
                    {
                        // Any non-zero integer counts as true. Text that is not a number throws
                        // out of the property.
                        bData = Convert.ToInt32(cvaval) == 0 ? false : true;
                    }
                    return bData;
            }
        }
        public string Key_General_VendorName
        {
            get { return m_ifIniFile.IniReadValue(constSection_General, constKey_General_VendorName); }
        }
        public string[] Key_W732_Paths
        {
            get { return GetDpbPaths(constKey_W732Path); }
        }

        public string[] Key_W764_Paths
        {
            get { return GetDpbPaths(constKey_W764Path); }
        }

        public string[] Key_W832_Paths
        {
            get { return GetDpbPaths(constKey_W832Path); }
        }

        public string[] Key_W864_Paths
        {
            get { return GetDpbPaths(constKey_W864Path); }
        }

        public string[] Key_W8132_Paths
        {
            get { return GetDpbPaths(constKey_W8132Path); }
        }

        public string[] Key_W8164_Paths
        {
            get { return GetDpbPaths(constKey_W8164Path); }
        }

        public string[] Key_WT32_Paths
        {
            get { return GetDpbPaths(constKey_WT32Path); }
        }

        public string[] Key_WT64_Paths
        {
            get { return GetDpbPaths(constKey_WT64Path); }
        }

        public string[] Key_WT32_1507_Paths
        {
            get { return GetDpbPaths(constKey_WT321507Path); }
        }

        public string[] Key_WT32_1511_Paths
        {
            get { return GetDpbPaths(constKey_WT321511Path); }
        }

        public string[] Key_WT32_1607_Paths
        {
            get { return GetDpbPaths(constKey_WT321607Path); }
        }

        public string[] Key_WT32_1703_Paths
        {
            get { return GetDpbPaths(constKey_WT321703Path); }
        }

        public string[] Key_WT64_1507_Paths
        {
            get { return GetDpbPaths(constKey_WT641507Path); }
        }

        public string[] Key_WT64_1511_Paths
        {
            get { return GetDpbPaths(constKey_WT641511Path); }
        }

        public string[] Key_WT64_1607_Paths
        {
            get { return GetDpbPaths(constKey_WT641607Path); }
        }

        public string[] Key_WT64_1703_Paths
        {
            get { return GetDpbPaths(constKey_WT641703Path); }
        }

    /// <summary>
    /// constructor - takes a log class object and the filename of an
    /// external CVA file. If a CVA file is embedded in a QuaraTix or if a CVA file is not found, filename will
    /// be empty or null and caught by the conditional logic.
    /// </summary>
    /// <param name="logClass">log class object</param>
    /// <param name="strFilename">filename of an external CVA file</param>
    public CvaFile(LogClass logClass, string strFilename)
        {
            // A null log is not replaced. Every later method calls m_logClass directly, so a null
            // here makes the first logging call throw.
            if (null != logClass)
            {
                m_logClass = logClass;
            }

            // Only an existing file fills the sections and creates the INI reader. Otherwise they
            // stay null, and the Key_ properties and GetDpbPaths will fail or return empty.
            if (!(String.IsNullOrEmpty(strFilename) || !File.Exists(strFilename)))
            {
                m_strFilename = strFilename;

                m_arrayDetailFileInfoSection = CvaReadSection(constCvaSection_DetailFileInformation);
                m_arrayDevicesSection = CvaReadSection(constCvaSection_Devices);
                m_arrayOSSection = CvaReadSection(constCvaSection_OS);
                GetSystemMustBeRebootedValue();
                m_arraySystemIdSection = CvaReadSection(constCvaSection_SystemInformation);
                m_arrayDescriptionSection = CvaReadSection(constCvaSection_USSoftwareDescription);

                m_ifIniFile = new IniFile(m_strFilename);
            }
        }

        /// <summary>
        /// Determines the installed status of the software described by the CVA file on this unit.
        /// </summary>
        /// <param name="arrayDetectedDevices">array of device ids or device hardware ids from the unit</param>
        /// <param name="strDetectedSystemId">unit's system Id</param>
        /// <param name="strDetectedSSMOS">unit's OS</param>
        /// <param name="strBIOSVersionShort">BIOS version</param>
        /// <param name="strBIOSReleaseDate">BIOS release date</param>
        /// <returns></returns>
        public EnumInstallCode DetermineInstalledStatus(string[] arrayDetectedDevices,
                                                        string strDetectedSystemId,
                                                        string strDetectedSSMOS,
                                                        string strBIOSVersionShort,
                                                        string strBIOSReleaseDate)
        {
            const string strThisRoutine = "DetermineInstalledStatus()";
            EnumInstallCode enumInstallCodeStarting = EnumInstallCode.ErrorGeneral;
            EnumInstallCode enumInstallCodeCheckResult = EnumInstallCode.ErrorGeneral;

            m_logClass.LogRoutineIn(strThisRoutine);
            m_strTraceMessage = "";
            try
            {
                // Check to see that the CVA file exists (external .cva file)
                if (!String.IsNullOrEmpty(m_strFilename))
                {
                    // The values are re-read on every call, because the constructor fills only the
                    // reboot flag and the sections. QuaraTixVersion stays empty until this runs.
                    GetSystemMustBeRebootedValue();
                    GetQuaraTixVersionValue();

                    Boolean bHasSilentInstall = HasProperSilentInstallCommandLine();
                    Boolean bIsBiosQuaraTix = IsBiosQuaraTix();
                    Boolean bSupportsUnitSystemId = SupportsThisSystemId(strDetectedSystemId);
                    Boolean bSupportsUnitDevice = SupportsTheseDevices(arrayDetectedDevices);

                    // Check for some disqualifying conditions
                    if (bHasSilentInstall || bIsBiosQuaraTix)
                    {
                        if (bSupportsUnitSystemId)
                        {
                            if (bSupportsUnitDevice)
                            {
                                // Check if this CVA has a detail file info section
                                if (m_arrayDetailFileInfoSection != null)
                                {
                                    // Handle the file detail section
                                    foreach (string strDetailFileInfoLine in m_arrayDetailFileInfoSection)
                                    {
                                        enumInstallCodeCheckResult = CheckDetailFileInfoLine(strDetectedSSMOS,
                                                                                             strBIOSVersionShort,
                                                                                             strBIOSReleaseDate,
                                                                                             strDetailFileInfoLine);
                                        // Keeps the highest code across all detail lines, because
                                        // the enum is ordered so that larger values outrank
                                        // smaller ones. For example, lines yielding NotInstalled
                                        // (2), OlderVersionInstalled (3) and ErrorFileVersion (-1)
                                        // combine to OlderVersionInstalled. A single outdated file
                                        // therefore marks the whole package as older, even if the
                                        // other files match.
                                        enumInstallCodeStarting = ((int)enumInstallCodeStarting > (int)enumInstallCodeCheckResult ? enumInstallCodeStarting : enumInstallCodeCheckResult);
                                        m_strTraceMessage += string.Format("\n");
                                    }
                                }
                                else
                                {
                                    m_strTraceMessage += string.Format("No detail info section\n");
                                    enumInstallCodeStarting = (int)enumInstallCodeStarting > (int)EnumInstallCode.ErrorNoDetailInfo ? enumInstallCodeStarting : EnumInstallCode.ErrorNoDetailInfo;
                                }
                            }
                            else
                            {
                                m_strTraceMessage += string.Format("Does not support any detected hardware devices\n");
                                enumInstallCodeStarting = (int)enumInstallCodeStarting > (int)EnumInstallCode.NotApplicable ? enumInstallCodeStarting : EnumInstallCode.NotApplicable;
                            }
                        }
                        else
                        {
                            m_strTraceMessage += string.Format("Does not support the detected system Id\n");
                            enumInstallCodeStarting = (int)enumInstallCodeStarting > (int)EnumInstallCode.ErrorSysIdNotSupported ? enumInstallCodeStarting : EnumInstallCode.ErrorSysIdNotSupported;
                        }
                    }
                    else if (!bHasSilentInstall)
                    {
                        m_strTraceMessage += string.Format("Does not have a silent install command\n");
                        enumInstallCodeStarting = (int)enumInstallCodeStarting > (int)EnumInstallCode.ErrorSilentInstall ? enumInstallCodeStarting : EnumInstallCode.ErrorSilentInstall;
                    }
                    else
                    {
                        m_strTraceMessage += string.Format("Does not have a silent install command and is not a BIOS QuaraTix\n");
                        enumInstallCodeStarting = (int)enumInstallCodeStarting > (int)EnumInstallCode.ErrorSilentInstall ? enumInstallCodeStarting : EnumInstallCode.ErrorSilentInstall;
                    }
                }
                else
                {
                    // No external CVA file found - handle logning and return error code
                    m_strTraceMessage += string.Format("No external Cva file\n");
                    // Combined with the starting value ErrorGeneral (-6), this always results in
                    // ErrorNoExtCvaFile.
                    enumInstallCodeStarting = (int)enumInstallCodeStarting > (int)EnumInstallCode.ErrorNoExtCvaFile ? enumInstallCodeStarting : EnumInstallCode.ErrorNoExtCvaFile;
                }

                m_strTraceMessage += string.Format("Install code: [{0:s}]\n", enumInstallCodeStarting.ToString());
                m_logClass.LogStatus(string.Format("Start of trace for file: [{0:s}]\n{1:s}", m_strFilename, m_strTraceMessage));
                m_logClass.LogStatus(string.Format("End of trace for file: [{0:s}]", m_strFilename));
            }
            catch (Exception exErrorOpeningCvaFile)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strThisRoutine, exErrorOpeningCvaFile.Message));
            }

            m_logClass.LogRoutineOut(strThisRoutine);
            // If an exception is caught above, the stored and returned code is whatever had been
            // merged when it was thrown.
            m_enumInstallCode = enumInstallCodeStarting;
            return enumInstallCodeStarting;
        }

        /// <summary>
        /// returns string representing the result of DetermineInstalledStatus()
        /// </summary>
        /// <param name="eCode">code returned from DetermineInstalledStatus()</param>
        /// <returns>string describing result for humans</returns>
        public string GetInstallCodeString(EnumInstallCode eCode)
        {
            const string strThisRoutine = "GetInstallCodeString()";
            string strCodeString = "";

            try
            {
                // Uses the enum's integer value as an offset from ErrorGeneral (-6). For example,
                // NotInstalled (2) maps to index 8. The string table must stay in the same order
                // as the enum.
                int intCode = Convert.ToInt32(eCode);
                int intErrorGeneral = Convert.ToInt32(EnumInstallCode.ErrorGeneral);
                int intCodeOffset = intCode - intErrorGeneral;

                if (intCodeOffset >= 0 && intCodeOffset < strInstallCodeStrings.Length)
                {
                    strCodeString = strInstallCodeStrings[intCodeOffset];
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strThisRoutine, ex.Message));
            }

            return strCodeString;
        }
        public string[] GetDirectoryVariables()
        {
            const string strThisRoutine = "GetDirectoryVariables()";
            List<string> listDirectoryVariables = new List<string>();

            try
            {
                foreach (string strVariable in m_strVariables)
                {
                    if (!string.IsNullOrEmpty(strVariable))
                    {
                        listDirectoryVariables.Add(strVariable);
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strThisRoutine, ex.Message));
            }

            return listDirectoryVariables.ToArray();
        }
        public string[] GetDirectoryVariableValues()
        {
            const string strThisRoutine = "GetDirectoryVariableValues()";
            List<string> listDirectoryVariableValues = new List<string>();

            try
            {
                foreach (string strVariable in m_strVariables)
                {
                    string strExpandedVariable = ExpandDirectoryVariable(strVariable);
                    // The test is on the variable, not its expansion. Unexpanded entries therefore
                    // appear as "<UNHANDLED>" values, and the list stays aligned with
                    // GetDirectoryVariables.
                    if (!string.IsNullOrEmpty(strVariable))
                    {
                        listDirectoryVariableValues.Add(strExpandedVariable);
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strThisRoutine, ex.Message));
            }

            return listDirectoryVariableValues.ToArray();
        }

        /// <summary>
        /// Returns an array of strings containing the lines of text in the specified section. The purpose here
        /// to is be able to specify which section to work with and have a single routine do it using the
        /// specified strings so that the actual CVA file can change it's section string later without breaking
        /// this routine. It looks for any substring match rather than a complete and exact string.
        /// </summary>
        /// <param name="strSection">section to work with</param>
        /// <returns>Array of strings containing the lines of text in the specified section</returns>
        private string[] CvaReadSection(string strSection)
        {
            const string strThisRoutine = "CvaReadSection()";
            StreamReader srSection = null;
            List<string> listStrings = new List<string>();
            string[] strReturnStrings = null;

            try
            {
                srSection = new StreamReader(m_strFilename);

                string strInputLine;
                bool bShouldEscapeFromLoop = false;
                // The header is found by substring match, ignoring case, so a value line
                // containing the header text also starts a section. Reading ends at the next line
                // that both starts with '[' and ends with ']'. Only the first matching section is
                // collected, because the flag also stops the outer loop.
                while (!srSection.EndOfStream && !bShouldEscapeFromLoop && (strInputLine = srSection.ReadLine()) != null)
                {
                    // If the line contains the section header we're looking for...
                    if (strInputLine.IndexOf(strSection, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        // Read through all the lines that are text (not empty) until we find the next section header
                        while (!srSection.EndOfStream && !bShouldEscapeFromLoop && (strInputLine = srSection.ReadLine().Trim()) != null)
                        {
                            // Only look at the line if that's not empty
                            if (!string.IsNullOrEmpty(strInputLine))
                            {
                                // If we found another section header
                                if (strInputLine.Substring(0, 1) == "[" &&
                                    strInputLine.Substring(strInputLine.Length - 1, 1) == "]")
                                {
                                    // We're done all the lines for this section
                                    bShouldEscapeFromLoop = true;
                                }
                                else if (!string.IsNullOrEmpty(strInputLine))
                                {
                                    // Add the line to the section
                                    listStrings.Add(strInputLine);
                                }
                            }
                        }
                    }
                }

                // Returns null, not an empty array, when the section is missing or empty. Callers
                // that loop over the result directly will throw, and their catch then logs the
                // error.
                if (listStrings.Count > 0) strReturnStrings = listStrings.ToArray();
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strThisRoutine, ex.Message));
            }

            // Close the file handle
            if (null != srSection)
            {
                srSection.Close();
            }

            return strReturnStrings;
        }

        /// <summary>
        /// Set's this class' SystemMustBeRebooted property based on the setting in the CVA
        /// </summary>
        private void GetSystemMustBeRebootedValue()
        {
            const string strThisRoutine = "GetSystemMustBeRebooted()";
            string strReturnValue = "";

            try
            {
                // CvaReadSection returns null when there is no [General] section. The foreach then
                // throws, and the catch leaves the flag unchanged.
                foreach (string strCvaLine in CvaReadSection(constCvaSection_General))
                {
                    string[] strParts = strCvaLine.Split(new char[] {'='});
                    // Splits on every '=' and then joins the parts back after the key, so a value
                    // such as "a=b" survives intact. If the key repeats, the values are
                    // concatenated, not replaced.
                    if ((strParts != null) && (strParts.Length > 1) && (string.Compare(strParts[0], constKey_SystemMustBeRebooted, StringComparison.OrdinalIgnoreCase) == 0) && (!string.IsNullOrEmpty(strParts[1])))
                    {
                        for (int iIndex = 1; iIndex < strParts.Length; iIndex++)
                        {
                            strReturnValue += strParts[iIndex];
                            if (iIndex < strParts.Length - 1) strReturnValue += "=";
                        }
                    }
                }

                if (!string.IsNullOrEmpty(strReturnValue))
                {
                    m_logClass.LogStatus(string.Format("SystemMustBeRebooted value found: [{0:s}]", strReturnValue));
                    // Only "1", "true" or "yes", ignoring case, set the flag. Any other value
                    // leaves it as it was, because the flag is never reset to false.
                    if (string.Compare(strReturnValue, "1", StringComparison.OrdinalIgnoreCase) == 0 ||
                        string.Compare(strReturnValue, "true", StringComparison.OrdinalIgnoreCase) == 0 ||
                        string.Compare(strReturnValue, "yes", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        m_bSystemMustBeRebooted = true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strThisRoutine, ex.Message));
            }
        }

        /// <summary>
        /// Sets the QuaraTix version from the CVA
        /// </summary>
        private void GetQuaraTixVersionValue()
        {
            const string strThisRoutine = "GetQuaraTixVersion()";
            string strReturnValue = "";

            try
            {
                foreach (string strCvaLine in CvaReadSection(constCvaSection_General))
                {
                    string[] strParts = strCvaLine.Split(new char[] { '=' });
                    if ((strParts != null) && (strParts.Length > 1) && (string.Compare(strParts[0], constKey_Version, StringComparison.OrdinalIgnoreCase) == 0) && (!string.IsNullOrEmpty(strParts[1])))
                    {
                        for (int iIndex = 1; iIndex < strParts.Length; iIndex++)
                        {
                            strReturnValue += strParts[iIndex];
                            if (iIndex < strParts.Length - 1) strReturnValue += "=";
                        }
                    }
                }

                if (!string.IsNullOrEmpty(strReturnValue))
                {
                    m_strQuaraTixVersion = strReturnValue;
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strThisRoutine, ex.Message));
            }
        }

        /// <summary>
        /// This method determines if the external CVA file has a silent install command this exe 
        /// can use to silently install it.
        /// </summary>
        /// <returns>true = YES there is a silent install command, false = NO, no silent install command found</returns>
        private bool HasProperSilentInstallCommandLine()
        {
            const string strThisRoutine = "HasProperSilentInstallCommand()";
            bool bReturnValue = false;

            try
            {
                string strSilentInstallCommand = GetSilentInstallCommandLine();
                if (!string.IsNullOrEmpty(strSilentInstallCommand))
                {
                    m_strTraceMessage += string.Format("Silent install command: [{0:s}]\n", strSilentInstallCommand);
                    bReturnValue = true;
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strThisRoutine, ex.Message));
            }

            return bReturnValue;
        }

        /// <summary>
        /// Tells wether the CVA file indicates this is a BIOS QuaraTix by examining the detected file monikers
        /// in the File Detail Info section
        /// </summary>
        /// <returns>True if this is a BIOS QuaraTix</returns>
        private bool IsBiosQuaraTix()
        {
            const string strThisRoutine = "IsBiosQuaraTix()";
            bool bReturnValue = false;

            try
            {
                if (m_arrayDetailFileInfoSection != null)
                {
                    foreach (string strDetailFileInfoLine in m_arrayDetailFileInfoSection)
                    {
                        string[] strParts = strDetailFileInfoLine.Split(new char[] { '=', ',', ';' });

                        // Uses the same 6-field minimum as CheckDetailFileInfoLine. Shorter lines
                        // are never taken as a BIOS marker.
                        if (strParts.Length >= 6)
                        {
                            if (strParts[2].IndexOf("rom", StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                bReturnValue = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strThisRoutine, ex.Message));
            }

            return bReturnValue;
        }

        /// <summary>
        /// Returns a string containing the silent install command from the CVA file.
        /// </summary>
        /// <returns>string containing the silent install command from the CVA file.</returns>
        private string GetSilentInstallCommandLine()
        {
            const string strThisRoutine = "GetSilentInstallCommandLine()";
            string strReturnValue = "";

            try
            {
                foreach (string strCvaLine in CvaReadSection(constCvaSection_InstallExecution))
                {
                    string[] strParts = strCvaLine.Split(new char[] {'='});
                    // Matches any key that contains "SilentInstall", ignoring case. All matching
                    // lines are appended together into one command.
                    if ((strParts != null) && (strParts.Length > 1) && (strParts[0].IndexOf(constKey_SilentInstall, StringComparison.OrdinalIgnoreCase) >= 0) && (!string.IsNullOrEmpty(strParts[1])))
                    {
                        for (int iIndex = 1; iIndex < strParts.Length; iIndex++)
                        {
                            strReturnValue += strParts[iIndex];
                            if (iIndex < strParts.Length - 1) strReturnValue += "=";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strThisRoutine, ex.Message));
            }

            return strReturnValue;
        }

        /// <summary>
        /// Determines if the string passed in matches an id in the standard CVA eSM "SystemID" Key_System_Information
        /// section. If the CVA file exists at all, and a standard first section exists, then this 
        /// method assumes there is a System_Information section.
        /// </summary>
        /// <param name="strDetectedSystemId">system Id to search for in the CVA file</param>
        /// <returns>boolean, true = supported, false = not supported</returns>
        private bool SupportsThisSystemId(string strDetectedSystemId)
        {
            const string strThisRoutine = "SupportsThisSystemId()";
            bool bReturnValue = false;

            try
            {
                if (m_arraySystemIdSection != null && m_arraySystemIdSection.Length > 0)
                {
                    // Find a match in the array
                    foreach (string strSystemId in m_arraySystemIdSection)
                    {
                        string[] strParts = strSystemId.Split(new char[] { '=' });
                        // This is a substring match against the text after '='. An empty detected
                        // ID matches any line that has a value, and a null ID throws, so the
                        // result is false.
                        if (strParts != null && strParts.Length > 1 && strParts[1].IndexOf(strDetectedSystemId, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            bReturnValue = true;
                            m_strTraceMessage += string.Format("System Id supported for: [{0:s}]\n", strDetectedSystemId);
                            break;
                        }
                    }
                }
                else
                {
                    // Cannot find a SystemID section - mostly component QuaraTixs don't have these
                    bReturnValue = true;
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strThisRoutine, ex.Message));
            }

            return bReturnValue;
        }

        /// <summary>
        /// Determines if the device array passed in matches a device in the standard CVA eSM Key_Devices section.
        /// If the CVA file exists at all, and a standard first section exists, then this method assumes there
        /// is a Devices section.
        /// </summary>
        /// <returns>boolean, true = supported, false = not supported</returns>
        private bool SupportsTheseDevices(string[] arrayDetectedDevices)
        {
            const string strThisRoutine = "SupportsTheseDevices()";
            bool bReturnValue = false;
            string strSupportedDevicesTrace = "";

            try
            {
                strSupportedDevicesTrace += "Supported devices in CVA\n";

                // Check for a devices section
                if (m_arrayDevicesSection != null && m_arrayDevicesSection.Length > 0)
                {
                    if (arrayDetectedDevices != null && arrayDetectedDevices.Length > 0)
                    {
                        // Make sure at least one string in the array of detected devices is supported by this QuaraTix
                        foreach (string strDevice in m_arrayDevicesSection)
                        {
                            string[] strDeviceParts = strDevice.Split(new char[] { '=' });

                            if (strDeviceParts != null && strDeviceParts.Length >= 1)
                            {
                                string strCvaDeviceId = strDeviceParts[0];

                                strSupportedDevicesTrace = strSupportedDevicesTrace + string.Format("  CVA device Id: [{0:s}]\n", strCvaDeviceId);
                                // Compare each device id we find in the list
                                foreach (string strDetectedDevice in arrayDetectedDevices)
                                {
                                    // See if the QuaraTix device matches what is in the computer
                                    if (strDetectedDevice.IndexOf(strCvaDeviceId, StringComparison.OrdinalIgnoreCase) >= 0)
                                    {
                                        // We found a matching device! - this one supports the detected devices
                                        bReturnValue = true;

                                        // Print to the trace the info about which device supported
                                        m_strTraceMessage += string.Format("Hardware device Id supported\n");
                                        m_strTraceMessage += string.Format("  Detected device Id: [{0:s}]\n", strDetectedDevice);
                                        m_strTraceMessage += string.Format("  CVA device Id: [{0:s}]\n", strCvaDeviceId);

                                        // This CVA file supports this device -- We don't need to compare any more device ids
                                        break;
                                    }
                                }
                            }

                            if (bReturnValue)
                            {
                                // Stop the outer device loop
                                break;
                            }
                        }

                        if (!bReturnValue)
                        {
                            // This CVA file does not support this device - output list of device ids to trace showing all devices were compared
                            m_strTraceMessage += strSupportedDevicesTrace;
                        }
                    }
                    else
                    {
                        m_strTraceMessage += string.Format("No detected devices found in unit\n");
                        // When the machine reports no devices, every CVA device list counts as
                        // supported.
                        bReturnValue = true;
                    }
                }
                else
                {
                    m_strTraceMessage += string.Format("No devices section found in CVA\n");
                    bReturnValue = true;
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strThisRoutine, ex.Message));
            }

            return bReturnValue;
        }

        /// <summary>
        /// Figures out what the correct string is for the detail file info section line under the assumption
        /// that the line is correctly formed according to the guidelines in eSM. This method is simply 
        /// sorting out the eSM info in the parts and passing the parts to where they are used
        /// </summary>
        /// <param name="strDetectedSSMOS">string containing OS detected in computer, i.e. "WINXPPRO"</param>
        /// <param name="strBIOSVersionShort">BIOS version as reported in the bios info unit query</param>
        /// <param name="strBIOSReleaseDate">BIOS release date as reported in the bios info unit query</param>
        /// <param name="strLine">one line in the detail file info section of an eSM</param>
        /// <returns>EnumInstallCode</returns>
        private EnumInstallCode CheckDetailFileInfoLine(string strDetectedSSMOS,
                                                        string strBIOSVersionShort,
                                                        string strBIOSReleaseDate,
                                                        string strLine)
        {
            const string strThisRoutine = "CheckDetailFileInfoLine()";
            EnumInstallCode enumLineInstallCode = EnumInstallCode.ErrorGeneral;

            m_logClass.LogRoutineIn(strThisRoutine);
            try
            {
                m_strTraceMessage += string.Format("Raw detail line: [{0:s}]\n", strLine);

                if (strLine.IndexOf(';') >= 0)
                {
                    m_strTraceMessage += string.Format("*** POSSIBLE ERROR: Semicolon (;) used as a delimiter ***\n");
                }

                // Splits on '=', ',' and ';' together. A stray ';' in the line therefore shifts
                // every later field, which is why the warning above is written to the trace.
                string[] strParts = strLine.Split(new char[] { '=', ',', ';' });

                // Length should be 6 or 7
                if (strParts.Length >= 6)
                {
                    // Checks field 1 for "rom", while IsBiosQuaraTix searches field 2 for a
                    // substring "rom". A line can match one test and not the other, so the two
                    // must be kept in step.
                    if (strParts[1].Trim().ToLower() == "rom")
                    {
                        // This is a BIOS QuaraTix so we need to do it differently
                        enumLineInstallCode = CheckDetailFileInfoLineAgainstBIOSQuaraTix(
                                            strDetectedSSMOS,
                                            strBIOSVersionShort,
                                            strBIOSReleaseDate,
                                            strParts
                                            );
                    }
                    else
                    {
                        // Regular QuaraTixs can keep going and compare this line with the computer detected info
                        enumLineInstallCode = CheckDetailFileInfoLineAgainstRegularQuaraTix(
                                            strDetectedSSMOS,
                                            strParts
                                            );
                    }
                }
                else
                {
                    m_strTraceMessage += string.Format("Error: Incorrect detail file info line\n");
                    m_strTraceMessage += string.Format("Detail code: [{0:s}]\n", enumLineInstallCode.ToString());
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strThisRoutine, ex.Message));
            }

            m_logClass.LogRoutineOut(strThisRoutine);
            return enumLineInstallCode;
        }

        private int SmartCompare(string cvaver, string systemver)
        {
            // This is an ordinal, culture-aware string comparison of the right-aligned tails, so
            // "9" sorts above "10". Callers must pass strings of equal width to get a numeric
            // ordering. A null argument throws.
            if (cvaver.Length > systemver.Length)
                return cvaver.Substring(cvaver.Length - systemver.Length).CompareTo(systemver);
            else if (cvaver.Length == systemver.Length)
                return cvaver.CompareTo(systemver);
            else
                return cvaver.CompareTo(systemver.Substring(systemver.Length - cvaver.Length));
        }

        /// <summary>
        /// Trys to pick out a matching bios version and release date. Date the detail info is matched to the
        /// BIOS QuaraTix using the BIOS version which should be reachable in the CVA
        /// </summary>
        /// <param name="strDetectedSSMOS">detected OS</param>
        /// <param name="strBIOSVersionShort">detected BIOS version short</param>
        /// <param name="strBIOSReleaseDate">detected bios release date (xx/xx/xxxx)</param>
        /// <param name="strDetailFileInfoParts">array of strings comprising the detail info for this file</param>
        /// <returns>EnumInstallCode value to say if this CVA file contains a reference to the bios the
        /// computer is set to</returns>
        private EnumInstallCode CheckDetailFileInfoLineAgainstBIOSQuaraTix(
                                    string strDetectedSSMOS,
                                    string strBIOSVersionShort,
                                    string strBIOSReleaseDate,
                                    string[] strDetailFileInfoParts)
        {
            const string strThisRoutine = "CheckDetailFileInfoLineAgainstBIOSQuaraTix()";
            EnumInstallCode enumLineInstallCode = EnumInstallCode.ErrorGeneral;

            m_logClass.LogRoutineIn(strThisRoutine);
            try
            {
                m_strTraceMessage += string.Format("  BIOS Version Short: [{0:s}]\n", strBIOSVersionShort);
                m_strTraceMessage += string.Format("   BIOS Release Date: [{0:s}]\n", strBIOSReleaseDate);
                m_strTraceMessage += string.Format("   Cva Version Short: [{0:s}]\n", m_strQuaraTixVersion);
                // This reads index 6, so a BIOS line with exactly six parts throws here.
                m_strTraceMessage += string.Format("    Cva Release Date: [{0:s}/{1:s}/{2:s}{3:s}]\n",
                                        strDetailFileInfoParts[3].Trim(),
                                        strDetailFileInfoParts[4].Trim(),
                                        strDetailFileInfoParts[5].Trim(),
                                        strDetailFileInfoParts[6].Trim()
                                        );

                // Make an integer release date from the CVA
                int iCvaMonth = Convert.ToInt32(strDetailFileInfoParts[3].Trim());
                int iCvaDay = Convert.ToInt32(strDetailFileInfoParts[4].Trim());
                int iCvaYear1 = Convert.ToInt32(strDetailFileInfoParts[5].Trim());
                int iCvaYear2 = Convert.ToInt32(strDetailFileInfoParts[6].Trim());
                // Builds the CVA year from two fields, high part times 100 plus low part. For
                // example, fields 20 and 15 give 2015. That value then sits in the major slot, to
                // be compared with the four-digit year from the BIOS date.
                int iCvaReleaseDate = iCvaYear1 * 100 + iCvaYear2;

                // Make an integer computer release date from the WMI query
                string[] strQuerySplit = strBIOSReleaseDate.Split(new char[] { '/' }); // xx/xx/xxxx
                // The BIOS date must have exactly three parts split on '/', for example
                // "05/12/2015". Any other shape leaves the line at ErrorGeneral.
                if (strQuerySplit.Length == 3)
                {
                    int iQueryMonth = Convert.ToInt32(strQuerySplit[0]);
                    int iQueryDay = Convert.ToInt32(strQuerySplit[1]);
                    int iQueryYear = Convert.ToInt32(strQuerySplit[2]);
                    // Month and day sit in the minor and build slots, and revision is fixed at 0.
                    // The date ordering is therefore year, then month, then day.
                    EnumInstallCode enumDetailInfoCodeBiosDate = CompareCvaAndFileVersions(
                                        iCvaReleaseDate, // release date is major
                                        iCvaMonth, // Month is minor version part
                                        iCvaDay, // Day is Build Version Part
                                        0, // revision - left out intentionally
                                        iQueryYear, // Year is Major Version part
                                        iQueryMonth, // Month is Minor Version part
                                        iQueryDay, // Day is Build Version Part
                                        0 // revision - left out intentionally
                                        );

                    // Also calculate the detail info code based on the bios version strings
                    EnumInstallCode enumDetailInfoCodeBiosStrings = EnumInstallCode.ErrorGeneral;
                    // The two values are compared as text, not as numbers. The longer string is
                    // trimmed to its last N characters, where N is the length of the shorter one.
                    // For example, QuaraTix version "F.52" against BIOS "52" compares "52" with
                    // "52" and gives 0.
                    int iSmartCompareResult = SmartCompare(m_strQuaraTixVersion, strBIOSVersionShort);
                    if (iSmartCompareResult == 0) // Same versions - same nums
                    {
                        enumDetailInfoCodeBiosStrings = EnumInstallCode.SameVersionInstalled;
                    }
                    else if (iSmartCompareResult > 0) // CVA nums are greater - installed version is less
                    {
                        enumDetailInfoCodeBiosStrings = EnumInstallCode.OlderVersionInstalled;
                    }
                    else // CVA nums are less - installed version is higher
                    {
                        enumDetailInfoCodeBiosStrings = EnumInstallCode.NewerVersionInstalled;
                    }

                    // Make sure both statuses show the same status - this is an important check!
                    if (enumDetailInfoCodeBiosDate == enumDetailInfoCodeBiosStrings)
                    {
                        enumLineInstallCode = enumDetailInfoCodeBiosDate;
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
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strThisRoutine, ex.Message));
            }

            m_logClass.LogRoutineOut(strThisRoutine);
            return enumLineInstallCode;
        }

        /// <summary>
        /// Figures out what the correct string is for the detail file info section line under the assumption
        /// that the line is correctly formed according to the guidelines in eSM. This method is simply 
        /// sorting out the eSM info in the parts and passing the parts to where they are used
        /// </summary>
        /// <param name="strDetectedSSMOS">string containing OS detected in computer, i.e. "WINXPPRO"</param>
        /// <param name="strDetailFileInfoParts">string array of the parts of the detail info section split on =,;</param>
        /// <returns>EnumInstallCode for this detail file</returns>
        private EnumInstallCode CheckDetailFileInfoLineAgainstRegularQuaraTix(string strDetectedSSMOS,
                                                                             string[] strDetailFileInfoParts)
        {
            const string strThisRoutine = "CheckDetailFileInfoLineAgainstBIOSQuaraTix()";
            EnumInstallCode enumLineInstallCode = EnumInstallCode.ErrorGeneral;

            m_logClass.LogRoutineIn(strThisRoutine);
            try
            {
                // Assign the variable names for the eSM parts
                string strFilename = strDetailFileInfoParts[0].Trim();
                string strDirectory = strDetailFileInfoParts[1].Trim();
                string strFullFilename = GetFullDetailFilename(strFilename, strDirectory);
                m_strTraceMessage += string.Format("Detail file: [{0:s}]\n", strFullFilename);

                // The CVA version fields are parsed as hexadecimal, but the installed file's
                // fields are parsed as decimal. For example, a CVA build of "10" is 16, while a
                // file build of 10 stays 10. Any field that fails to parse becomes -1 and is still
                // compared.
                int iCvaMajorVersion = ConvertHexStringToInt(strDetailFileInfoParts[2].Trim());
                int iCvaMinorVersion = ConvertHexStringToInt(strDetailFileInfoParts[3].Trim());
                int iCvaBuild = ConvertHexStringToInt(strDetailFileInfoParts[4].Trim());
                int iCvaRevision = ConvertHexStringToInt(strDetailFileInfoParts[5].Trim());

                string strCvaOS = "";
                // ESM SSMO is optional - check length
                if (strDetailFileInfoParts.Length == 7)
                {
                    strCvaOS = strDetailFileInfoParts[6].Trim();
                    // Special case "Don't count my version if this OS is installed" yech!
                    if (string.Compare(strCvaOS, "none", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        strCvaOS = "";
                    }
                }

                m_strTraceMessage += string.Format("CVA version: [{0:d}.{1:d}.{2:d}.{3:d}]\n",
                                                    iCvaMajorVersion,
                                                    iCvaMinorVersion,
                                                    iCvaBuild,
                                                    iCvaRevision);

                // Must have a valid filename - empty is invalid
                if (!string.IsNullOrEmpty(strFullFilename))
                {
                    // If the file is even there
                    if (ThisFileExists(strFullFilename))
                    {
                        // Get version of Detail file as string: MajorVersion.MinorVersion.Build.Revision
                        string strFileVersion = GetDetailFileVersion(strFullFilename);
                        if (!string.IsNullOrEmpty(strFileVersion))
                        {
                            // Read files version - format and compare
                            string[] strFileVersionSplit = strFileVersion.Split(new char[] { '.' });

                            // The value comes from GetDetailFileVersion, which always formats four
                            // parts. That makes this check fail only for a value produced some
                            // other way.
                            if (strFileVersionSplit.Length == 4)
                            {
                                int iCurrentMajorVersion = ConvertStringToInt(strFileVersionSplit[0].Trim());
                                int iCurrentMinorVersion = ConvertStringToInt(strFileVersionSplit[1].Trim());
                                int iCurrentBuild = ConvertStringToInt(strFileVersionSplit[2].Trim());
                                int iCurrentRevision = ConvertStringToInt(strFileVersionSplit[3].Trim());

                                m_strTraceMessage += string.Format("File version: [{0:d}.{1:d}.{2:d}.{3:d}]\n",
                                                                    iCurrentMajorVersion,
                                                                    iCurrentMinorVersion,
                                                                    iCurrentBuild,
                                                                    iCurrentRevision);

                                // Only do the OS comparison if there is an OS value here
                                if (!string.IsNullOrEmpty(strCvaOS) && !string.IsNullOrEmpty(strDetectedSSMOS))
                                {
                                    m_strTraceMessage += string.Format("CVA OS: [{0:s}]\n", strCvaOS);
                                    m_strTraceMessage += string.Format("File OS: [{0:s}]\n", strDetectedSSMOS);

                                    if (string.Compare(strCvaOS, strDetectedSSMOS, StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        // If this is a QuaraTix the answer is based on the detail file version - not that the file is there (reinstallation)
                                        enumLineInstallCode = CompareCvaAndFileVersions(
                                                        iCvaMajorVersion, // Major
                                                        iCvaMinorVersion, // Minor
                                                        iCvaBuild, // Build
                                                        iCvaRevision, // Revision
                                                        iCurrentMajorVersion, // file Major
                                                        iCurrentMinorVersion, // file Minor
                                                        iCurrentBuild, // file Build
                                                        iCurrentRevision // file Revision
                                                        );
                                        m_strTraceMessage += string.Format("Detail code: [{0:s}]\n", enumLineInstallCode.ToString());
                                    }
                                    else if (strDetectedSSMOS.IndexOf(strCvaOS, StringComparison.OrdinalIgnoreCase) >= 0)
                                    {
                                        // If this is a QuaraTix the answer is based on the detail file version - not that the file is there (reinstallation)
                                        enumLineInstallCode = CompareCvaAndFileVersions(
                                                        iCvaMajorVersion, // Major
                                                        iCvaMinorVersion, // Minor
                                                        iCvaBuild, // Build
                                                        iCvaRevision, // Revision
                                                        iCurrentMajorVersion, // file Major
                                                        iCurrentMinorVersion, // file Minor
                                                        iCurrentBuild, // file Build
                                                        iCurrentRevision // file Revision
                                                        );
                                        m_strTraceMessage += string.Format("Detail code: [{0:s}]\n", enumLineInstallCode.ToString());
                                    }
                                    else
                                    {
                                        enumLineInstallCode = EnumInstallCode.NotOSMatch;
                                        m_strTraceMessage += string.Format("Detail code: [{0:s}]\n", enumLineInstallCode.ToString());
                                    }
                                }
                                else
                                {
                                    // If this is a QuaraTix the answer is based on the detail file version - not that the file is there (reinstallation)
                                    enumLineInstallCode = CompareCvaAndFileVersions(
                                                    iCvaMajorVersion, // Major
                                                    iCvaMinorVersion, // Minor
                                                    iCvaBuild, // Build
                                                    iCvaRevision, // Revision
                                                    iCurrentMajorVersion, // file Major
                                                    iCurrentMinorVersion, // file Minor
                                                    iCurrentBuild, // file Build
                                                    iCurrentRevision // file Revision
                                                    );
                                    m_strTraceMessage += string.Format("Detail code: [{0:s}]\n", enumLineInstallCode.ToString());
                                }
                            }
                            else
                            {
                                // Version is structured wrong - not installed
                                enumLineInstallCode = EnumInstallCode.NotInstalled;
                                m_strTraceMessage += string.Format("Error: File version is structured incorrectly: [{0:s}]\n", strFileVersion);
                                m_strTraceMessage += string.Format("Detail code: [{0:s}]\n", enumLineInstallCode.ToString());
                            }
                        }
                        else
                        {
                            // Can't read version - not installed
                            enumLineInstallCode = EnumInstallCode.NotInstalled;
                            m_strTraceMessage += string.Format("Error: Empty file version\n");
                            m_strTraceMessage += string.Format("Detail code: [{0:s}]\n", enumLineInstallCode.ToString());
                        }
                    }
                    else
                    {
                        // File is not there - not installed
                        enumLineInstallCode = EnumInstallCode.NotInstalled;
                        m_strTraceMessage += string.Format("File [{0:s}] does not exist\n", strFullFilename);
                        m_strTraceMessage += string.Format("Detail code: [{0:s}]\n", enumLineInstallCode.ToString());
                    }
                }
                else
                {
                    // Cannot build file name - can't work out if it's installed
                    enumLineInstallCode = EnumInstallCode.ErrorNoDetailInfo;
                    m_strTraceMessage += string.Format("Error: Empty filename\n");
                    m_strTraceMessage += string.Format("Detail code: [{0:s}]\n", enumLineInstallCode.ToString());
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strThisRoutine, ex.Message));
            }

            m_logClass.LogRoutineOut(strThisRoutine);
            return enumLineInstallCode;
        }

        /// <summary>
        /// assembles the directory filename for the detail file by taking a filename from the eSM line and
        /// replacing the <windir> like directory-variable with the specific value on the computer
        /// </summary>
        /// <param name="strFilename">filename from eSM file detail info section</param>
        /// <param name="strDirectory">directory variablef rom eSM radd detail info</param>
        /// <returns>assembled directory + file using actual directory on machine with filename</returns>
        private string GetFullDetailFilename(string strFilename, string strDirectory)
        {
            const string strThisRoutine = "GetFullDetailFilename()";
            string strReturnValue = "";

            m_logClass.LogRoutineIn(strThisRoutine);
            try
            {
                // If this string is empty we aren't trying to look for a detail file
                if (!(string.IsNullOrEmpty(strFilename) || string.IsNullOrEmpty(strDirectory)))
                {
                    // Split on > - > may be inside the directory section - combined with <directory> - so if
                    // there is one we need to look for it only in the first couple of characters of strParts[1]
                    string[] strParts = strDirectory.Split(new char[] { '>' });
                    if (strParts.Length > 1)
                    {
                        // Split on > because [1] will be "<directory" with garbage on the end
                        string[] strVariableParts = strParts[0].Split(new char[] { '<' });
                        if (strVariableParts.Length >= 1)
                        {
                            // Grab recombine the <directory> variable
                            string strDirectoryVariable = "<" + strVariableParts[1] + ">";
                            // Figure out the actual directory
                            string strFullDirectory = ExpandDirectoryVariable(strDirectoryVariable);

                            // There may be a subdirectory to this directory
                            if (strParts.Length > 1)
                            {
                                // Need the subdirectory to be non-blank of course
                                if (strParts[1].Length >= 1)
                                {
                                    // The subdirectory should start with appropriate backslash already, so make sure parent directory has right slash
                                    string strBackSlash = (strParts[1].Substring(strParts[1].Length - 1) != "\\") ? "\\" : "";
                                    strReturnValue = string.Format("{0:s}{1:s}{2:s}{3:s}",
                                                                    strFullDirectory,
                                                                    strParts[1],
                                                                    strBackSlash,
                                                                    strFilename);
                                }
                                else
                                {
                                    // No subdirectory for this file means only the <directory> - make sure directory has right slash
                                    string strBackSlash = (strFullDirectory.Substring(strFullDirectory.Length - 1) != "\\") ? "\\" : "";
                                    strReturnValue = string.Format("{0:s}{1:s}{2:s}",
                                                                    strFullDirectory,
                                                                    strBackSlash,
                                                                    strFilename);
                                }
                            }
                            else
                            {
                                // No subdirectory for this file means only the <directory> - make sure directory has right slash
                                string strBackSlash = (strFullDirectory.Substring(strFullDirectory.Length - 1) != "\\") ? "\\" : "";
                                strReturnValue = string.Format("{0:s}{1:s}{2:s}",
                                                                strFullDirectory,
                                                                strBackSlash,
                                                                strFilename);
                            }
                        }
                    }
                    else
                    {
                        // No directory variable in this string, hence no subdirectory. The whole string qualifies the whole file directory

                        // if the string doesn't start with path variable <blah> - format with the backslash anyway - same behavior
                        string strBackSlash = (strDirectory.Substring(strDirectory.Length - 1) != "\\") ? "\\" : "";
                        strReturnValue = string.Format("{0:s}{1:s}{2:s}",
                                                        strDirectory,
                                                        strBackSlash,
                                                        strFilename);
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strThisRoutine, ex.Message));
            }

            m_logClass.LogRoutineOut(strThisRoutine);
            return strReturnValue;
        }

        /// <summary>
        /// Returns the absolute value of a directory variable from CVA eSM
        /// </summary>
        /// <param name="strVariable">directory variable from eSM, i.e. "<windir>"</param>
        /// <returns>string containing absolute directory value from machine</returns>
        private string ExpandDirectoryVariable(string strVariable)
        {
            const string strThisRoutine = "ExpandDirectoryVariable()";
            // The buffer is sized 1024 for SHGetFolderPath, which writes up to MAX_PATH
            // characters. A failed call leaves it empty, and the method then falls back to the
            // "<UNHANDLED>" marker.
            StringBuilder stringVariableValue = new StringBuilder(1024);
            string strReturnVariable = "";

            try
            {
                if (!string.IsNullOrEmpty(strVariable))
                {
                    if (string.Compare(strVariable, CVA_WINDIR, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        Shell32Dll.SHGetFolderPath(IntPtr.Zero, Shell32Dll.CSIDL_WINDOWS, IntPtr.Zero, 0, stringVariableValue);
                        strReturnVariable = stringVariableValue.ToString();
                    }
                    else if (string.Compare(strVariable, CVA_WINSYSDIR, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        Shell32Dll.SHGetFolderPath(IntPtr.Zero, Shell32Dll.CSIDL_SYSTEM, IntPtr.Zero, 0, stringVariableValue);
                        strReturnVariable = stringVariableValue.ToString();
                    }
                    else if (string.Compare(strVariable, CVA_WINDISK, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        Shell32Dll.SHGetFolderPath(IntPtr.Zero, Shell32Dll.CSIDL_WINDOWS, IntPtr.Zero, 0, stringVariableValue);
                        // Keeps the drive letter and colon only, for example "C:" from
                        // "C:\Windows".
                        strReturnVariable = stringVariableValue.ToString().Substring(0, 2);
                    }
                    else if (string.Compare(strVariable, CVA_WINSYSDISK, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        Shell32Dll.SHGetFolderPath(IntPtr.Zero, Shell32Dll.CSIDL_SYSTEM, IntPtr.Zero, 0, stringVariableValue);
                        strReturnVariable = stringVariableValue.ToString().Substring(0, 2);
                    }
                    else if (string.Compare(strVariable, CVA_WINSYSDRIVERS, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // FAT - special case
                        strReturnVariable = ExpandDirectoryVariable(CVA_DRIVERS);
                    }
                    else if (string.Compare(strVariable, CVA_PROGFILES, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        Shell32Dll.SHGetFolderPath(IntPtr.Zero, Shell32Dll.CSIDL_PROGRAM_FILES, IntPtr.Zero, 0, stringVariableValue);
                        strReturnVariable = stringVariableValue.ToString();
                    }
                    else if (string.Compare(strVariable, CVA_PROGFILESDIR, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        strReturnVariable = ExpandDirectoryVariable(CVA_PROGFILES);
                    }
                    else if (string.Compare(strVariable, CVA_COMMONFILES, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        Shell32Dll.SHGetFolderPath(IntPtr.Zero, Shell32Dll.CSIDL_PROGRAM_FILES_COMMON, IntPtr.Zero, 0, stringVariableValue);
                        strReturnVariable = stringVariableValue.ToString();
                    }
                    else if (string.Compare(strVariable, CVA_FONTDIR, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        Shell32Dll.SHGetFolderPath(IntPtr.Zero, Shell32Dll.CSIDL_FONTS, IntPtr.Zero, 0, stringVariableValue);
                        strReturnVariable = stringVariableValue.ToString();
                    }
                    else if (string.Compare(strVariable, CVA_REGKEY, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // Registry variables are not expanded
                    }
                    else if (string.Compare(strVariable, CVA_DRIVERS, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        strReturnVariable = ExpandDirectoryVariable(CVA_WINSYSDIR) + @"\Drivers";
                    }
                    else if (string.Compare(strVariable, CVA_WINSYSDIRX86, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        Shell32Dll.SHGetFolderPath(IntPtr.Zero, Shell32Dll.CSIDL_SYSTEMX86, IntPtr.Zero, 0, stringVariableValue);
                        strReturnVariable = stringVariableValue.ToString();
                    }
                    else if (string.Compare(strVariable, CVA_WINSYSDISKX86, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        Shell32Dll.SHGetFolderPath(IntPtr.Zero, Shell32Dll.CSIDL_SYSTEMX86, IntPtr.Zero, 0, stringVariableValue);
                        strReturnVariable = stringVariableValue.ToString().Substring(0, 2);
                    }
                    else if (string.Compare(strVariable, CVA_WINSYSDRIVERSX86, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        strReturnVariable = ExpandDirectoryVariable(CVA_DRIVERSX86);
                    }
                    else if (string.Compare(strVariable, CVA_PROGFILESX86, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        Shell32Dll.SHGetFolderPath(IntPtr.Zero, Shell32Dll.CSIDL_PROGRAM_FILESX86, IntPtr.Zero, 0, stringVariableValue);
                        strReturnVariable = stringVariableValue.ToString();
                    }
                    else if (string.Compare(strVariable, CVA_PROGFILESDIRX86, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        strReturnVariable = ExpandDirectoryVariable(CVA_PROGFILESX86);
                    }
                    else if (string.Compare(strVariable, CVA_COMMONFILESX86, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        Shell32Dll.SHGetFolderPath(IntPtr.Zero, Shell32Dll.CSIDL_PROGRAM_FILES_COMMONX86, IntPtr.Zero, 0,
                            stringVariableValue);
                        strReturnVariable = stringVariableValue.ToString();
                    }
                    else if (string.Compare(strVariable, CVA_DRIVERSX86, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        strReturnVariable = ExpandDirectoryVariable(CVA_WINSYSDIRX86) + @"\Drivers";
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strThisRoutine, ex.Message));
            }

            if (string.IsNullOrEmpty(strReturnVariable))
            {
                // An unknown or unexpanded variable, including a registry variable, returns this
                // marker text instead of an empty string. Callers therefore always get a non-empty
                // path to test.
                return "<UNHANDLED>" + strVariable;
            }

            return strReturnVariable;
        }

        /// <summary>
        /// returns the verion of the specified file as a string; a.b.c.d
        /// </summary>
        /// <param name="strFilename">filename of the file</param>
        /// <returns>string as above</returns>
        private string GetDetailFileVersion(string strFilename)
        {
            const string strThisRoutine = "GetDetailFileVersion()";
            string returnFileVersion = "";

            try
            {
                if (!string.IsNullOrEmpty(strFilename) && File.Exists(strFilename))
                {
                    FileVersionInfo detailFileVersionInfo = FileVersionInfo.GetVersionInfo(strFilename);
                    returnFileVersion = string.Format("{0:d}.{1:d}.{2:d}.{3:d}",
                                                        detailFileVersionInfo.FileMajorPart,
                                                        detailFileVersionInfo.FileMinorPart,
                                                        detailFileVersionInfo.FileBuildPart,
                                                        detailFileVersionInfo.FilePrivatePart);
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strThisRoutine, ex.Message));
            }

            return returnFileVersion;
        }

        /// <summary>
        /// Compares the version numbers passed in and returns a message annotating wether the versions are
        /// equal, or not
        /// </summary>
        /// <param name="iCvaMajorVersion">CVA detail file major version</param>
        /// <param name="iCvaMinorVersion">CVA detail file minor version</param>
        /// <param name="iCvaBuild">CVA detail file build</param>
        /// <param name="iCvaRevision">CVA detail file revision</param>
        /// <param name="iFileMajorVersion">machine file major version</param>
        /// <param name="iFileMinorVersion">machine file minor version</param>
        /// <param name="iFileBuild">machine file build</param>
        /// <param name="iFileRevision">machine file revision</param>
        /// <returns></returns>
        private EnumInstallCode CompareCvaAndFileVersions(int iCvaMajorVersion,
                                                int iCvaMinorVersion,
                                                int iCvaBuild,
                                                int iCvaRevision,
                                                int iFileMajorVersion,
                                                int iFileMinorVersion,
                                                int iFileBuild,
                                                int iFileRevision)
        {
            const string strThisRoutine = "CompareCvaAndFileVersions()";
            EnumInstallCode enumEq = EnumInstallCode.ErrorGeneral;

            try
            {
                // Compare every version so I don't have to think about it
                if (iFileMajorVersion == iCvaMajorVersion &&
                    iFileMinorVersion == iCvaMinorVersion &&
                    iFileBuild == iCvaBuild &&
                    iFileRevision == iCvaRevision)
                {
                    enumEq = EnumInstallCode.SameVersionInstalled;
                }
                else if (iFileMajorVersion < iCvaMajorVersion ||
                        (iFileMajorVersion == iCvaMajorVersion && iFileMinorVersion < iCvaMinorVersion) ||
                        (iFileMajorVersion == iCvaMajorVersion && iFileMinorVersion == iCvaMinorVersion && iFileBuild < iCvaBuild) ||
                        (iFileMajorVersion == iCvaMajorVersion && iFileMinorVersion == iCvaMinorVersion && iFileBuild == iCvaBuild && iFileRevision < iCvaRevision))
                {
                    enumEq = EnumInstallCode.OlderVersionInstalled;
                }
                else
                {
                    enumEq = EnumInstallCode.NewerVersionInstalled;
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strThisRoutine, ex.Message));
            }

            return enumEq;
        }

        /// <summary>
        /// Determines whether the specified detail file exists
        /// </summary>
        /// <param name="strFullFilename">Full filename of the file</param>
        /// <returns>true if file exists, false if not</returns>
        private bool ThisFileExists(string strFullFilename)
        {
            bool bReturnValue = false;

            try
            {
                // A failure is written only to the trace, not the log, and counts as the file not
                // existing.
                bReturnValue = File.Exists(strFullFilename);
            }
            catch (Exception ex)
            {
                m_strTraceMessage += ex.Message;
            }

            return bReturnValue;
        }

        /// <summary>
        /// Convert a hexadecimal encoded string to an integer. Has to handle CVA values that may have 0x
        /// pre-fixed or not
        /// </summary>
        /// <param name="strNumber">string containing a hexadecimal number, ie 0x0A123C34 - can have suffix
        /// as well or not; same thing is returned</param>
        /// <returns>returns hex encoded number as an integer if string doesn't have the 0x this method assumes
        /// this value is hex encoded as well</returns>
        private int ConvertHexStringToInt(string strNumber)
        {
            const string strThisRoutine = "ConvertHexStringToInt()";
            int iHexNumber = -1;

            try
            {
                string[] strSplitHex = strNumber.ToUpper().Split(new char[] { 'X' });
                if (strSplitHex != null && strSplitHex.Length > 1)
                {
                    // Takes the text after the first 'X', so "0x1A" becomes 26. Text without an
                    // 'X' is still read as hexadecimal. A failure returns -1.
                    iHexNumber = Convert.ToInt32(strSplitHex[1], 16);
                }
                else
                {
                    iHexNumber = Convert.ToInt32(strNumber, 16);
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strThisRoutine, ex.Message));
                m_logClass.LogException(string.Format("Offending number: [{0:s}]", strNumber));
            }

            return iHexNumber;
        }

        /// <summary>
        /// Convert a decimal string to an integer.
        /// </summary>
        /// <param name="strNumber">string containing a decimal number</param>
        /// <returns>returns the number as an integer, or -1 if it cannot be converted</returns>
        private int ConvertStringToInt(string strNumber)
        {
            const string strThisRoutine = "ConvertStringToInt()";
            int iNumber = -1;

            try
            {
                iNumber = Convert.ToInt32(strNumber, 10);
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strThisRoutine, ex.Message));
                m_logClass.LogException(string.Format("Offending number: [{0:s}]", strNumber));
            }

            return iNumber;
        }

        public string[] GetDpbPaths(string strKeyOsArchitecture)
        {
            const string strThisRoutine = "GetDpbPath()";
            List<string> strReturnPaths = new List<string>();

            try
            {
                foreach (string strIniSectionLine in m_ifIniFile.IniReadSection(constSection_Devices_INFPath))
                {
                    string[] strParts = strIniSectionLine.Split(new char[] { '=' });
                    // Lines with more than one '=' are skipped, so paths that contain '=' are
                    // never returned.
                    if (strParts.Length == 2)
                    {
                        string strIteratedOsArchitecture = strParts[0].Trim();
                        // Comparison skips commented-out lines IndexOf(";")
                        if (strIteratedOsArchitecture.IndexOf(";") != 0 && strKeyOsArchitecture.StartsWith(strIteratedOsArchitecture, StringComparison.OrdinalIgnoreCase))
                        {
                            string strPath = strParts[1];
                            if (!string.IsNullOrEmpty(strPath))
                            {
                                // There are often duplicate entries - don't add paths more than once
                                bool bAlreadyAdded = false;
                                for (int iPath = 0; iPath < strReturnPaths.Count; iPath++)
                                {
                                    // Duplicate detection uses exact, case-sensitive string
                                    // equality.
                                    if (strPath == strReturnPaths[iPath])
                                        bAlreadyAdded = true;
                                }

                                if (!bAlreadyAdded)
                                    strReturnPaths.Add(strPath);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strThisRoutine, ex.Message));
            }

            return strReturnPaths.ToArray();
        }
    }
}
