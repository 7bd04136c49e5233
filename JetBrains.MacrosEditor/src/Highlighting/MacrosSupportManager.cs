using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MacrosEditor.Highlighting {
	/// <summary>
	/// Macros manager class that checks if macros is supported for a specific project file/item
	/// </summary>
	[BuildPsiProvider(JetBrains.MelbeTra.Component.ProgramConfigurations.VS_ADDIN)]
	class MacrosSupportManager : ISupportedByPSIChecker {

		/// <summary>
		/// Implementation for the ISupportedByPSIChecker interface
		/// </summary>
		/// <param name="projectFile">Project file that is checked for PSI support</param>
		/// <returns>BuildPsiResult instance (came from ISupportedByPSIChecker interface)</returns>
		public BuildPsiResult Check(IProjectFile projectFile) {
			// Files in any other language get only file structure; macro files get full PSI.
			if (projectFile.LanguageType != MacrosLanguageService.MACROS)
				return BuildPsiResult.OnlyFileStructure;

			return BuildPsiResult.FullPsi;
		}
	}
}
