using System;
using System.Threading.Tasks;
using Miberio.Core.Exceptions;
using Xamarin.Forms;
using Miberio;
using Miberio.Core.Services;

namespace Miberio.Services
{
	public class NetworkSevice : IDisposable
	{
		public enum BestConnectionType {
			NoConnection = 0,
			WiFi = 1,
			Carrier = 2
		}

		INetwork _network;
		NetworkStatus _currentNetworkStatus;

		// Get initial status the first time, and again after Change callbacks
		bool _isFirstTime = true;


		#region contructor
		public NetworkSevice ()
		{
			_network = DependencyService.Get<INetwork>();
			_network.ReachabilityChanged += HandleReachabilityChanged;
			// Messages are translated once at construction, so a later language change is not
			// reflected in FriendlyExceptionIfNoNetwork.
			TranslateExtension t = new TranslateExtension ();
			FriendlyExceptionIfNoNetwork = new FriendlyException(t.Convert("NoNetworkHeader"),t.Convert("NoNetworkBody"));
		}

		void HandleReachabilityChanged (NetworkStatus networkStatus)
		{
			_currentNetworkStatus = networkStatus;
		}

		private string _noNetworkHeader = string.Empty;

		private string _noNetworkBody = string.Empty;
		#endregion


		public FriendlyException FriendlyExceptionIfNoNetwork { get; set;}

		/// <summary>
		/// Determines whether this instance is connection available.
		/// </summary>
		/// <returns><c>true</c> if this instance is connection available; otherwise, <c>false</c>.</returns>
		public async Task<bool> IsConnectionAvailableAsync()
		{
			// Note:  This one isn't dependant on _currentNetworkStatus and doesn't want to be, since
			// it actually probes the host server to see if we're truly connected.
			// ... if we get a network status of reachable for our host, then good - else, NO NETWORK!
			return await _network.IsReachable (Globals.GlobalLiveHost, TimeSpan.MinValue);
		}

		public BestConnectionType CurrentBestConnectionType(){
			BestConnectionType bct = BestConnectionType.NoConnection;
			// Only the first call probes the host; later calls rely on ReachabilityChanged having
			// updated _currentNetworkStatus, and the OS query result here is discarded.
			if (_isFirstTime) {
				// Get the network status initially - resets when InternetStatusChange so we get the new status
				_currentNetworkStatus = _network.InternetConnectionStatus(Globals.GlobalLiveHost, TimeSpan.MinValue);
				_isFirstTime = false;
			} else {
				// Get from OS to make sure it's still current
				_network.InternetConnectionStatus ();
			}

			// WiFi takes precedence when both flags are set, so a status with both bits reports
			// WiFi.
			if ((_currentNetworkStatus & NetworkStatus.ReachableViaWiFiNetwork) != 0) {
				bct = BestConnectionType.WiFi;
			} else if ((_currentNetworkStatus & NetworkStatus.ReachableViaCarrierDataNetwork) != 0) {
				bct = BestConnectionType.Carrier;
			}
			return bct;
		}

		/// <summary>
		/// Unhooks the event so the platform network object stops holding this instance.
		/// </summary>
		public void Dispose(){
			this._network.ReachabilityChanged -= HandleReachabilityChanged;
		}
	}
}
