/*
 * Background step-counting service for this app: the shared base service takes the activity to
 * open, notification icon, display name and database prefix from these overrides, sharing the
 * prefix with A4App.
 */
using System;
using Android.App;

namespace Daldebex.Droid
{
    [Service]
    public class Qualara4PhoneStepCounterService : Miberio.Droid.PhoneStepCounterService
    {
        protected override Type GetActivity()
        {
            return typeof(MainActivity);
        }

        protected override int GetIcon()
        {
            return Resource.Drawable.icon;
        }

        public override string getAppName()
        {
            return "Miberio⁴";
        }
        
        public override string getDBPrefix()
        {
            return A4App.DB_PREFIX;
        }
    }
}
