// Stands in for NGraphics' AndroidPlatform: images are Android bitmaps, text is measured with Android's Paint, and the densities are those of the device.
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Graphics;

namespace NGraphics
{
	public class AndroidPlatform : IPlatform
	{
		public string Name
		{
			get { return "Android"; }
		}

		public string FontName
		{
			get { return "sans-serif"; }
		}

		static Android.Util.DisplayMetrics Metrics
		{
			get { return Android.App.Application.Context.Resources.DisplayMetrics; }
		}

		public IImageCanvas CreateImageCanvas(Size size, double scale = 1, bool transparency = true)
		{
			int w = (int)Math.Ceiling(size.Width * scale);
			int h = (int)Math.Ceiling(size.Height * scale);
			Bitmap bitmap = Bitmap.CreateBitmap(Math.Max(1, w), Math.Max(1, h), Bitmap.Config.Argb8888);
			return new BitmapCanvas(bitmap, scale);
		}

		public IImage LoadImage(string path)
		{
			Bitmap b = BitmapFactory.DecodeFile(path, null);
			return b == null ? null : new BitmapImage(b);
		}

		public IImage LoadImage(Stream stream)
		{
			Bitmap b = BitmapFactory.DecodeStream(stream, null, null);
			return b == null ? null : new BitmapImage(b);
		}

		public IImage CreateImage(Color[] colors, int pixelWidth, double scale = 1)
		{
			int pixelHeight = colors.Length / pixelWidth;
			var argb = new int[colors.Length];
			for (int i = 0; i < colors.Length; i++)
			{
				Color c = colors[i];
				argb[i] = new Android.Graphics.Color((int)Math.Round(c.R * 255), (int)Math.Round(c.G * 255), (int)Math.Round(c.B * 255), (int)Math.Round(c.A * 255)).ToArgb();
			}
			return new BitmapImage(Bitmap.CreateBitmap(argb, pixelWidth, pixelHeight, Bitmap.Config.Argb8888), scale);
		}

		public TextMetrics MeasureText(string text, Font font)
		{
			return CanvasCanvas.Measure(text, font);
		}

		public Task<Stream> OpenFileStreamForWritingAsync(string path)
		{
			return Task.FromResult<Stream>(new FileStream(path, FileMode.Create, FileAccess.Write));
		}

		/// <summary>The app's drawables are not in the tree: each one is a blank square placeholder.</summary>
		public IImage LoadResourceImage(string name)
		{
			return CreateImage(new Color[48 * 48], 48);
		}

		/// <summary>Pixels per dp: NGraphics draws in pixels, and text sizes are given in dp.</summary>
		public double GetNGraphicsTextDensity()
		{
			return Metrics.Density;
		}

		/// <summary>Xamarin.Forms units on Android are dp, 160 to the inch.</summary>
		public double GetXamarinDPI()
		{
			return 160.0;
		}

		public double GetNGraphicsDPI()
		{
			return Metrics.DensityDpi;
		}
	}
}
