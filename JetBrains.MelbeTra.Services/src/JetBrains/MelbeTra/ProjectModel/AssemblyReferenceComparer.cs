/*
 * Orders assembly references by the assemblies they resolve to through the solution's module
 * manager, so two references that resolve to the same assembly compare equal. Objects that are not
 * references sort first, then unresolved references. Resolved assemblies are ordered by location,
 * and by strong name when locations match.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl.Caches;

namespace JetBrains.MelbeTra.ProjectModel
{
  public sealed class AssemblyReferenceComparer : IComparer
  {
    private IModuleManager myManager;

    public AssemblyReferenceComparer(ISolution solution)
    {
      myManager = ModuleManager.GetInstance(solution);
      Logger.Assert(myManager != null);
    }

    public int Compare(Object obj1, Object obj2)
    {
      IAssemblyReference ref1 = obj1 as IAssemblyReference;
      IAssemblyReference ref2 = obj2 as IAssemblyReference;

      // Reference equality also covers two nulls, so two objects that are both not assembly
      // references compare as equal.
      if (ref1 == ref2) return 0;
      if (ref1 == null) return -1;
      if (ref2 == null)
      {
        return 1;
      }

      Assembly a1 = myManager.ResolvedAssembly(ref1);
      Assembly a2 = myManager.ResolvedAssembly(ref2);

      if (a1 == a2) return 0;
      if (a1 == null) return -1;
      if (a2 == null) return 1;

      if (a1.Equals(a2))
      {
        return 0;
      }

      int r = String.Compare(a1.Location, a2.Location);
      if (r != 0)
      {
        return r;
      }
      return String.Compare(a1.StrongName, a2.StrongName);
    }
  }
}
