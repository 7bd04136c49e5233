/*
 * Reports a virtual type member declared private as an underlined error. The constructor builds
 * the tooltip text once from the member's kind, and the underline covers the declaration's name.
 * Quick fixes are built on first request and then cached. The candidates are raising access to
 * protected, public, internal or protected internal, or removing virtual, and each is kept only if
 * it reports itself available.
 */
using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  /// <summary>
  /// Summary description for VirtualMemberCannotBePrivateError.
  /// </summary>
  internal class VirtualMemberCannotBePrivateError: Error
  {
    #region private constant fields
    /// <summary>
    /// {0} takes the member's kind text from KIND_PRESENTER, so a kind text of "method" yields
    /// "Virtual method cannot be private".
    /// </summary>
    private const string MESSAGE = "Virtual {0} cannot be private";
    #endregion

    #region private fields
    /// <summary>
    /// Stays null until QuickFixes is first read, then holds the cached array, which is not rebuilt
    /// if a fix's availability later changes.
    /// </summary>
    private IQuickFix[] myQuickFixes;
    private readonly ITypeMemberDeclaration myDeclaration;
    private readonly ITypeMember myMember;
    private readonly string myMessage;
    #endregion

    #region Constructors
    public VirtualMemberCannotBePrivateError(ITypeMemberDeclaration declaration, ITypeMember member)
    {
      myDeclaration = declaration;
      myMember = member;
      // Member reads myMember, so this line must stay after that assignment or the kind would be
      // formatted from null; the message is fixed here and not refreshed later.
      myMessage = string.Format(MESSAGE, DeclaredElementPresenter.KIND_PRESENTER.Format(Member));
    }
    #endregion

    #region IHighlighting Members
    protected override string ToolTip
    {
      get { return myMessage; }
    }

    public override WarningHighlightingKind WarningKind
    {
      get
      {
        return WarningHighlightingKind.NONE;
      }
    }
    #endregion

    #region IError Members
    public override TextRange OriginalRange
    {
      get
      {
        // The cast requires the declaration's tree node to implement ITypeMemberDeclarationNode
        // and throws InvalidCastException otherwise.
        return ((ITypeMemberDeclarationNode)Declaration.ToTreeNode()).GetNameRange();
      }
    }
    #endregion

    #region Public members
    public ITypeMemberDeclaration Declaration
    {
      get
      {
        return myDeclaration;
      }
    }

    public ITypeMember Member
    {
      get
      {
        return myMember;
      }
    }
    #endregion

    #region Error: quick fixes
    public override IQuickFix[] QuickFixes
    {
      get
      {
        // The null check makes the list build only once per error instance.
        if (myQuickFixes == null)
        {
          System.Collections.ArrayList quickFixes = new System.Collections.ArrayList();
          IQuickFix quickFix;

          // The order of these checks is the order of the fixes in the result: access changes
          // first, then the non-virtual fix, which takes the member rather than the declaration.
          quickFix = new MakeProtectedFix(Declaration);
          if (quickFix.IsAvailable())
            quickFixes.Add(quickFix);

          quickFix = new MakePublicFix(Declaration);
          if (quickFix.IsAvailable())
            quickFixes.Add(quickFix);

          quickFix = new MakeInternalFix(Declaration);
          if (quickFix.IsAvailable())
            quickFixes.Add(quickFix);

          quickFix = new MakeProtectedInternalFix(Declaration);
          if (quickFix.IsAvailable())
            quickFixes.Add(quickFix);

          quickFix = new MakeNonVirtualFix(Member);
          if (quickFix.IsAvailable())
            quickFixes.Add(quickFix);

          // If no fix is available this is an empty array, so after the first read the property
          // never returns null.
          myQuickFixes = (IQuickFix[])quickFixes.ToArray(typeof(IQuickFix));
        }

        return myQuickFixes;
      }
    }
    #endregion

    #region Error Members
    public override HighlightInfoType Type
    {
      get
      {
        return HighlightInfoType.ERROR_UNDERLINED;
      }
    }
    #endregion
  }
}
