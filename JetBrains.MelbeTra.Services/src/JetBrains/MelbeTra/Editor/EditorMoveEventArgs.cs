/*
 * Pairs an editor with the move action it performed. Both values are set once in the constructor,
 * and the class does not derive from EventArgs.
 */
using System;
namespace JetBrains.MelbeTra.Editor
{
  public class EditorMoveEventArgs
  {
    private IEditor myEditor;
    private EditorMoveAction myAction;

    public IEditor Editor
    {
      get { return myEditor; }      
    }

    public EditorMoveAction Action
    {
      get { return myAction; }
    }
    
    public EditorMoveEventArgs( IEditor editor, EditorMoveAction action )
    {
      myEditor = editor;
      myAction = action;
    }
  }
}
