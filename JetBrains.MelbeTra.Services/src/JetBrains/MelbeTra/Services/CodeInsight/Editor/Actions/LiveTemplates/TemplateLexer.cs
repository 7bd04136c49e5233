/*
 * Splits template text into tokens. A $name$ run becomes a VARIABLE_PLACEHOLDER token, and text
 * between placeholders is lexed as C# by an inner CSharpLexer. Advance checks for '$' before
 * anything else, and then takes the inner lexer's current token, shifted by myBufferStart into
 * whole-buffer offsets. After the last token, TokenType, TokenStart and TokenEnd are all -1.
 * TemplateTokenType defines the one token type this lexer adds.
 */
namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  using System;
  using JetBrains.MelbeTra.Lexing;

  public class TemplateLexer : ILexer
  {
    private const short STATE_TEMPLATE = 0;
    private const short STATE_CSHARP = 1;

    private char[] myBuffer;
    private int myBufferStart = 0;
    private int myPosition;
    private CSharpLexer myCSharpLexer;
    private short myState;
    private int myTokenStart;
    private int myTokenEnd;
    private short myTokenType;

    public TemplateLexer(char[] buffer)
    {
      myBuffer = buffer;
    }

    /// <summary>
    /// Resets the position and reads the first token, so it must be called before the token
    /// properties are read.
    /// </summary>
    public void Start()
    {
      myTokenStart = -1;
      myTokenEnd = -1;
      myPosition = 0;
      myCSharpLexer = null;
      myState = STATE_CSHARP;
      Advance();
    }

    void ILexer.Start(int startOffset, int endOffset, short state)
    {
    }

    /// <summary>
    /// Lexes the text from the current position up to the next '$', or to the buffer end, with a
    /// new CSharpLexer over a copy of that text. myBufferStart records where the copy begins, so
    /// its offsets can be shifted back. When no such text remains, the current lexer is kept.
    /// </summary>
    private void EvaluateBuffer()
    {
      int bufferEnd;
      for (bufferEnd = myPosition; bufferEnd < myBuffer.Length && myBuffer[bufferEnd] != '$'; bufferEnd++)
      {
      }
      if (bufferEnd > myPosition)
      {
        char[] buffer = new char[bufferEnd-myPosition];
        for (int i = myPosition; i <= bufferEnd - 1; i++)
          buffer[i-myPosition] = myBuffer[i];
        myCSharpLexer = new CSharpLexer(buffer);
        myCSharpLexer.Start(0, bufferEnd - myPosition - 1, myCSharpLexer == null ? (short)STATE_TEMPLATE : myCSharpLexer.LexerState);
        myBufferStart = myPosition;
      }
    }

    public void Advance()
    {
      // At the end of the buffer, every token value becomes -1.
      if (myPosition >= myBuffer.Length)
      {
        myTokenStart = -1;
        myTokenEnd = -1;
        myTokenType = (short)-1;
        return;
      }

      // A '$', then letters, digits or '_', then a closing '$' form one placeholder token. In
      // "for($i$=0" the token at offset 4 spans 4 to 7, and lexing resumes at "=0".
      if (myBuffer[myPosition] == '$')
      {
        for (int dollar = myPosition + 1; dollar < myBuffer.Length; dollar++)
        {
          if (myBuffer[dollar] == '$')
          {
            myTokenStart = myPosition;
            myPosition = dollar = dollar + 1;
            myTokenEnd = myPosition;
            myTokenType = TemplateTokenType.VARIABLE_PLACEHOLDER;
            EvaluateBuffer();
            return;
          }
          if (!Char.IsLetterOrDigit(myBuffer[dollar]) && myBuffer[dollar] != '_')
            break;
        }

        // Встретили '$' не начала выражения - пропускаем весь фрагмент до конца буфера
        myCSharpLexer = new CSharpLexer(myBuffer);
        myCSharpLexer.Start(myPosition, myBuffer.Length-1, myCSharpLexer.LexerState);
        // This lexer runs over the whole buffer, so its offsets need no shift.
        myBufferStart = 0;
      }

      if (myCSharpLexer == null)
        EvaluateBuffer();

      if (myCSharpLexer != null)
      {
        // Moves the inner token into buffer offsets and advances myPosition to its end. The next
        // call therefore sees a following '$' first.
        if (myCSharpLexer.TokenType != -1)
        {
          myTokenStart = myCSharpLexer.TokenStart + myBufferStart;
          myTokenEnd = myCSharpLexer.TokenEnd + myBufferStart;
          myTokenType = myCSharpLexer.TokenType;
          myPosition = myTokenEnd;
          myCSharpLexer.Advance();
        }
        else
        {
          myTokenStart = -1;
          myTokenEnd = -1;
          myTokenType = (short)-1;
        }
      }
    }

    public object SaveState()
    {
      return null;
    }

    public void RestoreState(object pos)
    {
    }

    public short LexerState
    {
      get
      {
        return myState;
      }
    }

    public short TokenType
    {
      get
      {
        return myTokenType;
      }
    }

    public int TokenStart
    {
      get
      {
        return myTokenStart;
      }
    }

    public int TokenEnd
    {
      get
      {
        return myTokenEnd;
      }
    }

    public char[] Buffer
    {
      get
      {
        return myBuffer;
      }
    }
  }

  /// <summary>
  /// FIRST and LAST both equal VARIABLE_PLACEHOLDER, so this range holds only that single token
  /// type.
  /// </summary>
  public abstract class TemplateTokenType
  {
    public const short TEMPLATE_TOKEN_BEFORE_FIRST = 161;
    public const short VARIABLE_PLACEHOLDER = 162;

    public const short TEMPLATE_TOKEN_FIRST = VARIABLE_PLACEHOLDER;
    public const short TEMPLATE_TOKEN_LAST = VARIABLE_PLACEHOLDER;
  }
}
