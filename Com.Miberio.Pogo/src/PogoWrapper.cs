/*
 * Binds a Java class to C# over JNI in both directions. Outbound, each public virtual method looks
 * up its Java method ID once, caches it in a static field, and invokes it on the Java object
 * behind Handle; when the runtime type is a C# subclass it makes a nonvirtual call instead.
 * Inbound, each static Get...Handler builds one delegate and caches it. The n_ method behind that
 * delegate maps the raw JNI this pointer back to its C# peer, converts string and byte-array
 * arguments, calls the matching instance method, and copies arrays back afterwards. Both
 * directions share only static state: the class handle, method IDs and delegates, all filled
 * lazily on first use.
 */
using System;
using Android.Runtime;

namespace Com.Miberio.Pogo {
	[global::Android.Runtime.Register ("com/miberio/pogo/PogoWrapper", DoNotGenerateAcw=true)]
	public partial class PogoWrapper : global::Java.Lang.Object {

		/// <summary>
		/// Cache slot for the Java class reference. JNIEnv.FindClass fills it on the first read of
		/// class_ref and returns the stored value on later reads, so it stays IntPtr.Zero until
		/// then.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Method ID of the no-argument Java constructor. It is resolved only when an instance of
		/// exactly this type is first created from C#, and reused for every later one.
		/// </summary>
		static IntPtr id_ctor;
		static Delegate cb_nativeDataReceived_arrayB;
		static IntPtr id_nativeDataReceived_arrayB;
		static Delegate cb_nativeDownloadComplete_Z;
		static IntPtr id_nativeDownloadComplete_Z;
		static Delegate cb_nativeLog_Ljava_lang_String_;
		static IntPtr id_nativeLog_Ljava_lang_String_;
		static Delegate cb_nativePluginConnected_J;
		static IntPtr id_nativePluginConnected_J;
		static Delegate cb_nativePluginDownload_JLjava_lang_String_;
		static IntPtr id_nativePluginDownload_JLjava_lang_String_;
		static Delegate cb_nativePluginReset_J;
		static IntPtr id_nativePluginReset_J;
		static Delegate cb_nativePluginRun_JarrayBI;
		static IntPtr id_nativePluginRun_JarrayBI;
		static Delegate cb_nativePluginRunEvent_JLjava_lang_String_arrayBI;
		static IntPtr id_nativePluginRunEvent_JLjava_lang_String_arrayBI;
		static Delegate cb_nativePluginStart;
		static IntPtr id_nativePluginStart;
		static Delegate cb_nativePluginStop_J;
		static IntPtr id_nativePluginStop_J;
		static Delegate cb_nativePluginUsbConnected_J;
		static IntPtr id_nativePluginUsbConnected_J;
		static Delegate cb_nativePogoConnected;
		static IntPtr id_nativePogoConnected;
		static Delegate cb_nativePogoDisconnected;
		static IntPtr id_nativePogoDisconnected;
		static Delegate cb_nativeSetupThread;
		static IntPtr id_nativeSetupThread;
		static Delegate cb_nativeUsbConnected_II;
		static IntPtr id_nativeUsbConnected_II;
		static Delegate cb_nativeUsbDisconnected;
		static IntPtr id_nativeUsbDisconnected;
		/// <summary>
		/// The pogoCallback and pogo pairs below follow the same naming. A null cb_ field means the
		/// runtime has not yet asked for that handler.
		/// </summary>
		static Delegate cb_pogoCallbackDataReceived_arrayB;
		static IntPtr id_pogoCallbackDataReceived_arrayB;
		static Delegate cb_pogoCallbackDownloadComplete_Z;
		static IntPtr id_pogoCallbackDownloadComplete_Z;
		static Delegate cb_pogoCallbackLog_Ljava_lang_String_;
		static IntPtr id_pogoCallbackLog_Ljava_lang_String_;
		static Delegate cb_pogoCallbackPogoConnected;
		static IntPtr id_pogoCallbackPogoConnected;
		static Delegate cb_pogoCallbackPogoDisconnected;
		static IntPtr id_pogoCallbackPogoDisconnected;
		static Delegate cb_pogoCallbackUsbConnected_II;
		static IntPtr id_pogoCallbackUsbConnected_II;
		static Delegate cb_pogoCallbackUsbDisconnected;
		static IntPtr id_pogoCallbackUsbDisconnected;
		static Delegate cb_pogoDetach;
		static IntPtr id_pogoDetach;
		static Delegate cb_pogoDownload_Ljava_lang_String_;
		static IntPtr id_pogoDownload_Ljava_lang_String_;
		static Delegate cb_pogoInit;
		static IntPtr id_pogoInit;
		static Delegate cb_pogoIsPogoConnected;
		static IntPtr id_pogoIsPogoConnected;
		static Delegate cb_pogoIsUsbConnected;
		static IntPtr id_pogoIsUsbConnected;
		static Delegate cb_pogoReset;
		static IntPtr id_pogoReset;
		static Delegate cb_pogoRun_arrayBI;
		static IntPtr id_pogoRun_arrayBI;
		static Delegate cb_pogoRunEvent_Ljava_lang_String_arrayBI;
		static IntPtr id_pogoRunEvent_Ljava_lang_String_arrayBI;

		/// <summary>
		/// Wraps a Java object that already exists instead of creating one. The runtime uses this
		/// when it surfaces a Java instance to C#, and transfer decides whether this peer takes
		/// over the passed reference.
		/// </summary>
		protected PogoWrapper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe PogoWrapper ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means the Java object already exists, for instance when the runtime
			// activates this peer for an instance made on the Java side. Creating a second Java
			// object must then be skipped.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			try {
				// For a C# subclass, the Java object must be an instance of that subclass's own
				// Java type. Creation therefore goes by GetType() and the constructor signature,
				// not by this class's cached constructor ID.
				if (GetType () != typeof (PogoWrapper)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V", new JValue [0]),
							JniHandleOwnership.TransferLocalRef);
					// Allocation and construction are split so that SetHandle binds this peer
					// before the Java constructor body runs. Any callback made from inside that
					// constructor can then find the C# object.
					JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V", new JValue [0]);
					return;
				}

				// Exact PogoWrapper: the constructor ID is resolved on first use and shared by
				// every later instance.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor, new JValue [0]),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, class_ref, id_ctor, new JValue [0]);
			} finally {
			}
		}

		/// <summary>
		/// Resolves the Java class on each read. FindClass stores the result in java_class_handle
		/// and hands back the stored value once it is set.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/miberio/pogo/PogoWrapper", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType mark where this binding ends and subclasses begin. Each
		/// outbound method compares GetType() with ThresholdType to choose between a virtual and a
		/// nonvirtual JNI call.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (PogoWrapper); }
		}

		/// <summary>
		/// Connector named in a Register attribute; the runtime asks for it when wiring Java native
		/// methods to C# overrides. JNINativeWrapper.CreateDelegate wraps
		/// n_NativeDataReceived_arrayB so a managed exception is handled at the boundary rather
		/// than unwinding through Java frames.
		/// </summary>
		static Delegate GetNativeDataReceived_arrayBHandler ()
		{
			if (cb_nativeDataReceived_arrayB == null)
				cb_nativeDataReceived_arrayB = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_NativeDataReceived_arrayB);
			return cb_nativeDataReceived_arrayB;
		}

		/// <summary>
		/// Entry from Java. It finds the C# peer for native__this, copies the Java byte array into
		/// a managed array and calls NativeDataReceived. It then copies the array back, so changes
		/// the C# method made to elements reach the Java caller.
		/// </summary>
		static void n_NativeDataReceived_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			byte[] p0 = (byte[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
			__this.NativeDataReceived (p0);
			// Worked example: if NativeDataReceived sets p0[0] = 5, CopyArray writes 5 into
			// element 0 of the Java array before control returns to Java. The null check skips the
			// copy-back when no managed array was produced.
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
		}

		/// <summary>
		/// Lazily creates and caches the delegate for the boolean download-complete callback; later
		/// calls return the same instance.
		/// </summary>
		static Delegate GetNativeDownloadComplete_ZHandler ()
		{
			if (cb_nativeDownloadComplete_Z == null)
				cb_nativeDownloadComplete_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_NativeDownloadComplete_Z);
			return cb_nativeDownloadComplete_Z;
		}

		/// <summary>
		/// The Java boolean arrives already as a C# bool, so the argument needs no conversion
		/// before dispatch.
		/// </summary>
		static void n_NativeDownloadComplete_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.NativeDownloadComplete (p0);
		}

		/// <summary>
		/// Connector for the log callback; one delegate instance serves every call.
		/// </summary>
		static Delegate GetNativeLog_Ljava_lang_String_Handler ()
		{
			if (cb_nativeLog_Ljava_lang_String_ == null)
				cb_nativeLog_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_NativeLog_Ljava_lang_String_);
			return cb_nativeLog_Ljava_lang_String_;
		}

		static void n_NativeLog_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// DoNotTransfer: the string reference still belongs to the JNI caller, so reading it
			// here does not release it.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.NativeLog (p0);
		}

		/// <summary>
		/// Handler for a Java method taking a long and returning an int, hence the Func rather than
		/// Action delegate type.
		/// </summary>
		static Delegate GetNativePluginConnected_JHandler ()
		{
			if (cb_nativePluginConnected_J == null)
				cb_nativePluginConnected_J = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long, int>) n_NativePluginConnected_J);
			return cb_nativePluginConnected_J;
		}

		/// <summary>
		/// The int returned by NativePluginConnected passes straight back to Java as the native
		/// method's result.
		/// </summary>
		static int n_NativePluginConnected_J (IntPtr jnienv, IntPtr native__this, long p0)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.NativePluginConnected (p0);
		}

		/// <summary>
		/// Connector for a (long, String) callback.
		/// </summary>
		static Delegate GetNativePluginDownload_JLjava_lang_String_Handler ()
		{
			if (cb_nativePluginDownload_JLjava_lang_String_ == null)
				cb_nativePluginDownload_JLjava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, long, IntPtr>) n_NativePluginDownload_JLjava_lang_String_);
			return cb_nativePluginDownload_JLjava_lang_String_;
		}

		/// <summary>
		/// p0 is a Java long passed through unchanged; only the string p1 needs conversion.
		/// </summary>
		static void n_NativePluginDownload_JLjava_lang_String_ (IntPtr jnienv, IntPtr native__this, long p0, IntPtr native_p1)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.NativePluginDownload (p0, p1);
		}

		/// <summary>
		/// Caches the delegate for the single-long reset callback.
		/// </summary>
		static Delegate GetNativePluginReset_JHandler ()
		{
			if (cb_nativePluginReset_J == null)
				cb_nativePluginReset_J = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, long>) n_NativePluginReset_J);
			return cb_nativePluginReset_J;
		}

		/// <summary>
		/// Forwards the long argument to NativePluginReset with no conversion.
		/// </summary>
		static void n_NativePluginReset_J (IntPtr jnienv, IntPtr native__this, long p0)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.NativePluginReset (p0);
		}

		/// <summary>
		/// Connector for a (long, byte[], int) callback; the delegate signature lists these after
		/// the JNIEnv and this pointers.
		/// </summary>
		static Delegate GetNativePluginRun_JarrayBIHandler ()
		{
			if (cb_nativePluginRun_JarrayBI == null)
				cb_nativePluginRun_JarrayBI = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, long, IntPtr, int>) n_NativePluginRun_JarrayBI);
			return cb_nativePluginRun_JarrayBI;
		}

		/// <summary>
		/// Same array round trip as n_NativeDataReceived_arrayB. p1 is copied into managed memory,
		/// passed along with p0 and p2, and written back after the call when it is non-null.
		/// </summary>
		static void n_NativePluginRun_JarrayBI (IntPtr jnienv, IntPtr native__this, long p0, IntPtr native_p1, int p2)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			byte[] p1 = (byte[]) JNIEnv.GetArray (native_p1, JniHandleOwnership.DoNotTransfer, typeof (byte));
			__this.NativePluginRun (p0, p1, p2);
			if (p1 != null)
				JNIEnv.CopyArray (p1, native_p1);
		}

		/// <summary>
		/// Connector for the four-argument (long, String, byte[], int) callback.
		/// </summary>
		static Delegate GetNativePluginRunEvent_JLjava_lang_String_arrayBIHandler ()
		{
			if (cb_nativePluginRunEvent_JLjava_lang_String_arrayBI == null)
				cb_nativePluginRunEvent_JLjava_lang_String_arrayBI = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, long, IntPtr, IntPtr, int>) n_NativePluginRunEvent_JLjava_lang_String_arrayBI);
			return cb_nativePluginRunEvent_JLjava_lang_String_arrayBI;
		}

		/// <summary>
		/// Converts both reference arguments before the call. Only the byte array is copied back
		/// afterwards, because a Java string cannot be modified.
		/// </summary>
		static void n_NativePluginRunEvent_JLjava_lang_String_arrayBI (IntPtr jnienv, IntPtr native__this, long p0, IntPtr native_p1, IntPtr native_p2, int p3)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			byte[] p2 = (byte[]) JNIEnv.GetArray (native_p2, JniHandleOwnership.DoNotTransfer, typeof (byte));
			__this.NativePluginRunEvent (p0, p1, p2, p3);
			if (p2 != null)
				JNIEnv.CopyArray (p2, native_p2);
		}

		/// <summary>
		/// Caches the delegate for a no-argument Java method that returns a long.
		/// </summary>
		static Delegate GetNativePluginStartHandler ()
		{
			if (cb_nativePluginStart == null)
				cb_nativePluginStart = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long>) n_NativePluginStart);
			return cb_nativePluginStart;
		}

		/// <summary>
		/// Returns NativePluginStart's long to Java. When a C# subclass does not override that
		/// method, the base version below calls into the Java implementation.
		/// </summary>
		static long n_NativePluginStart (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.NativePluginStart ();
		}

		/// <summary>
		/// Register ties this method to Java's nativePluginStart with descriptor ()J, meaning no
		/// arguments and a long result. It names GetNativePluginStartHandler as the connector used
		/// when a subclass overrides it.
		/// </summary>
		[global::Android.Runtime.Register ("nativePluginStart", "()J", "GetNativePluginStartHandler")]
		public virtual unsafe long NativePluginStart ()
		{
			// The method ID is looked up against class_ref once and kept for all instances of the
			// exact type.
			if (id_nativePluginStart == IntPtr.Zero)
				id_nativePluginStart = JNIEnv.GetMethodID (class_ref, "nativePluginStart", "()J");
			try {
				// Exact type: an ordinary virtual JNI call. Subclass: a nonvirtual call on
				// ThresholdClass, because a virtual call would reach the subclass's Java override.
				// That override forwards to the C# override, and if that calls base the loop never
				// ends. The subclass branch looks the method ID up again on each call rather than
				// reading the cache.
				if (GetType () == ThresholdType)
					return JNIEnv.CallLongMethod  (((global::Java.Lang.Object) this).Handle, id_nativePluginStart);
				else
					return JNIEnv.CallNonvirtualLongMethod  (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "nativePluginStart", "()J"));
			} finally {
			}
		}

		/// <summary>
		/// Caches the delegate for the long-argument stop callback.
		/// </summary>
		static Delegate GetNativePluginStop_JHandler ()
		{
			if (cb_nativePluginStop_J == null)
				cb_nativePluginStop_J = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, long>) n_NativePluginStop_J);
			return cb_nativePluginStop_J;
		}

		/// <summary>
		/// Dispatches to NativePluginStop with the long argument unchanged.
		/// </summary>
		static void n_NativePluginStop_J (IntPtr jnienv, IntPtr native__this, long p0)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.NativePluginStop (p0);
		}

		/// <summary>
		/// Connector for another long-in, int-out Java method.
		/// </summary>
		static Delegate GetNativePluginUsbConnected_JHandler ()
		{
			if (cb_nativePluginUsbConnected_J == null)
				cb_nativePluginUsbConnected_J = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long, int>) n_NativePluginUsbConnected_J);
			return cb_nativePluginUsbConnected_J;
		}

		/// <summary>
		/// Same shape as n_NativePluginConnected_J: a long in, an int result returned to Java.
		/// </summary>
		static int n_NativePluginUsbConnected_J (IntPtr jnienv, IntPtr native__this, long p0)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.NativePluginUsbConnected (p0);
		}

		/// <summary>
		/// Caches the delegate for a void, no-argument callback.
		/// </summary>
		static Delegate GetNativePogoConnectedHandler ()
		{
			if (cb_nativePogoConnected == null)
				cb_nativePogoConnected = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_NativePogoConnected);
			return cb_nativePogoConnected;
		}

		/// <summary>
		/// Resolves the peer and calls NativePogoConnected. With no arguments there is nothing to
		/// marshal.
		/// </summary>
		static void n_NativePogoConnected (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.NativePogoConnected ();
		}

		/// <summary>
		/// Outbound counterpart with descriptor ()V, using the same cached-ID and threshold
		/// dispatch as NativePluginStart.
		/// </summary>
		[global::Android.Runtime.Register ("nativePogoConnected", "()V", "GetNativePogoConnectedHandler")]
		public virtual unsafe void NativePogoConnected ()
		{
			if (id_nativePogoConnected == IntPtr.Zero)
				id_nativePogoConnected = JNIEnv.GetMethodID (class_ref, "nativePogoConnected", "()V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_nativePogoConnected);
				else
					JNIEnv.CallNonvirtualVoidMethod  (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "nativePogoConnected", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Connector for the no-argument disconnect callback.
		/// </summary>
		static Delegate GetNativePogoDisconnectedHandler ()
		{
			if (cb_nativePogoDisconnected == null)
				cb_nativePogoDisconnected = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_NativePogoDisconnected);
			return cb_nativePogoDisconnected;
		}

		/// <summary>
		/// Resolves the peer and forwards to NativePogoDisconnected.
		/// </summary>
		static void n_NativePogoDisconnected (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.NativePogoDisconnected ();
		}

		/// <summary>
		/// Void outbound call. The ID is cached on first use, and subclasses go through the
		/// nonvirtual path on ThresholdClass.
		/// </summary>
		[global::Android.Runtime.Register ("nativePogoDisconnected", "()V", "GetNativePogoDisconnectedHandler")]
		public virtual unsafe void NativePogoDisconnected ()
		{
			if (id_nativePogoDisconnected == IntPtr.Zero)
				id_nativePogoDisconnected = JNIEnv.GetMethodID (class_ref, "nativePogoDisconnected", "()V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_nativePogoDisconnected);
				else
					JNIEnv.CallNonvirtualVoidMethod  (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "nativePogoDisconnected", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Caches the delegate for nativeSetupThread.
		/// </summary>
		static Delegate GetNativeSetupThreadHandler ()
		{
			if (cb_nativeSetupThread == null)
				cb_nativeSetupThread = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_NativeSetupThread);
			return cb_nativeSetupThread;
		}

		/// <summary>
		/// The jnienv pointer belongs to the thread Java calls from, as JNI environments are
		/// per-thread. GetObject uses it to look up the peer.
		/// </summary>
		static void n_NativeSetupThread (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.NativeSetupThread ();
		}

		/// <summary>
		/// Outbound call to nativeSetupThread. It runs on whichever thread calls it, and the JNI
		/// call is made from that thread.
		/// </summary>
		[global::Android.Runtime.Register ("nativeSetupThread", "()V", "GetNativeSetupThreadHandler")]
		public virtual unsafe void NativeSetupThread ()
		{
			if (id_nativeSetupThread == IntPtr.Zero)
				id_nativeSetupThread = JNIEnv.GetMethodID (class_ref, "nativeSetupThread", "()V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_nativeSetupThread);
				else
					JNIEnv.CallNonvirtualVoidMethod  (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "nativeSetupThread", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Connector for a callback taking two Java ints.
		/// </summary>
		static Delegate GetNativeUsbConnected_IIHandler ()
		{
			if (cb_nativeUsbConnected_II == null)
				cb_nativeUsbConnected_II = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int>) n_NativeUsbConnected_II);
			return cb_nativeUsbConnected_II;
		}

		/// <summary>
		/// Both ints pass through as C# ints without conversion.
		/// </summary>
		static void n_NativeUsbConnected_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.NativeUsbConnected (p0, p1);
		}

		/// <summary>
		/// Caches the delegate for the USB-disconnect callback.
		/// </summary>
		static Delegate GetNativeUsbDisconnectedHandler ()
		{
			if (cb_nativeUsbDisconnected == null)
				cb_nativeUsbDisconnected = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_NativeUsbDisconnected);
			return cb_nativeUsbDisconnected;
		}

		/// <summary>
		/// Resolves the peer and forwards to NativeUsbDisconnected.
		/// </summary>
		static void n_NativeUsbDisconnected (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.NativeUsbDisconnected ();
		}

		/// <summary>
		/// Void outbound call using the same lazily resolved ID and threshold check as the other
		/// no-argument methods.
		/// </summary>
		[global::Android.Runtime.Register ("nativeUsbDisconnected", "()V", "GetNativeUsbDisconnectedHandler")]
		public virtual unsafe void NativeUsbDisconnected ()
		{
			if (id_nativeUsbDisconnected == IntPtr.Zero)
				id_nativeUsbDisconnected = JNIEnv.GetMethodID (class_ref, "nativeUsbDisconnected", "()V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_nativeUsbDisconnected);
				else
					JNIEnv.CallNonvirtualVoidMethod  (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "nativeUsbDisconnected", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Connector for the byte-array data callback on the pogoCallback side.
		/// </summary>
		static Delegate GetPogoCallbackDataReceived_arrayBHandler ()
		{
			if (cb_pogoCallbackDataReceived_arrayB == null)
				cb_pogoCallbackDataReceived_arrayB = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_PogoCallbackDataReceived_arrayB);
			return cb_pogoCallbackDataReceived_arrayB;
		}

		/// <summary>
		/// Same copy-in, call, copy-back sequence as n_NativeDataReceived_arrayB. Element changes
		/// made by PogoCallbackDataReceived are visible to Java afterwards.
		/// </summary>
		static void n_PogoCallbackDataReceived_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			byte[] p0 = (byte[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
			__this.PogoCallbackDataReceived (p0);
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
		}

		/// <summary>
		/// Caches the delegate for the boolean download-complete callback.
		/// </summary>
		static Delegate GetPogoCallbackDownloadComplete_ZHandler ()
		{
			if (cb_pogoCallbackDownloadComplete_Z == null)
				cb_pogoCallbackDownloadComplete_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_PogoCallbackDownloadComplete_Z);
			return cb_pogoCallbackDownloadComplete_Z;
		}

		/// <summary>
		/// Forwards the bool unchanged to PogoCallbackDownloadComplete.
		/// </summary>
		static void n_PogoCallbackDownloadComplete_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PogoCallbackDownloadComplete (p0);
		}

		/// <summary>
		/// Connector for the string log callback.
		/// </summary>
		static Delegate GetPogoCallbackLog_Ljava_lang_String_Handler ()
		{
			if (cb_pogoCallbackLog_Ljava_lang_String_ == null)
				cb_pogoCallbackLog_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_PogoCallbackLog_Ljava_lang_String_);
			return cb_pogoCallbackLog_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the Java string without taking ownership of its reference, then calls
		/// PogoCallbackLog.
		/// </summary>
		static void n_PogoCallbackLog_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.PogoCallbackLog (p0);
		}

		/// <summary>
		/// Caches the delegate for the connect notification.
		/// </summary>
		static Delegate GetPogoCallbackPogoConnectedHandler ()
		{
			if (cb_pogoCallbackPogoConnected == null)
				cb_pogoCallbackPogoConnected = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_PogoCallbackPogoConnected);
			return cb_pogoCallbackPogoConnected;
		}

		/// <summary>
		/// Resolves the peer and calls PogoCallbackPogoConnected.
		/// </summary>
		static void n_PogoCallbackPogoConnected (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PogoCallbackPogoConnected ();
		}

		/// <summary>
		/// Outbound void call. A C# override reaches Java's version through base, which takes the
		/// nonvirtual branch below.
		/// </summary>
		[global::Android.Runtime.Register ("pogoCallbackPogoConnected", "()V", "GetPogoCallbackPogoConnectedHandler")]
		public virtual unsafe void PogoCallbackPogoConnected ()
		{
			if (id_pogoCallbackPogoConnected == IntPtr.Zero)
				id_pogoCallbackPogoConnected = JNIEnv.GetMethodID (class_ref, "pogoCallbackPogoConnected", "()V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_pogoCallbackPogoConnected);
				else
					JNIEnv.CallNonvirtualVoidMethod  (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "pogoCallbackPogoConnected", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Caches the delegate for the disconnect notification.
		/// </summary>
		static Delegate GetPogoCallbackPogoDisconnectedHandler ()
		{
			if (cb_pogoCallbackPogoDisconnected == null)
				cb_pogoCallbackPogoDisconnected = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_PogoCallbackPogoDisconnected);
			return cb_pogoCallbackPogoDisconnected;
		}

		/// <summary>
		/// Resolves the peer and forwards to PogoCallbackPogoDisconnected.
		/// </summary>
		static void n_PogoCallbackPogoDisconnected (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PogoCallbackPogoDisconnected ();
		}

		/// <summary>
		/// Void ()V outbound call following the shared pattern of a cached ID plus a threshold
		/// check.
		/// </summary>
		[global::Android.Runtime.Register ("pogoCallbackPogoDisconnected", "()V", "GetPogoCallbackPogoDisconnectedHandler")]
		public virtual unsafe void PogoCallbackPogoDisconnected ()
		{
			if (id_pogoCallbackPogoDisconnected == IntPtr.Zero)
				id_pogoCallbackPogoDisconnected = JNIEnv.GetMethodID (class_ref, "pogoCallbackPogoDisconnected", "()V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_pogoCallbackPogoDisconnected);
				else
					JNIEnv.CallNonvirtualVoidMethod  (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "pogoCallbackPogoDisconnected", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Connector for the two-int USB-connected callback.
		/// </summary>
		static Delegate GetPogoCallbackUsbConnected_IIHandler ()
		{
			if (cb_pogoCallbackUsbConnected_II == null)
				cb_pogoCallbackUsbConnected_II = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int>) n_PogoCallbackUsbConnected_II);
			return cb_pogoCallbackUsbConnected_II;
		}

		/// <summary>
		/// Forwards both ints unchanged to PogoCallbackUsbConnected.
		/// </summary>
		static void n_PogoCallbackUsbConnected_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PogoCallbackUsbConnected (p0, p1);
		}

		/// <summary>
		/// Caches the delegate for the USB-disconnected callback.
		/// </summary>
		static Delegate GetPogoCallbackUsbDisconnectedHandler ()
		{
			if (cb_pogoCallbackUsbDisconnected == null)
				cb_pogoCallbackUsbDisconnected = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_PogoCallbackUsbDisconnected);
			return cb_pogoCallbackUsbDisconnected;
		}

		/// <summary>
		/// Resolves the peer and calls PogoCallbackUsbDisconnected.
		/// </summary>
		static void n_PogoCallbackUsbDisconnected (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PogoCallbackUsbDisconnected ();
		}

		/// <summary>
		/// Void outbound call; the ID is resolved once against class_ref.
		/// </summary>
		[global::Android.Runtime.Register ("pogoCallbackUsbDisconnected", "()V", "GetPogoCallbackUsbDisconnectedHandler")]
		public virtual unsafe void PogoCallbackUsbDisconnected ()
		{
			if (id_pogoCallbackUsbDisconnected == IntPtr.Zero)
				id_pogoCallbackUsbDisconnected = JNIEnv.GetMethodID (class_ref, "pogoCallbackUsbDisconnected", "()V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_pogoCallbackUsbDisconnected);
				else
					JNIEnv.CallNonvirtualVoidMethod  (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "pogoCallbackUsbDisconnected", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Caches the delegate for pogoDetach.
		/// </summary>
		static Delegate GetPogoDetachHandler ()
		{
			if (cb_pogoDetach == null)
				cb_pogoDetach = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_PogoDetach);
			return cb_pogoDetach;
		}

		/// <summary>
		/// Resolves the peer and calls PogoDetach, so a C# override receives Java-side calls.
		/// </summary>
		static void n_PogoDetach (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PogoDetach ();
		}

		/// <summary>
		/// Outbound pogoDetach. Subclasses take the nonvirtual path to avoid re-entering their own
		/// override.
		/// </summary>
		[global::Android.Runtime.Register ("pogoDetach", "()V", "GetPogoDetachHandler")]
		public virtual unsafe void PogoDetach ()
		{
			if (id_pogoDetach == IntPtr.Zero)
				id_pogoDetach = JNIEnv.GetMethodID (class_ref, "pogoDetach", "()V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_pogoDetach);
				else
					JNIEnv.CallNonvirtualVoidMethod  (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "pogoDetach", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Connector for the string-argument download method.
		/// </summary>
		static Delegate GetPogoDownload_Ljava_lang_String_Handler ()
		{
			if (cb_pogoDownload_Ljava_lang_String_ == null)
				cb_pogoDownload_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_PogoDownload_Ljava_lang_String_);
			return cb_pogoDownload_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the Java string and passes it to PogoDownload.
		/// </summary>
		static void n_PogoDownload_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.PogoDownload (p0);
		}

		/// <summary>
		/// Caches the delegate for pogoInit.
		/// </summary>
		static Delegate GetPogoInitHandler ()
		{
			if (cb_pogoInit == null)
				cb_pogoInit = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_PogoInit);
			return cb_pogoInit;
		}

		/// <summary>
		/// Resolves the peer and forwards to PogoInit.
		/// </summary>
		static void n_PogoInit (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PogoInit ();
		}

		/// <summary>
		/// Outbound pogoInit with descriptor ()V; the method ID is cached in id_pogoInit after the
		/// first call.
		/// </summary>
		[global::Android.Runtime.Register ("pogoInit", "()V", "GetPogoInitHandler")]
		public virtual unsafe void PogoInit ()
		{
			if (id_pogoInit == IntPtr.Zero)
				id_pogoInit = JNIEnv.GetMethodID (class_ref, "pogoInit", "()V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_pogoInit);
				else
					JNIEnv.CallNonvirtualVoidMethod  (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "pogoInit", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Connector for a no-argument method returning a Java boolean, hence Func with a bool
		/// result.
		/// </summary>
		static Delegate GetPogoIsPogoConnectedHandler ()
		{
			if (cb_pogoIsPogoConnected == null)
				cb_pogoIsPogoConnected = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_PogoIsPogoConnected);
			return cb_pogoIsPogoConnected;
		}

		/// <summary>
		/// Returns the C# bool to Java as the boolean result. A C# override of PogoIsPogoConnected
		/// thereby answers Java calls to pogoIsPogoConnected.
		/// </summary>
		static bool n_PogoIsPogoConnected (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.PogoIsPogoConnected ();
		}

		/// <summary>
		/// Descriptor ()Z: no arguments, boolean result.
		/// </summary>
		[global::Android.Runtime.Register ("pogoIsPogoConnected", "()Z", "GetPogoIsPogoConnectedHandler")]
		public virtual unsafe bool PogoIsPogoConnected ()
		{
			if (id_pogoIsPogoConnected == IntPtr.Zero)
				id_pogoIsPogoConnected = JNIEnv.GetMethodID (class_ref, "pogoIsPogoConnected", "()Z");
			try {
				// CallBooleanMethod and its nonvirtual variant convert the Java boolean to a C#
				// bool.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod  (((global::Java.Lang.Object) this).Handle, id_pogoIsPogoConnected);
				else
					return JNIEnv.CallNonvirtualBooleanMethod  (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "pogoIsPogoConnected", "()Z"));
			} finally {
			}
		}

		/// <summary>
		/// Connector for a no-argument method returning an int.
		/// </summary>
		static Delegate GetPogoIsUsbConnectedHandler ()
		{
			if (cb_pogoIsUsbConnected == null)
				cb_pogoIsUsbConnected = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_PogoIsUsbConnected);
			return cb_pogoIsUsbConnected;
		}

		/// <summary>
		/// Passes the int from PogoIsUsbConnected straight back to Java.
		/// </summary>
		static int n_PogoIsUsbConnected (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.PogoIsUsbConnected ();
		}

		/// <summary>
		/// Descriptor ()I: despite the Is prefix, the result is an int, and no mapping to true or
		/// false happens here.
		/// </summary>
		[global::Android.Runtime.Register ("pogoIsUsbConnected", "()I", "GetPogoIsUsbConnectedHandler")]
		public virtual unsafe int PogoIsUsbConnected ()
		{
			if (id_pogoIsUsbConnected == IntPtr.Zero)
				id_pogoIsUsbConnected = JNIEnv.GetMethodID (class_ref, "pogoIsUsbConnected", "()I");
			try {
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (((global::Java.Lang.Object) this).Handle, id_pogoIsUsbConnected);
				else
					return JNIEnv.CallNonvirtualIntMethod  (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "pogoIsUsbConnected", "()I"));
			} finally {
			}
		}

		/// <summary>
		/// Caches the delegate for pogoReset.
		/// </summary>
		static Delegate GetPogoResetHandler ()
		{
			if (cb_pogoReset == null)
				cb_pogoReset = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_PogoReset);
			return cb_pogoReset;
		}

		/// <summary>
		/// Resolves the peer and calls PogoReset.
		/// </summary>
		static void n_PogoReset (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PogoReset ();
		}

		/// <summary>
		/// Outbound void call; its ID is cached in id_pogoReset after the first exact-type call.
		/// </summary>
		[global::Android.Runtime.Register ("pogoReset", "()V", "GetPogoResetHandler")]
		public virtual unsafe void PogoReset ()
		{
			if (id_pogoReset == IntPtr.Zero)
				id_pogoReset = JNIEnv.GetMethodID (class_ref, "pogoReset", "()V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_pogoReset);
				else
					JNIEnv.CallNonvirtualVoidMethod  (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "pogoReset", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Connector for the (byte[], int) run method.
		/// </summary>
		static Delegate GetPogoRun_arrayBIHandler ()
		{
			if (cb_pogoRun_arrayBI == null)
				cb_pogoRun_arrayBI = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int>) n_PogoRun_arrayBI);
			return cb_pogoRun_arrayBI;
		}

		/// <summary>
		/// Copies the Java array in, calls PogoRun with it and p1, and copies it back when
		/// non-null, so Java sees element changes.
		/// </summary>
		static void n_PogoRun_arrayBI (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			byte[] p0 = (byte[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
			__this.PogoRun (p0, p1);
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
		}

		/// <summary>
		/// Connector for the (String, byte[], int) event method.
		/// </summary>
		static Delegate GetPogoRunEvent_Ljava_lang_String_arrayBIHandler ()
		{
			if (cb_pogoRunEvent_Ljava_lang_String_arrayBI == null)
				cb_pogoRunEvent_Ljava_lang_String_arrayBI = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, int>) n_PogoRunEvent_Ljava_lang_String_arrayBI);
			return cb_pogoRunEvent_Ljava_lang_String_arrayBI;
		}

		/// <summary>
		/// Converts the string and the array before the call. Only the array is written back
		/// afterwards, keeping the Java caller's buffer in step with the managed copy.
		/// </summary>
		static void n_PogoRunEvent_Ljava_lang_String_arrayBI (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, int p2)
		{
			global::Com.Miberio.Pogo.PogoWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Miberio.Pogo.PogoWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			byte[] p1 = (byte[]) JNIEnv.GetArray (native_p1, JniHandleOwnership.DoNotTransfer, typeof (byte));
			__this.PogoRunEvent (p0, p1, p2);
			if (p1 != null)
				JNIEnv.CopyArray (p1, native_p1);
		}
	}
}
