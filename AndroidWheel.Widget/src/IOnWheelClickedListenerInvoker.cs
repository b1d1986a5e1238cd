/*
 * Wraps a Java object that implements the wheel-clicked listener interface, so managed code can
 * hold it as IOnWheelClickedListener. The constructor first checks the handle against the Java
 * interface class, which is looked up once per type. It then keeps a global reference to the
 * object's own runtime class, which ThresholdClass exposes and Dispose releases. In the other
 * direction, Java calls to onItemClicked go through a lazily cached static delegate into the
 * native callback. That callback turns the raw handles into managed objects and calls
 * OnItemClicked.
 */
using System;

using Android.Runtime;
using Android.Views;

using AndroidWheel.Widget;
namespace AndroidWheel.Widget {
	[global::Android.Runtime.Register ("fenverel/wheel/widget/OnWheelClickedListener", DoNotGenerateAcw=true)]
	internal partial class IOnWheelClickedListenerInvoker : global::Java.Lang.Object, IOnWheelClickedListener {
		IntPtr class_ref;

		public static global::AndroidWheel.Widget.IOnWheelClickedListener GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::AndroidWheel.Widget.IOnWheelClickedListener> (handle, transfer);
		}

		/// <summary>
		/// Resolved once when the type is initialized. Validate compares every incoming handle
		/// against this class.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("fenverel/wheel/widget/OnWheelClickedListener");

		/// <summary>
		/// Validate runs before the base constructor stores the handle. A handle of any other Java
		/// type throws InvalidCastException, naming both types, and no wrapper is created.
		/// </summary>
		public IOnWheelClickedListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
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
				throw new global::System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.", JNIEnv.GetClassNameFromInstance (handle), "fenverel.wheel.widget.OnWheelClickedListener"));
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
			get { return typeof (IOnWheelClickedListenerInvoker); }
		}


		/// <summary>
		/// Shared by all instances and built on first request, so the marshalling wrapper is
		/// created once per process.
		/// </summary>
		static global::System.Delegate cb_onItemClicked_Lkankan_wheel_widget_WheelView_I;
		IntPtr id_onItemClicked_Lkankan_wheel_widget_WheelView_I;

		
		/// <summary>
		/// Returns the cached delegate, creating it only if it is still null. Later calls get the
		/// same instance.
		/// </summary>
		static Delegate GetOnItemClicked_Lkankan_wheel_widget_WheelView_IHandler ()
		{
			if (cb_onItemClicked_Lkankan_wheel_widget_WheelView_I == null)
				cb_onItemClicked_Lkankan_wheel_widget_WheelView_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int>) n_OnItemClicked_Lkankan_wheel_widget_WheelView_I);
			return cb_onItemClicked_Lkankan_wheel_widget_WheelView_I;
		}

		/// <summary>
		/// Receives the raw Java call. DoNotTransfer leaves ownership of both handles with the
		/// caller, and p1 is passed to OnItemClicked unchanged.
		/// </summary>
		static void n_OnItemClicked_Lkankan_wheel_widget_WheelView_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			global::AndroidWheel.Widget.IOnWheelClickedListener __this = global::Java.Lang.Object.GetObject<global::AndroidWheel.Widget.IOnWheelClickedListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::AndroidWheel.Widget.WheelView p0 = global::Java.Lang.Object.GetObject<global::AndroidWheel.Widget.WheelView> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnItemClicked (p0, p1);
		}
	}
}
