using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Intel.RemoteMonitoring.ism.irc;
using Intel.SoftwareManager.Core.Data;
using Intel.SoftwareManager.Core.LocalStore;
using Xunit;
using CoreClass = Intel.SoftwareManager.Core.Core;

namespace Core.Tests
{
    // Starts the update server stand-in and lays out the stand-in plug-in in a Plugins folder,
    // as they stand beside the manager's exe.
    public static class StandIns
    {
        public static readonly string RepoRoot = FindRepoRoot();

        static string FindRepoRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "IntelSoftwareManager.sln"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        public static Process StartUpdateServer(int rate = 0)
        {
            var server = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(RepoRoot, "stubs/update_server/range_server.py") +
                "\" --port 8086 --rate " + rate) { UseShellExecute = false, RedirectStandardError = true });
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", 8086)) return server; } catch (SocketException) { Thread.Sleep(100); }
            }
            throw new Exception("update server stand-in did not start");
        }

        public static void Stop(Process server)
        {
            if (!server.HasExited) { server.Kill(); server.WaitForExit(); }
        }

        public static string LayOutPlugins(string root)
        {
            string folder = Path.Combine(root, "Plugins", "SampleProductLine");
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(Path.Combine(RepoRoot, "stubs/DataProviderPlugin/bin/Debug")))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
            return Path.GetDirectoryName(folder);
        }

        public static void InstallProductRecords(bool install)
        {
            string records = LocalProductDataProvider.GetDataBaseLocation(true);
            foreach (string file in Directory.GetFiles(records, "*.ini")) File.Delete(file);
            if (install)
                foreach (string file in Directory.GetFiles(Path.Combine(RepoRoot, "stubs/product_records"), "*.ini"))
                    File.Copy(file, Path.Combine(records, Path.GetFileName(file)));
        }
    }

    [Collection("core")]
    public class CoreDataJobTests
    {
        public CoreDataJobTests()
        {
            TestHome.Init();
        }

        static DataManager.EGetDataStatus Refresh()
        {
            DataManager.DefaultDataManager.GetAllData(null, new DoWorkEventArgs(null), false);
            return DataManager.DefaultDataManager.GetDataStatus;
        }

        [Fact]
        public void LoadsThePluginRefreshesDataAndSavesTheLocalStore()
        {
            Assert.True(CoreClass.DataProviderManager.LoadDataProviders(StandIns.LayOutPlugins(TestHome.Path)));
            Assert.True(CoreClass.DataProviderManager.DataProviderList.Single().IsActive);
            CoreClass.DataProviderManager.InitializeDataProviders();
            StandIns.InstallProductRecords(true);
            Process server = StandIns.StartUpdateServer();
            try
            {
                Assert.Equal(DataManager.EGetDataStatus.Success, Refresh());
                DataManager dm = DataManager.DefaultDataManager;
                Assert.Equal(2, dm.ListProducts.Count);
                Assert.Equal(4, dm.ListDownload.Count);
                Assert.Equal(2, dm.ListNewsMsg.Count);
                Assert.Equal(2, dm.ListLicenseMsg.Count);

                LocalStoreDataManager.Default.DataSetLocalStore.Clear();
                LocalStoreUpdater.UpdateLocalStore();
                var loaded = new LocalStoreDataManager();
                Assert.True(loaded.LoadLocalStore());
                Assert.Equal(dm.ListDownload.Select(d => d.UpdateMsg.Id).OrderBy(s => s), loaded.DataSetLocalStore.Downloads.Select(r => (string)r[1]).OrderBy(s => s));
                Assert.Equal(dm.ListProducts.Select(p => p.ProductName).OrderBy(s => s), loaded.DataSetLocalStore.Products.Select(r => r.product_name).OrderBy(s => s));
                Assert.Equal(2, loaded.DataSetLocalStore.ProductNews.Count);
                Assert.Equal(2, loaded.DataSetLocalStore.Licenses.Count);

                StandIns.InstallProductRecords(false);
                Assert.Equal(DataManager.EGetDataStatus.ErrorNoProductInstalled, Refresh());
                StandIns.InstallProductRecords(true);
            }
            finally
            {
                StandIns.Stop(server);
            }
            Assert.Equal(DataManager.EGetDataStatus.ErrorNoUpdateServerConnection, Refresh());
        }
    }
}
