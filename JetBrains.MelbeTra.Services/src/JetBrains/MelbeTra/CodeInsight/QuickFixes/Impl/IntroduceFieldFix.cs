/*
 * A variant of InitializeFieldFix that also declares the field as a private readonly field of the
 * parameter's type; it is offered only when the enclosing type has no member with the computed
 * name.
 */
using System;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  class IntroduceFieldFix : InitializeFieldFix
  {
    public IntroduceFieldFix(IVariable parameter) : base(parameter) { }
    protected override string GetText(string fieldName)
    {
      return ResourcesMessages.GetQFixIntroduceField(fieldName);
    }
    protected override bool IsAvailableEx(ITypeElement typeElement, string fieldName)
    {
      return typeElement.GetMembers(fieldName).Length == 0;
    }
    /// <summary>
    /// Overridden so that the nested FixExecutive below, which also adds the field declaration,
    /// runs instead of the base one.
    /// </summary>
    protected override void ExecuteEx(IEditor textControl)
    {
      new FixExecutive(this).Execute();
    }

    private class FixExecutive : InitializeFieldFix.FixExecutive
    {
      public FixExecutive(IntroduceFieldFix fix) : base(fix) { }

      public override PsiPatternMatch Execute()
      {
        ITypeMemberDeclaration declaration = myFactory.CreateTypeMemberDeclaration(
          "$0 $1;", myParameter.Type, myFieldName);
        declaration.SetAccessRights(AccessRights.PRIVATE);
        declaration.SetReadonly(true);
        // The base pass inserts the assignment first. The new field then goes after the field that
        // the chosen assignment targets, or with a null anchor when nothing matched.
        PsiPatternMatch match = base.Execute();
        myMemberOwnerDeclaration.AddTypeMemberDeclarationAfter(
          declaration, match == null ? null : match.FieldDeclaration);
        return match;
      }
    }
  }
}
