/*
 * Callback told of a moved project item and its previous parent.
 */
namespace JetBrains.MelbeTra.ProjectModel
{
	public delegate void ItemMovedEventHandler(IProjectItem prjItemBeingMoved, IProjectItem oldParent);
}
