/*
 * Cursor reads one tracker's numeric samples from the database and walks them in time order. It
 * keeps the last sample before the walk position (Previous), the next sample still inside the
 * range (Current), and the first sample at or after the range end (EarliestAfter). Interpolate
 * uses them to give a linear estimate at any instant. Next must be called to move the window
 * forward, and the static helpers pick among several cursors to merge trackers by time.
 * MachineWConnection is a SQLite connection that also carries the data model it serves.
 */
using System;
using SQLite;
using System.Collections.Generic;

namespace SelviTro
{
    public class Cursor
    {
        /// <summary>
        /// Fixed at construction: the first qualifying sample with StartDate at or after the range
        /// end.
        /// </summary>
        public NumericItem  EarliestAfter { get; private set; }
        public NumericItem Current { get; private set; }
        /// <summary>
        /// Starts as the last qualifying sample before the range start; Next moves it forward
        /// through the range.
        /// </summary>
        public NumericItem Previous { get; private set; }
        List<NumericItem> source_;
        /// <summary>
        /// Position in source_ of Current.
        /// </summary>
        int index_;
        public bool Valid { get; private set;  }

        /// <summary>
        /// All three queries skip events with a ReplacedByGuid and values not strictly above
        /// min_valid. With min_valid 0, for example, zero readings are ignored. Valid is false only
        /// when none of the three queries found anything.
        /// </summary>
        public Cursor(RConnection db, string tracker, DateTime from, DateTime to, double min_valid)
        {
            // Find the first event after the specified time
            EarliestAfter = null;
            var after = db.Query<NumericItem>("SELECT e.StartDate as StartDate, d.Value as Value FROM NumericData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null AND e.StartDate >= ? AND d.Value > ? ORDER BY e.StartDate LIMIT 1", tracker, to, min_valid);
            if (after.Count > 0)
                EarliestAfter = after[0];

            var before = db.Query<NumericItem>("SELECT e.StartDate as StartDate,d.Value as Value FROM NumericData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null AND e.StartDate < ?  AND d.Value > ? ORDER BY e.StartDate DESC LIMIT 1", tracker, from, min_valid);
            if (before.Count > 0)
                Previous = before[0];

            source_ = db.Query<NumericItem>("SELECT e.StartDate as StartDate,d.Value as Value FROM NumericData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null AND e.StartDate >= ? AND e.StartDate < ?  AND d.Value > ? ORDER BY e.StartDate", tracker, from, to, min_valid);
            index_ = 0;
            if (source_.Count > 0)
            {
                Current = source_[index_];
                Valid = true;
            }
            else
            {
                Current = null;
                if (Previous == null && EarliestAfter == null)
                    Valid = false;
                else
                    Valid = true;
            }
        }

        // Return the interpolated value of the tracker at the specified time

        public double Interpolate(DateTime date)
        {
            // An invalid cursor has no data at all, so 0 is returned rather than an estimate.
            if (Valid == false)
                return 0;

            // Easy cases
            if (Current != null && Current.StartDate == date)
                return Current.Value;

            // With nothing earlier, the first known value is held flat backwards. EarliestAfter
            // must be non-null here, because Valid with both Previous and Current null implies it.
            if (Previous == null)
            {
                if (Current != null)
                    return Current.Value;

                return EarliestAfter.Value;
            }

            // f is the next known sample after Previous.
            NumericItem f = Current != null ? Current : EarliestAfter;
            // With nothing later, the last known value is held flat forwards.
            if (f == null)
                return Previous.Value;

            // Interpolate never advances the cursor. A date at or past f just returns f's value
            // until the caller calls Next.
            if (date >= f.StartDate)
                return f.Value;

            // else interpolate between the previous and the following

            double dif2 = f.StartDate.Ticks - Previous.StartDate.Ticks;
            // Worked example: Previous is 10 at hour 0 and f is 20 at hour 4. A date at hour 1
            // gives 10 + (10 × 1) / 4 = 12.5.
            double dif1 = date.Ticks - Previous.StartDate.Ticks;

            double valdif = f.Value - Previous.Value;
            double val = Previous.Value + (valdif * dif1) / dif2;
            return val;
        }


        /// <summary>
        /// Consumes every sample at or before time, leaving the last consumed one as Previous. For
        /// example, samples at 1, 2, 3 and time 2 leave Previous at 2 and Current at 3. Once
        /// source_ is exhausted, Current becomes null and Interpolate falls back to EarliestAfter.
        /// </summary>
        public void Next(DateTime time)
        {
            if (Valid == false || Current == null)
                return;

            while (Current.StartDate <= time)
            {
                Previous = Current;
                index_++;
                if (index_ >= source_.Count)
                {
                    Current = null;
                    break;
                }
                Current = source_[index_];
            }
        }

        /// <summary>
        /// Advances every cursor to the same instant so they stay aligned.
        /// </summary>
        public static void Next(DateTime time, Cursor[] cursors)
        {
            for (int i = 0; i < cursors.Length; i++)
            {
                cursors[i].Next(time);
            }

        }


        /// <summary>
        /// Returns the index of the valid cursor whose Previous is most recent, or -1 if none has
        /// one. On a tie the lower index wins, because the comparison is strict.
        /// </summary>
        public static int getLatestBefore(Cursor[] cursors)
        {
            int index = -1;
            for (int i = 0; i < cursors.Length; i++)
            {
                if (cursors[i].Valid == false )
                    continue;
                if( cursors[i].Previous == null )
                    continue;

                if (index < 0 || cursors[i].Previous.StartDate > cursors[index].Previous.StartDate)
                    index = i;
            }
            return index;
        }

        /// <summary>
        /// Returns the index of the valid cursor whose EarliestAfter comes first, or -1; on a tie
        /// the lower index wins.
        /// </summary>
        public static int getEarliestAfter(Cursor[] cursors)
        {
            int index = -1;
            for (int i = 0; i < cursors.Length; i++)
            {
                if (cursors[i].Valid == false)
                    continue;
                if( cursors[i].EarliestAfter == null )
                    continue;
                 if (index < 0 || cursors[i].EarliestAfter.StartDate < cursors[index].EarliestAfter.StartDate)
                    index = i;
            }
            return index;
        }

        /// <summary>
        /// Returns the index of the cursor whose Current is soonest, or -1 once every cursor is
        /// exhausted. This lets a caller step through several trackers' samples in merged time
        /// order.
        /// </summary>
        public static int getNext(Cursor[] cursors)
        {
            int index = -1;

            for (int i = 0; i < cursors.Length; i++)
            {
                if (cursors[i].Valid == false )
                    continue;
                if( cursors[i].Current == null )
                    continue;
                if (index < 0 || cursors[i].Current.StartDate < cursors[index].Current.StartDate)
                    index = i;
            }
            return index;
        }
    }


    public class MachineWConnection : SQLite.SQLiteConnection
    {
        public DataModelBase DataModel { get; private set; }

        /// <summary>
        /// Opens read-write, creates the file if it is missing, and uses NoMutex, so one connection
        /// must not be used from two threads at once. The final true makes sqlite-net store
        /// DateTime values as ticks. BusyTimeout makes a locked database wait up to 30 seconds
        /// before failing.
        /// </summary>
        public MachineWConnection(string path, DataModelBase model) : base(path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.NoMutex, true)
        {
            DataModel = model;
            BusyTimeout = TimeSpan.FromSeconds(30.0);
        }
    }
}
