/*
 * Shows one PUFFClicker device's state in a themed frame. Update looks up the prescription and
 * batch by the settings' Description, then fills the status text, description, remaining-dose
 * count, medication icon, Bluetooth icon and battery icon. If the manager, settings, Description,
 * prescription or batch is missing, Update returns early and leaves the view unchanged. The status
 * and description labels are only reassigned when their text differs.
 */
using System;
using System.Linq;
using System.Text;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json;

using Vernacular;

using SelviTro;

namespace Miberio
{
    public partial class PuffClickerPageDeviceView : Frame
    {
        public Activ8ClickableStackLayout clickable_stack;

        public PuffClickerPageDeviceView()
        {
            // The resources are assigned before InitializeComponent so that resource references in
            // the XAML can be found while it loads.
            Resources = Theme.GetResourceDictionary();

	        InitializeComponent();

            // Exposes the XAML-named stack to callers through a public field.
            clickable_stack = _clickable_stack;
        }

        /// <summary>
        /// With batch note "blue", the result is the type value followed by "
        /// PUFFClicker:\n'blue'". With an empty note, the quoted part is left out.
        /// </summary>
        private string GetDescription(PrescriptionObject po, PrescriptionBatchObject pbo, BuddyBand2Settings s)
        {
            if (string.IsNullOrWhiteSpace(s.Description)) return Catalog.GetString("Unknown PUFFClicker");
            if (pbo == null) return Catalog.GetString("Unknown PUFFClicker");
            if (string.IsNullOrEmpty(pbo.batch_note))
            {
                return string.Format("{0} PUFFClicker", po.type);
            }
            else
            {
                return string.Format("{0} PUFFClicker:\n'{1}'", po.type, pbo.batch_note);
            }
        }

        private int[] GetBatchDoses(PrescriptionBatchObject pbo, BuddyBand2Settings s)
        {
            // An unknown device yields {0, 0}, so Update shows "0/0 Puffs Remaining".
            if (string.IsNullOrWhiteSpace(s.Description)) return new int[2];
            if (pbo == null) return new int[2];
            return new int[2] { pbo.taken_doses.Count, pbo.total_doses };
        }

        private string GetBatteryIcon(int b)
        {
            // Maps battery levels 0 to 5 to icon files. Any other value, including the -1 that
            // Update uses for a missing status, returns null, so the battery image gets a null
            // source.
            if (b == 0) return "battery_0.png";
            if (b == 1) return "battery_1.png";
            if (b == 2) return "battery_2.png";
            if (b == 3) return "battery_3.png";
            if (b == 4) return "battery_4.png";
            if (b == 5) return "battery_5.png";
            return null;
        }

        public void Update(PrescriptionManager pr_manager, BuddyBand2Settings settings, BuddyBand2Status status)
        {
            if (pr_manager == null) return;
            if (settings == null || settings.Description == null) return;
            var pr = pr_manager.GetPrescriptionFromBatchGuid(settings.Description);
            if (pr == null) return;
            var pbo = pr_manager.GetBatchFromGuid(settings.Description);
            if (pbo == null) return;

            // A missing status is shown as the NOT_CONNECTED state.
            var st = status == null ? BuddyBand2PublicState.NOT_CONNECTED : status.State;
            var has_connection = BuddyBand2Comms.connectedForState(st);

            var batt = status == null ? -1 : status.Battery;

            string connection_st = Catalog.Format(Catalog.GetString("Status: {0}"), BuddyBand2Comms.labelForState(st));

            if (_pf_isconected.Text != connection_st) _pf_isconected.Text = connection_st;

            string desc = GetDescription(pr, pbo, settings);
            if (_pf_label.Text != desc) _pf_label.Text = desc;

            var doses = GetBatchDoses(pbo, settings);
            // For 200 total doses with 30 taken, this shows 170/200. If more doses are taken than
            // the total, the count is clamped to 0.
            var remaning = doses[1] - doses[0];
            if (remaning < 0) remaning = 0;
            _pf_remaining.Text = Catalog.Format(Catalog.GetString("{0:D}/{1:D} Puffs Remaining"), remaning, doses[1]);

            _pf_icon.Source = pr != null && pr.type == MedicationTypes.PREVENTER ? GetDefaultPreventerIcon(pr) : "reliever";

            _pf_bluetooth_icon.Source = has_connection ? "bluetooth_on" : "bluetooth_off";
            _pf_battery.Source = GetBatteryIcon(batt);
        }

        Xamarin.Forms.ImageSource GetDefaultPreventerIcon(PrescriptionObject pr_obj)
        {
            // Names are compared after ToLower, so "Seretide" and "SERETIDE" both match. Any other
            // name gets the plain preventer icon.
            if (pr_obj != null && pr_obj.name.ToLower() == "seretide") return "preventer_purple";
            else if (pr_obj != null && pr_obj.name.ToLower() == "flixotide") return "preventer_orange";
            else return "preventer";
        }

    }
}
