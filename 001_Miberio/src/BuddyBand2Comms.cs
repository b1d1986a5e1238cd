using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
	public class BuddyBand2Comms
	{
		public static string deviceName(SelviTro.FirmwareDeviceType type)
		{
			if (type == SelviTro.FirmwareDeviceType.BUDDYBAND2_TYPE) return Vernacular.Catalog.GetString("BuddyBand2", "Display name of device");
            else if (type == SelviTro.FirmwareDeviceType.PUFFCLICKER_TYPE) return Vernacular.Catalog.GetString("PUFFClicker", "Display name of device");
            else return Vernacular.Catalog.GetString("Unknown Device");
		}

		public static string deviceIcon(SelviTro.FirmwareDeviceType type)
		{
			if (type == SelviTro.FirmwareDeviceType.BUDDYBAND2_TYPE) return "device_icon_bb2.png";
            else if (type == SelviTro.FirmwareDeviceType.PUFFCLICKER_TYPE) return "device_icon_puffclicker.png";
            else return null;
		}

		public static bool connectedForState(SelviTro.BuddyBand2PublicState state)
		{
			switch (state)
			{
				case SelviTro.BuddyBand2PublicState.ARMING_PRERALLY:
					{ return true; }
				case SelviTro.BuddyBand2PublicState.NOT_CONNECTED:
					{ return false; }
				case SelviTro.BuddyBand2PublicState.NOT_SETUP:
					{ return false; }
				case SelviTro.BuddyBand2PublicState.SYNCING_BANDS:
					{ return true; }
				case SelviTro.BuddyBand2PublicState.SENDING_BANDS:
					{ return true; }
				case SelviTro.BuddyBand2PublicState.WAITING_NOT_STARTED:
					{ return false; }
				case SelviTro.BuddyBand2PublicState.RESUMING:
					{ return false; }
				default:
					{ return false; }
			}
		}

        public static NGraphics.Color colorForState(SelviTro.BuddyBand2PublicState state)
        {
            switch (state) {
                case SelviTro.BuddyBand2PublicState.ARMING_PRERALLY: { return DataColors.RAG_ORANGE; }
                case SelviTro.BuddyBand2PublicState.NOT_CONNECTED: { return DataColors.RAG_ORANGE; }
                case SelviTro.BuddyBand2PublicState.NOT_SETUP: { return DataColors.RAG_RED; }
                case SelviTro.BuddyBand2PublicState.SYNCING_BANDS: { return DataColors.RAG_GREEN; }
                case SelviTro.BuddyBand2PublicState.SENDING_BANDS: { return DataColors.RAG_GREEN; }
                case SelviTro.BuddyBand2PublicState.WAITING_NOT_STARTED: { return DataColors.RAG_ORANGE; }
                case SelviTro.BuddyBand2PublicState.RESUMING: { return DataColors.RAG_ORANGE; }
                default: { return DataColors.RAG_RED; }
            }
        }

        public static string labelForState(SelviTro.BuddyBand2PublicState state)
        {
            switch (state)
            {
                case SelviTro.BuddyBand2PublicState.ARMING_PRERALLY: { return Vernacular.Catalog.GetString("Configuring"); }
                case SelviTro.BuddyBand2PublicState.NOT_CONNECTED: { return Vernacular.Catalog.GetString("Connecting"); }
                case SelviTro.BuddyBand2PublicState.NOT_SETUP: { return Vernacular.Catalog.GetString("Not Configured"); }
                case SelviTro.BuddyBand2PublicState.SYNCING_BANDS: { return Vernacular.Catalog.GetString("Synchronising"); }
                case SelviTro.BuddyBand2PublicState.SENDING_BANDS: { return Vernacular.Catalog.GetString("Monitoring"); }
                case SelviTro.BuddyBand2PublicState.WAITING_NOT_STARTED: { return Vernacular.Catalog.GetString("Waiting"); }
                case SelviTro.BuddyBand2PublicState.RESUMING: { return Vernacular.Catalog.GetString("Resuming"); }
                default: { return Vernacular.Catalog.GetString("Not Configured"); }
            }
        }
	}
}
