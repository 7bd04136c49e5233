/*
 * Routes Escape presses and caret-movement actions to handler stacks, most recent handler first,
 * and passes char-typed, action and custom-window handlers straight to the VSEditorManager
 * singleton. Escape and movement stacks live in each editor's data under the two keys, with a
 * shared movement stack for calls made without an editor. Init must run first, because it
 * subscribes OnKeyPressed to the shell's key events, which is the only path into escape handling.
 */
using System.Collections;
using System.Windows.Forms;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

using Key=JetBrains.MelbeTra.Util.Key;

namespace JetBrains.MelbeTra.Editor.VS
{
  public partial class VSEditorActionsManager : EditorActionsManager
  {
    #region fields

    /// <summary>
    /// Each editor gets its own handler stacks, created on first add and stored in its data under
    /// these keys.
    /// </summary>
    protected static readonly Key ESCAPE_HANDLERS_KEY = new Key("EditorEscapeActionManager::ESCAPE_HANDLERS_KEY");
    protected static readonly Key MOVEMENT_HANDLERS_KEY = new Key("EditorEscapeActionManager::MOVEMENT_HANDLERS_KEY");

    /// <summary>
    /// Used when AddMovementHandler gets a null editor, and as the fallback in HandleMovement.
    /// </summary>
    Stack myMovementHandlers = new Stack(); // static scope motion handlers

    #endregion
    #region construction

    public VSEditorActionsManager()
    {
    }
    
    #endregion
    #region key handling

    private void OnKeyPressed(object sender, KeyPressedEventArgs e)
    {
      // Only non-char events whose key equals Keys.Cancel reach escape handling; all other keys
      // pass through untouched.
      if (!e.IsChar && e.Key == Keys.Cancel)
      {
        // execute handler only then we must not suppress esacpe.
        if (!HandleEscape(e.Editor))
          e.Handled = true;
      }
    }
    /// <summary>
    /// Returns true when the key should go on to the editor: when there is no handler, or the
    /// handler left Handled false.
    /// </summary>
    private bool HandleEscape(IEditor editor)
    {
      Stack handlers = editor.GetData(ESCAPE_HANDLERS_KEY) as Stack;
      if (handlers != null && handlers.Count > 0)
      {
        // Pop makes each escape handler fire once, so three added handlers consume three presses,
        // newest first.
        EditorEscapeHandler handler = (EditorEscapeHandler)handlers.Pop();
        KeyPressedEventArgs args = new KeyPressedEventArgs(editor, Keys.Escape);
        handler(this, args);
        return !args.Handled;
      }
      return true;
    }

    #endregion
    #region chars typed handling

    public override CharTypedHandler CharTypedHandler
    {
      get
      {
        return VSEditorManager.GetInstance().CharTypedHandler;
      }

      set
      {
        VSEditorManager.GetInstance().CharTypedHandler = value;
      }
    }

    #endregion
    #region editor actions

    public override void SetHandler(EditorActions action, EditorActionHandler handler)
    {
      VSEditorManager.GetInstance().SetHandler(action, handler);
    }

    public override EditorActionHandler GetHandler(EditorActions action)
    {
      return VSEditorManager.GetInstance().GetHandler(action);
    }

    #endregion

    public override void Init()
    {
      JetBrains.MelbeTra.Shell.Shell.Instance.EditorManager.KeyPressed += new KeyPressedEventHandler(OnKeyPressed);
    }

    public override void HandleMovement(IEditor editor, EditorMoveAction action)
    {
      if (editor != null)
      {
        Stack handlers = editor.GetData(MOVEMENT_HANDLERS_KEY) as Stack;
        if (handlers != null && handlers.Count > 0)
        {
          // Peek keeps the handler registered, and the return stops the shared stack from also
          // running, so one handler runs per movement.
          EditorMoveHandler handler = (EditorMoveHandler)handlers.Peek();
          handler(this, new EditorMoveEventArgs(editor, action));
          return;
        }
      }

      // Reached when the editor is null or has no movement handlers; the args then carry that
      // possibly null editor.
      Stack common = myMovementHandlers;
      if (common != null && common.Count > 0)
      {
        EditorMoveHandler handler = (EditorMoveHandler)common.Peek();
        handler(this, new EditorMoveEventArgs(editor, action));
      }
    }

    public override void AddEscapeHandler(IEditor editor, EditorEscapeHandler handler)
    {
      // The editor must be non-null here, unlike AddMovementHandler.
      Stack escapeHandlers = editor.GetData(ESCAPE_HANDLERS_KEY) as Stack;
      if (escapeHandlers == null)
      {
        escapeHandlers = new Stack();
        editor.PutData(ESCAPE_HANDLERS_KEY, escapeHandlers);
      }
      escapeHandlers.Push(handler);
    }

    public override void AddMovementHandler(IEditor editor, EditorMoveHandler handler)
    {
      Stack moveHandlers;
      if (editor != null)
      {
        moveHandlers = editor.GetData(MOVEMENT_HANDLERS_KEY) as Stack;
        if (moveHandlers == null)
        {
          moveHandlers = new Stack();
          editor.PutData(MOVEMENT_HANDLERS_KEY, moveHandlers);
        }
      }
      else
        moveHandlers = myMovementHandlers;

      moveHandlers.Push(handler);
    }

    public override void SetCustomHandler(Key editorWindow, ICustomEditorWindowHandler painter)
    {
      VSEditorManager.GetInstance().SetCustomWindowHandler(editorWindow, painter);
    }

    public override ICustomEditorWindowHandler GetCustomHandler(Key editorWindow)
    {
      return VSEditorManager.GetInstance().GetCustomWindowHandler(editorWindow);
    }
  }
}
