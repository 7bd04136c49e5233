using System;
using System.Management;
using System.Runtime.InteropServices;

namespace JetBrains.MelbeTra.Util.MetaData
{
  /// <summary>
  /// Strongly typed metadata interfaces, are derived from the ildasm source,
  /// and are defined as following:
  /// 
  /// Interface name:     IMetaData[/Dispenser] = "31BCFCE2-DAFB-11D2-9F81-00C04F79A0A3"
  /// Description:        Type defined for use with MetaDataGetDispenser's riid parameter.
  /// 
  /// Interface name:     IMetaData[/Import] = "7DAC8207-D3AE-4C75-9B67-92801A497D44"
  /// Description:        Enables access to import metadata information.
  /// 
  /// Interface name:     IMetaData[/Emit] = "BA3FEE4C-ECB9-4e41-83B7-183FA41CD859"
  /// Description:        Enables access to metadata emission interfaces.
  /// 
  /// Interface name:     IMetaData[/Assembly/Import] = "EE62470B-E94B-424e-9B7C-2F00C9249F93"
  /// Description:        Enables access to assembly import interfaces.
  /// 
  /// Interface name:     IMetaData[/Assembly/Emit] = "211EF15B-5317-4438-B196-DEC87B887693"
  /// Description:        Enables access to assembly Emit interfaces.
  /// 
  /// Interface name:     IMapToken = "06A3EA8B-0225-11d1-BF72-00C04FC31E12"
  /// Description:        Enables the VB mapping metadata functionality.
  /// 
  /// These interfaces are redefined here for the convenience and use with .NET Framework applications, and
  /// the semantics for each method is equivalent to the unmanged definitions in rotor/clr/src/inc/metamodelpub.h
  /// 
  /// The COM metadata interfaces are in a separate binary called the "Metadata Dispenser"
  /// You can open these interfaces for reading or writing metadata by instantiating the system dispenser first
  /// as in the following example:
  /// 
  /// Code Snippet:
  ///   Type typDisp = Type.GetTypeFromCLSID(new Guid("E5CB7A31-7512-11d2-89CE-0080C792E5D8"));
  ///   m_objDisp = typDisp.InvokeMember(null, BindingFlags.DeclaredOnly | BindingFlags.Public | 
  ///     BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.CreateInstance, null, null, null, CultureInfo.CurrentCulture);
  ///   
  /// Once this dispenser reference is in hand, you can use this (normally) as an writer with the IMetaDataDispenser interface.
  /// In the case of reader-only applications, the static metadata import class can be created from an instantiation
  /// of this dispenser. 
  /// 
  /// --- OBSOLETE INTERFACES *--
  /// Interface name:     IMetaData[Import|Emit/RO|RW]
  /// Description:        The "RO" and "RW" variations of the Import and Emit interface are retained for legacy reasons only. 
  ///                     The needed semantics are fulfilled by the newer IMetaDataImport and IMetaDataEmit interfaces, which
  ///                     are backward compatible interfaces with the RO/RW interfaces.
  /// </summary>
	
  #region Enums

  [Flags]
  public enum CorTypeAttr
  {
    /// <summary>
    /// Visibility values share the low three bits and are exclusive; test them by masking with
    /// tdVisibilityMask and comparing, not by testing single bits, because tdNestedPrivate 0x3 also
    /// contains tdPublic 0x1.
    /// </summary>
    tdNotPublic         = 0x00000000, // Class is not public scope.

    tdPublic            = 0x00000001, // Class is public scope.
    tdNestedPublic      = 0x00000002, // Class is nested with public visibility.
    tdNestedPrivate     = 0x00000003, // Class is nested with private visibility.
    tdNestedFamily      = 0x00000004, // Class is nested with family visibility.
    tdNestedAssembly    = 0x00000005, // Class is nested with assembly visibility.
    tdNestedFamANDAssem = 0x00000006, // Class is nested with family and assembly visibility.
    tdNestedFamORAssem  = 0x00000007, // Class is nested with family or assembly visibility.

    tdVisibilityMask    = 0x00000007, // Use this mask to retrieve the type visibility information.
    tdNestedMask        = 0x00000006, // The visibility bits that only nested types use.
    /// <summary>
    /// Layout values occupy bits 3 and 4; for example 0x00000109 masked gives 0x8, sequential
    /// layout.
    /// </summary>
    tdLayoutMask        = 0x00000018, // Use this mask to retrieve class layout information.
    tdAutoLayout        = 0x00000000, // Class fields are auto-laid out by CLR.
    tdSequentialLayout  = 0x00000008, // Class fields are laid out sequentially.
    tdExplicitLayout    = 0x00000010, // Layout is supplied explicitly.
    
    //	Use this mask to retrieve class semantics information.
    tdClassSemanticsMask= 0x00000020,
    /// <summary>
    /// tdClass is zero, so a type is a class when flags &amp; tdClassSemanticsMask equals zero; a
    /// bit test against tdClass is always false.
    /// </summary>
    tdClass             = 0x00000000, // Type is a class.
    tdInterface         = 0x00000020, // Type is an interface.
    tdAbstract          = 0x00000080, // Class is abstract.
    tdSealed            = 0x00000100, // Class is concrete and may not be extended.
    tdSpecialName       = 0x00000400, // Class name is special. Name describes how.

    // Implementation attributes.
    tdImport            = 0x00001000, // Class / interface is imported.
    tdSerializable      = 0x00002000, // The class is Serializable.

	  // Use tdStringFormatMask to retrieve string information for native interop
    tdStringFormatMask  = 0x00030000,
    tdAnsiClass         = 0x00000000, // LPTSTR is interpreted as ANSI.
    tdUnicodeClass      = 0x00010000, // LPTSTR is interpreted as UNICODE.
    tdAutoClass         = 0x00020000, // LPTSTR is interpreted automatically.

    tdBeforeFieldInit   = 0x00100000, // Initialize the class any time before first static field access.

    // Flags reserved for runtime use.
    tdReservedMask      = 0x00040800,
    tdRTSpecialName     = 0x00000800, // Runtime should check name encoding.
    tdHasSecurity       = 0x00040000  // Class has security associate with it.
  };

  #endregion

  //*****************************************************************************
  // ELEMENT_TYPE_* from CorHdr.h
  //*****************************************************************************
  [Flags]
  public enum ElementType : uint
  {
    /// <summary>
    /// Marked Flags, yet most values are plain codes rather than bits; compare them for equality
    /// instead of combining or bit-testing, since for example I4 0x8 and Bool 0x2 share no meaning
    /// when ORed.
    /// </summary>
    End         = 0x0,
    Void        = 0x1,
    Bool        = 0x2,
    Char        = 0x3,
    I1          = 0x4,
    U1          = 0x5,
    I2          = 0x6,
    U2          = 0x7,
    I4          = 0x8,
    U4          = 0x9,
    I8          = 0xa,
    U8          = 0xb,
    R4          = 0xc,
    R8          = 0xd,
    String      = 0xe,
    Ptr         = 0xf,
    ByRef       = 0x10,
    ValueType   = 0x11,
    Class       = 0x12,
    Array       = 0x14,
    TypedByRef  = 0x16,
    I           = 0x18,
    U           = 0x19,
    FnPtr       = 0x1b,
    Object      = 0x1c,
    SzArray     = 0x1d,
    CmodReqd    = 0x1f,
    CmodOpt     = 0x20,
    Internal    = 0x21,
    /// <summary>
    /// Modifier is ORed onto other codes, so Sentinal 0x41 and Pinned 0x45 are Modifier combined
    /// with small values.
    /// </summary>
    Modifier    = 0x40,
    Sentinal    = 0x41,
    Pinned      = 0x45
  }

  #region Interfaces
  //*****************************************************************************
  // IMetaDataDispenser:		DefineScope, OpenScope, OpenScopeOnMemory
  //*****************************************************************************
  [ComImport, Guid("31BCFCE2-DAFB-11D2-9F81-00C04F79A0A3"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IMetaDataDispenserEx
  {
    /// <summary>
    /// Vtable order of every interface here must match the native layout exactly, since
    /// InterfaceIsIUnknown binds members by position; reordering, inserting or removing a method
    /// shifts every later slot and calls the wrong native entry.
    /// </summary>
    uint DefineScope(
        [In]  ref System.Guid rclsid,
        [In]  uint     flags,
        [In]  ref System.Guid iid,
        [MarshalAs(UnmanagedType.Interface), Out]  out object scope);
    uint OpenScope(
        [In, MarshalAs(UnmanagedType.LPWStr)]  string file,
        [In]  uint     flags,
        [In]  ref System.Guid iid,
        [MarshalAs(UnmanagedType.Interface), Out] out object scope);
    /// <summary>
    /// data must stay pinned or unmanaged for as long as the returned scope may read it, because
    /// only the pointer is passed, not a copy made by the marshaller.
    /// </summary>
    uint OpenScopeOnMemory(
        [In] IntPtr    data,
        [In] uint     size,
        [In] uint     flags,
        [In] ref System.Guid iid,
        [MarshalAs(UnmanagedType.Interface), Out] out object scope);
    /// <summary>
    /// optValue marshals as a VARIANT because of UnmanagedType.Struct, so the boxed managed value's
    /// type decides the variant type the dispenser receives.
    /// </summary>
    uint SetOption(
        [In] ref System.Guid iid,
        [In, MarshalAs(UnmanagedType.Struct)] object optValue);
    uint GetOption(
        [In] ref System.Guid iid,
        [MarshalAs(UnmanagedType.Struct), Out] out object optValue);
    /// <summary>
    /// Declared with the UCOMITypeInfo interop type; the interface marshals as a plain COM pointer
    /// regardless of which managed wrapper type is used.
    /// </summary>
    uint OpenScopeOnITypeInfo(
        [In, MarshalAs(UnmanagedType.Interface)] System.Runtime.InteropServices.UCOMITypeInfo info,
        [In] uint     flags,
        [In] ref System.Guid  iid,
        [MarshalAs(UnmanagedType.Interface), Out]  out object scope);
    /// <summary>
    /// SizeParamIndex = 1 tells the marshaller the dir buffer length comes from size; count
    /// receives the characters needed, so a caller with too small a buffer can retry with that
    /// count.
    /// </summary>
    uint GetCORSystemDirectory(
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1), Out]  char[]  dir,
        [In] int     size,
        [Out]  out int     count);
    /// <summary>
    /// nameOut's length is taken from buffSize through SizeParamIndex = 5, the zero-based position
    /// of buffSize in this parameter list; moving a parameter requires updating that index.
    /// </summary>
    uint FindAssembly(
        [In, MarshalAs(UnmanagedType.LPWStr)] string appBase,
        [In, MarshalAs(UnmanagedType.LPWStr)] string privBin,
        [In, MarshalAs(UnmanagedType.LPWStr)] string globalBin,
        [In, MarshalAs(UnmanagedType.LPWStr)] string name,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 5), Out]  char[]  nameOut,
        [In] int     buffSize,
        [Out]  out int     nameLen);
    /// <summary>
    /// Same buffer contract as FindAssembly: buffSize sizes nameOut and nameLen reports the length
    /// written or required.
    /// </summary>
    uint FindAssemblyModule(
        [In, MarshalAs(UnmanagedType.LPWStr)] string appBase,
        [In, MarshalAs(UnmanagedType.LPWStr)] string privBin,
        [In, MarshalAs(UnmanagedType.LPWStr)] string globalBin,
        [In, MarshalAs(UnmanagedType.LPWStr)] string name,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 5), Out]  char[]  nameOut,
        [In] int     buffSize,
        [Out]  out int     nameLen);
  }

  //*****************************************************************************
  // IMetaDataEmit
  //*****************************************************************************
  [ComImport, Guid("BA3FEE4C-ECB9-4e41-83B7-183FA41CD859"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IMetaDataEmit
  {
    int SetModuleProps(
      [MarshalAs(UnmanagedType.LPWStr), In] string szName);
    int Save(
        [MarshalAs(UnmanagedType.LPWStr), In] string szFile,
        [In] int dwSaveFlags);
    /// <summary>
    /// Slot kept so that later methods keep their vtable positions; the parameter name marks it as
    /// not meant to be called.
    /// </summary>
    int SaveToStream(
        [MarshalAs(UnmanagedType.Interface), In] object pIStreamUnsupportedDoNotUse,
        [In] int dwSaveFlags);
    int GetSaveSize(
        [In] int fSave,
        [Out] out int pdwSaveSize);
    /// <summary>
    /// rtkImplements has no SizeParamIndex, so the native side finds its end by a terminating entry
    /// rather than a count; the array must carry that terminator.
    /// </summary>
    int DefineTypeDef(
        [MarshalAs(UnmanagedType.LPWStr), In] string szTypeDef,
        [In] int dwTypeDefFlags,
        [In] int tkExtends,
        [MarshalAs(UnmanagedType.LPArray), In] int[] rtkImplements,
        [Out] out int ptd);
    int DefineNestedType(
        [MarshalAs(UnmanagedType.LPWStr), In] string szTypeDef,
        [In] int dwTypeDefFlags,
        [In] int tkExtends,
        [MarshalAs(UnmanagedType.LPArray), In] int[] rtkImplements,
        [In] int tdEncloser,
        [Out] out int ptd);
    int SetHandler(
        [MarshalAs(UnmanagedType.IUnknown), In] object pUnk);
    /// <summary>
    /// SizeParamIndex = 4 ties pvSigBlob to cbSigBlob; both describe the same signature, so
    /// cbSigBlob must equal the array length.
    /// </summary>
    int DefineMethod(
        [In] int td,
        [MarshalAs(UnmanagedType.LPWStr), In] string szName,
        [In] int dwMethodFlags,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4), In] byte[] pvSigBlob,
        [In] int cbSigBlob,
        [In] int ulCodeRVA,
        [In] int dwImplFlags,
        [Out] out int pmd);
    int DefineMethodImpl(
        [In] int td,
        [In] int tkBody,
        [In] int tkDecl);
    int DefineTypeRefByName(
        [In] int tkResolutionScope,
        [MarshalAs(UnmanagedType.LPWStr), In] string szName,
        [Out] out int ptr);
    int DefineImportType(
        [MarshalAs(UnmanagedType.Interface), In] IMetaDataAssemblyImport pAssemImport,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2), In] byte[] pbHashValue,
        [In] int cbHashValue,
        [MarshalAs(UnmanagedType.Interface), In] IMetaDataImport pImport,
        [In] int tdImport,
        [MarshalAs(UnmanagedType.Interface), In] IMetaDataAssemblyEmit pAssemEmit,
        [Out] out int ptr);
    int DefineMemberRef(
        [In] int tkImport,
        [MarshalAs(UnmanagedType.LPWStr), In] string szName,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3), In] byte[] pvSigBlob,
        [In] int cbSigBlob,
        [Out] out int pmr);
    int DefineImportMember(
        [MarshalAs(UnmanagedType.Interface), In] IMetaDataAssemblyImport pAssemImport,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2), In] byte[] pbHashValue,
        [In] int cbHashValue,
        [MarshalAs(UnmanagedType.Interface), In] IMetaDataImport pImport,
        [In] int mbMember,
        [MarshalAs(UnmanagedType.Interface), In] IMetaDataAssemblyEmit pAssemEmit,
        [In] int tkParent,
        [Out] out int pmr);
    /// <summary>
    /// rmdOtherMethods carries no count parameter, so like rtkImplements its length is found by a
    /// terminator inside the array.
    /// </summary>
    int DefineEvent(
        [In] int td,
        [MarshalAs(UnmanagedType.LPWStr), In] string szEvent,
        [In] int dwEventFlags,
        [In] int tkEventType,
        [In] int mdAddOn,
        [In] int mdRemoveOn,
        [In] int mdFire,
        [MarshalAs(UnmanagedType.LPArray), In] int[] rmdOtherMethods,
        [Out] out int pmdEvent);
    /// <summary>
    /// rFieldOffsets is an array of long with no count parameter; its element layout must match
    /// what the native side expects per field.
    /// </summary>
    int SetClassLayout(
        [In] int td,
        [In] int dwPackSize,
        [MarshalAs(UnmanagedType.LPArray), In] long[] rFieldOffsets,
        [In] int ulClassSize);
    int DeleteClassLayout(
        [In] int td);
    int SetFieldMarshal(
        [In] int tk,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2), In] byte[] pvNativeType,
        [In] int cbNativeType);
    int DeleteFieldMarshal(
        [In] int tk);
    int DefinePermissionSet(
        [In] int tk,
        [In] int dwAction,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3), In] byte[] pvPermission,
        [In] int cbPermission,
        [Out] out int ppm);
    int SetRVA(
        [In] int md,
        [In] int ulRVA);
    int GetTokenFromSig(
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1), In] byte[] pvSig,
        [In] int cbSig,
        [Out] out int pmsig);
    int DefineModuleRef(
        [MarshalAs(UnmanagedType.LPWStr), In] string szName,
        [Out] out int pmur);
    int SetParent(
        [In] int mr,
        [In] int tk);
    int GetTokenFromTypeSpec(
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1), In] byte[] pvSig,
        [In] int cbSig,
        [Out] out int ptypespec);
    int SaveToMemory(
        [In] IntPtr pbData,
        [In] int cbData);
    /// <summary>
    /// cchString is a character count for szString, not a byte count.
    /// </summary>
    int DefineUserString(
        [MarshalAs(UnmanagedType.LPWStr), In] string szString,
        [In] int cchString,
        [Out] out int pstk);
    int DeleteToken(
        [In] int tkObj);
    int SetMethodProps(
        [In] int md,
        [In] int dwMethodFlags,
        [In] int ulCodeRVA,
        [In] int dwImplFlags);
    int SetTypeDefProps(
        [In] int td,
        [In] int dwTypeDefFlags,
        [In] int tkExtends,
        [MarshalAs(UnmanagedType.LPArray), In] int[] rtkImplements);
    int SetEventProps(
        [In] int ev,
        [In] int dwEventFlags,
        [In] int tkEventType,
        [In] int mdAddOn,
        [In] int mdRemoveOn,
        [In] int mdFire,
        [MarshalAs(UnmanagedType.LPArray), In] int[] rmdOtherMethods);
    int SetPermissionSetProps(
        [In] int tk,
        [In] int dwAction,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3), In] byte[] pvPermission,
        [In] int cbPermission,
        [Out] out int ppm);
    int DefinePinvokeMap(
        [In] int tk,
        [In] int dwMappingFlags,
        [MarshalAs(UnmanagedType.LPWStr), In] string szImportName,
        [In] int mrImportDLL);
    int SetPinvokeMap(
        [In] int tk,
        [In] int dwMappingFlags,
        [MarshalAs(UnmanagedType.LPWStr), In] string szImportName,
        [In] int mrImportDLL);
    int DeletePinvokeMap(
        [In] int tk);
    int DefineCustomAttribute(
        [In] int tkObj,
        [In] int tkType,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3), In] byte[] pCustomAttribute,
        [In] int cbCustomAttribute,
        [Out] out int pcv);
    int SetCustomAttributeValue(
        [In] int pcv,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2), In] byte[] pCustomAttribute,
        [In] int cbCustomAttribute);
    /// <summary>
    /// pValue pairs with cchValue through SizeParamIndex = 7, the position of cchValue;
    /// dwCPlusTypeFlag decides how those bytes are read.
    /// </summary>
    int DefineField(
        [In] int td,
        [MarshalAs(UnmanagedType.LPWStr), In] string szName,
        [In] int dwFieldFlags,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4), In] byte[] pvSigBlob,
        [In] int cbSigBlob,
        [In] int dwCPlusTypeFlag,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 7), In] byte[] pValue,
        [In] int cchValue,
        [Out] out int pmd);
    int DefineProperty(
        [In] int td,
        [MarshalAs(UnmanagedType.LPWStr), In] string szProperty,
        [In] int dwPropFlags,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4), In] byte[] pvSig,
        [In] int cbSig,
        [In] int dwCPlusTypeFlag,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 7), In] byte[] cvalue,
        [In] int cchValue,
        [In] int mdSetter,
        [In] int mdGetter,
        [MarshalAs(UnmanagedType.LPArray), In] int[] rmdOtherMethods,
        [Out] out int pmdProp);
    /// <summary>
    /// Here pValue's count is cchValue at index 6, one earlier than in DefineField, because this
    /// method has one parameter fewer before it.
    /// </summary>
    int DefineParam(
        [In] int md,
        [In] int ulParamSeq,
        [MarshalAs(UnmanagedType.LPWStr), In] string szName,
        [In] int dwParamFlags,
        [In] int dwCPlusTypeFlag,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 6), In] byte[] pValue,
        [In] int cchValue,
        [Out] out int ppd);
    int SetFieldProps(
        [In] int fd,
        [In] int dwFieldFlags,
        [In] int dwCPlusTypeFlag,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4), In] byte[] pValue,
        [In] int cchValue);
    int SetPropertyProps(
        [In] int pr,
        [In] int dwPropFlags,
        [In] int dwCPlusTypeFlag,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4), In] byte[] pValue,
        [In] int cchValue,
        [In] int mdSetter,
        [In] int mdGetter,
        [MarshalAs(UnmanagedType.LPArray), In] int[] rmdOtherMethods);
    int SetParamProps(
        [In] int pd,
        [MarshalAs(UnmanagedType.LPWStr), In] string szName,
        [In] int dwParamFlags,
        [In] int dwCPlusTypeFlag,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 5), In] byte[] pValue,
        [In] int cchValue);
    /// <summary>
    /// cSecAttrs at index 2 gives the number of COR_SECATTR entries in rSecAttrs.
    /// </summary>
    int DefineSecurityAttributeSet(
        [In] int tkObj,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3), In] COR_SECATTR[] rSecAttrs,
        [In] int cSecAttrs,
        [Out] out int pulErrorAttr);
    int ApplyEditAndContinue(
        [MarshalAs(UnmanagedType.IUnknown)] object pImport);
    /// <summary>
    /// pvTranslatedSig is a caller buffer of cbTranslatedSigMax bytes; pcbTranslatedSig reports how
    /// many were written.
    /// </summary>
    int TranslateSigWithScope(
        [MarshalAs(UnmanagedType.Interface), In] IMetaDataAssemblyImport pAssemImport,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2), In] byte[] pbHashValue,
        [In] int cbHashValue,
        [MarshalAs(UnmanagedType.Interface), In] IMetaDataImport import,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 5), In] byte[] pbSigBlob,
        [In] int cbSigBlob,
        [MarshalAs(UnmanagedType.Interface), In] IMetaDataAssemblyEmit pAssemEmit,
        [MarshalAs(UnmanagedType.Interface), In] IMetaDataEmit emit,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 9), In] byte[] pvTranslatedSig,
        [In] int cbTranslatedSigMax,
        [Out] out int pcbTranslatedSig);
    int SetMethodImplFlags(
        [In] int md,
        [In] int dwImplFlags);
    int SetFieldRVA(
        [In]  int fd,
        [In] int ulRVA);
    /// <summary>
    /// Merge only queues the import; MergeEnd performs the merge, so it must be called after all
    /// Merge calls.
    /// </summary>
    int Merge([MarshalAs(UnmanagedType.Interface), In] IMetaDataImport pImport,
              [MarshalAs(UnmanagedType.Interface), In] IMapToken pHostMapToken,
              [MarshalAs(UnmanagedType.IUnknown), In] object pHandler);
    int MergeEnd();
  }

  //*****************************************************************************
  // IMetaDataAssembly[Import]
  //*****************************************************************************
  [ComImport, Guid("EE62470B-E94B-424e-9B7C-2F00C9249F93"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IMetaDataAssemblyImport
  {
    /// <summary>
    /// Returns an HRESULT as uint, so failure codes have the high bit set and compare as large
    /// values rather than negatives; callers must test that bit, not sign.
    /// </summary>
    uint GetAssemblyProps(
      // The assembly token.
      [In] uint mda,
      // Pointer to the originator's public key data
      [Out] out IntPtr ppbPublicKey,
      // Count of bytes in the public key
      [Out] out int pcbPublicKey,
      // Hash algorithm used to hash files
      [Out] out int pulHashAlgId,
      // Buffer to receive the name
      [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 5)] char[]  szName,
      // Size of the name buffer
      [In] int cchName,
      // The number of characters required
      // to hold the string, including the null terminator
      [Out] out int pchName,
      // Pointer to structure that contains version information
      [In, Out] ref AssemblyMetadata pMetaData,
      // Contains a mask of CorAssemblyFlags used to describe the assembly.
      [Out] out uint pdwAssemblyFlags);
    /// <summary>
    /// Public key, token and hash come back as native pointers with byte counts; they point into
    /// memory held by the scope and are valid only while it stays open.
    /// </summary>
    uint GetAssemblyRefProps(
      [In] uint mdar,
      [Out] out IntPtr ppbPublicKeyOrToken,
      [Out] out int pcbPublicKeyOrToken,
      [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4)] char[]  szName,
      [In] int cchName,
      [Out] out int pchName,
      [In, Out] ref AssemblyMetadata pMetaData,
      [Out] out IntPtr ppbHashValue,
      [Out] out int pcbHashValue,
      [Out] out uint pdwAssemblyRefFlags);
    /// <summary>
    /// The length of szName is taken from cchName at index 2, and pchName returns the count needed
    /// including the terminator.
    /// </summary>
    int GetFileProps(
      [In] int mdf,
      // [in][out] pointer to system-allocated buffer, to receive NULL-terminated unicode name of this compilation unit (may be NULL if this is not needed)
      [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] char[]  szName,
      [In] int cchName,
      [Out] out int pchName,
      [Out] out IntPtr ppbHashValue,
      [Out] out int pcbHashValue,
      [Out] out int pdwFileFlags);
    int GetExportedTypeProps(
      [In] int mdct,
      [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] char[]  szName,
      [In] int cchName,
      [Out] out int pchName,
      [Out] out int ptkImplementation,
      [Out] out int ptkTypeDef,
      [Out] out int pdwExportedTypeFlags);
    int GetManifestResourceProps(
      [In] int mdmr,
      [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] char[]  szName,
      [In] int cchName,
      [Out] out int pchName,
      [Out] out int ptkImplementation,
      [Out] out int pdwOffset,
      [Out] out int pdwResourceFlags);
    /// <summary>
    /// phEnum starts at zero for a new enumeration and is updated on each call; the handle must be
    /// released with CloseEnum when done.
    /// </summary>
    uint EnumAssemblyRefs(
      [In, Out] ref uint phEnum,
      [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] uint[]  rAssemblyRefs,
      [In] int cMax,
      [Out] out int pcTokens);
    /// <summary>
    /// Uses int for the enumerator handle while EnumAssemblyRefs uses uint; both are the same
    /// handle passed to CloseEnum, so the value must be carried across unchanged.
    /// </summary>
    int EnumFiles(
      [In, Out] ref int phEnum,
      [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] int[]   rFiles,
      [In] int cMax,
      [Out] out int pcTokens);
    uint EnumExportedTypes(
      [In, Out] ref uint phEnum,
      [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] uint[]  rExportedTypes,
      [In] int cMax,
      [Out] out int pcTokens);
    int EnumManifestResources(
      [In, Out] ref int phEnum,
      [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] int[]   rManifestResources,
      [In] int cMax,
      [Out] out int pcTokens);
    /// <summary>
    /// ptkAssembly receives the assembly token for this scope, suitable as the mda argument of
    /// GetAssemblyProps.
    /// </summary>
    uint GetAssemblyFromScope([Out]  out uint ptkAssembly);
    int FindExportedTypeByName(
      [MarshalAs(UnmanagedType.LPWStr), In] string szName,
      [In] int mdtExportedType,
      [Out] out int ptkExportedType);
    int FindManifestResourceByName(
      [MarshalAs(UnmanagedType.LPWStr), In] string szName,
      [Out] out int ptkManifestResource);
    /// <summary>
    /// Closes a handle returned by any Enum method of this interface; returns void, so no HRESULT
    /// is seen here.
    /// </summary>
    void CloseEnum([In] uint hEnum);
    /// <summary>
    /// ppIUnk receives up to cMax interface pointers, with cMax at index 4 sizing the array, and
    /// pcAssemblies reports how many were filled.
    /// </summary>
    int FindAssembliesByName(
      [MarshalAs(UnmanagedType.LPWStr), In] string szAppBase,
      [MarshalAs(UnmanagedType.LPWStr), In] string szPrivateBin,
      [MarshalAs(UnmanagedType.LPWStr), In] string szAssemblyName,
      [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4), Out] object[] ppIUnk,
      [In] int cMax,
      [Out] out int pcAssemblies);
  }

  [ComImport, Guid("211EF15B-5317-4438-B196-DEC87B887693"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IMetaDataAssemblyEmit
  {
    /// <summary>
    /// pMetaData is a raw pointer to the native assembly metadata structure; the caller owns that
    /// memory and must keep it valid during the call.
    /// </summary>
    int DefineAssembly(
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1), In] byte[] pbPublicKey,
        [In] int cbPublicKey,
        [In] int ulHashAlgId,
        [MarshalAs(UnmanagedType.LPWStr),In] string szName,
        [In] IntPtr pMetaData,
        [In] int dwAssemblyFlags,
        [Out] out int pma);
    /// <summary>
    /// pbPublicKeyOrToken accepts either a full public key or its token, with the flags telling
    /// which; its size comes from cbPublicKeyOrToken at index 1.
    /// </summary>
    int DefineAssemblyRef(
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1), In] byte[] pbPublicKeyOrToken,
        [In] int cbPublicKeyOrToken,
        [MarshalAs(UnmanagedType.LPWStr),In] string szName,
        [In] IntPtr pMetaData,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 5), In] byte[] pbHashValue,
        [In] int cbHashValue,
        [In] int dwAssemblyRefFlags,
        [Out] out int pmdar);
    int DefineFile(
        [MarshalAs(UnmanagedType.LPWStr),In] string szName,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2), In] byte[] pbHashValue,
        [In] int cbHashValue,
        [In] int dwFileFlags,
        [Out] out int pmdf);
    int DefineExportedType(
        [MarshalAs(UnmanagedType.LPWStr),In] string szName,
        [In] int tkImplementation,
        [In] int tkTypeDef,
        [In] int dwExportedTypeFlags,
        [Out] out int pmdct);
    int DefineManifestResource(
        [MarshalAs(UnmanagedType.LPWStr),In] string szName,
        [In] int tkImplementation,
        [In] int dwOffset,
        [In] int dwResourceFlags,
        [Out] out int pmdmr);
    int SetAssemblyProps(
        [In] int pma,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2), In] byte[] pbPublicKey,
        [In] int cbPublicKey,
        [In] int ulHashAlgId,
        [MarshalAs(UnmanagedType.LPWStr),In] string szName,
        [In] IntPtr pMetaData,
        [In] int dwAssemblyFlags);
    /// <summary>
    /// Hash length is read from cbHashValue at index 6, after the pointer parameter pMetaData.
    /// </summary>
    int SetAssemblyRefProps(
        [In] int ar,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2), In] byte[] pbPublicKeyOrToken,
        [In] int cbPublicKeyOrToken,
        [MarshalAs(UnmanagedType.LPWStr),In]string szName,
        [In] IntPtr pMetaData,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 6), In] byte[] pbHashValue,
        [In] int cbHashValue,
        [In] int dwAssemblyRefFlags);
    int SetFileProps(
        [In] int file,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2), In] byte[] pbHashValue,
        [In] int cbHashValue,
        [In] int dwFileFlags);
    int SetExportedTypeProps(
        [In] int ct,
        [In] int tkImplementation,
        [In] int tkTypeDef,
        [In] int dwExportedTypeFlags);
    int SetManifestResourceProps(
        [In] int mr,
        [In] int tkImplementation,
        [In] int dwOffset,
        [In] int dwResourceFlags);
  }

  [ComImport, Guid("06A3EA8B-0225-11d1-BF72-00C04FC31E12"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IMapToken
  {
    /// <summary>
    /// Called back with the token from the import scope and the token it became in the emit scope.
    /// </summary>
    int Map(
        [In] int tkImp,
        [In] int tkEmit);
  }
  #endregion

  internal interface IMemberInfoMap
  {
    /// <summary>
    /// Indexed by a raw metadata token.
    /// </summary>
    MDMemberInfo this[uint mdToken] { get; set;}
  }
}
