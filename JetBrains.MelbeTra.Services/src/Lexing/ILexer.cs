using System;

namespace JetBrains.MelbeTra.Lexing
{
  /// <summary>
  /// Contract for a lexer that walks a char buffer one token at a time; the current token is read
  /// through TokenType, TokenStart and TokenEnd until Advance moves on.
  /// </summary>
  public interface ILexer
  {
    /// <summary>
    /// Starts lexing from the beginning of the buffer; after this call TokenType holds the first
    /// token.
    /// </summary>
    void Start();

    /// <summary>
    /// Specifies range of buffer to be lexed and the state to start lexer from.
    /// Resets any internal state, so following call to <see cref="TokenType"/> would return the
    /// first token.
    /// </summary>
    /// <param name="startOffset">start of buffer segment to be lexed.</param>
    /// <param name="endOffset">end of buffer segment to be lexed.</param>
    /// <param name="state">lexer state to start from.</param>
    void Start(int startOffset, int endOffset, short state);

    /// <summary>
    /// Token type of the current token, one of the CSharpTokenType constants or negative past the
    /// end.
    /// </summary>
    short TokenType { get; }

    int TokenStart { get; }
    int TokenEnd { get; }

    /// <summary>
    /// Moves to the next token; the token properties then describe that token.
    /// </summary>
    void Advance();

    char[] Buffer { get; }

    short LexerState { get; }

    /// <summary>
    /// Save internal lexer state.
    /// </summary>
    /// <returns>Object that can be used to restore lexer state by calling <see cref="RestoreState"/>.</returns>
    object SaveState();

    /// <summary>
    /// Retores lexer state to one that was saved by call to <see cref="SaveState"/>.
    /// </summary>
    /// <param name="state">State to restore.</param>
    void RestoreState(object state);
  }
}
