/*
 * Declares the profile fields a user can edit. Each is a subclass of a generic editor, given a
 * parameter key plus either a translated label, a pair of parallel code and label arrays, or two
 * strings. Hospital and free-text fields use StringParameterEditor. Gender, pronoun and ethnicity
 * pick lists use ChoiceParameterEditor. The ethnicity question is split into a category editor and
 * five detail editors that share one key. Labels go through Vernacular.Catalog.GetString for
 * translation. Codes are short strings listed in the same order as their labels.
 */
using System;
using System.Text;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


using Xamarin.Forms;

namespace Miberio
{
    //user-hospital-name
    public class Hospital_NameEditor : StringParameterEditor
    {
        public Hospital_NameEditor() : base("user-hospital-name", Vernacular.Catalog.GetString("Hospital name"), null)
        {
        }

        /// <summary>
        /// Null or empty input becomes null. Any other string, including one made only of spaces,
        /// is returned unchanged.
        /// </summary>
        public override string Validate(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return null;
            }

            return value;
        }
    }

    //user-hospital-num
    public class Hospital_NumberEditor : StringParameterEditor
    {
        public Hospital_NumberEditor() : base("user-hospital-num", Vernacular.Catalog.GetString("Hospital number"), null)
        {
        }

        /// <summary>
        /// Same rule as the hospital name: an empty value maps to null, and anything else passes
        /// through as typed.
        /// </summary>
        public override string Validate(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return null;
            }

            return value;
        }
    }

    public class NonbioGenderEditor : ChoiceParameterEditor
    {
        /// <summary>
        /// Codes pair with labels by position: "-" is Prefer not to say, "M" Male, "F" Female, "X"
        /// Non-Binary and "O" Custom.
        /// </summary>
        public NonbioGenderEditor() : base("user-nonbio-gender", new string[] { "-", "M", "F", "X", "O" }, new string[] { Vernacular.Catalog.GetString("Prefer not to say", "Prefer not to say"), Vernacular.Catalog.GetString("Male", "Male gender"), Vernacular.Catalog.GetString("Female", "Female gender"), Vernacular.Catalog.GetString("Non-Binary", "Non-Binary gender"), Vernacular.Catalog.GetString("Custom", "Custom gender") })
        {
        }
    }

    public class EthnicityCategoryEditor : ChoiceParameterEditor
    {
        /// <summary>
        /// Category letters match the first letter of the detail codes. For example, "A" goes with
        /// A1 to A5 in EthnicityAsianEditor.
        /// </summary>
        public EthnicityCategoryEditor() : base("user-ethnicity-category", new string[] { "-", "W", "M", "A", "B", "O" }, new string[] { Vernacular.Catalog.GetString("Prefer not to say", "Prefer not to say"), Vernacular.Catalog.GetString("White", "White"), Vernacular.Catalog.GetString("Mutiple", "Mutiple"), Vernacular.Catalog.GetString("Asian", "Asian"), Vernacular.Catalog.GetString("Black", "Black"), Vernacular.Catalog.GetString("Other", "Other") })
        {
        }

        //this is a hack - but simple
        //if the user choses 'prefer not to say' there's no need to worry about their ethnicity detail
        //so we reset it, if the can 'prefer not to say' they won't be presented with subitems
        public void ForceUpdate()
        {
            // The selection is read through the base class. Only the "-" choice resets
            // user-ethnicity. Any other category leaves the earlier detail value as it was, even
            // if that value came from a different category.
            DataModel dataModel = CommonApp.CurrentCommonApp.getDataModel();

            if (GetSelectedValue() == "-")
            {
                dataModel.SetParameter("user-ethnicity", "-");
            }
        }
    }

    public class EthnicityWhiteEditor : ChoiceParameterEditor
    {
        /// <summary>
        /// All detail editors write the same user-ethnicity key, so only one detail value is kept
        /// at a time. Each code carries its category letter, here W1 to W4.
        /// </summary>
        public EthnicityWhiteEditor() : base("user-ethnicity", new string[] { "W1", "W2", "W3", "W4" }, new string[] { Vernacular.Catalog.GetString("English / Welsh / Scottish / Northern Irish / British", "English / Welsh / Scottish / Northern Irish / British"), Vernacular.Catalog.GetString("Irish", "Irish"), Vernacular.Catalog.GetString("Gypsy or Irish Traveller", "Gypsy or Irish Traveller"), Vernacular.Catalog.GetString("Any other White background", "Any other White background") })
        {
        }
    }

    public class EthnicityMutipleEditor : ChoiceParameterEditor
    {
        public EthnicityMutipleEditor() : base("user-ethnicity", new string[] { "M1", "M2", "M3", "M4" }, new string[] { Vernacular.Catalog.GetString("White and Black Caribbean", "White and Black Caribbean"), Vernacular.Catalog.GetString("White and Black African", "White and Black African"), Vernacular.Catalog.GetString("White and Asian", "White and Asian"), Vernacular.Catalog.GetString("Any other Mixed / Multiple ethnic background", "Any other Mixed / Multiple ethnic background") })
        {
        }
    }

    public class EthnicityAsianEditor : ChoiceParameterEditor
    {
        public EthnicityAsianEditor() : base("user-ethnicity", new string[] { "A1", "A2", "A3", "A4", "A5" }, new string[] { Vernacular.Catalog.GetString("Indian", "Indian"), Vernacular.Catalog.GetString("Pakistani", "Pakistani"), Vernacular.Catalog.GetString("Bangladeshi", "Bangladeshi"), Vernacular.Catalog.GetString("Chinese", "Chinese"), Vernacular.Catalog.GetString("Any other Asian background", "Any other Asian background") })
        {
        }
    }

    public class EthnicityBlackEditor : ChoiceParameterEditor
    {
        /// <summary>
        /// Three Black-category codes, B1 to B3, paired by position with their labels.
        /// </summary>
        public EthnicityBlackEditor() : base("user-ethnicity", new string[] { "B1", "B2", "B3" }, new string[] { Vernacular.Catalog.GetString("African", "African"), Vernacular.Catalog.GetString("Caribbean", "Caribbean"), Vernacular.Catalog.GetString("Any other Black / African / Caribbean background", "Any other Black / African / Caribbean background") })
        {
        }
    }

    public class EthnicityOtherEditor : ChoiceParameterEditor
    {
        /// <summary>
        /// Two Other-category codes: O1 for Arab and O2 for any other group.
        /// </summary>
        public EthnicityOtherEditor() : base("user-ethnicity", new string[] { "O1", "O2" }, new string[] { Vernacular.Catalog.GetString("Arab", "Arab"), Vernacular.Catalog.GetString("Any other ethnic group", "Any other ethnic group") })
        {
        }
    }

    public class NonbioGenderCustomEditor : StringParameterEditor
    {
        /// <summary>
        /// Free-text field under its own key, separate from the user-nonbio-gender choice code.
        /// </summary>
        public NonbioGenderCustomEditor() : base("user-nonbio-gender-custom", Vernacular.Catalog.GetString("Custom gender"), null)
        {
        }
    }

    public class PronounCustomEditor : StringParameterEditor
    {
        public PronounCustomEditor() : base("user-pronouns-custom", Vernacular.Catalog.GetString("Custom pronouns"), null)
        {
        }
    }

    public class PronounEditor : ChoiceParameterEditor
    {
        /// <summary>
        /// Uses the same code letters as the gender list, but with pronoun labels. Here "O" means
        /// custom pronouns, entered through PronounCustomEditor's user-pronouns-custom key.
        /// </summary>
        public PronounEditor() : base("user-pronouns", new string[] { "-", "M", "F", "X", "O" }, new string[] { Vernacular.Catalog.GetString("Prefer not to say", "Prefer not to say"), Vernacular.Catalog.GetString("He/Him/His", "He/Him/His pronouns"), Vernacular.Catalog.GetString("She/Her/Hers", "She/Her/Hers pronouns"), Vernacular.Catalog.GetString("They/Them/Their", "They/Them/Their pronouns"), Vernacular.Catalog.GetString("Custom", "Custom pronouns") })
        {
        }
    }
    public class SkipPedometerInfoEditor : BoolLocalParameterEditor
    {
        /// <summary>
        /// Each pedometer flag passes its key along with the strings "yes" and "no" to the boolean
        /// editor base.
        /// </summary>
        public SkipPedometerInfoEditor() : base("phone-pedometer-skip-info", "yes", "no")
        {
        }
    }

    public class SkipPedometerChecksEditor : BoolLocalParameterEditor
    {
        public SkipPedometerChecksEditor() : base("phone-pedometer-skip-check", "yes", "no")
        {
        }
    }
}
