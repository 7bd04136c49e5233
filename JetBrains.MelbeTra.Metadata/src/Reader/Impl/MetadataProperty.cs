/*
 * Describes one property row. The constructor reads the row and decodes the property type from its
 * signature. The declaring type, getter and setter are looked up again on every access, and only
 * the other accessors are cached.
 */
using JetBrains.MelbeTra.Metadata.Access;
using JetBrains.MelbeTra.Metadata.Reader.API;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Metadata.Reader.Impl
{
	class MetadataProperty : MetadataEntity, IMetadataProperty
	{
    private PropertyProperties myProperties;
    private IMetadataMethod[] myOtherAccessors;
    private IMetadataType myType;

    public MetadataProperty(MetadataToken token, MetadataAssembly assembly) : base(token, assembly)
    {
      Logger.Assert(token.IsProperty, "token.IsProperty");
      Logger.Assert(assembly != null, "assembly != null");

      // The properties must be loaded before ReadSignature reads their Signature blob.
      myAssembly = assembly;
      myProperties = myAssembly.MetadataAccess.GetPropertyProperties(myToken);
      ReadSignature();
    }

    #region IMetadataProperty Members

    public string Name
    {
      get { return myProperties.Name; }
    }

    public IMetadataType Type
    {
      get { return myType; }
    }

    public IMetadataTypeInfo DeclaringType
    {
      get { return myAssembly.GetTypeInfoFromToken(myProperties.DeclaringTypeToken); }
    }

    public IMetadataMethod Getter
    {
      // The lookup yields a method specification, and its Method is returned; nothing is cached.
      get { return myAssembly.GetMethodFromToken(myProperties.Getter).Method; }
    }

    public IMetadataMethod Setter
    {
      get { return myAssembly.GetMethodFromToken(myProperties.Setter).Method; }
    }

    public IMetadataMethod[] Accessors
    {
      get
      {
        // Cached after the first access; an empty token list gives an empty array.
        if (myOtherAccessors == null)
        {
          MetadataToken[] otherMethods = myProperties.OtherMethods;
          myOtherAccessors = new IMetadataMethod[otherMethods.Length];
          for (int i = 0; i < otherMethods.Length; i++)
            myOtherAccessors[i] = myAssembly.GetMethodFromToken(otherMethods[i]).Method;
        }

        return myOtherAccessors;
      }
    }

    #endregion

    /// <summary>
    /// Skips the head byte and the parameter count, then decodes only the property type using the
    /// declaring type's generic context; index parameter types are not read. These reads advance
    /// the blob held in myProperties.
    /// </summary>
    private void ReadSignature()
    {
      myProperties.Signature.ReadByte();
      myProperties.Signature.ReadInteger();
      myType = myAssembly.DecodeType(myProperties.Signature, TypeDecodeContext.CreateContextFromType(DeclaringType));
    }
  }
}
