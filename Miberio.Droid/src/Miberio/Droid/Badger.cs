/*
 * Updates the launcher badge by saving the count to default shared preferences under
 * "badge-number" and broadcasting a BADGE_COUNT_UPDATE intent that names this package and its
 * launch activity. GetBadgeCount reads the saved value back, or 0 if none was ever saved.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Preferences;
using Android.App;

namespace Miberio.Droid
{
	public static class Badger
	{
		public static void SetBadge(Context context, int count)
		{
			SetGenericBadge(context, count);
		}

		public static void SetBadgeCount(Context context, int count)
		{
			var prefs = PreferenceManager.GetDefaultSharedPreferences(context);
			var editor = prefs.Edit();
			editor.PutInt("badge-number", count);
			// Commit writes synchronously, so GetBadgeCount sees the new value as soon as this
			// returns.
			editor.Commit();
		}

		public static int GetBadgeCount(Context context)
		{
			var prefs = PreferenceManager.GetDefaultSharedPreferences(context);
			var count = prefs.GetInt("badge-number", 0);
			return count;
		}

		public static void SetGenericBadge(Context context, int count)
		{
			var intent = new Intent("android.intent.action.BADGE_COUNT_UPDATE");
			String badge_count = "badge_count";
			String badge_count_package_name = "badge_count_package_name";
			String badge_count_class_name = "badge_count_class_name";

			// Saving first means GetBadgeCount reflects the requested count even if no launcher
			// handles the broadcast.
			SetBadgeCount(context, count);
			intent.PutExtra(badge_count, count);
			intent.PutExtra(badge_count_package_name, context.PackageName);
			intent.PutExtra(badge_count_class_name, context.PackageManager.GetLaunchIntentForPackage(context.PackageName).Component.ClassName);
			context.SendBroadcast(intent);
		}
	}
}
