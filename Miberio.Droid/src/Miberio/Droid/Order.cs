namespace Miberio.Droid
{
	/// <summary>
	/// One purchase as the Play store reports it (INAPP_PURCHASE_DATA), with the store's signature
	/// of that JSON.
	/// </summary>
	public class Order
	{
		public string OrderId { get; set; }

		public string ProductId { get; set; }

		public string PurchaseToken { get; set; }

		public string DeveloperPayload { get; set; }

		public byte[] Signature { get; set; }
	}
}
