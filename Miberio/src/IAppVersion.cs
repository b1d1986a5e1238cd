/*
 * Reports build and OS version strings along with two feature flags.
 */
namespace Miberio
{
	public interface IAppVersion
	{
        string GetBuildNumber();
        string GetOSVersion();
        bool IsHealthKit();
        bool IsAdventures();
    }
}
