/*
 * Menu entry with editable text that may be a separator.
 */
namespace JetBrains.MelbeTra.ActionManagement
{
	public interface IMenuItem
	{
		bool IsSeparator { get; }
		string Text { get; set; }
	}
}
