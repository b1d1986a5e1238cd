/*
 * Declares row classes for a local SQLite store, with attributes marking primary keys,
 * auto-increment ids and indexed columns. NumericData, StringData, JsonData and ImageData rows
 * each hold one value tied to an event through EventId and a Type number. Parameter,
 * LocalParameter, Login, TrackerImage and PersistentImageCache use a key the caller supplies
 * rather than an auto-increment one, so the caller must keep those keys unique.
 */
using System;
using System.Linq;
using System.Text;

namespace SelviTro
{
    public class LogRecord
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }
        public DateTime Date { get; set; }
        public string Type { get; set; }
        public string Tag { get; set; }
        public string Msg { get; set; }
        public long Thread { get; set; }
    }

    public class CarerRecord
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }
        public long UserId { get; set; }
        public string JsonDataSummary { get; set; }
        public string JsonParams { get; set; }
        public string AvatarUrl { get; set; }
        public byte[] AvatarData { get; set; }
    }

	/// <summary>
	/// Carries DerivedItem's fields plus a local auto-increment Id, ServerId, UserId, DataType and
	/// a Valid flag. The indexes on dates, Guid, DataType and Bucket serve lookups by those
	/// columns.
	/// </summary>
	public class DerivedData
	{
		[SQLite.PrimaryKey, SQLite.AutoIncrement]
		public int Id { get; set; }

		public long ServerId { get; set; }

		[SQLite.Indexed]
		public DateTime LocalCreated { get; set; }
		[SQLite.Indexed]
		public DateTime LocalModified { get; set; }

		[SQLite.Indexed]
		public string Guid { get; set; }
		public string Source { get; set; }

		[SQLite.Indexed]
		public string DataType { get; set; }
		[SQLite.Indexed]
		public string Bucket { get; set; }
		public string Data { get; set; }

		[SQLite.Indexed]
		public DateTime StartDate { get; set; }
		[SQLite.Indexed]
		public DateTime EndDate { get; set; }
		[SQLite.Indexed]
		public DateTime Modified { get; set; }

		public long UserId { get; set; }

		public bool Valid { get; set; }

		public bool Complete { get; set; }
	}

	/// <summary>
	/// Same columns as CarerRecord plus the DataLoaded flag.
	/// </summary>
	public class CareeRecord
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }
        public long UserId { get; set; }
        public string JsonDataSummary { get; set; }
        public string JsonParams { get; set; }
        public string AvatarUrl { get; set; }
        public byte[] AvatarData { get; set; }

        public bool DataLoaded { get; set; }        // has my data been loaded from the server.
    }

	/// <summary>
	/// One numeric value tied to an event through EventId. GetDataType returns the int Type
	/// unchanged to meet the DataPoint contract. The other three value rows repeat this layout with
	/// a different value column.
	/// </summary>
	public class NumericData : DataPoint
	{
		[SQLite.PrimaryKey, SQLite.AutoIncrement]
		public int Id { get; set; }

		[SQLite.Indexed]
		public int EventId { get; set; }

		[SQLite.Indexed]
		public int Type { get; set; }

		public double Value { get; set; }

		public int GetDataType()
		{
			return Type;
		}
	}

	public class StringData : DataPoint
	{
		[SQLite.PrimaryKey, SQLite.AutoIncrement]
		public int Id { get; set; }

		[SQLite.Indexed]
		public int EventId { get; set; }

		[SQLite.Indexed]
		public int Type { get; set; }

		public string Value { get; set; }

		public int GetDataType()
		{
			return Type;
		}
	}

	public class JsonData : DataPoint
	{
		[SQLite.PrimaryKey, SQLite.AutoIncrement]
		public int Id { get; set; }

		[SQLite.Indexed]
		public int EventId { get; set; }

		[SQLite.Indexed]
		public int Type { get; set; }

		public string Value { get; set; }

		public int GetDataType()
		{
			return Type;
		}
	}

	public class ImageData : DataPoint
	{
		[SQLite.PrimaryKey, SQLite.AutoIncrement]
		public int Id { get; set; }

		[SQLite.Indexed]
		public int EventId { get; set; }

		[SQLite.Indexed]
		public int Type { get; set; }

		/// <summary>
		/// From filename
		/// </summary>
		public string Image { get; set; }

		/// <summary>
		/// Encoded image as base64 string
		/// </summary>
		public string Base64 { get; set; }

		/// <summary>
		/// Encoded image thumbnail image as base64 string
		/// </summary>
		public string Thumb { get; set; }

		public int GetDataType()
		{
			return Type;
		}
	}


	public class Event
	{
		/// <summary>
		/// local id
		/// </summary>
		[SQLite.PrimaryKey, SQLite.AutoIncrement]
		public int Id { get; set; }

		[SQLite.Indexed]
		public DateTime LocalModified { get; set; }

		[SQLite.Indexed]
		public DateTime LocalCreated { get; set; }

		/// <summary>
		/// Kept apart from the local Id, which SQLite assigns on insert.
		/// </summary>
		[SQLite.Indexed]
		public int ServerId { get; set; }

		[SQLite.Indexed]
		public long Owner { get; set; }

		[SQLite.Indexed]
		public DateTime StartDate { get; set; }

		[SQLite.Indexed]
		public DateTime EndDate { get; set; }

		[SQLite.Indexed]
		public DateTime Modified { get; set; }

		[SQLite.Indexed]
		public string Source { get; set; }


		[SQLite.Indexed]
		public string Guid { get; set; }

		public bool Uploaded { get; set; }

		[SQLite.Indexed]
		public string ReplacedByGuid { get; set; }

		[SQLite.Indexed]
		public string ReplacesGuid { get; set; }

		[SQLite.Indexed]
		public string RelatedToGuid { get; set; }


	}

	public class LocalParameter
    {
        [SQLite.PrimaryKey]
        public string Id { get; set; }
        public string Value { get; set; }
    }

	public class Login
    {
        [SQLite.PrimaryKey]
        public long UserId { get; set; }
        public string Token { get; set; }
        public byte[] AvatarData { get; set; }
        public string AvatarUrl { get; set; }
        // some data to display
        public string JsonDataSummary { get; set; }
    }

	public class Parameter
	{
		[SQLite.PrimaryKey]
		public string Id { get; set; }

		public string Value { get; set; }

		public bool Uploaded { get; set; }		// Has this been uploaded to the server yet?
	}

	public class Tracker
	{
		[SQLite.PrimaryKey, SQLite.AutoIncrement]
		public int Id { get; set; }
		[SQLite.Indexed]
		public int ServerId { get; set; }

		[SQLite.Indexed]
		public string Name { get; set; }

		public string Units { get; set; }
		public string Encoding { get; set; }
		public bool Counted { get; set; }
		public int DecimalPlaces { get; set; }
		public string ZoneInfo { get; set; }
		public string Extra { get; set; }

		/// <summary>
		/// When ServerId is nonzero, the first character of Name is dropped, so "xWeight" gives
		/// "Weight"; when ServerId is 0, Name is returned as it is. In the first case Name must be
		/// non-empty, because Substring(1) on an empty string throws.
		/// </summary>
		public string Description
		{
			get
			{
				if (ServerId != 0)
					return Name.Substring(1);
				return Name;
			}
		}
	}

    public class TrackerImage
    {
        /// <summary>
        /// Id is not auto-increment, so the caller sets it, and there is one image row per Id.
        /// </summary>
        [SQLite.PrimaryKey]
        public int Id { get; set; }
        public byte[] Image { get; set; }
        public string Url { get; set; }
        public DateTime Modified { get; set; }
        public bool OutOfDate { get; set; }
    }
    public class PersistentImageCache
    {
        [SQLite.PrimaryKey]
        public string Guid { get; set; }
        public byte[] Image { get; set; }
    }
}
