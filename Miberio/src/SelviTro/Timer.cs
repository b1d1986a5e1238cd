/*
 * Calls a delegate periodically on a dedicated thread, holding it only through a weak reference so
 * the timer stops by itself once the delegate has been collected. Each cycle sleeps first, then
 * checks the delegate and cancellation, then calls it, logging any exception and carrying on.
 * Cancel, or Dispose, ends the loop at its next check.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SelviTro
{
    public class Timer : CancellationTokenSource, IDisposable
    {
        public interface Delegate
        {
            void OnTimer();
        }

        public interface AsyncDelegate
        {
            Task OnTimer();
        }

        public Timer(IThread thread, ILogger logger, string name, float period, Delegate del)
        {
            var client = new WeakReference<Delegate>(del);

            thread.StartThread(string.Format("Timer Thread {0}", name), () =>
            {
                logger.Log("Timer {0} running", name);
                while (!IsCancellationRequested)
                {
                    thread.SyncSleep(period);

                    Delegate tdel;

                    if (IsCancellationRequested || !client.TryGetTarget(out tdel))
                        break;

                    try
                    {
                        tdel.OnTimer();
                        // Dropping the strong reference before the next sleep lets the delegate be
                        // collected in the meantime.
                        tdel = null;
                    }
                    catch (Exception e)
                    {
                        logger.Log("Exception in timer: {0}", e.ToString());
                    }
                }
            });
        }

        /// <summary>
        /// period1 is the first wait and periodn every later one. The async handler is waited on
        /// synchronously, so calls never overlap.
        /// </summary>
        public Timer(IThread thread, ILogger logger, string name, float period1, float periodn, AsyncDelegate del)
        {
            var client = new WeakReference<AsyncDelegate>(del);
            float from = period1;

            thread.StartThread(string.Format("Timer Thread {0}", name), () =>
            {
                logger.Log("Timer {0} running", name);
                while (!IsCancellationRequested)
                {
                    thread.SyncSleep(from);

                    AsyncDelegate adel;
                    if (!client.TryGetTarget(out adel))
                        break;

                    try
                    {
                        adel.OnTimer().Wait();
                        adel = null;
                    }
                    catch (Exception e)
                    {
                        logger.Log("Exception in timer: {0}", e.ToString());
                    }
                    from = periodn;
                }
            });
        }

        /// <summary>
        /// This only cancels; the thread exits at its next cancellation check.
        /// </summary>
        public void Dispose()
        {
            Cancel();
        }
    }
}
