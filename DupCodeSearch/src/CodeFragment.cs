/*
 * A value type that names a contiguous run of statements inside a statement array by start index
 * and count, without copying the statements. A fragment grows only by AppendNextStatement, which
 * returns a new fragment one statement longer over the same array; HasNextStatement says whether
 * that is possible. The nested enumerator lets foreach walk the run, and the two line-number
 * methods map the first and last statement's text range to editor lines.
 */
using JetBrains.MelbeTra.Psi;
using Psi = JetBrains.MelbeTra.Psi;

namespace DupCodeSearch
{
  public struct CodeFragment
  {
    private JetBrains.MelbeTra.Psi.IStatement[] myStatements;
    private int myStartIndex;
    private int myCount;

    public CodeFragment(JetBrains.MelbeTra.Psi.IStatement[] statements, int startIndex, int count)
    {
      // These asserts state the rule every fragment keeps: at least one statement, and the run
      // lies wholly inside the array.
      JetBrains.MelbeTra.Util.Logger.Assert(count > 0);
      JetBrains.MelbeTra.Util.Logger.Assert(startIndex >= 0);
      JetBrains.MelbeTra.Util.Logger.Assert(startIndex + count <= statements.Length);
      myStatements = statements;
      myStartIndex = startIndex;
      myCount = count;
    }

    public MyEnumerator GetEnumerator()
    {
      return new MyEnumerator(myStatements, myStartIndex, myCount);
    }

    public struct MyEnumerator
    {
      private JetBrains.MelbeTra.Psi.IStatement[] myStatements;
      private int myStartIndex;
      private int myEndIndex;
      private int myIndex;

      public MyEnumerator(JetBrains.MelbeTra.Psi.IStatement[] statement, int startIndex, int count)
      {
        myStatements = statement;
        myStartIndex = startIndex;
        myEndIndex = startIndex + count;
        // Starts one before the first statement so the first MoveNext lands on it; with start 2
        // and count 3, MoveNext yields indices 2, 3 and 4, then 5 < 5 is false.
        myIndex = myStartIndex - 1;
      }

      public void Reset()
      {
        myIndex = myStartIndex - 1;
      }

      /// <summary>
      /// Returns object, so callers such as EqualsUtil cast it to IStatement.
      /// </summary>
      public object Current
      {
        get { return myStatements[myIndex]; }
      }

      public bool MoveNext()
      {
        return ++myIndex < myEndIndex;
      }
    }

    public int StatementCount
    {
      get { return myCount; }
    }

    public Psi.IStatement StatementAt(int index)
    {
      // The index is relative to the fragment's start and is checked only by the array's own
      // bounds, not against the count.
      return myStatements[myStartIndex + index];
    }

    public Psi.IStatement FirstStatement
    {
      get { return StatementAt(0); }
    }

    public Psi.IStatement LastStatement
    {
      get { return StatementAt(myCount - 1); }
    }

    public bool HasNextStatement()
    {
      // True while a statement follows the run in the same array; with start 1 and count 2 in a
      // four-statement array, 3 < 4 holds.
      return myStartIndex + myCount < myStatements.Length;
    }

    public CodeFragment AppendNextStatement()
    {
      // The receiver is unchanged; callers must keep the returned value.
      return new CodeFragment(myStatements, myStartIndex, myCount + 1);
    }

    public int CalcStartLineNumber()
    {
      Psi.IStatement statement = StatementAt(0);
      JetBrains.MelbeTra.Util.TextRange range = statement.ToTreeNode().GetRange();
      JetBrains.MelbeTra.Editor.IDocument document = JetBrains.MelbeTra.Shell.Shell.Instance.DocumentManager.GetDocument(
        statement.GetContainingFile().ProjectItem);
      // Uses the start offset of the first statement and adds one to the document's line
      // coordinate.
      return document.GetCoordsByOffset(range.StartOffset).Line + 1;
    }

    public int CalcEndLineNumber()
    {
      Psi.IStatement statement = StatementAt(StatementCount - 1);
      JetBrains.MelbeTra.Util.TextRange range = statement.ToTreeNode().GetRange();
      JetBrains.MelbeTra.Editor.IDocument document = JetBrains.MelbeTra.Shell.Shell.Instance.DocumentManager.GetDocument(
        statement.GetContainingFile().ProjectItem);
      // Uses the end offset of the last statement, so a multi-line last statement reports its
      // closing line.
      return document.GetCoordsByOffset(range.EndOffset).Line + 1;
    }
  }
}
