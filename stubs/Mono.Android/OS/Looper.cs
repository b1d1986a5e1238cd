// Stands in for Android.OS.Looper and Handler: the app's main thread is one thread of this process that runs posted work in order.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
	/// <summary>
	/// Imitates Android's Looper and Handler: each looper owns a background thread that runs posted
	/// actions in due-time order, with posting order breaking ties, and the main looper starts on
	/// first use.
	/// </summary>
	public sealed class Looper : Java.Lang.Object
	{
		static readonly Lazy<Looper> main_ = new Lazy<Looper>(() => new Looper("main"));
		[ThreadStatic] static Looper current_;

		readonly object lock_ = new object();
		readonly List<Entry> queue_ = new List<Entry>();
		readonly Thread thread_;
		long seq_;
		bool running_;

		sealed class Entry
		{
			public long Due;
			public long Seq;
			public Action Action;
			public object Token;
		}

		Looper(string name)
		{
			thread_ = new Thread(Loop) { Name = name, IsBackground = true };
			thread_.Start();
		}

		public static Looper MainLooper
		{
			get { return main_.Value; }
		}

		public static Looper MyLooper()
		{
			if (current_ != null)
				return current_;
			return null;
		}

		internal bool IsCurrentThread
		{
			get { return Thread.CurrentThread == thread_; }
		}

		static long Now
		{
			get { return System.Environment.TickCount64; }
		}

		internal void Post(Action action, long delayMillis, object token)
		{
			lock (lock_)
			{
				var e = new Entry { Due = Now + Math.Max(0, delayMillis), Seq = seq_++, Action = action, Token = token };
				int i = queue_.Count;
				while (i > 0 && (queue_[i - 1].Due > e.Due))
					i--;
				queue_.Insert(i, e);
				Monitor.PulseAll(lock_);
			}
		}

		/// <summary>True when nothing is running and nothing queued is due yet.</summary>
		internal bool IsIdle
		{
			get
			{
				lock (lock_)
					return !running_ && (queue_.Count == 0 || queue_[0].Due > Now);
			}
		}

		internal void Remove(object token, Action action)
		{
			lock (lock_)
			{
				queue_.RemoveAll(e => e.Token == token && (action == null || e.Action == action));
			}
		}

		/// <summary>Runs the action on this looper's thread and returns once it has run (at once when already on it).</summary>
		internal void Invoke(Action action)
		{
			if (IsCurrentThread)
			{
				action();
				return;
			}
			Exception failure = null;
			using (var done = new ManualResetEventSlim(false))
			{
				Post(() =>
				{
					try { action(); }
					catch (Exception e) { failure = e; }
					finally { done.Set(); }
				}, 0, null);
				done.Wait();
			}
			if (failure != null)
				throw new AggregateException(failure);
		}

		void Loop()
		{
			current_ = this;
			SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
			for (;;)
			{
				Entry next = null;
				lock (lock_)
				{
					while (next == null)
					{
						if (queue_.Count == 0)
						{
							Monitor.Wait(lock_);
							continue;
						}
						long wait = queue_[0].Due - Now;
						if (wait > 0)
						{
							Monitor.Wait(lock_, (int)Math.Min(wait, int.MaxValue));
							continue;
						}
						next = queue_[0];
						queue_.RemoveAt(0);
						running_ = true;
					}
				}
				try
				{
					next.Action();
				}
				catch (Exception e)
				{
					// An escaped exception is offered to the handlers or logged, and the loop goes
					// on; on Android it ends the app.
					if (!Android.Runtime.AndroidEnvironment.Raise(e))
						Console.Error.WriteLine("Uncaught exception on thread {0}: {1}", thread_.Name, e);
				}
				finally
				{
					lock (lock_)
						running_ = false;
				}
			}
		}

		sealed class LooperSynchronizationContext : SynchronizationContext
		{
			readonly Looper looper_;

			public LooperSynchronizationContext(Looper looper) { looper_ = looper; }

			public override void Post(SendOrPostCallback d, object state)
			{
				looper_.Post(() => d(state), 0, null);
			}

			public override void Send(SendOrPostCallback d, object state)
			{
				looper_.Invoke(() => d(state));
			}

			public override SynchronizationContext CreateCopy()
			{
				return this;
			}
		}
	}

	public class Handler : Java.Lang.Object
	{
		readonly Looper looper_;

		/// <summary>Uses the calling thread's looper; threads without one post to the main thread.</summary>
		public Handler() : this(Looper.MyLooper() ?? Looper.MainLooper)
		{
		}

		public Handler(Looper looper)
		{
			looper_ = looper;
		}

		public bool Post(Action action)
		{
			looper_.Post(action, 0, this);
			return true;
		}

		public bool PostDelayed(Action action, long delayMillis)
		{
			looper_.Post(action, delayMillis, this);
			return true;
		}

	}

	public static class SystemClock
	{
		public static long ElapsedRealtimeNanos()
		{
			// Only millisecond resolution, scaled to nanoseconds.
			return System.Environment.TickCount64 * 1000000L;
		}

	}
}
