/*
 * Reads machine identity (manufacturer, system id, family, model, serial number, BIOS dates and
 * versions) plus the component's own version strings through a COM interop class from hputilsLib.
 * The constructor first fetches the manufacturer and, only when it exactly matches constCompany or
 * constCompany2, fetches the other nine values; otherwise they stay empty. Every fetch goes
 * through GetCapabilityValue, which turns null, non-string and failed results into an empty string
 * after logging. Values are captured once at construction and the properties expose them
 * read-only, so none of them ever returns null.
 */
using System;
using hputilsLib;
using IXVEVO.Libraries.TextLog;

namespace SoftwareDownloadManager
{
    public class CynotroCaslWrapper
    {
        #region Private Constants

        private const string constCompany = "MellaDor";
        private const string constCompany2 = "HP";

        #endregion

        #region Member Variables

        private LogClass m_logClass;
        private string m_strFileVersion = "";
        private string m_strVersion = "";
        private string m_strManufacturer = "";
        private string m_strCynotroSystemId = "";
        private string m_strCynotroFamily = "";
        private string m_strCynotroModelName = "";
        private string m_strSerialNumber = "";
        private string m_strBIOSReleaseDate = "";
        private string m_strBIOSVersionLong = "";
        private string m_strBIOSVersionShort = "";

        #endregion

        #region Properties

        public string FileVersion
        {
            get { return m_strFileVersion; }
        }

        public string Version
        {
            get { return m_strVersion; }
        }

        public string Manufacturer
        {
            get { return m_strManufacturer; }
        }

        public string CynotroSystemId
        {
            get { return m_strCynotroSystemId; }
        }

        public string CynotroFamily
        {
            get { return m_strCynotroFamily; }
        }

        public string CynotroModelName
        {
            get { return m_strCynotroModelName; }
        }

        public string SerialNumber
        {
            get { return m_strSerialNumber; }
        }

        public string BIOSReleaseDate
        {
            get { return m_strBIOSReleaseDate; }
        }

        public string BIOSVersionLong
        {
            get { return m_strBIOSVersionLong; }
        }

        public string BIOSVersionShort
        {
            get { return m_strBIOSVersionShort; }
        }

        #endregion

        #region Routines

        /// <summary>
        /// All reads happen here; no later call refreshes them, so a new instance is needed to pick
        /// up changed values.
        /// </summary>
        public CynotroCaslWrapper(LogClass logClass)
        {
            string strRoutine = "CynotroCaslWrapper()";

            m_logClass = logClass;
            try
            {
                // Fetched first because it decides whether the remaining values are read at all.
                m_strManufacturer = GetCapabilityValue(Capability.Manufacturer);

                if (!string.IsNullOrEmpty(m_strManufacturer))
                {
                    // Exact, case-sensitive match against either constant; any other manufacturer
                    // leaves all other properties as empty strings.
                    if ((m_strManufacturer == constCompany) || (m_strManufacturer == constCompany2))
                    {
                        m_strFileVersion = GetCapabilityValue(Capability.FileVersion);
                        m_strVersion = GetCapabilityValue(Capability.Version);

                        m_strCynotroSystemId = GetCapabilityValue(Capability.MachineID);
                        m_strCynotroFamily = GetCapabilityValue(Capability.Family);
                        m_strCynotroModelName = GetCapabilityValue(Capability.ModelName);
                        m_strSerialNumber = GetCapabilityValue(Capability.SerialNumber);
                        m_strBIOSReleaseDate = GetCapabilityValue(Capability.BIOSReleaseDate);
                        m_strBIOSVersionLong = GetCapabilityValue(Capability.BIOSVersionLong);
                        m_strBIOSVersionShort = GetCapabilityValue(Capability.BIOSVersionShort);
                    }
                }
            }
            catch (Exception exception)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, exception.Message));
            }
        }

        /// <summary>
        /// Takes one of the Capability constants as the key and returns its string value, or an
        /// empty string when the call fails, returns null or returns another type. Errors are
        /// logged rather than thrown, so callers cannot tell an empty value from a failed read.
        /// </summary>
        private string GetCapabilityValue(string strCapabilityName)
        {
            string strRoutine = "GetCapabilityValue()";
            string strCapabilityValue = "";

            try
            {
                // A new COM instance is created for every call, so each value is fetched
                // independently. The interop class carries the component's CLSID.
                CaslCommand casl = new CaslCommandClass();

                object ReturnValue = null;
                // The value comes back through an out parameter typed object, so its runtime type
                // must be checked before use.
                casl.Get(strCapabilityName, out ReturnValue);

                if (ReturnValue != null)
                {
                    // Compares the full type name, which matches only an exact System.String.
                    if (ReturnValue.GetType().ToString() == "System.String")
                    {
                        strCapabilityValue = ReturnValue.ToString();
                    }
                    else
                    {
                        m_logClass.LogError(string.Format("Data type of object returned by HP CASL Command.Get() was not a System.String"));
                    }
                }
                else
                {
                    m_logClass.LogError(string.Format("Data returned by HP CASL Command.Get() routine was null"));
                }
            }
            catch (Exception exception)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strRoutine, exception.Message));
            }

            return strCapabilityValue;
        }

        #endregion

        /// <summary>
        /// Key names passed to the COM Get call; the constructor reads each of these once.
        /// </summary>
        public class Capability
        {
            public const string FileVersion = "Casl.FileVersion";
            public const string Version = "Casl.Version";
            public const string Manufacturer = "Platform.Manufacturer";
            public const string MachineID = "Platform.MachineID";
            public const string Family = "Platform.Family";
            public const string ModelName = "Platform.ModelName";
            public const string SerialNumber = "Platform.SerialNumber";
            public const string BIOSReleaseDate = "Platform.BIOSReleaseDate";
            public const string BIOSVersionLong = "Platform.BIOSVersionLong";
            public const string BIOSVersionShort = "Platform.BIOSVersionShort";
        }
    }
}
