// Stands in for Android.Graphics (Color, Bitmap, BitmapFactory, Canvas, Paint, Path, Matrix, Rect/RectF/PointF, color filters); pixels are real, drawn and coded by SkiaSharp.
using System;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
	public struct Color
	{
		readonly uint argb_;

		public Color(int argb)
		{
			argb_ = (uint)argb;
		}

		public Color(int r, int g, int b, int a)
		{
			argb_ = ((uint)(a & 0xff) << 24) | ((uint)(r & 0xff) << 16) | ((uint)(g & 0xff) << 8) | (uint)(b & 0xff);
		}

		public byte A { get { return (byte)(argb_ >> 24); } }
		public byte R { get { return (byte)(argb_ >> 16); } }
		public byte G { get { return (byte)(argb_ >> 8); } }
		public byte B { get { return (byte)argb_; } }

		public int ToArgb()
		{
			return (int)argb_;
		}

		public static Color Transparent { get { return new Color(0); } }

		internal SKColor ToSK()
		{
			return new SKColor(argb_);
		}

		public override string ToString()
		{
			return string.Format("Color [A={0}, R={1}, G={2}, B={3}]", A, R, G, B);
		}
	}

	public struct PointF
	{
		public float X;
		public float Y;

		public PointF(float x, float y)
		{
			X = x;
			Y = y;
		}
	}

	public class Rect : Java.Lang.Object
	{
		public int Left;
		public int Top;
		public int Right;
		public int Bottom;

		public Rect()
		{
		}

		public Rect(int left, int top, int right, int bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

	}

	public class RectF : Java.Lang.Object
	{
		public float Left;
		public float Top;
		public float Right;
		public float Bottom;

		public RectF(float left, float top, float right, float bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		internal SKRect ToSK()
		{
			return new SKRect(Left, Top, Right, Bottom);
		}
	}

	public class Matrix : Java.Lang.Object
	{
		internal SKMatrix Value = SKMatrix.Identity;

		public bool PostRotate(float degrees)
		{
			Value = Value.PostConcat(SKMatrix.CreateRotationDegrees(degrees));
			return true;
		}

	}

	public sealed class Bitmap : Java.Lang.Object
	{
		internal readonly SKBitmap Pixels;

		internal Bitmap(SKBitmap pixels)
		{
			Pixels = pixels;
		}

		public int Width { get { return Pixels.Width; } }
		public int Height { get { return Pixels.Height; } }

		/// <summary>Copies the colours (ARGB) of the given part, row by row, into pixels.</summary>
		public void GetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
		{
			// No argument is checked here, while Android throws IllegalArgumentException when the
			// region falls outside the bitmap.
			for (int row = 0; row < height; row++)
				for (int col = 0; col < width; col++)
					pixels[offset + row * stride + col] = (int)(uint)Pixels.GetPixel(x + col, y + row);
		}

		public enum CompressFormat
		{
			Jpeg,
			Png,
		}

		public sealed class Config : Java.Lang.Object
		{
			public static readonly Config Argb8888 = new Config();

			Config()
			{
			}
		}

		public static Bitmap CreateBitmap(int width, int height, Config config)
		{
			var b = new SKBitmap(width, height, SKColorType.Rgba8888, SKAlphaType.Premul);
			b.Erase(SKColors.Transparent);
			return new Bitmap(b);
		}

		public static Bitmap CreateBitmap(int[] colors, int width, int height, Config config)
		{
			var b = new SKBitmap(width, height, SKColorType.Bgra8888, SKAlphaType.Unpremul);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
					b.SetPixel(x, y, new SKColor((uint)colors[y * width + x]));
			return new Bitmap(b);
		}

		public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
		{
			var info = new SKImageInfo(dstWidth, dstHeight, src.Pixels.ColorType, src.Pixels.AlphaType);
			var sampling = filter ? new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None) : new SKSamplingOptions(SKFilterMode.Nearest);
			return new Bitmap(src.Pixels.Resize(info, sampling));
		}

		/// <summary>The given part of source, transformed by m (the result grows to hold a rotated image).</summary>
		public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
		{
			// A new bitmap is made every time, even for the whole source with no transform, where
			// Android may hand back the source bitmap itself.
			SKMatrix mat = m == null ? SKMatrix.Identity : m.Value;
			SKRect bounds = mat.MapRect(new SKRect(0, 0, width, height));
			int w = (int)Math.Round(bounds.Width);
			int h = (int)Math.Round(bounds.Height);
			var dst = new SKBitmap(Math.Max(1, w), Math.Max(1, h), source.Pixels.ColorType, source.Pixels.AlphaType);
			using (var canvas = new SKCanvas(dst))
			using (var image = SKImage.FromBitmap(source.Pixels))
			{
				canvas.Clear(SKColors.Transparent);
				canvas.Translate(-bounds.Left, -bounds.Top);
				canvas.Concat(in mat);
				var sampling = filter ? new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None) : new SKSamplingOptions(SKFilterMode.Nearest);
				canvas.DrawImage(image, new SKRect(x, y, x + width, y + height), new SKRect(0, 0, width, height), sampling);
			}
			return new Bitmap(dst);
		}

		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			// Quality is not range-checked here; Android throws IllegalArgumentException for a
			// quality outside 0 to 100.
			SKEncodedImageFormat f = format == CompressFormat.Png ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg;
			using (SKData data = Pixels.Encode(f, quality))
			{
				if (data == null)
					return false;
				data.SaveTo(stream);
			}
			return true;
		}
	}

	public static class BitmapFactory
	{
		public class Options : Java.Lang.Object
		{
			public bool InJustDecodeBounds;
			public int InSampleSize;
			public bool InPurgeable;
			public int OutWidth;
			public int OutHeight;
		}

		static Bitmap Decode(byte[] data, Options opts)
		{
			using (var codec = SKCodec.Create(new MemoryStream(data)))
			{
				if (codec == null)
				{
					if (opts != null)
						opts.OutWidth = opts.OutHeight = -1;
					return null;
				}
				if (opts != null)
				{
					opts.OutWidth = codec.Info.Width;
					opts.OutHeight = codec.Info.Height;
					if (opts.InJustDecodeBounds)
						return null;
				}
			}
			SKBitmap b = SKBitmap.Decode(data);
			if (b == null)
				return null;
			// The image is shrunk by exactly this factor, so 3 gives a third of the size; Android
			// rounds the sample size down to a power of two, so 3 acts as 2 there.
			int sample = opts == null ? 1 : opts.InSampleSize;
			if (sample > 1)
			{
				var info = new SKImageInfo(Math.Max(1, b.Width / sample), Math.Max(1, b.Height / sample), b.ColorType, b.AlphaType);
				SKBitmap s = b.Resize(info, new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None));
				b.Dispose();
				b = s;
			}
			if (opts != null)
			{
				opts.OutWidth = b.Width;
				opts.OutHeight = b.Height;
			}
			return new Bitmap(b);
		}

		public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
		{
			var copy = new byte[length];
			Array.Copy(data, offset, copy, 0, length);
			return Decode(copy, null);
		}

		public static Bitmap DecodeFile(string pathName, Options opts)
		{
			if (!File.Exists(pathName))
				return null;
			return Decode(File.ReadAllBytes(pathName), opts);
		}

		public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts)
		{
			var ms = new MemoryStream();
			stream.CopyTo(ms);
			return Decode(ms.ToArray(), opts);
		}

		/// <summary>The app's drawables are not part of this host, so there is nothing to decode.</summary>
		public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id)
		{
			return null;
		}
	}

	public class Canvas : Java.Lang.Object
	{
		internal readonly SKCanvas Surface;

		public Canvas(Bitmap bitmap)
		{
			// Any bitmap can be drawn on here; Android throws IllegalStateException when the
			// bitmap is immutable, as decoded bitmaps are unless asked otherwise.
			Surface = new SKCanvas(bitmap.Pixels);
		}

		public int Save() { return Surface.Save(); }
		public void Restore() { Surface.Restore(); }
		public void Scale(float sx, float sy) { Surface.Scale(sx, sy); }

		public bool ClipRect(Rect rect)
		{
			// Both overloads return true even when the clip ends up empty; Android returns false
			// then.
			Surface.ClipRect(new SKRect(rect.Left, rect.Top, rect.Right, rect.Bottom));
			return true;
		}

		public bool ClipRect(RectF rect)
		{
			Surface.ClipRect(rect.ToSK());
			return true;
		}

		public void DrawPath(Path path, Paint paint) { Surface.DrawPath(path.Value, paint.Value); }
		public void DrawRect(RectF rect, Paint paint) { Surface.DrawRect(rect.ToSK(), paint.Value); }
		public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) { Surface.DrawRoundRect(rect.ToSK(), rx, ry, paint.Value); }
		public void DrawOval(RectF oval, Paint paint) { Surface.DrawOval(oval.ToSK(), paint.Value); }

		public void DrawText(string text, float x, float y, Paint paint)
		{
			Surface.DrawText(text, x, y, paint.TextAlignValue, paint.Font, paint.Value);
		}

		public void DrawBitmap(Bitmap bitmap, Rect src, RectF dst, Paint paint)
		{
			using (var image = SKImage.FromBitmap(bitmap.Pixels))
			{
				SKRect s = src == null ? new SKRect(0, 0, bitmap.Width, bitmap.Height) : new SKRect(src.Left, src.Top, src.Right, src.Bottom);
				Surface.DrawImage(image, s, dst.ToSK(), new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None), paint?.Value);
			}
		}
	}

	public class Paint : Java.Lang.Object
	{
		internal readonly SKPaint Value = new SKPaint();
		internal readonly SKFont Font = new SKFont(SKTypeface.Default, 12);
		internal SKTextAlign TextAlignValue = SKTextAlign.Left;

		public Paint()
		{
		}

		public Paint(PaintFlags flags)
		{
			AntiAlias = (flags & PaintFlags.AntiAlias) != 0;
		}

		public enum Style
		{
			Fill,
			Stroke,
		}

		public enum Align
		{
			Left,
			Center,
			Right,
		}

		public sealed class FontMetrics : Java.Lang.Object
		{
			public float Ascent;
			public float Descent;
			public float Top;
			public float Bottom;
			public float Leading;
		}

		public bool AntiAlias
		{
			get { return Value.IsAntialias; }
			set { Value.IsAntialias = value; Font.Edging = value ? SKFontEdging.Antialias : SKFontEdging.Alias; }
		}

		public Color Color
		{
			get { return new Color((int)(uint)Value.Color); }
			set { Value.Color = value.ToSK(); }
		}

		public int Alpha
		{
			get { return Value.Color.Alpha; }
			set { Value.Color = Value.Color.WithAlpha((byte)Math.Clamp(value, 0, 255)); }
		}

		public float StrokeWidth
		{
			get { return Value.StrokeWidth; }
			set { Value.StrokeWidth = value; }
		}

		public float TextSize
		{
			get { return Font.Size; }
			set { Font.Size = value; }
		}

		public Align TextAlign
		{
			get { return (Align)TextAlignValue; }
			set { TextAlignValue = value == Align.Center ? SKTextAlign.Center : value == Align.Right ? SKTextAlign.Right : SKTextAlign.Left; }
		}

		public void SetStyle(Style style)
		{
			Value.Style = style == Style.Fill ? SKPaintStyle.Fill : SKPaintStyle.Stroke;
		}

		public Typeface SetTypeface(Typeface typeface)
		{
			Font.Typeface = typeface == null ? SKTypeface.Default : typeface.Value;
			return typeface;
		}

		public PathEffect SetPathEffect(PathEffect effect)
		{
			Value.PathEffect = effect?.Value;
			return effect;
		}

		public float MeasureText(string text)
		{
			return Font.MeasureText(text);
		}

		public FontMetrics GetFontMetrics()
		{
			SKFontMetrics m;
			Font.GetFontMetrics(out m);
			return new FontMetrics { Ascent = m.Ascent, Descent = m.Descent, Top = m.Top, Bottom = m.Bottom, Leading = m.Leading };
		}
	}

	[Flags]
	public enum PaintFlags
	{
		AntiAlias = 1,
	}

	public enum TypefaceStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldItalic = 3,
	}

	public class Typeface : Java.Lang.Object
	{
		internal readonly SKTypeface Value;

		Typeface(SKTypeface value)
		{
			Value = value;
		}

		public static Typeface Create(string familyName, TypefaceStyle style)
		{
			var s = style == TypefaceStyle.Bold ? SKFontStyle.Bold : style == TypefaceStyle.Italic ? SKFontStyle.Italic : style == TypefaceStyle.BoldItalic ? SKFontStyle.BoldItalic : SKFontStyle.Normal;
			return new Typeface(SKTypeface.FromFamilyName(familyName, s) ?? SKTypeface.Default);
		}
	}

	public class Path : Java.Lang.Object
	{
		internal readonly SKPath Value = new SKPath();

		public void MoveTo(float x, float y) { Value.MoveTo(x, y); }
		public void LineTo(float x, float y) { Value.LineTo(x, y); }
		public void ArcTo(RectF oval, float startAngle, float sweepAngle) { Value.ArcTo(oval.ToSK(), startAngle, sweepAngle, false); }
		public void Close() { Value.Close(); }
	}

	public class PathEffect : Java.Lang.Object
	{
		internal SKPathEffect Value;
	}

	public class DashPathEffect : PathEffect
	{
		public DashPathEffect(float[] intervals, float phase)
		{
			Value = SKPathEffect.CreateDash(intervals, phase);
		}
	}

	public class ColorFilter : Java.Lang.Object
	{
		internal SKColorFilter Value;
	}

	public static class PorterDuff
	{
		public enum Mode
		{
			SrcIn,
		}
	}

	public class PorterDuffColorFilter : ColorFilter
	{
		public PorterDuffColorFilter(Color color, PorterDuff.Mode mode)
		{
			Value = SKColorFilter.CreateBlendMode(color.ToSK(), SKBlendMode.SrcIn);
		}
	}
}

namespace Android.Graphics.Drawables
{
	public abstract class Drawable : Java.Lang.Object
	{
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable(Color color)
		{
			Color = color;
		}

		public Color Color { get; set; }
	}

	/// <summary>Keeps the fill, corner radius and stroke it was given.</summary>
	public class GradientDrawable : Drawable
	{
		public Color Color { get; private set; }
		public float CornerRadius { get; private set; }
		public int StrokeWidth { get; private set; }
		public Color StrokeColor { get; private set; }

		public void SetColor(Color color)
		{
			Color = color;
		}

		public void SetCornerRadius(float radius)
		{
			CornerRadius = radius;
		}

		public void SetStroke(int width, Color color)
		{
			StrokeWidth = width;
			StrokeColor = color;
		}
	}
}
