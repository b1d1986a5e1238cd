/*
 * Writes timestamped messages to the console and to one of three log files in the MyDocuments
 * folder, picked by day of year modulo 3. Each write appends to today's file, creating it if
 * needed, then deletes the file at the next index. As a result, only today's file and the one at
 * the preceding index survive a write. Callers reach a lazily created shared instance through
 * Instance. Init writes a startup banner with OS, device and package version details. Load lists
 * whichever of the three files exist. The lock serialises the console write, file write and
 * deletion within one instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Java.IO;
using Xamarin.Forms;

namespace Miberio.Android
{
    public class Logger : Core.Interfaces.ILogger
    {
        private static Logger instance;
        private string folderPath;
        private object _lock = new object();

        public Logger()
        {
            // The folder is created here if missing, so later File calls only need to handle the
            // file itself.
            string downloads = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            folderPath = downloads;
            if (!System.IO.Directory.Exists(downloads))
            {
                System.IO.Directory.CreateDirectory(downloads);
            }
        }

        /// <summary>
        /// With DayOfYear 100, offset 0 gives 100 % 3 = 1, so log1.txt. Offset 1 gives 101 % 3 = 2,
        /// so log2.txt, which is the file Log deletes that day.
        /// </summary>
        private string GetLogPath(int offset)
        {
            return System.IO.Path.Combine(folderPath,
                    string.Format("log{0}.txt", (System.DateTime.Today.DayOfYear + offset) % 3));
        }

        public void Init()
        {
            string codename = string.Empty;
            string sdk = string.Empty;
            string sdkInt = string.Empty;
            // Each Build.VERSION read is guarded separately, so one failing read leaves only that
            // value empty and the banner is still written.
            try
            {
                codename = Build.VERSION.Codename;
            }
            catch
            {
            }
            try
            {
                sdk = Build.VERSION.Sdk;
            }
            catch
            {
            }
            try
            {
                sdkInt = Build.VERSION.SdkInt.ToString();
            }
            catch
            {
            }
            // Unlike the reads above, this lookup isn't guarded. It needs Forms.Context to be set,
            // so Init must run after Forms has been initialised.
            PackageInfo packageInfo = Forms.Context.PackageManager.GetPackageInfo(Forms.Context.PackageName, 0);
            Log("========================================");
            Log("START UP");
            Log("OS: " + codename + "(" + sdk + ":" + sdkInt + ")");
            Log("DEVICE: " + Build.Model);
            Log("VERSION: " + packageInfo.VersionName);
            Log("BUILD: " + packageInfo.VersionCode);
            Log("========================================");
        }

        /// <summary>
        /// Built on first access and reused after that. Every later call shares its folder and
        /// lock.
        /// </summary>
        public static Logger Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Logger();
                }
                return instance;
            }
        }

        /// <summary>
        /// The message is written verbatim: braces in it are not treated as format placeholders.
        /// </summary>
        public void Log(string message)
        {
            lock(_lock)
            {
                System.Console.WriteLine(message);
                string path = GetLogPath(0);
                string deletePath = GetLogPath(1);
                // AppendText and CreateText both end up creating the file if absent; the branch
                // only decides which call opens it.
                if (System.IO.File.Exists(path))
                {
                    using (var file = System.IO.File.AppendText(path))
                    {
                        file.Write(System.DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));
                        file.WriteLine(" : " + message);
                        file.Flush();
                        file.Close();
                    }
                }
                else
                {
                    using (var file = System.IO.File.CreateText(path))
                    {
                        file.Write(System.DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));
                        file.WriteLine(" : " + message);
                        file.Close();
                    }
                }
                // Runs after every write, so the file at the next index is cleared before its day
                // comes. For example, on day 100, log2.txt is removed while log1.txt is written.
                if(System.IO.File.Exists(deletePath))
                {
                    System.IO.File.Delete(deletePath);
                }
            }
        }

        /// <summary>
        /// message is a composite format string filled from arg for both the console and the file.
        /// Braces that aren't valid placeholders make the write throw FormatException.
        /// </summary>
        public void Log(string message, params object[] arg)
        {
            lock(_lock)
            {
                System.Console.WriteLine(message, arg);
                string path = GetLogPath(0);
                string deletePath = GetLogPath(1);
                if (System.IO.File.Exists(path))
                {
                    using (var file = System.IO.File.AppendText(path))
                    {
                        file.Write(System.DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " : ");
                        file.WriteLine(message, arg);
                        file.Flush();
                        file.Close();
                    }
                }
                else
                {
                    using (var file = System.IO.File.CreateText(path))
                    {
                        file.Write(System.DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " : ");
                        file.WriteLine(message, arg);
                        file.Flush();
                        file.Close();
                    }
                }
                if(System.IO.File.Exists(deletePath))
                {
                    System.IO.File.Delete(deletePath);
                }
            }
        }

        /// <summary>
        /// Returns paths, not contents. Order is always log0, log1, log2 rather than by date, and
        /// only files that exist are included, so the list can be empty.
        /// </summary>
        public List<string> Load()
        {
            List<string> files = new List<string>();
            string path0 = System.IO.Path.Combine(folderPath, "log0.txt");
            string path1 = System.IO.Path.Combine(folderPath, "log1.txt");
            string path2 = System.IO.Path.Combine(folderPath, "log2.txt");
            if (System.IO.File.Exists(path0))
            {
                files.Add(path0);
            }
            if (System.IO.File.Exists(path1))
            {
                files.Add(path1);
            }
            if (System.IO.File.Exists(path2))
            {
                files.Add(path2);
            }
            return files;
        }

        /// <summary>
        /// Builds the same text as the unhandled-exception handler, without the marker lines, and
        /// writes it through the plain Log overload, so braces in messages or stack traces are
        /// safe.
        /// </summary>
        public void LogException(Exception ex)
        {
            StringBuilder sb = new StringBuilder();
            Exception exception = ex;
            while (exception != null)
            {
                sb.AppendFormat("{0}\r\n", exception.Message);
                sb.AppendFormat("{0}\r\n", exception.StackTrace);
                sb.AppendFormat("-- Source: {0}\r\n", exception.Source);
                if (exception.TargetSite != null)
                {
                    sb.AppendFormat("-- Target Site: {0}\r\n", exception.TargetSite.Name);
                }
                sb.Append("----------------------\r\n");
                exception = exception.InnerException;
            }
            this.Log(sb.ToString());
        }
    }
}
