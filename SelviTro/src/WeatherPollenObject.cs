/*
 * A pollen report held as three strings: regionid, level and para.
 */
using DalderioCommon.DataModelObjects;
using SelviTro.Storage;
using Newtonsoft.Json;

namespace SelviTro
{
    public class WeatherPollenObject
    {
		public string regionid;
		public string level;
		public string para;
    }
}
