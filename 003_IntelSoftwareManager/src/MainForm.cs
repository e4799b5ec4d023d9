/*
 * Drives the main window, tying core refresh, download/install and progress events to the tab
 * views, tray icon and two timers. The constructor subscribes to core events and loads history and
 * settings; Load opens a per-session IPC channel, runs a cached refresh and starts the 5-minute
 * licence timer. Refreshes started here go through PerformRefreshAction, which stops both timers,
 * saves the selected tab and shows the progress tab; RefreshTaskManager_OnRefreshTaskFinished
 * reloads the data tabs, restores the view, shows notifications and restarts the timers. Closing
 * hides the window to the tray unless PrepareForExit has saved state and set _isClosing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using Intel.SoftwareManager.Core;
using Intel.SoftwareManager.GUI;
using Intel.SoftwareManager.Logging;
using Intel.SoftwareManager.Tasks;
using Intel.SoftwareManager.Tools;
using System.Collections.Generic;
using Intel.SoftwareManager.Core.Downloader;
using Intel.SoftwareManager.Core.Data;
using Intel.SoftwareManager.Core.LocalStore;
using Intel.SoftwareManager.Core.BusinessLogic;

namespace Intel.SoftwareManager
{
    public partial class MainForm : Form
    {
        #region Fields / Properties

        /// <summary>
        /// Windows message sent when the session is ending (log off or shut down); WndProc uses it
        /// to save state before the process goes away.
        /// </summary>
        private const int WM_QUERYENDSESSION = 0x0011;

        /// <summary>
        /// Set only by PrepareForExit; while false, a close request hides the window to the tray
        /// instead of closing it.
        /// </summary>
        private bool _isClosing;
        /// <summary>
        /// True while this form is the active window; balloon and popup notifications are skipped
        /// while it is set.
        /// </summary>
        private bool _isActive;
        /// <summary>
        /// If this property is equal to true then the form is to be closed automatically after Refresh procedure will be finished
        /// </summary>
        public bool IsAutoClose;
        /// <summary>
        /// If this property is set to true then License popup will be displayed only without Updates and News popups
        /// </summary>
        public bool IsLicensePopupNotificationOnly;

        /// <summary>
        /// Tab that was selected when a refresh began, restored by
        /// RefreshTaskManager_OnRefreshTaskFinished.
        /// </summary>
        private TopTabPanel.TabName _selectedTab;
        /// <summary>
        /// Re-entry guard for PerformRefreshAction; RefreshTaskManager_OnRefreshTaskFinished clears
        /// it as well.
        /// </summary>
        private bool _isPerformRefreshAction;
        #endregion

        public MainForm()
        {
            // Must run first: every control used below is created here.
            InitializeComponent();

            // initialization
            _isClosing = false;
            _isActive = false;
            IsAutoClose = false;
            IsLicensePopupNotificationOnly = false;
            _selectedTab = TopTabPanel.TabName.Downloads;
            _isPerformRefreshAction = false;

            // set caption
            Text = Application.ProductName;

            // subscribe on RefreshTaskManager event
            Kernel.RefreshTaskManager.OnRefreshTaskFinished += RefreshTaskManager_OnRefreshTaskFinished;

            // subscribe on DownloadAndInstallManager events
            Core.Core.DownloadAndInstallManager.OnDownloadFinished += DownloadAndInstallManager_OnDownloadFinished;
            Core.Core.DownloadAndInstallManager.OnInstallFinished += DownloadAndInstallManager_OnInstallFinished;
            // This event is routed to the wrapper that marshals onto the UI thread, so it may be
            // raised from any thread.
            Core.Core.DownloadAndInstallManager.OnPerformRefresh += PerformRefreshActionThreadSafe;

            // subscribe on OverallProgressManager events
            Core.Core.OverallProgressManager.OnShowOverallProgress += OverallProgressManager_OnShowOverallProgress;
            // Both progress handlers marshal themselves onto the UI thread through Invoke before
            // touching controls.
            Core.Core.OverallProgressManager.OnSetOverallProgressValue += OverallProgressManager_OnSetOverallProgressValue;

            // create SystemTrayNotificationManager
            Kernel.SystemTrayNotificationManager = new SystemTrayNotificationManager();
            // subscribe on SystemTrayNotificationManager events
            Kernel.SystemTrayNotificationManager.OnShowTab += SystemTrayNotificationManager_OnShowTab;
            Kernel.SystemTrayNotificationManager.OnUpdateReadStatusOnTab += SystemTrayNotificationManager_OnUpdateReadStatusOnTab;
            // initialize tray icon
            UpdateSystemTrayInfo();
            
            // first load history because it can be changed in OnRefreshTaskFinished
            Log.LogMessage("Begin tab init");
            tabHistory1.LoadData();
            Log.LogMessage("TabHistory is initialised");

            // second load settings on creation
            tabSettings1.LoadData();
            Log.LogMessage("TabSettings is initialised");

            // DataProviderManager initialization
            Core.Core.DataProviderManager.InitializeDataProviders();

            // Marks today as the last licence-message update, so TimerRefreshLicensesTick fetches
            // again only after the calendar date changes.
            Kernel.LastUpdateLicenseMessagesDate = DateTime.Now;
        }

        #region Private methods

        /// <summary>
        /// Everything is loaded here
        /// </summary>
        private void MainFormLoad(object sender, EventArgs e)
        {
            Log.LogMessage("MainForm Loaded");

            // configure IPC channel
            try
            {
                // Only clients in the group named by authorizedGroup may connect; the current
                // user's account name is used, falling back to the identity name when there is no
                // user SID or the translation yields no NTAccount.
                var currentIdentity = System.Security.Principal.WindowsIdentity.GetCurrent();
                var securityIdentifier = currentIdentity.User;
                var ntAccount = securityIdentifier != null
                    ? securityIdentifier.Translate(typeof(System.Security.Principal.NTAccount)) as System.Security.Principal.NTAccount
                    : null;
                System.Collections.IDictionary properties = new System.Collections.Hashtable();
                // The session id makes the port name differ per logon session, e.g. session 2
                // gives "ism2".
                properties["portName"] = "ism" + Process.GetCurrentProcess().SessionId;
                if (ntAccount != null)
                {
                    properties["authorizedGroup"] = ntAccount.Value;
                }
                else
                {
                    properties["authorizedGroup"] = currentIdentity.Name;
                }
                System.Runtime.Remoting.Channels.Ipc.IpcServerChannel ipcServerChannel = new System.Runtime.Remoting.Channels.Ipc.IpcServerChannel(properties, null);
                System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(ipcServerChannel, false);
                // SingleCall: each remote call is served by a new RemoteAction instance, so no
                // state is kept between calls.
                System.Runtime.Remoting.RemotingConfiguration.RegisterWellKnownServiceType(typeof(RemoteAction), "RemoteAction.rem", System.Runtime.Remoting.WellKnownObjectMode.SingleCall);
            }
            catch (Exception exc)
            {
                // Any failure is logged and startup goes on without the channel.
                Log.LogError("Exception during configuring IPC channel: " + exc.Message);
            }

			// In an auto-close run the tray icon stays hidden here;
			// RefreshTaskManager_OnRefreshTaskFinished shows it if notifications are produced.
			if (!IsAutoClose)
			{
				notifyIcon.Visible = true;
			}
			
            // subscribe on power events
            Microsoft.Win32.SystemEvents.PowerModeChanged += SystemEventsPowerModeChanged;

            // The first refresh uses the local cache.
            PerformRefreshAction(true);

            // The timer is stopped before the interval is set so it starts fresh with the new
            // value: 5 × 60000 ms = 300000 ms.
            timer_refresh_licenses.Stop();
            timer_refresh_licenses.Interval = 5 * 60000; // check each 5 minutes
            timer_refresh_licenses.Start();
        }

        /// <summary>
        /// Invoked when form is closing (close method is invoked)
        /// </summary>
        private void MainFormFormClosing(object sender, FormClosingEventArgs e)
        {
            // Unless PrepareForExit has run, the close is cancelled and the window is minimized
            // and hidden, so the app keeps running in the tray.
            if (!_isClosing)
            {
                WindowState = FormWindowState.Minimized;
                Hide();
                // a hidden window is not active; Mono raises no Deactivate on Hide
                _isActive = false;
                // show simple notification with tip of using App
                SystemTrayNotificationManager.SimpleNotification ntf;
                if (Kernel.SystemTrayNotificationManager.GetNotificationAppHiddenDuringDownloading(out ntf))
                {
                    ShowSimpleSystemTrayNotification(ntf);
                }
                // The tab being left gets its go-away update, as when switching tabs.
                UpdateTabInfoByTabGoAway(topTabPanel1.SelectedTab);
                // The close goes through only after PrepareForExit has set _isClosing.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Sets _isClosing first so the following close is not cancelled, stops both timers so no
        /// refresh or licence check starts during shutdown, pauses downloads, then saves history,
        /// local store and user config. Reached from the Exit menu item and from
        /// WM_QUERYENDSESSION.
        /// </summary>
        private void PrepareForExit()
        {
            _isClosing = true;
            // stop timers
            timer_refresh.Stop();
            timer_refresh_licenses.Stop();

            // close all popups
            Kernel.SystemTrayNotificationManager.CloseAllPopups();
            // the tray icon is removed here, on the UI thread; left to the finalizer, Mono's
            // tray code blocks the exit
            notifyIcon.Visible = false;

            // pause all download if any
            Core.Core.DownloadAndInstallManager.PauseAllDownloadsByApp();

            LocalStoreDataManager.Default.SaveHistory();
            LocalStoreDataManager.Default.SaveLocalStore();
            UserConfig.Default.Save();

            if (!IsAutoClose)
            {
                Kernel.ISMUsageInfo.SendUsageInfoToHomePhone();
            }
            else
            {
                Log.LogWarning("Do not send ISM Usage Information becasue ism is closing after 'check' cmd line action");
            }

            Log.LogMessage(" ===>>> Close " + Application.ProductName + " " + Application.ProductVersion);
            Log.Close();
            // unsubscribe from power events
            Microsoft.Win32.SystemEvents.PowerModeChanged -= SystemEventsPowerModeChanged;
        }

        /// <summary>
        /// LinkDemand: code linking to this override must hold the unmanaged-code permission.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, UnmanagedCode = true)]
        protected override void WndProc(ref Message m)
        {
            // On session end, state is saved before default processing; with _isClosing set, the
            // resulting FormClosing is not cancelled.
            if (m.Msg == WM_QUERYENDSESSION)
                PrepareForExit();
            
            base.WndProc(ref m);
        }

        void SystemEventsPowerModeChanged(object sender, Microsoft.Win32.PowerModeChangedEventArgs e)
        {
            // Suspend stops both timers; Resume restarts them indirectly, since
            // PerformRefreshAction restarts them on its skip paths and the finish handler restarts
            // them after a refresh.
            switch (e.Mode)
            {
                case Microsoft.Win32.PowerModes.Suspend:
                    Log.LogWarning("SystemEvents_PowerModeChanged: PowerModes.Suspend: this is hibernate or sleep");
                    timer_refresh_licenses.Stop();
                    timer_refresh.Stop();
                    break;
                case Microsoft.Win32.PowerModes.Resume:
                    Log.LogWarning("SystemEvents_PowerModeChanged: PowerModes.Resume: this is resume from hibernate or sleep");
                    Core.Core.IsReturnFromPowerModesResume = true;
                    PerformRefreshAction(true);
                    break;
            }
        }


        #region Button Events

        private void MainFormActivated(object sender, EventArgs e)
        {
            // Activated and Deactivate keep _isActive, which gates
            // ShowSimpleSystemTrayNotification and ShowUpdateLicenseNewsSystemTrayNotification.
            _isActive = true;
        }

        private void MainFormDeactivate(object sender, EventArgs e)
        {
            _isActive = false;
        }

        private void OpenUpdateManagerToolStripMenuItemClick(object sender, EventArgs e)
        {
            ActivateForm();
        }

        /// <summary>
        /// Activates form (maximize it and place on top)
        /// </summary>
        public void ActivateForm()
        {
            // Invoke blocks the calling thread until the UI thread has run ActivateForm.
            if (InvokeRequired)
            {
                var d = new ActivateFormDelegate(ActivateForm);
                Invoke(d);
                return;
            }

            // Reuses the tray double-click path: show in taskbar, un-minimize, activate.
            NotifyIconDoubleClick(null, null);
        }

        private void SettingsToolStripMenuItemClick(object sender, EventArgs e)
        {
            ActivateForm();
            // The select handler is called directly after setting SelectedTab; None as the old tab
            // makes UpdateTabInfoByTabGoAway do nothing.
            topTabPanel1.SelectedTab = TopTabPanel.TabName.Settings;
            topTabPanel1_OnSelectTab(TopTabPanel.TabName.Settings, TopTabPanel.TabName.None);
        }

        private void AboutToolStripMenuItemClick(object sender, EventArgs e)
        {
            using (var form = new AboutBox())
            {
                // show About box in the middle screen if ISM is hidden (for example when exit with downloads)
                if (Visible && WindowState != FormWindowState.Minimized)
                {
                    form.StartPosition = FormStartPosition.CenterParent;
                }
                else
                {
                    form.StartPosition = FormStartPosition.CenterScreen;
                }
                form.ShowDialog(this);
            }
        }

        private void ExitToolStripMenuItemClick(object sender, EventArgs e)
        {
            // Saves state and sets _isClosing before Application.Exit, so FormClosing lets the
            // window close.
            PrepareForExit();

            Application.Exit();
        }

        private void NotifyIconDoubleClick(object sender, EventArgs e)
        {
            ShowInTaskbar = true;
            Show();
            if (WindowState == FormWindowState.Minimized)
            {
                WindowState = FormWindowState.Normal;
            }
            Activate();
        }

        #endregion

        #region SystemTrayNotificationManager supporting

        private void ShowUpdateLicenseNewsSystemTrayNotification()
        {
            // Skipped while the main window is the active window.
            if (_isActive)
            {
                Log.LogWarning("Skip Update / License / News notifications (main dialog is visible)");
            }
            else
            {
                Kernel.SystemTrayNotificationManager.ShowUpdateLicenseNewsNotifications();
            }
        }

        private void UpdateSystemTrayInfo()
        {
            // update number of Updates
            int n1 = DownloadsLogic.GetUnreadUpdatesCount();
            int n2 = LicensesLogic.GetUnreadLicensesCount();
            int n3 = NewsLogic.GetUnreadNewsCount();
            // The tray shows the unread total: e.g. 2 updates, 1 licence and 0 news give the icon
            // from GetTrayIcon(3) and a tooltip formatted with 2, 1 and 0; a zero total restores
            // the plain app icon and product name.
            if (n1 + n2 + n3 > 0)
            {
                notifyIcon.Icon = Kernel.SystemTrayNotificationManager.GetTrayIcon(n1 + n2 + n3);
                notifyIcon.Text = String.Format(Properties.Resources.system_tray_tool_tip, Application.ProductName, n1, n2, n3);
            }
            else
            {
                notifyIcon.Icon = Properties.Resources.SUMAppIcon;
                notifyIcon.Text = Application.ProductName;
            }
        }

        private void ShowSimpleSystemTrayNotification(SystemTrayNotificationManager.SimpleNotification ntf)
        {
            if (_isActive)
            {
                Log.LogWarning("Skip showing notification (main dialog is visible): " + ntf.Title + " ; " + ntf.Description);
            }
            else
            {
                Log.LogMessage("Show notification: " + ntf.Title + " ; " + ntf.Description);
                // Balloon timeout is 60000 ms; the title is trimmed before display.
                notifyIcon.ShowBalloonTip(60000, ntf.Title.Trim(), ntf.Description, ToolTipIcon.Info);
            }
        }

        private void NotifyIconBalloonTipClicked(object sender, EventArgs e)
        {
            ActivateForm();
            // None means the notification chose no tab, so Downloads is used.
            if (Kernel.SystemTrayNotificationManager.TabToShowByClickOnNoteficationBalloon == TopTabPanel.TabName.None)
            {
                Kernel.SystemTrayNotificationManager.TabToShowByClickOnNoteficationBalloon = TopTabPanel.TabName.Downloads;
            }
            topTabPanel1.SelectedTab = Kernel.SystemTrayNotificationManager.TabToShowByClickOnNoteficationBalloon;
            topTabPanel1_OnSelectTab(Kernel.SystemTrayNotificationManager.TabToShowByClickOnNoteficationBalloon, TopTabPanel.TabName.None);
        }


        void SystemTrayNotificationManager_OnShowTab(object sender)
        {
            // A tab request from the tray manager is handled exactly like a balloon click.
            NotifyIconBalloonTipClicked(sender, null);
        }

        void SystemTrayNotificationManager_OnUpdateReadStatusOnTab(object sender, TopTabPanel.TabName tabName)
        {
            // Only Licenses is handled; other tab names are ignored.
            if (tabName == TopTabPanel.TabName.Licenses)
            {
                tabLicenses1.UpdateReadStatus();
                // Sends the new unread count through the shared count handler, so the tab badge,
                // header and tray info are updated too.
                TabOnChangeMessageCount(tabLicenses1, LicensesLogic.GetUnreadLicensesCount());
            }
        }

        #endregion

        #region Tab Events

        private void topTabPanel1_OnSelectTab(TopTabPanel.TabName tabName, TopTabPanel.TabName oldTabName)
        {
            // None hides every body control without showing the loading label and clears the info
            // panel.
            switch (tabName)
            {
                case TopTabPanel.TabName.Downloads:
                    ShowTab(tabDownloads1);
                    break;
                case TopTabPanel.TabName.Licenses:
                    ShowTab(tabLicenses1);
                    break;
                case TopTabPanel.TabName.News:
                    ShowTab(tabNews1);
                    break;
                case TopTabPanel.TabName.History:
                    ShowTab(tabHistory1);
                    break;
                case TopTabPanel.TabName.Settings:
                    ShowTab(tabSettings1);
                    break;
                case TopTabPanel.TabName.None:
                    HideAllTab(null, false);
                    topTabInfoPanel1.PanelViewMode = TopTabInfoPanel.EViewMode.None;
                    break;
            }
            // Runs after the new tab is shown, for the tab being left; None and tabs without
            // go-away logic do nothing.
            UpdateTabInfoByTabGoAway(oldTabName);
        }

        /// <summary>
        /// Clear and update some tabs information by tabName that has before
        /// </summary>
        private void UpdateTabInfoByTabGoAway(TopTabPanel.TabName tabName)
        {
            // Only Downloads, Licenses and News have go-away updates; History, Settings and None
            // fall through.
            switch (tabName)
            {
                case TopTabPanel.TabName.Downloads:
                    tabDownloads1.UpdateInformationByTabGoAway();
                    break;
                case TopTabPanel.TabName.Licenses:
                    tabLicenses1.UpdateInformationByTabGoAway();
                    break;
                case TopTabPanel.TabName.News:
                    tabNews1.UpdateInformationByTabGoAway();
                    break;
            }
        }

        /// <summary>
        /// Sets visible tab and updates visibility of other tabs
        /// </summary>
        private void ShowTab(TabBase tab)
        {
            // Order: hide the others and show the loading label, update the header, let pending
            // messages run, then show the tab and hide the label, so the label covers the body
            // while the tab comes up.
            HideAllTab(tab, true);

            UpdateTopTabInfoPanel(tab);

            // DoEvents processes pending messages, so timer ticks and clicks can run inside this
            // call.
            Application.DoEvents();

            tab.Show();
            tab.SetFocus();

            label_loading.Hide();
        }

        /// <summary>
        /// Hides all tabs exclude specified
        /// </summary>
        private void HideAllTab(Control exceptTab, bool showLoading)
        {            
            foreach (Control control in panel_tab_body.Controls)
            {
                if (control != exceptTab)
                {
                    // When the form itself is hidden, children report Visible as false, so every
                    // other control is hidden regardless of its own state.
                    if (control.Visible || !Visible)
                    {
                        control.Hide();
                    }
                }
            }
            // label_loading is one of the body controls, so it was hidden by the loop and is shown
            // again here when requested.
            if (showLoading)
            {
                label_loading.Show();
            }
        }

        private void UpdateTopTabInfoPanel(TabBase tab)
        {
            topTabInfoPanel1.PanelViewMode = tab.GetTabInfoMode();
            topTabInfoPanel1.SetText(tab.GetTabInfoText());
        }

        private void ConfigureRefreshTimer()
        {
            // Automatic polls every 60000 ms (1 min); each tick asks RefreshTaskManager whether a
            // check is due, so one minute is only the polling rate. Manually and Context stop the
            // timer; the licence timer is not touched.
            switch (UserConfig.Default.CheckingForUpdateMode)
            {
                case ECheckingForUpdateMode.Automatically:
                    timer_refresh.Stop();
                    timer_refresh.Interval = 60 * 1000;//1 min
                    timer_refresh.Start();
                    Log.LogMessage("== AppMode: Automatic mode of checking for new updates");
                    break;
                case ECheckingForUpdateMode.Manually:
                    timer_refresh.Stop();
                    Log.LogMessage("== AppMode: Manually mode of checking for new updates");
                    break;
                case ECheckingForUpdateMode.Context:
                    timer_refresh.Stop();
                    Log.LogMessage("== AppMode: Context mode of checking for new updates");
                    break;
            }
        }

        private void TimerRefreshTick(object sender, EventArgs e)
        {
            // Stopped while deciding; restarted here only when no refresh starts, since a started
            // refresh restarts it when it finishes.
            timer_refresh.Stop();
            if (Kernel.RefreshTaskManager.IsAutomaticCheckForUpdateRequired())
            {
                PerformRefreshAction(true);
            }
            else
            {
                timer_refresh.Start();
            }
        }

        /// <summary>
        /// Event about pressing Refresh button at main view
        /// </summary>
        private void bottomPanel1_OnRefreshButtonPressed(object sender)
        {
            if (sender != null) // add to ISM Usage information only on press button
            {
                Kernel.ISMUsageInfo.AddActionUsage("ism.refresh");
            }
            // A manual refresh bypasses the local cache.
            PerformRefreshAction(false);
        }
        #endregion

        /// <summary>
        /// Stops both timers, then skips with timers reconfigured and restarted when an install is
        /// running or a refresh is already in progress. Otherwise it disables controls, saves the
        /// current tab in _selectedTab, shows the progress tab and lets it start the task; the
        /// outcome arrives in RefreshTaskManager_OnRefreshTaskFinished, which restores the tab and
        /// restarts the timers.
        /// </summary>
        private void PerformRefreshAction(bool useLocalCache)
        {
            // Blocks nested calls, e.g. a click handled during the DoEvents calls further down
            // that asks for another refresh.
            if (_isPerformRefreshAction)
            {
                Log.LogWarning("Skip PerformRefreshAction function; double call");
                return;
            }
            _isPerformRefreshAction = true;

            timer_refresh.Stop();
            timer_refresh_licenses.Stop();

            // no Refresh is allowed when some install is ongoing!
            if (Core.Downloader.DownloadAndInstallManager.GetNumberOfInstalls() > 0)
            {
                Log.LogWarning("Skip Refresh action because we are installing Update");
                ConfigureRefreshTimer();
                timer_refresh_licenses.Start();
            }
            else
            {
                if (Kernel.RefreshTaskManager.IsRefreshTaskInProgress)
                {
                    Log.LogWarning("Skip Refresh action because it is in progress");
                    ConfigureRefreshTimer();
                    timer_refresh_licenses.Start();
                }
                else
                {
                    DisableAllControls(true);

                    // The tab is saved before the strip is cleared to None while the progress tab
                    // is shown.
                    _selectedTab = topTabPanel1.SelectedTab;
                    topTabPanel1.SelectedTab = TopTabPanel.TabName.None;

                    ShowTab(tabRefreshProgress1);

                    Application.DoEvents();

                    if (!tabRefreshProgress1.PerformRefreshTask(useLocalCache))
                    {
                        // A refresh that could not start is finished at once with a Failed,
                        // ErrorUnknown result, so controls are enabled and timers restarted; that
                        // combination keeps the progress tab on screen.
                        RefreshTaskManager.STaskResult result = new RefreshTaskManager.STaskResult();
                        result.GetDataStatus = DataManager.EGetDataStatus.ErrorUnknown;
                        result.TaskFinishStatus = RefreshTaskManager.ETaskFinishStatus.Failed;
                        RefreshTaskManager_OnRefreshTaskFinished(result); // if something was wrong
                    }
                    else
                    {
                        // The header shows the progress tab's info while the task runs.
                        UpdateTopTabInfoPanel(tabRefreshProgress1);
                    }
                }
            }
            // Cleared on every path past the guard; the finish handler clears it as well.
            _isPerformRefreshAction = false;
        }
        
        public void PerformRefreshActionThreadSafe()
        {
            // Invoke runs this on the UI thread and waits, because the download manager may raise
            // OnPerformRefresh from another thread.
            if (InvokeRequired)
            {
                var d = new PerformRefreshActionThreadSafeDelegate(PerformRefreshActionThreadSafe);
                Invoke(d);
                return;
            }
            Application.DoEvents();
            PerformRefreshAction(true);
            Application.DoEvents();
        }

        /// <summary>
        /// Task has been finished
        /// </summary>
        private void RefreshTaskManager_OnRefreshTaskFinished(RefreshTaskManager.STaskResult result)
        {
            // Also called directly by PerformRefreshAction when the task could not start, so the
            // guard is cleared here too.
            _isPerformRefreshAction = false;
            Log.LogMessage("Begin tab init");
            tabDownloads1.LoadData();
            Log.LogMessage("TabDownloads is initialised");
            tabLicenses1.LoadData();
            Log.LogMessage("TabLicenses is initialised");
            tabNews1.LoadData();
            Log.LogMessage("TabNews is initialised");

            // LastCheckForUpdateDate is stamped on every outcome, LastSuccessfulCheckForUpdateDate
            // only on Success.
            UserConfig.Default.LastCheckForUpdateDate = DateTime.Now;
            // remember last time we check for license messages
            Kernel.LastUpdateLicenseMessagesDate = DateTime.Now;

            // if succesfull check then save date and time
            if (result.TaskFinishStatus == RefreshTaskManager.ETaskFinishStatus.Success)
            {
                UserConfig.Default.LastSuccessfulCheckForUpdateDate = DateTime.Now;
                // update Last Check for Updates lable
                bottomPanel1.UpdateLastCheckUpdatesLabel();
            }
           
            // update text in the Settings page
            tabSettings1.UpdateNextCheckForUpdateLabel();

            // Saved now so both dates are persisted without waiting for PrepareForExit.
            UserConfig.Default.Save();

            // change current tab if needed
            if (result.TaskFinishStatus == RefreshTaskManager.ETaskFinishStatus.Success ||
                result.TaskFinishStatus == RefreshTaskManager.ETaskFinishStatus.Cancel ||
                (result.TaskFinishStatus == RefreshTaskManager.ETaskFinishStatus.Failed
                && result.GetDataStatus == DataManager.EGetDataStatus.Success))
            {
                // The tab is restored on Success, Cancel, or Failed with data status Success. None
                // means nothing was selected when the refresh began, e.g. the first refresh from
                // Load with the designer default, so Downloads is shown.
                if (_selectedTab == TopTabPanel.TabName.None)
                {
                    _selectedTab = TopTabPanel.TabName.Downloads;
                }
                topTabPanel1.SelectedTab = _selectedTab;
                topTabPanel1_OnSelectTab(_selectedTab, TopTabPanel.TabName.None);
            }
            else
            {
                // Other outcomes, e.g. Failed with ErrorUnknown from a task that could not start,
                // keep the progress tab and refresh its header.
                UpdateTopTabInfoPanel(tabRefreshProgress1);
            }

            DisableAllControls(false);
            // Notifications follow only a Success whose preparation found something to show;
            // IsLicensePopupNotificationOnly limits preparation to licence items.
            if (result.TaskFinishStatus == RefreshTaskManager.ETaskFinishStatus.Success
                && Kernel.SystemTrayNotificationManager.PrepareUpdateLicenseNewsNotifications(IsLicensePopupNotificationOnly))
            {
                notifyIcon.Visible = true; // without this notification icon can be invisible
                ShowUpdateLicenseNewsSystemTrayNotification();

                // Once notifications are shown both flags are reset, so an auto-close run that
                // found something keeps running instead of exiting below.
                IsAutoClose = false;
                IsLicensePopupNotificationOnly = false;
            }
            ConfigureRefreshTimer();

            timer_refresh_licenses.Start();

            // Exit comes after the timers restart; PrepareForExit stops them again.
            if (IsAutoClose)
            {
                ExitToolStripMenuItemClick(null, null);
            }
        }

        /// <summary>
        /// Runs every 5 minutes unless a refresh is in progress: when today's date differs from the
        /// last licence-message update, licence messages are fetched, the Licenses tab reloaded and
        /// licence-only notifications shown. E.g. a last update at 23:58 and a tick at 00:03 the
        /// next day triggers a fetch; another tick at 00:08 does not.
        /// </summary>
        private void TimerRefreshLicensesTick(object sender, EventArgs e)
        {
            timer_refresh_licenses.Stop();
            timer_refresh.Stop();
            if (!Kernel.RefreshTaskManager.IsRefreshTaskInProgress)
            {
                if (Kernel.LastUpdateLicenseMessagesDate.Date != DateTime.Now.Date)
                {
                    // The lock serializes this update with other code that locks
                    // DefaultDataManager.
                    lock (DataManager.DefaultDataManager)
                    {
                        DataManager.DefaultDataManager.UpdateLicenceMessages();
                    }
                    Kernel.LastUpdateLicenseMessagesDate = DateTime.Now;
                    tabLicenses1.LoadData();
                    if (Kernel.SystemTrayNotificationManager.PrepareUpdateLicenseNewsNotifications(true))
                    {
                        ShowUpdateLicenseNewsSystemTrayNotification();
                    }
                }
            }
            // Both timers are restarted whether or not a fetch ran.
            ConfigureRefreshTimer();
            timer_refresh_licenses.Start();
        }

        /// <summary>
        /// Disable some buttons before Refresh and enable well after
        /// </summary>
        /// <param name="disable"></param>
        private void DisableAllControls(bool disable)
        {
			// The tab strip and the About and Settings tray items are enabled exactly when disable
			// is false; Open and Exit stay usable during a refresh.
			topTabPanel1.Enabled = aboutToolStripMenuItem.Enabled = settingsToolStripMenuItem.Enabled = !disable;
            bottomPanel1.DisableAllControls(disable);
        }

        private void TabOnChangeMessageCount(object sender, int number)
        {
            // Routes the count by sender identity to the matching tab badge, refreshing the header
            // only when that tab is selected. E.g. tabLicenses1 with 4 sets the Licenses badge to
            // 4. Counts from History or Settings change nothing, and the tray is updated only when
            // a known tab sent the count.
            bool changed = false;
            if (sender == tabDownloads1)
            {
                topTabPanel1.SetTabNumberOfItems(TopTabPanel.TabName.Downloads, number);
                if (topTabPanel1.SelectedTab == TopTabPanel.TabName.Downloads)
                {
                    UpdateTopTabInfoPanel(tabDownloads1);
                }
                changed = true;
            }
            if (sender == tabLicenses1)
            {
                topTabPanel1.SetTabNumberOfItems(TopTabPanel.TabName.Licenses, number);
                if (topTabPanel1.SelectedTab == TopTabPanel.TabName.Licenses)
                {
                    UpdateTopTabInfoPanel(tabLicenses1);
                }
                changed = true;
            }
            if (sender == tabNews1)
            {
                topTabPanel1.SetTabNumberOfItems(TopTabPanel.TabName.News, number);
                if (topTabPanel1.SelectedTab == TopTabPanel.TabName.News)
                {
                    UpdateTopTabInfoPanel(tabNews1);
                }
                changed = true;
            }
            if (changed)
            {
                UpdateSystemTrayInfo();
            }
        }

        private void TabSettingsOnSettingsChanged(object sender)
        {
            // Reapplies settings: reloads the default download location, re-initializes core
            // settings and reconfigures the refresh timer from the current CheckingForUpdateMode.
            tabDownloads1.LoadDefaultDownLoadLocation();
            Kernel.InitCoreDllSettings();
            ConfigureRefreshTimer();
        }

        private void TabLicensesOnPerformRefreshData(object sender, bool useLocalCache)
        {
            PerformRefreshAction(useLocalCache);
        }

        void DownloadAndInstallManager_OnDownloadFinished(string dataProviderName, string updateId, FileDownloader.EDownloadFinish status)
        {
            if (InvokeRequired)
            {
                // Reuses delegate types declared on TabDownloads to re-run this handler on the UI
                // thread.
                var d = new TabDownloads.DownloadAndInstallManagerOnDownloadFinishedDelegate(DownloadAndInstallManager_OnDownloadFinished);
                Invoke(d, dataProviderName, updateId, status);
                return;
            }

            // Only a successful download can produce a balloon, and only when the tray manager
            // returns a notification.
            if (status == FileDownloader.EDownloadFinish.Success)
            {
                // check notifications
                SystemTrayNotificationManager.SimpleNotification ntf;
                if (Kernel.SystemTrayNotificationManager.GetNotificationDownloadFinished(out ntf, dataProviderName, updateId))
                {
                    ShowSimpleSystemTrayNotification(ntf);
                }
            }
        }

        void DownloadAndInstallManager_OnInstallFinished(string dataProviderName, string updateId, UpdateInstaller.EInstallFinish status)
        {
            if (InvokeRequired)
            {
                var d = new TabDownloads.DownloadAndInstallManagerOnInstallFinishedDelegate(DownloadAndInstallManager_OnInstallFinished);
                Invoke(d, dataProviderName, updateId, status);
                return;
            }

            if (status == UpdateInstaller.EInstallFinish.Success)
            {
                // check notifications
                SystemTrayNotificationManager.SimpleNotification ntf;
                if (Kernel.SystemTrayNotificationManager.GetNotificationInstallingFinished(out ntf, dataProviderName, updateId))
                {
                    ShowSimpleSystemTrayNotification(ntf);
                }
            }
        }

        void OverallProgressManager_OnShowOverallProgress(bool show)
        {
            if (InvokeRequired)
            {
                var d = new OverallProgressManagerOnShowOverallProgressDelegate(OverallProgressManager_OnShowOverallProgress);
                Invoke(d, new object[] { show });
                return;
            }

            // Affects the header only while Downloads is selected: showing switches to
            // OverallProgress; hiding gives Details, unless the panel was None, which stays None.
            if (topTabPanel1.SelectedTab == TopTabPanel.TabName.Downloads)
            {
                var hS = topTabInfoPanel1.PanelViewMode;
                topTabInfoPanel1.PanelViewMode = show ? TopTabInfoPanel.EViewMode.OverallProgress :
                    hS == TopTabInfoPanel.EViewMode.None ? TopTabInfoPanel.EViewMode.None : TopTabInfoPanel.EViewMode.Details;
            }
        }
        void OverallProgressManager_OnSetOverallProgressValue(double progress)
        {
            if (InvokeRequired)
            {
                var d = new OverallProgressManagerOnSetOverallProgressValueDelegate(OverallProgressManager_OnSetOverallProgressValue);
                Invoke(d, new object[] { progress });
                return;
            }
            // The value is passed on whichever tab is selected.
            topTabInfoPanel1.SetProgress(progress);
        }
        #endregion
    }
}
