/*
 * A node in a project's tree of items. It gives its parent and its children, all or filtered, and
 * its name, location and kind. It can remove or rename itself, find a child by name, create child
 * files and directories, and say whether it is still valid.
 */
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ProjectModel
{
	public interface IProjectItem: IProjectElement
	{
		IProjectItem GetParent();
		IProjectItem[] GetSubItems();
		IProjectItem[] GetFilteredSubItems(ProjectItemFilter filter);

		string Name{get;}
		string Location{get;}

		void Remove();
		ProjectItemType GetKind();
		IProjectItem GetSubItem(string name);
		void Rename(string newName);

		string GetPresentableProjectPath();

		IProjectItem CreateProjectFile(string location);
		IProjectItem CreateProjectDirectory(string Name);

		bool IsValid { get; }
	}
}
