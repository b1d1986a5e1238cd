/*
 * Fill puts a new RawEvent in every slot; Recycle then clears only the first count entries so they
 * can be reused.
 */
namespace Miberio
{
	public static class RawEventEx
	{
		public static void Recycle(this RawEvent[] events, int count)
		{
			for (int i = 0; i < count; i++)
				events [i].Clear ();
		}
		public static void Fill(this RawEvent[] events)
		{
			for (int i = 0; i < events.Length; i++)
				events [i] = new RawEvent ();

		}

	}
}
