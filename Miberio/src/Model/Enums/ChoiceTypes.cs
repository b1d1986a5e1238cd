using System;

namespace Miberio.Model.Enums
{
    /// <summary>
    /// Type of food being eaten - Drink / Eat 
    /// </summary>
    public enum ChoiceTypes
    {        
        /// <summary>
        /// Is Good for you
        /// </summary>
        Good = 1,
        /// <summary>
        /// Is Bad for you and should be avoided
        /// </summary>
        Bad = 2
    }
}
