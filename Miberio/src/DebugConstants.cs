/*
 * Holds one global flag, FakeFirmware, that any code may read or set.
 */
namespace Miberio
{
	static public class DebugConstants
	{
		static public bool FakeFirmware;
	}
}
