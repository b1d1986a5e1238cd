namespace Vernacular
{
    /// <summary>
    /// Defines the gender of a language and tells the Vernacular library
    /// how languages that support inflections should inflect their words.
    /// </summary>
    public interface ILanguageGenderProvider
    {
        /// <summary>
        /// Gets the gender of the language that the user is using.
        /// </summary>
        LanguageGender LanguageGender { get; }
    }

    /// <summary>
    /// Describes the different types of language genders.
    /// </summary>
    public enum LanguageGender
    {
        /// <summary>
        /// Indicates that the gender of the language is neutral or that 
        /// no language gender could be determined.
        /// </summary>
        Neutral = 0,

        /// <summary>
        /// Indicates that the gender of the language is masculine.
        /// </summary>
        Masculine,

        /// <summary>
        /// Indicates that the gender of the language is feminine.
        /// </summary>
        Feminine
    }
}
