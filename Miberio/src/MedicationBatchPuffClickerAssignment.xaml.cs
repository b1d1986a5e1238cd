/*
 * Lets the user link a PUFFClicker device slot to a medication batch, and shows which batches of
 * the same medication type already have a device. The constructor wires the buttons and the buzz
 * switch, then calls UpdateBatches. UpdateBatches finds batches of unfinished prescriptions of
 * that type whose guid is stored as the Description of some slot's desired settings, and draws one
 * column per such slot. Tapping a column calls UpdateSelected, which toggles selected_pc and may
 * buzz that device. Add writes the batch guid into the selected slot's settings, and both add and
 * skip return to the summary page through GotoMedicationDetails.
 */
using SelviTro;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicationBatchPuffClickerAssignment : ScrollView
    {
        /// <summary>
        /// Page that is asked to reload batches and show the detail view when this view is left.
        /// </summary>
        MedicationSummaryPage main_page;
        /// <summary>
        /// Its type decides which prescriptions' batches are shown, and it is the prescription
        /// reopened on leaving.
        /// </summary>
        PrescriptionObject pr_obj;
        /// <summary>
        /// Mirrors the buzz switch; it stays false when no shown device is connected, because the
        /// switch is then disabled.
        /// </summary>
        bool BuzzEnable;

        /// <summary>
        /// Device slot chosen for reassignment, or -1 for none; the add button refuses to act while
        /// it is negative.
        /// </summary>
        int selected_pc = -1;

        public MedicationBatchPuffClickerAssignment(MedicationSummaryPage _main_page, PrescriptionObject _pr_obj, Dictionary<string, object> batch_data, Guid batch_guid)
        {
            this.Resources = Theme.GetResourceDictionary();
            InitializeComponent();
            
            main_page = _main_page;
            pr_obj = _pr_obj;

            PrescriptionManager pr_manager = new PrescriptionManager();
            List<PrescriptionObject> prescriptions = pr_manager.Prescriptions;

            _add.Clicked += (sender, e) =>
            {
                _error.Text = "";
                if (selected_pc < 0)
                {
                    _error.Text = "Oops... Tap on the PUFFClicker you want to reassign first";
                    return;
                }

                DataModel data_model = CommonApp.CurrentCommonApp.getDataModel();

                //Reflect the change that this PUFFClicker now refers to the desired batch
                var desired = data_model.GetObjectLocalParameter<BuddyBand2Settings>(
                    LocalParameterName.PUFF_DESIRED_SETTINGS(selected_pc));
                // A slot with no saved desired settings is left unchanged, but navigation still
                // follows.
                if (desired != null)
                {
                    // Storing the guid here is what links the slot to the batch;
                    // DoesBatchHavePuffclicker later finds the slot by exact string equality on
                    // this value.
                    desired.Description = batch_guid.ToString();
                    data_model.SetObjectLocalParameter<BuddyBand2Settings>(
                        LocalParameterName.PUFF_DESIRED_SETTINGS(selected_pc), desired);
                }

                // The navigation action is handed to the confirmation rather than run here.
                _add.ShowConfirmation(GotoMedicationDetails());
            };

            _skip.Clicked += (sender, e) =>
            {
                // Skip changes no slot settings and only navigates back.
                _skip.ShowConfirmation(GotoMedicationDetails());
            };

            // Set before UpdateBatches runs, so that switching it on there raises Toggled and
            // copies true into BuzzEnable.
            _enable_buzz.IsToggled = false;
            _enable_buzz.Toggled += (sender, e) =>
            {
                ///Toggled rather then valuechanged becauase it persistentant
                ///wont return the orginal value when page reloaded
                BuzzEnable = _enable_buzz.IsToggled;
            };

            this._buzz_information.OnClickEvent += (sender, e) =>
            {
                this._buzz_information.IsVisible = false;
            };

            UpdateBatches(prescriptions, pr_manager, pr_obj.type);
        }


        private void UpdateBatches(List<PrescriptionObject> _pr_objs, PrescriptionManager pr_manager, string med_type )
        {
            _puffclicker_stack_outer.IsVisible = true;            

            //first count the number of batches of a puffclicker medication type assigned a puffclicker. If only one, pick it by default
            int number_of_puffclickers = 0;
            int found_slot = 0;
            // Indexed by device slot, so each found batch lands at the slot whose settings name
            // it; empty slots stay null and are skipped when drawing.
            PrescriptionBatchObject[] _puffClickerBatch = new PrescriptionBatchObject[4];
            foreach (PrescriptionObject pre in _pr_objs)
            {
                // Only unfinished prescriptions of the same medication type as pr_obj are scanned.
                if ( (pre.completed != true) && (pre.type == med_type))
                {
                    List<PrescriptionBatchObject> batches = pr_manager.Batches(pre);
                    if (batches.Count > 0)
                    {
                        foreach (PrescriptionBatchObject obj in batches)
                        {
                            //Set the batch of the found puffclicker
                            int idFoundAt = this.DoesBatchHavePuffclicker(obj.guid);
                            if (idFoundAt >= 0)
                            { 
                                _puffClickerBatch[idFoundAt] = obj;
                                number_of_puffclickers++;
                                // Keeps the last match; it only matters when exactly one device
                                // was found.
                                found_slot = idFoundAt;
                            }
                        }
                    }
                }
            }


            _new_puffclicker.Opacity = number_of_puffclickers > 1 ? 0.5 : 1;
            // With zero devices found, slot 0 is preselected, and with one, that device's slot is.
            // The new icon is then shown at full opacity. With several, the user must choose first.
            selected_pc = number_of_puffclickers > 1 ? -1 : found_slot;

            //Full UIflow flipped bulding start to finish producing a live UI
            _puffclicker_choice_flow.Children.Clear();
            // The chooser is recreated rather than updated, built from the device count and the
            // preselected slot.
            _puffclicker_choice_flow.Children.Add(
                new MedicationPuffclickerChoice(number_of_puffclickers, selected_pc));


            // One auto-height row, and each drawn slot adds a column of equal star weight (100
            // divided by the device count in integer math, e.g. 33 each for three), so the columns
            // share the width equally.
            Grid ui_batch_outter = new Grid();
            ui_batch_outter.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            int ui_slot = 0;
            // Becomes true once any drawn device reports a connected state; at the end it decides
            // the buzz switch.
            bool bruteForceWatch = false;
            //Then batch
            for (int slot = 0; slot < _puffClickerBatch.Length; slot++)
            {
                //Render paired with PUFClicker choice flow above should count left to right
                if (_puffClickerBatch[slot] != null)
                {
                    //UI width spaceing
                    ui_batch_outter.ColumnDefinitions.Add(
                        new ColumnDefinition { Width = new GridLength(100 / number_of_puffclickers, GridUnitType.Star) });

                    //Working area for a device in the batch
                    var ui_stack_inner = new StackLayout() {
                        Orientation = StackOrientation.Vertical,
                        Spacing = 0
                    };

                    //Use this to enable switch if there is an active watch near
                    var isActive = BuddyBand2Comms.connectedForState(
                        CommonApp.CurrentCommonApp.getPuffClicker(slot).GetStatus().State);

                    //Include bluetoolth state in status
                    var ui_bt_state = new Image()
                    {
                        Source = isActive ? "bluetooth_on" : "bluetooth_off",
                        HeightRequest = 25
                    };
                    // The icon reflects the device at the same slot index as the batch.
                    ui_stack_inner.Children.Add(ui_bt_state);

                    //Once any arm is connected enable use of buzz
                    bruteForceWatch = isActive || bruteForceWatch;

                    //Render batch note
                    if (_puffClickerBatch[slot].batch_note != null)
                    {
                        Label ui_note = new Label()
                        {
                            Text = _puffClickerBatch[slot].batch_note,
                            FontAttributes = FontAttributes.Bold,
                            HorizontalTextAlignment = TextAlignment.Center,
                            VerticalTextAlignment = TextAlignment.Center,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            TextColor = Theme.GetTheme().PageTextColor
                        };
                        ui_stack_inner.Children.Add(ui_note);
                    }

                    //Render batch duration
                    String displayStatus = "";
                    DateTime start = _puffClickerBatch[slot].start_date;
                    // Counts whole elapsed 24-hour periods, not calendar days: added 36 hours ago
                    // gives 1 and "Added Yesterday", while added late yesterday but only 10 hours
                    // ago gives 0 and "Added Today".
                    double days_ago = Math.Floor((DateTime.Now - start).TotalDays);
                    if (days_ago == 0)
                        displayStatus += "Added Today";
                    else if (days_ago == 1)
                        displayStatus += "Added Yesterday";
                    else
                        displayStatus += "Added " + days_ago + " Days Ago";


                    //Render batch closed
                    var batch_ends = new List<JsonItem>();
                    // Collects every completion record tied to this batch guid; Guid.Parse throws
                    // if the stored guid is not a valid guid string.
                    CommonApp.CurrentCommonApp.getDataModel().JsonDataForTrackerByRelatedToGuid(
                        "Prescription-Batch-Complete", System.Guid.Parse(_puffClickerBatch[slot].guid),
                        (DateTime datetime_entry, string value, string Id, string UnitId) => {
                        batch_ends.Add(new JsonItem() { StartDate = datetime_entry, Value = value, Guid = Id });
                        });
                    if (batch_ends.Count > 0)
                    {
                        // Only the first returned record dates the closing, and its age is counted
                        // the same way as the added age.
                        days_ago = Math.Floor((DateTime.Now - batch_ends[0].StartDate).TotalDays);
                        displayStatus += "\n";
                        if (days_ago == 0)
                            displayStatus += "Closed Today";
                        else if (days_ago == 1)
                            displayStatus += "Closed Yesterday";
                        else
                            displayStatus += "Closed " + days_ago + " Days Ago";
                    }

                    //collect status
                    Label ui_label = new Label()
                        {
                            Text = displayStatus,
                            HorizontalTextAlignment = TextAlignment.Center,
                            VerticalTextAlignment = TextAlignment.Center,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            TextColor = Theme.GetTheme().PageTextColor
                        };
                    ui_stack_inner.Children.Add(ui_label);


                    //convert inner to a clickable frame
                    var ui_frame_inner = new Activ8ClickableFrame()
                    {
                        Content = ui_stack_inner,
                        Padding = 5,
                        Margin = 1,
                        VerticalOptions = LayoutOptions.FillAndExpand
                    };
                    // These copies are taken for the closures, since the for variable is shared
                    // across iterations and would read 4 by the time a tap happens.
                    int pcslot = slot;
                    // Mirrored column index passed on to the chooser: with three devices the
                    // leftmost column gives 2 and the rightmost gives 0.
                    int uislot = number_of_puffclickers - ui_slot - 1;
                    ui_frame_inner.OnClickEvent += (sender, e) => {
                        UpdateSelected(pcslot, uislot, number_of_puffclickers);
                    };


                    //and then that into a column
                    var ui_stack_outter = new StackLayout() {
                        Children = {
                            new Image {
                                Source = ImageSource.FromFile("device_icon_puffclicker.png"),
                                HeightRequest = 50
                            },
                            ui_frame_inner
                        },
                        Margin = 0,
                        Padding = 0,
                        HorizontalOptions = LayoutOptions.Center
                    };
                    // Taps on the device icon above the frame select the same slot as clicking the
                    // frame.
                    var tapGestureRecognizer = new TapGestureRecognizer();
                    tapGestureRecognizer.Tapped += (sender, e) => {
                        UpdateSelected(pcslot, uislot, number_of_puffclickers);
                    };
                    ui_stack_outter.GestureRecognizers.Add(tapGestureRecognizer);


                    //Add to batchFlow
                    ui_batch_outter.Children.Add(ui_stack_outter, ui_slot, 0);


                    //increment UI horizonal position
                    //Helps find extra active PUFFClicker and slot should enumerate L-R and then device index R-R
                    //so the matching of devices should be straight forward for stuff on the ground
                    ui_slot++;;
                }//if
            }//for

            //Stick level at the bottom of the output
            _puffclicker_options.Children.Add(ui_batch_outter);

            //turn on watch if active
            if (bruteForceWatch)
            {
                // Raises Toggled, which sets BuzzEnable, and the switch stays usable.
                _enable_buzz.IsToggled = true;
            }
            else
            {
                // With no connected device the switch is locked, so BuzzEnable keeps its default
                // false.
                _enable_buzz.IsEnabled = false;
            }

        }

        /// <summary>
        /// Tapping the already selected slot clears the choice, and tapping any other slot makes it
        /// the choice and buzzes it when the switch is on and that device reports connected. In
        /// both cases the chooser is rebuilt, marked with the mirrored column index, or -1 after a
        /// clear.
        /// </summary>
        private void UpdateSelected(int slot, int ui_slot, int number_of_puffclickers)
        {
            int buzzThisSlot = -1;
            if (selected_pc == Convert.ToInt32(slot))
            {
                selected_pc = -1;
                // A dimmed icon goes with the cleared choice; add will refuse until a slot is
                // picked again.
                _new_puffclicker.Opacity = 0.5;
            }
            else
            {
                selected_pc = Convert.ToInt32(slot);
                _new_puffclicker.Opacity = 1;
                
                //Remember to buzz new selection off the page
                buzzThisSlot = ui_slot;
                if (this.BuzzEnable)
                {
                    // The device is looked up by the newly stored slot, not by the mirrored column
                    // index.
                    IBuddyBand2 puffclicker = CommonApp.CurrentCommonApp.getPuffClicker(this.selected_pc);
                    if (BuddyBand2Comms.connectedForState(puffclicker.GetStatus().State))
                    {
                        puffclicker.SendNotification(BuddyBand2Constants.NOTIFICATION_BuzzDevice);
                        // The hint hides itself again when clicked, as wired in the constructor.
                        this._buzz_information.IsVisible = true;
                    }
                }
            }

            //Full UIflow flipped
            _puffclicker_choice_flow.Children.Clear();
            _puffclicker_choice_flow.Children.Add(
                new MedicationPuffclickerChoice(number_of_puffclickers, buzzThisSlot));
        }

        /// <summary>
        /// Returns the first slot, counting up from 0 below Constants.PuffClickerInstances, whose
        /// desired settings Description equals the guid string, or -1; slots without saved settings
        /// are skipped. The comparison is exact, so the same guid in a different case or format
        /// would not match.
        /// </summary>
        private int DoesBatchHavePuffclicker(String batchGuid)
        {
            DataModel data_model = CommonApp.CurrentCommonApp.getDataModel();

            //Find the puffclicker id related to the batch link (like finding slot for device B)
            for (int i = 0; i < Constants.PuffClickerInstances; i++)
            {
                var desired = data_model.GetObjectLocalParameter<BuddyBand2Settings>(
                    LocalParameterName.PUFF_DESIRED_SETTINGS(i));
                if (desired != null && desired.Description == batchGuid)
                {
                    return i;
                }
            }//for

            return -1;
        }


        /// <summary>
        /// Builds the action without running it; when invoked it posts to the main thread, where
        /// the page reloads pr_obj's batches first and then shows its detail view.
        /// </summary>
        private Action GotoMedicationDetails()
        {
            return new Action(() => {
                Device.BeginInvokeOnMainThread(() => {
                    main_page.pr_manager.UpdateBatches(pr_obj);
                    main_page.MedicationSummaryDetailNew(pr_obj);
                });
            });
        }

    }
}
