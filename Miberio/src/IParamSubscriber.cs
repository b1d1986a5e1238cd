using System.Collections.Generic;

namespace Miberio
{
    /*
    * An instance of this class can subscribe to receive updates when particular
    * params are changed, either by the server or by us locally.
    */
    public interface IParamSubscriber
    {
        /// <summary>
        /// Names lists only the params that changed.
        /// </summary>
        void ParamsUpdated(ISet<string> names);
    }
}
