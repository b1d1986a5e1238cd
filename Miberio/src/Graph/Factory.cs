/*
 * Builds a per-day record of hospital stays, antibiotic and steroid use and asthma attacks from
 * the shared data model. The record covers the span from the earliest numeric data, looked up with
 * a limit ten years back, to tomorrow. The factory passes itself to every graph data source it
 * creates. CreateDataSource and CreateDrawDelegate map a tracker key to a source or a drawing
 * strategy: named keys first, then keys starting with "Med-batch", then any key with metadata, and
 * otherwise null. The static helpers give short labels and the id part of batch tracker keys.
 */
using System;
using SelviTro;
using Xamarin.Forms;

namespace Miberio.Graph
{
	public class Factory
	{
		/// <summary>
		/// Whole days from EarliestDate to ReferenceDate, rounded up; an earliest date ten days
		/// before today at midnight gives 11.
		/// </summary>
		public int TotalDays = 0;
		public DataModel DataModel { get; private set; }
		public DateTime EarliestDate { get; private set; }
		public DateTime ReferenceDate { get; private set; }
		/// <summary>
		/// The antibiotic, steroid and asthma passes look a day up with FindFirst and set a flag on
		/// the found entry instead of adding a second item.
		/// </summary>
		public SortedHospitalItem HospitalDays = new SortedHospitalItem();
		public PrescriptionManager pr_manager = new PrescriptionManager();

		public Factory()
		{
			DataModel = CommonApp.CurrentCommonApp.getDataModel();

			// copy to current from historic
			foreach (PrescriptionObject p in pr_manager.Prescriptions)
			{
				pr_manager.UpdateBatches(p);
			}

			// Tomorrow at midnight, so readings taken at any time today fall inside the range.
			ReferenceDate = DateTime.Today.AddDays(1);
			DataModel dm = DataModel;

			// truncated to midnight and converted to UTC from local
			// converted back here to enable correct calculation on day boundaries
			EarliestDate = dm.GetEarliestNumericDataDate(DateTime.Today.AddYears(-10)).ToLocalTime();
			TotalDays = (int)Math.Ceiling((ReferenceDate - EarliestDate).TotalDays);

			dm.NumericDataForTracker("In-Hospital", EarliestDate, ReferenceDate, (date, val) =>
			{
				// Only positive readings mark a hospital day; zero or negative values add nothing.
				if (val > 0)
				{
					// Dropping the time part lets later passes match entries by calendar day.
					var d = date.Date;
					HospitalDays.Add(new HospitalItem() { Date = d, Hospital = true });
				}
			});

			dm.JsonDataForTracker("Antibiotic", EarliestDate, ReferenceDate, (date, val, arg) =>
			{
				// JSON values of two characters or fewer, such as an empty array, are ignored.
				if (val.Length > 2)
				{
					var d = date.Date;
					int index = HospitalDays.FindFirst(d);

					if (index < 0)
					{
						HospitalDays.Add(new HospitalItem()
						{
							Date = d,
							Antibiotic = true
						});
					}
					else
					{
						// A day already present, for example a hospital day, gains the flag on its
						// existing entry.
						HospitalDays[index].Antibiotic = true;
					}
				}
			});

			dm.JsonDataForTracker("Steroid", EarliestDate, ReferenceDate, (date, val, arg) =>
			{
				if (val.Length > 2)
				{
					var d = date.Date;
					int index = HospitalDays.FindFirst(d);

					if (index < 0)
					{
						HospitalDays.Add(new HospitalItem()
						{
							Date = d,
							Steroid = true
						});
					}
					else
					{
						HospitalDays[index].Steroid = true;
					}
				}
			});

			// Unlike the antibiotic and steroid passes, every asthma attack record marks its day,
			// whatever the length of its value.
			dm.JsonDataForTracker("Asthma-Attack", EarliestDate, ReferenceDate, (date, val, arg) => {
				var d = date.Date;
				int index = HospitalDays.FindFirst(d);

				if (index < 0)
				{
					HospitalDays.Add(new HospitalItem()
					{
						Date = d,
						AsthmaAttack = true
					});
				}
				else
				{
					HospitalDays[index].AsthmaAttack = true;
				}
			});
		}

		public DataSource CreateNullSource()
		{
			return new NullDataSource(this);
		}

	    /// <summary>
	    /// Falls back to the key itself when no metadata matches.
	    /// </summary>
	    public static string GetShortLabelFor(string key)
	    {
	        MetaData md = CommonApp.CurrentCommonApp.getDataModel().FindMetadata(key);
	        if (md != null) { return md.ShortLabel; }
	        return key;
	    }

	    /// <summary>
	    /// Returns the part after the first colon, so "Med-batch:a:b" gives "a"; a key with no
	    /// colon has no second part and the index throws.
	    /// </summary>
	    public static string GetBatchTrackerID(string tracker)
	    {
	        string[] subKeys = tracker.Split(':');
	        return subKeys[1];
	    }

	    /// <summary>
	    /// Only the prefix is checked, so any key starting with "Med-batch" counts, with or without
	    /// a colon.
	    /// </summary>
	    public static bool IsBatchTracker (string tracker)
	    {
	        string trackerPrefix = "Med-batch";
	        return tracker.StartsWith(trackerPrefix);
	    }

		/// <summary>
		/// Named keys are tested before the batch prefix, so "Med-Steroid" and the like never reach
		/// it; unknown keys without metadata return null.
		/// </summary>
		public DataSource CreateDataSource(string key, double avg_size, double bucket_size, double visible)
		{
			if (key.Equals("Weight"))
			{
				return new WeightSource(this, avg_size, bucket_size, visible);
			}
			if (key.Equals("Blood-Pressure"))
			{
				return new BloodPressureSource(this, avg_size, bucket_size, visible);
			}
			if (key.Equals("BMI"))
			{
				return new BMISource(this, avg_size, bucket_size, visible);
			}
			if (key.Equals("BMR"))
			{
				return new BMRSource(this, avg_size, bucket_size, visible);
			}
			if (key.Equals("RMR"))
			{
				return new RMRSource(this, avg_size, bucket_size, visible);
			}
			if (key.Equals("PercentFEV"))
			{
				// The first key names the percent measure and the second the base measure it
				// relates to.
				return new PercentSource(MetaData.PERCENT_FEV, MetaData.FEV, this, avg_size, bucket_size, visible);
			}
			if (key.Equals("PercentPEF"))
			{
				return new PercentSource(MetaData.PERCENT_PEF, MetaData.PEF, this, avg_size, bucket_size, visible);
			}
			if (key.Equals("InhalerReliever"))
			{
				return new MedicationSource(this, "InhalerReliever", avg_size, bucket_size, visible);
			}
			if (key.Equals("InhalerPreventer"))
			{
				return new MedicationSource(this, "InhalerPreventer", avg_size, bucket_size, visible);
			}
			if (key.Equals("Med-Steroid"))
			{
				return new MedicationSource(this, "Med-Steroid", avg_size, bucket_size, visible);
			}
			if (key.Equals("Med-Antibiotic"))
			{
				return new MedicationSource(this, "Med-Antibiotic", avg_size, bucket_size, visible);
			}
			if (key.Equals("Med-Decongestant"))
			{
				return new MedicationSource(this, "Med-Decongestant", avg_size, bucket_size, visible);
			}
			if (key.Equals("Med-Antihistamine"))
			{
				return new MedicationSource(this, "Med-Antihistamine", avg_size, bucket_size, visible);
			}
			if (key.Equals("Med-Bronchodilator"))
			{
				return new MedicationSource(this, "Med-Bronchodilator", avg_size, bucket_size, visible);
			}
			if (key.Equals("Med-LTRA"))
			{
				return new MedicationSource(this, "Med-LTRA", avg_size, bucket_size, visible);
			}
			if (key.Equals("Med-Other"))
			{
				return new MedicationSource(this, "Med-Other", avg_size, bucket_size, visible);
			}
			if (key.Equals("Asthma-Over12-Survey"))
			{
				// Both survey sources read the "score" field of the embedded data.
				return new EmbeddedSource(this, MetaData.ASTHMA_OVER12_SURVEY, "score", avg_size, bucket_size, visible);
			}
			if (key.Equals("Asthma-Under12-Survey"))
			{
				return new EmbeddedSource(this, MetaData.ASTHMA_UNDER12_SURVEY, "score", avg_size, bucket_size, visible);
			}
			// Special case for Medication Research Batch Trackers
			if (IsBatchTracker(key))
			{
				// The whole key, prefix included, is passed on.
				return new MedicationSource(this, key, avg_size, bucket_size, visible);
			}
			MetaData md = CommonApp.CurrentCommonApp.getDataModel().FindMetadata(key);
			if (md != null)
			{
			    return new TrackerSource(this, md, avg_size, bucket_size, visible);
			}
			return null;
		}

		/// <summary>
		/// Metadata decides last: continuous trackers get a line graph, all other known trackers a
		/// bar graph, and unknown keys null.
		/// </summary>
		public DrawDelegate CreateDrawDelegate(string key)
		{
			if (key.Equals("Blood-Pressure"))
			{
				return new BloodPressureGraph();
			}
			if (key.Equals("Have-Irregular-Hearbeat"))
			{
				return new YesNoGraph();
			}
			// Special cae for Medication Research Batch Trackers
			if (IsBatchTracker(key))
            {
                return new BarGraph();
            }
		    MetaData md = CommonApp.CurrentCommonApp.getDataModel().FindMetadata(key);
		    if (md != null)
		    {
                if (md.IsContinuous) { return new LineGraph(); }
                return new BarGraph();
            }
		    return null;
		}
	}
}
