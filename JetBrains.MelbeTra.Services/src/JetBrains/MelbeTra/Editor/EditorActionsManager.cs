using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using Key = JetBrains.MelbeTra.Util.Key;

namespace JetBrains.MelbeTra.Editor
{
  // Manages specific editor handlers related like painting, document events and key troughputs. 
  // Allows to stick custom handlers to the editor, such as escape or movement handlers.
  public abstract class EditorActionsManager :IShellComponent
  {
#region handle Escape and Movement

    /// <summary>
    /// Escape handlers are stacked per editor; the most recently added one runs first.
    /// </summary>
    public abstract void AddEscapeHandler(IEditor editor, EditorEscapeHandler handler);
    public abstract void RemoveEscapeHandler(IEditor editor, EditorEscapeHandler handler);

    /// <summary>
    /// Only one handler runs: the top of the editor's stack if it has any, otherwise the top of the
    /// shared stack.
    /// </summary>
    public abstract void HandleMovement(IEditor editor, EditorMoveAction action);
    /// <summary>
    /// A null editor adds the handler to the shared stack used by every editor.
    /// </summary>
    public abstract void AddMovementHandler(IEditor editor, EditorMoveHandler handler);
    public abstract void RemoveMovementHandler(IEditor editor, EditorMoveHandler handler);
#endregion
#region Chars Handling

    public abstract CharTypedHandler CharTypedHandler
    {
      get; set;
    }
#endregion
#region Shell Component

    // Returns editor action handler for a specified editor action.
    public abstract EditorActionHandler GetHandler(EditorActions action);

    // Sets editor action handler for a specified editor action.
    public abstract void SetHandler(EditorActions action, EditorActionHandler handler);

    public abstract void SetCustomHandler(Key editorWindow, ICustomEditorWindowHandler handler);
    public abstract ICustomEditorWindowHandler GetCustomHandler(Key editorWindow);
    /// <summary>
    /// Resolved from the shell on every access, so the shell must already hold this component.
    /// </summary>
    public static EditorActionsManager Instance
    {
      get
      {
        return (EditorActionsManager)JetBrains.MelbeTra.Shell.Shell.Instance.GetComponent(typeof(EditorActionsManager)); 
      }
    }
    
    public virtual void OnShellStartup()
    {
    }

    public virtual void Init() 
    { 
    }

    public virtual void Dispose()
    {
    }
#endregion

  }
}
