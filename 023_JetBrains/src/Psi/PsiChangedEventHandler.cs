namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;

  /// <summary>
  /// Raised with the innermost element that contains the changes, plus the combined change flags.
  /// </summary>
  public delegate void PsiChangedEventHandler(IElement elementContainingChanges, PsiChangedElementType elementType);
}
