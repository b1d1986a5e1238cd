/*
 * Defines the string keys and numeric codes used across the program for tracker records, fields
 * inside JSON record values, and machine-level, local and per-user parameters. TrackerName sorts
 * its tracker type names into static sets by how a value is held: counted, continuous, JSON, plain
 * string or image. It then builds AllNumericTypes and AllTypes as unions of those sets, so those
 * two must be initialised after the category sets. LocalParameterName composes slot-specific keys
 * from fixed prefixes, and TrackerValue holds enums for coded numeric values. Nothing here keeps
 * instance state, and set membership is an exact, case-sensitive string match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelviTro;

namespace SelviTro {
    /// <summary>
    /// Holds the type names under which tracker records are identified, and static sets that
    /// classify those names by value kind. Callers test a name with calls such as
    /// AllNumericTypes.Contains(name). The string value, not the constant's identifier, is what
    /// must match.
    /// </summary>
    public sealed class TrackerName {
        /// <summary>
        /// The constructor does nothing: every member is const or static and is reached through the
        /// type name, so an instance carries no data.
        /// </summary>
        public TrackerName ()
        {
        }

        /// <summary>
        /// Because these are const, their values are copied into each calling assembly at compile
        /// time; changing one here only reaches code that is rebuilt.
        /// </summary>
        public const string STEPS = "Steps";
        public const string WEIGHT = "Weight";
        public const string HEIGHT = "Height";
        /// <summary>
        /// WEIGHT_TARGET is "Weight-target" and WEIGHT_GOAL is "Weight-Goal", with different
        /// casing, and they sit in different sets (continuous and JSON). The sets compare
        /// ordinally, so "Weight-goal" would match neither.
        /// </summary>
        public const string WEIGHT_TARGET = "Weight-target";
        public const string WEIGHT_GOAL = "Weight-Goal";
        public const string STEP_TARGET = "Step-target";
        public const string PEF_TARGET = "Pef-target";
        public const string FEV_TARGET = "Fev1-target";
        public const string MEMBER_IMAGE = "Member-Image";
        public const string STRIDE_LENGTH = "Stride-length";

        /// <summary>
        /// IN_HOSPITAL is in AllContinuousTypes, so it is treated as a numeric value, while
        /// OTHER_CONTACT and RESP_CONTACT below are JSON types.
        /// </summary>
        public const string IN_HOSPITAL = "In-Hospital";
        public const string OTHER_CONTACT = "Other-Contact";
        public const string RESP_CONTACT = "Resp-Contact";
        public const string PEF = "Peak-Flow";
        public const string FEV = "Forced-Exhalation-Volume";
        public const string SYS = "Systolic-Blood-Pressure";
        public const string DIA = "Diastolic-Blood-Pressure";
        public const string BODY_TEMPERATURE = "Temperature";
        /// <summary>
        /// This value contains a space, as do WAIST_HIP and C_REACTIVE_PROTEIN, so type names
        /// cannot be assumed to be single hyphen-joined tokens.
        /// </summary>
        public const string ROOM_TEMPERATURE = "Room Temperature";
        public const string DURATION = "Duration";
        public const string CALORIES = "Calories";
        public const string DISTANCE = "Distance";
        public const string BODY_FAT = "Fat";
        public const string VISCERAL_FAT = "Visc";
        public const string MUSCLE_MASS = "Muscle";
        public const string BODY_WATER = "Water";

        public const string BONE_MASS = "Bone";
        public const string SLEEP = "Sleep";
        public const string PULSE = "Pulse";
        public const string OXYGEN = "Oxygen";
        public const string NECK_SIZE = "Neck-Size";
        public const string WAIST_HIP = "Waist-hip ratio";
        public const string RESP = "Respiration-rate";

        /// <summary>
        /// The sleep names fall into three categories: SLEEP is counted, SLEEP_START is JSON, and
        /// every SLEEP_END_* name is continuous.
        /// </summary>
        public const string SLEEP_START = "Sleep-Start";
        public const string SLEEP_END_TOTAL = "Sleep-End-Total";
        public const string SLEEP_END_AWAKE = "Sleep-End-Awake";
        public const string SLEEP_END_GOOD = "Sleep-End-Good";
        public const string SLEEP_END_DISTURBED = "Sleep-End-Disturbed";
        public const string SLEEP_END_QUALITY = "Sleep-End-Quality";

        public const string WELLNESS = "Wellness";
        public const string COUGH = "Cough";
        public const string APPETITE = "Appetite";
        public const string BREATHING = "Breathing";
        public const string ENERGY = "Energy";
        public const string PAIN_SCORE = "Pain-Score";
        public const string INSPIRED_O2 = "Inspired-o2";
        /// <summary>
        /// The stored string is "Conciousness" exactly as written; a lookup with any other spelling
        /// will not be found in AllCountedTypes.
        /// </summary>
        public const string CONSCIOUSNESS = "Conciousness";

        public const string BLOOD_GLUCOSE_MEAL_TYPE = "Blood-Glucose-Type";
        public const string BLOOD_KETONE_MMOL = "Blood-Ketone";
        public const string BLOOD_GLUCOSE_MMOL = "Blood-Glucose-mmol/L";
        public const string BLOOD_CHOLESTEROL = "Blood-Cholesterol";
        public const string HBA1C = "HbA1c";
        public const string P_AERUGINOSA1 = "P-Aeruginosa1";
        public const string P_AERUGINOSA2 = "P-Aaeruginosa2";
        public const string INR = "INR";
        public const string C_REACTIVE_PROTEIN = "C-reactive protein";

        public const string MEAL_FAT = "Meal-Fat";
        public const string MEAL_CALORIES = "Meal-Calories";
        public const string MEAL_PROTEIN = "Meal-Protein";
        public const string MEAL_SUGAR = "Meal-Sugar";
        public const string MEAL_CLASSIFICATION = "Meal-Classification";
        public const string MEAL_IMAGE = "Meal-Image";
        public const string MEAL_DESCRIPTION = "Meal-Description";

        public const string MEAL_GOOD = "Good-Meal";
        public const string MEAL_BAD = "Bad-Meal";
        public const string MEAL_SATFAT = "Meal-Saturated-Fat";
        public const string MEAL_SALT = "Meal-Salt";

        public const string MEAL_CARBOHYDRATE = "Meal-Carbohydrate";
        public const string MEAL_FIBRE = "Meal-Fibre";
        public const string MEAL_CARBCOUNT = "Meal-Carb-Count";
        public const string MEAL_INSULINCOUNT = "Meal-Insulin-Count";
        public const string MEAL_SAVE_TAG = "Meal-Save-Tag";
        public const string MEAL_VITAMIN_K = "Meal-Vitamin-K";
        public const string MEDAL_BRONZE = "Medal-Bronze";
        public const string MEDAL_SILVER = "Medal-Silver";
        public const string MEDAL_GOLD = "Medal-Gold";
        /// <summary>
        /// POINT is a counted numeric type, whereas REWARD_POINT further down is in AllJsonTypes,
        /// so the two are read differently despite the similar names.
        /// </summary>
        public const string POINT = "Point";
        public const string ASTHMA_OVER12_SURVEY = "Asthma-Over12-Survey";
        public const string ASTHMA_UNDER12_SURVEY = "Asthma-Under12-Survey";
        public const string ASTHMA_QUICK_SURVEY = "Asthma-Quick-Survey";
        public const string ACTIVE_WEEKLY_SURVEY = "Active-Weekly-Survey";

        public const string REWARD_GOAL = "Reward-Goal";
        public const string REWARD_POINT = "Reward-Point";

        public const string ASTHMA_GOAL = "Asthma-Goal";
        public const string ASTHMA_GOAL_COMPLETE = "Asthma-Goal-Complete";
        public const string ASTHMA_COUGH = "Asthma-Cough";
        public const string ASTHMA_WHEEZE = "Asthma-Wheeze";
        public const string ASTHMA_PHYSIO = "Asthma-Physio";
        public const string ASTHMA_ATTACK = "Asthma-Attack";
        public const string EPIPEN = "Epipen";
        public const string MISSED_SCHOOL_WORK = "Missed-School-Work";
        public const string ASTHMA_COLD_FLU_VIRUS = "Asthma-Cold-Flu-Virus";
        public const string ASTHMA_EXPOSED_TRIGGERS = "Asthma-Exposed-Triggers";
        public const string ASTHMA_OTHER_INFO = "Asthma-Other-Info";
        public const string ASTHMA_MANUAL_ACTIVITY = "Asthma-Manual-Activity";

        public const string ANTIBIOTIC = "Antibiotic";
        public const string STEROID = "Steroid";
        public const string PRESCRIPTION = "Prescription";
        public const string PRESCRIPTION_COMPLETE = "Prescription-Complete";

        public const string PRESCRIPTION_BATCH = "Prescription-Batch";
        public const string PRESCRIPTION_BATCH_COMPLETE = "Prescription-Batch-Complete";
        public const string PRESCRIPTION_BATCH_IMAGE = "Prescription-Batch-Image";

        public const string PRESCRIPTION_DOSE = "Prescription-Dose";
        public const string PRESCRIPTION_SCHEDULE = "Prescription-Schedule";
        public const string CARE_PLAN = "Care-Plan";
        public const string CARE_PLAN_REVIEWED = "Care-Plan-Reviewed";
        public const string ASTHMA_ATTENDED_REVIEW = "Asthma-Attended-Review";

        public const string WEATHER_AQI = "Weather-AQI";
        public const string WEATHER_SITE_REPORT = "Weather-Site-Report";
        public const string WEATHER_POLLEN = "Weather-Pollen";

        public const string SYLLABUS_SCHEDULE = "Syllabus-Schedule";
        public const string SYLLABUS_LESSON_COMPLETED = "Syllabus-Lesson-Completed";

        public const string ASTHMA_SUBSCRIPTION = "Asthma-Subscription";
        public const string ASTHMA_SUBSCRIPTION_CANCELLED = "Asthma-Subscription-Cancelled";
        public const string ACTIVE_SUBSCRIPTION = "Active-Subscription";
        public const string ACTIVE_SUBSCRIPTION_CANCELLED = "Active-Subscription-Cancelled";

        public const string REPORT = "Report";

        public const string REPORT_RELEASE = "Report-Release";
        public const string REPORT_RELEASE_REQUEST = "Report-Release-Request";


        /// <summary>
        /// SPIROMETRY is a JSON type, while FVC and FVC_TARGET are continuous numeric types.
        /// </summary>
        public const string SPIROMETRY = "Spirometry";
        public const string FVC = "FVC";
        public const string FVC_TARGET = "FVC-Target";

        /// <summary>
        /// The stored value is the short form "Appt", not the constant's name; APPOINTMENT and
        /// APPOINTMENT_CANCEL are both JSON types and both in ImportantTypes.
        /// </summary>
        public const string APPOINTMENT = "Appt";
        public const string APPOINTMENT_CANCEL = "Appt-Cancel";


        public const string RESPIRATORY_COUGH = "Respiratory-Cough";
        public const string RESPIRATORY_WHEEZE = "Respiratory-Wheeze";
        public const string RESPIRATORY_EXACERBATION = "Respiratory-Exacerbation";
        public const string RESPIRATORY_RELIEVER_INCREASE = "Respiratory-Reliever-Increase";
        public const string RESPIRATORY_LUNG_PAIN = "Respiratory-Lung-Pain";
        public const string RESPIRATORY_PHLEGM_QUANTITY = "Respiratory-Phlegm-Quantity";
        public const string RESPIRATORY_PHLEGM_COLOUR = "Respiratory-Phlegm-Colour";
        public const string RESPIRATORY_TIRED = "Respiratory-Tired";
        /// <summary>
        /// The exercise session, fitness and walking-level names are JSON types, while
        /// RPE_BREATHLESS and RPE_EFFORT are continuous numeric types.
        /// </summary>
        public const string EXERCISE_SESSION_START = "Exercise-Session-Start";
        public const string EXERCISE_SESSION_END = "Exercise-Session-End";
        public const string FIT_TO_EXERCISE = "Fit-To-Exercise";
        public const string EXERCISE_WALKING_LEVEL = "Exercise-Walking-Level";
        public const string RPE_BREATHLESS = "RPE-Breathless";
        public const string RPE_EFFORT = "RPE-Effort";
        public const string RESPIRATORY_QUICK_SURVEY = "Respiratory-Quick-Survey";

        /// <summary>
        /// Together with AllContinuousTypes, this set forms AllNumericTypes. For example, STEPS
        /// here and WEIGHT in the continuous set both end up in AllNumericTypes. The HashSet keeps
        /// one copy of any repeated entry and uses ordinal, case-sensitive comparison. It is a
        /// single shared static instance, so an Add or Remove on it is seen by every reader.
        /// </summary>
        public static readonly HashSet<string> AllCountedTypes = new HashSet<string> (new [] {
            MEDAL_GOLD,  MEDAL_SILVER, MEDAL_BRONZE, POINT, SLEEP, STEPS, DURATION, CALORIES, DISTANCE,
            MEAL_FAT, MEAL_SUGAR, MEAL_PROTEIN, MEAL_CALORIES, MEAL_GOOD, MEAL_BAD, MEAL_SATFAT, MEAL_SALT, MEAL_VITAMIN_K,
            MEAL_CARBOHYDRATE, MEAL_CARBCOUNT, MEAL_INSULINCOUNT, MEAL_FIBRE, MEAL_SAVE_TAG, INSPIRED_O2, CONSCIOUSNESS
        });

        /// <summary>
        /// Besides measurements, this set holds target values (PEF_TARGET, FEV_TARGET, STEP_TARGET,
        /// WEIGHT_TARGET, FVC_TARGET, STRIDE_LENGTH) and BLOOD_GLUCOSE_MEAL_TYPE. Membership only
        /// marks a value as continuous-numeric, not as a body reading.
        /// </summary>
        public static readonly HashSet<string> AllContinuousTypes = new HashSet<string>(new[] {FVC_TARGET,FVC,
            BLOOD_GLUCOSE_MEAL_TYPE, BLOOD_KETONE_MMOL, C_REACTIVE_PROTEIN, INR, P_AERUGINOSA2, P_AERUGINOSA1, HBA1C, BLOOD_CHOLESTEROL, BLOOD_GLUCOSE_MMOL, SLEEP_END_GOOD, SLEEP_END_AWAKE, SLEEP_END_TOTAL, SLEEP_END_DISTURBED, SLEEP_END_QUALITY, MEAL_CLASSIFICATION,
            BONE_MASS, BODY_FAT, VISCERAL_FAT, MUSCLE_MASS, BODY_WATER, WEIGHT, BODY_TEMPERATURE, ROOM_TEMPERATURE, HEIGHT, STRIDE_LENGTH, PEF_TARGET, FEV_TARGET, STEP_TARGET, WEIGHT_TARGET, IN_HOSPITAL,
            PEF, FEV, SYS, DIA, OXYGEN, PULSE, NECK_SIZE, WAIST_HIP, RESP, WELLNESS, COUGH, APPETITE, BREATHING, ENERGY, PAIN_SCORE, RPE_BREATHLESS, RPE_EFFORT
        });

        /// <summary>
        /// Several names here have matching field keys in TrackerJsonKeys below, such as
        /// SLEEP_START with SLEEP_START_TIME, and ASTHMA_ATTACK and ASTHMA_COUGH with their field
        /// constants. Names here are not in AllNumericTypes, so a numeric check on them returns
        /// false.
        /// </summary>
        public static readonly HashSet<string> AllJsonTypes = new HashSet<string> (new [] {RESPIRATORY_QUICK_SURVEY, SPIROMETRY, APPOINTMENT, APPOINTMENT_CANCEL,
            ACTIVE_SUBSCRIPTION, ACTIVE_SUBSCRIPTION_CANCELLED, ASTHMA_SUBSCRIPTION, ASTHMA_SUBSCRIPTION_CANCELLED,
            ASTHMA_WHEEZE, ASTHMA_QUICK_SURVEY, CARE_PLAN_REVIEWED, RESP_CONTACT, OTHER_CONTACT, MISSED_SCHOOL_WORK, ASTHMA_COLD_FLU_VIRUS, ASTHMA_EXPOSED_TRIGGERS,
            ASTHMA_OTHER_INFO, ASTHMA_MANUAL_ACTIVITY, PRESCRIPTION_SCHEDULE, CARE_PLAN, ASTHMA_ATTENDED_REVIEW, ASTHMA_GOAL, ASTHMA_GOAL_COMPLETE, PRESCRIPTION,
            PRESCRIPTION_COMPLETE, PRESCRIPTION_BATCH, PRESCRIPTION_BATCH_COMPLETE, PRESCRIPTION_DOSE, ASTHMA_UNDER12_SURVEY, ASTHMA_OVER12_SURVEY,
            SLEEP_START, ANTIBIOTIC, STEROID, WEIGHT_GOAL, ASTHMA_ATTACK, ASTHMA_COUGH, WEATHER_AQI, WEATHER_SITE_REPORT, WEATHER_POLLEN, SYLLABUS_LESSON_COMPLETED, SYLLABUS_SCHEDULE, REPORT_RELEASE,
            REPORT_RELEASE_REQUEST, REWARD_GOAL, REPORT, ACTIVE_WEEKLY_SURVEY, RESPIRATORY_COUGH, RESPIRATORY_EXACERBATION, RESPIRATORY_WHEEZE,
            RESPIRATORY_LUNG_PAIN, RESPIRATORY_PHLEGM_QUANTITY, RESPIRATORY_PHLEGM_COLOUR, RESPIRATORY_RELIEVER_INCREASE, RESPIRATORY_TIRED,
            EXERCISE_SESSION_START, EXERCISE_SESSION_END, FIT_TO_EXERCISE, EXERCISE_WALKING_LEVEL, REWARD_POINT});

        /// <summary>
        /// The only plain-string type is MEAL_DESCRIPTION.
        /// </summary>
        public static readonly HashSet<string> AllStringTypes = new HashSet<string> (new []{MEAL_DESCRIPTION });

        /// <summary>
        /// The image types are PRESCRIPTION_BATCH_IMAGE and MEAL_IMAGE; both are also reachable
        /// through AllTypes.
        /// </summary>
        public static readonly HashSet<string> AllImageTypes = new HashSet<string>(new [] {PRESCRIPTION_BATCH_IMAGE, MEAL_IMAGE });

        /// <summary>
        /// Static fields initialise in textual order, so every set read by this line and by
        /// AllTypes below must stay declared above them. If one were moved below, it would still be
        /// null here, and Union would throw ArgumentNullException while the type initialises,
        /// surfacing as TypeInitializationException on first use of TrackerName.
        /// </summary>
        public static readonly HashSet<string> AllNumericTypes = new HashSet<string> (AllCountedTypes.Union (AllContinuousTypes));
        //This one sums up all the above
        public static readonly HashSet<string> AllTypes = new HashSet<string> (AllCountedTypes.Union (AllContinuousTypes).Union (AllJsonTypes).Union (AllStringTypes).Union (AllImageTypes));

        /// <summary>
        /// Every member here also belongs to AllJsonTypes, except PRESCRIPTION_BATCH_IMAGE, which
        /// is in AllImageTypes, so this set is a subset of AllTypes. It marks names rather than a
        /// value kind, so a name here is still classified by the category sets. A new important
        /// name needs adding to one of those sets as well.
        /// </summary>
        public static readonly HashSet<string> ImportantTypes = new HashSet<string> (new [] { APPOINTMENT, APPOINTMENT_CANCEL,
            PRESCRIPTION, PRESCRIPTION_COMPLETE, PRESCRIPTION_BATCH, PRESCRIPTION_BATCH_COMPLETE, PRESCRIPTION_BATCH_IMAGE,
            PRESCRIPTION_DOSE, PRESCRIPTION_SCHEDULE, ACTIVE_SUBSCRIPTION, ACTIVE_SUBSCRIPTION_CANCELLED, ASTHMA_SUBSCRIPTION,
            ASTHMA_SUBSCRIPTION_CANCELLED});
    }

    /// <summary>
    /// Holds field keys used inside JSON record values, separate from TrackerName's type names even
    /// where the constant identifiers coincide. For example, TrackerName.SLEEP_END_TOTAL is
    /// "Sleep-End-Total" but TrackerJsonKeys.SLEEP_END_TOTAL is "total", so references must be
    /// qualified with the class name.
    /// </summary>
    public sealed class TrackerJsonKeys {
        public TrackerJsonKeys ()
        {
        }

        //sleep fields
        public const string SLEEP_END_TOTAL = "total";
        public const string SLEEP_END_AWAKE = "awake";
        public const string SLEEP_END_DISTURBED = "disturbed";
        public const string SLEEP_END_GOOD = "good";
        /// <summary>
        /// The sleep-start field key is just "time", which is not the same string as any sleep type
        /// name in TrackerName.
        /// </summary>
        public const string SLEEP_START_TIME = "time";

        //asthma attack fields
        public const string ASTHMA_ATTACK_HOSPITALISED = "hospitalised";
        /// <summary>
        /// Key styles are mixed: "break-routine" uses a hyphen while the survey keys below use
        /// underscores, so each key must be matched exactly as written.
        /// </summary>
        public const string ASTHMA_ATTACK_TRIGGER = "trigger";
        public const string ASTHMA_ATTACK_BREAK_ROUTINE = "break-routine";

        //asthma cough fields
        public const string ASTHMA_COUGH_WET = "asthma-cough-wet";
        public const string ASTHMA_COUGH_DRY = "asthma-cough-dry";

        //athsma wheeze fields
        public const string ASTHMA_WHEEZE = "asthma-wheeze";

        //asthma physio fields
        public const string ASTHMA_DONE_PHYSIO = "done_physio";

        //asthma epipen fields
        public const string USED_EPIPEN = "used_epipen";

        //asthma survey fields
        public const string MISSED_SCHOOL_WORK = "missed_school_work";
        public const string ASTHMA_COLD_FLU_VIRUS = "asthma_cold_flu_virus";
        public const string ASTHMA_EXPOSED_TRIGGERS = "asthma_exposed_triggers";
        public const string ASTHMA_OTHER_INFO = "asthma_other_info";
        public const string ASTHMA_MANUAL_ACTIVITY = "asthma_manual_activity";
        public const string CARE_PLAN_REVIEWED = "care_plan_reviewed";
        /// <summary>
        /// ASTHMA_QUICK_SURVEY and RESPIRATORY_QUICK_SURVEY share the value
        /// "daily_survey_completed", so this key alone cannot say which survey a value came from.
        /// Only the record's TrackerName type differs between the two.
        /// </summary>
        public const string ASTHMA_QUICK_SURVEY = "daily_survey_completed";
        public const string RESPIRATORY_QUICK_SURVEY = "daily_survey_completed";

        public const string ASTHMA_ATTENDED_REVIEW = "asthma_attended_review";
    }

    /// <summary>
    /// Holds three machine-level parameter keys and the set of those treated as private.
    /// </summary>
    public sealed class MachineParameterName {
        public MachineParameterName ()
        {
        }

        public const string STORED_TOKEN = "stored_token";
        public const string STORED_TNC = "stored_tnc";
        public const string PRIMARY_TOKEN = "primary_token";
        /// <summary>
        /// Only STORED_TOKEN and PRIMARY_TOKEN are members; STORED_TNC is not, so a check against
        /// this set marks just the two token keys. The field is static and not readonly, so
        /// replacing or changing the set affects every caller at once.
        /// </summary>
        public static HashSet<string> PrivateKeys = new HashSet<string>(new [] {STORED_TOKEN, PRIMARY_TOKEN});
    }

    /// <summary>
    /// Keys for local parameters, including device records, graph views, load and sync times,
    /// onboarding flags and security states. Per-slot puff keys are built by the three methods
    /// below rather than stored as constants.
    /// </summary>
    public sealed class LocalParameterName {
        public LocalParameterName ()
        {
        }

        /// <summary>
        /// The value "bb2-settings" differs from ParameterName.BB2_DESIRED_SETTINGS
        /// ("user-bb2-settings") only by the "user-" prefix, so the local and per-user constants
        /// are not interchangeable.
        /// </summary>
        public const string BB2_SETTINGS_OLD = "bb2-settings";
        public const string BB2_DEVICE = "bb2-device";

        /// <summary>
        /// These three bases are prefixes rather than complete keys; each method below appends "-"
        /// and a slot number to one of them.
        /// </summary>
        public const string PUFF_DESIRED_SETTINGS_BASE = "puff-device";
        public const string PUFF_WORKING_SETTINGS_BASE = "puff-working";
        public const string PUFF_SYNC_BASE = "puff-sync";

        /// <summary>
        /// Interpolation gives base + "-" + slot: slot 0 gives "puff-device-0" and slot 3 gives
        /// "puff-device-3". There is no range check, so slot -1 gives "puff-device--1".
        /// </summary>
        public static string PUFF_DESIRED_SETTINGS(int slot)
        {
            return $"{PUFF_DESIRED_SETTINGS_BASE}-{slot}";
        }

        /// <summary>
        /// Slot 1 gives "puff-working-1". The slot number is the only part that separates one
        /// slot's entry from another, so reads and writes for a slot must pass the same number.
        /// </summary>
        public static string PUFF_WORKING_SETTINGS(int slot)
        {
            return $"{PUFF_WORKING_SETTINGS_BASE}-{slot}";
        }

        /// <summary>
        /// Slot 2 gives "puff-sync-2", built the same way as the two keys above.
        /// </summary>
        public static string PUFF_SYNC(int slot) { return
                $"{PUFF_SYNC_BASE}-{slot}";
        }

        /// <summary>
        /// A single local key for the user's best peak flow value; it is not slot-based like the
        /// puff keys.
        /// </summary>
        public const string BEST_PEF = "user-best-pef";

        public const string BLOODPRESSURE_DEVICE = "bloodpressure-device";
        public const string BLOODPRESSURE3_DEVICE = "bloodpressure3-device";
        public const string GLUCOSE_DEVICE = "glucose-device";
        public const string PULSEOX_DEVICE_SELECTION = "pulseox-device-selection";
        public const string BLOODPRESSURE_DEVICE_SELECTION = "bloodpressure-device-selection";
        public const string THERMOMETER_DEVICE = "thermometer-device";
        public const string BLOODPRESSURE2_DEVICE = "bloodpressure2-device";
        public const string BLOODPRESSURE2_SKIP_CHECK = "bloodpressure2-skip-check";
        

        public const string GRAPH_SETTINGS_MAIN = "graph-main";
        public const string GRAPH_SETTINGS_COMPOSITION = "graph-composition";
        public const string GRAPH_SETTINGS_CARDIOVASCULAR = "graph-cardio";
        public const string GRAPH_SETTINGS_ACTIVITY = "graph-activity";
        public const string GRAPH_SETTINGS_SLEEP = "graph-sleep";
        public const string GRAPH_SETTINGS_WELLBEING = "graph-wellbeing";
        public const string GRAPH_SETTINGS_TEMPERATURE = "graph-temperature";
        public const string GRAPH_SETTINGS_PULSEOX = "graph-pulseox";
        public const string GRAPH_SETTINGS_GLUCOSE = "graph-glucose";
        public const string GRAPH_SETTINGS_PEAKFLOW = "graph-peakflow";
        public const string GRAPH_SETTINGS_DAILYSURVEY = "graph-dailysurvey";
        public const string GRAPH_SETTINGS_CUSTOM = "graph-custom";

        /// <summary>
        /// Each of these is a complete key; the derived prefixes further down are the ones that
        /// need a suffix.
        /// </summary>
        public const string UPLOAD_ONLY_WITH_WIFI = "wifi-only-upload";
        public const string ENABLE_BETA_FEATURES = "enable-beta-features";
        public const string ENABLE_BETA_FIRMWARE = "enable-beta-firmware";
        public const string LOAD_TIME = "load-time";
        public const string SYNC_TIME = "sync-time";
        public const string LOAD_UPTODATE = "load-uptodate";
        public const string LOAD_WARNED = "load-warned";

        public const string SCALES_SKIP_CHECK = "scales-skip-check";
        public const string HEALTHKIT_SETTINGS = "healthkit-settings2";
        public const string HIDE_USER_SWITCHING_INFO = "hide-user-switching-info";
        public const string HIDE_CUSTOM_TRACKERS_INFO = "hide-custom-trackers-info";
        public const string VIEWED_DASH_CARER_MESSAGE = "viewed-dash-carer-message";
        public const string VIEWED_DASH_CAREE_MESSAGE = "viewed-dash-caree-message";

        public const string ENV_SITES = "env-site-data";
        public const string ENV_WEATHER = "env-weather";
        public const string ENV_AQI = "env-air-qty";
        public const string ACTIVE_DEFAULT_USER = "active-user";
        public const string GET_STARTED_PARENT_USERGUIDE = "get-started-parent-userguide";
        public const string GET_STARTED_PC_TECHNIQUE = "get-started-pc-technique";
        public const string GET_STARTED_SKIP_REL = "get-started-skip-rel";

        public const string GET_STARTED_ADVANCED_LEARN = "get-started-advanced-learn";
        public const string GET_STARTED_ADVANCED_ALERTS = "get-started-advanced-alerts";
        public const string GET_STARTED_ADVANCED_MORE_MED = "get-started-advanced-more-med";
        public const string GET_STARTED_ADVANCED_PRINT = "get-started-advanced-print";
        public const string GET_STARTED_ADVANCED_REPORT = "get-started-advanced-report";
        public const string GET_STARTED_ADVANCED_REWARD = "get-started-advanced-reward";
        public const string GET_STARTED_ADVANCED_GROUP = "get-started-advanced-group";
        public const string GET_STARTED_ADVANCED_UPDATE_MED = "get-started-advanced-update-med";

        public const string PHONE_PEDOMETER_ENABLED = "phone-pedometer-enabled";
        public const string PHONE_PEDOMETER_SKIP_INFO = "phone-pedometer-skip-info";
        public const string PHONE_PEDOMETER_SKIP_CHECK = "phone-pedometer-skip-check";
        public const string SPIROMETER_SCROLL_SKIP_CHECK = "spirometer-scroll-skip-check";

        public const string SEEN_MEDICATION_DISCLAIMER = "seen-medication-disclaimer";
        public const string SETTING_CAREPLAN_DATE_STATE = "setting-careplan-date-state";

        public const string ALERT_STATUS = "alert-status";
        public const string RAG_STATUS = "rag-status";

        /// <summary>
        /// Both prefixes end in "-", so a suffix appended directly is already separated; appending
        /// "x" gives "derived-load-time-x". They are distinct from LOAD_TIME ("load-time") and
        /// SYNC_TIME ("sync-time"), which are complete keys.
        /// </summary>
        public const string DERIVED_LOAD_TIME_PREFIX = "derived-load-time-";
        public const string DERIVED_SYNC_TIME_PREFIX = "derived-sync-time-";

        /// <summary>
        /// The two security-state keys start with "setting-" like SETTING_CAREPLAN_DATE_STATE,
        /// unlike most other keys in this class.
        /// </summary>
        public const string FINGERPRINT_SECURITY_STATUS = "setting-fingerprint-security-state";
        public const string APPWINDOW_SECURITY_STATUS = "setting-appwindow-security-state";

        public const string LOADED_DATA = "loaded-data";
        public const string HAS_CARERS = "has-carers";
    }

    /// <summary>
    /// Per-user parameter keys. Every value starts with "user-" except GET_STARTED_STAGE and
    /// GET_STARTED_ACTIVE_STAGE. Those two also differ from LocalParameterName's "get-started-*"
    /// keys, which are separate strings.
    /// </summary>
    public sealed class ParameterName {
        public ParameterName ()
        {
        }

        public const string NICKNAME = "user-nickname";
        public const string FIRSTNAME = "user-first-name";
        public const string LASTNAME = "user-last-name";
        public const string NHSNUMBER = "user-nhs-id";
        public const string HOSPITAL_SCH_NUMBER = "user-hospital-num-sch";
        public const string HOSPITAL_NAME = "user-hospital-name";
        public const string HOSPITAL_NUMBER = "user-hospital-num";
        public const string DATEOFBIRTH = "user-dateofbirth";
        public const string GENDER = "user-gender";
        public const string NONBIO_GENDER = "user-nonbio-gender";
        public const string NONBIO_GENDER_CUSTOM = "user-nonbio-gender-custom";
        public const string PRONOUNS = "user-pronouns";
        public const string PRONOUNS_CUSTOM = "user-pronouns-custom";
        public const string ETHNICITY_CATEGORY = "user-ethnicity-category";
        public const string ETHNICITY = "user-ethnicity";
        public const string UNITS = "user-units";
        public const string HEIGHT_UNITS = "user-height-units";
        public const string WEIGHT_UNITS = "user-weight-units";
        public const string GLUCOSE_UNITS = "user-glucose-units";
        /// <summary>
        /// The stored key is "user-hbac1-units" exactly as written, so lookups must use this
        /// constant rather than a string built from the constant's name.
        /// </summary>
        public const string  HBA1C_UNITS = "user-hbac1-units";
        public const string DASH_SIMPLE_CONFIG = "user-app-dash-simple";
        public const string DASH_EXPERT_CONFIG = "user-app-dash-expert";
        public const string DASH_ADVANCED_CONFIG = "user-app-dash-advanced";
        public const string DASH_SELECTION = "user-app-dash-selection";
        public const string DASH_LINK_TRACKER = "user-app-dash-link-record";
        public const string DASH_LINK_SOURCE = "user-app-dash-link-source";
        public const string A84_BETA_TESTER = "user-a84-betatester";
        /// <summary>
        /// These two per-user keys pair with LocalParameterName.BB2_DEVICE and BB2_SETTINGS_OLD,
        /// which are different strings and are not interchangeable.
        /// </summary>
        public const string BB2_DESIRED_SETTINGS = "user-bb2-settings";
        public const string BB2_WORKING_SETTINGS = "user-bb2-working";

        public const string USER_ASTHMA_THEME = "user-asthma-theme";
        public const string USER_ASTHMA_SURVEY_PREFS = "user-asthma-survey-prefs";
        public const string USER_ASTHMA_SINGLETON = "user-asthma-singleton";
        public const string USER_APP_PIN = "user-app-pin";

        public const string USER_POSTCODE = "user-postcode";
        public const string USER_ADDRESS = "user-address";
        public const string USER_PHONE = "user-phone";
        public const string USER_RELATIONSHIP = "user-relationship";
        public const string USER_GROUPS_ACCESS = "user-groups-access";

        public const string USER_ASTHMA_EDIT_CAREPLAN = "user-asthma-edit-careplan";

        public const string USER_ASTHMA_FAMILY = "user-asthma-family";

        public const string NEXT_OF_KIN_FIRST_NAME = "user-next-of-kin-first-name";
        public const string NEXT_OF_KIN_LAST_NAME = "user-next-of-kin-last-name";
        public const string LAST_NOTIFCATION_READ = "user-last-notification-read";
        public const string USER_PEAKFLOW1_DEVICE = "user-peakflow1-device";
        public const string USER_PEAKFLOW2_DEVICE = "user-peakflow2-device";
        public const string USER_PEAKFLOW_CHOICE = "user-peakflow-choice";
        public const string APP_PIN_STATUS = "user-app-pin-state";
        public const string TANCD_ACCEPTED = "user-tandc-accepted";
        public const string GET_STARTED_STAGE = "get-started-stage";
        public const string GET_STARTED_ACTIVE_STAGE = "get-started-active-stage";
        public const string USER_SMOKING_STATUS = "user-smoking-status";
    }

   /// <summary>
   /// Groups enums for coded numeric values, reached as TrackerValue.MEAL_TYPE and so on. The
   /// constructor holds no state.
   /// </summary>
   public sealed class TrackerValue {
       public TrackerValue() { }

        /// <summary>
        /// Values run from 1 to 6 with no zero member, so default(MEAL_TYPE) or an unset field is
        /// 0, which has no name. Casting any int compiles, so Enum.IsDefined is how to check a
        /// value read back as a number.
        /// </summary>
        public enum MEAL_TYPE
        {
            BREAKFAST = 1,
            LUNCH = 2,
            DINNER = 3,
            SNACK = 4,
            ALCOHOL = 5,
            SOFTDRINK = 6
        }

        /// <summary>
        /// NONE = 0 is the default. PREPRANDIAL is -1, so sorted by value the order is PREPRANDIAL,
        /// NONE, POSTPRANDIAL, FASTING, not the declaration order, and the values cannot serve as
        /// array indices.
        /// </summary>
        public enum GLUCOSE_MEAL_TYPE
        {
            NONE = 0,
            PREPRANDIAL = -1,
            POSTPRANDIAL = 1,
            FASTING = 2
        }

        /// <summary>
        /// Values 1 to 4 with no zero, so default(CONSCIOUSNESS) is unnamed. This enum is a
        /// separate member from the string constant TrackerName.CONSCIOUSNESS ("Conciousness"); the
        /// two share only an identifier.
        /// </summary>
        public enum CONSCIOUSNESS
        {
            ALERT = 1,
            VOICE = 2,
            PAIN = 3,
            UNRESPONSIVE = 4
        }
    }
}
