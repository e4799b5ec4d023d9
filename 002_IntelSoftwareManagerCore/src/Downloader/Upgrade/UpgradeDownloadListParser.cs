/*
 * Parses an XML upgrade description into a list of files to download and the program to run
 * afterwards. ParseXMLAndFillDownloadList reads the /process root. Each download child becomes an
 * UpdateDownloader.SDownloadFileData, and the execute child supplies ExecuteFile and
 * ExecuteFileCommanLine. Callers read the results through the properties after the call. The list
 * is cleared at the start of each parse, but the execute values keep what an earlier parse set
 * when the element is missing.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Intel.SoftwareManager.Core.Downloader.Upgrade
{
    /// <summary>
    /// Parse xml-string for initialize downloader.
    /// </summary>
    public class UpgradeDownloadListParser
    {
        // List of files for downloading
        private List<UpdateDownloader.SDownloadFileData> _downloadList;
        // Execute_file read from Upgrade Download List
        private string _executeFile;
        /// <summary>
        /// Holds the arguments text of the execute element.
        /// </summary>
        private string _executeFileCommanLine;


        /// <summary>
        /// Constructor method
        /// </summary>
        public UpgradeDownloadListParser()
        {
            // DownloadList returns this same list object, so a list a caller already holds is
            // cleared and refilled by the next parse.
            _downloadList = new List<UpdateDownloader.SDownloadFileData>(0);
            _executeFile = "";
            _executeFileCommanLine = "";
        }

        /// <summary>
        /// Getting list of files for downloading
        /// </summary>
        public List<UpdateDownloader.SDownloadFileData> DownloadList
        {
            get { return _downloadList; }
        }

        /// <summary>
        /// Find execute file name in Upgrade Download List 
        /// </summary>
        public string ExecuteFile
        {
            get { return _executeFile; }            
        }

        /// <summary>
        /// Execute file command line
        /// </summary>
        public string ExecuteFileCommanLine
        {
            get { return _executeFileCommanLine; }
        }

        /// <summary>
        /// Parse xml (as string) to fill dawnloader 
        /// </summary>
        /// <param name="xmlRawData">string contains downloader info</param>
        public bool ParseXMLAndFillDownloadList(string xmlRawData)
        {
            bool result = true;
            _downloadList.Clear();
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the XML are not
                // fetched while it loads.
                doc.XmlResolver = null;
                doc.LoadXml(xmlRawData);
                // The root must be the process document element; otherwise the result is false and
                // the list stays empty.
                XmlNode root = doc.SelectSingleNode("/process");
                if (root != null)
                {
                    XmlNodeList list = root.SelectNodes("download");
                    if (list != null)
                    {
                        foreach (XmlNode node in list)
                        {
                            // Missing child elements leave these defaults. Empty checksums make
                            // UpdateDownloader skip validation, and a size of 0 is replaced by the
                            // size reported in download progress.
                            UpdateDownloader.SDownloadFileData newFile = new UpdateDownloader.SDownloadFileData();
                            newFile.DownloadURL = "";
                            newFile.DownloadFileName = "";
                            newFile.FileSize = 0;
                            newFile.FileCheksumMd5 = "";
                            newFile.FileCheksumSha1 = "";
                            newFile.FileCheksumCrc32 = "";
                            newFile.IsDownloaded = false;

                            // The indexer takes the first child element named size. Text such as "
                            // 1024 " trims to 1024, while non-numeric text makes Convert.ToInt64
                            // throw, which ends the parse through the catch.
                            XmlNode subNode = node["size"];
                            if (subNode != null)
                            {
                                newFile.FileSize = Convert.ToInt64(subNode.InnerText.Trim());
                            }
                            subNode = node["url"];
                            if (subNode != null)
                            {
                                newFile.DownloadURL = subNode.InnerText.Trim();
                            }
                            subNode = node["target"];
                            if (subNode != null)
                            {
                                newFile.DownloadFileName = subNode.InnerText.Trim();
                            }
                            subNode = node["md5"];
                            if (subNode != null)
                            {
                                newFile.FileCheksumMd5 = subNode.InnerText.Trim();
                            }
                            subNode = node["sha1"];
                            if (subNode != null)
                            {
                                newFile.FileCheksumSha1 = subNode.InnerText.Trim();
                            }
                            subNode = node["crc32"];
                            if (subNode != null)
                            {
                                newFile.FileCheksumCrc32 = subNode.InnerText.Trim();
                            }
                            // Entries are added even with no url or target element, so empty
                            // strings can reach UpdateDownloader.
                            _downloadList.Add(newFile);
                        }
                    }
                    else
                    {
                        result = false;
                    }

                    // A missing execute element makes the result false, but the download entries
                    // already added stay in the list.
                    XmlNode node1 = root.SelectSingleNode("execute");
                    if (node1 != null)
                    {
                        {
                            XmlNode subNode = node1["module"];
                            if (subNode != null)
                                _executeFile = subNode.InnerText.Trim();
                            
                            subNode = node1["arguments"];
                            if (subNode != null)
                                _executeFileCommanLine = subNode.InnerText.Trim();                            
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception ex)
            {
                Logging.Log.LogWarning("ParseXMLAndFillDownloadList error:" + ex.Message);
                // Any exception, including a malformed document or a bad size, gives false;
                // entries parsed before the failure remain in DownloadList.
                result = false;
            }
            
            return result;
        }
    }
}
