/*
 * Exposes a declared type and builds a new type from a given one.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Degenerator.TypeUtil
{
  public interface ITypeCookie
  {
    IDeclaredType DeclaredType
    {
      get;
    }

    IType CreateType(IType type);
  }
}
