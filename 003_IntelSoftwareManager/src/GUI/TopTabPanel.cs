/*
 * Shows a row of five tab items and keeps which one is selected in a single enum field. The
 * designer wires every item's click to one shared handler, which maps the sender to a TabName,
 * records a usage entry, updates SelectedTab and then raises OnSelectTab with the new and old tab.
 * Count badges beside each tab are set separately through SetTabNumberOfItems.
 */
using System;
using System.Windows.Forms;
using Intel.SoftwareManager.Properties;


namespace Intel.SoftwareManager.GUI
{
    public partial class TopTabPanel : UserControl
    {
        /// <summary>
        /// Starts as None, so no tab is highlighted until a click or an outside assignment to
        /// SelectedTab.
        /// </summary>
        private TabName _selectedTab;

        public delegate void SelectTab(TabName tabName, TabName oldTabName);

        /// <summary>
        /// Event triggered when activated tab changes
        /// </summary>
        public event SelectTab OnSelectTab;
        /// <summary>
        /// Reports the current _selectedTab as the new tab, so SelectedTab must already hold the
        /// new value when this is called. Copying the delegate to a local first means a handler
        /// removed after the null check cannot cause a null call.
        /// </summary>
        public void InvokeOnSelectTab(TabName oldTabName)
        {
            var helper = OnSelectTab;
            if (helper != null)
            {
                helper(_selectedTab, oldTabName);
            }
        }

        public TopTabPanel()
        {
            InitializeComponent();

            // Replaces the designer's placeholder texts with the localized resource strings.
            topTabItem_downloads.TabText = Resources.top_tab_downloads;
            topTabItem_licenses.TabText = Resources.top_tab_licenses;
            topTabItem_news.TabText = Resources.top_tab_news;
            topTabItem_history.TabText = Resources.top_tab_history;
            topTabItem_settings.TabText = Resources.top_tab_settings;

            _selectedTab = TabName.None;
            // Any count of zero or less clears the badge, so -1 starts every tab with no number
            // shown.
            SetTabNumberOfItems(TabName.Downloads, -1);
            SetTabNumberOfItems(TabName.Licenses, -1);
            SetTabNumberOfItems(TabName.News, -1);
            SetTabNumberOfItems(TabName.History, -1);
            SetTabNumberOfItems(TabName.Settings, -1);
        }

        void topTabItem_downloads_OnTabClick(object sender, EventArgs e)
        {
            // If the sender matches no item, newTab stays None and the selection is cleared.
            TabName newTab = TabName.None;

            if (sender == topTabItem_downloads) {
                newTab = TabName.Downloads;
                Kernel.ISMUsageInfo.AddFeatureUsage("tab.updates");
            }
            if (sender == topTabItem_licenses) {
                newTab = TabName.Licenses;
                Kernel.ISMUsageInfo.AddFeatureUsage("tab.licenses");
            }
            if (sender == topTabItem_news) {
                newTab = TabName.News;
                Kernel.ISMUsageInfo.AddFeatureUsage("tab.news");
            }
            if (sender == topTabItem_history) {
                newTab = TabName.History;
                Kernel.ISMUsageInfo.AddFeatureUsage("tab.history");
            }
            if (sender == topTabItem_settings) {
                newTab = TabName.Settings;
                Kernel.ISMUsageInfo.AddFeatureUsage("tab.settings");
            }

            // Clicking the tab that is already selected raises no event, though its usage entry
            // has still been recorded above.
            if (_selectedTab != newTab) {
                // The old value has to be read before the setter overwrites it.
                var oldTabName = SelectedTab;
                SelectedTab = newTab;
                InvokeOnSelectTab(oldTabName);
            }
        }

        public TabName SelectedTab {
            get { return _selectedTab; }
            // Assigning this property does not raise OnSelectTab; only a click does. Layout is
            // suspended so that clearing all five items and marking one is laid out in a single
            // pass, and None leaves every item unselected.
            set {
                this.SuspendLayout();
                topTabItem_downloads.Selected = topTabItem_licenses.Selected = topTabItem_news.Selected = topTabItem_history.Selected = topTabItem_settings.Selected = false;

                switch (value) {
                    case TabName.Downloads: topTabItem_downloads.Selected = true; break;
                    case TabName.Licenses: topTabItem_licenses.Selected = true; break;
                    case TabName.News: topTabItem_news.Selected = true; break;
                    case TabName.History: topTabItem_history.Selected = true; break;
                    case TabName.Settings: topTabItem_settings.Selected = true; break;
                }
                _selectedTab = value;
                this.ResumeLayout(false);
                PerformLayout();
            }
        }

        public enum TabName
        {
            Downloads,
            Licenses,
            News,
            History,
            Settings,
            None
        }

        public void SetTabNumberOfItems(TabName tab, int ni)
        {
            // For example, 3 gives "[3]", while 0 or -1 gives an empty string.
            var s = ni > 0 ? String.Format("[{0}]", ni) : "";
            switch (tab) {
                case TabName.Downloads: topTabItem_downloads.TabRedFlagText = s; break;
                case TabName.Licenses: topTabItem_licenses.TabRedFlagText = s; break;
                case TabName.News: topTabItem_news.TabRedFlagText = s; break;
                case TabName.History: topTabItem_history.TabRedFlagText = s; break;
                case TabName.Settings: topTabItem_settings.TabRedFlagText = s; break;
            }
        }
    }
}
