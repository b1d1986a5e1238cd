/*
 * Stores one route point: its coordinates, a distance, and optionally the path to the next point.
 * One constructor builds that path by parsing a JSON directions string into MapLatLng items.
 */
using System.Collections.Generic;
using System;
using Newtonsoft.Json;

namespace Miberio.Model.Entities
{
	public class Waypoint
	{
		public Waypoint()
		{
			Lat = 0.0;
			Lng = 0.0;
		}

		public Waypoint(double dist, double lat, double lng)
		{
			Distance = dist;
			Lat = lat;
			Lng = lng;
		}

		public Waypoint(double dist, double lat, double lng, string jsonPath)
		{
			Distance = dist;
			Lat = lat;
			Lng = lng;

			// An empty string skips parsing and leaves PathToNext null; a null string throws here,
			// outside the try.
			if (jsonPath.Length > 0)
			{
				try
				{
					MapDirections mapDirections = JsonConvert.DeserializeObject<MapDirections>(jsonPath);
					// The JSON text null deserialises to null, which also leaves PathToNext null.
					if (mapDirections != null)
					{
						List<MapLatLng> newPath = new List<MapLatLng>();
						// Each entry must hold at least three numbers; a missing item throws, and
						// the empty catch then leaves PathToNext null with no partial path.
						foreach (List<object> latlng in mapDirections.LatLngs)
						{
							newPath.Add(new MapLatLng(Convert.ToDouble(latlng[0]), Convert.ToDouble(latlng[1]), Convert.ToDouble(latlng[2])));
						}
						PathToNext = newPath;
					}
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Distance is not set here and stays 0.
		/// </summary>
		public Waypoint(double lat, double lng, List<MapLatLng> path)
		{
			Lat = lat;
			Lng = lng;
			PathToNext = path;
		}

		public double Lat {get; set;}
		public double Lng {get; set;}
		public double Distance {get; set;}
		public List<MapLatLng> PathToNext {get; set;}
	}
}
