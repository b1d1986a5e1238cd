/*
 * Builds a send intent for a bug report and starts it. The intent is addressed to a fixed address,
 * with a subject formed from the app name. Its text holds the time, app version, device and
 * Android version, followed by any user details. Log files are attached as FileProvider content
 * URIs. copy_file streams one file into another.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using Java.IO;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Miberio.Droid
{
	public static class BugReporter
	{
		/// <summary>
		/// Returns false when no installed activity handles the intent. With a null info it only
		/// makes that check and returns true without starting anything.
		/// </summary>
		public static bool sendBugReport(Android.Content.Context context, string package_name, List<String> logs, string app_name, BugReportInfo info)
		{
			// ActionSendMultiple lets ExtraStream carry a list of attachments rather than one.
			var intent = new Intent(Intent.ActionSendMultiple);
			var pacman = context.PackageManager;
			intent.SetType("text/plain");
			intent.PutExtra(Intent.ExtraEmail, new String[]{Constants.BugReportAddress});
			intent.PutExtra(Intent.ExtraSubject, string.Format ("{0} App Bug Report", app_name));
			var info_pac = pacman.GetPackageInfo(context.PackageName, 0);
			var extraText = string.Format("Date: {0}\n" +
				"App Version: {1} (Build {2})\n" +
				"Device: {3} {4}\n" +
				"Android Version: {5} {6}:{7}\n",
				DateTime.UtcNow,
				info_pac.VersionName, info_pac.VersionCode,
				Build.Manufacturer, Build.Model,
				Build.VERSION.Release, Build.VERSION.Sdk, Build.VERSION.SdkInt);
			// Empty name, phone or message lines are left out. The data-access line is written
			// whenever info is present. The name line follows a blank line.
			if (info != null) {
				if (!string.IsNullOrEmpty(info.Name)) {
					extraText = string.Format("{0}\n" +
						"Full Name: {1}\n", extraText, info.Name);
				}
				if (!string.IsNullOrEmpty(info.Phone)) {
					extraText = string.Format ("{0}Contact Number: {1}\n", extraText, info.Phone);
				}
				extraText = string.Format ("{0}Permission to Access Data: {1}\n", extraText, info.DataAccess ? "Yes" : "No");
				if (!string.IsNullOrEmpty(info.Message)) {
					extraText = string.Format ("{0}Provided Description:\n{1}\n", extraText, info.Message);
				}
			}
			intent.PutExtra(Intent.ExtraText, extraText);
			if (logs != null) {
				List<Android.OS.IParcelable> uris = new List<IParcelable>();
				foreach (string path in logs) {
					using(Java.IO.File f = new Java.IO.File(path)) {
						if (f.Exists() && f.IsFile) {
							try {
								// The authority is "<package_name>.fileprovider", which must match
								// a FileProvider declared by the app. If one file fails, it is
								// logged and skipped, and the others are still attached.
								var furi = AndroidX.Core.Content.FileProvider.GetUriForFile(context, string.Format("{0}.fileprovider", package_name), f);
								uris.Add(furi);
							} catch (Exception ex) {
								System.Console.WriteLine("Formulating log file url: {0}", ex.Message);
							}
						}
					}
				}
				// Paths that are missing or are not plain files are skipped silently. ExtraStream
				// is added only when at least one URI was made.
				if (uris.Count > 0) {
					intent.PutParcelableArrayListExtra(Intent.ExtraStream, uris);
				}
			}
			// Checks whether any activity resolves the fully built intent, attachments included.
			var resolveInfo = pacman.QueryIntentActivities(intent, 0);
			if (resolveInfo.Count <= 0) {
				return false;
			}

			if (info != null) {
				context.StartActivity (intent);		
			}
			return true;
		}

		private static void copy_file(string from, string to)
		{
			using (Java.IO.InputStream inS = new Java.IO.FileInputStream(from))
			using (Java.IO.OutputStream outS = new Java.IO.FileOutputStream (to))
			{ 
				byte[] buffer = new byte[1024];
				int read;
				// Read returns -1 at end of stream, which ends the loop. Only the bytes read in
				// each pass are written, so a partial last chunk is copied exactly.
				while((read = inS.Read(buffer)) > 0) {
					outS.Write(buffer, 0, read);
				}
			}
		}
	}
}
