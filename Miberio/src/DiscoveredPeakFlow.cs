/*
 * Holds a discovered peak flow device's identifier, signal strength and GUID.
 */
using System;

namespace Miberio
{
	public class DiscoveredPeakFlow
	{
		public string Identifier { get; set; }
		public int Rssi { get; set; }
		public Guid Guid { get; set; }
	}
}
