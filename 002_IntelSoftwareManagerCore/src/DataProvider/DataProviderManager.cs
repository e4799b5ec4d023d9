/*
 * Finds, loads and starts the data provider plugins. LoadDataProviders scans the immediate
 * subfolders of a plugin folder for manifest.xml through GetListOfPluginsManifest and loads the
 * .NET assembly named by each data provider manifest. It then creates the class that implements
 * IDataProviderPlugin and marks the provider active when the plugin accepts this assembly's
 * version. InitializeDataProviders runs after loading and calls Initialize on active plugins only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using Intel.SoftwareManager.Logging;
using Intel.SoftwareManager.DataProvider.Interface;

namespace Intel.SoftwareManager.Core.DataProvider
{
    public class DataProviderManager
    {
        //List of DataProviders
        private List<DataProvider> _dataProviders;

        public DataProviderManager()
        {
            _dataProviders = new List<DataProvider>(0);
        }

        public List<DataProvider> DataProviderList
        {
            get { return _dataProviders; }
        }

        /// <summary>
        /// Returns true when at least one provider was added, active or not, and false when the
        /// folder is missing or nothing was added. A failure on one plugin is logged and the loop
        /// moves on to the next.
        /// </summary>
        public bool LoadDataProviders(string pluginPath)
        {
            Log.LogMessage("Loading Data Providers");

            // Clearing first makes a repeated call replace the list rather than add the same
            // plugins twice.
            _dataProviders.Clear();
            Type IDataProviderPlugin = typeof(Intel.SoftwareManager.DataProvider.Interface.IDataProviderPlugin);

            if (Directory.Exists(pluginPath))
            {
                IEnumerable<PluginManifest> pmList = GetListOfPluginsManifest(pluginPath);

                foreach (PluginManifest pm in pmList)
                {
                    // Manifests of any other plugin type or interface type are skipped without a
                    // log entry.
                    if (pm.PluginType == "DataProvider" && pm.PluginInterfaceType == "DotNet")
                    {
                        // PluginFile is taken relative to the plugin's own subfolder.
                        string pluginFile = Path.Combine(pm.PluginPath, pm.PluginFile);
                        try
                        {
                            if (File.Exists(pluginFile))
                            {
                                Log.LogMessage("  Loading: " + pluginFile);

                                AssemblyName assemblyName = AssemblyName.GetAssemblyName(pluginFile);
                                // The assembly is loaded by the name read from the file, so the
                                // runtime's usual name-based loading rules decide which file is
                                // used.
                                Assembly assembly = Assembly.Load(assemblyName);

                                if (assembly != null)
                                {
                                    // The provider is created before any plugin class is found. If
                                    // no class qualifies, it is still added, with no plugin and
                                    // inactive.
                                    DataProvider dataProviderInDll = new DataProvider(pluginFile);

                                    //Pick the plugin class from assembly
                                    Type[] types = assembly.GetTypes();
                                    foreach (Type type in types)
                                    {
                                        // Only concrete classes implementing the interface
                                        // qualify. If several do, each is created and the last one
                                        // replaces the earlier ones.
                                        if (!type.IsInterface && !type.IsAbstract && (type.GetInterface(IDataProviderPlugin.FullName) != null))
                                        {
                                            dataProviderInDll.DataProviderPlugin = (Intel.SoftwareManager.DataProvider.Interface.IDataProviderPlugin)Activator.CreateInstance(type);
                                            // The plugin receives the version of this core
                                            // assembly, and its answer alone sets IsActive.
                                            dataProviderInDll.IsActive = dataProviderInDll.DataProviderPlugin.ValidateISMVersion(Assembly.GetExecutingAssembly().GetName().Version);
                                        }
                                    }

                                    Log.LogMessage("    DataProvider is loaded ; Active = " + dataProviderInDll.IsActive);
                                    Log.LogMessage("      -> | DataProvider assembly name: " + assembly.FullName);
                                    if (dataProviderInDll.DataProviderPlugin != null)
                                        Log.LogMessage("      -> | DataProvider name: " + dataProviderInDll.DataProviderPlugin.Name + " ; version: " + dataProviderInDll.DataProviderPlugin.Version);

                                    _dataProviders.Add(dataProviderInDll);

                                }
                                else
                                {
                                    Log.LogWarning("    DataProvider is not loaded");
                                }
                            }
                            else
                            {
                                Log.LogError("    Plugin is not found: " + pluginFile);
                            }
                        }
                        catch (ReflectionTypeLoadException rftle)
                        {
                            // GetTypes throws ReflectionTypeLoadException when some types cannot
                            // be loaded. Each loader error is logged and the plugin is not added.
                            Log.LogError("    Exceprion: " + rftle.Message);
                            foreach (Exception e in rftle.LoaderExceptions)
                            {
                                Log.LogError("      -> | " + e.Message);
                            }
                        }
                        catch (Exception e)
                        {
                            Log.LogError("    Exceprion: " + e.Message);
                        }
                    }
                }
            }

            return (_dataProviders.Count == 0) ? false : true;
        }


        /// <summary>
        /// Looks only one folder level down. Subfolders without manifest.xml are logged and
        /// skipped, and manifests for which LoadPluginManifest returns false are dropped here
        /// without another message.
        /// </summary>
        private static IEnumerable<PluginManifest> GetListOfPluginsManifest(string pluginPath)
        {
            List<PluginManifest> pluginManifests = new List<PluginManifest>(0);
            string[] subdirEntries = Directory.GetDirectories(pluginPath);
            foreach (string subdir in subdirEntries)
            {
                string manifestFile = Path.Combine(subdir, "manifest.xml");
                if (File.Exists(manifestFile))
                {
                    PluginManifest pm = new PluginManifest(subdir);
                    if (pm.LoadPluginManifest(manifestFile))
                    {
                        pluginManifests.Add(pm);
                    }
                }
                else
                {
                    Log.LogWarning(" Manifest File is not found: " + manifestFile);
                }
            }

            return pluginManifests;
        }

        /// <summary>
        /// Plugins that failed the version check or have no plugin class are not initialised, and
        /// the result is true in every case.
        /// </summary>
        public bool InitializeDataProviders()
        {
            Log.LogMessage("Initializing Active Data Providers");

            foreach (DataProvider dp in _dataProviders)
            {
                if (dp.IsActive)
                {
                    if (dp.DataProviderPlugin != null)
                        dp.DataProviderPlugin.Initialize();
                }
            }

            return true;
        }
    }
}
