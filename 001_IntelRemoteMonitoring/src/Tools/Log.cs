/*
 * Static logging facade over one private singleton that appends timestamped, typed lines to a
 * single text file. Open must be called first. Until then, and after Close or a failed open,
 * LogMessage, LogError and LogWarning still format the line but write nothing. Writes are
 * serialized by locking the singleton, and every line is flushed as it is written.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using Intel.RemoteMonitoring.Tools;

namespace Intel.RemoteMonitoring.Tools
{
    public class Log
    {
        /// <summary>
        /// The one instance behind every static entry point, so one Open affects all callers.
        /// </summary>
        private static Log log = new Log();

        public enum MessageType
        {
            Message = 0,
            Error = 1,
            Warning = 2
        }

        /// <summary>
        /// fs and sw are set and cleared together, and fs being non-null is the test for an open
        /// file.
        /// </summary>
        private System.IO.FileStream fs = null;
        private System.IO.StreamWriter sw = null;
        public Log()
        {
            fs = null;
            sw = null;
        }
        ~Log()
        {
            if (fs != null)
            {
                fs = null;
                sw = null;
            }
        }

        /// <summary>
        /// The line is built outside the lock to keep the critical section short. Any exception
        /// while writing is swallowed, so logging never throws to callers.
        /// </summary>
        private void WriteLine(string msg, MessageType msg_type)
        {
            string message = MakeMessage(msg, msg_type);
            lock (this)
            {
                try
                {
                    if (fs != null)
                    {
                        sw.WriteLine(message);
                    }
                }
                catch
                {
                }
            }
        }
        private string MakeMessage(string msg, MessageType msg_type)
        {
            string str = "";
            switch (msg_type)
            {
                case MessageType.Message:
                    str += "MESSAGE";
                    break;
                case MessageType.Warning:
                    str += "WARNING";
                    break;
                case MessageType.Error:
                    // The trailing spaces pad ERROR to the seven-character width of the other
                    // labels, keeping the columns aligned.
                    str += "ERROR  ";
                    break;
            }
            // Produces lines such as "<short date> <long time> : 7 : ERROR   : disk full", using
            // the current culture and the managed thread id.
            string retVal = string.Format("{0} {1} : {2} : {3} : {4}", DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString(), Thread.CurrentThread.ManagedThreadId, str, msg);
            return retVal;
        }

        private bool OpenLogFile(string file_name)
        {
            // Clearing first means an empty name or a failed open leaves logging disabled.
            fs = null;
            sw = null;
            if (file_name != "")
            {
                try
                {
                    if (File.Exists(file_name))
                    {
                        System.IO.FileInfo fi = new System.IO.FileInfo(file_name);
                        // 5242880 bytes is 5 MiB. A larger file is renamed to name.bak, replacing
                        // any older backup. If the rename fails, the large file is appended to
                        // anyway.
                        if (fi.Length > 5242880)
                        {
                            try
                            {
                                if (File.Exists(file_name + ".bak"))
                                {
                                    File.Delete(file_name + ".bak");
                                }
                                File.Move(file_name, file_name + ".bak");
                            }
                            catch
                            { }
                        }
                        // FileShare.ReadWrite lets other processes read the log while it is held
                        // open.
                        fs = new FileStream(file_name, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                    }
                    else
                    {
                        fs = new FileStream(file_name, FileMode.CreateNew, FileAccess.Write, FileShare.ReadWrite);
                    }
                    sw = new StreamWriter(fs, Encoding.UTF8);
                    sw.AutoFlush = true;
                    sw.BaseStream.Seek(0, SeekOrigin.End);
                }
                catch
                {
                    fs = null;
                    sw = null;
                }
            }
            // Returns true even when no file was opened, so callers cannot detect failure from the
            // result.
            return true;
        }

        private bool CloseLogFile()
        {
            try
            {
                if (fs != null)
                {
                    sw.Flush();
                    fs.Close();
                    fs = null;
                    sw = null;
                }
            }
            catch
            {
            }
            return true;
        }

        public static void LogMessage(string msg)
        {
            log.WriteLine(msg, MessageType.Message);
        }

        public static void LogError(string msg)
        {
            log.WriteLine(msg, MessageType.Error);
        }

        public static void LogWarning(string msg)
        {
            log.WriteLine(msg, MessageType.Warning);
        }

        public static bool Open(string file_name)
        {
            return log.OpenLogFile(file_name);
        }

        public static bool Close()
        {
            return log.CloseLogFile();
        }
    }
}
