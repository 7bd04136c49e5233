/*
 * A shell-wide registry that maps a LanguageType to the IProjectTreeBuilder that builds project
 * nodes for it. Builders register themselves in their own Init, as DefaultProjectTreeBuilder does.
 * A lookup returns the registered builder, or one shared UnknownProjectTreeBuilder for any
 * language nobody registered. Instance resolves the registry through the shell's component
 * container.
 */
using System.Collections;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using IComponentContainer=JetBrains.MelbeTra.Component.IComponentContainer;

namespace JetBrains.MelbeTra.SolutionExplorer
{
	[ShellComponentInterface(Component.ProgramConfigurations.HOST_WITHOUT_UI)]
	[ShellComponentImplementation]
	public sealed class ProjectTreeBuilder : IShellComponent
	{
		/// <summary>
		/// Keys are LanguageType values and values are IProjectTreeBuilder instances, with one
		/// builder per language.
		/// </summary>
		Hashtable myLanguageToBuilder = new Hashtable();

		public static ProjectTreeBuilder Instance
		{
			get
			{
				return (ProjectTreeBuilder) Shell.Shell.Instance.GetComponent(typeof(ProjectTreeBuilder));
			}
		}

		public ProjectTreeBuilder()
		{
		}

		public void RegisterProjectTreeBuilder(LanguageType languageType, IProjectTreeBuilder treeBuilder)
		{
			// Registering a second builder for the same language trips this assertion.
			Logger.Assert(!myLanguageToBuilder.ContainsKey(languageType));
			this.myLanguageToBuilder[languageType] = treeBuilder;
		}

		/// <summary>
		/// The single fallback builder, shared by every unregistered language.
		/// </summary>
		IProjectTreeBuilder myDefaultProjectBuilder = new UnknownProjectTreeBuilder();
		public IProjectTreeBuilder GetProjectTreeBuilder(LanguageType languageType)
		{
			// The key is checked first because a Hashtable returns null for a missing key, and
			// null must not reach callers.
			if (!myLanguageToBuilder.ContainsKey(languageType))
				return myDefaultProjectBuilder;

			return (IProjectTreeBuilder) myLanguageToBuilder[languageType];
		}

		public void Init()
		{
		}

		public void Dispose()
		{
		}
	}
}
