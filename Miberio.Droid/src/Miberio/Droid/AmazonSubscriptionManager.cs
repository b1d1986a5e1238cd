//
//
using System.Collections.Generic;
//
using System.Threading.Tasks;
//
using com.amazon.device.iap;
using com.amazon.device.iap.cpt;

namespace Miberio.Droid
{
	/// <summary>
	/// Each Amazon IAP request goes out through one shared listener per response type, and
	/// responses are paired with the awaiting caller by request id, so the product-data, purchase
	/// and update flows read as plain awaits.
	/// </summary>
	public class AmazonSubscriptionManager : CommonSubscriptionManager
	{
		/// <summary>
		/// Set on the first logged-in resume so that ProcessUpdates runs once per manager; nothing
		/// in this class clears it.
		/// </summary>
		private bool alreadyCheckedOnResume = false;
		//
		//
		private IAmazonIapV2 iapService_;
		//
		private Dictionary<string, TaskCompletionSource<object>> waiters_ = new Dictionary<string, TaskCompletionSource<object>>();
		//
		Dictionary<SubscriptionType, SubscriptionDescription> item_data_ = null;


		public AmazonSubscriptionManager(string sub_tracker, string cancel_tracker, string sub_summary_key, Dictionary<SubscriptionType, string> skus) : base(sub_tracker, cancel_tracker, sub_summary_key, "subscription/amazon", skus)
		{
			//
			iapService_ = AmazonIapV2Impl.Instance;
			// Each listener forwards to ResponseHandler, which completes the waiter whose request
			// id matches the response.
			iapService_.AddGetUserDataResponseListener(GetUserDataHandler);
			iapService_.AddGetProductDataResponseListener(GetProductDataHandler);
			iapService_.AddPurchaseResponseListener(PurchaseProductHandler);
			iapService_.AddGetPurchaseUpdatesResponseListener(PurchaseUpdatesHandler);
		}

		/// <summary>
		/// The waiter is removed under the lock, so a response completes its task at most once, and
		/// ids nobody registered are dropped. SetResult runs outside the lock so that continuations
		/// it may run inline do not hold it.
		/// </summary>
		private void ResponseHandler(string id, object args)
		{
			TaskCompletionSource<object> waiter;
			//
			lock (waiters_)
			{
				bool gotWaiter = waiters_.TryGetValue(id, out waiter);
				if (!gotWaiter)
				{
					// Event we weren't waiting for
					return;
				}
				waiters_.Remove(id);
				if (waiter == null)
				{
					return;
				}
			}
			//
			waiter.SetResult(args);
		}

		// This method tries to mimic the structure of the Google Play Billing Client
		private async Task<T> MakeRequest<T>(System.Func<RequestOutput> action)
		{
			TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();
			//
			T result;
			// The request is invoked and its id registered under one lock. A response delivered on
			// another thread therefore waits in ResponseHandler until the waiter exists, instead
			// of being dropped as unknown.
			lock (waiters_)
			{
				var request_out = action.Invoke();
				waiters_.Add(request_out.RequestId, tcs);
			}
			//
			object results = await tcs.Task;
			// T must match the response type delivered for this request id, otherwise the cast
			// throws InvalidCastException.
			result = (T)results;
			return result;
		}

		private void GetUserDataHandler(GetUserDataResponse args)
		{
			ResponseHandler(args.RequestId, args);
		}

		private void GetProductDataHandler(GetProductDataResponse args)
		{
			ResponseHandler(args.RequestId, args);
		}

		private void PurchaseProductHandler(PurchaseResponse args)
		{
			ResponseHandler(args.RequestId, args);
		}

		private void PurchaseUpdatesHandler(GetPurchaseUpdatesResponse args)
		{
			ResponseHandler(args.RequestId, args);
		}

		public override async Task<Dictionary<SubscriptionType, SubscriptionDescription>> GetProductSkuData()
		{
			// Only a non-empty cache is returned, so a lookup that matched no SKUs is repeated on
			// the next call.
			if (item_data_!=null && item_data_.Count>0)
			{
				return item_data_;
			}
			//
			GetProductDataResponse response = await MakeRequest<GetProductDataResponse>(() =>
				 iapService_.GetProductData(new SkusInput { Skus = new List<string>(Skus.Values) }));

			var item_data = new Dictionary<SubscriptionType, SubscriptionDescription>();
			//
			foreach (var p in Skus)
			{
				ProductData d;
				// SKUs missing from the store response are left out. For example, with type X
				// mapped to "a" and type Y to "b", and only "a" returned, the result holds just X.
				if (response.ProductDataMap.TryGetValue(p.Value, out d))
				{
					item_data.Add(p.Key, new SubscriptionDescription
					{
						type = p.Key,
						store_sku = p.Value,
						store_price = d.Price,
						store_description = d.Description
					});
					//
					CommonApp.CurrentCommonApp.Log("SKU {0} price {1}", p.Value, d);
				}
			}
			item_data_ = item_data;

			return item_data_;
		}

		public override async Task<bool> PurchaseProduct(SubscriptionType type)
		{
			if (!CommonApp.CurrentCommonApp.getDataModel().IsLoggedIn())
			{
				return false;
			}
			//
			if (!Skus.ContainsKey(type))
			{
				return false;
			}
			//
			string sku = Skus[type];
			//
			PurchaseResponse response = await MakeRequest<PurchaseResponse>(() =>
				 iapService_.Purchase(new SkuInput { Sku = sku }));

			//
			string requestId = response.RequestId;
			string status = response.Status;

			// Any status other than exactly "SUCCESSFUL" yields false without recording anything.
			// On success, true is returned once fulfillment finishes, whatever RecordReceipt
			// reported.
			if (status != "SUCCESSFUL")
			{
				return false;
			} else {
				await FulfillReceipt(response.AmazonUserData.UserId, response.PurchaseReceipt);
			}
			return true;
		}

		private async Task ProcessUpdates()
		{
			GetPurchaseUpdatesResponse response = await MakeRequest<GetPurchaseUpdatesResponse>(() =>
				 iapService_.GetPurchaseUpdates(new ResetInput { Reset = false }));
			//
			string userId = response.AmazonUserData.UserId;
			List<PurchaseReceipt> receipts = response.Receipts;

			foreach (var receipt in receipts)
			{
				// Cancelled receipts (CancelDate above zero) and subscription receipts are
				// forwarded; a non-subscription receipt with CancelDate 0 is skipped.
				bool process = receipt.CancelDate > 0 || receipt.ProductType == "SUBSCRIPTION";
				if (process)
				{
					await FulfillReceipt(userId, receipt);
				}
			}
		}

		private async Task FulfillReceipt(string userId, PurchaseReceipt receipt)
		{
			// purchase_date is PurchaseDate integer-divided by 1000, so 1500 becomes "1";
			// receipt_token is sent empty.
			var receipt_ids =
			new Dictionary<string, string>
			{
				{"marketplace", "Amazon"},
				{"marketplace_userid", userId },
				{"receipt_id", receipt.ReceiptId },
				{"receipt_token", "" },
				{ "purchase_date", (receipt.PurchaseDate/1000).ToString()},
				{ "sku", receipt.Sku },
			};
			//
			bool fulfillment_result = await base.RecordReceipt(receipt_ids, false);
			// The store is told the receipt is fulfilled only after RecordReceipt returns true.
			if (fulfillment_result)
			{
				var ffi = new NotifyFulfillmentInput() { ReceiptId = receipt.ReceiptId, FulfillmentResult = "FULFILLED" };
				iapService_.NotifyFulfillment(ffi);
				//
			}
		}

		public override void OnResume()
		{
			// Only if it is needed
			if(CommonApp.CurrentCommonApp.getDataModel().IsLoggedIn() && !alreadyCheckedOnResume)
			{
				// The flag is set before the background task starts, so a later resume does not
				// queue another pass; the task is handed to AsyncReport.
				alreadyCheckedOnResume = true;
				//
				CommonApp.CurrentCommonApp.AsyncReport(Task.Run(async () =>
				{
					await ProcessUpdates();
				}));
			}
		}

		/// <summary>
		/// Always reports that there is no newer subscription.
		/// </summary>
		public override Task<bool> CheckNewerSubscription()
		{
			// Ignore subscription if not on Google Play
			return Task.FromResult(false);
		}
	}
}
