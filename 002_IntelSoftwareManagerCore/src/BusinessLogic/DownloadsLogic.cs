using System;


using Intel.SoftwareManager.Logging;
using Intel.SoftwareManager.Core.Data;
using Intel.SoftwareManager.Core.Downloader;

using Intel.SoftwareManager.Core.DataProvider;

using Intel.SoftwareManager.DataProvider.Interface;

namespace Intel.SoftwareManager.Core.BusinessLogic
{
    public class DownloadsLogic
    {
        /// <summary>
        /// Counts both active downloads and queued ones, so the result includes items that have not
        /// started yet.
        /// </summary>
        public static int GetNumberOfUpdatesInDownloadingState() 
        {
            int downloadingStatusCount = 0;
            foreach (Download d in DataManager.DefaultDataManager.ListDownload)
            {
                if ((d.DownloadAndInstallMode == Download.EDownloadAndInstallMode.Downloading) || (d.DownloadAndInstallMode == Download.EDownloadAndInstallMode.InDownloadQueue))
                    downloadingStatusCount++;
            }
            return downloadingStatusCount;
        }

        /// <summary>
        /// Reads the persisted local store rather than the in-memory download list, counting
        /// entries saved as paused by the app or still downloading.
        /// </summary>
        public static int GetNumberOfDownloadsForResumingInLocalStore()
        {
            int resumingCount = 0;
            for (int i = 0; (i < LocalStore.LocalStoreDataManager.Default.DataSetLocalStore.Downloads.Count); i++)
            {
                Download.EDownloadAndInstallMode downloadAndInstallMode = (Download.EDownloadAndInstallMode)LocalStore.LocalStoreDataManager.Default.DataSetLocalStore.Downloads[i].download_and_install_mode;
                if ((downloadAndInstallMode == Download.EDownloadAndInstallMode.PausedByApp)
                    || (downloadAndInstallMode == Download.EDownloadAndInstallMode.Downloading))
                    resumingCount++;
            }

            return resumingCount;
        }

        /// <summary>
        /// Returns a single space, not an empty string, when no download matches the provider name
        /// and update id pair.
        /// </summary>
        public static string GetUpdateTitle(string dataProviderName, string updateId)
        {
            foreach (Download d in DataManager.DefaultDataManager.ListDownload)
            {
                if ((d.UpdateMsg.DataProviderName == dataProviderName) && (d.UpdateMsg.Id == updateId))
                {
                    return d.UpdateMsg.Title;
                }
            }

            return " ";
        }

        /// <summary>
        /// Each counted update has its popup flag cleared, so a second call returns zero until the
        /// flag is set again. The product name out value is the title of the last match.
        /// </summary>
        public static int GetNewUpdatesCount(out string productName)
        {
            productName = "";
            int newUpdatesCount = 0;
            foreach (Download d in DataManager.DefaultDataManager.ListDownload)
            {
                if (d.UpdateMsg.ShowPopupNotification && (d.DownloadAndInstallMode == Download.EDownloadAndInstallMode.ReadyToDownload))
                {
                    productName = d.UpdateMsg.Title;
                    newUpdatesCount++;
                    d.UpdateMsg.ShowPopupNotification = false;
                }
            }

            return newUpdatesCount;
        }

        /// <summary>
        /// GetNewUpdatesCount clears the popup flag of each update it counts. Once the popup is
        /// shown, the flags are saved to the local store, so the next start does not show the
        /// popup again for the same updates.
        /// </summary>
        public static void SetShowDateToAllUpdatesForWhichWeShowPopupNotification()
        {
            foreach (Download d in DataManager.DefaultDataManager.ListDownload)
            {
                LocalStore.DataSetLocalStore.DownloadsRow row = LocalStore.LocalStoreDataManager.Default.DataSetLocalStore.Downloads.FindBydata_providerupdate_id(d.UpdateMsg.DataProviderName, d.UpdateMsg.Id);
                if (row != null)
                {
                    row.show_notification = d.UpdateMsg.ShowPopupNotification;
                }
            }

            LocalStore.LocalStoreDataManager.Default.SaveLocalStore();
        }

        /// <summary>
        /// Counts every update of the list whose read flag is not set.
        /// </summary>
        public static int GetUnreadUpdatesCount()
        {
            int unreadUpdatesCount = 0;
            foreach (Download d in DataManager.DefaultDataManager.ListDownload)
            {
                if (!d.UpdateMsg.IsRead)
                    unreadUpdatesCount++;
            }

            return unreadUpdatesCount;
        }

        /// <summary>
        /// Returns false, and saves nothing, when the state is unchanged. The in-memory flag is
        /// always updated, but it is persisted only when a stored row exists for this provider and
        /// update id.
        /// </summary>
        public static bool SetReadStatus(UpdateMsg updateMsg, bool isReaded)
        {
            if (updateMsg.IsRead == isReaded)
                return false;

            updateMsg.IsRead = isReaded;

            LocalStore.DataSetLocalStore.DownloadsRow row = LocalStore.LocalStoreDataManager.Default.DataSetLocalStore.Downloads.FindBydata_providerupdate_id(updateMsg.DataProviderName, updateMsg.Id);
            if (row != null)
            {
                row.is_read = updateMsg.IsRead;

                LocalStore.LocalStoreDataManager.Default.SaveLocalStore();
            }

            return true;
        }

        /// <summary>
        /// Same as GetNewUpdatesCount but limited to one product id; it also clears the popup flag
        /// of every update it counts.
        /// </summary>
        public static int GetNewUpdatesCountByProduct(string productGuid, out string productName)
        {
            productName = "";
            int newUpdatesCount = 0;
            foreach (Download d in DataManager.DefaultDataManager.ListDownload)
            {
                if ((d.UpdateMsg.ProductId == productGuid) && d.UpdateMsg.ShowPopupNotification && (d.DownloadAndInstallMode == Download.EDownloadAndInstallMode.ReadyToDownload))
                {
                    productName = d.UpdateMsg.Title;
                    newUpdatesCount++;
                    d.UpdateMsg.ShowPopupNotification = false;
                }
            }

            return newUpdatesCount;
        }

        /// <summary>
        /// Only the first active provider with a matching name validates the file. If no active
        /// provider matches, nothing can check it, so the file is reported invalid and
        /// errorMessage stays empty.
        /// </summary>
        public static bool ValidateDownloadedUpdate(string dataProviderName, string fileName, string checksum, out string errorMessage)
        {
            errorMessage = "";
            foreach (DataProvider.DataProvider dp in Core.DataProviderManager.DataProviderList)
            {
                if (dp.IsActive && (dp.DataProviderPlugin.Name == dataProviderName))
                {
                    return dp.DataProviderPlugin.ValidateDownloadedUpdate(fileName, checksum, out errorMessage);
                }
            }

            return false;
        }
    }
}
