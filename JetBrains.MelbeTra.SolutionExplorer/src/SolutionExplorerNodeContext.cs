/*
 * Context objects that describe one solution explorer node; SolutionExplorer.GetContext builds
 * them. The base class carries a NodeType. Each subclass fixes that type in its constructor and
 * adds its own payload: a model element; a disk path with a directory flag and the enclosing
 * project; or the project that a References node belongs to. Callers can read NodeType to pick the
 * subclass before casting.
 */
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
namespace JetBrains.MelbeTra.SolutionExplorer
{
	public class SolutionExplorerNodeContext
	{
		NodeType myNodeType;

		public SolutionExplorerNodeContext(NodeType nodeType)
		{
			myNodeType = nodeType;
		}

		public NodeType NodeType
		{
			get
			{
				return myNodeType;
			}
		}
	}


	public class ProjectModelElementNodeContext : SolutionExplorerNodeContext
	{
		IProjectModelElement myElement;

		public ProjectModelElementNodeContext(IProjectModelElement element)
			: base(NodeType.PROJECT_MODEL_ELEMENT)
		{
			myElement = element;
		}

		public IProjectModelElement Element
		{
			get
			{
				return myElement;
			}
		}
	}


	public class NonProjectNodeContext : SolutionExplorerNodeContext
	{
		bool myIsDirectory;
		FileSystemPath myPath;
		/// <summary>
		/// Null when no project node encloses the non-project entry.
		/// </summary>
		IProject myProject;

		public NonProjectNodeContext(bool isDirectory, FileSystemPath path, IProject project)
			: base(NodeType.NON_PROJECT_ELEMENT)
		{
			myIsDirectory = isDirectory;
			myPath = path;
			myProject = project;
		}

		public bool IsDirectory
		{
			get
			{
				return myIsDirectory;
			}
		}

		public FileSystemPath Path
		{
			get
			{
				return myPath;
			}
		}
		
		public IProject Project
		{
			get
			{
				return myProject;
			}
		}
	}


	public class ProjectReferencesNodeContext : SolutionExplorerNodeContext
	{
		IProject myProject;

		public ProjectReferencesNodeContext(IProject project)
			: base(NodeType.PROJECT_REFERENCES)
		{
			myProject = project;
		}

		public IProject Project
		{
			get
			{
				return myProject;
			}
		}
	}
}
