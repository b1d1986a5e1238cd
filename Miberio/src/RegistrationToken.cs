/*
 * Abstract token type whose subclasses compare tokens and register or unregister a token string
 * through a RestClient.
 */
using System.Threading.Tasks;
using System.Net.Http;

namespace Miberio
{
    public abstract class RegistrationToken
    {
        abstract public bool IsSameAs(RegistrationToken token);
        abstract public Task Register(RestClient client, string token);
        abstract public Task Unregister(RestClient client, string token);
    }
}
