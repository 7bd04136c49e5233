namespace JetBrains.MelbeTra.Editor
{
  /// <summary>
  /// Defines a point in the document in terms of "line"-"column" pair.
  /// </summary>
  public struct DocumentCoords
  {
    private readonly int myLineNumber;
    private readonly int myColumnNumber;
    /// <summary>
    /// Empty is the default value, line 0 and column 0, which is also a real position.
    /// </summary>
    public static DocumentCoords Empty;

    public DocumentCoords(int line, int column)
    {
      myLineNumber = line;
      myColumnNumber = column;
    }


    /// <summary>
    /// 0-based line
    /// </summary>
    public int Line
    {
      get { return myLineNumber; }
    }

    /// <summary>
    /// 0-based column
    /// </summary>
    public int Column
    {
      get { return myColumnNumber; }
    }

    public override string ToString()
    {
      return "(" + Line + "," + Column + ")";
    }

    /// <summary>
    /// Lines are compared first. When the lines are equal, the result is the column difference, so
    /// only its sign is meaningful.
    /// </summary>
    public static int Compare(DocumentCoords left, DocumentCoords right)
    {
      if (left.Line < right.Line) return -1;
      if (left.Line == right.Line) return left.Column - right.Column;
      return 1;
    }
  }
}
