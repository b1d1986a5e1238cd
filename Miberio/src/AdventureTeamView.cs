/*
 * Provides a clickable row for one team in an adventure, bound to an AdventureItemViewModel built
 * from the team and the adventure. A click asks the group service for the full adventure and
 * rebuilds the view model from it when one comes back. It then opens the map page only when the
 * route has at least two waypoints.
 */
using System;
using Xamarin.Forms;
using Miberio.Controls;
using Refractored.Xam.Settings;
using Miberio.Core.Interfaces;
using Miberio.Interfaces;
using Miberio.Model.Entities;
using Miberio.ViewModels;
using System.Linq;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    public partial class AdventureTeamView : Controls.Activ8ClickableStackLayout
    {
        private readonly INavigator _nav;
        private readonly IGroupsService _groupService;
        private Team _team;
        public AdventureItemViewModel _vm;

        public AdventureTeamView(Team t, Model.Entities.Adventure a, INavigator nav, IGroupsService groupService)
        {
            _nav = nav;
            _groupService = groupService;
            _team = t;
            _vm = new AdventureItemViewModel(a, t);

            // The binding context is set before InitializeComponent, so the XAML bindings start
            // out against this view model.
            BindingContext = _vm;


            InitializeComponent();
          
        }

        public override async void OnClick(object o, EventArgs e)
        {
            var adv = await _groupService.GetFullAdventure(_vm.Adv.ID);
            if (adv != null)
            {
                _vm = new AdventureItemViewModel(adv, _team);
            }
            // A route needs two or more waypoints to draw; with fewer, the click does nothing.
            if (_vm.Adv.Route.Waypoints.Count < 2)
            {
                return; //no route to display
            }
            // The lambda passes the refreshed view model to the map view model's AdventureItem.
            await _nav.PushAsync<AdventureMapViewModel>(vm => vm.AdventureItem = _vm);
        }
    }
}
