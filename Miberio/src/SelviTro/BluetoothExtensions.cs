using System;
using System.Linq;

namespace SelviTro
{
	/// <summary>
	/// Bluetooth LE identifiers: short 16-bit ids ("180d") are expanded on the Bluetooth base UUID.
	/// </summary>
	public static class BluetoothExtensions
	{
		public static Guid AsGuid (this string id)
		{
			if (id.Length == 4)
				return Guid.Parse ("0000" + id + "-0000-1000-8000-00805f9b34fb");
			return Guid.Parse (id);
		}

		/// <summary>
		/// Whether the advertised services include svc.
		/// </summary>
		public static bool CheckForService (this Guid[] services, Guid svc)
		{
			return services != null && services.Contains (svc);
		}
	}
}
