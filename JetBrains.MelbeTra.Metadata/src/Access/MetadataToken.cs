/*
 * Wraps a 32-bit metadata token as a value type. The top byte names the metadata table and the low
 * 24 bits give the row. Type tests mask and compare the top byte, while the nil test looks only at
 * the row. Equality, hashing and both operators compare the whole raw value, so two tokens are
 * equal only when table and row both match.
 */
using System;

namespace JetBrains.MelbeTra.Metadata.Access
{
  public struct MetadataToken
  {
    #region Token declarations
    
    /// <summary>
    /// Each constant is a top byte already shifted into place, so it is compared with Type
    /// directly. Because TT_MODULE is zero, a raw value of 0 counts as a module token.
    /// </summary>
    private const uint TT_MODULE                    = 0x00000000;
    private const uint TT_TYPEREF                   = 0x01000000;
    private const uint TT_TYPEDEF                   = 0x02000000;
    private const uint TT_FIELDDEF                  = 0x04000000;
    private const uint TT_METHODDEF                 = 0x06000000;
    private const uint TT_PARAMDEF                  = 0x08000000;
    private const uint TT_INTERFACEIMPL             = 0x09000000;
    private const uint TT_MEMBERREF                 = 0x0a000000;
    private const uint TT_CUSTOMATTRIBUTE           = 0x0c000000;
    private const uint TT_PERMISSION                = 0x0e000000;
    private const uint TT_SIGNATURE                 = 0x11000000;
    private const uint TT_EVENT                     = 0x14000000;
    private const uint TT_PROPERTY                  = 0x17000000;
    private const uint TT_MODULEREF                 = 0x1a000000;
    private const uint TT_TYPESPEC                  = 0x1b000000;
    private const uint TT_ASSEMBLY                  = 0x20000000;
    private const uint TT_ASSEMBLYREF               = 0x23000000;
    private const uint TT_FILE                      = 0x26000000;
    private const uint TT_EXPORTEDTYPE              = 0x27000000;
    private const uint TT_MANIFESTRESOURCE          = 0x28000000;
    private const uint TT_GENERICPARAM              = 0x2A000000;
    private const uint TT_METHODSPEC                = 0x2B000000;
    private const uint TT_GENERICPARAMCONSTRAINT    = 0x2C000000;


    #endregion Token declarations
    
    /// <summary>
    /// The raw token is readonly, so a token never changes after construction.
    /// </summary>
    private readonly uint myToken;
    
    /// <summary>
    /// Internal, so outside code gets tokens only from this assembly, for example from
    /// GetAssemblyFromScope.
    /// </summary>
    internal MetadataToken(uint token)
    {
      myToken = token;
    }
    
    public uint Value
    {
      get { return myToken; }
    }
    
    /// <summary>
    /// Only the row is checked. For example, 0x23000000 (assembly-ref table, row 0) is nil even
    /// though Value is not 0, yet it is not == Nil, because == compares all 32 bits.
    /// </summary>
    public bool IsNil
    {
      get { return RID == 0; }
    }
    
    /// <summary>
    /// Value 0 also makes Nil and default(MetadataToken) report IsModule as true.
    /// </summary>
    public static readonly MetadataToken Nil = new MetadataToken(0);

    #region Overridden methods

    /// <summary>
    /// Formats as hex with no prefix or padding. Token 0x06000012 prints "6000012", and a
    /// module-table token with row 5 prints just "5".
    /// </summary>
    public override string ToString()
    {
      return String.Format("{0:X}", myToken);
    }

    /// <summary>
    /// Compares the boxed value. Anything that is not a MetadataToken, including null, gives false.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (!(obj is MetadataToken))
        return false;
        
      return ((MetadataToken) obj).myToken == myToken;
    }

    /// <summary>
    /// Stays consistent with Equals because both use only the raw value.
    /// </summary>
    public override int GetHashCode()
    {
      return myToken.GetHashCode();
    }
    
    /// <summary>
    /// Agrees with Equals. There is no null case, since both operands are structs.
    /// </summary>
    public static bool operator == (MetadataToken token1, MetadataToken token2)
    {
      return token1.myToken == token2.myToken;
    }

    public static bool operator != (MetadataToken token1, MetadataToken token2)
    {
      return token1.myToken != token2.myToken;
    }

    #endregion
    
    #region RID and Type 
    
    /// <summary>
    /// Masks off the table byte. Example: 0x06000012 &amp; 0xFFFFFF = 0x12, which is row 18.
    /// </summary>
    internal uint RID 
    {
      get { return myToken & 0xFFFFFF; }
    }
    
    /// <summary>
    /// Keeps the table byte in place. Example: 0x06000012 &amp; 0xFF000000 = 0x06000000, which
    /// equals TT_METHODDEF.
    /// </summary>
    internal uint Type 
    {
      get { return myToken & 0xFF000000; }
    }
    
    #endregion
    
    #region token type properties
    
    /// <summary>
    /// Each Is* property is one equality test of Type against one distinct constant, so at most one
    /// is true for a token. A top byte that matches no constant makes all of them false.
    /// </summary>
    public bool IsAssembly
    {
      get { return Type == TT_ASSEMBLY; }
    }
    
    public bool IsAssemblyRef
    {
      get { return Type == TT_ASSEMBLYREF; }
    }
    
    public bool IsCustomAttribute
    {
      get { return Type == TT_CUSTOMATTRIBUTE; }
    }
    
    public bool IsEvent
    {
      get { return Type == TT_EVENT; }
    }
    
    public bool IsExportedType
    {
      get { return Type == TT_EXPORTEDTYPE; }
    }

    public bool IsFieldDef
    {
      get { return Type == TT_FIELDDEF; }
    }
    
    public bool IsFile
    {
      get { return Type == TT_FILE; }
    }
    
    public bool IsGenericParam
    {
      get { return Type == TT_GENERICPARAM; }
    }
    
    public bool IsGenericParamConstraint
    {
      get { return Type == TT_GENERICPARAMCONSTRAINT; }
    }

    public bool IsInterfaceImpl
    {
      get { return Type == TT_INTERFACEIMPL; }
    }
    
    public bool IsManifestResource
    {
      get { return Type == TT_MANIFESTRESOURCE; }
    }
    
    public bool IsMemberRef
    {
      get { return Type == TT_MEMBERREF; }
    }
    
    public bool IsMethodDef
    {
      get { return Type == TT_METHODDEF; }
    }

    public bool IsMethodSpec
    {
      get { return Type == TT_METHODSPEC; }
    }
    
    /// <summary>
    /// True for Nil and for a default token, since TT_MODULE is 0.
    /// </summary>
    public bool IsModule
    {
      get { return Type == TT_MODULE; }
    }

    public bool IsModuleRef
    {
      get { return Type == TT_MODULEREF; }
    }
    
    public bool IsParamDef
    {
      get { return Type == TT_PARAMDEF; }
    }
    
    public bool IsPermission
    {
      get { return Type == TT_PERMISSION; }
    }
    
    public bool IsProperty
    {
      get { return Type == TT_PROPERTY; }
    }
    
    public bool IsSignature
    {
      get { return Type == TT_SIGNATURE; }
    }
    
    public bool IsTypeDef
    {
      get { return Type == TT_TYPEDEF; }
    }

    public bool IsTypeRef
    {
      get { return Type == TT_TYPEREF; }
    }
    
    public bool IsTypeSpec
    {
      get { return Type == TT_TYPESPEC; }
    }
    
    #endregion    
  }
}
