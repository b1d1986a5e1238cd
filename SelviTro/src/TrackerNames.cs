using System.Collections.Generic;
using System.Linq;

namespace SelviTro
{
    /// <summary>
    /// Each name is the stored tracker name on events and the server. Keep each string exactly as
    /// it is, even where it reads oddly, or existing data will stop matching.
    /// </summary>
    public sealed class TrackerName
    {
        public TrackerName()
        {
        }

        // Body composition
        public const string STEPS = "Steps";
        public const string WEIGHT = "Weight";
        public const string HEIGHT = "Height";

        // Goals
        public const string WEIGHT_TARGET = "Weight-target";
        public const string WEIGHT_GOAL = "Weight-Goal";     // values are weight in kg, bmi
        public const string STEP_TARGET = "Step-target";
        public const string PEF_TARGET = "Pef-target";
        public const string FEV_TARGET = "Fev1-target";

        public const string MEMBER_IMAGE = "Member-Image";
        public const string STRIDE_LENGTH = "Stride-length";

        public const string IN_HOSPITAL = "In-Hospital";               // Has scroe of value 1 if in hospital
        public const string OTHER_CONTACT = "Other-Contact";   //never done
        public const string RESP_CONTACT = "Resp-Contact";     //never done
        public const string ANTIBIOTIC = "Antibiotic";         //never done
        public const string STEROID = "Steroid";               // never done
        public const string ASTHMA_ATTACK = "Asthma-Attack";           //never done
        public const string PEF = "Peak-Flow";         // units are L/min as a count
        public const string FEV = "Forced-Exhalation-Volume";          // unit is L (can be decimal) as a count
        public const string SYS = "Systolic-Blood-Pressure";

        public const string DIA = "Diastolic-Blood-Pressure";

        public const string BODY_TEMPERATURE = "Temperature";
        public const string ROOM_TEMPERATURE = "Room Temperature";

        public const string DURATION = "Duration";             // Bodytimer only
        public const string CALORIES = "Calories";             // Pedometer only - can be any number but can be converted into food
        public const string DISTANCE = "Distance";             // Bodytrack only

        public const string BODY_FAT = "Fat";
        public const string VISCERAL_FAT = "Visc";
        public const string MUSCLE_MASS = "Muscle";
        public const string BODY_WATER = "Water";
        public const string BONE_MASS = "Bone";               // All bodytrack only

        // Sleep score per day minutes (value) for a grouped event
        public const string SLEEP = "Sleep";            // Sleep time in number of short value
        public const string PULSE = "Pulse";            // Decimal units are bpm - artifate count
        public const string OXYGEN = "Oxygen";           // Decimal units are %sp02 - artifact count
        public const string NECK_SIZE = "Neck-Size";
        public const string WAIST_HIP = "Waist-hip ratio";

        public const string RESP = "Respiration-rate";      // tenths per minute

        public const string SLEEP_START = "Sleep-Start";

        public const string SLEEP_END_TOTAL = "Sleep-End-Total";      // MUST be each to be counted, watch out for overlaps
        public const string SLEEP_END_AWAKE = "Sleep-End-Awake";
        public const string SLEEP_END_GOOD = "Sleep-End-Good";
        public const string SLEEP_END_DISTURBED = "Sleep-End-Disturbed";
        public const string SLEEP_END_QUALITY = "Sleep-End-Quality";


        public const string WELLNESS = "Wellness";
        public const string COUGH = "Cough";
        public const string APPETITE = "Appetite";
        public const string BREATHING = "Breathing";
        public const string ENERGY = "Energy";
        public const string PAIN_SCORE = "Pain-Score";      // NEWS scales 0..3

        public const string INSPIRED_O2 = "Inspired-o2";
        /// <summary>
        /// The stored string is spelled as shown. Its values follow TrackerValue.CONSCIOUSNESS, 1
        /// to 4.
        /// </summary>
        public const string CONSCIOUSNESS = "Conciousness";   // NEWS scales: alert... unresponsive

        /// <summary>
        /// Values come from TrackerValue.GLUCOSE_MEAL_TYPE. Only positive values count, so NONE and
        /// PREPRANDIAL do not.
        /// </summary>
        public const string BLOOD_GLUCOSE_MEAL_TYPE = "Blood-Glucose-Type"; // Integer based on meal type, count if > 0
        public const string BLOOD_KETONE_MMOL = "Blood-Ketone";
        public const string BLOOD_GLUCOSE_MMOL = "Blood-Glucose-mmol/L";      // All Glucose only
        public const string BLOOD_CHOLESTEROL = "Blood-Cholesterol";      // Glucose only as yet

        public const string HBA1C = "HbA1c";
        public const string P_AERUGINOSA1 = "P-Aeruginosa1";    // New for 64
        /// <summary>
        /// The stored string is spelled as shown, and it differs from P_AERUGINOSA1 by more than
        /// the final digit.
        /// </summary>
        public const string P_AERUGINOSA2 = "P-Aaeruginosa2";   // Second value
        public const string INR = "INR";
        public const string C_REACTIVE_PROTEIN = "C-reactive protein";

        // Meal items
        public const string MEAL_FAT = "Meal-Fat";    // JSON and Double 
        public const string MEAL_CALORIES = "Meal-Calories"; //  JSON and Double 
        public const string MEAL_PROTEIN = "Meal-Protein";   //  JSON and Double 
        public const string MEAL_SUGAR = "Meal-Sugar";       //  JSON and Double 
        public const string MEAL_CLASSIFICATION = "Meal-Classification";
        public const string MEAL_IMAGE = "Meal-Image";        //  Image
        public const string MEAL_DESCRIPTION = "Meal-Description";   // JSON and String
        public const string MEAL_GOOD = "Good-Meal";    // Single value in Double as 1
        public const string MEAL_BAD = "Bad-Meal";      // Single value in Double as 1

        public const string MEAL_SATFAT = "Meal-Saturated-Fat"; // JSON and Double 
        public const string MEAL_SALT = "Meal-Salt";         // JSON and Double
        public const string MEAL_CARBOHYDRATE = "Meal-Carbohydrate";    // JSON and Double 
        public const string MEAL_FIBRE = "Meal-Fibre";   // JSON and Double

        public const string MEAL_CARBCOUNT = "Meal-Carb-Count";  // Carb count Only
        public const string MEAL_INSULINCOUNT = "Meal-Insulin-Count";  // Insulin Count Only
        public const string MEAL_SAVE_TAG = "Meal-Save-Tag";   // The meal is intended for modification and saving
        public const string MEAL_VITAMIN_K = "Meal-Vitamin-K";  // Which meals have entries for this in terms of mcg

        // Medals
        public const string MEDAL_BRONZE = "Medal-Bronze";     // name of strikes... never to be deduced from data
        public const string MEDAL_SILVER = "Medal-Silver";
        public const string MEDAL_GOLD = "Medal-Gold";
        public const string POINT = "Point";        // Any point score achieved

        // Surveys
        public const string ASTHMA_OVER12_SURVEY = "Asthma-Over12-Survey";
        public const string ASTHMA_UNDER12_SURVEY = "Asthma-Under12-Survey";

        // There are two kinds of end of day survey...
        // 1. Quick Yes/No
        public const string ASTHMA_QUICK_SURVEY = "Asthma-Quick-Survey";

        // 2. Detailed incorporating Over and Under 12 surveys
        public const string ASTHMA_COUGH = "Asthma-Cough";     // was Asthma-Night-Cough
        public const string ASTHMA_WHEEZE = "Asthma-Wheeze";
        public const string ASTHMA_PHYSIO = "Asthma-Physio";
        public const string EPIPEN = "Epipen";
        public const string MISSED_SCHOOL_WORK = "Missed-School-Work";
        /// <summary>
        /// The stored string is spelled as shown.
        /// </summary>
        public const string IRREGULAR_HEARTBEAT = "Have-Irregular-Hearbeat";

        // Medication Data 
        public const string PRESCRIPTION = "Prescription";
        public const string PRESCRIPTION_COMPLETE = "Prescription-Complete";
        public const string PRESCRIPTION_BATCH = "Prescription-Batch";
        public const string PRESCRIPTION_BATCH_COMPLETE = "Prescription-Batch-Complete";
        public const string PRESCRIPTION_BATCH_IMAGE = "Prescription-Batch-Image";
        public const string PRESCRIPTION_DOSE = "Prescription-Dose";
        public const string PRESCRIPTION_SCHEDULE = "Prescription-Schedule";
        public const string CARE_PLAN = "Care-Plan";
        public const string CARE_PLAN_REVIEWED = "Care-Plan-Reviewed";

        // Environmental trackers
        public const string WEATHER_AQI = "Weather-AQI";
        public const string WEATHER_SITE_REPORT = "Weather-Site-Report";
        public const string WEATHER_POLLEN = "Weather-Pollen";

        // Syllabus Trackers
        public const string SYLLABUS_SCHEDULE = "Syllabus-Schedule";
        public const string SYLLABUS_LESSON_COMPLETED = "Syllabus-Lesson-Completed";

        // Subscription Trackers
        public const string ASTHMA_SUBSCRIPTION = "Asthma-Subscription";  // replaces the events in the first six months subcribed trackers...
        public const string ASTHMA_SUBSCRIPTION_CANCELLED = "Asthma-Subscription-Cancelled";

        // These maps are to allow us to have the reverse lookup
        // by type... map from a tracker name to what format its value may be

        public static readonly HashSet<string> AllCountedTypes = new HashSet<string>
        {
            { MEDAL_GOLD },
            { MEDAL_SILVER },
            { MEDAL_BRONZE },
            { POINT },
            { SLEEP },
            { STEPS },
            { DURATION },
            { CALORIES },
            { DISTANCE },
            { MEAL_FAT },
            { MEAL_SUGAR },
            { MEAL_PROTEIN },
            { MEAL_CALORIES },
            { MEAL_GOOD },
            { MEAL_BAD },
            { MEAL_SATFAT },
            { MEAL_SALT },
            { MEAL_VITAMIN_K },
            { MEAL_CARBOHYDRATE },
            { MEAL_CARBCOUNT },
            { MEAL_INSULINCOUNT },
            { MEAL_FIBRE },
            { MEAL_SAVE_TAG },

            { INSPIRED_O2 },     // How are these counted when on supplemental oxygen???
            { CONSCIOUSNESS }
        };


        public static readonly HashSet<string> AllContinuousTypes = new HashSet<string>
        {
            // Specialist
            { IRREGULAR_HEARTBEAT },   // Asthma... 1 if true, counted

            { BLOOD_GLUCOSE_MEAL_TYPE }, // Integer based on meal type, count if > 0
            { BLOOD_KETONE_MMOL },
            { C_REACTIVE_PROTEIN },
            { INR },
            { P_AERUGINOSA2 },
            { P_AERUGINOSA1 },
            { HBA1C },
            { BLOOD_CHOLESTEROL },
            { BLOOD_GLUCOSE_MMOL },     // Diabetes only
            { SLEEP_END_GOOD },     // in minutes
            { SLEEP_END_AWAKE },
            { SLEEP_END_TOTAL },
            { SLEEP_END_DISTURBED },
            { SLEEP_END_QUALITY },

            { MEAL_CLASSIFICATION },


            { BONE_MASS },   // All bodytrack only
            { BODY_FAT },
            { VISCERAL_FAT },
            { MUSCLE_MASS },
            { BODY_WATER },
            { WEIGHT },
            { BODY_TEMPERATURE },
            { ROOM_TEMPERATURE },

            { HEIGHT },       // Bodytrack and 
            { STRIDE_LENGTH },

            { PEF_TARGET },    // All pulmonary only
            { FEV_TARGET },
            { STEP_TARGET },
            { WEIGHT_TARGET },
            { IN_HOSPITAL },  // Has scroe of value 1 if in hospital
            { PEF },         // units are L/min as a count
            { FEV },          // unit is L (can be decimal) as a count
            { SYS },
            { DIA },
            { OXYGEN },        // Decimal units are %sp02 - artifact count
            { PULSE },         // Decimal units are bpm - artifate count
            { NECK_SIZE },
            { WAIST_HIP },

            { RESP },      // tenths per minute

            // AA specific trackers
            { WELLNESS },
            { COUGH },
            { APPETITE },
            { BREATHING },
            { ENERGY },
            { PAIN_SCORE }      // NEWS scales 0..3
        };

        /// <summary>
        /// Values are serialized JSON text and are stored in JsonData.Value.
        /// </summary>
        public static readonly HashSet<string> AllJsonTypes = new HashSet<string>
        {
            // Subscription json blurb
            { ASTHMA_SUBSCRIPTION },   // json string of amnt / currency / receipt summary
            { ASTHMA_SUBSCRIPTION_CANCELLED },   // json string of amnt / currency / receipt summary

            // Specialist
            { ASTHMA_WHEEZE },   // for Asthma

            { ASTHMA_QUICK_SURVEY },
            { CARE_PLAN_REVIEWED },
            { RESP_CONTACT },
            { OTHER_CONTACT },
            { MISSED_SCHOOL_WORK },
            { EPIPEN },
            { ASTHMA_PHYSIO },

            { PRESCRIPTION_SCHEDULE },
            { CARE_PLAN },
            { PRESCRIPTION },
            { PRESCRIPTION_COMPLETE },
            { PRESCRIPTION_BATCH },
            { PRESCRIPTION_BATCH_COMPLETE },
            { PRESCRIPTION_DOSE },


            { ASTHMA_UNDER12_SURVEY },
            { ASTHMA_OVER12_SURVEY },
            { SLEEP_START },
            { ANTIBIOTIC },

            // JSON should appear first in the reverse map
            { STEROID },        // json with daily dosasge and current date
            { WEIGHT_GOAL },    // json target weight and bmi
            { ASTHMA_ATTACK },  // json break-routine choice, trigger
            { ASTHMA_COUGH },   // json
            { WEATHER_AQI },   // json
            { WEATHER_SITE_REPORT },   // json
            { WEATHER_POLLEN },   // json
            { SYLLABUS_LESSON_COMPLETED },
            { SYLLABUS_SCHEDULE }
        };

        /// <summary>
        /// Values are stored in StringData.Value.
        /// </summary>
        public static readonly HashSet<string> AllStringTypes = new HashSet<string>
        {
            // Meal items
            { MEAL_DESCRIPTION }
        };


        /// <summary>
        /// Values are stored in ImageData.
        /// </summary>
        public static readonly HashSet<string> AllImageTypes = new HashSet<string>
        {
            // Meal items
            { PRESCRIPTION_BATCH_IMAGE },
            { MEAL_IMAGE }
        };

        /// <summary>
        /// Static initializers run in the order they appear in the file. This union and AllTypes
        /// must stay below the sets they read, or those sets are still null and the type
        /// initializer throws.
        /// </summary>
        public static readonly HashSet<string> AllNumericTypes = new HashSet<string>(AllCountedTypes.Union(AllContinuousTypes));

        // all types in one big lump
        public static readonly HashSet<string> AllTypes = new HashSet<string>(AllCountedTypes.Union(AllContinuousTypes).Union(AllJsonTypes).Union(AllStringTypes).Union(AllImageTypes));

        // Clearly care-plan is important, but we do not want to upload 1000's of lines to the server
        // and there is no plan to warn users.
        public static readonly HashSet<string> ImportantTypes = new HashSet<string>
        {
            { PRESCRIPTION },
            { PRESCRIPTION_COMPLETE },
            { PRESCRIPTION_BATCH },
            { PRESCRIPTION_BATCH_COMPLETE },
            { PRESCRIPTION_BATCH_IMAGE },
            { PRESCRIPTION_DOSE },
            { PRESCRIPTION_SCHEDULE },
            { ASTHMA_SUBSCRIPTION },
            { ASTHMA_SUBSCRIPTION_CANCELLED }
        };
    }

    /// <summary>
    /// These are the keys inside the JSON value of the tracker with the matching name. They are
    /// stored, so do not rename them.
    /// </summary>
    public sealed class TrackerJsonKeys
    {
        // Used in sleep preparatioon trackers
        public const string SLEEP_END_TOTAL = "total";
        public const string SLEEP_END_AWAKE = "awake";
        public const string SLEEP_END_DISTURBED = "disturbed";
        public const string SLEEP_END_GOOD = "good";
        public const string SLEEP_START_TIME = "time";

        public const string ASTHMA_ATTACK_HOSPITALISED = "hospitalised";
        public const string ASTHMA_ATTACK_TRIGGER = "trigger";
        public const string ASTHMA_ATTACK_BREAK_ROUTINE = "break-routine";         // Routing broken by asthma

        public const string ASTHMA_COUGH_WET = "asthma-cough-wet";
        public const string ASTHMA_COUGH_DRY = "asthma-cough-dry";
        public const string ASTHMA_WHEEZE = "asthma-wheeze";

        public const string ASTHMA_DONE_PHYSIO = "done_physio";
        public const string USED_EPIPEN = "used_epipen";
        public const string MISSED_SCHOOL_WORK = "missed_school_work";

        public const string CARE_PLAN_REVIEWED = "care_plan_reviewed";
        public const string ASTHMA_QUICK_SURVEY = "daily_survey_completed";
    }

    public sealed class LocalParameterName
    {
        public const string BB2_SETTINGS_OLD = "bb2-settings";
        public const string BB2_DEVICE = "bb2-device";

        public const string PUFF_DESIRED_SETTINGS_BASE = "puff-device";
        public const string PUFF_WORKING_SETTINGS_BASE = "puff-working";
        public const string PUFF_SYNC_BASE = "puff-sync";

        /// <summary>
        /// The slot is appended after a dash: slot 2 gives "puff-device-2". A negative slot gives a
        /// double dash, such as "puff-device--1".
        /// </summary>
        public static string PUFF_DESIRED_SETTINGS(int slot)
        {
            return string.Format("{0}-{1}", PUFF_DESIRED_SETTINGS_BASE, slot);
        }
        /// <summary>
        /// For example, slot 0 gives "puff-working-0".
        /// </summary>
        public static string PUFF_WORKING_SETTINGS(int slot)
        {
            return string.Format("{0}-{1}", PUFF_WORKING_SETTINGS_BASE, slot);

        }
        /// <summary>
        /// For example, slot 1 gives "puff-sync-1".
        /// </summary>
        public static string PUFF_SYNC(int slot)
        {
            return string.Format("{0}-{1}", PUFF_SYNC_BASE, slot);
        }

        public const string PF_DEVICE = "pf-device";
        public const string BLOODPRESSURE_DEVICE = "bloodpressure-device";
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
        public const string GRAPH_SETTINGS_CUSTOM = "graph-custom";

        // Used to upload data over Wifi only
        public const string UPLOAD_ONLY_WITH_WIFI = "wifi-only-upload";
        // If there is new firmware, we can enable showing it to the user as they can always go back
        public const string ENABLE_BETA_FEATURES = "enable-beta-features";
        public const string ENABLE_BETA_FIRMWARE = "enable-beta-firmware";
        // The Timestamp of last LOAD of graph date
        public const string LOAD_TIME = "load-time";
        public const string SYNC_TIME = "sync-time";
        public const string LOAD_UPTODATE = "load-uptodate";
        public const string LOAD_WARNED = "load-warned";
        // Scales are special because you put them down immediately, we cannot reliably determine this time.
        // Therefore this special time stamp rather than weared device.
        public const string SCALES_SKIP_CHECK = "scales-skip-check";

        /// <summary>
        /// The stored key ends in "2", so it is a different entry from one named
        /// "healthkit-settings".
        /// </summary>
        public const string HEALTHKIT_SETTINGS = "healthkit-settings2";

        public const string HIDE_USER_SWITCHING_INFO = "hide-user-switching-info";
        public const string HIDE_CUSTOM_TRACKERS_INFO = "hide-custom-trackers-info";

        public const string VIEWED_DASH_CARER_MESSAGE = "viewed-dash-carer-message";
        public const string VIEWED_DASH_CAREE_MESSAGE = "viewed-dash-caree-message";

        public const string ENV_SITES = "env-site-data";
        public const string ENV_WEATHER = "env-weather";
        public const string ENV_AQI = "env-air-qty";


        // Active default user - there can only be one
        public const string ACTIVE_DEFAULT_USER = "active-user";

        public const string SEEN_MEDICATION_DISCLAIMER = "seen-medication-disclaimer";

        public const string SETTING_CAREPLAN_DATE_STATE = "setting-careplan-date-state";
    }

    /// <summary>
    /// These are the keys of Parameter rows, which carry an Uploaded flag. Renaming a key orphans
    /// values already stored under the old name.
    /// </summary>
    public sealed class ParameterName
    {
        public const string NICKNAME = "user-nickname";
        public const string FIRSTNAME = "user-first-name";
        public const string LASTNAME = "user-last-name";
        public const string NHSNUMBER = "user-nhs-id";
        public const string HOSPITAL_SCH_NUMBER = "user-hospital-num-sch";
        public const string DATEOFBIRTH = "user-dateofbirth";
        public const string GENDER = "user-gender";

        public const string UNITS = "user-units";
        public const string HEIGHT_UNITS = "user-height-units";
        public const string WEIGHT_UNITS = "user-weight-units";
        public const string GLUCOSE_UNITS = "user-glucose-units";
        /// <summary>
        /// The stored key is spelled as shown, so keep it unchanged.
        /// </summary>
        public const string HBA1C_UNITS = "user-hbac1-units";

        public const string DASH_SIMPLE_CONFIG = "user-app-dash-simple";
        public const string DASH_EXPERT_CONFIG = "user-app-dash-expert";
        public const string DASH_ADVANCED_CONFIG = "user-app-dash-advanced";
        /// <summary>
        /// The allowed values are 0 for simple and 1 for advanced.
        /// </summary>
        public const string DASH_SELECTION = "user-app-dash-selection";           // Indicates 0 = simple, 1 = advanced
        public const string DASH_LINK_TRACKER = "user-app-dash-link-record";      // Which tracker we are providing access to
        public const string DASH_LINK_SOURCE = "user-app-dash-link-source";       // Item that allows access to the tracker

        // Whether or not the use is a betatester...
        public const string A84_BETA_TESTER = "user-a84-betatester";

        // Allowed to move from BB2 to BB id's
        public const string BB2_DESIRED_SETTINGS = "user-bb2-settings";
        public const string BB2_WORKING_SETTINGS = "user-bb2-working";

        // Whether we have a light color scheme or not.
        public const string USER_ASTHMA_THEME = "user-asthma-theme";

        public const string USER_ASTHMA_SURVEY_PREFS = "user-asthma-survey-prefs";

        public const string USER_ASTHMA_SINGLETON = "user-asthma-singleton";

        // Asthma App Pin.
        public const string USER_APP_PIN = "user-app-pin";

        // User Address
        public const string USER_POSTCODE = "user-postcode";

        // Asthma App address
        public const string USER_ADDRESS = "user-address";

        // Users Phone number
        public const string USER_PHONE = "user-phone";

        // User's relationship to Account Owner (child, sister, father)
        public const string USER_RELATIONSHIP = "user-relationship";

        // Asthma App Groups
        public const string USER_GROUPS_ACCESS = "user-groups-access";

        // Asthma App Edit Care Plan
        public const string USER_ASTHMA_EDIT_CAREPLAN = "user-asthma-edit-careplan";

        // Asthma Family
        public const string USER_ASTHMA_FAMILY = "user-asthma-family";

        // Next of kin First name
        public const string NEXT_OF_KIN_FIRST_NAME = "user-next-of-kin-first-name";

        // Next of kin Last name
        public const string NEXT_OF_KIN_LAST_NAME = "user-next-of-kin-last-name";

        public const string LAST_NOTIFCATION_READ = "user-last-notification-read";

    }

    public sealed class TrackerValue
    {
        public TrackerValue() { }

        // Each of these values is the scored value of the tracker.

        public enum MEAL_TYPE
        {
            BREAKFAST = 1,
            LUNCH,
            DINNER,
            SNACK,
            ALCOHOL,
            SOFTDRINK
        }

        /// <summary>
        /// PREPRANDIAL is -1 so that only the after-meal states are positive, which is the
        /// BLOOD_GLUCOSE_MEAL_TYPE "count if &gt; 0" rule.
        /// </summary>
        public enum GLUCOSE_MEAL_TYPE
        {
            NONE = 0,    // Unspecified
            PREPRANDIAL = -1,    // Before a meal is taken
            POSTPRANDIAL = 1,    // 0-8 hours
            FASTING = 2     // After 8 hours
        }

        /// <summary>
        /// The values run from 1 for ALERT to 4 for UNRESPONSIVE.
        /// </summary>
        public enum CONSCIOUSNESS
        {
            ALERT = 1,
            VOICE,
            PAIN,
            UNRESPONSIVE
        }
    }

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

        /// <summary>
        /// Code that formats values with ToString must not pass this string as a format, because it
        /// is read as a format pattern rather than returned as is.
        /// </summary>
        public const string YES = "yes"; // CAUTION!  C# ToString("yes") prduces "MM" inappropriately
        public const string NO = "no";
        public const string TRUE = "true";
        public const string FALSE = "false";

        public const string PULSEOX_CHOICE_PULSEOX1 = "pulseox1";
        public const string PULSEOX_CHOICE_PULSEOX2 = "pulseox2";

        public const string BLOODPRESSURE_CHOICE_BLOODPRESSURE1 = "bloodpressure1";
        public const string BLOODPRESSURE_CHOICE_BLOODPRESSURE2 = "bloodpressure2";

        public const string ASTHMA_THEME_0 = "asthma_theme_0";  // The original theme
        public const string ASTHMA_THEME_1 = "asthma_theme_1";
        public const string ASTHMA_THEME_2 = "asthma_theme_2";
        public const string ASTHMA_THEME_3 = "asthma_theme_3";
        public const string ASTHMA_THEME_4 = "asthma_theme_4";
        public const string ASTHMA_THEME_5 = "asthma_theme_5";
        public const string ASTHMA_THEME_6 = "asthma_theme_6";

    }

    /// <summary>
    /// This is serialized as the JSON value of WEIGHT_GOAL. Field names become JSON keys, so do not
    /// rename them.
    /// </summary>
    public class WeightGoalObject
    {
        public double start_weight;
        public double target_weight;
        public double start_bmi;

        // Test for identity
        public bool IsSameAs(WeightGoalObject other)
        {
            if (other == null)
                return false;
            if (start_weight != other.start_weight)
                return false;
            if (target_weight != other.target_weight)
                return false;
            if (start_bmi != other.start_bmi)
                return false;
            return true;
        }
    }

    /// <summary>
    /// This is the JSON value of ASTHMA_OVER12_SURVEY. It has five answers and a stored score.
    /// </summary>
    public class AsthmaOver12SurveyObject
    {
        public int score;        // Score is between 5 and 25 inclusive
        public int q1_answer;        // During the last 4 weeks, how often have your asthma symptoms (wheezing, coughing, shortness of breath, chest tightness or pain) interfered with your day?
        public int q2_answer;        // During the last 4 weeks, how often have you had shortness of breath?
        public int q3_answer;        // During the last 4 weeks, how often did your asthma symptoms wake you up at night or earlier than usual in the morning?
        public int q4_answer;        // During the last 4 weeks, how often have you used your albuterol/levalbuterol (short acting beta-2agonist) inhaler or nebulizer? (Do not include use of these medicines prior to exercise or activity)
        public int q5_answer;        // How would you rate your asthma control during the last 4 weeks?
    }

    /// <summary>
    /// This is the JSON value of ASTHMA_UNDER12_SURVEY. Field names are JSON keys.
    /// </summary>
    public class AsthmaUnder12SurveyObject
    {
        public int score;        // Score is between 0 and 15 inclusive
        public int child_q1_answer;        // Yes or No during the last 4 weeks did tight chest feelings or cough stop you playing with your friends or run as fast as others your age
        public int child_q2_answer;        // Yes or No during the last 4 weeks did your child had troubled sleep because of breathing difficulties, like wheezing
        public int child_q3_answer;        // During the last 4 weeks did your child have to use reliever inhaler
        public int child_q4_answer;
        public int parent_q1_answer;        // Yes or No During the last 4 weeks did asthma stop your child from going to nursery or school
        public int parent_q2_answer;        // Yes or No During the last 4 weeks did asthma stop your child from joining in activities (infants only)
        public int parent_q3_answer;        // Yes or No During the last 4 weeks did your Child finish their sentences during their asthma symptoms
    }

    /// <summary>
    /// This is the JSON value of the prescription trackers. Field names are JSON keys.
    /// </summary>
    public class PrescriptionObject
    {
        public string type;  // Aspirin, Paracetomol, (Venflon...)
        public string name;  // Aspirin Premium
        public string strength;  // 500mg
        public int notify;            // Minutes between notification of taking a dose
        public int usual_total_doses;   // An accrued number that is the usual total amount of doses in any batch. 
        /// <summary>
        /// The schedule guid is derived from this one: "abc" gives "abc-SCHEDULE".
        /// </summary>
        public string guid;           // Prescription Guid  (schedule guid = prescription guid + '-SCHEDULE')
        public List<PrescriptionBatchObject> batches;   // List of batches that have or will be taken
        public PrescriptionScheduleObject schedule_obj;
        public bool completed;
    }

    public class PrescriptionScheduleObject
    {
        public string guid; // GUID
        /// <summary>
        /// Each inner array is a time string followed by an amount string, for example
        /// ["8:00","2"].
        /// </summary>
        public string[][] schedule;  // Multidimensional array of dose times and dose amounts e.g [{"8:00","2"},{"14:00","2"]
        public bool enable_notifications;  // Dictates whether or not we want to enable notificaitons 
    }
}
