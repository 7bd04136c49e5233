/*
 * Callback with a single IFile argument, used to signal that a file was created.
 */
namespace JetBrains.MelbeTra.Psi {

  public delegate void PsiFileCreatedEventHandler(IFile psiFile);
}
