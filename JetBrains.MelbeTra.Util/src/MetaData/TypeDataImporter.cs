/*
 * Resolves the types that metadata signatures and tokens refer to, using mscorlib as the source of
 * built-in types. Create picks the assembly whose file name is mscorlib.dll in any letter case and
 * returns null when there is none; the constructor then fills caches of types by CLR Type, looked
 * up by full name in mscorlib and memoized, by signature element kind, and by TypeCode. DecodeType
 * reads one type from a blob recursively, sharing a cursor with its callers, builds by-ref,
 * pointer and array types named after their element type, and resolves tokens through
 * ResolveTypeRef.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;

namespace JetBrains.MelbeTra.Util.MetaData
{
  internal class TypeDataImporter
  {
    /// <summary>
    /// The first assembly in list order with that file name wins; later copies are ignored.
    /// </summary>
    public static TypeDataImporter Create(IEnumerable mdAssemblyList, MetaDataImporter importer)
    {
      MDAssembly corAssembly = null;
      foreach (MDAssembly mdAssembly in mdAssemblyList)
        if (mdAssembly.Location.Name.ToUpper(CultureInfo.InvariantCulture) == "MSCORLIB.DLL")
        {
          corAssembly = mdAssembly;
          break;
        }

      if (corAssembly == null)
        return null;

      return new TypeDataImporter(corAssembly, importer);
    }

    MDTypeInfo myObjectType;

    MDAssembly myCorAssembly;

    /// <summary>
    /// Memo of CLR Type to mscorlib type; a null result is stored too, but reads back the same as a
    /// missing entry, so a type absent from mscorlib is searched again on each request.
    /// </summary>
    Hashtable myWellKnownTypes = new Hashtable();
    MDElementTypeToTypeInfoMap myElementTypeToTypeInfoMap = new MDElementTypeToTypeInfoMap();
    MDTypeCodeToTypeInfoMap myTypeCodeToTypeInfoMap = new MDTypeCodeToTypeInfoMap();

    MetaDataImporter myMetaDataImporter;

    private TypeDataImporter(MDAssembly corAssembly, MetaDataImporter importer)
    {
      myCorAssembly = corAssembly;
      myMetaDataImporter = importer;
      // The object type is cached first, before the element and TypeCode tables are filled.
      myObjectType = GetWellKnownType(typeof(object));

      // Element kind End decodes to the unresolved marker rather than to a real type.
      myElementTypeToTypeInfoMap[ElementType.End] = MDTypeInfo.UNRESOLVED_TYPE;
      myElementTypeToTypeInfoMap[ElementType.Void] = GetWellKnownType(typeof(void));
      myElementTypeToTypeInfoMap[ElementType.Bool] = GetWellKnownType(typeof(bool));
      myElementTypeToTypeInfoMap[ElementType.Char] = GetWellKnownType(typeof(char));
      myElementTypeToTypeInfoMap[ElementType.I1] = GetWellKnownType(typeof(sbyte));
      myElementTypeToTypeInfoMap[ElementType.U1] = GetWellKnownType(typeof(byte));
      myElementTypeToTypeInfoMap[ElementType.I2] = GetWellKnownType(typeof(short));
      myElementTypeToTypeInfoMap[ElementType.U2] = GetWellKnownType(typeof(ushort));
      myElementTypeToTypeInfoMap[ElementType.I4] = GetWellKnownType(typeof(int));
      myElementTypeToTypeInfoMap[ElementType.U4] = GetWellKnownType(typeof(uint));
      myElementTypeToTypeInfoMap[ElementType.I8] = GetWellKnownType(typeof(long));
      myElementTypeToTypeInfoMap[ElementType.U8] = GetWellKnownType(typeof(ulong));
      myElementTypeToTypeInfoMap[ElementType.R4] = GetWellKnownType(typeof(float));
      myElementTypeToTypeInfoMap[ElementType.R8] = GetWellKnownType(typeof(double));
      myElementTypeToTypeInfoMap[ElementType.String] = GetWellKnownType(typeof(string));
      myElementTypeToTypeInfoMap[ElementType.I] = GetWellKnownType(typeof(IntPtr));
      myElementTypeToTypeInfoMap[ElementType.U] = GetWellKnownType(typeof(UIntPtr));
      myElementTypeToTypeInfoMap[ElementType.Object] = GetWellKnownType(typeof(object));

      // This table is written by TypeCode here and read back by MDTypeInfo in
      // GetTypeCodeByTypeInfo.
      myTypeCodeToTypeInfoMap[TypeCode.Boolean] = GetWellKnownType(typeof(bool));
      myTypeCodeToTypeInfoMap[TypeCode.Byte] = GetWellKnownType(typeof(byte));
      myTypeCodeToTypeInfoMap[TypeCode.Char] = GetWellKnownType(typeof(char));
      myTypeCodeToTypeInfoMap[TypeCode.DateTime] = GetWellKnownType(typeof(DateTime));
      myTypeCodeToTypeInfoMap[TypeCode.DBNull] = GetWellKnownType(typeof(DBNull));
      myTypeCodeToTypeInfoMap[TypeCode.Decimal] = GetWellKnownType(typeof(decimal));
      myTypeCodeToTypeInfoMap[TypeCode.Double] = GetWellKnownType(typeof(double));
      myTypeCodeToTypeInfoMap[TypeCode.Int16] = GetWellKnownType(typeof(short));
      myTypeCodeToTypeInfoMap[TypeCode.Int32] = GetWellKnownType(typeof(int));
      myTypeCodeToTypeInfoMap[TypeCode.Int64] = GetWellKnownType(typeof(long));
      myTypeCodeToTypeInfoMap[TypeCode.Object] = GetWellKnownType(typeof(object));
      myTypeCodeToTypeInfoMap[TypeCode.SByte] = GetWellKnownType(typeof(sbyte));
      myTypeCodeToTypeInfoMap[TypeCode.Single] = GetWellKnownType(typeof(float));
      myTypeCodeToTypeInfoMap[TypeCode.String] = GetWellKnownType(typeof(string));
      myTypeCodeToTypeInfoMap[TypeCode.UInt16] = GetWellKnownType(typeof(ushort));
      myTypeCodeToTypeInfoMap[TypeCode.UInt32] = GetWellKnownType(typeof(uint));
      myTypeCodeToTypeInfoMap[TypeCode.UInt64] = GetWellKnownType(typeof(ulong));
    }

    public MDTypeInfo ObjectType { get { return myObjectType; } }

    public MDAssembly CorAssembly { get { return myCorAssembly; } }

    public MDTypeInfo GetWellKnownType(ElementType elementType)
    {
      return myElementTypeToTypeInfoMap[elementType];
    }

    public MDTypeInfo GetWellKnownType(Type type)
    {
      MDTypeInfo result = (MDTypeInfo)myWellKnownTypes[type];
      if (result == null)
      {
        if (myCorAssembly != null)
        {
          // Lookup is by full name, so typeof(int) searches mscorlib for System.Int32.
          result = myCorAssembly.GetTypeInfoByFullNameUnsafe(type.FullName);
        }
        myWellKnownTypes[type] = result;
      }
      return result;
    }

    public TypeCode GetTypeCodeByTypeInfo(MDTypeInfo info)
    {
      return myTypeCodeToTypeInfoMap[info];
    }

    public MDTypeInfo DelegateType { get { return GetWellKnownType(typeof(Delegate)); } }
    public MDTypeInfo MutlicastDelegateType { get { return GetWellKnownType(typeof(MulticastDelegate)); } }

    public MDTypeInfo DecodeType(MDAssembly assembly, byte[] buffer, ref int cursor)
    {
      // The kind byte is consumed first; every case reads its payload from the advanced cursor.
      ElementType elementType = (ElementType)buffer[cursor++];
      // Kinds 0x00 through 0x0e (End, Void, the primitives and String) come straight from the
      // element map, so a byte 0x08 yields System.Int32 and consumes nothing more.
      if ((int)elementType <= 0x0e)
        return GetWellKnownType(elementType);

      switch ((int)elementType)
      {
        case (int)ElementType.ByRef:
          {
            MDTypeInfo elementTypeInfo = this.DecodeType(assembly, buffer, ref cursor);
            // A by-ref or pointer type takes object as parent and the element's flags, so BYREF
            // followed by I4 gives a type named System.Int32&.
            if (elementTypeInfo != null)
              return CreateRefType(elementTypeInfo);
            else
              return MDTypeInfo.UNRESOLVED_TYPE;
          }
        case (int)ElementType.Ptr:
          {
            MDTypeInfo elementTypeInfo = this.DecodeType(assembly, buffer, ref cursor);
            if (elementTypeInfo != null)
              return CreatePointerType(elementTypeInfo);
            else 
              return MDTypeInfo.UNRESOLVED_TYPE;
          }
        // These kinds lie above 0x0e and carry no payload, so they come from the same element map.
        case (int)ElementType.I:
        case (int)ElementType.U:
        case (int)ElementType.Object:
          {
            return GetWellKnownType(elementType);
          }
        case (int)ElementType.ValueType:
        case (int)ElementType.Class:
          {
            // A TypeDefOrRef-coded token follows and is resolved through ResolveTypeRef.
            return DecodeTypeDefOrRef(assembly, buffer, ref cursor);
          }
        case (int)ElementType.Array:
          {
            // The general array layout is element type, rank, count of sizes and the sizes, count
            // of low bounds and the bounds; sizes and bounds are read only to move the cursor, so
            // int[2,3] and int[,] both become System.Int32[,].
            MDTypeInfo elementTypeInfo = this.DecodeType(assembly, buffer, ref cursor);

            // Get rank of array
            uint rank = SignatureUtil.DecodeInt(buffer, ref cursor);

            // The size of the sized dimensions
            uint bounds = SignatureUtil.DecodeInt(buffer, ref cursor);
            if (bounds > 0)
              for (int i = 0; i < bounds; i++)
                SignatureUtil.DecodeInt(buffer, ref cursor);

            // The number of low bounds
            bounds = SignatureUtil.DecodeInt(buffer, ref cursor);
            while (bounds-- > 0)
              SignatureUtil.DecodeInt(buffer, ref cursor);
            return CreateArrayType(elementTypeInfo, (int) rank);
          }

        case (int)ElementType.SzArray:
          {
            // SZARRAY is the single-dimension zero-based array, named with one pair of brackets,
            // such as System.String[].
            MDTypeInfo elementTypeInfo = this.DecodeType(assembly, buffer, ref cursor);
            if (elementTypeInfo != null)
              return CreateArrayType(elementTypeInfo, 1);
            else
              return MDTypeInfo.UNRESOLVED_TYPE;
          }
        case (int)ElementType.CmodReqd:
        case (int)ElementType.CmodOpt:
          {
            // Skip the embedded metadata token for modifier.  Should
            // really check that we are skipping the right token, but
            // if its invalid metadata, then we'll find out soon enough :)
            // Friendly fire, anyone?
            SignatureUtil.DecodeInt(buffer, ref cursor);
            // The modifier leaves no trace; the result is the type that follows its token.
            return DecodeType(assembly, buffer, ref cursor);
          }
        // Generic signatures of later assemblies: a type parameter (0x13 VAR, 0x1e MVAR) carries
        // its number and is named "!n" for the n-th of the type, "!!n" for the n-th of the
        // method; an instance (0x15 GENERICINST) carries CLASS or VALUETYPE, the generic type and
        // its arguments, and stands for the generic type.
        case 0x13:
        case 0x1e:
          {
            uint number = SignatureUtil.DecodeInt(buffer, ref cursor);
            // A new MDTypeInfo is made on each occurrence, so two uses of !0 in one signature give
            // distinct objects.
            return new MDTypeInfo(((int) elementType == 0x13 ? "!" : "!!") + number);
          }
        case 0x15:
          {
            // Skips the CLASS or VALUETYPE byte; the TypeDefOrRef token after it is all that is
            // resolved.
            cursor++;
            MDTypeInfo genericType = DecodeTypeDefOrRef(assembly, buffer, ref cursor);
            uint count = SignatureUtil.DecodeInt(buffer, ref cursor);
            // Arguments are decoded only to move the cursor and then dropped, so List<int> comes
            // back as the generic List type itself.
            for (uint i = 0; i < count; i++)
              DecodeType(assembly, buffer, ref cursor);
            return genericType;
          }
        // Other unhandled element kinds fall here without consuming their payload, so cursor may
        // be left inside the blob.
        default:
          {
            return MDTypeInfo.UNRESOLVED_TYPE;
          }
      }
    }

    /// <summary>
    /// Dispatches on the token's top byte: 0x01 is TypeRef, 0x02 is TypeDef, and anything else,
    /// including TypeSpec tokens from tag 2, gives the unresolved marker.
    /// </summary>
    public static MDTypeInfo ResolveTypeRef(ref MDInfo mdInfo)
    {
      uint mdToken = mdInfo.myMDToken;

      int tokenType = (int) (mdToken >> 24);
      if (tokenType == 0x01) // typeref
      {
        uint tokenResolutionScope;
        int count;
        // The name lands in the static MDInfo.NAME_BUFFER, so it is copied out at once, before the
        // recursion below can refill that buffer.
        mdInfo.Assembly.Import.GetTypeRefProps(mdToken, 
                                               out tokenResolutionScope, 
                                               MDInfo.NAME_BUFFER, MDInfo.NAME_BUFFER.Length, out count);
        string name = MDInfo.GetName(count);
        int resulutionType = (int) (tokenResolutionScope >> 24);
        // The resolution scope's top byte names its table as in CorTokenType: 0x23 AssemblyRef,
        // 0x1a ModuleRef, 0x01 TypeRef for a nested type.
        if (resulutionType == 0x23) // assembly
        {
          MDAssembly resolvedAssembly = mdInfo.Assembly.GetResolvedAssemblyByAssemblyRef(tokenResolutionScope);
          // When the referenced assembly or the type in it cannot be found, a placeholder carrying
          // only the name is returned instead of null.
          if (resolvedAssembly == null)
            return new MDTypeInfo(name); // can't resolve

          MDTypeInfo resolvedTypeInfo = resolvedAssembly.GetTypeInfoByFullNameUnsafe(name);
          if (resolvedTypeInfo == null)
          {
            return new MDTypeInfo(name);
          }
          return resolvedTypeInfo;
        }
        else if (resulutionType == 0x1a ) // module
        {
          return new MDTypeInfo(name);
        }
        else if (resulutionType == 0x01) // typeref
        {
          // For a nested type the enclosing TypeRef is resolved recursively, then the simple name
          // is looked up among its members.
          MDInfo newMDInfo = new MDInfo(mdInfo, tokenResolutionScope);
          MDTypeInfo parentTypeInfo = ResolveTypeRef(ref newMDInfo);

          if (parentTypeInfo != null)
          {
            MDTypeInfo entry = parentTypeInfo.GetMember(name) as MDTypeInfo;
            if (entry != null)
              return entry;
          }

          // The fallback name joins parent and child with "+", so Outer and Inner give
          // Outer+Inner; without a parent only the name is used.
          string parmFullName = parentTypeInfo != null ? parentTypeInfo.FullName + "+" : "";
          return new MDTypeInfo(parmFullName + name);
        }
        else
        {
          // Any other scope, such as the current module, yields a name-only placeholder.
          return new MDTypeInfo(name);
        }
      }
      else if (tokenType == 0x02) // typedef
      {
        // TypeDefs belong to the same assembly and are looked up there by token.
        return mdInfo.Assembly.GetTypeInfoByMetaDataToken(mdToken);
      }
      else
      {
        return MDTypeInfo.UNRESOLVED_TYPE;
      }
    }

    MDTypeInfo DecodeTypeDefOrRef(MDAssembly assembly, byte[] buffer, ref int cursor)
    {
      // Turns the compressed tag and row into a full token, then resolves it in the context of the
      // given assembly.
      uint token = SignatureUtil.DecodeTypeDefOrTypeRefEncoded(buffer, ref cursor);
      MDInfo newMDInfo = new MDInfo(assembly, myMetaDataImporter, token);
      return ResolveTypeRef(ref newMDInfo);
    }

    private MDTypeInfo CreateRefType(MDTypeInfo elementType)
    {
      MDTypeInfo parent     = this.GetWellKnownType(typeof(object));
      return new MDTypeInfo(parent, elementType.FullName + "&", elementType.myFlags);
    }

    private MDTypeInfo CreatePointerType(MDTypeInfo elementType)
    {
      MDTypeInfo parent     = this.GetWellKnownType(typeof(object));
      return new MDTypeInfo(parent, elementType.FullName + "*", elementType.myFlags);
    }

    private MDTypeInfo CreateArrayType(MDTypeInfo elementType, int numBounds)
    {
      // Every array type takes System.Array as parent and the element's flags.
      MDTypeInfo parent = this.GetWellKnownType(typeof(Array));

      // Need to specify extra infor so that two type reference
      // to different types don't compare the same. Also, using
      // notation consistent with C# and Reflection.
      string ext = "[";
      // Rank n gives n-1 commas, so rank 3 yields [,,] and ranks 1 and 0 both yield [].
      for (int i = 0; i < numBounds - 1; i++)
        ext += ",";
      ext += "]";
      return new MDTypeInfo(parent, elementType.FullName + ext, elementType.myFlags);
    }
  }
}
