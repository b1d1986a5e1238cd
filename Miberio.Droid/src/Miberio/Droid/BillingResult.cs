namespace Miberio.Droid
{
	/// <summary>
	/// The RESPONSE_CODE values the Play billing service returns.
	/// </summary>
	public enum BillingResult
	{
		OK = 0,
		ItemAlreadyOwned = 7,
	}
}
