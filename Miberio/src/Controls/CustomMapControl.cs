/*
 * Exposes a map's settings as Xamarin.Forms bindable properties, so a page can bind them and code
 * watching the control's property changes can react. Besides plain settings such as zoom, centre,
 * map type and the adventure shown, TeamZoomed and RouteZoomed act as counters: their numbers
 * carry no meaning, only the fact that they changed. The public methods force such changes, either
 * by bumping a counter or by clearing and restoring the adventure.
 */
using Xamarin.Forms;
using Miberio.Model.Entities;

namespace Miberio.Controls
{
	public class CustomMapControl : View
	{
		/// <summary>
		/// Default zoom, used both as the ZoomLevel property default and again by the constructor.
		/// </summary>
		public const int DefaultMapZoomLevel = 14;
		public const double DefaultCentreLat = 52.341166;
		public const double DefaultCentreLng = -0.153263;
		public static readonly BindableProperty ShowRouteMarkersProperty = BindableProperty.Create<CustomMapControl, bool>(p => p.ShowRouteMarkers, false);
		public static readonly BindableProperty ZoomLevelProperty = BindableProperty.Create<CustomMapControl, int>(p => p.ZoomLevel, DefaultMapZoomLevel);
		public static readonly BindableProperty MapCentreProperty = BindableProperty.Create<CustomMapControl, Waypoint>(p => p.MapCentre, new Waypoint());
		public static readonly BindableProperty MapTypeProperty = BindableProperty.Create<CustomMapControl, int>(p => p.MapType, 1);
		public static readonly BindableProperty MapAdventureProperty = BindableProperty.Create<CustomMapControl, Adventure>(p => p.MapAdventure, null);
		public static readonly BindableProperty MyTeamNameProperty = BindableProperty.Create<CustomMapControl, string>(p => p.MyTeamName, null);
		public static readonly BindableProperty TeamProgressUpdatedProperty = BindableProperty.Create<CustomMapControl, int>(p => p.TeamProgressUpdated, 0);
		/// <summary>
		/// ZoomToTeam and ZoomToRoute increment these; each increment yields a new value (0, then
		/// 1, then 2), so SetValue raises a property change on every call.
		/// </summary>
		public static readonly BindableProperty TeamZoomedProperty = BindableProperty.Create<CustomMapControl, int>(p => p.TeamZoomed, 0);
		public static readonly BindableProperty RouteZoomedProperty = BindableProperty.Create<CustomMapControl, int>(p => p.RouteZoomed, 0);

		public static readonly BindableProperty ResumedProperty = BindableProperty.Create<CustomMapControl, int>(p => p.Resumed, 0);
		public static readonly BindableProperty DestroyedProperty = BindableProperty.Create<CustomMapControl, int>(p => p.Destroyed, 0);
		public static readonly BindableProperty PausedProperty = BindableProperty.Create<CustomMapControl, int>(p => p.Paused, 0);
		public static readonly BindableProperty LowMemoryProperty = BindableProperty.Create<CustomMapControl, int>(p => p.LowMemory, 0);
		public static readonly BindableProperty SavedProperty = BindableProperty.Create<CustomMapControl, int>(p => p.Saved, 0);
		public static readonly BindableProperty CreatedProperty = BindableProperty.Create<CustomMapControl, int>(p => p.Created, 0);

		public CustomMapControl()
		{
			// Replaces the Waypoint default (0, 0) with the default coordinates, with the distance
			// left at 0.
			MapCentre = new Waypoint(0.0, DefaultCentreLat, DefaultCentreLng);
			ZoomLevel = DefaultMapZoomLevel;
		}

		public bool ShowRouteMarkers
		{
			get { return (bool)GetValue(ShowRouteMarkersProperty); }
			set { SetValue(ShowRouteMarkersProperty, value); }
		}
		public int ZoomLevel
		{
			get { return (int)GetValue(ZoomLevelProperty); }
			set { SetValue(ZoomLevelProperty, value); }
		}
		public Waypoint MapCentre
		{
			get { return (Waypoint)GetValue(MapCentreProperty); }
			set { SetValue(MapCentreProperty, value); }
		}
		public int MapType
		{
			get { return (int)GetValue(MapTypeProperty); }
			set { SetValue(MapTypeProperty, value); }
		}
		public Adventure MapAdventure
		{
			get { return (Adventure)GetValue(MapAdventureProperty); }
			set { SetValue(MapAdventureProperty, value); }
		}
		public string MyTeamName
		{
			get { return (string)GetValue(MyTeamNameProperty); }
			set { SetValue(MyTeamNameProperty, value); }
		}
		public int TeamProgressUpdated
		{
			get { return (int)GetValue(TeamProgressUpdatedProperty); }
			set { SetValue(TeamProgressUpdatedProperty, value); }
		}
		public int TeamZoomed
		{
			get { return (int)GetValue(TeamZoomedProperty); }
			set { SetValue(TeamZoomedProperty, value); }
		}
		public int RouteZoomed
		{
			get { return (int)GetValue(RouteZoomedProperty); }
			set { SetValue(RouteZoomedProperty, value); }
		}
		public int Resumed
		{
			get { return (int)GetValue(ResumedProperty); }
			set { SetValue(ResumedProperty, value); }
		}
		public int Destroyed
		{
			get { return (int)GetValue(DestroyedProperty); }
			set { SetValue(DestroyedProperty, value); }
		}
		public int Paused
		{
			get { return (int)GetValue(PausedProperty); }
			set { SetValue(PausedProperty, value); }
		}
		public int LowMemory
		{
			get { return (int)GetValue(LowMemoryProperty); }
			set { SetValue(LowMemoryProperty, value); }
		}
		public int Saved
		{
			get { return (int)GetValue(SavedProperty); }
			set { SetValue(SavedProperty, value); }
		}
		public int Created
		{
			get { return (int)GetValue(CreatedProperty); }
			set { SetValue(CreatedProperty, value); }
		}

		/// <summary>
		/// Raises two MapAdventure changes even when the adventure stays the same. Setting the same
		/// object again would not count as a change, so the property is cleared to null first and
		/// then restored. Listeners see null in between and must cope with it.
		/// </summary>
		public void CentreMap()
		{
			Adventure tempAdventure = MapAdventure;
			MapAdventure = null;
			MapAdventure = tempAdventure;
		}

		public void ZoomToTeam()
		{
			// In the default unchecked context, int.MaxValue wraps to int.MinValue, which still
			// differs, so a change is still raised.
			TeamZoomed++;
		}
		public void ZoomToRoute()
		{
			RouteZoomed++;
		}
	}
}
