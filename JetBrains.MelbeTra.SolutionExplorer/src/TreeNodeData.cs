/*
 * The abstract base of every solution explorer node. It keeps a fixed parent link and declares the
 * name, the children and their sort comparer, the version-control status, the image and the
 * initial expansion. The defaults are no children, sorting by name, NORMAL status and no image.
 */
using System;
using System.Collections;
using System.Drawing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Vcs.SCI;
using IComponent=JetBrains.MelbeTra.Component.IComponent;
namespace JetBrains.MelbeTra.SolutionExplorer
{
	public abstract class TreeNodeData
	{
		readonly TreeNodeData myParent = null;

		/// <summary>
		/// Because this constructor is private, subclasses must go through the parent-taking
		/// constructor; the parent is null only at the root.
		/// </summary>
		private TreeNodeData()
		{
		}

		public TreeNodeData(TreeNodeData parent)
			: base()
		{
			myParent = parent;
		}

		public TreeNodeData Parent
		{
			get
			{
				return myParent;
			}
		}

		public abstract String Name
		{
			get;
		}

		public virtual ICollection Children
		{
			get
			{
				// An empty array serves as an empty ICollection; its element type does not matter
				// because it holds nothing.
				return new ICollection[0];
			}
		}

		public abstract bool CanHaveChildren
		{
			get;
		}

		public virtual IComparer ChildrenComparer
		{
			get
			{
				// The shared name comparer; subclasses override this to sort folders first or the
				// References node first.
				return BaseNodeDataComparer.Instance;
			}
		}

		public virtual VcsItemStatus VcsStatus
		{
			get
			{
				return VcsItemStatus.NORMAL;
			}
		}

		public virtual Image Image
		{
			get
			{
				return null;
			}
		}

		public abstract bool InitiallyExpanded
		{
			get;
		}

		public SolutionManager SolutionManager
		{
			get
			{
				// Every node returns the same global SolutionManager, whatever solution it belongs
				// to.
				return SolutionManager.Instance;
			}
		}
	}
}
