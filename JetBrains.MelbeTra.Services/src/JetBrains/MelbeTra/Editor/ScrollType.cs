using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Editor
{
	/// <summary>
	/// TOP puts the caret line at the top of the view, CENTERED in the middle.
	/// </summary>
	public enum ScrollType
	{
		TOP,CENTERED,
		// The names the add-in's actions use for the same positions
		MAKE_FIRST_LINE = TOP, CENTER = CENTERED, Center = CENTERED, MoveToMiddle = CENTERED
	}
}
