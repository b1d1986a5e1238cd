/*
 * Data model used inside the service. It reports data and parameter changes by broadcasting
 * through Buddyband2ServiceProxy with the stored context.
 */
using System;
using System.Collections.Generic;
using SelviTro;
using Android.Content;


namespace Miberio.Droid
{
    public class ServiceDataModel : DataModelBase
    {
        Context context_;


        /// <summary>
        /// The base receives null as its last argument. The context is kept only for the broadcasts
        /// below.
        /// </summary>
        public ServiceDataModel(IBusyHandler busy, ILogger logger, IThread thread, Context context, IDataPaths paths)
            : base(busy, logger, thread, paths, null)
        {
            context_ = context;
        }


        /// <summary>
        /// Only names and sources are broadcast; the date range is not forwarded.
        /// </summary>
        public override void SendDataUpdated(ISet<String> names, ISet<String> sources, DateTime min_date, DateTime max_date)
        {
            Logger.Log("Sednd Data Updated from Service");

            Buddyband2ServiceProxy.SendData(context_, names, sources);
        }

        public override void SendParametersUpdated(ISet<String> names)
        {
            Buddyband2ServiceProxy.SendParams(context_, names);
        }

        public override void SendLocalParametersUpdated(ISet<String> names)
        {
            Buddyband2ServiceProxy.SendLocalParams(context_, names);
        }





    }
}
