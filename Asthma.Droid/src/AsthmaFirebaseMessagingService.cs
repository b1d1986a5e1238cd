/*
 * Receives Firebase Cloud Messaging events through the shared MiberioFirebaseMessagingService
 * base. This subclass supplies only app-specific parts: MainActivity as the activity type, the
 * ic_notif drawable as small icon, and the launcher mipmap decoded to a bitmap as coloured icon.
 */
using System;
using Miberio.Droid;
using Android.App;

namespace Asthma.Droid
{
    [Service()]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class AsthmaFirebaseMessagingService : MiberioFirebaseMessagingService
    {
        protected override Type GetActivity()
        {
            return typeof(MainActivity);
        }

        protected override int GetIcon()
        {
            return Resource.Drawable.ic_notif;
        }

        // The app's coloured launcher icon, beside the plain small icon above.
        protected override Android.Graphics.Bitmap GetColouredIcon()
        {
            return Android.Graphics.BitmapFactory.DecodeResource(Resources, Resource.Mipmap.icon);
        }
    }
}
