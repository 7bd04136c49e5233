using System.Collections;

namespace JetBrains.MelbeTra.Editor.VS
{
  public partial class VSEditorActionsManager
  {
    public override void RemoveEscapeHandler(IEditor editor, EditorEscapeHandler handler)
    {
      RemoveHandler(editor.GetData(ESCAPE_HANDLERS_KEY) as Stack, handler);
    }

    /// <summary>
    /// A null editor removes the handler from the shared stack, as AddMovementHandler adds it there.
    /// </summary>
    public override void RemoveMovementHandler(IEditor editor, EditorMoveHandler handler)
    {
      if (editor != null)
        RemoveHandler(editor.GetData(MOVEMENT_HANDLERS_KEY) as Stack, handler);
      else
        RemoveHandler(myMovementHandlers, handler);
    }

    /// <summary>
    /// Takes the topmost entry equal to handler out of the stack; the others keep their order.
    /// </summary>
    private static void RemoveHandler(Stack handlers, object handler)
    {
      if (handlers == null)
        return;
      Stack above = new Stack();
      while (handlers.Count > 0)
      {
        object top = handlers.Pop();
        if (top.Equals(handler))
          break;
        above.Push(top);
      }
      while (above.Count > 0)
        handlers.Push(above.Pop());
    }
  }
}
