/*
 * Resolves an assembly name to its metadata by probing each registered directory for a file named
 * after the assembly with a .dll extension and keeping the candidate with the smallest
 * MetadataUtil.Distance. A distance of long.MaxValue marks a candidate as unusable. The path
 * chosen for a requested full name is cached, and a later request tries that path first. A cached
 * entry whose file no longer has a matching assembly name is dropped, and the directory search
 * runs again.
 */
using System.Collections;
using System.IO;
using System.Reflection;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Metadata.Reader.API;
using JetBrains.MelbeTra.Metadata.Access;

namespace JetBrains.MelbeTra.Metadata.Reader.Impl
{
  public class DefaultAssemblyResolver : IAssemblyResolver
  {
    /// <summary>
    /// Directories to probe, visited in whatever order the set enumerates them.
    /// </summary>
    private HashSet myPaths;
    /// <summary>
    /// Maps a requested assembly full name to the path of the file last chosen for it.
    /// </summary>
    private Hashtable myPathCache = new Hashtable();

    public DefaultAssemblyResolver()
    {
      myPaths = new HashSet();
    }

    public DefaultAssemblyResolver(string[] paths)
    {
      myPaths = new HashSet(paths);
    }

    public void AddPath(string path)
    {
      myPaths.Add(path);
    }

    public IMetadataAccess ResolveAssembly(AssemblyName nameToResolve, out string assemblyLocation)
    {
      Logger.LogMessage("DefaultAssemblyResolver: resolving assembly {0}", nameToResolve.FullName);

      long minDistance = long.MaxValue;
      assemblyLocation = null;
      IMetadataAccess result = null;

      // The cached file is returned only if it loads and its name still matches. On a mismatch the
      // entry is removed; if the file fails to load the entry is kept. In both cases the full
      // search below follows.
      if (myPathCache.ContainsKey(nameToResolve.FullName))
      {
        string cachedPath = (string) myPathCache[nameToResolve.FullName];
        IMetadataAccess cachedFile = MetadataProvider.GetFromFile(cachedPath);

        if (cachedFile != null)
        {
          IMetadataAssemblyInfo cachedAssemblyInfo = cachedFile.GetAssemblyInfo();
          if (cachedAssemblyInfo != null && MetadataUtil.MatchAssemblyNames(nameToResolve, cachedAssemblyInfo.GetAssemblyName()))
          {
            assemblyLocation = cachedPath;
            return cachedFile;
          }
          else
            myPathCache.Remove(nameToResolve.FullName);
        }
      }

      foreach (string path in myPaths)
      {
        Logger.LogMessage("DefaultAssemblyResolver: searching in {0}", path);

        // Only a .dll file named after the simple name is probed; for a request named Foo the
        // candidate is Foo.dll in each directory.
        string candidateName = Path.Combine(path, nameToResolve.Name + ".dll");
        IMetadataAccess candidate = MetadataProvider.GetFromFile(candidateName);
        if (candidate != null)
        {
          IMetadataAssemblyInfo assembly = candidate.GetAssemblyInfo();
          if (assembly != null)
          {
            AssemblyName candidateAssemblyName = candidate.GetAssemblyInfo().GetAssemblyName();
            long distance = MetadataUtil.Distance(candidateAssemblyName, nameToResolve);
            // A candidate replaces the current best only at a strictly smaller distance, so on a
            // tie the one found first is kept.
            if (distance == long.MaxValue)
              Logger.LogMessage("DefaultAssemblyResolver: wrong candidate {0}", candidateName);
            else if (distance < minDistance)
            {
              // Each improvement overwrites the cache entry, so after the loop it holds the path
              // of the best candidate.
              minDistance = distance;
              assemblyLocation = candidateName;
              result = candidate;

              // The entry is stored under the full name that was requested.
              myPathCache[nameToResolve.FullName] = candidateName;

              Logger.LogMessage("DefaultAssemblyResolver: better candidate name {0}", candidateName);
            }
            else
              Logger.LogMessage("DefaultAssemblyResolver: rejected candidate name {0}", candidateName);
          }
        }
        else
          Logger.LogMessage("DefaultAssemblyResolver: could not load assembly info from {0}", candidateName);
      }

      // Null, with a null location, when no directory held an acceptable candidate.
      return result;
    }
  }
}
