using System.Collections;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.ProjectModel
{
	/// <summary>
	/// What changed in a solution's project model, as its change provider (ISolution.ChangeProvider)
	/// tells the change manager: an element added, removed or moved, while the solution opens or
	/// closes or not, with the changes of the elements inside it.
	/// </summary>
	public class ProjectModelChange : IChange
	{
		public const int ADDED = 1;
		public const int REMOVED = 2;
		public const int MOVED = 4;
		public const int OPENING_SOLUTION = 8;
		public const int CLOSING_SOLUTION = 16;

		private readonly IProjectModelElement myElement;
		private readonly int myFlags;
		private readonly ArrayList myChildren = new ArrayList();

		public ProjectModelChange(IProjectModelElement element, int flags)
		{
			myElement = element;
			myFlags = flags;
		}

		public IProjectModelElement ProjectModelElement
		{
			get { return myElement; }
		}

		public bool IsAdded
		{
			get { return (myFlags & ADDED) != 0; }
		}

		public bool IsRemoved
		{
			get { return (myFlags & REMOVED) != 0; }
		}

		public bool IsMoved
		{
			get { return (myFlags & MOVED) != 0; }
		}

		public bool IsOpeningSolution
		{
			get { return (myFlags & OPENING_SOLUTION) != 0; }
		}

		public bool IsClosingSolution
		{
			get { return (myFlags & CLOSING_SOLUTION) != 0; }
		}

		public void AddChild(ProjectModelChange child)
		{
			myChildren.Add(child);
		}

		public ProjectModelChange[] GetChildren()
		{
			return (ProjectModelChange[]) myChildren.ToArray(typeof (ProjectModelChange));
		}

		public virtual void Accept(RecursiveProjectModelChangeDeltaVisitor visitor)
		{
			visitor.VisitDelta(this);
		}
	}

	/// <summary>
	/// The change of a project item (a project, a folder or a file).
	/// </summary>
	public class ProjectItemChange : ProjectModelChange
	{
		public ProjectItemChange(IProjectItem item, int flags) : base(item, flags)
		{
		}

		public IProjectItem ProjectItem
		{
			get { return (IProjectItem) ProjectModelElement; }
		}

		public override void Accept(RecursiveProjectModelChangeDeltaVisitor visitor)
		{
			visitor.VisitItemDelta(this);
		}
	}

	/// <summary>
	/// Visits a change and, through the base methods, the changes inside it.
	/// </summary>
	public class RecursiveProjectModelChangeDeltaVisitor
	{
		public virtual void VisitDelta(ProjectModelChange change)
		{
			foreach (ProjectModelChange child in change.GetChildren())
				child.Accept(this);
		}

		public virtual void VisitItemDelta(ProjectItemChange change)
		{
			VisitDelta(change);
		}
	}
}
