using System.Collections;

namespace JetBrains.MelbeTra.TestFramework
{
  /// <summary>
  /// A test over a one-project solution made of marked test files, where {sourceN} and {targetN}
  /// mark the ends of caret movement N.
  /// </summary>
  public abstract class BaseTestWithTextControl : BaseTestWithSingleProject
  {
    private NamedPositionsProcessor myProcessor;

    /// <summary>
    /// Strips the markers from the files and runs DoTest on a solution of the stripped copies.
    /// </summary>
    protected void DoTestFiles(params string[] files)
    {
      myProcessor = new NamedPositionsProcessor();
      foreach (string file in files)
        myProcessor.Process(file);
      try
      {
        ArrayList processedFiles = new ArrayList();
        foreach (string file in files)
          processedFiles.Add(myProcessor.GetProcessedFilePath(file));
        DoTestSolution((string[]) processedFiles.ToArray(typeof (string)));
      }
      finally
      {
        myProcessor.Shutdown();
      }
    }

    /// <summary>
    /// The movements from {sourceN} to {targetN}, by N.
    /// </summary>
    protected CaretMovement[] GetCaretMovements()
    {
      ArrayList movements = new ArrayList();
      for (int i = 0; ; i++)
      {
        ICollection sources = myProcessor.Positions("source" + i);
        ICollection targets = myProcessor.Positions("target" + i);
        if (sources.Count == 0 || targets.Count == 0)
        {
          if (i == 0)
            continue;
          break;
        }
        IEnumerator source = sources.GetEnumerator(), target = targets.GetEnumerator();
        source.MoveNext();
        target.MoveNext();
        movements.Add(new CaretMovement((CaretPosition) source.Current, (CaretPosition) target.Current));
      }
      return (CaretMovement[]) movements.ToArray(typeof (CaretMovement));
    }

    /// <summary>
    /// Writes the contents to testName.tmp and compares it with testName.gold.
    /// </summary>
    protected new void Check(string testName, string contents, string failureDescription)
    {
      base.Check(testName, failureDescription, contents);
    }
  }
}
