// Stand-in for a product's installer, the file an update downloads and the core runs: its full-image
// and upgrade installs and its on-line installer. It does what the manager can see of an installer:
//   Installer.exe [--silent] [--upgrade] [--exit-code N]
//     installs; the exit code is N (0 when not given)
//   Installer.exe --get-download-list FILE --download-path PATH --source URL --files NAME;NAME...
//     the on-line installer's download list: fetches each named file from URL, and writes to FILE
//     the list the core's UpgradeDownloadListParser reads (each file's URL, its target in PATH, size
//     and MD5), with the first file as the module to run, by the arguments "--silent --upgrade".
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Text;

[assembly: AssemblyVersion("1.0.0.0")]

namespace StandIn.Installer
{
    public static class Program
    {
        private const string UpgradeArguments = "--silent --upgrade";

        public static int Main(string[] args)
        {
            string listFile = Argument(args, "--get-download-list");
            int exitCode = Convert.ToInt32(Argument(args, "--exit-code") ?? "0");

            Console.WriteLine("Installer stand-in: " + string.Join(" ", args));
            if (listFile != null)
            {
                try
                {
                    WriteDownloadList(listFile, Argument(args, "--download-path"), Argument(args, "--source"), Argument(args, "--files"));
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Installer stand-in: cannot write the download list: " + e.Message);
                    return 1;
                }
            }
            return exitCode;
        }

        private static string Argument(string[] args, string name)
        {
            int i = Array.IndexOf(args, name);
            return (i != -1 && i + 1 < args.Length) ? args[i + 1] : null;
        }

        private static void WriteDownloadList(string listFile, string downloadPath, string source, string files)
        {
            StringBuilder xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<process>\n");
            string[] names = files.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            using (WebClient client = new WebClient())
            using (MD5 md5 = MD5.Create())
            {
                foreach (string name in names)
                {
                    string url = source.TrimEnd('/') + "/" + name;
                    byte[] data = client.DownloadData(url);
                    string hash = BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "").ToLower();
                    xml.Append("  <download><url>" + SecurityElement.Escape(url) + "</url><target>" +
                               SecurityElement.Escape(Path.Combine(downloadPath, name)) + "</target><size>" + data.Length +
                               "</size><md5>" + hash + "</md5></download>\n");
                }
            }
            xml.Append("  <execute><module>" + SecurityElement.Escape(Path.Combine(downloadPath, names[0])) +
                       "</module><arguments>" + UpgradeArguments + "</arguments></execute>\n</process>\n");
            File.WriteAllText(listFile, xml.ToString(), Encoding.UTF8);
        }
    }
}
