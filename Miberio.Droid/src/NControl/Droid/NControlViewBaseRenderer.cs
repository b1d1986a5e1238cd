/*
 * Hosts an NGraphics-drawn Xamarin.Forms view inside an Android view. When the element changes,
 * the renderer moves its invalidate handler from the old element to the new one and copies the
 * accessibility label. Background colour and visibility changes ask the element to invalidate, and
 * that event comes back here to redraw the native view. Draw wraps the Android canvas, paints the
 * element's background colour itself and lets the element draw into a rectangle the size of the
 * view, while the native background stays transparent.
 */
using System;
using System.Runtime;

using Android.Content;
using Android.Graphics;

using w=Xamarin.Forms;
using w_pa=Xamarin.Forms.Platform.Android;

using NGraphics;

[assembly: Xamarin.Forms.ExportRenderer(typeof(NGraphics.NControlViewBase), typeof(NControl.Droid.NControlViewBaseRenderer<NGraphics.NControlViewBase>))]
namespace NControl.Droid
{
	[Android.Runtime.PreserveAttribute (AllMembers = true)]
	public class NControlViewBaseRenderer<T> : w_pa.VisualElementRenderer <T> where T : NControlViewBase
	{
		Context _context;

		public NControlViewBaseRenderer (Context context) : base (context) 
		{ 
			_context = context;
		}

		#region Overrides of ViewRenderer

		protected override void OnElementChanged (w_pa.ElementChangedEventArgs<T> e)
		{
			base.OnElementChanged (e);
			if (e.OldElement != null)
			{
				// Unsubscribing keeps a swapped-out element from still invalidating this renderer.
				e.OldElement.OnInvalidate -= HandleInvalidate;
			}
			if (e.NewElement != null) 
			{
				e.NewElement.OnInvalidate += HandleInvalidate;
				ContentDescription = e.NewElement.AccessibilityLabel;
			}

			// A transparent native background pairs with the empty UpdateBackgroundColor override,
			// because Draw paints the colour on the canvas.
			SetBackgroundColor (Android.Graphics.Color.Transparent);
			Invalidate ();
		}

		protected override void UpdateBackgroundColor ()
		{
			// Do nothing here. This effects the native view (i.e. Android.Graphics.Color.Black).
			// Instead we want any backgroundColor to be handled by the native canvas, not the native view.
		}

		protected override void OnElementPropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged (sender, e);

			if (e.PropertyName == w.VisualElement.BackgroundColorProperty.PropertyName) 
			{
				Element.Invalidate ();
			} 
			else if (e.PropertyName == w.VisualElement.IsVisibleProperty.PropertyName) 
			{
				Element.Invalidate ();
			} 
			else if (e.PropertyName == NControlViewBase.AccessibilityLabelProperty.PropertyName) 
			{
				ContentDescription = Element.AccessibilityLabel;
			}			
		}

		public override void Draw (Canvas canvas)
		{
			// There is nothing to paint before an element is attached or before layout has given
			// the view a size.
			if (Element == null || Width == 0 || Height == 0) 
			{
				base.Draw (canvas);
				return;
			}

			if (Element.IsClippedToBounds) {
				// The clip uses the view's own pixel size, and base.Draw below also runs inside
				// it.
				canvas.ClipRect (new Android.Graphics.Rect (0, 0, Width, Height));
			}

			var c = new CanvasCanvas (canvas);

			var r = new NGraphics.Rect(0, 0, Width, Height);

			c.FillRectangle (r, new NGraphics.Color (Element.BackgroundColor.R, Element.BackgroundColor.G, Element.BackgroundColor.B, Element.BackgroundColor.A));

			Element.Draw (c, r);

			base.Draw (canvas);
		}

		private void HandleInvalidate (object sender, EventArgs args)
		{
			// A zero Handle means the Java peer is gone, so there is no native view left to
			// invalidate.
			if (Handle == IntPtr.Zero)
				return;
			Invalidate ();
		}

		#endregion

		/// <summary>
		/// Gives the whole display size in raw pixels, not density-independent units.
		/// </summary>
		protected Xamarin.Forms.Size GetScreenSize()
		{
			var mm = _context.Resources.DisplayMetrics;

			double width = (double)mm.WidthPixels; 
			double height = (double)mm.HeightPixels; 

			return new Xamarin.Forms.Size (width, height);
		}
	}
}
