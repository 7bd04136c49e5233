/*
 * Declares a list popup form that joins IListView and IListFilter with quick search, selection,
 * item rectangles and coordinate hit-testing. Callers forward key presses, mouse events and raw
 * window messages to its Handle methods. PerformActionOnSelectedItem and HandleKeyDown return a
 * bool to report their outcome.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace MelbeTra
{
  public interface IListForm : IListView, IListFilter
  {
    bool QuickSearchEnabled
    { get; set; }

    IList Items
    { get; }

    object SelectedItem
    { get; set; }

    bool AllowSelection
    {get; set;}

    Rectangle GetSelectedItemRectangle();
    Rectangle GetItemRectangle(int index);
    int IndexFromCoords(int x, int y);
    void DoNotDisplayPartialItems();
    void ActivateListOnShow();
    bool PerformActionOnSelectedItem();
    bool HandleKeyDown(KeyEventArgs e);
    void HandleKeyPress(KeyPressEventArgs e);
    void HandleMouseMoved(MouseEventArgs args);
    void HandleMouseUp(MouseEventArgs e);
    void HandleMouseDown(MouseEventArgs e);
    void HandleMouseWheeled(MouseEventArgs args);
    void HandleSelectedIndexChanged();
    void HandleDoubleClick();
    void HandleMouseMessage(ref Message m);

    String ListToolTip
    { get; set; }

  }
}
