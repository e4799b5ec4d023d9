using System;
using System.Drawing;
using System.Windows.Forms;
using Intel.SoftwareManager.GUI.Controls;

namespace Intel.SoftwareManager.GUI
{
    /// <summary>
    /// Bottom line of the main window: when the last check for updates ran, and the Refresh button.
    /// </summary>
    public class BottomPanel : UserControl
    {
        public delegate void RefreshButtonPressed(object sender);

        /// <summary>
        /// Raised with this panel as sender; MainForm counts the usage only for a non-null sender.
        /// </summary>
        public event RefreshButtonPressed OnRefreshButtonPressed;

        public void InvokeOnRefreshButtonPressed()
        {
            RefreshButtonPressed helper = OnRefreshButtonPressed;
            if (helper != null)
            {
                helper(this);
            }
        }

        private System.ComponentModel.IContainer components;
        private Label _labelLastCheckUpdates;
        private ButtonImage _buttonRefresh;
        private Timer _timerLastCheckUpdates;

        public BottomPanel()
        {
            InitializeComponent();

            UpdateLastCheckUpdatesLabel();
            _timerLastCheckUpdates.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            _labelLastCheckUpdates = new Label();
            _buttonRefresh = new ButtonImage(components);
            _timerLastCheckUpdates = new Timer(components);
            this.SuspendLayout();
            // 
            // _labelLastCheckUpdates
            // 
            _labelLastCheckUpdates.Dock = DockStyle.Fill;
            _labelLastCheckUpdates.ForeColor = Palette.SelectedColor;
            _labelLastCheckUpdates.Name = "_labelLastCheckUpdates";
            _labelLastCheckUpdates.Padding = new Padding(0, 0, 5, 0);
            _labelLastCheckUpdates.TextAlign = ContentAlignment.MiddleRight;
            // 
            // _buttonRefresh
            // 
            _buttonRefresh.Dock = DockStyle.Right;
            _buttonRefresh.ImageDisabled = Properties.Resources.refresh_disabled_16x16;
            _buttonRefresh.ImageHover = Properties.Resources.refresh_hover_16x16;
            _buttonRefresh.ImageNormal = Properties.Resources.refresh_normal_16x16;
            _buttonRefresh.Name = "_buttonRefresh";
            _buttonRefresh.Size = new Size(20, 20);
            _buttonRefresh.Click += new EventHandler(ButtonRefreshClick);
            // 
            // _timerLastCheckUpdates
            // 
            // The label says "n minutes ago", so it is renewed every minute.
            _timerLastCheckUpdates.Interval = 60 * 1000;
            _timerLastCheckUpdates.Tick += new EventHandler(TimerLastCheckUpdatesTick);
            // 
            // BottomPanel
            // 
            // The Fill label is added first so that the Right button is docked before it.
            this.Controls.Add(_labelLastCheckUpdates);
            this.Controls.Add(_buttonRefresh);
            this.Name = "BottomPanel";
            this.Size = new Size(884, 20);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Shows how long ago UserConfig.Default.LastSuccessfulCheckForUpdateDate was;
        /// DateTime.MinValue (never checked) leaves the label empty.
        /// </summary>
        public void UpdateLastCheckUpdatesLabel()
        {
            DateTime lastCheck = UserConfig.Default.LastSuccessfulCheckForUpdateDate;
            if (lastCheck == DateTime.MinValue)
            {
                _labelLastCheckUpdates.Text = "";
                return;
            }

            // Under 24 hours the label counts minutes or hours; after that it counts calendar
            // days, so 25 hours ago can still read "yesterday".
            TimeSpan span = DateTime.Now - lastCheck;
            int days = (DateTime.Now.Date - lastCheck.Date).Days;
            if (span.TotalMinutes < 1)
                _labelLastCheckUpdates.Text = Properties.Resources.label_last_check_updates_date_less_minute_ago;
            else if (span.TotalMinutes < 2)
                _labelLastCheckUpdates.Text = Properties.Resources.label_last_check_updates_date_1_minute_ago;
            else if (span.TotalHours < 1)
                _labelLastCheckUpdates.Text = String.Format(Properties.Resources.label_last_check_updates_date_minutes_ago, (int)span.TotalMinutes);
            else if (span.TotalHours < 2)
                _labelLastCheckUpdates.Text = Properties.Resources.label_last_check_updates_date_1_hour_ago;
            else if (span.TotalHours < 24)
                _labelLastCheckUpdates.Text = String.Format(Properties.Resources.label_last_check_updates_date_hours_ago, (int)span.TotalHours);
            else if (days <= 1)
                _labelLastCheckUpdates.Text = Properties.Resources.label_last_check_updates_date_yesterday;
            else
                _labelLastCheckUpdates.Text = String.Format(Properties.Resources.label_last_check_updates_date_days_ago, days);
        }

        /// <summary>
        /// Called with true while a refresh runs and with false after it.
        /// </summary>
        public void DisableAllControls(bool disable)
        {
            _buttonRefresh.Enabled = !disable;
        }

        private void ButtonRefreshClick(object sender, EventArgs e)
        {
            InvokeOnRefreshButtonPressed();
        }

        private void TimerLastCheckUpdatesTick(object sender, EventArgs e)
        {
            UpdateLastCheckUpdatesLabel();
        }
    }
}
