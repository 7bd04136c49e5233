namespace JetBrains.MelbeTra.Psi.Types
{
  /// <summary>
  /// Summary description for ITypeDecorator.
  /// </summary>
  public interface ITypeDecorator: ITypePointer
  {
    /// <summary>
    /// Settable inner pointer that this decorator wraps while itself being an ITypePointer.
    /// </summary>
    ITypePointer TypePointer{get; set;}
  }
}
