// Lets the other Android stand-ins (AndroidX, Forms platform, Firebase, billing...) reach the process state of this one, as the real libraries reach the Android runtime.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Xamarin.AndroidX")]
[assembly: InternalsVisibleTo("Xamarin.Android.Support")]
[assembly: InternalsVisibleTo("Xamarin.Forms.Platform.Android")]
[assembly: InternalsVisibleTo("Xamarin.Firebase")]
[assembly: InternalsVisibleTo("Xamarin.GooglePlayServices")]
[assembly: InternalsVisibleTo("Com.Android.Vending.Billing")]
[assembly: InternalsVisibleTo("AmazonIapV2Android")]
[assembly: InternalsVisibleTo("NGraphics.Android")]
[assembly: InternalsVisibleTo("Vernacular.Android")]
[assembly: InternalsVisibleTo("Square.OkHttp")]
