/*
 * Pairs a plugin file path with the plugin instance created from it and an active flag.
 * DataProviderManager creates one per loaded plugin assembly and sets the flag from the plugin's
 * version check. The lookups in the business logic skip inactive providers.
 */
namespace Intel.SoftwareManager.Core.DataProvider
{
    public class DataProvider
    {
        private bool _isActive;
        private string _pluginFileName;
        private Intel.SoftwareManager.DataProvider.Interface.IDataProviderPlugin _dataProviderPlugin;

        public DataProvider(string pluginFileName)
        {
            _isActive = false;
            _dataProviderPlugin = null;
            _pluginFileName = pluginFileName;
        }

        public bool IsActive
        {
            set { _isActive = value; }
            get { return _isActive; }
        }

        public Intel.SoftwareManager.DataProvider.Interface.IDataProviderPlugin DataProviderPlugin
        {
            set { _dataProviderPlugin = value; }
            get { return _dataProviderPlugin; }
        }

        public string PluginFileName
        {
            get { return _pluginFileName; }
        }
    }
}
