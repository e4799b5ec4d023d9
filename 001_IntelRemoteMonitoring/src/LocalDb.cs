/*
 * Wraps one SQLite file under the user's local application data folder and serializes its use
 * across processes with a named system mutex. OpenDb waits on the mutex and stores the connection,
 * and CloseDb releases both. Callers must call OpenDb first, because the query helpers and
 * BeginTransaction all run on the stored connection. The query and command helpers log exceptions
 * and return null or false instead of throwing. LoadRMOptions reads the options table into
 * DBVersion and UserID. When the stored id is the built-in default, it writes a new GUID over it,
 * closing and reopening the connection writable to do so.
 */
using System;
using System.IO;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Data.SQLite;
using Intel.RemoteMonitoring.Tools;
using System.Threading;

namespace Intel.RemoteMonitoring
{
    public class LocalDb
    {
        /// <summary>
        /// Default user id, held by UserID until options are loaded; LoadRMOptions treats it as
        /// unassigned and replaces it with a new braced GUID.
        /// </summary>
        const string c_zero_one_guid = "{00000000-0000-0000-0000-000000000001}";

        String db_version; //m_db version
        String user_id; //user name
        SQLiteConnection con; //conection
        /// <summary>
        /// OpenDb creates this under a fixed machine-wide name, so every process using this class
        /// waits for the others. It is null while the database is closed.
        /// </summary>
        Mutex mutex; //for use DB from two exe simultaniously

        //ctor
        public LocalDb()
        {
            db_version = "";
            user_id = c_zero_one_guid;
            con = null;
            mutex = null;
        }

        public String DBVersion
        {
            get { return db_version; }
            set { db_version = value; }
        }

        public String UserID
        {
            get { return user_id; }
            set { user_id = value; }
        }

        //Calculates path to database
        static public string GetLocalDBLocation()
        {
            // The folder is per user, so each Windows account has its own database file; nothing
            // here creates the folders or the file.
            string db_path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            db_path = Path.Combine(db_path, "Intel Corporation");
            db_path = Path.Combine(db_path, "Remote Monitoring");
            db_path = Path.Combine(db_path, "INTELREMOTEMON.DB");
            return db_path;
        }

        //create a connection string based on the passed in vars.
        private string GetConnectionString(string db_file_name, bool read_only)
        {
            string conStr = "Data Source=" + db_file_name + ";";
            // Makes the provider fail on an absent file instead of creating an empty database.
            conStr += "FailIfMissing=True;";
            if (read_only)
            {
                conStr += "Read Only=True;";
            }
            return conStr;
        }

        //open DB
        public bool OpenDb(bool read_only)
        {
            String db_path = LocalDb.GetLocalDBLocation();

            // Returns before the mutex is touched, so a missing file never blocks on the lock or
            // holds it.
            if (!File.Exists(db_path))
            {
                Log.LogError("Local RM database was not found: " + db_path);
                return false;
            }

            try
            {
                bool mutex_is_new;
                mutex = new Mutex(false, "rmcore_mutex", out mutex_is_new);
                Log.LogMessage("Mutex is new: " + mutex_is_new.ToString());
                // Blocks with no timeout until no other process holds the named mutex. The lock is
                // then held until CloseDb, and ReleaseMutex must run on the thread that waited.
                mutex.WaitOne();

                //create connection
                con = new SQLiteConnection(GetConnectionString(db_path, read_only));
                //open connection
                con.Open();
            }
            catch (Exception ex)
            {
                Log.LogError("OpenDb Exception: " + ex.Message);
                // Drops whatever the try block managed to set up, so con and mutex are null after
                // a failed open.
                CloseDb();
                return false;
            }


            return true;
        }

        //close DB
        public void CloseDb()
        {
            // Can be called repeatedly: each resource is released only if still set, then set to
            // null.
            if (con != null)
            {
                con.Close();
                con = null;
            }

            if (mutex != null)
            {
                mutex.ReleaseMutex();
                mutex.Close();
                mutex = null;
            }
        }

        //begin transaction
        public SQLiteTransaction BeginTransaction ()
        {
            // Needs a prior successful OpenDb; with no connection this throws
            // NullReferenceException.
            return this.con.BeginTransaction();
        }

        //execute SQl script and return result DataSet
        public DataSet DBExecuteDataSet(string sql)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            cmd.Connection = this.con;
            cmd.CommandText = sql;

            SQLiteDataAdapter da = new SQLiteDataAdapter();
            da.SelectCommand = cmd;
            DataSet ds = new DataSet();

            try
            {
                // Each SELECT in the script fills its own table in order, so a two-statement
                // script yields Tables[0] and Tables[1].
                da.Fill(ds);
            }
            catch (Exception e)
            {
                Intel.RemoteMonitoring.Tools.Log.LogError("DBExecuteDataSet, Exception: " + e.Message);
                return null;
            }

            return ds;
        }

        //execute SQl insert/update script 
        //return true if OK. false if one or all line was not execme.
        public Boolean DBExecuteNonQuery(string sql)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            cmd.Connection = this.con;
            cmd.CommandText = sql;

            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Intel.RemoteMonitoring.Tools.Log.LogError("DBExecuteNonQuery, Exception: " + e.Message);
                return false;
            }

            return true;
        }

        //execute SQl insert/update script 
        //return true if OK. false if one or all line was not execme.
        public Boolean DBExecuteNonQuery(string sql, SQLiteTransaction trsn)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            cmd.Connection = this.con;
            cmd.CommandText = sql;
            // Binds the command to the caller's transaction, and the caller commits or rolls back.
            // A false return does not undo earlier statements.
            cmd.Transaction = trsn;
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Intel.RemoteMonitoring.Tools.Log.LogError("DBExecuteNonQuery, Exception: " + e.Message);
                return false;
            }

            return true;
        }

        //execute parameterized SQl insert/update/delete script in transaction
        //return true if OK.
        public Boolean DBExecuteNonQuery(string sql, SQLiteTransaction trsn, params SQLiteParameter[] parameters)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            cmd.Connection = this.con;
            cmd.CommandText = sql;
            cmd.Transaction = trsn;
            if (parameters != null)
            {
                cmd.Parameters.AddRange(parameters);
            }
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Intel.RemoteMonitoring.Tools.Log.LogError("DBExecuteNonQuery, Exception: " + e.Message);
                return false;
            }

            return true;
        }
        
        //load DB options
        public bool LoadRMOptions()
        {
            // Returns false when the options table is missing or empty, or when the database
            // cannot be reopened writable to replace the placeholder id. In every other case it
            // ends up true.
            bool ret = false;
            DataSet ds;
            string sql;
            string name;
            string value;

            //read db version from SQLite DB
            sql = "SELECT name, value FROM options";
            ds = DBExecuteDataSet(sql);

            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    // Names and values are trimmed. Unknown names are only logged, and if a name
                    // repeats, the last row wins.
                    name = ds.Tables[0].Rows[i]["name"].ToString().Trim();
                    value = ds.Tables[0].Rows[i]["value"].ToString().Trim();

                    switch (name)
                    {
                        case "dbversion":
                            this.db_version = value;
                            break;
                        case "userid":
                            this.user_id = value;
                            break;
                        default:
                            break;
                    }

                    Log.LogMessage("RM db Options: name = '" + name + "' value='" + value + "'");
                }

                //check guid
                if (user_id == c_zero_one_guid)
                {
                    // Format B wraps the GUID in braces, matching the stored form that
                    // LoadDataFromDB strips by dropping the first and last characters.
                    string new_id = System.Guid.NewGuid().ToString("B");
                    Log.LogMessage("Update User Id from Zero One to new value: " + new_id);

                    string sql_insert = "UPDATE options SET value= '" + new_id + "' WHERE name = 'userid'";
                    // Closing here briefly releases the mutex, so another process can get in
                    // before the reopen. On success this object keeps the writable connection for
                    // its later queries.
                    CloseDb();
                    if (OpenDb(false))
                    {
                        // If the UPDATE fails, the in-memory id stays the default, yet the method
                        // still returns true.
                        if (DBExecuteNonQuery(sql_insert))
                        {
                            this.user_id = new_id;
                        }
                    }
                    else//OpenDb(false)
                    {
                        // The connection is closed now and the id is still the placeholder.
                        return false;
                    }
                }//if (user_id == "{00000000-0000-0000-0000-000000000001}")

                ret = true;
            }//if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)

            return ret;
        }//public bool LoadRMOptions()
    }
}
