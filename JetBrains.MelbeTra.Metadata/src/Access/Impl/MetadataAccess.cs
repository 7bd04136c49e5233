/*
 * Exposes a metadata import COM object as token arrays and property structs. List queries
 * enumerate raw row tokens and wrap them through BuildTokens. Property queries check the token's
 * kind, call the matching Get…Props method with StringBuilder name buffers, and copy signature and
 * attribute blobs into managed arrays inside a Blob. Constant values are handed on as raw pointers
 * instead. Every method goes through the import object captured in the constructor, plus its
 * optional IMetadataImport2 view, and Dispose is meant to be the final call.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

using JetBrains.MelbeTra.Metadata.Access;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.MetaData;

namespace JetBrains.MelbeTra.Metadata.Access.Impl
{
  /// <summary>
  /// Wraps an IMetadataImport COM object. Each list query uses the same two-pass pattern: an empty
  /// call opens the enumerator, CountEnum sizes the array, and a second call on the same handle
  /// fills it. The handle must not be reset between the two calls.
  /// </summary>
  internal class MetadataAccess : IMetadataAccess, IDisposable
  {
    /// <summary>
    /// The one import object behind every query. Assembly-level methods cast this same object to
    /// IMetaDataAssemblyImport when they need it, and Dispose releases it.
    /// </summary>
    private IMetadataImport myImport;
    /// <summary>
    /// The same object seen through IMetadataImport2, or null when that cast fails. Only the
    /// generic-parameter methods read it.
    /// </summary>
    private IMetadataImport2 myImport2;

    public MetadataAccess( IMetadataImport import)
    {
      Logger.Assert( import != null, "import != null");
      myImport = import;
      // IMetadataImport2 is optional. Without it, generic parameter queries return empty from
      // GetGenericParameters, but GetGenericParamProperties will dereference null.
      myImport2 = myImport as IMetadataImport2;
    }

    /// <summary>
    /// Returns null instead of throwing when the import object lacks the assembly interface, so
    /// callers must check the result. Both views passed on refer to the same underlying object.
    /// </summary>
    public IMetadataAssemblyInfo GetAssemblyInfo()
    {
      if ( myImport is IMetaDataAssemblyImport assemblyImport)
        return new MetadataAssemblyInfo( assemblyImport, myImport);
      return null;
    }

    /// <summary>
    /// Returns the module's TypeDef tokens in the order the enumerator yields them, wrapped one by
    /// one.
    /// </summary>
    public MetadataToken[] GetTypeDefs()
    {
      uint[] rgtkTypeDefs = new uint[0];
      uint enumHandle = 0;
      // The zero-length first call only creates the enumerator, so that CountEnum can report the
      // total. For an empty module the count is 0, and the second call fills an empty array.
      myImport.EnumTypeDefs( ref enumHandle, rgtkTypeDefs, 0, out _);
      // CountEnum reports the total rows behind the open handle, so the second call can fetch all
      // of them in a single pass.
      myImport.CountEnum( enumHandle, out int cTypeDefs);
      rgtkTypeDefs = new uint[cTypeDefs];
      myImport.EnumTypeDefs( ref enumHandle, rgtkTypeDefs, cTypeDefs, out _);
      // After this the handle is dead. Any further enumeration starts again from a zero handle.
      myImport.CloseEnum( enumHandle);
      return BuildTokens( rgtkTypeDefs);
    }

    /// <summary>
    /// The base token is wrapped without checking its kind, so callers must inspect it before
    /// treating it as a TypeDef, TypeRef or TypeSpec.
    /// </summary>
    public TypeDefProperties GetTypeDefProperties( MetadataToken typeDef)
    {
      Logger.Assert( typeDef.IsTypeDef, "typeDef.IsTypeDef");
      // Names longer than the buffer capacity come back truncated, because the returned length is
      // discarded.
      StringBuilder nameBuilder = new StringBuilder( 1024);
      
      // The discarded out value is the real name length, which is why an overlong name is silently
      // cut at the buffer size.
      myImport.GetTypeDefProps( typeDef.Value, nameBuilder, nameBuilder.Capacity, out _, out uint attr, out uint ptkExtends);
      return new TypeDefProperties( nameBuilder.ToString(), new MetadataToken( ptkExtends), (CorTypeAttr) attr);
    }

    /// <summary>
    /// The resolution scope is not checked here. It is checked by the TypeRefProperties
    /// constructor's assertion, so an unexpected scope kind is reported there. The name buffer is
    /// 1024 here, as for TypeDefs, but 256 for most other names.
    /// </summary>
    public TypeRefProperties GetTypeRefProperties( MetadataToken typeRef)
    {
      Logger.Assert( typeRef.IsTypeRef);
      const int nameCapacity = 1024;
      StringBuilder nameBuilder = new StringBuilder( nameCapacity);
      myImport.GetTypeRefProps( typeRef.Value, out uint resolutionScope, nameBuilder, nameBuilder.Capacity, out _);
      return new TypeRefProperties( new MetadataToken( resolutionScope), nameBuilder.ToString());
    }

    public Blob GetTypeSpecBlob( MetadataToken typeSpec)
    {
      Logger.Assert( typeSpec.IsTypeSpec, "typeSpec.IsTypeSpec");
      // The returned pointer refers to memory owned by the import object. Copying it straight away
      // keeps the Blob readable after Dispose, unlike the raw constant pointers in
      // FieldProperties. A length of 0 yields an empty array, and Blob.IsEmpty is true.
      myImport.GetTypeSpecFromToken( typeSpec.Value, out IntPtr  ptrSignatureBlob, out int cbSigTypeSpec);
      byte[] array = new byte[cbSigTypeSpec];
      Marshal.Copy( ptrSignatureBlob, array, 0, cbSigTypeSpec);
      return new Blob( array);
    }
		
    /// <summary>
    /// Returns an empty array, never null, when IMetadataImport2 is missing, so callers can iterate
    /// without a null check.
    /// </summary>
    public MetadataToken[] GetGenericParameters( MetadataToken ownerToken)
    {
      if ( myImport2 == null)
        return new MetadataToken[0];
      uint[] rgtkGenericParam = new uint[0];
      // With EnumGenericParams the handle is an out parameter, so the second call receives a fresh
      // enumerator rather than continuing the first one.
      myImport2.EnumGenericParams( out uint enumHandle, ownerToken.Value, rgtkGenericParam, 0, out _);
      myImport.CountEnum( enumHandle, out int cGenericParams);
      // The first handle is saved because each call hands back its own enumerator. If both calls
      // return the same value, it is closed only once, so no handle is closed twice.
      uint firstHandle = enumHandle;
      rgtkGenericParam = new uint[cGenericParams];
      myImport2.EnumGenericParams( out enumHandle, ownerToken.Value, rgtkGenericParam, cGenericParams, out _);
      myImport.CloseEnum( enumHandle);
      if ( firstHandle != enumHandle)
        myImport.CloseEnum( firstHandle);
      return BuildTokens( rgtkGenericParam);
    }

    /// <summary>
    /// Generic parameter names use a 256-character buffer, and the actual length is discarded, so
    /// longer names are truncated.
    /// </summary>
    public GenericParamProperties GetGenericParamProperties( MetadataToken gpToken)
    {
      Logger.Assert( gpToken.IsGenericParam, "gpToken.IsGenericParam");
      var szName = new StringBuilder( 256);
      // Uses myImport2 without the null check made in GetGenericParameters, so this must only be
      // called when that interface is present.
      myImport2.GetGenericParamProps( gpToken.Value, out uint paramIndex, out uint gpAttributes, out uint ownerToken, out _, szName, (uint) szName.Capacity, out _);

      // Constraints use the same two-pass, two-handle scheme as GetGenericParameters, with the
      // count cast to uint for this interface.
      uint[] rgtkConstraints = new uint[0];
      myImport2.EnumGenericParamConstraints( out uint enumHandle, gpToken.Value, rgtkConstraints, 0, out _);
      myImport.CountEnum( enumHandle, out int cConstraints);
      uint firstHandle = enumHandle;
      rgtkConstraints = new uint[cConstraints];
      myImport2.EnumGenericParamConstraints( out enumHandle, gpToken.Value, rgtkConstraints, (uint) cConstraints, out _);
      myImport.CloseEnum( enumHandle);
      if ( firstHandle != enumHandle)
        myImport.CloseEnum( firstHandle);
      // Each constraint row is resolved through its properties to the constrained type's token.
      // Index i matches the enumeration order.
      MetadataToken[] constraints = new MetadataToken[cConstraints];
      // The loop is bounded by the array length, which equals cConstraints, so constraints[i] and
      // rgtkConstraints[i] stay in step.
      for ( var i = 0; i < rgtkConstraints.Length; i++)
      {
        // The first output is the owning generic parameter and is discarded, because gpToken
        // already identifies it. Only the constrained type token is kept.
        myImport2.GetGenericParamConstraintProps( rgtkConstraints[i], out _, out uint constraintToken);
        constraints[i] = new MetadataToken( constraintToken);
      }

      return new GenericParamProperties( szName.ToString(), paramIndex, new MetadataToken( ownerToken), (CorGenericParamAttr) gpAttributes, constraints);
    }

    /// <summary>
    /// Works in two steps. It enumerates InterfaceImpl row tokens, then resolves each row to the
    /// interface type token it names.
    /// </summary>
    public MetadataToken[] GetInterfaceImplementations( MetadataToken typeToken)
    {
      Logger.Assert( typeToken.IsTypeDef);
      uint enumHandle = 0;
      uint[] rgtkIface = new uint[0];
      
      myImport.EnumInterfaceImpls( ref enumHandle, typeToken.Value, rgtkIface, 0, out _);
      myImport.CountEnum( enumHandle, out int cIface);
      rgtkIface = new uint[cIface];
      myImport.EnumInterfaceImpls( ref enumHandle, typeToken.Value, rgtkIface, cIface, out _);
      myImport.CloseEnum( enumHandle);
      MetadataToken[] ifaceTokens = new MetadataToken[cIface];
      for ( var i = 0; i < cIface; i++)
      {
        // The discarded output is the implementing class, which is already typeToken. The kept
        // token may be a TypeDef, TypeRef or TypeSpec.
        myImport.GetInterfaceImplProps( rgtkIface[i], out _, out uint ifaceToken);
        ifaceTokens[i] = new MetadataToken( ifaceToken);
      }
      return ifaceTokens;
    }

    /// <summary>
    /// Returns FieldDef tokens owned by the given TypeDef, in enumerator order.
    /// </summary>
    public MetadataToken[] GetFields( MetadataToken typeToken)
    {
      Logger.Assert( typeToken.IsTypeDef);
      uint enumHandle = 0;
      uint[] rgtkFields = new uint[0];
      
      myImport.EnumFields( ref enumHandle, typeToken.Value, rgtkFields, 0, out _);
      myImport.CountEnum( enumHandle, out int cFields);
      rgtkFields = new uint[cFields];
      myImport.EnumFields( ref enumHandle, typeToken.Value, rgtkFields, cFields, out _);
      myImport.CloseEnum( enumHandle);
      return BuildTokens( rgtkFields);
    }

    /// <summary>
    /// The signature is copied into a managed Blob. The constant value stays a pointer into
    /// import-owned memory, valid only until Dispose.
    /// </summary>
    public FieldProperties GetFieldProperties( MetadataToken fieldToken)
    {
      Logger.Assert( fieldToken.IsFieldDef);
      var nameBuilder = new StringBuilder( 256);
      myImport.GetFieldProps( fieldToken.Value, out uint pClassTypeDef, nameBuilder, nameBuilder.Capacity, out _, out uint pdwAttr, out IntPtr sigBlob, out int cbSigBlob, out int dwCPlusTypeFlag, out IntPtr ppValue, 
        out int pcchValue);
      var blob = new byte[cbSigBlob];
      Marshal.Copy( sigBlob, blob, 0, cbSigBlob);
      // The element-type flag is narrowed from int to byte, so only its low eight bits survive.
      return new FieldProperties( nameBuilder.ToString(), new MetadataToken( pClassTypeDef), (CorFieldAttr) pdwAttr, new Blob( blob), (byte) dwCPlusTypeFlag, 
        ppValue, pcchValue);
    }

    /// <summary>
    /// Returns MethodDef tokens owned by the given TypeDef, in enumerator order.
    /// </summary>
    public MetadataToken[] GetMethods( MetadataToken typeToken)
    {
      Logger.Assert( typeToken.IsTypeDef);
      uint enumHandle = 0;
      uint[] rgtkMethods = new uint[0];

      myImport.EnumMethods( ref enumHandle, typeToken.Value, rgtkMethods, 0, out _);
      myImport.CountEnum( enumHandle, out int cMethods);
      rgtkMethods = new uint[cMethods];
      myImport.EnumMethods( ref enumHandle, typeToken.Value, rgtkMethods, cMethods, out _);
      myImport.CloseEnum( enumHandle);
      return BuildTokens( rgtkMethods);
    }

    public MethodProperties GetMethodProperties( MetadataToken methodToken)
    {
      Logger.Assert( methodToken.IsMethodDef);
      var nameBuilder = new StringBuilder( 256);
      myImport.GetMethodProps( methodToken.Value, out uint pClassTypeDef, nameBuilder, nameBuilder.Capacity, out _, out uint pdwAttr, out IntPtr pSigBlob, out int pcbSigBlob, 
        out uint pulCodeRVA, out uint pdwImplFlags);
      // The signature bytes are copied so the returned Blob does not depend on the import object's
      // lifetime.
      var blob = new byte[pcbSigBlob];
      Marshal.Copy( pSigBlob, blob, 0, pcbSigBlob);
      return new MethodProperties( nameBuilder.ToString(), new MetadataToken( pClassTypeDef), new Blob( blob), pulCodeRVA, (CorMethodAttr) pdwAttr, 
        (CorMethodImpl) pdwImplFlags);
    }

    /// <summary>
    /// Lists Param row tokens for the method, so a parameter with no row in the table does not
    /// appear here. GetParameterByIndex looks one up by index instead.
    /// </summary>
    public MetadataToken[] GetParameters( MetadataToken methodToken)
    {
      Logger.Assert( methodToken.IsMethodDef);
      uint enumHandle = 0;
      uint[] rgtkParams = new uint[0];

      myImport.EnumParams( ref enumHandle, methodToken.Value, rgtkParams, 0, out _);
      myImport.CountEnum( enumHandle, out int cParams);
      rgtkParams = new uint[cParams];
      myImport.EnumParams( ref enumHandle, methodToken.Value, rgtkParams, cParams, out _);
      myImport.CloseEnum( enumHandle);
      return BuildTokens( rgtkParams);
    }

    public ParamProperties GetParameterProperties( MetadataToken paramToken)
    {
      Logger.Assert( paramToken.IsParamDef);
      var nameBuilder = new StringBuilder( 256);
      // The method token comes back as an output and is wrapped into MethodToken, so callers can
      // map a Param row back to its owner.
      myImport.GetParamProps( paramToken.Value, out uint paramMethod, out uint paramIndex, nameBuilder, nameBuilder.Capacity, out _, out uint dwAttr, out uint dwCplusTypeFlag, 
        out IntPtr ppValue, out int pcchValue);
      return new ParamProperties( nameBuilder.ToString(), paramIndex, new MetadataToken( paramMethod), (CorParamAttr) dwAttr, (byte) dwCplusTypeFlag, ppValue, pcchValue);
    }

    public MetadataToken[] GetProperties( MetadataToken typeToken)
    {
      Logger.Assert( typeToken.IsTypeDef);
      uint enumHandle = 0;
      uint[] rgtkProperties = new uint[0];

      myImport.EnumProperties( ref enumHandle, typeToken.Value, rgtkProperties, 0, out _);
      myImport.CountEnum( enumHandle, out int cProperties);
      rgtkProperties = new uint[cProperties];
      myImport.EnumProperties( ref enumHandle, typeToken.Value, rgtkProperties, cProperties, out _);
      myImport.CloseEnum( enumHandle);
      return BuildTokens( rgtkProperties);
    }

    /// <summary>
    /// Signature bytes are copied, while the default value stays a raw pointer with its length cast
    /// to uint.
    /// </summary>
    public PropertyProperties GetPropertyProperties( MetadataToken propertyToken)
    {
      Logger.Assert( propertyToken.IsProperty);
      var nameBuilder = new StringBuilder( 256);
      // At most 256 other-method tokens are fetched. The count returned by the call sizes the
      // result and is used to index the buffer, so it is assumed to stay within that size.
      var setters = new uint[256];

      myImport.GetPropertyProps( propertyToken.Value, out uint declaringTypeToken, nameBuilder, nameBuilder.Capacity, out _, out uint propertyFlags,
        out IntPtr sigBlob, out int sigBlobLength, out int valueElementType, out IntPtr valueBlob, out int valueBlobLength, out uint setter, out uint getter, setters, setters.Length, out int count);

      var sigBlobCopy = new byte[sigBlobLength];
      Marshal.Copy( sigBlob, sigBlobCopy, 0, sigBlobLength);

      // Only the first count slots of the fixed buffer are copied. These become OtherMethods in
      // the result.
      var setterTokens = new MetadataToken[count];
      for ( var i = 0; i < count; i++)
        setterTokens[i] = new MetadataToken( setters[i]);

      return new PropertyProperties( nameBuilder.ToString(), new MetadataToken( declaringTypeToken), (CorPropertyAttr) propertyFlags, new Blob( sigBlobCopy), (byte) valueElementType,
        valueBlob, (uint) valueBlobLength, new MetadataToken( getter), new MetadataToken( setter), setterTokens);
    }

    /// <summary>
    /// Returns Event tokens owned by the given TypeDef, in enumerator order.
    /// </summary>
    public MetadataToken[] GetEvents( MetadataToken typeToken)
    {
      Logger.Assert( typeToken.IsTypeDef);
      uint enumHandle = 0;
      uint[] rgtkEvents = new uint[0];

      myImport.EnumEvents( ref enumHandle, typeToken.Value, rgtkEvents, 0, out _);
      myImport.CountEnum( enumHandle, out int cEvents);
      rgtkEvents = new uint[cEvents];
      myImport.EnumEvents( ref enumHandle, typeToken.Value, rgtkEvents, cEvents, out _);
      myImport.CloseEnum( enumHandle);
      return BuildTokens( rgtkEvents);
    }

    public EventProperties GetEventProperties( MetadataToken eventToken)
    {
      Logger.Assert( eventToken.IsEvent);
      var nameBuilder = new StringBuilder( 256);
      var tkAssociates = new uint[256];
      // As with properties, the associate buffer holds 256 entries, and pcOtherMethod is used
      // directly both to size the result and to index that buffer.
      myImport.GetEventProps( eventToken.Value, out uint pClassTypeDef, nameBuilder, nameBuilder.Capacity, out _, out uint eventFlags, out uint eventType, 
        out uint pdwAddOn, out uint pdwRemoveOn, out uint pdwFire, tkAssociates, tkAssociates.Length, out int pcOtherMethod);
      // Only the first pcOtherMethod slots of the 256-entry buffer are valid. These are the
      // event's other methods.
      var onderTokens = new MetadataToken[pcOtherMethod];
      for ( var i = 0; i < pcOtherMethod; i++)
        onderTokens[i] = new MetadataToken( tkAssociates[i]);
      return new EventProperties( nameBuilder.ToString(), new MetadataToken( pClassTypeDef), 
        (CorEventAttr) eventFlags, new MetadataToken( eventType), 
        new MetadataToken( pdwAddOn), new MetadataToken( pdwRemoveOn), new MetadataToken( pdwFire),
        onderTokens);
    }

    /// <summary>
    /// Returns the enclosing class token exactly as the call reports it, with no HRESULT check, so
    /// callers must interpret the result for types that are not nested.
    /// </summary>
    public MetadataToken GetEnclosingType( MetadataToken typeToken)
    {
      Logger.Assert( typeToken.IsTypeDef);
      myImport.GetNestedClassProps( typeToken.Value, out uint tkEnclClass);
      return new MetadataToken( tkEnclClass);
    }

    public MetadataToken GetParameterByIndex( MetadataToken methodToken, uint paramIndex)
    {
      Logger.Assert( methodToken.IsMethodDef);
      // The index is cast to int, so values above int.MaxValue wrap to negative. For example,
      // 0x80000000 becomes -2147483648 before the call.
      int rc = myImport.GetParamForMethodIndex(methodToken.Value, (int) paramIndex, out uint mdParamDef);
      // A nonzero HRESULT, such as no Param row for that index, is mapped to Nil instead of being
      // thrown.
      return rc != 0 ? MetadataToken.Nil : new MetadataToken( mdParamDef);
    }

    /// <summary>
    /// Unlike the other list queries, this asserts nothing about the owner's kind, so any token
    /// that can carry attributes may be passed.
    /// </summary>
    public MetadataToken[] GetCustomAttributes( MetadataToken ownerToken)
    {
      uint enumHandle = 0;
      uint[] rgtkCustomAttributes = new uint[0];
      // Type filter 0 lists attributes of every constructor type on the owner.
      myImport.EnumCustomAttributes( ref enumHandle, ownerToken.Value, 0, rgtkCustomAttributes, 0, out _);
      myImport.CountEnum( enumHandle, out int cCustomAttributes);
      rgtkCustomAttributes = new uint[cCustomAttributes];
      myImport.EnumCustomAttributes( ref enumHandle, ownerToken.Value, 0, rgtkCustomAttributes, cCustomAttributes, out _);
      myImport.CloseEnum( enumHandle);
      return BuildTokens( rgtkCustomAttributes);
    }

    public CustomAttributeProperties GetCustomAttributeProperties( MetadataToken customAttributeToken)
    {
      Logger.Assert( customAttributeToken.IsCustomAttribute);
      // pcTk is the attribute's constructor token. The value blob is copied, so a Blob read
      // through ReadInteger and ReadUTF8String works independently of the import object.
      myImport.GetCustomAttributeProps( customAttributeToken.Value, out uint ownerToken, out uint pcTk, out IntPtr blob, out int blobLength);
      var blobBytes = new byte[blobLength];
      Marshal.Copy( blob, blobBytes, 0, blobLength);
      return new CustomAttributeProperties( new MetadataToken( ownerToken), new MetadataToken( pcTk), new Blob( blobBytes));
    }

    /// <summary>
    /// The owner token may be of several kinds and is wrapped unchecked. The signature is copied
    /// into a Blob.
    /// </summary>
    public MemberReferenceProperties GetMemberReferenceProperties( MetadataToken memberReferenceToken)
    {
      Logger.Assert( memberReferenceToken.IsMemberRef);
      var nameBuilder = new StringBuilder( 256);
      myImport.GetMemberRefProps( memberReferenceToken.Value, out uint ownerToken, nameBuilder, nameBuilder.Capacity, out _, out IntPtr ppvSigBlob, out int pbSigBlob);
      var blob = new byte[pbSigBlob];
      Marshal.Copy( ppvSigBlob, blob, 0, pbSigBlob);
      return new MemberReferenceProperties( new MetadataToken( ownerToken), nameBuilder.ToString(), new Blob( blob));
    }

    /// <summary>
    /// Each MethodImpl pair is returned as one struct, with the declaration as MethodToken, the
    /// body as BodyToken, and the queried type repeated in every entry.
    /// </summary>
    public MethodImplementationProperties[] GetMethodImplementationPropertieses( MetadataToken typeToken)
    {
      Logger.Assert( typeToken.IsTypeDef);
      uint enumHandle = 0;
      // Two empty arrays are needed because bodies and declarations come back in parallel arrays.
      // This is the only enumeration here whose handle is closed afterwards.
      myImport.EnumMethodImpls( ref enumHandle, typeToken.Value, new uint[0], new uint[0], 0, out _);
      myImport.CountEnum( enumHandle, out int cMethodImpls);

      var rgtkMethodBodies = new uint[cMethodImpls];
      var rgtkMethodDecls = new uint[cMethodImpls];
      myImport.EnumMethodImpls( ref enumHandle, typeToken.Value, rgtkMethodBodies, rgtkMethodDecls, cMethodImpls, out _);
      myImport.CloseEnum( enumHandle);
      MetadataToken[] methodBodyTokens = BuildTokens( rgtkMethodBodies);
      MetadataToken[] methodDeclTokens = BuildTokens( rgtkMethodDecls);

      // Both token arrays were allocated with cMethodImpls entries, so indexing the declaration
      // array by the body array's length stays in range.
      var props = new MethodImplementationProperties[methodBodyTokens.Length];
      for ( var i = 0; i < props.Length; i++)
        props[i] = new MethodImplementationProperties( typeToken, methodDeclTokens[i], methodBodyTokens[i]);
      return props;
    }

    public bool HasCustomAttribute( MetadataToken ownerToken, string className)
    {
      // The HRESULT and blob size are both ignored. Only the data pointer decides the answer.
      myImport.GetCustomAttributeByName( ownerToken.Value, className, out IntPtr data, out _);
      // Found or not is judged by a non-null data pointer alone, so an attribute with an empty
      // blob and a null pointer would read as absent.
      return data != IntPtr.Zero;
    }

    /// <summary>
    /// Returns every TypeRef token in the module, using the same sizing pass as GetTypeDefs.
    /// </summary>
    public MetadataToken[] GetTypeRefs()
    {
      uint[] rgtkTypeRefs = new uint[0];
      uint enumHandle = 0;
      myImport.EnumTypeRefs( ref enumHandle, rgtkTypeRefs, 0, out _);
      myImport.CountEnum( enumHandle, out int cTypeRefs);
      rgtkTypeRefs = new uint[cTypeRefs];
      myImport.EnumTypeRefs( ref enumHandle, rgtkTypeRefs, cTypeRefs, out _);
      return BuildTokens( rgtkTypeRefs);
    }

    /// <summary>
    /// Converts raw uint tokens to MetadataToken one for one, keeping their order. An empty input
    /// gives an empty array, never null.
    /// </summary>
    private static MetadataToken[] BuildTokens( uint[] tokens)
    {
      MetadataToken[] ret = new MetadataToken[tokens.Length];
      for ( var i = 0; i < tokens.Length; i++)
        ret[i] = new MetadataToken( tokens[i]);
      return ret;
    }

    /// <summary>
    /// Unlike GetAssemblyInfo, which returns null, this asserts that the assembly interface is
    /// present before enumerating through it.
    /// </summary>
    public MetadataToken[] GetAssemblyReferences()
    {
      IMetaDataAssemblyImport assemblyImport = myImport as IMetaDataAssemblyImport;
      Logger.Assert( assemblyImport != null, "import != null");

      uint enumHandle = 0;
      // A one-element array with count 0 serves the same sizing pass as the empty arrays
      // elsewhere.
      assemblyImport.EnumAssemblyRefs( ref enumHandle, new uint[1], 0, out _);
      myImport.CountEnum( enumHandle, out int assemblyRefsCount);
      var assemblyReferences = new uint[assemblyRefsCount];
      assemblyImport.EnumAssemblyRefs( ref enumHandle, assemblyReferences, assemblyRefsCount, out _);
      // Closing through assemblyImport acts on the same object that CountEnum used through
      // myImport.
      assemblyImport.CloseEnum( enumHandle);
      return BuildTokens( assemblyReferences);
    }

    /// <summary>
    /// Releases until the runtime callable wrapper's count reaches 0, so every other holder of the
    /// same COM object is cut off as well. Pointers from earlier calls, such as constant values,
    /// become invalid.
    /// </summary>
    public void Dispose()
    {
      // The managed scope of stubs/CorMetaData is no COM object: disposing frees it.
      if ( !Marshal.IsComObject( myImport))
      {
        ( myImport as IDisposable)?.Dispose();
        // The early return keeps a non-COM object away from Marshal.ReleaseComObject, which
        // accepts only COM objects.
        return;
      }
      // ReleaseComObject returns the wrapper's remaining count. The loop repeats until it reaches
      // 0, so one Dispose undoes every reference the wrapper holds.
      int refCount = Marshal.ReleaseComObject( myImport);
      while ( refCount > 0)
      {
        refCount = Marshal.ReleaseComObject( myImport);
      }
    }
  }
}
