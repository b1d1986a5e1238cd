namespace Miberio.Core.Interfaces
{
    /// <summary>
    /// Facts about the device the app runs on; the Android side's SystemInfoService implements it.
    /// </summary>
    public interface ISystemInfoService
    {
        int BaseOSVersion();
        bool IsSimulator();
    }
}
