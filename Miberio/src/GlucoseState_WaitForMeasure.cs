/*
 * Reads stored glucose records from the paired meter. On connection it enables notifications and
 * asks for all stored records. Measurement packets are filtered and kept by sequence number, and
 * context packets then add meal or ketone details to a kept record. When the record-access
 * characteristic reports the end of the report, finish stores every complete record, announces the
 * update, and ends the flow. Only records newer than the last reading already stored for this
 * source are kept.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

using Newtonsoft.Json;

using Xamarin.Forms.Xaml;
using SelviTro;

namespace Miberio
{
	public class GlucoseState_WaitForMeasure : GenericBluetoothState<BlutoothGlucose>
	{
		/// <summary>
		/// Holds the UTC time of the newest reading already stored. recordMeasurement drops
		/// anything at or before it.
		/// </summary>
		private DateTime last_timestamp;

		/// <summary>
		/// Records are keyed by sequence number, so a repeated sequence replaces the earlier
		/// record. Context packets find their record through this key.
		/// </summary>
		private Dictionary<int, GlucoseRecord> readings_ = new Dictionary<int, GlucoseRecord> ();

		public GlucoseState_WaitForMeasure (BlutoothGlucose model) : base (model)
		{
			TitleText = Vernacular.Catalog.GetString ("Measuring");
		}

		public override void OnButton1 ()
		{
			// Stores Guid.Empty under the "glucose-device" parameter, then restarts pairing.
			StateMachine.DataModel.SetObjectLocalParameter ("glucose-device", Guid.Empty);
			State = this.StateMachine.State_PairPrep;
		}

		public override void StateStarted ()
		{
			NumericItem item = StateMachine.DataModel.GetLatestNumericItemForSource ("glucometer/caresens-dual");
			if (item == null)
				last_timestamp = new DateTime (2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			else {
				last_timestamp = item.StartDate;
				Log ("Sync since {0}", last_timestamp);
			}
			TopText = Vernacular.Catalog.GetString ("Waiting for a measurement. Please take your measurement now. The measurement will be uploaded when you remove the strip from the meter.");
			Content = new GlucoseMeasurementCarousel ();
			BottomText = Vernacular.Catalog.GetString ("If you have a new meter or have used this meter with another device, press 'Change'");
			Button1Label = Vernacular.Catalog.GetString ("Change");
		}

		public override void OnBluetoothDeviceConnected ()
		{
			Log ("Device connected");
			// Notifications are enabled before the request is written so that the responses and
			// records it triggers can be received.
			StateMachine.Bluetooth.startNotifying (GlucoseConstants.custom_time_char);
			StateMachine.Bluetooth.startNotifying (GlucoseConstants.rcap_char);
			StateMachine.Bluetooth.startNotifying (GlucoseConstants.measure_char);
			StateMachine.Bluetooth.startNotifying (GlucoseConstants.context_char);
			RequestAllData ();
		}

		private void RequestAllData()
		{
			Byte[] rcap_request = new Byte[2] {
				1, // Report Stored Records
				1 // All records
			};
			StateMachine.Bluetooth.writeCharacteristic (GlucoseConstants.rcap_char, rcap_request);
			// Clearing the button and the carousel removes the Change option while records are
			// being read.
			Button1Label = null;
			BottomText = null;
			Content = null;
			TopText = Vernacular.Catalog.GetString ("Reading your measurements");
		}

		public override void OnBluetoothDeviceDisconnected ()
		{
			// Reconnects to the same device with the same services after any disconnect.
			StateMachine.Bluetooth.connectDevice (StateMachine.CurrentDevice,
				GlucoseConstants.svc1, GlucoseConstants.svc2, GlucoseConstants.svc3);
		}

		private void finish()
		{
			const String source = "glucometer/caresens-dual";
			foreach (GlucoseRecord record in readings_.Values) {
				// Records that never received their context, and control-solution tests, are not
				// stored.
				if (record.NeedsContext || record.ControlSolution)
					continue;
				DateTime timestamp = record.Timestamp.ToUniversalTime ();
				if (record.KetoneReading) {
					Log ("Ketone Reading from {0} -> {1}", record.Timestamp, record.Value);
                    // The ketone value is the raw value divided by 10.411.
                    StateMachine.DataModel.SetData(
                        source,
                        Guid.NewGuid(),
                        timestamp,
                        timestamp,
                        null,
                        new Dictionary<String, Object>() 
                        { 
                            { "Blood-Ketone", record.Value / 10.411 } 
                        },
                        false);
				
				} else {
					// The glucose value is divided by 18.01558 for the mmol/L key. For example, 90
					// gives about 4.996.
					int type = (int) record.Type;
					Log ("Glucose Reading from {0} -> {1} {2}", record.Timestamp, record.Value, record.Type);
                    StateMachine.DataModel.SetData(
					    source,
					    Guid.NewGuid(),
						timestamp,
						timestamp,
                        null,
                        new Dictionary<String, Object>() 
                        { 
                            { "Blood-Glucose-mmol/L", record.Value / 18.01558 },
                            { "Blood-Glucose-Type", type}
                        },
                        false
						);
				}
			}
			// Only the glucose key is named in the update notice, over an unbounded time range.
			StateMachine.DataModel.SendDataUpdated (
                new HashSet<string> { "Blood-Glucose-mmol/L" }, 
                new HashSet<string> { source },
				DateTime.MinValue, 
				DateTime.MaxValue
				);
			// Done is called after every kept record has been written, including when the report
			// contained no records.
			Done ();
		}

		public override void OnBluetoothDataReceived (Guid characteristic, Byte[] data)
		{
			String s = "";
			// Builds a spaced hex dump of the packet for the log, for example " 06 00 01 01".
			for (int i = 0; i < data.Length; i++)
				s = String.Format ("{0} {1:X2}", s, data [i]);
			Log ("received data from {0} -> {1}", characteristic, s);
			if (characteristic.Equals (GlucoseConstants.measure_char)) {
				recordMeasurement (data);
			} else if (characteristic.Equals (GlucoseConstants.context_char)) {
				recordContext (data);
			} else if (characteristic.Equals (GlucoseConstants.rcap_char)) {
				processRcap (data);
			}
		}

		/// <summary>
		/// The response code 6 with request 1 and result 1 (success) or 6 (no records found)
		/// marks the end of the stored-record report.
		/// </summary>
		private void processRcap (Byte[] data)
		{
			// Byte 1 is not checked.
			if (data.Length >= 4 && data [0] == 6 && data [2] == 1 && (data [3] == 1 || data [3] == 6))
				finish ();
		}

		/// <summary>
		/// Reads a little-endian signed 16-bit value. For example, bytes FF,FF give 65535 - 65536 =
		/// -1.
		/// </summary>
		private int GetInt16 (Byte[] data, int offset)
		{
			Byte b0 = data [offset];
			Byte b1 = data [offset + 1];
			int v = b0 + 0x100 * b1;
			if ((b1 & 0x80) != 0)
				v -= 0x10000;
			return v;
		}

		/// <summary>
		/// Decodes a 16-bit float whose top four bits of b1 are a signed exponent and whose
		/// remaining twelve bits are a signed mantissa. Five reserved patterns are returned as NaN
		/// or infinity. mult is added to the exponent. For example, bytes 5A,B0 give exponent 11 -
		/// 16 = -5 and mantissa 90, so with mult 5 the result is 90 × 10^0 = 90.
		/// </summary>
		private double GetFloat16 (Byte[] data, int offset, int mult=0)
		{
			Byte b0 = data [offset];
			Byte b1 = data [offset + 1];
			if (b0 == 0xFF && b1 == 0x07)
				return Double.NaN;
			if (b0 == 0x00 && b1 == 0x08)
				return Double.NaN;
			if (b0 == 0xFE && b1 == 0x07)
				return Double.PositiveInfinity;
			if (b0 == 0x02 && b1 == 0x08)
				return Double.NegativeInfinity;
			if (b0 == 0x01 && b1 == 0x08)
				return Double.NaN;
			int exp = ((b1 >> 4) & 0xF);
			if ((exp & 0x8) != 0)
				exp -= 0x10;
			int mant = b0 + 0x100 * (b1 & 0xF);
			if ((mant & 0x800) != 0)
				mant -= 0x1000;
			return mant * Math.Pow(10, exp + mult);
		}

		/// <summary>
		/// Values 1 to 3 match the meal bytes read in recordContext. The enum is used only to
		/// convert those bytes.
		/// </summary>
		private enum ReadingType
		{
			NONE,
			PREPRANDIAL,
			POSTPRANDIAL,
			FASTING
		}

		/// <summary>
		/// Holds one measurement while its optional context packet is still expected.
		/// </summary>
		private class GlucoseRecord
		{
			public int Sequence {
				get;
				set;
			}

			public Boolean NeedsContext {
				get;
				set;
			}

			public Boolean ControlSolution {
				get;
				set;
			}

			public Boolean KetoneReading {
				get;
				set;
			}

			public Double Value {
				get;
				set;
			}

			public Boolean Hi {
				get;
				set;
			}

			public Boolean Lo {
				get;
				set;
			}

			public DateTime Timestamp {
				get;
				set;
			}

			public TrackerValue.GLUCOSE_MEAL_TYPE Type {
				get;
				set;
			}
		}

		private void recordMeasurement (Byte[] data)
		{
			GlucoseRecord r = new GlucoseRecord ();
			// The record is created before the length check, but it is thrown away on every early
			// return.
			if (data.Length < 1)
				return;
			Byte flags = data [0];
			int offset = 1;
			Boolean timeOffset = (flags & 0x01) != 0;
			Boolean glucose = (flags & 0x2) != 0;
			Boolean status = (flags & 0x8) != 0;
			// When this flag is set, the record is held back by finish until a context packet
			// clears it.
			r.NeedsContext = (flags & 0x10) != 0;

			// Ten bytes cover flags, sequence and the 7-byte time. The optional parts add 2 for
			// the time offset, 3 for the value plus the type/location byte, and 2 for status. For
			// example, flags 0x03 require 10 + 2 + 3 = 15 bytes.
			int required = 10 + (timeOffset ? 2 : 0) + (glucose ? 3 : 0) + (status ? 2 : 0);
			if (data.Length < required) {
				Log ("Skipping - measurement too short");
				return;
			}

			r.Sequence = data [offset] + 0x100 * data [offset + 1];
			offset += 2;
			int year = data [offset] + data [offset + 1] * 0x100;
			int month = data [offset + 2];
			int day = data [offset + 3];
			int hour = data [offset + 4];
			int minute = data [offset + 5];
			int second = data [offset + 6];
			offset += 7;

            DateTime date;
			try {
				// An impossible date, such as month 0, makes the constructor throw, and the record
				// is skipped.
				date = new DateTime(year, month, day, hour, minute, second, DateTimeKind.Local);
				if (timeOffset) {
					int mins = GetInt16 (data, offset);
					date = date.AddMinutes(mins);
				}
			} catch (ArgumentOutOfRangeException) {
				Log ("Skipping - invalid date");
				return;
			}
			// The offset is advanced outside the try block, so it also moves past the time-offset
			// field.
			if (timeOffset)
				offset += 2;

			// A record is accepted only if its time is at most one hour ahead of now and no more
			// than six months old.
			if (date > DateTime.Now.AddHours (1)) {
				Log ("Skipping - from the future");
				return;
			}

			if (date < DateTime.Now.AddMonths (-6)) {
				Log ("Skipping - too old");
				return;
			}

			r.Timestamp = date.ToUniversalTime ();

			if (r.Timestamp <= last_timestamp) {
				Log ("Skipping - before current sync date");
				return;
			}

			if (glucose) {
				r.Value = GetFloat16 (data, offset, 5);
				// The low nibble 0xA of the type/location byte marks a control-solution test.
				r.ControlSolution = (data [offset + 2] & 0x0F) == 0x0A;
				offset += 3;
			}
			if (status) {
				if ((data [offset] & 0x20) != 0)
					r.Hi = true;
				if ((data [offset] & 0x40) != 0)
					r.Lo = true;
				offset += 2;
			}
			// A record is stored only after it passes every check. A later packet with the same
			// sequence overwrites it.
			readings_ [r.Sequence] = r;
		}

		private void recordContext (Byte[] data)
		{
			// Three bytes cover flags and the sequence. A context packet for an unknown or skipped
			// sequence is ignored.
			if (data.Length < 3)
				return;
			Byte flags = data [0];
			int offset = 1;
			int sequence = data [offset] + 0x100 * data [offset + 1];
			offset += 2;
			GlucoseRecord r;
			if (!readings_.TryGetValue (sequence, out r))
				return;

			Boolean hasDetails = (flags & 0x1) != 0;
			Boolean hasRatio = (flags & 0x2) != 0;

			// Skip the optional extended flags byte and the three-byte carbohydrate field to reach the meal field.
			if ((flags & 0x80) != 0)
				offset++;
			if (hasDetails)
				offset += 3;
			if (hasRatio) {
				// A packet cut off before the meal byte returns early, so NeedsContext stays set
				// and finish will skip the record.
				if (offset >= data.Length)
					return;
				switch (data [offset]) {
				case (Byte)ReadingType.PREPRANDIAL:
					r.Type = TrackerValue.GLUCOSE_MEAL_TYPE.PREPRANDIAL;
					break;
				case (Byte)ReadingType.POSTPRANDIAL:
					r.Type = TrackerValue.GLUCOSE_MEAL_TYPE.POSTPRANDIAL;
					break;
				case (Byte)ReadingType.FASTING:
					r.Type = TrackerValue.GLUCOSE_MEAL_TYPE.FASTING;
					break;
				// Meal byte 6 marks a ketone reading, which finish stores under the ketone key.
				// Any other unlisted byte leaves Type unchanged.
				case 6:
					r.KetoneReading = true;
					r.Type = TrackerValue.GLUCOSE_MEAL_TYPE.NONE;
					break;
				}
			}
			// Any context packet that reaches this point releases the record for storage, whether
			// or not it carried a meal byte.
			r.NeedsContext = false;
		}
	}
}
