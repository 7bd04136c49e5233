/*
 * Bit flags, e.g. ALWAYS_ASSIGNED | MAYBE_ACCESSED gives 9.
 */
using System;
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl
{
	[Flags]
	enum LocalVariableState 
	{ 
		ALWAYS_ASSIGNED = 1,
		MAYBE_ASSIGNED  = 2,
		
		ALWAYS_ACCESSED = 4,
		MAYBE_ACCESSED  = 8
	}
}
