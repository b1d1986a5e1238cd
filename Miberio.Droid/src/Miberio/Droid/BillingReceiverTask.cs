/*
 * Turns the purchase-flow activity result into a Task<Order>, which completes only when
 * IntentReceived finds an OK response code, an Ok result, non-empty purchase data and signature,
 * and a purchase whose signature passes MainActivity's check. If any of these checks fails, the
 * method returns early and the task is left incomplete.
 */
using System;
using Android.App;
using Android.Runtime;
using Android.Content;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Miberio.Droid
{
    public class BillingReceiverTask: TaskCompletionSource<Order>, IBillingReceiver
    {
        private MainActivity _activity;

        public BillingReceiverTask(MainActivity activity)
        {
            _activity = activity;
        }


        public void IntentReceived(Result resultCode, Intent data)
        {
            try
            {
                var responseCode = data.GetIntExtra("RESPONSE_CODE", 0);
                if (responseCode != (int)BillingResult.OK)
                {
                    return;
                }

                if (resultCode != Result.Ok)
                {
                    return;
                }

                var purchaseDataJson = data.GetStringExtra("INAPP_PURCHASE_DATA");

                if (string.IsNullOrEmpty(purchaseDataJson))
                {
                    return;
                }

                var signature = data.GetStringExtra("INAPP_DATA_SIGNATURE");

                if (string.IsNullOrEmpty(signature))
                {
                    return;
                }


                var purchasedOrder = JsonConvert.DeserializeObject<Order>(purchaseDataJson);
                purchasedOrder.Signature = Convert.FromBase64String(signature);

                // The check uses the raw JSON string rather than a re-serialized Order, because
                // the signature covers those exact characters.
                if (_activity.CheckPurchaseSignature(purchasedOrder, purchaseDataJson))
                {
                    SetResult(purchasedOrder);
                }
            }
            catch(Exception e)
            {
            }
        }
    }
}
