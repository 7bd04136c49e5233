using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.ProjectModel
{
	/// <summary>
	/// The service of a kind of project file that the engine has no PSI language for: the file type
	/// it gives the files of its extensions.
	/// </summary>
	public interface IProjectFileLanguageService
	{
		LanguageType LanguageType { get; }
		ReadOnlyCollection<string> Extensions { get; }
	}

	/// <summary>
	/// Marks a project file language service, which ProjectFileLanguageServiceManager makes and
	/// registers when the shell loads its assembly.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ProjectFileLanguageServiceAttribute : Attribute
	{
	}

	/// <summary>
	/// The project file language services of the loaded assemblies, by the extensions of their files.
	/// </summary>
	[ShellComponentInterface(ProgramConfigurations.ALL)]
	[ShellComponentImplementation]
	public class ProjectFileLanguageServiceManager : IShellComponent, ITypeLoadingHandler
	{
		private readonly Hashtable myServices = new Hashtable(new CaseInsensitiveHashCodeProvider(), new CaseInsensitiveComparer());

		public void Init()
		{
			Shell.Shell.Instance.RegisterTypeLoadingHandler(this);
		}

		public void Dispose()
		{
			Shell.Shell.Instance.UnregisterTypeLoadingHandler(this);
		}

		public Type[] AttributeTypes
		{
			get { return new Type[] {typeof (ProjectFileLanguageServiceAttribute)}; }
		}

		public void TypesLoaded(ICollection<Assembly> assemblies, ICollection<Type> types)
		{
			foreach (Type type in types)
			{
				IProjectFileLanguageService service = (IProjectFileLanguageService) Activator.CreateInstance(type, true);
				foreach (string extension in service.Extensions)
					myServices[extension] = service;
			}
		}

		public void TypesUnloaded(ICollection<Assembly> assemblies, ICollection<Type> types)
		{
			foreach (string extension in new ArrayList(myServices.Keys))
			{
				if (types.Contains(myServices[extension].GetType()))
					myServices.Remove(extension);
			}
		}

		public static ProjectFileLanguageServiceManager Instance
		{
			get { return (ProjectFileLanguageServiceManager) Shell.Shell.Instance.GetComponent(typeof (ProjectFileLanguageServiceManager)); }
		}

		/// <summary>
		/// The language of the PSI of a file of this type: the type itself (one LanguageType names both); a type
		/// with no PSI has no language service.
		/// </summary>
		public LanguageType GetPsiLanguageType(LanguageType fileType)
		{
			return fileType;
		}

		/// <summary>
		/// The file type that a registered service gives a file of this name, else the one given.
		/// </summary>
		public static LanguageType GetLanguageType(string fileName, LanguageType otherwise)
		{
			ProjectFileLanguageServiceManager manager = Shell.Shell.Instance == null ? null
				: (ProjectFileLanguageServiceManager) Shell.Shell.Instance.GetComponent(typeof (ProjectFileLanguageServiceManager));
			IProjectFileLanguageService service = manager == null ? null : (IProjectFileLanguageService) manager.myServices[Path.GetExtension(fileName)];
			return service == null ? otherwise : service.LanguageType;
		}
	}

	/// <summary>
	/// The file types by extension: a project file language service's, else the PSI language's.
	/// </summary>
	public class ProjectFileTypeRegistry
	{
		public static readonly ProjectFileTypeRegistry Instance = new ProjectFileTypeRegistry();

		public LanguageType this[string extension]
		{
			get { return ProjectFileLanguageServiceManager.GetLanguageType(extension, Psi.LanguageService.GetLanguageTypeByFileExtension(extension)); }
		}
	}
}
