/*
 * Declares the classes that the sqlite-net library maps to local SQLite tables: log lines, carer
 * and caree profiles, events, typed data points, parameters, login, trackers and image caches.
 * Each class's property names, types and attributes set its table's columns, keys and indexes. The
 * four data point classes share one shape (Id, an indexed EventId and an indexed integer Type) and
 * differ only in their value columns: a double, a string, or three image strings. Events point at
 * other events through guid strings rather than integer ids.
 */
using SQLite;
using System;
using System.Linq;
using System.Text;

// Do not change anything unless you are certain you are performing a compatible operation
// with all apps currently on the store.

namespace SelviTro 
{
    /// <summary>
    /// Id is auto-incremented, so a new row is inserted with Id left at 0 and SQLite assigns the
    /// next key.
    /// </summary>
    public class LogRecord
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public DateTime Date { get; set; }
        public string Type { get; set; }
        public string Tag { get; set; }
        public string Msg { get; set; }
        public long Thread { get; set; }
    }

    public class CarerRecord
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public long UserId { get; set; }
        public string JsonDataSummary { get; set; }
        public string JsonParams { get; set; }
        public string AvatarUrl { get; set; }
        public byte[] AvatarData { get; set; }
    }

    /// <summary>
    /// Same columns as CarerRecord plus DataLoaded; the swapped attribute order has no effect on
    /// the key.
    /// </summary>
    public class CareeRecord
    {
        [AutoIncrement, PrimaryKey]
        public int Id { get; set; }
        public long UserId { get; set; }
        public string JsonDataSummary { get; set; }
        public string JsonParams { get; set; }
        public string AvatarUrl { get; set; }
        public byte[] AvatarData { get; set; }
        public bool DataLoaded { get; set; }
    }
    
    // Each data point may have associated data or byte data
    // Normal datapoint is a single datavalue of either type
    // long, double, string or json,  image,
    public class NumericData : DataPoint
    {
        [AutoIncrement, PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// Indexed so that fetching every value row for one event does not scan the whole table.
        /// </summary>
        [Indexed]
        public int EventId { get; set; }

        [Indexed]
        public int Type { get; set; }

        public double Value { get; set; }

        /// <summary>
        /// Returns the stored Type column unchanged, so code working through DataPoint can read the
        /// type without knowing the concrete class.
        /// </summary>
        public int GetDataType()
        {
            return Type;
        }
    }

    public class StringData : DataPoint
    {
        [AutoIncrement, PrimaryKey]
        public int Id { get; set; }

        [Indexed]
        public int EventId { get; set; }

        [Indexed]
        public int Type { get; set; }

        public string Value { get; set; }

        public int GetDataType()
        {
            return Type;
        }
    }

    /// <summary>
    /// Same columns as StringData, but sqlite-net names tables after classes by default, so JSON
    /// values are kept in a separate table from plain strings.
    /// </summary>
    public class JsonData : DataPoint
    {
        [AutoIncrement, PrimaryKey]
        public int Id { get; set; }

        [Indexed]
        public int EventId { get; set; }

        [Indexed]
        public int Type { get; set; }

        public string Value { get; set; }

        public int GetDataType()
        {
            return Type;
        }
    }
    
    /// <summary>
    /// No byte column here; all three image fields are held as strings.
    /// </summary>
    public class ImageData : DataPoint
    {
        [AutoIncrement, PrimaryKey]
        public int Id { get; set; }
        
        [Indexed]
        public int EventId { get; set; }
        
        [Indexed]
        public int Type { get; set; }
        
        public string Image { get; set; }

        public string Base64 { get; set; }

        public string Thumb { get; set; }
        
        public int GetDataType()
        {
            return Type;
        }
    }
    
    public class Event
    {
        // Local specifics
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// Both local timestamps are indexed alongside the transit dates, so queries can select or
        /// sort on either without a full scan.
        /// </summary>
        [Indexed]
        public DateTime LocalModified { get; set; }
        [Indexed]
        public DateTime LocalCreated { get; set; }
        [Indexed]
        public int ServerId { get; set; }

        // - Transit info
        [Indexed]
        public long Owner { get; set; }
        [Indexed]
        public DateTime StartDate { get; set; }  // UTC DateTime
        [Indexed]
        public DateTime EndDate { get; set; }    
        [Indexed]
        public DateTime Modified { get; set; }
        [Indexed]
        public string Source { get; set; }
       
        /// <summary>
        /// Guid, ReplacedByGuid, ReplacesGuid and RelatedToGuid are all indexed because events
        /// reference each other by guid, and following a chain takes a lookup on each.
        /// </summary>
        [Indexed]
        public string Guid { get; set; }
        public bool Uploaded { get; set; }
        [Indexed]
        public string ReplacedByGuid { get; set; }   // If not null the event is no longer valid
        [Indexed]
        public string ReplacesGuid { get; set; }   // Imported from
        [Indexed]
        public string RelatedToGuid { get; set; }    // An alternative view of the same event
    }

    public class LocalParameter
    {
        /// <summary>
        /// The key is the parameter name itself, so each name can have at most one row.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }
        public string Value { get; set; }
    }
    
    public class Login
    {
        /// <summary>
        /// Keyed by UserId with no auto-increment, so the caller supplies the key and each user has
        /// at most one login row.
        /// </summary>
        [PrimaryKey] 
        public long UserId { get; set; }
        public string Token { get; set; }
        public byte[] AvatarData { get; set; }
        public string AvatarUrl { get; set; }
    }

    public class Parameter
    {
        [PrimaryKey] 
        public string Id { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// Unlike LocalParameter, this row carries an Uploaded flag alongside its value.
        /// </summary>
        public bool Uploaded { get; set; }
    }

    public class Tracker
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [Indexed]
        public int ServerId { get; set; }
        [Indexed]
        public string Name { get; set; }
        public string Units { get; set; }  // units
        public string Encoding { get; set; }  // string, decimal, int, json, image
        public bool Counted { get; set; }
        public int DecimalPlaces { get; set; }
        public string ZoneInfo { get; set; }
        public string Extra { get; set; }

        /// <summary>
        /// When ServerId is nonzero the first character of Name is dropped: a Name of "#Weight"
        /// with ServerId 5 gives "Weight", and with ServerId 0 gives "#Weight". A nonzero ServerId
        /// with an empty Name throws ArgumentOutOfRangeException.
        /// </summary>
        public string Description
        {
            get { 
                if (ServerId != 0)
                    return Name.Substring(1);
                else
                    return Name;
            }
        }
    }

    public class TrackerImage
    {
        [PrimaryKey]
        public int Id { get; set; }    // ServerId of image tracker
        public byte[] Image { get; set; }
        public string Url { get; set; }
        public DateTime Modified { get; set; }
        public bool OutOfDate { get; set; }    // Do we need to refresh the image?
    }

    public class PersistentImageCache
    {
        /// <summary>
        /// Keyed by a guid string, so each guid holds exactly one cached image.
        /// </summary>
        [PrimaryKey]
        public string Guid { get; set; }    // Url guid
        public byte[] Image { get; set; }
    }


}
