/*
 * Lists every update the core holds and keeps each item in step with downloads and installs
 * running on other threads. LoadData rebuilds the list from DataManager and reports the unread
 * count up through OnChangeMessageCount, and any read-status change in the list does the same. The
 * download manager's four events arrive on its own thread. Each handler re-enters itself on the UI
 * thread through Invoke, looks up the item by data provider name and update id, and passes the new
 * state on. GetTabInfoMode and GetTabInfoText choose the info line from the live download count
 * and the last refresh status.
 */
using System.Windows.Forms;
using Intel.SoftwareManager.Core.BusinessLogic;
using Intel.SoftwareManager.Core.Data;
using Intel.SoftwareManager.Core.Downloader;
using Intel.SoftwareManager.Logging;
using Intel.SoftwareManager.Properties;

namespace Intel.SoftwareManager.GUI
{
    /// <summary>
    /// The updates list and the download location line. The download manager's events reach the
    /// item of their update here, on the UI thread.
    /// </summary>
    public class TabDownloads : TabBase
    {
        /// <summary>
        /// These four signatures match the manager's events so the handlers below can pass
        /// themselves to Invoke, which needs a concrete delegate type rather than a method group.
        /// </summary>
        public delegate void DownloadAndInstallManagerOnDownloadFinishedDelegate(string dataProviderName, string updateId, FileDownloader.EDownloadFinish status);
        public delegate void DownloadAndInstallManagerOnInstallFinishedDelegate(string dataProviderName, string updateId, UpdateInstaller.EInstallFinish status);
        private delegate void DownloadAndInstallManagerOnModeChangedDelegate(string dataProviderName, string updateId);
        private delegate void DownloadAndInstallManagerOnProgressChangedDelegate(string dataProviderName, string updateId, FileDownloader.DownloadProgressEventArgs data);

        private DownloadsList _downloadsList;
        private Label _labelDownloadLocation;

        public TabDownloads()
        {
            _downloadsList = new DownloadsList();
            _downloadsList.Dock = DockStyle.Fill;
            _downloadsList.OnReadStatusChanged += DownloadsListOnReadStatusChanged;

            _labelDownloadLocation = new Label();
            _labelDownloadLocation.AutoSize = true;
            _labelDownloadLocation.Dock = DockStyle.Bottom;
            _labelDownloadLocation.Padding = new Padding(0, 5, 0, 0);

            // Docking is laid out from the last added control back, so the label takes its strip
            // at the bottom first and the list, added first, fills what is left.
            Controls.Add(_downloadsList);
            Controls.Add(_labelDownloadLocation);

            // The tab listens to the core's shared manager from construction on, so events can
            // arrive before LoadData has filled the list; FindItem drops those that have no item.
            Core.Core.DownloadAndInstallManager.OnDownloadAndInstallModeChanged += DownloadAndInstallManagerOnModeChanged;
            Core.Core.DownloadAndInstallManager.OnDownloadProgressChanged += DownloadAndInstallManagerOnProgressChanged;
            Core.Core.DownloadAndInstallManager.OnDownloadFinished += DownloadAndInstallManagerOnDownloadFinished;
            Core.Core.DownloadAndInstallManager.OnInstallFinished += DownloadAndInstallManagerOnInstallFinished;
        }

        public override void LoadData()
        {
            // Layout is held back between MySuspendLayout and MyResumeLayout while the list is
            // cleared and refilled; clearing first makes a second LoadData replace the items
            // rather than add to them.
            _downloadsList.MySuspendLayout();
            _downloadsList.Clear();
            // The core keeps related updates right after their parent, HierarchyLevel indents them.
            foreach (Download download in DataManager.DefaultDataManager.ListDownload)
            {
                _downloadsList.AddNewsItem(download);
            }
            _downloadsList.MyResumeLayout();

            LoadDefaultDownLoadLocation();
            // The unread count is recomputed from the core each time and is never kept as a
            // running total in the tab.
            InvokeOnChangeMessageCount(DownloadsLogic.GetUnreadUpdatesCount());
        }

        public void LoadDefaultDownLoadLocation()
        {
            _labelDownloadLocation.Text = "Download location: " + Kernel.GetDefaultDownloadLocation();
        }

        public void UpdateInformationByTabGoAway()
        {
            InvokeOnChangeMessageCount(DownloadsLogic.GetUnreadUpdatesCount());
        }

        /// <summary>
        /// The overall bar stays on the info line while anything is downloading.
        /// </summary>
        public override TopTabInfoPanel.EViewMode GetTabInfoMode()
        {
            // For example, with two downloads running the info line shows the overall bar; once
            // the count is 0 it goes back to the text.
            return DownloadAndInstallManager.GetNumberOfDownloads() > 0 ? TopTabInfoPanel.EViewMode.OverallProgress : TopTabInfoPanel.EViewMode.Details;
        }

        /// <summary>
        /// A refresh that found no product ends on this tab, so it says so here.
        /// </summary>
        public override string GetTabInfoText()
        {
            if (DataManager.DefaultDataManager.GetDataStatus == DataManager.EGetDataStatus.ErrorNoProductInstalled)
            {
                return Resources.check_for_update_error_no_products_installed;
            }
            return Resources.tab_downloads_description;
        }

        public override void SetFocus()
        {
            _downloadsList.Focus();
        }

        private void DownloadsListOnReadStatusChanged(object sender)
        {
            InvokeOnChangeMessageCount(DownloadsLogic.GetUnreadUpdatesCount());
        }

        #region DownloadAndInstallManager events

        private void DownloadAndInstallManagerOnModeChanged(string dataProviderName, string updateId)
        {
            if (InvokeRequired)
            {
                // Invoke runs this same method on the UI thread, where InvokeRequired is false,
                // and blocks the manager's thread until the item is updated. The return keeps the
                // worker thread from touching the controls itself.
                Invoke(new DownloadAndInstallManagerOnModeChangedDelegate(DownloadAndInstallManagerOnModeChanged), dataProviderName, updateId);
                return;
            }
            DownloadsListItem item = FindItem(dataProviderName, updateId);
            if (item != null)
            {
                item.DownloadAndInstallModeChanged();
            }
        }

        private void DownloadAndInstallManagerOnProgressChanged(string dataProviderName, string updateId, FileDownloader.DownloadProgressEventArgs data)
        {
            if (InvokeRequired)
            {
                // Progress events take the same route, so the raising thread waits for the UI
                // thread on each one before it continues.
                Invoke(new DownloadAndInstallManagerOnProgressChangedDelegate(DownloadAndInstallManagerOnProgressChanged), dataProviderName, updateId, data);
                return;
            }
            DownloadsListItem item = FindItem(dataProviderName, updateId);
            if (item != null)
            {
                item.DownloadProgressChanged(data);
            }
        }

        private void DownloadAndInstallManagerOnDownloadFinished(string dataProviderName, string updateId, FileDownloader.EDownloadFinish status)
        {
            if (InvokeRequired)
            {
                Invoke(new DownloadAndInstallManagerOnDownloadFinishedDelegate(DownloadAndInstallManagerOnDownloadFinished), dataProviderName, updateId, status);
                return;
            }
            DownloadsListItem item = FindItem(dataProviderName, updateId);
            if (item != null)
            {
                // The status is passed on unchanged; the item decides how to show each
                // EDownloadFinish value.
                item.DownloadFinished(status);
            }
        }

        private void DownloadAndInstallManagerOnInstallFinished(string dataProviderName, string updateId, UpdateInstaller.EInstallFinish status)
        {
            if (InvokeRequired)
            {
                Invoke(new DownloadAndInstallManagerOnInstallFinishedDelegate(DownloadAndInstallManagerOnInstallFinished), dataProviderName, updateId, status);
                return;
            }
            DownloadsListItem item = FindItem(dataProviderName, updateId);
            if (item != null)
            {
                item.InstallFinished(status);
            }
        }

        /// <summary>
        /// Events of an update no longer in the list (a refresh replaced it) are dropped.
        /// </summary>
        private DownloadsListItem FindItem(string dataProviderName, string updateId)
        {
            DownloadsListItem item = _downloadsList.FindDownloadsListItem(dataProviderName, updateId);
            if (item == null)
            {
                // A missing item is only logged as a warning, and the caller skips the update.
                Log.LogWarning(string.Format("No list item for update: data provider '{0}', update id {1}", dataProviderName, updateId));
            }
            return item;
        }

        #endregion
    }
}
