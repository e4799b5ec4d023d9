using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Intel.SoftwareManager.Core.Data;
using Intel.SoftwareManager.Core.DataProvider.DataParser;
using Intel.SoftwareManager.Core.Downloader;
using Intel.SoftwareManager.Core.LocalStore;
using Intel.SoftwareManager.DataProvider.Interface;
using Xunit;
using CoreClass = Intel.SoftwareManager.Core.Core;

namespace Core.Tests
{
    // A provider with given answers, registered in the core's provider list the way
    // LoadDataProviders registers a loaded plug-in.
    class FakeProvider : IDataProviderPlugin
    {
        public string Name { get; set; }
        public EGetDataError ListError = EGetDataError.ErrorNone;
        public EGetDataError DataError = EGetDataError.ErrorNone;
        public string ListXml = "<root><format>1.0</format><product><id>P1</id><name>Product</name><version>1.0</version></product></root>";
        public string DataXml = "<root><format>1.0</format></root>";

        public Version Version { get { return new Version(1, 0); } }
        public bool ValidateISMVersion(Version ismVersion) { return true; }
        public void Initialize() { }
        public EGetDataError GetProductList(out string xml, bool useLocalCache) { xml = ListError == EGetDataError.ErrorZeroProductsInstalled ? "" : ListXml; return ListError; }
        public EGetDataError GetDataByProduct(string productId, out string xml, bool licensesOnly, bool useLocalCache) { xml = DataXml; return DataError; }
        public bool ValidateDownloadedUpdate(string fileName, string checksum, out string errorMessage) { errorMessage = ""; return true; }
        public bool ActivateProduct(string licenseId) { return false; }
        public void CancelCurrentActionAsync() { }

        public static DataManager GetAllData(params FakeProvider[] providers)
        {
            CoreClass.DataProviderManager.DataProviderList.Clear();
            foreach (FakeProvider p in providers)
            {
                var dp = new Intel.SoftwareManager.Core.DataProvider.DataProvider(p.Name);
                dp.DataProviderPlugin = p;
                dp.IsActive = true;
                CoreClass.DataProviderManager.DataProviderList.Add(dp);
            }
            var dm = new DataManager();
            dm.GetAllData(null, new DoWorkEventArgs(null), false);
            return dm;
        }
    }

    [Collection("core")]
    public class DataRulesTests
    {
        public DataRulesTests()
        {
            TestHome.Init();
        }

        static string Update(string id, string title, params string[] related)
        {
            return "<update><id>" + id + "</id><title>" + title + "</title><allow_to_download_update>1</allow_to_download_update><related_updates>" +
                string.Concat(related.Select(r => "<id>" + r + "</id>")) + "</related_updates></update>";
        }

        [Fact]
        public void StatusOfSeveralProvidersCombines()
        {
            var none = new FakeProvider { Name = "A", ListError = EGetDataError.ErrorZeroProductsInstalled };
            var noConnection = new FakeProvider { Name = "B", DataError = EGetDataError.ErrorNoConnectionToUpdateServer };
            var good = new FakeProvider { Name = "C" };

            Assert.Equal(DataManager.EGetDataStatus.ErrorNoProductInstalled, FakeProvider.GetAllData(none).GetDataStatus);
            Assert.Equal(DataManager.EGetDataStatus.ErrorNoUpdateServerConnection, FakeProvider.GetAllData(none, noConnection).GetDataStatus);
            Assert.Equal(DataManager.EGetDataStatus.ErrorNoUpdateServerConnection, FakeProvider.GetAllData(noConnection, none).GetDataStatus);
            Assert.Equal(DataManager.EGetDataStatus.Success, FakeProvider.GetAllData(noConnection, good, none).GetDataStatus);
        }

        [Fact]
        public void RelatedUpdatesSortUnderTheirParent()
        {
            var p = new FakeProvider { Name = "H" };
            p.DataXml = "<root><format>1.0</format>" + Update("U1", "Beta", "U3") + Update("U2", "Alpha") + Update("U3", "Zulu child") + Update("U4", "Gamma") + "</root>";

            List<Download> list = FakeProvider.GetAllData(p).ListDownload;

            Assert.Equal(new[] { "U2", "U1", "U3", "U4" }, list.Select(d => d.UpdateMsg.Id));
            Assert.Equal(new[] { 0, 0, 1, 0 }, list.Select(d => d.UpdateMsg.HierarchyLevel));
        }

        [Fact]
        public void SavedStateIsMergedBackIntoTheLists()
        {
            var p = new FakeProvider { Name = "M" };
            p.DataXml = "<root><format>1.0</format>" + Update("U1", "One") + Update("U2", "Two") +
                "<message><id>N1</id><title>News</title></message></root>";
            DataSetLocalStore store = LocalStoreDataManager.Default.DataSetLocalStore;
            store.Clear();
            store.Downloads.AddDownloadsRow("M", "U1", "P1", "One", (int)Download.EDownloadAndInstallMode.Paused, (int)Download.EUpdateMode.FullDownload, 0, 40, "/tmp/one.bin", false);
            store.ProductNews.AddProductNewsRow("M", "N1", "P1", "News", true, false);

            DataManager dm = FakeProvider.GetAllData(p);
            store.Clear();

            Download saved = dm.GetDownloadByUpdateId("M", "U1");
            Assert.Equal(Download.EDownloadAndInstallMode.Paused, saved.DownloadAndInstallMode);
            Assert.Equal(40, saved.DownloadingProgress);
            Assert.Equal("/tmp/one.bin", saved.DownloadLocalFile);
            Assert.False(saved.UpdateMsg.IsNew);
            Assert.True(dm.GetDownloadByUpdateId("M", "U2").UpdateMsg.IsNew);
            Assert.True(dm.ListNewsMsg[0].IsReaded);
            Assert.False(dm.ListNewsMsg[0].IsNew);
        }

        [Fact]
        public void HistoryKeepsTheNewestMaxHistoryRecordsNumberRows()
        {
            int max = CoreClass.MaxHistoryRecordsNumber;
            CoreClass.MaxHistoryRecordsNumber = 3;
            try
            {
                HistoryUpdater.ClearHistory();
                for (int i = 1; i <= 5; i++)
                    HistoryUpdater.AddHistoryItem("update " + i, HistoryUpdater.EHistoryStatus.Installed);

                var titles = LocalStoreDataManager.Default.DataSetHistory.History.Select(r => r.title);
                Assert.Equal(new[] { "update 3", "update 4", "update 5" }, titles);
            }
            finally
            {
                CoreClass.MaxHistoryRecordsNumber = max;
            }
        }

        // the Downloads row shows the time left with the bytes received and the size
        [Fact]
        public void TimeLeftTextCarriesTheReceivedAndTotalSize()
        {
            Assert.Equal("12 sec (2.1 Kb of 6.5 Kb)", new FileDownloader.DownloadProgressEventArgs(6656, 2150, 32, 375, 12).ETAString());
            Assert.Equal("2 min 5 sec (512 B of 1.5 Mb)", new FileDownloader.DownloadProgressEventArgs(1572864, 512, 0, 12000, 125).ETAString());
        }

        [Fact]
        public void ParsersRejectMalformedDocuments()
        {
            Assert.False(new ProductListParser().ParseXMLAndFillProductList("<root><format>1.0</format><product>", "X"));
            Assert.False(new ProductListParser().ParseXMLAndFillProductList("<root><product><id>P</id></product></root>", "X"));
            Assert.False(new ProductDataParser().ParseXMLAndFillProductDataLists("<root><format>1.0<update>", "X", "P"));
            Assert.False(new ProductDataParser().ParseXMLAndFillProductDataLists("<root><update><id>U</id></update></root>", "X", "P"));
        }
    }
}
