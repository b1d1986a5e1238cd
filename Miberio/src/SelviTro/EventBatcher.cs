/*
 * Buffers events per user id and writes them later in batches, one write action per user, through
 * the data model. AddEvent appends to that user's list and widens a pending summary of tracker
 * keys, sources and date range. Flush writes and empties the buffers but keeps the summary, so it
 * can cover several flushes. FlushAndSignal flushes, sends one data-updated notice for everything
 * since the last signal, and then resets the summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelviTro
{
    public class EventBatcher
    {
        private class BufferedEvent
        {
            public Guid guid;
            public DateTime start_date;
            public DateTime end_date;
            public IDictionary<string, object> data;
            public string related_to;
            public string source;
        }

        /// <summary>
        /// Buffered events keyed by user id; they are removed only once a whole Flush has
        /// completed.
        /// </summary>
        private Dictionary<long, List<BufferedEvent>> events_;
        private DataModelBase model_;
        private System.Action<WConnection> db_extra_;

        /// <summary>
        /// These start at opposite extremes, both in the constructor and after each signal, so the
        /// first added event sets both bounds.
        /// </summary>
        private DateTime pending_min_date_;
        private DateTime pending_max_date_;
        private HashSet<string> pending_trackers_;
        private HashSet<string> pending_sources_;
        /// <summary>
        /// The per-user buffer size that triggers Flush; zero or less turns automatic flushing off.
        /// </summary>
        private int autoflush_count_;

        public EventBatcher(DataModelBase model, int autoflush_count = 0, Action<WConnection> db_extra = null)
        {
            db_extra_ = db_extra;
            events_ = new Dictionary<long, List<BufferedEvent>>();
            autoflush_count_ = autoflush_count;
            model_ = model;
            pending_trackers_ = new HashSet<string>();
            pending_sources_ = new HashSet<string>();
            pending_max_date_ = DateTime.MinValue;
            pending_min_date_ = DateTime.MaxValue;
        }

        public void AddEvent(long userid, string source, System.Guid guid, System.DateTime start_date, DateTime end_date, IDictionary<string, object> values, string related_to = null)
        {
            List<BufferedEvent> user_events = null;
            if ( !events_.TryGetValue(userid, out user_events))
            {
                user_events = new List<BufferedEvent>();
                events_.Add(userid, user_events);
            }

            user_events.Add(new BufferedEvent
            {
                source = source,
                guid = guid,
                start_date = start_date,
                end_date = end_date,
                data = values,
                related_to = related_to
            });

            // values must not be null because its keys are read here; those keys become the
            // tracker names in the next update notice.
            pending_trackers_.UnionWith(values.Keys);
            pending_sources_.Add(source);
            if ( start_date < pending_min_date_ )
            {
                pending_min_date_ = start_date;
            }
            if ( end_date > pending_max_date_ )
            {
                pending_max_date_ = end_date;
            }

            // The threshold is checked against this user's list only, but the flush writes every
            // user's buffer: with a count of 50, the 50th event for one user flushes all users.
            if ( autoflush_count_ > 0 && user_events.Count >= autoflush_count_ )
            {
                Flush();
            }
        }

        public void Flush()
        {
            foreach ( var uevents in events_ )
            {
                if ( uevents.Value.Count > 0 )
                {
                    model_.Logger.Log("Beginning flush of {0} events for {1}", uevents.Value.Count, uevents.Key);
                    // Each user's events are written in one write action on a shared connection,
                    // and then the optional extra callback runs on that same connection.
                    model_.RunWriteAction(uevents.Key, null, "BB2 Events", true, (db) =>
                    {
                        foreach ( BufferedEvent be in uevents.Value)
                        {
                            model_.SetData(be.source, be.guid, be.start_date, be.end_date, null, be.data, false, be.related_to, -1, db, false);
                        }

                        if ( db_extra_ != null )
                        {
                            db_extra_(db);
                        }
                    });
                    model_.Logger.Log("Finished Flush");
                }
            }

            // This is reached only when every write returns; if one throws, the buffers are left
            // as they were.
            events_.Clear();
        }

        public void FlushAndSignal()
        {
            Flush();

            // No notice is sent when nothing was added since the last signal. The sets are copied,
            // so clearing them below does not change what was sent.
            if ( pending_trackers_.Count > 0 )
            {
                model_.Logger.Log("Sending Model Update");
                model_.SendDataUpdated(new HashSet<string>(pending_trackers_), new HashSet<string>(pending_sources_), pending_min_date_, pending_max_date_);
            }

            pending_max_date_ = DateTime.MinValue;
            pending_min_date_ = DateTime.MaxValue;
            pending_trackers_.Clear();
            pending_sources_.Clear();
        }
    }
}
