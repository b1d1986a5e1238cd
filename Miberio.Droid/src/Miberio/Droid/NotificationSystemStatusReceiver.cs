/*
 * Passes push-notification registration tokens around the app as a package-restricted broadcast.
 * Notify_Registered packs the system name and token under the "registered" command, and the
 * registered receiver hands them to its delegate.
 */
using SelviTro;
using Android.Content;
using Android.OS;

namespace Miberio.Droid
{
	public class NotificationSystemStatusReceiver : BroadcastReceiver
	{
		public interface Delegate
		{
			void OnTokenReceived(string type, string token);
		}
		private const string CommandIntent = "com.miberio.notification_system";
		//
		public void Register(Context context)
		{
			var filter = new IntentFilter(CommandIntent);
			// On Tiramisu and later the receiver is registered as not exported.
			if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
				context.RegisterReceiver(this, filter, ReceiverFlags.NotExported);
			else
				context.RegisterReceiver(this, filter);
		}

		private Delegate instance_;
		private ILogger logger_;
		//
		public NotificationSystemStatusReceiver(Delegate d, ILogger l)
		{
			instance_ = d;
			logger_ = l;
		}

		public static void Notify_Registered(Context context, string system, string token)
		{
			var intent = new Intent(CommandIntent);
			// SetPackage limits delivery to receivers in this app's package.
			intent.SetPackage(context.PackageName);
			intent.PutExtra("command", "registered");
			intent.PutExtra("system", system);
			intent.PutExtra("token", token);
			context.SendBroadcast(intent);
		}
		public override void OnReceive(Context context, Intent intent)
		{
			try
			{
				// An intent without a command makes Equals throw on null, which the catch below
				// swallows, so it is ignored like any other unknown command.
				if (instance_ != null)
				{
					//
					// Get command
					// Get parameters
					//
					string command = intent.GetStringExtra("command");
					//
					if (command.Equals("registered"))
					{
						string type = intent.GetStringExtra("system");
						string token = intent.GetStringExtra("token");
						instance_.OnTokenReceived(type, token);
					}
				}
			}
			catch (System.Exception) { }

		}
	}
}
