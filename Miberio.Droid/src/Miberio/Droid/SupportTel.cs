/*
 * Opens the phone dialer with a number filled in: the support line, the emergency number or any
 * given number. ActionDial only shows the number, and the user still has to press call. Each
 * method returns false when no activity resolves the intent. When test is true, each method
 * returns true after that check without starting the dialer.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Net;

namespace Miberio.Droid
{
    public static class SupportTel
    {
        public static bool sendSupportTel(Android.Content.Context context, bool test)
        {
            // The constant is parsed as a complete URI. Unlike sendTelephoneCall, no "tel:" prefix
            // is added here.
            var u = global::Android.Net.Uri.Parse(Constants.SupportTel);
            var intent = new Intent(Intent.ActionDial, u);
            var pacman = context.PackageManager;
            // An empty result means no dialer is installed, for example on some tablets.
            var resolveInfo = pacman.QueryIntentActivities(intent, 0);
            if (resolveInfo.Count <= 0)
            {
                return false;
            }

            if (!test)
            {
                context.StartActivity(intent);
            }
            return true;

        }

        public static bool call112(Android.Content.Context context, bool test)
        {
            // Parsed as is, like the support number, so the constant carries its own scheme.
            var u = global::Android.Net.Uri.Parse(Constants.EmergencyTel);
            var intent = new Intent(Intent.ActionDial, u);
            var pacman = context.PackageManager;
            var resolveInfo = pacman.QueryIntentActivities(intent, 0);
            if (resolveInfo.Count <= 0)
            {
                return false;
            }

            if (!test)
            {
                context.StartActivity(intent);
            }
            return true;

        }

        public static bool sendTelephoneCall(Android.Content.Context context, string telNumber, bool test)
        {
            // A number of "0123" becomes the URI tel:0123. The number is concatenated without
            // escaping.
            var u = global::Android.Net.Uri.Parse("tel:" + telNumber);
            var intent = new Intent(Intent.ActionDial, u);
            var pacman = context.PackageManager;
            var resolveInfo = pacman.QueryIntentActivities(intent, 0);
            if (resolveInfo.Count <= 0)
            {
                return false;
            }

            if (!test)
            {
                context.StartActivity(intent);
            }
            return true;

        }


    }
}
