using System;
using System.Collections.Generic;

namespace Miberio
{
    /*
    * An instance of this class can subscribe to receive updates when particular
    * data sources are updated in the DataModel.
    */
    public interface IDataSubscriber
    {
        /// <summary>
        /// Names and sources list what changed, and min_date to max_date bounds the dates touched,
        /// so a subscriber can skip updates outside its view.
        /// </summary>
        void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date);
    }
}
