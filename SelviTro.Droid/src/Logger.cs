/*
 * Writes log lines and raw X/Y/Z sample dumps into the app's external "logs" folder, and lists
 * those files for retrieval. The constructor resolves the folder once through getLogPath. If that
 * gives null, every write returns early and Load returns an empty list. Text lines rotate across
 * three day-indexed files and sample dumps across five numbered slots. Public writers lock the
 * instance, so calls from different threads are serialized.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Java.Util.Zip;

namespace SelviTro.Droid
{
    public class Logger : ILogger
    {
        /// <summary>
        /// Number of raw-data slots, data0.txt to data4.txt; once all of them exist, the oldest is
        /// overwritten.
        /// </summary>
        const int MaxDataFiles = 5;
        private string path_;
        public string tag_;
        /// <summary>
        /// Supplies the thread id written into each log line and the sleep used between write
        /// retries.
        /// </summary>
        IThread thread_;

        /// <summary>
        /// Returns the external "logs" directory only if a test file can be created there; a
        /// missing directory or any write failure gives null, which turns off file output for this
        /// Logger.
        /// </summary>
        public static string
        getLogPath(Context context)
        {
            // Get possible directory and test it
            Java.IO.File dir = context.GetExternalFilesDir("logs");
            if (dir == null)
            {
                return null;
            }

            string path = dir.AbsolutePath;
            string test = Path.Combine(path, "test.txt");

            // Test that it really works
            try
            {
                using (StreamWriter output = File.CreateText(test))
                {
                    output.WriteLine("test");
                    // Close up
                }
            }
            catch
            {
                Android.Util.Log.Info("Logging disabled - cannot write to log file {0}", path);
                return null;
            }

            Android.Util.Log.Info("a8", "log file is in " + path);
            return path;
        }

        public Logger(Context context, string tag, IThread threader)
        {
            tag_ = tag;
            thread_ = threader;
            path_ = getLogPath(context);
        }

        /// <summary>
        /// Picks one of three daily files by day of year: on day 45, offset 0 gives log0.txt (45 %
        /// 3) and offset 1 gives log1.txt, the slot for the following day.
        /// </summary>
        string getLogFile(int offset)
        {
            return Path.Combine(path_, string.Format("log{0}.txt", (DateTime.Today.DayOfYear + offset) % 3));
        }

        string getDataFile(int offset)
        {
            return Path.Combine(path_, string.Format("data{0}.txt", offset));
        }

        public void Log(string message, params Object[] arg)
        {
            lock (this)
            {
                LogInner("log", tag_, message, arg);
            }
        }

        public void FileRaw(int steps, BuddyBand2RawDataSet data, string text)
        {
            lock (this)
            {
                // FileRawInner calls Log while this lock is held, which works because a C# lock
                // can be re-entered by the same thread.
                FileRawInner(steps, data, text);
            }
        }

        private void FileRawInner(int steps, BuddyBand2RawDataSet data, string text)
        {
            _ = DateTime.UtcNow;
            if (path_ == null)
            {
                return;
            }

            // Scans the slots for the first missing file and for the existing file with the
            // earliest creation time. For example, if data0 and data1 exist and data2 does not,
            // the dump goes to data2.txt.
            string[] datafiles = new string[MaxDataFiles];
            bool[] exists = new bool[MaxDataFiles];
            DateTime[] dates = new DateTime[MaxDataFiles];
            int oldest = -1;
            int empty = -1;
            for (int i = 0; i < MaxDataFiles; i++)
            {
                string file = getDataFile(i);
                datafiles[i] = file;
                exists[i] = File.Exists(file);
                if (exists[i])
                {
                    dates[i] = File.GetCreationTime(file);
                    if (oldest < 0 || dates[i] < dates[oldest])
                    {
                        oldest = i;
                    }
                }
                else if (empty < 0)
                {
                    empty = i;
                }
            }

            // All five slots exist, so the oldest file is deleted and its name reused.
            if (empty < 0)
            {
                if (oldest >= 0)
                {
                    File.Delete(datafiles[oldest]);
                    empty = oldest;
                }
                else
                {
                    empty = 0;
                }
            }

            // Writes # header lines for the step count, the collection start in UTC and the
            // comment, then one row per sample: index, X, Y, Z.
            using (StreamWriter output = File.CreateText(datafiles[empty]))
            {
                output.WriteLine("# Steps: {0}", steps);
                output.WriteLine("# Collected: {0}", data.date_started.ToUniversalTime());
                output.WriteLine("# Comment: {0}", text);
                int n = 0;
                foreach (BuddyBand2RawDatum datum in data.data)
                {
                    output.WriteLine("{0},{1},{2},{3}", n, datum.X, datum.Y, datum.Z);
                    n++;
                }

                // Close up
            }

            Log("Raw data written to {0}", datafiles[empty]);
        }

        void LogInner(string type, string tag, string message, params Object[] arg)
        {
            DateTime date = DateTime.UtcNow;
            string contents = string.Format(message, arg);
            long thread = thread_.ThreadId();
            // Line layout: UTC timestamp, entry type, thread id, tag, formatted message.
            string line = string.Format("{0} {1}:{2} {3} {4}", date, type, thread, tag, contents);
            if (path_ == null)
            {
                return;
            }

            string logfile = getLogFile(0);
            string logfile_old = getLogFile(1);

            // Makes up to three attempts, sleeping briefly after each IOException; if all three
            // fail, the line is dropped. Other exceptions are not caught here.
            for (int attempt = 0; attempt < 3; attempt++)
            {
                try
                {
                    if (File.Exists(logfile))
                    {
                        // File already exists, just add the line
                        using (StreamWriter output = File.AppendText(logfile))
                        {
                            output.WriteLine(line);

                            // Close up
                        }
                    }
                    else
                    {
                        using (StreamWriter output = File.CreateText(logfile))
                        {
                            output.WriteLine(line);

                            // Close up
                        }
                    }
                }
                catch (IOException)
                {
                    thread_.SyncSleep(0.01);
                    continue;
                }

                break;
            }

            // Deleting the next day's slot after each write keeps it from holding lines three days
            // old, so when the day changes logging starts in an empty file.
            if (File.Exists(logfile_old))
            {
                File.Delete(logfile_old);
            }
        }

        /// <summary>
        /// Returns the paths that exist, in fixed order: log0 to log2, then data0 to data4. File
        /// contents are not read.
        /// </summary>
        public List<string> Load()
        {
            var paths = new List<string>();
            if (path_ != null)
            {
                string logfile_a = Path.Combine(path_, "log0.txt");
                string logfile_b = Path.Combine(path_, "log1.txt");
                string logfile_c = Path.Combine(path_, "log2.txt");
                if (File.Exists(logfile_a))
                {
                    paths.Add(logfile_a);
                }

                if (File.Exists(logfile_b))
                {
                    paths.Add(logfile_b);
                }

                if (File.Exists(logfile_c))
                {
                    paths.Add(logfile_c);
                }

                for (int i = 0; i < MaxDataFiles; i++)
                {
                    string logfile = getDataFile(i);
                    if (File.Exists(logfile))
                    {
                        paths.Add(logfile);
                    }
                }
            }

            return paths;
        }
    }
}
