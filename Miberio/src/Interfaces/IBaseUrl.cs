/*
 * Supplies a base URL string through a single Get call.
 */
namespace Miberio.Interfaces
{
    public interface IBaseUrl
    {
        string Get();
    }
}
