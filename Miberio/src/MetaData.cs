/*
 * Describes each kind of measurement the app records as a MetaData instance: its key, labels, how
 * a stored number converts for metric, imperial or stone-and-feet display, how it is formatted,
 * which colour band it falls in, which editor edits it and how it maps to HealthKit. ToHumanString
 * asks the data model for the preferred unit system, then either calls a type's own string
 * delegate or runs the matching conversion delegate through FormatValue. ragColor walks the Zones
 * list, first dividing by the latest target value when RelativeToTarget is set. Lookup by key goes
 * through a lazily built dictionary: getInstance creates it under a lock and runs the app's
 * MakeMetaData, while AddMetaData inserts into whatever dictionary the static field holds. The
 * static instances depend on declaration order, and the static constructor completes one link that
 * field initializers cannot make.
 */
using NGraphics;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using SelviTro;

namespace Miberio
{
    /// <summary>
    /// One record per measurement type, with public mutable fields; the shared static instances
    /// below are settings objects whose delegates and flags the instance methods read on every
    /// call. Instance field initializers near the end of the class supply defaults, and the object
    /// initializers here replace them.
    /// </summary>
    public class MetaData
    {
        /// <summary>
        /// Tracker is the dictionary key used by AddMetaData and find_builtin. Lookups use the
        /// dictionary's default string comparison, which is exact and case-sensitive, so these
        /// strings must stay exactly as written. An instance with a null Tracker is never added to
        /// the registry.
        /// </summary>
        public String Tracker;
        public String Label;
        public String ShortLabel;

        public int CustomId;
        public bool IsPseudoTracker;
        public bool IsCustom;
        public bool IsHidden;
        public bool IsEnumeration;
        public bool IsMedication;

		/// <summary>
		/// Key of the tracker whose latest numeric value ragColor fetches when RelativeToTarget is
		/// set and no target is passed in. For WEIGHT it is "Weight-target", the Tracker of
		/// WEIGHT_TARGET.
		/// </summary>
		public String TargetKey;
        /// <summary>
        /// Null unless a type sets it, while AbsMinimum defaults to 0. The percentage types set 100
        /// and VISCERAL_FAT sets 30.
        /// </summary>
        public Double? AbsMaximum;

        public bool AlwaysConstrain;
        public bool HideYAxis;

        /// <summary>
        /// When one of these is set, the matching ToAntiqueString, ToMetricString or
        /// ToImperialString passes it the raw stored value and skips both the conversion delegate
        /// and FormatValue. The delegate therefore has to convert on its own, as
        /// MakeAntiqueWeightString does starting from kilograms.
        /// </summary>
        public Func<double, string> MakeAntiqueString;
        public Func<double, string> MakeMetricString;
        public Func<double, string> MakeImperialString;

        /// <summary>
        /// Makes ragColor classify y divided by the target instead of y. The zones of these types
        /// therefore hold ratios, where 1.0 means on target, rather than measured values.
        /// </summary>
        public bool RelativeToTarget;
        public string PlainIcon;
        public bool IsNotEditedByDefault;
        public bool IsGraphedByDefault;
        public bool IsNeverGraphedByDefault;
		public bool IsNotInManualDataEntry;

        public bool viewingHeightData = false;
        /// <summary>
        /// When non-null, this describes how the value maps to HealthKit; IsHealthKitCompatible
        /// tests only this field.
        /// </summary>
        public HealthKitMeta HealthKit;
        public AgeTrackerMeta AgeMeta;

        /// <summary>
        /// ToHumanString checks this before looking at units, so when it is set it decides the text
        /// in every unit system. CONSCIOUSNESS uses it to turn codes into words.
        /// </summary>
        public Func<Double, String> ToInformString;
        public Func<JsonItem, double[]> JsonToGraphValue;
        public AsthmaInfoObject AsthmaInfo;
        public bool FlagValue;


        
        /// <summary>
        /// Both labels are computed once during static initialization, before any instance below is
        /// built, and MakeYesNoHumanString returns them unchanged.
        /// </summary>
        private static string yesno_yes_ = Vernacular.Catalog.MarkString("Yes", "Yes for Yes/No data");
        private static string yesno_no_ = Vernacular.Catalog.MarkString("No", "No for Yes/No data");

        /// <summary>
        /// Stores kilograms: metric shows the value unchanged, imperial multiplies by 2.20462 (80
        /// kg gives 176.37 lb), and the antique conversion further divides by 14 (12.6). Preferred
        /// units come from the data model's weight setting, so ToHumanString can choose ANTIQUE,
        /// where MakeAntiqueWeightString replaces DbToAntique for display.
        /// </summary>
        public static readonly MetaData WEIGHT = new MetaData
        {
            Tracker = "Weight",
            Label = TrackerLabels.WEIGHT,
            ShortLabel = TrackerShortLabels.WEIGHT,
            TargetKey = "Weight-target",
            ImperialUnits = UnitLabels.WEIGHT_LB_SHORT,
            MetricUnits = UnitLabels.WEIGHT_KG_SHORT,
            AntiqueUnits = UnitLabels.WEIGHT_STONE_SHORT,
            RelativeToTarget = true,
            DbToImperial = v => 2.20462 * v,
            ImperialToDb = v => v / 2.20462,
            DbToAntique = v => (2.20462 * v) / 14,
            AntiqueToDb = v => (v * 14) / 2.20462,
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    // These zones apply to weight divided by the target, because RelativeToTarget
                    // is set. 80 kg against an 80 kg target gives 1.0, which falls in the orange
                    // band from 1.0 to 1.05 because Min is inclusive; 84 kg gives 1.05 and red; 76
                    // kg gives 0.95 and green. The bounds of -1e10 and 1e10 act as open ends.
                    Min = -1e10,
                    Max = 1.0,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.RAG_GREEN,
                },
                new MetaDataZone
                {
                    Min = 1.0,
                    Max = 1.05,
                    Color = DataColors.ZONE_ORANGE,
                    Rag =   DataColors.RAG_ORANGE,
                },
                new MetaDataZone
                {
                    Min = 1.05,
                    Max = 1e10,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                }
            },
            Editor = () => { return new InWeightUnitsEditor(); },
            PlainIcon = "tracker_icon_weight",
            HealthKit = new HealthKitMeta
            {
                Tracker = new HealthKitType{type = HealthKitTypeType.SAMPLE, key = 3 },
                Units = "kg",
                Label = HealthKitLabel.WEIGHT,
            },
            GetPreferredUnits =  arg => arg.WeightUnits(-1L),
            MakeAntiqueString =  MakeAntiqueWeightString,
            IsGraphedByDefault = true,
            AgeMeta = new AgeTrackerMeta {age = 16, age_over_activity = "composition", age_under_activity = "composition-under16"},
        };

        /// <summary>
        /// The target that WEIGHT's TargetKey names, converted exactly like WEIGHT so it shows in
        /// the same units. RelativeToTarget is set, but with no TargetKey and an empty Zones list,
        /// ragColor returns the caller's default colour for it whether or not a target is passed.
        /// </summary>
        public static readonly MetaData WEIGHT_TARGET = new MetaData
        {
            Tracker = "Weight-target",
            Label = TrackerLabels.WEIGHT_TARGET,
            ShortLabel = TrackerShortLabels.WEIGHT_TARGET,
            ImperialUnits = UnitLabels.WEIGHT_LB_SHORT,
            MetricUnits = UnitLabels.WEIGHT_KG_SHORT,
            AntiqueUnits = UnitLabels.WEIGHT_STONE_SHORT,
            RelativeToTarget = true,
            DbToImperial = v => 2.20462 * v,
            ImperialToDb = v => v / 2.20462,
            DbToAntique = v => (2.20462 * v) / 14,
            AntiqueToDb = v => (v * 14) / 2.20462,
            Editor = () => { return new InWeightUnitsEditor(); },
            PlainIcon = "tracker_icon_weight",
            GetPreferredUnits = arg => arg.WeightUnits(-1L),
            MakeAntiqueString = MakeAntiqueWeightString,
            IsNeverGraphedByDefault = true,
            IsNotInManualDataEntry =  true,
        };

        /// <summary>
        /// BMI sets HasEditor to false while Editor keeps its default factory, and it has no units
        /// or conversions of its own. Its zones compare the BMI value directly, because
        /// RelativeToTarget is left false.
        /// </summary>
        public static readonly MetaData BMI = new MetaData
        {
            Tracker = "BMI",
            Label = TrackerLabels.BMI,
            ShortLabel = TrackerShortLabels.BMI,
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    // Absolute bands with an inclusive lower bound: 17.5 is yellow, 18.4 and 22
                    // are green, 25 is orange and 30 is red. Both ends are red, so very low and
                    // very high values get the same colour.
                    Min = -1e10,
                    Max = 17.5,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                },
                new MetaDataZone
                {
                    Min = 17.5,
                    Max =   18.4,
                    Color = DataColors.ZONE_YELLOW,
                    Rag =   DataColors.RAG_YELLOW,
                },
                new MetaDataZone
                {
                    Min = 18.4,
                    Max =   25,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.RAG_GREEN,
                },
                new MetaDataZone
                {
                    Min = 25,
                    Max =   30,
                    Color = DataColors.ZONE_ORANGE,
                    Rag =   DataColors.RAG_ORANGE,
                },
                new MetaDataZone
                {
                    Min = 30,
                    Max = 1e10,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                }
            },
            HasEditor = false,
            PlainIcon = "tracker_icon_bmi",
            IsPseudoTracker = true,
            IsGraphedByDefault = true,
        };

        /// <summary>
        /// Whole-number display (F0) with no unit label, because MetricUnits and ImperialUnits keep
        /// their empty defaults; FormatValue then returns the bare number, so 1650.4 gives "1650".
        /// </summary>
        public static readonly MetaData BMR = new MetaData
        {
            Tracker = "BMR",
            Label = TrackerLabels.BMR,
            ShortLabel = TrackerShortLabels.BMR,
            HasEditor = false,
            PlainIcon = "tracker_icon_bmi",
            IsPseudoTracker = true,
            MetricFormat = "F0",
            ImperialFormat = "F0"
        };

        /// <summary>
        /// Same settings as BMR apart from its key and labels.
        /// </summary>
        public static readonly MetaData RMR = new MetaData
        {
            Tracker = "RMR",
            Label = TrackerLabels.RMR,
            ShortLabel = TrackerShortLabels.RMR,
            HasEditor = false,
            PlainIcon = "tracker_icon_bmi",
            IsPseudoTracker = true,
            MetricFormat = "F0",
            ImperialFormat = "F0"
        };

        /// <summary>
        /// Shown in mmHg in both unit systems through the identity conversions, with a standard
        /// range of 60 to 180. It has no zones, so ragColor returns the default colour.
        /// </summary>
        public static readonly MetaData BLOOD_PRESSURE = new MetaData
        {
            Tracker = "Blood-Pressure",
            Label = TrackerLabels.BLOOD_PRESSURE,
            ShortLabel = TrackerShortLabels.BLOOD_PRESSURE,
            HasEditor = false,
            PlainIcon = "tracker_icon_bmi",
            IsPseudoTracker = true,
            ImperialUnits = UnitLabels.MMHG,
            MetricUnits = UnitLabels.MMHG,
            StdMaximum = 180.0,
            StdMinimum = 60.0,
            MetricFormat = "F0",
            ImperialFormat = "F0",
            IsGraphedByDefault  = true,
        };

        /// <summary>
        /// The percentage types share an identity conversion, the percent label in both systems,
        /// the default F1 format and an AbsMaximum of 100, so 12.34 shows as "12.3" followed by the
        /// translated percent label.
        /// </summary>
        public static readonly MetaData BONE_MASS = new MetaData
        {
            Tracker = "Bone",
            Label = TrackerLabels.BONE_MASS,
            ShortLabel = TrackerShortLabels.BONE_MASS,
            ImperialUnits = UnitLabels.PERCENT,
            MetricUnits = UnitLabels.PERCENT,
            AbsMaximum = 100,
            Editor = () => { return new InPercentEditor(); },
            PlainIcon = "tracker_icon_weight",
        };

        public static readonly MetaData MUSCLE_MASS = new MetaData
        {
            Tracker = "Muscle",
            Label = TrackerLabels.MUSCLE_MASS,
            ShortLabel = TrackerShortLabels.MUSCLE_MASS,
            ImperialUnits = UnitLabels.PERCENT,
            MetricUnits = UnitLabels.PERCENT,
            AbsMaximum = 100,
            Editor = () => { return new InPercentEditor(); },
            PlainIcon = "tracker_icon_weight",
        };

        /// <summary>
        /// HealthKit receives the stored percentage divided by 100 through DbToHk, so 25 becomes
        /// 0.25.
        /// </summary>
        public static readonly MetaData BODY_FAT = new MetaData
        {
            Tracker = "Fat",
            Label = TrackerLabels.BODY_FAT,
            ShortLabel = TrackerShortLabels.BODY_FAT,
            ImperialUnits = UnitLabels.PERCENT,
            MetricUnits = UnitLabels.PERCENT,
            AbsMaximum = 100,
            Editor = () => { return new InPercentEditor(); },
            PlainIcon = "tracker_icon_weight",
            HealthKit = new HealthKitMeta
            {
                Tracker = new HealthKitType{type = HealthKitTypeType.SAMPLE, key = 1 },
                Units = "%",
                DbToHk = v => v / 100.0,
                Label = HealthKitLabel.BODY_FAT,
            },
        };

        public static readonly MetaData BODY_WATER = new MetaData
        {
            Tracker = "Water",
            Label = TrackerLabels.BODY_WATER,
            ShortLabel = TrackerShortLabels.BODY_WATER,
            ImperialUnits = UnitLabels.PERCENT,
            MetricUnits = UnitLabels.PERCENT,
            AbsMaximum = 100,
            Editor = () => { return new InPercentEditor(); },
            PlainIcon = "tracker_icon_weight",
        };

        /// <summary>
        /// A unitless whole-number value shown with F0 and edited by NoUnitEditor, with AbsMaximum
        /// set to 30.
        /// </summary>
        public static readonly MetaData VISCERAL_FAT = new MetaData
        {
            Tracker = "Visc",
            Label = TrackerLabels.VISCERAL_FAT,
            ShortLabel = TrackerShortLabels.VISCERAL_FAT,
            AbsMaximum = 30,
            MetricFormat = "F0",
            ImperialFormat = "F0",
            Editor = () => { return new NoUnitEditor(); },
            PlainIcon = "tracker_icon_weight",
        };

        /// <summary>
        /// Stores centimetres: imperial divides by 2.54 (180 cm gives 70.87 in), and the antique
        /// conversion further divides by 12 (5.91). Display in the antique system goes through
        /// MakeAntiqueHeightString instead. Preferred units come from the data model's height
        /// setting.
        /// </summary>
        public static readonly MetaData HEIGHT = new MetaData
        {
            DbToImperial = v => v / 2.54,
            ImperialToDb = v => v * 2.54,
            DbToAntique = v => (v / 2.54) / 12,
            AntiqueToDb = v => (v * 12) * 2.54,
            Tracker = "Height",
            Label = TrackerLabels.HEIGHT,
            ShortLabel = TrackerShortLabels.HEIGHT,
            ImperialUnits = UnitLabels.INCH_SHORT,
            MetricUnits = UnitLabels.CM_SHORT,
            AntiqueUnits = UnitLabels.FEET_SHORT,
            GetPreferredUnits = arg => arg.HeightUnits(-1L),
            MakeAntiqueString = MakeAntiqueHeightString,
            Editor = () => { return new InHeightUnitsEditor(); },
            IsNotEditedByDefault = true,
            PlainIcon = "tracker_icon_measurement",
            viewingHeightData = true,
        };

        /// <summary>
        /// Kilocalories in both systems with N0, so 2150.2 shows as "2,150" plus the label under a
        /// culture that groups thousands with commas.
        /// </summary>
        public static readonly MetaData CALORIES = new MetaData
        {
            Tracker = "Calories",
            Label = TrackerLabels.CALORIES,
            ShortLabel = TrackerShortLabels.CALORIES,
            IsContinuous = false,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            ImperialUnits = UnitLabels.ENERGY_KCAL,
            MetricUnits = UnitLabels.ENERGY_KCAL,
            Editor = () => { return new InCaloriesEditor(); },
            PlainIcon = "tracker_icon_calories",
        };

        /// <summary>
        /// Puff counts shown with N0. IsPseudoTracker, IsMedication and MedicationType mark it as a
        /// medication entry, and it is kept out of manual data entry.
        /// </summary>
        public static readonly MetaData INHALER_PREVENTER = new MetaData
        {
            Tracker = "InhalerPreventer",
            IsPseudoTracker = true,
            Label = TrackerLabels.INHALER_PREVENTER,
            ShortLabel =  TrackerShortLabels.INHALER_PREVENTER,
            IsContinuous = false,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            ImperialUnits = UnitLabels.PUFFS,
            MetricUnits = UnitLabels.PUFFS,
            Editor = () => { return new InPuffsEditor(); },
            PlainIcon = "tracker_icon_lungs",
            IsGraphable =  true,
            IsMedication = true,
            MedicationType = MedicationTypes.PREVENTER,
			IsNotInManualDataEntry = true,
        };

        /// <summary>
        /// Same as INHALER_PREVENTER apart from its key, labels and MedicationType.
        /// </summary>
        public static readonly MetaData INHALER_RELIEVER = new MetaData
        {
            Tracker = "InhalerReliever",
            IsPseudoTracker = true,
            Label = TrackerLabels.INHALER_RELIEVER,
            ShortLabel = TrackerShortLabels.INHALER_RELIEVER,
            IsContinuous = false,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            ImperialUnits = UnitLabels.PUFFS,
            MetricUnits = UnitLabels.PUFFS,
            Editor = () => { return new InPuffsEditor(); },
            PlainIcon = "tracker_icon_lungs",
            IsGraphable =  true,
            IsMedication = true,
            MedicationType = MedicationTypes.RELIEVER,
			IsNotInManualDataEntry = true,
        };

        /// <summary>
        /// The Med- types share one shape: tablet counts with N0, the InPuffsEditor factory, the
        /// medication icon, IsMedication and IsPseudoTracker set, and their own MedicationType.
        /// They differ only in key, labels and that type.
        /// </summary>
        public static readonly MetaData MED_STEROID = new MetaData
        {
            Tracker = "Med-Steroid",
            IsPseudoTracker = true,
            Label = TrackerLabels.MED_STEROID,
            ShortLabel = TrackerShortLabels.MED_STEROID,
            IsContinuous = false,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            ImperialUnits = UnitLabels.TABLETS,
            MetricUnits = UnitLabels.TABLETS,
            Editor = () => { return new InPuffsEditor(); },
            PlainIcon = "tracker_icon_medication",
            IsGraphable =  true,
            IsMedication = true,
            MedicationType = MedicationTypes.STEROID,
			IsNotInManualDataEntry = true,
        };
    
        public static readonly MetaData MED_LTRA = new MetaData
        {
            Tracker = "Med-LTRA",
            IsPseudoTracker = true,
            Label = TrackerLabels.MED_LTRA,
            ShortLabel = TrackerShortLabels.MED_LTRA,
            IsContinuous = false,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            ImperialUnits = UnitLabels.TABLETS,
            MetricUnits = UnitLabels.TABLETS,
            Editor = () => { return new InPuffsEditor(); },
            PlainIcon = "tracker_icon_medication",
            IsGraphable =  true,
            IsMedication = true,
            MedicationType = MedicationTypes.LTRA,
			IsNotInManualDataEntry = true,
        };
    
        public static readonly MetaData MED_ANTIBIOTIC = new MetaData
        {
            Tracker = "Med-Antibiotic",
            IsPseudoTracker = true,
            Label = TrackerLabels.MED_ANTIBIOTIC,
            ShortLabel = TrackerShortLabels.MED_ANTIBIOTIC,
            IsContinuous = false,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            ImperialUnits = UnitLabels.TABLETS,
            MetricUnits = UnitLabels.TABLETS,
            Editor = () => { return new InPuffsEditor(); },
            PlainIcon = "tracker_icon_medication",
            IsGraphable =  true,
            IsMedication = true,
            MedicationType = MedicationTypes.ANTIBIOTIC,
			IsNotInManualDataEntry = true,
        };

    
        public static readonly MetaData MED_BRONCHODILATOR = new MetaData
        {
            Tracker = "Med-Bronchodilator",
            IsPseudoTracker = true,
            Label = TrackerLabels.MED_BRONCHODILATOR,
            ShortLabel = TrackerShortLabels.MED_BRONCHODILATOR,
            IsContinuous = false,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            ImperialUnits = UnitLabels.TABLETS,
            MetricUnits = UnitLabels.TABLETS,
            Editor = () => { return new InPuffsEditor(); },
            PlainIcon = "tracker_icon_medication",
            IsGraphable =  true,
            IsMedication = true,
            MedicationType = MedicationTypes.BRONCHODILATOR,
			IsNotInManualDataEntry = true,
        };
    
        public static readonly MetaData MED_DECONGESTANT = new MetaData
        {
            Tracker = "Med-Decongestant",
            IsPseudoTracker = true,
            Label = TrackerLabels.MED_DECONGESTANT,
            ShortLabel = TrackerShortLabels.MED_DECONGESTANT,
            IsContinuous = false,
			MetricFormat = "N0",
			ImperialFormat = "N0",
			ImperialUnits = UnitLabels.TABLETS,
			MetricUnits = UnitLabels.TABLETS,
            Editor = () => { return new InPuffsEditor(); },
            PlainIcon = "tracker_icon_medication",
            IsGraphable =  true,
            IsMedication = true,
            MedicationType = MedicationTypes.DECONGESTANT,
			IsNotInManualDataEntry = true,
        };
    
        public static readonly MetaData MED_ANTIHISTAMINE = new MetaData
        {
            Tracker = "Med-Antihistamine",
            IsPseudoTracker = true,
            Label = TrackerLabels.MED_ANTIHISTAMINE,
            ShortLabel = TrackerShortLabels.MED_ANTIHISTAMINE,
            IsContinuous = false,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            ImperialUnits = UnitLabels.TABLETS,
            MetricUnits = UnitLabels.TABLETS,
            Editor = () => { return new InPuffsEditor(); },
            PlainIcon = "tracker_icon_medication",
            IsGraphable =  true,
            IsMedication = true,
            MedicationType = MedicationTypes.ANTIHISTAMINE,
			IsNotInManualDataEntry = true,
        };
    
        /// <summary>
        /// Same shape as the other Med- types, with MedicationType OTHER.
        /// </summary>
        public static readonly MetaData MED_OTHER = new MetaData
        {
            Tracker = "Med-Other",
            IsPseudoTracker = true,
            Label = TrackerLabels.MED_OTHER,
            ShortLabel = TrackerShortLabels.MED_OTHER,
            IsContinuous = false,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            ImperialUnits = UnitLabels.TABLETS,
            MetricUnits = UnitLabels.TABLETS,
            Editor = () => { return new InPuffsEditor(); },
            PlainIcon = "tracker_icon_medication",
            IsGraphable =  true,
            IsMedication = true,
            MedicationType = MedicationTypes.OTHER,
			IsNotInManualDataEntry = true,
        };

        /// <summary>
        /// Survey score whose zones and three string delegates use the same bands, so the colour
        /// and the words for a score agree in every unit system. HasEditor is false, the Y axis is
        /// hidden, and the standard range is 0 to 20.
        /// </summary>
        public static readonly MetaData ASTHMA_OVER12_SURVEY = new MetaData
        {
            Tracker = "Asthma-Over12-Survey",
            Label = TrackerLabels.ASTHMA_OVER12_SURVEY,
            ShortLabel = TrackerShortLabels.ASTHMA_OVER12_SURVEY,
            IsContinuous = true,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    // Absolute score bands with red at the low end: 3.9 is red, 4 is orange, 12 is
                    // light green and 16 is green. These zones take their Rag colours from the
                    // SURVEY_ set.
                    Min = -1e10,
                    Max = 4,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.SURVEY_RED,
                },
                new MetaDataZone
                {
                    Min = 4,
                    Max = 8,
                    Color = DataColors.ZONE_ORANGE,
                    Rag =   DataColors.SURVEY_ORANGE,
                },
                new MetaDataZone
                {
                    Min = 8,
                    Max =   12,
                    Color = DataColors.ZONE_YELLOW,
                    Rag =   DataColors.SURVEY_YELLOW,
                },
                new MetaDataZone
                {
                    Min = 12,
                    Max =  16,
                    Color = DataColors.ZONE_LIGHT_GREEN,
                    Rag =   DataColors.SURVEY_LIGHT_GREEN,
                },
                new MetaDataZone
                {
                    Min = 16,
                    Max = 1e10,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.SURVEY_GREEN,
                }
            },
            MakeMetricString = MakeOver12SurveyHumanString,
            MakeImperialString = MakeOver12SurveyHumanString,
            MakeAntiqueString = MakeOver12SurveyHumanString,
            PlainIcon = "tracker_icon_lungs",
            StdMaximum = 20.0,
            StdMinimum  = 0.0,
            IsNotInManualDataEntry  = true,
            HideYAxis = true,
            HasEditor = false,
        };

        /// <summary>
        /// Same arrangement as the over-12 survey, with bands spaced 5.6 apart and a standard range
        /// of 0 to 28.
        /// </summary>
        public static readonly MetaData ASTHMA_UNDER12_SURVEY = new MetaData
        {
            Tracker = "Asthma-Under12-Survey",
            Label = TrackerLabels.ASTHMA_UNDER12_SURVEY,
            ShortLabel = TrackerShortLabels.ASTHMA_UNDER12_SURVEY,
            IsContinuous = true,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            PlainIcon = "tracker_icon_lungs",
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    // The bounds at 5.6, 11.2, 16.8 and 22.4 match MakeUnder12SurveyHumanString,
                    // so 11.2 is yellow here and "Ok" there, and 22.4 is green and "Really good".
                    Min = -1e10,
                    Max = 5.6,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.SURVEY_RED,
                },
                new MetaDataZone
                {
                    Min = 5.6,
                    Max = 11.2,
                    Color = DataColors.ZONE_ORANGE,
                    Rag =   DataColors.SURVEY_ORANGE,
                },
                new MetaDataZone
                {
                    Min = 11.2,
                    Max =   16.8,
                    Color = DataColors.ZONE_YELLOW,
                    Rag =   DataColors.SURVEY_YELLOW,
                },
                new MetaDataZone
                {
                    Min = 16.8,
                    Max =  22.4,
                    Color = DataColors.ZONE_LIGHT_GREEN,
                    Rag =   DataColors.SURVEY_LIGHT_GREEN,
                },
                new MetaDataZone
                {
                    Min = 22.4,
                    Max = 1e10,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.SURVEY_GREEN,
                }
            },
            MakeMetricString = MakeUnder12SurveyHumanString,
            MakeImperialString = MakeUnder12SurveyHumanString,
            MakeAntiqueString = MakeUnder12SurveyHumanString,
            StdMaximum = 28.0,
            StdMinimum  = 0.0,
            IsNotInManualDataEntry  = true,
            HideYAxis = true,
            HasEditor = false,
        };

        /// <summary>
        /// Two bands and no string delegates, so ToHumanString shows the number formatted with N0
        /// and no unit label. IsNeverGraphedByDefault is set.
        /// </summary>
        public static readonly MetaData ASTHMA_QUICK_SURVEY = new MetaData
        {
            Tracker = "Asthma-Quick-Survey",
            Label = TrackerLabels.ASTHMA_QUICK_SURVEY,
            ShortLabel = TrackerShortLabels.ASTHMA_QUICK_SURVEY,
            IsContinuous = true,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            PlainIcon = "tracker_icon_lungs",
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    // A score below 20 is red; 20 and above is green.
                    Min = -1e10,
                    Max = 20,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                },
                new MetaDataZone
                {
                    Min = 20,
                    Max = 1e10,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.RAG_GREEN,
                }
            },
            StdMaximum = 25.0,
            StdMinimum  = 0.0,
            IsNeverGraphedByDefault = true,
            IsNotInManualDataEntry = true,
        };

        /// <summary>
        /// Stores seconds: both unit systems divide by 60 to show minutes, so 1800 shows as "30"
        /// with the minutes label, and MetricToDb and ImperialToDb multiply back.
        /// </summary>
        public static readonly MetaData DURATION = new MetaData
        {
            Tracker = "Duration",
            Label = TrackerLabels.DURATION,
            ShortLabel = TrackerShortLabels.DURATION,
            IsContinuous = false,
			MetricFormat = "N0",
			ImperialFormat = "N0",
            DbToImperial = v => v / 60.0,
            ImperialToDb = v => v * 60.0,
            DbToMetric = v => v / 60.0,
            MetricToDb = v => v * 60.0,
            ImperialUnits = UnitLabels.TIME_MINUTES,
            MetricUnits = UnitLabels.TIME_MINUTES,
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    // ragColor compares y exactly as the caller passes it, with no unit
                    // conversion, so these bounds at 30 and 60 apply to whatever value is handed
                    // in: 45 is orange and 60 is green.
                    Min = -1e10,
                    Max = 30.0,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                },
                new MetaDataZone
                {
                    Min = 30.0,
                    Max =   60.0,
                    Color = DataColors.ZONE_ORANGE,
                    Rag =   DataColors.RAG_ORANGE,
                },
                new MetaDataZone
                {
                    Min = 60.0,
                    Max =   1e10,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.RAG_GREEN ,
                }
            },
            Editor = () => { return new InMinutesEditor(); },
            PlainIcon = "tracker_icon_duration",
        };

        /// <summary>
        /// Step counts with no unit label, so 12345 shows as "12,345" under an English culture. The
        /// zones are ratios to the latest "Step-target" value, which is the Tracker of STEP_TARGET.
        /// </summary>
        public static readonly MetaData STEPS = new MetaData
        {
            Tracker = "Steps",
            Label = TrackerLabels.STEPS,
            ShortLabel = TrackerShortLabels.STEPS,
            TargetKey = "Step-target",
            IsContinuous = false,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            ImperialUnits = "",
            MetricUnits = "",
            RelativeToTarget = true,
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    // Listed from the top band down. The order does not matter, because the ranges
                    // do not overlap and ragColor returns the first match. 10000 steps against a
                    // 10000 target gives 1.0 and green, 6000 gives 0.6 and orange, and 4000 gives
                    // 0.4 and red.
                    Min = 1.0,
                    Max = 1e10,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.RAG_GREEN,
                },
                new MetaDataZone
                {
                    Min = 0.5,
                    Max = 1.0,
                    Color = DataColors.ZONE_ORANGE,
                    Rag =   DataColors.RAG_ORANGE,
                },
                new MetaDataZone
                {
                    Min = -1e10,
                    Max = 0.5,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                }
            },
            Editor = () => { return new InStepsEditor(); },
            PlainIcon = "tracker_icon_steps",
            HealthKit = new HealthKitMeta
            {
                Tracker = new HealthKitType{type = HealthKitTypeType.SAMPLE, key = 6 },
                Units = "count",
                Label = HealthKitLabel.STEPS,
            },
            IsGraphedByDefault = true,
        };

   
        /// <summary>
        /// Created before SLEEP_MOVEMENTS so that instance can take the list while it is still
        /// empty. SLEEP_END_QUALITY is declared later and itself refers to SLEEP_MOVEMENTS, so it
        /// cannot go into the list here; the static constructor adds it instead.
        /// </summary>
        private static readonly List<MetaData> sleepMovementsLinkedTypes_ = new List<MetaData>();

        /// <summary>
        /// Movement counts map to HealthKit through MovementsToHealthKitSleepAwake, which turns 8
        /// or more into 2.0 and anything lower into 1.0. The type is not graphable and is kept out
        /// of manual data entry.
        /// </summary>
        public static readonly MetaData SLEEP_MOVEMENTS = new MetaData
        {
            Tracker = "Sleep",
            Label = TrackerLabels.SLEEP_MOVEMENTS,
            ShortLabel = TrackerShortLabels.SLEEP_MOVEMENTS,
            IsContinuous = false,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            ImperialUnits = "",
            MetricUnits = "",
            RelativeToTarget = false,
            HealthKit = new HealthKitMeta
            {
                Tracker = new HealthKitType{type = HealthKitTypeType.CATEGORY, key = 0 },
                DbToHk = MovementsToHealthKitSleepAwake,
                Label = HealthKitLabel.SLEEP_STATUS,
                DeferDisplay = true,
                LinkedTypes = sleepMovementsLinkedTypes_,
            },
            IsGraphable = false,
            PlainIcon = "tracker_icon_sleep_time",
            IsNotInManualDataEntry = true,
        };

        /// <summary>
        /// The target that STEPS divides by: counts shown with N0 and no unit label, never graphed
        /// by default and kept out of manual data entry.
        /// </summary>
        public static readonly MetaData STEP_TARGET = new MetaData
        {
            Tracker = "Step-target",
            Label = TrackerLabels.STEP_TARGET,
            ShortLabel = TrackerShortLabels.STEP_TARGET,
            IsContinuous = false,
			MetricFormat = "N0",
			ImperialFormat = "N0",
			ImperialUnits = "",
			MetricUnits = "",
            Editor = () => { return new InStepsEditor(); },
            PlainIcon = "tracker_icon_steps",
            IsNeverGraphedByDefault = true,
			IsNotInManualDataEntry  = true,
        };


        /// <summary>
        /// The gram-based meal nutrient types share the F1 format and the InGramsEditor factory, so
        /// 12.34 shows as "12.3" followed by the grams label.
        /// </summary>
        public static readonly MetaData MEAL_FAT = new MetaData
        {
            Tracker = "Meal-Fat",
            Label = TrackerLabels.MEAL_FAT,
            ShortLabel = TrackerShortLabels.MEAL_FAT,
            IsContinuous = false,
            MetricFormat = "F1",
            ImperialFormat = "F1",
            ImperialUnits = UnitLabels.WEIGHT_GRAMS,
            MetricUnits = UnitLabels.WEIGHT_GRAMS,
            Editor = () => { return new InGramsEditor(); },
			IsNotInManualDataEntry  = true,
        };
    
        /// <summary>
        /// Unlike the gram types, this sets no Editor, so the default NoUnitEditor factory applies.
        /// </summary>
        public static readonly MetaData MEAL_CALORIES = new MetaData
        {
            Tracker = "Meal-Calories",
            Label = TrackerLabels.MEAL_CALORIES,
            ShortLabel = TrackerShortLabels.MEAL_CALORIES,
            IsContinuous = false,
			MetricFormat = "N0",
			ImperialFormat = "N0",
            ImperialUnits = UnitLabels.ENERGY_KCAL,
            MetricUnits = UnitLabels.ENERGY_KCAL,
			IsNotInManualDataEntry  = true,
        };
    
        /// <summary>
        /// Micrograms shown with N0. No Editor is set, so the default factory applies.
        /// </summary>
        public static readonly MetaData MEAL_VITAMIN_K = new MetaData
        {
            Tracker = "Meal-Vitamin-K",
            Label = TrackerLabels.MEAL_VITAMIN_K,
            ShortLabel = TrackerShortLabels.MEAL_VITAMIN_K,
            IsContinuous = false,
			MetricFormat = "N0",
			ImperialFormat = "N0",
            ImperialUnits = UnitLabels.WEIGHT_MICRO_GRAMS,
            MetricUnits = UnitLabels.WEIGHT_MICRO_GRAMS,
            PlainIcon = "tracker_icon_bmi",
			IsNotInManualDataEntry  = true,
        };
    
        public static readonly MetaData MEAL_PROTEIN = new MetaData
        {
            Tracker = "Meal-Protein",
            Label = TrackerLabels.MEAL_PROTEIN,
            ShortLabel = TrackerShortLabels.MEAL_PROTEIN,
            IsContinuous = false,
            MetricFormat = "F1",
            ImperialFormat = "F1",
            ImperialUnits = UnitLabels.WEIGHT_GRAMS,
            MetricUnits = UnitLabels.WEIGHT_GRAMS,
            Editor = () => { return new InGramsEditor(); },
			IsNotInManualDataEntry  = true,
        };
    
        public static readonly MetaData MEAL_SUGAR = new MetaData
        {
            Tracker = "Meal-Sugar",
            Label = TrackerLabels.MEAL_SUGAR,
            ShortLabel = TrackerShortLabels.MEAL_SUGAR,
            IsContinuous = false,
            MetricFormat = "F1",
            ImperialFormat = "F1",
            ImperialUnits = UnitLabels.WEIGHT_GRAMS,
            MetricUnits = UnitLabels.WEIGHT_GRAMS,
            Editor = () => { return new InGramsEditor(); },
			IsNotInManualDataEntry  = true,
        };
    
        public static readonly MetaData MEAL_SALT = new MetaData
        {
            Tracker = "Meal-Salt",
            Label = TrackerLabels.MEAL_SALT,
            ShortLabel = TrackerShortLabels.MEAL_SALT,
            IsContinuous = false,
            MetricFormat = "F1",
            ImperialFormat = "F1",
            ImperialUnits = UnitLabels.WEIGHT_GRAMS,
            MetricUnits = UnitLabels.WEIGHT_GRAMS,
            Editor = () => { return new InGramsEditor(); },
			IsNotInManualDataEntry  = true,
        };
    
        public static readonly MetaData MEAL_CARBOHYDRATE = new MetaData
        {
            Tracker = "Meal-Carbohydrate",
            Label = TrackerLabels.MEAL_CARBOHYDRATE,
            ShortLabel =  TrackerShortLabels.MEAL_CARBOHYDRATE,
            IsContinuous = false,
            MetricFormat = "F1",
            ImperialFormat = "F1",
            ImperialUnits = UnitLabels.WEIGHT_GRAMS,
            MetricUnits = UnitLabels.WEIGHT_GRAMS,
            Editor = () => { return new InGramsEditor(); },
			IsNotInManualDataEntry  = true,
        };
    
        public static readonly MetaData MEAL_FIBRE = new MetaData
        {
            Tracker = "Meal-Fibre",
            Label = TrackerLabels.MEAL_FIBRE,
            ShortLabel = TrackerShortLabels.MEAL_FIBRE,
            IsContinuous = false,
			MetricFormat = "F1",
			ImperialFormat = "F1",
            ImperialUnits = UnitLabels.WEIGHT_GRAMS,
            MetricUnits = UnitLabels.WEIGHT_GRAMS,
            Editor = () => { return new InGramsEditor(); },
			IsNotInManualDataEntry  = true,
        };

        /// <summary>
        /// Stores metres: metric divides by 1000 for kilometres and imperial divides by 1609.34 for
        /// miles. With the default F1 format, 5000 shows as "5.0" km or "3.1" miles.
        /// </summary>
        public static readonly MetaData DISTANCE = new MetaData
        {
            Tracker = "Distance",
            Label = TrackerLabels.DISTANCE,
            ShortLabel = TrackerShortLabels.DISTANCE,
            IsContinuous = false,
            ImperialUnits = UnitLabels.DISTANCE_MILES,
            MetricUnits =  UnitLabels.DISTANCE_KM,
            DbToImperial = d => d / 1609.34,
            ImperialToDb = d => d * 1609.34,
            DbToMetric = d => d / 1000.0,
            MetricToDb = d => d * 1000.0,
            Editor = () => { return new InDistanceUnitsEditor(); },
            PlainIcon = "tracker_icon_steps",
        };

        /// <summary>
        /// Litres per minute in both systems, shown as whole numbers. The zones are ratios to the
        /// latest "Pef-target" value, which is the Tracker of PEF_TARGET.
        /// </summary>
        public static readonly MetaData PEF = new MetaData
        {
            Tracker = "Peak-Flow",
            Label = TrackerLabels.PEF,
            ShortLabel = TrackerShortLabels.PEF,
            TargetKey = "Pef-target",
            MetricFormat = "F0",
            ImperialFormat = "F0",
            ImperialUnits = UnitLabels.LITERSPERMIN_SHORT,
            MetricUnits = UnitLabels.LITERSPERMIN_SHORT,
            Editor = () => { return new InLitresPerMinEditor(); },
            RelativeToTarget = true,
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    // 400 against a 500 target gives 0.8, which is green because Min is inclusive;
                    // 300 gives 0.6 and yellow; 200 gives 0.4 and red.
                    Min = -1e10,
                    Max = 0.5,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                },
                new MetaDataZone
                {
                    Min = 0.5,
                    Max = 0.8,
                    Color = DataColors.ZONE_YELLOW,
                    Rag =   DataColors.RAG_YELLOW,
                },
                new MetaDataZone
                {
                    Min = 0.8,
                    Max = 1e10,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.RAG_GREEN,
                }
            },
            PlainIcon = "tracker_icon_peak_flow",
            HealthKit = new HealthKitMeta
            {
                Tracker = new HealthKitType{type = HealthKitTypeType.SAMPLE, key = 21 },
                Units = "L/min",
                Label = HealthKitLabel.PEF,
            },
            IsGraphedByDefault = true,
            StdMaximum = 750.0,
            StdMinimum = 100.0,
        };

        /// <summary>
        /// Litres shown with two decimals. The zones are ratios to the latest "Fev1-target" value,
        /// which is the Tracker of FEV_TARGET.
        /// </summary>
        public static readonly MetaData FEV = new MetaData
        {
            Tracker = "Forced-Exhalation-Volume",
            Label = TrackerLabels.FEV,
            ShortLabel = TrackerShortLabels.FEV,
            TargetKey = "Fev1-target",
            MetricFormat = "F2",
            ImperialFormat = "F2",
            ImperialUnits = UnitLabels.LITERS_SHORT,
            MetricUnits = UnitLabels.LITERS_SHORT,
            Editor = () => { return new InLitresEditor(); },
            RelativeToTarget = true,
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    // Four bands split at 0.4, 0.6 and 0.8: a reading of 2.1 against a 3.0 target
                    // gives 0.7, which is yellow.
                    Min = -1e10,
                    Max = 0.4,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                },
                new MetaDataZone
                {
                    Min = 0.4,
                    Max = 0.6,
                    Color = DataColors.ZONE_ORANGE,
                    Rag =   DataColors.RAG_ORANGE,
                },
                new MetaDataZone
                {
                    Min = 0.6,
                    Max = 0.8,
                    Color = DataColors.ZONE_YELLOW,
                    Rag =   DataColors.RAG_YELLOW,
                },
                new MetaDataZone
                {
                    Min = 0.8,
                    Max = 1e10,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.RAG_GREEN,
                }
            },
            PlainIcon = "tracker_icon_peak_flow",
            HealthKit = new HealthKitMeta
            {
                Tracker = new HealthKitType{type = HealthKitTypeType.SAMPLE, key = 20 },
                Units = "L",
                Label = HealthKitLabel.FEV,
            },
            IsGraphedByDefault = true,
            StdMaximum = 5.0,
            StdMinimum = 0.0,
        };

        /// <summary>
        /// FVC (forced vital capacity) in litres, as the spirometer saves it; it has no target or zones.
        /// </summary>
        public static readonly MetaData FVC = new MetaData
        {
            Tracker = "FVC",
            Label = Vernacular.Catalog.MarkString("Forced Vital Capacity"),
            ShortLabel = Vernacular.Catalog.MarkString("FVC", "a persons FVC"),
            MetricFormat = "F2",
            ImperialFormat = "F2",
            ImperialUnits = UnitLabels.LITERS_SHORT,
            MetricUnits = UnitLabels.LITERS_SHORT,
            Editor = () => { return new InLitresEditor(); },
            PlainIcon = "tracker_icon_peak_flow",
            StdMaximum = 5.0,
            StdMinimum = 0.0,
        };

        /// <summary>
        /// Holds the PEF target with the same format, units and editor as PEF, and is never graphed
        /// by default.
        /// </summary>
        public static readonly MetaData PEF_TARGET = new MetaData
        {
            Tracker = "Pef-target",
            Label = TrackerLabels.PEF_TARGET,
            ShortLabel = TrackerShortLabels.PEF_TARGET,
            MetricFormat = "F0",
            ImperialFormat = "F0",
            ImperialUnits = UnitLabels.LITERSPERMIN_SHORT,
            MetricUnits = UnitLabels.LITERSPERMIN_SHORT,
            Editor = () => { return new InLitresPerMinEditor(); },
            PlainIcon = "tracker_icon_peak_flow",
            IsNeverGraphedByDefault = true,
        };

        /// <summary>
        /// Holds the FEV target with the same format, units and editor as FEV.
        /// </summary>
        public static readonly MetaData FEV_TARGET = new MetaData
        {
            Tracker = "Fev1-target",
            Label = TrackerLabels.FEV_TARGET,
            ShortLabel = TrackerShortLabels.FEV_TARGET,
            MetricFormat = "F2",
            ImperialFormat = "F2",
            ImperialUnits = UnitLabels.LITERS_SHORT,
            MetricUnits = UnitLabels.LITERS_SHORT,
            Editor = () => { return new InLitresEditor(); },
            PlainIcon = "tracker_icon_peak_flow",
            IsNeverGraphedByDefault = true,
        };

        /// <summary>
        /// A derived percentage with no editor. Its zones compare the percentage itself, not a
        /// ratio, because RelativeToTarget is left false: 79.9 is yellow and 80 is green. The
        /// bounds at 50 and 80 equal PEF's ratio bounds times 100.
        /// </summary>
        public static readonly MetaData PERCENT_PEF = new MetaData
        {
            Tracker = "PercentPEF",
            Label = TrackerLabels.PERCENT_PEF,
            ShortLabel = TrackerShortLabels.PERCENT_PEF,
            HasEditor = false,
            PlainIcon = "tracker_icon_peak_flow",
            IsPseudoTracker = true,
            MetricFormat = "F1",
            ImperialFormat = "F1",
            ImperialUnits = UnitLabels.PERCENT,
            MetricUnits = UnitLabels.PERCENT,
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    Min = -1e10,
                    Max = 50.0,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                },
                new MetaDataZone
                {
                    Min = 50.0,
                    Max = 80.0,
                    Color = DataColors.ZONE_YELLOW,
                    Rag =   DataColors.RAG_YELLOW,
                },
                new MetaDataZone
                {
                    Min = 80.0,
                    Max = 1e10,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.RAG_GREEN,
                }
            },
            StdMaximum = 130.0,
            StdMinimum = 20.0,
        };

        /// <summary>
        /// Same as PERCENT_PEF, with four bands at FEV's ratio bounds times 100.
        /// </summary>
        public static readonly MetaData PERCENT_FEV = new MetaData
        {
            Tracker = "PercentFEV",
            Label = TrackerLabels.PERCENT_FEV,
            ShortLabel = TrackerShortLabels.PERCENT_FEV,
            HasEditor = false,
            PlainIcon = "tracker_icon_peak_flow",
            IsPseudoTracker = true,
            MetricFormat = "F1",
            ImperialFormat = "F1",
            ImperialUnits = UnitLabels.PERCENT,
            MetricUnits = UnitLabels.PERCENT,
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    Min = -1e10,
                    Max = 40.0,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                },
                new MetaDataZone
                {
                    Min = 40.0,
                    Max = 60.0,
                    Color = DataColors.ZONE_ORANGE,
                    Rag =   DataColors.RAG_ORANGE,
                },
                new MetaDataZone
                {
                    Min = 60.0,
                    Max = 80.0,
                    Color = DataColors.ZONE_YELLOW,
                    Rag =   DataColors.RAG_YELLOW,
                },
                new MetaDataZone
                {
                    Min = 80.0,
                    Max = 1e10,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.RAG_GREEN,
                }
            },
            StdMaximum = 130.0,
            StdMinimum = 20.0,
        };


        /// <summary>
        /// Stores Celsius: imperial uses C times 9 / 5 + 32, so 37 shows as 98.6, and ImperialToDb
        /// computes (98.6 - 32) times 5 / 9 to get back 37. No antique conversion is set, so the
        /// identity default applies.
        /// </summary>
        public static readonly MetaData BODY_TEMPERATURE = new MetaData
        {
            Tracker = "Temperature",
            Label = TrackerLabels.BODY_TEMPERATURE,
            ShortLabel = TrackerShortLabels.BODY_TEMPERATURE,
            ImperialUnits = UnitLabels.TEMP_F_SHORT,
            MetricUnits = UnitLabels.TEMP_C_SHORT,
            DbToImperial = v => (v * 9) / 5.0 + 32.0,
            ImperialToDb = v => (v - 32.0) * 5.0 / 9.0,
            StdMaximum = 39.5,
            StdMinimum = 34.5,
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    // Green from 36 up to 38, with yellow on either side: 35.5 and 38.5 are yellow
                    // and 39.2 is red. The top band ends at 200, so 200 or more matches no zone
                    // and ragColor returns the default colour.
                    Min = -1e10,
                    Max =  35,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                },
                new MetaDataZone
                {
                    Min = 35,
                    Max = 36,
                    Color = DataColors.ZONE_YELLOW,
                    Rag =   DataColors.RAG_YELLOW,
                },
                new MetaDataZone
                {
                    Min = 36,
                    Max = 38,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.RAG_GREEN,
                },
                new MetaDataZone
                {
                    Min = 38,
                    Max = 39,
                    Color = DataColors.ZONE_YELLOW,
                    Rag =   DataColors.RAG_YELLOW,
                },
                new MetaDataZone
                {
                    Min = 39,
                    Max = 200,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                }
            },
            Editor = () => { return new InTempUnitsEditor(); },
            PlainIcon = "tracker_icon_temp",
            HealthKit = new HealthKitMeta
            {
                Tracker = new HealthKitType{type = HealthKitTypeType.SAMPLE, key = 25 },
                Units = "degC",
                Label = HealthKitLabel.BODY_TEMPERATURE,
            },
            IsGraphedByDefault = true,
        };

    
        /// <summary>
        /// A yes/no value. MakeYesNoHumanString is installed for all three unit systems, so any
        /// positive value shows the Yes label and zero or below shows No.
        /// </summary>
        public static readonly MetaData IRREGULAR_HEARTBEAT = new MetaData
        {
            Tracker = "Have-Irregular-Hearbeat",
            Label = TrackerLabels.IRREGULAR_HEARTBEAT,
            ShortLabel = TrackerShortLabels.IRREGULAR_HEARTBEAT,
            ImperialUnits = "",
            MetricUnits = "",
            StdMaximum = 0.0,
            StdMinimum = 3.0,
            Editor = () => { return new YesNoDataEditor(); },
            PlainIcon = "tracker_icon_pulse",
            MakeMetricString = MakeYesNoHumanString,
            MakeAntiqueString = MakeYesNoHumanString,
            MakeImperialString = MakeYesNoHumanString,
            IsNotEditedByDefault = true,
            IsNeverGraphedByDefault = true,
        };

        /// <summary>
        /// Same Celsius-to-Fahrenheit conversion as body temperature, with no zones or HealthKit
        /// mapping.
        /// </summary>
        public static readonly MetaData ROOM_TEMPERATURE = new MetaData
        {
            Tracker = "Room Temperature",
            Label = TrackerLabels.ROOM_TEMPERATURE,
            ShortLabel = TrackerShortLabels.ROOM_TEMPERATURE,
            ImperialUnits = UnitLabels.TEMP_F_SHORT,
            MetricUnits = UnitLabels.TEMP_C_SHORT,
            DbToImperial = v => (v * 9) / 5.0 + 32.0,
            ImperialToDb = v => (v - 32.0) * 5.0 / 9.0,
            StdMinimum = 12.0,
            StdMaximum = 34.5,
            Editor = () => { return new InTempUnitsEditor(); },
            PlainIcon = "tracker_icon_temp",
        };

        /// <summary>
        /// Declared before SYS because SYS lists it in HealthKit.RequiredTypes. Static fields
        /// initialize in text order, so moving this below SYS would put null into that list.
        /// </summary>
        public static readonly MetaData DIA = new MetaData
        {
            Tracker = "Diastolic-Blood-Pressure",
            Label = TrackerLabels.DIA,
            ShortLabel = TrackerShortLabels.DIA,
            ImperialUnits = UnitLabels.MMHG,
            MetricUnits = UnitLabels.MMHG,
            StdMinimum = 60.0,
            StdMaximum = 110.0,
            MetricFormat = "F0",
            ImperialFormat = "F0",
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    // 60 is green because Min is inclusive, 80 is yellow and 90 is red. Values of
                    // 200 or more match no band.
                    Min = -1e10,
                    Max =  60.0,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                },
                new MetaDataZone
                {
                    Min = 60,
                    Max = 80,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.RAG_GREEN,
                },
                new MetaDataZone
                {
                    Min = 80,
                    Max = 90,
                    Color = DataColors.ZONE_YELLOW,
                    Rag =   DataColors.RAG_YELLOW,
                },
                new MetaDataZone
                {
                    Min = 90,
                    Max = 200,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                }
            },
            Editor = () => { return new InMmhgEditor(); },
            HealthKit = new HealthKitMeta
            {
                Tracker = new HealthKitType{type = HealthKitTypeType.SAMPLE, key = 16 },
                Units = "mmHg",
                IsSubUnit = true,
                Label = HealthKitLabel.DIA,
            },
            PlainIcon = "tracker_icon_bp",
        };

        public static readonly MetaData SYS = new MetaData
        {
            Tracker = "Systolic-Blood-Pressure",
            Label = TrackerLabels.SYS,
            ShortLabel = TrackerShortLabels.SYS,
            ImperialUnits = UnitLabels.MMHG,
            MetricUnits = UnitLabels.MMHG,
            StdMaximum = 180.0,
            StdMinimum = 70.0,
            MetricFormat = "F0",
            ImperialFormat = "F0",
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    // 119 is green, 120 is yellow and 140 is red. Values of 300 or more match no
                    // band.
                    Min = -1e10,
                    Max =  90.0,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                },
                new MetaDataZone
                {
                    Min = 90,
                    Max = 120,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.RAG_GREEN,
                },
                new MetaDataZone
                {
                    Min = 120,
                    Max = 140,
                    Color = DataColors.ZONE_YELLOW,
                    Rag =   DataColors.RAG_YELLOW,
                },
                new MetaDataZone
                {
                    Min = 140,
                    Max = 300,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                }
            },
            Editor = () => { return new InMmhgEditor(); },
            HealthKit = new HealthKitMeta
            {
                Tracker = new HealthKitType{type = HealthKitTypeType.SAMPLE, key = 15 },
                Units = "mmHg",
                MasterType = 0,
                RequiredTypes = new List<MetaData> { DIA },
                Label = HealthKitLabel.SYS,
            },
            PlainIcon = "tracker_icon_bp",
        };


        /// <summary>
        /// A percentage with F1 and AbsMaximum 100. HealthKit receives the value divided by 100, so
        /// 97 becomes 0.97.
        /// </summary>
        public static readonly MetaData OXYGEN = new MetaData
        {
            Tracker = "Oxygen",
            Label = TrackerLabels.OXYGEN,
            ShortLabel = TrackerShortLabels.OXYGEN,
            ImperialUnits = UnitLabels.PERCENT,
            MetricUnits = UnitLabels.PERCENT,
            StdMaximum = 100.0,
            StdMinimum = 85.0,
            AbsMaximum = 100,
            MetricFormat = "F1",
            ImperialFormat = "F1",
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    // 91.9 is red, 92 is orange, 94 is yellow and 96 or more is green.
                    Min = -1e10,
                    Max =  92,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                },
                new MetaDataZone
                {
                    Min = 92,
                    Max =  94,
                    Color = DataColors.ZONE_ORANGE,
                    Rag =   DataColors.RAG_ORANGE,
                },
                new MetaDataZone
                {
                    Min = 94,
                    Max = 96,
                    Color = DataColors.ZONE_YELLOW,
                    Rag =   DataColors.RAG_YELLOW,
                },
                new MetaDataZone
                {
                    Min = 96,
                    Max = 1e10,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.RAG_GREEN,
                }
            },
            Editor = () => { return new InPercentEditor(); },
            PlainIcon = "tracker_icon_spo2",
            HealthKit = new HealthKitMeta
            {
                Tracker = new HealthKitType{type = HealthKitTypeType.SAMPLE, key = 13 }, 
                Units = "%",
                DbToHk = v => v / 100.0,
                Label = HealthKitLabel.OXYGEN,
            },
            IsGraphedByDefault = true,
        };

        /// <summary>
        /// Breaths per minute shown as whole numbers with N0, with AbsMaximum 100.
        /// </summary>
        public static readonly MetaData RESP = new MetaData
        {
            Tracker = "Respiration-rate",
            Label = TrackerLabels.RESP,
            ShortLabel = TrackerShortLabels.RESP,
            ImperialUnits = UnitLabels.RR_BPM,
            MetricUnits = UnitLabels.RR_BPM,
            StdMaximum = 60.0,
            StdMinimum = 0.0,
            AbsMaximum = 100,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    // Red at both ends, meaning under 8 and 24 or more; green runs from 11 up to
                    // 20.
                    Min = -1e10,
                    Max = 8,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                },
                new MetaDataZone
                {
                    Min = 8,
                    Max = 11,
                    Color = DataColors.ZONE_YELLOW,
                    Rag =   DataColors.RAG_YELLOW,
                },
                new MetaDataZone
                {
                    Min = 11,
                    Max =   20,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.RAG_GREEN,
                },
                new MetaDataZone
                {
                    Min = 20,
                    Max =   24,
                    Color = DataColors.ZONE_ORANGE,
                    Rag =   DataColors.RAG_ORANGE,
                },
                new MetaDataZone
                {
                    Min = 24,
                    Max =   1e10,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                }
            },
            Editor = () => { return new InBreathsPerMinEditor(); },
            PlainIcon = "tracker_icon_lungs",
        };


        /// <summary>
        /// Beats per minute shown with F0.
        /// </summary>
        public static readonly MetaData PULSE = new MetaData
        {
            Tracker = "Pulse",
            Label = TrackerLabels.PULSE,
            ShortLabel = TrackerShortLabels.PULSE,
            ImperialUnits = UnitLabels.BPM,
            MetricUnits = UnitLabels.BPM,
            StdMaximum = 150.0,
            StdMinimum = 0.0,
            MetricFormat = "F0",
            ImperialFormat = "F0",
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    // Six bands, with green running from 50 up to 90. A value of 200 or more
                    // matches no band and gets the default colour.
                    Min = -1e10,
                    Max = 40,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                },
                new MetaDataZone
                {
                    Min = 40,
                    Max = 50,
                    Color = DataColors.ZONE_YELLOW,
                    Rag =   DataColors.RAG_YELLOW,
                },
                new MetaDataZone
                {
                    Min = 50,
                    Max =   90,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.RAG_GREEN,
                },
                new MetaDataZone
                {
                    Min = 90,
                    Max =   110,
                    Color = DataColors.ZONE_YELLOW,
                    Rag =   DataColors.RAG_YELLOW,
                },
                new MetaDataZone
                {
                    Min = 110,
                    Max =   130,
                    Color = DataColors.ZONE_ORANGE,
                    Rag =   DataColors.RAG_ORANGE,
                },
                new MetaDataZone
                {
                    Min = 130,
                    Max =   200,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                }
            },
            Editor = () => { return new InBeatsPerMinEditor(); },
            PlainIcon = "tracker_icon_pulse",
            HealthKit = new HealthKitMeta
            {
                Tracker = new HealthKitType{type = HealthKitTypeType.SAMPLE, key = 5 },
                Units = "count/min",
                Label = HealthKitLabel.PULSE,
            },
            IsGraphedByDefault = true,
        };

        /// <summary>
        /// A whole-number percentage. Its HealthKit DbToHk sends 0.0 whatever the value, and
        /// LinkedTypes lists SLEEP_MOVEMENTS, which is already initialized because it is declared
        /// earlier.
        /// </summary>
        public static readonly MetaData SLEEP_END_QUALITY = new MetaData
        {
            Tracker = "Sleep-End-Quality",
            Label = TrackerLabels.SLEEP_END_QUALITY,
            ShortLabel = TrackerShortLabels.SLEEP_END_QUALITY,
            ImperialUnits = UnitLabels.PERCENT,
            MetricUnits = UnitLabels.PERCENT,
            StdMaximum = 100.0,
            StdMinimum = 0.0,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            Editor = () => { return new InPercentEditor(); },
            PlainIcon = "tracker_icon_sleep_time",
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    // 39 is red, 40 is orange, 60 is yellow and 80 or more is green.
                    Min = -1e10,
                    Max = 40,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                },
                new MetaDataZone
                {
                    Min = 40,
                    Max = 60,
                    Color = DataColors.ZONE_ORANGE,
                    Rag =   DataColors.RAG_ORANGE,
                },
                new MetaDataZone
                {
                    Min = 60,
                    Max =   80,
                    Color = DataColors.ZONE_YELLOW,
                    Rag =   DataColors.RAG_YELLOW,
                },
                new MetaDataZone
                {
                    Min = 80,
                    Max =   1e10,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.RAG_GREEN,
                }
            },
            IsGraphedByDefault  = true,
            HealthKit = new HealthKitMeta
            {
                Tracker = new HealthKitType{type = HealthKitTypeType.CATEGORY, key = 0 },
                LinkedTypes = new List<MetaData>{SLEEP_MOVEMENTS},
                DbToHk = v => 0.0, 
                Label = HealthKitLabel.SLEEP_BEDTIME,
            },
        };

        /// <summary>
        /// The four Sleep-End duration types store seconds and show minutes with N0, so 5400 shows
        /// as "90".
        /// </summary>
        public static readonly MetaData SLEEP_END_DISTURBED = new MetaData
        {
            Tracker = "Sleep-End-Disturbed",
            Label = TrackerLabels.SLEEP_END_DISTURBED,
            ShortLabel = TrackerShortLabels.SLEEP_END_DISTURBED,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            ImperialUnits = UnitLabels.TIME_MINUTES,
            MetricUnits = UnitLabels.TIME_MINUTES,
            Editor = () => { return new InMinutesEditor(); },
            PlainIcon = "tracker_icon_sleep_time",
            DbToImperial = v => v / 60.0,
            ImperialToDb = v => v * 60.0,
            DbToMetric = v => v / 60.0,
            MetricToDb = v => v * 60.0,
        };
    
        public static readonly MetaData SLEEP_END_GOOD = new MetaData
        {
            Tracker = "Sleep-End-Good",
            Label = TrackerLabels.SLEEP_END_GOOD,
            ShortLabel = TrackerShortLabels.SLEEP_END_GOOD,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            ImperialUnits = UnitLabels.TIME_MINUTES,
            MetricUnits = UnitLabels.TIME_MINUTES,
            Editor = () => { return new InMinutesEditor(); },
            PlainIcon = "tracker_icon_sleep_time",
            DbToImperial = v => v / 60.0,
            ImperialToDb = v => v * 60.0,
            DbToMetric = v => v / 60.0,
            MetricToDb = v => v * 60.0,
        };
    
        public static readonly MetaData SLEEP_END_TOTAL = new MetaData
        {
            Tracker = "Sleep-End-Total",
            Label = TrackerLabels.SLEEP_END_TOTAL,
            ShortLabel = TrackerShortLabels.SLEEP_END_TOTAL,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            ImperialUnits = UnitLabels.TIME_MINUTES,
            MetricUnits = UnitLabels.TIME_MINUTES,
            Editor = () => { return new InMinutesEditor(); },
            PlainIcon = "tracker_icon_sleep_time",
            DbToImperial = v => v / 60.0,
            ImperialToDb = v => v * 60.0,
            DbToMetric = v => v / 60.0,
            MetricToDb = v => v * 60.0,
        };
    
        public static readonly MetaData SLEEP_END_AWAKE = new MetaData
        {
            Tracker = "Sleep-End-Awake",
            Label = TrackerLabels.SLEEP_END_AWAKE,
            ShortLabel = TrackerShortLabels.SLEEP_END_AWAKE,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            ImperialUnits = UnitLabels.TIME_MINUTES,
            MetricUnits = UnitLabels.TIME_MINUTES,
            Editor = () => { return new InMinutesEditor(); },
            PlainIcon = "tracker_icon_sleep_time",
            DbToImperial = v => v / 60.0,
            ImperialToDb = v => v * 60.0,
            DbToMetric = v => v / 60.0,
            MetricToDb = v => v * 60.0,
        };

        /// <summary>
        /// Stores centimetres, and imperial multiplies by 0.393701, so 40 cm shows as "15.7" in
        /// with F1.
        /// </summary>
        public static readonly MetaData NECK_SIZE = new MetaData
        {
            Tracker = "Neck-Size",
            Label = TrackerLabels.NECK_SIZE,
            ShortLabel = TrackerShortLabels.NECK_SIZE,
            Editor = () => { return new InNeckSizeUnitsEditor(); },
			IsNotEditedByDefault = true,
            DbToImperial = v => v * 0.393701,
            ImperialToDb = v => v / 0.393701,
            MetricFormat = "F1",
            ImperialFormat = "F1",
            ImperialUnits = UnitLabels.INCH_SHORT,
            MetricUnits = UnitLabels.CM_SHORT,
            PlainIcon = "tracker_icon_measurement",
        };

        /// <summary>
        /// A unitless ratio shown with F1. It has no unit labels, so the bare number is shown.
        /// </summary>
        public static readonly MetaData WAIST_HIP = new MetaData
        {
            Tracker = "Waist-hip ratio",
            Label = TrackerLabels.WAIST_HIP,
            ShortLabel = TrackerShortLabels.WAIST_HIP,
            Editor = () => { return new NoUnitEditor(); },
			IsNotEditedByDefault = true,
            MetricFormat = "F1",
            ImperialFormat = "F1",
            PlainIcon = "tracker_icon_measurement",
        };

        /// <summary>
        /// The 0-to-10 score types WELLNESS, COUGH, APPETITE, BREATHING and ENERGY share the same
        /// editor, format and zone table, in which a higher score is better. Of the five, only
        /// WELLNESS is graphed by default.
        /// </summary>
        public static readonly MetaData WELLNESS = new MetaData
        {
            Tracker = "Wellness",
            Label = TrackerLabels.WELLNESS,
            ShortLabel = TrackerShortLabels.WELLNESS,
            StdMaximum = 10.0,
            StdMinimum = 0.0,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            Editor = () => { return new WellbeingEditor(); },
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    // 2 is red, 3 is orange, 5 is yellow and 7 or more is green.
                    Min = -1e10,
                    Max = 3,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                },
                new MetaDataZone
                {
                    Min = 3,
                    Max = 5,
                    Color = DataColors.ZONE_ORANGE,
                    Rag =   DataColors.RAG_ORANGE,
                },
                new MetaDataZone
                {
                    Min = 5,
                    Max =   7,
                    Color = DataColors.ZONE_YELLOW,
                    Rag =   DataColors.RAG_YELLOW,
                },
                new MetaDataZone
                {
                    Min = 7,
                    Max =   1e10,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.RAG_GREEN,
                }
            },
            PlainIcon = "tracker_icon_wellness",
            IsGraphedByDefault = true,
        };

        /// <summary>
        /// Same settings as WELLNESS, except that IsGraphedByDefault keeps its false default.
        /// </summary>
        public static readonly MetaData COUGH = new MetaData
        {
            Tracker = "Cough",
            Label = TrackerLabels.COUGH,
            ShortLabel = TrackerShortLabels.COUGH,
            StdMaximum = 10.0,
            StdMinimum = 0.0,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            Editor = () => { return new WellbeingEditor(); },
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    Min = -1e10,
                    Max = 3,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                },
                new MetaDataZone
                {
                    Min = 3,
                    Max = 5,
                    Color = DataColors.ZONE_ORANGE,
                    Rag =   DataColors.RAG_ORANGE,
                },
                new MetaDataZone
                {
                    Min = 5,
                    Max =   7,
                    Color = DataColors.ZONE_YELLOW,
                    Rag =   DataColors.RAG_YELLOW,
                },
                new MetaDataZone
                {
                    Min = 7,
                    Max =   1e10,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.RAG_GREEN,
                }
            },
            PlainIcon = "tracker_icon_wellness",
        };

        public static readonly MetaData APPETITE = new MetaData
        {
            Tracker = "Appetite",
            Label = TrackerLabels.APPETITE,
            ShortLabel = TrackerShortLabels.APPETITE,
            StdMaximum = 10.0,
            StdMinimum = 0.0,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            Editor = () => { return new WellbeingEditor(); },
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    Min = -1e10,
                    Max = 3,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                },
                new MetaDataZone
                {
                    Min = 3,
                    Max = 5,
                    Color = DataColors.ZONE_ORANGE,
                    Rag =   DataColors.RAG_ORANGE,
                },
                new MetaDataZone
                {
                    Min = 5,
                    Max =   7,
                    Color = DataColors.ZONE_YELLOW,
                    Rag =   DataColors.RAG_YELLOW,
                },
                new MetaDataZone
                {
                    Min = 7,
                    Max =   1e10,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.RAG_GREEN,
                }
            },
            PlainIcon = "tracker_icon_wellness",
        };


        public static readonly MetaData BREATHING = new MetaData
        {
            Tracker = "Breathing",
            Label = TrackerLabels.BREATHING,
            ShortLabel = TrackerShortLabels.BREATHING,
            StdMaximum = 10.0,
            StdMinimum = 0.0,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            Editor = () => { return new WellbeingEditor(); },
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    Min = -1e10,
                    Max = 3,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                },
                new MetaDataZone
                {
                    Min = 3,
                    Max = 5,
                    Color = DataColors.ZONE_ORANGE,
                    Rag =   DataColors.RAG_ORANGE,
                },
                new MetaDataZone
                {
                    Min = 5,
                    Max =   7,
                    Color = DataColors.ZONE_YELLOW,
                    Rag =   DataColors.RAG_YELLOW,
                },
                new MetaDataZone
                {
                    Min = 7,
                    Max =   1e10,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.RAG_GREEN,
                }
            },
            PlainIcon = "tracker_icon_wellness",
        };


        /// <summary>
        /// Same settings as COUGH apart from its key and labels.
        /// </summary>
        public static readonly MetaData ENERGY = new MetaData
        {
            Tracker = "Energy",
            Label = TrackerLabels.ENERGY,
            ShortLabel = TrackerShortLabels.ENERGY,
            StdMaximum = 10.0,
            StdMinimum = 0.0,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            Editor = () => { return new WellbeingEditor(); },
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    Min = -1e10,
                    Max = 3,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                },
                new MetaDataZone
                {
                    Min = 3,
                    Max = 5,
                    Color = DataColors.ZONE_ORANGE,
                    Rag =   DataColors.RAG_ORANGE,
                },
                new MetaDataZone
                {
                    Min = 5,
                    Max =   7,
                    Color = DataColors.ZONE_YELLOW,
                    Rag =   DataColors.RAG_YELLOW,
                },
                new MetaDataZone
                {
                    Min = 7,
                    Max =   1e10,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.RAG_GREEN,
                }
            },
            PlainIcon = "tracker_icon_wellness",
        };

        /// <summary>
        /// A 0-to-10 score whose zones run the other way from WELLNESS, so a low score is green.
        /// </summary>
        public static readonly MetaData PAIN_SCORE = new MetaData
        {
            Tracker = "Pain-Score",
            Label = TrackerLabels.PAIN_SCORE,
            ShortLabel = TrackerShortLabels.PAIN_SCORE,
            StdMaximum = 10.0,
            StdMinimum = 0.0,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            Editor = () => { return new WellbeingEditor(); },
            PlainIcon = "tracker_icon_wellness",
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    // 0 is green, 1 is yellow, 4 is orange and 7 or more is red.
                    Min = -1e10,
                    Max = 1,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.RAG_GREEN,
                },
                new MetaDataZone
                {
                    Min = 1,
                    Max = 4,
                    Color = DataColors.ZONE_YELLOW,
                    Rag =   DataColors.RAG_YELLOW,
                },
                new MetaDataZone
                {
                    Min = 4,
                    Max =   7,
                    Color = DataColors.ZONE_ORANGE,
                    Rag =   DataColors.RAG_ORANGE,
                },
                new MetaDataZone
                {
                    Min = 7,
                    Max =   1e10,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                }
            },
        };


        /// <summary>
        /// Edited as yes/no on a 0-to-1 scale, but it has no yes/no string delegates, so
        /// ToHumanString shows the number with N0 and 1 displays as "1".
        /// </summary>
        public static readonly MetaData INSPIRED_O2 = new MetaData
        {
            Tracker = "Inspired-o2",
            Label = TrackerLabels.INSPIRED_O2,
            ShortLabel = TrackerShortLabels.INSPIRED_O2,
            StdMaximum = 1.0,
            StdMinimum = 0.0,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            Editor = () => { return new YesNoDataEditor(); },
            PlainIcon = "tracker_icon_lungs",
        };

        /// <summary>
        /// Codes 1 to 4 are entered with ConsciousnessEditor and turned into words by
        /// ToInformString, which ToHumanString uses ahead of any unit system.
        /// </summary>
        public static readonly MetaData CONSCIOUSNESS = new MetaData
        {
            Tracker = "Conciousness",
            Label = TrackerLabels.CONSCIOUSNESS,
            ShortLabel = TrackerShortLabels.CONSCIOUSNESS,
            StdMaximum = 4.0,
            StdMinimum = 0.0,
            MetricFormat = "N0",
            ImperialFormat = "N0",
            Editor = () => { return new ConsciousnessEditor(); },
            PlainIcon = "tracker_icon_bmi",
            ToInformString = (value) =>
                {
                    // Codes outside 1 to 4 fall through the switch and keep this placeholder.
                    var s = "--";
                    // The cast truncates toward zero, so 2.7 gives 2 ("Voice") and 0.5 gives 0,
                    // which keeps the placeholder.
                    switch ( (int)value )
                    {
                        case 1:
                            s = Vernacular.Catalog.GetString("Alert");
                            break;
                        case 2:
                            s = Vernacular.Catalog.GetString("Voice");
                            break;
                        case 3:
                            s = Vernacular.Catalog.GetString("Pain");
                            break;
                        case 4:
                            s = Vernacular.Catalog.GetString("Unresponsive");
                            break;
                    }
                    return s;
                },
        };
        /// <summary>
        /// Built as the GlucoseReadingTypeMetaData subclass and held in a MetaData field, so any
        /// overrides of the virtual string methods in that subclass apply through this field. It is
        /// marked as an enumeration and is not graphable.
        /// </summary>
        public static readonly MetaData BLOOD_GLUCOSE_READING_TYPE = new GlucoseReadingTypeMetaData
        {
            Tracker = "Blood-Glucose-Type",
            Label = TrackerLabels.BLOOD_GLUCOSE_MEAL_TYPE,
            ShortLabel = TrackerShortLabels.BLOOD_GLUCOSE_MEAL_TYPE,
            MetricFormat = "F0",
            ImperialFormat = "F0",
            Editor = () => { return new GlucoseReadingTypeEditor(); },
            PlainIcon = "tracker_icon_glucose",
            IsGraphable = false,
            IsEnumeration = true,
			IsNotEditedByDefault = true,
			IsNotInManualDataEntry = true,
        };

        /// <summary>
        /// Stores mmol/L: metric shows the value unchanged and imperial multiplies by 18.01558 for
        /// mg/dL, so 5.5 shows as "5.5" or "99.1" with F1. Preferred units come from the data
        /// model's glucose setting.
        /// </summary>
        public static readonly MetaData BLOOD_GLUCOSE_MMOL = new MetaData
        {
            Tracker = "Blood-Glucose-mmol/L",
            Label = TrackerLabels.BLOOD_GLUCOSE_MMOL,
            ShortLabel = TrackerShortLabels.BLOOD_GLUCOSE_MMOL,
            StdMaximum = 10.0,
            StdMinimum = 3.0,
            MetricFormat = "F1",
            ImperialFormat = "F1",
            Editor = () => { return new InGlucoseUnitsEditor(); },
            PlainIcon = "tracker_icon_glucose",
            ImperialUnits = UnitLabels.MG_DL,
            MetricUnits = UnitLabels.MMOL_L,
            HealthKit = new HealthKitMeta
            {
                Tracker = new HealthKitType { type = HealthKitTypeType.SAMPLE, key = 14 },
                Units = "mmol<180.1558>/L",
                Label = HealthKitLabel.BLOOD_GLUCOSE_MMOL,
            },
            DbToImperial = v => v * 18.01558,
            ImperialToDb = v => v / 18.01558,
            DbToMetric = v => v, 
            MetricToDb = v => v,
            GetPreferredUnits = arg => arg.GlucoseUnits(-1L),
        };

        /// <summary>
        /// Metric shows mmol/L unchanged and imperial multiplies by 10.411, so 1.2 shows as "12.5".
        /// It uses the same glucose unit preference as blood glucose.
        /// </summary>
        public static readonly MetaData BLOOD_KETONE_MMOL = new MetaData
        {
            Tracker = "Blood-Ketone",
            Label = TrackerLabels.BLOOD_KETONE_MMOL,
            ShortLabel = TrackerShortLabels.BLOOD_KETONE_MMOL,
            MetricFormat = "F1",
            ImperialFormat = "F1",
            Editor = () => { return new InKetoneUnitsEditor(); },
            PlainIcon = "tracker_icon_glucose",
            ImperialUnits = UnitLabels.MG_DL,
            MetricUnits = UnitLabels.MMOL_L,
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    // 0.5 is green, 0.6 is yellow, 1.5 is orange and 3.0 or more is red.
                    Min = -1e10,
                    Max = 0.6,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.RAG_GREEN,
                },
                new MetaDataZone
                {
                    Min = 0.6,
                    Max = 1.5,
                    Color = DataColors.ZONE_YELLOW,
                    Rag =   DataColors.RAG_YELLOW,
                },
                new MetaDataZone
                {
                    Min = 1.5,
                    Max = 3.0,
                    Color = DataColors.ZONE_ORANGE,
                    Rag =   DataColors.RAG_ORANGE,
                },
                new MetaDataZone
                {
                    Min = 3.0,
                    Max =   1e10,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                }
            },
            DbToImperial = v => v * 10.411,
            ImperialToDb = v => v / 10.411,
            DbToMetric = v => v, 
            MetricToDb = v => v,
            GetPreferredUnits = arg => arg.GlucoseUnits(-1L),
        };

        /// <summary>
        /// mmol/L in both unit systems with F1. In its zones, 5.2 is orange and 6.2 is red.
        /// </summary>
        public static readonly MetaData BLOOD_CHOLESTEROL = new MetaData
        {
            Tracker = "Blood-Cholesterol",
            Label = TrackerLabels.BLOOD_CHOLESTEROL,
            ShortLabel = TrackerShortLabels.BLOOD_CHOLESTEROL,
            StdMaximum = 10.0,
            StdMinimum = 2.0,
            MetricFormat = "F1",
            ImperialFormat = "F1",
            Editor = () => { return new InMMOLEditor(); },
            PlainIcon = "tracker_icon_cholesterol",
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    Min = -1e10,
                    Max = 5.2,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.RAG_GREEN,
                },
                new MetaDataZone
                {
                    Min = 5.2,
                    Max = 6.2,
                    Color = DataColors.ZONE_ORANGE,
                    Rag =   DataColors.RAG_ORANGE,
                },
                new MetaDataZone
                {
                    Min = 6.2,
                    Max =   1e10,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                }
            },
            ImperialUnits = UnitLabels.MMOL_L,
            MetricUnits = UnitLabels.MMOL_L,
        };

        /// <summary>
        /// Stores percent, which imperial shows unchanged. Metric converts to mmol/mol as (v -
        /// 2.14) times 10.929, so 7.0 gives 53.1, and MetricToDb reverses this: 53.1 / 10.929 +
        /// 2.14 is about 7.0. Preferred units come from HbAc1Units.
        /// </summary>
        public static readonly MetaData HBA1C = new MetaData
        {
            Tracker = "HbA1c",
            Label = TrackerLabels.HBA1C,
            ShortLabel = TrackerShortLabels.HBA1C,
            StdMaximum = 9.0,
            StdMinimum = 4.0,
            MetricFormat = "F1",
            ImperialFormat = "F1",
            DbToImperial = v => v, 
            ImperialToDb = v => v,
            DbToMetric = v => ((v - 2.14) * 10.929), 
            MetricToDb = v => (v / 10.929) + 2.14,
            Editor = () => { return new InHba1cUnitsEditor(); },
            PlainIcon = "tracker_icon_glucose",
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    // The bounds at 4, 6 and 7.5 are compared with y as passed: 5.0 is green, 6.5
                    // is orange and 8.0 is red, and values below 4 are orange as well.
                    Min = -1e10,
                    Max = 4.0,
                    Color = DataColors.ZONE_ORANGE,
                    Rag =   DataColors.RAG_ORANGE,
                },
                new MetaDataZone
                {
                    Min = 4.0,
                    Max = 6.0,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.RAG_GREEN,
                },
                new MetaDataZone
                {
                    Min = 6.0,
                    Max =   7.5,
                    Color = DataColors.ZONE_ORANGE,
                    Rag =   DataColors.RAG_ORANGE,
                },
                new MetaDataZone
                {
                    Min = 7.5,
                    Max =   1e10,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                }
            },
            ImperialUnits = UnitLabels.PERCENT,
            MetricUnits = UnitLabels.MMOL_MOL,
            GetPreferredUnits = arg => arg.HbAc1Units(-1L),
        };


        /// <summary>
        /// ng/mL shown as whole numbers. In its zones, 0.9 is green, 1.0 is orange and 2.0 is red.
        /// </summary>
        public static readonly MetaData P_AERUGINOSA1 = new MetaData
        {
            Tracker = "P-Aeruginosa1",
            Label = TrackerLabels.P_AERUGINOSA1,
            ShortLabel = TrackerShortLabels.P_AERUGINOSA1,
            StdMaximum = 100.0,
            StdMinimum = 0.0,
            MetricFormat = "F0",
            ImperialFormat = "F0",
            Editor = () => { return new InNGMLEditor(); },
            PlainIcon = "tracker_icon_lungs",
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    Min = -1e10,
                    Max = 1.0,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.RAG_GREEN,
                },
                new MetaDataZone
                {
                    Min = 1.0,
                    Max = 2.0,
                    Color = DataColors.ZONE_ORANGE,
                    Rag =   DataColors.RAG_ORANGE,
                },
                new MetaDataZone
                {
                    Min = 2.0,
                    Max =   1e10,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                }
            },
            ImperialUnits = UnitLabels.NG_ML,
            MetricUnits = UnitLabels.NG_ML,
        };

        /// <summary>
        /// Same settings as P_AERUGINOSA1 under its own key and labels.
        /// </summary>
        public static readonly MetaData P_AERUGINOSA2 = new MetaData
        {
            Tracker = "P-Aaeruginosa2",
            Label = TrackerLabels.P_AERUGINOSA2,
            ShortLabel = TrackerShortLabels.P_AERUGINOSA2,
            StdMaximum = 100.0,
            StdMinimum = 0.0,
            MetricFormat = "F0",
            ImperialFormat = "F0",
            Editor = () => { return new InNGMLEditor(); },
            PlainIcon = "tracker_icon_lungs",
            Zones = new List<MetaDataZone> 
            {
                new MetaDataZone
                {
                    Min = -1e10,
                    Max = 1.0,
                    Color = DataColors.ZONE_GREEN,
                    Rag =   DataColors.RAG_GREEN,
                },
                new MetaDataZone
                {
                    Min = 1.0,
                    Max = 2.0,
                    Color = DataColors.ZONE_ORANGE,
                    Rag =   DataColors.RAG_ORANGE,
                },
                new MetaDataZone
                {
                    Min = 2.0,
                    Max =   1e10,
                    Color = DataColors.ZONE_RED,
                    Rag =   DataColors.RAG_RED,
                }
            },
            ImperialUnits = UnitLabels.NG_ML,
            MetricUnits = UnitLabels.NG_ML,
        };

        /// <summary>
        /// A unitless value with one decimal, edited by NoUnitEditor, with no zones.
        /// </summary>
        public static readonly MetaData INR = new MetaData
        {
            Tracker = "INR",
            Label = TrackerLabels.INR,
            ShortLabel = TrackerShortLabels.INR,
            StdMaximum = 5.0,
            StdMinimum = 1.0,
            MetricFormat = "F1",
            ImperialFormat = "F1",
            Editor = () => { return new NoUnitEditor(); },
            PlainIcon = "tracker_icon_inr",
        };

        /// <summary>
        /// mg/L shown as whole numbers, with no zones.
        /// </summary>
        public static readonly MetaData C_REACTIVE_PROTEIN = new MetaData
        {
            Tracker = "C-reactive protein",
            Label = TrackerLabels.C_REACTIVE_PROTEIN,
            ShortLabel = TrackerShortLabels.C_REACTIVE_PROTEIN,
            StdMaximum = 250.0,
            StdMinimum = 0.0,
            MetricFormat = "F0",
            ImperialFormat = "F0",
            Editor = () => { return new InMGLEditor(); },
            PlainIcon = "tracker_icon_protein",
            ImperialUnits = UnitLabels.MG_L,
            MetricUnits = UnitLabels.MG_L,
        };

        /// <summary>
        /// A record type with literal string labels. It is not graphable and is kept out of manual
        /// data entry.
        /// </summary>
        public static readonly MetaData CARE_PLAN = new MetaData
        {
            Tracker = "Care-Plan",
            Label = "Care-Plan",
            ShortLabel = "Care-Plan",
			IsGraphable = false,
			IsNotInManualDataEntry = true,
        };

        public static readonly MetaData PRESCRIPTION = new MetaData
        {
            Tracker = "Prescription",
            Label = "Prescription",
            ShortLabel = "Prescription",
            IsGraphable = false,
			IsNotInManualDataEntry = true,
        };

        /// <summary>
        /// Stride length is stored in centimetres, at 2.54 cm per inch; only the phone step
        /// counter set-up edits it.
        /// </summary>
        public static readonly MetaData STRIDE_LENGTH = new MetaData
        {
            Tracker = "Stride-length",
            Label = "Stride Length",
            ShortLabel = "Stride",
            DbToImperial = v => v / 2.54,
            ImperialToDb = v => v * 2.54,
            MetricFormat = "F0",
            ImperialFormat = "F0",
            ImperialUnits = UnitLabels.INCH_SHORT,
            MetricUnits = UnitLabels.CM_SHORT,
            Editor = () => { return new StrideLengthEditor(); },
            IsGraphable = false,
            IsNotInManualDataEntry = true,
        };

        /// <summary>
        /// Like PRESCRIPTION, but IsNotInManualDataEntry keeps its false default.
        /// </summary>
        public static readonly MetaData PRESCRIPTION_DOSE = new MetaData
        {
            Tracker = "Prescription-Dose",
            Label = "Prescription-Dose",
            ShortLabel = "Prescription-Dose",
            IsGraphable = false,
        };

        /// <summary>
        /// Identity defaults: a type that sets none of these shows its stored value unchanged in
        /// every unit system. Instance field initializers run before object initializers, so the
        /// assignments in the static instances above replace them.
        /// </summary>
        public Func<double, double> DbToImperial = v => v;
        public Func<double, double> ImperialToDb = v => v;

        public Func<double, double> DbToMetric = v => v;
        public Func<double, double> MetricToDb = v => v;

        public Func<double, double> DbToAntique = v => v;
        public Func<double, double> AntiqueToDb = v => v;


        /// <summary>
        /// Defaults that the static instances can override; for example, SLEEP_MOVEMENTS and the
        /// record types set IsGraphable to false.
        /// </summary>
        public bool IsContinuous = true;
        public bool IsBulk = true;
        public bool IsGraphable = true;

        /// <summary>
        /// An empty unit label makes FormatValue return the bare formatted number.
        /// </summary>
        public String MetricUnits = "";
        public String ImperialUnits = "";
        public String AntiqueUnits = "";

        /// <summary>
        /// These are .NET numeric format strings, applied with the current culture. F1 keeps one
        /// decimal (72.46 gives "72.5"), F0 keeps none, and N0 keeps none but adds group
        /// separators. FormatValue uses them only when no string delegate is set.
        /// </summary>
        public String MetricFormat = "F1";
        public String ImperialFormat = "F1";
        public String AntiqueFormat = "F1";

        public String MedicationType = "";

        /// <summary>
        /// NaN stands for "no standard range"; the types above that define a standard range set
        /// both values.
        /// </summary>
        public double StdMinimum = Double.NaN;
        public double StdMaximum = Double.NaN;
        public Double? AbsMinimum = 0;

        /// <summary>
        /// Each instance gets its own empty list unless its initializer supplies one. With no
        /// zones, ragColor falls through to the default colour.
        /// </summary>
        public List<MetaDataZone> Zones = new List<MetaDataZone>();

        public MetaData()
        {
        }

        /// <summary>
        /// Runs after every static field initializer above, so SLEEP_END_QUALITY exists by now.
        /// Adding it to the list handed to SLEEP_MOVEMENTS completes a two-way link that
        /// text-ordered initializers cannot build.
        /// </summary>
        static MetaData()
        {
            sleepMovementsLinkedTypes_.Add(SLEEP_END_QUALITY);
        }


        /// <summary>
        /// Turns kilograms into stones and pounds. 80 kg is 176.37 lb, which is 12 whole stones and
        /// 8.37 lb, printed as 12 with the stone label followed by 8.4 with the pound label.
        /// </summary>
        private static string MakeAntiqueWeightString(Double kg)
        {
            var pounds = 2.20462 * kg;
            // The int cast truncates toward zero, so for a negative weight the stone count rounds
            // toward zero and the remainder keeps the sign of the total.
            var stones = (int)(pounds / 14.0);
            var remainderPounds = pounds - (14.0 * stones);
            // -10 kg is -22.05 lb, giving a stone count of -1 and a remainder of -8.05. It prints
            // as "-1" stones and "8.0" pounds, with the minus sign coming from the stone count.
            if (stones < 0)
            {
                return string.Format("{0:F0}{1} {2:F1}{3}", stones, Vernacular.Catalog.GetString(UnitLabels.WEIGHT_STONE_SHORT), Math.Abs(remainderPounds), Vernacular.Catalog.GetString(UnitLabels.WEIGHT_LB_SHORT));
            }
            else if (remainderPounds < 0.0)
            {
                // Reached when the stone count is 0 but the weight is negative, as with -5 lb. A
                // zero stone count carries no sign, so a minus is written before it and the pounds
                // print as 5.0.
                return string.Format("-{0:F0}{1} {2:F1}{3}", stones, Vernacular.Catalog.GetString(UnitLabels.WEIGHT_STONE_SHORT), Math.Abs(remainderPounds), Vernacular.Catalog.GetString(UnitLabels.WEIGHT_LB_SHORT));
            }
            return string.Format("{0:F0}{1} {2:F1}{3}", stones, Vernacular.Catalog.GetString(UnitLabels.WEIGHT_STONE_SHORT), remainderPounds, Vernacular.Catalog.GetString(UnitLabels.WEIGHT_LB_SHORT));
        }

        /// <summary>
        /// 180 cm is 70.87 in, which is 5 whole feet and 10.9 remaining inches, printed with the
        /// feet and inch labels.
        /// </summary>
        private static string MakeAntiqueHeightString(Double cm)
        {
            var inches = cm / 2.54;
            var feet = (int)Math.Floor(inches / 12.0);
            // Rounding happens before the zero tests below, so 152.5 cm (60.04 in) leaves 0.0
            // inches and prints only "5" with the feet label.
            inches = Math.Round(inches % 12.0, 1);
            // Heights under a foot print inches alone; 25 cm is 9.8 in.
            if (feet == 0)
            {
                return string.Format("{0:F1}{1}", inches, Vernacular.Catalog.GetString(UnitLabels.INCH_SHORT));
            }
            else if (inches == 0)
            {
                return string.Format("{0:F0}{1}", feet, Vernacular.Catalog.GetString(UnitLabels.FEET_SHORT));
            }
            return string.Format("{0:F0}{1} {2:F1}{3}", feet, Vernacular.Catalog.GetString(UnitLabels.FEET_SHORT), inches, Vernacular.Catalog.GetString(UnitLabels.INCH_SHORT));
        }


        /// <summary>
        /// Any positive value is Yes. Zero, negative values and NaN are No, because every
        /// comparison with NaN is false.
        /// </summary>
        private static string  MakeYesNoHumanString(double v) 
        {
            return v > 0.0 ? yesno_yes_ : yesno_no_;
        } 

        /// <summary>
        /// The bands match ASTHMA_OVER12_SURVEY's zones, with an inclusive lower bound: 3.9 is
        /// "Really bad", 4 is "Bad", 12 is "Good" and 16 or more is "Really good".
        /// </summary>
        private static string MakeOver12SurveyHumanString(double v)
        {
            if (v < 4)
            {
                return "Really bad";
            }
            else if (v < 8)
            {
                return "Bad";
            }
            else if (v < 12)
            {
                return "Ok";
            }
            else if (v < 16)
            {
                return "Good";
            }
            return "Really good";
        }

        /// <summary>
        /// Same banding in steps of 5.6, so 5.6 is "Bad" and 22.4 is "Really good".
        /// </summary>
        private static string MakeUnder12SurveyHumanString(double v)
        {
            if (v < 5.6)
            {
                return "Really bad";
            }
            else if (v < 11.2)
            {
                return "Bad";
            }
            else if (v < 16.8)
            {
                return "Ok";
            }
            else if (v < 22.4)
            {
                return "Good";
            }
            return "Really good";
        }

        /// <summary>
        /// The threshold at 8 is inclusive: 8 gives 2.0 and 7.9 gives 1.0.
        /// </summary>
        static public double MovementsToHealthKitSleepAwake(double v)
        {
            return (v >= 8 ? 2.0 : 1.0);
        }

        /// <summary>
        /// Puts the new dictionary into the static field before handing control to the app's
        /// MakeMetaData, because the public AddMetaData writes to that field. Anything added during
        /// that call therefore lands in this dictionary, and the same reference is returned.
        /// </summary>
        private static Dictionary<string, MetaData> makeMetaData()
        {
            metadata = new Dictionary<string, MetaData>();

            // Runs while getInstance holds the lock on locker. C# locks are re-entrant, so a
            // find_builtin or AllMetadataTypes call on the same thread during this step sees the
            // dictionary as filled so far instead of blocking.
            CommonApp.CurrentCommonApp.MakeMetaData();
            
            return metadata;            
        }

        /// <summary>
        /// Inserts into the current registry. It needs the static field to be non-null, which
        /// makeMetaData guarantees for calls made while MakeMetaData runs.
        /// </summary>
        public  static  void AddMetaData(MetaData md)
        {
            AddMetaData(metadata, md);
        }

        /// <summary>
        /// Instances without a Tracker are skipped silently. Dictionary.Add throws
        /// ArgumentException when the key is already present, so each Tracker can be registered
        /// only once.
        /// </summary>
        private static void AddMetaData(Dictionary<string, MetaData> dict, MetaData meta)
        {
            if ( meta.Tracker != null )
                dict.Add(meta.Tracker, meta);
        }

        /// <summary>
        /// locker guards the one-time creation in getInstance.
        /// </summary>
        private static readonly object locker = new object ();
        private static Dictionary<string, MetaData> metadata = null;

        /// <summary>
        /// Lazy creation: the first caller builds the registry, and later callers get the same
        /// dictionary.
        /// </summary>
        private static Dictionary<string, MetaData>   getInstance()
        {
                lock(locker)
                {
                    // The null test sits inside the lock, so two threads arriving together cannot
                    // both build the dictionary.
                    if (metadata == null)
                    {
                        metadata = makeMetaData();
                    }
                }
            // Read after the lock is released; by then the field has been set by this call or an
            // earlier one.
            return metadata;
        }


        /// <summary>
        /// Returns a new list of the keys, so callers can change it without touching the registry.
        /// The order follows the dictionary's enumeration.
        /// </summary>
        public  static IList<string> AllMetadataTypes()
        {
            return new List<string>(getInstance().Keys);
        }

        /// <summary>
        /// Exact lookup by Tracker that returns null both for a null key and for a key that is not
        /// registered.
        /// </summary>
        public static MetaData find_builtin(string key)
        {
            var dict = getInstance();
                MetaData result;
                // The null check comes first because Dictionary.TryGetValue throws
                // ArgumentNullException for a null key.
                if (key == null || !dict.TryGetValue(key, out result))
                    result = null;
                return result;
        }

        /// <summary>
        /// Formats the number with the given format string under the current culture, then appends
        /// the translated unit label with no space between them. A null or empty label leaves only
        /// the number.
        /// </summary>
        protected string FormatValue(double v, string f, string u)
        {
            if (String.IsNullOrEmpty(u))
            {
                return v.ToString(f);
            }
            else
            {
                // For example, v 72.46 with "F1" and the kilogram label gives "72.5" followed
                // directly by the translated label.
                return string.Format("{0}{1}", v.ToString(f),  Vernacular.Catalog.GetString(u));
            }
        }

        /// <summary>
        /// A type's MakeMetricString takes priority. Otherwise the stored value goes through
        /// DbToMetric and FormatValue, so for DISTANCE, 5000 becomes 5.0 and is shown with the km
        /// label.
        /// </summary>
        public virtual string ToMetricString(double v)
        {
            if (MakeMetricString != null)
            {
                return MakeMetricString(v);
            }
            return FormatValue(DbToMetric(v), MetricFormat, MetricUnits);
        }

        /// <summary>
        /// Same pattern with the imperial delegates: for BODY_TEMPERATURE, 37 becomes "98.6" with
        /// the Fahrenheit label.
        /// </summary>
        public virtual string ToImperialString(double v)
        {
            if (MakeImperialString != null)
            {
                return MakeImperialString(v);
            }
            return FormatValue(DbToImperial(v), ImperialFormat, ImperialUnits);
        }

        /// <summary>
        /// A type with no antique settings falls back to the identity delegate, an empty
        /// AntiqueUnits and F1, so it shows the bare stored number.
        /// </summary>
        public virtual string ToAntiqueString(double v)
        {
            if (MakeAntiqueString != null)
            {
                return MakeAntiqueString(v);
            }
            return FormatValue(DbToAntique(v), AntiqueFormat, AntiqueUnits);
        }

        /// <summary>
        /// Calls the type's GetPreferredUnits delegate with the current app's data model. The
        /// method is virtual, so a subclass can decide differently.
        /// </summary>
        public virtual ExtendedUnits PreferredUnits()
        {
            return this.GetPreferredUnits(CommonApp.CurrentCommonApp.getDataModel());
        }

        /// <summary>
        /// Picks the display text: ToInformString first, then the string method for the preferred
        /// unit system. Any value other than IMPERIAL or ANTIQUE falls back to metric.
        /// </summary>
        public virtual string ToHumanString(double v)
        {
            // Fetched before the ToInformString check, so the data model is consulted even for
            // types whose ToInformString ignores units.
            var preferredUnits = PreferredUnits();

            if (ToInformString != null)
            {
                return ToInformString(v);
            }

            if (preferredUnits == ExtendedUnits.IMPERIAL)
            {
                return ToImperialString(v);
            }
            else if (preferredUnits == ExtendedUnits.ANTIQUE)
            {
                return ToAntiqueString(v);
            }
            return ToMetricString(v);

        }

        /// <summary>
        /// A factory: each call builds a new editor. Types that do not set it get a NoUnitEditor.
        /// </summary>
        public Func<GenericEditor> Editor = () => { return new NoUnitEditor(); };
        /// <summary>
        /// Separate from Editor: BMI and the survey types set this to false while Editor keeps its
        /// default factory.
        /// </summary>
        public bool HasEditor = true;
        public int DbIcon = -1;
        /// <summary>
        /// The default delegate can only return METRIC or IMPERIAL. ANTIQUE can come only from a
        /// replacement delegate, such as the weight and height ones.
        /// </summary>
        public Func<DataModel, ExtendedUnits> GetPreferredUnits = arg => arg.IsMetric(-1L) ? ExtendedUnits.METRIC : ExtendedUnits.IMPERIAL;
        
        
        

        
        /// <summary>
        /// Returns the Rag colour of the first zone that contains y. It returns def when there are
        /// no zones, no usable target, or no zone matches.
        /// </summary>
        public Color ragColor(Double y, Color def, double target = double.NaN)
        {
            // Zones starts as an empty list, so this check only catches a type that set it to
            // null.
            if (Zones == null)
            {
                return def;
            }

            // When no target is passed in, the latest value of the TargetKey tracker is fetched.
            // Types with no TargetKey get def straight away.
            if (RelativeToTarget)
            {
                if (Double.IsNaN(target))
                {
                    if (String.IsNullOrEmpty(TargetKey))
                    {
                       return def; 
                    }
                    // The lookup is given Double.NaN along with the key. If it returns NaN, y
                    // becomes NaN and no zone matches, because every comparison with NaN is false.
                    target = CommonApp.CurrentCommonApp.getDataModel().GetLatestNumericValueForType(TargetKey, Double.NaN, -1L, null);
                }
                // A zero target makes y infinite, or NaN when y is also zero. Either result lies
                // outside every zone, so def is returned.
                y /= target;
            }
            foreach (var zone in Zones)
            {
                // Half-open test: Min is included and Max is excluded, so a value on a shared
                // bound belongs to the upper zone. Because the zones do not overlap, their order
                // in the list does not change the result.
                if (y >= zone.Min &&  y < zone.Max)
                {
                    return zone.Rag;
                }
            }

            // Reached when y lies outside every zone, as a pulse of 200 or more does.
            return def;
        }

        /// <summary>
        /// True for any type with a HealthKit block, such as WEIGHT, STEPS, SYS and DIA.
        /// </summary>
        public bool IsHealthKitCompatible()
        {
            return HealthKit != null;
        }

    }
}
