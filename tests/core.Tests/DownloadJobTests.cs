/*
 * Each test starts from a fresh home, loads the plug-in, refreshes with an empty local store and
 * hands the result to the download manager, then starts a slowed update server. Downloads run on
 * other threads, so tests wait by polling. They poll either for the history rows the manager
 * appends when a download or install ends, or for the mode saved in the local store when it ends
 * in error. Lower-level tests drive FileDownloader, UpdateInstaller and UpgradeDownloadListParser
 * directly, one of them against an HttpListener that ignores ranges or omits the length.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Intel.SoftwareManager.Core.Data;
using Intel.SoftwareManager.Core.Downloader;
using Intel.SoftwareManager.Core.Downloader.Upgrade;
using Intel.SoftwareManager.Core.LocalStore;
using Xunit;
using CoreClass = Intel.SoftwareManager.Core.Core;

namespace Core.Tests
{
    // Downloads and installs the stand-in plug-in's updates from the update server stand-in through
    // the core's DownloadAndInstallManager, as the manager's Downloads tab drives it.
    [Collection("core")]
    public class DownloadJobTests : IDisposable
    {
        /// <summary>
        /// Provider name and update ids of the plug-in's updates; the history strings give their
        /// titles: Suite is Sample Compiler Suite 1.1, Docs its Documentation Pack and Update1 its
        /// Update 1.
        /// </summary>
        const string Provider = "SampleProductLine";
        const string Suite = "96c250c5-b663-430d-9076-b637f6b4dedd";
        const string Docs = "95e235e3-3de2-48ca-8d30-a0d37dcdf358";
        const string Update1 = "48aac09d-22ce-4c41-ba2f-cecedc78c3b8";
        /// <summary>
        /// Reference copies of what the server serves; downloaded files are compared with them byte
        /// for byte.
        /// </summary>
        static readonly string Payloads = Path.Combine(StandIns.RepoRoot, "stubs/update_server/payloads");
        readonly Process _server;

        public DownloadJobTests()
        {
            TestHome.Init();
            CoreClass.DataProviderManager.LoadDataProviders(StandIns.LayOutPlugins(TestHome.Path));
            CoreClass.DataProviderManager.InitializeDataProviders();
            StandIns.InstallProductRecords(true);
            // A new folder for each test, so no file left by an earlier test is taken for a
            // partial download.
            CoreClass.DefaultDownloadLocation = Path.Combine(TestHome.Path, "Downloads_" + Guid.NewGuid().ToString("N"));
            // slow enough that a download is still running when the next one is asked for
            _server = StandIns.StartUpdateServer(20000);

            // a refresh with no saved download state, joined to the manager as the manager's refresh joins it
            LocalStoreDataManager.Default.DataSetLocalStore.Clear();
            var dm = new DataManager();
            dm.GetAllData(null, new DoWorkEventArgs(null), false);
            // Links to the previous default manager's downloads are cleared before the swap, and
            // Initialize runs only once the new lists are the default.
            CoreClass.DownloadAndInstallManager.ClearMemoryLinks();
            DataManager.DefaultDataManager = dm;
            CoreClass.DownloadAndInstallManager.Initialize();
            // History is emptied so that WaitForHistory counts only this test's rows.
            HistoryUpdater.ClearHistory();
        }

        public void Dispose()
        {
            StandIns.Stop(_server);
        }

        static Download Get(string id)
        {
            return DataManager.DefaultDataManager.GetDownloadByUpdateId(Provider, id);
        }

        static void WaitFor(Func<bool> done)
        {
            // Polls up to 300 times, 100 ms apart (about 30 seconds), then asserts once more so
            // that a timeout fails the test.
            for (int i = 0; i < 300 && !done(); i++) Thread.Sleep(100);
            Assert.True(done());
        }

        // the history row is the last thing the manager writes when a download or an install ends
        static void WaitForHistory(params string[] rows)
        {
            var history = LocalStoreDataManager.Default.DataSetHistory.History;
            // Waits on the row count only, then checks each row's text in the order added: status
            // is a format string whose {0} takes the title.
            WaitFor(() => history.Rows.Count == rows.Length);
            Assert.Equal(rows, history.Select(r => string.Format(r.status, r.title)));
        }

        [Fact]
        public void DownloadsValidatesAndInstallsAnUpdate()
        {
            // Fetched before the start, so the same Download object is checked after the manager
            // changes it.
            Download download = Get(Suite);
            CoreClass.DownloadAndInstallManager.StartDownload(Provider, Suite, Download.EUpdateMode.FullDownload);
            WaitForHistory("Sample Compiler Suite 1.1 downloaded");
            Assert.Equal(Download.EDownloadAndInstallMode.Downloaded, download.DownloadAndInstallMode);
            Assert.Equal(File.ReadAllBytes(Path.Combine(Payloads, "sample_compiler_suite_1.1.exe")), File.ReadAllBytes(download.DownloadLocalFile));

            CoreClass.DownloadAndInstallManager.InstallUpdate(Provider, Suite, false);
            // Installing appends a second row after the download's row.
            WaitForHistory("Sample Compiler Suite 1.1 downloaded", "Sample Compiler Suite 1.1 installed");
            Assert.Equal(Download.EDownloadAndInstallMode.Installed, download.DownloadAndInstallMode);
        }

        [Fact]
        public void OnLineInstallerUpgradeDownloadsTheListedFilesAndInstalls()
        {
            Download download = Get(Update1);
            CoreClass.DownloadAndInstallManager.StartDownload(Provider, Update1, Download.EUpdateMode.Upgrade);
            // A single Upgrade call ends with both rows, download then install, with no separate
            // InstallUpdate call.
            WaitForHistory("Sample Compiler Suite 1.1 Update 1 downloaded", "Sample Compiler Suite 1.1 Update 1 installed");

            // Each file the upgrade fetched into the on-line installer folder must match its copy
            // under the payloads folder.
            string image = download.GetOnLineInstallerDownlaodFolder();
            foreach (string name in new[] { "setup.exe", "components.txt" })
                Assert.Equal(File.ReadAllBytes(Path.Combine(Payloads, "sample_compiler_suite_1.1_update1_online", name)), File.ReadAllBytes(Path.Combine(image, name)));
            // The installer to run comes from the list's execute element: its module path and its
            // arguments.
            Assert.Equal(Path.Combine(image, "setup.exe"), download.Installer.FileName);
            Assert.Equal("--silent --upgrade", download.Installer.CommandLine);
        }

        [Fact]
        public void DownloadsPastTheLimitWaitInTheQueue()
        {
            int max = CoreClass.MaxAllowedDownloadsNumber;
            // With only one download allowed, the slowed server keeps the first download running,
            // so the second must wait in the queue.
            CoreClass.MaxAllowedDownloadsNumber = 1;
            try
            {
                CoreClass.DownloadAndInstallManager.StartDownload(Provider, Suite, Download.EUpdateMode.FullDownload);
                CoreClass.DownloadAndInstallManager.StartDownload(Provider, Docs, Download.EUpdateMode.FullDownload);
                Assert.Equal(Download.EDownloadAndInstallMode.InDownloadQueue, Get(Docs).DownloadAndInstallMode);

                // The queued download starts once the first one ends, which gives the rows in this
                // order.
                WaitForHistory("Sample Compiler Suite 1.1 downloaded", "Sample Compiler Suite 1.1 Documentation Pack downloaded");
            }
            finally
            {
                CoreClass.MaxAllowedDownloadsNumber = max;
            }
        }

        [Fact]
        public void ResumeContinuesAPausedFileWhereItStopped()
        {
            byte[] payload = File.ReadAllBytes(Path.Combine(Payloads, "sample_compiler_suite_1.1.exe"));
            Download download = Get(Suite);
            // Points the download at a partial file, holding the first 4000 payload bytes and
            // marked Paused, as a stopped download would leave it.
            download.DownloadLocalFile = CoreClass.DefaultDownloadLocation + "\\sample_compiler_suite_1.1.exe";
            Directory.CreateDirectory(CoreClass.DefaultDownloadLocation);
            File.WriteAllBytes(download.DownloadLocalFile, payload.Take(4000).ToArray());
            download.DownloadAndInstallMode = Download.EDownloadAndInstallMode.Paused;

            CoreClass.DownloadAndInstallManager.ResumeDownload(Provider, Suite);
            WaitForHistory("Sample Compiler Suite 1.1 downloaded");
            // The resumed file must equal the whole payload, neither cut short nor with bytes
            // repeated.
            Assert.Equal(payload, File.ReadAllBytes(download.DownloadLocalFile));
        }

        [Fact]
        public void AWrongChecksumEndsTheDownloadInError()
        {
            Download download = Get(Docs);
            // A checksum the payload cannot match, so the check after the download fails.
            download.UpdateMsg.DownloadCheksum = new string('0', 40);
            CoreClass.DownloadAndInstallManager.StartDownload(Provider, Docs, Download.EUpdateMode.FullDownload);

            var stored = LocalStoreDataManager.Default.DataSetLocalStore.Downloads;
            // A failed download writes no history row, so the wait is on the mode saved in the
            // local store.
            WaitFor(() => stored.FindBydata_providerupdate_id(Provider, Docs).download_and_install_mode == (int)Download.EDownloadAndInstallMode.Error);
            Assert.Equal(FileDownloader.EErrorType.ErrorIncorrectFileCheksum, download.Downloader.ErrorType);
            Assert.Empty(LocalStoreDataManager.Default.DataSetHistory.History);

            // with its provider no longer active, nothing can check the file, so it is not taken
            CoreClass.DataProviderManager.DataProviderList.Single().IsActive = false;
            CoreClass.DownloadAndInstallManager.StartDownload(Provider, Suite, Download.EUpdateMode.FullDownload);
            WaitFor(() => stored.FindBydata_providerupdate_id(Provider, Suite).download_and_install_mode == (int)Download.EDownloadAndInstallMode.Error);
            Assert.Empty(LocalStoreDataManager.Default.DataSetHistory.History);
        }

        // a server that answers a resume's Range with the whole file, or sends a file with no length
        [Fact]
        public void ServersThatIgnoreRangesOrSendNoLengthGiveTheWholeFile()
        {
            byte[] payload = File.ReadAllBytes(Path.Combine(Payloads, "sample_compiler_suite_1.1.exe"));
            // A server on port 8087 that ignores any Range header and always sends the whole
            // payload: with a Content-Length on every path except /chunked, which is sent chunked
            // with no length.
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:8087/");
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    // Loops until listener.Stop makes GetContext throw; the catch absorbs that and
                    // the thread ends.
                    while (true)
                    {
                        HttpListenerContext c = listener.GetContext();
                        c.Response.SendChunked = c.Request.Url.AbsolutePath == "/chunked";
                        if (!c.Response.SendChunked) c.Response.ContentLength64 = payload.Length;
                        c.Response.OutputStream.Write(payload, 0, payload.Length);
                        c.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            try
            {
                string resumed = Path.Combine(TestHome.Path, "resumed.exe"), unsized = Path.Combine(TestHome.Path, "unsized.exe");
                // A 4000-byte partial file makes this a resume, and the result must be the payload
                // itself, not 4000 bytes followed by the payload.
                File.WriteAllBytes(resumed, payload.Take(4000).ToArray());
                Assert.Equal(FileDownloader.EDownloadFinish.Success, Fetch("http://127.0.0.1:8087/whole", resumed));
                Assert.Equal(payload, File.ReadAllBytes(resumed));
                // With no length to compare against, the download must still end as Success and
                // hold every byte.
                Assert.Equal(FileDownloader.EDownloadFinish.Success, Fetch("http://127.0.0.1:8087/chunked", unsized));
                Assert.Equal(payload, File.ReadAllBytes(unsized));
            }
            finally
            {
                listener.Stop();
            }
        }

        static FileDownloader.EDownloadFinish Fetch(string url, string fileName)
        {
            var downloader = new FileDownloader { DownloadURL = url, DownloadFileName = fileName };
            // Canceled is only the starting value; the finish event may fire on another thread,
            // and the ManualResetEvent waits up to 30 seconds for it.
            var status = FileDownloader.EDownloadFinish.Canceled;
            var finished = new ManualResetEvent(false);
            downloader.OnDownloadFinished += s => { status = s; finished.Set(); };
            downloader.StartDownload();
            Assert.True(finished.WaitOne(30000));
            return status;
        }

        [Fact]
        public void InstallerExitCodeGivesTheInstallFinish()
        {
            string installer = Path.Combine(Payloads, "sample_compiler_suite_1.1.exe");
            // Exit code 0 gives Success, a non-zero exit requested with --exit-code gives
            // InstallError, and a missing file gives ErrorFileNotFound.
            Assert.Equal(UpdateInstaller.EInstallFinish.Success, Install(installer, "--silent"));
            Assert.Equal(UpdateInstaller.EInstallFinish.InstallError, Install(installer, "--silent --exit-code 1603"));
            Assert.Equal(UpdateInstaller.EInstallFinish.ErrorFileNotFound, Install(installer + ".missing", "--silent"));
        }

        static UpdateInstaller.EInstallFinish Install(string fileName, string commandLine)
        {
            // Same pattern as Fetch: Error until the finish event reports a status, which is
            // waited on for up to 30 seconds.
            var installer = new UpdateInstaller { FileName = fileName, CommandLine = commandLine };
            var status = UpdateInstaller.EInstallFinish.Error;
            var finished = new ManualResetEvent(false);
            installer.OnInstallFinished += s => { status = s; finished.Set(); };
            installer.LaunchInstall();
            Assert.True(finished.WaitOne(30000));
            return status;
        }

        [Fact]
        public void DownloadListParserReadsTheFilesAndTheModuleToRun()
        {
            var parser = new UpgradeDownloadListParser();
            Assert.True(parser.ParseXMLAndFillDownloadList("<process><download><url>http://h/a.exe</url><target>/t/a.exe</target><size>12</size>" +
                "<md5>AB</md5></download><download><url>http://h/b.txt</url><target>/t/b.txt</target><crc32>7</crc32></download>" +
                "<execute><module>/t/a.exe</module><arguments>--silent</arguments></execute></process>"));

            // Absent elements read as empty. a.exe has a size and an MD5 but no SHA1 or CRC32,
            // leaving two trailing spaces. b.txt has no size, read as 0, and only a CRC32, leaving
            // three spaces before 7.
            Assert.Equal(new[] { "http://h/a.exe /t/a.exe 12 AB  ", "http://h/b.txt /t/b.txt 0   7" },
                parser.DownloadList.Select(f => string.Join(" ", f.DownloadURL, f.DownloadFileName, f.FileSize, f.FileCheksumMd5, f.FileCheksumSha1, f.FileCheksumCrc32)));
            Assert.Equal("/t/a.exe", parser.ExecuteFile);
            Assert.Equal("--silent", parser.ExecuteFileCommanLine);
            // A download element with only a url makes the whole parse fail.
            Assert.False(new UpgradeDownloadListParser().ParseXMLAndFillDownloadList("<process><download><url>http://h/a.exe</url></download></process>"));
        }
    }
}
