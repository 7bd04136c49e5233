namespace JetBrains.MelbeTra.ProjectModel
{
	/// <summary>
	/// Kinds of items in the project tree.
	/// </summary>
	public enum ProjectItemType : short
	{	
	    UNKNOWN,
		PHYSICAL_FILE,
		PHYSICAL_DIRECTORY,
		PROJECT,
		VIRTUAL_DIRECTORY
	}
}
