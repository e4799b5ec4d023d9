/*
 * Runs the agent once for the current user. A global mutex named after the process owner stops a
 * second copy for the same user. The run then opens a log in the temp folder and, in order, loads
 * events from the local database, uploads them, and removes the uploaded ones. Any exception from
 * these steps is logged, and the run still logs the stop message and closes the log.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Threading;
using Intel.RemoteMonitoring.Tools;




namespace Intel.RemoteMonitoring
{
    //entry point for agent, DoWork is activity function
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            //check for exe's copy
            String currentUser = Tools.Tools.GetOwnerByProcessID(System.Diagnostics.Process.GetCurrentProcess().Id).Replace("\\", "_");
            bool is_local_mutex = false;
            bool new_instance = false;
            Mutex mutex = new Mutex();
            try
            {
                // Requests initial ownership. new_instance is false when the name already exists,
                // and this process then does not own the mutex. Backslashes in the owner name were
                // replaced because a backslash in a kernel object name marks a namespace.
                mutex = new Mutex(true, "Global\\irmagent_"+ currentUser, out new_instance);
            }
            catch (UnauthorizedAccessException)
            {
                // Denied access to an existing global mutex is treated like finding another
                // instance, so the run stops.
                is_local_mutex = true;
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Exception: " + e.Message);
                return;
            }
            if (!new_instance || is_local_mutex)
            {
                System.Console.WriteLine("It is sercond instance of application. close it.");
                return;
            }


            //Make log file
            Intel.RemoteMonitoring.Tools.Log.Open(Path.GetTempPath() + @"\IRMAGENT.LOG");


            //Log system entry
            Log.LogMessage(" ");
            Log.LogMessage(" ===>>> Start " + System.Windows.Forms.Application.ProductName + " " + System.Windows.Forms.Application.ProductVersion);
            Log.LogMessage("System .NET version is " + Environment.Version.ToString());


            //Prepare data for uload
            try
            {
                var agent = new RMAgentManager();

                //Load events into memory from local DB
                if (agent.LoadDataFromDB())
                {
                    //Send the data
                    agent.UploadDataToServer();

                    //delete cache
                    agent.RemoveUploadedDataFromDB();
                }
            }
            catch (Exception e)
            {
                Log.LogMessage("Main() Exception: " + e.Message);
            }

            Log.LogMessage(" ===>>> Stop " + System.Windows.Forms.Application.ProductName + " " + System.Windows.Forms.Application.ProductVersion);

            //Done! Close log
            Intel.RemoteMonitoring.Tools.Log.Close();

            // Keeps the mutex reachable until Main ends, so it cannot be collected and its name
            // freed while the agent is still working.
            GC.KeepAlive(mutex);
        }//static void Main(string[] args)
    }
}
