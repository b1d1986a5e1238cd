/*
 * Holds an air quality index and a site code, both as integers.
 */
using DalderioCommon.DataModelObjects;
using SelviTro.Storage;

namespace SelviTro
{
    public class WeatherAQIObject 
    {
		public int aqi;
		public int sitecode;
    }
}
