using System;

namespace Miberio.Core.Interfaces
{
    /// <summary>
    /// Log sink of this generation's services and device screens; the Android side's Logger implements it.
    /// </summary>
    public interface ILogger
    {
        void Log(string message, params object[] args);
    }
}
