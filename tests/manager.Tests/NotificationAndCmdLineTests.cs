/*
 * Tests for tray popups, two command-line actions and usage counts written to the agent's SQLite
 * database. The popup test builds a DataManager by hand and writes it into the cleared local
 * store. It then asks SystemTrayNotificationManager to prepare and show notifications, and
 * compares the titles, descriptions and buttons of the visible PopUpNotification forms with texts
 * read from the manager's resources. The command-line test moves a file into folders that don't
 * yet exist, and checks that CloseAllInstances ends a process running the agent's exe only when
 * passed true. Each test instance first redirects the data home and loads the core settings.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Core.Tests;
using Intel.RemoteMonitoring;
using Intel.SoftwareManager;
using Intel.SoftwareManager.Core.Data;
using Intel.SoftwareManager.Core.LocalStore;
using Intel.SoftwareManager.GUI.Notification;
using Intel.SoftwareManager.Tasks;
using Xunit;

namespace Manager.Tests
{
    public class NotificationAndCmdLineTests
    {
        /// <summary>
        /// Reads the manager's own string resources, so expected texts are taken from the same
        /// source as the popups' texts.
        /// </summary>
        static readonly ResourceManager Texts = new ResourceManager("Intel.SoftwareManager.Properties.Resources", typeof(MainForm).Assembly);

        public NotificationAndCmdLineTests()
        {
            TestHome.Init();
            Kernel.CmdLine = new CmdLine(new string[0]);
            Kernel.InitCoreDllSettings(); // notification frequencies 3;2;1 from the settings
        }

        /// <summary>
        /// Builds a licence for product "P" plus id whose end date is days from today, negative for
        /// the past. The renew URL contains the id, which tells the popups apart.
        /// </summary>
        static LicenseMsg Licence(string id, LicenseMsg.ELicenseType type, LicenseMsg.ELicenseExpirationStatus status, int days)
        {
            var l = new LicenseMsg { DataProviderName = "D", Id = id, ProductId = "P" + id, LicenseType = type, LicenseExpirationStatus = status,
                LicenseExpirationEndDate = DateTime.Now.Date.AddDays(days), LicenseRenewURL = "http://renew/" + id };
            l.InitShowNotificationField(); // as the product data parser does
            return l;
        }

        // The popups ShowUpdateLicenseNewsNotifications leaves on screen.
        static List<PopUpNotification> Shown(SystemTrayNotificationManager stm, bool licencesOnly)
        {
            // Closes popups left by an earlier round, so the returned list holds only this
            // round's.
            foreach (PopUpNotification popup in Application.OpenForms.OfType<PopUpNotification>().ToList())
                popup.ClosePopup();
            // Show runs only when Prepare reports something to show; otherwise the returned list
            // is empty.
            if (stm.PrepareUpdateLicenseNewsNotifications(licencesOnly))
                stm.ShowUpdateLicenseNewsNotifications();
            return Application.OpenForms.OfType<PopUpNotification>().Where(f => f.Visible).ToList();
        }

        [Fact]
        public void PopupsFollowTypeStatusFrequencyAndTheUserSettings()
        {
            var dm = new DataManager();
            dm.ListProducts.Add(new Product { DataProviderName = "D", Id = "PS", ProductName = "Suite", ProductVersion = "1.0" });
            dm.ListProducts.Add(new Product { DataProviderName = "D", Id = "PE", ProductName = "Library", ProductVersion = "2.0" });
            dm.ListDownload.Add(new Download(new UpdateMsg { DataProviderName = "D", Id = "U", Title = "Update one", ShowPopupNotification = true }));
            dm.ListNewsMsg.Add(new NewsMsg { DataProviderName = "D", Id = "N" });
            dm.ListLicenseMsg.Add(Licence("S", LicenseMsg.ELicenseType.Subscription, LicenseMsg.ELicenseExpirationStatus.Warning, 2));
            dm.ListLicenseMsg.Add(Licence("E", LicenseMsg.ELicenseType.Evaluation, LicenseMsg.ELicenseExpirationStatus.Warning, 5));
            DataManager.DefaultDataManager = dm;
            LocalStoreDataManager.Default.DataSetLocalStore.Clear();
            // Writes the messages to the store, so read and reminder flags have rows to update.
            LocalStoreUpdater.UpdateLocalStore();
            var stm = new SystemTrayNotificationManager();
            try
            {
                // a check: the update, the news and the subscription 2 days before its end; the
                // evaluation 5 days before its end is not on a day of the frequency
                List<PopUpNotification> shown = Shown(stm, false);
                // Both lists are sorted, so the order in which popups open does not matter.
                Assert.Equal(new[] { string.Format(Texts.GetString("notification_title_license_subscription_warning_at"), 2),
                    Texts.GetString("notification_title_news"), Texts.GetString("notification_title_update") }.OrderBy(t => t), shown.Select(p => p.Title).OrderBy(t => t));
                var subscription = (PopUpLicenseNotification)shown.Single(p => p is PopUpLicenseNotification);
                Assert.Equal(string.Format(Texts.GetString("notification_description_license_subscription_warning_prd"), "Suite", "1.0"), subscription.Description);
                // A subscription warning offers the extend button, linking to its renew URL.
                Assert.Equal(new[] { Texts.GetString("notification_button_extend"), "http://renew/S" }, new[] { subscription.ButtonBuyName, subscription.ButtonBuyUrl });
                Assert.Equal(string.Format(Texts.GetString("notification_description_update"), "Update one"), shown.Single(p => p.Title == Texts.GetString("notification_title_update")).Description);

                // expired: the evaluation on any day, with the buy button; the subscription renews;
                // updates are off by the user's setting
                dm.ListLicenseMsg.Clear();
                dm.ListLicenseMsg.Add(Licence("S", LicenseMsg.ELicenseType.Subscription, LicenseMsg.ELicenseExpirationStatus.Expired, -1));
                dm.ListLicenseMsg.Add(Licence("E", LicenseMsg.ELicenseType.Evaluation, LicenseMsg.ELicenseExpirationStatus.Expired, -40));
                // Marked for a popup again, so only the user setting below holds the update back.
                dm.ListDownload[0].UpdateMsg.ShowPopupNotification = true;
                UserConfig.Default.DisablePopupBalloonNotificationForUpdates = true;
                shown = Shown(stm, false);
                // Only the two expired licences are shown.
                Assert.Equal(2, shown.Count);
                var evaluation = shown.OfType<PopUpLicenseNotification>().Single(p => p.ButtonBuyUrl == "http://renew/E");
                // The expired evaluation's title carries its end date, 40 days back, in long date
                // form.
                Assert.Equal(string.Format(Texts.GetString("notification_title_license_evaluation_expared_at"), DateTime.Now.Date.AddDays(-40).ToLongDateString()), evaluation.Title);
                Assert.Equal(string.Format(Texts.GetString("notification_description_license_evaluation_warning_prd"), "Library"), evaluation.Description);
                Assert.Equal(Texts.GetString("notification_button_buy"), evaluation.ButtonBuyName);
                // The other popup, the expired subscription, offers renew instead of buy.
                Assert.Equal(Texts.GetString("notification_button_renew"), ((PopUpLicenseNotification)shown.Single(p => p != evaluation)).ButtonBuyName);

                // "do not remind me again" and the buy button's read status are saved
                evaluation.InvokeOnDoNotRemindMeAgain();
                evaluation.InvokeOnSetReadStatus();
                // Reloading from disk shows that both handlers saved licence E's row.
                var saved = new LocalStoreDataManager();
                saved.LoadLocalStore();
                DataSetLocalStore.LicensesRow row = saved.DataSetLocalStore.Licenses.FindBydata_providerlicense_id("D", "E");
                Assert.Equal(new[] { false, true }, new[] { row.is_new, row.is_read });

                // licences off by the user's setting: nothing is shown
                UserConfig.Default.DisablePopupBalloonNotificationForLicenses = true;
                // Asked for licences only; with licences turned off nothing opens.
                Assert.Empty(Shown(stm, true));
            }
            finally
            {
                // Closes popups and turns both user settings off again for later tests.
                stm.CloseAllPopups();
                UserConfig.Default.DisablePopupBalloonNotificationForUpdates = false;
                UserConfig.Default.DisablePopupBalloonNotificationForLicenses = false;
                DataManager.DefaultDataManager = new DataManager();
            }
        }

        [Fact]
        public void CopyFileMovesTheFileAndCloseAllEndsTheAgent()
        {
            string from = Path.Combine(TestHome.Path, "a.txt");
            // The target folders don't exist yet, so CopyFile must create them; the source is gone
            // afterwards, so the file is moved.
            string to = Path.Combine(TestHome.Path, "new", "folder", "b.txt");
            Directory.CreateDirectory(TestHome.Path);
            File.WriteAllText(from, "payload");
            var cmd = new CmdLine(new[] { "--action", "copy_file", "--file_from", from, "--file_to", to });
            Assert.True(cmd.IsCmdLineCorrect, cmd.ErrorMessage);
            CmdLineActionManager.CopyFile(cmd.FileFrom, cmd.FileTo);
            Assert.False(File.Exists(from));
            Assert.Equal("payload", File.ReadAllText(to));

            // a process that runs the agent's exe, as "mono intelremotemonagent.exe" does
            Process p = Process.Start("python3", "-c \"import time; time.sleep(60)\" \"" + Path.Combine(TestHome.Path, "intelremotemonagent.exe") + "\"");
            // With false the process is still running 500 ms later.
            CmdLineActionManager.CloseAllInstances(false);
            Assert.False(p.WaitForExit(500));
            // With true it exits within 5 s.
            CmdLineActionManager.CloseAllInstances(true);
            Assert.True(p.WaitForExit(5000));
        }

        [Fact]
        public void UsageCountsAreWrittenToTheAgentDatabase()
        {
            // Recreates the agent database from the repository's schema script, deleting any
            // earlier file so every count starts at zero.
            string db = LocalDb.GetLocalDBLocation();
            Directory.CreateDirectory(Path.GetDirectoryName(db));
            File.Delete(db);
            using (var con = new SQLiteConnection("Data Source=" + db))
            {
                con.Open();
                new SQLiteCommand(File.ReadAllText(Path.Combine(StandIns.RepoRoot, "001_IntelRemoteMonitoring/src/Schema.sql")), con).ExecuteNonQuery();
            }

            // Two refresh actions, one feature and one list entry, written to the database when
            // sent.
            var usage = new ISMUsageInfo();
            usage.AddActionUsage("ism.refresh");
            usage.AddActionUsage("ism.refresh");
            usage.AddFeatureUsage("tab.news");
            usage.AddOtherUsageList("download.ids", "U1");
            usage.SendUsageInfoToHomePhone();

            var rows = new List<string>();
            using (var con = new SQLiteConnection("Data Source=" + db))
            {
                con.Open();
                // Sorted by event_id, so the comparison does not rely on insert order.
                using (SQLiteDataReader r = new SQLiteCommand("SELECT product_id, event_id, component_id, count FROM events_b ORDER BY event_id", con).ExecuteReader())
                    while (r.Read()) rows.Add(r.GetString(0) + " " + r.GetString(1) + " " + r.GetString(2) + " " + r.GetInt64(3));
            }
            // The two refresh actions sum to a count of 2 with "action" as component, and the
            // feature uses "feature". The list entry stores its value U1 as the component, with a
            // count of 1.
            Assert.Equal(new[] { "ism2 download.ids U1 1", "ism2 ism.refresh action 2", "ism2 tab.news feature 1" }, rows);
        }
    }
}
