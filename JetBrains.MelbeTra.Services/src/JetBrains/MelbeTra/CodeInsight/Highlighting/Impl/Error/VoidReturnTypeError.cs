/*
 * Reports a void type used where a declared element cannot have it, as an underlined error that
 * spans exactly that type usage. The tooltip names the element's kind, capitalized because it
 * starts the sentence, and is built once in the constructor.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  /// <summary>
  /// Summary description for VoidReturnTypeError.
  /// </summary>
  internal class VoidReturnTypeError: Error
  {
    #region Constants
    /// <summary>
    /// {0} takes the capitalized kind text, so a kind text of "field" yields "Field cannot have
    /// void type".
    /// </summary>
    private const string MESSAGE = "{0} cannot have void type";
    #endregion

    #region Fields
    private readonly ITypeUsageNode myVoidTypeUsage;
    private readonly IDeclaredElement myDeclaredElement;
    private readonly string myMessage;
    #endregion

    #region Constructors
    public VoidReturnTypeError(ITypeUsageNode voidTypeUsage, IDeclaredElement declaredElement)
    {
      myVoidTypeUsage = voidTypeUsage;
      myDeclaredElement = declaredElement;
      // DeclaredElement reads myDeclaredElement, so this line must stay after that assignment.
      myMessage = string.Format(MESSAGE, StringUtil.Capitalize(DeclaredElementPresenter.KIND_PRESENTER.Format(DeclaredElement)));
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
        // The underline marks the void type usage itself, not the element's name.
        return VoidTypeUsage.GetRange();
      }
    }
    #endregion

    #region Public Members
    public ITypeUsageNode VoidTypeUsage
    {
      get
      {
        return myVoidTypeUsage;
      }
    }

    public IDeclaredElement DeclaredElement
    {
      get
      {
        return myDeclaredElement;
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
