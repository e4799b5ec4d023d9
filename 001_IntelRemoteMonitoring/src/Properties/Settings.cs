/*
 * Read-only, application-scoped settings for the agent. Values come from the executable's config
 * file, and each DefaultSettingValue attribute applies when the file has no entry.
 */
using System.Configuration;

namespace Intel.RemoteMonitoring.Properties
{
    //application settings, values in intelremotemonagent.exe.config
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the one shared instance so calls from several threads are serialized.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("http://127.0.0.1:8085/events/{0}")]
        public string server_url
        {
            get { return (string)this["server_url"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("3")]
        public int number_allowed_errors
        {
            get { return (int)this["number_allowed_errors"]; }
        }
    }
}
