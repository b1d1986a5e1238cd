/*
 * Holds an adventure's details, its route and teams, and a progress table keyed by team name. Both
 * constructors go through CommonInit, so the table always exists. Progress is stored apart from
 * Teams and is never checked against it.
 */
using System.Collections.Generic;
using System;

namespace Miberio.Model.Entities
{
	public class Adventure
	{
		Dictionary<string, double> _teamProgress;
		public Adventure()
		{
			CommonInit("Unknown", new AdventureRoute(), new List<Team>());
		}

		public Adventure(string name, AdventureRoute route, List<Team> teams)
		{
			CommonInit(name, route, teams);
		}

		/// <summary>
		/// Returns 0.0 for a team with no recorded progress; a null name throws from the dictionary
		/// lookup.
		/// </summary>
		public double RaceProgress(string teamName)
		{
			double result = 0.0;
			if (_teamProgress.ContainsKey(teamName))
			{
				result = _teamProgress[teamName];
			}
			return result;
		}

		/// <summary>
		/// Inserts or overwrites, so the last distance set for a name wins.
		/// </summary>
		public void SetRaceProgress(string teamName, double distance)
		{
			if (_teamProgress.ContainsKey(teamName))
			{
				_teamProgress[teamName] = distance;
			}
			else
			{
				_teamProgress.Add(teamName, distance);
			}
		}

		public string Name {get; set;}
		public string Description { get; set; }
		public AdventureRoute Route {get; set;}
		public List<Team> Teams {get; set;}
		public int ID { get; set; }
		public DateTime StartDate { get; set; }
		public double Length { get; set; } 
		public int OwnerGroupID { get; set; }
		public string OwnerName { get; set; }
		public bool Open { get; set; }

		private void CommonInit(string name, AdventureRoute route, List<Team> teams)
		{
			Name = name;
			Route = route;
			Teams = teams;
			_teamProgress = new Dictionary<string, double>();
		}

	}
}
