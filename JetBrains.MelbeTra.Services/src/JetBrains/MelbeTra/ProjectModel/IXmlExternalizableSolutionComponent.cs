using JetBrains.MelbeTra.Component;

namespace JetBrains.MelbeTra.ProjectModel
{
	/// <summary>
	/// A solution component whose settings are saved with the solution (SolutionBase writes them when
	/// the solution closes and hands each component its element when it is read).
	/// </summary>
	public interface IXmlExternalizableSolutionComponent : IXmlExternalizableComponent, ISolutionComponent
	{
		SolutionComponentExternalizationScope ExternalizationScope { get; }

		/// <summary>
		/// Raised by the component when its settings change.
		/// </summary>
		event ComponentEventHandler ContentsChanged;
	}

	/// <summary>
	/// Who the settings of a solution component are for: this machine (LOCAL), the working copy
	/// (WORKSPACE), the user and the team (PERSONAL_AND_PUBLIC), everyone (Common). The core keeps
	/// one settings file per solution, beside the .sln, which holds every scope.
	/// </summary>
	public enum SolutionComponentExternalizationScope
	{
		LOCAL,
		WORKSPACE,
		PERSONAL_AND_PUBLIC,
		Common
	}
}
