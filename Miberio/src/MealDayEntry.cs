/*
 * Data holder for one eaten meal: who ate it and when, its meal type, its ChoiceTypes status and
 * an optional image path.
 */
using System;

using Miberio.Model.Enums;

namespace Miberio
{
	public class MealDayEntry 
	{
		public MealDayEntry ()
		{
		}
		
		public int ID { get; set; }
		public int MemberID { get; set; }
		
		public DateTime DateConsumed { get; set; }

		public int MealTypeID { get; set; }
		public string MealTypeName { get; set; }

		public int MealStatusID { get; set; }
		public ChoiceTypes MealStatus { get; set; }
		
		public string ImagePath { get; set; }
	}
}
