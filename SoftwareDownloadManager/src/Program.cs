using System;
using System.Windows.Forms;

namespace SoftwareDownloadManager
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Visual styles and text rendering must be set before the first form is created, so
            // they precede Application.Run.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Any exception escaping the main form ends the program silently, with no message
            // shown.
            try { Application.Run(new formMain()); }
            catch { }
        }

    }
}
