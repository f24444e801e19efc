// Stand-in for the installer of a QuaraTix package (not the vendor's program). serve.sh compiles it
// with mcs into each package's setup.exe and into the front of each sp<id>.exe, behind which the
// package's zip is appended, so that both run under Mono (a managed .exe needs no exec bit).
// Run as sp<id>.exe it unpacks the zip it carries into <temp>/QuaraTixInstall/sp<id>; run as
// setup.exe (or as the program's own setup, a copy of it under files/pub/tool), which carries
// none, it installs nothing. Either way it records its path, its
// arguments and the outcome in QuaraTixInstall.log in the temp folder; exit code 0 on success.
using System;
using System.IO;
using System.IO.Compression;

static class Installer
{
    static int Main(string[] args)
    {
        string strSelf = typeof(Installer).Assembly.Location;
        string strOutcome = "installed";
        int iExitCode = 0;
        try
        {
            using (ZipArchive zip = ZipFile.OpenRead(strSelf))
            {
                string strTarget = Path.Combine(Path.Combine(Path.GetTempPath(), "QuaraTixInstall"), Path.GetFileNameWithoutExtension(strSelf));
                if (Directory.Exists(strTarget))
                {
                    Directory.Delete(strTarget, true);
                }
                zip.ExtractToDirectory(strTarget);
                strOutcome = "unpacked to " + strTarget;
            }
        }
        catch (InvalidDataException)
        {
            // setup.exe: no package behind the program
        }
        catch (Exception ex)
        {
            strOutcome = "failed: " + ex.Message;
            iExitCode = 1;
        }
        File.AppendAllText(Path.Combine(Path.GetTempPath(), "QuaraTixInstall.log"),
            string.Format("{0} {1}: {2}{3}", strSelf, string.Join(" ", args), strOutcome, Environment.NewLine));
        return iExitCode;
    }
}
