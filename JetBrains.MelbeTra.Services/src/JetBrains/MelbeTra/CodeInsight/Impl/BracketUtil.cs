/*
 * Finds the bracket that matches the one at a lexer's current token by walking the tokens while
 * keeping a stack of open brackets. A static table gives each token type a direction: +1 for an
 * opening brace, bracket or parenthesis, -1 for the closing ones, 0 for everything else. The
 * search runs forward from an opening bracket and backward from a closing one. It leaves the lexer
 * on the token where it stopped.
 */
using System.Collections;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Lexing;

namespace JetBrains.MelbeTra.CodeInsight.Impl
{
  public abstract class BracketUtil
  {
    /// <summary>
    /// Size of the direction table; every token type passed in must lie in 0 to TOKEN_COUNT - 1.
    /// </summary>
    private const int TOKEN_COUNT = 162;
    private const short LPARENTH = 89;
    private const short RPARENTH = 90;
    private const short LBRACE = 91;
    private const short RBRACE = 92;
    private const short LBRACKET = 93;
    private const short RBRACKET = 94;

    static BracketUtil()
    {
      ourDirection = new int[TOKEN_COUNT];
      for (int i = 0; i <= TOKEN_COUNT - 1; i++)
        ourDirection[i] = 0;

      ourDirection[LBRACE] = 1;
      ourDirection[LBRACKET] = 1;
      ourDirection[LPARENTH] = 1;

      ourDirection[RBRACE] = -1;
      ourDirection[RBRACKET] = -1;
      ourDirection[RPARENTH] = -1;
    }

    /// <summary>
    /// Indexed by token type; only the six bracket constants have a non-zero entry.
    /// </summary>
    internal static int[] ourDirection;

    public class BracketMatchStack
    {
      private Stack myStack = new Stack();
      public bool IsEmpty()
      {
        return myStack.Count == 0;
      }

      /// <summary>
      /// Non-bracket tokens are ignored. A bracket going the same way as the top of the stack, or
      /// onto an empty stack, is pushed. A bracket going the other way must be the counterpart of
      /// the top, which is then popped; otherwise the result is false. Forward from '(' over '( [ ]
      /// )': push (, push [, ] pops [, ) pops (, and the stack is empty. '( ]' fails, because ]
      /// needs [ on top.
      /// </summary>
      public bool Proceed(short tokenType)
      {
        int dir = ourDirection[tokenType];
        if (dir == 0)
          return true;
        if (IsEmpty())
        {
          myStack.Push(tokenType);
          return true;
        }

        short peekedTokenType = (short) myStack.Peek();
        if (ourDirection[peekedTokenType] == dir)
        {
          myStack.Push(tokenType);
          return true;
        }

        switch (tokenType)
        {
          case LBRACE: return TryCollapse(RBRACE, peekedTokenType);

          case LBRACKET: return TryCollapse(RBRACKET, peekedTokenType);

          case LPARENTH: return TryCollapse(RPARENTH, peekedTokenType);

          case RBRACE: return TryCollapse(LBRACE, peekedTokenType);

          case RBRACKET: return TryCollapse(LBRACKET, peekedTokenType);

          case RPARENTH: return TryCollapse(LPARENTH, peekedTokenType);

          // Reached only if a token type had a non-zero direction without being one of the six
          // brackets.
          default:
            Logger.Assert(false);
            return false;
        }
      }

      private bool TryCollapse(short tokenType, short peekedTokenType)
      {
        if(tokenType == peekedTokenType)
        {
          myStack.Pop();
          return true;
        }
        else return false;
      }
    }

    public static bool FindMatchingBracket(CachingLexer cachingLexer)
    {
      int pos;
      return FindMatchingBracket(cachingLexer, out pos);
    }

    /// <summary>
    /// The starting token must be a bracket. Returns true, with pos at the matching token's start,
    /// when the stack empties. Returns false, with pos at the bracket that did not match, on a
    /// mismatch. Returns false, with pos -1, when a negative token type (the end of the tokens)
    /// comes first.
    /// </summary>
    public static bool FindMatchingBracket(CachingLexer cachingLexer, out int pos)
    {
      BracketMatchStack bracketMatchStack = new BracketMatchStack();

      short tokenType = cachingLexer.TokenType;
      int dir = ourDirection[tokenType];
      Logger.Assert(dir != 0);
      do
      {
        if(!bracketMatchStack.Proceed(tokenType))
        {
          pos = cachingLexer.TokenStart;
          return false;
        }

        if(bracketMatchStack.IsEmpty())
          break;

        // Steps the lexer by dir, so the walk goes toward the side the starting bracket opens
        // onto.
        cachingLexer.Advance(dir);
        tokenType = cachingLexer.TokenType;
      } while (tokenType >= 0);

      if(tokenType >= 0)
      {
        pos = cachingLexer.TokenStart;
        return true;
      }
      
      pos = -1;
      return false;
    }

  }
}
