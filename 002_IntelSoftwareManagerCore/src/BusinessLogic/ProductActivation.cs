/*
 * Asks a licence's data provider to activate its product. The first active provider whose plugin
 * name matches the licence's provider name handles the call, and false comes back when no provider
 * matches.
 */
using Intel.SoftwareManager.Logging;
using Intel.SoftwareManager.Core.Data;

namespace Intel.SoftwareManager.Core.BusinessLogic
{
    public class ProductActivation
    {
        public bool ActivateProduct(LicenseMsg licenseMsg)
        {
            foreach (DataProvider.DataProvider dp in Core.DataProviderManager.DataProviderList)
            {
                if (dp.IsActive && (dp.DataProviderPlugin.Name == licenseMsg.DataProviderName))
                {
                    return dp.DataProviderPlugin.ActivateProduct(licenseMsg.Id);
                }
            }

            return false;
        }
    }
}
