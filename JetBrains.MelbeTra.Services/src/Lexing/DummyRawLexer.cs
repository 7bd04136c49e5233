namespace JetBrains.MelbeTra.Lexing
{
  /// <summary>
  /// The lexer of a file type that has no tokens of its own: over its buffer, it is at the end from
  /// the start.
  /// </summary>
  public class DummyRawLexer : ILexer
  {
    private readonly char[] myBuffer;

    public DummyRawLexer(char[] buffer)
    {
      myBuffer = buffer;
    }

    public void Start()
    {
    }

    public void Start(int startOffset, int endOffset, short state)
    {
    }

    public void Advance()
    {
    }

    public object SaveState()
    {
      return null;
    }

    public void RestoreState(object state)
    {
    }

    public short LexerState
    {
      get { return 0; }
    }

    public short TokenType
    {
      get { return -1; }
    }

    public int TokenStart
    {
      get { return myBuffer.Length; }
    }

    public int TokenEnd
    {
      get { return myBuffer.Length; }
    }

    public char[] Buffer
    {
      get { return myBuffer; }
    }
  }
}
