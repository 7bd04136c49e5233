/*
 * Builds the child lists that the solution explorer shows under a project folder or a project
 * file. A folder lists its sub-items and leaves out every file that has a depends-upon item. A
 * file lists the files that depend on it. When the solution's explorer has ShowNonProjectFiles on,
 * a folder also lists the directories and files on disk that its project has no item for. One
 * walker, GetChildren, serves both Children, which collects every child, and CanHaveChildren,
 * which stops at the first one. The comparer classes at the end sort siblings with folders first
 * and then by name.
 */
using System.Collections;
using System.IO;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
namespace JetBrains.MelbeTra.SolutionExplorer
{
	public class DefaultProjectItemNodeData : ProjectItemNodeData
	{
		/// <summary>
		/// One comparer instance is shared by every node; it holds no state.
		/// </summary>
		static readonly ProjectItemComparer Comparer = new ProjectItemComparer();

		public DefaultProjectItemNodeData(TreeNodeData parent, IProjectItem projectItem)
			: base(parent, projectItem)
		{
		}

		/// <summary>
		/// With checkExistance true, the method returns true at the first child it finds and false
		/// otherwise, and never touches list, which may then be null. With checkExistance false, it
		/// adds every child to list and returns whether the list ended up non-empty.
		/// </summary>
		bool GetChildren(bool checkExistance, ArrayList list)
		{
			if (ModelElement is IProjectFolder)
			{
				foreach (IProjectItem item in ((IProjectItem)ModelElement).GetSubItems())
				{
					IProjectFile projectFile = item as IProjectFile;
					// A file that has a depends-upon item is left out of its folder's list; the
					// file branch below lists dependent files under the file they depend on.
					if (projectFile != null && DependsUponRelationship.GetDependsUponItemForItem(projectFile) != null)
						continue;
					if (checkExistance)
						return true;
					else
						list.Add(new DefaultProjectItemNodeData(this, item));
				}
			}
			else if (ModelElement is IProjectFile)
			{
				IProjectFile[] items = DependentRelationship.GetDependentFiles((IProjectFile) ModelElement);
				foreach (IProjectFile dependentProjectFile in items)
				{
					if (checkExistance)
						return true;
					else
						list.Add(new DefaultProjectItemNodeData(this, dependentProjectFile));
				}
			}
			
			// non project folders and files
			ISolution solution = ((IProjectItem) ModelElement).GetSolution();
			// Entries on disk are added only for folders, and only while this solution's explorer
			// shows non-project files.
			if (ModelElement is IProjectFolder && SolutionExplorer.GetInstance(solution).ShowNonProjectFiles)
			{
				IProject project = ((IProjectElement) ModelElement).GetProject();
				// A project's location is its file; its items stand in the directory holding it.
				string path = ModelElement is IProject ? Path.GetDirectoryName(((IProjectItem) ModelElement).Location) : ((IProjectItem) ModelElement).Location;

				// Directory.GetDirectories and GetFiles throw if the folder is missing on disk.
				// A missing folder is therefore listed as having no entries.
				foreach (string directoryPath in Directory.Exists(path) ? Directory.GetDirectories(path) : new string[0])
				{
					FileSystemPath fsPath = new FileSystemPath(directoryPath);
					// An entry on disk becomes a NonProjectItemNodeData only when the project has
					// no item at that location. For example, a folder whose a.cs is in the project
					// and whose b.txt exists only on disk gains one extra child, for b.txt.
					if (project.FindProjectItemByLocation(fsPath) == null)
					{
						if (checkExistance)
							return true;
						else
							list.Add(new NonProjectItemNodeData(this, fsPath));
					}
				}

				foreach (string filePath in Directory.Exists(path) ? Directory.GetFiles(path) : new string[0])
				{
					FileSystemPath fsPath = new FileSystemPath(filePath);
					if (project.FindProjectItemByLocation(fsPath) == null)
					{
						if (checkExistance)
							return true;
						else
							list.Add(new NonProjectItemNodeData(this, fsPath));
					}
				}
			}

			// In check mode, reaching this point means no child was found.
			if (checkExistance)
				return false;
			else
				return list.Count > 0;
		}

		public override ICollection Children
		{
			get
			{
				ArrayList list = new ArrayList();
				// Each read builds fresh node objects; the base class compares nodes by their
				// model element, so a rebuilt node equals an earlier node for the same item.
				GetChildren(false, list);
				return list;
			}
		}

		public override bool CanHaveChildren
		{
			get
			{
				// Passing null is fine: in check mode every path returns before list is used.
				return GetChildren(true, null);
			}
		}

		public override bool InitiallyExpanded
		{
			get
			{
				return false;
			}
		}

		public override IComparer ChildrenComparer
		{
			get
			{
				return Comparer;
			}
		}

		/// <summary>
		/// A project folder counts as a folder, and so does a non-project entry that is a
		/// directory; any other node counts as a file.
		/// </summary>
		internal class ProjectItemComparer: FileSystemDataComparer
		{
			public override bool IsFolder(object obj)
			{
				DefaultProjectItemNodeData dataNode = obj as DefaultProjectItemNodeData;
				if (dataNode != null)
					return (dataNode.ModelElement is IProjectFolder);

				NonProjectItemNodeData nonProjectNode = obj as NonProjectItemNodeData;
				return (nonProjectNode != null && nonProjectNode.IsDirectory);
			}
		}
	}

	/// <summary>
	/// Default sibling order is a culture-sensitive comparison of the Name strings.
	/// </summary>
	internal class BaseNodeDataComparer : IComparer
	{
		public static BaseNodeDataComparer Instance = new BaseNodeDataComparer();

		public virtual int Compare(object x, object y)
		{
			TreeNodeData dataX = (TreeNodeData) x;
			TreeNodeData dataY = (TreeNodeData) y;

			return string.Compare(dataX.Name, dataY.Name);
		}
	}

	internal abstract class FileSystemDataComparer : BaseNodeDataComparer
	{
		public abstract bool IsFolder(object x);

		public override int Compare(object x, object y)
		{
			// Example: folder "Z" against file "A" gives -1, so the folder sorts first; two
			// folders, or two files, fall through to the name comparison.
			bool folderOnLeft = IsFolder(x);
			bool folderOnRight = IsFolder(y);

			if (folderOnLeft && !folderOnRight)
				return -1;
			if (!folderOnLeft && folderOnRight)
				return 1;

			return base.Compare(x, y);
		}
	}
}
