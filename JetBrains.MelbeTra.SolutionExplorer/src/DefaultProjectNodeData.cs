/*
 * A project node shows the same children as a folder node, plus one References node. It always
 * reports that it has children, and it sorts the References node ahead of everything else.
 */
using System.Collections;
using JetBrains.MelbeTra.ProjectModel;
namespace JetBrains.MelbeTra.SolutionExplorer
{
	public class DefaultProjectNodeData : DefaultProjectItemNodeData
	{
		static readonly ProjectComparer Comparer = new ProjectComparer();

		public DefaultProjectNodeData(TreeNodeData parent, IProject project)
			: base(parent, project)
		{
		}

		public override ICollection Children
		{
			get
			{
				// The cast holds because the base Children getter builds an ArrayList; the
				// References node goes at the end and is moved by sorting.
				ArrayList children = (ArrayList) base.Children;
				children.Add(new ReferencesNodeData(this, (IProject) ModelElement));
				return children;
			}
		}

		public override bool CanHaveChildren
		{
			get
			{
				// Always true, because the References node is added to every project node.
				return true;
			}
		}

		public override IComparer ChildrenComparer
		{
			get
			{
				return Comparer;
			}
		}

		private class ProjectComparer: ProjectItemComparer
		{
			/// <summary>
			/// A References node sorts before everything else, and two References nodes compare
			/// equal. Any other pair falls back to folder-first, then name order.
			/// </summary>
			public override int Compare(object x, object y)
			{
				if (x is ReferencesNodeData)
				{
					if (y is ReferencesNodeData)
						return 0;
					else
						return -1;
				}
				else if (y is ReferencesNodeData)
					return 1;
				else
					return base.Compare(x, y);
			}
		}
	}
}
