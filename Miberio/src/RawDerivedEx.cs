/*
 * Extension helpers on RawEvent arrays: Fill puts a new RawEvent in every slot, and Recycle calls
 * Clear on the first count entries.
 */
namespace Miberio
{
    public static class RawDerivedEx
    {
        public static void Recycle(this RawEvent[] events, int count)
        {
            for (int i = 0; i < count; ++i)
                events[i].Clear();
        }

        public static void Fill(this RawEvent[] events)
        {
            for (int i = 0; i < events.Length; ++i)
                events[i] = new RawEvent();
        }
    }
}
