/*
 * Decodes a type signature stored in a metadata blob into IMetadataType objects by reading one
 * element-type byte at a time and recursing for composite types such as pointers, by-refs, arrays
 * and generic instantiations. A BlobReaderState bundles the blob cursor, the generic decode
 * context and the custom modifiers met while decoding. One state object is shared by every
 * recursive call, so all reads advance a single position in the blob. Type tokens are resolved
 * through the owning MetadataAssembly, and primitive element types through its loader. An empty
 * blob or an unsupported element type yields UnknownMetadataType.UNDECODED_TYPE.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Metadata.Reader.API;
using JetBrains.MelbeTra.Metadata.Access;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Metadata.Reader.Impl
{
  internal class BlobReader
  {
    private MetadataAssembly myAssembly;

    /// <summary>
    /// Carries the blob being read, the context used to resolve Var and MVar indices, and the
    /// modifiers collected so far for one signature.
    /// </summary>
    private class BlobReaderState
    {
      private Blob myBlob;
      private TypeDecodeContext myContext;
      private ArrayList myOptionalModifiers = new ArrayList();
      private ArrayList myRequiredModifiers = new ArrayList();

      public BlobReaderState(Blob blob, TypeDecodeContext context)
      {
        myBlob = blob;
        myContext = context;
      }

      public Blob Blob
      {
        get { return myBlob; }
      }

      public TypeDecodeContext Context
      {
        get { return myContext; }
      }

      /// <summary>
      /// Builds a new typed array on each access, in the order the modifiers were read.
      /// </summary>
      public IMetadataTypeInfo[] OptionalModifiers
      {
        get { return (IMetadataTypeInfo[]) myOptionalModifiers.ToArray(typeof (IMetadataTypeInfo)); }
      }

      public IMetadataTypeInfo[] RequiredModifiers
      {
        get { return (IMetadataTypeInfo[]) myRequiredModifiers.ToArray(typeof (IMetadataTypeInfo)); }
      }

      public void AddOptionalModifier(IMetadataTypeInfo modifier)
      {
        myOptionalModifiers.Add(modifier);
      }

      public void AddRequiredModifier(IMetadataTypeInfo modifier)
      {
        myRequiredModifiers.Add(modifier);
      }
    }

    public BlobReader(MetadataAssembly assembly)
    {
      Logger.Assert(assembly != null, "assembly != null");
      myAssembly = assembly;
    }

    public IMetadataType DecodeType(Blob blob, TypeDecodeContext context)
    {
      // Each top-level call starts with a fresh state, so modifiers collected for one signature
      // never carry over to the next.
      return DecodeType(new BlobReaderState(blob, context));
    }

    private IMetadataType DecodeType(BlobReaderState state)
    {
      Logger.Assert(state.Blob != null, "state.Blob != null");
      
      // With no bytes left there is nothing to decode, so the undecoded marker is returned instead
      // of reading past the end.
      if (state.Blob.IsEmpty)
        return UnknownMetadataType.UNDECODED_TYPE;

      // Exactly one byte is consumed here; each case below then reads whatever operands follow
      // that marker from the same blob.
      ElementType elementType = (ElementType) state.Blob.ReadByte();

      switch (elementType)
      {
        case ElementType.End:
          Logger.LogMessage(LoggingLevel.MAX, "ElementType.End is not supported");
          break;

        case ElementType.Void:
        case ElementType.Bool:
        case ElementType.Char:
        case ElementType.I1:
        case ElementType.U1:
        case ElementType.I2:
        case ElementType.U2:
        case ElementType.I4:
        case ElementType.U4:
        case ElementType.I8:
        case ElementType.U8:
        case ElementType.R4:
        case ElementType.R8:
        case ElementType.String:
        case ElementType.TypedByRef:
        case ElementType.I:
        case ElementType.U:
        case ElementType.Object:
          // Primitive markers carry no operands, so no further bytes are read; the loader maps the
          // marker to its well-known type.
          return new MetadataClassType(myAssembly.Loader.GetWellKnownType(elementType));

        case ElementType.Ptr:
          // Pointer and by-ref markers wrap the type that follows, which is decoded recursively
          // starting at the next byte.
          return new MetadataPointerType(DecodeType(state));

        case ElementType.ByRef:
          return new MetadataReferenceType(DecodeType(state));

        case ElementType.ValueType:
        case ElementType.Class:
          // Class and ValueType are followed by a compressed TypeDefOrRef token, which is resolved
          // in the same way for both.
          return DecodeTypeDefOrRef(state);

        case ElementType.Var:
          return DecodeVar(state);

        case ElementType.MVar:
          return DecodeMVar(state);

        case ElementType.Array:
          return DecodeArrayType(state);

        case ElementType.GenericInst:
          return DecodeGenericInst(state);

        case ElementType.SzArray:
          // A single-dimensional array has rank 1, no sizes and one lower bound whose value is 0,
          // the default of a new uint element.
          return new MetadataArrayType(DecodeType(state), 1, new uint[0], new uint[1]);

        case ElementType.CmodReqd:
        {
          // A modifier marker is followed by a token and then the type it modifies; the token is
          // recorded in the state and decoding continues, so the result is the modified type. The
          // cast requires the token to resolve to a class type.
          IMetadataClassType type = (IMetadataClassType) DecodeTypeDefOrRef(state);
          state.AddRequiredModifier(type.Type);
          return DecodeType(state);
        }

        case ElementType.CmodOpt:
        {
          IMetadataClassType type = (IMetadataClassType) DecodeTypeDefOrRef(state);
          state.AddOptionalModifier(type.Type);
          return DecodeType(state);
        }

        case ElementType.Internal:
        case ElementType.Modifier:
        case ElementType.Sentinal:
        case ElementType.Pinned:
          // These markers are skipped: decoding simply continues with the element that follows
          // them.
          return DecodeType(state);

        case ElementType.FnPtr:
          // Function pointers are not decoded; the result is the undecoded marker and the
          // signature bytes after this marker stay unread.
          break;

        default:
          Logger.LogMessage(LoggingLevel.MAX,
            string.Format("Unsupported element type {0:X}", elementType));
          break;
      }

      return UnknownMetadataType.UNDECODED_TYPE;
    }

    /// <summary>
    /// Layout is the generic type, a compressed argument count, then that many types. Reading stops
    /// early if the blob runs out, so the argument array can be shorter than the count.
    /// </summary>
    private IMetadataClassType DecodeGenericInst(BlobReaderState state)
    {
      IMetadataClassType classType = DecodeType(state) as IMetadataClassType;
      Logger.Assert(classType != null, "classType != null");

      IMetadataTypeInfo type = classType.Type;

      uint argCount = state.Blob.ReadInteger();
      ArrayList typeArgs = new ArrayList();
      for (uint i = 0; i < argCount && !state.Blob.IsEmpty; i++)
        typeArgs.Add(DecodeType(state));

      return new MetadataClassType(type, (IMetadataType[]) typeArgs.ToArray(typeof (IMetadataType)));
    }

    /// <summary>
    /// Reads up to count compressed integers but stops at the end of the blob; for example, count 3
    /// with two values left gives a two-element array.
    /// </summary>
    private static uint[] ReadIntegers(Blob blob, uint count)
    {
      ArrayList values = new ArrayList();
      for (uint i = 0; i < count && !blob.IsEmpty; i++)
        values.Add(blob.ReadInteger());
      return (uint[]) values.ToArray(typeof (uint));
    }

    /// <summary>
    /// The token must name a TypeDef, TypeRef or TypeSpec row before the assembly turns it into a
    /// type.
    /// </summary>
    private IMetadataType DecodeTypeDefOrRef(BlobReaderState state)
    {
      MetadataToken token = state.Blob.ReadTypeDefOrTypeRefEncoded();

      Logger.Assert(token.IsTypeDef || token.IsTypeRef || token.IsTypeSpec);

      return myAssembly.GetTypeFromToken(token);
    }

    /// <summary>
    /// Layout is element type, rank, a count of sizes with the sizes, then a count of lower bounds
    /// with the bounds; for example rank 2, sizes count 2 with 2 and 3, bounds count 0 gives sizes
    /// {2,3} and no bounds.
    /// </summary>
    private IMetadataType DecodeArrayType(BlobReaderState state)
    {
      IMetadataType elementType = DecodeType(state);
      uint rank = state.Blob.ReadInteger();

      uint nSizes = state.Blob.ReadInteger();
      uint[] sizes = ReadIntegers(state.Blob, nSizes);

      uint nLBounds = state.Blob.ReadInteger();
      uint[] lBounds = ReadIntegers(state.Blob, nLBounds);

      return new MetadataArrayType(elementType, rank, sizes, lBounds);
    }

    /// <summary>
    /// A Var index selects one of the enclosing type's generic arguments, so a context must be
    /// supplied and the index must be within its TypeArguments.
    /// </summary>
    private IMetadataType DecodeVar(BlobReaderState state)
    {
      Logger.Assert(state.Context != null);

      uint index = state.Blob.ReadInteger();
      Logger.Assert(index < state.Context.TypeArguments.Length);

      return new MetadataGenericArgumentReferenceType(state.Context.TypeArguments[index]);
    }

    /// <summary>
    /// MVar works the same way but indexes the method's generic arguments.
    /// </summary>
    private IMetadataType DecodeMVar(BlobReaderState state)
    {
      Logger.Assert(state.Context != null, "state.Context != null");

      uint index = state.Blob.ReadInteger();
      Logger.Assert(index < state.Context.MethodArguments.Length, "index < state.Context.MethodArguments.Length");

      return new MetadataGenericArgumentReferenceType(state.Context.MethodArguments[index]);
    }
  }
}
