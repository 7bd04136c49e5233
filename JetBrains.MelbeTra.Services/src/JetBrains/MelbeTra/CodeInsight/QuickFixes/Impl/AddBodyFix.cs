/*
 * Offers a quick fix that gives a bodiless method an empty body. It applies only to methods that
 * are not abstract and are not declared in an interface, and after inserting the body it selects
 * the node the body helper returns, so the user can type over it at once.
 */
using System.Collections;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  using Messages = ResourcesMessages;

  internal class AddBodyFix : FixBase
  {
    private IMethodDeclaration myDeclaration;

    public AddBodyFix(IMethodDeclaration declaration)
    {
      myDeclaration = declaration;
    }

    public override string Text
    {
      get
      {
        return Messages.GetQFixAddBody();
      }
    }

    protected override bool IsValid
    {
      get
      {
        return Valid(myDeclaration);
      }
    }

    protected override bool IsAvailableEx()
    {
      // C# does not allow a body on an abstract method or, here, on an interface member, so both
      // are excluded along with methods that already have a body.
      return myDeclaration.Body == null && !myDeclaration.IsAbstract && !(myDeclaration.GetContainingTypeDeclaration() is IInterface);
    }

    protected override void ExecuteEx(IEditor editor)
    {
      // SetEmptyBody returns the node of the new body to select: its default statement or the
      // TODO comment.
      ITreeNode declaration = QuickFixUtil.SetEmptyBody(myDeclaration);
      editor.SelectionModel.SelectText(declaration.GetRange());
    }

    protected override ICollection AffectedElements()
    {
      return new IElement[] {myDeclaration};
    }
  }
}
