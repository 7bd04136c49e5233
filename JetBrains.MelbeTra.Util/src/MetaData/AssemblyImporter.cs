/*
 * Opens assembly files through a metadata dispenser, keeps one MDAssembly per full file path, and
 * matches assembly names against the assemblies already loaded. LoadFrom opens a file and
 * registers the new MDAssembly. It lets that assembly resolve its references with loading allowed,
 * then has every known assembly re-resolve without loading, so older assemblies can link to the
 * new one. A name lookup with loading on calls LoadInternal, which probes the reference
 * directories and then the runtime directory for Name.dll. Dispose releases all the metadata
 * interfaces and ends the importer's use.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace JetBrains.MelbeTra.Util.MetaData
{
  internal class AssemblyImporter : IDisposable
  {
    public AssemblyImporter(MetaDataImporter metaDataImporter)
    {
      myMetaDataImporter = metaDataImporter;
    }

    /// <summary>
    /// Each assembly's import is released before the dispenser that opened it. Clearing the map
    /// afterwards makes any later call that touches it throw.
    /// </summary>
    public void Dispose()
    {
      foreach(MDAssembly assembly in myPathToMDAssemblyMap.Values)
        ReleaseComObject(assembly.Import);
      ReleaseComObject(myMetaDataDispenserEx);
      myPathToMDAssemblyMap = null;
    }

    public MDAssembly[] GetImportedAssemblies()
    {
      return (MDAssembly[]) new ArrayList(myPathToMDAssemblyMap.Values).ToArray(typeof (MDAssembly));
    }

    /// <summary>
    /// Keyed by FileSystemPath, so adding the same directory twice keeps one entry.
    /// </summary>
    public void AddDirectoryForReferencedAssemblies(string directoryName)
    {
      myReferenceDirectories[new FileSystemPath(directoryName)] = new DirectoryInfo(directoryName);
    }

    /// <summary>
    /// Null when no assembly was loaded from that exact path.
    /// </summary>
    public MDAssembly GetAssembly(FileSystemPath path)
    {
      return (MDAssembly) myPathToMDAssemblyMap[path];
    }

    /// <summary>
    /// A path already in the map returns its existing MDAssembly without reopening or re-resolving
    /// it. If OpenScope throws, the error is only logged and null comes back.
    /// </summary>
    public MDAssembly LoadFrom(FileInfo fileInfo)
    {
      MDAssembly existingAssembly =
        (MDAssembly) myPathToMDAssemblyMap[new FileSystemPath(fileInfo.FullName)];
      if (existingAssembly != null) return existingAssembly;
      IMetaDataImport import = null;
      try
      {
        Guid iidImport = Constants.IID_IMetaDataImport;
        object import1 = null;
        myMetaDataDispenserEx.OpenScope(fileInfo.FullName, 0,
                                           ref iidImport, out import1);
        import = (IMetaDataImport) import1;
      }
      catch (Exception e)
      {
        Logger.LogExceptionSilently(e);
      }
      MDAssembly result = null;
      if (import != null)
      {        
        result = CreateAssembly(import, fileInfo.FullName);
        if (result == null) return null;
        // The new assembly is already in the map at this point, so a reference chain that leads
        // back to the same file gets the existing entry.
        result.ResolveAssemblyReferences(true);
        // Earlier assemblies may now match a reference they could not resolve before. The false
        // flag asks only to match, not to load.
        foreach (MDAssembly assembly in myPathToMDAssemblyMap.Values)
          assembly.ResolveAssemblyReferences(false);
      }
      return result;
    }

    public IEnumerable MDAssemblyList
    {
      get
      {
        return myPathToMDAssemblyMap.Values;
      }
    }

    /// <summary>
    /// Works on a snapshot array of the loaded assemblies, taken after any loading, and a parallel
    /// array of their names. ChooseAssemblyName reports the chosen index, and a negative index
    /// means no match, which gives null.
    /// </summary>
    public MDAssembly ResolveAssemblyByName(AssemblyName referenceName, bool loadReferencedAssembly)
    {
      if(loadReferencedAssembly)
        LoadInternal(referenceName);
      MDAssembly[] importedAssemblies = (MDAssembly[]) new ArrayList(myPathToMDAssemblyMap.Values).
        ToArray(typeof (MDAssembly));

      AssemblyName[] assemblyNames = new AssemblyName[importedAssemblies.Length];
      for(int i = 0; i < importedAssemblies.Length; i++)
      {
        MDAssembly assembly = importedAssemblies[i];
        assemblyNames[i] = assembly.AssemblyName;
      }
      int matchIndex;
      
      AssemblyIdentity.ChooseAssemblyName(referenceName, assemblyNames, out matchIndex);
      if (matchIndex < 0) return null;
      return importedAssemblies[matchIndex];
    }

    public MDAssembly Load(AssemblyName assemblyName)
    {
      return ResolveAssemblyByName(assemblyName, true);
    }

    private MDAssembly CreateAssembly(IMetaDataImport import,
                                 string fullName)
    {
      MDAssembly result = null;
      int pcchName;
      Guid ptMVID;
      ptMVID = new Guid();
      ptMVID = Guid.Empty;
      import.GetScopeProps(MDInfo.NAME_BUFFER,
        MDInfo.NAME_BUFFER.Length, out pcchName, ref ptMVID);
      try
      {
        result = new MDAssembly(import, fullName, myMetaDataImporter);
        myPathToMDAssemblyMap[new FileSystemPath(fullName)] = result;
      }
      catch(Exception e)
      {
        System.Console.WriteLine(e.ToString());
        Logger.LogException(e);
      }
      return result;
    }

    /// <summary>
    /// Every existing candidate is loaded, not just the first. A Name.dll found in two reference
    /// directories yields two MDAssemblies under different paths, and the later name match picks
    /// between them. The runtime directory is tried last.
    /// </summary>
    private void LoadInternal(AssemblyName assemblyName)
    {
      FileInfo fileInfo;
      foreach(DirectoryInfo directoryInfo in myReferenceDirectories.Values)
      {
        fileInfo = new FileInfo(Path.Combine(directoryInfo.FullName, assemblyName.Name + ".dll"));
        if(fileInfo.Exists)
          LoadFrom(fileInfo);
      }
      fileInfo = new FileInfo(Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), assemblyName.Name + ".dll"));
      if(fileInfo.Exists)
        LoadFrom(fileInfo);
    }

    private void ReleaseComObject(object comObject)
    {
      // The managed metadata reader (stubs/CorMetaData) is no COM object: disposing frees it.
      if (!Marshal.IsComObject(comObject))
      {
        (comObject as IDisposable)?.Dispose();
        return;
      }
      int nRefCount = Marshal.ReleaseComObject(comObject);
      while(nRefCount > 0)
        nRefCount = Marshal.ReleaseComObject(comObject);
    }

    private MetaDataImporter myMetaDataImporter;
    private Hashtable myReferenceDirectories = new Hashtable();
    private Hashtable myPathToMDAssemblyMap = new Hashtable();
    private MetaDataDispenserEx myMetaDataDispenserEx = (MetaDataDispenserEx)
      new CorMetaDataDispenserExClass();
  }
}
