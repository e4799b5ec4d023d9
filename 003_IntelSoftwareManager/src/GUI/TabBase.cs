using System.Drawing;
using System.Windows.Forms;
using Intel.SoftwareManager.GUI.Controls;

namespace Intel.SoftwareManager.GUI
{
    /// <summary>
    /// Common base of the tab bodies MainForm shows in panel_tab_body. MainForm asks each tab for
    /// the info line above it (GetTabInfoMode, GetTabInfoText) and listens to the unread count of
    /// the Downloads, Licenses and News tabs.
    /// </summary>
    public class TabBase : UserControl
    {
        public delegate void ChangeMessageCount(object sender, int number);

        public event ChangeMessageCount OnChangeMessageCount;

        /// <summary>
        /// The sender is always the tab, MainForm tells the tabs apart by it.
        /// </summary>
        public void InvokeOnChangeMessageCount(int number)
        {
            ChangeMessageCount handler = OnChangeMessageCount;
            if (handler != null)
            {
                handler(this, number);
            }
        }

        public TabBase()
        {
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.Transparent;
        }

        /// <summary>
        /// A read-only grid of whole-row selection; the first column fills the width, the others
        /// fit their cells.
        /// </summary>
        protected static DataGridViewEx CreateGrid(params string[] columnTitles)
        {
            DataGridViewEx grid = new DataGridViewEx();
            grid.Dock = DockStyle.Fill;
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.RowHeadersVisible = false;
            grid.MultiSelect = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.BackgroundColor = Color.White;
            grid.BorderStyle = BorderStyle.None;
            foreach (string title in columnTitles)
            {
                grid.Columns[grid.Columns.Add(title.ToLower(), title)].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            }
            grid.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            return grid;
        }

        /// <summary>
        /// Fills the tab from the core's data.
        /// </summary>
        public virtual void LoadData() { }

        public virtual TopTabInfoPanel.EViewMode GetTabInfoMode()
        {
            return TopTabInfoPanel.EViewMode.Details;
        }

        public virtual string GetTabInfoText()
        {
            return "";
        }

        /// <summary>
        /// Called by MainForm right after the tab is shown.
        /// </summary>
        public virtual void SetFocus()
        {
            Focus();
        }
    }
}
