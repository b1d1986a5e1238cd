/*
 * Declares two authentication exception types, each with the three usual constructors that pass
 * the message and inner exception on to the base class.
 */
using System;

namespace Miberio
{
	public class NetworkAuthException : NetworkException
	{
		public NetworkAuthException()
		{
		}

		public NetworkAuthException(String message)
			: base(message)
		{
		}

		public NetworkAuthException(String message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	/// <summary>
	/// Derives from Exception directly, so a handler that catches NetworkException does not catch
	/// this one.
	/// </summary>
	public class TandCAuthException : Exception
	{
		public TandCAuthException()
		{
		}

		public TandCAuthException(String message)
			: base(message)
		{
		}

		public TandCAuthException(String message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
