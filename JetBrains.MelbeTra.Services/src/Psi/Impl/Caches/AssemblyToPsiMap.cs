/*
 * Maps each assembly to its library file, or to a shared marker object that records it as seen
 * without a file. Files and the marker share one Hashtable entry, so SetFile replaces a mark and
 * Mark replaces a file.
 */
using System.Collections;

using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Psi.Impl.Caches
{
	internal class AssemblyToPsiMap
	{
    private static object ourMark = new object();

    private Hashtable myMap = new Hashtable();

    public AssemblyToPsiMap()
		{
		}

		public ILibraryFile File(IAssembly assembly)
		{
			// Gives null for an absent assembly; a marked one makes the cast throw, so check
			// IsMarked first.
			object obj = myMap[assembly];
			return (ILibraryFile) obj;
		}

		public void SetFile(IAssembly assembly, ILibraryFile file)
		{
			myMap[assembly] = file;
		}

		public void Mark(IAssembly assembly)
		{
			myMap[assembly] = ourMark;
		}

		public bool IsMarked(IAssembly assembly)
		{
			object obj = myMap[assembly];
			return obj == ourMark;
		}

		public bool Contains(IAssembly assembly)
		{
			object obj = myMap[assembly];
			return obj != null;
		}

		public void Remove(IAssembly assembly)
		{
			myMap.Remove(assembly);
		}

		public ICollection AllAssemblies()
		{
			return myMap.Keys;
		}

    public ICollection AssembliesWithPsi()
    {
      ArrayList result = new ArrayList(myMap.Count);
      foreach (DictionaryEntry pair in myMap)
      {
        // Skips marked entries and files that declare no types.
        if (pair.Value != ourMark)
        {
          ILibraryFile file = (ILibraryFile) pair.Value;
          if (file.Types.Length > 0)
          {
            result.Add(pair.Key);
          }
        }
      }
      return result;
    }

		public ICollection AllPsi()
		{
			return myMap.Values;
		}
	}
}
