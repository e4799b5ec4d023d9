/*
 * Checks the core's data rules with FakeProvider documents instead of a server. It covers how
 * several providers' errors combine into one refresh status, how related updates nest under their
 * parent and how licence refreshes ask each provider. It also covers how saved store rows merge
 * into fresh lists, how history is trimmed, how progress text is built and which documents the
 * parsers reject. The tests share the core's static state, so each one resets the test home in its
 * constructor and restores any static setting it changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Intel.SoftwareManager.Core.Data;
using Intel.SoftwareManager.Core.DataProvider.DataParser;
using Intel.SoftwareManager.Core.Downloader;
using Intel.SoftwareManager.Core.LocalStore;
using Intel.SoftwareManager.DataProvider.Interface;
using Xunit;
using CoreClass = Intel.SoftwareManager.Core.Core;

namespace Core.Tests
{
    [Collection("core")]
    public class DataRulesTests
    {
        public DataRulesTests()
        {
            TestHome.Init();
        }

        /// <summary>
        /// Builds one downloadable update element, with an id child in related_updates for each
        /// related update id given.
        /// </summary>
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

            // No products on the only provider gives ErrorNoProductInstalled. A connection error
            // outranks it in either order, and any provider that succeeds makes the whole refresh
            // succeed.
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

            // Roots sort by title (Alpha, Beta, Gamma), and U3 follows its parent U1 at level 1
            // even though its own title would sort last.
            Assert.Equal(new[] { "U2", "U1", "U3", "U4" }, list.Select(d => d.UpdateMsg.Id));
            Assert.Equal(new[] { 0, 0, 1, 0 }, list.Select(d => d.UpdateMsg.HierarchyLevel));

            // related lists that loop back below a root end the levels instead of the refresh
            p.DataXml = "<root><format>1.0</format>" + Update("U1", "Root", "U2") + Update("U2", "Child", "U3") + Update("U3", "Grandchild", "U2") + "</root>";
            DataManager looped = null;
            // Runs on a background thread with a ten-second join, so a refresh that never ends
            // fails the test instead of hanging it.
            var refresh = new Thread(() => looped = FakeProvider.GetAllData(p)) { IsBackground = true };
            refresh.Start();
            Assert.True(refresh.Join(10000));
            // U1 is the root at 0, U2 its child at 1 and U3 at 2; U3 pointing back to U2 adds no
            // further level.
            Assert.Equal(new[] { 0, 1, 2 }, looped.ListDownload.Select(d => d.UpdateMsg.HierarchyLevel));
        }

        [Fact]
        public void LicenceRefreshAsksEachProviderForItsOwnProducts()
        {
            string licence = "<root><format>1.0</format><license><id>L</id><title>Licence</title></license></root>";
            var a = new FakeProvider { Name = "A", DataXml = licence };
            // B lists P2 where A lists P1, so each licence must come back tagged with its own
            // provider and product.
            var b = new FakeProvider { Name = "B", DataXml = licence, ListXml = a.ListXml.Replace("P1", "P2") };
            DataManager dm = FakeProvider.GetAllData(a, b);
            Assert.Equal(2, dm.ListLicenseMsg.Count);

            Assert.True(dm.UpdateLicenceMessages());
            Assert.Equal(new[] { "A P1", "B P2" }, dm.ListLicenseMsg.Select(l => l.DataProviderName + " " + l.ProductId).OrderBy(s => s));
        }

        [Fact]
        public void SavedStateIsMergedBackIntoTheLists()
        {
            var p = new FakeProvider { Name = "M" };
            p.DataXml = "<root><format>1.0</format>" + Update("U1", "One") + Update("U2", "Two") +
                "<message><id>N1</id><title>News</title></message></root>";
            DataSetLocalStore store = LocalStoreDataManager.Default.DataSetLocalStore;
            store.Clear();
            // A saved row for U1: Paused, 40 progress and a local file; U2 has no saved row.
            store.Downloads.AddDownloadsRow("M", "U1", "P1", "One", (int)Download.EDownloadAndInstallMode.Paused, (int)Download.EUpdateMode.FullDownload, 0, 40, "/tmp/one.bin", false);
            store.ProductNews.AddProductNewsRow("M", "N1", "P1", "News", true, false);

            DataManager dm = FakeProvider.GetAllData(p);
            // Cleared before the asserts, so they read only what the refresh put into the lists.
            store.Clear();

            Download saved = dm.GetDownloadByUpdateId("M", "U1");
            Assert.Equal(Download.EDownloadAndInstallMode.Paused, saved.DownloadAndInstallMode);
            Assert.Equal(40, saved.DownloadingProgress);
            Assert.Equal("/tmp/one.bin", saved.DownloadLocalFile);
            // An update with a saved row is no longer new; one without a saved row still is.
            Assert.False(saved.UpdateMsg.IsNew);
            Assert.True(dm.GetDownloadByUpdateId("M", "U2").UpdateMsg.IsNew);
            Assert.True(dm.ListNewsMsg[0].IsReaded);
            Assert.False(dm.ListNewsMsg[0].IsNew);
        }

        [Fact]
        public void HistoryKeepsTheNewestMaxHistoryRecordsNumberRows()
        {
            int max = CoreClass.MaxHistoryRecordsNumber;
            // This static setting is shared with other tests and is restored in the finally block.
            CoreClass.MaxHistoryRecordsNumber = 3;
            try
            {
                HistoryUpdater.ClearHistory();
                for (int i = 1; i <= 5; i++)
                    HistoryUpdater.AddHistoryItem("update " + i, HistoryUpdater.EHistoryStatus.Installed);

                var titles = LocalStoreDataManager.Default.DataSetHistory.History.Select(r => r.title);
                // Five additions with room for three keep the last three, oldest first.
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
            // The first argument is shown as the total and the second as the amount received: 6656
            // / 1024 = 6.5 Kb and 2150 / 1024 ≈ 2.1 Kb, with 12 seconds left.
            Assert.Equal("12 sec (2.1 Kb of 6.5 Kb)", new FileDownloader.DownloadProgressEventArgs(6656, 2150, 32, 375, 12).ETAString());
            // Under 1024 bytes the amount stays in B; 1572864 / 1048576 = 1.5 Mb, and 125 seconds
            // reads as 2 min 5 sec.
            Assert.Equal("2 min 5 sec (512 B of 1.5 Mb)", new FileDownloader.DownloadProgressEventArgs(1572864, 512, 0, 12000, 125).ETAString());
        }

        [Fact]
        public void ParsersRejectMalformedDocuments()
        {
            // Each parser returns false both for a document that is not well formed and for one
            // without its format element.
            Assert.False(new ProductListParser().ParseXMLAndFillProductList("<root><format>1.0</format><product>", "X"));
            Assert.False(new ProductListParser().ParseXMLAndFillProductList("<root><product><id>P</id></product></root>", "X"));
            Assert.False(new ProductDataParser().ParseXMLAndFillProductDataLists("<root><format>1.0<update>", "X", "P"));
            Assert.False(new ProductDataParser().ParseXMLAndFillProductDataLists("<root><update><id>U</id></update></root>", "X", "P"));
        }
    }
}
