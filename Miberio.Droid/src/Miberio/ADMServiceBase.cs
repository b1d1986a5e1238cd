/*
 * Hands an Android context to a static Java method found by reflection from JNI class names, after
 * logging that the call is being made.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;

namespace Miberio
{
	public class ADMServiceBase
	{
		public static void Initialise (Context c)
		{
			/* Get java class. */
			var utilClass = Java.Lang.Class.ForName ("com.miberio.jni.ADMServiceBase$Util");
			var contextClass = Java.Lang.Class.ForName ("android.content.Context");

			/* Get method. */
			var Initialise = utilClass.GetDeclaredMethod ("Initialise",
				new Java.Lang.Class[] { contextClass });

			CommonApp.CurrentCommonApp.getLogger().Log("ADMServiceBase: Invoking the ADM Java Library...");

			/* Invoke method. */
			Initialise.Invoke (null, new Java.Lang.Object[] { c });
		}
	}
}
