/*
 * Shows one licence as a header row, and a body with its description and serial numbers that is
 * visible while _isSelected is set. Assigning LicenseMsg copies the licence into the labels,
 * colours and link in LoadDataToControl, then redraws through UpdateView. UpdateView works from
 * the _isSelected, _isHover and _isReaded flags this class shares with ListItemBase. Header clicks
 * and the renew link store the read flag through LicensesLogic.SetReadStatus and may raise the
 * read-status event. The refresh button raises OnPerformRefreshData.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Intel.SoftwareManager.Core.BusinessLogic;
using Intel.SoftwareManager.Core.Data;
using Intel.SoftwareManager.GUI.Controls;
using Intel.SoftwareManager.Properties;

namespace Intel.SoftwareManager.GUI
{
    /// <summary>
    /// One licence in the LicensesList: a header with title, type, expiration status, the
    /// buy/renew/extend link and refresh, and a body with the details shown while selected.
    /// </summary>
    public class LicensesListItem : ListItemBase
    {
        /// <summary>
        /// Raised with this item as sender; the refresh button passes false for useLocalCache.
        /// </summary>
        public delegate void PerformRefreshData(object sender, bool useLocalCache);
        public event PerformRefreshData OnPerformRefreshData;
        public void InvokeOnPerformRefreshData(bool useLocalCache)
        {
            // The local copy means a handler removed between the check and the call cannot cause a
            // call on null.
            PerformRefreshData handler = OnPerformRefreshData;
            if (handler != null)
            {
                handler(this, useLocalCache);
            }
        }

        /// <summary>
        /// Null while the row waits for reuse in LicensesList.
        /// </summary>
        private LicenseMsg _licenseMsg;

        private TableLayoutPanel _tableLayoutPanelHeader;
        private PictureBox _pictureBox;
        private Label _labelTitle;
        private Label _labelType;
        private Label _labelStatus;
        private LinkLabelEx _linkLabelRenew;
        private ButtonImage _buttonRefresh;
        private Panel _panelBody;
        private Label _labelDetails;
        private ToolTip _toolTip;

        public LicensesListItem()
        {
            _tableLayoutPanelHeader = new TableLayoutPanel();
            _tableLayoutPanelHeader.Dock = DockStyle.Top;
            _tableLayoutPanelHeader.Height = 24;
            // Six columns: icon, title, type, status, link and refresh. Only the title column is
            // percent-sized, so it takes all spare width and the others size to their content.
            _tableLayoutPanelHeader.ColumnCount = 6;
            _tableLayoutPanelHeader.ColumnStyles.Add(new ColumnStyle());
            _tableLayoutPanelHeader.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _tableLayoutPanelHeader.ColumnStyles.Add(new ColumnStyle());
            _tableLayoutPanelHeader.ColumnStyles.Add(new ColumnStyle());
            _tableLayoutPanelHeader.ColumnStyles.Add(new ColumnStyle());
            _tableLayoutPanelHeader.ColumnStyles.Add(new ColumnStyle());
            _tableLayoutPanelHeader.RowCount = 1;
            _tableLayoutPanelHeader.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));

            _pictureBox = new PictureBox();
            _pictureBox.Anchor = AnchorStyles.Left;
            _pictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            _pictureBox.Margin = new Padding(3, 4, 3, 4);

            _labelTitle = NewHeaderLabel();
            // Docking Fill inside the stretching column lets a long title use the spare width.
            _labelTitle.Dock = DockStyle.Fill;
            _labelType = NewHeaderLabel();
            _labelStatus = NewHeaderLabel();

            _linkLabelRenew = new LinkLabelEx();
            _linkLabelRenew.AutoSize = true;
            _linkLabelRenew.Anchor = AnchorStyles.Left;
            _linkLabelRenew.LinkClicked += LinkLabelRenewLinkClicked;

            _buttonRefresh = new ButtonImage();
            _buttonRefresh.Size = new Size(22, 22);
            _buttonRefresh.Margin = new Padding(3, 1, 3, 1);
            _buttonRefresh.Anchor = AnchorStyles.Right;
            _buttonRefresh.ImageNormal = Resources.refresh_normal_16x16;
            _buttonRefresh.ImageHover = Resources.refresh_hover_16x16;
            _buttonRefresh.ImageDisabled = Resources.refresh_disabled_16x16;
            _buttonRefresh.Click += ButtonRefreshClick;
            _toolTip = new ToolTip();
            _toolTip.SetToolTip(_buttonRefresh, Resources.license_button_refresh_tooltips);

            _tableLayoutPanelHeader.Controls.Add(_pictureBox, 0, 0);
            _tableLayoutPanelHeader.Controls.Add(_labelTitle, 1, 0);
            _tableLayoutPanelHeader.Controls.Add(_labelType, 2, 0);
            _tableLayoutPanelHeader.Controls.Add(_labelStatus, 3, 0);
            _tableLayoutPanelHeader.Controls.Add(_linkLabelRenew, 4, 0);
            _tableLayoutPanelHeader.Controls.Add(_buttonRefresh, 5, 0);
            // Click and hover are wired on the header, icon and labels but not on the link or
            // refresh button, so using those does not go through the header handlers.
            foreach (Control control in new Control[] { _tableLayoutPanelHeader, _pictureBox, _labelTitle, _labelType, _labelStatus })
            {
                control.Click += TableLayoutPanelHeaderClick;
                control.MouseEnter += TableLayoutPanelHeaderMouseEnter;
                control.MouseLeave += TableLayoutPanelHeaderMouseLeave;
            }

            _labelDetails = new Label();
            _labelDetails.AutoSize = true;
            _labelDetails.Margin = new Padding(24, 5, 3, 5);
            _labelDetails.Location = new Point(24, 5);

            _panelBody = new Panel();
            _panelBody.Dock = DockStyle.Top;
            _panelBody.AutoSize = true;
            _panelBody.Padding = new Padding(2, 2, 2, 7);
            // Hidden until UpdateView sees the item selected.
            _panelBody.Visible = false;
            _panelBody.Controls.Add(_labelDetails);
            _panelBody.Paint += PanelEx1PaintB;

            // Docked to the top in reverse order: the header stays above the body.
            Controls.Add(_panelBody);
            Controls.Add(_tableLayoutPanelHeader);

            // Null marks the item as unused; VisibleControl reports it.
            _licenseMsg = null;
        }

        public bool VisibleControl
        {
            get { return _licenseMsg != null; }
        }

        /// <summary>
        /// Data is loaded before UpdateView because loading sets _isReaded.
        /// </summary>
        public LicenseMsg LicenseMsg
        {
            get { return _licenseMsg; }
            set
            {
                // Assigning null skips LoadDataToControl's work, so the labels keep the previous
                // licence's texts.
                _licenseMsg = value;
                LoadDataToControl();
                UpdateView();
            }
        }

        /// <summary>
        /// The body sizes itself through AutoSize, so a height from outside is ignored.
        /// </summary>
        public override void SetDescriptionPanelHeight(int newHeight)
        {
            // nothing
        }

        /// <summary>
        /// Takes the read flag again from the licence, e.g. after a popup marked it read.
        /// </summary>
        public void UpdateReadStatusFromData()
        {
            if (_licenseMsg != null)
            {
                _isReaded = _licenseMsg.IsRead;
                UpdateView();
            }
        }

        /// <summary>
        /// Transparent labels let the header BackColor show through for hover and selection.
        /// </summary>
        private static Label NewHeaderLabel()
        {
            Label label = new Label();
            label.AutoSize = true;
            label.Anchor = AnchorStyles.Left;
            label.BackColor = Color.Transparent;
            label.Margin = new Padding(3);
            return label;
        }

        private void LoadDataToControl()
        {
            if (_licenseMsg != null)
            {
                _isReaded = _licenseMsg.IsRead;

                _labelTitle.Text = _licenseMsg.Title;
                // Evaluation and IncorrectLicense take resource texts; Subscription and every
                // other type get fixed English words.
                switch (_licenseMsg.LicenseType)
                {
                    case LicenseMsg.ELicenseType.Evaluation:
                        _labelType.Text = Resources.Evaluation;
                        break;
                    case LicenseMsg.ELicenseType.Subscription:
                        _labelType.Text = "Subscription";
                        break;
                    case LicenseMsg.ELicenseType.IncorrectLicense:
                        _labelType.Text = Resources.NA;
                        break;
                    default:
                        _labelType.Text = "License";
                        break;
                }

                _labelStatus.Text = _licenseMsg.GetLicenseExpirationEndDateString();
                switch (_licenseMsg.LicenseExpirationStatus)
                {
                    case LicenseMsg.ELicenseExpirationStatus.Ok:
                        _labelStatus.ForeColor = Palette.LicenseStatusValidTextColor;
                        break;
                    case LicenseMsg.ELicenseExpirationStatus.Warning:
                        _labelStatus.ForeColor = Palette.LicenseStatusWarningTextColor;
                        break;
                    case LicenseMsg.ELicenseExpirationStatus.Expired:
                        _labelStatus.ForeColor = Palette.LicenseStatusExpiredTextColor;
                        break;
                    case LicenseMsg.ELicenseExpirationStatus.Expired12MAgo:
                        _labelStatus.ForeColor = Palette.LicenseStatusExpired12MAgoTextColor;
                        break;
                    default:
                        // Any status outside the four listed gets the disabled colour.
                        _labelStatus.ForeColor = Palette.LicenseDisabledTextColor;
                        break;
                }

                // Evaluations are bought; the others are extended before they end, renewed after,
                // and bought anew a year after.
                string linkText = "";
                if (_licenseMsg.LicenseType == LicenseMsg.ELicenseType.Evaluation)
                {
                    linkText = Resources.link_button_buy;
                }
                else if (_licenseMsg.LicenseType != LicenseMsg.ELicenseType.IncorrectLicense)
                {
                    // An Ok licence falls through this switch, keeps "" and so hides the link.
                    switch (_licenseMsg.LicenseExpirationStatus)
                    {
                        case LicenseMsg.ELicenseExpirationStatus.Warning:
                            linkText = Resources.link_button_extend;
                            break;
                        case LicenseMsg.ELicenseExpirationStatus.Expired:
                            linkText = Resources.link_button_renew;
                            break;
                        case LicenseMsg.ELicenseExpirationStatus.Expired12MAgo:
                            linkText = Resources.link_button_buy;
                            break;
                    }
                }
                _linkLabelRenew.Text = linkText;
                // The link shows only with both a text and a renew URL, e.g. a Warning licence
                // without LicenseRenewURL shows none.
                _linkLabelRenew.Visible = linkText != "" && !string.IsNullOrEmpty(_licenseMsg.LicenseRenewURL);

                string details = _licenseMsg.Description;
                string serialNumbers = _licenseMsg.GetSerialNumberListString();
                if (serialNumbers != "")
                {
                    // With description "X" and serials "S1" the text is "X", a line break, then
                    // "Serial number: S1"; with an empty description no leading break is added.
                    details += (details != "" ? Environment.NewLine : "") + "Serial number: " + serialNumbers;
                }
                _labelDetails.Text = details;
            }
        }

        protected override void UpdateView()
        {
            // The body shows only while selected; hover colouring applies only when not selected.
            if (_isSelected)
            {
                _panelBody.Visible = true;
                // Selecting only sets the flag in memory; UpdateReadStatus after the header click
                // stores it.
                _isReaded = true;
                _tableLayoutPanelHeader.BackColor = Palette.LicenseSelectedColor;
                _pictureBox.Image = Resources.list_item_opened_16x16;
                _labelTitle.ForeColor = Palette.LicenseSelectedTextColor;
            }
            else
            {
                _panelBody.Visible = false;
                _tableLayoutPanelHeader.BackColor = _isHover ? Palette.LicenseHoverColor : Color.Transparent;
                // The closed icon and title colour mark unread licences until _isReaded is set.
                _pictureBox.Image = _isReaded ? Resources.list_item_closed_16x16 : Resources.list_item_closed_unread_16x16;
                _labelTitle.ForeColor = _isReaded ? Palette.LicenseReadTextColor : Palette.LicenseNotReadTextColor;
            }
        }

        private void TableLayoutPanelHeaderMouseEnter(object sender, EventArgs e)
        {
            TableLayoutPanelHeaderMouseEnterB(sender, e);
        }

        private void TableLayoutPanelHeaderMouseLeave(object sender, EventArgs e)
        {
            TableLayoutPanelHeaderMouseLeaveB(sender, e);
        }

        private void TableLayoutPanelHeaderClick(object sender, EventArgs e)
        {
            // The base handler runs first, so any change it makes to _isReaded is what
            // UpdateReadStatus stores.
            TableLayoutPanelHeaderClickB(sender, e);
            UpdateReadStatus();
        }

        private void UpdateReadStatus()
        {
            // InvokeOnReadStatusChanged runs only when SetReadStatus returns true; nothing is
            // stored while no licence is assigned.
            if (_licenseMsg != null && LicensesLogic.SetReadStatus(_licenseMsg, _isReaded))
            {
                InvokeOnReadStatusChanged();
            }
        }

        private void LinkLabelRenewLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (_licenseMsg != null && !string.IsNullOrEmpty(_licenseMsg.LicenseRenewURL))
            {
                Tools.Tools.OpenUrlByDefaultWebBrowser(_licenseMsg.LicenseRenewURL);
            }
            // Following the link counts as reading the licence even when no URL opened: the flag
            // is stored and the header redrawn.
            _isReaded = true;
            UpdateReadStatus();
            UpdateView();
        }

        private void ButtonRefreshClick(object sender, EventArgs e)
        {
            // Passes false for useLocalCache, so the owner gets a request not to use the local
            // cache.
            InvokeOnPerformRefreshData(false);
        }
    }
}
