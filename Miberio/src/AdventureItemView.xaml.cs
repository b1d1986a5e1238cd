/*
 * Shows one adventure as a list item, with one AdventureTeamView per team stacked under it. The
 * constructor stores the navigator and groups service so that each team view gets them. It sets
 * the adventure as the binding context, and that change is where the team views are built.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Miberio.Controls;
using Miberio.Model.Entities;
using Miberio.Interfaces;
using Miberio.Core.Interfaces;
using static Miberio.Constants;

namespace Miberio
{
    public partial class AdventureItemView : Controls.Activ8ClickableStackLayout
    {
        //Ones we create to display in the list view dont set the BC so cant bubble up to parent
        public Adventure Adventure;

        readonly INavigator _nav;
        readonly IGroupsService _groupService;

        public AdventureItemView(INavigator navigation, IGroupsService groupService, Adventure adv)
        {
            _nav = navigation;
            _groupService = groupService;
            Adventure = adv;

            InitializeComponent();
            // This is set after InitializeComponent, so the XAML bindings exist and
            // OnBindingContextChanged runs with Adventure already assigned.
            this.BindingContext = Adventure;
        }

        protected override void OnBindingContextChanged()
        {
            List<AdventureTeamView> teamViewList = new List<AdventureTeamView>();

            // Reads the Adventure field rather than BindingContext, so the teams always come from
            // the adventure given to the constructor.
            foreach (var t in Adventure.Teams)
            {
                var atv = new AdventureTeamView(t, Adventure, _nav, _groupService);
                teamViewList.Add(atv);
            }

            // The team views are built on the calling thread, and only the Children additions are
            // moved to the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                foreach (var atv in teamViewList)
                {
                    stkTeams.Children.Add(atv);
                }
            });

            base.OnBindingContextChanged();
        }
    }
}
