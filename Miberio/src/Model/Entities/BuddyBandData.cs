/*
 * Holds band settings (three alarms, each with an enable flag and a time, plus high, medium and
 * low colours) and per-day hourly step counts, both kept as JSON strings. BuddyBandData
 * round-trips through ToString and FromString and compares by value. HourRecord holds 24 hourly
 * counts for one day. BuddyBandDataRecords maps a date key to an HourRecord, merges new readings,
 * builds the upload string and daily total, and drops entries older than ten days. FromString on
 * either type returns a fresh default object when parsing throws or yields null.
 */
using System;
using Newtonsoft.Json;
using Miberio.Core.Interfaces;
using Xamarin.Forms;
using System.Collections.Generic;

using System.Net.Http;
using System.Net.Http.Headers;
using Miberio.Entities;


namespace Miberio.Model.Entities
{
	public class BuddyBandData
	{
		/// <summary>
		/// Defaults: all alarms disabled at a zero time, high BLUE, medium GREEN, low OFF.
		/// FromString also falls back to this state.
		/// </summary>
		public BuddyBandData()
		{
			Alarm1Enable = false;
			Alarm2Enable = false;
			Alarm3Enable = false;
			Alarm1Time = new TimeSpan(0);
			Alarm2Time = new TimeSpan(0);
			Alarm3Time = new TimeSpan(0);
			HighColor = BuddyBandColor.BLUE;
			MediumColor = BuddyBandColor.GREEN;
			LowColor = BuddyBandColor.OFF;
		}

		public bool Alarm1Enable {set;get;}
		public bool Alarm2Enable {set;get;}
		public bool Alarm3Enable {set;get;}

		public BuddyBandColor HighColor { set; get; }
		public BuddyBandColor MediumColor { set; get; }
		public BuddyBandColor LowColor { set; get; }

		public TimeSpan Alarm1Time { set; get; }
		public TimeSpan Alarm2Time { set; get; }
		public TimeSpan Alarm3Time { set; get; }

		public override string ToString()
		{
			return JsonConvert.SerializeObject(this);
		}

		/// <summary>
		/// Input such as "null" deserializes to null, and malformed JSON throws. Both cases end in
		/// a new default instance, so callers never receive null.
		/// </summary>
		public static BuddyBandData FromString(string str)
		{
			try
			{
				var data = JsonConvert.DeserializeObject<BuddyBandData>(str);
				if (data != null)
				{
					return data;
				}
			}
			catch (Exception ex)
			{
			}
			return new BuddyBandData();
		}

		public BuddyBandData Copy()
		{
			return (BuddyBandData) MemberwiseClone();
		}

		public override int GetHashCode()
		{
			// OR-ing the field hashes means values that Equals treats as equal always give the
			// same hash.
			return Alarm1Time.GetHashCode() | Alarm2Time.GetHashCode() | Alarm3Time.GetHashCode() |Alarm1Enable.GetHashCode() |
			Alarm2Enable.GetHashCode() |Alarm3Enable.GetHashCode() |
			HighColor.GetHashCode() |MediumColor.GetHashCode() | LowColor.GetHashCode();
		}

		/// <summary>
		/// True only for another BuddyBandData whose three times, three colours and three enable
		/// flags all match. The checks stop at the first difference.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null) { 
				return false; 
			}
			if (obj is BuddyBandData)
			{
				var other = (obj as BuddyBandData);

				if (other.Alarm1Time != this.Alarm1Time)
				{
					return false;
				}
				if (other.Alarm2Time != this.Alarm2Time)
				{
					return false;
				}
				if (other.Alarm3Time != this.Alarm3Time)
				{
					return false;
				}

				if(other.HighColor != this.HighColor){
					return false;
				}
				if(other.MediumColor != this.MediumColor){
					return false;
				}
				if(other.LowColor != this.LowColor){
					return false;
				}

				if (other.Alarm1Enable != this.Alarm1Enable)
				{
					return false;
				}
				if (other.Alarm2Enable != this.Alarm2Enable)
				{
					return false;
				}
				if (other.Alarm3Enable != this.Alarm3Enable)
				{
					return false;
				}

				return true;
			}
			else
			{
				return false;
			}
		}
	}




	public class HourRecord
	{
		ILogger _logger;
		/// <summary>
		/// Slot index is the hour of day, 0 to 23.
		/// </summary>
		public int[] Hours;
		public HourRecord()
		{
			Hours = new int[24];
			_logger = Xamarin.Forms.DependencyService.Get<ILogger>();
			for (int i = 0; i < 24; ++i)
			{
				Hours[i] = 0;
			}
		}


		/// <summary>
		/// hour must be 0 to 23 or the array access throws. A slot only grows, keeping the larger
		/// of the stored and new values: stored 300, then readings 250 and 420, leaves 420.
		/// </summary>
		public void AddSteps(int hour, int steps)
		{
			_logger.Log("[BuddyBandData] AddSteps to HourRecord Hour: " + hour + " Current: " + Hours[hour] + " New: " + steps);
			// Hour 0 has no previous slot to log.
			if (hour > 0)
			{
				_logger.Log("[BuddyBandData] Previous HourRecord Hour: " + (hour - 1) + ": " + Hours[hour - 1]);
			}

			if (steps > Hours[hour])
			{
				Hours[hour] = steps;
			}
		}

		public string GetStepsForUpload()
		{
			// Emits all 24 hours, zeros included, as "0=a|1=b|...|23=x". For example, only hour 1
			// at 120 gives "0=0|1=120|2=0|...|23=0". Only the first pass takes the no-separator
			// branch, because str is never empty afterwards.
			string str = string.Empty;
			for (int i = 0; i < 24; ++i)
			{
				
				if (string.IsNullOrEmpty(str))
				{
					str = string.Format("{0}={1}",i,this.Hours[i]);
				}
				else
				{
					str = string.Format("{0}|{1}={2}", str, i, this.Hours[i]);
				}
			}

			return str;
		}

		public int GetSteps()
		{
			int total = 0;
			for (int i = 0; i < 24; ++i)
			{
				total += Hours[i];
			}
			return total;
		}
	}

	public class BuddyBandDataRecords
	{
		/// <summary>
		/// Keys are compared as exact DateTime values, so the same day at two different times of
		/// day forms two separate records.
		/// </summary>
		public Dictionary<DateTime, HourRecord> Records;
		ILogger _logger;

		public BuddyBandDataRecords()
		{
			Records = new Dictionary<DateTime, HourRecord>();
			_logger = Xamarin.Forms.DependencyService.Get<ILogger>();
		}

		/// <summary>
		/// Merges into the existing HourRecord for this exact key, or creates and stores a new one.
		/// </summary>
		public void AddSteps(DateTime date, int hour, int steps)
		{
			_logger.Log("[BuddyBandData] AddSteps Hour: " + hour + " Steps: " + steps);
			if (Records.ContainsKey(date))
			{
				_logger.Log("[BuddyBandData] Add to existing record");
				var record = Records[date];
				record.AddSteps(hour, steps);
			}
			else
			{
				_logger.Log("[BuddyBandData] Create new record");
				var record = new HourRecord();
				record.AddSteps(hour, steps);
				Records.Add(date, record);
			}
		}

		public string GetStepsForUpload(DateTime date)
		{
			// An unknown date gives an empty upload string.
			if (!Records.ContainsKey(date))
			{
				return string.Empty;
			}
			var record = Records[date];
			return record.GetStepsForUpload();
		}

		public int GetSteps(DateTime date)
		{
			// An unknown date counts as 0 steps.
			if (!Records.ContainsKey(date))
			{
				return 0;
			}
			var record = Records[date];
			return record.GetSteps();
		}

		public override string ToString()
		{
			// ToString and FromString use the same ISO date setting so that the stored dates read
			// back in the same form.
			var _settings = new JsonSerializerSettings
			{
				DateFormatHandling = DateFormatHandling.IsoDateFormat
			};
			return JsonConvert.SerializeObject(this, _settings);
		}

		public static BuddyBandDataRecords FromString(string value)
		{
			try
			{
				var _settings = new JsonSerializerSettings
				{
					DateFormatHandling = DateFormatHandling.IsoDateFormat
				};
				// Json.NET calls the public parameterless constructor, so _logger is fetched again
				// even though only the public Records field is serialized.
				var records = JsonConvert.DeserializeObject<BuddyBandDataRecords>(value, _settings);
				if (records != null)
				{
					return records;
				}
			}
			catch (Exception ex)
			{
			}
			return new BuddyBandDataRecords();
		}

		//Remove items older than x days
		public void Clean()
		{
			// The cutoff is the current time minus 10 days. At noon on the 20th, any key earlier
			// than noon on the 10th is removed.
			var days = TimeSpan.FromDays(10);
			var dateAfter = DateTime.Now.Subtract(days);
			bool removed = true;
			// A Dictionary cannot be changed while its Keys are being enumerated. Each pass
			// therefore removes at most one key, breaks out and restarts, until a full pass
			// removes nothing.
			while (removed)
			{
				removed = false;
				foreach (var time in Records.Keys)
				{
					if (DateTime.Compare(time, dateAfter) < 0)
					{
						Records.Remove(time);
						removed = true;
						break;
					}
				}
			}
		}
	}
}
