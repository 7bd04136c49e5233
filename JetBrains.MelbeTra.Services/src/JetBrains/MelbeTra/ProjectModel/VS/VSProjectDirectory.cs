/*
 * Project tree node for a folder; it differs from VSProjectItem only by reporting
 * PHYSICAL_DIRECTORY as its kind.
 */
namespace JetBrains.MelbeTra.ProjectModel.VS
{
	internal class VSProjectDirectory : VSProjectItem, IProjectFolder
	{
		public VSProjectDirectory(VSProjectItem parent, string name) : base( parent, name )
		{
		}

		public override ProjectItemType GetKind()
		{
			return ProjectItemType.PHYSICAL_DIRECTORY;
		}
	}
}
