/*
 * A shell component that, in Init, registers itself with ProjectTreeBuilder for C# and Visual
 * Basic projects. For those languages it supplies a DefaultProjectNodeData as the root node of
 * each project's subtree.
 */
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Vcs.SCI;
using IComponent=JetBrains.MelbeTra.Component.IComponent;
using IComponentContainer=JetBrains.MelbeTra.Component.IComponentContainer;
namespace JetBrains.MelbeTra.SolutionExplorer
{
	[ShellComponentImplementation(Component.ProgramConfigurations.HOST_WITHOUT_UI)]
	public sealed class DefaultProjectTreeBuilder : IProjectTreeBuilder, IShellComponent
	{
		public DefaultProjectTreeBuilder()
		{
		}

		public void Init()
		{
			// RegisterProjectTreeBuilder asserts that the language has no builder yet, so Init
			// must run only once for each registry.
			ProjectTreeBuilder.Instance.RegisterProjectTreeBuilder(LanguageType.CSHARP, this);
			ProjectTreeBuilder.Instance.RegisterProjectTreeBuilder(LanguageType.VBASIC, this);
		}

		public void Dispose()
		{
		}

		public TreeNodeData GetProjectNodeData(TreeNodeData parent, IProject project)
		{
			// A new node is created on every call; nothing is cached.
			return new DefaultProjectNodeData(parent, project);
		}
	}
}
