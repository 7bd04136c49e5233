/*
 * Reports a type declaration that leaves an inherited abstract member unimplemented, and
 * underlines the type header. The message names the missing member by its qualified name. The
 * quick fixes are built once, on first request, and then cached. They offer to implement the
 * member or to make the class abstract, and each fix is kept only if it reports itself available.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class AbstractInheritedMemberIsNotImplementedError : Error
  {
    private const string MESSAGE = "Abstract inherited member '{0}' is not implemented";

    public AbstractInheritedMemberIsNotImplementedError(IMemberOwnerDeclaration declaration, ITypeMember notImplementedMember)
    {
      myDeclaration = declaration;
      myNotImplementedMember = notImplementedMember;
      // The message is formatted once here, so the tooltip text does not change after
      // construction.
      myMessage = string.Format(MESSAGE, ErrorUtil.MEMBER_WITH_QUALIFIED_NAME_PRESENTER.Format(NotImplementedMember));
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
      get { return ErrorUtil.TypeHeaderRange(Declaration); }
    }
//-----------------------
    private readonly IMemberOwnerDeclaration myDeclaration;

    public IMemberOwnerDeclaration Declaration
    {
      get { return myDeclaration; }
    }

//-----------------------
    private readonly ITypeMember myNotImplementedMember;

    public ITypeMember NotImplementedMember
    {
      get { return myNotImplementedMember; }
    }
//-----------------------

    private IQuickFix[] myQuickFixes;

    public override IQuickFix[] QuickFixes
    {
      get
      {
        // The array is built only on the first call. Later calls return the same cached array,
        // even if a fix's availability has changed since then.
        if (myQuickFixes == null)
        {
          ArrayList list = new ArrayList();
          IQuickFix quickFix = new ImplementMemberFix(NotImplementedMember, Declaration);
          if (quickFix.IsAvailable())
            list.Add(quickFix);
          // The cast throws unless the member owner declaration is an ITypeDeclaration. Because
          // ImplementMemberFix is added before this one, it is listed first.
          quickFix = new MakeClassAbstractFix((ITypeDeclaration)Declaration);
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
