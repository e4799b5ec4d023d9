/*
 * Dialog that sets its caption, product name label and version label from Application.ProductName
 * and Application.ProductVersion.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Intel.SoftwareManager.GUI.Controls;

namespace Intel.SoftwareManager.GUI
{
    /// <summary>
    /// About dialog: the product name and version of the manager, and an OK button. The caller
    /// chooses StartPosition and shows it with ShowDialog.
    /// </summary>
    public class AboutBox : Form
    {
        private Label _labelProductName;
        private Label _labelVersion;
        private ButtonEx _buttonOk;

        public AboutBox()
        {
            // The labels exist only after this call, so the texts are set after it.
            InitializeComponent();

            this.Text = Application.ProductName;
            _labelProductName.Text = Application.ProductName;
            _labelVersion.Text = String.Format("Version {0}", Application.ProductVersion);
        }

        private void InitializeComponent()
        {
            _labelProductName = new Label();
            _labelVersion = new Label();
            _buttonOk = new ButtonEx();
            this.SuspendLayout();
            // 
            // _labelProductName
            // 
            _labelProductName.AutoEllipsis = true;
            _labelProductName.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
            _labelProductName.Location = new Point(15, 15);
            _labelProductName.Name = "_labelProductName";
            _labelProductName.Size = new Size(310, 25);
            // 
            // _labelVersion
            // 
            _labelVersion.Location = new Point(15, 45);
            _labelVersion.Name = "_labelVersion";
            _labelVersion.Size = new Size(310, 20);
            // 
            // _buttonOk
            // 
            _buttonOk.ActiveButton = true;
            _buttonOk.DialogResult = DialogResult.OK;
            _buttonOk.Location = new Point(245, 80);
            _buttonOk.Name = "_buttonOk";
            _buttonOk.Size = new Size(80, 25);
            _buttonOk.Text = "OK";
            // 
            // AboutBox
            // 
            this.AcceptButton = _buttonOk;
            this.BackColor = Palette.BackgroundColor;
            this.CancelButton = _buttonOk;
            this.ClientSize = new Size(340, 120);
            this.Controls.Add(_labelProductName);
            this.Controls.Add(_labelVersion);
            this.Controls.Add(_buttonOk);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBox";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
    }
}
