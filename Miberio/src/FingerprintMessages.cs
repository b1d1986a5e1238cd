/*
 * Holds four fixed lowercase strings, shared as status values for fingerprint results.
 */
namespace Miberio {

	public class FingerprintMessages {
		public const string Unsupported = "unsupported";
		public const string Authenticated = "authenticated";
		public const string Cancelled = "cancelled";
		public const string Failed = "failed";
	}
}
