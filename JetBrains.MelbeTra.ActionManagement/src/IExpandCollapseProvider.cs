/*
 * Something that can be expanded or collapsed when asked.
 */
namespace JetBrains.MelbeTra.ActionManagement
{
	public interface IExpandCollapseProvider
	{
		void Expand();
		void Collapse();
	}
}
