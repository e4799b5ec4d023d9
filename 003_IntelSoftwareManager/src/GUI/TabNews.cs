using System.Drawing;
using System.Windows.Forms;
using Intel.SoftwareManager.Core.BusinessLogic;
using Intel.SoftwareManager.Core.Data;
using Intel.SoftwareManager.GUI.Controls;
using Intel.SoftwareManager.Properties;

namespace Intel.SoftwareManager.GUI
{
    /// <summary>
    /// The news: one row per news (title, date), unread ones in the not-read colour. A click
    /// shows the description below and marks the news read.
    /// </summary>
    public class TabNews : TabBase
    {
        private DataGridViewEx _grid;
        private TextBox _textBoxDescription;

        public TabNews()
        {
            _grid = CreateGrid("Title", "Date");
            _grid.CellClick += GridCellClick;

            _textBoxDescription = new TextBox();
            _textBoxDescription.Dock = DockStyle.Bottom;
            _textBoxDescription.Multiline = true;
            _textBoxDescription.ReadOnly = true;
            _textBoxDescription.BackColor = Color.White;
            _textBoxDescription.ScrollBars = ScrollBars.Vertical;
            _textBoxDescription.Height = 120;

            Controls.Add(_grid);
            Controls.Add(_textBoxDescription);
        }

        /// <summary>
        /// Removed news are left out.
        /// </summary>
        public override void LoadData()
        {
            _grid.Rows.Clear();
            foreach (NewsMsg newsMsg in DataManager.DefaultDataManager.ListNewsMsg)
            {
                if (!newsMsg.IsRemoved)
                {
                    int i = _grid.Rows.Add(newsMsg.Title, newsMsg.PublishedDate.ToShortDateString());
                    _grid.Rows[i].Tag = newsMsg;
                    SetRowColor(_grid.Rows[i]);
                }
            }
            ClearSelection();

            InvokeOnChangeMessageCount(NewsLogic.GetUnreadNewsCount());
        }

        public void UpdateInformationByTabGoAway()
        {
            ClearSelection();
        }

        public override string GetTabInfoText()
        {
            return Resources.tab_news_description;
        }

        public override void SetFocus()
        {
            _grid.Focus();
            // Focus can select the first row; nothing counts as read until it is clicked.
            ClearSelection();
        }

        private void ClearSelection()
        {
            _grid.ClearSelection();
            _textBoxDescription.Text = "";
        }

        private static void SetRowColor(DataGridViewRow row)
        {
            row.DefaultCellStyle.ForeColor = ((NewsMsg)row.Tag).IsReaded ? Palette.NewsReadTextColor : Palette.NewsNotReadTextColor;
        }

        private void GridCellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                return;
            }
            DataGridViewRow row = _grid.Rows[e.RowIndex];
            NewsMsg newsMsg = (NewsMsg)row.Tag;
            _textBoxDescription.Text = newsMsg.Description;
            if (!newsMsg.IsReaded)
            {
                NewsLogic.SetReadStatus(newsMsg, true);
                SetRowColor(row);
                InvokeOnChangeMessageCount(NewsLogic.GetUnreadNewsCount());
            }
        }
    }
}
