/*
 * Carries badge-count changes as a broadcast. SendNotification puts the count in an intent with
 * the command action, and a registered receiver hands non-negative counts to its delegate.
 */
using Android.Content;
using Android.OS;
using SelviTro;
using Xamarin.Forms;

namespace Miberio.Droid
{
	public class BadgerStatusReceiver : BroadcastReceiver
	{
		public interface Delegate
		{
			void OnBadgeChanged(int count);
		}
		public const string CommandIntent = "com.miberio.badger.notification";
		//
		public void Register(Context context)
		{
			var filter = new IntentFilter(CommandIntent);
			// On Android 13 (Tiramisu) and later the receiver is registered as not exported.
			if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
				context.RegisterReceiver(this, filter, ReceiverFlags.NotExported);
			else
				context.RegisterReceiver(this, filter);
		}
		//
		private Delegate instance_;
		private ILogger logger_;
		//
		public BadgerStatusReceiver(Delegate d, ILogger l)
		{
			instance_ = d;
			logger_ = l;
		}
		public static void SendNotification(Context context, int count)
		{
			var intent = new Intent(CommandIntent);
			intent.PutExtra("count", count);
			context.SendBroadcast(intent);
		}
		/// <summary>
		/// Any exception, including one thrown by the delegate, is swallowed.
		/// </summary>
		public override void OnReceive(Context context, Intent intent)
		{
			try
			{
				if (instance_ != null)
				{
					//
					// Get command
					// Get parameters
					//
					int count = intent.GetIntExtra("count", -1);
					// A missing count extra reads as -1 and is ignored, so a count of zero still
					// reaches the delegate.
					if(count >= 0)
					{
						instance_.OnBadgeChanged(count);
					}
				}
			}
			catch (System.Exception) { }

		}
	}
}
