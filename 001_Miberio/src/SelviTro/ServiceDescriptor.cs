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
	}
}
