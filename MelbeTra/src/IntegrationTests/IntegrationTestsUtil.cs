using System;
using System.Windows.Forms;
using JetBrains.MelbeTra.CodeInsight.Highlighting;
using JetBrains.MelbeTra.Editor;

namespace MelbeTra.IntegrationTests
{
  /// <summary>
  /// Waits and checks the integration tests share: they run inside the host, so waiting means
  /// letting the host's message loop run.
  /// </summary>
  public sealed class IntegrationTestsUtil
  {
    private const int HIGHLIGHTING_TIMEOUT = 10000;
    private const int STEP = 50;

    private IntegrationTestsUtil()
    {}

    /// <summary>
    /// Runs the message loop for the given time.
    /// </summary>
    public static void WaitProcessingEvents(int milliseconds)
    {
      DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
      while (DateTime.Now < end)
      {
        Application.DoEvents();
        System.Threading.Thread.Sleep(STEP);
      }
    }

    /// <summary>
    /// Waits until the editor's highlighting is up to date (at most ten seconds), then tells
    /// whether it shows an error.
    /// </summary>
    public static bool IsHighlightedWithErrors(IEditor editor)
    {
      HighlightingManager manager = HighlightingManager.GetInstance(editor.Document.ProjectItem.GetSolution());
      DateTime end = DateTime.Now.AddMilliseconds(HIGHLIGHTING_TIMEOUT);
      while (DateTime.Now < end && (manager.IsHighlightingInProgress(editor) || !manager.IsEditorUpToDate(editor)))
        WaitProcessingEvents(STEP);
      foreach (IRangeHighlighter highlighter in editor.HighlightModel.GetAllHighlighters())
        if (highlighter.HighlightInfoType == HighlightInfoType.ERROR || highlighter.HighlightInfoType == HighlightInfoType.ERROR_UNDERLINED)
          return true;
      return false;
    }

    /// <summary>
    /// The offset of the first comment of the editor's text: the test files mark with a comment
    /// where the test types.
    /// </summary>
    public static int FindInsertPos(IEditor editor)
    {
      string text = editor.Document.GetText();
      int lineComment = text.IndexOf("//");
      int blockComment = text.IndexOf("/*");
      if (lineComment < 0)
        return blockComment;
      if (blockComment < 0)
        return lineComment;
      return Math.Min(lineComment, blockComment);
    }
  }
}
