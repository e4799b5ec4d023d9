using System;

namespace Intel.SoftwareManager.DataProvider.Interface
{
    /// <summary>
    /// Result of a data request to a data provider plugin.
    /// </summary>
    public enum EGetDataError
    {
        ErrorNone,
        ErrorGetDataAbortedByCaller,
        ErrorProductNotInstalled,
        ErrorZeroProductsInstalled,
        ErrorNoConnectionToUpdateServer,
        ErrorUnknown
    }

    /// <summary>
    /// The interface a data provider plugin implements; the core loads it through the plugin's
    /// manifest.xml and asks it for the product list and each product's data as XML.
    /// </summary>
    public interface IDataProviderPlugin
    {
        string Name { get; }
        Version Version { get; }
        bool ValidateISMVersion(Version ismVersion);
        void Initialize();
        EGetDataError GetProductList(out string xml, bool useLocalCache);
        EGetDataError GetDataByProduct(string productId, out string xml, bool licensesOnly, bool useLocalCache);
        bool ValidateDownloadedUpdate(string fileName, string checksum, out string errorMessage);
        bool ActivateProduct(string licenseId);
        //aborts the request in progress; the call returns ErrorGetDataAbortedByCaller
        void CancelCurrentActionAsync();
    }
}
