/*
 * Reports a static member that implements an interface member, underlining a caller-supplied
 * range. The message is formatted once from the member's kind and name and the interface's short
 * name.
 */
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  using JetBrains.MelbeTra.Util;
  using JetBrains.MelbeTra.Editor;

  using JetBrains.MelbeTra.Psi;


  internal class NotImplementStaticError : Error
  {
    /// <summary>
    /// Same shape as the non-public message: {0} (kind) is used twice, {1} is the quoted name and
    /// {2} the unquoted interface short name.
    /// </summary>
    private const string MESSAGE = "Static {0} '{1}' cannot implement {0} from interface {2}";

    private readonly ITypeMember myDeclaredElement;
    private readonly IInterface myIface;
    private readonly TextRange myStaticRange;
    private readonly string myMessage;

    public NotImplementStaticError(ITypeMember declaredElement, IInterface iface, TextRange staticRange)
    {
      myDeclaredElement = declaredElement;
      myIface = iface;
      myStaticRange = staticRange;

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
        // The range is stored from the constructor and returned unchanged; this class does not
        // locate the static modifier itself.
        return StaticRange;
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

    public TextRange StaticRange
    {
      get
      {
        return myStaticRange;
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
