using System;
using System.Runtime.InteropServices;

namespace IXVEVO.Libraries.Win32Api
    {
    /// <summary>
    /// Declarations of the kernel32.dll functions the libraries call. Sleep is done by .NET.
    /// </summary>
    public static class Kernel32Dll
        {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool GetVersionEx(ref OSVERSIONINFOEX osVersionInfo);

        [DllImport("kernel32.dll")]
        public static extern void GetSystemInfo(ref SYSTEM_INFO systemInfo);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool GetProductInfo(uint dwOSMajorVersion, uint dwOSMinorVersion, uint dwSpMajorVersion, uint dwSpMinorVersion, out uint pdwReturnedProductType);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool IsWow64Process(IntPtr hProcess, ref bool wow64Process);

        [DllImport("kernel32.dll")]
        public static extern uint GetLastError();

        // Suspends the calling thread for the given number of milliseconds
        public static void Sleep(uint dwMilliseconds)
            {
            System.Threading.Thread.Sleep((int)dwMilliseconds);
            }
        }
    }
