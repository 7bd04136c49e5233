/*
 * Remembers which assembly each assembly reference resolved to.
 */
using System.Collections;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Psi.Impl.Caches
{
  class ReferenceToAssemblyMap
  {
    public void Set(IAssemblyReference reference, IAssembly assembly)
    {
      myMap[reference] = assembly;
    }

    public IAssembly Get(IAssemblyReference reference)
    {
      return (IAssembly) myMap[reference];
    }

    public void Remove(IAssemblyReference reference)
    {
      myMap.Remove(reference);
    }

    public IEnumerable GetEnumerator()
    {
      // Returns a snapshot of DictionaryEntry pairs, so callers can Set or Remove while iterating
      // without breaking the enumeration.
      ArrayList result = new ArrayList(myMap.Count);
      foreach (DictionaryEntry de in myMap)
      {
        result.Add(de);
      }
      return result;
    }

    private Hashtable myMap = new Hashtable();
  }
}
