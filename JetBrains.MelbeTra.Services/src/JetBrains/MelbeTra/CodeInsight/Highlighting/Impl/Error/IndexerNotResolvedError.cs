/*
 * Reports indexing applied to an expression whose type has no usable indexer. The tooltip names
 * that type once, at construction. The underline covers the reference's own range.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class IndexerNotResolvedError : Error
  {
    private const string MESSAGE = "Cannot apply indexing to an expression of type '{0}'";

    private readonly IReference myReference;
    private readonly IType myExpressionType;

    private readonly string myMessage;

    public IndexerNotResolvedError(IReference reference, IType expressionType)
    {
      myReference = reference;
      myExpressionType = expressionType;
      // expressionType must not be null, because its PresentableName is read here in the
      // constructor rather than later when the tooltip is shown.
      myMessage = string.Format(MESSAGE, ExpressionType.PresentableName);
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
      get { return Reference.GetRange(); }
    }

    public IReference Reference
    {
      get { return myReference; }
    }

    public IType ExpressionType
    {
      get { return myExpressionType; }
    }

    public override HighlightInfoType Type
    {
      get { return HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
