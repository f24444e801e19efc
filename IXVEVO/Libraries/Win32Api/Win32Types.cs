using System;
using System.Runtime.InteropServices;

namespace IXVEVO.Libraries.Win32Api
    {
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct OSVERSIONINFOEX
        {
        public uint dwOSVersionInfoSize;
        public uint dwMajorVersion;
        public uint dwMinorVersion;
        public uint dwBuildNumber;
        public uint dwPlatformId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szCSDVersion;
        public ushort wServicePackMajor;
        public ushort wServicePackMinor;
        public ushort wSuiteMask;
        public byte wProductType;
        public byte wReserved;
        }

    // The processor part of SYSTEM_INFO's leading union
    [StructLayout(LayoutKind.Sequential)]
    public struct SYSTEM_INFO_PROCESSOR
        {
        public ushort wProcessorArchitecture;
        public ushort wReserved;
        }

    [StructLayout(LayoutKind.Sequential)]
    public struct SYSTEM_INFO
        {
        public SYSTEM_INFO_PROCESSOR o;
        public uint dwPageSize;
        public IntPtr lpMinimumApplicationAddress;
        public IntPtr lpMaximumApplicationAddress;
        public UIntPtr dwActiveProcessorMask;
        public uint dwNumberOfProcessors;
        public uint dwProcessorType;
        public uint dwAllocationGranularity;
        public ushort wProcessorLevel;
        public ushort wProcessorRevision;
        }

    public enum PROCESSOR_ARCHITECTURE : ushort
        {
        INTEL = 0,
        IA64 = 6,
        AMD64 = 9
        }
    }
