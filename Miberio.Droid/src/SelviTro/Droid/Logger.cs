/*
 * File logger for the app: text lines go to a three-file daily rotation, and numbered X, Y, Z
 * sample dumps go to a five-slot rotation, all under a logs folder in the app's files directory.
 * When that folder cannot be written at construction, path_ stays null and every write does
 * nothing. Public methods lock the instance, and Load lists whichever files exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Util;

namespace SelviTro.Droid
{
	public class Logger : ILogger
	{
		private const int MaxDataFiles = 5;

		string path_;
		IThread thread_;
        public string tag_;

        /// <summary>
        /// Returns null when a test file cannot be written, which disables logging. A Mkdir failure
        /// is not reported here and only shows up as that failed test write. The file test.txt
        /// stays in the folder.
        /// </summary>
        public static string getLogPath(Context context)
        {
			Java.IO.File logs = new Java.IO.File(System.IO.Path.Combine(context.FilesDir.AbsolutePath, "logs"));
			try
			{
				logs.Mkdir();
			}
			catch
			{
			}
			var path = logs.AbsolutePath;

			// Check if we can actually write to this path
			// Had a strange case where fails ona Pixel 3...
			var text = System.IO.Path.Combine(path, "test.txt");
			try
			{
				using (var sw = File.CreateText(text))
				{
					sw.WriteLine("test");
				}
			}
			catch
			{
				Android.Util.Log.Info("Logging disabled - cannot write to log file {0}", path);
				return null;
			}
			Android.Util.Log.Info("a8", "log file is in " + path );

            return path;
        }
		public Logger(Context context, string tag, IThread threader)
		{
			tag_ = tag;
			thread_ = threader;

            path_ = getLogPath(context);
        }

		/// <summary>
		/// Slot chosen by local day of year mod 3. Example: day 200 with offset 0 gives log2.txt,
		/// and offset 1 gives log0.txt.
		/// </summary>
		string getLogFile(int offset)
		{
			return System.IO.Path.Combine(path_, string.Format("log{0}.txt", (DateTime.Today.DayOfYear + offset) % 3));
		}
		string getDataFile(int offset)
		{
			return System.IO.Path.Combine(path_, string.Format("data{0}.txt", offset));
		}

		/// <summary>
		/// Log message to file
		/// </summary>
		/// <param name="message">Message.</param>
		public void Log(string message, params object[] arg)
		{
			lock(this)
			{
				LogInner("log", tag_, message, arg);
			}
		}

		public void FileRaw(int steps, BuddyBand2RawDataSet data, string text)
		{
			lock (this)
			{
				FileRawInner(steps, data, text);
			}
		}

		/// <summary>
		/// Uses the first missing slot; when all five exist, deletes the one with the oldest
		/// creation time and reuses it. Example: data0 to data4 present with data2 oldest, so data2
		/// is rewritten. The Log call at the end locks this again, which C# locks allow on the same
		/// thread.
		/// </summary>
		private void FileRawInner(int steps, BuddyBand2RawDataSet data, string text)
		{
			DateTime now = DateTime.UtcNow;

			if (path_ == null)
			{
				return;
			}

			// Figure out what file to write to
			string[] files = new string[MaxDataFiles];
			bool[] exists = new bool[MaxDataFiles];
			DateTime[] tod = new DateTime[MaxDataFiles];
			int oldest = -1;
			int unused = -1;

			for (int Ii = 0; Ii < MaxDataFiles; ++Ii)
			{
				string name = getDataFile(Ii);
				files[Ii] = name;
				exists[Ii] = System.IO.File.Exists(name);
				if (exists[Ii])
				{
					tod[Ii] = System.IO.File.GetCreationTime(name);

					if (oldest < 0 || tod[Ii] < tod[oldest])
					{
						oldest = Ii;
					}
				}
				else
				{
					if (unused < 0)
					{
						unused = Ii;
					}
				}
			}
			if (unused < 0)
			{
				if (oldest >= 0)
				{
					System.IO.File.Delete(files[oldest]);
					unused = oldest;
				}
				else
				{
					unused = 0;
				}
			}

			// Write out a new file
			using (var sw = System.IO.File.CreateText(files[unused]))
			{
				// Three header lines, then one line per sample: its index, X, Y and Z.
				sw.WriteLine("# Steps: {0}", steps);
				sw.WriteLine("# Collected: {0}", data.date_started.ToUniversalTime());
				sw.WriteLine("# Comment: {0}", text);
				int Ii = 0;
				foreach (var detail in data.data)
				{
					sw.WriteLine("{0},{1},{2},{3}", Ii, detail.X, detail.Y, detail.Z);
					Ii++;
				}
			}
			Log("Raw data written to {0}", files[unused]);
		}

        /// <summary>
        /// Writes to today's file, then deletes the next day's file, so when the date moves on
        /// writing starts in an empty file while yesterday's remains. Example on day 200: append to
        /// log2.txt and delete log0.txt; on day 201 log0.txt is created fresh and log1.txt deleted.
        /// </summary>
        private void LogInner(string type, string tag, string message, params object[] arg)
        {
            DateTime now = DateTime.UtcNow;

            var msg = String.Format(message, arg);

            long tid = thread_.ThreadId();
            var line = System.String.Format("{0} {1}:{2} {3} {4}", now.ToString(), type, tid, tag, msg);

            if (path_ == null)
            {
                return;
            }

            // Prefer to use log0 if its goes into another day past 23:00
            string day0 = getLogFile(0);
            string day1 = getLogFile(1);


            // Up to three attempts, with a short SyncSleep after each IOException; after the third
            // failure the line is dropped, and other exception types propagate to the caller.
            int attempt = 0;
            while (true)
            {
                try
                {
                    if (System.IO.File.Exists(day0))
                    {
                        using (var sw = System.IO.File.AppendText(day0))
                        {
                            sw.WriteLine(line);
                        }
                    }
                    else
                    {
                        using (var sw = System.IO.File.CreateText(day0))
                        {
                            sw.WriteLine(line);
                        }
                    }
                    break;
                }
                catch (IOException)
                {
                    thread_.SyncSleep(0.01);
                }
                if (++attempt == 3)
                    break;
            }
            if (System.IO.File.Exists(day1))
            {
                System.IO.File.Delete(day1);
            }

        }

        // Utilities for the email database
        public List<string> Load()
		{
            // Full paths of the existing log0 to log2 files, then data0 to data4; empty when
            // logging is disabled.
            List<string> output = new List<string>();
            if (path_ != null)
            {
                string day0 = System.IO.Path.Combine(path_, "log0.txt");
                string day1 = System.IO.Path.Combine(path_, "log1.txt");
                string day2 = System.IO.Path.Combine(path_, "log2.txt");
                if (System.IO.File.Exists(day0))
                {
                    output.Add(day0);
                }
                if (System.IO.File.Exists(day1))
                {
                    output.Add(day1);
                }
                if (System.IO.File.Exists(day2))
                {
                    output.Add(day2);
                }
                for (int Ii = 0; Ii < MaxDataFiles; ++Ii)
                {
                    string name = getDataFile(Ii);
                    if (System.IO.File.Exists(name))
                    {
                        output.Add(name);
                    }
                }
            }
            return output;
		}
	}
}
