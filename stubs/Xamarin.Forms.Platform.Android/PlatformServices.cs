// Stands in for Xamarin.Forms.Platform.Android's platform services: the main thread is the Android main looper, timers are Handler posts, the screen is a 1080x1920 phone at 2.625 density.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
	sealed class AndroidPlatformServices : IPlatformServices
	{
		static readonly HttpClient http_ = new HttpClient();

		public bool IsInvokeRequired
		{
			get { return !Looper.MainLooper.IsCurrentThread; }
		}

		public string RuntimePlatform
		{
			get { return Device.Android; }
		}

		public OSAppTheme RequestedTheme
		{
			// Always Light here, whereas Xamarin.Forms on Android reports Dark when the device's
			// night mode is on.
			get { return OSAppTheme.Light; }
		}

		public void BeginInvokeOnMainThread(Action action)
		{
			new Handler(Looper.MainLooper).Post(action);
		}

		public Ticker CreateTicker()
		{
			return new AndroidTicker();
		}

		public Assembly[] GetAssemblies()
		{
			return AppDomain.CurrentDomain.GetAssemblies();
		}

		public string GetHash(string input)
		{
			return GetMD5Hash(input);
		}

		public string GetMD5Hash(string input)
		{
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(input));
			return string.Concat(hash.Select(b => b.ToString("x2")));
		}

		/// <summary>Text sizes of Android's Material type scale, in scaled pixels.</summary>
		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
		{
			switch (size)
			{
				case NamedSize.Micro: return 10;
				case NamedSize.Small: return 14;
				case NamedSize.Medium: return 17;
				case NamedSize.Large: return 22;
				case NamedSize.Body: return 16;
				case NamedSize.Caption: return 12;
				case NamedSize.Header: return 96;
				case NamedSize.Title: return 24;
				case NamedSize.Subtitle: return 16;
				default: return 14;
			}
		}

		public Color GetNamedColor(string name)
		{
			return Color.Default;
		}

		public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
		{
			return http_.GetStreamAsync(uri, cancellationToken);
		}

		public IIsolatedStorageFile GetUserStoreForApplication()
		{
			return new IsolatedStorageFile(Path.Combine(global::Android.App.ActivityThread.DataDir, "files"));
		}

		/// <summary>Asks Android to view the address; with no app installed to handle it this fails as on a device.</summary>
		public void OpenUriAction(Uri uri)
		{
			var intent = new global::Android.Content.Intent(global::Android.Content.Intent.ActionView, global::Android.Net.Uri.Parse(uri.AbsoluteUri));
			(Forms.Context ?? global::Android.App.Application.Context).StartActivity(intent);
		}

		public void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			var handler = new Handler(Looper.MainLooper);
			handler.PostDelayed(() =>
			{
				if (callback())
					StartTimer(interval, callback);
			}, (long)interval.TotalMilliseconds);
		}

		public void QuitApplication()
		{
			(Forms.Context as global::Android.App.Activity)?.Finish();
		}

		/// <summary>The value of the property a Xamarin.Forms type declares under that name; one a subclass declares anew (new float FontSize) is the app's own and no native view reads it.</summary>
		static object FormsProperty(VisualElement view, string name)
		{
			for (Type t = view.GetType(); t != null; t = t.BaseType)
			{
				PropertyInfo p = t.Assembly == typeof(VisualElement).Assembly ? t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) : null;
				if (p != null)
					return p.GetValue(view);
			}
			return null;
		}

		/// <summary>No view is drawn, so leaf views are measured here: text by its width in the default font at its size, wrapped to the width given.</summary>
		public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
		{
			string text = FormsProperty(view, "Text") as string;
			object fs = FormsProperty(view, "FontSize");
			double size = fs is double d && d > 0 ? d : GetNamedSize(NamedSize.Default, view.GetType(), false);
			if (string.IsNullOrEmpty(text))
				return new SizeRequest(new Size(0, view is Entry || view is Editor || view is Picker || view is DatePicker || view is TimePicker ? Math.Ceiling(size * 1.2) + 16 : 0));
			using (var paint = new global::Android.Graphics.Paint())
			{
				paint.TextSize = (float)size;
				double lineHeight = Math.Ceiling(size * 1.2);
				double width = 0;
				int lines = 0;
				foreach (string line in text.Split('\n'))
				{
					double w = Math.Ceiling(paint.MeasureText(line));
					// A line wider than the constraint wraps into Ceiling(w / constraint) lines
					// and takes the whole constraint as its width: 300 px in 120 gives 3 lines, so
					// at size 14 that line adds 3 × 17 = 51 to the height.
					int wrapped = double.IsInfinity(widthConstraint) || widthConstraint <= 0 || w <= widthConstraint ? 1 : (int)Math.Ceiling(w / widthConstraint);
					lines += wrapped;
					width = Math.Max(width, wrapped > 1 ? widthConstraint : w);
				}
				return new SizeRequest(new Size(width, lines * lineHeight));
			}
		}
	}

	/// <summary>Animation frames every 16 ms, run on the main thread one after another.</summary>
	sealed class AndroidTicker : Ticker
	{
		Timer timer_;
		int pending_;

		protected override void EnableTimer()
		{
			timer_ = new Timer(_ =>
			{
				if (Interlocked.Exchange(ref pending_, 1) == 1)
					return;
				new Handler(Looper.MainLooper).Post(() =>
				{
					Volatile.Write(ref pending_, 0);
					SendSignals();
				});
			}, null, 16, 16);
		}

		protected override void DisableTimer()
		{
			timer_?.Dispose();
			timer_ = null;
		}
	}

	sealed class AndroidDeviceInfo : DeviceInfo
	{
		/// <summary>
		/// Sizes come from a DisplayMetrics created here rather than from the context's resources
		/// as in Xamarin.Forms on Android, and the orientation stays Portrait because nothing
		/// updates it on configuration changes.
		/// </summary>
		readonly global::Android.Util.DisplayMetrics metrics_ = new global::Android.Util.DisplayMetrics();

		public AndroidDeviceInfo()
		{
			CurrentOrientation = DeviceOrientation.Portrait;
		}

		public override Size PixelScreenSize
		{
			get { return new Size(metrics_.WidthPixels, metrics_.HeightPixels); }
		}

		public override Size ScaledScreenSize
		{
			get { return new Size(metrics_.WidthPixels / metrics_.Density, metrics_.HeightPixels / metrics_.Density); }
		}

		public override double ScalingFactor
		{
			get { return metrics_.Density; }
		}
	}

	/// <summary>The Device.Styles entries, at the Material text sizes.</summary>
	sealed class ResourcesProvider : ISystemResourcesProvider
	{
		public IResourceDictionary GetSystemResources()
		{
			var services = Device.PlatformServices;
			Style LabelStyle(NamedSize size)
			{
				var s = new Style(typeof(Label));
				s.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = services.GetNamedSize(size, typeof(Label), false) });
				return s;
			}
			return new ResourceDictionary
			{
				{ Device.Styles.TitleStyleKey, LabelStyle(NamedSize.Title) },
				{ Device.Styles.SubtitleStyleKey, LabelStyle(NamedSize.Subtitle) },
				{ Device.Styles.BodyStyleKey, LabelStyle(NamedSize.Body) },
				{ Device.Styles.CaptionStyleKey, LabelStyle(NamedSize.Caption) },
				{ Device.Styles.ListItemTextStyleKey, LabelStyle(NamedSize.Medium) },
				{ Device.Styles.ListItemDetailTextStyleKey, LabelStyle(NamedSize.Small) },
			};
		}
	}

	/// <summary>Application.Properties, kept as typed values in data/files/PropertyStore.forms.</summary>
	sealed class Deserializer : IDeserializer
	{
		static string StorePath
		{
			get { return Path.Combine(global::Android.App.ActivityThread.Dir("files").AbsolutePath, "PropertyStore.forms"); }
		}

		public Task<IDictionary<string, object>> DeserializePropertiesAsync()
		{
			IDictionary<string, object> result = new Dictionary<string, object>();
			string path = StorePath;
			if (File.Exists(path))
			{
				foreach (XElement e in XDocument.Load(path).Root.Elements("property"))
				{
					Type t = Type.GetType((string)e.Attribute("type"));
					if (t != null)
						result[(string)e.Attribute("key")] = Convert.ChangeType(e.Value, t, System.Globalization.CultureInfo.InvariantCulture);
				}
			}
			return Task.FromResult(result);
		}

		public Task SerializePropertiesAsync(IDictionary<string, object> properties)
		{
			// The store is this class's own XML of key, type name and invariant text, not the
			// DataContractSerializer file Xamarin.Forms writes, and any value that is not
			// IConvertible is left out.
			var root = new XElement("properties");
			foreach (var kv in properties)
				if (kv.Value is IConvertible c)
					root.Add(new XElement("property", new XAttribute("key", kv.Key), new XAttribute("type", kv.Value.GetType().FullName), Convert.ToString(c, System.Globalization.CultureInfo.InvariantCulture)));
			new XDocument(root).Save(StorePath);
			return Task.CompletedTask;
		}
	}

	sealed class IsolatedStorageFile : IIsolatedStorageFile
	{
		readonly string root_;

		public IsolatedStorageFile(string root)
		{
			root_ = root;
			Directory.CreateDirectory(root);
		}

		string Full(string path)
		{
			return Path.Combine(root_, path);
		}

		public Task CreateDirectoryAsync(string path)
		{
			Directory.CreateDirectory(Full(path));
			return Task.CompletedTask;
		}

		public Task<bool> GetDirectoryExistsAsync(string path)
		{
			return Task.FromResult(Directory.Exists(Full(path)));
		}

		public Task<bool> GetFileExistsAsync(string path)
		{
			return Task.FromResult(File.Exists(Full(path)));
		}

		public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
		{
			return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
		}

		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
		{
			return Task.FromResult<Stream>(new FileStream(Full(path), mode, access));
		}

		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
		{
			return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
		}
	}
}
