using JetBrains.MelbeTra.Lexing;

namespace JetBrains.MelbeTra.Parsing
{
  /// <summary>
  /// The parser's view of the tokens: the same as the lexer it wraps, except that the identifier
  /// "partial" standing right before class, struct or interface reads as the C# 2.0 modifier
  /// PARTIAL_KEYWORD. Everywhere else "partial" stays an identifier, as in C# 1.x.
  /// </summary>
  internal class ContextualKeywordLexer : ILexer
  {
    /// <summary>
    /// The token type of the modifier, a code that no C# 1.x token has.
    /// </summary>
    public const short PARTIAL_KEYWORD = 123;

    private const string PARTIAL = "partial";
    private ILexer myLexer;

    public ContextualKeywordLexer(ILexer lexer)
    {
      myLexer = lexer;
    }

    public short TokenType
    {
      get
      {
        short tokenType = myLexer.TokenType;
        if (tokenType == CSharpTokenType.IDENTIFIER && IsPartial())
          return PARTIAL_KEYWORD;
        return tokenType;
      }
    }

    private bool IsPartial()
    {
      int start = myLexer.TokenStart;
      if (myLexer.TokenEnd - start != PARTIAL.Length)
        return false;
      char[] buffer = myLexer.Buffer;
      for (int i = 0; i < PARTIAL.Length; i++)
        if (buffer[start + i] != PARTIAL[i])
          return false;
      short next = LexingService.LookaheadToken(myLexer, 1);
      return next == CSharpTokenType.CLASS_KEYWORD || next == CSharpTokenType.STRUCT_KEYWORD ||
        next == CSharpTokenType.INTERFACE_KEYWORD;
    }

    public void Start()
    {
      myLexer.Start();
    }

    public void Start(int startOffset, int endOffset, short state)
    {
      myLexer.Start(startOffset, endOffset, state);
    }

    public void Advance()
    {
      myLexer.Advance();
    }

    public object SaveState()
    {
      return myLexer.SaveState();
    }

    public void RestoreState(object state)
    {
      myLexer.RestoreState(state);
    }

    public short LexerState { get { return myLexer.LexerState; } }
    public int TokenStart { get { return myLexer.TokenStart; } }
    public int TokenEnd { get { return myLexer.TokenEnd; } }
    public char[] Buffer { get { return myLexer.Buffer; } }
  }
}
