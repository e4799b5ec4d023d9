/*
 * Draws one tray notice on a topmost borderless form that stays off the taskbar and is shown
 * without taking focus: a bold title over a description, with a close button. The caller sets
 * Title, Description and Location and then calls ShowPopup. ClosePopup only hides the form, so the
 * form and its event subscriptions stay alive for the next show. A click on the text or background
 * hides the popup and raises OnShowMainDialog, while the close button only raises OnCloseAllPopup
 * and leaves the hiding to its listener.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Intel.SoftwareManager.GUI.Controls;

namespace Intel.SoftwareManager.GUI.Notification
{
    /// <summary>
    /// Borderless popup that SystemTrayNotificationManager stacks above the tray. Each popup is
    /// created once and reused: ClosePopup only hides it. A click on it raises OnShowMainDialog
    /// and hides it; its close button raises OnCloseAllPopup, and the listener hides the stack.
    /// </summary>
    public class PopUpNotification : Form
    {
        public delegate void ShowMainDialog(object sender);
        public delegate void CloseAllPopup(object sender);

        public event ShowMainDialog OnShowMainDialog;
        public event CloseAllPopup OnCloseAllPopup;

        public void InvokeOnShowMainDialog()
        {
            ShowMainDialog helper = OnShowMainDialog;
            if (helper != null)
            {
                helper(this);
            }
        }

        public void InvokeOnCloseAllPopup()
        {
            CloseAllPopup helper = OnCloseAllPopup;
            if (helper != null)
            {
                helper(this);
            }
        }

        private Label _labelTitle;
        private Label _labelDescription;
        private ButtonImage _buttonClose;

        public PopUpNotification()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            _labelTitle = new Label();
            _labelDescription = new Label();
            _buttonClose = new ButtonImage();
            this.SuspendLayout();
            // 
            // _labelTitle
            // 
            _labelTitle.AutoEllipsis = true;
            _labelTitle.Font = new Font(this.Font, FontStyle.Bold);
            _labelTitle.Location = new Point(10, 10);
            _labelTitle.Name = "_labelTitle";
            _labelTitle.Size = new Size(270, 18);
            _labelTitle.Click += new EventHandler(PopUpClick);
            // 
            // _labelDescription
            // 
            _labelDescription.AutoEllipsis = true;
            _labelDescription.Location = new Point(10, 32);
            _labelDescription.Name = "_labelDescription";
            _labelDescription.Size = new Size(300, 50);
            _labelDescription.Click += new EventHandler(PopUpClick);
            // 
            // _buttonClose
            // 
            _buttonClose.Cursor = Cursors.Default;
            _buttonClose.ImageDisabled = Properties.Resources.close_normal_16x16;
            _buttonClose.ImageHover = Properties.Resources.close_hover_16x16;
            _buttonClose.ImageNormal = Properties.Resources.close_normal_16x16;
            _buttonClose.Location = new Point(294, 6);
            _buttonClose.Name = "_buttonClose";
            _buttonClose.Size = new Size(20, 20);
            _buttonClose.Click += new EventHandler(ButtonCloseClick);
            // 
            // PopUpNotification
            // 
            this.BackColor = Palette.BackgroundColor;
            this.ClientSize = new Size(320, 90);
            this.Controls.Add(_labelTitle);
            this.Controls.Add(_labelDescription);
            this.Controls.Add(_buttonClose);
            this.Cursor = Cursors.Hand;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "PopUpNotification";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.TopMost = true;
            this.Click += new EventHandler(PopUpClick);
            this.ResumeLayout(false);
        }

        #region Properties
        /// <summary>
        /// AutoEllipsis cuts a long title to the 270-pixel label with an ellipsis; the full string
        /// stays in Text.
        /// </summary>
        public string Title
        {
            get { return _labelTitle.Text; }
            set { _labelTitle.Text = value; }
        }

        public string Description
        {
            get { return _labelDescription.Text; }
            set { _labelDescription.Text = value; }
        }

        /// <summary>
        /// A popup must not take the focus from what the user is doing.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }
        #endregion

        /// <summary>
        /// Shows the popup at the Location the caller has set.
        /// </summary>
        public void ShowPopup()
        {
            Show();
        }

        public void ClosePopup()
        {
            Hide();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // A borderless form gets its one-pixel frame here.
            using (Pen p = new Pen(Palette.BorderColor))
            {
                // DrawRectangle covers the width plus one pixel, so on the 320 by 90 client the
                // frame runs from 0 to 319 and 0 to 89, the last visible pixels.
                e.Graphics.DrawRectangle(p, 0, 0, this.ClientSize.Width - 1, this.ClientSize.Height - 1);
            }
        }

        private void PopUpClick(object sender, EventArgs e)
        {
            ClosePopup();
            InvokeOnShowMainDialog();
        }

        private void ButtonCloseClick(object sender, EventArgs e)
        {
            // Nothing here hides this popup; with no subscriber it stays on screen.
            InvokeOnCloseAllPopup();
        }
    }
}
