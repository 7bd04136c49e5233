namespace JetBrains.MelbeTra.Metadata.Reader.API
{
  /// <summary>
  /// A type as a signature uses it: a class type with its arguments, an array, a pointer, a
  /// by-reference type or a generic argument, with the custom modifiers read with it.
  /// </summary>
  public interface IMetadataType
  {
    string PresentableName { get; }
    IMetadataTypeInfo[] OptionalModifiers { get; }
    IMetadataTypeInfo[] RequiredModifiers { get; }
  }

  public interface IMetadataClassType : IMetadataType
  {
    IMetadataTypeInfo Type { get; }
    IMetadataType[] Arguments { get; }
  }

  public interface IMetadataArrayType : IMetadataType
  {
    IMetadataType ElementType { get; }
    uint Rank { get; }
    uint[] Sizes { get; }
    uint[] LBounds { get; }
  }

  public interface IMetadataPointerType : IMetadataType
  {
    IMetadataType Type { get; }
  }

  public interface IMetadataReferenceType : IMetadataType
  {
    IMetadataType Type { get; }
  }

  public interface IMetadataGenericArgumentReferenceType : IMetadataType
  {
    IMetadataGenericArgument Argument { get; }
  }
}
