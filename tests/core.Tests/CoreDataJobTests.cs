/*
 * Drives a full data refresh through the core's static DataProviderManager and DataManager against
 * the update server process. It then round-trips the refreshed lists through the local store. It
 * also checks how the refresh status changes when the product records are removed and when the
 * server is stopped.
 */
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
    /// <summary>
    /// Tests in the "core" collection run one at a time, because they share the core's static
    /// managers.
    /// </summary>
    [Collection("core")]
    public class CoreDataJobTests
    {
        public CoreDataJobTests()
        {
            TestHome.Init();
        }

        /// <summary>
        /// Runs GetAllData synchronously on the calling thread, with no worker and fresh
        /// DoWorkEventArgs, and returns the status it left on the default manager.
        /// </summary>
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

                // Emptied first so the saved file and the reload reflect only this refresh.
                LocalStoreDataManager.Default.DataSetLocalStore.Clear();
                LocalStoreUpdater.UpdateLocalStore();
                var loaded = new LocalStoreDataManager();
                Assert.True(loaded.LoadLocalStore());
                // Column 1 of a Downloads row is the update id, the second value AddDownloadsRow
                // takes.
                Assert.Equal(dm.ListDownload.Select(d => d.UpdateMsg.Id).OrderBy(s => s), loaded.DataSetLocalStore.Downloads.Select(r => (string)r[1]).OrderBy(s => s));
                Assert.Equal(dm.ListProducts.Select(p => p.ProductName).OrderBy(s => s), loaded.DataSetLocalStore.Products.Select(r => r.product_name).OrderBy(s => s));
                Assert.Equal(2, loaded.DataSetLocalStore.ProductNews.Count);
                Assert.Equal(2, loaded.DataSetLocalStore.Licenses.Count);

                StandIns.InstallProductRecords(false);
                Assert.Equal(DataManager.EGetDataStatus.ErrorNoProductInstalled, Refresh());
                // The records go back before the server stops, so the last refresh fails on the
                // connection and not on missing products.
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
