/*
 * Plain mutable data holder with five settable properties and no logic, validation or defaults
 * beyond the type defaults.
 */
using System;
using Xamarin.Forms;

namespace Miberio
{
    public class DiscoveredPeakFlow2 {
        public string Identifier { get; set; }
        public int Rssi { get; set; }
		public Guid Guid { get; set; }
        public string DeviceName { get; set; }
        public string Icon { get; set; }
    }
}
