using System;

namespace Miberio.Core.Exceptions
{
    /// <summary>
    /// Thrown when a service call needs the network and there is none; carries the message to show.
    /// </summary>
    public class Activ8NoNetworkException : Exception
    {
        public Activ8NoNetworkException(FriendlyException friendly) : base(friendly.Description, friendly)
        {
            Friendly = friendly;
        }

        public FriendlyException Friendly { get; private set; }
    }
}
