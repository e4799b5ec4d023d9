using System.Drawing;
using System.Windows.Forms;
using Intel.SoftwareManager.GUI.Controls;

namespace Intel.SoftwareManager.GUI
{
    /// <summary>
    /// Line under the top tabs. Details shows the text given to SetText, OverallProgress shows the
    /// overall download progress instead, None shows nothing. The text and progress are kept while
    /// hidden, so switching modes back shows them again.
    /// </summary>
    public class TopTabInfoPanel : UserControl
    {
        public enum EViewMode
        {
            None,
            Details,
            OverallProgress
        }

        private EViewMode _panelViewMode;
        private Label _labelText;
        private ProgressBarA _progressBar;

        public TopTabInfoPanel()
        {
            InitializeComponent();

            PanelViewMode = EViewMode.None;
        }

        private void InitializeComponent()
        {
            _labelText = new Label();
            _progressBar = new ProgressBarA();
            this.SuspendLayout();
            // 
            // _labelText
            // 
            _labelText.AutoEllipsis = true;
            _labelText.Dock = DockStyle.Fill;
            _labelText.ForeColor = Palette.SelectedColor;
            _labelText.Name = "_labelText";
            _labelText.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // _progressBar
            // 
            _progressBar.BackColor = Palette.BackgroundColor;
            _progressBar.BorderColor = Palette.BorderColor;
            _progressBar.ForeColor = Palette.HoverColor;
            _progressBar.Location = new Point(3, 10);
            _progressBar.Name = "_progressBar";
            _progressBar.Padding = new Padding(2);
            _progressBar.ProgressBlockActiveColor = Palette.ControlActiveHoverColor;
            _progressBar.Size = new Size(300, 15);
            // 
            // TopTabInfoPanel
            // 
            this.Controls.Add(_labelText);
            this.Controls.Add(_progressBar);
            // The Fill label asks for no height, so without this AutoSize would shrink the panel
            // to nothing under Mono.
            this.MinimumSize = new Size(0, 35);
            this.Name = "TopTabInfoPanel";
            this.Size = new Size(709, 35);
            this.ResumeLayout(false);
        }

        #region Properties
        public EViewMode PanelViewMode
        {
            get { return _panelViewMode; }
            set
            {
                _panelViewMode = value;
                _labelText.Visible = value == EViewMode.Details;
                _progressBar.Visible = value == EViewMode.OverallProgress;
            }
        }
        #endregion

        public void SetText(string text)
        {
            _labelText.Text = text;
        }

        /// <summary>
        /// Percent, 0 to 100; ProgressBarA clamps other values.
        /// </summary>
        public void SetProgress(double progress)
        {
            _progressBar.ProgressValue = progress;
        }
    }
}
