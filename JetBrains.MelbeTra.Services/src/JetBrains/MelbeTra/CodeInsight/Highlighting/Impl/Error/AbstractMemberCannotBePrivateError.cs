/*
 * Reports an abstract type member that is declared private, and underlines only the member's name.
 * The message inserts the member's kind through the kind presenter. Quick fixes are built once, on
 * first request, and then cached. In order, they offer to make the member protected, public,
 * internal or protected internal, or to make it non-abstract, and each fix is kept only if it
 * reports itself available.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class AbstractMemberCannotBePrivateError : Error
  {
    private const string MESSAGE = "Abstract {0} cannot be private";

    public AbstractMemberCannotBePrivateError(ITypeMemberDeclaration declaration, ITypeMember member)
    {
      myDeclaration = declaration;
      myMember = member;
      myMessage = string.Format(MESSAGE, DeclaredElementPresenter.KIND_PRESENTER.Format(Member));
    }

    protected override string ToolTip
    {
      get { return myMessage; }
    }

//-----------------------
    public override WarningHighlightingKind WarningKind
    {
      get { return WarningHighlightingKind.NONE; }
    }

//-----------------------
    public override TextRange OriginalRange
    {
      // Only the name is marked. It is found through the declaration's tree node, which must be an
      // ITypeMemberDeclarationNode for the cast to succeed.
      get { return ((ITypeMemberDeclarationNode)Declaration.ToTreeNode()).GetNameRange(); }
    }
//-----------------------
    private readonly ITypeMemberDeclaration myDeclaration;
    public ITypeMemberDeclaration Declaration
    {
      get { return myDeclaration; }
    }
//-----------------------
    private readonly ITypeMember myMember;
    public ITypeMember Member
    {
      get { return myMember; }
    }
//-----------------------

    private IQuickFix[] myQuickFixes;

    public override IQuickFix[] QuickFixes
    {
      get
      {
        // A null field means the fixes have not been built yet. An empty array is cached when no
        // fix is available, so the availability checks are not run again.
        if (myQuickFixes == null)
        {
          ArrayList list = new ArrayList();
          IQuickFix quickFix = new MakeProtectedFix(Declaration);
          if (quickFix.IsAvailable())
            list.Add(quickFix);
          quickFix = new MakePublicFix(Declaration);
          if (quickFix.IsAvailable())
            list.Add(quickFix);
          quickFix = new MakeInternalFix(Declaration);
          if (quickFix.IsAvailable())
            list.Add(quickFix);
          quickFix = new MakeProtectedInternalFix(Declaration);
          if (quickFix.IsAvailable())
            list.Add(quickFix);
          // The non-abstract fix comes last, after every access-level change.
          quickFix = new MakeNonAbstractFix(Declaration);
          if (quickFix.IsAvailable())
            list.Add(quickFix);
          myQuickFixes = (IQuickFix[]) list.ToArray(typeof(IQuickFix));
        }
        return myQuickFixes;
      }
    }

//----------------------
    private readonly string myMessage;

    //-----------------------
    public override HighlightInfoType Type
    {
      get { return HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
