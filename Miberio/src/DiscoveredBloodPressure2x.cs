/*
 * Plain data holder whose settable properties carry no logic, validation or change notification.
 */
using System;
using Xamarin.Forms;
using System.Net.Http;
using System.Net.Http.Headers;
using SelviTro;


namespace Miberio
{
	public class DiscoveredBloodPressure2x
	{
		public string Identifier { get; set; }
		public int Rssi { get; set; }
		public Guid Guid { get; set; }
		/// <summary>
		/// Starts at 0, the same as int's default.
		/// </summary>
		public int IsBlue { get; set; } = 0;
		public string Icon { get; set; }
		public string IdentifierText { get; set; }
	}
}
