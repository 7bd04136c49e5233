/*
 * Reports a documentation-comment reference whose signature is incorrect. It is reported as a
 * strict warning of the doc-comment kind, not as an error. The tooltip names the reference once at
 * construction. The highlighted range comes from the reference's signature range, not from its
 * whole range.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class IncorrectSignatureInDocCommentError : Error
  {
    private const string MESSAGE = "Incorrect signature of '{0}'";

    private readonly IDocCommentReference myReference;
    private readonly string myMessage;

    public IncorrectSignatureInDocCommentError(IDocCommentReference reference)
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
      // This uses GetSignatureRange, whereas the ambiguous doc-comment reference warning uses
      // GetRange.
      get { return Reference.GetSignatureRange(); }
    }

    public IDocCommentReference Reference
    {
      get { return myReference; }
    }

    public override HighlightInfoType Type
    {
      get { return HighlightInfoType.STRICT_WARNING; }
    }
  }
}
