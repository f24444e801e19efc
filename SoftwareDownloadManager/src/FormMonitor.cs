using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using IXVEVO.Libraries.TextLog;

namespace SoftwareDownloadManager
{
    /// <summary>
    /// Waits while the silent-install monitor SSM.exe installs the QuaraTixs staged in the SSM
    /// file store, then collects its results and closes. SSM.exe is started by name, so it is
    /// found beside the program or on the PATH; it runs in the SSM data directory and writes its
    /// SSM_Phase* logs there. SSM_Phase2_Install.log holds one "&lt;QuaraTix id&gt; &lt;result&gt;" line
    /// per package, the result being Updated, AlreadyInstalled or Error. A staged QuaraTix that
    /// SSM does not report on, or all of them when SSM cannot be started, counts as an error.
    /// </summary>
    public partial class FormMonitor : Form
    {
        private const string constSSMFilename = "SSM.exe";
        private const string constSSMResultFilename = "SSM_Phase2_Install.log";

        private LogClass m_logClass = null;
        private string m_strSSMFileStore = "";
        private string m_strSSMDataDirectory = "";
        private bool m_bPerformSingleInstall = false;
        private int m_iInstallIteration = 0;
        private Process m_procSSM = null;

        // QuaraTix ids: those staged in the file store, then by SSM's result
        public List<string> m_listQuaraTixs = new List<string>();
        public List<string> m_listUpdatesPerformed = new List<string>();
        public List<string> m_listAlreadyInstalled = new List<string>();
        public List<string> m_listErrors = new List<string>();

        #region Properties

        public string SSMFileStore
        {
            set
            {
                m_strSSMFileStore = value;
            }
        }

        public string SSMDataDirectory
        {
            set
            {
                m_strSSMDataDirectory = value;
            }
        }

        /// <summary>
        /// EEP mode: SSM installs the staged package selected by its id, not all applicable ones.
        /// </summary>
        public bool PerformSingleInstall
        {
            set
            {
                m_bPerformSingleInstall = value;
            }
        }

        /// <summary>
        /// How many times this monitor launched SSM.
        /// </summary>
        public int InstallIteration
        {
            get
            {
                return m_iInstallIteration;
            }
        }

        #endregion

        public FormMonitor()
        {
            InitializeComponent();
        }

        public FormMonitor(LogClass logClass) : this()
        {
            m_logClass = logClass;
        }

        private void FormMonitor_Shown(object sender, EventArgs e)
        {
            LaunchSSM();
        }

        private void LaunchSSM()
        {
            const string constMethodName = "LaunchSSM()";
            m_logClass.LogRoutineIn(constMethodName);

            try
            {
                // The staged QuaraTixs are named by prefix and id, e.g. sp12345.cva
                foreach (string strCvaFilename in Directory.GetFiles(m_strSSMFileStore, "*.cva"))
                {
                    m_listQuaraTixs.Add(Path.GetFileNameWithoutExtension(strCvaFilename).Substring(2));
                }

                string strArguments = string.Format("-filestore \"{0:s}\"", m_strSSMFileStore);
                if (m_bPerformSingleInstall)
                {
                    foreach (string strQuaraTixId in m_listQuaraTixs)
                    {
                        strArguments += " -select " + strQuaraTixId;
                    }
                }
                else
                {
                    strArguments += " -s -all -latest";
                }
                strArguments += " -silent-install -quiet";

                Directory.CreateDirectory(m_strSSMDataDirectory);
                File.Delete(Path.Combine(m_strSSMDataDirectory, constSSMResultFilename));

                ProcessStartInfo psiSSM = new ProcessStartInfo(constSSMFilename, strArguments);
                psiSSM.WorkingDirectory = m_strSSMDataDirectory;
                psiSSM.UseShellExecute = false;
                psiSSM.CreateNoWindow = true;

                m_logClass.LogStatus(string.Format("Launching [{0:s} {1:s}]", constSSMFilename, strArguments));
                m_procSSM = Process.Start(psiSSM);
                m_iInstallIteration++;
                timer_SSM.Enabled = true;
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", constMethodName, ex.Message));
                CollectResults();
            }

            m_logClass.LogRoutineOut(constMethodName);
        }

        private void timer_SSM_Tick(object sender, EventArgs e)
        {
            if (m_procSSM.HasExited)
            {
                timer_SSM.Enabled = false;
                m_logClass.LogStatus(string.Format("SSM exited with code [{0:d}]", m_procSSM.ExitCode));
                CollectResults();
            }
        }

        private void CollectResults()
        {
            const string constMethodName = "CollectResults()";
            m_logClass.LogRoutineIn(constMethodName);

            try
            {
                string strResultFilename = Path.Combine(m_strSSMDataDirectory, constSSMResultFilename);
                if (File.Exists(strResultFilename))
                {
                    foreach (string strLine in File.ReadAllLines(strResultFilename))
                    {
                        string[] astrFields = strLine.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                        if (astrFields.Length < 2)
                        {
                            continue;
                        }
                        switch (astrFields[1])
                        {
                            case "Updated":
                                m_listUpdatesPerformed.Add(astrFields[0]);
                                break;
                            case "AlreadyInstalled":
                                m_listAlreadyInstalled.Add(astrFields[0]);
                                break;
                            default:
                                m_listErrors.Add(astrFields[0]);
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", constMethodName, ex.Message));
            }

            foreach (string strQuaraTixId in m_listQuaraTixs)
            {
                if (!m_listUpdatesPerformed.Contains(strQuaraTixId) && !m_listAlreadyInstalled.Contains(strQuaraTixId) && !m_listErrors.Contains(strQuaraTixId))
                {
                    m_listErrors.Add(strQuaraTixId);
                }
            }
            m_logClass.LogStatus(string.Format("SSM results: [{0:d}] updated, [{1:d}] already installed, [{2:d}] errors",
                m_listUpdatesPerformed.Count, m_listAlreadyInstalled.Count, m_listErrors.Count));

            m_logClass.LogRoutineOut(constMethodName);

            this.DialogResult = DialogResult.OK;
            Close();
        }
    }
}
