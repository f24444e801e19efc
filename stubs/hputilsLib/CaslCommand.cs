// STAND-IN: the platform-information COM component (interop library hputilsLib) is not available
// here. This plain stand-in has only the member its caller (CynotroCaslWrapper) uses, and answers
// what it can read of this machine from /sys/class/dmi/id; anything else is answered empty.
// There is no COM on Mono: the caller's CLSID activation does not reach this class there.
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace hputilsLib
{
    public interface CaslCommand
    {
        void Get(string name, out object value);
    }

    [Guid("CA490AE1-8C69-45D5-9533-D4692726F2FB")]
    public class CaslCommandClass : CaslCommand
    {
        // capability name -> file under /sys/class/dmi/id
        private static readonly Dictionary<string, string> s_dictDmiFiles = new Dictionary<string, string>
        {
            { "Platform.Manufacturer", "sys_vendor" },
            { "Platform.MachineID", "board_name" },
            { "Platform.Family", "product_family" },
            { "Platform.ModelName", "product_name" },
            { "Platform.SerialNumber", "product_serial" },
            { "Platform.BIOSReleaseDate", "bios_date" },
            { "Platform.BIOSVersionLong", "bios_version" },
            { "Platform.BIOSVersionShort", "bios_version" },
        };

        public void Get(string name, out object value)
        {
            string strValue = "";
            string strFile;
            try
            {
                if (name != null && s_dictDmiFiles.TryGetValue(name, out strFile))
                {
                    strValue = File.ReadAllText(Path.Combine("/sys/class/dmi/id", strFile)).Trim();
                }
            }
            catch (IOException) { }
            catch (System.UnauthorizedAccessException) { }
            value = strValue;
        }
    }
}
