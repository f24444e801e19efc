using System;
using System.Runtime.InteropServices;

namespace IXVEVO.Libraries.Win32Api
    {
    /// <summary>
    /// Declarations of the user32.dll functions the libraries and forms call. Where user32.dll is not
    /// there (Mono), the system menu functions answer as for a window without a system menu.
    /// </summary>
    public static class User32Dll
        {
        [DllImport("user32.dll")]
        public static extern int GetSystemMetrics(SystemMetrics nIndex);

        [DllImport("user32.dll", EntryPoint = "GetSystemMenu")]
        private static extern IntPtr GetSystemMenuWin32(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll", EntryPoint = "GetMenuItemCount")]
        private static extern int GetMenuItemCountWin32(IntPtr hMenu);

        [DllImport("user32.dll", EntryPoint = "RemoveMenu")]
        private static extern bool RemoveMenuWin32(IntPtr hMenu, uint uPosition, uint uFlags);

        // The window's system menu, or IntPtr.Zero when there is none
        public static IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert)
            {
            try { return GetSystemMenuWin32(hWnd, bRevert); }
            catch (EntryPointNotFoundException) { return IntPtr.Zero; }
            catch (DllNotFoundException) { return IntPtr.Zero; }
            }

        // The number of items in the menu, or -1 for no menu
        public static int GetMenuItemCount(IntPtr hMenu)
            {
            if (hMenu == IntPtr.Zero)
                return -1;
            return GetMenuItemCountWin32(hMenu);
            }

        public static bool RemoveMenu(IntPtr hMenu, uint uPosition, uint uFlags)
            {
            if (hMenu == IntPtr.Zero)
                return false;
            return RemoveMenuWin32(hMenu, uPosition, uFlags);
            }
        }

    // Indexes of GetSystemMetrics
    public enum SystemMetrics
        {
        SM_TABLETPC = 86,
        SM_MEDIACENTER = 87,
        SM_SERVERR2 = 89
        }
    }
