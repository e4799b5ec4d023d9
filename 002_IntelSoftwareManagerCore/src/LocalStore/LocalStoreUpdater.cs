/*
 * Copies the products, downloads, product news and licenses held by DataManager.DefaultDataManager
 * into the tables of LocalStoreDataManager.Default and writes the result to disk. Each update
 * method walks one source list and upserts by the pair of data provider name and item id. An
 * existing row has its fields overwritten; otherwise a new row is added. Rows whose items have
 * left the source lists stay in the tables, except downloads, which the full update clears before
 * refilling. The three public entry points share one lock, so their edits and saves do not
 * interleave with each other.
 */
using Intel.SoftwareManager.Core.Data;
using Intel.SoftwareManager.Logging;

namespace Intel.SoftwareManager.Core.LocalStore
{
    public class LocalStoreUpdater
    {
        /// <summary>
        /// Static lock object that guards the local store data set against concurrent edits from
        /// this class's entry points.
        /// </summary>
        private static readonly object SyncObj = new object();
 
        public static void UpdateLocalStore()
        {
            lock (SyncObj)
            {
                // Products are only upserted, so a product missing from the current list keeps its
                // old row.
                UpdateProducts();
                // Clearing first means UpdateDownloads adds every download anew, so the table ends
                // up holding exactly the downloads in the current list.
                LocalStoreDataManager.Default.DataSetLocalStore.Downloads.Clear();
                UpdateDownloads();
                UpdateProductNews();
                UpdateLicenses();
                // The file is saved once, after all four tables are updated and while the lock is
                // still held.
                LocalStoreDataManager.Default.SaveLocalStore();
            }
        }

        /// <summary>
        /// Update This local store licenses infotmaton only (if need to optimize performance)
        /// </summary>
        public static void UpdateLocalStoreLicensesOnly()
        {
            lock (SyncObj)
            {
                UpdateLicenses();
                LocalStoreDataManager.Default.SaveLocalStore();
            }
        }

        /// <summary>
        /// Update Local Store Downloads information only (if need to optimize performance)
        /// </summary>
        public static void UpdateLocalStoreDownloadsOnly()
        {
            lock (SyncObj)
            {
                // Unlike the full update, the table is not cleared here, so rows for downloads no
                // longer in the list remain until the next full update.
                UpdateDownloads();
                LocalStoreDataManager.Default.SaveLocalStore();
            }
        }

        #region Private methods

        #region Update methods for different data objects
        private static void UpdateProducts()
        {
            foreach (Product product in DataManager.DefaultDataManager.ListProducts)
            {
                //find if exists
                DataSetLocalStore.ProductsRow driverRow = LocalStoreDataManager.Default.DataSetLocalStore.Products.FindBydata_providerproduct_id(product.DataProviderName, product.Id);
                // The finder returns null when no row has this provider and id pair, which selects
                // the add branch.
                if (driverRow != null)
                {
                    driverRow.product_name = product.ProductName;
                    driverRow.product_version = product.ProductVersion;
                }
                else
                {
                    LocalStoreDataManager.Default.DataSetLocalStore.Products.AddProductsRow(product.DataProviderName, product.Id, product.ProductName, product.ProductVersion);
                }
            }
        }

        private static void UpdateDownloads()
        {
            foreach (Download download in DataManager.DefaultDataManager.ListDownload)
            {
                DataSetLocalStore.DownloadsRow downloadRow = LocalStoreDataManager.Default.DataSetLocalStore.Downloads.FindBydata_providerupdate_id(download.UpdateMsg.DataProviderName,download.UpdateMsg.Id);
                if (downloadRow != null)
                {
                    downloadRow.product_id = download.UpdateMsg.ProductId;
                    downloadRow.update_title = download.UpdateMsg.Title;
                    // Enum values are stored as their integer values.
                    downloadRow.download_and_install_mode = (int)download.DownloadAndInstallMode;
                    downloadRow.update_mode = (int)download.UpdateMode;
                    downloadRow.update_upgrade_type = (int)download.UpdateUpgradeType;
                    downloadRow.downloading_progress = download.DownloadingProgress;
                    downloadRow.download_local_file = download.DownloadLocalFile;
                    downloadRow.show_notification = download.UpdateMsg.ShowPopupNotification;
                }
                else
                {
                    downloadRow = LocalStoreDataManager.Default.DataSetLocalStore.Downloads.AddDownloadsRow(download.UpdateMsg.DataProviderName, download.UpdateMsg.Id, download.UpdateMsg.ProductId,
                        download.UpdateMsg.Title, (int)download.DownloadAndInstallMode, (int)download.UpdateMode, (int)download.UpdateUpgradeType, download.DownloadingProgress, download.DownloadLocalFile, download.UpdateMsg.ShowPopupNotification);
                }
                // AddDownloadsRow takes no is_new or is_read value, so both flags are set after
                // either branch on the row that was found or created.
                downloadRow.is_new = download.UpdateMsg.IsNew;
                downloadRow.is_read = download.UpdateMsg.IsRead;
            }
        }

        private static void UpdateProductNews()
        {
            foreach (NewsMsg newsMsg in DataManager.DefaultDataManager.ListNewsMsg)
            {
                DataSetLocalStore.ProductNewsRow prodNewsRow = LocalStoreDataManager.Default.DataSetLocalStore.ProductNews.FindBydata_providernews_id(newsMsg.DataProviderName,newsMsg.Id);
                if (prodNewsRow != null)
                {
                    prodNewsRow.product_id = newsMsg.ProductId;
                    prodNewsRow.news_title = newsMsg.Title;
                    prodNewsRow.is_read = newsMsg.IsReaded;
                    prodNewsRow.is_removed = newsMsg.IsRemoved;
                }
                else
                {
                    // New news rows take their read and removed flags straight from the message.
                    LocalStoreDataManager.Default.DataSetLocalStore.ProductNews.AddProductNewsRow(newsMsg.DataProviderName, newsMsg.Id, newsMsg.ProductId, newsMsg.Title, newsMsg.IsReaded, newsMsg.IsRemoved);
                }
            }
        }

        private static void UpdateLicenses()
        {
            foreach (LicenseMsg licenseMsg in DataManager.DefaultDataManager.ListLicenseMsg)
            {
                DataSetLocalStore.LicensesRow licenseRow = LocalStoreDataManager.Default.DataSetLocalStore.Licenses.FindBydata_providerlicense_id(licenseMsg.DataProviderName,licenseMsg.Id);
                if (licenseRow != null)
                {
                    // A licence whose expiration status changed is reminded of again, even if the
                    // user chose not to be reminded of the old status.
                    if (licenseRow.license_expiration_status != (int)licenseMsg.LicenseExpirationStatus)
                        licenseRow.is_new = true;
                    licenseRow.product_id = licenseMsg.ProductId;
                    licenseRow.license_title = licenseMsg.Title;
                    licenseRow.license_type = (int)licenseMsg.LicenseType;
                    // Overwritten only after the comparison above, because that check needs the
                    // previously stored status.
                    licenseRow.license_expiration_status = (int)licenseMsg.LicenseExpirationStatus;
                }
                else
                {
                    licenseRow = LocalStoreDataManager.Default.DataSetLocalStore.Licenses.AddLicensesRow(licenseMsg.DataProviderName, licenseMsg.Id, licenseMsg.ProductId, licenseMsg.Title, (int)licenseMsg.LicenseType, (int)licenseMsg.LicenseExpirationStatus);
                }
                // The read flag is taken from the message for both found and newly added rows.
                licenseRow.is_read = licenseMsg.IsRead;
            }
        }

        #endregion
  
        #endregion

    }

}
