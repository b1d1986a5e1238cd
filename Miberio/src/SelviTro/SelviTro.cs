/*
 * Defines the app's shared string codes, bit flags and plain data holders, plus an overlay engine
 * that merges time-spanned numeric readings from several sources. Readings enter through
 * OverlayIteratorController.Iterate, which keeps one OverlayIterator per numeric type that
 * Protection.IsOverlayType accepts, or through Overlayer, which pushes each result to a callback.
 * Each OverlayIterator holds a time-ordered pending list. A new reading from a source that
 * OverlayCache reports as an overlay source is split against the pending pieces, so each stretch
 * of time keeps the larger pro-rated value, and pieces are released once a later reading starts
 * past their end. Pending pieces otherwise leave only through flush, so callers must flush after
 * the last reading. RConnection opens a SQLite connection tied to one user's data.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms;
using System.Linq;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;
using System.Net.Http;

namespace SelviTro
{
    /// <summary>
    /// Codes stored in place of free text. Groups reuse the same short letters ("M" appears under
    /// gender, pronouns and ethnicity), so a code only has meaning alongside the field it was read
    /// from.
    /// </summary>
    public sealed class ParameterValue
    {
        public const string UNITS_METRIC = "metric";
        public const string UNITS_IMPERIAL = "imperial";

        public const string GLUCOSE_UNITS_MMOL = "mmol/l";
        public const string GLUCOSE_UNITS_MG = "mg/dl";

        public const string HBA1C_UNITS_MMOL = "mmol/mol";
        public const string HBA1C_UNITS_PERCENT = "%";

        public const string WEIGHT_UNITS_KG = "kg";
        public const string WEIGHT_UNITS_LB = "lb";
        public const string WEIGHT_UNITS_ST = "stone";
        public const string HEIGHT_UNITS_CM = "cm";
        public const string HEIGHT_UNITS_IN = "in";
        public const string HEIGHT_UNITS_FT = "ft/in";
        public const string DISTANCE_UNITS_KM = "km";
        public const string DISTANCE_UNITS_MILES = "miles";

        public const string GENDER_MALE = "M";
        public const string GENDER_FEMALE = "F";
        public const string GENDER_NONBINARY = "X";
        public const string GENDER_CUSTOM = "O";
        public const string GENDER_PREFER_NOT_TO_SAY = "-";

        public const string PRONOUNS_MALE = "M";
        public const string PRONOUNS_FEMALE = "F";
        public const string PRONOUNS_NONBINARY = "X";
        public const string PRONOUNS_CUSTOM = "O";
        public const string PRONOUNS_PREFER_NOT_TO_SAY = "-";

        /// <summary>
        /// Each ethnicity code is a group letter plus an optional digit for a subgroup, so "A3"
        /// sits under "A". Apart from "-", a subgroup's group is its first character.
        /// </summary>
        public const string ETHNICITY_PREFER_NOT_TO_SAY = "-";
        public const string ETHNICITY_WHITE = "W";
        public const string ETHNICITY_WHITE_1 = "W1";
        public const string ETHNICITY_WHITE_2 = "W2";
        public const string ETHNICITY_WHITE_3 = "W3";
        public const string ETHNICITY_WHITE_4 = "W4";
        public const string ETHNICITY_MUTIPLE = "M";
        public const string ETHNICITY_MUTIPLE_1 = "M1";
        public const string ETHNICITY_MUTIPLE_2 = "M2";
        public const string ETHNICITY_MUTIPLE_3 = "M3";
        public const string ETHNICITY_MUTIPLE_4 = "M4";
        public const string ETHNICITY_ASIAN = "A";
        public const string ETHNICITY_ASIAN_1 = "A1";
        public const string ETHNICITY_ASIAN_2 = "A2";
        public const string ETHNICITY_ASIAN_3 = "A3";
        public const string ETHNICITY_ASIAN_4 = "A4";
        public const string ETHNICITY_ASIAN_5 = "A5";
        public const string ETHNICITY_BLACK = "B";
        public const string ETHNICITY_BLACK_1 = "B1";
        public const string ETHNICITY_BLACK_2 = "B2";
        public const string ETHNICITY_BLACK_3 = "B3";
        public const string ETHNICITY_OTHER = "O";
        public const string ETHNICITY_OTHER_1 = "O1";
        public const string ETHNICITY_OTHER_2 = "O2";

        /// <summary>
        /// Yes/no and true/false are both kept as lowercase strings. Plain string equality in C# is
        /// case-sensitive, so "Yes" does not match YES.
        /// </summary>
        public const string YES = "yes";
        public const string NO = "no";
        public const string TRUE = "true";
        public const string FALSE = "false";

        public const string PULSEOX_CHOICE_PULSEOX1 = "pulseox1";
        public const string PULSEOX_CHOICE_PULSEOX2 = "pulseox2";
        public const string PULSEOX_CHOICE_PULSEOX3 = "pulseox3";

        public const string BLOODPRESSURE_CHOICE_BLOODPRESSURE1 = "bloodpressure1";
        public const string BLOODPRESSURE_CHOICE_BLOODPRESSURE2 = "bloodpressure2";
        public const string BLOODPRESSURE_CHOICE_BLOODPRESSURE3 = "bloodpressure3";

        public const string ASTHMA_THEME_0 = "asthma_theme_0";
        public const string ASTHMA_THEME_1 = "asthma_theme_1";
        public const string ASTHMA_THEME_2 = "asthma_theme_2";
        public const string ASTHMA_THEME_3 = "asthma_theme_3";
        public const string ASTHMA_THEME_4 = "asthma_theme_4";
        public const string ASTHMA_THEME_5 = "asthma_theme_5";
        public const string ASTHMA_THEME_6 = "asthma_theme_6";
        public const string ASTHMA_THEME_7 = "asthma_theme_7";
        public const string ASTHMA_THEME_8 = "asthma_theme_8";
    }

    public class WeightGoalObject
    {
        public double start_weight = 0;
        public double target_weight = 0;
        public double start_bmi = 0;

        /// <summary>
        /// Compares the three fields one by one and returns false on the first mismatch. A null
        /// argument also gives false.
        /// </summary>
        public bool IsSameAs(WeightGoalObject other)
        {
            if (other == null)
                return false;

            // Plain != on doubles means values must match exactly: 70.0 and 70.0000001 count as
            // different, and a NaN in any field makes two objects never match.
            if (this.start_weight != other.start_weight)
                return false;

            if (this.target_weight != other.target_weight)
                return false;

            if (this.start_bmi != other.start_bmi)
                return false;

            return true;
        }
    }

    public class AsthmaOver12SurveyObject
    {
        /// <summary>
        /// The score is held apart from the five answers and is not derived from them here, so the
        /// two can disagree unless they are set together.
        /// </summary>
        public int score = 0;
        public int q1_answer = 0;
        public int q2_answer = 0;
        public int q3_answer = 0;
        public int q4_answer = 0;
        public int q5_answer = 0;
    }

    public class ActiveWeeklySurveyObject
    {
        public int score = 0;
        public int wellness_answer = 0;
        public int cough_answer = 0;
        public int appetite_answer = 0;
        public int breathing_answer = 0;
        public int energy_answer = 0;
        public int pain_answer = 0;
    }

    public class GoalObject
    {
        public GoalObject() { }

        /// <summary>
        /// guid and text start null. goalDate and startDate have no initializer, so a new object
        /// carries DateTime.MinValue in both until they are set.
        /// </summary>
        public string guid = null;
        public string text = null;
        public DateTime goalDate;
        public DateTime startDate;
    }

    public class AsthmaUnder12SurveyObject
    {
        public int score = 0;

        public int child_q1_answer = 0;
        public int child_q2_answer = 0;
        public int child_q3_answer = 0;
        public int child_q4_answer = 0;

        public int parent_q1_answer = 0;
        public int parent_q2_answer = 0;
        public int parent_q3_answer = 0;
    }

    //PRESCRIPTIONS
    public class PrescriptionObject
    {
        /// <summary>
        /// batches and schedule_obj start null rather than empty, so readers must null-check them
        /// before iterating or dereferencing.
        /// </summary>
        public string type = null;
        public string name = null;
        public string strength = null;
        public int notify = 0;
        public int usual_total_doses = 0;
        public string guid = null;

        public List<PrescriptionBatchObject> batches = null;
        public PrescriptionScheduleObject schedule_obj = null;

        public bool completed = false;
        /// <summary>
        /// start_date is set to DateTime.MinValue explicitly and completed_date gets the same value
        /// by default, so an unset date in either field reads as DateTime.MinValue.
        /// </summary>
        public DateTime start_date = DateTime.MinValue;
        public DateTime completed_date;
    }

    public class PrescriptionScheduleObject
    {
        public string guid = null;
        /// <summary>
        /// Jagged array: each inner array can have its own length. It stays null until assigned.
        /// </summary>
        public string[][] schedule = null;
        public bool enable_notifications = false;
    }

    public class PrescriptionBatchObject
    {
        public string label_image = null;
        public int total_doses = 0;
        public SortedJsonItem taken_doses = null;
        public DateTime start_date = DateTime.MinValue;
        public string batch_note = null;
        public string guid = null;
        public bool completed = false;
    }

    public class PrescriptionDoseObject
    {
        public bool shaken = false;
    }

    //WEATHER
    public class WeatherAQIObject
    {
        /// <summary>
        /// sitecode is an int here but a string in WeatherSiteReportObject, so matching the two
        /// needs a conversion.
        /// </summary>
        public int aqi = 0;
        public int sitecode = 0;
    }

    public class WeatherSiteReportObject
    {
        public int day_temp = 0;
        public int night_temp = 0;

        public int day_weather = 0;
        public int night_weather = 0;

        public string sitecode = null;
    }

    public class WeatherPollenObject
    {
        public string regionid = null;
        public string level = null;
        public string para = null;
    }

    //SYLLABUS
    public class SyllabusScheduleObject
    {
        public string schedule = null;
        public string syllabus_name = null;
        public string syllabus_id = null;
        public string relationship_id = null;
    }

    public class SyllabusCompletedObject
    {
        public string guid = null;
        /// <summary>
        /// syllabus_id is an int here but a string in SyllabusScheduleObject, so joining the two
        /// needs a conversion.
        /// </summary>
        public int syllabus_id = 0;
        public bool quiz = false;
    }

    public class FitToExerciseObject
    {
        public bool is_fit_to_exercise = false;
        public string exercise_session_type = null;
        public string exercise_appt_guid = null;
        public int exercise_walk_goal = 0;
    }

    public class ExerciseSessionStartObject
    {
        /// <summary>
        /// Carries the same three session fields as FitToExerciseObject, without the fitness flag.
        /// </summary>
        public string exercise_session_type = null;
        public int exercise_walk_goal = 0;
        public string exercise_appt_guid = null;
    }

    public class ExercseWalkingLevelObject
    {
        public int level = 0;
    }

    /// <summary>
    /// Bit flags packed into one ulong: 27 contact bits laid out as nine rows by three columns,
    /// plus three separate event flags.
    /// </summary>
    public sealed class ContactFlags
    {
		/// <summary>
		/// These three sit at bits 28 to 30, clear of the contact bits 0 to 26. They can share one
		/// ulong with contact flags and are never included in the PH, HOME or SUR masks.
		/// </summary>
		public const ulong GRAPH_DATA_FLAGS_ANTIBIOTIC =        0x10000000;    // 1 << 28
		public const ulong GRAPH_DATA_FLAGS_STEROID =           0x20000000;    // 1 << 29
		public const ulong GRAPH_DATA_FLAGS_HOSPITAL =          0x40000000;    // 1 << 30

        /// <summary>
        /// Contact bits follow 1 &lt;&lt; (3 * row + column), with column 0 = Ph, 1 = Home, 2 =
        /// Sur. For example, Soc is row 6, so Soc/Home is 1 &lt;&lt; 19 = 0x80000.
        /// </summary>
        public const ulong GRAPH_DATA_FLAGS_GP_PH =             0x00000001;    // Row 0 of graph = 2^0 = 1
        public const ulong GRAPH_DATA_FLAGS_GP_HOME =           0x00000002;    // 2^1 = 2
        public const ulong GRAPH_DATA_FLAGS_GP_SUR =            0x00000004;    // 2^2 = 4

        public const ulong GRAPH_DATA_FLAGS_NURSE_PH =          0x00000008;    // Row 1 = 2^3 = 8
        public const ulong GRAPH_DATA_FLAGS_NURSE_HOME =        0x00000010;    // 2^4 = 16
        public const ulong GRAPH_DATA_FLAGS_NURSE_SUR =         0x00000020;    // 2^5 = 32

        public const ulong GRAPH_DATA_FLAGS_PARA_PH =           0x00000040;    // Row 2 = 2^6 = 64
        public const ulong GRAPH_DATA_FLAGS_PARA_HOME =         0x00000080;    // 2^7 = 128
        public const ulong GRAPH_DATA_FLAGS_PARA_SUR =          0x00000100;    // 2^8 = 256

        public const ulong GRAPH_DATA_FLAGS_HOSP_NURSE_PH =     0x00000200;    // Row 3 = 2^9 = 512
        public const ulong GRAPH_DATA_FLAGS_HOSP_NURSE_HOME =   0x00000400;    // 2^10 = 1024
        public const ulong GRAPH_DATA_FLAGS_HOSP_NURSE_SUR =    0x00000800;    // 2^11 = 2048

        public const ulong GRAPH_DATA_FLAGS_DOC_PH =            0x00001000;    // Row 4 = 2^12 = 4096
        public const ulong GRAPH_DATA_FLAGS_DOC_HOME =          0x00002000;    // 2^13 = 8192
        public const ulong GRAPH_DATA_FLAGS_DOC_SUR =           0x00004000;    // 2^14 = 16384

        public const ulong GRAPH_DATA_FLAGS_EMG_DOC_PH =        0x00008000;    // Row 5 = 2^15 = 32768
        public const ulong GRAPH_DATA_FLAGS_EMG_DOC_HOME =      0x00010000;    // 2^16 = 65536
        public const ulong GRAPH_DATA_FLAGS_EMG_DOC_SUR =       0x00020000;    // 2^17 = 131072

        public const ulong GRAPH_DATA_FLAGS_SOC_PH =            0x00040000;    // Row 6 = 2^18 = 262144
        public const ulong GRAPH_DATA_FLAGS_SOC_HOME =          0x00080000;    // 2^19 = 524288
        public const ulong GRAPH_DATA_FLAGS_SOC_SUR =           0x00100000;    // 2^20 = 1048576

        public const ulong GRAPH_DATA_FLAGS_PSYCH_PH =          0x00200000;    // Row 7 = 2^21 = 2097152
        public const ulong GRAPH_DATA_FLAGS_PSYCH_HOME =        0x00400000;    // 2^22 = 4194304
        public const ulong GRAPH_DATA_FLAGS_PSYCH_SUR =         0x00800000;    // 2^23 = 8388608

        public const ulong GRAPH_DATA_FLAGS_PHYSIO_PH =         0x01000000;    // Row 8 = 2^24 = 16777216
        public const ulong GRAPH_DATA_FLAGS_PHYSIO_HOME =       0x02000000;    // 2^25 = 33554432
        public const ulong GRAPH_DATA_FLAGS_PHYSIO_SUR =        0x04000000;    // 2^26 = 67108864

        /// <summary>
        /// Each combined mask takes one column across all nine rows. PH is bits 0, 3, 6 … 24 =
        /// 0x01249249; HOME is the same shifted left by one (0x02492492) and SUR by two
        /// (0x04924924). ANDing a flag word with one of them tests for any contact of that kind.
        /// </summary>
        public const ulong GRAPH_DATA_FLAGS_PH =                GRAPH_DATA_FLAGS_GP_PH |
                                                                GRAPH_DATA_FLAGS_NURSE_PH |
                                                                GRAPH_DATA_FLAGS_PARA_PH |
                                                                GRAPH_DATA_FLAGS_HOSP_NURSE_PH |
                                                                GRAPH_DATA_FLAGS_DOC_PH |
                                                                GRAPH_DATA_FLAGS_EMG_DOC_PH |
                                                                GRAPH_DATA_FLAGS_SOC_PH |
                                                                GRAPH_DATA_FLAGS_PSYCH_PH |
                                                                GRAPH_DATA_FLAGS_PHYSIO_PH;


        public const ulong GRAPH_DATA_FLAGS_SUR =               GRAPH_DATA_FLAGS_GP_SUR |
                                                                GRAPH_DATA_FLAGS_NURSE_SUR |
                                                                GRAPH_DATA_FLAGS_PARA_SUR |
                                                                GRAPH_DATA_FLAGS_HOSP_NURSE_SUR |
                                                                GRAPH_DATA_FLAGS_DOC_SUR |
                                                                GRAPH_DATA_FLAGS_EMG_DOC_SUR |
                                                                GRAPH_DATA_FLAGS_SOC_SUR |
                                                                GRAPH_DATA_FLAGS_PSYCH_SUR |
                                                                GRAPH_DATA_FLAGS_PHYSIO_SUR;

        public const ulong GRAPH_DATA_FLAGS_HOME =              GRAPH_DATA_FLAGS_GP_HOME |
                                                                GRAPH_DATA_FLAGS_NURSE_HOME |
                                                                GRAPH_DATA_FLAGS_PARA_HOME |
                                                                GRAPH_DATA_FLAGS_HOSP_NURSE_HOME |
                                                                GRAPH_DATA_FLAGS_DOC_HOME |
                                                                GRAPH_DATA_FLAGS_EMG_DOC_HOME |
                                                                GRAPH_DATA_FLAGS_SOC_HOME |
                                                                GRAPH_DATA_FLAGS_PSYCH_HOME |
                                                                GRAPH_DATA_FLAGS_PHYSIO_HOME;

        /// <summary>
        /// Turns a "Row/Column" label into its bit. Keys use the default case-sensitive comparer.
        /// The indexer throws KeyNotFoundException on an unknown label, while TryGetValue returns
        /// false.
        /// </summary>
        public static readonly Dictionary<string, ulong> mapping = new Dictionary<string, ulong>
        {
            { "GP/Ph",                  GRAPH_DATA_FLAGS_GP_PH },
            { "GP/Home",                GRAPH_DATA_FLAGS_GP_HOME },
            { "GP/Sur",                 GRAPH_DATA_FLAGS_GP_SUR },

            { "Nurse/Ph",               GRAPH_DATA_FLAGS_NURSE_PH },
            { "Nurse/Home",             GRAPH_DATA_FLAGS_NURSE_HOME },
            { "Nurse/Sur",              GRAPH_DATA_FLAGS_NURSE_SUR },

            { "Para/Ph",                GRAPH_DATA_FLAGS_PARA_PH },
            { "Para/Home",              GRAPH_DATA_FLAGS_PARA_HOME },
            { "Para/Sur",               GRAPH_DATA_FLAGS_PARA_SUR },

            { "Hosp Nurse/Ph",          GRAPH_DATA_FLAGS_HOSP_NURSE_PH },
            { "Hosp Nurse/Home",        GRAPH_DATA_FLAGS_HOSP_NURSE_HOME },
            { "Hosp Nurse/Sur",         GRAPH_DATA_FLAGS_HOSP_NURSE_SUR },

            { "Doc/Ph",                 GRAPH_DATA_FLAGS_DOC_PH },
            { "Doc/Home",               GRAPH_DATA_FLAGS_DOC_HOME },
            { "Doc/Sur",                GRAPH_DATA_FLAGS_DOC_SUR },

            { "Emg Doc/Ph",             GRAPH_DATA_FLAGS_EMG_DOC_PH },
            { "Emg Doc/Home",           GRAPH_DATA_FLAGS_EMG_DOC_HOME },
            { "Emg Doc/Sur",            GRAPH_DATA_FLAGS_EMG_DOC_SUR },

            { "Soc/Ph",                 GRAPH_DATA_FLAGS_SOC_PH },
            { "Soc/Home",               GRAPH_DATA_FLAGS_SOC_HOME },
            { "Soc/Sur",                GRAPH_DATA_FLAGS_SOC_SUR },

            { "Psych/Ph",               GRAPH_DATA_FLAGS_PSYCH_PH },
            { "Psych/Home",             GRAPH_DATA_FLAGS_PSYCH_HOME },
            { "Psych/Sur",              GRAPH_DATA_FLAGS_PSYCH_SUR },

            { "Physio/Ph",              GRAPH_DATA_FLAGS_PHYSIO_PH },
            { "Physio/Home",            GRAPH_DATA_FLAGS_PHYSIO_HOME },
            { "Physio/Sur",             GRAPH_DATA_FLAGS_PHYSIO_SUR },
        };
    };

    /// <summary>
    /// Memoizes, per source string, whether readings from that source take part in overlaying.
    /// </summary>
    public class OverlayCache
    {
        Dictionary<string, bool> source_cache = new Dictionary<string, bool>();

        public bool IsOverlaySource(string source)
        {
            bool should_overlay;
            // The first call for a source asks Protection once and stores the answer. Later calls
            // return the stored value, so this cache never sees a later change in Protection's
            // answer. A null source throws here because Dictionary keys cannot be null.
            if (!source_cache.TryGetValue(source, out should_overlay))
            {
                should_overlay = false;
                if (Protection.IsOverlaySource(source))
                    should_overlay = true;
                source_cache.Add(source, should_overlay);
            }
            return should_overlay;
        }
        /// <summary>
        /// Passes straight through to Protection without caching, unlike IsOverlaySource.
        /// </summary>
        public bool IsProtected(string source, ICollection<string> types)
        {
            return Protection.IsProtected(source, types);
        }
    }

    /// <summary>
    /// Merges overlapping readings of one numeric type. Where spans overlap, the larger pro-rated
    /// value wins, and values are split in proportion to time when spans are cut.
    /// </summary>
    public class OverlayIterator
    {
        /// <summary>
        /// One time span with its value and origin. OverlayIterator mutates pending instances in
        /// place while splitting them, so a piece yielded earlier is never one still in pending_.
        /// </summary>
        public class Output
        {
            public DateTime start_date { get; set; }
            public DateTime end_date { get; set; }
            public double value { get; set; }
            public string source { get; set; }
            public string guid { get; set; }
            /// <summary>
            /// Set only on copies of values that lost to a larger one. These are emitted only when
            /// the iterator was built with discards = true.
            /// </summary>
            public bool discarded = false;
            public override string ToString()
            {
                return discarded ?
                    $"Discarded {start_date}->{end_date}: {value} from {source}" :
                    $"{start_date}->{end_date}: {value} from {source}";
            }
        }

        OverlayCache cache_;
        bool discards_;
        /// <summary>
        /// Pieces held back because a later reading might still overlap them. inject inserts new
        /// pieces ahead of the piece they precede, so the list stays ordered by time when input
        /// arrives in order.
        /// </summary>
        List<Output> pending_ = new List<Output>();
        public OverlayIterator(OverlayCache cache, bool discards = false)
        {
            discards_ = discards;
            cache_ = cache;
            pending_.Clear();
        }
        /* Inject a data point. I don't mandate chronological order, but it will be a bit messy if you don't! */
        public IEnumerable<Output> inject(string guid, string source, DateTime start_date, DateTime end_date, double value)
        {
            // inject runs as a C# iterator. None of its body, including the changes to pending_,
            // happens until the result is enumerated, and stopping part way leaves the work half
            // done, so callers must loop over the whole result. Readings from non-overlay sources,
            // or with end_date at or before start_date, come straight back and never touch
            // pending_.
            if (!cache_.IsOverlaySource(source) || end_date <= start_date)
            {
                // If the output is not to be overlaid, e.g. source not listed in OVERLAYERS, or it has no duration, just regurgitate the input.
                yield return new Output { source = source, start_date = start_date, end_date = end_date, value = value, guid = guid };
            }
            // The trivial case: nothing is pending, so set this one as pending
            else if (pending_.Count == 0)
            {
                // First overlay reading: it is held and nothing is returned. Output therefore lags
                // input until a later reading moves past this piece or flush is called.
                pending_.Add(new Output { source = source, start_date = start_date, end_date = end_date, value = value, guid = guid });
            }
            else
            {
                // Clean out any that are fully in the past
                while (pending_[0].end_date <= start_date)
                {
                    // A piece ending at or before the new start cannot overlap this reading or any
                    // later one in time order, so it is released. Pieces with zero or negative
                    // value are dropped instead. The break keeps the loop from reading pending_[0]
                    // on an empty list.
                    if (pending_[0].value > 0)
                    {
                        yield return pending_[0];
                    }
                    pending_.RemoveAt(0);
                    if (pending_.Count == 0)
                        break;
                }
                // If the front pending is still part way in, chop off the front
                if (pending_.Count > 0 && pending_[0].start_date < start_date)
                {
                    var p = pending_[0];
                    // Pro-rates by seconds and truncates to int, leaving the remainder in p so the
                    // total is kept. Example: p runs 10:00–11:00 with value 60 and the new start
                    // is 10:15. part_value = (int)(60 × 900 / 3600) = 15, so 10:00–10:15 is
                    // emitted with 15 and p becomes 10:15–11:00 with 45.
                    int part_value = (int)(p.value * (start_date - p.start_date).TotalSeconds / (p.end_date - p.start_date).TotalSeconds);
                    yield return new Output{ guid = p.guid, source = p.source, start_date = p.start_date, end_date = start_date, value = part_value };
                    p.start_date = start_date;
                    p.value -= part_value;
                }
                for (int i = 0; i < pending_.Count; )
                {
                    // Loop round all pending, until new entry is completely allocated
                    if (!(start_date < end_date && value > 0)) break;

                    var p = pending_[i];

                    // Jump forward if the new start is after, or the same as the p start time
                    if (start_date >= p.end_date)
                    {
                        // Skips pieces that end before the remaining new span starts, such as a
                        // head piece just inserted at i.
                        ++i;
                        continue;
                    }

                    // Create a new head item if there is time between new stort and p start
                    if (start_date < p.start_date)
                    {
                        // Creat the entire new entry if it runs up to the p start - same value
                        if (end_date <= p.start_date)
                        {
                            // The whole remaining reading fits in the gap before p. It is inserted
                            // as is and marked used up by collapsing its span and zeroing its
                            // value.
                            pending_.Insert(i,
                                new Output{ guid = guid, source = source, start_date = start_date, end_date = end_date, value = value });
                            start_date = end_date;
                            value = 0;
                        }
                        // Or creat an head-item that fits the start time, and divvy up the value proportinally
                        else
                        {
                            // Only the part before p fills the gap. Example: the new reading is
                            // 9:00–10:00 with value 30 and p starts at 9:40. part_value = (int)(30
                            // × 2400 / 3600) = 20, so 9:00–9:40 gets 20 and the loop goes on with
                            // 9:40–10:00 and 10. The index is not advanced, so the next pass lands
                            // on the inserted piece and skips it.
                            int part_value = (int)(value * (p.start_date - start_date).TotalSeconds / (end_date - start_date).TotalSeconds);
                            pending_.Insert(i,
                                new Output{ guid = guid, source = source, start_date = start_date, end_date = p.start_date, value = part_value });
                            start_date = p.start_date;
                            value -= part_value;
                        }
                    }
                    // Divvy up the head item if its start time overlaps the new start time
                    else if (start_date > p.start_date)
                    {
                        int part_value = (int)(p.value * (start_date - p.start_date).TotalSeconds / (p.end_date - p.start_date).TotalSeconds);
                        pending_.Insert(i, new Output{ guid = p.guid, source = p.source, start_date = p.start_date, end_date = start_date, value = part_value });
                    }

                    // If this p covers me my new end, set its value to the biggest, and end
                    else if (end_date == p.end_date)
                    {
                        // Reached when both start and end match p exactly. The larger value takes
                        // the span along with its source and guid, and an equal value leaves p
                        // unchanged.
                        if (value > p.value)
                        {
                            if(discards_)
                                yield return new Output{ guid = p.guid, source = p.source, start_date = p.start_date, end_date = p.end_date, value = p.value, discarded = true };
                            p.value = value;
                            p.source = source;
                            p.guid = guid;
                        }
                        start_date = end_date;
                        value = 0;
                    }

                    // Split the head item if its end time overlaps my end time, all else being equal
                    else if (end_date < p.end_date)
                    {
                        // Same start, but the new reading ends first, so p is cut at the new end.
                        // Example: p is 10:00–11:00 with 60 and the new end is 10:30. The inserted
                        // piece is 10:00–10:30 with 30, and p becomes 10:30–11:00 with 30. The
                        // next pass meets the inserted piece with matching start and end, and the
                        // branch above compares values.
                        int part_value = (int)(p.value * (end_date - p.start_date).TotalSeconds / (p.end_date - p.start_date).TotalSeconds);
                        pending_.Insert(i,
                            new Output{ guid = p.guid, source = p.source, start_date = p.start_date, end_date = end_date, value = part_value });
                        p.start_date = end_date;
                        p.value -= part_value;
                    }
                    // If my end is beyond theirs, same start, the item is the bigger one
                    else
                    {
                        // Use only the new part of me to compare, i.e. pro-rata my value for my new time to their entire timespan
                        int part_value = (int)(value * (p.end_date - start_date).TotalSeconds / (end_date - start_date).TotalSeconds);
                        // The new reading runs past p's end, so only its share over p's span is
                        // compared. Example: the new reading is 10:00–12:00 with 40 and p is
                        // 10:00–11:00 with 15. part_value = (int)(40 × 3600 / 7200) = 20 > 15, so
                        // p takes 20 and the new source.
                        if (part_value > p.value)
                        {
                            if(discards_)
                                yield return new Output{ guid = p.guid, source = p.source, start_date = p.start_date, end_date = p.end_date, value = p.value, discarded = true };
                            p.value = part_value;
                            p.source = source;
                            p.guid = guid;
                        }
                        // The start moves to p's end and the share is subtracted whether or not it
                        // won. When p keeps its own value, the new reading still gives up that
                        // share; continuing the example, 11:00–12:00 carries on with 20.
                        start_date = p.end_date;
                        value -= part_value;
                    }
                }
                // I am left with part or all of me that has not been overlayed
                if (start_date < end_date && value > 0)
                {
                    // Whatever is left after the loop is appended at the end of the list rather
                    // than inserted by position.
                    pending_.Add(new Output { guid = guid, source = source, start_date = start_date, end_date = end_date, value = value });
                }
            }
        }
        /* Clear remaining overlayed data at the end, to flush out any that were never completed */
        public IEnumerable<Output> flush()
        {
            // Returns every held piece, including any with zero value, and clears the list only
            // after the caller has enumerated all of them. Being an iterator, nothing happens
            // until the result is looped over.
            foreach (var p in pending_)
            {
                yield return p;
            }
            pending_.Clear();
        }
    }
    /// <summary>
    /// Walks a list of events and turns their numeric items into a single stream of outputs,
    /// overlaying only the types Protection.IsOverlayType accepts.
    /// </summary>
    public static class OverlayIteratorController
    {
        public class Output
        {
            public EventItem event_item { get; set; }
            public string data_type;
            public OverlayIterator.Output data;

            public override string ToString()
            {
                if (event_item != null)
                    return "Event " + event_item.Guid + " from $" + event_item.Source;
                return $"{data_type}: {data}";
            }
        }

        /// <summary>
        /// A null event_list yields nothing. A null cache is replaced by a fresh one shared across
        /// all types in this call, so each source is checked once per call.
        /// </summary>
        public static IEnumerable<Output> Iterate(IEnumerable<EventItem> event_list, OverlayCache cache = null, bool discards = false, bool events = false)
        {
            if (event_list == null)
            {
                yield break;
            }

            if (cache == null)
            {
                cache = new OverlayCache();
            }

            // One iterator per data type, created on first use, so readings of different types
            // never overlay each other.
            Dictionary<string, OverlayIterator> overlayers_by_type = new Dictionary<string, OverlayIterator>();

            foreach (var e in event_list)
            {
                // First output the raw event
                if (events)
                {
                    // With events = true, each raw event is emitted before any data drawn from it.
                    // Such outputs have event_item set and data left null.
                    yield return new Output { event_item = e };
                }

                // Then the data extracted, and maybe overlayed, one numeric type at a time
                foreach (var ni in e.NumericItems)
                {
                    if (Protection.IsOverlayType(ni.Key))
                    {
                        OverlayIterator i;
                        if (!overlayers_by_type.TryGetValue(ni.Key, out i))
                        {
                            i = new OverlayIterator(cache, discards);
                            overlayers_by_type.Add(ni.Key, i);                            
                        }
                        foreach (var output in i.inject(e.Guid, e.Source, e.StartDate, e.EndDate, ni.Value))
                        {
                            yield return new Output { data_type = ni.Key, data = output };
                        }
                    }
                    else
                    {
                        // Non-overlay types pass straight through as one output covering the
                        // event's full span.
                        yield return new Output
                        {
                            data_type = ni.Key,
                            data = new OverlayIterator.Output{ guid = e.Guid, source = e.Source, start_date = e.StartDate, end_date = e.EndDate, value = ni.Value} };
                    }
                }
            }

            // Flush the remaining overlayers
            foreach (var i in overlayers_by_type)
            {
                // Held pieces come out only after every event has been processed, grouped by type
                // in the dictionary's enumeration order rather than merged by time.
                foreach (var output in i.Value.flush())
                {
                    yield return new Output { data_type = i.Key, data = output };
                }
            }
        }
    }

    /// <summary>
    /// Push-style wrapper around one OverlayIterator. Each call runs the iterator to completion at
    /// once and hands every output to the receiver before returning.
    /// </summary>
    public class Overlayer
    {
        OverlayIterator i_;
        Action<OverlayIterator.Output> receiver_;
        public Overlayer(OverlayCache c, Action<OverlayIterator.Output> receiver, bool discards = false)
        {
            i_ = new OverlayIterator(c, discards);
            receiver_ = receiver;
        }
        public void inject(string guid, string source, DateTime start_date, DateTime end_date, double value)
        {
            // Enumerating here is what drives inject, so pending state is updated during this call
            // and not later.
            foreach (var o in i_.inject(guid, source, start_date, end_date, value))
                receiver_(o);
        }
        public void flush()
        {
            foreach (var o in i_.flush())
                receiver_(o);
        }
    }

    /// <summary>
    /// Carries only a message; nothing is added beyond Exception.
    /// </summary>
    public class LockException : Exception
    {
        public LockException(string msg) : base(msg) { }
    }
    public class NotLoggedInException : Exception
    {
        public NotLoggedInException(string msg) : base(msg) { }
    }
    /// <summary>
    /// SQLite connection that carries the user it was opened for, so code holding the connection
    /// can read UserId without a separate lookup.
    /// </summary>
    public class RConnection : SQLite.SQLiteConnection
    {
        /// <summary>
        /// uid must be non-null, since its UserId is read. Create makes the file if it is missing.
        /// NoMutex opens SQLite in multi-thread mode, where one connection must not be used by two
        /// threads at once. The trailing true is sqlite-net's store-DateTime-as-ticks setting.
        /// </summary>
        public RConnection(string path, UserData uid) : base(path, SQLite.SQLiteOpenFlags.ReadWrite | SQLite.SQLiteOpenFlags.Create | SQLite.SQLiteOpenFlags.NoMutex, true)
        {
            // When another connection holds a lock, statements wait up to 30 seconds before
            // failing with a busy error.
            this.BusyTimeout = TimeSpan.FromSeconds(30);
            UserId = uid.UserId;
            UserData = uid;
        }

        public long UserId { get; private set; }
        public UserData UserData { get; private set; }
    }

    // Placeholder for Write connection if requried in the future
    public class WConnection : RConnection
    {
        /// <summary>
        /// Adds nothing to RConnection and opens with the same read-write flags.
        /// </summary>
        public WConnection(string path, UserData uid) : base(path, uid) { }
    }
}
