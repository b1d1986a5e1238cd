/*
 * Defines three selectable dashboard presets and the configuration that groups them. Each
 * DashboardDefinition pairs a display name and a storage key with a default widget layout, given
 * as a JSON-style array string from DashboardDefault. It also holds dictionaries that map data
 * source strings and tracker names to the widget types offered for them. DashboardDefs.Dashboards
 * collects the three presets in a list under its own storage key for the selection.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Vernacular;
using Miberio;
using Miberio.Widgets;

namespace Daldebex
{
	/// <summary>
	/// Default layouts as arrays of objects whose Type field names a widget; SIMPLE has 5 entries,
	/// while ADVANCED and EXPERT hold the same 17 entries in the same order.
	/// </summary>
	public static class DashboardDefault
	{
		public static readonly string SIMPLE   = "[{'Type':'BuddyBand2'},{'Type':'Steps'},{'Type':'StepsProgress'},{'Type':'Weight'},{'Type':'WeightGoal'}]";
		public static readonly string ADVANCED = "[{'Type':'BuddyBand2'},{'Type':'Steps'},{'Type':'StepsProgress'},{'Type':'Weight'},{'Type':'WeightGoal'},{'Type':'BloodPressure'},{'Type':'Sleep'},{'Type':'PercentPEF'},{'Type':'PercentFEV'},{'Type':'Pulse'},{'Type':'Oxygen'},{'Type':'BodyTemp'},{'Type':'Wellness'},{'Type':'Breathing'},{'Type':'Appetite'},{'Type':'Energy'},{'Type':'Cough'}]";
		public static readonly string EXPERT   = "[{'Type':'BuddyBand2'},{'Type':'Steps'},{'Type':'StepsProgress'},{'Type':'Weight'},{'Type':'WeightGoal'},{'Type':'BloodPressure'},{'Type':'Sleep'},{'Type':'PercentPEF'},{'Type':'PercentFEV'},{'Type':'Pulse'},{'Type':'Oxygen'},{'Type':'BodyTemp'},{'Type':'Wellness'},{'Type':'Breathing'},{'Type':'Appetite'},{'Type':'Energy'},{'Type':'Cough'}]";
	}

	/// <summary>
	/// Preset definitions; each SaveKey value here is distinct from the others.
	/// </summary>
	public static class DashboardDefs
	{
		/// <summary>
		/// The Simple preset sets no Editable value, unlike the other two. Both 'pulseox/jumper'
		/// and 'pulseox' map to MeasureOxygen, and the puffclicker source and the Prescription
		/// tracker map to the same three puff and medication widget types, so one widget set is
		/// reachable by either key.
		/// </summary>
		public static readonly DashboardDefinition SimpleDashConfig = new DashboardDefinition {
			Name = Catalog.MarkString("Simple", null),
			SaveKey = "user-app-dash-simple",
			Default = DashboardDefault.SIMPLE,
			WidgetsBySource = new Dictionary<string, List<Type>> {
				{"pedometer/buddyband2",   new List<Type>{typeof(BuddyBand2)}},
				{"scales/body-analyser",   new List<Type>{typeof(MeasureWeight)}},
				{"thermometer",       new List<Type>{typeof(MeasureTemp)}},
				{"peakflow/smartone",      new List<Type>{typeof(MeasurePeakFlow)}},
				{"pulseox/jumper",    new List<Type>{typeof(MeasureOxygen)}},
				{"pulseox",           new List<Type>{typeof(MeasureOxygen)}},
				{"bloodpressure",     new List<Type>{typeof(MeasureBP)}},
				{"puffclicker/puffclicker1", new List<Type>{typeof(PreventerPuffsAdult), typeof(RelieverPuffsAdult), typeof(Medication)}},
			   },
			WidgetsByTracker = new Dictionary<string, List<Type>> {
				{"Wellness",          new List<Type>{typeof(Wellness)}},
				{"Weight",            new List<Type>{typeof(WeightGoal), typeof(Weight), typeof(RMR), typeof(BMR), typeof(BMI)}},
				{"Steps",             new List<Type>{typeof(Steps)}},
				{"Calories",          new List<Type>{typeof(CaloriesBurned)}},
				{"Blood-Glucose-mmol/L", new List<Type>{typeof(BloodGlucoseMMOL)}},
				{"Prescription",      new List<Type>{typeof(PreventerPuffsAdult), typeof(RelieverPuffsAdult), typeof(Medication)}},
			},
		   };

		/// <summary>
		/// The Advanced preset is marked Editable and also lists Custom under CustomWidgets. Its
		/// Weight tracker maps to four types, with BMI before Weight and no RMR, which is a
		/// different set and order from the Simple preset. It covers many more trackers, and each
		/// maps to a single widget type apart from Weight and Prescription.
		/// </summary>
		public static readonly DashboardDefinition AdvancedDashConfig = new DashboardDefinition {
			Name = Catalog.MarkString("Advanced", null),
			SaveKey = "user-app-dash-advanced",
			Default = DashboardDefault.ADVANCED,
			Editable = true,
			WidgetsBySource = new Dictionary<string, List<Type>> {
				{"pedometer/buddyband2",   new List<Type>{typeof(BuddyBand2)}},
				{"scales/body-analyser",   new List<Type>{typeof(MeasureWeight)}},
				{"thermometer",            new List<Type>{typeof(MeasureTemp)}},
				{"peakflow/smartone",      new List<Type>{typeof(MeasurePeakFlow)}},
				{"pulseox/jumper",         new List<Type>{typeof(MeasureOxygen)}},
				{"pulseox",                new List<Type>{typeof(MeasureOxygen)}},
				{"bloodpressure",          new List<Type>{typeof(MeasureBP)}},
				{"puffclicker/puffclicker1", new List<Type>{typeof(PreventerPuffsAdult), typeof(RelieverPuffsAdult), typeof(Medication)}},
			   },
			WidgetsByTracker = new Dictionary<string, List<Type>> {
				{"Weight",               new List<Type>{typeof(WeightGoal), typeof(BMI), typeof(Weight), typeof(BMR)}},
				{"Water",                new List<Type>{typeof(Water)}},
				{"Waist-hip ratio",      new List<Type>{typeof(WaistHip)}},
				{"Visc",                 new List<Type>{typeof(VisceralFat)}},
				{"Sleep-End-Quality",    new List<Type>{typeof(Sleep)}},
				{"Room Temperature",     new List<Type>{typeof(RoomTemp)}},
				{"Respiration-rate",     new List<Type>{typeof(Resp)}},
				{"Pulse",                new List<Type>{typeof(Pulse)}},
				{"Peak-Flow",            new List<Type>{typeof(PeakFlow)}},
				{"Forced-Exhalation-Volume",  new List<Type>{typeof(FEV1)}},
				{"Pain-Score",           new List<Type>{typeof(PainScore)}},
				{"P-Aaeruginosa2",       new List<Type>{typeof(PAeruginosa2)}},
				{"P-Aeruginosa1",        new List<Type>{typeof(PAeruginosa1)}},
				{"Oxygen",               new List<Type>{typeof(Oxygen)}},
				{"Muscle",               new List<Type>{typeof(MuscleMass)}},
				{"Inspired-o2",          new List<Type>{typeof(InspiredO2)}},
				{"INR",                  new List<Type>{typeof(INR)}},
				{"Duration",             new List<Type>{typeof(ActiveTime)}},
				{"HbA1c",                new List<Type>{typeof(HbA1c)}},
				{"Energy",               new List<Type>{typeof(Energy)}},
				{"C-reactive protein",   new List<Type>{typeof(CReactiveProtein)}},
				{"Breathing",            new List<Type>{typeof(Breathing)}},
				{"Bone",                 new List<Type>{typeof(BoneMass)}},
				{"Temperature",          new List<Type>{typeof(BodyTemp)}},
				{"Fat",                  new List<Type>{typeof(BodyFat)}},
				{"Systolic-Blood-Pressure", new List<Type>{typeof(BloodPressure)}},
				{"Blood-Cholesterol",    new List<Type>{typeof(BloodCholesterol)}},
				{"Appetite",             new List<Type>{typeof(Appetite)}},
				{"Prescription",         new List<Type>{typeof(PreventerPuffsAdult), typeof(RelieverPuffsAdult), typeof(Medication)}},
			   },
			CustomWidgets = new List<Type>{typeof(Custom)},
		   };

		/// <summary>
		/// The Expert preset is Editable but maps only the puffclicker source and the Prescription
		/// tracker, both to the same three types, while its default layout names the same 17
		/// widgets as Advanced.
		/// </summary>
		public static readonly DashboardDefinition ExpertDashConfig = new DashboardDefinition {
			Name = Catalog.MarkString("Expert", null),
			SaveKey = "user-app-dash-expert",
			Default = DashboardDefault.EXPERT,
			Editable = true,
			WidgetsBySource = new Dictionary<string, List<Type>> {
				{"puffclicker/puffclicker1", new List<Type>{typeof(PreventerPuffsAdult), typeof(RelieverPuffsAdult), typeof(Medication)}},
			   },
			WidgetsByTracker = new Dictionary<string, List<Type>> {
				{"Prescription",         new List<Type>{typeof(PreventerPuffsAdult), typeof(RelieverPuffsAdult), typeof(Medication)}},
			   },
		   };

		/// <summary>
		/// Static field initializers run in textual order, so the three definitions above are
		/// already built when this list is created; moving this field above them would put null
		/// entries in the list. The list order Simple, Advanced, Expert is the order the presets
		/// are given to DashboardConfiguration, and the selection has its own SaveKey separate from
		/// each preset's key.
		/// </summary>
		public static DashboardConfiguration Dashboards = new DashboardConfiguration {
			DisallowHideSwitch = true,
			SaveKey = "user-app-dash-selection",
			Dashboards = new List<DashboardDefinition>{ SimpleDashConfig, AdvancedDashConfig, ExpertDashConfig },
		   };
	}
}
