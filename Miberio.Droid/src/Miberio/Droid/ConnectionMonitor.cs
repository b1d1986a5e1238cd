/*
 * Registers a network callback for cellular and Wi-Fi transports when constructed, and forwards
 * each network gain or loss to the activity's ConnectivityChanged. Cancel unregisters the callback
 * and clears manager_, so a second Cancel has no manager left to use.
 */
using Android.OS;
using Android.Content;

using Android.Net;

namespace Miberio.Droid
{
	public class ConnectionMonitor : ConnectivityManager.NetworkCallback
	{
		private MainActivity activity_;
		private ConnectivityManager? manager_;

		public ConnectionMonitor(MainActivity b)
		{
			activity_ = b;

			manager_ = (ConnectivityManager?)activity_.GetSystemService(Android.Content.Context.ConnectivityService);
			NetworkRequest request = new NetworkRequest.Builder().AddTransportType(TransportType.Cellular).AddTransportType(TransportType.Wifi).Build();
			manager_.RegisterNetworkCallback(request, this);
		}

		public void Cancel()
		{
			manager_.UnregisterNetworkCallback(this);
			manager_ = null;
		}

		public override void OnAvailable(Network network)
		{
			activity_.ConnectivityChanged();
		}

		public override void OnLost(Network? network)
		{
			activity_.ConnectivityChanged();
		}
	}
}
