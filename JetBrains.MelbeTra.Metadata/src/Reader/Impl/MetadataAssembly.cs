/*
 * Reads one assembly's metadata lazily and resolves types and methods from tokens and from
 * qualified names. The constructor reads only the assembly info and its reference list. Type
 * definitions are built on first need by LoadTypes, and referenced assemblies are loaded through
 * the loader on first need by LoadReferencedAssemblies. TypeRef and MemberRef tokens are resolved
 * either inside this assembly or by asking a referenced assembly to look up a name, and successful
 * results are cached per token. Many lookups that fail return an UnresolvedTypeInfo placeholder
 * instead of null.
 */
namespace JetBrains.MelbeTra.Metadata.Reader.Impl
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Reflection;
  using JetBrains.MelbeTra.Metadata.Access;
  using JetBrains.MelbeTra.Metadata.Reader.API;
  using JetBrains.MelbeTra.Util;
  using JetBrains.MelbeTra.Util.DataStructures;

  internal class MetadataAssembly : MetadataEntity, ITypeInfoByNameProvider, IMetadataAssembly
  {
    #region Fields

    private string myLocation;
    private IMetadataAccess myMetadataAccess;
    private IMetadataAssemblyInfo myAssemblyInfo;
    private AssemblyName myAssemblyName;
    /// <summary>
    /// Stays null until LoadTypes runs, then holds one entry per TypeDef token, in the order the
    /// metadata access returns them.
    /// </summary>
    private MetadataType[] myTypes;
    private MetadataLoader myLoader;
    /// <summary>
    /// Filled only when GetTypeInfoFromToken resolves a token; unresolved placeholders are not
    /// stored, so they are rebuilt on every call.
    /// </summary>
    private Dictionary<MetadataToken, IMetadataTypeInfo> myTypeInfoCache = new Dictionary<MetadataToken, IMetadataTypeInfo>();
    
    /// <summary>
    /// Only MethodDef resolutions are added here; MemberRef matches are recomputed on every call.
    /// </summary>
    private Dictionary<MetadataToken, MethodSpecification> myMethodCache = new Dictionary<MetadataToken, MethodSpecification>();
    private BlobReader myBlobReader;
    /// <summary>
    /// Maps an outer type token to the set of its nested type tokens; entries are added while
    /// LoadTypes builds the types.
    /// </summary>
    private OneToSetMap<MetadataToken, MetadataToken> myNestedTypeMap = new OneToSetMap<MetadataToken, MetadataToken>();
    
    /// <summary>
    /// Null until LoadReferencedAssemblies runs. It is keyed by assembly reference token, and a
    /// reference that failed to load has no entry, so a lookup for it yields null.
    /// </summary>
    private Hashtable myAssemblyReferences;
    private AssemblyReference[] myReferencedAssembliesNames;
    private bool myDontLoadReferencedAssemblies;

    #endregion

    #region Constructors

    /// <summary>
    /// The base constructor receives a Nil token because the real token is only known once the
    /// assembly info has been read below.
    /// </summary>
    internal MetadataAssembly(IMetadataAccess metadataAccess, MetadataLoader loader, bool dontLoadReferencedAssemblies)
      : base(MetadataToken.Nil)
    {
      Logger.Assert(metadataAccess != null, "metadataAccess != null");
      Logger.Assert(loader != null, "loader != null");

      myMetadataAccess = metadataAccess;
      myAssemblyInfo = metadataAccess.GetAssemblyInfo();

      myToken = myAssemblyInfo.GetToken();
      myLoader = loader;
      myBlobReader = new BlobReader(this);

      myDontLoadReferencedAssemblies = dontLoadReferencedAssemblies;

      // The base class reads custom attributes through myAssembly.MetadataAccess, so the assembly
      // must point at itself before its own attributes can be read.
      SetAssembly(this);

      myReferencedAssembliesNames = myAssemblyInfo.GetReferencedAssembliesNames();
    }

    #endregion

    #region Public Methods

    public AssemblyName AssemblyName
    {
      get
      {
        // The name is read on first access and then kept.
        if (myAssemblyName == null)
        {
          myAssemblyName = myAssemblyInfo.GetAssemblyName();
        }

        return myAssemblyName;
      }
    }

    /// <summary>
    /// Gets the underlying assembly info.
    /// </summary>
    public IMetadataAssemblyInfo AssemblyInfo
    {
      get
      {
        return myAssemblyInfo;
      }
    }

    /// <summary>
    /// Null until SetLocation is called.
    /// </summary>
    public string Location
    {
      get { return myLocation; }
    }

    public IMetadataTypeInfo GetTypeInfoFromQualifiedName(string qualifiedName, bool searchReferencedAssemblies)
    {
      return GetTypeFromQualifiedNameInternal(qualifiedName, searchReferencedAssemblies, null);
    }

    public IMetadataType GetTypeFromQualifiedName(string qualifiedName, bool searchReferencedAssemblies)
    {
      TypeNameParser typeNameParser = new TypeNameParser(qualifiedName, this, searchReferencedAssemblies);
      return typeNameParser.Parse();
    }

    private IMetadataTypeInfo GetTypeFromQualifiedNameInternal(string qualifiedName, bool searchReferencedAssemblies, Util.HashSet<MetadataAssembly> visitedAssemblies)
    {
      int asmIndex = qualifiedName.IndexOf(',');
      AssemblyName searchAssemblyName = null;
      if (asmIndex >= 0)
      {
        searchAssemblyName = AssemblyIdentity.ParseAssemblyName(qualifiedName.Substring(asmIndex + 1));
        qualifiedName = qualifiedName.Substring(0, asmIndex);
      }

      // When only this assembly may be searched and the name points to a different assembly, this
      // returns early without building this assembly's types.
      if (!searchReferencedAssemblies && searchAssemblyName != null && !MetadataUtil.MatchAssemblyNames(searchAssemblyName, AssemblyName))
      {
        return new UnresolvedTypeInfo(qualifiedName, searchAssemblyName);
      }

      // Guards against reference cycles: an assembly already searched in this walk answers with a
      // placeholder instead of recursing again.
      if (visitedAssemblies != null && visitedAssemblies.Contains(this)) // circular reference?
      {
        return new UnresolvedTypeInfo(qualifiedName, searchAssemblyName);
      }

      LoadTypes();

      // Own types are searched only when no assembly was named or the named one matches this
      // assembly; the comparison is an exact string match on the full name.
      if (searchAssemblyName == null || AssemblyName != null && MetadataUtil.MatchAssemblyNames(searchAssemblyName, AssemblyName))
      {
        foreach (MetadataType type in myTypes)
        {
          if (type.FullyQualifiedName == qualifiedName)
          {
            return type;
          }
        }
      }

      if (searchReferencedAssemblies)
      {
        LoadReferencedAssemblies();

        if (visitedAssemblies == null)
        {
          visitedAssemblies = new Util.HashSet<MetadataAssembly>();
        }

        // This assembly is added before the recursion, so a reference chain that leads back here
        // stops at the check above.
        visitedAssemblies.Add(this);
        // Hashtable enumeration order is unspecified, so when several referenced assemblies
        // contain the name, the one returned is whichever comes first.
        foreach (MetadataAssembly externalAssembly in myAssemblyReferences.Values)
        {
          if (searchAssemblyName == null || MetadataUtil.MatchAssemblyNames(searchAssemblyName, externalAssembly.AssemblyName))
          {
            IMetadataTypeInfo externalType = externalAssembly.GetTypeFromQualifiedNameInternal(qualifiedName, true, visitedAssemblies);
            // Nested searches return an unresolved info rather than null when the type is not
            // there; the search then goes on with the next referenced assembly.
            if (externalType != null && !(externalType is UnresolvedTypeInfo))
            {
              return externalType;
            }
          }
        }
      }

      return new UnresolvedTypeInfo(qualifiedName, searchAssemblyName);
    }

    public IMetadataTypeInfo[] GetTypes()
    {
      LoadTypes();
      return myTypes;
    }

    #endregion

    #region Internal Methods

    internal void SetLocation(string location)
    {
      myLocation = location;
    }

    /// <summary>
    /// Runs its body only once; after that myTypes is non-null and later calls do nothing.
    /// </summary>
    private void LoadTypes()
    {
      if (myTypes == null)
      {
        MetadataToken[] tokens = myMetadataAccess.GetTypeDefs();
        myTypes = new MetadataType[tokens.Length];
        for (int i = 0; i < tokens.Length; i++)
        {
          MetadataType type = new MetadataType(tokens[i], this);
          myTypes[i] = type;

          // Nested types are recorded as each type is built, so GetNestedTypes gives full answers
          // only after LoadTypes has finished.
          if (type.DeclaringType != null)
          {
            AddNestedTypeMapping(type.Token, type.DeclaringType.Token);
          }
        }
      }
    }

    internal IMetadataAccess MetadataAccess
    {
      [DebuggerStepThrough, Pure]
      get { return myMetadataAccess; }
    }

    public AssemblyReference[] ReferencedAssembliesNames
    {
      [DebuggerStepThrough, Pure]
      get { return myReferencedAssembliesNames; }
    }

    /// <summary>
    /// Reading this property loads the referenced assemblies as a side effect.
    /// </summary>
    internal MetadataLoader Loader
    {
      get
      {
        LoadReferencedAssemblies();

        return myLoader;
      }
    }

    /// <summary>
    /// Expects myTypes to be loaded already; GetTypeFromToken and GetMethodFromToken call LoadTypes
    /// before they get here.
    /// </summary>
    internal IMetadataTypeInfo GetTypeInfoFromToken(MetadataToken token)
    {
      if (myTypeInfoCache.ContainsKey(token))
      {
        return myTypeInfoCache[token];
      }

      if (token.IsTypeDef)
      {
        for (int i = 0; i < myTypes.Length; i++)
        {
          MetadataType type = myTypes[i];
          if (type != null && type.Token == token)
          {
            myTypeInfoCache[token] = type;
            return type;
          }
        }

        // For example, a token value of 0x02000005 gives "UnresolvedType_2000005".
        return new UnresolvedTypeInfo(String.Format("UnresolvedType_{0:X}", token.Value));
      }

      Logger.Assert(token.IsTypeRef);

      LoadReferencedAssemblies();

      TypeRefProperties typeRefProperties = myMetadataAccess.GetTypeRefProperties(token);

      if (typeRefProperties.ResolutionScope.IsAssemblyRef)
      {
        // The Hashtable indexer yields null for a missing key, so a reference that failed to load,
        // or one skipped because loading is disabled, leads to an unresolved result.
        IMetadataAssembly externalAssembly = (IMetadataAssembly) myAssemblyReferences[typeRefProperties.ResolutionScope];

        if (externalAssembly != null)
        {
          // Passing false keeps the lookup inside that one assembly and does not follow its own
          // references.
          IMetadataTypeInfo result = externalAssembly.GetTypeInfoFromQualifiedName(typeRefProperties.Name, false);
          if (result != null)
          {
            myTypeInfoCache[token] = result;
            return result;
          }
        }

        return new UnresolvedTypeInfo(typeRefProperties.Name);
      }
      else if (typeRefProperties.ResolutionScope.IsTypeRef) // outer class type
      {
        // The outer type is resolved first, recursively. Its full name plus '+' plus this name,
        // for example "Outer+Inner", is then looked for among its nested types.
        IMetadataTypeInfo declaringType = GetTypeInfoFromToken(typeRefProperties.ResolutionScope);

        string qualifiedName = declaringType.FullyQualifiedName + '+' + typeRefProperties.Name;

        foreach (IMetadataTypeInfo type in declaringType.GetNestedTypes())
        {
          if (type.FullyQualifiedName == qualifiedName)
          {
            myTypeInfoCache[token] = type;
            return type;
          }
        }

        return new UnresolvedTypeInfo(qualifiedName);
      }
      else if (typeRefProperties.ResolutionScope.IsModuleRef)
      {
        // .net modules are currently not supported
        return new UnresolvedTypeInfo(typeRefProperties.Name);        
      }
      else if (typeRefProperties.ResolutionScope.IsModule)
      {
        // A Module scope means the type is defined in this same module, so it is looked up by name
        // in this assembly only.
        IMetadataTypeInfo result = GetTypeInfoFromQualifiedName(typeRefProperties.Name, false);
        if (result != null)
        {
          myTypeInfoCache[token] = result;
          return result;
        }

        return new UnresolvedTypeInfo(typeRefProperties.Name);
      }

      // The only scope left is Nil, which is not handled and throws.
      Logger.Assert(typeRefProperties.ResolutionScope.IsNil, "typeRefProperties.ResolutionScope.IsNil");
      throw new NotImplementedException("Referencing module export references is not implemented");
    }

    internal IMetadataType DecodeType(Blob blob, TypeDecodeContext context)
    {
      return myBlobReader.DecodeType(blob, context);
    }

    internal IMetadataType GetTypeFromToken(MetadataToken token)
    {
      return GetTypeFromToken(token, null);
    }

    /// <summary>
    /// The token must be a TypeDef, TypeRef or TypeSpec. TypeSpecs are decoded from their signature
    /// blob using the given context, while the other kinds are wrapped in a new class-type object
    /// on every call.
    /// </summary>
    internal IMetadataType GetTypeFromToken(MetadataToken token, TypeDecodeContext context)
    {
      Logger.Assert(token.IsTypeDef || token.IsTypeRef || token.IsTypeSpec);
      LoadTypes();

      if (token.IsTypeDef || token.IsTypeRef)
      {
        IMetadataTypeInfo result = GetTypeInfoFromToken(token);
        if (result != null)
        {
          return new MetadataInternalClassType(result);
        }
      }
      else if (token.IsTypeSpec)
      {
        Blob blob = myMetadataAccess.GetTypeSpecBlob(token);
        if (!blob.IsEmpty)
        {
          return myBlobReader.DecodeType(blob, context);
        }
      }

      // Reached when resolution gave null or the TypeSpec blob was empty; the caller receives
      // null.
      Logger.LogMessage("GetTypeFromToken returns null, assembly: {0}, token: {1}", AssemblyName.FullName, token.Value);
      return null;
    }

    internal MethodSpecification GetMethodFromToken(MetadataToken methodToken)
    {
      return GetMethodFromToken(methodToken, null);
    }

    /// <summary>
    /// A Nil token gives MethodSpecification.Null. MethodDefs are found by matching their token
    /// among the declaring type's methods, and MemberRefs are matched by name and signature against
    /// the owner type's methods.
    /// </summary>
    internal MethodSpecification GetMethodFromToken(MetadataToken methodToken, TypeDecodeContext context)
    {
      if (methodToken.IsNil)
      {
        return MethodSpecification.Null;
      }

      LoadTypes();

      if (myMethodCache.ContainsKey(methodToken))
      {
        return myMethodCache[methodToken];
      }

      if (methodToken.IsMethodDef)
      {
        MetadataToken declaringTypeToken = myMetadataAccess.GetMethodProperties(methodToken).DeclaringTypeToken;
        IMetadataTypeInfo declaringType = GetTypeInfoFromToken(declaringTypeToken);

        foreach (IMetadataMethod method in declaringType.GetMethods())
        {
          if (method.Token == methodToken)
          {
            MethodSpecification spec = new MethodSpecification(method);
            myMethodCache.Add(methodToken, spec);
            return spec;
          }
        }
      }
      else
      {
        Logger.Assert(methodToken.IsMemberRef, "methodToken.IsMemberRef");

        MemberReferenceProperties memberRefProperties = myMetadataAccess.GetMemberReferenceProperties(methodToken);

        // The owner is resolved with the caller's context. If it does not decode to a class type,
        // the member cannot be matched and Null is returned.
        IMetadataClassType declaringTypeArgs = GetTypeFromToken(memberRefProperties.OwnerToken, context) as IMetadataClassType;

        if (declaringTypeArgs == null)
        {
          return MethodSpecification.Null;
        }

        IMetadataTypeInfo declaringType = declaringTypeArgs.Type;

        // With no definition to match against, an unresolved method is built directly from the
        // reference's own signature.
        if (declaringType is UnresolvedTypeInfo)
        {
          MetadataMethod.MethodSignature signature = MetadataMethod.MethodSignature.FromBlob(memberRefProperties.SignatureBlob, myAssembly, declaringType.GenericParameters);
          return new MethodSpecification(new UnresolvedMethod(methodToken, declaringType, memberRefProperties, signature));
        }

        MetadataMethod.MethodSignature memberRefSignature = MetadataMethod.MethodSignature.FromBlob(memberRefProperties.SignatureBlob, myAssembly, declaringType.GenericParameters);

        foreach (MetadataMethod method in declaringType.GetMethods())
        {
          // A candidate must agree on name, vararg flag, static versus HasThis, parameter count
          // and return type before its parameters are compared one by one.
          if (method.Name == memberRefProperties.Name && memberRefSignature.IsVararg == method.IsVarArg && 
              method.IsStatic == !memberRefSignature.HasThis && method.Parameters.Length == memberRefSignature.ParamCount && 
              MemberRefTypesEqual(method.ReturnType, memberRefSignature.ReturnType)
              )
          {
            // The flag is set as soon as any parameter type differs, and the method is accepted
            // only if it stays false.
            bool same = false;
            for (int j = 0; j < memberRefSignature.ParameterTypes.Length; j++)
            {
              IMetadataType type1 = memberRefSignature.ParameterTypes[j];
              IMetadataType type2 = method.Parameters[j].Type;
              if (!MemberRefTypesEqual(type2, type1))
              {
                same = true;
                break;
              }
            }

            if (!same)
            {
              // The result carries the owner's decoded type, so its type arguments come along with
              // the matched definition.
              return new MethodSpecification(method, declaringTypeArgs);
            }
          }
        }
      }

      return MethodSpecification.Null;
    }

    /// <summary>
    /// Two generic argument references are equal when their index and kind match, so !0 in a
    /// reference signature matches !0 in the definition. When only one side is a generic reference
    /// the result is false; otherwise the check is done by MetadataTypeUtil.TypesEqual.
    /// </summary>
    private bool MemberRefTypesEqual(IMetadataType type1, IMetadataType type2)
    {
      IMetadataGenericArgumentReferenceType genericReferenceType1 = type1 as IMetadataGenericArgumentReferenceType;
      IMetadataGenericArgumentReferenceType genericReferenceType2 = type2 as IMetadataGenericArgumentReferenceType;

      if (genericReferenceType1 != null && genericReferenceType2 != null)
      {
        IMetadataGenericArgument genericArg1 = genericReferenceType1.Argument;
        IMetadataGenericArgument genericArg2 = genericReferenceType2.Argument;

        return genericArg1.Index == genericArg2.Index && genericArg1.Kind == genericArg2.Kind;
      }

      return genericReferenceType1 == null && genericReferenceType2 == null && 
        MetadataTypeUtil.TypesEqual(type1, type2);
    }

    #endregion

    #region Private Methods

    internal void AddNestedTypeMapping(MetadataToken type, MetadataToken outerType)
    {
      myNestedTypeMap.AddValue(outerType, type);
    }

    internal ICollection<MetadataToken> GetNestedTypes(MetadataToken typeToken)
    {
      return myNestedTypeMap[typeToken];
    }

    /// <summary>
    /// The table is assigned before the loop, so a re-entrant call made during loading returns
    /// early and sees a partly filled table. When loading is disabled, the table stays empty and
    /// every AssemblyRef lookup yields null.
    /// </summary>
    private void LoadReferencedAssemblies()
    {
      if (myAssemblyReferences != null)
      {
        return;
      }

      myAssemblyReferences = new Hashtable();
      if (!myDontLoadReferencedAssemblies)
      {
        foreach (AssemblyReference assemblyReference in myReferencedAssembliesNames)
        {
          IMetadataAssembly externalAssembly = myLoader.Load(assemblyReference.AssemblyName, false);
          if (externalAssembly != null)
          {
            myAssemblyReferences[assemblyReference.AssemblyReferenceToken] = externalAssembly;
          }
          else
          {
            Logger.LogMessage("Could not load referenced assembly {0} ({1}, from {2})", assemblyReference.AssemblyName.FullName, assemblyReference.AssemblyReferenceToken, AssemblyName.FullName);
          }
        }
      }
    }
    #endregion

    #region IDisposable Members

    /// <summary>
    /// Releases the underlying metadata access, which later lazy loads still rely on.
    /// </summary>
    public void Dispose()
    {
      myMetadataAccess.Dispose();
    }

    #endregion
  }
}
