using System;
using System.Linq.Expressions;

#if USE_NEW_REFLECTION_API
#else
#endif

namespace SQLite
{
    [Flags]
    public enum SQLiteOpenFlags
    {
        ReadOnly = 1,
        ReadWrite = 2,
        Create = 4,
        NoMutex = 0x8000,
        FullMutex = 0x10000,
        SharedCache = 0x20000,
        PrivateCache = 0x40000,
        ProtectionComplete = 0x00100000,
        ProtectionCompleteUnlessOpen = 0x00200000,
        ProtectionCompleteUntilFirstUserAuthentication = 0x00300000,
        ProtectionNone = 0x00400000
    }

    /// <summary>
    /// Options for how to create and configure a new table.
    /// </summary>
    [Flags]
    public enum CreateFlags
    {
        /// <summary>
        /// Create a table without any implicit attributes.
        /// </summary>
        None = 0,

        /// <summary>
        /// Create a rowid alias for the PrimaryKey (or if there is no PrimaryKey, alias for the most suitable column).
        /// </summary>
        ImplicitPK = 1,

        /// <summary>
        /// Create indices for unique and foreign key constraints.
        /// </summary>
        ImplicitIndex = 1 << 1, // 2

        /// <summary>
        /// Create all documented implicit attributes. (ImplicitPK | ImplicitIndex)
        /// </summary>
        AllImplicit = ImplicitPK | ImplicitIndex, // 3

        /// <summary>
        /// Create an autoincrement alias for the PrimaryKey.  
        /// </summary>
        AutoIncPK = 1 << 2, // 4

        /// <summary>
        /// Create virtual tables using the FTS3 extension.  
        /// </summary>
        FullTextSearch3 = 1 << 8, // 256

        /// <summary>
        /// Create virtual tables using the FTS4 extension.  
        /// </summary>
        FullTextSearch4 = 1 << 9 // 512
    }

    public enum NotifyTableChangedAction
    {
        Insert,
        Update,
        Delete,
    }
}
