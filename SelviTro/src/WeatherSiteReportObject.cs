/*
 * Day and night temperature and weather codes as ints for a site whose code is a string here,
 * unlike the int in the AQI record.
 */
using DalderioCommon.DataModelObjects;
using SelviTro.Storage;
using Newtonsoft.Json;

namespace SelviTro
{
    public class WeatherSiteReportObject
    {
        public int day_temp;
        public int night_temp;
        public int day_weather;
        public int night_weather;
		public string sitecode;
    }
}
