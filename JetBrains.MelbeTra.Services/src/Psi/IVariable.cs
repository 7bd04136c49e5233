/*
 * Declared element that has a type and reports whether it may be read and whether it may be
 * written.
 */
namespace JetBrains.MelbeTra.Psi {
  using System;

  public interface IVariable : IDeclaredElement, ITypeOwner  {
    IType Type { get; }
    bool IsReadable { get; }
    bool IsWritable { get; }
  }
}
