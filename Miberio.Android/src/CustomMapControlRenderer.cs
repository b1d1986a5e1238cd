/*
 * Renders the shared map control as a native Android map view and keeps it in step with the
 * control's bindable properties. OnElementChanged creates the view, forwards the first lifecycle
 * calls and requests the map asynchronously; OnMapReady then stores the map and draws the
 * adventure's route. Property changes from shared code are dispatched to route drawing,
 * team-marker updates, camera moves, map type and lifecycle forwarding. The drawn route polyline
 * is the shared geometry: team positions are interpolated along its points, measured in meters
 * with SphericalUtil. Most methods check for a null map first, because the map only exists after
 * OnMapReady has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Locations;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;

using Miberio.Android.Services.Messaging;
using Miberio.Constants;
using Miberio.Controls;
using Miberio.Model.Entities;
using Miberio.ViewModels;
using Miberio.Helpers;

namespace Miberio.Android
{
    /// <summary>
    /// Receives the ready map through IOnMapReadyCallback and map taps through IOnMapClickListener.
    /// </summary>
    public class CustomMapControlRenderer : ViewRenderer<CustomMapControl, global::Android.Views.View>, GoogleMap.IOnMapClickListener, IOnMapReadyCallback
    {
        /// <summary>
        /// Native view hosting the map; it needs the activity lifecycle forwarded to it, which the
        /// Set* lifecycle methods do.
        /// </summary>
        private MapView _mapView;
        /// <summary>
        /// Null until OnMapReady runs; every drawing method checks it before touching overlays.
        /// </summary>
        private GoogleMap _map;
        /// <summary>
        /// The drawn route; its Points are also the geometry used to place team markers and to fit
        /// the camera.
        /// </summary>
        private Polyline _routeLine;
        private List<Marker> _markers;
        /// <summary>
        /// Team markers are found again by Title, which holds the team name, so one marker per team
        /// is moved rather than recreated.
        /// </summary>
        private List<Marker> _teamMarkers;
        private List<Polyline> _teamLines;
        /// <summary>
        /// Last known position of the team named by Element.MyTeamName; ZoomToTeam centers on it.
        /// </summary>
        private LatLng _myTeamPos;

        public CustomMapControlRenderer()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<CustomMapControl> e)
        {
            base.OnElementChanged(e);

            // These lists are replaced on every element change, so any overlay references kept
            // from a previous element are dropped rather than removed from the map.
            _markers = new List<Marker>();
            _teamLines = new List<Polyline>();
            _teamMarkers = new List<Marker>();

            if (Control == null)
            {
                // The view starts with a world-level camera; the route is fitted once the map is
                // ready.
                _mapView = CreateNewView(e);

                MainActivity activity = Context as MainActivity;
                // The MapView must receive OnCreate and OnResume from the host before it renders
                // anything; the activity's saved bundle is passed so map state saved by SetSaved
                // is restored.
                _mapView.OnCreate(activity._appBundle);
                _mapView.OnResume();

                SetNativeControl(_mapView);
                // Loading is asynchronous: drawing starts only in OnMapReady, and until then calls
                // that need _map return without doing anything.
                _mapView.GetMapAsync((IOnMapReadyCallback)this);
            }

            if (e.OldElement != null)
            {
            }

            if (e.NewElement != null)
            {
            }
        }
        
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Each branch reacts to one bindable property of the shared control; shared code
            // triggers lifecycle and camera actions by changing the matching property.
            if (e.PropertyName == CustomMapControl.MapTypeProperty.PropertyName)
            {
                SetMapType(Element.MapType);
            }
            else if (e.PropertyName == CustomMapControl.MapAdventureProperty.PropertyName)
            {
                SetMapAdventure(Element.MapAdventure);
            }
            else if (e.PropertyName == CustomMapControl.ResumedProperty.PropertyName)
            {
                SetResumed();
            }
            else if (e.PropertyName == CustomMapControl.DestroyedProperty.PropertyName)
            {
                SetDestroyed();
            }
            else if (e.PropertyName == CustomMapControl.PausedProperty.PropertyName)
            {
                SetPaused();
            }
            else if (e.PropertyName == CustomMapControl.SavedProperty.PropertyName)
            {
                SetSaved();
            }
            else if (e.PropertyName == CustomMapControl.LowMemoryProperty.PropertyName)
            {
                SetLowMemory();
            }
            else if (e.PropertyName == CustomMapControl.CreatedProperty.PropertyName)
            {
                SetCreated();
            }
            else if (e.PropertyName == CustomMapControl.ShowRouteMarkersProperty.PropertyName)
            {
                // Redraws the whole route and its markers; the adventure is checked first because
                // Route is read from it.
                if (Element.MapAdventure != null)
                    SetMapRoute(Element.MapAdventure.Route.Waypoints);
            }
            else if (e.PropertyName == CustomMapControl.TeamProgressUpdatedProperty.PropertyName)
            {
                // Moves existing team markers or creates missing ones from the current team
                // distances.
                if (Element.MapAdventure != null)
                    UpdateTeamProgress();
            }
            else if (e.PropertyName == CustomMapControl.TeamZoomedProperty.PropertyName)
            {
                if (Element.MapAdventure != null)
                    ZoomToTeam();
            }
            else if (e.PropertyName == CustomMapControl.RouteZoomedProperty.PropertyName)
            {
                if (Element.MapAdventure != null)
                    ScaleBoundsToRoute();
            }
        }
                
        public void OnMapReady(GoogleMap googleMap)
        {
            // The map is stored before anything else here, since SetMapType, SetMapAdventure and
            // the camera methods all return early while _map is null.
            _map = googleMap;

            SetNativeControl(_mapView);

            _map.SetOnMapClickListener(this);

            SetMapType(Element.MapType);

            System.Console.WriteLine("Map Ready!");

            SetMapAdventure(Element.MapAdventure);

            // Taps and camera moves are broadcast through MessagingCenter with a new control
            // instance as sender, so subscribers can filter by that sender type.
            _map.MapClick += ((sender, e) =>
            {
                MessagingCenter.Send(new CustomMapControl(), Messages.MapClicked);
            });

            _map.CameraChange += ((sender, e) =>
            {
                MessagingCenter.Send(new CustomMapControl(), Messages.MapMoved);
            });

            // Fits the camera to the route once more after one second; returning false stops the
            // timer after this single run.
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                ScaleBoundsToRoute();
                return false;
            });
        }
        
        private MapView CreateNewView(ElementChangedEventArgs<CustomMapControl> e)
        {
            MapView mapView = null;
            CustomMapControl mapControl = e.NewElement as CustomMapControl;

            if (mapControl != null)
            {
                // Latitude and longitude 0 at zoom 1 give a whole-world view until a route is
                // drawn.
                LatLng mapInitPos = new LatLng(0, 0);
                CameraPosition camPos = CameraPosition.FromLatLngZoom(mapInitPos, 1);
                GoogleMapOptions options = new GoogleMapOptions();
                options.InvokeCamera(camPos);

                MainActivity context = Context as MainActivity;
                mapView = new MapView(context, options);
            }

            return mapView;
        }

        /// <summary>
        /// Removes the route line, the start and finish markers and all team overlays, leaving the
        /// map empty before a redraw.
        /// </summary>
        private void ClearOverlays()
        {
            if (_routeLine != null)
            {
                _routeLine.Remove();
                _routeLine = null;
            }

            // Markers are removed from the map before the list is cleared; clearing the list alone
            // would leave them drawn.
            if (_markers.Count > 0)
            {
                foreach (Marker aMarker in _markers)
                {
                    aMarker.Remove();
                }

                _markers.Clear();
            }

            ClearTeamOverlays();
        }

        private void ClearTeamOverlays()
        {
            if (_teamMarkers.Count > 0)
            {
                foreach (Marker aMarker in _teamMarkers)
                {
                    aMarker.Remove();
                }

                _teamMarkers.Clear();
            }

            if (_teamLines != null)
            {
                foreach (Polyline aLine in _teamLines)
                {
                    aLine.Remove();
                }

                _teamLines.Clear();
            }
        }

        /// <summary>
        /// Returns null when the map is not ready. Route markers get a start pin only for the title
        /// "Start" and an end pin for any other title. Team markers get a color from teamPos, with
        /// a separate pin set for the user's own team.
        /// </summary>
        private Marker AddMarker(LatLng pos, string title, bool team, int teamPos = 0)
        {
            Marker marker = null;

            if (_map != null)
            {
                MarkerOptions options = new MarkerOptions();
                options.SetTitle(title);
                options.SetPosition(pos);

                marker = _map.AddMarker(options);

                if (!team)
                {
                    if (title == "Start")
                        marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.map_pin_start));
                    else
                        marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.map_pin_end));

                    _markers.Add(marker);
                }
                else
                {
                    // The own team is recognized by name, so two teams with the same name would
                    // both count as the user's team.
                    bool IsMyTeam = Element.MyTeamName == title ? true : false;

                    if (IsMyTeam)
                        _myTeamPos = pos;
                    
                    int resID = 0;

                    // Ranks 1, 2 and 3 get red, blue and green pins and any other rank gets
                    // orange; for example rank 2 for the user's own team gives map_pin_team_blue1.
                    switch (teamPos)
                    {
                        case 1:
                            resID = IsMyTeam ? Resource.Drawable.map_pin_team_red1 : Resource.Drawable.map_pin_red1;
                            break;

                        case 2:
                            resID = IsMyTeam ? Resource.Drawable.map_pin_team_blue1 : Resource.Drawable.map_pin_blue;
                            break;

                        case 3:
                            resID = IsMyTeam ? Resource.Drawable.map_pin_team_green1 : Resource.Drawable.map_pin_green1;
                            break;

                        default:
                            resID = IsMyTeam ? Resource.Drawable.map_pin_team_orange1 : Resource.Drawable.map_pin_orange1;
                            break;
                    }
                    
                    marker.SetIcon(BitmapDescriptorFactory.FromResource(resID));

                    _teamMarkers.Add(marker);
                }

                return marker;
            }

            return marker;
        }

        private void SetMapAdventure(Adventure adventure)
        {
            // A null adventure clears every overlay; otherwise the route is redrawn from its
            // waypoints.
            if (adventure != null)
                SetMapRoute(adventure.Route.Waypoints);
            else
                ClearOverlays();
        }

        /// <summary>
        /// Draws the route as one geodesic polyline, places start and finish markers, fits the
        /// camera and then places the teams. UpdateTeamProgress must follow AddPolyline because it
        /// reads _routeLine.Points, and it recreates the team markers that ClearOverlays removed.
        /// </summary>
        private void SetMapRoute(List<Waypoint> route)
        {
            if (_map != null)
            {
                //clear out any existing overlays first; meaning markers and lines
                ClearOverlays();

                PolylineOptions lineOpts = new PolylineOptions();
                
                int i = 0;
                // Total number of points on the line, so AddPath can tell which index is the last
                // one and gets the Finish marker.
                int numWaypointsInclDetail = 0;

                //if the route contains detailed route paths then get the counts
                if (route.Any(x => x.PathToNext != null))
                {
                    // When paths exist, only the path points are counted; for example paths of 3
                    // and 2 points give 5, so the markers go on indices 0 and 4.
                    numWaypointsInclDetail = route.Where(x => x.PathToNext != null).Sum(x => x.PathToNext.Count());
                }
                else
                {
                    numWaypointsInclDetail = route.Count();
                }

                foreach (Waypoint route_pt in route)
                {
                    // A waypoint with a detailed path contributes every point of that path; one
                    // without a path contributes only its own coordinates.
                    if (route_pt.PathToNext != null)
                    {
                        foreach (MapLatLng pt in route_pt.PathToNext)
                        {
                            AddPath(lineOpts, pt.Lat, pt.Lng, i, numWaypointsInclDetail);

                            i++;
                        }
                    }
                    else
                    {
                        AddPath(lineOpts, route_pt.Lat, route_pt.Lng, i, numWaypointsInclDetail);

                        i++;
                    }
                }

                // Geodesic segments follow great circles, the same model SphericalUtil uses for
                // the distances measured along this line.
                lineOpts.Geodesic(true);

                _routeLine = _map.AddPolyline(lineOpts);

                ScaleBoundsToRoute();

                UpdateTeamProgress();
            }
        }

        /// <summary>
        /// Appends one point to the line; index 0 gets a "Start" marker and index routeCount - 1 a
        /// "Finish" marker. With only one point, index 0 is both and is labelled "Start".
        /// </summary>
        private void AddPath(PolylineOptions lineOpts, double lat, double lng, int idx, int routeCount)
        {
            LatLng latlng = new LatLng(lat, lng);
            
            lineOpts.Add(latlng);

            if (idx == 0 || idx == routeCount - 1)
            {
                _markers.Add(AddMarker(latlng, idx == 0 ? "Start" : "Finish", false));
            }
        }

        /// <summary>
        /// Places each team on the route from its Distance. The path is rebuilt with sequential
        /// IDs, which are written onto the waypoints' own path objects and used as indices into
        /// _routeLine.Points. This assumes that ordering by Distance gives the same order in which
        /// SetMapRoute added the points.
        /// </summary>
        private void UpdateTeamProgress()
        {
            Adventure adventure = Element.MapAdventure;

            foreach (Team team in adventure.Teams)
            {
                MapLatLng nearestPoint = null;
                MapLatLng prevPoint = null;

                List<MapLatLng> teamPathPoints = new List<MapLatLng>();

                int pointID = 0;

                foreach (Waypoint wpoint in adventure.Route.Waypoints.OrderBy(x => x.Distance))
                {
                    if (wpoint.PathToNext != null)
                    {
                        foreach (MapLatLng mpoint in wpoint.PathToNext)
                        {
                            mpoint.ID = pointID;

                            teamPathPoints.Add(mpoint);

                            pointID++;
                        }
                    }
                    else
                    {
                        MapLatLng mpoint = new MapLatLng(wpoint.Lat, wpoint.Lng, wpoint.Distance);
                        mpoint.ID = pointID;

                        teamPathPoints.Add(mpoint);

                        pointID++;
                    }
                }

                LatLng teamPosition = null;

                // A team that has covered the adventure's length or more is put on the last point
                // of the drawn route.
                if (team.Distance >= adventure.Length)
                {
                    double lastLat = _routeLine.Points.Last().Latitude;
                    double lastLng = _routeLine.Points.Last().Longitude;
                    
                    teamPosition = new LatLng(lastLat, lastLng);
                }
                else
                {
                    if (teamPathPoints.Count > 0)
                    {
                        // Takes the first path point, in order of Distance, at or beyond the
                        // team's distance; the team lies between that point and the one with the
                        // previous ID.
                        nearestPoint = teamPathPoints.OrderBy(x => x.Distance).FirstOrDefault(x => x.Distance >= team.Distance);

                        if (nearestPoint != null)
                        {
                            // An exact match needs no interpolation; the point's own coordinates
                            // are used.
                            if (nearestPoint.Distance == team.Distance)
                            {
                                teamPosition = new LatLng(nearestPoint.Lat, nearestPoint.Lng);
                            }
                            else
                            {
                                prevPoint = teamPathPoints.SingleOrDefault(x => x.ID == nearestPoint.ID - 1);

                                teamPosition = GetTeamLatLng(team.Distance, nearestPoint, prevPoint);
                            }
                        }
                        else
                        {
                            // No path point is as far as the team, so the team is put on the
                            // route's end.
                            double lastLat = _routeLine.Points.Last().Latitude;
                            double lastLng = _routeLine.Points.Last().Longitude;

                            teamPosition = new LatLng(lastLat, lastLng);
                        }
                    }
                    else
                    {
                        // Without path points, the position is found by walking the drawn line in
                        // meters instead.
                        teamPosition = ComputePosition(team.Distance);
                    }
                }

                // An existing marker is moved, so map redraws do not pile up duplicate team
                // markers.
                Marker teamMarker = _teamMarkers.Find(m => m.Title == team.Name);

                if (teamMarker != null)
                {
                    teamMarker.Position = teamPosition;

                    if (Element.MyTeamName == team.Name)
                        _myTeamPos = teamPosition;
                }
                else
                {
                    // A new marker gets its color from the team's rank among all teams in the
                    // adventure.
                    int teamPos = team.GetPosition(adventure.Teams);

                    teamMarker = AddMarker(teamPosition, team.Name, true, teamPos);
                }
            }
        }

        /// <summary>
        /// Converts the team's share of the adventure length into meters along the drawn line,
        /// subtracts the meters reached at prevPoint (its Distance in miles times 1609.34), and
        /// divides by the segment's length in meters. Example: length 10, distance 5 and a 16000 m
        /// line give 8000 m; prevPoint at 4.5 gives about 7242 m; on a 1500 m segment the fraction
        /// is about 0.505.
        /// </summary>
        private LatLng GetTeamLatLng(double distComplete, MapLatLng point, MapLatLng prevPoint)
        {
            LatLng teamPosition = null;

            //what percent are we of overall so we can use on route length?
            double perDone = distComplete / Element.MapAdventure.Length;
            double routeMetersCompleted = perDone * ComputeRouteLength();
            double completedRouteMeters = prevPoint.Distance * 1609.34;

            double portionOfLineSegmentBetweenPoints = 0;
            double distFromStartPointToEndPoint = point.Distance - prevPoint.Distance;

            int prevPointIdx = -1;
            LatLng lineStart = null;
            LatLng lineEnd = null;

            //getting the actual shape points along the line
            lineStart = _routeLine.Points[prevPoint.ID];
            // Point IDs are indices into the route line, so both ends of the segment come from the
            // drawn geometry rather than from the path objects.
            lineEnd = _routeLine.Points[point.ID];

            //figure out how many actual meters not miles along the path this is
            distFromStartPointToEndPoint = SphericalUtil.ComputeDistanceBetween(lineStart, lineEnd);

            prevPointIdx = prevPoint.ID;

            portionOfLineSegmentBetweenPoints = (routeMetersCompleted - completedRouteMeters) / distFromStartPointToEndPoint;
            
            if (prevPointIdx >= 0 && lineStart != null && lineEnd != null)
            {
                teamPosition = SphericalUtil.Interpolate(lineStart, lineEnd, portionOfLineSegmentBetweenPoints);
            }

            return teamPosition;
        }

        private void ScaleBoundsToRoute()
        {
            if (_map == null || _routeLine == null)
                return;

            // The bounds grow to cover every point of the route line.
            LatLngBounds.Builder b = new LatLngBounds.Builder();

            foreach (LatLng point in _routeLine.Points)
            {
                b.Include(point);
            }

            LatLngBounds bounds = b.Build();

            // The padding of 140 is in pixels, so the route's ends are not drawn against the edge
            // of the view.
            var cu = CameraUpdateFactory.NewLatLngBounds(bounds, 140);
            _map.AnimateCamera(cu);
        }

        public void ZoomToTeam()
        {
            // _myTeamPos is set when the own team's marker is created or moved.
            if (_map == null || _myTeamPos == null)
                return;

            // Zoom 12.5 is a fixed street-level view centered on the user's team.
            var cu = CameraUpdateFactory.NewLatLngZoom(_myTeamPos, 12.5f);
            _map.AnimateCamera(cu);
        }

        private void SetMapType(int mapType)
        {
            if (_map == null)
                return;

            // Values 1 to 4 select normal, satellite, hybrid and terrain; any other value falls
            // back to normal.
            switch (mapType)
            {
                case 1:
                    _map.MapType = GoogleMap.MapTypeNormal;

                    break;
                case 2:
                    _map.MapType = GoogleMap.MapTypeSatellite;

                    break;
                case 3:
                    _map.MapType = GoogleMap.MapTypeHybrid;

                    break;
                case 4:
                    _map.MapType = GoogleMap.MapTypeTerrain;

                    break;
                default: //normal
                    _map.MapType = GoogleMap.MapTypeNormal;

                    break;
            }
        }

        private double ComputeRouteLength()
        {
            // The length of the drawn line in meters, measured on a sphere; this is the total that
            // team progress is scaled against.
            double distInMeters = SphericalUtil.ComputeLength(_routeLine.Points);

            return distInMeters;
        }

        /// <summary>
        /// Walks the drawn line segment by segment, adding up meters, until the running total
        /// reaches the team's share of the route length. Example: distance 5 of 10 on a 2000 m line
        /// gives 1000 m; with segments of 600 m and 800 m the total reaches 1400 m at i = 1, and
        /// the fraction is (1000 - 1400 + 800) / 800 = 0.5.
        /// </summary>
        private LatLng ComputePosition(double distComplete)
        {
            //what percent are we of overall so we can use on route length?
            double perDone = distComplete / Element.MapAdventure.Length;
            
            LatLng myPos = null;

            int pointCount = _routeLine.Points.Count;

            // A line with fewer than two points has no segment, so the result stays null.
            if (pointCount > 1)
            {
                double routeMetersCompleted = perDone * ComputeRouteLength();
                double portionDone = 0;
                double portionOfLineSegmentBetweenPoints = 0;
                double distFromStartPointToEndPoint = 0;

                double distAlongRoute = 0;

                int prevPointIdx = -1;
                LatLng prevPoint = null;
                LatLng point = null;

                //at a minimum we always start with the first point
                for (int i = 0; i < _routeLine.Points.Count - 1; i++)
                {
                    prevPoint = _routeLine.Points[i];
                    point = _routeLine.Points[i + 1];

                    distFromStartPointToEndPoint = SphericalUtil.ComputeDistanceBetween(prevPoint, point);

                    distAlongRoute += distFromStartPointToEndPoint;

                    if (distAlongRoute >= routeMetersCompleted)
                    {
                        prevPointIdx = i;
                        
                        // Adding the segment length back gives the meters still needed within this
                        // segment, measured from its start point.
                        portionOfLineSegmentBetweenPoints = ((routeMetersCompleted - distAlongRoute) + distFromStartPointToEndPoint) / distFromStartPointToEndPoint;

                        break;
                    }
                }

                // If the running total never reaches the target, prevPointIdx stays -1 and null is
                // returned.
                if (prevPointIdx >= 0 && prevPoint != null && point != null)
                {
                    myPos = SphericalUtil.Interpolate(prevPoint, point, portionOfLineSegmentBetweenPoints);
                }
            }
            
            return myPos;
        }

        /// <summary>
        /// Lifecycle calls reach the MapView only after the map is ready; before that they are
        /// ignored.
        /// </summary>
        private void SetPaused()
        {
            if (_map != null)
            {
                _mapView.OnPause();
            }
        }

        private void SetResumed()
        {
            if (_map != null)
            {
                _mapView.OnResume();    
            }
        }

        private void SetDestroyed()
        {
            if (_map != null)
            {
                _mapView.OnDestroy();
            }
        }

        /// <summary>
        /// Runs without checking the map, since OnCreate is what prepares the view in the first
        /// place.
        /// </summary>
        private void SetCreated()
        {
            MainActivity context = Context as MainActivity;
            _mapView.OnCreate(context._appBundle);
        }

        private void SetLowMemory()
        {
            if (_map != null)
            {
                _mapView.OnLowMemory();
            }
        }

        private void SetSaved()
        {
            if (_map != null)
            {
                MainActivity context = Context as MainActivity;
                // State is written into the activity's shared bundle, the same one later passed to
                // OnCreate.
                _mapView.OnSaveInstanceState(context._appBundle);
            }
        }

        #region IOnMapClickListener, IOnMapReadyCallback members

        /// <summary>
        /// Left empty; tap messages are sent from the MapClick handler set up in OnMapReady.
        /// </summary>
        public void OnMapClick(LatLng point)
        {
            
        }

        #endregion

    }
}
