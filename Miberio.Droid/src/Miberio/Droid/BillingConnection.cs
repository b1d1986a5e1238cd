/*
 * Binds to the store's billing service by explicit package and exposes its interface through
 * Service; Connect returns a task that OnServiceConnected completes, or that fails at once if the
 * bind is refused, and Disconnect unbinds and clears Service.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Com.Android.Vending.Billing;

namespace Miberio.Droid
{
	/// <summary>
	/// A binding to the Play store's billing service. Connect completes once the service is bound;
	/// Service is null until then.
	/// </summary>
	public class BillingConnection : Java.Lang.Object, IServiceConnection
	{
		TaskCompletionSource<bool> connected_;

		public IInAppBillingService Service { get; private set; }

		public Task Connect()
		{
			// Each call makes a new completion source, so only the latest Connect's task is
			// completed by OnServiceConnected.
			this.connected_ = new TaskCompletionSource<bool>();
			var intent = new Intent("com.android.vending.billing.InAppBillingService.BIND");
			intent.SetPackage("com.android.vending");
			if (!Android.App.Application.Context.BindService(intent, this, Bind.AutoCreate))
			{
				this.connected_.SetException(new InvalidOperationException("Billing service not available"));
			}
			return this.connected_.Task;
		}

		public void Disconnect()
		{
			Android.App.Application.Context.UnbindService(this);
			this.Service = null;
		}

		public void OnServiceConnected(ComponentName name, IBinder service)
		{
			this.Service = IInAppBillingServiceStub.AsInterface(service);
			// TrySetResult tolerates a second connect callback for an already completed task.
			this.connected_.TrySetResult(true);
		}

		public void OnServiceDisconnected(ComponentName name)
		{
			this.Service = null;
		}
	}
}
