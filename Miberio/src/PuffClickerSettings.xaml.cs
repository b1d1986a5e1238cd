/*
 * Shows and edits the settings of the PUFFClicker paired in one slot: which active preventer or
 * reliever batch it is linked to, whether steps are enabled, firmware updates, and unpairing. Its
 * settings live in the data model under a local parameter named for the slot, and most actions
 * read or write that object. The batch picker is filled in the constructor in the same order as
 * filtered_batches, and the choice is only written back when DisappearAction runs UpdateName. The
 * firmware check runs after a delay off the UI thread and marshals its results to the main thread;
 * FirmwareUpgrade relies on the version it leaves in version_available_.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

using Xamarin.Forms;

using SelviTro;

using V = Vernacular;

namespace Miberio
{

	public partial class PuffClickerSettings : ScrollView
	{
		public string Title { get { return V.Catalog.GetString ("PUFFClicker Settings"); } }
        /// <summary>
        /// Key of this slot's stored settings; ForgetPUFFClicker sets it to null so a later
        /// UpdateName writes nothing back.
        /// </summary>
        private String parm_name_;
        private int slot_;
        IMiberio app_;
        FirmwareVersion firmware_;

        PrescriptionManager pr_manager;
        DataModel model;
        /// <summary>
        /// Parallel to the picker items: picker index i refers to filtered_batches[i], since both
        /// are appended together in the constructor loop.
        /// </summary>
        List<PrescriptionBatchObject> filtered_batches;

        /// <summary>
        /// Non-null only when the last firmware check allowed an update. Item2 true means any
        /// differing version is offered, including a downgrade; false means only a newer one.
        /// </summary>
        Tuple<FirmwareVersion, bool> version_available_;
        int version_current_;

        /// <summary>
        /// Set to UpdateName, so invoking it saves the picker's batch choice into the stored
        /// settings.
        /// </summary>
        public Action DisappearAction { get; private set; }

        public PuffClickerSettings (int slot, FirmwareVersion fw)
		{
            Resources = Theme.GetResourceDictionary();
			InitializeComponent ();
            app_ = CommonApp.CurrentCommonApp;
            slot_ = slot;
            firmware_ = fw;

            parm_name_ = LocalParameterName.PUFF_DESIRED_SETTINGS(slot_);
            DisappearAction = UpdateName;

            pr_manager = new PrescriptionManager ();
            List<PrescriptionObject> prescriptions = pr_manager.Prescriptions;
            model = app_.getDataModel ();

            FirmwareDeviceType dt = GetConfig(slot).DeviceType;

            SetupStepsEnabled ();

            filtered_batches = new List<PrescriptionBatchObject> ();

            _fw_action.Clicked += FirmwareUpgrade;

            bool display = false;
            int displayed = 0;
            // Only prescriptions that are not completed, of type PREVENTER or RELIEVER, and their
            // batches that are not completed end up in the picker.
            foreach (PrescriptionObject po in prescriptions) {
                if(!po.completed)
                {
                    if (po.type == MedicationTypes.PREVENTER || 
                        po.type == MedicationTypes.RELIEVER)
                    {
                        List<PrescriptionBatchObject> batches = pr_manager.Batches (po);
                        if (batches.Count > 0) {

                            foreach (PrescriptionBatchObject batch in batches) {
                                if (!batch.completed) {
                                    filtered_batches.Add (batch);
                                    if (String.IsNullOrWhiteSpace (batch.batch_note))
                                    {
                                        // A batch with a blank note is labelled by its start date
                                        // in local time; otherwise by its note, both prefixed with
                                        // the medication type.
                                        _batch_picker.Items.Add(String.Format("({0}) {1}", po.type, batch.start_date.ToLocalTime().ToString("g")));
                                    }
                                    else
                                    {
                                        _batch_picker.Items.Add(String.Format("({0}) {1}", po.type, batch.batch_note));
                                    }

                                    // Preselects the batch whose guid matches the stored
                                    // Description; displayed counts added entries, so it equals
                                    // that batch's picker position.
                                    if(GetConfig(slot).Description == batch.guid)
                                    {
                                        _batch_picker.SelectedIndex = displayed;
                                    }
                                    displayed++;

                                    display = true;
                                }
                            }
                        }
                    }
                }
            }

            // With no usable batch the picker is hidden and a tappable prompt opening the
            // medication page is shown instead.
            if (!display) {
                _batch_picker.IsVisible = false;
                _no_batches_outer.IsVisible = true;
            }

            _remove.Clicked += ForgetPUFFClicker;
            _no_batches_outer.OnClickEvent += (sender, e) =>
            {
                MedicationPage page = new MedicationPage();
                app_.PushDirect(page, Direction.RightToLeft);
            };

            UpdateFirmware();
        }

        private void UpdateFirmware()
        {
            // Waits TOTALDELAY milliseconds and then runs on a background task, so every control
            // change below goes through BeginInvokeOnMainThread.
            Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith((t) => { 
                BuddyBand2Status status = GetStatus (slot_);
                Tuple<FirmwareVersion, bool> version_available = CommonApp.CurrentCommonApp.getFirmwareChecker ().GetCurrentReleaseVersion (FirmwareDeviceType.PUFFCLICKER);

                bool show_updowngrade = false;
                bool allow_updowngrade = false;

                // Cleared first so FirmwareUpgrade cannot act on a version from an earlier check
                // that no longer qualifies.
                this.version_available_ = null;

                if (status != null && status.Version > 0) {
                    if(version_available != null) {
                        // Example: device on 7, release 5 with Item2 true shows the box as a
                        // downgrade; with Item2 false it shows only for a release above 7, such as
                        // 8.
                        if(version_available.Item2 == true) {
                            if(version_available.Item1.Code != status.Version)
                                show_updowngrade = true;
                        }
                        else {

                            if(version_available.Item1.Code >  status.Version)
                                show_updowngrade = true;
                        }
                    
                        // The box can still show with the warning text when the battery is below
                        // BB2_MIN_UPGRADE_BATTERY or the clicker is not TRACKING; only then is the
                        // action button hidden.
                        if(show_updowngrade && 
                            status.Battery >= BuddyBand2SettingsView.BB2_MIN_UPGRADE_BATTERY && 
                            status.State == BuddyBand2PublicState.TRACKING)
                        {
                            allow_updowngrade = true;
                            this.version_available_ = version_available;
                            this.version_current_ = status.Version;
                        }
                    }
                }

                Device.BeginInvokeOnMainThread (() => {
                    if (show_updowngrade) {
                        _fw_box.IsVisible = true;

                        // show_updowngrade is only true when version_available was non-null, so
                        // Item1 is present here.
                        _fw_summary.Text = version_available.Item1.Summary;
                        _fw_version.Text = String.Format(V.Catalog.GetString("Version {0}"), version_available.Item1.Code.ToString());

                        if (allow_updowngrade) {
                            _fw_warning.IsVisible = false;

                            _fw_action.IsEnabled = true;
                            _fw_action.IsVisible = true;
                        } else {
                            _fw_warning.IsVisible = true;

                            _fw_action.IsEnabled = false;
                            _fw_action.IsVisible = false;
                        }
                    } else {
                        _fw_box.IsVisible = false;
                    }
                    }
                );
            });
        }

        private void FirmwareUpgrade(object sender, EventArgs args)
        {
            // Copied to a local so the lambda keeps this version even if a later check resets the
            // field.
            Tuple<FirmwareVersion, bool> version_available = this.version_available_;
            if (version_available != null)
            {
                // Runs only after the user confirms; it reads the slot's settings at that moment
                // and replaces the confirmation page with the upgrade view.
                Action upgrade_firmware = () => {
                    BuddyBand2Settings settings = GetConfig(slot_);
                    app_.Replace(new PuffclickerFirmwareUpgradeView(slot_, settings.Description, settings.StepsEnabled, version_available.Item1, app_.PopDirect), Direction.RightToLeft);
                };
                    
                app_.Push(new PuffClickerSettings_Firmware(version_current_, version_available.Item1, app_.PopDirect, upgrade_firmware), Direction.RightToLeft);
            }
        }

        private void SetupStepsEnabled ()
        {
            // Attached before the initial state is set below, so setting IsToggled can raise
            // Toggled and write the same value back; with nothing stored the toggle is not saved.
            _enable_steps.Toggled += (object sender, ToggledEventArgs e) => {
                BuddyBand2Settings settings = app_.getDataModel().GetObjectLocalParameter<BuddyBand2Settings> (parm_name_);
                if(settings != null) { 
                    settings.StepsEnabled = _enable_steps.IsToggled;
                    app_.getDataModel().SetObjectLocalParameter<BuddyBand2Settings> (parm_name_, settings);

                }
            };

            BuddyBand2Settings current = app_.getDataModel ().GetObjectLocalParameter<BuddyBand2Settings> (parm_name_);
            if (current != null) {
                _enable_steps.IsToggled = current.StepsEnabled;
            }
        }

        private void UpdateName()
        {
            if (parm_name_ != null) {
                BuddyBand2Settings current = app_.getDataModel ().GetObjectLocalParameter<BuddyBand2Settings> (parm_name_);
                if (current != null) {
                    // Writes only while the slot is still paired (non-empty BluetoothID) and the
                    // picker has a valid selection; SelectedIndex is -1 when nothing is chosen.
                    if (!current.BluetoothID.Equals(Guid.Empty) &&
                        _batch_picker.SelectedIndex >= 0 && _batch_picker.SelectedIndex < filtered_batches.Count) {
                        current.Description = filtered_batches [_batch_picker.SelectedIndex].guid;
                        app_.getDataModel ().SetObjectLocalParameter<BuddyBand2Settings> (parm_name_, current);
                    }
                }
            }
        }

        /// <summary>
        /// Treats stored settings with an empty BluetoothID the same as none and returns null.
        /// </summary>
        private BuddyBand2Settings GetConfig(int slot)
        {
            BuddyBand2Settings res = model.GetObjectLocalParameter<BuddyBand2Settings>(LocalParameterName.PUFF_DESIRED_SETTINGS(slot));
            if (res != null) {
                if (!res.BluetoothID.Equals(Guid.Empty))
                {
                    return res;
                }
            }
            return null;
        }

        /// <summary>
        /// Without a clicker in the slot a NOT_CONNECTED status is returned; that state is not
        /// TRACKING, so UpdateFirmware never allows an update then.
        /// </summary>
        private BuddyBand2Status GetStatus(int slot)
        {
            IBuddyBand2 pb = app_.getPuffClicker(slot);
            if(pb != null) {
                return pb.GetStatus ();
            }
            return new BuddyBand2Status (BuddyBand2PublicState.NOT_CONNECTED, -1, -1, BuddyBand2RawCollectionState.NOT_COLLECTING, DateTime.MinValue);
        }
            
		private async void ForgetPUFFClicker(object sender, EventArgs args)
		{
			string message = "";
			message += "Are you sure you want to unpair this PUFFClicker?";

            // On confirmation the slot's settings are removed, its sync date reset to
            // DateTime.MinValue, and parm_name_ cleared before leaving the page.
            if (await Xamarin.Forms.Application.Current.MainPage.DisplayAlert ("Unpair this PUFFClicker?", message, "Unpair", "Cancel")) {
                this.app_.getDataModel().SetObjectLocalParameter<BuddyBand2Settings>(this.parm_name_, null);
                this.app_.getDataModel().SetDateLocalParameter(LocalParameterName.PUFF_SYNC(slot_), DateTime.MinValue);
                this.parm_name_ = null;
                app_.PopDirect ();
            }
        }

        /// <summary>
        /// Re-runs the delayed firmware check so the update box follows the clicker's battery,
        /// state and version.
        /// </summary>
        public void BB2StatusChanged()
        {
            UpdateFirmware ();
        }
	}
}
