/*
 * Tracks one update through download, validation and install. It wraps an UpdateMsg and owns an
 * UpdateDownloader and an UpdateInstaller, whose progress and finish events it subscribes to in
 * the constructor. It turns those events into its own EDownloadAndInstallMode state and raises
 * them again, tagged with the provider name and update id. Callers run PrepareDownloader before
 * downloading, PrepareInstaller before installing, and ClearMemoryLinks when done. For an online
 * upgrade, a validated main file is used to fetch a download list of extra files; the finish event
 * is held back until those files finish too.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Intel.SoftwareManager.Core.Downloader;
using Intel.SoftwareManager.Logging;
using Intel.SoftwareManager.Core.BusinessLogic;
using Intel.SoftwareManager.Core.Downloader.Upgrade;

namespace Intel.SoftwareManager.Core.Data
{
    /// <summary>
    /// One instance per update. The mode fields below are only changed by the handlers and prepare
    /// methods here or by callers through the public setters, so callers must keep them consistent.
    /// </summary>
    public class Download
    {
        /// <summary>
        /// Each public delegate passes the provider name and update id first, so one subscriber can
        /// serve many Download instances and still tell them apart.
        /// </summary>
        public delegate void InstallFinished(string dataProviderName, string updateId, 
            UpdateInstaller.EInstallFinish status);
        public delegate void DownloadProgressChanged(
            string dataProviderName, string updateId, FileDownloader.DownloadProgressEventArgs data);
        public delegate void DownloadFinished(string dataProviderName, string updateId, 
            FileDownloader.EDownloadFinish status);
        public delegate void DownloadingModeSubStateChanged(string dataProviderName, string updateId);

        /// <summary>
        /// Source of the URLs, file names, checksums and command lines; read at each call, so
        /// replacing it affects later prepares and event ids.
        /// </summary>
        private UpdateMsg _updateMsg;
        private UpdateDownloader _downloader;
        private UpdateInstaller _installer;
        private EDownloadAndInstallMode _downloadAndInstallMode;
        private EDownloadingModeSubState _downloadingModeSubState; // filled when _downloadAndInstallMode == Downloading
        private EUpdateMode _updateMode;
        private EUpdateUpgradeType _updateUpgradeType;
        /// <summary>
        /// Percent value: reset to 0 by a non-resume PrepareDownloader, copied from downloader
        /// progress while Downloading, and forced to 100 once the download counts as complete.
        /// </summary>
        private double _downloadingProgress;
        /// <summary>
        /// Full local path of the main file, set by PrepareDownloader; it is the file that is
        /// checksum-validated, the full-image installer path, and the base for the online
        /// extra-files folder.
        /// </summary>
        private string _downloadLocalFile;
        /// <summary>
        /// Only key used by ComparetDownloadListByTitleAndUpdateDependency, compared
        /// case-insensitively.
        /// </summary>
        private string _sortField;
        // upgrade info
        private string _updateUpgradeInstallerFileName;
        private string _updateUpgradeInstallerCommandLine;
        /// <summary>
        /// False while the main file is downloading and true once extra files are queued, so the
        /// next Success finish is treated as the end of the extra files and is not validated again.
        /// </summary>
        private bool _updateUpgradeDownloadingAdditionalFiles;

        /// <summary>
        /// Overall lifecycle state; the finish handlers move it between ReadyToDownload,
        /// Downloading, Downloaded, Installed and Error.
        /// </summary>
        public enum EDownloadAndInstallMode
        {
            ReadyToDownload = 0,
            Downloading,
            Paused,
            PausedByApp,
            Downloaded,
            Installing,
            Installed,
            InDownloadQueue,
            InInstallQueue,
            Error
        }
        /// <summary>
        /// Finer detail shown only while in Downloading: checking the checksum or asking for the
        /// online file list.
        /// </summary>
        public enum EDownloadingModeSubState
        {
            None = 0,
            FileValidation,
            DownloadListRequesting
        }
        /// <summary>
        /// FullDownload installs the full image; Upgrade may use either the full-image or the
        /// online installer, chosen by EUpdateUpgradeType.
        /// </summary>
        public enum EUpdateMode
        {
            FullDownload = 0,
            Upgrade
        }
        public enum EUpdateUpgradeType
        {
            FullImageInstaller = 0,
            OnLineInstaller
        }

        public event InstallFinished OnInstallFinished;
        /// <summary>
        /// Each Invoke method copies the event to a local first, so a handler removed on another
        /// thread between the null check and the call cannot cause a null call.
        /// </summary>
        public void InvokeOnInstallFinished(UpdateInstaller.EInstallFinish status)
        {
            InstallFinished ev = OnInstallFinished;
            if (null != ev)
            {
                ev(UpdateMsg.DataProviderName, UpdateMsg.Id, status);
            }
        }
        public event DownloadProgressChanged OnDownloadProgressChanged;
        public void InvokeOnDownloadProgressChanged(FileDownloader.DownloadProgressEventArgs data)
        {
            DownloadProgressChanged ev = OnDownloadProgressChanged;
            if (null != ev)
            {
                ev(UpdateMsg.DataProviderName, UpdateMsg.Id, data);
            }
        }
        public event DownloadFinished OnDownloadFinished;
        public void InvokeOnDownloadFinished(FileDownloader.EDownloadFinish status)
        {
            DownloadFinished ev = OnDownloadFinished;
            if (null != ev)
            {
                ev(UpdateMsg.DataProviderName, UpdateMsg.Id, status);
            }
        }
        public event DownloadingModeSubStateChanged OnDownloadingModeSubStateChanged;
        public void InvokeOnDownloadingModeSubStateChanged()
        {
            DownloadingModeSubStateChanged ev = OnDownloadingModeSubStateChanged;
            if (null != ev)
            {
                ev(UpdateMsg.DataProviderName, UpdateMsg.Id);
            }
        }

        /// <summary>
        /// Starts in ReadyToDownload with FullDownload, zero progress and empty strings, so path
        /// checks that compare with "" work before any prepare call.
        /// </summary>
        public Download(UpdateMsg updateMsg)
        {
            _updateMsg = updateMsg;

            _downloadAndInstallMode = EDownloadAndInstallMode.ReadyToDownload;
            _downloadingModeSubState = EDownloadingModeSubState.None;
            _updateMode = EUpdateMode.FullDownload;
            _updateUpgradeType = EUpdateUpgradeType.FullImageInstaller;
            _downloadingProgress = 0;
            _downloadLocalFile = "";
            _sortField = "";

            _updateUpgradeInstallerFileName = "";
            _updateUpgradeInstallerCommandLine = "";
            _updateUpgradeDownloadingAdditionalFiles = false;

            // The handlers are attached once here and stay attached until ClearMemoryLinks.
            _downloader = new UpdateDownloader();
            _downloader.OnDownloadProgressChanged += new UpdateDownloader.DownloadProgressChanged(DownloaderOnDownloadProgressChanged);
            _downloader.OnDownloadFinished += new UpdateDownloader.DownloadFinished(DownloaderOnDownloadFinished);
            _installer = new UpdateInstaller();
            _installer.OnInstallFinished += new UpdateInstaller.InstallFinished(InstallerOnInstallFinished);
        }
        /// <summary>
        /// Removing handlers with new delegate instances works because delegates compare equal by
        /// target and method. Afterwards the downloader and installer no longer call into this
        /// object.
        /// </summary>
        public void ClearMemoryLinks()
        {
            _downloader.OnDownloadProgressChanged -= new UpdateDownloader.DownloadProgressChanged(DownloaderOnDownloadProgressChanged);
            _downloader.OnDownloadFinished -= new UpdateDownloader.DownloadFinished(DownloaderOnDownloadFinished);
            _installer.OnInstallFinished -= new UpdateInstaller.InstallFinished(InstallerOnInstallFinished);
            _downloader.ClearMemoryLinks();
        }
        public UpdateDownloader Downloader
        {
            get { return _downloader; }
        }
        public UpdateInstaller Installer
        {
            get { return _installer; }
        }
        public UpdateMsg UpdateMsg
        {
            get { return _updateMsg; }
            set
            {
                _updateMsg = value;
            }
        }
        public EDownloadAndInstallMode DownloadAndInstallMode
        {
            get 
            {
                return _downloadAndInstallMode;
            }
            set
            {
                _downloadAndInstallMode = value;
            }
        }

        public EDownloadingModeSubState DownloadingModeSubState
        {
            get
            {
                return _downloadingModeSubState;
            }
            set
            {
                _downloadingModeSubState = value;
            }
        }

        public EUpdateMode UpdateMode
        {
            get 
            {
                return _updateMode;
            }
            set
            {
                _updateMode = value;
            }
        }
        public EUpdateUpgradeType UpdateUpgradeType
        {
            get { return _updateUpgradeType; }
            set
            {
                _updateUpgradeType = value;
            }
        }

        public double DownloadingProgress
        {
            get
            {
                return _downloadingProgress;
            }
            set
            {
                _downloadingProgress = value;
            }
        }
        public string DownloadLocalFile
        {
            get
            {
                return _downloadLocalFile;
            }
            set
            {
                _downloadLocalFile = value;
            }
        }
        public string SortField
        {
            get
            {
                return _sortField;
            }
            set
            {
                _sortField = value;
            }
        }

        /// <summary>
        /// Called by the installer when it ends. While Core.IsReturnFromPowerModesResume is set,
        /// the result is logged and dropped: no state change and no event.
        /// </summary>
        private void InstallerOnInstallFinished(UpdateInstaller.EInstallFinish status)
        {
            if (Core.IsReturnFromPowerModesResume)
            {
                Log.LogMessage("Skip OnInstallFinished: id=" + UpdateMsg.Id + " status=" + status + "Mode: IsReturnFromPowerModesResume");
                return;
            }

            switch (status)
            {
                case UpdateInstaller.EInstallFinish.Success:
                    _downloadAndInstallMode = EDownloadAndInstallMode.Installed;
                    break;
                // A failed install of a full download goes back to Downloaded, while a failed
                // upgrade goes back to ReadyToDownload, which needs a new download.
                case UpdateInstaller.EInstallFinish.InstallError:
                    switch (_updateMode)
                    {
                        case EUpdateMode.FullDownload:
                            _downloadAndInstallMode = EDownloadAndInstallMode.Downloaded;
                            break;
                        case EUpdateMode.Upgrade:
                            _downloadAndInstallMode = EDownloadAndInstallMode.ReadyToDownload;
                            break;
                    }
                    break;
                // A missing installer file also needs a new download; any status not listed leaves
                // the mode unchanged but still logs and raises the event.
                case UpdateInstaller.EInstallFinish.ErrorFileNotFound:
                    _downloadAndInstallMode = EDownloadAndInstallMode.ReadyToDownload;
                    break;
                case UpdateInstaller.EInstallFinish.Error:
                    _downloadAndInstallMode = EDownloadAndInstallMode.Error;
                    break;
            }
            Log.LogMessage("OnInstallFinished: id='" + UpdateMsg.Id + "' status='" + status + "', errorMessage='" +
                           _installer.ErrorMessage + "'");
            InvokeOnInstallFinished(status);
        }
        /// <summary>
        /// Called by the downloader when it ends. On Success it validates the file and may start a
        /// second, online stage. The outgoing event is raised unless that second stage has started.
        /// </summary>
        private void DownloaderOnDownloadFinished(FileDownloader.EDownloadFinish status)
        {
            if (Core.IsReturnFromPowerModesResume)
            {
                Log.LogMessage("Skip OnDownloadFinished: id=" + UpdateMsg.Id + " status=" + status + "Mode: IsReturnFromPowerModesResume");
                return;
            }

            // Becomes true only when extra files were queued and StartDownload accepted them,
            // which suppresses the finish event until the downloader finishes again.
            bool continueDownload = false;

            switch (status)
            {
                case FileDownloader.EDownloadFinish.Success:
                    switch (UpdateMode)
                    {
                        case EUpdateMode.FullDownload:
                            string error = "";
                            // The sub-state is set and announced before validation so listeners
                            // can show the checking step while ValidateDownloadedUpdate runs.
                            _downloadingModeSubState = EDownloadingModeSubState.FileValidation;
                            InvokeOnDownloadingModeSubStateChanged();
                            if (DownloadsLogic.ValidateDownloadedUpdate(UpdateMsg.DataProviderName, DownloadLocalFile,
                                                                        UpdateMsg.DownloadCheksum, out error))
                            {
                                Log.LogMessage("Downloaded file is correct: " + DownloadLocalFile);
                                _downloadAndInstallMode = EDownloadAndInstallMode.Downloaded;
                                _downloadingProgress = 100;
                            }
                            else
                            {
                                Log.LogError("Downloaded file is incorrect: " + DownloadLocalFile + " ; Error: " + error);
                                // The status is rewritten to Error, so subscribers see a failure
                                // even though the transfer itself succeeded, with the checksum
                                // error type on the downloader.
                                status = FileDownloader.EDownloadFinish.Error;
                                _downloadAndInstallMode = EDownloadAndInstallMode.Error;
                                _downloader.ErrorMessage = error;
                                _downloader.ErrorType = FileDownloader.EErrorType.ErrorIncorrectFileCheksum;
                            }
                            _downloadingModeSubState = EDownloadingModeSubState.None;
                            break;
                        case EUpdateMode.Upgrade:
                            string error2 = "";
                            // First Success of an upgrade: the main file. The else branch handles
                            // the second Success, after the extra files.
                            if (!_updateUpgradeDownloadingAdditionalFiles)
                            {
                                _downloadingModeSubState = EDownloadingModeSubState.FileValidation;
                                InvokeOnDownloadingModeSubStateChanged();
                                // Checksum choice follows the type PrepareDownloader picked:
                                // DownloadCheksum for the full image, DownloadCheksumOnline for
                                // the online installer.
                                if (DownloadsLogic.ValidateDownloadedUpdate(UpdateMsg.DataProviderName, DownloadLocalFile,
                                                                            ((_updateUpgradeType ==
                                                                              EUpdateUpgradeType.FullImageInstaller)
                                                                                 ? UpdateMsg.DownloadCheksum
                                                                                 : UpdateMsg.DownloadCheksumOnline),
                                                                            out error2))
                                {
                                    Log.LogMessage("     Downloaded file is correct: " + DownloadLocalFile);
                                    _downloadAndInstallMode = EDownloadAndInstallMode.Downloaded;
                                    _downloadingModeSubState = EDownloadingModeSubState.None;
                                    _downloadingProgress = 100;
                                }
                                else
                                {
                                    Log.LogError("Downloaded file is incorrect: " + DownloadLocalFile + " ; Error: " + error2);
                                    status = FileDownloader.EDownloadFinish.Error;
                                    _downloadAndInstallMode = EDownloadAndInstallMode.Error;
                                    _downloadingModeSubState = EDownloadingModeSubState.None;
                                    _downloader.ErrorMessage = error2;
                                    _downloader.ErrorType = FileDownloader.EErrorType.ErrorIncorrectFileCheksum;
                                    // This break leaves the EUpdateMode switch, skipping the
                                    // online list request, so the Error status is reported below.
                                    break;
                                }

                                if (_updateUpgradeType == EUpdateUpgradeType.OnLineInstaller)
                                {
                                    // set Downloading to enable cancel button on UI
                                    _downloadAndInstallMode = EDownloadAndInstallMode.Downloading;
                                    // request XML download list
                                    _downloadingModeSubState = EDownloadingModeSubState.DownloadListRequesting;
                                    // The main file path, the upgrade command line and the folder
                                    // from GetOnLineInstallerDownlaodFolder go to the requester,
                                    // which returns the list XML through its out value.
                                    InvokeOnDownloadingModeSubStateChanged();
                                    UpgradeDownloadListRequester downloadListRequester =
                                        new UpgradeDownloadListRequester(_downloadLocalFile,
                                                                         _updateMsg.
                                                                             CommandLineUpgradeGetDownloadList,
                                                                         GetOnLineInstallerDownlaodFolder());
                                    string xml = "";
                                    bool requestOK = downloadListRequester.RequestUpgradeDownloadList(out xml);
                                    // The requester's last error and ErrorUnknown are copied even
                                    // when the request succeeds, so a later failure report carries
                                    // them.
                                    _downloader.ErrorMessage = downloadListRequester.LastErrorMessage;
                                    _downloader.ErrorType = FileDownloader.EErrorType.ErrorUnknown;
                                    _downloadingModeSubState = EDownloadingModeSubState.None;
                                    InvokeOnDownloadingModeSubStateChanged();
                                    if (requestOK)
                                    {
                                        // xml request OK - parse XML
                                        UpgradeDownloadListParser parser = new UpgradeDownloadListParser();
                                        // requestOK is reused so that a parse failure falls into
                                        // the same error block below as a failed request.
                                        requestOK = parser.ParseXMLAndFillDownloadList(xml);
                                        if (requestOK)
                                        {
                                            _updateUpgradeInstallerFileName = parser.ExecuteFile;
                                            _updateUpgradeInstallerCommandLine = parser.ExecuteFileCommanLine;
                                            Log.LogMessage(" Additional files for downloading: '" +
                                                parser.DownloadList.Count +
                                                "' files");
                                            // parser.DownloadList contains only additional files !
                                            foreach (UpdateDownloader.SDownloadFileData fileData in parser.DownloadList)
                                            {
                                                _downloader.AddDownloadFile(fileData);
                                            }
                                            _downloadAndInstallMode = EDownloadAndInstallMode.Downloading;
                                            _updateUpgradeDownloadingAdditionalFiles = true;
                                            // If StartDownload refuses, the update is marked
                                            // Downloaded at 100 and the event still goes out with
                                            // Success, because continueDownload stays false.
                                            if (_downloader.StartDownload())
                                            {
                                                continueDownload = true;
                                            }
                                            else
                                            {
                                                _downloadAndInstallMode = EDownloadAndInstallMode.Downloaded;
                                                _downloadingModeSubState = EDownloadingModeSubState.None;
                                                _downloadingProgress = 100;
                                            }
                                        }
                                        else
                                        {
                                            _downloader.ErrorMessage = "Error during parsing Download List XML raw data";
                                            _downloader.ErrorType = FileDownloader.EErrorType.ErrorUnknown;
                                        }
                                    }
                                    // Reached when either the list request or the parse failed;
                                    // both report Error with the message set above.
                                    if (!requestOK)
                                    {
                                        status = FileDownloader.EDownloadFinish.Error;
                                        _downloadAndInstallMode = EDownloadAndInstallMode.Error;
                                    }
                                }
                            }
                            else
                            {
                                // additional files downloaded now
                                _downloadAndInstallMode = EDownloadAndInstallMode.Downloaded;
                                _downloadingProgress = 100;
                            }
                            break;
                    }
                    break;
                // Cancel leaves the mode as it is but clears the extra-files flag, so a new
                // download starts again from main-file validation.
                case FileDownloader.EDownloadFinish.Canceled:
                    _updateUpgradeDownloadingAdditionalFiles = false;
                    break;
                case FileDownloader.EDownloadFinish.Error:
                    _updateUpgradeDownloadingAdditionalFiles = false;
                    _downloadAndInstallMode = EDownloadAndInstallMode.Error;
                    break;
            }
            // The one place the finish event is raised, with the status as rewritten above; for
            // example, a failed checksum reports Error even though the downloader said Success.
            if (!continueDownload)
            {
                Log.LogMessage("OnDownloadFinished: id='" + UpdateMsg.Id + "' status='" + status + "', errorMessage='" +
                               _downloader.ErrorMessage + "', errorType='" + _downloader.ErrorType + "'");
                InvokeOnDownloadFinished(status);
            }
        }
        /// <summary>
        /// Progress is ignored unless the mode is Downloading, so late progress after a pause,
        /// error or completion cannot overwrite the stored value.
        /// </summary>
        private void DownloaderOnDownloadProgressChanged(FileDownloader.DownloadProgressEventArgs data)
        {
            if (DownloadAndInstallMode != EDownloadAndInstallMode.Downloading)
            {
                Log.LogMessage("Skip OnDownloadProgressChanged: id=" + UpdateMsg.Id + 
                    " Percent=" + data.ProgressPercentage);
                return;
            }

            _downloadingProgress = data.ProgressPercentage;
            InvokeOnDownloadProgressChanged(data);
        }

        /// <summary>
        /// Builds the downloader's single-file list. In Upgrade mode a non-empty
        /// DownloadFileNameOnline switches to the online URL and OnLineInstaller type with size 0;
        /// otherwise the full image and its size are used.
        /// </summary>
        public void PrepareDownloader(bool resume)
        {
            string downloadFile = UpdateMsg.DownloadFileName;
            string downloadURL = UpdateMsg.DownloadURL;
            double downloadSize = UpdateMsg.DownloadSize;

            // clear info
            _updateUpgradeType = EUpdateUpgradeType.FullImageInstaller;

            if (UpdateMode == EUpdateMode.Upgrade)
            {
                // we have something to download
                if (UpdateMsg.DownloadFileNameOnline != "")
                {
                    // online mode
                    downloadFile = UpdateMsg.DownloadFileNameOnline;
                    downloadURL = UpdateMsg.DownloadURLOnline;
                    _updateUpgradeType = EUpdateUpgradeType.OnLineInstaller;
                    // update size is uknown
                    downloadSize = 0;
                }
            }
            // Keeps only the part after the last backslash, then puts it under
            // Core.DefaultDownloadLocation. For example, "dir\\setup.exe" becomes
            // DefaultDownloadLocation + "\\setup.exe"; with no backslash, LastIndexOf gives -1, so
            // the whole name is kept.
            downloadFile = downloadFile.Substring(downloadFile.LastIndexOf("\\") + 1);
            downloadFile = Core.DefaultDownloadLocation + "\\" + downloadFile;

            // When resuming, a non-empty DownloadLocalFile wins over the rebuilt path, so the
            // partial file is found where it was started.
            if (resume)
            {
                if (DownloadLocalFile != "")
                {
                    // When we are resuming the download we already have name from Status.xml
                    // and we shouldn't set it again (because Core.DefaultDownloadLocation may (and most probably it will) be different)
                    downloadFile = DownloadLocalFile;
                }
            }
            // set name to Download Manager
            DownloadLocalFile = downloadFile;
            // Progress is kept on resume so the UI does not drop back to zero.
            if (!resume)
            {
                DownloadingProgress = 0;
            }
            // Any earlier extra-files stage is forgotten, and the downloader list is cleared
            // before the single main file is added.
            _updateUpgradeDownloadingAdditionalFiles = false;
            // clear list
            _downloader.Clear();
            // add file for downloading
            _downloader.AddDownloadFile(downloadURL, downloadFile, (long)downloadSize);
        }
        /// <summary>
        /// Sets the installer's file and command line from the current mode and type; call it after
        /// the download finishes, since the online values come from the parsed list.
        /// </summary>
        public void PrepareInstaller()
        {
            switch (UpdateMode)
            {
                case EUpdateMode.FullDownload:
                    _installer.FileName = DownloadLocalFile;
                    _installer.CommandLine = _updateMsg.CommandLineInstallFullImage;
                    break;
                case EUpdateMode.Upgrade:
                    switch (UpdateUpgradeType)
                    {
                        case EUpdateUpgradeType.FullImageInstaller:
                            _installer.FileName = DownloadLocalFile;
                            _installer.CommandLine = _updateMsg.CommandLineUpgradeFullImage;
                            break;
                        case EUpdateUpgradeType.OnLineInstaller:
                            _installer.FileName = _updateUpgradeInstallerFileName;
                            _installer.CommandLine = _updateUpgradeInstallerCommandLine;
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns "" unless the main file exists. Otherwise it cuts the name at its first dot and
        /// adds "_image" in the same folder: "C:\\D\\setup.v2.exe" gives "C:\\D\\setup_image".
        /// </summary>
        public string GetOnLineInstallerDownlaodFolder()
        {
            string folder = "";
            if (File.Exists(_downloadLocalFile))
            {
                // exclude file extension from download file name
                FileInfo f = new FileInfo(_downloadLocalFile);
                folder = f.DirectoryName;
                string localFile = f.Name;
                int i = localFile.IndexOf('.');
                if (i != -1)
                {
                    localFile = localFile.Remove(i);
                }
                // add postfix '_image' to file name, which is folder for additional files
                localFile += "_image";
                folder = folder + @"\" + localFile;
            }
            return folder;
        }

        /// <summary>
        /// Comparison for sorting Download lists: compares only the lower-cased _sortField values
        /// with string.CompareTo, so "b" against "A" is compared as "b" against "a" and gives a
        /// positive result; equal fields give 0.
        /// </summary>
        public static int ComparetDownloadListByTitleAndUpdateDependency(Download x, Download y)
        {
            int result;

            if (x._sortField.ToLower() != y._sortField.ToLower())
            {
                result = x._sortField.ToLower().CompareTo(y._sortField.ToLower());
            }
            else
            {
                result = 0;
            }

            return result;
        }
    }
}
