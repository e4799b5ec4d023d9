/*
 * Copies user and application settings into the shared Core state and registers the program to
 * start at Windows logon, and it holds process-wide static references (tray notifications, usage
 * info, refresh tasks, command line, main form) that other code reads and assigns.
 * GetDefaultDownloadLocation expands placeholder tags in the configured path; InitCoreDllSettings
 * calls it once and also parses three semicolon-separated notification lists. SetupISMAutoRun
 * writes a per-user Run registry value, trying install locations in turn.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Intel.SoftwareManager.Core;
using Intel.SoftwareManager.Tasks;

using Intel.SoftwareManager.Tools;
using Intel.SoftwareManager.Properties;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Security.Principal;

namespace Intel.SoftwareManager
{
    public static class Kernel
    {
        #region Default Download Location Constants

        /// <summary>
        /// Placeholders matched literally and case-sensitively by string.Replace inside the
        /// configured download location.
        /// </summary>
        private const string TagProgramfiles = "[PROGRAMFILES]";
        private const string TagMydocuments = "[MYDOCUMENTS]";
        private const string TagDownloads = "[DOWNLOADS]";

        #endregion

        /// <summary>
        /// Null until assigned by other code, so readers must check for null before use.
        /// </summary>
        public static SystemTrayNotificationManager SystemTrayNotificationManager = null;

        public static ISMUsageInfo ISMUsageInfo = new ISMUsageInfo();

        public static RefreshTaskManager RefreshTaskManager = new RefreshTaskManager();

        public static CmdLine CmdLine = null;

        public static MainForm MainForm = null;

        /// <summary>
        /// Holds DateTime.MinValue until something assigns it.
        /// </summary>
        public static DateTime LastUpdateLicenseMessagesDate;

        /// <summary>
        /// Get the default download location from the user configuration, tags substitutions are already done
        /// </summary>
        /// <returns>Default Download Location</returns>
        public static string GetDefaultDownloadLocation()
        {
            string strDefaultDownloadLocation = UserConfig.Default.DefaultDownloadLocation;

            // replace tags
            string strProgramFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            strDefaultDownloadLocation = strDefaultDownloadLocation.Replace(TagProgramfiles, strProgramFiles);
            string strMyDocuments = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // When the Personal folder resolves to an empty string, the USERPROFILE environment
            // value is used for the tag instead.
            if (strMyDocuments == "")
            {
                strMyDocuments = Environment.GetEnvironmentVariable("USERPROFILE");
            }
            strDefaultDownloadLocation = strDefaultDownloadLocation.Replace(TagMydocuments, strMyDocuments);
            // Whatever path Tools.GetKnownFolderPath returns for this known-folder identifier
            // replaces the [DOWNLOADS] tag.
            string downloadsFolder = Tools.Tools.GetKnownFolderPath("{374DE290-123F-4565-9164-39C4925E467B}");
            strDefaultDownloadLocation = strDefaultDownloadLocation.Replace(TagDownloads, downloadsFolder);

            return strDefaultDownloadLocation;
        }

        public static void InitCoreDllSettings()
        {
            string[] slst;
            List<int> ilst;

            //Read notifications for subscription-Expiry from App.config
            string NotificationFOOSE = Settings.Default.NotificationFrequencyOfSubscriptionExpiry;
            // Each entry is parsed on its own: "30;7;1" gives [30, 7, 1], while "30;;x" gives [30]
            // because the empty and non-numeric entries throw and are skipped; order and
            // duplicates are kept.
            slst = NotificationFOOSE.Split(';');
            ilst = new List<int>();
            foreach (string s in slst)
            {
                try
                {
                    ilst.Add(Int32.Parse(s));
                }
                catch {}
            }
            // A new list instance is assigned each time, so this call replaces rather than extends
            // any earlier values.
            Core.Core.NotificationFrequencyOfSubscriptionExpiry = ilst;

            //Read notifications for evaluation-Expiry from App.config
            string NotificationFOEE = Settings.Default.NotificationFrequencyOfEvalExpiry;
            slst = NotificationFOEE.Split(';');
            ilst = new List<int>();
            foreach (string s in slst)
            {
                try
                {
                    ilst.Add(Int32.Parse(s));
                }
                catch { }
            }
            Core.Core.NotificationFrequencyOfEvalExpiry = ilst;

            //Read notifications for subscription-TLL-Expiry from App.config
            string NotificationFOSTE = Settings.Default.NotificationFrequencyOfSubscriptionTLLExpiry;
            slst = NotificationFOSTE.Split(';');
            ilst = new List<int>();
            foreach (string s in slst)
            {
                try
                {
                    ilst.Add(Int32.Parse(s));
                }
                catch { }
            }
            Core.Core.NotificationFrequencyOfSubscriptionTLLExpiry = ilst;

            //Read Max-Number of allowded parallel downloads from App.config
            Core.Core.MaxAllowedDownloadsNumber = Settings.Default.MaxAllowedDownloadsNumber;

            //Read the default download location
            Core.Core.DefaultDownloadLocation = GetDefaultDownloadLocation();

            //Read the maximum number of records that should be kept in history.
            Core.Core.MaxHistoryRecordsNumber = Settings.Default.MaxHistoryRecordsNumber;
        }

        /// <summary>
        /// Setup ISM to be launched after each windows logon.
        /// </summary>
        /// <returns>
        /// Always true; errors are logged.
        /// </returns>
        public static bool SetupISMAutoRun()
        {
            try
            {
                // CreateSubKey opens the Run key when it exists or creates it, with write access.
                Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run");
                if (rk != null)
                {
                    string ismInstallDirPath = ISMWorkCopyManager.GetISMInstallDir(false);
                    // The first candidate is GetISMInstallDir(false) with the executable name
                    // appended; if no file is there, GetISMInstallDir(true) is tried next.
                    ismInstallDirPath += "\\ism2.exe";

                    if (!File.Exists(ismInstallDirPath))
                    {
                        ismInstallDirPath = ISMWorkCopyManager.GetISMInstallDir(true);
                        ismInstallDirPath += "\\ism2.exe";
                    }

                    //In ISM installer, user has option "Do NOT Launch ISM AFTER each Windows logon".
                    //Handling this Option's Entry in the Silent Mode.
                    if (!File.Exists(ismInstallDirPath))
                    {
                        // When neither install directory holds the executable, the path of the
                        // running process is registered instead.
                        ismInstallDirPath = Application.ExecutablePath;
                    }

                    // The path is quoted so spaces survive, and "--action intray" is passed at
                    // logon; an existing "ISM" value is overwritten.
                    rk.SetValue("ISM", "\"" + ismInstallDirPath + "\" " + "--action intray", Microsoft.Win32.RegistryValueKind.String);
                    rk.Close();
                }

                Logging.Log.LogMessage("Setup ISM for Auto Run for current user");
            }
            catch (System.Exception ex)
            {
                Logging.Log.LogError("Error during Setup ISM for Auto Run: " + ex.Message);
            }

            // Callers cannot detect failure from the result; any exception is only logged above.
            return true;
        }
    }
}
