using System;

namespace Miberio.Model.Enums
{
    /// <summary>
    /// Type of meal being eaten - Breakfast, Lunch etc
    /// </summary>
    public enum MealTypes
    {        
        /// <summary>
        /// Zero value meaning no meal chosen yet; the real meals start at 1.
        /// </summary>
        NotSelected,
        /// <summary>
        /// Breakfast meal
        /// </summary>
        Breakfast,
        /// <summary>
        /// Lunch meal
        /// </summary>
        Lunch,
        /// <summary>
        /// Dinner meal
        /// </summary>
        Dinner,
        /// <summary>
        /// Snack meal
        /// </summary>
        Snack,
        /// <summary>
        /// Alcoholic Drink
        /// </summary>
        AlcoholicDrink,
        /// <summary>
        /// Soft Drink
        /// </summary>
        SoftDrink
    }
}
