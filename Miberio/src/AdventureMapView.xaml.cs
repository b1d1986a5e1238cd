/*
 * Runs the map page for one adventure. Two groups of buttons switch the map type and the camera
 * focus (whole route or the user's team). The cog shows or hides the button panel, and taps or
 * moves on the map hide it through MessagingCenter messages. Once an AdventureMapViewModel arrives
 * as the binding context, the page rebinds to its AdventureItem, sorts the teams and passes the
 * adventure and team name to the map control. The fab opens the leaderboard. The lifecycle methods
 * only increment counters on the map control.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Miberio.Controls;
using static Miberio.Constants;
using Miberio.ViewModels;
using Miberio.Core.Interfaces;
using System.Linq;

namespace Miberio
{
    public partial class AdventureMapView : Activ8ContentPage
    {
        AdventureMapViewModel _vm;
        INavigator _nav;

        public AdventureMapView(INavigator nav)
        {
            _nav = nav;

            //Create XAML components
            InitializeComponent();
            // MapControl points at the XAML map, so it can only be set after InitializeComponent.
            MapControl = mapView;

            //Default View
            btnMap.RenderOn();
            btnOverview.RenderOn();

            //State management
            btnMap.ClickAction = (action, args) =>
            {
                // Each map type button turns itself on and the other two off, so only one of the
                // three is shown as selected.
                mapView.MapType = MapType.Normal;
                btnMap.RenderOn();
                btnSatellite.RenderOff();
                btnTerrain.RenderOff();
            };

            btnSatellite.ClickAction = (action, args) =>
            {
                mapView.MapType = MapType.Satellite;
                btnSatellite.RenderOn();
                btnMap.RenderOff();
                btnTerrain.RenderOff();
            };

            btnTerrain.ClickAction = (action, args) =>
            {
                mapView.MapType = MapType.Terrain;
                btnTerrain.RenderOn();
                btnSatellite.RenderOff();
                btnMap.RenderOff();
            };

            btnOverview.ClickAction = (args, action) =>
            {
                // Overview and ShowGroup toggle each other, and both close the settings panel
                // first.
                HideMapSettings();
                btnOverview.RenderOn();
                btnShowGroup.RenderOff();
                MapControl.ZoomToRoute();
            };

            btnShowGroup.ClickAction = (args, action) =>
            {
                HideMapSettings();
                btnShowGroup.RenderOn();
                btnOverview.RenderOff();

                //Invoke timer cause this crashes if it is run to soon, why??
                Device.StartTimer(TimeSpan.FromSeconds(0.2), () =>
                {
                    MapControl.ZoomToTeam();
                    // Returning false makes the timer fire once rather than repeat.
                    return false;
                });
            };

            //Map fab button
            clkMyTeam.ClickAction = ShowLeaderboard;

            //settings cog
            imgSettings.ClickAction = (string action, string[] args) =>
            {
                grdMapButtons.IsVisible = !grdMapButtons.IsVisible;
            };

            //Hide the map button panel when the map is clicked
            MessagingCenter.Subscribe<CustomMapControl>(this, Messages.MapClicked, (CustomMapControl sender) =>
            {
                HideMapSettings();
            });

            //Hide the map button panel when the map is moving
            MessagingCenter.Subscribe<CustomMapControl>(this, Messages.MapMoved, (CustomMapControl sender) =>
            {
                HideMapSettings();
            });
        }

        public CustomMapControl MapControl
        {
            get; set;
        }

        void HideMapSettings()
        {
            if (grdMapButtons.IsVisible)
                grdMapButtons.IsVisible = false;
        }

        void ShowLeaderboard(string action, string[] args)
        {
            // Depends on _vm, which is set only after an AdventureMapViewModel has been bound, so
            // a tap before that finds it null.
            _nav.PushAsync<AdventureLeaderboardViewModel>((vm) =>
            {
                vm.Adventure = _vm.AdventureItem.Adv;
            });
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Setting BindingContext to AdventureItem below runs this method again, but that
            // object fails this type check, so the block runs once for each view model.
            if (BindingContext is AdventureMapViewModel)
            {
                _vm = BindingContext as AdventureMapViewModel;
                this.BindingContext = _vm.AdventureItem;

                //Order the teams by distance from finish
                _vm.AdventureItem.Teams = _vm.AdventureItem.Teams.OrderByDescending(x => x.Distance).ToList();

                // The adventure and team name go to the map control only after sorting, so it
                // receives the reordered team list.
                MapControl.MapAdventure = _vm.AdventureItem.Adv;
                MapControl.MyTeamName = _vm.AdventureItem.TeamName;

                //Now we have the list lets show the an image based on the postion of the team
                string imageUrl = "map_my_group";
                // Positions 1 to 3 get a suffix, so position 2 gives "map_my_group_2", while
                // position 5 keeps "map_my_group".
                if (new List<int> { 1, 2, 3 }.Contains(_vm.AdventureItem.Position))
                {
                    imageUrl += "_" + _vm.AdventureItem.Position;
                }
                imgTeamMarker.RawSource = imageUrl;
            }
        }

        public void OnPause()
        {
            // Each lifecycle method only increments the matching counter on the map control, and
            // how those counts are acted on is left to that control.
            MapControl.Paused++;
        }

        public void OnResume()
        {
            MapControl.Resumed++;
        }

        public void OnLowMemory()
        {
            MapControl.LowMemory++;
        }

        public void OnDestroy()
        {
            MapControl.Destroyed++;
        }

        public void OnSaveInstanceState()
        {
            MapControl.Saved++;
        }

        public void OnCreated()
        {
            MapControl.Created++;
        }
    }
}
