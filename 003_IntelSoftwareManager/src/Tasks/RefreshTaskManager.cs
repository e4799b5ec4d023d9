/*
 * Runs an update check on a BackgroundWorker and reports the outcome through
 * OnRefreshTaskFinished. PerformCheckForUpdate pauses app-driven downloads and starts the worker;
 * DoWork waits for internet, then a fresh DataManager gathers all data, optionally using the
 * providers' cache. On completion a good result replaces DataManager.DefaultDataManager under a
 * lock and refreshes downloads and the local store. In every case paused downloads are resumed,
 * handlers are raised, the wait handle is set and the status returns to Stopped. Two helpers
 * decide from the user configuration whether an automatic check is due and when the next one
 * falls.
 */
using System;
using System.ComponentModel;
using System.Threading;
using Intel.SoftwareManager.Core.BusinessLogic;
using Intel.SoftwareManager.Core.DataProvider;
using Intel.SoftwareManager.Core.Data;
using Intel.SoftwareManager.Core.LocalStore;
using Intel.SoftwareManager.Logging;
using Intel.SoftwareManager.Tools;

namespace Intel.SoftwareManager.Tasks
{
    public class RefreshTaskManager
    {
        private BackgroundWorker _worker;
        /// <summary>
        /// Set once the current run has finished.
        /// </summary>
        private EventWaitHandle _ewh;
       
        public enum ETaskFinishStatus
        {
            Success,
            Failed,
            Cancel
        }

        public enum ETaskStatus
        {
            Stopped,
            Running
        }

        /// <summary>
        /// Outcome handed to handlers; GetDataStatus carries the DataManager status whenever the
        /// run was neither cancelled nor thrown.
        /// </summary>
        public struct STaskResult
        {
            public ETaskFinishStatus TaskFinishStatus;
            public DataManager.EGetDataStatus GetDataStatus;
            public string ErrorMessage;
        }

        public delegate void RefreshTaskFinished(STaskResult result);

        public event RefreshTaskFinished OnRefreshTaskFinished;
        public void InvokeOnRefreshTaskFinished(STaskResult result)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // null check and the call can't cause a null call.
            RefreshTaskFinished handler = OnRefreshTaskFinished;
            if (handler != null)
            {
                handler(result);
            }
        }

        private ETaskStatus _taskStatus;
        /// <summary>
        /// _taskStatus is Running before RunWorkerAsync and Stopped only after handlers return,
        /// while IsBusy follows the worker itself, so checking both covers both gaps.
        /// </summary>
        public bool IsRefreshTaskInProgress
        {
            get
            {
                // 24.03.2010 healping to fix error "Double Refresh" if in white we quickly press the refresh buttons twice without focus movement
                return _taskStatus == ETaskStatus.Running || _worker.IsBusy;
            }
        }
        
        public RefreshTaskManager()
        {
            _worker = new BackgroundWorker();
            _worker.WorkerSupportsCancellation = true;
            _worker.DoWork += _worker_DoWork;
            _worker.RunWorkerCompleted += WorkerRunWorkerCompleted;
            _taskStatus = ETaskStatus.Stopped;
        }

        /// <param name="useLocalCache">09.06.2010 New Option: use Local Cache or Not (Depends on user settings for check)</param>
        public bool PerformCheckForUpdate(bool useLocalCache)
        {
            // Set before the worker starts, so IsRefreshTaskInProgress is already true while
            // downloads are being paused.
            _taskStatus = ETaskStatus.Running;
            // A new handle is made for each run and set only when that run completes; the last
            // run's handle is closed first.
            if (_ewh != null)
            {
                _ewh.Close();
            }
            _ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
            // Downloads paused here are resumed in WorkerRunWorkerCompleted, however the run ends.
            Core.Core.DownloadAndInstallManager.PauseAllDownloadsByApp();
            
            try
            {
                if (!useLocalCache)
                {
                    Log.LogMessage("Skip using Data Providers chache.");
                }
                // RunWorkerAsync throws InvalidOperationException if the worker is still busy; it
                // is caught below, the status reset and false returned.
                _worker.RunWorkerAsync(useLocalCache);
            }
            catch (Exception ex)
            {
                _taskStatus = ETaskStatus.Stopped;
                Log.LogError("PerformCheckForUpdate exception: " + ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Cancellation is cooperative: active plugins are told to stop their current action and
        /// the worker is flagged; the run reports Cancel only if e.Cancel is set during DoWork.
        /// Always returns true.
        /// </summary>
        public bool CancelCheckForUpdate()
        {            
            foreach (Core.DataProvider.DataProvider dp in Core.Core.DataProviderManager.DataProviderList)
            {
                if (dp.IsActive)
                {
                    dp.DataProviderPlugin.CancelCurrentActionAsync();
                }
            }
            _worker.CancelAsync();
            return true;
        }

        /// <summary>
        /// When cancelled, e.Result is not read and GetDataStatus Success is only a placeholder.
        /// </summary>
        void WorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // With a synchronization context, such as a UI thread that started the worker, this
            // runs on that thread.
            STaskResult taskResult = new STaskResult();
            taskResult.ErrorMessage = "";
            if (e.Cancelled)
            {
                Log.LogWarning("RunWorkerCompleted: canceled");
                taskResult.TaskFinishStatus = ETaskFinishStatus.Cancel;
                taskResult.GetDataStatus = DataManager.EGetDataStatus.Success;// IGNORE                
            }
            else if (e.Error != null)
            {
                // the refresh threw, so there is no result to read
                Log.LogError("RunWorkerCompleted: failed, " + e.Error.Message);
                taskResult.TaskFinishStatus = ETaskFinishStatus.Failed;
                taskResult.GetDataStatus = DataManager.EGetDataStatus.ErrorUnknown;
                taskResult.ErrorMessage = e.Error.Message;
            }
            else
            {
                // 07.08.2009 ErrorNoProductInstalled - neither ok, nor failed
                if (((DataManager)e.Result).GetDataStatus == DataManager.EGetDataStatus.ErrorNoProductInstalled ||
                    ((DataManager)e.Result).GetDataStatus == DataManager.EGetDataStatus.Success)
                {
                    // Memory links are cleared and the old data emptied before the worker's
                    // DataManager becomes the default, all under a lock on the old default
                    // instance.
                    lock (DataManager.DefaultDataManager)
                    {
                        // 21.10.2009 we must clear UI's reference for correct work of garbage colector on next STEP
                        Core.Core.DownloadAndInstallManager.ClearMemoryLinks();

                        DataManager.DefaultDataManager.ClearData();
                        DataManager.DefaultDataManager = ((DataManager)e.Result);
                    }

                    Core.Core.DownloadAndInstallManager.Initialize();
                    LocalStoreUpdater.UpdateLocalStore();
                    Log.LogMessage("RunWorkerCompleted: success");

                    if (((DataManager)e.Result).GetDataStatus == DataManager.EGetDataStatus.ErrorNoProductInstalled)
                    {
                        Log.LogMessage(" -> RunWorkerCompleted: ErrorNoProductInstalled");
                    }

                    // ErrorNoProductInstalled still gives a Success finish, with that status
                    // passed on in GetDataStatus.
                    taskResult.TaskFinishStatus = ETaskFinishStatus.Success;
                    taskResult.GetDataStatus = ((DataManager)e.Result).GetDataStatus;
                }
                else
                {
                    // Any other status reports Failed with that status and leaves
                    // DefaultDataManager as it was.
                    Log.LogError("RunWorkerCompleted: failed");
                    taskResult.TaskFinishStatus = ETaskFinishStatus.Failed;
                    taskResult.GetDataStatus = ((DataManager)e.Result).GetDataStatus;

                    if (taskResult.GetDataStatus == DataManager.EGetDataStatus.ErrorNoProductInstalled)
                    {
                        // 21.10.2009 we must clear UI's reference for correct work of grabage colector on next STEP
                        Core.Core.DownloadAndInstallManager.ClearMemoryLinks();
                        DataManager.DefaultDataManager.ClearData();
                    }
                }
            }

            // downloads paused for the refresh, or by the last exit, go on whatever way it ended
            Core.Core.DownloadAndInstallManager.ResumeAllPausedByAppDownloads();
            Log.LogMessage(string.Format("##### Final Status: {0}, {1}", taskResult.TaskFinishStatus, taskResult.GetDataStatus));
            // Cleared after every run, whatever its result.
            Core.Core.IsReturnFromPowerModesResume = false;
            InvokeOnRefreshTaskFinished(taskResult);
            // Set, with the status Stopped, only after handlers return, so a handler still sees
            // IsRefreshTaskInProgress as true.
            _ewh.Set();
            _taskStatus = ETaskStatus.Stopped;
        }

        /// <summary>
        /// Runs on a thread-pool thread, not the UI thread.
        /// </summary>
        void _worker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            // dedicate waiting for ing RF with Event Handler - kind of lag if move between network is ahppened
            Tools.Tools.WaitForInternetConnection(5*60*1000, worker, e);
            if (worker != null && worker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            DataManager data = new DataManager();
            e.Result = null;

            // 09.06.2010 New Option: use Local Cache or Not (Depends on user settings for check)
            bool useCache = true;
            // A null argument means the cache is used; PerformCheckForUpdate always passes a bool.
            if (e.Argument !=null)
            {
                useCache = (bool) e.Argument;
            }
            data.GetAllData(worker, e, useCache);
            // Set only if GetAllData returns; if it throws, e.Error is set and the completion
            // handler reports Failed.
            e.Result = data;
        }

        /// <summary>
        /// Only Automatically mode ever needs a check, and the interval must be strictly exceeded:
        /// last check Monday 10:00 with EveryDay needs one just after Tuesday 10:00. Any other auto
        /// mode gives false.
        /// </summary>
        public bool IsAutomaticCheckForUpdateRequired()
        {
            bool isCheckingRequired = false;
            if (UserConfig.Default.CheckingForUpdateMode == ECheckingForUpdateMode.Automatically)
            {
                DateTime lastCheckDate = UserConfig.Default.LastCheckForUpdateDate;
                
                switch (UserConfig.Default.CheckingForUpdateAutoMode)
                {
                    case ECheckingForUpdateAutoMode.EveryDay:
                        if (lastCheckDate.AddDays(1) < DateTime.Now)
                        {
                            isCheckingRequired = true;
                        }
                        break;

                    case ECheckingForUpdateAutoMode.EveryWeek:
                        if (lastCheckDate.AddDays(7) < DateTime.Now)
                        {
                            isCheckingRequired = true;
                        }
                        break;

                    case ECheckingForUpdateAutoMode.EveryMonth:
                        if (lastCheckDate.AddMonths(1) < DateTime.Now)
                        {
                            isCheckingRequired = true;
                        }
                        break;
                }
            }

            return isCheckingRequired;
        }

        /// <summary>
        /// Calculate next time for update
        /// </summary>
        /// <param name="p">Radio button selector for Next select time for update</param>
        /// <returns>Next time on update </returns>
        public DateTime GetNextTimeForUpdate(int p)
        {
            // A never-set last check date counts as now, so the result is one interval ahead: now
            // plus 1 day is not yet past, and the loop adds one day.
            DateTime lastCheckDate = UserConfig.Default.LastCheckForUpdateDate;

            if (lastCheckDate == DateTime.MinValue)
            {
                lastCheckDate = DateTime.Now;
            }
            
            // p picks the interval, 0 day, 1 week, 2 month; any other value returns the last check
            // date as it is.
            switch (p)
            {
                // compute next time for update every day
                case 0:
                    if (lastCheckDate.AddDays(1) <= DateTime.Now)
                    {
                        return DateTime.Now;
                    }
                    // Steps forward a day at a time until past now, e.g. last check today 08:00,
                    // now 15:00, gives tomorrow 08:00; a last check date in the future is returned
                    // unchanged.
                    while (lastCheckDate <= DateTime.Now)
                    {
                        lastCheckDate = lastCheckDate.AddDays(1);
                    }
                    break;

                // compute next time for update Every Week
                case 1:
                    if (lastCheckDate.AddDays(7) <= DateTime.Now)
                    {
                        return DateTime.Now;
                    }
                    while (lastCheckDate <= DateTime.Now)
                    {
                        lastCheckDate = lastCheckDate.AddDays(7);
                    }
                    break;

                // compute next time for update Every Month
                case 2:
                    if (lastCheckDate.AddMonths(1) <= DateTime.Now)
                    {
                        return DateTime.Now;
                    }
                    while (lastCheckDate <= DateTime.Now)
                    {                        
                        lastCheckDate = lastCheckDate.AddMonths(1);
                    }
                    break;
            }
            return lastCheckDate;
        }
    }
}
