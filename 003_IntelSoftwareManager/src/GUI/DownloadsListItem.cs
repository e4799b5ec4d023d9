/*
 * Shows one download as a collapsible row: a header strip with title, size, status and small
 * action buttons, and a body panel with date, size, links and full-size action buttons. Setting
 * Download copies the update message into the labels and then calls UpdateView, which switches
 * between the collapsed header controls and the expanded body according to selection.
 * SetDownloadInstallMode hides every status label and action button, reveals only those that fit
 * the download's current mode, and records what the main button should do; ButtonMainActionClick
 * later dispatches on that record. Callers report changes through DownloadAndInstallModeChanged,
 * DownloadFinished, DownloadProgressChanged and InstallFinished, while the button handlers pass
 * user actions to the core download and install manager after checking the download folder. The
 * read flag is written back through DownloadsLogic, and a change event is raised only when the
 * stored value actually changed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Intel.SoftwareManager.Core.BusinessLogic;
using Intel.SoftwareManager.Core.Data;
using Intel.SoftwareManager.Core.Downloader;
using Intel.SoftwareManager.GUI.Controls;
using Intel.SoftwareManager.Logging;
using Intel.SoftwareManager.Properties;
using Intel.SoftwareManager.Tools;

namespace Intel.SoftwareManager.GUI {
    public partial class DownloadsListItem : ListItemBase {
        /// <summary>
        /// The download this item shows. It stays null until the Download property is set, and the
        /// click handlers do nothing with a null download.
        /// </summary>
        private Download _download;
        /// <summary>
        /// Records which action the main button performs, for both its header and body copies.
        /// SetDownloadInstallMode writes it and ButtonMainActionClick reads it; None means a click
        /// only updates the read status.
        /// </summary>
        private enum EMainActionButtonMode { None, Download, Upgrade, Install }
        private EMainActionButtonMode _mainActionButtonMode;

        public DownloadsListItem() {
            InitializeComponent();

            // These calls must run after InitializeComponent, which creates the buttons with fixed
            // English tooltips; here those tooltips are replaced with resource strings. The stop
            // buttons and main buttons get their tooltips later, one per mode, in
            // SetDownloadInstallMode.
            toolTip1.SetToolTip(button_download_resume_header, Resources.download_button_resume_download_tooltips);
            toolTip1.SetToolTip(button_download_resume, Resources.download_button_resume_download_tooltips);

            toolTip1.SetToolTip(button_download_pause_header, Resources.download_button_pause_download_tooltips);
            toolTip1.SetToolTip(button_download_pause, Resources.download_button_pause_download_tooltips);

            toolTip1.SetToolTip(button_download_start, Resources.download_button_download_tooltips);

            // With no download and mode None, VisibleControl reports false and the main button
            // does nothing until Download is assigned.
            _mainActionButtonMode = EMainActionButtonMode.None;
            _download = null;
        }

        public bool VisibleControl {
            get { return _download != null; }
        }

        public Download Download {
            get { return _download; }
            // LoadDataToControl must run first because it loads _isReaded from the update message,
            // and UpdateView then picks the icon and colours from that flag. Assigning null leaves
            // the old label texts in place but still refreshes the view.
            set {
                _download = value;
                LoadDataToControl();
                UpdateView();
            }
        }

        #region *** Private handlers ***

        private void PanelEx1Paint(object sender, PaintEventArgs e) {
            PanelEx1PaintB(sender, e);
        }

        /// <summary>
        /// When selected, the body is shown and the header controls are hidden, since the body
        /// repeats them, and the item is marked read in memory only; saving that flag happens in
        /// UpdateReadStatus. When not selected, the header turns the hover colour or transparent,
        /// and the icon and text colours follow the read flag.
        /// </summary>
        protected override void UpdateView() {
            if (_isSelected) {
                panelEx1.Visible = true;
                tableLayoutPanel_header_controls.Visible = false;
                _isReaded = true;

                tableLayoutPanel_header.BackColor = Palette.DownloadsSelectedColor;
                pictureBox1.Image = Resources.list_item_opened_16x16;
                label_title_header.ForeColor = Palette.DownloadsSelectedTextColor;
                label_size_header.ForeColor = Palette.DownloadsSelectedTextColor;
            } else {
                panelEx1.Visible = false;
                tableLayoutPanel_header_controls.Visible = true;

                tableLayoutPanel_header.BackColor = _isHover ? Palette.DownloadsHoverColor : Color.Transparent;
                pictureBox1.Image = _isReaded ? Resources.list_item_closed_16x16 : Resources.list_item_closed_unread_16x16;
                label_title_header.ForeColor = _isReaded ? Palette.DownloadsReadTextColor : Palette.DownloadsNotReadTextColor;
                label_size_header.ForeColor = _isReaded ? Palette.DownloadsReadTextColor : Palette.DownloadsNotReadTextColor;
            }
        }

        private void TableLayoutPanelHeaderMouseEnter(object sender, EventArgs e) {
            TableLayoutPanelHeaderMouseEnterB(sender, e);
        }

        private void TableLayoutPanelHeaderMouseLeave(object sender, EventArgs e) {
            TableLayoutPanelHeaderMouseLeaveB(sender, e);
        }

        /// <summary>
        /// The title, icon, size and status labels and the header panels all route their clicks
        /// here. The shared click handling runs first, and the read flag is saved afterwards so
        /// that any change that handling makes to the flag is stored.
        /// </summary>
        private void TableLayoutPanelHeaderClick(object sender, EventArgs e) {
            TableLayoutPanelHeaderClickB(sender, e);
            UpdateReadStatus();
        }

        /// <summary>
        /// SetReadStatus returns whether the stored status changed. The event is raised only in
        /// that case, so clicking an item that is already read raises nothing, and with no download
        /// nothing is saved.
        /// </summary>
        private void UpdateReadStatus() {
            bool changed = false;

            if (_download != null) {
                changed = DownloadsLogic.SetReadStatus(_download.UpdateMsg, _isReaded);
            }

            if (changed) {
                InvokeOnReadStatusChanged();
            }
        }

        /// <summary>
        /// The header row height is the larger of the icon height with its margins (16 + 4 + 4 =
        /// 24) and the title's wrapped height. The line count is ceil(preferred width / actual
        /// width). For example, a preferred width of 600 in a 417 px label gives 2 lines; with a
        /// line height of 13 that is 26 + 3 + 3 = 32, so the row becomes 32 px.
        /// </summary>
        private void DownloadsListItemResize(object sender, EventArgs e) {
            var h1 = pictureBox1.Height + pictureBox1.Margin.Top + pictureBox1.Margin.Bottom;
            var h2 = (int)(Math.Ceiling(label_title_header.PreferredWidth / (double)(label_title_header.Width))) * label_title_header.PreferredHeight + label_title_header.Margin.Top + label_title_header.Margin.Bottom;
            h1 = Math.Max(h1, h2);
            tableLayoutPanel_main.RowStyles[0].Height = h1;
        }

        /// <summary>
        /// Does nothing when no download is set. The indent column is HierarchyLevel × 20 px, so
        /// level 0 sits flush left and level 2 is indented 40 px.
        /// </summary>
        private void LoadDataToControl() {
            if (_download != null) {
                _isReaded = _download.UpdateMsg.IsRead;

                tableLayoutPanel_main.ColumnStyles[0].Width = _download.UpdateMsg.HierarchyLevel * 20;

                label_title_header.Text = _download.UpdateMsg.Title;
                label_size_header.Text = _download.UpdateMsg.DownloadSizeStr;
                label_size.Text = label_size_header.Text;
                label_datetime.Text = _download.UpdateMsg.PublishedDate.ToLongDateString();

                // Each link is hidden when the text it would open is null or empty.
                linkLabelEx_release_notes.Visible = !string.IsNullOrEmpty(_download.UpdateMsg.AdditionalInfoURL);
                linkLabelEx_description.Visible = !string.IsNullOrEmpty(_download.UpdateMsg.Description);
                panel_cannot_download_info.Visible = _download.UpdateMsg.AllowToDownloadUpdate == false;

                // One chained assignment sets all six header and body action controls from the
                // permission flag. When downloading is not allowed, only the licence panel
                // remains; when it is allowed, SetDownloadInstallMode then narrows the visible set
                // to the current mode.
                button_main_action_header.Visible = tableLayoutPanel_body_actions.Visible = button_download_resume_header.Visible
                    = button_download_pause_header.Visible = button_download_stop_header.Visible = label_status_header.Visible = _download.UpdateMsg.AllowToDownloadUpdate;

                if (_download.UpdateMsg.AllowToDownloadUpdate) {
                    SetDownloadInstallMode();
                }
            }
        }

        /// <summary>
        /// Required override; this item does not resize its body for a description.
        /// </summary>
        public override void SetDescriptionPanelHeight(int newHeight) {
            // nothing
        }

        private void LinkLabelExReleaseNotesClick(object sender, EventArgs e) {
            if (_download != null && !string.IsNullOrEmpty(_download.UpdateMsg.AdditionalInfoURL)) {
                Tools.Tools.OpenUrlByDefaultWebBrowser(_download.UpdateMsg.AdditionalInfoURL);
            }
        }

        /// <summary>
        /// Passes the description text itself to the same browser-opening call that the
        /// release-notes link uses.
        /// </summary>
        private void LinkLabelExDescriptionClick(object sender, EventArgs e) {
            if (_download != null && !string.IsNullOrEmpty(_download.UpdateMsg.Description)) {
                Tools.Tools.OpenUrlByDefaultWebBrowser(_download.UpdateMsg.Description);
            }
        }

        /// <summary>
        /// Bound to LinkClicked rather than Click, so only the link area within the licence text
        /// responds.
        /// </summary>
        private void LinkLabelExCannotDownloadInfoLinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            if (_download != null && !string.IsNullOrEmpty(_download.UpdateMsg.LicenseRenewURL)) {
                Tools.Tools.OpenUrlByDefaultWebBrowser(_download.UpdateMsg.LicenseRenewURL);
            }
        }

        /// <summary>
        /// Resets first: every action control is hidden and both status colours return to normal,
        /// so a control or error colour left from the previous mode never survives a switch. Modes
        /// other than ReadyToDownload and Downloaded keep the main-button mode at None.
        /// </summary>
        private void SetDownloadInstallMode() {
            _mainActionButtonMode = EMainActionButtonMode.None;
            button_main_action_header.Visible = false;
            label_status_header.Visible = false;
            label_status_header.ForeColor = SystemColors.ControlText;
            button_download_resume_header.Visible = false;
            button_download_pause_header.Visible = false;
            button_download_stop_header.Visible = false;

            button_main_action.Visible = false;
            button_download_start.Visible = false;
            label_for_the_late_use.Visible = false;
            label_status.Visible = false;
            label_status.ForeColor = Palette.ControlNormalColor;
            label_eta.Visible = false;
            label_speed.Visible = false;
            button_download_resume.Visible = false;
            button_download_pause.Visible = false;
            button_download_stop.Visible = false;

            if (_download != null) {
                switch (_download.DownloadAndInstallMode) {
                    // When the update mode is supported, the main button offers Upgrade and the
                    // separate download-only button appears. Otherwise the main button does a
                    // plain download and the second button stays hidden. The header copy is drawn
                    // as the active button only for top-level items (HierarchyLevel 0).
                    case Download.EDownloadAndInstallMode.ReadyToDownload:
                        button_main_action_header.Visible = true;
                        button_main_action_header.Text = _download.UpdateMsg.UpdateModeIsSupported ? Resources.download_button_upgrade : Resources.download_button_download;
                        _mainActionButtonMode = _download.UpdateMsg.UpdateModeIsSupported ? EMainActionButtonMode.Upgrade : EMainActionButtonMode.Download;
                        toolTip1.SetToolTip(button_main_action_header, _download.UpdateMsg.UpdateModeIsSupported ? Resources.download_button_upgrade_tooltips : Resources.download_button_download_tooltips);
                        button_main_action_header.ActiveButton = _download.UpdateMsg.HierarchyLevel == 0;

                        button_main_action.Visible = true;
                        button_main_action.Text = _download.UpdateMsg.UpdateModeIsSupported ? Resources.download_button_upgrade : Resources.download_button_download;
                        toolTip1.SetToolTip(button_main_action, _download.UpdateMsg.UpdateModeIsSupported ? Resources.download_button_upgrade_tooltips : Resources.download_button_download_tooltips);
                        button_download_start.Visible = _download.UpdateMsg.UpdateModeIsSupported;

                        SetStatusEtaSpeed("", "", "");
                        break;
                    // Pause and cancel are offered. ETA and speed start blank and are filled in
                    // later by DownloadProgressChanged.
                    case Download.EDownloadAndInstallMode.Downloading:
                        label_status_header.Visible = true;
                        button_download_pause_header.Visible = true;
                        button_download_stop_header.Visible = true;
                        toolTip1.SetToolTip(button_download_stop_header, Resources.download_button_cancel_download_tooltips);

                        label_status.Visible = true;
                        label_eta.Visible = true;
                        label_speed.Visible = true;
                        button_download_pause.Visible = true;
                        button_download_stop.Visible = true;
                        toolTip1.SetToolTip(button_download_stop, Resources.download_button_cancel_download_tooltips);

                        // A sub-state not listed here keeps whatever status text the labels
                        // already had.
                        switch (_download.DownloadingModeSubState) {
                            case Download.EDownloadingModeSubState.None:
                                SetStatusEtaSpeed(string.Format(Resources.download_status_downloading, _download.DownloadingProgress), "", "");
                                break;
                            case Download.EDownloadingModeSubState.FileValidation:
                                SetStatusEtaSpeed(Resources.download_status_update_validation, "", "");
                                break;
                            case Download.EDownloadingModeSubState.DownloadListRequesting:
                                SetStatusEtaSpeed(Resources.download_status_prepare_downloading, "", "");
                                break;
                        }
                        break;
                    case Download.EDownloadAndInstallMode.Paused:
                    // A download paused by the app (for a refresh or at exit) is shown like a
                    // paused one, with Resume offered instead of Pause.
                    case Download.EDownloadAndInstallMode.PausedByApp:
                        // Resume replaces Pause, and the status shows the progress percentage
                        // reached before the pause.
                        label_status_header.Visible = true;
                        button_download_resume_header.Visible = true;
                        button_download_stop_header.Visible = true;
                        toolTip1.SetToolTip(button_download_stop_header, Resources.download_button_cancel_download_tooltips);

                        label_status.Visible = true;
                        label_eta.Visible = true;
                        label_speed.Visible = true;
                        button_download_resume.Visible = true;
                        button_download_stop.Visible = true;
                        toolTip1.SetToolTip(button_download_stop, Resources.download_button_cancel_download_tooltips);

                        SetStatusEtaSpeed(string.Format(Resources.download_status_paused, _download.DownloadingProgress), "", "");

                        break;
                    // The main button becomes Install and is always drawn active, whatever the
                    // hierarchy level; the download-only button stays hidden.
                    case Download.EDownloadAndInstallMode.Downloaded:
                        button_main_action_header.Visible = true;
                        button_main_action_header.Text = Resources.download_button_install;
                        _mainActionButtonMode = EMainActionButtonMode.Install;
                        toolTip1.SetToolTip(button_main_action_header, Resources.download_button_install_tooltips);
                        button_main_action_header.ActiveButton = true;

                        button_main_action.Visible = true;
                        button_main_action.Text = Resources.download_button_install;
                        toolTip1.SetToolTip(button_main_action, Resources.download_button_install_tooltips);

                        SetStatusEtaSpeed("", "", "");
                        break;
                    // Pause and cancel are offered as for Downloading, but ETA and speed stay
                    // hidden while the download waits in the queue.
                    case Download.EDownloadAndInstallMode.InDownloadQueue:
                        label_status_header.Visible = true;
                        button_download_pause_header.Visible = true;
                        button_download_stop_header.Visible = true;
                        toolTip1.SetToolTip(button_download_stop_header, Resources.download_button_cancel_download_tooltips);

                        label_status.Visible = true;
                        button_download_pause.Visible = true;
                        button_download_stop.Visible = true;
                        toolTip1.SetToolTip(button_download_stop, Resources.download_button_cancel_download_tooltips);

                        SetStatusEtaSpeed(string.Format(Resources.download_status_in_queue, _download.DownloadingProgress), "", "");

                        break;
                    // Only cancel is offered, with the tooltip for cancelling an install rather
                    // than a download.
                    case Download.EDownloadAndInstallMode.InInstallQueue:
                        label_status_header.Visible = true;
                        button_download_stop_header.Visible = true;
                        toolTip1.SetToolTip(button_download_stop_header, Resources.download_button_cancel_install_tooltips);

                        label_status.Visible = true;
                        button_download_stop.Visible = true;
                        toolTip1.SetToolTip(button_download_stop, Resources.download_button_cancel_install_tooltips);

                        SetStatusEtaSpeed(Resources.download_status_in_queue1, "", "");

                        break;
                    // Installing and Installed show only a status text, with no buttons.
                    case Download.EDownloadAndInstallMode.Installing:
                        label_status_header.Visible = true;
                        label_status.Visible = true;

                        SetStatusEtaSpeed(Resources.install_status_installing, "", "");
                        break;
                    case Download.EDownloadAndInstallMode.Installed:
                        label_status_header.Visible = true;
                        label_status.Visible = true;

                        SetStatusEtaSpeed(Resources.install_status_installed, "", "");
                        break;
                    // The error colour set here lasts only until the next call, because the method
                    // resets both colours at its start.
                    case Download.EDownloadAndInstallMode.Error:
                        label_status_header.Visible = true;
                        label_status_header.ForeColor = Palette.ErrorTextColor;
                        button_download_resume_header.Visible = true;
                        button_download_stop_header.Visible = true;

                        label_status.Visible = true;
                        label_status.ForeColor = Palette.ErrorTextColor;
                        button_download_resume.Visible = true;
                        button_download_stop.Visible = true;

                        SetStatusEtaSpeed(Resources.download_status_error1, "", "");

                        break;
                }
            } // if
        }

        /// <summary>
        /// The header and body status labels always show the same text; ETA and speed appear only
        /// in the body.
        /// </summary>
        private void SetStatusEtaSpeed(string status, string eta, string speed) {
            label_status_header.Text = label_status.Text = status;
            label_eta.Text = eta;
            label_speed.Text = speed;
        }

        /// <summary>
        /// Download reuses the download-only handler. Upgrade records usage and then starts an
        /// Upgrade-mode download after the folder checks. Install starts the installer without
        /// folder checks. Whatever the mode, even None or a null download, the item is then marked
        /// read and saved.
        /// </summary>
        private void ButtonMainActionClick(object sender, EventArgs e) {
            if (_download != null) {
                switch (_mainActionButtonMode) {
                    case EMainActionButtonMode.Download:
                        ButtonDownloadStartClick(sender, e);
                        break;
                    case EMainActionButtonMode.Upgrade:
                        Kernel.ISMUsageInfo.AddActionUsage("update.upgrade");
                        Kernel.ISMUsageInfo.AddOtherUsageList("upgrade.ids", _download.UpdateMsg.Id);
                        // Because && short-circuits, free space is not checked, and no second
                        // message box appears, when the folder access check has already failed.
                        if (ValidateRWAccessForDownlaodFolder() && ValidateFreeDiskSpaceInDownlaodFolder()) {
                            Core.Core.DownloadAndInstallManager.StartDownload(_download.UpdateMsg.DataProviderName, _download.UpdateMsg.Id, Download.EUpdateMode.Upgrade);
                        }
                        break;
                    case EMainActionButtonMode.Install:
                        Kernel.ISMUsageInfo.AddActionUsage("update.install");
                        Kernel.ISMUsageInfo.AddOtherUsageList("install.ids", _download.UpdateMsg.Id);
                        Core.Core.DownloadAndInstallManager.InstallUpdate(_download.UpdateMsg.DataProviderName, _download.UpdateMsg.Id, false);
                        break;
                }
            }

            _isReaded = true;
            UpdateReadStatus();
        }

        /// <summary>
        /// Resume checks only free space, not folder access, before asking the manager to continue.
        /// </summary>
        private void ButtonDownloadResumeClick(object sender, EventArgs e) {
            if (_download != null) {
                Kernel.ISMUsageInfo.AddActionUsage("update.resume");
                if (ValidateFreeDiskSpaceInDownlaodFolder()) {
                    Core.Core.DownloadAndInstallManager.ResumeDownload(_download.UpdateMsg.DataProviderName, _download.UpdateMsg.Id);
                }
            }
        }

        /// <summary>
        /// The false argument is passed through to PauseDownload unchanged.
        /// </summary>
        private void ButtonDownloadPauseClick(object sender, EventArgs e) {
            if (_download != null) {
                Kernel.ISMUsageInfo.AddActionUsage("update.pause");
                Core.Core.DownloadAndInstallManager.PauseDownload(_download.UpdateMsg.DataProviderName, _download.UpdateMsg.Id, false);
            }
        }

        /// <summary>
        /// Used for both the header and body stop buttons in every mode that shows them, including
        /// the install queue.
        /// </summary>
        private void ButtonDownloadStopClick(object sender, EventArgs e) {
            if (_download != null) {
                Kernel.ISMUsageInfo.AddActionUsage("update.cancel");
                Core.Core.DownloadAndInstallManager.CancelDownload(_download.UpdateMsg.DataProviderName, _download.UpdateMsg.Id);
            }
        }

        /// <summary>
        /// Starts a FullDownload-mode download, unlike the Upgrade mode used by the main button.
        /// </summary>
        private void ButtonDownloadStartClick(object sender, EventArgs e) {
            if (_download != null) {
                Kernel.ISMUsageInfo.AddActionUsage("update.download");
                Kernel.ISMUsageInfo.AddOtherUsageList("download.ids", _download.UpdateMsg.Id);

                if (ValidateRWAccessForDownlaodFolder() && ValidateFreeDiskSpaceInDownlaodFolder()) {
                    Core.Core.DownloadAndInstallManager.StartDownload(_download.UpdateMsg.DataProviderName, _download.UpdateMsg.Id, Download.EUpdateMode.FullDownload);
                }
            }
        }

        /// <summary>
        /// Static because it depends only on the default download location. On any status other
        /// than Ok, it shows the validation message for that path and returns false.
        /// </summary>
        private static bool ValidateRWAccessForDownlaodFolder() {
            Tools.Tools.ValidatePathStatus pathStatus;

            if ((pathStatus = Tools.Tools.IsRWPermissionsAvailableForDirectory(Kernel.GetDefaultDownloadLocation())) != Tools.Tools.ValidatePathStatus.Ok) {
                TabSettings.ShowDownloadPathValidationMessage(pathStatus, Kernel.GetDefaultDownloadLocation(), false);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Callers must ensure _download is not null. The bytes still needed are the remaining
        /// share of the size: (100 − progress) × size / 100; for example, 200 MB at 25 % needs 150
        /// MB. A size of zero or less skips the check and returns true.
        /// </summary>
        private bool ValidateFreeDiskSpaceInDownlaodFolder() {
            if (_download.UpdateMsg.DownloadSize > 0) {
                var needBytes = (100 - _download.DownloadingProgress) * _download.UpdateMsg.DownloadSize / 100;
                double availableBytes = 0;
                if (!Tools.Tools.VerifyRequiredDiskSpace(Kernel.GetDefaultDownloadLocation(), needBytes, out availableBytes)) {
                    MessageBox.Show(Tools.Tools.MakeNoRequiredFreeDiskSpaceMessage(Kernel.GetDefaultDownloadLocation(), needBytes, availableBytes), Application.ProductName, MessageBoxButtons.OK,
                                    MessageBoxIcon.Exclamation);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Entry point for callers after the download's mode changes; it rebuilds the visible
        /// controls from scratch.
        /// </summary>
        public void DownloadAndInstallModeChanged() {
            SetDownloadInstallMode();
        }

        /// <summary>
        /// The controls are refreshed first so that, for an error, the detailed text written below
        /// replaces the generic error status. Only the body label gets the detail; the header keeps
        /// the generic text. Error types not listed here leave the description empty.
        /// </summary>
        public void DownloadFinished(FileDownloader.EDownloadFinish status) {
            DownloadAndInstallModeChanged();

            switch (status) {
                case FileDownloader.EDownloadFinish.Success:
                case FileDownloader.EDownloadFinish.Canceled:
                    break;

                case FileDownloader.EDownloadFinish.Error:
                    Log.LogError(string.Format("Downloading error: type='{0}', error='{1}'", _download.Downloader.ErrorType, _download.Downloader.ErrorMessage));
                    var errorDescription = "";
                    switch (_download.Downloader.ErrorType) {
                        case FileDownloader.EErrorType.ErrorUnknown:
                            errorDescription = Resources.download_error_unknown;
                            break;
                        case FileDownloader.EErrorType.ErrorNoUpdateServerConnection:
                            errorDescription = Resources.download_error_no_update_server_connection;
                            break;
                        case FileDownloader.EErrorType.ErrorFileWrite:
                            errorDescription = Resources.download_error_file_write;
                            break;
                        case FileDownloader.EErrorType.ErrorFileWriteNoDiskSpace:
                            errorDescription = Resources.download_error_file_write_no_disk_space;
                            break;
                        case FileDownloader.EErrorType.ErrorIncorrectFileCheksum:
                            errorDescription = Resources.download_error_incorrect_file_cheksum;
                            break;
                    }
                    label_status.Text = string.Format(Resources.download_status_error, errorDescription);
                    break;
            }
        }

        /// <summary>
        /// Reports that arrive when the mode is not Downloading, such as after a pause or cancel,
        /// are logged and dropped so they cannot overwrite the status.
        /// </summary>
        public void DownloadProgressChanged(FileDownloader.DownloadProgressEventArgs data) {
            if (_download.DownloadAndInstallMode != Download.EDownloadAndInstallMode.Downloading) {
                Log.LogMessage("Skip DownloadProgressChanged: id=" + _download.UpdateMsg.Id + " nPercent=" + data.ProgressPercentage);
                return;
            }

            SetStatusEtaSpeed(string.Format(Resources.download_status_downloading, data.ProgressPercentage), string.Format(Resources.download_eta_label, data.ETAString()), string.Format(Resources.download_speed_label, data.SpeedString()));
        }

        /// <summary>
        /// Follows the same order as DownloadFinished. A missing installer file is reported in a
        /// message box, while installer errors put the installer's message into the body status
        /// label only.
        /// </summary>
        public void InstallFinished(UpdateInstaller.EInstallFinish status) {
            DownloadAndInstallModeChanged();

            switch (status) {
                case UpdateInstaller.EInstallFinish.Success:
                case UpdateInstaller.EInstallFinish.SuccessAndRestartSystem:
                    break;
                case UpdateInstaller.EInstallFinish.ErrorFileNotFound:
                    var msg = string.Format(Resources.install_update_error_file_not_found, Application.ProductName, _download.UpdateMsg.Title, _download.Installer.FileName);
                    MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                case UpdateInstaller.EInstallFinish.InstallError:
                case UpdateInstaller.EInstallFinish.Error:
                    Log.LogError(string.Format("Installing error: error='{0}'", _download.Installer.ErrorMessage));
                    label_status.Text = string.Format(Resources.download_status_error, _download.Installer.ErrorMessage);
                    break;
            }
        }
        #endregion
    }
}
