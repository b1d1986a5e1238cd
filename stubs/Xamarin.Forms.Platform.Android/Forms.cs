// Stands in for the Android half of Xamarin.Forms' start-up: Forms.Init(Context, Bundle), Forms.Context, ExportRendererAttribute and ToAndroid().
using System;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
	/// <summary>
	/// Init hands Xamarin.Forms a headless Android platform (main thread, timers, device metrics,
	/// system styles, stored properties), so that the real Xamarin.Forms core runs without a screen.
	/// </summary>
	public static class Forms
	{
		static global::Android.Content.Context context_;

		public static bool IsInitialized { get; private set; }

		[Obsolete("Context is obsolete as of version 2.5. Please use a local context instead.")]
		public static global::Android.Content.Context Context
		{
			get { return context_; }
		}

		public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
		{
			context_ = activity;
			if (!IsInitialized)
			{
				Device.PlatformServices = new AndroidPlatformServices();
				Device.Info = new AndroidDeviceInfo();
				Device.SetIdiom(TargetIdiom.Phone);
				DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
				DependencyService.Register<IDeserializer, Deserializer>();
				IsInitialized = true;
			}
			// Each Init registers the renderers of the assemblies loaded so far, so that those of an
			// app loaded after an earlier Init in the same process are known too.
			Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
		}
	}

	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class ExportRendererAttribute : HandlerAttribute
	{
		public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
		{
		}
	}
}

namespace Xamarin.Forms.Platform.Android
{
	public static class ColorExtensions
	{
		public static global::Android.Graphics.Color ToAndroid(this Color self)
		{
			if (self.IsDefault)
				return new global::Android.Graphics.Color(0, 0, 0, 255);
			return new global::Android.Graphics.Color((int)Math.Round(self.R * 255), (int)Math.Round(self.G * 255), (int)Math.Round(self.B * 255), (int)Math.Round(self.A * 255));
		}
	}
}
