/*
 * Starts a named background thread that compares the local date and local UTC offset in minutes
 * with the last values seen, calls DayOrZoneChanged when either differs, then waits via
 * SyncSleep(60.0). No call fires at startup, and the loop ends once Cancel is called or the weakly
 * held delegate is collected.
 */
using System;
using System.Threading;
using SelviTro;

namespace Miberio
{
	public class DayTicker : CancellationTokenSource
	{
		public interface IDelegate
		{
			void DayOrZoneChanged();
		}

		public DayTicker( IThread thread, ILogger logger, IDelegate orig_del )
		{
			var weak_del = new WeakReference<IDelegate>( orig_del );
			// The lambda captures this variable, so clearing it leaves only the weak reference
			// holding the delegate; each pass clears it again before sleeping.
			orig_del = null;

			thread.StartThread(
				String.Format( "DayTicker Thread" ),
				() => 
				{
					logger.Log( "DayTicker running" );
					DateTime last_day = DateTime.Now.Date;
					Int32 last_minutes = (Int32)TimeZoneInfo.Local.GetUtcOffset( DateTime.UtcNow ).TotalMinutes;

					while( !this.IsCancellationRequested && weak_del.TryGetTarget( out orig_del ) && orig_del != null )
					{
						DateTime current_day = DateTime.Now.Date;
						Int32 current_minutes = (Int32)TimeZoneInfo.Local.GetUtcOffset( DateTime.UtcNow ).TotalMinutes;

						if( current_day != last_day || current_minutes != last_minutes )
						{
							last_day = current_day;
							last_minutes = current_minutes;
							logger.Log( "New day or zone: {0}", last_day, last_minutes );
							orig_del.DayOrZoneChanged();
						}
						orig_del = null;
						thread.SyncSleep( 60.0 );
					}
				});
		}
	}
}
