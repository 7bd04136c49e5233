namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;

  /// <summary>
  /// Raised once a PSI file has been created for a document.
  /// </summary>
  public delegate void PsiFileCreatedEventHandler(IFile psiFile);
}
