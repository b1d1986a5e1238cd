/*
 * Declares a string-keyed cache with generic get, add, set and remove.
 */
namespace Miberio.Interfaces
{
    public interface ICacheService
    {
        bool Remove(string key);
        bool RemoveAll();
        T Get<T>(string key);
        bool Add<T>(string key, T value);
        bool Set<T>(string key, T value);
    }
}
