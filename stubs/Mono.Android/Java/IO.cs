// Stands in for Java.IO (File, streams, IOException), Java.Util (UUID, TimeZone) and Java.Util.Concurrent.TimeUnit over the host's own files and clock.
using System;
using System.IO;

namespace Java.IO
{
	public class IOException : Java.Lang.Exception
	{
		public IOException(string message) : base(message) { }
	}

	public class FileNotFoundException : IOException
	{
		public FileNotFoundException(string message) : base(message) { }
	}

	public class File : Java.Lang.Object
	{
		readonly string path_;

		public File(string pathname)
		{
			path_ = pathname;
		}

		public string AbsolutePath { get { return System.IO.Path.GetFullPath(path_); } }
		public bool IsFile { get { return System.IO.File.Exists(path_); } }

		public bool Exists()
		{
			return System.IO.File.Exists(path_) || Directory.Exists(path_);
		}

		public bool Mkdir()
		{
			string parent = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path_));
			if (Directory.Exists(path_) || System.IO.File.Exists(path_) || parent == null || !Directory.Exists(parent))
				return false;
			Directory.CreateDirectory(path_);
			return true;
		}

		public bool Delete()
		{
			if (System.IO.File.Exists(path_))
			{
				System.IO.File.Delete(path_);
				return true;
			}
			if (Directory.Exists(path_) && Directory.GetFileSystemEntries(path_).Length == 0)
			{
				Directory.Delete(path_);
				return true;
			}
			return false;
		}

		public static File CreateTempFile(string prefix, string suffix, File directory)
		{
			// The prefix is not checked; Java throws IllegalArgumentException for a prefix shorter
			// than three characters.
			string dir = directory != null ? directory.path_ : System.IO.Path.GetTempPath();
			if (!Directory.Exists(dir))
				throw new IOException("No such directory: " + dir);
			for (;;)
			{
				string p = System.IO.Path.Combine(dir, prefix + Random.Shared.NextInt64(long.MaxValue) + (suffix ?? ".tmp"));
				try
				{
					using (new FileStream(p, FileMode.CreateNew))
						return new File(p);
				}
				catch (System.IO.IOException) when (System.IO.File.Exists(p))
				{
				}
			}
		}

		public override string ToString()
		{
			return path_;
		}
	}

	public class InputStream : Java.Lang.Object
	{
		readonly Stream stream_;

		protected InputStream(Stream stream)
		{
			stream_ = stream;
		}

		/// <summary>Bytes read, or -1 at the end of the stream.</summary>
		public int Read(byte[] buffer)
		{
			int n = stream_.Read(buffer, 0, buffer.Length);
			return n == 0 && buffer.Length > 0 ? -1 : n;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				stream_.Dispose();
			base.Dispose(disposing);
		}
	}

	public class OutputStream : Java.Lang.Object
	{
		readonly Stream stream_;

		protected OutputStream(Stream stream)
		{
			stream_ = stream;
		}

		public void Write(byte[] buffer, int offset, int count)
		{
			stream_.Write(buffer, offset, count);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				stream_.Dispose();
			base.Dispose(disposing);
		}
	}

	public class FileInputStream : InputStream
	{
		public FileInputStream(string name) : base(Open(name))
		{
		}

		static Stream Open(string name)
		{
			if (!System.IO.File.Exists(name))
				throw new FileNotFoundException(name + ": open failed: ENOENT (No such file or directory)");
			return System.IO.File.OpenRead(name);
		}
	}

	public class FileOutputStream : OutputStream
	{
		/// <summary>
		/// A file that cannot be created throws .NET's exceptions here, such as
		/// DirectoryNotFoundException or UnauthorizedAccessException, not Java's
		/// FileNotFoundException.
		/// </summary>
		public FileOutputStream(string name) : base(System.IO.File.Create(name))
		{
		}
	}
}

namespace Java.Util
{
	/// <summary>A 128-bit id as Java keeps it: the most and the least significant 64 bits.</summary>
	public sealed class UUID : Java.Lang.Object
	{
		readonly long msb_;
		readonly long lsb_;

		public UUID(long mostSigBits, long leastSigBits)
		{
			msb_ = mostSigBits;
			lsb_ = leastSigBits;
		}

		public static UUID FromString(string name)
		{
			string[] parts = name == null ? null : name.Split('-');
			if (parts == null || parts.Length != 5)
				throw new Java.Lang.IllegalArgumentException("Invalid UUID string: " + name);
			try
			{
				long p0 = Convert.ToInt64(parts[0], 16), p1 = Convert.ToInt64(parts[1], 16), p2 = Convert.ToInt64(parts[2], 16);
				long p3 = Convert.ToInt64(parts[3], 16), p4 = Convert.ToInt64(parts[4], 16);
				return new UUID((p0 << 32) | ((p1 & 0xffff) << 16) | (p2 & 0xffff), ((p3 & 0xffff) << 48) | (p4 & 0xffffffffffffL));
			}
			catch (FormatException)
			{
				throw new Java.Lang.IllegalArgumentException("Invalid UUID string: " + name);
			}
		}

		public override bool Equals(object obj)
		{
			return obj is UUID u && u.msb_ == msb_ && u.lsb_ == lsb_;
		}

		public override int GetHashCode()
		{
			return (msb_ ^ lsb_).GetHashCode();
		}

		public override string ToString()
		{
			ulong m = (ulong)msb_, l = (ulong)lsb_;
			return string.Format("{0:x8}-{1:x4}-{2:x4}-{3:x4}-{4:x12}", m >> 32, (m >> 16) & 0xffff, m & 0xffff, l >> 48, l & 0xffffffffffffUL);
		}
	}

	public sealed class TimeZone : Java.Lang.Object
	{
		readonly TimeZoneInfo zone_;

		TimeZone(TimeZoneInfo zone)
		{
			zone_ = zone;
		}

		/// <summary>The host's local time zone, by its IANA id.</summary>
		public static TimeZone Default
		{
			get { return new TimeZone(TimeZoneInfo.Local); }
		}

		public string ID
		{
			get
			{
				string iana;
				if (zone_.HasIanaId)
					return zone_.Id;
				return TimeZoneInfo.TryConvertWindowsIdToIanaId(zone_.Id, out iana) ? iana : zone_.Id;
			}
		}
	}
}

namespace Java.Util.Concurrent
{
	public sealed class TimeUnit : Java.Lang.Object
	{
		public static readonly TimeUnit Minutes = new TimeUnit(TimeSpan.FromMinutes(1));

		readonly TimeSpan unit_;

		TimeUnit(TimeSpan unit)
		{
			unit_ = unit;
		}

		internal TimeSpan Of(long count)
		{
			return TimeSpan.FromTicks(unit_.Ticks * count);
		}
	}
}

namespace Java.Lang
{
	public class IllegalArgumentException : RuntimeException
	{
		public IllegalArgumentException(string message) : base(message) { }
	}
}
