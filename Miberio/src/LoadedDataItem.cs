/*
 * Records which data sets have loaded, plus sync and load times for each tracker, keyed by string.
 */
using System;
using System.Collections.Generic;

namespace Miberio
{
    public class LoadedDataItem
    {
        public DateTime sync_date;
        public DateTime load_date;
    }

    public class LoadedDataRecord
    {
        public bool BaseLoaded;
        public bool TrackersLoaded;
        public bool BacklogLoaded;
        public Dictionary<string, LoadedDataItem> TrackerStatus;

        public LoadedDataRecord()
        {
            // TrackerStatus starts empty, not null.
            TrackerStatus = new Dictionary<string, LoadedDataItem>();
        }
    }
}
