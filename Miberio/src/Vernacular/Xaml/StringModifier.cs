namespace Vernacular.Xaml
{
    /// <summary>
    /// Describes how the system should apply modifications to translated XAML strings.
    /// </summary>
	public enum StringModifier
	{
		/// <summary>
		/// Tells the framework to use the localized string as-is.
		/// </summary>
		None,

		/// <summary>
		/// Tells the framework to apply a "lower case" filter to the string before displaying it.
		/// </summary>
		Lowercase,

		/// <summary>
		/// Tells the framework to apply an "uppercase" filter to the string before displaying it.
		/// </summary>
		Uppercase
	}
}
