/*
 * Static file helpers: a byte count formatted as a localized size string, file and folder removal
 * retried for about five seconds, and MD5, SHA-1 or CRC32 checksums of a file returned as strings.
 * Removal reports the outcome as a bool. The checksum methods return an empty string both when the
 * file is missing and when reading fails, logging the error in the latter case.
 */
using System;
using System.IO;
using System.Threading;
using System.Security.Cryptography;
using Intel.SoftwareManager.Core.Properties;
using Intel.SoftwareManager.Logging;


namespace Intel.SoftwareManager.Core.Tools
{
    public class Tools
    {
        /// <summary>
        /// Divides by 1024 until the value falls below 1024 or terabytes are reached, then formats
        /// it with the matching resource string. For example, 1536 becomes 1.5 with size_kb, and 5
        /// stays 5 with size_byte. Values of 1024 TB and above still use size_tb.
        /// </summary>
        public static string ConvertBytesToGMKstring(double size)
        {
            string ret = "";

            if (size < (1024))
                ret = string.Format(Resources.size_byte, size);
            else
            {
                size = size / 1024; //Kb
                if (size < (1024))
                    ret = string.Format(Resources.size_kb, size);
                else
                {
                    size = size / 1024; //Mb
                    if (size < (1024))
                        ret = string.Format(Resources.size_mb, size);
                    else
                    {
                        size = size / 1024; //Gb
                        if (size < (1024))
                            ret = string.Format(Resources.size_gb, size);
                        else
                        {
                            size = size / 1024; //Tb
                            ret = string.Format(Resources.size_tb, size);
                        }
                    }

                }

            }
            
            return ret;
        }

         //Try to remove file in 5 seconds
        public static bool RemoveFile(string fileName)
        {
            int i;
            // i counts elapsed milliseconds in 500 ms steps, giving at most ten attempts with a
            // 500 ms sleep after each failure.
            for (i = 0; i < 5000; i+=500)
            {
                try
                {
                    if (File.Exists(fileName))
                    { 
                        Log.LogMessage(" Removing file: " + fileName);
                        File.Delete(fileName);
                        Log.LogMessage(" Removed file: " + fileName);
                    }
                    // Reached after a successful delete or when the file does not exist, so a
                    // missing file counts as success.
                    break;
                }
                catch (Exception e)
                {
                    //there is nothing to do
                    Log.LogWarning(" Error during removing: " + fileName + " ; Error: " + e.Message);
                    Thread.Sleep(500);
                }
            }
            // True only when the loop was left by break; after ten failures i is 5000 and false is
            // returned.
            return (i < 5000);
        }

        //Try to remove directory in 5 seconds
        public static bool RemoveDirectory(string folder)
        {
            int i;
            for (i = 0; i < 5000; i += 500)
            {
                try
                {
                    if (Directory.Exists(folder))
                    {
                        // The recursive delete removes all contents; retries and the result work
                        // as in RemoveFile.
                        Directory.Delete(folder, true);
                        Log.LogMessage(" Remove directory: " + folder);
                    }
                    break;
                }
                catch (Exception e)
                {
                    //there is nothing to do
                    Log.LogWarning(" Error during removing: " + folder + " ; Error: " + e.Message);
                    Thread.Sleep(500);
                }
            }

            return (i < 5000);
        }

        public static String CalculateFileMD5Hash(String filePath)
        { 

            String md5Hash = String.Empty;
            if(!File.Exists(filePath))
                return md5Hash; 
            try
            {
                // FileShare.Read lets other readers keep the file open while it is hashed.
                using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
                {
                    md5.ComputeHash(stream);
                    // The hash bytes become lowercase hex without separators, 32 characters for
                    // MD5.
                    md5Hash = BitConverter.ToString(md5.Hash).Replace("-", "").Replace("==", "").ToLower();
                } 
            }
            catch(Exception ex)
            {
                Log.LogError("CalculateFileMD5Hash error: " + ex.Message);
            }
 
            return md5Hash; 
        }

        public static String CalculateFileSHA1Hash(String filePath)
        {

            String sha1Hash = String.Empty;
            if (!File.Exists(filePath))
                return sha1Hash;
            try
            {
                using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider())
                {
                    sha1.ComputeHash(stream);
                    // Same conversion as above, giving 40 hex characters for SHA-1.
                    sha1Hash = BitConverter.ToString(sha1.Hash).Replace("-", "").ToLower();
                }
            }
            catch (Exception ex)
            {
                Log.LogError("CalculateFileSHA1Hash error: " + ex.Message);
            }

            return sha1Hash; 
        }

        public static String CalculateFileCrc32Hash(String filePath)
        {
            String crc32Hash = String.Empty;
            if (!File.Exists(filePath))
                return crc32Hash;
            try
            {
                CRC32 crc32 = new CRC32();
                using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // The result is whatever ToString gives for the value returned by
                    // CRC32.ComputeHash, not the hex conversion used by the other two methods.
                    String hash = crc32.ComputeHash(stream).ToString();
                    crc32Hash = hash;
                }
            }
            catch(Exception ex)
            {
                Log.LogError("CalculateFileCrc32Hash error: " + ex.Message);
            }

            return crc32Hash; 
        }

    }

    
}
