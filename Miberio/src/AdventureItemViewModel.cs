/*
 * Copies an Adventure and one of its teams into display properties once, in the constructor. Only
 * ProgressPercent and TeamCount are worked out each time they are read.
 */
using System;
using System.Collections.Generic;
using Miberio.Model.Entities;
using static System.Math;

namespace Miberio
{
	public class AdventureItemViewModel
	{
		public List<Team> Teams;

		public AdventureItemViewModel(Adventure adv, Team team)
		{
			Adv = adv;
			Teams = adv.Teams;

			AdventureTitle = adv.Name;
			AdventureDescription = adv.Description;
			// The cast truncates, so a length of 12.9 becomes 12.
			RouteLength = (int)adv.Length;


			TeamName = team.Name;
			TeamProgress = (int)team.Distance;
			MemberCount = team.Size;

			// The position is taken against the adventure's team list as it stands at construction
			// time.
			Position = team.GetPosition(adv.Teams);
		}

        public Adventure Adv
        {
        	get;set;
        }

		public string AdventureTitle
		{
			get; set;
		}

		public string AdventureDescription
		{
			get; set;
		}

		public int RouteLength
		{
			get;set;
		}

		public string TeamName
		{
			get; set;
		}

		public int TeamProgress
		{
			get;set;
		}

		public int MemberCount
		{
			get;set;
		}

		public int Position
        {
    		get;set;
        }

		public int ProgressPercent
		{
			get
			{
				// For example, TeamProgress 30 and RouteLength 120 gives (30 / 120) * 100 = 25.
				var progress = (int)(((float)TeamProgress / (float)RouteLength) * 100f); // (teamdistance / routelength) * 100, not below 0

				// Negative results are raised to 0, but there is no upper limit, so a team past
				// the route length shows more than 100.
				return Max(0, progress);
			}
		}

		public int TeamCount
		{
			get
			{
				// Teams can be replaced after construction (AdventureMapView swaps in a sorted
				// list), and this count follows whichever list is current.
				return Teams.Count;
			}
		}
	}
}
