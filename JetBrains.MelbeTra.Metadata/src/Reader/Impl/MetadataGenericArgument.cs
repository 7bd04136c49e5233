/*
 * Wraps a generic parameter metadata row. The owner token decides whether it belongs to a method
 * or a type; that owner is resolved lazily and gives the decoding context for the constraint
 * types. Name, index and attribute flags come straight from the row.
 */
using System;
using JetBrains.MelbeTra.Metadata.Access;
using JetBrains.MelbeTra.Metadata.Reader.API;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Metadata.Reader.Impl
{
  internal class MetadataGenericArgument : MetadataEntity, IMetadataGenericArgument
  {
    private GenericParamProperties myProperties;
    private IMetadataType[] myConstraints;
    private IMetadataTypeInfo myOwnerType;
    private IMetadataMethod myOwnerMethod;

    public MetadataGenericArgument(MetadataToken token, MetadataAssembly assembly)
      : base(token, assembly)
    {
      Logger.Assert(token.IsGenericParam, "token.IsGenericParam");
      myProperties = assembly.MetadataAccess.GetGenericParamProperties(myToken);
    }

    public GenericArgumentKind Kind
    {
      get
      {
        // Only a MethodDef owner counts as a method; every other owner token reports Type.
        if (myProperties.OwnerToken.IsMethodDef)
          return GenericArgumentKind.Method;

        return GenericArgumentKind.Type;
      }
    }

    public string Name
    {
      get { return myProperties.Name; }
    }

    public uint Index
    {
      get { return myProperties.ParamIndex; }
    }

    public IMetadataTypeInfo TypeOwner
    {
      get
      {
        if (myOwnerType == null)
        {
          MetadataToken token = myProperties.OwnerToken;
          // A type owner is resolved only for TypeDef or TypeRef tokens; otherwise this stays null
          // and is retried on each call.
          if (token.IsTypeDef || myProperties.OwnerToken.IsTypeRef)
            myOwnerType = myAssembly.GetTypeInfoFromToken(myProperties.OwnerToken);
        }
        return myOwnerType;
      }
    }

    public IMetadataMethod MethodOwner
    {
      get
      {
        if (myOwnerMethod == null)
        {
          if (myProperties.OwnerToken.IsMethodDef)
            myOwnerMethod = myAssembly.GetMethodFromToken(myProperties.OwnerToken).Method;
        }
        return myOwnerMethod;
      }
    }

    public IMetadataType[] TypeConstraints
    {
      get
      {
        if (myConstraints == null)
        {
          // With no resolvable owner, constraints are decoded with a null context.
          TypeDecodeContext decodeContext = null;
          // The type owner is checked first, so the method context is used only when the owner is
          // not a type.
          if (TypeOwner != null)
            decodeContext = TypeDecodeContext.CreateContextFromType(TypeOwner);
          else if (MethodOwner != null)
            decodeContext = TypeDecodeContext.CreateContextFromMethod(MethodOwner);

          myConstraints = new IMetadataType[myProperties.Constraints.Length];
          // Constraints are decoded once and cached, in the row's order.
          for (int i = 0; i < myProperties.Constraints.Length; i++)
            myConstraints[i] = myAssembly.GetTypeFromToken(myProperties.Constraints[i], decodeContext);
        }
        return myConstraints;
      }
    }

    public GenericArgumentAttributes Attributes
    {
      get { return (GenericArgumentAttributes) (myProperties.GenericParamAttributes); }
    }
  }
}
