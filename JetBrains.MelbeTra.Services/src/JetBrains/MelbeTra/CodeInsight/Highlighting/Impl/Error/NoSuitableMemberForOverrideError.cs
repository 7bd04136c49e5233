/*
 * Reports a member declaration whose override has no suitable target, underlining the range
 * returned by ErrorUtil.OverrideRange. The tooltip names the member's kind through the kind
 * presenter. Up to three quick fixes, all built from the member, are filtered by availability on
 * the first read of QuickFixes and cached afterward.
 */
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  using System.Collections;
  using JetBrains.MelbeTra.Editor;

  using JetBrains.MelbeTra.Util;

  using JetBrains.MelbeTra.CodeInsight.QuickFixes;
  using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;

  using JetBrains.MelbeTra.Psi;

  internal class NoSuitableMemberForOverrideError : Error
  {
    private const string MESSAGE = "There is no suitable {0} for override";

    private IQuickFix[] myQuickFixes;

    private readonly ITypeMemberDeclaration myDeclaration;
    private readonly IDeclaredElement myMember;
    private readonly string myMessage;

    public NoSuitableMemberForOverrideError(ITypeMemberDeclaration declaration, IDeclaredElement member)
    {
      myDeclaration = declaration;
      myMember = member;

      // {0} is whatever KIND_PRESENTER.Format returns for the member; the member's name does not
      // appear in this message.
      myMessage = string.Format(MESSAGE, DeclaredElementPresenter.KIND_PRESENTER.Format(Member));
    }

    protected override string ToolTip
    {
      get
      {
        return myMessage;
      }
    }

    public override WarningHighlightingKind WarningKind
    {
      get
      {
        return WarningHighlightingKind.NONE;
      }
    }

    public override TextRange OriginalRange
    {
      get
      {
        // The highlighted span is delegated to ErrorUtil.OverrideRange and is computed from the
        // declaration on every read.
        return ErrorUtil.OverrideRange(Declaration);
      }
    }

    public ITypeMemberDeclaration Declaration
    {
      get
      {
        return myDeclaration;
      }
    }

    public IDeclaredElement Member
    {
      get
      {
        return myMember;
      }
    }

    public override IQuickFix[] QuickFixes
    {
      get
      {
        // Built once, in a fixed order: make the base virtual, fix the signature, remove the
        // override. Each fix that reports itself available is kept in that order, so the result
        // holds zero to three fixes and is never null.
        if (myQuickFixes == null)
        {
          ArrayList quickFixes = new ArrayList();
          
          IQuickFix quickFix = new MakeBaseVirtualFix(Member);
          if ( quickFix.IsAvailable() )
            quickFixes.Add(quickFix);

          quickFix = new FixSignatureFix(Member);
          if ( quickFix.IsAvailable() )
            quickFixes.Add(quickFix);

          quickFix = new RemoveOverrideFix(Member);
          if ( quickFix.IsAvailable() )
            quickFixes.Add(quickFix);

          myQuickFixes = (IQuickFix[])quickFixes.ToArray(typeof(IQuickFix));
        }

        return myQuickFixes;
      }
    }

    public override HighlightInfoType Type
    {
      get
      {
        return HighlightInfoType.ERROR_UNDERLINED;
      }
    }
  }
}
