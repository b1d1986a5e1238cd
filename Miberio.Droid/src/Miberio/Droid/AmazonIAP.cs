/*
 * Connects the app to Amazon in-app purchasing, whose requests return at once and whose results
 * arrive later in the four response handlers registered by the constructor. Product data flows
 * from GetProductDataHandler into a Subscription object, which caches the items and broadcasts
 * that the list changed. Successful purchases are queued as event dictionaries in
 * subscriptionEvents, and UpdateAPI later posts them to the backend and stores them locally. After
 * each successful post it requests purchase updates, and PurchaseUpdatesHandler then marks a
 * receipt fulfilled when a matching receipt_id is found among the stored "Asthma-Subscription"
 * tracker entries.
 */
using System;
using System.Collections.Generic;
using System.Net;
using SelviTro;
using com.amazon.device.iap.cpt;
using Xamarin.Forms;
using Android.OS;

namespace Miberio.Droid
{
    public class AmazonIAP
    {
        /// <summary>
        /// Shared service instance from AmazonIapV2Impl; every request goes through it, and its
        /// responses come back only through the listeners added in the constructor.
        /// </summary>
        private com.amazon.device.iap.cpt.IAmazonIapV2 iapService_;
        private Subscription subscriptionService;


        /// <summary>
        /// Set after the first onResume so the user-data and purchase-update requests are sent once
        /// per instance, not on every resume.
        /// </summary>
        bool alreadyCheckedOnResume = false;

        /// <summary>
        /// Purchases that succeeded but are not yet accepted by the backend; PurchaseProductHandler
        /// appends to it and UpdateAPI removes each entry once its post returns OK.
        /// </summary>
        List<Dictionary<String, Object>> subscriptionEvents = new List<Dictionary<string, object>>();


        public AmazonIAP()
        {
            iapService_ = com.amazon.device.iap.cpt.AmazonIapV2Impl.Instance;
            // The listeners must be registered before any request is sent, or its response would
            // have no handler.
            iapService_.AddGetUserDataResponseListener(new com.amazon.device.iap.cpt.GetUserDataResponseDelegate(GetUserDataHandler));
            iapService_.AddGetProductDataResponseListener(new com.amazon.device.iap.cpt.GetProductDataResponseDelegate(GetProductDataHandler));
            iapService_.AddPurchaseResponseListener(new com.amazon.device.iap.cpt.PurchaseResponseDelegate(PurchaseProductHandler));
            iapService_.AddGetPurchaseUpdatesResponseListener(new com.amazon.device.iap.cpt.GetPurchaseUpdatesResponseDelegate(PurchaseUpdatesHandler));

            subscriptionService = new Subscription();
        }


        void GetUserDataHandler(com.amazon.device.iap.cpt.GetUserDataResponse args)
        {
            var requestID = args.RequestId;
        }


        void GetProductDataHandler(com.amazon.device.iap.cpt.GetProductDataResponse args)
        {
            var requestID = args.RequestId;
            // The list is cleared first, so SKUs missing from this response do not stay in the
            // cache.
            subscriptionService.ClearList();

            foreach (KeyValuePair<string, com.amazon.device.iap.cpt.ProductData> productDataKVP in args.ProductDataMap)
            {
                subscriptionService.AddToList(productDataKVP.Key, 
                    productDataKVP.Value.ProductType, 
                    productDataKVP.Value.Price, 
                    productDataKVP.Value.Title, 
                    productDataKVP.Value.Description,
                    productDataKVP.Value.SmallIconUrl);
            }

            // Listeners are expected to call GetProductSkuData again after this broadcast to read
            // the filled list.
            subscriptionService.BroadcastListUpdated();

        }


        /// <summary>
        /// When the cache is out of date, this only starts a product-data request and returns an
        /// empty dictionary; the real items arrive later through GetProductDataHandler, so callers
        /// must wait for the list-updated broadcast and call again.
        /// </summary>
        public Dictionary<String, Subscription.SubscriptionItem> GetProductSkuData(List<String> sku_list)
        {

            if (subscriptionService.IsListOutOfDate())
            {
                var skus = new com.amazon.device.iap.cpt.SkusInput();
                skus.Skus = sku_list;
                var productdatarequestid = iapService_.GetProductData(skus);

                return new Dictionary<String, Subscription.SubscriptionItem>();
            }
            else
            {
                return subscriptionService.GetList();
            }
        }

        void PurchaseProductHandler(com.amazon.device.iap.cpt.PurchaseResponse args)
        {
            var requestID = args.RequestId;
            var purchaseStatus = args.Status;

            // Only the "SUCCESSFUL" status queues an event; any other status is ignored without a
            // broadcast.
            if (purchaseStatus == "SUCCESSFUL") { 

                // PurchaseDate is in milliseconds and integer division turns it into whole
                // seconds, e.g. 12345 ms becomes "12".
                var unixTimestamp = (args.PurchaseReceipt.PurchaseDate / 1000L).ToString();

                // Amazon events leave receipt_token empty; the receipt is identified by receipt_id
                // and the Amazon user id.
                Dictionary<String, Object> newevent = new Dictionary<string, object>
                        {
                            {"Asthma-Subscription",  new Dictionary<String, String> {
                            { "marketplace", "Amazon" },
                            { "marketplace_userid", args.AmazonUserData.UserId },
                            { "receipt_id", args.PurchaseReceipt.ReceiptId},
                            { "receipt_token", "" },
                            { "purchase_date", unixTimestamp},
                            { "sku", args.PurchaseReceipt.Sku }
                        } }
                        };

                subscriptionEvents.Add(newevent);
                subscriptionService.BroadcastPurchaseCallback();
            }
        }


        public void PurchaseProduct(string sku)
        {
            var skuinput = new com.amazon.device.iap.cpt.SkuInput();
            skuinput.Sku = sku;
            var purchaserequestid = iapService_.Purchase(skuinput);
        }



        /// <summary>
        /// Loads every stored "Asthma-Subscription" entry up to the end of today and parses each
        /// value as a string dictionary. It then notifies fulfillment for each receipt that is
        /// cancelled or is a subscription, once for every stored entry with the same receipt_id.
        /// </summary>
        void PurchaseUpdatesHandler(com.amazon.device.iap.cpt.GetPurchaseUpdatesResponse args)
        {
            var requestID = args.RequestId;
            var userID = args.AmazonUserData.UserId;
            var marketplace = args.AmazonUserData.Marketplace;
            var purchaseReceipts = args.Receipts;

            var today = DateTime.Today;
            var start_date = DateTime.MinValue;
            // The end bound is midnight at the start of tomorrow, so entries stamped at any time
            // today fall before it.
            var end_date = today.Date.AddDays(1).Date;

            var events = new List<JsonItem>();
            CommonApp.CurrentCommonApp.getDataModel().JsonDataForTracker("Asthma-Subscription", start_date, end_date, (arg1, arg2, arg3) => events.Add(new JsonItem { StartDate = arg1, Value = arg2, Guid = arg3}));
            var purchaseData = new List<Dictionary<string, string>>();

            
            foreach(JsonItem ji in events)
            {
               Guid guid = Guid.Parse(ji.Guid);
               var item = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string,string>>(ji.Value);

                purchaseData.Add(item);
            }


            foreach (var purchaseReceipt in purchaseReceipts)
            {
                if (purchaseReceipt.CancelDate > 0 || purchaseReceipt.ProductType == "SUBSCRIPTION")
                {
                    var receiptId = purchaseReceipt.ReceiptId;

                    // A receipt that matches several stored entries is reported as FULFILLED once
                    // per match.
                    foreach (var subPurchase in purchaseData)
                    {
                        var receiptID = subPurchase.GetValueOrDefault("receipt_id", "");

                        if (receiptId == receiptID)
                        {
                            var fulfillmentinput = new com.amazon.device.iap.cpt.NotifyFulfillmentInput();
                            fulfillmentinput.ReceiptId = receiptId;
                            fulfillmentinput.FulfillmentResult = "FULFILLED";
                            iapService_.NotifyFulfillment(fulfillmentinput);
                        }
                    }
                }
            }
        }

        public void PurchaseFulfillment()
        {
            var resetinput = new com.amazon.device.iap.cpt.ResetInput();
            resetinput.Reset = false;
            var requestId = iapService_.GetPurchaseUpdates(resetinput);
        }


        public void onResume()
        {
            if (!alreadyCheckedOnResume)
            {
                iapService_.GetUserData();
                PurchaseFulfillment();
                alreadyCheckedOnResume = true;
            }
        }

        /// <summary>
        /// Returns early when no one is logged in, so queued events are kept for a later call.
        /// Every event is posted under a new guid, and all events in one run share the timestamp t.
        /// An event that fails or throws stays queued, and the finished broadcast is sent after the
        /// loop in every case.
        /// </summary>
        public async void UpdateAPI()
        {
            if (!CommonApp.CurrentCommonApp.getDataModel().IsLoggedIn())
            {
                return;
            }


            var t = DateTime.Now;
            // Walking backwards lets Remove take out the current entry without shifting the
            // entries that are still to be visited.
            for (int i = subscriptionEvents.Count - 1; i >= 0; i--) {
                Dictionary<String, Object> newevent = subscriptionEvents[i];
                var guid = System.Guid.NewGuid();

                try { 
    
                    var status = await CommonApp.CurrentCommonApp.getDataModel().PostSubscription("subscription/amazon", newevent, guid, t);

                    if (status == HttpStatusCode.OK)
                    {
                        CommonApp.CurrentCommonApp.getDataModel().SetData("subscription/amazon", guid, t, t, null, newevent, true, null, CommonApp.CurrentCommonApp.getDataModel().PrimaryUser.UserId);
                        subscriptionEvents.Remove(newevent);
                        // Requests purchase updates so that PurchaseUpdatesHandler can match the
                        // new receipt against stored entries and notify fulfillment.
                        PurchaseFulfillment();
                    }
                } catch (Exception e)
                {
                    CommonApp.CurrentCommonApp.Log("Failed to update Amazon purchase. Reason: {0}", e);
                }
            }

            subscriptionService.BroadcastPurchaseFinished();

        }

    }
}
