/*
 * Static accessor that looks up the IRefactoringProcessor component in the shell's component
 * container on every access; the private constructor prevents instances.
 */
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.Services.Refactoring
{
  public sealed class RefactoringProcessor
  {
    public static IRefactoringProcessor Instance
    {
      get
      {
        return (IRefactoringProcessor) ((IComponentContainer) Shell.Shell.Instance).GetComponent(typeof (IRefactoringProcessor));
      }
    }

    private RefactoringProcessor()
    {
    }
  }
}
