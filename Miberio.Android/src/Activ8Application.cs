/*
 * Hooks Android's unhandled-exception event when the application starts and unhooks it on dispose.
 * The handler walks the exception and each inner exception in turn, building one text block, and
 * writes it through the shared Logger between start and end marker lines.
 */
using System;
using System.Linq;
using System.Text;

using Android.App;
using Android.Runtime;

using Xamarin;

namespace Miberio.Android
{
    public class Activ8Application : Application
    {
        /// <summary>
        /// Xamarin.Android uses this JNI handle constructor to create the managed Application
        /// object for the Java-side instance.
        /// </summary>
        public Activ8Application(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();

            // The handler is attached after the base setup, so exceptions raised earlier in
            // startup are not logged by it.
            AndroidEnvironment.UnhandledExceptionRaiser += this.Activ8Application_UnhandledExceptionHandler;
        }

        private void Activ8Application_UnhandledExceptionHandler(object sender, RaiseThrowableEventArgs e)
        {
            Logger.Instance.Log("=== UNHANDLED EXCEPTION START ==");
            StringBuilder sb = new StringBuilder();
            Exception exception = e.Exception;
            // Outermost exception first, innermost last; each gets message, stack trace, source,
            // an optional target-site name and a dashed separator.
            while (exception != null)
            {
                sb.AppendFormat("{0}\r\n", exception.Message);
                sb.AppendFormat("{0}\r\n", exception.StackTrace);
                sb.AppendFormat("-- Source: {0}\r\n", exception.Source);
                if (exception.TargetSite != null)
                {
                    sb.AppendFormat("-- Target Site: {0}\r\n", exception.TargetSite.Name);
                }
                sb.Append("----------------------\r\n");
                exception = exception.InnerException;
            }
            // The whole chain goes out in one Log call, so it sits under a single timestamp
            // between the two marker lines.
            Logger.Instance.Log(sb.ToString());
            Logger.Instance.Log("=== UNHANDLED EXCEPTION END ==");
        }

        protected override void Dispose(bool disposing)
        {
            // Detaching here stops the static event from holding a reference to this disposed
            // object.
            AndroidEnvironment.UnhandledExceptionRaiser -= this.Activ8Application_UnhandledExceptionHandler;

            base.Dispose(disposing);
        }
    }
}
