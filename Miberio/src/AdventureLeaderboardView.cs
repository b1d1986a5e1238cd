/*
 * Builds a leaderboard page for one adventure. When the binding context changes, it takes the
 * adventure from the view model, makes one row view per team with the farthest distance first,
 * adds those rows to the stack on the UI thread and shows the adventure name as the title.
 */
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Miberio.Controls;
using Miberio.ViewModels;
using Telerik.XamarinForms.Chart;
using Xamarin.Forms;

namespace Miberio
{
	public partial class AdventureLeaderboardView : Activ8ContentPage
	{
		private AdventureLeaderboardViewModel _vm;

		public AdventureLeaderboardView()
		{
			InitializeComponent();
		}

		protected override void OnBindingContextChanged()
		{
			_vm = BindingContext as AdventureLeaderboardViewModel;
			AddTeams();
			AdventureTitle.Text = _vm.Adventure.Name;
			base.OnBindingContextChanged();
		}

		void AddTeams()
		{
			// Highest distance comes first. OrderByDescending is stable, so teams with equal
			// distance keep their original order.
			var orderedTeams = _vm.Adventure.Teams.OrderByDescending(x => x.Distance);
			var viewList = new List<AdventureLeaderboardTeamView>();
			foreach (var team in orderedTeams)
			{
				viewList.Add(new AdventureLeaderboardTeamView(_vm.Adventure,team));
			}

		    // The row views are built off the queue, and only adding them to stkTeams is posted to
		    // the main thread.
		    Device.BeginInvokeOnMainThread(() => {
				        foreach(var view in viewList)
				        {
				         stkTeams.Children.Add(view);
				        }
			        });
		}
	}
}
