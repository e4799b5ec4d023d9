using System;
using System.Drawing;
using System.Windows.Forms;
using Intel.SoftwareManager.Core.Data;
using Intel.SoftwareManager.GUI.Controls;
using Intel.SoftwareManager.Logging;
using Intel.SoftwareManager.Properties;
using Intel.SoftwareManager.Tasks;

namespace Intel.SoftwareManager.GUI
{
    /// <summary>
    /// Shown while the refresh task runs: a text, a running bar and Cancel. When the task fails
    /// MainForm leaves this tab on screen, so it then shows the matching error text instead.
    /// </summary>
    public class TabRefreshProgress : TabBase
    {
        private Label _labelStatus;
        private ProgressBar _progressBar;
        private ButtonEx _buttonCancel;
        /// <summary>
        /// Moves the bar while the task runs; the task gives no percentage, and Mono does not
        /// draw the marquee style.
        /// </summary>
        private Timer _timer;
        private string _text;

        public TabRefreshProgress()
        {
            TableLayoutPanel table = new TableLayoutPanel();
            table.Dock = DockStyle.Fill;
            table.ColumnCount = 3;
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 400F));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            table.RowCount = 5;
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            table.RowStyles.Add(new RowStyle());
            table.RowStyles.Add(new RowStyle());
            table.RowStyles.Add(new RowStyle());
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));

            _labelStatus = new Label();
            _labelStatus.AutoSize = true;
            _labelStatus.Dock = DockStyle.Fill;
            _labelStatus.TextAlign = ContentAlignment.MiddleCenter;
            _labelStatus.Margin = new Padding(3, 3, 3, 10);

            _progressBar = new ProgressBar();
            _progressBar.Dock = DockStyle.Fill;
            _progressBar.Height = 16;

            _buttonCancel = new ButtonEx();
            _buttonCancel.Text = "Cancel";
            _buttonCancel.Anchor = AnchorStyles.None;
            _buttonCancel.Margin = new Padding(3, 10, 3, 3);
            _buttonCancel.Click += ButtonCancelClick;

            _timer = new Timer();
            _timer.Interval = 100;
            _timer.Tick += TimerTick;

            table.Controls.Add(_labelStatus, 1, 1);
            table.Controls.Add(_progressBar, 1, 2);
            table.Controls.Add(_buttonCancel, 1, 3);
            Controls.Add(table);

            _text = Resources.tab_refresh_progress_description;
            _labelStatus.Text = _text;

            // Subscribed here, before MainForm subscribes in its constructor, so the error text is
            // set by the time MainForm's handler asks for it.
            Kernel.RefreshTaskManager.OnRefreshTaskFinished += RefreshTaskManagerOnRefreshTaskFinished;
        }

        /// <summary>
        /// Starts the check for updates. False means the task could not start; the tab then shows
        /// the unknown error text.
        /// </summary>
        public bool PerformRefreshTask(bool useLocalCache)
        {
            SetState(Resources.tab_refresh_progress_description, true);
            if (!Kernel.RefreshTaskManager.PerformCheckForUpdate(useLocalCache))
            {
                SetState(Resources.check_for_update_error_unknown, false);
                return false;
            }
            return true;
        }

        public override string GetTabInfoText()
        {
            return _text;
        }

        public override void SetFocus()
        {
            _buttonCancel.Focus();
        }

        private void SetState(string text, bool running)
        {
            _text = text;
            _labelStatus.Text = text;
            _labelStatus.ForeColor = running ? SystemColors.ControlText : Palette.ErrorTextColor;
            _progressBar.Visible = running;
            _buttonCancel.Visible = running;
            _buttonCancel.Enabled = running;
            _timer.Enabled = running;
        }

        private void TimerTick(object sender, EventArgs e)
        {
            _progressBar.Value = (_progressBar.Value + 5) % (_progressBar.Maximum + 1);
        }

        private void ButtonCancelClick(object sender, EventArgs e)
        {
            Log.LogMessage("Check for updates is cancelled by user");
            _buttonCancel.Enabled = false;
            Kernel.RefreshTaskManager.CancelCheckForUpdate();
        }

        /// <summary>
        /// A failure, or a success that found no products, leaves its text on the tab; the
        /// other outcomes (a cancel carries a placeholder data status) only stop the bar.
        /// </summary>
        private void RefreshTaskManagerOnRefreshTaskFinished(RefreshTaskManager.STaskResult result)
        {
            string text = "";
            switch (result.GetDataStatus)
            {
                case DataManager.EGetDataStatus.ErrorNoProductInstalled:
                    text = Resources.check_for_update_error_no_products_installed;
                    break;
                case DataManager.EGetDataStatus.ErrorNoUpdateServerConnection:
                    text = Resources.check_for_update_error_not_connection;
                    break;
                default:
                    if (result.TaskFinishStatus == RefreshTaskManager.ETaskFinishStatus.Failed)
                    {
                        text = Resources.check_for_update_error_unknown;
                    }
                    break;
            }
            if (text == "")
            {
                text = Resources.tab_refresh_progress_description;
            }
            SetState(text, false);
        }
    }
}
