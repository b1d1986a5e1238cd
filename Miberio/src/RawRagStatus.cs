/*
 * Plain property bags for raw records: derived entries, status results, and a user's base and
 * initial data sets. They only hold values; RawDerived alone has behaviour, a Clear that returns
 * it to defaults.
 */
using System;
using System.Collections.Generic;

namespace Miberio
{
    public class RawDerived
    {
        public string guid { get; set; }

        public DateTime start_date { get; set; }
        public DateTime end_date { get; set; }
        public DateTime modified { get; set; }



        public bool deleted { get; set; }

        public bool valid { get; set; }
        public bool complete { get; set; }


        public string source { get; set; }

        public string bucket { get; set; }

        public int id { get; set; }

        public string data_type { get; set; }

        /// <summary>
        /// data is dynamic, so its shape is checked only at run time.
        /// </summary>
        public dynamic data { get; set; }

        public long owner { get; set; }

        /// <summary>
        /// Resets every property, with dates set to DateTime.MinValue and references to null, so
        /// one instance can be reused for another record.
        /// </summary>
        public void Clear()
        {
            deleted = false;
            guid = null;
            start_date = DateTime.MinValue;
            end_date = DateTime.MinValue;
            modified = DateTime.MinValue;
            source = null;
            bucket = null;
            id = 0;
            data_type = null;
            data = null;
            complete = false;
            valid = false;
            owner = 0;
        }

    }


    public class RawRagStatus
    {
        public string rag { get; set; }
        public string[] explain { get; set; }
        public dynamic extra { get; set; }
    }


    /// <summary>
    /// Groups a user's id and own record, custom trackers, the users listed as carers and carees,
    /// and avatar data.
    /// </summary>
    public class RawUserBaseData
    {
        public long UserId { get; set; }
        public IEnumerable<RawCustomTracker> CustomTrackers {get; set; }
        public IEnumerable<RawUser> Carers { get; set; }
        public IEnumerable<RawUser> Carees { get; set; }
        public RawUser UserData { get; set; }
        public string AvatarUrl { get; set; }
        public byte[] AvatarData { get; set; }
    }

    public class RawUserInitialData
    {
        public IEnumerable<RawEvent> InitialEvents { get; set; }
        public DateTime LatestDate { get; set; }
    }
}
