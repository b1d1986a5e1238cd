/*
 * Posts a string body with headers to a URL and asynchronously returns the response text.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Miberio
{
	public interface IHttpPost
	{
        Task<string> HttpPost(string url, Dictionary<string, string> headers, string data);
    }
}
