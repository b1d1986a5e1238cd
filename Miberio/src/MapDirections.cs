/*
 * Holds a list of coordinate lists, each inner list holding untyped values.
 */
using System.Collections.Generic;

namespace Miberio
{
    public class MapDirections
    {
        public MapDirections()
        {
        }

        public List<List<object>> LatLngs { get; set; }
    }
}
