/*
 * Loads three JSON metadata tables from resources embedded in this assembly and serves each as a
 * dictionary keyed by the file's top-level JSON keys. It also offers a second view of the derived
 * table, keyed by each entry's name property. MetaDataManager parses a table on the first call to
 * its reader and keeps the result in a static field, so later calls return that same dictionary
 * instance. ServerDerivedMeta and ServerParamMeta are stateless lookup wrappers over those
 * readers. DerivedNames and ParameterNames hold string constants plus hand-written sets of them
 * for membership tests. Asking for the by-name derived view always goes through the slug reader
 * first, so it also triggers loading derived.json.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;

namespace SelviTro
{
    // Create a classes to match the shape of the metadata json files.

    public sealed class ServerDerivedFieldMetaData
    {
        /// <summary>
        /// Property names are the JSON keys Newtonsoft.Json matches when ReadServerDerivedMetaData
        /// parses the entries of a field map. A key absent from the JSON leaves the default value:
        /// null, 0 or false.
        /// </summary>
        public string name { get; set; }
        public string description { get; set; }
        public string data_type { get; set; }
        /// <summary>
        /// These arrays stay null, not empty, when an entry omits the key.
        /// </summary>
        public string[] extra_data_types { get; set; }
        public int alert_level { get; set; }
        private bool numeric { get; set; }
        private bool boolean { get; set; }
        public bool iv_alert { get; set; }
        public string lesson_key { get; set; }
        public string[] suppress_alerts { get; set; }
        public string route_key { get; set; }
        public string route_text { get; set; }
    }

    public sealed class ServerDerivedGroupMetaData
    {
        private string description { get; set; }
    }

    /// <summary>
    /// One top-level entry of derived.json. The fields and groups maps are keyed by their own
    /// nested JSON keys, and either map is null if the entry omits it.
    /// </summary>
    public sealed class ServerDerivedMetaData
    {
        public string name { get; set; }
        public Dictionary<string, ServerDerivedFieldMetaData> fields { get; set; }
        public Dictionary<string, ServerDerivedGroupMetaData> groups { get; set; }
    }

    /// <summary>
    /// Only name is kept. Other keys in a datatypes.json entry are ignored under Newtonsoft.Json's
    /// default handling of unknown members.
    /// </summary>
    public sealed class ServerDataMetaData
    {
        public string name { get; set; }
    }

    /// <summary>
    /// Same shape rule for parameters.json entries: only name is read.
    /// </summary>
    public sealed class ServerParamMetaData
    {
        public string name { get; set; }
    }

    /// <summary>
    /// Static caches, one per table, start null and are filled lazily by the Read methods. A null
    /// field means the table has not been parsed yet, or an earlier attempt threw before
    /// assignment, in which case the next call tries again.
    /// </summary>
    public sealed class MetaDataManager
    {
        /// <summary>
        /// Keyed by the top-level JSON keys of derived.json, exactly as produced by deserializing
        /// the whole file into a dictionary.
        /// </summary>
        private static Dictionary<string, ServerDerivedMetaData> ServerDerivedMetaDataBySlug;

        private static Dictionary<string, ServerDataMetaData> ServerDataMetaDataBySlug;

        private static Dictionary<string, ServerParamMetaData> ServerParamMetaDataBySlug;

        /// <summary>
        /// Built from ServerDerivedMetaDataBySlug by ReadServerDerivedMetaDataByName and keyed by
        /// each entry's name value. It holds the same entry objects as the slug map, not copies.
        /// </summary>
        private static Dictionary<string, ServerDerivedMetaData> ServerDerivedMetaDataByName;

        private static Dictionary<string, ServerDataMetaData> ServerDataMetaDataByName;

        /// <summary>
        /// On the first call it reads the whole resource into a byte array sized to the stream
        /// length, decodes it as UTF-8 and deserializes it, then returns the cached dictionary on
        /// every later call. The field is assigned only after deserialization returns, so a parse
        /// exception propagates and leaves the cache null.
        /// </summary>
        public static Dictionary<string, ServerDerivedMetaData> ReadServerDerivedMetaData()
        {
            if (ServerDerivedMetaDataBySlug == null)
            {
                // The file is pure data, in a resource with EmbeddedResource build action.
                var assembly = typeof(MetaDataManager).GetTypeInfo().Assembly;
                // Built from the assembly name: an assembly named SelviTro gives
                // SelviTro.Model.derived.json. The result must equal the embedded resource's
                // manifest name exactly, so renaming the assembly or moving the file changes what
                // is looked up.
                var rscname = String.Format("{0}.Model.derived.json", assembly.GetName().Name);

                // GetManifestResourceStream returns null when no resource has that name. In that
                // case reading stream.Length throws a NullReferenceException, and nothing is
                // cached.
                using (var stream = assembly.GetManifestResourceStream(rscname))
                {
                    var data = new byte[stream.Length];
                    stream.Read(data, 0, data.Length);

                    // The dictionary keys come straight from the file's root object. A root that
                    // is an array makes deserialization throw. A file holding only the literal
                    // null yields a null dictionary, so the cache stays unset and the method
                    // returns null.
                    ServerDerivedMetaDataBySlug = JsonConvert.DeserializeObject<Dictionary<string, ServerDerivedMetaData>>(System.Text.Encoding.UTF8.GetString(data, 0, data.Length));
                }
            }
            return ServerDerivedMetaDataBySlug;
        }

        /// <summary>
        /// Re-keys the derived table by each entry's name. The map is filled in a local and
        /// published only when complete, so an exception partway through leaves the field null
        /// rather than half filled, and the next call rebuilds it.
        /// </summary>
        public static Dictionary<string, ServerDerivedMetaData> ReadServerDerivedMetaDataByName()
        {
            if (ServerDerivedMetaDataByName == null)
            {
                var tempByName = new Dictionary<string, ServerDerivedMetaData>();

                // Calls the slug reader, so derived.json is parsed here if nothing has loaded it
                // yet.
                foreach (var item in ReadServerDerivedMetaData())
                {
                    var name = item.Value.name;
                    // Assigning through the indexer instead of Add means a repeated name replaces
                    // the earlier entry instead of throwing. For example, two slugs both named bmi
                    // leave only the one enumerated last. A null name makes the indexer throw
                    // ArgumentNullException.
                    tempByName[name] = item.Value;
                }
                ServerDerivedMetaDataByName = tempByName;
            }
            return ServerDerivedMetaDataByName;
        }

        /// <summary>
        /// Same lazy pattern as ReadServerDerivedMetaData, applied to datatypes.json. Each entry
        /// keeps only its name.
        /// </summary>
        public static Dictionary<string, ServerDataMetaData> ReadServerDataMetaData()
        {
            if (ServerDataMetaDataBySlug == null)
            {
                // The file is pure data, in a resource with EmbeddedResource build action.
                var assembly = typeof(MetaDataManager).GetTypeInfo().Assembly;
                // For an assembly named SelviTro this is SelviTro.Model.datatypes.json. A missing
                // resource fails the same way as for derived.json.
                var rscname = String.Format("{0}.Model.datatypes.json", assembly.GetName().Name);

                using (var stream = assembly.GetManifestResourceStream(rscname))
                {
                    var data = new byte[stream.Length];
                    stream.Read(data, 0, data.Length);

                    ServerDataMetaDataBySlug = JsonConvert.DeserializeObject<Dictionary<string, ServerDataMetaData>>(System.Text.Encoding.UTF8.GetString(data, 0, data.Length));
                }
            }
            return ServerDataMetaDataBySlug;
        }

        /// <summary>
        /// Same lazy pattern again, for parameters.json. ServerParamMeta reads this slug-keyed
        /// dictionary directly, because no by-name view exists for parameters.
        /// </summary>
        public static Dictionary<string, ServerParamMetaData> ReadServerParamMetaData()
        {
            if (ServerParamMetaDataBySlug == null)
            {
                // The file is pure data, in a resource with EmbeddedResource build action.
                var assembly = typeof(MetaDataManager).GetTypeInfo().Assembly;
                var rscname = String.Format("{0}.Model.parameters.json", assembly.GetName().Name);

                using (var stream = assembly.GetManifestResourceStream(rscname))
                {
                    var data = new byte[stream.Length];
                    stream.Read(data, 0, data.Length);

                    // Entries are keyed by the file's top-level keys, which are what
                    // ServerParamMeta.ByName expects as its argument.
                    ServerParamMetaDataBySlug = JsonConvert.DeserializeObject<Dictionary<string, ServerParamMetaData>>(System.Text.Encoding.UTF8.GetString(data, 0, data.Length));
                }
            }
            return ServerParamMetaDataBySlug;
        }

    }

    /// <summary>
    /// Holds no state of its own. Every call goes to the static by-name cache, so all instances see
    /// the same data, and the first call on any instance may trigger the resource load.
    /// </summary>
    public sealed class ServerDerivedMeta
    {
        /// <summary>
        /// Throws KeyNotFoundException when the argument matches no entry's name property. A caller
        /// unsure of a name can check AllNames first.
        /// </summary>
        public ServerDerivedMetaData ByName(string name)
        {
            return MetaDataManager.ReadServerDerivedMetaDataByName()[name];
        }

        /// <summary>
        /// Returns the live key collection of the cached dictionary, not a copy. Through
        /// ICollection it is read-only: Add and Remove throw NotSupportedException.
        /// </summary>
        public ICollection<string> AllNames()
        {
            return MetaDataManager.ReadServerDerivedMetaDataByName().Keys;
        }
    }

    /// <summary>
    /// Unlike ServerDerivedMeta, both methods use the top-level JSON keys of parameters.json,
    /// because no map keyed by the name property is built for parameters.
    /// </summary>
    public sealed class ServerParamMeta
    {
        /// <summary>
        /// An unknown key throws KeyNotFoundException, as the plain dictionary indexer does.
        /// </summary>
        public ServerParamMetaData ByName(string name)
        {
            return MetaDataManager.ReadServerParamMetaData()[name];
        }

        /// <summary>
        /// Live key view of the parameters cache, read-only through ICollection like
        /// ServerDerivedMeta.AllNames.
        /// </summary>
        public ICollection<string> AllNames()
        {
            return MetaDataManager.ReadServerParamMetaData().Keys;
        }
    }

    /// <summary>
    /// Constant keys for derived values, whose string values follow the lower-case, underscore form
    /// of their constant names. Nothing here checks them against derived.json, so a constant can
    /// exist with no matching entry in that file, or the reverse.
    /// </summary>
    public sealed class DerivedNames
    {
        public const string ASTHMA_IV = "asthma_iv";

        public const string COPD_IV = "copd_iv";

        public const string ADHERENCE = "adherence";

        public const string ADHERENCE_10DAY = "adherence_10day";

        public const string ADHERENCE_3DAY = "adherence_3day";

        public const string ADHERENCE_7DAY = "adherence_7day";

        public const string ANTIBIOTIC_STARTED = "antibiotic_started";

        public const string ASTHMA_EXTRA_REVIEW_14 = "asthma_extra_review_14";

        public const string ASTHMA_EXTRA_REVIEW_3 = "asthma_extra_review_3";

        public const string ASTHMA_EXTRA_REVIEW_30 = "asthma_extra_review_30";

        public const string ASTHMA_EXTRA_REVIEW_7 = "asthma_extra_review_7";

        public const string ASTHMA_MISSING_REVIEW_14 = "asthma_missing_review_14";

        public const string ASTHMA_MISSING_REVIEW_30 = "asthma_missing_review_30";

        public const string ASTHMA_MISSING_REVIEW_7 = "asthma_missing_review_7";

        public const string ASTHMA_REVIEW = "asthma_review";

        public const string BMI = "bmi";

        public const string DAILY_APPETITE_ASSESSMENT = "daily_appetite_assessment";

        public const string DAILY_ASTHMA_ATTACK = "daily_asthma_attack";

        public const string DAILY_BODYTEMP = "daily_bodytemp";

        public const string DAILY_BODYTEMP_CHANGE_5 = "daily_bodytemp_change_5";

        public const string DAILY_BODYTEMP_TOO_HIGH = "daily_bodytemp_too_high";

        public const string DAILY_BODYTEMP_ZONE_CHANGE_1 = "daily_bodytemp_zone_change_1";

        public const string DAILY_BREATHING_ASSESSMENT = "daily_breathing_assessment";

        public const string DAILY_MISSED_SCHOOL_WORK = "daily_missed_school_work";

        public const string DAILY_COLD_FLU = "daily_cold_flu";

        public const string DAILY_COLD_FLU_3OF7 = "daily_cold_flu_3of7";

        public const string DAILY_COLD_FLU_5OF7 = "daily_cold_flu_5of7";

        public const string DAILY_COLD_FLU_7OF7 = "daily_cold_flu_7of7";

        public const string DAILY_COPD_EXACERBATION = "daily_copd_exacerbation";

        public const string DAILY_COUGH = "daily_cough";

        public const string DAILY_COUGH_3OF7 = "daily_cough_3of7";

        public const string DAILY_COUGH_5OF7 = "daily_cough_5of7";

        public const string DAILY_COUGH_7OF7 = "daily_cough_7of7";

        public const string DAILY_COUGH_ASSESSMENT = "daily_cough_assessment";

        public const string DAILY_DIASTOLIC = "daily_diastolic";

        public const string DAILY_DIASTOLIC_CHANGE_7 = "daily_diastolic_change_7";

        public const string DAILY_DIASTOLIC_ZONE_CHANGE_7 = "daily_diastolic_zone_change_7";

        public const string DAILY_ENERGY_ASSESSMENT = "daily_energy_assessment";

        public const string DAILY_FEV1 = "daily_fev1";

        public const string DAILY_FEV1_CHANGE_10BY10 = "daily_fev1_change_10by10";

        public const string DAILY_FEV1_CHANGE_10BY14 = "daily_fev1_change_10by14";

        public const string DAILY_FEV1_CHANGE_10BY3 = "daily_fev1_change_10by3";

        public const string DAILY_FEV1_CHANGE_10BY7 = "daily_fev1_change_10by7";

        public const string DAILY_FEV1_CHANGE_20BY10 = "daily_fev1_change_20by10";

        public const string DAILY_FEV1_CHANGE_20BY14 = "daily_fev1_change_20by14";

        public const string DAILY_FEV1_CHANGE_20BY3 = "daily_fev1_change_20by3";

        public const string DAILY_FEV1_CHANGE_20BY7 = "daily_fev1_change_20by7";

        public const string DAILY_FEV1_CHANGE_5BY10 = "daily_fev1_change_5by10";

        public const string DAILY_FEV1_CHANGE_5BY14 = "daily_fev1_change_5by14";

        public const string DAILY_FEV1_CHANGE_5BY3 = "daily_fev1_change_5by3";

        public const string DAILY_FEV1_CHANGE_5BY7 = "daily_fev1_change_5by7";

        public const string DAILY_FEV1_CHANGE_7 = "daily_fev1_change_7";

        public const string DAILY_NEWS = "daily_news";

        public const string DAILY_OTHER_INFO = "daily_other_info";

        public const string DAILY_PEAKFLOW = "daily_peakflow";

        public const string DAILY_PEAKFLOW_CHANGE_10BY10 = "daily_peakflow_change_10by10";

        public const string DAILY_PEAKFLOW_CHANGE_10BY14 = "daily_peakflow_change_10by14";

        public const string DAILY_PEAKFLOW_CHANGE_10BY3 = "daily_peakflow_change_10by3";

        public const string DAILY_PEAKFLOW_CHANGE_10BY7 = "daily_peakflow_change_10by7";

        public const string DAILY_PEAKFLOW_CHANGE_20BY10 = "daily_peakflow_change_20by10";

        public const string DAILY_PEAKFLOW_CHANGE_20BY14 = "daily_peakflow_change_20by14";

        public const string DAILY_PEAKFLOW_CHANGE_20BY3 = "daily_peakflow_change_20by3";

        public const string DAILY_PEAKFLOW_CHANGE_20BY7 = "daily_peakflow_change_20by7";

        public const string DAILY_PEAKFLOW_CHANGE_5BY10 = "daily_peakflow_change_5by10";

        public const string DAILY_PEAKFLOW_CHANGE_5BY14 = "daily_peakflow_change_5by14";

        public const string DAILY_PEAKFLOW_CHANGE_5BY3 = "daily_peakflow_change_5by3";

        public const string DAILY_PEAKFLOW_CHANGE_5BY7 = "daily_peakflow_change_5by7";

        public const string DAILY_PEAKFLOW_CHANGE_7 = "daily_peakflow_change_7";

        public const string DAILY_PERCENT_FEV1 = "daily_percent_fev1";

        public const string DAILY_PERCENT_PEAKFLOW = "daily_percent_peakflow";

        public const string DAILY_PERCENT_STEPS = "daily_percent_steps";

        public const string DAILY_PREVENTER = "daily_preventer";

        public const string DAILY_PULSE = "daily_pulse";

        public const string DAILY_PULSE_CHANGE_1 = "daily_pulse_change_1";

        public const string DAILY_PULSE_ZONE_CHANGE_1 = "daily_pulse_zone_change_1";

        public const string DAILY_QUICK_SURVEY = "daily_quick_survey";

        public const string DAILY_RELIEVER = "daily_reliever";

        public const string DAILY_RESP_CONTACT_AANDE = "daily_resp_contact_aande";

        public const string DAILY_RESP_CONTACT_PLANNED = "daily_resp_contact_planned";

        public const string DAILY_RESP_CONTACT_UNPLANNED = "daily_resp_contact_unplanned";

        public const string DAILY_SPO2 = "daily_spo2";

        public const string DAILY_SPO2_CHANGE_1 = "daily_spo2_change_1";

        public const string DAILY_SPO2_ZONE_CHANGE_1 = "daily_spo2_zone_change_1";

        public const string DAILY_STEPS = "daily_steps";

        public const string DAILY_STEPS_CHANGE_3 = "daily_steps_change_3";

        public const string DAILY_STEPS_CHANGE_7 = "daily_steps_change_7";

        public const string DAILY_SURVEY_MULTIPLE_2 = "daily_survey_multiple_2";

        public const string DAILY_SURVEY_MULTIPLE_3 = "daily_survey_multiple_3";

        public const string DAILY_SURVEY_MULTIPLE_4 = "daily_survey_multiple_4";

        public const string DAILY_SURVEY_MULTIPLE_5 = "daily_survey_multiple_5";

        public const string DAILY_SYSTOLIC = "daily_systolic";

        public const string DAILY_SYSTOLIC_CHANGE_7 = "daily_systolic_change_7";

        public const string DAILY_SYSTOLIC_ZONE_CHANGE_7 = "daily_systolic_zone_change_7";

        public const string DAILY_WEIGHT = "daily_weight";

        public const string DAILY_WEIGHT_CHANGE_3 = "daily_weight_change_3";

        public const string DAILY_WEIGHT_CHANGE_30 = "daily_weight_change_30";

        public const string DAILY_WELLNESS_ASSESSMENT = "daily_wellness_assessment";

        public const string DAILY_WHEEZE = "daily_wheeze";

        public const string DAILY_WHEEZE_3OF7 = "daily_wheeze_3of7";

        public const string DAILY_WHEEZE_5OF7 = "daily_wheeze_5of7";

        public const string DAILY_WHEEZE_7OF7 = "daily_wheeze_7of7";

        public const string MISSED_SCHOOL_DAY_MONTH = "missed_school_day_month";

        public const string MISSED_SCHOOL_DAY_WEEK = "missed_school_day_week";

        public const string MONTHLY_STEPS = "monthly_steps";

        public const string MONTHLY_WEIGHT = "monthly_weight";

        public const string MULTIPLE_PLANNED_APPOINTMENT = "multiple_planned_appointment";

        public const string MULTIPLE_PLANNED_APPOINTMENT_14 = "multiple_planned_appointment_14";

        public const string MULTIPLE_RELIEVER_BATCH = "multiple_reliever_batch";

        public const string MULTIPLE_UNPLANNED_APPOINTMENT = "multiple_unplanned_appointment";

        public const string MULTIPLE_UNPLANNED_APPOINTMENT_14 = "multiple_unplanned_appointment_14";

        public const string NEWS = "news";

        public const string NEW_RELIEVER_BATCH = "new_reliever_batch";

        public const string ANNOTATED_SURVEY_SCORE = "annotated_survey_score";

        public const string PERSONAL_BEST_FEV1 = "personal_best_fev1";

        public const string PERSONAL_BEST_PEAKFLOW = "personal_best_peakflow";

        public const string RELIEVER_COUNT_14OF7 = "reliever_count_14of7";

        public const string RELIEVER_COUNT_4OF1 = "reliever_count_4of1";

        public const string RELIEVER_COUNT_7OF7 = "reliever_count_7of7";

        public const string STEROID_STARTED = "steroid_started";

        public const string TECHNIQUE_CHANGE_5BY30 = "technique_change_5by30";

        public const string TRIGGER_EXPOSURE = "trigger_exposure";

        public const string WEEKLY_STEPS = "weekly_steps";

        public const string WEEKLY_WEIGHT = "weekly_weight";

        public const string YEARLY_STEPS = "yearly_steps";

        public const string YEARLY_WEIGHT = "yearly_weight";

        public const string DAILY_OTHER_INFO_MULTIPLE_2 = "daily_other_info_multiple_2";

        public const string DAILY_OTHER_INFO_MULTIPLE_3 = "daily_other_info_multiple_3";

        public const string DAILY_OTHER_INFO_MULTIPLE_4 = "daily_other_info_multiple_4";

        public const string DAILY_OTHER_INFO_MULTIPLE_5 = "daily_other_info_multiple_5";

        public const string WEEKLY_SURVEY_SCORE_TREND_1 = "weekly_survey_score_trend_1";

        public const string WEEKLY_SURVEY_SCORE_TREND_2 = "weekly_survey_score_trend_2";

        public const string WEEKLY_SURVEY_SCORE_TREND_3 = "weekly_survey_score_trend_3";

        public const string WEEKLY_SURVEY_SCORE_TREND_4 = "weekly_survey_score_trend_4";

        /// <summary>
        /// Last constant declared. AllTypes lists the constants in the same order as their
        /// declarations, which makes a missing or extra member easier to spot by comparing the two.
        /// </summary>
        public const string WEEKLY_SURVEY_SCORE = "weekly_survey_score";

        /// <summary>
        /// Written out by hand, so a new constant must also be added here or Contains will not find
        /// it. HashSet gives constant-time membership tests. A duplicate in the initializer would
        /// be dropped by Add rather than throw. readonly fixes only the reference, so callers can
        /// still add or remove members at run time.
        /// </summary>
        public static readonly HashSet<string> AllTypes = new HashSet<string> { ASTHMA_IV, COPD_IV, ADHERENCE, ADHERENCE_10DAY, ADHERENCE_3DAY, ADHERENCE_7DAY, ANTIBIOTIC_STARTED, ASTHMA_EXTRA_REVIEW_14, ASTHMA_EXTRA_REVIEW_3, ASTHMA_EXTRA_REVIEW_30, ASTHMA_EXTRA_REVIEW_7, ASTHMA_MISSING_REVIEW_14, ASTHMA_MISSING_REVIEW_30, ASTHMA_MISSING_REVIEW_7, ASTHMA_REVIEW, BMI, DAILY_APPETITE_ASSESSMENT, DAILY_ASTHMA_ATTACK, DAILY_BODYTEMP, DAILY_BODYTEMP_CHANGE_5, DAILY_BODYTEMP_TOO_HIGH, DAILY_BODYTEMP_ZONE_CHANGE_1, DAILY_BREATHING_ASSESSMENT, DAILY_MISSED_SCHOOL_WORK, DAILY_COLD_FLU, DAILY_COLD_FLU_3OF7, DAILY_COLD_FLU_5OF7, DAILY_COLD_FLU_7OF7, DAILY_COPD_EXACERBATION, DAILY_COUGH, DAILY_COUGH_3OF7, DAILY_COUGH_5OF7, DAILY_COUGH_7OF7, DAILY_COUGH_ASSESSMENT, DAILY_DIASTOLIC, DAILY_DIASTOLIC_CHANGE_7, DAILY_DIASTOLIC_ZONE_CHANGE_7, DAILY_ENERGY_ASSESSMENT, DAILY_FEV1, DAILY_FEV1_CHANGE_10BY10, DAILY_FEV1_CHANGE_10BY14, DAILY_FEV1_CHANGE_10BY3, DAILY_FEV1_CHANGE_10BY7, DAILY_FEV1_CHANGE_20BY10, DAILY_FEV1_CHANGE_20BY14, DAILY_FEV1_CHANGE_20BY3, DAILY_FEV1_CHANGE_20BY7, DAILY_FEV1_CHANGE_5BY10, DAILY_FEV1_CHANGE_5BY14, DAILY_FEV1_CHANGE_5BY3, DAILY_FEV1_CHANGE_5BY7, DAILY_FEV1_CHANGE_7, DAILY_NEWS, DAILY_OTHER_INFO, DAILY_PEAKFLOW, DAILY_PEAKFLOW_CHANGE_10BY10, DAILY_PEAKFLOW_CHANGE_10BY14, DAILY_PEAKFLOW_CHANGE_10BY3, DAILY_PEAKFLOW_CHANGE_10BY7, DAILY_PEAKFLOW_CHANGE_20BY10, DAILY_PEAKFLOW_CHANGE_20BY14, DAILY_PEAKFLOW_CHANGE_20BY3, DAILY_PEAKFLOW_CHANGE_20BY7, DAILY_PEAKFLOW_CHANGE_5BY10, DAILY_PEAKFLOW_CHANGE_5BY14, DAILY_PEAKFLOW_CHANGE_5BY3, DAILY_PEAKFLOW_CHANGE_5BY7, DAILY_PEAKFLOW_CHANGE_7, DAILY_PERCENT_FEV1, DAILY_PERCENT_PEAKFLOW, DAILY_PERCENT_STEPS, DAILY_PREVENTER, DAILY_PULSE, DAILY_PULSE_CHANGE_1, DAILY_PULSE_ZONE_CHANGE_1, DAILY_QUICK_SURVEY, DAILY_RELIEVER, DAILY_RESP_CONTACT_AANDE, DAILY_RESP_CONTACT_PLANNED, DAILY_RESP_CONTACT_UNPLANNED, DAILY_SPO2, DAILY_SPO2_CHANGE_1, DAILY_SPO2_ZONE_CHANGE_1, DAILY_STEPS, DAILY_STEPS_CHANGE_3, DAILY_STEPS_CHANGE_7, DAILY_SURVEY_MULTIPLE_2, DAILY_SURVEY_MULTIPLE_3, DAILY_SURVEY_MULTIPLE_4, DAILY_SURVEY_MULTIPLE_5, DAILY_SYSTOLIC, DAILY_SYSTOLIC_CHANGE_7, DAILY_SYSTOLIC_ZONE_CHANGE_7, DAILY_WEIGHT, DAILY_WEIGHT_CHANGE_3, DAILY_WEIGHT_CHANGE_30, DAILY_WELLNESS_ASSESSMENT, DAILY_WHEEZE, DAILY_WHEEZE_3OF7, DAILY_WHEEZE_5OF7, DAILY_WHEEZE_7OF7, MISSED_SCHOOL_DAY_MONTH, MISSED_SCHOOL_DAY_WEEK, MONTHLY_STEPS, MONTHLY_WEIGHT, MULTIPLE_PLANNED_APPOINTMENT, MULTIPLE_PLANNED_APPOINTMENT_14, MULTIPLE_RELIEVER_BATCH, MULTIPLE_UNPLANNED_APPOINTMENT, MULTIPLE_UNPLANNED_APPOINTMENT_14, NEWS, NEW_RELIEVER_BATCH, ANNOTATED_SURVEY_SCORE, PERSONAL_BEST_FEV1, PERSONAL_BEST_PEAKFLOW, RELIEVER_COUNT_14OF7, RELIEVER_COUNT_4OF1, RELIEVER_COUNT_7OF7, STEROID_STARTED, TECHNIQUE_CHANGE_5BY30, TRIGGER_EXPOSURE, WEEKLY_STEPS, WEEKLY_WEIGHT, YEARLY_STEPS, YEARLY_WEIGHT, DAILY_OTHER_INFO_MULTIPLE_2, DAILY_OTHER_INFO_MULTIPLE_3, DAILY_OTHER_INFO_MULTIPLE_4, DAILY_OTHER_INFO_MULTIPLE_5, WEEKLY_SURVEY_SCORE_TREND_1, WEEKLY_SURVEY_SCORE_TREND_2, WEEKLY_SURVEY_SCORE_TREND_3, WEEKLY_SURVEY_SCORE_TREND_4, WEEKLY_SURVEY_SCORE };
    }

    /// <summary>
    /// Parameter keys. Unlike DerivedNames, the values do not all follow the constant names:
    /// TIMEZONE holds user-timezone.
    /// </summary>
    public sealed class ParameterNames
    {
        public const string USER_TYPE = "user-type";

        public const string TIMEZONE = "user-timezone";

        /// <summary>
        /// Same hand-kept set pattern as DerivedNames.AllTypes, holding both constants. A new
        /// parameter constant has to be added here too.
        /// </summary>
        public static readonly HashSet<string> AllParameters = new HashSet<string> { USER_TYPE, TIMEZONE };
    }
}
