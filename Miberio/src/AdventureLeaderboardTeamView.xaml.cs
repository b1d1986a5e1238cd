using System.Collections.Generic;
using Xamarin.Forms;
using Miberio.Controls;
using Miberio.Model.Entities;
using static Miberio.Constants;
using static System.String;
using System.Linq;

namespace Miberio
{
	public partial class AdventureLeaderboardTeamView : StackLayout
	{
		public AdventureItemViewModel _vm;
		
		public AdventureLeaderboardTeamView(Adventure a, Team t)
		{
			_vm = new AdventureItemViewModel(a, t);

			this.BindingContext = _vm;

			InitializeComponent();

			// The place is computed again from the same list, so it matches _vm.Position; only
			// places 1 to 3 get a background image.
			int pos = t.GetPosition(a.Teams);
			//Now we have the list lets show the an image based on the postion of the team
			if (new List<int> { 1, 2, 3 }.Contains(pos))
			{
				imgBackground.RawSource = "map_leaderboard_" + pos;
			}

		}
	}
}
