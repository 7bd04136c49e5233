/*
 * Provides metadata entities for things that have no row of their own: a type known only by name,
 * a generic parameter known only by position, a parameter missing from the Param table, a method
 * that a member reference names on such a type, and a type a signature could not decode.
 * UnresolvedEntity gives the first four a nil token and no custom attributes, and UnresolvedMethod
 * replaces that token with its member reference's. UnresolvedTypeInfo builds its generic
 * parameters lazily from the arity suffix of its name. UnresolvedMethod builds its parameters
 * lazily from its signature, and each parameter points back at that method.
 */
using System.Reflection;
using JetBrains.MelbeTra.Metadata.Access;
using JetBrains.MelbeTra.Metadata.Reader.API;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Metadata.Reader.Impl
{
  /// <summary>
  /// What the Unresolved* entities share: no row of their own, so no token and no attributes.
  /// </summary>
  internal abstract class UnresolvedEntity : IMetadataEntity
  {
    /// <summary>
    /// Virtual so that UnresolvedMethod can answer with the member reference token it was read
    /// from; the other entities keep Nil.
    /// </summary>
    public virtual MetadataToken Token
    {
      get { return MetadataToken.Nil; }
    }

    public IMetadataCustomAttribute[] CustomAttributes
    {
      get { return EmptyArray<IMetadataCustomAttribute>.Instance; }
    }

    public IMetadataCustomAttribute[] GetCustomAttributes(string attributeClassFullyQualifiedName)
    {
      return EmptyArray<IMetadataCustomAttribute>.Instance;
    }

    public bool HasCustomAttribute(string attributeClassFullyQualifiedName)
    {
      return false;
    }
  }

  /// <summary>
  /// A type known only by its name (and assembly, when the name gave one): a reference that no
  /// loaded assembly resolves, or a built-in type before mscorlib is loaded. It has no members; a
  /// name with an arity suffix ("B`2") has that many generic parameters, named T0, T1, ...
  /// </summary>
  internal class UnresolvedTypeInfo : UnresolvedEntity, IMetadataTypeInfo
  {
    private readonly string myFullyQualifiedName;
    private readonly AssemblyName myAssemblyName;
    /// <summary>
    /// Null until GenericParameters is first read, then the cached array, which may be empty.
    /// </summary>
    private IMetadataGenericArgument[] myGenericParameters;

    public UnresolvedTypeInfo(string fullyQualifiedName) : this(fullyQualifiedName, null)
    {
    }

    public UnresolvedTypeInfo(string fullyQualifiedName, AssemblyName assemblyName)
    {
      myFullyQualifiedName = fullyQualifiedName;
      myAssemblyName = assemblyName;
    }

    public string FullyQualifiedName
    {
      get { return myFullyQualifiedName; }
    }

    public AssemblyName DeclaringAssemblyName
    {
      get { return myAssemblyName; }
    }

    public IMetadataClassType Base
    {
      get { return null; }
    }

    public IMetadataTypeInfo DeclaringType
    {
      get { return null; }
    }

    public IMetadataClassType[] Interfaces
    {
      get { return EmptyArray<IMetadataClassType>.Instance; }
    }

    public IMetadataGenericArgument[] GenericParameters
    {
      get
      {
        if (myGenericParameters == null)
        {
          // The count comes from the text after the last backtick. "B`2" gives index 1, substring
          // "2" and count 2, so T0 and T1. "B" has no backtick, and "B`" or "B`x" fail TryParse,
          // so each of these gets zero parameters.
          int index = myFullyQualifiedName.LastIndexOf('`');
          uint count;
          if (index < 0 || !uint.TryParse(myFullyQualifiedName.Substring(index + 1), out count))
            count = 0;
          // The array is cached even when empty, so the name is parsed only on the first read.
          myGenericParameters = new IMetadataGenericArgument[count];
          for (uint i = 0; i < count; i++)
            myGenericParameters[i] = new UnresolvedGenericArgument(i, GenericArgumentKind.Type);
        }
        return myGenericParameters;
      }
    }

    /// <summary>
    /// Every type flag is false because no TypeDef row supplies attributes; callers cannot tell a
    /// class from an interface here.
    /// </summary>
    public bool IsAbstract { get { return false; } }
    public bool IsSealed { get { return false; } }
    public bool IsClass { get { return false; } }
    public bool IsInterface { get { return false; } }
    public bool IsSerializable { get { return false; } }
    public bool IsPublic { get { return false; } }
    public bool IsNotPublic { get { return false; } }
    public bool IsNested { get { return false; } }
    public bool IsNestedPublic { get { return false; } }
    public bool IsNestedPrivate { get { return false; } }
    public bool IsNestedFamily { get { return false; } }
    public bool IsNestedAssembly { get { return false; } }
    public bool IsNestedFamilyAndAssembly { get { return false; } }
    public bool IsNestedFamilyOrAssembly { get { return false; } }
    public bool IsSpecialName { get { return false; } }

    /// <summary>
    /// There are no member rows, so each member query answers with an empty shared array rather
    /// than null.
    /// </summary>
    public IMetadataMethod[] GetMethods()
    {
      return EmptyArray<IMetadataMethod>.Instance;
    }

    public IMetadataField[] GetFields()
    {
      return EmptyArray<IMetadataField>.Instance;
    }

    public IMetadataProperty[] GetProperties()
    {
      return EmptyArray<IMetadataProperty>.Instance;
    }

    public IMetadataEvent[] GetEvents()
    {
      return EmptyArray<IMetadataEvent>.Instance;
    }

    public IMetadataTypeInfo[] GetNestedTypes()
    {
      return EmptyArray<IMetadataTypeInfo>.Instance;
    }

    public override string ToString()
    {
      return myFullyQualifiedName;
    }
  }

  /// <summary>
  /// A generic parameter known only by its position: of a type known by name, or of a method while
  /// its signature is decoded.
  /// </summary>
  internal class UnresolvedGenericArgument : UnresolvedEntity, IMetadataGenericArgument
  {
    private readonly uint myIndex;
    private readonly GenericArgumentKind myKind;

    public UnresolvedGenericArgument(uint index, GenericArgumentKind kind)
    {
      myIndex = index;
      myKind = kind;
    }

    public GenericArgumentKind Kind
    {
      get { return myKind; }
    }

    public string Name
    {
      // The name comes from the position alone, so index 2 reads "T2". Two arguments with the same
      // index and kind show the same name.
      get { return "T" + myIndex; }
    }

    public uint Index
    {
      get { return myIndex; }
    }

    public IMetadataTypeInfo TypeOwner
    {
      // Both owners are null because no GenericParam row ties the argument to a type or method.
      get { return null; }
    }

    public IMetadataMethod MethodOwner
    {
      get { return null; }
    }

    public IMetadataType[] TypeConstraints
    {
      get { return EmptyArray<IMetadataType>.Instance; }
    }

    public GenericArgumentAttributes Attributes
    {
      // Zero means no variance or constraint flags.
      get { return 0; }
    }
  }

  /// <summary>
  /// A parameter with no row in the Param table (compilers may omit it): its type comes from the
  /// method's signature, its name is none.
  /// </summary>
  internal class UnresolvedMetadataParameter : UnresolvedEntity, IMetadataParameter
  {
    private readonly IMetadataMethod myMethod;
    private readonly IMetadataType myType;
    private readonly int myIndex;

    /// <summary>
    /// The type is read from the method's decoded signature at index, so index must lie within
    /// ParameterTypes or the indexing throws.
    /// </summary>
    public UnresolvedMetadataParameter(MetadataMethod method, MetadataAssembly assembly, int index)
      : this(method, method.ParameterTypes[index], index)
    {
    }

    public UnresolvedMetadataParameter(IMetadataMethod method, IMetadataType type, int index)
    {
      myMethod = method;
      myType = type;
      myIndex = index;
    }

    public string Name
    {
      // With no Param row there is no name; callers get an empty string, not null.
      get { return string.Empty; }
    }

    public IMetadataType Type
    {
      get { return myType; }
    }

    public IMetadataMethod DeclaringMethod
    {
      get { return myMethod; }
    }

    /// <summary>
    /// Param row flags such as in, out, optional and params are absent, so each reads false.
    /// </summary>
    public bool IsIn { get { return false; } }
    public bool IsOut { get { return false; } }
    public bool IsParamArray { get { return false; } }
    public bool IsOptional { get { return false; } }
  }

  /// <summary>
  /// A method that a member reference names on a type no loaded assembly resolves: name, owner and
  /// signature as the reference gives them.
  /// </summary>
  internal class UnresolvedMethod : UnresolvedEntity, IMetadataMethod
  {
    private readonly MetadataToken myToken;
    private readonly IMetadataTypeInfo myDeclaringType;
    private readonly MemberReferenceProperties myProperties;
    private readonly MetadataMethod.MethodSignature mySignature;
    /// <summary>
    /// Null until Parameters is first read, then the cached array built from the signature.
    /// </summary>
    private IMetadataParameter[] myParameters;

    public UnresolvedMethod(MetadataToken token, IMetadataTypeInfo declaringType, MemberReferenceProperties properties, MetadataMethod.MethodSignature signature)
    {
      myToken = token;
      myDeclaringType = declaringType;
      myProperties = properties;
      mySignature = signature;
    }

    public override MetadataToken Token
    {
      get { return myToken; }
    }

    public string Name
    {
      get { return myProperties.Name; }
    }

    public IMetadataTypeInfo DeclaringType
    {
      get { return myDeclaringType; }
    }

    public IMetadataType ReturnType
    {
      get { return mySignature.ReturnType; }
    }

    public IMetadataParameter[] Parameters
    {
      get
      {
        if (myParameters == null)
        {
          // One parameter for each signature type. A signature with two parameter types gives
          // parameters at index 0 and 1, each with this method as DeclaringMethod and its type
          // taken from the signature.
          myParameters = new IMetadataParameter[mySignature.ParameterTypes.Length];
          for (int i = 0; i < myParameters.Length; i++)
            myParameters[i] = new UnresolvedMetadataParameter(this, mySignature.ParameterTypes[i], i);
        }
        return myParameters;
      }
    }

    /// <summary>
    /// A member reference's signature is decoded without method generic parameters of its own, so
    /// none are reported.
    /// </summary>
    public IMetadataGenericArgument[] GenericArguments
    {
      get { return EmptyArray<IMetadataGenericArgument>.Instance; }
    }

    public MethodSpecification[] ImplementedMethods
    {
      get { return EmptyArray<MethodSpecification>.Instance; }
    }

    public bool IsAssembly { get { return false; } }
    public bool IsPrivate { get { return false; } }
    public bool IsPublic { get { return false; } }
    public bool IsFamily { get { return false; } }
    public bool IsFamilyAndAssembly { get { return false; } }
    public bool IsFamilyOrAssembly { get { return false; } }
    public bool IsSpecialName { get { return false; } }
    /// <summary>
    /// Only the signature's calling convention is known: a signature without HasThis means a static
    /// method, and its vararg flag becomes IsVarArg. Every other flag is false.
    /// </summary>
    public bool IsStatic { get { return !mySignature.HasThis; } }
    public bool IsAbstract { get { return false; } }
    public bool IsVirtual { get { return false; } }
    public bool IsFinal { get { return false; } }
    public bool IsHideBySig { get { return false; } }
    public bool IsNewSlot { get { return false; } }
    public bool IsVarArg { get { return mySignature.IsVararg; } }
  }

  /// <summary>
  /// What a signature blob decodes to when its element type is none the reader handles (function
  /// pointers, a truncated blob).
  /// </summary>
  internal class UnknownMetadataType : MetadataTypeBase
  {
    /// <summary>
    /// A single shared instance, so every undecoded signature element yields the same object, shown
    /// as "?".
    /// </summary>
    public static readonly UnknownMetadataType UNDECODED_TYPE = new UnknownMetadataType();

    public override string PresentableName
    {
      get { return "?"; }
    }
  }
}
