namespace Miberio.Droid
{
	/// <summary>
	/// Receives the result of the store's purchase activity.
	/// </summary>
	public interface IBillingReceiver : IIntentReceiver
	{
	}
}
