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
		VIRTUAL_DIRECTORY,
		// The names the add-in uses for the same kinds: a file of a project, a folder on disk, a
		// folder of the project only
		FILE = PHYSICAL_FILE,
		PROJECT_FILE = PHYSICAL_FILE,
		SOURCE_FILE = PHYSICAL_FILE,
		DIRECTORY = PHYSICAL_DIRECTORY,
		VIRTUAL_FOLDER = VIRTUAL_DIRECTORY
	}
}
