using System;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ProjectModel.Build
{
	/// <summary>
	/// A configuration of a managed (C# or VB.NET) project: where its build puts intermediate
	/// files.
	/// </summary>
	public interface IManagedProjectConfiguration
	{
		FileSystemPath IntermediateDirectory { get; }
	}

	/// <summary>
	/// The build settings of a project: its active configuration, and a notice when the
	/// configurations change.
	/// </summary>
	[ProjectComponentInterface(ProgramConfigurations.ALL)]
	[ProjectComponentImplementation]
	public class BuildSettingsManager : IProjectComponent
	{
		private readonly IProject myProject;

		public BuildSettingsManager(IProject project)
		{
			myProject = project;
		}

		public static BuildSettingsManager GetInstance(IProject project)
		{
			return (BuildSettingsManager) project.GetComponent(typeof (BuildSettingsManager));
		}

		/// <summary>
		/// The Debug configuration, the one a project file opens in: its intermediate files go to
		/// obj/Debug beside the project file, as MSBuild puts them.
		/// </summary>
		public IManagedProjectConfiguration ActiveConfiguration
		{
			get { return new ManagedProjectConfiguration(new FileSystemPath(myProject.Location).Directory.Combine("obj").Combine("Debug")); }
		}

		public event EventHandler ConfigurationsChanged;

		public void Init()
		{
		}

		public void Dispose()
		{
		}

		public void AfterProjectOpened()
		{
		}

		public void BeforeProjectClosed()
		{
		}

		private class ManagedProjectConfiguration : IManagedProjectConfiguration
		{
			private readonly FileSystemPath myIntermediateDirectory;

			public ManagedProjectConfiguration(FileSystemPath intermediateDirectory)
			{
				myIntermediateDirectory = intermediateDirectory;
			}

			public FileSystemPath IntermediateDirectory
			{
				get { return myIntermediateDirectory; }
			}
		}
	}

	public enum BuildAction
	{
		COMPILE
	}

	/// <summary>
	/// The build action of a project item, kept with the item.
	/// </summary>
	public class BuildActionProperty
	{
		private static readonly Key ourKey = new Key("BuildAction");

		private BuildActionProperty()
		{
		}

		/// <summary>
		/// A transient action is the item's own while it is in the project, not written to the project
		/// file (the engine's own project model writes none).
		/// </summary>
		public static void SetForProjectItem(IProjectItem item, BuildAction action, bool transient)
		{
			item.PutData(ourKey, action);
		}
	}
}
