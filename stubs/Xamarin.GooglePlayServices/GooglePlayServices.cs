// Stands in for the Google Play services bindings: GoogleApiAvailability (services present) and Google Maps, whose map keeps its markers, lines and camera in memory and draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Gms.Maps.Model;

namespace Android.Gms.Common
{
	public static class ConnectionResult
	{
		public const int Success = 0;
		public const int ServiceMissing = 1;
		public const int ServiceVersionUpdateRequired = 2;
		public const int ServiceDisabled = 3;
	}

	public sealed class GoogleApiAvailability : Java.Lang.Object
	{
		GoogleApiAvailability()
		{
		}

		public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

		public int IsGooglePlayServicesAvailable(Context context)
		{
			// Always Success whatever the device, whereas the real call returns ServiceMissing,
			// ServiceVersionUpdateRequired or ServiceDisabled when the services are absent,
			// outdated or turned off.
			return ConnectionResult.Success;
		}

		public bool IsUserResolvableError(int errorCode)
		{
			return errorCode == ConnectionResult.ServiceMissing || errorCode == ConnectionResult.ServiceVersionUpdateRequired || errorCode == ConnectionResult.ServiceDisabled;
		}

		public string GetErrorString(int errorCode)
		{
			switch (errorCode)
			{
				case ConnectionResult.Success: return "SUCCESS";
				case ConnectionResult.ServiceMissing: return "SERVICE_MISSING";
				case ConnectionResult.ServiceVersionUpdateRequired: return "SERVICE_VERSION_UPDATE_REQUIRED";
				case ConnectionResult.ServiceDisabled: return "SERVICE_DISABLED";
				default: return "UNKNOWN_ERROR_CODE(" + errorCode + ")";
			}
		}
	}
}

namespace Android.Gms.Maps
{
	public interface IOnMapReadyCallback : Android.Runtime.IJavaObject
	{
		void OnMapReady(GoogleMap googleMap);
	}

	public sealed class GoogleMapOptions : Java.Lang.Object
	{
		internal CameraPosition Camera;

		public GoogleMapOptions InvokeCamera(CameraPosition camera)
		{
			Camera = camera;
			return this;
		}
	}

	public sealed class CameraUpdate : Java.Lang.Object
	{
		internal readonly Func<CameraPosition, CameraPosition> Apply;

		internal CameraUpdate(Func<CameraPosition, CameraPosition> apply)
		{
			Apply = apply;
		}
	}

	public static class CameraUpdateFactory
	{
		public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom)
		{
			return new CameraUpdate(c => new CameraPosition(latLng, zoom));
		}

		/// <summary>Centres on the bounds, at the zoom where they fit a 1080-pixel-wide map less the padding.</summary>
		public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding)
		{
			return new CameraUpdate(c =>
			{
				double span = Math.Max(bounds.Northeast.Longitude - bounds.Southwest.Longitude, 1e-9);
				// Only the longitude span counts and the map is taken as 1080 pixels wide, whereas
				// Google Maps fits both spans to the map's real size; e.g. padding 40 and a 10°
				// span give log2(360 × 1000 / 256 / 10) ≈ 7.14.
				double zoom = Math.Log(360.0 * Math.Max(1, 1080 - 2 * padding) / 256.0 / span, 2);
				var centre = new LatLng((bounds.Northeast.Latitude + bounds.Southwest.Latitude) / 2, (bounds.Northeast.Longitude + bounds.Southwest.Longitude) / 2);
				return new CameraPosition(centre, (float)Math.Clamp(zoom, 2, 21));
			});
		}
	}

	public sealed class GoogleMap : Java.Lang.Object
	{
		public const int MapTypeNormal = 1;
		public const int MapTypeSatellite = 2;
		public const int MapTypeTerrain = 3;
		public const int MapTypeHybrid = 4;

		internal readonly List<Marker> Markers = new List<Marker>();
		internal readonly List<Polyline> Polylines = new List<Polyline>();

		internal GoogleMap(CameraPosition camera)
		{
			CameraPosition = camera ?? new CameraPosition(new LatLng(0, 0), 2);
		}

		public int MapType { get; set; } = MapTypeNormal;
		public CameraPosition CameraPosition { get; private set; }

		public interface IOnMapClickListener : Android.Runtime.IJavaObject
		{
			void OnMapClick(LatLng point);
		}

		public class MapClickEventArgs : EventArgs
		{
			internal MapClickEventArgs(LatLng point) { Point = point; }
			public LatLng Point { get; }
		}

		public class CameraChangeEventArgs : EventArgs
		{
			public CameraChangeEventArgs(CameraPosition position) { Position = position; }
			public CameraPosition Position { get; }
		}

		/// <summary>
		/// Nothing here calls this listener or raises MapClick, as the map gets no touches.
		/// </summary>
		IOnMapClickListener click_listener_;

		public event EventHandler<MapClickEventArgs> MapClick;
		public event EventHandler<CameraChangeEventArgs> CameraChange;

		public void SetOnMapClickListener(IOnMapClickListener listener)
		{
			click_listener_ = listener;
		}

		public Marker AddMarker(MarkerOptions options)
		{
			var m = new Marker(this, options);
			Markers.Add(m);
			return m;
		}

		public Polyline AddPolyline(PolylineOptions options)
		{
			var p = new Polyline(this, options);
			Polylines.Add(p);
			return p;
		}

		public void AnimateCamera(CameraUpdate update)
		{
			// Jumps at once and raises CameraChange before returning, where Google Maps moves the
			// camera over time.
			CameraPosition = update.Apply(CameraPosition);
			CameraChange?.Invoke(this, new CameraChangeEventArgs(CameraPosition));
		}
	}

	/// <summary>The map view; GetMapAsync hands over its map on the main thread once the view is created.</summary>
	public class MapView : Android.Views.ViewGroup
	{
		readonly GoogleMap map_;
		bool created_;
		readonly List<IOnMapReadyCallback> waiting_ = new List<IOnMapReadyCallback>();

		public MapView(Context context, GoogleMapOptions options) : base(context)
		{
			map_ = new GoogleMap(options?.Camera);
		}

		public void OnCreate(Bundle savedInstanceState)
		{
			created_ = true;
			foreach (var cb in waiting_)
				Deliver(cb);
			waiting_.Clear();
		}

		public void OnResume() { }
		public void OnPause() { }
		public void OnDestroy() { }
		public void OnLowMemory() { }
		public void OnSaveInstanceState(Bundle outState) { }

		public void GetMapAsync(IOnMapReadyCallback callback)
		{
			if (created_)
				Deliver(callback);
			else
				waiting_.Add(callback);
		}

		void Deliver(IOnMapReadyCallback callback)
		{
			new Handler(Looper.MainLooper).Post(() => callback.OnMapReady(map_));
		}
	}
}

namespace Android.Gms.Maps.Model
{
	public sealed class LatLng : Java.Lang.Object
	{
		public LatLng(double latitude, double longitude)
		{
			Latitude = Math.Clamp(latitude, -90, 90);
			Longitude = longitude >= -180 && longitude < 180 ? longitude : ((longitude - 180) % 360 + 360) % 360 - 180;
		}

		public double Latitude { get; }
		public double Longitude { get; }
	}

	public sealed class LatLngBounds : Java.Lang.Object
	{
		LatLngBounds(LatLng southwest, LatLng northeast)
		{
			Southwest = southwest;
			Northeast = northeast;
		}

		public LatLng Southwest { get; }
		public LatLng Northeast { get; }

		public sealed class Builder : Java.Lang.Object
		{
			double south_ = double.PositiveInfinity, north_ = double.NegativeInfinity, west_ = double.PositiveInfinity, east_ = double.NegativeInfinity;

			public Builder Include(LatLng point)
			{
				south_ = Math.Min(south_, point.Latitude);
				north_ = Math.Max(north_, point.Latitude);
				// Plain minimum and maximum: including 170 and -170 gives a 340° box from -170 to
				// 170, whereas Google's builder takes the 20° box across the 180th meridian.
				west_ = Math.Min(west_, point.Longitude);
				east_ = Math.Max(east_, point.Longitude);
				return this;
			}

			public LatLngBounds Build()
			{
				if (double.IsInfinity(south_))
					throw new Java.Lang.IllegalStateException("no included points");
				return new LatLngBounds(new LatLng(south_, west_), new LatLng(north_, east_));
			}
		}
	}

	public sealed class CameraPosition : Java.Lang.Object
	{
		public CameraPosition(LatLng target, float zoom)
		{
			Target = target;
			Zoom = zoom;
		}

		public LatLng Target { get; }
		public float Zoom { get; }

		public static CameraPosition FromLatLngZoom(LatLng target, float zoom)
		{
			return new CameraPosition(target, zoom);
		}
	}

	public sealed class BitmapDescriptor : Java.Lang.Object
	{
		internal BitmapDescriptor(int resourceId)
		{
			ResourceId = resourceId;
		}

		internal int ResourceId { get; }
	}

	public static class BitmapDescriptorFactory
	{
		public static BitmapDescriptor FromResource(int resourceId)
		{
			return new BitmapDescriptor(resourceId);
		}
	}

	public sealed class MarkerOptions : Java.Lang.Object
	{
		internal string Title;
		internal LatLng Position;

		public MarkerOptions SetTitle(string title) { Title = title; return this; }
		public MarkerOptions SetPosition(LatLng position) { Position = position; return this; }
	}

	public sealed class Marker : Java.Lang.Object
	{
		readonly Android.Gms.Maps.GoogleMap map_;

		internal Marker(Android.Gms.Maps.GoogleMap map, MarkerOptions options)
		{
			map_ = map;
			Title = options.Title;
			Position = options.Position;
		}

		public string Title { get; set; }
		public LatLng Position { get; set; }
		public BitmapDescriptor Icon { get; private set; }

		public void SetIcon(BitmapDescriptor icon) { Icon = icon; }
		public void Remove() { map_.Markers.Remove(this); }
	}

	public sealed class PolylineOptions : Java.Lang.Object
	{
		internal readonly List<LatLng> Points = new List<LatLng>();
		internal bool IsGeodesic;

		public PolylineOptions Add(LatLng point) { Points.Add(point); return this; }
		public PolylineOptions Geodesic(bool geodesic) { IsGeodesic = geodesic; return this; }
	}

	public sealed class Polyline : Java.Lang.Object
	{
		readonly Android.Gms.Maps.GoogleMap map_;

		internal Polyline(Android.Gms.Maps.GoogleMap map, PolylineOptions options)
		{
			map_ = map;
			Points = new List<LatLng>(options.Points);
			Geodesic = options.IsGeodesic;
		}

		public IList<LatLng> Points { get; set; }
		public bool Geodesic { get; set; }

		public void Remove() { map_.Polylines.Remove(this); }
	}
}
