/*
 * Maps firmware device types and public connection states to what the UI shows: a localized device
 * name, an icon file name, a connected flag, a red, orange or green color and a localized status
 * label. All methods are static and hold no state, so any screen can call them without setup or
 * call order.
 */
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
	public class BuddyBand2Comms
	{
		/// <summary>
		/// Only BUDDYBAND2 and PUFFCLICKER get a named entry with a translator context; any other
		/// type falls back to a generic localized "Unknown Device" string.
		/// </summary>
		public static string deviceName(SelviTro.FirmwareDeviceType type)
		{
			if (type == SelviTro.FirmwareDeviceType.BUDDYBAND2) return Vernacular.Catalog.GetString("BuddyBand2", "Display name of device");
            else if (type == SelviTro.FirmwareDeviceType.PUFFCLICKER) return Vernacular.Catalog.GetString("PUFFClicker", "Display name of device");
            else return Vernacular.Catalog.GetString("Unknown Device");
		}

		/// <summary>
		/// Returns an image file name for the two known types and null for anything else, so
		/// callers must cope with a missing icon.
		/// </summary>
		public static string deviceIcon(SelviTro.FirmwareDeviceType type)
		{
			if (type == SelviTro.FirmwareDeviceType.BUDDYBAND2) return "device_icon_bb2.png";
            else if (type == SelviTro.FirmwareDeviceType.PUFFCLICKER) return "device_icon_puffclicker.png";
            else return null;
		}

		/// <summary>
		/// True only for CONFIGURING, SYNCHRONISING and TRACKING; waiting, connecting, auth-pending
		/// and any unlisted state count as not connected.
		/// </summary>
		public static bool connectedForState(SelviTro.BuddyBand2PublicState state)
		{
			switch (state)
			{
				case SelviTro.BuddyBand2PublicState.CONFIGURING:
					{ return true; }
				case SelviTro.BuddyBand2PublicState.NOT_CONNECTED:
					{ return false; }
				case SelviTro.BuddyBand2PublicState.WAIT_FOR_AUTH:
					{ return false; }
				case SelviTro.BuddyBand2PublicState.SYNCHRONISING:
					{ return true; }
				case SelviTro.BuddyBand2PublicState.TRACKING:
					{ return true; }
				case SelviTro.BuddyBand2PublicState.WAITING:
					{ return false; }
				case SelviTro.BuddyBand2PublicState.CONNECTING:
					{ return false; }
				default:
					{ return false; }
			}
		}

        /// <summary>
        /// Green only for SYNCHRONISING and TRACKING; WAIT_FOR_AUTH and any unlisted state are red,
        /// and the rest, including CONFIGURING, which counts as connected, are orange.
        /// </summary>
        public static NGraphics.Color colorForState(SelviTro.BuddyBand2PublicState state)
        {
            switch (state) {
                case SelviTro.BuddyBand2PublicState.CONFIGURING: { return DataColors.RAG_ORANGE; }
                case SelviTro.BuddyBand2PublicState.NOT_CONNECTED: { return DataColors.RAG_ORANGE; }
                case SelviTro.BuddyBand2PublicState.WAIT_FOR_AUTH: { return DataColors.RAG_RED; }
                case SelviTro.BuddyBand2PublicState.SYNCHRONISING: { return DataColors.RAG_GREEN; }
                case SelviTro.BuddyBand2PublicState.TRACKING: { return DataColors.RAG_GREEN; }
                case SelviTro.BuddyBand2PublicState.WAITING: { return DataColors.RAG_ORANGE; }
                case SelviTro.BuddyBand2PublicState.CONNECTING: { return DataColors.RAG_ORANGE; }
                default: { return DataColors.RAG_RED; }
            }
        }

        /// <summary>
        /// Labels do not follow the enum names one to one: NOT_CONNECTED reads "Connecting",
        /// CONNECTING reads "Resuming", TRACKING reads "Monitoring", and WAIT_FOR_AUTH shares "Not
        /// Configured" with the default.
        /// </summary>
        public static string labelForState(SelviTro.BuddyBand2PublicState state)
        {
            switch (state)
            {
                case SelviTro.BuddyBand2PublicState.CONFIGURING: { return Vernacular.Catalog.GetString("Configuring"); }
                case SelviTro.BuddyBand2PublicState.NOT_CONNECTED: { return Vernacular.Catalog.GetString("Connecting"); }
                case SelviTro.BuddyBand2PublicState.WAIT_FOR_AUTH: { return Vernacular.Catalog.GetString("Not Configured"); }
                case SelviTro.BuddyBand2PublicState.SYNCHRONISING: { return Vernacular.Catalog.GetString("Synchronising"); }
                case SelviTro.BuddyBand2PublicState.TRACKING: { return Vernacular.Catalog.GetString("Monitoring"); }
                case SelviTro.BuddyBand2PublicState.WAITING: { return Vernacular.Catalog.GetString("Waiting"); }
                case SelviTro.BuddyBand2PublicState.CONNECTING: { return Vernacular.Catalog.GetString("Resuming"); }
                default: { return Vernacular.Catalog.GetString("Not Configured"); }
            }
        }
	}
}
