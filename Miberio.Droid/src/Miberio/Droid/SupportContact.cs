/*
 * Opens the user's mail app with a prefilled message. sendSupportContact writes to the fixed
 * support address with device and app details and a prompt. sendEmail uses a given address,
 * subject and body. Both return false when no activity resolves the intent. With test set to true,
 * they return after that check without launching.
 */
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Miberio.Droid
{
	public static class SupportContact
	{
		/// <summary>
		/// The subject becomes "&lt;app_name&gt; App Support".
		/// </summary>
		public static bool sendSupportContact(Android.Content.Context context, string app_name, bool test)
		{
			var intent = new Intent(Intent.ActionSendMultiple);
			var pacman = context.PackageManager;
			intent.SetType("text/plain");
			intent.PutExtra(Intent.ExtraEmail, new String[]{Constants.SupportAddress});
			intent.PutExtra(Intent.ExtraSubject, string.Format ("{0} App Support", app_name));
			PackageInfo info = pacman.GetPackageInfo(context.PackageName, 0);

			// The text is laid out as the header lines, a blank line, the prompt, then a blank
			// line where the user starts typing.
			var extraText = string.Format("Date: {0}\n" +
				"App Version: {1} (Build {2})\n" +
				"Device: {3} {4}\n" +
				"Android Version: {5} {6}:{7}\n\n" +
				"{8}\n\n",
				DateTime.UtcNow,
				info.VersionName, info.VersionCode,
				Build.Manufacturer, Build.Model,
				Build.VERSION.Release, Build.VERSION.Sdk, Build.VERSION.SdkInt,
				"Please provide as much detail as possible about the support you require. This will help us respond to you quickly.");
			intent.PutExtra(Intent.ExtraText, extraText);
			var resolveInfo = pacman.QueryIntentActivities(intent, 0);
			if (resolveInfo.Count <= 0) {
				return false;
			}
			
			// A test call reports only whether a mail handler exists.
			if (!test) {
				context.StartActivity (intent);		
			}
			return true;

		}

		/// <summary>
		/// Passing test as true checks that a handler exists without opening anything.
		/// </summary>
		public static bool sendEmail(Android.Content.Context context, string emAddress, string emSubject, string emBody, bool test)
		{
			var intent = new Intent(Intent.ActionSendMultiple);
			var pacman = context.PackageManager;
			intent.SetType("text/plain");
			intent.PutExtra(Intent.ExtraEmail, new String[]{emAddress});
			intent.PutExtra(Intent.ExtraSubject, emSubject);
			PackageInfo info = pacman.GetPackageInfo(context.PackageName, 0);

			// The body text is used as given, so braces in it are kept literally.
			var extraText = emBody;
			intent.PutExtra(Intent.ExtraText, extraText);
			var resolveInfo = pacman.QueryIntentActivities(intent, 0);
			if (resolveInfo.Count <= 0) {
				return false;
			}
			
			if (!test) {
				context.StartActivity (intent);		
			}
			return true;
		}
	}
}
