/*
 * Sends a string as a text/xml POST body with the given headers through OkHttp and returns the
 * response body as a string, throwing WebException unless the status is 200.
 */
using System;
using Square.OkHttp;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Net;

namespace Miberio.Android 

{
	public class Poster : IHttpPost
	{
		public async Task<string> HttpPost(string url, Dictionary<string, string> headers, string data)
		{
			var bytes = Encoding.Default.GetBytes(data);
				
			var body = RequestBody.Create(MediaType.Parse("text/xml"), bytes);



			var requestBuilder = new Request.Builder()
				.Method("POST", body).Url(url);
			foreach (var keyValuePair in headers) {
				requestBuilder.AddHeader(keyValuePair.Key, keyValuePair.Value);
			}

			var request = requestBuilder.Build();
			var client = new OkHttpClient();

			// Below API level 21 the client gets a socket factory built around the default HTTPS
			// socket factory.
			if ((int)global::Android.OS.Build.VERSION.SdkInt < 21)
			{
				client.SetSslSocketFactory(new CompleteSSLSocketFactory(Javax.Net.Ssl.HttpsURLConnection.DefaultSSLSocketFactory));
			}
			client.SetReadTimeout(10, Java.Util.Concurrent.TimeUnit.Minutes);
			client.SetWriteTimeout(10, Java.Util.Concurrent.TimeUnit.Minutes);


			var response = await client.NewCall(request).ExecuteAsync();
			
			// Any status other than exactly 200, including other 2xx codes such as 204, throws.
			if (response.Code() != 200)
			{
				throw new WebException("Post failed");
			}
			var x = response.Body().String();
			return x;



		}
	}
}
