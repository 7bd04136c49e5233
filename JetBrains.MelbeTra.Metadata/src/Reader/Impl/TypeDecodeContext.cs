using JetBrains.MelbeTra.Metadata.Reader.API;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Metadata.Reader.Impl
{
  /// <summary>
  /// The generic arguments a signature's Var (type) and MVar (method) indices refer to.
  /// </summary>
  internal class TypeDecodeContext
  {
    private readonly IMetadataGenericArgument[] myTypeArguments;
    private readonly IMetadataGenericArgument[] myMethodArguments;

    public TypeDecodeContext(IMetadataGenericArgument[] typeArguments, IMetadataGenericArgument[] methodArguments)
    {
      myTypeArguments = typeArguments ?? EmptyArray<IMetadataGenericArgument>.Instance;
      myMethodArguments = methodArguments ?? EmptyArray<IMetadataGenericArgument>.Instance;
    }

    public IMetadataGenericArgument[] TypeArguments
    {
      get { return myTypeArguments; }
    }

    public IMetadataGenericArgument[] MethodArguments
    {
      get { return myMethodArguments; }
    }

    /// <summary>The type's own generic parameters; no method ones.</summary>
    public static TypeDecodeContext CreateContextFromType(IMetadataTypeInfo type)
    {
      return new TypeDecodeContext(type != null ? type.GenericParameters : null, null);
    }

    /// <summary>The declaring type's generic parameters and the method's own.</summary>
    public static TypeDecodeContext CreateContextFromMethod(IMetadataMethod method)
    {
      IMetadataTypeInfo declaringType = method.DeclaringType;
      return new TypeDecodeContext(declaringType != null ? declaringType.GenericParameters : null, method.GenericArguments);
    }
  }
}
