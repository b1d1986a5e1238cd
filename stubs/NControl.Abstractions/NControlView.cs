// Stand-in for NControl.Abstractions: NControlView, written from the project's callers.
using System;
using NGraphics;
using Xamarin.Forms;

namespace NControl.Abstractions
{
	/// <summary>
	/// A Xamarin.Forms view that paints itself through Draw; a platform renderer calls Draw
	/// with its canvas and repaints whenever OnInvalidate fires.
	/// </summary>
	public class NControlView : ContentView
	{
		public event EventHandler OnInvalidate;

		public NControlView ()
		{
		}

		/// <summary>
		/// Paints the view within rect; the default draws nothing.
		/// </summary>
		public virtual void Draw (ICanvas canvas, NGraphics.Rect rect)
		{
		}

		/// <summary>
		/// Asks the renderer to repaint.
		/// </summary>
		public virtual void Invalidate ()
		{
			var handler = OnInvalidate;
			if (handler != null)
				handler (this, EventArgs.Empty);
		}
	}
}
