using System;
using System.Windows.Forms;
using Intel.SoftwareManager.Logging;
using Intel.SoftwareManager.Properties;
using Intel.SoftwareManager.Tasks;

namespace Intel.SoftwareManager.GUI
{
    /// <summary>
    /// How and when to check for updates, where downloads go and which popups show. Every change
    /// goes straight to UserConfig and raises OnSettingsChanged; UserConfig is saved when a
    /// refresh ends and at exit.
    /// </summary>
    public class TabSettings : TabBase
    {
        public delegate void SettingsChanged(object sender);
        public event SettingsChanged OnSettingsChanged;
        public void InvokeOnSettingsChanged()
        {
            SettingsChanged handler = OnSettingsChanged;
            if (handler != null)
            {
                handler(this);
            }
        }

        private RadioButton _radioButtonAutomatically;
        private RadioButton _radioButtonManually;
        private RadioButton _radioButtonContext;
        private ComboBox _comboBoxFrequency;
        private Label _labelNextCheck;
        private TextBox _textBoxDownloadLocation;
        private Button _buttonBrowse;
        private CheckBox _checkBoxPopupUpdates;
        private CheckBox _checkBoxPopupLicenses;
        /// <summary>
        /// Set while LoadData fills the controls, so their change events write nothing back.
        /// </summary>
        private bool _isLoading;

        public TabSettings()
        {
            // The radio buttons share one table, so they form one group.
            TableLayoutPanel tableCheck = NewTable(2);
            _radioButtonAutomatically = NewRadioButton("Check for updates automatically:");
            _comboBoxFrequency = new ComboBox();
            _comboBoxFrequency.DropDownStyle = ComboBoxStyle.DropDownList;
            // Item order follows ECheckingForUpdateAutoMode and GetNextTimeForUpdate's argument.
            _comboBoxFrequency.Items.AddRange(new object[] { "Every day", "Every week", "Every month" });
            _comboBoxFrequency.SelectedIndexChanged += ComboBoxFrequencySelectedIndexChanged;
            _labelNextCheck = new Label();
            _labelNextCheck.AutoSize = true;
            _labelNextCheck.Margin = new Padding(20, 0, 3, 6);
            _radioButtonManually = NewRadioButton("Check for updates only when I click Refresh");
            _radioButtonContext = NewRadioButton("Check for updates only when a product asks for it");
            tableCheck.Controls.Add(_radioButtonAutomatically, 0, 0);
            tableCheck.Controls.Add(_comboBoxFrequency, 1, 0);
            tableCheck.Controls.Add(_labelNextCheck, 0, 1);
            tableCheck.SetColumnSpan(_labelNextCheck, 2);
            tableCheck.Controls.Add(_radioButtonManually, 0, 2);
            tableCheck.SetColumnSpan(_radioButtonManually, 2);
            tableCheck.Controls.Add(_radioButtonContext, 0, 3);
            tableCheck.SetColumnSpan(_radioButtonContext, 2);

            TableLayoutPanel tableLocation = NewTable(2);
            tableLocation.ColumnStyles[0] = new ColumnStyle(SizeType.Percent, 100F);
            _textBoxDownloadLocation = new TextBox();
            _textBoxDownloadLocation.ReadOnly = true;
            _textBoxDownloadLocation.Dock = DockStyle.Fill;
            _buttonBrowse = new Button();
            _buttonBrowse.Text = "Browse...";
            _buttonBrowse.AutoSize = true;
            _buttonBrowse.Click += ButtonBrowseClick;
            tableLocation.Controls.Add(_textBoxDownloadLocation, 0, 0);
            tableLocation.Controls.Add(_buttonBrowse, 1, 0);

            TableLayoutPanel tablePopups = NewTable(1);
            _checkBoxPopupUpdates = new CheckBox();
            _checkBoxPopupUpdates.Text = "Show a popup when new updates are found";
            _checkBoxPopupUpdates.AutoSize = true;
            _checkBoxPopupUpdates.CheckedChanged += CheckBoxPopupCheckedChanged;
            _checkBoxPopupLicenses = new CheckBox();
            _checkBoxPopupLicenses.Text = "Show a popup when a license expires soon or has expired";
            _checkBoxPopupLicenses.AutoSize = true;
            _checkBoxPopupLicenses.CheckedChanged += CheckBoxPopupCheckedChanged;
            tablePopups.Controls.Add(_checkBoxPopupUpdates, 0, 0);
            tablePopups.Controls.Add(_checkBoxPopupLicenses, 0, 1);

            TableLayoutPanel tableMain = NewTable(1);
            tableMain.Dock = DockStyle.Fill;
            tableMain.AutoScroll = true;
            tableMain.Controls.Add(NewGroupBox("Checking for updates", tableCheck), 0, 0);
            tableMain.Controls.Add(NewGroupBox("Download location", tableLocation), 0, 1);
            tableMain.Controls.Add(NewGroupBox("Notifications", tablePopups), 0, 2);
            Controls.Add(tableMain);
        }

        #region Layout helpers

        private static TableLayoutPanel NewTable(int columnCount)
        {
            TableLayoutPanel table = new TableLayoutPanel();
            table.AutoSize = true;
            table.Dock = DockStyle.Top;
            table.ColumnCount = columnCount;
            for (int i = 0; i < columnCount; i++)
            {
                table.ColumnStyles.Add(new ColumnStyle());
            }
            return table;
        }

        private static GroupBox NewGroupBox(string text, Control content)
        {
            GroupBox groupBox = new GroupBox();
            groupBox.Text = text;
            groupBox.AutoSize = true;
            groupBox.Dock = DockStyle.Top;
            groupBox.Padding = new Padding(10, 5, 10, 5);
            groupBox.Controls.Add(content);
            return groupBox;
        }

        private RadioButton NewRadioButton(string text)
        {
            RadioButton radioButton = new RadioButton();
            radioButton.Text = text;
            radioButton.AutoSize = true;
            radioButton.CheckedChanged += RadioButtonCheckedChanged;
            return radioButton;
        }

        #endregion

        public override void LoadData()
        {
            _isLoading = true;
            _radioButtonAutomatically.Checked = UserConfig.Default.CheckingForUpdateMode == ECheckingForUpdateMode.Automatically;
            _radioButtonManually.Checked = UserConfig.Default.CheckingForUpdateMode == ECheckingForUpdateMode.Manually;
            _radioButtonContext.Checked = UserConfig.Default.CheckingForUpdateMode == ECheckingForUpdateMode.Context;
            _comboBoxFrequency.SelectedIndex = (int)UserConfig.Default.CheckingForUpdateAutoMode;
            _comboBoxFrequency.Enabled = _radioButtonAutomatically.Checked;
            _textBoxDownloadLocation.Text = Kernel.GetDefaultDownloadLocation();
            _checkBoxPopupUpdates.Checked = !UserConfig.Default.DisablePopupBalloonNotificationForUpdates;
            _checkBoxPopupLicenses.Checked = !UserConfig.Default.DisablePopupBalloonNotificationForLicenses;
            _isLoading = false;

            UpdateNextCheckForUpdateLabel();
        }

        /// <summary>
        /// Only the automatic mode has a next check.
        /// </summary>
        public void UpdateNextCheckForUpdateLabel()
        {
            if (UserConfig.Default.CheckingForUpdateMode == ECheckingForUpdateMode.Automatically)
            {
                _labelNextCheck.Text = "Next check: " + Kernel.RefreshTaskManager.GetNextTimeForUpdate((int)UserConfig.Default.CheckingForUpdateAutoMode).ToString("g");
            }
            else
            {
                _labelNextCheck.Text = "";
            }
        }

        public override string GetTabInfoText()
        {
            return Resources.tab_settings_description;
        }

        /// <summary>
        /// Tells the user why the download folder cannot be used. fromSettings is true when the
        /// user has just chosen the folder here: that choice is refused, so the box shows an
        /// error; from a download it is a warning.
        /// </summary>
        public static void ShowDownloadPathValidationMessage(Tools.Tools.ValidatePathStatus status, string path, bool fromSettings)
        {
            string text;
            switch (status)
            {
                case Tools.Tools.ValidatePathStatus.NoPermissions:
                    text = Resources.cannot_create_download_location_no_permissions;
                    break;
                case Tools.Tools.ValidatePathStatus.PathTooLong:
                    text = Resources.cannot_create_download_location_path_too_long;
                    break;
                default:
                    text = Resources.cannot_create_download_location_invalide_path;
                    break;
            }
            Log.LogWarning(string.Format("Download location '{0}' cannot be used: {1}", path, status));
            MessageBox.Show(string.Format(text, path), Application.ProductName, MessageBoxButtons.OK,
                            fromSettings ? MessageBoxIcon.Error : MessageBoxIcon.Exclamation);
        }

        #region Control events

        private void RadioButtonCheckedChanged(object sender, EventArgs e)
        {
            // Each switch unchecks one button and checks another; only the checked one counts.
            if (_isLoading || !((RadioButton)sender).Checked)
            {
                return;
            }
            if (sender == _radioButtonAutomatically)
            {
                UserConfig.Default.CheckingForUpdateMode = ECheckingForUpdateMode.Automatically;
            }
            else if (sender == _radioButtonManually)
            {
                UserConfig.Default.CheckingForUpdateMode = ECheckingForUpdateMode.Manually;
            }
            else
            {
                UserConfig.Default.CheckingForUpdateMode = ECheckingForUpdateMode.Context;
            }
            _comboBoxFrequency.Enabled = _radioButtonAutomatically.Checked;
            UpdateNextCheckForUpdateLabel();
            InvokeOnSettingsChanged();
        }

        private void ComboBoxFrequencySelectedIndexChanged(object sender, EventArgs e)
        {
            if (_isLoading)
            {
                return;
            }
            UserConfig.Default.CheckingForUpdateAutoMode = (ECheckingForUpdateAutoMode)_comboBoxFrequency.SelectedIndex;
            UpdateNextCheckForUpdateLabel();
            InvokeOnSettingsChanged();
        }

        private void CheckBoxPopupCheckedChanged(object sender, EventArgs e)
        {
            if (_isLoading)
            {
                return;
            }
            UserConfig.Default.DisablePopupBalloonNotificationForUpdates = !_checkBoxPopupUpdates.Checked;
            UserConfig.Default.DisablePopupBalloonNotificationForLicenses = !_checkBoxPopupLicenses.Checked;
            InvokeOnSettingsChanged();
        }

        /// <summary>
        /// A folder without read and write access is refused and the old location kept.
        /// </summary>
        private void ButtonBrowseClick(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = Kernel.GetDefaultDownloadLocation();
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                Tools.Tools.ValidatePathStatus status = Tools.Tools.IsRWPermissionsAvailableForDirectory(dialog.SelectedPath);
                if (status != Tools.Tools.ValidatePathStatus.Ok)
                {
                    ShowDownloadPathValidationMessage(status, dialog.SelectedPath, true);
                    return;
                }
                UserConfig.Default.DefaultDownloadLocation = dialog.SelectedPath;
                _textBoxDownloadLocation.Text = Kernel.GetDefaultDownloadLocation();
                Log.LogMessage("New download location: " + dialog.SelectedPath);
                InvokeOnSettingsChanged();
            }
        }

        #endregion
    }
}
