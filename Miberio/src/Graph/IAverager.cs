namespace Miberio.Graph
{
	public interface IAverager // something that can take x-averages from intake points
	{
		void inject(double x_start, double x_end, double v, object o); // floors. if o is an enumeration, and all items are the same, then we keep the enumeration type
		/// <summary>
		/// Call this after the last inject, so every injected value is in the averages.
		/// </summary>
		void flush(); // computes the average for each entry
	}
}
