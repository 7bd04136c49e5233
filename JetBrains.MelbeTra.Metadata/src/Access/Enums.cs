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

  /// <summary>Generic parameter flags (variance and constraints); passed through as read.</summary>
  [Flags]
  public enum CorGenericParamAttr : uint
  {
  }
}
