/*
 * Records download and install events in a persistent history list. A status enum is mapped to a
 * localized status text stamped with the current local time, and the row is appended to the shared
 * history table of LocalStoreDataManager.Default. The table is capped at
 * Core.MaxHistoryRecordsNumber rows, and the file is written after every add or clear.
 */
using System;
using Intel.SoftwareManager.Core.Properties;
using Intel.SoftwareManager.Core.Data;
using Intel.SoftwareManager.Logging;

namespace Intel.SoftwareManager.Core.LocalStore
{
    public class HistoryUpdater
    {
        public enum EHistoryStatus
        {
            Downloaded,
            Installed
        };

        /// <summary>
        /// Resolves the download by provider name and update id to get its title; when none is
        /// found, nothing is recorded and only a warning is logged.
        /// </summary>
        public static void AddHistoryItemByDownlaod(string dataProviderName, string updateId, EHistoryStatus status)
        {
            Download download = DataManager.DefaultDataManager.GetDownloadByUpdateId(dataProviderName, updateId);
            if (download != null)
            {
                AddHistoryItem(download.UpdateMsg.Title, status);
            }
            else
            {
                Log.LogWarning(string.Format("Cannot add History Item for: data provider '{0}', update id {1}, status {2}", dataProviderName, updateId, status));
            }
        }

        public static void AddHistoryItem(string title, EHistoryStatus status)
        {
            // Any status other than the two handled cases adds no row.
            switch(status)
            {
                case EHistoryStatus.Downloaded:
                    AddHistoryItem(title, Resources.history_status_downloaded, DateTime.Now);
                    break;
                case EHistoryStatus.Installed:
                    AddHistoryItem(title, Resources.history_status_installed, DateTime.Now);
                    break;
            }
        }

        private static void AddHistoryItem(string title, string status, DateTime date)
        {
            Log.LogMessage(string.Format("Add History Item: '{0}', {1}, {2}", title, status, date));

            //check max history size before add new item
            if (LocalStoreDataManager.Default.DataSetHistory.History.Rows.Count == Core.MaxHistoryRecordsNumber)
            {
                // Once the count has reached the cap, one row is dropped for each add; for
                // example, with a cap of 100 and 100 rows, row 0 goes and the new row brings the
                // count back to 100.
                LocalStoreDataManager.Default.DataSetHistory.History.Rows.RemoveAt(0);   //remove oldest row
            }

            LocalStoreDataManager.Default.DataSetHistory.History.AddHistoryRow(title, status, date);
            // A failed save is only logged inside SaveHistory and is not reported to the caller.
            LocalStoreDataManager.Default.SaveHistory();
        }

        public static void ClearHistory()
        {
            LocalStoreDataManager.Default.DataSetHistory.History.Clear();
            LocalStoreDataManager.Default.SaveHistory();
        }

     }
}
