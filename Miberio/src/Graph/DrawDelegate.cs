using NGraphics;

namespace Miberio.Graph
{
	public interface DrawDelegate // lets a GraphView draw things for itself in a delegated way
	{
		Xamarin.Forms.View key { get; } // so we can find it again and remove it from the "don't remove" list
		bool axisLines { get; } // crude way of turning off axis lines
		/// <summary>
		/// The IGraphView argument supplies the mapping between values and screen positions, such
		/// as xPosForX and yPosForY.
		/// </summary>
		void drawData(IGraphView graph, ICanvas ctx);
		string labelForY(IGraphView graph, double y);
		double tickInterval(IGraphView graph);
		bool viewTapped(); // returns true to refresh the view
		double selectedX(IGraphView graph);
	}
}
