namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// A run of spaces or a line break; callers skip these tokens through IWhitespaceNode.
  /// </summary>
  internal class Whitespace: Token, IWhitespaceNode
  {
    public Whitespace(short type, char[] buffer, int startOffset, int endOffset):
      base(type, buffer, startOffset, endOffset)
    {
    }

    public bool IsNewLine
    {
      get { return type == Lexing.CSharpTokenType.NEW_LINE; }
    }
  }
}
