// Stand-in for the program's own setup (the tool the update file's ToolUrl names; not the real installer):
// serve.sh builds it into files/pub/tool/QuaraTixDownloadManagerSetup.exe. The program downloads it when the
// update file names a newer tool version and starts it; this stand-in installs nothing and only records its
// start (its path and arguments) as a line of QuaraTixDownloadManagerSetup.log in the temp folder.
using System;
using System.IO;

class QuaraTixDownloadManagerSetup
{
    static void Main(string[] astrArguments)
    {
        File.AppendAllText(Path.Combine(Path.GetTempPath(), "QuaraTixDownloadManagerSetup.log"),
            string.Format("{0:s} started {1} {2}{3}", DateTime.Now, Environment.GetCommandLineArgs()[0],
                string.Join(" ", astrArguments), Environment.NewLine));
    }
}
