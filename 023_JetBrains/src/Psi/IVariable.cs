namespace JetBrains.MelbeTra.Psi {
  using System;
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;

  /// <summary>
  /// Declared element that has a type and can be read, written, or both.
  /// </summary>
  public interface IVariable : IDeclaredElement  {
    IType Type { get; }
    /// <summary>
    /// IsReadable and IsWritable are independent flags, so both can be true.
    /// </summary>
    bool IsReadable { get; }
    bool IsWritable { get; }
  }
}
