/*
 * Holds process-wide static state shared across the core: the data provider manager, the download
 * and install manager, the overall progress manager, and a set of default settings. All of these
 * are plain public static fields, so any code can read or replace them at any time.
 */
using System.Collections.Generic;

namespace Intel.SoftwareManager.Core
{
    public class Core
    {
        /// <summary>
        /// DownloadsLogic and ProductActivation search this instance's DataProviderList. They find
        /// nothing until LoadDataProviders has filled it.
        /// </summary>
        public static Intel.SoftwareManager.Core.DataProvider.DataProviderManager DataProviderManager =
            new Intel.SoftwareManager.Core.DataProvider.DataProviderManager();

        public static Intel.SoftwareManager.Core.Downloader.DownloadAndInstallManager DownloadAndInstallManager = 
            new Intel.SoftwareManager.Core.Downloader.DownloadAndInstallManager();

        public static Intel.SoftwareManager.Core.Downloader.OverallProgressManager OverallProgressManager = 
            new Intel.SoftwareManager.Core.Downloader.OverallProgressManager();

        /// <summary>
        /// The lists hold 3, 2, 1; their use and units are outside this class.
        /// </summary>
        public static List<int> NotificationFrequencyOfSubscriptionExpiry = new List<int>(new int[] {3, 2, 1});
        public static List<int> NotificationFrequencyOfEvalExpiry = new List<int>(new int[] {3, 2, 1});
        public static List<int> NotificationFrequencyOfSubscriptionTLLExpiry = new List<int>(new int[] {3, 2, 1});

        public static int MaxAllowedDownloadsNumber = 3;
        public static string DefaultDownloadLocation = "";

        public static int MaxHistoryRecordsNumber = 100;

        public static bool IsReturnFromPowerModesResume = false;
    }
}
