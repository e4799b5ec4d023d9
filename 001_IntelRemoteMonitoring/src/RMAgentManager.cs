/*
 * Uploads cached monitoring events in three steps that Main runs in order. LoadDataFromDB reads
 * the individual and bulk event tables into an in-memory DataSet. UploadDataToServer builds a JSON
 * document from a fixed template for each row, posts it, and flags the rows the server accepted.
 * RemoveUploadedDataFromDB deletes the flagged rows in one transaction. The shared state is the
 * DataSet, the user id from the options table, and a running count of failed uploads. The later
 * steps need the DataSet that a successful load leaves behind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Principal;
using System.IO; 
using System.Net;
using System.Data;
using System.Data.SQLite;
using Intel.RemoteMonitoring.Tools;
using Intel.RemoteMonitoring.ism.irc;

namespace Intel.RemoteMonitoring
{
    public class RMAgentManager
    {
        /// <summary>
        /// Fixed ids: these fill the {0} placeholder of the individual and bulk templates, and the
        /// domain id fills {11} in both.
        /// </summary>
        const string c_individual_event_id_guid = "0CC3E174-285E-4080-8F8F-99F3887FC336";
        const string c_bulk_event_id_guid = "9C82C056-E1B5-4750-A9C8-4F8B29483CE7";
        const string c_domain_id_guid = "8542DA87-3F34-4C4C-9838-1AD051DACBD4";

        //SQL result data
        DataSet data;

        //User ID
        String user_id;

        // number of upload errors
        int number_of_upload_error;

        //string template for individual event
        const string c_upload_template_individual =
"{\"Event\":{\n" +
"\"EventId\":\"{0}\",\n" +
"\"EventTime\":\"\\/Date({1})\\/\",\n" +
"\"ContextData\":[\n" +
"{\n" +
"\"key\":\"Id\",\n" +
"\"value\":\"{2}\"\n" +
"},\n" +
"{\n" +
"\"key\":\"ProductId\",\n" +
"\"value\":\"{3}\"\n" +
"},\n" +
"{\n" +
"\"key\":\"EventId\",\n" +
"\"value\":\"{4}\"\n" +
"},\n" +
"{\n" +
"\"key\":\"ComponentId\",\n" +
"\"value\":\"{5}\"\n" +
"},\n" +
"{\n" +
"\"key\":\"Message\",\n" +
"\"value\":\"{6}\"\n" +
"},\n" +
"{\n" +
"\"key\":\"Platform\",\n" +
"\"value\":\"Windows\"\n" +
"},\n" +
"{\n" +
"\"key\":\"OSArch\",\n" +
"\"value\":\"{7}\"\n" +
"},\n" +
"{\n" +
"\"key\":\"Source\",\n" +
"\"value\":\"{8}\"\n" +
"},\n" +
"{\n" +
"\"key\":\"PlatformDetails\",\n" +
"\"value\":\"{9}\"\n" +
"},\n" +
"{\n" +
"\"key\":\"InstalledProducts\",\n" +
"\"value\":\"{10}\"\n" +
"}\n" +
"],\n" +
"\"DomainId\":\"{11}\",\n" +
"\"SessionId\":\"00000000-0000-0000-0000-000000000001\"\n" +
"}}";

        //string template for bulk event
        const string c_upload_template_bulk =
"{\"Event\":{\n" +
"\"EventId\":\"{0}\",\n" +
"\"EventTime\":\"\\/Date({1})\\/\",\n" +
"\"ContextData\":[\n" +
"{\n" +
"\"key\":\"Id\",\n" +
"\"value\":\"{2}\"\n" +
"},\n" +
"{\n" +
"\"key\":\"ProductId\",\n" +
"\"value\":\"{3}\"\n" +
"},\n" +
"{\n" +
"\"key\":\"EventId\",\n" +
"\"value\":\"{4}\"\n" +
"},\n" +
"{\n" +
"\"key\":\"ComponentId\",\n" +
"\"value\":\"{5}\"\n" +
"},\n" +
"{\n" +
"\"key\":\"Count\",\n" +
"\"value\":\"{6}\"\n" +
"},\n" +
"{\n" +
"\"key\":\"Platform\",\n" +
"\"value\":\"Windows\"\n" +
"},\n" +
"{\n" +
"\"key\":\"OSArch\",\n" +
"\"value\":\"{7}\"\n" +
"},\n" +
"{\n" +
"\"key\":\"Source\",\n" +
"\"value\":\"{8}\"\n" +
"},\n" +
"{\n" +
"\"key\":\"PlatformDetails\",\n" +
"\"value\":\"{9}\"\n" +
"},\n" +
"{\n" +
"\"key\":\"InstalledProducts\",\n" +
"\"value\":\"{10}\"\n" +
"}\n" +
"],\n" +
"\"DomainId\":\"{11}\",\n" +
"\"SessionId\":\"00000000-0000-0000-0000-000000000001\"\n" +
"}}";


        //ctor
        public RMAgentManager()
        {
            // user_id stays empty and data stays null until LoadDataFromDB succeeds.
            user_id = "";
            data = null;
            number_of_upload_error = 0;
        }

        //Load events from RM local DB
        //return true if there are data to upload
        public bool LoadDataFromDB()
        {
            Log.LogMessage(" *** Load data from RM local Data Base");
            bool ret = false; 
            LocalDb rmdb = new LocalDb();

            // Opens read-only; LoadRMOptions may swap this for a writable connection when it must
            // assign a new user id.
            if (!rmdb.OpenDb(true))
            {
                return ret;
            }
            if (!rmdb.LoadRMOptions())
            {
                rmdb.CloseDb();
                return ret;
            }

            // Drops the first and last characters, turning a braced id such as {abcd} into abcd.
            // An id shorter than two characters makes Substring throw, and Main's catch receives
            // it.
            this.user_id = rmdb.UserID.Substring(1, (rmdb.UserID.Length - 2 ));


            // Two statements give two result tables. strftime('%s', ...) yields seconds since the
            // Unix epoch, so a timestamp of 1970-01-01 00:00:10 gives 10 * 1000 = 10000, the
            // millisecond value placed in the /Date(...)/ field.
            string sql =
                "SELECT *, strftime('%s',timestamp) * 1000 as timestamp1 FROM events_i; "+
                "SELECT *, strftime('%s',timestamp) * 1000 as timestamp1 FROM events_b;";

            data = rmdb.DBExecuteDataSet(sql);
            
            // A failed query or any other table count leaves ret false, so Main uploads nothing.
            if (data != null &&data.Tables.Count == 2)
            {
                Log.LogMessage("Number of individual events: " + data.Tables[0].Rows.Count.ToString());
                Log.LogMessage("Number of bulk events: " + data.Tables[1].Rows.Count.ToString());

                // Adds a per-row upload flag that exists only in memory. The default of false also
                // applies to the rows already loaded, and UploadDataToServer sets it to true on
                // success.
                DataColumn dc1 = new DataColumn("is_remove", typeof(Boolean));
                dc1.DefaultValue = false;
                data.Tables[0].Columns.Add(dc1);

                DataColumn dc2 = new DataColumn("is_remove", typeof(Boolean));
                dc2.DefaultValue = false;
                data.Tables[1].Columns.Add(dc2);

                 // Either table having rows is enough, so bulk rows alone still lead to an upload.
                 if (data.Tables[0].Rows.Count > 0 || data.Tables[1].Rows.Count > 0)
                {
                    ret = true;
                }
                else
                {
                    Log.LogWarning("Nothing to upload. exit.");
                }
            }

            // Reached on every path after a successful open, including when there is nothing to
            // upload.
            rmdb.CloseDb();
            return ret;
        }//public bool LoadDataFromDB()


        /// <summary>
        /// Context values shared by every payload are computed once. Then each row of both tables
        /// is posted in table order. Rows left unflagged stay in the database for a later run.
        /// </summary>
        public void UploadDataToServer()
        {
            Log.LogMessage(" *** UpLoad data to Server");

            //OS arch
            String osArch = "32";
            if(Tools.Tools.Is64BitOS()) osArch = "64";

            //Source kind
            String source = GetSourceValue();

            //OS name
            String os = GetOSName();

            //Installed IRC prodcut list
            LocalProductDataProvider ld = new LocalProductDataProvider();
            String productList;
            // The return value is ignored. On failure, productList holds whatever ids were
            // gathered before the error, possibly none.
            ld.GetListOfProducts(out productList);

            Log.LogMessage("OS arch = " + osArch);
            Log.LogMessage("Source = " + source);
            Log.LogMessage("OS name = " + os);
            Log.LogMessage("Installed products = " + productList);
            Log.LogMessage(" ");


            Log.LogMessage(" * INDIVIDUAL events");
            for (int i = 0; i < data.Tables[0].Rows.Count; i++)
            {
                // Values are trimmed and JSON-escaped because the template places each one inside
                // a quoted JSON string.
                string product_id = JsonStringConverter.ToJsonEscapedString(data.Tables[0].Rows[i]["product_id"].ToString().Trim());
                string event_id = JsonStringConverter.ToJsonEscapedString(data.Tables[0].Rows[i]["event_id"].ToString().Trim());
                string component_id = JsonStringConverter.ToJsonEscapedString(data.Tables[0].Rows[i]["component_id"].ToString().Trim());
                // An empty component id is sent as the text null inside the quotes.
                if (component_id == "" || component_id == "\"\"") component_id = "null";
                string message = JsonStringConverter.ToJsonEscapedString(data.Tables[0].Rows[i]["message"].ToString().Trim());
                if (message == "" || message == "\"\"") message = "null";

                
                // Placeholders are filled with Replace because the template's JSON braces would
                // break string.Format. {1} cannot match inside {10} or {11}, because its closing
                // brace must follow the 1 directly.
                string upload_str = c_upload_template_individual;
                upload_str = upload_str.Replace("{0}", c_individual_event_id_guid);
                upload_str = upload_str.Replace("{1}", data.Tables[0].Rows[i]["timestamp1"].ToString().Trim());
                upload_str = upload_str.Replace("{2}", this.user_id);
                upload_str = upload_str.Replace("{3}", product_id);
                upload_str = upload_str.Replace("{4}", event_id);
                upload_str = upload_str.Replace("{5}", component_id);
                upload_str = upload_str.Replace("{6}", message);
                upload_str = upload_str.Replace("{7}", osArch);
                upload_str = upload_str.Replace("{8}", source);
                upload_str = upload_str.Replace("{9}", os);
                upload_str = upload_str.Replace("{10}", productList);
                upload_str = upload_str.Replace("{11}", c_domain_id_guid);



                Log.LogMessage("Upload: product_id = " + product_id + " ; event_id = " + event_id + " ; component_id = " + component_id);
                // Success requires both a fully written body and an HTTP 200 response.
                if (SendToServer(upload_str) == true)
                {
                    //mark the message to remove from cache
                    data.Tables[0].Rows[i]["is_remove"] = true;
                }
                else
                {
                    //we have to much upload errors exit
                    if (this.number_of_upload_error > Intel.RemoteMonitoring.Properties.Settings.Default.number_allowed_errors)
                    {
                        // Checked only after a failure. The count is shared with the bulk loop and
                        // compared with >, so with an allowed count of 3 the method stops at the
                        // fourth failure. Every later row, including all bulk rows, then stays
                        // unflagged.
                        Log.LogMessage("Close agent since number of upload error more than allowed");
                        return;
                    }
                }
            }//for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)

            Log.LogMessage(" ");
            Log.LogMessage(" * BULK events");
            for (int i = 0; i < data.Tables[1].Rows.Count; i++)
            {
                string product_id = JsonStringConverter.ToJsonEscapedString(data.Tables[1].Rows[i]["product_id"].ToString().Trim());
                string event_id = JsonStringConverter.ToJsonEscapedString(data.Tables[1].Rows[i]["event_id"].ToString().Trim());
                string component_id = JsonStringConverter.ToJsonEscapedString(data.Tables[1].Rows[i]["component_id"].ToString().Trim());
                // Bulk rows carry a count column instead of a message, so only the component id
                // gets the null substitute.
                if (component_id == "" || component_id == "\"\"") component_id = "null";


                string upload_str = c_upload_template_bulk;
                upload_str = upload_str.Replace("{0}", c_bulk_event_id_guid);
                upload_str = upload_str.Replace("{1}", data.Tables[1].Rows[i]["timestamp1"].ToString().Trim());
                upload_str = upload_str.Replace("{2}", this.user_id);
                upload_str = upload_str.Replace("{3}", product_id);
                upload_str = upload_str.Replace("{4}", event_id);
                upload_str = upload_str.Replace("{5}", component_id);
                upload_str = upload_str.Replace("{6}", data.Tables[1].Rows[i]["count"].ToString().Trim());
                upload_str = upload_str.Replace("{7}", osArch);
                upload_str = upload_str.Replace("{8}", source);
                upload_str = upload_str.Replace("{9}", os);
                upload_str = upload_str.Replace("{10}", productList);
                upload_str = upload_str.Replace("{11}", c_domain_id_guid);



                Log.LogMessage("Upload: product_id = " + product_id + " ; event_id = " + event_id + " ; component_id = " + component_id);
                if (SendToServer(upload_str) == true)
                {
                    //mark the message to remove from cache
                    data.Tables[1].Rows[i]["is_remove"] = true;
                }
                else
                {
                    //we have to much upload errors exit
                    if (this.number_of_upload_error > Intel.RemoteMonitoring.Properties.Settings.Default.number_allowed_errors)
                    {
                        Log.LogMessage("Close agent since number of upload error more than allowed");
                        return;
                    }
                }
            }//for (int i = 0; i < data.Tables[1].Rows.Count; i++)
        }//public void UploadDataToServer()

        //get current 'source value' for RM protocol 
        // "none" if there are no information
        // "internal" if we are in domain.intel
        // "external" if we are not in domain.intel
        const String env_var_name = "PhoneHomeSendEventsAsExternalSource";
        /// <summary>
        /// A joined domain decides the result directly. Otherwise the DNS suffixes are scanned. An
        /// environment variable set to exactly 1 forces external in every case.
        /// </summary>
        String GetSourceValue()
        {
            String ret = "none";
            String domainName;

            domainName = Tools.Tools.GetNetworkDomainName().Trim();
            if (!string.IsNullOrEmpty(domainName))
            {
                // Case-insensitive substring test on the domain name; any other non-empty domain
                // counts as external.
                if (domainName.ToLower().Contains(".intel."))
                {
                    ret = "internal";
                }
                else
                {
                    ret = "external";
                }
            }
            else
            {
                //we are out of domain
                //detect internal DNS suffix
                List<string> IPs = Tools.Tools.GetDNSSuffixes();
                // A matching suffix sets internal and ends the scan. Each non-empty suffix that
                // does not match sets external. The result stays none when the list is empty or
                // every suffix is empty.
                foreach (string ip in IPs)
                {
                    if (string.IsNullOrEmpty(ip))
						 continue;

					if (ip.ToLower().Contains(".intel.")) {
						ret = "internal";
						break;
					   }
					ret = "external";
                }
            }

            //if we have 'PhoneHomeSendEventsAsExternalSource' env variable
            string ex_source_env = Environment.GetEnvironmentVariable(env_var_name);
            // Only the exact string 1 counts; an unset variable gives null and changes nothing.
            if (ex_source_env == "1")
            {
                Log.LogMessage("Detected '" + env_var_name + " = 1' env var");
                ret = "external";
            }


            return ret;
        }

        //return Windows version name
        private string GetOSName()
        {
            return Environment.OSVersion.VersionString;
        }

        //send message to web server
        private bool SendToServer(String upload_str)
        {
            bool ret = false;
            // The configured URL is used as a format string, so any {0} in it receives the user id
            // without braces.
            String url = string.Format(Intel.RemoteMonitoring.Properties.Settings.Default.server_url, this.user_id);

            //non-ASCII chars can be in Windows version name
            Byte[] byteArray = Encoding.UTF8.GetBytes(upload_str);

            HttpWebRequest webRequest;
            // The content length is the UTF-8 byte count, which differs from the character count
            // whenever multi-byte characters occur.
            webRequest = WebRequestHelper.CreateJsonRequest(url, byteArray.Length);

            try
            {
                // First phase: ret only marks that the body was written, and it is reset before
                // the response is read.
                using (Stream oStream = webRequest.GetRequestStream())
                {
                    oStream.Write(byteArray, 0, byteArray.Length);
                    ret = true;
                }
            }
            catch (WebException e)
            {
                Log.LogError("GetRequestStream. Exception: " + e.Message + " ; Status: " + e.Status.ToString());
            }
            catch (Exception e)
            {
                Log.LogError("GetRequestStream. Exception: " + e.Message);
            }

            if (ret)
            {
                ret = false;
                try
                {
                    // Second phase, reached only after a full write. Any status other than 200
                    // counts as failure. Statuses of 400 and above arrive as a WebException and
                    // are logged by the catch.
                    using (HttpWebResponse oResponse = (HttpWebResponse)webRequest.GetResponse())
                    {

                        if (oResponse.StatusCode != HttpStatusCode.OK)
                        {
                            Log.LogError("POST failed. Received HTTP: " + oResponse.StatusCode);
                        }
                        else
                        {
                            Log.LogMessage("Upload is SUCCESS");
                            ret = true;
                        }

                        oResponse.Close();
                    }
                }
                catch (WebException e)
                {
                    Log.LogError("GetResponse. Exception: " + e.Message + " ; Status: " + e.Status.ToString());
                }
                catch (Exception e)
                {
                    Log.LogError("GetResponse. Exception: " + e.Message);
                }
            }

            if (!ret)
            {
                // Each failed post, at either phase, adds one to the count that UploadDataToServer
                // compares with the allowed limit.
                this.number_of_upload_error++;
            }
            return ret;
        }//private bool SendToServer(String upload_str)

        //remove uploaded data from RM local DB
        public void RemoveUploadedDataFromDB()
        {
            // Reads the flags that the upload step set in data, so it must run after
            // LoadDataFromDB returned true. It opens its own writable connection.
            Log.LogMessage(" *** Remove uploaded data from RM local Data Base");
            
            LocalDb rmdb = new LocalDb();

            //open DB
            if (rmdb.OpenDb(false))
            {
                // All deletes share one transaction, committed at the end. DBExecuteNonQuery logs
                // and returns false instead of throwing, so a failed delete is skipped and the
                // commit still runs.
                var trsn = rmdb.BeginTransaction();
                try
                {
                    string sql;

                    for (int i = 0; i < data.Tables[0].Rows.Count; i++)
                    {
                        if ((Boolean)(data.Tables[0].Rows[i]["is_remove"]))
                        {
                            sql = "DELETE FROM events_i WHERE id=@id";
                            rmdb.DBExecuteNonQuery(sql, trsn,
                                new SQLiteParameter("@id", data.Tables[0].Rows[i]["id"]));
                        }
                    }//for (int i = 0; i < data.Tables[0].Rows.Count; i++)

                    for (int i = 0; i < data.Tables[1].Rows.Count; i++)
                    {
                        if ((Boolean)(data.Tables[1].Rows[i]["is_remove"]))
                        {
                            // Bulk rows are matched by product, event and component id, so every
                            // events_b row with that combination is deleted.
                            sql = "DELETE FROM events_b WHERE product_id=@product_id";
                            sql += " AND event_id=@event_id";
                            sql += " AND component_id=@component_id";
                            rmdb.DBExecuteNonQuery(sql, trsn,
                                new SQLiteParameter("@product_id", data.Tables[1].Rows[i]["product_id"].ToString()),
                                new SQLiteParameter("@event_id", data.Tables[1].Rows[i]["event_id"].ToString()),
                                new SQLiteParameter("@component_id", data.Tables[1].Rows[i]["component_id"].ToString()));
                        }
                    }//for (int i = 0; i < data.Tables[1].Rows.Count; i++)

                    trsn.Commit();
                }
                catch (Exception ex)
                {
                    Log.LogMessage("RemoveUploadedDataFromDB() Exception: " + ex.Message);
                    trsn.Rollback();
                }
            }// open DB


            // Also runs when OpenDb failed; CloseDb does nothing for resources that are already
            // null.
            rmdb.CloseDb();
        }//public void RemoveUploadedDataFromDB()
    }
}
