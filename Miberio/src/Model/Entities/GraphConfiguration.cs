using System;
using System.Collections.Generic;
using Miberio.Model.Enums;

namespace Miberio.Model.Entities
{
    /*\brief Provide configuration for a specfic tracker graph.
     * - Tracker key provides references to the data point(s) to be displayed in the graph.
     * - TrackerGraphType provides the type of graph reuqired to illustrate for instance a data point or range.
     * - Zones provde a mechanism to colour code the graph in ranges of the measurements to highlight good, bad
     *   or just indifferent data value levels.
     */

    public class GraphConfiguration
    {
        /// <summary>
        /// This constructor initalises a graph configuration.
        /// </summary>
        /// <param name="trackerKey">Tracker key.</param>
        /// <param name="trackerLabelOverride">Tracker label override.</param>
        /// <param name="type">Type.</param>
        /// <param name="interpolate">If set to <c>true</c> interpolate.</param>
        /// <param name="maleOrCommonZones">Male or common zones.</param>
        /// <param name="minOverride">Minimum value for the y-axis of the graph.</param>
        /// <param name="maxOverride">Maximum value for the y-axis.</param>
        public GraphConfiguration(string trackerKey, string trackerLabelOverride, GraphType type, bool interpolate = false,
                                  List<TrackerZone> maleOrCommonZones = null, double minOverride = double.NaN, double maxOverride = double.NaN)
        {
            TrackerKey = trackerKey;
            LabelOverride = trackerLabelOverride;
            TrackerGraphType = type;
            Interpolate = interpolate;

            MinimumOverride = minOverride;
            MaximumOverride = maxOverride;

            // populate zones
            List<TrackerZone> zones = null;
            // A null zone list stays null instead of becoming empty, so readers of Zones have to
            // check for null.
            if (maleOrCommonZones != null)
            {
                zones = new List<TrackerZone>();
                foreach (TrackerZone tz in maleOrCommonZones)
                {
                    zones.Add(new TrackerZone(tz));
                }
            }
            Zones = zones;
        }

        /// <summary>
        /// Makes a copy whose zone list and zones are separate from c's, so the two can be edited
        /// independently.
        /// </summary>
        public GraphConfiguration(GraphConfiguration c)
        {
            TrackerKey = c.TrackerKey;
            TrackerGraphType = c.TrackerGraphType;
            LabelOverride = c.LabelOverride;
            Interpolate = c.Interpolate;

            MinimumOverride = c.MinimumOverride;
            MaximumOverride = c.MaximumOverride;

            // populate zones
            List<TrackerZone> zones = null;
            // The source's choice between null and empty zones carries over into the copy.
            if (c.Zones != null)
            {
                zones = new List<TrackerZone>();
                foreach (TrackerZone tz in c.Zones)
                {
                    zones.Add(new TrackerZone(tz));
                }
            }
            Zones = zones;
        }

        /// <summary>
        /// Test helper which summarises the class instance.
        /// </summary>
        public string ToString()
        {
            string s = "{GraphConfiguration: Key=" + TrackerKey + ", LabelOverride=" + LabelOverride + " MinOverride=" + MinimumOverride.ToString() + " MaxOverride=" + MaximumOverride.ToString() + ", Zones=";

            if (Zones != null)
            {
                foreach (TrackerZone z in Zones)
                {
                    s += z.ToString();
                }
            }
            s += "}";
            return s;
        }

        public string TrackerKey { get; set; }
        public GraphType TrackerGraphType { get; set; }
        public bool Interpolate { get; set; }
        /// <summary>
        /// This contains a set of tracker zones, restricted to male or common zones.
        /// </summary>
        public List<TrackerZone> Zones { get; set; }
        public double MinimumOverride { get; set; }
        public double MaximumOverride { get; set; }
        public string LabelOverride { get; set; }
    }
}
