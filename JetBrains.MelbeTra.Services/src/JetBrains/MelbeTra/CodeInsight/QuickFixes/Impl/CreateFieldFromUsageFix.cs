/*
 * Declares an unresolved lowercase name as a field of the owner chosen by the shared context. It
 * inserts `object name;` after the last existing field, applies the context's modifiers, formats
 * the field, and starts a template on its type that offers types guessed from usages.
 */
using System.Text;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Psi.ExpectedTypes;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Resources;
using ExpectedTypes = JetBrains.MelbeTra.Psi.ExpectedTypes;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal class CreateFieldFromUsageFix : CreateVariableFixBase
  {
    public CreateFieldFromUsageFix(IReference reference) : base(reference as IQualifiableReference)
    {
    }

    public override string Text
    {
      get
      {
        return GetText(PsiMessages.GetField(), false);
      }
    }

    protected override bool IsAvailableEx()
    {
      // Only lowercase names qualify; the property fixes require an uppercase first letter.
      return base.IsAvailableEx() && !StartsWithUpperCase() && GetContext().IsApplicable;
    }

    protected override void ExecuteEx(IEditor editor)
    {
      Context context = GetContext();
      IMemberOwnerDeclaration mod = context.Owner;
      IElementFactory factory = FixBase.GetElementFactory(ReferenceExpression);
      editor = FixBase.GetEditor(mod);

      StringBuilder sb = new StringBuilder(OBJECT);
      sb.Append(' ');
      sb.Append(Reference.GetName());
      sb.Append(';');

      // Types are guessed from usages inside the type declaration that contains the reference.
      ExpectedTypes.IExpectedTypeConstraint constraint = VariableTypeConstraint(ReferenceExpression.GetContainingTypeDeclaration());

      CodeInsightUtil.Assert(constraint != null);

      // Ends as the last field; when the owner has no fields it stays null and is passed as the
      // anchor.
      ITypeMemberDeclaration put = null;
      foreach(ITypeMemberDeclaration m in mod.MemberDeclarations)
        if (m is IFieldDeclaration)
          put = m;

      IFieldDeclaration decl = (IFieldDeclaration)mod.AddTypeMemberDeclarationAfter(
        factory.CreateTypeMemberDeclaration(sb.ToString()), put);
      context.SetModifiersTo(decl);

      CodeFormatter.Format(((IFieldDeclarationNode) decl.ToTreeNode()).MultipleDeclaration, CodeFormatter.GENERATOR_PROFILE);
      ExecuteTemplate(editor, constraint, ((IFieldDeclarationNode) decl.ToTreeNode()).TypeUsage);
    }
  }
}
