/*
 * Checks the helper libraries the program builds on, each against files written to a temporary
 * folder. The tests cover the text log's line formats, the INI reader and writer, the CVA parser's
 * sections, keys and folder variables, and the CVA install-status rules for devices, system ids
 * and BIOS versions. The last test runs Windows and hardware detection on a system without Windows
 * and expects error results rather than exceptions.
 */
using System.IO;
using IXVEVO.Libraries.Cva;
using IXVEVO.Libraries.HardwareDetect;
using IXVEVO.Libraries.Ini;
using IXVEVO.Libraries.TextLog;
using IXVEVO.Libraries.WindowsDetect;
using Xunit;

namespace SoftwareDownloadManager.Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// A driver package CVA that holds every section the parser and install-status tests read.
        /// </summary>
        const string constCva =
            "[Software Title]\nUS=Audio Driver\n[General]\nVersion=1.2.3\nCategory=Driver - Audio\nSystemMustBeRebooted=1\n" +
            "[Install Execution]\nSilentInstall=\"setup.exe\" -s\n[Operating Systems]\nWT64=Windows 10 (64-bit)\n" +
            "[System Information]\nSysId1=0x30C5\n[Devices]\nPCI\\VEN_8086&DEV_1234=Example Audio Controller\n" +
            "[DetailFileInformation]\naudio.sys=<FONTDIR>\\drivers,0x0006,0x0000,0x0001,0x04D2,WT64\n" +
            "[Private]\nDPB_Compliant=1\n[Devices_INFPath]\nWT64_INFPath=src\\WT64\n[US.Software Description]\nThis package provides the audio driver.\n";

        /// <summary>
        /// A BIOS CVA at version F.20, the version the install-status test compares the machine's
        /// against.
        /// </summary>
        const string constBiosCva =
            "[General]\nVersion=F.20\nCategory=BIOS\n[System Information]\nSysId1=0x30C5\n" +
            "[DetailFileInformation]\nBIOS=ROM,ROM,03,15,20,12\n";

        /// <summary>
        /// One detected device as comma-separated text; its id begins with the id listed in the
        /// Devices section of constCva, which is enough for that package to apply.
        /// </summary>
        static readonly string[] Devices = { "PCI\\VEN_8086&DEV_1234&SUBSYS_0001,Audio,Audio device" };

        [Fact]
        public void LogWritesRoutineStatusErrorAndExceptionLines()
        {
            using (TempFolder tmp = new TempFolder())
            {
                LogClass log = new LogClass();
                log.LogOpen(tmp.Combine("test.log"), false);
                log.LogRoutineIn("Work()");
                log.LogStatus("working");
                log.LogError("went wrong");
                log.LogException("thrown");
                log.LogRoutineOut("Work()");
                log.LogClose();

                string strLog = File.ReadAllText(tmp.Combine("test.log"));
                Assert.Contains("Log Filename: [" + tmp.Combine("test.log") + "]", strLog);
                // Routine lines start with the time; EXIT is followed by two spaces so its line is
                // as long as ENTER's.
                Assert.Matches(@"\d\d:\d\d:\d\d >>>>> ROUTINE: Work\(\) ENTER >>>>>", strLog);
                Assert.Matches(@"\d\d:\d\d:\d\d   Status: working", strLog);
                Assert.Contains("Error: went wrong", strLog);
                Assert.Contains("Exception: thrown", strLog);
                Assert.Matches(@"\d\d:\d\d:\d\d <<<<< ROUTINE: Work\(\) EXIT  <<<<<", strLog);
            }
        }

        [Fact]
        public void IniFileReadsWritesAndListsSections()
        {
            using (TempFolder tmp = new TempFolder())
            {
                IniFile ini = new IniFile(tmp.File("a.ini", "[Setup]\nformat = \"cab\"\n;comment\n[Other]\nKey=1\n"));
                // Section and key names match in any letter case, the value is trimmed and
                // unquoted, and a missing key or section reads as an empty string.
                Assert.Equal("cab", ini.IniReadValue("setup", "FORMAT"));
                Assert.Equal("", ini.IniReadValue("Setup", "Key"));
                Assert.Equal("", ini.IniReadValue("Missing", "Key"));

                ini.IniWriteValue("Setup", "Name", "Pack");
                ini.IniWriteValue("Other", "Key", "2");
                ini.IniWriteValue("New", "Author", "Me");
                // IniReadSection returns the raw lines, comment included, and a new key is
                // appended at the end of its section; writing to a section that does not exist
                // creates it.
                Assert.Equal(new[] { "format = \"cab\"", ";comment", "Name=Pack" }, ini.IniReadSection("Setup"));
                Assert.Equal("2", ini.IniReadValue("Other", "Key"));
                // A fresh IniFile sees the value, so each write reaches the file at once.
                Assert.Equal("Me", new IniFile(tmp.Combine("a.ini")).IniReadValue("New", "Author"));

                IniFile created = new IniFile(tmp.Combine("new.ini"));
                // A file that does not exist yet reads as an empty section and is created by the
                // first write.
                Assert.Empty(created.IniReadSection("Setup"));
                created.IniWriteValue("Setup", "Format", "zip");
                Assert.Equal("zip", created.IniReadValue("Setup", "Format"));
            }
        }

        [Fact]
        public void CvaFileReadsSectionsKeysAndFolderVariables()
        {
            using (TempFolder tmp = new TempFolder())
            {
                // The log is never opened, and the CVA is still parsed.
                CvaFile cva = new CvaFile(new LogClass(), tmp.File("sp12345.cva", constCva));
                Assert.Equal("Audio Driver", cva.Key_SoftwareTitle_US);
                Assert.Equal("1.2.3", cva.Key_General_Version);
                Assert.Equal("Driver - Audio", cva.Key_General_Category);
                Assert.True(cva.Key_Private_DPBCompliant);
                Assert.True(cva.SystemMustBeRebooted);
                Assert.Equal(new[] { "SysId1=0x30C5" }, cva.SystemIdSection);
                Assert.Equal(new[] { "This package provides the audio driver." }, cva.DescriptionSection);
                Assert.Equal(new[] { "src\\WT64" }, cva.Key_WT64_Paths);
                // Folder variables come back in lower case, and their values include this system's
                // fonts folder.
                Assert.Contains("<fontdir>", cva.GetDirectoryVariables());
                Assert.Contains(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Fonts), cva.GetDirectoryVariableValues());
            }
        }

        [Fact]
        public void CvaFileInstallStatus()
        {
            using (TempFolder tmp = new TempFolder())
            {
                LogClass log = new LogClass();
                CvaFile cva = new CvaFile(log, tmp.File("sp12345.cva", constCva));
                // Another system id: the package does not apply
                Assert.Equal(CvaFile.EnumInstallCode.ErrorSysIdNotSupported, cva.DetermineInstalledStatus(Devices, "9999", "WT64", "", ""));
                // A device the package does not serve
                Assert.Equal(CvaFile.EnumInstallCode.NOT_APPLICABLE, cva.DetermineInstalledStatus(new[] { "USB\\VID_0001" }, "30C5", "WT64", "", ""));
                // The package's file is not on this machine
                Assert.Equal(CvaFile.EnumInstallCode.NEW_QUARATIX, cva.DetermineInstalledStatus(Devices, "30C5", "WT64", "", ""));
                // A CVA that does not exist gives IC_FileNotFound rather than an exception.
                Assert.Equal(CvaFile.EnumInstallCode.IC_FileNotFound, new CvaFile(log, tmp.Combine("none.cva")).DetermineInstalledStatus(Devices, "30C5", "WT64", "", ""));
                // A detail file's folder may be a plain path instead of a folder variable
                CvaFile plain = new CvaFile(log, tmp.File("sp3.cva", constCva.Replace("<FONTDIR>\\drivers", tmp.Path)));
                // With the detail file's folder replaced by the temp folder, audio.sys is still
                // not found, so the package is still new.
                Assert.Equal(CvaFile.EnumInstallCode.NEW_QUARATIX, plain.DetermineInstalledStatus(Devices, "30C5", "WT64", "", ""));

                CvaFile bios = new CvaFile(log, tmp.File("sp2.cva", constBiosCva));
                // A BIOS CVA needs no device list; the machine's BIOS version decides: F.10 is
                // older and needs an update, F.20 equals the package, and F.30 is newer than the
                // package.
                Assert.Equal(CvaFile.EnumInstallCode.UPDATE_NEEDED, bios.DetermineInstalledStatus(null, "30C5", "WT64", "F.10", "01/10/2011"));
                Assert.Equal(CvaFile.EnumInstallCode.UP_TO_DATE, bios.DetermineInstalledStatus(null, "30C5", "WT64", "F.20", "03/15/2012"));
                Assert.Equal(CvaFile.EnumInstallCode.NEWER_VERSION, bios.DetermineInstalledStatus(null, "30C5", "WT64", "F.30", "06/01/2013"));
                // UPDATE_NEEDED is shown to the user as a newer version being available.
                Assert.Equal("Newer version available", bios.GetInstallCodeString(CvaFile.EnumInstallCode.UPDATE_NEEDED));
            }
        }

        [Fact]
        public void WindowsAndHardwareDetectionReportErrorsWithoutWindows()
        {
            LogClass log = new LogClass();
            WindowsDetectClass windows = new WindowsDetectClass(log);
            // With no Windows found, detection returns an error text and an empty version instead
            // of throwing.
            Assert.Equal("Error - No OS detected", windows.GetOSName());
            Assert.Equal("", windows.GetOSVersion());
            HardwareDetectClass hardware = new HardwareDetectClass(log);
            // Hardware detection, through a window handle or WMI, returns null here.
            Assert.Null(hardware.DetectHardwareDevices(System.IntPtr.Zero));
            Assert.Null(hardware.DetectHardwareDevicesWMI());
        }
    }
}
