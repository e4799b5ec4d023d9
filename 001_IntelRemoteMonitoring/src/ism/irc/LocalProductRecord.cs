using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Intel.RemoteMonitoring;
using Intel.RemoteMonitoring.Tools;
using System.Windows.Forms;

namespace Intel.RemoteMonitoring.ism.irc
{
    //api wrapper around IRC records
    public class LocalProductDataProvider
    {
        //Base path to records
        private const string DataBaseRefPath = "\\Intel Corporation" +
                                               "\\Intel® Software Manager" +
                                               "\\DataBase\\IRC\\";
        
        //Calculates path to database
        public static string GetDataBaseLocation(bool perUser)
        {
            // Returns the directory even when creating it failed, so callers must still check
            // whether it exists before reading from it.
            String localPath;

            //Calculate separate parts
            String personalPath = Environment.GetFolderPath(perUser ? Environment.SpecialFolder.LocalApplicationData : Environment.SpecialFolder.CommonApplicationData);

            //Concatenate to have the path to bin files
            localPath = personalPath + LocalProductDataProvider.DataBaseRefPath;

            //Make sure that the path exists
            try
            {
                // Creating the folder here means later lookups never have to handle a missing
                // parent path, at least when the create succeeds.
                if (!Directory.Exists(localPath))
                {
                    Directory.CreateDirectory(localPath);
                }
            }
            catch (Exception ex)
            {
                // A failure is only logged and not thrown, so a read-only or denied profile folder
                // still yields a path.
                Log.LogWarning("Cannot create path: " + localPath + " ; exception: " + ex.Message);
            }

            return localPath;
        }


        /// <summary>
        /// Collects UpdateIDs from the per-user store first, then the machine-wide store, into one
        /// ';'-separated string such as "A;B". It returns false if either scan fails, but the ids
        /// already gathered are kept.
        /// </summary>
        public bool GetListOfProducts(out String listProducts)
        {
            // The out value is always assigned, so it stays "" when both folders are missing or
            // empty.
            listProducts = "";
            bool ret = true;

            try
            {
                // Both scans always run, so a failure in the per-user folder does not skip the
                // machine-wide one.
                if (!ScanDirectory(ref listProducts, GetDataBaseLocation(true), true))
                {
                    ret = false;
                }

                if (!ScanDirectory(ref listProducts, GetDataBaseLocation(false), false))
                {
                    ret = false;
                }
            }
            catch (Exception ex)
            {
                Log.LogError("GetListOfProducts: exceptions: " + ex.Message);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Appends to listProducts in place. A missing folder counts as success, and any exception
        /// stops the scan, returns false and keeps the ids appended so far.
        /// </summary>
        bool ScanDirectory(ref String listProducts, String dataBasePath, bool perUser)
        {
            try
            {
                //Calculate current database location
                DirectoryInfo di = new DirectoryInfo(dataBasePath);

                //Skip a missing database directory
                if (di.Exists)
                {

                    //list to store records
                    FileInfo[] files = di.GetFiles("*.ini");

                    //Enumerate over all products we can find
                    foreach (FileInfo fi in files)
                    {
                        //Move onto the next *.ini file iff valid
                        if (fi.Extension != ".ini") continue;


                        //Pick up Update GUID from the IRC Product Record
                        LocalProductRecord rec = new LocalProductRecord(perUser);

                        //Lets load it into memory
                        if (rec.Load(fi.FullName))
                        {
                            //Package up into returned string
                            String id = rec.GetValue(LocalProductRecord.ISMFieldUpdateId, "");
                            // Empty ids and the "NONE" placeholder are left out so they never
                            // reach the uploaded product list.
                            if (id != "" && id != LocalProductRecord.ISMFieldUndefinedValue)
                            {
                                //skip dups
                                if (!listProducts.Contains(id))
                                {
                                    //append if needed with ';' delimiter
                                    if (listProducts == "")
                                    {
                                        // The first id goes in with no leading delimiter. Each
                                        // later id adds ";" in front, so the list never starts or
                                        // ends with ';'.
                                        listProducts = id;
                                    }
                                    else
                                    {
                                        listProducts += ";" + id;
                                    }
                                }
                            }
                        }
                    }//foreach (FileInfo fi in files)
                }//if di.Exists

            }
            catch (Exception ex)
            {
                Log.LogError("ScanDirectory: exceptions: " + ex.Message);
                return false;
            }

            return true;
        }

    }// class LocalProductDataProvider

    //Holds a record in IRC Registration DB
    public class LocalProductRecord
    {
        //Field list
        public const string ISMFieldUndefinedValue = "NONE";
        /// <summary>
        /// Key looked up by GetValue. Keys are case-sensitive because the dictionary uses the
        /// default comparer.
        /// </summary>
        public const string ISMFieldUpdateId = "UpdateID";

        //Record's m_fieldlist
        Dictionary<String, String> _fieldlist = new Dictionary<string, string>(0);

        //RecordId is Guid/ProductId/KitGuid without '{' '}' symbols
        String _recordId = "";
        /// <summary>
        /// Chooses the per-user or the machine-wide folder, and is fixed at construction.
        /// </summary>
        bool _perUser;
        String _dataBaseLocation;
        String _recordFileName;


        public LocalProductRecord(bool perUser)
        {
            _perUser = perUser;
            // The folder is resolved and created once, at construction. Later changes to RecordId
            // only rebuild the file name under this folder.
            _dataBaseLocation = LocalProductDataProvider.GetDataBaseLocation(_perUser);
            _recordFileName = "";
        }

        public String RecordId
        {
            get { return _recordId; }
            set
            {
                // Setting the id immediately rebuilds RecordFileName. An empty id leaves the
                // previous file name unchanged.
                _recordId = value;
                MakeRecordFileName();
            }
        }

        public Boolean PerUser
        {
            get { return _perUser; }
        }

        public String RecordFileName
        {
            get { return _recordFileName; }
        }

        /// <summary>
        /// Builds "&lt;database folder&gt;\&lt;id&gt;.ini". For example, id "ABC" gives
        /// "...\DataBase\IRC\ABC.ini".
        /// </summary>
        private bool MakeRecordFileName()
        {
            //Make recordFileName from product record Id
            if (_recordId != String.Empty)
            {
                _recordFileName = Path.Combine(_dataBaseLocation, _recordId + ".ini");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the last file name set by RecordId or by an earlier Load(path). If neither has
        /// happened, the name is "", no file exists, and the call returns true with no fields.
        /// </summary>
        public bool Load()
        {
            return Load(_recordFileName);
        }

        /// <summary>
        /// Returns true for a missing file, leaving the field list empty, so true does not mean the
        /// file was found. Lines are read as "name=value". A repeated name makes Dictionary.Add
        /// throw, so Load returns false with only the fields read before that line.
        /// </summary>
        public bool Load(String fileName)
        {
            // Clearing first means a reload never mixes fields from two files.
            _fieldlist.Clear();
            // The file name is stored even if loading fails, so IsExistRecord and Load()
            // afterwards point at this path.
            _recordFileName = fileName;

            StreamReader sr = null;
            try
            {
                //see if file for recordId exists
                if (File.Exists(fileName))
                {
                    // Read-only access, so records are never modified here.
                    FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);


                    sr = new StreamReader(fs, Encoding.ASCII);
                    // The stream is fresh, so this seek to the start is redundant but harmless.
                    sr.BaseStream.Seek(0, SeekOrigin.Begin);

                    
                    //Read the data
                    String line;
                    // Section headers, '#' comments, blank lines and lines without '=' are
                    // skipped, so a record's sections all merge into one flat key space.
                    while ((line = sr.ReadLine()) != null)
                    {
                        //just trim
                        line = line.Trim();

                        //just in case ignore sections and comments
                        if (
                               String.IsNullOrEmpty(line) ||
                                line.StartsWith("[") ||
                                line.StartsWith("#") ||
                                line.IndexOf("=") == -1
                            ) continue;

                        //parse up the name/value pair
                        String name = line.Substring(0, (line.IndexOf("=")) ).Trim();
                        // Only the first '=' splits the line, so the value may itself contain '='.
                        // For example, "a=b=c" gives name "a" and value "b=c".
                        String val = line.Substring((line.IndexOf("=") + 1)).Trim();

                        //add it to the dictionary        
                        _fieldlist.Add(name, val);

                    }

                    // An exception thrown mid-read skips these closes; the finally below closes the
                    // reader, and with it the file, in that case.
                    sr.Close();
                    fs.Close();
                }//if (System.IO.File.Exists(fileName))
            }
            catch (Exception ex)
            {
                Log.LogError("Exception during loading IRC product Registration record: " + ex.Message);
                return false;
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }


            return true;
        }

        public String GetValue(String name, String defaultValue)
        {
            // A missing key returns the caller's default instead of throwing.
            if ( !_fieldlist.ContainsKey(name) ) return defaultValue;

            return _fieldlist[name];
        }

        public bool IsExistRecord()
        {
            return File.Exists(_recordFileName);
        }

    }//class LocalProductRecord
}
