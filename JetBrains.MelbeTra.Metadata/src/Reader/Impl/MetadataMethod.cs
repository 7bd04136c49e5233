/*
 * Represents one method definition row of a loaded assembly. The constructor reads the row's
 * properties and at once decodes its signature blob through the nested MethodSignature, keeping
 * the return type, parameter types, parameter count and calling flags. The declaring type,
 * parameter objects and generic parameter objects are built on first access and cached. Override
 * targets are recomputed on every call by scanning the declaring type's method implementation
 * rows. Access and modifier answers are read straight from the method flags.
 */
using System.Collections.Generic;
using JetBrains.MelbeTra.Metadata.Access;
using JetBrains.MelbeTra.Metadata.Reader.API;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.MetaData;

namespace JetBrains.MelbeTra.Metadata.Reader.Impl
{
  internal class MetadataMethod : MetadataEntity, IMetadataMethod
  {
    #region MethodSignature

    /// <summary>
    /// Result of decoding a method signature blob; when built by FromBlobInternal, ParamCount
    /// equals ParameterTypes.Length.
    /// </summary>
    public class MethodSignature
    {
      private bool myIsVararg;
      private bool myHasThis;
      private uint myParamCount;
      private IMetadataType myReturnType;
      private IMetadataType[] myParameterTypes;

      public bool IsVararg
      {
        get { return myIsVararg; }
      }

      public bool HasThis
      {
        get { return myHasThis; }
      }

      public uint ParamCount
      {
        get { return myParamCount; }
      }

      public IMetadataType ReturnType
      {
        get { return myReturnType; }
      }

      public IMetadataType[] ParameterTypes
      {
        get { return myParameterTypes; }
      }

      public MethodSignature(bool isVararg, bool hasThis, uint paramCount, IMetadataType returnType, IMetadataType[] parameterTypes)
      {
        myIsVararg = isVararg;
        myHasThis = hasThis;
        myParamCount = paramCount;
        myReturnType = returnType;
        myParameterTypes = parameterTypes;
      }

      /// <summary>
      /// Decodes a signature whose generic method parameters are not yet known. Each one gets an
      /// UnresolvedGenericArgument placeholder with index 0..n-1 and kind Method, and these are
      /// combined with the caller's type arguments in a fresh context. Example: a head with 0x10
      /// set and a count of 2 yields placeholders 0 and 1.
      /// </summary>
      public static MethodSignature FromBlob(Blob blob, MetadataAssembly assembly,
        IMetadataGenericArgument[] typeArguments)
      {
        // read the number of generic parameters
        byte head = blob.ReadByte();
        uint genericParameterCount = 0;
        // A generic parameter count follows the head byte only when the generic flag is set, and
        // it must be consumed before the parameter count is read.
        if ((head & 0x10) == 0x10) // if generic method
        {
          genericParameterCount = blob.ReadInteger();
        }

        // create context placeholders for them
        IMetadataGenericArgument[] methodArguments = new IMetadataGenericArgument[genericParameterCount];
        for (uint i = 0; i < methodArguments.Length; i++)
          methodArguments[i] = new UnresolvedGenericArgument(i, GenericArgumentKind.Method);

        // create context
        TypeDecodeContext context = new TypeDecodeContext(typeArguments, methodArguments);

        return FromBlobInternal(blob, head, assembly, context);
      }

      /// <summary>
      /// Decodes the same way but with a context the caller already built; the generic count is
      /// still read so the blob advances, then it is discarded.
      /// </summary>
      public static MethodSignature FromBlob(Blob blob, MetadataAssembly assembly, TypeDecodeContext context)
      {
        // read the number of generic parameters
        byte head = blob.ReadByte();
        if ((head & 0x10) == 0x10) // if generic method
        {
          blob.ReadInteger();
        }

        return FromBlobInternal(blob, head, assembly, context);
      }

      /// <summary>
      /// Takes the head byte that FromBlob already consumed and reads the rest in blob order:
      /// parameter count, return type, the optional explicit 'this' type, then one type per
      /// parameter. Every DecodeType call advances the blob, so the order of these reads cannot
      /// change.
      /// </summary>
      private static MethodSignature FromBlobInternal(Blob blob, byte head, MetadataAssembly assembly, TypeDecodeContext context)
      {
        // extract calling convention flags
        bool isVararg = (head & 0x5) == 0x5;
        // hasThis marks an instance method; isExplicitThis means the type of 'this' is written
        // into the blob.
        bool hasThis = (head & 0x20) == 0x20;
        bool isExplicitThis = (head & 0x40) == 0x40;

        // read param count
        uint paramCount = blob.ReadInteger();

        // read return type
        IMetadataType returnType = assembly.DecodeType(blob, context);

        // skip explicit 'this' 
        if (isExplicitThis)
        {
          // The decoded 'this' type is dropped and taken out of paramCount, so the array below
          // holds only the ordinary parameters; a count of 3 with explicit this gives 2 entries.
          assembly.DecodeType(blob, context);
          --paramCount;
        }

        // read param types
        IMetadataType[] parameterTypes = new IMetadataType[paramCount];
        for (int i = 0; i < parameterTypes.Length; i++)
        {
          parameterTypes[i] = assembly.DecodeType(blob, context);
        }

        return new MethodSignature(isVararg, hasThis, paramCount, returnType, parameterTypes);
      }
    }

    #endregion

    /// <summary>
    /// Row data read once in the constructor; Name and all the flag getters read from it.
    /// </summary>
    private MethodProperties myProperties;
    private IMetadataTypeInfo myDeclaringType;
    private IMetadataType myReturnType;
    private IMetadataType[] myParameterTypes;
    /// <summary>
    /// Built by Parameters on first access; null until then.
    /// </summary>
    private IMetadataParameter[] myParameters;
    private IMetadataGenericArgument[] myArguments;
    private bool myIsVararg;
    private bool myHasThis;
    private uint myParamCount;

    /// <summary>
    /// myProperties must be set before ReadSignature runs, because it decodes the Signature blob.
    /// The whole signature is therefore decoded when the object is created, including for every
    /// method a type's GetMethods lists.
    /// </summary>
    public MetadataMethod(MetadataToken token, MetadataAssembly assembly) : base(token, assembly)
    {
      Logger.Assert(token.IsMethodDef, "token.IsMethodDef");
      Logger.Assert(assembly != null, "assembly != null");

      myAssembly = assembly;
      myProperties = myAssembly.MetadataAccess.GetMethodProperties(myToken);
      ReadSignature();
    }

    #region IMetadataMethod Members

    public string Name
    {
      get { return myProperties.Name; }
    }

    public IMetadataTypeInfo DeclaringType
    {
      get
      {
        // A null lookup result is not remembered, so the lookup repeats on later accesses.
        if (myDeclaringType == null)
        {
          myDeclaringType = myAssembly.GetTypeInfoFromToken(myProperties.DeclaringTypeToken);
        }
        return myDeclaringType;
      }
    }

    public IMetadataType ReturnType
    {
      get { return myReturnType; }
    }

    public IMetadataParameter[] Parameters
    {
      get
      {
        // Parameter rows are fetched by sequence number starting at 1, one per signature
        // parameter, and a parameter with no row comes back as a nil token. Example: with two
        // parameters where only the second has a row, entry 0 becomes an
        // UnresolvedMetadataParameter and entry 1 a MetadataParameter typed from
        // myParameterTypes[1].
        if (myParameters == null)
        {
          MetadataToken[] tokens = new MetadataToken[myParamCount];
          for (int i = 0; i < myParamCount; i++)
            tokens[i] = myAssembly.MetadataAccess.GetParameterByIndex(myToken, (uint) (i + 1));

          myParameters = new IMetadataParameter[myParamCount];
          for (int i = 0; i < myParamCount; i++)
          {
            if (tokens[i].IsNil)
            {
              // hack for parameters with uninformative MD read
              myParameters[i] = new UnresolvedMetadataParameter(this, myAssembly, i);
            }
            else
            {
              myParameters[i] = new MetadataParameter(tokens[i], myParameterTypes[i], this, myAssembly);
            }
          }
        }

        return myParameters;
      }
    }

    public IMetadataGenericArgument[] GenericArguments
    {
      get
      {
        // Built from the method's own generic parameter rows, not from the placeholders created
        // while decoding the signature.
        if (myArguments == null)
        {
          MetadataToken[] genericTokens = myAssembly.MetadataAccess.GetGenericParameters(myToken);
          myArguments = new IMetadataGenericArgument[genericTokens.Length];
          for (int i = 0; i < genericTokens.Length; i++)
            myArguments[i] = new MetadataGenericArgument(genericTokens[i], myAssembly);
        }

        return myArguments;
      }
    }

    /// <summary>
    /// Not cached. Every access scans all method implementation rows of the declaring type, keeps
    /// those whose body is this method, and decodes each implemented method with this method's
    /// generic context. With no declaring type or no rows, the shared empty array is returned.
    /// </summary>
    public MethodSpecification[] ImplementedMethods
    {
      get
      {
        IMetadataTypeInfo declaringType = DeclaringType;
        if (declaringType == null)
          return EmptyArray<MethodSpecification>.Instance;

        MethodImplementationProperties[] implementationPropertieses =
          myAssembly.MetadataAccess.GetMethodImplementationPropertieses(declaringType.Token);

        if (implementationPropertieses.Length == 0)
          return EmptyArray<MethodSpecification>.Instance;

        List<MethodSpecification> result = new List<MethodSpecification>();
        for (int i = 0; i < implementationPropertieses.Length; i++)
        {
          MethodImplementationProperties implementationProperties = implementationPropertieses[i];
          if (implementationProperties.BodyToken == myToken)
          {
            result.Add(myAssembly.GetMethodFromToken(implementationProperties.MethodToken,
              TypeDecodeContext.CreateContextFromMethod(this)));
          }
        }

        return result.ToArray();
      }
    }

    public bool IsAssembly
    {
      // Member access is an enumerated field, so the flags are masked with the access mask and
      // compared for equality rather than tested bit by bit; the other access getters work the
      // same way.
      get { return (myProperties.MethodFlags & CorMethodAttr.mdMemberAccessMask) == CorMethodAttr.mdAssem; }
    }

    public bool IsPrivate
    {
      get { return (myProperties.MethodFlags & CorMethodAttr.mdMemberAccessMask) == CorMethodAttr.mdPrivate; }
    }

    public bool IsPublic
    {
      get { return (myProperties.MethodFlags & CorMethodAttr.mdMemberAccessMask) == CorMethodAttr.mdPublic; }
    }

    public bool IsFamily
    {
      get { return (myProperties.MethodFlags & CorMethodAttr.mdMemberAccessMask) == CorMethodAttr.mdFamily; }
    }

    public bool IsFamilyAndAssembly
    {
      get { return (myProperties.MethodFlags & CorMethodAttr.mdMemberAccessMask) == CorMethodAttr.mdFamANDAssem; }
    }

    public bool IsFamilyOrAssembly
    {
      get { return (myProperties.MethodFlags & CorMethodAttr.mdMemberAccessMask) == CorMethodAttr.mdFamORAssem; }
    }

    public bool IsSpecialName
    {
      // Single-bit flags are tested directly against their own bit.
      get { return (myProperties.MethodFlags & CorMethodAttr.mdSpecialName) == CorMethodAttr.mdSpecialName; }
    }

    public bool IsStatic
    {
      get { return (myProperties.MethodFlags & CorMethodAttr.mdStatic) == CorMethodAttr.mdStatic; }
    }

    public bool IsAbstract
    {
      get { return (myProperties.MethodFlags & CorMethodAttr.mdAbstract) == CorMethodAttr.mdAbstract; }
    }

    public bool IsVirtual
    {
      get { return (myProperties.MethodFlags & CorMethodAttr.mdVirtual) == CorMethodAttr.mdVirtual; }
    }

    public bool IsFinal
    {
      get { return (myProperties.MethodFlags & CorMethodAttr.mdFinal) == CorMethodAttr.mdFinal; }
    }

    public bool IsHideBySig
    {
      get { return (myProperties.MethodFlags & CorMethodAttr.mdHideBySig) == CorMethodAttr.mdHideBySig; }
    }

    public bool IsNewSlot
    {
      get { return (myProperties.MethodFlags & CorMethodAttr.mdVtableLayoutMask) == CorMethodAttr.mdVtableLayoutMask; }
    }

    public bool IsVarArg
    {
      get { return myIsVararg; }
    }

    #endregion

    /// <summary>The parameter types as the signature gives them (for parameters with no row).</summary>
    internal IMetadataType[] ParameterTypes
    {
      get { return myParameterTypes; }
    }

    /// <summary>
    /// Called only from the constructor. It copies the decoded values into fields, so the signature
    /// object itself is not kept.
    /// </summary>
    private void ReadSignature()
    {
      MethodSignature signature =
        MethodSignature.FromBlob(myProperties.Signature, myAssembly,
        TypeDecodeContext.CreateContextFromMethod(this));

      myIsVararg = signature.IsVararg;
      myHasThis = signature.HasThis;
      myParamCount = signature.ParamCount;
      myReturnType = signature.ReturnType;
      myParameterTypes = signature.ParameterTypes;
    }
  }
}
