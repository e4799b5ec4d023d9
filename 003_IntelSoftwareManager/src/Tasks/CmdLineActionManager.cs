/*
 * Carries out command-line actions that run instead of, or alongside, the main window: moving a
 * file, ending helper processes, starting a hidden instance, and talking to an instance already
 * running in the same session. That instance is reached through a .NET Remoting IPC URL built from
 * the current session ID; GetRemouteObject gets a proxy and PingRemouteObject confirms it answers
 * before ActivateMainWindow or Check is called on it. IsCheckAllowed decides from the last check
 * date and the local store whether an update check for a product is worth doing. Failures in the
 * move, launch and remote calls are swallowed, so callers get no error.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting;
using System.Threading;
using System.Windows.Forms;
using Intel.SoftwareManager.Core.LocalStore;
using Intel.SoftwareManager.Tools;

namespace Intel.SoftwareManager.Tasks
{
    public class CmdLineActionManager
    {
        /// <summary>
        /// Moves rather than copies fFrom to fTo, creating the target directory first; File.Move
        /// fails when fTo already exists, and that failure, like any other, is ignored.
        /// </summary>
        public static void CopyFile(string fFrom, string fTo)
        {
            try
            {
                FileInfo fTarget = new FileInfo(fTo);
                string dir = fTarget.DirectoryName;
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                File.Move(fFrom, fTo);
            }
            catch (Exception) {}
        }

        /// <summary>
        /// With isKillFNC false nothing happens.
        /// </summary>
        public static void CloseAllInstances(bool isKillFNC)
        {
            if (isKillFNC)
            {
                Tools.Tools.KillAllProcessByName("intelremotemonserver");
                Tools.Tools.KillAllProcessByName("intelremotemonagent");
                Tools.Tools.KillAllProcessByName("intelremotemonagent2");
                Tools.Tools.KillAllProcessByName("intelremotemon");
                Tools.Tools.KillAllProcessByName("intelremotemonfserver");
            }
        }

        /// <summary>
        /// Brings the running instance's main window forward; does nothing if no proxy answers a
        /// ping.
        /// </summary>
        public static void ActivateSercondInstanceOfApp()
        {
            RemoteAction remoteAction = GetRemouteObject();
            if (PingRemouteObject(ref remoteAction))
            {
                try
                {
                    remoteAction.ActivateMainWindow();
                }
                catch (Exception) {}
            }
        }
        /// <summary>
        /// / Чтобы опоить остальные инстансы ISM перед закрытием исполняемого.
        /// </summary>
        public static void LaunchSercondInstanceOfApp()
        {
            try
            {
                // Starts this executable again with the hidden action; WaitForInputIdle returns
                // once the new process is idle, and the extra second adds margin before the caller
                // continues.
                Process p = Process.Start(Application.ExecutablePath, "--action hidden");
                if (p != null)
                {
                    p.WaitForInputIdle();
                }
                Thread.Sleep(1000);
            }
            catch (Exception) {}
        }

        /// <summary>
        /// Returns false at once for a null proxy; otherwise tries up to 10 pings one second apart,
        /// giving the other instance about 10 seconds to answer.
        /// </summary>
        private static bool PingRemouteObject(ref RemoteAction remoteAction)
        {
            if (remoteAction != null)
            {
                for (int i = 0; i < 10; i++)
                {
                    try
                    {
                        remoteAction.Ping();
                        return true;
                    }
                    catch
                    {
                        Thread.Sleep(1000);
                        continue; //try next
                    }
                }
            }

            return false;
        }

        private static RemoteAction GetRemouteObject()
        {
            RemoteAction remoteAciton = null;

            for (int i = 0; i < 10; i++)
            {
                try
                {
                    remoteAciton = (RemoteAction)Activator.GetObject(typeof (RemoteAction),
                                                                     "ipc://ism" +
                                                                     Process.GetCurrentProcess().SessionId +
                                                                     "/RemoteAction.rem");
                    break;
                }
                catch
                {
                    Thread.Sleep(1000);
                    continue; //try next
                }
            }
            return remoteAciton;
        }



        /// <summary>
        /// - не запускать проверку по кнопке "Check for Updates", если уже проверка производилась в текущих суток и за последние проверки ничего не изменилось в LocalStore
        /// - обновлять предидущий продукт, если была проверка сегодня и изменилось состояние продукта на New
        /// </summary>
        /// <returns></returns>
        public static bool IsCheckAllowed(string productGuid)
        {
            // True if no check has happened today; otherwise, for the product GUID, true when the
            // product is missing from the local store or has a download row with is_new set.
            // Example: checked today, product found, none of its downloads new, so false.
            bool isCheck = false;

            // если была последняя проверка доступности обновлений сегодня
            if (UserConfig.Default.LastCheckForUpdateDate.Date == DateTime.Now.Date)
            {
                if (productGuid != "{00000000-0000-0000-0000-000000000000}")
                {
                    // есть ли в LocalStore продукт?
                    LocalStoreDataManager.Default.LoadLocalStore();
                    bool productFind = false;
                    foreach (DataSetLocalStore.ProductsRow productRow in LocalStoreDataManager.Default.DataSetLocalStore.Products)
                    {
                        if (productRow.product_id == productGuid)
                        {
                            productFind = true;
                            break;
                        }
                    }

                    if (productFind)
                    {
                        // есть ли в LocalStore для продукта доступные обновления
                        foreach (DataSetLocalStore.DownloadsRow downloadRow in LocalStoreDataManager.Default.DataSetLocalStore.Downloads)
                        {
                            if (downloadRow.product_id == productGuid)
                            {
                                if (downloadRow.is_new)
                                {
                                    isCheck = true;
                                    break;
                                }
                            }
                        }
                    }
                    else // ставим на обновление если нет искомого продукта в LocalStore
                    {
                        isCheck = true;
                    }                    
                }
            }
            else // ставим на обновление если за текущие сутки не производилась проверка доступности обновлений
            {
                isCheck = true;
            }

            return isCheck;
        }

        /// <summary>
        /// Forwards the check to the running instance; used when this process did not become the
        /// main one.
        /// </summary>
        public static void Check(string productGuid)
        {
            RemoteAction remoteAction = GetRemouteObject();
            if (PingRemouteObject(ref remoteAction))
            {
                try
                {
                    remoteAction.Check(productGuid);
                }
                catch (Exception) { }
            }
        }
    }
}
