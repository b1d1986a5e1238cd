using System;

namespace Miberio
{
	/// <summary>
	/// Thrown when a network call fails (the server answers with a failure status).
	/// </summary>
	public class NetworkException : Exception
	{
		public NetworkException()
		{
		}

		public NetworkException(String message)
			: base(message)
		{
		}

		public NetworkException(String message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
