/*
 * Push-message service that plugs this app's pieces into a shared base service: the activity to
 * open, the small notification icon, and a coloured icon bitmap decoded from a drawable resource.
 */
using System;

using Android.App;

namespace Daldebex.Droid
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class DaldebexFirebaseMessagingService : Miberio.Droid.MiberioFirebaseMessagingService
    {
        protected override Type GetActivity()
        {
            return typeof(MainActivity);
        }

        protected override int GetIcon()
        {
            return Resource.Drawable.icon;
        }

        protected override Android.Graphics.Bitmap GetColouredIcon()
        {
            return Android.Graphics.BitmapFactory.DecodeResource(Resources, Resource.Drawable.icon_coloured);
        }
    }
}
