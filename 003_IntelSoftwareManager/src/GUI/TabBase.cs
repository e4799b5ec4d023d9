using System.Windows.Forms;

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
