using System;

namespace Vernacular
{
    /// <summary>
    /// Describes the type of identifier the ResourceManager should expect
    /// when looking up localized resources.
    /// </summary>
    public enum ResourceIdType : int
    {
        /// <summary>
        /// Optionally uses the "comprehensible identifier" prefixes to 
        /// make identifiers prettier (i.e. if the identifier is "Names.Rose", the Vernacular library
        /// will search for a resource with identifier "Names.Rose" instead of just "Rose").
        /// </summary>
        [Obsolete("Comprehensible identifiers are no longer supported.")]
        ComprehensibleIdentifier = 0,

        /// <summary>
        /// Uses Base64 encoded resource identifiers. 
        /// </summary>
        Base64 = 1
    }
}
