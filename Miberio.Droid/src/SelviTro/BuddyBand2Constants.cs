namespace SelviTro
{
	/// <summary>
	/// The notification categories the band shows, numbered as the ANCS category ids it takes.
	/// </summary>
	public static class BuddyBand2Constants
	{
		public const byte NOTIFICATION_Other = 0;
		public const byte NOTIFICATION_IncomingCall = 1;
		public const byte NOTIFICATION_Social = 4;
		public const byte NOTIFICATION_Schedule = 5;
		public const byte NOTIFICATION_Email = 6;
	}
}
