// Stands in for the OkHttp binding (Square.OkHttp) as 002's Poster calls it, over .NET's HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Square.OkHttp
{
	public sealed class MediaType : Java.Lang.Object
	{
		MediaType(string value)
		{
			Value = value;
		}

		internal string Value { get; }

		public static MediaType Parse(string value)
		{
			MediaTypeHeaderValue parsed;
			return MediaTypeHeaderValue.TryParse(value, out parsed) ? new MediaType(value) : null;
		}
	}

	public sealed class RequestBody : Java.Lang.Object
	{
		RequestBody(MediaType type, byte[] content)
		{
			Type = type;
			Content = content;
		}

		internal MediaType Type { get; }
		internal byte[] Content { get; }

		public static RequestBody Create(MediaType contentType, byte[] content)
		{
			return new RequestBody(contentType, content);
		}
	}

	public sealed class Request : Java.Lang.Object
	{
		Request()
		{
		}

		internal string MethodName;
		internal string UrlValue;
		internal RequestBody Body;
		internal readonly List<KeyValuePair<string, string>> Headers = new List<KeyValuePair<string, string>>();

		public sealed class Builder : Java.Lang.Object
		{
			readonly Request r_ = new Request { MethodName = "GET" };

			/// <summary>
			/// Any method is accepted with or without a body here, unlike OkHttp, which throws
			/// IllegalArgumentException when, for example, GET gets a body or POST gets none.
			/// </summary>
			public Builder Method(string method, RequestBody body) { r_.MethodName = method; r_.Body = body; return this; }
			public Builder Url(string url) { r_.UrlValue = url; return this; }
			public Builder AddHeader(string name, string value) { r_.Headers.Add(new KeyValuePair<string, string>(name, value)); return this; }

			public Request Build()
			{
				if (r_.UrlValue == null)
					throw new Java.Lang.IllegalStateException("url == null");
				// Each Build returns the builder's one Request, so later builder calls also change
				// requests already built, unlike OkHttp, which builds a new Request each time.
				return r_;
			}
		}
	}

	public sealed class ResponseBody : Java.Lang.Object
	{
		readonly string text_;

		internal ResponseBody(string text)
		{
			text_ = text;
		}

		public string String()
		{
			return text_;
		}
	}

	public sealed class Response : Java.Lang.Object
	{
		readonly int code_;
		readonly ResponseBody body_;

		internal Response(int code, ResponseBody body)
		{
			code_ = code;
			body_ = body;
		}

		public int Code() { return code_; }
		public ResponseBody Body() { return body_; }
	}

	public sealed class Call : Java.Lang.Object
	{
		readonly OkHttpClient client_;
		readonly Request request_;

		internal Call(OkHttpClient client, Request request)
		{
			client_ = client;
			request_ = request;
		}

		public async Task<Response> ExecuteAsync()
		{
			// The SslSocketFactory set on the client is never used here, unlike OkHttp, which
			// makes its TLS connections with it; read and write timeouts are only summed into one
			// limit for the whole call.
			using (var http = new HttpClient { Timeout = client_.ReadTimeout + client_.WriteTimeout })
			using (var msg = new HttpRequestMessage(new HttpMethod(request_.MethodName), request_.UrlValue))
			{
				if (request_.Body != null)
				{
					msg.Content = new ByteArrayContent(request_.Body.Content);
					if (request_.Body.Type != null)
						msg.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(request_.Body.Type.Value);
				}
				foreach (var h in request_.Headers)
					if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
						msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				// A timeout comes out as HttpClient's TaskCanceledException, unlike OkHttp, whose
				// timeouts throw an IOException.
				try
				{
					using (HttpResponseMessage res = await http.SendAsync(msg).ConfigureAwait(false))
						return new Response((int)res.StatusCode, new ResponseBody(await res.Content.ReadAsStringAsync().ConfigureAwait(false)));
				}
				catch (HttpRequestException e)
				{
					throw new Java.IO.IOException(e.Message);
				}
			}
		}
	}

	public class OkHttpClient : Java.Lang.Object
	{
		internal TimeSpan ReadTimeout = TimeSpan.FromSeconds(10);
		internal TimeSpan WriteTimeout = TimeSpan.FromSeconds(10);

		public Javax.Net.Ssl.SSLSocketFactory SslSocketFactory { get; private set; }

		public void SetSslSocketFactory(Javax.Net.Ssl.SSLSocketFactory factory) { SslSocketFactory = factory; }
		public void SetReadTimeout(long timeout, Java.Util.Concurrent.TimeUnit unit) { ReadTimeout = unit.Of(timeout); }
		public void SetWriteTimeout(long timeout, Java.Util.Concurrent.TimeUnit unit) { WriteTimeout = unit.Of(timeout); }

		public Call NewCall(Request request)
		{
			return new Call(this, request);
		}
	}
}
