// Stand-in for a product line's data-provider plug-in, the component the core loads through
// Plugins/<name>/manifest.xml beside the manager's exe. It does the provider's work for real:
// the product list comes from the product records the agent reads, each product's updates, news
// and licences come over HTTP from the update server stand-in (stubs/update_server/), downloaded
// files are checked against their checksum, and licence activation, standing in for a licence
// server, always refuses.
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security;
using System.Text;
using System.Xml;

using Intel.RemoteMonitoring.ism.irc;
using Intel.SoftwareManager.DataProvider.Interface;
using Intel.SoftwareManager.Logging;

[assembly: AssemblyVersion("1.0.0.0")]

namespace StandIn.DataProviderPlugin
{
    /// <summary>
    /// Answers the core's data-provider calls. Initialize must run first, because it sets the base
    /// URL and cache folder that GetDataByProduct builds its request URL and cache path from.
    /// GetDataByProduct clears the cancel flag, checks the product against the agent's list, then
    /// reads the cache or calls Fetch, saving a fresh answer before licensesOnly strips update and
    /// message nodes. CancelCurrentActionAsync and Fetch share the cancel flag and the running
    /// request under one lock, so a cancel either aborts that request or makes Fetch return aborted
    /// before sending.
    /// </summary>
    public class DataProviderPlugin : IDataProviderPlugin
    {
        private const string SettingsFileName = "DataProviderPlugin.settings.xml";
        private const string EmptyProductDataXml = "<root><format>1.0</format></root>";

        private string _updateServerUrl;
        private string _cacheFolder;
        private HttpWebRequest _currentRequest;
        private volatile bool _cancelRequested;
        private readonly object _syncObj = new object();

        public DataProviderPlugin()
        {
            _updateServerUrl = "";
            _cacheFolder = "";
            _currentRequest = null;
            _cancelRequested = false;
        }

        #region IDataProviderPlugin

        public string Name
        {
            get { return "SampleProductLine"; }
        }

        public Version Version
        {
            get { return typeof(DataProviderPlugin).Assembly.GetName().Version; }
        }

        public bool ValidateISMVersion(Version ismVersion)
        {
            // the stand-in works with any version of the core
            return true;
        }

        /// <summary>
        /// Reads the update server's base URL from the settings file beside the plug-in dll and
        /// picks the folder where the last answers are kept.
        /// </summary>
        public void Initialize()
        {
            string pluginFolder = Path.GetDirectoryName(typeof(DataProviderPlugin).Assembly.Location);
            string settingsFile = Path.Combine(pluginFolder, SettingsFileName);
            try
            {
                XmlDocument xml = new XmlDocument();
                xml.XmlResolver = null;
                xml.Load(settingsFile);
                XmlNode node = xml.SelectSingleNode("/root/UpdateServerUrl");
                if (node != null)
                    _updateServerUrl = node.InnerText.Trim();
            }
            catch (Exception e)
            {
                Log.LogError("DataProviderPlugin: cannot read settings file: " + settingsFile + " ; Exception: " + e.Message);
            }
            if (_updateServerUrl != "" && !_updateServerUrl.EndsWith("/"))
                _updateServerUrl += "/";

            _cacheFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Path.Combine("SampleProductLine", "DataProviderCache"));
            Log.LogMessage("DataProviderPlugin: update server: '" + _updateServerUrl + "' ; cache: " + _cacheFolder);
        }

        /// <summary>
        /// Lists the installed products: every product record (*.ini with an UpdateID) in the
        /// per-user and the machine-wide records folders of the agent.
        /// </summary>
        public EGetDataError GetProductList(out string xml, bool useLocalCache)
        {
            StringBuilder products = new StringBuilder();
            string listIds = ";";
            int count = 0;

            foreach (bool perUser in new bool[] { true, false })
            {
                DirectoryInfo di = new DirectoryInfo(LocalProductDataProvider.GetDataBaseLocation(perUser));
                if (!di.Exists)
                    continue;
                foreach (FileInfo fi in di.GetFiles("*.ini"))
                {
                    LocalProductRecord rec = new LocalProductRecord(perUser);
                    if (!rec.Load(fi.FullName))
                        continue;
                    string id = rec.GetValue(LocalProductRecord.ISMFieldUpdateId, "");
                    // same rule as the agent's list: no empty or undefined ids, no duplicates
                    if (id == "" || id == LocalProductRecord.ISMFieldUndefinedValue || listIds.Contains(";" + id + ";"))
                        continue;
                    listIds += id + ";";

                    products.Append("<product><id>" + SecurityElement.Escape(id) + "</id>");
                    products.Append("<name>" + SecurityElement.Escape(rec.GetValue("ProductName", "")) + "</name>");
                    products.Append("<version>" + SecurityElement.Escape(rec.GetValue("ProductVersion", "")) + "</version></product>");
                    count++;
                }
            }

            xml = "<root><format>1.0</format>" + products + "</root>";
            Log.LogMessage("DataProviderPlugin: installed products: " + count);

            return (count == 0) ? EGetDataError.ErrorZeroProductsInstalled : EGetDataError.ErrorNone;
        }

        /// <summary>
        /// Fetches products/&lt;productId&gt;.xml from the update server, or with useLocalCache the
        /// answer kept on disk from the last fetch. On an error the xml is an empty product data
        /// document, so the core's parser still reads it.
        /// </summary>
        public EGetDataError GetDataByProduct(string productId, out string xml, bool licensesOnly, bool useLocalCache)
        {
            xml = EmptyProductDataXml;
            _cancelRequested = false;

            string listProducts;
            new LocalProductDataProvider().GetListOfProducts(out listProducts);
            if (Array.IndexOf(listProducts.Split(';'), productId) == -1)
            {
                Log.LogWarning("DataProviderPlugin: product is not installed: " + productId);
                return EGetDataError.ErrorProductNotInstalled;
            }

            string cacheFile = Path.Combine(_cacheFolder, productId + ".xml");
            string data = null;
            if (useLocalCache && File.Exists(cacheFile))
            {
                data = File.ReadAllText(cacheFile, Encoding.UTF8);
                Log.LogMessage("DataProviderPlugin: using cached data: " + cacheFile);
            }
            else
            {
                EGetDataError error = Fetch(_updateServerUrl + "products/" + productId + ".xml", out data);
                if (error != EGetDataError.ErrorNone)
                    return error;
                try
                {
                    Directory.CreateDirectory(_cacheFolder);
                    File.WriteAllText(cacheFile, data, Encoding.UTF8);
                }
                catch (Exception e)
                {
                    Log.LogWarning("DataProviderPlugin: cannot write cache file: " + cacheFile + " ; Exception: " + e.Message);
                }
            }

            if (licensesOnly)
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(data);
                    foreach (XmlNode node in doc.SelectNodes("/root/update | /root/message"))
                        node.ParentNode.RemoveChild(node);
                    data = doc.OuterXml;
                }
                catch (Exception e)
                {
                    Log.LogError("DataProviderPlugin: bad product data for " + productId + " ; Exception: " + e.Message);
                    return EGetDataError.ErrorUnknown;
                }
            }

            xml = data;
            return EGetDataError.ErrorNone;
        }

        /// <summary>
        /// The checksum's form picks the hash: 32 hex digits MD5, 40 hex digits SHA-1, decimal
        /// digits CRC-32.
        /// </summary>
        public bool ValidateDownloadedUpdate(string fileName, string checksum, out string errorMessage)
        {
            errorMessage = "";
            checksum = checksum.Trim().ToLower();
            string hash;

            if (!File.Exists(fileName))
            {
                errorMessage = "File does not exist: " + fileName;
                return false;
            }
            if (checksum.Length == 32 && IsHex(checksum))
                hash = Intel.SoftwareManager.Core.Tools.Tools.CalculateFileMD5Hash(fileName);
            else if (checksum.Length == 40 && IsHex(checksum))
                hash = Intel.SoftwareManager.Core.Tools.Tools.CalculateFileSHA1Hash(fileName);
            else if (checksum != "" && IsDecimal(checksum))
                hash = Intel.SoftwareManager.Core.Tools.Tools.CalculateFileCrc32Hash(fileName);
            else
            {
                errorMessage = "Unknown checksum form: '" + checksum + "'";
                return false;
            }

            if (hash != checksum)
            {
                errorMessage = "Checksum mismatch: expected '" + checksum + "', file has '" + hash + "'";
                return false;
            }
            return true;
        }

        public bool ActivateProduct(string licenseId)
        {
            // stands in for the licence server, which refuses every activation
            Log.LogWarning("DataProviderPlugin: activation refused for licence: " + licenseId);
            return false;
        }

        public void CancelCurrentActionAsync()
        {
            lock (_syncObj)
            {
                _cancelRequested = true;
                if (_currentRequest != null)
                    _currentRequest.Abort();
            }
        }

        #endregion

        #region Helpers

        private EGetDataError Fetch(string url, out string data)
        {
            data = null;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                lock (_syncObj)
                {
                    if (_cancelRequested)
                        return EGetDataError.ErrorGetDataAbortedByCaller;
                    _currentRequest = request;
                }
                Log.LogMessage("DataProviderPlugin: GET " + url);
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    data = reader.ReadToEnd();
                }
                return EGetDataError.ErrorNone;
            }
            catch (WebException e)
            {
                Log.LogError("DataProviderPlugin: GET " + url + " failed: " + e.Status + " ; " + e.Message);
                if (_cancelRequested || e.Status == WebExceptionStatus.RequestCanceled)
                    return EGetDataError.ErrorGetDataAbortedByCaller;
                if (e.Status == WebExceptionStatus.ConnectFailure || e.Status == WebExceptionStatus.NameResolutionFailure || e.Status == WebExceptionStatus.Timeout)
                    return EGetDataError.ErrorNoConnectionToUpdateServer;
                return EGetDataError.ErrorUnknown;
            }
            catch (Exception e)
            {
                Log.LogError("DataProviderPlugin: GET " + url + " failed: " + e.Message);
                return _cancelRequested ? EGetDataError.ErrorGetDataAbortedByCaller : EGetDataError.ErrorUnknown;
            }
            finally
            {
                lock (_syncObj)
                {
                    _currentRequest = null;
                }
            }
        }

        private static bool IsHex(string text)
        {
            foreach (char c in text)
                if (!Uri.IsHexDigit(c))
                    return false;
            return true;
        }

        private static bool IsDecimal(string text)
        {
            foreach (char c in text)
                if (!char.IsDigit(c))
                    return false;
            return true;
        }

        #endregion
    }
}
