/*
 * Starts the application: parses the command line, may hand off to a working copy of the
 * executable or to an already-running instance, then sets up logging, configuration, data
 * providers and the local store before running the main form. Main stops early on a bad command
 * line, after a hand-off to the working copy, when a command-line action is handled here or by
 * another instance, on an old runtime, or when no data providers load. PerfomCmdLineActions stores
 * a per-owner named mutex in the static field, and Main keeps it alive until the message loop
 * ends. Hidden and Intray runs start the form minimized without a taskbar entry and set its
 * auto-close and popup flags from the user's update-checking mode.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using Intel.SoftwareManager.Logging;
using Intel.SoftwareManager.Tools;
using Microsoft.Win32;
using System.IO;

namespace Intel.SoftwareManager
{
    internal static class Program
    {
        /// <summary>
        /// Named mutex created in PerfomCmdLineActions; keeping it in a static field holds it for
        /// the life of this process, marking it as the running instance for its owner.
        /// </summary>
        static Mutex _mutex;

        [STAThread]
        static void Main(string[] args)
        {
            // Must be set first, since ValidateISMWorkCopy and PerfomCmdLineActions both read
            // Kernel.CmdLine.Action.
            Kernel.CmdLine = new CmdLine(args);
            if (!Kernel.CmdLine.IsCmdLineCorrect)
            {
                MessageBox.Show(Kernel.CmdLine.ErrorMessage, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // True means the working copy was started with this command line and takes over, so
            // this process exits.
            if (Tasks.ISMWorkCopyManager.ValidateISMWorkCopy())
            {
                return;
            }

            // True when the action was finished here or passed to an instance already running;
            // false only when this process now owns the mutex and should show its own window.
            if (PerfomCmdLineActions()) return;

            // Logging starts only after the early exits, so hand-off and command-line-only runs
            // write nothing to ism.log.
            Log.Open(Path.GetTempPath() + "\\ism.log");
            Log.LogMessage(" ");
            Log.LogMessage(" ===>>> Start " + Application.ProductName + " " + Application.ProductVersion);
            Log.LogMessage("Started from: " + Application.ExecutablePath);
            Log.LogMessage("Command Line: " + Environment.CommandLine);

            UserConfig.Default.Load();
            Kernel.InitCoreDllSettings();

            Log.LogMessage("System .NET version is " + Environment.Version);

            // Version compares part by part, major first, so a runtime lower than the literal in
            // the first differing part is refused.
            System.Version netVersion = new Version(Environment.Version.ToString());
            System.Version usupportedVersion = new Version("2.0.50727.42");
            if (netVersion < usupportedVersion)
            {
                // Hidden runs show no dialog; the refusal is only logged.
                if (Kernel.CmdLine.Action != CmdLine.EAction.Hidden)
                {
                    MessageBox.Show(Properties.Resources.unsupported_net_version, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                Log.LogError(" = > Unsupported version of .NET installed");
                return;
            }

            Kernel.SetupISMAutoRun();

            // Plugins come from the Plugins folder beside the executable; if none load, the
            // process logs and closes before any window is created.
            if (!Core.Core.DataProviderManager.LoadDataProviders(Path.Combine(Application.StartupPath, @"Plugins")))
            {
                Log.LogMessage(" There are no Data Provires loaded");
                Log.LogMessage(" ===>>> Close " + Application.ProductName + " " + Application.ProductVersion);
                Log.Close();
                return;
            }

            Intel.SoftwareManager.Core.LocalStore.LocalStoreDataManager.Default.LoadHistory();
            Intel.SoftwareManager.Core.LocalStore.LocalStoreDataManager.Default.LoadLocalStore();

            if (Kernel.CmdLine.Action == CmdLine.EAction.Intray)
            {
                Log.LogWarning("ISM is launched from Autorun");
            }

            // Must run before the first window is created, which is why it comes before new
            // MainForm().
            Application.SetCompatibleTextRenderingDefault(false);
            Kernel.MainForm = new MainForm();

            if (Kernel.CmdLine.Action == CmdLine.EAction.Intray || Kernel.CmdLine.Action == CmdLine.EAction.Hidden)
            {
                if (Kernel.CmdLine.Action == CmdLine.EAction.Hidden)
                {
                    Log.LogWarning("ISM is launched in Hidden mode");
                    Kernel.MainForm.notifyIcon.Visible = false;
                    Kernel.MainForm.IsAutoClose = true;

                    // In Manually mode a hidden run only reports license popups.
                    if (UserConfig.Default.CheckingForUpdateMode == Tasks.ECheckingForUpdateMode.Manually)
                    {
                        Kernel.MainForm.IsLicensePopupNotificationOnly = true;
                    }
                }

                if (Kernel.CmdLine.Action == CmdLine.EAction.Intray)
                {                    
                    // Example: Intray in Manually mode with 2 resumable downloads sets the
                    // popup-only flag true, then back to false, so IsAutoClose is false and the
                    // form stays open; with 0 downloads both stay true. In Context mode the flag
                    // is never set true here, so IsAutoClose copies the value the form already
                    // holds.
                    if (UserConfig.Default.CheckingForUpdateMode == Tasks.ECheckingForUpdateMode.Manually ||
                        UserConfig.Default.CheckingForUpdateMode == Tasks.ECheckingForUpdateMode.Context)
                    {
                        if (UserConfig.Default.CheckingForUpdateMode == Tasks.ECheckingForUpdateMode.Manually)
                        {
                            Kernel.MainForm.IsLicensePopupNotificationOnly = true;
                        }
                        int numberOfDownloads =
                            Core.BusinessLogic.DownloadsLogic.GetNumberOfDownloadsForResumingInLocalStore();
                        if (numberOfDownloads != 0)
                        {
                            Kernel.MainForm.IsLicensePopupNotificationOnly = false;
                        }
                        Kernel.MainForm.IsAutoClose = Kernel.MainForm.IsLicensePopupNotificationOnly;                       
                    }
                }
                // Reset to None so later readers of Kernel.CmdLine no longer see the startup mode.
                Kernel.CmdLine.Action = CmdLine.EAction.None;                
                Kernel.MainForm.ShowInTaskbar = false;
                Kernel.MainForm.WindowState = FormWindowState.Minimized;
            }


            Application.Run(Kernel.MainForm);

            // Referencing the mutex after Application.Run keeps it reachable for the whole message
            // loop.
            if (_mutex != null)
                GC.KeepAlive(_mutex);
        }

        /// <summary>
        /// Decides whether this process stops after command-line handling. CopyFile and CloseAll
        /// finish here, and a Check that IsCheckAllowed rejects ends here; otherwise the named
        /// mutex decides between becoming the main instance (false) and forwarding the action to
        /// the instance already running (true).
        /// </summary>
        private static bool PerfomCmdLineActions()
        {
            switch (Kernel.CmdLine.Action)
            {
                case CmdLine.EAction.CopyFile:
                    Tasks.CmdLineActionManager.CopyFile(Kernel.CmdLine.FileFrom, Kernel.CmdLine.FileTo);
                    return true;

                case CmdLine.EAction.CloseAll:
                    Tasks.CmdLineActionManager.CloseAllInstances(true);
                    return true;

                case CmdLine.EAction.Check:
                    UserConfig.Default.Load();
                    if (!Tasks.CmdLineActionManager.IsCheckAllowed(Kernel.CmdLine.ProductGuid))
                    {
                        return true;
                    }
                    break;
            }

            string owner = Tools.Tools.GetOwnerByProcessID(Process.GetCurrentProcess().Id).Replace("\\", "_");

            bool exception = false;
            bool createdNew = false;
            try
            {
                // Named mutex вместо lock, чтобы избежать OutOfMemotyException in Terminal Servers Environment
                _mutex = new Mutex(true, @"Global\ism_" + owner, out createdNew);
            }
            catch (UnauthorizedAccessException)
            {
                // работа ISM в сессии Системы на Терминальном Сервере
                exception = true;
            }
            catch (Exception)
            {
                // Any other failure to create the mutex ends startup as if the action were
                // handled.
                return true;
            }


            // проверка на существование мьютекса
            if (createdNew && !exception && Kernel.CmdLine.Action == CmdLine.EAction.Check)
            {
                // A Check with no running instance: the mutex is released, a hidden instance is
                // launched, and createdNew false sends the branch below to forward the check to
                // that new instance.
                createdNew = false;

                // освободить локальный мьютекс
                if (_mutex != null)
                {
                    _mutex.Close();
                }

                Tasks.CmdLineActionManager.LaunchSercondInstanceOfApp();
            }

            // Reached when another instance holds the mutex, when access was denied, or after the
            // hidden launch above; a Hidden action then simply exits.
            if (!createdNew || exception)// || exception - двойной запуск ISM для Терминального Сервера
            {
                switch (Kernel.CmdLine.Action)
                {
                    case CmdLine.EAction.Check:
                        Tasks.CmdLineActionManager.Check(Kernel.CmdLine.ProductGuid);
                        break;

                    case CmdLine.EAction.Hidden:
                        break;

                    default:
                        Tasks.CmdLineActionManager.ActivateSercondInstanceOfApp();
                        break;
                }
                return true;
            }

            // Only here does this process continue into Main as the main instance, still owning
            // the mutex.
            return false;
        }
    }
}
