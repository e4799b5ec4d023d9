using System.Configuration;

namespace Intel.SoftwareManager.Properties
{
    //application settings, values in ism2.exe.config
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Days before a subscription's expiry on which its warning popup is shown, ';'-separated.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("3;2;1")]
        public string NotificationFrequencyOfSubscriptionExpiry
        {
            get { return (string)this["NotificationFrequencyOfSubscriptionExpiry"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("3;2;1")]
        public string NotificationFrequencyOfEvalExpiry
        {
            get { return (string)this["NotificationFrequencyOfEvalExpiry"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("3;2;1")]
        public string NotificationFrequencyOfSubscriptionTLLExpiry
        {
            get { return (string)this["NotificationFrequencyOfSubscriptionTLLExpiry"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("3")]
        public int MaxAllowedDownloadsNumber
        {
            get { return (int)this["MaxAllowedDownloadsNumber"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("100")]
        public int MaxHistoryRecordsNumber
        {
            get { return (int)this["MaxHistoryRecordsNumber"]; }
        }
    }
}
