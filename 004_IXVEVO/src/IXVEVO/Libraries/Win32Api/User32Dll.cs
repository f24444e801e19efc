using System;
using System.Runtime.InteropServices;

namespace IXVEVO.Libraries.Win32Api
    {
    /// <summary>
    /// Declarations of the user32.dll functions the libraries and forms call.
    /// </summary>
    public static class User32Dll
        {
        [DllImport("user32.dll")]
        public static extern int GetSystemMetrics(SystemMetrics nIndex);

        [DllImport("user32.dll")]
        public static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        public static extern int GetMenuItemCount(IntPtr hMenu);

        [DllImport("user32.dll")]
        public static extern bool RemoveMenu(IntPtr hMenu, uint uPosition, uint uFlags);
        }

    // Indexes of GetSystemMetrics
    public enum SystemMetrics
        {
        SM_TABLETPC = 86,
        SM_MEDIACENTER = 87,
        SM_SERVERR2 = 89
        }
    }
