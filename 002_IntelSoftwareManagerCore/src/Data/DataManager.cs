/*
 * Gathers products, updates, news and license messages from every active data provider, merges
 * them with state saved in the local store, and exposes the results as lists. GetAllData clears
 * the lists and asks each provider for its product list, then for each product's data. The parsed
 * results go into the lists through SaveProductDataToStorage, and cancellation is checked between
 * steps. Afterwards the per-provider results are reduced to one GetDataStatus, local store flags
 * are overlaid, update hierarchy levels are set per provider, and the lists are sorted.
 * UpdateLicenceMessages refreshes only the licenses and relies on _listProducts from an earlier
 * GetAllData.
 */
using System;
using System.Collections.Generic;
using Intel.SoftwareManager.DataProvider.Interface;
using Intel.SoftwareManager.Core.DataProvider.DataParser;
using Intel.SoftwareManager.Logging;
using Intel.SoftwareManager.Core.LocalStore;
using System.ComponentModel;
using Intel.SoftwareManager.Core.DataProvider;

namespace Intel.SoftwareManager.Core.Data
{
    public class DataManager
    {
        /// <summary>
        /// Shared instance created when the type is initialised; the public constructor still
        /// allows other instances with their own lists.
        /// </summary>
        public static DataManager DefaultDataManager = new DataManager();

        #region Status Fields

        /// <summary>
        /// Combined outcome of the last GetAllData or UpdateLicenceMessages call, read through
        /// GetDataStatus.
        /// </summary>
        public enum EGetDataStatus
        {
            Success,
            ErrorNoProductInstalled,
            ErrorNoUpdateServerConnection,
            ErrorUnknown
        }

        #endregion

        #region Public Properties

        public EGetDataStatus GetDataStatus
        {
            get { return _getDataStatus; }
        }

        public List<Product> ListProducts
        {
            // The lock covers only the read of the field, so the caller gets the same list object
            // that GetAllData and ClearData later clear, fill and sort, not a snapshot.
            get
            {
                List<Product> ret;
                lock(_syncObj)
                {
                    ret = _listProducts;
                }
                return ret;
            }
        }

        public List<Download> ListDownload
        {
            get
            {
                List<Download> ret;
                lock(_syncObj)
                {
                    ret = _listDownload;
                }
                return ret;
            }
        }
        public List<NewsMsg> ListNewsMsg
        {
            get
            {
                List<NewsMsg> ret;
                lock(_syncObj)
                {
                    ret = _listNewsMsg;
                }
                return ret;
            }
        }

        public List<LicenseMsg> ListLicenseMsg
        {
            get
            {
                List<LicenseMsg> ret;
                lock(_syncObj)
                {
                    ret = _listLicenseMsg;
                }
                return ret;
            }
        }

        #endregion
        
        #region Private Members

        private EGetDataStatus _getDataStatus;
        private List<Product> _listProducts;
        private List<Download> _listDownload;
        private List<NewsMsg> _listNewsMsg;
        private List<LicenseMsg> _listLicenseMsg;
        
        /// <summary>
        /// Taken only by the four list property getters; the methods that fill, clear and sort the
        /// lists do not take it.
        /// </summary>
        private object _syncObj = new object();
        
        #endregion

        #region Init an Setup

        /// <summary>
        /// Lists start empty and the fields are assigned nowhere else, so the properties never
        /// return null.
        /// </summary>
        public DataManager()
        {
            _getDataStatus = EGetDataStatus.Success;
            _listProducts = new List<Product>(0);
            _listDownload = new List<Download>(0);
            _listNewsMsg = new List<NewsMsg>(0);
            _listLicenseMsg = new List<LicenseMsg>(0);
        }

        #endregion

        #region Get Data From All Data Providers

        /// <summary>
        /// Returns true on every path; cancellation is reported only through e.Cancel. It is set
        /// when a provider call returns ErrorGetDataAbortedByCaller, or when a non-null worker has
        /// CancellationPending. On cancel, the lists keep whatever was gathered so far and
        /// _getDataStatus stays ErrorUnknown.
        /// </summary>
        public bool GetAllData(BackgroundWorker worker, DoWorkEventArgs e, bool useLocalCache)
        {
            Log.LogMessage("Begin Requesting all dates from all data provides and merge with local stored data");

            // Each call rebuilds the lists from scratch instead of adding to the previous results.
            ClearData();

            // Kept as the answer when no provider is active: the status list stays empty, products
            // stay at zero, and the check at the end does not replace ErrorUnknown.
            _getDataStatus = EGetDataStatus.ErrorUnknown;
            List<EGetDataStatus> listDataProvidersGetDataStatus = new List<EGetDataStatus>();
            int index;
            string xmlText;
            EGetDataError eGetDataError;

            foreach (DataProvider.DataProvider dataProvider in Core.DataProviderManager.DataProviderList)
            {
                if (dataProvider.IsActive)
                {
                    Log.LogMessage("Get data from data provider: " + dataProvider.DataProviderPlugin.Name);
                    // Each active provider gets one slot that starts as Success; index points at
                    // it, and later errors for this provider overwrite it.
                    listDataProvidersGetDataStatus.Add(EGetDataStatus.Success);
                    index = listDataProvidersGetDataStatus.Count - 1;

                    eGetDataError = dataProvider.DataProviderPlugin.GetProductList(out xmlText, useLocalCache);
                    if (eGetDataError == EGetDataError.ErrorGetDataAbortedByCaller)
                    {
                        e.Cancel = true;
                        return true;
                    }
                    else if (eGetDataError != EGetDataError.ErrorNone)
                    {
                        switch (eGetDataError)
                        {
                            // A provider whose product is not installed counts as success, so it
                            // does not pull down the combined status.
                            case EGetDataError.ErrorProductNotInstalled:
                                listDataProvidersGetDataStatus[index] = EGetDataStatus.Success;
                                break;
                            case EGetDataError.ErrorZeroProductsInstalled:
                                listDataProvidersGetDataStatus[index] = EGetDataStatus.ErrorNoProductInstalled;
                                break;
                            case EGetDataError.ErrorNoConnectionToUpdateServer:
                                listDataProvidersGetDataStatus[index] = EGetDataStatus.ErrorNoUpdateServerConnection;
                                break;
                            case EGetDataError.ErrorUnknown:
                                listDataProvidersGetDataStatus[index] = EGetDataStatus.ErrorUnknown;
                                break;
                            default:
                                listDataProvidersGetDataStatus[index] = EGetDataStatus.ErrorUnknown;
                                break;
                        }
                        if (listDataProvidersGetDataStatus[index] != EGetDataStatus.Success)
                        {
                            Log.LogError("GetProductList return error: " + eGetDataError);
                        }
                    }
                    ProductListParser productListParser = new ProductListParser();
                    // Parsing is skipped when the provider reported zero installed products or
                    // returned empty text; the loop then goes on with the unfilled parser's
                    // ProductList. A parse failure marks the slot ErrorUnknown and moves to the
                    // next provider without any product-data requests.
                    if (listDataProvidersGetDataStatus[index] != EGetDataStatus.ErrorNoProductInstalled &&
                        xmlText != "" &&
                        !productListParser.ParseXMLAndFillProductList(xmlText, dataProvider.DataProviderPlugin.Name))
                    {
                        Log.LogError("Error during parsing product list XML raw data");
                        listDataProvidersGetDataStatus[index] = EGetDataStatus.ErrorUnknown;
                        continue;
                    }
                    _listProducts.AddRange(productListParser.ProductList);

                    // Checked after the product list and before the per-product requests, which
                    // are made once per product.
                    if (worker != null && worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return true;
                    }

                    foreach (Product product in productListParser.ProductList)
                    {
                        eGetDataError = dataProvider.DataProviderPlugin.GetDataByProduct(product.Id, out xmlText,
                                                                                         false, useLocalCache);
                        if (eGetDataError == EGetDataError.ErrorGetDataAbortedByCaller)
                        {
                            e.Cancel = true;
                            return true;
                        }
                        else if (eGetDataError != EGetDataError.ErrorNone)
                        {
                            // There is no default branch, so other error codes leave the slot as
                            // it is. ErrorProductNotInstalled restores Success only if the slot is
                            // not already a connection or unknown error, so an earlier product's
                            // failure is not hidden by a later one.
                            switch (eGetDataError)
                            {
                                case EGetDataError.ErrorProductNotInstalled:
                                    if (listDataProvidersGetDataStatus[index] !=
                                        EGetDataStatus.ErrorNoUpdateServerConnection &&
                                        listDataProvidersGetDataStatus[index] != EGetDataStatus.ErrorUnknown)
                                    {
                                        listDataProvidersGetDataStatus[index] = EGetDataStatus.Success;
                                    }
                                    break;
                                case EGetDataError.ErrorNoConnectionToUpdateServer:
                                    listDataProvidersGetDataStatus[index] =
                                        EGetDataStatus.ErrorNoUpdateServerConnection;
                                    break;
                                case EGetDataError.ErrorUnknown:
                                    listDataProvidersGetDataStatus[index] = EGetDataStatus.ErrorUnknown;
                                    break;
                            }
                            if (listDataProvidersGetDataStatus[index] != EGetDataStatus.Success)
                            {
                                Log.LogError("GetDataByProduct return error: " + eGetDataError);
                            }
                        }
                        // The text is parsed even after an error code. On a parse failure, break
                        // skips this provider's remaining products, but the cancellation check and
                        // the next provider still run.
                        ProductDataParser productDataParser = new ProductDataParser();
                        if (!productDataParser.ParseXMLAndFillProductDataLists(
                                xmlText, dataProvider.DataProviderPlugin.Name, product.Id))
                        {
                            Log.LogError("Error during parsing product data XML raw data");
                            listDataProvidersGetDataStatus[index] = EGetDataStatus.ErrorUnknown;
                            break;
                        }
                        SaveProductDataToStorage(productDataParser);

                        if (worker != null && worker.CancellationPending)
                        {
                            e.Cancel = true;
                            return true;
                        }
                    }
                }

                // Also reached for inactive providers, so a pending cancel is noticed even when no
                // request was made.
                if (worker != null && worker.CancellationPending)
                {
                    e.Cancel = true;
                    return true;
                }
            }

            // The first provider's slot seeds the result and the rest are folded in. For example,
            // [ErrorNoUpdateServerConnection, Success] gives Success, and
            // [ErrorNoProductInstalled, ErrorUnknown] gives ErrorUnknown.
            if (listDataProvidersGetDataStatus.Count > 0)
            {
                _getDataStatus = listDataProvidersGetDataStatus[0];
            }
            for (int idx = 1; idx < listDataProvidersGetDataStatus.Count; idx++)
            {
                EGetDataStatus eGetDataStatus = listDataProvidersGetDataStatus[idx];
                SetFinalGetDataStatus(eGetDataStatus);
            }
            if (_listProducts.Count == 0)
            {
                // Backup safety check. This handles the condition where the normal return values for no
                //  installed products are not true.
                if (_getDataStatus == EGetDataStatus.Success)
                {
                    _getDataStatus = EGetDataStatus.ErrorNoProductInstalled;
                }
            }

            // Log all Updates data
            Log.LogMessage("##### Final list of Updates, News, and licenses: ");
            foreach (Download download in _listDownload)
            {
                Log.LogMessage(string.Format("{0}{1}{2}{3}{4}",
                    " Add Update: ",
                    download.UpdateMsg.Id + ", ",
                    "'" + download.UpdateMsg.Title + "', ",
                    "'" + download.UpdateMsg.DownloadFileName + "', ",
                    "'" + download.UpdateMsg.AllowToDownloadUpdate + "' "
                    ));
            }

            // Log all News data
            foreach (NewsMsg newsMsg in _listNewsMsg)
            {
                Log.LogMessage(string.Format("{0}{1}{2}",
                    " Add News: ",
                    newsMsg.Id + ", ",
                    "'" + newsMsg.Title + "' "
                    ));
            }

            // Log all License data
            foreach (LicenseMsg licenseMsg in _listLicenseMsg)
            {
                Log.LogMessage(string.Format("{0}{1}{2}{3}{4}",
                    " Add License: ",
                    "'" + licenseMsg.Title + "', ",
                    "'" + licenseMsg.LicenseType + "', ",
                    "'" + licenseMsg.LicenseExpirationStatus + "', ",
                    "'" + licenseMsg.LicenseExpirationEndDate + "' "
                    ));
            }

            // Runs only after all providers are collected, because it looks up every item in the
            // store. Hierarchy levels and SortField are set next, and sorting comes last so it
            // sees them.
            UpdateDataByLocalStoreData();

            foreach (DataProvider.DataProvider dataProvider in Core.DataProviderManager.DataProviderList)
            {
                if (dataProvider.IsActive)
                {
                    UpdateHierarchyLevelForUpdates(dataProvider.DataProviderPlugin.Name);
                }
            }

            _listDownload.Sort(Download.ComparetDownloadListByTitleAndUpdateDependency);
            _listNewsMsg.Sort(NewsMsg.ComparetNewsMsgListByPublishedDate);
            _listLicenseMsg.Sort(LicenseMsg.ComparetLicenseMsgListByTitle);

            return true;
        }

        /// <summary>
        /// Matches each download and news item to a store row by provider name and id. Items with
        /// no row keep their parsed values and their IsNew flag; items with a row get the stored
        /// flags and IsNew false.
        /// </summary>
        private void UpdateDataByLocalStoreData()
        {
            // UPDATES - Update the downloaded update lists with data from local store data
            DataSetLocalStore.DownloadsRow downloadsRow;
            foreach (Download download in _listDownload)
            {
                downloadsRow =
                    LocalStoreDataManager.Default.DataSetLocalStore.Downloads.FindBydata_providerupdate_id(
                        download.UpdateMsg.DataProviderName, download.UpdateMsg.Id);
                if (downloadsRow != null)
                {
                    download.DownloadAndInstallMode =
                        (Download.EDownloadAndInstallMode) downloadsRow.download_and_install_mode;
                    download.UpdateMode = (Download.EUpdateMode) downloadsRow.update_mode;
                    download.DownloadingProgress = downloadsRow.downloading_progress;
                    download.DownloadLocalFile = downloadsRow.download_local_file;
                    download.UpdateMsg.ShowPopupNotification = downloadsRow.show_notification;
                    download.UpdateMsg.IsRead = downloadsRow.is_read;
                    download.UpdateMsg.IsNew = false;

                    // An update that may not be downloaded, but which the store shows as
                    // downloading, paused by the app or queued, is set to Paused.
                    if (!download.UpdateMsg.AllowToDownloadUpdate)
                    {
                        if (download.DownloadAndInstallMode == Download.EDownloadAndInstallMode.Downloading ||
                            download.DownloadAndInstallMode == Download.EDownloadAndInstallMode.PausedByApp ||
                            download.DownloadAndInstallMode == Download.EDownloadAndInstallMode.InDownloadQueue)
                        {
                            download.DownloadAndInstallMode = Download.EDownloadAndInstallMode.Paused;
                        }
                    }
                }
            }

            // NEWS - Update the news with data from local store data
            DataSetLocalStore.ProductNewsRow productNewsRow;
            foreach (NewsMsg newsMsg in _listNewsMsg)
            {
                productNewsRow =
                    LocalStoreDataManager.Default.DataSetLocalStore.ProductNews.FindBydata_providernews_id(
                        newsMsg.DataProviderName, newsMsg.Id);
                if (productNewsRow != null)
                {
                    newsMsg.IsReaded = productNewsRow.is_read;
                    newsMsg.IsRemoved = productNewsRow.is_removed;
                    newsMsg.IsNew = false;
                }
            }

            // LICENSE - Update the license with data from local store data
            UpdateLicensesByLocalStoreData();
        }

        /// <summary>
        /// Shared by GetAllData and UpdateLicenceMessages. A stored row is used only when its
        /// license_type equals the parsed type; otherwise the license is treated like one with no
        /// row and keeps its parsed flags.
        /// </summary>
        private void UpdateLicensesByLocalStoreData()
        {
            // LICENSE - Update the license with data from local store data
            DataSetLocalStore.LicensesRow licensesRow;
            LicenseMsg.ELicenseExpirationStatus licenseExpirationStatusOld;
            foreach (LicenseMsg licenseMsg in _listLicenseMsg)
            {
                licensesRow =
                    LocalStoreDataManager.Default.DataSetLocalStore.Licenses.FindBydata_providerlicense_id(
                        licenseMsg.DataProviderName, licenseMsg.Id);
                // Type mismatch or missing row leaves IsNew and ShowPopupNotification as parsed.
                if (licensesRow != null && (int) licenseMsg.LicenseType == licensesRow.license_type)
                {
                    licenseExpirationStatusOld = (LicenseMsg.ELicenseExpirationStatus) licensesRow.license_expiration_status;
                    // With the stored status unchanged, the popup is suppressed for an expired
                    // licence, and for any status already dismissed or shown today. A change of
                    // status still shows the popup.
                    if (licenseMsg.LicenseExpirationStatus == licenseExpirationStatusOld)
                    {
                        if (licenseExpirationStatusOld == LicenseMsg.ELicenseExpirationStatus.Expired ||
                            licenseExpirationStatusOld == LicenseMsg.ELicenseExpirationStatus.Expired12MAgo)
                        {
                            licenseMsg.ShowPopupNotification = false;
                        }
                        // The read state, a "do not remind me again" and a popup already shown
                        // today hold only while the status is the one they were given for.
                        licenseMsg.IsRead = licensesRow.is_read;
                        if (!licensesRow.is_new || licensesRow.show_date.Date == DateTime.Now.Date)
                        {
                            licenseMsg.ShowPopupNotification = false;
                        }
                    }
                    // Cleared for any matching row, even when the expiration status changed.
                    licenseMsg.IsNew = false;
                }
            }
        }

        /// <summary>
        /// Sets HierarchyLevel and SortField for one provider's downloads, treating each
        /// RelatedUpdatesList as the children of the download that holds it. Roots get level 0 and
        /// their own title. For example, if A lists B and B lists C, then A is level 0 "A", B is
        /// level 1 "A ; B", and C is level 2 "A ; B ; C".
        /// </summary>
        private void UpdateHierarchyLevelForUpdates(string dataProviderName)
        {
            List<string> listParent = new List<string>();
            List<string> listChild = new List<string>();
            int hierarchyLevel = 0;
            bool exitLoop;
            // Mark the main updates, that have no parent - RelatedUpdatesList empty and other parent does not point to it
            foreach (Download download in _listDownload)
            {
                if (download.UpdateMsg.DataProviderName == dataProviderName)
                {
                    // Check if the current download file is a parent of any other download
                    exitLoop = false;
                    // Includes the download itself, so a download that lists its own id is never a
                    // root. The root test looks only at other lists, not at whether this one is
                    // empty.
                    foreach (Download download2 in _listDownload)
                    {
                        if (download2.UpdateMsg.DataProviderName == dataProviderName)
                        {
                            // Check if the current download file is in the list of parent of any other download
                            foreach (string relatedUpdate in download2.UpdateMsg.RelatedUpdatesList)
                            {
                                if (relatedUpdate == download.UpdateMsg.Id)
                                {
                                    exitLoop = true;
                                    break;
                                }
                            }
                            if (exitLoop)
                            {
                                break;
                            }
                        }
                    }
                    if (!exitLoop)
                    {
                        listParent.Add(download.UpdateMsg.Id);
                        download.UpdateMsg.HierarchyLevel = hierarchyLevel;
                        download.SortField = download.UpdateMsg.Title;
                    }
                }
            }
            // Iterate over all children of the parent updates
            Download currentDownload, childDownload;
            // Runs breadth first until a level yields no children. An update placed at an earlier
            // level is not placed again, so a loop of related lists reachable from a root ends.
            // If a loop has no root, its members keep their previous level and SortField.
            List<string> listPlaced = new List<string>(listParent);
            while (listParent.Count > 0)
            {
                foreach (string parent in listParent)
                {
                    // Each lookup scans the whole download list, so the cost grows with the square
                    // of the number of downloads.
                    currentDownload = GetDownloadByUpdateId(dataProviderName, parent);
                    if (currentDownload != null)
                    {
                        foreach (string child in currentDownload.UpdateMsg.RelatedUpdatesList)
                        {
                            childDownload = GetDownloadByUpdateId(dataProviderName, child);
                            // Only ids found as downloads of this provider are placed; unknown ids
                            // are ignored.
                            if (childDownload != null && !listPlaced.Contains(child))
                            {
                                listChild.Add(child);
                                childDownload.UpdateMsg.HierarchyLevel = hierarchyLevel + 1;
                                // A child listed by several parents of one level ends up with the
                                // SortField of the last of them processed.
                                childDownload.SortField = currentDownload.SortField + " ; " + childDownload.UpdateMsg.Title;
                            }
                        }
                    }
                }
                listParent.Clear();
                listParent.AddRange(listChild);
                // Placed ids are recorded only after the whole level, so a child listed by two
                // parents of one level is queued twice and its own children are handled twice with
                // the same result.
                listPlaced.AddRange(listChild);
                listChild.Clear();
                hierarchyLevel++;
            }
        }

        /// <summary>
        /// Linear scan over ListDownload. When several downloads share provider and id, the last
        /// one wins; returns null when none match.
        /// </summary>
        public Download GetDownloadByUpdateId(string dataProviderName, string updateId)
        {
            Download ret = null;

            foreach (Download download in ListDownload)
            {
                if (download.UpdateMsg.DataProviderName == dataProviderName &&
                    download.UpdateMsg.Id == updateId)
                {
                    ret = download;
                }
            }
            return ret;
        }

        /// <summary>
        /// Folds one provider's status into _getDataStatus, ranked Success over
        /// ErrorNoUpdateServerConnection over ErrorUnknown over ErrorNoProductInstalled. A higher
        /// rank replaces a lower one and never the reverse, and an incoming ErrorNoProductInstalled
        /// changes nothing.
        /// </summary>
        private void SetFinalGetDataStatus(EGetDataStatus eGetDataStatus)
        {
            switch (eGetDataStatus)
            {
                case EGetDataStatus.Success:
                    _getDataStatus = EGetDataStatus.Success;
                    break;
                case EGetDataStatus.ErrorUnknown:
                    if (_getDataStatus == EGetDataStatus.ErrorNoProductInstalled ||
                        _getDataStatus == EGetDataStatus.ErrorUnknown)
                    {
                        _getDataStatus = EGetDataStatus.ErrorUnknown;
                    }
                    break;
                case EGetDataStatus.ErrorNoUpdateServerConnection:
                    if (_getDataStatus == EGetDataStatus.ErrorNoProductInstalled ||
                        _getDataStatus == EGetDataStatus.ErrorUnknown ||
                        _getDataStatus == EGetDataStatus.ErrorNoUpdateServerConnection)
                    {
                        _getDataStatus = EGetDataStatus.ErrorNoUpdateServerConnection;
                    }
                    break;
            }
        }

        /// <summary>
        /// Every update becomes a new Download with no duplicate check, and all licenses are
        /// appended. News is deduplicated by provider name and id, keeping the copy that arrived
        /// first.
        /// </summary>
        private void SaveProductDataToStorage(ProductDataParser productDataParser)
        {
            Download download;
            foreach (UpdateMsg updateMsg in productDataParser.ListUpdateMsg)
            {
                download = new Download(updateMsg);
                _listDownload.Add(download);
            }

            foreach (NewsMsg newsMsg in productDataParser.ListNewsMsg)
            {
                bool bExists = false;
                foreach (NewsMsg newsMsgInList in _listNewsMsg)
                {
                    if (newsMsgInList.DataProviderName == newsMsg.DataProviderName &&
                        newsMsgInList.Id == newsMsg.Id)
                    {
                        bExists = true;
                        break;
                    }
                }
                if (!bExists)
                {
                    _listNewsMsg.Add(newsMsg);    
                }
                
            }

            _listLicenseMsg.AddRange(productDataParser.ListLicenseMsg);
        }

        #endregion

        #region Update License Messages

        /// <summary>
        /// ClearMemoryLinks must run before the list is cleared, since afterwards the dropped
        /// downloads can no longer be reached from here.
        /// </summary>
        public void ClearData()
        {
            foreach (Download download in _listDownload)
            {
                download.ClearMemoryLinks();
            }
            _listProducts.Clear();
            _listDownload.Clear();
            _listLicenseMsg.Clear();
            _listNewsMsg.Clear();
        }

        /// <summary>
        /// Refreshes only the license list; products, downloads and news are kept. It iterates
        /// _listProducts, so before any GetAllData no requests are made and each provider's slot
        /// stays Success. An aborted request returns true at once, sets no cancel flag, and leaves
        /// _getDataStatus as ErrorUnknown with a partial license list.
        /// </summary>
        public bool UpdateLicenceMessages()
        {
            Log.LogMessage("Begin updating License messages");

            _listLicenseMsg.Clear();

            _getDataStatus = EGetDataStatus.ErrorUnknown;
            List<EGetDataStatus> listDataProvidersGetDataStatus = new List<EGetDataStatus>();
            int index;
            string xmlText;
            EGetDataError eGetDataError;
            foreach (DataProvider.DataProvider dataProvider in Core.DataProviderManager.DataProviderList)
            {
                if (dataProvider.IsActive)
                {
                    Log.LogMessage("Get data from data provider: " + dataProvider.DataProviderPlugin.Name);
                    listDataProvidersGetDataStatus.Add(EGetDataStatus.Success);
                    index = listDataProvidersGetDataStatus.Count - 1;

                    foreach (Product product in _listProducts)
                    {
                        // each provider is asked for its own products only
                        if (product.DataProviderName != dataProvider.DataProviderPlugin.Name)
                        {
                            continue;
                        }
                        // The fourth argument is the one GetAllData passes as useLocalCache; here
                        // it is always true.
                        eGetDataError = dataProvider.DataProviderPlugin.GetDataByProduct(product.Id, out xmlText, true, true);
                        if (eGetDataError == EGetDataError.ErrorGetDataAbortedByCaller)
                        {
                            return true;
                        }
                        else if (eGetDataError != EGetDataError.ErrorNone)
                        {
                            switch (eGetDataError)
                            {
                                case EGetDataError.ErrorProductNotInstalled:
                                    if (listDataProvidersGetDataStatus[index] != EGetDataStatus.ErrorNoUpdateServerConnection &&
                                        listDataProvidersGetDataStatus[index] != EGetDataStatus.ErrorUnknown)
                                    {
                                        listDataProvidersGetDataStatus[index] = EGetDataStatus.Success;
                                    }
                                    break;
                                case EGetDataError.ErrorNoConnectionToUpdateServer:
                                    listDataProvidersGetDataStatus[index] = EGetDataStatus.ErrorNoUpdateServerConnection;
                                    break;
                                case EGetDataError.ErrorUnknown:
                                    listDataProvidersGetDataStatus[index] = EGetDataStatus.ErrorUnknown;
                                    break;
                            }
                            if (listDataProvidersGetDataStatus[index] != EGetDataStatus.Success)
                            {
                                Log.LogError("GetDataByProduct return error: " + eGetDataError);
                            }
                        }
                        ProductDataParser productDataParser = new ProductDataParser();
                        if (!productDataParser.ParseXMLAndFillProductDataLists(
                            xmlText, dataProvider.DataProviderPlugin.Name, product.Id))
                        {
                            Log.LogError("Error during parsing product data XML raw data");
                            listDataProvidersGetDataStatus[index] = EGetDataStatus.ErrorUnknown;
                            // Stops this provider's remaining products only; the other providers
                            // are still asked.
                            break;
                        }
                        _listLicenseMsg.AddRange(productDataParser.ListLicenseMsg);
                    }
                }
            }


            if (listDataProvidersGetDataStatus.Count > 0)
            {
                _getDataStatus = listDataProvidersGetDataStatus[0];
            }
            for (int idx = 1; idx < listDataProvidersGetDataStatus.Count; idx++)
            {
                EGetDataStatus eGetDataStatus = listDataProvidersGetDataStatus[idx];
                SetFinalGetDataStatus(eGetDataStatus);
            }

            Log.LogMessage("##### Final list of licenses: ");
            // Log all License data
            foreach (LicenseMsg licenseMsg in _listLicenseMsg)
            {
                Log.LogMessage(string.Format("{0}{1}{2}{3}{4}",
                    " Add License: ",
                    "'" + licenseMsg.Title + "', ",
                    "'" + licenseMsg.LicenseType + "', ",
                    "'" + licenseMsg.LicenseExpirationStatus + "', ",
                    "'" + licenseMsg.LicenseExpirationEndDate + "' "
                    ));
            }

            // Stored read, popup and type state is reapplied because the list was rebuilt from
            // parsed data.
            UpdateLicensesByLocalStoreData();

            _listLicenseMsg.Sort(LicenseMsg.ComparetLicenseMsgListByTitle);

            return true;
        }

        #endregion
    }
}
