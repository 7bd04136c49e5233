/*
 * Callback that receives the element containing the changes and the flags describing them.
 */
namespace JetBrains.MelbeTra.Psi {

  public delegate void PsiChangedEventHandler(IElement elementContainingChanges, PsiChangedElementType elementType);
}
