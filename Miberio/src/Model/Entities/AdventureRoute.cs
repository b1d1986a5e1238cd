/*
 * Names a route and holds its waypoints; the second constructor keeps the caller's list itself, so
 * later edits to it show here.
 */
using System.Collections.Generic;

namespace Miberio.Model.Entities
{
	public class AdventureRoute
	{
		public AdventureRoute()
		{
			Waypoints = new List<Waypoint>();
			Name = "Unknown Route";
		}

		public AdventureRoute(string routeName, List<Waypoint> routeWaypoints)
		{
			Name = routeName;
			Waypoints = routeWaypoints;
		}

		public string Name {get; set;}
		public List<Waypoint> Waypoints {get; set;}
	}
}
