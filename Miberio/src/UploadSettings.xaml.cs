/*
 * Shows the upload count, the stored load time and the synchroniser state, and offers Download and
 * Synchronise toggles that kick the synchroniser. Every data, load-time and upload-status message
 * reruns the shared updater. The updater calls UpdateInner, which reads the values and returns an
 * action that writes them into the labels. Turning a toggle on switches it to an italic
 * in-progress label, and the matching download or sync completion message resets it. RemoveAction
 * drops the message subscriptions made in the constructor.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;
using System.Collections.Generic;
using SelviTro;
using Vernacular;

namespace Miberio
{
	public partial class UploadSettings : ScrollView, IDataSubscriber, ILocalParamSubscriber, IDownloadCompleteSubscriber, ISyncCompleteSubscriber, IUploadStatusSubscriber
	{
		Updater updater_;
		public UploadSettings ()
		{
			Resources = Theme.GetResourceDictionary ();
			InitializeComponent ();
			// This must exist before the subscriptions below, because their handlers call
			// updater_.Run.
			updater_ = new Updater("Upload Settings", 20, UpdateInner);
			// Wire up the "on toggle" event
			_load.Toggled += this.LoadClicked;
			// Only ToggledOn is wired, so turning the sync toggle off does not reach the
			// synchroniser; SyncComplete is what resets it.
			_override.ToggledOn += this.UploadClicked;
			_load.Text = Catalog.GetString("Download");
			_override.Text = Catalog.GetString("Synchronise");
			_override.IsOn = false;
			_load.IsOn = false;

			MessageCenterUtils.DataUpdated (this);
			MessageCenterUtils.LocalParamsUpdated (this);
			MessageCenterUtils.SubscribeToDownloadComplete (this);
			MessageCenterUtils.SubscribeToSyncComplete (this);
			MessageCenterUtils.SubscribeToUploadStatus (this);
			// The first refresh waits the total animation delay, while refreshes triggered by
			// messages run with zero delay.
			updater_.Run((int)AnimateDelays.TOTALDELAY);
			_download_help.OnClickEvent += (sender, e) =>
			{
				_download_help_msg.IsVisible = !_download_help_msg.IsVisible;
			};
			_download_help_msg.OnClickEvent += (sender, e) =>
			{
				_download_help_msg.IsVisible = !_download_help_msg.IsVisible;
			};
		}

		public void DownloadComplete()
		{
			// Called by message center when a download is complete
			if (_load.IsOn) {
				// If the download toggle is still depressed, reset it
				_load.Text = Catalog.GetString("Download");
				_load.FontAttributes = FontAttributes.None;
				_load.IsOn = false;
			}
		}

		public void SyncComplete()
		{
			if (_override.IsOn) {
				// If the override toggle is still depressed, reset it
				_override.Text = Catalog.GetString("Synchronise");
				_override.FontAttributes = FontAttributes.None;
				_override.IsOn = false;
			}
		}

		public void UploadStatusChanged()
		{
			updater_.Run (0);
		}

		public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
			updater_.Run(0);
		}

		public void LocalParamsUpdated(ISet<string> names)
		{
			// Update this page if the load time is changed
			if (names == null || names.Contains ("load-time")) {
				updater_.Run (0);
			}
		}

		public System.Action RemoveAction
		{
			get {
				return () =>
				{
					MessageCenterUtils.Unsubscribe(this);
				};
			}
		}

		~UploadSettings()
		{
		}

		private System.Action UpdateInner()
		{
			int up = CommonApp.CurrentCommonApp.getDataModel().GetUploadCount();
			CommonApp.CurrentCommonApp.Log("Upload count is {0}", up);

			SynchroniserState s = CommonApp.CurrentCommonApp.getSynchroniser().GetState();
			string state_text = SynchroniserLabels.LabelForState(s);

			// If no load-time is stored, the current UTC time is used, so the label shows today's
			// date.
			DateTime load_time = CommonApp.CurrentCommonApp.getDataModel().GetDateLocalParameter("load-time", DateTime.UtcNow);

			return () =>
			{
				_upload_count.Text = up.ToString();
				// The value is converted from UTC to local time, then formatted with the current
				// culture's long date pattern.
				_load_time.Text = load_time.ToLocalTime().ToString("D");
				_status.Text = state_text;
			};
		}

		public System.Action DisappearAction
		{
			get
			{
				return () => {
					// This is the same call the Download toggle makes when switched off.
					CommonApp.CurrentCommonApp.getSynchroniser().clear_overrides();
				};
			}
		}
  		
  		private void LoadClicked(object sender, EventArgs args) {
			// The text and font here mirror what DownloadComplete restores when it turns the
			// toggle off.
			if (_load.IsOn) {
				// If the download toggle is depressed, set the text to downloading
				_load.Text = Catalog.GetString("Downloading...");
				_load.FontAttributes = FontAttributes.Italic;
			} else {
				// If the download toggle is NOT depressed, set the text to download
				_load.Text = Catalog.GetString("Download");
				_load.FontAttributes = FontAttributes.None;
			}

			if (_load.IsOn) {
				// Switching the toggle on kicks the synchroniser, and switching it off clears the
				// overrides instead.
				CommonApp.CurrentCommonApp.getSynchroniser().kick(false, false, true, false, true);
			} else {
				CommonApp.CurrentCommonApp.getSynchroniser().clear_overrides();
			}
		}

		private void UploadClicked(object sender, EventArgs args) {
			_override.Text = Catalog.GetString("Synchronising...");
			_override.FontAttributes = FontAttributes.Italic;
			// IsLatch is set before the kick, and SyncComplete later turns the toggle off and
			// restores its text.
			_override.IsLatch = true;
			CommonApp.CurrentCommonApp.getSynchroniser().kick(false, false, true, true, false);
		}

		public string Title {
			get { return Catalog.GetString("Upload Status"); }
		}
	}





}
