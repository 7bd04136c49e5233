using System.Collections;

namespace JetBrains.MelbeTra.ProjectModel
{
	/// <summary>
	/// The files that depend upon a file: those standing under it in its project.
	/// </summary>
	public sealed class DependentRelationship
	{
		private DependentRelationship()
		{
		}

		public static IProjectFile[] GetDependentFiles(IProjectFile file)
		{
			ArrayList files = new ArrayList();
			foreach (IProjectItem item in file.GetSubItems())
			{
				if (item is IProjectFile)
					files.Add(item);
			}
			return (IProjectFile[]) files.ToArray(typeof (IProjectFile));
		}
	}
}
