using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IXVEVO.Libraries.TextLog;
using IXVEVO.Libraries.TriStateTreeViewComponent;
using Xunit;

// WinForms under Mono does not bear windows made on several threads at once: the test classes run one
// after the other
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SoftwareDownloadManager.Tests
{
    // The main window, started as Program.Main starts it, against the stand-in download server
    [Collection("Server")]
    public class MainFormTests
    {
        readonly ServerFixture m_server;

        public MainFormTests(ServerFixture server) { m_server = server; }

        [Fact]
        public void StartDownloadsTheCatalogAndShowsItsProductLines()
        {
            using (ProgramRun run = new ProgramRun())
            {
                Assert.Equal(new[] { "Sample Notebooks", "Sample Desktops" },
                    run.Call(() => run.Tree.Nodes.Cast<TreeNode>().Select(tn => tn.Text).ToArray()));
                Assert.True(File.Exists(Path.Combine(run.DataDirectory, "ProductCatalog", "ModelCatalog.xml")));
            }

            // A catalog that the FTP server refuses (a logon it does not know) is fetched again
            // over HTTP (the update file is the one that the program's Override.ini names)
            string strUpdate = m_server.Served("pub/ProductCatalogUpdate_Ftp.xml");
            File.WriteAllText(strUpdate, File.ReadAllText(m_server.Served("pub/ProductCatalogUpdate.xml"))
                .Replace("http://localhost/pub/ProductCatalog.zip", "ftp://nouser@localhost/pub/ProductCatalog.zip")
                .Replace("DownloadWithBITS=\"true\"", "DownloadWithBITS=\"false\""));
            try
            {
                using (ProgramRun run = new ProgramRun(strData => File.WriteAllText(Path.Combine(strData, "Override.ini"),
                    "[Catalog]\nUpdateFilename=ProductCatalogUpdate_Ftp.xml\n")))
                {
                    Assert.Equal(new[] { "Sample Notebooks", "Sample Desktops" }, Ui.ProductLines(run));
                }
            }
            finally
            {
                File.Delete(strUpdate);
            }
        }
    }

    // formMain on a thread of its own with its message loop, on a fresh data folder (the user's own
    // is set aside meanwhile) that holds what a user who has started the program once has chosen:
    // no mode question, a download folder, one operating system
    sealed class ProgramRun : IDisposable
    {
        public formMain Form;
        public readonly string DataDirectory;
        readonly TempFolder m_tfDownloads = new TempFolder();
        readonly string m_strSetAside;
        readonly Thread m_thread;
        Control m_control;

        public TriStateTreeView Tree { get { return Form.triStateTreeView_QuaraTixs; } }

        // prepare, when given, sets up the fresh data folder further before the program starts;
        // configure, the default configuration; bNewCatalog, whether the start fetches a catalog,
        // which it then tells of
        public ProgramRun(Action<string> prepare = null, Action<ConfigurationClass> configure = null, bool bNewCatalog = true)
        {
            LogClass log = new LogClass();
            DataDirectory = new AppStateClass(log).AppDataDirectory;
            m_strSetAside = DataDirectory + ".set-aside";
            if (Directory.Exists(m_strSetAside))
            {
                // A run that was killed left the user's own folder set aside: it is put back first
                Directory.Delete(DataDirectory, true);
                Directory.Move(m_strSetAside, DataDirectory);
            }
            Directory.Move(DataDirectory, m_strSetAside);
            Directory.CreateDirectory(DataDirectory);

            SettingsClass settings = new SettingsClass(DataDirectory, log);
            settings.DoNotAskSMBModeAgain = true;
            settings.CreateSettingsDatabase();
            settings.SaveSettingsFromSettingsFile(false);
            settings.FlushToSettingsFile();
            if (prepare != null)
            {
                prepare(DataDirectory);
            }

            // The controls live on the thread of the program's window, and Program.Main's catch-all
            // is kept
            m_thread = new Thread(() =>
            {
                try
                {
                    ConfigurationClass configuration = new ConfigurationClass(new TriStateTreeView(), new ListView(), new ListView(), log);
                    configuration.DownloadDirectory = m_tfDownloads.Path;
                    configuration.m_listOSFilter.Add("Windows 10 (64-bit)");
                    if (configure != null)
                    {
                        configure(configuration);
                    }
                    configuration.SaveProductConfiguration(Path.Combine(DataDirectory, "Default.sdm"));

                    // Mono's WindowsFormsSynchronizationContext posts (the web client's download
                    // events) through one control that the first window thread of the process
                    // made; each run makes it anew on its own window thread, as a start does
                    m_control = new Control();
                    m_control.CreateControl();
                    typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, m_control);

                    Form = new formMain();
                    Application.Run(Form);
                }
                catch { }
            });
            m_thread.SetApartmentState(ApartmentState.STA);
            m_thread.Start();

            // Until the catalog is loaded and the start is done; the user then closes the message
            // that tells of the new catalog
            try
            {
                DateTime dtTimeout = DateTime.Now.AddSeconds(90);
                Form frmMessage = null;
                while (Form == null || !Form.IsHandleCreated || Call(() => Tree.Nodes.Count) == 0 || (bNewCatalog ?
                       (frmMessage = Application.OpenForms.Cast<Form>().FirstOrDefault(frm => frm != Form && Ready(frm))) == null :
                       Call(() => FormTests.Field<object>(Form, "m_eApplicationState").ToString()) != "CatalogLoaded"))
                {
                    Assert.True(DateTime.Now < dtTimeout, "the catalog was not loaded");
                    Thread.Sleep(200);
                }
                if (frmMessage != null)
                {
                    frmMessage.Invoke((Action)frmMessage.Close);
                }
                while (!Ready(Form))
                {
                    Assert.True(DateTime.Now < dtTimeout, "the window's Load does not return");
                    Thread.Sleep(200);
                }
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        // Mono gives a window its thread only once its handle is made, its Load (which lets events
        // run in between) included: an Invoke before that runs on the caller's thread, beside the
        // window's own
        public static bool Ready(Form form)
        {
            return form.InvokeRequired;
        }

        public T Call<T>(Func<T> function)
        {
            return (T)Form.Invoke(function);
        }

        public void Dispose()
        {
            if (Form != null && Form.IsHandleCreated)
            {
                // The windows a test leaves open first, each modal loop ending before the next
                // close; the main window closes only in a call that finds none open, as under Mono
                // its close inside a modal loop (of a message that was still on its way) leaves the
                // thread's own loop running for ever
                bool bClosed = false;
                for (int i = 0; i < 10 && !(bClosed = Call(() =>
                    {
                        Form frmOpen = Application.OpenForms.Cast<Form>().LastOrDefault(frm => frm != Form);
                        (frmOpen ?? Form).Close();
                        return frmOpen == null;
                    })); i++)
                {
                    Thread.Sleep(200);
                }
                if (!bClosed)
                {
                    Call(() => { Form.Close(); return 0; });
                }
            }
            if (!m_thread.Join(5000) && m_control != null)
            {
                // Mono's loop may miss the quit that the main window's close posts (to the window's
                // handle, then gone): it is posted again, to the control that stays on the thread
                MethodInfo miPost = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
                    .First(mi => mi.Name == "PostMessage" && mi.GetParameters().Length == 4);
                miPost.Invoke(null, new object[] { m_control.Handle, Enum.ToObject(miPost.GetParameters()[1].ParameterType, 0x12), IntPtr.Zero, IntPtr.Zero });
            }
            m_thread.Join(30000);
            m_tfDownloads.Dispose();
            Directory.Delete(DataDirectory, true);
            Directory.Move(m_strSetAside, DataDirectory);
        }
    }
}
