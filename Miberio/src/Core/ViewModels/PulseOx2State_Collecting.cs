/*
 * Drives one pulse oximeter measurement run from incoming Bluetooth packets.
 * OnBluetoothDataReceived splits packets into reading chunks, which go to OnChunkReceived, and
 * pleth samples, which go into a ring buffer that the graph reads back through getPleth. Before
 * Start is pressed, readings only refresh the graph. Once a run is started, readings are folded
 * into min, max and total values until the countdown ends. The first reading after that either
 * fails the run or records six values and moves to the results state. A zero SpO2 reading during a
 * run resets it to the start screen.
 */
using System;
using System.ComponentModel;
using Miberio.Interfaces;

namespace Miberio.Core.ViewModels
{
	public class PulseOx2State_Collecting : BluetoothPulseOx2State, PulseOxGraphViewSource, INotifyPropertyChanged
	{
		#region Locals

		private DateTime _collection_start;
		/// <summary>
		/// Ring buffer of pleth samples; _pleth_count keeps growing, and its value modulo the
		/// buffer size is the next slot to write.
		/// </summary>
		protected double[] _pleth = new double[BluetoothPulseOx2ViewModel.PlethBufferSize];
		private double _data_count;
		private double _data_min_spo2;
		private double _data_min_pulse;
		private double _data_max_spo2;
		private double _data_max_pulse;
		private double _data_total_spo2;
		private double _data_total_pulse;

		protected int _last_pulse;
		protected int _last_spo2;
		protected Single _last_perf;
		/// <summary>
		/// Total pleth samples received since the state started, not capped at the buffer size.
		/// </summary>
		protected UInt32 _pleth_count;

		#endregion

		#region Construct

		public PulseOx2State_Collecting(BluetoothPulseOx2ViewModel model): base(model, "Collecting")
		{
			this.SlideEnd = typeof(PulseOxGraphSlide);
			this.Button1Style = "Next";
		}

		#endregion

		#region PulseOxGraphViewSource

		public int getSpo2()
		{
			return _last_spo2;
		}

		public int getPulse()
		{
			return _last_pulse;
		}

		public Single getPerf()
		{
			return _last_perf;
		}

		/// <summary>
		/// Offset 0 is the newest sample. With _pleth_count 1030 and offset 0 the index is 1029 %
		/// 1024 = 5. Offsets at or past the count return 0.
		/// </summary>
		public Double getPleth(UInt32 offset)
		{
			if (offset >= _pleth_count)
			{
				return 0;
			}
			return _pleth[(_pleth_count - offset - 1) % BluetoothPulseOx2ViewModel.PlethBufferSize];
		}

		/// <summary>
		/// Caps the count at the buffer size, so callers never ask for more samples than the buffer
		/// holds.
		/// </summary>
		public UInt32 getPlethCount()
		{
			return (_pleth_count > (UInt32)BluetoothPulseOx2ViewModel.PlethBufferSize) ?
				(UInt32)BluetoothPulseOx2ViewModel.PlethBufferSize : _pleth_count;
		}

		#endregion

		#region Overrides

		public override void StateStarted()
		{
			base.StateStarted();
			// Only the count is cleared, because getPleth and getPlethCount never read past it.
			_pleth_count = 0;
			ResetToStart();
		}

		#endregion

		#region Base UI

		public void ResetToStart()
		{
			this.TopText = "Waiting to start the test";
			this.BottomText = "Look at the line, and get your finger seated comfortably so the pulse is nice and regular.  Click 'Start' to record your value.\n";
			this.Button1Label = "Start";
			_last_spo2 = _last_pulse = 0;
			_collection_start = DateTime.MinValue;
			StopTimer();
		}

		/// <summary>
		/// The cast truncates. After 3.6 s it gives (int)11.4 = 11, and after 14.3 s it gives 0,
		/// which ends the run.
		/// </summary>
		public int SecondsToGo()
		{
			TimeSpan span = (DateTime.Now - this._collection_start);
			return (int)((double)BluetoothPulseOx2ViewModel.TotalCollectionTime - span.TotalSeconds);
		}

		public void UpdateBottomLine()
		{
			// Guards SecondsToGo, which would be hugely negative for DateTime.MinValue.
			if (_collection_start != DateTime.MinValue)
			{
				this.BottomText = String.Format("Keep Nice and Calm\n{0} seconds to go\n", SecondsToGo());
			}
		}

		public override void OnButton1()
		{
			this.StartCollecting();
		}

		#endregion

		#region Collecting

		public void StartCollecting()
		{
			this.TopText = "Collecting Data";
			this._data_count = 0;
            // Sentinels chosen so the first valid reading replaces them, since valid SpO2 is at
            // most 100 and pulse at most 250.
            this._data_min_pulse = this._data_min_spo2 = 10000;
            this._data_max_pulse = this._data_max_spo2 = 0;
			this._data_total_pulse = this._data_total_spo2 = 0;
			this._collection_start = DateTime.Now;
			this.Button1Label = null;
			this.StartTimer(1);
			this.UpdateBottomLine();
		}

		public override void OnBluetoothDataReceived(Guid characteristic, byte[] data)
		{
			int cnt = data.Length;
			// Four-byte packet with low two bits of the first byte equal to 1: byte 1 is pulse,
			// byte 2 is SpO2, byte 3 is perf in tenths.
			if (cnt == 4 && ((data[0] & 3) == 1))
			{
				byte chunkType = data[1];
				byte tmpSpO2 = data[2];
				byte tmpPulse = data[3];

				int pulse = chunkType;
				int spo2 = tmpSpO2;
				Single perf = tmpPulse;
				// For example, a raw byte of 23 gives a perf of 2.3.
				perf /= 10;

				// Out-of-range values become all zeros, and OnChunkReceived treats zero SpO2 as
				// the finger being removed.
				if ((spo2 < 35) || (spo2 > 100) || (pulse < 25) || (pulse > 250))
				{
					spo2 = 0;
					pulse = 0;
					perf = 0;
				}

				this.OnChunkReceived(pulse, spo2, perf);
			}
            else if (cnt > 0 && ((data[0]&3) == 0))
			{
				// Every byte after the header is one pleth sample scaled by 127, so 127 maps to
				// 1.0.
				for (int i = 1; i < cnt; ++i)
				{
					this._pleth[_pleth_count % BluetoothPulseOx2ViewModel.PlethBufferSize] = (double)data[i] / 127;
					_pleth_count++;
				}
				OnPropertyChanged("graph");
			}
		}

		public override void OnTimer()
		{
			this.UpdateBottomLine();
			// Calls StartTimer again after each tick so the countdown text keeps updating.
			this.StartTimer(1);
		}

		public void OnChunkReceived(int pulse, int spo2, Single perf)
		{
			_last_spo2 = spo2;
			_last_pulse = pulse;
			_last_perf = perf;

			// Zeros are still stored above, so the graph shows them.
			if ((spo2 == 0) && _collection_start != DateTime.MinValue)
			{
				// detach
				this.ResetToStart();
			}
			else if (_collection_start == DateTime.MinValue)
			{
				this.OnPropertyChanged("graph");
			}
			else
			{
				// The run only ends when a chunk arrives after the countdown, not from the timer.
				if (this.SecondsToGo() > 0)
				{
					// Add values to ranking
					double d_pulse = (double)pulse;
					double d_spo2 = (double)spo2;

					_data_count++;

					if (d_pulse < _data_min_pulse)
					{
						_data_min_pulse = d_pulse;
					}
					if (d_pulse > _data_max_pulse)
					{
						_data_max_pulse = d_pulse;
					}
					if (d_spo2 < _data_min_spo2)
					{
						_data_min_spo2 = d_spo2;
					}
					if (d_spo2 > _data_max_spo2)
					{
						_data_max_spo2 = d_spo2;
					}

					_data_total_spo2 += d_spo2;
					_data_total_pulse += d_pulse;

					OnPropertyChanged("graph");
				}
				else
				{
					// Fewer than ten readings in the run counts as a failed measurement.
					if (_data_count < 10)
					{
						this.State = this.Model.State_Failed;
					}
					else
					{
						// Calculate Averages & Record them

						double avg_spo2 = _data_total_spo2 / _data_count;
						double avg_pulse = _data_total_pulse / _data_count;

						// Today gives midnight of the current day, so the values carry a date
						// without a time.
						DateTime now = DateTime.Today;

						this.Model.HealthData.RecordNewData(BackendDataTypes.PULSEOX, PulseOx2Constants.PulseOxDeviceType, PulseOx2Constants.PulseOxDataPos_SPO2, avg_spo2, now, "%");
						this.Model.HealthData.RecordNewData(BackendDataTypes.PULSEOX, PulseOx2Constants.PulseOxDeviceType, PulseOx2Constants.PulseOxDataPos_SPO2_MAX, _data_max_spo2, now, "%");
						this.Model.HealthData.RecordNewData(BackendDataTypes.PULSEOX, PulseOx2Constants.PulseOxDeviceType, PulseOx2Constants.PulseOxDataPos_SPO2_MIN, _data_min_spo2, now, "%");
						this.Model.HealthData.RecordNewData(BackendDataTypes.PULSEOX, PulseOx2Constants.PulseOxDeviceType, PulseOx2Constants.PulseOxDataPos_Pulse, avg_pulse, now, "bpm");
						this.Model.HealthData.RecordNewData(BackendDataTypes.PULSEOX, PulseOx2Constants.PulseOxDeviceType, PulseOx2Constants.PulseOxDataPos_Pulse_MAX, _data_max_pulse, now, "bpm");
						this.Model.HealthData.RecordNewData(BackendDataTypes.PULSEOX, PulseOx2Constants.PulseOxDeviceType, PulseOx2Constants.PulseOxDataPos_Pulse_MIN, _data_min_pulse, now, "bpm");

                        // Passes the two averages, SpO2 first and then pulse, with their labels,
                        // icons and the user's unit settings.
                        this.Model.State_Done.Setup(new string[] { string.Empty, "BPM" },
						                            new object[] { avg_spo2, avg_pulse },
						                            new string[] { "%", string.Empty },
						                            new int[] {1, 0},
						                            new string[] { "Oxygen saturation\n(SpO₂)", "Pulse rate" },
						                            new string[] { "pulseox_resulticon", "pulseox_resulticon" },
						                            !this.Model.Authentication.CurrentUserSettings.ismetric,
													this.Model.Authentication.CurrentUserSettings.height_units,
				                                    this.Model.Authentication.CurrentUserSettings.weight_units
						                            );

						this.State = this.Model.State_Done;
					}
				}
			}
		}

		#endregion

	}
}
