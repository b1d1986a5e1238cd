/*
 * Builds a single table, once per process, that maps tracker keys such as "steps", "bmi" or "bm5"
 * to GraphConfiguration objects. Each entry has a graph type, a flag and, for most keys, a list of
 * TrackerZone colour bands. The private constructor fills the table, and Instance creates that one
 * object lazily with double-checked locking. GetGraphConfig hands back a new GraphConfiguration
 * built from the stored one, or null for an unknown key. AddGraphConfig writes to the same static
 * dictionary and throws on a repeated key.
 */
using System;
using System.Collections.Generic;
using Miberio.Helpers;
using Miberio.Model.Enums;
using static Miberio.Helpers.UI;
using static Miberio.Model.Entities.TrackerZone;


namespace Miberio.Model.Entities
{
    public class GraphConfigLookupTable
    {

        /// <summary>
        /// Volatile so that a thread reading _instance outside the lock sees the reference only
        /// after construction has finished.
        /// </summary>
        private static volatile GraphConfigLookupTable _instance;
        /// <summary>
        /// Guards only the creation in Instance; GetGraphConfig and AddGraphConfig take no lock.
        /// </summary>
        private static object syncRoot = new object();

        /// <summary>
        /// Static, yet allocated afresh by the instance constructor, so building a second instance
        /// would wipe and refill it.
        /// </summary>
        private static Dictionary<String, GraphConfiguration> _lookupTable;

        /// <summary>
        /// Private, so only Instance can build the table. Every key added below must be distinct,
        /// otherwise Dictionary.Add throws and construction fails.
        /// </summary>
        private GraphConfigLookupTable()
        {
            _lookupTable = new Dictionary<string, GraphConfiguration>();

			// Steps bands split a 0–1 scale at 0.6 and 1, and the top band has null as its second
			// bound; most lists below end the same way.
			List<TrackerZone> StepZones = new List<TrackerZone>()
				{new TrackerZone (0, 0.6f, ColorGBPink, ZoneSexType.Common),
					new TrackerZone (0.6f, 1, ColorGBOrange, ZoneSexType.Common),
					new TrackerZone (1, null, ColorGBGreen, ZoneSexType.Common)
				};
			// Passes null where most other configs pass a display string, and false where the line
			// graphs pass true.
			GraphConfiguration StepConfig = new GraphConfiguration("steps", null, GraphType.Bar, false, StepZones);

            AddGraphConfig(StepConfig);

			// Green 19–25 sits in the middle, with orange and then pink on either side; a value of
			// 27 falls in the 25–30 orange band.
			List<TrackerZone> BMIZones = new List<TrackerZone> 
                { new TrackerZone(0 , 12, ColorGBPink, ZoneSexType.Common ),
				  new TrackerZone(12 , 19, ColorGBOrange, ZoneSexType.Common),
				  new TrackerZone(19 , 25, ColorGBGreen, ZoneSexType.Common),
				  new TrackerZone(25 , 30, ColorGBOrange, ZoneSexType.Common),
				  new TrackerZone(30 , null, ColorGBPink, ZoneSexType.Common)  
                };
            GraphConfiguration BMIConfig = new GraphConfiguration("bmi", "BMI", GraphType.Line, true, BMIZones);

            AddGraphConfig(BMIConfig);

			List<TrackerZone> TempZones = new List<TrackerZone>
				{ new TrackerZone(0 , 35, ColorGBPink, ZoneSexType.Common ),
					new TrackerZone(35 , 36, ColorGBOrange, ZoneSexType.Common),
					new TrackerZone(36 , 38, ColorGBGreen, ZoneSexType.Common),
					new TrackerZone(38 , 39, ColorGBOrange, ZoneSexType.Common),
					new TrackerZone(39 , null, ColorGBPink, ZoneSexType.Common)  
				};
			// The only config that uses the seven-argument overload, adding 33 and 42 after the
			// zones.
			GraphConfiguration TemperatureConfig = new GraphConfiguration("temp", null, GraphType.Line, true, TempZones, 33, 42);

			AddGraphConfig(TemperatureConfig);

			List<TrackerZone> O2Zones = new List<TrackerZone>
				{ new TrackerZone(0 , 90, ColorGBPink, ZoneSexType.Common ),
					new TrackerZone(90 , 94, ColorGBOrange, ZoneSexType.Common),
					new TrackerZone(94 , null, ColorGBGreen, ZoneSexType.Common),

				};
			GraphConfiguration O2Config = new GraphConfiguration("o2", null, GraphType.Line, true, O2Zones);

			AddGraphConfig(O2Config);

			// Six bands with green at 50–90; above it, yellow (90–110) comes before orange and
			// pink.
			List<TrackerZone> PulseZones = new List<TrackerZone>
				{ new TrackerZone(0 , 40, ColorGBPink, ZoneSexType.Common ),
					new TrackerZone(40 , 50, ColorGBOrange, ZoneSexType.Common),
					new TrackerZone(50 , 90, ColorGBGreen, ZoneSexType.Common),
					new TrackerZone(90 , 110, ColorSCYellow, ZoneSexType.Common),
					new TrackerZone(110 , 130, ColorGBOrange, ZoneSexType.Common),
					new TrackerZone(130 , null, ColorGBPink, ZoneSexType.Common)  

				};
			GraphConfiguration PulseConfig = new GraphConfiguration("pulse",null, GraphType.Line, true, PulseZones);

			AddGraphConfig(PulseConfig);

			List<TrackerZone> FEVZones = new List<TrackerZone>
				{ new TrackerZone(0 , 0.4f, ColorGBPink, ZoneSexType.Common ),
					new TrackerZone(0.4f, 0.59f, ColorGBOrange, ZoneSexType.Common),
					new TrackerZone(0.6f, 0.79f, ColorSCYellow, ZoneSexType.Common),
					new TrackerZone(0.8f , null, ColorGBGreen, ZoneSexType.Common)
				};
			// The label carries a subscript character, so it differs from the plain "fev" key.
			GraphConfiguration FEVConfig = new GraphConfiguration("fev", "FEV₁", GraphType.Line, true, FEVZones);

			AddGraphConfig(FEVConfig);

			List<TrackerZone> PEFZones = new List<TrackerZone>
				{ new TrackerZone(0 , 0.5f, ColorGBPink, ZoneSexType.Common ),
					new TrackerZone(0.5f , 0.8f, ColorSCYellow, ZoneSexType.Common),
					new TrackerZone(0.8f , null, ColorGBGreen, ZoneSexType.Common)

				};
			GraphConfiguration PEFConfig = new GraphConfiguration("pef", null, GraphType.Line, true, PEFZones);

			AddGraphConfig(PEFConfig);

			// This and the mg/dL entry are the only configs built without a zone list.
			GraphConfiguration BloodGlucoseMMConfig = new GraphConfiguration("bm1", "Blood Glucose(mmol/L)", GraphType.Line, true);

			AddGraphConfig(BloodGlucoseMMConfig);

			GraphConfiguration BloodGlucoseMgConfig = new GraphConfiguration("bm2", "Blood Glucose(mg/dL)", GraphType.Line, true);

			AddGraphConfig(BloodGlucoseMgConfig);

			// Unlike most lists, the lowest band here is orange rather than pink.
			List<TrackerZone> BloodGlucoseHbA1cZones = new List<TrackerZone>
				{ new TrackerZone(0, 4, ColorGBOrange, ZoneSexType.Common ),
					new TrackerZone(4.1f, 5.9f, ColorGBGreen, ZoneSexType.Common),
					new TrackerZone(6, 7.5f, ColorGBOrange, ZoneSexType.Common),
					new TrackerZone(7.5f, null, ColorGBPink, ZoneSexType.Common)  
				};
			GraphConfiguration BloodGlucoseHbA1cConfig = new GraphConfiguration("bm3", "HbA1c(%)", GraphType.Line, true, BloodGlucoseHbA1cZones);

			AddGraphConfig(BloodGlucoseHbA1cConfig);
           
			// Starts green and worsens upward: 5.0 is green, 5.5 orange and 6.5 pink.
			List<TrackerZone> BloodCholesterolZones = new List<TrackerZone>
				{ new TrackerZone(0 , 5.2f, ColorGBGreen, ZoneSexType.Common),
					new TrackerZone(5.2f, 6.2f, ColorGBOrange, ZoneSexType.Common ),
					new TrackerZone(6.2f , null, ColorGBPink, ZoneSexType.Common)  
				};
			GraphConfiguration BloodCholesterolConfig = new GraphConfiguration("bm4", "Blood Cholesterol(mmol/L)", GraphType.Line, true, BloodCholesterolZones);

			AddGraphConfig(BloodCholesterolConfig);
  
			// Both blood-pressure lists use the ColorBP colours in the same seven-step order, so
			// systolic 135 (130–140) and diastolic 87 (85–90) both get ColorBPHighNormal.
			List<TrackerZone> SBPZones = new List<TrackerZone>
                { new TrackerZone(0 , 90, ColorBPLow, ZoneSexType.Common ),
				  new TrackerZone(90 , 120, ColorBPOptimal, ZoneSexType.Common ),
				  new TrackerZone(120 , 130, ColorBPNormal, ZoneSexType.Common ),
				  new TrackerZone(130 , 140, ColorBPHighNormal, ZoneSexType.Common ),
				  new TrackerZone(140 , 160, ColorBPMild, ZoneSexType.Common ),
				  new TrackerZone(160 , 180, ColorBPModerate, ZoneSexType.Common ),
				  new TrackerZone(180 , null, ColorBPSevere, ZoneSexType.Common ),
                };
            GraphConfiguration SBPConfig = new GraphConfiguration("bm5", "Systolic Blood Pressure(mmHg)", GraphType.Line, true, SBPZones);

            AddGraphConfig(SBPConfig);

			List<TrackerZone> DBPZones = new List<TrackerZone>
                { new TrackerZone(0 , 60, ColorBPLow, ZoneSexType.Common ),
				  new TrackerZone(60 , 80, ColorBPOptimal, ZoneSexType.Common ),
				  new TrackerZone(80 , 85, ColorBPNormal, ZoneSexType.Common ),
				  new TrackerZone(85 , 90, ColorBPHighNormal, ZoneSexType.Common ),
				  new TrackerZone(90 , 100, ColorBPMild, ZoneSexType.Common ),
				  new TrackerZone(100 , 110, ColorBPModerate, ZoneSexType.Common ),
				  new TrackerZone(110 , null, ColorBPSevere, ZoneSexType.Common ),
                };
            GraphConfiguration DBPConfig = new GraphConfiguration("bm6", "Diastolic Blood Pressure(mmHg)", GraphType.Line, true, DBPZones);

            AddGraphConfig(DBPConfig);
			// The top band ends at a finite 200 rather than null.
			List<TrackerZone> BloodCRPZones = new List<TrackerZone>
				{ new TrackerZone(0 , 10, ColorGBGreen, ZoneSexType.Common),
					new TrackerZone(10, 40, ColorGBOrange, ZoneSexType.Common ),
					new TrackerZone(40, 200, ColorGBPink, ZoneSexType.Common )
				};
			GraphConfiguration BloodCRPConfig = new GraphConfiguration("bm7", "C-Reactive Protein(10 mg/L)", GraphType.Line, true, BloodCRPZones);

			AddGraphConfig(BloodCRPConfig);

			// The only list that mixes Male and Female bands, three per sex. At 0.9 a male falls
			// in orange (0–0.95) and a female in green (0.8–0.95); the male top band ends at
			// float.MaxValue and the female one at null.
			List<TrackerZone> WTHZones = new List<TrackerZone>
			{ new TrackerZone(0, 0.95f, ColorGBOrange, ZoneSexType.Male),
				new TrackerZone(0.95f , 1, ColorGBGreen, ZoneSexType.Male ),
				new TrackerZone(1, float.MaxValue, ColorGBPink, ZoneSexType.Male),
				new TrackerZone(0 , 0.8f, ColorGBOrange, ZoneSexType.Female ),
				new TrackerZone(0.8f , 0.95f, ColorGBGreen, ZoneSexType.Female),
				new TrackerZone(0.95f , null , ColorGBPink, ZoneSexType.Female) 
			};
			GraphConfiguration WTHConfig = new GraphConfiguration("bm9", "Waist-to-hip ratio", GraphType.Line, true, WTHZones);

			AddGraphConfig(WTHConfig);

			List<TrackerZone> SleepDeepZones = new List<TrackerZone>
				{ new TrackerZone(0 , 30, ColorGBPink, ZoneSexType.Common ),
					new TrackerZone(60 , 90, ColorGBOrange, ZoneSexType.Common),
					new TrackerZone(90 , 100, ColorGBGreen, ZoneSexType.Common)
				};
			// The sleep configs use GraphType.Sleep with the flag false, and their bands lie
			// within 0–100.
			GraphConfiguration SleepDeepConfig = new GraphConfiguration("sleep_deep", "Deep sleep", GraphType.Sleep, false, SleepDeepZones);
			AddGraphConfig(SleepDeepConfig);

			List<TrackerZone> SleepDisturbedZones = new List<TrackerZone>
				{ new TrackerZone(0 , 15, ColorGBGreen, ZoneSexType.Common),
					new TrackerZone(15, 40, ColorGBOrange, ZoneSexType.Common ),
					new TrackerZone(40, 100, ColorGBPink, ZoneSexType.Common )
				};
			GraphConfiguration SleepsDisturbedConfig = new GraphConfiguration("sleep_disturbed", "Disturbed sleep", GraphType.Sleep, false, SleepDisturbedZones);
			AddGraphConfig(SleepsDisturbedConfig);

			// Listed from the highest band down; here lower values are green.
			List<TrackerZone> SleepAwakeZones = new List<TrackerZone>
				{ new TrackerZone(15 , 100, ColorGBPink, ZoneSexType.Common ),
					new TrackerZone(5, 15, ColorGBOrange, ZoneSexType.Common),
					new TrackerZone(0, 5, ColorGBGreen, ZoneSexType.Common)
				};
			GraphConfiguration SleepAwakeConfig = new GraphConfiguration("sleep_awake", "Awake", GraphType.Sleep, false, SleepAwakeZones);
			AddGraphConfig(SleepAwakeConfig);

			List<TrackerZone> SleepSpanZones = new List<TrackerZone>
                { new TrackerZone(0 , 3, ColorGBPink, ZoneSexType.Common ),
				  new TrackerZone(3 , 6, ColorGBOrange, ZoneSexType.Common),
				  new TrackerZone(6 , null, ColorGBGreen, ZoneSexType.Common)  
                };
			// A bar graph like steps, with bands split at 3 and 6.
			GraphConfiguration SleepSpanConfig = new GraphConfiguration("sleep_span", "Sleep time", GraphType.Bar, false, SleepSpanZones);
			AddGraphConfig(SleepSpanConfig);

        }

        /// <summary>
        /// The outer null check skips the lock once the table exists. The inner check stops two
        /// threads that both saw null from each building it and resetting the static dictionary.
        /// </summary>
        public static GraphConfigLookupTable Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new GraphConfigLookupTable();
                        }
                    }
                }

                return _instance;
            }
        }


        /// <summary>
        /// Looks the key up with the dictionary's default, case-sensitive comparer; an unknown key
        /// yields null.
        /// </summary>
        public GraphConfiguration GetGraphConfig(string trackerName)
        {
            GraphConfiguration conf = null;
            if (_lookupTable.ContainsKey(trackerName))
            {
                 conf = _lookupTable[trackerName];
            }

            //there must be no way to change this after is has been generated.

            if (conf != null)
            {
                // The caller gets a separate object made by the copy constructor, not the stored
                // entry itself.
                conf = new GraphConfiguration(conf);
            }
            return conf;
        }

        public void AddGraphConfig(GraphConfiguration config)
        {
            // Dictionary.Add throws ArgumentException on a duplicate key and ArgumentNullException
            // when TrackerKey is null. An entry added later is visible to every later lookup.
            _lookupTable.Add(config.TrackerKey, config);

        }




    }
}
