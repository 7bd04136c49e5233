/*
 * Hashes assembly references by the assembly they resolve to through the solution's module
 * manager, so references to the same resolved assembly share a hash. Objects that are not
 * references hash to 0, and unresolved references hash to 1.
 */
using System.Collections;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl.Caches;

namespace JetBrains.MelbeTra.ProjectModel
{
  public sealed class AssemblyReferenceHashCodeProvider : IHashCodeProvider
  {
    private IModuleManager myManager;

    public AssemblyReferenceHashCodeProvider(ISolution solution)
    {
      myManager = ModuleManager.GetInstance(solution);
      Logger.Assert(myManager != null);
    }

    #region IHashCodeProvider Members

    public int GetHashCode(object obj)
    {
      IAssemblyReference reference = obj as IAssemblyReference;
      if (reference == null) return 0;

      Assembly a = myManager.ResolvedAssembly(reference);
      if (a == null) return 1;

      return a.GetHashCode();
    }
    #endregion
  }
}
