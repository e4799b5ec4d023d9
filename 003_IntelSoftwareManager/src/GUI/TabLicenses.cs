/*
 * Shows the core's licence messages and relays two kinds of news upward: unread counts through
 * OnChangeMessageCount and refresh requests through OnPerformRefreshData. LoadData rebuilds the
 * list from DataManager and reports the count. UpdateReadStatus lets the list redraw read flags
 * changed elsewhere without a rebuild.
 */
using System.Windows.Forms;
using Intel.SoftwareManager.Core.BusinessLogic;
using Intel.SoftwareManager.Core.Data;
using Intel.SoftwareManager.Properties;

namespace Intel.SoftwareManager.GUI
{
    /// <summary>
    /// The licences list. A refresh asked for by an item goes up to MainForm.
    /// </summary>
    public class TabLicenses : TabBase
    {
        public delegate void PerformRefreshData(object sender, bool useLocalCache);
        public event PerformRefreshData OnPerformRefreshData;
        public void InvokeOnPerformRefreshData(bool useLocalCache)
        {
            // Copying the handler before the null check keeps an unsubscribe between the check and
            // the call from causing a null call.
            PerformRefreshData handler = OnPerformRefreshData;
            if (handler != null)
            {
                handler(this, useLocalCache);
            }
        }

        private LicensesList _licensesList;

        public TabLicenses()
        {
            _licensesList = new LicensesList();
            _licensesList.Dock = DockStyle.Fill;
            _licensesList.OnPerformRefreshData += LicensesListOnPerformRefreshData;
            _licensesList.OnReadStatusChanged += LicensesListOnReadStatusChanged;
            Controls.Add(_licensesList);
        }

        public override void LoadData()
        {
            _licensesList.MySuspendLayout();
            // Clearing before the adds makes each LoadData replace the list, and the suspend pair
            // holds layout back while it is refilled.
            _licensesList.Clear();
            foreach (LicenseMsg licenseMsg in DataManager.DefaultDataManager.ListLicenseMsg)
            {
                _licensesList.AddNewsItem(licenseMsg);
            }
            _licensesList.MyResumeLayout();

            InvokeOnChangeMessageCount(LicensesLogic.GetUnreadLicensesCount());
        }

        /// <summary>
        /// Shows read flags changed outside the tab, e.g. by a licence popup.
        /// </summary>
        public void UpdateReadStatus()
        {
            _licensesList.UpdateReadStatus();
        }

        public void UpdateInformationByTabGoAway()
        {
            InvokeOnChangeMessageCount(LicensesLogic.GetUnreadLicensesCount());
        }

        public override string GetTabInfoText()
        {
            return Resources.tab_licenses_description;
        }

        public override void SetFocus()
        {
            _licensesList.Focus();
        }

        private void LicensesListOnPerformRefreshData(object sender, bool useLocalCache)
        {
            // useLocalCache is passed through as given, but the sender becomes this tab, so the
            // listener sees the tab rather than the inner list.
            InvokeOnPerformRefreshData(useLocalCache);
        }

        private void LicensesListOnReadStatusChanged(object sender)
        {
            // Every read change triggers a full recount from LicensesLogic rather than a change of
            // one.
            InvokeOnChangeMessageCount(LicensesLogic.GetUnreadLicensesCount());
        }
    }
}
