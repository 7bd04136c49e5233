/*
 * Base class whose virtual callbacks all do nothing. They cover solution open and close, item
 * moves, additions, removals and renames, project additions, removals and renames, reference
 * changes, external changes and output changes. A listener overrides only the notifications it
 * needs. Move and rename callbacks pass the former parent or former name along with the item.
 */
using JetBrains.MelbeTra.Progress;

namespace JetBrains.MelbeTra.ProjectModel
{
	public abstract class ProjectEventListener
	{
		public virtual void OnSolutionOpened(ISolution solution, ISolutionVisitor solutionVisitor){}
		public virtual void OnSolutionBeforeClose(ISolution solution){}

		public virtual void OnItemMoved(IProjectItem prjItemBeingMoved, IProjectItem oldParent){}
		public virtual void OnItemAdded(IProjectItem prjItem){}
		public virtual void OnItemRemoved(IProjectItem prjItem){}
		public virtual void OnItemRenamed(IProjectItem prjItem, string oldName){}

		public virtual void OnProjectAdded(IProject prj, ISolutionVisitor projectVisitor){}
		public virtual void OnProjectRemoved(IProject prj, ISolutionVisitor projectVisitor){}
		public virtual void OnProjectRenamed(IProject prj, string oldName){}

		public virtual void OnReferenceAdded(IProject prj, IModuleReference reference, IProgressIndicator pi){}
		public virtual void OnReferenceRemoved(IProject prj, IModuleReference reference){}

		public virtual void OnExternalChange(IProjectModelElement projectModelElement){}
		public virtual void OnProjectOutputChanged(IProject project){}
	}
}
