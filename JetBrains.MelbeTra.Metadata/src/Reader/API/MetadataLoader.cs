/*
 * Loads assemblies from metadata and caches them, both by file path and by assembly name, so
 * repeated loads return the same object. It also keeps a table of well-known primitive types keyed
 * by full name. Each entry starts as an UnresolvedTypeInfo placeholder and is swapped for the real
 * type info when an assembly whose name starts with mscorlib is registered with
 * referenced-assembly loading on. Dispose disposes every assembly loaded so far.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

using JetBrains.MelbeTra.Metadata.Reader.Impl;
using JetBrains.MelbeTra.Metadata.Access;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Metadata.Reader.API
{
  public class MetadataLoader : IDisposable
  {
    /// <summary>
    /// Two-way mapping between ElementType and full type name. It turns an element type into a name
    /// for GetWellKnownType and a name back into an element type for FindElementType.
    /// </summary>
    private static BidirectionalMap<ElementType, string> ourElementTypeFullNames =
      new BidirectionalMap<ElementType, string> ();

    /// <summary>
    /// Fills the map once per process. The names mapped here decide which keys the well-known table
    /// gets in every loader.
    /// </summary>
    static MetadataLoader()
    {
      ourElementTypeFullNames.SetMapping(ElementType.BOOLEAN, "System.Boolean", false);
      ourElementTypeFullNames.SetMapping(ElementType.CHAR, "System.Char", false);
      ourElementTypeFullNames.SetMapping(ElementType.I, "System.IntPtr", false);
      ourElementTypeFullNames.SetMapping(ElementType.I1, "System.SByte", false);
      ourElementTypeFullNames.SetMapping(ElementType.I2, "System.Int16", false);
      ourElementTypeFullNames.SetMapping(ElementType.I4, "System.Int32", false);
      ourElementTypeFullNames.SetMapping(ElementType.I8, "System.Int64", false);
      ourElementTypeFullNames.SetMapping(ElementType.OBJECT, "System.Object", false);
      ourElementTypeFullNames.SetMapping(ElementType.R4, "System.Single", false);
      ourElementTypeFullNames.SetMapping(ElementType.R8, "System.Double", false);
      ourElementTypeFullNames.SetMapping(ElementType.STRING, "System.String", false);
      ourElementTypeFullNames.SetMapping(ElementType.U, "System.UIntPtr", false);
      ourElementTypeFullNames.SetMapping(ElementType.U1, "System.Byte", false);
      ourElementTypeFullNames.SetMapping(ElementType.U2, "System.UInt16", false);
      ourElementTypeFullNames.SetMapping(ElementType.U4, "System.UInt32", false);
      ourElementTypeFullNames.SetMapping(ElementType.U8, "System.UInt64", false);
      ourElementTypeFullNames.SetMapping(ElementType.VOID, "System.Void", false);
      
      ourElementTypeFullNames.SetMapping(ElementType.TYPEDBYREF, "System.TypedReference", false);
      ourElementTypeFullNames.SetMapping(ElementType.TYPE, "System.Type", false);
      ourElementTypeFullNames.SetMapping(ElementType.ENUM, "System.Enum", false);
    }

    /// <summary>
    /// The paths are handed to DefaultAssemblyResolver, which serves Load by name.
    /// </summary>
    public MetadataLoader(params string[] paths) : this(new DefaultAssemblyResolver(paths))
    {
    }

    public MetadataLoader(IAssemblyResolver resolver)
    {
      Logger.Assert (resolver != null, "resolver != null");
      
      myResolver = resolver;
      
      // Seeds a placeholder for each mapped name, so GetWellKnownType returns non-null even before
      // mscorlib is loaded.
      foreach (string fqn in ourElementTypeFullNames.RightKeys)
      {
        myWellKnownTypesByName.Add(fqn, new UnresolvedTypeInfo(fqn));
      }
    }
    
    
    private IAssemblyResolver myResolver;

    /// <summary>
    /// Loads an assembly from the specified file.
    /// </summary>
    /// <param name="file">The name of the file to load the metadata from.</param>
    /// <returns>Loaded assembly.</returns>
    public IMetadataAssembly LoadFrom(string file, bool dontLoadReferencedAssemblies)
    {
      Logger.Assert(file != null, "file != null");
      Logger.Assert(file.Length > 0, "file.Length > 0");

      // The path cache is checked first, so loading the same file again returns the cached object
      // without reopening its metadata.
      IMetadataAssembly loadedAssembly = GetLoadedAssemblyByPath(file);
      if (loadedAssembly != null)
        return loadedAssembly;
      
      // Null here means the file has no metadata or could not be opened, and that null is returned
      // to the caller.
      IMetadataAccess access = MetadataProvider.GetFromFile (file);

      if (access == null)
        return null;

      // A COMException is logged instead of propagating. The result is then whatever
      // loadedAssembly held at the throw, which is null if the constructor itself failed.
      try
      {
        loadedAssembly = new MetadataAssembly(access, this, dontLoadReferencedAssemblies);
        ((MetadataAssembly)loadedAssembly).SetLocation(file);

        RegisterAssembly(loadedAssembly, !dontLoadReferencedAssemblies);
      }
      catch (COMException ex)
      {
        Logger.LogExceptionSilently(ex);
      }

      return loadedAssembly;
    }

    public IMetadataAssembly Load(AssemblyName fullName, bool dontLoadReferencedAssemblies)
    {
      Logger.Assert(fullName != null, "fullName != null");

      // Checks the name cache first, using MetadataUtil.MatchAssemblyNames against each loaded
      // assembly.
      IMetadataAssembly loadedAssembly = GetLoadedAssemblyByName(fullName);
      if (loadedAssembly != null)
        return loadedAssembly;

      string fileLocation;
      // The resolver also reports the file location. That location is stored as Location, so a
      // later LoadFrom of the same file hits the path cache.
      IMetadataAccess access = myResolver.ResolveAssembly(fullName, out fileLocation);

      if (access == null)
        return null;

      try
      {
        loadedAssembly = new MetadataAssembly(access, this, dontLoadReferencedAssemblies);
        ((MetadataAssembly)loadedAssembly).SetLocation(fileLocation);
        RegisterAssembly(loadedAssembly, !dontLoadReferencedAssemblies);
      }
      catch (COMException ex)
      {
        Logger.LogExceptionSilently(ex);
      }
      
      return loadedAssembly;
    }

    /// <summary>
    /// Loaded assemblies in registration order. Both cache lookups scan it linearly.
    /// </summary>
    private ArrayList myLoadedAssemblies = new ArrayList();
    /// <summary>
    /// Maps each well-known full name to either its placeholder or the type info bound from
    /// mscorlib.
    /// </summary>
    private Hashtable myWellKnownTypesByName = new Hashtable();

    private IMetadataAssembly GetLoadedAssemblyByName(AssemblyName name)
    {
      foreach (IMetadataAssembly loadedAssembly in myLoadedAssemblies)
        if (MetadataUtil.MatchAssemblyNames(loadedAssembly.AssemblyName, name))
          return loadedAssembly;

      return null;
    }

    private IMetadataAssembly GetLoadedAssemblyByPath(string path)
    {
      // Both paths are expanded to full paths and lowercased invariantly before comparison, so a
      // relative path and a differently cased absolute path to the same file match.
      string pathFileUC = Path.GetFullPath(path).ToLower(CultureInfo.InvariantCulture);
      foreach (IMetadataAssembly loadedAssembly in myLoadedAssemblies)
      {
        string loadedFileUC = Path.GetFullPath (loadedAssembly.Location).ToLower (CultureInfo.InvariantCulture);
        if (loadedFileUC == pathFileUC)
          return loadedAssembly;
      }

      return null;
    }

    private void RegisterAssembly(IMetadataAssembly assembly, bool loadReferencedAssemblies)
    {
      myLoadedAssemblies.Add(assembly);
      
      // Binding happens only when referenced-assembly loading is on and the lowercased name starts
      // with "mscorlib". For example, "MSCorLib" qualifies.
      if (loadReferencedAssemblies && assembly.AssemblyName.Name.ToLower (CultureInfo.InvariantCulture).StartsWith ("mscorlib"))
      {
        myMscoribAssembly = assembly;
        BindWellKnownTypes();
      }
    }

    private IMetadataAssembly myMscoribAssembly;

    private void BindWellKnownTypes()
    {
      foreach (string fqn in ourElementTypeFullNames.RightKeys)
      {
        // Looks up each mapped name, such as "System.Int32", in the registered mscorlib.
        IMetadataTypeInfo typeInfo = myMscoribAssembly.GetTypeInfoFromQualifiedName(fqn, false);

        // Only placeholders are overwritten, so types bound by the first mscorlib registration
        // stay in place for any later one.
        if (myWellKnownTypesByName[fqn] is UnresolvedTypeInfo)
          myWellKnownTypesByName[fqn] = typeInfo;
      }
    }
    
    /// <summary>
    /// Returns the placeholder or the bound info. The assertion fires for a name outside the map,
    /// since a Hashtable lookup of a missing key yields null.
    /// </summary>
    internal IMetadataTypeInfo GetWellKnownType(string fqn)
    {
      Logger.Assert(fqn != null, "fqn != null");
      Logger.Assert(fqn.Length > 0, "fqn.Length > 0");
        
      IMetadataTypeInfo typeInfo = (IMetadataTypeInfo)myWellKnownTypesByName[fqn];
      Logger.Assert(typeInfo != null, string.Format("typeInfo != null for {0}", fqn));
      
      return typeInfo;
    }

    /// <summary>
    /// Goes from element type to name to type info. Example: ElementType.I4 gives "System.Int32",
    /// which is then looked up.
    /// </summary>
    internal IMetadataTypeInfo GetWellKnownType(ElementType elementType)
    {
      return GetWellKnownType(ourElementTypeFullNames.GetRightByLeft(elementType));
    }

    /// <summary>
    /// The reverse direction: a type named "System.Int32" gives ElementType.I4, and any unmapped
    /// name gives ElementType.End.
    /// </summary>
    internal ElementType FindElementType(IMetadataTypeInfo metadataTypeInfo)
    {
      string fqn = metadataTypeInfo.FullyQualifiedName;
      if (ourElementTypeFullNames.ContainsRight(fqn))
        return ourElementTypeFullNames.GetLeftByRight(fqn);
      else
        return ElementType.End;
    }

    /// <summary>
    /// Disposes each loaded assembly, casting it to MetadataAssembly. The list itself is not
    /// cleared.
    /// </summary>
    public void Dispose()
    {
      foreach (MetadataAssembly assembly in myLoadedAssemblies)
        assembly.Dispose();
    }
  }
}
