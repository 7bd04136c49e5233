using System;

namespace JetBrains.MelbeTra.Psi.Search
{
	/// <summary>
	/// Summary description for SearchPattern.
	/// </summary>
	[Flags]
	public enum SearchPattern
	{
    FIND_NONE                         = 0,
		FIND_USAGES                       = 0x0001,
    FIND_DERIVED_CLASSES_AND_STRUCTS  = 0x0002,
    FIND_DERIVED_INTERFACES           = 0x0004,
    FIND_IMPLEMENTING_MEMBERS         = 0x0008,
    FIND_MEMBER_USAGES                = 0x0010,
    FIND_IMPLEMENTORS_USAGES          = 0x0020,
    /// <summary>
    /// Combined mask: (pattern &amp; FIND_DERIVED_TYPES) != 0 matches either derived kind.
    /// </summary>
    FIND_DERIVED_TYPES                = FIND_DERIVED_CLASSES_AND_STRUCTS | FIND_DERIVED_INTERFACES
	}
}
