using System;
using System.Collections.Generic;
using System.IO;
using Intel.SoftwareManager.Logging;
using Intel.SoftwareManager.Core.Tools;

namespace Intel.SoftwareManager.Core.Downloader
{
    /// <summary>
    /// Provide downloading functionality for software updates.
    /// </summary>

    public class UpdateDownloader
    {
        /// <summary>
        /// Progress events are forwarded only in Downloading mode, and files can be added only
        /// while Stopped.
        /// </summary>
        private enum WorkMode
        {
            Downloading, //  Downloading is in progress
            Stopped   // Downloading is stopped
        };

        // Provides downloading functionality
        private FileDownloader _fileDownloader;
        // Current work mode
        private WorkMode _workMode;
        // Progress event handler
        public delegate void DownloadProgressChanged(FileDownloader.DownloadProgressEventArgs data);
        public event DownloadProgressChanged OnDownloadProgressChanged;
        public void InvokeOnDownloadProgressChanged(FileDownloader.DownloadProgressEventArgs data)
        {
            // The handler is copied to a local first, so a subscriber removed on another thread
            // between the null check and the call cannot cause a null invocation.
            DownloadProgressChanged onDownloadProgressChanged = OnDownloadProgressChanged;
            if (onDownloadProgressChanged != null)
            {
                onDownloadProgressChanged(data);
            }
        }

        // Finish event handler
        public delegate void DownloadFinished(FileDownloader.EDownloadFinish status);
        public event DownloadFinished OnDownloadFinished;
        public void InvokeOnDownloadFinished(FileDownloader.EDownloadFinish status)
        {
            // Same local copy as in InvokeOnDownloadProgressChanged.
            DownloadFinished onDownloadFinished = OnDownloadFinished;
            if (onDownloadFinished != null)
            {
                onDownloadFinished(status);
            }
        }

        // List of files for downloading
        private List<SDownloadFileData> _downloadFileList;
        // Total bytes count of all files for downloading
        private Int64 _totalBytesForDownloading;
        // Total reseived bytes count of all files for downloading
        private Int64 _totalReseivedBytes;
        // Current file index in list for downloading
        private int _currentDownloadingItem;
        // Contains information about error
        private string _lastErrorMessage;
        private int _lastErrorCode;
        private FileDownloader.EErrorType _lastErrorType;
        /// <summary>
        /// Guards the file list, the byte totals and the last-error fields; the events themselves
        /// are raised outside the lock.
        /// </summary>
        private readonly object _syncObj = new object();
        
        // speed and eta calculate
        private DateTime _dt;
        /// <summary>
        /// Speed is sampled at most once per second: _dt is the time of the last sample and
        /// _oldValue the byte count at that moment. _speedAverage is the mean of the last two
        /// samples, and _eta is the remaining bytes divided by it.
        /// </summary>
        private double _speed;
        private double _eta;
        private Int64 _oldValue;
        private double _speedAverage;
        
        /// <summary>
        /// File download info
        /// </summary>
        public struct SDownloadFileData
        {
            public string DownloadURL;
            public string DownloadFileName;
            public Int64 FileSize;
            public string FileCheksumMd5;
            public string FileCheksumSha1;
            public string FileCheksumCrc32;
            /// <summary>
            /// Set once the file finishes; GetNextDownloadItem skips entries with it set, so the
            /// list is walked front to back.
            /// </summary>
            public Boolean IsDownloaded;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public UpdateDownloader()
        {
            _fileDownloader = new FileDownloader();
            
            _downloadFileList = new List<SDownloadFileData>();

            _lastErrorMessage = "";
            _lastErrorCode = 0;
            _lastErrorType = FileDownloader.EErrorType.Success;
            _totalBytesForDownloading = 0;
            _totalReseivedBytes = 0;
            // -1 means no file is current; the handlers test for it before indexing the list.
            _currentDownloadingItem = -1;

            // These subscriptions stay in place until ClearMemoryLinks removes them.
            _fileDownloader.OnDownloadProgressChanged += FileDownloaderOnDownloadProgressChanged;
            _fileDownloader.OnDownloadFinished += FileDownloaderOnDownloadFinished;
            _workMode = WorkMode.Stopped;
        }

        /// <summary>
        /// Detaches from the FileDownloader events so this instance stops getting progress and
        /// finish callbacks; the file list and state are left as they are.
        /// </summary>
        public void ClearMemoryLinks()
        {
            _fileDownloader.OnDownloadProgressChanged -= FileDownloaderOnDownloadProgressChanged;
            _fileDownloader.OnDownloadFinished -= FileDownloaderOnDownloadFinished;            
        }

        /// <summary>
        /// Return description of last occured error
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                string result;
                lock (_syncObj)
                {
                    result = _lastErrorMessage;
                }
                return result;
            }
            set { lock (_syncObj) { _lastErrorMessage = value; } }
        }

        /// <summary>
        /// Return Error code of last occured error
        /// </summary>
        public int ErrorCode
        {
            get
            {
                int result;
                lock (_syncObj)
                {
                    result = _lastErrorCode;
                }
                return result;
            }
            set
            {
                lock (_syncObj)
                {
                    _lastErrorCode = value;
                }
            }
         }

        /// <summary>
        /// Give extended error information about last occured error
        /// </summary>
        ///
        public FileDownloader.EErrorType ErrorType
        {
            get
            {
                FileDownloader.EErrorType result;
                lock (_syncObj)
                {
                    result = _lastErrorType;
                }
                return result;
            }
            set { lock (_syncObj) { _lastErrorType = value; } }
        }

        /// <summary>
        /// Clear generated object inside
        /// </summary>
        public void Clear()
        {
            // Leaves _workMode, _dt and the event subscriptions unchanged; the url/name/size
            // overload of AddDownloadFile restarts the timing.
            _downloadFileList.Clear();
            _totalBytesForDownloading = 0;
            _totalReseivedBytes = 0;
            _currentDownloadingItem = -1;

            _lastErrorMessage = "";
            _lastErrorCode = 0;
            _lastErrorType = FileDownloader.EErrorType.Success;

            _speed = 0;
            _eta = 0;
            _oldValue = 0;
            _speedAverage = 0;
        }

        /// <summary>
        /// Add file which need for downloading
        /// </summary>
        /// <param name="downloadURL">file URL</param>
        /// <param name="downloadFileName">file name on disk which will be generated after downloading process</param>
        /// <param name="fileSize">download file size in bytes</param>
        /// <returns>None</returns>
        public void AddDownloadFile(string downloadURL, string downloadFileName, Int64 fileSize)
        {
            SDownloadFileData data = new SDownloadFileData();
            data.DownloadURL = downloadURL;
            data.DownloadFileName = downloadFileName;
            data.FileSize = fileSize;
            data.IsDownloaded = false;
            data.FileCheksumMd5 = "";
            data.FileCheksumSha1 = "";
            data.FileCheksumCrc32 = "";
            AddDownloadFile(data);

            // Each call to this overload restarts the speed sample clock and clears speed and ETA;
            // the struct overload leaves them untouched.
            _dt = DateTime.Now;
            _speed = 0;
            _eta = 0;
            _oldValue = 0;
            _speedAverage = 0;
        }

        /// <summary>
        /// Add file which need for downloading
        /// </summary>
        /// <param name="item">File info</param>
        /// <returns>None</returns>
        public void AddDownloadFile(SDownloadFileData item)
        {
            // Adding while a download runs is refused with only a log entry; the caller gets no
            // return value or exception.
            if (_workMode == WorkMode.Stopped)
            {
                lock (_syncObj)
                {
                    _downloadFileList.Add(item);
                }
            }
            else
            {
                Log.LogError("Cannot add new file for downloading during downloading another file.");
            }
        }

        // Event from FileDownloader which fired when one of the file download was finished
        private void FileDownloaderOnDownloadFinished(FileDownloader.EDownloadFinish status)
        {
            // Stopped is set before the next StartDownload, so progress events arriving in between
            // are dropped; StartDownload switches back to Downloading.
            _workMode = WorkMode.Stopped;

            switch (status)
            {
                // One of the file download finished successfully - continue to process other files in list
                case FileDownloader.EDownloadFinish.Success:
                {
                    // Make current download item like downloaded
                    SDownloadFileData item = new SDownloadFileData();
                    if (_currentDownloadingItem != -1)
                    {
                        // List elements are structs, so the entry is copied out, marked and
                        // written back; changing the copy alone would not update the list.
                        lock (_syncObj)
                        {
                            item = _downloadFileList[_currentDownloadingItem];
                            item.IsDownloaded = true;
                            _downloadFileList[_currentDownloadingItem] = item;
                        }
                    }

                    // Validate file checksum
                    if (!ValidateFileCheksum(item))
                    {
                        // A mismatch is reported as Error, and the remaining files are not
                        // started; ValidateFileCheksum has already filled the error fields.
                        status = FileDownloader.EDownloadFinish.Error;
                        InvokeOnDownloadFinished(status);
                        return;
                    }                 

                    // Start downloading next file (if any)
                    if (!StartDownload())
                    {
                        // StartDownload returns false when no file is left, so Success reaches
                        // subscribers only after the last file is done and checked.
                        InvokeOnDownloadFinished(status);
                        return;
                    }
                    break;
                }
                // User canceled downloading - stop to process other files in list
                case FileDownloader.EDownloadFinish.Canceled:
                    InvokeOnDownloadFinished(status);
                    break;
                // One of the file download finished with some error - stop to process other files in list
                case FileDownloader.EDownloadFinish.Error:
                    // Copies the FileDownloader error details so callers can read them from this
                    // object.
                    ErrorMessage = _fileDownloader.ErrorMessage;
                    ErrorCode = _fileDownloader.ErrorCode;
                    ErrorType = _fileDownloader.ErrorType;
                    InvokeOnDownloadFinished(status);
                    break;
            }
        }

        // Event from FileDownloader which fired for every data portion of the file during downloading process
        private void FileDownloaderOnDownloadProgressChanged(FileDownloader.DownloadProgressEventArgs data)
        {
            // Progress that arrives while stopped (after StopDownload or between files) is
            // ignored.
            if (_workMode == WorkMode.Downloading)
            {
                // Update total file size if previous is not known
                lock (_syncObj)
                {
                    if (_currentDownloadingItem != -1)
                    {
                        // A size of 0 means unknown; the first progress event fills it from the
                        // server-reported total and the overall total is recomputed.
                        if (_downloadFileList[_currentDownloadingItem].FileSize == 0)
                        {
                            SDownloadFileData item = _downloadFileList[_currentDownloadingItem];
                            item.FileSize = data.TotalBytesToReceive;
                            _downloadFileList[_currentDownloadingItem] = item;
                            UpdateTotalBytesForDownloadingVariable();
                        }
                    }
                }

                int filesCount = 0;
                lock (_syncObj)
                {
                    filesCount = _downloadFileList.Count;
                }

                // With a single file, the downloader's own figures, including its speed and ETA,
                // are passed through unchanged.
                if (filesCount == 1)
                {
                    // If only one file needed for downloading - use this values without any calculation
                    InvokeOnDownloadProgressChanged(data);
                }
                else
                {
                    // If downloading multiple files - calculate progress and send event
                    Int64 totalBytesForDownloading = 0;
                    Int64 totalReseivedBytes = 0;

                    lock (_syncObj)
                    {
                        totalBytesForDownloading = _totalBytesForDownloading;
                    }
                    lock (_syncObj)
                    {
                        totalReseivedBytes = _totalReseivedBytes;
                    }
                    // Bytes of completed files plus the current file so far. Example: 300 done
                    // plus 50 of the current file gives 350.
                    Int64 fullReceivedBytes = totalReseivedBytes + data.BytesReceived;
                    // The stored total can be smaller than what has arrived when a size was
                    // unknown or too small; raising it keeps the percentage at or below 100.
                    if (totalBytesForDownloading < fullReceivedBytes)
                    {
                        lock (_syncObj)
                        {
                            _totalBytesForDownloading = fullReceivedBytes;
                        }
                        totalBytesForDownloading = fullReceivedBytes;
                    }
                    // Example: 350 of 1000 bytes gives 35.0.
                    double percentComplete = (fullReceivedBytes * 100) / (double)totalBytesForDownloading;

                    // Speed is resampled only after more than one second. Example: 2,000,000 bytes
                    // in 2 s gives 1,000,000 B/s; with a previous 600,000 the average is 800,000,
                    // and 4,000,000 bytes left give an ETA of 5 s.
                    if ((DateTime.Now - _dt).TotalSeconds > 1)
                    {
                        double temp = (fullReceivedBytes - _oldValue)/(DateTime.Now - _dt).TotalSeconds;
                        // The first sample has nothing before it, so it is averaged with itself.
                        if (_speed == 0)
                        {
                            _speed = temp;
                        }
                        _speedAverage = (_speed + temp)/2;
                        _speed = temp;
                        _dt = DateTime.Now;
                        _oldValue = fullReceivedBytes;
                        // A zero average yields an ETA of 0 instead of a division by zero.
                        _eta = _speedAverage != 0 ? (totalBytesForDownloading - fullReceivedBytes)/_speedAverage : 0;
                    }

                    InvokeOnDownloadProgressChanged(
                        new FileDownloader.DownloadProgressEventArgs(totalBytesForDownloading, fullReceivedBytes,
                                                                     percentComplete, _speedAverage, _eta));
                }
            }
        }

        /// <summary>
        /// Start downloading files in order which it was add with AddDownloadFile method
        /// </summary>
        public bool StartDownload()
        {
            // Always picks the first entry not yet downloaded, so files are fetched in the order
            // they were added.
            _currentDownloadingItem = GetNextDownloadItem();

            if (_currentDownloadingItem != -1)
            {
                _workMode = WorkMode.Downloading;
                _fileDownloader.DownloadURL = _downloadFileList[_currentDownloadingItem].DownloadURL;
                _fileDownloader.DownloadFileName = _downloadFileList[_currentDownloadingItem].DownloadFileName;

                Log.LogMessage(string.Format(" --> Start downloading file: '{0}' -> '{1}'", _downloadFileList[_currentDownloadingItem].DownloadURL, _downloadFileList[_currentDownloadingItem].DownloadFileName));

                // Totals are recomputed for each file, so bytes of finished files count as
                // received and the speed baseline starts from them.
                UpdateTotalBytesForDownloadingVariable();
                _fileDownloader.StartDownload();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stop downloading process
        /// </summary>
        /// <param name="pauseByApp">if 'true' - indicating that downloading pause will not last long (several seconds) </param>
        public void StopDownload(bool pauseByApp)
        {
            // The mode changes first, so any progress still arriving is ignored.
            _workMode = WorkMode.Stopped;
            _fileDownloader.StopDownload(pauseByApp);
        }

        // return index of the next not downloaded item if found, -1 otherwise
        private int GetNextDownloadItem()
        {
            lock (_syncObj)
            {
                for (var i = 0; i < _downloadFileList.Count; i++)
                {
                    if (_downloadFileList[i].IsDownloaded == false)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        // Update _totalBytesForDownloading value by sum files sizes which haven't downloaded
        private void UpdateTotalBytesForDownloadingVariable()
        {
            // Sums the sizes of all entries, downloaded or not; completed ones also count as
            // received. Example: sizes 300 (done) and 700 give total 1000 and received 300.
            _totalBytesForDownloading = 0;
            _totalReseivedBytes = 0;
            foreach (SDownloadFileData file in _downloadFileList)
            {
                _totalBytesForDownloading += file.FileSize;
                if (file.IsDownloaded)
                {
                    _totalReseivedBytes += file.FileSize;
                }
            }
            // Resets the speed baseline to the completed bytes, so the next sample measures only
            // new data.
            _oldValue = _totalReseivedBytes;
        }

        // Check downloaded file cheksum with value from server
        private bool ValidateFileCheksum(SDownloadFileData item)
        {
            // Only one checksum is checked: MD5 if given, else SHA1, else CRC32. When none is
            // given, the file passes.
            var cheksumMatched = true;

            if (item.FileCheksumMd5 != "")
            {
                string md5FromDownloadedFile = Tools.Tools.CalculateFileMD5Hash(item.DownloadFileName);
                // The expected value is lowercased before it is compared with the computed hash
                // string.
                cheksumMatched = md5FromDownloadedFile == item.FileCheksumMd5.ToLower();
            }
            else
            {
                if (item.FileCheksumSha1 != "")
                {
                    string sha1FromDownloadedFile = Tools.Tools.CalculateFileSHA1Hash(item.DownloadFileName);
                    cheksumMatched = sha1FromDownloadedFile == item.FileCheksumSha1.ToLower();
                }
                else
                {
                    if (item.FileCheksumCrc32 != "")
                    {
                        string crc32FromDownloadedFile = Tools.Tools.CalculateFileCrc32Hash(item.DownloadFileName);
                        cheksumMatched = crc32FromDownloadedFile == item.FileCheksumCrc32.ToLower();
                    }
                }
            }

            if (cheksumMatched)
            {
                // Nothing is logged when no checksum was given.
                if (item.FileCheksumMd5 != "" || item.FileCheksumSha1 != "" || item.FileCheksumCrc32 != "")
                {
                    Log.LogMessage(string.Format("     Cheksum is correct for file: {0}", item.DownloadFileName));
                }
            }
            else
            {
                ErrorMessage = string.Format(" Incorrect cheksum for file: {0}", item.DownloadFileName);
                // FileDownloaderOnDownloadFinished leaves these values for callers when it reports
                // Error for a mismatch.
                ErrorCode = -1;
                ErrorType = FileDownloader.EErrorType.ErrorIncorrectFileCheksum;

                Log.LogError(ErrorMessage);
            }

            return cheksumMatched;
        }
    }
}
