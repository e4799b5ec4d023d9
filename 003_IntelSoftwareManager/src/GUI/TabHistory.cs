using System;
using System.Drawing;
using System.Windows.Forms;
using Intel.SoftwareManager.Core.LocalStore;
using Intel.SoftwareManager.GUI.Controls;
using Intel.SoftwareManager.Properties;

namespace Intel.SoftwareManager.GUI
{
    /// <summary>
    /// The downloaded and installed updates from the history store, newest first.
    /// </summary>
    public class TabHistory : TabBase
    {
        private DataGridViewEx _grid;

        public TabHistory()
        {
            _grid = CreateGrid("Status", "Date");
            Controls.Add(_grid);

            // MainForm loads this tab once at start; the core adds rows while downloads and
            // installs finish, so the rows are read again each time the tab is shown.
            VisibleChanged += TabHistoryVisibleChanged;
        }

        public override void LoadData()
        {
            _grid.Rows.Clear();
            DataSetHistory.HistoryDataTable history = LocalStoreDataManager.Default.DataSetHistory.History;
            // The core appends, so the last row is the newest.
            for (int i = history.Rows.Count - 1; i >= 0; i--)
            {
                DataSetHistory.HistoryRow row = (DataSetHistory.HistoryRow)history.Rows[i];
                // The core stores the status text with a place for the title, e.g. "{0} installed".
                _grid.Rows.Add(string.Format(row.status, row.title), row.date.ToString("g"));
            }
            _grid.ClearSelection();
        }

        public override string GetTabInfoText()
        {
            return Resources.tab_history_description;
        }

        public override void SetFocus()
        {
            _grid.Focus();
        }

        private void TabHistoryVisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                LoadData();
            }
        }
    }
}
