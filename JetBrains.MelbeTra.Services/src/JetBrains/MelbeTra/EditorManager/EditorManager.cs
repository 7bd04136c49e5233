using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.EditorManager
{
  /// <summary>
  /// The text controls of a solution's files, as the newer code asks for them: the shell's editor
  /// manager (IEditorManager) opens them, and its editor events are told again as text control
  /// events. One per solution, kept in its user data.
  /// </summary>
  public class EditorManager
  {
    private static readonly Key EDITOR_MANAGER_KEY = new Key("EditorManager");

    private readonly ISolution mySolution;

    private EditorManager(ISolution solution)
    {
      mySolution = solution;
      IEditorManager editorManager = Shell.Shell.Instance.EditorManager;
      editorManager.EditorOpened += new EditorOpenedEventHandler(OnEditorOpened);
      editorManager.EditorClosing += new EditorClosingEventHandler(OnEditorClosing);
      editorManager.EditorActivated += new EditorActivatedEventHandler(OnEditorActivated);
    }

    public static EditorManager GetInstance(ISolution solution)
    {
      EditorManager editorManager = (EditorManager) solution.GetData(EDITOR_MANAGER_KEY);
      if (editorManager == null)
      {
        editorManager = new EditorManager(solution);
        solution.PutData(EDITOR_MANAGER_KEY, editorManager);
      }
      return editorManager;
    }

    public event TextControlEventHandler TextControlOpened;
    public event TextControlEventHandler TextControlClosing;
    public event TextControlEventHandler TextControlGotFocus;

    /// <summary>
    /// Opens the file in the host's editor; null if it gives no text control.
    /// </summary>
    public ITextControl OpenProjectFile(IProjectFile projectFile, bool transferFocus)
    {
      IDocument document = DocumentManager.GetInstance(mySolution).GetDocument(projectFile);
      ITextControl textControl = Shell.Shell.Instance.EditorManager.OpenEditor(document) as ITextControl;
      if (textControl != null && transferFocus)
        textControl.Activate();
      return textControl;
    }

    public ITextControl GetActiveTextControl()
    {
      return Shell.Shell.Instance.EditorManager.GetActiveEditor() as ITextControl;
    }

    public void ActivateTextControl(ITextControl textControl)
    {
      textControl.Activate();
    }

    private void OnEditorOpened(IEditor editor)
    {
      Raise(TextControlOpened, editor);
    }

    private void OnEditorClosing(IEditor editor)
    {
      Raise(TextControlClosing, editor);
    }

    private void OnEditorActivated(IEditor editor)
    {
      Raise(TextControlGotFocus, editor);
    }

    private static void Raise(TextControlEventHandler handler, IEditor editor)
    {
      ITextControl textControl = editor as ITextControl;
      if (handler != null && textControl != null)
        handler(textControl);
    }
  }
}
