/*
 * Bit flags choosing what a find operation looks for. The Flags attribute lets values be combined
 * with bitwise OR.
 */
using System;

namespace JetBrains.MelbeTra.Psi.Search
{
	/// <summary>
	/// Summary description for SearchPattern.
	/// </summary>
	[Flags]
	public enum SearchPattern
	{
    /// <summary>
    /// Zero selects nothing, so HasFlag(FIND_NONE) is true for every value.
    /// </summary>
    FIND_NONE                         = 0,
		FIND_USAGES                       = 0x0001,
    FIND_DERIVED_CLASSES_AND_STRUCTS  = 0x0002,
    FIND_DERIVED_INTERFACES           = 0x0004,
    FIND_IMPLEMENTING_MEMBERS         = 0x0008,
    FIND_MEMBER_USAGES                = 0x0010,
    FIND_IMPLEMENTORS_USAGES          = 0x0020,
    /// <summary>
    /// Equals 0x0006, the OR of 0x0002 and 0x0004.
    /// </summary>
    FIND_DERIVED_TYPES                = FIND_DERIVED_CLASSES_AND_STRUCTS | FIND_DERIVED_INTERFACES,
    // The names the add-in's find dialogs use
    REFERENCES                        = FIND_USAGES,
    /// <summary>
    /// Each alias here shares the value of the flag it names, so testing either matches both.
    /// </summary>
    INHERITORS                        = FIND_DERIVED_CLASSES_AND_STRUCTS,
    EXTENDING_INTERFACES              = FIND_DERIVED_INTERFACES,
    MEMBERS                           = FIND_MEMBER_USAGES,
    /// <summary>
    /// Uses bit 0x0008, the same as FIND_IMPLEMENTING_MEMBERS.
    /// </summary>
    FIND_INHERITORS                   = FIND_IMPLEMENTING_MEMBERS,
    /// <summary>
    /// These three use bits of their own, above the search kinds, so they combine freely with them.
    /// </summary>
    SKIP_DERIVED                      = 0x0040,
    SKIP_TEXT_OCCURENCES              = 0x0080,
    ALLINDEXED                        = 0x0100
	}
}
