/*
 * Offered on a redundant using directive. Running it optimizes the usings of the whole containing
 * file, with reference shortening passed along, rather than removing only that directive.
 */
using System.Collections;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  class OptimizeImportsFix : FixBase
  {
    private IUsingDirective myDirective;

    public OptimizeImportsFix(IUsingDirective redundantDirective)
    {
      myDirective = redundantDirective;
    }

    public override string Text
    {
      get { return ResourcesMessages.GetQFixOptimizeImports(); }
    }

    protected override bool IsValid
    {
      get { return Valid(myDirective); }
    }

    protected override bool IsAvailableEx()
    {
      IFile file = myDirective.GetContainingFile();
      // Only files that belong to a project item qualify.
      return file != null && file.ProjectItem != null;
    }

    protected override void ExecuteEx(IEditor editor)
    {
      OptimizeUsings.Optimize(myDirective.GetContainingFile(), true, OptimizeUsings.ShortenReferences);
    }

    protected override ICollection AffectedElements()
    {
      return new IElement[] {myDirective};
    }
  }
}
