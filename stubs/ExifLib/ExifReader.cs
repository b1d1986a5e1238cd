// Stands in for ExifLib's ExifReader.ReadJpeg: reads the orientation tag of a JPEG's EXIF block.
using System;
using System.IO;

namespace ExifLib
{
	/// <summary>The EXIF orientation values (tag 0x0112): where row 0 and column 0 of the stored image lie.</summary>
	public enum ExifOrientation
	{
		TopLeft = 1,
		BottomRight = 3,
		RightTop = 6,
		LeftBottom = 8,
	}

	public class JpegInfo
	{
		/// <summary>0 when the image has no orientation tag.</summary>
		public ExifOrientation Orientation { get; set; }
	}

	public static class ExifReader
	{
		const int TagOrientation = 0x0112;

		/// <summary>Throws when the stream is not a JPEG.</summary>
		public static JpegInfo ReadJpeg(Stream stream)
		{
			var info = new JpegInfo();
			var r = new BinaryReader(stream);
			if (r.ReadByte() != 0xFF || r.ReadByte() != 0xD8)
				throw new InvalidDataException("Not a JPEG");
			while (true)
			{
				if (r.ReadByte() != 0xFF)
					throw new InvalidDataException("Bad JPEG marker");
				int marker = r.ReadByte();
				if (marker == 0xD9 || marker == 0xDA)
					return info;
				int length = (r.ReadByte() << 8) | r.ReadByte();
				byte[] segment = r.ReadBytes(length - 2);
				if (marker == 0xE1 && segment.Length >= 14 && segment[0] == 'E' && segment[1] == 'x' && segment[2] == 'i' && segment[3] == 'f')
				{
					ReadOrientation(segment, 6, info);
					return info;
				}
			}
		}

		static void ReadOrientation(byte[] b, int tiff, JpegInfo info)
		{
			bool little = b[tiff] == 'I';
			Func<int, int> u16 = p => little ? b[p] | (b[p + 1] << 8) : (b[p] << 8) | b[p + 1];
			Func<int, int> u32 = p => little ? u16(p) | (u16(p + 2) << 16) : (u16(p) << 16) | u16(p + 2);
			int ifd = tiff + u32(tiff + 4);
			int count = u16(ifd);
			for (int i = 0; i < count; i++)
			{
				int entry = ifd + 2 + i * 12;
				if (entry + 12 > b.Length)
					return;
				if (u16(entry) == TagOrientation)
				{
					info.Orientation = (ExifOrientation)u16(entry + 8);
					return;
				}
			}
		}
	}
}
