using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Editor
{
	/// <summary>
	/// TOP puts the caret line at the top of the view, CENTERED in the middle.
	/// </summary>
	public enum ScrollType
	{
		TOP,CENTERED
	}
}
