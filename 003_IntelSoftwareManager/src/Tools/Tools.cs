using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.Threading;
using Intel.SoftwareManager.Logging;

namespace Intel.SoftwareManager.Tools
{
    //system helpers for the manager (no Windows-only calls, so they work under Mono too)
    public static class Tools
    {
        /// <summary>
        /// Known folder id of the user's Downloads folder.
        /// </summary>
        private const string DownloadsFolderId = "{374DE290-123F-4565-9164-39C4925E467B}";

        public enum ValidatePathStatus
        {
            Ok,
            NoPermissions,
            PathTooLong,
            InvalidPath
        }

        //return "DOMAIN\user" of the process owner; the agent's helper is the one implementation
        public static string GetOwnerByProcessID(int pid)
        {
            return Intel.RemoteMonitoring.Tools.Tools.GetOwnerByProcessID(pid);
        }

        /// <summary>
        /// Only the Downloads folder is known: it is the Downloads folder of the user profile
        /// (~/Downloads under Mono). Any other id gives "".
        /// </summary>
        public static string GetKnownFolderPath(string knownFolderId)
        {
            if (knownFolderId.ToUpper() == DownloadsFolderId)
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
            }
            return "";
        }

        /// <summary>
        /// Waits until a network connection is available, the timeout has passed or the worker is
        /// asked to cancel; the caller checks CancellationPending itself.
        /// </summary>
        public static void WaitForInternetConnection(int timeoutMs, BackgroundWorker worker, DoWorkEventArgs e)
        {
            DateTime endTime = DateTime.Now.AddMilliseconds(timeoutMs);
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                Log.LogWarning("No network connection, waiting for it");
            }
            while (!NetworkInterface.GetIsNetworkAvailable() && DateTime.Now < endTime)
            {
                if (worker != null && worker.CancellationPending)
                {
                    return;
                }
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Copies the folder with all its files and subfolders, overwriting files that exist.
        /// Returns false, and logs, on the first failure.
        /// </summary>
        public static bool DirectoryCopy(string sourceDirName, string destDirName)
        {
            try
            {
                if (!Directory.Exists(destDirName))
                {
                    Directory.CreateDirectory(destDirName);
                }
                foreach (string file in Directory.GetFiles(sourceDirName))
                {
                    File.Copy(file, Path.Combine(destDirName, Path.GetFileName(file)), true);
                }
                foreach (string dir in Directory.GetDirectories(sourceDirName))
                {
                    if (!DirectoryCopy(dir, Path.Combine(destDirName, Path.GetFileName(dir))))
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError("DirectoryCopy from '" + sourceDirName + "' to '" + destDirName + "' Exception: " + ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Kills every process of that name (the exe name without ".exe"); failures are logged.
        /// On Unix a program run as "mono NAME.exe" is named after mono, so the command lines
        /// are read too.
        /// </summary>
        public static void KillAllProcessByName(string processName)
        {
            List<Process> processes = new List<Process>(Process.GetProcessesByName(processName));
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                foreach (Process process in Process.GetProcesses())
                {
                    try
                    {
                        foreach (string arg in File.ReadAllText("/proc/" + process.Id + "/cmdline").Split('\0'))
                        {
                            if (string.Equals(Path.GetFileName(arg), processName + ".exe", StringComparison.OrdinalIgnoreCase))
                            {
                                processes.Add(process);
                                break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // the process ended meanwhile
                    }
                }
            }
            foreach (Process process in processes)
            {
                try
                {
                    Log.LogMessage("Kill process: " + processName + " (" + process.Id + ")");
                    process.Kill();
                }
                catch (Exception ex)
                {
                    Log.LogError("KillAllProcessByName Exception: " + ex.Message);
                }
            }
        }

        public static void OpenUrlByDefaultWebBrowser(string url)
        {
            try
            {
                // Mono does not hand a URL to the desktop; xdg-open does
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                    Process.Start("xdg-open", "\"" + url + "\"");
                else
                    Process.Start(url);
            }
            catch (Exception ex)
            {
                Log.LogError("Cannot open url '" + url + "': " + ex.Message);
            }
        }

        /// <summary>
        /// Creates the folder when it is missing, then writes and deletes a test file in it.
        /// </summary>
        public static ValidatePathStatus IsRWPermissionsAvailableForDirectory(string path)
        {
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                string testFile = Path.Combine(path, Path.GetRandomFileName());
                File.WriteAllText(testFile, "");
                File.Delete(testFile);
            }
            catch (PathTooLongException)
            {
                return ValidatePathStatus.PathTooLong;
            }
            catch (UnauthorizedAccessException)
            {
                return ValidatePathStatus.NoPermissions;
            }
            catch (Exception ex)
            {
                Log.LogWarning("IsRWPermissionsAvailableForDirectory '" + path + "' Exception: " + ex.Message);
                return ValidatePathStatus.InvalidPath;
            }
            return ValidatePathStatus.Ok;
        }

        /// <summary>
        /// The free space is that of the drive (mount point) holding the folder, the longest
        /// root that starts the full path. When it cannot be found the check passes with 0
        /// available, so the download itself reports a full disk.
        /// </summary>
        public static bool VerifyRequiredDiskSpace(string path, double requiredBytes, out double availableBytes)
        {
            availableBytes = 0;
            try
            {
                string fullPath = Path.GetFullPath(path);
                DriveInfo drive = null;
                foreach (DriveInfo d in DriveInfo.GetDrives())
                {
                    string root = d.RootDirectory.FullName;
                    if (fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase)
                        && (drive == null || root.Length > drive.RootDirectory.FullName.Length))
                    {
                        drive = d;
                    }
                }
                if (drive == null)
                {
                    Log.LogWarning("VerifyRequiredDiskSpace: no drive found for " + path);
                    return true;
                }
                availableBytes = drive.AvailableFreeSpace;
            }
            catch (Exception ex)
            {
                Log.LogWarning("VerifyRequiredDiskSpace '" + path + "' Exception: " + ex.Message);
                return true;
            }
            return availableBytes >= requiredBytes;
        }

        public static string MakeNoRequiredFreeDiskSpaceMessage(string path, double requiredBytes, double availableBytes)
        {
            return string.Format(Properties.Resources.not_enough_free_disk_space, path,
                Core.Tools.Tools.ConvertBytesToGMKstring(requiredBytes),
                Core.Tools.Tools.ConvertBytesToGMKstring(availableBytes));
        }
    }
}
