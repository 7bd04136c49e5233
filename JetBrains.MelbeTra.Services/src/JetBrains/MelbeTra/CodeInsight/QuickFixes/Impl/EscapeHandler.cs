/*
 * Per-editor Escape-key listener for quick-fix popups. Pressing Escape while an import popup is
 * shown puts the current popup fix's text on a stop list and makes the manager hide and recompute
 * its quick fixes. QuickFixManager asks IsInStopList, so a stopped popup fix is no longer offered
 * for errors away from the caret.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal class EscapeHandler
  {
    private const string ourKeyString = "JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl.EscapeHandler";
    private QuickFixManager myManager;
    private IEditor myEditor;
    private EditorEscapeHandler myHandler;
    private static Key ourKey = new Key(ourKeyString);
    private HashSet myStopList = new HashSet();

    private EscapeHandler(IEditor editor, QuickFixManager manager)
    {
      myHandler = new EditorEscapeHandler(EscapePressed);
      myEditor = editor;
      myManager = manager;
      myEditor.PutData(ourKey, this);
      EditorActionsManager.Instance.AddEscapeHandler(myEditor, myHandler);
    }

    /// <summary>
    /// Keeps one handler per editor. The instance is stored in the editor's data under ourKey, so
    /// later calls return it, and the constructor registers with the editor only once.
    /// </summary>
    public static EscapeHandler GetEscapeHandler(IEditor editor, QuickFixManager manager)
    {
      EscapeHandler handler = (EscapeHandler)editor.GetData(ourKey);
      if (handler != null)
        return handler;

      return new EscapeHandler(editor, manager);
    }

    private void EscapePressed(object sender, KeyPressedEventArgs e)
    {
      try
      {
        if (myManager.ShowPopup && UIManager.Instance.QuickFixUI.ImportPopupIsShown())
        {
          IPopupQuickFix fix = myManager.GetPopupFix(myEditor);
          if (fix != null)
          {
            myStopList.Add(fix.PopupText);
            myManager.ForceShowQuickFixes(true);
          }
        }
      }
      finally
      {
        // Adds the handler to the editor again after every press, whether or not the code above
        // throws.
        EditorActionsManager.Instance.AddEscapeHandler(myEditor, myHandler);
      }
    }

    /// <summary>
    /// Matches by PopupText, so any popup fix with the same text counts as stopped. Entries are
    /// only ever added.
    /// </summary>
    public bool IsInStopList(IPopupQuickFix fix)
    {
      return myStopList.Contains(fix.PopupText);
    }
  }
}
