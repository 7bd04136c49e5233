using JetBrains.MelbeTra.CodeInsight.Highlighting;
using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.TextControl
{
  /// <summary>
  /// The text controls that show a solution's files in a window of the program's own, beside the
  /// editors the editor manager opens: the solution's highlighter takes each as an editor opened.
  /// </summary>
  public class VisibleTextControlTracker
  {
    private readonly ISolution mySolution;

    private VisibleTextControlTracker(ISolution solution)
    {
      mySolution = solution;
    }

    public static VisibleTextControlTracker GetInstance(ISolution solution)
    {
      return new VisibleTextControlTracker(solution);
    }

    /// <summary>
    /// Nothing is highlighted where the solution has no highlighter (the engine's test solutions).
    /// </summary>
    public void AddExtraVisibleTextControl(ITextControl textControl)
    {
      HighlightingManagerImpl manager = HighlightingManager.GetInstance(mySolution) as HighlightingManagerImpl;
      if (manager != null)
        manager.OnEditorActivated(textControl);
    }
  }
}
