/*
 * Holds the fixed text and colours that a health-tracking display draws on. It defines plain
 * string keys for derived trackers; unit, tracker, group and glucose-reading labels; survey,
 * RAG-zone and medication-marker colours; and one method that turns a device source identifier
 * into a display name. Nearly every label is the value Vernacular.Catalog.MarkString returned in a
 * static field initializer, which runs once when its class is first used. GetSourceLabel is the
 * only logic here: it tests a source against prefixes in a fixed order and calls
 * Vernacular.Catalog.GetString on the first match, so its answer is looked up on every call. No
 * type here has instance state, and no call order is required.
 */
using System;
using SelviTro;
using NGraphics;
using Newtonsoft.Json;

namespace Miberio
{
    /// <summary>
    /// Keys declared as const, so the C# compiler copies each value into every assembly that uses
    /// it, and other assemblies see a changed value only after they are rebuilt. None of these go
    /// through the catalog, so their text is the same in every display language. Every key except
    /// MED_BATCH shares its field name with a field in TrackerLabels and TrackerShortLabels.
    /// </summary>
    public sealed class PseudoTrackerName
    {
        /// <summary>
        /// The key keeps a hyphen, while TrackerLabels.BLOOD_PRESSURE reads "Blood Pressure". An
        /// equality test against one string will not match the other.
        /// </summary>
        public const string BLOOD_PRESSURE = "Blood-Pressure";
 
        /// <summary>
        /// For these three the key text equals the English label text in TrackerLabels. The label
        /// field holds the catalog's result, though, while the key is a fixed const.
        /// </summary>
        public const string BMI = "BMI";
        public const string BMR = "BMR";
        public const string RMR = "RMR";

        /// <summary>
        /// The percentage keys are single words with no separator, unlike the hyphenated Med- keys
        /// below.
        /// </summary>
        public const string PERCENT_PEF = "PercentPEF";
        public const string PERCENT_FEV = "PercentFEV";

        public const string INHALER_RELIEVER = "InhalerReliever";
        public const string INHALER_PREVENTER = "InhalerPreventer";

        /// <summary>
        /// This is the only Med- key with no same-named field in either label class.
        /// </summary>
        public const string MED_BATCH = "Med-batch";

        public const string MED_STEROID = "Med-Steroid";
        public const string MED_ANTIBIOTIC = "Med-Antibiotic";
        public const string MED_LTRA = "Med-LTRA";
        public const string MED_BRONCHODILATOR = "Med-Bronchodilator";
        public const string MED_DECONGESTANT = "Med-Decongestant";
        public const string MED_ANTIHISTAMINE = "Med-Antihistamine";
        public const string MED_OTHER = "Med-Other";
    }

    /// <summary>
    /// These fields are public static but not readonly. Each starts as the MarkString result from
    /// the type initializer, and an assignment anywhere in the program changes what every later
    /// reader sees.
    /// </summary>
    public static class UnitLabels
    {
        // Multi-use unit labels
        public static string WEIGHT_LB_SHORT = Vernacular.Catalog.MarkString("lb", "weight unit");
        /// <summary>
        /// Each call passes a short description of meaning as its second argument. The three weight
        /// abbreviations share the description "weight unit".
        /// </summary>
        public static string WEIGHT_KG_SHORT = Vernacular.Catalog.MarkString("kg", "weight unit");
        public static string WEIGHT_STONE_SHORT = Vernacular.Catalog.MarkString("st", "weight unit");

        public static string STEPS = Vernacular.Catalog.MarkString("steps", "a unit step count");
        public static string PUFFS = Vernacular.Catalog.MarkString("puffs", "unit of inhaler use");
        public static string TABLETS = Vernacular.Catalog.MarkString("tablets", "a unit of medication");

        /// <summary>
        /// The two texts differ only by the per-minute suffix. Their descriptions, "volume" and
        /// "flow rate", keep the two entries apart.
        /// </summary>
        public static string LITERS_SHORT = Vernacular.Catalog.MarkString("L", "volume");
        public static string LITERSPERMIN_SHORT = Vernacular.Catalog.MarkString("L/min", "flow rate");

        public static string FEET_SHORT = Vernacular.Catalog.MarkString("ft", "distance unit");
        public static string INCH_SHORT = Vernacular.Catalog.MarkString("in", "distance unit");
        public static string CM_SHORT = Vernacular.Catalog.MarkString("cm", "distance unit");

        /// <summary>
        /// Each temperature symbol is the single Unicode character for degrees Celsius or
        /// Fahrenheit, not a degree sign followed by a letter. The string has length one, and the
        /// font in use must contain that glyph.
        /// </summary>
        public static string TEMP_C_SHORT = Vernacular.Catalog.MarkString("℃", "temperature unit");
        public static string TEMP_F_SHORT = Vernacular.Catalog.MarkString("℉", "temperature unit");

        public static string DISTANCE_MILES = Vernacular.Catalog.MarkString("miles", "distance unit, miles");
        public static string DISTANCE_KM = Vernacular.Catalog.MarkString("km", "distance unit, kilometers");
        public static string ENERGY_KCAL = Vernacular.Catalog.MarkString("kcal", "energy unit");
        public static string TIME_SECONDS = Vernacular.Catalog.MarkString("sec", "time unit, seconds");
        public static string TIME_MINUTES = Vernacular.Catalog.MarkString("min", "time unit, minutes");
        public static string PERCENT = Vernacular.Catalog.MarkString("%", "percentage unit");
        public static string MMHG = Vernacular.Catalog.MarkString("mmHg", "blood pressure unit");
        public static string BPM = Vernacular.Catalog.MarkString("bpm", "pulse unit, beats per minute");
        /// <summary>
        /// This has the same text as BPM, "bpm", and differs only in its description. The two
        /// remain separate fields and can be set independently.
        /// </summary>
        public static string RR_BPM = Vernacular.Catalog.MarkString("bpm", "respiration rate unit, breaths per minute");
        public static string WEIGHT_GRAMS = Vernacular.Catalog.MarkString("g", "grams weight");
        public static string WEIGHT_MICRO_GRAMS = Vernacular.Catalog.MarkString("mcg", "micrograms weight");

        /// <summary>
        /// MMOL_L and MG_DL both carry a blood-glucose description, and MMOL_MOL carries an HbA1c
        /// one. Case matters in these texts: MG_DL ends in lowercase "dl", while MG_L below ends in
        /// uppercase "L".
        /// </summary>
        public static string MMOL_L = Vernacular.Catalog.MarkString("mmol/L", "blood glucose measurement mmol/l");
        public static string MMOL_MOL = Vernacular.Catalog.MarkString("mmol/mol", "HbAc1 measurement mmol/mol");

        public static string MG_DL = Vernacular.Catalog.MarkString("mg/dl", "blood glucose measurement mg/dl");
        /// <summary>
        /// The descriptions tie NG_ML to the Pseudomonas aeruginosa measurement and MG_L to
        /// c-reactive protein, matching the P_AERUGINOSA and C_REACTIVE_PROTEIN fields of
        /// TrackerLabels.
        /// </summary>
        public static string NG_ML = Vernacular.Catalog.MarkString("ng/ml", "Pseudomonas aeruginosa measurement");
        public static string MG_L = Vernacular.Catalog.MarkString("mg/L", "c-reactive protein measurement");
    }

    /// <summary>
    /// MarkString is called here with the text alone and no description. Several values, such as
    /// "Heart Rate" and "Blood Glucose", repeat TrackerLabels text but are separate fields, so
    /// changing one leaves the other as it is.
    /// </summary>
    public static class HealthKitLabel
    {
        // Tracker names as HealthKit identifiers
        public static string SYS = Vernacular.Catalog.MarkString("Systolic Blood Pressure");
        public static string DIA = Vernacular.Catalog.MarkString("Diastolic Blood Pressure");
        public static string WEIGHT = Vernacular.Catalog.MarkString("Body Weight");
        public static string BODY_FAT = Vernacular.Catalog.MarkString("Body Fat");
        public static string BODY_TEMPERATURE = Vernacular.Catalog.MarkString("Body Temperature");
        public static string STEPS = Vernacular.Catalog.MarkString("Step Count");
        public static string PEF = Vernacular.Catalog.MarkString("Peak Flow");
        public static string FEV = Vernacular.Catalog.MarkString("Forced Exhalation Volume");
        /// <summary>
        /// The text uses the Unicode subscript two, not the digit 2. Any code that compares or
        /// searches for this string must use the same character.
        /// </summary>
        public static string OXYGEN = Vernacular.Catalog.MarkString("SpO₂");
        public static string SLEEP_BEDTIME = Vernacular.Catalog.MarkString("Sleep - Time in bed");
        public static string SLEEP_STATUS = Vernacular.Catalog.MarkString("Sleep - Asleep or Awake");
        public static string PULSE = Vernacular.Catalog.MarkString("Heart Rate");
        public static string BLOOD_GLUCOSE_MMOL = Vernacular.Catalog.MarkString("Blood Glucose");
    }

    /// <summary>
    /// Full-length display names. TrackerShortLabels has a field of the same name for each of
    /// these, sometimes with different wording; for example, PEF here reads "Peak Flow" and there
    /// reads "PEF".
    /// </summary>
    public static class TrackerLabels
    {
        // Tracker names
        public static string WEIGHT = Vernacular.Catalog.MarkString("Weight", "a persons weight");

        public static string HEIGHT = Vernacular.Catalog.MarkString("Height", "a persons height");

        public static string STEPS = Vernacular.Catalog.MarkString("Steps", "a persons steps");

        /// <summary>
        /// FEV₁ uses the Unicode subscript one. FEV_TARGET and PERCENT_FEV below repeat that
        /// character, so all three must stay in step if it is changed.
        /// </summary>
        public static string FEV = Vernacular.Catalog.MarkString("FEV₁", "a persons FEV₁");

        /// <summary>
        /// This label spells out "Peak Flow", while PEF_TARGET below uses the abbreviation, as "PEF
        /// Target".
        /// </summary>
        public static string PEF = Vernacular.Catalog.MarkString("Peak Flow", "a persons peak flow");

        public static string BODY_TEMPERATURE = Vernacular.Catalog.MarkString("Body Temperature", "body temperature");

        public static string ROOM_TEMPERATURE = Vernacular.Catalog.MarkString("Room Temperature", "room temperature");

        /// <summary>
        /// The field is named DURATION, but its displayed text is "Active Time". Searching the code
        /// for the displayed words will not find this field name.
        /// </summary>
        public static string DURATION = Vernacular.Catalog.MarkString("Active Time", "a persons active time");

        public static string CALORIES = Vernacular.Catalog.MarkString("Calories Burned", "calories burned via activity");

        public static string DISTANCE = Vernacular.Catalog.MarkString("Distance Walked", "distance travelled");

        public static string FEV_TARGET = Vernacular.Catalog.MarkString("FEV₁ Target", "a persons FEV₁ target");

        public static string PEF_TARGET = Vernacular.Catalog.MarkString("PEF Target", "a persons Peak Flow target");

        public static string STEP_TARGET = Vernacular.Catalog.MarkString("Step Target", "a persons step target");

        public static string WEIGHT_TARGET = Vernacular.Catalog.MarkString("Weight Target", "a persons weight target");

        public static string MUSCLE_MASS = Vernacular.Catalog.MarkString("Muscle Mass", "muscle percentage of body weight");

        public static string BODY_FAT = Vernacular.Catalog.MarkString("Body Fat", "fat percentage of body weight");

        public static string BODY_WATER = Vernacular.Catalog.MarkString("Water", "water percentage of body weight");

        public static string VISCERAL_FAT = Vernacular.Catalog.MarkString("Visceral Fat", "visceral fat percentage of body weight");

        public static string BONE_MASS = Vernacular.Catalog.MarkString("Bone Mass", "bone mass percentage of body weight");

        public static string NECK_SIZE = Vernacular.Catalog.MarkString("Neck Size", "a persons neck size");

        public static string WAIST_HIP = Vernacular.Catalog.MarkString("Waist-hip Ratio", "a persons waist-hip ratio");

        public static string SYS = Vernacular.Catalog.MarkString("Systolic Blood Pressure", "a persons systolic blood pressure");

        public static string DIA = Vernacular.Catalog.MarkString("Diastolic Blood Pressure", "a persons diastolic blood pressure");

        public static string PULSE = Vernacular.Catalog.MarkString("Heart Rate", "a persons heart rate (pulse)");

        public static string OXYGEN = Vernacular.Catalog.MarkString("Oxygen", "a persons oxygen saturation");

        public static string RESP = Vernacular.Catalog.MarkString("Respiration Rate", "a persons respiration rate");

        public static string IRREGULAR_HEARTBEAT = Vernacular.Catalog.MarkString("Irregular Heartbeat", "Whether heartbeat is irregular");

        /// <summary>
        /// The eleven meal labels have exactly the same text and descriptions in
        /// TrackerShortLabels, so a wording change must be made in both classes.
        /// </summary>
        public static string MEAL_FAT = Vernacular.Catalog.MarkString("Fat Intake", "fat consumed");
        public static string MEAL_CALORIES = Vernacular.Catalog.MarkString("Calorie Intake", "calories consumed");
        public static string MEAL_PROTEIN = Vernacular.Catalog.MarkString("Protein Intake", "protein consumed");
        public static string MEAL_SUGAR = Vernacular.Catalog.MarkString("Sugar Intake", "sugar consumed");
        public static string MEAL_SATFAT = Vernacular.Catalog.MarkString("Saturated Fat Intake", "saturated fat consumed");
        public static string MEAL_SALT = Vernacular.Catalog.MarkString("Salt Intake", "salt consumed");
        public static string MEAL_VITAMIN_K = Vernacular.Catalog.MarkString("Vitamin K Intake", "vitamin k consumed");
        public static string MEAL_CARBOHYDRATE = Vernacular.Catalog.MarkString("Carbohydrate Intake", "carbohydrate consumed");
        public static string MEAL_FIBRE = Vernacular.Catalog.MarkString("Fibre Intake", "fibre consumed");
        public static string MEAL_CARBCOUNT = Vernacular.Catalog.MarkString("Carbohydrate Count", "carbohydrate count (diabetes)");
        public static string MEAL_INSULINCOUNT = Vernacular.Catalog.MarkString("Insulin Count", "insulin count (diabetes)");

        /// <summary>
        /// All six sleep labels pass the same description, "Quality of sleep", so only the first
        /// argument tells them apart. TrackerShortLabels words two of them differently: "Not
        /// Asleep" and "Good Sleep".
        /// </summary>
        public static string SLEEP_END_QUALITY = Vernacular.Catalog.MarkString("Sleep Quality", "Quality of sleep");
        public static string SLEEP_END_TOTAL = Vernacular.Catalog.MarkString("Total Sleep", "Quality of sleep");
        public static string SLEEP_END_AWAKE = Vernacular.Catalog.MarkString("Awake", "Quality of sleep");
        public static string SLEEP_END_GOOD = Vernacular.Catalog.MarkString("Deep Sleep", "Quality of sleep");
        public static string SLEEP_END_DISTURBED = Vernacular.Catalog.MarkString("Disturbed Sleep", "Quality of sleep");
        public static string SLEEP_MOVEMENTS = Vernacular.Catalog.MarkString("Sleep Movements", "Quality of sleep");

        public static string WELLNESS = Vernacular.Catalog.MarkString("Wellness", "A persons wellness rating");
        public static string COUGH = Vernacular.Catalog.MarkString("Cough", "A persons cough rating");
        public static string APPETITE = Vernacular.Catalog.MarkString("Appetite", "A persons appetite rating");
        public static string BREATHING = Vernacular.Catalog.MarkString("Breathing", "A persons breathing rating");
        public static string ENERGY = Vernacular.Catalog.MarkString("Energy", "A persons enery rating");
        public static string PAIN_SCORE = Vernacular.Catalog.MarkString("Pain Score", "A persons pain score rating");
        /// <summary>
        /// "O₂" uses the Unicode subscript two, the same character as HealthKitLabel.OXYGEN.
        /// </summary>
        public static string INSPIRED_O2 = Vernacular.Catalog.MarkString("Inspired O₂", "Whether a person took supplementary oxygen");
        public static string CONSCIOUSNESS = Vernacular.Catalog.MarkString("Consciousness", "A persons level of consciousness");

        /// <summary>
        /// Like GlucoseReadingTypeLabels, this is marked with the text only, while its neighbours
        /// also pass a description.
        /// </summary>
        public static string BLOOD_GLUCOSE_MEAL_TYPE = Vernacular.Catalog.MarkString("Glucose Reading Type");
        public static string BLOOD_GLUCOSE_MMOL = Vernacular.Catalog.MarkString("Blood Glucose", "A persons blood glucose measurement");
        public static string BLOOD_KETONE_MMOL = Vernacular.Catalog.MarkString("Blood Ketone", "A persons blood ketone measurement");
        public static string BLOOD_CHOLESTEROL = Vernacular.Catalog.MarkString("Blood Cholesterol", "A persons blood cholesterol measurement");
        /// <summary>
        /// "HbA₁c" uses the subscript one character, unlike the plain "HbAc1" in the description of
        /// UnitLabels.MMOL_MOL.
        /// </summary>
        public static string HBA1C = Vernacular.Catalog.MarkString("HbA₁c", "A persons hba1c measurement");
        /// <summary>
        /// The two labels differ only by the "#1" and "#2" suffix, and their descriptions differ in
        /// the same way.
        /// </summary>
        public static string P_AERUGINOSA1 = Vernacular.Catalog.MarkString("P. Aeruginosa #1", "A persons P. Aeruginosa #1 measurement");
        public static string P_AERUGINOSA2 = Vernacular.Catalog.MarkString("P. Aeruginosa #2", "A persons P. Aeruginosa #2 measurement");
        public static string INR = Vernacular.Catalog.MarkString("INR", "A persons INR measurement");
        public static string C_REACTIVE_PROTEIN = Vernacular.Catalog.MarkString("C-reactive Protein", "A persons c-reactive protein measurement");

        public static string BMI = Vernacular.Catalog.MarkString("BMI", "a persons body mass index");
        public static string BMR = Vernacular.Catalog.MarkString("BMR", "a persons base metabolic rate");
        public static string RMR = Vernacular.Catalog.MarkString("RMR", "a persons resting metabolic rate");
        /// <summary>
        /// This is the displayed form, with a space. PseudoTrackerName.BLOOD_PRESSURE is the
        /// hyphenated key, and the two strings are not equal.
        /// </summary>
        public static string BLOOD_PRESSURE = Vernacular.Catalog.MarkString("Blood Pressure", "Blood Pressure");
        public static string PERCENT_PEF = Vernacular.Catalog.MarkString("Percentage Peak Flow", "a persons peak flow as percentage of target");
        public static string PERCENT_FEV = Vernacular.Catalog.MarkString("Percentage FEV₁", "a persons FEV₁ as percentage of target");
        public static string INHALER_PREVENTER = Vernacular.Catalog.MarkString("Preventer Inhaler", "Puffs of Preventer Inhaler");
        public static string INHALER_RELIEVER = Vernacular.Catalog.MarkString("Reliever Inhaler", "Puffs of Reliever Inhaler");

        /// <summary>
        /// The medication labels pass an empty description. Their text differs from
        /// TrackerShortLabels in places: "LTRAs" here, "LTRA" there.
        /// </summary>
        public static string MED_STEROID = Vernacular.Catalog.MarkString("Steroid", "");
        public static string MED_LTRA = Vernacular.Catalog.MarkString("LTRAs", "");
        public static string MED_ANTIBIOTIC = Vernacular.Catalog.MarkString("Antibiotic", "");
        public static string MED_ANALGESIC = Vernacular.Catalog.MarkString("Analgesic", "");
        public static string MED_ANTIVIRAL = Vernacular.Catalog.MarkString("Antiviral", "");
        public static string MED_BRONCHODILATOR = Vernacular.Catalog.MarkString("Bronchodilator", "");
        public static string MED_DECONGESTANT = Vernacular.Catalog.MarkString("Decongestant", "");
        public static string MED_ANTIHISTAMINE = Vernacular.Catalog.MarkString("Antihistamine", "");
        public static string MED_OTHER = Vernacular.Catalog.MarkString("Other Med.", "");

        /// <summary>
        /// The survey labels describe a result or score. Their short forms below begin "12+",
        /// "&lt;12" and "Daily".
        /// </summary>
        public static string ASTHMA_OVER12_SURVEY = Vernacular.Catalog.MarkString("Asthma Over 12 Survey Result", "The result from taking the over 12 survey for asthma control");
        public static string ASTHMA_UNDER12_SURVEY = Vernacular.Catalog.MarkString("Asthma Under 12 Survey Result", "The result from taking the under 12 survey for asthma control");
        public static string ASTHMA_QUICK_SURVEY = Vernacular.Catalog.MarkString("Daily Asthma Diary", "The score from taking the daily survey for asthma control");
    }

    /// <summary>
    /// Compact counterparts of TrackerLabels. They use the same field names, so a label can be
    /// looked up by the same name in either class, but "short" is not always shorter; MED_OTHER
    /// reads "Other Medication" here against "Other Med." there.
    /// </summary>
    public static class TrackerShortLabels
    {
        // Tracker names
        public static string WEIGHT = Vernacular.Catalog.MarkString("Weight", "a persons weight");

        public static string HEIGHT = Vernacular.Catalog.MarkString("Height", "a persons height");

        public static string STEPS = Vernacular.Catalog.MarkString("Steps", "a persons steps");

        public static string FEV = Vernacular.Catalog.MarkString("FEV₁", "a persons FEV₁");

        /// <summary>
        /// The abbreviation here replaces the "Peak Flow" wording that TrackerLabels.PEF uses.
        /// </summary>
        public static string PEF = Vernacular.Catalog.MarkString("PEF", "a persons Peak Flow");

        public static string BODY_TEMPERATURE = Vernacular.Catalog.MarkString("Body Temp", "body temperature");

        public static string ROOM_TEMPERATURE = Vernacular.Catalog.MarkString("Room Temp", "room temperature");

        public static string DURATION = Vernacular.Catalog.MarkString("Active Time", "a persons active time");

        public static string CALORIES = Vernacular.Catalog.MarkString("Calories", "calories burned via activity");

        public static string DISTANCE = Vernacular.Catalog.MarkString("Distance", "distance travelled");

        public static string MUSCLE_MASS = Vernacular.Catalog.MarkString("Muscle", "muscle percentage of body weight");

        public static string BODY_FAT = Vernacular.Catalog.MarkString("Fat", "fat percentage of body weight");

        public static string NECK_SIZE = Vernacular.Catalog.MarkString("Neck Size", "a persons neck size");

        public static string WAIST_HIP = Vernacular.Catalog.MarkString("Waist-hip Ratio", "a persons waist hip ratio");

        public static string BODY_WATER = Vernacular.Catalog.MarkString("Water", "water percentage of body weight");

        /// <summary>
        /// "Visc" is the only shortened word among the body-composition labels. The others drop
        /// words, for example "Muscle" and "Bone".
        /// </summary>
        public static string VISCERAL_FAT = Vernacular.Catalog.MarkString("Visc Fat", "visceral fat percentage of body weight");

        public static string BONE_MASS = Vernacular.Catalog.MarkString("Bone", "bone mass percentage of body weight");

        public static string SYS = Vernacular.Catalog.MarkString("Sys BP", "a persons systolic blood pressure");

        public static string DIA = Vernacular.Catalog.MarkString("Dia BP", "a persons diastolic blood pressure");

        /// <summary>
        /// "HR" is the two-letter form of "Heart Rate".
        /// </summary>
        public static string PULSE = Vernacular.Catalog.MarkString("HR", "a persons heart rate (pulse)");

        public static string OXYGEN = Vernacular.Catalog.MarkString("Oxygen", "a persons oxygen saturation");

        public static string RESP = Vernacular.Catalog.MarkString("Resp Rate", "a persons respiration rate");

        public static string IRREGULAR_HEARTBEAT = Vernacular.Catalog.MarkString("Irregular Heartbeat", "Whether heartbeat is irregular");

        public static string FEV_TARGET = Vernacular.Catalog.MarkString("FEV₁ Target", "a persons FEV₁ target");

        public static string PEF_TARGET = Vernacular.Catalog.MarkString("PEF Target", "a persons Peak Flow target");

        public static string STEP_TARGET = Vernacular.Catalog.MarkString("Step Target", "a persons step target");

        public static string WEIGHT_TARGET = Vernacular.Catalog.MarkString("Weight Target", "a persons weight target");

        public static string MEAL_FAT = Vernacular.Catalog.MarkString("Fat Intake", "fat consumed");
        public static string MEAL_CALORIES = Vernacular.Catalog.MarkString("Calorie Intake", "calories consumed");
        public static string MEAL_PROTEIN = Vernacular.Catalog.MarkString("Protein Intake", "protein consumed");
        public static string MEAL_SUGAR = Vernacular.Catalog.MarkString("Sugar Intake", "sugar consumed");
        public static string MEAL_SATFAT = Vernacular.Catalog.MarkString("Saturated Fat Intake", "saturated fat consumed");
        public static string MEAL_SALT = Vernacular.Catalog.MarkString("Salt Intake", "salt consumed");
        public static string MEAL_VITAMIN_K = Vernacular.Catalog.MarkString("Vitamin K Intake", "vitamin k consumed");
        public static string MEAL_CARBOHYDRATE = Vernacular.Catalog.MarkString("Carbohydrate Intake", "carbohydrate consumed");
        public static string MEAL_FIBRE = Vernacular.Catalog.MarkString("Fibre Intake", "fibre consumed");
        public static string MEAL_CARBCOUNT = Vernacular.Catalog.MarkString("Carbohydrate Count", "carbohydrate count (diabetes)");
        public static string MEAL_INSULINCOUNT = Vernacular.Catalog.MarkString("Insulin Count", "insulin count (diabetes)");

        public static string SLEEP_END_QUALITY = Vernacular.Catalog.MarkString("Sleep Quality", "Quality of sleep");
        public static string SLEEP_END_TOTAL = Vernacular.Catalog.MarkString("Total Sleep", "Quality of sleep");
        /// <summary>
        /// The wording differs from TrackerLabels, where this field reads "Awake". It is a separate
        /// catalog entry, not a truncation of that one.
        /// </summary>
        public static string SLEEP_END_AWAKE = Vernacular.Catalog.MarkString("Not Asleep", "Quality of sleep");
        public static string SLEEP_END_GOOD = Vernacular.Catalog.MarkString("Good Sleep", "Quality of sleep");
        public static string SLEEP_END_DISTURBED = Vernacular.Catalog.MarkString("Disturbed Sleep", "Quality of sleep");
        public static string SLEEP_MOVEMENTS = Vernacular.Catalog.MarkString("Sleep Movements", "Quality of sleep");

        public static string WELLNESS = Vernacular.Catalog.MarkString("Wellness", "A persons wellness rating");
        public static string COUGH = Vernacular.Catalog.MarkString("Cough", "A persons cough rating");
        public static string APPETITE = Vernacular.Catalog.MarkString("Appetite", "A persons appetite rating");
        public static string BREATHING = Vernacular.Catalog.MarkString("Breathing", "A persons breathing rating");
        public static string ENERGY = Vernacular.Catalog.MarkString("Energy", "A persons enery rating");
        public static string PAIN_SCORE = Vernacular.Catalog.MarkString("Pain Score", "A persons pain score rating");
        public static string INSPIRED_O2 = Vernacular.Catalog.MarkString("Inspired O₂", "Whether a person took supplementary oxygen");
        public static string CONSCIOUSNESS = Vernacular.Catalog.MarkString("Consciousness", "A persons level of consciousness");

        public static string BLOOD_GLUCOSE_MEAL_TYPE = Vernacular.Catalog.MarkString("Glucose Reading Type");
        public static string BLOOD_GLUCOSE_MMOL = Vernacular.Catalog.MarkString("Blood Glucose", "A persons blood glucose measurement");
        public static string BLOOD_KETONE_MMOL = Vernacular.Catalog.MarkString("Blood Ketone", "A persons blood ketone measurement");
        public static string BLOOD_CHOLESTEROL = Vernacular.Catalog.MarkString("Blood Cholesterol", "A persons blood cholesterol measurement");
        public static string HBA1C = Vernacular.Catalog.MarkString("HbA₁c", "A persons hba1c measurement");
        public static string P_AERUGINOSA1 = Vernacular.Catalog.MarkString("P. Aeruginosa #1", "A persons P. Aeruginosa #1 measurement");
        public static string P_AERUGINOSA2 = Vernacular.Catalog.MarkString("P. Aeruginosa #2", "A persons P. Aeruginosa #2 measurement");
        public static string INR = Vernacular.Catalog.MarkString("INR", "A persons INR measurement");
        public static string C_REACTIVE_PROTEIN = Vernacular.Catalog.MarkString("C-reactive Protein", "A persons c-reactive protein measurement");

        public static string BMI = Vernacular.Catalog.MarkString("BMI", "a persons body mass index");
        public static string BMR = Vernacular.Catalog.MarkString("BMR", "a persons base metabolic rate");
        public static string RMR = Vernacular.Catalog.MarkString("RMR", "a persons resting metabolic rate");
        public static string BLOOD_PRESSURE = Vernacular.Catalog.MarkString("Blood Pressure", "Blood Pressure");
        /// <summary>
        /// The percent sign follows the name, so this reads "Peak Flow %" while the full label is
        /// "Percentage Peak Flow".
        /// </summary>
        public static string PERCENT_PEF = Vernacular.Catalog.MarkString("Peak Flow %", "a persons peak flow as percentage of target");
        public static string PERCENT_FEV = Vernacular.Catalog.MarkString("FEV₁ %", "a persons FEV₁ as percentage of target");
        public static string INHALER_PREVENTER = Vernacular.Catalog.MarkString("Preventer", "Puffs of Preventer Inhaler");
        public static string INHALER_RELIEVER = Vernacular.Catalog.MarkString("Reliever", "Puffs of Reliever Inhaler");

        public static string MED_STEROID = Vernacular.Catalog.MarkString("Steroid", "");
        public static string MED_ANTIBIOTIC = Vernacular.Catalog.MarkString("Antibiotic", "");
        /// <summary>
        /// Singular here, while TrackerLabels.MED_LTRA is the plural "LTRAs".
        /// </summary>
        public static string MED_LTRA = Vernacular.Catalog.MarkString("LTRA", "");
        public static string MED_ANALGESIC = Vernacular.Catalog.MarkString("Analgesic", "");
        public static string MED_ANTIVIRAL = Vernacular.Catalog.MarkString("Antiviral", "");
        public static string MED_BRONCHODILATOR = Vernacular.Catalog.MarkString("Bronchodilator", "");
        public static string MED_DECONGESTANT = Vernacular.Catalog.MarkString("Decongestant", "");
        public static string MED_ANTIHISTAMINE = Vernacular.Catalog.MarkString("Antihistamine", "");
        /// <summary>
        /// This is longer than the TrackerLabels text "Other Med.", the reverse of most pairs.
        /// </summary>
        public static string MED_OTHER = Vernacular.Catalog.MarkString("Other Medication", "");

        public static string ASTHMA_OVER12_SURVEY = Vernacular.Catalog.MarkString("12+ Survey Result", "The result from taking the over 12 survey for asthma control");
        /// <summary>
        /// The label starts with a literal "&lt;". Any output format that treats that character as
        /// markup has to escape it.
        /// </summary>
        public static string ASTHMA_UNDER12_SURVEY = Vernacular.Catalog.MarkString("<12 Survey Result", "The result from taking the under 12 survey for asthma control");
        public static string ASTHMA_QUICK_SURVEY = Vernacular.Catalog.MarkString("Daily Survey Score", "The score from taking the daily survey for asthma control");
    }

    /// <summary>
    /// These fields are readonly, unlike the tracker and unit label classes, so their values cannot
    /// change after the type initializer runs.
    /// </summary>
    public static class GlucoseReadingTypeLabels
    {
        public static readonly string NONE = Vernacular.Catalog.MarkString("No Reading Type");
        public static readonly string PREPRANDIAL = Vernacular.Catalog.MarkString("Pre-Prandial");
        public static readonly string POSTPRANDIAL = Vernacular.Catalog.MarkString("Post-Prandial");
        public static readonly string FASTING = Vernacular.Catalog.MarkString("Fasting");
    }

    /// <summary>
    /// Each colour is built once by NGraphics Color.FromBytes from three byte values, each in the
    /// range 0 to 255, with no alpha argument passed.
    /// </summary>
    public static class DataColors
    {
        // Survey color scale
        public static readonly Color SURVEY_GREEN = Color.FromBytes(25, 140, 25);
        public static readonly Color SURVEY_LIGHT_GREEN = Color.FromBytes(169, 201, 54);
        public static readonly Color SURVEY_YELLOW = Color.FromBytes(248, 240, 18);
        public static readonly Color SURVEY_ORANGE = Color.FromBytes(255, 203, 116);
        /// <summary>
        /// SURVEY_RED has the same three bytes as RAG_RED below, and SURVEY_LIGHT_GREEN matches
        /// RAG_GREEN. They are still separate fields, so retuning one scale leaves the other
        /// unchanged.
        /// </summary>
        public static readonly Color SURVEY_RED = Color.FromBytes(255, 51, 54);

        // Centile color scale, fixed RAG colors
        public static readonly Color RAG_RED = Color.FromBytes(255, 51, 54);
        public static readonly Color RAG_GREEN = Color.FromBytes(169, 201, 54);
        public static readonly Color RAG_LIGHT_GREEN = Color.FromBytes(212, 228, 154);
        public static readonly Color RAG_YELLOW = Color.FromBytes(255, 187, 0);
        public static readonly Color RAG_ORANGE = Color.FromBytes(255, 187, 0);

        // Tints of RAG colors
        public static readonly Color ZONE_RED = Color.FromBytes(255, 210, 211);
        /// <summary>
        /// ZONE_RED (255, 210, 211) keeps RAG_RED's full red channel and raises green and blue,
        /// which is why it reads as a pale version of the same hue.
        /// </summary>
        public static readonly Color ZONE_GREEN = Color.FromBytes(233, 241, 203);
        public static readonly Color ZONE_LIGHT_GREEN = Color.FromBytes(246, 249, 234);
        public static readonly Color ZONE_YELLOW = Color.FromBytes(255, 247, 218);
        public static readonly Color ZONE_ORANGE = Color.FromBytes(253, 229, 201);

        // Medication markers
        public static readonly Color MEDDET_STEROID = Color.FromBytes(255, 0, 102);
        public static readonly Color MEDDET_ANTIBIOTIC = Color.FromBytes(153, 51, 153);
        public static readonly Color MEDDET_SURGERY = Color.FromBytes(0, 153, 51);
        /// <summary>
        /// MEDDET_SURGERY (0, 153, 51) and MEDDET_ASTHMAATTACK (67, 119, 51) are both
        /// green-dominant. The two markers differ mainly in brightness and saturation.
        /// </summary>
        public static readonly Color MEDDET_ASTHMAATTACK = Color.FromBytes(67, 119, 51);
        public static readonly Color MEDDET_HOME = Color.FromBytes(255, 255, 0);
        public static readonly Color MEDDET_PHONE = Color.FromBytes(255, 153, 0);
        public static readonly Color MEDDET_HOSPITAL = Color.FromBytes(153, 204, 255);
    }

    public static class SourceLabel
    {
        /// <summary>
        /// Maps a device source identifier to a display name by testing prefixes from top to bottom
        /// and returning on the first match, so a longer prefix must stay above any shorter prefix
        /// it extends. Matching is Ordinal: it is case-sensitive and ignores culture, so
        /// "Pedometer/x" matches nothing and is returned unchanged. A null source throws
        /// NullReferenceException at the first StartsWith, and an empty source matches no prefix
        /// and comes back as an empty string.
        /// </summary>
        public static string GetSourceLabel(string source)
        {
            if (source.StartsWith("glucometer/caresens-dual", StringComparison.Ordinal))
            {
                // Each branch calls GetString when the method runs, so the name returned reflects
                // the catalog at that moment rather than at type initialization.
                return Vernacular.Catalog.GetString("Glucometer");
            }
            else if (source.StartsWith("thermometer", StringComparison.Ordinal))
            {
                return Vernacular.Catalog.GetString("Thermometer");
            }
            else if (source.StartsWith("pedometer/buddyband2", StringComparison.Ordinal))
            {
                // Any source starting "pedometer/buddyband2", for example
                // "pedometer/buddyband2-01", returns here. This test must stay above the
                // "pedometer/buddyband" test below, which that source would also pass and which
                // would answer "BuddyBand".
                return Vernacular.Catalog.GetString("BuddyBand2");
            }
            else if (source.StartsWith("puffclicker/puffclicker1", StringComparison.Ordinal))
            {
                // This prefix shares no start with the others, so its place in the chain does not
                // change any result.
                return Vernacular.Catalog.GetString("PUFFClicker");
            }
            else if (source.StartsWith("pedometer/buddyband", StringComparison.Ordinal))
            {
                // Only "pedometer/buddyband" sources that the buddyband2 test missed reach this
                // branch. For example, "pedometer/buddyband-01" gives "BuddyBand".
                return Vernacular.Catalog.GetString("BuddyBand");
            }
            else if (source.StartsWith("pedometer/personal", StringComparison.Ordinal))
            {
                return Vernacular.Catalog.GetString("Pedometer");
            }
            else if (source.StartsWith("pedometer", StringComparison.Ordinal))
            {
                // This is the fallback for any pedometer source the more specific pedometer
                // prefixes above did not match. For example, "pedometer/other" gives "Pedometer".
                return Vernacular.Catalog.GetString("Pedometer");
            }
            else if (source.StartsWith("app", StringComparison.Ordinal))
            {
                // This is a plain prefix test, so any source whose first three characters are
                // "app" lands here, whatever follows.
                return Vernacular.Catalog.GetString("Manual Entry");
            }
            else if (source.StartsWith("scales/body-analyser", StringComparison.Ordinal))
            {
                return Vernacular.Catalog.GetString("Bluetooth Scales");
            }
            else if (source.StartsWith("pulseox/jumper", StringComparison.Ordinal))
            {
                // "pulseox/jumper-01" stops here with "Pulse Oximeter2". If this test moved below
                // the plain "pulseox" test, that source would get "Pulse Oximeter" instead.
                return Vernacular.Catalog.GetString("Pulse Oximeter2");
            }
            else if (source.StartsWith("pulseox", StringComparison.Ordinal))
            {
                // This catches every other source starting "pulseox" that the jumper test did not
                // take.
                return Vernacular.Catalog.GetString("Pulse Oximeter");
            }
            else if (source.StartsWith("bloodpressure/bloodpressure2", StringComparison.Ordinal))
            {
                // The same ordering rule applies here: "bloodpressure/bloodpressure2-01" must be
                // tested before the plain "bloodpressure" prefix, or it would read "Blood Pressure
                // Monitor".
                return Vernacular.Catalog.GetString("Blood Pressure2");
            }
            else if (source.StartsWith("bloodpressure", StringComparison.Ordinal))
            {
                // This catches any remaining "bloodpressure" source, including
                // "bloodpressure/bloodpressure1".
                return Vernacular.Catalog.GetString("Blood Pressure Monitor");
            }
            // The raw identifier is returned without GetString, so it is never translated. For
            // example, "unknown/device" comes back as "unknown/device".
            return source; // Unrecognised    
        }
    }

    /// <summary>
    /// These group names are readonly. OXYGEN has the same text as TrackerLabels.OXYGEN but is a
    /// separate field and catalog entry.
    /// </summary>
    public static class TrackerGroupLabels
    {
        public static readonly string ACTIVITY = Vernacular.Catalog.MarkString("Activity");
        public static readonly string COMPOSITION = Vernacular.Catalog.MarkString("Body Composition");
        public static readonly string LUNGFUNC = Vernacular.Catalog.MarkString("Lung Function");
        public static readonly string OXYGEN = Vernacular.Catalog.MarkString("Oxygen");
        public static readonly string CARDIOVASCULAR = Vernacular.Catalog.MarkString("Cardiovascular");
        public static readonly string TEMPERATURE = Vernacular.Catalog.MarkString("Temperature");
        public static readonly string BIOMARKERS = Vernacular.Catalog.MarkString("Biomarkers");
        public static readonly string WELLBEING = Vernacular.Catalog.MarkString("Wellbeing");
    }
}
