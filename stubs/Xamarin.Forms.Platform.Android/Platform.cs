// Stands in for Xamarin.Forms.Platform.Android.Platform: each element shown gets the renderer exported for its type, whose native view follows the element's size.
using System;
using Android.Content;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
	public static class Platform
	{
		static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);

		internal static IVisualElementRenderer GetRenderer(VisualElement element)
		{
			return (IVisualElementRenderer)element.GetValue(RendererProperty);
		}

		/// <summary>Creates the renderer exported for the element's type or its nearest base type, if any, and gives it the element and its size.</summary>
		internal static void Attach(VisualElement element, Context context)
		{
			if (GetRenderer(element) != null)
				return;
			var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, context);
			if (renderer == null)
				return;
			element.SetValue(RendererProperty, renderer);
			renderer.SetElement(element);
			element.SizeChanged += OnSizeChanged;
			OnSizeChanged(element, EventArgs.Empty);
		}

		/// <summary>The element left the page: its renderer is disposed.</summary>
		internal static void Detach(VisualElement element)
		{
			IVisualElementRenderer renderer = GetRenderer(element);
			if (renderer == null)
				return;
			element.SizeChanged -= OnSizeChanged;
			element.ClearValue(RendererProperty);
			renderer.View.Dispose();
		}

		/// <summary>The native view is laid out at the element's bounds, in pixels.</summary>
		static void OnSizeChanged(object sender, EventArgs e)
		{
			var element = (VisualElement)sender;
			if (element.Width < 0 || element.Height < 0)
				return;
			double d = Device.Info.ScalingFactor;
			Rectangle b = element.Bounds;
			GetRenderer(element).View.Layout((int)Math.Round(b.X * d), (int)Math.Round(b.Y * d), (int)Math.Round(b.Right * d), (int)Math.Round(b.Bottom * d));
		}
	}
}
