/*
 * Carries a wheel change as event data and completes the changed-listener implementor. The
 * implementor creates its Java peer on construction, then wraps each OnChanged call into
 * WheelChangedEventArgs. It passes those to Handler with the stored sender.
 */
using System;

using Android.Runtime;

using AndroidWheel.Widget;
namespace AndroidWheel.Widget
{
	public class WheelChangedEventArgs : global::System.EventArgs
	{
		public WheelChangedEventArgs (WheelView p0, int p1, int p2)
		{
			this.p0 = p0;
			this.p1 = p1;
			this.p2 = p2;
		}

		WheelView p0;
		public WheelView P0 {
			get { return p0; }
		}

		int p1;
		public int P1 {
			get { return p1; }
		}

		int p2;
		public int P2 {
			get { return p2; }
		}
	}
	
	partial class IOnWheelChangedListenerImplementor
	{
		object sender;

		/// <summary>
		/// The Java peer is started with its no-argument constructor before the base class takes
		/// the handle. It is finished with the same signature afterwards.
		/// </summary>
		public IOnWheelChangedListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/fenverel/wheel/widget/OnWheelChangedListenerImplementor", "()V"), 
				JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");

			this.sender = sender;
		}
		
		public void OnChanged (WheelView p0, int p1, int p2)
		{
			// Handler is copied to a local first, so a handler removed between the null check and
			// the call cannot cause a null invocation.
			var __h = Handler;
			if (__h != null)
				__h (this.sender, new WheelChangedEventArgs (p0, p1, p2));
		}
	}
}
