using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Intel.SoftwareManager.Core.Tools;
using Intel.SoftwareManager.Logging;

namespace Intel.SoftwareManager.Core.Downloader.Upgrade
{
    /// <summary>
    /// Execute on-line installer and get upgrade file download list
    /// </summary>
    public class UpgradeDownloadListRequester
    {
        // On-line installer info
        private string _onLineInstallerFileName;
        private string _onLineInstallerCommanLine;
        private string _onLineInstallerDownloadFolder;
        // Information about last error occured during runing 
        private string _lastErrorMessage;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="onLineInstallerFileName">Name of on-line installer</param>
        /// <param name="onLineInstallerCommanLine">On-line installer commad line - used to get file download list</param>
        /// <param name="onLineInstallerDownloadFolder">Folder where downloads upgrade utility files</param>
        public UpgradeDownloadListRequester(string onLineInstallerFileName, string onLineInstallerCommanLine,
                                            string onLineInstallerDownloadFolder)
        {
            _onLineInstallerFileName = onLineInstallerFileName;
            _onLineInstallerDownloadFolder = onLineInstallerDownloadFolder;
            _onLineInstallerCommanLine = onLineInstallerCommanLine;
            _lastErrorMessage = "";
        }

        /// <summary>
        /// On-line installer commad line - used to get file download list
        /// </summary>
        public string OnLineInstallerCommanLine
        {
            get { return _onLineInstallerCommanLine; }
        }

        /// <summary>
        /// Name of on-line installer
        /// </summary>
        public string OnLineInstallerFileName
        {
            get { return _onLineInstallerFileName; }
        }

        /// <summary>
        /// Folder where downloads upgrade utility files
        /// </summary>
        public string OnLineInstallerDownloadFolder
        {
            get { return _onLineInstallerDownloadFolder; }
        }

        /// <summary>
        /// Information about last error occured during runing 
        /// </summary>
        public string LastErrorMessage
        {
            get { return _lastErrorMessage; }
        }

        /// <summary>
        /// Запросить список файлов. засунуть его в переменную
        /// </summary>
        /// <param name="xmlData"> список файлов xml</param>
        public bool RequestUpgradeDownloadList(out string xmlData)
        {
            // Returns true only when the installer exits with code 0 within the wait. xmlData then
            // holds the list file read as UTF-8; otherwise it is empty and LastErrorMessage gives
            // the reason.
            bool result = false;
            string temporaryXmlFile = "";
            xmlData = "";
            _lastErrorMessage = "";
            try
            {
                if (File.Exists(_onLineInstallerFileName))
                {
                    if (!Directory.Exists(_onLineInstallerDownloadFolder))
                    {
                        Directory.CreateDirectory(_onLineInstallerDownloadFolder);
                    }
                    // GetTempFileName creates an empty file; the list is read back from it after
                    // the installer exits.
                    temporaryXmlFile = Path.GetTempFileName();
                   
                    // Build online installer command line
                    string commandLine = _onLineInstallerCommanLine;
                    // Placeholders are replaced with quoted paths so a path with spaces stays one
                    // argument. Example: "/list [DOWNLOAD_LIST_FILE_NAME]" becomes "/list \"<temp
                    // file>\"".
                    commandLine = commandLine.Replace("[DOWNLOAD_LIST_FILE_NAME]", "\"" + temporaryXmlFile + "\"");
                    commandLine = commandLine.Replace("[DOWNLOAD_PATH]", "\"" + _onLineInstallerDownloadFolder + "\"");

                    Log.LogMessage(" ---> Request upgrade file Download List by: " + _onLineInstallerFileName + " " +
                                   commandLine);

                    // Execute request file downloade list and wait for finish
                    using (Process installer = new Process())
                    {
                        var si = new ProcessStartInfo();
                        si.FileName = _onLineInstallerFileName;
                        si.Arguments = commandLine;
                        installer.StartInfo = si;
                        
                        installer.Start();
                        // Waiting up to 60 minutes for process to finish
                        if (installer.WaitForExit(1000 * 60 * 60))
                        {
                            if (installer.ExitCode == 0)
                            {
                                xmlData = File.ReadAllText(temporaryXmlFile, Encoding.UTF8);
                                result = true;
                            }
                            else
                            {
                                _lastErrorMessage = string.Format("On-line installer Exit code '{0}' ", installer.ExitCode);
                            }
                        }
                        else
                        {
                            _lastErrorMessage = string.Format("Timeout of executing '{0}' (5 minutes)", _onLineInstallerFileName);
                            installer.Kill();
                        }
                    }
                }
                else
                {
                    _lastErrorMessage = string.Format("File does not exist: {0}", _onLineInstallerFileName);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a failure to start the process or to read the list,
                // ends the request with false and its message.
                _lastErrorMessage = ex.Message;
            }
            // the download list file is removed whether the request worked or not
            if (temporaryXmlFile != "")
            {
                Tools.Tools.RemoveFile(temporaryXmlFile);
            }

            if (!result)
            {
                Log.LogError("Error during getting file Download List from On-Line installer: " + _lastErrorMessage);
            }
            return result;
        }
    }
}
