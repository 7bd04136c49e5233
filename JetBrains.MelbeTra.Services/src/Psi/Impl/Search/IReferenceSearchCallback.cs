/*
 * Lets a reference search ask which declaration names to look for, whether unnamed elements exist,
 * and whether an element is accepted.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Psi.Impl.Search
{
  /// <skip/>
  internal interface IReferenceSearchCallback
  {
    string[] GetDeclarationNames();
    bool HasUnnamedElement{get;}
    bool IsDeclarationAccepted(IDeclaredElement element);
  }
}
