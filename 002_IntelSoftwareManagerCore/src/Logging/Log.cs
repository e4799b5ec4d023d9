namespace Intel.SoftwareManager.Logging
{
    /// <summary>
    /// The agent's log (Intel.RemoteMonitoring.Tools.Log) under the name the core and the manager use.
    /// </summary>
    public class Log : Intel.RemoteMonitoring.Tools.Log
    {
    }
}
