/*
 * Holds the scales' service, notify and write characteristic UUIDs, each expanded from a 16-bit
 * short form.
 */
using System;
using SelviTro;

namespace Miberio
{
	public class ScalesConstants
	{
        public ScalesConstants(){
        }
        
		public static Guid svc = BluetoothExtensions.AsGuid("fff0");
		public static Guid read_char = BluetoothExtensions.AsGuid("fff4");
		public static Guid write_char = BluetoothExtensions.AsGuid("fff1");
	}
}
