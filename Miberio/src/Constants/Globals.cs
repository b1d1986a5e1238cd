/*
 * Shared string constants: the live base URL and host, the support email address and its subject
 * line, and the service endpoint.
 */
namespace Miberio
{
    public static class Globals
    {
        public static readonly string GlobalLiveImageUrl = "https://api.wellness-tracker.example/";
        public static readonly string GlobalLiveHost = "www.wellness-tracker.example";

        public static readonly string AppSupportEmail = "appsupport@wellness-tracker.example";
        public static readonly string AppSupportEmailContent = "Bug Report for Miberio";

        /// <summary>
        /// The endpoint is the base URL with the service file name appended, so it relies on the
        /// base URL ending in a slash.
        /// </summary>
        public static readonly string ApiEndpoint = GlobalLiveImageUrl + "spservice2.asmx";
    }
}
