using System;
using System.Text;

namespace IXVEVO.Libraries.Win32Api
    {
    /// <summary>
    /// The shell32.dll folder look-up; .NET gives the same folders, as the CSIDL values are those of
    /// Environment.SpecialFolder.
    /// </summary>
    public static class Shell32Dll
        {
        public const int CSIDL_FONTS = 0x0014;
        public const int CSIDL_WINDOWS = 0x0024;
        public const int CSIDL_SYSTEM = 0x0025;
        public const int CSIDL_PROGRAM_FILES = 0x0026;
        public const int CSIDL_SYSTEMX86 = 0x0029;
        public const int CSIDL_PROGRAM_FILESX86 = 0x002a;
        public const int CSIDL_PROGRAM_FILES_COMMON = 0x002b;
        public const int CSIDL_PROGRAM_FILES_COMMONX86 = 0x002c;

        // Writes the path of the folder nFolder into lpszPath; returns 0 (S_OK), or 1 (S_FALSE)
        // when the folder does not exist on this system
        public static int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, uint dwFlags, StringBuilder lpszPath)
            {
            string strPath = Environment.GetFolderPath((Environment.SpecialFolder)nFolder);
            lpszPath.Length = 0;
            lpszPath.Append(strPath);
            return string.IsNullOrEmpty(strPath) ? 1 : 0;
            }
        }
    }
