/*
 * Extension methods run an asynchronous action between incBusy and decBusy on an IBusyHandler,
 * passing decBusy the flag incBusy returned, inside finally so it runs even when the action
 * throws.
 */
using System;
using System.Threading.Tasks;

namespace SelviTro
{
    public static class ApplicationEx
    {
        public static async Task RunAsBusy(this IBusyHandler app,Func<Task> action)
        {
            bool bv = app.incBusy();
            try
            {
                await action();
            }
            finally
            {
                app.decBusy(bv);
            }
        }
        /// <summary>
        /// Same pairing, but passes the action's result back to the caller.
        /// </summary>
        public static async Task<T> RunAsBusy<T>(this IBusyHandler app, Func<Task<T>> action)
        {
            bool bv = app.incBusy();
            try
            {
                return await action();
            }
            finally
            {
                app.decBusy(bv);
            }
        }
    }
}
