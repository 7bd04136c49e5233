/*
 * The base node for tree entries that wrap a project model element. The icon comes from
 * ModelIconsManager, and equality and hashing go to the wrapped element, so two node objects for
 * the same element count as equal.
 */
using System;
using System.Drawing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.UI;
namespace JetBrains.MelbeTra.SolutionExplorer
{
	public abstract class ProjectElementNodeData : TreeNodeData
	{
		IProjectModelElement myModelElement;

		public ProjectElementNodeData(TreeNodeData parent, IProjectModelElement modelElement)
			: base(parent)
		{
			myModelElement = modelElement;
		}

		public override Image Image
		{
			get
			{
				return ModelIconsManager.Instance.GetProjectModelElementImage(myModelElement);
			}
		}

		public IProjectModelElement ModelElement
		{
			get
			{
				return myModelElement;
			}
		}

		public override bool Equals(object obj)
		{
			// Null and nodes of any other kind are never equal.
			if (!(obj is ProjectElementNodeData))
				return false;

			// Only the wrapped elements are compared, not the node classes or their parents. For
			// example, two different nodes built for the same project item are equal.
			return myModelElement.Equals(((ProjectElementNodeData)obj).myModelElement);
		}

		public override int GetHashCode()
		{
			// Matches Equals, so equal nodes hash alike.
			return myModelElement.GetHashCode();
		}
	}
}
