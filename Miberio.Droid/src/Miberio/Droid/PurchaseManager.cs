/*
 * Handles Google Play billing through BillingConnection, and each operation opens its own
 * connection. GetProductSkuData starts GetProduct in the background, which fills item_data and
 * broadcasts once the SKU details arrive. PurchaseProduct runs DoPurchaseProduct, which either
 * handles an item that is already owned or launches the buy intent. It then waits for the
 * BillingReceiverTask, which MainActivity completes, checks the developer payload, and posts the
 * purchase to the backend. DoCheckNewerSubscription posts every owned subscription that has a
 * valid signature again.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Com.Android.Vending.Billing;
using Java.Security.Spec;
using Java.Security;
using System.Text;
using Android.Runtime;
using System.Net;
using Xamarin.Forms;
using Miberio.Droid;

using Newtonsoft.Json;


namespace Miberio.Droid
{
    public class PurchaseManager
    {
        /// <summary>
        /// Null until the first SKU query that returns items; after that it is never rebuilt, so
        /// later queries only broadcast again.
        /// </summary>
        private Dictionary<string, Subscription.SubscriptionItem> item_data;
        /// <summary>
        /// Built from the encoded key on first use and reused for every later signature check.
        /// </summary>
        private Java.Security.IPublicKey _publicKey;
        private Subscription subscriptionService;

        /// <summary>
        /// The receiver for the purchase flow that is running; it is cleared once that flow returns
        /// an order.
        /// </summary>
        private BillingReceiverTask billingReceiver;

        public PurchaseManager()
        {
            subscriptionService = new Subscription();
        }

        /// <summary>
        /// Queries "subs" details with billing API version 3 and turns each DETAILS_LIST JSON entry
        /// into a SubscriptionItem keyed by its productId.
        /// </summary>
        private async void GetProduct(List<String> sku_list)
        {

            var _connection = new BillingConnection();

            try
            {
                await _connection.Connect();
            }
            catch (Exception ex)
            {
                return;
            }

            if (_connection == null || _connection.Service == null)
            {
                return;
            }

            var querySku = new Bundle();
            querySku.PutStringArrayList("ITEM_ID_LIST", sku_list);
            // The blocking service call runs on a thread-pool thread so the caller's thread is not
            // held while the store answers.
            var b = await Task.Factory.StartNew(() => _connection.Service.GetSkuDetails(3, Android.App.Application.Context.PackageName, "subs", querySku));
            if (b == null)
            {
                return;
            }

            var response = b.GetInt("RESPONSE_CODE");
            if (response != (int)BillingResult.OK)
            {
                return;
            }


            try { 
                var products = b.GetStringArrayList("DETAILS_LIST");

                // An empty list only logs and leaves item_data null, so the next GetProductSkuData
                // call starts a new query.
                if (products.Count > 0) {
                    if (item_data == null)
                    {
                        item_data = new Dictionary<string, Subscription.SubscriptionItem>();
                        foreach (var product in products)
                        {
                            var ob = JsonConvert.DeserializeObject<Product>(product);
                            var sku_item = new Subscription.SubscriptionItem();
                            sku_item.description = ob.Description;
                            sku_item.type = ob.Type;
                            sku_item.sku = ob.ProductId;
                            sku_item.price = ob.Price;
                            sku_item.title = ob.Title;
                            sku_item.description = ob.Description;
                            sku_item.icon_url = null;
                            item_data.Add(ob.ProductId, sku_item);
                        }
                    }

                    subscriptionService.BroadcastListUpdated();
                    _connection.Disconnect();
                    _connection.Dispose();

                }
                else
                {
                    CommonApp.CurrentCommonApp.Log("No SKU products was returned from Google Play");
                }
            } catch { }
        }

#pragma warning disable CA1812 // Avoid uninstantiated internal classes
        /// <summary>
        /// Shape of one DETAILS_LIST entry; Newtonsoft matches JSON names to these properties
        /// without regard to case, so "productId" fills ProductId.
        /// </summary>
        private sealed class Product
#pragma warning restore CA1812 // Avoid uninstantiated internal classes
            {
            public string Title { get; set; }

            public string Price { get; set; }

            public string Type { get; set; }

            public string Description { get; set; }

            public string ProductId { get; set; }
        }

        /// <summary>
        /// On the first call this usually returns null, because GetProduct fills item_data only
        /// after its awaits finish; callers should wait for the list-updated broadcast and ask
        /// again.
        /// </summary>
        public Dictionary<String, Subscription.SubscriptionItem> GetProductSkuData(List<String> sku_list)
        {

            if (item_data == null)
            {
                try
                {
                    GetProduct(sku_list);
                }
                catch (Exception e)
                {
                    CommonApp.CurrentCommonApp.Log("Exception thrown while getting product data. Reason: {0}", e);
                }
            }

            return item_data;
        }

        /// <summary>
        /// Decodes the key from Base64 as an X.509 public key, creates the RSA key once, and
        /// verifies a SHA1withRSA signature over the exact bytes of the JSON string. Any change to
        /// the text, even whitespace, makes the check fail.
        /// </summary>
        public bool IsSignatureValid(Order order, String orderJson)
        {
            var key = "GOOGLE_PLAY_PUBLIC_KEY_PLACEHOLDER";

            if (_publicKey == null)
            {
                byte[] decodedKey = Convert.FromBase64String(key);

                var keyFactory = KeyFactory.GetInstance("RSA");
                _publicKey = keyFactory.GeneratePublic(new X509EncodedKeySpec(decodedKey));
            }

            var sig = Java.Security.Signature.GetInstance("SHA1withRSA");
            sig.InitVerify(_publicKey);
            sig.Update(Encoding.Default.GetBytes(orderJson));

            return sig.Verify(order.Signature);
        }


        /// <summary>
        /// Stops early, with a log line, when no one is logged in, when the connection fails, or
        /// when the buy intent reports an error. A purchase that is already owned is checked and,
        /// for "inapp", consumed, but it is not posted. A new purchase is posted to
        /// "subscription/google" and stored locally when the backend answers OK.
        /// </summary>
        private async void DoPurchaseProduct(MainActivity activity, string sku, string itemtype = "subs")
        {
            if (!CommonApp.CurrentCommonApp.getDataModel().IsLoggedIn())
            {
                return;
            }

            CommonApp.CurrentCommonApp.Log("DoPurchaseProduct begin " + sku);

            var context = Forms.Context as Android.App.Activity;

            var _connection = new BillingConnection();

            try
            {
                await _connection.Connect();
            }
            catch (Exception ex)
            {
                CommonApp.CurrentCommonApp.Log("DoPurchaseProduct connection to billing failed");
                return;
            }

            if (_connection == null || _connection.Service == null)
            {
                CommonApp.CurrentCommonApp.Log("DoPurchaseProduct connection to billing failed");
                return;
            }

            // A random 32-hex-digit value with no hyphens; Play sends it back in the order, and
            // the check after the purchase uses it to tie the result to this request.
            string developerPayLoad = System.Guid.NewGuid().ToString("N");

            var buyIntent = _connection.Service.GetBuyIntent(3, context.PackageName, sku, itemtype, developerPayLoad);
            var response = buyIntent.GetInt("RESPONSE_CODE");

            CommonApp.CurrentCommonApp.Log("DoPurchaseProduct received buyintent response back: " + response);

            // The item is already owned, so no purchase screen is shown; the existing order is
            // looked up in the owned purchases instead.
            if (response == (int)BillingResult.ItemAlreadyOwned)
            {
                var orderBundle = await Task.Factory.StartNew(() => _connection.Service.GetPurchases(3, context.PackageName, itemtype, null));
                response = orderBundle.GetInt("RESPONSE_CODE");

                if (response != (int)BillingResult.OK)
                {
                    CommonApp.CurrentCommonApp.Log("GetPurchases failed: code: " + response);
                    return;
                }

                var ordersJson = orderBundle.GetStringArrayList("INAPP_PURCHASE_DATA_LIST");
                var signatures = orderBundle.GetStringArrayList("INAPP_DATA_SIGNATURE_LIST");

                if (ordersJson == null || ordersJson.Count == 0)
                {
                    CommonApp.CurrentCommonApp.Log("GetPurchases failing, missing: INAPP_PURCHASE_DATA_LIST");
                    return;
                }

                if (signatures == null || signatures.Count == 0)
                {
                    CommonApp.CurrentCommonApp.Log("GetPurchases failing, missing: INAPP_DATA_SIGNATURE_LIST");
                    return;
                }

                // ordersJson and signatures are parallel lists, so signatures[i] belongs to
                // ordersJson[i].
                for (var i = 0; i < ordersJson.Count; i++)
                {
                    var orderJson = ordersJson[i];
                    var purchasedOrder = JsonConvert.DeserializeObject<Order>(orderJson);

                    if (purchasedOrder.ProductId == sku)
                    {
                        purchasedOrder.Signature = Convert.FromBase64String(signatures[i]);

                        //security check
                        if (!IsSignatureValid(purchasedOrder, orderJson))
                        {
                            throw new Exception("Signature not valid");
                        }

                        //mark item as consumed
                        if (itemtype == "inapp")
                        {
                            try
                            {
                                await ConsumePurchase(purchasedOrder, _connection);
                            }
                            catch (Exception ex)
                            {
                                CommonApp.CurrentCommonApp.Log("Consume failed (existing) - reason: {0}", ex);
                            }
                        }

                        return;
                    }
                }
            }
            else if (response != (int)BillingResult.OK)
            {
                CommonApp.CurrentCommonApp.Log("GetBuyIntel failed, code: " + response);
                return;
            }


            // The receiver must be registered under PURCHASE_REQUESTCODE before the intent starts,
            // so MainActivity can pass the result to it.
            billingReceiver = new BillingReceiverTask(activity);
            activity.RegisterIntentReceiver(MainActivity.PURCHASE_REQUESTCODE, billingReceiver);

            var pendingIntent = (PendingIntent)buyIntent.GetParcelable("BUY_INTENT");
            activity.StartIntentSenderForResult(pendingIntent.IntentSender, MainActivity.PURCHASE_REQUESTCODE, new Intent(), 0, 0, 0);

            CommonApp.CurrentCommonApp.Log("DoPurchaseProdduct awaiting BillingReceiverTask");
            // Resumes only after IntentReceived accepts an order and calls SetResult.
            var order = await billingReceiver.Task;
            billingReceiver = null;

            if (order.DeveloperPayload != developerPayLoad)
            {
                CommonApp.CurrentCommonApp.Log("Developer payload did not match");
                return;
            }

            CommonApp.CurrentCommonApp.Log("Android purchase successful. Sending to API");

            // Broadcast before the backend post; it is paired with BroadcastPurchaseFinished
            // below, which is sent when the post does not return OK.
            subscriptionService.BroadcastPurchaseStarted();

            if (itemtype == "inapp")
            {
                try
                {
                    await ConsumePurchase(order, _connection);
                }
                catch (Exception ex)
                {
                    CommonApp.CurrentCommonApp.Log("Consume failed - reason: {0}", ex);
                }
            }

            CommonApp.CurrentCommonApp.Log("Sending purchase to the API");

            var t = DateTime.Now;
            // The purchase_date recorded is the current time in epoch seconds, not the purchase
            // time in the order.
            var when = DateConverter.DateTimeToEpochSeconds(t).ToString();

            var guid = System.Guid.NewGuid();

            // For Google events, marketplace_userid holds the app package name and receipt_token
            // holds the purchase token.
            Dictionary<String, Object> newevent = new Dictionary<string, object>
                        {
                            {"Asthma-Subscription",  new Dictionary<String, String> {
                                        { "marketplace", "Google" },
                                        { "marketplace_userid", Android.App.Application.Context.PackageName },
                                        { "receipt_id", order.OrderId},
                                        { "receipt_token", order.PurchaseToken },
                                        { "purchase_date", when },
                                        { "sku", order.ProductId }
                            } }
                        };

            var status = await CommonApp.CurrentCommonApp.getDataModel().PostSubscription("subscription/google", newevent, guid, t);

            if (status == HttpStatusCode.OK)
            {
                // The local record reuses the guid and time sent with the post, so both refer to
                // the same event.
                CommonApp.CurrentCommonApp.getDataModel().SetData("subscription/google", guid, t, t, null, newevent, true, null, CommonApp.CurrentCommonApp.getDataModel().PrimaryUser.UserId);
            }
            else
            {
                subscriptionService.BroadcastPurchaseFinished();
            }

            _connection.Disconnect();
            _connection.Dispose();
        }


        /// <summary>
        /// Needs a purchase token and throws when it is empty or when the store returns a code
        /// other than OK. Both callers catch and log the error, so a failed consume does not stop
        /// the purchase flow.
        /// </summary>
        async Task ConsumePurchase(Order order, BillingConnection _connection)
        {
            CommonApp.CurrentCommonApp.Log("Start of ConsumePurchase");

            if (string.IsNullOrEmpty(order.PurchaseToken))
            {
                throw new Exception("PurchaseToken not found, cannot consume purchase!");
            }

            var consumeResponseCode = await Task.Factory.StartNew(() => _connection.Service.ConsumePurchase(3, Android.App.Application.Context.PackageName, order.PurchaseToken));

            CommonApp.CurrentCommonApp.Log("Attempting to consume the purchase returned {0}", consumeResponseCode);

            if (consumeResponseCode != (int)BillingResult.OK)
            {
                throw new Exception("ConsumePurchase failed, code: " + consumeResponseCode);
            }
        }

        /// <summary>
        /// The item type is fixed to "subs", so the "inapp" consume steps in DoPurchaseProduct do
        /// not run when called from here.
        /// </summary>
        public void PurchaseProduct(MainActivity activity, string sku)
        {
            try
            {
                DoPurchaseProduct(activity, sku, "subs");
            }
            catch (Exception e)
            {
                CommonApp.CurrentCommonApp.Log("Failed to purchase product. Reason: {0}", e);
            }
        }

        /// <summary>
        /// Asks the store for every owned subscription and posts each order whose signature is
        /// present, decodes from Base64 and passes verification. Each order gets its own timestamp
        /// and guid, and orders that are skipped are only logged.
        /// </summary>
        private async void DoCheckNewerSubscription()
        {
            if (!CommonApp.CurrentCommonApp.getDataModel().IsLoggedIn())
            {
                return;
            }

            var _connection = new BillingConnection();

            try
            {
                await _connection.Connect();
            }
            catch(Exception ex)
            {
                return;
            }

            if (_connection == null || _connection.Service == null)
            {
                return;
            }


            var orderBundle = await Task.Factory.StartNew(() => _connection.Service.GetPurchases(3, Android.App.Application.Context.PackageName, "subs", null));
            var response = orderBundle.GetInt("RESPONSE_CODE");

            if (response != (int)BillingResult.OK)
            {
                CommonApp.CurrentCommonApp.Log("Failed to get response back");
            }
            else
            {

                var ordersJson = orderBundle.GetStringArrayList("INAPP_PURCHASE_DATA_LIST");
                var signatures = orderBundle.GetStringArrayList("INAPP_DATA_SIGNATURE_LIST");

                // An empty list means the user owns no subscription, so the resync-failed
                // broadcast is sent and the loop below does nothing.
                if (ordersJson.Count == 0)
                {
                    // no subscription left
                    subscriptionService.BroadcastResyncFailed();
                }

                for (var i = 0; i < ordersJson.Count; i++)
                {
                    var orderJson = ordersJson[i];
                    var t = DateTime.Now;
                    var when = DateConverter.DateTimeToEpochSeconds(t).ToString();

                    var purchasedOrder = JsonConvert.DeserializeObject<Order>(orderJson);

                    // A missing or short signature list skips only this order, and the rest of the
                    // batch still runs.
                    if (signatures == null || i >= signatures.Count || string.IsNullOrEmpty(signatures[i]))
                    {
                        CommonApp.CurrentCommonApp.Log("GetPurchases missing signature for purchase, skipping");
                        continue;
                    }

                    try
                    {
                        purchasedOrder.Signature = Convert.FromBase64String(signatures[i]);
                    }
                    catch (FormatException)
                    {
                        CommonApp.CurrentCommonApp.Log("GetPurchases signature malformed, skipping");
                        continue;
                    }

                    //security check
                    if (!IsSignatureValid(purchasedOrder, orderJson))
                    {
                        CommonApp.CurrentCommonApp.Log("GetPurchases signature not valid, skipping");
                        continue;
                    }

                    var guid = System.Guid.NewGuid();

                    Dictionary<String, Object> newevent = new Dictionary<string, object>
                    {
                        {"Asthma-Subscription",  new Dictionary<String, String> {
                                        { "marketplace", "Google" },
                                        { "marketplace_userid", Android.App.Application.Context.PackageName },
                                        { "receipt_id", purchasedOrder.OrderId},
                                        { "receipt_token", purchasedOrder.PurchaseToken },
                                        { "purchase_date", when },
                                        { "sku", purchasedOrder.ProductId }
                        } }
                    };

                    // A failed post broadcasts purchase-finished for that order, and the loop goes
                    // on to the next one.
                    var status = await CommonApp.CurrentCommonApp.getDataModel().PostSubscription("subscription/google", newevent, guid, t);

                    if (status == HttpStatusCode.OK)
                    {
                        CommonApp.CurrentCommonApp.getDataModel().SetData("subscription/google", guid, t, t, null, newevent, true, null, CommonApp.CurrentCommonApp.getDataModel().PrimaryUser.UserId);
                    }
                    else
                    {
                        subscriptionService.BroadcastPurchaseFinished();
                    }
                }
            }

            _connection.Disconnect();
            _connection.Dispose();

        }

        public void CheckNewerSubscription()
        {
            try
            {
                DoCheckNewerSubscription();
            }
            catch (Exception e)
            {
                CommonApp.CurrentCommonApp.Log("Failed to check for newer subscriptions. Reason: {0}", e);
            }
        }
    }
}
