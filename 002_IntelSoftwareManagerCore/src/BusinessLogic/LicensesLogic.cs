using Intel.SoftwareManager.Core.Data;

namespace Intel.SoftwareManager.Core.BusinessLogic
{
    public class LicensesLogic
    {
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
    }
}
