/*
 * Reports an abstract member declared inside a type that is not abstract, as an underlined error
 * with no warning kind. The constructor stores the declaration, member and containing type and
 * builds the tooltip text once. The highlighted range comes from ErrorUtil.AbstractRange over the
 * declaration, and QuickFixes lazily offers making the type abstract or making the member
 * non-abstract.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.CodeInsight.QuickFixes;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class AbstractMemberInNonabstractClassError : Error
  {
    #region MESSAGE
    private const string MESSAGE = "Abstract {0} in non-abstract {1}";
    #endregion

    private IQuickFix[] myQuickFixes;
    private readonly ITypeMemberDeclaration myDeclaration;
    private readonly ITypeMember myMember;
    private readonly ITypeElement myTypeElement;
    private readonly string myMessage;

    public AbstractMemberInNonabstractClassError(ITypeMemberDeclaration declaration, ITypeMember member, ITypeElement typeElement)
    {
      myDeclaration = declaration;
      myMember = member;
      myTypeElement = typeElement;
      // Both placeholders are filled by KIND_PRESENTER, so member and typeElement must be non-null
      // here; the text is fixed at construction, and later changes do not reach the tooltip.
      myMessage = string.Format(MESSAGE, DeclaredElementPresenter.KIND_PRESENTER.Format(Member), DeclaredElementPresenter.KIND_PRESENTER.Format(TypeElement));
    }

    protected override string ToolTip { get { return myMessage; } }

    public override WarningHighlightingKind WarningKind { get { return WarningHighlightingKind.NONE; } }

    public override TextRange OriginalRange { get { return ErrorUtil.AbstractRange(Declaration); } }
    public ITypeMemberDeclaration Declaration { get { return myDeclaration; } }
    public ITypeMember Member { get { return myMember; } }
    public ITypeElement TypeElement { get { return myTypeElement; } }
    public override IQuickFix[] QuickFixes
    {
      get
      {
        // Fixes are built on first access and cached, with IsAvailable checked only then; the type
        // fix is listed before the member fix, and if neither is available the cached result is an
        // empty array rather than null.
        if (myQuickFixes == null)
        {
          ArrayList arrayList = new ArrayList();

          IQuickFix quickFix = new MakeClassAbstractFix(TypeElement);
          if (quickFix.IsAvailable())
            arrayList.Add(quickFix);

          quickFix = new MakeNonAbstractFix(Declaration);
          if (quickFix.IsAvailable())
            arrayList.Add(quickFix);

          myQuickFixes = (IQuickFix[]) arrayList.ToArray(typeof(IQuickFix));
        }

        return myQuickFixes;
      }
    }

    public override HighlightInfoType Type
    {
      get
      { return HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
