/*
 * Shared test fixtures for the core and manager tests. A per-run temp folder becomes the data
 * home, and the repository root is found by walking up from the test binaries. Helpers start and
 * stop a python3 range-server process on port 8086, copy the built sample plug-in into a Plugins
 * folder, and swap product-record .ini files in or out. FakeProvider answers provider calls from
 * its public fields, and GetAllData installs a set of fakes as the core's only active providers
 * before running one data fetch. TestHome.Init must run before any code asks for the local
 * application data folder.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Intel.RemoteMonitoring.ism.irc;
using Intel.SoftwareManager.Core.Data;
using Intel.SoftwareManager.DataProvider.Interface;
using CoreClass = Intel.SoftwareManager.Core.Core;

namespace Core.Tests
{
    // Points LocalApplicationData (local store, history, product records) at a temp folder under Mono.
    public static class TestHome
    {
        /// <summary>
        /// A fresh GUID in "N" form (32 hex digits, no dashes) gives each test run its own folder;
        /// nothing here creates the folder itself.
        /// </summary>
        public static readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "coretest_" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Runs once, on first use of the class, so the variable is set before any code that
        /// touches TestHome asks for the data folder.
        /// </summary>
        static TestHome()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path);
        }

        /// <summary>
        /// Has no body: a call only forces the static constructor to run, which is why test
        /// constructors call it first.
        /// </summary>
        public static void Init() { }
    }

    // Starts the update server stand-in and lays out the stand-in plug-in in a Plugins folder,
    // as they stand beside the manager's exe.
    public static class StandIns
    {
        public static readonly string RepoRoot = FindRepoRoot();

        /// <summary>
        /// Climbs parent directories from the test binary folder until one holds the solution file.
        /// If none does, GetDirectoryName reaches null at the root and Path.Combine then throws.
        /// </summary>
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
                // The using closes the probe connection at once; a refused connect raises
                // SocketException, which is swallowed before the next wait.
                try { using (new TcpClient("127.0.0.1", 8086)) return server; } catch (SocketException) { Thread.Sleep(100); }
            }
            throw new Exception("update server stand-in did not start");
        }

        public static void Stop(Process server)
        {
            // Waiting after Kill makes sure the process is gone before the caller goes on.
            if (!server.HasExited) { server.Kill(); server.WaitForExit(); }
        }

        /// <summary>
        /// Copies every file of the sample plug-in's Debug build into
        /// root/Plugins/SampleProductLine, overwriting earlier copies. It returns root/Plugins, the
        /// folder LoadDataProviders is given.
        /// </summary>
        public static string LayOutPlugins(string root)
        {
            string folder = Path.Combine(root, "Plugins", "SampleProductLine");
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(Path.Combine(RepoRoot, "stubs/DataProviderPlugin/bin/Debug")))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
            // The parent of the plug-in folder is the Plugins folder itself.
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

    // A provider with given answers, registered in the core's provider list the way
    // LoadDataProviders registers a loaded plug-in.
    public class FakeProvider : IDataProviderPlugin
    {
        public string Name { get; set; }
        /// <summary>
        /// Returned by GetProductList; ErrorZeroProductsInstalled also makes the list XML empty.
        /// </summary>
        public EGetDataError ListError = EGetDataError.ErrorNone;
        public EGetDataError DataError = EGetDataError.ErrorNone;
        public string ListXml = "<root><format>1.0</format><product><id>P1</id><name>Product</name><version>1.0</version></product></root>";
        public string DataXml = "<root><format>1.0</format></root>";
        /// <summary>
        /// When set, GetProductList throws instead of answering, which drives the core's failure
        /// path.
        /// </summary>
        public bool Throws;

        public Version Version { get { return new Version(1, 0); } }
        public bool ValidateISMVersion(Version ismVersion) { return true; }
        public void Initialize() { }
        public EGetDataError GetProductList(out string xml, bool useLocalCache) { if (Throws) throw new InvalidOperationException("plug-in failed"); xml = ListError == EGetDataError.ErrorZeroProductsInstalled ? "" : ListXml; return ListError; }
        public EGetDataError GetDataByProduct(string productId, out string xml, bool licensesOnly, bool useLocalCache) { xml = DataXml; return DataError; }
        public bool ValidateDownloadedUpdate(string fileName, string checksum, out string errorMessage) { errorMessage = ""; return true; }
        public bool ActivateProduct(string licenseId) { return false; }
        public void CancelCurrentActionAsync() { }

        /// <summary>
        /// Replaces the core's provider list with one active DataProvider per fake, in argument
        /// order, then runs one fetch and returns the DataManager it filled. The provider list
        /// stays replaced after the call.
        /// </summary>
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
            // Calls GetAllData directly with a null sender and a fresh DoWorkEventArgs, so the
            // fetch runs on the caller's thread.
            dm.GetAllData(null, new DoWorkEventArgs(null), false);
            return dm;
        }
    }
}
