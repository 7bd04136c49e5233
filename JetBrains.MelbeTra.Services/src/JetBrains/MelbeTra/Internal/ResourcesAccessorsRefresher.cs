/*
 * Walks a project tree and, for each physical resource file whose folder has no sibling named with
 * its base name plus ".cs", runs ResourceAccessorsGenerator on it before continuing the recursive
 * visit.
 */
namespace JetBrains.MelbeTra.Internal
{     
	using System.IO;
	using JetBrains.MelbeTra.ProjectModel;

	public class ResourcesAccessorsRefresher : RecursiveProjectVisitor
	{   
		public override void VisitProjectItem(IProjectItem projectItem)
		{
			if( projectItem.GetKind() == ProjectItemType.PHYSICAL_FILE && ResourceAccessorsGenerator.IsResourceFile(projectItem) )                 
			{
				IProjectItem dir = projectItem.GetParent ();
				if(dir.GetSubItem (Path.GetFileNameWithoutExtension (projectItem.Location) + ".cs") == null)
					new ResourceAccessorsGenerator(projectItem).Generate ();
			}
			base.VisitProjectItem (projectItem);
		}
	}    
}
