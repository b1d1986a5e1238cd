// Stand-in for Xam.Plugins.Settings' CrossSettings (Refractored.Xam.Settings), written from the project's callers.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Refractored.Xam.Settings.Abstractions;

namespace Refractored.Xam.Settings
{
	public static class CrossSettings
	{
		static readonly Lazy<ISettings> current = new Lazy<ISettings>(() => new JsonFileSettings());

		public static ISettings Current
		{
			get { return current.Value; }
		}
	}

	/// <summary>
	/// Keeps the settings in settings.json in the folder that MIBERIO_DATA names, or else in
	/// LocalApplicationData/Miberio. The file is rewritten on every change.
	/// </summary>
	class JsonFileSettings : ISettings
	{
		readonly object gate = new object();
		readonly string path;
		readonly JObject values;

		public JsonFileSettings()
		{
			var folder = Environment.GetEnvironmentVariable("MIBERIO_DATA");
			if (string.IsNullOrEmpty(folder))
				folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Miberio");
			path = Path.Combine(folder, "settings.json");
			// Dates stay strings until read, so a string that looks like a date comes back unchanged.
			values = File.Exists(path)
				? JsonConvert.DeserializeObject<JObject>(File.ReadAllText(path), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None })
				: new JObject();
		}

		public T GetValueOrDefault<T>(string key, T defaultValue)
		{
			lock (gate) {
				JToken token;
				return values.TryGetValue(key, out token) ? token.ToObject<T>(JsonSerializer.CreateDefault()) : defaultValue;
			}
		}

		public void AddOrUpdateValue<T>(string key, T value)
		{
			lock (gate) {
				values[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllText(path, values.ToString(Formatting.Indented));
			}
		}
	}
}
