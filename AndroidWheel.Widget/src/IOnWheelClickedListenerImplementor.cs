/*
 * Declares the Java-registered listener object that holds the managed Handler for wheel-click
 * events. __IsEmpty tells callers whether any handler delegate is still attached.
 */
using System;

using Android.Runtime;
using Android.Views;

using AndroidWheel.Widget;
namespace AndroidWheel.Widget {
	[global::Android.Runtime.Register ("mono/fenverel/wheel/widget/OnWheelClickedListenerImplementor")]
	internal sealed partial class IOnWheelClickedListenerImplementor
		: global::Java.Lang.Object, IOnWheelClickedListener {

		public global::System.EventHandler<global::AndroidWheel.Widget.WheelClickedEventArgs> Handler;

		/// <summary>
		/// Empty means Handler holds no delegate. The value argument itself must not be null, since
		/// it is dereferenced.
		/// </summary>
		internal static bool __IsEmpty (IOnWheelClickedListenerImplementor value)
		{
			return value.Handler == null;
		}
	}
}
