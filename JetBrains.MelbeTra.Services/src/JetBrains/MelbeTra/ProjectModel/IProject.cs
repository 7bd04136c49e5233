using System;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ProjectModel
{
	/// <summary>
	/// A project: its references, its language and its output.
	/// </summary>
	public interface IProject : IProjectFolder, IModule, ISessionPersistence
	{		
		IAssemblyReference[] GetAssemblyReferences();
		IProjectReference[]  GetProjectReferences();
		// IProjectItem and IModule both declare it; this one answers for both
		new ISolution GetSolution();

		IAssemblyReference AddAssemblyReference(string fullPathToLibrary);
		IProjectReference AddProjectReference(IProject projectToReference);

		void RemoveAssemblyReference(IAssemblyReference library);
		void RemoveProjectReference(IProject project);

		bool IsSpecialProject {get;}
		/// <summary>
		/// Reference to the assembly that this project builds.
		/// </summary>
		IAssemblyReference CurrentOutputAssembly { get; }
		LanguageType LanguageType { get; }
		/// <summary>
		/// Reads a project property by name.
		/// </summary>
		object GetProperty(string propertyName);
		/// <summary>
		/// The project component of the given type (see IProjectComponent), or null.
		/// </summary>
		IComponent GetComponent(Type componentType);
		/// <summary>
		/// The assembly references and the project references together.
		/// </summary>
		System.Collections.ICollection GetModuleReferences();
		/// <summary>
		/// The item of this project at the path on disk, or null.
		/// </summary>
		IProjectItem FindProjectItemByLocation(FileSystemPath location);
	}
}
