// Stands in for the Play in-app billing AIDL binding (Com.Android.Vending.Billing): the store answers, nothing is ever paid, and a purchase dialog always ends cancelled.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;

namespace Com.Android.Vending.Billing
{
	public interface IInAppBillingService : global::Android.Runtime.IJavaObject
	{
		Bundle GetSkuDetails(int apiVersion, string packageName, string type, Bundle skusBundle);
		Bundle GetBuyIntent(int apiVersion, string packageName, string sku, string type, string developerPayload);
		Bundle GetPurchases(int apiVersion, string packageName, string type, string continuationToken);
		int ConsumePurchase(int apiVersion, string packageName, string purchaseToken);
	}

	public abstract class IInAppBillingServiceStub : Binder
	{
		/// <summary>The service behind a binder that the Play store handed to BindService.</summary>
		public static IInAppBillingService AsInterface(IBinder obj)
		{
			return obj as IInAppBillingService;
		}
	}

	/// <summary>
	/// The Play store's billing service, bound through the intent action
	/// "com.android.vending.billing.InAppBillingService.BIND" with package "com.android.vending".
	/// </summary>
	sealed class PlayBillingService : IInAppBillingServiceStub, IInAppBillingService
	{
		const int Ok = 0;
		const int UserCanceled = 1;
		const int ItemAlreadyOwned = 7;
		const int ItemNotOwned = 8;

		internal static readonly PlayBillingService Instance = new PlayBillingService();

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Register()
		{
			ActivityThread.RegisterBoundService("com.android.vending.billing.InAppBillingService.BIND", () => Instance);
		}

		static Bundle Response(int code)
		{
			var b = new Bundle();
			b.PutInt("RESPONSE_CODE", code);
			return b;
		}

		/// <summary>No product is listed in this store.</summary>
		public Bundle GetSkuDetails(int apiVersion, string packageName, string type, Bundle skusBundle)
		{
			var b = Response(Ok);
			b.PutStringArrayList("DETAILS_LIST", new List<string>());
			return b;
		}

		/// <summary>An owned item is reported as such; anything else gets the purchase dialog, which the user cancels.</summary>
		public Bundle GetBuyIntent(int apiVersion, string packageName, string sku, string type, string developerPayload)
		{
			if (PlayStore.Owned(type).Any(p => p.Sku == sku))
				return Response(ItemAlreadyOwned);
			var b = Response(Ok);
			var intent = new Intent(Application.Context, typeof(PurchaseActivity));
			b.PutParcelable("BUY_INTENT", PendingIntent.GetActivity(Application.Context, 0, intent, PendingIntentFlags.Immutable));
			return b;
		}

		public Bundle GetPurchases(int apiVersion, string packageName, string type, string continuationToken)
		{
			var owned = PlayStore.Owned(type);
			var b = Response(Ok);
			b.PutStringArrayList("INAPP_PURCHASE_ITEM_LIST", owned.Select(p => p.Sku).ToList());
			b.PutStringArrayList("INAPP_PURCHASE_DATA_LIST", owned.Select(p => p.Json).ToList());
			b.PutStringArrayList("INAPP_DATA_SIGNATURE_LIST", owned.Select(p => p.Signature).ToList());
			return b;
		}

		public int ConsumePurchase(int apiVersion, string packageName, string purchaseToken)
		{
			return PlayStore.Consume(purchaseToken) ? Ok : ItemNotOwned;
		}
	}

	/// <summary>The store's purchase dialog; nobody is there to pay, so it closes as cancelled.</summary>
	public sealed class PurchaseActivity : Activity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			var data = new Intent();
			data.PutExtra("RESPONSE_CODE", 1);
			SetResult(Result.Canceled, data);
			Finish();
		}
	}

	/// <summary>Stand-in only: the purchases the store holds for this user. It holds none unless a test adds one.</summary>
	public static class PlayStore
	{
		internal sealed class Purchase
		{
			public string Type;
			public string Sku;
			public string Token;
			public string Json;
			public string Signature;
		}

		static readonly List<Purchase> purchases_ = new List<Purchase>();

		/// <summary>Records an owned item: the purchase data JSON and its base64 signature, as Play returns them.</summary>
		public static void AddPurchase(string type, string sku, string purchaseToken, string purchaseJson, string signatureBase64)
		{
			lock (purchases_)
				purchases_.Add(new Purchase { Type = type, Sku = sku, Token = purchaseToken, Json = purchaseJson, Signature = signatureBase64 });
		}

		internal static List<Purchase> Owned(string type)
		{
			lock (purchases_)
				return purchases_.Where(p => p.Type == type).ToList();
		}

		internal static bool Consume(string token)
		{
			lock (purchases_)
				return purchases_.RemoveAll(p => p.Token == token && p.Type == "inapp") > 0;
		}
	}
}
