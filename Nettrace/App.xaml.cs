/*
 * Makes sure only one copy of the application runs, sets its identity values and checks its
 * licence state before the main window is allowed to open. Before that, it tries three other named
 * mutexes in turn, and for each one that is held elsewhere it ends any processes with the matching
 * name and shows the StrOlderVersion message. Then the "startup" argument is read and the main
 * mutex decides between the first-instance path and ending this process. On the first-instance
 * path, the registry calls can still stop startup through IoAppSettings.shutDown or an expired
 * trial before base.OnStartup runs.
 */
using System;
using System.Data;
using System.Windows;
using System.Diagnostics;
using System.Threading;
using WelroNex.AppCore;
using WelroNex.WPF.Gui;
using SyviTia;

namespace Nettrace
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>

    public partial class App : Application
    {
        /// <summary>
        /// Stays referenced by this static field for the whole life of the process, so its name
        /// keeps marking the running instance for any later launch.
        /// </summary>
        private static System.Threading.Mutex s_Mutex;
        /// <summary>
        /// Reused for each of the three checks, and each new assignment replaces the previous
        /// reference.
        /// </summary>
        private static System.Threading.Mutex s_MutexOld;

        private string StrOlderVersion = "Older version of orangeNettrace was detected and closed";
        private string StrOlderVersionTitle = "Older version detected";

        private string StrAlreadyRunning = "orangeNettrace already running";
        private string StrAlreadyRunningTitle = "orangeNettrace 2009";

        protected override void OnStartup(StartupEventArgs e)
        {
            // Stores the synchronization context of the thread running OnStartup, which is the UI
            // thread, in a static holder that other code can use.
            Runtime.UISyncContext = SynchronizationContext.Current;

            // 2007 mutex
            s_MutexOld = new System.Threading.Mutex(true, "io_on07");

            // If another process already owns the named mutex, the constructor does not give this
            // thread ownership and a zero-timeout WaitOne returns false. If this call created the
            // mutex, the wait succeeds at once.
            if (!s_MutexOld.WaitOne(0, false))
            {
                Process[] processess = Process.GetProcessesByName("orangeNettrace2007");
                // The mutex is closed and the message shown only when at least one process with
                // that name was found and killed. Kill does not wait for those processes to exit.
                if (processess.Length > 0)
                {
                    for (int i = 0; i < processess.Length; i++)
                    {
                        processess[i].Kill();
                    }
                    s_MutexOld.Close();
                    MessageBox.Show(StrOlderVersion, StrOlderVersionTitle);
                }
            }
            // 2007 mutex end

            // 2006 mutex
            s_MutexOld = new System.Threading.Mutex(true, "io_on06");
            if (!s_MutexOld.WaitOne(0, false))
            {
                Process[] processess = Process.GetProcessesByName("io_on06");
                if (processess.Length > 0)
                {
                    for (int i = 0; i < processess.Length; i++)
                    {
                        processess[i].Kill();
                    }
                    s_MutexOld.Close();
                    MessageBox.Show(StrOlderVersion, StrOlderVersionTitle);
                }
            }
            // 2006 mutex end

            // 2005 mutex
            s_MutexOld = new System.Threading.Mutex(true, "io_on05");
            if (!s_MutexOld.WaitOne(0, false))
            {
                Process[] processess = Process.GetProcessesByName("io_on05");
                if (processess.Length > 0)
                {
                    for (int i = 0; i < processess.Length; i++)
                    {
                        processess[i].Kill();
                    }
                    s_MutexOld.Close();
                    MessageBox.Show(StrOlderVersion, StrOlderVersionTitle);
                }
            }
            // 2005 mutex end



            // parse input arguments
            if (e.Args.Length > 0)
            {
                // Only the first argument is checked, as an exact, case-sensitive match, and
                // Window1 reads the resulting bStartUp flag to decide whether to start minimized.
                if (e.Args.GetValue(0).ToString() == "startup")
                {
                    IoAppSettings.bStartUp = true;
                }
            }

            // main mutex
            s_Mutex = new System.Threading.Mutex(true, "io_on09");

            // is this the first instance running?
            if (s_Mutex.WaitOne(0, false))
            {
                // These identity values are set before the registry calls below, which receive
                // Build as their argument.
                IoAppSettings.Build = "4120";
                IoAppSettings.Release = "4.12";
                IoAppSettings.ReleaseDate = "06/02/2009";
                IoAppSettings.Version = "2009";
                IoAppSettings.Product = "orangeNettrace";
                IoAppSettings.Nick = "on";
                IoAppSettings.NickVersion = "on09";
                // Licence and trial: the keys exist, the serial or the trial decides, and the
                // updater's integrity is checked before it starts.
                IoRegistryProvider.registerKeys();
                IoRegistryProvider.getRegistry(IoAppSettings.Build);
                IoRegistryProvider.traceStartup(IoAppSettings.Build);
                // Clearing StartupUri stops the window named in App.xaml from opening, and return
                // skips base.OnStartup.
                if (IoAppSettings.shutDown)
                {
                    StartupUri = null;
                    Shutdown();
                    return;
                }
                // An expired trial shows only the register window, and the program ends with it.
                if (IoRegistryProvider.expired)
                {
                    StartupUri = null;
                    // ShowDialog blocks until the register window closes, and Shutdown follows
                    // whatever its result was.
                    new SyviTia.Views.WndRegister().ShowDialog();
                    Shutdown();
                    return;
                }
                // load user preferences from registry
                // do it here so they dont have to
                // reload everytime a preferences forms is loaded
                PreferencesModul.Colors.ColorPreferences PreferencesColors = new PreferencesModul.Colors.ColorPreferences();
                // The instance is disposed at once, so only the work done by its constructor is
                // kept.
                PreferencesColors.Dispose();
            }
            else
            {
                MessageBox.Show(StrAlreadyRunning, StrAlreadyRunningTitle);
                // Killing its own process ends this second instance before base.OnStartup runs, so
                // no window appears.
                Process.GetCurrentProcess().Kill();
            }

            base.OnStartup(e);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
        }
    }
}
