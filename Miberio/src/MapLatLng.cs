using Xamarin.Forms;

namespace Miberio
{
    /// <summary>
    /// Helps to track the distance latlngs run per distance run
    /// </summary>
    public class MapLatLng
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Miberio.MapLatLng"/> class.
        /// </summary>
        /// <param name="lat">Lat.</param>
        /// <param name="lng">Lng.</param>
        /// <param name="distance">Distance.</param>
        public MapLatLng(double lat, double lng, double distance)
        {
            // ID is not set here and stays 0 until assigned.
            Lat = lat;
            Lng = lng;
            // Distance pairs this point with how far along the route it sits.
            Distance = distance;
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int ID { get; set; }

        /// <summary>
        /// Gets or sets the lat.
        /// </summary>
        /// <value>The lat.</value>
        public double Lat { get; set; }

        /// <summary>
        /// Gets or sets the lng.
        /// </summary>
        /// <value>The lng.</value>
        public double Lng { get; set; }

        /// <summary>
        /// Gets or sets the distance.
        /// </summary>
        /// <value>The distance.</value>
        public double Distance { get; set; }
    }
}
