namespace JetBrains.MelbeTra.ProjectModel
{
	/// <summary>
	/// A project item that holds other items: a project or a directory of one.
	/// </summary>
	public interface IProjectFolder: IProjectItem
	{
	}
}
