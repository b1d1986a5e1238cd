/*
 * Static lookup tables tie tracker names to group keys and hold label strings marked with
 * Catalog.MarkString, and EditorFactory uses those tables to build DataDisplay views for one
 * tracker's group or for a whole group. TrackerGroups.Mapping is the shared state: both list
 * builders scan it in order, so its order sets both display order and which group wins for a
 * tracker listed more than once. GlucoseReadingTypeMetaData turns a stored numeric code into a
 * translated label. The remaining classes are plain data holders with no logic of their own.
 */
using System;
using System.Collections.Generic;
using NGraphics;
using Vernacular;

namespace Miberio {
	/// <summary>
	/// Holds category label keys marked for translation, one per group; there are no entries here
	/// for sleep, medication, custom or the under-16 composition group that TrackerGroups defines.
	/// </summary>
	public static class TrackerGroupIcons {
		public readonly static string ACTIVITY = Catalog.MarkString("trackercategory_activity");
		public readonly static string COMPOSITION = Catalog.MarkString("trackercategory_composition");
		public readonly static string LUNGFUNC = Catalog.MarkString("trackercategory_lungfunc");
		public readonly static string OXYGEN = Catalog.MarkString("trackercategory_oxygen");
		public readonly static string CARDIOVASCULAR = Catalog.MarkString("trackercategory_cardio");
		public readonly static string TEMPERATURE = Catalog.MarkString("trackercategory_temp");
		public readonly static string BIOMARKERS = Catalog.MarkString("trackercategory_bio");
		public readonly static string WELLBEING = Catalog.MarkString("trackercategory_wellbeing");
		public readonly static string OTHER = Catalog.MarkString("trackercategory_other");
	}

	/// <summary>
	/// PREVENTER and RELIEVER are compile-time literals and are not passed through
	/// Catalog.MarkString, unlike the other entries.
	/// </summary>
	public static class MedicationTypes {
		public const string PREVENTER = "Preventer";
		public readonly static string LTRA = Catalog.MarkString("LTRAs");
		public const string RELIEVER = "Reliever";
		public readonly static string STEROID = Catalog.MarkString("Steroid");
		public readonly static string ANTIBIOTIC = Catalog.MarkString("Antibiotic");
		public readonly static string BRONCHODILATOR = Catalog.MarkString("Bronchodilator");
		public readonly static string DECONGESTANT = Catalog.MarkString("Decongestant");
		public readonly static string ANTIHISTAMINE = Catalog.MarkString("Antihistamine");
		public readonly static string OTHER = Catalog.MarkString("Other");
	}

	/// <summary>
	/// These keys are the values stored in Mapping, so a group passed to
	/// CreateTrackerListForActivity must match one of them exactly, case included.
	/// </summary>
	public static class TrackerGroups {
		public const string ACTIVITY     = "activity";
		public const string COMPOSITION = "composition";
		public const string COMPOSITION_U16 = "composition-under16";
		public const string LUNGFUNC     = "lungfunc";
		public const string OXYGEN       = "oxygen";
		public const string CARDIOVASCULAR="cardiovascular";
		public const string TEMPERATURE  = "temperature";
		public const string MEDICATION   = "medication";
		public const string BIOMARKERS   = "biomarkers";
		public const string WELLBEING    = "wellbeing";
		public const string SLEEP        = "sleep";
		public const string CUSTOM       = "custom";


		/// <summary>
		/// Scans Mapping once and keeps every tracker whose group equals activity, in Mapping
		/// order; "lungfunc" yields six names, an unknown group yields an empty list, and a null
		/// activity throws because Equals is called on it.
		/// </summary>
		public static List<string> CreateTrackerListForActivity (string activity) {
			///<summary>This creates a list of tracker names in this page for a group of trackers</summary>
			List<string> results = new List<string> ();
			foreach (KeyValuePair<string,string> kvp in Mapping) {
				if (activity.Equals (kvp.Value)) {
					results.Add (kvp.Key);
				}
			}
			return results;
		}

		public static List<string> CreateTrackerListForTracker (string trackername) {
			///<summary>This creates a list of tracker names in this page for a group of trackers</summary>
			string ourGroup = null;
			foreach (KeyValuePair<string, string> kvp in Mapping) {
				if (kvp.Key.Equals (trackername)) {
					ourGroup = kvp.Value;
				}
			}
			List<string> results = new List<string> ();
			// The requested tracker is always placed first, even when it is not in Mapping, in
			// which case the result holds only that name.
			results.Add (trackername);
			if (ourGroup != null) {
				foreach (KeyValuePair<string, string> kvp in Mapping) {
					// Skipping trackername keeps it from appearing twice; for "Pulse" the result
					// is Pulse, Oxygen, Respiration-rate.
					if ((!kvp.Key.Equals(trackername))&&(ourGroup.Equals (kvp.Value))) {
						results.Add (kvp.Key);
					}
				}
			}
			return results;
		}

		/// <summary>
		/// Kept as an ordered list rather than a dictionary because Weight, Height, BMI and Pulse
		/// appear under more than one group, and entry order decides both listing order and group
		/// resolution.
		/// </summary>
		public static readonly List<KeyValuePair<string, string>> Mapping = new List<KeyValuePair<string, string>>() { 
			new KeyValuePair<string, string>("Sleep-End-Good", SLEEP), 
			new KeyValuePair<string, string>("Sleep-End-Awake", SLEEP), 
			new KeyValuePair<string, string>("Sleep-End-Total", SLEEP), 
			new KeyValuePair<string, string>("Sleep-End-Disturbed", SLEEP), 
			new KeyValuePair<string, string>("Sleep-End-Quality", SLEEP),
			new KeyValuePair<string, string>("Steps", ACTIVITY), 
			new KeyValuePair<string, string>("Calories", ACTIVITY), 
			new KeyValuePair<string, string>("Distance", ACTIVITY),
			new KeyValuePair<string, string>("Duration", ACTIVITY),
			new KeyValuePair<string, string>("Step-target", ACTIVITY),
			new KeyValuePair<string, string>("Weight", COMPOSITION), 
			new KeyValuePair<string, string>("Height", COMPOSITION),
			new KeyValuePair<string, string>("Fat", COMPOSITION), 
			new KeyValuePair<string, string>("Visc", COMPOSITION),
			new KeyValuePair<string, string>("Muscle", COMPOSITION), 
			new KeyValuePair<string, string>("Bone", COMPOSITION),
			new KeyValuePair<string, string>("Water", COMPOSITION), 
			new KeyValuePair<string, string>("BMI", COMPOSITION),
			new KeyValuePair<string, string>("BMR", COMPOSITION), 
			new KeyValuePair<string, string>("RMR", COMPOSITION),
			new KeyValuePair<string, string>("Neck-Size", COMPOSITION), 
			new KeyValuePair<string, string>("Waist-hip ratio", COMPOSITION),
			new KeyValuePair<string, string>("Weight-target", COMPOSITION),
			new KeyValuePair<string, string>("Weight", COMPOSITION_U16), 
			new KeyValuePair<string, string>("Height", COMPOSITION_U16),
			new KeyValuePair<string, string>("BMI", COMPOSITION_U16), 

			new KeyValuePair<string, string>("Systolic-Blood-Pressure", CARDIOVASCULAR),
			new KeyValuePair<string, string>("Diastolic-Blood-Pressure", CARDIOVASCULAR),
			new KeyValuePair<string, string>("Pulse", CARDIOVASCULAR),
			new KeyValuePair<string, string>("Blood-Pressure", CARDIOVASCULAR),
			new KeyValuePair<string, string>("Oxygen", OXYGEN), 
			new KeyValuePair<string, string>("Pulse", OXYGEN),
			new KeyValuePair<string, string>("Respiration-rate", OXYGEN),
			new KeyValuePair<string, string>("Peak-Flow", LUNGFUNC),
			new KeyValuePair<string, string>("Forced-Exhalation-Volume", LUNGFUNC),
			new KeyValuePair<string, string>("PercentPEF", LUNGFUNC), 
			new KeyValuePair<string, string>("PercentFEV", LUNGFUNC),
			new KeyValuePair<string, string>("Pef-target", LUNGFUNC), 
			new KeyValuePair<string, string>("Fev1-target", LUNGFUNC),
			new KeyValuePair<string, string>("Room Temperature", TEMPERATURE),
			new KeyValuePair<string, string>("Temperature", TEMPERATURE),
			new KeyValuePair<string, string>("Prescription-Dose", MEDICATION),
			new KeyValuePair<string, string>("InhalerPreventer", MEDICATION),
			new KeyValuePair<string, string>("InhalerReliever", MEDICATION),
			new KeyValuePair<string, string>("Wellness", WELLBEING),
			new KeyValuePair<string, string>("Cough", WELLBEING),
			new KeyValuePair<string, string>("Appetite", WELLBEING),
			new KeyValuePair<string, string>("Breathing", WELLBEING),
			new KeyValuePair<string, string>("Energy", WELLBEING),
			new KeyValuePair<string, string>("Pain-Score", WELLBEING),
			new KeyValuePair<string, string>("Inspired-o2", WELLBEING),
			new KeyValuePair<string, string>("Conciousness", WELLBEING),
			new KeyValuePair<string, string>("Have-Irregular-Hearbeat", WELLBEING),
			new KeyValuePair<string, string>("Blood-Glucose-mmol/L", BIOMARKERS),
			new KeyValuePair<string, string>("Blood-Ketone", BIOMARKERS), 
			new KeyValuePair<string, string>("Blood-Glucose-Type", BIOMARKERS), 
			new KeyValuePair<string, string>("Blood-Cholesterol", BIOMARKERS),
			new KeyValuePair<string, string>("HbA1c", BIOMARKERS),
			new KeyValuePair<string, string>("P-Aeruginosa1", BIOMARKERS),
			new KeyValuePair<string, string>("P-Aaeruginosa2", BIOMARKERS),
			new KeyValuePair<string, string>("INR", BIOMARKERS),
			new KeyValuePair<string, string>("C-reactive protein", BIOMARKERS),
		};
		public readonly static List<string> PrimaryTrackers = new List<string>() {
			"Steps", "Weight"
		};

	}

	public static class EditorFactory {
		/// <summary>
		/// Passes the tracker's whole group, with the tracker first, so the editor shows its
		/// sibling trackers alongside it.
		/// </summary>
		public static Xamarin.Forms.View CreateEditorFor ( string tracker, DateTime? target_date ) {
			return new DataDisplay ( TrackerGroups.CreateTrackerListForTracker (tracker), target_date, true, true );
		}
		/// <summary>
		/// Builds the editor from every tracker in the named group; an unknown group gives
		/// DataDisplay an empty list.
		/// </summary>
		public static Xamarin.Forms.View CreateEditorForActivity ( string activity, DateTime? target_date ) {
			return new DataDisplay ( TrackerGroups.CreateTrackerListForActivity ( activity ), target_date, true, true );
		}

	}

	public class GlucoseReadingTypeMetaData: MetaData
	{
	
		public override string ToHumanString (double v)
		{
			// The cast truncates toward zero, so -1.5 becomes -1 (preprandial), 1.9 becomes 1
			// (postprandial), and 0, 3 or -0.5 fall through to NONE.
			int n = (int)v;
			if (n == -1) {
				return Catalog.GetString (GlucoseReadingTypeLabels.PREPRANDIAL);
			} else if(n ==1) {
				return Catalog.GetString (GlucoseReadingTypeLabels.POSTPRANDIAL);
			} else if(n == 2) {
				return Catalog.GetString (GlucoseReadingTypeLabels.FASTING);
			} else {
				return Catalog.GetString (GlucoseReadingTypeLabels.NONE);
			}
		}

		/// <summary>
		/// A reading type has no unit, so every unit-system variant returns the same label as
		/// ToHumanString.
		/// </summary>
		public override string ToAntiqueString (double v)
		{
			return ToHumanString (v);
		}
		public override string ToMetricString (double v)
		{
			return ToHumanString (v);
		}

		public override string ToImperialString (double v)
		{
			return ToHumanString (v);
		}

	}

	public class MetaDataZone {
		/// <summary>
		/// Min and max are of the natural data store.
		/// </summary>
		public double Min, Max;
		/// <summary>
		/// Color and Rag are two separate colours stored per zone alongside its Min and Max bounds.
		/// </summary>
		public Color Color, Rag;
	}

	public class HealthKitType {
		public HealthKitTypeType type { get; set; }
		public int key { get; set; }
	}
	public class HealthKitMeta {
		public string Label;
		public HealthKitType Tracker;
		public string Units;
		/// <summary>
		/// Defaults to an identity conversion, so stored values pass through unchanged unless a
		/// specific conversion is assigned.
		/// </summary>
		public Func<double, double> DbToHk = (v) => v;
		public bool IsSubUnit;
		public int MasterType = -1;
		/// <summary>
		/// These three lists are not initialised and stay null until a caller assigns them.
		/// </summary>
		public List<MetaData> RequiredTypes, OptionalTypes, LinkedTypes;
		/// <summary>
		/// Defaults to false, meaning display is not deferred unless set.
		/// </summary>
		public bool DeferDisplay = false;
	}

	public class AgeTrackerMeta
	{
		public int age;
		public string age_over_activity;
		public string age_under_activity;
	}
}
