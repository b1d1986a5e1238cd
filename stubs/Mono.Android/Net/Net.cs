// Stands in for Android.Net (Uri, ConnectivityManager, NetworkRequest, Network) and Android.Net.Wifi; the network state is the host's own.
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Android.OS;

namespace Android.Net
{
	public sealed class Uri : Java.Lang.Object, IParcelable
	{
		static readonly Dictionary<string, string> content_files_ = new Dictionary<string, string>();

		readonly System.Uri uri_;
		readonly string text_;

		Uri(string text)
		{
			text_ = text;
			System.Uri.TryCreate(text, UriKind.Absolute, out uri_);
		}

		public static Uri Parse(string uriString)
		{
			return new Uri(uriString);
		}

		/// <summary>A content: uri handed out for a file of the app (as a FileProvider does).</summary>
		internal static Uri ForContentFile(string authority, string name, string path)
		{
			var u = new Uri("content://" + authority + "/" + name);
			lock (content_files_)
				content_files_[u.text_] = path;
			return u;
		}

		internal static string FileOfContent(Uri uri)
		{
			lock (content_files_)
			{
				string p;
				return content_files_.TryGetValue(uri.text_, out p) ? p : null;
			}
		}

		public string Scheme
		{
			get
			{
				int i = text_.IndexOf(':');
				return i > 0 ? text_.Substring(0, i) : null;
			}
		}

		public string Path
		{
			get { return uri_ == null ? null : System.Uri.UnescapeDataString(uri_.AbsolutePath); }
		}

		public override string ToString()
		{
			return text_;
		}
	}

	public enum TransportType
	{
		Cellular = 0,
		Wifi = 1,
	}

	public sealed class Network : Java.Lang.Object
	{
		internal Network()
		{
		}
	}

	public sealed class NetworkRequest : Java.Lang.Object
	{
		readonly List<TransportType> transports_;

		NetworkRequest(List<TransportType> transports)
		{
			transports_ = transports;
		}

		public sealed class Builder : Java.Lang.Object
		{
			readonly List<TransportType> transports_ = new List<TransportType>();

			public Builder AddTransportType(TransportType transportType)
			{
				transports_.Add(transportType);
				return this;
			}

			public NetworkRequest Build()
			{
				return new NetworkRequest(new List<TransportType>(transports_));
			}
		}
	}

	/// <summary>
	/// Reports the host's network: a registered callback hears at once (on another thread, as on
	/// Android) about the network that is up, and later when the host's network comes or goes.
	/// </summary>
	public class ConnectivityManager : Java.Lang.Object
	{
		readonly List<NetworkCallback> callbacks_ = new List<NetworkCallback>();
		readonly Network network_ = new Network();
		bool watching_;

		internal ConnectivityManager()
		{
		}

		public class NetworkCallback : Java.Lang.Object
		{
			public virtual void OnAvailable(Network network) { }
			public virtual void OnLost(Network network) { }
		}

		public void RegisterNetworkCallback(NetworkRequest request, NetworkCallback networkCallback)
		{
			lock (callbacks_)
			{
				callbacks_.Add(networkCallback);
				if (!watching_)
				{
					watching_ = true;
					NetworkChange.NetworkAvailabilityChanged += (s, e) => Notify(e.IsAvailable);
				}
			}
			if (NetworkInterface.GetIsNetworkAvailable())
				Task.Run(() => networkCallback.OnAvailable(network_));
		}

		public void UnregisterNetworkCallback(NetworkCallback networkCallback)
		{
			lock (callbacks_)
				callbacks_.Remove(networkCallback);
		}

		void Notify(bool available)
		{
			List<NetworkCallback> cbs;
			lock (callbacks_)
				cbs = new List<NetworkCallback>(callbacks_);
			foreach (var cb in cbs)
			{
				if (available)
					cb.OnAvailable(network_);
				else
					cb.OnLost(network_);
			}
		}
	}
}

namespace Android.Net.Wifi
{
	/// <summary>The host's network counts as Wi-Fi: enabled, and associated while the host has a network.</summary>
	public class WifiManager : Java.Lang.Object
	{
		internal WifiManager()
		{
		}

		public bool IsWifiEnabled
		{
			get { return true; }
		}

		public WifiInfo ConnectionInfo
		{
			get { return new WifiInfo(NetworkInterface.GetIsNetworkAvailable() ? 72 : -1); }
		}
	}

	public sealed class WifiInfo : Java.Lang.Object
	{
		internal WifiInfo(int linkSpeed)
		{
			LinkSpeed = linkSpeed;
		}

		public int LinkSpeed { get; }
	}
}
