using System;
using System.Runtime.InteropServices;
using JetBrains.MelbeTra.Util.MetaData;

namespace JetBrains.MelbeTra.Util.MetaData
{
  /// <summary>
  /// Layout of a security custom attribute: the constructor token, a pointer to the attribute blob
  /// and the blob's byte length.
  /// </summary>
  public struct COR_SECATTR
  {
    public int tkCtor;  // Custom Attribute constructor.
    public IntPtr PCustomAttribute;  // Binary blob of Custom Attribute.
    public int cbCustomAttribute;
  };

  /// <summary>
  /// Field order and types follow the unmanaged assembly metadata record; the pointer and count
  /// pairs describe buffers owned by the caller.
  /// </summary>
  public struct AssemblyMetadata 
  {
    public UInt16 usMajorVersion;   // Major Version.
    public UInt16 usMinorVersion;   // Minor Version.
    public UInt16 usBuildNumber;    // Build Number.
    public UInt16 usRevisionNumber; // Revision Number.
    IntPtr szLocale;
    UInt32 cbLocale;

    IntPtr rProcessor;
    UInt32 ulProcessor;

    IntPtr rOS;
    UInt32 ulOS;
    };

  /// <summary>
  /// A metadata token keeps its table in the top byte and its row id in the low 24 bits; these
  /// values are the table bytes already shifted into place.
  /// </summary>
  public enum CorTokenType 
  {
    mdtModule            = 0x00000000,
    mdtTypeRef           = 0x01000000,
    mdtTypeDef           = 0x02000000,
    mdtFieldDef          = 0x04000000,
    mdtMethodDef         = 0x06000000,
    mdtParamDef          = 0x08000000,
    mdtInterfaceImpl     = 0x09000000,
    mdtMemberRef         = 0x0a000000,
    mdtCustomAttribute   = 0x0c000000,
    mdtPermission        = 0x0e000000,
    mdtSignature         = 0x11000000,
    mdtEvent             = 0x14000000,
    mdtProperty          = 0x17000000,
    mdtModuleRef         = 0x1a000000,
    mdtTypeSpec          = 0x1b000000,
    mdtAssembly          = 0x20000000,
    mdtAssemblyRef       = 0x23000000,
    mdtFile              = 0x26000000,
    mdtExportedType      = 0x27000000,
    mdtManifestResource  = 0x28000000,
    mdtGenericPar        = 0x2a000000,
    mdtMethodSpec        = 0x2B000000,
    mdtString            = 0x70000000,
    mdtName              = 0x71000000,
    mdtBaseType          = 0x72000000
  }

  [Flags]
  public enum CorParamAttr
  {
    pdIn                        = 0x0001,       // Param is [In]
    pdOut                       = 0x0002,       // Param is [out]
    pdOptional                  = 0x0010,       // Param is optional
    /// <summary>
    /// pdReservedMask covers pdHasDefault and pdHasFieldMarshal, so those two bits are set by the
    /// runtime rather than chosen freely.
    /// </summary>
    pdReservedMask              = 0xf000,       // Reserved flags for Runtime use only.
    pdHasDefault                = 0x1000,       // Param has default value.
    pdHasFieldMarshal           = 0x2000,       // Param has FieldMarshal.
    pdUnused                    = 0xcfe0,
  }
  
  [Flags]
  public enum CorMethodAttr
  {
    // member access mask - Use this mask to retrieve accessibility information.
    mdMemberAccessMask          = 0x0007,
    mdPrivateScope              = 0x0000,       // Member not referenceable.
    mdPrivate                   = 0x0001,       // Accessible only by the parent type.  
    mdFamANDAssem               = 0x0002,       // Accessible by sub-types only in this Assembly.
    mdAssem                     = 0x0003,       // Accessibly by anyone in the Assembly.
    mdFamily                    = 0x0004,       // Accessible only by type and sub-types.    
    mdFamORAssem                = 0x0005,       // Accessibly by sub-types anywhere, plus anyone in assembly.
    mdPublic                    = 0x0006,       // Accessibly by anyone who has visibility to this scope.    
    // end member access mask
  
    // method contract attributes.
    mdStatic                    = 0x0010,       // Defined on type, else per instance.
    mdFinal                     = 0x0020,       // Method may not be overridden.
    mdVirtual                   = 0x0040,       // Method virtual.
    mdHideBySig                 = 0x0080,       // Method hides by name+sig, else just by name.

    // vtable layout mask - Use this mask to retrieve vtable attributes.
    mdVtableLayoutMask          = 0x0100,
    mdReuseSlot                 = 0x0000,       // The default.
    mdNewSlot                   = 0x0100,       // Method always gets a new slot in the vtable.
    // end vtable layout mask

    // method implementation attributes.
    mdCheckAccessOnOverride     = 0x0200,       // Overridability is the same as the visibility.
    mdAbstract                  = 0x0400,       // Method does not provide an implementation.
    mdSpecialName               = 0x0800,       // Method is special.  Name describes how.

      // interop attributes
    mdPinvokeImpl               = 0x2000,       // Implementation is forwarded through pinvoke.
    mdUnmanagedExport           = 0x0008,       // Managed method exported via thunk to unmanaged code.  

    // Reserved flags for runtime use only.
    mdReservedMask              = 0xd000,
    mdRTSpecialName             = 0x1000,       // Runtime should check name encoding.
    mdHasSecurity               = 0x4000,       // Method has security associate with it.
    mdRequireSecObject          = 0x8000,      // Method calls another method containing security code.

  }

  [Flags]
  public enum CorMethodImpl
  {
    // code impl mask
    miCodeTypeMask       = 0x0003,   // Flags about code type.
    miIL                 = 0x0000,   // Method impl is IL.
    miNative             = 0x0001,   // Method impl is native.
    miOPTIL              = 0x0002,   // Method impl is OPTIL
    miRuntime            = 0x0003,   // Method impl is provided by the runtime.
    // end code impl mask

    // managed mask
    miManagedMask        = 0x0004,   // Flags specifying whether the code is managed or unmanaged.
    miUnmanaged          = 0x0004,   // Method impl is unmanaged, otherwise managed.
    miManaged            = 0x0000,   // Method impl is managed.
    // end managed mask

    // implementation info and interop
    miForwardRef         = 0x0010,   // Indicates method is defined; used primarily in merge scenarios.
    miPreserveSig        = 0x0080,   // Indicates method sig is not to be mangled to do HRESULT conversion.
    miInternalCall       = 0x1000,   // Reserved for internal use.

    miSynchronized       = 0x0020,   // Method is single threaded through the body.
    miNoInlining         = 0x0008,   // Method may not be inlined.
    /// <summary>
    /// Upper bound used for a range check; it is not a flag.
    /// </summary>
    miMaxMethodImplVal   = 0xffff,   // Range check value
  }

  [Flags]
  public enum CorFieldAttr
  {
    // member access mask - Use this mask to retrieve accessibility information.
    fdFieldAccessMask           = 0x0007,
    fdPrivateScope              = 0x0000,   // Member not referenceable.
    fdPrivate                   = 0x0001,   // Accessible only by the parent type.  
    fdFamANDAssem               = 0x0002,   // Accessible by sub-types only in this Assembly.
    fdAssembly                  = 0x0003,   // Accessibly by anyone in the Assembly.
    fdFamily                    = 0x0004,   // Accessible only by type and sub-types.    
    fdFamORAssem                = 0x0005,   // Accessibly by sub-types anywhere, plus anyone in assembly.
    fdPublic                    = 0x0006,   // Accessibly by anyone who has visibility to this scope.    
    // end member access mask

    // field contract attributes.
    fdStatic                    = 0x0010,   // Defined on type, else per instance.
    fdInitOnly                  = 0x0020,   // Field may only be initialized, not written to after init.
    fdLiteral                   = 0x0040,   // Value is compile time constant.
    fdNotSerialized             = 0x0080,   // Field does not have to be serialized when type is remoted.

    fdSpecialName               = 0x0200,   // field is special.  Name describes how.

    // interop attributes
    fdPinvokeImpl               = 0x2000,   // Implementation is forwarded through pinvoke.

    // Reserved flags for runtime use only.
    fdReservedMask              = 0x9500,
    fdRTSpecialName             = 0x0400,   // Runtime(metadata internal APIs) should check name encoding.
    fdHasFieldMarshal           = 0x1000,   // Field has marshalling information.
    fdHasDefault                = 0x8000,   // Field has default.
    fdHasFieldRVA               = 0x0100,   // Field has RVA.
  }
  
  [Flags]
  public enum CorPropertyAttr
  {
    prSpecialName               = 0x0200,   // property is special.  Name describes how.
    prReservedMask              = 0xf400,
    prRTSpecialName             = 0x0400,   // Runtime(metadata internal APIs) should check name encoding.
    prHasDefault                = 0x1000,   // Property has default
    prUnused                    = 0xe9ff
  }

  [Flags]
  public enum CorEventAttr
  {
    evSpecialName               = 0x0200,   // event is special.  Name describes how.
    /// <summary>
    /// The reserved mask is exactly the single evRTSpecialName bit.
    /// </summary>
    evReservedMask              = 0x0400,
    evRTSpecialName             = 0x0400,   // Runtime(metadata internal APIs) should check name encoding.
  }

  [Flags]
  public enum CorMethodSemanticsAttr
  {
    msSetter                    = 0x0001, // Setter for property
    msGetter                    = 0x0002, // Getter for property
    msOther                     = 0x0004, // other method for property or event
    msAddOn                     = 0x0008, // AddOn method for event
    msRemoveOn                  = 0x0010, // RemoveOn method for event
    msFire                      = 0x0020, // Fire method for event
  }

}
