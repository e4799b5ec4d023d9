/*
 * Holds the user's update-check schedule, last check dates, download location and balloon
 * switches, and saves them as XML through XmlSerializer. Only the public read/write properties are
 * written and read, so every field has a matching property. Load deserializes into a fresh
 * instance built by the constructor, then copies that instance's fields over this one. Default
 * starts with constructor values until Load is called on it.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Intel.SoftwareManager.Core.LocalStore;
using Intel.SoftwareManager.Logging;
using Intel.SoftwareManager.Tasks;

namespace Intel.SoftwareManager
{
    /// <summary>
    /// The user's own settings, kept in a file per user beside the local store. Load and Save may
    /// be called any number of times; they log failures and never throw, and a missing or broken
    /// file leaves the values as they are.
    /// </summary>
    public class UserConfig
    {
        private const string UserConfigFilename = "user_config_20.xml";

        /// <summary>
        /// This is a settable static field, so replacing it changes the instance that every later
        /// reader of UserConfig.Default sees. It starts with constructor values, not file values.
        /// </summary>
        public static UserConfig Default = new UserConfig();

        private ECheckingForUpdateMode _checkingForUpdateMode;
        private ECheckingForUpdateAutoMode _checkingForUpdateAutoMode;
        private DateTime _lastCheckForUpdateDate;
        private DateTime _lastSuccessfulCheckForUpdateDate;
        private string _defaultDownloadLocation;
        private bool _disablePopupBalloonNotificationForUpdates;
        private bool _disablePopupBalloonNotificationForLicenses;

        /// <summary>
        /// XmlSerializer calls this parameterless constructor on Load, so an element missing from
        /// the file gets the default set here, not the value this instance had. For example, a file
        /// without LastCheckForUpdateDate resets that date to DateTime.MinValue.
        /// </summary>
        public UserConfig()
        {
            _checkingForUpdateMode = ECheckingForUpdateMode.Automatically;
            _checkingForUpdateAutoMode = ECheckingForUpdateAutoMode.EveryDay;
            // DateTime.MinValue means never
            _lastCheckForUpdateDate = DateTime.MinValue;
            _lastSuccessfulCheckForUpdateDate = DateTime.MinValue;
            // Kernel.GetDefaultDownloadLocation replaces the tag
            _defaultDownloadLocation = "[DOWNLOADS]";
            _disablePopupBalloonNotificationForUpdates = false;
            _disablePopupBalloonNotificationForLicenses = false;
        }

        #region Properties -------------------------------------------------

        /// <summary>
        /// XmlSerializer writes and reads the settings only through these public properties, each a
        /// plain pass-through with no checks. A property without a setter would drop out of the
        /// file.
        /// </summary>
        public ECheckingForUpdateMode CheckingForUpdateMode
        {
            get { return _checkingForUpdateMode; }
            set { _checkingForUpdateMode = value; }
        }

        public ECheckingForUpdateAutoMode CheckingForUpdateAutoMode
        {
            get { return _checkingForUpdateAutoMode; }
            set { _checkingForUpdateAutoMode = value; }
        }

        public DateTime LastCheckForUpdateDate
        {
            get { return _lastCheckForUpdateDate; }
            set { _lastCheckForUpdateDate = value; }
        }

        public DateTime LastSuccessfulCheckForUpdateDate
        {
            get { return _lastSuccessfulCheckForUpdateDate; }
            set { _lastSuccessfulCheckForUpdateDate = value; }
        }

        /// <summary>
        /// A folder, or a template with [PROGRAMFILES], [MYDOCUMENTS] or [DOWNLOADS]
        /// </summary>
        public string DefaultDownloadLocation
        {
            get { return _defaultDownloadLocation; }
            set { _defaultDownloadLocation = value; }
        }

        public bool DisablePopupBalloonNotificationForUpdates
        {
            get { return _disablePopupBalloonNotificationForUpdates; }
            set { _disablePopupBalloonNotificationForUpdates = value; }
        }

        public bool DisablePopupBalloonNotificationForLicenses
        {
            get { return _disablePopupBalloonNotificationForLicenses; }
            set { _disablePopupBalloonNotificationForLicenses = value; }
        }

        #endregion ---------------------------------------------------------

        public void Load()
        {
            try
            {
                string fileName = GetUserConfigFileName();
                // A missing file is not an error: nothing is logged and the current values stay.
                if (File.Exists(fileName))
                {
                    UserConfig userConfig;
                    using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    {
                        // Deserialize returns a separate instance, and the copies below move its
                        // values into this one, so code holding a reference to this object sees
                        // the loaded values.
                        userConfig = (UserConfig)new XmlSerializer(typeof(UserConfig)).Deserialize(fs);
                    }
                    _checkingForUpdateMode = userConfig._checkingForUpdateMode;
                    _checkingForUpdateAutoMode = userConfig._checkingForUpdateAutoMode;
                    _lastCheckForUpdateDate = userConfig._lastCheckForUpdateDate;
                    _lastSuccessfulCheckForUpdateDate = userConfig._lastSuccessfulCheckForUpdateDate;
                    // an empty element would read back as "", never as null
                    _defaultDownloadLocation = userConfig._defaultDownloadLocation;
                    _disablePopupBalloonNotificationForUpdates = userConfig._disablePopupBalloonNotificationForUpdates;
                    _disablePopupBalloonNotificationForLicenses = userConfig._disablePopupBalloonNotificationForLicenses;
                }
            }
            catch (Exception ex)
            {
                Log.LogError("Error during reading User Config : " + ex.Message);
            }
        }

        public void Save()
        {
            try
            {
                // FileMode.Create makes a new file or truncates the old one, so each Save replaces
                // the whole file. If the per-user folder does not exist, the stream throws and the
                // error is only logged.
                using (FileStream fs = new FileStream(GetUserConfigFileName(), FileMode.Create, FileAccess.Write))
                {
                    new XmlSerializer(typeof(UserConfig)).Serialize(fs, this);
                }
            }
            catch (Exception ex)
            {
                Log.LogError("Error during writing User Config : " + ex.Message);
            }
        }

        private static string GetUserConfigFileName()
        {
            // Load and Save both build the path here, so they use the same file inside the folder
            // that LocalStoreDataManager.GetPerUserAppDataLocation returns.
            return Path.Combine(LocalStoreDataManager.GetPerUserAppDataLocation(), UserConfigFilename);
        }
    }
}
