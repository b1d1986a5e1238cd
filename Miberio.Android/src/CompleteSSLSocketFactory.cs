using System;
using Javax.Net.Ssl;

namespace Miberio.Android
{
	// SSL socket factory that the Poster hands to OkHttp below Android 5.0, built around the platform's default factory.
	public class CompleteSSLSocketFactory : SSLSocketFactory
	{
		readonly SSLSocketFactory inner_;

		public CompleteSSLSocketFactory(SSLSocketFactory inner)
		{
			if (inner == null)
				throw new ArgumentNullException("inner");
			inner_ = inner;
		}
	}
}
