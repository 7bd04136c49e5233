/*
 * Reports a non-public member that implements an interface member. The underline covers an
 * access-rights range supplied by the caller. The message is formatted once from the member's kind
 * and name and the interface's short name. One make-public fix is filtered by availability on the
 * first read and cached.
 */
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  using System.Collections;
  using JetBrains.MelbeTra.Editor;

  using JetBrains.MelbeTra.Util;

  using JetBrains.MelbeTra.CodeInsight.QuickFixes;
  using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;

  using JetBrains.MelbeTra.Psi;

  internal class NotImplementNotPublicError : Error
  {
    /// <summary>
    /// {0} appears twice, and {2} is not quoted, unlike {1}; if the presenters gave "method" and
    /// "Run" for an interface named IRunner, the text would be "Non-public method 'Run' cannot
    /// implement method from interface IRunner".
    /// </summary>
    private const string MESSAGE = "Non-public {0} '{1}' cannot implement {0} from interface {2}";

    private IQuickFix[] myQuickFixes;

    private readonly ITypeMember myDeclaredElement;
    private readonly IInterface myIface;
    private readonly TextRange myAccessRightsRange;
    private readonly string myMessage;

    public NotImplementNotPublicError(ITypeMember declaredElement, IInterface iface, TextRange accessRightsRange)
    {
      myDeclaredElement = declaredElement;
      myIface = iface;
      myAccessRightsRange = accessRightsRange;

      myMessage = string.Format(MESSAGE, DeclaredElementPresenter.KIND_PRESENTER.Format(DeclaredElement), DeclaredElementPresenter.NAME_PRESENTER.Format(DeclaredElement), Iface.ShortName);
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
        // This class does not compute the range; it returns exactly what the caller passed as
        // accessRightsRange.
        return AccessRightsRange;
      }
    }

    public ITypeMember DeclaredElement
    {
      get
      {
        return myDeclaredElement;
      }
    }

    public IInterface Iface
    {
      get
      {
        return myIface;
      }
    }

    public TextRange AccessRightsRange
    {
      get
      {
        return myAccessRightsRange;
      }
    }

    public override IQuickFix[] QuickFixes
    {
      get
      {
        // MakeMemberPublicFix is the only candidate, so the cached array holds at most one fix.
        if (myQuickFixes == null)
        {
          ArrayList quickFixes = new ArrayList();
          
          IQuickFix quickFix = new MakeMemberPublicFix(DeclaredElement);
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
