using System;

namespace JetBrains.MelbeTra.Lexing
{
  /// <summary>
  /// Wraps another lexer and hides every token for which the filter returns true, so callers never
  /// see e.g. whitespace or comments.
  /// </summary>
  public class FilteringLexer : ILexer
  {
		private ILexer lexer;
    private TokenFilter mySkip;

    /// <summary>
    /// The filter is called on each token type, including the type past the end, so it must return
    /// false there or skipping never stops.
    /// </summary>
    public FilteringLexer(ILexer lexer, TokenFilter Skip)
		{
      this.lexer = lexer;
      this.mySkip = Skip;
		}

    /// <summary>
    /// For a lexer whose subclass says in Skip which tokens it hides.
    /// </summary>
    protected FilteringLexer(ILexer lexer)
    {
      this.lexer = lexer;
    }

    protected virtual bool Skip(TokenNodeType tokenType)
    {
      return mySkip(tokenType);
    }

    private void SkipFilteredTokens()
    {
      while(Skip(lexer.TokenType))
        lexer.Advance();
    }

    public void Start()
    {
      lexer.Start();
      // Skip leading filtered tokens so the first visible token is already current.
      SkipFilteredTokens();
    }

    /// <summary>
    /// Like the other Start, this skips leading filtered tokens, so the first token is never one
    /// the filter would hide.
    /// </summary>
    public void Start(int startOffset, int endOffset, short state)
    {
      lexer.Start(startOffset, endOffset, state);
      SkipFilteredTokens();
    }

    public short TokenType { get { return lexer.TokenType; } }
    public int TokenStart { get { return lexer.TokenStart; } }
    public int TokenEnd { get { return lexer.TokenEnd; } }

    public void Advance()
    {
      lexer.Advance();
      // Keeps the invariant that the current token is never a filtered one.
      SkipFilteredTokens();
    }

    public char[] Buffer { get{ return lexer.Buffer; } }

    public short LexerState { get { return lexer.LexerState; } }

    /// <summary>
    /// State comes from the inner lexer, so restoring it may land on a filtered token only if one
    /// was current when saved.
    /// </summary>
    public object SaveState()
    {
      return lexer.SaveState();
    }

    public void RestoreState(object pos)
    {
      lexer.RestoreState(pos);
    }
  }
}
