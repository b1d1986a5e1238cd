/*
 * Shows a firmware check for a connected band. When bound, it reads the band's version, fetches a
 * version XML from a web server, compares the two and offers an update. Clicking update downloads
 * the firmware file named in that XML, saves it on the band object and starts the view model's
 * upgrade, or upgrades at once when the newest version is the built-in one. The _state field ties
 * this together: each HTTP callback acts only while _state still holds the value set before its
 * request, and only READY makes the update button do anything.
 */
using System;
using System.Net.Http;
using Xamarin.Forms;
using System.Xml.Linq;
using Miberio.Core.ViewModels;

namespace Miberio
{	
	public partial class Buddy2FirmwareSlide : StackLayout
	{
		private BuddyBand2UIState_OnlineUpgrade  _vm;
		/// <summary>
		/// Starts as NOTCONNECTED and moves through CHECKING, then UPTODATE, READY or FAILED, then
		/// DOWNLOADING and DOWNLOADED.
		/// </summary>
		private FirmwareCheckState       _state;
		private int                      _current;
		private string                   _firmware;
		/// <summary>
		/// Newest version from the XML, raised to the built-in version when the server's is lower;
		/// also the key under which a downloaded file is saved.
		/// </summary>
		private int                      _version;

		public Buddy2FirmwareSlide ()
		{
			InitializeComponent ();	
			_state = FirmwareCheckState.NOTCONNECTED;
		}

		protected async override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged ();

			_vm = BindingContext as BuddyBand2UIState_OnlineUpgrade;
			if (_vm == null)
				return;
			
			if (_vm.BuddyBand.IsConnected ()) {
         _firmwareInfo.Text = "Checking for the latest firmware";
				_updateButton.IsVisible = false;
				_updatePrompt.Text = string.Empty;

				// A band reporting 3 shows as v3.0.
				_current = _vm.BuddyBand.GetVersion ();
				_yourFirmwareVersion.Text = "v" + _current.ToString () + ".0";
            _currentFirmwareVersion.Text = "Checking..";
				// Must be set before FetchVersion, whose callback does nothing unless the state is
				// still CHECKING.
				_state = FirmwareCheckState.CHECKING;

				FetchVersion ();
			} else {
            _busy.IsVisible = false;
            _busy.IsRunning = false;
				_updateButton.IsVisible = false;
				_updatePrompt.Text = string.Empty;
				_currentFirmwareVersion.Text = string.Empty;
				_yourFirmwareVersion.Text = string.Empty;
				_firmwareInfo.Text = "You must be connected to the BuddyBand 2";
				_state = FirmwareCheckState.NOTCONNECTED;
			}
		}

		private async void UpdateClicked (object sender, EventArgs args)
		{
			// Only READY starts work; clicks in every other state are ignored.
			if (_state == FirmwareCheckState.CHECKING) {
				// nothing to do
			} else if (_state == FirmwareCheckState.READY) {
				_updatePrompt.Text = "Downloading new firmware";
				_state = FirmwareCheckState.DOWNLOADING;
				// Setting DOWNLOADING and disabling the button here keeps a second click from
				// starting another download.
				_updateButton.IsEnabled = false;

				// Check if latest version is built-in firmware
				if (_version != _vm.BuddyBand.GetBuiltinFirmwareVersion()) {
					FetchFirmware ();
				} else {
					// SaveFirmware is not called on this path, since nothing was downloaded.
					_state = FirmwareCheckState.DOWNLOADED;
					_vm.DoUpgrade();
				}
			}
		}

		private void ProcessResponseFail() {
			_state = FirmwareCheckState.FAILED;
			_firmwareInfo.Text = "Cannot check for the latest version at the moment.  Please ensure you are connected to the internet and try again.";
		}

		private void ProcessFirmwareFail() {
			_state = FirmwareCheckState.FAILED;
			_firmwareInfo.Text = "Cannot fetch the latest firmware at the moment.  Please ensure you are connected to the internet and try again.";
		}

		private async void ProcessFirmwareGood(byte[] firmware) {
			_updatePrompt.Text = "Fetched Firmware.  About to start update.";

			_vm.BuddyBand.SaveFirmware(_version, firmware);
			_state = FirmwareCheckState.DOWNLOADED;
			_vm.DoUpgrade ();
		}

		private void ProcessResponseGood(string xml) {
			try {
				XDocument  doc = XDocument.Parse (xml);
				// A missing element, non-numeric text or a value outside the Int16 range throws,
				// and the catch reports a failed check. Example: server 5, built-in 6, band 6
				// gives _version 6 and UPTODATE; server 7 with band 6 gives READY.
				_version = Convert.ToInt16(doc.Root.Element ("version").Value);    
				string summary = doc.Root.Element ("summary").Value;  
				_firmware = doc.Root.Element ("file").Value; 

				if (_version < _vm.BuddyBand.GetBuiltinFirmwareVersion()) {
					_version = _vm.BuddyBand.GetBuiltinFirmwareVersion();
				}

				_currentFirmwareVersion.Text = "v" + _version.ToString() + ".0";

				if (_version <= _current) {
					_state = FirmwareCheckState.UPTODATE;
					_firmwareInfo.Text = "Your BuddyBand2 is running the most up-to-date firmware.";
				} else {
					_firmwareInfo.Text = string.Empty;
					_firmwareSummaryHeader.Text = "What's new in v" + _version + ".0";
					_firmwareSummary.Text = summary;
					_updateButton.IsEnabled = true;
					_updateButton.IsVisible = true;
					_updatePrompt.Text = "Would you like to update now?";
					_state = FirmwareCheckState.READY;
				}
			} catch {
				ProcessResponseFail ();
			}
		}

		private void FetchVersion() {
			HttpClient httpClient = new HttpClient ();
			httpClient.BaseAddress = new Uri ("https://www.miberio.example/");
			// The continuation runs off the main thread, so UI work is posted back with
			// BeginInvokeOnMainThread; task.Result is read only after a faulted or canceled task
			// has been ruled out.
			httpClient.GetAsync ("/assets/content/files/bb2firmware/version.xml").ContinueWith ((task) =>  {
				if (_state == FirmwareCheckState.CHECKING) {
					Device.BeginInvokeOnMainThread (() => {
						_busy.IsVisible = false; 
						_busy.IsRunning = false; 

						if (task.IsFaulted || task.IsCanceled || !task.Result.IsSuccessStatusCode) {
							ProcessResponseFail();
						} else {
							// Reading .Result blocks the main thread until the body has arrived.
							ProcessResponseGood( task.Result.Content.ReadAsStringAsync().Result ); 
						}
					});
				}
			});

			// The callback's hide is posted to the main thread that is running this method, so it
			// lands after these lines.
			_busy.IsVisible = true; 
			_busy.IsRunning = true; 
			_busy.IsEnabled = true;
		}

		private void FetchFirmware() {
			HttpClient httpClient = new HttpClient ();
			httpClient.BaseAddress = new Uri ("https://www.miberio.example/");
			// _firmware is the file element from the version XML, appended as is to the download
			// path.
			httpClient.GetAsync ("/assets/content/files/bb2firmware/" + _firmware).ContinueWith ((task) =>  {
				if (_state == FirmwareCheckState.DOWNLOADING) {
					Device.BeginInvokeOnMainThread (() => {
						_busy.IsVisible = false; 
						_busy.IsRunning = false; 

						if (task.IsFaulted || task.IsCanceled || !task.Result.IsSuccessStatusCode) {
							ProcessFirmwareFail();
						} else {
							byte[] firmware = task.Result.Content.ReadAsByteArrayAsync().Result;
							ProcessFirmwareGood(firmware);
						}
					});
				}
			});

			_busy.IsVisible = true; 
			_busy.IsRunning = true; 
			_busy.IsEnabled = true;
		}

		private async void FirmwareDoneClicked(object sender, EventArgs args)
		{
			if (_vm == null)
				return;
         // Aborts whatever the state, including mid-download.
         _vm.DoAbort ();
		}

	}
}
