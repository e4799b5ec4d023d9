/*
 * Holds the history and local store data sets in memory and moves each to and from its own XML
 * file in the per-user local application data folder. One shared instance, Default, is created
 * when the type is first used, and its constructor resolves both file paths, creating the folder
 * if it is missing. The load and save methods do not throw: they log the exception and return
 * false. Loading a file that does not exist counts as success and leaves the data set as it is.
 * Other classes edit the data sets through the two properties and then call the matching save
 * method.
 */
using System;
using System.Data;
using System.IO;
using Intel.SoftwareManager.Core.Data;
using Intel.SoftwareManager.Logging;

namespace Intel.SoftwareManager.Core.LocalStore
{
    public class LocalStoreDataManager
    {
        /// <summary>
        /// Shared by the history and local store updaters; it is a plain public field, so assigning
        /// it replaces the store for every caller.
        /// </summary>
        public static LocalStoreDataManager Default = new LocalStoreDataManager();

        //Per user app data place: values to [CSIDL_LOCAL_APPDATA] value 
        private const string LocalStorePathRef = @"\Intel Corporation\Intel® Software Manager";

        /// <summary>
        /// Both file names are joined to the folder from GetPerUserAppDataLocation with a backslash
        /// separator.
        /// </summary>
        private const string HistoryFilename = "history_20.xml";
        private const string LocalStoreFilename = "local_store_20.xml";

        //data sets implementation
        private DataSetHistory _dataSetHistory;
        private DataSetLocalStore _dataSetLocalStore;

        private string _historyFullFileName;

        private string _localStoreFullFileName;
       
        public DataSetLocalStore DataSetLocalStore
        {
            get { return _dataSetLocalStore; }
        }

        public DataSetHistory DataSetHistory
        {
            get { return _dataSetHistory; }
        }

        public LocalStoreDataManager()
        {
            _dataSetHistory = new DataSetHistory();
            _dataSetLocalStore = new DataSetLocalStore();

            // Each path calls GetPerUserAppDataLocation, which may create the folder, so
            // constructing the instance already touches the file system.
            _historyFullFileName = GetPerUserAppDataLocation() + "\\" + HistoryFilename;
            _localStoreFullFileName = GetPerUserAppDataLocation() + "\\" + LocalStoreFilename;
        }

        #region public accessible methods

        public bool LoadHistory()
        {
            bool isSuccess = true;
            if (File.Exists(_historyFullFileName))
            {
                try
                {
                    // DataSet.ReadXml loads into the existing data set; rows already present are
                    // not cleared first.
                    _dataSetHistory.ReadXml(_historyFullFileName);
                }
                catch(Exception ex)
                {
                    Log.LogError("Error during reading History : " + ex.Message);
                    isSuccess = false;
                }
            }
            return isSuccess;
         }

        public bool SaveHistory()
        {
            bool isSuccess = true;
            try
            {
                // Writing the schema with the data lets a later ReadXml rebuild the tables and
                // column types from the file itself.
                _dataSetHistory.WriteXml(_historyFullFileName, XmlWriteMode.WriteSchema);
            }
            catch(Exception ex)
            {
                Log.LogError("Error during writing History : " + ex.Message);
                isSuccess = false;
            }
            return isSuccess;
        }

        public bool LoadLocalStore()
        {
            bool isSuccess = true;
            if (File.Exists(_localStoreFullFileName))
            {
                try
                {
                    _dataSetLocalStore.ReadXml(_localStoreFullFileName);
                }
                catch(Exception ex)
                {
                    Log.LogError("Error during reading Local Store : " + ex.Message);
                    isSuccess = false;
                }
            }
            return isSuccess;
         }

        public bool SaveLocalStore()
        {
            bool isSuccess = true;
            try
            {
                _dataSetLocalStore.WriteXml(_localStoreFullFileName, XmlWriteMode.WriteSchema);
            }
            catch(Exception ex)
            {
                Log.LogError("Error during writing Local Store : " + ex.Message);
                isSuccess = false;
            }
            return isSuccess;
        }

        #endregion

        public static string GetPerUserAppDataLocation()
        {
            // The reference path starts with a backslash, so plain concatenation yields a
            // subfolder of the local application data folder.
            string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + LocalStorePathRef;
            // The folder is checked on every call, and CreateDirectory also creates any missing
            // parent folders.
            if (!Directory.Exists(appDataFolder))
                Directory.CreateDirectory(appDataFolder);
            return appDataFolder;
        }

     }
}
