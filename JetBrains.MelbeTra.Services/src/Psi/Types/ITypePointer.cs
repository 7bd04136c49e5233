namespace JetBrains.MelbeTra.Psi.Types
{
  /// <summary>
  /// Summary description for ITypePointer.
  /// </summary>
  public interface ITypePointer
  {
    /// <summary>
    /// The IType this pointer refers to.
    /// </summary>
    IType Type{get;}
  }
}
