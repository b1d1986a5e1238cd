/*
 * Pairs an image action string with a meal type that is parsed from a numeric string; for example,
 * "2" becomes MealTypes value 2.
 */
using Miberio.Model.Enums;
using System;

namespace Miberio.Model.Entities
{
    public class FoodDiaryImageAction
    {
        public FoodDiaryImageAction(string imageAction, string mealType)
        {
            MealType = (MealTypes)Convert.ToInt16(mealType);
            ImageAction = imageAction;
        }

        public MealTypes MealType { get; set; }
        public string ImageAction { get; set; }
    }
}
