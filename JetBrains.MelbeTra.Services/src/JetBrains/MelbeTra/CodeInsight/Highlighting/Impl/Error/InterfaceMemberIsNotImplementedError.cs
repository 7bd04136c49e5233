/*
 * Reports a type declaration that does not implement an interface member. The tooltip names the
 * missing member through ErrorUtil's qualified-name presenter. The highlight is the type header
 * range that ErrorUtil computes for the declaration. Quick fixes are built lazily and cached on
 * first request.
 */
using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class InterfaceMemberIsNotImplementedError : Error
  {
    private const string MESSAGE = "Interface member '{0}' is not implemented";

    private IQuickFix[] myQuickFixes;
    private readonly IMemberOwnerDeclaration myDeclaration;
    private readonly ITypeMember myNotImplementedMember;
    private readonly string myMessage;

    public InterfaceMemberIsNotImplementedError(IMemberOwnerDeclaration declaration, ITypeMember notImplementedMember)
    {
      myDeclaration = declaration;
      myNotImplementedMember = notImplementedMember;
      // The text is formatted once here, so the tooltip keeps the member's presentation as it was
      // at construction.
      myMessage = string.Format(MESSAGE, ErrorUtil.MEMBER_WITH_QUALIFIED_NAME_PRESENTER.Format(NotImplementedMember));
    }

    protected override string ToolTip
    {
      get { return myMessage; }
    }

    public override WarningHighlightingKind WarningKind
    {
      get { return WarningHighlightingKind.NONE; }
    }

    public override TextRange OriginalRange
    {
      get { return ErrorUtil.TypeHeaderRange(Declaration); }
    }

    public IMemberOwnerDeclaration Declaration
    {
      get { return myDeclaration; }
    }

    public ITypeMember NotImplementedMember
    {
      get { return myNotImplementedMember; }
    }

    public override IQuickFix[] QuickFixes
    {
      get
      {
        if (myQuickFixes == null)
        {
          var result = new System.Collections.ArrayList();

          // Both fixes receive the same member and declaring type. ImplementMemberFix is tried
          // first and ImplementMemberAbstractFix second, and each is kept only when IsAvailable is
          // true.
          IQuickFix quickFix = new ImplementMemberFix(NotImplementedMember, Declaration);
          if (quickFix.IsAvailable())
            result.Add(quickFix);

          quickFix = new ImplementMemberAbstractFix(NotImplementedMember, Declaration);
          if (quickFix.IsAvailable())
            result.Add(quickFix);

          // ToArray with typeof(IQuickFix) returns a typed array, so the cast succeeds. When no
          // fix is available, the result is an empty array, and that empty array stays cached.
          myQuickFixes = (IQuickFix[]) result.ToArray(typeof (IQuickFix));
        }
        return myQuickFixes;
      }
    }

    public override HighlightInfoType Type
    {
      get { return HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
