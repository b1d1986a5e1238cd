/*
 * Carries a wheel click as event data and completes the clicked-listener implementor. The
 * implementor creates its Java peer on construction, then wraps each OnItemClicked call into
 * WheelClickedEventArgs. It passes those to Handler with the stored sender.
 */
using System;

using Android.Runtime;

using AndroidWheel.Widget;
namespace AndroidWheel.Widget
{
	public class WheelClickedEventArgs : global::System.EventArgs
	{
		public WheelClickedEventArgs (WheelView p0, int p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}

		WheelView p0;
		public WheelView P0 {
			get { return p0; }
		}

		int p1;
		public int P1 {
			get { return p1; }
		}
	}
	
	partial class IOnWheelClickedListenerImplementor
	{
		object sender;

		/// <summary>
		/// The Java peer is started with its no-argument constructor before the base class takes
		/// the handle. It is finished with the same signature afterwards.
		/// </summary>
		public IOnWheelClickedListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/fenverel/wheel/widget/OnWheelClickedListenerImplementor", "()V"), 
				JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");

			this.sender = sender;
		}
		
		public void OnItemClicked (WheelView p0, int p1)
		{
			// Handler is copied to a local first, so a handler removed between the null check and
			// the call cannot cause a null invocation.
			var __h = Handler;
			if (__h != null)
				__h (this.sender, new WheelClickedEventArgs (p0, p1));
		}
	}
}
