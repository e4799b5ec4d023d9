using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Core.Tests;
using Intel.SoftwareManager;
using Intel.SoftwareManager.Core.BusinessLogic;
using Intel.SoftwareManager.Core.Data;
using Intel.SoftwareManager.Core.LocalStore;
using Intel.SoftwareManager.GUI;
using Intel.SoftwareManager.Tasks;
using Xunit;

namespace Manager.Tests
{
    public class ManagerTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every one of them.
        /// </summary>
        public ManagerTests()
        {
            TestHome.Init();
        }

        /// <summary>
        /// Depth-first walk of the control tree that yields every descendant of type T, each parent
        /// before its children; root itself is not tested. The cast through object is needed
        /// because T has no constraint that would allow a direct cast from Control.
        /// </summary>
        static IEnumerable<T> Controls<T>(Control root)
        {
            foreach (Control c in root.Controls)
            {
                if (c is T) yield return (T)(object)c;
                foreach (T t in Controls<T>(c)) yield return t;
            }
        }

        // The start-up path of Program.Main: settings, plug-ins, local store, the main window
        // and the refresh its Load starts.
        [Fact]
        public void StartsLoadsThePluginRefreshesAndFillsTheTabs()
        {
            StandIns.InstallProductRecords(true);
            Process server = StandIns.StartUpdateServer();
            try
            {
                // An empty argument list, as for a start with no switches.
                Kernel.CmdLine = new CmdLine(new string[0]);
                UserConfig.Default.Load();
                Kernel.InitCoreDllSettings();
                Assert.True(Intel.SoftwareManager.Core.Core.DataProviderManager.LoadDataProviders(StandIns.LayOutPlugins(TestHome.Path)));
                LocalStoreDataManager.Default.LoadHistory();
                LocalStoreDataManager.Default.LoadLocalStore();

                // Nullable so the wait loop can tell a finished refresh from one that has not
                // reported yet.
                RefreshTaskManager.STaskResult? result = null;
                // Subscribed before the form exists, since the refresh starts from the form's
                // Load.
                Kernel.RefreshTaskManager.OnRefreshTaskFinished += r => result = r;
                Kernel.MainForm = new MainForm();
                Kernel.MainForm.Show();
                // Pumps messages every 20 ms for up to 60 s, because the completion arrives
                // through the form's message loop. On a timeout result stays null and result.Value
                // below throws.
                for (DateTime until = DateTime.Now.AddSeconds(60); result == null && DateTime.Now < until; Thread.Sleep(20))
                    Application.DoEvents();

                Assert.Equal(RefreshTaskManager.ETaskFinishStatus.Success, result.Value.TaskFinishStatus);
                Assert.Equal(DataManager.EGetDataStatus.Success, result.Value.GetDataStatus);
                // One more pump lets the tabs fill from the finished refresh before their controls
                // are counted.
                Application.DoEvents();
                Assert.Equal(4, Controls<DownloadsListItem>(Kernel.MainForm).Count());
                Assert.Equal(2, Controls<LicensesListItem>(Kernel.MainForm).Count());
                // The tray text sums up the counts; the next check keeps it at no more than 63
                // characters.
                Assert.Contains("4 updates, 2 licenses, 2 news", Kernel.MainForm.notifyIcon.Text);
                Assert.True(Kernel.MainForm.notifyIcon.Text.Length <= 63);
            }
            finally
            {
                // Runs even when an assertion fails, so neither the server process nor the form
                // outlives the test.
                StandIns.Stop(server);
                if (Kernel.MainForm != null) Kernel.MainForm.Dispose();
            }
        }

        // A refresh pauses the downloads; a cancelled one hands them back as a successful one does.
        [Fact]
        public void DownloadsGoOnAfterACancelledRefresh()
        {
            StandIns.InstallProductRecords(true);
            Process server = StandIns.StartUpdateServer(1000);
            try
            {
                Assert.True(Intel.SoftwareManager.Core.Core.DataProviderManager.LoadDataProviders(StandIns.LayOutPlugins(TestHome.Path)));
                Intel.SoftwareManager.Core.Core.DataProviderManager.InitializeDataProviders();
                // Downloads are written under the temp home.
                Intel.SoftwareManager.Core.Core.DefaultDownloadLocation = Path.Combine(TestHome.Path, "Downloads");
                // no window pumps messages here, so the worker completes on the thread pool, and the
                // windows that earlier tests disposed are unsubscribed from the core's managers
                SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
                // Sets every non-public instance field of delegate type on the two managers to
                // null, which drops all subscribers of their field-backed events at once.
                foreach (object manager in new object[] { Intel.SoftwareManager.Core.Core.DownloadAndInstallManager, Intel.SoftwareManager.Core.Core.OverallProgressManager })
                    foreach (FieldInfo field in manager.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
                        field.SetValue(manager, null);
                // Fetches from the loaded plug-in on this thread and installs the result as the
                // default the download and refresh code read.
                var dm = new DataManager();
                dm.GetAllData(null, new DoWorkEventArgs(null), false);
                DataManager.DefaultDataManager = dm;
                // First throws if the plug-in's data has no update with this title.
                Download download = dm.ListDownload.First(d => d.UpdateMsg.Title == "Sample Compiler Suite 1.1");
                Intel.SoftwareManager.Core.Core.DownloadAndInstallManager.StartDownload(download.UpdateMsg.DataProviderName, download.UpdateMsg.Id, Download.EUpdateMode.FullDownload);

                RefreshTaskManager.STaskResult? result = null;
                var refresh = new RefreshTaskManager();
                refresh.OnRefreshTaskFinished += r => result = r;
                // PerformCheckForUpdate returns with the refresh still running, and by then it has
                // already paused the started download.
                Assert.True(refresh.PerformCheckForUpdate(false));
                Assert.Equal(Download.EDownloadAndInstallMode.PausedByApp, download.DownloadAndInstallMode);
                refresh.CancelCheckForUpdate();
                // No pump is needed with the plain context, so this only polls for up to 30 s
                // until the finish event arrives from the thread pool.
                for (DateTime until = DateTime.Now.AddSeconds(30); result == null && DateTime.Now < until; Thread.Sleep(20)) { }

                Assert.Equal(RefreshTaskManager.ETaskFinishStatus.Cancel, result.Value.TaskFinishStatus);
                // After the cancel the download is downloading again, not left paused.
                Assert.Equal(Download.EDownloadAndInstallMode.Downloading, download.DownloadAndInstallMode);

                // a refresh whose plug-in throws ends as failed and hands the downloads back too
                result = null;
                // Single throws unless exactly one provider is loaded. That provider's plug-in is
                // swapped for a throwing fake under the same name.
                Intel.SoftwareManager.Core.Core.DataProviderManager.DataProviderList.Single().DataProviderPlugin = new FakeProvider { Name = download.UpdateMsg.DataProviderName, Throws = true };
                Assert.True(refresh.PerformCheckForUpdate(false));
                for (DateTime until = DateTime.Now.AddSeconds(30); result == null && DateTime.Now < until; Thread.Sleep(20)) { }
                Assert.Equal(RefreshTaskManager.ETaskFinishStatus.Failed, result.Value.TaskFinishStatus);
                Assert.Equal(Download.EDownloadAndInstallMode.Downloading, download.DownloadAndInstallMode);
                // Cancels the download so it doesn't keep running into later tests.
                Intel.SoftwareManager.Core.Core.DownloadAndInstallManager.CancelDownload(download.UpdateMsg.DataProviderName, download.UpdateMsg.Id);
            }
            finally
            {
                StandIns.Stop(server);
                // Leaves an empty default so later tests don't see this test's downloads.
                DataManager.DefaultDataManager = new DataManager();
            }
        }

        [Fact]
        public void CommandLineParsesSwitchesAndRejectsBadOnes()
        {
            // Long switches take two dashes and short ones a single dash; -fnc is a flag and -pid
            // takes a number.
            var check = new CmdLine(new[] { "--action", "check", "--product_guid", "{G}", "-fnc", "-pid", "12" });
            Assert.True(check.IsCmdLineCorrect);
            Assert.Equal(CmdLine.EAction.Check, check.Action);
            Assert.Equal("{G}", check.ProductGuid);
            Assert.True(check.IsKillFNC);
            Assert.Equal(12, check.Pid);

            var copy = new CmdLine(new[] { "--action", "copy_file", "--file_from", "a", "--file_to", "b" });
            Assert.Equal(new[] { "a", "b" }, new[] { copy.FileFrom, copy.FileTo });

            // A known switch with an unknown action value makes the command line incorrect.
            Assert.False(new CmdLine(new[] { "--action", "jump" }).IsCmdLineCorrect);
            var unknown = new CmdLine(new[] { "--colour", "red" });
            Assert.False(unknown.IsCmdLineCorrect);
            // The message names the switch without its leading dashes.
            Assert.Equal("Unknown switch: colour", unknown.ErrorMessage);
            // An argument with no leading dash is reported as an incorrect switch, quoting its
            // text.
            Assert.Equal("Incorrect switch: loose", new CmdLine(new[] { "loose" }).ErrorMessage);
        }

        [Fact]
        public void CheckIsAllowedOnlyWhenSomethingMayHaveChangedToday()
        {
            DataSetLocalStore store = LocalStoreDataManager.Default.DataSetLocalStore;
            // Seeds product {P} with one download marked as not new, and saves it so
            // IsCheckAllowed reads it.
            store.Clear();
            store.Products.AddProductsRow("SampleProductLine", "{P}", "Product", "1.0");
            store.Downloads.AddDownloadsRow("SampleProductLine", "U1", "{P}", "Update", 0, 0, 0, 0, "", false).is_new = false;
            LocalStoreDataManager.Default.SaveLocalStore();

            // A last check yesterday allows a check.
            UserConfig.Default.LastCheckForUpdateDate = DateTime.Now.AddDays(-1);
            Assert.True(CmdLineActionManager.IsCheckAllowed("{P}"));
            // A check made now refuses {P} but still allows a product guid the store does not
            // hold.
            UserConfig.Default.LastCheckForUpdateDate = DateTime.Now;
            Assert.False(CmdLineActionManager.IsCheckAllowed("{P}"));
            Assert.True(CmdLineActionManager.IsCheckAllowed("{OTHER}"));

            // A new download for {P} allows the check again on the same day.
            store.Downloads[0].is_new = true;
            LocalStoreDataManager.Default.SaveLocalStore();
            Assert.True(CmdLineActionManager.IsCheckAllowed("{P}"));
            // Leaves the shared in-memory store empty for later tests.
            store.Clear();
        }

        [Fact]
        public void NextCheckDateFollowsTheAutomaticFrequency()
        {
            DateTime last = DateTime.Now.AddHours(-1);
            UserConfig.Default.LastCheckForUpdateDate = last;
            // Frequency 0 adds a day, 1 a week and 2 a month to the last check time.
            Assert.Equal(last.AddDays(1), Kernel.RefreshTaskManager.GetNextTimeForUpdate(0));
            Assert.Equal(last.AddDays(7), Kernel.RefreshTaskManager.GetNextTimeForUpdate(1));
            Assert.Equal(last.AddMonths(1), Kernel.RefreshTaskManager.GetNextTimeForUpdate(2));

            // Last check two days ago: last plus one day is already past, so the next time comes
            // out as about now, within 5 s.
            UserConfig.Default.LastCheckForUpdateDate = DateTime.Now.AddDays(-2);
            Assert.True((Kernel.RefreshTaskManager.GetNextTimeForUpdate(0) - DateTime.Now).Duration() < TimeSpan.FromSeconds(5));
        }

        [Fact]
        public void ReadStatusLowersTheUnreadCountsAndIsSaved()
        {
            // Two updates, one news item and one licence, none known to the store that is cleared
            // below.
            DataManager dm = new DataManager();
            dm.ListDownload.Add(new Download(new UpdateMsg { DataProviderName = "D", Id = "U1" }));
            dm.ListDownload.Add(new Download(new UpdateMsg { DataProviderName = "D", Id = "U2" }));
            dm.ListNewsMsg.Add(new NewsMsg { DataProviderName = "D", Id = "N1" });
            dm.ListLicenseMsg.Add(new LicenseMsg { DataProviderName = "D", Id = "L1" });
            DataManager.DefaultDataManager = dm;
            LocalStoreDataManager.Default.DataSetLocalStore.Clear();
            // Adds the messages to the store as unread, giving the counts 2, 1 and 1.
            LocalStoreUpdater.UpdateLocalStore();

            Assert.Equal(new[] { 2, 1, 1 }, new[] { DownloadsLogic.GetUnreadUpdatesCount(), NewsLogic.GetUnreadNewsCount(), LicensesLogic.GetUnreadLicensesCount() });
            // True when the status changes, false when the item is already read.
            Assert.True(DownloadsLogic.SetReadStatus(dm.ListDownload[0].UpdateMsg, true));
            Assert.False(DownloadsLogic.SetReadStatus(dm.ListDownload[0].UpdateMsg, true));
            NewsLogic.SetReadStatus(dm.ListNewsMsg[0], true);
            LicensesLogic.SetReadStatus(dm.ListLicenseMsg[0], true);
            Assert.Equal(new[] { 1, 0, 0 }, new[] { DownloadsLogic.GetUnreadUpdatesCount(), NewsLogic.GetUnreadNewsCount(), LicensesLogic.GetUnreadLicensesCount() });

            // A fresh manager reloads from disk, which shows each SetReadStatus call saved the
            // store.
            var saved = new LocalStoreDataManager();
            saved.LoadLocalStore();
            Assert.True(saved.DataSetLocalStore.Downloads.FindBydata_providerupdate_id("D", "U1").is_read);
            Assert.True(saved.DataSetLocalStore.ProductNews.FindBydata_providernews_id("D", "N1").is_read);
            Assert.True(saved.DataSetLocalStore.Licenses.FindBydata_providerlicense_id("D", "L1").is_read);
            DataManager.DefaultDataManager = new DataManager();
        }
    }
}
