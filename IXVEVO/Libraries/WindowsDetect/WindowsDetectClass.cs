/*
 * Identifies the running Windows release, edition and bitness from Win32 version data and reports
 * them as text, logging entry, exit and intermediate findings through the supplied log object.
 * GetOSName calls GetOSFullName, which reads OSVERSIONINFOEX and SYSTEM_INFO once. It then hands
 * them to one per-version helper chosen by the exact major and minor version. Each helper appends
 * to a name string passed by ref and returns whether the edition was fully identified.
 * GetOSDetails and GetOSVersion read the same structures on their own to produce raw value
 * listings, and IsVistaOrLater is set only as a side effect of GetOSDetails. Failures are caught
 * and logged per method, and the caller receives whatever text was built up to that point.
 */
using System;
using IXVEVO.Libraries.TextLog;
using IXVEVO.Libraries.Win32Api;

namespace IXVEVO.Libraries.WindowsDetect
{
    /// <summary>
    /// Class that gets the information about the OS being run
    /// </summary>
    public class WindowsDetectClass
    {
        /// <summary>
        /// Platform identifier compared with dwPlatformId in GetOSFullName; only this platform with
        /// a major version above 4 is routed to the per-version helpers, and everything else gets
        /// the fixed "NT 4.0 or older" text.
        /// </summary>
        private const uint VER_PLATFORM_WIN32_NT = 2;

        /// <summary>
        /// wProductType value that marks a workstation build; the helpers treat any other value as
        /// a server. That choice sets the family text, for example "Windows 7 " versus "Windows 7
        /// Server ", and for 5.2 and 5.0 it decides whether suite bits are examined at all.
        /// </summary>
        private const byte VER_NT_WORKSTATION = 1;

        /// <summary>
        /// Suite flags are single bits of wSuiteMask and are tested with (mask &amp; flag) == flag,
        /// so several can be set at once and the order of the tests picks the winner. A mask of
        /// 0x82 has both the datacenter bit (128) and the enterprise bit (2). Every helper that
        /// checks both tests datacenter first, so that mask is reported as a datacenter edition.
        /// </summary>
        private const ushort VER_SUITE_ENTERPRISE = 2;
        private const ushort VER_SUITE_DATACENTER = 128;
        private const ushort VER_SUITE_PERSONAL = 512;
        private const ushort VER_SUITE_BLADE = 1024;
        private const ushort VER_SUITE_STORAGE_SERVER = 8192;
        private const ushort VER_SUITE_COMPUTE_SERVER = 16384;

        /// <summary>
        /// Product type codes matched against the value GetProductInfo returns. The Windows 8
        /// switch lists all 35 of them and the Windows 7 switch omits the four CORE codes. The
        /// Vista switch also omits every _E code, the three PROFESSIONAL codes and STARTER_N. A
        /// code that a switch lacks lands in its default branch as "UNKNOWN Edition".
        /// </summary>
        private const uint PRODUCT_ULTIMATE = 1;
        private const uint PRODUCT_HOME_BASIC = 2;
        private const uint PRODUCT_HOME_PREMIUM = 3;
        private const uint PRODUCT_ENTERPRISE = 4;
        private const uint PRODUCT_HOME_BASIC_N = 5;
        private const uint PRODUCT_BUSINESS = 6;
        private const uint PRODUCT_STANDARD_SERVER = 7;
        private const uint PRODUCT_DATACENTER_SERVER = 8;
        private const uint PRODUCT_SMALLBUSINESS_SERVER = 9;
        private const uint PRODUCT_ENTERPRISE_SERVER = 10;
        private const uint PRODUCT_STARTER = 11;
        private const uint PRODUCT_DATACENTER_SERVER_CORE = 12;
        private const uint PRODUCT_STANDARD_SERVER_CORE = 13;
        private const uint PRODUCT_ENTERPRISE_SERVER_CORE = 14;
        private const uint PRODUCT_ENTERPRISE_SERVER_IA64 = 15;
        private const uint PRODUCT_BUSINESS_N = 16;
        private const uint PRODUCT_WEB_SERVER = 17;
        private const uint PRODUCT_CLUSTER_SERVER = 18;
        private const uint PRODUCT_SMALLBUSINESS_SERVER_PREMIUM = 25;
        private const uint PRODUCT_HOME_PREMIUM_N = 26;
        private const uint PRODUCT_ENTERPRISE_N = 27;
        private const uint PRODUCT_ULTIMATE_N = 28;
        private const uint PRODUCT_STARTER_N = 47;
        private const uint PRODUCT_PROFESSIONAL = 48;
        private const uint PRODUCT_PROFESSIONAL_N = 49;
        private const uint PRODUCT_STARTER_E = 66;
        private const uint PRODUCT_HOME_BASIC_E = 67;
        private const uint PRODUCT_HOME_PREMIUM_E = 68;
        private const uint PRODUCT_PROFESSIONAL_E = 69;
        private const uint PRODUCT_ENTERPRISE_E = 70;
        private const uint PRODUCT_ULTIMATE_E = 71;
        private const uint PRODUCT_CORE_N = 98;
        private const uint PRODUCT_CORE_COUNTRYSPECIFIC = 99;
        private const uint PRODUCT_CORE_SINGLELANGUAGE = 100;
        private const uint PRODUCT_CORE = 101;

        /// <summary>
        /// Logger stored by the constructor as given. Each text-producing method calls LogRoutineIn
        /// on it before entering its try block, so an exception from that call, including one from
        /// a null logger, reaches the caller instead of being caught.
        /// </summary>
        private LogClass m_logClass;
        /// <summary>
        /// Backing field for IsVistaOrLater; GetOSDetails is the only writer and only ever sets it
        /// to true, so once one call has seen a major version of 6 or more it stays true for the
        /// life of the instance.
        /// </summary>
        private bool m_bIsVistaOrLater;

        /// <summary>
        /// Determines if the OS is Windows Vista or a later version
        /// </summary>
        public bool IsVistaOrLater
        {
            // Returns the cached flag without querying the OS; unless GetOSDetails has already run
            // successfully on this instance, this reads false even on Vista or later.
            get { return m_bIsVistaOrLater; }
        }

        /// <summary>
        /// Constructor method
        /// </summary>
        /// <param name="logClass">Logging class</param>
        public WindowsDetectClass(LogClass logClass)
        {
            // Only stores the logger; no OS query happens here, so construction cannot fail on a
            // Win32 call and the flag behind IsVistaOrLater starts false.
            m_logClass = logClass;
        }

        /// <summary>
        /// Request for the name of the running OS
        /// </summary>
        /// <returns>Name of the OS</returns>
        public string GetOSName()
        {
            // The routine name tags the entry and exit log records and prefixes any exception
            // message, giving log text such as "[GetOSName()] - message".
            string mName = "GetOSName()";
            
            m_logClass.LogRoutineIn(mName);


            // Starts empty so that a failure before GetOSFullName assigns its out value still
            // leaves a defined string to test below.
            string strOSName = "";

            try
            {
                // A true result is returned unchanged. A false result with text marks the name as
                // partial, for example "Microsoft Windows 7 UNKNOWN Edition, 64-bit - [Partial
                // detection]" when the product code is not in the Windows 7 switch. A version that
                // no branch matches, such as 6.3, leaves only "Microsoft " and becomes "Microsoft
                // - [Partial detection]". A false result with no text, which happens when
                // GetVersionEx fails, becomes "Error - No OS detected".
                if (!GetOSFullName(out strOSName))
                {
                    if (!string.IsNullOrEmpty(strOSName))
                        strOSName += " - [Partial detection]";
                    else
                        strOSName = "Error - No OS detected";

                }
            }
            catch (Exception e)
            {
                // GetOSFullName catches its own errors, so this catch sees only what escapes it;
                // the message is logged, the partial and error suffixes are skipped, and the
                // current strOSName is still returned.
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", mName, e.Message));
            }

            // Exit is logged on both the success and the exception path, because the catch does
            // not rethrow.
            m_logClass.LogRoutineOut(mName);

            return strOSName;
        }

        /// <summary>
        /// Request for additional details about the OS
        /// </summary>
        /// <returns>String with setail about the OS</returns>
        public string GetOSDetails()
        {
            // Produces a multi-line listing of raw version values meant for diagnostics rather
            // than display; it is also the only method that updates IsVistaOrLater.
            string mName = "GetOSDetails()";

            m_logClass.LogRoutineIn(mName);


            // Both structures start in their default state; if GetVersionEx fails nothing is
            // appended and an empty string is returned.
            OSVERSIONINFOEX osVersionEx = new OSVERSIONINFOEX();
            SYSTEM_INFO systemInfo = new SYSTEM_INFO();

            string strOSDetails = "";

            try
            {
                // The size field must be set for GetVersionEx to work
                osVersionEx.dwOSVersionInfoSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(osVersionEx);
                
                // Every detail line depends on this call; on failure strOSDetails stays empty and
                // IsVistaOrLater keeps its previous value.
                if (Kernel32Dll.GetVersionEx(ref osVersionEx))
                {
                    // Fills the structure read below for the processor architecture number; its
                    // outcome is not tested before use.
                    Kernel32Dll.GetSystemInfo(ref systemInfo);
                    // The listing begins with a newline so it reads as a separate block when
                    // appended to other text, and each later field sits on its own line, for
                    // example "Version: 6.1.7601" followed by "Service Pack: 1.0".
                    strOSDetails = string.Format("\nRaw OS Values\n");
                    strOSDetails += string.Format("PlatformId: {0:d}\n", osVersionEx.dwPlatformId);
                    strOSDetails += string.Format("Version: {0:d}.{1:d}.{2:d}\n", osVersionEx.dwMajorVersion, osVersionEx.dwMinorVersion, osVersionEx.dwBuildNumber);
                    strOSDetails += string.Format("Service Pack: {0:d}.{1:d}\n", osVersionEx.wServicePackMajor, osVersionEx.wServicePackMinor);

                    // A major version of 6 or any higher value counts, while 5.x leaves the flag
                    // as it was, which is false unless an earlier call set it.
                    if (osVersionEx.dwMajorVersion >= 6)
                        m_bIsVistaOrLater = true;

                    uint type;
                    // The product type line is listed only for major version 6. The &&
                    // short-circuits, so GetProductInfo is not called for other versions, and the
                    // line is left out if it returns false. Unlike the per-version helpers, this
                    // call passes the actual version and service pack numbers from osVersionEx.
                    if(osVersionEx.dwMajorVersion == 6 &&
                       Kernel32Dll.GetProductInfo(osVersionEx.dwMajorVersion,
                                                  osVersionEx.dwMinorVersion,
                                                  osVersionEx.wServicePackMajor,
                                                  osVersionEx.wServicePackMinor,
                                                  out type))

                        strOSDetails += string.Format("Product Type: {0:d}\n", type);

                    // The suite mask is printed in lowercase hex without padding, so a mask of
                    // 0x0110 appears as "Suite Mask: 0x110"; the processor architecture is printed
                    // as its raw decimal number.
                    strOSDetails += string.Format("Suite Mask: 0x{0:x}\n", osVersionEx.wSuiteMask);
                    strOSDetails += string.Format("Processor Architecture: {0:d}\n", systemInfo.o.wProcessorArchitecture);

                    // A nonzero SM_TABLETPC metric marks a Tablet PC. The closing newline is added
                    // after either text, so the listing always ends with a line break.
                    if (User32Dll.GetSystemMetrics(SystemMetrics.SM_TABLETPC) != 0)
                        strOSDetails += "Tablet PC: Yes";
                    else
                        strOSDetails += "Tablet PC = No";

                    strOSDetails += "\n";
                }
            }
            catch (Exception e)
            {
                // An exception partway through leaves the lines already appended in the string, so
                // the caller may get a shortened listing rather than an empty one.
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", mName, e.Message));
            }

            m_logClass.LogRoutineOut(mName);

            return strOSDetails;
        }

        /// <summary>
        /// Request the version of the OS
        /// </summary>
        /// <returns>String with the version</returns>
        public string GetOSVersion()
        {
            // Gives a compact numeric version string, independent of the name detection in
            // GetOSFullName.
            string mName = "GetOSVersion()";

            m_logClass.LogRoutineIn(mName);


            // Only the version structure is needed here, so SYSTEM_INFO is not queried.
            OSVERSIONINFOEX osVersionEx = new OSVERSIONINFOEX();


            string strOSVersion = "";

            try
            {
                // The size field must be set for GetVersionEx to work
                osVersionEx.dwOSVersionInfoSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(osVersionEx);

                // On success the result has the form "major.minor.build SP spmajor.spminor", so
                // version 6.1 build 7601 with service pack 1.0 gives "6.1.7601 SP 1.0". On failure
                // the empty string is returned and no error is logged.
                if (Kernel32Dll.GetVersionEx(ref osVersionEx))
                    strOSVersion = string.Format("{0:d}.{1:d}.{2:d} SP {3:d}.{4:d}", 
                        osVersionEx.dwMajorVersion, 
                        osVersionEx.dwMinorVersion,
                        osVersionEx.dwBuildNumber, 
                        osVersionEx.wServicePackMajor, 
                        osVersionEx.wServicePackMinor);
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", mName, e.Message));
            }

            m_logClass.LogRoutineOut(mName);

            return strOSVersion;
        }

        /// <summary>
        /// Checks if informaiton are running on a 64-bit architeture
        /// </summary>
        /// <returns>true if the thread in which the process exists is running on Wndows x86-64</returns>
        public bool Is64Bit()
        {
            // The check works in two steps. A pointer size of 8 bytes means the process itself is
            // 64-bit, so the OS must be as well. With 4 bytes the process is 32-bit, and the WOW64
            // query decides. Any other pointer size returns false. The || short-circuits, so the
            // WOW64 query and its possible Win32Exception only run for 32-bit processes. Nothing
            // here catches that exception, so it reaches the caller.
            bool bRetVal = false;

            if (IntPtr.Size == 8  //We are running the 64-bit process
                ||
                (IntPtr.Size == 4
                 &&
                 Is32BitProcessOn64BitProcessor()))   //We are running the 32-bit process on the 64-bit processor
    
                bRetVal = true;

            return bRetVal;
        }


        /// <summary>
        /// Uses the Win32 API to get the OS details
        /// </summary>
        /// <param name="strOSName">Full OS description</param>
        /// <returns>true if the OS was fully detected</returns>
        private bool GetOSFullName(out string strOSName)
        {
            // The out name is built in stages: "Microsoft " first, then the helper for the
            // detected version appends family, edition and bitness. The result stays false unless
            // a helper reports success.
            string mName = "GetOSFullName()";

            m_logClass.LogRoutineIn(mName);


            // Assume we can't detect the OS
            bool bFullDetection = false;

            OSVERSIONINFOEX osVersionEx = new OSVERSIONINFOEX();
            SYSTEM_INFO systemInfo = new SYSTEM_INFO();

            // The out parameter is assigned before the try, so the caller always receives a
            // definite string, empty if GetVersionEx fails.
            strOSName = "";

            try
            {
                // The size field must be set for GetVersionEx to work
                osVersionEx.dwOSVersionInfoSize = (uint)
                                               System.Runtime.InteropServices.Marshal.
                                                  SizeOf(osVersionEx);

                // If this call fails nothing is logged as an error; the method simply returns
                // false with an empty name, which GetOSName turns into "Error - No OS detected".
                if (Kernel32Dll.GetVersionEx(ref osVersionEx))
                {
                    // System information is read once here and passed only to the 5.2 helper,
                    // which needs the processor architecture to tell x64 and Itanium editions
                    // apart.
                    Kernel32Dll.GetSystemInfo(ref systemInfo);

                    // Only NT-family systems with major version 5 or above take the detailed path.
                    // Everything else, including NT 4 or any other platform id, gets the fixed
                    // text below and a false result, so GetOSName reports "Microsoft Windows NT
                    // 4.0 or older - [Partial detection]".
                    if ((osVersionEx.dwPlatformId ==
                         VER_PLATFORM_WIN32_NT) &&
                        (osVersionEx.dwMajorVersion > 4))
                    {
                        // Every name the helpers build begins with this prefix; they append to it
                        // through their ref parameter.
                        strOSName = "Microsoft ";

                        // The raw version fields are logged before dispatch, so a version that no
                        // branch matches can still be diagnosed from the log.
                        m_logClass.LogStatus(string.Format("PlatformId: [{0:d}]",
                                                         (int)osVersionEx.dwPlatformId));
                        m_logClass.LogStatus(string.Format("Windows Major Version: [{0:d}]",
                                                         (int)osVersionEx.dwMajorVersion));
                        m_logClass.LogStatus(string.Format("Windows Minor Version: [{0:d}]",
                                                         (int)osVersionEx.dwMinorVersion));
                        m_logClass.LogStatus(string.Format("Windows Build Number: [{0:d}]",
                                                         (int)osVersionEx.dwBuildNumber));
                        m_logClass.LogStatus(string.Format("Service Pack Major: [{0:d}]",
                                                         (int)osVersionEx.wServicePackMajor));
                        m_logClass.LogStatus(string.Format("Service Pack Minor: [{0:d}]",
                                                         (int)osVersionEx.wServicePackMinor));

                        // Dispatch is on the exact major.minor pair, and the pairs cannot overlap,
                        // so the order of the branches does not affect the result. A major of 5 or
                        // 6 with another minor, or any major above 6, matches no branch. In that
                        // case the name stays "Microsoft " and false is returned.
                        if (osVersionEx.dwMajorVersion == 6 &&
                            osVersionEx.dwMinorVersion == 2)
                        {
                            
                            // Helpers receive the name by ref and append to it; each returns true
                            // only when it has identified the edition.
                            bFullDetection = GetWindows8Details(ref strOSName, osVersionEx);
                        }
                        else if (osVersionEx.dwMajorVersion == 6 &&
                            osVersionEx.dwMinorVersion == 1)
                        {
                            
                            bFullDetection = GetWindows7Details(ref strOSName, osVersionEx);
                        }
                        else if (osVersionEx.dwMajorVersion == 6 &&
                            osVersionEx.dwMinorVersion == 0)
                        {
                            
                            bFullDetection = GetWindowsVistaDetails(ref strOSName, osVersionEx);
                        }
                        else if (osVersionEx.dwMajorVersion == 5 &&
                            osVersionEx.dwMinorVersion == 2)
                        {

                            // This is the only helper that takes the SYSTEM_INFO, because it
                            // chooses editions by processor architecture as well as by suite bits.
                            bFullDetection = GetWindowsFiveTwoDetails(ref strOSName,
                                osVersionEx,
                                systemInfo);
                        }
                        else if (osVersionEx.dwMajorVersion == 5 &&
                            osVersionEx.dwMinorVersion == 1)
                        {

                            bFullDetection = GetWindowsXPDetails(ref strOSName, osVersionEx);
                        }
                        else if (osVersionEx.dwMajorVersion == 5 &&
                            osVersionEx.dwMinorVersion == 0)
                        {

                            bFullDetection = GetWindows2000Details(ref strOSName, osVersionEx);
                        }
                    }
                    else
                        strOSName = "Microsoft Windows NT 4.0 or older";
                }
            }
            catch (Exception e)
            {
                // Helpers catch exceptions inside their own try blocks, but their opening
                // LogRoutineIn call sits outside it. An exception from that call, or from the
                // version calls here, lands in this catch, and strOSName keeps whatever was
                // appended before it.
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", mName, e.Message));
            }

            m_logClass.LogRoutineOut(mName);

            return bFullDetection;
        }

        /// <summary>
        /// Assumes we already have started detecting windows and the values passed exist
        /// </summary>
        /// <param name="strOSName">Last detected OS name</param>
        /// <param name="osvi">OSVersionInfo</param>
        /// <returns>true if operartion succedded</returns>
        private bool GetWindows8Details(ref string strOSName, OSVERSIONINFOEX osvi)
        {
            string mName = "GetWindows8Details()";

            m_logClass.LogRoutineIn(mName);


            // Assume we can't detect the OS
            bool bFullDetection = false;

            try
            {
                // The version is checked again even though GetOSFullName dispatches on the same
                // values; if this helper is called with any other version it appends nothing and
                // returns false.
                if (osvi.dwMajorVersion == 6 && osvi.dwMinorVersion == 2)
                {
                    m_logClass.LogStatus(string.Format("Windows Version: {0:d}.{1:d}",
                                                     osvi.dwMajorVersion,
                                                     osvi.dwMinorVersion));
                    
                    // The product type only chooses the family text: a workstation gets "Windows 8
                    // " and any other type gets "Windows 8 Server ". The trailing space separates
                    // the family from the edition appended below.
                    if (osvi.wProductType == VER_NT_WORKSTATION)
                    {
                        m_logClass.LogStatus(string.Format("NT Workstation: [Yes]"));
                        strOSName += "Windows 8 ";
                    }
                    else
                    {
                        m_logClass.LogStatus(string.Format("NT Workstation: [No]"));
                        strOSName += "Windows 8 Server ";
                    }

                    m_logClass.LogStatus(string.Format("Detection: {0:s}", strOSName));

                    uint type;
                    // The edition is read with fixed arguments 6.2 and service pack 0.0, not with
                    // the fields in osvi. If GetProductInfo returns false, neither edition nor
                    // bitness is appended, so the name ends at "Windows 8 " and the method returns
                    // false.
                    if (Kernel32Dll.GetProductInfo(6, 2, 0, 0, out type))
                    {
                        m_logClass.LogStatus(string.Format("ProductInfoType: {0:d}", type));
                        // Each known code appends its edition text and sets full detection.
                        // Variant codes map to the same text as their base edition, so code 27
                        // (PRODUCT_ENTERPRISE_N) and code 4 (PRODUCT_ENTERPRISE) both give
                        // "Enterprise Edition". Unknown codes append "UNKNOWN Edition" and leave
                        // the result false.
                        switch (type)
                        {
                            case PRODUCT_ULTIMATE:
                                strOSName += "Ultimate Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_ULTIMATE_N:
                                strOSName += "Ultimate Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_ULTIMATE_E:
                                strOSName += "Ultimate Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_HOME_PREMIUM:
                                strOSName += "Home Premium Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_HOME_PREMIUM_N:
                                strOSName += "Home Premium Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_HOME_PREMIUM_E:
                                strOSName += "Home Premium Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_HOME_BASIC:
                                strOSName += "Home Basic Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_HOME_BASIC_N:
                                strOSName += "Home Basic Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_HOME_BASIC_E:
                                strOSName += "Home Basic Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_ENTERPRISE:
                                strOSName += "Enterprise Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_ENTERPRISE_E:
                                strOSName += "Enterprise Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_ENTERPRISE_N:
                                strOSName += "Enterprise Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_BUSINESS:
                                strOSName += "Business Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_BUSINESS_N:
                                strOSName += "Business Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_PROFESSIONAL:
                                strOSName += "Professional Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_PROFESSIONAL_E:
                                strOSName += "Professional Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_PROFESSIONAL_N:
                                strOSName += "Professional Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_STARTER:
                                strOSName += "Starter Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_STARTER_E:
                                strOSName += "Starter Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_STARTER_N:
                                strOSName += "Starter Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_CLUSTER_SERVER:
                                strOSName += "Cluster Server Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_DATACENTER_SERVER:
                                strOSName += "Datacenter Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_DATACENTER_SERVER_CORE:
                                strOSName += "Datacenter Edition (core installation)";
                                bFullDetection = true;
                                break;
                            case PRODUCT_ENTERPRISE_SERVER:
                                strOSName += "Enterprise Server Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_ENTERPRISE_SERVER_CORE:
                                strOSName += "Enterprise Server Edition (core installation)";
                                bFullDetection = true;
                                break;
                            case PRODUCT_ENTERPRISE_SERVER_IA64:
                                strOSName += "Enterprise Server Edition for Itanium-based Systems";
                                bFullDetection = true;
                                break;
                            case PRODUCT_SMALLBUSINESS_SERVER:
                                strOSName += "Small Business Server Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_SMALLBUSINESS_SERVER_PREMIUM:
                                strOSName += "Small Business Server Premium Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_STANDARD_SERVER:
                                strOSName += "Standard Server Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_STANDARD_SERVER_CORE:
                                strOSName += "Standard Server Edition (core installation)";
                                bFullDetection = true;
                                break;
                            case PRODUCT_WEB_SERVER:
                                strOSName += "Web Server Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_CORE:
                                strOSName += "Core Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_CORE_N:
                                strOSName += "Core Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_CORE_COUNTRYSPECIFIC:
                                strOSName += "Core Country Specific Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_CORE_SINGLELANGUAGE:
                                strOSName += "Core Single Language Edition";
                                bFullDetection = true;
                                break;
                            default:
                                // The unknown case still goes on to the bitness suffix, so
                                // GetOSName would show a name such as "Microsoft Windows 8 UNKNOWN
                                // Edition, 32-bit - [Partial detection]".
                                strOSName += "UNKNOWN Edition";
                                break;
                        }

                        m_logClass.LogStatus(string.Format("Detection: {0:s}", strOSName));

                        // Bitness is appended after the edition. Is64Bit can throw for a 32-bit
                        // process when the WOW64 query fails. The catch below logs that, and
                        // because bFullDetection was already set in the switch, the method then
                        // returns true with a name that lacks the bitness suffix.
                        if (Is64Bit())
                            strOSName += ", 64-bit";
                        else
                            strOSName += ", 32-bit";

                        m_logClass.LogStatus(string.Format("Final detection : {0:s}", strOSName));
                    }
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", mName, e.Message));
            }

            m_logClass.LogRoutineOut(mName);

            // The return value only reports whether the edition was recognised; the name goes back
            // through the ref parameter in every case, including after an exception.
            return bFullDetection;
        }

        /// <summary>
        /// Assumes we already have started detecting windows and the values passed exist
        /// </summary>
        /// <param name="strOSName">Last detected OS name</param>
        /// <param name="osvi">OSVersionInfo</param>
        /// <returns>true if operartion succedded</returns>
        private bool GetWindows7Details(ref string strOSName, OSVERSIONINFOEX osvi)
        {
            string mName = "GetWindows7Details()";

            m_logClass.LogRoutineIn(mName);


            // Assume we can't detect the OS
            bool bFullDetection = false;

            try
            {
                // Same guard as the other helpers: a version other than 6.1 leaves strOSName
                // untouched and returns false.
                if (osvi.dwMajorVersion == 6 && osvi.dwMinorVersion == 1)
                {
                    m_logClass.LogStatus(string.Format("Windows Version: {0:d}.{1:d}",
                                                     osvi.dwMajorVersion,
                                                     osvi.dwMinorVersion));
                    // A workstation is named "Windows 7 " and any server product type becomes
                    // "Windows 7 Server "; the edition is appended directly after the trailing
                    // space.
                    if (osvi.wProductType == VER_NT_WORKSTATION)
                    {
                        m_logClass.LogStatus(string.Format("NT Workstation: [Yes]"));
                        strOSName += "Windows 7 ";
                    }
                    else
                    {
                        m_logClass.LogStatus(string.Format("NT Workstation: [No]"));
                        strOSName += "Windows 7 Server ";
                    }

                    m_logClass.LogStatus(string.Format("Detection: {0:s}", strOSName));

                    uint type;
                    // Queried with fixed arguments 6.1 and service pack 0.0. If the call fails,
                    // the name stops after the family text and false is returned.
                    if (Kernel32Dll.GetProductInfo(6, 1, 0, 0, out type))
                    {
                        m_logClass.LogStatus(string.Format("ProductInfoType: {0:d}", type));

                        // This switch has no case for the four CORE product codes, so on this
                        // branch they fall to the default and are reported as "UNKNOWN Edition"
                        // with a false result.
                        switch (type)
                        {
                            case PRODUCT_ULTIMATE:
                                strOSName += "Ultimate Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_ULTIMATE_N:
                                strOSName += "Ultimate Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_ULTIMATE_E:
                                strOSName += "Ultimate Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_HOME_PREMIUM:
                                strOSName += "Home Premium Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_HOME_PREMIUM_N:
                                strOSName += "Home Premium Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_HOME_PREMIUM_E:
                                strOSName += "Home Premium Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_HOME_BASIC:
                                strOSName += "Home Basic Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_HOME_BASIC_N:
                                strOSName += "Home Basic Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_HOME_BASIC_E:
                                strOSName += "Home Basic Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_ENTERPRISE:
                                strOSName += "Enterprise Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_ENTERPRISE_E:
                                strOSName += "Enterprise Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_ENTERPRISE_N:
                                strOSName += "Enterprise Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_BUSINESS:
                                strOSName += "Business Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_BUSINESS_N:
                                strOSName += "Business Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_PROFESSIONAL:
                                strOSName += "Professional Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_PROFESSIONAL_E:
                                strOSName += "Professional Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_PROFESSIONAL_N:
                                strOSName += "Professional Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_STARTER:
                                strOSName += "Starter Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_STARTER_E:
                                strOSName += "Starter Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_STARTER_N:
                                strOSName += "Starter Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_CLUSTER_SERVER:
                                strOSName += "Cluster Server Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_DATACENTER_SERVER:
                                strOSName += "Datacenter Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_DATACENTER_SERVER_CORE:
                                strOSName += "Datacenter Edition (core installation)";
                                bFullDetection = true;
                                break;
                            case PRODUCT_ENTERPRISE_SERVER:
                                strOSName += "Enterprise Server Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_ENTERPRISE_SERVER_CORE:
                                strOSName += "Enterprise Server Edition (core installation)";
                                bFullDetection = true;
                                break;
                            case PRODUCT_ENTERPRISE_SERVER_IA64:
                                strOSName += "Enterprise Server Edition for Itanium-based Systems";
                                bFullDetection = true;
                                break;
                            case PRODUCT_SMALLBUSINESS_SERVER:
                                strOSName += "Small Business Server Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_SMALLBUSINESS_SERVER_PREMIUM:
                                strOSName += "Small Business Server Premium Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_STANDARD_SERVER:
                                strOSName += "Standard Server Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_STANDARD_SERVER_CORE:
                                strOSName += "Standard Server Edition (core installation)";
                                bFullDetection = true;
                                break;
                            case PRODUCT_WEB_SERVER:
                                strOSName += "Web Server Edition";
                                bFullDetection = true;
                                break;
                            default:
                                strOSName += "UNKNOWN Edition";
                                break;
                        }
                        m_logClass.LogStatus(string.Format("Detection: {0:s}", strOSName));

                        // As in the Windows 8 helper, an exception from the WOW64 query is caught
                        // below after bFullDetection may already have been set to true.
                        if (Is64Bit())
                            strOSName += ", 64-bit";
                        else
                            strOSName += ", 32-bit";

                        m_logClass.LogStatus(string.Format("Final detection : {0:s}", strOSName));
                    }
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", mName, e.Message));
            }

            m_logClass.LogRoutineOut(mName);

            return bFullDetection;
        }

        /// <summary>
        /// Assumes we already have started detecting windows and the values passed exist
        /// </summary>
        /// <param name="strOSName">Last detected OS name</param>
        /// <param name="osvi">OSVersionInfo</param>
        /// <returns>true if operartion succedded</returns>
        private bool GetWindowsVistaDetails(ref string strOSName, OSVERSIONINFOEX osvi)
        {
            string mName = "GetWindowsVistaDetails()";

            m_logClass.LogRoutineIn(mName);


            // Assume we can't detect the OS
            bool bFullDetection = false;

            try
            {
                // Re-checks 6.0 so that a call with any other version appends nothing and returns
                // false.
                if (osvi.dwMajorVersion == 6 && osvi.dwMinorVersion == 0)
                {
                    m_logClass.LogStatus(string.Format("Windows Version: {0:d}.{1:d}",
                                                     osvi.dwMajorVersion,
                                                     osvi.dwMinorVersion));
                    // Unlike the other 6.x helpers, a non-workstation product type is named
                    // "Windows Server 2008 " rather than a server variant of the client name.
                    if (osvi.wProductType == VER_NT_WORKSTATION)
                    {
                        m_logClass.LogStatus(string.Format("NT Workstation: [Yes]"));
                        strOSName += "Windows Vista ";
                    }
                    else
                    {
                        m_logClass.LogStatus(string.Format("NT Workstation: [No]"));
                        strOSName += "Windows Server 2008 ";
                    }

                    m_logClass.LogStatus(string.Format("Detection: {0:s}", strOSName));

                    uint type;
                    // Uses fixed arguments 6.0 and service pack 0.0; a false return skips edition
                    // and bitness and keeps the result false.
                    if (Kernel32Dll.GetProductInfo(6, 0, 0, 0, out type))
                    {
                        m_logClass.LogStatus(string.Format("ProductInfoType: {0:d}", type));
                        // This is the narrowest of the three product switches. Every _E code, the
                        // PROFESSIONAL codes, STARTER_N and the CORE codes are not listed. So code
                        // 48 here yields "UNKNOWN Edition" and a false result, while the Windows 7
                        // switch would name it "Professional Edition".
                        switch (type)
                        {
                            case PRODUCT_ULTIMATE:
                                strOSName += "Ultimate Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_ULTIMATE_N:
                                strOSName += "Ultimate Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_HOME_PREMIUM:
                                strOSName += "Home Premium Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_HOME_PREMIUM_N:
                                strOSName += "Home Premium Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_HOME_BASIC:
                                strOSName += "Home Basic Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_HOME_BASIC_N:
                                strOSName += "Home Basic Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_ENTERPRISE:
                                strOSName += "Enterprise Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_ENTERPRISE_N:
                                strOSName += "Enterprise Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_BUSINESS:
                                strOSName += "Business Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_BUSINESS_N:
                                strOSName += "Business Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_STARTER:
                                strOSName += "Starter Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_CLUSTER_SERVER:
                                strOSName += "Cluster Server Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_DATACENTER_SERVER:
                                strOSName += "Datacenter Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_DATACENTER_SERVER_CORE:
                                strOSName += "Datacenter Edition (core installation)";
                                bFullDetection = true;
                                break;
                            case PRODUCT_ENTERPRISE_SERVER:
                                strOSName += "Enterprise Server Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_ENTERPRISE_SERVER_CORE:
                                strOSName += "Enterprise Server Edition (core installation)";
                                bFullDetection = true;
                                break;
                            case PRODUCT_ENTERPRISE_SERVER_IA64:
                                strOSName += "Enterprise Server Edition for Itanium-based Systems";
                                bFullDetection = true;
                                break;
                            case PRODUCT_SMALLBUSINESS_SERVER:
                                strOSName += "Small Business Server Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_SMALLBUSINESS_SERVER_PREMIUM:
                                strOSName += "Small Business Server Premium Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_STANDARD_SERVER:
                                strOSName += "Standard Server Edition";
                                bFullDetection = true;
                                break;
                            case PRODUCT_STANDARD_SERVER_CORE:
                                strOSName += "Standard Server Edition (core installation)";
                                bFullDetection = true;
                                break;
                            case PRODUCT_WEB_SERVER:
                                strOSName += "Web Server Edition";
                                bFullDetection = true;
                                break;
                            default:
                                strOSName += "UNKNOWN Edition";
                                break;
                        }

                        m_logClass.LogStatus(string.Format("Detection: {0:s}", strOSName));

                        // The bitness suffix is appended even for an unknown edition, giving names
                        // such as "Microsoft Windows Server 2008 UNKNOWN Edition, 64-bit".
                        if (Is64Bit())
                            strOSName += ", 64-bit";
                        else
                            strOSName += ", 32-bit";

                        m_logClass.LogStatus(string.Format("Final detection : {0:s}", strOSName));
                    }
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", mName, e.Message));
            }

            m_logClass.LogRoutineOut(mName);

            return bFullDetection;
        }

        /// <summary>
        /// Assumes we already have started detecting windows and the values passed exist
        /// </summary>
        /// <param name="strOSName">Last detected OS name</param>
        /// <param name="osvi">OSVersionInfo</param>
        /// <param name="si">SystemInfo</param>
        /// <returns>true if operartion succedded</returns>
        private bool GetWindowsFiveTwoDetails(ref string strOSName, OSVERSIONINFOEX osvi, SYSTEM_INFO si)
        {
            string mName = "GetWindowsFiveTwoDetails()";

            m_logClass.LogRoutineIn(mName);


            // Becomes true once an edition has been appended, or for any workstation product type
            // through the final else, whatever name was produced.
            bool bFullDetection = false;

            try
            {
                // Re-checks 5.2 so that a call with any other version appends nothing and returns
                // false.
                if (osvi.dwMajorVersion == 5 && osvi.dwMinorVersion == 2)
                {
                    // The chain below picks the family name in priority order: a nonzero
                    // SM_SERVERR2 metric, then the storage server suite bit (8192), then a
                    // workstation product type, and only then plain Windows Server 2003. The first
                    // two branches do not look at the product type, so the server edition block
                    // further down still runs for them. An R2 system on AMD64 with the datacenter
                    // bit therefore ends as "Microsoft Windows Server 2003 R2, Datacenter x64
                    // Edition".
                    m_logClass.LogStatus(string.Format("Windows Version: {0:d}.{1:d}",
                                                     osvi.dwMajorVersion,
                                                     osvi.dwMinorVersion));

                    // Check what product of Windows 2003 is running
                    if (User32Dll.GetSystemMetrics(SystemMetrics.SM_SERVERR2) != 0)
                        strOSName += "Windows Server 2003 R2, ";

                    else if ((osvi.wSuiteMask & VER_SUITE_STORAGE_SERVER) == VER_SUITE_STORAGE_SERVER)
                        strOSName += "Windows Storage Server 2003 ";
                    else if (osvi.wProductType == VER_NT_WORKSTATION)
                    {
                        // For a workstation on 5.2, only an AMD64 processor architecture adds a
                        // name. Any other architecture only logs warnings, so the name stays
                        // "Microsoft ", and the method still returns true through the final else.
                        m_logClass.LogStatus(string.Format("NT Workstation: [Yes]"));

                        if (si.o.wProcessorArchitecture == (ushort)PROCESSOR_ARCHITECTURE.AMD64)
                            strOSName += "Windows XP Professional x64 Edition";
                        else
                        {
                            m_logClass.LogWarning("64-bit processor architecture not detected");
                            m_logClass.LogWarning("No alternative available");
                        }
                    }
                    else
                        strOSName += "Windows Server 2003, ";

                    // The family text logged here already ends with ", " or a space, so the
                    // edition can be appended directly.
                    m_logClass.LogStatus(string.Format("Detection: {0:s}", strOSName));

                    // Edition selection covers every non-workstation product type, including the
                    // R2 and storage server families chosen above.
                    if (osvi.wProductType != VER_NT_WORKSTATION)
                    {
                        m_logClass.LogStatus(string.Format("NT Workstation: [No]"));

                        // Itanium systems have only two recognised editions. If neither the
                        // datacenter nor the enterprise bit is set, nothing is appended and the
                        // result stays false, so GetOSName marks the name as partial.
                        if (si.o.wProcessorArchitecture == (ushort)PROCESSOR_ARCHITECTURE.IA64)
                        {
                            m_logClass.LogStatus(string.Format("Processor architecture: IA64"));

                            if ((osvi.wSuiteMask & VER_SUITE_DATACENTER) == VER_SUITE_DATACENTER)
                            {
                                strOSName += "Datacenter Edition for Itanium-based Systems";
                                bFullDetection = true;
                            }
                            else if ((osvi.wSuiteMask & VER_SUITE_ENTERPRISE) == VER_SUITE_ENTERPRISE)
                            {
                                strOSName += "Enterprise Edition for Itanium-based Systems";
                                bFullDetection = true;
                            }
                        }
                        else if (si.o.wProcessorArchitecture ==
                            (ushort)PROCESSOR_ARCHITECTURE.AMD64)
                        {
                            // On AMD64 every path sets full detection: the datacenter bit is
                            // tested first, then the enterprise bit, and Standard is used
                            // otherwise.
                            m_logClass.LogStatus(string.Format("Processor architecture: AMD64"));

                            if ((osvi.wSuiteMask & VER_SUITE_DATACENTER) == VER_SUITE_DATACENTER)
                            {
                                strOSName += "Datacenter x64 Edition";
                                bFullDetection = true;
                            }
                            else if ((osvi.wSuiteMask & VER_SUITE_ENTERPRISE) == VER_SUITE_ENTERPRISE)
                            {
                                strOSName += "Enterprise x64 Edition";
                                bFullDetection = true;
                            }
                            else
                            {
                                strOSName += "Standard x64 Edition";
                                bFullDetection = true;
                            }
                        }
                        else
                        {
                            // For any other architecture the suite bits are tested in a fixed
                            // order: compute server (16384), datacenter (128), enterprise (2),
                            // then blade (1024). The first set bit decides, so a mask with both
                            // the blade and enterprise bits gives "Enterprise Edition". With none
                            // of them set the edition is Standard.
                            m_logClass.LogStatus(string.Format("Processor architecture neither IA64 or AMD64"));

                            if ((osvi.wSuiteMask & VER_SUITE_COMPUTE_SERVER) == VER_SUITE_COMPUTE_SERVER)
                            {
                                strOSName += "Compute Cluster Edition";
                                bFullDetection = true;
                            }
                            else if ((osvi.wSuiteMask & VER_SUITE_DATACENTER) == VER_SUITE_DATACENTER)
                            {
                                strOSName += "Datacenter Edition";
                                bFullDetection = true;
                            }
                            else if ((osvi.wSuiteMask & VER_SUITE_ENTERPRISE) == VER_SUITE_ENTERPRISE)
                            {
                                strOSName += "Enterprise Edition";
                                bFullDetection = true;
                            }
                            else if ((osvi.wSuiteMask & VER_SUITE_BLADE) == VER_SUITE_BLADE)
                            {
                                strOSName += "Web Edition";
                                bFullDetection = true;
                            }
                            else
                            {
                                strOSName += "Standard Edition";
                                bFullDetection = true;
                            }
                        }
                    }
                    else
                        bFullDetection = true;

                    // Logged whether or not detection was full, so the log shows the partial name
                    // as well.
                    m_logClass.LogStatus(string.Format("Final detection : {0:s}", strOSName));
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", mName, e.Message));
            }

            m_logClass.LogRoutineOut(mName);

            return bFullDetection;
        }

        /// <summary>
        /// Assumes we already have started detecting windows and the values passed exist
        /// </summary>
        /// <param name="strOSName">Last detected OS name</param>
        /// <param name="osvi">OSVersionInfo</param>
        /// <returns>true if operartion succedded</returns>
        private bool GetWindowsXPDetails(ref string strOSName, OSVERSIONINFOEX osvi)
        {
            string mName = "GetWindowsXPDetails()";

            m_logClass.LogRoutineIn(mName);


            // Assume we can't detect the OS
            bool bFullDetection = false;

            try
            {
                // Re-checks 5.1 so that a call with any other version appends nothing and returns
                // false.
                if (osvi.dwMajorVersion == 5 && osvi.dwMinorVersion == 1)
                {
                    m_logClass.LogStatus(string.Format("Windows Version: {0:d}.{1:d}",
                                                     osvi.dwMajorVersion,
                                                     osvi.dwMinorVersion));

                    // The family text is appended before any edition test, so even if
                    // GetSystemMetrics throws, the name already carries "Windows XP ".
                    strOSName += "Windows XP ";

                    // Tests run in priority order and the first match wins: a nonzero SM_TABLETPC
                    // metric, then a nonzero SM_MEDIACENTER metric, then the personal suite bit
                    // (512); anything else is Professional. Every branch sets full detection, so a
                    // matching 5.1 version returns true unless an exception interrupts the checks.
                    if (User32Dll.GetSystemMetrics(SystemMetrics.SM_TABLETPC) != 0)
                    {
                        strOSName += "Tablet PC Edition";
                        bFullDetection = true;
                    }
                    else if (User32Dll.GetSystemMetrics(SystemMetrics.SM_MEDIACENTER) != 0)
                    {
                        strOSName += "Media Center Edition";
                        bFullDetection = true;
                    }
                    else if ((osvi.wSuiteMask & VER_SUITE_PERSONAL) == VER_SUITE_PERSONAL)
                    {
                        strOSName += "Home Edition";
                        bFullDetection = true;
                    }
                    else
                    {
                        strOSName += "Professional";
                        bFullDetection = true;
                    }

                    m_logClass.LogStatus(string.Format("Final detection : {0:s}", strOSName));
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", mName, e.Message));
            }

            m_logClass.LogRoutineOut(mName);

            return bFullDetection;
        }

        /// <summary>
        /// Assumes we already have started detecting windows and the values passed exist
        /// </summary>
        /// <param name="strOSName">Last detected OS name</param>
        /// <param name="osvi">OSVersionInfo</param>
        /// <returns>true if operartion succedded</returns>
        private bool GetWindows2000Details(ref string strOSName, OSVERSIONINFOEX osvi)
        {
            string mName = "GetWindows2000Details()";

            m_logClass.LogRoutineIn(mName);


            // Assume we can't detect the OS
            bool bFullDetection = false;

            try
            {
                // Re-checks 5.0 so that a call with any other version appends nothing and returns
                // false.
                if (osvi.dwMajorVersion == 5 && osvi.dwMinorVersion == 0)
                {
                    m_logClass.LogStatus(string.Format("Windows Version: {0:d}.{1:d}",
                                                     osvi.dwMajorVersion,
                                                     osvi.dwMinorVersion));

                    strOSName += "Windows 2000 ";

                    // A workstation is always Professional. For servers the datacenter bit is
                    // tested before the enterprise bit, so a mask carrying both (0x82) yields
                    // "Datacenter Server", and a mask with neither gives plain "Server". Every
                    // branch sets full detection.
                    if (osvi.wProductType == VER_NT_WORKSTATION)
                    {
                        strOSName += "Professional";
                        bFullDetection = true;
                    }
                    else
                    {
                        if ((osvi.wSuiteMask & VER_SUITE_DATACENTER) == VER_SUITE_DATACENTER)
                        {
                            strOSName += "Datacenter Server";
                            bFullDetection = true;
                        }
                        else if ((osvi.wSuiteMask & VER_SUITE_ENTERPRISE) == VER_SUITE_ENTERPRISE)
                        {
                            strOSName += "Advanced Server";
                            bFullDetection = true;
                        }
                        else
                        {
                            strOSName += "Server";
                            bFullDetection = true;
                        }
                    }
                    m_logClass.LogStatus(string.Format("Final detection : {0:s}", strOSName));
                }
            }
            catch (Exception e)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", mName, e.Message));
            }

            m_logClass.LogRoutineOut(mName);

            return bFullDetection;
        }

        /// <summary>
        /// Determines if the process is 32-bit
        /// </summary>
        /// <returns>true if the thread in which the process exists is running on Wndows x86-64</returns>
        private bool Is32BitProcessOn64BitProcessor()
        {
            // Checks the current process through its handle with IsWow64Process; the flag comes
            // back true when a 32-bit process runs under WOW64 on 64-bit Windows.
            System.Diagnostics.Process p = System.Diagnostics.Process.GetCurrentProcess();
            bool isWow64 = false;

            // A false return from the API becomes a Win32Exception that this method does not
            // catch. Is64Bit passes it on as well, so it ends up logged by the catch of whichever
            // helper asked for the bitness.
            if (!Kernel32Dll.IsWow64Process(p.Handle, ref isWow64))
                throw new System.ComponentModel.Win32Exception();

            // Only reached when the query succeeded, so the value reflects the OS answer rather
            // than the false it was initialised with.
            return isWow64;
        }
    }
}
