using System;

namespace JetBrains.MelbeTra.Metadata.Access
{
  /// <summary>
  /// Element types of signature blobs (ECMA-335 II.23.1.16), with the custom attribute codes
  /// Type and Enum (II.23.3). The upper-case names are the same values under the names the
  /// loader's table of built-in types uses.
  /// </summary>
  public enum ElementType : byte
  {
    End         = 0x00,
    Void        = 0x01,
    Bool        = 0x02,
    Char        = 0x03,
    I1          = 0x04,
    U1          = 0x05,
    I2          = 0x06,
    U2          = 0x07,
    I4          = 0x08,
    U4          = 0x09,
    I8          = 0x0a,
    U8          = 0x0b,
    R4          = 0x0c,
    R8          = 0x0d,
    String      = 0x0e,
    Ptr         = 0x0f,
    ByRef       = 0x10,
    ValueType   = 0x11,
    Class       = 0x12,
    Var         = 0x13,
    Array       = 0x14,
    GenericInst = 0x15,
    TypedByRef  = 0x16,
    I           = 0x18,
    U           = 0x19,
    FnPtr       = 0x1b,
    Object      = 0x1c,
    SzArray     = 0x1d,
    MVar        = 0x1e,
    CmodReqd    = 0x1f,
    CmodOpt     = 0x20,
    Internal    = 0x21,
    Modifier    = 0x40,
    Sentinal    = 0x41,
    Pinned      = 0x45,
    Type        = 0x50,
    Enum        = 0x55,

    VOID        = Void,
    BOOLEAN     = Bool,
    CHAR        = Char,
    STRING      = String,
    TYPEDBYREF  = TypedByRef,
    OBJECT      = Object,
    TYPE        = Type,
    ENUM        = Enum,
  }

  [Flags]
  public enum CorTypeAttr : uint
  {
    tdVisibilityMask      = 0x00000007,
    tdNotPublic           = 0x00000000,
    tdPublic              = 0x00000001,
    tdNestedPublic        = 0x00000002,
    tdNestedPrivate       = 0x00000003,
    tdNestedFamily        = 0x00000004,
    tdNestedAssembly      = 0x00000005,
    tdNestedFamANDAssem   = 0x00000006,
    tdNestedFamORAssem    = 0x00000007,
    /// <summary>The visibility bits that only nested types use (tdNestedPublic and up).</summary>
    tdNestedMask          = 0x00000006,

    tdClassSemanticsMask  = 0x00000020,
    tdClass               = 0x00000000,
    tdInterface           = 0x00000020,

    tdAbstract            = 0x00000080,
    tdSealed              = 0x00000100,
    tdSpecialName         = 0x00000400,
    tdSerializable        = 0x00002000,
  }

  [Flags]
  public enum CorMethodAttr : uint
  {
    mdMemberAccessMask    = 0x0007,
    mdPrivate             = 0x0001,
    mdFamANDAssem         = 0x0002,
    mdAssem               = 0x0003,
    mdFamily              = 0x0004,
    mdFamORAssem          = 0x0005,
    mdPublic              = 0x0006,

    mdStatic              = 0x0010,
    mdFinal               = 0x0020,
    mdVirtual             = 0x0040,
    mdHideBySig           = 0x0080,
    /// <summary>One bit: set for a new slot, clear for reuse of the base slot.</summary>
    mdVtableLayoutMask    = 0x0100,
    mdAbstract            = 0x0400,
    mdSpecialName         = 0x0800,
  }

  /// <summary>Method implementation flags; passed through as read.</summary>
  [Flags]
  public enum CorMethodImpl : uint
  {
  }

  [Flags]
  public enum CorFieldAttr : uint
  {
    fdFieldAccessMask     = 0x0007,
    fdPrivate             = 0x0001,
    fdFamANDAssem         = 0x0002,
    fdAssembly            = 0x0003,
    fdFamily              = 0x0004,
    fdFamORAssem          = 0x0005,
    fdPublic              = 0x0006,

    fdStatic              = 0x0010,
    fdInitOnly            = 0x0020,
    fdLiteral             = 0x0040,
    fdSpecialName         = 0x0200,
  }

  [Flags]
  public enum CorParamAttr : uint
  {
    pdIn                  = 0x0001,
    pdOut                 = 0x0002,
    pdOptional            = 0x0010,
  }

  /// <summary>Generic parameter flags (variance and constraints); passed through as read.</summary>
  [Flags]
  public enum CorGenericParamAttr : uint
  {
  }
}
