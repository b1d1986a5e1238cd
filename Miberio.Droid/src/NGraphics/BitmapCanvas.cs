/*
 * Draws NGraphics content into an Android bitmap at a chosen scale and hands the result back as an
 * image.
 */
using Android.Graphics;

namespace NGraphics
{
	public class BitmapCanvas : CanvasCanvas, IImageCanvas 
	{
		private readonly Bitmap bitmap;

		private readonly double scale;

		public Size Size {
			get {
				// Logical size, so a 200-pixel-wide bitmap at scale 2 reports a width of 100.
				return new Size (bitmap.Width / scale, bitmap.Height / scale);
			}
		}

		public double Scale {
			get {
				return scale;
			}
		}

		public BitmapCanvas (Bitmap bitmap, double scale = 1)
			: base (new Canvas (bitmap))
		{
			this.bitmap = bitmap;
			this.scale = scale;

			graphics.Scale ((float)scale, (float)scale);
		}

		public IImage GetImage ()
		{
			return new BitmapImage (bitmap, scale);
		}
	}
}
