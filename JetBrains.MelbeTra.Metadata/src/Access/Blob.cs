/*
 * Wraps a metadata blob in a byte array with a forward-only cursor, and defines read-only value
 * structs that carry the properties of metadata rows such as type definitions, fields, methods,
 * parameters, properties, events and custom attributes. A Blob is created over an existing array.
 * Each Read call decodes at the cursor and advances it, so callers must read values in the order
 * they are laid out, and Reset rewinds to the start. Several structs hold a Blob for a signature
 * or value. Because Blob is a class, every copy of such a struct shares one cursor, and reading
 * through one copy moves it for all.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.MetaData;

namespace JetBrains.MelbeTra.Metadata.Access
{
#pragma warning disable 0660,0661
    /// <summary>
    /// Reads check the end of the array only through the array indexer or BitConverter, so reading
    /// past the end throws. ReadUTF8String is the one exception: it clamps instead.
    /// </summary>
    public class Blob: ICloneable
  {
    /// <summary>
    /// The backing bytes. They are never null after construction, but may be empty.
    /// </summary>
    private byte[] myBlob;
    /// <summary>
    /// Index of the next unread byte. Every Read method and Copy advance it by the number of bytes
    /// consumed, and only Reset moves it backward.
    /// </summary>
    private int myCursor;

    /// <summary>
    /// The array is kept by reference, not copied, so later changes to it are visible through the
    /// blob.
    /// </summary>
    internal Blob( byte[] blob)
    {
      Logger.Assert( blob != null, "blob != null");
      myBlob = blob;
      myCursor = 0;
    }

    /// <summary>
    /// Rewinds to the first byte so the same blob can be decoded again, for example after another
    /// holder of this instance has consumed part of it.
    /// </summary>
    public void Reset()
    {
      myCursor = 0;
    }

    public byte ReadByte()
    {
      return myBlob[myCursor++];
    }

    /// <summary>
    /// Depends only on the array length, so the answer does not change as the cursor moves.
    /// </summary>
    public bool IsEmpty
    {
      get
      {
        return myBlob.Length == 0;
      }
    }

    /// <summary>
    /// True only when strictly more than numberOfBytes bytes remain after the cursor. With a
    /// 10-byte blob, cursor 6 and numberOfBytes 4, 6 &lt; 10 - 4 is false although four bytes are
    /// left. The int minus uint subtraction is done in long, so a request larger than the blob
    /// gives a negative bound and false rather than wrapping around.
    /// </summary>
    public bool CanReadBytes( uint numberOfBytes)
    {
      return myCursor < ( myBlob.Length - numberOfBytes);
    }

    /// <summary>
    /// Decodes an ECMA-335 compressed unsigned integer by its leading byte. A clear top bit means
    /// one byte, top bits 10 mean two bytes holding 14 value bits, and anything else is read as
    /// four bytes holding 29 value bits, big-endian.
    /// </summary>
    public uint ReadInteger()
    {
      // Peeks without advancing; each branch then advances by its own width.
      byte b = myBlob[myCursor];

      // A leading 0xff is returned as the one-byte value 255 instead of going to the four-byte
      // branch its top bits would select.
      if ( b == 0xff || ( b & 0x80) == 0)
        return myBlob[myCursor++];

      if ( ( b & 0xc0) == 0x80)
      {
        // Example: bytes 0x81 0x02 give (0x01 << 8) | 0x02 = 0x102 = 258.
        uint u = (uint) ( ( myBlob[myCursor] & 0x3f) << 8 | myBlob[myCursor + 1]);
        myCursor += 2;
        return u;
      }

      // The top three bits of the first byte are dropped. Example: 0xC0 0x00 0x40 0x00 gives
      // 0x4000. Leading bytes of the form 111xxxxx other than 0xff also land here.
      uint u2 = (uint) ( ( b & 0x1f) << 24 | (uint) myBlob[myCursor + 1] << 16 | (uint) myBlob[myCursor + 2] << 8 | myBlob[myCursor + 3]);
      myCursor += 4;
      return u2;
    }

    public uint ReadUInt32()
    {
      // BitConverter follows the host byte order, whereas ReadUInt16 assembles its two bytes
      // little-endian explicitly.
      uint ret = BitConverter.ToUInt32( myBlob, myCursor);
      myCursor += 4;
      return ret;
    }

    public ushort ReadUInt16()
    {
      byte b1 = myBlob[myCursor++];
      byte b2 = myBlob[myCursor++];
      // The first byte is the low byte: 0x34 0x12 gives 0x1234.
      return (ushort) (b1 + (b2 << 8));
    }

    public string ReadUTF8String( int bytes)
    {
      // A length reaching past the end is logged and clamped to the remaining bytes instead of
      // throwing. The string can then be shorter than requested, and the cursor ends exactly at
      // the end of the array.
      if ( bytes + myCursor > myBlob.Length)
      {
        Logger.LogMessage( "ReadUTF8String: out of range");
        bytes = myBlob.Length - myCursor;
      }

      string ret = Encoding.UTF8.GetString( myBlob, myCursor, bytes);
      myCursor += bytes;
      return ret;
    }

    /// <summary>
    /// Copies bytes from the cursor into unmanaged memory at intPtr, which must have room for that
    /// many bytes. If Marshal.Copy throws, the cursor is not advanced.
    /// </summary>
    public void Copy( IntPtr intPtr, int bytes)
    {
      Marshal.Copy( myBlob, myCursor, intPtr, bytes);
      myCursor += bytes;
    }

    /// <summary>
    /// Reads a compressed integer holding a TypeDefOrRef coded index. The low two bits choose the
    /// table, the remaining bits give the row number, and that row is merged with the table's token
    /// prefix.
    /// </summary>
    public MetadataToken ReadTypeDefOrTypeRefEncoded()
    {
      uint typeDefOrRefEncoded = ReadInteger();

      uint tk = typeDefOrRefEncoded & 3;

      uint tkType = typeDefOrRefEncoded >> 2;

      // Tag 0 selects TypeDef (0x02), tag 1 TypeRef (0x01) and tag 2 TypeSpec (0x1b) as the top
      // byte; tag 3 leaves the bare row number with no table bits. Example: encoded 0x09 has tag 1
      // and row 2, giving token 0x01000002.
      if ( tk == 0)
        tkType |= 0x02000000;
      else if ( tk == 1)
        tkType |= 0x01000000;
      else if ( tk == 2)
        tkType |= 0x1b000000;

      return new MetadataToken( tkType);
    }

    /// <summary>
    /// The clone shares the same byte array but starts with its cursor at 0, so it reads
    /// independently of the original's position.
    /// </summary>
    public object Clone()
    {
      return new Blob( myBlob);
    }
  }

  /// <summary>
  /// Immutable snapshot of a type definition row: its name, base type token and type attribute
  /// flags.
  /// </summary>
  public struct TypeDefProperties
  {
    private string myName;
    private MetadataToken myBaseToken;
    private CorTypeAttr myTypeDefFlags;

    public string Name
    {
      get
      {
        return myName;
      }
    }

    public MetadataToken BaseToken
    {
      get
      {
        return myBaseToken;
      }
    }

    public CorTypeAttr TypeDefFlags
    {
      get
      {
        return myTypeDefFlags;
      }
    }

    public TypeDefProperties(string name, MetadataToken baseToken, CorTypeAttr typeDefFlags)
    {
      myName = name;
      myBaseToken = baseToken;
      myTypeDefFlags = typeDefFlags;
    }
  }

  /// <summary>
  /// Type reference row: its resolution scope token and its name.
  /// </summary>
  public struct TypeRefProperties
  {
    private MetadataToken myResolutionScope;
    private string myName;

    public MetadataToken ResolutionScope
    {
      get
      {
        return myResolutionScope;
      }
    }

    public string Name
    {
      get
      {
        return myName;
      }
    }

    public TypeRefProperties( MetadataToken resolutionScope, string name)
    {
      // Only assembly ref, module ref, type ref, module or nil tokens are accepted as a resolution
      // scope, and the name must be non-null.
      Logger.Assert( resolutionScope.IsAssemblyRef || resolutionScope.IsModuleRef || resolutionScope.IsTypeRef || resolutionScope.IsModule || resolutionScope.IsNil);
      Logger.Assert( name != null);
      myResolutionScope = resolutionScope;
      myName = name;
    }
  }

  /// <summary>
  /// Generic parameter row together with its constraint tokens. Constraints returns the stored
  /// array itself, so a caller that changes its elements changes what every copy of the struct
  /// sees.
  /// </summary>
  public struct GenericParamProperties
  {
    private string myName;
    private uint myParamIndex;
    private MetadataToken myOwnerToken;
    private CorGenericParamAttr myGenericParamAttributes;
    private MetadataToken[] myConstraints;

    public string Name
    {
      get
      {
        return myName;
      }
    }

    public uint ParamIndex
    {
      get
      {
        return myParamIndex;
      }
    }

    public MetadataToken OwnerToken
    {
      get
      {
        return myOwnerToken;
      }
    }

    public CorGenericParamAttr GenericParamAttributes
    {
      get
      {
        return myGenericParamAttributes;
      }
    }

    public MetadataToken[] Constraints
    {
      get
      {
        return myConstraints;
      }
    }

    public GenericParamProperties( string name, uint paramIndex, MetadataToken ownerToken, CorGenericParamAttr attributes, MetadataToken[] constraints)
    {
      myName = name;
      myParamIndex = paramIndex;
      myOwnerToken = ownerToken;
      myGenericParamAttributes = attributes;
      myConstraints = constraints;
    }
  }

  /// <summary>
  /// Field row with its signature blob and an optional constant. Value points to the constant's
  /// bytes, ValueLength gives their count and ConstantValueElementType gives their element type.
  /// </summary>
  public struct FieldProperties
  {
    private string myName;
    private MetadataToken myDeclaringTypeToken;
    private CorFieldAttr myFieldFlags;
    private Blob mySignatureBlob;
    private byte myConstantValueElementType;
    private IntPtr myValue;
    private int myValueLength;

    public string Name
    {
      get
      {
        return myName;
      }
    }

    public MetadataToken DeclaringTypeToken
    {
      get
      {
        return myDeclaringTypeToken;
      }
    }

    public CorFieldAttr FieldFlags
    {
      get
      {
        return myFieldFlags;
      }
    }

    public Blob SignatureBlob
    {
      get
      {
        return mySignatureBlob;
      }
    }

    /// <summary>
    /// Stored as a byte but exposed widened to uint, unlike the byte-typed ValueElementType of
    /// ParamProperties and PropertyProperties.
    /// </summary>
    public uint ConstantValueElementType
    {
      get
      {
        return myConstantValueElementType;
      }
    }

    public IntPtr Value
    {
      get
      {
        return myValue;
      }
    }

    public int ValueLength
    {
      get
      {
        return myValueLength;
      }
    }

    public FieldProperties( string name, MetadataToken declaringTypeToken, CorFieldAttr fieldFlags, Blob signatureBlob, byte constantValueElementType, IntPtr value, int valueLength)
    {
      myName = name;
      myDeclaringTypeToken = declaringTypeToken;
      myFieldFlags = fieldFlags;
      mySignatureBlob = signatureBlob;
      myConstantValueElementType = constantValueElementType;
      myValue = value;
      myValueLength = valueLength;
    }
  }

  /// <summary>
  /// Method row: its signature blob, code relative virtual address, and method and implementation
  /// flags.
  /// </summary>
  public struct MethodProperties
  {
    private string myName;
    private MetadataToken myDeclaringTypeToken;
    private Blob mySignature;
    private uint myCodeRVA;
    private CorMethodAttr myMethodFlags;
    private CorMethodImpl myImplFlags;

    public string Name
    {
      get
      {
        return myName;
      }
    }

    public MetadataToken DeclaringTypeToken
    {
      get
      {
        return myDeclaringTypeToken;
      }
    }

    public Blob Signature
    {
      get
      {
        return mySignature;
      }
    }

    public uint CodeRVA
    {
      get
      {
        return myCodeRVA;
      }
    }

    public CorMethodAttr MethodFlags
    {
      get
      {
        return myMethodFlags;
      }
    }

    public CorMethodImpl ImplFlags
    {
      get
      {
        return myImplFlags;
      }
    }

    public MethodProperties( string name, MetadataToken declaringTypeToken, Blob signature, uint codeRVA, CorMethodAttr methodFlags, CorMethodImpl implFlags)
    {
      myName = name;
      myDeclaringTypeToken = declaringTypeToken;
      mySignature = signature;
      myCodeRVA = codeRVA;
      myMethodFlags = methodFlags;
      myImplFlags = implFlags;
    }
  }

  /// <summary>
  /// Parameter row tied to its method token, with an optional default value given by element type,
  /// pointer and length as in FieldProperties.
  /// </summary>
  public struct ParamProperties
  {
    private string myName;
    private uint myIndex;
    private MetadataToken myMethodToken;
    private CorParamAttr myParamFlags;
    private byte myValueElementType;
    private IntPtr myValue;
    private int myValueLength;

    public string Name
    {
      get
      {
        return myName;
      }
    }

    public uint Index
    {
      get
      {
        return myIndex;
      }
    }

    public MetadataToken MethodToken
    {
      get
      {
        return myMethodToken;
      }
    }

    public CorParamAttr ParamFlags
    {
      get
      {
        return myParamFlags;
      }
    }

    public byte ValueElementType
    {
      get
      {
        return myValueElementType;
      }
    }

    public IntPtr Value
    {
      get
      {
        return myValue;
      }
    }

    public int ValueLength
    {
      get
      {
        return myValueLength;
      }
    }

    public ParamProperties( string name, uint index, MetadataToken methodToken, CorParamAttr paramFlags, byte valueElementType, IntPtr value, int valueLength)
    {
      myName = name;
      myIndex = index;
      myMethodToken = methodToken;
      myParamFlags = paramFlags;
      myValueElementType = valueElementType;
      myValue = value;
      myValueLength = valueLength;
    }
  }

  /// <summary>
  /// Property row with getter, setter and other accessor tokens. ValueLength is a uint here, while
  /// FieldProperties and ParamProperties use int, so moving lengths between them needs a cast.
  /// </summary>
  public struct PropertyProperties
  {
    private string myName;
    private MetadataToken myDeclaringTypeToken;
    private CorPropertyAttr myPropertyFlags;
    private Blob mySignature;
    private byte myValueElementType;
    private IntPtr myValue;
    private uint myValueLength;
    private MetadataToken myGetter;
    private MetadataToken mySetter;
    private MetadataToken[] myOtherMethods;

    public string Name
    {
      get
      {
        return myName;
      }
    }

    public MetadataToken DeclaringTypeToken
    {
      get
      {
        return myDeclaringTypeToken;
      }
    }

    public CorPropertyAttr PropertyFlags
    {
      get
      {
        return myPropertyFlags;
      }
    }

    public Blob Signature
    {
      get
      {
        return mySignature;
      }
    }

    public byte ValueElementType
    {
      get
      {
        return myValueElementType;
      }
    }

    public IntPtr Value
    {
      get
      {
        return myValue;
      }
    }

    public uint ValueLength
    {
      get
      {
        return myValueLength;
      }
    }

    public MetadataToken Getter
    {
      get
      {
        return myGetter;
      }
    }

    public MetadataToken Setter
    {
      get
      {
        return mySetter;
      }
    }

    public MetadataToken[] OtherMethods
    {
      get
      {
        return myOtherMethods;
      }
    }

    public PropertyProperties( string name, MetadataToken declaringTypeToken, CorPropertyAttr propertyFlags, Blob signature, byte valueElementType, IntPtr value, uint valueLength, 
      MetadataToken getter, MetadataToken setter, MetadataToken[] otherMethods)
    {
      myName = name;
      myDeclaringTypeToken = declaringTypeToken;
      myPropertyFlags = propertyFlags;
      mySignature = signature;
      myValueElementType = valueElementType;
      myValue = value;
      myValueLength = valueLength;
      myGetter = getter;
      mySetter = setter;
      myOtherMethods = otherMethods;
    }
  }

  /// <summary>
  /// Event row with the event type token, the tokens of its add, remove and raise methods, and any
  /// other associated method tokens.
  /// </summary>
  public struct EventProperties
  {
    private string myName;
    private MetadataToken myDeclaringTypeToken;
    private CorEventAttr myEventFlags;
    private MetadataToken myEventType;
    private MetadataToken myAdder;
    private MetadataToken myRemover;
    private MetadataToken myRaiser;
    private MetadataToken[] myOtherMethods;

    public string Name
    {
      get
      {
        return myName;
      }
    }

    public MetadataToken DeclaringTypeToken
    {
      get
      {
        return myDeclaringTypeToken;
      }
    }

    public CorEventAttr EventFlags
    {
      get
      {
        return myEventFlags;
      }
    }

    public MetadataToken EventType
    {
      get
      {
        return myEventType;
      }
    }

    public MetadataToken Adder
    {
      get
      {
        return myAdder;
      }
    }

    public MetadataToken Remover
    {
      get
      {
        return myRemover;
      }
    }

    public MetadataToken Raiser
    {
      get
      {
        return myRaiser;
      }
    }

    public MetadataToken[] OtherMethods
    {
      get
      {
        return myOtherMethods;
      }
    }

    public EventProperties( string name, MetadataToken declaringTypeToken, CorEventAttr eventFlags, MetadataToken eventType, MetadataToken adder, MetadataToken remover, MetadataToken raiser,
      MetadataToken[] otherMethods)
    {
      myName = name;
      myDeclaringTypeToken = declaringTypeToken;
      myEventFlags = eventFlags;
      myEventType = eventType;
      myAdder = adder;
      myRemover = remover;
      myRaiser = raiser;
      myOtherMethods = otherMethods;
    }
  }

  /// <summary>
  /// Custom attribute: the token it is attached to, the attribute token and the value blob. Copies
  /// of this struct share that Blob, so reading it anywhere advances the cursor for all of them.
  /// </summary>
  public struct CustomAttributeProperties
  {
    private MetadataToken myOwnerToken;
    private MetadataToken myCustomAttributeToken;
    private Blob myBlob;

    public MetadataToken OwnerToken
    {
      get
      {
        return myOwnerToken;
      }
    }

    public MetadataToken CustomAttributeToken
    {
      get
      {
        return myCustomAttributeToken;
      }
    }

    public Blob Blob
    {
      get
      {
        return myBlob;
      }
    }

    public CustomAttributeProperties( MetadataToken ownerToken, MetadataToken customAttributeToken, Blob blob)
    {
      myOwnerToken = ownerToken;
      myCustomAttributeToken = customAttributeToken;
      myBlob = blob;
    }
  }

  /// <summary>
  /// Member reference: owner token, name and signature blob. As with custom attributes, the
  /// signature blob's cursor is shared between copies.
  /// </summary>
  public struct MemberReferenceProperties
  {
    private MetadataToken myOwnerToken;
    private string myName;
    private Blob mySignatureBlob;

    public MetadataToken OwnerToken
    {
      get
      {
        return myOwnerToken;
      }
    }

    public string Name
    {
      get
      {
        return myName;
      }
    }

    public Blob SignatureBlob
    {
      get
      {
        return mySignatureBlob;
      }
    }

    public MemberReferenceProperties( MetadataToken ownerToken, string name, Blob signatureBlob)
    {
      myOwnerToken = ownerToken;
      myName = name;
      mySignatureBlob = signatureBlob;
    }
  }

  /// <summary>
  /// Method implementation mapping: a type token and two method tokens, one for the method and one
  /// for the body.
  /// </summary>
  public struct MethodImplementationProperties
  {
    private MetadataToken myTypeToken;
    private MetadataToken myMethodToken;
    private MetadataToken myBodyToken;

    public MetadataToken TypeToken
    {
      get
      {
        return myTypeToken;
      }
    }

    public MetadataToken MethodToken
    {
      get
      {
        return myMethodToken;
      }
    }

    public MetadataToken BodyToken
    {
      get
      {
        return myBodyToken;
      }
    }

    public MethodImplementationProperties( MetadataToken typeToken, MetadataToken methodToken, MetadataToken bodyToken)
    {
      myTypeToken = typeToken;
      myMethodToken = methodToken;
      myBodyToken = bodyToken;
    }
  }


  /// <summary>
  /// Pairs an assembly reference token with a System.Reflection.AssemblyName. AssemblyName is a
  /// class, so copies of this struct share the same name object, and a change made through one copy
  /// shows in all.
  /// </summary>
  public struct AssemblyReference
  {
    private MetadataToken myAssemblyReferenceToken;
    private System.Reflection.AssemblyName myAssemblyName;

    public MetadataToken AssemblyReferenceToken
    {
      get
      {
        return myAssemblyReferenceToken;
      }
    }

    public System.Reflection.AssemblyName AssemblyName
    {
      get
      {
        return myAssemblyName;
      }
    }

    public AssemblyReference( MetadataToken assemblyReferenceToken, System.Reflection.AssemblyName assemblyName)
    {
      myAssemblyReferenceToken = assemblyReferenceToken;
      myAssemblyName = assemblyName;
    }
  }
}
