/*
 * Holds the settings a plugin subfolder declares in its manifest: plugin file, plugin type,
 * interface type and version, each as a trimmed string. The folder path is fixed at construction,
 * and LoadPluginManifest fills the other values. DataProviderManager reads them to decide whether
 * to load the plugin and where its file lies.
 */
using System;
using System.IO;
using System.Data;
using System.Xml;

using Intel.SoftwareManager.Logging;

namespace Intel.SoftwareManager.Core.DataProvider
{
    public class PluginManifest
    {
        private string _pluginFile;
        private string _pluginType;
        private string _pluginInterfaceType;
        private string _pluginVersion;
        private string _pluginPath;

        /// <summary>
        /// Until a load succeeds every setting is "", which DataProviderManager's type checks never
        /// match, so an unloaded manifest loads no plugin.
        /// </summary>
        public PluginManifest(string pluginPath)
        {
            _pluginFile = "";
            _pluginType = "";
            _pluginInterfaceType = "";
            _pluginVersion = "";

            _pluginPath = pluginPath;
        }

        public string PluginPath
        {
            get { return _pluginPath; }
        }

        public string PluginVersion
        {
            get { return _pluginVersion; }
        }

        public string PluginInterfaceType
        {
            get { return _pluginInterfaceType; }
        }

        public string PluginType
        {
            get { return _pluginType; }
        }

        public string PluginFile
        {
            get { return _pluginFile; }
        }

        /// <summary>
        /// Returns true as soon as the root table has a row, even if none of the four columns
        /// exist. Values come from the first row only, and absent columns keep "". A missing file,
        /// malformed XML or a DTD, which the reader settings prohibit, throws, is logged as an
        /// error and returns false.
        /// </summary>
        public bool LoadPluginManifest(string manifestFile)
        {
            bool result = false;

            try
            {
                using (DataSet dsData = new DataSet())
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.DtdProcessing = DtdProcessing.Prohibit;
                    using (XmlReader reader = XmlReader.Create(manifestFile, settings))
                        dsData.ReadXml(reader);

                    if (dsData.Tables["root"] != null && dsData.Tables["root"].Rows.Count > 0)
                    {
                        if (dsData.Tables["root"].Columns.Contains("PluginFile"))
                        {
                            _pluginFile = dsData.Tables["root"].Rows[0]["PluginFile"].ToString().Trim();
                        }
                        if (dsData.Tables["root"].Columns.Contains("PluginType"))
                        {
                            _pluginType = dsData.Tables["root"].Rows[0]["PluginType"].ToString().Trim();
                        }
                        if (dsData.Tables["root"].Columns.Contains("PluginInterfaceType"))
                        {
                            _pluginInterfaceType = dsData.Tables["root"].Rows[0]["PluginInterfaceType"].ToString().Trim();
                        }
                        if (dsData.Tables["root"].Columns.Contains("PluginVersion"))
                        {
                            _pluginVersion = dsData.Tables["root"].Rows[0]["PluginVersion"].ToString().Trim();
                        }

                        result = true;


                    }
                }
            }
            catch (Exception e)
            {
                Log.LogError("Failed to read Manifest file: " + manifestFile + " ; Excption: " + e.Message);
            }


            return result;
        }
    }
}
