using System;

namespace SelviTro
{
	/// <summary>
	/// One GATT service and the characteristics to use under it, as connectDevice takes them.
	/// </summary>
	public class ServiceDescriptor
	{
		public Guid Service;
		public Guid[] Characteristics;

		/// <summary>
		/// The MVVM generation's constants (e.g. Miberio.BuddyBand2Constants.svc1) use
		/// Miberio.Interfaces.ServiceDescriptor; both name the same service and characteristics.
		/// </summary>
		public static implicit operator ServiceDescriptor (Miberio.Interfaces.ServiceDescriptor d)
		{
			return d == null ? null : new ServiceDescriptor { Service = d.Service, Characteristics = d.Characteristics };
		}
	}
}
