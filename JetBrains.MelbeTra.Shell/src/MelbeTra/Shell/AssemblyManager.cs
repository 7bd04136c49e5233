/*
 * Keeps the set of loaded assemblies and tells each registered type-loading handler which types
 * carry the attributes it asks for. At construction it reads an XML list from a manifest resource,
 * loads the named assemblies and builds, for each, an index from attribute full name to type
 * names; later batches arrive through LoadAssemblies. Each new batch is recorded in myAssemblies
 * and dispatched to every current handler, while a handler registered later is caught up on
 * everything already recorded. UnloadAssemblies removes assemblies and reports their matching
 * types to every handler through TypesUnloaded.
 */
namespace JetBrains.MelbeTra.Shell
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Reflection;
  using System.Xml;

  using JetBrains.MelbeTra.Metadata.Access;
  using JetBrains.MelbeTra.Metadata.Reader.API;
  using JetBrains.MelbeTra.Util;
  using JetBrains.MelbeTra.Util.DataStructures;

  internal class AssemblyManager
  {
    public AssemblyManager( Assembly configurationAssembly, string assembliesListResourceName, string configuration )
    {
      myConfigurationAssembly = configurationAssembly;
      myAssembliesListResourceName = assembliesListResourceName;
      myConfiguration = configuration;
      // Loading happens in the constructor, before any handler can register; handlers catch up
      // when they register. A shell without a list (a test shell) loads assemblies only when
      // asked to.
      if ( assembliesListResourceName != null )
      {
        ICollection<AssemblyDescriptor> assemblies = FetchAllAssemblies();
        LoadAssemblies( assemblies );
      }
    }

    public void RegisterTypeLoadingHandler( ITypeLoadingHandler handler )
    {
      RegisterHandler( handler );
    }

    public void UnregisterTypeLoadingHandler( ITypeLoadingHandler handler )
    {
      UnregisterHandler( handler );
    }

    /// <summary>
    /// The handler is added before the catch-up dispatch, so it gets TypesLoaded at once for every
    /// assembly already in myAssemblies, and again for each later batch.
    /// </summary>
    private void RegisterHandler( ITypeLoadingHandler handler )
    {
      myTypeLoadingHandlers.Add( handler );
      DispatchLoadAssembliesToHandler( myAssemblies.Values, handler );
    }

    private void UnregisterHandler( ITypeLoadingHandler handler )
    {
      // An unknown handler only trips the assert; Remove still runs, and List.Remove of an absent
      // item changes nothing.
      Logger.Assert( myTypeLoadingHandlers.Contains( handler ), "Attempt to unregister handler which is not registered" ); 
      myTypeLoadingHandlers.Remove( handler );
    }

    /// <summary>
    /// Wraps raw assemblies in descriptors with no excluded types and indexes them against a
    /// resolver that knows only this batch, before the common path.
    /// </summary>
    public void LoadAssemblies( Assembly[] assemblies )
    {
      List<AssemblyDescriptor> list = new List<AssemblyDescriptor>( assemblies.Length );
      for ( int i = 0; i < assemblies.Length; i++ )
        list.Add( new AssemblyDescriptor( assemblies[ i ] ) );

      MyAssemblyResolver resolver = new MyAssemblyResolver( list );
      BuildAssemblyIndices( list, resolver );

      LoadAssemblies( list );
    }

    /// <summary>
    /// A descriptor whose assembly is already recorded is dropped, so loading the same assembly
    /// twice dispatches it once. Every descriptor passed here needs its AttributesToTypes index
    /// built, or BuildListsOfTypes asserts and reports none of its types.
    /// </summary>
    public void LoadAssemblies( ICollection<AssemblyDescriptor> assemblies )
    {
      List<AssemblyDescriptor> toAdd = new List<AssemblyDescriptor>();
      foreach ( AssemblyDescriptor descriptor in assemblies )
      {
        Assembly assembly = descriptor.Assembly;
        if ( !myAssemblies.ContainsKey( assembly ) )
        {
          toAdd.Add( descriptor );
          myAssemblies.Add( assembly, descriptor );
        }
      }

      int t1 = Environment.TickCount;
      {
        // Copied to an array so a handler that registers or unregisters handlers inside
        // TypesLoaded does not modify the list being enumerated, which would throw.
        ITypeLoadingHandler[] handlers = myTypeLoadingHandlers.ToArray();
        foreach ( ITypeLoadingHandler handler in handlers )
          DispatchLoadAssembliesToHandler( toAdd, handler );
      }
      {
        int t2 = Environment.TickCount;
        Logger.LogMessage( "TypeLoadingHandlers: {0} msec", t2 - t1 );
      }
    }

    private void DispatchLoadAssembliesToHandler( ICollection<AssemblyDescriptor> list, ITypeLoadingHandler handler )
    {
      ICollection<Assembly> relevantAssemblies;
      ICollection<Type> relevantTypes;
      BuildListsOfTypes( handler, list, out relevantAssemblies, out relevantTypes );
      handler.TypesLoaded( relevantAssemblies, relevantTypes );
    }

    /// <summary>
    /// Every assembly in the batch is reported to the handler, even one with no matching types. A
    /// type is reported only when its name is listed in the index under one of the handler's
    /// attribute names, is not excluded, loads from that assembly, and carries the attribute itself
    /// (IsDefined with inherit false).
    /// </summary>
    private static void BuildListsOfTypes( ITypeLoadingHandler handler, ICollection<AssemblyDescriptor> list, out ICollection<Assembly> relevantAssemblies, out ICollection<Type> relevantTypes )
    {
      relevantTypes = new Util.HashSet<Type>();
      relevantAssemblies = new Util.HashSet<Assembly>();

      Type[] attributes = handler.AttributeTypes;
      foreach ( AssemblyDescriptor e in list )
      {
        Assembly asm = e.Assembly;
        OneToSetMap<string, string> map = e.AttributesToTypes;
        relevantAssemblies.Add( asm );
        if ( map == null )
        {
          Logger.Assert( false, "Assembly {0} - index not built", asm.GetName().Name );
          continue;
        }

        // Example: the handler asks for attribute X, the index maps X's full name to {A.B, A.C},
        // and A.C is excluded; then only A.B is loaded and checked.
        for ( int i = 0; i < attributes.Length; i++ )
        {
          Type attr = attributes[ i ];
          if ( !map.ContainsKey( attr.FullName ) )
            continue;

          // all matching types are located in the current assembly
          foreach ( string typeName in map[ attr.FullName ] )
          {
            if ( e.ExcludedTypes.Contains( typeName ) )
              continue;

            // Load failures of one type are swallowed so the rest of the batch is still reported.
            try
            {
              Type type = asm.GetType( typeName, false );
              if ( type != null && type.IsDefined( attr, false ) )
                  relevantTypes.Add( type );
            }
            catch ( FileLoadException )
            {
              // odd behavior of Reflection API?
            }
            catch ( TypeLoadException )
            {   
              // This should not happen but it does. Stops loading some other assemblies
            }
            catch ( ReflectionTypeLoadException )
            {
              // Cannot load type - eg. when referring to missing assembly
            }
          }
        }
      }
    }

    /// <summary>
    /// Unknown assemblies are logged and skipped. The rest leave myAssemblies before handlers are
    /// told, and each handler gets the same filtered lists as at load time.
    /// </summary>
    public void UnloadAssemblies( Assembly[] assemblies )
    {
      List<AssemblyDescriptor> assemblyList = new List<AssemblyDescriptor>();

      foreach ( Assembly assembly in assemblies )
      {
        if ( !myAssemblies.ContainsKey( assembly ) )
        {
          Logger.LogError( "Assembly {0} is not loaded", assembly.GetName() );
          continue;
        }
        AssemblyDescriptor descr = myAssemblies[ assembly ];
        myAssemblies.Remove( assembly );
        assemblyList.Add( descr );
      }

      {
        ITypeLoadingHandler[] handlers = myTypeLoadingHandlers.ToArray();
        foreach ( ITypeLoadingHandler handler in handlers )
        {
          ICollection<Assembly> relevantAssemblies;
          ICollection<Type> relevantTypes;
          BuildListsOfTypes( handler, assemblyList, out relevantAssemblies, out relevantTypes );
          handler.TypesUnloaded( relevantAssemblies, relevantTypes );
        }
      }
    }

    /// <summary>
    /// Looks for the list resource first in the assembly defining the running Shell instance's
    /// type, then in the configuration assembly. External XML resolution is off. Any failure is
    /// logged and yields null.
    /// </summary>
    private XmlDocument GetAssembliesDocument()
    {
      try
      {
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;

        Stream stream = Assembly.GetAssembly(Shell.Instance.GetType()).GetManifestResourceStream( myAssembliesListResourceName );

        if ( stream == null )
          stream = myConfigurationAssembly.GetManifestResourceStream( myAssembliesListResourceName );

        doc.Load( stream );

        return doc;
      }
      catch ( Exception ex )
      {
        Logger.LogException( ex );
        return null;
      }
    }

    private ICollection<AssemblyDescriptor> FetchAllAssemblies()
    {
      List<AssemblyDescriptor> list = new List<AssemblyDescriptor>();
      XmlDocument doc = GetAssembliesDocument();
      XmlNode dll = doc.SelectSingleNode( "Assemblies" );

      MyAssemblyResolver resolver = new MyAssemblyResolver();

      // An Assembly element is skipped only when its configurations attribute is neither empty nor
      // "*", the manager has a configuration, and that exact name is not among the
      // semicolon-separated values. Example: "Debug;Test" keeps it for "Test" and skips it for
      // "Release".
      foreach ( XmlElement node in dll.SelectNodes( "Assembly" ) )
      {
        string configurations = node.GetAttribute( "configurations" );
        if ( configurations != "" && configurations != "*" && myConfiguration != null )
        {
          string[] values = configurations.Split( ';' );
          if ( Array.IndexOf( values, myConfiguration ) < 0 )
            continue;
        }

        string assemblyName = node.GetAttribute( "name" );
        List<string> excludedTypes = new List<string>();
        // GetElementsByTagName matches ExcludedType elements at any depth below the Assembly
        // element, not only direct children.
        foreach ( XmlElement typeNode in node.GetElementsByTagName( "ExcludedType" ) )
          excludedTypes.Add( typeNode.GetAttribute( "name" ) );

        // An assembly that fails to load is logged and left out, so it gets neither a descriptor
        // nor a resolver entry.
        try
        {
          Assembly asm = Assembly.Load( assemblyName );
          list.Add( new AssemblyDescriptor( assemblyName, asm, excludedTypes ) );
          resolver.Register( asm );
        }
        catch ( FileNotFoundException )
        {
          Logger.LogMessage( "Could not find assembly {0}", assemblyName );
        }
        catch ( Exception ex )
        {
          Logger.LogException( ex );
        }
      }
      // Indexing waits until every listed assembly is registered, so the resolver handed to the
      // index builder knows all of them by simple name.
      BuildAssemblyIndices( list, resolver );
      return list;
    }

    /// <summary>
    /// One TypeIndexBuilder, disposed at the end, indexes each descriptor by its assembly name. The
    /// AttributesToTypes setter asserts the map was not already set, so each descriptor is meant to
    /// be indexed once.
    /// </summary>
    private static void BuildAssemblyIndices( List<AssemblyDescriptor> list, MyAssemblyResolver resolver )
    {
      int t1 = Environment.TickCount;

      using ( TypeIndexBuilder indexBuilder = new TypeIndexBuilder( resolver ) )
      {
        foreach ( AssemblyDescriptor e in list )
        {
          OneToSetMap<string, string> map;
          indexBuilder.BuildIndex( e.AssemblyName, out map );
          e.AttributesToTypes = map;
        }
      }

      int t2 = Environment.TickCount;
      Logger.LogMessage( "Building Type Index: {0}", t2 - t1 );
    }

    /// <summary>
    /// Pairs a loaded assembly with its attribute-to-type-name index and the type names to skip.
    /// The single-argument constructor uses the simple name and leaves ExcludedTypes as a shared
    /// empty collection.
    /// </summary>
    public class AssemblyDescriptor
    {
      private readonly string myAssemblyName;
      private Assembly myAssembly;
      private ICollection<string> myExcludedTypes = EmptyArray< string >.Instance;
      private OneToSetMap<string, string> myAttributesToTypes;

      public AssemblyDescriptor( Assembly assembly )
      {
        myAssemblyName = assembly.GetName().Name;
        myAssembly = assembly;
      }

      public AssemblyDescriptor( string assemblyName, Assembly assembly, ICollection<string> excludedTypes )
      {
        myAssemblyName = assemblyName;
        myAssembly = assembly;
        myExcludedTypes = excludedTypes;
      }

      public Assembly Assembly
      {
        get { return myAssembly; }
      }

      public ICollection<string> ExcludedTypes
      {
        get { return myExcludedTypes; }
      }

      public OneToSetMap<string, string> AttributesToTypes
      {
        get { return myAttributesToTypes; }
        set
        {
          Logger.Assert( myAttributesToTypes == null );
          myAttributesToTypes = value;
        }
      }

      public string AssemblyName
      {
        get { return myAssemblyName; }
      }

      public override string ToString()
      {
        return myAssembly.FullName;
      }
    }

    /// <summary>
    /// Resolves by simple name only, ignoring version and culture, and returns metadata read from
    /// the registered assembly's file; an unknown name gives null and a null location.
    /// </summary>
    private class MyAssemblyResolver : IAssemblyResolver
    {
      public MyAssemblyResolver()
      {
      }

      public MyAssemblyResolver( ICollection<AssemblyDescriptor> descriptors )
      {
        foreach ( AssemblyDescriptor descriptor in descriptors )
          Register( descriptor.Assembly );
      }

      public void Register( Assembly assembly )
      {
        // Dictionary.Add throws if a second assembly with the same simple name is registered.
        myNameToLocation.Add( assembly.GetName().Name, assembly.Location );
      }

      public IMetadataAccess ResolveAssembly( AssemblyName name, out string assemblyLocation )
      {
        if ( myNameToLocation.TryGetValue( name.Name, out assemblyLocation ) )
          return MetadataProvider.GetFromFile( assemblyLocation );

        return null;
      }

      private Dictionary<string, string> myNameToLocation = new Dictionary<string, string>();
    }

    private readonly Assembly myConfigurationAssembly;
    private readonly string myAssembliesListResourceName;
    private readonly string myConfiguration;
    /// <summary>
    /// Everything loaded and not yet unloaded; a newly registered handler is caught up on exactly
    /// this set.
    /// </summary>
    private Dictionary<Assembly, AssemblyDescriptor> myAssemblies = new Dictionary<Assembly, AssemblyDescriptor>();
    private List<ITypeLoadingHandler> myTypeLoadingHandlers = new List<ITypeLoadingHandler>();
  }
}
