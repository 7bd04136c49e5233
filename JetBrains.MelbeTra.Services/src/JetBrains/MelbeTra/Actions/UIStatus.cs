using System;
using JetBrains.MelbeTra;
namespace JetBrains.MelbeTra.Actions
{
	/// <summary>
	/// Flag values that can be combined, e.g. VISIBLE | ENABLED gives 12.
	/// </summary>
	[Flags]
	public enum UIStatus
	{
		NONE      = 0 ,
		INVISIBLE = 1 ,
		DISABLED  = 2 ,
		ENABLED   = 4 ,
		VISIBLE   = 8 ,
		LATCHED   = 16 ,
		UNHANDLED = 32 ,
		FORCE_ENABLE_DISABLE = 64 ,
		// The names the action classes and the add-in use for the same flags
		AVAILABLE = VISIBLE ,
		OPTIONAL  = ENABLED ,
		Invisible = INVISIBLE ,
		Enabled   = ENABLED ,
		Pressed   = LATCHED ,
		Checked   = LATCHED ,
		Unhandled = UNHANDLED ,
		ForceEnableDisable = FORCE_ENABLE_DISABLE
	}
}
