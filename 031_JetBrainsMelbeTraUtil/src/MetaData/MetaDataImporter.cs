using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using JetBrains.MelbeTra.Util.MetaData.Tests;

namespace JetBrains.MelbeTra.Util.MetaData
{
  /// <summary>
  /// Front end over the assembly and type importers; the type importer is built lazily on first
  /// use.
  /// </summary>
  public class MetaDataImporter : IDisposable
  {
    AssemblyImporter myAssemblyImporter;
    TypeDataImporter myTypeDataImporter = null;

    public MetaDataImporter()
    {
      myAssemblyImporter = new AssemblyImporter(this);
    }

    /// <summary>
    /// Builds the type importer once, on first demand, from the assemblies already loaded, so
    /// mscorlib must be loaded before any type query.
    /// </summary>
    private void PrepareToLoadTypes()
    {
      if (myTypeDataImporter == null)
      {
        myTypeDataImporter = TypeDataImporter.Create(myAssemblyImporter.MDAssemblyList, this);
        // Create returns null when no mscorlib.dll is among the loaded assemblies; the members
        // below dereference the result.
        Logger.Assert(myTypeDataImporter != null);
      }
    }

    #region IDisposable implementation

    /// <summary>
    /// Only the assembly importer holds resources; the type importer is just dropped.
    /// </summary>
    public void Dispose()
    {
      myAssemblyImporter.Dispose();
    }

    #endregion

    #region Public methods to load type informations

    /// <summary>
    /// Both properties force the type importer to exist before reading from it.
    /// </summary>
    public MDTypeInfo DelegateType { get { PrepareToLoadTypes();return myTypeDataImporter.DelegateType; } }
    public MDTypeInfo MulticastDelegateType { get { PrepareToLoadTypes();return myTypeDataImporter.MutlicastDelegateType; } }

    public void AddDirectoryForReferencedAssemblies(string directoryName)
    {
      myAssemblyImporter.AddDirectoryForReferencedAssemblies(directoryName);
    }

    public MDAssembly GetAssembly(FileSystemPath path)
    {
      return myAssemblyImporter.GetAssembly(path);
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
    /// Reads one type from a signature blob starting at cursor and advances cursor past it.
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

    internal TypeCode GetTypeCodeByTypeInfo(MDTypeInfo info)
    {
      PrepareToLoadTypes();
      return myTypeDataImporter.GetTypeCodeByTypeInfo(info);
    }

    #endregion
  }
}
