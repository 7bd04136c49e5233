/*
 * Holds a cursor and a drag-drop frame, both fixed at construction and exposed only through
 * getters, which together describe how a drag is presented.
 */
using System.Windows.Forms;

namespace JetBrains.MelbeTra.WindowManagement
{
  public class DragDropPresentation
  {
    private Cursor myCursor;
    private IDragDropFrame myFrame;

    public Cursor Cursor
    {
      get
      {
        return myCursor;
      }
    }

    public IDragDropFrame DragDropFrame
    {
      get
      {
        return myFrame;
      }
    }

    public DragDropPresentation (Cursor cursor, IDragDropFrame dragDropFrame)
    {
      myCursor = cursor;
      myFrame = dragDropFrame;
    }
  }
}
