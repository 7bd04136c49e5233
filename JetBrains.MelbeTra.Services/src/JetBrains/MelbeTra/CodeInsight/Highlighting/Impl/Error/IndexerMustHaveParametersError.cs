/*
 * Reports an indexer that is declared without parameters. The highlight spans the indexer's pair
 * of brackets, taken from the declaration's tree node each time the range is read.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class IndexerMustHaveParametersError : Error
  {
    private const string MESSAGE = "Indexers must have at least one parameter";

    private readonly IIndexerDeclaration myDeclaration;
    private readonly string myMessage;

    public IndexerMustHaveParametersError(IIndexerDeclaration declaration)
    {
      myDeclaration = declaration;
      myMessage = string.Format(MESSAGE);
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
      get
      {
        // The start comes from the left bracket and the end from the right bracket, so the range
        // covers both brackets and everything between them. For example, '[' starting at 30 and
        // ']' ending at 32 give a range from 30 to 32. Each of the two casts throws
        // InvalidCastException if the node is not an indexer declaration node.
        return new TextRange(((IIndexerDeclarationNode) Declaration.ToTreeNode()).LBracket.GetRange().StartOffset,
                             ((IIndexerDeclarationNode) Declaration.ToTreeNode()).RBracket.GetRange().EndOffset);
      }
    }

    public IIndexerDeclaration Declaration
    {
      get { return myDeclaration; }
    }

    public override HighlightInfoType Type
    {
      get { return HighlightInfoType.ERROR; }
    }
  }
}
