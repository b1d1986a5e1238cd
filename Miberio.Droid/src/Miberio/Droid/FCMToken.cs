/*
 * Defines two push registration tokens, one for FCM and one for ADM, each holding the device push
 * token together with the app's name and version. Register and Unregister forward these to the
 * matching RestClient calls, passing the caller's token first and the push token last;
 * registration also sends a device description. IsSameAs returns true only when the other token is
 * the same class and all three strings match, so an FCM token never matches an ADM token.
 */
using System;
using System.Threading.Tasks;

namespace Miberio.Droid
{
    //registration tokens
    public class FCMToken : RegistrationToken
    {
        /// <summary>
        /// Push token from the messaging service. It is separate from the token argument that
        /// Register and Unregister receive.
        /// </summary>
        String fcm_token_;
        string app_name_;
        string app_version_;


        public FCMToken(string app_name, string app_version, string token)
        {
            this.fcm_token_ = token;
            this.app_name_ = app_name;
            this.app_version_ = app_version;
        }

        public override Task Register(RestClient client, string token)
        {
            // The description has the form Android:<SDK level>:<manufacturer> <model>, where the
            // SDK level is taken as an integer.
            return client.RegisterFCM(token, app_name_, app_version_, String.Format("Android:{0}:{1} {2}", (int)Android.OS.Build.VERSION.SdkInt, global::Android.OS.Build.Manufacturer, global::Android.OS.Build.Model), fcm_token_);
        }

        public override Task Unregister(RestClient client, string token)
        {
            return client.UnregisterFCM(token, fcm_token_);
        }

        public override bool IsSameAs(RegistrationToken token)
        {
            if (token != null && token is FCMToken)
            {
                FCMToken f = (FCMToken)token ;

                // String.Equals here compares ordinally and is case-sensitive, so a version that
                // differs only in letter case counts as different.
                if (!this.fcm_token_.Equals(f.fcm_token_))
                {
                    return false;
                }
                if (!this.app_name_.Equals(f.app_name_))
                {
                    return false;
                }
                if (!this.app_version_.Equals(f.app_version_))
                {
                    return false;
                }
                return true;
            }
            return false;
        }
    }

    //registration tokens
    public class ADMToken : RegistrationToken
    {
        String adm_token_;
        string app_name_;
        string app_version_;


        public ADMToken(string app_name, string app_version, string token)
        {
            this.adm_token_ = token;
            this.app_name_ = app_name;
            this.app_version_ = app_version;
        }

        public override Task Register(RestClient client, string token)
        {
            // Uses the same device description format as the FCM token.
            return client.RegisterADM(token, app_name_, app_version_, String.Format("Android:{0}:{1} {2}", (int)Android.OS.Build.VERSION.SdkInt, global::Android.OS.Build.Manufacturer, global::Android.OS.Build.Model), adm_token_);
        }

        public override Task Unregister(RestClient client, string token)
        {
            return client.UnregisterADM(token, adm_token_);
        }

        public override bool IsSameAs(RegistrationToken token)
        {
            if (token != null && token is ADMToken)
            {
                ADMToken f = (ADMToken)token;

                if (!this.adm_token_.Equals(f.adm_token_))
                {
                    return false;
                }
                if (!this.app_name_.Equals(f.app_name_))
                {
                    return false;
                }
                if (!this.app_version_.Equals(f.app_version_))
                {
                    return false;
                }
                return true;
            }
            return false;
        }
    }


}
