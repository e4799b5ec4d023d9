/*
 * Combines the progress of several update downloads into one overall percentage and tells
 * listeners when to show, update or hide it. Each entry is keyed by data provider name followed by
 * update id and holds a size and a percentage; entries come from the shared download list or from
 * per-update calls. Every change recomputes a size-weighted percentage, and when no entries are
 * left the display is hidden and reset to 0. The dictionary is guarded by a lock, but the events
 * are raised synchronously on the calling thread.
 */
using System.Collections.Generic;
using Intel.SoftwareManager.Core.Data;

namespace Intel.SoftwareManager.Core.Downloader
{
    public class OverallProgressManager
    {
        public delegate void ShowOverallProgress(bool show);

        public event ShowOverallProgress OnShowOverallProgress;

        public void InvokeOnShowOverallProgress(bool show)
        {
            if(OnShowOverallProgress != null)
                OnShowOverallProgress(show);
        }

        public delegate void SetOverallProgressValue(double progress);

        public event SetOverallProgressValue OnSetOverallProgressValue;

        public void InvokeOnSetOverallProgressValue(double progress)
        {
            if(OnSetOverallProgressValue != null)
                OnSetOverallProgressValue(progress);
        }
        /// <summary>
        /// Maps each update key to its size in bytes (Total) and its percentage from 0 to 100
        /// (CurrentValue).
        /// </summary>
        private Dictionary<string, ProgresItem> _progressList;
        private readonly object _syncObj = new object();
        public OverallProgressManager()
        {
            _progressList = new Dictionary<string, ProgresItem>();
        }

        /// <summary>
        /// Shows the display first, then fills it from the download list; if no download is active
        /// or queued, the fill hides the display again.
        /// </summary>
        public void ShowProgress()
        {
            // show progress
            InvokeOnShowOverallProgress(true);
            // calculate overall progress size
            CalculateProgressBoundary();
        }

        /// <summary>
        /// Also empties the list, so the next ShowProgress starts from the current download list,
        /// not from stale entries.
        /// </summary>
        public void HideProgress()
        {
            // hide progress
            InvokeOnShowOverallProgress(false);
            InvokeOnSetOverallProgressValue(0);
            lock (_syncObj)
            {
                _progressList.Clear();
            }
        }

        /// <summary>
        /// Only Downloading and InDownloadQueue items are added; queued items overwrite their
        /// entries, while active downloads keep values already sent through the public
        /// SetProgressItemValue unless those are still zero.
        /// </summary>
        public void CalculateProgressBoundary()
        {
            // calculate overall progress size
            foreach (Download download in DataManager.DefaultDataManager.ListDownload)
            {
                if ((download.DownloadAndInstallMode == Download.EDownloadAndInstallMode.Downloading) || (download.DownloadAndInstallMode == Download.EDownloadAndInstallMode.InDownloadQueue))
                {
                    string itemKey = download.UpdateMsg.DataProviderName + download.UpdateMsg.Id;
                    // Only full downloads carry a size; any other mode counts with size 0, which
                    // CulculateOverallProgressValue handles by weighting the item by its own
                    // percentage.
                    double updateSize = (download.UpdateMode == Download.EUpdateMode.FullDownload) ? download.UpdateMsg.DownloadSize : 0;
                    double downloadProgress = download.DownloadingProgress;
                    SetProgressItemValue(itemKey, updateSize,downloadProgress, download.DownloadAndInstallMode == Download.EDownloadAndInstallMode.InDownloadQueue);                    
                }
            }          
            {
                // check item count, if zero then no need to continue
                int updateItemCount;
                lock(_syncObj)
                {
                    updateItemCount = _progressList.Count;
                }
                if(updateItemCount == 0)
                {
                    HideProgress();
                    return;
                }

                CulculateOverallProgressValue();
            }
        }

        /// <summary>
        /// With rewrite false, an existing entry keeps its Total and CurrentValue unless that field
        /// is still zero; a new key is always stored as given. ProgresItem is a struct, so the
        /// changed copy has to be written back to the dictionary.
        /// </summary>
        private void SetProgressItemValue(string key, double total, double currentValue, bool rewrite)
        {
            ProgresItem dp;
            lock (_syncObj)
            {
                if (_progressList.TryGetValue(key, out dp))
                {
                    if ((rewrite || dp.Total == 0))
                    {
                        dp.Total = total;
                    }
                    if (rewrite || (dp.CurrentValue == 0))
                    {
                        dp.CurrentValue = currentValue;
                    }
                    _progressList[key] = dp;
                }
                else
                {
                    dp = new ProgresItem();
                    dp.Total = total;
                    dp.CurrentValue = currentValue;

                    _progressList.Add(key, dp);
                }
            }
        }

        /// <summary>
        /// An unknown key is ignored, so finishing an item that was never added leaves the list
        /// unchanged.
        /// </summary>
        private void SetFinishProgressItemValue(string key)
        {
            ProgresItem dp;
            lock (_syncObj)
            {
                if (_progressList.TryGetValue(key, out dp))
                {
                    dp.CurrentValue = 100;
                    _progressList[key] = dp;
                }
            }
        }
    
        private void RemoveProgressItem(string key)
        {
            lock (_syncObj)
            {
                _progressList.Remove(key);
            }
        }

        /// <summary>
        /// Hides and resets the display when this removal empties the list; otherwise it recomputes
        /// the overall value.
        /// </summary>
        public void RemoveProgressItem(string dataProviderName, string updateId)
        {
            RemoveProgressItem(dataProviderName + updateId);
            int updateItemCount;
            lock (_syncObj)
            {
                updateItemCount = _progressList.Count;
            }
            if (updateItemCount == 0)
            {
                HideProgress();
                return;
            }         
            CulculateOverallProgressValue();
        }

        /// <summary>
        /// Only decides whether to hide; it neither adds entries nor recomputes the value while
        /// downloads remain.
        /// </summary>
        public void ReEvaluateOverallProgress()
        {
             bool downloadExist = false;
            foreach (Download download in DataManager.DefaultDataManager.ListDownload)
            {
                if ((download.DownloadAndInstallMode == Download.EDownloadAndInstallMode.Downloading) || (download.DownloadAndInstallMode == Download.EDownloadAndInstallMode.InDownloadQueue))
                {
                    downloadExist = true;
                    break;
                }
            }
            if(!downloadExist)
                HideProgress();
        }

        private struct ProgresItem
        {
            public double Total;
            public double CurrentValue;
        }

        /// <summary>
        /// Always overwrites the entry, creating it if needed, then raises the recomputed overall
        /// value.
        /// </summary>
        public void SetProgressItemValue(string dataProviderName, string updateId, double totalBytes, double progress)
        {
            SetProgressItemValue(dataProviderName + updateId, totalBytes, progress,true);
            // calculate overall progress

            CulculateOverallProgressValue();
        }

        public void SetFinishProgressItemValue(string dataProviderName, string updateId)
        {
            SetFinishProgressItemValue(dataProviderName + updateId);
            CulculateOverallProgressValue();
        }

        /// <summary>
        /// Weights each item's percentage by its size. For example, 100 MB at 50% and 300 MB at 10%
        /// give 50 + 30 = 80 MB of 400 MB, so 20%. An item with size 0 is weighted by its own
        /// percentage, so 0 at 40% adds 40 to the total and 16 to the done part. With every weight
        /// zero, 0 is reported.
        /// </summary>
        private void CulculateOverallProgressValue()
        {
            double progress = 0;
            double totalSum = 0;
            double newPartValue = 0;
            lock (_syncObj)
            {
                foreach (var item in _progressList)
                {
                    double t = item.Value.Total;
                    if (t == 0)
                        t = item.Value.CurrentValue;
                    totalSum += t;
                    newPartValue += t * item.Value.CurrentValue / 100;
                }
            }
            if (totalSum != 0)
            {
                progress = newPartValue * 100 / totalSum;
            }
            InvokeOnSetOverallProgressValue(progress);
        }
    }
}
