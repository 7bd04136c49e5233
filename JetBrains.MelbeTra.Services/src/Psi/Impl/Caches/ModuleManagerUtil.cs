/*
 * Finds the one assembly named exactly name among a project's referenced modules, giving null for
 * a null project, no match or several matches.
 */
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Psi.Impl.Caches
{
  internal class ModuleManagerUtil
  {
    public static IAssembly GetByName(IProject project, string name)
    {
      if (project == null)
        return null;

      IModuleManager moduleManager = ModuleManager.GetInstance(project.GetSolution());
      IAssembly result = null;
      foreach (IModule mod in moduleManager.GetReferencedModules(project))
      {
        IAssembly asm = mod as IAssembly;
        if (asm != null && asm.Name == name)
        {
          // A second match makes the name ambiguous.
          if (result != null)
          {
            return null;
          }
          result = asm;
        }
      }

      return result;
    }
  }
}
