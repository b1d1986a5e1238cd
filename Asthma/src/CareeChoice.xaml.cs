/*
 * Builds a family screen that lists the primary user and each caree, each in a card with switches
 * to download or remove a caree's data and to make a user the active one. The constructor reads
 * the caree list from the shared data model, wires the page buttons, builds every card through
 * DoUpdate and subscribes for caree changes, and CareesChanged refetches the list and rebuilds.
 * Each switch handler calls into the data model to load, unload or change the default user, and
 * updates the card's own controls in place. One loading flag is shared by all caree cards, so only
 * one download can run at a time.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Vernacular;
using Miberio;
using SelviTro;
using System.Threading.Tasks;

namespace Asthma
{
    public partial class CareeChoice : AbsoluteLayout, Miberio.ICareeChangedSubscriber
    {
        /// <summary>
        /// Shared data model; all reads and writes of users, parameters and caree data go through
        /// it.
        /// </summary>
        private Miberio.DataModel model_;
        /// <summary>
        /// Snapshot of the carees; it is refreshed only in the constructor and in CareesChanged, so
        /// DoUpdate alone redraws the same list.
        /// </summary>
        private List<CareeItem> caree_list_;

        /// <summary>
        /// True while LoadData is running for any caree; MakeLoadAction checks it to refuse a
        /// second download.
        /// </summary>
        private bool loading;

        public CareeChoice()
        {
            // The theme dictionary is set before InitializeComponent so the theme resources are
            // already in place when the XAML is loaded.
            Resources = Miberio.Theme.GetResourceDictionary();
            InitializeComponent();

            model_ = Miberio.CommonApp.CurrentCommonApp.getDataModel();
            // This must run before SetUpButtons at the next steps, which reads the list's Count.
            caree_list_ = model_.GetCarees();

            // The help box is hidden if the primary user switched it off, or if any user other
            // than the primary one is active; a default user of -1 means the primary user.
            bool hide_info = model_.GetBoolLocalParameter("hide-user-switching-info", false, model_.PrimaryUser.UserId) || model_.GetDefaultUser() != -1;
            _help_box.IsVisible = !hide_info;

            SetUpButtons();
            _add_caree.Clicked += delegate
            {
                Miberio.CommonApp.CurrentCommonApp.PushDirect(new FamilyPage());
            };

            _help_switch.Toggled += delegate
            {
                _help_box.IsVisible = !_help_switch.IsToggled;
                // Stored under the primary user's id with the same key the constructor reads,
                // whichever user is active.
                model_.SetBoolLocalParameter("hide-user-switching-info", _help_switch.IsToggled, model_.PrimaryUser.UserId);
            };
            loading = false;

            DoUpdate();

            // Registers this view as a caree-change subscriber; CareesChanged is its handler.
            Miberio.MessageCenterUtils.SubscribeToCareeChanges(this);
        }

        /// <summary>
        /// Rebuilds every card from scratch: the caree container is cleared first, so calling this
        /// again never duplicates cards. Styling depends on whether each caree is the current
        /// default user.
        /// </summary>
        public void DoUpdate()
        {
            SetUpButtons();
            ShowPrimaryUser();
            _carees_outer.Children.Clear();

            foreach (var caree in this.caree_list_)
            {
                // Only the active caree's card gets bold text, a full-opacity avatar and a
                // switched-on active toggle; the others get 0.3 opacity.
                bool is_default = this.model_.GetDefaultUser() == caree.UserId;

                Miberio.Activ8ClickableFrame caree_frame = new Miberio.Activ8ClickableFrame
                {
                    Margin = new Thickness(0, 0, 0, 5)
                };

                Label nickname_lbl = new Label()
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.End,
                    Text = caree.GetNickname("Caree"),
                    TextColor = Miberio.Theme.GetTheme().PageHeaderTextColor,
                    FontSize = 18,
                    FontAttributes = is_default ? FontAttributes.Bold : FontAttributes.None
                };

                Image caree_image = new Image()
                {
                    Source = caree.GetAvatar() ?? "no_avatar",
                    Opacity = is_default ? 1.0 : 0.3,
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                Label caree_name = new Label()
                {
                    Text = caree.GetFullName("Caree"),
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Miberio.Theme.GetTheme().PageTextColor,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    HorizontalTextAlignment = TextAlignment.End,
                    FontSize = 16,
                    FontAttributes = is_default ? FontAttributes.Bold : FontAttributes.None
                };

                // The download switch starts locked for the active caree, so its data cannot be
                // removed while it is in use.
                Switch load_toggle = new Switch()
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    IsToggled = caree.DataLoaded ? true : false,
                    IsEnabled = !is_default
                };

                // A caree can be made active only once its data is on the device.
                Switch make_active_toggle = new Switch()
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    IsToggled = is_default ? true : false,

                    IsEnabled = caree.DataLoaded
                };

                Label load_data_lbl = new Label()
                {
                    Text = caree.DataLoaded ? Catalog.GetString("Remove data from device") : Catalog.GetString("Download data to device"),
                    TextColor = Miberio.Theme.GetTheme().PageTextColor,
                    FontSize = 16,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Start
                };

                Label make_active_lbl = new Label()
                {
                    Text = is_default ? Catalog.GetString("Current Active User") : Catalog.GetString("Make active"),
                    FontAttributes = is_default ? FontAttributes.Bold : FontAttributes.None,
                    TextColor = Miberio.Theme.GetTheme().PageTextColor,
                    FontSize = 16,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Start
                };

                Grid grid = new Grid { Padding = 15 };

                // Rows
                grid.RowDefinitions.Add(new RowDefinition { Height = 30 });
                grid.RowDefinitions.Add(new RowDefinition { Height = 30 });
                // The two star rows share the space left after the two fixed 30-unit header rows.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1.5, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1.5, GridUnitType.Star) });


                // Columns
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                // Children.Add takes left, right, top and bottom with exclusive ends, so (1, 3, 0,
                // 1) spans columns 1–2 of row 0 while the avatar at (0, 1, 0, 2) fills column 0
                // across both header rows.
                grid.Children.Add(nickname_lbl, 1, 3, 0, 1);
                grid.Children.Add(caree_name, 1, 3, 1, 2);
                grid.Children.Add(caree_image, 0, 1, 0, 2);

                grid.Children.Add(load_data_lbl, 0, 2, 2, 3);
                grid.Children.Add(load_toggle, 2, 3, 2, 3);

                grid.Children.Add(make_active_lbl, 0, 2, 3, 4);
                grid.Children.Add(make_active_toggle, 2, 3, 3, 4);

                // Fires on any change of the switch, turning it on or off; MakeDefAction decides
                // from the model which way to switch.
                make_active_toggle.Toggled += delegate
                {
                    MakeDefAction(caree);

                    load_data_lbl.TextColor = Miberio.Theme.GetTheme().PageTextColor;
                };

                // If this is turned on while another caree is loading, MakeLoadAction sets it back
                // to false, which raises Toggled once more; that second pass finds nothing to
                // change, so it ends there.
                load_toggle.Toggled += delegate
                {
                    MakeLoadAction(caree, load_toggle, make_active_toggle, make_active_lbl);

                    // MakeLoadAction branches on the DataLoaded value. LoadData and UnloadData
                    // update DataLoaded once their work has finished, and the label follows the
                    // switch.
                    load_data_lbl.Text = load_toggle.IsToggled ? Catalog.GetString("Remove data from device") : Catalog.GetString("Download data to device");
                };

                // These repeat the rules of the initializers above: active needs loaded data, and
                // an active caree cannot be unloaded.
                make_active_toggle.IsEnabled = load_toggle.IsToggled;
                load_toggle.IsEnabled = !make_active_toggle.IsToggled;

                caree_frame.Content = grid;

                _carees_outer.Children.Add(
                    caree_frame);
            }
        }

        /// <summary>
        /// Refetches the carees from the model before redrawing, unlike a direct DoUpdate call.
        /// </summary>
        public void CareesChanged()
        {
            this.caree_list_ = this.model_.GetCarees();
            this.DoUpdate();
        }

        /// <summary>
        /// Rebuilds the primary user's card; the primary user counts as active whenever the default
        /// user is zero or negative.
        /// </summary>
        public void ShowPrimaryUser()
        {
            _carer_outer.Children.Clear();

            bool is_default = model_.GetDefaultUser() <= 0;

            Miberio.Activ8ClickableFrame user_frame = new Miberio.Activ8ClickableFrame
            {
                Margin = new Thickness(0, 0, 0, 0)
            };

            Image user_image = new Image()
            {
                Source = model_.GetAvatar(model_.PrimaryUser.UserId),
                Opacity = is_default ? 1.0 : 0.3,
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Label caree_name = new Label()
            {
                Text = model_.GetParameter("user-first-name", "Primary User", model_.PrimaryUser.UserId),
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Miberio.Theme.GetTheme().PageTextColor,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                FontSize = 16,
                FontAttributes = is_default ? FontAttributes.Bold : FontAttributes.None
            };

            // Enabled only while a caree is active, so this switch can only be turned on, never
            // off.
            Switch make_active_toggle = new Switch()
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                IsToggled = is_default,
                IsEnabled = !is_default
            };

            Label make_active_lbl = new Label()
            {
                Text = is_default ? Catalog.GetString("Current Active User") : Catalog.GetString("Make active"),
                FontAttributes = is_default ? FontAttributes.Bold : FontAttributes.None,
                TextColor = Miberio.Theme.GetTheme().PageTextColor,
                FontSize = 16,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start
            };

            Label name_lbl = new Label()
            {
                Text = model_.GetParameter("user-nickname", "Primary User", model_.PrimaryUser.UserId),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End,
                TextColor = Miberio.Theme.GetTheme().PageHeaderTextColor,
                FontSize = 18,
                FontAttributes = is_default ? FontAttributes.Bold : FontAttributes.None
            };

            Grid grid = new Grid { Padding = 15 };

            // Rows
            grid.RowDefinitions.Add(new RowDefinition { Height = 30 });
            grid.RowDefinitions.Add(new RowDefinition { Height = 30 });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });


            // Columns
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            grid.Children.Add(name_lbl, 1, 3, 0, 1);
            grid.Children.Add(user_image, 0, 1, 0, 2);
            grid.Children.Add(caree_name, 1, 3, 1, 2);


            // Three rows here: the action row has Auto height instead of the star rows used on
            // caree cards.
            grid.Children.Add(make_active_toggle, 2, 3, 2, 3);
            grid.Children.Add(make_active_lbl, 0, 2, 2, 3);
            user_frame.Content = grid;
            _carer_outer.Children.Add(
                user_frame);

            // Attached after IsToggled was set in the initializer, so building the card does not
            // trigger a switch.
            make_active_toggle.Toggled += MakePrimaryAction;
        }

        /// <summary>
        /// The info text is set every time, but the switch back and the theme reapply happen only
        /// while a caree (a positive id) is active.
        /// </summary>
        private void MakePrimaryAction(object arg1, EventArgs e)
        {
            _switching_infobox_lbl.Text = String.Format("Switching back to {0}", this.model_.GetParameter("user-nickname", "Primary User", this.model_.PrimaryUser.UserId));

            if (this.model_.GetDefaultUser() > 0)
            {
                this._switching_infobox.IsVisible = true;
                this.model_.SetNumericLocalParameter("active-user", -1, this.model_.PrimaryUser.UserId);
                this.model_.SetDefaultUser(-1, true);
                Miberio.Theme.SetTheme(Miberio.Theme.GetTheme());
            }
        }

        /// <summary>
        /// Three cases: not loaded and no download running starts LoadData; loaded data is removed;
        /// not loaded while another caree is downloading resets the switch to off. Being async
        /// void, it returns to the Toggled handler at the first await.
        /// </summary>
        private async void MakeLoadAction(CareeItem c, Switch _load_toggle, Switch _make_active_toggle, Label _label)
        {
            if (!c.DataLoaded && !loading)
                await LoadData(c, _load_toggle, _make_active_toggle, _label);
            else if (c.DataLoaded)
                UnloadData(c, _make_active_toggle, _label);
            else
                _load_toggle.IsToggled = false;
        }

        /// <summary>
        /// Toggling the active switch either makes this caree the default user or, if it already
        /// is, hands control back to the primary user (-1). A caree without loaded data is ignored.
        /// </summary>
        private void MakeDefAction(CareeItem c)
        {
            if (c.DataLoaded)
            {
                if (this.model_.GetDefaultUser() != c.UserId)
                {
                    this._switching_infobox_lbl.Text = String.Format("Switching to {0}", this.model_.GetParameter("user-nickname", "Caree", c.UserId));
                    this._switching_infobox.IsVisible = true;

                    this.model_.SetNumericLocalParameter("active-user", c.UserId, -1);
                    this.model_.SetDefaultUser(c.UserId, true);
                }
                else
                {
                    // Turning off the current caree's switch takes the same path as
                    // MakePrimaryAction: reset to -1 and reapply the theme.
                    this.model_.SetNumericLocalParameter("active-user", -1, this.model_.PrimaryUser.UserId);
                    this.model_.SetDefaultUser(-1, true);
                    
                    Miberio.Theme.SetTheme(Miberio.Theme.GetTheme());
                }

            }
        }

        /// <summary>
        /// The switch passed here is the make-active one: with the data gone, the caree cannot be
        /// made active until it is downloaded again. The download switch stays enabled for that.
        /// </summary>
        private void UnloadData(CareeItem c, Switch _toggle, Label _label)
        {
            this.model_.UnloadAuxilliaryUser(c.UserId);
            c.DataLoaded = false;

            _toggle.IsEnabled = false;
            _label.TextColor = Miberio.Theme.GetTheme().PageTextColor;
        }

        /// <summary>
        /// Marks a download as running, locks this card's download switch and shows the info box,
        /// then awaits RawLoad with a progress callback. The outcome decides which switches are
        /// re-enabled.
        /// </summary>
        private async Task LoadData(CareeItem c, Switch _load_toggle, Switch _make_active_toggle, Label _label)
        {
            loading = true;
            _load_toggle.IsEnabled = false;
            _infolabel.Text = "";
            _infobox.IsVisible = true;
            
            var app = Miberio.CommonApp.CurrentCommonApp;
            // The callback may be called off the UI thread, so all label updates are posted to the
            // main thread.
            Action<int, int, string> progress = (stage, stages, tracker) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    app.Log("Switching user, loading: {0}", tracker);

                    // A tracker with a built-in metadata entry is shown by its translated label
                    // instead of its raw id.
                    var meta = Miberio.MetaData.find_builtin(tracker);
                    if (meta != null)
                    {
                        tracker = Catalog.GetString(meta.Label);
                    }
                    // With a stage count the label shows a percentage: stage 3 of 8 gives 3 / 8 ×
                    // 100 = 37.5, truncated to "37%". The check also keeps zero stages from
                    // dividing by zero, and the tracker text is shown only then.
                    if (stages > 0)
                    {
                        int.TryParse(Convert.ToString(stage), out int stage_integer);
                        int.TryParse(Convert.ToString(stages), out int stages_integer);

                        string percentage = Convert.ToString((int)((double)stage_integer / (double)stages_integer * 100));

                        _infolabel.FontSize = 23;
                        _infolabel.Text = percentage + "%";

                    }
                    else
                    {
                        _infolabel.Text = tracker;
                    }
                });
            };

            // On failure the info box stays open with the last progress text, and both switches
            // for this caree are disabled. The loading flag is reset in both cases.
            if (!await this.model_.RawLoad(c.UserId, progress))
            {
                loading = false;
                _infobox.IsVisible = true;
                _load_toggle.IsEnabled = false;
                _make_active_toggle.IsEnabled = false;
                _label.TextColor = Miberio.Theme.GetTheme().PageTextColor;
            }
            else
            {
                // On success both switches are enabled, so the data can now be removed or the
                // caree made active.
                loading = false;
                c.DataLoaded = true;
                _infobox.IsVisible = false;
                _load_toggle.IsEnabled = true;
                _make_active_toggle.IsEnabled = true;
                _label.TextColor = Miberio.Theme.GetTheme().PageTextColor;
            }
        }

        /// <summary>
        /// Switches the page between its empty state and its manage state based on whether any
        /// caree exists.
        /// </summary>
        private void SetUpButtons()
        {
            if (this.caree_list_.Count != 0)
            {
                _no_carees.IsVisible = false;
                _add_caree.Text = "Add / Remove Caree";
                _manage_family_lbl.Text = "Add a new Caree to manage their condition via Asthma⁺me, or remove existing users that you no longer care for.";
            }
            else
            {
                _no_carees.IsVisible = true;
                _add_caree.Text = "Add first Caree";
                _manage_family_lbl.Text = "Add your first Caree to manage their condition via Asthma⁺me.";
            }
        }

        public string Title
        {
            get { return Catalog.GetString("Family"); }
        }

        /// <summary>
        /// Each read returns a new delegate that opens the family help page; the title is formatted
        /// first and then passed to Catalog.GetString, so the lookup uses the combined text.
        /// </summary>
        public Action HelpAction
        {
            get
            {
                return delegate
                {
                    Miberio.CommonApp.CurrentCommonApp.PushDirect(
                        Miberio.WebFactory.MakeWebPage("help/#/asthma/family", Catalog.GetString(string.Format("{0} Help", Title)))
                        );
                };
            }
        }
    }
}
