/*
 * Reward point and medal counts as plain settable values, except PointsLeftToDonate, which is
 * derived on read: 120 earned and 45 donated give 75.
 */
namespace Miberio.Model.Entities
{
	public class Rewards
	{
		public Rewards ()
		{
		}

		public int PointsEarned {get; set;}
		public int PointsDonated {get; set;}
		public int PointsLeftToDonate {get {return PointsEarned - PointsDonated;}}
		public int PointsNeededGold {get; set;}
		public int PointsNeededSilver {get; set;}
		public int PointsNeededBronze {get; set;}
		public int PointsProgress {get; set;}
		public int MedalsGold {get; set;}
		public int MedalsSilver {get; set;}
		public int MedalsBronze {get; set;}
	}
}
