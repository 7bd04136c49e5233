namespace JetBrains.MelbeTra.Psi
{
  /// <summary>
  /// A member declaration that can implement an interface member explicitly, with the interface
  /// before its name (IFoo.Bar): a method, property, indexer or event declaration.
  /// </summary>
  public interface IInterfaceQualificationOwner : ITypeMemberDeclaration
  {
    /// <summary>
    /// The interface before the name; null for a member that is not an explicit implementation.
    /// </summary>
    IReferenceNameNode InterfaceQualificationReference { get; }

    void SetInterfaceQualificationReference(IReferenceNameNode qualifier);
  }
}
