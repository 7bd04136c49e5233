/*
 * Front end of the metadata reader that hands assembly loading, directory lookup and reference
 * resolution to an AssemblyImporter built in the constructor, and type queries to a
 * TypeDataImporter. Every type-related member first calls PrepareToLoadTypes, which creates the
 * type importer once from the assemblies loaded at that moment, so mscorlib must already be loaded
 * before the first type query. Dispose releases only the assembly importer.
 */
using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using JetBrains.MelbeTra.Util.MetaData.Tests;

namespace JetBrains.MelbeTra.Util.MetaData
{
  public class MetaDataImporter : IDisposable
  {
    /// <summary>
    /// Holds the loaded assemblies; created once in the constructor and released by Dispose.
    /// </summary>
    AssemblyImporter myAssemblyImporter;
    /// <summary>
    /// Stays null until a type query needs it; a failed creation leaves it null, so the next query
    /// tries again.
    /// </summary>
    TypeDataImporter myTypeDataImporter = null;

    public MetaDataImporter()
    {
      // The assembly importer receives this instance so it can call back into it.
      myAssemblyImporter = new AssemblyImporter(this);
    }

    /// <summary>
    /// Loads the given assemblies (and what they reference) at once.
    /// </summary>
    public MetaDataImporter(FileInfo[] assemblies) : this()
    {
      foreach (FileInfo assembly in assemblies)
        LoadFrom(assembly);
    }

    /// <summary>
    /// How far apart two assembly names are: long.MaxValue for different names; else the
    /// differences of the version parts, weighted from major down to revision (0 for equal
    /// versions, or when either name has none).
    /// </summary>
    public static long Distance(AssemblyName name1, AssemblyName name2)
    {
      // Names are compared case-insensitively with the invariant culture, so "System" and "SYSTEM"
      // count as the same assembly.
      if (string.Compare(name1.Name, name2.Name, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
        return long.MaxValue;
      if (name1.Version == null || name2.Version == null)
        return 0;
      return (Math.Abs((long) name1.Version.Major - name2.Version.Major) << 48) + (Math.Abs((long) name1.Version.Minor - name2.Version.Minor) << 32)
        + (Math.Abs((long) name1.Version.Build - name2.Version.Build) << 16) + Math.Abs((long) name1.Version.Revision - name2.Version.Revision);
    }

    private void PrepareToLoadTypes()
    {
      if (myTypeDataImporter == null)
      {
        // Create scans the current assembly list for mscorlib and returns null when it is not
        // there, which the assertion then reports.
        myTypeDataImporter = TypeDataImporter.Create(myAssemblyImporter.MDAssemblyList, this);
        Logger.Assert(myTypeDataImporter != null);
      }
    }

    #region IDisposable implementation

    /// <summary>
    /// Only the assembly importer is released; the type importer is not touched.
    /// </summary>
    public void Dispose()
    {
      myAssemblyImporter.Dispose();
    }

    #endregion

    #region Public methods to load type informations

    /// <summary>
    /// Both delegate base types are read from mscorlib through the type importer.
    /// </summary>
    public MDTypeInfo DelegateType { get { PrepareToLoadTypes();return myTypeDataImporter.DelegateType; } }
    public MDTypeInfo MulticastDelegateType { get { PrepareToLoadTypes();return myTypeDataImporter.MutlicastDelegateType; } }

    public void AddDirectoryForReferencedAssemblies(string directoryName)
    {
      myAssemblyImporter.AddDirectoryForReferencedAssemblies(directoryName);
    }

    public void SetDirectoriesForReferencedAssemblies(DirectoryInfo[] directories)
    {
      // Each directory is added by its full path, in array order.
      foreach (DirectoryInfo directory in directories)
        AddDirectoryForReferencedAssemblies(directory.FullName);
    }

    public MDAssembly GetAssembly(FileSystemPath path)
    {
      return myAssemblyImporter.GetAssembly(path);
    }

    public MDAssembly GetAssembly(string path)
    {
      return GetAssembly(new FileSystemPath(path));
    }

    /// <summary>
    /// The loaded mscorlib, which the type queries read the well-known types from.
    /// </summary>
    public MDAssembly GetCorAssembly()
    {
      PrepareToLoadTypes();
      return myTypeDataImporter.CorAssembly;
    }

    public MDAssembly LoadFrom(FileInfo fileInfo)
    {
      return myAssemblyImporter.LoadFrom(fileInfo);
    }

    public MDAssembly Load(AssemblyName assemblyName)
    {
      return myAssemblyImporter.Load(assemblyName);
    }

    internal MDAssembly[] GetImportedAssemblies()
    {
      return myAssemblyImporter.GetImportedAssemblies();
    }

    internal MDAssembly ResolveAssemblyByName(System.Reflection.AssemblyName referenceName, bool loadReferencedAssembly)
    {
      return myAssemblyImporter.ResolveAssemblyByName(referenceName, loadReferencedAssembly);
    }

    /// <summary>
    /// Reads one encoded type from buffer starting at cursor and leaves cursor just past it.
    /// </summary>
    internal MDTypeInfo DecodeType(MDAssembly assembly, byte[] buffer, ref int cursor)
    {
      PrepareToLoadTypes();
      return myTypeDataImporter.DecodeType(assembly, buffer, ref cursor);
    }

    internal MDTypeInfo ObjectType
    {
      get
      {
        PrepareToLoadTypes();
        return myTypeDataImporter.ObjectType;
      }
    }

    internal MDTypeInfo GetWellKnownType(Type type)
    {
      PrepareToLoadTypes();
      return myTypeDataImporter.GetWellKnownType(type);
    }

    internal MDTypeInfo GetWellKnownType(ElementType elementType)
    {
      PrepareToLoadTypes();
      return myTypeDataImporter.GetWellKnownType(elementType);
    }

    /// <summary>
    /// Maps a resolved type back to its TypeCode through the type importer's table.
    /// </summary>
    internal TypeCode GetTypeCodeByTypeInfo(MDTypeInfo info)
    {
      PrepareToLoadTypes();
      return myTypeDataImporter.GetTypeCodeByTypeInfo(info);
    }

    #endregion
  }
}
