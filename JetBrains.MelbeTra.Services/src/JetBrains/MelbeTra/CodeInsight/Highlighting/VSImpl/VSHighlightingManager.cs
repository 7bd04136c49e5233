/*
 * Visual Studio form of the highlighting manager. It leaves all highlighting logic to the base
 * manager and adds repaints of the editors' custom window area. Starting or stopping highlighting
 * invalidates every editor window. Each editor is invalidated when its highlighting pass begins
 * and again when it ends, and the status tooltip is refreshed at the end. Before a solution opens,
 * the editor that is already active, if any, goes through the editor-activated path.
 */
using JetBrains.MelbeTra.CodeInsight.Highlighting.Vs;
using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl;
using JetBrains.MelbeTra.Editor.VS;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.VSImpl
{
  /// <summary>
  /// Summary description for VSHighlightingManager.
  /// </summary>
  internal class VSHighlightingManager : HighlightingManagerImpl
  {
    public VSHighlightingManager(ISolution solution) : base(solution)
    {
    }

    public override void Start()
    {
      base.Start();
      VSEditorManager.GetInstance().InvalidateAllEditorWindows();
    }

    public override void Stop()
    {
      base.Stop();
      VSEditorManager.GetInstance().InvalidateAllEditorWindows();
    }

    public override void Init()
    {
      base.Init();
    }

    public override void Dispose()
    {
      base.Dispose();
    }

    public override void OnHighlightingEnd(IEditor editor)
    {
      // When the shell is not active the end notification is dropped entirely, base handling
      // included, not only the repaint.
      if (!JetBrains.MelbeTra.Shell.Shell.IsActive)
        return;
      base.OnHighlightingEnd (editor);
      // The invalidation makes the handler repaint the status square and error stripe with the new
      // results; UpdateStatusToolTip rewrites an open status tip.
      VSEditorWindowHandler vsEditorWindowHandler = VSEditorManager.GetInstance().EditorWindowHandler;
      vsEditorWindowHandler.Invalidate(editor);
      vsEditorWindowHandler.UpdateStatusToolTip(editor);
    }

    public override void OnHighlightingBegin(IEditor editor)
    {
      base.OnHighlightingBegin (editor);
      VSEditorWindowHandler vsEditorWindowHandler = VSEditorManager.GetInstance().EditorWindowHandler;
      vsEditorWindowHandler.Invalidate(editor);
    }

    public override void SolutionBeforeOpened(
      ISolutionVisitor solutionVisitor)
    {
      base.SolutionBeforeOpened (solutionVisitor);
      IEditor editor = JetBrains.MelbeTra.Shell.Shell.Instance.EditorManager.GetActiveEditor();
      // Routes an editor that was already active before the solution opened through the same
      // handling that an activation would trigger.
      if (editor != null)
        OnEditorActivated(editor);
    }
  }
}
