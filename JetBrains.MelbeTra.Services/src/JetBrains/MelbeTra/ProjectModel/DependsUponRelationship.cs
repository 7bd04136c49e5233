namespace JetBrains.MelbeTra.ProjectModel
{
	/// <summary>
	/// A file that depends upon another one (a form's resources upon the form) stands under that file in
	/// its project, as the host lists it.
	/// </summary>
	public sealed class DependsUponRelationship
	{
		private DependsUponRelationship()
		{
		}

		/// <summary>
		/// The file that the file depends upon, or null.
		/// </summary>
		public static IProjectFile GetDependsUponItemForItem(IProjectFile file)
		{
			return file.GetParent() as IProjectFile;
		}
	}
}
