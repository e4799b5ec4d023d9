using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Intel.RemoteMonitoring;
using Intel.SoftwareManager.Logging;

namespace Intel.SoftwareManager.Tasks
{
    /// <summary>
    /// Counts what the user does in this run. At exit the counts go into the agent's database as
    /// bulk events (events_b) and the agent, the program's "phone home", is started to upload them.
    /// </summary>
    public class ISMUsageInfo
    {
        /// <summary>
        /// product_id of the manager's own rows
        /// </summary>
        private const string UsageProductId = "ism2";

        private const string AgentFileName = "intelremotemonagent.exe";

        // event_id (the action, feature or list key) -> component_id -> count
        private Dictionary<string, Dictionary<string, int>> _usage = new Dictionary<string, Dictionary<string, int>>();

        private readonly object _syncObj = new object();

        public void AddActionUsage(string action)
        {
            AddUsage(action, "action");
        }

        public void AddFeatureUsage(string feature)
        {
            AddUsage(feature, "feature");
        }

        /// <summary>
        /// Counts an id under a list key, for example the ids of the updates downloaded.
        /// </summary>
        public void AddOtherUsageList(string key, string id)
        {
            AddUsage(key, id);
        }

        /// <summary>
        /// Writes one events_b row per counted pair in one transaction, then starts the agent
        /// beside ism2.exe. Failures are logged; the counts are kept when writing fails.
        /// </summary>
        public void SendUsageInfoToHomePhone()
        {
            lock (_syncObj)
            {
                if (_usage.Count > 0)
                {
                    LocalDb rmdb = new LocalDb();
                    if (rmdb.OpenDb(false))
                    {
                        SQLiteTransaction trsn = rmdb.BeginTransaction();
                        try
                        {
                            string sql = "INSERT INTO events_b (product_id, event_id, component_id, count) VALUES (@product_id, @event_id, @component_id, @count)";
                            foreach (KeyValuePair<string, Dictionary<string, int>> ev in _usage)
                            {
                                foreach (KeyValuePair<string, int> component in ev.Value)
                                {
                                    // DBExecuteNonQuery logs its own error and returns false;
                                    // the throw rolls back and keeps the counts
                                    if (!rmdb.DBExecuteNonQuery(sql, trsn,
                                        new SQLiteParameter("@product_id", UsageProductId),
                                        new SQLiteParameter("@event_id", ev.Key),
                                        new SQLiteParameter("@component_id", component.Key),
                                        new SQLiteParameter("@count", component.Value)))
                                    {
                                        throw new InvalidOperationException("the usage row " + ev.Key + " was not written");
                                    }
                                }
                            }
                            trsn.Commit();
                            Log.LogMessage("ISM Usage Information is written to the local RM database: " + _usage.Count + " events");
                            _usage.Clear();
                        }
                        catch (Exception ex)
                        {
                            Log.LogError("SendUsageInfoToHomePhone Exception: " + ex.Message);
                            trsn.Rollback();
                        }
                    }
                    // CloseDb is safe when OpenDb failed
                    rmdb.CloseDb();
                }
            }

            StartAgent();
        }

        private void AddUsage(string eventId, string componentId)
        {
            lock (_syncObj)
            {
                if (!_usage.ContainsKey(eventId))
                {
                    _usage[eventId] = new Dictionary<string, int>();
                }
                int count;
                _usage[eventId].TryGetValue(componentId, out count);
                _usage[eventId][componentId] = count + 1;
            }
        }

        /// <summary>
        /// Off Windows the agent runs through mono.
        /// </summary>
        private static void StartAgent()
        {
            string agentPath = Path.Combine(Application.StartupPath, AgentFileName);
            try
            {
                if (!File.Exists(agentPath))
                {
                    Log.LogWarning("The agent was not found: " + agentPath);
                    return;
                }
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo("mono", "\"" + agentPath + "\"");
                    startInfo.UseShellExecute = false;
                    Process.Start(startInfo);
                }
                else
                {
                    Process.Start(agentPath);
                }
                Log.LogMessage("The agent is started: " + agentPath);
            }
            catch (Exception ex)
            {
                Log.LogError("Cannot start the agent '" + agentPath + "': " + ex.Message);
            }
        }
    }
}
