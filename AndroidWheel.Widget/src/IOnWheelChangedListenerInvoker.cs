/*
 * Wraps a Java object that implements the wheel-changed listener interface, so managed code can
 * hold it as IOnWheelChangedListener. The constructor first checks the handle against the Java
 * interface class, which is looked up once per type. It then keeps a global reference to the
 * object's own runtime class, which ThresholdClass exposes and Dispose releases. In the other
 * direction, Java calls to onChanged go through a lazily cached static delegate into the native
 * callback. That callback turns the raw handles into managed objects and calls OnChanged.
 */
using System;

using Android.Runtime;
using Android.Views;

using AndroidWheel.Widget;
namespace AndroidWheel.Widget {
	[global::Android.Runtime.Register ("fenverel/wheel/widget/OnWheelChangedListener", DoNotGenerateAcw=true)]
	internal partial class IOnWheelChangedListenerInvoker : global::Java.Lang.Object, IOnWheelChangedListener {
		IntPtr class_ref;

		public static global::AndroidWheel.Widget.IOnWheelChangedListener GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::AndroidWheel.Widget.IOnWheelChangedListener> (handle, transfer);
		}

		/// <summary>
		/// Resolved once when the type is initialized. Validate compares every incoming handle
		/// against this class.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("fenverel/wheel/widget/OnWheelChangedListener");

		/// <summary>
		/// Validate runs before the base constructor stores the handle. A handle of any other Java
		/// type throws InvalidCastException, naming both types, and no wrapper is created.
		/// </summary>
		public IOnWheelChangedListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference, which is promoted to a global one so it
			// outlives this call. The local reference is deleted straight away because only the
			// global one is kept.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref)) {
				throw new global::System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.", JNIEnv.GetClassNameFromInstance (handle), "fenverel.wheel.widget.OnWheelChangedListener"));
			}
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Checking and then zeroing class_ref means a second Dispose call does not delete the
			// same global reference twice.
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IOnWheelChangedListenerInvoker); }
		}


		/// <summary>
		/// Shared by all instances and built on first request, so the marshalling wrapper is
		/// created once per process.
		/// </summary>
		static global::System.Delegate cb_onChanged_Lkankan_wheel_widget_WheelView_II;
		IntPtr id_onChanged_Lkankan_wheel_widget_WheelView_II;

		
		/// <summary>
		/// Returns the cached delegate, creating it only if it is still null. Later calls get the
		/// same instance.
		/// </summary>
		static Delegate GetOnChanged_Lkankan_wheel_widget_WheelView_IIHandler ()
		{
			if (cb_onChanged_Lkankan_wheel_widget_WheelView_II == null)
				cb_onChanged_Lkankan_wheel_widget_WheelView_II = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int, int>) n_OnChanged_Lkankan_wheel_widget_WheelView_II);
			return cb_onChanged_Lkankan_wheel_widget_WheelView_II;
		}

		/// <summary>
		/// Receives the raw Java call. DoNotTransfer leaves ownership of both handles with the
		/// caller, and p1 and p2 are passed to OnChanged unchanged.
		/// </summary>
		static void n_OnChanged_Lkankan_wheel_widget_WheelView_II (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, int p2)
		{
			global::AndroidWheel.Widget.IOnWheelChangedListener __this = global::Java.Lang.Object.GetObject<global::AndroidWheel.Widget.IOnWheelChangedListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::AndroidWheel.Widget.WheelView p0 = global::Java.Lang.Object.GetObject<global::AndroidWheel.Widget.WheelView> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnChanged (p0, p1, p2);
		}
	}
}
