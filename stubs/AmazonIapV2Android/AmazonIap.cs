// Stands in for the Amazon in-app purchasing binding (com.amazon.device.iap.cpt): the Appstore answers each request on the main thread, lists no product and never takes a payment.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace com.amazon.device.iap.cpt
{
	public class RequestOutput
	{
		public string RequestId { get; set; }
	}

	public class AmazonUserData
	{
		public string UserId { get; set; }
		public string Marketplace { get; set; }
	}

	public class SkusInput
	{
		public List<string> Skus { get; set; }
	}

	public class SkuInput
	{
		public string Sku { get; set; }
	}

	public class ResetInput
	{
		public bool Reset { get; set; }
	}

	public class NotifyFulfillmentInput
	{
		public string ReceiptId { get; set; }
		public string FulfillmentResult { get; set; }
	}

	public class ProductData
	{
		public string Sku { get; set; }
		public string ProductType { get; set; }
		public string Price { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public string SmallIconUrl { get; set; }

		public override string ToString()
		{
			return string.Format("{0} {1} {2}", Sku, ProductType, Price);
		}
	}

	public class PurchaseReceipt
	{
		public string ReceiptId { get; set; }
		public string Sku { get; set; }
		public string ProductType { get; set; }
		public long PurchaseDate { get; set; }
		public long CancelDate { get; set; }
	}

	public class GetUserDataResponse
	{
		public string RequestId { get; set; }
		public string Status { get; set; }
		public AmazonUserData AmazonUserData { get; set; }
	}

	public class GetProductDataResponse
	{
		public string RequestId { get; set; }
		public string Status { get; set; }
		public Dictionary<string, ProductData> ProductDataMap { get; set; }
		public List<string> UnavailableSkus { get; set; }
	}

	public class PurchaseResponse
	{
		public string RequestId { get; set; }
		public string Status { get; set; }
		public AmazonUserData AmazonUserData { get; set; }
		public PurchaseReceipt PurchaseReceipt { get; set; }
	}

	public class GetPurchaseUpdatesResponse
	{
		public string RequestId { get; set; }
		public string Status { get; set; }
		public AmazonUserData AmazonUserData { get; set; }
		public List<PurchaseReceipt> Receipts { get; set; }
	}

	public delegate void GetUserDataResponseDelegate(GetUserDataResponse response);
	public delegate void GetProductDataResponseDelegate(GetProductDataResponse response);
	public delegate void PurchaseResponseDelegate(PurchaseResponse response);
	public delegate void GetPurchaseUpdatesResponseDelegate(GetPurchaseUpdatesResponse response);

	public interface IAmazonIapV2
	{
		RequestOutput GetUserData();
		RequestOutput GetProductData(SkusInput skusInput);
		RequestOutput Purchase(SkuInput skuInput);
		RequestOutput GetPurchaseUpdates(ResetInput resetInput);
		void NotifyFulfillment(NotifyFulfillmentInput notifyFulfillmentInput);
		void AddGetUserDataResponseListener(GetUserDataResponseDelegate responseDelegate);
		void AddGetProductDataResponseListener(GetProductDataResponseDelegate responseDelegate);
		void AddPurchaseResponseListener(PurchaseResponseDelegate responseDelegate);
		void AddGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate responseDelegate);
	}

	/// <summary>
	/// The Appstore of this device: a signed-in user who has bought nothing. A purchase ends FAILED
	/// (nobody confirms it); receipts exist only when a test adds one with AddReceipt.
	/// </summary>
	public sealed class AmazonIapV2Impl : IAmazonIapV2
	{
		static readonly AmazonIapV2Impl instance_ = new AmazonIapV2Impl();
		static readonly List<PurchaseReceipt> receipts_ = new List<PurchaseReceipt>();

		readonly List<GetUserDataResponseDelegate> user_ = new List<GetUserDataResponseDelegate>();
		readonly List<GetProductDataResponseDelegate> product_ = new List<GetProductDataResponseDelegate>();
		readonly List<PurchaseResponseDelegate> purchase_ = new List<PurchaseResponseDelegate>();
		readonly List<GetPurchaseUpdatesResponseDelegate> updates_ = new List<GetPurchaseUpdatesResponseDelegate>();

		AmazonIapV2Impl()
		{
		}

		public static IAmazonIapV2 Instance
		{
			get { return instance_; }
		}

		/// <summary>Stand-in only: a receipt the store holds for the user.</summary>
		public static void AddReceipt(PurchaseReceipt receipt)
		{
			lock (receipts_)
				receipts_.Add(receipt);
		}

		static AmazonUserData User
		{
			// Every response carries a fixed user id and the US marketplace, whatever account the
			// device has, whereas the real Appstore reports the signed-in customer.
			get { return new AmazonUserData { UserId = "amzn1.account.headless", Marketplace = "US" }; }
		}

		static RequestOutput Answer<T>(List<T> listeners, Func<string, object> response, Action<T, object> call)
		{
			string id = Guid.NewGuid().ToString();
			object r = response(id);
			List<T> targets;
			lock (listeners)
				targets = listeners.ToList();
			new Handler(Looper.MainLooper).Post(() =>
			{
				foreach (T l in targets)
					call(l, r);
			});
			return new RequestOutput { RequestId = id };
		}

		public RequestOutput GetUserData()
		{
			return Answer(user_, id => new GetUserDataResponse { RequestId = id, Status = "SUCCESSFUL", AmazonUserData = User }, (l, r) => l((GetUserDataResponse)r));
		}

		public RequestOutput GetProductData(SkusInput skusInput)
		{
			return Answer(product_, id => new GetProductDataResponse
			{
				RequestId = id,
				Status = "SUCCESSFUL",
				ProductDataMap = new Dictionary<string, ProductData>(),
				UnavailableSkus = new List<string>(skusInput.Skus ?? new List<string>()),
			}, (l, r) => l((GetProductDataResponse)r));
		}

		public RequestOutput Purchase(SkuInput skuInput)
		{
			return Answer(purchase_, id => new PurchaseResponse { RequestId = id, Status = "FAILED", AmazonUserData = User }, (l, r) => l((PurchaseResponse)r));
		}

		/// <summary>
		/// resetInput is ignored here and all held receipts come back on every call, whereas the
		/// real call returns the full history only when Reset is true and otherwise only the
		/// changes since the last call.
		/// </summary>
		public RequestOutput GetPurchaseUpdates(ResetInput resetInput)
		{
			List<PurchaseReceipt> held;
			lock (receipts_)
				held = receipts_.ToList();
			return Answer(updates_, id => new GetPurchaseUpdatesResponse { RequestId = id, Status = "SUCCESSFUL", AmazonUserData = User, Receipts = held }, (l, r) => l((GetPurchaseUpdatesResponse)r));
		}

		/// <summary>
		/// Does nothing in this stub, while the real Appstore records the fulfilment result for the
		/// receipt.
		/// </summary>
		public void NotifyFulfillment(NotifyFulfillmentInput notifyFulfillmentInput)
		{
		}

		public void AddGetUserDataResponseListener(GetUserDataResponseDelegate responseDelegate) { lock (user_) user_.Add(responseDelegate); }
		public void AddGetProductDataResponseListener(GetProductDataResponseDelegate responseDelegate) { lock (product_) product_.Add(responseDelegate); }
		public void AddPurchaseResponseListener(PurchaseResponseDelegate responseDelegate) { lock (purchase_) purchase_.Add(responseDelegate); }
		public void AddGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate responseDelegate) { lock (updates_) updates_.Add(responseDelegate); }
	}
}
