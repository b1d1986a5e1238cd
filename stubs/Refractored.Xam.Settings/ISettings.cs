// Stand-in for Xam.Plugins.Settings' ISettings (Refractored.Xam.Settings.Abstractions), written from the project's callers.
namespace Refractored.Xam.Settings.Abstractions
{
	/// <summary>The app's key/value settings, kept across runs.</summary>
	public interface ISettings
	{
		/// <summary>Returns the value stored under key, or defaultValue when none is stored.</summary>
		T GetValueOrDefault<T>(string key, T defaultValue);

		/// <summary>Stores value under key, replacing any value stored before.</summary>
		void AddOrUpdateValue<T>(string key, T value);
	}
}
