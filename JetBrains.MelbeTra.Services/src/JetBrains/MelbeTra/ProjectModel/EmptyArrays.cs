/*
 * Shared zero-length arrays of project-model types that can be returned in place of new empty
 * arrays. Having no elements, they can be handed to any caller without copying. The private
 * constructor keeps the class from being instantiated.
 */
#region uses

using JetBrains.MelbeTra.Psi;

#endregion

namespace JetBrains.MelbeTra.ProjectModel
{
  public sealed class EmptyArrays
  {
    private EmptyArrays()
    {
    }

    public static readonly IOutputItem[] OutputItems = new IOutputItem[0];

    public static readonly IAssemblyReference[] AssemblyReferences =
      new IAssemblyReference[0];

    public static readonly IAssembly[] Assemblies = new IAssembly[0];

    public static readonly IProject[] Projects = new IProject[0];

    public static readonly IProjectItem[] ProjectItems = new IProjectItem[0];

    public static readonly IProjectReference[] ProjectReferences =
      new IProjectReference[0];

    public static readonly IModule[] Modules = new IModule[0];
  }
}
