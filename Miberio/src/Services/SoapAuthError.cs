/*
 * Exception type whose three constructors pass any message and inner exception straight to
 * Exception.
 */
using System;

namespace Miberio.Services
{
  public class SoapAuthError : Exception
  {
    public SoapAuthError()
    {
    }

    public SoapAuthError(string message)
      : base(message)
    {
    }

    public SoapAuthError(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }
}
