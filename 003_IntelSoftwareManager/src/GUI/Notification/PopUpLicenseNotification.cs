/*
 * Extends the tray popup with a licence action button and a do-not-remind link placed under the
 * description. The base constructor builds the title, description and close button first. This
 * class's own private InitializeComponent then adds the two controls and grows the client height
 * from 90 to 125 so they fit below the description, which ends at y 82. Neither new control raises
 * OnShowMainDialog: each hides the popup and then raises its own event, leaving the follow-up to
 * that event's listener.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Intel.SoftwareManager.GUI.Controls;
using Intel.SoftwareManager.Logging;

namespace Intel.SoftwareManager.GUI.Notification
{
    /// <summary>
    /// Licence popup: the popup of PopUpNotification with a buy / renew / extend button below the
    /// text and a "do not remind me again" link. The button opens ButtonBuyUrl and raises
    /// OnSetReadStatus; the link raises OnDoNotRemindMeAgain. Both hide the popup.
    /// </summary>
    public class PopUpLicenseNotification : PopUpNotification
    {
        public delegate void DoNotRemindMeAgain(object sender);
        public delegate void SetReadStatus(object sender);

        public event DoNotRemindMeAgain OnDoNotRemindMeAgain;
        public event SetReadStatus OnSetReadStatus;

        public void InvokeOnDoNotRemindMeAgain()
        {
            // The handler list is copied before the null check so that an unsubscribe between the
            // check and the call cannot leave a null to call.
            DoNotRemindMeAgain helper = OnDoNotRemindMeAgain;
            if (helper != null)
            {
                helper(this);
            }
        }

        public void InvokeOnSetReadStatus()
        {
            SetReadStatus helper = OnSetReadStatus;
            if (helper != null)
            {
                helper(this);
            }
        }

        private string _buttonBuyUrl;
        private ButtonEx _buttonBuy;
        private LinkLabelEx _linkLabelDoNotRemind;

        public PopUpLicenseNotification()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            _buttonBuy = new ButtonEx();
            _linkLabelDoNotRemind = new LinkLabelEx();
            this.SuspendLayout();
            // 
            // _buttonBuy
            // 
            _buttonBuy.ActiveButton = true;
            _buttonBuy.Cursor = Cursors.Default;
            _buttonBuy.Location = new Point(10, 90);
            _buttonBuy.Name = "_buttonBuy";
            _buttonBuy.Size = new Size(130, 24);
            _buttonBuy.Click += new EventHandler(ButtonBuyClick);
            // 
            // _linkLabelDoNotRemind
            // 
            _linkLabelDoNotRemind.AutoSize = true;
            _linkLabelDoNotRemind.Location = new Point(150, 95);
            _linkLabelDoNotRemind.Name = "_linkLabelDoNotRemind";
            _linkLabelDoNotRemind.Text = "Do not remind me again";
            _linkLabelDoNotRemind.LinkClicked += new LinkLabelLinkClickedEventHandler(LinkLabelDoNotRemindLinkClicked);
            // 
            // PopUpLicenseNotification
            // 
            this.ClientSize = new Size(320, 125);
            this.Controls.Add(_buttonBuy);
            this.Controls.Add(_linkLabelDoNotRemind);
            this.Name = "PopUpLicenseNotification";
            this.ResumeLayout(false);
        }

        #region Properties
        /// <summary>
        /// Button text; an empty text hides the button.
        /// </summary>
        public string ButtonBuyName
        {
            get { return _buttonBuy.Text; }
            set
            {
                _buttonBuy.Text = value;
                // Null and empty both hide the button; the link keeps its place at x 150 either
                // way.
                _buttonBuy.Visible = !String.IsNullOrEmpty(value);
            }
        }

        public string ButtonBuyUrl
        {
            get { return _buttonBuyUrl; }
            set { _buttonBuyUrl = value; }
        }
        #endregion

        private void ButtonBuyClick(object sender, EventArgs e)
        {
            Log.LogMessage("License popup notification: open " + _buttonBuyUrl);
            Tools.Tools.OpenUrlByDefaultWebBrowser(_buttonBuyUrl);
            // The popup is hidden before OnSetReadStatus is raised, so the handler runs with it
            // already off the screen.
            ClosePopup();
            InvokeOnSetReadStatus();
        }

        private void LinkLabelDoNotRemindLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ClosePopup();
            InvokeOnDoNotRemindMeAgain();
        }
    }
}
