using Android.App;
using Android.Content;
using Miberio.Droid;
using Xunit;

namespace Miberio.Tests
{
	public class AndroidTests
	{
		static Intent PurchaseResult (string signature)
		{
			var data = new Intent ();
			data.PutExtra ("RESPONSE_CODE", 0);
			data.PutExtra ("INAPP_PURCHASE_DATA", "{\"orderId\":\"GPA.1\",\"productId\":\"sub1\",\"purchaseToken\":\"tok\",\"developerPayload\":\"p\"}");
			if (signature != null)
				data.PutExtra ("INAPP_DATA_SIGNATURE", signature);
			return data;
		}

		[Fact]
		public void PurchaseWithoutSignatureIsNotAccepted ()
		{
			var receiver = new BillingReceiverTask (new Asthma.Droid.MainActivity ());
			receiver.IntentReceived (Result.Ok, PurchaseResult (null));
			Assert.False (receiver.Task.IsCompleted);
		}

		[Fact]
		public void PurchaseWhoseSignatureDoesNotVerifyIsNotAccepted ()
		{
			var receiver = new BillingReceiverTask (new Asthma.Droid.MainActivity ());
			receiver.IntentReceived (Result.Ok, PurchaseResult ("c2lnbmF0dXJl"));
			Assert.False (receiver.Task.IsCompleted);
		}
	}
}
