/*
 * Owns the solution explorer for one solution. AfterSolutionOpened builds the tree structure, the
 * control, the presenter and the AbstractTreeBuilder, docks a tool window when a UI is present,
 * and subscribes to ChangeManager; BeforeSolutionClosed takes this apart again. OnChanged rebuilds
 * the whole tree when the project model changes, when the file system changes while non-project
 * files are shown, or when version-control status changes. A set of watched project directories is
 * kept up to date with FileSystemTracker as projects come and go. GetContext turns node data into
 * the context objects that describe a node.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Vcs.SCI;
using JetBrains.MelbeTra.WindowManagement;
using IComponentContainer=JetBrains.MelbeTra.Component.IComponentContainer;
using Point=System.Drawing.Point;
using Size=System.Drawing.Size;
namespace JetBrains.MelbeTra.SolutionExplorer
{
	[SolutionComponentImplementation]
	[SolutionComponentInterface(Component.ProgramConfigurations.HOST_SOLUTION)]
	public class SolutionExplorer : ISolutionComponent
	{
		readonly ISolution mySolution;
		public static SolutionExplorer GetInstance(ISolution solution)
		{
			return (SolutionExplorer) solution.GetComponent(typeof(SolutionExplorer));
		}

		/// <summary>
		/// True only between AfterSolutionOpened and BeforeSolutionClosed.
		/// </summary>
		bool myValid = false;
		public bool Valid
		{
			get
			{
				return myValid;
			}
		}

		/// <summary>
		/// Registered add-ons; an assertion rejects adding the same add-on twice.
		/// </summary>
		ArrayList myAddOns = new ArrayList();
		SolutionTreeStructure myStructure = null;
		SolutionExplorerControl myExplorer = null;
		AbstractTreeBuilder myTreeBuilder = null;
		SolutionTreePresenter myPresenter = null;

		/// <summary>
		/// Directories currently advised to FileSystemTracker; the set keeps each directory from
		/// being advised or unadvised twice.
		/// </summary>
		HashSet myDirectoryListeners = new HashSet();

		bool myShowNonProjectFiles = false;

		ToolContent myToolContent = null;

		public SolutionExplorer(ISolution solution)
		{
			mySolution = solution;
		}

		/// <summary>
		/// A null node rebuilds the whole tree; any other node updates only its subtree. Both need
		/// myTreeBuilder, which exists only while the solution is open.
		/// </summary>
		public void UpdateTree(IAbstractTreeNode rootNode)
		{
			if (rootNode == null)
				myTreeBuilder.UpdateAll();
			else
				myTreeBuilder.UpdateSubtree(rootNode, myTreeBuilder.ItemByNode(rootNode));
		}

		public ISolutionExplorerAddOn[] SolutionExplorerAddOns
		{
			get
			{
				// Returns a new array on each read, so later registrations do not change an array
				// already handed out.
				return (ISolutionExplorerAddOn[]) myAddOns.ToArray(typeof(ISolutionExplorerAddOn));
			}
		}

		public void RegisterAddOn(ISolutionExplorerAddOn addOn)
		{
			Logger.Assert(!myAddOns.Contains(addOn));
			myAddOns.Add(addOn);
			if (myTreeBuilder != null) // SolutionOpened was already called
				UpdateTree(null);
		}

		public void UnregisterAddOn(ISolutionExplorerAddOn addOn)
		{
			Logger.Assert(myAddOns.Contains(addOn));
			myAddOns.Remove(addOn);
			if (myTreeBuilder != null) // SolutionOpened was already called
				UpdateTree(null);
		}

		private void OnChanged(object sender, ChangeEventArgs changeEventArgs)
		{
			// Any one of the three change kinds checked below is enough to trigger a full refresh.
			bool needUpdate = false;

			ProjectModelChange delta = (ProjectModelChange) changeEventArgs.ChangeMap.GetChange(mySolution.ChangeProvider);
			if (delta != null)
			{
				// Changes made while the solution opens or closes do not refresh the tree, but
				// they are still processed so the watched directories follow the projects.
				if (!delta.IsOpeningSolution && !delta.IsClosingSolution)
					needUpdate = true;

				ProcessProjectModelChangeDelta(delta);
			}

			if (myShowNonProjectFiles)
			{
				// File-system changes matter only while non-project files are shown.
				FileSystemChange fileSystemChange = (FileSystemChange) changeEventArgs.ChangeMap.GetChange(FileSystemTracker.Instance.ChangeProvider);
				if (fileSystemChange != null)
					needUpdate = true;
			}

			VcsStatusChange vcsChange = (VcsStatusChange) changeEventArgs.ChangeMap.GetChange(VcsManager.GetInstance(mySolution).ChangeProvider);
			if (vcsChange != null)
				needUpdate = true;

			if (!needUpdate)
				return;

			UpdateTree(null);
		}

		public bool ShowNonProjectFiles
		{
			get
			{
				return myShowNonProjectFiles;
			}
			// Turning the flag on watches every project's directory; turning it off drops every
			// watcher. Setting true twice is harmless, because adding skips directories already
			// watched.
			set
			{
				myShowNonProjectFiles = value;
				if (value)
					AddAllProjectDirectoriesListening();
				else
					RemoveAllDirectoryListeners();
			}
		}

		/// <summary>
		/// Walks the change tree recursively. Only project elements matter: an added project's
		/// directory is watched and a removed project's directory is released. The directory used
		/// is the one holding the project file.
		/// </summary>
		void ProcessProjectModelChangeDelta(ProjectModelChange delta)
		{
			if (delta.ProjectModelElement is IProject)
			{
				if (delta.IsAdded)
					AddDirectoryListening(new FileSystemPath(((IProject) delta.ProjectModelElement).Location).Directory);
				else if (delta.IsRemoved)
					RemoveDirectoryListening(new FileSystemPath(((IProject) delta.ProjectModelElement).Location).Directory);
			}

			foreach (ProjectModelChange child in delta.GetChildren())
				ProcessProjectModelChangeDelta(child);
		}

		void AddDirectoryListening(FileSystemPath path)
		{
			if (myDirectoryListeners.Contains(path))
				return;

			FileSystemTracker.Instance.AdviseDirectoryChanges(path);
			myDirectoryListeners.Add(path);
		}

		void RemoveDirectoryListening(FileSystemPath path)
		{
			if (!myDirectoryListeners.Contains(path))
				return;

			FileSystemTracker.Instance.UnadviseDirectoryChanges(path);
			myDirectoryListeners.Remove(path);
		}

		void RemoveAllDirectoryListeners()
		{
			// The set is copied to an array first because the loop body removes entries from that
			// same set.
			foreach (FileSystemPath path in myDirectoryListeners.ToArray(typeof(FileSystemPath)))
				RemoveDirectoryListening(path);
		}

		void AddAllProjectDirectoriesListening()
		{
			foreach (IProject project in mySolution.GetAllProjects())
				AddDirectoryListening(new FileSystemPath(project.Location).Directory);
		}

		#region ISolutionComponent implementation

		void ISolutionComponent.AfterSolutionOpened()
		{
			// Structure, control and presenter must exist before the AbstractTreeBuilder is
			// created from them and UpdateAll fills it.
			myStructure = new SolutionTreeStructure(mySolution);
			myExplorer = new SolutionExplorerControl(mySolution);
			myPresenter = new SolutionTreePresenter(this);
			myTreeBuilder = new AbstractTreeBuilder(myExplorer.SolutionTree, myStructure, myPresenter, true);
			myTreeBuilder.NodeComparer = new TreeNodeComparer(this);
			myTreeBuilder.UpdateAll();

			// register in MelbeTra UI
			if (Shell.Shell.Instance.IsInInternalMode || Shell.Shell.Instance.ProgramConfiguration == Component.ProgramConfigurations.HOST_WITH_UI)
			{
				myToolContent = new ToolContent("SolutionExplorer", false, null, myExplorer);
				ToolWindowLayout layout = new OnSideLayout(ESide.LEFT, new SingleToolContentLayout(myToolContent.Id), 1, new Point(500, 100), new Size(100, 400));
				WindowManager.Instance.AddTool(myToolContent, layout);
			}

			// The handler is subscribed last, so OnChanged never runs before myTreeBuilder exists.
			ChangeManager.Instance.Changed += new ChangedEventHandler(this.OnChanged);
			myValid = true;
		}

		void ISolutionComponent.BeforeSolutionClosed()
		{
			// Valid is cleared first, before the parts are released.
			myValid = false;

			RemoveAllDirectoryListeners();

			if (myToolContent != null)
			{
				WindowManager.Instance.RemoveTool(myToolContent);
				myToolContent = null;
			}

			myPresenter = null;
			myTreeBuilder = null;
			myStructure = null;
			myExplorer = null;

			// Delegate removal matches on target and method, so this new delegate removes the one
			// added at open.
			ChangeManager.Instance.Changed -= new ChangedEventHandler(this.OnChanged);
		}

		#endregion

		#region IComponent implementation

		void IComponent.Init()
		{
		}

		void IDisposable.Dispose()
		{
		}

		#endregion

		/// <summary>
		/// Works only while the solution is open, because myTreeBuilder is null otherwise.
		/// </summary>
		internal TreeNodeData ItemByNode(IAbstractTreeNode node)
		{
			return (TreeNodeData) myTreeBuilder.ItemByNode(node);
		}

		/// <summary>
		/// Model-element nodes map to a model-element context, non-project nodes to their path
		/// together with the project that encloses them, and References nodes to their project. Any
		/// other node fails the assertion and yields null.
		/// </summary>
		internal SolutionExplorerNodeContext GetContext(TreeNodeData data)
		{
			if (data is ProjectElementNodeData)
				return new ProjectModelElementNodeContext(((ProjectElementNodeData)data).ModelElement);
			else if (data is NonProjectItemNodeData)
			{
				IProject project = null;
				// Walks up the parents to the nearest ProjectItemNodeData whose element is an
				// IProject; the project stays null if no such ancestor exists.
				for (TreeNodeData d = data.Parent; d != null; d = d.Parent)
				{
					ProjectItemNodeData node = d as ProjectItemNodeData;
					if (node != null)
					{
						project = node.ModelElement as IProject;
						if (project != null)
							break;
					}
				}

				return new NonProjectNodeContext(((NonProjectItemNodeData)data).IsDirectory, ((NonProjectItemNodeData)data).Path, project);
			}
			else if (data is ReferencesNodeData)
				return new ProjectReferencesNodeContext(((ReferencesNodeData) data).Project);
			else
			{
				Logger.Assert(false);
				return null;
			}
		}

		internal SolutionExplorerNodeContext GetContext(IAbstractTreeNode node)
		{
			return GetContext((TreeNodeData) myTreeBuilder.ItemByNode(node));
		}
	}
}
