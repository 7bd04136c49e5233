using System;

namespace JetBrains.MelbeTra.Lexing
{
  /// <summary>
  /// Token kinds of the XML lexer that reads doc comments and the framework's XML documentation
  /// files. The numbers of the tag tokens are the ones XMLDocIndex matches on (5..8, 12..14).
  /// </summary>
  public sealed class XmlTokenType
  {
    public const short XML_TEXT = 1;
    public const short XML_WHITESPACE = 2;
    public const short XML_COMMENT = 3;
    public const short XML_PI = 4;
    /// <summary>
    /// The "&lt;" that opens a start tag; the tag's name follows as XML_NAME.
    /// </summary>
    public const short TAG_NAME = 5;
    /// <summary>
    /// The "&lt;/" that opens an end tag.
    /// </summary>
    public const short END_TAG_START = 6;
    /// <summary>
    /// "/&gt;"
    /// </summary>
    public const short EMPTY_TAG_END = 7;
    /// <summary>
    /// "&gt;" closing a start or end tag.
    /// </summary>
    public const short TAG_END = 8;
    public const short XML_ENTITY_REF = 9;
    public const short XML_CDATA = 10;
    public const short XML_DOCTYPE = 11;
    /// <summary>
    /// An attribute value with its quotes; a value cut off by the end of input has no closing quote.
    /// </summary>
    public const short XML_ATTRIBUTE_VALUE_TOKEN = 12;
    public const short XML_EQ = 13;
    public const short XML_NAME = 14;
    public const short XML_BAD_CHARACTER = 15;

    private XmlTokenType()
    {
    }
  }

  /// <summary>
  /// A hand-written XML lexer over a char buffer (the original was generated). It does not check
  /// well-formedness; it splits text into tags, names, attribute values, text and the like. The
  /// state says what an input range that ends mid-construct continues in, so a tag or a comment
  /// can run over several doc comment lines lexed one by one: 0 text, 1 inside a tag, 2 inside a
  /// comment, 3 inside CDATA, 4 inside a processing instruction or declaration.
  /// At the end TokenType is -1.
  /// </summary>
  public class XmlLexerGenerated : ILexer
  {
    private const short STATE_TEXT = 0;
    private const short STATE_TAG = 1;
    private const short STATE_COMMENT = 2;
    private const short STATE_CDATA = 3;
    private const short STATE_PI = 4;

    private char[] myBuffer;
    private int myEndOffset;
    private short myTokenType;
    private int myTokenStart;
    private int myTokenEnd;
    // The state the current token started in, and the one after it (returned by LexerState).
    private short myState;
    private short myNextState;

    public XmlLexerGenerated(char[] buffer)
    {
      myBuffer = buffer;
      Start();
    }

    public void Start()
    {
      Start(0, myBuffer.Length, STATE_TEXT);
    }

    public void Start(int startOffset, int endOffset, short state)
    {
      myEndOffset = Math.Min(endOffset, myBuffer.Length);
      myTokenEnd = startOffset;
      myNextState = state;
      Advance();
    }

    public short TokenType
    {
      get { return myTokenType; }
    }

    public int TokenStart
    {
      get { return myTokenStart; }
    }

    public int TokenEnd
    {
      get { return myTokenEnd; }
    }

    public char[] Buffer
    {
      get { return myBuffer; }
    }

    /// <summary>
    /// The state the token after the current one starts in; DocCommentBlock reads it at the last
    /// token of one comment line to start the next line.
    /// </summary>
    public short LexerState
    {
      get { return myNextState; }
    }

    public object SaveState()
    {
      return new int[] { myTokenType, myTokenStart, myTokenEnd, myState, myNextState, myEndOffset };
    }

    public void RestoreState(object state)
    {
      int[] saved = (int[]) state;
      myTokenType = (short) saved[0];
      myTokenStart = saved[1];
      myTokenEnd = saved[2];
      myState = (short) saved[3];
      myNextState = (short) saved[4];
      myEndOffset = saved[5];
    }

    public void Advance()
    {
      myState = myNextState;
      myTokenStart = myTokenEnd;
      if (myTokenStart >= myEndOffset)
      {
        myTokenType = -1;
        myTokenEnd = myTokenStart;
        return;
      }
      switch (myState)
      {
        case STATE_TAG:
          LexInTag();
          break;
        case STATE_COMMENT:
          LexUntil("-->", XmlTokenType.XML_COMMENT, STATE_COMMENT, myTokenStart);
          break;
        case STATE_CDATA:
          LexUntil("]]>", XmlTokenType.XML_CDATA, STATE_CDATA, myTokenStart);
          break;
        case STATE_PI:
          LexUntil(">", XmlTokenType.XML_PI, STATE_PI, myTokenStart);
          break;
        default:
          LexText();
          break;
      }
    }

    private char CharAt(int offset)
    {
      return offset < myEndOffset ? myBuffer[offset] : '\0';
    }

    private bool StartsWith(int offset, string text)
    {
      if (offset + text.Length > myEndOffset)
        return false;
      for (int i = 0; i < text.Length; i++)
        if (myBuffer[offset + i] != text[i])
          return false;
      return true;
    }

    private static bool IsWhitespace(char c)
    {
      return c == ' ' || c == '\t' || c == '\r' || c == '\n';
    }

    private static bool IsNameStart(char c)
    {
      return Char.IsLetter(c) || c == '_' || c == ':';
    }

    private static bool IsNameChar(char c)
    {
      return Char.IsLetterOrDigit(c) || c == '_' || c == ':' || c == '-' || c == '.';
    }

    /// <summary>
    /// A construct that ends with terminator: the token runs to just after it, or to the end of the
    /// input, in which case the next range continues in the same state.
    /// </summary>
    private void LexUntil(string terminator, short tokenType, short continueState, int from)
    {
      int offset = from;
      while (offset < myEndOffset && !StartsWith(offset, terminator))
        offset++;
      myTokenType = tokenType;
      if (offset < myEndOffset)
      {
        myTokenEnd = offset + terminator.Length;
        myNextState = STATE_TEXT;
      }
      else
      {
        myTokenEnd = myEndOffset;
        myNextState = continueState;
      }
    }

    private void LexText()
    {
      int offset = myTokenStart;
      char c = myBuffer[offset];
      myNextState = STATE_TEXT;
      if (c == '<')
      {
        if (StartsWith(offset, "<!--"))
        {
          LexUntil("-->", XmlTokenType.XML_COMMENT, STATE_COMMENT, offset + 4);
          return;
        }
        if (StartsWith(offset, "<![CDATA["))
        {
          LexUntil("]]>", XmlTokenType.XML_CDATA, STATE_CDATA, offset + 9);
          return;
        }
        if (StartsWith(offset, "<?"))
        {
          LexUntil("?>", XmlTokenType.XML_PI, STATE_PI, offset + 2);
          return;
        }
        if (StartsWith(offset, "<!"))
        {
          LexUntil(">", XmlTokenType.XML_DOCTYPE, STATE_PI, offset + 2);
          return;
        }
        if (StartsWith(offset, "</"))
        {
          myTokenType = XmlTokenType.END_TAG_START;
          myTokenEnd = offset + 2;
        }
        else
        {
          myTokenType = XmlTokenType.TAG_NAME;
          myTokenEnd = offset + 1;
        }
        myNextState = STATE_TAG;
        return;
      }
      if (c == '&')
      {
        int end = offset + 1;
        while (end < myEndOffset && (IsNameChar(myBuffer[end]) || myBuffer[end] == '#'))
          end++;
        if (end < myEndOffset && myBuffer[end] == ';')
        {
          myTokenType = XmlTokenType.XML_ENTITY_REF;
          myTokenEnd = end + 1;
          return;
        }
        myTokenType = XmlTokenType.XML_TEXT;
        myTokenEnd = end;
        return;
      }
      if (IsWhitespace(c))
      {
        while (offset < myEndOffset && IsWhitespace(myBuffer[offset]))
          offset++;
        myTokenType = XmlTokenType.XML_WHITESPACE;
        myTokenEnd = offset;
        return;
      }
      while (offset < myEndOffset && myBuffer[offset] != '<' && myBuffer[offset] != '&' && !IsWhitespace(myBuffer[offset]))
        offset++;
      myTokenType = XmlTokenType.XML_TEXT;
      myTokenEnd = offset;
    }

    private void LexInTag()
    {
      int offset = myTokenStart;
      char c = myBuffer[offset];
      myNextState = STATE_TAG;
      if (IsWhitespace(c))
      {
        while (offset < myEndOffset && IsWhitespace(myBuffer[offset]))
          offset++;
        myTokenType = XmlTokenType.XML_WHITESPACE;
        myTokenEnd = offset;
        return;
      }
      if (IsNameStart(c))
      {
        offset++;
        while (offset < myEndOffset && IsNameChar(myBuffer[offset]))
          offset++;
        myTokenType = XmlTokenType.XML_NAME;
        myTokenEnd = offset;
        return;
      }
      if (c == '=')
      {
        myTokenType = XmlTokenType.XML_EQ;
        myTokenEnd = offset + 1;
        return;
      }
      if (c == '"' || c == '\'')
      {
        offset++;
        while (offset < myEndOffset && myBuffer[offset] != c)
          offset++;
        myTokenType = XmlTokenType.XML_ATTRIBUTE_VALUE_TOKEN;
        myTokenEnd = offset < myEndOffset ? offset + 1 : myEndOffset;
        return;
      }
      if (c == '/' && CharAt(offset + 1) == '>')
      {
        myTokenType = XmlTokenType.EMPTY_TAG_END;
        myTokenEnd = offset + 2;
        myNextState = STATE_TEXT;
        return;
      }
      if (c == '>')
      {
        myTokenType = XmlTokenType.TAG_END;
        myTokenEnd = offset + 1;
        myNextState = STATE_TEXT;
        return;
      }
      if (c == '<')
      {
        // An unclosed tag: the new "<" starts over as text.
        myNextState = STATE_TEXT;
        LexText();
        return;
      }
      myTokenType = XmlTokenType.XML_BAD_CHARACTER;
      myTokenEnd = offset + 1;
    }
  }
}
