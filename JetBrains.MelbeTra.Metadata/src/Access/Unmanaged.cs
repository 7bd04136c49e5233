using System;
using System.Runtime.InteropServices;

namespace JetBrains.MelbeTra.Metadata.Access
{
  /*--------------------------------------------------------------------------
                        ASSEMBLY METADATA (x version x build number x locale)
     -------------------------------------------------------------------------*/
  [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
  public struct AssemblyMetadata
  {
    public ushort usMajorVersion;               // Major Version.
    public ushort usMinorVersion;               // Minor Version.
    public ushort usBuildNumber;                // Build Number.
    public ushort usRevisionNumber;             // Revision Number.
    public IntPtr szLocale;                     // Locale.
    /// <summary>
    /// Holds the buffer capacity in wide chars on the way in and the length actually written on the
    /// way out, so it has to be reset before the structure is reused for another call.
    /// </summary>
    public uint cbLocale;                       // [IN/OUT] size of the buffer in count of wide chars/actual size of string data returned.
    /// <summary>
    /// Kept private but still needed, because the sequential layout has to match the native
    /// structure field for field.
    /// </summary>
    private IntPtr rProcessor;                  // Processor ID array.
    /// <summary>
    /// Same in/out rule as the locale size: capacity going in, count of elements returned coming
    /// out.
    /// </summary>
    private uint ulProcessor;                   // [IN/OUT] size of the array in count of enum elements/actual array size returned.
    private IntPtr rOS;                         // OSINFO array.
    private uint ulOS;                          // [IN/OUT] size of the array in count of enum elements/actual array size returned.
  }

  /*--------------------------------------------------------------------------
                          SECURITY ATTRIBUTE
     -------------------------------------------------------------------------*/
  [StructLayout(LayoutKind.Sequential)]
  public struct COR_SECATTR
  {
    // ctor token can be only from the System.Security.Permissions namespace and only a security action attribute type
    public int tkCtor;

    // Pointer to the attribute data.
    public IntPtr PCustomAttribute;

    // Length of the attribute data.
    public int cbCustomAttribute;
  }

  /*--------------------------------------------------------------------------
                          ENUMERATIONS
     -------------------------------------------------------------------------*/

  [Flags]
  public enum CorEventAttr
  {
    evSpecialName   = 0x0200,   // event is special.  Name describes how.

    // Reserved flags for Runtime use only.
    evReservedMask      = 0x0400,
    evRTSpecialName     = 0x0400,     // Runtime(metadata internal APIs) should check name encoding.
  } // enum CorEventAttr

  /// <summary>
  /// Flags can be combined, so one method can hold more than one role.
  /// </summary>
  [Flags]
  public enum CorMethodSemanticsAttr
  {
    msSetter    =0x0001,    // Setter for property
    msGetter    =0x0002,    // Getter for property
    msOther     =0x0004,    // Other method for property or event
    msAddOn     =0x0008,    // AddOn method for event
    msRemoveOn  =0x0010,    // RemoveOn method for event
    msFire      =0x0020,    // Fire method for event
  };

  [Flags]
  public enum CorPropertyAttr
  {
    prSpecialName      = 0x0200,   // property is special.  Name describes how.

    // Reserved flags for Runtime use only.
    prReservedMask = 0xf400,
    prRTSpecialName     = 0x0400,     // Runtime(metadata internal APIs) should check name encoding.
    prHasDefault        = 0x1000,     // Property has default

    /// <summary>
    /// Marks the bits that no other member of this enum uses; 0xe9ff leaves out 0x0200, 0x0400 and
    /// 0x1000.
    /// </summary>
    prUnused            = 0xe9ff,
  }

  /*--------------------------------------------------------------------------
                          METADATA INTERFACES
     -------------------------------------------------------------------------*/
  [ComImport(), Guid("06A3EA8B-0225-11d1-BF72-00C04FC31E12"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IMapToken
  {
    int Map(int tkImp, int tkEmit);
  }

  [ComImport(), Guid("EE62470B-E94B-424e-9B7C-2F00C9249F93"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IMetaDataAssemblyImport
  {
    /// <summary>
    /// PreserveSig returns the HRESULT to the caller instead of throwing, so every caller has to
    /// check the return value itself.
    /// </summary>
    [PreserveSig()]
    uint GetAssemblyProps(uint mda, out IntPtr ppbPublicKey, out int pcbPublicKey, out int pulHashAlgId, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=5)] char[] szName, int cchName, out int pchName, ref AssemblyMetadata pMetaData, out uint pdwAssemblyFlags);

    [PreserveSig()]
    uint GetAssemblyRefProps(uint mdar, out IntPtr ppbPublicKeyOrToken, out int pcbPublicKeyOrToken, [MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder szName, int cchName, out int pchName, ref AssemblyMetadata pMetaData, out IntPtr ppbHashValue, out int pcbHashValue, out uint pdwAssemblyRefFlags);

    [PreserveSig()]
    int GetFileProps(int mdf, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=2)] char[] szName, int cchName, out int pchName, out IntPtr ppbHashValue, out int pcbHashValue, out int pdwFileFlags);

    [PreserveSig()]
    int GetExportedTypeProps(int mdct, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=2)] char[] szName, int cchName, out int pchName, out int ptkImplementation, out int ptkTypeDef, out int pdwExportedTypeFlags);
  
    [PreserveSig()]
    int GetManifestResourceProps(int mdmr, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=2)] char[] szName, int cchName, out int pchName, out int ptkImplementation, out int pdwOffset, out int pdwResourceFlags);

    /// <summary>
    /// phEnum starts at zero and the call fills it in; hand it back on later calls to continue the
    /// same enumeration, and release it with CloseEnum.
    /// </summary>
    [PreserveSig()]
    uint EnumAssemblyRefs(ref uint phEnum, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=2)][Out()] uint[] rAssemblyRefs, int cMax, out int pcTokens);

    [PreserveSig()]
    int EnumFiles(ref int phEnum, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=2)][Out()] int[] rFiles, int cMax, out int pcTokens);

    [PreserveSig()]
    uint EnumExportedTypes(ref uint phEnum, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=2)][Out()] uint[] rExportedTypes, int cMax, out int pcTokens);

    [PreserveSig()]
    int EnumManifestResources(ref int phEnum, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=2)][Out()] int[] rManifestResources, int cMax, out int pcTokens);

    [PreserveSig()]
    uint GetAssemblyFromScope(out uint ptkAssembly);

    [PreserveSig()]
    int FindExportedTypeByName([MarshalAs(UnmanagedType.LPWStr)] string szName, int mdtExportedType, out int ptkExportedType);

    [PreserveSig()]
    int FindManifestResourceByName([MarshalAs(UnmanagedType.LPWStr)] string szName, out int ptkManifestResource);

    /// <summary>
    /// Call once for each enumeration handle the Enum methods opened, after the last call that uses
    /// it.
    /// </summary>
    [PreserveSig()]
    void CloseEnum(uint hEnum);

    [PreserveSig()]
    int FindAssembliesByName([MarshalAs(UnmanagedType.LPWStr)] string szAppBase, [MarshalAs(UnmanagedType.LPWStr)] string szPrivateBin, [MarshalAs(UnmanagedType.LPWStr)] string szAssemblyName, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=4)] [Out()] object[] ppIUnk, int cMax, out int pcAssemblies);
  } /*IMetaDataAssemblyImport*/

  [ComImport(), Guid("31BCFCE2-DAFB-11D2-9F81-00C04F79A0A3"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IMetaDataDispenserEx
  {
    /// <summary>
    /// The rclsid and iid are passed by reference only because the native signature takes pointers;
    /// they are read and not written.
    /// </summary>
    [PreserveSig()]
    uint DefineScope([In()] ref Guid rclsid, uint flags, [In()] ref Guid iid, [MarshalAs(UnmanagedType.Interface)] out object scope);

    [PreserveSig()]
    uint OpenScope([MarshalAs(UnmanagedType.LPWStr)] string file, uint flags, [In()] ref Guid iid, [MarshalAs(UnmanagedType.Interface)] out object scope);

    /// <summary>
    /// The memory at data must stay valid for at least size bytes for the whole call.
    /// </summary>
    [PreserveSig()]
    uint OpenScopeOnMemory(IntPtr data, uint size, uint flags, [In()] ref Guid iid, [MarshalAs(UnmanagedType.Interface)] out object scope);

    [PreserveSig()]
    uint SetOption([In()] ref Guid iid, [MarshalAs(UnmanagedType.Struct)] object optValue);

    [PreserveSig()]
    uint GetOption([In()] ref Guid iid, [Out()][MarshalAs(UnmanagedType.Struct)] out object optValue);

    [PreserveSig()]
    uint OpenScopeOnITypeInfo([In()][MarshalAs(UnmanagedType.Interface)] object info, uint flags, [In()] ref Guid iid, [MarshalAs(UnmanagedType.Interface)] out object scope);

    /// <summary>
    /// count returns the number of chars the directory needs; if size is too small, retry with a
    /// larger buffer.
    /// </summary>
    [PreserveSig()]
    uint GetCORSystemDirectory([MarshalAs(UnmanagedType.LPArray, SizeParamIndex=1)][Out()] char[] dir, int size, out int count);

    [PreserveSig()]
    uint FindAssembly([MarshalAs(UnmanagedType.LPWStr)] string appBase, [MarshalAs(UnmanagedType.LPWStr)] string privBin, [MarshalAs(UnmanagedType.LPWStr)] string globalBin, [MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=5)][Out()] char[] nameOut, int buffSize, out int nameLen);

    [PreserveSig()]
    uint FindAssemblyModule([MarshalAs(UnmanagedType.LPWStr)] string appBase, [MarshalAs(UnmanagedType.LPWStr)] string privBin, [MarshalAs(UnmanagedType.LPWStr)] string globalBin, [MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=5)][Out()] char[] nameOut, int buffSize, out int nameLen);
  }
}
