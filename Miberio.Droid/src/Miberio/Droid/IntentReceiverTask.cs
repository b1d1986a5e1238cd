/*
 * Adapters that turn callback results into awaitable tasks. IntentReceived stores the result code
 * and intent, then completes its task with null. PermissionReceived completes with false if any
 * grant is denied, and with true otherwise.
 */
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;

namespace Miberio.Droid
{
	public class IntentReceiverTask : TaskCompletionSource<object>, IIntentReceiver
	{
		public Intent Intent { get; set; }

		public Result Code { get; set; }

		public void IntentReceived(Result code, Intent intent)
		{
			Intent = intent;
			Code = code;
			SetResult(null!);
		}

		~IntentReceiverTask()
		{
			CommonApp.CurrentCommonApp.Log("Destructor called for IntentReceiverTask");
		}
	}

	public class PermissionReceiverTask : TaskCompletionSource<bool>, IPermissionReceiver
	{
		public void PermissionReceived(int requestCode, string[] permissions, Permission[] grantResults)
		{
			// An empty grant array finds no denial and so yields true.
			foreach (Permission p in grantResults)
			{
				if (p == Permission.Denied)
				{
					SetResult(false);
					return;
				}
			}

			SetResult(true);
		}
	}

	public class Activ8NotificationChannel
	{
		public NotificationImportance importance;
		public string nice_name;
	}
}
