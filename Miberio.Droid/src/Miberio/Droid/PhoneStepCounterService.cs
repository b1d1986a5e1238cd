/*
 * Counts phone steps in a foreground service and relays them to the app. PhoneStepCounter, on the
 * app side, combines the "phone-pedometer-enabled" local parameter with an armed flag to start or
 * stop the SERVICE_TYPE service, and it listens for that service's local broadcasts.
 * PhoneStepCounterService turns cumulative step-counter readings into per-minute deltas. It writes
 * each finished minute to the database with derived distance, duration and calories, and keeps the
 * minute in progress in UnsavedSingleton. After each reading it broadcasts what changed, and a
 * flusher task closes the last minute once readings stop.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Concurrent;

using Android.OS;
using Android.Hardware;
using Android.Content;
using Android.App;
using Android.Runtime;

using AndroidX.LocalBroadcastManager.Content;

using SelviTro;
using SelviTro.Droid;

namespace Miberio.Droid
{
	public class PhoneStepCounter<SERVICE_TYPE> : BroadcastReceiver, IDroidPhoneStepCounter, ILocalParamSubscriber
	{
		private MainActivity activity_;
		private DataModel? dm_;
		private bool enabled_;
		private bool receiver_;
		private bool armed_;

		/// <summary>
		/// Stays false until armService is first called. Until then UpdateService returns at once,
		/// so parameter and user changes cannot start or stop the service.
		/// </summary>
		private bool arm_set_ = false;

		/// <summary>
		/// Starts true, so broadcasts from the service are ignored until silenceStepService(false)
		/// is called.
		/// </summary>
		private bool silenced_ = true;

		private bool supported_;

		/// <summary>
		/// The requested armed state. armed_ takes this value only inside UpdateService.
		/// </summary>
		private bool new_armed_;

		/// <summary>
		/// Set when the permission check after a delayed start does not return OK. The next
		/// enableStepService call clears it.
		/// </summary>
		private bool is_in_error_state_;

		public PhoneStepCounter(MainActivity activity)
		{
			activity_ = activity;

			InitSupported();

			if (supported_)
			{
				dm_ = activity_.getDataModel();
				MessageCenterUtils.LocalParamsUpdated(this);
			}
		}

		public bool IsStepCounterSupported()
		{
			return supported_;
		}

		private void InitSupported()
		{
			supported_ = false;

			// Needs API level 26 and a default step-counter sensor. Without them, methods that
			// check supported_ return early and dm_ stays unassigned.
			if ((int)Android.OS.Build.VERSION.SdkInt >= 26)
			{
				SensorManager? sensor_manager = (SensorManager?)activity_.GetSystemService(Context.SensorService);
				Sensor? sensor = sensor_manager?.GetDefaultSensor(SensorType.StepCounter);

				if (sensor != null)
				{
					supported_ = true;
				}
			}
		}

		public PhoneStepCounterUnsavedSteps GetUnsavedSteps()
		{
			return UnsavedSingleton.saved_steps;
		}

		public bool IsStepServiceArmed()
		{
			return armed_;
		}

		public bool IsStepCounterRunning()
		{
			if (!supported_)
			{
				return false;
			}

			if (!dm_.IsLoggedIn())
			{
				return false;
			}

			// Running means the user is logged in and the stored parameter is a non-empty
			// dictionary. enableStepService stores either {enabled: true} or null, so the
			// dictionary's values are never inspected.
			Dictionary<string, object?> pedometer_service = dm_.GetObjectLocalParameter<Dictionary<string, object?>>("phone-pedometer-enabled", uid: -1L, dmc: null);

			if (pedometer_service == null || pedometer_service.Count == 0)
			{
				return false;
			}

			return true;
		}

		public void enableStepService(bool enabled)
		{
			if (!supported_)
			{
				return;
			}

			is_in_error_state_ = false;

			Dictionary<string, object?>? pedometer_service = null;

			if (enabled == true)
			{
				pedometer_service = new() { { "enabled", true } };
			}

			// Nothing is started here; the service reacts when LocalParamsUpdated reports this
			// parameter name.
			dm_.SetObjectLocalParameter("phone-pedometer-enabled", pedometer_service, uid: -1L, dmc: null);
		}

		private void startStepService(int delay_ms)
		{
			CommonApp.CurrentCommonApp.Log("(Re)starting step service");

			// The flags are checked after the delay and again after the permission request,
			// because armService or a parameter change may have turned the counter off in the
			// meantime. A stale start is then dropped.
			_ = Task.Delay(delay_ms).ContinueWith(t =>
			{
				if (!enabled_ || !armed_)
				{
					return;
				}

				activity_.RequestStepCounterPermission(false).ContinueWith(t2 =>
				{
					if (!enabled_ || !armed_)
					{
						return;
					}

					if (t2.Result == CommonApp.StepCounterPermState.OK)
					{
						// The receiver is registered only after a successful start, so that the
						// service's broadcasts reach OnReceive.
						activity_.StartForegroundService(new Intent(activity_, typeof(SERVICE_TYPE)));

						RegisterReceiver();
					}
					else
					{
						// A refusal is exposed through IsStepCounterFailed and announced with
						// PhoneStepCounterChanged.
						is_in_error_state_ = true;

						MessageCenterUtils.Send("PhoneStepCounterChanged");
					}
				});
			});
		}

		public void OnPause()
		{
			if (!supported_)
			{
				return;
			}

			UnregisterReceiver();
		}

		public void OnResume()
		{
			if (!supported_)
			{
				return;
			}

			RegisterReceiver();
		}

		private void RegisterReceiver()
		{
			// receiver_ makes registration idempotent, so OnResume and startStepService can both
			// call this without registering twice.
			if (!receiver_)
			{
				LocalBroadcastManager.GetInstance(activity_).RegisterReceiver(this, new IntentFilter("com.miberio.phone_pedometer.update"));
				receiver_ = true;
			}
		}

		private void stopStepService()
		{
			CommonApp.CurrentCommonApp.Log("Stopping step service");

			try
			{
				// Errors from StopService are swallowed so that the receiver is still unregistered
				// and the unsaved minute still cleared.
				activity_.StopService(new Intent(activity_, typeof(SERVICE_TYPE)));
			}
			catch
			{
			}

			UnregisterReceiver();

			// Clearing the shared unsaved minute and announcing it stops the app from showing
			// steps for a stopped service.
			UnsavedSingleton.saved_steps = null;
			MessageCenterUtils.Send("UnsavedStepsChanged");
		}

		private void UnregisterReceiver()
		{
			if (receiver_)
			{
				LocalBroadcastManager.GetInstance(activity_).UnregisterReceiver(this);
				receiver_ = false;
			}
		}

		private void UpdateService(int delay_ms = 1)
		{
			if (!arm_set_)
			{
				return;
			}

			bool old_enabled = enabled_;
			enabled_ = IsStepCounterRunning();

			// A change notice is posted only when enabled_ or the armed state actually changes,
			// but the start or stop runs on every call. Example: armService(true) while the
			// parameter is enabled sets armed_, posts one notice, and starts the service after
			// 2000 ms.
			if (enabled_ != old_enabled || new_armed_ != armed_)
			{
				armed_ = new_armed_;
				MessageCenterUtils.Send("PhoneStepCounterChanged");
			}

			if (enabled_ && armed_)
			{
				startStepService(delay_ms);
			}
			else
			{
				stopStepService();
			}
		}

		public void armService(bool armed)
		{
			arm_set_ = true;
			new_armed_ = armed;
			UpdateService(delay_ms: 2000);
		}

		public void silenceStepService(bool silenced)
		{
			// Only real transitions count. Unsilencing posts UnsavedStepsChanged so that the app
			// rereads the unsaved minute it ignored while silenced.
			if (silenced_ != silenced)
			{
				silenced_ = silenced;
				if (!silenced)
				{
					MessageCenterUtils.Send("UnsavedStepsChanged");
				}
			}
		}

		public void LocalParamsUpdated(ISet<string> names)
		{
			if (names.Contains("phone-pedometer-enabled"))
			{
				UpdateService();
			}
		}

		public override void OnReceive(Context? context, Intent? intent)
		{
			// The extras come from the service's updateApp. "saved" means a minute was written, so
			// the four stored types are reported for the phone source over the whole date range.
			// "unsaved" means the minute in progress changed.
			if (!silenced_)
			{
				if (intent.GetBooleanExtra("saved", false))
				{
					dm_.SendDataUpdated(new HashSet<string> { "Steps", "Distance", "Duration", "Calories" }, new HashSet<string> { "pedometer/phone/android" }, DateTime.MinValue, DateTime.MaxValue);
				}

				if (intent.GetBooleanExtra("unsaved", false))
				{
					MessageCenterUtils.Send("UnsavedStepsChanged");
				}
			}
		}

		public void OnUserChange()
		{
			UpdateService();
		}

		public bool IsStepCounterFailed()
		{
			return is_in_error_state_;
		}
	}

	// ------------------------------------------------

	public abstract class PhoneStepCounterService : Service, ISensorEventListener, IThread, IBusyHandler, IDataPaths
	{
		/// <summary>
		/// The foreground start and every later update share this id, so each step update replaces
		/// the single ongoing notification.
		/// </summary>
		private const int NOTIFICATION_ID = 123456;
		private const string NOTIFICATION_CHANNEL = "pedometer";

		private SensorManager? sensor_manager_;
		private NotificationManager? notification_manager_;

		/// <summary>
		/// Sensor timestamps count nanoseconds on a clock that is not wall time. These two values,
		/// captured together in OnCreate, map that clock onto UTC.
		/// </summary>
		private DateTime timebase_utc_;
		private long timebase_nanos_;

		private double stride_cm_ = double.NaN;
		private double weight_kg_ = double.NaN;

		private ILogger? logger_;
		private DataModelBase? model_;

		/// <summary>
		/// When false, the next reading becomes the baseline instead of a delta. InitSensor resets
		/// it on each new listener registration.
		/// </summary>
		private bool steps_init_;
		/// <summary>
		/// saved_steps_ holds today's stored total from the database. unsaved_steps_ and
		/// unsaved_energy_ accumulate the current minute until it is stored.
		/// </summary>
		private ulong saved_steps_;
		private ulong unsaved_steps_;
		private double unsaved_energy_;

		/// <summary>
		/// True while a FlusherTask loop is expected to run. Both the flusher and ProcessSteps read
		/// and write it under lock(this).
		/// </summary>
		private bool flusher_activated_;

		/// <summary>
		/// Subclasses supply the activity that opens when the notification is tapped, the icon, the
		/// database prefix and the notification title.
		/// </summary>
		protected abstract System.Type GetActivity();
		protected abstract int GetIcon();

		public abstract string getDBPrefix();
		public abstract string getAppName();

		// for steps
		private DateTime current_step_time_;
		/// <summary>
		/// The last raw cumulative count and its time. Every delta and every minute boundary is
		/// measured against them.
		/// </summary>
		private ulong current_step_count_;
		/// <summary>
		/// Recent (time, delta) pairs used for cadence, trimmed to the last half minute on each
		/// reading.
		/// </summary>
		private List<Tuple<DateTime, ulong>> step_history_ = new();

		public override IBinder? OnBind(Intent? intent)
		{
			return null;
		}

		private Notification BuildNotification(string msg)
		{
			return new Notification.Builder(this, NOTIFICATION_CHANNEL)
				.SetContentTitle(getAppName())
				.SetContentText(msg)
				.SetOngoing(true)
				.SetSmallIcon(GetIcon())
				.SetContentIntent(
					PendingIntent.GetActivity(
						this,
						1234,
						new Intent(this, GetActivity()),
						PendingIntentFlags.Immutable
					)
				)
				.Build();
		}

		private void ShowNotification(ulong steps, double cadence = double.NaN)
		{
			string notification_text;
			if (!double.IsNaN(cadence) && cadence > 0)
			{
				notification_text = string.Format("{0} steps ({1:F0} steps/min)", steps, cadence);
			}
			else
			{
				notification_text = string.Format("{0} steps", steps);
			}

			notification_manager_.Notify(NOTIFICATION_ID, BuildNotification(notification_text));
		}

		private void updateApp(bool data = false, bool unsaved = false)
		{
			// Uses the same action string that the PhoneStepCounter receiver filters on.
			Intent intent = new Intent("com.miberio.phone_pedometer.update");
			intent.PutExtra("saved", data);
			intent.PutExtra("unsaved", unsaved);
			LocalBroadcastManager.GetInstance(this).SendBroadcast(intent);
		}

		public override void OnCreate()
		{
			InitNotifications();

			// The foreground start comes before any other setup, with placeholder text that
			// ShowNotification later replaces.
			StartForeground(NOTIFICATION_ID, BuildNotification("Pedometer Active"));

			timebase_nanos_ = SystemClock.ElapsedRealtimeNanos();
			timebase_utc_ = DateTime.Now.ToUniversalTime();

			logger_ = new Logger(this, NOTIFICATION_CHANNEL, this);
			model_ = new DataModelBase(this, logger_, this, this, null);

			AppDomain.CurrentDomain.UnhandledException += (sender, args) =>
			{
				object e = args.ExceptionObject;
				Exception? e2 = e as Exception;
				logger_.Log("unhandled exception: {0}", e2);
			};

			TaskScheduler.UnobservedTaskException += (sender, args) =>
			{
				AggregateException e = args.Exception;
				logger_.Log("unobserved task scheduler exception: {0}", e);
				args.SetObserved();
			};

			flusher_activated_ = false;

			// Clears any unsaved minute left from an earlier instance and tells the app that the
			// unsaved state changed.
			UnsavedSingleton.saved_steps = null;
			updateApp(false, true);
		}

		public override void OnDestroy()
		{
			// Clearing the flag makes a running FlusherTask exit at its next check.
			flusher_activated_ = false;

			base.OnDestroy();
			CloseSensor();
			CloseNotifications();
		}

		private void CloseNotifications()
		{
			if (notification_manager_ != null)
			{
				notification_manager_.DeleteNotificationChannel(NOTIFICATION_CHANNEL);
				notification_manager_ = null;
			}
		}

		private void CloseSensor()
		{
			if (sensor_manager_ != null)
			{
				sensor_manager_.UnregisterListener(this);
				sensor_manager_ = null;
			}
		}

		public override StartCommandResult OnStartCommand(Intent? intent, StartCommandFlags flags, int startId)
		{
			InitSensor();
			// Sticky lets the system recreate the service. InitSensor's null check keeps repeated
			// start commands from registering the listener twice.
			return StartCommandResult.Sticky;
		}

		private void InitSensor()
		{
			if (sensor_manager_ == null)
			{
				sensor_manager_ = (SensorManager?)GetSystemService(Context.SensorService);

				steps_init_ = false;

				Sensor? sensor = sensor_manager_.GetDefaultSensor(SensorType.StepCounter);

				sensor_manager_.RegisterListener(this, sensor, SensorDelay.Normal);
			}
		}

		private void InitNotifications()
		{
			if (notification_manager_ == null)
			{
				notification_manager_ = (NotificationManager?)GetSystemService(Context.NotificationService);

				NotificationChannel channel = new NotificationChannel(NOTIFICATION_CHANNEL, "Pedometer", NotificationImportance.Low) { Description = "Pedometer" };
				channel.EnableVibration(false);
				channel.EnableLights(false);

				// set vibration pattern.
				channel.SetVibrationPattern(new long[] { 0 });

				// set sound to null
				channel.SetSound(null, null);

				// setup the channel.
				notification_manager_.CreateNotificationChannel(channel);
			}
		}

		// Standard predefined accuracy changed handler
		public void OnAccuracyChanged(Sensor? sensor, [GeneratedEnum] SensorStatus accuracy)
		{
		}

		// Standard predefined event handler, called when event has occured.
		public void OnSensorChanged(SensorEvent? e)
		{
			if (e.Sensor.Type == SensorType.StepCounter)
			{
				// Example: an event stamped 5,000,000,000 ns after timebase_nanos_ becomes
				// timebase_utc_ plus 5000 ms. Values[0] is the sensor's cumulative count, so
				// ProcessSteps works from differences between readings.
				ProcessSteps(timebase_utc_.AddMilliseconds((e.Timestamp - timebase_nanos_) / 1000000L), (ulong)e.Values[0]);
			}
		}

		private void UpdateMetrics(RConnection db)
		{
			// If either value is NaN, MetricsOK is false, so distance and calories are left out.
			stride_cm_ = model_.GetLatestNumericValueForType("Stride-length", uid: -1L, dmc: db);
			weight_kg_ = model_.GetLatestNumericValueForType("Weight", uid: -1L, dmc: db);
		}

		private ulong UpdateSavedSteps(RConnection db)
		{
			// Today is taken in local time, so the window runs from local midnight to the next
			// local midnight, expressed in UTC.
			DateTime time_start = DateTime.Today.ToUniversalTime();
			DateTime time_end = DateTime.Today.AddDays(1).ToUniversalTime();

			ulong steps = (ulong)model_.SmartSummedNumericDataForTracker("Steps", time_start, time_end, uid: -1L, dmc: db);

			return steps;
		}

		private bool MetricsOK()
		{
			return !double.IsNaN(stride_cm_) && !double.IsNaN(weight_kg_);
		}

		/// <summary>
		/// The per-step factor ce grows with stride and weight. Example: stride 75 cm and weight 80
		/// kg give 75*80*10/1609000 ≈ 0.0373, so 100 steps come to about 3.73 in the casual band
		/// and about 5.97 above 6 mph. The multiplier comes from the first band whose threshold the
		/// speed exceeds.
		/// </summary>
		private double GetEnergy(ulong steps, double mph)
		{
			if (!MetricsOK() || double.IsNaN(mph) || mph <= 0)
			{
				return double.NaN;
			}

			// 0.45kcal/kg/km, 2.09 kcal/kg/mile
			// stride in cm, weight in kg
			// m = cm/100, miles = m/1609
			double ce = stride_cm_ * weight_kg_ * 10.0 / 1609000.0;

			// from a web page

			if (mph > 6)
			{
				// moderate running, 1.6 kcal per step
				return (steps * ce * 1.6);
			}
			else if (mph > 5)
			{
				// jogging, 1.4
				return (steps * ce * 1.4);
			}
			else if (mph > 4.5)
			{
				// walking 4.5mph, 1.25
				return (steps * ce * 1.25);
			}
			else if (mph > 4.0)
			{
				// 4mph, 1.16
				return (steps * ce * 1.16);
			}
			else if (mph > 3.0)
			{
				// 3mph, 1.2
				return (steps * ce * 1.20);
			}
			else if (mph > 2.5)
			{
				// paced, 1.25
				return (steps * ce * 1.25);
			}
			else
			{
				// casual
				return (steps * ce);
			}
		}

		/// <summary>
		/// Writes one record for the minute that ends at timestamp_end. Steps is left out when
		/// zero, a Duration of 60 appears only above 30 steps, Calories only when positive, and
		/// Distance only with valid metrics; for example, 120 steps at a 75 cm stride give a
		/// Distance of 90. The second callback writes the record and returns today's new saved
		/// total, while the first returns 0.
		/// </summary>
		private ulong StoreSteps(ulong steps, double energy, DateTime timestamp_end)
		{
			Dictionary<string, object?> ddata = new();

			DateTime t_end = timestamp_end.ToUniversalTime();
			DateTime t_start = t_end.AddMinutes(-1);

			if (steps > 0)
			{
				ddata["Steps"] = steps;
			}

			if (steps > 30)
			{
				ddata["Duration"] = 60;
			}

			if (!double.IsNaN(energy) && energy > 0)
			{
				ddata["Calories"] = energy;
			}

			if (MetricsOK())
			{
				ddata["Distance"] = steps * stride_cm_ / 100.0;
			}

			// now save it in the database, and if it works we update unsaved to zero...

			ulong ret = model_.RunWriteAction(-2L, null, "PhoneStepCounter", () =>
			{
				return (ulong) 0;
			}, db =>
			{
				// update metrics as needed
				UpdateMetrics(db);

				model_.SetData("pedometer/phone/android", Guid.NewGuid(), t_start, t_end, null, ddata, false, null, -1L, db);

				return UpdateSavedSteps(db);
			});

			return ret;
		}

		private void ProcessSteps(DateTime ts, UInt64 v)
		{
			bool startup = false;

			// lock(this) serializes sensor callbacks against the flusher, which calls
			// ProcessStepsInner under the same lock.
			lock (this)
			{
				ProcessStepsInner(ts, v);

				// The first reading after the flusher has stopped starts a new one.
				startup = !flusher_activated_;
				flusher_activated_ = true;

				if (startup)
				{
					logger_.Log("activating flusher");
				}
			}

			if (startup)
			{
				_ = Task.Run(FlusherTask).ContinueWith(res =>
				{
				});
			}
		}

		private void ProcessStepsInner(DateTime ts, UInt64 v, bool allow_cadence = true)
		{
			// steps have happened from last time to current time
			// we store any steps in the previous minute and save current minutes 

			if (!steps_init_)
			{
				model_.RunAction(-2L, null, "PhoneStepCounter", true, (db) =>
				{
					// update metrics as needed
					UpdateMetrics(db);

					saved_steps_ = UpdateSavedSteps(db);
				});

				ShowNotification(saved_steps_);

				steps_init_ = true;

				current_step_time_ = ts;
				current_step_count_ = v;

				unsaved_steps_ = 0;
				unsaved_energy_ = 0;
			}
			else
			{
				if (ts < current_step_time_)
				{
					// sometimes we get a very very very out of order timestamp -- this prevents us from getting divid by 0
					ts = current_step_time_;
				}

				UInt64 old_steps = current_step_count_;
				DateTime old_time = current_step_time_;

				current_step_count_ = v;
				current_step_time_ = ts;

				UInt64 new_steps = current_step_count_ - old_steps;

				bool dirty = false;
				bool saved_dirty = false;

				// When the minute field differs, the unsaved steps belong to old_time's minute and
				// are stored for it. For example, 10:05:40 followed by 10:06:03 stores a record
				// ending at 10:06:00 and resets the counters. The new delta below then joins the
				// new minute.
				if (old_time.Minute != current_step_time_.Minute)
				{
					DateTime t = new DateTime(old_time.Year, old_time.Month, old_time.Day, old_time.Hour, old_time.Minute, 0, 0, old_time.Kind);
					t = t.ToUniversalTime();
					DateTime end = t.AddMinutes(1);

					saved_steps_ = StoreSteps(unsaved_steps_, unsaved_energy_, end);

					unsaved_steps_ = 0;
					unsaved_energy_ = 0;
					saved_dirty = true;
					dirty = true;
				}

				// remove historic step data if it's been long enough
				double seconds_for_cadence = 0.5;
				// Despite its name, the window is seconds_for_cadence minutes: 0.5 minute, or 30
				// s, measured back from the current clock rather than from ts.
				DateTime ts_historic = DateTime.Now.ToUniversalTime().AddMinutes(-seconds_for_cadence);
				while (step_history_.Count > 0 && step_history_[0].Item1 < ts_historic)
				{
					step_history_.RemoveAt(0);
				}

				ulong step_total = 0;

				step_history_.Add(Tuple.Create(ts.ToUniversalTime(), new_steps));
				step_history_.ForEach(x => { step_total += x.Item2; });

				double cadence = double.NaN;

				// With at least 10 steps in the window, total / 0.5 gives steps per minute, and
				// speed divides the distance estimate by 0.5/60 hours. Example: 20 steps at a 75
				// cm stride give a cadence of 40 and mph1 = 1500/169000 ≈ 0.00888. That makes mph
				// ≈ 1.07, so GetEnergy uses the casual band.
				if (step_total >= 10)
				{
					cadence = step_total / seconds_for_cadence;

					if (MetricsOK())
					{
						// 2 steps = 3 feet apprx, 169000 = 5280 * 32 feet per mile
						double mph1 = step_total * stride_cm_ / 169000.0;
						double seconds_duration = seconds_for_cadence / 60;
						double mph = mph1 / seconds_duration;

						// Energy is added only for the new delta, at the window's speed. With
						// fewer than 10 steps, or without metrics, no energy accrues.
						unsaved_energy_ += GetEnergy(new_steps, mph);
					}
				}

				unsaved_steps_ += new_steps;
				dirty = true;

				ShowNotification(saved_steps_ + unsaved_steps_, allow_cadence ? cadence : double.NaN);

				DateTime t_current_step_time = new DateTime(current_step_time_.Year, current_step_time_.Month, current_step_time_.Day, current_step_time_.Hour, current_step_time_.Minute, 0, 0, current_step_time_.Kind);
				DateTime fmin = t_current_step_time.ToUniversalTime();

				// Publishes the minute in progress, floored to the minute of the latest reading.
				// Only unsaved steps go here; saved ones are already in the database.
				UnsavedSingleton.saved_steps = new PhoneStepCounterUnsavedSteps()
				{
					steps = unsaved_steps_,
					user_id = model_.GetUserId(-2L, true),
					source = "pedometer/phone/android",
					start_date = fmin,
					end_date = fmin.AddMinutes(1)
				};

				// tell the app we've stored shit
				updateApp(saved_dirty, dirty);
			}
		}

		/// <summary>
		/// Example: 10:05:59 and 10:06:01 are less than a minute apart but fall in different
		/// minutes, so the result is false. The span check stops 10:05 and 11:05 from matching on
		/// the minute field alone.
		/// </summary>
		private bool IsSameMinute(DateTime d1, DateTime d2)
		{
			if (Math.Abs((d2 - d1).TotalMinutes) < 1 && d1.Minute == d2.Minute)
			{
				return true;
			}

			return false;
		}

		private async void FlusherTask()
		{
			logger_.Log("flusher startup");

			// Every 10 s the loop checks whether the wall clock has left the minute of the last
			// reading. If it has, it replays the last count with no new steps, which makes
			// ProcessStepsInner store the finished minute. It then clears the flag and exits on
			// the next pass, and a later reading restarts it.
			for (; ; )
			{
				lock (this)
				{
					if (!flusher_activated_)
					{
						// shutdown
						break;
					}

					DateTime n = DateTime.Now.ToUniversalTime();
					if (n > current_step_time_ && !IsSameMinute(n, current_step_time_))
					{
						logger_.Log("Flushing steps to {0}->{1}: {2}", current_step_time_, n, current_step_count_);
						// allow_cadence false keeps the notification from showing a cadence for
						// this synthetic reading.
						ProcessStepsInner(n, current_step_count_, false);

						// see you next time
						flusher_activated_ = false;
						continue;
					}
				}

				logger_.Log("flusher wait 10");
				await Task.Delay(10000);
			}

			logger_.Log("flusher shutdown");
		}

		// IThread API

		public long ThreadId()
		{
			return Thread.CurrentThread.ManagedThreadId;
		}

		public void SyncSleep(double seconds)
		{
			if (seconds <= 0)
			{
				return;
			}

			// MS now
			seconds *= 1000.0;

			// 2147483647 is maxInt
			// 2147483637/1000 = 2147483.637 seconds is 35791.394 minutes, 596.523 hours, 24 days,20.8 hours
			if (seconds >= 2147483637.0)
			{
				seconds = 2147483637.0;
			}

			// The value is capped because Thread.Sleep takes int milliseconds. Fractions of a
			// millisecond are truncated.
			Thread.Sleep((int)seconds);
		}

		public void ResetThreads()
		{
			ThreadPool.GetAvailableThreads(out int workerThreads, out int completionPortThreads);
			logger_.Log("Available Threads: Worker: {0} Completion: {1}", workerThreads, completionPortThreads);

			ThreadPool.GetMaxThreads(out workerThreads, out completionPortThreads);
			logger_.Log("Max Threads: Worker: {0} Completion: {1}", workerThreads, completionPortThreads);

			ThreadPool.GetMinThreads(out workerThreads, out completionPortThreads);
			logger_.Log("Min Threads: Worker: {0} Completion: {1}", workerThreads, completionPortThreads);
		}

		public void StartThread(string name, Action thread_func)
		{
			// Runs thread_func on a new named thread rather than on the thread pool.
			var thread = new Thread(thread_func.Invoke);
			thread.Name = name;
			thread.Start();
		}

		// busy handling is inactive for the phone counter

		public bool incBusy()
		{
			return true;
		}

		public void decBusy(bool bv)
		{
		}

		public bool IsBusy()
		{
			return false;
		}

		// iDataPaths

		public string getMachineDB()
		{
			// The machine, primary and per-user secondary database paths differ only in the DbName
			// arguments; the prefix comes from the concrete subclass.
			return DocPath.getDocumentPath(this, DataModelBase.DbName(getDBPrefix(), true, -1L));
		}

		public string getPrimaryDB()
		{
			return DocPath.getDocumentPath(this, DataModelBase.DbName(getDBPrefix(), false, -1L));
		}

		public string getSecondaryDB(long userid)
		{
			return DocPath.getDocumentPath(this, DataModelBase.DbName(getDBPrefix(), false, userid));
		}

	}
}
