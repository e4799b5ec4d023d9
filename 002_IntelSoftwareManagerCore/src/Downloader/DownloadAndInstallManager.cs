/*
 * Runs the download and install lifecycle of every Download in
 * DataManager.DefaultDataManager.ListDownload. At most Core.MaxAllowedDownloadsNumber items
 * download at once, and an install starts only while no other item is Installing. The public
 * methods set each item's DownloadAndInstallMode, save it through LocalStoreUpdater and re-raise
 * the change through this class's events. Initialize must run first: it corrects modes left in the
 * list from an earlier run and subscribes to each item's events, and ClearMemoryLinks removes
 * those subscriptions. A finished download starts queued downloads and may start an install, and a
 * finished install starts the next queued install. No state is kept here besides two locks,
 * because every count is worked out by scanning the shared list.
 */
#region

using System;
using System.Net;
using System.Threading;
using Intel.SoftwareManager.Core.Data;
using Intel.SoftwareManager.Core.LocalStore;
using Intel.SoftwareManager.Core.Tools;
using Intel.SoftwareManager.Logging;

#endregion

// ReSharper disable once CheckNamespace
namespace Intel.SoftwareManager.Core.Downloader
{
  public class DownloadAndInstallManager
  {
    #region Delegates

    /// <summary>
    /// Raised when a Download reports that its installer has finished, with the same provider name,
    /// update id and status.
    /// </summary>
    public delegate void InstallFinished(string dataProviderName, string updateId, UpdateInstaller.EInstallFinish status);

    public event InstallFinished OnInstallFinished;

    public void InvokeOnInstallFinished(string dataProviderName, string updateId, UpdateInstaller.EInstallFinish status)
    {
      // Copying the delegate to a local first means that a handler removed on another thread
      // between the null check and the call cannot cause a null invocation; the other Invoke
      // methods below follow the same pattern.
      InstallFinished handler = OnInstallFinished;
      if (handler != null) handler.Invoke(dataProviderName, updateId, status);
    }

    /// <summary>
    /// Raised after an item's DownloadAndInstallMode or downloading sub-state changes, usually
    /// after the change has been saved to the local store.
    /// </summary>
    public delegate void DownloadAndInstallModeChanged(string dataProviderName, string updateId);

    public event DownloadAndInstallModeChanged OnDownloadAndInstallModeChanged;

    public void InvokeOnDownloadAndInstallModeChanged(string dataProviderName, string updateId)
    {
      DownloadAndInstallModeChanged handler = OnDownloadAndInstallModeChanged;
      if (handler != null) handler.Invoke(dataProviderName, updateId);
    }

    /// <summary>
    /// Forwards each progress report from an item's downloader unchanged, so listeners can drive
    /// per-item progress bars.
    /// </summary>
    public delegate void DownloadProgressChanged(string dataProviderName, string updateId,
      FileDownloader.DownloadProgressEventArgs data);

    public event DownloadProgressChanged OnDownloadProgressChanged;

    public void InvokeOnDownloadProgressChanged(string dataProviderName, string updateId,
      FileDownloader.DownloadProgressEventArgs data)
    {
      DownloadProgressChanged handler = OnDownloadProgressChanged;
      if (handler != null) handler.Invoke(dataProviderName, updateId, data);
    }

    public delegate void DownloadFinished(string dataProviderName, string updateId, FileDownloader.EDownloadFinish status);

    public event DownloadFinished OnDownloadFinished;

    public void InvokeOnDownloadFinished(string dataProviderName, string updateId, FileDownloader.EDownloadFinish status)
    {
      DownloadFinished handler = OnDownloadFinished;
      if (handler != null) handler.Invoke(dataProviderName, updateId, status);
    }

    /// <summary>
    /// Raised only after a successful install, and only when no queued install was started after
    /// it.
    /// </summary>
    public delegate void PerformRefresh();

    public event PerformRefresh OnPerformRefresh;

    public void InvokeOnPerformRefresh()
    {
      PerformRefresh handler = OnPerformRefresh;
      if (handler != null) handler.Invoke();
    }

    #endregion

    #region Members

    /// <summary>
    /// _syncObj makes the download-slot count and the move into Downloading or InDownloadQueue one
    /// step, and queue draining also holds it; _syncObj1 does the same for the install count and
    /// the move into Installing.
    /// </summary>
    private readonly object _syncObj = new object();
    private readonly object _syncObj1 = new object();

    #endregion

    #region Constructor

    public DownloadAndInstallManager()
    {
    }

    #endregion

    #region Public Methods

    public void Initialize()
    {
      // raise the default maximum connectionLimit to enable download in parallel
      ServicePointManager.DefaultConnectionLimit = Core.MaxAllowedDownloadsNumber;


      // First pass: corrects modes that cannot still be true at start-up, because no downloader or
      // installer is running yet.
      foreach (Download download in DataManager.DefaultDataManager.ListDownload)
      {
        //Clear downloading modes
        if (download.DownloadAndInstallMode == Download.EDownloadAndInstallMode.Downloading)
          download.DownloadAndInstallMode = Download.EDownloadAndInstallMode.PausedByApp;

        // An interrupted install goes back to its pre-install state: Downloaded for FullDownload,
        // ReadyToDownload for Upgrade. Any other UpdateMode leaves it Installing, and the next
        // check then sets its progress to 100.
        if (download.DownloadAndInstallMode == Download.EDownloadAndInstallMode.Installing)
        {
          switch (download.UpdateMode)
          {
            case Download.EUpdateMode.FullDownload:
              download.DownloadAndInstallMode = Download.EDownloadAndInstallMode.Downloaded;
              break;
            case Download.EUpdateMode.Upgrade:
              download.DownloadAndInstallMode = Download.EDownloadAndInstallMode.ReadyToDownload;
              break;
          }
        }

        // Items past the download stage show full progress, so a restored Downloaded item shows
        // 100 instead of a stale value.
        if (download.DownloadAndInstallMode == Download.EDownloadAndInstallMode.Downloaded ||
            download.DownloadAndInstallMode == Download.EDownloadAndInstallMode.Installing ||
            download.DownloadAndInstallMode == Download.EDownloadAndInstallMode.Installed)
          download.DownloadingProgress = 100;
      }

      // Subscriptions add up, so calling Initialize twice without ClearMemoryLinks in between
      // would run each handler twice for every event.
      foreach (Download download in DataManager.DefaultDataManager.ListDownload)
      {
        download.OnDownloadProgressChanged += DownloaderOnDownloadProgressChanged;
        download.OnDownloadFinished += DownloaderOnDownloadFinished;
        download.OnInstallFinished += DownloadOnInstallFinished;
        download.OnDownloadingModeSubStateChanged += DownloadingModeSubStateChanged;
      }
    }

    public void ClearMemoryLinks()
    {
      // remove links to event handlers in the downloader - this way the GC can free the objects
      foreach (Download download in DataManager.DefaultDataManager.ListDownload)
      {
        // Removes the same four handlers that Initialize added; removing a handler that was never
        // added has no effect.
        download.OnDownloadProgressChanged -= DownloaderOnDownloadProgressChanged;
        download.OnDownloadFinished -= DownloaderOnDownloadFinished;
        download.OnInstallFinished -= DownloadOnInstallFinished;
        download.OnDownloadingModeSubStateChanged -= DownloadingModeSubStateChanged;
      }
    }

    public void ResumeAllPausedByAppDownloads()
    {
      foreach (Download download in DataManager.DefaultDataManager.ListDownload)
      {
        // Each resume goes through DownloadUpdate with resume set to true. Once the cap is
        // reached, the remaining items become InDownloadQueue instead of starting.
        if (download.DownloadAndInstallMode == Download.EDownloadAndInstallMode.PausedByApp)
          ResumeDownload(download.UpdateMsg.DataProviderName, download.UpdateMsg.Id);
      }
    }

    private void DownloadOnInstallFinished(string dataProviderName, string updateId, UpdateInstaller.EInstallFinish status)
    {
      // Listeners hear of the result before it is saved and before the next queued install can
      // start.
      InvokeOnInstallFinished(dataProviderName, updateId, status);
      LocalStoreUpdater.UpdateLocalStoreDownloadsOnly();


      // Only a successful install adds an Installed history entry; a failed install is saved but
      // not added to history.
      if (status == UpdateInstaller.EInstallFinish.Success)
        HistoryUpdater.AddHistoryItemByDownlaod(dataProviderName, updateId, HistoryUpdater.EHistoryStatus.Installed);


      // InstallNextUpdateInQueue returns true when it started another install, and the refresh is
      // then put off until the last install in the queue finishes.
      if (!InstallNextUpdateInQueue())
      {
        if (status == UpdateInstaller.EInstallFinish.Success)
          InvokeOnPerformRefresh();
      }
    }


    private void DownloaderOnDownloadFinished(string dataProviderName, string updateId, FileDownloader.EDownloadFinish status)
    {
      // Listeners hear of the download result before the progress manager and the queues are
      // updated.
      InvokeOnDownloadFinished(dataProviderName, updateId, status);
      LocalStoreUpdater.UpdateLocalStoreDownloadsOnly();

      if (status == FileDownloader.EDownloadFinish.Success)
      {
        HistoryUpdater.AddHistoryItemByDownlaod(dataProviderName, updateId, HistoryUpdater.EHistoryStatus.Downloaded);
        // On success the item's progress entry is marked finished and the overall range is
        // recalculated; any other status removes the entry so it no longer affects the total.
        Core.OverallProgressManager.SetFinishProgressItemValue(dataProviderName, updateId);
        Core.OverallProgressManager.CalculateProgressBoundary();
      }
      else
      {
        Core.OverallProgressManager.RemoveProgressItem(dataProviderName, updateId);
      }

      // Starts queued downloads into any free slots before the overall progress is worked out
      // again.
      DownloadNextUpdateInQueue();
      Core.OverallProgressManager.ReEvaluateOverallProgress();


      // Passes autoInstall as true, so InstallUpdate returns without installing a FullDownload
      // item; only Upgrade items install automatically after downloading.
      if (status == FileDownloader.EDownloadFinish.Success)
        InstallUpdate(dataProviderName, updateId, true);
    }


    private void DownloaderOnDownloadProgressChanged(string dataProviderName, string updateId,
      FileDownloader.DownloadProgressEventArgs data)
    {
      // update overall download progress bar
      InvokeOnDownloadProgressChanged(dataProviderName, updateId, data);
      // Hands the progress manager both the total byte count and the percentage, so it can weight
      // this item in the overall bar.
      Core.OverallProgressManager.SetProgressItemValue(dataProviderName, updateId, data.TotalBytesToReceive,
        data.ProgressPercentage);
    }

    private void DownloadingModeSubStateChanged(string dataProviderName, string updateId)
    {
      // Forwards the item's sub-state change as a general mode change, so one event covers both
      // kinds of change.
      InvokeOnDownloadAndInstallModeChanged(dataProviderName, updateId);
    }

    public bool StartDownload(string dataProviderName, string updateId, Download.EUpdateMode updateMode)
    {
      // An unknown provider and id pair is ignored, and the method still returns true, as do
      // ResumeDownload, PauseDownload and CancelDownload.
      Download download = DataManager.DefaultDataManager.GetDownloadByUpdateId(dataProviderName, updateId);

      if (download != null)
      {
        download.UpdateMode = updateMode;
        // Clears the stored local file name and passes resume as false, so the download starts
        // fresh instead of continuing an earlier partial file.
        download.DownloadLocalFile = "";
        DownloadUpdate(download, false);
      }

      return true;
    }

    /// <summary>
    /// Same lookup as StartDownload, but keeps the item's UpdateMode and local file and passes
    /// resume as true.
    /// </summary>
    public bool ResumeDownload(string dataProviderName, string updateId)
    {
      Download download = DataManager.DefaultDataManager.GetDownloadByUpdateId(dataProviderName, updateId);
      if (download != null)
        DownloadUpdate(download, true);
      return true;
    }

    private void DownloadUpdate(Download download, bool resume)
    {
      // A refused item keeps its current mode; no event is raised and nothing is saved, so only
      // the log records the refusal.
      if (!download.UpdateMsg.AllowToDownloadUpdate)
      {
        Log.LogMessage("Downloading update is not allowed: " + download.UpdateMsg.Title +
                       " ; Product=" + download.UpdateMsg.ProductId + " ; ID=" + download.UpdateMsg.Id);
        return;
      }

      // Only items in Downloading mode count. Queued or paused ones do not take a slot. For
      // example, with a cap of 3 and 3 downloading, a fourth goes to InDownloadQueue. The count
      // check and the mode change happen together under _syncObj, which DownloadNextUpdateInQueue
      // also holds, so two threads cannot both take the last free slot.
      lock (_syncObj)
      {
        if (GetNumberOfDownloads() < Core.MaxAllowedDownloadsNumber)
        {
          Log.LogMessage(" -> Download update: " + download.UpdateMsg.Title + " ; Product=" + download.UpdateMsg.ProductId +
                         " ; ID=" + download.UpdateMsg.Id + " ; Mode=" + download.UpdateMode);
          download.PrepareDownloader(resume);
          download.DownloadAndInstallMode = Download.EDownloadAndInstallMode.Downloading;
          // The sub-state is reset before the downloader starts, so a sub-state left from an
          // earlier attempt does not carry over.
          download.DownloadingModeSubState = Download.EDownloadingModeSubState.None;
          download.Downloader.StartDownload();
        }
        else
        {
          Log.LogMessage(" -> Add update to download queue: " + download.UpdateMsg.Title + " ; Product=" +
                         download.UpdateMsg.ProductId + " ; ID=" + download.UpdateMsg.Id);
          download.DownloadAndInstallMode = Download.EDownloadAndInstallMode.InDownloadQueue;
        }
      }

      // Saving, the mode-changed event and ShowProgress run after the lock is released, whether
      // the item started or was queued.
      LocalStoreUpdater.UpdateLocalStoreDownloadsOnly();
      InvokeOnDownloadAndInstallModeChanged(download.UpdateMsg.DataProviderName, download.UpdateMsg.Id);


      // update overall download progress bar
      Core.OverallProgressManager.ShowProgress();
    }


    // ReSharper disable once UnusedMethodReturnValue.Global
    public static int GetNumberOfDownloads()
    {
      // Counts by scanning the list on every call, so an item moved to Downloading is counted in
      // the very next check, including later passes of DownloadNextUpdateInQueue.
      int downloadingCount = 0;
      foreach (Download download in DataManager.DefaultDataManager.ListDownload)
      {
        if (download.DownloadAndInstallMode == Download.EDownloadAndInstallMode.Downloading)
          downloadingCount++;
      }
      return downloadingCount;
    }

    public bool PauseDownload(string dataProviderName, string updateId, bool pauseByApp)
    {
      Download download = DataManager.DefaultDataManager.GetDownloadByUpdateId(dataProviderName, updateId);

      if (download != null)
      {
        Log.LogMessage(" -> Pause downloading update: " + download.UpdateMsg.Title + " ; Product=" +
                       download.UpdateMsg.ProductId + " ; ID=" + download.UpdateMsg.Id);

        // A queued item has no running downloader to stop, so it is just relabelled Paused, even
        // when pauseByApp is true.
        if (download.DownloadAndInstallMode == Download.EDownloadAndInstallMode.InDownloadQueue)
        {
          download.DownloadAndInstallMode = Download.EDownloadAndInstallMode.Paused;
        }
        else
        {
          // Passes pauseByApp on to the downloader, then sets PausedByApp or Paused so that
          // ResumeAllPausedByAppDownloads resumes only pauses made by the application.
          download.Downloader.StopDownload(pauseByApp);
          download.DownloadAndInstallMode = pauseByApp
            ? Download.EDownloadAndInstallMode.PausedByApp
            : Download.EDownloadAndInstallMode.Paused;
        }

        // A pause by the application skips saving, the event and progress-entry removal;
        // PauseAllDownloadsByApp saves once after its loop instead.
        if (!pauseByApp)
        {
          LocalStoreUpdater.UpdateLocalStoreDownloadsOnly();
          InvokeOnDownloadAndInstallModeChanged(download.UpdateMsg.DataProviderName, download.UpdateMsg.Id);
          Core.OverallProgressManager.RemoveProgressItem(download.UpdateMsg.DataProviderName, download.UpdateMsg.Id);
        }
      }
      return true;
    }


    // ReSharper disable once UnusedMethodReturnValue.Global
    public bool CancelDownload(string dataProviderName, string updateId)
    {
      Download download = DataManager.DefaultDataManager.GetDownloadByUpdateId(dataProviderName, updateId);
      if (download != null)
      {
        // Cancelling a queued install keeps the downloaded file and returns the item to its
        // pre-install mode, using the same mapping as Initialize.
        if (download.DownloadAndInstallMode == Download.EDownloadAndInstallMode.InInstallQueue)
        {
          Log.LogMessage(" -> Cancel installing update: " + download.UpdateMsg.Title + " ; Product=" +
                         download.UpdateMsg.ProductId + " ; ID=" + download.UpdateMsg.Id);

          switch (download.UpdateMode)
          {
            case Download.EUpdateMode.FullDownload:
              download.DownloadAndInstallMode = Download.EDownloadAndInstallMode.Downloaded;
              break;
            case Download.EUpdateMode.Upgrade:
              download.DownloadAndInstallMode = Download.EDownloadAndInstallMode.ReadyToDownload;
              break;
          }
        }
        else
        {
          Log.LogMessage(" -> Cancel downloading update: " + download.UpdateMsg.Title + " ; Product=" +
                         download.UpdateMsg.ProductId + " ; ID=" + download.UpdateMsg.Id);

          // Any other mode is treated as a download: the downloader is stopped, progress goes back
          // to 0, and the partial output is deleted.
          download.Downloader.StopDownload(false);
          download.DownloadingProgress = 0;
          if (download.UpdateMode == Download.EUpdateMode.Upgrade &&
              download.UpdateUpgradeType == Download.EUpdateUpgradeType.OnLineInstaller)
          {
            // An Upgrade that uses an online installer also has a download folder, which is
            // removed unless its path is empty.
            var downloadFolder = download.GetOnLineInstallerDownlaodFolder();
            if (downloadFolder != "") Tools.Tools.RemoveDirectory(downloadFolder);
          }

          // Waits 50 ms after stopping the downloader before removing the local file.
          Thread.Sleep(50);
          Tools.Tools.RemoveFile(download.DownloadLocalFile);
          download.DownloadAndInstallMode = Download.EDownloadAndInstallMode.ReadyToDownload;
        }

        LocalStoreUpdater.UpdateLocalStoreDownloadsOnly();
        InvokeOnDownloadAndInstallModeChanged(download.UpdateMsg.DataProviderName, download.UpdateMsg.Id);
        Core.OverallProgressManager.RemoveProgressItem(download.UpdateMsg.DataProviderName, download.UpdateMsg.Id);
      }
      return true;
    }

    private void DownloadNextUpdateInQueue()
    {
      // Blocks the calling thread for 100 ms before it takes the download lock and scans the
      // queue.
      Thread.Sleep(100);
      lock (_syncObj)
      {
        foreach (Download download in DataManager.DefaultDataManager.ListDownload)
        {
          // The count is checked again on each pass, so the loop fills every free slot in list
          // order and then leaves the rest queued. DownloadUpdate takes _syncObj again, which
          // this thread already holds.
          if (download.DownloadAndInstallMode == Download.EDownloadAndInstallMode.InDownloadQueue &&
              GetNumberOfDownloads() < Core.MaxAllowedDownloadsNumber)
          {
            Log.LogMessage("Start downloading update from download queue");
            DownloadUpdate(download, true);
          }
        }
      }
    }

    private bool InstallNextUpdateInQueue()
    {
      // Also blocks for 100 ms first, and it holds _syncObj, not _syncObj1; InstallUpdate takes
      // _syncObj1 itself inside this lock.
      Thread.Sleep(100);
      lock (_syncObj)
      {
        foreach (Download download in DataManager.DefaultDataManager.ListDownload)
        {
          // Picks the first InInstallQueue item in list order, but only while nothing is
          // Installing. It starts at most one install and returns true; it returns false when
          // nothing is queued or an install is running.
          if (download.DownloadAndInstallMode == Download.EDownloadAndInstallMode.InInstallQueue &&
              GetNumberOfInstalls() == 0)
          {
            Log.LogMessage("Start installing update from install queue");
            InstallUpdate(download.UpdateMsg.DataProviderName, download.UpdateMsg.Id, false);
            return true;
          }
        }
      }
      return false;
    }

    public void InstallUpdate(string dataProviderName, string updateId, bool autoInstall)
    {
      Download download = DataManager.DefaultDataManager.GetDownloadByUpdateId(dataProviderName, updateId);

      if (download != null)
      {
        // A FullDownload item is installed only by an explicit call with autoInstall set to false;
        // the automatic call returns here without changing the mode or saving.
        if (download.UpdateMode == Download.EUpdateMode.FullDownload && autoInstall)
        {
          // auto install not allowed in FullDownload, return!
          return;
        }

        lock (_syncObj1)
        {
          // With a single install slot, a second request while one item is Installing puts the new
          // item in InInstallQueue, and InstallNextUpdateInQueue starts it later.
          if (GetNumberOfInstalls() == 0)
          {
            Log.LogMessage(" -> Install update: " + download.UpdateMsg.Title + " ; Product=" +
                           download.UpdateMsg.ProductId + " ; ID=" + download.UpdateMsg.Id + " ; Mode=" + download.UpdateMode);
            download.PrepareInstaller();
            download.DownloadAndInstallMode = Download.EDownloadAndInstallMode.Installing;
            // The event is raised before LaunchInstall, so listeners see Installing before the
            // installer runs. The item then gets a second event below unless its mode has become
            // Error by that point.
            InvokeOnDownloadAndInstallModeChanged(download.UpdateMsg.DataProviderName, download.UpdateMsg.Id);
            download.Installer.LaunchInstall();
          }
          else
          {
            Log.LogMessage(" -> Add update to install queue: " + download.UpdateMsg.Title + " ; Product=" +
                           download.UpdateMsg.ProductId + " ; ID=" + download.UpdateMsg.Id);
            download.DownloadAndInstallMode = Download.EDownloadAndInstallMode.InInstallQueue;
          }
        }
        LocalStoreUpdater.UpdateLocalStoreDownloadsOnly();

        // The item is saved either way, but the second event is skipped if the mode is Error after
        // the install step.
        if (download.DownloadAndInstallMode != Download.EDownloadAndInstallMode.Error)
          InvokeOnDownloadAndInstallModeChanged(download.UpdateMsg.DataProviderName, download.UpdateMsg.Id);
      }
    }


    // ReSharper disable once UnusedMethodReturnValue.Global
    public static int GetNumberOfInstalls()
    {
      // Like GetNumberOfDownloads, this scans the whole list on every call; InstallUpdate compares
      // the result against 0 to enforce the single install slot.
      int installingCount = 0;
      foreach (Download download in DataManager.DefaultDataManager.ListDownload)
      {
        if (download.DownloadAndInstallMode == Download.EDownloadAndInstallMode.Installing)
          installingCount++;
      }
      return installingCount;
    }

    public bool PauseAllDownloadsByApp()
    {
      Log.LogMessage("Pause all downloads by app");

      bool bUpdateLocalStoreDownloadsOnly = false;
      foreach (Download download in DataManager.DefaultDataManager.ListDownload)
      {
        // Because && binds tighter than ||, Error items are paused only when
        // Core.IsReturnFromPowerModesResume is true, while Downloading items are always paused.
        if (download.DownloadAndInstallMode == Download.EDownloadAndInstallMode.Downloading ||
            download.DownloadAndInstallMode == Download.EDownloadAndInstallMode.Error && Core.IsReturnFromPowerModesResume)
        {
          PauseDownload(download.UpdateMsg.DataProviderName, download.UpdateMsg.Id, true);
          bUpdateLocalStoreDownloadsOnly = true;
        }
      }
      // Saves once for the whole batch, and only if at least one item was paused, since
      // PauseDownload skips saving when pauseByApp is true.
      if (bUpdateLocalStoreDownloadsOnly)
        LocalStoreUpdater.UpdateLocalStoreDownloadsOnly();

      // update overall download progress bar
      Core.OverallProgressManager.HideProgress();

      Thread.Sleep(50);
      return true;
    }

    #endregion
  }
}
