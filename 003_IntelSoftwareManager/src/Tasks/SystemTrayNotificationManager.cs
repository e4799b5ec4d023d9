/*
 * Builds the desktop popup notifications for new updates, news and licenses, and supplies short
 * balloon texts for download and install events. PrepareUpdateLicenseNewsNotifications must run
 * first. It queries DownloadsLogic, NewsLogic and LicensesLogic, stores the counts in fields and
 * fills in the popups' text. ShowUpdateLicenseNewsNotifications then reads those same counts to
 * decide which popups to stack above the bottom-right corner of the primary screen. Clicks on a
 * popup come back through private handlers that record the tab to open in a shared field, update
 * license status through LicensesLogic, and raise OnShowTab or OnUpdateReadStatusOnTab for a
 * listener.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Intel.SoftwareManager.Tools;
using Intel.SoftwareManager.Logging;
using Intel.SoftwareManager.GUI;
using Intel.SoftwareManager.GUI.Notification;
using Intel.SoftwareManager.Core.BusinessLogic;
using Intel.SoftwareManager.Core.Data;

namespace Intel.SoftwareManager.Tasks
{
    /// <summary>
    /// One instance owns four popup windows. They are created only in the constructor and reused,
    /// so each prepare call overwrites their text and settings rather than making new windows.
    /// </summary>
    public class SystemTrayNotificationManager
    {
        //store simple notification in structure
        public struct SimpleNotification
        {
            /// <summary>
            /// Both fields start as empty strings in the Get methods below, and the
            /// downloading-in-progress notice keeps Title empty, so a consumer must cope with an
            /// empty title.
            /// </summary>
            public string Title;
            public string Description;            
        }
        
        /// <summary>
        /// Raised after a popup click has stored its target tab. The tab is not passed as an
        /// argument, so a handler reads TabToShowByClickOnNoteficationBalloon from this manager to
        /// learn which tab to open.
        /// </summary>
        public delegate void ShowTab(object sender);
        public event ShowTab OnShowTab;
        public void InvokeOnShowTab()
        {
            // With no subscriber the event field is null, and invoking it would throw
            // NullReferenceException; the check makes raising the event a no-op when nothing
            // listens.
            if (OnShowTab != null)
            {                
                OnShowTab(this);
            }
        }

        /// <summary>
        /// Raised after license read status has been written through LicensesLogic, naming the tab
        /// whose read marks should be refreshed; the handlers in this class only ever pass
        /// Licenses.
        /// </summary>
        public delegate void UpdateReadStatusOnTab(object sender, TopTabPanel.TabName tabName);
        public event UpdateReadStatusOnTab OnUpdateReadStatusOnTab;
        /// <summary>
        /// Same null guard as InvokeOnShowTab; the manager itself is passed as sender.
        /// </summary>
        public void InvokeOnUpdateReadStatusOnTab(TopTabPanel.TabName tabname)
        {
            if (OnUpdateReadStatusOnTab != null)
            {
                OnUpdateReadStatusOnTab(this, tabname);
            }
        }

        #region local variables

        /// <summary>
        /// Counts filled by PrepareUpdateLicenseNewsNotifications and read by
        /// ShowUpdateLicenseNewsNotifications, where a count of zero means its popup is skipped.
        /// Prepare may force some of them to zero after querying, so they are not always the raw
        /// counts returned by the logic classes.
        /// </summary>
        private int _updatesNewsCount;
        private int _licensesSubscriptionNewsCount;
        private int _licensesLicenseNewsCount;
        private int _licensesEvaluationNewsCount;
        private int _newsNewsCount;
        /// <summary>
        /// Tab the main window should open after a click on a balloon or popup; None means no
        /// preference. The Get methods, the prepare method and every popup click handler overwrite
        /// it, so it always reflects the last writer.
        /// </summary>
        TopTabPanel.TabName _tabToShowByClickOnNoteficationBalloon;
        /// <summary>
        /// Updates and news share the plain popup type. The two license popups use the license
        /// variant, which adds a buy button with a URL and the do-not-remind and read-status
        /// callbacks.
        /// </summary>
        PopUpNotification _popUpNotificationUpdates;
        PopUpNotification _popUpNotificationNews;
        PopUpLicenseNotification _popUpNotificationLicensesSubscription;
        PopUpLicenseNotification _popUpNotificationLicensesEvaluation;

        #endregion

        public SystemTrayNotificationManager()
        {
            //create popup notoficationi for Updates
            _popUpNotificationUpdates = new PopUpNotification();
            // Each popup's show-main-dialog event goes to a handler that records that popup's tab,
            // while the close-all event from any popup goes to one shared handler that closes all
            // four together.
            _popUpNotificationUpdates.OnShowMainDialog += new PopUpNotification.ShowMainDialog(_popUpNotificationUpdates_OnShowMainDialog);
            _popUpNotificationUpdates.OnCloseAllPopup += new PopUpNotification.CloseAllPopup(_popUpNotification_OnCloseAllPopup);
            //create popup notoficationi for News
            _popUpNotificationNews = new PopUpNotification();
            // News text is fixed once here because it never varies; the updates and license texts
            // depend on counts and data, so they are set later in
            // PrepareUpdateLicenseNewsNotifications.
            _popUpNotificationNews.Title = Properties.Resources.notification_title_news;
            _popUpNotificationNews.Description = Properties.Resources.notification_description_news;
            _popUpNotificationNews.OnShowMainDialog += new PopUpNotification.ShowMainDialog(_popUpNotificationNews_OnShowMainDialog);
            _popUpNotificationNews.OnCloseAllPopup += new PopUpNotification.CloseAllPopup(_popUpNotification_OnCloseAllPopup);
            //create popup notoficationi for Licenses Subscription
            _popUpNotificationLicensesSubscription = new PopUpLicenseNotification();
            // Both license popups share one show handler that opens the Licenses tab. Each has its
            // own remind and read handlers, so only its own license types change: the subscription
            // popup covers Subscription and LICENSE, the evaluation popup covers only Evaluation.
            _popUpNotificationLicensesSubscription.OnShowMainDialog += new PopUpLicenseNotification.ShowMainDialog(_popUpNotificationLicenses_OnShowMainDialog);
            _popUpNotificationLicensesSubscription.OnCloseAllPopup += new PopUpLicenseNotification.CloseAllPopup(_popUpNotification_OnCloseAllPopup);
            _popUpNotificationLicensesSubscription.OnDoNotRemindMeAgain += new PopUpLicenseNotification.DoNotRemindMeAgain(_popUpNotificationLicensesSubscription_OnDoNotRemindMeAgain);
            _popUpNotificationLicensesSubscription.OnSetReadStatus += new PopUpLicenseNotification.SetReadStatus(_popUpNotificationLicensesSubscription_OnSetReadStatus);
            //create popup notoficationi for Licenses Evaluation
            _popUpNotificationLicensesEvaluation = new PopUpLicenseNotification();
            _popUpNotificationLicensesEvaluation.OnShowMainDialog += new PopUpLicenseNotification.ShowMainDialog(_popUpNotificationLicenses_OnShowMainDialog);
            _popUpNotificationLicensesEvaluation.OnCloseAllPopup += new PopUpLicenseNotification.CloseAllPopup(_popUpNotification_OnCloseAllPopup);
            _popUpNotificationLicensesEvaluation.OnDoNotRemindMeAgain += new PopUpLicenseNotification.DoNotRemindMeAgain(_popUpNotificationLicensesEvaluation_OnDoNotRemindMeAgain);
            _popUpNotificationLicensesEvaluation.OnSetReadStatus += new PopUpLicenseNotification.SetReadStatus(_popUpNotificationLicensesEvaluation_OnSetReadStatus);
            // Starting with no tab and all counts at zero means a call to
            // ShowUpdateLicenseNewsNotifications before any prepare shows nothing.
            _tabToShowByClickOnNoteficationBalloon = TopTabPanel.TabName.None;
            _updatesNewsCount = 0;
            _licensesSubscriptionNewsCount = 0;
            _licensesLicenseNewsCount = 0;
            _licensesEvaluationNewsCount = 0;
            _newsNewsCount = 0;
        }

        /// <summary>
        /// Read by the OnShowTab listener after a click. The setter lets outside code reset or
        /// force the tab, but any later Get method or click handler overwrites what it set.
        /// </summary>
        public TopTabPanel.TabName TabToShowByClickOnNoteficationBalloon
        {
            get { return _tabToShowByClickOnNoteficationBalloon; }
            set { _tabToShowByClickOnNoteficationBalloon = value; }
        }

        /// <summary>
        /// Returns true only while DownloadsLogic reports at least one update still in the
        /// downloading state; then the description says downloading is in progress and clicks go to
        /// Downloads. With zero such updates it returns false with both texts empty and leaves the
        /// stored tab untouched, so the tab from an earlier call stays in effect.
        /// </summary>
        public bool GetNotificationAppHiddenDuringDownloading(out SimpleNotification ntf)
        {
            // An out parameter must be assigned on every path, so the struct is created and both
            // texts are emptied before the check can return early.
            ntf = new SimpleNotification();
            ntf.Title = ntf.Description = "";
            bool ret = false;
            if (DownloadsLogic.GetNumberOfUpdatesInDownloadingState() > 0)
            {
                ntf.Title = "";
                ntf.Description = Properties.Resources.notification_description_downloading_is_in_progress;
                ret = true;
                _tabToShowByClickOnNoteficationBalloon = TopTabPanel.TabName.Downloads;
            }
            return ret;
        }

        /// <summary>
        /// Always returns true. The title is the update's title looked up by provider name and
        /// update id, the description is a fixed downloading-finished text, and clicks are pointed
        /// at Downloads.
        /// </summary>
        public bool GetNotificationDownloadFinished(out SimpleNotification ntf, string dataProviderName, string updateId)
        {
            ntf = new SimpleNotification();
            ntf.Title = ntf.Description = "";
            ntf.Title = DownloadsLogic.GetUpdateTitle(dataProviderName, updateId);
            ntf.Description = Properties.Resources.notification_description_downloading_finished;
            _tabToShowByClickOnNoteficationBalloon = TopTabPanel.TabName.Downloads;
            return true;
        }

        /// <summary>
        /// Works like GetNotificationDownloadFinished but uses the installing-finished description;
        /// it also always returns true and points clicks at Downloads.
        /// </summary>
        public bool GetNotificationInstallingFinished(out SimpleNotification ntf, string dataProviderName, string updateId)
        {
            ntf = new SimpleNotification();
            ntf.Title = ntf.Description = "";
            ntf.Title = DownloadsLogic.GetUpdateTitle(dataProviderName, updateId);
            ntf.Description = Properties.Resources.notification_description_installing_finished;
            _tabToShowByClickOnNoteficationBalloon = TopTabPanel.TabName.Downloads;
            return true;
        }

        /// <summary>
        /// Queries the new-item counts, zeroes some of them by mode or missing popup data, and
        /// fills in the popup texts; it returns whether any popup is left to show. Passing true
        /// keeps only the license popups, because the update and news counts are logged and then
        /// cleared. Call this before ShowUpdateLicenseNewsNotifications, which trusts the counts
        /// decided here.
        /// </summary>
        public bool PrepareUpdateLicenseNewsNotifications(bool islicensePopupNotificationOnly)
        {
            // Reset first so a tab left by an earlier balloon does not carry over; after this,
            // only a click on a shown popup sets a tab.
            _tabToShowByClickOnNoteficationBalloon = TopTabPanel.TabName.None;

            //Check if --check parameter was Specified explicitly
            if (Kernel.CmdLine.Action == CmdLine.EAction.Check)
            {
                // An explicit check request is consumed here: the action goes back to None and its
                // data list is emptied, so a later call finds None and skips this step.
                Kernel.CmdLine.Action = CmdLine.EAction.None;
                Kernel.CmdLine.ListActionDataCheck.Clear();
            }

            //get the New Updates count
            string notificationText;
            // notificationText comes back from the same call and is used only when exactly one
            // update is new, as the argument of the single-update description format.
            _updatesNewsCount = DownloadsLogic.GetNewUpdatesCount(out notificationText);
            //get the New News count
            _newsNewsCount = NewsLogic.GetNewNewsCount();
            // The three license counts are kept apart by type. The log below shows their sum and
            // each part, for example 1 + 0 + 2 logs as 3 (Subscription: 1, License: 0, Evaluation:
            // 2).
            _licensesSubscriptionNewsCount = LicensesLogic.GetNewLicensesCount(LicenseMsg.ELicenseType.Subscription);
            _licensesLicenseNewsCount = LicensesLogic.GetNewLicensesCount(LicenseMsg.ELicenseType.LICENSE);
            _licensesEvaluationNewsCount = LicensesLogic.GetNewLicensesCount(LicenseMsg.ELicenseType.Evaluation);
            Log.LogMessage("Number of new Updates: " + _updatesNewsCount);
            Log.LogMessage(string.Format(
                "Number of new Licenses: {0} (Subscription: {1}, License: {2}, Evaluation: {3})",
                _licensesSubscriptionNewsCount + _licensesLicenseNewsCount + _licensesEvaluationNewsCount,
                _licensesSubscriptionNewsCount, _licensesLicenseNewsCount, _licensesEvaluationNewsCount
                ));
            Log.LogMessage("Number of new News: " + _newsNewsCount);

            // Counts are logged before being cleared, so the log still shows the real numbers even
            // when the update and news popups are suppressed.
            if (islicensePopupNotificationOnly)
            {
                _updatesNewsCount = 0;
                _newsNewsCount = 0;
                Log.LogMessage("Skip showing Popup Notification for Updates and News (Manual or Context ISM mode and launched from AutoRun)");
            }
            //check Update
            if (_updatesNewsCount > 0)
            {
                // Example: one new update gets the singular title and a description with
                // notificationText formatted in; two or more get the plural title and a fixed
                // description with no names.
                if (_updatesNewsCount == 1)
                {
                    _popUpNotificationUpdates.Title = Properties.Resources.notification_title_update;
                    _popUpNotificationUpdates.Description = string.Format(Properties.Resources.notification_description_update, notificationText);
                }
                else
                {
                    _popUpNotificationUpdates.Title = Properties.Resources.notification_title_updates;
                    _popUpNotificationUpdates.Description = Properties.Resources.notification_description_updates;
                }
            }

            //check Licenses
            if (_licensesSubscriptionNewsCount > 0 || _licensesLicenseNewsCount > 0 || _licensesEvaluationNewsCount > 0)
            {
                //asign common parameters for all popup notifications
                string title = "";
                // These locals carry the chosen texts out of the nested switches. If no case
                // matches, they stay empty and the popup receives empty strings.
                string description = "";
                string buttonRenewId = "";

                // Get new Licenses from DB for Popup notification
                LicensesLogic.SLicensePopupNotification newLicensePopupNtf = LicensesLogic.GetNewLicenseDataForPopupNotification();
                // The popup data is fetched separately, and its counts can differ from the raw
                // counts above; the branches below trust these counts, not the raw ones.
                Log.LogMessage(string.Format(
                    "Number of new Licenses for which we show popup notifications: {0} (Subscription + Licenses: {1}, Evaluation: {2})",
                    newLicensePopupNtf.SubscriptionLicensesCount + newLicensePopupNtf.EvaluationLicensesCount,
                    newLicensePopupNtf.SubscriptionLicensesCount, newLicensePopupNtf.EvaluationLicensesCount));
                //init PopupNotification for Subscription or Licence Licenses
                if (newLicensePopupNtf.SubscriptionLicensesCount > 0)                    
                {
                    // daysExpired is the day difference from today's date to the end date, rounded
                    // by Convert.ToInt32 (halves go to even). Example: an end date 10 days ahead
                    // gives 10, and one already past gives a negative number. DateTime.MaxValue
                    // marks an unknown end date; then daysExpired stays 0 and each title below
                    // falls back to its undated text.
                    int daysExpired = 0;
                    if (newLicensePopupNtf.SubscriptionLicenseExpirationEndDate != DateTime.MaxValue)
                        daysExpired = System.Convert.ToInt32(newLicensePopupNtf.SubscriptionLicenseExpirationEndDate.Subtract(System.DateTime.Now.Date).TotalDays);
                    // The switch is on the license type in the popup data, not on which raw count
                    // was positive. A type other than Subscription or LICENSE matches no case and
                    // leaves all three texts empty.
                    switch (newLicensePopupNtf.SubscriptionLicenseType)
                    {
                        #region SUBSCRIPTION license type
                        // Wording moves from Warning (extend) to Expired (renew) to
                        // Expired12MAgo (buy). Only Warning shows a day count; the expired states
                        // show the long date.
                        case LicenseMsg.ELicenseType.Subscription:
                                // A status outside these three cases leaves title, description and
                                // button empty for the subscription popup.
                                switch (newLicensePopupNtf.SubscriptionLicenseExpirationStatus)
                                {
                                    case LicenseMsg.ELicenseExpirationStatus.Warning:
                                        // Example: an end date 3 days ahead formats 3 into the
                                        // dated warning title.
                                        title = (newLicensePopupNtf.SubscriptionLicenseExpirationEndDate != DateTime.MaxValue ?
                                            string.Format(Properties.Resources.notification_title_license_subscription_warning_at, daysExpired) :
                                            Properties.Resources.notification_title_license_subscription_warning
                                            );
                                        // With exactly one license the description names its
                                        // product and version; with several it uses a generic text
                                        // without product details.
                                        description = (newLicensePopupNtf.SubscriptionLicensesCount == 1 ?
                                            string.Format(Properties.Resources.notification_description_license_subscription_warning_prd,
                                                newLicensePopupNtf.SubscriptionProductName, newLicensePopupNtf.SubscriptionProductVersion) :
                                            Properties.Resources.notification_description_license_subscription_warning
                                            );
                                        buttonRenewId = Properties.Resources.notification_button_extend;
                                        break;
                                    case LicenseMsg.ELicenseExpirationStatus.Expired:
                                        title = (newLicensePopupNtf.SubscriptionLicenseExpirationEndDate != DateTime.MaxValue ?
                                            string.Format(Properties.Resources.notification_title_license_subscription_expared_at, newLicensePopupNtf.SubscriptionLicenseExpirationEndDate.ToLongDateString()) :
                                            Properties.Resources.notification_title_license_subscription_expared
                                            );
										description = (newLicensePopupNtf.SubscriptionLicensesCount == 1 ? 
											string.Format(Properties.Resources.notification_description_license_subscription_expared_prd, 
                                            newLicensePopupNtf.SubscriptionProductName, newLicensePopupNtf.SubscriptionProductVersion) : 
                                            Properties.Resources.notification_description_license_subscription_expared);
										buttonRenewId = Properties.Resources.notification_button_renew;
										break;
                                    case LicenseMsg.ELicenseExpirationStatus.Expired12MAgo:
                                        title = (newLicensePopupNtf.SubscriptionLicenseExpirationEndDate != DateTime.MaxValue ?
                                            string.Format(Properties.Resources.notification_title_license_subscription_expared_at, newLicensePopupNtf.SubscriptionLicenseExpirationEndDate.ToLongDateString()) :
                                            Properties.Resources.notification_title_license_subscription_expared
                                            );
										description = (newLicensePopupNtf.SubscriptionLicensesCount == 1 ? 
											string.Format(Properties.Resources.notification_description_license_subscription_expared12_prd, 
                                            newLicensePopupNtf.SubscriptionProductName, newLicensePopupNtf.SubscriptionProductVersion) : 
                                            Properties.Resources.notification_description_license_subscription_expared12);
										buttonRenewId = Properties.Resources.notification_button_buy;
										break;
                                }
                            break;
                        #endregion
                        #region LICENSE license type
                        // LICENSE follows the same status ladder as Subscription. After the base
                        // texts, it checks the support type: BETA and TLL replace the description
                        // and button chosen just above. Both checks are exact, case-sensitive
                        // string comparisons, and any other value keeps the base texts.
                        case LicenseMsg.ELicenseType.LICENSE:
                                switch (newLicensePopupNtf.SubscriptionLicenseExpirationStatus)
                                {
                                    case LicenseMsg.ELicenseExpirationStatus.Warning:
                                        title = (newLicensePopupNtf.SubscriptionLicenseExpirationEndDate != DateTime.MaxValue ?
                                            string.Format(Properties.Resources.notification_title_license_license_warning_at, daysExpired) :
                                            Properties.Resources.notification_title_license_license_warning
                                            );
										description = (newLicensePopupNtf.SubscriptionLicensesCount == 1 ? 
											string.Format(Properties.Resources.notification_description_license_license_warning_prd, 
                                            newLicensePopupNtf.SubscriptionProductName, newLicensePopupNtf.SubscriptionProductVersion) : 
                                            Properties.Resources.notification_description_license_license_warning);
										buttonRenewId = Properties.Resources.notification_button_extend;
                                        // For BETA the extend offer becomes a buy button, along
                                        // with a BETA-specific description for a single license.
                                        if (newLicensePopupNtf.SubscriptionLicensesSupportType == "BETA")
										{
                                            description = (newLicensePopupNtf.SubscriptionLicensesCount == 1 ?
                                                string.Format(Properties.Resources.notification_description_license_license_beta_warning_prd,
                                                newLicensePopupNtf.SubscriptionProductName, newLicensePopupNtf.SubscriptionProductVersion) :
                                                Properties.Resources.notification_description_license_license_expared12);
											buttonRenewId = Properties.Resources.notification_button_buy;
										}
                                        // For TLL the button asks for a new license instead of
                                        // extending, and the description changes to the TLL
                                        // wording.
                                        if (newLicensePopupNtf.SubscriptionLicensesSupportType == "TLL")
										{
                                            description = (newLicensePopupNtf.SubscriptionLicensesCount == 1 ?
                                                string.Format(Properties.Resources.notification_description_license_license_tll_warning_prd,
                                                newLicensePopupNtf.SubscriptionProductName, newLicensePopupNtf.SubscriptionProductVersion) :
                                                Properties.Resources.notification_description_license_license_tll_warning);
											buttonRenewId = Properties.Resources.notification_button_request_new_license;
										}
										break;
                                    case LicenseMsg.ELicenseExpirationStatus.Expired:
                                        title = (newLicensePopupNtf.SubscriptionLicenseExpirationEndDate != DateTime.MaxValue ?
                                            string.Format(Properties.Resources.notification_title_license_license_expared_at, newLicensePopupNtf.SubscriptionLicenseExpirationEndDate.ToLongDateString()) :
                                            Properties.Resources.notification_title_license_license_expared
                                            );
										description = (newLicensePopupNtf.SubscriptionLicensesCount == 1 ? 
											string.Format(Properties.Resources.notification_description_license_license_expared_prd, 
                                            newLicensePopupNtf.SubscriptionProductName, newLicensePopupNtf.SubscriptionProductVersion) : 
                                            Properties.Resources.notification_description_license_license_expared);
										buttonRenewId = Properties.Resources.notification_button_renew;
                                        // Same BETA and TLL overrides as for Warning, applied to
                                        // the renew texts of the Expired status.
                                        if (newLicensePopupNtf.SubscriptionLicensesSupportType == "BETA")
										{
                                            description = (newLicensePopupNtf.SubscriptionLicensesCount == 1 ?
                                                string.Format(Properties.Resources.notification_description_license_license_beta_expared_prd,
                                                newLicensePopupNtf.SubscriptionProductName, newLicensePopupNtf.SubscriptionProductVersion) :
                                                Properties.Resources.notification_description_license_license_expared12);
											buttonRenewId = Properties.Resources.notification_button_buy;
										}
                                        if (newLicensePopupNtf.SubscriptionLicensesSupportType == "TLL")
										{
                                            description = (newLicensePopupNtf.SubscriptionLicensesCount == 1 ?
                                                string.Format(Properties.Resources.notification_description_license_license_tll_expared_prd,
                                                newLicensePopupNtf.SubscriptionProductName, newLicensePopupNtf.SubscriptionProductVersion) :
                                                Properties.Resources.notification_description_license_license_tll_expared);
											buttonRenewId = Properties.Resources.notification_button_request_new_license;
										}
										break;
                                    case LicenseMsg.ELicenseExpirationStatus.Expired12MAgo:
                                        title = (newLicensePopupNtf.SubscriptionLicenseExpirationEndDate != DateTime.MaxValue ?
                                            string.Format(Properties.Resources.notification_title_license_license_expared_at, newLicensePopupNtf.SubscriptionLicenseExpirationEndDate.ToLongDateString()) :
                                            Properties.Resources.notification_title_license_license_expared
                                            );
										description = (newLicensePopupNtf.SubscriptionLicensesCount == 1 ? 
											string.Format(Properties.Resources.notification_description_license_license_expared12_prd, 
                                            newLicensePopupNtf.SubscriptionProductName, newLicensePopupNtf.SubscriptionProductVersion) : 
                                            Properties.Resources.notification_description_license_license_expared12);
										buttonRenewId = Properties.Resources.notification_button_buy;
										// For BETA the buy button already set for this status
										// stays the same, and only the description is swapped.
										if (newLicensePopupNtf.SubscriptionLicensesSupportType == "BETA")
										{
                                            description = (newLicensePopupNtf.SubscriptionLicensesCount == 1 ?
                                                string.Format(Properties.Resources.notification_description_license_license_beta_expared12_prd,
                                                newLicensePopupNtf.SubscriptionProductName, newLicensePopupNtf.SubscriptionProductVersion) :
                                                Properties.Resources.notification_description_license_license_expared12);
											buttonRenewId = Properties.Resources.notification_button_buy;
										}
                                        if (newLicensePopupNtf.SubscriptionLicensesSupportType == "TLL")
										{
                                            description = (newLicensePopupNtf.SubscriptionLicensesCount == 1 ?
                                                string.Format(Properties.Resources.notification_description_license_license_tll_expared12_prd,
                                                newLicensePopupNtf.SubscriptionProductName, newLicensePopupNtf.SubscriptionProductVersion) :
                                                Properties.Resources.notification_description_license_license_tll_expared12);
											buttonRenewId = Properties.Resources.notification_button_request_new_license;
										}
                                        break;
                                }
                            break;
                        #endregion
                    }

                    //asign values for Subscription or License License popup notification
                    _popUpNotificationLicensesSubscription.Title = title;
                    // The renew URL comes straight from the popup data whatever button label was
                    // picked, so the label follows status and support type while the URL does not.
                    _popUpNotificationLicensesSubscription.Description = description;
                    _popUpNotificationLicensesSubscription.ButtonBuyName = buttonRenewId;
                    _popUpNotificationLicensesSubscription.ButtonBuyUrl = newLicensePopupNtf.SubscriptionRenewUrl;
                }
                else
                {
                    //Error or change Configuration (TLL)
                    if(_licensesSubscriptionNewsCount > 0 || _licensesLicenseNewsCount > 0)
                    {
                        // Raw counts reported new Subscription or LICENSE messages but the popup
                        // data had none. This is logged only as a warning, and both counts are
                        // zeroed so no empty subscription popup is shown and the return value
                        // ignores them.
                        Log.LogWarning("Skip showing popup Notification about TLL or Logical error. GetNewLicenseDataForPopupNotification() returns Zero number of Subscription / license license messages");
                    }
                    _licensesSubscriptionNewsCount = 0;
                    _licensesLicenseNewsCount = 0;
                }

                
                // Check Do we need popup Evaluation notification
                if(newLicensePopupNtf.EvaluationLicensesCount > 0)
                {
                    // Texts are cleared again because the subscription branch above may have
                    // filled these shared locals.
                    title = "";
                    description = "";
                    // The evaluation popup offers buy whatever the status, unlike the subscription
                    // popup, whose button changes with status.
                    string buttonBuyId = Properties.Resources.notification_button_buy;
                    // Same day calculation as for subscriptions, using the evaluation end date;
                    // MaxValue again means unknown and keeps 0.
                    int daysExpired = 0;
                    if(newLicensePopupNtf.EvaluationLicenseExpirationEndDate != DateTime.MaxValue)
                        daysExpired = System.Convert.ToInt32(newLicensePopupNtf.EvaluationLicenseExpirationEndDate.Subtract(System.DateTime.Now.Date).TotalDays);
                    // Only Warning and Expired are handled. Any other status leaves the
                    // evaluation title and description empty.
                    switch (newLicensePopupNtf.EvaluationLicenseExpirationStatus)
                    {
                        case LicenseMsg.ELicenseExpirationStatus.Warning:
                                title = (newLicensePopupNtf.EvaluationLicenseExpirationEndDate != DateTime.MaxValue ?
                                    string.Format(Properties.Resources.notification_title_license_evaluation_warning_at, daysExpired) : 
                                    Properties.Resources.notification_title_license_evaluation_warning
                                    );
								// A single evaluation license names only its product, with no
								// version.
								description = (newLicensePopupNtf.EvaluationLicensesCount == 1 ? 
									string.Format(Properties.Resources.notification_description_license_evaluation_warning_prd, 
                                    newLicensePopupNtf.EvaluationProductName) : 
                                    Properties.Resources.notification_description_license_evaluation_warning);
								break;
                        case LicenseMsg.ELicenseExpirationStatus.Expired:
                                title = (newLicensePopupNtf.EvaluationLicenseExpirationEndDate != DateTime.MaxValue ?
                                    string.Format(Properties.Resources.notification_title_license_evaluation_expared_at, newLicensePopupNtf.EvaluationLicenseExpirationEndDate.ToLongDateString()) :
                                    Properties.Resources.notification_title_license_evaluation_expared
                                    );
								description = (newLicensePopupNtf.EvaluationLicensesCount == 1 ? 
									string.Format(Properties.Resources.notification_description_license_evaluation_warning_prd, 
                                    newLicensePopupNtf.EvaluationProductName) : 
                                    Properties.Resources.notification_description_license_evaluation_warning);
								break;
                    }

                    //asign values for Evaluation popup notification
                    _popUpNotificationLicensesEvaluation.Title = title;
                    // The evaluation popup gets its own renew URL from the popup data, separate
                    // from the subscription URL.
                    _popUpNotificationLicensesEvaluation.Description = description;
                    _popUpNotificationLicensesEvaluation.ButtonBuyName = buttonBuyId;
                    _popUpNotificationLicensesEvaluation.ButtonBuyUrl = newLicensePopupNtf.EvaluationRenewUrl;
                }
                else
                {
                    if(_licensesEvaluationNewsCount > 0)
                    {
                        // Unlike the subscription case, this mismatch is logged as an error. The
                        // evaluation count is then zeroed so its popup is not shown.
                        Log.LogError("Logical error during showing License popup Notification. GetNewLicenseDataForPopupNotification() returns Zero number of Evaluation license messages");
                    }
                    _licensesEvaluationNewsCount = 0;
                }
            }
            // Example: updates 0, news 2 and all license counts 0 returns true, and only the news
            // popup would show. Missing license data never zeroes news; only the license-only flag
            // does.
            return _updatesNewsCount > 0 || _licensesSubscriptionNewsCount > 0 || _licensesLicenseNewsCount > 0 || _licensesEvaluationNewsCount > 0 || _newsNewsCount > 0;
        }

        /// <summary>
        /// Stacks the prepared popups upward from the bottom-right of the primary screen's working
        /// area in a fixed order: updates, news, subscription, then evaluation. After showing a
        /// popup, it records a show date through the matching logic class. A skipped popup takes no
        /// space, so the next one drops into its slot.
        /// </summary>
        public void ShowUpdateLicenseNewsNotifications()
        {
            //set gaps between popup notifications (5 is default and minimum gap)
            int gapY = 5;
            // nextNotificationGapY is the distance from the bottom of the working area to the next
            // popup's bottom edge; it grows by each shown popup's height plus the gap. Example:
            // with a 100-pixel-high updates popup, the updates popup sits 5 pixels up and the next
            // one 110 pixels up.
            int nextNotificationGapY = gapY;

            // set notification location
            System.Drawing.Point pt = new System.Drawing.Point();
            // X and Y are computed from the working area's Width and Height, so each popup's right
            // edge lines up with the working area's width.
            Rectangle screen = Screen.PrimaryScreen.WorkingArea;

            //show popup for updates
            if (_updatesNewsCount > 0)
            {
                // With this user setting on, the updates popup is not shown, no show dates are
                // written and no space is reserved, so news takes the bottom slot.
                if(UserConfig.Default.DisablePopupBalloonNotificationForUpdates)
                {
                    Log.LogWarning("Skip showing Update notification (disabled by user)");
                }
                else
                {
                    pt.X = screen.Width - _popUpNotificationUpdates.Width;
                    pt.Y = screen.Height - _popUpNotificationUpdates.Height - nextNotificationGapY;
                    _popUpNotificationUpdates.Location = pt;
                    _popUpNotificationUpdates.ShowPopup();
                    nextNotificationGapY += _popUpNotificationUpdates.Height + gapY;
                    // Show dates for updates are written only after the popup has actually been
                    // shown.
                    DownloadsLogic.SetShowDateToAllUpdatesForWhichWeShowPopupNotification();
                }
            }
            //show popup for News
            if (_newsNewsCount > 0)
            {
                // News has no user setting to disable it in this method; a positive count always
                // shows it.
                pt.X = screen.Width - _popUpNotificationNews.Width;
                pt.Y = screen.Height - _popUpNotificationNews.Height - nextNotificationGapY;
                _popUpNotificationNews.Location = pt;
                _popUpNotificationNews.ShowPopup();
                nextNotificationGapY += _popUpNotificationNews.Height + gapY;
                NewsLogic.SetShowDateToAllNewsForWhichWeShowPopupNotification();
            }

            //show popup for Licenses
            if (_licensesSubscriptionNewsCount > 0 || _licensesLicenseNewsCount > 0 || _licensesEvaluationNewsCount > 0)
            {
                // The return skips both license popups at once. It is the last block in the
                // method, so nothing else is lost.
                if (UserConfig.Default.DisablePopupBalloonNotificationForLicenses)
                {
                    Log.LogWarning("Skip showing License notification (disabled by user)");
                    return;
                }
                // The subscription popup stands for both Subscription and LICENSE counts, so show
                // dates are written for both types.
                if (_licensesSubscriptionNewsCount > 0 || _licensesLicenseNewsCount > 0)
                {
                    pt.X = screen.Width - _popUpNotificationLicensesSubscription.Width;
                    pt.Y = screen.Height - _popUpNotificationLicensesSubscription.Height - nextNotificationGapY;
                    _popUpNotificationLicensesSubscription.Location = pt;
                    _popUpNotificationLicensesSubscription.ShowPopup();
                    nextNotificationGapY += _popUpNotificationLicensesSubscription.Height + gapY;
                    LicensesLogic.SetShowDateToAllLicensesForWhichWeShowPopupNotification(LicenseMsg.ELicenseType.Subscription);
                    LicensesLogic.SetShowDateToAllLicensesForWhichWeShowPopupNotification(LicenseMsg.ELicenseType.LICENSE);
                }
                // Placed above the subscription popup when both show, because the gap has already
                // grown by the subscription popup's height.
                if (_licensesEvaluationNewsCount > 0)
                {
                    pt.X = screen.Width - _popUpNotificationLicensesEvaluation.Width;
                    pt.Y = screen.Height - _popUpNotificationLicensesEvaluation.Height - nextNotificationGapY;
                    _popUpNotificationLicensesEvaluation.Location = pt;
                    _popUpNotificationLicensesEvaluation.ShowPopup();
                    nextNotificationGapY += _popUpNotificationLicensesEvaluation.Height + gapY;
                    LicensesLogic.SetShowDateToAllLicensesForWhichWeShowPopupNotification(LicenseMsg.ELicenseType.Evaluation);
                }
            }
        }

        /// <summary>
        /// Clicking the updates popup opens the Downloads tab; the popup itself is left open.
        /// </summary>
        private void _popUpNotificationUpdates_OnShowMainDialog(Object sender)
        {
            _tabToShowByClickOnNoteficationBalloon = TopTabPanel.TabName.Downloads;
            InvokeOnShowTab();
        }

        /// <summary>
        /// A license click raises OnShowTab and then closes both license popups, while the updates
        /// and news handlers leave their popups open.
        /// </summary>
        private void _popUpNotificationLicenses_OnShowMainDialog(Object sender)
        {
            _tabToShowByClickOnNoteficationBalloon = TopTabPanel.TabName.Licenses;
            InvokeOnShowTab();
            _popUpNotificationLicensesSubscription.ClosePopup();
            _popUpNotificationLicensesEvaluation.ClosePopup();
        }

        /// <summary>
        /// Clicking the news popup opens the News tab; like updates, it does not close any popup.
        /// </summary>
        private void _popUpNotificationNews_OnShowMainDialog(Object sender)
        {
            _tabToShowByClickOnNoteficationBalloon = TopTabPanel.TabName.News;
            InvokeOnShowTab();
        }

        /// <summary>
        /// Shared by the close-all event of all four popups and by CloseAllPopups. The sender is
        /// not used, so one close request closes every popup.
        /// </summary>
        private void _popUpNotification_OnCloseAllPopup(Object sender)
        {
            _popUpNotificationUpdates.ClosePopup();
            _popUpNotificationNews.ClosePopup();
            _popUpNotificationLicensesSubscription.ClosePopup();
            _popUpNotificationLicensesEvaluation.ClosePopup();
        }

        /// <summary>
        /// Do-not-remind on the subscription popup marks both Subscription and LICENSE items as not
        /// new, matching the two types that popup covers.
        /// </summary>
        private void _popUpNotificationLicensesSubscription_OnDoNotRemindMeAgain(Object sender)
        {
            LicensesLogic.SetNotNewStatusToAllLicensesForWhichWeShowPopupNotification(LicenseMsg.ELicenseType.Subscription);
            LicensesLogic.SetNotNewStatusToAllLicensesForWhichWeShowPopupNotification(LicenseMsg.ELicenseType.LICENSE);
        }
        /// <summary>
        /// Do-not-remind on the evaluation popup touches only Evaluation items.
        /// </summary>
        private void _popUpNotificationLicensesEvaluation_OnDoNotRemindMeAgain(Object sender)
        {
            LicensesLogic.SetNotNewStatusToAllLicensesForWhichWeShowPopupNotification(LicenseMsg.ELicenseType.Evaluation);
        }

        /// <summary>
        /// Both types are marked read before the event is raised, so the Licenses tab refresh sees
        /// the new status.
        /// </summary>
        private void _popUpNotificationLicensesSubscription_OnSetReadStatus(Object sender)
        {
            LicensesLogic.SetReadStatusToAllLicensesForWhichWeShowPopupNotification(LicenseMsg.ELicenseType.Subscription);
            LicensesLogic.SetReadStatusToAllLicensesForWhichWeShowPopupNotification(LicenseMsg.ELicenseType.LICENSE);
            //update read status please on Licenses Tab
            InvokeOnUpdateReadStatusOnTab(TopTabPanel.TabName.Licenses);
        }
        /// <summary>
        /// Same order as the subscription handler: the Evaluation read status is written first,
        /// then the Licenses tab is told to refresh.
        /// </summary>
        private void _popUpNotificationLicensesEvaluation_OnSetReadStatus(Object sender)
        {
            LicensesLogic.SetReadStatusToAllLicensesForWhichWeShowPopupNotification(LicenseMsg.ELicenseType.Evaluation);
            //update read status please on Licenses Tab
            InvokeOnUpdateReadStatusOnTab(TopTabPanel.TabName.Licenses);
        }


        /// <summary>
        /// Passes null as sender, which the shared handler ignores.
        /// </summary>
        public void CloseAllPopups()
        {
            _popUpNotification_OnCloseAllPopup(null);
        }


        /// <summary>
        /// Maps a count to a tray icon: 1 to 9 pick their own numbered icon, while 0, negative
        /// numbers and anything above 9 fall through to the many icon.
        /// </summary>
        internal System.Drawing.Icon GetTrayIcon(int n)
        {
            switch (n)
            {
                case 1:
                    return (Properties.Resources.AppIcon1);
                case 2:
                    return (Properties.Resources.AppIcon2);
                case 3:
                    return (Properties.Resources.AppIcon3);
                case 4:
                    return (Properties.Resources.AppIcon4);
                case 5:
                    return (Properties.Resources.AppIcon5);
                case 6:
                    return (Properties.Resources.AppIcon6);
                case 7:
                    return (Properties.Resources.AppIcon7);
                case 8:
                    return (Properties.Resources.AppIcon8);
                case 9:
                    return (Properties.Resources.AppIcon9);
                default:
                    return (Properties.Resources.AppIconMany);
            }
        }

    }
}
