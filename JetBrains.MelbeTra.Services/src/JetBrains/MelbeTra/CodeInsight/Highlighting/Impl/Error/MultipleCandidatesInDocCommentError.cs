/*
 * Reports an ambiguous documentation-comment reference as a plain warning of the doc-comment kind.
 * The tooltip names the reference once at construction. The whole reference range is underlined.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class MultipleCandidatesInDocCommentError : Error
  {
    private const string MESSAGE = "Ambigous reference '{0}'";

    private readonly IDocCommentReference myReference;
    private readonly string myMessage;

    public MultipleCandidatesInDocCommentError(IDocCommentReference reference)
    {
      myReference = reference;
      myMessage = string.Format(MESSAGE, Reference.GetName());
    }

    protected override string ToolTip
    {
      get { return myMessage; }
    }

    public override WarningHighlightingKind WarningKind
    {
      get { return WarningHighlightingKind.DOC_COMMENT; }
    }

    public override TextRange OriginalRange
    {
      // This uses the whole reference range, whereas the incorrect-signature doc-comment warning
      // uses only the signature range.
      get { return Reference.GetRange(); }
    }

    public IDocCommentReference Reference
    {
      get { return myReference; }
    }

    public override HighlightInfoType Type
    {
      get { return HighlightInfoType.WARNING; }
    }
  }
}
