/*
 * Defines two dashboard layouts, one for the person being cared for and one for the carer, and
 * groups them into the sets each kind of user can pick from. Each layout pairs a JSON default
 * widget list with tables that map data sources and trackers to widget types. The two selection
 * sets at the end reference the layouts by field, so they must stay declared after them.
 */
using System;
using System.Collections.Generic;
using Miberio;
using Miberio.Widgets;
using Vernacular;

namespace Asthma
{
	public static class DashboardDefs
	{
		/// <summary>
		/// An explicit static constructor, even an empty one, makes the field initializers run when
		/// the class is first used rather than at a time the runtime picks.
		/// </summary>
		static DashboardDefs()
		{	
		}

		/// <summary>
		/// Both "pulseox/jumper" and "pulseox" map to MeasureOxygen, so either source key yields
		/// the same widget.
		/// </summary>
		public static readonly DashboardDefinition PatientDashConfig = new DashboardDefinition
		{
			Name = Catalog.MarkString("Caree View", null),
			SaveKey = AsthmaParameterName.DASH_PATIENT_CONFIG,
			Default = "[{\"Type\":\"PreventerPuffs\"},{\"Type\":\"RelieverPuffs\"},{\"Type\":\"Under12SurveyScore\"}]",
			Editable= true,
			WidgetsBySource = new Dictionary<string, List<Type>>
			{
				{ "puffclicker/puffclicker1", new List<Type> { typeof(RelieverPuffs), typeof(PreventerPuffs) } },
				{ "pedometer/buddyband2", new List<Type> { typeof(BuddyBand2) } },				
				{ "scales/body-analyser", new List<Type> { typeof(MeasureWeight) } },
				{ "thermometer", new List<Type> { typeof(MeasureTemp) } },
				{ "peakflow/smartone", new List<Type> { typeof(MeasurePeakFlow) } },
				{ "pulseox/jumper", new List<Type> { typeof(MeasureOxygen) } },
				{ "pulseox", new List<Type> { typeof(MeasureOxygen) } },
				{ "bloodpressure", new List<Type> { typeof(MeasureBP) } }
			},
			WidgetsByTracker = new Dictionary<string, List<Type>>
			{
				{ "Wellness", new List<Type> { typeof(Wellness) } },
				{ "Weight", new List<Type> { typeof(Weight) } },
				{ "Steps", new List<Type> { typeof(Steps) } }
			}
		};

		/// <summary>
		/// This matches the patient layout except for two things: its default lists nine widgets
		/// instead of three, and puff clicker data goes to the Adult puff widgets.
		/// </summary>
		public static readonly DashboardDefinition CarerDashConfig = new DashboardDefinition
		{
			Name = Catalog.MarkString("Carer View", null),
			SaveKey = AsthmaParameterName.DASH_CARER_CONFIG,
			Default = "[{\"Type\":\"PreventerPuffs\"},{\"Type\":\"RelieverPuffs\"},{\"Type\":\"Under12SurveyScore\"},{\"Type\":\"Weight\"},{\"Type\":\"Steps\"},{\"Type\":\"PercentPEF\"},{\"Type\":\"PercentFEV\"},{\"Type\":\"Oxygen\"},{\"Type\":\"BodyTemp\"}]",
			Editable= true,
			WidgetsBySource = new Dictionary<string, List<Type>>
			{
				{ "puffclicker/puffclicker1", new List<Type> { typeof(RelieverPuffsAdult), typeof(PreventerPuffsAdult) } },
				{ "pedometer/buddyband2", new List<Type> { typeof(BuddyBand2) } },				
				{ "scales/body-analyser", new List<Type> { typeof(MeasureWeight) } },
				{ "thermometer", new List<Type> { typeof(MeasureTemp) } },
				{ "peakflow/smartone", new List<Type> { typeof(MeasurePeakFlow) } },
				{ "pulseox/jumper", new List<Type> { typeof(MeasureOxygen) } },
				{ "pulseox", new List<Type> { typeof(MeasureOxygen) } },
				{ "bloodpressure", new List<Type> { typeof(MeasureBP) } }
			},
			WidgetsByTracker = new Dictionary<string, List<Type>>
			{
				{ "Wellness", new List<Type> { typeof(Wellness) } },
				{ "Weight", new List<Type> { typeof(Weight) } },
				{ "Steps", new List<Type> { typeof(Steps) } }
			}
		};

		/// <summary>
		/// Static initializers run in declaration order, so moving this above the layouts it lists
		/// would fill the list with nulls.
		/// </summary>
		public static DashboardConfiguration CarerDashboards = new DashboardConfiguration
		{
			SaveKey = AsthmaParameterName.DASH_SELECTION_CARER,
			Dashboards = new List<DashboardDefinition> { DashboardDefs.CarerDashConfig, DashboardDefs.PatientDashConfig },
			DisallowHideSwitch= false
		};

		/// <summary>
		/// Patients get only their own layout, while carers can choose either layout.
		/// </summary>
		public static DashboardConfiguration PatientDashboards = new DashboardConfiguration
		{
			SaveKey = AsthmaParameterName.DASH_SELECTION_PATIENT,
			Dashboards = new List<DashboardDefinition> { DashboardDefs.PatientDashConfig },
			DisallowHideSwitch= false
		};

	}
}
