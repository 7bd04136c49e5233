using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ProjectModel
{
	/// <summary>
	/// Project file with the language of its contents.
	/// </summary>
	public interface IProjectFile: IProjectItem
	{
		LanguageType LanguageType { get; }

		/// <summary>
		/// False while the file on disk is read-only.
		/// </summary>
		bool IsWritable { get; }
	}
}
