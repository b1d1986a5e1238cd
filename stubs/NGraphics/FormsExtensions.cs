// Stand-in for NGraphics: FormsExtensions (Xamarin.Forms interop), written from the project's callers.
using System;
using System.IO;
using System.Linq;

namespace NGraphics
{
	public static class FormsExtensions
	{
		public static Xamarin.Forms.Color ToForms (this Color color)
		{
			return new Xamarin.Forms.Color (color.R, color.G, color.B, color.A);
		}

		public static Color ToNGraphics (this Xamarin.Forms.Color color)
		{
			return new Color (color.R, color.G, color.B, color.A);
		}

		/// <summary>
		/// The colour with its alpha replaced by alpha.
		/// </summary>
		public static Color ToNGraphicsWithAlpha (this Xamarin.Forms.Color color, double alpha)
		{
			return new Color (color.R, color.G, color.B, alpha);
		}

		/// <summary>
		/// Loads a PNG embedded in one of the loaded assemblies, found by the end of its manifest
		/// name (e.g. "ViewModels.Devices.spo2_icon.png"); null when no assembly holds it.
		/// </summary>
		public static IImage GetResourceImage (string name)
		{
			var suffix = "." + name;
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies ()) {
				if (assembly.IsDynamic)
					continue;
				var resource = assembly.GetManifestResourceNames ()
					.FirstOrDefault (n => n == name || n.EndsWith (suffix, StringComparison.Ordinal));
				if (resource == null)
					continue;
				using (var stream = assembly.GetManifestResourceStream (resource))
				using (var memory = new MemoryStream ()) {
					stream.CopyTo (memory);
					return new PngImage (memory.ToArray ());
				}
			}
			return null;
		}

		/// <summary>
		/// The bytes of a PNG file; its size comes from the width and height of the IHDR chunk.
		/// </summary>
		class PngImage : IImage
		{
			readonly byte[] data;

			public PngImage (byte[] data)
			{
				this.data = data;
			}

			public Size Size {
				get {
					// 8-byte signature, 4-byte length, "IHDR", then width and height as big-endian ints.
					if (data.Length < 24)
						return new Size (0, 0);
					return new Size (BigEndian (16), BigEndian (20));
				}
			}

			public double Scale {
				get { return 1.0; }
			}

			public void SaveAsPng (string path)
			{
				File.WriteAllBytes (path, data);
			}

			public void SaveAsPng (Stream stream)
			{
				stream.Write (data, 0, data.Length);
			}

			int BigEndian (int offset)
			{
				return (data [offset] << 24) | (data [offset + 1] << 16) | (data [offset + 2] << 8) | data [offset + 3];
			}
		}
	}
}
