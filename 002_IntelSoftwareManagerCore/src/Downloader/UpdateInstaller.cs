/*
 * Starts an installer as a child process and reports how it ended through the OnInstallFinished
 * event. Callers set FileName and CommandLine, then call LaunchInstall. A missing file or a failed
 * start is reported before LaunchInstall returns, while a started process is reported later from
 * the Exited handler. A file with an .msi extension is run through msiexec.exe, which writes a
 * verbose log to the temp folder. One Process object is created in the constructor and reused for
 * every launch, and it is closed after each exit.
 */
using System;
using System.Diagnostics;
using System.IO;
using Intel.SoftwareManager.Logging;

namespace Intel.SoftwareManager.Core.Downloader
{
    /// <summary>
    /// Launch software installation process
    /// </summary>
    public class UpdateInstaller
    {
        /// <summary>
        /// InstallExited maps exit code 0 to Success and any other exit code to InstallError.
        /// LaunchInstall gives ErrorFileNotFound when FileName does not exist, and Error when
        /// Process.Start throws.
        /// </summary>
        public enum EInstallFinish
        {
            Success,
            InstallError,
            ErrorFileNotFound,
            Error,
            SuccessAndRestartSystem
        };

        private string _fileName;
        private string _commandLine;
        private string _lastErrorMessage;
        private readonly object _syncObj = new object();

        public delegate void InstallFinished(EInstallFinish status);
        public event InstallFinished OnInstallFinished;

        // Invoke InstallFinished. Check if Event is null
        public void InvokeOnInstallFinished(EInstallFinish status)
        {
            // When this is called from InstallExited, handlers run on whatever thread the Process
            // raises Exited on, not on the thread that called LaunchInstall.
            if (OnInstallFinished != null)
                OnInstallFinished(status);
        }
        // Process
        Process _process;

        /// <summary>
        /// Constructor
        /// </summary>
        public UpdateInstaller()
        {
            _fileName = "";
            _commandLine = "";
            _lastErrorMessage = "";

            _process = new Process();
            // Exited is raised only when EnableRaisingEvents is true; without it, a started
            // installer would never report that it finished.
            _process.EnableRaisingEvents = true;
            //asynchronously notify via the Exited event when it exits. (after calling LaunchInstall())
            _process.Exited += new EventHandler(InstallExited);
        }

        /// <summary>
        /// File name if the installer
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        /// <summary>
        /// CommandLine string
        /// </summary>
        public string CommandLine
        {
            get { return _commandLine; }
            set { _commandLine = value; }
        }

        /// <summary>
        /// Description of problem detected during launching installer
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
        /// Throw installer as a process.
        /// </summary>
        public void LaunchInstall()
        {
            Log.LogMessage(" --> File name: " + FileName + "  " + CommandLine);

            // Check if File name exist
            if (!File.Exists(FileName))
            {
                // The handlers run inside this LaunchInstall call, and no process is started.
                InvokeOnInstallFinished(EInstallFinish.ErrorFileNotFound);
                return;
            }

            string fileName = _fileName;
            string commandLine = _commandLine;

            string extension = Path.GetExtension(fileName);
            if (!string.IsNullOrEmpty(extension) && extension.ToLower() == ".msi")
            {
                // For setup.msi this gives a name like setup_yyyy_MM_dd_HH_mm_ss.log, with the
                // launch time filled in, so each install writes its own log.
                var logFilePathTemp = string.Format("{0}_{1}.log", Path.GetFileNameWithoutExtension(fileName), DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss"));
                var logFilePath = Path.Combine(Path.GetTempPath(), logFilePathTemp);

                // /i installs the package, and /l*vx writes a full verbose log with extra debug
                // data. The caller's CommandLine goes last, so "/qn" gives: /i "setup.msi" /l*vx
                // "<log>" /qn.
                commandLine = string.Format("/i \"{0}\" /l*vx \"{1}\" {2}", fileName, logFilePath, commandLine);
                fileName = "msiexec.exe";
                
                Log.LogMessage( " --> MSI install string : " + fileName + "  " +commandLine );
            }

            try
            {
                var si = new ProcessStartInfo();
                si.FileName = fileName;
                si.Arguments = commandLine;
                si.ErrorDialog = true;
                _process.StartInfo = si;

                // Start returns as soon as the process is launched; success or an install error is
                // reported later from InstallExited.
                _process.Start();
            }
            catch (Exception ex)
            {
                _lastErrorMessage = ex.Message;
                InvokeOnInstallFinished(EInstallFinish.Error);
            }
        }

        // This function raised when installer finished.
        private void InstallExited(object sender, EventArgs e)
        {
            Process proc = sender as Process;
            if (proc != null)
            {
                Log.LogMessage("Installation finished, exit code " + proc.ExitCode);
                // ExitCode is saved before Close, because Close releases the process handle that
                // ExitCode is read from.
                int exitCode = proc.ExitCode;
                // releases the process handle; the same Process starts the next install
                proc.Close();
                InvokeOnInstallFinished(exitCode == 0 ? EInstallFinish.Success : EInstallFinish.InstallError);
            }
            else
            {
                ErrorMessage = "Cannot Launch Installation";
                InvokeOnInstallFinished(EInstallFinish.Error);
            }
        }
    }
}
