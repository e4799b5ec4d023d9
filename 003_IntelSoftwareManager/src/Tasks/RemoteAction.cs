/*
 * Lets another process, through a .NET remoting proxy, raise the main window, test that this
 * object answers, or queue a product check and start a refresh if none is running.
 */
using System;
using Intel.SoftwareManager.Logging;

namespace Intel.SoftwareManager.Tasks
{
    /// <summary>
    /// Object exposed by reference to other processes
    /// </summary>
    public class RemoteAction : MarshalByRefObject
    {
        public void ActivateMainWindow()
        {
            Log.LogMessage("RemoteAction: ActivateMainWindow");
            Kernel.MainForm.ActivateForm();
        }
        /// <summary>
        /// A call that returns without error shows the remote object is reachable.
        /// </summary>
        public void Ping()
        {
            // Do nothing
        }

        public void Check(string productGuid)
        {
            Log.LogMessage("RemoteAction: Check for " + productGuid);

            CmdLine.SActionDataCheck actionDataCheck = new CmdLine.SActionDataCheck();
            actionDataCheck.ProductGuid = productGuid;
            actionDataCheck.ResultFile = "";

            // Setting the action and adding the entry under one lock keeps them consistent for
            // other code locking the same object.
            lock (Kernel.CmdLine)
            {

                Kernel.CmdLine.Action = CmdLine.EAction.Check;
                Kernel.CmdLine.ListActionDataCheck.Add(actionDataCheck);
            }

            // A refresh starts only if none is in progress; otherwise the check just stays queued.
            if (!Kernel.RefreshTaskManager.IsRefreshTaskInProgress)
            {
                Kernel.MainForm.PerformRefreshActionThreadSafe();
            }
        }

    }
}
