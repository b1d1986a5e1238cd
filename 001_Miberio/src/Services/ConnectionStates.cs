namespace Miberio.Services
{
    /// <summary>
    /// The connection kinds IUploaderService.CurrentConnectionType names. Built from this file because
    /// Model/Entities/Miberio.cs, which holds it beside a later uploader, is kept out.
    /// </summary>
    public static class ConnectionStates
    {
        public static readonly string WiFi = "WiFi";
        public static readonly string Cell = "Mobile Data";
        public static readonly string None = "None";
    }
}
