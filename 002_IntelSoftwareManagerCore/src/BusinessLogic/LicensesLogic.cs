using System;
using Intel.SoftwareManager.Core.Data;

using Intel.SoftwareManager.Core.LocalStore;

namespace Intel.SoftwareManager.Core.BusinessLogic
{
    public class LicensesLogic
    {
        /// <summary>
        /// What the licence popups show: one part for subscription and licence licences, which
        /// share a popup, and one for evaluations. The single values are those of the first
        /// licence of each part; an end date of DateTime.MaxValue means none.
        /// </summary>
        public struct SLicensePopupNotification
        {
            public int SubscriptionLicensesCount;
            public LicenseMsg.ELicenseType SubscriptionLicenseType;
            public LicenseMsg.ELicenseExpirationStatus SubscriptionLicenseExpirationStatus;
            public DateTime SubscriptionLicenseExpirationEndDate;
            public string SubscriptionLicensesSupportType;
            public string SubscriptionProductName;
            public string SubscriptionProductVersion;
            public string SubscriptionRenewUrl;

            public int EvaluationLicensesCount;
            public LicenseMsg.ELicenseExpirationStatus EvaluationLicenseExpirationStatus;
            public DateTime EvaluationLicenseExpirationEndDate;
            public string EvaluationProductName;
            public string EvaluationRenewUrl;
        }

        /// <summary>
        /// Counts licences whose expiration status is not Ok and whose popup flag is set. The out
        /// value is the first such licence, or null when the count is zero. Unlike the update
        /// counters, the flags are left unchanged.
        /// </summary>
        public static int GetNewLicensesCount(out LicenseMsg licenseMsg)
        {
            licenseMsg = null;
            int newLicensesCount = 0;
            foreach (LicenseMsg tmpLicenseMsg in DataManager.DefaultDataManager.ListLicenseMsg)
            {
                if ((tmpLicenseMsg.LicenseExpirationStatus != LicenseMsg.ELicenseExpirationStatus.Ok)
                    && tmpLicenseMsg.ShowPopupNotification)
                {
                    if (licenseMsg == null)
                    {
                        licenseMsg = tmpLicenseMsg;
                    }
                    newLicensesCount++;
                }
            }

            return newLicensesCount;
        }

        /// <summary>
        /// Same rule as GetNewLicensesCount, limited to one licence type.
        /// </summary>
        public static int GetNewLicensesCount(LicenseMsg.ELicenseType licenseType)
        {
            int newLicensesCount = 0;
            foreach (LicenseMsg licenseMsg in DataManager.DefaultDataManager.ListLicenseMsg)
            {
                if (IsLicenseForPopupNotification(licenseMsg, licenseType))
                    newLicensesCount++;
            }

            return newLicensesCount;
        }

        /// <summary>
        /// Counts every licence of the list whose read flag is not set.
        /// </summary>
        public static int GetUnreadLicensesCount()
        {
            int unreadLicensesCount = 0;
            foreach (LicenseMsg licenseMsg in DataManager.DefaultDataManager.ListLicenseMsg)
            {
                if (!licenseMsg.IsRead)
                    unreadLicensesCount++;
            }

            return unreadLicensesCount;
        }

        /// <summary>
        /// Returns false, and saves nothing, when the state is unchanged. The in-memory flag is
        /// always updated, but it is persisted only when a stored row exists for this provider and
        /// licence id.
        /// </summary>
        public static bool SetReadStatus(LicenseMsg licenseMsg, bool isReaded)
        {
            if (licenseMsg.IsRead == isReaded)
                return false;

            licenseMsg.IsRead = isReaded;

            DataSetLocalStore.LicensesRow row = LocalStoreDataManager.Default.DataSetLocalStore.Licenses.FindBydata_providerlicense_id(licenseMsg.DataProviderName, licenseMsg.Id);
            if (row != null)
            {
                row.is_read = licenseMsg.IsRead;

                LocalStoreDataManager.Default.SaveLocalStore();
            }

            return true;
        }

        /// <summary>
        /// Gathers the licences counted by GetNewLicensesCount for the two popups. The core's
        /// licence data has no support type, so SubscriptionLicensesSupportType stays empty.
        /// </summary>
        public static SLicensePopupNotification GetNewLicenseDataForPopupNotification()
        {
            SLicensePopupNotification ntf = new SLicensePopupNotification();
            ntf.SubscriptionLicensesSupportType = "";
            foreach (LicenseMsg licenseMsg in DataManager.DefaultDataManager.ListLicenseMsg)
            {
                if (IsLicenseForPopupNotification(licenseMsg, LicenseMsg.ELicenseType.Subscription)
                    || IsLicenseForPopupNotification(licenseMsg, LicenseMsg.ELicenseType.LICENSE))
                {
                    if (ntf.SubscriptionLicensesCount == 0)
                    {
                        ntf.SubscriptionLicenseType = licenseMsg.LicenseType;
                        ntf.SubscriptionLicenseExpirationStatus = licenseMsg.LicenseExpirationStatus;
                        ntf.SubscriptionLicenseExpirationEndDate = licenseMsg.LicenseExpirationEndDate;
                        GetProductNameAndVersion(licenseMsg, out ntf.SubscriptionProductName, out ntf.SubscriptionProductVersion);
                        ntf.SubscriptionRenewUrl = licenseMsg.LicenseRenewURL;
                    }
                    ntf.SubscriptionLicensesCount++;
                }
                if (IsLicenseForPopupNotification(licenseMsg, LicenseMsg.ELicenseType.Evaluation))
                {
                    if (ntf.EvaluationLicensesCount == 0)
                    {
                        string productVersion;
                        ntf.EvaluationLicenseExpirationStatus = licenseMsg.LicenseExpirationStatus;
                        ntf.EvaluationLicenseExpirationEndDate = licenseMsg.LicenseExpirationEndDate;
                        GetProductNameAndVersion(licenseMsg, out ntf.EvaluationProductName, out productVersion);
                        ntf.EvaluationRenewUrl = licenseMsg.LicenseRenewURL;
                    }
                    ntf.EvaluationLicensesCount++;
                }
            }

            return ntf;
        }

        /// <summary>
        /// Records today as the day the popup was shown for these licences, so a refresh later the
        /// same day does not show it again while their status stays the same.
        /// </summary>
        public static void SetShowDateToAllLicensesForWhichWeShowPopupNotification(LicenseMsg.ELicenseType licenseType)
        {
            foreach (LicenseMsg licenseMsg in DataManager.DefaultDataManager.ListLicenseMsg)
            {
                if (IsLicenseForPopupNotification(licenseMsg, licenseType))
                {
                    DataSetLocalStore.LicensesRow row = LocalStoreDataManager.Default.DataSetLocalStore.Licenses.FindBydata_providerlicense_id(licenseMsg.DataProviderName, licenseMsg.Id);
                    if (row != null)
                    {
                        row.show_date = DateTime.Now;
                    }
                }
            }

            LocalStoreDataManager.Default.SaveLocalStore();
        }

        /// <summary>
        /// "Do not remind me again": the licences are no longer new, and no popup is shown for them
        /// while their status stays the same.
        /// </summary>
        public static void SetNotNewStatusToAllLicensesForWhichWeShowPopupNotification(LicenseMsg.ELicenseType licenseType)
        {
            foreach (LicenseMsg licenseMsg in DataManager.DefaultDataManager.ListLicenseMsg)
            {
                if (IsLicenseForPopupNotification(licenseMsg, licenseType))
                {
                    licenseMsg.IsNew = false;
                    DataSetLocalStore.LicensesRow row = LocalStoreDataManager.Default.DataSetLocalStore.Licenses.FindBydata_providerlicense_id(licenseMsg.DataProviderName, licenseMsg.Id);
                    if (row != null)
                    {
                        row.is_new = licenseMsg.IsNew;
                    }
                }
            }

            LocalStoreDataManager.Default.SaveLocalStore();
        }

        public static void SetReadStatusToAllLicensesForWhichWeShowPopupNotification(LicenseMsg.ELicenseType licenseType)
        {
            foreach (LicenseMsg licenseMsg in DataManager.DefaultDataManager.ListLicenseMsg)
            {
                if (IsLicenseForPopupNotification(licenseMsg, licenseType))
                {
                    licenseMsg.IsRead = true;
                    DataSetLocalStore.LicensesRow row = LocalStoreDataManager.Default.DataSetLocalStore.Licenses.FindBydata_providerlicense_id(licenseMsg.DataProviderName, licenseMsg.Id);
                    if (row != null)
                    {
                        row.is_read = licenseMsg.IsRead;
                    }
                }
            }

            LocalStoreDataManager.Default.SaveLocalStore();
        }

        /// <summary>
        /// The licences the popups are about: of the given type, status not Ok, popup flag set.
        /// </summary>
        private static bool IsLicenseForPopupNotification(LicenseMsg licenseMsg, LicenseMsg.ELicenseType licenseType)
        {
            return (licenseMsg.LicenseType == licenseType)
                && (licenseMsg.LicenseExpirationStatus != LicenseMsg.ELicenseExpirationStatus.Ok)
                && licenseMsg.ShowPopupNotification;
        }

        /// <summary>
        /// Both are empty when the licence's product is not in the product list.
        /// </summary>
        private static void GetProductNameAndVersion(LicenseMsg licenseMsg, out string productName, out string productVersion)
        {
            productName = "";
            productVersion = "";
            foreach (Product product in DataManager.DefaultDataManager.ListProducts)
            {
                if ((product.DataProviderName == licenseMsg.DataProviderName) && (product.Id == licenseMsg.ProductId))
                {
                    productName = product.ProductName;
                    productVersion = product.ProductVersion;
                    break;
                }
            }
        }
    }
}
