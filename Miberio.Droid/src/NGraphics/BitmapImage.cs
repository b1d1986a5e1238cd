/*
 * Wraps an Android bitmap as an NGraphics image that can be written as PNG to a file path or to an
 * open stream.
 */
using System.IO;

using Android.Content;
using Android.Graphics;
using Android.Runtime;

namespace NGraphics
{
	public class BitmapImage : IImage
	{
		private readonly Bitmap bitmap;
		public Bitmap Bitmap {
			get{
				return bitmap;
			}
		}
		public BitmapImage (Bitmap bitmap, double scale = 1)
		{
			this.bitmap = bitmap;
		}

		public void SaveAsPng (string path)
		{
			using (Stream stream = File.Create (path)) {
				// Android ignores the quality setting for PNG, which is lossless, so 100 has no
				// effect on the output.
				bitmap.Compress (Bitmap.CompressFormat.Png, 100, stream);
			}
		}			

		public void SaveAsPng (Stream stream)
		{
			// The caller's stream is written to but left open.
			bitmap.Compress (Bitmap.CompressFormat.Png, 100, stream);
		}

		public Size Size {
			get{ return new Size (bitmap.Width, bitmap.Height); }
		}

		public double Scale {
			get {
				return 1.0;
			}
		}
	}
}
