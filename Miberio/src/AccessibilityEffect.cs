using System.Linq;
using Xamarin.Forms;

namespace Miberio
{
	/// <summary>
	/// Attached accessibility properties (label, whether the view is in the accessibility tree,
	/// whether it is modal); setting one puts the platform accessibility effect on the view, which
	/// copies them onto the native view.
	/// </summary>
	public static class AccessibilityEffect
	{
		public static readonly BindableProperty AccessibilityLabelProperty = BindableProperty.CreateAttached("AccessibilityLabel",
			typeof(string), typeof(AccessibilityEffect), null, propertyChanged: OnChanged);

		public static readonly BindableProperty InAccessibleTreeProperty = BindableProperty.CreateAttached("InAccessibleTree",
			typeof(bool), typeof(AccessibilityEffect), true, propertyChanged: OnChanged);

		public static readonly BindableProperty AccessibilityModalProperty = BindableProperty.CreateAttached("AccessibilityModal",
			typeof(bool), typeof(AccessibilityEffect), false, propertyChanged: OnChanged);

		public static string GetAccessibilityLabel(BindableObject view)
		{
			return (string)view.GetValue(AccessibilityLabelProperty);
		}

		public static void SetAccessibilityLabel(this BindableObject view, string label)
		{
			view.SetValue(AccessibilityLabelProperty, label);
		}

		public static bool GetInAccessibleTree(BindableObject view)
		{
			return (bool)view.GetValue(InAccessibleTreeProperty);
		}

		public static void SetInAccessibleTree(BindableObject view, bool value)
		{
			view.SetValue(InAccessibleTreeProperty, value);
		}

		public static bool GetAccessibilityModal(BindableObject view)
		{
			return (bool)view.GetValue(AccessibilityModalProperty);
		}

		public static void SetAccessibilityModal(BindableObject view, bool value)
		{
			view.SetValue(AccessibilityModalProperty, value);
		}

		static void OnChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var view = bindable as View;
			if (view != null && !view.Effects.Any(e => e is AddAccessibility))
			{
				view.Effects.Add(new AddAccessibility());
			}
		}

		public class AddAccessibility : RoutingEffect
		{
			/// <summary>
			/// Matches the name under which the platform projects export their accessibility effect.
			/// </summary>
			public AddAccessibility() : base("Miberio.AddAccessibilityEffect")
			{
			}
		}
	}
}
