/*
 * One-way cancellation flag: Cancel, Dispose and the finalizer all set it, nothing resets it, and
 * callers read it through IsCancelled.
 */
using System;
using Vernacular;


namespace Miberio
{
    public class BackgroundInterlock : IDisposable
    {
        bool cancelled_;
        public BackgroundInterlock()
        {
            cancelled_ = false;
        }

        public bool IsCancelled()
        {
            return cancelled_;
        }

        public void Cancel()
        {
            cancelled_ = true;
        }

        public void Dispose()
        {
            Cancel();
        }

        ~BackgroundInterlock()
        {
            Cancel();
        }
    }
}
