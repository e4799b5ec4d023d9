/*
 * Downloads one URL to one local file on a background thread, resuming from whatever bytes the
 * file already holds and raising progress and finish events as it goes. StartDownload launches
 * DoWork, which makes up to ten attempts; only a read timeout leads to another attempt, and each
 * attempt appends to the file, so it resumes where the previous one stopped. StopDownload signals
 * a shared cancel event and aborts whichever HTTP request is outstanding, which unblocks the
 * worker, then waits for it to exit. Error details are kept in lock-guarded properties that the
 * worker writes and callers read after the finish event.
 */
using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Intel.SoftwareManager.Core.Data;
using Intel.SoftwareManager.Core.Properties;

namespace Intel.SoftwareManager.Core.Downloader
{
    /// <summary>
    /// Both events are raised with delegate BeginInvoke, so handlers run on thread-pool threads,
    /// not on the caller's or the worker's thread.
    /// </summary>
    public class FileDownloader
    {
        /// <summary>
        /// The outcome passed to OnDownloadFinished; Canceled is reported only by StopDownload,
        /// never by DoWork.
        /// </summary>
        public enum EDownloadFinish
        {
            Success,
            Canceled,
            Error
        }
        /// <summary>
        /// An immutable snapshot of one progress report, built by ReportProgress; Speed is in bytes
        /// per second and ETA in seconds.
        /// </summary>
        public class DownloadProgressEventArgs
        {
            public DownloadProgressEventArgs(long total, long received, double percentage, double spd, double etaa)
            {
                _totalBytesToReceive = total;
                _bytesReceived = received;
                _progressPercentage = percentage;
                _speed = spd;
                _eta = etaa;
            }

            private readonly long _totalBytesToReceive;
            public long TotalBytesToReceive
            {
                get { return _totalBytesToReceive; }
            }
            private readonly long _bytesReceived;
            public long BytesReceived
            {
                get { return _bytesReceived; }
            }
            private readonly double _progressPercentage;
            public double ProgressPercentage
            {
                get { return _progressPercentage; }
            }

            private readonly double _speed;
            public double Speed
            {
                get { return _speed; }
            }

            private readonly double _eta;
            public double ETA
            {
                get { return _eta; }
            }

            /// <summary>
            /// Picks the unit by magnitude; for example, 1536 bytes/s is below 1024*1024, so it is
            /// formatted with speed_kb as 1.5. Speeds of 1 GiB/s or more fall through every branch
            /// and give an empty string.
            /// </summary>
            public string SpeedString()
            {
                string szS = "";
                if (_speed < 1024)
                    szS = String.Format(Resources.speed_byte, _speed);
                else if (_speed < 1024*1024)
                    szS = String.Format(Resources.speed_kb, _speed/1024);
                else if (_speed < 1024*1024*1024)
                    szS = String.Format(Resources.speed_mb, _speed/(1024*1024));
                return szS;
            }

            /// <summary>
            /// An ETA of 0 means no estimate has been made yet, so the text is empty.
            /// </summary>
            public string ETAString()
            {
                string szS = "";
                if (_eta != 0)
                {
                    // The cast truncates the fractional seconds, so 75.9 becomes 75 seconds.
                    TimeSpan ts = new TimeSpan(0, 0, (int) _eta);
                    string received = Tools.Tools.ConvertBytesToGMKstring(_bytesReceived);
                    string total = Tools.Tools.ConvertBytesToGMKstring(_totalBytesToReceive);
                    // For 75 seconds, TotalMinutes is 1.25, so the minutes-and-seconds format is
                    // used with 1 and 15. Estimates over one day match no branch and give an empty
                    // string.
                    if (ts.TotalMinutes <= 1)
                        szS = String.Format(Resources.eta_sec, ts.Seconds, received, total);
                    else if (ts.TotalHours <= 1)
                        szS = String.Format(Resources.eta_min_sec, ts.Minutes, ts.Seconds, received, total);
                    else if (ts.TotalDays <= 1)
                        szS = ts.ToString();
                }
                return szS;
            }
        }
        /// <summary>
        /// Describes the last failure; ErrorCode, not ErrorType, decides whether DoWork reports
        /// Success or Error.
        /// </summary>
        public enum EErrorType
        {
            Success,
            ErrorUnknown,
            ErrorNoUpdateServerConnection,
            ErrorFileWrite,
            ErrorFileWriteNoDiskSpace,
            ErrorIncorrectFileCheksum
        } ;

        public delegate void DownloadProgressChanged(DownloadProgressEventArgs data);

        public event DownloadProgressChanged OnDownloadProgressChanged;

        public delegate void DownloadFinished(EDownloadFinish status);

        public event DownloadFinished OnDownloadFinished;

        /// <summary>
        /// The size of each read from the response stream, and so the largest amount written
        /// between two cancel checks.
        /// </summary>
        private const int BufferSize = 16384;
        private Thread _workThread;
        /// <summary>
        /// Manual-reset, so once set it stays set and every later check sees it until StartDownload
        /// resets it.
        /// </summary>
        private readonly ManualResetEvent _cancelWorkThread;
        /// <summary>
        /// Guards the URL, file name, error fields and both request references, which are shared by
        /// the caller's thread and the worker.
        /// </summary>
        private readonly object _syncObj = new object();
        private string _url;
        private string _fileName;
        private string _lastErrorMessage;
        private int _lastErrorCode;
        private EErrorType _lastErrorType;
        /// <summary>
        /// The request that fetches the data, possibly with a Range header; kept so StopDownload
        /// can abort it.
        /// </summary>
        private HttpWebRequest _request;
        /// <summary>
        /// The request used only to learn the full file length when a partial file already exists.
        /// </summary>
        private HttpWebRequest _request1;

        public FileDownloader()
        {
            _cancelWorkThread = new ManualResetEvent(false);
            _url = "";
            _fileName = "";
            _lastErrorMessage = "";
            _lastErrorCode = 0;
            _lastErrorType = EErrorType.Success;
        }

        /// <summary>
        /// Each accessor of this and the following properties locks _syncObj, because the worker
        /// reads and writes them while callers may do the same.
        /// </summary>
        public string DownloadURL
        {
            get
            {
                string str;
                lock (_syncObj)
                {
                    str = _url;
                }
                return str;
            }
            set
            {
                lock (_syncObj)
                {
                    _url = value;
                }
            }
        }

        public string DownloadFileName
        {
            get
            {
                string str;
                lock (_syncObj)
                {
                    str = _fileName;
                }
                return str;
            }
            set
            {
                lock (_syncObj)
                {
                    _fileName = value;
                }
            }
        }

        public string ErrorMessage
        {
            get
            {
                string str;
                lock (_syncObj)
                {
                    str = _lastErrorMessage;
                }
                return str;
            }
            set
            {
                lock (_syncObj)
                {
                    _lastErrorMessage = value;
                }
            }
        }

        public int ErrorCode
        {
            get
            {
                int curr;
                lock (_syncObj)
                {
                    curr = _lastErrorCode;
                }
                return curr;
            }
            set
            {
                lock (_syncObj)
                {
                    _lastErrorCode = value;
                }
            }
        }

        public EErrorType ErrorType
        {
            get
            {
                EErrorType curr;
                lock (_syncObj)
                {
                    curr = _lastErrorType;
                }
                return curr;
            }
            set
            {
                lock (_syncObj)
                {
                    _lastErrorType = value;
                }
            }
        }

        /// <summary>
        /// Clears the previous error state and the cancel signal before starting a new worker; it
        /// returns true without waiting for any result.
        /// </summary>
        public bool StartDownload()
        {
            _lastErrorMessage = "";
            _lastErrorCode = 0;
            _lastErrorType = EErrorType.Success;
            _workThread = new Thread(DoWork);
            _workThread.Priority = ThreadPriority.Normal;
            _cancelWorkThread.Reset();
            _workThread.Start();
            return true;
        }

        /// <summary>
        /// pauseByApp suppresses the Canceled event, so a caller can stop the transfer without
        /// handlers treating it as a user cancel.
        /// </summary>
        public void StopDownload(bool pauseByApp)
        {
            // Set before aborting, so that when the aborted request makes the worker stop, it sees
            // the cancel and skips its own finish report.
            _cancelWorkThread.Set();
            Thread.Sleep(50);
            lock (_syncObj)
            {
                if (_request != null)
                {
                    // Aborting makes a blocked GetResponse or stream Read throw a WebException
                    // with RequestCanceled status, which the worker treats as a cancel.
                    _request.Abort();
                }
            }
            lock (_syncObj)
            {
                if (_request1 != null)
                {
                    _request1.Abort();
                }
            }
            // Blocks until the worker has closed the file; with no prior StartDownload there is no
            // thread to wait for.
            if (_workThread != null)
                _workThread.Join();
            if (!pauseByApp)
                ReportFinish(EDownloadFinish.Canceled);
        }

        /// <summary>
        /// Each attempt opens the file for append, learns the full length if bytes are already
        /// present, asks for the rest with a Range header, and streams it into the file.
        /// Cancellation is polled between steps; a cancelled run returns without reporting, leaving
        /// that to StopDownload.
        /// </summary>
        public void DoWork()
        {
            // Set only on a read timeout; it both starts another pass of the loop and makes that
            // pass wait first.
            bool needToResendRequest = false;
            bool cancel = false;
            long receivedCount = 0;
            long contentLength = 0;
            long existedFileLength = 0;
            // At most ten attempts; after the tenth, the state of the last attempt decides the
            // result.
            for (int i = 0; i < 10; i++ )
            {
                ErrorMessage = "";
                ErrorCode = 0;
                ErrorType = EErrorType.Success;
                FileStream fs = null;
                receivedCount = 0;
                contentLength = 0;
                existedFileLength = 0;

                if (needToResendRequest)
                {
                    // if it is not first time request then do some wait             
                    try
                    {
                        // Polls every 500 ms until a network interface is up; cancelling here
                        // returns without any finish report.
                        while (!NetworkInterface.GetIsNetworkAvailable())
                        {
                            if (_cancelWorkThread.WaitOne(0, false))
                            {
                                return;
                            }
                            Thread.Sleep(500);
                        }

                        // Twenty 100 ms sleeps give a two-second pause that still reacts to a
                        // cancel within about 100 ms.
                        for (int x = 0; x < 20; x++)
                        {
                            if (_cancelWorkThread.WaitOne(0, false))
                            {
                                return;
                            }
                            Thread.Sleep(100);
                        }
                    }
                    catch (WebException webex)
                    {
                        // no internet conection, exit
                        ErrorMessage = webex.Message;
                        ErrorCode = -1;
                        ErrorType = EErrorType.ErrorNoUpdateServerConnection;
                        ReportFinish(EDownloadFinish.Error);
                        return;
                    }
                    catch (Exception e)
                    {
                        // unknown error, exit
                        ErrorMessage = e.Message;
                        ErrorCode = -1;
                        ErrorType = EErrorType.ErrorUnknown;
                        ReportFinish(EDownloadFinish.Error);
                        return;
                    }
                }

                // Cleared here so that the outcome of this attempt alone decides whether another
                // one follows.
                needToResendRequest = false;
                try
                {
                    // Any request left from an earlier attempt is aborted before new ones replace
                    // the references.
                    lock (_syncObj)
                    {
                        if (_request != null)
                        {
                            _request.Abort();
                        }
                    }
                    lock (_syncObj)
                    {
                        if (_request1 != null)
                        {
                            _request1.Abort();
                        }
                    }
                    string directoryToSave = Path.GetDirectoryName(DownloadFileName);
                    // Try to create the directory
                    if (directoryToSave != null && !Directory.Exists(directoryToSave))
                    {
                        Directory.CreateDirectory(directoryToSave);
                    }
                    // Append mode creates the file if it is missing and puts writes after bytes
                    // kept from earlier runs or attempts.
                    fs = new FileStream(DownloadFileName, FileMode.Append, FileAccess.Write);
                    // The current file length is both the resume offset and the number of bytes
                    // already counted as done.
                    existedFileLength = fs.Length;
                    if (existedFileLength > 0)
                    {
                        lock (_syncObj)
                        {
                            _request1 = (HttpWebRequest) WebRequest.Create(DownloadURL);
                            _request1.ReadWriteTimeout = 30000;
                            _request1.KeepAlive = false;
                        }
                        // This full, unranged response is only used for its length and is closed
                        // without reading the body.
                        HttpWebResponse response = (HttpWebResponse) _request1.GetResponse();
                        contentLength = response.ContentLength;
                        response.Close();
                        // For example, with 5,000 bytes on disk and a ContentLength of 5,000,
                        // nothing is left to fetch, so Success is reported at once.
                        if (existedFileLength == contentLength)
                        {
                            // The file is completely downloaded
                            ReportFinish(EDownloadFinish.Success);
                            return;
                        }
                    }
                    lock (_syncObj)
                    {
                        _request = (HttpWebRequest) WebRequest.Create(DownloadURL);
                        _request.ReadWriteTimeout = 30000;
                        _request.KeepAlive = false;
                        if (existedFileLength > 0)
                        {
                            // AddRange here takes an int, so offsets above Int32.MaxValue are
                            // added as a raw "bytes=N-" Range header through a non-public
                            // WebHeaderCollection method found by reflection; Range is a
                            // restricted header on HttpWebRequest.
                            if (existedFileLength > Int32.MaxValue)
                            {
                                var mi = typeof(WebHeaderCollection).GetMethod("AddWithoutValidate", BindingFlags.Instance | BindingFlags.NonPublic);
                                mi.Invoke(_request.Headers, new object[] { "Range", string.Format("bytes={0}-",existedFileLength) });
                            }
                            else
                                _request.AddRange((int) existedFileLength);
                        }
                    }
                    // Both timers start at request time, so the first speed sample also counts the
                    // time spent waiting for the response.
                    _dt = DateTime.Now;
                    _dtSendProgess = DateTime.Now;
                    using (HttpWebResponse response = (HttpWebResponse) _request.GetResponse())
                    {
                        // A status other than 200 or 206 sets ErrorCode to the HTTP status but
                        // leaves ErrorType as Success; the non-zero code alone makes the run end
                        // as Error.
                        if (response.StatusCode != HttpStatusCode.OK && response.StatusCode != HttpStatusCode.PartialContent)
                        {
                            // Some error during the initialization              
                            ErrorMessage = response.StatusDescription;
                            ErrorCode = (int) response.StatusCode;
                        }
                        else
                        {
                            // receive the data
                            if (existedFileLength > 0 && response.StatusCode == HttpStatusCode.OK)
                            {
                                // The server ignored the range and sends the whole file, so the
                                // partial file is started anew.
                                fs.Close();
                                fs = new FileStream(DownloadFileName, FileMode.Create, FileAccess.Write);
                                existedFileLength = 0;
                            }

                            // Speed is measured from the resume point, so bytes already on disk do
                            // not count as received in this session.
                            _oldValue = existedFileLength;
                            _speed = 0;
                            _speedAverage = 0;
                            _eta = 0;
                            // contentLength is still zero only when no partial file existed;
                            // otherwise it already holds the full length from the probe, since a
                            // 206 response's own length covers only the remaining part.
                            if (contentLength == 0)
                                contentLength = response.ContentLength;
                            using (Stream stream = response.GetResponseStream())
                            {
                                try
                                {
                                    byte[] buffer = new byte[BufferSize];
                                    int recvCount = stream.Read(buffer, 0, buffer.Length);
                                    while (recvCount > 0)
                                    {
                                        fs.Write(buffer, 0, recvCount);
                                        receivedCount += recvCount;
                                        ReportProgress(contentLength, existedFileLength + receivedCount);
                                        // Checked after the write, so the chunk just read is kept
                                        // on disk and a later resume starts after it.
                                        if (_cancelWorkThread.WaitOne(0, false))
                                        {
                                            cancel = true;
                                            break;
                                        }
                                        recvCount = stream.Read(buffer, 0, buffer.Length);
                                    }
                                    fs.Flush();
                                }
                                catch (IOException e)
                                {
                                    ErrorMessage = e.Message;
                                    ErrorCode = -1;
                                    ErrorType = EErrorType.ErrorFileWrite;
                                    // The low 16 bits of the exception's HRESULT are compared with
                                    // two error numbers that this code treats as a full disk.
                                    int errno = Marshal.GetHRForException(e) & 0xffff;
                                    if (errno == 39 || errno == 112)
                                    {
                                        ErrorType = EErrorType.ErrorFileWriteNoDiskSpace;
                                    }
                                }
                                catch (WebException webex)
                                {
                                    ErrorMessage = webex.Message + " ; " + webex.Status;
                                    // A timeout clears ErrorCode and asks for another attempt; the
                                    // partial file stays, so the next attempt resumes from its new
                                    // length.
                                    if (webex.Status == WebExceptionStatus.Timeout)
                                    {
                                        // try to start download again
                                        ErrorCode = 0;
                                        needToResendRequest = true;
                                    }
                                    else if (webex.Status == WebExceptionStatus.RequestCanceled)
                                    {
                                        cancel = true;
                                    }
                                    else
                                    {
                                        ErrorType = EErrorType.ErrorNoUpdateServerConnection;
                                        ErrorCode = -1;
                                    }
                                }
                                catch (Exception e)
                                {
                                    ErrorMessage = e.Message;
                                    ErrorCode = -1;
                                    ErrorType = EErrorType.ErrorUnknown;
                                }
                                finally
                                {
                                    // The file is closed here, before the outer finally closes it
                                    // again, so that it is released before the next attempt
                                    // reopens it.
                                    fs.Close();
                                    if (stream != null)
                                    {
                                        stream.Close();
                                    }
                                }
                            }
                        }
                        response.Close();
                    }
                    lock (_syncObj)
                    {
                        // Cleared once the response is finished, so a later StopDownload has no
                        // request left to abort.
                        _request = null;
                    }
                }
                catch (IOException e)
                {
                    ErrorMessage = e.Message;
                    ErrorCode = -1;
                    ErrorType = EErrorType.ErrorFileWrite;
                    int errno = Marshal.GetHRForException(e) & 0xffff;
                    if (errno == 39 || errno == 112)
                    {
                        ErrorType = EErrorType.ErrorFileWriteNoDiskSpace;
                    }
                }
                catch (WebException webex)
                {
                    // Errors from opening the file or getting the response land here; only a
                    // RequestCanceled status counts as a cancel, so failures at this stage never
                    // lead to another attempt.
                    ErrorMessage = webex.Message + " ; " + webex.Status;
                    if (webex.Status == WebExceptionStatus.RequestCanceled)
                    {
                        cancel = true;
                    }
                    else
                    {
                        ErrorCode = -1;
                        ErrorType = EErrorType.ErrorNoUpdateServerConnection;
                    }
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    ErrorCode = -1;
                    ErrorType = EErrorType.ErrorUnknown;
                }
                finally
                {
                    if (fs != null)
                    {
                        fs.Close();
                    }
                }

                // A cancel that arrives after the data loop ends still stops the run and
                // suppresses the finish report.
                if (_cancelWorkThread.WaitOne(0, false))
                {
                    cancel = true;
                    break;
                }

                if (!needToResendRequest)
                    break;
            }

            if (!cancel)
            {
                // A length of -1 means the server sent none, so the end of the stream is the end
                // of the file.
                if ((ErrorCode == 0) && (contentLength >= 0) && (contentLength != (existedFileLength + receivedCount)))
                {
                    ErrorMessage = "Connection closed";
                    ErrorCode = -1;
                    ErrorType = EErrorType.ErrorNoUpdateServerConnection;
                }
                Thread.Sleep(50);
                // ErrorCode alone picks the outcome, so an HTTP status error with ErrorType
                // Success still ends as Error.
                ReportFinish(ErrorCode == 0 ? EDownloadFinish.Success : EDownloadFinish.Error);
            }
        }

        /// <summary>
        /// Raised asynchronously, so the handler may still be running, or may not have started yet,
        /// when the worker thread exits.
        /// </summary>
        private void ReportFinish(EDownloadFinish status)
        {
            if (OnDownloadFinished != null)
                OnDownloadFinished.BeginInvoke(status, null, null);
        }

        /// <summary>
        /// Runs on the worker for every chunk; speed is recomputed at most once per second, and the
        /// event is raised at most once every 333 ms.
        /// </summary>
        private void ReportProgress(long contentLength, long reseivedCount)
        {
            if (OnDownloadProgressChanged != null)
            {
                // The percentage of the full file, counting bytes that were already on disk before
                // this session.
                double progress = ((double) (reseivedCount*100)/(double) contentLength);
                if (((DateTime.Now - _dt)).TotalSeconds > 1)
                {
                    // For example, going from 0 to 2,000,000 bytes in 2 seconds gives 1,000,000
                    // bytes/s.
                    double speed = (((double) reseivedCount - _oldValue)/((DateTime.Now - _dt)).TotalSeconds);
                    // On the first sample there is no earlier speed, so the average equals the
                    // current speed instead of being halved.
                    if (_speed == 0)
                        _speed = speed;
                    // Averages only the previous sample with the current one, which smooths out
                    // short spikes.
                    _speedAverage = (_speed + speed)/2;
                    _speed = speed;
                    _dt = DateTime.Now;
                    _oldValue = reseivedCount;
                    // Bytes left divided by the average speed; 8,000,000 bytes left at 1,000,000
                    // bytes/s gives an ETA of 8 seconds, and a zero average leaves the ETA at 0
                    // (no estimate).
                    _eta = _speedAverage != 0 ? (contentLength - reseivedCount) / _speedAverage : 0;
                }

                if (((DateTime.Now - _dtSendProgess)).TotalMilliseconds > 333)
                {
                    _dtSendProgess = DateTime.Now;
                    OnDownloadProgressChanged.BeginInvoke(
                        new DownloadProgressEventArgs(contentLength, reseivedCount, progress, _speedAverage, _eta),
                        null, null);
                }
            }
        }

        /// <summary>
        /// Timing state for ReportProgress: _dt marks the last speed sample and _dtSendProgess the
        /// last raised event; DoWork resets both before each request.
        /// </summary>
        private DateTime _dt;
        private DateTime _dtSendProgess;
        /// <summary>
        /// The byte count at the last speed sample; DoWork seeds it with the resume offset.
        /// </summary>
        private long _oldValue;
        private double _speed;
        private double _eta;
        private double _speedAverage;
    }
}
