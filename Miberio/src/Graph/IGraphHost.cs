using NGraphics;
using Xamarin.Forms;

namespace Miberio.Graph
{
	public interface IGraphHost // API for the something that is handling the GraphView
	{
		/// <summary>
		/// This is the only request a host has to honour: a full rebuild of the graph.
		/// </summary>
		void Invalidate(); // rebuild it please
	}
}
