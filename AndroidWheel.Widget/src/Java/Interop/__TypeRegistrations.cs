/*
 * Lets the runtime map Java class names in two packages to .NET types. RegisterPackages gives
 * TypeManager the package prefixes and one lookup delegate per package. Each delegate fills its
 * static table of "java:managed" entries on its first call, and Lookup then resolves a name
 * against that table and loads the type.
 */
using System;
using Android.Runtime;

namespace Java.Interop {

	internal class __TypeRegistrations {
		static string[] package_fenverel_wheel_widget_mappings;
		static string[] package_fenverel_wheel_widget_adapters_mappings;
		
		static Converter <string, Type> cw, cx;

		
		public static void RegisterPackages ()
		{
			// The two arrays pair by position, so a new package needs its prefix and its delegate
			// at the same index.
			TypeManager.RegisterPackages (
				new []{ "fenverel/wheel/widget", "fenverel/wheel/widget/adapters", },
				new Converter <string, Type>[] {
					lookup_fenverel_wheel_widget_package,
					lookup_fenverel_wheel_widget_adapters_package,
				});
		}

		static Type Lookup (string[] mappings, string javaType)
		{
			var t = TypeManager.LookupTypeMapping (mappings, javaType);
			// A name with no matching entry yields null instead of an exception.
			if (t == null) return null;
			// A type name with no assembly part is resolved only in the calling assembly or
			// mscorlib; otherwise the result is null.
			return Type.GetType (t);
		}

		static Type lookup_fenverel_wheel_widget_package (string klass)
		{
			// The table is built on the first call and kept for later lookups.
			if (package_fenverel_wheel_widget_mappings == null) {
			package_fenverel_wheel_widget_mappings = new string[] {
			"fenverel/wheel/widget/ItemsRange:AndroidWheel.Widget.ItemsRange",
			"fenverel/wheel/widget/WheelRecycle:AndroidWheel.Widget.WheelRecycle",
			"fenverel/wheel/widget/WheelScroller:AndroidWheel.Widget.WheelScroller",
			"fenverel/wheel/widget/WheelView:AndroidWheel.Widget.WheelView",
			};
			}
			// For example, "fenverel/wheel/widget/WheelView" matches the entry ending
			// ":AndroidWheel.Widget.WheelView", which Lookup then loads.
			return Lookup (package_fenverel_wheel_widget_mappings, klass);
		}

		static Type lookup_fenverel_wheel_widget_adapters_package (string klass)
		{
			if (package_fenverel_wheel_widget_adapters_mappings == null) {
			package_fenverel_wheel_widget_adapters_mappings = new string[] {
			"fenverel/wheel/widget/adapters/AbstractWheelAdapter:AndroidWheel.Widget.Adapters.AbstractWheelAdapter",
			"fenverel/wheel/widget/adapters/AbstractWheelTextAdapter:AndroidWheel.Widget.Adapters.AbstractWheelTextAdapter",
			"fenverel/wheel/widget/adapters/AdapterWheel:AndroidWheel.Widget.Adapters.AdapterWheel",
			"fenverel/wheel/widget/adapters/ArrayWheelAdapter:AndroidWheel.Widget.Adapters.ArrayWheelAdapter",
			"fenverel/wheel/widget/adapters/NumericWheelAdapter:AndroidWheel.Widget.Adapters.NumericWheelAdapter",
			};
			}
			return Lookup (package_fenverel_wheel_widget_adapters_mappings, klass);
		}
	}

}
